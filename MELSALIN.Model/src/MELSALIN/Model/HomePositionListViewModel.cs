/*
 * Keeps the logged-in account's positions and balance summary for the home screen, one entry per
 * commodity. Construction registers five result keys, builds the commodity choice buttons with
 * Genbutsu chosen, and hooks both the chosen commodity and the current user. OnActivate calls
 * request only while active with an AccUser logged in. The one reply goes to convF, which fills
 * the keyed result lists and then builds _resultMap from them for all six commodities.
 * selectPosList then copies the chosen commodity's entry into SelectedPosListSub, TotalValList,
 * PosListCount and the two visibility flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.BaseDef;
using MELSALIN.Common;
using System.Collections.ObjectModel;
using Trading.Orders;

namespace MELSALIN.Model
{
    [Serializable]
    public class HomePositionListViewModel : ListKVVM
    {
        /// <summary>
        /// Optional row templates; when set, toTotalValList rebuilds each one from the reply
        /// through BuildValUnitRow instead of the fixed four rows. The constructor leaves it None
        /// (null).
        /// </summary>
        internal FSharpOption<ValUnitRowVM[]> toTotalValListSource;
        /// <summary>
        /// Ref cell holding this instance; GetResultListByKey, SetKVList and Request are reached
        /// through it.
        /// </summary>
        internal FSharpRef<HomePositionListViewModel> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal CommonServices.ILoginMgr _loginMgr;
        internal Commodity[] targetComs;
        /// <summary>
        /// Per commodity, the position list and its total-value rows. It is empty until convF
        /// replaces the whole map, so before the first reply selectPosList changes nothing.
        /// </summary>
        internal FSharpMap<Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>> _resultMap;
        internal Items.ObservableItems<ValUnitRowVM> _totalValList;
        /// <summary>
        /// Set by OnActivate and cleared by OnDeactivate; while it is false, shouldReq refuses to
        /// request.
        /// </summary>
        internal bool _isActive;
        internal CommonUtil.Subject<KVOwner[]> _selectedPosListSub;
        internal FSharpFunc<int, Unit> setPosListCount;
        internal FSharpRef<int> _posListCount;
        internal FSharpFunc<bool, Unit> setListVisible;
        internal FSharpRef<bool> _listVisible;
        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible;
        internal CommonUtil.Subject<Commodity> _commodity;
        /// <summary>
        /// Buttons in the order of the constructor's choice list (Genbutsu, Sinyou, Sakimono,
        /// Option, Tfx, CFD); the six button properties index it 0 to 5, so the two must stay in
        /// step.
        /// </summary>
        internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;
        internal IDisposable subscription;

        /// <summary>
        /// Holdings of the logged-in account on the home screen, one button per commodity (in the
        /// order SsButton … CfdButton read them), opened on stock. Picking a commodity shows its
        /// stored list; a change of user empties the lists and asks again.
        /// </summary>
        public HomePositionListViewModel() : base("HomePositionList", MapModule.OfSeq(new[] { "StockPosition", "MarginPosition", "WalletList.Stock", "WalletList.Margin", "WalletList.Other" }.Select(k => new Tuple<string, IEnumerable<string>>(k, SeqModule.Empty<string>()))))
        {
            // The five keys given to the base constructor, each with no extra fields, are the ones
            // toPosList and getWalletValue read back; the wallet keys are "WalletList." plus
            // Stock, Margin or Other.
            @this = new FSharpRef<HomePositionListViewModel>(this);
            postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<HomePositionListViewModel, ViewMessage>(this, vMsg));
            _loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
            toTotalValListSource = null;
            // convF builds a _resultMap entry for exactly these commodities; one left out here
            // gets no entry, and selectPosList then ignores it.
            targetComs = new[] { Commodity.Genbutsu, Commodity.Sinyou, Commodity.Sakimono, Commodity.Option, Commodity.Tfx, Commodity.CFD };
            _resultMap = MapModule.Empty<Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>>();
            _totalValList = new Items.ObservableItems<ValUnitRowVM>();
            _isActive = false;
            _selectedPosListSub = new CommonUtil.Subject<KVOwner[]>(new KVOwner[0]);
            // ToProp gives a pair for the named property: Item1 is the ref cell the getter reads,
            // and Item2 is the setter that selectPosList calls. The count starts at 0 and both
            // flags at false, so nothing shows before the first reply.
            var posListCount = ToProp<int>(0).Invoke("PosListCount");
            _posListCount = posListCount.Item1;
            setPosListCount = posListCount.Item2;
            var listVisible = ToProp<bool>(false).Invoke("ListVisible");
            _listVisible = listVisible.Item1;
            setListVisible = listVisible.Item2;
            var nothingVisible = ToProp<bool>(false).Invoke("NothingVisible");
            _nothingVisible = nothingVisible.Item1;
            setNothingVisible = nothingVisible.Item2;
            // Item1 is the subject carrying the current commodity, starting at Genbutsu; Item2
            // holds the buttons in list order.
            var cmdy = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("現物"), Commodity.Genbutsu),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("信用"), Commodity.Sinyou),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("先物"), Commodity.Sakimono),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("オプション"), Commodity.Option),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("FX"), Commodity.Tfx),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("CFD"), Commodity.CFD) })), Commodity.Genbutsu);
            _commodity = cmdy.Item1;
            _bvms = cmdy.Item2;
            // An event is built over the _commodity subject through the subscriber and
            // unsubscriber helpers, and its values go to CommodityHomeSelector along with this
            // instance.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Commodity>, Commodity>(new PositionListHelpers.HomeCommoditySubscriber(_commodity), new PositionListHelpers.HomeCommodityUnsubscriber(_commodity), new PositionListHelpers.HomeCommodityHandlerFactory()),
                new PositionListHelpers.CommodityHomeSelector { @this = this });
            // User changes go to HomeUserHandler; the handle is kept in subscription so it can be
            // disposed.
            subscription = ObservableModule.Subscribe(new PositionListHelpers.HomeUserHandler { @this = this }, _loginMgr.CurrentUserOb);
        }

        public override void OnActivate()
        {
            var _this = this;
            _isActive = true;
            if (_this.shouldReq())
            {
                _this.request();
            }
        }

        public override void OnDeactivate()
        {
            // Only the flag changes: nothing is cancelled, but shouldReq returns false until the
            // next activation.
            _isActive = false;
        }

        public void ToPositionListView(IKVOwner kvOwner)
        {
            var _postVMsg = postVMsg;
            // Uses the commodity chosen now and the row's Symbol value.
            OrderUtil.switchPageTheNnavToPosList<Unit>(_commodity.Value, kvOwner.KeyValues["Symbol"], _postVMsg);
        }

        public CommonUtil.Subject<KVOwner[]> SelectedPosListSub
        {
            get { return _selectedPosListSub; }
        }

        public int PosListCount
        {
            get { return _posListCount.contents; }
        }

        public Items.ObservableItems<ValUnitRowVM> TotalValList {
            get { return _totalValList; }
        }

        public ModelCommonUtil.OPTBtnVM SsButton
        {
            get { return _bvms[0]; }
        }

        public ModelCommonUtil.OPTBtnVM IsButton
        {
            get { return _bvms[1]; }
        }

        public ModelCommonUtil.OPTBtnVM FsButton
        {
            get { return _bvms[2]; }
        }

        public ModelCommonUtil.OPTBtnVM OsButton
        {
            get { return _bvms[3]; }
        }

        public ModelCommonUtil.OPTBtnVM FxButton
        {
            get { return _bvms[4]; }
        }

        public ModelCommonUtil.OPTBtnVM CfdButton
        {
            get { return _bvms[5]; }
        }

        public bool ListVisible
        {
            get { return _listVisible.contents; }
        }

        public bool NothingVisible
        {
            get { return _nothingVisible.contents; }
        }

        /// <summary>
        /// The three flags compare the same cmdyMode with different values, so at most one of them
        /// is true.
        /// </summary>
        public bool FullBtnVisible {
            get { return Environment.cmdyMode == Environment.CmdyMode.Full; }
        }

        public bool StockBtnVisible {
            get { return Environment.cmdyMode == Environment.CmdyMode.Stock; }
        }

        public bool DerivBtnVisible {
            get { return Environment.cmdyMode == Environment.CmdyMode.Deriv; }
        }

        /// <summary>
        /// Finds the first row in WalletList.{key} whose ID equals id. For key Margin the value
        /// becomes a hyphen unless the user is an AccUser with shinyouKouzaFlag set; for example,
        /// ("Margin", "MarginTradableMoney") for a user without that flag gives (id, Name, "-",
        /// Unit).
        /// </summary>
        internal ValUnitRowVM getWalletValue(string key, string id)
        {
            var _this = @this.contents;
            var resList = _this.GetResultListByKey($"WalletList.{key}");
            var kvFind = SeqModule.TryFind<KVOwner>(FuncConvert.FromFunc<KVOwner, bool>(kv => kv.KeyValues["ID"] == id), resList);
            if (kvFind != null)
            {
                var kv = kvFind.Value;
                var accUser = _loginMgr.CurrentUser as User.AccUser;
                var marginEnabled = accUser != null && accUser._accAttr.shinyouKouzaFlag;
                var value = !marginEnabled && string.Equals(key, "Margin") ? "-" : kv.KeyValues["Value"];
                return new ValUnitRowVM(id, kv.KeyValues["Name"], value, kv.KeyValues["Unit"]);
            }
            else
            {
                // With no matching row, the slot is filled with four empty strings, so the summary
                // still has four rows.
                return new ValUnitRowVM("", "", "", "");
            }
        }

        internal string ifNullToHyphen(JToken jt)
        {
            return jt != null ? jt.ToString() : "-";
        }

        internal ValUnitRowVM toRowVM(JToken jt, string id, string name, string unit)
        {
            var _this = this;
            // id is both the row id and the reply field read; for example, StockTotalPol shows
            // jt["StockTotalPol"], or "-" when it is missing.
            return new ValUnitRowVM(id, name, _this.ifNullToHyphen(jt[id]), unit);
        }

        internal ValUnitRowVM[] toTotalValList(JToken jt, Commodity commodity)
        {
            var _this = this;
            // Templates take precedence when set. Otherwise Genbutsu gets the stock rows, and
            // every other commodity, FX and CFD included, gets the margin rows.
            var valUnitRowVMsOpt = toTotalValListSource;
            if (valUnitRowVMsOpt != null)
            {
                var valUnitRowVMs = valUnitRowVMsOpt.Value;
                return ArrayModule.Map(FuncConvert.FromFunc<ValUnitRowVM, ValUnitRowVM>(vu => PositionListHelpers.BuildValUnitRow(_this, jt, vu)), valUnitRowVMs);
            }
            else if (commodity == Commodity.Genbutsu)
            {
                return new ValUnitRowVM[] {
                    _this.getWalletValue("Stock", "StockTradableMoney"),
                    _this.toRowVM(jt, "StockTotalPol", Environment.StockTotalPol, "円"),
                    _this.toRowVM(jt, "GrandTotalPol", Environment.GrandTotalPol, "円"),
                    _this.getWalletValue("Other", "WithdrawableMoney")
                };
            }
            else {
                return new ValUnitRowVM[]{
                    _this.getWalletValue("Margin", "MarginTradableMoney"),
                    _this.toRowVM(jt, "MarginTotalPol", Environment.MarginTotalPol, "円"),
                    _this.toRowVM(jt, "GrandTotalPol", Environment.GrandTotalPol, "円"),
                    _this.getWalletValue("Other", "WithdrawableMoney")
                };
            };
        }

        internal ObservableCollection<KVOwner> toPosList(Commodity commodity)
        {
            var _this = @this.contents;
            // The five commodities other than Genbutsu all share the same MarginPosition list.
            var pKey = commodity == Commodity.Genbutsu ? "StockPosition" : "MarginPosition";
            return _this.GetResultListByKey(pKey);
        }

        internal void selectPosList(Commodity commodity)
        {
            if (_resultMap.ContainsKey(commodity))
            {
                var posList = _resultMap[commodity];
                var totalValListAry = posList.Item2;
                var _selectedPosList = posList.Item1;
                // The count and flags below read this array back, so they match it. For example,
                // three positions give PosListCount 3, ListVisible true and NothingVisible false;
                // none gives 0, false and true.
                _selectedPosListSub.Value =
                    ArrayModule.OfSeq(_selectedPosList);
                var _totalValList = this._totalValList;
                // Items are swapped in place and the change event is raised by hand, so the same
                // TotalValList object stays bound.
                _totalValList._items = totalValListAry;
                _totalValList._itemsChgdEvt.Trigger(null);
                setPosListCount.Invoke(this._selectedPosListSub.Value.Length);
                bool posArySizeMoreThanZero = this._selectedPosListSub.Value.Length > 0;
                setListVisible.Invoke(posArySizeMoreThanZero);
                setNothingVisible.Invoke(!posArySizeMoreThanZero);
            }
        }

        internal void convF(JToken jt)
        {
            // This must run first, because toPosList and getWalletValue, called below for every
            // commodity, read the result lists it fills from jt.
            @this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
            var _this = this;
            _this._resultMap =
                MapModule.OfSeq(
                    SeqModule.Map(FuncConvert.FromFunc<Commodity, Tuple<Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>>>(com =>
                        new Tuple<Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>>(
                            com,
                            new Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>(
                                _this.toPosList(com),
                                _this.toTotalValList(jt, com)))),
                        targetComs));
            // Shows whichever commodity is chosen when the reply arrives.
            selectPosList(_commodity.Value);
        }

        internal bool shouldReq()
        {
            var _this = this;
            if (_isActive)
            {
                var user0 = _this._loginMgr.CurrentUser;
                if (user0 is User.AccUser) return true;
                else return false;
            }
            else return false;
        }

        internal void request() {
            var _this = this;
            // The query is sent once with NoPolling, and convF handles the reply.
            var pCommon = ForeignSetting.toParam(ForeignSetting.getSecTs(), null);
            var qPrm = RestUtil.QueryParam.NewQ(pCommon);
            var convF = FuncConvert.FromAction<JToken>(jt => _this.convF(jt));
            _this.@this.contents.Request(qPrm, convF, PollingMode.NoPolling, null);
        }

        internal void avoidOptimizeF()
        {
            subscription.Dispose();
        }
    }
}
