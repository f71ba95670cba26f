/*
 * Builds the asynchronous steps a LoginMgr uses to switch to the open user or to the not-logged-in
 * state, to log out, and to start a login with a user id and password. ToOpenOrNotLoginGuarded
 * wraps OpenOrNotLoginWorkflow in a try/finally step. OpenOrNotLoginWorkflow raises the shared
 * _onToOpenOrNotLogin flag first, and ResetOpenOrNotLoginFlag lowers it at the end. LogoutWorkflow
 * reads that flag and does nothing while it is up; otherwise it runs toOpenOrNotLogin and drops
 * the AfterLoginResult. The other classes are small bind or return steps that chain one async
 * computation after another or finish with a fixed option value.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static MELSALIN.Model.Services;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using MELSALIN.Common;

namespace MELSALIN.Model
{
  public static partial class Login
  {
    internal sealed partial class AfterLoginPendingWorkflow : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
      /// <summary>
      /// Ignores its unit argument and hands back the computation it was built with. As the
      /// continuation of a SequencedLoginStep, it makes that computation run only after the first
      /// step has completed.
      /// </summary>
      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs computation1 to completion, then calls part2 with its unit result and continues with
    /// the async that part2 returns. The final AfterLoginResult goes to the caller's continuation.
    /// </summary>
    [Serializable]
    internal sealed class SequencedLoginStep : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> part2;

      [DebuggerNonUserCode]
      internal SequencedLoginStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        // Bind starts computation1 under ctxt; an exception or cancellation there reaches ctxt
        // without calling part2.
        return AsyncPrimitives.Bind<Login.AfterLoginResult, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Body of the switch workflow, run each time the delayed computation starts, not when the
    /// object is built. It logs in as the open user when Environment._openUserEnable is set;
    /// otherwise it falls back to the not-logged-in user.
    /// </summary>
    [Serializable]
    internal sealed class OpenOrNotLoginWorkflow : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
        internal OpenOrNotLoginWorkflow(Login.LoginMgr @this)
        {
            this.@this = @this;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit unitVar)
      {
        LoginMgr @this = this.@this;
        // The flag is raised before any other work, so a LogoutWorkflow started during the switch
        // sees it set and returns at once. ResetOpenOrNotLoginFlag lowers it again through the
        // enclosing try/finally.
        @this._onToOpenOrNotLogin.contents = true;
        // Formats the flag with %b, so an enabled setting logs "toOpenOrNotLogin
        // openUseEnable=true".
        string lmarg = PrintfModule.PrintFormatToStringThen<FSharpFunc<bool, string>>(new PrintfFormat<FSharpFunc<bool, string>, Unit, string, string, bool>("toOpenOrNotLogin openUseEnable=%b")).Invoke(Environment._openUserEnable);
        Log.logF.Invoke(Log.LogType.LTINFO, lmarg);
        if (Environment._openUserEnable)
        {
          // Open-user path: the loginAsOpenUser request for this manager's req is bound to an
          // AfterLoginHandler for the same manager. The handler's result becomes the result of
          // this workflow.
          FSharpAsync<Login.AfterLoginResult> faseResult = Login.loginAsOpenUser(this.@this.req);
          FSharpFunc<Login.AfterLoginResult, FSharpAsync<Login.AfterLoginResult>> faseCont = new Login.AfterLoginHandler(this.@this);
          return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>(new Login.AfterLoginBind(faseResult, faseCont));
        }
        else
        {
          FSharpAsync<Unit> computation1;
          // Only a user who differs from User.NotLogin under F# structural equality is replaced.
          // This keeps _userSub from being written with the value it already holds.
          User userLogined = this.@this._userSub.Value;
          User noLogin = User.NotLogin;
          if (!userLogined.Equals(noLogin, LanguagePrimitives.GenericEqualityComparer))
          {
            // The reset happens synchronously while the workflow is being set up, before
            // computation1 or the success computation runs.
            this.@this._userSub.Value = User.NotLogin;
            computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          else
          {
            computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          // Delay defers building the success result until the sequenced step reaches it, after
          // computation1.
          FSharpAsync<Login.AfterLoginResult> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Login.AfterLoginResult>(new Login.SuccessAfterLoginAsync());
          FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>> part2 = new Login.AfterLoginPendingWorkflow(computation2);
          return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>(new Login.SequencedLoginStep(computation1, part2));
        }
      }
    }

    /// <summary>
    /// Finally action for the switch workflow. It clears the busy flag so that later logouts are no
    /// longer skipped.
    /// </summary>
    [Serializable]
    internal sealed class ResetOpenOrNotLoginFlag : FSharpFunc<Unit, Unit>
    {
        internal ResetOpenOrNotLoginFlag(Login.LoginMgr @this)
        {
            this.@this = @this;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;

      public override Unit Invoke(Unit unitVar)
      {
        @this._onToOpenOrNotLogin.contents = false;
        // Unit is represented as null, so this is the unit return value.
        return null;
      }
    }

    /// <summary>
    /// Couples the switch computation with its finally action. The compensation runs once the
    /// computation finishes, whether it returned a result or threw.
    /// </summary>
    [Serializable]
    internal sealed class LoginWithCompensation : FSharpFunc<AsyncActivation<Login.AfterLoginResult>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Login.AfterLoginResult> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> compensation;

      [DebuggerNonUserCode]
      internal LoginWithCompensation(FSharpAsync<Login.AfterLoginResult> computation, FSharpFunc<Unit, Unit> compensation)
      {
        this.computation = computation;
        this.compensation = compensation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Login.AfterLoginResult> ctxt)
      {
        return AsyncPrimitives.TryFinally<Login.AfterLoginResult>(ctxt, this.computation, this.compensation);
      }
    }

    /// <summary>
    /// Entry point of the guarded switch: each Invoke builds a fresh delayed OpenOrNotLoginWorkflow
    /// and a fresh flag reset for the same manager.
    /// </summary>
    [Serializable]
    internal sealed class ToOpenOrNotLoginGuarded : FSharpFunc<Unit, FSharpAsync<Login.AfterLoginResult>>
    {
        internal ToOpenOrNotLoginGuarded(Login.LoginMgr @this)
        {
            this.@this = @this;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;

      public override FSharpAsync<Login.AfterLoginResult> Invoke(Unit unitVar)
      {
        // Because of Delay, the flag is raised only when the returned async actually starts,
        // inside the try part, so a start that fails still reaches the reset.
        FSharpAsync<Login.AfterLoginResult> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Login.AfterLoginResult>(new Login.OpenOrNotLoginWorkflow(this.@this));
        FSharpFunc<Unit, Unit> compensation = new Login.ResetOpenOrNotLoginFlag(this.@this);
        return AsyncPrimitives.MakeAsync<Login.AfterLoginResult>(new Login.LoginWithCompensation(computation, compensation));
      }
    }

    /// <summary>
    /// Continuation for the logged-in logout path; it drops the AfterLoginResult and completes with
    /// unit.
    /// </summary>
    [Serializable]
    internal sealed class DiscardLoginResult : FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal DiscardLoginResult()
      {
      }

      public override FSharpAsync<Unit> Invoke(Login.AfterLoginResult _arg2)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Runs the switch computation, feeds its AfterLoginResult to binder and completes with the
    /// unit async the binder returns.
    /// </summary>
    [Serializable]
    internal sealed class LoginThenDiscard : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Login.AfterLoginResult> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal LoginThenDiscard(FSharpAsync<Login.AfterLoginResult> computation, FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Login.AfterLoginResult>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Continuation for the not-logged-in logout path; like DiscardLoginResult it ignores the
    /// result and completes with unit.
    /// </summary>
    [Serializable]
    internal sealed class IgnoreLoginResult : FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal IgnoreLoginResult()
      {
      }

      public override FSharpAsync<Unit> Invoke(Login.AfterLoginResult _arg3)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Same bind shape as LoginThenDiscard, used by the path that logged an error first.
    /// </summary>
    [Serializable]
    internal sealed class LogoutStepBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Login.AfterLoginResult> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal LogoutStepBind(FSharpAsync<Login.AfterLoginResult> computation, FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Login.AfterLoginResult>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Logout body. It returns to the open or not-logged-in state through toOpenOrNotLogin unless a
    /// switch is already running.
    /// </summary>
    [Serializable]
    internal sealed class LogoutWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal LogoutWorkflow(Login.LoginMgr @this)
        {
            this.@this = @this;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        LoginMgr @this = this.@this;
        // While a switch is running the flag is set, and the whole logout becomes a no-op (the
        // Zero at the end) rather than starting a second, overlapping switch.
        if (!@this._onToOpenOrNotLogin.contents)
        {
          User tgt_1 = @this._userSub.Value;
          // A logged-in account user is the expected case. Its switch result is discarded and
          // nothing is logged.
          if (tgt_1 is User.AccUser)
          {
            FSharpAsync<Login.AfterLoginResult> computation = @this.toOpenOrNotLogin();
            FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>> binder = new Login.DiscardLoginResult();
            return AsyncPrimitives.MakeAsync<Unit>(new Login.LoginThenDiscard(computation, binder));
          }
          // Any other user value, including User.NotLogin, is logged as an error but still goes
          // through the same switch.
          Log.logF.Invoke(Log.LogType.LTERR, "logout:not logined");
          {
            FSharpAsync<Login.AfterLoginResult> computation = @this.toOpenOrNotLogin();
            FSharpFunc<Login.AfterLoginResult, FSharpAsync<Unit>> binder = new Login.IgnoreLoginResult();
            return AsyncPrimitives.MakeAsync<Unit>(new Login.LogoutStepBind(computation, binder));
          }
        }
        // Reached only when a switch is in progress; completes immediately with unit.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Captures the manager, user id and password so that login runs only when this step is invoked
    /// as the continuation of a bind.
    /// </summary>
    [Serializable]
    internal sealed class LoginRequestClosure : FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>>
    {
        internal LoginRequestClosure(Login.LoginMgr @this, string uId, string pass)
        {
            this.@this = @this;
            this.uId = uId;
            this.pass = pass;
        }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public Login.LoginMgr @this;
      public string uId;
      public string pass;
      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(Unit _arg4)
      {
        LoginMgr @this = this.@this;
        // Returns the manager's login async for the captured credentials. Its option result holds
        // a unit function when present.
        return @this.login(uId, pass);
      }
    }

    /// <summary>
    /// Runs a unit computation first, then continues with the optional-function async that binder
    /// produces.
    /// </summary>
    [Serializable]
    internal sealed class OptionalTokenBind : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder;

      [DebuggerNonUserCode]
      internal OptionalTokenBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt)
      {
        return AsyncPrimitives.Bind<FSharpOption<FSharpFunc<Unit, Unit>>, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Wraps the SetToken method of a captured IRestRequester as a function value. The optional
    /// pair of strings is passed through unchanged, and the requester's ResultCommon of LoginData
    /// or error is returned.
    /// </summary>
    [Serializable]
    internal sealed class SetTokenInvoker : FSharpFunc<FSharpOption<Tuple<string, string>>, FSharpAsync<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public IRestRequester objectArg;

      [DebuggerNonUserCode]
      internal SetTokenInvoker(IRestRequester objectArg)
      {
        this.objectArg = objectArg;
      }

      public override FSharpAsync<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>> Invoke(FSharpOption<Tuple<string, string>> arg00)
      {
        IRestRequester objectArg = this.objectArg;
        return objectArg.SetToken(arg00);
      }
    }

    /// <summary>
    /// Completes immediately with the stored option, without any further asynchronous work.
    /// </summary>
    [Serializable]
    internal sealed class SuccessOfOption : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpOption<FSharpFunc<Unit, Unit>> value;

      [DebuggerNonUserCode]
      internal SuccessOfOption(FSharpOption<FSharpFunc<Unit, Unit>> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Produces an async that completes with no value, for paths that have no unit function to hand
    /// back.
    /// </summary>
    [Serializable]
    internal sealed class EmptyOptionAsync : FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>>
    {
      [DebuggerNonUserCode]
      internal EmptyOptionAsync()
      {
      }

      public override FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> Invoke(Unit _arg8)
      {
        // A null FSharpOption is None, so the async result is the empty option.
        FSharpOption<FSharpFunc<Unit, Unit>> value = null;
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new Login.SuccessOfOption(value));
      }
    }

    /// <summary>
    /// Same shape as OptionalTokenBind: a unit step, then the binder's optional-function async
    /// under the same context.
    /// </summary>
    [Serializable]
    internal sealed class OptionBind : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder;

      [DebuggerNonUserCode]
      internal OptionBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt)
      {
        return AsyncPrimitives.Bind<FSharpOption<FSharpFunc<Unit, Unit>>, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Completes at once with the stored option value, like SuccessOfOption.
    /// </summary>
    [Serializable]
    internal sealed class OptionSuccessReturn : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpOption<FSharpFunc<Unit, Unit>> value;

      [DebuggerNonUserCode]
      internal OptionSuccessReturn(FSharpOption<FSharpFunc<Unit, Unit>> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// A third immediate-success step with the same behaviour, completing with the option captured
    /// at construction.
    /// </summary>
    [Serializable]
    internal sealed class OptionSuccessResult : FSharpFunc<AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpOption<FSharpFunc<Unit, Unit>> value;

      [DebuggerNonUserCode]
      internal OptionSuccessResult(FSharpOption<FSharpFunc<Unit, Unit>> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpFunc<Unit, Unit>>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }
  }
}
