/*
 * Supplies the async pieces behind two view models. One piece is an endless loop that raises an
 * integer title and then waits a second. The other builds a cancel-order panel message and posts
 * it. The loop is IncrementTitleLoop: a While over TrueCondition whose body is a delayed
 * IncrementTitleStep. Each step calls the title setter, then binds a one-second Sleep to
 * UnitAsyncFactory, which completes at once through CompleteUnitAsync. The cancel flow binds
 * OrderUtil.cancelPanelVMVMsg to PostMessageAsync, so the message is posted only after it has been
 * produced. The action closures read the view model through its self-reference cell at call time.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace Trading.Orders {
  /// <summary>
  /// Each nested class is one closure of an F# async workflow: a condition, a continuation or a
  /// bind step, holding its captured values as fields.
  /// </summary>
  static class AsyncClosures {
    /// <summary>
    /// The loop condition is constant, so the While in IncrementTitleLoop never stops because of
    /// its condition. It ends only if a step throws or the workflow is cancelled.
    /// </summary>
    [Serializable]
    internal sealed class TrueCondition : FSharpFunc<Unit, bool> {
      [DebuggerNonUserCode]
      internal TrueCondition() { }
      public override bool Invoke(Unit unitVar) {
        return true;
      }
    }
    [Serializable]
    internal sealed class CompleteUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      [DebuggerNonUserCode]
      internal CompleteUnitAsync() { }
      /// <summary>
      /// Calls the success continuation directly with unit, so this async completes synchronously
      /// without scheduling any further work.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return ctxt.OnSuccess((Unit)null);
      }
    }
    [Serializable]
    internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>> {
      [DebuggerNonUserCode]
      internal UnitAsyncFactory() { }
      /// <summary>
      /// Binder used after the sleep. It ignores its unit argument and returns a new async that
      /// completes immediately, which ends one loop step.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit _arg1) {
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new CompleteUnitAsync());
      }
    }
    [Serializable]
    internal sealed class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal BindUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
      /// <summary>
      /// Runs computation under ctxt and feeds its unit result to binder. Errors and cancellation
      /// from either part travel through the same ctxt.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
      }
    }
    [Serializable]
    internal sealed class IncrementTitleStep : FSharpFunc<Unit, FSharpAsync<Unit>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public InnerVM @this;
      public FSharpFunc<int, Unit> _setTitle;

      internal IncrementTitleStep(InnerVM @this, FSharpFunc<int, Unit> _setTitle)
      {
          this.@this = @this;
          this._setTitle = _setTitle;
      }
      /// <summary>
      /// The title is read from the ref cell on every pass and incremented. For example, contents 4
      /// passes 5 to _setTitle. The next pass sees 5 only if _setTitle writes it back into
      /// _title.contents; otherwise every pass sets the same value.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        this._setTitle.Invoke(this.@this._title.contents + 1);
        // The one-second sleep paces the loop, so the title rises about once per second while the
        // loop runs.
        FSharpAsync<Unit> arg00 = FSharpAsync.Sleep(1000);
        FSharpFunc<Unit, FSharpAsync<Unit>> arg01 = new UnitAsyncFactory();
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindUnitAsync(arg00, arg01));
      }
    }
    [Serializable]
    internal sealed class IncrementTitleLoop : FSharpFunc<Unit, FSharpAsync<Unit>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public InnerVM @this;
      public FSharpFunc<int, Unit> _setTitle;
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        // Delay builds the step again on each pass. Without it the increment would run once, when
        // the loop is built, and then never again.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.While((FSharpFunc<Unit, bool>)new TrueCondition(), (FSharpAsync<Unit>)ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new IncrementTitleStep(this.@this, this._setTitle)));
      }
    }
    [Serializable]
    internal sealed class PostViewMessage : FSharpFunc<ViewMessage, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MvxVCont1VM sender;
      [DebuggerNonUserCode]
      internal PostViewMessage(MvxVCont1VM sender) {
        this.sender = sender;
      }
      /// <summary>
      /// Forwards every message with this view model as sender and returns unit, which lets it
      /// stand wherever a ViewMessage-to-unit callback is expected.
      /// </summary>
      public override Unit Invoke(ViewMessage vMsg) {
        GlobalDef.postVMsg<MvxVCont1VM, ViewMessage>(this.sender, vMsg);
        return (Unit)null;
      }
    }
    [Serializable]
    internal sealed class ShowOrderPanelAction : FSharpFunc<Unit, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MvxVCont1VM @this;
      public override Unit Invoke(Unit unitVar0) {
        // CheckThis throws if the self-reference is still unset, which happens when this runs
        // before the view model's constructor has finished.
        LanguagePrimitives.IntrinsicFunctions.CheckThis<MvxVCont1VM>(this.@this.@this.contents).ShowOrderPanelAsPopup();
        return (Unit)null;
      }
    }
    [Serializable]
    internal sealed class ShowFullBoardAction : FSharpFunc<Unit, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MvxVCont1VM @this;
      /// <summary>
      /// Same indirection as ShowOrderPanelAction, but this opens the full board popup instead of
      /// the order panel.
      /// </summary>
      public override Unit Invoke(Unit unitVar0) {
        // CheckThis throws if the self-reference is still unset, which happens when this runs
        // before the view model's constructor has finished.
        LanguagePrimitives.IntrinsicFunctions.CheckThis<MvxVCont1VM>(this.@this.@this.contents).ShowFullBoardAsPopup();
        return (Unit)null;
      }
    }
    [Serializable]
    internal sealed class LogConfirmResult : FSharpFunc<bool, Unit> {
      [DebuggerNonUserCode]
      internal LogConfirmResult() { }
      /// <summary>
      /// Writes a debug log line and returns unit, so it can serve as a bool-to-unit callback.
      /// </summary>
      public override Unit Invoke(bool b) {
        // %b prints true or false, so the log line reads " confirm true" with a leading space.
        string arg204 = PrintfModule.PrintFormatToStringThen<FSharpFunc<bool, string>>(
          new PrintfFormat<FSharpFunc<bool, string>, Unit, string, string, bool>(" confirm %b"))
          .Invoke(b);
        Log.logF.Invoke(Log.LogType.LTDEBUG, arg204);
        return (Unit)null;
      }
    }
    [Serializable]
    internal sealed class LogConfirmException : FSharpFunc<Exception, Unit> {
      [DebuggerNonUserCode]
      internal LogConfirmException() { }
      /// <summary>
      /// Logs at debug level without rethrowing, so the exception goes no further from here.
      /// </summary>
      public override Unit Invoke(Exception ex) {
        // ToString includes the stack trace as well as the message.
        string arg00 = "confirm " + ex.ToString();
        Log.logF.Invoke(Log.LogType.LTDEBUG, arg00);
        return (Unit)null;
      }
    }
    [Serializable]
    internal sealed class LogDoneAlert : FSharpFunc<Unit, Unit> {
      [DebuggerNonUserCode]
      internal LogDoneAlert() { }
      public override Unit Invoke(Unit _arg1) {
        // The format has no placeholders, so PrintFormatToStringThen yields the finished string
        // "done alert" directly.
        string arg201 = PrintfModule.PrintFormatToStringThen<string>(
          new PrintfFormat<string, Unit, string, string, Unit>("done alert"));
        Log.logF.Invoke(Log.LogType.LTDEBUG, arg201);
        return (Unit)null;
      }
    }
    [Serializable]
    internal sealed class PostMessageAsync : FSharpFunc<ViewMessage, FSharpAsync<Unit>> {
      public MvxVCont1VM @this;

      internal PostMessageAsync(MvxVCont1VM @this)
      {
          this.@this = @this;
      }
      /// <summary>
      /// Binder of the cancel flow. It receives the view message produced by cancelPanelVMVMsg.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(ViewMessage msg) {
        // Posting is synchronous. Zero then completes the workflow with unit.
        this.@this.postVMsg.Invoke(msg);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    [Serializable]
    internal sealed class BindViewMessageAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<ViewMessage> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<ViewMessage, FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal BindViewMessageAsync(FSharpAsync<ViewMessage> computation, FSharpFunc<ViewMessage, FSharpAsync<Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
      /// <summary>
      /// The type arguments are result first, then awaited value. The ViewMessage from computation
      /// is handed to binder, and the binder's unit workflow becomes the result.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit, ViewMessage>(ctxt, this.computation, this.binder);
      }
    }
    [Serializable]
    internal sealed class CancelOrderPanelAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
      public MvxVCont1VM @this;
      public MELSALIN.Model.BaseDef.Commodity Commodity;
      public MELSALIN.Model.BaseDef.SecT secT;
      public MELSALIN.Model.BaseDef.CashMrgn CashMargin;
      public string ordId;
      public string sCode;
      /// <summary>
      /// Captures everything needed to identify the order to cancel, so the workflow can be run
      /// later without access to the caller's locals.
      /// </summary>
      internal CancelOrderPanelAsync(MvxVCont1VM @this, MELSALIN.Model.BaseDef.Commodity Commodity, MELSALIN.Model.BaseDef.SecT secT, MELSALIN.Model.BaseDef.CashMrgn CashMargin, string ordId, string sCode) {
        this.@this = @this;
        this.Commodity = Commodity;
        this.secT = secT;
        this.CashMargin = CashMargin;
        this.ordId = ordId;
        this.sCode = sCode;
      }
      /// <summary>
      /// cancelPanelVMVMsg is called each time Invoke runs. The returned async posts nothing until
      /// it is started and the message computation has produced its value.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        // The literal "mvxHoge" is passed through as the panel argument.
        FSharpAsync<ViewMessage> arg00 = OrderUtil.cancelPanelVMVMsg(this.Commodity, this.sCode, "mvxHoge", this.secT, this.CashMargin, this.ordId);
        FSharpFunc<ViewMessage, FSharpAsync<Unit>> arg01 = new PostMessageAsync(this.@this);
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindViewMessageAsync(arg00, arg01));
      }
    }
  }
}
