/*
 * Models a two-case F# union with no payload, Zenba and Goba, each held as one shared instance
 * identified by an integer tag. The static properties hand out those instances and the Is
 * properties test the tag. Every equality, hashing and ordering member compares the tag alone, so
 * the values act as a small enumeration that can be used as keys, sorted and switched on. Text
 * output comes from F# structured printing.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MELSALIN.Model
{
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SessionKind : IEquatable<SessionKind>, IStructuralEquatable, IComparable<SessionKind>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly SessionKind _unique_Zenba = new SessionKind(0);

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SessionKind _unique_Goba = new SessionKind(1);

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SessionKind Zenba
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Zenba;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsZenba
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                // Tests the tag rather than the reference, so it also holds for any other instance
                // built with tag 0.
                return Tag == 0;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SessionKind Goba
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Goba;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsGoba
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        /// <summary>
        /// Lets callers switch on the case: 0 is Zenba, 1 is Goba.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        [DebuggerNonUserCode]
        [CompilerGenerated]
        [SpecialName]
        internal object __DebugDisplay()
        {
            // Supplies the text the DebuggerDisplay attribute on the class shows in the debugger.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SessionKind, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        [CompilerGenerated]
        [DebuggerNonUserCode]
        internal SessionKind(int _tag)
        {
            this._tag = _tag;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SessionKind, string>, Unit, string, string, SessionKind>("%+A")).Invoke(this);
        }

        public int CompareTo(SessionKind obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }
                    // Returns the tag difference, not a clamped value: Zenba against Goba gives 0
                    // - 1 = -1 and Goba against Zenba gives 1. Callers should test only the sign.
                    return tag - tag2;
                }
                // Any case sorts after null.
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            // An argument of another type makes the cast throw InvalidCastException; null reaches
            // the typed overload and yields 1.
            return CompareTo((SessionKind)obj);
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(SessionKind obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    // Equality is tag equality, which matches GetHashCode returning the tag, so
                    // equal values always hash alike.
                    return tag == tag2;
                }
                return false;
            }
            return obj == null;
        }

        public override bool Equals(object obj)
        {
            SessionKind sessionKind = obj as SessionKind;
            if (sessionKind != null)
            {
                return Equals(sessionKind);
            }
            return false;
        }

        public int CompareTo(object obj, IComparer comp)
        {
            SessionKind sessionKind = (SessionKind)obj;
            if (this != null)
            {
                if ((SessionKind)obj != null)
                {
                    int tag = _tag;
                    int tag2 = sessionKind._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }
                    // Gives the same tag-difference result as the typed CompareTo, so ordering
                    // does not depend on which interface a collection calls.
                    return tag - tag2;
                }
                return 1;
            }
            if ((SessionKind)obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                // With no fields to hash, the tag itself is the hash: 0 for Zenba, 1 for Goba.
                return _tag;
            }
            return 0;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SessionKind sessionKind = obj as SessionKind;
                if (sessionKind != null)
                {
                    int tag = _tag;
                    int tag2 = sessionKind._tag;
                    return tag == tag2;
                }
                return false;
            }
            return obj == null;
        }
    }
}
