/*
 * Chains the asynchronous steps of an order dialog on SimpleOrderVM. Each step class captures the
 * view model and the values it needs, builds an FSharpAsync, and hands that async's result to the
 * next handler through AsyncPrimitives.Bind. SubmitOrderStep2 sends the order, and
 * HandleOrderResult routes the reply to one of four places: a short-money wait, an insider-check
 * wait, an alert followed by normalErrState, or waitConfirm. The wait steps first set _stateSub,
 * then await the first of several view-model events and branch on which one fired. The view model
 * is shared mutable state: steps write _stateSub and _chkInsiderSub, and later steps read them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using ElnoRex.FS;
using static MELSALIN.Model.OrderUtil;

namespace App.OrderFlow
{
    internal static partial class OrderAsyncHelpers
    {
        /// <summary>
        /// Async body that runs the account-type check and then passes its three-way result to the
        /// handler; AccountCheckStep wraps it with MakeAsync.
        /// </summary>
        [Serializable]
        internal sealed class AccountCheckBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpChoice<MELSALIN.Model.BaseDef.AccountType, bool, Unit>> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpChoice<MELSALIN.Model.BaseDef.AccountType, bool, Unit>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AccountCheckBind(FSharpAsync<FSharpChoice<MELSALIN.Model.BaseDef.AccountType, bool, Unit>> computation, FSharpFunc<FSharpChoice<MELSALIN.Model.BaseDef.AccountType, bool, Unit>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Called with the activation context when the async is started. Bind runs computation
            /// in that context and passes its result to binder, so the handler's async continues
            /// with the same continuations and cancellation.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Deferred step that checks the account type and continues into AccountResultHandler;
        /// nothing runs until the returned async is started.
        /// </summary>
        [Serializable]
        internal sealed class AccountCheckStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;

            /// <summary>
            /// Carried through unchanged to AccountResultHandler, together with posOpt, procOrdF
            /// and normalErrState.
            /// </summary>
            public FSharpOption<decimal> nOpt;

            public FSharpOption<MELSALIN.Model.CommonType.PosSum> posOpt;

            public FSharpFunc<Order, FSharpFunc<decimal, Tuple<Order, string, decimal>>> procOrdF;

            /// <summary>
            /// Async to fall back to on an ordinary error; passed along so later handlers can
            /// resume it.
            /// </summary>
            public FSharpAsync<Unit> normalErrState;
            internal AccountCheckStep(SimpleOrderVM @this, FSharpOption<decimal> nOpt, FSharpOption<MELSALIN.Model.CommonType.PosSum> posOpt, FSharpFunc<Order, FSharpFunc<decimal, Tuple<Order, string, decimal>>> procOrdF, FSharpAsync<Unit> normalErrState) { this.@this = @this; this.nOpt = nOpt; this.posOpt = posOpt; this.procOrdF = procOrdF; this.normalErrState = normalErrState; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // UserSetting is read once here, so the checker and the handler receive the same
                // value rather than each reading _setMgr later.
                var userSetting = this.@this._setMgr.UserSetting;
                // navToSetIfNeedBeInner yields a Choice of an AccountType, a bool, or unit; which
                // case arises is decided inside OrderUtil and AccountTypeChecker.
                FSharpAsync<FSharpChoice<MELSALIN.Model.BaseDef.AccountType, bool, Unit>> accountCheck = OrderUtil.navToSetIfNeedBeInner<MELSALIN.Model.BaseDef.AccountType>(new AccountTypeChecker(this.@this, userSetting));
                FSharpFunc<FSharpChoice<MELSALIN.Model.BaseDef.AccountType, bool, Unit>, FSharpAsync<Unit>> handler = new AccountResultHandler(this.@this, this.nOpt, this.posOpt, this.procOrdF, this.normalErrState, userSetting);
                // MakeAsync only wraps the bind; the check starts when the caller runs or binds
                // the returned async.
                return AsyncPrimitives.MakeAsync<Unit>(new AccountCheckBind(accountCheck, handler));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit input and returns the stored error-state async, so
        /// normalErrState resumes once the preceding alert completes.
        /// </summary>
        [Serializable]
        internal sealed class ResumeNormalError : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> normalErrState;

            [DebuggerNonUserCode]
            internal ResumeNormalError(FSharpAsync<Unit> normalErrState)
            {
                this.normalErrState = normalErrState;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitValue)
            {
                return this.normalErrState;
            }
        }

        /// <summary>
        /// Sequences two unit asyncs: computation runs to completion, then binder's async runs in
        /// the same activation.
        /// </summary>
        [Serializable]
        internal sealed class SequenceUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal SequenceUnitStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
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
        /// Routes the reply from doOrder to the next wait or dialog step according to the error's
        /// Result code.
        /// </summary>
        [Serializable]
        internal sealed class HandleOrderResult : FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;

            public Order order;

            public FSharpAsync<Unit> normalErrState;
            internal HandleOrderResult(SimpleOrderVM @this, Order order, FSharpAsync<Unit> normalErrState) { this.@this = @this; this.order = order; this.normalErrState = normalErrState; }

            public override FSharpAsync<Unit> Invoke(ExecResult<ORSuccessValue, ORErrorValue> result)
            {
                // Any result that is not ERError, including success, falls through to waitConfirm
                // at the end; the success value itself is not used.
                if ((object)result is ExecResult<ORSuccessValue, ORErrorValue>.ERError)
                {
                    ORErrorValue item = ((ExecResult<ORSuccessValue, ORErrorValue>.ERError)(object)result).Item;
                    // Codes 1000007 and 2000001 both lead to the short-money wait. string.Equals
                    // is an ordinal, case-sensitive match, so a null Result or a code with extra
                    // characters falls through to the alert branch.
                    if (string.Equals(item.Result, "1000007") || string.Equals(item.Result, "2000001"))
                    {
                        return this.@this.waitShortMoney();
                    }
                    if (string.Equals(item.Result, "500001"))
                    {
                        // Code 500001 hands the same order to the insider wait, which may later
                        // re-submit it with the checkbox value.
                        return this.@this.waitInsider(this.order);
                    }
                    // For any other error code, the server message is shown with an OK button, and
                    // normalErrState runs only after the alert's async completes.
                    var showAlertOp = ViewInteraction.showAlert(item.Message, "OK");
                    FSharpFunc<Unit, FSharpAsync<Unit>> resume = new ResumeNormalError(this.normalErrState);
                    return AsyncPrimitives.MakeAsync<Unit>(new SequenceUnitStep(showAlertOp, resume));
                }
                return this.@this.waitConfirm(this.order);
            }
        }

        /// <summary>
        /// Async body binding doOrder's result to HandleOrderResult.
        /// </summary>
        [Serializable]
        internal sealed class BindOrderResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindOrderResult(FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> computation, FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>> binder)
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
        /// Submits the captured order and continues in HandleOrderResult; the order is sent only
        /// when the returned async is started.
        /// </summary>
        [Serializable]
        internal sealed class SubmitOrderStep2 : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;

            public Order order;

            public FSharpAsync<Unit> normalErrState;
            internal SubmitOrderStep2(SimpleOrderVM @this, Order order, FSharpAsync<Unit> normalErrState) { this.@this = @this; this.order = order; this.normalErrState = normalErrState; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The commodity is fixed to Commodity.Option here rather than taken from the
                // order.
                FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> orderOp = OrderUtil.doOrder(MELSALIN.Model.BaseDef.Commodity.Option, this.order, false);
                // The handler keeps the same order, so waitConfirm and waitInsider act on exactly
                // what was sent.
                FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<Unit>> handler = new HandleOrderResult(this.@this, this.order, this.normalErrState);
                return AsyncPrimitives.MakeAsync<Unit>(new BindOrderResult(orderOp, handler));
            }
        }

        /// <summary>
        /// Branches on which event ended the short-money wait; the choice cases follow the argument
        /// order given to AwaitObservable in WaitShortMoneyStep.
        /// </summary>
        [Serializable]
        internal sealed class HandleWaitChoice : FSharpFunc<FSharpChoice<Unit, Unit, Unit>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal HandleWaitChoice(SimpleOrderVM @this) { this.@this = @this; }

            public override FSharpAsync<Unit> Invoke(FSharpChoice<Unit, Unit, Unit> choice)
            {
                FSharpChoice<Unit, Unit, Unit> arg = choice;
                // Choice1Of3, from _reEnterNumEvt, returns to waitOrder without closing the
                // dialog.
                if (!((object)arg is FSharpChoice<Unit, Unit, Unit>.Choice1Of3))
                {
                    if ((object)arg is FSharpChoice<Unit, Unit, Unit>.Choice2Of3)
                    {
                        // Choice2Of3, from _toNyukinEvt, posts one batched message that first
                        // closes the popup and then shows the web view for CapaMoveTo.Nyukin.
                        this.@this.postVMsg.Invoke(ViewMessage.NewVMMessages(FSharpList<ViewMessage>.Cons(ViewMessage.VMClosePopup, FSharpList<ViewMessage>.Cons(WebViewMgr.toShowWebViewMsg(CommonUtil.CapaMoveTo.Nyukin), FSharpList<ViewMessage>.Empty))));
                        // close runs after the message is posted; the returned Zero ends this flow
                        // with no further step.
                        this.@this.close();
                        var firstBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                        return firstBuilder.Zero();
                    }
                    // The remaining case, Choice3Of3 from _closeEvt, closes without posting any
                    // message.
                    this.@this.close();
                    var secondBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                    return secondBuilder.Zero();
                }
                return this.@this.waitOrder();
            }
        }

        /// <summary>
        /// Async body binding the three-event wait to HandleWaitChoice.
        /// </summary>
        [Serializable]
        internal sealed class BindWaitChoice : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpChoice<Unit, Unit, Unit>> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpChoice<Unit, Unit, Unit>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindWaitChoice(FSharpAsync<FSharpChoice<Unit, Unit, Unit>> computation, FSharpFunc<FSharpChoice<Unit, Unit, Unit>, FSharpAsync<Unit>> binder)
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
        /// Enters the short-money state and waits for whichever of three events comes first:
        /// re-entering a quantity, the Nyukin link, or closing.
        /// </summary>
        [Serializable]
        internal sealed class WaitShortMoneyStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;
            internal WaitShortMoneyStep(SimpleOrderVM @this) { this.@this = @this; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The state is set first, so the view shows the short-money state while the wait
                // is pending.
                this.@this._stateSub.Value = SimpleOrdState.WaitShortMoney;
                // AwaitObservable completes on the first of the three events to fire and reports
                // it as Choice1Of3, Choice2Of3 or Choice3Of3, in argument order.
                FSharpAsync<FSharpChoice<Unit, Unit, Unit>> choiceOp = FSharp.Control.ObservableExtensions.AwaitObservable<Unit, Unit, Unit>(this.@this._reEnterNumEvt.Publish, this.@this._toNyukinEvt.Publish, this.@this._closeEvt.Publish);
                FSharpFunc<FSharpChoice<Unit, Unit, Unit>, FSharpAsync<Unit>> handler = new HandleWaitChoice(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(new BindWaitChoice(choiceOp, handler));
            }
        }

        /// <summary>
        /// Branches on how the insider wait ended: the check event re-submits the order, and the
        /// close event closes the dialog.
        /// </summary>
        [Serializable]
        internal sealed class HandleInsiderChoice : FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;

            public Order order;
            internal HandleInsiderChoice(SimpleOrderVM @this, Order order) { this.@this = @this; this.order = order; }

            public override FSharpAsync<Unit> Invoke(FSharpChoice<Unit, Unit> choice)
            {
                if ((object)choice is FSharpChoice<Unit, Unit>.Choice1Of2)
                {
                    // Copies every field of the order except the third constructor argument, which
                    // takes the current _chkInsiderSub value; the captured order itself is left
                    // unchanged.
                    var insiderOrder = new Order(this.order.ExecM, this.order.Pass, this.@this._chkInsiderSub.Value, this.order.Symbol, this.order.Exchange, this.order.SecT, this.order.Side, this.order.CashMrgn, this.order.MarginTradeType, this.order.OrderType, this.order.PriceT, this.order.Price, this.order.Qty, this.order.ClosePosTOpt, this.order.TriggerOpt, this.order.TimeTriggerOpt, this.order.UTurnOpt, this.order.TIForce, this.order.ExpireDay, this.order.ClosePosIdsOpt, this.order.AccountType, this.order.OrdRoute);
                    // execChkOrder receives the rebuilt order and, as its second argument, a fresh
                    // insider wait on that same order, so the flow can return to this wait
                    // carrying the updated order.
                    return this.@this.execChkOrder(insiderOrder, this.@this.waitInsider(insiderOrder));
                }
                // Choice2Of2, from _closeEvt, closes the dialog and ends the flow.
                this.@this.close();
                var firstBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                return firstBuilder.Zero();
            }
        }

        /// <summary>
        /// Async body binding the two-event insider wait to HandleInsiderChoice.
        /// </summary>
        [Serializable]
        internal sealed class BindInsiderChoice : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpChoice<Unit, Unit>> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindInsiderChoice(FSharpAsync<FSharpChoice<Unit, Unit>> computation, FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> binder)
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
        /// Enters the insider state and waits for either the insider-check event or the close
        /// event.
        /// </summary>
        [Serializable]
        internal sealed class WaitInsiderStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;

            public Order order;
            internal WaitInsiderStep(SimpleOrderVM @this, Order order) { this.@this = @this; this.order = order; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                this.@this._stateSub.Value = SimpleOrdState.WaitInsider;
                // Reset to false on every entry, so a re-submitted order carries true only if
                // _chkInsiderSub is set again before the check event fires; HandleInsiderChoice
                // reads this value.
                this.@this._chkInsiderSub.Value = false;
                FSharpAsync<FSharpChoice<Unit, Unit>> choiceOp = FSharp.Control.ObservableExtensions.AwaitObservable<Unit, Unit>(this.@this._chkInsiderEvt.Publish, this.@this._closeEvt.Publish);
                FSharpFunc<FSharpChoice<Unit, Unit>, FSharpAsync<Unit>> handler = new HandleInsiderChoice(this.@this, this.order);
                return AsyncPrimitives.MakeAsync<Unit>(new BindInsiderChoice(choiceOp, handler));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit input and moves to waitConfirm for the captured
        /// order.
        /// </summary>
        [Serializable]
        internal sealed class ConfirmOrderStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SimpleOrderVM @this;

            public Order order;
            internal ConfirmOrderStep(SimpleOrderVM @this, Order order) { this.@this = @this; this.order = order; }

            public override FSharpAsync<Unit> Invoke(Unit unitValue)
            {
                return this.@this.waitConfirm(this.order);
            }
        }

        /// <summary>
        /// Binds a unit async to a unit continuation, with the same shape as SequenceUnitStep.
        /// </summary>
        [Serializable]
        internal sealed class SequenceUnitTail : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal SequenceUnitTail(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }
    }
}
