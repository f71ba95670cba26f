using System;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// A disabled button shows the disabled text colour; an enabled one its custom colour when
        /// it has one, else the normal colour.
        /// </summary>
        internal static BtnTxtColor txtColor(bool enable, FSharpOption<string> customTxtC)
        {
            if (!enable)
                return BtnTxtColor.BTCDisable;
            return customTxtC != null ? BtnTxtColor.NewBTCCustom(customTxtC.Value) : BtnTxtColor.BTCNormal;
        }

        /// <summary>
        /// A disabled button shows the disabled background; an enabled one its custom colour when it
        /// has one, else the on or off background.
        /// </summary>
        internal static BtnBkColor bkColor(bool enable, bool on, FSharpOption<string> customBkC)
        {
            if (!enable)
                return BtnBkColor.BBCDisable;
            if (customBkC != null)
                return BtnBkColor.NewBBCCustom(customBkC.Value);
            return on ? BtnBkColor.BBCOn : BtnBkColor.BBCOff;
        }

        public partial class OPTBtnVM
        {
            /// <summary>
            /// A visible, enabled, off button named by nameSub; a tap runs onTapF, and with
            /// DisableOnExecuting a tap while an earlier one still runs is dropped. The colours
            /// follow the enabled, on and custom colour values.
            /// </summary>
            public OPTBtnVM(Subject<string> nameSub, FSharpFunc<Unit, Unit> onTapF)
            {
                this.nameSub = nameSub;
                this._customTxtCSub = new Subject<FSharpOption<string>>(null);
                this._customBkCSub = new Subject<FSharpOption<string>>(null);
                this._onSub = new Subject<bool>(false);
                this._visSub = new Subject<bool>(true);
                this._enableSub = new Subject<bool>(true);
                this._executingSub = new Subject<bool>(false);
                this._kvOwner = new KVOwner();
                this._disableOnExecuting = false;
                FSharpAsync<Unit> asyncF = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(u =>
                {
                    onTapF.Invoke(null);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }));
                Tuple<ICommand, FSharpFunc<Unit, Unit>> cmd_canE = MELSALIN.Model.Core.VmUtil.toCmd(new EnableCheckFunc(this), new StartAsyncOnEvent(this, asyncF));
                this._cmd = cmd_canE.Item1;
                this._txtCSub = new Subject<BtnTxtColor>(txtColor(true, null));
                this._bkCSub = new Subject<BtnBkColor>(bkColor(true, false, null));
                FSharpFunc<Unit, BtnTxtColor> txtF = new TextColorProvider(this);
                FSharpFunc<Unit, BtnBkColor> bkF = new BackgroundColorProvider(this);
                FSharpHandler<bool> onEnable = (s, v) => { this._txtCSub.Value = txtF.Invoke(null); this._bkCSub.Value = bkF.Invoke(null); cmd_canE.Item2.Invoke(null); };
                this._enableSub.Changed += onEnable;
                this._executingSub.Changed += (s, v) => cmd_canE.Item2.Invoke(null);
                this._onSub.Changed += (s, v) => this._bkCSub.Value = bkF.Invoke(null);
                this._customTxtCSub.Changed += (s, v) => this._txtCSub.Value = txtF.Invoke(null);
                this._customBkCSub.Changed += (s, v) => this._bkCSub.Value = bkF.Invoke(null);
                this.initCounter = 1;
            }
        }
    }
}
