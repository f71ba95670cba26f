/*
 * Closures that finish parsing an order response into an OResMsgsVal. CurrencyRateParser receives
 * the second conversion rate, reads CurrencyConversionRateName_2 from the JSON, and passes both to
 * a ResponseMessagesParser through the parser builder's Bind. ResponseMessagesParser formats a
 * CConvRate text from the rate names and values. It appends the unit to two value keys and joins
 * its captured key/value options after KeyValues, dropping absent entries. The other classes are
 * small F# function objects: wrappers that feed arguments into curried printf functions, a unit
 * appender, its option-lifted form, and an identity chooser.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class OrderUtil
    {
        /// <summary>
        /// Wraps the four-argument curried function returned by the printf call so
        /// FSharpFunc.InvokeFast can apply rateName, rate, rateName2 and rate2 in turn; each Invoke
        /// passes its argument to Inner and returns the next curried stage.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringWrapperAlt4 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
        {
            /// <summary>
            /// The curried printf function that receives the arguments; it is set once by the
            /// constructor.
            /// </summary>
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Inner;

            internal CurriedStringWrapperAlt4(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// Applies only the first argument; the three returned stages take the remaining
            /// strings, and the last one yields the formatted text.
            /// </summary>
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string text) => Inner.Invoke(text);
        }

        /// <summary>
        /// Two-argument version of the wrapper above, used for the "%s:%s" format when there is no
        /// second rate.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringWrapperAltOne : FSharpFunc<string, FSharpFunc<string, string>>
        {
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;

            internal CurriedStringWrapperAltOne(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// Returns the stage that waits for the second string; that stage produces the
            /// formatted text.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string text) => Inner.Invoke(text);
        }

        /// <summary>
        /// Appends the value unit to the values of the listed keys; other entries pass unchanged.
        /// </summary>
        [Serializable]
        internal sealed class UnitNameMapper : FSharpFunc<Tuple<string, FSharpOption<string>>, Tuple<string, FSharpOption<string>>>
        {
            /// <summary>
            /// Suffix appended straight onto matching values with no separator, so "1200" with a
            /// suffix of "pts" becomes "1200pts".
            /// </summary>
            public string vUnit;
            /// <summary>
            /// Keys whose values get the suffix; Array.IndexOf matches them with case-sensitive
            /// string equality.
            /// </summary>
            public string[] unitKeys;

            internal UnitNameMapper(string vUnit, string[] unitKeys)
            {
                this.vUnit = vUnit;
                this.unitKeys = unitKeys;
            }

            public override Tuple<string, FSharpOption<string>> Invoke(Tuple<string, FSharpOption<string>> kv)
            {
                // An F# None option is null at runtime, so this check limits the suffix to present
                // values. For ("ExecutionValue", Some "1200") with unit "pts", the key is listed,
                // so the result is ("ExecutionValue", Some "1200pts"); ("ExecutionValue", None) or
                // any unlisted key falls through unchanged.
                if (kv.Item2 != null && Array.IndexOf(this.unitKeys, kv.Item1) >= 0)
                {
                    return new Tuple<string, FSharpOption<string>>(kv.Item1, FSharpOption<string>.Some(kv.Item2.Value + this.vUnit));
                }
                // Unmatched or valueless pairs are returned as the same tuple instance, not a
                // copy.
                return kv;
            }
        }

        /// <summary>
        /// Lifts the unit appender to optional entries so it can be mapped over a list of them; a
        /// None entry stays None and a Some entry has its pair passed through addUnit.
        /// </summary>
        [Serializable]
        internal sealed class OptionTupleMapper : FSharpFunc<FSharpOption<Tuple<string, FSharpOption<string>>>, FSharpOption<Tuple<string, FSharpOption<string>>>>
        {
            public FSharpFunc<Tuple<string, FSharpOption<string>>, Tuple<string, FSharpOption<string>>> addUnit;

            [DebuggerNonUserCode]
            internal OptionTupleMapper(FSharpFunc<Tuple<string, FSharpOption<string>>, Tuple<string, FSharpOption<string>>> addUnit)
            {
                this.addUnit = addUnit;
            }

            public override FSharpOption<Tuple<string, FSharpOption<string>>> Invoke(FSharpOption<Tuple<string, FSharpOption<string>>> option)
            {
                // OptionModule.Map calls addUnit only when option is Some and returns None
                // otherwise.
                return OptionModule.Map<Tuple<string, FSharpOption<string>>, Tuple<string, FSharpOption<string>>>(this.addUnit, option);
            }
        }

        /// <summary>
        /// Chooser for ListModule.Choose: returning its input unchanged makes Choose drop None
        /// entries and unwrap the Some ones into a plain list of pairs.
        /// </summary>
        [Serializable]
        internal sealed class OptionIdentity : FSharpFunc<FSharpOption<Tuple<string, FSharpOption<string>>>, FSharpOption<Tuple<string, FSharpOption<string>>>>
        {
            [DebuggerNonUserCode]
            internal OptionIdentity()
            {
            }

            public override FSharpOption<Tuple<string, FSharpOption<string>>> Invoke(FSharpOption<Tuple<string, FSharpOption<string>>> x)
            {
                return x;
            }
        }

        /// <summary>
        /// Final continuation of the response parse. It is built by CurrencyRateParser once the
        /// second rate is known and invoked by Bind with the second rate name. It produces the
        /// finished OResMsgsVal without reading any more JSON.
        /// </summary>
        [Serializable]
        internal sealed class ResponseMessagesParser : FSharpFunc<string, JsonParser<OResMsgsVal>>
        {
            public string vUnit;

            /// <summary>
            /// Entries placed ahead of every captured entry in the result; their order is kept, and
            /// None items are dropped later by Choose.
            /// </summary>
            public FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>> KeyValues;

            /// <summary>
            /// Chooses the two-pair CConvRate format and is also stored in the resulting
            /// OResMsgsVal.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool hasSecondRate;

            /// <summary>
            /// Captured optional key/value entries. Invoke lists them in a fixed order that is not
            /// numeric: 7, then 3 to 6, 8 to 10, 12, 11 with the unit applied, then 13 to 15.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry5;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry7;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry8;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry9;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry10;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry11;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry12;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry13;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry14;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry15;

            /// <summary>
            /// First conversion rate value, printed after rateName in CConvRate.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string rate;

            /// <summary>
            /// Name printed before the first rate in CConvRate.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string rateName;

            /// <summary>
            /// Second rate value, supplied by CurrencyRateParser.Invoke; it is used only when
            /// hasSecondRate is true.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string rate2;

            [DebuggerNonUserCode]
            internal ResponseMessagesParser(string vUnit, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>> KeyValues, bool hasSecondRate, FSharpOption<Tuple<string, FSharpOption<string>>> entry3, FSharpOption<Tuple<string, FSharpOption<string>>> entry4, FSharpOption<Tuple<string, FSharpOption<string>>> entry5, FSharpOption<Tuple<string, FSharpOption<string>>> entry6, FSharpOption<Tuple<string, FSharpOption<string>>> entry7, FSharpOption<Tuple<string, FSharpOption<string>>> entry8, FSharpOption<Tuple<string, FSharpOption<string>>> entry9, FSharpOption<Tuple<string, FSharpOption<string>>> entry10, FSharpOption<Tuple<string, FSharpOption<string>>> entry11, FSharpOption<Tuple<string, FSharpOption<string>>> entry12, FSharpOption<Tuple<string, FSharpOption<string>>> entry13, FSharpOption<Tuple<string, FSharpOption<string>>> entry14, FSharpOption<Tuple<string, FSharpOption<string>>> entry15, string rate, string rateName, string rate2)
            {
                this.vUnit = vUnit;
                this.KeyValues = KeyValues;
                this.hasSecondRate = hasSecondRate;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.entry5 = entry5;
                this.entry6 = entry6;
                this.entry7 = entry7;
                this.entry8 = entry8;
                this.entry9 = entry9;
                this.entry10 = entry10;
                this.entry11 = entry11;
                this.entry12 = entry12;
                this.entry13 = entry13;
                this.entry14 = entry14;
                this.entry15 = entry15;
                this.rate = rate;
                this.rateName = rateName;
                this.rate2 = rate2;
            }

            /// <summary>
            /// Builds the CConvRate text, applies the unit to the value keys, assembles the entry
            /// list and wraps the result with jparser.Return, so the parser always succeeds at this
            /// step.
            /// </summary>
            public override JsonParser<OResMsgsVal> Invoke(string rateName2)
            {
                string rateText;
                // rateName2 and rate2 are ignored when hasSecondRate is false, even though they
                // were already parsed.
                if (this.hasSecondRate)
                {
                    // Two pairs separated by two spaces; for names A and B with rates 1.5 and 2.0
                    // the text is "A:1.5  B:2.0".
                    FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> format4 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, string, string>>("%s:%s  %s:%s"));
                    // The argument order matters: rateName, rate, rateName2, rate2 fill the four
                    // %s slots left to right.
                    string formatted = FSharpFunc<string, string>.InvokeFast<string, string, string>(new OrderUtil.CurriedStringWrapperAlt4(format4), this.rateName, this.rate, rateName2, this.rate2);
                    rateText = formatted;
                }
                else
                {
                    // Single pair; name A and rate 1.5 give "A:1.5".
                    FSharpFunc<string, FSharpFunc<string, string>> format2 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s:%s"));
                    string formatted = FSharpFunc<string, string>.InvokeFast<string>(new OrderUtil.CurriedStringWrapperAltOne(format2), this.rateName, this.rate);
                    rateText = formatted;
                }
                // Only these two keys get the unit, and only if they appear among entries 3 to 6,
                // 8 to 10, 11 or 12, the only entries mapped through addUnit.
                string[] unitKeys = new string[]
				{
					"ExecutionValue",
					"EstimateExecutionValue_2"
				};
                // A new array and mapper are created on each call; nothing is shared between
                // invocations.
                FSharpFunc<Tuple<string, FSharpOption<string>>, Tuple<string, FSharpOption<string>>> addUnit = new OrderUtil.UnitNameMapper(this.vUnit, unitKeys);
                // Builds entry7 (no unit), then entries 3, 4, 5, 6, 8, 9, 10, 12, 11 with the unit
                // applied, then 13, 14, 15 and finally a CConvRate pair that is always present.
                // Reordering these Cons calls changes the order of keys in the output.
                FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>> tail = Operators.op_Append<FSharpOption<Tuple<string, FSharpOption<string>>>>(FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry7, ListModule.Map<FSharpOption<Tuple<string, FSharpOption<string>>>, FSharpOption<Tuple<string, FSharpOption<string>>>>(new OrderUtil.OptionTupleMapper(addUnit), FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry3, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry4, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry5, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry6, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry8, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry9, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry10, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry12, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry11, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Empty))))))))))), FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry13, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry14, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(this.entry15, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Cons(FSharpOption<Tuple<string, FSharpOption<string>>>.Some(new Tuple<string, FSharpOption<string>>("CConvRate", FSharpOption<string>.Some(rateText))), FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>.Empty)))));
                // KeyValues comes first, then the tail; Choose with the identity chooser removes
                // the None entries. For example, KeyValues [Some a] with only entry7 present
                // yields [a, entry7, CConvRate].
                return jparser.Return<OResMsgsVal>(new OResMsgsVal(ListModule.Choose<FSharpOption<Tuple<string, FSharpOption<string>>>, Tuple<string, FSharpOption<string>>>(new OrderUtil.OptionIdentity(), Operators.op_Append<FSharpOption<Tuple<string, FSharpOption<string>>>>(this.KeyValues, tail)), this.hasSecondRate));
            }
        }

        /// <summary>
        /// Continuation run after the second rate value has been parsed. It carries every captured
        /// field forward and adds a second step that reads the second rate's name before building
        /// the final value.
        /// </summary>
        [Serializable]
        internal sealed class CurrencyRateParser : FSharpFunc<string, JsonParser<OResMsgsVal>>
        {
            public string vUnit;

            public FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>> KeyValues;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool hasSecondRate;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry5;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry7;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry8;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry9;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry10;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry11;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry12;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry13;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry14;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry15;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string rate;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string rateName;

            [DebuggerNonUserCode]
            internal CurrencyRateParser(string vUnit, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>> KeyValues, bool hasSecondRate, FSharpOption<Tuple<string, FSharpOption<string>>> entry3, FSharpOption<Tuple<string, FSharpOption<string>>> entry4, FSharpOption<Tuple<string, FSharpOption<string>>> entry5, FSharpOption<Tuple<string, FSharpOption<string>>> entry6, FSharpOption<Tuple<string, FSharpOption<string>>> entry7, FSharpOption<Tuple<string, FSharpOption<string>>> entry8, FSharpOption<Tuple<string, FSharpOption<string>>> entry9, FSharpOption<Tuple<string, FSharpOption<string>>> entry10, FSharpOption<Tuple<string, FSharpOption<string>>> entry11, FSharpOption<Tuple<string, FSharpOption<string>>> entry12, FSharpOption<Tuple<string, FSharpOption<string>>> entry13, FSharpOption<Tuple<string, FSharpOption<string>>> entry14, FSharpOption<Tuple<string, FSharpOption<string>>> entry15, string rate, string rateName)
            {
                this.vUnit = vUnit;
                this.KeyValues = KeyValues;
                this.hasSecondRate = hasSecondRate;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.entry5 = entry5;
                this.entry6 = entry6;
                this.entry7 = entry7;
                this.entry8 = entry8;
                this.entry9 = entry9;
                this.entry10 = entry10;
                this.entry11 = entry11;
                this.entry12 = entry12;
                this.entry13 = entry13;
                this.entry14 = entry14;
                this.entry15 = entry15;
                this.rate = rate;
                this.rateName = rateName;
            }

            /// <summary>
            /// rate2 is the value produced by the preceding parse step; it is stored in the new
            /// ResponseMessagesParser, not used here directly.
            /// </summary>
            public override JsonParser<OResMsgsVal> Invoke(string rate2)
            {
                JsonParserBuilder builder = jparser;
                // Reads the CurrencyConversionRateName_2 field and renders its token as a string
                // with JTokenToStringRenderer.
                JsonParser<string> rateNameParser = atAs<string>("CurrencyConversionRateName_2", new OrderUtil.JTokenToStringRenderer());
                // The name parser is combined with an empty string through JsonParseUtil's <|>
                // operator, and Bind feeds the resulting string to ResponseMessagesParser.Invoke
                // as rateName2, with rate2 already captured.
                return builder.Bind<string, OResMsgsVal>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), rateNameParser, ""), new OrderUtil.ResponseMessagesParser(this.vUnit, this.KeyValues, this.hasSecondRate, this.entry3, this.entry4, this.entry5, this.entry6, this.entry7, this.entry8, this.entry9, this.entry10, this.entry11, this.entry12, this.entry13, this.entry14, this.entry15, this.rate, this.rateName, rate2));
            }
        }
    }
}
