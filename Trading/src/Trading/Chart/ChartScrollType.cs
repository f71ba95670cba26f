/*
 * Models a chart scrolling setting as one of five cases, told apart by an integer tag. Four cases
 * carry data through nested subclasses: CSTWhole holds four doubles, CSTFrom and CSTTo hold three
 * doubles each, and CSTPage holds one bool. CSTNone is a single shared base instance with no data.
 * Callers build values with the New* factories or the CSTNone property, then branch on Tag or the
 * Is* properties before casting to a subclass to read its Item fields. Equality, ordering and
 * hashing handle nulls (and, for equality, tags) here and pass the per-case work to
 * App.Charting.ChartScrollOps.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Trading.Chart
{
    /// <summary>
    /// Chart scrolling setting
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public class ChartScrollType : IEquatable<ChartScrollType>, IStructuralEquatable, IComparable<ChartScrollType>, IComparable, IStructuralComparable 
    {
        /// <summary>
        /// Case number fixed at construction: 0 CSTWhole, 1 CSTFrom, 2 CSTTo, 3 CSTPage, 4 CSTNone.
        /// Tag, every Is* property and both tag checks in Equals read it, so adding a case needs an
        /// unused number and matching updates in each of those places.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag; 
        /// <summary>
        /// The case index 0 in this attribute matches the tag that the CSTWhole constructor passes
        /// to the base; keep the two in step if cases are renumbered.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static ChartScrollType NewCSTWhole(double item1, double item2, double item3, double item4)
        {
            // The declared return type is the base class, so callers test IsCSTWhole or Tag and
            // cast to CSTWhole before reading Item1 to Item4.
            return new CSTWhole(item1, item2, item3, item4);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCSTWhole { [System.Diagnostics.DebuggerNonUserCode]get { return Tag == 0; } }

        /// <summary>
        /// Case index 1 here must match the base(1) call in the CSTFrom constructor.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static ChartScrollType NewCSTFrom(double item1, double item2, double item3)
        {
            // Returns a CSTFrom typed as the base class; the caller casts after checking
            // IsCSTFrom.
            return new CSTFrom(item1, item2, item3);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCSTFrom { [System.Diagnostics.DebuggerNonUserCode]get { return Tag == 1; } }

        /// <summary>
        /// Case index 2 here must match the base(2) call in the CSTTo constructor.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        public static ChartScrollType NewCSTTo(double item1, double item2, double item3)
        {
            return new CSTTo(item1, item2, item3);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCSTTo { [System.Diagnostics.DebuggerNonUserCode]get { return Tag == 2; } }

        /// <summary>
        /// Case index 3; the one bool is stored as CSTPage.Item.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
        public static ChartScrollType NewCSTPage(bool item)
        {
            return new CSTPage(item);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCSTPage { [System.Diagnostics.DebuggerNonUserCode]get { return Tag == 3; } }


        /// <summary>
        /// One object shared by every use of CSTNone. It is a plain ChartScrollType built with tag
        /// 4, not a subclass, so it has no fields, and a type test against any nested case class is
        /// false for it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ChartScrollType _unique_CSTNone = new ChartScrollType(4);

        /// <summary>
        /// Returns the same object on each call, so a reference comparison with CSTNone also
        /// identifies this case; IsCSTNone is the tag-based test.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static ChartScrollType CSTNone
        {
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
            get { return _unique_CSTNone; }
        }
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCSTNone { [System.Diagnostics.DebuggerNonUserCode]get { return Tag == 4; } }


        /// <summary>
        /// Internal, so outside the assembly new values come only from the New* factories and
        /// CSTNone. Each subclass constructor passes its own fixed tag here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        internal ChartScrollType(int _tag) { this._tag = _tag; }
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return _tag; }
        }
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Formats the value with the FSharp.Core %A structured printer. The DebuggerDisplay
            // attributes on this class and on each subclass call this method, so it runs whenever
            // a debugger window shows a value.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ChartScrollType, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Nulls are handled before delegating. A null obj sorts after a non-null receiver and
        /// gives 1, so ChartScrollOps.CompareScrollType only ever receives two non-null values; its
        /// third argument is passed as null.
        /// </summary>
        public int CompareTo(ChartScrollType obj) {
            return (this == null) ? ((obj == null) ? 0 : -1)
                     : (((object)obj == null) ? 1
                         : App.Charting.ChartScrollOps.CompareScrollType(this, obj, null));
        }

        /// <summary>
        /// The cast runs first, so an argument of another type throws InvalidCastException. A null
        /// argument passes the cast, reaches the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((ChartScrollType)obj);
        }

        /// <summary>
        /// Uses the same null rule as the typed overload but forwards the caller's IComparer to
        /// ChartScrollOps, so comparing the case fields can use it. The cast on the next line
        /// throws InvalidCastException for a non-ChartScrollType argument; null passes through to
        /// the null check.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            var other = (ChartScrollType)obj;
            return (this == null) ? ((obj == null) ? 0 : -1) 
                     : (((object)obj == null) ? 1
                         : App.Charting.ChartScrollOps.CompareScrollTypeWithComparer(comp, this, other, null));
        }

        /// <summary>
        /// Hashing is handed entirely to ChartScrollOps.HashScrollType with the given comparer. It
        /// must stay consistent with the Equals overloads so that equal values produce equal hashes
        /// in dictionaries and sets.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            return (this == null) ? 0 
                     : App.Charting.ChartScrollOps.HashScrollType(comp, this, null);
        }
        /// <summary>
        /// Sealed, so no case subclass can change hashing. By construction it equals
        /// GetHashCode(GenericEqualityComparer).
        /// </summary>
        public sealed override int GetHashCode() { return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }

        /// <summary>
        /// Structural equality for callers that supply an IEqualityComparer. A non-ChartScrollType
        /// obj becomes null through the as-cast and returns false. Different tags return false
        /// without calling ChartScrollOps, and only same-tag pairs reach EqualScrollType.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            {
                if ((this != null)) { 
                    {
                        ChartScrollType other = (obj as ChartScrollType);
                        if (((object)other != null)) { 
                            // Example: a CSTFrom (tag 1) compared with a CSTTo (tag 2) returns
                            // false here even when both hold the same three doubles.
                            return (_tag == other._tag) ? App.Charting.ChartScrollOps.EqualScrollType(this, other, null) : false;
                        } else { 
                            return false;}
                    }
                } else { 
                    return !((object)obj != null);}
            }
        }

        /// <summary>
        /// Typed equality, used through IEquatable&lt;ChartScrollType&gt; and by Equals(object).
        /// After the same null and tag checks it sends same-tag pairs to EqualScrollTypeNaN, which
        /// is a different ChartScrollOps routine from the comparer-based overload's, so changing
        /// one does not change the other.
        /// </summary>
        public bool Equals(ChartScrollType obj) {
            {
                if ((this != null)) { 
                    if (((object)obj != null)) { 
                        return (_tag == obj._tag) ? App.Charting.ChartScrollOps.EqualScrollTypeNaN(this, obj, null) : false;
                    } else { 
                        return false;}
                } else { 
                    return !((object)obj != null);}
            }
        }

        /// <summary>
        /// Sealed. A null or foreign-typed obj becomes null through the as-cast and returns false
        /// before the typed overload runs.
        /// </summary>
        public sealed override bool Equals(object obj) {
            {
                var other = (obj as ChartScrollType);
                return ((object)other != null) && this.Equals(other);
            }
        }

        /// <summary>
        /// Case 0. Four doubles are set once by the internal constructor and read through Item1 to
        /// Item4. The backing fields are hidden from the debugger and shown through
        /// CstWholeDebugView instead.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(CstWholeDebugView))]
        public class CSTWhole : Trading.Chart.ChartScrollType
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item1; 
            /// <summary>
            /// The attribute pair (0, 0) gives the case index and then the field position; Item2 to
            /// Item4 continue with positions 1 to 3.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item1 { get { return this.item1; } }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item2; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item2 { get { return this.item2; } }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item3; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item3 { get { return this.item3; } }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item4; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 3)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item4 { get { return this.item4; } }

            /// <summary>
            /// Passes tag 0 to the base, matching the factory's case index 0.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal CSTWhole(double item1, double item2, double item3, double item4) : base(0) { this.item1 = item1; this.item2 = item2; this.item3 = item3; this.item4 = item4; }
        }

        /// <summary>
        /// Case 1. It has the same three-double layout as CSTTo, so the tag alone separates the two
        /// in equality and in the Is* tests.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(CstFromDebugView))]
        public class CSTFrom : Trading.Chart.ChartScrollType
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item1; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item1 { get { return this.item1; } }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item2; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item2 { get { return this.item2; } }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item3; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item3 { get { return this.item3; } }

            /// <summary>
            /// Tag 1 is fixed here, and IsCSTFrom relies on it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal CSTFrom(double item1, double item2, double item3) : base(1) { this.item1 = item1; this.item2 = item2; this.item3 = item3; }
        }

        /// <summary>
        /// Case 2, with three doubles read through Item1 to Item3.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(CstToDebugView))]
        public class CSTTo : Trading.Chart.ChartScrollType
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item1; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item1 { get { return this.item1; } }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item2; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item2 { get { return this.item2; } }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly double item3; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item3 { get { return this.item3; } }

            /// <summary>
            /// Tag 2 is fixed here, and IsCSTTo relies on it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal CSTTo(double item1, double item2, double item3) : base(2) { this.item1 = item1; this.item2 = item2; this.item3 = item3; }
        }

        /// <summary>
        /// Case 3, carrying a single bool exposed as Item.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(CstPageDebugView))]
        public class CSTPage : Trading.Chart.ChartScrollType
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool item; 
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool Item { get { return this.item; } }

            /// <summary>
            /// Tag 3 is fixed here, and IsCSTPage relies on it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal CSTPage(bool item) : base(3) { this.item = item; }
        }

        /// <summary>
        /// Debugger proxy named by DebuggerTypeProxy on CSTWhole. It wraps the instance and reads
        /// the internal fields directly, so the debugger lists Item1 to Item4 even though the
        /// fields are marked never browsable.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class CstWholeDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal CSTWhole _obj;
            /// <summary>
            /// Holds a reference to the shown instance and copies nothing, so the values it shows
            /// are the live field values.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public CstWholeDebugView(CSTWhole obj) { _obj = obj; }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item1 { get { return this._obj.item1; } }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item2 { get { return this._obj.item2; } }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item3 { get { return this._obj.item3; } }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 3)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item4 { get { return this._obj.item4; } }
        }
        /// <summary>
        /// Debugger proxy for CSTFrom that exposes its three internal doubles.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class CstFromDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal CSTFrom _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public CstFromDebugView(CSTFrom obj) { _obj = obj; }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item1 { get { return this._obj.item1; } }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item2 { get { return this._obj.item2; } }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item3 { get { return this._obj.item3; } }
        }
        /// <summary>
        /// Debugger proxy for CSTTo that exposes its three internal doubles.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class CstToDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal CSTTo _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public CstToDebugView(CSTTo obj) { _obj = obj; }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item1 { get { return this._obj.item1; } }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item2 { get { return this._obj.item2; } }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
            [System.Diagnostics.DebuggerNonUserCode]
            public double Item3 { get { return this._obj.item3; } }
        }
        /// <summary>
        /// Debugger proxy for CSTPage that exposes its single internal bool.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class CstPageDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal CSTPage _obj;
            [System.Diagnostics.DebuggerNonUserCode]
            public CstPageDebugView(CSTPage obj) { _obj = obj; }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool Item { get { return this._obj.item; } }
        }
    }
 }
