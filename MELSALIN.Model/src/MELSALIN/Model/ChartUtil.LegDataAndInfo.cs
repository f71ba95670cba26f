/*
 * Holds the closure classes that turn a JSON "LegList" of decimal rows, plus a set of column
 * names, into a ChDatum array, with helpers to find a column's position and to format one indexed
 * nullable decimal. It also defines two structurally compared types: ChartLayout, a two-case
 * value, and ChartInfo, a record of symbol, security type and exchange pairs. The parse path
 * starts in LegListParser, which is given the column names. It binds a parser that reads "LegList"
 * through JTokenNestedDecimals, whose captured converter is JTokenDecimalValues. LegChDataBinder
 * then passes the names and the rows to ChartUtil.toChData and lifts the result back into the
 * parser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Trading.SeriesData;

namespace MELSALIN.Model
{
  public static partial class ChartUtil
  {
    /// <summary>
    /// Curried three-argument string formatter. Applying the first string returns the rest of the
    /// function wrapped in IntToStringFuncWrapper.
    /// </summary>
    [Serializable]
    internal sealed class FormatRowClosure : FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>> innerFunc;

      [DebuggerNonUserCode]
      internal FormatRowClosure(FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>> innerFunc)
      {
        this.innerFunc = innerFunc;
      }

      /// <summary>
      /// Partially applies the stored printf function to the first string and wraps the int -&gt;
      /// string -&gt; string remainder that comes back.
      /// </summary>
      public override FSharpFunc<int, FSharpFunc<string, string>> Invoke(string value) => new IntToStringFuncWrapper(this.innerFunc.Invoke(value));
    }

    /// <summary>
    /// Formats one entry of the captured nullable-decimal array as "name[index], value" for
    /// diagnostic text.
    /// </summary>
    [Serializable]
    internal sealed class NullableValueFormatter : FSharpFunc<Tuple<string, int>, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Decimal?[] decimalValues;

      [DebuggerNonUserCode]
      internal NullableValueFormatter(Decimal?[] decimalValues)
      {
        this.decimalValues = decimalValues;
      }

      /// <summary>
      /// Any exception while reading or formatting the value is caught, not thrown. That covers an
      /// index outside the array and a null array. In that case the value part becomes the error
      /// marker, so name "Px" with a bad index 7 gives "Px[7], ### ERR ###".
      /// </summary>
      public override string Invoke(Tuple<string, int> tupledArg)
      {
        string name = tupledArg.Item1;
        int index = tupledArg.Item2;
        string relativeNo;
        try
        {
          // %A renders the Decimal? with F#'s structural printer, so a null entry still produces
          // text instead of throwing.
          relativeNo = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Decimal?, string>>(new PrintfFormat<FSharpFunc<Decimal?, string>, Unit, string, string>("%A")).Invoke(this.decimalValues[index]);
        }
        catch (Exception)
        {
          relativeNo = "### ERR ###";
        }
        // The "%s[%d], %s" format yields a curried string -> int -> string -> string function.
        // InvokeFast supplies all three arguments in one call, here name, index and the formatted
        // value.
        return FSharpFunc<string, int>.InvokeFast<string, string>(new FormatRowClosure(ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, int, string>>("%s[%d], %s"))), name, index, relativeNo);
      }
    }

    /// <summary>
    /// Forwards Invoke to the wrapped string -&gt; string function unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ComposedStringFunc : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> wrappedFunc;

      [DebuggerNonUserCode]
      internal ComposedStringFunc(FSharpFunc<string, string> wrappedFunc)
      {
        this.wrappedFunc = wrappedFunc;
      }

      public override string Invoke(string value) => this.wrappedFunc.Invoke(value);
    }

    /// <summary>
    /// Applies the int argument to the stored curried function and wraps the string -&gt; string
    /// result in ComposedStringFunc.
    /// </summary>
    [Serializable]
    internal sealed class LengthReportFormatter : FSharpFunc<int, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<string, string>> innerFunc;

      [DebuggerNonUserCode]
      internal LengthReportFormatter(FSharpFunc<int, FSharpFunc<string, string>> innerFunc)
      {
        this.innerFunc = innerFunc;
      }

      public override FSharpFunc<string, string> Invoke(int value) => new ComposedStringFunc(this.innerFunc.Invoke(value));
    }

    /// <summary>
    /// Predicate that tests a candidate against the captured name.
    /// </summary>
    [Serializable]
    internal sealed class NameMatcher : FSharpFunc<string, bool>
    {
      public string expectedName;

      [DebuggerNonUserCode]
      internal NameMatcher(string expectedName)
      {
        this.expectedName = expectedName;
      }

      /// <summary>
      /// Uses ordinal, case-sensitive string equality, and two nulls count as equal.
      /// </summary>
      public override bool Invoke(string y) => string.Equals(this.expectedName, y);
    }

    /// <summary>
    /// Maps a column name to its position in the captured array.
    /// </summary>
    [Serializable]
    internal sealed class ColumnIndexLookup : FSharpFunc<string, int>
    {
      public string[] cols;

      [DebuggerNonUserCode]
      internal ColumnIndexLookup(string[] cols)
      {
        this.cols = cols;
      }

      /// <summary>
      /// Returns the first matching position, so duplicate names resolve to the earliest one. For
      /// cols ["Date","Open","Open"], "Open" gives 1 and "Close" gives -1.
      /// </summary>
      public override int Invoke(string s)
      {
        FSharpOption<int> fsharpOption = ArrayModule.TryFindIndex<string>(new NameMatcher(s), this.cols);
        // F# represents a None option as null, so -1 here means no column matched.
        return fsharpOption == null ? -1 : fsharpOption.Value;
      }
    }

    /// <summary>
    /// Holds a fixed list of column indexes and converts each row of values with
    /// ChartUtil.toChDatum.
    /// </summary>
    [Serializable]
    internal sealed class ChDatumBuilder : FSharpFunc<Decimal?[], ChDatum>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpList<int> columnIndexes;

      [DebuggerNonUserCode]
      internal ChDatumBuilder(FSharpList<int> columnIndexes)
      {
        this.columnIndexes = columnIndexes;
      }

      public override ChDatum Invoke(Decimal?[] ns) => ChartUtil.toChDatum(this.columnIndexes, ns);
    }

    /// <summary>
    /// Adapts any sequence of nullable decimals to the array-based converter, so a leg row can be
    /// any IEnumerable.
    /// </summary>
    [Serializable]
    internal sealed class LegToDatumMapper<T> : FSharpFunc<T, ChDatum> where T : IEnumerable<Decimal?>
    {
      public FSharpFunc<Decimal?[], ChDatum> toChDatum;

      [DebuggerNonUserCode]
      internal LegToDatumMapper(FSharpFunc<Decimal?[], ChDatum> toChDatum)
      {
        this.toChDatum = toChDatum;
      }

      /// <summary>
      /// Copies the sequence into a new array on every call, so the source is enumerated once per
      /// invocation.
      /// </summary>
      public override ChDatum Invoke(T x) => this.toChDatum.Invoke(ArrayModule.OfSeq<Decimal?>(x));
    }

    /// <summary>
    /// Reads a token's values as strings via JsonParseUtil.values.
    /// </summary>
    [Serializable]
    internal sealed class JTokenStringValues : FSharpFunc<JToken, IEnumerable<string>>
    {
      [DebuggerNonUserCode]
      internal JTokenStringValues()
      {
      }

      public override IEnumerable<string> Invoke(JToken jt) => JsonParseUtil.values<string>(jt);
    }

    /// <summary>
    /// Reads a token's values as nullable decimals via JsonParseUtil.values.
    /// </summary>
    [Serializable]
    internal sealed class JTokenDecimalValues : FSharpFunc<JToken, IEnumerable<Decimal?>>
    {
      [DebuggerNonUserCode]
      internal JTokenDecimalValues()
      {
      }

      public override IEnumerable<Decimal?> Invoke(JToken jt) => JsonParseUtil.values<Decimal?>(jt);
    }

    /// <summary>
    /// Reads a token as a sequence of decimal sequences, using the captured converter for the inner
    /// level.
    /// </summary>
    [Serializable]
    internal sealed class JTokenNestedDecimals : FSharpFunc<JToken, IEnumerable<IEnumerable<Decimal?>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<JToken, IEnumerable<Decimal?>> converter;

      [DebuggerNonUserCode]
      internal JTokenNestedDecimals(FSharpFunc<JToken, IEnumerable<Decimal?>> converter)
      {
        this.converter = converter;
      }

      /// <summary>
      /// Hands the captured converter and the token to JsonParseUtil.valuesAs.
      /// </summary>
      public override IEnumerable<IEnumerable<Decimal?>> Invoke(JToken jt) => JsonParseUtil.valuesAs<JToken, IEnumerable<Decimal?>>(this.converter, jt);
    }

    /// <summary>
    /// Second half of the LegList parser. It pairs the already-parsed rows with the captured column
    /// names.
    /// </summary>
    [Serializable]
    internal sealed class LegChDataBinder : FSharpFunc<IEnumerable<IEnumerable<Decimal?>>, JsonParseUtil.JsonParser<ChDatum[]>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerable<string> columnNames;

      [DebuggerNonUserCode]
      internal LegChDataBinder(IEnumerable<string> columnNames)
      {
        this.columnNames = columnNames;
      }

      /// <summary>
      /// Column names are copied to an array before toChData runs. Return wraps the finished
      /// ChDatum array as a parser result, so this step reads no further JSON.
      /// </summary>
      public override JsonParseUtil.JsonParser<ChDatum[]> Invoke(IEnumerable<IEnumerable<Decimal?>> legValues) => JsonParseUtil.jparser.Return<ChDatum[]>(ChartUtil.toChData<IEnumerable<Decimal?>>(ArrayModule.OfSeq<string>(this.columnNames), legValues));
    }

    /// <summary>
    /// Given the column names, it builds a parser that produces ChDatum values from the "LegList"
    /// property.
    /// </summary>
    [Serializable]
    internal sealed class LegListParser : FSharpFunc<IEnumerable<string>, JsonParseUtil.JsonParser<ChDatum[]>>
    {
      [DebuggerNonUserCode]
      internal LegListParser()
      {
      }

      public override JsonParseUtil.JsonParser<ChDatum[]> Invoke(IEnumerable<string> columnNames)
      {
        JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
        // Bind runs the "LegList" reader first, then feeds its nested rows into LegChDataBinder.
        // If the property cannot be read, the binder is never reached.
        return jparser.Bind<IEnumerable<IEnumerable<Decimal?>>, ChDatum[]>(JsonParseUtil.atAs<IEnumerable<IEnumerable<Decimal?>>>("LegList", new JTokenNestedDecimals(new JTokenDecimalValues())), new LegChDataBinder(columnNames));
      }
    }

    /// <summary>
    /// Two-case union whose cases are held as shared instances: tag 0 is CLInTab and tag 1 is
    /// CLFull.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ChartLayout : IEquatable<ChartUtil.ChartLayout>, IStructuralEquatable, IComparable<ChartUtil.ChartLayout>, IComparable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ChartUtil.ChartLayout _unique_CLInTab = new ChartUtil.ChartLayout(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ChartUtil.ChartLayout _unique_CLFull = new ChartUtil.ChartLayout(1);

      [DebuggerNonUserCode]
      internal ChartLayout(int _tag)
      {
        this._tag = _tag;
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static ChartUtil.ChartLayout CLInTab
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get => ChartUtil.ChartLayout._unique_CLInTab;
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsCLInTab => this.Tag == 0;

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static ChartUtil.ChartLayout CLFull
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get => ChartUtil.ChartLayout._unique_CLFull;
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsCLFull => this.Tag == 1;

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag => this._tag;

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChartUtil.ChartLayout, string>>(new PrintfFormat<FSharpFunc<ChartUtil.ChartLayout, string>, Unit, string, string>("%+0.8A")).Invoke(this);

      /// <summary>
      /// Ordering follows the tag, so CLInTab compares below CLFull: 0 - 1 gives -1. A null sorts
      /// before any instance.
      /// </summary>
      public int CompareTo(ChartUtil.ChartLayout obj) => this != null ? (obj != null ? this._tag - obj._tag : 1) : (obj != null ? -1 : 0);

      /// <summary>
      /// Casting a non-ChartLayout argument throws InvalidCastException.
      /// </summary>
      public int CompareTo(object obj) => this.CompareTo((ChartUtil.ChartLayout) obj);

      public int CompareTo(object obj, IComparer comp)
      {
        ChartUtil.ChartLayout y = (ChartUtil.ChartLayout) obj;
        return this != null ? (y != null ? this._tag - y._tag : 1) : (y != null ? -1 : 0);
      }

      /// <summary>
      /// The hash is the tag itself, so the two cases hash to 0 and 1.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) => this != null ? this._tag : 0;

      public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Equality depends only on the tag. Any non-ChartLayout object is unequal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;
        return obj is ChartUtil.ChartLayout && this._tag == ((ChartUtil.ChartLayout) obj)._tag;
      }

      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChartUtil.ChartLayout, string>>(new PrintfFormat<FSharpFunc<ChartUtil.ChartLayout, string>, Unit, string, string>("%A")).Invoke(this);

      public bool Equals(ChartUtil.ChartLayout obj) => this != null ? obj != null && this._tag == obj._tag : obj == null;

      public sealed override bool Equals(object obj) => obj is ChartUtil.ChartLayout && this.Equals((ChartUtil.ChartLayout) obj);
    }

    /// <summary>
    /// Record of a symbol, its security type and an array of (string, exchange code) pairs, with F#
    /// structural equality, hashing and ordering.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ChartInfo : IEquatable<ChartUtil.ChartInfo>, IStructuralEquatable, IComparable<ChartUtil.ChartInfo>, IComparable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal CommonType.SymbolInfo symbolInfo;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BaseDef.SecT secType;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Tuple<string, BaseDef.ExchangeCode>[] exInfos;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public CommonType.SymbolInfo SInfo => this.symbolInfo;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public BaseDef.SecT SecT => this.secType;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public Tuple<string, BaseDef.ExchangeCode>[] ExInfos => this.exInfos;

      public ChartInfo(CommonType.SymbolInfo sInfo, BaseDef.SecT secT, Tuple<string, BaseDef.ExchangeCode>[] exInfos)
      {
        this.symbolInfo = sInfo;
        this.secType = secT;
        this.exInfos = exInfos;
      }

      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChartUtil.ChartInfo, string>>(new PrintfFormat<FSharpFunc<ChartUtil.ChartInfo, string>, Unit, string, string>("%+A")).Invoke(this);

      /// <summary>
      /// Compares field by field in declaration order: symbol info first, then security type, then
      /// the exchange array. The first nonzero result decides, so records with different symbols
      /// never reach the later fields.
      /// </summary>
      public int CompareTo(ChartUtil.ChartInfo obj)
      {
        if (this == null)
          return obj != null ? -1 : 0;
        if (obj == null)
          return 1;
        int num = this.symbolInfo.CompareTo(obj.symbolInfo, LanguagePrimitives.GenericComparer);
        if (num < 0)
          return num;
        if (num > 0)
          return num;
        // The security type is compared through its underlying int value, which gives -1, 0 or 1.
        int ownSecType = (int) this.secType;
        BaseDef.SecT otherSecType = obj.secType;
        int secTypeOrder = ownSecType < (int) otherSecType ? -1 : (ownSecType > (int) otherSecType ? 1 : 0);
        // The exchange arrays are compared with F# generic structural comparison, element by
        // element.
        return secTypeOrder < 0 ? secTypeOrder : (secTypeOrder > 0 ? secTypeOrder : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(LanguagePrimitives.GenericComparer, this.exInfos, obj.exInfos));
      }

      public int CompareTo(object obj) => this.CompareTo((ChartUtil.ChartInfo) obj);

      /// <summary>
      /// Same ordering as the typed CompareTo, but the supplied comparer is passed down to the
      /// symbol info and exchange arrays.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        ChartUtil.ChartInfo chartInfo = (ChartUtil.ChartInfo) obj;
        if (this == null)
          return chartInfo != null ? -1 : 0;
        if (chartInfo == null)
          return 1;
        int num = this.symbolInfo.CompareTo(chartInfo.symbolInfo, comp);
        if (num < 0)
          return num;
        if (num > 0)
          return num;
        int ownSecType = (int) this.secType;
        BaseDef.SecT otherSecType = chartInfo.secType;
        int secTypeOrder = ownSecType < (int) otherSecType ? -1 : (ownSecType > (int) otherSecType ? 1 : 0);
        return secTypeOrder < 0 ? secTypeOrder : (secTypeOrder > 0 ? secTypeOrder : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(comp, this.exInfos, chartInfo.exInfos));
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        int num = 0;
        // Fields are mixed in reverse order: exInfos, then secType, then symbolInfo. Each step
        // adds the field hash and the previous value shifted left 6 and right 2 to a fixed
        // constant. Since num starts at 0, the first step is the constant plus the array's hash.
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(comp, this.exInfos) + ((num << 6) + (num >> 2)));
        num = -1640531527 + ((int) this.secType + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.symbolInfo.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        return num;
      }

      public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Non-generic structural equality, using the given comparer for the symbol info and the
      /// exchange arrays.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;
        if (!(obj is ChartUtil.ChartInfo))
          return false;
        ChartUtil.ChartInfo chartInfo = (ChartUtil.ChartInfo) obj;
        return this.symbolInfo.Equals(chartInfo.symbolInfo, comp) && this.secType == chartInfo.secType && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(comp, this.exInfos, chartInfo.exInfos);
      }

      /// <summary>
      /// Typed equality checks all three fields. The exchange arrays use F#'s equivalence-relation
      /// form of structural equality, element by element.
      /// </summary>
      public bool Equals(ChartUtil.ChartInfo obj) => this != null ? obj != null && this.symbolInfo.Equals(obj.symbolInfo) && this.secType == obj.secType && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(this.exInfos, obj.exInfos) : obj == null;

      /// <summary>
      /// Any object that is not a ChartInfo, including null, compares unequal.
      /// </summary>
      public sealed override bool Equals(object obj) => obj is ChartUtil.ChartInfo && this.Equals((ChartUtil.ChartInfo) obj);
    }
  }
}
