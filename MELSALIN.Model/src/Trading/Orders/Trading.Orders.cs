/*
 * Builds, as a chain of F# async closures, the confirmation flow for placing an order from a full
 * order board view model. ShowOrderNaviWithCleanup is the entry point. It wraps a delayed
 * ShowOrderNaviStep in a try/finally whose compensation, HideOrderNaviStep, hides the navigation
 * panel and re-enables the picker button however the wait ends. ShowOrderNaviStep fills in the
 * panel and then waits through waitCellE, passing TapOrderHandler as the callback; each tap
 * produces a delayed TapOrderStep, which places an order only when the event names the captured
 * row and side. Bind* classes run one async and hand its unit result to a binder, and Complete*
 * classes end a chain with unit. Every closure shares the view model passed as @this and writes to
 * its reactive subjects.
 */
namespace Trading.Orders {
 internal static partial class OrderBoardAsync {
  /// <summary>
  /// Async body that runs computation and, once it completes with unit, passes that unit to binder
  /// and continues with the async binder returns. TapOrderStep uses it to follow the order step, or
  /// the no-op step, with its continuation.
  /// </summary>
  [System.Serializable()]
  internal sealed class BindStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal BindStep(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
    this.computation = computation;
    this.binder = binder;
   }
   /// <summary>
   /// Bind receives the caller's activation context, so that context's cancellation and exception
   /// continuations cover both halves; if computation throws, binder is never called.
   /// </summary>
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
   }
  }

  /// <summary>
  /// Deferred body of the tap callback. It runs once for each event handed to TapOrderHandler,
  /// compares the event with the captured row and side, and then either places an order or does
  /// nothing.
  /// </summary>
  [System.Serializable()]
  internal sealed class TapOrderStep : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::MELSALIN.Model.OrderFullBoardVM @this;
   /// <summary>
   /// Side captured when the navigation started; a tap counts only when its side equals this one.
   /// </summary>
   public global::MELSALIN.Model.BaseDef.Side side;
   /// <summary>
   /// Event being handled; only tag 0, the SideTap case, can lead to an order.
   /// </summary>
   public global::MELSALIN.Model.CellEvent cellE;
   /// <summary>
   /// Row the handler was invoked with; it is compared against the row carried inside the event.
   /// </summary>
   public global::MELSALIN.Model.BoardRowVM row;

   internal TapOrderStep(MELSALIN.Model.OrderFullBoardVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Model.CellEvent cellE, MELSALIN.Model.BoardRowVM row)
   {
       this.@this = @this;
       this.side = side;
       this.cellE = cellE;
       this.row = row;
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    // Starts null and is assigned on every path: by the matching branch, or by the fallback when
    // ordered is still false.
    global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> orderStep = null;
    bool ordered = false;
    // Tag 0 is the SideTap case, the only case cast here; any other tag skips straight to the
    // no-op fallback.
    if (cellE.Tag == (0)) {
     global::MELSALIN.Model.CellEvent.SideTap sideTap = (global::MELSALIN.Model.CellEvent.SideTap)cellE;
     global::MELSALIN.Model.BaseDef.Side tappedSide = sideTap._sb;
     global::MELSALIN.Model.BoardRowVM tappedRow = sideTap._vm;
     // Both row and side must match. Rows are compared with F# generic equality, so the result
     // follows whatever equality BoardRowVM defines. Example: if side S was captured on row R, a
     // tap of S on R orders, while a tap of S on another row, or of the other side on R, falls
     // through to the no-op.
     if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::MELSALIN.Model.BoardRowVM>(this.row, tappedRow) && this.side == tappedSide) {
      // Sets the background for the matched side and row. This runs when the delayed async starts
      // and before the order async is obtained.
      global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BaseDef.Side, global::MELSALIN.Model.BoardRowVM>.InvokeFast<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.SetBkForSide(this.@this), this.side, tappedRow);
      // Gets the order async for this side at the tapped row's price; the bind below is what runs
      // it.
      orderStep = this.@this.doOrder(this.side, this.row.Price);
      ordered = true;
     }
    }
    // Non-matching taps and non-SideTap events get an empty delayed async, so the bind always has
    // a computation to run.
    if (!ordered) {
     orderStep = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.EmptyAsync());
    }
    // Both branches share this tail: the chosen step is bound to this continuation, and the pair
    // is wrapped as the single async returned to the handler's caller.
    global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder = new OrderBoardAsync.ReturnEmptyAsync2();
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.BindStep(orderStep, binder));
   }
  }

  /// <summary>
  /// Two-argument callback passed to waitCellE. It takes an event and a row and returns a delayed
  /// TapOrderStep, so no comparison and no order happen until the caller runs that async.
  /// </summary>
  [System.Serializable()]
  internal sealed class TapOrderHandler : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::MELSALIN.Model.CellEvent, global::MELSALIN.Model.BoardRowVM, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::MELSALIN.Model.OrderFullBoardVM @this;
   /// <summary>
   /// Same side the panel was opened for, so the match check in TapOrderStep uses the side shown to
   /// the user.
   /// </summary>
   public global::MELSALIN.Model.BaseDef.Side side;

   internal TapOrderHandler(MELSALIN.Model.OrderFullBoardVM @this, MELSALIN.Model.BaseDef.Side side)
   {
       this.@this = @this;
       this.side = side;
   }
   /// <summary>
   /// A new TapOrderStep is created for each event, so each tap's event and row stay separate from
   /// earlier ones.
   /// </summary>
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(global::MELSALIN.Model.CellEvent cellE, global::MELSALIN.Model.BoardRowVM row) {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.TapOrderStep(this.@this, this.side, cellE, row));
   }
  }

  /// <summary>
  /// Async body that finishes at once by calling the success continuation with null, which is how
  /// unit is represented.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteStep() {
   }
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return ctxt.OnSuccess(null);
   }
  }

  /// <summary>
  /// Binder that ignores its unit argument and returns an async that completes immediately.
  /// ShowOrderNaviStep binds the wait to it, so the navigation step ends with unit only after the
  /// wait has finished.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteStepFactory2 : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteStepFactory2() {
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.CompleteStep());
   }
  }

  /// <summary>
  /// Same bind shape as BindStep. ShowOrderNaviStep uses it to run the waitCellE async first and
  /// the completing binder second.
  /// </summary>
  [System.Serializable()]
  internal sealed class BindStepWithWait : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal BindStepWithWait(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
    this.computation = computation;
    this.binder = binder;
   }
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
   }
  }

  /// <summary>
  /// Delayed body of the navigation. It updates the panel subjects and then waits for a confirming
  /// tap. Because it sits behind Delay, these assignments run each time the async starts, not when
  /// the object is built.
  /// </summary>
  [System.Serializable()]
  internal sealed class ShowOrderNaviStep : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::MELSALIN.Model.OrderFullBoardVM @this;
   public global::MELSALIN.Model.BoardRowVM row;
   public global::MELSALIN.Model.BaseDef.Side side;

   internal ShowOrderNaviStep(MELSALIN.Model.OrderFullBoardVM @this, MELSALIN.Model.BoardRowVM row, MELSALIN.Model.BaseDef.Side side)
   {
       this.@this = @this;
       this.row = row;
       this.side = side;
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    // The title is built from the commodity, the side, and the margin subject's value read at this
    // moment; later changes to that subject do not update the title.
    this.@this._naviTitleSub.Value = global::MELSALIN.Model.OrderFullBoardUtil.orderNaviTitle(this.@this.Commodity, this.side, this.@this._cMrgnSub.Value);
    // Fixed instruction text. It tells the user that tapping in the same price band places the
    // order and tapping another price cancels, which matches the check in TapOrderStep.
    this.@this._naviContentSub.Value = "同じ価格帯でタップすると、発注いたします。\n別の価格をタップするとキャンセルになります。";
    this.@this._orderNaviSideSub.Value = this.side;
    // The picker button stays disabled while the panel is up; HideOrderNaviStep turns it back on
    // in the finally step.
    this.@this._mrgnTTPickBtnVM.EnableSub.Value = false;
    // Visibility is set after title, content and side, so anything reacting to it already sees the
    // new values.
    this.@this._orderNaviVisibleSub.Value = true;
    // waitCellE receives the highlight setter for this side, the tap handler, the reset setter
    // setBkNone, the side and the row. The handler closes over the same side, so its match check
    // agrees with the panel.
    global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> waitStep = this.@this.waitCellE(this.@this.setBk(this.side), new OrderBoardAsync.TapOrderHandler(this.@this, this.side), this.@this.setBkNone, this.side, this.row);
    // Once the wait completes, this binder ends the step with unit; an exception or cancellation
    // from the wait skips it and goes straight to the finally compensation.
    global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder = new OrderBoardAsync.CompleteStepFactory2();
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.BindStepWithWait(waitStep, binder));
   }
  }

  /// <summary>
  /// Compensation for the try/finally. It hides the panel and re-enables the picker button, undoing
  /// the two subject changes ShowOrderNaviStep makes, and returns null as unit.
  /// </summary>
  [System.Serializable()]
  internal sealed class HideOrderNaviStep : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::MELSALIN.Model.OrderFullBoardVM @this;

   internal HideOrderNaviStep(MELSALIN.Model.OrderFullBoardVM @this)
   {
       this.@this = @this;
   }
   public override global::Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    // Hidden first, then the button is re-enabled: the reverse of the order in which
    // ShowOrderNaviStep set them.
    this.@this._orderNaviVisibleSub.Value = false;
    this.@this._mrgnTTPickBtnVM.EnableSub.Value = true;
    return null;
   }
  }

  /// <summary>
  /// Runs computation under TryFinally, so compensation runs after it whether it succeeds, throws
  /// or is cancelled, and the original outcome is then passed on to the caller's continuation.
  /// </summary>
  [System.Serializable()]
  internal sealed class TryFinallyStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> compensation;
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal TryFinallyStep(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> compensation) {
    this.computation = computation;
    this.compensation = compensation;
   }
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.TryFinally<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.compensation);
   }
  }

  /// <summary>
  /// Entry closure of the flow. Invoking it gives an async that shows the panel, waits for a tap
  /// and then always restores the panel and button state.
  /// </summary>
  [System.Serializable()]
  internal sealed class ShowOrderNaviWithCleanup : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::MELSALIN.Model.OrderFullBoardVM @this;
   public global::MELSALIN.Model.BoardRowVM row;
   public global::MELSALIN.Model.BaseDef.Side side;

   internal ShowOrderNaviWithCleanup(MELSALIN.Model.OrderFullBoardVM @this, MELSALIN.Model.BoardRowVM row, MELSALIN.Model.BaseDef.Side side)
   {
       this.@this = @this;
       this.row = row;
       this.side = side;
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    // Delay keeps the panel updates inside the protected region, so a failure while setting them
    // still runs the cleanup.
    global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> naviStep = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.ShowOrderNaviStep(this.@this, this.row, this.side));
    // A fresh HideOrderNaviStep is made for each run and is bound to the same view model as the
    // navigation step.
    global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> cleanup = new OrderBoardAsync.HideOrderNaviStep(this.@this);
    // The result is one async; nothing in the flow happens until a caller starts it.
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.TryFinallyStep(naviStep, cleanup));
   }
  }

  /// <summary>
  /// Curried adapter over setOrdBk. Given a side, it returns the view model's function that takes a
  /// row for that side.
  /// </summary>
  [System.Serializable()]
  internal sealed class SetOrderBookCurried : global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BaseDef.Side, global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BoardRowVM, global::Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::MELSALIN.Model.OrderFullBoardVM @this;

   internal SetOrderBookCurried(MELSALIN.Model.OrderFullBoardVM @this)
   {
       this.@this = @this;
   }
   public override global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.BoardRowVM, global::Microsoft.FSharp.Core.Unit> Invoke(global::MELSALIN.Model.BaseDef.Side side) {
    // Delegates directly, so the returned function comes from setOrdBk and keeps whatever state
    // that method captures.
    return this.@this.setOrdBk(side);
   }
  }

  /// <summary>
  /// Async body that completes at once with unit, in the same way as CompleteStep.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteVoidStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteVoidStep() {
   }
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return ctxt.OnSuccess(null);
   }
  }

  /// <summary>
  /// Binder that ignores its unit argument and returns an async wrapping CompleteVoidStep, ending a
  /// chain immediately.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteVoidStepFactory : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteVoidStepFactory() {
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.CompleteVoidStep());
   }
  }

  /// <summary>
  /// Runs computation and then the async that binder returns, sharing one activation context as in
  /// BindStep.
  /// </summary>
  [System.Serializable()]
  internal sealed class BindVoidStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal BindVoidStep(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
    this.computation = computation;
    this.binder = binder;
   }
   /// <summary>
   /// If computation is cancelled or throws, the binder is skipped and the caller's matching
   /// continuation receives the outcome.
   /// </summary>
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
   }
  }

  /// <summary>
  /// Async body that completes at once with unit; it has no fields, so all instances behave the
  /// same.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteAckStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteAckStep() {
   }
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return ctxt.OnSuccess(null);
   }
  }

  /// <summary>
  /// Binder that ignores its unit argument and returns an async wrapping CompleteAckStep.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteAckStepFactory : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteAckStepFactory() {
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.CompleteAckStep());
   }
  }

  /// <summary>
  /// Same bind shape as BindStep: computation runs first, then binder's async runs with its unit
  /// result.
  /// </summary>
  [System.Serializable()]
  internal sealed class BindAckStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal BindAckStep(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
    this.computation = computation;
    this.binder = binder;
   }
   /// <summary>
   /// Completion, failure and cancellation all flow through the ctxt passed in, so the pair behaves
   /// as one async to its caller.
   /// </summary>
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
   }
  }

  /// <summary>
  /// Async body that finishes immediately by passing null, the unit value, to the success
  /// continuation.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteTailStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteTailStep() {
   }
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return ctxt.OnSuccess(null);
   }
  }

  /// <summary>
  /// Binder that ignores its unit argument and returns an async wrapping CompleteTailStep.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteTailStepFactory : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteTailStepFactory() {
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.CompleteTailStep());
   }
  }

  /// <summary>
  /// Same bind shape as BindStep: binder is called only after computation succeeds.
  /// </summary>
  [System.Serializable()]
  internal sealed class BindTailStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal BindTailStep(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
    this.computation = computation;
    this.binder = binder;
   }
   /// <summary>
   /// The async that binder returns runs in the same context, so cancellation requested during
   /// either half stops the chain.
   /// </summary>
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
   }
  }

  /// <summary>
  /// Async body that completes at once with unit, in the same way as the other Complete* bodies.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteEndStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteEndStep() {
   }
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return ctxt.OnSuccess(null);
   }
  }

  /// <summary>
  /// Binder that ignores its unit argument and returns an async wrapping CompleteEndStep.
  /// </summary>
  [System.Serializable()]
  internal sealed class CompleteEndStepFactory : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteEndStepFactory() {
   }
   public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new OrderBoardAsync.CompleteEndStep());
   }
  }

  /// <summary>
  /// Same bind shape as BindStep: computation runs first, then the async returned by binder.
  /// </summary>
  [System.Serializable()]
  internal sealed class BindEndStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
   [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
   public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal BindEndStep(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
    this.computation = computation;
    this.binder = binder;
   }
   /// <summary>
   /// An exception from computation reaches the caller's exception continuation without binder
   /// being invoked.
   /// </summary>
   public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
    return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
   }
  }

  [System.Serializable()]
  internal sealed partial class CompleteUnit : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
   /// <summary>
   /// Parameterless constructor; no fields are set here, so instances created by it carry no state.
   /// </summary>
   [global::System.Diagnostics.DebuggerNonUserCode()]
   internal CompleteUnit() {
   }
  }
 }
}
