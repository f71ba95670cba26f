/*
 * Represents one batched drawing operation as an immutable six-case union. The cases are lines
 * drawn with a pen from lists of point lists, rectangles or ellipses either filled with a brush or
 * outlined with a pen, and polygons filled per brush. Outside this assembly, values are built
 * through the static New factories, and each factory constructs the nested case class that passes
 * its fixed tag to the base. Callers read Tag, compare it with the Tags constants or use the Is
 * properties, then cast to the case class to read its fields. Equality compares tags here and
 * hands same-case values to App.MouseEvents.BatchDrawComparison, and hashing uses that same
 * helper.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace MisaNo.UI {
  /// <summary>
  /// A closed set of six drawing batches, each identified by a tag from 0 to 5. Code outside this
  /// assembly cannot add cases because the base constructor is internal; switch on Tag or the Is
  /// properties to pick a case.
  /// </summary>
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class BatchDraw : IEquatable<BatchDraw>, IStructuralEquatable {
    /// <summary>
    /// Case number set once by the case constructor and never changed. Tag, the Is properties and
    /// both Equals overloads all read it, so the value for a case must match that case's Tags
    /// constant.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Each nested case class calls this with its own literal tag, from 0 for BDDrawLines up to 5
    /// for BDFillPolygon.
    /// </summary>
    [DebuggerNonUserCode]
    internal BatchDraw(int _tag) { this._tag = _tag; }
    /// <summary>
    /// Returns the case typed as the base class, so callers hold a BatchDraw and must check Tag or
    /// IsBDDrawLines before casting to BDDrawLines to read pen and pts. The points are a list of
    /// lists, so one batch holds several separate point sequences that share one pen.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static BatchDraw NewBDDrawLines(Pen _pen, FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>> _pts) {
      return new BatchDraw.BDDrawLines(_pen, _pts);
    }
    /// <summary>
    /// True exactly when Tag is 0. This number, Tags.DrawLines and the base(0) call in BDDrawLines
    /// must agree, or dispatch on the tag picks the wrong case.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBDDrawLines { [DebuggerNonUserCode] get { return this.Tag == 0; } }
    /// <summary>
    /// All rectangles in the batch share a single brush. An empty list is accepted, since nothing
    /// here checks the count.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static BatchDraw NewBDFillRectangles(Brush _brush, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) {
      return new BatchDraw.BDFillRectangles(_brush, _rects);
    }
    /// <summary>
    /// Tag 1, matching Tags.FillRectangles and the base(1) call in BDFillRectangles.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBDFillRectangles { [DebuggerNonUserCode] get { return this.Tag == 1; } }
    /// <summary>
    /// Same field shape as BDFillRectangles but with a pen. The two cases are told apart only by
    /// tag, 2 here against 1, which is why equality compares tags before fields.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static BatchDraw NewBDDrawRectangles(Pen _pen, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) {
      return new BatchDraw.BDDrawRectangles(_pen, _rects);
    }
    /// <summary>
    /// Tag 2, matching Tags.DrawRectangles and the base(2) call in BDDrawRectangles.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBDDrawRectangles { [DebuggerNonUserCode] get { return this.Tag == 2; } }
    /// <summary>
    /// Shares its field types with BDFillRectangles; only the tag, 3, separates filled ellipses
    /// from filled rectangles holding the same values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static BatchDraw NewBDFillEllipses(Brush _brush, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) {
      return new BatchDraw.BDFillEllipses(_brush, _rects);
    }
    /// <summary>
    /// Tag 3, matching Tags.FillEllipses and the base(3) call in BDFillEllipses.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBDFillEllipses { [DebuggerNonUserCode] get { return this.Tag == 3; } }
    /// <summary>
    /// Outlines ellipses with one pen over every rectangle in the list. Its tag is 4.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    public static BatchDraw NewBDDrawEllipses(Pen _pen, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) {
      return new BatchDraw.BDDrawEllipses(_pen, _rects);
    }
    /// <summary>
    /// Tag 4, matching Tags.DrawEllipses and the base(4) call in BDDrawEllipses.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBDDrawEllipses { [DebuggerNonUserCode] get { return this.Tag == 4; } }
    /// <summary>
    /// Unlike the other cases this takes a single list, where each tuple pairs its own brush with a
    /// list of point lists, so one batch can fill with several brushes.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    public static BatchDraw NewBDFillPolygon(FSharpList<Tuple<Brush, FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>>>> item) {
      return new BatchDraw.BDFillPolygon(item);
    }
    /// <summary>
    /// Tag 5, matching Tags.FillPolygon and the base(5) call in BDFillPolygon.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsBDFillPolygon { [DebuggerNonUserCode] get { return this.Tag == 5; } }

    /// <summary>
    /// Named values for Tag, for use in switch statements. They repeat the literals in the Is
    /// properties and the case constructors, so adding or renumbering a case means changing all
    /// three places.
    /// </summary>
    public static class Tags {
      public const int DrawLines = 0;
      public const int FillRectangles = 1;
      public const int DrawRectangles = 2;
      public const int FillEllipses = 3;
      public const int DrawEllipses = 4;
      public const int FillPolygon = 5;
    }
    /// <summary>
    /// Reads the stored tag. For example, a value from NewBDFillEllipses reports 3, equal to
    /// Tags.FillEllipses.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag { [DebuggerNonUserCode] get { return _tag; } }
    /// <summary>
    /// Feeds the DebuggerDisplay attributes on the base and case classes, formatting the whole
    /// value with the F# structured %A printer instead of the default ToString.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() { return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<BatchDraw, string>, Unit, string, string, string>("%+0.8A")).Invoke(this); }
    /// <summary>
    /// Hashing goes through the same helper that decides equality, so values that compare equal
    /// under a comparer hash alike under that comparer; keep the two paths in step when changing
    /// either.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) { return this == null ? 0 : App.MouseEvents.BatchDrawComparison.GetHashWithComparer(comp, this, null); }
    /// <summary>
    /// Sealed so no case can override hashing on its own and break the match with Equals; the
    /// comparer passed is the structural one, so list contents count, not list identity.
    /// </summary>
    public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

    /// <summary>
    /// Used by IStructuralEquatable callers that supply their own comparer; that comparer is passed
    /// on to the helper for the field comparison.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if (this == null)
      return obj == null;
      else {
        // The as cast turns a value of any other type into null, which yields false below instead
        // of throwing.
        var objTo = obj as BatchDraw;
        if (objTo == null)
        return false;
        else {
          // Example: a BDFillEllipses and a BDFillRectangles with the same brush and rectangles
          // have tags 3 and 1, so the result is false without calling the helper.
          var tag = this._tag;
          var tag1 = objTo._tag;
          // The tags are compared first so that two different cases are never equal, even if the
          // helper would call their fields equal; the helper is only reached for two values of the
          // same case.
          return tag == tag1 && App.MouseEvents.BatchDrawComparison.EqualsWithComparer(this, objTo, comp, null);
        }
      }
    }
    public bool Equals(BatchDraw obj) {
      // Same rule as the comparer overload: a null argument gives false, a different tag gives
      // false, and only same-case values reach the helper, here with its default comparison.
      return this == null ? obj == null : obj != null && this._tag == obj._tag && App.MouseEvents.BatchDrawComparison.EqualsDefault(this, obj, null);
    }
    /// <summary>
    /// Sealed like GetHashCode, so every case goes through this single path and Equals stays
    /// consistent with the hash.
    /// </summary>
    public sealed override bool Equals(object obj) {
      // Anything that is not a BatchDraw, and null, becomes null here and so compares unequal.
      return this.Equals(obj as BatchDraw);
    }

    /// <summary>
    /// Tag 0 case. Both fields are readonly and set only by the constructor, so a value does not
    /// change after creation, and the F# lists it holds are immutable too.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(BatchDraw.DrawLinesProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BDDrawLines : BatchDraw {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Pen _pen;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>> _pts;
      [DebuggerNonUserCode]
      internal BDDrawLines(Pen _pen, FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>> _pts) : base(0) { this._pen = _pen; this._pts = _pts; }
      /// <summary>
      /// The attribute records case 0, field 0. F# reflection reads union fields by these indices,
      /// so they must follow the constructor parameter order.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
      public Pen pen { [DebuggerNonUserCode] get { return this._pen; } }
      [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
      public FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>> pts { [DebuggerNonUserCode] get { return this._pts; } }
    }
    /// <summary>
    /// Tag 1 case, holding one brush that applies to every rectangle in rects.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(BatchDraw.FillRectanglesProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BDFillRectangles : BatchDraw {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Brush _brush;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<MisaNo.UI.Primitive.RectangleF> _rects;
      [DebuggerNonUserCode]
      internal BDFillRectangles(Brush _brush, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) : base(1) { this._brush = _brush; this._rects = _rects; }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
      public Brush brush { [DebuggerNonUserCode] get { return this._brush; } }
      [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._rects; } }
    }
    /// <summary>
    /// Tag 2 case, with the same layout as BDFillRectangles but a Pen in place of the Brush.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(BatchDraw.DrawRectanglesProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BDDrawRectangles : BatchDraw {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Pen _pen;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<MisaNo.UI.Primitive.RectangleF> _rects;
      [DebuggerNonUserCode]
      internal BDDrawRectangles(Pen _pen, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) : base(2) { this._pen = _pen; this._rects = _rects; }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
      public Pen pen { [DebuggerNonUserCode] get { return this._pen; } }
      [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._rects; } }
    }
    /// <summary>
    /// Tag 3 case, with the same layout as BDFillRectangles, so only the tag distinguishes a filled
    /// ellipse batch from a filled rectangle batch.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(BatchDraw.FillEllipsesProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BDFillEllipses : BatchDraw {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Brush _brush;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<MisaNo.UI.Primitive.RectangleF> _rects;
      [DebuggerNonUserCode]
      internal BDFillEllipses(Brush _brush, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) : base(3) { this._brush = _brush; this._rects = _rects; }
      [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
      public Brush brush { [DebuggerNonUserCode] get { return this._brush; } }
      [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._rects; } }
    }
    /// <summary>
    /// Tag 4 case, with the same layout as BDDrawRectangles.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(BatchDraw.DrawEllipsesProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BDDrawEllipses : BatchDraw {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Pen _pen;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<MisaNo.UI.Primitive.RectangleF> _rects;
      [DebuggerNonUserCode]
      internal BDDrawEllipses(Pen _pen, FSharpList<MisaNo.UI.Primitive.RectangleF> _rects) : base(4) { this._pen = _pen; this._rects = _rects; }
      [CompilationMapping(SourceConstructFlags.Field, 4, 0), DebuggerNonUserCode]
      public Pen pen { [DebuggerNonUserCode] get { return this._pen; } }
      [CompilationMapping(SourceConstructFlags.Field, 4, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._rects; } }
    }
    /// <summary>
    /// Tag 5 case, the only one whose data is not a single pen or brush plus one list; everything
    /// it draws lives in the nested list in item.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(BatchDraw.FillPolygonProxy))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class BDFillPolygon : BatchDraw {
      /// <summary>
      /// Each tuple is one brush with its list of point lists. An empty outer list is allowed,
      /// since nothing here checks it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<Tuple<Brush, FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>>>> item;
      /// <summary>
      /// Tag 5; the single field is exposed as Item because this case has one unnamed field.
      /// </summary>
      [DebuggerNonUserCode]
      internal BDFillPolygon(FSharpList<Tuple<Brush, FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>>>> item) : base(5) { this.item = item; }
      [CompilationMapping(SourceConstructFlags.Field, 5, 0), DebuggerNonUserCode]
      public FSharpList<Tuple<Brush, FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>>>> Item { [DebuggerNonUserCode] get { return this.item; } }
    }

    /// <summary>
    /// The debugger proxies show the same fields as the cases but read the internal fields
    /// directly, so renaming a case field means changing its proxy too.
    /// </summary>
    [SpecialName]
    internal class DrawLinesProxy {
      /// <summary>
      /// The case instance the debugger is showing. Each property below reads straight from its
      /// internal fields, so the view always matches the live value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BatchDraw.BDDrawLines _obj;
      [DebuggerNonUserCode]
      public DrawLinesProxy(BatchDraw.BDDrawLines obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
      public Pen pen { [DebuggerNonUserCode] get { return this._obj._pen; } }
      [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
      public FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>> pts { [DebuggerNonUserCode] get { return this._obj._pts; } }
    }
    /// <summary>
    /// Same pattern for tag 1: brush and rects are read from the BDFillRectangles instance.
    /// </summary>
    [SpecialName]
    internal class FillRectanglesProxy {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BatchDraw.BDFillRectangles _obj;
      [DebuggerNonUserCode]
      public FillRectanglesProxy(BatchDraw.BDFillRectangles obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
      public Brush brush { [DebuggerNonUserCode] get { return this._obj._brush; } }
      [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._obj._rects; } }
    }
    /// <summary>
    /// Same pattern for tag 2: pen and rects are read from the BDDrawRectangles instance.
    /// </summary>
    [SpecialName]
    internal class DrawRectanglesProxy {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BatchDraw.BDDrawRectangles _obj;
      [DebuggerNonUserCode]
      public DrawRectanglesProxy(BatchDraw.BDDrawRectangles obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
      public Pen pen { [DebuggerNonUserCode] get { return this._obj._pen; } }
      [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._obj._rects; } }
    }
    /// <summary>
    /// Same pattern for tag 3: brush and rects are read from the BDFillEllipses instance.
    /// </summary>
    [SpecialName]
    internal class FillEllipsesProxy {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BatchDraw.BDFillEllipses _obj;
      [DebuggerNonUserCode]
      public FillEllipsesProxy(BatchDraw.BDFillEllipses obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
      public Brush brush { [DebuggerNonUserCode] get { return this._obj._brush; } }
      [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._obj._rects; } }
    }
    /// <summary>
    /// Same pattern for tag 4: pen and rects are read from the BDDrawEllipses instance.
    /// </summary>
    [SpecialName]
    internal class DrawEllipsesProxy {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BatchDraw.BDDrawEllipses _obj;
      [DebuggerNonUserCode]
      public DrawEllipsesProxy(BatchDraw.BDDrawEllipses obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 4, 0), DebuggerNonUserCode]
      public Pen pen { [DebuggerNonUserCode] get { return this._obj._pen; } }
      [CompilationMapping(SourceConstructFlags.Field, 4, 1), DebuggerNonUserCode]
      public FSharpList<MisaNo.UI.Primitive.RectangleF> rects { [DebuggerNonUserCode] get { return this._obj._rects; } }
    }
    /// <summary>
    /// Exposes Item rather than a named field, matching the single-field BDFillPolygon case.
    /// </summary>
    [SpecialName]
    internal class FillPolygonProxy {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BatchDraw.BDFillPolygon _obj;
      [DebuggerNonUserCode]
      public FillPolygonProxy(BatchDraw.BDFillPolygon obj) { _obj = obj; }
      [CompilationMapping(SourceConstructFlags.Field, 5, 0), DebuggerNonUserCode]
      public FSharpList<Tuple<Brush, FSharpList<FSharpList<MisaNo.UI.Primitive.PointF>>>> Item { [DebuggerNonUserCode] get { return this._obj.item; } }
    }
  }
}
