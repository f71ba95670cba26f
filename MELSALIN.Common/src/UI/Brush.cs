/*
 * Models a brush as a closed two-case union: each value is either a SolidBrush or a GradientBrush,
 * and each holds one Color. Outside this assembly, values can only be made through NewSolidBrush
 * and NewGradientBrush, because every constructor is internal. Equality, ordering and hashing
 * follow the same path: each side gets a tag (0 for solid, 1 for gradient), the tags decide first,
 * and the held Colors are compared only when the tags match. The overloads that take an IComparer
 * or IEqualityComparer pass it on to Color. The plain overloads use F# generic comparers or
 * Color's own Equals, and text and debugger output go through F# structured printf formatting.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MELSALIN.Common.UI
{
    /// <summary>
    /// The CompilationMapping SumType attribute marks this class as an F# union, so F# code can
    /// pattern match on its two nested cases. The interfaces give both plain and structural
    /// equality and ordering.
    /// </summary>
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class Brush : IEquatable<Brush>, IComparable<Brush>, IComparable, IStructuralEquatable
        , IStructuralComparable
    {
        /// <summary>
        /// Being internal, this constructor keeps outside code from deriving a third case, so the
        /// tag logic below only has to handle SolidBrush and GradientBrush.
        /// </summary>
        [DebuggerNonUserCode]
        internal Brush()
        {
        }

        /// <summary>
        /// Union case 0. Its position sets the tag value and the sort order, in which solid brushes
        /// come before gradient brushes.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Brush NewSolidBrush(Color item)
        {
            return new Brush.SolidBrush(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSolidBrush
        {
            [DebuggerNonUserCode]
            get { return this is Brush.SolidBrush; }
        }

        /// <summary>
        /// Union case 1. This is the only case the tag checks test for directly; anything that is
        /// not a GradientBrush gets tag 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Brush NewGradientBrush(Color item)
        {
            return new Brush.GradientBrush(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsGradientBrush
        {
            [DebuggerNonUserCode]
            get { return this is Brush.GradientBrush; }
        }

        /// <summary>
        /// Returns the case index: 1 for GradientBrush and 0 otherwise. This matches the numbers
        /// given in the CompilationMapping UnionCase attributes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                int num;
                if (this is Brush.GradientBrush)
                    num = 1;
                else
                    num = 0;
                return num;
            }
        }

        [DebuggerNonUserCode]
        [SpecialName]
        internal object __DebugDisplay()
        {
            // The "%+0.8A" format prints the value in F# structured form. DebuggerDisplay on this
            // class and on both cases shows this string in the debugger.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Brush, string>>(new PrintfFormat<FSharpFunc<Brush, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // ToString uses "%+A" without the 0.8 precision part that __DebugDisplay uses, so the
            // two strings can differ.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Brush, string>>(new PrintfFormat<FSharpFunc<Brush, string>, Unit, string, string, Brush>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders brushes by tag first and then by Color. For example, a SolidBrush compared with a
        /// GradientBrush gives tags 0 and 1, so the result is 0 - 1 = -1. A null argument sorts
        /// before any brush, so this returns 1.
        /// </summary>
        public int CompareTo(Brush obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num1;
                    Brush brush = this;
                    int num2;
                    if (brush is Brush.GradientBrush)
                        num2 = 1;
                    else
                        num2 = 0;
                    num1 = num2;
                    int num3;
                    Brush brush2 = obj;
                    int num4;
                    if (brush2 is Brush.GradientBrush)
                        num4 = 1;
                    else
                        num4 = 0;
                    num3 = num4;
                    // The casts inside this block are only valid because matching tags mean both
                    // sides are the same case.
                    if (num1 == num3)
                    {
                        Brush.SolidBrush solidBrush;
                        Brush.SolidBrush solidBrush2;
                        System.Collections.IComparer genericComparer;
                        Color item;
                        Color color;
                        // When the tags match, the Colors are compared using F#
                        // LanguagePrimitives.GenericComparer, not a comparer supplied by the
                        // caller.
                        if (this is Brush.SolidBrush)
                        {
                            solidBrush = (Brush.SolidBrush)((object)this);
                            solidBrush2 = (Brush.SolidBrush)((object)obj);
                            genericComparer = LanguagePrimitives.GenericComparer;
                            item = solidBrush.item;
                            color = solidBrush2.item;
                            return item.CompareTo((object)color, genericComparer);
                        }
                        Brush.GradientBrush gradientBrush = (Brush.GradientBrush)((object)this);
                        Brush.GradientBrush gradientBrush2 = (Brush.GradientBrush)((object)obj);
                        genericComparer = LanguagePrimitives.GenericComparer;
                        item = gradientBrush.item;
                        color = gradientBrush2.item;
                        return item.CompareTo((object)color, genericComparer);
                    }
                    // With only tags 0 and 1, this difference is always -1 or 1 here, because the
                    // equal case returned above.
                    return num1 - num3;
                }
                return 1;
            }
            if (obj != null)
                return -1;
            return 0;
        }

        public int CompareTo(object obj)
        {
            // A direct cast, so an argument that is not a Brush throws InvalidCastException. A
            // null argument is passed through and gives 1.
            return this.CompareTo((Brush)obj);
        }

        /// <summary>
        /// Works like CompareTo(Brush), except that the caller's comparer goes to Color.CompareTo.
        /// This lets structural comparison of enclosing collections control how the Colors are
        /// ordered.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            // This is also a direct cast, so a non-Brush argument throws here before any null
            // check runs.
            Brush brush1 = (Brush)obj;
            if (this != null)
            {
                if ((Brush)obj != null)
                {
                    int num1;
                    Brush brush2 = this;
                    int num2;
                    if (brush2 is Brush.GradientBrush)
                        num2 = 1;
                    else
                        num2 = 0;
                    num1 = num2;
                    int num3;
                    Brush brush3 = brush1;
                    int num4;
                    if (brush3 is Brush.GradientBrush)
                        num4 = 1;
                    else
                        num4 = 0;
                    num3 = num4;
                    if (num1 == num3)
                    {
                        Color item;
                        Color color;
                        if (this is Brush.SolidBrush)
                        {
                            Brush.SolidBrush solidBrush = (Brush.SolidBrush)((object)this);
                            Brush.SolidBrush solidBrush2 = (Brush.SolidBrush)((object)brush1);
                            item = solidBrush.item;
                            color = solidBrush2.item;
                            return item.CompareTo((object)color, comp);
                        }
                        Brush.GradientBrush gradientBrush = (Brush.GradientBrush)((object)this);
                        Brush.GradientBrush gradientBrush2 = (Brush.GradientBrush)((object)brush1);
                        item = gradientBrush.item;
                        color = gradientBrush2.item;
                        return item.CompareTo((object)color, comp);
                    }
                    return num1 - num3;
                }
                return 1;
            }
            if ((Brush)obj != null)
                return -1;
            return 0;
        }

        /// <summary>
        /// The hash mixes the tag into the Color's hash, so two cases that hold the same Color
        /// usually hash differently.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int tag = 0;
                if (this is Brush.SolidBrush)
                {
                    Brush.SolidBrush solidBrush2 = (Brush.SolidBrush)((object)this);
                    tag = 0;
                    // With tag 0, (0 << 6) + (0 >> 2) is 0, so the hash is -1640531527 plus the
                    // Color's hash from the given comparer.
                    tag = -1640531527 + (solidBrush2.item.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                    return tag;
                }
                Brush.GradientBrush gradientBrush = (Brush.GradientBrush)((object)this);
                tag = 1;
                // With tag 1, (1 << 6) + (1 >> 2) is 64 + 0 = 64, so the hash is -1640531527 +
                // colorHash + 64. This differs from a solid brush with the same Color by 64.
                tag = -1640531527 + (gradientBrush.item.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
                return tag;
            }
            return 0;
        }

        /// <summary>
        /// Sealed so that no case can override it. It uses F# GenericEqualityComparer, which keeps
        /// it consistent with the structural overload.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality: the case must match, and then the Colors are compared with the
        /// caller's comparer.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // Uses "as" instead of a cast, so an argument that is not a Brush gives false
                // instead of throwing.
                Brush brush = obj as Brush;
                if (brush != null)
                {
                    int num1;
                    Brush brush2 = this;
                    int num2;
                    if (brush2 is Brush.GradientBrush)
                        num2 = 1;
                    else
                        num2 = 0;
                    num1 = num2;
                    int num3;
                    Brush brush3 = brush;
                    int num4;
                    if (brush3 is Brush.GradientBrush)
                        num4 = 1;
                    else
                        num4 = 0;
                    num3 = num4;
                    if (num1 == num3)
                    {
                        Color item;
                        Color color;
                        if (this is Brush.SolidBrush)
                        {
                            Brush.SolidBrush solidBrush = (Brush.SolidBrush)((object)this);
                            Brush.SolidBrush solidBrush2 = (Brush.SolidBrush)((object)brush);
                            item = solidBrush.item;
                            color = solidBrush2.item;
                            return item.Equals((object)color, comp);
                        }
                        Brush.GradientBrush gradientBrush = (Brush.GradientBrush)((object)this);
                        Brush.GradientBrush gradientBrush2 = (Brush.GradientBrush)((object)brush);
                        item = gradientBrush.item;
                        color = gradientBrush2.item;
                        return item.Equals((object)color, comp);
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Typed equality. It returns false for null or for a different case, and otherwise
        /// compares the held Colors.
        /// </summary>
        public bool Equals(Brush obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num1;
                    Brush brush = this;
                    int num2;
                    if (brush is Brush.GradientBrush)
                        num2 = 1;
                    else
                        num2 = 0;
                    num1 = num2;
                    int num3;
                    Brush brush2 = obj;
                    int num4;
                    if (brush2 is Brush.GradientBrush)
                        num4 = 1;
                    else
                        num4 = 0;
                    num3 = num4;
                    if (num1 == num3)
                    {
                        Brush.SolidBrush solidBrush;
                        if (this is Brush.SolidBrush)
                        {
                            Brush.SolidBrush solidBrush2 = (Brush.SolidBrush)((object)this);
                            solidBrush = (Brush.SolidBrush)((object)obj);
                            // Uses Color.Equals(Color) directly, with no comparer, unlike the
                            // structural overload above.
                            return solidBrush2.item.Equals(solidBrush.item);
                        }
                        Brush.GradientBrush gradientBrush = (Brush.GradientBrush)((object)this);
                        Brush.GradientBrush gradientBrush2 = (Brush.GradientBrush)((object)obj);
                        return gradientBrush.item.Equals(gradientBrush2.item);
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Sealed override. Any non-Brush argument, including null, fails the "as" test and returns
        /// false before the typed Equals runs.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Brush brush = obj as Brush;
            if (brush != null)
                return this.Equals(brush);
            return false;
        }

        /// <summary>
        /// Case 0 of the union. Its Color is kept in a readonly field set once by the internal
        /// constructor. The debugger hides that field and shows it through SolidBrushDebugView
        /// instead.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(SolidBrushDebugView))]
        [SpecialName]
        [Serializable]
        public class SolidBrush : Brush
        {
            /// <summary>
            /// Read directly by CompareTo, Equals and GetHashCode in the base class, and through
            /// Item by outside code.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Color item;

            [DebuggerNonUserCode]
            internal SolidBrush(Color item)
            {
                this.item = item;
            }

            /// <summary>
            /// CompilationMapping Field 0, 0 marks this as the first field of case 0, which is what
            /// lets F# pattern matching reach it.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public Color Item
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }
        }

        /// <summary>
        /// Case 1 of the union, built the same way as SolidBrush. Being this type is the only thing
        /// that makes a brush's tag 1.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(GradientBrushDebugView))]
        [Serializable]
        [SpecialName]
        public class GradientBrush : Brush
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Color item;

            [DebuggerNonUserCode]
            internal GradientBrush(Color item)
            {
                this.item = item;
            }

            /// <summary>
            /// CompilationMapping Field 1, 0 marks this as the first field of case 1.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public Color Item
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }
        }

        /// <summary>
        /// Used by the debugger in place of a SolidBrush (see DebuggerTypeProxy), so that only Item
        /// is shown instead of the hidden field.
        /// </summary>
        [SpecialName]
        internal class SolidBrushDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Brush.SolidBrush _obj;

            [DebuggerNonUserCode]
            public SolidBrushDebugView(Brush.SolidBrush obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public Color Item
            {
                [DebuggerNonUserCode]
                get { return this._obj.item; }
            }
        }

        /// <summary>
        /// The debugger proxy for GradientBrush. It reads the case's internal item field directly,
        /// just as SolidBrushDebugView does.
        /// </summary>
        [SpecialName]
        internal class GradientBrushDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Brush.GradientBrush _obj;

            [DebuggerNonUserCode]
            public GradientBrushDebugView(Brush.GradientBrush obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public Color Item
            {
                [DebuggerNonUserCode]
                get { return this._obj.item; }
            }
        }
    }
}
