/*
 * Models a closed set of ten fieldless values as an F# union type. Each value is a shared instance
 * carrying an integer tag from 0 to 9. Callers get values through the static case properties and
 * test them with the Is properties, each of which compares Tag with a fixed number. Equality,
 * hashing and ordering look only at the tag, so two instances with the same tag are
 * interchangeable. Cases sort in tag order, which places SILH2 between SILH and SILI. Text for
 * ToString and the debugger display comes from F# printf formatting of the value.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MELSALIN.Model
{
    /// <summary>
    /// Its only instance field is the readonly tag, so a shared case instance never changes after
    /// construction and can be handed to any number of callers.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SymbolInfoLayout : IEquatable<SymbolInfoLayout>, IStructuralEquatable, IComparable<SymbolInfoLayout>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number. Every comparison, hash and Is test in this class reads it, and the shared
        /// instances set it to 0 through 9.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// One shared instance per case, created once when the type initializes. The case
        /// properties return these instances, so for the shared values reference equality and tag
        /// equality agree.
        /// </summary>
        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SymbolInfoLayout _unique_SILA = new SymbolInfoLayout(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly SymbolInfoLayout _unique_SILB = new SymbolInfoLayout(1);

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SymbolInfoLayout _unique_SILC = new SymbolInfoLayout(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly SymbolInfoLayout _unique_SILD = new SymbolInfoLayout(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly SymbolInfoLayout _unique_SILE = new SymbolInfoLayout(4);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly SymbolInfoLayout _unique_SILF = new SymbolInfoLayout(5);

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SymbolInfoLayout _unique_SILG = new SymbolInfoLayout(6);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly SymbolInfoLayout _unique_SILH = new SymbolInfoLayout(7);

        /// <summary>
        /// SILH2 takes tag 8, so it orders after SILH (7) and before SILI (9) rather than at the
        /// end.
        /// </summary>
        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SymbolInfoLayout _unique_SILH2 = new SymbolInfoLayout(8);

        /// <summary>
        /// Tag 9 is the highest of the shared instances, so SILI sorts last.
        /// </summary>
        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SymbolInfoLayout _unique_SILI = new SymbolInfoLayout(9);

        /// <summary>
        /// Returns the same instance on every call rather than building a new one, so using a case
        /// allocates nothing.
        /// </summary>
        public static SymbolInfoLayout SILA
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_SILA;
            }
        }

        /// <summary>
        /// True exactly when Tag is 0. It checks the tag, not the reference, so an instance built
        /// separately with tag 0 also passes.
        /// </summary>
        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSILA
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 0;
            }
        }

        /// <summary>
        /// Same pattern as SILA: a shared instance with tag 1, matching the UnionCase index 1 on
        /// the getter.
        /// </summary>
        public static SymbolInfoLayout SILB
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_SILB;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilerGenerated]
        public bool IsSILB
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 1;
            }
        }

        public static SymbolInfoLayout SILC
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get
            {
                return _unique_SILC;
            }
        }

        [CompilerGenerated]
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSILC
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 2;
            }
        }

        public static SymbolInfoLayout SILD
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get
            {
                return _unique_SILD;
            }
        }

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSILD
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 3;
            }
        }

        public static SymbolInfoLayout SILE
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            get
            {
                return _unique_SILE;
            }
        }

        [CompilerGenerated]
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSILE
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 4;
            }
        }

        public static SymbolInfoLayout SILF
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            get
            {
                return _unique_SILF;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        public bool IsSILF
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 5;
            }
        }

        public static SymbolInfoLayout SILG
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            get
            {
                return _unique_SILG;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilerGenerated]
        public bool IsSILG
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 6;
            }
        }

        public static SymbolInfoLayout SILH
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
            get
            {
                return _unique_SILH;
            }
        }

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSILH
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 7;
            }
        }

        /// <summary>
        /// The UnionCase index 8 on this getter matches the tag stored in _unique_SILH2.
        /// </summary>
        public static SymbolInfoLayout SILH2
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
            get
            {
                return _unique_SILH2;
            }
        }

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSILH2
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 8;
            }
        }

        public static SymbolInfoLayout SILI
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
            get
            {
                return _unique_SILI;
            }
        }

        [CompilerGenerated]
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSILI
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return Tag == 9;
            }
        }

        /// <summary>
        /// Public view of the case number. Its value always equals the UnionCase index on the
        /// matching case property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilerGenerated]
        public int Tag
        {
            [DebuggerNonUserCode]
            [CompilerGenerated]
            get
            {
                return _tag;
            }
        }

        /// <summary>
        /// Builds the debugger text with the "%+0.8A" printf format. The DebuggerDisplay attribute
        /// on the class calls it with nq, so the result is shown without quotes.
        /// </summary>
        [CompilerGenerated]
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            FSharpFunc<SymbolInfoLayout, string> fSharpFunc = null;
            FSharpFunc<SymbolInfoLayout, string> arg = fSharpFunc ?? (fSharpFunc = ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SymbolInfoLayout, string>, Unit, string, string, string>("%+0.8A")));
            return arg.Invoke(this);
        }

        /// <summary>
        /// Orders by tag difference. For example, SILB (1) compared with SILE (4) gives 1 - 4 = -3,
        /// and the reverse gives 3. Only the sign matters, and with tags 0 to 9 the result stays
        /// within -9 to 9.
        /// </summary>
        [CompilerGenerated]
        public int CompareTo(SymbolInfoLayout obj)
        {
            if ((object)this == null)
            {
                if ((object)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            // A null argument sorts below any instance, so this path falls through to return 1.
            if ((object)obj != null)
            {
                int tag = _tag;
                int tag2 = obj._tag;
                if (tag == tag2)
                {
                    return 0;
                }
                return tag - tag2;
            }
            return 1;
        }

        /// <summary>
        /// Casts directly, so an argument of another type throws InvalidCastException instead of
        /// returning a result. A null argument passes the cast and yields 1.
        /// </summary>
        [CompilerGenerated]
        public int CompareTo(object obj)
        {
            return CompareTo((SymbolInfoLayout)obj);
        }

        /// <summary>
        /// Follows the same rules as the typed overload. The comparer is never consulted, because a
        /// tag comparison has nothing nested to hand off to it.
        /// </summary>
        [CompilerGenerated]
        public int CompareTo(object obj, IComparer comp)
        {
            // A direct cast, so an argument of another type throws here before any tag is read.
            SymbolInfoLayout symbolInfoLayout = (SymbolInfoLayout)obj;
            if ((object)this == null)
            {
                if ((object)symbolInfoLayout != null)
                {
                    return -1;
                }
                return 0;
            }
            if ((object)symbolInfoLayout != null)
            {
                int tag = _tag;
                int tag2 = symbolInfoLayout._tag;
                if (tag == tag2)
                {
                    return 0;
                }
                return tag - tag2;
            }
            return 1;
        }

        /// <summary>
        /// The hash is the tag itself, so SILC hashes to 2. This keeps hashing consistent with
        /// tag-based Equals, and comp is unused.
        /// </summary>
        [CompilerGenerated]
        public int GetHashCode(IEqualityComparer comp)
        {
            if ((object)this != null)
            {
                return _tag;
            }
            return 0;
        }

        /// <summary>
        /// Passes F#'s generic equality comparer to the overload above, which ignores it, so the
        /// result is simply the tag.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        [CompilerGenerated]
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Uses an as-cast, so unlike CompareTo(object), an argument of another type returns false
        /// rather than throwing.
        /// </summary>
        [CompilerGenerated]
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if ((object)this != null)
            {
                SymbolInfoLayout symbolInfoLayout = obj as SymbolInfoLayout;
                if (symbolInfoLayout != null)
                {
                    return _tag == symbolInfoLayout._tag;
                }
                return false;
            }
            return (obj == null) ? true : false;
        }

        /// <summary>
        /// Formats the value with F#'s "%A" printf format, so the text comes from F# structured
        /// printing of the case.
        /// </summary>
        [CompilerGenerated]
        public override string ToString()
        {
            FSharpFunc<SymbolInfoLayout, string> fSharpFunc = null;
            FSharpFunc<SymbolInfoLayout, string> arg = fSharpFunc ?? (fSharpFunc = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<SymbolInfoLayout, string>, Unit, string, string, SymbolInfoLayout>("%A")));
            return arg.Invoke(this);
        }

        /// <summary>
        /// Typed equality: true when both tags match, and false for a null argument.
        /// </summary>
        [CompilerGenerated]
        public bool Equals(SymbolInfoLayout obj)
        {
            if ((object)this != null)
            {
                if ((object)obj != null)
                {
                    return _tag == obj._tag;
                }
                return false;
            }
            return (object)obj == null;
        }

        /// <summary>
        /// Routes through the typed overload via an as-cast, so any argument that is not a
        /// SymbolInfoLayout, including null, returns false.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Equals")]
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates")]
        [CompilerGenerated]
        [SuppressMessage("Microsoft.Usage", "CA2218:OverrideGetHashCodeOnOverridingEquals")]
        public sealed override bool Equals(object obj)
        {
            return Equals(obj as SymbolInfoLayout);
        }

        /// <summary>
        /// Internal, so code outside the assembly can reach only the ten shared instances, through
        /// the case properties. Inside the assembly any int may be passed, and the Is tests and
        /// ordering treat it by its number alone.
        /// </summary>
        [DebuggerNonUserCode]
        internal SymbolInfoLayout(int _tag)
        {
            this._tag = _tag;
        }
    }
}
