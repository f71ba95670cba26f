/*
 * Holds the index rows of a symbol search and fetches them once. The first activation with an
 * empty list starts an asynchronous request, and indexParser turns the reply into cells that fill
 * ResultList. SelectedList turns the cells into register items each time it is enumerated. Visible
 * reports the flag that setVis updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model {
	[Serializable]
	public class IndexSymbolSearchVM : MELSALIN.Model.Core.ViewModelBase {
		internal Microsoft.FSharp.Control.FSharpEvent<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>> _onValidate;
		internal System.Collections.ObjectModel.ObservableCollection<IndexSymbolSearchCellVM> _resultList;
		/// <summary>
		/// Writes _vis through setProp under the name Visible, so the Visible getter and its change
		/// notice stay in step.
		/// </summary>
		internal Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> setVis;
		internal Microsoft.FSharp.Core.FSharpRef<bool> _vis;
		/// <summary>
		/// Built once per instance from three steps: a ResultList step, an array step, and a
		/// per-element step on its Symbol member. Their results feed the cell parser and then the
		/// array parser.
		/// </summary>
		internal JsonParseUtil.JsonParser<IndexSymbolSearchCellVM[]> indexParser;

		/// <summary>The index list of the add-to-sheet search; hidden until its first reply.</summary>
		public IndexSymbolSearchVM() {
			this._onValidate = new Microsoft.FSharp.Control.FSharpEvent<System.Tuple<bool, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>>();
			this._resultList = new System.Collections.ObjectModel.ObservableCollection<IndexSymbolSearchCellVM>();
			this._vis = new Microsoft.FSharp.Core.FSharpRef<bool>(false);
			this.setVis = Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>.FromConverter(v => { setProp(this._vis, "Visible", v); return null; });
			this.indexParser = JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Symbol", new Trading.Orders.SymbolSearchUtil.JTokenStringConverter()), new Trading.Orders.SymbolSearchUtil.IndexCellParser()))), new Trading.Orders.SymbolSearchUtil.IndexCellArrayParser());
		}

		public System.Collections.ObjectModel.ObservableCollection<IndexSymbolSearchCellVM> ResultList {
			get { return this._resultList; }
		}

		public IEnumerable<MELSALIN.Model.CommonType.RegisterItem> SelectedList {
			get {
				var x = this._resultList;
				// Seq.choose is lazy, so the list is read when the result is enumerated, not when
				// the property is read. A cell is dropped when the chooser gives None, so the
				// result can hold fewer items than ResultList.
				return Microsoft.FSharp.Collections.SeqModule.Choose<IndexSymbolSearchCellVM, MELSALIN.Model.CommonType.RegisterItem>(new Trading.Orders.SymbolSearchUtil.IndexCellSelectedItem(), x);
			}
		}

		public Microsoft.FSharp.Control.IEvent<Microsoft.FSharp.Control.FSharpHandler<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>>,System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>> OnValidate {
			get { return this._onValidate.Publish; }
		}

		public override void OnActivate () {
			// Requests only while the list is empty, so activating again after rows have arrived
			// does not fetch them twice. A reply that added no rows leaves the list empty, and the
			// next activation asks again.
			if (this._resultList.Count == 0) {
				this.req();
				return;
			}
		}

		public bool Visible {
			get { return this._vis.contents; }
		}

		internal void req() {
			var appender = new Trading.Orders.SymbolSearchUtil.IndexResultsAppenderFactory(this);
			// Delay builds the computation without running it. StartImmediate then runs it on the
			// calling thread up to its first asynchronous wait; the null argument is F# None, so
			// no cancellation token is given.
			var request = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Trading.Orders.SymbolSearchUtil.IndexSymbolRequestAsync(this, appender));
			FSharpAsync.StartImmediate(request, null);
		}
	}
}
