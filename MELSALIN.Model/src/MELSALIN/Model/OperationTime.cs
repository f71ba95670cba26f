/*
 * Defines TCLayout, a closed set of fifteen shared layout values told apart by an integer tag, and
 * TankaCommonVM, a view model holding OPTBtnVM buttons, a NumBoxVM, two caption subjects and a
 * current TCLayout. TCLayout values come from static properties that return preallocated
 * instances, and equality, hashing and ordering all reduce to comparing tags. TankaCommonVM fixes
 * its buttons, number box and captions at construction. Only the layout and the board-input button
 * change afterwards. ChangeLayout stores the new layout before raising LayoutChanged, so handlers
 * that read Layout see the value they were sent.
 */
using System;
using System.Collections.Generic;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using MELSALIN.Model.Core;
using static MELSALIN.Model.ModelCommonUtil;

using static MELSALIN.Common.CommonUtil;


namespace MELSALIN.Model {
    /// <summary>
    /// A layout choice with exactly fifteen values, each a shared instance made once in the static
    /// fields at the end of the class and identified only by _tag. Values cannot be built outside
    /// the assembly because the constructor is internal.
    /// </summary>
    [System.Serializable()]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed class TCLayout : IEquatable<TCLayout>, System.Collections.IStructuralEquatable, IComparable<TCLayout>, System.IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Every static property here returns the same instance on each read, so for values taken
        /// from these properties reference comparison agrees with Equals. The Is* property next to
        /// each one tests the tag that instance carries.
        /// </summary>
        public static TCLayout TripleSplit
        {
            get
            {
                return _unique_TCL123S;
            }
        }
        public bool IsTripleSplit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 0; }
        }
        public static TCLayout DualSplit
        {
            get
            {
                return _unique_TCL12S;
            }
        }
        public bool IsDualSplit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 1; }
        }
        public static TCLayout DualSplitBoardInput
        {
            get
            {
                return _unique_TCL12SBI;
            }
        }
        public bool IsDualSplitBoardInput
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 2; }
        }
        public static TCLayout ThirdOnly
        {
            get
            {
                return _unique_TCL3S;
            }
        }
        public bool IsThirdOnly
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 3; }
        }
        public static TCLayout SwappedDualSplit
        {
            get
            {
                return _unique_TCL21S;
            }
        }
        public bool IsSwappedDualSplit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 4; }
        }
        public static TCLayout LeftOnly
        {
            get
            {
                return _unique_TCL1S;
            }
        }
        public bool IsLeftOnly
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 5; }
        }
        public static TCLayout Left
        {
            get
            {
                return _unique_TCL1;
            }
        }
        public bool IsLeft
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 6; }
        }
        public static TCLayout LeftCenter
        {
            get
            {
                return _unique_TCL12;
            }
        }
        public bool IsLeftCenter
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 7; }
        }
        public static TCLayout Third
        {
            get
            {
                return _unique_TCL3;
            }
        }
        public bool IsThird
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 8; }
        }
        public static TCLayout SingleSplit
        {
            get
            {
                return _unique_TCLSS;
            }
        }
        public bool IsSingleSplit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 9; }
        }
        public static TCLayout SplitBoardRight
        {
            get
            {
                return _unique_TCL231S;
            }
        }
        public bool IsSplitBoardRight
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 10; }
        }
        public static TCLayout ThirdBoardFirst
        {
            get
            {
                return _unique_TCL312S;
            }
        }
        public bool IsThirdBoardFirst
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 11; }
        }
        public static TCLayout SideOnly
        {
            get
            {
                return _unique_TCLS1S;
            }
        }
        public bool IsSideOnly
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 12; }
        }
        public static TCLayout SideCenterSplit
        {
            get
            {
                return _unique_TCLS12S;
            }
        }
        public bool IsSideCenterSplit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 13; }
        }
        public static TCLayout FullSplit
        {
            get
            {
                return _unique_TCLS123S;
            }
        }
        public bool IsFullSplit
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._tag == 14; }
        }
        /// <summary>
        /// For the shared instances this runs from 0 (TripleSplit) to 14 (FullSplit) in declaration
        /// order, and CompareTo orders layouts by this number.
        /// </summary>
        public int Tag
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }
        /// <summary>
        /// The whole identity of a value: Equals, GetHashCode and CompareTo read nothing else.
        /// </summary>
        internal readonly int _tag;
        [System.Diagnostics.DebuggerNonUserCode()]
        internal TCLayout(int _tag)
        {
            this._tag = _tag;
        }
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Diagnostics.DebuggerNonUserCode()]
        internal object __DebugDisplay()
        {
            // Backs the DebuggerDisplay attribute by formatting this value through the F# printf
            // "%+0.8A" format, so the debugger shows the formatted value rather than the type
            // name.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<TCLayout, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<TCLayout, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Orders by tag. A null argument sorts below any value, so a non-null instance returns 1
        /// when compared with null.
        /// </summary>
        public int CompareTo(TCLayout _unique_obj)
        {
            if (this != null)
            {
                if (_unique_obj != null)
                {
                    int _tag = this._tag;
                    int otherTag = _unique_obj._tag;
                    if (_tag == otherTag)
                    {
                        return 0;
                    }
                    // The result is the raw tag difference, not clamped to -1 or 1; for example,
                    // Left (tag 6) compared with TripleSplit (tag 0) gives 6 - 0 = 6. Only the
                    // sign should be relied on.
                    return (_tag - otherTag);
                }
                return 1;
            }
            if (_unique_obj == null)
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// The cast throws InvalidCastException for an argument of any other type. A null argument
        /// passes the cast and is handled as null by the typed overload.
        /// </summary>
        public int CompareTo(object _unique_obj)
        {
            return this.CompareTo((TCLayout)_unique_obj);
        }
        public int CompareTo(object _unique_obj, System.Collections.IComparer _unique_comp)
        {
            // The comparer argument is not used. The logic repeats the typed CompareTo, including
            // the tag difference and the null ordering.
            TCLayout _unique_y = (TCLayout)_unique_obj;
            if (this != null)
            {
                if ((TCLayout)_unique_obj != null)
                {
                    int _tag = this._tag;
                    int otherTag = _unique_y._tag;
                    if (_tag == otherTag)
                    {
                        return 0;
                    }
                    return (_tag - otherTag);
                }
                return 1;
            }
            if ((TCLayout)_unique_obj == null)
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// The comparer is ignored and the tag is the hash, so the fifteen shared values hash to 0
        /// through 14 and equal values always hash alike.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer _unique_comp)
        {
            if (this != null)
            {
                return this._tag;
            }
            return 0;
        }
        [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.CompilerGenerated]
        public sealed override int GetHashCode()
        {
            // Passes F#'s generic equality comparer, but the overload it calls ignores that
            // argument, so the result is simply the tag.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// The comparer is ignored. Any object that is not a TCLayout, including null, is unequal,
        /// and two TCLayouts are equal exactly when their tags match.
        /// </summary>
        public bool Equals(object _unique_obj, System.Collections.IEqualityComparer _unique_comp)
        {
            if (this != null)
            {
                TCLayout other = _unique_obj as TCLayout;
                if (other != null)
                {
                    int _tag = this._tag;
                    int otherTag = other._tag;
                    return (_tag == otherTag);
                }
                return false;
            }
            return (_unique_obj == null);
        }
        [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.CompilerGenerated]
        public override string ToString()
        {
            // Formats through the F# "%A" printf specifier, the same pretty-printer the debug
            // display uses, here without the width and flag options.
            return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<TCLayout, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<TCLayout, string>, Microsoft.FSharp.Core.Unit, string, string, TCLayout>("%A")).Invoke(this);
        }
        /// <summary>
        /// Tag comparison only, so Equals and CompareTo agree: CompareTo returns 0 exactly when
        /// this returns true.
        /// </summary>
        public bool Equals(TCLayout _unique_obj)
        {
            if (this != null)
            {
                if (_unique_obj != null)
                {
                    int _tag = this._tag;
                    int otherTag = _unique_obj._tag;
                    return (_tag == otherTag);
                }
                return false;
            }
            return (_unique_obj == null);
        }
        [System.Diagnostics.DebuggerNonUserCode(), System.Runtime.CompilerServices.CompilerGenerated]
        public sealed override bool Equals(object _unique_obj)
        {
            // The `as` cast turns null and objects of other types into null, and both then give
            // false.
            TCLayout other = _unique_obj as TCLayout;
            if (other != null)
            {
                return this.Equals(other);
            }
            return false;
        }
        /// <summary>
        /// Tags must stay distinct and must match the numbers the Is* properties test. Changing a
        /// number changes both the matching Is* result and the sort order from CompareTo.
        /// </summary>
        internal static readonly TCLayout _unique_TCL123S = new TCLayout(0);
        internal static readonly TCLayout _unique_TCL12S = new TCLayout(1);
        internal static readonly TCLayout _unique_TCL12SBI = new TCLayout(2);
        internal static readonly TCLayout _unique_TCL3S = new TCLayout(3);
        internal static readonly TCLayout _unique_TCL21S = new TCLayout(4);
        internal static readonly TCLayout _unique_TCL1S = new TCLayout(5);
        internal static readonly TCLayout _unique_TCL1 = new TCLayout(6);
        internal static readonly TCLayout _unique_TCL12 = new TCLayout(7);
        internal static readonly TCLayout _unique_TCL3 = new TCLayout(8);
        internal static readonly TCLayout _unique_TCLSS = new TCLayout(9);
        internal static readonly TCLayout _unique_TCL231S = new TCLayout(10);
        internal static readonly TCLayout _unique_TCL312S = new TCLayout(11);
        internal static readonly TCLayout _unique_TCLS1S = new TCLayout(12);
        internal static readonly TCLayout _unique_TCLS12S = new TCLayout(13);
        internal static readonly TCLayout _unique_TCLS123S = new TCLayout(14);
    }

    /// <summary>
    /// Every public member first checks initState and calls FailInit while it is below 1. FailInit
    /// raises an exception, so a partly constructed instance cannot be read.
    /// </summary>
    [Serializable()]
    public class TankaCommonVM : ViewModelBase
    {
        /// <summary>
        /// An F# option in which None is stored as null. S2Visible tests for that null, while S2
        /// reads _s2Sub instead.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpOption<Subject<string>> optionalS2;
        internal Microsoft.FSharp.Core.FSharpOption<Subject<string>> optionalS1;
        internal NumBoxVM nBox;
        /// <summary>
        /// Kept beside btnVMs: GetBtnVM indexes this list, while BtnNum and BtnVMs read the array
        /// built from it in the constructor.
        /// </summary>
        internal Microsoft.FSharp.Collections.FSharpList<OPTBtnVM> btnVMList;
        /// <summary>
        /// An F# option in which null is None. The constructor sets it to None and nothing in this
        /// class assigns it later.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpOption<int> choiceIndex;
        internal OPTBtnVM[] btnVMs;
        /// <summary>
        /// Never null. It holds the caller's subject when optionalS1 was Some, and otherwise a
        /// fresh subject with an empty string, so bindings to S1 always have a target.
        /// </summary>
        internal Subject<string> _s1Sub;
        internal Subject<string> _s2Sub;
        internal TCLayout _layout;
        /// <summary>
        /// Raised by ChangeLayout and exposed through the LayoutChanged event.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<TCLayout> layoutEvent;
        internal OPTBtnVM boardInputBtn;
        /// <summary>
        /// An int field starts at 0, and the constructor's last statement sets it to 1. Members
        /// reached while it is still 0, for example during construction, call FailInit.
        /// </summary>
        internal int initState;

        /// <summary>
        /// The price part of an order form: the price-type buttons btnVMList, the price box nBox,
        /// up to two captions (None hides one) and how the row is laid out. No button index is
        /// chosen and no board-input button is set until BoardInpBtn is given one.
        /// </summary>
        public TankaCommonVM(Microsoft.FSharp.Collections.FSharpList<OPTBtnVM> btnVMList, NumBoxVM nBox, Microsoft.FSharp.Core.FSharpOption<Subject<string>> optionalS1, Microsoft.FSharp.Core.FSharpOption<Subject<string>> optionalS2, TCLayout layout)
        {
            this.btnVMList = btnVMList;
            // Copies the list into an array once. BtnVMs hands out this array, and BtnNum reports
            // its length.
            this.btnVMs = Microsoft.FSharp.Collections.ListModule.ToArray(btnVMList);
            this.nBox = nBox;
            this.optionalS1 = optionalS1;
            this.optionalS2 = optionalS2;
            // A null option is None, so only Some supplies a caller-owned subject. In that case
            // the caller and this view model share the same Subject instance.
            this._s1Sub = optionalS1 != null ? optionalS1.Value : new Subject<string>("");
            this._s2Sub = optionalS2 != null ? optionalS2.Value : new Subject<string>("");
            this.choiceIndex = null;
            this._layout = layout;
            this.layoutEvent = new Microsoft.FSharp.Control.FSharpEvent<TCLayout>();
            this.boardInputBtn = null;
            // Must stay the last step. Every guarded member fails until this runs, so fields are
            // all set before any of them can be read.
            this.initState = 1;
        }

        /// <summary>
        /// Handlers are added to and removed from layoutEvent's published event after the same
        /// initState check. Each handler receives the new TCLayout.
        /// </summary>
        public event Microsoft.FSharp.Control.FSharpHandler<TCLayout> LayoutChanged
        {
            add
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<TCLayout>>)this.layoutEvent.Publish).AddHandler(value);
            }
            remove
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<TCLayout>>)this.layoutEvent.Publish).RemoveHandler(value);
            }
        }
        /// <summary>
        /// Fires even when l equals the current layout, because there is no comparison with _layout
        /// first.
        /// </summary>
        public void ChangeLayout(TCLayout l)
        {
            if (this.initState < 1)
            {
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else
            {
            }
            // Assigning before Trigger means a handler that reads Layout gets the new value. With
            // the two lines swapped, handlers would see the old layout.
            this._layout = l;
            this.layoutEvent.Trigger(l);
        }
        public TCLayout Layout
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this._layout;
            }
        }
        public NumBoxVM NumBoxVM
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this.nBox;
            }
        }
        /// <summary>
        /// Goes through GetBtnVM, so this and BtnVM1 and BtnVM2 never throw for short button lists
        /// and return a placeholder button instead.
        /// </summary>
        public OPTBtnVM BtnVM0
        {
            get
            {
                TankaCommonVM vm = this;

                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return vm.GetBtnVM(0);
            }
        }
        public OPTBtnVM BtnVM1
        {
            get
            {
                TankaCommonVM vm = this;


                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return vm.GetBtnVM(1);
            }
        }
        public OPTBtnVM BtnVM2
        {
            get
            {
                TankaCommonVM vm = this;


                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return vm.GetBtnVM(2);
            }
        }
        /// <summary>
        /// The array length, which equals the count of the constructor's list since the array is
        /// never replaced.
        /// </summary>
        public int BtnNum
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this.btnVMs.Length;
            }
        }
        /// <summary>
        /// Returns the internal array itself, not a copy. Writing into it changes what BtnVMs
        /// returns later, but not BtnVM0 through BtnVM2, which read btnVMList.
        /// </summary>
        public OPTBtnVM[] BtnVMs
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this.btnVMs;
            }
        }
        /// <summary>
        /// Always non-null: either the caller's subject or the empty-string one made by the
        /// constructor. S1Visible tells the two cases apart.
        /// </summary>
        public Subject<string> S1
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this._s1Sub;
            }
        }
        public Subject<string> S2
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this._s2Sub;
            }
        }
        /// <summary>
        /// True only when optionalS1 was Some, because None is stored as null.
        /// </summary>
        public bool S1Visible
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return (object)this.optionalS1 != null;
            }
        }
        public bool S2Visible
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return (object)this.optionalS2 != null;
            }
        }
        /// <summary>
        /// Null until something assigns it. The setter accepts any value, including null, and
        /// raises no event.
        /// </summary>
        public OPTBtnVM BoardInpBtn
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this.boardInputBtn;
            }
            set
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                this.boardInputBtn = value;
            }
        }
        /// <summary>
        /// None (null) unless set elsewhere, since nothing in this class changes it after
        /// construction.
        /// </summary>
        public Microsoft.FSharp.Core.FSharpOption<int> ChoiceIndOpt
        {
            get
            {
                if (this.initState < 1)
                {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else
                {
                }
                return this.choiceIndex;
            }
        }
        /// <summary>
        /// Valid indexes return the list element. Indexes at or past the end return a new
        /// placeholder instead of throwing.
        /// </summary>
        internal OPTBtnVM GetBtnVM(int i)
        {
            // Reading Length on an F# list walks the list, which is cheap here because BtnVM0 to
            // BtnVM2 only ask for indexes up to 2.
            if (i >= this.btnVMList.Length)
            {
                // Builds a new OPTBtnVM on every call, captioned "dummyGene:" followed by the
                // index and given a NoOpUnitAction. For example, with two buttons BtnVM2 yields a
                // button captioned "dummyGene:2", and two reads return two different objects.
                return new OPTBtnVM(new Subject<string>(Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<int, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<int, string>, Microsoft.FSharp.Core.Unit, string, string, int>("dummyGene:%d")).Invoke(i)), new Trading.Orders.OrderParserCache.NoOpUnitAction());
            }
            return this.btnVMList[i];
        }
    }
}
