/*
 * Builds, out of F# closure classes, the async workflows that confirm and then cancel or
 * price-correct one grouped row of orders on a full order board view model. Each flow class, when
 * invoked, gets an async bool, either from a confirmation dialog (shown when _omitConfirmSub.Value
 * is true) or from a substitute async. It then binds that bool to a continuation through a small
 * class that wraps AsyncPrimitives.Bind. For a correction, the continuation sends a replace
 * request only when the group holds exactly one order, and afterwards scrolls the rows back to the
 * current position. The remaining classes are building blocks: asyncs that complete with true or
 * with unit, and Bind steps that run one async and then feed its result to a binder.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Quotations;
using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders {
  using Microsoft.FSharp.Core;
  using System;
  internal static partial class OrderBoardAsync {
  internal sealed partial class CancelConfirmFlow : FSharpFunc<Unit, FSharpAsync<Unit>> {
    /// <summary>
    /// View model captured by the closure; the dialog text, the symbol info and the cancel
    /// continuation are all read from it.
    /// </summary>
    public OrderFullBoardVM @this;
    public BaseDef.Side side;
    public GroupedOrds Orders;

    /// <summary>
    /// Values are stored as given; the dialog is not built until Invoke runs.
    /// </summary>
    internal CancelConfirmFlow(OrderFullBoardVM @this, BaseDef.Side side, GroupedOrds Orders) {
      this.@this = @this;
      this.side = side;
      this.Orders = Orders;
    }

    /// <summary>
    /// Produces the cancel workflow: first get a confirmation bool, then let SideCancelSelector
    /// decide what to do with it for this side and group.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<bool> arg007;
      // The dialog is shown when this flag is true; otherwise a substitute async supplies the
      // bool.
      if (this.@this._omitConfirmSub.Value) {
        PrintfFormat<FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, decimal, string>> arg0011;
        // Format slots, in order: price string, quantity as decimal (%M), quantity unit name, e.g.
        // a price string, 300m and the unit name give "<price> 300<unit>を取消します".
        arg0011 = new PrintfFormat<FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, decimal, string>>("%s %M%sを取消します");
        FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> arg0012 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>>(arg0011);
        // The price string is formatted with the symbol's order decimal count (OrdDecsNum), so it
        // shows the same precision as order entry. The quantity is the summed quantity of the
        // grouped orders. The two button labels are passed after the message.
        arg007 = ViewInteraction.showConfirm(FSharpFunc<string, decimal>.InvokeFast<string, string>(new OrderBoardAsync.StringToDecimalFunction(arg0012), BoardCommonUtil.confirmRowPriceStr(CommonUtil.someValue<OrderUtil.OrderSymbolInfo2>(this.@this._osInfoOpt).symbolInfo.OrdDecsNum, Orders.priceValue), Orders.qtySumValue, CommonUtil.someValue<OrderUtil.OrderSymbolInfo2>(this.@this._osInfoOpt).qtyUnitName), "取消", "キャンセル");
      }
      else {
        arg007 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new OrderUtil.TrueAsyncFactory());
      }
      FSharpAsync<bool> arg008 = arg007;
      FSharpFunc<bool, FSharpAsync<Unit>> binder = new OrderBoardAsync.SideCancelSelector(this.@this, side, Orders);
      // MakeAsync defers the Bind, so the confirmation does not start until the returned async is
      // run.
      return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.AsyncBoolBindStep(arg008, binder));
    }
  }

  /// <summary>
  /// Wraps a string-to-string function and forwards each call to it unchanged, so a curried
  /// formatter can be applied one argument at a time.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class StringMapper : FSharpFunc<string, string> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, string> inner;

    [DebuggerNonUserCode]
    internal StringMapper(FSharpFunc<string, string> inner) {
      this.inner = inner;
    }

    public override string Invoke(string arg20) {
      return this.inner.Invoke(arg20);
    }
  }

  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class CurriedStringMapper : FSharpFunc<string, FSharpFunc<string, string>> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, string>> inner;

    [DebuggerNonUserCode]
    internal CurriedStringMapper(FSharpFunc<string, FSharpFunc<string, string>> inner) {
      this.inner = inner;
    }

    /// <summary>
    /// Applies the first argument now and wraps the remaining one-argument function. InvokeFast
    /// then supplies the second string.
    /// </summary>
    public override FSharpFunc<string, string> Invoke(string arg10) {
      FSharpFunc<string, string> clo = this.inner.Invoke(arg10);
      return new OrderBoardAsync.StringMapper(clo);
    }
  }

  /// <summary>
  /// Continuation that completes its activation with true straight away.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class ReturnTrueContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn> {
    [DebuggerNonUserCode]
    internal ReturnTrueContinuation() {
    }

    public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) {
      return ctxt.OnSuccess(true);
    }
  }

  /// <summary>
  /// Async whose result is always true. The price-correction flow uses it in place of the dialog
  /// when no confirmation is shown.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class ConfirmTrueAsync : FSharpFunc<Unit, FSharpAsync<bool>> {
    [DebuggerNonUserCode]
    internal ConfirmTrueAsync() {
    }

    public override FSharpAsync<bool> Invoke(Unit unitVar) {
      return AsyncPrimitives.MakeAsync<bool>(new OrderBoardAsync.ReturnTrueContinuation());
    }
  }

  /// <summary>
  /// Continuation that completes with unit; F# represents unit as null, hence OnSuccess(null).
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class ReturnUnitContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerNonUserCode]
    internal ReturnUnitContinuation() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return ctxt.OnSuccess(null);
    }
  }

  /// <summary>
  /// Async that finishes with unit; used as the follow-up after the error dialog in the
  /// batch-replace branch.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class UnitAsyncStart : FSharpFunc<Unit, FSharpAsync<Unit>> {
    [DebuggerNonUserCode]
    internal UnitAsyncStart() {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg9) {
      return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.ReturnUnitContinuation());
    }
  }

  /// <summary>
  /// Runs computation, then passes its unit result to binder within the same activation.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal BindUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
      this.computation = computation;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
    }
  }

  /// <summary>
  /// Unit-to-unit callback passed to confirmOrRep; it does nothing and returns unit (null).
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class UnitIdentity : FSharpFunc<Unit, Unit> {
    [DebuggerNonUserCode]
    internal UnitIdentity() {
    }

    public override Unit Invoke(Unit unitVar0) {
      return null;
    }
  }

  /// <summary>
  /// Continuation run after the replace workflow completes.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class JumpToCurrentAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public OrderFullBoardVM @this;

    internal JumpToCurrentAsync(OrderFullBoardVM @this)
    {
        this.@this = @this;
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg10) {
      // Invoke scrolls the rows at once and then returns an empty async; the scroll happens when
      // the Bind reaches this binder, after the replace finishes.
      this.@this._rowsVM.JumpToCurrent(false);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Chains the replace workflow with JumpToCurrentAsync, so the jump waits for the replace to
  /// complete.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class BindUnitThenJump : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal BindUnitThenJump(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
      this.computation = computation;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
    }
  }

  /// <summary>
  /// Completes with unit; the follow-up for the invalid-length error branch.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class FinishUnitContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerNonUserCode]
    internal FinishUnitContinuation() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return ctxt.OnSuccess(null);
    }
  }

  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class StartLogErrorAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
    [DebuggerNonUserCode]
    internal StartLogErrorAsync() {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg11) {
      return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.FinishUnitContinuation());
    }
  }

  /// <summary>
  /// Runs the error dialog async, then the unit follow-up from StartLogErrorAsync.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class BindLogError : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal BindLogError(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
      this.computation = computation;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
    }
  }

  /// <summary>
  /// Continuation of the price correction. It receives the confirmation bool and decides whether
  /// and how to send the replace.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class ReplacePriceConfirmed : FSharpFunc<bool, FSharpAsync<Unit>> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public OrderFullBoardVM @this;
    /// <summary>
    /// Target price for the row; the RowPrice tag decides whether the replace is a limit or a
    /// market one.
    /// </summary>
    public RowPrice newPrice;
    public BaseDef.Side side;
    /// <summary>
    /// Grouped orders on the row; only a group of exactly one order can be replaced here.
    /// </summary>
    public GroupedOrds orders;

    internal ReplacePriceConfirmed(OrderFullBoardVM @this, RowPrice newPrice, BaseDef.Side side, GroupedOrds orders)
    {
        this.@this = @this;
        this.newPrice = newPrice;
        this.side = side;
        this.orders = orders;
    }

    /// <summary>
    /// False (declined) yields an empty async and nothing is sent; true goes on to the checks
    /// below.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(bool _arg8) {
      if (_arg8) {
        OrderUtil.Replace replace1;
        // When this board-wide flag is set, the code logs an error and shows the retry-or-other
        // dialog, and the list is never inspected.
        if (OrderFullBoardUtil._allowRepMultiOrds) {
          Log.logF.Invoke(Log.LogType.LTERR, "batchRep isn't implemented");
          return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindUnitAsync(MELSALIN.Model.Core.VmUtil.showErrRetryOrOther, new OrderBoardAsync.UnitAsyncStart()));
        }
        //order listがFSharpList
        FSharpList<MELSALIN.Model.CommonType.Ordering> ordsValue = orders.ordsValue;
        // For an F# list, TailOrNull is null only on the empty list, so this rules out zero
        // orders.
        if (ordsValue.TailOrNull != null) {
          FSharpList<MELSALIN.Model.CommonType.Ordering> ordsValue2 = ordsValue;
          // The tail's TailOrNull is null only when the tail is empty, i.e. the list has exactly
          // one element. A two-order list has a non-empty tail and falls through to the error
          // below.
          if (ordsValue2.TailOrNull.TailOrNull == null) {//注文一件だと訂正できる
            MELSALIN.Model.CommonType.Ordering hoHeadOrDefault = ordsValue2.HeadOrDefault;
            // Base replace request for the board's security, routed as a book order.
            OrderUtil.Replace arg005 = OrderUtil.repBase(this.@this._secT, BaseDef.OrdRoute.OrdBook);
            // RPSasi carries a limit price, which goes into repPrice; any other tag becomes a
            // market replace via repNari. Both use the Zaraba order type.
            replace1 = newPrice.Tag == RowPrice.Tags.RPSasi ? OrderUtil.repPrice((newPrice as RowPrice.RPSasi).item, BaseDef.OrderType.Zaraba, arg005) : OrderUtil.repNari(BaseDef.OrderType.Zaraba, arg005);
            OrderUtil.OrderSymbolInfo2 osii = CommonUtil.someValue<OrderUtil.OrderSymbolInfo2>(this.@this._osInfoOpt);
            // The single order's id and cashMargin are passed along with symbol data and the side.
            // The flag value is passed to confirmOrRep, and the result is wrapped by
            // doWithOverWrap using the view model's _overWrapSub.
            FSharpAsync<Unit> arg006 = OrderUtil.doWithOverWrap(this.@this._overWrapSub, OrderUtil.confirmOrRep<OrderFullBoardVM>(this.@this._omitConfirmSub.Value, hoHeadOrDefault.orderId, replace1, this.@this.Commodity, osii.symbolInfo.Symbol, osii.symbolInfo.SymbolCode, osii.symbolInfo.Name, side, hoHeadOrDefault.cashMargin, OrderUtil.OrderSrc.NewOSBoard(side), OrderUtil.OCType.NewOCTReplaceNav(OrderUtil.OrderSrc.NewOSBoard(side)), new OrderBoardAsync.UnitIdentity(), LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderFullBoardVM>(this.@this), this.@this.postVMsg));
            // After the replace, the board scrolls to the current row.
            FSharpFunc<Unit, FSharpAsync<Unit>> arg007 = new OrderBoardAsync.JumpToCurrentAsync(this.@this);
            return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindUnitThenJump(arg006, arg007));
          }
        }
        // Reached with zero or two-plus orders, e.g. three grouped orders log "...invalid
        // Ords.Length=3". The retry-or-other dialog is then shown and no replace is sent.
        string arg004 = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("OrderFullBoardVM.doRepPrice:invalid Ords.Length=%d")).Invoke(orders.ordsValue.Length);
        Log.logF.Invoke(Log.LogType.LTERR, arg004);
        return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindLogError(MELSALIN.Model.Core.VmUtil.showErrRetryOrOther, new OrderBoardAsync.StartLogErrorAsync()));
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Runs the confirmation bool async, then hands the bool to ReplacePriceConfirmed.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class BindReplacePriceConfirm : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpAsync<bool> computation;

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpFunc<bool, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal BindReplacePriceConfirm(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder) {
      this.computation = computation;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, bool>(ctxt, this.computation, this.binder);
    }
  }

  /// <summary>
  /// Entry closure for correcting a row's price. It confirms the old-to-new change, then hands the
  /// bool to ReplacePriceConfirmed.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class ConfirmPriceCorrection : FSharpFunc<Unit, FSharpAsync<Unit>> {
    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public OrderFullBoardVM @this;
    public RowPrice newPrice;
    public BaseDef.Side side;
    public GroupedOrds orders;

    internal ConfirmPriceCorrection(OrderFullBoardVM @this, RowPrice newPrice, BaseDef.Side side, GroupedOrds orders)
    {
        this.@this = @this;
        this.newPrice = newPrice;
        this.side = side;
        this.orders = orders;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<bool> arg007;
      // As in the cancel flow, the dialog appears only when this flag is true.
      if (this.@this._omitConfirmSub.Value) {
        PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>> arg0011;
        arg0011 = new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s→%sに訂正します");
        FSharpFunc<string, FSharpFunc<string, string>> arg0012 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(arg0011);

        // Both prices pass through confirmRowPriceStr with the same OrdDecsNum, the current group
        // price first and the target second, filling the "%s→%s" slots.
        string arg0013 = FSharpFunc<string, string>.InvokeFast<string>(new OrderBoardAsync.CurriedStringMapper(arg0012), BoardCommonUtil.confirmRowPriceStr(CommonUtil.someValue<OrderUtil.OrderSymbolInfo2>(this.@this._osInfoOpt).symbolInfo.OrdDecsNum, orders.priceValue), BoardCommonUtil.confirmRowPriceStr(CommonUtil.someValue<OrderUtil.OrderSymbolInfo2>(this.@this._osInfoOpt).symbolInfo.OrdDecsNum, newPrice));

        arg007 = ViewInteraction.showConfirm(arg0013, "訂正", "キャンセル");
      }
      else {
        // Delay wraps ConfirmTrueAsync, so the result is true without any prompt.
        arg007 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new OrderBoardAsync.ConfirmTrueAsync());
      }
      FSharpAsync<bool> arg008 = arg007;
      //FSharpFunc<bool, FSharpAsync<Unit>>
      FSharpFunc<bool, FSharpAsync<Unit>> binder = new OrderBoardAsync.ReplacePriceConfirmed(this.@this, newPrice, side, orders);
      // MakeAsync defers the whole chain until the caller starts the returned async.
      return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindReplacePriceConfirm(arg008, binder));
    }
  }

  /// <summary>
  /// Continuation completing with unit; paired with StartPriceCorrectionAsync as a trailing no-op
  /// step.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class FinishPriceCorrection : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerNonUserCode]
    internal FinishPriceCorrection() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return ctxt.OnSuccess(null);
    }
  }

  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class StartPriceCorrectionAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
    [DebuggerNonUserCode]
    internal StartPriceCorrectionAsync() {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg12) {
      return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.FinishPriceCorrection());
    }
  }

  /// <summary>
  /// Bind step that runs computation5 and then passes its unit result to binder.
  /// </summary>
  [Serializable]
  [DebuggerNonUserCode]
  internal sealed class BindPriceCorrection : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation5;

    [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal BindPriceCorrection(FSharpAsync<Unit> computation5, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
      this.computation5 = computation5;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation5, this.binder);
    }
  }
  }
}
