/*
 * Sixth link of the Contents parser. With the Total, ValuationAnalysis and AnalystConsensus rows
 * held, it receives the RetailConsensus rows and runs the ComparisonStocks parser under the
 * ValuationAnalysis key. It then gives the resulting list and all four row sets to
 * MergedKvBuilder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static MELSALIN.Model.JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class ValuationAnalysisSection : FSharpFunc<IEnumerable<Tuple<string, string>>, JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>>>
        {
            /// <summary>
            /// The ComparisonStocks parser threaded from stockAnaParser through every earlier link.
            /// This is the link that runs it.
            /// </summary>
            public JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> totalRows;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> valuationRows;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> analystRows;

            [DebuggerNonUserCode]
            internal ValuationAnalysisSection(JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser, IEnumerable<Tuple<string, string>> totalRows, IEnumerable<Tuple<string, string>> valuationRows, IEnumerable<Tuple<string, string>> analystRows)
            {
                this.valuationAnalysisParser = valuationAnalysisParser;
                this.totalRows = totalRows;
                this.valuationRows = valuationRows;
                this.analystRows = analystRows;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>> Invoke(IEnumerable<Tuple<string, string>> retailRows)
            {
                // The ValuationAnalysis key is read a second time here, now for its
                // ComparisonStocks list rather than its price rows. The fallback is an empty list,
                // which MergedKvBuilder pairs with the merged table.
                var finalRes = jparser.Bind(WithDefault(parseAt<FSharpList<string>>("ValuationAnalysis", valuationAnalysisParser), FSharpList<string>.Empty),
                    new MergedKvBuilder(totalRows, valuationRows, analystRows, retailRows));
                return finalRes;
            }
        }
    }
}
