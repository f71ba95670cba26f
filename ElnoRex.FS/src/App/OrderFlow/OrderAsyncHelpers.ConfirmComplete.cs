/*
 * These classes are the continuation objects of a two-stage order workflow on a SimpleOrderVM,
 * each stage an FSharpAsync that waits for one of two view-model events and branches on which
 * fired. WaitConfirmStep publishes the WaitConfirm state and waits for confirm or close; on
 * confirm, ConfirmOrderHandler rebuilds the order with the stored password, submits it through
 * OrderUtil.doOrder, and hands the result to OrderResultHandler. An error result shows an alert
 * and continues with ConfirmOrderStep; a success result saves the password setting and enters
 * waitComplete. WaitCompleteStep publishes WaitComplete and waits for the order-list request or
 * close, and ShowOrderListHandler acts on it. The Bind classes chain a computation to its handler,
 * and each step captures the same view model as @this.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;
using static MELSALIN.Model.OrderUtil;
using ElnoRex.FS;

namespace App.OrderFlow
{
    internal static partial class OrderAsyncHelpers
    {
        [Serializable]
        internal sealed partial class OrderResultHandler : FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger's variable view; the view model whose events, state and
            /// close action the handler uses.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            /// <summary>
            /// The order that was submitted; it goes on to ConfirmOrderStep when the submission
            /// fails.
            /// </summary>
            public Order order;
            internal OrderResultHandler(SimpleOrderVM @this, Order order) { this.@this = @this; this.order = order; }

            /// <summary>
            /// Receives the outcome of doOrder and returns the next part of the workflow instead of
            /// running it, so the caller's bind decides when it starts.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(ExecResult<ORSuccessValue, ORErrorValue> _arg16)
            {
                // Any case other than ERError counts as success.
                if (_arg16 is ExecResult<ORSuccessValue, ORErrorValue>.ERError)
                {
                    var er = ((ExecResult<ORSuccessValue, ORErrorValue>.ERError)_arg16);
                    ORErrorValue orErrorValue = er.Item;
                    // The alert is only built here; it runs when the returned async is started,
                    // and the error message text is shown unchanged.
                    FSharpAsync<Unit> x = ViewInteraction.showAlert(orErrorValue.Message, "OK");
                    // Runs after the alert is dismissed, carrying the same rebuilt order, so the
                    // user can try again without re-entering anything.
                    FSharpFunc<Unit, FSharpAsync<Unit>> next = new ConfirmOrderStep(@this, order);
                    return AsyncPrimitives.MakeAsync(new SequenceUnitTail(x, next));
                }
                else
                {
                    // The password setting is updated only after a successful submission, before
                    // the view moves to its completion stage; null is the F# unit value.
                    this.@this.updPassSaveSetting.Invoke(null);
                    return this.@this.waitComplete();
                }
            }
        }

        /// <summary>
        /// Chains an order-submission async to a handler of its ExecResult; its Invoke is the body
        /// of the async that MakeAsync builds.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindResult(FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> computation, FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            /// <summary>
            /// Runs computation under the given activation and, when it succeeds, calls binder with
            /// the result and continues with the async it returns; exceptions and cancellation go
            /// through the same activation.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ConfirmOrderHandler : FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model that owns the password cell, the close
            /// action and the state.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;

            /// <summary>
            /// The order as entered; only its fields are read when building the one to submit.
            /// </summary>
            public Order order;
            internal ConfirmOrderHandler(SimpleOrderVM @this, Order order) { this.@this = @this; this.order = order; }

            /// <summary>
            /// The choice comes from waiting on two events: Choice1Of2 when the confirm event fires
            /// first, Choice2Of2 when the close event does.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpChoice<Unit, Unit> _arg15)
            {
                if (_arg15 is FSharpChoice<Unit, Unit>.Choice1Of2)
                {
                    // Copies every field of the entered order except the first two, which are
                    // forced to Normal execution and the current contents of the password cell, so
                    // the password is read at confirm time rather than when the workflow began.
                    var order2 = new Order(
                        MELSALIN.Model.BaseDef.ExecM.Normal,
                        this.@this._pass.contents,
                        order.ChkInsider,
                        order.Symbol,
                        order.Exchange,
                        order.SecT,
                        order.Side,
                        order.CashMrgn,
                        order.MarginTradeType,
                        order.OrderType,
                        order.PriceT,
                        order.Price,
                        order.Qty,
                        order.ClosePosTOpt,
                        order.TriggerOpt,
                        order.TimeTriggerOpt,
                        order.UTurnOpt,
                        order.TIForce,
                        order.ExpireDay,
                        order.ClosePosIdsOpt,
                        order.AccountType,
                        order.OrdRoute
                    );
                    // Submits as the Genbutsu commodity; the call only yields an async, so nothing
                    // is sent until the bind below runs it.
                    var execResultAsync = OrderUtil.doOrder(MELSALIN.Model.BaseDef.Commodity.Genbutsu, order2, false);
                    // The handler holds the rebuilt order, so a retry after an error reuses the
                    // password and execution mode set here.
                    FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>> next = new OrderResultHandler(@this, order2);
                    // Submits the order, then passes its result to OrderResultHandler, all inside
                    // the one async returned.
                    return AsyncPrimitives.MakeAsync(new AsyncBindResult(execResultAsync, next));
                }
                else
                {
                    // Closing the view ends the workflow; no order is sent on this path.
                    this.@this.close();
                    // An already-finished async with no further steps.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// The same chaining as AsyncBindResult, for the event-choice wait of the confirm stage.
        /// </summary>
        [Serializable]
        internal sealed class BindConfirmChoice : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpChoice<Unit, Unit>> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindConfirmChoice(FSharpAsync<FSharpChoice<Unit, Unit>> computation, FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class WaitConfirmStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model whose state and events this step drives.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            public Order order;
            internal WaitConfirmStep(SimpleOrderVM @this, Order order) { this.@this = @this; this.order = order; }

            /// <summary>
            /// Entry to the confirm stage; ConfirmOrderHandler and the retry path both lead back
            /// through this kind of waiting.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The state is set before waiting so the view shows the confirm stage while the
                // wait is pending.
                this.@this._stateSub.Value = SimpleOrdState.WaitConfirm;
                // Waits for whichever of the confirm or close event fires first; the order of the
                // two arguments fixes which one becomes Choice1Of2.
                var confirmUnits = FSharp.Control.ObservableExtensions.AwaitObservable<Unit, Unit>(this.@this._confirmEvt.Publish, this.@this._closeEvt.Publish);
                FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> next = new ConfirmOrderHandler(@this, order);
                return AsyncPrimitives.MakeAsync(new BindConfirmChoice(confirmUnits, next));
            }
        }

        [Serializable]
        internal sealed partial class ShowOrderListHandler : FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model used to post view messages or close.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal ShowOrderListHandler(SimpleOrderVM @this) { this.@this = @this; }
            /// <summary>
            /// Choice1Of2 means the order-list event fired before the close event.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpChoice<Unit, Unit> _arg18)
            {
                if (_arg18 is FSharpChoice<Unit, Unit>.Choice1Of2)
                {
                    // Posts one composite message: first close the current popup, then show a new
                    // order-list view model as a popup, in that list order.
                    this.@this.postVMsg.Invoke(ViewMessage.NewVMMessages(FSharpList<ViewMessage>.Cons(ViewMessage.VMClosePopup, FSharpList<ViewMessage>.Cons(ViewMessage.NewVMShowAsPopup(new SimpleOrderListViewModel()), FSharpList<ViewMessage>.Empty))));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    // The close event came first, so the view just closes without opening the
                    // list.
                    this.@this.close();
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// The same chaining as AsyncBindResult, for the event-choice wait of the completion stage.
        /// </summary>
        [Serializable]
        internal sealed class BindOrderListChoice : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpChoice<Unit, Unit>> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindOrderListChoice(FSharpAsync<FSharpChoice<Unit, Unit>> computation, FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class WaitCompleteStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model whose state and events this step drives.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal WaitCompleteStep(SimpleOrderVM @this) { this.@this = @this; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Set before waiting so the completion stage is visible while the wait is pending.
                this.@this._stateSub.Value = SimpleOrdState.WaitComplete;
                // The order-list event comes first in the argument list, so it maps to Choice1Of2
                // and the close event to Choice2Of2.
                var okayOrClosed = FSharp.Control.ObservableExtensions.AwaitObservable<Unit, Unit>(this.@this._toOrdListEvt.Publish, this.@this._closeEvt.Publish);
                FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> next = new ShowOrderListHandler(@this);
                return AsyncPrimitives.MakeAsync(new BindOrderListChoice(okayOrClosed, next));
            }
        }

        [Serializable]
        internal sealed partial class ViewCloser : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model to close.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal ViewCloser(SimpleOrderVM @this) { this.@this = @this; }

            /// <summary>
            /// Closes the view and finishes with no result; the argument is ignored.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg20)
            {
                this.@this.close();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Runs a unit async and then a unit continuation under one activation, the same as the
        /// other Bind classes.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ViewCloserAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model to close.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal ViewCloserAsync(SimpleOrderVM @this) { this.@this = @this; }

            /// <summary>
            /// Behaves the same as ViewCloser.Invoke: closes the view and returns an empty async.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg22)
            {
                this.@this.close();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Same unit-to-unit chaining as AsyncBindUnit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncChainUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncChainUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ViewCloserDeferred : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model to close.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal ViewCloserDeferred(SimpleOrderVM @this) { this.@this = @this; }

            /// <summary>
            /// Behaves the same as ViewCloser.Invoke.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg25)
            {
                this.@this.close();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Same unit-to-unit chaining as AsyncBindUnit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncThenUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncThenUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// The body of an async that finishes at once with the unit result and does no other work.
        /// </summary>
        [Serializable]
        internal sealed class AsyncCompleteUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncCompleteUnit()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Success is reported directly to the activation; null is the unit value.
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Ignores its argument and returns a fresh async that completes immediately, like
        /// returning unit from an async block.
        /// </summary>
        [Serializable]
        internal sealed class AsyncReturnUnit : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncReturnUnit()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg24)
            {
                return AsyncPrimitives.MakeAsync(new AsyncCompleteUnit());
            }
        }

        /// <summary>
        /// Same unit-to-unit chaining as AsyncBindUnit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncRunUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncRunUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class CommonResultHandler : FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Unit, string>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Hidden from the debugger; the view model this handler captures, with only the field
            /// and constructor declared in this part of the class.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal CommonResultHandler(SimpleOrderVM @this) { this.@this = @this; }
        }
    }
}
