/*
 * End of the rating-count chain. Once the Sell tokens arrive, it turns each of the five rating
 * columns into one string and stores them in a KVOwner keyed Buy, Outperform, Hold, Underperform
 * and Sell. That table is the chain's result.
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
    using static Operators;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class RatingDistributionBuilder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// Columns collected by OutperformBinder, HoldBinder, UnderperformBinder and
            /// SellBinder, in that reading order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> buy;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> outperform;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> hold;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> underperform;

            [DebuggerNonUserCode]
            internal RatingDistributionBuilder(IEnumerable<JToken> buy, IEnumerable<JToken> outperform, IEnumerable<JToken> hold, IEnumerable<JToken> underperform)
            {
                this.buy = buy;
                this.outperform = outperform;
                this.hold = hold;
                this.underperform = underperform;
            }

            /// <summary>
            /// sell is the Sell column read by SellBinder, or the empty fallback when WithDefault
            /// took it.
            /// </summary>
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(IEnumerable<JToken> sell)
            {
                // FirstStringValue keeps only the head of each sequence. For example, a Buy array
                // [12, 3] contributes "12", and the later entries are ignored.
                var kv = CreateSequence(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Buy", FirstStringValue(buy)),
                                            FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Outperform", FirstStringValue(outperform)),
                                                FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Hold", FirstStringValue(hold)),
                                                    FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Underperform", FirstStringValue(underperform)),
                                                        FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Sell", FirstStringValue(sell)), FSharpList<Tuple<string, string>>.Empty))))));
                // The pairs go into a new KVOwner through SetKV in the order listed, Buy first.
                var finalRes = new KVOwner();
                finalRes.SetKV(kv);
                return jparser.Return(finalRes);
            }
        }
    }
}
