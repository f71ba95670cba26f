/*
 * Cancels one order from a SimpleCancelVM as a chain of F# async steps and reports the outcome to
 * the user. DoCancelOrderFunc builds a Cancel request from the view model's ordId, password cell
 * and secT, and passes it to doCancel. BindCancelResultFunc then feeds the resulting ExecResult to
 * HandleCancelResultFunc. HandleCancelResultFunc shows an alert in both cases. On ERError it shows
 * the error message and then finishes through StartAsyncFunc, leaving the view model open. On any
 * other result it shows a cancellation message and then closes the view model through
 * CloseAsyncFunc. The other function objects forward a posted view message, cancel() or close() to
 * that same view model.
 */
using System;
using System.Diagnostics;
using ElnoRex.FS;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace App.OrderFlow {
    internal static partial class CancelOrderWorkflow {
        /// <summary>
        /// Wraps postVMsg as an F# function value, so F# code holding only a function can post view
        /// messages on behalf of sender.
        /// </summary>
        [Serializable]
        internal sealed class PostViewMessageFunc : FSharpFunc<MELSALIN.Model.ViewMessage, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleCancelVM sender;

            [DebuggerNonUserCode]
            internal PostViewMessageFunc(SimpleCancelVM sender) {
                this.sender = sender;
            }

            /// <summary>
            /// Returns null because the F# unit value is represented as null.
            /// </summary>
            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
                MELSALIN.Model.GlobalDef.postVMsg<SimpleCancelVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }
        [Serializable]
        internal sealed partial class InvokeCancelFunc : FSharpFunc<object, FSharpAsync<Unit>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleCancelVM @this;

            /// <summary>
            /// The argument is ignored, and the async returned by cancel() is handed back as is, to
            /// be run by whoever starts it.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(object ignored) {
                return this.@this.cancel();
            }
        }
        [Serializable]
        internal sealed partial class CloseFunc : FSharpFunc<object, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleCancelVM @this;

            /// <summary>
            /// Calls close() at once when invoked, ignores the argument and returns unit as null.
            /// </summary>
            public override Unit Invoke(object ignored) {
                this.@this.close();
                return null;
            }
        }
        /// <summary>
        /// Completes the current async activation at once with the unit value. StartAsyncFunc wraps
        /// it to make an async that does nothing but succeed.
        /// </summary>
        [Serializable]
        internal sealed class SuccessReturnFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            [DebuggerNonUserCode]
            internal SuccessReturnFunc() { }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
        }
        [Serializable]
        internal sealed class StartAsyncFunc : FSharpFunc<Unit, FSharpAsync<Unit>> {
            [DebuggerNonUserCode]
            internal StartAsyncFunc() { }

            /// <summary>
            /// Used as the binder after the error alert, so the chain ends successfully without
            /// closing the view model.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) {
                return AsyncPrimitives.MakeAsync<Unit>(new SuccessReturnFunc());
            }
        }
        /// <summary>
        /// Runs computation in the caller's activation, then continues with the async that binder
        /// builds from its unit result. The error branch uses it to run the alert before
        /// StartAsyncFunc.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindAsyncFunc(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        [Serializable]
        internal sealed partial class CloseAsyncFunc : FSharpFunc<Unit, FSharpAsync<Unit>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleCancelVM @this;
            internal CloseAsyncFunc(SimpleCancelVM @this) { this.@this = @this; }

            /// <summary>
            /// Bind calls this binder only when the success alert's async has finished, so the view
            /// model closes after the user dismisses that alert. Zero gives an async that just
            /// returns unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) {
                this.@this.close();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Does the same sequencing as BindAsyncFunc, but on the success branch, where it runs the
        /// alert and then CloseAsyncFunc.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncCloseFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindAsyncCloseFunc(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        [Serializable]
        internal sealed partial class HandleCancelResultFunc : FSharpFunc<MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>, FSharpAsync<Unit>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleCancelVM @this;
            internal HandleCancelResultFunc(SimpleCancelVM @this) { this.@this = @this; }

            /// <summary>
            /// The result is matched by type. Only the ERError case is treated as failure, and
            /// every other ExecResult case goes to the success branch.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue> execResult) {
                if (execResult is MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>.ERError) {
                    MELSALIN.Model.OrderUtil.ORErrorValue error = ((MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>.ERError)execResult).Item;
                    // The alert text is the Message of the ORErrorValue carried by the ERError
                    // case, and the single button is labelled "OK".
                    FSharpAsync<Unit> computation = MELSALIN.Model.ViewInteraction.showAlert(error.Message, "OK");
                    FSharpFunc<Unit, FSharpAsync<Unit>> binder = new StartAsyncFunc();
                    return AsyncPrimitives.MakeAsync<Unit>(new BindAsyncFunc(computation, binder));
                } else {
                    // The success text is sellBuyS followed by a fixed Japanese suffix saying the
                    // order was cancelled. sellBuyS is read from the view model when the result
                    // arrives.
                    FSharpAsync<Unit> computation = MELSALIN.Model.ViewInteraction.showAlert(string.Concat(this.@this.sellBuyS, "を取り消しました"), "OK");
                    FSharpFunc<Unit, FSharpAsync<Unit>> binder = new CloseAsyncFunc(this.@this);
                    return AsyncPrimitives.MakeAsync<Unit>(new BindAsyncCloseFunc(computation, binder));
                }
            }
        }
        /// <summary>
        /// Links the typed cancel result into the unit chain. Bind runs the doCancel computation,
        /// passes its ExecResult to HandleCancelResultFunc, and continues with the async that
        /// handler returns.
        /// </summary>
        [Serializable]
        internal sealed class BindCancelResultFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindCancelResultFunc(FSharpAsync<MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>> computation,
                        FSharpFunc<MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>>(ctxt, this.computation, this.binder);
            }
        }
        [Serializable]
        internal sealed partial class DoCancelOrderFunc : FSharpFunc<Unit, FSharpAsync<Unit>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleCancelVM @this;
            internal DoCancelOrderFunc(SimpleCancelVM @this) { this.@this = @this; }

            /// <summary>
            /// The view model's fields are read when Invoke runs, not when this object is built.
            /// _pass is a ref cell, so the password used is whatever it holds at that moment.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit) {
                // Execution mode and order route are fixed to Normal and General. Only the order
                // id, the password and secT vary between calls.
                MELSALIN.Model.OrderUtil.Cancel cancelProm = new MELSALIN.Model.OrderUtil.Cancel(this.@this.ordId, this.@this._pass.contents, this.@this.secT, MELSALIN.Model.BaseDef.ExecM.Normal, MELSALIN.Model.BaseDef.OrdRoute.General);
                // Commodity is fixed to Genbutsu, and ordId is passed both directly and inside the
                // Cancel request.
                FSharpAsync<MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>> computation = MELSALIN.Model.OrderUtil.doCancel(MELSALIN.Model.BaseDef.Commodity.Genbutsu, this.@this.ordId, cancelProm);
                FSharpFunc<MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>, FSharpAsync<Unit>> binder = new HandleCancelResultFunc(this.@this);
                // Wrapping with MakeAsync defers the bind, so the doCancel computation runs, and
                // its result is handled, only when the returned async is started.
                return AsyncPrimitives.MakeAsync<Unit>(new BindCancelResultFunc(computation, binder));
            }
        }
    }
}
