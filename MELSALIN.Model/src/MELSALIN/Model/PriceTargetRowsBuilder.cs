/*
 * Last step of TargetPriceParser. Once the ChangeRate text arrives, it returns the four values
 * read for one block as key and value pairs whose keys carry the block's id as a prefix, followed
 * by the security type as a number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;
    using static Operators;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class PriceTargetRowsBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseDef.SecT secT;

            /// <summary>
            /// Prefix for every key except SecT. The callers shown pass "Total", "T", "A" and "R".
            /// </summary>
            public string id;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string targetPrice;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string rating;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string change;

            [DebuggerNonUserCode]
            internal PriceTargetRowsBuilder(BaseDef.SecT secT, string id, string targetPrice, string rating, string change)
            {
                this.secT = secT;
                this.id = id;
                this.targetPrice = targetPrice;
                this.rating = rating;
                this.change = change;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string changeRate)
            {
                // With id "A", the keys are A_TargetPrice, A_Rating, A_Change, A_ChangeRate and
                // SecT, in that order. If secT's integer value were 2, the last pair would be
                // ("SecT", "2"). SecT has no prefix, so every block produces that same key.
                var t = CreateSequence(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(id + "_TargetPrice", targetPrice),
                                        FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(id + "_Rating", rating),
                                            FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(id + "_Change", change),
                                                FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(id + "_ChangeRate", changeRate),
                                                    FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("SecT", ((int)secT).ToString()), FSharpList<Tuple<string, string>>.Empty))))));
                return jparser.Return(t);
            }
        }
    }
}
