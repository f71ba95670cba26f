/*
 * Holds an immutable axis-aligned rectangle, stored as left, top, width and height floats. The
 * edge, corner, centre and size members are recomputed on every access. Contains tests a point
 * with inclusive edges, IntersectsWith tests another rectangle with strict inequalities, and Shift
 * returns a moved copy. Ordering runs left, top, width, height: the public CompareTo overloads
 * settle left themselves and hand ties to CompareRemaining, which uses CompareFloats. Width and
 * height are never checked for sign, so negative values put the derived corners left of or above
 * Location.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Common.UI {
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Rect: IEquatable<Rect>, IStructuralEquatable, IComparable<Rect>, IComparable, IStructuralComparable {
        /// <summary>
        /// The properties expose no setters. The derived members add width and height to left and
        /// top directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float left;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float top;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float height;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float Left { get { return this.left; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float Top { get { return this.top; } }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public float Width { get { return this.width; } }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public float Height { get { return this.height; } }

        /// <summary>
        /// Stores the values as given, without validation. Negative or NaN sizes are accepted.
        /// </summary>
        public Rect(float left, float top, float width, float height) {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// When left differs, it decides the result; a NaN pair goes to FSharp.Core generic
        /// comparison with the default comparer. On a tie, CompareRemaining continues with the same
        /// default comparer through top, width and height. A null argument returns 1.
        /// </summary>
        public int CompareTo(Rect obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    int num;
                    num = (this.left < obj.left ? -1 : (this.left > obj.left ? 1 : (this.left == obj.left ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(LanguagePrimitives.GenericComparer, this.left, obj.left))));
                    if (num < 0) {
                        return num;
                    } else if (num > 0) {
                        return num;
                    } else {
                        return this.CompareRemaining(LanguagePrimitives.GenericComparer, obj);
                    }
                } else {
                    return 1;
                }
            } else if ((object)obj != null) {
                return -1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Casts obj first, so a non-Rect argument throws InvalidCastException, while null yields
        /// 1.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo(((Rect)obj));

        /// <summary>
        /// Uses the same field order as CompareTo(Rect). The supplied comparer settles NaN pairs,
        /// both here for left and, through CompareRemaining, for the other fields.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            Rect rect = (Rect)obj;
            if ((object)this != null) {
                if ((object)rect != null) {
                    int num;
                    float a = this.left;
                    float b = rect.left;
                    num = a < b ? -1 : (a > b ? 1 : (a == b ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, a, b)));
                    if (num < 0) {
                        return num;
                    } else if (num > 0) {
                        return num;
                    } else {
                        return this.CompareRemaining(comp, rect);
                    }
                } else {
                    return 1;
                }
            } else if ((object)rect != null) {
                return -1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Runs only after left has tied, and returns the first nonzero result among top, width and
        /// height. Example: (0,1,5,5) against (0,1,3,9) ties on top, then width 5 &gt; 3 returns 1,
        /// and height is never read.
        /// </summary>
        private int CompareRemaining(System.Collections.IComparer comp, Rect other) {
            int num = CompareFloats(comp, this.top, other.top);
            if (num != 0) {
                return num;
            }
            num = CompareFloats(comp, this.width, other.width);
            if (num != 0) {
                return num;
            }
            return CompareFloats(comp, this.height, other.height);
        }

        /// <summary>
        /// All three tests fail together only when a or b is NaN. That case falls through to the
        /// comparer.
        /// </summary>
        private static int CompareFloats(System.Collections.IComparer comp, float a, float b) {
            if (a < b) {
                return -1;
            } else if (a > b) {
                return 1;
            } else if (a == b) {
                return 0;
            } else {
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, a, b);
            }
        }

        /// <summary>
        /// Starts h at 0 and folds in height, width, top, then left. Each step adds a fixed
        /// constant, the field's generic hash under comp, and h shifted left by 6 and right by 2.
        /// The field order therefore affects the result. Overflow wraps in the default unchecked
        /// context.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                int h = 0;
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.height) + ((h << 6) + (h >> 2))));
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.width) + ((h << 6) + (h >> 2))));
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.top) + ((h << 6) + (h >> 2))));
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.left) + ((h << 6) + (h >> 2))));
                return h;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Delegates to the comparer-taking hash with the generic equality comparer, so the two
        /// overloads agree.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Compares left, top, width and height with plain == and stops at the first mismatch. A
        /// NaN field never matches on this path. Null or a non-Rect argument gives false.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                Rect rect = obj as Rect;
                if (rect != null) {
                    var sameLeft = this.left == rect.left;
                    if (sameLeft) {
                        var sameTop = this.top == rect.top;
                        if (sameTop) {
                            var sameWidth = this.width == rect.width;
                            if (sameWidth) {
                                return this.height == rect.height;
                            } else {
                                return false;
                            }
                        } else {
                            return false;
                        }
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            } else {
                return obj == null;
            }
        }

        /// <summary>
        /// Returns a new empty rectangle at the origin on every access.
        /// </summary>
        public static Rect Zero => new Rect(0f, 0f, 0f, 0f);

        /// <summary>
        /// Right and Bottom are the far edges. For example, Rect(2,4,10,6) has Right 12 and Bottom
        /// 10.
        /// </summary>
        public float Right => this.left + this.width;

        public float Bottom => this.top + this.height;

        public Point Location => new Point(this.left, this.top);

        /// <summary>
        /// Adds half the width and half the height to the origin. For example, Rect(2,4,10,6) gives
        /// a Center of (7,7).
        /// </summary>
        public Point Center => new Point((this.left + (this.width / 2)), (this.top + (this.height / 2)));

        /// <summary>
        /// The corner members repeat the Right and Bottom sums inline, and each access allocates a
        /// new Point.
        /// </summary>
        public Point RightTop => new Point((this.left + this.width), this.top);

        public Point RightBottom => new Point((this.left + this.width), (this.top + this.height));

        public Point LeftBottom => new Point(this.left, (this.top + this.height));

        /// <summary>
        /// Builds a new Size from width and height on every access.
        /// </summary>
        public Size Size => new Size(this.width, this.height);

        /// <summary>
        /// Points on the edges count as inside: Rect(0,0,10,10) contains both (0,0) and (10,10). A
        /// NaN coordinate fails every comparison, so such a point is never contained. A null pt
        /// throws NullReferenceException.
        /// </summary>
        public bool Contains(Point pt) {
            if (this.left <= pt.x && this.top <= pt.y && this.left + this.width >= pt.x) {
                return this.top + this.height >= pt.y;
            }
            return false;
        }

        /// <summary>
        /// Moves the origin by pt and keeps width and height. For example, Rect(1,1,4,4) shifted by
        /// (2,3) gives Rect(3,4,4,4).
        /// </summary>
        public Rect Shift(Point pt) => new Rect((this.left + pt.x), (this.top + pt.y), this.width, this.height);

        /// <summary>
        /// One test per side, and all four must hold. They are strict, so rectangles that only
        /// touch do not intersect. For example, Rect(0,0,10,10) and Rect(10,0,5,5) fail because
        /// 0+10 &gt; 10 is false.
        /// </summary>
        public bool IntersectsWith(Rect r) {
            if (this.top + this.height > r.top && this.top < r.top + r.height && this.left + this.width > r.left) {
                return this.left < r.left + r.width;
            }
            return false;
        }

        /// <summary>
        /// Formats left, top, width and height in that order through F# printf %f, into the pattern
        /// {L=..,T=..,W=..,H=..}.
        /// </summary>
        public override string ToString() => PrintfModule.PrintFormatToStringThen<FSharpFunc<float, FSharpFunc<float, FSharpFunc<float, FSharpFunc<float, string>>>>>(new PrintfFormat<FSharpFunc<float, FSharpFunc<float, FSharpFunc<float, FSharpFunc<float, string>>>>, Unit, string, string, Tuple<float, float, float, float>>("{L=%f,T=%f,W=%f,H=%f}")).Invoke(this.left).Invoke(this.top).Invoke(this.width).Invoke(this.height);

        /// <summary>
        /// Returns true when all four fields match under SameFloat. A null argument gives false.
        /// </summary>
        public bool Equals(Rect obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    return SameFloat(this.left, obj.left) && SameFloat(this.top, obj.top) && SameFloat(this.width, obj.width) && SameFloat(this.height, obj.height);
                } else {
                    return false;
                }
            } else {
                return (object)obj == null;
            }
        }

        /// <summary>
        /// Treats two NaNs as equal, because == alone is false whenever either side is NaN.
        /// </summary>
        private static bool SameFloat(float a, float b) => a == b || (float.IsNaN(a) && float.IsNaN(b));

        /// <summary>
        /// Casts with 'as' and then calls Equals(Rect), so null and non-Rect values return false.
        /// </summary>
        public sealed override bool Equals(object obj) {
            Rect rect;
            rect = (obj as Rect);
            if (rect != null) {
                return this.Equals(rect);
            } else {
                return false;
            }
        }
    }
}
