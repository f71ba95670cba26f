/*
 * Builds the three composed JSON parsers once, on first use of the class, and keeps them in
 * read-only fields that SerializeUtil's vInfoParser, tabInfoParser and serInfoParser return. Each
 * parser starts by reading one string key through a formatter and binds that string into the
 * continuation for the next step.
 */
namespace Trading.Orders
{
    using System;
    using System.Diagnostics;
    using Newtonsoft.Json.Linq;

    internal static class SerializeParsers
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string, JToken>> VInfoPairParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string, Tuple<string, JToken>[]>> TabInfoListParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SerializeUtil.SerInfo> SerInfoParserDef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitCounter;

        static SerializeParsers()
        {
            // Reads "VInfoKey" as a string, then continues with ParseVInfoPair, which reads
            // "Json".
            SerializeParsers.VInfoPairParser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<string, JToken>>(MELSALIN.Model.JsonParseUtil.atAs<string>("VInfoKey", new MELSALIN.Model.SerializeUtil.VInfoKeyFormatter()), new MELSALIN.Model.SerializeUtil.ParseVInfoPair());
            SerializeParsers.TabInfoListParser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<string, Tuple<string, JToken>[]>>(MELSALIN.Model.JsonParseUtil.atAs<string>("TabKey", new MELSALIN.Model.SerializeUtil.TabKeyFormatter()), new MELSALIN.Model.SerializeUtil.ParseVInfosByKey());
            // The tab and document parsers reach the view and tab parsers only inside their
            // continuations, which run while parsing, after all three fields are set.
            SerializeParsers.SerInfoParserDef = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SerializeUtil.SerInfo>(MELSALIN.Model.JsonParseUtil.atAs<string>("ActiveTab", new MELSALIN.Model.SerializeUtil.ActiveTabFormatter()), new MELSALIN.Model.SerializeUtil.ParseTabInfosForTab());
        }
    }
}
