/*
 * View model for organizing one symbol's positions: it holds a quantity box bounded by maxQty, a
 * close-order selector seeded from the user setting, and the trading-password fields. The
 * constructor wires these to one submit workflow that receives the security type, symbol,
 * exchange, the selector's subject and the password-save updater, and ExecuteCmd runs that
 * workflow. The properties only read or write the cells made in the constructor.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace MELSALIN.Model
{
    [Serializable]
    public class PositionOrganizeVM : MELSALIN.Model.Core.ViewModelBase
    {
        internal string unitS;

        internal decimal maxQty;

        internal ModelCommonUtil.NumBoxVM nBox;

        internal SettingUtil.MenuItem _seleItem;

        internal FSharpFunc<bool, Unit> _setSaveToSetting;

        internal FSharpFunc<bool, Unit> _setSaveToMem;

        internal FSharpFunc<string, Unit> _setPass;

        internal FSharpRef<bool> _saveToSetting;

        internal FSharpRef<bool> _saveToMem;

        internal FSharpRef<string> _pass;

        internal System.Windows.Input.ICommand _execCmd;

        /// <summary>
        /// Organizes (closes against each other) up to maxQty of the opposite positions of one
        /// symbol; the quantity box starts at maxQty, the close order comes from the user setting
        /// and can be changed here, and the password fields follow the saved password setting.
        /// </summary>
        public PositionOrganizeVM(MELSALIN.Model.BaseDef.SecT secT, string symbol, MELSALIN.Model.BaseDef.ExchangeCode exchange, string name, string unitS, decimal maxQty)
        {
            this.unitS = unitS;
            this.maxQty = maxQty;
            FSharpFunc<ViewMessage, Unit> postVMsg = new Trading.Orders.PosOrganizeParsers.PostViewMessage(this);
            nBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            OrderUtil.setNBoxF(new Trading.Orders.PosOrganizeParsers.UnitQuantityProvider(), 1m, maxQty, 1m, ModelCommonUtil.numNPadInfo.Item1, ModelCommonUtil.numNPadInfo.Item2, ModelCommonUtil.numNPadInfo.Item3, unitS, 0, nBox);
            // Set after setNBoxF, so the box opens at maxQty instead of its setup value.
            nBox.NumOpt = FSharpOption<decimal>.Some(maxQty);
            // Picks the commodity that the default close order is read for: TFX security types
            // give Tfx, CFD types give CFD, and every other type gives Sinyou.
            MELSALIN.Model.BaseDef.Commodity cmdy = BaseDefUtil.isTFXSecT(secT) ? MELSALIN.Model.BaseDef.Commodity.Tfx
                : BaseDefUtil.isCFDSecT(secT) ? MELSALIN.Model.BaseDef.Commodity.CFD
                : MELSALIN.Model.BaseDef.Commodity.Sinyou;
            // The same subject goes to the selector below and to the submit workflow, so both
            // share one close-order value.
            MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.ClosePosT> cPosTSub = new MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.ClosePosT>(OrderUtil.uToClosePos(cmdy, MELSALIN.Services.resolve<Setting.ISettingMgr>().UserSetting));
            _seleItem = SettingUtil.toSeleItem2(this, "建玉返済順", cPosTSub, Trading.Orders.SelectorOptions.ClosePosSortOptions, true);
            // tradePassSet returns seven items: ref cells with setters for the password and the
            // two save flags, and a seventh that the submit workflow gets as updPassSaveSetting.
            var passSet = OrderUtil.tradePassSet(this);
            _pass = passSet.Item1;
            _setPass = passSet.Item2;
            _saveToMem = passSet.Item3;
            _setSaveToMem = passSet.Item4;
            _saveToSetting = passSet.Item5;
            _setSaveToSetting = passSet.Item6;
            // Delay wraps the submit so its body runs only when the async is started by the
            // command, not while constructing.
            FSharpAsync<Unit> exec = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Trading.Orders.PosOrganizeParsers.SubmitPosOrganizeOrder { @this = this, secT = secT, symbol = symbol, exchange = exchange, postVMsg = postVMsg, _cPosTSub = cPosTSub, updPassSaveSetting = passSet.Item7 });
            _execCmd = Core.VmUtil.toAsyncEverCmd(new Trading.Orders.PosOrganizeParsers.AsyncConstant(exec));
        }

        public decimal MaxQty {
            get { 
                return maxQty;
            }
        }
        
        public string QtyUnitS {
            get {
                return unitS;
            }
        }
        
        public ModelCommonUtil.NumBoxVM NumBoxVM {
            get {
                return nBox;
            }
        }
        
        public SettingUtil.MenuItem CPosTSeleItem {
            get {
                return _seleItem;
            }
        }
        
        public string Pass {
            get {
                return _pass.contents;
            }
            // Writes go through the setters from tradePassSet rather than into the ref cells
            // directly, and the same holds for both save flags below.
            set {                
                _setPass.Invoke(value);
            }
        }
        
        public bool SaveToMem {
            get {
                return _saveToMem.contents;
            }
            set {                
                _setSaveToMem.Invoke(value);
            }
        }
        
        public bool SaveToSetting {
            get {
                return _saveToSetting.contents;
            }
            set {                
                _setSaveToSetting.Invoke(value);
            }
        }

        public System.Windows.Input.ICommand ExecuteCmd {
            get {
                return _execCmd;
            }
        }
        
        public string BtnTitle {
            get {
                return "建玉整理";
            }
        }
        
        public string ExecPassStr {
            get {
                return Environment.ExecPassStr;
            }
        }
    }
}
