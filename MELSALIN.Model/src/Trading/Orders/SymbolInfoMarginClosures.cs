/*
 * Function objects used by SymbolInfoMarginViewModel: a view message poster, a JToken-to-text
 * converter, and a parser step that maps a report-kind code to a label. There is also a request
 * trigger, a do-nothing unit function, and three forwarders that pass a JToken to the view model's
 * convSAF, convF and convpF. The trigger and forwarders have no constructor, so their @this field
 * must be assigned before Invoke.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    internal static class SymbolInfoMarginClosures
    {
        [Serializable]
        internal sealed class MarginMessagePoster : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoMarginViewModel sender;

            [DebuggerNonUserCode]
            internal MarginMessagePoster(MELSALIN.Model.SymbolInfoMarginViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.SymbolInfoMarginViewModel, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Null gives the empty string. A formattable token such as a JValue is written with
        /// InvariantCulture, so 1234.5 stays "1234.5" even under a comma-decimal culture. Other
        /// tokens, such as objects and arrays, fall back to ToString, which gives their JSON text.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToStringConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    object obj2 = obj;
                    return obj2.ToString();
                }
                return "";
            }
        }

        [Serializable]
        internal sealed class ReportKindLabelParser : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal ReportKindLabelParser()
            {
            }

            public override MELSALIN.Model.JsonParseUtil.JsonParser<string> Invoke(string reportKind)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder jparser = MELSALIN.Model.JsonParseUtil.jparser;
                // Code "0" gives the first label, "1" the second, and any other value, null
                // included, gives "-". string.Equals here compares ordinally and is
                // case-sensitive.
                string text = ((!string.Equals(reportKind, "0")) ? (string.Equals(reportKind, "1") ? " 確報 " : "-") : " 速報 ");
                // Return wraps the chosen label as the parser's result without reading further
                // input.
                return jparser.Return(text);
            }
        }

        [Serializable]
        internal sealed class MarginRequestInvoker : FSharpFunc<Unit, Unit>
        {
            public MELSALIN.Model.SymbolInfoMarginViewModel @this;

            public override Unit Invoke(Unit unit)
            {
                @this.RequestTicketInfo();
                return null;
            }
        }

        [Serializable]
        internal sealed class MarginSafConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoMarginViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convSAF(jt);
                return null;
            }
        }

        /// <summary>
        /// Does nothing and returns unit, for places that need a unit-to-unit function.
        /// </summary>
        [Serializable]
        internal sealed class UnitIgnoreFunc : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal UnitIgnoreFunc()
            {
            }

            public override Unit Invoke(Unit ignored)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class MarginFConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoMarginViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convF(jt);
                return null;
            }
        }

        [Serializable]
        internal sealed class MarginPFConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolInfoMarginViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convpF(jt);
                return null;
            }
        }
    }
}
