/*
 * Holds an immutable 2-D point with float X and Y. Its + and - operators work component-wise and
 * return new points. Ordering takes X first and falls back to Y, and hashing mixes both
 * coordinates. The ordinary <, > and == tests leave a float pair unordered when either value is
 * NaN; such pairs go to FSharp.Core generic comparison. The two Equals paths treat NaN
 * differently, as noted on each method.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Common.UI {
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Point: IEquatable<Point>, IStructuralEquatable, IComparable<Point>, IComparable, IStructuralComparable {
        /// <summary>
        /// The properties expose no setters. In the shown code, the coordinates are assigned only
        /// in the constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float x;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float y;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float X { get { return this.x; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float Y { get { return this.y; } }

        /// <summary>
        /// There is no range check. Any float, including NaN or an infinity, is stored as given.
        /// </summary>
        public Point(float x, float y) {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// When the x values differ, their sign is returned at once; only a tie on x lets y decide.
        /// If a pair is unordered by &lt;, &gt; and == because of a NaN, FSharp.Core generic
        /// comparison with the default comparer gives the result. A null argument returns 1.
        /// Example: (1,5) against (2,0) returns -1 from x alone.
        /// </summary>
        public int CompareTo(Point obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    int num;
                    num = (this.x < obj.x ? -1 : (this.x > obj.x ? 1 : (this.x == obj.x ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(LanguagePrimitives.GenericComparer, this.x, obj.x))));
                    if (num < 0) {
                        return num;
                    } else if (num > 0) {
                        return num;
                    } else {
                        System.Collections.IComparer comp = LanguagePrimitives.GenericComparer;
                        float a = this.y;
                        float b = obj.y;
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
        /// Casts obj first, so a non-Point argument throws InvalidCastException, while null yields
        /// 1.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo(((Point)obj));

        /// <summary>
        /// Uses the same X-then-Y order as CompareTo(Point). The difference is that NaN pairs go to
        /// the supplied comparer instead of the default one.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            Point point = (Point)obj;
            if ((object)this != null) {
                if ((object)point != null) {
                    int num;
                    float a = this.x;
                    float b = point.x;
                    num = a < b ? -1 : (a > b ? 1 : (a == b ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, a, b)));
                    if (num < 0) {
                        return num;
                    } else if (num > 0) {
                        return num;
                    } else {
                        System.Collections.IComparer comp2 = comp;
                        float a2 = this.y;
                        float b2 = point.y;
                        if (a2 < b2) {
                            return -1;
                        } else if (a2 > b2) {
                            return 1;
                        } else if (a2 == b2) {
                            return 0;
                        } else {
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp2, a2, b2);
                        }
                    }
                } else {
                    return 1;
                }
            } else if ((object)point != null) {
                return -1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Starts h at 0, hashes y first and then x, using FSharp.Core generic hashing with the
        /// given comparer. Each step adds a fixed constant plus h shifted left by 6 and right by 2.
        /// Overflow wraps in the default unchecked context.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                int h = 0;
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.y) + ((h << 6) + (h >> 2))));
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.x) + ((h << 6) + (h >> 2))));
                return h;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Delegates to the comparer-taking hash with the generic equality comparer, so both
        /// overloads give the same value.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Compares each coordinate with plain ==. A point with a NaN coordinate is therefore
        /// unequal here even to itself. Null or a non-Point argument gives false.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                Point point = obj as Point;
                if (point != null) {
                    var sameX = this.x == point.x;
                    if (sameX) {
                        return this.y == point.y;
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
        /// Formats X and then Y through F# printf with %f into the pattern (X=..,Y=..).
        /// </summary>
        public override string ToString() => PrintfModule.PrintFormatToStringThen<FSharpFunc<float, FSharpFunc<float, string>>>(new PrintfFormat<FSharpFunc<float, FSharpFunc<float, string>>, Unit, string, string, Tuple<float, float>>("(X=%f,Y=%f)")).Invoke(this.x).Invoke(this.y);

        /// <summary>
        /// Returns a new instance at (0,0) on every access.
        /// </summary>
        public static Point Zero => new Point(0f, 0f);

        /// <summary>
        /// Subtracts component by component: (5,7) - (2,3) gives (3,4). Both operands must be
        /// non-null, or the field reads throw.
        /// </summary>
        public static Point operator -(Point pt1, Point pt2) => new Point((pt1.x - pt2.x), (pt1.y - pt2.y));

        /// <summary>
        /// Adds component by component: (1,2) + (3,4) gives (4,6). Null operands throw
        /// NullReferenceException.
        /// </summary>
        public static Point operator +(Point pt1, Point pt2) => new Point((pt1.x + pt2.x), (pt1.y + pt2.y));

        /// <summary>
        /// Each coordinate matches when == holds or when both sides are NaN. So here Point(NaN,0)
        /// equals another Point(NaN,0).
        /// </summary>
        public bool Equals(Point obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    var sameX = this.x == obj.x || (float.IsNaN(this.x) && float.IsNaN(obj.x));
                    if (sameX) {
                        return this.y == obj.y || (float.IsNaN(this.y) && float.IsNaN(obj.y));
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            } else {
                return (object)obj == null;
            }
        }

        /// <summary>
        /// Casts with 'as' and then calls Equals(Point), so null and non-Point values return false.
        /// </summary>
        public sealed override bool Equals(object obj) {
            Point point;
            point = obj as Point;
            if (point != null) {
                return this.Equals(point);
            } else {
                return false;
            }
        }
    }
}
