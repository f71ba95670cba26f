/*
 * Function objects that tie position-list view models to change events and commands. A cell
 * re-raises its own "KV" change. The list view model rebuilds its pair list from scratch whenever
 * its source collection changes. PairListRefresher drives that rebuild: KvoToCellConverter turns
 * each KVOwner into a cell, and PairListAdder appends each resulting pair. The subscriber,
 * unsubscriber and handler factory let curried F# callbacks be attached to and detached from an
 * ObservableCollection<KVOwner>. Each Invoke that returns Unit does so by returning null.
 */
using ElnoRex.FS;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MELSALIN.Model;

namespace App.OrderFlow
{
    internal static partial class ClosureHelpers
    {
        /// <summary>
        /// Forwards only a "KV" property change to the cell held in the shared reference; any other
        /// property name is ignored.
        /// </summary>
        [Serializable]
        internal sealed class KvChangeNotifier : FSharpFunc<PropertyChangedEventArgs, Unit>
        {
            /// <summary>
            /// Shared reference to the target cell, read on every event; CheckThis throws
            /// InvalidOperationException if the reference is still unset when an event arrives.
            /// </summary>
            public FSharpRef<SimplePositionListCellVM> @this;

            public override Unit Invoke(PropertyChangedEventArgs e)
            {
                string propertyName = e.PropertyName;
                // string.Equals here is ordinal and case-sensitive, so a change reported as "kv"
                // is not forwarded.
                if (string.Equals(propertyName, "KV"))
                {
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<SimplePositionListCellVM>(this.@this.contents).RaisePropertyChanged("KV");
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Command body that ignores its parameter and calls toSellOrder on the cell captured at
        /// construction.
        /// </summary>
        [Serializable]
        internal sealed class ToSellOrderAction : FSharpFunc<Object, Unit>
        {
            public SimplePositionListCellVM This;

            [DebuggerNonUserCode]
            internal ToSellOrderAction(SimplePositionListCellVM This)
            {
                this.This = This;
            }

            public override Unit Invoke(Object parameter)
            {
                This.toSellOrder();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class PairListAdder : FSharpFunc<ModelCommonUtil.PairCellVM<SimplePositionListCellVM>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimplePositionListViewModel @this;
            internal PairListAdder(SimplePositionListViewModel @this) { this.@this = @this; }

            /// <summary>
            /// Appends one pair to the view model's _pairList. PairListRefresher calls it once per
            /// element, so the list keeps the order of the pair sequence.
            /// </summary>
            public override Unit Invoke(ModelCommonUtil.PairCellVM<SimplePositionListCellVM> x)
            {
                ((System.Collections.ObjectModel.Collection<ModelCommonUtil.PairCellVM<SimplePositionListCellVM>>)this.@this._pairList).Add(x);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class KvoToCellConverter : FSharpFunc<KVOwner, SimplePositionListCellVM>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimplePositionListViewModel @this;
            internal KvoToCellConverter(SimplePositionListViewModel @this) { this.@this = @this; }

            /// <summary>
            /// Delegates to the view model's kvoToCellVM, so each KVOwner becomes exactly one cell.
            /// </summary>
            public override SimplePositionListCellVM Invoke(KVOwner kvo)
            {
                return this.@this.kvoToCellVM(kvo);
            }
        }

        /// <summary>
        /// Collection-change handler that ignores what changed and rebuilds the whole pair list
        /// from ResultList.
        /// </summary>
        [Serializable]
        internal sealed class PairListRefresher : FSharpFunc<NotifyCollectionChangedEventArgs, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimplePositionListViewModel @this;
            /// <summary>
            /// The same view model reached through a reference cell; only ResultList is read
            /// through it, and CheckThis throws if the reference is still unset.
            /// </summary>
            public FSharpRef<SimplePositionListViewModel> selfRef;

            public override Unit Invoke(NotifyCollectionChangedEventArgs args)
            {
                ((System.Collections.ObjectModel.Collection<ModelCommonUtil.PairCellVM<SimplePositionListCellVM>>)this.@this._pairList).Clear();
                IEnumerable<KVOwner> resultList = ((ListKVVM)LanguagePrimitives.IntrinsicFunctions.CheckThis<SimplePositionListViewModel>(selfRef.contents)).ResultList;
                FSharpFunc<KVOwner, SimplePositionListCellVM> conv = new KvoToCellConverter(this.@this);
                // toPairList turns ResultList, through the converter, into a sequence of
                // PairCellVM items; SeqModule.Iterate walks that sequence and adds each pair in
                // turn.
                SeqModule.Iterate<ModelCommonUtil.PairCellVM<SimplePositionListCellVM>>(new PairListAdder(this.@this), ModelCommonUtil.toPairList<KVOwner, SimplePositionListCellVM>(resultList, conv));
                return null;
            }
        }

        /// <summary>
        /// Attaches the given handler to the captured collection's CollectionChanged event; it can
        /// be called again to add more handlers.
        /// </summary>
        [Serializable]
        internal sealed class CollectionChangedSubscriber : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public System.Collections.ObjectModel.ObservableCollection<KVOwner> eventTarget;

            [DebuggerNonUserCode]
            internal CollectionChangedSubscriber(System.Collections.ObjectModel.ObservableCollection<KVOwner> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate)
            {
                eventTarget.CollectionChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removal only works for a delegate equal to one added earlier. A delegate built again by
        /// CollectionChangedHandlerFactory wraps a new object and will not match, so keep the
        /// instance that was subscribed.
        /// </summary>
        [Serializable]
        internal sealed class CollectionChangedUnsubscriber : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public System.Collections.ObjectModel.ObservableCollection<KVOwner> eventTarget;

            [DebuggerNonUserCode]
            internal CollectionChangedUnsubscriber(System.Collections.ObjectModel.ObservableCollection<KVOwner> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate)
            {
                eventTarget.CollectionChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback (sender first, then event args) to the two-argument shape
        /// of NotifyCollectionChangedEventHandler.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CollectionChangedHandlerWrapper
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback;

            public CollectionChangedHandlerWrapper(FSharpFunc<Object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(Object delegateArg0, NotifyCollectionChangedEventArgs delegateArg1)
            {
                // InvokeFast applies both arguments in one call rather than first building the
                // partly applied function.
                FSharpFunc<Object, NotifyCollectionChangedEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class CollectionChangedHandlerFactory : FSharpFunc<FSharpFunc<Object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>>, NotifyCollectionChangedEventHandler>
        {
            [DebuggerNonUserCode]
            internal CollectionChangedHandlerFactory()
            {
            }

            /// <summary>
            /// Every call creates a new wrapper, so two handlers made from the same callback are
            /// different delegates.
            /// </summary>
            public override NotifyCollectionChangedEventHandler Invoke(FSharpFunc<Object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback)
            {
                return new NotifyCollectionChangedEventHandler(new CollectionChangedHandlerWrapper(callback).Invoke);
            }
        }

        [Serializable]
        internal sealed class ShowOrderListPopupAction : FSharpFunc<Object, Unit>
        {
            public SimplePositionListViewModel This;

            [DebuggerNonUserCode]
            internal ShowOrderListPopupAction(SimplePositionListViewModel This)
            {
                this.This = This;
            }

            /// <summary>
            /// Ignores the parameter and posts a message to show a new SimpleOrderListViewModel as
            /// a popup; whatever postVMsg returns is passed back unchanged.
            /// </summary>
            public override Unit Invoke(Object parameter)
            {
                return This.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new SimpleOrderListViewModel()));
            }
        }
    }
}
