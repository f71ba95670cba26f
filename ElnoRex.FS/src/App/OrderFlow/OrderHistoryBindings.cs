/*
 * Function objects for a tabbed order-history view model. They switch which child view model is
 * active by index, forward view messages, and attach handlers to an int Subject's Changed event.
 * SwitchTabHandler searches _vmList for the entry whose index equals _curIdx and deactivates it.
 * It then finds the entry for the requested index and activates it. Only after both lookups does
 * it store the new index in _curIdx and the activated view model in _currentVM. ShowOrderListPopup
 * sends a popup request through the view model's postVMsg function. The Changed helpers follow the
 * same subscribe, unsubscribe and wrap pattern used for collection events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using ElnoRex.FS;

namespace App.OrderFlow {
  internal static class OrderHistoryBindings {
    [Serializable]
    internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ElnoRex.FS.SimpleOrderHistoryTabVM sender;
      [DebuggerNonUserCode]
      internal PostViewMessageHandler(ElnoRex.FS.SimpleOrderHistoryTabVM sender) {
        this.sender = sender;
      }
      public override Unit Invoke(ViewMessage vMsg) {
        GlobalDef.postVMsg<ElnoRex.FS.SimpleOrderHistoryTabVM, ViewMessage>(sender, vMsg);
        return null;
      }
    }

    [Serializable]
    internal sealed class CurrentIndexMatch : FSharpFunc<Tuple<int, ViewModelBase>, bool> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ElnoRex.FS.SimpleOrderHistoryTabVM @this;
      internal CurrentIndexMatch(ElnoRex.FS.SimpleOrderHistoryTabVM @this) { this.@this = @this; }
      public override bool Invoke(Tuple<int, ViewModelBase> x) {
        return x.Item1 == this.@this._curIdx;
      }
    }

    [Serializable]
    internal sealed class IndexMatch : FSharpFunc<Tuple<int, ViewModelBase>, bool> {
      public int TargetIndex;
      [DebuggerNonUserCode]
      internal IndexMatch(int t) {
        this.TargetIndex = t;
      }
      public override bool Invoke(Tuple<int, ViewModelBase> x) {
        return x.Item1 == TargetIndex;
      }
    }

    [Serializable]
    internal sealed class SwitchTabHandler : FSharpFunc<int, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ElnoRex.FS.SimpleOrderHistoryTabVM @this;
      /// <summary>
      /// Holds index and view model pairs. Both the current index and any requested index must
      /// appear here, or the Find call throws.
      /// </summary>
      public IEnumerable<Tuple<int, ViewModelBase>> _vmList;
      public override Unit Invoke(int t) {
        // Requesting the tab that is already current does nothing, so no deactivate or activate
        // pair fires.
        if (this.@this._curIdx != t) {
          // With _curIdx 0 and t 2, the entry (0, vm) is deactivated, then (2, vm) is activated,
          // and _curIdx becomes 2.
          ViewModelBase a = SeqModule.Find<Tuple<int, ViewModelBase>>((FSharpFunc<Tuple<int, ViewModelBase>, bool>)(new CurrentIndexMatch(@this)), _vmList).Item2;
          a.OnDeactivate();
          // If no entry has index t, Find throws here after the old tab was already deactivated.
          // In that case _curIdx and _currentVM keep their old values.
          ViewModelBase b = SeqModule.Find<Tuple<int, ViewModelBase>>((FSharpFunc<Tuple<int, ViewModelBase>, bool>)(new IndexMatch(t)), _vmList).Item2;
          b.OnActivate();
          this.@this._curIdx = t;
          this.@this._currentVM.Value = b;
          return null;
        }
        return null;
      }
    }

    [Serializable]
    internal sealed class SubscribeChanged : FSharpFunc<FSharpHandler<int>, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Subject<int> eventTarget;
      [DebuggerNonUserCode]
      internal SubscribeChanged(Subject<int> eventTarget) {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(FSharpHandler<int> eventDelegate) {
        // As with the collection helpers, the handler passed to UnsubscribeChanged must be the
        // same instance that was subscribed.
        this.eventTarget.Changed += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class UnsubscribeChanged : FSharpFunc<FSharpHandler<int>, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Subject<int> eventTarget;
      [DebuggerNonUserCode]
      internal UnsubscribeChanged(Subject<int> eventTarget) {
        this.eventTarget = eventTarget;
      }
      public override Unit Invoke(FSharpHandler<int> eventDelegate) {
        this.eventTarget.Changed -= eventDelegate;
        return null;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ChangedCallbackInvoker {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<int, Unit>> callback;
      public ChangedCallbackInvoker(FSharpFunc<object, FSharpFunc<int, Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object delegateArg0, int delegateArg1) {
        FSharpFunc<object, int>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
      }
    }

    [Serializable]
    internal sealed class ChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<int, Unit>>, FSharpHandler<int>> {
      [DebuggerNonUserCode]
      internal ChangedHandlerFactory() {
      }
      public override FSharpHandler<int> Invoke(FSharpFunc<object, FSharpFunc<int, Unit>> callback) {
        return new FSharpHandler<int>((new ChangedCallbackInvoker(callback)).Invoke);
      }
    }

    [Serializable]
    internal sealed class ShowOrderListPopup : FSharpFunc<object, Unit> {
      public ElnoRex.FS.SimpleOrderHistoryTabVM This;
      [DebuggerNonUserCode]
      internal ShowOrderListPopup(ElnoRex.FS.SimpleOrderHistoryTabVM This) {
        this.This = This;
      }
      /// <summary>
      /// The argument is ignored. Every call creates a new SimpleOrderListViewModel and returns
      /// whatever postVMsg returns.
      /// </summary>
      public override Unit Invoke(object _arg1) {
        return this.This.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup((ViewModelBase)(new SimpleOrderListViewModel())));
      }
    }
  }
}
