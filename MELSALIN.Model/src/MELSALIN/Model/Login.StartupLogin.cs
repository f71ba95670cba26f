/*
 * Builds the startup login flow as a chain of F# async steps: each Bind class pairs a computation
 * with a binder and hands both to AsyncPrimitives.Bind, and each Success class ends a step by
 * passing a stored value to the activation. In the credential path, the token request result goes
 * to HandleAutoLoginResult. On error it shows an alert and then falls back to the shared
 * asOpenOrNotLogin async. On success it builds an account user, runs afterLogin, and
 * HandleAfterLogin maps that outcome to auto-login, stop-app or the fallback.
 * ToOpenOrNotLoginStartup separately runs toOpenOrNotLogin and maps its result to stop-app or
 * open/no-login.
 */
using static MELSALIN.Model.CommonServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static MELSALIN.Model.Services;
using System;
using System.Diagnostics;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
  public static partial class Login
  {
    /// <summary>
    /// Async body that completes at once with the option it was built with, so the caller's
    /// continuation receives that option with no waiting.
    /// </summary>
    [Serializable]
    internal sealed class OptionSuccessContinuation : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>
    {
      /// <summary>
      /// Option handed to OnSuccess; a null reference here is F#'s None.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<FSharpFunc<Unit, Unit>> value;

      [DebuggerNonUserCode]
      internal OptionSuccessContinuation (FSharpOption<FSharpFunc<Unit, Unit>> value)
        {
        this.value = value;
      }

      /// <summary>
      /// Resumes the async chain through ctxt.OnSuccess with the stored value, so Invoke does no
      /// work of its own.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Unit-to-async function whose result succeeds with None, for use as a binder where no
    /// follow-up action exists.
    /// </summary>
    [Serializable]
    internal sealed class EmptyOptionAsync2 : FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>>
    {
      [DebuggerNonUserCode]
      internal EmptyOptionAsync2 ()
      {
      }

      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(Unit _arg10)
      {
        // The null option cast here is how F# represents None, so the resulting async yields "no
        // action" rather than failing.
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>((FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>) new Login.OptionSuccessContinuation((FSharpOption<FSharpFunc<Unit, Unit>>) null));
      }
    }

    /// <summary>
    /// Async body that runs a unit computation and then continues with the binder, whose async
    /// supplies the option result.
    /// </summary>
    [Serializable]
    internal sealed class BindOptionAsync : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder;

      [DebuggerNonUserCode]
      internal BindOptionAsync (FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder)
        {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt)
      {
        // Bind starts computation and, once it succeeds, calls binder with its unit result; ctxt
        // carries the final option to the caller.
        return AsyncPrimitives.Bind<FSharpOption<FSharpFunc<Unit, Unit>>, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Completes an async with a stored StartupLoginResult; MapAfterLoginResult uses it for the
    /// stop-app outcome.
    /// </summary>
    [Serializable]
    internal sealed class StopAppStartupSuccess : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public StartupLoginResult value;

      [DebuggerNonUserCode]
      internal StopAppStartupSuccess (StartupLoginResult value)
        {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Same shape as StopAppStartupSuccess, kept as its own class for the open-or-no-login outcome
    /// of MapAfterLoginResult.
    /// </summary>
    [Serializable]
    internal sealed class OpenStartupSuccess : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public StartupLoginResult value;

      [DebuggerNonUserCode]
      internal OpenStartupSuccess (StartupLoginResult value)
        {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Maps the result of toOpenOrNotLogin onto a startup result; only _ALRAppStop is checked, so
    /// every other case, success included, becomes SLROpenOrNoLogin.
    /// </summary>
    [Serializable]
    internal sealed class MapAfterLoginResult : FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>>
    {
      [DebuggerNonUserCode]
      internal MapAfterLoginResult ()
      {
      }

      public override FSharpAsync<StartupLoginResult> Invoke(AfterLoginResult _arg14)
      {
        StartupLoginResult slr;
        // A type test on the union case, so an app-stop result ends startup with SLRStopApp.
        if (_arg14 is AfterLoginResult._ALRAppStop)
        {
          slr = StartupLoginResult.SLRStopApp;
          return AsyncPrimitives.MakeAsync<StartupLoginResult>((FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>) new Login.StopAppStartupSuccess(slr));
        }
        // Fallthrough for all remaining AfterLoginResult cases; any data they carry, such as a
        // start action, is dropped here.
        slr = StartupLoginResult.SLROpenOrNoLogin;
        return AsyncPrimitives.MakeAsync<StartupLoginResult>((FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>) new Login.OpenStartupSuccess(slr));
      }
    }

    /// <summary>
    /// Async body that runs an AfterLoginResult computation and passes its value to a binder that
    /// yields the StartupLoginResult.
    /// </summary>
    [Serializable]
    internal sealed class BindAfterLoginStartup : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<AfterLoginResult> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>> binder;

      [DebuggerNonUserCode]
      internal BindAfterLoginStartup (FSharpAsync<AfterLoginResult> computation, FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>> binder)
        {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<StartupLoginResult, AfterLoginResult>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Deferred fallback step: on Invoke it asks the LoginMgr for toOpenOrNotLogin and maps the
    /// outcome through MapAfterLoginResult.
    /// </summary>
    [Serializable]
    internal sealed class ToOpenOrNotLoginStartup : FSharpFunc<Unit, FSharpAsync<StartupLoginResult>>
    {
        internal ToOpenOrNotLoginStartup(LoginMgr @this)
        {
            this.@this = @this;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public LoginMgr @this;

      public override FSharpAsync<StartupLoginResult> Invoke(Unit unitVar)
      {
        // The manager's async is created only when this function is invoked, not when the closure
        // is built.
        FSharpAsync<AfterLoginResult> orNotLogin = this.@this.toOpenOrNotLogin();
        FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>> binder = new Login.MapAfterLoginResult();
        return AsyncPrimitives.MakeAsync<StartupLoginResult>((FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>) new Login.BindAfterLoginStartup(orNotLogin, binder));
      }
    }

    /// <summary>
    /// Wraps IRestRequester.SetToken as an F# function, so a token request can be supplied as a
    /// binder value that takes an optional string pair.
    /// </summary>
    [Serializable]
    internal sealed class LoginRequestFunc : FSharpFunc<FSharpOption<Tuple<string, string>>, FSharpAsync<ResultCommon<LoginData, Tuple<ReqErrType, string>>>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public IRestRequester objectArg;

      [DebuggerNonUserCode]
      internal LoginRequestFunc (IRestRequester objectArg)
        {
        this.objectArg = objectArg;
      }

      public override FSharpAsync<ResultCommon<LoginData, Tuple<ReqErrType, string>>> Invoke(FSharpOption<Tuple<string, string>> arg00)
      {
        // Returns the requester's async as is; nothing runs until the caller starts or binds it.
        return this.objectArg.SetToken(arg00);
      }
    }

    /// <summary>
    /// Binder that ignores its unit input and returns the stored fallback async; it runs after the
    /// failure alert.
    /// </summary>
    [Serializable]
    internal sealed class ReturnOpenOrNotLogin : FSharpFunc<Unit, FSharpAsync<StartupLoginResult>>
    {
      public FSharpAsync<StartupLoginResult> asOpenOrNotLogin;

      [DebuggerNonUserCode]
      internal ReturnOpenOrNotLogin (FSharpAsync<StartupLoginResult> asOpenOrNotLogin)
        {
        this.asOpenOrNotLogin = asOpenOrNotLogin;
      }

      /// <summary>
      /// Each call returns the same async object, so every invocation restarts the shared fallback
      /// computation.
      /// </summary>
      public override FSharpAsync<StartupLoginResult> Invoke(Unit _arg17)
      {
        return this.asOpenOrNotLogin;
      }
    }

    /// <summary>
    /// Async body that runs a unit computation, here the alert, and then continues with a binder
    /// that produces the StartupLoginResult.
    /// </summary>
    [Serializable]
    internal sealed class BindUnitStartup : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<StartupLoginResult>> binder;

      [DebuggerNonUserCode]
      internal BindUnitStartup (FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<StartupLoginResult>> binder)
        {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        // Because of Bind's ordering, the binder, and with it the fallback, starts only after the
        // alert's async completes.
        return AsyncPrimitives.Bind<StartupLoginResult, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Completes an async with the auto-login result built by HandleAfterLogin.
    /// </summary>
    [Serializable]
    internal sealed class AutoLoginStartupSuccess : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public StartupLoginResult value;

      [DebuggerNonUserCode]
      internal AutoLoginStartupSuccess (StartupLoginResult value)
        {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Completes an async with the stop-app result chosen by HandleAfterLogin when afterLogin asks
    /// the app to stop.
    /// </summary>
    [Serializable]
    internal sealed class StopAppStartupResult : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public StartupLoginResult value;

      [DebuggerNonUserCode]
      internal StopAppStartupResult (StartupLoginResult value)
        {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Continuation for afterLogin in the credential path; it carries the manager, the fallback
    /// async, the user id and the built account user.
    /// </summary>
    [Serializable]
    internal sealed class HandleAfterLogin : FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>>
    {
        internal HandleAfterLogin(LoginMgr @this, FSharpAsync<StartupLoginResult> asOpenOrNotLogin, string uId, User accUser)
        {
            this.@this = @this;
            this.asOpenOrNotLogin = asOpenOrNotLogin;
            this.uId = uId;
            this.accUser = accUser;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public LoginMgr @this;
      public FSharpAsync<StartupLoginResult> asOpenOrNotLogin;
      public string uId;
      public User accUser;

      public override FSharpAsync<StartupLoginResult> Invoke(AfterLoginResult _arg16)
      {
        // Logs the full afterLogin result using F#'s %A formatting before branching on it.
        string str = PrintfModule.PrintFormatToStringThen<FSharpFunc<AfterLoginResult, string>>(new PrintfFormat<FSharpFunc<AfterLoginResult, string>, Unit, string, string, AfterLoginResult>("...afterLogin res=%A")).Invoke(_arg16);
        Log.logF.Invoke(Log.LogType.LTINFO, str);
        AfterLoginResult afterLoginResult = _arg16;
        // Three outcomes: ALRSuccess gives auto-login, _ALRAppStop gives stop-app, and any other
        // case returns the fallback async.
        if (!(afterLoginResult is AfterLoginResult.ALRSuccess))
        {
          if (!(afterLoginResult is AfterLoginResult._ALRAppStop))
            return this.asOpenOrNotLogin;
          StartupLoginResult slr = StartupLoginResult.SLRStopApp;
          return AsyncPrimitives.MakeAsync<StartupLoginResult>((FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>) new Login.StopAppStartupResult(slr));
        }
        // The cast is safe because the case was checked above; _doOnStartF is carried into the
        // auto-login result so the caller can run it.
        AfterLoginResult.ALRSuccess alrSuccess = (AfterLoginResult.ALRSuccess) _arg16;
        FSharpFunc<Unit, Unit> _doOnStartF = alrSuccess._doOnStartF;
        // The account user is stored on the manager's _userSub before the auto-login result is
        // produced, so it is already in place when the startup caller resumes.
        this.@this._userSub.Value = this.accUser;
        Log.logF.Invoke(Log.LogType.LTINFO, "autoLogin as AccUser");
        // The auto-login result pairs the user id with the start action; for example, uId "u1"
        // gives NewSLRAutoLogin("u1", _doOnStartF).
        StartupLoginResult slr1 = StartupLoginResult.NewSLRAutoLogin(this.uId, _doOnStartF);
        return AsyncPrimitives.MakeAsync<StartupLoginResult>((FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>) new Login.AutoLoginStartupSuccess(slr1));
      }
    }

    /// <summary>
    /// Async body that binds the afterLogin computation to HandleAfterLogin within the credential
    /// path.
    /// </summary>
    [Serializable]
    internal sealed class BindAfterLoginResult : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<AfterLoginResult> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>> binder;

      [DebuggerNonUserCode]
      internal BindAfterLoginResult (FSharpAsync<AfterLoginResult> computation, FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>> binder)
        {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<StartupLoginResult, AfterLoginResult>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Handles the token request made with stored credentials; uId and pass are kept so the account
    /// user can be rebuilt once the request succeeds.
    /// </summary>
    [Serializable]
    internal sealed class HandleAutoLoginResult : FSharpFunc<ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<StartupLoginResult>>
    {
        internal HandleAutoLoginResult(LoginMgr @this, FSharpAsync<StartupLoginResult> asOpenOrNotLogin, string uId, string pass)
        {
            this.@this = @this;
            this.asOpenOrNotLogin = asOpenOrNotLogin;
            this.uId = uId;
            this.pass = pass;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public LoginMgr @this;
      public FSharpAsync<StartupLoginResult> asOpenOrNotLogin;
      public string uId;
      public string pass;

      public override FSharpAsync<StartupLoginResult> Invoke(ResultCommon<LoginData, Tuple<ReqErrType, string>> _arg15)
      {
        // Any Error case takes this branch; the error type and message in the tuple are not
        // inspected.
        if (_arg15 is ResultCommon<LoginData, Tuple<ReqErrType, string>>.Error)
        {
          Log.logF.Invoke(Log.LogType.LTINFO, "AutoLogin failed=========");
          // The Japanese alert text tells the user that automatic login failed and that they
          // should log in again from the login screen.
          FSharpAsync<Unit> alert = ViewInteraction.showAlert("自動ログインに失敗しました。ログイン画面より再度ログインをおこなってください。", "OK");
          FSharpFunc<Unit, FSharpAsync<StartupLoginResult>> binder = new Login.ReturnOpenOrNotLogin(this.asOpenOrNotLogin);
          // The alert is bound first and the fallback second, so the open-or-no-login flow starts
          // only after the alert's async completes.
          return AsyncPrimitives.MakeAsync<StartupLoginResult>((FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>) new Login.BindUnitStartup(alert, binder));
        }
        ResultCommon<LoginData, Tuple<ReqErrType, string>>.Success success = (ResultCommon<LoginData, Tuple<ReqErrType, string>>.Success) _arg15;
        LoginData loginData = success.item;
        Log.logF.Invoke(Log.LogType.LTINFO, "AutoLogin suc=========");
        // The account attributes come from the response's AccountMaster, sessionId and Message5
        // via accMasterToAttr, combined with the id and password held by this closure.
        User accUser = User.NewAccUser(this.uId, this.pass, Login.accMasterToAttr(loginData.AccountMaster, loginData.sessionId, loginData.Message5));
        Log.logF.Invoke(Log.LogType.LTINFO, "afterLogin...");
        // afterLogin receives the manager's requester, the new user and the raw login data; its
        // outcome decides the final startup result.
        FSharpAsync<AfterLoginResult> orStart = Login.afterLogin(this.@this.req, accUser, loginData);
        // accUser is passed on so HandleAfterLogin stores this same instance on the manager when
        // afterLogin succeeds.
        FSharpFunc<AfterLoginResult, FSharpAsync<StartupLoginResult>> afterBinder = new Login.HandleAfterLogin(this.@this, this.asOpenOrNotLogin, this.uId, accUser);
        return AsyncPrimitives.MakeAsync<StartupLoginResult>((FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>) new Login.BindAfterLoginResult(orStart, afterBinder));
      }
    }

    /// <summary>
    /// Async body that runs the token request and passes its Success or Error result to
    /// HandleAutoLoginResult.
    /// </summary>
    [Serializable]
    internal sealed class BindAutoLoginResult : FSharpFunc<AsyncActivation<StartupLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<ResultCommon<LoginData, Tuple<ReqErrType, string>>> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<StartupLoginResult>> binder;

      [DebuggerNonUserCode]
      internal BindAutoLoginResult (FSharpAsync<ResultCommon<LoginData, Tuple<ReqErrType, string>>> computation, FSharpFunc<ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<StartupLoginResult>> binder)
        {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<StartupLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<StartupLoginResult, ResultCommon<LoginData, Tuple<ReqErrType, string>>>(ctxt, this.computation, this.binder);
      }
    }

    [Serializable]
    internal sealed partial class StartupContext : FSharpFunc<Unit, FSharpAsync<StartupLoginResult>>
    {
        /// <summary>
        /// Captures the state the startup steps share: the manager and the fallback async that the
        /// failure and non-success paths return.
        /// </summary>
        internal StartupContext(LoginMgr @this, FSharpAsync<StartupLoginResult> asOpenOrNotLogin)
        {
            this.@this = @this;
            this.asOpenOrNotLogin = asOpenOrNotLogin;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public LoginMgr @this;
      /// <summary>
      /// The fallback async; it is stored, not started, so each step that returns it begins a fresh
      /// run.
      /// </summary>
      public FSharpAsync<StartupLoginResult> asOpenOrNotLogin;
    }
  }
}
