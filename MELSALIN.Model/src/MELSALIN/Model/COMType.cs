/*
 * Defines a closed set of three cases, COMTGen, COMTDeriv and COMTFX, each held as one shared
 * instance with an integer tag of 0, 1 or 2. Callers reach the cases through the static properties
 * and test them with the Is properties or Tag. Equality, hashing and ordering all look only at the
 * tag, so two instances with the same tag count as equal even when one was built separately
 * through the internal constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model {
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable()]
    public sealed class COMType : IEquatable<COMType>, IStructuralEquatable, IComparable<COMType>, IComparable, IStructuralComparable {
        /// <summary>
        /// The case number, 0 to 2 for the shared instances; it is the only state and drives every
        /// comparison and the hash.
        /// </summary>
        internal readonly int _tag;


        /// <summary>
        /// The shared instances are created once when the type is initialised, and the static
        /// properties hand these out rather than building new ones.
        /// </summary>
        internal static readonly COMType _unique_COMTGen = new COMType(0);

        internal static readonly COMType _unique_COMTDeriv = new COMType(1);

        internal static readonly COMType _unique_COMTFX = new COMType(2);

        [DebuggerNonUserCode()]
        internal COMType(int _tag) {
            this._tag = _tag;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public static COMType COMTGen {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_COMTGen; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public bool IsCOMTGen {
            [DebuggerNonUserCode()]
            get { return this.Tag == 0; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public static COMType COMTDeriv {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_COMTDeriv; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public bool IsCOMTDeriv {
            [DebuggerNonUserCode()]
            get { return this.Tag == 1; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public static COMType COMTFX {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get { return _unique_COMTFX; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public bool IsCOMTFX {
            [DebuggerNonUserCode()]
            get { return this.Tag == 2; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        public int Tag {
            [DebuggerNonUserCode()]
            get { return _tag; }
        }

        [DebuggerNonUserCode()]
        [SpecialName()]
        internal object __DebugDisplay() {
            // Formats the value with the F# %A structured printer for the debugger display named
            // by the class attribute.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<COMType, string>>(new PrintfFormat<FSharpFunc<COMType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<COMType, string>>(new PrintfFormat<FSharpFunc<COMType, string>, Unit, string, string, COMType>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag difference, so COMTGen against COMTFX gives 0 - 2 = -2 and the reverse
        /// gives 2; a null argument sorts before any instance by returning 1.
        /// </summary>
        public int CompareTo(COMType obj) {
            if (obj == null)
                return 1;
            if (this._tag == obj._tag)
                return 0;
            return this._tag - obj._tag;
        }

        /// <summary>
        /// A null argument passes the cast and returns 1, while an argument of another type makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj) {
            return this.CompareTo((COMType)obj);
        }

        /// <summary>
        /// The comparer argument is ignored and the result matches the typed CompareTo.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            COMType comsT = (COMType)obj;
            if (comsT == null)
                return 1;
            if (this._tag == comsT._tag)
                return 0;
            return this._tag - comsT._tag;
        }

        /// <summary>
        /// The hash is the tag itself, so the three shared instances hash to 0, 1 and 2 and equal
        /// values hash alike; the comparer is ignored.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            return this._tag;
        }

        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Anything that is not a COMType, including null, is unequal; the comparer is ignored.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            COMType comsT = obj as COMType;
            if (comsT == null)
                return false;
            return this._tag == comsT._tag;
        }

        public bool Equals(COMType obj) {
            if (obj == null)
                return false;
            return this._tag == obj._tag;
        }

        public sealed override bool Equals(object obj) {
            return this.Equals(obj as COMType);
        }
    }
}
