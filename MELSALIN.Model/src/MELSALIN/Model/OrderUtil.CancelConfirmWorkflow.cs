/*
 * Builds the async steps for cancelling selected orders and for handling an amend result.
 * CancelConfirmWorkflow either runs DirectSelectCancel through execIfPassOK, or hands confirmX a
 * SelectCancelWorkflowFactory. That factory's delayed SelectCancelWorkflow calls doSeleCancel and
 * passes its pair of counts to ExecErrorToSuccessAsync. In Normal mode a count mismatch shows a
 * failure step before an empty success; in other modes count1 becomes an OrderCount message, and
 * errors are rewrapped as ERError. OrderAmendResultHandler maps an amend result to true or false
 * after running the matching follow-up, while the small Bind, Return and Complete classes are
 * single async steps over captured values.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Common;

namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    internal sealed partial class ExecErrorToSuccessAsync
      : FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>
    {
      /// <summary>
      /// Turns the raw cancel result, a pair of counts, into the order-result type, using the code
      /// and Execution captured from the (code, execMode) that SelectCancelWorkflow passes in.
      /// </summary>
      public override FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> Invoke(
        ExecResult<Tuple<int, int>, ORErrorValue> result)
      {
        if (result is ExecResult<Tuple<int, int>, ORErrorValue>.ERSuccess success)
        {
          var count1 = success.Item.Item1;
          var count2 = success.Item.Item2;
          // In Normal mode the counts are not reported as messages; the only visible effect is the
          // optional failure notice before the success built by CreateEmptySuccessAsync.
          if (Execution == BaseDef.ExecM.Normal)
          {
            // Counts that differ, such as 3 and 2, run ShowCancelFailedThen before the workflow
            // continues; equal counts, such as 3 and 3, use Zero, so nothing is shown.
            FSharpAsync<Unit> wait = count1 != count2
              ? AsyncPrimitives.MakeAsync<Unit>(new ShowCancelFailedThen(new MakeUnitCompletionAsync()))
              : ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            // Delay keeps CreateEmptySuccessAsync from running until it is bound, so the success
            // value is produced only after wait has finished.
            var delayed = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ExecResult<ORSuccessValue, ORErrorValue>>(
              new CreateEmptySuccessAsync());
            var next = new ReturnComputation(delayed);
            // Bind runs wait first and then next, so any failure notice comes before the result is
            // returned.
            return AsyncPrimitives.MakeAsync<ExecResult<ORSuccessValue, ORErrorValue>>(new BindSuccessThen(wait, next));
          }

          // Outside Normal mode the success carries two messages: Symbol with the captured code,
          // and OrderCount with count1 formatted in the invariant culture, e.g. 5 gives "5". Only
          // count1 is reported.
          var msgs = FSharpList<Tuple<string, FSharpOption<string>>>.Cons(
            new Tuple<string, FSharpOption<string>>("Symbol", FSharpOption<string>.Some(code)),
            FSharpList<Tuple<string, FSharpOption<string>>>.Cons(
              new Tuple<string, FSharpOption<string>>("OrderCount",
                FSharpOption<string>.Some(count1.ToString(CultureInfo.InvariantCulture))),
              FSharpList<Tuple<string, FSharpOption<string>>>.Empty));
          var value = ExecResult<ORSuccessValue, ORErrorValue>.NewERSuccess(
            new ORSuccessValue(new OResMsgsVal(msgs, false)));
          return AsyncPrimitives.MakeAsync<ExecResult<ORSuccessValue, ORErrorValue>>(new SuccessContinuation(value));
        }

        // Any result that is not ERSuccess is cast to ERError; a value of any other type would
        // make this cast throw InvalidCastException.
        var error = (ExecResult<Tuple<int, int>, ORErrorValue>.ERError) result;
        // The error payload is rewrapped rather than returned as is, because the success type
        // changes from the count pair to ORSuccessValue.
        var errorResult = ExecResult<ORSuccessValue, ORErrorValue>.NewERError(error.Item);
        return AsyncPrimitives.MakeAsync<ExecResult<ORSuccessValue, ORErrorValue>>(new SuccessCompletion(errorResult));
      }
    }

    /// <summary>
    /// Single async step that binds computation to binder; the public fields hold the values
    /// captured when the step was built.
    /// </summary>
    [Serializable]
    internal sealed class BindSelectCancelResult
      : FSharpFunc<AsyncActivation<ExecResult<ORSuccessValue, ORErrorValue>>, AsyncReturn>
    {
      public FSharpAsync<ExecResult<Tuple<int, int>, ORErrorValue>> computation;
      public FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>> binder;

      internal BindSelectCancelResult(FSharpAsync<ExecResult<Tuple<int, int>, ORErrorValue>> computation,
        FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      /// <summary>
      /// AsyncPrimitives.Bind starts computation on ctxt and continues with whatever async binder
      /// returns for its result.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<ExecResult<ORSuccessValue, ORErrorValue>> ctxt)
      {
        return AsyncPrimitives.Bind<ExecResult<ORSuccessValue, ORErrorValue>, ExecResult<Tuple<int, int>, ORErrorValue>>(
          ctxt, computation, binder);
      }
    }

    [Serializable]
    internal sealed class SelectCancelWorkflow
      : FSharpFunc<Unit, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>
    {
      public SelectCancel seleC;
      public string code;
      public string pass;
      public BaseDef.ExecM execMode;

      internal SelectCancelWorkflow(SelectCancel seleC, string code, string pass, BaseDef.ExecM execMode)
      {
        this.seleC = seleC;
        this.code = code;
        this.pass = pass;
        this.execMode = execMode;
      }

      public override FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> Invoke(Unit unitVar)
      {
        // A new SelectCancel copies ordIdList and routeKind from seleC but takes pass and execMode
        // from the call, so one selection can be run with whatever pass and mode the caller
        // supplies.
        var cancel = new SelectCancel(seleC.ordIdList, pass, execMode, seleC.routeKind);
        // Only the async for the cancel is built here; doSeleCancel's work runs when the returned
        // async is started and bound.
        var cancelResult = doSeleCancel(cancel);
        var binder = new ExecErrorToSuccessAsync(code, execMode);
        return AsyncPrimitives.MakeAsync<ExecResult<ORSuccessValue, ORErrorValue>>(
          new BindSelectCancelResult(cancelResult, binder));
      }
    }

    /// <summary>
    /// Two-argument action passed to confirmX as the cancel step; each call with a pass and an
    /// ExecM yields a fresh delayed cancel workflow.
    /// </summary>
    [Serializable]
    internal sealed class SelectCancelWorkflowFactory
      : OptimizedClosures.FSharpFunc<string, BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>
    {
      public SelectCancel seleC;
      public string code;

      internal SelectCancelWorkflowFactory(SelectCancel seleC, string code)
      {
        this.seleC = seleC;
        this.code = code;
      }

      public override FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> Invoke(string pass, BaseDef.ExecM execMode)
      {
        // Delay defers building and sending the cancel until the async is run, so invoking the
        // factory alone does nothing.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ExecResult<ORSuccessValue, ORErrorValue>>(
          new SelectCancelWorkflow(seleC, code, pass, execMode));
      }
    }

    /// <summary>
    /// Returns the single key OrderCount whatever flag is; it matches the message key that
    /// ExecErrorToSuccessAsync writes outside Normal mode.
    /// </summary>
    [Serializable]
    internal sealed class OrderCountKeys : FSharpFunc<bool, FSharpList<string>>
    {
      internal OrderCountKeys()
      {
      }

      public override FSharpList<string> Invoke(bool flag)
      {
        return FSharpList<string>.Cons("OrderCount", FSharpList<string>.Empty);
      }
    }

    /// <summary>
    /// Completes at once with unit, which F# represents as null.
    /// </summary>
    [Serializable]
    internal sealed class CompleteUnitAsync2 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      internal CompleteUnitAsync2()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess(null);
      }
    }

    [Serializable]
    internal sealed class ReturnUnitAsync2 : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      internal ReturnUnitAsync2()
      {
      }

      /// <summary>
      /// Gives a unit async for use as the binder after a unit computation, letting a workflow end
      /// with unit.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitValue)
      {
        return AsyncPrimitives.MakeAsync<Unit>(new CompleteUnitAsync2());
      }
    }

    [Serializable]
    internal sealed class BindUnitAsync4 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation;
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      internal BindUnitAsync4(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      /// <summary>
      /// Runs computation, then the unit async produced by binder.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }

    /// <summary>
    /// Entry point for cancelling the selected orders, with or without a confirmation step; the
    /// fields are the captured arguments.
    /// </summary>
    [Serializable]
    internal sealed class CancelConfirmWorkflow<TOrgVM> : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public bool omitConfirm;
      public SelectCancel seleC;
      public BaseDef.SecT secT;
      public BaseDef.Side side;
      public FSharpFunc<Unit, Unit> afterF;
      public TOrgVM orgVM;
      public FSharpFunc<ViewMessage, Unit> viewMessageHandler;
      public string sName;
      public string sCode;
      public string code;
      public BaseDef.Commodity commodity;
      public string btnS;

      internal CancelConfirmWorkflow(bool omitConfirm, SelectCancel seleC, BaseDef.SecT secT, BaseDef.Side side,
        FSharpFunc<Unit, Unit> afterF, TOrgVM orgVM, FSharpFunc<ViewMessage, Unit> viewMessageHandler, string sName,
        string sCode, string code, BaseDef.Commodity commodity, string btnS)
      {
        this.omitConfirm = omitConfirm;
        this.seleC = seleC;
        this.secT = secT;
        this.side = side;
        this.afterF = afterF;
        this.orgVM = orgVM;
        this.viewMessageHandler = viewMessageHandler;
        this.sName = sName;
        this.sCode = sCode;
        this.code = code;
        this.commodity = commodity;
        this.btnS = btnS;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // With omitConfirm set, no confirmation is shown: execIfPassOK runs DirectSelectCancel
        // with afterF, and the factory and OrderCountKeys path is not used.
        if (omitConfirm)
        {
          var cancelAsync = execIfPassOK(new DirectSelectCancel(seleC), afterF);
          return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsync3(cancelAsync, new MakeUnitAsync()));
        }

        // The dialog title is joined from two literals, and the same cancel label is passed again
        // as the action text and to toAlertS.
        var confirmTitle = "取消" + "確認";
        // confirmX receives the selected side as Some(side) inside a Subject, the factory as the
        // cancel action and OrderCountKeys for the result keys; the order source in
        // OCTSelectCancel is Board with Side.Buy rather than the side field.
        var confirmAsync = confirmX<FSharpFunc<Unit, Unit>, TOrgVM>(commodity, secT, code, sCode, sName,
          new CommonUtil.Subject<FSharpOption<BaseDef.Side>>(FSharpOption<BaseDef.Side>.Some(side)), null,
          confirmTitle, "取消", btnS, new SelectCancelWorkflowFactory(seleC, code), new OrderCountKeys(),
          toAlertS("取消", commodity), OCType.NewOCTSelectCancel(OrderSrc.NewOSBoard(BaseDef.Side.Buy)), afterF,
          orgVM, viewMessageHandler);
        // confirmX's async is followed by ReturnUnitAsync2, so the workflow completes with unit
        // once confirmX's async has completed.
        return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsync4(confirmAsync, new ReturnUnitAsync2()));
      }
    }

    [Serializable]
    internal sealed class ReturnTrueContinuation2 : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      internal ReturnTrueContinuation2()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        // Fixed continuation that completes with true, used after a successful amend follow-up.
        return ctxt.OnSuccess(true);
      }
    }

    [Serializable]
    internal sealed class TrueAsyncFactory2 : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      internal TrueAsyncFactory2()
      {
      }

      public override FSharpAsync<bool> Invoke(Unit unitValue)
      {
        return AsyncPrimitives.MakeAsync<bool>(new ReturnTrueContinuation2());
      }
    }

    [Serializable]
    internal sealed class BindUnitToBoolAsync2 : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation;
      public FSharpFunc<Unit, FSharpAsync<bool>> binder;

      internal BindUnitToBoolAsync2(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        // Runs a unit computation, then the bool async from binder; BindBoolAsync has the same
        // shape and is used on the error path.
        return AsyncPrimitives.Bind<bool, Unit>(ctxt, computation, binder);
      }
    }

    [Serializable]
    internal sealed class ReturnFalseContinuation2 : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      internal ReturnFalseContinuation2()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        // Fixed continuation that completes with false, used after error handling.
        return ctxt.OnSuccess(false);
      }
    }

    [Serializable]
    internal sealed class FalseAsyncFactory2 : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      internal FalseAsyncFactory2()
      {
      }

      public override FSharpAsync<bool> Invoke(Unit unitValue)
      {
        return AsyncPrimitives.MakeAsync<bool>(new ReturnFalseContinuation2());
      }
    }

    [Serializable]
    internal sealed class BindBoolAsync : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation;
      public FSharpFunc<Unit, FSharpAsync<bool>> binder;

      internal BindBoolAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        return AsyncPrimitives.Bind<bool, Unit>(ctxt, computation, binder);
      }
    }

    /// <summary>
    /// Maps an amend result to a bool for the caller: true after the success follow-up, false after
    /// the error handling.
    /// </summary>
    [Serializable]
    internal sealed class OrderAmendResultHandler
      : FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<bool>>
    {
      public BaseDef.Commodity commodity;
      public string code;
      public OrderSrc ordSrc;
      public FSharpFunc<ViewMessage, Unit> viewMessageHandler;

      internal OrderAmendResultHandler(BaseDef.Commodity commodity, string code, OrderSrc ordSrc,
        FSharpFunc<ViewMessage, Unit> viewMessageHandler)
      {
        this.commodity = commodity;
        this.code = code;
        this.ordSrc = ordSrc;
        this.viewMessageHandler = viewMessageHandler;
      }

      public override FSharpAsync<bool> Invoke(ExecResult<ORSuccessValue, ORErrorValue> result)
      {
        if (result is ExecResult<ORSuccessValue, ORErrorValue>.ERSuccess)
        {
          // On success, afterOrdAction runs with the 訂正 label and flag true, and true is returned
          // only after that async completes.
          var afterAction = afterOrdAction(commodity, code, "訂正", ordSrc, true, viewMessageHandler);
          return AsyncPrimitives.MakeAsync<bool>(new BindUnitToBoolAsync2(afterAction, new TrueAsyncFactory2()));
        }

        // Any result that is not ERSuccess is cast to ERError, as in ExecErrorToSuccessAsync; a
        // value of another type would throw here.
        var error = (ExecResult<ORSuccessValue, ORErrorValue>.ERError) result;
        var errorAction = handleOrdErr(error.Item);
        // False is returned only after the async from handleOrdErr has completed.
        return AsyncPrimitives.MakeAsync<bool>(new BindBoolAsync(errorAction, new FalseAsyncFactory2()));
      }
    }
  }
}
