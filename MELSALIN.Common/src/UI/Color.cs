/*
 * Holds an immutable ARGB colour with one byte per channel. The constructor sets the channels
 * once, and read-only properties expose them. Equality and ordering compare the four bytes
 * structurally in the order alpha, red, green, blue, and hashing folds all four of them together.
 * The FSharp.Core attributes and interfaces let F# generic equality, comparison and printing treat
 * the type as a record. The static members are shorthand constructors, and each call returns a new
 * instance.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Common.UI {
    /// <summary>
    /// Color is a sealed reference type, so a variable of this type can be null. The comparison
    /// members give null a fixed place: a null argument makes CompareTo return 1, so null sorts
    /// before every colour.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Color: IEquatable<Color>, IStructuralEquatable, IComparable<Color>, IComparable, IStructuralComparable {
        /// <summary>
        /// The channel fields have no setters behind them. In the shown code, only the constructor
        /// assigns them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte alpha;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte red;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte green;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte blue;

        /// <summary>
        /// The Field index in each mapping attribute fixes the property's position in the record,
        /// from A at 0 to B at 3. This is the same order that CompareFields and Equals walk.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public byte A { get { return this.alpha; } }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public byte R { get { return this.red; } }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public byte G { get { return this.green; } }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public byte B { get { return this.blue; } }

        /// <summary>
        /// The bytes are stored as given. No range check is needed, because the byte type already
        /// limits each channel to 0–255.
        /// </summary>
        public Color(byte a, byte r, byte g, byte b) {
            this.alpha = a;
            this.red = r;
            this.green = g;
            this.blue = b;
        }

        /// <summary>
        /// Formats the whole record through F# structured printing with %+A, not through a
        /// hand-written pattern.
        /// </summary>
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Color, string>>(new PrintfFormat<FSharpFunc<Color, string>, Unit, string, string, Color>("%+A")).Invoke(this);

        /// <summary>
        /// Returns 1 when obj is null. Otherwise the result is the channel-by-channel order from
        /// CompareFields.
        /// </summary>
        public int CompareTo(Color obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    return this.CompareFields(obj);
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
        /// Casts obj before comparing. A non-Color object throws InvalidCastException, while null
        /// passes through and yields 1.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo(((Color)obj));

        /// <summary>
        /// Gives the same result as CompareTo(Color). The cast comes first, so a non-Color argument
        /// throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            Color color = (Color)obj;
            if ((object)this != null) {
                if ((object)color != null) {
                    return this.CompareFields(color);
                } else {
                    return 1;
                }
            } else if ((object)color != null) {
                return -1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Compares lexicographically, and the first channel that differs decides. Example: for
        /// (255,10,0,0) against (255,20,0,0), alpha ties, then red 10 &lt; 20 returns -1, and green
        /// and blue are never read.
        /// </summary>
        private int CompareFields(Color other) {
            int num = CompareBytes(this.alpha, other.alpha);
            if (num != 0) {
                return num;
            }
            num = CompareBytes(this.red, other.red);
            if (num != 0) {
                return num;
            }
            num = CompareBytes(this.green, other.green);
            if (num != 0) {
                return num;
            }
            return CompareBytes(this.blue, other.blue);
        }

        /// <summary>
        /// Returns exactly -1, 0 or 1, never the difference of the two bytes.
        /// </summary>
        private static int CompareBytes(byte a, byte b) => a < b ? -1 : (a > b ? 1 : 0);

        /// <summary>
        /// Starts h at 0 and folds in blue, green, red, then alpha. Each step adds a fixed
        /// constant, the channel value, and h shifted left by 6 and right by 2. This makes the
        /// result depend on both the values and their positions. In the default unchecked context,
        /// the additions wrap on overflow.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                int h = 0;
                h = (-1640531527 + ((int)this.blue + ((h << 6) + (h >> 2))));
                h = (-1640531527 + ((int)this.green + ((h << 6) + (h >> 2))));
                h = (-1640531527 + ((int)this.red + ((h << 6) + (h >> 2))));
                h = (-1640531527 + ((int)this.alpha + ((h << 6) + (h >> 2))));
                return h;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Delegates to the structural hash, so both GetHashCode overloads agree with each other
        /// and with the channel-wise Equals.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Returns false for null or any non-Color argument. Otherwise it compares alpha, red,
        /// green, blue in turn and stops at the first mismatch.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if ((object)this != null) {
                Color color = obj as Color;
                if (color != null) {
                    var sameAlpha = this.alpha == color.alpha;
                    if (sameAlpha) {
                        var sameRed = this.red == color.red;
                        if (sameRed) {
                            var sameGreen = this.green == color.green;
                            if (sameGreen) {
                                return this.blue == color.blue;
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
        /// Fully opaque, with all colour channels at 0. Each access builds a new object, so compare
        /// results with Equals rather than by reference.
        /// </summary>
        public static Color Black => new Color(255, 0, 0, 0);

        /// <summary>
        /// Fully opaque, with every colour channel at 255. Each access also returns a new instance.
        /// </summary>
        public static Color White => new Color(255, 255, 255, 255);

        /// <summary>
        /// The three-argument form fixes alpha at 255, which gives an opaque colour.
        /// </summary>
        public static Color FromArgb(byte r, byte g, byte b) => new Color(((byte)255), r, g, b);

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color(a, r, g, b);

        /// <summary>
        /// Copies red, green and blue from c and replaces only alpha. A null c throws
        /// NullReferenceException when its fields are read.
        /// </summary>
        public static Color FromArgb(byte a, Color c) => new Color(a, c.red, c.green, c.blue);

        /// <summary>
        /// Returns true only when all four channels match. A null argument gives false.
        /// </summary>
        public bool Equals(Color obj) {
            if ((object)this != null) {
                if ((object)obj != null) {
                    var sameAlpha = this.alpha == obj.alpha;
                    if (sameAlpha) {
                        var sameRed = this.red == obj.red;
                        if (sameRed) {
                            var sameGreen = this.green == obj.green;
                            if (sameGreen) {
                                return this.blue == obj.blue;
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
                return (object)obj == null;
            }
        }

        /// <summary>
        /// Casts with 'as' and then calls Equals(Color), so null and non-Color values return false.
        /// </summary>
        public sealed override bool Equals(object obj) {
            Color color;
            color = obj as Color;
            if (color != null) {
                return this.Equals(color);
            } else {
                return false;
            }
        }
    }
}
