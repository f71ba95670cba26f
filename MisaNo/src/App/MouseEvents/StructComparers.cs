using System.Collections;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;

namespace App.MouseEvents
{
  /// <summary>
  /// Field-by-field comparison and equality for the record types Color and RectangleF, in field
  /// order (as F# records compare). The unitVar parameter is ignored; callers pass null.
  /// </summary>
  static class StructComparers
  {
    static int CompareBytes(byte a, byte b) { return a < b ? -1 : (a > b ? 1 : 0); }

    /// <summary>
    /// Doubles order by &lt; and &gt;; only when neither holds and they are not == (a NaN) does the
    /// comparer decide.
    /// </summary>
    static int CompareDoubles(IComparer comp, double x, double y)
    {
      if (x < y) return -1;
      if (x > y) return 1;
      if (x == y) return 0;
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x, y);
    }

    /// <summary>
    /// A, then R, then G, then B: each later channel only breaks ties in the earlier ones.
    /// </summary>
    internal static int CompareColor(Color @this, Color obj, Unit unitVar)
    {
      int num = CompareBytes(@this.AlphaChannel, obj.AlphaChannel);
      if (num != 0) return num;
      num = CompareBytes(@this.RedChannel, obj.RedChannel);
      if (num != 0) return num;
      num = CompareBytes(@this.GreenChannel, obj.GreenChannel);
      if (num != 0) return num;
      return CompareBytes(@this.BlueChannel, obj.BlueChannel);
    }

    internal static int CompareColorDefault(Color @this, Color obj, Unit unitVar)
    {
      return CompareColor(@this, obj, unitVar);
    }

    internal static int CompareRectangleF(RectangleF @this, RectangleF obj, Unit unitVar)
    {
      return CompareRectangleFWithComparer(LanguagePrimitives.GenericComparer, @this, obj, unitVar);
    }

    /// <summary>
    /// Left, Top, Width, Height in that order; the first field that differs decides.
    /// </summary>
    internal static int CompareRectangleFWithComparer(IComparer comp, RectangleF @this, RectangleF obj, Unit unitVar)
    {
      int num = CompareDoubles(comp, @this.leftEdge, obj.leftEdge);
      if (num != 0) return num;
      num = CompareDoubles(comp, @this.topEdge, obj.topEdge);
      if (num != 0) return num;
      num = CompareDoubles(comp, @this.widthValue, obj.widthValue);
      if (num != 0) return num;
      return CompareDoubles(comp, @this.heightValue, obj.heightValue);
    }

    static bool DoublesEqual(double x, double y) { return x == y || (x != x && y != y); }

    /// <summary>
    /// All four fields equal, counting NaN as equal to NaN (as Equals(PointF) does), so a
    /// rectangle is always equal to itself.
    /// </summary>
    internal static bool RectangleFEquals(RectangleF @this, RectangleF obj, Unit unitVar)
    {
      return DoublesEqual(@this.leftEdge, obj.leftEdge) && DoublesEqual(@this.topEdge, obj.topEdge)
        && DoublesEqual(@this.widthValue, obj.widthValue) && DoublesEqual(@this.heightValue, obj.heightValue);
    }
  }
}
