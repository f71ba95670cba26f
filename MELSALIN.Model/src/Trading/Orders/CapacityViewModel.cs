/*
 * Function objects that connect a capacity view model, and one asset view model, to events, JSON
 * tokens and view messages. A commodity change clears the shortage flag and issues a new request,
 * and a user change to anything but an AccUser empties the items. The web-view requests post a
 * show-web-view message built from a CapaMoveTo value through the view model's postVMsg.
 * CapacityRowMapper turns each CapacityVMParamDetail into a (shortage, row) pair by copying a
 * keyed result list from the view model's contents through KVOwnerSequence. The selectors then
 * split those pairs by their shortage flag. Every Invoke returning Unit returns null, which is how
 * F# represents unit.
 */
namespace Trading.Orders
{
  /// <summary>
  /// Holds the JSON hook for AssetViewModel, kept apart from the capacity handlers below.
  /// </summary>
  internal static class AssetJsonHandlers
  {
    [global::System.Serializable]
    internal sealed class AssetJsonConverter : global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit>
    {
      public global::MELSALIN.Model.AssetViewModel @this;

      /// <summary>
      /// Hands the token unchanged to the view model's convF, so all parsing and state updates
      /// happen there; the field must be set before the first call.
      /// </summary>
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Newtonsoft.Json.Linq.JToken jt)
      {
        global::MELSALIN.Model.AssetViewModel @this = this.@this;
        global::Newtonsoft.Json.Linq.JToken jtHistoryGet = jt;
        @this.convF(jtHistoryGet);
        return null;
      }
    }
  }

  /// <summary>
  /// Handlers owned by CapacityViewModel; most keep a reference to that view model in a public
  /// field and read or mutate its state when invoked.
  /// </summary>
  internal static class CapacityHandlers
  {
    [global::System.Serializable]
    internal sealed class CapacityMessagePoster : global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.ViewMessage, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.CapacityViewModel sender;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal CapacityMessagePoster(global::MELSALIN.Model.CapacityViewModel sender)
      {
        this.sender = sender;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::MELSALIN.Model.ViewMessage vMsg)
      {
        global::MELSALIN.Model.CapacityViewModel sender = this.sender;
        global::MELSALIN.Model.ViewMessage vMsg2 = vMsg;
        // The explicit type arguments tie the message to this view model type when it is routed by
        // GlobalDef.postVMsg.
        global::MELSALIN.Model.GlobalDef.postVMsg<global::MELSALIN.Model.CapacityViewModel, global::MELSALIN.Model.ViewMessage>(sender, vMsg2);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CommodityChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BaseDef.Commodity, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.CapacityViewModel @this;

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::MELSALIN.Model.BaseDef.Commodity v)
      {
        // Visibility is recomputed first, so it reflects the new commodity before any data
        // arrives.
        this.@this.setOpenAcVis();
        // The shortage flag from the previous commodity is cleared before requesting, so it cannot
        // stay shown while new data is loading.
        this.@this._shortageSub.Value = false;
        this.@this.request();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class AddChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity>, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Common.CommonUtil.Subject<global::MELSALIN.Model.BaseDef.Commodity> eventTarget;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal AddChangedHandler(global::MELSALIN.Common.CommonUtil.Subject<global::MELSALIN.Model.BaseDef.Commodity> eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity> eventDelegate)
      {
        global::MELSALIN.Common.CommonUtil.Subject<global::MELSALIN.Model.BaseDef.Commodity> eventTarget = this.eventTarget;
        global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity> eventDelegate2 = eventDelegate;
        // Multicast subscribe: adding the same delegate twice means it runs twice per change.
        eventTarget.Changed += eventDelegate2;
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class RemoveChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity>, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Common.CommonUtil.Subject<global::MELSALIN.Model.BaseDef.Commodity> eventTarget;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RemoveChangedHandler(global::MELSALIN.Common.CommonUtil.Subject<global::MELSALIN.Model.BaseDef.Commodity> eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity> eventDelegate)
      {
        global::MELSALIN.Common.CommonUtil.Subject<global::MELSALIN.Model.BaseDef.Commodity> eventTarget = this.eventTarget;
        global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity> eventDelegate2 = eventDelegate;
        eventTarget.Changed -= eventDelegate2;
        return null;
      }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class CommodityCallbackInvoker
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BaseDef.Commodity, global::Microsoft.FSharp.Core.Unit>> callback;

      public CommodityCallbackInvoker(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BaseDef.Commodity, global::Microsoft.FSharp.Core.Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object delegateArg0, global::MELSALIN.Model.BaseDef.Commodity delegateArg1)
      {
        // InvokeFast applies both arguments in one call instead of building the intermediate
        // partial function for the sender.
        global::Microsoft.FSharp.Core.FSharpFunc<object, global::MELSALIN.Model.BaseDef.Commodity>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, delegateArg0, delegateArg1);
      }
    }

    [global::System.Serializable]
    internal sealed class CommodityHandlerFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BaseDef.Commodity, global::Microsoft.FSharp.Core.Unit>>, global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal CommodityHandlerFactory()
      {
      }

      public override global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity> Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BaseDef.Commodity, global::Microsoft.FSharp.Core.Unit>> callback)
      {
        // Each call wraps the callback in a new invoker, so two calls with the same callback yield
        // distinct delegates; remove with the exact instance that was added.
        return new global::Microsoft.FSharp.Control.FSharpHandler<global::MELSALIN.Model.BaseDef.Commodity>(new global::Trading.Orders.CapacityHandlers.CommodityCallbackInvoker(callback).Invoke);
      }
    }

    [global::System.Serializable]
    internal sealed class UserChangedHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.User, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.CapacityViewModel @this;

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::MELSALIN.Model.User user)
      {
        if (!(user is global::MELSALIN.Model.User.AccUser))
        {
          this.@this.clearItems();
          this.@this._shortageSub.Value = false;
          return null;
        }
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class MainThreadInvoker : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal MainThreadInvoker()
      {
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> f)
      {
        global::MELSALIN.Model.GlobalDef.beginInvokeOnMainThread(f);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class DepositWebViewRequest : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
    {
      public global::MELSALIN.Model.CapacityViewModel @this;

      internal DepositWebViewRequest(global::MELSALIN.Model.CapacityViewModel @this)
      {
          this.@this = @this;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        global::MELSALIN.Common.CommonUtil.CapaMoveTo mv = global::MELSALIN.Common.CommonUtil.CapaMoveTo.Nyukin;
        // The result of postVMsg is returned directly as this command's Unit result.
        return this.@this.postVMsg.Invoke(global::MELSALIN.Model.WebViewMgr.toShowWebViewMsg(mv));
      }
    }

    [global::System.Serializable]
    internal sealed class WithdrawalWebViewRequest : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
    {
      public global::MELSALIN.Model.CapacityViewModel @this;

      internal WithdrawalWebViewRequest(global::MELSALIN.Model.CapacityViewModel @this)
      {
          this.@this = @this;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        global::MELSALIN.Common.CommonUtil.CapaMoveTo mv = global::MELSALIN.Common.CommonUtil.CapaMoveTo.Syukkin;
        return this.@this.postVMsg.Invoke(global::MELSALIN.Model.WebViewMgr.toShowWebViewMsg(mv));
      }
    }

    [global::System.Serializable]
    internal sealed class TransferWebViewRequest : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
    {
      public global::MELSALIN.Model.CapacityViewModel @this;

      internal TransferWebViewRequest(global::MELSALIN.Model.CapacityViewModel @this)
      {
          this.@this = @this;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        global::MELSALIN.Common.CommonUtil.CapaMoveTo mv = global::MELSALIN.Common.CommonUtil.CapaMoveTo.Furikae;
        return this.@this.postVMsg.Invoke(global::MELSALIN.Model.WebViewMgr.toShowWebViewMsg(mv));
      }
    }

    [global::System.Serializable]
    internal sealed class PrepaidWebViewRequest : global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.Unit>
    {
      public global::MELSALIN.Model.CapacityViewModel @this;

      internal PrepaidWebViewRequest(global::MELSALIN.Model.CapacityViewModel @this)
      {
          this.@this = @this;
      }

      public override global::Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        global::MELSALIN.Common.CommonUtil.CapaMoveTo mv = global::MELSALIN.Common.CommonUtil.CapaMoveTo.SakimonoSyokokin;
        return this.@this.postVMsg.Invoke(global::MELSALIN.Model.WebViewMgr.toShowWebViewMsg(mv));
      }
    }

    [global::System.Serializable]
    internal sealed class CommodityMatchPredicate : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Common.CommonUtil.CapacityVMParamDetail>>, bool>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.CapacityViewModel @this;

      public override bool Invoke(global::System.Tuple<int, global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Common.CommonUtil.CapacityVMParamDetail>> tupledArg)
      {
        // The commodity value is compared through its integer form: a commodity whose underlying
        // value is 2 matches only the tuple whose first item is 2.
        return tupledArg.Item1 == (int)@this._commodity.Value;
      }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class KVOwnerSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::MELSALIN.Model.KVOwner>
    {
      /// <summary>
      /// Source collection; it is read by index on each step, so changing it during enumeration
      /// changes what is yielded.
      /// </summary>
      public global::System.Collections.ObjectModel.ObservableCollection<global::MELSALIN.Model.KVOwner> items;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Collections.Generic.IEnumerator<int> @enum;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int State;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.KVOwner current;

      public KVOwnerSequence(global::System.Collections.ObjectModel.ObservableCollection<global::MELSALIN.Model.KVOwner> items, global::System.Collections.Generic.IEnumerator<int> @enum, int state, global::MELSALIN.Model.KVOwner current)
      {
        this.items = items;
        this.@enum = @enum;
        this.State = state;
        this.current = current;
      }

      /// <summary>
      /// Returns 1 after storing the next element in current and 0 once the sequence has ended; the
      /// next parameter is never assigned here.
      /// </summary>
      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::MELSALIN.Model.KVOwner> next)
      {
        bool advance;
        switch (State)
        {
        // State 1 only exists between creating the enumerator and the first MoveNext, so reaching
        // here ends the sequence without advancing.
        case 1:
          advance = false;
          break;
        case 2:
          advance = true;
          break;
        // Calling again after the end keeps returning 0 and never rereads the collection.
        case 3:
          this.current = null;
          return 0;
        default:
          // Count is read once, here: for three items the range is 0,1,2, and for an empty
          // collection 0..-1 is empty, so the first MoveNext fails and nothing is yielded.
          @enum = global::Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, ((global::System.Collections.ObjectModel.Collection<global::MELSALIN.Model.KVOwner>)items).Count - 1).GetEnumerator();
          State = 1;
          advance = true;
          break;
        }
        // Entering state 2 before returning means the next call advances the same index enumerator
        // instead of starting over.
        if (advance && ((global::System.Collections.IEnumerator)@enum).MoveNext())
        {
          int i = @enum.Current;
          State = 2;
          this.current = ((global::System.Collections.ObjectModel.Collection<global::MELSALIN.Model.KVOwner>)items)[i];
          return 1;
        }
        // Exhaustion path: state is set to finished before Dispose, so a throwing Dispose still
        // leaves the sequence closed.
        State = 3;
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(@enum);
        @enum = null;
        State = 3;
        this.current = null;
        return 0;
      }

      /// <summary>
      /// Used when enumeration stops early: it disposes the index enumerator if one was started and
      /// marks the sequence finished. A captured exception is rethrown after the loop.
      /// </summary>
      public override void Close()
      {
        global::System.Exception ex = null;
        while (State != 3)
        {
          try
          {
            // In state 0 no enumerator exists yet, so there is nothing to dispose.
            if (State != 0)
            {
              State = 3;
              global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<global::System.Collections.Generic.IEnumerator<int>>(@enum);
            }
            State = 3;
            this.current = null;
          }
          catch (global::System.Exception ex2)
          {
            ex = ex2;
          }
        }
        // The loop always ends because state becomes 3 before Dispose can throw; any exception is
        // then surfaced to the caller.
        if (ex != null)
        {
          throw ex;
        }
      }

      /// <summary>
      /// True only in states 1 and 2, when an index enumerator may still be open and needs Close.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (State)
          {
          case 0:
          case 3:
            return false;
          }
          return true;
        }
      }

      public override global::MELSALIN.Model.KVOwner LastGenerated
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.current;
        }
      }

      /// <summary>
      /// Each new enumeration gets its own instance in state 0 over the same collection, so
      /// restarts read the collection afresh.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      public override global::System.Collections.Generic.IEnumerator<global::MELSALIN.Model.KVOwner> GetFreshEnumerator()
      {
        return new global::Trading.Orders.CapacityHandlers.KVOwnerSequence(this.items, null, 0, null);
      }
    }

    [global::System.Serializable]
    internal sealed class CapacityRowMapper : global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Common.CommonUtil.CapacityVMParamDetail, global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.CapacityViewModel @this;

      internal CapacityRowMapper(global::MELSALIN.Model.CapacityViewModel @this)
      {
          this.@this = @this;
      }

      public override global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM> Invoke(global::MELSALIN.Common.CommonUtil.CapacityVMParamDetail x)
      {
        // The result list is looked up by the key "WalletList." followed by apiName; an apiName of
        // X reads "WalletList.X".
        global::System.Collections.ObjectModel.ObservableCollection<global::MELSALIN.Model.KVOwner> rl = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::MELSALIN.Model.CapacityViewModel>(@this.@this.contents).GetResultListByKey("WalletList." + x.apiName);
        global::MELSALIN.Model.Items.ObservableItems<global::MELSALIN.Model.KVOwner> itemList = new global::MELSALIN.Model.Items.ObservableItems<global::MELSALIN.Model.KVOwner>();
        // Copies the list into an array, so the row holds a snapshot and later changes to the
        // result list do not reach it.
        global::MELSALIN.Model.KVOwner[] items = global::Microsoft.FSharp.Collections.SeqModule.ToArray<global::MELSALIN.Model.KVOwner>(new global::Trading.Orders.CapacityHandlers.KVOwnerSequence(rl, null, 0, null));
        itemList._items = items;
        // The items are assigned directly, so the changed event is raised here by hand to tell
        // listeners the contents were replaced.
        itemList._itemsChgdEvt.Trigger(null);
        // The pair's first item is the detail's shortage flag and the row carries the detail's
        // title.
        return new global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM>(x.shortage, new global::MELSALIN.Model.CapacityRowVM(x.title, itemList));
      }
    }

    [global::System.Serializable]
    internal sealed class RowSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM>, global::MELSALIN.Model.CapacityRowVM>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RowSelector()
      {
      }

      public override global::MELSALIN.Model.CapacityRowVM Invoke(global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM> x)
      {
        return x.Item2;
      }
    }

    [global::System.Serializable]
    internal sealed class ShortageSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM>, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ShortageSelector()
      {
      }

      public override bool Invoke(global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM> x)
      {
        return x.Item1;
      }
    }

    [global::System.Serializable]
    internal sealed class RowFromPairSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM>, global::MELSALIN.Model.CapacityRowVM>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RowFromPairSelector()
      {
      }

      public override global::MELSALIN.Model.CapacityRowVM Invoke(global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM> x)
      {
        return x.Item2;
      }
    }

    [global::System.Serializable]
    internal sealed class NotShortageSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM>, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal NotShortageSelector()
      {
      }

      public override bool Invoke(global::System.Tuple<bool, global::MELSALIN.Model.CapacityRowVM> x)
      {
        return !x.Item1;
      }
    }

    [global::System.Serializable]
    internal sealed class CapacityJsonConverter : global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::MELSALIN.Model.CapacityViewModel @this;

      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Newtonsoft.Json.Linq.JToken jt)
      {
        global::MELSALIN.Model.CapacityViewModel @this = this.@this;
        global::Newtonsoft.Json.Linq.JToken jtHistoryGet = jt;
        @this.convF(jtHistoryGet);
        return null;
      }
    }
  }
}
