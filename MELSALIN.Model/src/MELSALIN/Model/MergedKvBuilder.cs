/*
 * Last link of the Contents parser. It receives the ComparisonStocks list, combines the four row
 * sets gathered by earlier links into one KVOwner, and returns that table together with the list.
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
        internal sealed class MergedKvBuilder : FSharpFunc<FSharpList<string>, JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> totalRows;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> valuationRows;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> analystRows;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<Tuple<string, string>> retailRows;

            [DebuggerNonUserCode]
            internal MergedKvBuilder(IEnumerable<Tuple<string, string>> totalRows, IEnumerable<Tuple<string, string>> valuationRows, IEnumerable<Tuple<string, string>> analystRows, IEnumerable<Tuple<string, string>> retailRows)
            {
                this.totalRows = totalRows;
                this.valuationRows = valuationRows;
                this.analystRows = analystRows;
                this.retailRows = retailRows;
            }

            /// <summary>
            /// comparisonStocks is the empty list when the ValuationAnalysis read took its
            /// WithDefault fallback.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>>> Invoke(FSharpList<string> comparisonStocks)
            {
                KVOwner binderStateVariable;
                // The order is Total, then RetailConsensus, then ValuationAnalysis, then
                // AnalystConsensus, which differs from the reading order. The result is Total_
                // rows, then R_ rows, then T_ rows, then A_ rows. Each non-empty set also brings
                // its own "SecT" pair, so that key can appear up to four times; SetKV decides how
                // repeated keys are stored.
                var t = SeqModule.Append(totalRows, SeqModule.Append(retailRows, SeqModule.Append(valuationRows, analystRows)));
                var kV = new KVOwner();
                kV.SetKV(t);
                binderStateVariable = kV;
                return jparser.Return(new Tuple<KVOwner, FSharpList<string>>(binderStateVariable, comparisonStocks));
            }
        }
    }
}
