/*
 * Builds one quarterly results row as a KVOwner from a JSON object, using a chain of F# closures
 * over the monadic JsonParseUtil parser. Each binder captures the strings parsed so far, reads one
 * more field with JsonParseUtil.atAs and binds the result to the next closure. The fields are
 * therefore read strictly in the order DpsSmall, DpsLarge, SpecialDivMark, AccountLineText, and
 * the positional _argN numbering grows by one through the first three steps.
 * QuarterlyRecordBuilder ends the chain: it formats the period, profits and dividend text and
 * returns the finished KVOwner through jparser.Return. The small forwarder and curried-applier
 * classes let printf-style format functions take two string arguments in one call through
 * FSharpFunc.InvokeFast.
 */
using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    public static partial class QuarterlyParseUtil
    {
        internal sealed partial class StringFuncForwarder : FSharpFunc<string, string>
        {
            /// <summary>
            /// The second stage of a curried printf function, already applied to its first string;
            /// Invoke supplies the second string and returns the finished text.
            /// </summary>
            public FSharpFunc<string, string> Inner;

            internal StringFuncForwarder(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string arg20)
            {
                return Inner.Invoke(arg20);
            }
        }

        /// <summary>
        /// Wraps a curried two-string format function so that applying the first argument yields a
        /// StringFuncForwarder, which lets InvokeFast pass both strings in a single call; used for
        /// the "%s-%s" period range.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringFuncApplier : FSharpFunc<string, FSharpFunc<string, string>>
        {
            public FSharpFunc<string, FSharpFunc<string, string>> OuterFunction;

            internal CurriedStringFuncApplier(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
            {
                this.OuterFunction = outerFunction;
            }

            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                // Applies the wrapped function to the first string, then wraps the partial result
                // instead of returning it directly.
                FSharpFunc<string, string> applied = OuterFunction.Invoke(arg10);
                return new StringFuncForwarder(applied);
            }
        }

        /// <summary>
        /// Plays the same forwarding role as StringFuncForwarder, paired with
        /// CurriedStringFuncWrapper2 for the dividend range format.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncDelegate : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> InnerFunction;

            internal StringFuncDelegate(FSharpFunc<string, string> innerFunction)
            {
                this.InnerFunction = innerFunction;
            }

            public override string Invoke(string arg20)
            {
                return InnerFunction.Invoke(arg20);
            }
        }

        /// <summary>
        /// Behaves like CurriedStringFuncApplier but wraps in StringFuncDelegate; used for the
        /// "%s～%s " dividend format.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringFuncWrapper2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            public FSharpFunc<string, FSharpFunc<string, string>> OuterFunction;

            internal CurriedStringFuncWrapper2(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
            {
                this.OuterFunction = outerFunction;
            }

            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> applied = OuterFunction.Invoke(arg10);
                return new StringFuncDelegate(applied);
            }
        }

        /// <summary>
        /// The last closure of the chain; its fourteen strings are positional, with _arg12 being
        /// the value passed into DpsSmallBinder, _arg13 the DpsSmall text and _arg14 the DpsLarge
        /// text.
        /// </summary>
        [Serializable]
        internal sealed class QuarterlyRecordBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// By use below, _arg2 is the period code, _arg6 the marker compared with 予, _arg7 to
            /// _arg10 the four profit figures and _arg11 the EPS text.
            /// </summary>
            public string _arg1;
            public string _arg2;
            public string _arg3;
            public string _arg4;
            public string _arg5;
            public string _arg6;
            public string _arg7;
            public string _arg8;
            public string _arg9;
            public string _arg10;
            public string _arg11;
            public string _arg12;
            public string _arg13;
            public string _arg14;

            internal QuarterlyRecordBuilder(string _arg1, string _arg2, string _arg3, string _arg4, string _arg5, string _arg6, string _arg7, string _arg8, string _arg9, string _arg10, string _arg11, string _arg12, string _arg13, string _arg14)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
                this._arg14 = _arg14;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg16)
            {
                string period;
                // A six-character value is a single yyyyMM month and is reformatted as yy.M.
                if (_arg2.Length == 6)
                {
                    period = formatDate(_arg2, "yyyyMM", "yy.M", "PeriodStart");
                }
                else
                {
                    // Any other length is read as a range: start month at positions 0 to 5, one
                    // skipped separator at position 6, and end month at 7 to 12, joined by a
                    // hyphen; such a value shorter than 13 characters makes Substring throw
                    // ArgumentOutOfRangeException.
                    FSharpFunc<string, FSharpFunc<string, string>> rangeFormat =
                        PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                            new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s-%s"));
                    // The start keeps the yy.M form while the end shows only its month number; the
                    // % prefix makes .NET read the lone M as a custom month specifier rather than
                    // the standard month-day pattern.
                    period = FSharpFunc<string, string>.InvokeFast<string>(
                        new CurriedStringFuncApplier(rangeFormat),
                        formatDate(_arg2.Substring(0, 6), "yyyyMM", "yy.M", "PeriodStart"),
                        formatDate(_arg2.Substring(7, 6), "yyyyMM", "%M", "PeriodStart"));
                }

                string dpsValue;
                // string.Equals is static, so a null _arg6 compares false and takes the
                // single-value branch.
                if (string.Equals(_arg6, "予"))
                {
                    FSharpFunc<string, FSharpFunc<string, string>> estimateFormat =
                        PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                            new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s～%s "));
                    // DpsSmall and DpsLarge become a range with a fullwidth tilde and a trailing
                    // space, so 10 and 20 give "10～20 ".
                    dpsValue = FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringFuncWrapper2(estimateFormat), _arg13, _arg14);
                }
                else
                {
                    // Only the DpsSmall text is shown; DpsLarge has no effect in this branch.
                    dpsValue = _arg13;
                }
                // The string handed to DpsSmallBinder is prepended with no separator, so with "*"
                // and the range example Dps reads "*10～20 ".
                string dps = _arg12 + dpsValue;

                // Period joins _arg1, the formatted period and _arg3 to _arg6 with no separators;
                // the profit figures get the N0 .NET format (group separators, no decimals), while
                // Eps passes through as parsed.
                Tuple<string, string>[] items = new[]
                {
                    Tuple.Create("Period", string.Concat(new string[] { _arg1, period, _arg3, _arg4, _arg5, _arg6 })),
                    Tuple.Create("Sales", formatDec(_arg7, "{0:N0}")),
                    Tuple.Create("OpeProfit", formatDec(_arg8, "{0:N0}")),
                    Tuple.Create("OrdProfit", formatDec(_arg9, "{0:N0}")),
                    Tuple.Create("NetProfit", formatDec(_arg10, "{0:N0}")),
                    Tuple.Create("Eps", _arg11),
                    Tuple.Create("Dps", dps),
                };
                KVOwner owner = new KVOwner();
                owner.SetKV(items);
                // Return wraps the owner in a parser that succeeds without reading further, which
                // ends the Bind chain with this row as its result.
                return JsonParseUtil.jparser.Return<KVOwner>(owner);
            }
        }

        /// <summary>
        /// Reads AccountLineText and then hands the fourteen captured strings on to
        /// QuarterlyRecordBuilder.
        /// </summary>
        [Serializable]
        internal sealed class AccountLineTextBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public string _arg1;
            public string _arg2;
            public string _arg3;
            public string _arg4;
            public string _arg5;
            public string _arg6;
            public string _arg7;
            public string _arg8;
            public string _arg9;
            public string _arg10;
            public string _arg11;
            public string _arg12;
            public string _arg13;
            public string _arg14;

            internal AccountLineTextBinder(string _arg1, string _arg2, string _arg3, string _arg4, string _arg5, string _arg6, string _arg7, string _arg8, string _arg9, string _arg10, string _arg11, string _arg12, string _arg13, string _arg14)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
                this._arg14 = _arg14;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg15)
            {
                // Each field in the chain uses its own converter class; this one serves
                // AccountLineText only.
                JsonParseUtil.JsonParser<string> accountLineText = JsonParseUtil.atAs<string>("AccountLineText", new JTokenTextConverter17());
                // The <|> operator is applied to the field parser and the empty string, giving ""
                // as the alternative result when AccountLineText cannot be read, so the row is
                // still built.
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), accountLineText, ""),
                    new QuarterlyRecordBuilder(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14));
            }
        }

        /// <summary>
        /// Reads SpecialDivMark; the string its Invoke receives is the DpsLarge text and becomes
        /// _arg14 for the next steps.
        /// </summary>
        [Serializable]
        internal sealed class SpecialDivMarkBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public string _arg1;
            public string _arg2;
            public string _arg3;
            public string _arg4;
            public string _arg5;
            public string _arg6;
            public string _arg7;
            public string _arg8;
            public string _arg9;
            public string _arg10;
            public string _arg11;
            public string _arg12;
            public string _arg13;

            internal SpecialDivMarkBinder(string _arg1, string _arg2, string _arg3, string _arg4, string _arg5, string _arg6, string _arg7, string _arg8, string _arg9, string _arg10, string _arg11, string _arg12, string _arg13)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg14)
            {
                // Bind runs the SpecialDivMark parser first and only then calls
                // AccountLineTextBinder with its result.
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("SpecialDivMark", new JTokenTextConverter16()),
                    new AccountLineTextBinder(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14));
            }
        }

        /// <summary>
        /// Receives the DpsSmall text as _arg13, reads DpsLarge and passes thirteen strings on to
        /// SpecialDivMarkBinder.
        /// </summary>
        [Serializable]
        internal sealed class DpsLargeBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public string _arg1;
            public string _arg2;
            public string _arg3;
            public string _arg4;
            public string _arg5;
            public string _arg6;
            public string _arg7;
            public string _arg8;
            public string _arg9;
            public string _arg10;
            public string _arg11;
            public string _arg12;

            internal DpsLargeBinder(string _arg1, string _arg2, string _arg3, string _arg4, string _arg5, string _arg6, string _arg7, string _arg8, string _arg9, string _arg10, string _arg11, string _arg12)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg13)
            {
                // A failure to read DpsLarge stops the chain here, before any later field is read
                // or the row is built.
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("DpsLarge", new JTokenTextConverter15()),
                    new SpecialDivMarkBinder(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13));
            }
        }

        /// <summary>
        /// Receives the value parsed just before it as _arg12, which later prefixes the Dps text,
        /// then reads DpsSmall and binds it into DpsLargeBinder.
        /// </summary>
        [Serializable]
        internal sealed class DpsSmallBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public string _arg1;
            public string _arg2;
            public string _arg3;
            public string _arg4;
            public string _arg5;
            public string _arg6;
            public string _arg7;
            public string _arg8;
            public string _arg9;
            public string _arg10;
            public string _arg11;

            internal DpsSmallBinder(string _arg1, string _arg2, string _arg3, string _arg4, string _arg5, string _arg6, string _arg7, string _arg8, string _arg9, string _arg10, string _arg11)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string _arg12)
            {
                // Passing the captured strings by position means any change in field order must be
                // mirrored in every later constructor call and in QuarterlyRecordBuilder.
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("DpsSmall", new JTokenTextConverter14()),
                    new DpsLargeBinder(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12));
            }
        }

        [Serializable]
        internal sealed partial class DpsAdjustMarkStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// The strings this step captures by position, stored under the same _argN naming the
            /// later binders use.
            /// </summary>
            public string _arg1;
            public string _arg2;
            public string _arg3;
            public string _arg4;
            public string _arg5;
            public string _arg6;
            public string _arg7;
            public string _arg8;
            public string _arg9;
            public string _arg10;
        }
    }
}
