using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ConfirmExecResult = MELSALIN.Model.OrderUtil.ExecResult<Microsoft.FSharp.Collections.FSharpList<MELSALIN.Model.OrderUtil.ConfirmRowVM>, MELSALIN.Model.OrderUtil.ORErrorValue>;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Activation body that completes at once by calling OnSuccess with null, the runtime value
        /// of F# unit. UnitSuccessAsync wraps it, so the empty-password alert in ConfirmOrderAsync
        /// ends with a unit result.
        /// </summary>
        [Serializable]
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
        /// Binder that ignores its unit input and returns an async finishing immediately with unit.
        /// SequenceUnitAsync binds it after the alert, so the whole branch completes once the
        /// alert's async completes.
        /// </summary>
        [Serializable]
        internal sealed class UnitSuccessAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal UnitSuccessAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new UnitSuccessActivation());
            }
        }

        /// <summary>
        /// Runs computation and then passes its unit result to binder through AsyncPrimitives.Bind
        /// on the same activation context. Cancellation and exceptions of the first step flow
        /// through ctxt and do not reach binder.
        /// </summary>
        [Serializable]
        internal sealed class SequenceUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal SequenceUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class PostViewMessage : FSharpFunc<ViewMessage, Unit>
        {
            /// <summary>
            /// View model whose postVMsg receives every message this function is given.
            /// </summary>
            public OrderConfirmVM @this;

            internal PostViewMessage(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Passed to Complete on the success path, so messages sent during completion are
            /// forwarded to postVMsg. The null return is the unit result.
            /// </summary>
            public override Unit Invoke(ViewMessage vMsg)
            {
                @this.postVMsg<ViewMessage>(vMsg);
                return null;
            }
        }

        /// <summary>
        /// Same immediate unit completion as UnitSuccessActivation. EmptySuccessAsync uses it to
        /// end the chain that shows an order error.
        /// </summary>
        [Serializable]
        internal sealed class EmptySuccessActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal EmptySuccessActivation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        [Serializable]
        internal sealed class EmptySuccessAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal EmptySuccessAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg3)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new EmptySuccessActivation());
            }
        }

        /// <summary>
        /// Sequences the error-display async from handleOrdErr with EmptySuccessAsync. The error
        /// path therefore finishes only after that display async completes.
        /// </summary>
        [Serializable]
        internal sealed class ChainUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal ChainUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class PostViewMessageOnError : FSharpFunc<ViewMessage, Unit>
        {
            /// <summary>
            /// View model that receives the messages sent during completion with CRError.
            /// </summary>
            public OrderConfirmVM @this;

            internal PostViewMessageOnError(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                @this.postVMsg<ViewMessage>(vMsg);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class HandleConfirmResult : FSharpFunc<ConfirmExecResult, FSharpAsync<Unit>>
        {
            public OrderConfirmVM @this;

            internal HandleConfirmResult(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Continuation after execF's result arrives. On ERSuccess it invokes
            /// updPassSaveSetting, then completes the screen with CRDone. On ERError it first
            /// clears _executing and invokes execPassAction, then branches on unAuthError. For a
            /// non-authorization error the screen stays open and handleOrdErr's async is awaited.
            /// For an authorization error the screen completes with CRError.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(ConfirmExecResult _arg2)
            {
                if (_arg2 is ConfirmExecResult.ERSuccess)
                {
                    @this.updPassSaveSetting.Invoke(null);
                    @this.Complete(ConfirmResult.CRDone, new PostViewMessage(@this));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                ORErrorValue err = ((ConfirmExecResult.ERError)_arg2).Item;
                // This reset happens only on the error path and before execPassAction runs, so
                // that action is invoked with _executing already false.
                @this._executing = false;
                @this.execPassAction.Invoke(null);
                if (!err.unAuthError)
                {
                    FSharpAsync<Unit> showErr = handleOrdErr(err);
                    return AsyncPrimitives.MakeAsync<Unit>(new ChainUnitAsync(showErr, new EmptySuccessAsync()));
                }

                @this.Complete(ConfirmResult.CRError, new PostViewMessageOnError(@this));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Binds the ExecResult produced by execF to HandleConfirmResult. Because this Bind runs
        /// inside the TryWith body, exceptions thrown while handling the result are caught as well.
        /// </summary>
        [Serializable]
        internal sealed class BindExecResultAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<ConfirmExecResult> computation;
            public FSharpFunc<ConfirmExecResult, FSharpAsync<Unit>> binder;

            internal BindExecResultAsync(FSharpAsync<ConfirmExecResult> computation, FSharpFunc<ConfirmExecResult, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, ConfirmExecResult>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class ExecuteOrderAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OrderConfirmVM @this;

            internal ExecuteOrderAsync(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Calls the curried execF with the current password contents and ExecM.Normal through
            /// InvokeFast. The password is read when the delayed body runs, not when
            /// ConfirmOrderAsync is built, so it is the value at the start of execution.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<ConfirmExecResult> execution = FSharpFunc<string, MELSALIN.Model.BaseDef.ExecM>.InvokeFast<FSharpAsync<ConfirmExecResult>>(@this.execF, @this._pass.contents, MELSALIN.Model.BaseDef.ExecM.Normal);
                return AsyncPrimitives.MakeAsync<Unit>(new BindExecResultAsync(execution, new HandleConfirmResult(@this)));
            }
        }

        [Serializable]
        internal sealed partial class HandleOrderException : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public OrderConfirmVM @this;

            internal HandleOrderException(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Always returns Some, so TryWith does not rethrow any exception from the body.
            /// Instead it continues with the async that HandleConfirmFailure builds for this view
            /// model and exception.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<Unit>>.Some(HandleConfirmFailure(@this, edi));
            }
        }

        [Serializable]
        internal sealed partial class TryOrderAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public OrderConfirmVM @this;
            /// <summary>
            /// Delayed ExecuteOrderAsync body that is guarded by the TryWith.
            /// </summary>
            public FSharpAsync<Unit> computation;

            internal TryOrderAsync(OrderConfirmVM @this, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs computation under a try/with. HandleOrderException decides the recovery
                // async for any exception raised by execF or by HandleConfirmResult.
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new HandleOrderException(@this));
            }
        }

        [Serializable]
        internal sealed partial class BeginExecutionAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OrderConfirmVM @this;

            internal BeginExecutionAsync(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Marks the order as running: it sets _executing and _overWrapSub, then invokes
            /// execPassAction. Delay wraps ExecuteOrderAsync so that execF is only called once the
            /// async runs. An exception thrown synchronously by execF is therefore raised inside
            /// TryOrderAsync and caught, rather than escaping while the async is being built.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                @this._executing = true;
                @this._overWrapSub.Value = true;
                @this.execPassAction.Invoke(null);
                FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ExecuteOrderAsync(@this));
                return AsyncPrimitives.MakeAsync<Unit>(new TryOrderAsync(@this, body));
            }
        }

        [Serializable]
        internal sealed partial class EndExecution : FSharpFunc<Unit, Unit>
        {
            public OrderConfirmVM @this;

            internal EndExecution(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Compensation that TryFinally runs when the body ends by success, by exception or by
            /// cancellation. It invokes execPassAction and clears _overWrapSub. It does not change
            /// _executing; only HandleConfirmResult's error branch resets that flag.
            /// </summary>
            public override Unit Invoke(Unit unitVar)
            {
                @this.execPassAction.Invoke(null);
                @this._overWrapSub.Value = false;
                return null;
            }
        }

        /// <summary>
        /// Wraps computation in AsyncPrimitives.TryFinally, so compensation runs after computation
        /// finishes in any way. The body's outcome is then passed on to ctxt.
        /// </summary>
        [Serializable]
        internal sealed class FinallyAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, Unit> compensation;

            internal FinallyAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, compensation);
            }
        }

        [Serializable]
        internal sealed partial class ConfirmOrderAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OrderConfirmVM @this;

            internal ConfirmOrderAsync(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Entry point for confirming an order. If the password is null or empty, it shows the
            /// errInputPass alert with an "OK" button and finishes with unit, without touching any
            /// flags or calling execFd. Otherwise the nesting is TryFinally(TryWith(Bind(execF,
            /// HandleConfirmResult))) with EndExecution as the finally step.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                if (string.IsNullOrEmpty(@this._pass.contents))
                {
                    FSharpAsync<Unit> alert = ViewInteraction.showAlert(ErrorDef.errInputPass, "OK");
                    return AsyncPrimitives.MakeAsync<Unit>(new SequenceUnitAsync(alert, new UnitSuccessAsync()));
                }

                // Delaying BeginExecutionAsync puts its flag setting inside the TryFinally. If
                // anything after _overWrapSub is set throws, EndExecution still clears it.
                FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BeginExecutionAsync(@this));
                return AsyncPrimitives.MakeAsync<Unit>(new FinallyAsync(body, new EndExecution(@this)));
            }
        }

        /// <summary>
        /// Another activation that succeeds immediately with the null unit value.
        /// </summary>
        [Serializable]
        internal sealed class UnitReturnActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal UnitReturnActivation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder that discards its unit argument and returns an async completing at once through
        /// UnitReturnActivation.
        /// </summary>
        [Serializable]
        internal sealed class UnitReturnAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal UnitReturnAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg5)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new UnitReturnActivation());
            }
        }

        /// <summary>
        /// Bind of two unit steps: computation runs first, then binder receives its unit result on
        /// the same context.
        /// </summary>
        [Serializable]
        internal sealed class ContinueUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal ContinueUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class SyncTailHeight : FSharpFunc<ConfirmRowVM, Unit>
        {
            public OrderConfirmVM @this;

            internal SyncTailHeight(OrderConfirmVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// For a CRTail row, copies the view model's current _tailHeightSub value into that
            /// row's _heightSub. Every other ConfirmRowVM case is left unchanged. Both paths return
            /// null as the unit result.
            /// </summary>
            public override Unit Invoke(ConfirmRowVM _arg6)
            {
                if (_arg6 is ConfirmRowVM.CRTail tail)
                {
                    tail._heightSub.Value = @this._tailHeightSub.Value;
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Holds the commodity, code and message function used for navigating to the position list.
        /// </summary>
        [Serializable]
        internal sealed class NavigateToPositionAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public MELSALIN.Model.BaseDef.Commodity com;
            public string code;
            public FSharpFunc<ViewMessage, Unit> vMsgF;

            internal NavigateToPositionAsync(MELSALIN.Model.BaseDef.Commodity com, string code, FSharpFunc<ViewMessage, Unit> vMsgF)
            {
                this.com = com;
                this.code = code;
                this.vMsgF = vMsgF;
            }

            /// <summary>
            /// navToPosList is called synchronously when Invoke runs, that is, when this binder is
            /// applied. The returned Zero async does no further work, so the navigation has already
            /// happened before anyone awaits the returned async.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                navToPosList<Unit>(com, code, vMsgF);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }
}
