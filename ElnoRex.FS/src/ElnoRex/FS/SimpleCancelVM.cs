/*
 * Holds the state of a popup that confirms cancelling one order. The constructor sets the title
 * and button texts from the order side, takes the password and save-flag refs and their setters
 * from OrderUtil.tradePassSet, and wraps the cancel and close handlers as commands. The cancel
 * command is async, and cancel returns a delayed workflow. close posts a popup-close message
 * through the sink made in the constructor.
 */
using System;
using static MELSALIN.Common.Log;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using System.Windows;
using System.Windows.Input;

using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.RestUtil;


namespace ElnoRex.FS {
    [Serializable]
    public class SimpleCancelVM : ViewModelBase {
        /// <summary>
        /// The security type and order id given at construction are set once and not changed in
        /// this class.
        /// </summary>
        internal BaseDef.SecT secT;
        internal string ordId;
        internal object name;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal string sellBuyS;
        internal string titleS;
        internal string btnS;

        public string TitleS => this.titleS;

        public string BtnS => this.btnS;

        public object Name => this.name;

        /// <summary>
        /// These setter functions pair with the refs below, and the properties write only through
        /// them.
        /// </summary>
        internal FSharpFunc<bool, Unit> _setSaveToSetting;
        internal FSharpFunc<bool, Unit> _setSaveToMem;
        internal FSharpFunc<string, Unit> _setPass;

        internal FSharpRef<bool> _saveToSetting;
        internal FSharpRef<bool> _saveToMem;
        internal FSharpRef<string> _pass;


        /// <summary>
        /// The setters go through the injected functions rather than writing the refs directly. A
        /// getter shows the new value only if that function updates the matching ref.
        /// </summary>
        public string Pass {
            get {
                return this._pass.contents;
            }

            set {
                this._setPass.Invoke(value);
            }
        }

        /// <summary>
        /// Like Pass, this reads its ref and writes through its setter, so the getter shows a
        /// written value only if the setter updates that ref.
        /// </summary>
        public bool SaveToMem {
            get {
                return this._saveToMem.contents;
            }

            set {
                this._setSaveToMem.Invoke(value);
            }
        }

        public bool SaveToSetting {
            get {
                return this._saveToSetting.contents;
            }

            set {
                this._setSaveToSetting.Invoke(value);
            }
        }

        internal ICommand _cancelCmd;
        internal ICommand _closeCmd;

        public SimpleCancelVM(BaseDef.SecT secT, string name, string ordId, BaseDef.Side side) {
            this.secT = secT;
            this.ordId = ordId;
            this.name = name;
            this.postVMsg = new App.OrderFlow.CancelOrderWorkflow.PostViewMessageFunc(this);
            // Only Side.Sell gives the sell text, and every other value, including an undefined
            // one, gives the buy text. For a sell order the title becomes "売り注文の取消".
            this.sellBuyS = side == BaseDef.Side.Sell ? "売り注文" : "買い注文";
            this.titleS = this.sellBuyS + "の取消";
            this.btnS = "取消する";
            // The returned tuple is split in order into three ref-and-setter pairs: password,
            // save-to-memory flag and save-to-setting flag. Its item order must match these
            // assignments.
            var passSet = OrderUtil.tradePassSet(this);
            this._pass = passSet.Item1;
            this._setPass = passSet.Item2;
            this._saveToMem = passSet.Item3;
            this._setSaveToMem = passSet.Item4;
            this._saveToSetting = passSet.Item5;
            this._setSaveToSetting = passSet.Item6;
            // The cancel handler is wrapped as an async command, while close below uses the
            // synchronous wrapper.
            this._cancelCmd = VmUtil.toAsyncEverCmd(new App.OrderFlow.CancelOrderWorkflow.InvokeCancelFunc { @this = this });
            this._closeCmd = VmUtil.toEverCmd(new App.OrderFlow.CancelOrderWorkflow.CloseFunc { @this = this });
        }

        public ICommand CancelCmd => _cancelCmd;

        public ICommand CloseCmd => _closeCmd;


        internal void close() {
            // Closes the popup by posting a message to the view layer, not by acting on a window
            // directly.
            this.postVMsg.Invoke(ViewMessage.VMClosePopup);
            return;
        }

        /// <summary>
        /// Delay only builds the workflow. Nothing is cancelled until a caller starts the returned
        /// async.
        /// </summary>
        internal FSharpAsync<Unit> cancel() {

            FSharpAsync<Unit> workflow = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new App.OrderFlow.CancelOrderWorkflow.DoCancelOrderFunc(this));
            return workflow;

        }
    }

}
