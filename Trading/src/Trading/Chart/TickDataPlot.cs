/*
 * An immutable single-case value ("Dot") that pairs an F# map from Int32 keys to Color with a
 * double, and gives that pair structural equality, ordering and hashing. Values are built with
 * NewDot and read through Item1 and Item2. Comparison, equality and hashing all look at the map
 * and then the double, so two values with equal maps and equal doubles are interchangeable as keys
 * or in sorted collections.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;

namespace Trading.Chart
{
  [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public class TickDataPlot : IEquatable<TickDataPlot>, 
                                                     IStructuralEquatable,
                                                     IComparable<TickDataPlot>, 
                                                     IComparable,
                                                     IStructuralComparable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly FSharpMap<Int32, Color> item1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly double item2;

    /// <summary>
    /// NewDot is the public way to build a value, because the constructor is internal. The map and
    /// double are stored unchanged.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static TickDataPlot NewDot(FSharpMap<Int32, Color> item1, double item2)
    {
      return new TickDataPlot(item1, item2);
    }

    [DebuggerNonUserCode]
    internal TickDataPlot(FSharpMap<Int32, Color> item1, double item2)
    {
      this.item1 = item1;
      this.item2 = item2;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
    [DebuggerNonUserCode]
    public FSharpMap<Int32, Color> Item1
    {
      [DebuggerNonUserCode] get
      {
        return this.item1;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
    [DebuggerNonUserCode]
    public double Item2
    {
      [DebuggerNonUserCode] get
      {
        return this.item2;
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public int Tag
    {
      [DebuggerNonUserCode] get
      {
        // Tag is 0 for every instance, because the type has a single case.
        return 0;
      }
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      // The debugger display formats the whole value with F#'s "%+0.8A" structured printing, which
      // shows both the map contents and the double.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TickDataPlot, string>>(new PrintfFormat<FSharpFunc<TickDataPlot, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public int CompareTo(TickDataPlot obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          TickDataPlot tickDataPlot = this;
          TickDataPlot tickDataPlot2 = obj;
          // The order is lexicographic: the maps are compared first with F#'s generic comparison,
          // and only equal maps fall through to the double. For example, a map {1→Red} sorts
          // against {2→Red} by key before Item2 is looked at.
          int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<int, Color>>(LanguagePrimitives.GenericComparer, tickDataPlot.item1, tickDataPlot2.item1);
          if (num < 0)
          {
            return num;
          }
          if (num > 0)
          {
            return num;
          }
          IComparer genericComparer = LanguagePrimitives.GenericComparer;
          double num2 = tickDataPlot.item2;
          double num3 = tickDataPlot2.item2;
          if (num2 < num3)
          {
            return -1;
          }
          if (num2 > num3)
          {
            return 1;
          }
          // If the double is neither less than, greater than nor equal to the other, at least one
          // of them is NaN, and that case is passed to the generic comparer.
          if (num2 == num3)
          {
            return 0;
          }
          else
          {
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, num2, num3);
          }
        }
        else
        {
          return 1;
        }
      }
      else if (obj != null)
      {
        return -1;
      }
      else
      {
        return 0;
      }
    }

    public int CompareTo(object obj)
    {
      // The cast throws InvalidCastException when obj is not a TickDataPlot. A null obj casts to
      // null, and the result is 1.
      return this.CompareTo((TickDataPlot) obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
      TickDataPlot tickDataPlot = (TickDataPlot) obj;
      if (this != null)
      {
        if ((TickDataPlot) obj != null)
        {
          TickDataPlot tickDataPlot2 = this;
          TickDataPlot tickDataPlot3 = tickDataPlot;
          // Unlike CompareTo(TickDataPlot), this overload compares both fields with the caller's
          // comparer instead of LanguagePrimitives.GenericComparer.
          int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<int, Color>>(comp, tickDataPlot2.item1, tickDataPlot3.item1);
          if (num < 0)
          {
            return num;
          }
          if (num > 0)
          {
            return num;
          }
          double num2 = tickDataPlot2.item2;
          double num3 = tickDataPlot3.item2;
          if (num2 < num3)
          {
            return -1;
          }
          if (num2 > num3)
          {
            return 1;
          }
          if (num2 == num3)
          {
            return 0;
          }
          else
          {
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, num2, num3);
          }
        }
        else
        {
          return 1;
        }
      }
      else if ((TickDataPlot) obj != null)
      {
        return -1;
      }
      else
      {
        return 0;
      }
    }

    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        int num = 0;
        TickDataPlot tickDataPlot = this;
        num = 0;
        // The double is hashed first and the map second, and each step folds in the previous hash
        // with shifts. Starting from 0, the first step gives the constant plus hash(Item2), and
        // the second step adds hash(Item1) to a shifted mix of that value. Int32 arithmetic wraps
        // on overflow here, because the code runs in C#'s default unchecked context.
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, tickDataPlot.item2) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<int, Color>>(comp, tickDataPlot.item1) + ((num << 6) + (num >> 2)));
        return num;
      }
      else
      {
        return 0;
      }
    }

    public sealed override int GetHashCode()
    {
      // The parameterless hash uses F#'s GenericEqualityComparer, so values that Equals treats as
      // equal get the same hash.
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        TickDataPlot tickDataPlot = obj as TickDataPlot;
        if (tickDataPlot != null)
        {
          TickDataPlot tickDataPlot2 = this;
          TickDataPlot tickDataPlot3 = tickDataPlot;
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<int, Color>>(comp, tickDataPlot2.item1, tickDataPlot3.item1))
          {
            // Here the doubles are compared with plain ==, so two values whose Item2 is NaN are
            // not equal under this overload.
            return tickDataPlot2.item2 == tickDataPlot3.item2;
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
        return obj == null;
      }
    }

    public bool Equals(TickDataPlot obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          TickDataPlot tickDataPlot = this;
          TickDataPlot tickDataPlot2 = obj;
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<int, Color>>(tickDataPlot.item1, tickDataPlot2.item1))
          {
            double num = tickDataPlot.item2;
            double num2 = tickDataPlot2.item2;
            // Under equivalence-relation semantics, two NaN doubles count as equal here. This
            // keeps Equals(TickDataPlot) reflexive for values that hold NaN.
            if (num != num ? num2 != num2 : false)
            {
              return true;
            }
            else
            {
              return num == num2;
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
        return obj == null;
      }
    }

    public sealed override bool Equals(object obj)
    {
      // A null obj, or one of any other type, gives false. A matching type is passed to the typed
      // Equals, which includes its NaN rule.
      TickDataPlot tickDataPlot = obj as TickDataPlot;
      if (tickDataPlot != null)
      {
        return this.Equals(tickDataPlot);
      }
      else
      {
        return false;
      }
    }
  }
}
