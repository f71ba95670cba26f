using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

// Members of JsonParseUtil that its files call (the rest of its partial closure classes).
namespace MELSALIN.Model
{
    public static partial class JsonParseUtil
    {
        /// <summary>
        /// Runs the parser on the token and unwraps the result (getParsingResult throws
        /// JsonParserException on a parse error).
        /// </summary>
        public static T parse<T>(JsonParseUtil.JsonParser<T> parser, JToken jt)
        {
            return JsonParseUtil.getParsingResult<T>(JsonParseUtil.runParser<T>(parser, jt));
        }

        /// <summary>
        /// A JSON null gives None without calling f; any other token gives Some of f's value.
        /// </summary>
        public static FSharpOption<T> nullOr<T>(FSharpFunc<JToken, T> f, JToken jt)
        {
            return jt.Type == JTokenType.Null ? null : FSharpOption<T>.Some(f.Invoke(jt));
        }

        /// <summary>
        /// Error for a required key that the object lacks, pointing at the object.
        /// </summary>
        public static JsonParseUtil.JsonParseResult<T> errNoVal<T>(string key, JObject jo)
        {
            return JsonParseUtil.JsonParseResult<T>.NewJParseError(string.Format("no value at key [{0}]", key), jo);
        }

        /// <summary>
        /// Runs the parser on each element of the array in order (see ParseArrayItems).
        /// </summary>
        public static JsonParseUtil.JsonParseResult<T[]> parseArray<T>(JsonParseUtil.JsonParser<T> parser, JArray jarr)
        {
            return JsonParseUtil.ParseArrayItems<T, JToken>(parser, jarr, FSharpList<T>.Empty, ListModule.OfSeq<JToken>(jarr));
        }

        internal sealed partial class ConstantParser<T>
        {
            /// <summary>Return: ignores the input and always succeeds with x.</summary>
            public override JsonParseUtil.JsonParseResult<T> Invoke(JToken jt)
            {
                return JsonParseUtil.JsonParseResult<T>.NewJParseSuccess(this.x, jt);
            }
        }

        internal sealed partial class MissingKeyHandler<T>
        {
            /// <summary>atAs: a required key that is missing is an error.</summary>
            public override JsonParseUtil.JsonParseResult<T> Invoke(string key, JObject jo)
            {
                return JsonParseUtil.errNoVal<T>(key, jo);
            }
        }

        internal sealed partial class MissingOptionalKeyHandler<T>
        {
            /// <summary>atAsOpt: a missing key is success with None.</summary>
            public override JsonParseUtil.JsonParseResult<FSharpOption<T>> Invoke(string key, JObject jo)
            {
                return JsonParseUtil.JsonParseResult<FSharpOption<T>>.NewJParseSuccess(null, jo);
            }
        }

        internal sealed partial class OrElseCombinator<T>
        {
            /// <summary>p &lt;|&gt; v: the parser, falling back to v on any error.</summary>
            public override JsonParseUtil.JsonParser<T> Invoke(JsonParseUtil.JsonParser<T> parser, T defaultValue)
            {
                return JsonParseUtil.parseOrDefault<T>(parser, defaultValue);
            }
        }

        internal sealed partial class PairBinder<T1, T2>
        {
            /// <summary>merge: after p1 gave first, runs p2 and pairs both values.</summary>
            public override JsonParseUtil.JsonParser<Tuple<T1, T2>> Invoke(T1 first)
            {
                return JsonParseUtil.jparser.Bind<T2, Tuple<T1, T2>>(this.p2, new JsonParseUtil.PairCompletion<T1, T2>(first));
            }
        }
    }
}
