using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static MELSALIN.Model.Services;

namespace MELSALIN.Model
{
    public static partial class Login
    {
        internal sealed partial class BoolBindClosure : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            /// <summary>
            /// Unit computation whose completion feeds binder, which produces the bool result.
            /// </summary>
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<bool>> binder;

            internal BoolBindClosure(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
        }

        internal sealed class IgnoreIntAsync : FSharpFunc<int, FSharpAsync<Unit>>
        {
            internal IgnoreIntAsync()
            {
            }

            /// <summary>
            /// Ignores the int result and continues with an empty unit async.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(int result)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class IntBindAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<int> computation;
            public FSharpFunc<int, FSharpAsync<Unit>> binder;

            internal IntBindAsync(FSharpAsync<int> computation, FSharpFunc<int, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Runs computation, then passes its int to binder within the same async context,
            /// keeping cancellation and error flow.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, int>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Continuation that waits for the trade password dialog's completion source.
        /// </summary>
        internal sealed class AwaitLoginTaskThenWait : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;

            internal AwaitLoginTaskThenWait(TaskCompletionSource<int> tSrc)
            {
                this.tSrc = tSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // AwaitTask resumes when the dialog completes the task; a faulted or cancelled
                // task makes this async fail or cancel, so later steps and the preTSrc signal do
                // not run.
                FSharpAsync<int> awaitTask = FSharpAsync.AwaitTask<int>(tSrc.Task);
                FSharpFunc<int, FSharpAsync<Unit>> ignoreResult = new IgnoreIntAsync();
                // The int from the dialog is dropped so the step has the unit type needed to chain
                // with the rest.
                return AsyncPrimitives.MakeAsync<Unit>(new IntBindAsync(awaitTask, ignoreResult));
            }
        }

        internal sealed class UnitBindAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal UnitBindAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Runs the show-dialog async and then the await continuation in order.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed class DiscardIntAsync : FSharpFunc<int, FSharpAsync<Unit>>
        {
            internal DiscardIntAsync()
            {
            }

            /// <summary>
            /// Drops the notice dialog's int so the wait can be bound into a unit chain.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(int result)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class IntBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<int> computation;
            public FSharpFunc<int, FSharpAsync<Unit>> binder;

            internal IntBindContinuation(FSharpAsync<int> computation, FSharpFunc<int, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, int>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Continuation that waits for the forced notice dialog's completion source.
        /// </summary>
        internal sealed class AwaitIntTaskAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> tSrc;

            internal AwaitIntTaskAsync(TaskCompletionSource<int> tSrc)
            {
                this.tSrc = tSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Same wait as for the trade password dialog: the chain resumes only once the
                // notice dialog completes notifyTSrc.
                FSharpAsync<int> awaitTask = FSharpAsync.AwaitTask<int>(tSrc.Task);
                FSharpFunc<int, FSharpAsync<Unit>> discardResult = new DiscardIntAsync();
                return AsyncPrimitives.MakeAsync<Unit>(new IntBindContinuation(awaitTask, discardResult));
            }
        }

        internal sealed class UnitBindRunner : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal UnitBindRunner(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Runs showing the notice before awaiting its completion source.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Final step: tells waiters on preTSrc that the post-login dialogs are done.
        /// </summary>
        internal sealed class SignalPreTaskCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> preTSrc;

            internal SignalPreTaskCompletion(TaskCompletionSource<int> preTSrc)
            {
                this.preTSrc = preTSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // SetResult throws if preTSrc is already completed, so this closure must run at
                // most once per preTSrc; callers wait on preTSrc to learn the post-login dialogs
                // are finished.
                preTSrc.SetResult(0);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class ReturnStoredAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal ReturnStoredAsync(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Returns the same pre-built async on every call; it is built once when the enclosing
            /// step runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return computation2;
            }
        }

        internal sealed class SequenceAsyncParts : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal SequenceAsyncParts(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Sequences the notice step before the signal step.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Second stage: shows the forced notice if flagged, then completes preTSrc.
        /// </summary>
        internal sealed class ForceNotifyAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<int> preTSrc;
            public AuthResult aRes;

            internal ForceNotifyAsync(TaskCompletionSource<int> preTSrc, AuthResult aRes)
            {
                this.preTSrc = preTSrc;
                this.aRes = aRes;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> forceNotifyStep;
                // The flag is read once, when this delayed step starts, from the AuthResult
                // captured at construction.
                if (aRes.forceNotifytFlg)
                {
                    // A fresh source per notice; the dialog completes it, and only its completion
                    // lets the chain move on.
                    TaskCompletionSource<int> notifyTSrc = new TaskCompletionSource<int>();
                    // The dialog is only started here; waiting happens in the continuation bound
                    // below, so the notice is shown before the wait begins.
                    FSharpAsync<Unit> showNotify = ModelCommonUtil.showForceNotify(notifyTSrc);
                    FSharpFunc<Unit, FSharpAsync<Unit>> awaitNotify = new AwaitIntTaskAsync(notifyTSrc);
                    forceNotifyStep = AsyncPrimitives.MakeAsync<Unit>(new UnitBindRunner(showNotify, awaitNotify));
                }
                else
                {
                    forceNotifyStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // The signal is wrapped in Delay so SetResult runs only after the forced notice
                // step finishes, not while this chain is being built.
                FSharpAsync<Unit> signalStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SignalPreTaskCompletion(preTSrc));
                FSharpFunc<Unit, FSharpAsync<Unit>> nextStep = new ReturnStoredAsync(signalStep);
                // Order is fixed: forced notice (or nothing), then the preTSrc signal. If the
                // notice task never completes, preTSrc is never set.
                return AsyncPrimitives.MakeAsync<Unit>(new SequenceAsyncParts(forceNotifyStep, nextStep));
            }
        }

        internal sealed class ReturnSecondAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal ReturnSecondAsync(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Returns the deferred forced notice step so it starts after the trade password step.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return computation2;
            }
        }

        internal sealed class SequenceAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal SequenceAsyncStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Sequences the trade password step before the forced notice step.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Entry step run after login: optional trade password dialog, then optional forced notice,
        /// then preTSrc is set to 0.
        /// </summary>
        internal sealed class SetTradePasswordFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public LoginData loginData;
            public TaskCompletionSource<int> preTSrc;

            internal SetTradePasswordFlow(LoginData loginData, TaskCompletionSource<int> preTSrc)
            {
                this.loginData = loginData;
                this.preTSrc = preTSrc;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpOption<AuthResult> authOutcome = loginData.AuthOutcome;
                // With no auth outcome the whole chain is skipped, so preTSrc is never completed
                // on this path and anything waiting on it keeps waiting.
                if ((object)authOutcome != null)
                {
                    AuthResult authResult = authOutcome.Value;
                    FSharpAsync<Unit> setTradePassStep;
                    // Both conditions must hold; if either is false the trade password step is a
                    // no-op and the flow goes straight to the forced notice check.
                    if (authResult.needSetTradePass && Environment.useSetTradePW)
                    {
                        // The dialog completes tSrc; the int it sets is ignored, and only
                        // completion matters.
                        TaskCompletionSource<int> tSrc = new TaskCompletionSource<int>();
                        FSharpAsync<Unit> showSetTradePass = ModelCommonUtil.showSetTradePass(tSrc);
                        FSharpFunc<Unit, FSharpAsync<Unit>> awaitSetTradePass = new AwaitLoginTaskThenWait(tSrc);
                        setTradePassStep = AsyncPrimitives.MakeAsync<Unit>(new UnitBindAsync(showSetTradePass, awaitSetTradePass));
                    }
                    else
                    {
                        setTradePassStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    // Delay defers reading the notice flag and building that step until the trade
                    // password step has finished.
                    FSharpAsync<Unit> forceNotifyStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ForceNotifyAsync(preTSrc, authResult));
                    FSharpFunc<Unit, FSharpAsync<Unit>> nextStep = new ReturnSecondAsync(forceNotifyStep);
                    // Runs the trade password step first, then the forced notice step, which in
                    // turn ends by signalling preTSrc.
                    return AsyncPrimitives.MakeAsync<Unit>(new SequenceAsyncStep(setTradePassStep, nextStep));
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class CompleteAsyncSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal CompleteAsyncSuccess()
            {
            }

            /// <summary>
            /// Completes at once with unit; null is how the unit value is passed.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        internal sealed class CompleteAsyncUnit : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal CompleteAsyncUnit()
            {
            }

            /// <summary>
            /// Each call makes a new async that just succeeds.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new CompleteAsyncSuccess());
            }
        }

        internal sealed class UnitSequenceAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal UnitSequenceAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Runs computation, then binder, passing the unit result along.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        internal sealed class CompleteSuccessActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal CompleteSuccessActivation()
            {
            }

            /// <summary>
            /// Completes immediately with unit, passed as null.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        internal sealed class CompleteAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal CompleteAsyncFactory()
            {
            }

            /// <summary>
            /// Makes a new async that finishes at once with no side effects.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new CompleteSuccessActivation());
            }
        }
    }
}
