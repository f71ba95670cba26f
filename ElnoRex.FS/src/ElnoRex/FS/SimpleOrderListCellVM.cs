/*
 * A view model for one order row. It exposes the row's key/value map and a cancel command.
 * Cancelling reads CanCancelOrder from the map. Only when that is true does it read the security
 * type, side and symbol name. It then starts an async cancel-popup workflow with those values and
 * the view message sink handed in by the owning list.
 */
using System;
using static MELSALIN.Common.Log;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using System.Windows;
using System.Windows.Input;

using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.RestUtil;

using Microsoft.FSharp.Control;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Reflection;

namespace ElnoRex.FS {
    [Serializable]
    public partial class SimpleOrderListCellVM : ViewModelBase {
        /// <summary>
        /// The owning list's message sink, shared by every cell that list creates.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> vMsgF;

        internal KVOwner kVOwner;
        public SimpleOrderListCellVM(FSharpFunc<ViewMessage, Unit> vMsgF, KVOwner kVOwner) { this.vMsgF = vMsgF; this.kVOwner = kVOwner; }

        public KVOwner KVOwner => kVOwner;

        public KVMapWrapper KV => this.kVOwner.KV;

        internal void toCanselOrder() {

            try {
                // bool.Parse accepts only "True" or "False", ignoring case. A missing key or any
                // other text throws, and the catch below logs it.
                bool _this = bool.Parse(this.kVOwner.KV["CanCancelOrder"]);
                if (_this) {
                    // The numeric map values are cast straight to the enum types, so an integer
                    // with no matching member still passes through unchecked.
                    BaseDef.SecT _this_1 = (BaseDef.SecT)LanguagePrimitives.ParseInt32(this.kVOwner.KV["SecurityType"]);
                    BaseDef.Side _this_2 = (BaseDef.Side)LanguagePrimitives.ParseInt32(this.kVOwner.KV["Side"]);
                    string _this_3 = this.kVOwner.KV["SymbolName"];
                    FSharpAsync<Unit> workflow = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new App.OrderFlow.OrderListHandlers.ShowCancelPopupStep(this, _this_1, _this_2, _this_3));
                    // StartImmediate runs the workflow on the calling thread up to its first
                    // asynchronous wait.
                    FSharpAsync.StartImmediate(workflow, null);
                }
                return;
            }
            catch (Exception wEx) {
                // The full exception text, stack included, is logged at error level and the
                // command simply returns.
                string eS = wEx.ToString();
                LogType _1 = LogType.LTERR;
                logF.Invoke(_1, eS);
                return;
            }

        }

        public ICommand ToCanselOrderCmd => VmUtil.toEverCmd(new App.OrderFlow.OrderListHandlers.CancelOrderHandler(this));
    }

}
