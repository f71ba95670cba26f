using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.Services;
namespace MELSALIN.Model
{
  public static partial class Login
    {
    /// <summary>
    /// Binds a unit computation to a unit continuation; used to chain the review request to the
    /// step after it.
    /// </summary>
    internal sealed class AsyncBindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> computation;
        public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

        internal AsyncBindActivation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, binder);
        }
    }

    internal sealed class RequestReviewIfNeeded : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public AuthResult aRes;

        internal RequestReviewIfNeeded(AuthResult aRes)
        {
            this.aRes = aRes;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // When review requests are disabled, the login count is not incremented at all.
            if (Environment.useRequestReview)
            {
                ModelCommonUtil.incrementLoginCnt();
                // The review request is skipped when a forced notice or an unread-documents alert
                // applies, so it never stacks on another prompt. The login count is still
                // incremented either way.
                if (!aRes.forceNotifytFlg && !aRes.notReadDocFlg)
                {
                    var review = ModelCommonUtil.requestReview();
                    var next = new CompleteAsyncFactory();
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindActivation(review, next));
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public FSharpAsync<Unit> computation2;

        internal ReturnComputation(FSharpAsync<Unit> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar0)
        {
            return computation2;
        }
    }

    /// <summary>
    /// Runs computation1 and then the computation part2 returns; used to order the unread-documents
    /// alert before the review request.
    /// </summary>
    internal sealed class AsyncSequenceActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> computation1;
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        internal AsyncSequenceActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation1, part2);
        }
    }

    internal sealed class AuthResultHandler : FSharpFunc<int, FSharpAsync<Unit>>
    {
        public LoginData loginData;

        internal AuthResultHandler(LoginData loginData)
        {
            this.loginData = loginData;
        }

        public override FSharpAsync<Unit> Invoke(int preTaskValue)
        {
            var authOpt = loginData.AuthOutcome;
            // A null option means no auth outcome was recorded, so neither the unread-documents
            // alert nor the review request runs.
            if (authOpt != null)
            {
                var aRes = authOpt.Value;
                FSharpAsync<Unit> notReadDocStep;
                if (aRes.notReadDocFlg)
                {
                    var alert = ModelCommonUtil.showNotReadDocAlert();
                    var afterAlert = new CompleteAsyncUnit();
                    notReadDocStep = AsyncPrimitives.MakeAsync<Unit>(new UnitSequenceAsync(alert, afterAlert));
                }
                else
                {
                    notReadDocStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Delayed so the review check and the login counter increment run only after the
                // unread-documents step has finished, not when this handler builds its workflow.
                var reviewStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RequestReviewIfNeeded(aRes));
                var next = new ReturnComputation(reviewStep);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSequenceActivation(notReadDocStep, next));
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Waits for the int result of the pre-login task, then hands it to the binder. The handler
    /// ignores the value; only completion matters.
    /// </summary>
    internal sealed class AwaitIntActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<int> computation;
        public FSharpFunc<int, FSharpAsync<Unit>> binder;

        internal AwaitIntActivation(FSharpAsync<int> computation, FSharpFunc<int, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, binder);
        }
    }

    /// <summary>
    /// Built inside a Delay, so the task is awaited only when the workflow starts, not when the
    /// callback is created.
    /// </summary>
    internal sealed class AwaitPreLoginTask : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public LoginData loginData;
        public TaskCompletionSource<int> preTSrc;

        internal AwaitPreLoginTask(LoginData loginData, TaskCompletionSource<int> preTSrc)
        {
            this.loginData = loginData;
            this.preTSrc = preTSrc;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            var awaitPre = FSharpAsync.AwaitTask<int>(preTSrc.Task);
            var next = new AuthResultHandler(loginData);
            return AsyncPrimitives.MakeAsync<Unit>(new AwaitIntActivation(awaitPre, next));
        }
    }

    internal sealed class StartPreLoginTask : FSharpFunc<Unit, Unit>
    {
        public LoginData loginData;
        public TaskCompletionSource<int> preTSrc;

        internal StartPreLoginTask(LoginData loginData, TaskCompletionSource<int> preTSrc)
        {
            this.loginData = loginData;
            this.preTSrc = preTSrc;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AwaitPreLoginTask(loginData, preTSrc));
            // Fire-and-forget: errors from this workflow are not returned to whoever invoked the
            // callback.
            FSharpAsync.StartImmediate(computation, null);
            return null;
        }
    }

    /// <summary>
    /// AfterLoginSuccess, AfterLoginError and AfterLoginDefault are alike: each completes at once
    /// with a fixed result.
    /// </summary>
    internal sealed class AfterLoginSuccess : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
    {
        public AfterLoginResult value;

        internal AfterLoginSuccess(AfterLoginResult value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
        {
            return ctxt.OnSuccess(value);
        }
    }

    internal sealed class AfterLoginError : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
    {
        public AfterLoginResult value;

        internal AfterLoginError(AfterLoginResult value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
        {
            return ctxt.OnSuccess(value);
        }
    }

    internal sealed class PostLoginContinuation : FSharpFunc<bool, FSharpAsync<AfterLoginResult>>
    {
        public LoginData loginData;

        internal PostLoginContinuation(LoginData loginData)
        {
            this.loginData = loginData;
        }

        public override FSharpAsync<AfterLoginResult> Invoke(bool pqInfoSet)
        {
            if (pqInfoSet)
            {
                // The set-trade-password flow is handed this source; the post-login work waits on
                // its Task, so if the source is never completed the alert and review steps never
                // run.
                var preTSrc = new TaskCompletionSource<int>();
                var preStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SetTradePasswordFlow(loginData, preTSrc));
                // Started immediately on the current thread, before the result is returned, so the
                // password step is already under way when the caller receives the continuation.
                FSharpAsync.StartImmediate(preStep, null);
                // The caller gets this as the ALRSuccess callback; invoking it starts the wait on
                // the password step and then the alert and review steps.
                var onAfter = new StartPreLoginTask(loginData, preTSrc);
                var success = AfterLoginResult.NewALRSuccess(onAfter);
                return AsyncPrimitives.MakeAsync<AfterLoginResult>(new AfterLoginSuccess(success));
            }
            // Reached when the price-quote settings were not set; the error is delivered through
            // OnSuccess, so the async itself completes normally and callers must inspect the
            // result.
            var error = AfterLoginResult.ALRError;
            return AsyncPrimitives.MakeAsync<AfterLoginResult>(new AfterLoginError(error));
        }
    }

    internal sealed class BoolBindActivation : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
    {
        public FSharpAsync<bool> computation;
        public FSharpFunc<bool, FSharpAsync<AfterLoginResult>> binder;

        internal BoolBindActivation(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<AfterLoginResult>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, binder);
        }
    }

    internal sealed class EmptyUnitFunc : FSharpFunc<Unit, Unit>
    {
        internal EmptyUnitFunc()
        {
        }

        public override Unit Invoke(Unit unitVar0)
        {
            return null;
        }
    }

    internal sealed class AfterLoginDefault : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
    {
        public AfterLoginResult value;

        internal AfterLoginDefault(AfterLoginResult value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
        {
            return ctxt.OnSuccess(value);
        }
    }

    internal sealed class AfterLoginFlow : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
    {
        public IRestRequester req;
        public User user;
        public LoginData loginData;

        internal AfterLoginFlow(IRestRequester req, User user, LoginData loginData)
        {
            this.req = req;
            this.user = user;
            this.loginData = loginData;
        }

        public override FSharpAsync<AfterLoginResult> Invoke(Unit unitVar)
        {
            // Only account users load price-quote settings and run the post-login steps; any other
            // user gets a success result whose callback does nothing.
            if (user is User.AccUser)
            {
                var pqInfo = setPQInfo(req);
                var next = new PostLoginContinuation(loginData);
                return AsyncPrimitives.MakeAsync<AfterLoginResult>(new BoolBindActivation(pqInfo, next));
            }
            var result = AfterLoginResult.NewALRSuccess(new EmptyUnitFunc());
            return AsyncPrimitives.MakeAsync<AfterLoginResult>(new AfterLoginDefault(result));
        }
    }

    public  class LoginMgr : CommonServices.ILoginMgr
    {

        internal  IRestRequester req;

        internal readonly CommonUtil.Subject<User> _userSub;
        internal readonly FSharpRef<Boolean> _onToOpenOrNotLogin;

        /// <summary>
        /// Starts with no user signed in (NotLogin) until login or startupLogin sets one.
        /// </summary>
        public LoginMgr(IRestRequester req)
        {
            this.req = req;
            _userSub = new CommonUtil.Subject<User>(User.NotLogin);
            _onToOpenOrNotLogin = new FSharpRef<Boolean>(false);
        }
        /// <summary>
        /// Sign-in state is read from the user subject: CurrentUser is its latest value, and
        /// CurrentUserOb delivers changes.
        /// </summary>
        IObservable<User> CommonServices.ILoginMgr.CurrentUserOb { get { return _userSub.AsObservable(); } }
        User CommonServices.ILoginMgr.CurrentUser { get { return _userSub.Value; } }

        FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> CommonServices.ILoginMgr.Login(String uId, String pass)
        {
                var self = this;
                return self.login(uId, pass);
        }
        void CommonServices.ILoginMgr.Logout()
        {
                var self = this;
                var computation = self.logout();
                // Logout is started immediately and not awaited, so this method returns before the
                // logout workflow finishes.
                FSharpAsync.StartImmediate(computation, null);
        }

        FSharpAsync<CommonServices.StartupLoginResult> CommonServices.ILoginMgr.StartupLogin()
        {
                var self = this;
                return self.startupLogin();
        }


        void CommonServices.ILoginMgr.OverrideAccAttrByMaster(AccMaster master)
        {
                var self = this;
                 self.overrideAccAttrByMaster(master);
        }

        /// <summary>
        /// Delayed so each run of the returned async re-runs the guarded workflow instead of
        /// reusing one result.
        /// </summary>
        internal FSharpAsync<AfterLoginResult> toOpenOrNotLogin() => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AfterLoginResult>(new ToOpenOrNotLoginGuarded(this));


        internal FSharpAsync <Unit> logout()
        {
           return  ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LogoutWorkflow(this));
        }

        internal  FSharpAsync<FSharpOption<FSharpFunc<Unit,Unit>>> login(String uId, String pass)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpOption<FSharpFunc<Unit, Unit>>>(new DelayedLogin(this, uId, pass));
        }
        internal FSharpAsync<CommonServices.StartupLoginResult> startupLogin()
        {
            // t1 is only built here; it runs inside the startup context workflow when the returned
            // async is started.
            var t1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<CommonServices.StartupLoginResult>(new ToOpenOrNotLoginStartup(this));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<CommonServices.StartupLoginResult>(new StartupContext(this, t1));
        }


        /// <summary>
        /// Replaces only the account attributes; id and password are kept, and the sid code and
        /// last login time carry over from the current attributes. Assigning to the subject pushes
        /// the new user to CurrentUserOb subscribers.
        /// </summary>
        internal  void overrideAccAttrByMaster(AccMaster master)
        {
            var userv = _userSub.Value;
            if (userv is User.AccUser)
            {

                var userv_ = (User.AccUser)userv;

                var id = userv_._id;
                var pw = userv_._pw;
                var aa = userv_._accAttr;
                var aaNew = accMasterToAttr(master, aa.sidCode, aa.lastLoginTimeOption);
                _userSub.Value = User.NewAccUser(id, pw, aaNew);
                return;
            }
            // Throws for any user that is not an account user, including before anyone has signed
            // in.
            throw new System.Exception("overrideAccAttrByMaster:user must be AccUser");
        }
        }

    internal sealed class UnitSuccessActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        internal UnitSuccessActivation()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return ctxt.OnSuccess(null);
        }
    }

    /// <summary>
    /// Each call returns a new async that completes immediately with unit.
    /// </summary>
    internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal UnitAsyncFactory()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            return AsyncPrimitives.MakeAsync<Unit>(new UnitSuccessActivation());
        }
    }
    }
}
