/*
 * Shows the wallet capacity figures for one commodity, with a set of commodity buttons and flags
 * that report whether a deposit shortage exists. A request clears both row lists and asks for the
 * wallet of the current commodity. When the reply arrives, convF fills the key/value list, derives
 * the shortage flags and splits the configured detail rows into shortage rows and ordinary rows.
 * Changes to the commodity subject and to the current user go to handlers in CapacityHandlers. The
 * user handler is marshalled onto the main thread, and that subscription lives until Dispose.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using Trading.Orders;
using T = MELSALIN.Common.CommonUtil;
using U = MELSALIN.Model.ModelCommonUtil;


namespace MELSALIN.Model
{
   [Serializable]
    public partial class CapacityViewModel : ListKVVM, IDisposable
    {
        /// <summary>
        /// Factory entry point: jtOpt is ignored, and the view model is always built from
        /// Environment.capacityParam.
        /// </summary>
        public static MELSALIN.Model.Core.ViewModelBase New(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt)
        {
            return new CapacityViewModel(Environment.capacityParam);
        }

        /// <summary>
        /// The commodity starts at param.initCmdy; picking another commodity button asks for that
        /// commodity's wallet, and a logout clears the rows.
        /// </summary>
        public CapacityViewModel(T.CapacityVMParam param) : base(null, param.GetKeyIDsMap<string>(param.initCmdy))
        {
            this.param = param;
            // @this wraps the instance itself; getBoolItem, convF and request reach the base list
            // state through @this.contents.
            @this = new FSharpRef<CapacityViewModel>(this);
            postVMsg = new CapacityHandlers.CapacityMessagePoster(this);
            _loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
            _items = new Items.ObservableItems<CapacityRowVM>();
            _shortageItems = new Items.ObservableItems<CapacityRowVM>();
            _shortageEquityMarginSub = new T.Subject<bool>(false);
            _shortageDerivativeSub = new T.Subject<bool>(false);
            _shortageSub = new T.Subject<bool>(false);
            _shortageHosyokinSub = new T.Subject<bool>(false);
            _shortageShokokinSub = new T.Subject<bool>(false);
            _shortageEorDSub = new T.Subject<bool>(false);
            _openAcVis = new T.Subject<bool>(false);
            // One button per commodity, in the order STKVM, FSOPVM, FXVM and CFDVM read them.
            Tuple<T.Subject<MELSALIN.Model.BaseDef.Commodity>, FSharpList<U.OPTBtnVM>> cmdy = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("株式"), MELSALIN.Model.BaseDef.Commodity.Genbutsu),
                Tuple.Create(ChoiceSType.NewS("先物・OP"), MELSALIN.Model.BaseDef.Commodity.Sakimono),
                Tuple.Create(ChoiceSType.NewS("FX"), MELSALIN.Model.BaseDef.Commodity.Tfx),
                Tuple.Create(ChoiceSType.NewS("CFD"), MELSALIN.Model.BaseDef.Commodity.CFD) })), (MELSALIN.Model.BaseDef.Commodity)param.initCmdy);
            _commodity = cmdy.Item1;
            optButtons = cmdy.Item2;
            // Attaches CommodityChangedHandler to changes of the _commodity subject that the
            // buttons drive, so switching buttons reaches this instance.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<MELSALIN.Model.BaseDef.Commodity>, MELSALIN.Model.BaseDef.Commodity>(new CapacityHandlers.AddChangedHandler(_commodity), new CapacityHandlers.RemoveChangedHandler(_commodity), new CapacityHandlers.CommodityHandlerFactory()), new CapacityHandlers.CommodityChangedHandler { @this = this });
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new CapacityHandlers.MainThreadInvoker();
            FSharpFunc<User, Unit> onUser = new CapacityHandlers.UserChangedHandler { @this = this };
            // Every user emitted by CurrentUserOb is passed to UserChangedHandler through
            // MainThreadInvoker, so the handler runs on the main thread; the returned handle is
            // kept for Dispose.
            subscription = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), _loginMgr.CurrentUserOb);
        }

        internal T.CapacityVMParam param;
        internal FSharpRef<CapacityViewModel> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal CommonServices.ILoginMgr _loginMgr;
        internal Items.ObservableItems<CapacityRowVM> _items;
        internal Items.ObservableItems<CapacityRowVM> _shortageItems;
        internal T.Subject<bool> _shortageEquityMarginSub;
        internal T.Subject<bool> _shortageDerivativeSub;
        internal T.Subject<bool> _shortageSub;
        internal T.Subject<bool> _shortageHosyokinSub;
        internal T.Subject<bool> _shortageShokokinSub;
        internal T.Subject<bool> _shortageEorDSub;
        internal T.Subject<bool> _openAcVis;
        internal T.Subject<MELSALIN.Model.BaseDef.Commodity> _commodity;
        internal FSharpList<U.OPTBtnVM> optButtons;
        public override void OnActivate()
        {
            // Only an account user gets a fetch on activation; any other user value leaves the
            // rows untouched.
            if (_loginMgr.CurrentUser is User.AccUser)
            {
                setOpenAcVis();
                request();
            }
        }

        /// <summary>
        /// This view always requires a logged-in user.
        /// </summary>
        public override bool HaveToLogin()
        {
            return true;
        }
        public U.OPTBtnVM STKVM
        {
            get
            {
                return optButtons[0];
            }
        }

        public U.OPTBtnVM FSOPVM
        {
            get
            {
                return optButtons[1];
            }
        }

        public U.OPTBtnVM FXVM
        {
            get
            {
                return optButtons[2];
            }
        }

        public U.OPTBtnVM CFDVM
        {
            get
            {
                return optButtons[3];
            }
        }

        public Items.ObservableItems<CapacityRowVM> Items
        {
            get
            {
                return _items;
            }
        }

        public Items.ObservableItems<CapacityRowVM> ShortageItems
        {
            get
            {
                return _shortageItems;
            }
        }

        /// <summary>
        /// Each read of the property builds a new command around a fresh request object; the same
        /// holds for the three commands below.
        /// </summary>
        public System.Windows.Input.ICommand NyukinCmd
        {
            get
            {
                return VmUtil.toEverCmd(new CapacityHandlers.DepositWebViewRequest(this));
            }
        }

        public System.Windows.Input.ICommand SyukkinCmd
        {
            get
            {
                return VmUtil.toEverCmd(new CapacityHandlers.WithdrawalWebViewRequest(this));
            }
        }

        public System.Windows.Input.ICommand FurikaeCmd
        {
            get
            {
                return VmUtil.toEverCmd(new CapacityHandlers.TransferWebViewRequest(this));
            }
        }

        public System.Windows.Input.ICommand SakimonoSyokokinCmd
        {
            get
            {
                return VmUtil.toEverCmd(new CapacityHandlers.PrepaidWebViewRequest(this));
            }
        }

        /// <summary>
        /// Besides button visibility, this flag decides whether request sends a Commodity query and
        /// whether convF recomputes IsShortage per commodity.
        /// </summary>
        public bool CmdyBtnVisible
        {
            get
            {
                return param.cmdyVisible;
            }
        }
        public T.Subject<bool> IsShortage
        {
            get
            {
                return _shortageSub;
            }
        }

        public T.Subject<bool> IsShortageEorD
        {
            get
            {
                return _shortageEorDSub;
            }
        }

        public T.Subject<bool> IsShortageHosyokin
        {
            get
            {
                return _shortageHosyokinSub;
            }
        }

        public T.Subject<bool> IsShortageSyokokin
        {
            get
            {
                return _shortageShokokinSub;
            }
        }

        public T.Subject<MELSALIN.Model.BaseDef.Commodity> Commodity
        {
            get
            {
                return _commodity;
            }
        }

        public T.Subject<bool> OpenAcVisSub
        {
            get
            {
                return _openAcVis;
            }
        }

        void IDisposable.Dispose()
        {
            subscription.Dispose();
        }

        internal void setOpenAcVis()
        {
            if (Environment.useAcPrdType)
            {
                // Only when Environment.useAcPrdType is set: for Sakimono the flag is true if
                // isShisuuSakimonoKouza is false for the user, for Tfx if isFXKouza is false, for
                // CFD if isCFDKouza is false; for Genbutsu it is always false.
                _openAcVis.Value = (MELSALIN.Model.BaseDef.Commodity.Sakimono == _commodity.Value ? !ModelCommonUtil.isShisuuSakimonoKouza(_loginMgr.CurrentUser) : MELSALIN.Model.BaseDef.Commodity.Tfx == _commodity.Value ? !ModelCommonUtil.isFXKouza(_loginMgr.CurrentUser) : MELSALIN.Model.BaseDef.Commodity.CFD == _commodity.Value && !ModelCommonUtil.isCFDKouza(_loginMgr.CurrentUser));
            }
        }

        internal IDisposable subscription;
        /// <summary>
        /// Reads a flag from the loaded key/value result; a missing key gives false, and bool.Parse
        /// throws on any text other than true or false, ignoring case.
        /// </summary>
        internal bool getBoolItem(string key)
        {
            if (@this.contents.ResultObj.KeyValues.map.ContainsKey(key))
            {
                return bool.Parse(@this.contents.ResultObj.KeyValues[key]);
            }
            return false;
        }

        internal void convF(Newtonsoft.Json.Linq.JToken jt)
        {
            // Key IDs are switched to the current commodity before SetKVList runs, so the reply's
            // values land under that commodity's keys rather than those of the initial one.
            @this.contents.UpdateKeyIDs(param.GetKeyIDsMap<string>((int)_commodity.Value));
            @this.contents.SetKVList(jt,
                        Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>(),
                        null, Microsoft.FSharp.Collections.MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
_shortageEquityMarginSub.Value = getBoolItem("ShortageEquityMargin");
            _shortageDerivativeSub.Value = getBoolItem("ShortageDerivative");
            // The EorD flag is the OR of the two source flags, for example EquityMargin false and
            // Derivative true gives true.
            _shortageEorDSub.Value = (_shortageEquityMarginSub.Value) || (_shortageDerivativeSub.Value);
            _shortageSub.Value = getBoolItem("Shortage");
            _shortageHosyokinSub.Value = getBoolItem("ShortageHosyokin");
            _shortageShokokinSub.Value = getBoolItem("ShortageSyokokin");
            if (param.cmdyVisible)
            {
                // With commodity buttons shown, Shortage is overridden per commodity: Sakimono
                // takes ShortageDerivative, Tfx and CFD keep the Shortage value just read, and
                // Genbutsu becomes false.
                _shortageSub.Value = (MELSALIN.Model.BaseDef.Commodity.Sakimono == _commodity.Value ? _shortageDerivativeSub.Value : (MELSALIN.Model.BaseDef.Commodity.Tfx == _commodity.Value || MELSALIN.Model.BaseDef.Commodity.CFD == _commodity.Value) && _shortageSub.Value);
            }

            // Picks the first apiParam entry whose integer key, cast to Commodity, equals the
            // current commodity; a missing entry yields a null option.
            FSharpOption<Tuple<int, FSharpList<T.CapacityVMParamDetail>>> mdHashOpt = Microsoft.FSharp.Collections.SeqModule.TryFind(FuncConvert.ToFSharpFunc<Tuple<int, FSharpList<T.CapacityVMParamDetail>>, bool>(r => (MELSALIN.Model.BaseDef.Commodity)(r.Item1) == _commodity.Value), param.apiParam);
            if (mdHashOpt != null)
            {
                Tuple<int, FSharpList<T.CapacityVMParamDetail>> mdHash = mdHashOpt.Value;
                FSharpList<T.CapacityVMParamDetail> itemList = mdHash.Item2;
                // SeqModule.Map is lazy, so CapacityRowMapper runs again for each of the two
                // filters below, and each list receives its own row objects.
                IEnumerable<Tuple<bool, CapacityRowVM>> items = SeqModule.Map<T.CapacityVMParamDetail, Tuple<bool, CapacityRowVM>>(new CapacityHandlers.CapacityRowMapper(this), itemList);
                // The shortage list takes the rows passed by ShortageSelector, and _items takes
                // those passed by NotShortageSelector; only the row part of each pair is kept.
                _shortageItems.Items = SeqModule.ToArray(SeqModule.Map(FuncConvert.ToFSharpFunc<Tuple<bool, CapacityRowVM>, CapacityRowVM>(v => v.Item2), SeqModule.Filter<Tuple<bool, CapacityRowVM>>(
                    new CapacityHandlers.ShortageSelector(), items)));

                _items.Items = SeqModule.ToArray(SeqModule.Map(FuncConvert.ToFSharpFunc<Tuple<bool, CapacityRowVM>, CapacityRowVM>(v => v.Item2), SeqModule.Filter<Tuple<bool, CapacityRowVM>>(
                    new CapacityHandlers.NotShortageSelector(), items)));
            }
            else
            {
                // With no matching entry, the rows stay as request left them, which is empty, and
                // only a warning is logged.
                string logMs = "CapacityVMParam不正.";
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTWARN, logMs);
            }
        }

        internal void clearItems()
        {
            // Assigns fresh empty arrays rather than clearing in place, so the stale rows
            // disappear before the new reply arrives.
            _items.Items = new CapacityRowVM[] { };
            _shortageItems.Items = new CapacityRowVM[] { };
        }

        internal void request()
        {
            // The instance is captured in a local so that the reply callback calls convF on this
            // view model.
            CapacityViewModel _this = this;
            _this.clearItems();
            // When buttons are shown, the query is "Commodity=" followed by the enum's integer
            // value; otherwise it is empty and the wallet request carries no commodity filter.
            string qStr = _this.param.cmdyVisible ? string.Format("Commodity={0}", (int)_commodity.Value) : "";
            // A single request with no polling; modReqByCom builds the request for the GetWallet
            // operation under the current commodity, and convF handles the JSON reply.
            @this.contents.RequestWithUrl(RestUtil.QueryParam.NewQ(qStr), FuncConvert.ToFSharpFunc<JToken>((r) => _this.convF(r)), PollingMode.NoPolling, U.modReqByCom.Invoke(_commodity.Value, "GetWallet"), null);
        }

        /// <summary>
        /// Disposes the user subscription, the same as IDisposable.Dispose does.
        /// </summary>
        internal void avoidOptimizeF()
        {
            subscription.Dispose();
        }
    }
}
