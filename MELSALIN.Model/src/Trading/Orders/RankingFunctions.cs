/*
 * Bundles the small function objects that ranking view models and their container pass around.
 * They fall into a few groups: predicates over string tuples, handlers for category, exchange and
 * target-day picks, add/remove adapters for Subject change events, and thin wrappers that post
 * view messages or hand work to the main thread. The pick handlers hold the view model in a public
 * field. They rewrite its _category, _exchange, _dayCount and _rankingType before calling request
 * and raising _eventPicked, so the request sees the new selection. ContainsMatchingSecT filters
 * the foreign-setting items to the selected ones and checks whether any of their SecT values
 * equals a view model's SecurityType.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using static MELSALIN.Common.CommonUtil;
using SecT = MELSALIN.Model.BaseDef.SecT;

namespace Trading.Orders
{
    internal static partial class RankingFunctions
    {
        /// <summary>
        /// Maps a SecT to its RankingVMParam. It is assigned in the static constructor, so it is
        /// set before any static member of this class is first used. It is not readonly, so other
        /// code can still replace it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static FSharpFunc<SecT, RankingVMParam> RankingParamSelector;

        /// <summary>
        /// Runs once, before the first access to any static member, and installs the default
        /// parameter selector.
        /// </summary>
        static RankingFunctions()
        {
            RankingParamSelector = new RankingUtil.RankingVMParamGetter();
        }

        /// <summary>
        /// Returns true when vm.SecurityType equals the SecT of at least one selected
        /// foreign-setting item. Example: item A is selected with SecT X and item B is unselected
        /// with SecT Y. If vm.SecurityType is Y, the filter leaves [A], the conversion gives [X]
        /// and TryFind finds nothing, so the result is false. An empty item list, or one with no
        /// selected items, also gives false.
        /// </summary>
        internal static bool ContainsMatchingSecT(RankingContainerViewModel @this, RankingViewModelBase vm)
        {
            // The matcher reads vm.SecurityType each time it is invoked, not once here.
            FSharpFunc<SecT, bool> matchesVm = new RankingFunctions.SecurityTypeMatcher(vm);
            // Keeps the items' order and drops every item whose Selected flag is false.
            ForeignSetting.ForeignSettingItem[] selected = ArrayModule.Filter<ForeignSetting.ForeignSettingItem>(new RankingFunctions.SelectedItemFilter(), @this._foreignMgr.Items);
            // Casts each item's SecT into the SecT alias type so that the matcher can compare it
            // directly.
            SecT[] secTs = Array.ConvertAll(selected, item => (SecT)item.SecT);
            // TryFind returns None, which is null at runtime, when no element matches, so the
            // comparison with null turns the option into a bool.
            return ArrayModule.TryFind<SecT>(matchesVm, secTs) != null;
        }

        /// <summary>
        /// Captures the sending view model so that code holding only a ViewMessage -&gt; Unit
        /// function can post messages attributed to that sender through GlobalDef.postVMsg.
        /// </summary>
        [Serializable]
        internal sealed class ViewMessagePoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RankingViewModelBase sender;
            [DebuggerNonUserCode]
            internal ViewMessagePoster(RankingViewModelBase sender) => this.sender = sender;
            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<RankingViewModelBase, ViewMessage>(sender, vMsg);
                // Null is the runtime value of F# Unit, which every Unit-returning Invoke in this
                // class returns.
                return null;
            }
        }
        /// <summary>
        /// Forwards each call to Inner and returns its result unchanged, so the wrapper behaves
        /// exactly like Inner.
        /// </summary>
        [Serializable]
        internal sealed class ComposedStringFunc : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [DebuggerNonUserCode]
            internal ComposedStringFunc(FSharpFunc<string, string> inner) => this.Inner = inner;
            public override string Invoke(string arg20) => Inner.Invoke(arg20);
        }
        /// <summary>
        /// Applies Wrapped to the first string and wraps the resulting one-argument function in
        /// ComposedStringFunc. Applying both arguments therefore yields Wrapped(a)(b). A caller can
        /// also stop after the first argument and keep the partial function.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringFunc : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Wrapped;
            [DebuggerNonUserCode]
            internal CurriedStringFunc(FSharpFunc<string, FSharpFunc<string, string>> wrapped) => this.Wrapped = wrapped;
            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> inner = Wrapped.Invoke(arg10);
                return new RankingFunctions.ComposedStringFunc(inner);
            }
        }
        /// <summary>
        /// Pairs a string with itself, so "abc" becomes ("abc", "abc"). This lets a plain list of
        /// strings fill a slot that expects two-string tuples, where both items carry the same
        /// text.
        /// </summary>
        [Serializable]
        internal sealed class StringToSelfPair : FSharpFunc<string, Tuple<string, string>>
        {
            [DebuggerNonUserCode]
            internal StringToSelfPair() { }
            public override Tuple<string, string> Invoke(string n) => new Tuple<string, string>(n, n);
        }
        /// <summary>
        /// Projects the first element of a three-string tuple. The other two elements are read but
        /// not used.
        /// </summary>
        [Serializable]
        internal sealed class FirstOfTriple : FSharpFunc<Tuple<string, string, string>, string>
        {
            [DebuggerNonUserCode]
            internal FirstOfTriple() { }
            public override string Invoke(Tuple<string, string, string> tupledArg)
            {
                string item = tupledArg.Item1;
                string localCode = tupledArg.Item2;
                string cat2 = tupledArg.Item3;
                return item;
            }
        }
        /// <summary>
        /// Behaves exactly like StringToSelfPair: it returns (n, n).
        /// </summary>
        [Serializable]
        internal sealed class StringToSelfPairAlt : FSharpFunc<string, Tuple<string, string>>
        {
            [DebuggerNonUserCode]
            internal StringToSelfPairAlt() { }
            public override Tuple<string, string> Invoke(string n) => new Tuple<string, string>(n, n);
        }
        /// <summary>
        /// Projects the second element of a three-string tuple and ignores Item1 and Item3.
        /// </summary>
        [Serializable]
        internal sealed class SecondOfTriple : FSharpFunc<Tuple<string, string, string>, string>
        {
            [DebuggerNonUserCode]
            internal SecondOfTriple() { }
            public override string Invoke(Tuple<string, string, string> tupledArg)
            {
                string item = tupledArg.Item1;
                string localCode = tupledArg.Item2;
                string cat2 = tupledArg.Item3;
                return localCode;
            }
        }
        /// <summary>
        /// Returns its argument unchanged, including null.
        /// </summary>
        [Serializable]
        internal sealed class IdentityString : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal IdentityString() { }
            public override string Invoke(string x) => x;
        }
        /// <summary>
        /// Wraps the picked set in a VMSelect view message and returns whatever func2 returns for
        /// it.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelect : FSharpFunc<PickSet, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, Unit> func2;
            [DebuggerNonUserCode]
            internal PickSetToVMSelect(FSharpFunc<ViewMessage, Unit> func2) => this.func2 = func2;
            public override Unit Invoke(PickSet x) => func2.Invoke(ViewMessage.NewVMSelect(x));
        }
        [Serializable]
        internal sealed class GetExchanges : FSharpFunc<Unit, FSharpList<Tuple<string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;
            public override FSharpList<Tuple<string, string>> Invoke(Unit _arg9) => @this.exchangesM;
        }
        /// <summary>
        /// Returns 0 whatever unit argument it receives.
        /// </summary>
        [Serializable]
        internal sealed class ZeroProvider : FSharpFunc<Unit, int>
        {
            [DebuggerNonUserCode]
            internal ZeroProvider() { }
            public override int Invoke(Unit _arg10) => 0;
        }
        /// <summary>
        /// Same behaviour as PickSetToVMSelect: it sends the selection as a VMSelect message to
        /// func2.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelectAlt : FSharpFunc<PickSet, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, Unit> func2;
            [DebuggerNonUserCode]
            internal PickSetToVMSelectAlt(FSharpFunc<ViewMessage, Unit> func2) => this.func2 = func2;
            public override Unit Invoke(PickSet x) => func2.Invoke(ViewMessage.NewVMSelect(x));
        }
        [Serializable]
        internal sealed class GetTargetDays : FSharpFunc<Unit, FSharpList<Tuple<string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;
            public override FSharpList<Tuple<string, string>> Invoke(Unit _arg11) => @this.targetdaysM;
        }
        /// <summary>
        /// Returns 0 whatever unit argument it receives.
        /// </summary>
        [Serializable]
        internal sealed class ZeroProvider2 : FSharpFunc<Unit, int>
        {
            [DebuggerNonUserCode]
            internal ZeroProvider2() { }
            public override int Invoke(Unit _arg12) => 0;
        }
        /// <summary>
        /// Same behaviour as PickSetToVMSelect, for a third picker.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelectAlt2 : FSharpFunc<PickSet, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, Unit> func2;
            [DebuggerNonUserCode]
            internal PickSetToVMSelectAlt2(FSharpFunc<ViewMessage, Unit> func2) => this.func2 = func2;
            public override Unit Invoke(PickSet x) => func2.Invoke(ViewMessage.NewVMSelect(x));
        }
        [Serializable]
        internal sealed partial class ExchangeMatches : FSharpFunc<Tuple<string, string>, bool>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;

            internal ExchangeMatches(RankingViewModelBase @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// True when the pair's Item2 equals the view model's current _exchange. string.Equals
            /// is ordinal and case-sensitive, and two nulls count as equal.
            /// </summary>
            public override bool Invoke(Tuple<string, string> tupledArg) => string.Equals(tupledArg.Item2, @this._exchange);
        }
        [Serializable]
        internal sealed partial class DayCountMatches : FSharpFunc<Tuple<string, string>, bool>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;

            internal DayCountMatches(RankingViewModelBase @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// True when the pair's Item2 equals the view model's current _dayCount. The comparison
            /// is ordinal, with the same null rule as ExchangeMatches.
            /// </summary>
            public override bool Invoke(Tuple<string, string> tupledArg) => string.Equals(tupledArg.Item2, @this._dayCount);
        }
        /// <summary>
        /// Reacts to a (category, cat2) pick. It rebuilds the exchange and target-day lists for
        /// cat2 and keeps the current exchange and day count if they are still listed, otherwise it
        /// falls back to the first entry. It then refreshes the ranking type, empties the shown
        /// results and requests data for cat2.
        /// </summary>
        [Serializable]
        internal sealed class CategoryPickedHandler : FSharpFunc<Tuple<string, string>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;
            public override Unit Invoke(Tuple<string, string> tupledArg)
            {
                string category = tupledArg.Item1;
                string cat2 = tupledArg.Item2;
                // Both lists are rebuilt from the new category before the membership checks below,
                // so those checks run against the new choices.
                this.@this.exchangesM = RankingUtil.getExchanges<string, string, string>(this.@this.ranks, cat2);
                this.@this.targetdaysM = this.@this.getTargetDays(cat2);
                this.@this._category = cat2;
                // Fallback path: when no pair's Item2 equals _exchange, the first pair is used.
                // Head requires exchangesM to be non-empty in this case.
                if (!SeqModule.Exists<Tuple<string, string>>(new RankingFunctions.ExchangeMatches(this.@this), this.@this.exchangesM))
                {
                    // Item1 of the first pair goes into both _exchange and the exchange picker's
                    // displayed sub-name.
                    string ex = this.@this.exchangesM.Head.Item1;
                    this.@this._exchange = ex;
                    this.@this._exchangePickVM.NameSub.Value = ex;
                    Tuple<string, string> head = this.@this.exchangesM.Head;
                    // Passes both items of the same first pair on to the exchange picker.
                    this.@this.setExchangePickSub(head.Item1, head.Item2);
                }
                // Same fallback for the day count. Example: targetdaysM is [("a","1"), ("b","2")]
                // and _dayCount is "3". No Item2 matches, so _dayCount becomes "1" and the picker
                // shows "a". targetdaysM must be non-empty here.
                if (!SeqModule.Exists<Tuple<string, string>>(new RankingFunctions.DayCountMatches(this.@this), this.@this.targetdaysM))
                {
                    Tuple<string, string> first = this.@this.targetdaysM.Head;
                    // Item2 is the value stored in _dayCount and compared by DayCountMatches.
                    // Item1 is the text shown in the picker.
                    string dc = first.Item2;
                    string td = first.Item1;
                    this.@this._dayCount = dc;
                    this.@this._targetdayPickVM.NameSub.Value = td;
                    Tuple<string, string> head = this.@this.targetdaysM.Head;
                    string item1_1 = head.Item1;
                    string item2_1 = head.Item2;
                    this.@this.setTargetdayPickSub(item1_1, item2_1);
                }
                // The lookup uses cat2 together with _exchange as just resolved, so the exchange
                // fallback above must run first.
                FSharpOption<Tuple<string, string, string>> matchValue = this.@this.@this.contents.GetRankingType(cat2, this.@this._exchange);
                // When no ranking type is found, _rankingType keeps its previous value.
                if (matchValue != null)
                {
                    FSharpOption<Tuple<string, string, string>> ct = matchValue;
                    this.@this._rankingType = ct.Value.Item3;
                }
                this.@this._categorySub.Value = cat2;
                // Clears the result list, swaps in an empty item array and then fires the change
                // event. Observers are notified only after the array is empty, so they read the
                // cleared state.
                this.@this.@this.contents.ResultList.Clear();
                MELSALIN.Model.Items.ObservableItems<KVOwner> items = this.@this._items;
                KVOwner[] items1 = new KVOwner[0];
                items._items = items1;
                items._itemsChgdEvt.Trigger((Unit)null);
                // The request is issued only after every selection field is updated. _eventPicked
                // then fires last and carries the incoming (category, cat2) tuple.
                this.@this.request<string>(cat2);
                this.@this._eventPicked.Trigger(new Tuple<string, string>(category, cat2));
                return null;
            }
        }
        /// <summary>
        /// Attaches the given handler to the Subject's Changed event.
        /// </summary>
        [Serializable]
        internal sealed class CategoryPickSubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public Subject<Tuple<string, string>> _categoryPickSub;
            [DebuggerNonUserCode]
            internal CategoryPickSubscriber(Subject<Tuple<string, string>> _categoryPickSub) => this._categoryPickSub = _categoryPickSub;
            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._categoryPickSub.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Detaches a handler from Changed. Removal goes by delegate equality, so it only takes
        /// effect when given the same delegate instance that was added.
        /// </summary>
        [Serializable]
        internal sealed class CategoryPickUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public Subject<Tuple<string, string>> _categoryPickSub;
            [DebuggerNonUserCode]
            internal CategoryPickUnsubscriber(Subject<Tuple<string, string>> _categoryPickSub) => this._categoryPickSub = _categoryPickSub;
            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._categoryPickSub.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Adapts a curried callback (sender, then tuple) to the two-argument shape an
        /// FSharpHandler delegate needs. InvokeFast applies both arguments in one call.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class HandlerCallbackInvoker
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;
            internal void Invoke(object delegateArg0, Tuple<string, string> delegateArg1) => FSharpFunc<object, Tuple<string, string>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            public HandlerCallbackInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) => this.callback = callback;
        }
        /// <summary>
        /// Builds a new handler around a fresh invoker on every call. Two calls with the same
        /// callback therefore give delegates that do not compare equal, so unsubscribing needs the
        /// exact instance returned here.
        /// </summary>
        [Serializable]
        internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal HandlerFactory() { }
            public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) => new FSharpHandler<Tuple<string, string>>(new HandlerCallbackInvoker(callback).Invoke);
        }
        /// <summary>
        /// Handles an exchange change. While isStopExchangeChangeEvent is true, the event is
        /// dropped without touching any state or issuing a request.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeChangedHandler : FSharpFunc<Tuple<string, string>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;
            public override Unit Invoke(Tuple<string, string> tupledArg)
            {
                string category = tupledArg.Item1;
                string cat2 = tupledArg.Item2;
                if (!this.@this.isStopExchangeChangeEvent)
                {
                    // Looks up the ranking type for the current _category combined with the new
                    // exchange key cat2. If there is no match, nothing changes and no request is
                    // made.
                    FSharpOption<Tuple<string, string, string>> matchValue = this.@this.@this.contents.GetRankingType(this.@this._category, cat2);
                    if (matchValue == null)
                        return null;
                    FSharpOption<Tuple<string, string, string>> ct = matchValue;
                    // Item1 of the lookup result becomes the category, Item2 the exchange and
                    // Item3 the ranking type.
                    string rankType = ct.Value.Item3;
                    string localCode = ct.Value.Item2;
                    string item = ct.Value.Item1;
                    this.@this._category = item;
                    this.@this._categorySub.Value = item;
                    this.@this._exchange = localCode;
                    this.@this._rankingType = rankType;
                    // Requests data with the updated category, then raises _eventPicked with the
                    // tuple as received rather than the resolved values.
                    this.@this.request<string>(this.@this._category);
                    this.@this._eventPicked.Trigger(new Tuple<string, string>(category, cat2));
                    return null;
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// Attaches a handler to eventTarget.Changed. EventTargetUnsubscriber removes the same
        /// delegate instance.
        /// </summary>
        [Serializable]
        internal sealed class EventTargetSubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public Subject<Tuple<string, string>> eventTarget;
            [DebuggerNonUserCode]
            internal EventTargetSubscriber(Subject<Tuple<string, string>> eventTarget) => this.eventTarget = eventTarget;
            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Detaches a handler from eventTarget.Changed, matching by delegate equality.
        /// </summary>
        [Serializable]
        internal sealed class EventTargetUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public Subject<Tuple<string, string>> eventTarget;
            [DebuggerNonUserCode]
            internal EventTargetUnsubscriber(Subject<Tuple<string, string>> eventTarget) => this.eventTarget = eventTarget;
            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same adapter as HandlerCallbackInvoker: it passes the sender and tuple to a curried
        /// callback in one InvokeFast call.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class HandlerCallbackInvoker2
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;
            internal void Invoke(object delegateArg0, Tuple<string, string> delegateArg1) => FSharpFunc<object, Tuple<string, string>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            public HandlerCallbackInvoker2(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) => this.callback = callback;
        }
        /// <summary>
        /// Creates a fresh delegate per call, like HandlerFactory, so removal needs the returned
        /// instance.
        /// </summary>
        [Serializable]
        internal sealed class HandlerFactory2 : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal HandlerFactory2() { }
            public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) => new FSharpHandler<Tuple<string, string>>(new HandlerCallbackInvoker2(callback).Invoke);
        }
        /// <summary>
        /// Handles a target-day change. Item2 becomes _dayCount, and then the current category is
        /// requested again. While isStopTargetdayChangeEvent is true, the event is ignored.
        /// </summary>
        [Serializable]
        internal sealed class TargetdayChangedHandler : FSharpFunc<Tuple<string, string>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;
            public override Unit Invoke(Tuple<string, string> tupledArg)
            {
                string category = tupledArg.Item1;
                string dc = tupledArg.Item2;
                if (!this.@this.isStopTargetdayChangeEvent)
                {
                    this.@this._dayCount = dc;
                    this.@this.request<string>(this.@this._category);
                    // The raised tuple carries the incoming category and the new day count.
                    this.@this._eventPicked.Trigger(new Tuple<string, string>(category, dc));
                    return null;
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// Attaches a handler to eventTarget.Changed for the target-day subject.
        /// </summary>
        [Serializable]
        internal sealed class EventTargetSubscriber2 : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public Subject<Tuple<string, string>> eventTarget;
            [DebuggerNonUserCode]
            internal EventTargetSubscriber2(Subject<Tuple<string, string>> eventTarget) => this.eventTarget = eventTarget;
            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Detaches a handler from eventTarget.Changed, matching by delegate equality.
        /// </summary>
        [Serializable]
        internal sealed class EventTargetUnsubscriber2 : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public Subject<Tuple<string, string>> eventTarget;
            [DebuggerNonUserCode]
            internal EventTargetUnsubscriber2(Subject<Tuple<string, string>> eventTarget) => this.eventTarget = eventTarget;
            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same curried-callback adapter as the other two invokers.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class HandlerCallbackInvoker3
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;
            internal void Invoke(object delegateArg0, Tuple<string, string> delegateArg1) => FSharpFunc<object, Tuple<string, string>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            public HandlerCallbackInvoker3(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) => this.callback = callback;
        }
        /// <summary>
        /// Wraps a callback in a new FSharpHandler on every call.
        /// </summary>
        [Serializable]
        internal sealed class HandlerFactory3 : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal HandlerFactory3() { }
            public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) => new FSharpHandler<Tuple<string, string>>(new HandlerCallbackInvoker3(callback).Invoke);
        }
        /// <summary>
        /// True when y differs from the captured User under F# generic equality. For user types
        /// that have it, this is structural rather than reference equality.
        /// </summary>
        [Serializable]
        internal sealed class UserNotEquals : FSharpFunc<User, bool>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public User User;
            [DebuggerNonUserCode]
            internal UserNotEquals(User user) => this.User = user;
            public override bool Invoke(User y) => !this.User.Equals((object)y, LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Evaluates func1 on the user and feeds the resulting bool to setCanUse, returning
        /// whatever setCanUse returns.
        /// </summary>
        [Serializable]
        internal sealed class UserCanUseSetter : FSharpFunc<User, Unit>
        {
            public FSharpFunc<bool, Unit> setCanUse;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<User, bool> func1;
            [DebuggerNonUserCode]
            internal UserCanUseSetter(FSharpFunc<bool, Unit> setCanUse, FSharpFunc<User, bool> func1)
            {
                this.setCanUse = setCanUse;
                this.func1 = func1;
            }
            public override Unit Invoke(User x) => this.setCanUse.Invoke(this.func1.Invoke(x));
        }
        /// <summary>
        /// Hands f to GlobalDef.beginInvokeOnMainThread and returns unit as soon as that call
        /// returns.
        /// </summary>
        [Serializable]
        internal sealed class MainThreadInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal MainThreadInvoker() { }
            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }
        /// <summary>
        /// True only when Item1 equals category and Item2 equals exchange, with Item3 ignored.
        /// Example: with category "c" and exchange "x", the tuple ("c","x","r") matches and
        /// ("c","y","r") does not.
        /// </summary>
        [Serializable]
        internal sealed class CategoryExchangeMatcher : FSharpFunc<Tuple<string, string, string>, bool>
        {
            public string category;
            public string exchange;
            [DebuggerNonUserCode]
            internal CategoryExchangeMatcher(string category, string exchange)
            {
                this.category = category;
                this.exchange = exchange;
            }
            public override bool Invoke(Tuple<string, string, string> tupledArg)
            {
                string item = tupledArg.Item1;
                string localCode = tupledArg.Item2;
                string cat2 = tupledArg.Item3;
                return string.Equals(this.category, item) && string.Equals(this.exchange, localCode);
            }
        }
        /// <summary>
        /// Pairs a string with itself, like StringToSelfPair.
        /// </summary>
        [Serializable]
        internal sealed class StringToSelfPairThird : FSharpFunc<string, Tuple<string, string>>
        {
            [DebuggerNonUserCode]
            internal StringToSelfPairThird() { }
            public override Tuple<string, string> Invoke(string n) => new Tuple<string, string>(n, n);
        }
        /// <summary>
        /// Projects Item2 of a three-string tuple, like SecondOfTriple.
        /// </summary>
        [Serializable]
        internal sealed class SecondOfTriple2 : FSharpFunc<Tuple<string, string, string>, string>
        {
            [DebuggerNonUserCode]
            internal SecondOfTriple2() { }
            public override string Invoke(Tuple<string, string, string> tupledArg)
            {
                string item = tupledArg.Item1;
                string localCode = tupledArg.Item2;
                string cat2 = tupledArg.Item3;
                return localCode;
            }
        }
        /// <summary>
        /// Compares only Item1 with Category, ordinal and case-sensitive. Item2 and Item3 are read
        /// but unused.
        /// </summary>
        [Serializable]
        internal sealed class CategoryMatcher : FSharpFunc<Tuple<string, string, string>, bool>
        {
            public string Category;
            [DebuggerNonUserCode]
            internal CategoryMatcher(string category) => this.Category = category;
            public override bool Invoke(Tuple<string, string, string> tupledArg)
            {
                string rankType = tupledArg.Item1;
                string localCode = tupledArg.Item2;
                string cat2 = tupledArg.Item3;
                return string.Equals(rankType, Category);
            }
        }
        /// <summary>
        /// Expands one (key, JObject) entry into key/value pairs through RankingUtil.key2ctmKV. It
        /// uses the view model's valueNamesUnit and the _category current at call time.
        /// </summary>
        [Serializable]
        internal sealed class KeyToCtmKeyValues : FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;
            [DebuggerNonUserCode]
            internal KeyToCtmKeyValues(RankingViewModelBase @this)
            {
                this.@this = @this;
            }
            public override IEnumerable<Tuple<string, string>> Invoke(Tuple<string, JObject> tupledArg)
            {
                string value = tupledArg.Item1;
                JObject jobj = tupledArg.Item2;
                return RankingUtil.key2ctmKV<string>(this.@this.valueNamesUnit, value, jobj, this.@this._category);
            }
        }
        [Serializable]
        internal sealed class JTokenConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingViewModelBase @this;
            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
        /// <summary>
        /// Ignores its argument and returns the current contents of the container's _canChangeSecT
        /// ref cell, so it reflects the latest value stored there.
        /// </summary>
        [Serializable]
        internal sealed class CanChangeSecTGetter : FSharpFunc<object, bool>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingContainerViewModel @this;
            public override bool Invoke(object _arg14) => this.@this._canChangeSecT.contents;
        }
        /// <summary>
        /// Dereferences the ref cell on each call, so the container can be stored in the cell after
        /// this object is built. It must be non-null by the time Invoke runs.
        /// </summary>
        [Serializable]
        internal sealed class SecTChangeInvoker : FSharpFunc<object, Unit>
        {
            public FSharpRef<RankingContainerViewModel> @this;
            public override Unit Invoke(object _arg15)
            {
                this.@this.contents.ChangeSecT();
                return null;
            }
        }
        /// <summary>
        /// On a user change, recomputes checkCanChangeSecT and stores it through setCanChangeSecT
        /// first, then fires _canChangeSecTE, so anything notified reads the new value.
        /// </summary>
        [Serializable]
        internal sealed class CanChangeSecTUpdater : FSharpFunc<User, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingContainerViewModel @this;
            public override Unit Invoke(User _arg16)
            {
                this.@this.setCanChangeSecT.Invoke(this.@this.checkCanChangeSecT());
                return this.@this._canChangeSecTE.Invoke((Unit)null);
            }
        }
        /// <summary>
        /// Schedules f through GlobalDef.beginInvokeOnMainThread, like MainThreadInvoker.
        /// </summary>
        [Serializable]
        internal sealed class MainThreadInvoker2 : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal MainThreadInvoker2() { }
            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }
        /// <summary>
        /// Calls the container's settingChanged, ignoring the unit argument.
        /// </summary>
        [Serializable]
        internal sealed class SettingChangedInvoker : FSharpFunc<Unit, Unit>
        {
            public RankingContainerViewModel @this;
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.settingChanged();
                return null;
            }
        }
        /// <summary>
        /// Tests a ranking view model against the container's selected foreign-setting SecT values
        /// via ContainsMatchingSecT.
        /// </summary>
        [Serializable]
        internal sealed class RankingVmMatcher : FSharpFunc<RankingViewModelBase, bool>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public RankingContainerViewModel @this;
            public override bool Invoke(RankingViewModelBase vm) => RankingFunctions.ContainsMatchingSecT(this.@this, vm);
        }
        /// <summary>
        /// Compares with == against ViewModel.SecurityType, which is read on each call.
        /// </summary>
        [Serializable]
        internal sealed class SecurityTypeMatcher : FSharpFunc<SecT, bool>
        {
            public RankingViewModelBase ViewModel;
            [DebuggerNonUserCode]
            internal SecurityTypeMatcher(RankingViewModelBase viewModel) => this.ViewModel = viewModel;
            public override bool Invoke(SecT secT) => secT == this.ViewModel.SecurityType;
        }
        /// <summary>
        /// Keeps only items whose Selected flag is true.
        /// </summary>
        [Serializable]
        internal sealed class SelectedItemFilter : FSharpFunc<ForeignSetting.ForeignSettingItem, bool>
        {
            [DebuggerNonUserCode]
            internal SelectedItemFilter() { }
            public override bool Invoke(ForeignSetting.ForeignSettingItem x) => x.Selected;
        }
    }
}
