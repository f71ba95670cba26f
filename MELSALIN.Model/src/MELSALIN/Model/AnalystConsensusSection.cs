/*
 * Fourth link of the Contents parser that stockAnaParser builds. It receives the rows read from
 * the ValuationAnalysis block and reads the AnalystConsensus block with TargetPriceParser under id
 * "A". It then hands every row set gathered so far to RetailConsensusSection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class AnalystConsensusSection : FSharpFunc<IEnumerable<Tuple<string, string>>, JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>>>
        {
            public BaseDef.SecT secT;

            /// <summary>
            /// The ComparisonStocks parser from stockAnaParser. It is only carried forward here and
            /// is run later by ValuationAnalysisSection.
            /// </summary>
            public JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> totalRows;

            [DebuggerNonUserCode]
            internal AnalystConsensusSection(BaseDef.SecT secT, JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser, IEnumerable<Tuple<string, string>> totalRows)
            {
                this.secT = secT;
                this.valuationAnalysisParser = valuationAnalysisParser;
                this.totalRows = totalRows;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>> Invoke(IEnumerable<Tuple<string, string>> valuationRows)
            {
                // When WithDefault takes the empty fallback, the analyst rows are empty and the
                // merged table simply has no A_ keys; the later links still run with what they
                // were given.
                return jparser.Bind(WithDefault(parseAt<IEnumerable<Tuple<string, string>>>("AnalystConsensus", TargetPriceParser(secT, "A")), SeqModule.Empty<Tuple<string, string>>()),
                    new RetailConsensusSection(secT, valuationAnalysisParser, totalRows, valuationRows));
            }
        }
    }
}
