/*
 * Turns JSON into chart metadata using small parser steps chained through
 * JsonParseUtil.jparser.Bind, and defines the records those steps produce. SecurityTypeParser
 * starts the chain from a SymbolInfo: it reads "SecurityType" as a SecT and hands it to
 * ExchangeDivisionsParser, which reads the "ExchangeDivisions" array and passes it to
 * ChartInfoBuilder to wrap a ChartInfo. Each step stores what earlier steps produced in its
 * fields, so values read first travel forward to the final builder. In the same way,
 * ChPrmPropHiddenBinder reads a "Hidden" flag and passes it to ChPrmPropBuilder, which creates a
 * ChPrmProp. The ChPrmProp and ChIndProp records carry structural equality, ordering and hashing,
 * and the Token* classes convert single JTokens to strings, doubles or bools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model { 
    //====================Chart Utility
    public static partial class ChartUtil {

        /// <summary>
        /// Converts a "SecurityType" token to a SecT by going through its integer value.
        /// </summary>
        [Serializable]
        internal sealed class SecTypeFromToken : FSharpFunc<JToken, BaseDef.SecT> {

            [DebuggerNonUserCode]
            internal SecTypeFromToken() {
            }

            /// <summary>
            /// The JToken explicit int conversion throws when the token can't be read as an
            /// integer. The enum cast does not check membership, so a token of 3 gives (SecT)3 even
            /// if SecT has no member with that value.
            /// </summary>
            public override BaseDef.SecT Invoke(JToken x) {
                return (BaseDef.SecT)((int)x);
            }
        }

        /// <summary>
        /// Last step of the chart-info chain. It receives the parsed exchange divisions and
        /// combines them with the symbol and security type captured earlier.
        /// </summary>
        [Serializable]
        internal sealed class ChartInfoBuilder : FSharpFunc<Tuple<string, BaseDef.ExchangeCode>[], JsonParseUtil.JsonParser<ChartInfo>> {

            /// <summary>
            /// Symbol passed down from SecurityTypeParser through ExchangeDivisionsParser.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonType.SymbolInfo _arg1;

            /// <summary>
            /// Security type read by the previous step.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseDef.SecT _arg2;

            [DebuggerNonUserCode]
            internal ChartInfoBuilder(CommonType.SymbolInfo _arg1, BaseDef.SecT _arg2) {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }

            /// <summary>
            /// Uses jparser.Return to lift the finished ChartInfo into a parser, so the Bind chain
            /// ends with this value as its result.
            /// </summary>
            public override JsonParseUtil.JsonParser<ChartInfo> Invoke(Tuple<string, BaseDef.ExchangeCode>[] _arg3) {
                return JsonParseUtil.jparser.Return<MELSALIN.Model.ChartUtil.ChartInfo>(new MELSALIN.Model.ChartUtil.ChartInfo(this._arg1, this._arg2, _arg3));
            }
        }

        /// <summary>
        /// Middle step of the chart-info chain. It runs once the security type is known and then
        /// parses the exchange divisions.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeDivisionsParser : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<ChartInfo>> {

            /// <summary>
            /// Symbol captured from the first step and kept for ChartInfoBuilder.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonType.SymbolInfo _arg1;

            [DebuggerNonUserCode]
            internal ExchangeDivisionsParser(CommonType.SymbolInfo _arg1) {
                this._arg1 = _arg1;
            }

            /// <summary>
            /// Parses the "ExchangeDivisions" array one element at a time with
            /// ModelCommonUtil.exParser, producing (string, ExchangeCode) pairs. It then binds that
            /// result to a new ChartInfoBuilder holding the symbol and this security type.
            /// </summary>
            public override JsonParseUtil.JsonParser<ChartInfo> Invoke(BaseDef.SecT _arg2) {
                return JsonParseUtil.jparser.Bind<Tuple<string, BaseDef.ExchangeCode>[], ChartUtil.ChartInfo>(JsonParseUtil.parseAt<Tuple<string, BaseDef.ExchangeCode>[]>("ExchangeDivisions", JsonParseUtil.arrayAs<Tuple<string, BaseDef.ExchangeCode>>(ModelCommonUtil.exParser)), new ChartUtil.ChartInfoBuilder(this._arg1, _arg2));
            }
        }

        /// <summary>
        /// Entry point of the chart-info chain. It is applied to a SymbolInfo and returns a parser
        /// that reads "SecurityType" first and "ExchangeDivisions" second.
        /// </summary>
        [Serializable]
        internal sealed class SecurityTypeParser : FSharpFunc<CommonType.SymbolInfo, JsonParseUtil.JsonParser<ChartInfo>> {

            [DebuggerNonUserCode]
            internal SecurityTypeParser() {
            }

            /// <summary>
            /// Creates a fresh ExchangeDivisionsParser for each symbol, so the captured SymbolInfo
            /// is never shared between calls.
            /// </summary>
            public override JsonParseUtil.JsonParser<ChartInfo> Invoke(CommonType.SymbolInfo _arg1) {
                return JsonParseUtil.jparser.Bind<BaseDef.SecT, ChartUtil.ChartInfo>(JsonParseUtil.atAs<BaseDef.SecT>("SecurityType", new ChartUtil.SecTypeFromToken()), new ChartUtil.ExchangeDivisionsParser(_arg1));
            }
        }

        /// <summary>
        /// Immutable description of one indicator parameter: key, display name, numeric range (Min,
        /// Max, Step), value type and a hidden flag. Properties only expose the internal fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [SerializableAttribute]
        public sealed class ChPrmProp : object, IEquatable<ChPrmProp>, IStructuralEquatable, IComparable<ChPrmProp>, IComparable, IStructuralComparable {
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Key {
                get {
                    return this.paramKey;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Name {
                get {
                    return this.paramName;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public double Min {
                get {
                    return this.minBound;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public double Max {
                get {
                    return this.maxBound;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public double Step {
                get {
                    return this.stepSize;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public Trading.Chart.TypeOfValue TypeOfVal {
                get {
                    return this.valueType;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public bool Hidden {
                get {
                    return this.isHidden;
                }
            }

            /// <summary>
            /// Stores the values as given and does no checking. For example, min greater than max
            /// or a zero step is accepted unchanged.
            /// </summary>
            public ChPrmProp(string key, string name, double min, double max, double step, Trading.Chart.TypeOfValue typeOfVal, bool hidden) {
                this.paramKey = key;
                this.paramName = name;
                this.minBound = min;
                this.maxBound = max;
                this.stepSize = step;
                this.valueType = typeOfVal;
                this.isHidden = hidden;
            }

            /// <summary>
            /// Builds the text with the F# "%+A" structural format, so every field appears in the
            /// output.
            /// </summary>
            public override string ToString() {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChPrmProp, string>>(new PrintfFormat<FSharpFunc<ChPrmProp, string>, Unit, string, string, ChPrmProp>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Casts obj to ChPrmProp, so a non-ChPrmProp argument throws InvalidCastException. A
            /// null argument reaches the typed overload and returns 1.
            /// </summary>
            public int CompareTo(object obj) {
                return this.CompareTo((ChPrmProp)obj);
            }

            /// <summary>
            /// When this instance is present, the work is done by
            /// ChartUtil.CompareChartParametersWithComparer with the supplied comparer. The cast
            /// above throws for an argument of another type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                ChPrmProp arg1 = (ChPrmProp)obj;
                ChPrmProp arg0 = this;
                if (arg0 != null) {
                    return ChartUtil.CompareChartParametersWithComparer(comp, this, obj, arg1, null);
                }
                if (!((object)((ChPrmProp)obj) == (object)null)) {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Orders first by Key using ordinal (char-code) comparison, so "B" sorts before "a".
            /// Ties on Key are resolved by ChartUtil.CompareChartParameters. A null argument yields
            /// 1, so null sorts before any instance.
            /// </summary>
            public int CompareTo(ChPrmProp obj) {
                ChPrmProp arg30_0 = this;
                if (arg30_0 != null) {
                    if (obj != null) {
                        int arg10_0;
                        IComparer arg00_0 = LanguagePrimitives.GenericComparer;
                        // CompareOrdinal returns any signed difference, not just -1/0/1. Callers
                        // should test only the sign.
                        if ((arg10_0 = string.CompareOrdinal(this.paramKey, obj.paramKey)) < 0) {
                            return arg10_0;
                        }
                        if (arg10_0 > 0) {
                            return arg10_0;
                        }
                        return ChartUtil.CompareChartParameters(arg30_0, obj, null);
                    }
                    return 1;
                }
                if (obj != null) {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Hashing is done entirely by ChartUtil.GetChartParameterHashCode with the given
            /// comparer.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                ChPrmProp arg20_0 = this;
                if (!(arg20_0 == null)) {
                    return ChartUtil.GetChartParameterHashCode(comp, arg20_0, null);
                }
                return 0;
            }

            /// <summary>
            /// Routes through the comparer-taking overload with F#'s generic equality comparer.
            /// </summary>
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares fields in declaration order and stops at the first mismatch; an argument
            /// that is not a ChPrmProp gives false. Key and Name use ordinal string equality. The
            /// three doubles use ==, so a NaN bound never equals itself and 0.0 equals -0.0.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                ChPrmProp arg200_0 = this;
                if (!(arg200_0 == null)) {
                    ChPrmProp arg110_0 = obj as ChPrmProp;
                    if (arg110_0 != null) {
                        if (string.Equals(this.paramKey, arg110_0.paramKey)) {
                            if (string.Equals(this.paramName, arg110_0.paramName)) {
                                if (this.minBound == arg110_0.minBound) {
                                    if (this.maxBound == arg110_0.maxBound) {
                                        if (this.stepSize == arg110_0.stepSize) {
                                            Trading.Chart.TypeOfValue arg130_0 = this.valueType;
                                            Trading.Chart.TypeOfValue arg130_1 = arg110_0.valueType;
                                            // The value type is compared with the supplied
                                            // comparer, not with ==.
                                            if (arg130_0.Equals((object)arg130_1, comp)) {
                                                // Hidden is compared last, only once every other
                                                // field has matched.
                                                return this.isHidden == arg110_0.isHidden;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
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
            /// Checks Key and Name here with ordinal equality. The remaining fields are compared by
            /// ChartUtil.EqualsChartParameters.
            /// </summary>
            public bool Equals(ChPrmProp obj) {
                ChPrmProp arg20_0 = this;
                if (!(arg20_0 == null)) {
                    if (obj != null) {
                        if (string.Equals(this.paramKey, obj.paramKey)) {
                            if (string.Equals(this.paramName, obj.paramName)) {
                                return ChartUtil.EqualsChartParameters(arg20_0, obj, null);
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
            /// Null or any non-ChPrmProp object returns false before the typed Equals is reached.
            /// </summary>
            public override bool Equals(object obj) {
                ChPrmProp objA = obj as ChPrmProp;
                if (objA != null) {
                    return this.Equals(objA);
                }

                return false;
            }

            /// <summary>
            /// Backing fields are internal so ChartUtil's comparison and hashing helpers can read
            /// them directly; outside the assembly the record is read-only.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string paramKey;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string paramName;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal double minBound;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal double maxBound;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal double stepSize;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Trading.Chart.TypeOfValue valueType;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isHidden;
        }

        /// <summary>
        /// Immutable description of one chart indicator: key, display name, the properties of its
        /// parameters, and default parameter sets. Each default set pairs a DataType with
        /// (parameter name, value) pairs.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed class ChIndProp : object, IEquatable<ChIndProp>, IStructuralEquatable, IComparable<ChIndProp>, IComparable, IStructuralComparable {
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Key {
                get {
                    return this.indKey2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Name {
                get {
                    return this.indName;
                }
            }

            /// <summary>
            /// Returns the stored array itself. Changes to its elements show up in this record and
            /// in its equality and hash.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public ChPrmProp[] PrmProps {
                get {
                    return this.prmProps;
                }
            }

            /// <summary>
            /// Each entry pairs a DataType with its own list of (name, value) defaults.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[] DefPrms {
                get {
                    return this.defPrms;
                }
            }

            /// <summary>
            /// Arrays are stored by reference, not copied, and nothing is validated. A null array
            /// is kept as null.
            /// </summary>
            public ChIndProp(string key, string name, ChPrmProp[] prmProps, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[] defPrms) {
                this.indKey2 = key;
                this.indName = name;
                this.prmProps = prmProps;
                this.defPrms = defPrms;
            }

            public override string ToString() {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChIndProp, string>>(new PrintfFormat<FSharpFunc<ChIndProp, string>, Unit, string, string>("%+A")).Invoke(this);
            }

            public int CompareTo(object obj) {
                return this.CompareTo((ChIndProp)obj);
            }

            /// <summary>
            /// Lexicographic order: Key, then Name (both ordinal), then PrmProps, then DefPrms,
            /// with the arrays compared structurally through comp. For example, keys "MA" and "MA"
            /// tie, and names "Avg" vs "Moving" return a negative value from 'A' &lt; 'M'.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                ChIndProp arg3_0 = (ChIndProp)obj;
                ChIndProp arg2_0 = this;
                if (arg2_0 != null) {
                    // A non-ChIndProp argument has already thrown at the cast above. Here a null
                    // argument returns 1.
                    if (!((object)((ChIndProp)obj) == (object)null)) {
                        int arg30_0;
                        if ((arg30_0 = string.CompareOrdinal(this.indKey2, arg3_0.indKey2)) < 0) {
                            return arg30_0;
                        }
                        if (arg30_0 > 0) {
                            return arg30_0;
                        }
                        if ((arg30_0 = string.CompareOrdinal(this.indName, arg3_0.indName)) < 0) {
                            return arg30_0;
                        }
                        if (arg30_0 > 0) {
                            return arg30_0;
                        }
                        int arg20_0;
                        if ((arg20_0 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ChPrmProp[]>(comp, this.prmProps, arg3_0.prmProps)) < 0) {
                            return arg20_0;
                        }
                        if (arg20_0 > 0) {
                            return arg20_0;
                        }
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(comp, this.defPrms, arg3_0.defPrms);
                    }
                    return 1;
                }
                if (!((object)((ChIndProp)obj) == (object)null)) {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Same order as the comparer overload, but the arrays are compared with F#'s
            /// GenericComparer instead of a caller-supplied comparer.
            /// </summary>
            public int CompareTo(ChIndProp obj) {
                ChIndProp arg30_0 = this;
                if (arg30_0 != null) {
                    if (obj != null) {
                        int arg10_0;
                        IComparer arg00_0 = LanguagePrimitives.GenericComparer;
                        if ((arg10_0 = string.CompareOrdinal(this.indKey2, obj.indKey2)) < 0) {
                            return arg10_0;
                        }
                        if (arg10_0 > 0) {
                            return arg10_0;
                        }
                        IComparer arg01_0 = LanguagePrimitives.GenericComparer;
                        int arg11_0;
                        if ((arg11_0 = string.CompareOrdinal(this.indName, obj.indName)) < 0) {
                            return arg11_0;
                        }
                        if (arg11_0 > 0) {
                            return arg11_0;
                        }
                        int arg02_0;
                        if ((arg02_0 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ChPrmProp[]>(LanguagePrimitives.GenericComparer, this.prmProps, obj.prmProps)) < 0) {
                            return arg02_0;
                        }
                        if (arg02_0 > 0) {
                            return arg02_0;
                        }
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(LanguagePrimitives.GenericComparer, this.defPrms, obj.defPrms);
                    }
                    return 1;
                }
                if (obj != null) {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Folds the field hashes into one running value, from the last field back to the
            /// first: DefPrms, PrmProps, Name, then Key. Each step computes constant + (fieldHash +
            /// (h &lt;&lt; 6) + (h &gt;&gt; 2)), so the same values in a different field position
            /// give a different hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                ChIndProp arg40_0 = this;
                if (!(arg40_0 == null)) {
                    int arg30_0 = 0;
                    arg30_0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(comp, this.defPrms) + ((arg30_0 << 6) + (arg30_0 >> 2)));
                    arg30_0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ChPrmProp[]>(comp, this.prmProps) + ((arg30_0 << 6) + (arg30_0 >> 2)));
                    // A null Name or Key contributes 0 instead of throwing.
                    arg30_0 = -1640531527 + ((arg40_0.indName != null ? arg40_0.indName.GetHashCode() : 0) + ((arg30_0 << 6) + (arg30_0 >> 2)));
                    return -1640531527 + ((arg40_0.indKey2 != null ? arg40_0.indKey2.GetHashCode() : 0) + ((arg30_0 << 6) + (arg30_0 >> 2)));
                }

                return 0;
            }

            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Matches Key and Name ordinally, then compares both arrays element by element with
            /// the supplied comparer. It returns false as soon as one part differs.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                ChIndProp arg130_0 = this;
                if (!(arg130_0 == null)) {
                    ChIndProp arg70_0 = obj as ChIndProp;
                    if (arg70_0 != null) {
                        if (string.Equals(this.indKey2, arg70_0.indKey2)) {
                            if (string.Equals(this.indName, arg70_0.indName)) {
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ChPrmProp[]>(comp, this.prmProps, arg70_0.prmProps) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(comp, this.defPrms, arg70_0.defPrms);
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
            /// Uses the F# ER equality intrinsic for the arrays rather than a passed comparer. This
            /// is the path taken by Equals(object) and IEquatable callers.
            /// </summary>
            public bool Equals(ChIndProp obj) {
                ChIndProp arg20_0 = this;
                if (!(arg20_0 == null)) {
                    if (obj != null) {
                        if (string.Equals(this.indKey2, obj.indKey2)) {
                            if (string.Equals(this.indName, obj.indName)) {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ChPrmProp[]>(this.prmProps, obj.prmProps) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(this.defPrms, obj.defPrms);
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
            /// Null or any non-ChIndProp object returns false.
            /// </summary>
            public override bool Equals(object obj) {
                ChIndProp objA = obj as ChIndProp;
                if (objA != null) {
                    return this.Equals(objA);
                }

                return false;
            }

            /// <summary>
            /// Internal backing fields; like ChPrmProp, the record exposes them only through
            /// getters.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string indKey2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string indName;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ChPrmProp[] prmProps;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[] defPrms;
        }

        /// <summary>
        /// Turns a JToken into text. Null gives "", and a token that implements IFormattable is
        /// formatted with the invariant culture. For example, a JValue holding 0.5 gives "0.5" even
        /// where the current culture writes decimals with a comma. Other tokens, such as objects or
        /// arrays, fall back to ToString.
        /// </summary>
        [Serializable]
        internal sealed class TokenToStringFormatter : FSharpFunc<JToken, string> {

            [DebuggerNonUserCode]
            internal TokenToStringFormatter() {
            }

            public override string Invoke(JToken value) {
                object obj2 = value;
                if (obj2 != null) {
                    IFormattable iftmp = obj2 as IFormattable;
                    IFormattable iftmp2;
                    if ((iftmp2 = iftmp) != null) {
                        return iftmp2.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as TokenToStringFormatter: "" for null, invariant-culture formatting for
        /// IFormattable tokens, otherwise ToString.
        /// </summary>
        [Serializable]
        internal sealed class TokenToStringConverter : FSharpFunc<JToken, string> {

            [DebuggerNonUserCode]
            internal TokenToStringConverter() {
            }

            public override string Invoke(JToken value) {
                object obj2 = value;
                if (obj2 != null) {
                    IFormattable iftmp = obj2 as IFormattable;
                    IFormattable iftmp2;
                    if ((iftmp2 = iftmp) != null) {
                        return iftmp2.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Uses Newtonsoft's explicit double conversion, so an integer token 5 becomes 5.0. A token
        /// that can't be converted throws.
        /// </summary>
        [Serializable]
        internal sealed class TokenToDoubleCaster : FSharpFunc<JToken, double> {

            [DebuggerNonUserCode]
            internal TokenToDoubleCaster() {
            }

            public override double Invoke(JToken value) {
                return (double)value;
            }
        }

        /// <summary>
        /// Same explicit JToken-to-double conversion as TokenToDoubleCaster, throwing on tokens
        /// that can't be converted.
        /// </summary>
        [Serializable]
        internal sealed class TokenToDoubleReader : FSharpFunc<JToken, double> {

            [DebuggerNonUserCode]
            internal TokenToDoubleReader() {
            }

            public override double Invoke(JToken value) {
                return (double)value;
            }
        }

        /// <summary>
        /// Same explicit JToken-to-double conversion, kept as a separate function object.
        /// </summary>
        [Serializable]
        internal sealed class TokenToDoubleConverter : FSharpFunc<JToken, double> {

            [DebuggerNonUserCode]
            internal TokenToDoubleConverter() {
            }

            public override double Invoke(JToken value) {
                return (double)value;
            }
        }

        /// <summary>
        /// Same null, IFormattable and ToString fallback order as the other string converters.
        /// </summary>
        [Serializable]
        internal sealed class TokenToInvariantString : FSharpFunc<JToken, string> {

            [DebuggerNonUserCode]
            internal TokenToInvariantString() {
            }

            public override string Invoke(JToken value) {
                object obj2 = value;
                if (obj2 != null) {
                    IFormattable iftmp = obj2 as IFormattable;
                    IFormattable iftmp2;
                    if ((iftmp2 = iftmp) != null) {
                        return iftmp2.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj2.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Reads a "Hidden" token through Newtonsoft's explicit bool conversion, which throws for
        /// tokens it can't convert.
        /// </summary>
        [Serializable]
        internal sealed class TokenToBoolConverter : FSharpFunc<JToken, bool> {

            [DebuggerNonUserCode]
            internal TokenToBoolConverter() {
            }

            public override bool Invoke(JToken jt) {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Final step of a parameter parse chain. Its fields hold the values parsed earlier, and
        /// Invoke receives the hidden flag to complete a ChPrmProp.
        /// </summary>
        [Serializable]
        internal sealed class ChPrmPropBuilder : FSharpFunc<bool, JsonParseUtil.JsonParser<ChPrmProp>> {

            /// <summary>
            /// Fields map in order to the ChPrmProp constructor: key, name, min, max and step. The
            /// sixth field is the raw value-type string.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double _arg3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double _arg4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double _arg5;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg6;

            [DebuggerNonUserCode]
            internal ChPrmPropBuilder(string _arg1, string _arg2, double _arg3, double _arg4, double _arg5, string _arg6) {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
            }

            /// <summary>
            /// Copies the captured values into locals, then maps the type string to a TypeOfValue
            /// before building the record.
            /// </summary>
            public override JsonParseUtil.JsonParser<ChPrmProp> Invoke(bool _arg7) {
                JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
                string arg00 = _arg1;
                string arg01 = _arg2;
                double arg02 = _arg3;
                double arg03 = _arg4;
                double arg04 = _arg5;
                Trading.Chart.TypeOfValue arg0_;
                // string.Equals is exact and case-sensitive, so only "Int" gives INT. "int",
                // "Integer", "Double" or null all give DOUBLE.
                if (string.Equals(_arg6, "Int")) {
                    arg0_ = Trading.Chart.TypeOfValue.INT;
                } else {
                    arg0_ = Trading.Chart.TypeOfValue.DOUBLE;

                }
                // Wraps the finished record with jparser.Return so it becomes the result of the
                // whole Bind chain.
                return jparser.Return<MELSALIN.Model.ChartUtil.ChPrmProp>(new MELSALIN.Model.ChartUtil.ChPrmProp(arg00, arg01, arg02, arg03, arg04, arg0_, _arg7));
            }
        }

        /// <summary>
        /// Step that runs after the value-type string has been parsed. It reads the "Hidden" flag
        /// and passes it on to ChPrmPropBuilder.
        /// </summary>
        [Serializable]
        internal sealed class ChPrmPropHiddenBinder : FSharpFunc<string, JsonParseUtil.JsonParser<ChPrmProp>> {

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double _arg3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double _arg4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double _arg5;

            [DebuggerNonUserCode]
            internal ChPrmPropHiddenBinder(string _arg1, string _arg2, double _arg3, double _arg4, double _arg5) {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
            }

            /// <summary>
            /// Receives the value-type string and forwards it, with the five captured values, into
            /// a new ChPrmPropBuilder.
            /// </summary>
            public override JsonParseUtil.JsonParser<ChPrmProp> Invoke(string _arg6) {
                JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<bool> defaultValue = JsonParseUtil.atAs<bool>("Hidden", new TokenToBoolConverter());
                // Combines the "Hidden" parser with the value false using JsonParseUtil's <|>
                // operator. The bool that combination yields is what ChPrmPropBuilder receives.
                return jparser.Bind<bool, ChPrmProp>(FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), defaultValue, false), new ChartUtil.ChPrmPropBuilder(this._arg1, this._arg2, this._arg3, this._arg4, this._arg5, _arg6));
            }
        }
    }
}
