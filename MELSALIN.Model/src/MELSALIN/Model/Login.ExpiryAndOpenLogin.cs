/*
 * Handles an unauthorized-session signal and the step after login, using hand-built F# async
 * continuation objects. UnAuthRaiseHandler logs the signal and posts UnAuthEventHandler to _uiCtx.
 * If the shared _raisingUnAuth flag is clear, that handler starts one of two workflows: an expiry
 * alert followed by logout for an AccUser, or a plain logout for any other user. The alert
 * workflow sets the flag first and clears it in a finally step, so the one FSharpFunc ref shared
 * by these objects keeps a second alert from starting while one is open. AfterLoginHandler makes
 * sure the user is OpenUser and hands its AfterLoginResult back unchanged.
 */
using System.Threading;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static partial class Login
    {
        /// <summary>
        /// Async body that runs computation and then feeds its unit result to binder;
        /// LogoutAsyncStep uses it to chain logout with the next step.
        /// </summary>
        internal sealed class AsyncBindUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// AsyncPrimitives.Bind wires binder in as the success continuation of computation, so
            /// binder runs only if computation succeeds; an exception or cancellation goes to
            /// ctxt's other continuations.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed partial class LogoutAsyncStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal LogoutAsyncStep(LoginMgr @this)
            {
                this.@this = @this;
            }
            public LoginMgr @this;

            /// <summary>
            /// Runs after the expiry alert has completed, so logout never starts while the alert is
            /// still open.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> logoutWork = this.@this.logout();
                // logout() builds the logout async here, so its work starts only when the returned
                // async is run by the enclosing workflow.
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new UnitAsyncFactory();
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindUnit(logoutWork, next));
            }
        }

        /// <summary>
        /// Bind body for the alert step: waits for the alert and then hands control to
        /// LogoutAsyncStep.
        /// </summary>
        internal sealed class AsyncBindUnitContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindUnitContinuation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed partial class ShowExpiredAlertStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ShowExpiredAlertStep(LoginMgr @this, FSharpRef<bool> _raisingUnAuth)
            {
                this.@this = @this;
                this._raisingUnAuth = _raisingUnAuth;
            }
            public LoginMgr @this;
            public FSharpRef<bool> _raisingUnAuth;

            /// <summary>
            /// Runs synchronously when the delayed workflow is started, before anything is awaited.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Setting the flag before the alert is awaited means any UnAuthEventHandler that
                // runs while the alert is open sees true and returns without acting.
                _raisingUnAuth.contents = true;
                // Expiry message telling the user to log in again from the login screen; the next
                // step waits until this alert completes.
                FSharpAsync<Unit> alert = ViewInteraction.showAlert("認証の有効期限が切れました。ログイン画面より再度ログインをおこなってください。", "OK");
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new LogoutAsyncStep(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindUnitContinuation(alert, next));
            }
        }

        /// <summary>
        /// Finally compensation that resets the shared flag, so the next unauthorized signal can
        /// start a new alert.
        /// </summary>
        internal sealed class ClearUnAuthFlag : FSharpFunc<Unit, Unit>
        {
            public FSharpRef<bool> _raisingUnAuth;

            internal ClearUnAuthFlag(FSharpRef<bool> _raisingUnAuth)
            {
                this._raisingUnAuth = _raisingUnAuth;
            }

            public override Unit Invoke(Unit unit)
            {
                // Clearing happens whether the alert and logout succeed or fail, because this runs
                // as the TryFinally compensation.
                _raisingUnAuth.contents = false;
                return null;
            }
        }

        /// <summary>
        /// Try/finally body: compensation runs after computation ends, on success, on error or on
        /// cancellation.
        /// </summary>
        internal sealed class AsyncTryFinallyUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, Unit> compensation;

            internal AsyncTryFinallyUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, compensation);
            }
        }

        internal sealed partial class ExpiredAlertWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ExpiredAlertWorkflow(LoginMgr @this, FSharpRef<bool> _raisingUnAuth)
            {
                this.@this = @this;
                this._raisingUnAuth = _raisingUnAuth;
            }
            public LoginMgr @this;
            public FSharpRef<bool> _raisingUnAuth;

            /// <summary>
            /// Delay defers ShowExpiredAlertStep until the async actually runs, so the flag is set
            /// only when the workflow starts, not when it is built.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ShowExpiredAlertStep(this.@this, _raisingUnAuth));
                // Sharing the same ref means the reset here undoes the true written by
                // ShowExpiredAlertStep.
                FSharpFunc<Unit, Unit> compensation = new ClearUnAuthFlag(_raisingUnAuth);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncTryFinallyUnit(work, compensation));
            }
        }

        /// <summary>
        /// Completes at once with unit; this is the "return ()" at the end of the non-AccUser
        /// logout workflow.
        /// </summary>
        internal sealed class CompleteUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal CompleteUnitAsync()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder passed to AsyncBindUnitStep; ignores its input and yields an already-completed
        /// unit async.
        /// </summary>
        internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ReturnUnitAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new CompleteUnitAsync());
            }
        }

        /// <summary>
        /// Bind body for the non-AccUser path: runs logout and then ReturnUnitAsync.
        /// </summary>
        internal sealed class AsyncBindUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindUnitStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed partial class LogoutUnitWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal LogoutUnitWorkflow(LoginMgr @this)
            {
                this.@this = @this;
            }
            public LoginMgr @this;

            /// <summary>
            /// Unlike ExpiredAlertWorkflow, this path never touches _raisingUnAuth, so each signal
            /// for a non-AccUser starts its own logout.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> logoutWork = this.@this.logout();
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new ReturnUnitAsync();
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindUnitStep(logoutWork, next));
            }
        }

        internal sealed partial class UnAuthEventHandler
        {
            internal UnAuthEventHandler(LoginMgr @this, FSharpRef<bool> _raisingUnAuth)
            {
                this.@this = @this;
                this._raisingUnAuth = _raisingUnAuth;
            }
            public LoginMgr @this;
            public FSharpRef<bool> _raisingUnAuth;

            /// <summary>
            /// Callback posted to _uiCtx; state is always null here and is ignored.
            /// </summary>
            internal void Invoke(object state)
            {
                // 既に、エラーが発生している場合は排他的に処理する。
                if (!_raisingUnAuth.contents)
                {
                    FSharpAsync<Unit> work;
                    // Reads the current value of _userSub; only an AccUser gets the expiry alert,
                    // and every other user value takes the logout-only path below.
                    if (this.@this._userSub.Value is User.AccUser)
                    {
                        work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ExpiredAlertWorkflow(this.@this, _raisingUnAuth));
                        // StartImmediate runs the workflow on the current thread until its first
                        // wait, so the flag is already true when this call returns; return skips
                        // the fallback branch.
                        FSharpAsync.StartImmediate(work, null);
                        return;
                    }
                    // Logged as an error because an unauthorized signal is not expected when no
                    // account user is set.
                    Log.logF.Invoke(Log.LogType.LTERR, "UnAuthEvt raised.but _user isn't accUser.");
                    work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LogoutUnitWorkflow(this.@this));
                    FSharpAsync.StartImmediate(work, null);
                }
            }
        }

        internal sealed partial class UnAuthRaiseHandler : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Holds the same _raisingUnAuth ref that is passed on to the handlers it posts.
            /// </summary>
            public LoginMgr @this;
            public FSharpRef<bool> _raisingUnAuth;

            public override Unit Invoke(Unit unit)
            {
                Log.logF.Invoke(Log.LogType.LTINFO, "UnAuthEvt raised================");
                // Only logging happens on the calling thread; the flag check and workflow start
                // run later, inside the callback posted to _uiCtx.
                _uiCtx.Post(new SendOrPostCallback(new UnAuthEventHandler(this.@this, _raisingUnAuth).Invoke), null);
                return null;
            }
        }

        /// <summary>
        /// Async body that completes at once with the captured AfterLoginResult.
        /// </summary>
        internal sealed class AfterLoginSuccessResult : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
        {
            public AfterLoginResult result;

            internal AfterLoginSuccessResult(AfterLoginResult result)
            {
                this.result = result;
            }

            public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
            {
                return ctxt.OnSuccess(result);
            }
        }

        internal sealed class AfterLoginResultAsync : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
        {
            public AfterLoginResult result;

            internal AfterLoginResultAsync(AfterLoginResult result)
            {
                this.result = result;
            }

            public override FSharpAsync<AfterLoginResult> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<AfterLoginResult>(new AfterLoginSuccessResult(result));
            }
        }

        /// <summary>
        /// Binder that ignores its unit input and returns the async built ahead of time for the
        /// result.
        /// </summary>
        internal sealed class ReturnAfterLoginComputation : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
        {
            public FSharpAsync<AfterLoginResult> computation2;

            internal ReturnAfterLoginComputation(FSharpAsync<AfterLoginResult> computation2)
            {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Returns the same async instance each time it is called, not a new one.
            /// </summary>
            public override FSharpAsync<AfterLoginResult> Invoke(Unit unit)
            {
                return computation2;
            }
        }

        internal sealed class AfterLoginBindStep : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<AfterLoginResult>> part2;

            internal AfterLoginBindStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<AfterLoginResult>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Runs computation1 (an empty Zero here) and then continues into part2, so the overall
            /// async yields the result of part2.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
            {
                return AsyncPrimitives.Bind<AfterLoginResult, Unit>(ctxt, computation1, part2);
            }
        }

        internal sealed partial class AfterLoginHandler : FSharpFunc<AfterLoginResult, FSharpAsync<AfterLoginResult>>
        {
            internal AfterLoginHandler(LoginMgr @this)
            {
                this.@this = @this;
            }
            public LoginMgr @this;

            /// <summary>
            /// Returns an async that yields the result it was given unchanged; its only side effect
            /// is the user update below.
            /// </summary>
            public override FSharpAsync<AfterLoginResult> Invoke(AfterLoginResult result)
            {
                // Uses F# structural equality; the write is skipped when the user is already
                // OpenUser, so setting the value again never happens for an equal user.
                if (!this.@this._userSub.Value.Equals(User.OpenUser, LanguagePrimitives.GenericEqualityComparer))
                {
                    this.@this._userSub.Value = User.OpenUser;
                }
                // Zero is a unit async with no work; binding on it puts the result into the usual
                // bind-then-return form.
                FSharpAsync<Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                // Delay wraps AfterLoginResultAsync so the result async is made only when the bind
                // reaches it, e.g. an input of ALRSuccess(f) comes out as that same ALRSuccess(f).
                FSharpAsync<AfterLoginResult> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AfterLoginResult>(new AfterLoginResultAsync(result));
                FSharpFunc<Unit, FSharpAsync<AfterLoginResult>> part2 = new ReturnAfterLoginComputation(computation2);
                return AsyncPrimitives.MakeAsync<AfterLoginResult>(new AfterLoginBindStep(computation1, part2));
            }
        }

        /// <summary>
        /// Bind body that runs a result-yielding computation and passes its AfterLoginResult to
        /// binder, for example to AfterLoginHandler.
        /// </summary>
        internal sealed class AfterLoginBind : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
        {
            public FSharpAsync<AfterLoginResult> computation;
            public FSharpFunc<AfterLoginResult, FSharpAsync<AfterLoginResult>> binder;

            internal AfterLoginBind(FSharpAsync<AfterLoginResult> computation, FSharpFunc<AfterLoginResult, FSharpAsync<AfterLoginResult>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
            {
                return AsyncPrimitives.Bind<AfterLoginResult, AfterLoginResult>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Unit-to-unit function that does nothing; used as the callback payload of a success
        /// result.
        /// </summary>
        internal sealed class UnitNoop : FSharpFunc<Unit, Unit>
        {
            internal UnitNoop()
            {
            }

            public override Unit Invoke(Unit unit)
            {
                return null;
            }
        }

        /// <summary>
        /// Async body that completes at once with a fixed AfterLoginResult.
        /// </summary>
        internal sealed class AfterLoginSuccess2 : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
        {
            public AfterLoginResult value;

            internal AfterLoginSuccess2(AfterLoginResult value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        internal sealed class SuccessAfterLoginAsync : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
        {
            internal SuccessAfterLoginAsync()
            {
            }

            public override FSharpAsync<AfterLoginResult> Invoke(Unit unit)
            {
                // Builds a success result whose callback does nothing, so running the callback has
                // no effect.
                AfterLoginResult afterLoginResult = AfterLoginResult.NewALRSuccess(new UnitNoop());
                return AsyncPrimitives.MakeAsync<AfterLoginResult>(new AfterLoginSuccess2(afterLoginResult));
            }
        }

        internal sealed partial class AfterLoginPendingWorkflow : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
        {
            /// <summary>
            /// Holds the prepared result async that this workflow returns.
            /// </summary>
            public FSharpAsync<AfterLoginResult> computation2;

            internal AfterLoginPendingWorkflow(FSharpAsync<AfterLoginResult> computation2)
            {
                this.computation2 = computation2;
            }
        }
    }
}
