using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

// Steps of QuarterlyParseUtil's chains that its files hand on to but do not hold, written from
// the steps around them.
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
    }
}
