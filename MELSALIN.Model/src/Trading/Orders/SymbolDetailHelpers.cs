/*
 * Each class keeps one SymbolDetailVMBase and forwards a single F# call to it: a ViewMessage to
 * postVMsg with the view model as sender, a unit call to Request2, or a JSON token to convF or
 * convpF. Every Invoke returns null, the F# unit value, and lets any exception from the view
 * model's method reach its caller. The poster and the requester get their view model in the
 * constructor. The two converter handlers have no constructor, so their @this field must be
 * assigned before Invoke is first called.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    /// <summary>
    /// Function objects binding a symbol detail view model to callbacks for posting messages,
    /// starting requests and converting JSON replies.
    /// </summary>
    internal static class SymbolDetailHelpers
    {
        /// <summary>
        /// Posts view messages with the symbol detail view model as sender.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class SymbolDetailPoster : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Passed to postVMsg as the sender of every message, and fixed for the life of this
            /// poster.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolDetailVMBase sender;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SymbolDetailPoster(MELSALIN.Model.SymbolDetailVMBase sender)
            {
                this.sender = sender;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.SymbolDetailVMBase, MELSALIN.Model.ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Lets F# code start Request2 through a unit -&gt; unit function; the unit argument plays
        /// no part.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class SymbolDetailRequester : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public MELSALIN.Model.SymbolDetailVMBase @this;
            [DebuggerNonUserCode]
            internal SymbolDetailRequester(MELSALIN.Model.SymbolDetailVMBase @this)
            {
                this.@this = @this;
            }


            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                this.@this.Request2();
                return null;
            }
        }

        /// <summary>
        /// Hands JSON replies to the convF converter.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class SymbolDetailConvFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// No constructor sets this field; if it is still null when Invoke runs, the convF call
            /// throws NullReferenceException.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolDetailVMBase @this;


            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Hands JSON replies to the convpF converter; keep this separate from the convF handler.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class SymbolDetailConvpFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Same rule as the convF handler: this field must be assigned before the first Invoke.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolDetailVMBase @this;


            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convpF(jt);
                return null;
            }
        }
    }
}
