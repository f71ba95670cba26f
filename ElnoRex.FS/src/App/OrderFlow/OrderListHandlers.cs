/*
 * Supplies the function objects that order-list view models use for events, commands and view
 * messages. For a cell, they forward "KV" changes, call the cancel action and show a
 * SimpleCancelVM popup built from the row's "ID". For the list, RebuildPairListHandler discards
 * _pairList and refills it from ResultList: KvoToCellMapper maps each KVOwner, and
 * AddPairCellHandler appends each resulting pair. CollectionChangedHandlerFactory turns a curried
 * callback into a NotifyCollectionChangedEventHandler. The subscribe and unsubscribe steps attach
 * and detach that handler on an ObservableCollection<KVOwner>. PostViewMessageHandler sends view
 * messages on through GlobalDef.postVMsg with the list view model as sender.
 */
using ElnoRex.FS;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using MELSALIN.Model;

namespace App.OrderFlow
{
  internal static class OrderListHandlers
  {
    [Serializable]
    internal sealed class KvChangedHandler : FSharpFunc<PropertyChangedEventArgs, Unit>
    {
      /// <summary>
      /// Held through a ref cell so the handler can exist before the cell is assigned; contents is
      /// read on each event.
      /// </summary>
      public FSharpRef<SimpleOrderListCellVM> @this;

      public override Unit Invoke(PropertyChangedEventArgs e)
      {
        string PropertyName = e.PropertyName;
        // Only "KV" is forwarded; other names, and a null name meaning every property changed, are
        // ignored.
        if (String.Equals(PropertyName, "KV"))
        {
          // CheckThis fails if the referenced cell is still uninitialised, so the event must not
          // fire before assignment.
          LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents).RaisePropertyChanged("KV");
          return null;
        }
        return null;
      }
    }

    [Serializable]
    internal sealed class CancelOrderHandler : FSharpFunc<object, Unit>
    {
      public SimpleOrderListCellVM This;

      internal CancelOrderHandler(SimpleOrderListCellVM This)
      {
        this.This = This;
      }

      public override Unit Invoke(object _arg1)
      {
        // The command parameter is ignored.
        This.toCanselOrder();
        return null;
      }
    }

    [Serializable]
    internal sealed class ShowCancelPopupStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderListCellVM @this;
      public MELSALIN.Model.BaseDef.SecT secT;
      public MELSALIN.Model.BaseDef.Side side;
      public string sName;
      internal ShowCancelPopupStep(SimpleOrderListCellVM @this, MELSALIN.Model.BaseDef.SecT secT, MELSALIN.Model.BaseDef.Side side, string sName) { this.@this = @this; this.secT = secT; this.side = side; this.sName = sName; }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // The cancel view model takes the order ID read from the cell's KV under the key "ID",
        // plus the security type, name and side captured in this step.
        SimpleCancelVM simpleCancelVM = new SimpleCancelVM(this.secT, this.sName, this.@this.kVOwner.KV["ID"], this.side);
        this.@this.vMsgF.Invoke(ViewMessage.NewVMShowAsPopup2(simpleCancelVM, false, false));
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderListViewModel sender;

      internal PostViewMessageHandler(SimpleOrderListViewModel sender)
      {
        this.sender = sender;
      }

      public override Unit Invoke(ViewMessage vMsg)
      {
        // The captured list view model is always posted as sender, whatever raised the message.
        GlobalDef.postVMsg<SimpleOrderListViewModel, ViewMessage>(this.sender, vMsg);
        return null;
      }
    }

    [Serializable]
    internal sealed partial class AddPairCellHandler : FSharpFunc<ModelCommonUtil.PairCellVM<SimpleOrderListCellVM>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderListViewModel @this;
      internal AddPairCellHandler(SimpleOrderListViewModel @this) { this.@this = @this; }

      public override Unit Invoke(ModelCommonUtil.PairCellVM<SimpleOrderListCellVM> x)
      {
        // Pairs are appended in the order the sequence yields them.
        this.@this._pairList.Add(x);
        return null;
      }
    }

    [Serializable]
    internal sealed partial class KvoToCellMapper : FSharpFunc<KVOwner, SimpleOrderListCellVM>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderListViewModel @this;
      internal KvoToCellMapper(SimpleOrderListViewModel @this) { this.@this = @this; }

      public override SimpleOrderListCellVM Invoke(KVOwner kvo)
      {
        return this.@this.kvoToCellVM(kvo);
      }
    }

    [Serializable]
    internal sealed class RebuildPairListHandler : FSharpFunc<NotifyCollectionChangedEventArgs, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderListViewModel @this;

      public override Unit Invoke(NotifyCollectionChangedEventArgs _arg2)
      {
        // Every change event triggers a full rebuild, whatever its action or items. _pairList
        // therefore always mirrors ResultList, at a cost of one mapping per item per change.
        this.@this._pairList.Clear();
        // ResultList is read through the view model's ref cell, so CheckThis fails if it is unset.
        // toPairList maps each KVOwner with kvoToCellVM, and every pair it yields is added in
        // order.
        SeqModule.Iterate<ModelCommonUtil.PairCellVM<SimpleOrderListCellVM>>(new AddPairCellHandler(this.@this), ModelCommonUtil.toPairList<KVOwner, SimpleOrderListCellVM>(LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.@this.contents).ResultList, new KvoToCellMapper(this.@this)));
        return null;
      }
    }

    [Serializable]
    internal sealed class SubscribeCollectionChanged : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObservableCollection<KVOwner> eventTarget;

      internal SubscribeCollectionChanged(ObservableCollection<KVOwner> eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate)
      {
        // The same delegate instance must later go to UnsubscribeCollectionChanged, because
        // removing an equal-looking new delegate detaches nothing.
        this.eventTarget.CollectionChanged += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class UnsubscribeCollectionChanged : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObservableCollection<KVOwner> eventTarget;

      internal UnsubscribeCollectionChanged(ObservableCollection<KVOwner> eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate)
      {
        this.eventTarget.CollectionChanged -= eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class CollectionChangedForwarder
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback;

      public CollectionChangedForwarder(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object delegateArg0, NotifyCollectionChangedEventArgs delegateArg1)
      {
        // InvokeFast applies the curried callback to sender and args in one call instead of two
        // partial applications.
        FSharpFunc<object, NotifyCollectionChangedEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
      }
    }

    [Serializable]
    internal sealed class CollectionChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>>, NotifyCollectionChangedEventHandler>
    {
      internal CollectionChangedHandlerFactory()
      {
      }

      public override NotifyCollectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback)
      {
        // Each call wraps the callback in a new forwarder, so two calls with one callback give
        // distinct delegates; keep the returned one for unsubscribing.
        return new NotifyCollectionChangedEventHandler(new CollectionChangedForwarder(callback).Invoke);
      }
    }

    [Serializable]
    internal sealed class ShowFilterHandler : FSharpFunc<object, Unit>
    {
      public SimpleOrderListViewModel @this;
      internal ShowFilterHandler(SimpleOrderListViewModel @this) { this.@this = @this; }

      public override Unit Invoke(object _arg3)
      {
        // The command parameter is ignored.
        this.@this._showFilter();
        return null;
      }
    }
  }
}
