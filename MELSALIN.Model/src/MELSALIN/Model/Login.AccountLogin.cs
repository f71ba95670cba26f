/*
 * Builds an asynchronous account-login flow as a chain of F# function objects that ends in an
 * optional start action. DelayedLogin defers LoginWorkflow and wraps it so that any exception goes
 * to Login.HandleLoginException. If an account user is already set, LoginWorkflow logs out and
 * retries through LoginRequestClosure. Otherwise it sends the credentials and binds the response
 * to LoginResultHandler. A successful response becomes an AccUser and runs Login.afterLogin;
 * AfterLoginContinuation then stores the user in the LoginMgr's shared _userSub and returns Some
 * of the start action. Error responses and unexpected after-login results show an alert, and the
 * app-stop result returns None.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MELSALIN.Common;

namespace MELSALIN.Model {
  public static partial class Login {
    [global::System.Serializable]
    internal sealed partial class AfterLoginContinuation : FSharpFunc<Login.AfterLoginResult, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> {
        /// <summary>
        /// Holds the manager and the new account user so that the user is stored only after
        /// afterLogin reports success.
        /// </summary>
        internal AfterLoginContinuation(Login.LoginMgr @this, User accUser)
        {
            this.@this = @this;
            this.accUser = accUser;
        }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;
      public User accUser;
      /// <summary>
      /// Maps the after-login outcome to the flow's result. ALRSuccess stores the user and returns
      /// Some of its start function. _ALRAppStop returns None without an alert. Every other case
      /// shows the retry-or-other alert and then finishes through EmptyOptionAsync.
      /// </summary>
      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(Login.AfterLoginResult afterLoginResult) {
        Login.AfterLoginResult result = afterLoginResult;
        FSharpAsync<Unit> alert;
        FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> next;
        FSharpOption<FSharpFunc<Unit, Unit>> startAction;
        if (!(result is Login.AfterLoginResult.ALRSuccess)) {
          if (result is Login.AfterLoginResult._ALRAppStop) {
            // A null FSharpOption is F# None, so the caller gets no start action and sees no
            // alert.
            startAction = null;
            return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.OptionSuccessResult(startAction));
          }
          // Any result that is neither success nor app stop lands here, so a new AfterLoginResult
          // case gets this generic alert unless it is handled above.
          alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
          next = new Login.EmptyOptionAsync();
          return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.OptionBind(alert, next));
        }
        Login.AfterLoginResult.ALRSuccess success = (Login.AfterLoginResult.ALRSuccess)afterLoginResult;
        FSharpFunc<Unit, Unit> doOnStart = success._doOnStartF;
        // _userSub is set only on success. Because of that, LoginWorkflow's AccUser check and
        // other readers see the user only once the whole login has completed. A failed or stopped
        // login leaves the previous value unchanged.
        this.@this._userSub.Value = accUser;
        startAction = FSharpOption<FSharpFunc<Unit, Unit>>.Some(doOnStart);
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.OptionSuccessReturn(startAction));
      }
    }
    /// <summary>
    /// Async body that runs computation and passes its AfterLoginResult to binder on the same
    /// activation context. The binder's async becomes the result of the whole step.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindAfterLogin : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Login.AfterLoginResult> computation;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Login.AfterLoginResult, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder;
      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt) {
        return AsyncPrimitives.Bind<FSharpOption<FSharpFunc<Unit, Unit>>, Login.AfterLoginResult>(ctxt, computation, binder);
      }
      internal BindAfterLogin(FSharpAsync<Login.AfterLoginResult> computation, FSharpFunc<Login.AfterLoginResult, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
    }
    /// <summary>
    /// Async body that finishes at once with the stored option, without suspending. EmptyResultFunc
    /// uses it with None.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SuccessReturn : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<FSharpFunc<Unit, Unit>> value;
      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt) {
        return ctxt.OnSuccess(value);
      }
      internal SuccessReturn(FSharpOption<FSharpFunc<Unit, Unit>> value) {
        this.value = value;
      }
    }
    /// <summary>
    /// Continuation used after an error alert. It ignores its unit input and ends the flow with
    /// None, so no start action runs.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EmptyResultFunc : FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> {
      internal EmptyResultFunc() {
      }
      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(Unit unit) {
        FSharpOption<FSharpFunc<Unit, Unit>> noAction = null;
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.SuccessReturn(noAction));
      }
    }
    /// <summary>
    /// Runs a unit async, here the error alert, and then binder. Binder gets control only after
    /// computation succeeds, so an exception in the alert skips it and goes to the context's
    /// exception path.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AlertThenContinue : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder;
      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt) {
        return AsyncPrimitives.Bind<FSharpOption<FSharpFunc<Unit, Unit>>, Unit>(ctxt, computation, binder);
      }
      internal AlertThenContinue(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
    }
    [global::System.Serializable]
    internal sealed partial class LoginResultHandler : FSharpFunc<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> {
        /// <summary>
        /// Keeps uId and pass because the account user is built from them only after the server's
        /// LoginData arrives.
        /// </summary>
        internal LoginResultHandler(Login.LoginMgr @this, string uId, string pass)
        {
            this.@this = @this;
            this.uId = uId;
            this.pass = pass;
        }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;
      public string uId;
      public string pass;
      /// <summary>
      /// On Success, builds the AccUser from the credentials plus attributes derived from the
      /// account master, session id and Message5, then chains afterLogin with
      /// AfterLoginContinuation. Any non-Success result is cast to Error, and its message, the
      /// second tuple item, is shown before the flow ends with None.
      /// </summary>
      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>> loginResult) {
        CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>.Success success;
        Services.LoginData loginData;
        User accUser;
        FSharpAsync<Login.AfterLoginResult> afterLoginAsync;
        FSharpFunc<Login.AfterLoginResult, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> continuation;
        if (loginResult is CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>.Success) {
          success = (CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>.Success)loginResult;
          loginData = success.item;
          accUser = User.NewAccUser(uId, pass, Login.accMasterToAttr(loginData.AccountMaster, loginData.sessionId, loginData.Message5));
          // afterLogin gets both the new user and the raw LoginData, and its result decides
          // whether the user is stored.
          afterLoginAsync = Login.afterLogin(this.@this.req, accUser, loginData);
          continuation = new Login.AfterLoginContinuation(this.@this, accUser);
          return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.BindAfterLogin(afterLoginAsync, continuation));
        }
        CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>.Error error = (CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>.Error)loginResult;
        // Item1, the ReqErrType, is not used here; only the text reaches the user.
        string message = error.item.Item2;
        FSharpAsync<Unit> alert = ViewInteraction.showAlert(message, "OK");
        FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> next = new Login.EmptyResultFunc();
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.AlertThenContinue(alert, next));
      }
    }
    /// <summary>
    /// Runs the login request async and passes its ResultCommon to LoginResultHandler within the
    /// same activation context.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindLoginResult : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> computation;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder;
      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt) {
        return AsyncPrimitives.Bind<FSharpOption<FSharpFunc<Unit, Unit>>, CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>>(ctxt, computation, binder);
      }
      internal BindLoginResult(FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> computation, FSharpFunc<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
    }
    [global::System.Serializable]
    internal sealed partial class LoginWorkflow : FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> {
        /// <summary>
        /// Keeps the credentials so that the already-logged-in path can pass them unchanged to the
        /// retry after logout.
        /// </summary>
        internal LoginWorkflow(Login.LoginMgr @this, string uId, string pass)
        {
            this.@this = @this;
            this.uId = uId;
            this.pass = pass;
        }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;
      public string uId;
      public string pass;
      /// <summary>
      /// This check runs each time the delayed async starts, not when it is built, because
      /// DelayedLogin defers this body through Delay.
      /// </summary>
      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(Unit unit) {
        FSharpAsync<Unit> logoutAsync;
        FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> loginAgain;
        if (this.@this._userSub.Value is User.AccUser) {
          // An existing account session is logged as an error but not rejected. The flow logs out
          // and then repeats the login with the same uId and pass.
          Log.logF.Invoke(Log.LogType.LTERR, "already logined");
          logoutAsync = this.@this.logout();
          loginAgain = new Login.LoginRequestClosure(this.@this, uId, pass);
          return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.OptionalTokenBind(logoutAsync, loginAgain));
        }
        FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> loginAsync;
        FSharpFunc<FSharpOption<Tuple<string, string>>, FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>>> requestLogin;
        FSharpFunc<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> resultHandler;
        Services.IRestRequester requester = this.@this.req;
        // The credentials go in as Some of a (uId, pass) tuple. The request async is created here,
        // and BindLoginResult consumes its result.
        requestLogin = new Login.SetTokenInvoker(requester);
        Tuple<string, string> credentials = Tuple.Create<string, string>(uId, pass);
        loginAsync = requestLogin.Invoke(FSharpOption<Tuple<string, string>>.Some(credentials));
        resultHandler = new Login.LoginResultHandler(this.@this, uId, pass);
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.BindLoginResult(loginAsync, resultHandler));
      }
    }
    /// <summary>
    /// Always returns Some, so every exception counts as handled. The flow's result then comes from
    /// HandleLoginException and the exception does not reach the caller.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExceptionHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>>> {
      internal ExceptionHandler() {
      }
      public override FSharpOption<FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> Invoke(Exception exception) {
        return FSharpOption<FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>>.Some(Login.HandleLoginException(exception));
      }
    }
    /// <summary>
    /// Runs computation under a try-with on the activation context. Failures anywhere in the login
    /// chain, including alerts and afterLogin, reach ExceptionHandler.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TryWithLogin : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> computation;
      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt) {
        return AsyncPrimitives.TryWith<FSharpOption<FSharpFunc<Unit, Unit>>>(ctxt, computation, new Login.ExceptionHandler());
      }
      internal TryWithLogin(FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> computation) {
        this.computation = computation;
      }
    }
    [global::System.Serializable]
    internal sealed partial class DelayedLogin : FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> {
        /// <summary>
        /// Entry closure for one login attempt with the given manager and credentials.
        /// </summary>
        internal DelayedLogin(Login.LoginMgr @this, string uId, string pass)
        {
            this.@this = @this;
            this.uId = uId;
            this.pass = pass;
        }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;
      public string uId;
      public string pass;
      /// <summary>
      /// Delay wraps LoginWorkflow so that its synchronous work, including the _userSub check and
      /// request creation, runs inside the try-with. An exception thrown while building the request
      /// is therefore also passed to HandleLoginException.
      /// </summary>
      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(Unit unit) {
        FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> loginFlow = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.LoginWorkflow(this.@this, uId, pass));
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.TryWithLogin(loginFlow));
      }
    }
  }
}
