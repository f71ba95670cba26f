/*
 * Ends the ComparisonStocks parser in stockAnaParser by returning the list from
 * comparisonStocksParser unchanged. ValuationAnalysisSection later runs that parser, and
 * MergedKvBuilder pairs the resulting list with the merged table.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class ComparisonStocksPassthrough : FSharpFunc<FSharpList<string>, JsonParseUtil.JsonParser<FSharpList<string>>>
        {
            [DebuggerNonUserCode]
            internal ComparisonStocksPassthrough()
            {
            }

            public override JsonParseUtil.JsonParser<FSharpList<string>> Invoke(FSharpList<string> comparisonStocks)
            {
                return jparser.Return(comparisonStocks);
            }
        }
    }
}
