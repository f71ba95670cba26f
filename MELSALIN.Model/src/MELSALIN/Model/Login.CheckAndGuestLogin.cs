/*
 * Builds the asynchronous steps that decide what happens after a login response. LoginCheckFlow
 * switches on the server's result code to continue normally, offer or force an app update, stop
 * the app, or show an error. OpenUserLoginFlow logs in with no token and sends a failure to an
 * alert followed by another attempt. Each step is a small FSharpFunc that either hands a stored
 * value to ctxt.OnSuccess, or pairs an async computation with a binder so AsyncPrimitives.Bind
 * runs the computation and passes its result on. Side effects written directly in an Invoke body
 * happen when Invoke is called, while work inside the returned FSharpAsync waits until the caller
 * runs it.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using static MELSALIN.Model.Services;
using System;
using System.Net.Http;
using MELSALIN.Common;
namespace MELSALIN.Model
{
  public static partial class Login
  {
    internal sealed partial class BoolToLoginResultFunc : FSharpFunc<bool, FSharpAsync<AfterLoginResult>>
    {
      /// <summary>
      /// Receives the user's answer to the optional-update confirm. The answer only decides whether
      /// the store URL is opened. The continuation built from onNormalF is chained in both
      /// branches, because fsharpAsync2 does not depend on _arg3.
      /// </summary>
      public override FSharpAsync<Login.AfterLoginResult> Invoke(bool _arg3)
      {
        FSharpAsync<Unit> discriminatedUnion;
        if (_arg3)
        {
          // Opens the store synchronously while Invoke runs, before the returned async is started.
          navUtil.openAppStoreURL.Invoke(Environment.appStoreUrl);
          // Zero is an async that completes with unit. Both branches produce this same shape, so
          // the bind below needs no case split.
          discriminatedUnion = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
          discriminatedUnion = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        FSharpAsync<Unit> fsharpAsync1 = discriminatedUnion;
        // Delay postpones building the onNormalF continuation until the composed async actually
        // reaches that step.
        FSharpAsync<Login.AfterLoginResult> fsharpAsync2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Login.AfterLoginResult>((FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>) new Login.ReturnOnNormalAsync(this.onNormalF));
        FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> fsharpFunc = (FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>) new Login.ReturnComputationAsync(fsharpAsync2);
        // The empty step runs first and its unit result is handed to fsharpFunc. The overall
        // AfterLoginResult therefore comes from the onNormalF side.
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.BindPartTwoActivation(fsharpAsync1, fsharpFunc));
      }
    }

    /// <summary>
    /// Activation body for the optional-update path. It runs the confirm dialog's async and feeds
    /// the resulting bool to binder on the same ctxt, so the binder's AfterLoginResult becomes this
    /// async's result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindConfirmResult : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<bool> computation;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<bool, FSharpAsync<Login.AfterLoginResult>> binder;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal BindConfirmResult(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Login.AfterLoginResult>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      /// <summary>
      /// Bind starts computation and, on success, calls binder with its value.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<Login.AfterLoginResult, bool>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Completes immediately with the stored value through OnSuccess, without waiting on anything.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReturnLoginResult : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.AfterLoginResult value;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ReturnLoginResult(Login.AfterLoginResult value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Continuation run after the forced-update alert completes. Unlike the store call in
    /// BoolToLoginResultFunc, this one happens only once the alert's async has finished.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OpenStoreThenStop : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenStoreThenStop()
      {
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit _arg2)
      {
        navUtil.openAppStoreURL.Invoke(Environment.appStoreUrl);
        // The forced path always ends with ALRAppStop, whatever the user did in the alert.
        Login.AfterLoginResult afterLoginResult = Login.AfterLoginResult.ALRAppStop;
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.ReturnLoginResult(afterLoginResult));
      }
    }

    /// <summary>
    /// Activation body for the forced-update path: runs the unit-returning alert, then
    /// OpenStoreThenStop.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AlertThenBindResult : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> binder;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal AlertThenBindResult(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      /// <summary>
      /// The alert's unit result is ignored by the binder; Bind only uses it to sequence the two
      /// steps.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<Login.AfterLoginResult, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Same role as ReturnLoginResult; it is used by AppStopResult to finish with ALRAppStop.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StopLoginResult : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.AfterLoginResult value;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal StopLoginResult(Login.AfterLoginResult value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Continuation after the result-code-3 alert. It yields ALRAppStop without opening the store.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AppStopResult : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal AppStopResult()
      {
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit _arg1)
      {
        Login.AfterLoginResult afterLoginResult = Login.AfterLoginResult.ALRAppStop;
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new StopLoginResult(afterLoginResult));
      }
    }

    /// <summary>
    /// Activation body for result code 3: alert first, then AppStopResult.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindAlertStop : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> binder;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal BindAlertStop(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<Login.AfterLoginResult, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Maps loginData.ResultCode to the next async. Codes 0 to 3 have dedicated branches, and every
    /// other value falls to default. For example, code 1 gives a confirm whose answer is handled by
    /// BoolToLoginResultFunc, while code 7 or -1 gives the retry-or-other error alert.
    /// </summary>
    [global::System.Serializable]
    internal sealed class LoginCheckFlow : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
      /// <summary>
      /// Response whose ResultCode and, for code 3, UserId drive the branch.
      /// </summary>
      public LoginData loginData;
      /// <summary>
      /// Async to continue with when login needs no extra handling. It is returned as is for code 0
      /// and passed on to BoolToLoginResultFunc for code 1.
      /// </summary>
      public FSharpAsync<Login.AfterLoginResult> onNormalF;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal LoginCheckFlow(LoginData loginData, FSharpAsync<Login.AfterLoginResult> onNormalF)
      {
        this.loginData = loginData;
        this.onNormalF = onNormalF;
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit unitVar)
      {
        switch (this.loginData.ResultCode)
        {
          case 0:
            // No dialog: the caller receives onNormalF itself.
            return this.onNormalF;
          case 1:
            // Two-button confirm; the bool answer goes to BoolToLoginResultFunc, which still
            // carries onNormalF.
            FSharpAsync<bool> confirm = ViewInteraction.showConfirm("新しいバージョンのアプリが公開されています。最新のアプリにアップデートをお願いいたします。", "OK", "キャンセル");
            FSharpFunc<bool, FSharpAsync<Login.AfterLoginResult>> fsharpFunc1 = (FSharpFunc<bool, FSharpAsync<Login.AfterLoginResult>>) new Login.BoolToLoginResultFunc(this.onNormalF);
            return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.BindConfirmResult(confirm, fsharpFunc1));
          case 2:
            // The stop page is shown while Invoke runs, before the caller starts the returned
            // async, so it appears ahead of the single-button alert.
            Environment.showAppStopPageF.Invoke();
            FSharpAsync<Unit> alert1 = ViewInteraction.showAlert("新しいバージョンのアプリが公開されています。最新のアプリにアップデートをお願いいたします。", "アップデート");
            // After the alert, OpenStoreThenStop opens the store and returns ALRAppStop.
            FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> fsharpFunc2 = (FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>) new Login.OpenStoreThenStop();
            return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.AlertThenBindResult(alert1, fsharpFunc2));
          case 3:
            // Code 3 also shows the stop page first, but ends with ALRAppStop and no store link.
            Environment.showAppStopPageF.Invoke();
            // The alert text here is loginData.UserId, not a fixed message.
            FSharpAsync<Unit> alert2 = ViewInteraction.showAlert(this.loginData.UserId, "OK");
            FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> fsharpFunc3 = (FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>) new Login.AppStopResult();
            return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.BindAlertStop(alert2, fsharpFunc3));
          default:
            // Any unlisted code shows ErrorDef.errRetryOrOther and continues into
            // ErrorResultAsync.
            FSharpAsync<Unit> alert3 = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
            FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> fsharpFunc4 = (FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>) new Login.ErrorResultAsync();
            return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.BindComputationActivation(alert3, fsharpFunc4));
        }
      }
    }

    /// <summary>
    /// Callback stored inside the ALRSuccess result built by CreateSuccessResult. Invoking it does
    /// nothing; null is how F# represents the unit value in compiled code.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReturnUnit : FSharpFunc<Unit, Unit>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ReturnUnit()
      {
      }

      public override Unit Invoke(Unit unitVar0)
      {
        return null;
      }
    }

    /// <summary>
    /// Completes with the ALRSuccess value prepared by CreateSuccessResult.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReturnSuccessResult : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.AfterLoginResult value;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ReturnSuccessResult(Login.AfterLoginResult value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    [global::System.Serializable]
    internal sealed class CreateSuccessResult : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal CreateSuccessResult()
      {
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit unitVar)
      {
        // NewALRSuccess takes a unit-to-unit callback; ReturnUnit is used so the success case
        // carries a no-op.
        Login.AfterLoginResult afterLoginResult = Login.AfterLoginResult.NewALRSuccess((FSharpFunc<Unit, Unit>) new ReturnUnit());
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new ReturnSuccessResult(afterLoginResult));
      }
    }

    /// <summary>
    /// Retry continuation after a failed open-user login. It restarts Login.loginAsOpenUser with
    /// the same requester, so each dismissed failure alert triggers a new attempt. This code sets
    /// no limit on the number of attempts.
    /// </summary>
    [global::System.Serializable]
    internal sealed class LoginAsOpenUser : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
      /// <summary>
      /// The requester reused for the retry, so the new attempt goes through the same request
      /// object.
      /// </summary>
      public Services.IRestRequester req;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal LoginAsOpenUser(Services.IRestRequester req)
      {
        this.req = req;
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit _arg3)
      {
        return Login.loginAsOpenUser(this.req);
      }
    }

    /// <summary>
    /// Activation body that shows the failure alert and then runs LoginAsOpenUser.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindAlertRetry : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> binder;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal BindAlertRetry(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<Login.AfterLoginResult, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Completes with the AfterLoginResult passed to WrapLoginResult.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReturnArgResult : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Login.AfterLoginResult _arg2;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ReturnArgResult(Login.AfterLoginResult _arg2)
      {
        this._arg2 = _arg2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return ctxt.OnSuccess(this._arg2);
      }
    }

    /// <summary>
    /// Binder that re-wraps an AfterLoginResult unchanged as an async. ChainAfterLogin uses it so
    /// afterOpenLoginChk's result passes straight through.
    /// </summary>
    [global::System.Serializable]
    internal sealed class WrapLoginResult : FSharpFunc<Login.AfterLoginResult, FSharpAsync<Login.AfterLoginResult>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal WrapLoginResult()
      {
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Login.AfterLoginResult _arg2)
      {
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new ReturnArgResult(_arg2));
      }
    }

    /// <summary>
    /// Runs the afterOpenLoginChk async and hands its result to WrapLoginResult on the same ctxt.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ChainAfterLogin : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<Login.AfterLoginResult> computation;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Login.AfterLoginResult, FSharpAsync<Login.AfterLoginResult>> binder;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ChainAfterLogin(FSharpAsync<Login.AfterLoginResult> computation, FSharpFunc<Login.AfterLoginResult, FSharpAsync<Login.AfterLoginResult>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<Login.AfterLoginResult, Login.AfterLoginResult>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Handles the result of the tokenless SetToken call. An Error shows the request's message and
    /// then retries the whole login; a Success is checked with afterOpenLoginChk.
    /// </summary>
    [global::System.Serializable]
    internal sealed class HandleOpenLoginResult : FSharpFunc<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<Login.AfterLoginResult>>
    {
      public Services.IRestRequester req;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HandleOpenLoginResult(Services.IRestRequester req)
      {
        this.req = req;
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>> _arg1)
      {
        if (_arg1 is CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.Error)
        {
          CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.Error error = (CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.Error) _arg1;
          // Item2 of the error tuple is the message shown to the user.
          string errorMessageFromFailReq = error.item.Item2;
          ReqErrType reqErrType = error.item.Item1;
          // Only the button label depends on the error type: RETUnAuth gets "OK" and every other
          // type gets a retry label. For example, a RETUnAuth failure and any other failure both
          // continue into LoginAsOpenUser after the alert.
          FSharpAsync<Unit> alert = ViewInteraction.showAlert(errorMessageFromFailReq, reqErrType.Tag == ReqErrType.Tags.RETUnAuth ? "OK" : "再試行");
          FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> fsharpFunc = (FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>) new Login.LoginAsOpenUser(this.req);
          return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.BindAlertRetry(alert, fsharpFunc));
        }
        // Any value that is not Error is cast to Success here.
        LoginData loginData = ((CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.Success) _arg1).item;
        // The follow-up checks on the returned LoginData are delegated to afterOpenLoginChk.
        FSharpAsync<Login.AfterLoginResult> computation = Login.afterOpenLoginChk(loginData);
        FSharpFunc<Login.AfterLoginResult, FSharpAsync<Login.AfterLoginResult>> fsharpFunc1 = (FSharpFunc<Login.AfterLoginResult, FSharpAsync<Login.AfterLoginResult>>) new Login.WrapLoginResult();
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.ChainAfterLogin(computation, fsharpFunc1));
      }
    }

    /// <summary>
    /// Activation body that runs the SetToken request and passes its ResultCommon to
    /// HandleOpenLoginResult.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindOpenLoginResult : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpAsync<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>> computation;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<Login.AfterLoginResult>> binder;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal BindOpenLoginResult(FSharpAsync<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>> computation, FSharpFunc<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<Login.AfterLoginResult>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return AsyncPrimitives.Bind<Login.AfterLoginResult, CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Entry step of the open-user login. It issues the request with no token and binds the outcome
    /// to HandleOpenLoginResult, which carries the same requester for retries.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OpenUserLoginFlow : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
      public Services.IRestRequester req;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenUserLoginFlow(Services.IRestRequester req)
      {
        this.req = req;
      }

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit unitVar)
      {
        // A null FSharpOption is F#'s None, so SetToken is called without a token pair. Its async
        // yields either LoginData or an error type with a message.
        FSharpAsync<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>> computation = this.req.SetToken((FSharpOption<Tuple<string, string>>) null);
        FSharpFunc<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<Login.AfterLoginResult>> fsharpFunc = (FSharpFunc<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>, FSharpAsync<Login.AfterLoginResult>>) new Login.HandleOpenLoginResult(this.req);
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>((FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>) new Login.BindOpenLoginResult(computation, fsharpFunc));
      }
    }

    /// <summary>
    /// Converts a JSON token to decimal through Newtonsoft's explicit JToken conversion, which
    /// throws for a token it cannot convert.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DecimalReader : FSharpFunc<JToken, decimal>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal DecimalReader()
      {
      }

      public override decimal Invoke(JToken value)
      {
        return (decimal) value;
      }
    }

    /// <summary>
    /// Same conversion as DecimalReader: an explicit JToken-to-decimal cast.
    /// </summary>
    [global::System.Serializable]
    internal sealed class JsonValueToDecimal : FSharpFunc<JToken, decimal>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal JsonValueToDecimal()
      {
      }

      public override decimal Invoke(JToken value)
      {
        return (decimal) value;
      }
    }

    /// <summary>
    /// Same conversion as DecimalReader: an explicit JToken-to-decimal cast.
    /// </summary>
    [global::System.Serializable]
    internal sealed class JsonNodeToDecimal : FSharpFunc<JToken, decimal>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal JsonNodeToDecimal()
      {
      }

      public override decimal Invoke(JToken value)
      {
        return (decimal) value;
      }
    }
  }
}
