/*
 * Builds JSON parsers for a stock analysis result from small continuation objects chained with
 * jparser.Bind, each reading one key and handing its value to the next. In stockAnaParser,
 * ResultList holds Contents and StockHeader, and Stars sits beside ResultList. Contents yields the
 * Total, ValuationAnalysis, AnalystConsensus and RetailConsensus blocks, each read by
 * TargetPriceParser, merged with the ComparisonStocks list. WithDefault gives most section reads a
 * fallback value, and the remaining properties forward to StockPriceAnalysisParsers.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Trading.Orders;

namespace MELSALIN.Model 
{ 
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SPAnalysisUtil
    {
        /// <summary>
        /// Run by stockAnaParser for the ComparisonStocks key. Each access returns the current
        /// IndustryParser value.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<FSharpList<string>> comparisonStocksParser
        {
            get
            {
                return StockPriceAnalysisParsers.IndustryParser;
            }
        }

        /// <summary>
        /// Reads TargetPrice, then Rating, Change and ChangeRate through the RatingBinder,
        /// ChangeBinder, ChangeRateBinder and PriceTargetRowsBuilder links. It yields five pairs;
        /// for id "R" the keys are R_TargetPrice, R_Rating, R_Change, R_ChangeRate and SecT.
        /// </summary>
        internal static JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> TargetPriceParser(MELSALIN.Model.BaseDef.SecT secT, string id)
        {
            var value = JsonParseUtil.atAs<string>("TargetPrice", new TargetPriceText());
            return JsonParseUtil.jparser.Bind(value, new RatingBinder(secT, id));
        }

        /// <summary>
        /// Hands parser and fallback to JsonParseUtil's &lt;|&gt; operator. The callers here pass
        /// an empty sequence, list, string or table of the parser's type as the fallback.
        /// </summary>
        private static JsonParseUtil.JsonParser<T> WithDefault<T>(JsonParseUtil.JsonParser<T> parser, T fallback)
        {
            return FSharpFunc<JsonParseUtil.JsonParser<T>, T>.InvokeFast(JsonParseUtil.op_LessBarGreater<T>(), parser, fallback);
        }

        /// <summary>
        /// no is never read from the JSON. It is carried into the result and also placed in the
        /// ResultList fallback.
        /// </summary>
        public static JsonParseUtil.JsonParser<Tuple<Tuple<KVOwner, FSharpList<string>, string, TNo>, string>> stockAnaParser<TNo>(TNo no, MELSALIN.Model.BaseDef.SecT secT)
        {
            // Built here but not run here. It is threaded through the section links to
            // ValuationAnalysisSection, which runs it under the ValuationAnalysis key.
            var comStockP = JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt<FSharpList<string>>("ComparisonStocks", comparisonStocksParser), new ComparisonStocksPassthrough());
            // Contents parser: reads the Total block with id "Total", then ValuationTargetSection
            // starts the chain through the ValuationAnalysis, AnalystConsensus and RetailConsensus
            // blocks that ends in MergedKvBuilder.
            var valuationAnalysisP = JsonParseUtil.jparser.Bind(WithDefault(JsonParseUtil.parseAt<IEnumerable<Tuple<string, string>>>("Total", TargetPriceParser(secT, "Total")),
                                                                    SeqModule.Empty<Tuple<string, string>>()),
                                                                    new ValuationTargetSection(secT, comStockP));
            // Header parser: reads CompanyName as text. StockHeaderBinder runs it under the
            // StockHeader key.
            var headerParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("CompanyName", new CompanyNameText()), new CompanyNamePassthrough());
            // The Contents fallback is an empty KVOwner with an empty stock list.
            // StockHeaderBinder then reads the header in either case.
            var resultP = JsonParseUtil.jparser.Bind(WithDefault(JsonParseUtil.parseAt<Tuple<KVOwner, FSharpList<string>>>("Contents", valuationAnalysisP),
                                                                        new Tuple<KVOwner, FSharpList<string>>(new KVOwner(), FSharpList<string>.Empty)),
                                                                        new StockHeaderBinder<TNo>(no, headerParser));
            // The ResultList fallback carries "" as the header and the caller's no. Stars is read
            // after ResultList, at the outer level.
            return JsonParseUtil.jparser.Bind(WithDefault(JsonParseUtil.parseAt<Tuple<KVOwner, FSharpList<string>, string, TNo>>("ResultList", resultP),
                                                    new Tuple<KVOwner, FSharpList<string>, string, TNo>(new KVOwner(), FSharpList<string>.Empty, "", no)), new StarsBinder<TNo>());
        }

        /// <summary>
        /// Like the properties around it, this forwards to a StockPriceAnalysisParsers member on
        /// every read and stores nothing itself.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<KVOwner> analystRatingTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.ResultListParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<KVOwner> PriceTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.BuyParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<KVOwner> ConsensusTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.AnalystRatingTableParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<KVOwner> RatingDistributionParser
        {
            get
            {
                return StockPriceAnalysisParsers.AnalystConsensusParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<KVOwner> PeerTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.ContentsParser;
            }
        }

        /// <summary>
        /// SeqModule.Map is lazy, so only the first token is converted, by TokenToStringMapper.
        /// SeqModule.Head throws ArgumentException on an empty sequence, so seq needs at least one
        /// token.
        /// </summary>
        internal static string FirstStringValue(IEnumerable<JToken> seq)
        {
            return SeqModule.Head(SeqModule.Map(new TokenToStringMapper(), seq));
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<FSharpList<string>> comStocksParser
        {
            get
            {
                return StockPriceAnalysisParsers.ResultSymbolsParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<FSharpList<string>> StockListParser
        {
            get
            {
                return StockPriceAnalysisParsers.ComparisonStocksParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<FSharpList<string>> SectorStocksParser
        {
            get
            {
                return StockPriceAnalysisParsers.ValuationAnalysisParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<FSharpList<string>> IndexStocksParser
        {
            get
            {
                return StockPriceAnalysisParsers.ContentSymbolsParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> valuationRatingTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.ResultListTableParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> ValuationTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.CloseValueParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> ForecastTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.ValuationRatingTableParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> TargetTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.ValuationAnalysisTableParser;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> SummaryTableParser
        {
            get
            {
                return StockPriceAnalysisParsers.ContentsTableParser;
            }
        }

        /// <summary>
        /// Converts every token with ToObject&lt;string&gt; into an array before indexing, so all
        /// tokens must convert even though only one is returned. For tokens ["a","b","c"], index 1
        /// gives "b", and index 3 or more throws IndexOutOfRangeException.
        /// </summary>
        internal static string StringAt(int index, IEnumerable<JToken> tokens)
        {
            return ArrayModule.OfSeq(SeqModule.Map(new StringTokenReader(), tokens))[index];
        }
    }
}
