/*
 * Represents horizontal chart positions as two cases and gives them structural equality, hashing
 * and ordering. A time-based position holds a DateTime, a double, a DataType and a Session array;
 * an index position holds a double and an int. AbXYTransform and AbXYRevTransform bundle functions
 * that map positions and doubles forward to doubles and back again. Each has an Empty built from a
 * constant function plus identity functions. TransferSet holds four unit-taking factories for
 * transforms, and its Empty points each factory at the matching Empty. AbsolutePoint pairs a
 * position with a double value and orders by position, then value.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
public static partial class BaseTypes
{
  public abstract partial class AbsoluteX : System.IEquatable<AbsoluteX>, System.Collections.IStructuralEquatable, System.IComparable<AbsoluteX>, System.IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Structural equality over the two cases of the position type. Either the time-based fields or
    /// the index-based fields must all match; the two cases are never equal to each other.
    /// </summary>
    public bool Equals(global::Trading.Chart.BaseTypes.AbsoluteX obj)
    {
      // A null argument is never equal to an instance, so both overloads return false for null
      // instead of throwing.
      if (obj != null)
      {
        // The tag is 1 for an index position and 0 for everything else, so comparing tags first
        // makes a time-based and an index-based position unequal before any field is read, and the
        // casts below can only meet instances of the same case.
        int tag = this is global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX ? 1 : 0;
        int otherTag = obj is global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX ? 1 : 0;
        if (tag == otherTag)
        {
          // Tags already match here, so obj must be the same case as this and the casts on the
          // next lines cannot fail.
          if (this is global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteX)
          {
            global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteX tSAbX = (global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteX)this;
            global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteX oTSAbX = (global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteX)obj;
            // The comparisons run in field order: time, then the double, then the data type, then
            // the sessions; the first mismatch returns false and the later fields are not
            // examined.
            if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.DateTime>(tSAbX.item1,oTSAbX.item1))
            {
              double t1 = tSAbX.item2;
              double t2 = oTSAbX.item2;
              // NaN never equals itself under ==, so the t1 != t1 test matches two NaN values
              // explicitly; without it, two positions holding NaN in this field would never
              // compare equal, and dictionary or set lookups keyed on them would miss.
              if (((t1 != t1) && (t2 != t2)) || (t1 == t2))
                return tSAbX.item3.Equals(oTSAbX.item3) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Trading.Chart.BaseTypes.Session[]>(tSAbX.item4,oTSAbX.item4);
              else
                return false;
            }
            else
              return false;
          }
          else
          {
            // Tags matched and this is not time-based, so both sides are index positions; the
            // double is tested first, and the int is read only when the doubles agree.
            global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX iIndAbX = (global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX)this;
            global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX oIndAbX = (global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX)obj;
            double t1 = iIndAbX.item1;
            double t2 = oIndAbX.item1;
            // Same NaN rule as the time-series case: two NaN values count as equal here, while any
            // other pair must match exactly under ==, so 0.0 and -0.0 are still equal.
            if (((t1 != t1) && (t2 != t2)) || (t1 == t2))
              return iIndAbX.item2 == oIndAbX.item2;
            else
              return false;
          }
        }
        else
          return false;
      }
      else
        return false;
    }

    /// <summary>
    /// The object overload delegates through an "as" cast, so an argument of any other type becomes
    /// null and yields false. It is sealed so every subclass shares this one definition of
    /// equality.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      return Equals(obj as global::Trading.Chart.BaseTypes.AbsoluteX);
    }

    // The union's cases, tag, and the comparer-taking equality, hash and ordering: time-based
    // positions (tag 0) sort before index positions (tag 1); within a case the fields compare in
    // order through the comparer.
    public static global::Trading.Chart.BaseTypes.AbsoluteX NewTSAbX(System.DateTime item1, double item2, global::Trading.Chart.BaseTypes.DataType item3, global::Trading.Chart.BaseTypes.Session[] item4)
    {
      // Code outside the assembly can build a time-based position only through this method, since
      // the case constructor is internal. The session array reference is stored as passed, not
      // copied.
      return new TimeSeriesAbsoluteX(item1, item2, item3, item4);
    }
    /// <summary>
    /// Ordering and equality both test the double before the int, so the double is the primary key
    /// within the index case.
    /// </summary>
    public static global::Trading.Chart.BaseTypes.AbsoluteX NewIndAbX(double item1, int item2)
    {
      return new IndexAbsoluteX(item1, item2);
    }
    /// <summary>
    /// Tag is worked out from the runtime type on each read rather than stored, so every subclass
    /// other than IndexAbsoluteX reports 0. IsTSAbX and IsIndAbX are read from it, and the
    /// cross-case ordering subtracts tags, giving only -1 or 1.
    /// </summary>
    public int Tag { get { return this is IndexAbsoluteX ? 1 : 0; } }
    public bool IsTSAbX { get { return this.Tag == 0; } }
    public bool IsIndAbX { get { return this.Tag == 1; } }
    /// <summary>
    /// Null, an object of another type, or a different tag all return false before any cast. The
    /// comparer is passed only to the data type and the session array, while the DateTime and the
    /// double are compared directly with ==.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
      global::Trading.Chart.BaseTypes.AbsoluteX other = obj as global::Trading.Chart.BaseTypes.AbsoluteX;
      if (other == null || other.Tag != this.Tag)
        return false;
      if (this is TimeSeriesAbsoluteX)
      {
        // The && chain short-circuits left to right, so the session arrays are compared only after
        // the time, the double and the data type all match.
        TimeSeriesAbsoluteX a = (TimeSeriesAbsoluteX)this, b = (TimeSeriesAbsoluteX)other;
        return a.item1 == b.item1 && a.item2 == b.item2 && a.item3.Equals(b.item3, comp) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Trading.Chart.BaseTypes.Session[]>(comp, a.item4, b.item4);
      }
      // Reached only when the tags match and this is not time-based, so both casts hit index
      // positions and cannot throw.
      IndexAbsoluteX x = (IndexAbsoluteX)this, y = (IndexAbsoluteX)other;
      return x.item1 == y.item1 && x.item2 == y.item2;
    }
    /// <summary>
    /// The hash is seeded with the tag, 0 for time-based and 1 for index. Each step adds a field
    /// hash to the running value shifted left by 6 plus the running value shifted right by 2, then
    /// adds the fixed constant. Because the running value is reshuffled at every step, swapping two
    /// field values generally changes the result.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
      int num = this.Tag;
      if (this is TimeSeriesAbsoluteX)
      {
        TimeSeriesAbsoluteX a = (TimeSeriesAbsoluteX)this;
        // Fields are folded from last to first: sessions, data type, the double, and finally the
        // DateTime. The DateTime uses its own GetHashCode rather than the comparer.
        num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Trading.Chart.BaseTypes.Session[]>(comp, a.item4) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (a.item3.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, a.item2) + ((num << 6) + (num >> 2)));
        return -1640531527 + (a.item1.GetHashCode() + ((num << 6) + (num >> 2)));
      }
      IndexAbsoluteX x = (IndexAbsoluteX)this;
      // Worked step for an index position whose int is 3: num starts at 1, so the inner sum is 3 +
      // ((1 << 6) + (1 >> 2)) = 3 + 64 + 0 = 67, and the constant is then added. The double's hash
      // is folded in last.
      num = -1640531527 + (x.item2 + ((num << 6) + (num >> 2)));
      return -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, x.item1) + ((num << 6) + (num >> 2)));
    }
    /// <summary>
    /// Sealed like Equals(object), so no subclass can replace the hash. It routes through the
    /// comparer-taking overload with F#'s generic equality comparer.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// The cast throws InvalidCastException for a non-null argument of another type. A null
    /// argument casts cleanly, and this instance then sorts after it, returning 1.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp)
    {
      global::Trading.Chart.BaseTypes.AbsoluteX other = (global::Trading.Chart.BaseTypes.AbsoluteX)obj;
      if (other == null)
        return 1;
      if (this.Tag != other.Tag)
        return this.Tag - other.Tag;
      int c;
      if (this is TimeSeriesAbsoluteX)
      {
        TimeSeriesAbsoluteX a = (TimeSeriesAbsoluteX)this, b = (TimeSeriesAbsoluteX)other;
        // A later field decides only when every earlier one ties. For example, two positions at
        // the same time whose doubles are 1.5 and 2.0 give a negative result without the data type
        // or sessions being examined.
        c = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(comp, a.item1, b.item1);
        if (c != 0) return c;
        c = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, a.item2, b.item2);
        if (c != 0) return c;
        // The data type orders itself through its own comparer-taking CompareTo, with the same
        // comparer passed down.
        c = a.item3.CompareTo(b.item3, comp);
        if (c != 0) return c;
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Trading.Chart.BaseTypes.Session[]>(comp, a.item4, b.item4);
      }
      IndexAbsoluteX x = (IndexAbsoluteX)this, y = (IndexAbsoluteX)other;
      c = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x.item1, y.item1);
      if (c != 0) return c;
      // Explicit -1, 1 and 0 keep the sign correct at the extremes. For int.MinValue against 1,
      // the subtraction x.item2 - y.item2 would wrap to a positive number.
      return x.item2 < y.item2 ? -1 : x.item2 > y.item2 ? 1 : 0;
    }
    /// <summary>
    /// Serves IComparable&lt;AbsoluteX&gt; and supplies F#'s generic comparer. A null argument
    /// reaches the null test in the overload and yields 1.
    /// </summary>
    public int CompareTo(global::Trading.Chart.BaseTypes.AbsoluteX obj)
    {
      return this.CompareTo(obj, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
    }
    /// <summary>
    /// A non-AbsoluteX argument throws InvalidCastException from this cast before any comparison
    /// runs.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((global::Trading.Chart.BaseTypes.AbsoluteX)obj);
    }

    /// <summary>
    /// The time-based case, which Tag reports as 0. Its four fields are readonly. The debugger
    /// hides them and shows them through TimeSeriesAbsoluteXDebugView's Item properties instead.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteXDebugView))]
    public class TimeSeriesAbsoluteX : global::Trading.Chart.BaseTypes.AbsoluteX
    {
      /// <summary>
      /// The DateTime is the first field tested in equality and ordering, but the last one folded
      /// into the hash.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly System.DateTime item1;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly double item2;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Trading.Chart.BaseTypes.DataType item3;
      /// <summary>
      /// The array passed to the constructor is kept by reference, and Item4 returns that same
      /// array. Writing into it afterwards changes this position's equality, hash and order, so
      /// callers must treat it as read-only.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Trading.Chart.BaseTypes.Session[] item4;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal TimeSeriesAbsoluteX(System.DateTime item1, double item2, global::Trading.Chart.BaseTypes.DataType item3, global::Trading.Chart.BaseTypes.Session[] item4) : base()
      {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
        this.item4 = item4;
      }
      /// <summary>
      /// The mapping attribute records case 0, field 0, which F# reflection uses to list this
      /// case's fields in order. The DebuggerNonUserCode marks let the debugger step over these
      /// accessors.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public System.DateTime Item1
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this.item1;
        }
      }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public double Item2
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this.item2;
        }
      }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public global::Trading.Chart.BaseTypes.DataType Item3
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this.item3;
        }
      }
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 3)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public global::Trading.Chart.BaseTypes.Session[] Item4
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          // Returns the stored array itself, so a change a caller makes through it is visible to
          // every holder of this position.
          return this.item4;
        }
      }
    }
    /// <summary>
    /// The index case, holding a double and an int. It is the only subclass that Tag reports as 1,
    /// which places it after every time-based position in the ordering.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteXDebugView))]
    public class IndexAbsoluteX : global::Trading.Chart.BaseTypes.AbsoluteX
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly double item1;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int item2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal IndexAbsoluteX(double item1, int item2) : base()
      {
        this.item1 = item1;
        this.item2 = item2;
      }
      /// <summary>
      /// Case 1, field 0 in the mapping attribute: the double that equality and ordering test first
      /// for index positions.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public double Item1
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this.item1;
        }
      }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int Item2
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this.item2;
        }
      }
    }
    /// <summary>
    /// The debugger builds this proxy around a time-based position, as named by that case's
    /// DebuggerTypeProxy attribute. It keeps a reference, not a snapshot, so its properties show
    /// the live fields.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal class TimeSeriesAbsoluteXDebugView
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteX _obj;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public TimeSeriesAbsoluteXDebugView(global::Trading.Chart.BaseTypes.AbsoluteX.TimeSeriesAbsoluteX obj)
      {
        this._obj = obj;
      }


      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public System.DateTime Item1
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          // Reads the internal field directly, which works because the proxy and the case share
          // the assembly.
          return this._obj.item1;
        }
      }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public double Item2
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this._obj.item2;
        }
      }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public global::Trading.Chart.BaseTypes.DataType Item3
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this._obj.item3;
        }
      }
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 3)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public global::Trading.Chart.BaseTypes.Session[] Item4
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this._obj.item4;
        }
      }
    }
    /// <summary>
    /// The matching proxy for index positions; it exposes the double and the int under the same
    /// Item names the case itself uses.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal class IndexAbsoluteXDebugView
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX _obj;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public IndexAbsoluteXDebugView(global::Trading.Chart.BaseTypes.AbsoluteX.IndexAbsoluteX obj)
      {
        this._obj = obj;
      }


      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public double Item1
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this._obj.item1;
        }
      }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public int Item2
      {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this._obj.item2;
        }
      }
    }
  }
  /// <summary>
  /// An immutable record of five functions, whose properties hand back the stored function objects
  /// for callers to Invoke. Only the first function takes a position. The other four all map double
  /// to double.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed class AbXYTransform
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<global::Trading.Chart.BaseTypes.AbsoluteX, double> absXToInterFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> xInterToUiFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> xInterRangeToUiRangeFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> valToInterFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> yInterToUiFn;
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public FSharpFunc<global::Trading.Chart.BaseTypes.AbsoluteX, double> AbXToInter
    {
      get
      {
        return this.absXToInterFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public FSharpFunc<double, double> XInterToUI
    {
      get
      {
        return this.xInterToUiFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public FSharpFunc<double, double> XInterRangeToUIRange
    {
      get
      {
        return this.xInterRangeToUiRangeFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public FSharpFunc<double, double> ValToInter
    {
      get
      {
        return this.valToInterFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
    public FSharpFunc<double, double> YInterToUI
    {
      get
      {
        return this.yInterToUiFn;
      }
    }

    /// <summary>
    /// Four of the parameters share the type FSharpFunc&lt;double, double&gt;. Passing them in the
    /// wrong order still compiles and silently swaps behaviours, so the order must match the field
    /// indices on the properties.
    /// </summary>
    public AbXYTransform(FSharpFunc<global::Trading.Chart.BaseTypes.AbsoluteX, double> abXToInter, FSharpFunc<double, double> xInterToUI, FSharpFunc<double, double> xInterRangeToUIRange, FSharpFunc<double, double> valToInter, FSharpFunc<double, double> yInterToUI) : base()
    {
      this.absXToInterFn = abXToInter;
      this.xInterToUiFn = xInterToUI;
      this.xInterRangeToUiRangeFn = xInterRangeToUIRange;
      this.valToInterFn = valToInter;
      this.yInterToUiFn = yInterToUI;
    }

    /// <summary>
    /// Each read builds a new instance, so callers never share one default object. With these
    /// defaults every position maps to 0 and every value passes through unchanged; for example, a
    /// value of 12.5 maps to 12.5 on screen while every X lands at 0.
    /// </summary>
    public static global::Trading.Chart.BaseTypes.AbXYTransform Empty
    {
      get
      {
        return new global::Trading.Chart.BaseTypes.AbXYTransform(new global::Trading.Chart.BaseTypes.ZeroAbXToInterFunc(), new global::Trading.Chart.BaseTypes.IdentityXInterToUiFunc(), new global::Trading.Chart.BaseTypes.IdentityXInterRangeFunc(), new global::Trading.Chart.BaseTypes.IdentityValToInterFunc(), new global::Trading.Chart.BaseTypes.IdentityYInterToUiFunc());
      }
    }
  }
  /// <summary>
  /// Default forward horizontal mapping: it ignores its argument and always returns 0.0, so it
  /// never reads the position and a null position does not fault here.
  /// </summary>
  internal class ZeroAbXToInterFunc : FSharpFunc<global::Trading.Chart.BaseTypes.AbsoluteX, double>
  {
    internal ZeroAbXToInterFunc() : base()
    {
    }
    public override double Invoke(global::Trading.Chart.BaseTypes.AbsoluteX a)
    {
      return 0.0;
    }
  }
  /// <summary>
  /// Empty's default for XInterToUI, returning its input as is, including NaN and infinities.
  /// </summary>
  internal class IdentityXInterToUiFunc : FSharpFunc<double, double>
  {
    internal IdentityXInterToUiFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// Empty's default for XInterRangeToUIRange; a width in passes through unchanged, so 5.0 stays
  /// 5.0.
  /// </summary>
  internal class IdentityXInterRangeFunc : FSharpFunc<double, double>
  {
    internal IdentityXInterRangeFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// Empty's default for ValToInter: the value itself becomes the intermediate Y.
  /// </summary>
  internal class IdentityValToInterFunc : FSharpFunc<double, double>
  {
    internal IdentityValToInterFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// Empty's default for YInterToUI. Combined with the value identity, a value of 7.0 reaches the
  /// screen as 7.0.
  /// </summary>
  internal class IdentityYInterToUiFunc : FSharpFunc<double, double>
  {
    internal IdentityYInterToUiFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// The reverse counterpart: six functions, one mapping a double back to a position and five
  /// mapping double to double. It carries a Y range mapping that the forward record has no
  /// counterpart for.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed class AbXYRevTransform
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, global::Trading.Chart.BaseTypes.AbsoluteX> interToAbXFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> xUiToInterFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> xUiRangeToInterRangeFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> yUiToInterFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> interToValFn;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<double, double> yUiRangeToInterRangeFn;
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public FSharpFunc<double, global::Trading.Chart.BaseTypes.AbsoluteX> InterToAbX
    {
      get
      {
        return this.interToAbXFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public FSharpFunc<double, double> XUIToInter
    {
      get
      {
        return this.xUiToInterFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public FSharpFunc<double, double> XUIRangeToInterRange
    {
      get
      {
        return this.xUiRangeToInterRangeFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public FSharpFunc<double, double> YUIToInter
    {
      get
      {
        return this.yUiToInterFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
    public FSharpFunc<double, double> InterToVal
    {
      get
      {
        return this.interToValFn;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
    public FSharpFunc<double, double> YUIRangeToInterRange
    {
      get
      {
        return this.yUiRangeToInterRangeFn;
      }
    }

    /// <summary>
    /// Five parameters share FSharpFunc&lt;double, double&gt;, so positional mix-ups compile. On
    /// the Y side the order is screen-to-intermediate, then intermediate-to-value, then the range
    /// mapping.
    /// </summary>
    public AbXYRevTransform(FSharpFunc<double, global::Trading.Chart.BaseTypes.AbsoluteX> interToAbX, FSharpFunc<double, double> xUIToInter, FSharpFunc<double, double> xUIRangeToInterRange, FSharpFunc<double, double> yUIToInter, FSharpFunc<double, double> interToVal, FSharpFunc<double, double> yUIRangeToInterRange) : base()
    {
      this.interToAbXFn = interToAbX;
      this.xUiToInterFn = xUIToInter;
      this.xUiRangeToInterRangeFn = xUIRangeToInterRange;
      this.yUiToInterFn = yUIToInter;
      this.interToValFn = interToVal;
      this.yUiRangeToInterRangeFn = yUIRangeToInterRange;
    }

    /// <summary>
    /// A new instance is built on each read. Screen values pass back unchanged, and every
    /// intermediate value maps to the same fixed time-based position.
    /// </summary>
    public static global::Trading.Chart.BaseTypes.AbXYRevTransform Empty
    {
      get
      {
        return new global::Trading.Chart.BaseTypes.AbXYRevTransform(new global::Trading.Chart.BaseTypes.DefaultInterToAbXFunc(), new global::Trading.Chart.BaseTypes.IdentityXUiToInterFunc(), new global::Trading.Chart.BaseTypes.IdentityXUiRangeToInterRangeFunc(), new global::Trading.Chart.BaseTypes.IdentityYUiToInterFunc(), new global::Trading.Chart.BaseTypes.IdentityInterToValFunc(), new global::Trading.Chart.BaseTypes.IdentityYUiRangeToInterRangeFunc());
      }
    }
  }
  /// <summary>
  /// Reverse horizontal default wired into AbXYRevTransform.Empty; each Invoke allocates a new
  /// position and array.
  /// </summary>
  internal class DefaultInterToAbXFunc : FSharpFunc<double, global::Trading.Chart.BaseTypes.AbsoluteX>
  {
    internal DefaultInterToAbXFunc() : base()
    {
    }
    /// <summary>
    /// Returns a fresh time-based position each call, regardless of the input, built from a minimum
    /// date, 0.0, a one-unit bar type and an empty session array. Because arrays are compared by
    /// content, results from separate calls are equal to one another.
    /// </summary>
    public override global::Trading.Chart.BaseTypes.AbsoluteX Invoke(double i)
    {
      return AbsoluteX.NewTSAbX(global::System.JsOverride.dateTimeMin, 0.0, DataType.NewBarMin(1), new global::Trading.Chart.BaseTypes.Session[]{});
    }
  }
  /// <summary>
  /// Empty's default for XUIToInter; a screen X passes straight back as the intermediate X.
  /// </summary>
  internal class IdentityXUiToInterFunc : FSharpFunc<double, double>
  {
    internal IdentityXUiToInterFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// Empty's default for XUIRangeToInterRange; screen widths come back unchanged.
  /// </summary>
  internal class IdentityXUiRangeToInterRangeFunc : FSharpFunc<double, double>
  {
    internal IdentityXUiRangeToInterRangeFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// Empty's default for YUIToInter; screen Y passes back as is.
  /// </summary>
  internal class IdentityYUiToInterFunc : FSharpFunc<double, double>
  {
    internal IdentityYUiToInterFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// Empty's default for InterToVal. Together with YUIToInter, a screen Y of 42.0 maps back to a
  /// value of 42.0.
  /// </summary>
  internal class IdentityInterToValFunc : FSharpFunc<double, double>
  {
    internal IdentityInterToValFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// Empty's default for YUIRangeToInterRange; vertical spans come back unchanged.
  /// </summary>
  internal class IdentityYUiRangeToInterRangeFunc : FSharpFunc<double, double>
  {
    internal IdentityYUiRangeToInterRangeFunc() : base()
    {
    }
    public override double Invoke(double v)
    {
      return v;
    }
  }
  /// <summary>
  /// An immutable record of four factories that each take unit. A caller gets a transform by
  /// invoking a factory when it is needed instead of holding one fixed instance.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed class TransferSet
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYTransform> xyTransformFactory;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYRevTransform> xyRevTransformFactory;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYTransform> abXyTransformFactory;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abXyRevTransformFactory;
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYTransform> XYTransform
    {
      get
      {
        return this.xyTransformFactory;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYRevTransform> XYRevTransform
    {
      get
      {
        return this.xyRevTransformFactory;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYTransform> AbXYTransform
    {
      get
      {
        return this.abXyTransformFactory;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> AbXYRevTransform
    {
      get
      {
        return this.abXyRevTransformFactory;
      }
    }

    /// <summary>
    /// The order is plain forward, plain reverse, absolute forward, absolute reverse. Nothing here
    /// checks that a forward factory and its reverse match each other.
    /// </summary>
    public TransferSet(FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYTransform> xYTransform, FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYRevTransform> xYRevTransform, FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYTransform> abXYTransform, FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abXYRevTransform) : base()
    {
      this.xyTransformFactory = xYTransform;
      this.xyRevTransformFactory = xYRevTransform;
      this.abXyTransformFactory = abXYTransform;
      this.abXyRevTransformFactory = abXYRevTransform;
    }

    /// <summary>
    /// Each default factory returns the matching type's Empty, so each call yields the neutral
    /// transform of that kind.
    /// </summary>
    public static global::Trading.Chart.BaseTypes.TransferSet Empty
    {
      get
      {
        return new global::Trading.Chart.BaseTypes.TransferSet(new global::Trading.Chart.BaseTypes.EmptyXYTransformFunc(), new global::Trading.Chart.BaseTypes.EmptyXYRevTransformFunc(), new global::Trading.Chart.BaseTypes.EmptyAbXYTransformFunc(), new global::Trading.Chart.BaseTypes.EmptyAbXYRevTransformFunc());
      }
    }
  }
  /// <summary>
  /// Ignores the unit argument and returns XYTransform.Empty on every call.
  /// </summary>
  internal class EmptyXYTransformFunc : FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYTransform>
  {
    internal EmptyXYTransformFunc() : base()
    {
    }
    public override global::Trading.Chart.BaseTypes.XYTransform Invoke(Unit unitVar0)
    {
      return global::Trading.Chart.BaseTypes.XYTransform.Empty;
    }
  }
  /// <summary>
  /// Ignores the unit argument and returns XYRevTransform.Empty on every call.
  /// </summary>
  internal class EmptyXYRevTransformFunc : FSharpFunc<Unit, global::Trading.Chart.BaseTypes.XYRevTransform>
  {
    internal EmptyXYRevTransformFunc() : base()
    {
    }
    public override global::Trading.Chart.BaseTypes.XYRevTransform Invoke(Unit unitVar0)
    {
      return global::Trading.Chart.BaseTypes.XYRevTransform.Empty;
    }
  }
  /// <summary>
  /// AbXYTransform.Empty allocates on each read, so every invocation returns a distinct record.
  /// </summary>
  internal class EmptyAbXYTransformFunc : FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYTransform>
  {
    internal EmptyAbXYTransformFunc() : base()
    {
    }
    public override global::Trading.Chart.BaseTypes.AbXYTransform Invoke(Unit unitVar0)
    {
      return global::Trading.Chart.BaseTypes.AbXYTransform.Empty;
    }
  }
  /// <summary>
  /// Likewise allocates a new AbXYRevTransform per invocation through its Empty.
  /// </summary>
  internal class EmptyAbXYRevTransformFunc : FSharpFunc<Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform>
  {
    internal EmptyAbXYRevTransformFunc() : base()
    {
    }
    public override global::Trading.Chart.BaseTypes.AbXYRevTransform Invoke(Unit unitVar0)
    {
      return global::Trading.Chart.BaseTypes.AbXYRevTransform.Empty;
    }
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed partial class AbsolutePoint : System.IEquatable<AbsolutePoint>, System.Collections.IStructuralEquatable, System.IComparable<AbsolutePoint>, System.IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// The position half of the point, exposed as Coordinate. CompareTo calls a method on it, so
    /// comparing a point built with a null position throws NullReferenceException.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly global::Trading.Chart.BaseTypes.AbsoluteX X;
    /// <summary>
    /// The value half, exposed as Value; ordering reads it only when the positions tie.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly double Y;
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public global::Trading.Chart.BaseTypes.AbsoluteX Coordinate
    {
      get
      {
        return this.X;
      }
    }

    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public double Value
    {
      get
      {
        return this.Y;
      }
    }

    /// <summary>
    /// Stores the position reference and the value with no validation.
    /// </summary>
    public AbsolutePoint(global::Trading.Chart.BaseTypes.AbsoluteX abX, double value) : base()
    {
      this.X = abX;
      this.Y = value;
    }

    /// <summary>
    /// A null argument sorts before this instance, so the result is 1; non-null points compare by
    /// position, then by value.
    /// </summary>
    public int CompareTo(global::Trading.Chart.BaseTypes.AbsolutePoint obj)
    {
      if (obj != null)
      {
        // Fetched once so that the position comparison and the NaN fallback below use the same
        // comparer.
        System.Collections.IComparer comparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
        // Position ordering uses F# generic comparison, so the order between the two position
        // cases and within each case follows that comparer.
        int result = this.Coordinate.CompareTo(obj.Coordinate, comparer);
        if (result != 0)
          return result;
        double thisValue = this.Value;
        double otherValue = obj.Value;
        // Worked case: with equal positions, values 1.0 and 3.0 return -1 here, and 3.0 against
        // 1.0 returns 1 on the next test.
        if (thisValue < otherValue)
          return -1;
        if (thisValue > otherValue)
          return 1;
        // Only NaN reaches past this test, since every other pair has already been decided as
        // less, greater or equal.
        if (thisValue == otherValue)
          return 0;
        // When either value is NaN, the ordering is left to the F# generic comparer instead of
        // returning a fixed result, so NaN values are still ranked in a consistent way.
        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, thisValue, otherValue);
      }
      else
        return 1;
    }

    public int CompareTo(object obj)
    {
      // A non-null argument of another type throws InvalidCastException from the cast, while a
      // null argument passes through and returns 1.
      return this.CompareTo((global::Trading.Chart.BaseTypes.AbsolutePoint)obj);
    }
  }
}
}
