/*
 * Immutable ARGB colour record whose four byte channels are fixed at construction and compared by
 * value. The typed and structural Equals overloads match all four channels, and the hash folds the
 * same channels, so equal colours always hash alike. Ordering puts null before any instance and
 * hands non-null pairs to StructComparers. Named colours and the FromArgb factories each build a
 * new instance on every call.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using App.MouseEvents;
namespace MisaNo.UI.Primitive
{
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Color : System.IEquatable<Color>,
                                System.Collections.IStructuralEquatable,
                                System.IComparable<Color>, System.IComparable,
                                System.Collections.IStructuralComparable
    {
        /// <summary>
        /// The four channels are set once in the constructor and never change afterwards, so a
        /// Color can be shared freely or used as a dictionary key; A, R, G and B only read them.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly byte AlphaChannel;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly byte RedChannel;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly byte GreenChannel;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly byte BlueChannel;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public byte A { get { return this.AlphaChannel; } }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public byte R { get { return this.RedChannel; } }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public byte G { get { return this.GreenChannel; } }
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public byte B { get { return this.BlueChannel; } }

        /// <summary>
        /// Takes alpha first, in the same order as the four-argument FromArgb; every byte value is
        /// accepted with no checks.
        /// </summary>
        public Color(byte a, byte r, byte g, byte b)
        {
            this.AlphaChannel = a;
            this.RedChannel = r;
            this.GreenChannel = g;
            this.BlueChannel = b;
        }

        /// <summary>
        /// Null sorts before any instance and two nulls compare equal; two non-null colours are
        /// ordered by StructComparers.CompareColor, which alone decides their relative order.
        /// </summary>
        public int CompareTo(Color obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return StructComparers.CompareColor(this, obj, null);
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// The cast throws InvalidCastException for a non-Color argument, while a null argument
        /// reaches the null branch of the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((Color)obj);
        }
        /// <summary>
        /// Keeps the same null ordering as CompareTo(Color), but non-null pairs go to
        /// StructComparers.CompareColorDefault; a non-Color argument throws InvalidCastException at
        /// the first cast.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Color color = (Color)obj;
            if (this != null)
            {
                if ((Color)obj != null)
                {
                    return StructComparers.CompareColorDefault(this, color, null);
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if ((Color)obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Folds the channels in the order blue, green, red, alpha, each step adding the channel
        /// and a shifted mix of the running value to a fixed constant; with B = 255 the first step
        /// gives -1640531527 + 255 = -1640531272.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (this.BlueChannel + ((num << 6) + (num >> 2)));
                num = -1640531527 + (this.GreenChannel + ((num << 6) + (num >> 2)));
                num = -1640531527 + (this.RedChannel + ((num << 6) + (num >> 2)));
                num = -1640531527 + (this.AlphaChannel + ((num << 6) + (num >> 2)));
                return num;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Uses the same fold as the structural overload, so the hash depends only on the four
        /// channel values, as Equals does.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns false for any non-Color object, including null; otherwise compares alpha, red,
        /// green, then blue and stops at the first mismatch.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                Color color = obj as Color;
                if (color != null)
                {
                    if (this.AlphaChannel == color.AlphaChannel)
                    {
                        if (this.RedChannel == color.RedChannel)
                        {
                            if (this.GreenChannel == color.GreenChannel)
                            {
                                return this.BlueChannel == color.BlueChannel;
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
                    return false;
                }
            }
            else
            {
                return object.ReferenceEquals((object)obj, (object)null);
            }
        }
        /// <summary>
        /// Each named colour builds a new, fully opaque instance on every read; no == operator is
        /// declared here, so two reads compare equal only through Equals.
        /// </summary>
        public static Color Black
        { get { return new Color(255, (byte)0, (byte)0, (byte)0); } }
        public static Color White
        { get { return new Color(255, (byte)255, (byte)255, (byte)255); } }
        public static Color Red
        { get { return new Color(255, (byte)255, (byte)0, (byte)0); } }
        public static Color Blue
        { get { return new Color(255, (byte)0, (byte)0, (byte)255); } }
        /// <summary>
        /// The three-argument overload fixes alpha at 255, so FromArgb(10, 20, 30) equals new
        /// Color(255, 10, 20, 30).
        /// </summary>
        public static Color FromArgb(byte r, byte g, byte b)
        {
            return new Color(255, r, g, b);
        }
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(a, r, g, b);
        }
        /// <summary>
        /// Keeps the colour channels of c and replaces only its alpha, so FromArgb(128, Color.Red)
        /// gives (128, 255, 0, 0); a null c throws NullReferenceException when its fields are read.
        /// </summary>
        public static Color FromArgb(byte a, Color c)
        {
            return new Color(a, c.RedChannel, c.GreenChannel, c.BlueChannel);
        }
        /// <summary>
        /// Channel-by-channel equality in alpha, red, green, blue order; a null argument gives
        /// false.
        /// </summary>
        public bool Equals(Color obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (this.AlphaChannel == obj.AlphaChannel)
                    {
                        if (this.RedChannel == obj.RedChannel)
                        {
                            if (this.GreenChannel == obj.GreenChannel)
                            {
                                return this.BlueChannel == obj.BlueChannel;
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
                    return false;
                }
            }
            else
            {
                if (obj != null) { return false; }
                else { return true; }
            }
        }

        /// <summary>
        /// Non-Color arguments and null give false before the typed Equals is reached.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
                Color color = obj as Color;
                if (color != null)
                {
                    return this.Equals(color);
                }
                else
                {
                    return false;
                }
        }
    }

}
