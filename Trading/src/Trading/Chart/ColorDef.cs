/*
 * Turns named color patterns into color lookup functions and into flat key/color listings for
 * charts. A ColorPattern holds plain key/color pairs and, for each indicator key, a list of series
 * key/color pairs. colorPatternToF builds two immutable F# maps from a pattern and wraps them in
 * closures: KeyColorLookup for plain keys and IndColorLookup for (indicator, series) pairs. Both
 * closures log an error and return a fixed fallback color when a key is missing. PatternToEntry
 * flattens a pattern into one sequence whose indicator keys take the same "IND_<ind>_<ser>" form
 * that toIndSerKey builds, and PatternStore holds those entries for enumPatterns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using MisaNo.UI.Primitive;

using Trading;
using Trading.Chart;

namespace Trading.Chart {
    [AutoOpen]
    public static class ColorDef {
        /// <summary>
        /// Builds the composite key for indicator series colors, e.g. indKey "sma" and serKey
        /// "line" give "IND_sma_line"; IndKeyPrefixer uses the same format, so these keys match the
        /// flattened entries in enumPatterns.
        /// </summary>
        public static string toIndSerKey (string indKey, string serKey){
            return "IND_" + indKey + "_" + serKey;
        }

        /// <summary>
        /// Returns the sequence that PatternStore's static constructor creates once; because
        /// Seq.map is lazy, PatternToEntry runs again on each enumeration.
        /// </summary>
        public static IEnumerable<Tuple<string, IEnumerable<Tuple<string, Color>>>> enumPatterns { get {
                                return App.Charting.PatternStore.patterns;
}
         }
        /// <summary>
        /// Keeps each color and rewrites its key with the indicator prefix; Seq.map is lazy, so
        /// prefixing happens only as the result is enumerated.
        /// </summary>
        internal static IEnumerable<Tuple<string, Color>> MapIndKeys (string indKey, IEnumerable<Tuple<string, Color>> tpls){
            return SeqModule.Map<Tuple<string, Color>, Tuple<string, Color>> (new IndKeyPrefixer (indKey), tpls);
        }
        /// <summary>
        /// Returns the pair (plain key lookup, indicator lookup). Map.ofSeq keeps the last color
        /// when a plain key repeats. IndKeyListMapper expands each indicator entry such as ("sma",
        /// [("line", c)]) to ((sma, line), c), and List.collect concatenates all of them before
        /// Map.ofList. Both maps are built once per call and captured by the returned closures.
        /// </summary>
        public static Tuple<FSharpFunc<string, Color>, FSharpFunc<Tuple<string, string>, Color>> colorPatternToF (ColorPattern pattern){
            FSharpMap<string, Color> colorDic = MapModule.OfSeq<string, Color> ((IEnumerable<Tuple<string, Color>>)pattern.key2Colors);
            FSharpMap<Tuple<string, string>, Color> indColorDic = MapModule.OfList<Tuple<string, string>, Color> (ListModule.Collect<Tuple<string, FSharpList<Tuple<string, Color>>>, Tuple<Tuple<string, string>, Color>> (new IndKeyListMapper (), pattern.indKey2Colors));
            return new Tuple<FSharpFunc<string, Color>, FSharpFunc<Tuple<string, string>, Color>> (new KeyColorLookup (colorDic), new IndColorLookup (indColorDic));
        }
        /// <summary>
        /// Equality, hashing and ordering all take the name first, then the plain pairs, then the
        /// indicator lists, comparing the F# lists structurally; the fields are read outside only
        /// through the properties.
        /// </summary>
        public sealed class ColorPattern:IEquatable<ColorPattern>, IStructuralEquatable, IComparable<ColorPattern>, IComparable, IStructuralComparable {
            internal string patternName;
            internal FSharpList<Tuple<string, Color>> key2Colors;
            internal FSharpList<Tuple<string, FSharpList<Tuple<string, Color>>>> indKey2Colors;
            public string Name { get {
                    return patternName;
                }
 }
            public FSharpList<Tuple<string, Color>> Key2Colors { get {
                    return key2Colors;
                }
 }
            public FSharpList<Tuple<string, FSharpList<Tuple<string, Color>>>> IndKey2Colors { get {
                    return indKey2Colors;
                }
 }
            public ColorPattern (string name, FSharpList<Tuple<string, Color>> key2Colors, FSharpList<Tuple<string, FSharpList<Tuple<string, Color>>>> indKey2Colors){
                patternName = name;
                this.key2Colors = key2Colors;
                this.indKey2Colors = indKey2Colors;
            }
            /// <summary>
            /// Compares names ordinally, then the plain pair lists, then the indicator lists, and
            /// returns at the first nonzero result; a null argument makes this instance sort after
            /// it (returns 1).
            /// </summary>
            public int CompareTo (ColorPattern obj){
                if (this != null) {
                    if (obj != null) {
                        int res = 0;
                        IComparer comp = LanguagePrimitives.GenericComparer;
                        res = string.CompareOrdinal (patternName, obj.patternName);
                        if (res < 0) return res;
                        else if (res > 0) return res;
                        comp = LanguagePrimitives.GenericComparer;
                        res = key2Colors.CompareTo (obj.key2Colors, comp);
                        if (res < 0) return res;
                        else if (res > 0) return res;
                        comp = LanguagePrimitives.GenericComparer;
                        res = indKey2Colors.CompareTo (obj.indKey2Colors, comp);
                        return res;
                    }
                    else return 1;
                }
                else if (obj != null) return -1;
                else return 0;
            }
            /// <summary>
            /// Casts and delegates, so an argument of another type throws InvalidCastException.
            /// </summary>
            public int CompareTo (object obj){
                return CompareTo ((ColorPattern)obj);
            }
            /// <summary>
            /// Uses the same ordering as CompareTo(ColorPattern) but passes the caller's comparer
            /// to both list comparisons.
            /// </summary>
            public int CompareTo (object obj, IComparer comp){
                ColorPattern that = (ColorPattern)obj;
                if (this != null) {
                    if ((ColorPattern)obj != null) {
                        int res = 0;
                        res = string.CompareOrdinal (this.patternName, that.patternName);
                        if (res < 0) return res;
                        else if (res > 0) return res;
                        res = key2Colors.CompareTo (that.key2Colors, comp);
                        if (res < 0) return res;
                        else if (res > 0) return res;
                        res = indKey2Colors.CompareTo (that.indKey2Colors, comp);
                        return res;
                    }
                    else return 1;
                }
                else if ((ColorPattern)obj != null) return -1;
                else return 0;
            }
            /// <summary>
            /// Mixes the field hashes in the order indKey2Colors, key2Colors, name. Each step sets
            /// num to the constant plus the field hash plus num shifted left by 6 and right by 2,
            /// so field order affects the result; a null name adds 0.
            /// </summary>
            public int GetHashCode (IEqualityComparer comp){
                if (this != null) {
                    int num = 0;
                    num = (-1640531527 + (indKey2Colors.GetHashCode (comp) + ((num << 6) + (num >> 2))));
                    num = (-1640531527 + (key2Colors.GetHashCode (comp) + ((num << 6) + (num >> 2))));
                    string str = patternName;
                    int tmp = (str == null) ? (0) : (str.GetHashCode ());
                    num = (-1640531527 + (tmp + ((num << 6) + (num >> 2))));
                    return num;
                }
                else return 0;
            }
            /// <summary>
            /// Delegates to the comparer overload using F#'s generic equality comparer.
            /// </summary>
            public sealed override int GetHashCode (){
                return GetHashCode (LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Returns false for a null or non-ColorPattern argument; names compare ordinally and
            /// both lists compare with the supplied comparer.
            /// </summary>
            public bool Equals (object obj, IEqualityComparer comp){
                if (this != null) {
                    ColorPattern that = (obj as ColorPattern);
                    if (that != null) {
                        if (string.Equals (patternName, that.patternName)) {
                            if (key2Colors.Equals (that.key2Colors, comp)) return indKey2Colors.Equals (that.indKey2Colors, comp);
                            else return false;
                        }
                        else return false;
                    }
                    else return false;
                }
                else return (((object)obj) == null);
            }
            /// <summary>
            /// Requires an exact name match, then F# structural equality on both lists,
            /// short-circuiting at the first mismatch.
            /// </summary>
            public bool Equals (ColorPattern obj){
                if (this != null) {
                    if (obj != null) {
                        if (string.Equals (patternName, obj.patternName)) {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<string, Color>>> (key2Colors, obj.key2Colors)) return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<string, FSharpList<Tuple<string, Color>>>>> (indKey2Colors, obj.indKey2Colors);
                            else return false;
                        }
                        else return false;
                    }
                    else return false;
                }
                else return (((object)obj) == null);
            }
            public sealed override bool Equals (object obj){
                ColorPattern that = (obj as ColorPattern);
                if (that != null) return Equals (that);
                else return false;
            }
        }
    /// <summary>
    /// Captures one indicator key, so ("line", c) with indKey "sma" becomes ("IND_sma_line", c),
    /// the same form toIndSerKey builds.
    /// </summary>
    internal class IndKeyPrefixer:FSharpFunc<Tuple<string, Color>, Tuple<string, Color>> {
        public string indKey;
        internal IndKeyPrefixer (string indKey){
            this.indKey = indKey;
        }
        public override Tuple<string, Color> Invoke (Tuple<string, Color> tupledArg){
            string k = tupledArg.Item1;
            Color c = tupledArg.Item2;
            return new Tuple<string, Color> ("IND_" + indKey + "_" + k, c);
        }
    }
    /// <summary>
    /// Used with Seq.collect to turn each (indicator key, series pairs) entry into that indicator's
    /// prefixed pairs.
    /// </summary>
    internal class IndPatternFlattener:FSharpFunc<Tuple<string, FSharpList<Tuple<string, Color>>>, IEnumerable<Tuple<string, Color>>> {
        public override IEnumerable<Tuple<string, Color>> Invoke (Tuple<string, FSharpList<Tuple<string, Color>>> tupledArg){
            string indKey = tupledArg.Item1;
            FSharpList<Tuple<string, Color>> tpls = tupledArg.Item2;
            return ColorDef.MapIndKeys (indKey, (IEnumerable<Tuple<string, Color>>)tpls);
        }
    }
    internal class PatternToEntry:FSharpFunc<ColorPattern, Tuple<string, IEnumerable<Tuple<string, Color>>>> {
        public override Tuple<string, IEnumerable<Tuple<string, Color>>> Invoke (ColorPattern p){
            string name = p.Name;
            IEnumerable<Tuple<string, Color>> xs0 = (IEnumerable<Tuple<string, Color>>)p.Key2Colors;
            FSharpList<Tuple<string, FSharpList<Tuple<string, Color>>>> indTpls = p.IndKey2Colors;
            // Puts the base pairs first, then every indicator's prefixed pairs in list order; e.g.
            // key2Colors [("bg", c1)] with indKey2Colors [("sma", [("line", c2)])] gives (name,
            // [("bg", c1); ("IND_sma_line", c2)]).
            return new Tuple<string, IEnumerable<Tuple<string, Color>>> (name, SeqModule.Concat<IEnumerable<Tuple<string, Color>>, Tuple<string, Color>> (Operators.CreateSequence<IEnumerable<Tuple<string, Color>>> (FSharpList<IEnumerable<Tuple<string, Color>>>.Cons (xs0, FSharpList<IEnumerable<Tuple<string, Color>>>.Cons (SeqModule.Collect<Tuple<string, FSharpList<Tuple<string, Color>>>, IEnumerable<Tuple<string, Color>>, Tuple<string, Color>> (new IndPatternFlattener (), indTpls), FSharpList<IEnumerable<Tuple<string, Color>>>.Empty)))));
        }
    }
    /// <summary>
    /// Pairs the captured indicator key with each series key, producing the tuple keys that
    /// IndColorLookup searches.
    /// </summary>
    internal class IndKeyPairMapper:FSharpFunc<Tuple<string, Color>, Tuple<Tuple<string, string>, Color>> {
        public string indKey2;
        internal IndKeyPairMapper (string indKey2){
            this.indKey2 = indKey2;
        }
        public override Tuple<Tuple<string, string>, Color> Invoke (Tuple<string, Color> tupledArg){
            string k = tupledArg.Item1;
            Color c = tupledArg.Item2;
            return new Tuple<Tuple<string, string>, Color> (new Tuple<string, string> (indKey2, k), c);
        }
    }
    /// <summary>
    /// Expands one indicator entry into its ((indicator, series), color) items for List.collect in
    /// colorPatternToF.
    /// </summary>
    internal class IndKeyListMapper:FSharpFunc<Tuple<string, FSharpList<Tuple<string, Color>>>, FSharpList<Tuple<Tuple<string, string>, Color>>> {
        public override FSharpList<Tuple<Tuple<string, string>, Color>> Invoke (Tuple<string, FSharpList<Tuple<string, Color>>> tupledArg){
            string indK = tupledArg.Item1;
            FSharpList<Tuple<string, Color>> scs = tupledArg.Item2;
            return ListModule.Map<Tuple<string, Color>, Tuple<Tuple<string, string>, Color>> (new IndKeyPairMapper (indK), scs);
        }
    }
    internal class KeyColorLookup:FSharpFunc<string, Color> {
        public FSharpMap<string, Color> colorDic;
        internal KeyColorLookup (FSharpMap<string, Color> colorDic){
            this.colorDic = colorDic;
        }
        /// <summary>
        /// On a miss, writes an "[Error]" line through MisaNo.Log.logF and returns a fixed fallback
        /// color instead of throwing, so an unknown key still yields a drawable color.
        /// </summary>
        public override Color Invoke (string key){
            FSharpOption<Color> c = MapModule.TryFind<string, Color> (key, colorDic);
            if ((object)c != null) return c.Value;
            else {
                string msg = "colorPatternToF.colorF:unknown key=" + key;
                MisaNo.Log.logF.Invoke ("[Error]" + msg);
                return new Color ((byte)255, (byte)255, (byte)0, (byte)0);
            }
        }
    }
    internal class IndColorLookup:FSharpFunc<Tuple<string, string>, Color> {
        public FSharpMap<Tuple<string, string>, Color> indColorDic;
        internal IndColorLookup (FSharpMap<Tuple<string, string>, Color> indColorDic){
            this.indColorDic = indColorDic;
        }
        /// <summary>
        /// Behaves like KeyColorLookup, but the miss message lists both parts of the key separated
        /// by a comma.
        /// </summary>
        public override Color Invoke (Tuple<string, string> keyPair){
            FSharpOption<Color> c = MapModule.TryFind<Tuple<string, string>, Color> (keyPair, indColorDic);
            if ((object)c != null) return c.Value;
            else {
                string msg = "colorPatternToF.indColorF:unknown key=" + keyPair.Item1 + "," + keyPair.Item2;
                MisaNo.Log.logF.Invoke ("[Error]" + msg);
                return new Color ((byte)255, (byte)255, (byte)0, (byte)0);
            }
        }
    }
    }
}
namespace App.Charting {
    static class PatternStore {
        /// <summary>
        /// Assigned once in the static constructor by lazily mapping PatternToEntry over a list of
        /// ColorPattern values; each entry is (pattern name, flattened key/color pairs).
        /// </summary>
        internal static readonly IEnumerable<Tuple<string, IEnumerable<Tuple<string, Color>>>> patterns;
        static PatternStore () {
            patterns = SeqModule.Map<ColorDef.ColorPattern, Tuple<string, IEnumerable<Tuple<string, Color>>>> (new Trading.Chart.ColorDef.PatternToEntry (), (IEnumerable<ColorDef.ColorPattern>)FSharpList<ColorDef.ColorPattern>.Empty);
        }
    }
}
