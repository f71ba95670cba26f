/*
 * Holds the function objects used by the news detail view models and the JSON parsers. A pinpoint
 * news detail is read as a chain. ContentParser receives the title. Each step then reads one more
 * JSON key through JsonParseUtil.atAs and binds the result into the next step, which carries all
 * earlier values in its fields. The keys come in the order Content, StartDateTime,
 * DeadlineDateTime, ConfirmDateTime, ImportantFlg. PinpointNewsDetailFinisher ends the chain by
 * building the item. The seek and convert handlers forward a command or a token to an
 * InformationDetail view model held in their @this field.
 */
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;

namespace Trading.Orders
{
    /// <summary>
    /// Every nested type derives from FSharpFunc, so F# code can call it as an ordinary function
    /// through Invoke; none keeps any state beyond its public fields.
    /// </summary>
    internal static class PinpointNewsDetailParsers
    {
        /// <summary>
        /// Moves the general information detail view forward by one step; the command parameter is
        /// ignored.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GeneralForwardSeekHandler : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// There is no constructor to set this field, so it must be assigned before Invoke
            /// runs; otherwise the moveSeek call throws a NullReferenceException.
            /// </summary>
            public MELSALIN.Model.InformationDetailGeneralViewModel @this;

            public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.moveSeek(1);
                // F# represents Unit as null, so returning null is the normal unit result.
                return null;
            }
        }

        /// <summary>
        /// Mirror of the forward handler with a step of -1, moving the general detail view back by
        /// one.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GeneralBackwardSeekHandler : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public MELSALIN.Model.InformationDetailGeneralViewModel @this;

            public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.moveSeek(-1);
                return null;
            }
        }

        /// <summary>
        /// Turns any JToken into text. A null token gives an empty string, IFormattable tokens are
        /// formatted with the invariant culture, and anything else falls back to ToString.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenInvariantText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JTokenInvariantText()
            {
            }

            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    global::System.IFormattable formattable = boxed as global::System.IFormattable;
                    if (formattable != null)
                    {
                        // The invariant culture keeps number and date text independent of the
                        // user's locale; for example, a JValue holding 1.5 yields "1.5" even where
                        // the local decimal separator is a comma.
                        return formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // Tokens that are not IFormattable, such as a JObject or JArray, reach this
                    // branch and come back as their JSON text.
                    return boxed.ToString();
                }
                // A null token becomes an empty string instead of null, so the next step receives
                // text it can store directly.
                return "";
            }
        }

        /// <summary>
        /// Converter used for the Content key; it handles null, IFormattable and other tokens the
        /// same way as JTokenInvariantText.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ContentTextConverter : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ContentTextConverter()
            {
            }

            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    global::System.IFormattable formattable = boxed as global::System.IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Converter for StartDateTime, with the same rules as JTokenInvariantText; a date token is
        /// formatted with the invariant culture, so its text does not depend on the machine's
        /// regional settings.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StartDateTimeTextConverter : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal StartDateTimeTextConverter()
            {
            }

            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    global::System.IFormattable formattable = boxed as global::System.IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Converter for DeadlineDateTime, with the same null, IFormattable and fallback rules as
        /// the other text converters.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DeadlineDateTimeTextConverter : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DeadlineDateTimeTextConverter()
            {
            }

            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    global::System.IFormattable formattable = boxed as global::System.IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Converter for ConfirmDateTime, with the same rules as the other text converters.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ConfirmDateTimeTextConverter : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ConfirmDateTimeTextConverter()
            {
            }

            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    global::System.IFormattable formattable = boxed as global::System.IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Reads the ImportantFlg token as a bool through Newtonsoft's explicit conversion.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToBoolConverter : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JTokenToBoolConverter()
            {
            }

            public override bool Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                // The cast throws on a null token or on one that cannot be converted to bool,
                // instead of defaulting to false, so a malformed flag surfaces as an exception.
                return (bool)jt;
            }
        }

        /// <summary>
        /// Last link of the chain: it receives the important flag and holds the five strings read
        /// before it.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PinpointNewsDetailFinisher : Microsoft.FSharp.Core.FSharpFunc<bool, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string title;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string content;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string startDateTime;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string deadlineDateTime;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string confirmDateTime;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PinpointNewsDetailFinisher(string title, string content, string startDateTime, string deadlineDateTime, string confirmDateTime)
            {
                this.title = title;
                this.content = content;
                this.startDateTime = startDateTime;
                this.deadlineDateTime = deadlineDateTime;
                this.confirmDateTime = confirmDateTime;
            }

            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem> Invoke(bool importantFlag)
            {
                // The first two constructor arguments are fixed to an empty string and false; the
                // title, content, three date strings and flag fill the rest in the order they were
                // read. jparser.Return wraps the finished item as a parser result.
                return MELSALIN.Model.JsonParseUtil.jparser.Return<MELSALIN.Model.PinpointNewsDetailItem>(new MELSALIN.Model.PinpointNewsDetailItem("", false, this.title, this.content, this.startDateTime, this.deadlineDateTime, this.confirmDateTime, importantFlag));
            }
        }

        /// <summary>
        /// Receives ConfirmDateTime, the fourth value read, and carries the title, content, start
        /// and deadline strings captured by the earlier steps.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ImportantFlagParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string title;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string content;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string startDateTime;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string deadlineDateTime;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ImportantFlagParser(string title, string content, string startDateTime, string deadlineDateTime)
            {
                this.title = title;
                this.content = content;
                this.startDateTime = startDateTime;
                this.deadlineDateTime = deadlineDateTime;
            }

            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem> Invoke(string confirmDateTime)
            {
                // Reads ImportantFlg as a bool and passes it, with all five strings, into the
                // finisher. The key string must match the JSON key exactly, including its
                // spelling.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<bool, MELSALIN.Model.PinpointNewsDetailItem>(MELSALIN.Model.JsonParseUtil.atAs<bool>("ImportantFlg", new PinpointNewsDetailParsers.JTokenToBoolConverter()), new PinpointNewsDetailParsers.PinpointNewsDetailFinisher(this.title, this.content, this.startDateTime, this.deadlineDateTime, confirmDateTime));
            }
        }

        /// <summary>
        /// Receives DeadlineDateTime and adds it to the carried title, content and start values.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ConfirmDateTimeParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string title;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string content;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string startDateTime;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ConfirmDateTimeParser(string title, string content, string startDateTime)
            {
                this.title = title;
                this.content = content;
                this.startDateTime = startDateTime;
            }

            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem> Invoke(string deadlineDateTime)
            {
                // Reads ConfirmDateTime as text and hands it to ImportantFlagParser, together with
                // the deadline just received.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.PinpointNewsDetailItem>(MELSALIN.Model.JsonParseUtil.atAs<string>("ConfirmDateTime", new PinpointNewsDetailParsers.ConfirmDateTimeTextConverter()), new PinpointNewsDetailParsers.ImportantFlagParser(this.title, this.content, this.startDateTime, deadlineDateTime));
            }
        }

        /// <summary>
        /// Receives StartDateTime and carries title and content forward.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DeadlineDateTimeParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string title;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string content;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DeadlineDateTimeParser(string title, string content)
            {
                this.title = title;
                this.content = content;
            }

            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem> Invoke(string startDateTime)
            {
                // Each step passes the value it just received as the last constructor argument of
                // the next step. The carried fields therefore grow by one per step until the
                // finisher holds all five strings.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.PinpointNewsDetailItem>(MELSALIN.Model.JsonParseUtil.atAs<string>("DeadlineDateTime", new PinpointNewsDetailParsers.DeadlineDateTimeTextConverter()), new PinpointNewsDetailParsers.ConfirmDateTimeParser(this.title, this.content, startDateTime));
            }
        }

        /// <summary>
        /// Receives the content string and holds only the title.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StartDateTimeParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string title;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal StartDateTimeParser(string title)
            {
                this.title = title;
            }

            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem> Invoke(string content)
            {
                // Reads StartDateTime and starts a DeadlineDateTimeParser with the title and
                // content.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.PinpointNewsDetailItem>(MELSALIN.Model.JsonParseUtil.atAs<string>("StartDateTime", new PinpointNewsDetailParsers.StartDateTimeTextConverter()), new PinpointNewsDetailParsers.DeadlineDateTimeParser(this.title, content));
            }
        }

        /// <summary>
        /// Entry of the chain: it needs only the title passed to Invoke, so it has no fields.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ContentParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ContentParser()
            {
            }

            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.PinpointNewsDetailItem> Invoke(string title)
            {
                // Example trace: given title "A" and JSON with Content "B", three date strings and
                // ImportantFlg true, the chain ends with an item built from "", false, "A", "B",
                // the three date strings and true.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.PinpointNewsDetailItem>(MELSALIN.Model.JsonParseUtil.atAs<string>("Content", new PinpointNewsDetailParsers.ContentTextConverter()), new PinpointNewsDetailParsers.StartDateTimeParser(title));
            }
        }

        [global::System.Serializable]
        internal sealed class IndividualForwardSeekHandler : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public MELSALIN.Model.InformationDetailIndividualViewModel @this;

            public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.moveSeek(1);
                return null;
            }
        }

        /// <summary>
        /// Moves the individual information detail view back by one; like the forward handler, it
        /// returns null as the Unit result.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndividualBackwardSeekHandler : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public MELSALIN.Model.InformationDetailIndividualViewModel @this;

            public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                this.@this.moveSeek(-1);
                return null;
            }
        }

        /// <summary>
        /// Hands a JToken to the individual view model's convF and returns Unit, so F# code can use
        /// it where a token-consuming action is expected.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndividualConvertHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.InformationDetailIndividualViewModel @this;

            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
    }
}
