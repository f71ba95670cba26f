/*
 * Holds cycle-analysis points for a chart and draws the labelled box between two of them.
 * CycleAnaVal is an immutable record of an integer index, a linked Tenkan value and an x
 * coordinate, with equality, hashing and ordering that go through those fields. DrawCycleLabel
 * draws an outlined, filled box that starts at the first point's x, clipped to the area's left
 * edge, and writes the index difference of the two points inside it. Each Bind method wraps a
 * CycleAnaProc and a graphics object into a curried function. FindDateRange runs Utils.bSearch
 * over an index array with a date comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
namespace Trading.Chart
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class CycleAnalysis
  {
    /// <summary>
    /// An immutable point: the three backing fields are set only by the constructor and exposed
    /// through read-only properties.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CycleAnaVal : IEquatable<CycleAnaVal>, IStructuralEquatable, IComparable<CycleAnaVal>, IComparable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int CycleIndex;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Tenkan.TenkanVal TenkanLink;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal double XCoordinate;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int Index {get{ return this.CycleIndex;}}
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public Tenkan.TenkanVal Tenkan {get{ return this.TenkanLink;}}
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public double X {get{ return this.XCoordinate;}}
        /// <summary>
        /// Stores the arguments as given, with no range or null checks, so a null tenkan fails only
        /// later when equality, hashing or comparison reach it.
        /// </summary>
        public CycleAnaVal(int index, Tenkan.TenkanVal tenkan, double x){
          this.CycleIndex = index;
          this.TenkanLink = tenkan;
          this.XCoordinate = x;
        }
      public int CompareTo(CycleAnaVal obj)
      {
        return this == null? obj == null? 0: -1: CycleAnalysis.CompareCycleAnaVal(this, obj, (System.Collections.IComparer) null);
      }
      public int CompareTo(object obj)
      {
        return this.CompareTo((CycleAnaVal)obj);
      }
      /// <summary>
      /// Orders by CycleIndex first, then by the Tenkan value using comp, then by XCoordinate, so
      /// the index always wins before x is looked at.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp)
      {
        CycleAnaVal dr = (CycleAnaVal)obj;
        if (this == null)
          if ((CycleAnaVal)obj == null)
            return 0;
          else
            return -1;
        else if ((CycleAnaVal)obj == null)
          return 1;
        else
        {
          int k = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int>(System.Collections.Comparer.Default, this.CycleIndex, dr.CycleIndex);
          if (k != 0) return k;
          k = this.TenkanLink.CompareTo((object)dr.TenkanLink, comp);
          if (k != 0) return k;
          double l = this.XCoordinate;
          double l2 = dr.XCoordinate;
          // Ordinary doubles are settled by the direct tests. Only a NaN fails all of <, > and ==,
          // and that case goes to comp instead.
          if (l<l2) return -1; else if (l>l2) return 1; else
          {
            if (l==l2) 
            {	    
              return 0; 
            }
            else 
            {
              return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, l, l2);
            }
          }
        }
      }
      /// <summary>
      /// Mixes the fields in the order X, Tenkan, then index, each step adding the previous hash
      /// and its shifted copies. Two values that Equals(object, comp) calls equal therefore hash
      /// the same.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          int a0 = 0;
          a0 = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.XCoordinate) + -1640531527 + (a0 << 6) + (a0 >> 2);
          a0 = this.TenkanLink.GetHashCode(comp) + -1640531527 + (a0 << 6) + (a0 >> 2);
          a0 = this.CycleIndex + -1640531527 + (a0 << 6) + (a0 >> 2);
          return a0;
        }
        else
        {
          return 0;
        }
      }
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      public bool Equals(object obj, System.Collections.IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;
        else
        {
          var a = obj as CycleAnaVal;
          if (a != null)
          {
            // Requires an equal index, then a Tenkan equal under comp, then X equal by ==. Because
            // NaN == NaN is false, two values with NaN x are unequal on this path.
            if (this.CycleIndex == a.CycleIndex)
            {
              if (!this.TenkanLink.Equals((object)a.TenkanLink, comp)) 
              {	    
                return false; 
              }
              else 
              {
                return this.XCoordinate == a.XCoordinate;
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
      }
      public bool Equals(CycleAnaVal obj)
      {
        if (this == null)
          return obj == null;
        else if (obj == null)
          return false;
        else
        {
          if (this.CycleIndex == obj.CycleIndex)
          {
            if (!this.TenkanLink.Equals(obj.TenkanLink)) 
            {	    
              return false; 
            }
            else 
            {
              double k = this.XCoordinate;
              double k2 = obj.XCoordinate;
              // k != k holds only for NaN, so on this path two values that both have NaN x count
              // as equal.
              if ((k != k) && (k2 != k2)) 
              {	    
                return true; 
              }
              else 
              {
                return k==k2;
              }
            }
          }
          else 
          {
            return false;
          }
        }
      }
      /// <summary>
      /// Any object that is null or not a CycleAnaVal gives false. The typed overload does the
      /// rest.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        var a = obj as CycleAnaVal;
        if (a != null)
        {
          return this.Equals(a);
        }
        else 
        {
          return false;
        }
      }
    }
    
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class CycleAnaProc
    {
      /// <summary>
      /// Three no-argument predicates held per instance, named for the low, high and all display
      /// modes.
      /// </summary>
      internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, bool> dispLowF;
      internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, bool> dispHighF;
      internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, bool> dispAllF;
    }
    
    /// <summary>
    /// Draws a box of width w whose bottom edge is at y and whose height is h. It writes
    /// obj1.CycleIndex minus obj2.CycleIndex in the box. Of obj2, only the index is used.
    /// </summary>
    internal static void 
      DrawCycleLabel(MisaNo.UI.IGraphics g, BaseTypes.AreaInfo aInfo, 
      CycleAnaVal obj1, CycleAnaVal obj2, double y, 
      double h, MisaNo.UI.Primitive.Font font, 
      MisaNo.UI.Brush col, MisaNo.UI.Pen pen, 
      MisaNo.UI.Brush bkB, double w, 
      Microsoft.FSharp.Core.Unit unitVar
      )
    {
      var left = aInfo.Bounds.Left;
      bool startsInside = obj1.XCoordinate > left;
      double x0 = startsInside ? obj1.XCoordinate : left;
      // When the start is left of the area, the box is clipped. For example, with left 100, obj1 x
      // 80 and w 50: x0 = 100, shift = -20 and x1 = 130. The visible box is then 30 wide, and it
      // is 50 wide when the start is inside.
      double shift = startsInside ? 0.0 : obj1.XCoordinate - left;
      double x1 = x0 + w + shift;
      // The outline is inset by 1 on each side and its top sits 2 below the fill's top. The last
      // point repeats the first to close the shape.
      var outline = new MisaNo.UI.Primitive.PointF[]
                    {
                      new MisaNo.UI.Primitive.PointF(x0 + 1.0, y),
                      new MisaNo.UI.Primitive.PointF(x1 - 1.0, y),
                      new MisaNo.UI.Primitive.PointF(x1 - 1.0, y - h + 2.0),
                      new MisaNo.UI.Primitive.PointF(x0 + 1.0, y - h + 2.0),
                      new MisaNo.UI.Primitive.PointF(x0 + 1.0, y)
                    };
      g.DrawLines(pen, outline);
      // The fill spans the full height h from x0 + 1, and its width w + shift matches the clipped
      // box.
      g.FillRectangleR(col, new MisaNo.UI.Primitive.RectangleF(outline[0].X, y - h, w + shift, h));
      double center = (x0 + x1) / 2.0;
      // Moves the text down from the box top by an amount chosen from the font size: 4 at size 16
      // or more, 3 from 13, and 1.5 below that.
      double offset = font.Size >= 16.0 ? 4.0 : (font.Size >= 13.0 ? 3.0 : 1.5);
      int span = obj1.CycleIndex - obj2.CycleIndex;
      // The number is drawn only when the box center lies more than 5 inside the left edge and
      // below Width - 5, and only for a positive span. Boxes still draw when the label is skipped.
      if (center > left + 5.0 && center < aInfo.Bounds.Width - 5.0 && span > 0)
      {
        // Formatted with the invariant culture. The text starts 5 left of the center.
        g.DrawString(span.ToString(CultureInfo.InvariantCulture), font, bkB, center - 5.0, y - h + offset);
      }
    }
    
    /// <summary>
    /// Returns a new CycleAnaContext built from g and self. Its curried parameters follow
    /// DrawCycleLabel's after g: area, two points, y, h, font, brush, pen and brush, with no width.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Font, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Pen, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.Unit>>>>>>>>>
      BindLowLabel(CycleAnaProc self, MisaNo.UI.IGraphics g)
    {
      CycleAnaProc proc = self;
      return new CycleAnaContext(g, proc);
    }
    
    
    /// <summary>
    /// Same curried shape as BindLowLabel, but backed by a CycleRectBuilder.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Font, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Pen, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.Unit>>>>>>>>>
      BindHighLabel(CycleAnaProc self, MisaNo.UI.IGraphics g)
    {
      CycleAnaProc proc = self;
      return new CycleRectBuilder(g, proc);
    }
    
    
    /// <summary>
    /// Same curried shape, backed by an AllLabelDrawer built from g and self.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Font, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Pen, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.Unit>>>>>>>>>
      BindAllLabel(CycleAnaProc self, MisaNo.UI.IGraphics g)
    {
      CycleAnaProc proc = self;
      return new AllLabelDrawer(g, proc);
    }
    
    
    /// <summary>
    /// Same curried shape, backed by a CycleRectPartial built from g and self.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Font, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Pen, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.Unit>>>>>>>>>
      BindLowCycle(CycleAnaProc self, MisaNo.UI.IGraphics g)
    {
      CycleAnaProc proc = self;
      return new CycleRectPartial(g, proc);
    }
    
    
    /// <summary>
    /// Same curried shape, backed by a CycleDrawContext built from g and self.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Font, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Pen, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.Unit>>>>>>>>>
      BindHighCycle(CycleAnaProc self, MisaNo.UI.IGraphics g)
    {
      CycleAnaProc proc = self;
      return new CycleDrawContext(g, proc);
    }
    
    
    /// <summary>
    /// Same curried shape, backed by an AllCycleDrawer built from g and self.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<CycleAnaVal, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Font, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Pen, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Brush, Microsoft.FSharp.Core.Unit>>>>>>>>>
      BindAllCycle(CycleAnaProc self, MisaNo.UI.IGraphics g)
    {
      CycleAnaProc proc = self;
      return new AllCycleDrawer(g, proc);
    }
    
    
    /// <summary>
    /// Passes the index array and a DateIndexComparer built from ser and dt to Utils.bSearch. The
    /// result is whatever optional pair of ints that search returns.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpOption<Tuple<int,int>>
      FindDateRange(MisaNo.SeriesData.Series<Trading.SeriesData.ChDatum> ser,
      int[] @is, 
      DateTime dt
      )
    {
      return Utils.bSearch(
                           new DateIndexComparer(ser, dt)
                           , @is
                           );
    }
    
    
  }
}
