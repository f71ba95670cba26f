/*
 * Final step of the valuation-table chain. Once the PeerImportance tokens arrive, it labels all
 * ten token columns with their JSON key names and builds four KVOwner rows from them, one per
 * metric, returned as a four-tuple. ValuationRow, also defined here, builds each row by taking the
 * same position from every column. The table is therefore read column-wise from the JSON and laid
 * out row-wise here, and every column must hold at least four entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class PeerTableBuilder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            /// <summary>
            /// Nine columns gathered by the earlier links, in reading order from CloseValue to
            /// PeerComparison.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> closeValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalRating;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalAverage;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalImportance;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerRating;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerAverage;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerAdjusted;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerCorrelation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerComparison;

            [DebuggerNonUserCode]
            internal PeerTableBuilder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating, IEnumerable<JToken> historicalAverage, IEnumerable<JToken> historicalImportance, IEnumerable<JToken> peerRating, IEnumerable<JToken> peerAverage, IEnumerable<JToken> peerAdjusted, IEnumerable<JToken> peerCorrelation, IEnumerable<JToken> peerComparison)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
                this.historicalAverage = historicalAverage;
                this.historicalImportance = historicalImportance;
                this.peerRating = peerRating;
                this.peerAverage = peerAverage;
                this.peerAdjusted = peerAdjusted;
                this.peerCorrelation = peerCorrelation;
                this.peerComparison = peerComparison;
            }

            /// <summary>
            /// peerImportance is the tenth column, read by PeerImportanceBinder.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> peerImportance)
            {
                // The labels match the JSON keys each column was read from. The list order fixes
                // the order of the cells inside every row, with CloseValue first and
                // PeerImportance last.
                var kVs = FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("CloseValue", closeValue),
                                    FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("HistoricalRating", historicalRating),
                                        FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("HistoricalAverage", historicalAverage),
                                            FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("HistoricalImportance", historicalImportance),
                                                FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("PeerRating", peerRating),
                                                    FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("PeerAverage", peerAverage),
                                                        FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("PeerAdjusted", peerAdjusted),
                                                            FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("PeerCorrelation", peerCorrelation),
                                                                FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("PeerComparison", peerComparison),
                                                                    FSharpList<Tuple<string, IEnumerable<JToken>>>.Cons(new Tuple<string, IEnumerable<JToken>>("PeerImportance", peerImportance), FSharpList<Tuple<string, IEnumerable<JToken>>>.Empty))))))))));
                // Row i takes entry i of every column. Entry 0 of each column feeds this row,
                // entry 1 the next, and entry 3 the last.
                var ret11 = ValuationRow(0, "売上(PSR)", "倍", kVs);
                var ret12 = ValuationRow(1, "利益(PER)", "倍", kVs);
                var ret13 = ValuationRow(2, "純利益(PBR)", "倍", kVs);
                // The fourth row uses the percent unit, while the first three rows share the other
                // unit string.
                var finalRes = ValuationRow(3, "株主還元(配当利回り)", "％", kVs);
                // Item1 to Item4 follow positions 0 to 3, so callers that unpack the tuple depend
                // on this order.
                return jparser.Return(new Tuple<KVOwner, KVOwner, KVOwner, KVOwner>(ret11, ret12, ret13, finalRes));
            }
        }

        /// <summary>
        /// One metric row of the valuation table: its label and unit, and entry i of each column
        /// under the column's name.
        /// </summary>
        internal static KVOwner ValuationRow(int i, string name, string unit, FSharpList<Tuple<string, IEnumerable<JToken>>> kVs)
        {
            // SeqModule.Item walks each column up to position i, so a column with fewer than i + 1
            // tokens makes it throw; with i = 3, every column needs at least four tokens.
            // ListModule.Map builds the whole list at once, so that failure surfaces here rather
            // than later.
            FSharpList<Tuple<string, string>> cells = ListModule.Map<Tuple<string, IEnumerable<JToken>>, Tuple<string, string>>(
                FSharpFunc<Tuple<string, IEnumerable<JToken>>, Tuple<string, string>>.FromConverter(kv => new Tuple<string, string>(kv.Item1, ModelCommonUtil.JTokenText(SeqModule.Item<JToken>(i, kv.Item2)))), kVs);
            KVOwner row = new KVOwner();
            // Name and Unit come before the cells, so each row holds twelve pairs: Name, Unit, and
            // one pair per column, such as ("CloseValue", text of CloseValue entry i).
            row.SetKV(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Name", name), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Unit", unit), cells)));
            return row;
        }
    }
}
