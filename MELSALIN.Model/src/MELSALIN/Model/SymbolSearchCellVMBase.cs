/*
 * Base for a selectable search result cell that asks before its Selected flag changes. DoCmd runs
 * select, which raises OnValidate with the flag's would-be value and a function for the subscriber
 * to invoke. The flag is held in _selected and notified through setSelected. Subclasses supply
 * GetSelected, which yields at most one register item per cell.
 */
using System;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model {
	[Serializable]
	public abstract class SymbolSearchCellVMBase : MELSALIN.Model.Core.ViewModelBase {
		internal Microsoft.FSharp.Control.FSharpEvent<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>> _onValidate;
		internal Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> setSelected;
		internal Microsoft.FSharp.Core.FSharpRef<bool> _selected;

		/// <summary>
		/// A cell starts unselected; Selected is notified through setSelected.
		/// </summary>
		protected SymbolSearchCellVMBase() {
			_onValidate = new Microsoft.FSharp.Control.FSharpEvent<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>>();
			// toProp pairs the stored value with a setter tied to the name Selected, so writes
			// through setSelected reach the getter below.
			System.Tuple<Microsoft.FSharp.Core.FSharpRef<bool>,Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit>> selected = toProp<bool>(false, "Selected");
			_selected = selected.Item1;
			setSelected = selected.Item2;
		}

		public abstract Microsoft.FSharp.Core.FSharpOption<MELSALIN.Model.CommonType.RegisterItem> GetSelected();

		public bool Selected {
			get { return this._selected.contents; }
		}

		public virtual System.Windows.Input.ICommand DoCmd {
			get {
				// A new command wrapping a SelectCellHandler for this cell is built on each read.
				return MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.SymbolSearchUtil.SelectCellHandler(this));
			}
		}

		public virtual Microsoft.FSharp.Control.IEvent<Microsoft.FSharp.Control.FSharpHandler<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>>,System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>> OnValidate {
			get { return this._onValidate.Publish; }
		}

		internal void select() {
			// With Selected false, the event carries true and a ToggleSelectedHandler for this
			// cell; select itself never writes _selected.
			_onValidate.Trigger(new System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>(!this._selected.contents, new Trading.Orders.SymbolSearchUtil.ToggleSelectedHandler(this)));
		}
	}
}
