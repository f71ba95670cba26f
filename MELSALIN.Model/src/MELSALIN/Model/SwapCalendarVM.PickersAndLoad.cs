/*
 * Symbol and month picks for the swap calendar screen, with the parsing of the symbol list. The
 * constructor builds a pick button over each pick subject, and a change in either subject calls
 * RequestSwapCalendar. That method sends nothing while the symbol value is empty. slParser turns
 * the symbol list reply into (Symbol, Symbol) pairs, and slParserF stores that list and picks its
 * first entry. convHandler passes calendar replies on to convF.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.RestUtil;

namespace MELSALIN.Model
{
	public partial class SwapCalendarVM
	{
		#region Subject

		/// <summary>
		/// Starts as ("", ""). The empty Item2 keeps RequestSwapCalendar from sending until a
		/// symbol is picked.
		/// </summary>
		internal CommonUtil.Subject<Tuple<string, string>> _symbolPickSub = new CommonUtil.Subject<Tuple<string, string>>(new Tuple<string, string>("", ""));
		/// <summary>
		/// Until a month is picked, the query carries an empty YearMonth value.
		/// </summary>
		internal CommonUtil.Subject<Tuple<string, string>> _monthPickSub = new CommonUtil.Subject<Tuple<string, string>>(new Tuple<string, string>("", ""));

		#endregion Subject

		private readonly Action<ViewMessage> postVMsg;

		#region Constructor
		
		public SwapCalendarVM(BaseDef.Commodity commodity, string title)
			: base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
		{
			this.title = title;
			this.selectedCommodity = commodity;
			// The reference is set at once, because convF and RequestSwapCalendar read and write
			// through @this.contents.
			this.@this = new FSharpRef<SwapCalendarVM>(this);
			this._loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
			this._openAcVis = new CommonUtil.Subject<bool>(false);
			// Both pick buttons send their focus messages through this delegate.
			this.postVMsg = (ViewMessage vMsg) => GlobalDef.postVMsg<SwapCalendarVM, ViewMessage>(this, vMsg);
			this._symbols = ListModule.Empty<Tuple<string, string>>();
			// The button's label follows Item1 of the subject. A press offers the choices given
			// later through Init.
			this._symbolPickVM = PickBtnVM.Create(this._symbolPickSub, FuncConvert.FromAction(this.pickFocus()));
			this._monthPickVM = PickBtnVM.Create(this._monthPickSub, FuncConvert.FromAction(this.pickFocusMonth()));

			#region Event prop

			// Any symbol or month change re-requests the swap data.
			this._symbolPickSub.Changed += (sender, tpl) => this.RequestSwapCalendar();
			// The handlers are attached after the buttons exist. Any later Init or pick that sets
			// either subject therefore also sends a request.
			this._monthPickSub.Changed += (sender, tpl) => this.RequestSwapCalendar();

			#endregion Event prop

		}
		
		#endregion Constructor

		#region PickSet

		public Action<PickSet> pickFocus() {
			return (PickSet x) => postVMsg(ViewMessage.NewVMSelect(x));
		}


		#endregion PickSet

		#region Symbol
		internal Microsoft.FSharp.Collections.FSharpList<Tuple<string, string>> _symbols = ListModule.Empty<Tuple<string, string>>();

		public Func<FSharpList<Tuple<string, string>>> symbols()
		{
			return () => this._symbols;
		}

		public Func<int> symbolIndex()
		{
			// The picker is always told to start on the first choice.
			return () => 0;
		}

		#endregion Symbol


		#region Month
		internal Microsoft.FSharp.Collections.FSharpList<Tuple<string, string>> _months = ListModule.Empty<Tuple<string, string>>();

		public Func<FSharpList<Tuple<string, string>>> months()
		{
			return () => this._months;
		}

		public Func<int> monthIndex()
        {
			// The month picker also starts on the first choice, which is the newest month because
			// monthLabels lists months newest first.
			return () => 0;
		}

		public Action<PickSet> pickFocusMonth()
        {
			return (PickSet x) => postVMsg(ViewMessage.NewVMSelect(x));
		}

		#endregion Month

		#region To string methods

		/// <summary>
		/// For example, a null token gives "" and a text token gives its own text.
		/// </summary>
		private static FSharpFunc<JToken, string> parseToStringArgs()
        {
			// Formattable tokens are rendered with the invariant culture so numbers do not change
			// with the device locale; null becomes an empty string.
			return FSharpFunc<JToken, string>.FromConverter((JToken value) => value == null ? "" : value is IFormattable ? ((IFormattable) value).ToString(null, CultureInfo.InvariantCulture) : (value).ToString());
		}
		#endregion


		#region Load

		/// <summary>
		/// Reads each list element's "Symbol" twice, so both items of each tuple come from the same
		/// field.
		/// </summary>
		public JsonParser<FSharpList<Tuple<string, string>>> slParser =>
			jparser.Bind(
				arrayAs<Tuple<string, string>>(
					jparser.Bind(atAs<string>("Symbol", parseToStringArgs()),
						FSharpFunc<string, JsonParser<Tuple<string, string>>>.FromConverter(sym =>
							jparser.Bind(atAs<string>("Symbol", parseToStringArgs()),
								FSharpFunc<string, JsonParser<Tuple<string, string>>>.FromConverter(name =>
									jparser.Return(new Tuple<string, string>(sym, name))))))),
				FSharpFunc<Tuple<string, string>[], JsonParser<FSharpList<Tuple<string, string>>>>.FromConverter(ps =>
					jparser.Return(ArrayModule.ToList(ps))));

		/// <summary>
		/// This callback sets the pick subject directly. Unlike the one in getSymbols, it leaves
		/// the button's choice list unchanged.
		/// </summary>
		public FSharpFunc<FSharpList<Tuple<string, string>>, Unit> slParserF()
		{
			return FSharpFunc<FSharpList<Tuple<string, string>>, Unit>.FromConverter((lst) => {
				this._symbols = lst;
				// Setting the picked symbol raises Changed, which calls RequestSwapCalendar again.
				// An empty list keeps the current pick.
				if (!this._symbols.IsEmpty) { this._symbolPickSub.Value = this._symbols.Head; }
				return null;
			});
		}

		public Action<JToken> convHandler()
		{
			// Adapts convF to the Action shape that callers of this method expect.
			return (JToken jt) => this.convF(jt);
		}

		#endregion Load

	}
}
