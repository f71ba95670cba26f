/*
 * Builds the pieces of the quarterly-data JSON parsers as hand-written F# function objects. Each
 * class derives from FSharpFunc, and its Invoke takes the value the previous parser produced and
 * returns the next parser through JsonParseUtil.jparser.Bind and Return. BlockAStart chains the
 * keyed blocks B to H after block A into one eight-block tuple, and BlockGStepAfterFStart does the
 * same for G and H after a US block F. An earnings row is read by a chain of step classes, from
 * AccountingPeriodStep to DpsAdjustMarkStep, each reading one key and carrying every earlier value
 * in its constructor until DpsSmallBinder receives all of them. The JTokenInvariantText family
 * turns a JSON token into text with the invariant culture, and each object holds only what its
 * constructor was given.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;

namespace MELSALIN.Model {

    /// <summary>
    /// 四半期データのパース用
    /// </summary>
    public static partial class QuarterlyParseUtil {

        /// <summary>
        /// F#'s string conversion of a JSON value: invariant culture for numbers and dates, ""
        /// for a missing token.
        /// </summary>
        [Serializable]
        internal abstract class JTokenTextConverterBase : OrderUtil.JTokenInvariantStringFunc { }
        /// <summary>
        /// Empty subclass that inherits all of its conversion from the base, so every numbered
        /// converter turns a token into text the same way and differs only in its type.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter1 : JTokenTextConverterBase { }
        [Serializable]
        internal sealed class JTokenTextConverter2 : JTokenTextConverterBase { }
        [Serializable]
        internal sealed class JTokenInvariantTextConverter : JTokenTextConverterBase { }
        [Serializable]
        internal sealed class JTokenValueText : JTokenTextConverterBase { }

        // Steps of the block parsers that QuarterlyParsers assembles.
        [Serializable]
        internal sealed class ToKVItemsStep : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>>>
        {
            /// <summary>
            /// Turns the array into an item list with toKVItems and wraps it with Return without
            /// reading any more JSON, so it can only be the last link of a Bind chain.
            /// </summary>
            public override JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>> Invoke(KVOwner[] items) => JsonParseUtil.jparser.Return(toKVItems(items));
        }
        /// <summary>
        /// Returns the array unchanged, for a chain whose result must stay a plain KVOwner array
        /// rather than an item list.
        /// </summary>
        [Serializable]
        internal sealed class KVArrayPassthrough : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>>
        {
            public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] items) => JsonParseUtil.jparser.Return(items);
        }
        /// <summary>
        /// Same body as KVArrayPassthrough, and the names differ only in the case of one letter, so
        /// check which one a caller uses before changing either.
        /// </summary>
        [Serializable]
        internal sealed class KVArrayPassThrough : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>>
        {
            public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] items) => JsonParseUtil.jparser.Return(items);
        }
        [Serializable]
        internal sealed class JoinStringsStep : FSharpFunc<string[], JsonParseUtil.JsonParser<string>>
        {
            /// <summary>
            /// Joins with a bare comma and no space, so ["a","b"] gives "a,b", a one-item array
            /// gives that item alone, and an empty array gives an empty string.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string[] values) => JsonParseUtil.jparser.Return(string.Join(",", values));
        }
        [Serializable]
        internal sealed class SecurityCodeStep : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            /// <summary>
            /// Returns the code exactly as the previous parser produced it, with no trimming or
            /// check.
            /// </summary>
            public override JsonParseUtil.JsonParser<string> Invoke(string code) => JsonParseUtil.jparser.Return(code);
        }
        /// <summary>Pairs the yearly records with the monthly ones read next.</summary>
        [Serializable]
        internal sealed class MonthRecordsStep : FSharpFunc<Items.ObservableItems<KVOwner>, JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>>
        {
            /// <summary>
            /// The month records are read only after the yearly ones are in hand, with
            /// ItemListParserD under the key StockPriceMonthRecords, and the tuple keeps years as
            /// Item1 and months as Item2.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> Invoke(Items.ObservableItems<KVOwner> years) =>
                JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("StockPriceMonthRecords", ItemListParserD),
                    FSharpFunc<Items.ObservableItems<KVOwner>, JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>>.FromConverter(months => JsonParseUtil.jparser.Return(Tuple.Create(years, months))));
        }
        /// <summary>Block E: the corporate actions, then the yearly and monthly stock prices.</summary>
        [Serializable]
        internal sealed class StockPricesStep : FSharpFunc<Items.ObservableItems<KVOwner>, JsonParseUtil.JsonParser<BlockE>>
        {
            /// <summary>
            /// corpActs is the result of the preceding parser, and PairItemListParserB then yields
            /// a pair whose Item1 and Item2 become the second and third BlockE arguments, so
            /// corporate actions always sit first.
            /// </summary>
            public override JsonParseUtil.JsonParser<BlockE> Invoke(Items.ObservableItems<KVOwner> corpActs) =>
                JsonParseUtil.jparser.Bind(PairItemListParserB,
                    FSharpFunc<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>, JsonParseUtil.JsonParser<BlockE>>.FromConverter(prices => JsonParseUtil.jparser.Return(new BlockE(corpActs, prices.Item1, prices.Item2))));
        }
        [Serializable]
        internal sealed class EstDividendYieldParser : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<BlockH>>
        {
            /// <summary>
            /// The array read before becomes the only content of a BlockH, via toKVItems, and no
            /// further key is read.
            /// </summary>
            public override JsonParseUtil.JsonParser<BlockH> Invoke(KVOwner[] dividends) => JsonParseUtil.jparser.Return(new BlockH(toKVItems(dividends)));
        }
        [Serializable]
        internal sealed class Bps1Parser : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<BlockH>>
        {
            /// <summary>
            /// Same body as EstDividendYieldParser, so both produce a BlockH holding the array as
            /// an item list.
            /// </summary>
            public override JsonParseUtil.JsonParser<BlockH> Invoke(KVOwner[] dividends) => JsonParseUtil.jparser.Return(new BlockH(toKVItems(dividends)));
        }
        /// <summary>
        /// System.Tuple holds at most seven items directly, so the eighth block travels inside a
        /// one-item Tuple&lt;BlockH&gt; as the Rest field.
        /// </summary>
        [Serializable]
        internal sealed class TupleIdentityEight : FSharpFunc<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>
        {
            /// <summary>
            /// Returns the finished tuple unchanged, letting a chain end on the full set of blocks
            /// without another read.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>> Invoke(Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>> t) => JsonParseUtil.jparser.Return(t);
        }
        [Serializable]
        internal sealed class TupleIdentityThree : FSharpFunc<Tuple<BlockF, BlockG, BlockH>, JsonParseUtil.JsonParser<Tuple<BlockF, BlockG, BlockH>>>
        {
            /// <summary>
            /// Returns the three blocks unchanged, in the same F, G, H order they arrived in.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<BlockF, BlockG, BlockH>> Invoke(Tuple<BlockF, BlockG, BlockH> t) => JsonParseUtil.jparser.Return(t);
        }
        [Serializable]
        internal sealed class KVArrayToItemList : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>>>
        {
            /// <summary>
            /// Same body as ToKVItemsStep: toKVItems on the array, returned with no further read.
            /// </summary>
            public override JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>> Invoke(KVOwner[] items) => JsonParseUtil.jparser.Return(toKVItems(items));
        }
        /// <summary>One additional financial item: its title, then its value.</summary>
        [Serializable]
        internal sealed class AdditionalValueBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// title is what the previous parser read, and the value is read next from
            /// FinancialAdditionalValue with AdditionalValueTextConverter, so in the JSON chain a
            /// title must be read before its value.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string title) =>
                JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("FinancialAdditionalValue", new AdditionalValueTextConverter()), FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>.FromConverter(value =>
                {
                    KVOwner kv = new KVOwner();
                    // Cons onto Empty builds the two-item F# list with Title first and Value
                    // second, and SetKV receives the pairs in that order.
                    kv.SetKV(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Title", title), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Value", value), FSharpList<Tuple<string, string>>.Empty)));
                    return JsonParseUtil.jparser.Return(kv);
                }));
        }
        /// <summary>US layout of block G: no shares line.</summary>
        [Serializable]
        internal sealed class UntitledBlockBuilder : FSharpFunc<Items.ObservableItems<KVOwner>, JsonParseUtil.JsonParser<BlockG>>
        {
            /// <summary>
            /// The shares line is supplied as an empty string, so this BlockG is built without
            /// reading any shares key from the JSON.
            /// </summary>
            public override JsonParseUtil.JsonParser<BlockG> Invoke(Items.ObservableItems<KVOwner> financials) => JsonParseUtil.jparser.Return(new BlockG("", financials));
        }
        /// <summary>Domestic block G: the shares line read first, then the financials.</summary>
        [Serializable]
        internal sealed class FinancialsBlockBinder : FSharpFunc<string, JsonParseUtil.JsonParser<BlockG>>
        {
            /// <summary>
            /// Public and not readonly, so it can be replaced after construction, and Invoke runs
            /// whatever parser the field holds at the moment it is called.
            /// </summary>
            public JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>> financialsParser;
            internal FinancialsBlockBinder(JsonParseUtil.JsonParser<Items.ObservableItems<KVOwner>> financialsParser) { this.financialsParser = financialsParser; }
            /// <summary>
            /// shares is the line read before, and financialsParser then runs under the key
            /// Financials; both go into BlockG with shares as the first argument.
            /// </summary>
            public override JsonParseUtil.JsonParser<BlockG> Invoke(string shares) =>
                JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("Financials", this.financialsParser), FSharpFunc<Items.ObservableItems<KVOwner>, JsonParseUtil.JsonParser<BlockG>>.FromConverter(fin => JsonParseUtil.jparser.Return(new BlockG(shares, fin))));
        }
        /// <summary>After block A, the blocks B to H, each under its own key.</summary>
        [Serializable]
        internal sealed class BlockAStart : FSharpFunc<BlockA, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>
        {
            /// <summary>
            /// Each nested Bind reads one key with its block parser and hands the result to the
            /// next lambda, so the innermost Return sees a to h together; the reads run strictly in
            /// the order B, C, D, E, F, G, H.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>> Invoke(BlockA a)
            {
                // One jparser instance builds every Bind and the final Return here, and h ends up
                // in the tuple's Rest field, read back later as Rest.Item1.
                var p = JsonParseUtil.jparser;
                // blockGParser is called with false here, while BlockGStepAfterFStart calls it
                // with true, so the two chains read block G in different layouts.
                return p.Bind(JsonParseUtil.parseAt("BlockB", blockBParser), FSharpFunc<BlockB, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>.FromConverter(b =>
                    p.Bind(JsonParseUtil.parseAt("BlockC", blockCParser), FSharpFunc<BlockC, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>.FromConverter(c =>
                    p.Bind(JsonParseUtil.parseAt("BlockD", blockDParser), FSharpFunc<BlockD, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>.FromConverter(d =>
                    p.Bind(JsonParseUtil.parseAt("BlockE", blockEParser), FSharpFunc<BlockE, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>.FromConverter(e =>
                    p.Bind(JsonParseUtil.parseAt("BlockF", blockFParser), FSharpFunc<BlockF, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>.FromConverter(f =>
                    p.Bind(JsonParseUtil.parseAt("BlockG", blockGParser(false)), FSharpFunc<BlockG, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>.FromConverter(g =>
                    p.Bind(JsonParseUtil.parseAt("BlockH", blockHParser), FSharpFunc<BlockH, JsonParseUtil.JsonParser<Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>>>.FromConverter(h =>
                    p.Return(new Tuple<BlockA, BlockB, BlockC, BlockD, BlockE, BlockF, BlockG, Tuple<BlockH>>(a, b, c, d, e, f, g, new Tuple<BlockH>(h)))))))))))))))));
            }
        }
        /// <summary>After the US block F, the blocks G and H.</summary>
        [Serializable]
        internal sealed class BlockGStepAfterFStart : FSharpFunc<BlockF, JsonParseUtil.JsonParser<Tuple<BlockF, BlockG, BlockH>>>
        {
            /// <summary>
            /// f comes from the preceding parser, then G is read with blockGParser(true) and H with
            /// usBlockHParser, and the three are returned as Tuple.Create(f, g, h) in that order.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<BlockF, BlockG, BlockH>> Invoke(BlockF f)
            {
                var p = JsonParseUtil.jparser;
                return p.Bind(JsonParseUtil.parseAt("BlockG", blockGParser(true)), FSharpFunc<BlockG, JsonParseUtil.JsonParser<Tuple<BlockF, BlockG, BlockH>>>.FromConverter(g =>
                    p.Bind(JsonParseUtil.parseAt("BlockH", usBlockHParser), FSharpFunc<BlockH, JsonParseUtil.JsonParser<Tuple<BlockF, BlockG, BlockH>>>.FromConverter(h =>
                    p.Return(Tuple.Create(f, g, h))))));
            }
        }

        /// <summary>
        /// Adds nothing to the base, and AccountingPeriodStep uses it to read the AccountingPeriod
        /// key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter3 : JTokenTextConverterBase { }
        /// <summary>
        /// Used only by AccountingPeriodNoteMarkStep, for the AccountingPeriodNoteMark key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter4 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by AccountingPeriodAdjustMarkStep, for the AccountingPeriodAdjustMark key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter5 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by AccountingPeriodIrregularMarkStep, for the AccountingPeriodIrregularMark key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter6 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by AccountingPeriodEstMarkStep, for the AccountingPeriodEstMark key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter7 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by SalesStep, for the Sales key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter8 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by OperatingProfitStep, for the OperatingProfit key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter9 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by OrdinaryProfitStep, for the OrdinaryProfit key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter10 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by NetProfitStep, for the NetProfit key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter11 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by EpsStep, for the Eps key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter12 : JTokenTextConverterBase { }
        /// <summary>
        /// Used by DpsAdjustMarkStep, for the DpsAdjustMark key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter13 : JTokenTextConverterBase { }
        [Serializable]
        internal sealed class JTokenTextConverter14 : JTokenTextConverterBase { }
        [Serializable]
        internal sealed class JTokenTextConverter15 : JTokenTextConverterBase { }
        [Serializable]
        internal sealed class JTokenTextConverter16 : JTokenTextConverterBase { }
        [Serializable]
        internal sealed class JTokenTextConverter17 : JTokenTextConverterBase { }


        internal sealed partial class DpsAdjustMarkStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            /// <summary>
            /// Takes the ten values read so far, in chain order from prior to netProfit, and stores
            /// them in _arg1 to _arg10 in that same order.
            /// </summary>
            internal DpsAdjustMarkStep(string prior, string accountingPeriod, string noteMark, string adjustMark, string irregularMark,
                                       string estMark, string sales, string operatingProfit, string ordinaryProfit, string netProfit) {
                _arg1 = prior;
                _arg2 = accountingPeriod;
                _arg3 = noteMark;
                _arg4 = adjustMark;
                _arg5 = irregularMark;
                _arg6 = estMark;
                _arg7 = sales;
                _arg8 = operatingProfit;
                _arg9 = ordinaryProfit;
                _arg10 = netProfit;
            }

            /// <summary>
            /// eps is the value EpsStep read; DpsAdjustMark is read next, and DpsSmallBinder
            /// receives the ten stored values followed by eps, keeping the order in which they were
            /// read.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string eps) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("DpsAdjustMark", new JTokenTextConverter13()),
                    new DpsSmallBinder(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, eps));
            }
        }

        /// <summary>
        /// Each step class is named after the key its Invoke reads, while its Invoke parameter is
        /// the value the previous step read; here Invoke receives netProfit and reads Eps.
        /// </summary>
        internal sealed class EpsStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            /// <summary>
            /// Values read by earlier links, passed on unchanged; a new field in the row must be
            /// threaded through the fields and constructor of every later link.
            /// </summary>
            private readonly string prior;
            private readonly string accountingPeriod;
            private readonly string noteMark;
            private readonly string adjustMark;
            private readonly string irregularMark;
            private readonly string estMark;
            private readonly string sales;
            private readonly string operatingProfit;
            private readonly string ordinaryProfit;

            internal EpsStep(string prior, string accountingPeriod, string noteMark, string adjustMark, string irregularMark,
                             string estMark, string sales, string operatingProfit, string ordinaryProfit) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
                this.noteMark = noteMark;
                this.adjustMark = adjustMark;
                this.irregularMark = irregularMark;
                this.estMark = estMark;
                this.sales = sales;
                this.operatingProfit = operatingProfit;
                this.ordinaryProfit = ordinaryProfit;
            }

            /// <summary>
            /// netProfit, read by NetProfitStep, becomes the tenth argument of DpsAdjustMarkStep
            /// once the Eps key has been read.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string netProfit) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("Eps", new JTokenTextConverter12()),
                    new DpsAdjustMarkStep(prior, accountingPeriod, noteMark, adjustMark, irregularMark, estMark, sales, operatingProfit, ordinaryProfit, netProfit));
            }
        }

        /// <summary>
        /// Eighth link: it carries eight earlier values, receives ordinaryProfit and reads
        /// NetProfit.
        /// </summary>
        internal sealed class NetProfitStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;
            private readonly string accountingPeriod;
            private readonly string noteMark;
            private readonly string adjustMark;
            private readonly string irregularMark;
            private readonly string estMark;
            private readonly string sales;
            private readonly string operatingProfit;

            internal NetProfitStep(string prior, string accountingPeriod, string noteMark, string adjustMark, string irregularMark,
                                   string estMark, string sales, string operatingProfit) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
                this.noteMark = noteMark;
                this.adjustMark = adjustMark;
                this.irregularMark = irregularMark;
                this.estMark = estMark;
                this.sales = sales;
                this.operatingProfit = operatingProfit;
            }

            /// <summary>
            /// The Bind runs the NetProfit read first, and only its result builds the EpsStep, so
            /// the keys are read in a fixed sequence and never out of order.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string ordinaryProfit) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("NetProfit", new JTokenTextConverter11()),
                    new EpsStep(prior, accountingPeriod, noteMark, adjustMark, irregularMark, estMark, sales, operatingProfit, ordinaryProfit));
            }
        }

        /// <summary>
        /// Seventh link: it receives operatingProfit and reads OrdinaryProfit, carrying seven
        /// values from earlier links.
        /// </summary>
        internal sealed class OrdinaryProfitStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;
            private readonly string accountingPeriod;
            private readonly string noteMark;
            private readonly string adjustMark;
            private readonly string irregularMark;
            private readonly string estMark;
            private readonly string sales;

            internal OrdinaryProfitStep(string prior, string accountingPeriod, string noteMark, string adjustMark, string irregularMark,
                                        string estMark, string sales) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
                this.noteMark = noteMark;
                this.adjustMark = adjustMark;
                this.irregularMark = irregularMark;
                this.estMark = estMark;
                this.sales = sales;
            }

            /// <summary>
            /// operatingProfit is added after sales when building NetProfitStep, so the argument
            /// order always matches the order the keys were read.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string operatingProfit) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("OrdinaryProfit", new JTokenTextConverter10()),
                    new NetProfitStep(prior, accountingPeriod, noteMark, adjustMark, irregularMark, estMark, sales, operatingProfit));
            }
        }

        /// <summary>
        /// Sixth link: it receives sales and reads OperatingProfit.
        /// </summary>
        internal sealed class OperatingProfitStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;
            private readonly string accountingPeriod;
            private readonly string noteMark;
            private readonly string adjustMark;
            private readonly string irregularMark;
            private readonly string estMark;

            internal OperatingProfitStep(string prior, string accountingPeriod, string noteMark, string adjustMark, string irregularMark,
                                         string estMark) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
                this.noteMark = noteMark;
                this.adjustMark = adjustMark;
                this.irregularMark = irregularMark;
                this.estMark = estMark;
            }

            /// <summary>
            /// sales, read by SalesStep, is appended after the five mark and period values.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string sales) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("OperatingProfit", new JTokenTextConverter9()),
                    new OrdinaryProfitStep(prior, accountingPeriod, noteMark, adjustMark, irregularMark, estMark, sales));
            }
        }

        /// <summary>
        /// Fifth link: it receives estMark and reads Sales, holding prior and the four
        /// accounting-period values.
        /// </summary>
        internal sealed class SalesStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;
            private readonly string accountingPeriod;
            private readonly string noteMark;
            private readonly string adjustMark;
            private readonly string irregularMark;

            internal SalesStep(string prior, string accountingPeriod, string noteMark, string adjustMark, string irregularMark) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
                this.noteMark = noteMark;
                this.adjustMark = adjustMark;
                this.irregularMark = irregularMark;
            }

            /// <summary>
            /// Each constructor in the chain takes exactly one more argument than the previous one;
            /// with prior = "x", the values carried grow from ("x") to ("x", period) and so on,
            /// until DpsAdjustMarkStep holds ten.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string estMark) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("Sales", new JTokenTextConverter8()),
                    new OperatingProfitStep(prior, accountingPeriod, noteMark, adjustMark, irregularMark, estMark));
            }
        }

        /// <summary>
        /// Fourth link: it receives irregularMark and reads AccountingPeriodEstMark.
        /// </summary>
        internal sealed class AccountingPeriodEstMarkStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;
            private readonly string accountingPeriod;
            private readonly string noteMark;
            private readonly string adjustMark;

            internal AccountingPeriodEstMarkStep(string prior, string accountingPeriod, string noteMark, string adjustMark) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
                this.noteMark = noteMark;
                this.adjustMark = adjustMark;
            }

            /// <summary>
            /// irregularMark, read from AccountingPeriodIrregularMark, joins the carried values
            /// before the Sales read.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string irregularMark) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("AccountingPeriodEstMark", new JTokenTextConverter7()),
                    new SalesStep(prior, accountingPeriod, noteMark, adjustMark, irregularMark));
            }
        }

        /// <summary>
        /// Third link: it receives adjustMark and reads AccountingPeriodIrregularMark.
        /// </summary>
        internal sealed class AccountingPeriodIrregularMarkStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;
            private readonly string accountingPeriod;
            private readonly string noteMark;

            internal AccountingPeriodIrregularMarkStep(string prior, string accountingPeriod, string noteMark) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
                this.noteMark = noteMark;
            }

            /// <summary>
            /// adjustMark is appended after noteMark, keeping the same order as the keys read.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string adjustMark) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("AccountingPeriodIrregularMark", new JTokenTextConverter6()),
                    new AccountingPeriodEstMarkStep(prior, accountingPeriod, noteMark, adjustMark));
            }
        }

        /// <summary>
        /// Second link: it receives noteMark and reads AccountingPeriodAdjustMark.
        /// </summary>
        internal sealed class AccountingPeriodAdjustMarkStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;
            private readonly string accountingPeriod;

            internal AccountingPeriodAdjustMarkStep(string prior, string accountingPeriod) {
                this.prior = prior;
                this.accountingPeriod = accountingPeriod;
            }

            /// <summary>
            /// noteMark comes from the AccountingPeriodNoteMark read in the link before.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string noteMark) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("AccountingPeriodAdjustMark", new JTokenTextConverter5()),
                    new AccountingPeriodIrregularMarkStep(prior, accountingPeriod, noteMark));
            }
        }

        /// <summary>
        /// First link to carry a value: it holds prior, receives accountingPeriod and reads
        /// AccountingPeriodNoteMark.
        /// </summary>
        internal sealed class AccountingPeriodNoteMarkStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            private readonly string prior;

            internal AccountingPeriodNoteMarkStep(string prior) {
                this.prior = prior;
            }

            /// <summary>
            /// accountingPeriod is the text read from the AccountingPeriod key by
            /// AccountingPeriodStep.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string accountingPeriod) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("AccountingPeriodNoteMark", new JTokenTextConverter4()),
                    new AccountingPeriodAdjustMarkStep(prior, accountingPeriod));
            }
        }

        /// <summary>
        /// Entry of the earnings chain: it holds nothing, and its Invoke receives prior from
        /// whichever parser it is bound after.
        /// </summary>
        internal sealed class AccountingPeriodStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
            internal AccountingPeriodStep() {
            }

            /// <summary>
            /// Reads AccountingPeriod and starts the chain of eleven keyed reads that ends in
            /// DpsSmallBinder.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string prior) {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("AccountingPeriod", new JTokenTextConverter3()),
                    new AccountingPeriodNoteMarkStep(prior));
            }
        }

        internal sealed class JTokenInvariantText : FSharpFunc<JToken, string> {
            internal JTokenInvariantText() {
            }

            /// <summary>
            /// A missing (null) token gives an empty string; a JValue implements IFormattable and
            /// is formatted with the invariant culture, so 1.5 gives "1.5" even where the current
            /// culture writes "1,5"; an object or array token falls back to ToString, which yields
            /// its JSON text.
            /// </summary>
            public override string Invoke(JToken value) {
                return value != null ? value as IFormattable != null ? ((IFormattable)value).ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture) : value.ToString() : "";
            }
        }

        internal sealed class JTokenInvariantText2 : FSharpFunc<JToken, string> {
            internal JTokenInvariantText2() {
            }

            /// <summary>
            /// Same body as JTokenInvariantText.
            /// </summary>
            public override string Invoke(JToken value) {
                return value != null ? value as IFormattable != null ? ((IFormattable)value).ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture) : value.ToString() : "";
            }
        }

        internal sealed class JTokenInvariantText3 : FSharpFunc<JToken, string> {
            internal JTokenInvariantText3() {
            }

            /// <summary>
            /// Same body as JTokenInvariantText.
            /// </summary>
            public override string Invoke(JToken value) {
                return value != null ? value as IFormattable != null ? ((IFormattable)value).ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture) : value.ToString() : "";
            }
        }

        internal sealed class JTokenInvariantText4 : FSharpFunc<JToken, string> {
            internal JTokenInvariantText4() {
            }

            /// <summary>
            /// Same body as JTokenInvariantText.
            /// </summary>
            public override string Invoke(JToken value) {
                return value != null ? value as IFormattable != null ? ((IFormattable)value).ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture) : value.ToString() : "";
            }
        }

        internal sealed class JTokenInvariantText5 : FSharpFunc<JToken, string> {
            internal JTokenInvariantText5() {
            }

            /// <summary>
            /// Same body as JTokenInvariantText.
            /// </summary>
            public override string Invoke(JToken value) {
                return value != null ? value as IFormattable != null ? ((IFormattable)value).ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture) : value.ToString() : "";
            }
        }

        internal sealed class EpsTitleText : FSharpFunc<JToken, string> {
            internal EpsTitleText() {
            }

            /// <summary>
            /// Same body as JTokenInvariantText: null gives an empty string and numbers use the
            /// invariant culture.
            /// </summary>
            public override string Invoke(JToken value) {
                return value != null ? value as IFormattable != null ? ((IFormattable)value).ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture) : value.ToString() : "";
            }
        }

        internal sealed class DpsTitleText : FSharpFunc<JToken, string> {
            internal DpsTitleText() {
            }

            /// <summary>
            /// Same body as JTokenInvariantText: null gives an empty string and numbers use the
            /// invariant culture.
            /// </summary>
            public override string Invoke(JToken value) {
                return value != null ? value as IFormattable != null ? ((IFormattable)value).ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture) : value.ToString() : "";
            }
        }

        /// <summary>
        /// Ends the business-result chain by packing the item list and six strings into one
        /// seven-item tuple.
        /// </summary>
        internal sealed class KVItemsToResultTupleParser : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>> {
            private readonly string common;
            private readonly string first;
            private readonly string second;
            private readonly string third;
            private readonly string fourth;
            private readonly string fifth;
            private readonly string sixth;

            internal KVItemsToResultTupleParser(string common, string first, string second, string third, string fourth, string fifth, string sixth) {
                this.common = common;
                this.first = first;
                this.second = second;
                this.third = third;
                this.fourth = fourth;
                this.fifth = fifth;
                this.sixth = sixth;
            }

            /// <summary>
            /// The array becomes an item list through toKVItems; first to fourth each go through
            /// FormatFunctionCall with common as the second argument, while fifth and sixth pass
            /// unchanged, so tuple positions two to seven follow the field order.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(KVOwner[] owners) {
                return JsonParseUtil.jparser.Return<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>(
                    new Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>(
                        toKVItems(owners),
                        FormatFunctionCall(first, common),
                        FormatFunctionCall(second, common),
                        FormatFunctionCall(third, common),
                        FormatFunctionCall(fourth, common),
                        fifth,
                        sixth));
            }
        }

        /// <summary>
        /// Holds the six strings read before the BusinessResult array, in the order they will take
        /// in the result tuple.
        /// </summary>
        internal sealed class BusinessResultStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>> {
            private readonly string common;
            private readonly string first;
            private readonly string second;
            private readonly string third;
            private readonly string fourth;
            private readonly string fifth;

            internal BusinessResultStep(string common, string first, string second, string third, string fourth, string fifth) {
                this.common = common;
                this.first = first;
                this.second = second;
                this.third = third;
                this.fourth = fourth;
                this.fifth = fifth;
            }

            /// <summary>
            /// sixth is the value read just before; BusinessResult is then read as an array with
            /// each element parsed by OwnerItemParserE, and that array plus the six strings go to
            /// KVItemsToResultTupleParser.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(string sixth) {
                return JsonParseUtil.jparser.Bind<KVOwner[], Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>(
                    JsonParseUtil.parseAt<KVOwner[]>("BusinessResult", JsonParseUtil.arrayAs<KVOwner>(OwnerItemParserE)),
                    new KVItemsToResultTupleParser(common, first, second, third, fourth, fifth, sixth));
            }
        }
    }
}
