/*
 * Two view models for futures: a list screen and the detail screen of one future. Each loads
 * through Request with a full-load handler and a polling mode that carries a second handler. The
 * convF methods parse a full response into key values and updates to the SymbolInfoExVM. The
 * convpF methods refresh rows or key values and prices from polled responses. The list keeps
 * CanUse in step with the login manager's current user through a subscription that Dispose ends,
 * and rebuilds its query when the filter settings change.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using Trading.Orders;

namespace MELSALIN.Model
{	[Serializable]	
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	public class FutureListDetailViewModel : KVVM, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction
	{
		/// <summary>
		/// A shared cell whose contents are read at each use, so Show and LoadDetail pick up a
		/// ticket changed elsewhere.
		/// </summary>
		internal FSharpRef<Ticket> ticket;
		internal SymbolInfoExVM symbolInfoVM;
		internal CommonUtil.Subject<bool> enable2WaySub;
		internal FSharpFunc<ViewMessage, Unit> postVMsg;

		/// <summary>
		/// The detail tab of a future: ticket is the future shown, shared with the other tabs
		/// together with symbolInfoVM and enable2WaySub; its messages go to the view.
		/// </summary>
		public FutureListDetailViewModel(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, CommonUtil.Subject<bool> enable2WaySub)
		{
			this.ticket = ticket;
			this.symbolInfoVM = symbolInfoVM;
			this.enable2WaySub = enable2WaySub;
			// Posts view messages through GlobalDef.postVMsg with this view model as their source.
			this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<FutureListDetailViewModel, ViewMessage>(this, vMsg));
		}

		public override void OnActivate() {
			base.OnActivate();
			// The symbol panel is subscribed on every activation, before LoadDetail starts the
			// request.
			symbolInfoVM.Subscribe(new FutureListHelpers.FutureListDetailRequester(this), ticket, postVMsg);
			this.LoadDetail();
		}

		//IDisplayRegisterAndOrderAction
		void IDisplayRegisterAndOrderAction.Show() {
			// Opens an order type selector over the view for the current ticket. It takes the
			// two-way flag's present value and does not follow later changes.
			postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderTypeSelectViewModel(this.ticket.contents, this.enable2WaySub.Value, null), new BottomOverwrapVM()));
		}

		SymbolInfoLayout ISymbolInfoAcceptable.LayoutType
		{
			get { return SymbolInfoLayout.SILA; }
		}

		internal void convF(JToken jt)
		{
			// Parses a full detail response: the whole object becomes key values, and its Symbol
			// section supplies the symbol info, price and exchanges for symbolInfoVM and then the
			// two-way flag. jt must be a JSON object or the cast throws.
			this.SetKV((JObject)jt, SeqModule.Empty<Tuple<string, string>>());
			JsonParseUtil.JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>> parser = JsonParseUtil.parseAt<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>>("Symbol", SymbolDetailUtil.sInfoDetailParser);
			JToken jtoken = jt;
			Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]> tuple = JsonParseUtil.parse<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>>(parser, jtoken);
			SymbolInfo symbolInfo = tuple.Item1;
			SymbolInfoPrice symbolInfoPrice = tuple.Item2;
			Tuple<string, ExchangeCode>[] exchanges = tuple.Item3;
			this.symbolInfoVM.UpdSInfoExs(true, true, symbolInfo, exchanges);
			this.symbolInfoVM.UpdPrice(symbolInfoPrice);
			JsonParseUtil.JsonParser<bool> parser2 = JsonParseUtil.parseAt<bool>("Symbol", ModelCommonUtil.enable2WayParser);
			jtoken = jt;
			this.enable2WaySub.Value = JsonParseUtil.parse<bool>(parser2, jtoken);
		}

		internal void convpF(JToken jt)
		{
			JToken item = jt["ResultList"];
			// Reads only the first entry of the ResultList array, so ResultList must be present as
			// an array. That entry's key values are stored, and its Symbol section refreshes the
			// price.
			JObject symbolInfoDetailResponse = (JObject)((JArray)item).First;
			this.SetKV(symbolInfoDetailResponse, SeqModule.Empty<Tuple<string, string>>());
			JToken jtoken = symbolInfoDetailResponse["Symbol"];
			JToken jt2 = jtoken;
			this.symbolInfoVM.UpdPrice(JsonParseUtil.parse<SymbolInfoPrice>(ModelCommonUtil.sInfoPriceParser, jt2));
		}

		//銘柄情報
		internal void LoadDetail()
		{
			// The first request uses the detail query for the ticket. Polling then repeats with an
			// interval of 1000, querying "Ticket=" followed by the ticket's string form.
			string reqParam = SymbolDetailUtil.queryParam(this.ticket.contents);
			string queryParam = string.Format("Ticket={0}", this.ticket.contents);
			this.Request(RestUtil.QueryParam.NewQ(reqParam), new FutureListHelpers.FutureListDetailConvFHandler(this), PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQ(queryParam), new FutureListHelpers.FutureListDetailConvpFHandler(this)), null);
		}
	}

	[Serializable]
	[CompilationMapping(SourceConstructFlags.ObjectType)]

	public class FutureListViewModel : ListKVVM, IDisposable
	{	
		internal string title;
		internal FSharpFunc<Tuple<FutureListViewModel, SecT, string, string, ExchangeCode>, Unit> onTapF;
		internal CommonServices.ILoginMgr _loginMgr;
		/// <summary>
		/// Whether a user is logged in, changed through setProp under the name CanUse.
		/// </summary>
		internal FSharpRef<bool> _canUse;
		internal FSharpFunc<ViewMessage, Unit> postVMsg;
		internal SymbolInfoExVM _symbolInfoVM;
		/// <summary>
		/// 0 leaves the month filter out of reqParam; any other value is sent as NewestCount
		/// together with MajorMonthOnly=true.
		/// </summary>
		internal int _reqMonth;
		/// <summary>
		/// Sent as SortType.
		/// </summary>
		internal int _reqSort;
		/// <summary>
		/// Query string that UpdateReqParam builds from the two values above and LoadList reads.
		/// </summary>
		internal string reqParam;
		internal CommonUtil.Subject<bool> _openAcVis;
		internal CommonUtil.Subject<bool> _isEnabledSub;
		/// <summary>
		/// Exchange used for the symbol panel's ticket and passed to UpdSInfoExs.
		/// </summary>
		internal ExchangeCode _exchange;
		internal FSharpEvent<ViewMessage> _viewEvt;
		/// <summary>
		/// Subscription to login changes, ended by Dispose.
		/// </summary>
		internal IDisposable _d;

		/// <summary>
		/// The future list under title; onTapF runs when a row is tapped. It opens on the two major
		/// months, large contracts first, of the derivatives exchange, and can be used while a user
		/// is logged in.
		/// </summary>
		public FutureListViewModel(string title, FSharpFunc<Tuple<FutureListViewModel, SecT, string, string, ExchangeCode>, Unit> onTapF)
			: base("FutureList", MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("FutureList", new[] { "Symbol" }) }))
		{
			this.title = title;
			this.onTapF = onTapF;
			this._loginMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
			FSharpFunc<User, bool> loggedIn = new FutureListHelpers.UserNotEqualHandler(User.NotLogin);
			// CanUse starts true unless the current user equals User.NotLogin.
			this._canUse = new FSharpRef<bool>(loggedIn.Invoke(this._loginMgr.CurrentUser));
			this.postVMsg = new FutureListHelpers.FutureListPoster(this);
			this._symbolInfoVM = new SymbolInfoExVM(true, SymbolInfoLayout.SILA);
			// Month and sort must be set before UpdateReqParam reads them; 2 and 0 give
			// MajorMonthOnly=true&NewestCount=2&SortType=0.
			this._reqMonth = 2;
			this._reqSort = 0;
			this.UpdateReqParam();
			this._openAcVis = new CommonUtil.Subject<bool>(false);
			this._isEnabledSub = new CommonUtil.Subject<bool>(true);
			this._exchange = ExchangeCode.OsakaDerivative;
			this._viewEvt = new FSharpEvent<ViewMessage>();
			FSharpFunc<User, Unit> onUser = new FutureListHelpers.UserCanUseSetter(FuncConvert.FromFunc<bool, Unit>(v => { setProp(this._canUse, "CanUse", v); return null; }), loggedIn);
			FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new FutureListHelpers.MainThreadInvoker();
			// Each user from CurrentUserOb is handed through the main thread invoker to onUser,
			// which reruns the logged-in test and sets CanUse.
			this._d = CommonExtensions.SubscribeToObservable<User>(this._loginMgr.CurrentUserOb, FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction<Unit>(_ => onUser.Invoke(u)))));
		}

		public event FSharpHandler<ViewMessage> ViewEvent
		{
			add { this._viewEvt.Publish.AddHandler(value); }
			remove { this._viewEvt.Publish.RemoveHandler(value); }
		}

		public override void OnActivate()
		{
			// Refreshes the account flags on every activation, subscribes the symbol panel with a
			// fresh ticket (no security type, empty code, current exchange), then loads the list.
			this.setOpenAcVis();
			_symbolInfoVM.SubscribeWithParam(new FutureListHelpers.ExchangeChangeHandler(this), new FSharpRef<Ticket>(new Ticket(SecT.None, "", _exchange)), postVMsg);
			this.LoadList();
		}

		public override bool HaveToLogin() { return true; }

		public string Title
		{
			get { return this.title; }
		}

		public bool CanUse
		{
			get { return this._canUse.contents; }
		}

		/// <summary>
		/// Examples: month 2 and sort 1 give MajorMonthOnly=true&amp;NewestCount=2&amp;SortType=1;
		/// month 0 and sort 1 give &amp;SortType=1, which starts with the separator because no
		/// month part comes before it.
		/// </summary>
		public void UpdateReqParam() {
			this.reqParam = String.Empty;
			if (this._reqMonth != 0)
			{
				reqParam = string.Concat("MajorMonthOnly=true&NewestCount=", this._reqMonth.ToString());
				
			}

			this.reqParam = string.Concat(this.reqParam, "&SortType=", this._reqSort);
		}

		public void OnTapF(KVOwner kvOwner)
		{
                // Reads the tapped row's Symbol and Exchange key values, derives code, exchange
                // and security type through ModelCommonUtil, and hands them with this list to
                // onTapF.
                string symbol = ((IKVOwner)kvOwner).KeyValues["Symbol"];
                string ricCode = ModelCommonUtil.kvSymbolCode(kvOwner);
                ExchangeCode ex = ModelCommonUtil.sToEx(((IKVOwner)kvOwner).KeyValues["Exchange"]);
                SecT secType = ModelCommonUtil.kvSecT(kvOwner);
                this.onTapF.Invoke(new Tuple<FutureListViewModel, SecT, string, string, ExchangeCode>(this, secType, symbol, ricCode, ex));
        }

		public SymbolInfoExVM SymbolInfo
		{
			get { return this._symbolInfoVM; }
		}
		
		public CommonUtil.Subject<bool> OpenAcVisSub
		{
			get { return this._openAcVis; }
		}

		public CommonUtil.Subject<bool> IsEnabledSub
		{
			get { return this._isEnabledSub; }
		}

		//詳細設定
		public void ToSettingView()
		{
			// The integer in each pair is the value stored in _reqMonth or _reqSort; the current
			// values are passed as the preselected ones, and the popup's handler is built on this
			// view model.
			FSharpList<Tuple<string, int>> tuples2 = FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("2限月(メジャー限月)", 2), FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("全限月", 0), FSharpList<Tuple<string, int>>.Empty));
			FSharpList<Tuple<string, int>> tuples = FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("ラージ", 0), FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("ミニ", 1), FSharpList<Tuple<string, int>>.Empty));


			DerivSymbolFilterSettingVM value = new DerivSymbolFilterSettingVM(tuples2, this._reqMonth, "限月", tuples, this._reqSort, "表示順", new FutureListHelpers.RegisterFutureHandler(this));
			postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(value));
		}

		/// <summary>
		/// Ends the login subscription.
		/// </summary>
		void IDisposable.Dispose() { _d.Dispose(); }

		internal void setOpenAcVis()
		{
			// Without useAcPrdType both flags keep whatever they hold.
			if (!Environment.useAcPrdType)
			{
				return;
			}
			// The account-opening prompt shows when the current user fails isShisuuSakimonoKouza,
			// and the list is enabled in the opposite case, so after this runs the two flags are
			// opposites.
			bool b = !ModelCommonUtil.isShisuuSakimonoKouza(this._loginMgr.CurrentUser);
			this._openAcVis.Value = b;
			this._isEnabledSub.Value = !b;
		}


		internal void convF(JToken jt)	{
			// Full response: fills the key list from jt, then parses index symbol info, price and
			// exchange tickets and passes them to the symbol panel with the current exchange.
			this.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
			Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]> tuple = JsonParseUtil.parse<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>>(ModelCommonUtil.indexSymbolInfoParser, jt);
			SymbolInfo symbolInfo = tuple.Item1;
			SymbolInfoPrice symbolInfoPrice = tuple.Item2;
			Tuple<string, ExchangeCode>[] ticketFromJson = tuple.Item3;
			this._symbolInfoVM.UpdSInfoExs(true, symbolInfo, ticketFromJson, this._exchange);
			this._symbolInfoVM.UpdPrice(symbolInfoPrice);
		}

		internal void convpF(JToken jt)
		{
			// Polled response: rows of FutureList are matched by Symbol and their pairs mapped
			// through KVOwnerPairAdapter; the price comes from the Index section.
			this.UpdateKVList<IEnumerable<Tuple<string, string>>>(jt, "FutureList", FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, IEnumerable<Tuple<string, string>>>>.Some(new FutureListHelpers.KVOwnerPairAdapter()), Operators.CreateSequence<string>(FSharpList<string>.Cons("Symbol", FSharpList<string>.Empty)));
			SymbolInfoPrice symbolInfoPrice = JsonParseUtil.parse<SymbolInfoPrice>(JsonParseUtil.parseAt<SymbolInfoPrice>("Index", ModelCommonUtil.sInfoPriceParser), jt);
			this._symbolInfoVM.UpdPrice(symbolInfoPrice);
		}

		internal void LoadList()
		{
			// reqParam is read when the request is made, so it must be rebuilt beforehand; polling
			// repeats with an interval of 1000.
			this.Request(RestUtil.QueryParam.NewQ(this.reqParam), new FutureListHelpers.FutureListConvFHandler(this), PollingMode.NewQueryParamPolling(1000, new FutureListHelpers.FutureListConvpFHandler(this)), null);
		}

		/// <summary>
		/// Disposes the same login subscription that Dispose ends.
		/// </summary>
		internal void avoidOptimizeF() { this._d.Dispose(); }

		internal void registF(int month,int sort)
		{
			// Stores the chosen values, rebuilds reqParam, then reloads, so the new request
			// carries the new filter; for example (0, 1) reloads with &SortType=1.
			this._reqMonth = month;
			this._reqSort = sort;
			this.UpdateReqParam();
			this.LoadList();

		}
	}

}
