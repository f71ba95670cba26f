/*
 * Holds the F# function objects that the view container view models use as closures. Three
 * predicates test a VMInfo's key against a captured string with ordinal comparison. Other closures
 * react to a user change, queue work on the main thread, dispose contained view models, and add or
 * remove OnVMChanged handlers. The handler factories wrap a curried F# callback taking a sender
 * and a view model into an FSharpHandler delegate, and the header updaters recompute header
 * visibility from a view model and announce it. Each captured value is stored in a public field at
 * construction and read only when Invoke runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace Trading.Orders
{
  internal static class ContainerClosures
  {
    /// <summary>
    /// Predicate for finding the entry whose key equals the captured curKey. Ordinal comparison
    /// does not fold case or culture, so "A" and "a" differ, and two null keys count as equal.
    /// </summary>
    [Serializable]
    internal sealed class MatchesCurrentKey : FSharpFunc<VMInfo, bool>
    {
      public string curKey;

      [DebuggerNonUserCode]
      internal MatchesCurrentKey(string curKey)
      {
        this.curKey = curKey;
      }

      public override bool Invoke(VMInfo x)
      {
        return string.Equals(this.curKey, x.key, StringComparison.Ordinal);
      }
    }

    /// <summary>
    /// Captures the container and key at construction. When the given user equals User.OpenUser it
    /// raises _vmWillSelect with that key; for any other user it does nothing.
    /// </summary>
    [Serializable]
    internal sealed class UserSelectionHandler : FSharpFunc<User, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewContainerVM @this;

      public string curKey;

      internal UserSelectionHandler(ViewContainerVM @this, string curKey)
      {
        this.@this = @this;
        this.curKey = curKey;
      }

      public override Unit Invoke(User user)
      {
        User a = User.OpenUser;
        // Both branches return null, which is the F# unit value; only the OpenUser case has a side
        // effect.
        if (user.Equals(a, LanguagePrimitives.GenericEqualityComparer))
        {
          FSharpEvent<string> vmWillSelect = @this._vmWillSelect;
          vmWillSelect.Trigger(this.curKey);
          return null;
        }
        return null;
      }
    }

    [Serializable]
    internal sealed class MainThreadInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
      [DebuggerNonUserCode]
      internal MainThreadInvoker()
      {
      }

      /// <summary>
      /// Hands f to GlobalDef.beginInvokeOnMainThread and returns unit as soon as that call
      /// returns.
      /// </summary>
      public override Unit Invoke(FSharpFunc<Unit, Unit> f)
      {
        GlobalDef.beginInvokeOnMainThread(f);
        return null;
      }
    }

    [Serializable]
    internal sealed class DisposeViewModel : FSharpFunc<KeyValuePair<int, ViewModelBase>, Unit>
    {
      [DebuggerNonUserCode]
      internal DisposeViewModel()
      {
      }

      /// <summary>
      /// The int key is ignored. Only values that implement IDisposable are disposed; other view
      /// models are skipped without error, and a null Value fails the as test and is skipped too.
      /// </summary>
      public override Unit Invoke(KeyValuePair<int, ViewModelBase> kv)
      {
        ViewModelBase value = kv.Value;
        IDisposable disposable = value as IDisposable;
        if (disposable != null)
        {
          IDisposable target = disposable;
          target.Dispose();
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Invoke throws an Exception carrying the message as soon as the first argument arrives. The
    /// two int arguments its type promises are therefore never requested, and nothing is returned.
    /// </summary>
    [Serializable]
    internal sealed class ThrowErrorFunc : FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, Unit>>>
    {
      [DebuggerNonUserCode]
      internal ThrowErrorFunc()
      {
      }

      public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(string message)
      {
        throw new Exception(message);
      }
    }

    /// <summary>
    /// MatchesKey and MatchesVmKey apply the same ordinal test as MatchesCurrentKey, each against
    /// its own captured key.
    /// </summary>
    [Serializable]
    internal sealed class MatchesKey : FSharpFunc<VMInfo, bool>
    {
      public string key;

      [DebuggerNonUserCode]
      internal MatchesKey(string key)
      {
        this.key = key;
      }

      public override bool Invoke(VMInfo vm)
      {
        return string.Equals(this.key, vm.key, StringComparison.Ordinal);
      }
    }

    /// <summary>
    /// Forwards each call to Wrapped unchanged; it only adds a layer of indirection used by
    /// CurriedStringFunc.
    /// </summary>
    [Serializable]
    internal sealed class DelegatingStringFunc : FSharpFunc<int, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, string> Wrapped;

      [DebuggerNonUserCode]
      internal DelegatingStringFunc(FSharpFunc<int, string> wrapped)
      {
        this.Wrapped = wrapped;
      }

      public override string Invoke(int value)
      {
        return this.Wrapped.Invoke(value);
      }
    }

    /// <summary>
    /// Applying it to a and then b yields Producer.Invoke(a).Invoke(b). The first call runs
    /// Producer at once, and the second argument is forwarded through a DelegatingStringFunc
    /// wrapper.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFunc : FSharpFunc<int, FSharpFunc<int, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<int, string>> Producer;

      [DebuggerNonUserCode]
      internal CurriedStringFunc(FSharpFunc<int, FSharpFunc<int, string>> producer)
      {
        this.Producer = producer;
      }

      public override FSharpFunc<int, string> Invoke(int value)
      {
        FSharpFunc<int, string> inner = this.Producer.Invoke(value);
        return new ContainerClosures.DelegatingStringFunc(inner);
      }
    }

    [Serializable]
    internal sealed class MatchesVmKey : FSharpFunc<VMInfo, bool>
    {
      public string key;

      [DebuggerNonUserCode]
      internal MatchesVmKey(string key)
      {
        this.key = key;
      }

      public override bool Invoke(VMInfo vm)
      {
        return string.Equals(this.key, vm.key, StringComparison.Ordinal);
      }
    }

    [Serializable]
    internal sealed class SubscribeVmChanged : FSharpFunc<FSharpHandler<ViewModelBase>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewContainerVM eventTarget;

      [DebuggerNonUserCode]
      internal SubscribeVmChanged(ViewContainerVM eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      /// <summary>
      /// Adds the delegate to OnVMChanged. The matching UnsubscribeVmChanged must be given this
      /// same delegate instance, because a delegate made by a separate factory call wraps a
      /// different bridge object and compares unequal, so removing it would leave the handler
      /// attached.
      /// </summary>
      public override Unit Invoke(FSharpHandler<ViewModelBase> eventDelegate)
      {
        this.eventTarget.OnVMChanged += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class UnsubscribeVmChanged : FSharpFunc<FSharpHandler<ViewModelBase>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewContainerVM eventTarget;

      [DebuggerNonUserCode]
      internal UnsubscribeVmChanged(ViewContainerVM eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(FSharpHandler<ViewModelBase> eventDelegate)
      {
        this.eventTarget.OnVMChanged -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried callback to the two-argument shape an FSharpHandler needs. One instance is
    /// made per factory call, and it keeps the callback alive for as long as the delegate is
    /// referenced.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    internal sealed class ViewModelCallbackBridge
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback;

      public ViewModelCallbackBridge(FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object delegateArg0, ViewModelBase delegateArg1)
      {
        // InvokeFast applies both arguments in one step when the callback is an optimized
        // two-argument closure, and otherwise calls Invoke twice.
        FSharpFunc<object, ViewModelBase>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
      }
    }

    [Serializable]
    internal sealed class ViewModelHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>>, FSharpHandler<ViewModelBase>>
    {
      [DebuggerNonUserCode]
      internal ViewModelHandlerFactory()
      {
      }

      public override FSharpHandler<ViewModelBase> Invoke(FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback)
      {
        ContainerClosures.ViewModelCallbackBridge bridge = new ContainerClosures.ViewModelCallbackBridge(callback);
        return new FSharpHandler<ViewModelBase>(bridge.Invoke);
      }
    }

    [Serializable]
    internal sealed class HeaderVisibilityUpdater : FSharpFunc<ViewModelBase, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewContainerWithHeaderVM @this;

      public FSharpFunc<bool, Unit> _setHeaderVisiblity;

      internal HeaderVisibilityUpdater(ViewContainerWithHeaderVM @this, FSharpFunc<bool, Unit> _setHeaderVisiblity)
      {
        this.@this = @this;
        this._setHeaderVisiblity = _setHeaderVisiblity;
      }


      /// <summary>
      /// Passes available(vm) to the setter, then raises _headerVisiblityChanged with the value in
      /// the _headerVisiblity cell as read after that call. Swapping the two lines would announce
      /// the value read before the setter ran.
      /// </summary>
      public override Unit Invoke(ViewModelBase vm)
      {
        this._setHeaderVisiblity.Invoke(@this.available<ViewModelBase>(vm));
        @this._headerVisiblityChanged.Trigger(@this._headerVisiblity.contents);
        return null;
      }
    }

    /// <summary>
    /// Adds handlers the same way as SubscribeVmChanged; removal through
    /// UnsubscribeVmChangedHandler also needs the very delegate added here.
    /// </summary>
    [Serializable]
    internal sealed class SubscribeVmChangedHandler : FSharpFunc<FSharpHandler<ViewModelBase>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewContainerVM eventTarget;

      [DebuggerNonUserCode]
      internal SubscribeVmChangedHandler(ViewContainerVM eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(FSharpHandler<ViewModelBase> eventDelegate)
      {
        this.eventTarget.OnVMChanged += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class UnsubscribeVmChangedHandler : FSharpFunc<FSharpHandler<ViewModelBase>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewContainerVM eventTarget;

      [DebuggerNonUserCode]
      internal UnsubscribeVmChangedHandler(ViewContainerVM eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(FSharpHandler<ViewModelBase> eventDelegate)
      {
        this.eventTarget.OnVMChanged -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Same adaptation as ViewModelCallbackBridge; delegates from ViewModelHandlerRelayFactory wrap
    /// this type instead.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    internal sealed class ViewModelCallbackRelay
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback;

      public ViewModelCallbackRelay(FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object delegateArg0, ViewModelBase delegateArg1)
      {
        FSharpFunc<object, ViewModelBase>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
      }
    }

    [Serializable]
    internal sealed class ViewModelHandlerRelayFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>>, FSharpHandler<ViewModelBase>>
    {
      [DebuggerNonUserCode]
      internal ViewModelHandlerRelayFactory()
      {
      }

      public override FSharpHandler<ViewModelBase> Invoke(FSharpFunc<object, FSharpFunc<ViewModelBase, Unit>> callback)
      {
        ContainerClosures.ViewModelCallbackRelay relay = new ContainerClosures.ViewModelCallbackRelay(callback);
        return new FSharpHandler<ViewModelBase>(relay.Invoke);
      }
    }

    /// <summary>
    /// Same steps as HeaderVisibilityUpdater but for ViewContainerWithHeaderKVVM: set from
    /// available(vm), then raise _headerVisiblityChanged with the cell's current contents.
    /// </summary>
    [Serializable]
    internal sealed class KvHeaderVisibilityUpdater : FSharpFunc<ViewModelBase, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewContainerWithHeaderKVVM @this;

      public FSharpFunc<bool, Unit> _setHeaderVisiblity;

      internal KvHeaderVisibilityUpdater(ViewContainerWithHeaderKVVM @this, FSharpFunc<bool, Unit> _setHeaderVisiblity)
      {
        this.@this = @this;
        this._setHeaderVisiblity = _setHeaderVisiblity;
      }


      public override Unit Invoke(ViewModelBase vm)
      {
        this._setHeaderVisiblity.Invoke(@this.available<ViewModelBase>(vm));
        @this._headerVisiblityChanged.Trigger(@this._headerVisiblity.contents);
        return null;
      }
    }
  }
}
