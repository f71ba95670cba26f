using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

// Steps of QuarterlyParseUtil's chains that its files hand on to.
namespace MELSALIN.Model
{
    public static partial class QuarterlyParseUtil
    {
        /// <summary>
        /// A monthly stock-price row after NotEndPeriod: reads ExrightsMark, PeriodStart,
        /// PeriodEnd, MaxFlg and MaxPrice in turn (the yearly row's order), then MinFlagRecordStep
        /// reads the rest. The two marks and PeriodStart make the Period column, MaxPrice the Max
        /// column; PeriodEnd and MaxFlg are read and dropped.
        /// </summary>
        [Serializable]
        internal sealed class ExrightsMarkStep : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            static readonly string[] keys = { "NotEndPeriod", "ExrightsMark", "PeriodStart", "PeriodEnd", "MaxFlg", "MaxPrice" };
            public string[] read;

            internal ExrightsMarkStep() : this(new string[0]) { }

            internal ExrightsMarkStep(string[] read) { this.read = read; }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string v)
            {
                string[] got = ArrayModule.Append(this.read, new[] { v });
                if (got.Length == keys.Length)
                    return new MinFlagRecordStep(got[0], got[1], got[2]).Invoke(got[5]);
                FSharpFunc<JToken, string> conv = got.Length == 1 ? (FSharpFunc<JToken, string>)new ExrightsMarkConverter() : new JTokenScalarToString();
                return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>(keys[got.Length], conv), new ExrightsMarkStep(got));
            }
        }

        /// <summary>
        /// A dividend row after DividendPeriod: reads the estimate mark ("EstMark", "" when
        /// absent) and the dividend per share ("Dps"); the mark follows the period in the Period
        /// column, as the business-result rows show theirs.
        /// </summary>
        [Serializable]
        internal sealed class EstMarkBinder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string period)
            {
                JsonParseUtil.JsonParser<string> mark = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(
                    JsonParseUtil.op_LessBarGreater<string>(), JsonParseUtil.atAs<string>("EstMark", new JTokenScalarToString()), "");
                return JsonParseUtil.jparser.Bind<string, KVOwner>(mark, FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>.FromConverter(m =>
                    JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("Dps", new JTokenScalarToString()), FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>.FromConverter(dps =>
                        JsonParseUtil.jparser.Return<KVOwner>(DividendRow(period + m, dps))))));
            }
        }

        /// <summary>A dividend row of the other set: the period and its "DpsSmall" value.</summary>
        [Serializable]
        internal sealed class DividendRevenueSmallParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string period)
                => JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("DpsSmall", new JTokenScalarToString()), FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>.FromConverter(dps =>
                    JsonParseUtil.jparser.Return<KVOwner>(DividendRow(period, dps))));
        }

        static KVOwner DividendRow(string period, string dps)
        {
            KVOwner row = new KVOwner();
            row.SetKV(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Period", period), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Dps", dps), FSharpList<Tuple<string, string>>.Empty)));
            return row;
        }
    }
}
