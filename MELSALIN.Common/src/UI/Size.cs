/*
 * Holds an immutable width-and-height pair of floats, which Rect.Size also builds from a
 * rectangle. Ordering compares width first and uses height only on a tie. Float pairs that <, >
 * and == cannot order because of a NaN go to FSharp.Core generic comparison. Hashing mixes height
 * and then width. The typed Equals counts two NaNs as equal, while the comparer-taking Equals uses
 * plain ==.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Common.UI {
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Size: IEquatable<Size>, IStructuralEquatable, IComparable<Size>, IComparable, IStructuralComparable {
        /// <summary>
        /// The properties expose no setters. In the shown code, the fields are assigned only in the
        /// constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float height;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public float Width { get { return this.width; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float Height { get { return this.height; } }

        /// <summary>
        /// Stores the values without a sign or NaN check.
        /// </summary>
        public Size(float width, float height) {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Formats the whole record through F# structured printing with %+A, which lists each field
        /// with its value.
        /// </summary>
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Size, string>>(new PrintfFormat<FSharpFunc<Size, string>, Unit, string, string, Size>("%+A")).Invoke(this);

        /// <summary>
        /// When the widths differ, their sign is returned; only a tie on width lets height decide.
        /// An unordered NaN pair goes to FSharp.Core generic comparison with the default comparer.
        /// A null argument returns 1. Example: (3,9) against (3,4) ties on width, then height 9
        /// &gt; 4 returns 1.
        /// </summary>
        public int CompareTo(Size obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    int num;
                    num = (this.width < obj.width ? -1 : (this.width > obj.width ? 1 : (this.width == obj.width ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(LanguagePrimitives.GenericComparer, this.width, obj.width))));
                    if (num < 0) {
                        return num;
                    } else if (num > 0) {
                        return num;
                    } else {
                        System.Collections.IComparer comp = LanguagePrimitives.GenericComparer;
                        float a = this.height;
                        float b = obj.height;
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
        /// Casts obj first, so a non-Size argument throws InvalidCastException, while null yields
        /// 1.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo(((Size)obj));

        /// <summary>
        /// Uses the same width-then-height order as CompareTo(Size). The supplied comparer, not the
        /// default one, settles NaN pairs.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            Size size = (Size)obj;
            if ((object)this != null) {
                if ((object)size != null) {
                    int num;
                    float a = this.width;
                    float b = size.width;
                    num = a < b ? -1 : (a > b ? 1 : (a == b ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, a, b)));
                    if (num < 0) {
                        return num;
                    } else if (num > 0) {
                        return num;
                    } else {
                        System.Collections.IComparer comp2 = comp;
                        float a2 = this.height;
                        float b2 = size.height;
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
            } else if ((object)size != null) {
                return -1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Starts h at 0 and folds in height and then width through generic hashing under comp.
        /// Each step adds a fixed constant plus h shifted left by 6 and right by 2. Overflow wraps
        /// in the default unchecked context.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                int h = 0;
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.height) + ((h << 6) + (h >> 2))));
                h = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, this.width) + ((h << 6) + (h >> 2))));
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
        /// Compares width and then height with plain ==, so a NaN dimension never matches here.
        /// Null or a non-Size argument gives false.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                Size size = obj as Size;
                if (size != null) {
                    var sameWidth = this.width == size.width;
                    if (sameWidth) {
                        return this.height == size.height;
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
        /// Returns a new instance on every access, so compare results with Equals rather than by
        /// reference.
        /// </summary>
        public static Size Zero => new Size(0f, 0f);

        /// <summary>
        /// Each dimension matches when == holds or when both sides are NaN. So here Size(NaN,1)
        /// equals another Size(NaN,1), and a null argument gives false.
        /// </summary>
        public bool Equals(Size obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    var sameWidth = this.width == obj.width || (float.IsNaN(this.width) && float.IsNaN(obj.width));
                    if (sameWidth) {
                        return this.height == obj.height || (float.IsNaN(this.height) && float.IsNaN(obj.height));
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
        /// Casts with 'as' and then calls Equals(Size), so null and non-Size values return false.
        /// </summary>
        public sealed override bool Equals(object obj) {
            Size size;
            size = (obj as Size);
            if (size != null) {
                return this.Equals(size);
            } else {
                return false;
            }
        }
    }
}
