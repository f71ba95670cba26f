/*
 * Defines chart value types with hand-written structural equality, ordering and hashing.
 * LayoutBase holds seven doubles: its typed Equals treats NaN as equal to NaN, checking the first
 * three inline and the last four through cqn, while CompareTo walks the Fields array in
 * declaration order. DNodeValFromX and MDNodeValFromX are immutable records that only carry
 * data-node values. LoupeType is a three-case union (LoupeXY, LoupeX, LoupeNone) whose Tag,
 * CompareTo, Equals and GetHashCode all derive the same tag number by type tests before comparing
 * or hashing the case's tuple fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo;
using MisaNo.SeriesData;
using Trading;
using Trading.Chart;

namespace Trading
{
  namespace Chart
  {
    public static partial class BaseTypes
    {
      public sealed partial class LayoutBase : IEquatable<LayoutBase>, IStructuralEquatable, IComparable<LayoutBase>, IComparable, IStructuralComparable
      {
        /// <summary>
        /// Returns true only when all seven stored values match pairwise. For example, two layouts
        /// equal in every field except areaWidth pass the three inline checks here and are then
        /// rejected by cqn.
        /// </summary>
        public bool Equals(BaseTypes. LayoutBase obj)
        {
          // This method can be called with a null receiver, so both sides are checked. Two nulls
          // are equal, and null never equals a non-null value.
          if (this != null)
          {
            if (obj != null)
            {
              {
                double left = this.FirstValue;
                double right = obj.FirstValue;
                // Two NaN values count as equal here, so a layout with a missing value still
                // equals itself. Plain == would reject the pair, because NaN == NaN is false.
                if (left == right || (double.IsNaN(left) && double.IsNaN(right)))
                {
                  left = this.SecondValue;
                  right = obj.SecondValue;
                  if (left == right || (double.IsNaN(left) && double.IsNaN(right)))
                  {
                    left = this.ThirdValue;
                    right = obj.ThirdValue;
                    // The three values are checked in order: first, then second, then third. The
                    // remaining equality check runs only once all three match.
                    if (left == right || (double.IsNaN(left) && double.IsNaN(right))) return cqn(this, obj, null); else return false;
                  }
                  else
                    return false;
                }
                else
                  return false;
              }
            }
            else
              return false;
          }
          else
            return obj == null;
        }

        /// <summary>
        /// Routes object equality to the NaN-tolerant typed Equals, so collections that call
        /// Equals(object) use the same rule.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
          // Any object that is not a LayoutBase, including null, is unequal.
          BaseTypes. LayoutBase other = obj as BaseTypes. LayoutBase;
          if (other != null)
            return this.Equals(other);
          else
            return false;
        }

        // The record's fields, constructor and the rest of its equality and ordering. Fields are
        // compared and hashed in declaration order; doubles compare as F# does (NaN equal to NaN
        // under Equals, ordered through the generic comparer otherwise).
        public double FirstValue { get; }
        public double SecondValue { get; }
        public double ThirdValue { get; }
        /// <summary>
        /// The four values after the first three are internal readonly fields rather than
        /// properties. They take part in equality, ordering and Fields in this order.
        /// </summary>
        internal readonly double bMargin;
        internal readonly double rMarginPlus;
        internal readonly double areaHeight;
        internal readonly double areaWidth;
        /// <summary>
        /// Stores all seven values exactly as passed. NaN, negative and infinite values are
        /// accepted without checks.
        /// </summary>
        public LayoutBase(double firstValue, double secondValue, double thirdValue, double bMargin, double rMarginPlus, double areaHeight, double areaWidth)
        {
          FirstValue = firstValue; SecondValue = secondValue; ThirdValue = thirdValue;
          this.bMargin = bMargin; this.rMarginPlus = rMarginPlus; this.areaHeight = areaHeight; this.areaWidth = areaWidth;
        }
        /// <summary>
        /// Builds a fresh seven-element array on every read, so callers may not rely on a shared
        /// array. Indexes 0 to 6 follow constructor order, and cqn, CompareTo and Equals(object,
        /// IEqualityComparer) all depend on that order.
        /// </summary>
        internal double[] Fields { get { return new double[] { FirstValue, SecondValue, ThirdValue, bMargin, rMarginPlus, areaHeight, areaWidth }; } }
        // Equality of the fields after the first three, NaN equal to NaN.
        static bool cqn(LayoutBase a, LayoutBase b, Unit unitVar)
        {
          double[] x = a.Fields, y = b.Fields;
          // Starting at index 3 skips FirstValue, SecondValue and ThirdValue, which the caller has
          // already checked. Indexes 3 to 6 are bMargin, rMarginPlus, areaHeight and areaWidth.
          for (int i = 3; i < x.Length; i++)
            if (!(x[i] == y[i] || (double.IsNaN(x[i]) && double.IsNaN(y[i])))) return false;
          return true;
        }
        public int CompareTo(LayoutBase obj)
        {
          // Uses F#'s generic comparer, which decides only the NaN pairs that the numeric tests
          // cannot order.
          return CompareTo(obj, LanguagePrimitives.GenericComparer);
        }
        public int CompareTo(object obj)
        {
          // The cast throws InvalidCastException for a non-LayoutBase argument. A null argument
          // passes through and yields 1.
          return CompareTo((LayoutBase)obj);
        }
        public int CompareTo(object obj, IComparer comp)
        {
          LayoutBase other = (LayoutBase)obj;
          // A null other sorts below every layout.
          if (other == null) return 1;
          double[] x = Fields, y = other.Fields;
          // Returns the first nonzero field result, so earlier fields dominate. For example,
          // values starting (1, 5, ...) against (2, 0, ...) give -1 at index 0 without reading
          // index 1.
          for (int i = 0; i < x.Length; i++)
          {
            // The <, > and == tests settle every pair of ordinary numbers. Only when at least one
            // side is NaN do all three fail, and then the supplied comparer decides.
            int c = x[i] < y[i] ? -1 : x[i] > y[i] ? 1 : x[i] == y[i] ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x[i], y[i]);
            if (c != 0) return c;
          }
          return 0;
        }
        /// <summary>
        /// Compares all seven values with != and never consults comp. Any NaN field therefore makes
        /// this return false, even when a layout is compared with itself, unlike the typed Equals.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
          LayoutBase other = obj as LayoutBase;
          if (other == null) return false;
          double[] x = Fields, y = other.Fields;
          for (int i = 0; i < x.Length; i++)
            if (x[i] != y[i]) return false;
          return true;
        }
        public int GetHashCode(IEqualityComparer comp)
        {
          // Hashing lives in BaseTypes.LayoutBaseHashCode. Values that compare equal must still
          // hash alike there whenever the fields used for equality change.
          return BaseTypes.LayoutBaseHashCode(comp, this, null);
        }
        public sealed override int GetHashCode()
        {
          // Uses F#'s generic equality comparer, so the default hash matches the structural hash
          // taken with that comparer.
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
      }

      /// <summary>
      /// This is an immutable record tying a single data node to its values at an x position. Every
      /// field is set once in the constructor and is never reassigned.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.RecordType)]
      public sealed class DNodeValFromX
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SymbolDataNode symbolDataNode;
        /// <summary>
        /// This is an optional pair of a TypedValue and an optional int. Either level may be
        /// absent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<Tuple<TypedValue, FSharpOption<int>>> typedValueOpt;
        /// <summary>
        /// Maps one double to another. It is exposed through the DNodeVF property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<double, double> dNodeFunction;
        /// <summary>
        /// Each entry pairs a CalcNode with its plot info, a double series and a double value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double> > calcNodeVs;
        /// <summary>
        /// This is an optional double. The public property InterOpt exposes it unchanged.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<double> interOpt;

        /// <summary>
        /// The Field indices 0 to 4 record the F# field order, which matches the constructor's
        /// parameter order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public SymbolDataNode SymbolDataNode {
          get {
            return this.symbolDataNode;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<Tuple<TypedValue, FSharpOption<int>>> TypedValueOpt {
          get {
            return this.typedValueOpt;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpFunc<double, double> DNodeVF {
          get {
            return this.dNodeFunction;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double> > CalcNodeVs {
          get {
            return this.calcNodeVs;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<double> InterOpt {
          get {
            return this.interOpt;
          }
        }

        /// <summary>
        /// Stores each reference as given, with no null checks. The list, option and function
        /// objects are shared with the caller, not copied.
        /// </summary>
        public DNodeValFromX(BaseTypes.SymbolDataNode symbolDataNode, FSharpOption<Tuple<TypedValue, FSharpOption<int>>> typedValueOpt, FSharpFunc<double, double> dNodeVF, FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double> > calcNodeVs, FSharpOption<double> interOpt)
        {
          this.symbolDataNode = symbolDataNode;
          this.typedValueOpt = typedValueOpt;
          this.dNodeFunction = dNodeVF;
          this.calcNodeVs = calcNodeVs;
          this.interOpt = interOpt;
        }
      }

      /// <summary>
      /// This is the multi-node counterpart of DNodeValFromX. It holds several symbol data nodes,
      /// the per-calc-node values, and the style used to read them.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.RecordType)]
      public sealed class MDNodeValFromX
      {
        /// <summary>
        /// Holds the symbol data nodes that this record groups, as an F# list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<SymbolDataNode> symbolDataNodes;
        /// <summary>
        /// Uses the same tuple shape as DNodeValFromX.CalcNodeVs, so the same per-calc-node values
        /// can be carried for several nodes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double> > calcNodeVs;
        /// <summary>
        /// Gives the MDNCalcReadValueStyle that this record carries with its values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.MDNCalcReadValueStyle readValueStyle;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpList<SymbolDataNode> SymbolDataNodes {
          get {
            return this.symbolDataNodes;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double> > CalcNodeVs {
          get {
            return this.calcNodeVs;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public BaseTypes.MDNCalcReadValueStyle ReadValueStyle {
          get {
            return this.readValueStyle;
          }
        }

        /// <summary>
        /// Assigns the three values as passed, with no checks. The Field indices 0 to 2 on the
        /// properties follow this parameter order.
        /// </summary>
        public MDNodeValFromX(FSharpList<SymbolDataNode> symbolDataNodes, FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double> > calcNodeVs, BaseTypes.MDNCalcReadValueStyle readValueStyle)
        {
          this.symbolDataNodes = symbolDataNodes;
          this.calcNodeVs = calcNodeVs;
          this.readValueStyle = readValueStyle;
        }
      }

      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [CompilationMapping(SourceConstructFlags.SumType)]
      public abstract partial class LoupeType : IEquatable<LoupeType>, IStructuralEquatable, IComparable<LoupeType>, IComparable, IStructuralComparable
      {
        /// <summary>
        /// LoupeNone is a single shared instance, because the case has no data.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LoupeType _unique_LoupeNone = new _LoupeNone();

        /// <summary>
        /// Each call allocates a new LoupeXY around the given tuple. The tuple is not validated, so
        /// a null item is stored as is.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static LoupeType NewLoupeXY(Tuple<double, double, BaseTypes.MinMax> item)
        {
          return new LoupeXY(item);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLoupeXY
        {
          [DebuggerNonUserCode]
          get
          {
            // The case test is a type test, which matches the Tag mapping of LoupeXY to 0.
            return this is LoupeXY;
          }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static LoupeType NewLoupeX(Tuple<double, double> item)
        {
          // Each call allocates a new LoupeX around the given pair, unlike LoupeNone, which is
          // shared.
          return new LoupeX(item);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLoupeX
        {
          [DebuggerNonUserCode]
          get
          {
            return this is LoupeX;
          }
        }

        /// <summary>
        /// Always returns the same instance, so two LoupeNone values are also reference-equal.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LoupeType LoupeNone
        {
          [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
          get
          {
            return _unique_LoupeNone;
          }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLoupeNone
        {
          [DebuggerNonUserCode]
          get
          {
            // The case test checks the private _LoupeNone type rather than comparing against the
            // shared instance.
            return this is _LoupeNone;
          }
        }

        /// <summary>
        /// The constructor is internal, so only the three nested cases can derive from LoupeType.
        /// </summary>
        [DebuggerNonUserCode]
        internal LoupeType() { }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag 
        {
          [DebuggerNonUserCode]
          get
          {
            // Any value that is neither _LoupeNone nor LoupeX falls through to 0, so LoupeXY needs
            // no explicit test.
            LoupeType current = this;
            // The tags follow the union-case numbers: LoupeXY = 0, LoupeX = 1, LoupeNone = 2. The
            // same mapping is repeated inline in CompareTo, Equals and GetHashCode, so it must
            // stay identical everywhere.
            if (current is _LoupeNone) return 2;
            else if (current is LoupeX) return 1;
            else return 0;
          }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal string __DebugDisplay()
        {
          // The debugger display prints the value in F# %A format, with the case name and its
          // fields.
          return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BaseTypes.LoupeType, string>>(new PrintfFormat<FSharpFunc<BaseTypes.LoupeType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders by case tag first. Within a case it compares fields in order: for LoupeXY the
        /// first double, then the second, then MinMax; for LoupeX the two doubles. A null obj gives
        /// 1, and a null receiver gives 0 against null and -1 otherwise.
        /// </summary>
        public int CompareTo(LoupeType obj)
        {
          if (this != null)
          {
            if (obj != null)
            {
              int tagDiff;
              {
                int thisTag;
                if (this is _LoupeNone) thisTag = 2;
                else
                  if (this is LoupeX) thisTag = 1; else thisTag = 0;
                int otherTag;
                if (obj is _LoupeNone) otherTag = 2;
                else
                  if (obj is LoupeX) otherTag = 1; else otherTag = 0;
                // Values of different cases order by tag alone. Every LoupeXY sorts before every
                // LoupeX, and every LoupeX sorts before LoupeNone. For example, LoupeXY against
                // LoupeNone gives 0 - 2 = -2.
                tagDiff = thisTag - otherTag;
              }

              if ((tagDiff == 0))
              {
                if (this is LoupeXY)
                {
                  LoupeXY thisCase = (LoupeXY)this;
                  // The tags are equal at this point, so the cast of obj to the same case cannot
                  // fail.
                  LoupeXY otherCase = (LoupeXY)obj;
                  // This overload always uses F#'s generic comparer, both for the NaN fallback and
                  // for the MinMax tie-break.
                  IComparer comparer = LanguagePrimitives.GenericComparer;
                  Tuple<double, double, BaseTypes.MinMax> thisItem = thisCase.item;
                  Tuple<double, double, BaseTypes.MinMax> otherItem = otherCase.item;
                  double thisFirst = thisItem.Item1;
                  double thisSecond = thisItem.Item2;
                  BaseTypes.MinMax thisMinMax = thisItem.Item3;
                  double otherFirst = otherItem.Item1;
                  double otherSecond = otherItem.Item2;
                  BaseTypes.MinMax otherMinMax = otherItem.Item3;
                  int firstResult;
                  // For example, 1.0 against 2.0 gives -1 at once. 3.0 against 3.0 gives 0 and
                  // moves on to the second double. NaN against 3.0 fails all three tests and is
                  // decided by the comparer.
                  if (thisFirst < otherFirst) firstResult = -1;
                  else if (thisFirst > otherFirst) firstResult = 1;
                  else if (thisFirst == otherFirst) firstResult = 0;
                  else firstResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, thisFirst, otherFirst);
                  if ((firstResult == 0))
                  {
                    int secondResult;
                    if (thisSecond < otherSecond) secondResult = -1;
                    else if (thisSecond > otherSecond) secondResult = 1;
                    else if (thisSecond == otherSecond) secondResult = 0;
                    else secondResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, thisSecond, otherSecond);
                    // MinMax is consulted only when both doubles tie, and it receives the same
                    // comparer.
                    if ((secondResult == 0))
                      return thisMinMax.CompareTo(otherMinMax, comparer);
                    else
                      return secondResult;
                  }
                  else
                    return firstResult;
                }
                else
                  if (this is LoupeX)
                  {
                    LoupeX thisCase = (LoupeX)this;
                    LoupeX otherCase = (LoupeX)obj;
                    IComparer comparer = LanguagePrimitives.GenericComparer;
                    Tuple<double, double> thisItem = thisCase.item;
                    Tuple<double, double> otherItem = otherCase.item;
                    double thisFirst = thisItem.Item1;
                    double thisSecond = thisItem.Item2;
                    double otherFirst = otherItem.Item1;
                    double otherSecond = otherItem.Item2;
                    int firstResult;
                    if (thisFirst < otherFirst) firstResult = -1;
                    else if (thisFirst > otherFirst) firstResult = 1;
                    else if (thisFirst == otherFirst) firstResult = 0;
                    else firstResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, thisFirst, otherFirst);
                    if ((firstResult == 0))
                    {
                      // The second double of LoupeX is the last field, so its result is returned
                      // directly.
                      if (thisSecond < otherSecond) return -1;
                      else
                        if (thisSecond > otherSecond) return 1;
                        else
                          if (thisSecond == otherSecond) return 0;
                          else
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, thisSecond, otherSecond);
                    }
                    else
                      return firstResult;
                  }
                  else
                    return 0;
              }
              else
                return tagDiff;
            }
            else
              return 1;
          }
          else
            return obj == null ? 0 : -1;
        }

        public int CompareTo(object obj)
        {
          // A non-LoupeType argument throws InvalidCastException here. A null argument passes
          // through and sorts before this value.
          return this.CompareTo((LoupeType)obj);
        }

        /// <summary>
        /// Applies the same ordering as CompareTo(LoupeType), except that comp replaces the generic
        /// comparer for the NaN fallback and for MinMax. Both bodies must stay in step.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
          // The cast throws when obj is not a LoupeType. A null obj is allowed and handled below.
          LoupeType target = (LoupeType)obj;
          if (this != null)
          {
            if (target != null)
            {
              int tagDiff;
              {
                int thisTag;
                if (this is _LoupeNone) thisTag = 2;
                else
                  if (this is LoupeX) thisTag = 1; else thisTag = 0;
                int otherTag;
                if (target is _LoupeNone) otherTag = 2;
                else
                  if (target is LoupeX) otherTag = 1; else otherTag = 0;
                // A nonzero tag difference is returned as is, so callers must test only its sign.
                tagDiff = thisTag - otherTag;
              }

              if ((tagDiff == 0))
              {
                if (this is LoupeXY)
                {
                  LoupeXY thisCase = (LoupeXY)this;
                  LoupeXY otherCase = (LoupeXY)target;
                  Tuple<double, double, BaseTypes.MinMax> thisItem = thisCase.item;
                  Tuple<double, double, BaseTypes.MinMax> otherItem = otherCase.item;
                  double thisFirst = thisItem.Item1;
                  double thisSecond = thisItem.Item2;
                  BaseTypes.MinMax thisMinMax = thisItem.Item3;
                  double otherFirst = otherItem.Item1;
                  double otherSecond = otherItem.Item2;
                  BaseTypes.MinMax otherMinMax = otherItem.Item3;
                  int firstResult;
                  if (thisFirst < otherFirst) firstResult = -1;
                  else if (thisFirst > otherFirst) firstResult = 1;
                  else if (thisFirst == otherFirst) firstResult = 0;
                  else firstResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisFirst, otherFirst);
                  if ((firstResult == 0))
                  {
                    int secondResult;
                    if (thisSecond < otherSecond) secondResult = -1;
                    else if (thisSecond > otherSecond) secondResult = 1;
                    else if (thisSecond == otherSecond) secondResult = 0;
                    else secondResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisSecond, otherSecond);
                    // comp is passed on to MinMax so that the whole comparison uses one comparer.
                    if ((secondResult == 0))
                      return thisMinMax.CompareTo(otherMinMax, comp);
                    else
                      return secondResult;
                  }
                  else
                    return firstResult;
                }
                else
                  if (this is LoupeX)
                  {
                    LoupeX thisCase = (LoupeX)this;
                    LoupeX otherCase = (LoupeX)target;
                    Tuple<double, double> thisItem = thisCase.item;
                    Tuple<double, double> otherItem = otherCase.item;
                    double thisFirst = thisItem.Item1;
                    double thisSecond = thisItem.Item2;
                    double otherFirst = otherItem.Item1;
                    double otherSecond = otherItem.Item2;
                    int firstResult;
                    if (thisFirst < otherFirst) firstResult = -1;
                    else if (thisFirst > otherFirst) firstResult = 1;
                    else if (thisFirst == otherFirst) firstResult = 0;
                    else firstResult = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisFirst, otherFirst);
                    if ((firstResult == 0))
                    {
                      if (thisSecond < otherSecond) return -1;
                      else
                        if (thisSecond > otherSecond) return 1;
                        else
                          if (thisSecond == otherSecond) return 0;
                          else
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisSecond, otherSecond);
                    }
                    else
                      return firstResult;
                  }
                  else
                    return 0;
              }
              else
                return tagDiff;
            }
            else
              return 1;
          }
          else
            return target == null ? 0 : -1;
        }

        /// <summary>
        /// Builds the hash from the case tag plus the field hashes of the case's tuple. Every hash
        /// is taken through comp, so the hash follows the same comparer that Equals(object,
        /// IEqualityComparer) receives. A null receiver hashes to 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
          if (this != null)
          {
            int hash = 0;
            if (this is LoupeXY)
            {
              LoupeXY thisCase = (LoupeXY)this;
              // Setting hash to 0 here is the LoupeXY tag, and it feeds tagHash below.
              hash = 0;
              // -1640531527 is the seed that every case with fields adds.
              int seed = -1640531527;
              Tuple<double, double, BaseTypes.MinMax> item = thisCase.item;
              double first = item.Item1;
              double second = item.Item2;
              BaseTypes.MinMax minMax = item.Item3;
              int firstHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, first);
              // pairHash is firstHash * 33 XOR secondHash. Swapping the two doubles therefore
              // usually changes the hash.
              int pairHash = (((firstHash << 5) + firstHash) ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, second));
              // MinMax hashes itself with the same comparer, so its own equality rules carry into
              // this hash.
              int minMaxHash = minMax.GetHashCode(comp);
              // Each field is folded in as h*33 XOR next. Hash and equality must stay in step: two
              // values that Equals(object, IEqualityComparer) accepts have to produce the same
              // hash here.
              int itemHash = (((pairHash << 5) + pairHash) ^ minMaxHash);
              // The hash is 0 at this point for LoupeXY, so tagHash is 0. For LoupeX the hash is
              // 1, so tagHash is (1<<6)+(1>>2) = 64. The case tag therefore separates the two
              // cases when their items hash alike.
              int tagHash = ((hash << 6) + (hash >> 2));
              hash = ((seed + itemHash) + tagHash);
            }
            else if (this is LoupeX)
            {
              LoupeX thisCase = (LoupeX)this;
              // Setting hash to 1 is the LoupeX tag, used only to derive tagHash before the final
              // value replaces it.
              hash = 1;
              int seed = -1640531527;
              Tuple<double, double> item = thisCase.item;
              double first = item.Item1;
              double second = item.Item2;
              int firstHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, first);
              // LoupeX stops after the pair, because it has no third field.
              int itemHash = (((firstHash << 5) + firstHash) ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, second));
              int tagHash = ((hash << 6) + (hash >> 2));
              hash = ((seed + itemHash) + tagHash);
            }
            else if (this is _LoupeNone)
            {
              // LoupeNone takes no fields into the hash. It always hashes to its tag, 2.
              hash = 2;
            }
            return hash;
          }
          else
            return 0;
        }

        public sealed override int GetHashCode()
        {
          // The default hash uses F#'s generic equality comparer, so it matches the structural
          // hash.
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A null or non-LoupeType obj gives false. Otherwise the tags must match before any field
        /// is read, and two LoupeNone values are always equal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
          if (this != null)
          {
            LoupeType other = obj as LoupeType;
            if (other != null)
            {
              {
                int thisTag;
                if (this is _LoupeNone) thisTag = 2;
                else
                  if (this is LoupeX) thisTag = 1; else thisTag = 0;
                int otherTag;
                if (other is _LoupeNone) otherTag = 2;
                else
                  if (other is LoupeX) otherTag = 1; else otherTag = 0;
                if (thisTag == otherTag)
                {
                  if (this is LoupeXY)
                  {
                    LoupeXY thisCase = (LoupeXY)this;
                    LoupeXY otherCase = (LoupeXY)other;
                    Tuple<double, double, BaseTypes.MinMax> thisItem = thisCase.item;
                    Tuple<double, double, BaseTypes.MinMax> otherItem = otherCase.item;
                    double thisFirst = thisItem.Item1;
                    double thisSecond = thisItem.Item2;
                    BaseTypes.MinMax thisMinMax = thisItem.Item3;
                    double otherFirst = otherItem.Item1;
                    double otherSecond = otherItem.Item2;
                    BaseTypes.MinMax otherMinMax = otherItem.Item3;
                    // Here the doubles are compared with ==, so a NaN coordinate makes this
                    // structural Equals return false even against the same value. This is unlike
                    // the generic equality used in Equals(LoupeType).
                    if (thisFirst == otherFirst)
                    {
                      // The first two doubles must match before the MinMax fields are compared
                      // with the same comp.
                      if (thisSecond == otherSecond) return thisMinMax.Equals((object)otherMinMax, comp); else return false;
                    }
                    else
                      return false;
                  }
                  else
                    if (this is LoupeX)
                    {
                      LoupeX thisCase = (LoupeX)this;
                      LoupeX otherCase = (LoupeX)other;
                      Tuple<double, double> thisItem = thisCase.item;
                      Tuple<double, double> otherItem = otherCase.item;
                      double thisFirst = thisItem.Item1;
                      double thisSecond = thisItem.Item2;
                      double otherFirst = otherItem.Item1;
                      double otherSecond = otherItem.Item2;
                      // Both LoupeX doubles are compared with ==, so comp plays no part in this
                      // case.
                      if (thisFirst == otherFirst) return thisSecond == otherSecond; else return false;
                    }
                    else
                      return true;
                }
                else
                  return false;
              }
            }
            else
              return false;
          }
          else
            return obj == null;
        }

        /// <summary>
        /// Equals(object) relies on this typed Equals, so it sets the equality that collections
        /// see. Different cases are never equal, and a null argument equals only a null receiver.
        /// </summary>
        public bool Equals(BaseTypes. LoupeType obj)
        {
          if (this != null)
          {
            if (obj != null)
            {
              int tagDiff;
              {
                int thisTag;
                // This repeats the tag mapping from Tag: LoupeNone = 2, LoupeX = 1, LoupeXY = 0.
                if (this is _LoupeNone) thisTag = 2;
                else
                  if (this is LoupeX) thisTag = 1; else thisTag = 0;
                int otherTag;
                if (obj is _LoupeNone) otherTag = 2;
                else
                  if (obj is LoupeX) otherTag = 1; else otherTag = 0;
                tagDiff = thisTag - otherTag;
              }

              if ((tagDiff == 0))
              {
                if (this is LoupeXY)
                {
                  LoupeXY thisCase = (LoupeXY)this;
                  LoupeXY otherCase = (LoupeXY)obj;
                  Tuple<double, double, BaseTypes.MinMax> thisItem = thisCase.item;
                  Tuple<double, double, BaseTypes.MinMax> otherItem = otherCase.item;
                  // The item tuples are compared with F# ER equality, under which NaN equals NaN.
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<double, double, BaseTypes.MinMax>>(thisItem, otherItem);
                }
                else
                  if (this is LoupeX)
                  {
                    LoupeX thisCase = (LoupeX)this;
                    LoupeX otherCase = (LoupeX)obj;
                    Tuple<double, double> thisItem = thisCase.item;
                    Tuple<double, double> otherItem = otherCase.item;
                    // Under ER equality a LoupeX holding NaN equals itself, which the structural
                    // Equals(object, IEqualityComparer) does not allow.
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<double, double>>(thisItem, otherItem);
                  }
                  else
                    return true;
              }
              else
                return false;
            }
            else
              return false;
          }
          else
            return obj == null;
        }

        /// <summary>
        /// A null or non-LoupeType argument is never equal.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
          BaseTypes. LoupeType other = obj as BaseTypes. LoupeType;
          if (other != null)
            return this.Equals(other);
          else
            return false;
        }

        /// <summary>
        /// This is the two-axis case. It carries two doubles and a MinMax range, in that order for
        /// comparison.
        /// </summary>
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(LoupeXYDebugView))]
        public class LoupeXY : BaseTypes. LoupeType
        {
          /// <summary>
          /// The tuple is readonly and set once in the constructor. Its Item1, Item2 and Item3 give
          /// the comparison order.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          internal readonly Tuple<double, double, BaseTypes.MinMax> item;

          [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
          [DebuggerNonUserCode]
          public Tuple<double, double, BaseTypes.MinMax> Item
          {
            [DebuggerNonUserCode]
            get
            {
              return this.item;
            }
          }

          /// <summary>
          /// Because the constructor is internal, code outside the assembly creates this case
          /// through NewLoupeXY.
          /// </summary>
          [DebuggerNonUserCode]
          internal LoupeXY(Tuple<double, double, BaseTypes.MinMax> item)
            : base()
          {
            this.item = item;
          }
        }

        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(LoupeXDebugView))]
        public partial class LoupeX : BaseTypes. LoupeType
        {
          /// <summary>
          /// Stores the pair exactly as passed. Outside the assembly, NewLoupeX is the way to
          /// create this case.
          /// </summary>
          [DebuggerNonUserCode]
          internal LoupeX(Tuple<double, double> item)
            : base()
          {
            this.item = item;
          }
        }
      }
    }
  }
}
