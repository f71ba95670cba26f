/*
 * Turns a saved screen layout into JSON and back: an active tab name, a list of tabs that each
 * hold keyed view entries, and a list of popup groups that hold the same kind of entries.
 * serInfoToJ builds the JSON from string pairs through PairsToJRVal, TabInfoToJRVal and
 * VInfoToJRVal, then renders it with JsonRenderUtil. jToSerInfo reads text into a JToken and runs
 * serInfoParser to get a SerInfo. That parser is a chain of JsonParseUtil binds: each small
 * FSharpFunc class below reads one key and passes what it has gathered so far to the next step
 * through its constructor fields.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Trading.Orders;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SerializeUtil
    {
        /// <summary>
        /// Result of parsing: the active tab name, each tab's key with its (view key, view JSON
        /// token) pairs, and each popup's list of the same pairs. The fields are set in the
        /// constructor, and the properties only read them.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SerInfo : IEquatable<SerInfo>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string activeTab;

            /// <summary>
            /// Item1 is the tab key; Item2 is that tab's view entries as (VInfoKey, Json token)
            /// pairs, in JSON array order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Tuple<string, Tuple<string, JToken>[]>[] tabInfos;

            /// <summary>
            /// One inner array per popup, each holding (VInfoKey, Json token) pairs.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Tuple<string, JToken>[][] popupInfos;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string ActiveTab
            {
                get
                {
                    return this.activeTab;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Tuple<string, Tuple<string, JToken>[]>[] TabInfos
            {
                get
                {
                    return this.tabInfos;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public Tuple<string, JToken>[][] PopupInfos
            {
                get
                {
                    return this.popupInfos;
                }
            }

            /// <summary>
            /// The arrays are stored as references, not copied, so later changes to them show
            /// through this record and change its hash and equality.
            /// </summary>
            public SerInfo(string activeTab, Tuple<string, Tuple<string, JToken>[]>[] tabInfos, Tuple<string, JToken>[][] popupInfos)
            {
                this.activeTab = activeTab;
                this.tabInfos = tabInfos;
                this.popupInfos = popupInfos;
            }

            /// <summary>
            /// "%+A" prints the record with F# structured formatting, including field names, and
            /// descends into the nested tuples and arrays.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SerInfo, string>>(
                    new PrintfFormat<FSharpFunc<SerInfo, string>, Unit, string, string, SerInfo>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Folds the three field hashes in reverse field order, popupInfos first and activeTab
            /// last. Each step adds the constant, the field hash and (num &lt;&lt; 6) + (num
            /// &gt;&gt; 2) of the running value, so swapping two fields' contents changes the
            /// result.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                // On this first step num is 0, so the shift term is 0 and num becomes the constant
                // plus the hash of popupInfos. The next step mixes that value before adding the
                // hash of tabInfos.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<string, JToken>[][]>(comp, this.popupInfos) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<string, Tuple<string, JToken>[]>[]>(comp, this.tabInfos) + ((num << 6) + (num >> 2)));
                int num1 = -1640531527;
                string str = this.activeTab;
                // A null activeTab adds 0 in place of a string hash.
                return num1 + ((str == null ? 0 : str.GetHashCode()) + ((num << 6) + (num >> 2)));
            }

            /// <summary>
            /// Uses F#'s generic equality comparer, so arrays hash by their elements rather than by
            /// reference, which matches the structural Equals.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Makes the same checks as Equals(SerInfo), but the nested arrays compare through the
            /// supplied comparer. Any obj that is not a SerInfo, null included, gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    SerInfo serInfo = obj as SerInfo;
                    if (serInfo != null)
                    {
                        // The active tab is compared ordinally first, and a mismatch returns false
                        // before either array is walked.
                        if (string.Equals(this.activeTab, serInfo.activeTab))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Tuple<string, Tuple<string, JToken>[]>[]>(comp, this.tabInfos, serInfo.tabInfos))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Tuple<string, JToken>[][]>(comp, this.popupInfos, serInfo.popupInfos);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Two records are equal when the active tab strings match ordinally and both nested
            /// arrays match element by element; the JTokens inside are compared through their own
            /// Equals.
            /// </summary>
            public bool Equals(SerInfo obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (string.Equals(this.activeTab, obj.activeTab))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<string, Tuple<string, JToken>[]>[]>(this.tabInfos, obj.tabInfos))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<string, JToken>[][]>(this.popupInfos, obj.popupInfos);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// An object that is not a SerInfo, null included, compares unequal; otherwise this
            /// defers to Equals(SerInfo).
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                SerInfo serInfo = obj as SerInfo;
                if (serInfo != null)
                {
                    return this.Equals(serInfo);
                }
                return false;
            }
        }

        /// <summary>
        /// Turns the token read at "VInfoKey" into a string. A JValue goes through IFormattable
        /// with the invariant culture, so a number such as 1.5 gives "1.5" whatever the current
        /// culture. Other tokens use ToString, and a null token gives "".
        /// </summary>
        [Serializable]
        internal sealed class VInfoKeyFormatter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal VInfoKeyFormatter()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj;
                obj = value;
                if (obj != null)
                {
                    // JValue implements IFormattable, so plain values take this branch; objects
                    // and arrays fall through to ToString, which yields their JSON text.
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object obj1 = obj;
                    return obj1.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Passes the "Json" token through unchanged, so a view's saved JSON stays a JToken rather
        /// than being turned into a string.
        /// </summary>
        [Serializable]
        internal sealed class JTokenIdentity : FSharpFunc<JToken, JToken>
        {
            [DebuggerNonUserCode]
            internal JTokenIdentity()
            {
            }
            public override JToken Invoke(JToken x)
            {
                return x;
            }
        }

        /// <summary>
        /// Last step of the view-entry parser. It holds the key that was already read, pairs it
        /// with the "Json" token, and returns a parser that yields that pair without reading
        /// anything more.
        /// </summary>
        [Serializable]
        internal sealed class PairWithKey : FSharpFunc<JToken, JsonParseUtil.JsonParser<Tuple<string, JToken>>>
        {
            /// <summary>
            /// The VInfoKey string captured from the earlier bind step.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg1;
            [DebuggerNonUserCode]
            internal PairWithKey(string _arg1)
            {
                this._arg1 = _arg1;
            }
            public override JsonParseUtil.JsonParser<Tuple<string, JToken>> Invoke(JToken _arg2)
            {
                string _arg1 = this._arg1;
                return JsonParseUtil.jparser.Return<Tuple<string, JToken>>(new Tuple<string, JToken>(_arg1, _arg2));
            }
        }

        /// <summary>
        /// Continuation after "VInfoKey" has been read: it receives the key string and parses
        /// "Json", binding the result into PairWithKey.
        /// </summary>
        [Serializable]
        internal sealed class ParseVInfoPair : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, JToken>>>
        {
            [DebuggerNonUserCode]
            internal ParseVInfoPair()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<string, JToken>> Invoke(string _arg1)
            {
                // Bind hands the token from the "Json" step to PairWithKey, which adds the
                // captured key.
                return JsonParseUtil.jparser.Bind<JToken, Tuple<string, JToken>>(JsonParseUtil.atAs<JToken>("Json", new SerializeUtil.JTokenIdentity()), new SerializeUtil.PairWithKey(_arg1));
            }
        }

        /// <summary>
        /// Parser for one view entry {"VInfoKey": ..., "Json": ...} that yields (key, token). The
        /// parser is built once in the SerializeParsers static constructor and shared.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<Tuple<string, JToken>> vInfoParser
        {
            get
            {
                return SerializeParsers.VInfoPairParser;
            }
        }

        /// <summary>
        /// Same conversion as VInfoKeyFormatter, applied to the "ActiveTab" token.
        /// </summary>
        [Serializable]
        internal sealed class ActiveTabFormatter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ActiveTabFormatter()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj;
                obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object obj1 = obj;
                    return obj1.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Final step for one tab: pairs the TabKey that was already read with the tab's parsed
        /// view entries.
        /// </summary>
        [Serializable]
        internal sealed class PairWithVInfos : FSharpFunc<Tuple<string, JToken>[], JsonParseUtil.JsonParser<Tuple<string, Tuple<string, JToken>[]>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg1;
            [DebuggerNonUserCode]
            internal PairWithVInfos(string _arg1)
            {
                this._arg1 = _arg1;
            }
            public override JsonParseUtil.JsonParser<Tuple<string, Tuple<string, JToken>[]>> Invoke(Tuple<string, JToken>[] _arg2)
            {
                string _arg1 = this._arg1;
                return JsonParseUtil.jparser.Return<Tuple<string, Tuple<string, JToken>[]>>(new Tuple<string, Tuple<string, JToken>[]>(_arg1, _arg2));
            }
        }

        /// <summary>
        /// Continuation after "TabKey": parses "VInfos" as an array whose elements each go through
        /// vInfoParser, then hands the array to PairWithVInfos.
        /// </summary>
        [Serializable]
        internal sealed class ParseVInfosByKey : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, Tuple<string, JToken>[]>>>
        {
            [DebuggerNonUserCode]
            internal ParseVInfosByKey()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<string, Tuple<string, JToken>[]>> Invoke(string _arg1)
            {
                // vInfoParser is read when this continuation runs during parsing, and the
                // SerializeParsers static constructor has already set it by then.
                return JsonParseUtil.jparser.Bind<Tuple<string, JToken>[], Tuple<string, Tuple<string, JToken>[]>>(JsonParseUtil.parseAt<Tuple<string, JToken>[]>("VInfos", JsonParseUtil.arrayAs<Tuple<string, JToken>>(SerializeUtil.vInfoParser)), new SerializeUtil.PairWithVInfos(_arg1));
            }
        }

        /// <summary>
        /// Same conversion as VInfoKeyFormatter, applied to the "TabKey" token.
        /// </summary>
        [Serializable]
        internal sealed class TabKeyFormatter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TabKeyFormatter()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj;
                obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    object obj1 = obj;
                    return obj1.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Last step of the whole parse. It carries the ActiveTab and TabInfos gathered by earlier
        /// steps and, once given the PopupInfos, returns a parser that yields the finished SerInfo.
        /// </summary>
        [Serializable]
        internal sealed class BuildSerInfo : FSharpFunc<Tuple<string, JToken>[][], JsonParseUtil.JsonParser<SerInfo>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tuple<string, Tuple<string, JToken>[]>[] _arg2;
            [DebuggerNonUserCode]
            internal BuildSerInfo(string _arg1, Tuple<string, Tuple<string, JToken>[]>[] _arg2)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }
            public override JsonParseUtil.JsonParser<SerInfo> Invoke(Tuple<string, JToken>[][] _arg3)
            {
                string _arg1 = this._arg1;
                Tuple<string, Tuple<string, JToken>[]>[] _arg2 = this._arg2;
                return JsonParseUtil.jparser.Return<SerInfo>(new SerInfo(_arg1, _arg2, _arg3));
            }
        }

        /// <summary>
        /// Third step: carries the ActiveTab, receives the parsed TabInfos, and parses "PopupInfos"
        /// before handing all three values to BuildSerInfo.
        /// </summary>
        [Serializable]
        internal sealed class ParseSerInfoPopups : FSharpFunc<Tuple<string, Tuple<string, JToken>[]>[], JsonParseUtil.JsonParser<SerInfo>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg1;
            [DebuggerNonUserCode]
            internal ParseSerInfoPopups(string _arg1)
            {
                this._arg1 = _arg1;
            }
            public override JsonParseUtil.JsonParser<SerInfo> Invoke(Tuple<string, Tuple<string, JToken>[]>[] _arg2)
            {
                string _arg1 = this._arg1;
                // The two nested arrayAs calls match the shape [[entry, ...], ...]: the outer
                // array lists popups, and each inner array holds one popup's view entries.
                return JsonParseUtil.jparser.Bind<Tuple<string, JToken>[][], SerInfo>(JsonParseUtil.parseAt<Tuple<string, JToken>[][]>("PopupInfos", JsonParseUtil.arrayAs<Tuple<string, JToken>[]>(JsonParseUtil.arrayAs<Tuple<string, JToken>>(SerializeUtil.vInfoParser))), new SerializeUtil.BuildSerInfo(_arg1, _arg2));
            }
        }

        /// <summary>
        /// Second step: receives the ActiveTab string, parses "TabInfos" as an array of tab objects
        /// through tabInfoParser, and passes the tab array to ParseSerInfoPopups.
        /// </summary>
        [Serializable]
        internal sealed class ParseTabInfosForTab : FSharpFunc<string, JsonParseUtil.JsonParser<SerInfo>>
        {
            [DebuggerNonUserCode]
            internal ParseTabInfosForTab()
            {
            }
            public override JsonParseUtil.JsonParser<SerInfo> Invoke(string _arg1)
            {
                return JsonParseUtil.jparser.Bind<Tuple<string, Tuple<string, JToken>[]>[], SerInfo>(JsonParseUtil.parseAt<Tuple<string, Tuple<string, JToken>[]>[]>("TabInfos", JsonParseUtil.arrayAs<Tuple<string, Tuple<string, JToken>[]>>(SerializeUtil.tabInfoParser)), new SerializeUtil.ParseSerInfoPopups(_arg1));
            }
        }

        /// <summary>
        /// Parser for the whole document. It reads the keys in the order ActiveTab, TabInfos,
        /// PopupInfos, and each step captures the values read before it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<SerInfo> serInfoParser
        {
            get
            {
                return SerializeParsers.SerInfoParserDef;
            }
        }

        /// <summary>
        /// Parses JSON text into a SerInfo. When the shape does not match, it throws a plain
        /// Exception carrying the parser's error text.
        /// </summary>
        public static SerInfo jToSerInfo(string json)
        {
            JsonParseUtil.JsonParseResult<SerInfo> jsonParseResult;
            // Json.NET first reads the text into a JToken, so malformed JSON fails here with
            // Json.NET's own exception before the parser runs.
            jsonParseResult = SerializeUtil.serInfoParser.item.Invoke(JsonConvert.DeserializeObject<JToken>(json));
            // Any result that is not JParseError is cast to JParseSuccess; a result of any other
            // case would make that cast throw InvalidCastException.
            if (!(jsonParseResult is JsonParseUtil.JsonParseResult<SerInfo>.JParseError))
            {
                return ((JsonParseUtil.JsonParseResult<SerInfo>.JParseSuccess)jsonParseResult).item1;
            }
            else
            {
              JsonParseUtil.JsonParseResult<SerInfo>.JParseError jParseError = (JsonParseUtil.JsonParseResult<SerInfo>.JParseError)jsonParseResult;
              string str = jParseError.item1;
              // Example: parser error text "x" gives the message "failed to parse serInfo:x", with
              // no space after the colon.
              string str1 = string.Concat("failed to parse serInfo:", str);
              throw new Exception(str1);
            }
        }

        /// <summary>
        /// One view entry as vInfoParser reads it back: "VInfoKey" and the view's saved JSON,
        /// embedded as JSON rather than as a string.
        /// </summary>
        internal static JsonRenderUtil.JRVal VInfoToJRVal(string vInfoKey, string json)
        {
            return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("VInfoKey", JsonRenderUtil.JRVal.NewJRStr(vInfoKey)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("Json", JsonRenderUtil.JRVal.NewJRJStr(json)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)));
        }

        /// <summary>
        /// One tab as tabInfoParser reads it back: "TabKey" and its "VInfos".
        /// </summary>
        internal static JsonRenderUtil.JRVal TabInfoToJRVal(string tabKey, Tuple<string, string>[] vInfos)
        {
            // VInfos is built by PairsToJRVal, so an empty pair array writes an empty JSON array
            // and a null one throws ArgumentNullException.
            return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("TabKey", JsonRenderUtil.JRVal.NewJRStr(tabKey)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("VInfos", PairsToJRVal(vInfos)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)));
        }

        /// <summary>
        /// Maps each (key, json) pair to a view-entry object, keeping array order, and wraps the
        /// results in a JSON array. serInfoToJ uses this for each tab's VInfos and for each popup.
        /// </summary>
        internal static JsonRenderUtil.JRVal PairsToJRVal(Tuple<string, string>[] vInfos)
        {
            if (vInfos == null)
            {
                throw new ArgumentNullException("array");
            }
            // Fills a same-length array by index and converts it to an F# list once, because JRArr
            // takes an FSharpList.
            JsonRenderUtil.JRVal[] jRVal = new JsonRenderUtil.JRVal[vInfos.Length];
            for (int i = 0; i < jRVal.Length; i++)
            {
                Tuple<string, string> tuple = vInfos[i];
                jRVal[i] = SerializeUtil.VInfoToJRVal(tuple.Item1, tuple.Item2);
            }
            return JsonRenderUtil.JRVal.NewJRArr(ListModule.OfArray<JsonRenderUtil.JRVal>(jRVal));
        }

        /// <summary>
        /// Writes the layout as JSON text and is the counterpart of jToSerInfo; it takes plain
        /// strings for each view's JSON, whereas the parsed SerInfo holds JTokens. Example:
        /// activeTab "A", one tab ("T", [("K", "{}")]) and no popups yield an object with ActiveTab
        /// "A", TabInfos [{TabKey "T", VInfos [{VInfoKey "K", Json {}}]}] and PopupInfos [].
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static string serInfoToJ(string activeTab, Tuple<string, Tuple<string, string>[]>[] tInfos, Tuple<string, string>[][] pInfos)
        {
            Tuple<string, JsonRenderUtil.JRVal> tuple1 = new Tuple<string, JsonRenderUtil.JRVal>("ActiveTab", JsonRenderUtil.JRVal.NewJRStr(activeTab));
            // A null tab array or popup array throws ArgumentNullException before any text is
            // rendered; empty arrays are accepted and render as empty JSON arrays.
            if (tInfos == null)
            {
                throw new ArgumentNullException("array");
            }
            JsonRenderUtil.JRVal[] jRVal2 = new JsonRenderUtil.JRVal[tInfos.Length];
            for (int i = 0; i < jRVal2.Length; i++)
            {
                Tuple<string, Tuple<string, string>[]> tuple4 = tInfos[i];
                jRVal2[i] = SerializeUtil.TabInfoToJRVal(tuple4.Item1, tuple4.Item2);
            }
            Tuple<string, JsonRenderUtil.JRVal> tuple2 = new Tuple<string, JsonRenderUtil.JRVal>("TabInfos", JsonRenderUtil.JRVal.NewJRArr(ListModule.OfArray<JsonRenderUtil.JRVal>(jRVal2)));
            if (pInfos == null)
            {
                throw new ArgumentNullException("array");
            }
            // Each popup's pair array goes through PairsToJRVal, so a null inner array also
            // throws.
            JsonRenderUtil.JRVal[] jRVal = new JsonRenderUtil.JRVal[pInfos.Length];
            for (int j = 0; j < jRVal.Length; j++)
            {
                jRVal[j] = SerializeUtil.PairsToJRVal(pInfos[j]);
            }
            Tuple<string, JsonRenderUtil.JRVal> tuple3 = new Tuple<string, JsonRenderUtil.JRVal>("PopupInfos", JsonRenderUtil.JRVal.NewJRArr(ListModule.OfArray<JsonRenderUtil.JRVal>(jRVal)));
            // Keys are written in the order ActiveTab, TabInfos, PopupInfos, the same order in
            // which serInfoParser reads them.
            return JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(tuple1, FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(tuple2, FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(tuple3, FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)))));
        }

        /// <summary>
        /// Parser for one tab object {"TabKey": ..., "VInfos": [...]} that yields (tab key, view
        /// entries); it is shared from SerializeParsers.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<Tuple<string, Tuple<string, JToken>[]>> tabInfoParser
        {
            get
            {
                return SerializeParsers.TabInfoListParser;
            }
        }
    }
}
