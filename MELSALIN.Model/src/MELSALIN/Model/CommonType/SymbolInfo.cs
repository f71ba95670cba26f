/*
 * Holds three immutable record-like classes: a symbol's configuration, a two-string subset with
 * the short-selling flag and EXDV text, and optional current-price data. Each class stores its
 * constructor arguments in readonly fields and exposes them through read-only properties. Each
 * also implements equality, ordering and hashing, in plain form and in a form that takes a
 * comparer. SymbolInfo and SymbolInfoPrice check their leading fields inline and then pass the
 * pair to Trading.Orders.ComparisonHelpers to finish the decision, while SymbolInfoSA does all of
 * its work in place. The parameterless GetHashCode and Equals(object) overloads route into the
 * comparer-taking hash and the typed Equals, so a change to one field list means checking every
 * overload.
 */
using System.Collections.Generic;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model.CommonType
{
    // ## 标的配置信息
    [System.Serializable]
    public sealed class SymbolInfo : System.IEquatable<SymbolInfo>, System.Collections.IStructuralEquatable, System.IComparable<SymbolInfo>, System.IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Copies each argument into its field exactly as given, with no null or range checks. The
        /// mrgnTTs tuple and its two MarginTerm arrays are stored by reference, so a caller that
        /// later changes an element of either array also changes what this instance reports.
        /// </summary>
        public SymbolInfo (SecT secT, string symbol, string name, ExchangeCode exchange, string exchangeName, int decsNum, int ordDecsNum, bool compliance, string shortSellingFlag, int temporaryPost, string eXDV, string symbolCode, string loansM, System.Tuple<MarginTerm [], MarginTerm []> mrgnTTs)
        {
            securityKind = secT;
            symbolText = symbol;
            displayName = name;
            exchangeKind = exchange;
            exchangeLabel = exchangeName;
            decimals = decsNum;
            orderDecimals = ordDecsNum;
            isCompliant = compliance;
            shortSellFlag = shortSellingFlag;
            temporaryPostValue = temporaryPost;
            exdvText = eXDV;
            symbolCodeText = symbolCode;
            loansMarker = loansM;
            marginTermPair = mrgnTTs;
        }

        /// <summary>
        /// Each field is hidden from the debugger, so a watch window shows only the matching public
        /// property and not the same value twice.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly SecT securityKind;

        /// <summary>
        /// The CompilationMapping index on each property gives the field's position, running 0 to
        /// 13. Keep the indexes in constructor order if a field is added or reordered.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public SecT SecT => this.securityKind;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string symbolText;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public string Symbol => this.symbolText;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string displayName;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public string Name => this.displayName;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly ExchangeCode exchangeKind;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
        public ExchangeCode Exchange => this.exchangeKind;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string exchangeLabel;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
        public string ExchangeName => this.exchangeLabel;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int decimals;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
        public int DecsNum => this.decimals;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int orderDecimals;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
        public int OrdDecsNum => this.orderDecimals;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly bool isCompliant;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
        public bool Compliance => this.isCompliant;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string shortSellFlag;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
        public string ShortSellingFlag => this.shortSellFlag;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int temporaryPostValue;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
        public int TemporaryPost => this.temporaryPostValue;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string exdvText;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
        public string EXDV => this.exdvText;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string symbolCodeText;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
        public string SymbolCode => this.symbolCodeText;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string loansMarker;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 12)]
        public string LoansM => this.loansMarker;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly System.Tuple<MarginTerm [], MarginTerm []> marginTermPair;

        /// <summary>
        /// Hands out the same tuple held in the field. The tuple itself is immutable, but its
        /// arrays are not, so callers can change elements in place.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 13)]
        public System.Tuple<MarginTerm [], MarginTerm []> MrgnTTs => this.marginTermPair;
        /// <summary>
        /// Formats the whole object with F#'s structured "%A" printer, using the "+" flag. Each
        /// call builds a new PrintfFormat, so this suits logging and diagnostics rather than hot
        /// paths.
        /// </summary>
        public override string ToString ()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<
                SymbolInfo,
                string
            >> (new Microsoft.FSharp.Core.PrintfFormat<
                Microsoft.FSharp.Core.FSharpFunc<
                    SymbolInfo, string>, Microsoft.FSharp.Core.Unit, string, string, SymbolInfo>("%+A")).Invoke (this);
        }
        /// <summary>
        /// Orders first by securityKind, then by the ordinal order of symbolText, and leaves every
        /// remaining field to ComparisonHelpers.CompareSymbolInfo. A null argument returns 1, so
        /// null sorts before any instance.
        /// </summary>
        public int CompareTo (SymbolInfo obj)
        {
            if (this is SymbolInfo x)
                if (obj is SymbolInfo y) {
                    // Uses the < and > operators on SecT to produce -1, 0 or 1. A difference in
                    // kind decides the order before the symbol text is looked at.
                    var c = x.securityKind < y.securityKind ? -1 : (x.securityKind > y.securityKind ? 1 : 0);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    // CompareOrdinal compares UTF-16 code units and returns their difference
                    // rather than just -1 or 1. For "AB" against "AC", the result is 'B' minus
                    // 'C', which is -1, and it is returned at once. Callers must test only the
                    // sign.
                    c = System.String.CompareOrdinal (x.symbolText, y.symbolText);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    // Reached only when both the kind and the symbol text tie. The helper decides
                    // the order of the remaining fields.
                    return Trading.Orders.ComparisonHelpers.CompareSymbolInfo (x, y, null);
                }
                else return 1;
            else if (obj is null) return 0;
            else return -1;
        }
        /// <summary>
        /// The cast throws InvalidCastException for an object of any other type. A null argument
        /// goes through the cast and reaches the typed overload, which returns 1.
        /// </summary>
        public int CompareTo (object obj)
        {
            return CompareTo ((SymbolInfo) obj);
        }
        /// <summary>
        /// Works like the typed CompareTo but passes comp to the helper for the fields it compares.
        /// The cast on the first line rejects a non-SymbolInfo argument with InvalidCastException
        /// before any comparison runs.
        /// </summary>
        public int CompareTo (object obj, System.Collections.IComparer comp)
        {
            var y = (SymbolInfo) obj;
            if (this is SymbolInfo x)
                if ((SymbolInfo) obj is SymbolInfo) {
                    // The leading two keys are compared the same way as in the typed overload,
                    // without using comp, so comp can only affect fields after securityKind and
                    // symbolText.
                    var c = x.securityKind < y.securityKind ? -1 : (x.securityKind > y.securityKind ? 1 : 0);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    c = System.String.CompareOrdinal (x.symbolText, y.symbolText);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    return Trading.Orders.ComparisonHelpers.CompareSymbolInfoWith (comp, x, y, null);
                }
                else return 1;
            else if (obj is null) return 0;
            else return -1;
        }
        /// <summary>
        /// The whole hash comes from ComparisonHelpers.HashSymbolInfo, using the given comparer.
        /// Equal instances must hash alike, so any change to the fields checked by Equals has to be
        /// matched there.
        /// </summary>
        public int GetHashCode (System.Collections.IEqualityComparer comp) {
            return this is SymbolInfo x? Trading.Orders.ComparisonHelpers.HashSymbolInfo (comp, x, null) : 0;
        }
        /// <summary>
        /// Uses F#'s generic equality comparer, so the plain hash and the comparer-based hash agree
        /// when given that comparer.
        /// </summary>
        public sealed override int GetHashCode () {
            return GetHashCode (LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Checks seven fields in order, stopping at the first mismatch: securityKind, symbolText,
        /// displayName, exchangeKind, exchangeLabel, decimals and orderDecimals. Only then does it
        /// hand the pair and comp to EqualSymbolInfoWith. Any object that is not a SymbolInfo,
        /// including null, gives false.
        /// </summary>
        public bool Equals (object obj, System.Collections.IEqualityComparer comp)
        {
            if (this is SymbolInfo x)
                if (obj is SymbolInfo y)
                    if (x.securityKind == y.securityKind) {
                        // string.Equals is ordinal and case-sensitive, and two null strings count
                        // as equal.
                        if (string.Equals (x.symbolText, y.symbolText)) {
                            if (string.Equals (x.displayName, y.displayName)) {
                                if (x.exchangeKind == y.exchangeKind) {
                                    if (string.Equals (x.exchangeLabel, y.exchangeLabel)) {
                                        if (x.decimals == y.decimals) {
                                            if (x.orderDecimals == y.orderDecimals) return Trading.Orders.ComparisonHelpers.EqualSymbolInfoWith (x, y, comp, null);
                                            else return false;
                                        }
                                        else return false;
                                    }
                                    else return false;
                                }
                                else return false;
                            }
                            else return false;
                        }
                        else return false;
                    }
                    else return false;
                else return false;
            else return obj is null;
        }
        /// <summary>
        /// Checks only securityKind, symbolText, displayName and exchangeKind inline, then leaves
        /// every later field to ComparisonHelpers.EqualSymbolInfo. This is a shorter inline list
        /// than the comparer-taking overload checks before its helper. A null argument returns
        /// false.
        /// </summary>
        public bool Equals (SymbolInfo obj) {
            if (this is SymbolInfo x)
                if (obj is SymbolInfo y)
                    if (x.securityKind == y.securityKind) {
                        if (string.Equals (x.symbolText, y.symbolText)) {
                            if (string.Equals (x.displayName, y.displayName)) {
                                if (x.exchangeKind == y.exchangeKind) return Trading.Orders.ComparisonHelpers.EqualSymbolInfo (x, y, null);
                                else return false;
                            }
                            else return false;
                        }
                        else return false;
                    }
                    else return false;
                else return false;
            else return obj is null;
        }
        /// <summary>
        /// The "as" cast turns an object of another type into null, and the typed Equals returns
        /// false for null, so a mismatched type gives false instead of throwing.
        /// </summary>
        public sealed override bool Equals (object obj) {
            return Equals (obj as SymbolInfo);
        }
    }

    // ## 标的配置信息 - SA 项
    [System.Serializable]
    public sealed class SymbolInfoSA : System.IEquatable<SymbolInfoSA>, System.Collections.IStructuralEquatable, System.IComparable<SymbolInfoSA>, System.IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Both strings are stored as given, and null is accepted. Comparison, hashing and equality
        /// all treat a null field as a value in its own right.
        /// </summary>
        public SymbolInfoSA (string shortSellingFlag, string eXDV)
        {
            shortSellFlag = shortSellingFlag;
            exdvText = eXDV;
        }

        /// <summary>
        /// Hidden from the debugger in the same way as the SymbolInfo fields, so only
        /// ShortSellingFlag and EXDV show up.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string shortSellFlag;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public string ShortSellingFlag => this.shortSellFlag;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string exdvText;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public string EXDV => this.exdvText;
        public override string ToString ()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<
                SymbolInfoSA,
                string
            >> (new Microsoft.FSharp.Core.PrintfFormat<
                Microsoft.FSharp.Core.FSharpFunc<
                    SymbolInfoSA, string>, Microsoft.FSharp.Core.Unit, string, string, SymbolInfoSA>("%+A")).Invoke (this);
        }
        /// <summary>
        /// Orders by shortSellFlag and then by exdvText, both compared ordinally. A null string
        /// sorts before any non-null string, and two nulls tie. A null argument returns 1.
        /// </summary>
        public int CompareTo (SymbolInfoSA obj)
        {
            if (this is SymbolInfoSA x)
                if (obj is SymbolInfoSA y) {
                    var c = System.String.CompareOrdinal (x.shortSellFlag, y.shortSellFlag);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    // The second key's ordinal difference is returned as it is, so the result can
                    // be any int and not just -1, 0 or 1.
                    return System.String.CompareOrdinal (x.exdvText, y.exdvText);
                }
                else return 1;
            else if (obj is null) return 0;
            else return -1;
        }
        /// <summary>
        /// An argument of another type throws InvalidCastException from the cast. A null argument
        /// reaches the typed overload and returns 1.
        /// </summary>
        public int CompareTo (object obj)
        {
            return CompareTo ((SymbolInfoSA) obj);
        }
        /// <summary>
        /// comp is never consulted. The result is the same as the typed CompareTo, by the ordinal
        /// order of shortSellFlag and then exdvText.
        /// </summary>
        public int CompareTo (object obj, System.Collections.IComparer comp)
        {
            var y = (SymbolInfoSA) obj;
            if (this is SymbolInfoSA x)
                if ((SymbolInfoSA) obj is SymbolInfoSA) {
                    var c = System.String.CompareOrdinal (x.shortSellFlag, y.shortSellFlag);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    return System.String.CompareOrdinal (x.exdvText, y.exdvText);
                }
                else return 1;
            else if (obj is null) return 0;
            else return -1;
        }
        /// <summary>
        /// Folds the two fields in reverse order, exdvText first, starting from a seed of 0. comp
        /// is not used, and each string supplies its own GetHashCode.
        /// </summary>
        public int GetHashCode (System.Collections.IEqualityComparer comp) {
            if (this is SymbolInfoSA x) {
                var i = 0;
                // With i at 0, the shift term is 0, so afterExdv is just -1640531527 plus the hash
                // of exdvText. A null exdvText adds 0, giving -1640531527.
                var afterExdv = -1640531527 + ((object) x.exdvText != null ? x.exdvText.GetHashCode () : 0) + ((i <<6) + (i >>2));
                // Mixes afterExdv by adding its value shifted left 6 and right 2 (an arithmetic
                // shift) to the seed constant and the hash of shortSellFlag. Integer overflow
                // wraps around, because the code runs in the default unchecked context.
                return -1640531527 + ((object) x.shortSellFlag != null ? x.shortSellFlag.GetHashCode () : 0) + ((afterExdv <<6) + (afterExdv >>2));
            }
            else return 0;
        }
        /// <summary>
        /// Delegates to the comparer overload, which ignores its comparer here, so both forms
        /// return the same value.
        /// </summary>
        public sealed override int GetHashCode () {
            return GetHashCode (LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Equal when both strings match ordinally. comp is not used, so this gives the same result
        /// as the typed Equals.
        /// </summary>
        public bool Equals (object obj, System.Collections.IEqualityComparer comp)
        {
            if (this is SymbolInfoSA x) {
                if (obj is SymbolInfoSA y) {
                    if (string.Equals (x.shortSellFlag, y.shortSellFlag)) return string.Equals (x.exdvText, y.exdvText);
                    else return false;
                }
                else return false;
            }
            else return obj is null;
        }
        /// <summary>
        /// Two instances whose flags are both null and whose EXDV texts are equal count as equal.
        /// </summary>
        public bool Equals (SymbolInfoSA obj) {
            if (this is SymbolInfoSA x) {
                if (obj is SymbolInfoSA y) {
                    if (string.Equals (x.shortSellFlag, y.shortSellFlag)) return string.Equals (x.exdvText, y.exdvText);
                    else return false;
                }
                else return false;
            }
            else return obj is null;
        }
        /// <summary>
        /// An argument that is not a SymbolInfoSA becomes null through "as" and compares as false.
        /// </summary>
        public sealed override bool Equals (object obj) {
            return Equals (obj as SymbolInfoSA);
        }
    }

    // ## 标的配置信息 - Price 项
    [System.Serializable]
    public sealed class SymbolInfoPrice : System.IEquatable<SymbolInfoPrice>, System.Collections.IStructuralEquatable, System.IComparable<SymbolInfoPrice>, System.IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Each optional value is an F# option. None is held as null, so a field can be null
        /// without that being an error. The time option wraps a pair of ints, and the status and
        /// compare values are plain ints.
        /// </summary>
        public SymbolInfoPrice (Microsoft.FSharp.Core.FSharpOption<decimal> currentPriceOpt, Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>> currentPriceTimeOpt, Microsoft.FSharp.Core.FSharpOption<decimal> changeOpt, Microsoft.FSharp.Core.FSharpOption<decimal> percentageChangeOpt, int currentPriceStatus, int currentPriceCompare)
        {
            currentPriceOption = currentPriceOpt;
            currentPriceTimeOption = currentPriceTimeOpt;
            changeOption = changeOpt;
            percentageChangeOption = percentageChangeOpt;
            currentPriceStatusCode = currentPriceStatus;
            currentPriceCompareValue = currentPriceCompare;
        }

        /// <summary>
        /// Hidden from the debugger, as in the other classes, so only the six properties are shown.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Microsoft.FSharp.Core.FSharpOption<decimal> currentPriceOption;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public Microsoft.FSharp.Core.FSharpOption<decimal> CurrentPriceOpt => this.currentPriceOption;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>> currentPriceTimeOption;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>> CurrentPriceTimeOpt => this.currentPriceTimeOption;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Microsoft.FSharp.Core.FSharpOption<decimal> changeOption;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public Microsoft.FSharp.Core.FSharpOption<decimal> ChangeOpt => this.changeOption;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Microsoft.FSharp.Core.FSharpOption<decimal> percentageChangeOption;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
        public Microsoft.FSharp.Core.FSharpOption<decimal> PercentageChangeOpt => this.percentageChangeOption;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int currentPriceStatusCode;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
        public int CurrentPriceStatus => this.currentPriceStatusCode;

        [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int currentPriceCompareValue;

        [Microsoft.FSharp.Core.CompilationMapping (Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
        public int CurrentPriceCompare => this.currentPriceCompareValue;
        public override string ToString ()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<
                SymbolInfoPrice,
                string
            >> (new Microsoft.FSharp.Core.PrintfFormat<
                Microsoft.FSharp.Core.FSharpFunc<
                    SymbolInfoPrice, string>, Microsoft.FSharp.Core.Unit, string, string, SymbolInfoPrice>("%+A")).Invoke (this);
        }
        /// <summary>
        /// Orders by currentPriceOption and then by currentPriceTimeOption, using F# generic
        /// comparison, where None sorts before any Some. The remaining fields are left to
        /// ComparisonHelpers.CompareSymbolInfoPrice. A null argument returns 1.
        /// </summary>
        public int CompareTo (SymbolInfoPrice obj)
        {
            if (this is SymbolInfoPrice x)
                if (obj is SymbolInfoPrice y) {
                    // A tie on price falls through to the time comparison. The Tuple<int, int>
                    // inside is compared element by element, first item first.
                    var c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (LanguagePrimitives.GenericComparer, x.currentPriceOption, y.currentPriceOption);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    // Only a negative time result returns here. A zero or positive c goes to the
                    // helper together with the pair.
                    c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>>> (LanguagePrimitives.GenericComparer, x.currentPriceTimeOption, y.currentPriceTimeOption);
                    if (c < 0) return c;
                    return Trading.Orders.ComparisonHelpers.CompareSymbolInfoPrice (x, y, c, null);
                }
                else return 1;
            else if (obj is null) return 0;
            else return -1;
        }
        /// <summary>
        /// A non-SymbolInfoPrice argument throws InvalidCastException from the cast. A null
        /// argument returns 1 from the typed overload.
        /// </summary>
        public int CompareTo (object obj)
        {
            return CompareTo ((SymbolInfoPrice) obj);
        }
        /// <summary>
        /// Same shape as the typed CompareTo, but comp is used for both option comparisons and is
        /// also passed to the helper.
        /// </summary>
        public int CompareTo (object obj, System.Collections.IComparer comp)
        {
            var y = (SymbolInfoPrice) obj;
            if (this is SymbolInfoPrice x)
                if ((SymbolInfoPrice) obj is SymbolInfoPrice) {
                    // The cast on the first line has already rejected a mismatched type, so y is a
                    // SymbolInfoPrice here or, for a null argument, null.
                    var c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (comp, x.currentPriceOption, y.currentPriceOption);
                    if (c < 0) return c;
                    if (c > 0) return c;
                    c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>>> (comp, x.currentPriceTimeOption, y.currentPriceTimeOption);
                    if (c < 0) return c;
                    return Trading.Orders.ComparisonHelpers.CompareSymbolInfoPriceWith (comp, x, y, c, null);
                }
                else return 1;
            else if (obj is null) return 0;
            else return -1;
        }
        /// <summary>
        /// Folds all six fields in reverse declaration order, from currentPriceCompareValue back to
        /// currentPriceOption. Each step adds the seed constant, the field's hash and the previous
        /// total shifted left 6 plus shifted right 2. The options are hashed through comp, and the
        /// two ints add in directly.
        /// </summary>
        public int GetHashCode (System.Collections.IEqualityComparer comp) {
            if (this is SymbolInfoPrice x) {
                var i = 0;
                // Starting from i at 0, a currentPriceCompareValue of 1 gives afterCompare as
                // -1640531527 + 1, which is -1640531526, and that value seeds the next step.
                var afterCompare = -1640531527 + x.currentPriceCompareValue + ((i <<6) + (i >>2));
                var afterStatus = -1640531527 + x.currentPriceStatusCode + ((afterCompare <<6) + (afterCompare >>2));
                var afterPercentageChange = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (comp, x.percentageChangeOption) + ((afterStatus <<6) + (afterStatus >>2));
                var afterChange = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (comp, x.changeOption) + ((afterPercentageChange <<6) + (afterPercentageChange >>2));
                var afterTime = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>>> (comp, x.currentPriceTimeOption) + ((afterChange <<6) + (afterChange >>2));
                // The price option is folded in last, so it passes through the fewest shifts. A
                // None option hashes through the generic intrinsic, with no null dereference.
                // Overflow wraps.
                return -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (comp, x.currentPriceOption) + ((afterTime <<6) + (afterTime >>2));
            }
            else return 0;
        }
        /// <summary>
        /// Uses F#'s generic equality comparer, matching how the options are hashed in the comparer
        /// overload.
        /// </summary>
        public sealed override int GetHashCode () {
            return GetHashCode (LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Checks all six fields in declaration order and stops at the first difference. The four
        /// options are compared with comp, and the two ints with ==. Two None options are equal,
        /// and None never equals Some.
        /// </summary>
        public bool Equals (object obj, System.Collections.IEqualityComparer comp)
        {
            if (this is SymbolInfoPrice x) {
                if (obj is SymbolInfoPrice y) {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (comp, x.currentPriceOption, y.currentPriceOption)) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>>> (comp, x.currentPriceTimeOption, y.currentPriceTimeOption)) {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (comp, x.changeOption, y.changeOption)) {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (comp, x.percentageChangeOption, y.percentageChangeOption)) {
                                    // Status and compare values are plain ints, so they are
                                    // compared directly and never reach comp.
                                    if (x.currentPriceStatusCode == y.currentPriceStatusCode) return x.currentPriceCompareValue == y.currentPriceCompareValue;
                                    else return false;
                                }
                                else return false;
                            }
                            else return false;
                        }
                        else return false;
                    }
                    else return false;
                }
                else return false;
            }
            else return obj is null;
        }
        /// <summary>
        /// Checks the same six fields in the same order as the comparer overload, but compares the
        /// options with F#'s default equivalence-relation equality rather than a passed comparer. A
        /// null argument returns false.
        /// </summary>
        public bool Equals (SymbolInfoPrice obj) {
            if (this is SymbolInfoPrice x) {
                if (obj is SymbolInfoPrice y) {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (x.currentPriceOption, y.currentPriceOption)) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int, int>>> (x.currentPriceTimeOption, y.currentPriceTimeOption)) {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (x.changeOption, y.changeOption)) {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<decimal>> (x.percentageChangeOption, y.percentageChangeOption)) {
                                    if (x.currentPriceStatusCode == y.currentPriceStatusCode) return x.currentPriceCompareValue == y.currentPriceCompareValue;
                                    else return false;
                                }
                                else return false;
                            }
                            else return false;
                        }
                        else return false;
                    }
                    else return false;
                }
                else return false;
            }
            else return obj is null;
        }
        /// <summary>
        /// An object of another type becomes null through "as", so the typed Equals returns false
        /// instead of throwing.
        /// </summary>
        public sealed override bool Equals (object obj) {
            return Equals (obj as SymbolInfoPrice);
        }
    }
}
