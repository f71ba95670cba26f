/*
 * Models four kinds of tap on a board row as a closed union in the F# style. Callers build cases
 * with the NewX factories and branch on Tag or the IsX properties before casting to a nested case
 * to read its row and side. Equality first matches the integer tag and then compares the payload.
 * Hashing and comparer-based equality go to Trading.Orders.BoardFunctions. Nested view classes
 * give the debugger a readable shape for each case.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace MELSALIN.Model
{
    /// <summary>
    /// Abstract base whose only shared state is the readonly tag. Each nested case adds its own
    /// readonly payload fields, and the base constructor is internal, so no other assembly can add
    /// a case.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class CellEvent : IEquatable<CellEvent>, IStructuralEquatable
    {
        /// <summary>
        /// Case number fixed at construction; Equals relies on it matching the runtime subclass
        /// before casting.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>The case numbers that Tag gives.</summary>
        public static class Tags
        {
            public const int SideTap = 0;
            public const int SideOrderTap = 1;
            public const int PriceTap = 2;
            public const int PriceDblTap = 3;
        }
        /// <summary>
        /// Called only through each nested case's base call, which passes that case's fixed tag.
        /// </summary>
        [DebuggerNonUserCode]
        internal CellEvent(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Factory for a tap on one side of a row. Returns the base type, so callers go through Tag
        /// or IsSideTap before reading TapSide.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static CellEvent NewSideTap(BoardRowVM _vm, BaseDef.Side _sb)
        {
            return new CellEvent.SideTap(_vm, _sb);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSideTap
        {
            [DebuggerNonUserCode]
            get
            {
                // Plain tag test; it does no type check, so a true result lets callers cast to
                // SideTap.
                return this.Tag == 0;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static CellEvent NewSideOrderTap(BoardRowVM _vm, BaseDef.Side _sb)
        {
            return new CellEvent.SideOrderTap(_vm, _sb);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSideOrderTap
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 1;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static CellEvent NewPriceTap(BoardRowVM _vm)
        {
            return new CellEvent.PriceTap(_vm);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsPriceTap
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 2;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static CellEvent NewPriceDblTap(BoardRowVM _vm)
        {
            return new CellEvent.PriceDblTap(_vm);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsPriceDblTap
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 3;
            }
        }

        /// <summary>
        /// Gives the same values as the Tags constants, so it can be used in a switch on those
        /// names.
        /// </summary>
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

        [SpecialName]
        [DebuggerNonUserCode]
        internal Object __DebugDisplay()
        {
            // Debugger display text, built with the F# structured "%A" printer using a different
            // format string from ToString.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CellEvent, String>>(new PrintfFormat<FSharpFunc<CellEvent, String>, Unit, String, String, String>("%+0.8A")).Invoke(this);
        }

        public override String ToString()
        {
            // Prints the case name with its fields through the F# structured printer, so the text
            // follows the shape of the union.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CellEvent, String>>(new PrintfFormat<FSharpFunc<CellEvent, String>, Unit, String, String, CellEvent>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Hashing with a caller-supplied comparer is delegated to BoardFunctions.HashCellEvent;
        /// the parameterless overload below passes the F# generic comparer here.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            CellEvent x = this;
            if (x != null)
            {
                return Trading.Orders.BoardFunctions.HashCellEvent(comp, this, null);
            }
            else
            {
                return 0;
            }
        }

        public sealed override int GetHashCode()
        {
            // Sealed so every case hashes the same way, in step with the sealed Equals(Object)
            // override.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Comparer-based structural equality is delegated to BoardFunctions.CellEventEquals, with
        /// the raw object and comparer passed through.
        /// </summary>
        public bool Equals(Object obj, IEqualityComparer comp)
        {
            CellEvent x = this;
            if (x != null)
            {
                return Trading.Orders.BoardFunctions.CellEventEquals(this, obj, comp, null);
            }
            else
            {
                return obj == null;
            }
        }

        /// <summary>
        /// Typed equality: a null argument gives false; otherwise tags must match and then the
        /// payloads are compared field by field. Example: two SideTap values on the same row and
        /// side give true, while PriceTap(row) against PriceDblTap(row) gives false at the tag
        /// test.
        /// </summary>
        public bool Equals(CellEvent obj)
        {
            CellEvent x = this;
            if (x != null)
            {
                if (obj != null)
                {
                    int index = x._tag;
                    int index2 = obj._tag;
                    // Different tags mean different cases, so the answer is false without looking
                    // at payloads; this also keeps the casts below from failing.
                    if (index == index2)
                    {
                        // Both values share a tag, so casting both to the same case type is valid.
                        switch (x.Tag)
                        {
                            case 0:
                                {
                                    CellEvent.SideTap _x = (CellEvent.SideTap)x;
                                    CellEvent.SideTap _y = (CellEvent.SideTap)obj;
                                    // Rows are compared with F# generic equality in its ER form,
                                    // and the side is checked only when the rows match.
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<BoardRowVM>(_x._vm, _y._vm))
                                    {
                                        return _x._sb == _y._sb;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            case 1:
                                {
                                    CellEvent.SideOrderTap _x = (CellEvent.SideOrderTap)x;
                                    CellEvent.SideOrderTap _y = (CellEvent.SideOrderTap)obj;
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<BoardRowVM>(_x._vm, _y._vm))
                                    {
                                        return _x._sb == _y._sb;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            case 2:
                                {
                                    CellEvent.PriceTap _x = (CellEvent.PriceTap)x;
                                    CellEvent.PriceTap _y = (CellEvent.PriceTap)obj;
                                    // The price cases carry only a row, so row equality decides
                                    // the result.
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<BoardRowVM>(_x._vm, _y._vm);
                                }
                            // Each nested case passes a fixed tag from 0 to 3, so once tags 0 to 2
                            // are handled this branch means PriceDblTap.
                            default:
                                {
                                    CellEvent.PriceDblTap _x = (CellEvent.PriceDblTap)x;
                                    CellEvent.PriceDblTap _y = (CellEvent.PriceDblTap)obj;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<BoardRowVM>(_x._vm, _y._vm);
                                }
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
                return obj == null;
            }
        }

        public sealed override bool Equals(Object obj)
        {
            // Any object that is not a CellEvent, null included, gives false; otherwise it uses
            // the typed overload.
            CellEvent _tmp = obj as CellEvent;
            if (_tmp != null)
            {
                return this.Equals(_tmp);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Case 0: holds a row and a side. The readonly fields are set once in the internal
        /// constructor and are read through BoardRow and TapSide.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(SideTapView))]
        public class SideTap : CellEvent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly BoardRowVM _vm;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly BaseDef.Side _sb;
            [DebuggerNonUserCode]
            internal SideTap(BoardRowVM _vm, BaseDef.Side _sb) : base(0)
            {
                this._vm = _vm;
                this._sb = _sb;
            }

            /// <summary>
            /// The CompilationMapping numbers give the case index and field position, which F#
            /// reflection and printing use to list the fields in order.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _vm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public BaseDef.Side TapSide
            {
                [DebuggerNonUserCode]
                get
                {
                    return _sb;
                }
            }
        }

        /// <summary>
        /// Case 1: same payload shape as SideTap but a distinct tag, so two events with equal row
        /// and side are still unequal across these two cases.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(SideOrderTapView))]
        public class SideOrderTap : CellEvent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly BoardRowVM _vm;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly BaseDef.Side _sb;
            [DebuggerNonUserCode]
            internal SideOrderTap(BoardRowVM _vm, BaseDef.Side _sb) : base(1)
            {
                this._vm = _vm;
                this._sb = _sb;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _vm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public BaseDef.Side TapSide
            {
                [DebuggerNonUserCode]
                get
                {
                    return _sb;
                }
            }
        }

        /// <summary>
        /// Case 2: carries only the row, so no side takes part in its equality.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(PriceTapView))]
        public class PriceTap : CellEvent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly BoardRowVM _vm;
            [DebuggerNonUserCode]
            internal PriceTap(BoardRowVM _vm) : base(2)
            {
                this._vm = _vm;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _vm;
                }
            }
        }

        /// <summary>
        /// Case 3: payload identical to PriceTap, told apart only by its tag of 3.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(PriceDblTapView))]
        public class PriceDblTap : CellEvent
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly BoardRowVM _vm;
            [DebuggerNonUserCode]
            internal PriceDblTap(BoardRowVM _vm) : base(3)
            {
                this._vm = _vm;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _vm;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for SideTap that shows the hidden fields as named properties. It reads
        /// the case's internal fields directly and keeps no copy.
        /// </summary>
        [SpecialName]
        internal class SideTapView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SideTap _obj;
            [DebuggerNonUserCode]
            public SideTapView(SideTap obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._vm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public BaseDef.Side TapSide
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._sb;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for SideOrderTap with the same two properties as SideTapView.
        /// </summary>
        [SpecialName]
        internal class SideOrderTapView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SideOrderTap _obj;
            [DebuggerNonUserCode]
            public SideOrderTapView(SideOrderTap obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._vm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public BaseDef.Side TapSide
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._sb;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for PriceTap; only the row is shown because that is its only field.
        /// </summary>
        [SpecialName]
        internal class PriceTapView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PriceTap _obj;
            [DebuggerNonUserCode]
            public PriceTapView(PriceTap obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._vm;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for PriceDblTap, mirroring PriceTapView for case 3.
        /// </summary>
        [SpecialName]
        internal class PriceDblTapView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PriceDblTap _obj;
            [DebuggerNonUserCode]
            public PriceDblTapView(PriceDblTap obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public BoardRowVM BoardRow
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._vm;
                }
            }
        }
    }
}
