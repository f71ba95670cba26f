/*
 * Fifth link of the Contents parser. Carrying the Total and ValuationAnalysis rows, it receives
 * the AnalystConsensus rows and reads the RetailConsensus block with TargetPriceParser under id
 * "R". It then passes the three earlier row sets to ValuationAnalysisSection, whose Invoke
 * receives the retail rows.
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
        internal sealed class RetailConsensusSection : FSharpFunc<IEnumerable<Tuple<string, string>>, JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>>>
        {
            public BaseDef.SecT secT;

            /// <summary>
            /// The ComparisonStocks parser built in stockAnaParser, not yet run at this point and
            /// forwarded unchanged.
            /// </summary>
            public JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> totalRows;

            /// <summary>
            /// Rows read from the ValuationAnalysis block by ValuationTargetSection, with keys
            /// prefixed "T_".
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> valuationRows;

            [DebuggerNonUserCode]
            internal RetailConsensusSection(BaseDef.SecT secT, JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser, IEnumerable<Tuple<string, string>> totalRows, IEnumerable<Tuple<string, string>> valuationRows)
            {
                this.secT = secT;
                this.valuationAnalysisParser = valuationAnalysisParser;
                this.totalRows = totalRows;
                this.valuationRows = valuationRows;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>> Invoke(IEnumerable<Tuple<string, string>> analystRows)
            {
                // When WithDefault takes the empty fallback, the merged table simply lacks R_
                // keys, and the chain still reaches MergedKvBuilder.
                return jparser.Bind(WithDefault(parseAt<IEnumerable<Tuple<string, string>>>("RetailConsensus", TargetPriceParser(secT, "R")), SeqModule.Empty<Tuple<string, string>>()), 
                    new ValuationAnalysisSection(valuationAnalysisParser, totalRows, valuationRows, analystRows));
            }
        }
    }
}
