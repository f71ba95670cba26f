/*
 * Builds JSON parsers that read a symbol's detail object into a sequence of named string pairs.
 * The parse is a chain of binds. Each parser class reads the field it is named after, and its
 * Invoke argument is the value read by the step before. EzTradableValueParser receives the
 * description, HaitouRimawariParser the EzTradableValue, and so on, until SymbolDetailBuilder gets
 * the SuddenRiseFlag and returns all five values. Earlier values travel forward as constructor
 * arguments, so each step captures one more string than the last. Converter classes turn raw
 * JTokens into strings, and ParseFirstOrEmpty reduces an array of parsed results to its first
 * element.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using App.OrderFlow;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using MELSALIN.Model;

namespace ElnoRex.FS
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SimpleSymbolDetailUtil
    {
        /// <summary>
        /// Exposes SymbolDetailParsers.ResultListParser; every read returns whatever that property
        /// currently returns.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> ciParser
        {
            get { return SymbolDetailParsers.ResultListParser; }
        }

        /// <summary>
        /// Exposes SymbolDetailParsers.DescriptionParser under this module's name.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> SymbolDetailParser
        {
            get { return SymbolDetailParsers.DescriptionParser; }
        }

        /// <summary>
        /// Turns one JToken into text in three cases: null gives an empty string, a formattable
        /// token such as a JValue is written with the invariant culture, and anything else falls
        /// back to ToString. The four converters below follow the same three cases.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringConverter() { }

            public override string Invoke(JToken value)
            {
                object obj = (object)value;

                // The null check comes first, so a missing token yields "" instead of a
                // NullReferenceException on the calls below.
                if (obj == null) return "";

                // The invariant culture keeps numbers independent of the machine locale: a value
                // of 1.5 stays "1.5" rather than becoming "1,5".
                if (obj is IFormattable) return ((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture);
                object other = obj;

                // Tokens that are not formattable, such as JObject or JArray, reach this line and
                // come out as their JSON text.
                return other.ToString();
            }
        }

        /// <summary>
        /// Used only for the EzTradableValue field, with the same null, formattable and fallback
        /// cases as JTokenStringConverter.
        /// </summary>
        [Serializable]
        internal sealed class EzTradableValueConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal EzTradableValueConverter() { }

            public override string Invoke(JToken value)
            {
                object obj = (object)value;

                if (obj == null) return "";

                if (obj is IFormattable) return ((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture);
                object other = obj;

                return other.ToString();
            }
        }

        /// <summary>
        /// Used only for the HaitouRimawari field, with the same three conversion cases.
        /// </summary>
        [Serializable]
        internal sealed class HaitouRimawariConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal HaitouRimawariConverter() { }

            public override string Invoke(JToken value)
            {
                object obj = (object)value;

                if (obj == null) return "";

                if (obj is IFormattable) return ((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture);
                object other = obj;

                return other.ToString();
            }
        }

        /// <summary>
        /// Used only for the Color field, with the same three conversion cases.
        /// </summary>
        [Serializable]
        internal sealed class ColorConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ColorConverter() { }

            public override string Invoke(JToken value)
            {
                object obj = (object)value;

                if (obj == null) return "";

                if (obj is IFormattable) return ((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture);
                object other = obj;

                return other.ToString();
            }
        }

        /// <summary>
        /// Used only for the SuddenRiseFlag field, with the same three conversion cases.
        /// </summary>
        [Serializable]
        internal sealed class SuddenRiseFlagConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SuddenRiseFlagConverter() { }

            public override string Invoke(JToken value)
            {
                object obj = (object)value;

                if (obj == null) return "";

                if (obj is IFormattable) return ((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture);
                object other = obj;

                return other.ToString();
            }
        }

        /// <summary>
        /// Last link of the chain. It holds the four values read earlier and receives the
        /// SuddenRiseFlag as its argument.
        /// </summary>
        [Serializable]
        internal sealed class SymbolDetailBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string description;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string ezTradableValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string haitouRimawari;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string color;

            [DebuggerNonUserCode]
            internal SymbolDetailBuilder(string description, string ezTradableValue, string haitouRimawari, string color)
            {
                this.description = description;
                this.ezTradableValue = ezTradableValue;
                this.haitouRimawari = haitouRimawari;
                this.color = color;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string suddenRiseFlag)
            {
                // Return wraps the finished array as a parser result without reading more JSON,
                // and the pair order is fixed. For example, description "A", ezTradableValue "1",
                // haitouRimawari "2.5", color "red" and flag "0" give Description=A,
                // EzTradableValue=1, HaitouRimawari=2.5, Color=red, SuddenRiseFlag=0.
                return JsonParseUtil.jparser.Return<IEnumerable<Tuple<string, string>>>((new[]
                {
                new Tuple<string, string>("Description", description),
                new Tuple<string, string>("EzTradableValue", ezTradableValue),
                new Tuple<string, string>("HaitouRimawari", haitouRimawari),
                new Tuple<string, string>("Color", color),
                new Tuple<string, string>("SuddenRiseFlag", suddenRiseFlag)
            }));
            }
        }

        /// <summary>
        /// Fourth link: runs once Color has been read, and keeps the three values read before it.
        /// </summary>
        [Serializable]
        internal sealed class SuddenRiseFlagParser : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string description;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string ezTradableValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string haitouRimawari;

            [DebuggerNonUserCode]
            internal SuddenRiseFlagParser(string description, string ezTradableValue, string haitouRimawari)
            {
                this.description = description;
                this.ezTradableValue = ezTradableValue;
                this.haitouRimawari = haitouRimawari;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string color)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                // Reads the SuddenRiseFlag field through its own converter.
                JsonParseUtil.JsonParser<string> fieldParser = JsonParseUtil.atAs<string>("SuddenRiseFlag", new SuddenRiseFlagConverter());

                // The field parser and an empty string are passed to op_LessBarGreater. The
                // resulting string parser is bound to a SymbolDetailBuilder that also carries the
                // color just received.
                return builder.Bind<string, IEnumerable<Tuple<string, string>>>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), fieldParser, ""), (FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>)new SymbolDetailBuilder(description, ezTradableValue, haitouRimawari, color));
            }
        }

        /// <summary>
        /// Third link: reads Color and carries description and ezTradableValue forward.
        /// </summary>
        [Serializable]
        internal sealed class ColorParser : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string description;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string ezTradableValue;

            [DebuggerNonUserCode]
            internal ColorParser(string description, string ezTradableValue)
            {
                this.description = description;
                this.ezTradableValue = ezTradableValue;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string haitouRimawari)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> fieldParser = JsonParseUtil.atAs<string>("Color", new ColorConverter());

                // The HaitouRimawari value received as the argument is handed to
                // SuddenRiseFlagParser along with the two captured values.
                return builder.Bind<string, IEnumerable<Tuple<string, string>>>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), fieldParser, ""), (FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>)new SuddenRiseFlagParser(description, ezTradableValue, haitouRimawari));
            }
        }

        /// <summary>
        /// Second link: reads HaitouRimawari and keeps only the description.
        /// </summary>
        [Serializable]
        internal sealed class HaitouRimawariParser : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string description;

            [DebuggerNonUserCode]
            internal HaitouRimawariParser(string description)
            {
                this.description = description;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string ezTradableValue)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> fieldParser = JsonParseUtil.atAs<string>("HaitouRimawari", new HaitouRimawariConverter());

                return builder.Bind<string, IEnumerable<Tuple<string, string>>>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), fieldParser, ""), (FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>)new ColorParser(description, ezTradableValue));
            }
        }

        /// <summary>
        /// First link of this chain: it takes the description and reads EzTradableValue. It
        /// captures nothing, so one instance can serve any number of parses.
        /// </summary>
        [Serializable]
        internal sealed class EzTradableValueParser : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerNonUserCode]
            internal EzTradableValueParser() { }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string description)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> fieldParser = JsonParseUtil.atAs<string>("EzTradableValue", new EzTradableValueConverter());

                // Each link builds its successor inside Invoke, so a new link object is created
                // every time a value is read.
                return builder.Bind<string, IEnumerable<Tuple<string, string>>>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), fieldParser, ""), (FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>)new HaitouRimawariParser(description));
            }
        }

        /// <summary>
        /// Collapses an array of parsed pair sequences to one. The first element wins, so three
        /// results give results[0] and the other two are dropped.
        /// </summary>
        [Serializable]
        internal sealed class ParseFirstOrEmpty : FSharpFunc<IEnumerable<Tuple<string, string>>[], JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerNonUserCode]
            internal ParseFirstOrEmpty() { }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(IEnumerable<Tuple<string, string>>[] results)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                IEnumerable<Tuple<string, string>> result;

                // An empty array gives an empty sequence rather than an index-out-of-range error.
                if (results.Length == 0)
                {
                    result = SeqModule.Empty<Tuple<string, string>>();
                }
                else
                {
                    result = results[0];
                }

                // Return wraps the chosen sequence as a parser result without consuming any input.
                return builder.Return<IEnumerable<Tuple<string, string>>>(result);
            }
        }
    }
}
