/*
 * Routes the three-way result of navToSetIfNeedBeInner: a value goes to a success handler, true
 * pushes a settings screen, and the third case shows a retry alert. A second workflow raises a
 * shared boolean subject while a body async runs and lowers it again in a finally step, logging as
 * it does. Each class is an F# function object: the Unit-taking ones build the next async step,
 * and the activation-level ones hand a captured computation and continuation to AsyncPrimitives
 * Bind or TryFinally. The last two classes wrap the callbacks returned by an int-indexed factory.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MELSALIN.Common;

namespace MELSALIN.Model {
    public static partial class OrderUtil
    {
        internal sealed partial class AsyncChoiceHandler<T> : FSharpFunc<FSharpChoice<T, bool, Unit>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Picks a follow-up async by case: a value goes to SuccessHandler, a bool may push the
            /// settings view, and the unit case shows the retry alert.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpChoice<T, bool, Unit> _arg1)
            {
                if (_arg1 is FSharpChoice<T, bool, Unit>.Choice2Of3 needsSetting)
                {
                    // False means no setting is needed, so nothing is shown; both bool cases end
                    // at once with the builder's Zero.
                    if (needsSetting.Item)
                    {
                        ViewMessageHandler.Invoke(ViewMessage.NewVMShowAsNavPush(new SettingUtil.SettingVM()));
                    }
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                if (_arg1 is FSharpChoice<T, bool, Unit>.Choice3Of3)
                {
                    // The alert async is bound ahead of the continuation, so the continuation runs
                    // only after the alert has been shown and has completed.
                    FSharpAsync<Unit> alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
                    FSharpFunc<Unit, FSharpAsync<Unit>> afterAlert = new AsyncUnitStartThen();
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncUnitBindThen(alert, afterAlert));
                }
                // A three-case FSharpChoice has only these three subclasses, so once the other two
                // are ruled out this cast cannot fail.
                FSharpChoice<T, bool, Unit>.Choice1Of3 success = (FSharpChoice<T, bool, Unit>.Choice1Of3)_arg1;
                // Binding the handler's async means the continuation waits until the success work
                // has finished.
                FSharpAsync<Unit> work = SuccessHandler.Invoke(success.Item);
                FSharpFunc<Unit, FSharpAsync<Unit>> afterWork = new AsyncUnitStart2();
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncUnitBind(work, afterWork));
            }
        }

        [Serializable]
        internal sealed class ChoiceBindStep<a> : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Async that yields the three-way check result; Invoke starts it and hands its result
            /// to binder.
            /// </summary>
            public FSharpAsync<FSharpChoice<a, bool, Unit>> computation;
            public FSharpFunc<FSharpChoice<a, bool, Unit>, FSharpAsync<Unit>> binder;

            internal ChoiceBindStep(FSharpAsync<FSharpChoice<a, bool, Unit>> computation, FSharpFunc<FSharpChoice<a, bool, Unit>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind runs computation under ctxt, feeds its result to binder and continues ctxt
                // with the async that binder returns.
                return AsyncPrimitives.Bind<Unit, FSharpChoice<a, bool, Unit>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class NavSetIfNeedBeAsync<a> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Maps an AccAttr to a Check; it is passed unchanged to navToSetIfNeedBeInner.
            /// </summary>
            public FSharpFunc<BaseDef.AccAttr, CommonUtil.Check<a>> checkF;
            public FSharpFunc<ViewMessage, Unit> ViewMessageHandler;
            public FSharpFunc<a, FSharpAsync<Unit>> SuccessHandler;

            internal NavSetIfNeedBeAsync(FSharpFunc<BaseDef.AccAttr, CommonUtil.Check<a>> checkF, FSharpFunc<ViewMessage, Unit> viewMessageHandler, FSharpFunc<a, FSharpAsync<Unit>> successHandler)
            {
                this.checkF = checkF;
                this.ViewMessageHandler = viewMessageHandler;
                this.SuccessHandler = successHandler;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The check async is built again on each Invoke, so every start of the surrounding
                // delayed workflow reruns the check.
                FSharpAsync<FSharpChoice<a, bool, Unit>> checkResult = OrderUtil.navToSetIfNeedBeInner<a>(checkF);
                FSharpFunc<FSharpChoice<a, bool, Unit>, FSharpAsync<Unit>> handler = new AsyncChoiceHandler<a>(ViewMessageHandler, SuccessHandler);
                return AsyncPrimitives.MakeAsync<Unit>(new ChoiceBindStep<a>(checkResult, handler));
            }
        }

        [Serializable]
        internal sealed class UnitSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal UnitSuccess()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // The F# unit value is null at runtime, so this completes ctxt with unit and no
                // further work.
                return ctxt.OnSuccess(null);
            }
        }

        [Serializable]
        internal sealed class UnitAsyncStart2 : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal UnitAsyncStart2()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                // Async that succeeds at once; it is bound after Body and ends the guarded block
                // with unit.
                return AsyncPrimitives.MakeAsync<Unit>(new UnitSuccess());
            }
        }

        [Serializable]
        internal sealed class BindUnitAsync6 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> Computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindUnitAsync6(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.Computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs Computation, then continues ctxt with the async that binder returns for its
                // unit result.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, Computation, binder);
            }
        }

        [Serializable]
        internal sealed class SetOverwrapThenRun : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public CommonUtil.Subject<bool> overWrapSub;
            public FSharpAsync<Unit> Body;

            internal SetOverwrapThenRun(CommonUtil.Subject<bool> overWrapSub, FSharpAsync<Unit> body)
            {
                this.overWrapSub = overWrapSub;
                this.Body = body;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The flag is raised only when the delayed async runs, and that run happens inside
                // the try region built by DoWithOverwrap, so a failing Body still reaches the step
                // that lowers the flag.
                overWrapSub.Value = true;
                FSharpFunc<Unit, FSharpAsync<Unit>> afterBody = new UnitAsyncStart2();
                return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsync6(Body, afterBody));
            }
        }

        [Serializable]
        internal sealed class ClearOverwrapFlag : FSharpFunc<Unit, Unit>
        {
            public CommonUtil.Subject<bool> overWrapSub;

            internal ClearOverwrapFlag(CommonUtil.Subject<bool> overWrapSub)
            {
                this.overWrapSub = overWrapSub;
            }

            public override Unit Invoke(Unit unitVar)
            {
                // Logs first, then lowers the flag. This is the compensation passed to
                // TryFinallyAsync, so it runs when the guarded async ends.
                Log.logF.Invoke(Log.LogType.LTINFO, "doWithOverwrap-finally");
                // Anything observing the subject sees false again once the guarded body has
                // finished or failed.
                overWrapSub.Value = false;
                return null;
            }
        }

        [Serializable]
        internal sealed class TryFinallyAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, Unit> compensation;

            internal TryFinallyAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // TryFinally runs computation under ctxt and then calls compensation, whether
                // computation succeeded or raised an exception.
                return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, compensation);
            }
        }

        [Serializable]
        internal sealed class DoWithOverwrap : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public CommonUtil.Subject<bool> overWrapSub;
            public FSharpAsync<Unit> Body;

            internal DoWithOverwrap(CommonUtil.Subject<bool> overWrapSub, FSharpAsync<Unit> body)
            {
                this.overWrapSub = overWrapSub;
                this.Body = body;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay postpones raising the flag until the workflow starts. Without it, the flag
                // would be set here, while the workflow is being built and outside the try region.
                FSharpAsync<Unit> guarded = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SetOverwrapThenRun(overWrapSub, Body));
                FSharpFunc<Unit, Unit> cleanup = new ClearOverwrapFlag(overWrapSub);
                // Wraps the delayed body in try/finally so ClearOverwrapFlag runs after the body
                // whatever its outcome.
                return AsyncPrimitives.MakeAsync<Unit>(new TryFinallyAsync(guarded, cleanup));
            }
        }

        [Serializable]
        internal sealed class TupleArgAdapter : FSharpFunc<Tuple<bool, bool>, Unit>
        {
            public FSharpFunc<Tuple<bool, bool>, Unit> Callback;

            internal TupleArgAdapter(FSharpFunc<Tuple<bool, bool>, Unit> callback)
            {
                this.Callback = callback;
            }

            public override Unit Invoke(Tuple<bool, bool> tupledArg)
            {
                // The components are read out and packed into a new tuple, so Callback receives
                // the same two values in the same order.
                bool first = tupledArg.Item1;
                bool second = tupledArg.Item2;
                return Callback.Invoke(new Tuple<bool, bool>(first, second));
            }
        }

        [Serializable]
        internal sealed class CurriedArgAdapter : FSharpFunc<int, FSharpFunc<Tuple<bool, bool>, Unit>>
        {
            public FSharpFunc<int, FSharpFunc<Tuple<bool, bool>, Unit>> Factory;

            internal CurriedArgAdapter(FSharpFunc<int, FSharpFunc<Tuple<bool, bool>, Unit>> factory)
            {
                this.Factory = factory;
            }

            public override FSharpFunc<Tuple<bool, bool>, Unit> Invoke(int arg10)
            {
                // Factory is called once for each int argument, and each callback it returns gets
                // its own TupleArgAdapter.
                FSharpFunc<Tuple<bool, bool>, Unit> callback = Factory.Invoke(arg10);
                return new TupleArgAdapter(callback);
            }
        }
    }
}
