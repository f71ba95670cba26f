/*
 * Extends the shared order symbol selector with a theme search entry point. ToThemeCmd wraps a
 * handler around this instance. toThemeSearch pushes a new SymbolSearchThemeVM onto the navigation
 * stack through the message forwarder created in the constructor.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Input;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Common.Log;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Model.RestUtil;

using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.FS {
    [Serializable]
    public class OrderSymbolSelectVM : MELSALIN.Model.OrderSymbolSelectVM {
        /// <summary>
        /// Set once in the constructor, so toThemeSearch relies on it being non-null.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// The base's choice with this program's theme search (ToThemeCmd).
        /// </summary>
        public OrderSymbolSelectVM() {
            this.postVMsg = new App.OrderFlow.OrderSelectHandlers.ViewMessageForwarder(this);
        }

        internal void toThemeSearch() {
            this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SymbolSearchThemeVM(new App.OrderFlow.OrderSelectHandlers.OrderTypeSelectInvoker())));

            return;
        }


        /// <summary>
        /// Expression-bodied, so every read of the property builds a new command object.
        /// </summary>
        public ICommand ToThemeCmd => VmUtil.toEverCmd(new App.OrderFlow.OrderSelectHandlers.ThemeSearchInvoker(this));
    }

}
