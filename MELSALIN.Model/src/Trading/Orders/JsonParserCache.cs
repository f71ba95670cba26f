/*
 * Holds static instances shared by every caller: a parser builder, a JToken parser built from an
 * IdentityParser, and a mutable integer counter.
 */
using Newtonsoft.Json.Linq;
using MELSALIN.Model;

namespace Trading.Orders
{
    internal static class JsonParserCache
    {
        internal static readonly JsonParseUtil.JsonParserBuilder ParserBuilder = new JsonParseUtil.JsonParserBuilder();
        internal static readonly JsonParseUtil.JsonParser<JToken> TokenParser = JsonParseUtil.JsonParser<JToken>.NewJsonParser(new JsonParseUtil.IdentityParser());
        internal static int ParserRefCount;
    }
}
