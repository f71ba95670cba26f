/*
 * Three view models make up an option-chain screen. OPViewListVM fetches the list of delivery
 * months asynchronously and wraps them in a header container, with one entry per month. Each
 * OPViewViewModel requests one month's rows, pairs put and call rows into combined rows, and then
 * merges later replies into those rows by strike price. OPViewDetailViewModel shows a single
 * option and can open an order-type overlay. A row's stored KVOwner (_storeKV) is how the list
 * brings the user back to the row they left when the screen is reactivated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Trading.Orders;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.RestUtil;

namespace MELSALIN.Model
{
    [Serializable]
    public class OPViewDetailViewModel : KVVM, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction
    {
        internal FSharpRef<Ticket> ticket = new FSharpRef<Ticket>(new Ticket(SecT.None, "", ExchangeCode.None));
        internal SymbolInfoExVM symbolInfoVM = new SymbolInfoExVM(true, SymbolInfoLayout.SILA);
        internal Subject<bool> enable2WaySub = new Subject<bool>();
        internal FSharpFunc<ViewMessage, Unit> postVMsg = FuncConvert.FromAction<ViewMessage>(_ => { });

        /// <summary>
        /// The detail tab of an option: ticket is the option shown, shared with the other tabs
        /// together with symbolInfoVM and enable2WaySub; its messages go to the view.
        /// </summary>
        public OPViewDetailViewModel(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, Subject<bool> enable2WaySub)
        {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.enable2WaySub = enable2WaySub;
            // The handler is rebuilt here so that it captures this instance; the field initializer
            // only set a handler that does nothing.
            this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<OPViewDetailViewModel, ViewMessage>(this, vMsg));
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // Subscribing before the request goes out means the first reply already has a
            // registered listener for the shared ticket.
            symbolInfoVM.Subscribe(new OptionChainUtil.DetailRequest(this), ticket, postVMsg);
            RequestSymbolDetail();
        }

        /// <summary>
        /// Parses the first reply: the object becomes the key/value set, and the "Symbol"
        /// sub-object is parsed into a tuple whose first and third parts update the header info and
        /// whose second part is the price.
        /// </summary>
        internal void convF(JToken jt)
        {
            var jo = (JObject)jt;
            SetKV(jo, Enumerable.Empty<Tuple<string, string>>());
            var sip = JsonParseUtil.parseAt("Symbol", SymbolDetailUtil.sInfoDetailParser);
            var parsed = JsonParseUtil.parse(sip, jo);
            symbolInfoVM.UpdSInfoExs(true, true, parsed.Item1, parsed.Item3);
            symbolInfoVM.UpdPrice(parsed.Item2);
        }

        internal void convpF(JToken jt)
        {
            // Later replies carry a ResultList, and only its first element is used; the cast
            // throws if that element is not a JSON object.
            var jo = (JObject)((JArray)jt["ResultList"]).First;
            SetKV(jo, Enumerable.Empty<Tuple<string, string>>());
            var sip = jo["Symbol"];
            symbolInfoVM.UpdPrice(JsonParseUtil.parse(ModelCommonUtil.sInfoPriceParser, sip));
        }

        internal void RequestSymbolDetail()
        {
            // The first query comes from SymbolDetailUtil, while the repeated query is just
            // "Ticket=" followed by the ticket's string form.
            var query = SymbolDetailUtil.queryParam(ticket.Value);
            var param = string.Format("Ticket={0}", ticket.Value);
            Request(
                QueryParam.NewQ(query),
                new OptionChainUtil.DetailConvertFirst(this),
                PollingMode.NewQutPolling(1000, QueryParam.NewQ(param), new OptionChainUtil.DetailConvertPrevious(this)),
                null);
        }

        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType
        {
            get { return SymbolInfoLayout.SILA; }
        }

        /// <summary>
        /// The ticket and the 2-way flag are read at the moment Show runs, so the overlay reflects
        /// the current values of the shared references.
        /// </summary>
        void IDisplayRegisterAndOrderAction.Show()
        {
            postVMsg.Invoke(ViewMessage.NewVMOverwrap(
                new OrderTypeSelectViewModel(ticket.Value, enable2WaySub.Value, null),
                new BottomOverwrapVM()));
        }
    }

    [Serializable]
    public class OPViewViewModel : ListKVVM, ISymbolInfoAcceptable
    {
        internal SymbolInfoExVM symbolInfoVM = new SymbolInfoExVM(true, SymbolInfoLayout.SILA);
        internal SecT secT = SecT.None;
        internal FSharpRef<ExchangeCode> exchange = new FSharpRef<ExchangeCode>(ExchangeCode.None);
        internal string deliveryDay = "";
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal FSharpEvent<KVOwner> _scrollTo;
        internal int _count;
        internal string _strikePriceOrder;
        internal IEnumerable<JObject> _puts;
        internal IEnumerable<JObject> _calls;
        internal KVOwner _storeKV;
        internal bool _didScrollTo;
        internal FSharpFunc<bool, Unit> setVisible;
        internal FSharpRef<bool> _visible;
        internal ModelCommonUtil.OPTBtnVM _spOrderBVM;

        /// <summary>
        /// One delivery month's option chain. The exchange ref and the header VM are shared with
        /// the owning list, so choosing an exchange there reaches every month. Rows are matched on
        /// StrikePrice (see convpF); the view stays hidden until the first reply is shown.
        /// </summary>
        public OPViewViewModel(OPViewListVM owner, string deliveryDay, FSharpRef<ExchangeCode> exchange, SymbolInfoExVM symbolInfoVM, SecT secT)
            : base("OPView", MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", new[] { "StrikePrice" }) }))
        {
            this.symbolInfoVM = symbolInfoVM;
            this.secT = secT;
            this.exchange = exchange;
            this.deliveryDay = deliveryDay;
            postVMsg = new OptionChainUtil.ObjectPostMessage(this);
            _scrollTo = new FSharpEvent<KVOwner>();
            _strikePriceOrder = "ASC";
            _visible = new FSharpRef<bool>(false);
            // The converter returns null, which is how Unit is represented in .NET; the raised
            // "Visible" change lets the view read the Visible property again.
            setVisible = FSharpFunc<bool, Unit>.FromConverter(v => { _visible.contents = v; RaisePropertyChanged("Visible"); return null; });
            // This must run after _strikePriceOrder is assigned, because getSPText reads it to
            // produce the initial button label.
            _spOrderBVM = new ModelCommonUtil.OPTBtnVM(new Subject<string>(getSPText()), new OptionChainUtil.ToggleStrikePriceOrder { @this = this });
        }

        public void ScrollToStoreKV()
        {
            scrollTo();
        }

        public ModelCommonUtil.OPTBtnVM SPOrderBVM
        {
            get { return _spOrderBVM; }
        }

        public event FSharpHandler<KVOwner> ScrollTo
        {
            add { _scrollTo.Publish.AddHandler(value); }
            remove { _scrollTo.Publish.RemoveHandler(value); }
        }

        public void ScrollToATMIfPossible()
        {
            // Once DidScroll has been set to true, no automatic ATM scroll happens.
            if (!_didScrollTo) scrollToATM();
        }

        public bool DidScroll
        {
            set { _didScrollTo = value; }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            symbolInfoVM.SubscribeWithParam(
                new OptionChainUtil.ExchangeSelected(this),
                new FSharpRef<Ticket>(new Ticket(SecT.None, "", exchange.Value)),
                postVMsg);
            RequestOptions();
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        public void ToOPViewDetailView(bool isput, KVOwner kvOwner)
        {
            // The PUT_ or CALL_ prefix selects which side of the combined row is opened, while
            // SecurityType is shared by both sides.
            var symbol = isput
                ? kvOwner.KeyValues["PUT_Symbol"]
                : kvOwner.KeyValues["CALL_Symbol"];
            var exchange = isput
                ? ModelCommonUtil.sToEx(kvOwner.KeyValues["PUT_Exchange"])
                : ModelCommonUtil.sToEx(kvOwner.KeyValues["CALL_Exchange"]);
            var secT = ModelCommonUtil.sToSecT(kvOwner.KeyValues["SecurityType"]);
            // The row is remembered so that ScrollToStoreKV can find it again when the list is
            // reactivated.
            _storeKV = kvOwner;
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(navUtil.getSymbolDetailVM.Invoke(secT, symbol, exchange, "", null)));
        }

        public bool Visible
        {
            get { return _visible.Value; }
        }

        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType
        {
            get { return SymbolInfoLayout.SILA; }
        }

        /// <summary>
        /// Returns true only when ATMFlag is present and exactly "True", using a case-sensitive
        /// comparison; for example "true" or a missing key both give false.
        /// </summary>
        internal bool isATM(KVOwner kv)
        {
            var flag = MapModule.TryFind("ATMFlag", kv.KeyValues.map);
            return flag != null && string.Equals(flag.Value, "True");
        }

        internal void scrollToATM()
        {
            // Finds the first matching row, and raises no event when none matches.
            var found = SeqModule.TryFind<KVOwner>(new OptionChainUtil.IsAtmFilter(this), ResultList);
            if (found != null) _scrollTo.Trigger(found.Value);
        }

        internal void convF(JToken jt)
        {
            var resultList = (JArray)jt["ResultList"];
            // Seq.map is lazy, so _puts and _calls remain sequences over this reply's array and
            // are filtered again each time they are enumerated.
            _puts = SeqModule.Map<JToken, JObject>(
                new OptionChainUtil.CastToJObject(),
                SeqModule.Filter<JToken>(new OptionChainUtil.IsPutRow(), resultList));
            _calls = SeqModule.Map<JToken, JObject>(
                new OptionChainUtil.CastRowToJObject(),
                SeqModule.Filter<JToken>(new OptionChainUtil.IsCallRow(), resultList));
            // Map2 pairs the i-th put with the i-th call, which relies on both being in the same
            // strike order; any extra rows on the longer side are dropped.
            var totalList = SeqModule.Map2<JObject, JObject, IEnumerable<Tuple<string, string>>>(
                new OptionChainUtil.BuildPutCallRows(), _puts, _calls);
            // The whole list is replaced here, whereas convpF only merges changes into it.
            SetKVLists(totalList, MapModule.Empty<string, ICommand>(), true);
            var parsed = JsonParseUtil.parse(ModelCommonUtil.indexSymbolInfoParser, jt);
            symbolInfoVM.UpdSInfoExs(true, parsed.Item1, parsed.Item3, exchange.Value);
            symbolInfoVM.UpdPrice(parsed.Item2);
            // The scroll happens before the view becomes visible, so the first display can already
            // be positioned at the ATM row.
            if (!_didScrollTo) scrollToATM();
            setVisible.Invoke(true);
        }

        internal void convpF(JToken jt)
        {
            var resultList = (JArray)jt["ResultList"];
            // Each polled row is turned into key/value pairs and passed through BuildStrikeRows,
            // and UpdateKVLists then matches the results to existing rows by StrikePrice.
            var rows = SeqModule.Map<JToken, IEnumerable<Tuple<string, string>>>(
                new OptionChainUtil.SymbolRows(), resultList);
            var qot = SeqModule.Map<IEnumerable<Tuple<string, string>>, IEnumerable<Tuple<string, string>>>(
                new OptionChainUtil.BuildStrikeRows(this), rows);
            UpdateKVLists<IEnumerable<Tuple<string, string>>>(qot, "ResultList", null, new List<string> { "StrikePrice" });
            // On these replies the index price sits under "Index", whereas the first reply is
            // parsed from its root.
            var indexParser = JsonParseUtil.parseAt("Index", ModelCommonUtil.sInfoPriceParser);
            symbolInfoVM.UpdPrice(JsonParseUtil.parse(indexParser, jt));
        }

        internal void RequestOptions()
        {
            string secTStr;
            // When secT is SecT.None, the SecurityType filter is left out entirely.
            if (secT == SecT.None)
                secTStr = "";
            else
                secTStr = string.Format("SecurityType={0}&", (int)secT);
            // For example, with no security type, deliveryDay "202406" and ascending order, this
            // produces "YearMonth=202406&_orderby=StrikePrice ASC"; with a security type,
            // "SecurityType=n&" is put in front.
            var param = string.Format("{0}YearMonth={1}&_orderby=StrikePrice {2}", secTStr, deliveryDay, _strikePriceOrder);
            Request(
                QueryParam.NewQ(param),
                new OptionChainUtil.ViewConvertFirst(this),
                PollingMode.NewQueryParamPolling(1000, new OptionChainUtil.ViewConvertPrevious(this)),
                null);
        }

        internal void scrollTo()
        {
            var found = SeqModule.TryFind<KVOwner>(new OptionChainUtil.EqualsStoreKV(this), ResultList);
            if (found != null) _scrollTo.Trigger(found.Value);
        }

        internal string getSPText()
        {
            // Any order value other than exactly "ASC" shows the downward arrow.
            var order = string.Equals(_strikePriceOrder, "ASC") ? "▲" : "▼";
            return string.Format("行使価格{0}", order);
        }
    }

    [Serializable]
    public class OPViewListVM : MELSALIN.Model.Core.ViewModelBase, IDisposable
    {
        internal SecT secT = SecT.None;
        internal string dispYearMonth = "";
        internal JsonParseUtil.JsonParser<IEnumerable<string>> optionParser;
        internal FSharpRef<bool> _canUse = new FSharpRef<bool>(false);
        internal ViewContainerWithHeaderVM nullVM = new ViewContainerWithHeaderVM();
        internal Subject<ViewContainerWithHeaderVM> _contWHVMSub = new Subject<ViewContainerWithHeaderVM>();
        internal SymbolInfoExVM _symbolinfoVM = new SymbolInfoExVM(true, SymbolInfoLayout.SILA);
        internal FSharpRef<ExchangeCode> _exchange = new FSharpRef<ExchangeCode>(ExchangeCode.None);
        internal bool once = true;
        internal IDisposable _d;

        /// <summary>
        /// secT and dispYearMonth pick the option kind and the month to open; SecT.None with an
        /// empty month opens on the first listed month.
        /// </summary>
        public OPViewListVM(SecT secT, string dispYearMonth)
        {
            this.secT = secT;
            this.dispYearMonth = dispYearMonth;
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // once stays true until ShowDeliveries has run, so the months are fetched again on
            // each activation until a container has been shown.
            if (once) RequestContainer();
            if (!Equals(_contWHVMSub.Value, nullVM))
            {
                // Reactivating the current month restarts its request and subscription, and then
                // returns to the row the user last opened.
                var op = (OPViewViewModel)_contWHVMSub.Value.ContentContainer.CurrentVM();
                op.OnActivate();
                op.ScrollToStoreKV();
            }
        }

        public override void OnDeactivate()
        {
            deactivate();
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        public void Reload()
        {
            reload();
        }

        public Subject<ViewContainerWithHeaderVM> ContainerWHVMSub
        {
            get { return _contWHVMSub; }
        }

        public bool CanUse
        {
            get { return _canUse.Value; }
        }

        void IDisposable.Dispose()
        {
            deactivate();
            _d.Dispose();
            disposeContVMIfNeedBe();
        }

        internal VMInfo makeOPVM(string deliv)
        {
            var key = deliv;
            DateTime dt;
            string value;
            // The parse uses the current culture; for example "202406" is shown as "2024年06月", and
            // any value that does not parse is shown unchanged, while the key stays the raw value.
            if (DateTime.TryParseExact(deliv, "yyyyMM", null, DateTimeStyles.None, out dt))
                value = dt.ToString("yyyy年MM月");
            else
                value = deliv;
            return new VMInfo(key, value, new OptionChainUtil.CreateOPViewModel(this, deliv));
        }

        internal void disposeContVMIfNeedBe()
        {
            // Only the content container is disposed; the header VM and the shared symbol info are
            // left as they are.
            if (!Equals(_contWHVMSub.Value, nullVM))
                ((IDisposable)_contWHVMSub.Value.ContentContainer).Dispose();
        }

        internal void ShowDeliveries(IEnumerable<string> delivList)
        {
            var cvm = new ViewContainerVM(
                "OPViewListVM",
                SeqModule.ToList(SeqModule.Map<string, VMInfo>(new OptionChainUtil.MakeOPViewModelInfo(this), delivList)),
                SeqModule.Head(delivList),
                true,
                SeqModule.Empty<Tuple<string, JToken>>(),
                FSharpOption<bool>.Some(false),
                null);
            var gen = new ViewContainerWithHeaderVM(cvm, _symbolinfoVM);
            var selected = SeqModule.TryFind<string>(new OptionChainUtil.IsDispYearMonth(this), delivList);
            // If dispYearMonth matches a month, that month replaces the first-month default.
            if (selected != null) gen.ContentContainer.ToSelectVM(selected.Value);
            // The old container is disposed before the new one is published, so subscribers never
            // see a container that has already been disposed.
            disposeContVMIfNeedBe();
            _contWHVMSub.Value = gen;
            // Only the selected month is activated, which means only that month sends requests.
            gen.ContentContainer.CurrentVM().OnActivate();
            once = false;
        }

        internal void RequestContainer()
        {
            var work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new OptionChainUtil.RequestOptionSymbols(this));
            // StartImmediate runs the work on the calling thread until its first asynchronous
            // wait; no cancellation token is given.
            FSharpAsync.StartImmediate(work, null);
        }

        internal void avoidOptimizeF()
        {
            _d.Dispose();
        }

        internal void reload()
        {
            var cont = _contWHVMSub.Value;
            if (Equals(cont, nullVM))
            {
                RequestContainer();
                return;
            }
            ((OPViewViewModel)cont.ContentContainer.CurrentVM()).Reload();
        }

        internal void deactivate()
        {
            if (!Equals(_contWHVMSub.Value, nullVM))
                _contWHVMSub.Value.ContentContainer.OnDeactivate();
        }
    }
}
