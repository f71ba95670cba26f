/*
 * Defines a closed set of four chart view kinds as a class shaped like an F# discriminated union
 * with no case data, plus an enum of drawing figures. Each case is a single shared instance,
 * created once in a static field and reached through a static property. The integer tag fixed in
 * the constructor is the only state, and equality, ordering and hashing all reduce to comparing or
 * returning that tag. Callers test the case with the Is* properties or Tag rather than
 * constructing values, since the constructor is internal.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Trading.Chart.Proto
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class ViewType : IEquatable<ViewType>, 
                            IStructuralEquatable,
                            IComparable<ViewType>,
                            IComparable,
                            IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ViewType _unique_TSView = new ViewType(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ViewType _unique_PFView = new ViewType(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ViewType _unique_TbyTView = new ViewType(2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ViewType _unique_TickView = new ViewType(3);
        [DebuggerNonUserCode]
        internal ViewType(int _tag)
        {
            this._tag = _tag;
        }
        #region TSView
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static ViewType TSView
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_TSView;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsTSView
        {
            [DebuggerNonUserCode]
            get
            {
                // Tests the tag, not reference identity, so any ViewType built internally with tag
                // 0 also counts as TSView.
                return this.Tag == 0;
            }
        }
        #endregion
        #region PFView
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static ViewType PFView
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_PFView;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsPFView
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 1;
            }
        }
        #endregion
        #region TbyTView
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static ViewType TbyTView
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get
            {
                return _unique_TbyTView;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsTbyTView
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 2;
            }
        }
        #endregion
        #region TickView
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static ViewType TickView
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get
            {
                return _unique_TickView;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsTickView
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 3;
            }
        }
        #endregion

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Called through the DebuggerDisplay attribute on the class, and renders the value
            // with F# structured printing.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ViewType, string>>(new PrintfFormat<FSharpFunc<ViewType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public int CompareTo(ViewType obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    // Returns only -1, 0 or 1, never the raw difference. For example, TSView (0)
                    // against TickView (3) gives 0-3 = -3, so -1, while TickView against TSView
                    // gives 1.
                    return (num != num2) ? ((num - num2 >= 0) ? 1 : -1) : 0;
                }
                else
                {
                    // A non-null value sorts after null.
                    return 1;
                }
            }
            else
            {
                return (obj != null) ? -1 : 0;
            }
        }

        public int CompareTo(object obj)
        {
            // Casts directly, so a non-ViewType argument throws InvalidCastException. A null
            // argument reaches the null branch and returns 1.
            return this.CompareTo((ViewType)obj);
        }

        /// <summary>
        /// The comparer argument is ignored, so ordering is by tag alone, as in
        /// CompareTo(ViewType).
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ViewType other = (ViewType)obj;
            if (this != null)
            {
                if ((ViewType)obj != null)
                {
                    int num = this._tag;
                    int num2 = other._tag;
                    return (num != num2) ? ((num - num2 >= 0) ? 1 : -1) : 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return ((ViewType)obj != null) ? -1 : 0;
            }
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int result;
                // The hash equals the tag for every case, so TbyTView hashes to 2. A tag outside
                // 1..3 falls to default and hashes to 0, like TSView.
                switch (this.Tag)
                {
                    case 1:
                        result = 1;
                        break;
                    case 2:
                        result = 2;
                        break;
                    case 3:
                        result = 3;
                        break;
                    default:
                        result = 0;
                        break;
                }
                return result;
            }
            return 0;
        }

        [DebuggerNonUserCode]
        public sealed override int GetHashCode()
        {
            // Routes through the comparer overload, which ignores its argument, so both hash
            // overloads agree with each other and with tag-based Equals.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                // An object of another type is simply unequal rather than an error, unlike the
                // CompareTo overloads.
                ViewType viewType = obj as ViewType;
                if (viewType != null)
                {
                    int num = this._tag;
                    int num2 = viewType._tag;
                    return num == num2;
                }
                return false;
            }
            return obj == null;
        }

        public bool Equals(ViewType obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    return num == num2;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }

        [DebuggerNonUserCode]
        public sealed override bool Equals(object obj)
        {
            // A null or non-ViewType argument returns false here without reaching
            // Equals(ViewType).
            ViewType viewType = obj as ViewType;
            if (viewType != null)
            {
                return this.Equals(viewType);
            }
            return false;
        }
    }

    /// <summary>The figure a drawing operation puts on the chart (ChartWrap.DrawFigure).</summary>
    public enum FigureDrawType
    {
        /// <summary>
        /// Each member has an explicit value, so the integer behind a figure stays fixed if members
        /// are reordered or new ones are added.
        /// </summary>
        Line = 0,
        HLine = 1,
        GannFan = 2,
        GannGrid = 3,
        FiboReTracement = 4,
        FiboExpansion = 5,
        FiboTimeZone = 6,
        InfiniteLine = 7,
        InfiniteHLine = 8,
        ParallelLine = 9,
        FiboFan = 10,
        FiboArc = 11,
    }
}
