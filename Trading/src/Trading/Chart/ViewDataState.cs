/*
 * Represents a three-way state, NoData, Has0Data or HasData, laid out as an F# union whose cases
 * carry no data. Each case is a shared instance created once in a static readonly field and
 * returned by a static property. An instance's only state is its integer tag, which the Is
 * properties, ordering, hashing and equality all read. Tags repeats the same numbers as constants,
 * so callers can switch on Tag.
 */
namespace Trading.Chart
{
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    [DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
    public class ViewDataState : IEquatable<ViewDataState>, IStructuralEquatable, IComparable<ViewDataState>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Set to 0, 1 or 2 by the static fields below; the constructor does not check the range.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Created once when the type initialises, so NoData, Has0Data and HasData each return the
        /// same instance on every call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ViewDataState _unique_NoData = new ViewDataState(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ViewDataState _unique_Has0Data = new ViewDataState(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ViewDataState _unique_HasData = new ViewDataState(2);

        /// <summary>
        /// Internal, so code outside the assembly gets instances only through the three static
        /// properties.
        /// </summary>
        [DebuggerNonUserCode]
        internal ViewDataState(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 0), DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ViewDataState NoData
        {
            get
            {
                return _unique_NoData;
            }
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNoData
        {
            [DebuggerNonUserCode]
            get
            {
                return (this.Tag == 0);
            }
        }

        [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 1), DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ViewDataState Has0Data
        {
            get
            {
                return _unique_Has0Data;
            }
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsHas0Data
        {
            [DebuggerNonUserCode]
            get
            {
                return (this.Tag == 1);
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2), DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ViewDataState HasData
        {
            get
            {
                return _unique_HasData;
            }
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsHasData
        {
            [DebuggerNonUserCode]
            get
            {
                return (this.Tag == 2);
            }
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }
        /// <summary>
        /// These values must match the numbers passed to the static instances above, since Tag
        /// returns those numbers directly.
        /// </summary>
        public static class Tags
        {
            public const int NoData = 0;
            public const int Has0Data = 1;
            public const int HasData = 2;
        }

        [DebuggerNonUserCode, CompilerGenerated]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ViewDataState, string>>(new PrintfFormat<FSharpFunc<ViewDataState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag alone: NoData, then Has0Data, then HasData. The result is the raw tag
        /// difference, for example NoData against HasData gives 0 - 2 = -2, so callers should test
        /// only its sign. A null argument sorts lower, giving 1.
        /// </summary>
        public int CompareTo(ViewDataState obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        return 0;
                    }
                    return (num - num2);
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// A non-null argument of another type makes the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((ViewDataState) obj);
        }

        /// <summary>
        /// The comparer is never used, because the cases hold no values and the tag alone decides.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ViewDataState objA = (ViewDataState) obj;
            if (this != null)
            {
                if ((ViewDataState) obj != null)
                {
                    int num = this._tag;
                    int num2 = objA._tag;
                    if (num == num2)
                    {
                        return 0;
                    }
                    return (num - num2);
                }
                return 1;
            }
            if ((ViewDataState) obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash is the tag itself, 0, 1 or 2, and the comparer is not consulted. Any tag
        /// outside that range leaves num at 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                switch (this.Tag)
                {
                    case 0:
                        num = 0;
                        break;

                    case 1:
                        num = 1;
                        break;

                    case 2:
                        num = 2;
                        break;
                }
                return num;
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Equality is by tag, not by reference, so two instances with the same tag are equal. A
        /// null or non-ViewDataState obj gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                ViewDataState state = obj as ViewDataState;
                if (state != null)
                {
                    int num = this._tag;
                    int num2 = state._tag;
                    return (num == num2);
                }
                return false;
            }
            return (obj == null);
        }

        public bool Equals(ViewDataState obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    return (num == num2);
                }
                return false;
            }
            return (obj == null);
        }

        /// <summary>
        /// Anything that is not a ViewDataState, null included, is unequal; otherwise the typed
        /// Equals compares the tags.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            ViewDataState state = obj as ViewDataState;
            if (state != null)
            {
                return this.Equals(state);
            }
            return false;
        }
    }
}
