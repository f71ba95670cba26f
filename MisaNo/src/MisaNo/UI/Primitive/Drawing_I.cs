/*
 * Defines small record-like value holders for points, rectangles and sizes in double coordinates,
 * and a two-case font weight union. Each carries structural equality, hashing and ordering through
 * the F# interfaces from FSharp.Core. None has a public setter, so geometry helpers such as Sub,
 * Plus, Shift, Location and LeftBottom build new PointF or RectangleF instances rather than
 * changing the receiver. Ordering compares fields in declared order, one after another, while
 * hashing folds them in reverse order. RectangleF hands ties on Left, and its typed equality, to
 * StructComparers.
 */
using Microsoft.FSharp.Core;
using System.Collections;
using System.Runtime.InteropServices;
using App.MouseEvents;

namespace MisaNo.UI.Primitive
{
    /// <summary>
    /// Point in double coordinates, compared and hashed by value rather than by reference.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PointF : System.IEquatable<PointF>, IStructuralEquatable, System.IComparable<PointF>, System.IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing value for X; internal, so Sub, Plus, RectangleF.Contains and RectangleF.Shift
        /// read it directly instead of through the property.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double xCoord;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double yCoord;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double X
        {
            get
            {
                return xCoord;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double Y
        {
            get
            {
                return yCoord;
            }
        }

        /// <summary>
        /// Stores the arguments as given with no range checks, so NaN or infinite coordinates are
        /// kept unchanged.
        /// </summary>
        public PointF(double x, double y)
        {
            xCoord = x;
            yCoord = y;
        }

        /// <summary>
        /// Orders by X first and by Y only when X ties, so (1,5) against (1,3) ties on X and then
        /// returns 1 because 5 &gt; 3. A null argument sorts before this instance (result 1). The
        /// generic comparer decides only when neither &lt; nor &gt; holds, which means equal values
        /// or a NaN.
        /// </summary>
        public int CompareTo(PointF obj)
        {
            return this != null ? (obj != null ? (xCoord < obj.xCoord ? -1 : (xCoord > obj.xCoord ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, xCoord, obj.xCoord) == 0 ? (yCoord < obj.yCoord ? -1 : (yCoord > obj.yCoord ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, yCoord, obj.yCoord) == 0 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, yCoord, obj.yCoord))) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, xCoord, obj.xCoord))) : 1) : obj != null ? -1 : 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-null object of another type, while null
        /// casts to null and yields 1 from the typed overload.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((PointF)obj);
        }

        /// <summary>
        /// Same X-then-Y ordering as the typed overload, but the supplied comparer settles the
        /// cases that &lt; and &gt; leave open.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            PointF pointF = (PointF)obj;
            return this != null ? (pointF != null ? (xCoord < pointF.xCoord ? -1 : (xCoord > pointF.xCoord ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, xCoord, pointF.xCoord) == 0 ? (yCoord < pointF.yCoord ? -1 : (yCoord > pointF.yCoord ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, yCoord, pointF.yCoord) == 0 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, yCoord, pointF.yCoord))) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, xCoord, pointF.xCoord))) : 1) : pointF != null ? -1 : 0;
        }

        /// <summary>
        /// Folds Y first and then X into the running hash: each step adds the field's hash and a
        /// shifted mix of the previous value to the fixed constant. Swapping the order of the two
        /// steps would change every hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            else
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, yCoord) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, xCoord) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        /// <summary>
        /// Uses the generic equality comparer, so this hash agrees with the value-based Equals
        /// overloads for ordinary numbers.
        /// </summary>
        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Compares both coordinates with plain ==, so a NaN coordinate makes this return false
        /// even against the same instance; the typed Equals(PointF) treats NaN as equal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                PointF pointF = obj as PointF;
                if (pointF != null)
                {
                    if (xCoord == pointF.xCoord)
                        return yCoord == pointF.yCoord;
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
        /// Builds a new origin point on every call instead of returning a shared instance.
        /// </summary>
        public static PointF Zero
        {
            get
            {
                return new PointF(0.0, 0.0);
            }
        }

        /// <summary>
        /// Subtracts component-wise, for example (5,7).Sub((2,3)) gives (3,4); a null rhs throws
        /// NullReferenceException.
        /// </summary>
        public PointF Sub(PointF rhs)
        {
            return new PointF(xCoord - rhs.xCoord, yCoord - rhs.yCoord);
        }

        /// <summary>
        /// Adds component-wise, for example (5,7).Plus((2,3)) gives (7,10); neither operand is
        /// modified.
        /// </summary>
        public PointF Plus(PointF rhs)
        {
            return new PointF(xCoord + rhs.xCoord, yCoord + rhs.yCoord);
        }

        /// <summary>
        /// x != x is true only for NaN, so two NaN coordinates count as equal here. That keeps
        /// equality consistent with hashing when points are used as dictionary keys.
        /// </summary>
        public bool Equals(PointF obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    double num1 = xCoord;
                    double num2 = obj.xCoord;
                    if (num1 == num2 || num1 != num1 && num2 != num2)
                    {
                        double num3 = yCoord;
                        double num4 = obj.yCoord;
                        return num3 == num4 || num3 != num3 && num4 != num4;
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
        /// Anything that is not a PointF, null included, is unequal; matches go to the typed
        /// overload and its NaN rule.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            PointF pointF = obj as PointF;
            if (pointF != null)
                return Equals(pointF);
            else
                return false;
        }
    }

    /// <summary>RectangleF 構造体(浮動小数点座標)</summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class RectangleF : System.IEquatable<RectangleF>, IStructuralEquatable, System.IComparable<RectangleF>, System.IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing values for the four fields; Right, Bottom, Contains and IntersectsWith add them
        /// directly, so the width and height are offsets from the left and top edges.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double leftEdge;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double topEdge;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double widthValue;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double heightValue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double Left
        {
            get
            {
                return leftEdge;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double Top
        {
            get
            {
                return topEdge;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public double Width
        {
            get
            {
                return widthValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public double Height
        {
            get
            {
                return heightValue;
            }
        }

        /// <summary>
        /// Accepts any width and height, including negative ones; no normalisation is done, so
        /// Right can end up smaller than Left.
        /// </summary>
        public RectangleF(double left, double top, double width, double height)
        {
            leftEdge = left;
            topEdge = top;
            widthValue = width;
            heightValue = height;
        }

        /// <summary>
        /// Orders by Left first. When the Left values tie, the result comes from
        /// StructComparers.CompareRectangleF, and a null argument sorts before this instance.
        /// </summary>
        public int CompareTo(RectangleF obj)
        {
            return this != null ? (obj != null ? (leftEdge < obj.leftEdge ? -1 : (leftEdge > obj.leftEdge ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, leftEdge, obj.leftEdge) == 0 ? StructComparers.CompareRectangleF(this, obj, null) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, leftEdge, obj.leftEdge))) : 1) : obj != null ? -1 : 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((RectangleF)obj);
        }

        /// <summary>
        /// Comparer-aware form of the same ordering; ties on Left are passed with the comparer to
        /// StructComparers.CompareRectangleFWithComparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            RectangleF other = (RectangleF)obj;
            return this != null ? (other != null ? (leftEdge < other.leftEdge ? -1 : (leftEdge > other.leftEdge ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, leftEdge, other.leftEdge) == 0 ? StructComparers.CompareRectangleFWithComparer(comp, this, other, null) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, leftEdge, other.leftEdge))) : 1) : other != null ? -1 : 0;
        }

        /// <summary>
        /// Folds Height, Width, Top and then Left into the hash, the reverse of field order, with
        /// the same constant-and-shift mixing as PointF.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            else
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, heightValue) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, widthValue) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, topEdge) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, leftEdge) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// All four fields must match under plain ==, so any NaN field makes the result false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                RectangleF rectangleF = obj as RectangleF;
                return rectangleF != null && (leftEdge == rectangleF.leftEdge && topEdge == rectangleF.topEdge && widthValue == rectangleF.widthValue) && heightValue == rectangleF.heightValue;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Derived edge, for example Left 2 and Width 3 give Right 5.
        /// </summary>
        public double Right
        {
            get
            {
                return leftEdge + widthValue;
            }
        }

        /// <summary>
        /// Derived edge, for example Top 1 and Height 4 give Bottom 5.
        /// </summary>
        public double Bottom
        {
            get
            {
                return topEdge + heightValue;
            }
        }

        /// <summary>
        /// Returns a new point at (Left, Top) on each call.
        /// </summary>
        public PointF Location
        {
            get
            {
                return new PointF(leftEdge, topEdge);
            }
        }

        /// <summary>
        /// Pairs Left with Top + Height, for example (2,1,3,4) gives (2,5).
        /// </summary>
        public PointF LeftBottom
        {
            get
            {
                return new PointF(leftEdge, topEdge + heightValue);
            }
        }

        /// <summary>
        /// All four edges are inclusive, so for rectangle (0,0,10,5) the corner point (10,5) is
        /// contained. A NaN coordinate fails the comparisons and yields false.
        /// </summary>
        public bool Contains(PointF pt)
        {
            if (leftEdge <= pt.xCoord && topEdge <= pt.yCoord && leftEdge + widthValue >= pt.xCoord)
                return topEdge + heightValue >= pt.yCoord;
            else
                return false;
        }

        /// <summary>
        /// Translates the origin by pt and keeps the size, for example (1,2,3,4) shifted by (10,20)
        /// gives (11,22,3,4).
        /// </summary>
        public RectangleF Shift(PointF pt)
        {
            return new RectangleF(leftEdge + pt.xCoord, topEdge + pt.yCoord, widthValue, heightValue);
        }

        /// <summary>
        /// Reports true unless one rectangle lies strictly beyond an edge of the other, so shared
        /// edges count. For example, (0,0,10,10) and (10,0,5,5) touch at x = 10 and intersect.
        /// </summary>
        public bool IntersectsWith(RectangleF r)
        {
            if (!(topEdge + heightValue < r.topEdge) && !(topEdge > r.topEdge + r.heightValue) && !(leftEdge + widthValue < r.leftEdge))
                return !(leftEdge > r.leftEdge + r.widthValue);
            else
                return false;
        }

        /// <summary>
        /// Formats each field with the current culture, so the decimal separator follows the
        /// thread's locale; 1.5 may appear as 1,5.
        /// </summary>
        public override string ToString()
        {
            return "{{l=" + System.Convert.ToString(leftEdge, System.Globalization.CultureInfo.CurrentCulture) + ",t=" + System.Convert.ToString(topEdge, System.Globalization.CultureInfo.CurrentCulture) + ",w=" + System.Convert.ToString(widthValue, System.Globalization.CultureInfo.CurrentCulture) + ";h=" + System.Convert.ToString(heightValue, System.Globalization.CultureInfo.CurrentCulture) + "}}";
        }

        /// <summary>
        /// Returns a new all-zero rectangle on each call.
        /// </summary>
        public static RectangleF Empty
        {
            get
            {
                return new RectangleF(0.0, 0.0, 0.0, 0.0);
            }
        }

        /// <summary>
        /// Non-null pairs are judged by StructComparers.RectangleFEquals; a null argument is
        /// unequal.
        /// </summary>
        public bool Equals(RectangleF obj)
        {
            if (this != null)
            {
                if (obj != null)
                    return StructComparers.RectangleFEquals(this, obj, null);
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Non-RectangleF arguments, null included, return false; matches go to the typed overload.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            RectangleF rectangleF = obj as RectangleF;
            if (rectangleF != null)
                return Equals(rectangleF);
            else
                return false;
        }
    }

    /// <summary>SizeF 構造体(浮動小数点)</summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SizeF : System.IEquatable<SizeF>, IStructuralEquatable, System.IComparable<SizeF>, System.IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing values for Width and Height, kept internal like the other geometry types.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double widthValue;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double heightValue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double Width
        {
            get
            {
                return widthValue;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double Height
        {
            get
            {
                return heightValue;
            }
        }

        /// <summary>
        /// Stores width and height as given; negative values are not rejected.
        /// </summary>
        public SizeF(double width, double height)
        {
            widthValue = width;
            heightValue = height;
        }

        /// <summary>
        /// Orders by Width, then by Height on ties, so (4,2) against (4,9) returns -1. A null
        /// argument sorts first.
        /// </summary>
        public int CompareTo(SizeF obj)
        {
            return this != null ? (obj != null ? (widthValue < obj.widthValue ? -1 : (widthValue > obj.widthValue ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, widthValue, obj.widthValue) == 0 ? (heightValue < obj.heightValue ? -1 : (heightValue > obj.heightValue ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, heightValue, obj.heightValue) == 0 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, heightValue, obj.heightValue))) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, widthValue, obj.widthValue))) : 1) : obj != null ? -1 : 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((SizeF)obj);
        }

        /// <summary>
        /// The cast throws for non-SizeF objects; ordering matches the typed overload, with the
        /// supplied comparer settling equal or NaN cases.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SizeF sizeF = (SizeF)obj;
            return this != null ? (sizeF != null ? (widthValue < sizeF.widthValue ? -1 : (widthValue > sizeF.widthValue ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, widthValue, sizeF.widthValue) == 0 ? (heightValue < sizeF.heightValue ? -1 : (heightValue > sizeF.heightValue ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, heightValue, sizeF.heightValue) == 0 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, heightValue, sizeF.heightValue))) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, widthValue, sizeF.widthValue))) : 1) : sizeF != null ? -1 : 0;
        }

        /// <summary>
        /// Folds Height and then Width into the hash, mirroring the reverse-order fold in PointF.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            else
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, heightValue) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, widthValue) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Plain == on both fields, so NaN never matches here.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SizeF sizeF = obj as SizeF;
                if (sizeF != null)
                {
                    if (widthValue == sizeF.widthValue)
                        return heightValue == sizeF.heightValue;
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
        /// Returns a new zero size on each call.
        /// </summary>
        public static SizeF Empty
        {
            get
            {
                return new SizeF(0.0, 0.0);
            }
        }

        /// <summary>
        /// As in PointF, the x != x test lets NaN widths or heights compare equal.
        /// </summary>
        public bool Equals(SizeF obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    double num1 = widthValue;
                    double num2 = obj.widthValue;
                    if (num1 == num2 || num1 != num1 && num2 != num2)
                    {
                        double num3 = heightValue;
                        double num4 = obj.heightValue;
                        return num3 == num4 || num3 != num3 && num4 != num4;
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
        /// Non-SizeF arguments, null included, are unequal.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            SizeF sizeF = obj as SizeF;
            if (sizeF != null)
                return Equals(sizeF);
            else
                return false;
        }
    }

    /// <summary>FontType ユニオンタイプ</summary>
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class FontType : System.IEquatable<FontType>, IStructuralEquatable, System.IComparable<FontType>, System.IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number shared by all members: 0 for regular and 1 for bold. Equality, ordering and
        /// hashing read only this value.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Each case has no data, so a single cached instance per tag is returned by the case
        /// properties.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly FontType _unique_FTRegular = new FontType(0);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly FontType _unique_FTBold = new FontType(1);

        /// <summary>
        /// Always yields the same cached instance, so reference and value equality agree for this
        /// case.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        public static FontType FTRegular
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return FontType._unique_FTRegular;
            }
        }

        /// <summary>
        /// Tests the tag rather than the reference, so it also holds for any other instance created
        /// with tag 0.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        public bool IsFTRegular
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static FontType FTBold
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return FontType._unique_FTBold;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        public bool IsFTBold
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        /// <summary>
        /// Exposes the case number that IsFTRegular and IsFTBold test.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        public int Tag
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        /// <summary>
        /// Supplies the debugger display text through F# structured printing with the "%+0.8A"
        /// format.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FontType, string>>(new PrintfFormat<FSharpFunc<FontType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Internal, so code outside the assembly reaches only the two cached cases.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        internal FontType(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Returns the tag difference, so regular against bold gives -1 and bold against regular
        /// gives 1.
        /// </summary>
        public int CompareTo(FontType obj)
        {
            return this != null ? (obj != null ? this._tag - obj._tag : 1) : obj != null ? -1 : 0;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((FontType)obj);
        }

        /// <summary>
        /// Ignores the supplied comparer and orders by tag difference alone.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            FontType fontType = (FontType)obj;
            return this != null ? (fontType != null ? this._tag - fontType._tag : 1) : fontType != null ? -1 : 0;
        }

        /// <summary>
        /// Maps tag 0 to 0 and any other tag to 1.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            else
                return Tag != 0 ? 1 : 0;
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Equal exactly when both tags match, so the comparer argument has no effect.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                FontType fontType = obj as FontType;
                if (fontType != null)
                    return _tag == fontType._tag;
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Same tag test as the comparer overload, with null unequal to any instance.
        /// </summary>
        public bool Equals(FontType obj)
        {
            if (this != null)
            {
                if (obj != null)
                    return _tag == obj._tag;
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Non-FontType arguments, null included, return false.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            FontType fontType = obj as FontType;
            if (fontType != null)
                return Equals(fontType);
            else
                return false;
        }
    }
}
