/*
 * Function objects used by SymbolInfoRecordViewModel, in the same shapes as the margin ones: a
 * view message poster, a trigger that calls RequestSymbol, a do-nothing unit function, and three
 * forwarders that pass a JToken to convSAF, convF and convpF. The trigger and forwarders have no
 * constructor, so @this must be assigned before Invoke. Each Invoke returns null as the F# unit
 * value.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    internal static class SymbolInfoRecordClosures
    {
        /// <summary>
        /// Posts each view message through GlobalDef.postVMsg, with the captured record view model
        /// as sender.
        /// </summary>
        [Serializable]
        internal sealed class RecordMessagePoster : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoRecordViewModel sender;

            [DebuggerNonUserCode]
            internal RecordMessagePoster(MELSALIN.Model.SymbolInfoRecordViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.SymbolInfoRecordViewModel, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }

        [Serializable]
        internal sealed class RecordRequestInvoker : FSharpFunc<Unit, Unit>
        {
            public MELSALIN.Model.SymbolInfoRecordViewModel @this;

            public override Unit Invoke(Unit unit)
            {
                @this.RequestSymbol();
                return null;
            }
        }

        [Serializable]
        internal sealed class RecordSafConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoRecordViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convSAF(jt);
                return null;
            }
        }

        [Serializable]
        internal sealed class RecordUnitIgnoreFunc : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal RecordUnitIgnoreFunc()
            {
            }

            public override Unit Invoke(Unit ignored)
            {
                return null;
            }
        }

        /// <summary>
        /// Forwards the token unchanged, so any checks on it are left to convF, as they are to
        /// convSAF and convpF in the neighbouring forwarders.
        /// </summary>
        [Serializable]
        internal sealed class RecordFConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoRecordViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convF(jt);
                return null;
            }
        }

        [Serializable]
        internal sealed class RecordPFConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoRecordViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convpF(jt);
                return null;
            }
        }
    }
}
