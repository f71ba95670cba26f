/*
 * Runs an order board's correction mode, where tapping a price on a side's order cell either
 * reprices the grouped orders to that row's price or cancels them if the price is unchanged.
 * BeginCorrectionAsync shows the correction banner, disables _mrgnTTPickBtnVM, and waits for cell
 * events through waitCellE, using SideOrderTapHandler to turn each event into an async step. A
 * SideOrderTap on the same side runs DelayedSideOrderAsync inside a try/finally whose compensation
 * calls setBkNone on the tapped row. DelayedSideOrderAsync calls SetOrderBookCurried, pauses 1 ms,
 * then hands off to ValidateAndRepriceAsync, which shows an alert and stops when the combination
 * is not allowed. EndCorrectionUnit reverses the banner and button state, and the small bind,
 * return and try/finally classes chain these steps on the F# async runtime.
 */
using BaseDef = MELSALIN.Model.BaseDef;
namespace Trading.Orders {
    using System;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Control;
    using MELSALIN.Model;

    internal static partial class OrderBoardAsync {
        internal sealed partial class CompleteUnit : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            /// <summary>
            /// Completes the continuation at once with the unit value, which F# represents as null,
            /// so the async finishes without doing any work.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
        }
        /// <summary>
        /// Binder for the reprice path: it ignores the unit result of doRepPrice and returns an
        /// already-completed async, so the chain ends once the reprice step succeeds.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitAsync2 : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public override FSharpAsync<Unit> Invoke(Unit _arg32) {
                return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.CompleteUnit());
            }
        }
        /// <summary>
        /// Runs computation first and feeds its result to binder through AsyncPrimitives.Bind; if
        /// computation fails or is cancelled, the binder is not run and the outcome goes straight
        /// to ctxt.
        /// </summary>
        [Serializable]
        internal sealed class BindUnitAsync3 : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            internal BindUnitAsync3(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Same immediate completion as CompleteUnit, used to end the cancel path.
        /// </summary>
        [Serializable]
        internal sealed class SignalUnitSuccess : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
        }
        /// <summary>
        /// Binder for the cancel path: it ignores doCancel's unit result and returns a completed
        /// async.
        /// </summary>
        [Serializable]
        internal sealed class ReturnSignalAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public override FSharpAsync<Unit> Invoke(Unit _arg33) {
                return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.SignalUnitSuccess());
            }
        }
        /// <summary>
        /// Sequences doCancel with ReturnSignalAsync, so the cancel step ends the tap handling.
        /// </summary>
        [Serializable]
        internal sealed class BindSignalAsync : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            internal BindSignalAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Decides what a tap does after the row has been marked: reprice, cancel, alert, or
        /// nothing, based on the tapped row's price compared with the grouped orders' current
        /// price.
        /// </summary>
        [Serializable]
        internal sealed class ValidateAndRepriceAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public OrderFullBoardVM @this;
            public GroupedOrds Orders;
            public BaseDef.Side TargetSide;
            public BoardRowVM Row;

            internal ValidateAndRepriceAsync(OrderFullBoardVM @this, GroupedOrds Orders, BaseDef.Side TargetSide, BoardRowVM Row)
            {
                this.@this = @this;
                this.Orders = Orders;
                this.TargetSide = TargetSide;
                this.Row = Row;
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg27) {
                FSharpAsync<Unit> step;
                FSharpFunc<Unit, FSharpAsync<Unit>> payload;
                // _price is the price of the tapped row, and os1 is the price the grouped orders
                // currently carry.
                RowPrice _price = Row.Price;
                RowPrice os1 = Orders.priceValue;
                // F# generic structural equality compares union cases and their contents, not
                // references. Equal prices mean the user tapped the orders' own price, which skips
                // every check and falls through to doCancel.
                if (!os1.Equals(_price, LanguagePrimitives.GenericEqualityComparer)) {
                    // The alert says market orders cannot be chosen for same-day cash deposit
                    // restricted symbols; the tap then ends with no reprice.
                    if (this.@this.isNariCashSym(_price)) {
                        step = ViewInteraction.showAlert("即日現金預託規制銘柄は成行の指定はできません。", "OK");
                        payload = new OrderBoardAsync.CompleteVoidStepFactory();
                        return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindVoidStep(step, payload));
                    }
                    // The alert says market orders cannot be chosen for day-through orders.
                    if (this.@this.isNariHidosi(_price)) {
                        step = ViewInteraction.showAlert("日通し注文の場合は、成行の指定はできません。", "OK");
                        payload = new OrderBoardAsync.CompleteAckStepFactory();
                        return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindAckStep(step, payload));
                    }
                    // Receives both the old and the new price, because this check concerns
                    // switching between limit and market. The alert says futures and options
                    // cannot switch between limit and market.
                    if (this.@this.isDerivNariSasiRep(Orders.priceValue, _price)) {
                        step = ViewInteraction.showAlert("先物・オプションの場合は、指値<->成行の指定はできません。", "OK");
                        payload = new OrderBoardAsync.CompleteTailStepFactory();
                        return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindTailStep(step, payload));
                    }
                    // Commodity is compared as a plain int, and only codes 3 and 4 set isDeriv.
                    int commodity = (int)this.@this.Commodity;
                    bool isDeriv = commodity == 3 || commodity == 4;
                    // Tag 0 can always be repriced, and Tag 1 only when isDeriv is false. For
                    // example, Tag 1 with commodity 3 gives isDeriv true and canReprice false. Any
                    // other tag is never repriced here.
                    bool canReprice = _price.Tag == 0 || (_price.Tag == 1 && !isDeriv);
                    if (!canReprice) {
                        // Zero completes with no alert, so a tap that cannot be repriced and
                        // passed the checks above is ignored without any message.
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    // A single order is always repriced. Several orders are repriced only when
                    // _allowRepMultiOrds is true. For example, with three orders and the flag
                    // false, the alert branch runs.
                    if (!(Orders.ordsValue.Length > 1 && !OrderFullBoardUtil._allowRepMultiOrds)) {
                        step = this.@this.doRepPrice(_price, this.TargetSide, Orders);
                        payload = new OrderBoardAsync.ReturnUnitAsync2();
                        return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindUnitAsync3(step, payload));
                    } else {
                        // The alert says several orders cannot be corrected at once and asks the
                        // user to cancel and place the order again.
                        step = ViewInteraction.showAlert("複数注文の同時訂正は行えません。注文取消後に再度ご発注ください", "OK");
                        payload = new OrderBoardAsync.CompleteEndStepFactory();
                        return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindEndStep(step, payload));
                    }
                }
                // Reached only when the tapped price equals the orders' price, matching the
                // banner's rule that tapping the same price cancels.
                step = this.@this.doCancel(this.TargetSide, Orders);
                payload = new OrderBoardAsync.ReturnSignalAsync();
                return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindSignalAsync(step, payload));
            }
        }
        /// <summary>
        /// Runs the 1 ms sleep first and then ValidateAndRepriceAsync as its binder.
        /// </summary>
        [Serializable]
        internal sealed class BindDelayedAsync : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            internal BindDelayedAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Body of the delayed try block: it marks the tapped row and then validates the tap after
        /// a short pause.
        /// </summary>
        [Serializable]
        internal sealed class DelayedSideOrderAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public OrderFullBoardVM @this;
            public BaseDef.Side side;
            public GroupedOrds Orders;
            public BaseDef.Side TargetSide;
            public BoardRowVM Row;

            internal DelayedSideOrderAsync(OrderFullBoardVM @this, BaseDef.Side side, GroupedOrds Orders, BaseDef.Side TargetSide, BoardRowVM Row)
            {
                this.@this = @this;
                this.side = side;
                this.Orders = Orders;
                this.TargetSide = TargetSide;
                this.Row = Row;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                // InvokeFast applies the curried two-argument function to side and Row in one
                // call. This runs synchronously when the async body starts, before the sleep.
                FSharpFunc<BaseDef.Side, BoardRowVM>.InvokeFast<Unit>(new OrderBoardAsync.SetOrderBookCurried(this.@this), this.side, this.Row);
                // The 1 ms Sleep adds an asynchronous pause between marking the row and any alert,
                // reprice or cancel step.
                FSharpAsync<Unit> delay = FSharpAsync.Sleep(1);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new OrderBoardAsync.ValidateAndRepriceAsync(this.@this, Orders, TargetSide, Row);
                return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindDelayedAsync(delay, next));
            }
        }
        /// <summary>
        /// Compensation for the tap's try/finally: it calls setBkNone on the tapped row whether
        /// validation, reprice or cancel succeeds or fails.
        /// </summary>
        [Serializable]
        internal sealed class ClearBoardRowUnit : FSharpFunc<Unit, Unit> {
            public OrderFullBoardVM @this;
            public BoardRowVM Row;

            internal ClearBoardRowUnit(OrderFullBoardVM @this, BoardRowVM Row)
            {
                this.@this = @this;
                this.Row = Row;
            }
            public override Unit Invoke(Unit unitVar) {
                return this.@this.setBkNone.Invoke(this.Row);
            }
        }
        /// <summary>
        /// Pairs a computation with a compensation through AsyncPrimitives.TryFinally. The
        /// compensation runs after success, after an exception, and after cancellation.
        /// </summary>
        [Serializable]
        internal sealed class TryFinallyUnitAsync2 : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, Unit> compensation;
            internal TryFinallyUnitAsync2(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation) {
                this.computation = computation;
                this.compensation = compensation;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.TryFinally<Unit>(ctxt, this.computation, this.compensation);
            }
        }
        /// <summary>
        /// Filters one cell event. Only a SideOrderTap whose side matches this handler's side leads
        /// to work; every other event becomes an empty async.
        /// </summary>
        [Serializable]
        internal sealed class HandleSideOrderTapAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public OrderFullBoardVM @this;
            public BaseDef.Side side;
            public GroupedOrds Orders;
            public CellEvent cellE;

            internal HandleSideOrderTapAsync(OrderFullBoardVM @this, BaseDef.Side side, GroupedOrds Orders, CellEvent cellE)
            {
                this.@this = @this;
                this.side = side;
                this.Orders = Orders;
                this.cellE = cellE;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                // The cast below depends on Tag 1 being the SideOrderTap case. A tap on the
                // opposite side also falls through to Zero.
                if (this.cellE.Tag == 1) {
                    CellEvent.SideOrderTap sideTap = (CellEvent.SideOrderTap)this.cellE;
                    if (this.side == sideTap._sb) {
                        BaseDef.Side tappedSide = sideTap._sb;
                        BoardRowVM tappedRow = sideTap._vm;
                        // Delay keeps SetOrderBookCurried and the rest from running until the
                        // returned async is started. tappedSide equals side here because of the
                        // check above.
                        FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DelayedSideOrderAsync(this.@this, this.side, Orders, tappedSide, tappedRow));
                        FSharpFunc<Unit, Unit> compensation = new OrderBoardAsync.ClearBoardRowUnit(this.@this, tappedRow);
                        // Wrapping in try/finally ties the tapped row's setBkNone to the whole tap
                        // handling, including alerts and failed requests.
                        return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.TryFinallyUnitAsync2(computation, compensation));
                    }
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Two-argument closure handed to waitCellE. Its row argument is not used; the row comes
        /// from the tapped event instead.
        /// </summary>
        [Serializable]
        internal sealed class SideOrderTapHandler : OptimizedClosures.FSharpFunc<CellEvent, BoardRowVM, FSharpAsync<Unit>> {
            public OrderFullBoardVM @this;
            public BaseDef.Side side;
            public GroupedOrds Orders;

            internal SideOrderTapHandler(OrderFullBoardVM @this, BaseDef.Side side, GroupedOrds Orders)
            {
                this.@this = @this;
                this.side = side;
                this.Orders = Orders;
            }
            public override FSharpAsync<Unit> Invoke(CellEvent cellE, BoardRowVM row) {
                // Returns a delayed async, so building the handler's result does nothing until
                // waitCellE starts it.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.HandleSideOrderTapAsync(this.@this, this.side, Orders, cellE));
            }
        }
        /// <summary>
        /// Another immediate unit completion, ending the wait started in BeginCorrectionAsync.
        /// </summary>
        [Serializable]
        internal sealed class CompleteEmptyUnit2 : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
        }
        /// <summary>
        /// Binder for the wait: it discards waitCellE's unit result and returns a completed async.
        /// </summary>
        [Serializable]
        internal sealed class ReturnEmptyUnitAsync2 : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public override FSharpAsync<Unit> Invoke(Unit _arg34) {
                return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.CompleteEmptyUnit2());
            }
        }
        /// <summary>
        /// Sequences the waitCellE computation with ReturnEmptyUnitAsync2.
        /// </summary>
        [Serializable]
        internal sealed class BindEmptyUnitAsync : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            internal BindEmptyUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Enters correction mode and then waits for cell events on the given side and row, with
        /// the shared view model state changed for the whole wait.
        /// </summary>
        [Serializable]
        internal sealed class BeginCorrectionAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
            public OrderFullBoardVM @this;
            public BaseDef.Side side;
            public BoardRowVM row;
            public GroupedOrds Orders;

            internal BeginCorrectionAsync(OrderFullBoardVM @this, BaseDef.Side side, BoardRowVM row, GroupedOrds Orders)
            {
                this.@this = @this;
                this.side = side;
                this.row = row;
                this.Orders = Orders;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                // The banner title means "correction order". The text says tapping a different
                // price corrects the order and tapping the same price cancels it, which matches
                // the branches in ValidateAndRepriceAsync.
                this.@this._naviTitleSub.Value = "訂正注文";
                this.@this._naviContentSub.Value = "別の価格をタップすると注文を訂正します。\n同じ価格をタップすると注文を取消します。";
                this.@this._correctNaviVisibleSub.Value = true;
                // _mrgnTTPickBtnVM stays disabled until EndCorrectionUnit sets EnableSub back to
                // true.
                this.@this._mrgnTTPickBtnVM.EnableSub.Value = false;
                // Passes waitCellE the result of setOrdBk for this side, the tap handler,
                // setBkNone, the side and the row. How waiting ends is decided inside waitCellE.
                FSharpAsync<Unit> waitComputation = this.@this.waitCellE(this.@this.setOrdBk(this.side), new OrderBoardAsync.SideOrderTapHandler(this.@this, this.side, Orders), this.@this.setBkNone, this.side, this.row);
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new OrderBoardAsync.ReturnEmptyUnitAsync2();
                return AsyncPrimitives.MakeAsync<Unit>(new OrderBoardAsync.BindEmptyUnitAsync(waitComputation, binder));
            }
        }
        /// <summary>
        /// Undoes the UI state set by BeginCorrectionAsync by hiding the correction banner and
        /// enabling _mrgnTTPickBtnVM again. It returns the unit value (null).
        /// </summary>
        [Serializable]
        internal sealed class EndCorrectionUnit : FSharpFunc<Unit, Unit> {
            public OrderFullBoardVM @this;

            internal EndCorrectionUnit(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(Unit unitVar) {
                this.@this._correctNaviVisibleSub.Value = false;
                this.@this._mrgnTTPickBtnVM.EnableSub.Value = true;
                return null;
            }
        }
        /// <summary>
        /// Same try/finally pairing as TryFinallyUnitAsync2, typed for a unit compensation such as
        /// EndCorrectionUnit.
        /// </summary>
        [Serializable]
        internal sealed class TryFinallyCorrectionAsync : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, Unit> compensation;
            internal TryFinallyCorrectionAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation) {
                this.computation = computation;
                this.compensation = compensation;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.TryFinally<Unit>(ctxt, this.computation, this.compensation);
            }
        }
        [Serializable]
        internal sealed partial class CorrectionContext : FSharpFunc<Unit, FSharpAsync<Unit>> {
            /// <summary>
            /// Holds the same four values that BeginCorrectionAsync takes: the board view model,
            /// the side, the row and the grouped orders.
            /// </summary>
            public OrderFullBoardVM @this;
            public BaseDef.Side side;
            public BoardRowVM row;
            public GroupedOrds Orders;

            internal CorrectionContext(OrderFullBoardVM @this, BaseDef.Side side, BoardRowVM row, GroupedOrds Orders) {
                this.@this = @this;
                this.side = side;
                this.row = row;
                this.Orders = Orders;
            }
        }
    }
}
