/*
 * Defines two closed union types for order-flow values. SimpleOrdState is an eight-case state with
 * no payload. SimpleOrdMode is either a buy with no data or a sell carrying a PosSum position.
 * Each case has an integer tag, and equality, hashing and ordering all compare tags first, so
 * cases sort in tag order. Payload-free cases are shared static instances, sells are built through
 * NewSOMSell, and once tags match a sell defers to the PosSum's own comparison, equality and
 * hashing.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MELSALIN.Model.CommonType;

namespace ElnoRex.FS
{
    /// <summary>
    /// A payload-free union whose value is only its tag. The constructor is internal, so outside
    /// the assembly the only instances are the eight static ones handed out by the case properties
    /// below.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class SimpleOrdState : IEquatable<SimpleOrdState>, IStructuralEquatable, IComparable<SimpleOrdState>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number, 0 to 7 for the static instances; every comparison, equality test and hash
        /// in this class reads only this field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Tag 0. Each case is created once here and reused, so reading a case property never
        /// allocates.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_SOSNone = new SimpleOrdState(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_WaitSeleOrderType = new SimpleOrdState(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_WaitSetRule = new SimpleOrdState(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_WaitOrder = new SimpleOrdState(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_WaitShortMoney = new SimpleOrdState(4);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_WaitInsider = new SimpleOrdState(5);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_WaitConfirm = new SimpleOrdState(6);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdState _unique_WaitComplete = new SimpleOrdState(7);

        /// <summary>
        /// Stores the tag as given, with no range check. A tag outside 0..7 would make every Is*
        /// property false, while comparisons would still use its numeric value.
        /// </summary>
        [DebuggerNonUserCode]
        internal SimpleOrdState(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState SOSNone
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_SOSNone;
            }
        }

        /// <summary>
        /// Tests the tag rather than the reference, so an instance built through the internal
        /// constructor with tag 0 also counts as SOSNone.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSOSNone
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState WaitSeleOrderType
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_WaitSeleOrderType;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWaitSeleOrderType
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState WaitSetRule
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get
            {
                return _unique_WaitSetRule;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWaitSetRule
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState WaitOrder
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get
            {
                return _unique_WaitOrder;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWaitOrder
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 3;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState WaitShortMoney
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            get
            {
                return _unique_WaitShortMoney;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWaitShortMoney
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 4;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState WaitInsider
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            get
            {
                return _unique_WaitInsider;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWaitInsider
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 5;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState WaitConfirm
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            get
            {
                return _unique_WaitConfirm;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWaitConfirm
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 6;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdState WaitComplete
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
            get
            {
                return _unique_WaitComplete;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWaitComplete
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 7;
            }
        }

        /// <summary>
        /// Exposes the raw case number, for example 6 for WaitConfirm; any code that switches on it
        /// depends on this numbering staying as it is.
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

        /// <summary>
        /// Backs the DebuggerDisplay attribute above; the nq specifier makes the debugger show the
        /// returned text without surrounding quotes.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SimpleOrdState, string>>(new PrintfFormat<FSharpFunc<SimpleOrdState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Uses F# structured formatting with the %+A pattern, so the text names the union case.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SimpleOrdState, string>>(new PrintfFormat<FSharpFunc<SimpleOrdState, string>, Unit, string, string, SimpleOrdState>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag difference. For example, WaitOrder (3) against WaitSetRule (2) gives 3 - 2
        /// = 1, so later states sort after earlier ones. A non-null value compared with null gives
        /// 1, null against non-null gives -1, and two nulls give 0.
        /// </summary>
        public int CompareTo(SimpleOrdState obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        return 0;
                    }
                    return num - num2;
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
        /// The cast throws InvalidCastException when obj is some other type; a null obj passes the
        /// cast and is ordered below any value.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((SimpleOrdState)obj);
        }

        /// <summary>
        /// Structural overload. The comparer is accepted but not consulted because there is no
        /// payload, so the result matches the typed CompareTo.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SimpleOrdState simpleOrdState = (SimpleOrdState)obj;
            if (this != null)
            {
                if ((SimpleOrdState)obj != null)
                {
                    int num = _tag;
                    int num2 = simpleOrdState._tag;
                    if (num == num2)
                    {
                        return 0;
                    }
                    return num - num2;
                }
                return 1;
            }
            if ((SimpleOrdState)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash is the tag itself, so WaitInsider hashes to 5. This stays consistent with
        /// Equals, since equal values share a tag.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return _tag;
            }
            return 0;
        }

        /// <summary>
        /// Passes the F# generic equality comparer, so both hash paths give the same number.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Unlike CompareTo(object), an argument of another type yields false here instead of
        /// throwing, and the comparer is ignored.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SimpleOrdState simpleOrdState = obj as SimpleOrdState;
                if (simpleOrdState != null)
                {
                    int num = _tag;
                    int num2 = simpleOrdState._tag;
                    return num == num2;
                }
                return false;
            }
            if (obj != null)
            {
                return false;
            }
            return true;
        }

        public bool Equals(SimpleOrdState obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int num2 = obj._tag;
                    return num == num2;
                }
                return false;
            }
            if (obj != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Goes through the typed Equals, so equality is by tag; a null or non-SimpleOrdState
        /// argument returns false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SimpleOrdState simpleOrdState = obj as SimpleOrdState;
            if (simpleOrdState != null)
            {
                return Equals(simpleOrdState);
            }
            return false;
        }
    }
    /// <summary>
    /// A two-case union. The buy case is a payload-free subclass shared through one static
    /// instance, and the sell case is a subclass holding a PosSum. The base constructor is
    /// internal, so outside code can only get the buy instance or call NewSOMSell.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class SimpleOrdMode : IEquatable<SimpleOrdMode>, IStructuralEquatable, IComparable<SimpleOrdMode>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Single shared buy instance. IsSOMBuy checks the runtime type, so any _SOMBuy counts as a
        /// buy, not only this one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SimpleOrdMode _unique_SOMBuy = new _SOMBuy();

        [DebuggerNonUserCode]
        internal SimpleOrdMode()
        {
        }

        /// <summary>
        /// Always hands back the same object, so buys obtained here are also equal by reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static SimpleOrdMode SOMBuy
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_SOMBuy;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSOMBuy
        {
            [DebuggerNonUserCode]
            get
            {
                SimpleOrdMode simpleOrdMode = this;
                return simpleOrdMode is _SOMBuy;
            }
        }

        /// <summary>
        /// Allocates a new sell on each call and stores the position as given. Two sells built from
        /// equal positions are Equals-equal but are distinct references.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SimpleOrdMode NewSOMSell(PosSum _pos)
        {
            return new SOMSell(_pos);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSOMSell
        {
            [DebuggerNonUserCode]
            get
            {
                SimpleOrdMode simpleOrdMode = this;
                return simpleOrdMode is SOMSell;
            }
        }

        /// <summary>
        /// Derived from the runtime subclass rather than stored: a sell gives 1, and anything else,
        /// which here means a buy, gives 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                int result;

                SimpleOrdMode simpleOrdMode = this;
                if (simpleOrdMode is SOMSell)
                    result = 1;
                else
                    result = 0;
                
                return result;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SimpleOrdMode, string>>(new PrintfFormat<FSharpFunc<SimpleOrdMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SimpleOrdMode, string>>(new PrintfFormat<FSharpFunc<SimpleOrdMode, string>, Unit, string, string, SimpleOrdMode>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Compares the case first and the payload second. Buy against sell gives 0 - 1 = -1, so
        /// buys sort before sells, and two buys always give 0. Two sells fall through to the
        /// positions' structural comparison with the F# generic comparer.
        /// </summary>
        public int CompareTo(SimpleOrdMode obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    SimpleOrdMode simpleOrdMode = this;
                    if (simpleOrdMode is SOMSell)
                        num = 1;
                    else
                        num = 0;

                    int num2;
                    SimpleOrdMode simpleOrdMode2 = obj;
                    if (simpleOrdMode2 is SOMSell)
                        num2 = 1;
                    else
                        num2 = 0;

                    if (num == num2)
                    {
                        // Equal tags mean both sides are sells here, so the cast of obj to SOMSell
                        // succeeds.
                        if (this is SOMSell obj2)
                        {
                            SOMSell obj3 = (SOMSell)(object)obj;
                            IComparer comparer = LanguagePrimitives.GenericComparer;
                            return obj2._pos.CompareTo((object)obj3._pos, comparer);
                        }
                        return 0;
                    }
                    return num - num2;
                }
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
            return CompareTo((SimpleOrdMode)obj);
        }

        /// <summary>
        /// Same ordering as the typed overload, except that two sells compare their positions with
        /// the caller's comparer instead of the generic one. The cast throws for an argument that
        /// isn't a SimpleOrdMode.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SimpleOrdMode simpleOrdMode = (SimpleOrdMode)obj;
            if (this != null)
            {
                if ((SimpleOrdMode)obj != null)
                {
                    int num;
                    SimpleOrdMode simpleOrdMode2 = this;
                    if (simpleOrdMode2 is SOMSell)
                        num = 1;
                    else
                        num = 0;

                    int num2;
                    SimpleOrdMode simpleOrdMode3 = simpleOrdMode;
                    if (simpleOrdMode3 is SOMSell)
                        num2 = 1;
                    else
                        num2 = 0;

                    if (num == num2)
                    {
                        if (this is SOMSell obj2)
                        {
                            SOMSell obj3 = (SOMSell)(object)simpleOrdMode;
                            return ((IStructuralComparable)obj2._pos).CompareTo(obj3._pos, comp);
                        }
                        return 0;
                    }
                    return num - num2;
                }
                return 1;
            }
            if ((SimpleOrdMode)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// A buy hashes to 0. A sell mixes the position hash with its tag: with tag 1, (1 &lt;&lt;
        /// 6) + (1 &gt;&gt; 2) = 64, so a position hashing to 10 gives -1640531527 + 74 =
        /// -1640531453. The arithmetic is unchecked, so a large position hash wraps around instead
        /// of throwing.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int result;

            if (this != null)
            {
                int num = 0;
                if (this is SOMSell sOMSell)
                {
                    num = 1;
                    num = -1640531527 + (((IStructuralEquatable)sOMSell._pos).GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    // Reached only for the buy case, so this yields 0.
                    SimpleOrdMode simpleOrdMode = this;
                    if (simpleOrdMode is SOMSell)
                        result = 1;
                    else
                        result = 0;
                }
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Uses the F# generic equality comparer, so the result equals GetHashCode(comp) called
        /// with that comparer.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Two buys are equal regardless of reference. Two sells are equal when their positions are
        /// equal under the supplied comparer. Mixed cases, or an argument that isn't a
        /// SimpleOrdMode, give false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SimpleOrdMode simpleOrdMode = obj as SimpleOrdMode;
                if (simpleOrdMode != null)
                {
                    int num;
                    SimpleOrdMode simpleOrdMode2 = this;
                    if (simpleOrdMode2 is SOMSell)
                        num = 1;
                    else
                        num = 0;

                    int num2;
                    SimpleOrdMode simpleOrdMode3 = simpleOrdMode;
                    if (simpleOrdMode3 is SOMSell)
                        num2 = 1;
                    else
                        num2 = 0;

                    if (num == num2)
                    {
                        if (this is SOMSell obj2)
                        {
                            SOMSell obj3 = (SOMSell)(object)simpleOrdMode;
                            return ((IStructuralEquatable)obj2._pos).Equals(obj3._pos, comp);
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            if (obj != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rules as the structural overload, but sell positions are compared with PosSum's own
        /// Equals, so a custom comparer has no effect on this path.
        /// </summary>
        public bool Equals(SimpleOrdMode obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    SimpleOrdMode simpleOrdMode = this;
                    if (simpleOrdMode is SOMSell)
                        num = 1;
                    else
                        num = 0;

                    int num2;
                    SimpleOrdMode simpleOrdMode2 = obj;
                    if (simpleOrdMode2 is SOMSell)
                        num2 = 1;
                    else
                        num2 = 0;

                    if (num == num2)
                    {
                        if (this is SOMSell obj2)
                        {
                            SOMSell obj3 = (SOMSell)(object)obj;
                            return obj2._pos.Equals(obj3._pos);
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            if (obj != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null argument or one of another type returns false rather than throwing.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SimpleOrdMode simpleOrdMode = obj as SimpleOrdMode;
            if (simpleOrdMode != null)
            {
                return Equals(simpleOrdMode);
            }
            return false;
        }

        /// <summary>
        /// The buy case carries no data, so its debugger proxy has no members to show.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(BuyModeDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _SOMBuy : SimpleOrdMode
        {
            [DebuggerNonUserCode]
            internal _SOMBuy()
            {
            }
        }

        /// <summary>
        /// Public so that callers can test IsSOMSell, cast, and then read Position.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(SellModeDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SOMSell : SimpleOrdMode
        {
            /// <summary>
            /// Fixed at construction; equality, ordering and hashing of sells all read this field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly PosSum _pos;

            /// <summary>
            /// Internal, so code outside the assembly creates sells only through NewSOMSell.
            /// </summary>
            [DebuggerNonUserCode]
            internal SOMSell(PosSum _pos)
            {
                this._pos = _pos;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public PosSum Position
            {
                [DebuggerNonUserCode]
                get
                {
                    return _pos;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for the buy case; it keeps the instance but exposes nothing, so the
        /// expanded view is empty.
        /// </summary>
        [SpecialName]
        internal class BuyModeDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal _SOMBuy _obj;

            [DebuggerNonUserCode]
            public BuyModeDebugView(_SOMBuy obj)
            {
                _obj = obj;
            }
        }

        /// <summary>
        /// Debugger proxy for sells that shows only the position, read directly from the case's
        /// field.
        /// </summary>
        [SpecialName]
        internal class SellModeDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SOMSell _obj;

            [DebuggerNonUserCode]
            public SellModeDebugView(SOMSell obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public PosSum Position
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj._pos;
                }
            }
        }
    }
}
