/*
 * Builds key-value rows from a JSON object by chaining monadic parser steps. Each step class reads
 * one named field through JsonParseUtil.atAs and a text converter, then hands that value to the
 * next step through jparser.Bind, together with the values it already carries. The first chain
 * starts at PeriodEndStep and reads PeriodEnd, MaxFlg, MaxPrice, MaxPriceYearMonth, MinFlg,
 * MinPrice and MinPriceYearMonth; CorporateActionClosure then returns a KVOwner holding Period,
 * Max and Min. The second chain starts at MinFlagRecordStep and reads MinFlg, MinPrice and
 * TradingVolume; TradingVolumeRecordBuilder then returns Period, Max, Min and TradVol. The nine
 * JToken converter classes share one body that turns a token into text with invariant-culture
 * formatting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class QuarterlyParseUtil
    {
        internal sealed partial class CorporateActionClosure : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// Last step of the first chain. _arg13 is the MinPriceYearMonth value. _arg6, _arg7,
            /// _arg9, _arg10 and _arg12 are the values this closure was constructed with: the start
            /// period, PeriodEnd, MaxPrice, MaxPriceYearMonth and MinPrice. It reads no more JSON;
            /// it only formats these strings into one KVOwner.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg13)
            {
                string _arg = _arg6;
                string _arg2 = _arg7;
                string text;
                // When start and end are equal, they collapse into one label made of characters 2
                // and 3 of _arg6, so "1234" gives "34". _arg6 must then have at least four
                // characters, or Substring throws ArgumentOutOfRangeException.
                if (string.Equals(_arg, _arg2))
                {
                    text = _arg6.Substring(2, 2);
                }
                else
                {
                    // When start and end differ, the case is chosen by the length of _arg6 only: 4
                    // characters take the short form, 6 characters go through formatDate, and any
                    // other length is logged and kept.
                    int length = _arg6.Length;
                    int num = length;
                    if (num != 4)
                    {
                        if (num == 6)
                        {
                            // Six characters go to formatDate with the input pattern yyyyMM. The
                            // start uses the output pattern yy.M and the end uses %M, the .NET way
                            // to write the month specifier on its own. The label can therefore
                            // show year and month for the start but only the month for the end,
                            // joined by " - ".
                            FSharpFunc<string, FSharpFunc<string, string>> arg = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s - %s"));
                            text = FSharpFunc<string, string>.InvokeFast<string>(new StringPipelineStep2(arg), QuarterlyParseUtil.formatDate(_arg6, "yyyyMM", "yy.M", "PeriodStart"), QuarterlyParseUtil.formatDate(_arg7, "yyyyMM", "%M", "PeriodEnd"));
                        }
                        else
                        {
                            // Any other length, including an empty string, is reported through
                            // LogUnexpectedFormat under the label PeriodStart. _arg6 is then used
                            // unchanged as the label, so the row is still built.
                            QuarterlyParseUtil.LogUnexpectedFormat("PeriodStart", _arg6);
                            text = _arg6;
                        }
                    }
                    else
                    {
                        // Four characters: the label joins characters 2 and 3 of each string with
                        // " - ", so "1234" and "5678" give "34 - 78". _arg7 also needs at least
                        // four characters here, because its length is not checked.
                        FSharpFunc<string, FSharpFunc<string, string>> arg = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s - %s"));
                        text = FSharpFunc<string, string>.InvokeFast<string>(new StringPipelineStep3(arg), _arg6.Substring(2, 2), _arg7.Substring(2, 2));
                    }
                }
                string _arg3 = text;
                // Max is the MaxPrice text followed by the FormatPeriodKey result for
                // MaxPriceYearMonth in parentheses. A price of "1500" and a formatted key K give
                // "1500(K)".
                FSharpFunc<string, FSharpFunc<string, string>> arg2 = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s(%s)"));
                string _arg4 = FSharpFunc<string, string>.InvokeFast<string>(new StringPipelineStep4(arg2), _arg9, QuarterlyParseUtil.FormatPeriodKey(_arg10, "MaxPriceYearMonth"));
                // Min is built the same way from the MinPrice text and the MinPriceYearMonth
                // value. FormatPeriodKey gets the field name as its label.
                FSharpFunc<string, FSharpFunc<string, string>> arg3 = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s(%s)"));
                string _arg5 = FSharpFunc<string, string>.InvokeFast<string>(new StringPipelineStep5(arg3), _arg12, QuarterlyParseUtil.FormatPeriodKey(_arg13, "MinPriceYearMonth"));
                JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
                // The three pairs are built as an F# list in the order Period, Max, Min and passed
                // to SetKV as a sequence. Return wraps the finished KVOwner so that the enclosing
                // chain of Binds yields it as its result.
                IEnumerable<Tuple<string, string>> tupledArg = Operators.CreateSequence<Tuple<string, string>>(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Period", _arg3), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Max", _arg4), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Min", _arg5), FSharpList<Tuple<string, string>>.Empty))));
                KVOwner kVOwner = new KVOwner();
                kVOwner.SetKV(tupledArg);
                return jparser.Return(kVOwner);
            }
        }

        /// <summary>
        /// Seventh link of the first chain. It takes the MinPrice text as _arg12 and reads
        /// MinPriceYearMonth through RateTokenText. It passes the value it reads, with the five
        /// values it carries, to CorporateActionClosure.
        /// </summary>
        [Serializable]
        internal sealed class MinPriceYearMonthStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// The four captured strings are only carried forward: _arg6 and _arg7 are the two
            /// period values, _arg9 is the MaxPrice text and _arg10 is the MaxPriceYearMonth value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg9;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg10;

            [DebuggerNonUserCode]
            internal MinPriceYearMonthStep(string _arg6, string _arg7, string _arg9, string _arg10)
            {
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
            }

            /// <summary>
            /// CorporateActionClosure takes its arguments in constructor order, so reordering or
            /// adding a carried value means changing every step's constructor call in the chain.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg12)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MinPriceYearMonth", new QuarterlyParseUtil.RateTokenText()), new CorporateActionClosure(_arg6, _arg7, _arg9, _arg10, _arg12));
            }
        }

        /// <summary>
        /// Sixth link. It is invoked with the MinFlg value as _arg11 and reads MinPrice through
        /// CurrencyTokenText. That read value becomes _arg12 of MinPriceYearMonthStep; the four
        /// captured strings pass through unchanged.
        /// </summary>
        [Serializable]
        internal sealed class MinPriceStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg9;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg10;

            [DebuggerNonUserCode]
            internal MinPriceStep(string _arg6, string _arg7, string _arg9, string _arg10)
            {
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg11)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MinPrice", new QuarterlyParseUtil.CurrencyTokenText()), new MinPriceYearMonthStep(_arg6, _arg7, _arg9, _arg10));
            }
        }

        /// <summary>
        /// Fifth link. It is invoked with the MaxPriceYearMonth value as _arg10 and adds it to the
        /// carried set. It then reads MinFlg through AmountTokenText and continues with
        /// MinPriceStep.
        /// </summary>
        [Serializable]
        internal sealed class MinFlagStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg9;

            [DebuggerNonUserCode]
            internal MinFlagStep(string _arg6, string _arg7, string _arg9)
            {
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg9 = _arg9;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg10)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MinFlg", new QuarterlyParseUtil.AmountTokenText()), new MinPriceStep(_arg6, _arg7, _arg9, _arg10));
            }
        }

        /// <summary>
        /// Fourth link. It is invoked with the MaxPrice text as _arg9 and adds it to the two period
        /// strings it carries. It then reads MaxPriceYearMonth through StatusTokenText and
        /// continues with MinFlagStep.
        /// </summary>
        [Serializable]
        internal sealed class MaxPriceYearMonthStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg7;

            [DebuggerNonUserCode]
            internal MaxPriceYearMonthStep(string _arg6, string _arg7)
            {
                this._arg6 = _arg6;
                this._arg7 = _arg7;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg9)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MaxPriceYearMonth", new QuarterlyParseUtil.StatusTokenText()), new MinFlagStep(_arg6, _arg7, _arg9));
            }
        }

        /// <summary>
        /// Third link. It is invoked with the MaxFlg value as _arg8 and reads MaxPrice through
        /// ValueTokenText. It hands MaxPriceYearMonthStep only the two period strings, so the
        /// MaxPrice text arrives there as that step's argument.
        /// </summary>
        [Serializable]
        internal sealed class MaxPriceStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg7;

            [DebuggerNonUserCode]
            internal MaxPriceStep(string _arg6, string _arg7)
            {
                this._arg6 = _arg6;
                this._arg7 = _arg7;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg8)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MaxPrice", new QuarterlyParseUtil.ValueTokenText()), new MaxPriceYearMonthStep(_arg6, _arg7));
            }
        }

        /// <summary>
        /// Second link. It holds the start period in _arg6 and is invoked with the PeriodEnd value
        /// as _arg7. It then reads MaxFlg through CodeTokenText.
        /// </summary>
        [Serializable]
        internal sealed class MaxFlagStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;

            [DebuggerNonUserCode]
            internal MaxFlagStep(string _arg6)
            {
                this._arg6 = _arg6;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg7)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MaxFlg", new QuarterlyParseUtil.CodeTokenText()), new MaxPriceStep(_arg6, _arg7));
            }
        }

        /// <summary>
        /// Entry of the first chain. Whatever value the enclosing Bind passes in as _arg6 becomes
        /// the start period, which CorporateActionClosure later formats and logs under PeriodStart.
        /// It reads PeriodEnd through NameTokenText and captures nothing itself, so one instance
        /// can serve any number of rows.
        /// </summary>
        [Serializable]
        internal sealed class PeriodEndStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerNonUserCode]
            internal PeriodEndStep()
            {
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg6)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("PeriodEnd", new QuarterlyParseUtil.NameTokenText()), new MaxFlagStep(_arg6));
            }
        }

        /// <summary>
        /// Continuation for a whole set of rows. It converts the parsed KVOwner array with
        /// toKVItems and lifts the result into the parser with Return, reading no further JSON.
        /// </summary>
        [Serializable]
        internal sealed class KVItemsToParser : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>>>
        {
            [DebuggerNonUserCode]
            internal KVItemsToParser()
            {
            }

            public override JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>> Invoke(KVOwner[] _arg14)
            {
                return JsonParseUtil.jparser.Return(QuarterlyParseUtil.toKVItems(_arg14));
            }
        }

        /// <summary>
        /// Token-to-text converter. A null reference gives "", an IFormattable token such as a
        /// Newtonsoft JValue is formatted with the invariant culture, and any other token falls
        /// back to its own ToString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToInvariantString2 : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantString2()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        // The null format asks for the value's default format. The invariant
                        // culture keeps the output independent of the machine: a JValue holding
                        // 1234.5 yields "1234.5" even where the current culture writes a decimal
                        // comma.
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    // Tokens that are not IFormattable, such as a JObject or JArray, use
                    // JToken.ToString, which gives their indented JSON text.
                    return arg2.ToString();
                }
                // Only a missing token reference lands here. A JSON null is a JValue, so it takes
                // the IFormattable branch instead.
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2: null gives "", IFormattable tokens are
        /// formatted with the invariant culture, and other tokens use ToString.
        /// </summary>
        [Serializable]
        internal sealed class ExrightsMarkConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ExrightsMarkConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2, with the same handling of null and
        /// non-formattable tokens.
        /// </summary>
        [Serializable]
        internal sealed class JTokenValueToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenValueToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2. Changing one of these bodies does not
        /// change the others, because each class holds its own copy.
        /// </summary>
        [Serializable]
        internal sealed class JTokenScalarToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenScalarToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2: null gives "", IFormattable tokens use the
        /// invariant culture, and other tokens use ToString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenRawToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenRawToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2, with the same three cases.
        /// </summary>
        [Serializable]
        internal sealed class JTokenPlainToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenPlainToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2. MinFlagRecordStep uses it to read MinFlg.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2. MinPriceRecordStep uses it to read
        /// MinPrice, so a numeric price comes out in invariant-culture form.
        /// </summary>
        [Serializable]
        internal sealed class JTokenContentToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenContentToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as JTokenToInvariantString2. TradingVolumeStep uses it to read
        /// TradingVolume before formatDec reformats it.
        /// </summary>
        [Serializable]
        internal sealed class JTokenDisplayToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenDisplayToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable arg;
                    if ((object)formattable != null)
                    {
                        arg = formattable;
                        return arg.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object arg2 = obj;
                    return arg2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Last step of the second chain. _arg23 is the TradingVolume text and _arg22 the MinPrice
        /// text. _arg15, _arg16, _arg17 and _arg20 are the values MinFlagRecordStep was constructed
        /// and invoked with.
        /// </summary>
        [Serializable]
        internal sealed class TradingVolumeRecordBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg15;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg16;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg17;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg20;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg22;

            [DebuggerNonUserCode]
            internal TradingVolumeRecordBuilder(string _arg15, string _arg16, string _arg17, string _arg20, string _arg22)
            {
                this._arg15 = _arg15;
                this._arg16 = _arg16;
                this._arg17 = _arg17;
                this._arg20 = _arg20;
                this._arg22 = _arg22;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg23)
            {
                // Period is a plain concatenation with no separator: _arg15, then _arg16, then
                // _arg17 after formatDate with input yyyyMM and output yy.M, logged under
                // PeriodStart. So "A" and "B" with a formatted date D give "ABD".
                string _arg = _arg15 + _arg16 + QuarterlyParseUtil.formatDate(_arg17, "yyyyMM", "yy.M", "PeriodStart");
                JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
                // Max is _arg20 as given and Min is the MinPrice text; unlike the first chain,
                // neither gets a year-month suffix. TradVol goes through formatDec with the .NET
                // composite pattern {0:N0}, meaning group separators and no decimals. Under the
                // invariant culture that pattern renders 1234567 as 1,234,567.
                IEnumerable<Tuple<string, string>> tupledArg = Operators.CreateSequence<Tuple<string, string>>(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Period", _arg), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Max", _arg20), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Min", _arg22), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("TradVol", QuarterlyParseUtil.formatDec(_arg23, "{0:N0}")), FSharpList<Tuple<string, string>>.Empty)))));
                KVOwner kVOwner = new KVOwner();
                kVOwner.SetKV(tupledArg);
                return jparser.Return(kVOwner);
            }
        }

        /// <summary>
        /// Third link of the second chain. It is invoked with the MinPrice text as _arg22, reads
        /// TradingVolume through JTokenDisplayToString, and passes everything to
        /// TradingVolumeRecordBuilder.
        /// </summary>
        [Serializable]
        internal sealed class TradingVolumeStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg15;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg16;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg17;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg20;

            [DebuggerNonUserCode]
            internal TradingVolumeStep(string _arg15, string _arg16, string _arg17, string _arg20)
            {
                this._arg15 = _arg15;
                this._arg16 = _arg16;
                this._arg17 = _arg17;
                this._arg20 = _arg20;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg22)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("TradingVolume", new QuarterlyParseUtil.JTokenDisplayToString()), new TradingVolumeRecordBuilder(_arg15, _arg16, _arg17, _arg20, _arg22));
            }
        }

        /// <summary>
        /// Second link. It is invoked with the MinFlg value as _arg21 and reads MinPrice through
        /// JTokenContentToString. The four captured values pass on unchanged.
        /// </summary>
        [Serializable]
        internal sealed class MinPriceRecordStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg15;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg16;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg17;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg20;

            [DebuggerNonUserCode]
            internal MinPriceRecordStep(string _arg15, string _arg16, string _arg17, string _arg20)
            {
                this._arg15 = _arg15;
                this._arg16 = _arg16;
                this._arg17 = _arg17;
                this._arg20 = _arg20;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg21)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MinPrice", new QuarterlyParseUtil.JTokenContentToString()), new TradingVolumeStep(_arg15, _arg16, _arg17, _arg20));
            }
        }

        /// <summary>
        /// Entry of the second chain. It is constructed with the three Period parts and then
        /// invoked with _arg20, the value that ends up as Max in the row. It then reads MinFlg
        /// through JTokenTextToString.
        /// </summary>
        [Serializable]
        internal sealed class MinFlagRecordStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// _arg15, _arg16 and _arg17 feed only the Period label built in
            /// TradingVolumeRecordBuilder, joined in this order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg15;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg16;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg17;

            [DebuggerNonUserCode]
            internal MinFlagRecordStep(string _arg15, string _arg16, string _arg17)
            {
                this._arg15 = _arg15;
                this._arg16 = _arg16;
                this._arg17 = _arg17;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg20)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("MinFlg", new QuarterlyParseUtil.JTokenTextToString()), new MinPriceRecordStep(_arg15, _arg16, _arg17, _arg20));
            }
        }
    }
}
