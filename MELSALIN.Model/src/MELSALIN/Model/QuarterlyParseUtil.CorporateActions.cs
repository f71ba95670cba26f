/*
 * Builds JSON parsing steps as chains of curried function objects that JsonParseUtil.jparser.Bind
 * links together. Each Invoke receives the value read by the step before it, reads the next named
 * field with atAs or parseAt, and passes on a new object that carries every earlier value. The
 * executive chain reads title, assumption date and then the executive list. A block parser adds
 * the "ExectiveRecords" items to two item lists parsed earlier, giving a BlockD. The
 * corporate-action chain reads kind, shares number and equity finance after an already parsed
 * date, then builds one KVOwner. The token-to-text converters and string pipeline adapters serve
 * these steps and must be applied in the order the chains fix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model {
    public static partial class QuarterlyParseUtil {

        /// <summary>
        /// Second link of the executive chain. It reads "ExectiveAssumptionDate" as a string
        /// through HolderTextFormatterC, and Bind hands that string to ExecutiveListParser, which
        /// produces the KVOwner array for the entry.
        /// </summary>
        [Serializable]
        internal sealed class AssumptionDateParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner[]>>
        {
            internal AssumptionDateParser() : base()
            {
            }

            public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(string title)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner[]>(JsonParseUtil.atAs<string>("ExectiveAssumptionDate", new HolderTextFormatterC()), new ExecutiveListParser());
            }
        }

        /// <summary>
        /// First link of the executive chain. It reads "ExectiveTitle" through HolderTextFormatterB
        /// and then continues with AssumptionDateParser, so the title is always read before the
        /// assumption date and the executive list.
        /// </summary>
        [Serializable]
        internal sealed class TitleParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner[]>>
        {
            internal TitleParser() : base()
            {
            }

            public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(string value)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner[]>(JsonParseUtil.atAs<string>("ExectiveTitle", new HolderTextFormatterB()), new AssumptionDateParser());
            }
        }

        /// <summary>
        /// Merges several KVOwner arrays into one item collection in group order.
        /// ArrayModule.Concat keeps both group order and element order, so groups [[a,b],[],[c]]
        /// become [a,b,c]. Empty groups add nothing, and an empty outer array yields an empty array
        /// for toKVItems. Return wraps the result as a parser, so this step can end a Bind chain
        /// without reading more JSON.
        /// </summary>
        [Serializable]
        internal sealed class KVItemsConcatenator : FSharpFunc<KVOwner[][], JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>>>
        {
            internal KVItemsConcatenator() : base()
            {
            }

            public override JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>> Invoke(KVOwner[][] groups)
            {
                return JsonParseUtil.jparser.Return<Items.ObservableItems<KVOwner>>(toKVItems(ArrayModule.Concat<KVOwner>(groups)));
            }
        }

        /// <summary>
        /// Final step of the block parser. It receives the parsed records and pairs them with the
        /// two item lists captured by RecordsBlockParser to build a BlockD.
        /// </summary>
        [Serializable]
        internal sealed class RecordBlockBuilder : FSharpFunc<Items.ObservableItems<KVOwner>, JsonParseUtil.JsonParser<BlockD>>
        {
            /// <summary>
            /// Item lists parsed before the records. Item1 becomes BlockD's first constructor
            /// argument and Item2 its second.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>> precedingItems;

            internal RecordBlockBuilder(Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>> precedingItems) : base()
            {
                this.precedingItems = precedingItems;
            }

            public override JsonParseUtil.JsonParser<BlockD> Invoke(Items.ObservableItems<KVOwner> records)
            {
                Items.ObservableItems<KVOwner> firstItems = precedingItems.Item1;
                Items.ObservableItems<KVOwner> secondItems = precedingItems.Item2;
                // The argument order matters: the first and second lists come from the captured
                // tuple and the records come last, matching the order in which the JSON fields
                // were read.
                return JsonParseUtil.jparser.Return<BlockD>(new BlockD(firstItems, secondItems, records));
            }
        }

        /// <summary>
        /// Given the two item lists already parsed, reads "ExectiveRecords" with ItemListParser and
        /// binds the result into RecordBlockBuilder. The tuple has to be carried into the builder
        /// object because Bind passes only the newest value forward.
        /// </summary>
        [Serializable]
        internal sealed class RecordsBlockParser : FSharpFunc<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>, JsonParseUtil.JsonParser<BlockD>>
        {
            internal RecordsBlockParser() : base()
            {
            }

            public override JsonParseUtil.JsonParser<BlockD> Invoke(Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>> precedingItems)
            {
                return JsonParseUtil.jparser.Bind<Items.ObservableItems<KVOwner>, BlockD>(JsonParseUtil.parseAt<Items.ObservableItems<KVOwner>>("ExectiveRecords", ItemListParser), new RecordBlockBuilder(precedingItems));
            }
        }

        /// <summary>
        /// Turns a JSON token into text using three rules. A null token gives "". A formattable
        /// token, such as a JValue holding a number or date, is formatted with the invariant
        /// culture. Any other token falls back to ToString(), which for objects and arrays yields
        /// their JSON text. Example: a JValue of 1234.5 gives "1234.5" under every current culture,
        /// where a culture-aware conversion under a comma-decimal culture would give "1234,5".
        /// </summary>
        [Serializable]
        internal sealed class InvariantTokenText : FSharpFunc<JToken, string>
        {
            internal InvariantTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    // JValue implements IFormattable, so scalar values take this branch.
                    // Containers such as JObject and JArray do not, and fall through to
                    // ToString().
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    // Returning "" instead of null means later steps always receive a string.
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same three-rule conversion as InvariantTokenText. Used here to read the
        /// "CorporateActionKind" field.
        /// </summary>
        [Serializable]
        internal sealed class KindTokenText : FSharpFunc<JToken, string>
        {
            internal KindTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same conversion, used for "CorporateActionSharesNumber". The invariant culture keeps a
        /// '.' decimal point and no group separators in numeric values before the text reaches
        /// formatDec.
        /// </summary>
        [Serializable]
        internal sealed class SharesTokenText : FSharpFunc<JToken, string>
        {
            internal SharesTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same conversion, used for the "CorporateActionEquityFinance" field.
        /// </summary>
        [Serializable]
        internal sealed class EquityTokenText : FSharpFunc<JToken, string>
        {
            internal EquityTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// One-argument function that forwards to Inner. Inner is the "%s%s" printer already
        /// holding its first string, so calling this with the second string returns the two strings
        /// joined.
        /// </summary>
        [Serializable]
        internal sealed class StringStageOne : FSharpFunc<string, string>
        {
            /// <summary>
            /// Partially applied curried function that this stage calls.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            internal StringStageOne(FSharpFunc<string, string> inner) : base()
            {
                this.Inner = inner;
            }

            public override string Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Adapter over a curried two-string function. Applying it to the first string calls Outer
        /// once and wraps the resulting one-argument function in StringStageOne. InvokeFast(x, y)
        /// on this adapter therefore evaluates Outer(x)(y).
        /// </summary>
        [Serializable]
        internal sealed class StringPipelineStep1 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            internal StringPipelineStep1(FSharpFunc<string, FSharpFunc<string, string>> outer) : base()
            {
                this.Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> inner = Outer.Invoke(value);
                return new StringStageOne(inner);
            }
        }

        /// <summary>
        /// Last step of the corporate-action chain. It receives the equity-finance text once the
        /// date, kind and shares number are already captured. It builds a KVOwner with the keys
        /// Date, Kind and Num, and Return yields it without reading further JSON.
        /// </summary>
        [Serializable]
        internal sealed class CorporateActionRecordParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// Raw date text. Its length decides how it is formatted, and it must not be null
            /// because Length is read directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string date;
            /// <summary>
            /// Kind text, stored unchanged under the "Kind" key.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string kind;
            /// <summary>
            /// Raw shares-number text, formatted by formatDec before it is stored under "Num".
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string sharesNumber;

            internal CorporateActionRecordParser(string date, string kind, string sharesNumber) : base()
            {
                this.date = date;
                this.kind = kind;
                this.sharesNumber = sharesNumber;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string equityFinance)
            {
                string formattedDate;
                // Chooses the date layout by length. With six characters, such as "202403", the
                // whole value goes to formatDate with input pattern "yyyyMM" and output pattern
                // "yyyy/MM". With seven characters, such as "202403A", only the first six are
                // formatted and the seventh character is appended unchanged. Any other length,
                // including "", is stored as given.
                switch (date.Length)
                {
                    case 6:
                        formattedDate = formatDate(date, "yyyyMM", "yyyy/MM", "CorporateActionDate");
                        break;
                    case 7:
                        // The seventh character. This Substring is in range because the case
                        // requires exactly seven characters.
                        string suffix = date.Substring(6, 1);
                        // Builds a curried "%s%s" formatter that joins two strings with no
                        // separator.
                        FSharpFunc<string, FSharpFunc<string, string>> concat = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s%s"));
                        // Applies both arguments in one call: the formatted six-character month
                        // first, then the suffix. The extra character therefore stays after the
                        // reformatted month.
                        formattedDate = FSharpFunc<string, string>.InvokeFast<string>(new StringPipelineStep1(concat), formatDate(date.Substring(0, 6), "yyyyMM", "yyyy/MM", "CorporateActionDate"), suffix);
                        break;
                    default:
                        formattedDate = date;
                        break;
                }
                // "{0:N0}" is the standard numeric format with group separators and no decimal
                // places. The culture and the handling of non-numeric text are decided inside
                // formatDec.
                string number = formatDec(sharesNumber, "{0:N0}");
                // Keys are added in the order Date, Kind, Num, and SetKV receives them in that
                // order.
                IEnumerable<Tuple<string, string>> pairs = new[]
                {
                    new Tuple<string, string>("Date", formattedDate),
                    new Tuple<string, string>("Kind", kind),
                    new Tuple<string, string>("Num", number)
                };
                KVOwner owner = new KVOwner();
                owner.SetKV(pairs);
                return JsonParseUtil.jparser.Return<KVOwner>(owner);
            }
        }

        /// <summary>
        /// Third step of the corporate-action chain. It holds the date and kind read earlier and
        /// receives the shares number. It then reads "CorporateActionEquityFinance" with
        /// EquityTokenText and hands all four values on by constructing
        /// CorporateActionRecordParser.
        /// </summary>
        [Serializable]
        internal sealed class EquityFinanceBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string date;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string kind;

            internal EquityFinanceBinder(string date, string kind) : base()
            {
                this.date = date;
                this.kind = kind;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string sharesNumber)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("CorporateActionEquityFinance", new EquityTokenText()), new CorporateActionRecordParser(date, kind, sharesNumber));
            }
        }

        /// <summary>
        /// Second step of the corporate-action chain. It holds the date and receives the kind, then
        /// reads "CorporateActionSharesNumber" with SharesTokenText. EquityFinanceBinder carries
        /// date and kind forward.
        /// </summary>
        [Serializable]
        internal sealed class SharesNumberBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string date;

            internal SharesNumberBinder(string date) : base()
            {
                this.date = date;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string kind)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("CorporateActionSharesNumber", new SharesTokenText()), new EquityFinanceBinder(date, kind));
            }
        }

        /// <summary>
        /// First step of the corporate-action chain. It receives the date parsed before it and
        /// reads "CorporateActionKind" with KindTokenText. Together with the later binders, this
        /// fixes the field order as date, kind, shares number, equity finance.
        /// </summary>
        [Serializable]
        internal sealed class KindBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            internal KindBinder() : base()
            {
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string date)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("CorporateActionKind", new KindTokenText()), new SharesNumberBinder(date));
            }
        }

        /// <summary>
        /// Wraps one KVOwner array as an item collection via toKVItems and returns it as a parser
        /// result without reading JSON. Unlike KVItemsConcatenator, it does no flattening.
        /// </summary>
        [Serializable]
        internal sealed class KVItemsReturner : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>>>
        {
            internal KVItemsReturner() : base()
            {
            }

            public override JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>> Invoke(KVOwner[] owners)
            {
                return JsonParseUtil.jparser.Return<Items.ObservableItems<KVOwner>>(toKVItems(owners));
            }
        }

        /// <summary>
        /// Converts a token to text with the same null, invariant-formattable and ToString() rules
        /// as InvariantTokenText.
        /// </summary>
        [Serializable]
        internal sealed class NumberTokenText : FSharpFunc<JToken, string>
        {
            internal NumberTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Token-to-text conversion with the same rules: null gives "", formattable values use the
        /// invariant culture, and anything else uses ToString().
        /// </summary>
        [Serializable]
        internal sealed class NameTokenText : FSharpFunc<JToken, string>
        {
            internal NameTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same token-to-text conversion. Objects and arrays come out as their JSON text, not as a
        /// single value.
        /// </summary>
        [Serializable]
        internal sealed class CodeTokenText : FSharpFunc<JToken, string>
        {
            internal CodeTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same token-to-text conversion, which keeps numbers independent of the current culture.
        /// </summary>
        [Serializable]
        internal sealed class ValueTokenText : FSharpFunc<JToken, string>
        {
            internal ValueTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same token-to-text conversion, with "" for a null token.
        /// </summary>
        [Serializable]
        internal sealed class StatusTokenText : FSharpFunc<JToken, string>
        {
            internal StatusTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same token-to-text conversion. Numeric amounts keep a '.' decimal point because the
        /// invariant culture is used.
        /// </summary>
        [Serializable]
        internal sealed class AmountTokenText : FSharpFunc<JToken, string>
        {
            internal AmountTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same token-to-text conversion as the other token text classes.
        /// </summary>
        [Serializable]
        internal sealed class CurrencyTokenText : FSharpFunc<JToken, string>
        {
            internal CurrencyTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same token-to-text conversion. A numeric rate such as 0.25 stays "0.25" under every
        /// culture.
        /// </summary>
        [Serializable]
        internal sealed class RateTokenText : FSharpFunc<JToken, string>
        {
            internal RateTokenText() : base()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                string result;
                if (token != null)
                {
                    IFormattable formattable = token as IFormattable;
                    if (formattable != null)
                    {
                        result = formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        result = token.ToString();
                    }
                }
                else
                {
                    result = "";
                }
                return result;
            }
        }

        /// <summary>
        /// Same shape as StringStageOne: it forwards its single string argument to the captured
        /// partially applied function.
        /// </summary>
        [Serializable]
        internal sealed class StringStageTwo : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            internal StringStageTwo(FSharpFunc<string, string> inner) : base()
            {
                this.Inner = inner;
            }

            public override string Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Same shape as StringPipelineStep1: it applies Outer to the first string and wraps the
        /// result in StringStageTwo, so InvokeFast(x, y) gives Outer(x)(y).
        /// </summary>
        [Serializable]
        internal sealed class StringPipelineStep2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            internal StringPipelineStep2(FSharpFunc<string, FSharpFunc<string, string>> outer) : base()
            {
                this.Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> inner = Outer.Invoke(value);
                return new StringStageTwo(inner);
            }
        }

        /// <summary>
        /// Forwarding stage that calls Inner with the second string and returns its result
        /// unchanged.
        /// </summary>
        [Serializable]
        internal sealed class StringStageThree : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            internal StringStageThree(FSharpFunc<string, string> inner) : base()
            {
                this.Inner = inner;
            }

            public override string Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Curried adapter that pairs with StringStageThree. The first argument goes to Outer, and
        /// the returned function is wrapped for the second argument.
        /// </summary>
        [Serializable]
        internal sealed class StringPipelineStep3 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            internal StringPipelineStep3(FSharpFunc<string, FSharpFunc<string, string>> outer) : base()
            {
                this.Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> inner = Outer.Invoke(value);
                return new StringStageThree(inner);
            }
        }

        /// <summary>
        /// Forwarding stage that completes a two-argument call by passing the second string to
        /// Inner.
        /// </summary>
        [Serializable]
        internal sealed class StringStageFour : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            internal StringStageFour(FSharpFunc<string, string> inner) : base()
            {
                this.Inner = inner;
            }

            public override string Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Curried adapter that pairs with StringStageFour in the same way as the other pipeline
        /// steps.
        /// </summary>
        [Serializable]
        internal sealed class StringPipelineStep4 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            internal StringPipelineStep4(FSharpFunc<string, FSharpFunc<string, string>> outer) : base()
            {
                this.Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> inner = Outer.Invoke(value);
                return new StringStageFour(inner);
            }
        }

        /// <summary>
        /// Forwarding stage that passes its argument to the captured one-argument function.
        /// </summary>
        [Serializable]
        internal sealed class StringStageFive : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            internal StringStageFive(FSharpFunc<string, string> inner) : base()
            {
                this.Inner = inner;
            }

            public override string Invoke(string value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Curried adapter that pairs with StringStageFive. Outer is called once for the first
        /// string, and the wrapped result takes the second.
        /// </summary>
        [Serializable]
        internal sealed class StringPipelineStep5 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            internal StringPipelineStep5(FSharpFunc<string, FSharpFunc<string, string>> outer) : base()
            {
                this.Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                FSharpFunc<string, string> inner = Outer.Invoke(value);
                return new StringStageFive(inner);
            }
        }

        [Serializable]
        internal sealed partial class CorporateActionClosure : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// One of five strings captured by this function object. They are set together in the
            /// constructor and read when it is invoked.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg9;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg10;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg12;

            /// <summary>
            /// Stores all five captured strings so that a later Invoke can use values read by
            /// earlier parse steps.
            /// </summary>
            internal CorporateActionClosure(string _arg6, string _arg7, string _arg9, string _arg10, string _arg12) : base()
            {
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg12 = _arg12;
            }
        }
    }
}
