/*
 * Closure classes that drive the sell-order flow of a SimpleOrderVM as chained F# async steps,
 * plus small adapters for currying, event wiring and arithmetic. WaitSetRuleEventStep sets the
 * view-model state and waits for a set-rule or close event, then hands the outcome to
 * ProfitLossValidationStep. That step either alerts and loops back through waitSetRule, or passes
 * sellOrd into ifChecked. WaitSellOrderTypeStep works the same way over three events, using
 * OrderChoiceContinuation. Every step shares the captured view-model instance and Position, and
 * each wait is joined to its handler through AsyncPrimitives.Bind inside MakeAsync.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace App.OrderFlow {
  internal static partial class OrderAsyncHelpers {
    /// <summary>
    /// Last link of the curried wrapper chain. It forwards the final string argument to Inner and
    /// returns Inner's result unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringPipeClosure : FSharpFunc<string, string> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      [DebuggerNonUserCode]
      internal StringPipeClosure(FSharpFunc<string, string> inner) {
        this.Inner = inner;
      }

      public override string Invoke(string arg) {
        return this.Inner.Invoke(arg);
      }
    }

    /// <summary>
    /// Wraps a curried decimal -&gt; string -&gt; string function. Applying the decimal calls Inner
    /// at once and wraps the partial result in a StringPipeClosure.
    /// </summary>
    [Serializable]
    internal sealed class DecimalStringClosure : FSharpFunc<decimal, FSharpFunc<string, string>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<decimal, FSharpFunc<string, string>> Inner;

      [DebuggerNonUserCode]
      internal DecimalStringClosure(FSharpFunc<decimal, FSharpFunc<string, string>> inner) {
        this.Inner = inner;
      }

      /// <summary>
      /// Inner is applied as soon as the decimal arrives, so any work Inner does on partial
      /// application happens here, not when the final string is supplied.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(decimal arg) {
        FSharpFunc<string, string> func = this.Inner.Invoke(arg);
        return new StringPipeClosure(func);
      }
    }

    /// <summary>
    /// Same wrapping pattern one level up: applying a string yields a DecimalStringClosure around
    /// Inner's partial result.
    /// </summary>
    [Serializable]
    internal sealed class StringDecimalClosure : FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> Inner;

      [DebuggerNonUserCode]
      internal StringDecimalClosure(FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> inner) {
        this.Inner = inner;
      }

      public override FSharpFunc<decimal, FSharpFunc<string, string>> Invoke(string arg) {
        FSharpFunc<decimal, FSharpFunc<string, string>> func = this.Inner.Invoke(arg);
        return new DecimalStringClosure(func);
      }
    }

    /// <summary>
    /// Outermost wrapper of the chain. Invoke("a") gives a StringDecimalClosure, then .Invoke("b")
    /// gives a DecimalStringClosure, then .Invoke(1.5m) gives a StringPipeClosure, and .Invoke("c")
    /// returns whatever the original four-argument function returns for ("a", "b", 1.5m, "c").
    /// </summary>
    [Serializable]
    internal sealed class TwoStringDecimalClosure : FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>> Inner;

      [DebuggerNonUserCode]
      internal TwoStringDecimalClosure(FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>> inner) {
        this.Inner = inner;
      }

      public override FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> Invoke(string arg) {
        FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> func = this.Inner.Invoke(arg);
        return new StringDecimalClosure(func);
      }
    }

    [Serializable]
    internal sealed partial class SellOrderFunc : global::
        Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::
        MELSALIN.Model.OrderUtil.Order, decimal, global::
        System.Tuple<global::
        MELSALIN.Model.OrderUtil.Order, string, decimal>> {
      /// <summary>
      /// The view-model and the position captured when the closure is built. Every Invoke reads
      /// these fields, so later changes to the fields would affect later calls.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;
      public global::
          MELSALIN.Model.CommonType.PosSum Position;

      internal SellOrderFunc(global::ElnoRex.FS.SimpleOrderVM @this, global::MELSALIN.Model.CommonType.PosSum Position) { this.@this = @this; this.Position = Position; }

      public override global::
          System.Tuple<global::
          MELSALIN.Model.OrderUtil.Order, string, decimal> Invoke(global::
          MELSALIN.Model.OrderUtil.Order order, decimal curP) {
        // Two-argument order callback handed to ifChecked. It supplies the captured Position as
        // the first argument of sellOrd, so callers pass only the order and the current price.
        return this.@this.sellOrd(Position, order, curP);
      }
    }

    [Serializable]
    internal sealed partial class OrderChoiceContinuation : FSharpFunc<FSharpChoice<Unit, Unit, Unit>, global::
        Microsoft.FSharp.Control.FSharpAsync<Unit>> {
      /// <summary>
      /// Fields captured from WaitSellOrderTypeStep. The continuation acts on this view-model and
      /// position once one of the three awaited events fires.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;
      public global::
          MELSALIN.Model.CommonType.PosSum Position;

      internal OrderChoiceContinuation(global::ElnoRex.FS.SimpleOrderVM @this, global::MELSALIN.Model.CommonType.PosSum Position) { this.@this = @this; this.Position = Position; }

      /// <summary>
      /// In WaitSellOrderTypeStep the cases map in observable order: Choice1Of3 is _seleSetRuleEvt,
      /// Choice2Of3 is _seleOrderEvt, and Choice3Of3 is _closeEvt.
      /// </summary>
      public override global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(FSharpChoice<Unit, Unit, Unit> choiceArg) {
        FSharpChoice<Unit, Unit, Unit> choice = choiceArg;
        // Set-rule event: the flow switches to waitSetRule for the same position.
        bool flag = choice is FSharpChoice<Unit, Unit, Unit>.Choice1Of3;
        if (flag) {
          global::
          ElnoRex.FS.SimpleOrderVM vm = this.@this;
          global::
          MELSALIN.Model.CommonType.PosSum p = this.Position;
          global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> async = vm.waitSetRule(p);
          return async;
        }
        else {
          bool flag2 = choice is FSharpChoice<Unit, Unit, Unit>.Choice2Of3;
          // Neither the first nor the second case leaves only Choice3Of3, the close event, which
          // ends the flow.
          if (!flag2) {
            global::
            ElnoRex.FS.SimpleOrderVM vm2 = this.@this;
            // close() runs synchronously while the continuation is being invoked, before the empty
            // async below is returned or run.
            vm2.close();
            // Zero() is an async that completes with unit at once, so the bound chain finishes
            // here and no further wait starts.
            FSharpAsyncBuilder asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            global::
            Microsoft.FSharp.Control.FSharpAsync<Unit> async2 = asyncBuilder.Zero();
            return async2;
          }
          else {
            global::
            ElnoRex.FS.SimpleOrderVM vm3 = this.@this;
            // Order event. pToUnitQty and waitSeleOrdType are called eagerly here, while the
            // arguments are built and before ifChecked is entered.
            var some = FSharpOption<decimal>.Some(this.@this.pToUnitQty(Position));
            FSharpOption<global::
                MELSALIN.Model.CommonType.PosSum> some2 = FSharpOption<global::
                MELSALIN.Model.CommonType.PosSum>.Some(Position);
            // Order builder passed to ifChecked. It has the same behaviour as
            // SellOrderCheckedFunc.
            var cont = new SellOrderFunc(this.@this, Position);
            global::
            Microsoft.FSharp.Control.FSharpAsync<Unit> async3 = this.@this.waitSeleOrdType(Position);
            // ifChecked receives the unit quantity, the position, the sell-order builder and an
            // async that returns to waiting for the order type. Which of these it uses is decided
            // inside ifChecked.
            global::
            Microsoft.FSharp.Control.FSharpAsync<Unit> async4 = vm3.ifChecked(some, some2, cont, async3);
            return async4;
          }
        }
      }
    }

    /// <summary>
    /// Adapts AsyncPrimitives.Bind for a three-way choice computation. When MakeAsync runs it, the
    /// computation runs first, and its result is passed to binder, whose async then continues on
    /// the same activation context.
    /// </summary>
    [Serializable]
    internal sealed class AsyncBindStep : FSharpFunc<global::
        Microsoft.FSharp.Control.AsyncActivation<Unit>, global::
        Microsoft.FSharp.Control.AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          Microsoft.FSharp.Control.FSharpAsync<FSharpChoice<Unit, Unit, Unit>> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpChoice<Unit, Unit, Unit>, global::
          Microsoft.FSharp.Control.FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal AsyncBindStep(global::
          Microsoft.FSharp.Control.FSharpAsync<FSharpChoice<Unit, Unit, Unit>> computation, FSharpFunc<FSharpChoice<Unit, Unit, Unit>, global::
          Microsoft.FSharp.Control.FSharpAsync<Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override global::
          Microsoft.FSharp.Control.AsyncReturn Invoke(global::
          Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
        // ctxt carries the continuation, the exception handler and the cancellation for the whole
        // bound chain, so the binder's async finishes through the same caller.
        return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Entry step that waits for the user to choose between setting a rule, ordering, or closing.
    /// </summary>
    [Serializable]
    internal sealed class WaitSellOrderTypeStep : FSharpFunc<Unit, global::
        Microsoft.FSharp.Control.FSharpAsync<Unit>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;
      public global::
          MELSALIN.Model.CommonType.PosSum Position;

      internal WaitSellOrderTypeStep(global::ElnoRex.FS.SimpleOrderVM @this, global::MELSALIN.Model.CommonType.PosSum Position) { this.@this = @this; this.Position = Position; }

      public override global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) {
        global::
        ElnoRex.FS.SimpleOrderVM vm = this.@this;
        // The state is assigned when Invoke is called, which is before the returned async is run
        // and before any subscription to the events.
        vm._stateSub.Value = global::
        ElnoRex.FS.SimpleOrdState.WaitSeleOrderType;
        global::
        System.IObservable<Unit> observable = this.@this._seleSetRuleEvt.Publish;
        global::
        System.IObservable<Unit> observable2 = this.@this._seleOrderEvt.Publish;
        global::
        System.IObservable<Unit> observable3 = this.@this._closeEvt.Publish;
        // Completes with the case of whichever of the three observables fires first. The argument
        // order fixes the Choice1Of3, Choice2Of3 and Choice3Of3 mapping that
        // OrderChoiceContinuation relies on.
        global::
        Microsoft.FSharp.Control.FSharpAsync<FSharpChoice<Unit, Unit, Unit>> async = FSharp.Control.ObservableExtensions.AwaitObservable(observable, observable2, observable3);
        var cont = new OrderChoiceContinuation(this.@this, Position);
        // MakeAsync makes the bind cold: the events are awaited only when the returned async is
        // started.
        global::
        Microsoft.FSharp.Control.FSharpAsync<Unit> async2 = AsyncPrimitives.MakeAsync(new AsyncBindStep(async, cont));
        return async2;
      }
    }

    [Serializable]
    internal sealed partial class WaitSetRuleStep : FSharpFunc<Unit, global::
        Microsoft.FSharp.Control.FSharpAsync<Unit>> {
      /// <summary>
      /// Delays the waitSetRule call until unit arrives, so the wait for the set-rule event starts
      /// only after the preceding async, the alert, has completed.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;
      public global::
          MELSALIN.Model.CommonType.PosSum Position;

      internal WaitSetRuleStep(global::ElnoRex.FS.SimpleOrderVM @this, global::MELSALIN.Model.CommonType.PosSum Position) { this.@this = @this; this.Position = Position; }

      public override global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitArg) {
        global::
        ElnoRex.FS.SimpleOrderVM vm = this.@this;
        global::
        MELSALIN.Model.CommonType.PosSum p = this.Position;
        global::
        Microsoft.FSharp.Control.FSharpAsync<Unit> async = vm.waitSetRule(p);
        return async;
      }
    }

    /// <summary>
    /// Same Bind adapter as AsyncBindStep, but for a unit-returning computation. It is used to
    /// sequence the alert before the return to waitSetRule.
    /// </summary>
    [Serializable]
    internal sealed class AsyncUnitBindStep : FSharpFunc<global::
        Microsoft.FSharp.Control.AsyncActivation<Unit>, global::
        Microsoft.FSharp.Control.AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, global::
          Microsoft.FSharp.Control.FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal AsyncUnitBindStep(global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> computation, FSharpFunc<Unit, global::
          Microsoft.FSharp.Control.FSharpAsync<Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override global::
          Microsoft.FSharp.Control.AsyncReturn Invoke(global::
          Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
      }
    }

    [Serializable]
    internal sealed partial class SellOrderCheckedFunc : global::
        Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::
        MELSALIN.Model.OrderUtil.Order, decimal, global::
        System.Tuple<global::
        MELSALIN.Model.OrderUtil.Order, string, decimal>> {
      /// <summary>
      /// Has the same body as SellOrderFunc. It is the order builder for the branch where the
      /// profit/loss inputs passed validation.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;
      public global::
          MELSALIN.Model.CommonType.PosSum Position;

      internal SellOrderCheckedFunc(global::ElnoRex.FS.SimpleOrderVM @this, global::MELSALIN.Model.CommonType.PosSum Position) { this.@this = @this; this.Position = Position; }

      public override global::
          System.Tuple<global::
          MELSALIN.Model.OrderUtil.Order, string, decimal> Invoke(global::
          MELSALIN.Model.OrderUtil.Order order, decimal curP) {
        return this.@this.sellOrd(Position, order, curP);
      }
    }

    [Serializable]
    internal sealed partial class ProfitLossValidationStep : FSharpFunc<FSharpChoice<Unit, Unit>, global::
        Microsoft.FSharp.Control.FSharpAsync<Unit>> {
      /// <summary>
      /// Handles the outcome of WaitSetRuleEventStep. Choice1Of2 is _setRuleEvt and Choice2Of2 is
      /// _closeEvt.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;
      public global::
          MELSALIN.Model.CommonType.PosSum Position;

      internal ProfitLossValidationStep(global::ElnoRex.FS.SimpleOrderVM @this, global::MELSALIN.Model.CommonType.PosSum Position) { this.@this = @this; this.Position = Position; }

      public override global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(FSharpChoice<Unit, Unit> choiceArg) {
        bool flag = choiceArg is FSharpChoice<Unit, Unit>.Choice1Of2;
        if (flag) {
          // Reads the current checkbox and number-box values at the moment the set-rule event is
          // handled, not when the wait started.
          bool useProfit = this.@this._useProfitSub.Value;
          FSharpOption<decimal> profitOpt = this.@this._profitNBox.NumOpt;
          bool useLoss = this.@this._useLossSub.Value;
          FSharpOption<decimal> lossOpt = this.@this._lossNBox.NumOpt;
          // A box counts as zero only when it is enabled and holds Some 0. An enabled box with no
          // number (None) does not count as zero here.
          bool profitIsZero = useProfit && profitOpt != null && profitOpt.Value == 0m;
          bool lossIsZero = useLoss && lossOpt != null && lossOpt.Value == 0m;
          // Alert cases: both boxes off; or an enabled box set to 0. Example: useProfit=true with
          // profit=Some 0 and useLoss=true with loss=Some 5 alerts. useProfit=true with
          // profit=Some 10 and useLoss=false passes.
          bool needAlert = (!useProfit && !useLoss) || profitIsZero || lossIsZero;

          if (needAlert) {
            string text;
            // The alert text depends only on secT. A US stock (whose stop-loss box is hidden) gets
            // the first message and every other SecT gets the second.
            if (this.@this.secT == global::
                MELSALIN.Model.BaseDef.SecT.US_Kabushiki) {
              text = "儲けを入力してください";
            }
            else {
              text = "儲け、または損を入力してください";
            }
            string text2 = text;
            // Builds the alert with a single "OK" button. Nothing further happens until that async
            // completes inside the bind below.
            global::
            Microsoft.FSharp.Control.FSharpAsync<Unit> async = global::
            MELSALIN.Model.ViewInteraction.showAlert(text2, "OK");
            // After the alert, the flow loops back to waiting for the set-rule event for the same
            // position, so the user can correct the inputs.
            var cont = new WaitSetRuleStep(this.@this, Position);
            global::
            Microsoft.FSharp.Control.FSharpAsync<Unit> async2 = AsyncPrimitives.MakeAsync(new AsyncUnitBindStep(async, cont));
            return async2;
          }
          else {
            global::
            ElnoRex.FS.SimpleOrderVM vm = this.@this;
            // Same argument pattern as the order branch of OrderChoiceContinuation. Here the async
            // passed last is waitSetRule rather than waitSeleOrdType.
            var some = FSharpOption<decimal>.Some(this.@this.pToUnitQty(Position));
            FSharpOption<global::
                MELSALIN.Model.CommonType.PosSum> some2 = FSharpOption<global::
                MELSALIN.Model.CommonType.PosSum>.Some(Position);
            var cont2 = new SellOrderCheckedFunc(this.@this, Position);
            // This waitSetRule async is built eagerly as an argument. Whether it runs depends on
            // ifChecked.
            global::
            Microsoft.FSharp.Control.FSharpAsync<Unit> async3 = this.@this.waitSetRule(Position);
            global::
            Microsoft.FSharp.Control.FSharpAsync<Unit> async4 = vm.ifChecked(some, some2, cont2, async3);
            return async4;
          }
        }
        else {
          global::
          ElnoRex.FS.SimpleOrderVM vm2 = this.@this;
          // Close event: the view-model is closed at once and an empty async ends the chain.
          vm2.close();
          FSharpAsyncBuilder asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
          global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> async5 = asyncBuilder.Zero();
          return async5;
        }
      }
    }

    /// <summary>
    /// Bind adapter for the two-way set-rule/close wait, with the same activation semantics as
    /// AsyncBindStep.
    /// </summary>
    [Serializable]
    internal sealed class AsyncChoiceBindStep : FSharpFunc<global::
        Microsoft.FSharp.Control.AsyncActivation<Unit>, global::
        Microsoft.FSharp.Control.AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          Microsoft.FSharp.Control.FSharpAsync<FSharpChoice<Unit, Unit>> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpChoice<Unit, Unit>, global::
          Microsoft.FSharp.Control.FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal AsyncChoiceBindStep(global::
          Microsoft.FSharp.Control.FSharpAsync<FSharpChoice<Unit, Unit>> computation, FSharpFunc<FSharpChoice<Unit, Unit>, global::
          Microsoft.FSharp.Control.FSharpAsync<Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override global::
          Microsoft.FSharp.Control.AsyncReturn Invoke(global::
          Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Step that enters the set-rule state and waits for either the set-rule event or the close
    /// event.
    /// </summary>
    [Serializable]
    internal sealed class WaitSetRuleEventStep : FSharpFunc<Unit, global::
        Microsoft.FSharp.Control.FSharpAsync<Unit>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;
      public global::
          MELSALIN.Model.CommonType.PosSum Position;

      internal WaitSetRuleEventStep(global::ElnoRex.FS.SimpleOrderVM @this, global::MELSALIN.Model.CommonType.PosSum Position) { this.@this = @this; this.Position = Position; }

      public override global::
          Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) {
        global::
        ElnoRex.FS.SimpleOrderVM vm = this.@this;
        // As in WaitSellOrderTypeStep, the state changes on Invoke, before the returned async
        // subscribes to anything.
        vm._stateSub.Value = global::
        ElnoRex.FS.SimpleOrdState.WaitSetRule;
        global::
        System.IObservable<Unit> observable = this.@this._setRuleEvt.Publish;
        global::
        System.IObservable<Unit> observable2 = this.@this._closeEvt.Publish;
        // Argument order defines the choice mapping: _setRuleEvt becomes Choice1Of2 and _closeEvt
        // becomes Choice2Of2.
        global::
        Microsoft.FSharp.Control.FSharpAsync<FSharpChoice<Unit, Unit>> async = FSharp.Control.ObservableExtensions.AwaitObservable(observable, observable2);
        // ProfitLossValidationStep may route back through waitSetRule, so this set-rule wait can
        // repeat until inputs pass or close fires.
        var cont = new ProfitLossValidationStep(this.@this, Position);
        global::
        Microsoft.FSharp.Control.FSharpAsync<Unit> async2 = AsyncPrimitives.MakeAsync(new AsyncChoiceBindStep(async, cont));
        return async2;
      }
    }

    /// <summary>
    /// Add half of an add/remove pair that exposes the Subject's Changed event to F# event code. It
    /// attaches the given handler delegate.
    /// </summary>
    [Serializable]
    internal sealed class SubscribeChangedHandler : FSharpFunc<global::
        Microsoft.FSharp.Control.FSharpHandler<global::
        System.Tuple<string, global::
        MELSALIN.Model.BaseDef.ExchangeCode>>, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          MELSALIN.Common.CommonUtil.Subject<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>> eventTarget;

      [DebuggerNonUserCode]
      internal SubscribeChangedHandler(global::
          MELSALIN.Common.CommonUtil.Subject<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>> eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(global::
          Microsoft.FSharp.Control.FSharpHandler<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>> eventDelegate) {
        global::
        MELSALIN.Common.CommonUtil.Subject<global::
        System.Tuple<string, global::
        MELSALIN.Model.BaseDef.ExchangeCode>> eventTarget = this.eventTarget;
        // Standard C# event semantics apply: adding the same delegate twice registers it twice,
        // and each registration fires.
        eventTarget.Changed += eventDelegate;
        // Unit is represented as null at runtime, so null is the unit return value.
        return null;
      }
    }

    /// <summary>
    /// Remove half of the pair. Removal matches by delegate equality, so the delegate passed here
    /// must be the one that was added; a fresh one from HandlerFactory will not match.
    /// </summary>
    [Serializable]
    internal sealed class UnsubscribeChangedHandler : FSharpFunc<global::
        Microsoft.FSharp.Control.FSharpHandler<global::
        System.Tuple<string, global::
        MELSALIN.Model.BaseDef.ExchangeCode>>, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          MELSALIN.Common.CommonUtil.Subject<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>> eventTarget;

      [DebuggerNonUserCode]
      internal UnsubscribeChangedHandler(global::
          MELSALIN.Common.CommonUtil.Subject<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>> eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(global::
          Microsoft.FSharp.Control.FSharpHandler<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>> eventDelegate) {
        global::
        MELSALIN.Common.CommonUtil.Subject<global::
        System.Tuple<string, global::
        MELSALIN.Model.BaseDef.ExchangeCode>> eventTarget = this.eventTarget;
        // Removing a delegate that is not registered leaves Changed unchanged and does not throw.
        eventTarget.Changed -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried F# callback (sender, then a string/ExchangeCode pair) to the two-parameter
    /// signature that FSharpHandler requires.
    /// </summary>
    [Serializable]
    [SpecialName]
    internal sealed class CallbackDelegateInvoker {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>, Unit>> callback;

      public CallbackDelegateInvoker(FSharpFunc<object, FSharpFunc<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>, Unit>> callback) {
        this.callback = callback;
      }

      internal void Invoke(object delegateArg0, global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode> delegateArg1) {
        // InvokeFast applies both arguments in one call when callback is an optimized two-argument
        // closure. Otherwise it applies the sender first and then the pair to the returned
        // function.
        FSharpFunc<object, global::
        System.Tuple<string, global::
        MELSALIN.Model.BaseDef.ExchangeCode>>.InvokeFast(this.callback, delegateArg0, delegateArg1);
      }
    }

    /// <summary>
    /// Converts a curried callback into an FSharpHandler delegate that SubscribeChangedHandler and
    /// UnsubscribeChangedHandler can accept.
    /// </summary>
    [Serializable]
    internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<global::
        System.Tuple<string, global::
        MELSALIN.Model.BaseDef.ExchangeCode>, Unit>>, global::
        Microsoft.FSharp.Control.FSharpHandler<global::
        System.Tuple<string, global::
        MELSALIN.Model.BaseDef.ExchangeCode>>> {
      [DebuggerNonUserCode]
      internal HandlerFactory() {
      }

      public override global::
          Microsoft.FSharp.Control.FSharpHandler<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>> Invoke(FSharpFunc<object, FSharpFunc<global::
          System.Tuple<string, global::
          MELSALIN.Model.BaseDef.ExchangeCode>, Unit>> callback) {
        // Each call creates a new invoker instance, so two handlers built from the same callback
        // are distinct delegates and do not compare equal.
        var del = new CallbackDelegateInvoker(callback);
        return new global::
            Microsoft.FSharp.Control.FSharpHandler<global::
            System.Tuple<string, global::
            MELSALIN.Model.BaseDef.ExchangeCode>>(del.Invoke);
      }
    }

    /// <summary>
    /// Partially applied multiplication: the factor is fixed at construction and the argument is
    /// supplied later.
    /// </summary>
    [Serializable]
    internal sealed class DecimalMultiplier : FSharpFunc<decimal, decimal> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public decimal Factor;

      [DebuggerNonUserCode]
      internal DecimalMultiplier(decimal factor) {
        this.Factor = factor;
      }

      public override decimal Invoke(decimal y) {
        // Example: Factor=100 and y=2.5 gives 250.0. decimal multiplication throws
        // OverflowException if the product exceeds the decimal range.
        return this.Factor * y;
      }
    }

    /// <summary>
    /// Order builder like SellOrderFunc, but it captures only the view-model and calls nariOrd with
    /// no position.
    /// </summary>
    [Serializable]
    internal sealed class NariOrderFunc : global::
        Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::
        MELSALIN.Model.OrderUtil.Order, decimal, global::
        System.Tuple<global::
        MELSALIN.Model.OrderUtil.Order, string, decimal>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public global::
          ElnoRex.FS.SimpleOrderVM @this;

      internal NariOrderFunc(global::ElnoRex.FS.SimpleOrderVM @this) { this.@this = @this; }

      public override global::
          System.Tuple<global::
          MELSALIN.Model.OrderUtil.Order, string, decimal> Invoke(global::
          MELSALIN.Model.OrderUtil.Order order, decimal curP) {
        // Forwards the order and the current price unchanged and returns nariOrd's (order, string,
        // decimal) tuple as is.
        return this.@this.nariOrd(order, curP);
      }
    }
  }
}
