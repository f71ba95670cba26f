/*
 * Defines three login-only view models that load their data when activated and show it through
 * key/value display contents. AssetViewModel sends one empty query and writes the reply object
 * into its contents. SpecialBenefitDetailViewModel is built for one ticket. It subscribes to
 * symbol info, requests the stockholder-benefit list for that stock, fills Items from the reply
 * and can open the order-type picker. SpecialBenefitResultViewModel runs a search from a fixed
 * parameter object, capped at 200 rows, and exposes count, over-limit and empty flags, two sort
 * pickers and a tap handler that opens a symbol detail screen. In the two benefit models, the
 * constructor points @this at the instance, and convF reaches the contents through it when a reply
 * arrives.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using T = MELSALIN.Common.CommonUtil;
using U = MELSALIN.Model.ModelCommonUtil;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using Trading.Orders;


namespace MELSALIN.Model
{
    [Serializable]
    public partial class AssetViewModel : KVVM
    {
        /// <summary>
        /// The JSON argument is ignored.
        /// </summary>
        public static MELSALIN.Model.Core.ViewModelBase New(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt)
        {
            // The new instance holds no data until OnActivate sends its request.
            return new AssetViewModel();
        }

        /// <summary>
        /// convF reaches the key/value contents through this reference, so it must hold the
        /// instance by the time a reply arrives.
        /// </summary>
        internal FSharpRef<AssetViewModel> @this;
        public override void OnActivate()
        {
            // A single unpolled request with an empty query. Each activation fetches the totals
            // again.
            this.Request(RestUtil.QueryParam.NewQ(""),
                FuncConvert.ToFSharpFunc<JToken>((jt) => convF(jt)), PollingMode.NoPolling, null);
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        /// <summary>
        /// The token is cast to JObject, so a reply that is an array or a plain value throws
        /// InvalidCastException here instead of being shown.
        /// </summary>
        internal void convF(Newtonsoft.Json.Linq.JToken jt)
        {
            @this.contents.SetKV((JObject)jt,
                        Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>());
        }
    }

    /// <summary>
    /// Lists the benefits of a single stock and also acts as a symbol-info host and as the source
    /// of the register-and-order action.
    /// </summary>
    [Serializable]
    public class SpecialBenefitDetailViewModel : ListKVVM, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction
    {
        /// <summary>
        /// The base list is declared with the single key "ResultList", which convF later reads back
        /// as ResultList. toProp pairs a reference cell with a setter for the named property, and
        /// NothingVisible starts false so the empty message stays hidden until a reply says
        /// otherwise.
        /// </summary>
        public SpecialBenefitDetailViewModel(FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticket, SymbolInfoExVM symbolInfoVM, T.Subject<bool> enable2WaySub) : base(null, Microsoft.FSharp.Collections.MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", Microsoft.FSharp.Collections.SeqModule.Empty<string>()) }))
        {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.enable2WaySub = enable2WaySub;
            // @this is set before any request can run, because convF depends on it.
            @this = new FSharpRef<SpecialBenefitDetailViewModel>(this);
            // Every view message from this model is posted with this instance as its sender.
            postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg(this, vMsg));
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> nothingProp = toProp(false, "NothingVisible");
            _nothingVisible = nothingProp.Item1;
            setNothingVisible = nothingProp.Item2;
            _benefitGroupList = new Items.ObservableItems<KVOwner>();
            _imgList = FSharpList<Tuple<string, string>>.Empty;
            // Items stays empty until the first successful reply replaces its array.
            _items = new Items.ObservableItems<KVOwner>();
        }

        public Items.ObservableItems<KVOwner> Items
        {
            get
            {
                return _items;
            }
        }

        public override void OnActivate()
        {
            // The base activation runs before the symbol subscription and the benefit request.
            base.OnActivate();
            // Subscribes to symbol info for the ticket before the perk request, using the same
            // ticket.
            symbolInfoVM.Subscribe(new BenefitParserStore.ReqInvoker(this), ticket, postVMsg);
            RequestStockholderBenefit();
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        public Items.ObservableItems<KVOwner> BenefitGroupList
        {
            get
            {
                return _benefitGroupList;
            }
        }

        public bool NothingVisible
        {
            get
            {
                return _nothingVisible.contents;
            }
        }

        internal void convF(Newtonsoft.Json.Linq.JToken jt)
        {
            try
            {
                // KeyValueMapper turns each result object into display key/value pairs. Any
                // failure here, including an unexpected reply shape, is logged at error level and
                // leaves the previous items shown.
                @this.contents.SetKVList(jt, Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>(), FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(new BenefitParserStore.KeyValueMapper()), Microsoft.FSharp.Collections.MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
                JArray arr = (JArray)jt["ResultList"];
                // An empty result list turns on the "nothing" message.
                setNothingVisible.Invoke(@this.contents.ResultList.Count == 0);
                // Items receives a snapshot array of ResultList. For example, a reply with 3
                // results sets NothingVisible to false and leaves Items holding 3 owners.
                _items.Items = @this.contents.ResultList.ToArray();
            }
            catch (Exception ex)
            {
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, ex.ToString());
            }
        }

        /// <summary>
        /// The ticket cell and the two-way flag are read when Show is called, so the picker
        /// reflects their current values rather than those at construction.
        /// </summary>
        void IDisplayRegisterAndOrderAction.Show()
        {
            // Opens the order-type picker as a bottom overlay for the current ticket, passing
            // whether two-way ordering is enabled.
            postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderTypeSelectViewModel(this.ticket.contents, this.enable2WaySub.Value, null), new BottomOverwrapVM()));
        }

        /// <summary>
        /// The layout is always SILB, whatever the ticket.
        /// </summary>
        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType { get { return SymbolInfoLayout.SILB; } }

        /// <summary>
        /// The ticket is a shared reference cell that is read at each request and each Show, so a
        /// change to its contents takes effect on the next call.
        /// </summary>
        internal FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticket;
        internal SymbolInfoExVM symbolInfoVM;
        internal T.Subject<bool> enable2WaySub;
        internal FSharpRef<SpecialBenefitDetailViewModel> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible;
        internal Items.ObservableItems<KVOwner> _benefitGroupList;
        internal FSharpList<Tuple<string, string>> _imgList;
        internal Items.ObservableItems<KVOwner> _items;
        /// <summary>
        /// The reply is handed to convF. Because the request is sent on each activation, reopening
        /// the screen fetches the list again.
        /// </summary>
        internal void RequestStockholderBenefit()
        {
            // Only the ticket code is set. The other filters are sent as empty strings so the
            // request is limited to this one stock.
            SpecialBenefitUtil.StockHolderReqParam param = new SpecialBenefitUtil.StockHolderReqParam(ticket.contents.ticketCode, "", "", "", "", "", "");
            SpecialBenefitUtil.reqStockholderBenefit(param, null, FuncConvert.ToFSharpFunc<JToken>((r) => convF(r)));
        }
    }

    /// <summary>
    /// Shows the results of a benefit search with sort pickers. Every request reuses reqParam
    /// together with a 200-row cap.
    /// </summary>
    [Serializable]
    public class SpecialBenefitResultViewModel : ListKVVM
    {
        /// <summary>
        /// The search of reqParam; the sort buttons start at name, ascending, and each pick asks
        /// again.
        /// </summary>
        public SpecialBenefitResultViewModel(SpecialBenefitUtil.StockHolderReqParam reqParam) : base(null, Microsoft.FSharp.Collections.MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", Microsoft.FSharp.Collections.SeqModule.Empty<string>()) }))
        {
            // reqParam is stored as given. _request sends whatever this field holds at the time it
            // is called.
            this.reqParam = reqParam;
            @this = new FSharpRef<SpecialBenefitResultViewModel>(this);
            postVMsg = new SpecialBenefitFunctions.ViewMessagePoster(this);
            // IsResultOver, NothingVisible and ResultCount start at false, false and 0 until convF
            // sets them from a reply.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> isResultOverProp = toProp(false, "IsResultOver");
            _isResultOver = isResultOverProp.Item1;
            setIsResultOver = isResultOverProp.Item2;
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> nothingProp = toProp(false, "NothingVisible");
            _nothingVisible = nothingProp.Item1;
            setNothingVisible = nothingProp.Item2;
            Tuple<FSharpRef<int>, FSharpFunc<int, Unit>> resultCountProp = toProp(0, "ResultCount");
            _resultCount = resultCountProp.Item1;
            setResultCount = resultCountProp.Item2;
            // These keys start at the values that match the pickers' initial index 0: the first
            // sort item and the ascending order.
            _sortItemKey = "SymbolName";
            _sortOrderKey = "asc";
            // Each entry pairs a display label with the sort key it selects.
            FSharpList<Tuple<string, SpecialBenefitParameter_SortKey>> sortItems = ListModule.OfArray(new[] {
                Tuple.Create("銘柄名", SpecialBenefitParameter_SortKey.SymbolName),
                Tuple.Create("銘柄コード", SpecialBenefitParameter_SortKey.Symbol),
                Tuple.Create("権利確定月", SpecialBenefitParameter_SortKey.SortMonth),
                Tuple.Create("カテゴリ", SpecialBenefitParameter_SortKey.SortCategory),
                Tuple.Create("利回り", SpecialBenefitParameter_SortKey.BenefitRate),
                Tuple.Create("最低投資額", SpecialBenefitParameter_SortKey.MinimumVolume) });
            // The item list is supplied through a function, and the index function always returns
            // 0, so the picker starts on the first entry. Item1 is the selection subject, while
            // Item2 and Item3 are the label subject and async action used by the button.
            Tuple<T.Subject<Tuple<string, SpecialBenefitParameter_SortKey>>, T.Subject<string>, Microsoft.FSharp.Control.FSharpAsync<Unit>> sortItemPick = U.updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, SpecialBenefitParameter_SortKey>>>(_ => sortItems), FuncConvert.FromFunc<Unit, int>(_ => 0), new SpecialBenefitFunctions.PickSetToVMSelect(postVMsg));
            _sortItemPickBtn = new U.OPTBtnVM(sortItemPick.Item2, sortItemPick.Item3);
            // The event is built over the selection subject, so each pick reaches
            // SortItemChangedHandler together with this instance and the setter of the "SortItem"
            // property.
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>>, Tuple<string, SpecialBenefitParameter_SortKey>>(new SpecialBenefitFunctions.SortItemSubscriber(sortItemPick.Item1), new SpecialBenefitFunctions.SortItemUnsubscriber(sortItemPick.Item1), new SpecialBenefitFunctions.SortItemHandlerFactory()),
                new SpecialBenefitFunctions.SortItemChangedHandler { @this = this, _setSortItem = toProp(SpecialBenefitParameter_SortKey.SymbolName, "SortItem").Item2 });
            FSharpList<Tuple<string, SpecialBenefitParameter_SortOrder>> sortOrders = ListModule.OfArray(new[] {
                Tuple.Create("昇順", SpecialBenefitParameter_SortOrder.Asc),
                Tuple.Create("降順", SpecialBenefitParameter_SortOrder.Desc) });
            // The order picker is wired the same way as the item picker, starting at index 0,
            // which is ascending.
            Tuple<T.Subject<Tuple<string, SpecialBenefitParameter_SortOrder>>, T.Subject<string>, Microsoft.FSharp.Control.FSharpAsync<Unit>> sortOrderPick = U.updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, SpecialBenefitParameter_SortOrder>>>(_ => sortOrders), FuncConvert.FromFunc<Unit, int>(_ => 0), new SpecialBenefitFunctions.PickSetSelectForwarder(postVMsg));
            _sortOrderPickBtn = new U.OPTBtnVM(sortOrderPick.Item2, sortOrderPick.Item3);
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>>, Tuple<string, SpecialBenefitParameter_SortOrder>>(new SpecialBenefitFunctions.SortOrderSubscriber(sortOrderPick.Item1), new SpecialBenefitFunctions.SortOrderUnsubscriber(sortOrderPick.Item1), new SpecialBenefitFunctions.SortOrderHandlerFactory()),
                new SpecialBenefitFunctions.SortOrderChangedHandler { @this = this, _setSortOrder = toProp(SpecialBenefitParameter_SortOrder.Asc, "SortOrder").Item2 });
        }

        public override void OnActivate()
        {
            // Each activation sends a new request, so returning to the screen refreshes the list.
            _request();
        }

        /// <summary>
        /// Reload repeats the same request with the current reqParam.
        /// </summary>
        public override void Reload()
        {
            _request();
        }

        public System.Windows.Input.ICommand SearchCmd
        {
            get
            {
                // Each read of the property builds a new command object wrapping a
                // RequestRefresher for this instance.
                return VmUtil.toEverCmd(new SpecialBenefitFunctions.RequestRefresher(this));
            }
        }

        public int ResultCount
        {
            get
            {
                return _resultCount.contents;
            }
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        /// <summary>
        /// Opens the detail screen for a tapped result row, treating the row as a Kabushiki
        /// security and converting its Exchange text with sToEx.
        /// </summary>
        public void SpecialBenefitDetailView(IKVOwner kvOwner)
        {
            try
            {
                // Requires the Symbol, Exchange and SymbolName keys. A missing key or a failed
                // lookup is swallowed, so the tap then does nothing.
                var vm = navUtil.getSymbolDetailVM.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, kvOwner.KeyValues["Symbol"], ModelCommonUtil.sToEx(kvOwner.KeyValues["Exchange"]), kvOwner.KeyValues["SymbolName"], FSharpOption<string>.Some(@"SpecialBenefitDetailView"));
                // The detail view model is pushed onto the navigation stack.
                postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(vm));
            }
            catch (Exception ex)
            {

            }
        }

        public U.OPTBtnVM SortItemPickBtn
        {
            get
            {
                return _sortItemPickBtn;
            }
        }

        public U.OPTBtnVM SortOrderPickBtn
        {
            get
            {
                return _sortOrderPickBtn;
            }
        }

        public bool IsResultOver
        {
            get
            {
                return _isResultOver.contents;
            }
        }

        public bool NothingVisible
        {
            get
            {
                return _nothingVisible.contents;
            }
        }

        /// <summary>
        /// Examples: 150 rows give ResultCount 150 with both flags false, 200 rows set
        /// IsResultOver, and 0 rows set NothingVisible.
        /// </summary>
        internal void convF(Newtonsoft.Json.Linq.JToken jt)
        {
            // Only a Result of 0 updates the list and ends the loading and pull-to-refresh states.
            // Any other code leaves the indicators running.
            if (Newtonsoft.Json.Linq.Extensions.Value<int>(jt["Result"]) == 0)
            {
                
                @this.contents.SetKVList(jt, 
                    Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>(), null, Microsoft.FSharp.Collections.MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
                // ResultCount is taken after SetKVList, so it counts the rows just loaded.
                setResultCount.Invoke(@this.contents.ResultList.Count);
                // The request asks for at most 200 rows, so reaching 200 is treated as a truncated
                // result and the "over" notice is shown. The limit must match the one in _request.
                setIsResultOver.Invoke(@this.contents.ResultList.Count >= 200);
                setNothingVisible.Invoke(@this.contents.ResultList.Count <= 0);
                // Receive on both the pull-to-refresh model and the loading model ends their
                // waiting state. These calls are made only on this successful path.
                @this.contents.PTRVM.Receive();
                @this.contents.LoadingVM.Receive();
            }
        }


        internal string MarginNewSellFormat(string m)
        {
            bool b;
            // The argument only decides whether the parameter is added; the value sent is always
            // reqParam.marginNewSell. For example, m = "true" yields "&MarginNewSell=" followed by
            // that field, and any text that is not a bool yields "".
            if (bool.TryParse(m, out b))
            {
                return string.Format("&MarginNewSell={0}", reqParam.marginNewSell);
            }
            return "";
        }

        /// <summary>
        /// This is the search condition for every request, set once by the constructor.
        /// </summary>
        internal SpecialBenefitUtil.StockHolderReqParam reqParam;
        internal FSharpRef<SpecialBenefitResultViewModel> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal FSharpFunc<bool, Unit> setIsResultOver;
        internal FSharpRef<bool> _isResultOver;
        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible;
        internal FSharpFunc<int, Unit> setResultCount;
        internal FSharpRef<int> _resultCount;
        /// <summary>
        /// These hold the current sort keys as strings, starting at "SymbolName" and "asc".
        /// </summary>
        internal string _sortItemKey;
        internal string _sortOrderKey;
        internal U.OPTBtnVM _sortItemPickBtn;
        internal U.OPTBtnVM _sortOrderPickBtn;
        /// <summary>
        /// The shared request path used by OnActivate and Reload. Each call clears and restarts the
        /// loader before sending.
        /// </summary>
        internal void _request()
        {
            // The loader is reset and started before the request. convF stops it only on a
            // successful reply.
            @this.contents.LoadingVM.Init();
            @this.contents.LoadingVM.Start();
            // The cap of 200 rows pairs with the IsResultOver check in convF.
            SpecialBenefitUtil.reqStockholderBenefit(reqParam, FSharpOption<int>.Some(200), FuncConvert.ToFSharpFunc<JToken>((r) => convF(r)));
        }
    }


}
