/*
 * Function objects that rebuild a view model's pair list whenever an observable collection
 * changes, plus helpers that attach and detach a handler on that collection. ReloadPairList clears
 * _pairList. It then converts the ResultList of the view model held in this0 into pair cells, with
 * each key mapped to itself, and appends them one by one through AddPairCell.
 * CollectionChangedHandlerFactory wraps a curried sender-then-args function in a
 * NotifyCollectionChangedEventHandler. That handler is the value SubscribeCollectionChanged
 * attaches and UnsubscribeCollectionChanged detaches.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;
using static MELSALIN.Model.ModelCommonUtil;
using ElnoRex.FS;

namespace App.OrderFlow {
  internal static class AccountPLBindings {
    [Serializable]
    internal sealed class AddPairCell : FSharpFunc<PairCellVM<KVOwner>, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ElnoRex.FS.SimpleAccountPLDetailVM @this;
      internal AddPairCell(ElnoRex.FS.SimpleAccountPLDetailVM @this) { this.@this = @this; }
      public override Unit Invoke(PairCellVM<KVOwner> x) {
        this.@this._pairList.Add((x));
        return null;
      }
    }

    [Serializable]
    internal sealed class IdentityKVOwner : FSharpFunc<KVOwner, KVOwner> {
      [DebuggerNonUserCode]
      internal IdentityKVOwner() {
      }
      public override KVOwner Invoke(KVOwner x) {
        return x;
      }
    }

    [Serializable]
    internal sealed class ReloadPairList : FSharpFunc<NotifyCollectionChangedEventArgs, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ElnoRex.FS.SimpleAccountPLDetailVM @this;
      public FSharpRef<ElnoRex.FS.SimpleAccountPLDetailVM> this0;
      public override Unit Invoke(NotifyCollectionChangedEventArgs _arg1) {
        // Clearing first keeps the list from holding cells from the previous result alongside the
        // new ones.
        this.@this._pairList.Clear();
        // CheckThis fails if this0.contents is still unset. The cast requires that view model to
        // be a ListKVVM.
        SeqModule.Iterate<PairCellVM<KVOwner>>((new AddPairCell(this.@this)), ModelCommonUtil.toPairList<KVOwner, KVOwner>(((ListKVVM)LanguagePrimitives.IntrinsicFunctions.CheckThis<ElnoRex.FS.SimpleAccountPLDetailVM>(this0.contents)).ResultList, (new IdentityKVOwner())));
        return null;
      }
    }

    [Serializable]
    internal sealed class SubscribeCollectionChanged : FSharpFunc<NotifyCollectionChangedEventHandler, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObservableCollection<KVOwner> eventTarget;
      [DebuggerNonUserCode]
      internal SubscribeCollectionChanged(ObservableCollection<KVOwner> eventTarget) {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate) {
        this.eventTarget.CollectionChanged += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class UnsubscribeCollectionChanged : FSharpFunc<NotifyCollectionChangedEventHandler, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObservableCollection<KVOwner> eventTarget;
      [DebuggerNonUserCode]
      internal UnsubscribeCollectionChanged(ObservableCollection<KVOwner> eventTarget) {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate) {
        this.eventTarget.CollectionChanged -= eventDelegate;
        return null;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class CollectionChangedCallbackInvoker {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback;
      public CollectionChangedCallbackInvoker(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object delegateArg0, NotifyCollectionChangedEventArgs delegateArg1) {
        FSharpFunc<object, NotifyCollectionChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
      }
    }

    [Serializable]
    internal sealed class CollectionChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>>, NotifyCollectionChangedEventHandler> {
      [DebuggerNonUserCode]
      internal CollectionChangedHandlerFactory() {
      }
      public override NotifyCollectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback) {
        return new NotifyCollectionChangedEventHandler((new CollectionChangedCallbackInvoker(callback)).Invoke);
      }
    }
  }
}
