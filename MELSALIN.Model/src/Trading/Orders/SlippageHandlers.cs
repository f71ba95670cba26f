/*
 * Adapts the slippage setting view model and a changed-event subject to F# function objects. One
 * handler posts view messages through GlobalDef.postVMsg. Two handlers call the view model's
 * _selectNo and _selectVal methods. Another writes an incoming decimal option into tSlippageSub
 * and clears _checkedNo. The subscribe, unsubscribe and factory classes link a curried F# callback
 * to the Changed event of a CommonUtil.Subject: the factory turns the callback into an
 * FSharpHandler, and the other two add that handler to the subject or remove it.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using MELSALIN.Common;
using MELSALIN.Model;

namespace Trading.Orders
{
  internal static class SlippageHandlers
  {
    [Serializable]
    internal sealed class SlippagePostMessageHandler : FSharpFunc<ViewMessage, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SlippageSettingVM sender;

      [DebuggerNonUserCode]
      internal SlippagePostMessageHandler(SlippageSettingVM sender)
      {
        this.sender = sender;
      }

      public override Unit Invoke(ViewMessage vMsg)
      {
        GlobalDef.postVMsg<SlippageSettingVM, ViewMessage>(this.sender, vMsg);
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class SlippageValueUpdater : FSharpFunc<FSharpOption<decimal>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SlippageSettingVM @this;

      public override Unit Invoke(FSharpOption<decimal> v)
      {
        // The cast to int truncates toward zero, so 2.7 stores Some 2 and -1.5 stores Some -1, and
        // a value outside the int range throws OverflowException.
        this.@this.tSlippageSub.Value = FSharpOption<int>.Some((int) v.Value);
        // Each update through this handler also sets _checkedNo to false, after tSlippageSub
        // already holds the new value.
        this.@this._checkedNo.Value = false;
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class SubscribeChangedHandler : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CommonUtil.Subject<FSharpOption<decimal>> eventTarget;

      [DebuggerNonUserCode]
      internal SubscribeChangedHandler(CommonUtil.Subject<FSharpOption<decimal>> eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
      {
        this.eventTarget.Changed += eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class UnsubscribeChangedHandler : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CommonUtil.Subject<FSharpOption<decimal>> eventTarget;

      [DebuggerNonUserCode]
      internal UnsubscribeChangedHandler(CommonUtil.Subject<FSharpOption<decimal>> eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
      {
        // Removal matches by delegate equality, so the caller must pass the same handler instance
        // that was added. A handler built again from the same callback by the factory holds a
        // different adapter and is not removed.
        this.eventTarget.Changed -= eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal sealed class CallbackHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback;

      public CallbackHandlerAdapter(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object delegateArg0, FSharpOption<decimal> delegateArg1)
      {
        // InvokeFast applies the curried callback to both arguments in one call, which avoids
        // building an intermediate partial function when the callback supports direct two-argument
        // application.
        FSharpFunc<object, FSharpOption<decimal>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
      }
    }

    [Serializable]
    internal sealed class CallbackToHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>>, FSharpHandler<FSharpOption<decimal>>>
    {
      [DebuggerNonUserCode]
      internal CallbackToHandlerFactory()
      {
      }

      public override FSharpHandler<FSharpOption<decimal>> Invoke(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
      {
        // Every call makes a new adapter, so two handlers made from one callback are distinct
        // delegates.
        return new FSharpHandler<FSharpOption<decimal>>(new CallbackHandlerAdapter(callback).Invoke);
      }
    }

    [Serializable]
    internal sealed class SelectNoHandler : FSharpFunc<object, Unit>
    {
      public SlippageSettingVM @this;

      internal SelectNoHandler(SlippageSettingVM @this)
      {
          this.@this = @this;
      }

      public override Unit Invoke(object _arg1)
      {
        // The event argument is ignored, and the handler only triggers the view model's selection
        // method.
        this.@this._selectNo();
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class SelectValHandler : FSharpFunc<object, Unit>
    {
      public SlippageSettingVM @this;

      internal SelectValHandler(SlippageSettingVM @this)
      {
          this.@this = @this;
      }

      public override Unit Invoke(object _arg2)
      {
        this.@this._selectVal();
        return (Unit) null;
      }
    }
  }
}
