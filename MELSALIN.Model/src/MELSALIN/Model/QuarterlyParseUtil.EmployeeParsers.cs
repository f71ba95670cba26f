/*
 * Builds one display string for an employee record out of a chain of JSON parser steps that read,
 * in order, the keys EmpConsTitle, EmpConsNum, EmpNonConsTitle, EmpNonConsNum, EmpAvgAge,
 * EmpAvgSalKind, EmpAvgSal and EmpAvgSalUnit. Each step is a closure class that gets the previous
 * value as its Invoke argument, binds the next key read, and hands every value gathered so far to
 * the next closure through its constructor. EmployeeRecordFormatter ends the chain by formatting
 * all nine strings with F# printf and returning the text through jparser.Return. The later small
 * classes turn JTokens into strings, wrap strings or comma-joined arrays in a parser, and build a
 * BlockC from captured strings.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static partial class QuarterlyParseUtil
    {
        /// <summary>
        /// Wraps an eight-argument curried printf function so that applying the first argument
        /// yields a StringFunctionCurry2 around the remaining seven-argument function instead of
        /// the bare F# closure.
        /// </summary>
        [Serializable]
        internal sealed class PartialInvoker : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>
        {
            /// <summary>
            /// The full eight-argument curried formatter being wrapped; it is only applied one
            /// argument at a time through Invoke.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> Inner;
            [DebuggerNonUserCode]
            internal PartialInvoker(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> inner) {
                this.Inner = inner;
            }
            /// <summary>
            /// Applies the first string to Inner, then wraps the resulting seven-argument function,
            /// so the first call in the formatter chain goes through this class and the next
            /// through StringFunctionCurry2.
            /// </summary>
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> Invoke(string arg10) {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> rest = this.Inner.Invoke(arg10);
                return new QuarterlyParseUtil.StringFunctionCurry2(rest);
            }
        }
        /// <summary>
        /// Last link of the employee chain: it is created by AverageSalaryUnitParser with eight
        /// values already read and receives the ninth, the salary unit, as its Invoke argument.
        /// </summary>
        [Serializable]
        internal sealed class EmployeeRecordFormatter : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            /// <summary>
            /// The date passed into ConsolidatedTitleParser at the start of the chain; it is not
            /// read from a key inside this chain.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string avgAge;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string avgSalKind;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string avgSal;
            [DebuggerNonUserCode]
            internal EmployeeRecordFormatter(string empDate, string consTitle, string consNum, string nonConsTitle, string nonConsNum, string avgAge, string avgSalKind, string avgSal) {
                this.empDate = empDate;
                this.consTitle = consTitle;
                this.consNum = consNum;
                this.nonConsTitle = nonConsTitle;
                this.nonConsNum = nonConsNum;
                this.avgAge = avgAge;
                this.avgSalKind = avgSalKind;
                this.avgSal = avgSal;
            }
            /// <summary>
            /// Formats the date and the three numeric fields, builds the optional consolidated
            /// part, and fills the record template; the result is a parser that only returns the
            /// text and reads nothing more.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string avgSalUnit) {
                // The "yyyyMM" and "<yy・MM>" patterns and the "EmpDate" label are passed to
                // formatDate as they stand; how they are used is up to that helper.
                string dateText = QuarterlyParseUtil.formatDate(this.empDate, "yyyyMM", "<yy・MM>", "EmpDate");
                // The "{0:N0}" pattern is a standard .NET number format with group separators and
                // zero decimal places; the raw field is handed to formatDec with it.
                string consNumText = QuarterlyParseUtil.formatDec(this.consNum, "{0:N0}");
                string nonConsNumText = QuarterlyParseUtil.formatDec(this.nonConsNum, "{0:N0}");
                string avgSalText = QuarterlyParseUtil.formatDec(this.avgSal, "{0:N0}");
                string consText;
                // Both checks use the raw consTitle and consNum strings, not consNumText, so an
                // empty consNum drops the consolidated part even if formatDec would return
                // something for it.
                bool noConsTitle = string.IsNullOrEmpty(this.consTitle);
                bool noConsNum = string.IsNullOrEmpty(this.consNum);

                // The consolidated part appears only when both title and count are non-empty: with
                // consTitle "T" and consNumText "5" it is "T5名"; if either is null or empty it
                // becomes "", while the space after it in the template still stays.
                if (!noConsTitle && !noConsNum)
                {
                    var fmt = new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s%s名");
                    consText = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(fmt).Invoke(this.consTitle).Invoke(consNumText);
                }
                else
                {
                    consText = "";
                }

                // The shared builder instance that also supplies the Bind used by the earlier
                // steps; here only its Return is used.
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;

                // Eight %s slots in this order: date, consolidated part, a space, non-consolidated
                // title, non-consolidated count, 名, age inside (…歳), kind inside […], then salary
                // and unit. For example D, "T5名", "U", "3", "40", "K", "500", "X" gives "DT5名
                // U3名(40歳)[K]500X".
                var recordFormat = new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>, Unit, string, string, Tuple<string, string, string, string, string, string, string, Tuple<string>>>("%s%s %s%s名(%s歳)[%s]%s%s");

                // PrintFormatToStringThen yields the curried eight-argument function, and
                // PartialInvoker wraps it so the first application goes through
                // StringFunctionCurry2.
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> formatter = new QuarterlyParseUtil.PartialInvoker(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>(recordFormat));
                // The order of arguments must match the slot order of recordFormat; swapping two
                // of them silently swaps the text, since every slot is %s.
                string text = formatter.Invoke(dateText).Invoke(consText).Invoke(this.nonConsTitle).Invoke(nonConsNumText).Invoke(this.avgAge).Invoke(this.avgSalKind).Invoke(avgSalText).Invoke(avgSalUnit);
                // Returns the finished text as a parser result; the non-consolidated part, age,
                // kind and salary are always written, even when they are empty.
                return builder.Return<string>(text);
            }
        }
        /// <summary>
        /// Eighth step: it holds the seven earlier values, receives the average salary, and reads
        /// EmpAvgSalUnit before the final formatting.
        /// </summary>
        [Serializable]
        internal sealed class AverageSalaryUnitParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string avgAge;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string avgSalKind;
            [DebuggerNonUserCode]
            internal AverageSalaryUnitParser(string empDate, string consTitle, string consNum, string nonConsTitle, string nonConsNum, string avgAge, string avgSalKind) {
                this.empDate = empDate;
                this.consTitle = consTitle;
                this.consNum = consNum;
                this.nonConsTitle = nonConsTitle;
                this.nonConsNum = nonConsNum;
                this.avgAge = avgAge;
                this.avgSalKind = avgSalKind;
            }
            /// <summary>
            /// Reads EmpAvgSalUnit through JTokenInvariantStringT and passes it to a new
            /// EmployeeRecordFormatter together with all eight values gathered so far, avgSal among
            /// them.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string avgSal) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpAvgSalUnit", new QuarterlyParseUtil.JTokenInvariantStringT()), new QuarterlyParseUtil.EmployeeRecordFormatter(this.empDate, this.consTitle, this.consNum, this.nonConsTitle, this.nonConsNum, this.avgAge, this.avgSalKind, avgSal));
            }
        }
        /// <summary>
        /// Seventh step: it holds the date, both titles, both counts and the age, and receives the
        /// salary kind.
        /// </summary>
        [Serializable]
        internal sealed class AverageSalaryParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string avgAge;
            [DebuggerNonUserCode]
            internal AverageSalaryParser(string empDate, string consTitle, string consNum, string nonConsTitle, string nonConsNum, string avgAge) {
                this.empDate = empDate;
                this.consTitle = consTitle;
                this.consNum = consNum;
                this.nonConsTitle = nonConsTitle;
                this.nonConsNum = nonConsNum;
                this.avgAge = avgAge;
            }
            /// <summary>
            /// Reads EmpAvgSal through JTokenInvariantStringQ and binds it into
            /// AverageSalaryUnitParser, which then also carries avgSalKind.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string avgSalKind) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpAvgSal", new QuarterlyParseUtil.JTokenInvariantStringQ()), new QuarterlyParseUtil.AverageSalaryUnitParser(this.empDate, this.consTitle, this.consNum, this.nonConsTitle, this.nonConsNum, this.avgAge, avgSalKind));
            }
        }
        /// <summary>
        /// Sixth step: it holds the date, both titles and both counts, and receives the average
        /// age.
        /// </summary>
        [Serializable]
        internal sealed class AverageSalaryKindParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsNum;
            [DebuggerNonUserCode]
            internal AverageSalaryKindParser(string empDate, string consTitle, string consNum, string nonConsTitle, string nonConsNum) {
                this.empDate = empDate;
                this.consTitle = consTitle;
                this.consNum = consNum;
                this.nonConsTitle = nonConsTitle;
                this.nonConsNum = nonConsNum;
            }
            /// <summary>
            /// Reads EmpAvgSalKind through JTokenInvariantStringP and binds it into
            /// AverageSalaryParser, which then also carries avgAge.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string avgAge) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpAvgSalKind", new QuarterlyParseUtil.JTokenInvariantStringP()), new QuarterlyParseUtil.AverageSalaryParser(this.empDate, this.consTitle, this.consNum, this.nonConsTitle, this.nonConsNum, avgAge));
            }
        }
        /// <summary>
        /// Fifth step: it holds the date, both titles and the consolidated count, and receives the
        /// non-consolidated count.
        /// </summary>
        [Serializable]
        internal sealed class AverageAgeParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string nonConsTitle;
            [DebuggerNonUserCode]
            internal AverageAgeParser(string empDate, string consTitle, string consNum, string nonConsTitle) {
                this.empDate = empDate;
                this.consTitle = consTitle;
                this.consNum = consNum;
                this.nonConsTitle = nonConsTitle;
            }
            /// <summary>
            /// Reads EmpAvgAge through JTokenInvariantStringO and binds it into
            /// AverageSalaryKindParser, which then also carries nonConsNum.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string nonConsNum) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpAvgAge", new QuarterlyParseUtil.JTokenInvariantStringO()), new QuarterlyParseUtil.AverageSalaryKindParser(this.empDate, this.consTitle, this.consNum, this.nonConsTitle, nonConsNum));
            }
        }
        /// <summary>
        /// Fourth step: it holds the date, the consolidated title and count, and receives the
        /// non-consolidated title.
        /// </summary>
        [Serializable]
        internal sealed class NonConsolidatedCountParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consTitle;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consNum;
            [DebuggerNonUserCode]
            internal NonConsolidatedCountParser(string empDate, string consTitle, string consNum) {
                this.empDate = empDate;
                this.consTitle = consTitle;
                this.consNum = consNum;
            }
            /// <summary>
            /// Reads EmpNonConsNum through JTokenInvariantStringM and binds it into
            /// AverageAgeParser, which then also carries nonConsTitle.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string nonConsTitle) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpNonConsNum", new QuarterlyParseUtil.JTokenInvariantStringM()), new QuarterlyParseUtil.AverageAgeParser(this.empDate, this.consTitle, this.consNum, nonConsTitle));
            }
        }
        /// <summary>
        /// Third step: it holds the date and the consolidated title, and receives the consolidated
        /// count.
        /// </summary>
        [Serializable]
        internal sealed class NonConsolidatedTitleParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string consTitle;
            [DebuggerNonUserCode]
            internal NonConsolidatedTitleParser(string empDate, string consTitle) {
                this.empDate = empDate;
                this.consTitle = consTitle;
            }
            /// <summary>
            /// Reads EmpNonConsTitle through JTokenInvariantStringL and binds it into
            /// NonConsolidatedCountParser, which then also carries consNum.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string consNum) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpNonConsTitle", new QuarterlyParseUtil.JTokenInvariantStringL()), new QuarterlyParseUtil.NonConsolidatedCountParser(this.empDate, this.consTitle, consNum));
            }
        }
        /// <summary>
        /// Second step: it holds only the date and receives the consolidated title.
        /// </summary>
        [Serializable]
        internal sealed class ConsolidatedCountParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string empDate;
            [DebuggerNonUserCode]
            internal ConsolidatedCountParser(string empDate) {
                this.empDate = empDate;
            }
            /// <summary>
            /// Reads EmpConsNum through JTokenInvariantStringK and binds it into
            /// NonConsolidatedTitleParser, which then also carries consTitle.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string consTitle) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpConsNum", new QuarterlyParseUtil.JTokenInvariantStringK()), new QuarterlyParseUtil.NonConsolidatedTitleParser(this.empDate, consTitle));
            }
        }
        /// <summary>
        /// Entry point of the employee chain; it keeps no state, and the date comes in as the
        /// Invoke argument from whatever parser binds into it.
        /// </summary>
        [Serializable]
        internal sealed class ConsolidatedTitleParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal ConsolidatedTitleParser() {
            }
            /// <summary>
            /// Reads EmpConsTitle through JTokenInvariantStringJ first, so the key reads follow the
            /// order of the chain and each later step sees every earlier value.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string empDate) {
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("EmpConsTitle", new QuarterlyParseUtil.JTokenInvariantStringJ()), new QuarterlyParseUtil.ConsolidatedCountParser(empDate));
            }
        }
        /// <summary>
        /// Converts a JToken to text, using invariant culture for tokens that are IFormattable, so
        /// numbers and dates do not change with the thread culture.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToString() {
            }
            /// <summary>
            /// A null reference gives "", a formattable token gives ToString(null,
            /// InvariantCulture), and any other token falls back to its own ToString().
            /// </summary>
            public override string Invoke(JToken value) {
                object token = value;

                if (token != null)
                {
                    IFormattable asFormattable = token as IFormattable;
                    IFormattable formattable;

                    // Newtonsoft's JValue implements IFormattable, so scalar values take this
                    // branch with the default format and invariant culture.
                    if (asFormattable != null)
                    {
                        formattable = asFormattable;
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }

                    // Tokens that are not IFormattable, such as containers, reach this branch and
                    // use their plain ToString().
                    object plain = token;
                    return plain.ToString();
                }

                // Only a null reference reaches this line; a token that holds a JSON null is not a
                // null reference and takes one of the branches above.
                return "";
            }
        }
        /// <summary>
        /// Lifts a string into a parser that returns it unchanged and reads nothing more.
        /// </summary>
        [Serializable]
        internal sealed class StringValueParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal StringValueParser() {
            }
            /// <summary>
            /// No null check, so a null string comes back as the parser's result as it is.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string value) {
                return JsonParseUtil.jparser.Return<string>(value);
            }
        }
        /// <summary>
        /// Joins a string array into one comma-separated value and returns it as a parser result.
        /// </summary>
        [Serializable]
        internal sealed class StringArrayJoinParser : FSharpFunc<string[], JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal StringArrayJoinParser() {
            }
            /// <summary>
            /// The separator is a bare comma with no space: {"a","b"} gives "a,b", an empty array
            /// gives "", and null elements become empty items.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string[] values) {
                return JsonParseUtil.jparser.Return<string>(string.Join(",", values));
            }
        }
        /// <summary>
        /// Same conversion as JTokenToString: "" for a null reference, invariant-culture text for
        /// formattable tokens, plain ToString() otherwise.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToDisplayString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToDisplayString() {
            }
            /// <summary>
            /// Null gives "", a formattable token is formatted with invariant culture, and any
            /// other token uses its own ToString().
            /// </summary>
            public override string Invoke(JToken value) {
                object token = value;

                if (token != null)
                {
                    IFormattable asFormattable = token as IFormattable;
                    IFormattable formattable;

                    if (asFormattable != null)
                    {
                        formattable = asFormattable;
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }

                    object plain = token;
                    return plain.ToString();
                }

                return "";
            }
        }
        /// <summary>
        /// Returns its string argument unchanged as a parser result, just like StringValueParser.
        /// </summary>
        [Serializable]
        internal sealed class StringIdentityParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal StringIdentityParser() {
            }
            /// <summary>
            /// The value is passed straight to Return, with no trimming or null check.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string value) {
                return JsonParseUtil.jparser.Return<string>(value);
            }
        }
        /// <summary>
        /// Comma-joins a string array with no spaces and returns the joined text as a parser
        /// result.
        /// </summary>
        [Serializable]
        internal sealed class StringArrayCsvParser : FSharpFunc<string[], JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal StringArrayCsvParser() {
            }
            /// <summary>
            /// For {"x","y","z"} the result is "x,y,z"; a single-element array gives that element
            /// alone.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string[] values) {
                return JsonParseUtil.jparser.Return<string>(string.Join(",", values));
            }
        }
        /// <summary>
        /// Converts a JToken to text with the same rules as the other two converters: "" for a null
        /// reference, invariant culture for IFormattable tokens.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToInvariantString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantString() {
            }
            /// <summary>
            /// Formattable tokens use ToString(null, InvariantCulture); other non-null tokens use
            /// their own ToString().
            /// </summary>
            public override string Invoke(JToken value) {
                object token = value;

                if (token != null)
                {
                    IFormattable asFormattable = token as IFormattable;
                    IFormattable formattable;

                    if (asFormattable != null)
                    {
                        formattable = asFormattable;
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }

                    object plain = token;
                    return plain.ToString();
                }

                return "";
            }
        }
        /// <summary>
        /// Returns its string argument as a parser result without changing it.
        /// </summary>
        [Serializable]
        internal sealed class StringLiteralParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal StringLiteralParser() {
            }
            /// <summary>
            /// A thin wrapper over jparser.Return, so no key is read at this point.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string value) {
                return JsonParseUtil.jparser.Return<string>(value);
            }
        }
        /// <summary>
        /// Turns a string array into one comma-separated string inside a parser.
        /// </summary>
        [Serializable]
        internal sealed class StringArrayListParser : FSharpFunc<string[], JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal StringArrayListParser() {
            }
            /// <summary>
            /// string.Join adds no separator after the last item, so {"a"} gives "a" and {"a","b"}
            /// gives "a,b".
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string[] values) {
                return JsonParseUtil.jparser.Return<string>(string.Join(",", values));
            }
        }
        /// <summary>
        /// Last step of a BlockC chain: it holds four strings captured earlier and builds a BlockC
        /// once the fifth arrives.
        /// </summary>
        [Serializable]
        internal sealed class BlockCFactory : FSharpFunc<string, JsonParseUtil.JsonParser<BlockC>>
        {
            /// <summary>
            /// These four fields fill the first four BlockC constructor parameters in the order
            /// stored.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg19;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg20;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg21;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg22;
            [DebuggerNonUserCode]
            internal BlockCFactory(string _arg19, string _arg20, string _arg21, string _arg22) {
                this._arg19 = _arg19;
                this._arg20 = _arg20;
                this._arg21 = _arg21;
                this._arg22 = _arg22;
            }
            /// <summary>
            /// The Invoke argument becomes the fifth constructor argument, after _arg19 through
            /// _arg22; the parser reads nothing more and only returns the new BlockC.
            /// </summary>
            public override JsonParseUtil.JsonParser<BlockC> Invoke(string _arg23) {
                return JsonParseUtil.jparser.Return<BlockC>(new BlockC(this._arg19, this._arg20, this._arg21, this._arg22, _arg23));
            }
        }
        [Serializable]
        internal sealed partial class BlockCCaptureParams : FSharpFunc<string, JsonParseUtil.JsonParser<BlockC>>
        {
            /// <summary>
            /// Three captured strings whose names match the first three fields of BlockCFactory.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg19;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg20;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg21;
        }
    }
}
