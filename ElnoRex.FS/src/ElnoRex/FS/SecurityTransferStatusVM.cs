/*
 * Holds the FX transfer status as a string flag for the UI. OnActivate sends a one-shot request
 * with an empty query and no polling. The reply goes through SecurityTransferConverter. convF
 * parses the "Status" integer out of the reply JSON and maps it onto FxStatus. FxStatus stays "0"
 * until a reply is mapped.
 */
using System;
using static MELSALIN.Common.Log;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using System.Windows;

using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.RestUtil;
using static MELSALIN.Model.JsonParseUtil;


namespace ElnoRex.FS {
    [Serializable]
    public class SecurityTransferStatusVM : KVVM {
        /// <summary>
        /// A reference cell wrapping this instance. RequestStatus calls Request through its Value.
        /// </summary>
        internal FSharpRef<SecurityTransferStatusVM> @this;
        internal Subject<string> _fxStatus;
        internal JsonParser<int> parser;

        /// <summary>
        /// The FX transfer status (SecurityTransferStatus, its Status number), "0" (no FX button)
        /// until the first reply.
        /// </summary>
        public SecurityTransferStatusVM() : base("SecurityTransferStatus") {
            this.@this = new FSharpRef<SecurityTransferStatusVM>(this);
            this._fxStatus = new Subject<string>("0");
            // Reads the "Status" field as an int and binds it into a parser whose result convF
            // uses.
            this.parser = jparser.Bind(atAs<int>("Status", new App.OrderFlow.SymbolListFunctions.JTokenToInt()), new App.OrderFlow.SymbolListFunctions.ReturnIntParser());
        }


        public Subject<string> FxStatus => this._fxStatus;
        internal void convF(JToken jt) { 

            int v = JsonParseUtil.parse<int>(this.parser, jt);
            Subject<string> _ = this._fxStatus;
            // Maps the status codes: 0 and 4 give "1", 5 gives "0", and any other value gives "2".
            // For example, v = 5 makes v - 4 == 1 and yields "0", while v = 3 makes v - 4 == -1
            // and yields "2".
            string v_ = v == 0 ? "1" : (v - 4 == 0 ? "1" : (v - 4 == 1 ? "0" : "2"));
            _.Value = v_;
            return;
        }

        internal void RequestStatus() {

            this.@this.Value
                .Request(
                    QueryParam.NewQ("")
                    ,new App.OrderFlow.SymbolListFunctions.SecurityTransferConverter(this)
                    ,PollingMode.NoPolling
                    ,null
                );
        }

        public override void OnActivate() {
            RequestStatus();
            return;
        }

    }


}
