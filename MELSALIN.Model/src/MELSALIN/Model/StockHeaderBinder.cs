/*
 * Receives the (table, comparison stocks) pair from the Contents parser and reads StockHeader with
 * the header parser, defaulting to "". ResultEntryBuilder then combines the pair, the header text
 * and the caller's number into one tuple.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static MELSALIN.Model.JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class StockHeaderBinder<TNo> : FSharpFunc<Tuple<KVOwner, FSharpList<string>>, JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>, string, TNo>>>
        {
            public TNo no;
            /// <summary>
            /// The CompanyName parser built in stockAnaParser, run here under the StockHeader key.
            /// </summary>
            public JsonParseUtil.JsonParser<string> headerParser;

            [DebuggerNonUserCode]
            internal StockHeaderBinder(TNo no, JsonParseUtil.JsonParser<string> headerParser)
            {
                this.no = no;
                this.headerParser = headerParser;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>, string, TNo>> Invoke(Tuple<KVOwner, FSharpList<string>> contents)
            {
                var finalRes = jparser.Bind(WithDefault(parseAt<string>("StockHeader", headerParser), ""), new ResultEntryBuilder<TNo>(no, contents));
                return finalRes;
            }
        }
    }
}
