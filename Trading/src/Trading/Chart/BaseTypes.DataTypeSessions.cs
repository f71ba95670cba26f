/*
 * Defines the chart's basic value types: bar intervals, trading sessions, symbol details and two
 * drawing-setting records. DataType is a closed set of cases, BarSec through BarMonth with one
 * integer item each plus a payload-free case 5, and each case's number drives equality and text
 * output. Session stores a start hour and minute plus a length in minutes and provides ordering,
 * hashing, equality and conversion to seconds or minutes after midnight. SessionInfo keeps dated
 * session arrays and re-sorts them newest-first on every lookup. SymbolInfo, ScaleLine and
 * SeriesPlotInfo only store what their constructors receive, and SymbolInfo.IsSameKey compares key
 * plus interval.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;
using MisaNo.UI;

#pragma warning disable 1591

namespace Trading.Chart
{
  public static partial class BaseTypes
  {
    public partial class DataType : IEquatable<DataType>, global::System.Collections.IStructuralEquatable, IComparable<DataType>, IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// One case of DataType that carries a single integer item. The debugger shows it through
      /// __DebugDisplay and lists its contents through BarSecDebugView rather than the raw field.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(DataType.BarSecDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class BarSec : DataType
      {
        /// <summary>
        /// Set only by the constructor and read directly by Equals and ToString. It is hidden from
        /// the debugger because the proxy exposes it as Item.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int item;

        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot build the case
        /// directly. The 0 passed to the base must stay equal to the case 0 that Equals and
        /// ToString cast to BarSec, or those casts throw.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BarSec(int item) : base(0)
        {
          this.item = item;
        }

        /// <summary>
        /// The mapping attribute marks this property as field 0 of case 0, which lets F# reflection
        /// and printing find the item.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Same shape as BarSec, with case number 1. For example, ToString prints an item of 5 as
      /// "BarMin:5".
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(DataType.BarMinDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class BarMin : DataType
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int item;

        /// <summary>
        /// The 1 passed to the base pairs this type with case 1 in Equals and ToString. Changing
        /// one without the other breaks the casts there.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BarMin(int item) : base(1)
        {
          this.item = item;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Same shape as BarSec, with case number 2. ToString prints it as "BarDay:" followed by the
      /// item.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(DataType.BarDayDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class BarDay : DataType
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int item;

        /// <summary>
        /// The 2 given to the base selects the BarDay branch in both switches.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BarDay(int item) : base(2)
        {
          this.item = item;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Same shape as BarSec, with case number 3. An item of 2 prints as "BarWeek:2".
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(DataType.BarWeekDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class BarWeek : DataType
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int item;

        /// <summary>
        /// The 3 given to the base selects the BarWeek branch in both switches.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BarWeek(int item) : base(3)
        {
          this.item = item;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Same shape as BarSec, with case number 4. ToString prints it as "BarMonth:" followed by
      /// the item.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(DataType.BarMonthDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class BarMonth : DataType
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int item;

        /// <summary>
        /// The 4 given to the base selects the BarMonth branch in both switches.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BarMonth(int item) : base(4)
        {
          this.item = item;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// The debugger proxy named by BarSec's DebuggerTypeProxy attribute. The debugger builds it
      /// around the inspected value and shows its Item in place of the hidden field.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class BarSecDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly BaseTypes.DataType.BarSec _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public BarSecDebugView(BaseTypes.DataType.BarSec obj)
        {
          this._obj = obj;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            // This reads the internal field directly, which works because the proxy is nested in
            // the same type.
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// The debugger proxy for BarMin. It works the same way as BarSecDebugView.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class BarMinDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly BaseTypes.DataType.BarMin _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public BarMinDebugView(BaseTypes.DataType.BarMin obj)
        {
          this._obj = obj;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// The debugger proxy for BarDay. It exposes the hidden item as Item.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class BarDayDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly BaseTypes.DataType.BarDay _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public BarDayDebugView(BaseTypes.DataType.BarDay obj)
        {
          this._obj = obj;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// The debugger proxy for BarWeek. It exposes the hidden item as Item.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class BarWeekDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly BaseTypes.DataType.BarWeek _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public BarWeekDebugView(BaseTypes.DataType.BarWeek obj)
        {
          this._obj = obj;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// The debugger proxy for BarMonth. It exposes the hidden item as Item.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class BarMonthDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly BaseTypes.DataType.BarMonth _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        public BarMonthDebugView(BaseTypes.DataType.BarMonth obj)
        {
          this._obj = obj;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// The comparer argument is never consulted. The result depends only on the case number and,
      /// for cases 0 to 4, the item. For example, BarMin with 5 equals another BarMin with 5, but
      /// not a BarDay with 5, because the case numbers differ before the items are looked at.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if((object) this != null)
        {
          // Anything that is not a DataType, including null, falls to the final false.
          DataType dataType = obj as DataType;
          if((object) dataType != null)
          {
            // Only tags are compared at this point, so a tag of 5 (Tick) carries no item and is
            // matched by the default branch of the switch below.
            int num = this._tag;
            int num2 = dataType._tag;
            if(num == num2)
            {
              // Each branch casts both sides to the subtype for that case. This holds only while
              // every value's case number matches its concrete class, and a mismatch would raise
              // InvalidCastException here.
              switch(this.Tag)
              {
                case 0:
                  DataType.BarSec barSec = (DataType.BarSec) this;
                  DataType.BarSec barSec2 = (DataType.BarSec) dataType;
                  if(barSec.item == barSec2.item)
                  {
                    return true;
                  }
                  return false;
                case 1:
                  DataType.BarMin barMin = (DataType.BarMin) this;
                  DataType.BarMin barMin2 = (DataType.BarMin) dataType;
                  if(barMin.item == barMin2.item)
                  {
                    return true;
                  }
                  return false;
                case 2:
                  DataType.BarDay barDay = (DataType.BarDay) this;
                  DataType.BarDay barDay2 = (DataType.BarDay) dataType;
                  if(barDay.item == barDay2.item)
                  {
                    return true;
                  }
                  return false;
                case 3:
                  DataType.BarWeek barWeek = (DataType.BarWeek) this;
                  DataType.BarWeek barWeek2 = (DataType.BarWeek) dataType;
                  if(barWeek.item == barWeek2.item)
                  {
                    return true;
                  }
                  return false;
                case 4:
                  DataType.BarMonth barMonth = (DataType.BarMonth) this;
                  DataType.BarMonth barMonth2 = (DataType.BarMonth) dataType;
                  if(barMonth.item == barMonth2.item)
                  {
                    return true;
                  }
                  return false;
                // This branch is reached only for a tag with no payload (5, Tick). Two values that
                // share such a tag are therefore always equal.
                default:
                  return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          // A null receiver equals only a null argument. With a non-null receiver this branch
          // cannot be reached in C#, but the pattern keeps the method symmetric when it is called
          // through a null reference.
          if(obj != null)
          {
            return false;
          }
          return true;
        }
      }

      /// <summary>
      /// Each bar case prints its name, a colon and the item formatted by int.ToString under the
      /// current culture.
      /// </summary>
      public override string ToString()
      {
        // Tag 0 (BarSec) falls to the default branch here, so any tag not listed, BarSec included,
        // is printed as "BarSec:" followed by its item.
        switch(this.Tag)
        {
          case 1:
            DataType.BarMin barMin = (DataType.BarMin) this;
            return "BarMin:" + barMin.item.ToString();
          case 2:
            DataType.BarDay barDay = (DataType.BarDay) this;
            return "BarDay:" + barDay.item.ToString();
          case 3:
            DataType.BarWeek barWeek = (DataType.BarWeek) this;
            return "BarWeek:" + barWeek.item.ToString();
          case 4:
            DataType.BarMonth barMonth = (DataType.BarMonth) this;
            return "BarMonth:" + barMonth.item.ToString();
          // Case 5 has no item, so only the name is printed.
          case 5:
            return "Tick";
          // Reached for tag 0. Any other unlisted tag would also land here, and the cast to BarSec
          // would then throw.
          default:
            DataType.BarSec barSec = (DataType.BarSec) this;
            return "BarSec:" + barSec.item.ToString();
        }
      }

      /// <summary>
      /// This overload follows the same rules as Equals(object, IEqualityComparer): tags must
      /// match, then items are compared per case, and payload-free tags compare equal.
      /// </summary>
      public bool Equals(DataType obj)
      {
        if((object) this != null)
        {
          // A null argument is unequal to any instance. The opposite direction is covered by the
          // else branch at the end.
          if(obj != null)
          {
            int num = this._tag;
            int num2 = obj._tag;
            if(num == num2)
            {
              // The casts in this switch rely on the same invariant as the comparer overload: the
              // case number must match the concrete class.
              switch(this.Tag)
              {
                case 0:
                  DataType.BarSec barSec = (DataType.BarSec) this;
                  DataType.BarSec barSec2 = (DataType.BarSec) obj;
                  if(barSec.item == barSec2.item)
                  {
                    return true;
                  }
                  return false;
                case 1:
                  DataType.BarMin barMin = (DataType.BarMin) this;
                  DataType.BarMin barMin2 = (DataType.BarMin) obj;
                  if(barMin.item == barMin2.item)
                  {
                    return true;
                  }
                  return false;
                case 2:
                  DataType.BarDay barDay = (DataType.BarDay) this;
                  DataType.BarDay barDay2 = (DataType.BarDay) obj;
                  if(barDay.item == barDay2.item)
                  {
                    return true;
                  }
                  return false;
                case 3:
                  DataType.BarWeek barWeek = (DataType.BarWeek) this;
                  DataType.BarWeek barWeek2 = (DataType.BarWeek) obj;
                  if(barWeek.item == barWeek2.item)
                  {
                    return true;
                  }
                  return false;
                case 4:
                  DataType.BarMonth barMonth = (DataType.BarMonth) this;
                  DataType.BarMonth barMonth2 = (DataType.BarMonth) obj;
                  if(barMonth.item == barMonth2.item)
                  {
                    return true;
                  }
                  return false;
                default:
                  return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          if(obj != null)
          {
            return false;
          }
          return true;
        }
      }

      /// <summary>
      /// Anything that is not a DataType, null included, is unequal. Otherwise this defers to the
      /// typed overload.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        // This override is sealed, so no case class can replace this rule. Any DataType argument
        // is routed to the typed overload.
        DataType dataType = obj as DataType;
        if((object) dataType != null)
        {
          return this.Equals(dataType);
        }
        return false;
      }
    }

    /// <summary>
    /// An F# record holding a session's start time of day and its length. Equality, hashing and
    /// ordering all use the three fields together.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class Session : IEquatable<Session>, global::System.Collections.IStructuralEquatable, IComparable<Session>, IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// The hour field is internal and not readonly, so code in this assembly could change it
      /// after construction. Doing that to a Session already used as a hash key or in sorted data
      /// would leave its hash and position out of date.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int hour;
      /// <summary>
      /// The minute of the start time, which is only compared once the hours tie.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int minute;
      /// <summary>
      /// The length in minutes, exposed as TotalM. It is used as the last tie-breaker in ordering
      /// and is added to the start in the conversions.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int totalMinutes;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public int Hour
      {
        get
        {
          return this.hour;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public int Minute
      {
        get
        {
          return this.minute;
        }
      }

      /// <summary>
      /// This returns the stored length unchanged, which may be negative when the session was built
      /// from reversed times.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public int TotalM
      {
        get
        {
          return this.totalMinutes;
        }
      }

      /// <summary>
      /// The parts are not range-checked. An hour of 24 or more, a minute of 60 or more, or a
      /// negative length is stored unchanged and flows into the HMS properties.
      /// </summary>
      public Session(int h, int m, int totalM)
      {
        this.hour = h;
        this.minute = m;
        this.totalMinutes = totalM;
      }

      /// <summary>
      /// Ordering is by hour, then minute, then length. For example, 09:00 for 30 minutes sorts
      /// before 09:00 for 60 minutes, and both sort before 09:15. A null argument sorts before any
      /// instance.
      /// </summary>
      public int CompareTo(Session obj)
      {
        if((object) this != null)
        {
          if(obj != null)
          {
            int num;
            // The comparer is fetched but not used. The fields are ints and are compared directly.
            System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
            // The hours are compared first. For example, 8 against 9 yields -1 and returns at
            // once, so the minutes and length are never read.
            int num2 = this.hour;
            int num3 = obj.hour;
            int num4;
            if(num2 < num3)
            {
              num4 = -1;
            }
            else
            {
              num4 = ((num2 > num3) ? 1 : 0);
            }
            num = num4;
            if(num < 0)
            {
              return num;
            }
            else
            {
              if(num > 0)
              {
                return num;
              }
              else
              {
                // This step is reached only when the hours are equal, and the minute comparison
                // follows the same -1, 0, 1 pattern.
                genericComparer = LanguagePrimitives.GenericComparer;
                num2 = this.minute;
                num3 = obj.minute;
                int num5;
                if(num2 < num3)
                {
                  num5 = -1;
                }
                else
                {
                  num5 = ((num2 > num3) ? 1 : 0);
                }
                num = num5;
                if(num < 0)
                {
                  return num;
                }
                else
                {
                  if(num > 0)
                  {
                    return num;
                  }
                  else
                  {
                    // The length breaks the remaining tie. Equal hour, minute and length return 0,
                    // which is consistent with Equals.
                    genericComparer = LanguagePrimitives.GenericComparer;
                    num2 = this.totalMinutes;
                    num3 = obj.totalMinutes;
                    if(num2 < num3)
                    {
                      return -1;
                    }
                    return ((num2 > num3) ? 1 : 0);
                  }
                }
              }
            }
          }
          else
          {
            // A non-null receiver compared with null gives 1, so null sorts first.
            return 1;
          }
        }
        else
        {
          if(obj != null)
          {
            return -1;
          }
          return 0;
        }
      }

      public int CompareTo(object obj)
      {
        // The cast throws InvalidCastException when obj is not a Session. A null argument reaches
        // the typed overload and yields 1.
        return this.CompareTo((Session) obj);
      }

      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        // The comparer argument is ignored. The order is the same as CompareTo(Session), and a
        // non-Session obj makes this cast throw.
        Session session = (Session) obj;
        if((object) this != null)
        {
          // The null test repeats the cast instead of using the local, but it checks the same
          // reference.
          if((Session) obj != null)
          {
            int num;
            int num2 = this.hour;
            int num3 = session.hour;
            int num4;
            if(num2 < num3)
            {
              num4 = -1;
            }
            else
            {
              num4 = ((num2 > num3) ? 1 : 0);
            }
            num = num4;
            if(num < 0)
            {
              return num;
            }
            else
            {
              if(num > 0)
              {
                return num;
              }
              else
              {
                // The code reuses the local for the minute comparison. The logic matches the typed
                // CompareTo step for step.
                num3 = this.minute;
                int num5 = session.minute;
                int num6;
                if(num3 < num5)
                {
                  num6 = -1;
                }
                else
                {
                  num6 = ((num3 > num5) ? 1 : 0);
                }
                num = num6;
                if(num < 0)
                {
                  return num;
                }
                else
                {
                  if(num > 0)
                  {
                    return num;
                  }
                  num3 = this.totalMinutes;
                  num5 = session.totalMinutes;
                  if(num3 < num5)
                  {
                    return -1;
                  }
                  return ((num3 > num5) ? 1 : 0);
                }
              }
            }
          }
          else
          {
            return 1;
          }
        }
        else
        {
          // This branch is reached only through a null receiver. Null compares equal to null and
          // before any instance.
          if((Session) obj != null)
          {
            return -1;
          }
          return 0;
        }
      }

      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        if((object) this != null)
        {
          // The seed is zero and each field is folded in turn. For example, a length of 30 makes
          // the first step -1640531527 + 30 + 0, which is -1640531497, before the minute and hour
          // are mixed in.
          int num = 0;
          // The fields are mixed in reverse order using the golden-ratio constant 0x9E3779B9, read
          // as an int, and shifts. Equal sessions give equal hashes, which keeps this consistent
          // with Equals. Overflow wraps, since the code runs unchecked.
          num = -1640531527 + (this.totalMinutes + ((num << 6) + (num >> 2)));
          num = -1640531527 + (this.minute + ((num << 6) + (num >> 2)));
          num = -1640531527 + (this.hour + ((num << 6) + (num >> 2)));
          return num;
        }
        else
        {
          // A null receiver hashes to 0.
          return 0;
        }
      }

      public sealed override int GetHashCode()
      {
        // The comparer is not consulted in the hashing above, so this overload gives the same
        // result for any comparer.
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// The comparer is ignored, so this matches the typed Equals. For example, 09:00 for 30
      /// minutes and 09:00 for 60 minutes are unequal, because the length counts as well as the
      /// start.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if((object) this != null)
        {
          Session session = obj as Session;
          if((object) session != null)
          {
            // All three fields must match. The checks stop at the first field that differs.
            if(this.hour == session.hour)
            {
              if(this.minute == session.minute)
              {
                return this.totalMinutes == session.totalMinutes;
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          if(obj != null)
          {
            return false;
          }
          return true;
        }
      }

      /// <summary>
      /// This is the start expressed in seconds after midnight. For example, 09:30 gives 9*3600 +
      /// 30*60 = 34200.
      /// </summary>
      public int StartHMS
      {
        get
        {
          // The length plays no part in this value, so two sessions that start together give the
          // same result whatever their length.
          return this.hour * 3600 + this.minute * 60;
        }
      }

      /// <summary>
      /// This returns start and end in seconds. For example, 22:00 for 420 minutes gives (79200,
      /// 104400). The end is not wrapped at 86400, so a session running past midnight ends above
      /// one day.
      /// </summary>
      public global::System.Tuple<int, int> ToStartEndHMS
      {
        get
        {
          // The start is computed as in StartHMS. The multiplication by 60 runs unchecked, so a
          // length above 35791394 minutes would wrap the end value.
          int num = this.hour * 3600 + this.minute * 60;
          return new global::System.Tuple<int, int>(num, num + this.totalMinutes * 60);
        }
      }

      /// <summary>
      /// This returns start and end in minutes after midnight. For example, 09:30 for 390 minutes
      /// gives (570, 960). It is not wrapped at 1440.
      /// </summary>
      public global::System.Tuple<int, int> ToStartEndHM
      {
        get
        {
          // This is the minute-based form of the same pair. For example, 22:00 for 420 minutes
          // gives (1320, 1740).
          int num = this.hour * 60 + this.minute;
          return new global::System.Tuple<int, int>(num, num + this.totalMinutes);
        }
      }

      /// <summary>
      /// The length is whole minutes of t minus from, truncated toward zero. Seconds in from are
      /// dropped from the start time. If t is earlier than from, the length is negative. Spans of
      /// 09:00 to 15:30 give Session(9, 0, 390).
      /// </summary>
      public static Session ToSession(global::System.DateTime from, global::System.DateTime t)
      {
        // Only the time of day is taken from from, but the subtraction covers whole DateTimes. For
        // example, 22:00 on one day to 05:00 the next gives Session(22, 0, 420). The Kind of each
        // DateTime is not checked.
        return new Session(from.Hour, from.Minute, (int) (t - from).TotalMinutes);
      }

      /// <summary>
      /// These are the same rules as the comparer overload: all three fields must match, and null
      /// equals only null.
      /// </summary>
      public bool Equals(Session obj)
      {
        if((object) this != null)
        {
          if(obj != null)
          {
            if(this.hour == obj.hour)
            {
              if(this.minute == obj.minute)
              {
                return this.totalMinutes == obj.totalMinutes;
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          if(obj != null)
          {
            return false;
          }
          return true;
        }
      }

      /// <summary>
      /// Sealed, so every object comparison goes through the typed overload. A non-Session argument
      /// gives false.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        Session session = obj as Session;
        if((object) session != null)
        {
          return this.Equals(session);
        }
        return false;
      }
    }

    /// <summary>
    /// Holds a list of pairs, each an effective date and the sessions that apply from that date. It
    /// answers lookups for a given date.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class SessionInfo
    {
      /// <summary>
      /// The constructor stores the caller's list as given. The F# list cannot change, but the
      /// Session arrays inside it are shared, so any change a caller makes to them is seen here.
      /// </summary>
      internal global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<DateTime, Session[]>> sessionTpls;

      public SessionInfo(global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<DateTime, Session[]>> sessionTpls)
      {
        this.sessionTpls = sessionTpls;
      }

      /// <summary>
      /// The tuples are sorted ascending by date and then reversed, so the lookup sees the newest
      /// effective date first. The list itself is left unchanged.
      /// </summary>
      public Session[] ToSession(global::System.DateTime dt)
      {
        // The list is sorted on every call, costing n log n per lookup. The F# sortBy is stable,
        // so pairs with equal dates end up in the opposite of their input order after the reverse.
        // For example, dates A < B < C become C, B, A, and the result is handed with dt to
        // FindSessionsForDate.
        return FindSessionsForDate(dt, global::Microsoft.FSharp.Collections.ListModule.Reverse<Tuple<DateTime, Session[]>>(global::Microsoft.FSharp.Collections.ListModule.SortBy<Tuple<DateTime, Session[]>, DateTime>(new DateKeySelector(), this.sessionTpls)));
      }
    }

    /// <summary>
    /// This is the key selector for the sort in ToSession. It keys each tuple by its date.
    /// </summary>
    internal class DateKeySelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<DateTime, Session[]>, DateTime>
    {
      /// <summary>
      /// The selector holds no state, so creating a fresh one on each ToSession call changes
      /// nothing.
      /// </summary>
      internal DateKeySelector()
      {
      }

      public override DateTime Invoke(global::System.Tuple<DateTime, Session[]> tpl)
      {
        // A null tuple in the list throws here during the sort.
        return tpl.Item1;
      }
    }

    /// <summary>
    /// Bundles a symbol's key, display name, bar interval, sessions and optional settings. All of
    /// these are taken as given by the constructor.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class SymbolInfo
    {
      internal string symbolKey;
      internal SessionInfo sessionInfo;
      internal string name;
      /// <summary>
      /// Stored by the constructor and not read anywhere in the code here.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpOption<int> maxDataCntOpt;
      internal global::Microsoft.FSharp.Core.FSharpOption<int> decimalOpt;
      /// <summary>
      /// Together with symbolKey, this interval decides whether two SymbolInfo values count as the
      /// same in IsSameKey.
      /// </summary>
      internal DataType dType;

      /// <summary>
      /// The parameter order differs from the field order, with name second and decimalOpt before
      /// maxDataCntOpt. Positional callers must follow this signature, since no argument is
      /// validated.
      /// </summary>
      public SymbolInfo(string symbolKey, string name, DataType dType, SessionInfo sessionInfo, global::Microsoft.FSharp.Core.FSharpOption<int> decimalOpt, global::Microsoft.FSharp.Core.FSharpOption<int> maxDataCntOpt)
      {
        this.symbolKey = symbolKey;
        this.name = name;
        this.dType = dType;
        this.sessionInfo = sessionInfo;
        this.decimalOpt = decimalOpt;
        this.maxDataCntOpt = maxDataCntOpt;
      }

      public string SymbolKey { get { return this.symbolKey; } }

      /// <summary>
      /// None means no value was given, and the caller decides what that implies.
      /// </summary>
      public global::Microsoft.FSharp.Core.FSharpOption<int> DecimalOpt { get { return this.decimalOpt; } }

      /// <summary>
      /// Two symbols match when both their key and their bar interval are equal. Name, sessions and
      /// options are ignored. A null sInfo throws on the field access.
      /// </summary>
      public bool IsSameKey(SymbolInfo sInfo)
      {
        // This is ordinal string equality. Two null keys count as equal.
        if(string.Equals(this.symbolKey, sInfo.symbolKey))
        {
          // This uses F# structural equality on DataType. Two null intervals compare equal, and
          // otherwise the comparison follows DataType.Equals.
          return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DataType>(this.dType, sInfo.dType);
        }
        // When the keys differ, the interval is never compared.
        return false;
      }
    }

    /// <summary>
    /// An F# record describing one scale line: its position value, whether it is shown, its dash
    /// style, its width and a function that supplies its color.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ScaleLine
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal double value;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool enable;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal DashStyle lineType;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal double width2;
      /// <summary>
      /// The color is stored as a function of unit, so the Color is produced each time a caller
      /// invokes it rather than fixed at construction.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, Color> colorFunc;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public double Value
      {
        get
        {
          return this.value;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public bool Enable
      {
        get
        {
          return this.enable;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public DashStyle LineType
      {
        get
        {
          return this.lineType;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public double Width
      {
        get
        {
          return this.width2;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, Color> ColorF
      {
        get
        {
          return this.colorFunc;
        }
      }

      /// <summary>
      /// The width argument is stored in width2 and exposed as Width. None of the values are
      /// checked, so a negative width or a null function is kept as given.
      /// </summary>
      public ScaleLine(double value, bool enable, DashStyle lineType, double width, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, Color> colorF)
      {
        this.value = value;
        this.enable = enable;
        this.lineType = lineType;
        this.width2 = width;
        this.colorFunc = colorF;
      }
    }

    /// <summary>
    /// An F# record tying a plot to the series keys it draws from, with an on or off flag and a
    /// display name.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class SeriesPlotInfo
    {
      /// <summary>
      /// The keys of the series this plot binds to, kept as an immutable F# list in the order
      /// given.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Collections.FSharpList<string> bindSeriesKeys;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal SeriesPlot plot;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool enable;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string name2;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public global::Microsoft.FSharp.Collections.FSharpList<string> BindSeriesKeys
      {
        get
        {
          return this.bindSeriesKeys;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public SeriesPlot Plot
      {
        get
        {
          return this.plot;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public bool Enable
      {
        get
        {
          return this.enable;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public string Name
      {
        get
        {
          return this.name2;
        }
      }

      /// <summary>
      /// The values are stored without checks, so a null list, plot or name is accepted and
      /// surfaces only when a caller reads it.
      /// </summary>
      public SeriesPlotInfo(global::Microsoft.FSharp.Collections.FSharpList<string> bindSeriesKeys, SeriesPlot plot, bool enable, string name)
      {
        this.bindSeriesKeys = bindSeriesKeys;
        this.plot = plot;
        this.enable = enable;
        this.name2 = name;
      }
    }
  }
}

#pragma warning restore 1591
