/*
 * Supplies the ready-made F# function objects that the theme item parsers use. The
 * JTokenInvariantString classes turn a field's token into a string through ToInvariantString. The
 * Bind classes each take the first value already read and chain reads of the remaining fields with
 * jparser.Bind, ending in jparser.Return with the built object. Each nested step sees every
 * earlier value, which is how the constructor arguments are collected.
 */
using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

// The closures ThemeParsers builds its item parsers from (the first field read, then the step that
// reads the rest).
namespace MELSALIN.Model
{
    public static partial class ThemeParseUtil
    {
        /// <summary>
        /// Base converter: Invoke passes the token to ToInvariantString. B and C below inherit this
        /// behaviour and add nothing.
        /// </summary>
        [Serializable]
        internal class JTokenInvariantStringA : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value) => ToInvariantString(value);
        }

        [Serializable]
        internal sealed class JTokenInvariantStringB : JTokenInvariantStringA { }

        [Serializable]
        internal sealed class JTokenInvariantStringC : JTokenInvariantStringA { }

        /// <summary>After the symbol: its RelateDegree, then its SecurityType.</summary>
        [Serializable]
        internal sealed class BindSymbolRelateDegree : FSharpFunc<string, JsonParseUtil.JsonParser<ThemeSymbolObj>>
        {
            /// <summary>
            /// Reads RelateDegree as an invariant string, then SecurityType with Newtonsoft's
            /// explicit int conversion. Only then does it build ThemeSymbolObj from the symbol
            /// passed in and these two values.
            /// </summary>
            public override JsonParseUtil.JsonParser<ThemeSymbolObj> Invoke(string symbol)
                => JsonParseUtil.jparser.Bind<string, ThemeSymbolObj>(JsonParseUtil.atAs<string>("RelateDegree", new JTokenInvariantStringA()), FSharpFunc<string, JsonParseUtil.JsonParser<ThemeSymbolObj>>.FromConverter(relateDegree =>
                    JsonParseUtil.jparser.Bind<int, ThemeSymbolObj>(JsonParseUtil.atAs<int>("SecurityType", FSharpFunc<JToken, int>.FromConverter(v => (int)v)), FSharpFunc<int, JsonParseUtil.JsonParser<ThemeSymbolObj>>.FromConverter(secT =>
                        JsonParseUtil.jparser.Return<ThemeSymbolObj>(new ThemeSymbolObj(symbol, relateDegree, secT))))));
        }

        /// <summary>After the image size: its Url.</summary>
        [Serializable]
        internal sealed class BindImageUrl : FSharpFunc<string, JsonParseUtil.JsonParser<ThemeImageObj>>
        {
            /// <summary>
            /// The size passed in pairs with the Url read next, giving a ThemeImageObj.
            /// </summary>
            public override JsonParseUtil.JsonParser<ThemeImageObj> Invoke(string size)
                => JsonParseUtil.jparser.Bind<string, ThemeImageObj>(JsonParseUtil.atAs<string>("Url", new JTokenInvariantStringA()), FSharpFunc<string, JsonParseUtil.JsonParser<ThemeImageObj>>.FromConverter(url =>
                    JsonParseUtil.jparser.Return<ThemeImageObj>(new ThemeImageObj(size, url))));
        }

        /// <summary>After the related theme's ID: its Name.</summary>
        [Serializable]
        internal sealed class BindRelationName : FSharpFunc<string, JsonParseUtil.JsonParser<ThemeRelationObj>>
        {
            /// <summary>
            /// The ID passed in pairs with the Name read next, giving a ThemeRelationObj.
            /// </summary>
            public override JsonParseUtil.JsonParser<ThemeRelationObj> Invoke(string id)
                => JsonParseUtil.jparser.Bind<string, ThemeRelationObj>(JsonParseUtil.atAs<string>("Name", new JTokenInvariantStringA()), FSharpFunc<string, JsonParseUtil.JsonParser<ThemeRelationObj>>.FromConverter(name =>
                    JsonParseUtil.jparser.Return<ThemeRelationObj>(new ThemeRelationObj(id, name))));
        }
    }
}
