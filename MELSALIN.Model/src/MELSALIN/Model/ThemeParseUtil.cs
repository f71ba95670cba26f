/*
 * Builds JSON parsers that turn a theme list response into F# lists of ThemeObj records. Small
 * parsers for symbols, images and relations each chain jparser.Bind steps, where every step reads
 * one named property and hands its value to the next step, ending in jparser.Return.
 * resultListParser nests the three array parsers inside a theme-level chain, and themeParser wraps
 * that chain with arrayAs under "ResultList". String fields pass through ToInvariantString so that
 * formattable values render with the invariant culture.
 */
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Globalization;
    using static MELSALIN.Model.JsonParseUtil;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ThemeParseUtil
    {
        /// <summary>
        /// Reads Security and RelateDegree as strings and SecurityType through an explicit
        /// JToken-to-int cast, then builds the record in the innermost step from all three bound
        /// values.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParser<ThemeSymbolObj> symbolParser { get; } =
            jparser.Bind<string, ThemeSymbolObj>(atAs<string>("Security", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeSymbolObj>>(security =>
                jparser.Bind<string, ThemeSymbolObj>(atAs<string>("RelateDegree", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeSymbolObj>>(relationDegree =>
                    jparser.Bind<int, ThemeSymbolObj>(atAs<int>("SecurityType", Fun<JToken, int>(value => (int) value)), Fun<int, JsonParser<ThemeSymbolObj>>(securityType =>
                        jparser.Return<ThemeSymbolObj>(new ThemeSymbolObj(security, relationDegree, securityType))))))));

        /// <summary>
        /// Pairs the image's Name with its Url. Both are read as strings through ToInvariantString.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParser<ThemeImageObj> imageParser { get; } =
            jparser.Bind<string, ThemeImageObj>(atAs<string>("Name", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeImageObj>>(attchName =>
                jparser.Bind<string, ThemeImageObj>(atAs<string>("Url", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeImageObj>>(picUrl =>
                    jparser.Return<ThemeImageObj>(new ThemeImageObj(attchName, picUrl))))));

        /// <summary>
        /// Reads DescribBegin and then Name for one related theme.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParser<ThemeRelationObj> relateThemeParser { get; } =
            jparser.Bind<string, ThemeRelationObj>(atAs<string>("DescribBegin", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeRelationObj>>(describBegin =>
                jparser.Bind<string, ThemeRelationObj>(atAs<string>("Name", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeRelationObj>>(relationName =>
                    jparser.Return<ThemeRelationObj>(new ThemeRelationObj(describBegin, relationName))))));

        /// <summary>
        /// Both ThemeRanking and ThemeIncreseRanking are read in every case, but only one reaches
        /// the record. A missing category (null option) or Popularity selects ThemeRanking, so
        /// Some(Popularity) uses ThemeRanking and any other category uses ThemeIncreseRanking. The
        /// constant true and isFalgVisible are passed as the last two constructor arguments.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static JsonParser<ThemeObj> resultListParser(FSharpOption<ThemeCategory> tCat, bool isFalgVisible)
        {
            // The ten binds run in a fixed sequence. The three arrays are converted to F# lists
            // with ArrayModule.ToList, which keeps element order.
            return jparser.Bind<string, ThemeObj>(atAs<string>("Key", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeObj>>(key =>
                jparser.Bind<string, ThemeObj>(atAs<string>("Name", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeObj>>(name =>
                jparser.Bind<string, ThemeObj>(atAs<string>("Description", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeObj>>(description =>
                jparser.Bind<ThemeSymbolObj[], ThemeObj>(parseAt<ThemeSymbolObj[]>("ThemeSymbols", arrayAs<ThemeSymbolObj>(symbolParser)), Fun<ThemeSymbolObj[], JsonParser<ThemeObj>>(symbols =>
                jparser.Bind<ThemeRelationObj[], ThemeObj>(parseAt<ThemeRelationObj[]>("ThemeRelations", arrayAs<ThemeRelationObj>(relateThemeParser)), Fun<ThemeRelationObj[], JsonParser<ThemeObj>>(relations =>
                jparser.Bind<ThemeImageObj[], ThemeObj>(parseAt<ThemeImageObj[]>("ThemeImages", arrayAs<ThemeImageObj>(imageParser)), Fun<ThemeImageObj[], JsonParser<ThemeObj>>(images =>
                jparser.Bind<string, ThemeObj>(atAs<string>("ChangedRatio", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeObj>>(changedRatio =>
                jparser.Bind<string, ThemeObj>(atAs<string>("ThemeRanking", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeObj>>(ranking =>
                jparser.Bind<string, ThemeObj>(atAs<string>("ThemeIncreseRanking", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeObj>>(increaseRanking =>
                jparser.Bind<string, ThemeObj>(atAs<string>("ThemeSymbolsCount", Fun<JToken, string>(ToInvariantString)), Fun<string, JsonParser<ThemeObj>>(symbolsCount =>
                    jparser.Return<ThemeObj>(new ThemeObj(key, name, description, changedRatio, ArrayModule.ToList<ThemeSymbolObj>(symbols), ArrayModule.ToList<ThemeRelationObj>(relations), ArrayModule.ToList<ThemeImageObj>(images), ((tCat == null) || (tCat.Value == ThemeCategory.Popularity)) ? ranking : increaseRanking, symbolsCount, true, isFalgVisible))))))))))))))))))))));
        }

        /// <summary>
        /// Each call builds a new element parser from the given category and flag, so parsers for
        /// different categories do not share state.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static JsonParser<FSharpList<ThemeObj>> themeParser(FSharpOption<ThemeCategory> tCat, bool isFalgVisible)
        {
            // Applies the element parser through arrayAs to the array found under ResultList.
            JsonParser<ThemeObj[]> resultList = parseAt<ThemeObj[]>("ResultList", arrayAs<ThemeObj>(resultListParser(tCat, isFalgVisible)));
            // Converts the parsed array to an F# list in the same order.
            return jparser.Bind<ThemeObj[], FSharpList<ThemeObj>>(resultList, Fun<ThemeObj[], JsonParser<FSharpList<ThemeObj>>>(themes => jparser.Return<FSharpList<ThemeObj>>(ArrayModule.ToList<ThemeObj>(themes))));
        }

        /// <summary>
        /// Adapts a C# lambda to FSharpFunc so that it can be passed to jparser.Bind, atAs and
        /// arrayAs.
        /// </summary>
        private static FSharpFunc<T, TResult> Fun<T, TResult>(Converter<T, TResult> converter)
        {
            return FSharpFunc<T, TResult>.FromConverter(converter);
        }

        private static string ToInvariantString(JToken value)
        {
            // Treats the token as a plain object so that the interface check below applies to the
            // runtime type.
            object obj2 = value;
            // A null token yields an empty string rather than an exception.
            if (obj2 != null)
            {
                // Value tokens such as numbers and dates implement IFormattable, so 1.5 stays
                // "1.5" under any current culture.
                IFormattable formattable = obj2 as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                // Tokens without IFormattable, such as objects and arrays, fall back to ToString,
                // which gives their JSON text.
                return obj2.ToString();
            }
            return "";
        }
    }
}
