/*
 * Defines how chart series are described for plotting, and a tagged value that names the bar
 * period or tick data of a series. CloudPlot and CirclePlot take series, color functions and, for
 * circles, a number in an internal constructor, store them in readonly fields and expose them
 * through read-only properties; BarPlot gains two more such accessors. Four debug-view classes
 * wrap a plot so a debugger lists the same values by name while the raw fields stay hidden.
 * DataType holds an integer tag from 0 to 5, builds bar cases through factory methods, shares one
 * Tick instance, orders values tag-first and hashes tag and item together.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using MisaNo.UI.Primitive;

namespace Trading.Chart
{
  public static partial class BaseTypes
  {
    public abstract partial class SeriesPlot
    {
      public partial class BarPlot : SeriesPlot
      {
        /// <summary>
        /// Returns the stored color function; it takes unit and yields a Color, so a caller gets
        /// the color only by invoking it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> colorF
        {
          [DebuggerNonUserCode]
            get
          {
            return _colorF;
          }
        }
        /// <summary>
        /// Exposes the stored double; its CompilationMapping index 2 places it third among
        /// BarPlot's values, after index 1, the color function.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        [DebuggerNonUserCode]
        public double Item3
        {
          [DebuggerNonUserCode]
            get
          {
            return item3;
          }
        }
      }

      /// <summary>
      /// Band between two series, with one color function for the part above and one for the part
      /// below; the debugger shows it through CloudPlotDebugView and __DebugDisplay instead of its
      /// raw fields.
      /// </summary>
      [SpecialName]
      [DebuggerTypeProxy(typeof(CloudPlotDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class CloudPlot : SeriesPlot
      {
        /// <summary>
        /// First series of the band, hidden from the debugger, which lists it through the proxy as
        /// Item1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Series<double> item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Series<double> item2;
        /// <summary>
        /// Color function for the above part; readonly, so it is fixed once the plot is built.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, Color> _aboveCF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, Color> _belowCF;
        /// <summary>
        /// Stores the four values unchanged and passes 2 to the SeriesPlot constructor, the same
        /// case index carried by this class's CompilationMapping attributes; no argument is
        /// checked, so null series or functions are kept as given.
        /// </summary>
        [DebuggerNonUserCode]
        internal CloudPlot(Series<double> item1, Series<double> item2, FSharpFunc<Unit, Color> _aboveCF, FSharpFunc<Unit, Color> _belowCF) : base(2)
        {
          this.item1 = item1;
          this.item2 = item2;
          this._aboveCF = _aboveCF;
          this._belowCF = _belowCF;
        }
        /// <summary>
        /// Index 2, 0 marks this as the first value of the cloud case; Item2 follows at index 1 and
        /// the two color functions at 2 and 3.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public Series<double> Item1
        {
          [DebuggerNonUserCode]
            get
          {
            return item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
        [DebuggerNonUserCode]
        public Series<double> Item2
        {
          [DebuggerNonUserCode]
            get
          {
            return item2;
          }
        }
        /// <summary>
        /// Returns the above color function as stored; it must be invoked with unit to produce a
        /// Color.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> aboveCF
        {
          [DebuggerNonUserCode]
            get
          {
            return _aboveCF;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 3)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> belowCF
        {
          [DebuggerNonUserCode]
            get
          {
            return _belowCF;
          }
        }
      }

      /// <summary>
      /// One series drawn as circles, with a color function and a double as third value; its
      /// debugger display goes to CirclePlotDebugView.
      /// </summary>
      [SpecialName]
      [DebuggerTypeProxy(typeof(CirclePlotDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class CirclePlot : SeriesPlot
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Series<double> item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, Color> _colorF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly double item3;
        /// <summary>
        /// Passes 3 to SeriesPlot, matching index 3 in the CompilationMapping attributes below; the
        /// three values are stored without checks.
        /// </summary>
        [DebuggerNonUserCode]
        internal CirclePlot(Series<double> item1, FSharpFunc<Unit, Color> _colorF, double item3) : base(3)
        {
          this.item1 = item1;
          this._colorF = _colorF;
          this.item3 = item3;
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public Series<double> Item1
        {
          [DebuggerNonUserCode]
            get
          {
            return item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> colorF
        {
          [DebuggerNonUserCode]
            get
          {
            return _colorF;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
        [DebuggerNonUserCode]
        public double Item3
        {
          [DebuggerNonUserCode]
            get
          {
            return item3;
          }
        }
      }

      /// <summary>
      /// Debugger proxy for LinePlot: it wraps one instance and reads its internal fields so they
      /// appear as Item1, colorF and Item3 under case index 0.
      /// </summary>
      [SpecialName]
      internal class LinePlotDebugView
      {
        /// <summary>
        /// Wrapped plot, hidden so only the named properties show; it is not null-checked, so a
        /// null obj makes each getter throw NullReferenceException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SeriesPlot.LinePlot _obj;
        [DebuggerNonUserCode]
        public LinePlotDebugView(SeriesPlot.LinePlot obj)
        {
          _obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Series<double> Item1
        {
          [DebuggerNonUserCode]
          get
          {
            // Reads the internal field directly, which works because the proxy sits in the same
            // assembly as LinePlot.
            return _obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> colorF
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj._colorF;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
        [DebuggerNonUserCode]
        public double Item3
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item3;
          }
        }
      }

      /// <summary>
      /// Debugger proxy for BarPlot with the same three-value shape as the line view, under case
      /// index 1.
      /// </summary>
      [SpecialName]
      internal class BarPlotDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SeriesPlot.BarPlot _obj;
        [DebuggerNonUserCode]
        public BarPlotDebugView(SeriesPlot.BarPlot obj)
        {
          _obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Series<double> Item1
        {
          [DebuggerNonUserCode]
          get
          {
            // Reads the series field straight from the wrapped plot; the value is shown as stored,
            // not copied or formatted.
            return _obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> colorF
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj._colorF;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        [DebuggerNonUserCode]
        public double Item3
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item3;
          }
        }
      }

      /// <summary>
      /// Debugger proxy for CloudPlot, showing both series and both color functions under case
      /// index 2.
      /// </summary>
      [SpecialName]
      internal class CloudPlotDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SeriesPlot.CloudPlot _obj;
        [DebuggerNonUserCode]
        public CloudPlotDebugView(SeriesPlot.CloudPlot obj)
        {
          _obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public Series<double> Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
        [DebuggerNonUserCode]
        public Series<double> Item2
        {
          [DebuggerNonUserCode]
          get
          {
            // Second series of the band as held by the wrapped cloud.
            return _obj.item2;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 2)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> aboveCF
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj._aboveCF;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 2, 3)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> belowCF
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj._belowCF;
          }
        }
      }

      /// <summary>
      /// Debugger proxy for CirclePlot, exposing series, color function and double under case index
      /// 3.
      /// </summary>
      [SpecialName]
      internal class CirclePlotDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal SeriesPlot.CirclePlot _obj;
        [DebuggerNonUserCode]
        public CirclePlotDebugView(SeriesPlot.CirclePlot obj)
        {
          _obj = obj;
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public Series<double> Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item1;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        [DebuggerNonUserCode]
        public FSharpFunc<Unit, Color> colorF
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj._colorF;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
        [DebuggerNonUserCode]
        public double Item3
        {
          [DebuggerNonUserCode]
          get
          {
            // Reads the double field of the wrapped circle plot.
            return _obj.item3;
          }
        }
      }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class DataType : IEquatable<DataType>, IStructuralEquatable, IComparable<DataType>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Stores the case tag that Tag, every Is property, ordering and hashing read; the shared
      /// Tick instance passes 5.
      /// </summary>
      [DebuggerNonUserCode]
      internal DataType(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Builds a BarSec case holding the integer; this method does no range check on it.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static DataType NewBarSec(int item)
      {
        return new BarSec(item);
      }
      /// <summary>
      /// True only when Tag is 0; each Is property tests a single tag, so for tags 0 to 5 exactly
      /// one of them is true.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsBarSec
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 0;
        }
      }

      /// <summary>
      /// Builds a BarMin case; IsBarMin and the hash below treat it as tag 1.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static DataType NewBarMin(int item)
      {
        return new BarMin(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsBarMin
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }

      /// <summary>
      /// Builds a BarDay case, tag 2.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static DataType NewBarDay(int item)
      {
        return new BarDay(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsBarDay
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 2;
        }
      }

      /// <summary>
      /// Builds a BarWeek case, tag 3.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static DataType NewBarWeek(int item)
      {
        return new BarWeek(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsBarWeek
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 3;
        }
      }

      /// <summary>
      /// Builds a BarMonth case, tag 4.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static DataType NewBarMonth(int item)
      {
        return new BarMonth(item);
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsBarMonth
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 4;
        }
      }

      /// <summary>
      /// The one Tick instance, which carries no item; every read of Tick returns this same object.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly DataType _unique_Tick = new DataType(5);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static DataType Tick
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        get
        {
          return _unique_Tick;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTick
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 5;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag;
        }
      }

      /// <summary>
      /// Formats the value with F# structured printing under the %+0.8A format; this is the text
      /// the DebuggerDisplay attribute shows.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<DataType, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Orders first by tag, so every BarSec sorts before every BarMin and Tick sorts last; equal
      /// tags are passed to CompareDataTypes with a null third argument.
      /// </summary>
      public int CompareTo(DataType obj)
      {
        if (this == null)
          {
            if (obj == null)
              {
                return 0;
              }
            else
              {
                return -1;
              }
          }
        else
          {
            // A null argument sorts before any value, so comparing a value with null returns 1.
            if (obj == null)
              {
                return 1;
              }
            else
              {
                int num = this._tag;
                int num1 = obj._tag;
                if (num == num1)
                  {
                    return CompareDataTypes(this, obj, null);
                  }
                else
                  {
                    // Returns the tag difference: BarDay (2) against BarMin (1) gives 1, Tick (5)
                    // against BarSec (0) gives 5; tags stay within 0 to 5, so the subtraction
                    // cannot overflow.
                    return num - num1;
                  }
              }
          }
      }

      /// <summary>
      /// Casts the argument, so an object of another type throws InvalidCastException, while null
      /// passes the cast and is handled as null above.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((DataType)obj);
      }

      /// <summary>
      /// Same null and tag ordering as CompareTo(DataType), but equal tags are resolved by
      /// CompareDataTypesDirect.
      /// </summary>
      public int CompareTo(
        object obj,
        IComparer comp)
      {
        DataType obj1 = (DataType)obj;
        if (this == null)
          {
            if (obj1 == null)
              {
                return 0;
              }
            else
              {
                return -1;
              }
          }
        else
          {
            if (obj1 == null)
              {
                return 1;
              }
            else
              {
                int num = this._tag;
                int num1 = obj1._tag;
                if (num == num1)
                  {
                    return CompareDataTypesDirect(this, obj1, null);
                  }
                else
                  {
                    return num - num1;
                  }
              }
          }
      }

      /// <summary>
      /// Hashes through F#'s generic equality comparer by way of the overload below.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Mixes tag and item: num starts as the tag, then becomes -1640531527 plus the item plus
      /// (num &lt;&lt; 6) + (num &gt;&gt; 2).
      /// </summary>
      public int GetHashCode(
        IEqualityComparer comp)
      {
        if (this != null)
          {
            int num = 0;
            switch (Tag)
              {
                // Tag 0 reaches the default branch as BarSec; for item 5 the shift sum is 0, so
                // the hash is -1640531527 + 5 = -1640531522.
                default:
                  {
                    BarSec barSec = (BarSec)this;
                    num = 0;
                    num = -1640531527 + (barSec.item + ((num << 6) + (num >> 2)));
                    return num;
                  }
                case 1:
                  {
                    BarMin barMin = (BarMin)this;
                    num = 1;
                    // For tag 1 the shift sum is 64 + 0, so BarMin 5 hashes to -1640531527 + 69 =
                    // -1640531458; the tag term keeps equal items of different cases apart.
                    num = -1640531527 + (barMin.item + ((num << 6) + (num >> 2)));
                    return num;
                  }
                case 2:
                  {
                    BarDay barDay = (BarDay)this;
                    num = 2;
                    num = -1640531527 + (barDay.item + ((num << 6) + (num >> 2)));
                    return num;
                  }
                case 3:
                  {
                    BarWeek barWeek = (BarWeek)this;
                    num = 3;
                    // Tag 3 adds 192 + 0; tag 2 above adds 128 and tag 4 below adds 256 + 1 = 257.
                    num = -1640531527 + (barWeek.item + ((num << 6) + (num >> 2)));
                    return num;
                  }
                case 4:
                  {
                    BarMonth barMonth = (BarMonth)this;
                    num = 4;
                    num = -1640531527 + (barMonth.item + ((num << 6) + (num >> 2)));
                    return num;
                  }
                case 5:
                  {
                    // Tick carries no item, so its hash is just its tag, 5.
                    num = 5;
                    return num;
                  }
              }
          }
        else
          {
            // A null value hashes to 0.
            return 0;
          }
      }
    }
  }

}
