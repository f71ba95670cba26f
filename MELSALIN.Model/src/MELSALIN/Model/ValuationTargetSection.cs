/*
 * Second step of the Contents parser, after the Total read. Given the Total rows, it reads the
 * ValuationAnalysis block with TargetPriceParser under id "T", falling back to no rows, and starts
 * AnalystConsensusSection with what it has.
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
        internal sealed class ValuationTargetSection : FSharpFunc<IEnumerable<Tuple<string, string>>, JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>>>
        {
            public BaseDef.SecT secT;

            /// <summary>
            /// ComparisonStocks parser from stockAnaParser, forwarded unchanged until
            /// ValuationAnalysisSection runs it.
            /// </summary>
            public JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser;

            [DebuggerNonUserCode]
            internal ValuationTargetSection(BaseDef.SecT secT, JsonParseUtil.JsonParser<FSharpList<string>> valuationAnalysisParser)
            {
                this.secT = secT;
                this.valuationAnalysisParser = valuationAnalysisParser;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>> Invoke(IEnumerable<Tuple<string, string>> totalRows)
            {
                // The rows from this block get keys such as T_TargetPrice and T_Rating.
                return jparser.Bind(WithDefault(parseAt<IEnumerable<Tuple<string, string>>>("ValuationAnalysis", TargetPriceParser(secT, "T")), SeqModule.Empty<Tuple<string, string>>()),
                    new AnalystConsensusSection(secT, valuationAnalysisParser, totalRows));
            }
        }
    }
}
