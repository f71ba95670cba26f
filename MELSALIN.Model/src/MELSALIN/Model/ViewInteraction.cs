/*
 * Turns view dialogs into F# async computations that the model can wait on. Each public entry
 * point wraps a delayed builder object. When that object runs, it hands a post function to
 * CommonUtil.gurdedFromContinuations, and the post function sends a ViewMessage (VMAlert,
 * VMConfirm or VMSelectAction) through GlobalDef.postVMsg, carrying the continuations that end the
 * wait. Whatever handles that message therefore decides when, and with what value, the async
 * resumes. Each computation is then bound to a binder that re-returns the same result, so the
 * value supplied through the continuation reaches the caller unchanged.
 */
namespace MELSALIN.Model
{
  using System;
  using System.Diagnostics;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using MELSALIN.Common;
  
  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class ViewInteraction
  {
    /// <summary>
    /// Builds, but does not start, an async that posts an alert with the given text and button
    /// label. It finishes when the alert's success continuation is invoked by whatever handles the
    /// VMAlert message.
    /// </summary>
    [CompilationArgumentCounts(new int[]
    {
      1, 
      1
    })]
    public static FSharpAsync<Unit> showAlert(string message, string btnS)
    {
      // Delay defers all work to run time, so holding or reusing the returned value posts nothing.
      // Every run of it creates a new AlertAsync post.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ViewInteraction.AlertAsync(message, btnS));
    }

    /// <summary>
    /// Posts the alert at once on the calling thread and returns without waiting for it to close.
    /// </summary>
    public static void showAlertImmediate(string message, string btnS)
    {
      FSharpAsync.StartImmediate(showAlert(message, btnS), null);
    }
    
    /// <summary>
    /// Pair of labels read from Trading.Orders.ComparisonHelpers.ButtonLabels on every access; the
    /// value is not cached here.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static Tuple<string, string> okCancelS
    {
      get
      {
        return Trading.Orders.ComparisonHelpers.ButtonLabels;
      }
    }
    
    /// <summary>
    /// Works like showAlert, but the VMConfirm handler passes a bool to the success continuation,
    /// and that bool becomes the async's result. The handler also receives the error continuation,
    /// so it can fail the async instead.
    /// </summary>
    [CompilationArgumentCounts(new int[]
    {
      1, 
      2
    })]
    public static FSharpAsync<bool> showConfirm(string message, string okBtnS, string cancelBtnS)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new ViewInteraction.ConfirmAsync(message, okBtnS, cancelBtnS));
    }
    
    /// <summary>
    /// Wraps one choice so that picking it runs the caller's action and then cont, which resumes
    /// the waiting async; caption and flag pass through unchanged. For the choice ("Retry", a,
    /// true) the result is ("Retry", a-then-cont, true).
    /// </summary>
    internal static Tuple<string, FSharpFunc<Unit, Unit>, bool> MakeActionChoice(FSharpFunc<Unit, Unit> cont, string caption, FSharpFunc<Unit, Unit> action, bool flag)
    {
      return new Tuple<string, FSharpFunc<Unit, Unit>, bool>(caption, new ViewInteraction.ContinueAfterAction(cont, action), flag);
    }
    
    /// <summary>
    /// Shows a message with a list of choices and completes after the chosen choice's action has
    /// run. The array is read only when the async runs, not here.
    /// </summary>
    [CompilationArgumentCounts(new int[]
    {
      1, 
      1
    })]
    public static FSharpAsync<Unit> showSelectAction(string message, Tuple<string, FSharpFunc<Unit, Unit>, bool>[] actions)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ViewInteraction.SelectActionAsync(message, actions));
    }
    
    /// <summary>
    /// Shows an alert with a fixed "OK" label, and once that alert's async finishes, runs f and
    /// completes.
    /// </summary>
    [CompilationArgumentCounts(new int[]
    {
      1, 
      1, 
      1
    })]
    public static FSharpAsync<Unit> showOKAlertThen<TView>(string message, FSharpFunc<Unit, Unit> f, TView viewMsgF)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ViewInteraction.AlertThenAsync(message, f));
    }
    
    /// <summary>
    /// Sends VMClosePopup to viewMsgF only after the OK alert's async has finished, through
    /// ViewMessageHandler as the f of showOKAlertThen.
    /// </summary>
    [CompilationArgumentCounts(new int[]
    {
      1, 
      1
    })]
    public static FSharpAsync<Unit> showOKAlertThenClose(string message, FSharpFunc<ViewMessage, Unit> viewMsgF)
    {
      return ViewInteraction.showOKAlertThen<FSharpFunc<ViewMessage, Unit>>(message, new ViewInteraction.ViewMessageHandler(viewMsgF), viewMsgF);
    }
    
    /// <summary>
    /// Read from Trading.Orders.ComparisonHelpers.RetryOrOtherAlert on each access; as an async
    /// value it shows nothing until run.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpAsync<Unit> showErrRetryOrOther
    {
      get
      {
        return Trading.Orders.ComparisonHelpers.RetryOrOtherAlert;
      }
    }
    
    /// <summary>
    /// Same pattern as showErrRetryOrOther, taken from LoginInformAlert.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpAsync<Unit> showErrLoginInform
    {
      get
      {
        return Trading.Orders.ComparisonHelpers.LoginInformAlert;
      }
    }
    
    /// <summary>
    /// Logs the detailed error and returns an async that shows the user only the generic
    /// ErrorDef.errRetryOrOther text with an "OK" button, so exception details go to the log alone.
    /// </summary>
    [CompilationArgumentCounts(new int[]
    {
      1, 
      1
    })]
    public static FSharpAsync<Unit> exLogAlert(string logErrMsg, Exception ex)
    {
      // For logErrMsg "save failed" the log text is "save failed", a CRLF, "ex=", a CRLF, then
      // ex.ToString(), which includes the stack trace.
      string logText = logErrMsg + "\r\nex=\r\n" + ex.ToString();
      // Logging happens as soon as exLogAlert is called, even if the returned alert async is never
      // run.
      MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, logText);
      return ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
    }
    
    /// <summary>
    /// Post function handed to gurdedFromContinuations. It receives a triple of continuations and
    /// forwards only the first (success) to the alert, so the VMAlert message has no error path.
    /// </summary>
    [Serializable]
    internal sealed class AlertPost : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>>, Unit>
    {
      public string message;
      public string btnS;
      
      [DebuggerNonUserCode]
      internal AlertPost(string message, string btnS)
      {
        this.message = message;
        this.btnS = btnS;
      }
      
      public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>> tupledArg)
      {
        FSharpFunc<Unit, Unit> onSuccess = tupledArg.Item1;
        // Line-break markers in the text become "\n" before posting: "<br/>", "<br />" and the
        // literal four-character text backslash-r-backslash-n. For "A<br/>B" the message carries
        // "A", a newline, then "B".
        GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMAlert(message.Replace("<br/>", "\n").Replace("<br />", "\n").Replace("\\r\\n", "\n"), btnS, onSuccess));
        // Returning null gives the Unit value; the async's result comes later, through onSuccess.
        return null;
      }
    }
    
    /// <summary>
    /// Activation body that succeeds at once with unit; it serves as the trivial follow-up after
    /// the alert.
    /// </summary>
    [Serializable]
    internal sealed class SuccessUnitReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal SuccessUnitReturn()
      {
      }
      
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess(null);
      }
    }
    
    /// <summary>
    /// Binder for the alert. It ignores its input and returns an async that succeeds immediately,
    /// so binding with it leaves the alert's outcome unchanged.
    /// </summary>
    [Serializable]
    internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal UnitAsyncFactory()
      {
      }
      
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        return AsyncPrimitives.MakeAsync<Unit>(new ViewInteraction.SuccessUnitReturn());
      }
    }
    
    /// <summary>
    /// Runs computation, then the async that binder produces from its result, under the activation
    /// ctxt of the outer async.
    /// </summary>
    [Serializable]
    internal sealed class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      
      [DebuggerNonUserCode]
      internal BindUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
      }
    }
    
    [Serializable]
    internal sealed class AlertAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string message;
      public string btnS;
      
      [DebuggerNonUserCode]
      internal AlertAsync(string message, string btnS)
      {
        this.message = message;
        this.btnS = btnS;
      }
      
      /// <summary>
      /// Runs on each start of the async from showAlert and builds a new post-and-bind chain every
      /// time.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> computation = MELSALIN.Common.CommonUtil.gurdedFromContinuations<Unit, object>(new ViewInteraction.AlertPost(this.message, this.btnS));
        FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ViewInteraction.UnitAsyncFactory();
        return AsyncPrimitives.MakeAsync<Unit>(new ViewInteraction.BindUnitAsync(computation, binder));
      }
    }
    
    /// <summary>
    /// Forwards both success and error continuations in the VMConfirm message, so the confirm
    /// handler can either return a bool or raise an exception into the waiting async.
    /// </summary>
    [Serializable]
    internal sealed class ConfirmPost : FSharpFunc<Tuple<FSharpFunc<bool, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>>, Unit>
    {
      public string message;
      public string okBtnS;
      public string cancelBtnS;
      
      [DebuggerNonUserCode]
      internal ConfirmPost(string message, string okBtnS, string cancelBtnS)
      {
        this.message = message;
        this.okBtnS = okBtnS;
        this.cancelBtnS = cancelBtnS;
      }
      
      public override Unit Invoke(Tuple<FSharpFunc<bool, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>> tupledArg)
      {
        FSharpFunc<bool, Unit> onSuccess = tupledArg.Item1;
        FSharpFunc<Exception, Unit> onError = tupledArg.Item2;
        GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMConfirm(this.message, this.okBtnS, this.cancelBtnS, onSuccess, onError));
        return null;
      }
    }
    
    /// <summary>
    /// Activation body that succeeds with a stored bool, carrying the confirm answer forward.
    /// </summary>
    [Serializable]
    internal sealed class BoolSuccessReturn : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool result;
      
      [DebuggerNonUserCode]
      internal BoolSuccessReturn(bool result)
      {
        this.result = result;
      }
      
      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        return ctxt.OnSuccess(this.result);
      }
    }
    
    /// <summary>
    /// Binder for the confirm. It re-wraps the answer so the bound async returns exactly the bool
    /// that was supplied, true or false.
    /// </summary>
    [Serializable]
    internal sealed class BoolAsyncFactory : FSharpFunc<bool, FSharpAsync<bool>>
    {
      [DebuggerNonUserCode]
      internal BoolAsyncFactory()
      {
      }
      
      public override FSharpAsync<bool> Invoke(bool result)
      {
        return AsyncPrimitives.MakeAsync<bool>(new ViewInteraction.BoolSuccessReturn(result));
      }
    }
    
    /// <summary>
    /// Same bind pattern as BindUnitAsync, typed for bool.
    /// </summary>
    [Serializable]
    internal sealed class BindBoolAsync : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<bool> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<bool, FSharpAsync<bool>> binder;
      
      [DebuggerNonUserCode]
      internal BindBoolAsync(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<bool>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      
      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        return AsyncPrimitives.Bind<bool, bool>(ctxt, this.computation, this.binder);
      }
    }
    
    [Serializable]
    internal sealed class ConfirmAsync : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      public string message;
      public string okBtnS;
      public string cancelBtnS;
      
      [DebuggerNonUserCode]
      internal ConfirmAsync(string message, string okBtnS, string cancelBtnS)
      {
        this.message = message;
        this.okBtnS = okBtnS;
        this.cancelBtnS = cancelBtnS;
      }
      
      public override FSharpAsync<bool> Invoke(Unit unitVar)
      {
        // The post-and-bind steps mirror AlertAsync; only the result type differs.
        FSharpAsync<bool> computation = MELSALIN.Common.CommonUtil.gurdedFromContinuations<bool, object>(new ViewInteraction.ConfirmPost(this.message, this.okBtnS, this.cancelBtnS));
        FSharpFunc<bool, FSharpAsync<bool>> binder = new ViewInteraction.BoolAsyncFactory();
        return AsyncPrimitives.MakeAsync<bool>(new ViewInteraction.BindBoolAsync(computation, binder));
      }
    }
    
    [Serializable]
    internal sealed class SelectActionPost : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>>, Unit>
    {
      public string message;
      public Tuple<string, FSharpFunc<Unit, Unit>, bool>[] actions;
      
      [DebuggerNonUserCode]
      internal SelectActionPost(string message, Tuple<string, FSharpFunc<Unit, Unit>, bool>[] actions)
      {
        this.message = message;
        this.actions = actions;
      }
      
      /// <summary>
      /// Every choice is wrapped so that selecting it resumes the async. The error continuation
      /// travels in the message alongside the wrapped list.
      /// </summary>
      public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>> tupledArg)
      {
        FSharpFunc<Unit, Unit> onSuccess = tupledArg.Item1;
        FSharpFunc<Exception, Unit> onError = tupledArg.Item2;
        // A null array fails when the async runs, not when showSelectAction is called. The
        // exception names the parameter "array".
        if (this.actions == null)
        {
          throw new ArgumentNullException("array");
        }
        // A new array is filled, so the caller's array stays unmodified; an empty array produces
        // an empty choice list.
        Tuple<string, FSharpFunc<Unit, Unit>, bool>[] wrapped = new Tuple<string, FSharpFunc<Unit, Unit>, bool>[this.actions.Length];
        for (int index = 0; index < wrapped.Length; index = index + 1)
        {
          Tuple<string, FSharpFunc<Unit, Unit>, bool> action = this.actions[index];
          wrapped[index] = ViewInteraction.MakeActionChoice(onSuccess, action.Item1, action.Item2, action.Item3);
        }
        // The message carries no bare success continuation, so success is reachable only by
        // invoking one of the wrapped choices.
        GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMSelectAction(this.message, wrapped, onError));
        return null;
      }
    }
    
    /// <summary>
    /// This type and the next two repeat the unit succeed, factory and bind pattern for
    /// showSelectAction.
    /// </summary>
    [Serializable]
    internal sealed class SuccessUnitReturnAlt : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal SuccessUnitReturnAlt()
      {
      }
      
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess(null);
      }
    }
    
    [Serializable]
    internal sealed class UnitAsyncFactoryAlt : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal UnitAsyncFactoryAlt()
      {
      }
      
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        return AsyncPrimitives.MakeAsync<Unit>(new ViewInteraction.SuccessUnitReturnAlt());
      }
    }
    
    [Serializable]
    internal sealed class BindUnitAsyncAlt : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      
      [DebuggerNonUserCode]
      internal BindUnitAsyncAlt(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
      }
    }
    
    [Serializable]
    internal sealed class SelectActionAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string message;
      public Tuple<string, FSharpFunc<Unit, Unit>, bool>[] actions;
      
      [DebuggerNonUserCode]
      internal SelectActionAsync(string message, Tuple<string, FSharpFunc<Unit, Unit>, bool>[] actions)
      {
        this.message = message;
        this.actions = actions;
      }
      
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> computation = MELSALIN.Common.CommonUtil.gurdedFromContinuations<Unit, object>(new ViewInteraction.SelectActionPost(this.message, this.actions));
        FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ViewInteraction.UnitAsyncFactoryAlt();
        return AsyncPrimitives.MakeAsync<Unit>(new ViewInteraction.BindUnitAsyncAlt(computation, binder));
      }
    }
    
    /// <summary>
    /// Closure created by MakeActionChoice that pairs one choice's action with the continuation of
    /// the waiting async.
    /// </summary>
    [Serializable]
    internal sealed class ContinueAfterAction : FSharpFunc<Unit, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> cont;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> action;
      
      [DebuggerNonUserCode]
      internal ContinueAfterAction(FSharpFunc<Unit, Unit> cont, FSharpFunc<Unit, Unit> action)
      {
        this.cont = cont;
        this.action = action;
      }
      
      public override Unit Invoke(Unit unitVar0)
      {
        // The action runs first. If it throws, cont is never invoked and the waiting async does
        // not resume through this path.
        this.action.Invoke(null);
        return this.cont.Invoke(null);
      }
    }
    
    /// <summary>
    /// Binder for showOKAlertThen. After the alert finishes it runs Callback synchronously, then
    /// returns Zero so the async completes with unit.
    /// </summary>
    [Serializable]
    internal sealed class RunThenZero : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public FSharpFunc<Unit, Unit> Callback;
      
      [DebuggerNonUserCode]
      internal RunThenZero(FSharpFunc<Unit, Unit> callback)
      {
        this.Callback = callback;
      }
      
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        this.Callback.Invoke(null);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    
    [Serializable]
    internal sealed class BindUnitAsyncSecond : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      
      [DebuggerNonUserCode]
      internal BindUnitAsyncSecond(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
      }
    }
    
    [Serializable]
    internal sealed class AlertThenAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string message;
      public FSharpFunc<Unit, Unit> f;
      
      [DebuggerNonUserCode]
      internal AlertThenAsync(string message, FSharpFunc<Unit, Unit> f)
      {
        this.message = message;
        this.f = f;
      }
      
      /// <summary>
      /// The label "OK" is fixed here, so callers of showOKAlertThen cannot change it.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> computation = ViewInteraction.showAlert(this.message, "OK");
        FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ViewInteraction.RunThenZero(this.f);
        return AsyncPrimitives.MakeAsync<Unit>(new ViewInteraction.BindUnitAsyncSecond(computation, binder));
      }
    }
    
    [Serializable]
    internal sealed partial class ViewMessageHandler : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// Receives VMClosePopup once the alert's async has finished.
      /// </summary>
      public FSharpFunc<ViewMessage, Unit> viewMsgF;
      
      [DebuggerNonUserCode]
      internal ViewMessageHandler(FSharpFunc<ViewMessage, Unit> viewMsgF)
      {
        this.viewMsgF = viewMsgF;
      }

      // showOKAlertThenClose: after the alert, close the popup.
      public override Unit Invoke(Unit unitVar) => this.viewMsgF.Invoke(ViewMessage.VMClosePopup);
    }
  }
}
