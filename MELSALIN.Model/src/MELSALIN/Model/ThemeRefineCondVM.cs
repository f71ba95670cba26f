/*
 * Holds a theme refine panel's two pick-lists, a minimum-investment range and a sort order, and
 * packs their current values into a comparable, hashable record sent through RefineExecEvt. Each
 * pick-list is a subject holding a (label, value) pair, plus a button model made from the same
 * helper call. storeState snapshots both subjects' pairs and restoreState writes that snapshot
 * back, so the constructor takes a first snapshot once the subjects exist. The record orders and
 * equates by amount range first, then by sort text.
 */
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using MELSALIN.Common;
    using MELSALIN.Model.Core;

    /// <summary>
    /// Immutable record of an amount range and a sort key; equality, hashing and ordering all look
    /// at both fields.
    /// </summary>
    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class RefineExecMsg : IEquatable<RefineExecMsg>, IStructuralEquatable, IComparable<RefineExecMsg>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Tuple<FSharpOption<int>, FSharpOption<int>> amountRange;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string sortText;

        public RefineExecMsg(Tuple<FSharpOption<int>, FSharpOption<int>> amount, string sort)
        {
            this.amountRange = amount;
            this.sortText = sort;
        }

        /// <summary>
        /// Orders by lower bound, then upper bound, then sort text by ordinal. Under F# generic
        /// comparison a missing bound (None) sorts before any set one, so (None, Some 50000) comes
        /// before (Some 50000, Some 100000). A null argument counts as smaller.
        /// </summary>
        public int CompareTo(RefineExecMsg obj)
        {
            if (obj == null)
            {
                return 1;
            }
            IComparer comp = LanguagePrimitives.GenericComparer;
            Tuple<FSharpOption<int>, FSharpOption<int>> mine = this.amountRange;
            Tuple<FSharpOption<int>, FSharpOption<int>> theirs = obj.amountRange;
            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, mine.Item1, theirs.Item1);
            int num2 = (num != 0) ? num : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, mine.Item2, theirs.Item2);
            if (num2 != 0)
            {
                return num2;
            }
            return string.CompareOrdinal(this.sortText, obj.sortText);
        }

        /// <summary>
        /// An argument that is not a RefineExecMsg fails the cast with InvalidCastException; null
        /// passes the cast and gives 1.
        /// </summary>
        public int CompareTo(object obj) => 
            this.CompareTo((RefineExecMsg) obj);

        /// <summary>
        /// Same order as CompareTo(RefineExecMsg), but the caller's comparer is used for the bounds
        /// while the sort text still compares ordinally.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            RefineExecMsg other = (RefineExecMsg) obj;
            if (other == null)
            {
                return 1;
            }
            Tuple<FSharpOption<int>, FSharpOption<int>> mine = this.amountRange;
            Tuple<FSharpOption<int>, FSharpOption<int>> theirs = other.amountRange;
            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, mine.Item1, theirs.Item1);
            int num2 = (num != 0) ? num : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, mine.Item2, theirs.Item2);
            if (num2 != 0)
            {
                return num2;
            }
            return string.CompareOrdinal(this.sortText, other.sortText);
        }

        /// <summary>
        /// Mixes in the sort text's hash first, then 33 times the lower bound's hash xored with the
        /// upper bound's hash. A null sort text adds 0, so num is -1640531527 after the first step.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            int sortHash = (this.sortText != null) ? this.sortText.GetHashCode() : 0;
            num = -1640531527 + (sortHash + ((num << 6) + (num >> 2)));
            Tuple<FSharpOption<int>, FSharpOption<int>> range = this.amountRange;
            FSharpOption<int> item = range.Item1;
            FSharpOption<int> local1 = range.Item2;
            int itemHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, item);
            num = -1640531527 + ((((itemHash << 5) + itemHash) ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, local1)) + ((num << 6) + (num >> 2)));
            return num;
        }

        public sealed override int GetHashCode() => 
            this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(RefineExecMsg obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The tuple uses F# structural equality, so both bounds must match, including which
            // ones are None; the sort text is checked only when they do.
            return (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<FSharpOption<int>, FSharpOption<int>>>(this.amountRange, obj.amountRange) ? string.Equals(this.sortText, obj.sortText) : false);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Unlike CompareTo(object, IComparer), a null or wrong-type argument gives false here
            // instead of throwing.
            RefineExecMsg other = obj as RefineExecMsg;
            if (other == null)
            {
                return false;
            }
            Tuple<FSharpOption<int>, FSharpOption<int>> mine = this.amountRange;
            Tuple<FSharpOption<int>, FSharpOption<int>> theirs = other.amountRange;
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<int>>(comp, mine.Item1, theirs.Item1) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<int>>(comp, mine.Item2, theirs.Item2))
            {
                return string.Equals(this.sortText, other.sortText);
            }
            return false;
        }

        public sealed override bool Equals(object obj)
        {
            RefineExecMsg other = obj as RefineExecMsg;
            return ((other != null) && this.Equals(other));
        }

        /// <summary>
        /// Prints the record through F#'s %+A format, listing its fields.
        /// </summary>
        public override string ToString() => 
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RefineExecMsg, string>>(new PrintfFormat<FSharpFunc<RefineExecMsg, string>, Unit, string, string, RefineExecMsg>("%+A")).Invoke(this);

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Tuple<FSharpOption<int>, FSharpOption<int>> amount => 
            this.amountRange;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string sort => 
            this.sortText;
    }

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ThemeRefineCondVM : ViewModelBase
    {
        internal FSharpEvent<RefineExecMsg> _evtRefineExec;
        /// <summary>
        /// Snapshot taken by storeState and written back by restoreState; both fields hold whole
        /// (label, value) pairs, not just the values.
        /// </summary>
        internal Tuple<string, Tuple<FSharpOption<int>, FSharpOption<int>>> _storeAmount;
        internal Tuple<string, string> _storeSort;
        /// <summary>
        /// Holds the current amount pick; the Item2 of its Value is the range sent in
        /// RefineExecMsg.
        /// </summary>
        internal CommonUtil.Subject<Tuple<string, Tuple<FSharpOption<int>, FSharpOption<int>>>> _amountTypePickSub;
        internal ModelCommonUtil.OPTBtnVM _amountTypePickBtn;
        internal CommonUtil.Subject<Tuple<string, string>> _sortPickSub;
        internal ModelCommonUtil.OPTBtnVM _sortPickBtn;
        internal ICommand _refineExeCmd;
        internal ICommand _refineCancelCmd;

        /// <summary>
        /// A theme's refine (絞り込み条件): the minimum investment range (all at start) and the
        /// order (関連度順 at start) picked; 決定 closes the overlay, sends both as RefineExecEvt
        /// and keeps them, キャンセル closes it and brings back the kept ones.
        /// </summary>
        public ThemeRefineCondVM()
        {
            this._evtRefineExec = new FSharpEvent<RefineExecMsg>();
            FSharpFunc<ViewMessage, Unit> postVMsg = new Trading.Orders.ThemeParsers.ThemeRefineCondPoster(this);
            // updatablePickSub returns a triple: the subject kept here and two parts handed to the
            // button model. The index function always returns 0, which in amountItems is the すべて
            // entry with both bounds open.
            var amountPick = ModelCommonUtil.updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, Tuple<FSharpOption<int>, FSharpOption<int>>>>>(_ => amountItems), FuncConvert.FromFunc<Unit, int>(_ => 0), new Trading.Orders.ThemeParsers.PickSetToVMSelect(postVMsg));
            this._amountTypePickSub = amountPick.Item1;
            this._amountTypePickBtn = new ModelCommonUtil.OPTBtnVM(amountPick.Item2, amountPick.Item3);
            // The sort list comes from KantanSearchResultVM.sortItems, which is shared with that
            // view model, and its index function also always returns 0.
            var sortPick = ModelCommonUtil.updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, string>>>(_ => KantanSearchResultVM.sortItems), FuncConvert.FromFunc<Unit, int>(_ => 0), new Trading.Orders.ThemeParsers.PickSetToVMSelectAlt(postVMsg));
            this._sortPickSub = sortPick.Item1;
            this._sortPickBtn = new ModelCommonUtil.OPTBtnVM(sortPick.Item2, sortPick.Item3);
            // The exec command gets this view model both directly and through an F# ref cell, plus
            // the same poster the pick-lists use.
            this._refineExeCmd = VmUtil.toEverCmd(new Trading.Orders.ThemeParsers.RefineExecThenStore { @this = this, this0 = new FSharpRef<ThemeRefineCondVM>(this), postVMsg = postVMsg });
            this._refineCancelCmd = VmUtil.toEverCmd(new Trading.Orders.ThemeParsers.RefineRestoreAfterClose { @this = this, postVMsg = postVMsg });
            // Runs after both subjects are assigned, because it reads their Values. Without it the
            // snapshot fields stay null and restoreState would write null back into the subjects.
            this.storeState();
        }

        /// <summary>The minimum investment ranges to pick from, as (label, (lower, upper)); a missing bound is open.</summary>
        internal static readonly FSharpList<Tuple<string, Tuple<FSharpOption<int>, FSharpOption<int>>>> amountItems = ListModule.OfArray(new[] {
            Tuple.Create("すべて", Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, null)),
            Tuple.Create("5万円未満", Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, FSharpOption<int>.Some(50000))),
            Tuple.Create("5万円～10万円", Tuple.Create(FSharpOption<int>.Some(50000), FSharpOption<int>.Some(100000))),
            Tuple.Create("10万円～30万円", Tuple.Create(FSharpOption<int>.Some(100000), FSharpOption<int>.Some(300000))),
            Tuple.Create("30万円以上", Tuple.Create<FSharpOption<int>, FSharpOption<int>>(FSharpOption<int>.Some(300000), null)) });

        public ModelCommonUtil.OPTBtnVM AmountPickBtn =>
            this._amountTypePickBtn;

        public ModelCommonUtil.OPTBtnVM SortPickBtn =>
            this._sortPickBtn;

        public IEvent<FSharpHandler<RefineExecMsg>, RefineExecMsg> RefineExecEvt =>
            this._evtRefineExec.Publish;

        public void OnRefineExecEvt()
        {
            // Sends the current values, not the labels. With 5万円～10万円 picked the range is (Some
            // 50000, Some 100000), and the sort part is the second element of the picked sort
            // pair.
            this._evtRefineExec.Trigger(new RefineExecMsg(this._amountTypePickSub.Value.Item2, this._sortPickSub.Value.Item2));
        }

        public ICommand RefineExecCmd =>
            this._refineExeCmd;

        public ICommand RefineCancelCmd =>
            this._refineCancelCmd;

        internal void storeState()
        {
            // Overwrites the previous snapshot entirely; no earlier snapshots are kept.
            this._storeAmount = this._amountTypePickSub.Value;
            this._storeSort = this._sortPickSub.Value;
        }

        internal void restoreState()
        {
            // Puts both pick-lists back to the last snapshot, so a later OnRefineExecEvt sends
            // those values again.
            this._amountTypePickSub.Value = this._storeAmount;
            this._sortPickSub.Value = this._storeSort;
        }
    }
}
