/*
 * Builds the asynchronous order-waiting flow for a simple order view model. It first sets the
 * state to WaitOrder, then awaits whichever fires first of the order event, the close event or the
 * exchange-pick subject. Depending on that result, the flow either closes the view, returns the
 * view model's start computation, or passes the entered number through ifChecked. The reaction
 * step runs inside a try-with, so exceptions from it go to WaitOrderOnError. AccountResultHandler
 * turns an account-type choice into a validated spot order, fills in the total amount and
 * condition text, and executes it. On a failed check it shows an alert and then runs the normal
 * error state.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using static MELSALIN.Model.Setting;
using static MELSALIN.Model.OrderUtil;
using static MELSALIN.Common.CommonUtil;

namespace App.OrderFlow
{
    internal static partial class OrderAsyncHelpers
    {
        [Serializable]
        internal sealed partial class SubmitOrderStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// The view model whose fields and methods every branch below reads, writes or calls.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;

            /// <summary>
            /// The result of awaiting the three sources in OrderWaitFlow, in argument order:
            /// Choice1Of3 is the order event, Choice2Of3 the close event, and Choice3Of3 a picked
            /// (string, ExchangeCode) pair.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>> _arg4;
            internal SubmitOrderStep(ElnoRex.FS.SimpleOrderVM @this, FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>> _arg4) { this.@this = @this; this._arg4 = _arg4; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The field is copied into locals so the two type tests below work on the same
                // captured value.
                FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>> arg4 = this._arg4;
                FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>> choice = arg4;
                FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>> choice2 = arg4;
                // A close event closes the view and finishes with an empty async, so the flow ends
                // there and nothing else is awaited.
                if (choice is FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>.Choice2Of3)
                {
                    this.@this.close();
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // The picked pair carried by Choice3Of3 is not read here; the flow continues with
                // whatever async the view model's start() returns.
                if (choice2 is FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>.Choice3Of3)
                {
                    return this.@this.start();
                }
                else
                {
                    // This is the order-event branch. Option.map leaves a missing number as None,
                    // so ifChecked receives None when nothing was entered. waitOrder() is called
                    // here, before ifChecked runs, and its async is passed as the last argument.
                    ElnoRex.FS.SimpleOrderVM vm = this.@this;
                    FSharpOption<decimal> numOpt = this.@this._numNBox.NumOpt;
                    decimal value = this.@this._tradingUnitSub.Value;
                    return vm.ifChecked(OptionModule.Map<decimal, decimal>(new DecimalMultiplier(value), numOpt), null, new NariOrderFunc(this.@this), this.@this.waitOrder());
                }
            }
        }

        [Serializable]
        internal sealed partial class OrderErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// The view model handed to WaitOrderOnError together with the caught exception.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;
            internal OrderErrorHandler(ElnoRex.FS.SimpleOrderVM @this) { this.@this = @this; }

            /// <summary>
            /// The handler always returns Some, so TryWith treats every exception as handled and
            /// replaces the failed step with WaitOrderOnError's async.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<Unit>>.Some(OrderAsyncHelpers.WaitOrderOnError(this.@this, edi));
            }
        }

        [Serializable]
        internal sealed partial class TryWithRunner : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            internal TryWithRunner(ElnoRex.FS.SimpleOrderVM @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs the delayed submit step under the try-with, using the handler built for
                // this same view model.
                return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new OrderErrorHandler(this.@this));
            }
        }

        [Serializable]
        internal sealed partial class ResultBinder : FSharpFunc<FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;
            internal ResultBinder(ElnoRex.FS.SimpleOrderVM @this) { this.@this = @this; }

            public override FSharpAsync<Unit> Invoke(FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>> choice)
            {
                // Delay makes the branch selection and its side effects (close, field reads) run
                // only when the async starts. They therefore run inside the try-with below, so
                // their exceptions reach OrderErrorHandler.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SubmitOrderStep(this.@this, choice));
                return AsyncPrimitives.MakeAsync<Unit>(new TryWithRunner(this.@this, computation));
            }
        }

        /// <summary>
        /// Runs the await computation and feeds its three-way result into the binder, which here is
        /// always a ResultBinder.
        /// </summary>
        [Serializable]
        internal sealed class BindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindActivation(FSharpAsync<FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>> computation, FSharpFunc<FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind continues in the same activation context, so cancellation and the exception
                // continuation carry over to the binder's async.
                return AsyncPrimitives.Bind<Unit, FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class OrderWaitFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;
            internal OrderWaitFlow(ElnoRex.FS.SimpleOrderVM @this) { this.@this = @this; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The state changes as soon as this function is invoked, before any of the three
                // sources is subscribed or awaited.
                this.@this._stateSub.Value = ElnoRex.FS.SimpleOrdState.WaitOrder;

                IEvent<FSharpHandler<Unit>, Unit> orderEvent = this.@this._orderEvt.Publish;
                IEvent<FSharpHandler<Unit>, Unit> publish = this.@this._closeEvt.Publish;
                Subject<Tuple<string, ExchangeCode>> _exPickSub = this.@this._exPickSub;
                // Adapts the exchange-pick subject into an F# event through add and remove
                // handlers built on it. This lets it be awaited alongside the two real events.
                IEvent<FSharpHandler<Tuple<string, ExchangeCode>>, Tuple<string, ExchangeCode>> pick =
                    RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, ExchangeCode>>, Tuple<string, ExchangeCode>>(
                        new SubscribeChangedHandler(_exPickSub),
                        new UnsubscribeChangedHandler(_exPickSub),
                        new HandlerFactory());
                FSharpAsync<FSharpChoice<Unit, Unit, Tuple<string, ExchangeCode>>> computation;
                // The result's case tells which source fired first: order, close or pick, matching
                // the argument order.
                computation = FSharp.Control.ObservableExtensions.AwaitObservable<Unit, Unit, Tuple<string, ExchangeCode>>(orderEvent, publish, pick);

                BindActivation bindActivation;
                // The binder wraps each outcome in its own try-with, so errors in the reaction
                // step are caught but errors while awaiting are not.
                bindActivation = new BindActivation(computation, new ResultBinder(this.@this));

                return AsyncPrimitives.MakeAsync<Unit>(bindActivation);
            }
        }

        [Serializable]
        internal sealed partial class AccountTypeChecker : FSharpFunc<AccAttr, Check<AccountType>>
        {
            /// <summary>
            /// Kept for its captured context; Invoke reads only its mode.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;

            public UserSetting Settings;
            internal AccountTypeChecker(ElnoRex.FS.SimpleOrderVM @this, UserSetting Settings) { this.@this = @this; this.Settings = Settings; }

            /// <summary>
            /// The account attribute argument is ignored. The result depends only on the view
            /// model's mode and the GenAccT setting.
            /// </summary>
            public override Check<AccountType> Invoke(AccAttr accAttr)
            {
                return ElnoRex.FS.SimpleOrderUtil.simpleOrdAccTChk(this.@this.mode, this.Settings.GenAccT);
            }
        }

        /// <summary>
        /// A binder that ignores its unit input and returns the stored async, so that async runs
        /// after the preceding alert finishes.
        /// </summary>
        [Serializable]
        internal sealed class NormalErrStateSource : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal NormalErrStateSource(FSharpAsync<Unit> normalErrState)
            {
                this.normalErrState = normalErrState;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> normalErrState = this.normalErrState;
                return normalErrState;
            }

            public FSharpAsync<Unit> normalErrState;
        }

        /// <summary>
        /// Sequences the error alert and then the normal error state, in that order.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindAsyncStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Returns the same stored position option whatever side is asked for, so orderBase sees
        /// one position regardless of side.
        /// </summary>
        [Serializable]
        internal sealed class PosOptionProvider : FSharpFunc<Side, FSharpOption<PosSum>>
        {
            [DebuggerNonUserCode]
            internal PosOptionProvider(FSharpOption<PosSum> posOpt)
            {
                this.posOpt = posOpt;
            }

            public override FSharpOption<PosSum> Invoke(Side side)
            {
                return this.posOpt;
            }

            public FSharpOption<PosSum> posOpt;
        }

        /// <summary>
        /// Wraps an order in a successful check unchanged, so binding with it passes orderBase's
        /// result straight through.
        /// </summary>
        [Serializable]
        internal sealed class OrderCheckReturn : FSharpFunc<Order, Check<Order>>
        {
            [DebuggerNonUserCode]
            internal OrderCheckReturn()
            {
            }

            public override Check<Order> Invoke(Order order)
            {
                return check.Return<Order>(order);
            }
        }

        [Serializable]
        internal sealed partial class OrderPriceChecker : FSharpFunc<decimal, Check<Order>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;

            public FSharpOption<PosSum> posOpt;

            public UserSetting Settings;

            /// <summary>
            /// The account type chosen in AccountResultHandler, applied to every order this checker
            /// builds.
            /// </summary>
            public AccountType accT;
            internal OrderPriceChecker(ElnoRex.FS.SimpleOrderVM @this, FSharpOption<PosSum> posOpt, UserSetting Settings, AccountType accT) { this.@this = @this; this.posOpt = posOpt; this.Settings = Settings; this.accT = accT; }

            public override Check<Order> Invoke(decimal qty)
            {
                // Every order built here is a spot (genbutsu) order on the general route; only
                // symbol, exchange, quantity, side, account type and expiry vary.
                Check<Order> orderChk = OrderUtil.orderBase(Commodity.Genbutsu, CashMrgn.Genbutsu, this.@this.symbol, this.@this._exPickSub.Value.Item2, qty, this.@this.side, this.@this.secT, this.@this._expDay, this.accT, OrderUtil.uToClosePos(Commodity.Genbutsu, this.Settings), new PosOptionProvider(this.posOpt), MarginTerm.None, null, OrdRoute.General);
                // A failed orderBase check stays failed; a successful one yields its order as is.
                return check.Bind<Order, Order>(orderChk, new OrderCheckReturn());
            }
        }

        /// <summary>
        /// Same as NormalErrStateSource, but used after a validation-failure alert instead of the
        /// retry alert.
        /// </summary>
        [Serializable]
        internal sealed class NormalErrStateReplay : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal NormalErrStateReplay(FSharpAsync<Unit> normalErrState)
            {
                this.normalErrState = normalErrState;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> normalErrState = this.normalErrState;
                return normalErrState;
            }

            public FSharpAsync<Unit> normalErrState;
        }

        /// <summary>
        /// Sequences the validation alert and then the normal error state.
        /// </summary>
        [Serializable]
        internal sealed class BindAlertStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindAlertStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class AccountResultHandler : FSharpFunc<FSharpChoice<AccountType, bool, Unit>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleOrderVM @this;

            public FSharpOption<decimal> nOpt;

            public FSharpOption<PosSum> posOpt;

            /// <summary>
            /// Takes the checked order and the current price and returns the order to execute, the
            /// condition text, and a decimal that is multiplied by that order's quantity to give
            /// the total.
            /// </summary>
            public FSharpFunc<Order, FSharpFunc<decimal, Tuple<Order, string, decimal>>> procOrdF;

            /// <summary>
            /// The async run after any alert here, also passed to execChkOrder.
            /// </summary>
            public FSharpAsync<Unit> normalErrState;

            public UserSetting Settings;
            internal AccountResultHandler(ElnoRex.FS.SimpleOrderVM @this, FSharpOption<decimal> nOpt, FSharpOption<PosSum> posOpt, FSharpFunc<Order, FSharpFunc<decimal, Tuple<Order, string, decimal>>> procOrdF, FSharpAsync<Unit> normalErrState, UserSetting Settings) { this.@this = @this; this.nOpt = nOpt; this.posOpt = posOpt; this.procOrdF = procOrdF; this.normalErrState = normalErrState; this.Settings = Settings; }

            public override FSharpAsync<Unit> Invoke(FSharpChoice<AccountType, bool, Unit> result)
            {
                FSharpChoice<AccountType, bool, Unit> choice = result;
                // Choice3Of3 shows the retry-or-other alert and then continues with the normal
                // error state.
                if (choice is FSharpChoice<AccountType, bool, Unit>.Choice3Of3)
                {
                    FSharpAsync<Unit> computation;
                    computation = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
                    NormalErrStateSource errStateSource;
                    errStateSource = new NormalErrStateSource(this.normalErrState);

                    return AsyncPrimitives.MakeAsync<Unit>(new BindAsyncStep(computation, errStateSource));
                }

                if (choice is FSharpChoice<AccountType, bool, Unit>.Choice2Of3 choice2)
                {
                    // True opens the settings popup and ends this flow: closing the popup activates
                    // the panel again, which starts the flow afresh (OnActivate); false closes the
                    // screen and ends the flow.
                    if (choice2.Item)
                    {
                        this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new MELSALIN.Model.SettingUtil.SettingVM()));
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    this.@this.close();
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // Any other case is Choice1Of3, which carries the chosen account type.
                AccountType accT = ((FSharpChoice<AccountType, bool, Unit>.Choice1Of3)result).Item;
                Check<Order> orderCheck;
                // The quantity option is checked by optChk with the given message before being
                // bound into OrderPriceChecker, which builds the spot order for that quantity.
                orderCheck = check.Bind<decimal, Order>(OrderUtil.optChk<decimal>(this.nOpt, 0m, "数量を入力してください。"), new OrderPriceChecker(this.@this, this.posOpt, this.Settings, accT));
                CheckResult<Order> checkResult2;
                // The check is run here, eagerly, with null as its argument, before any async work
                // starts.
                checkResult2 = orderCheck.Item.Invoke(null);

                FSharpList<string> item;

                // ChkErr and ChkFatal both lead to an alert; ChkErr's messages sit in Item2 and
                // ChkFatal's in Item.
                if (!(checkResult2 is CheckResult<Order>.ChkErr chkErr))
                {
                    if (!(checkResult2 is CheckResult<Order>.ChkFatal chkFatal))
                    {
                        Order checkedOrder = ((CheckResult<Order>.ChkSuc)checkResult2).Item;
                        // The current price must already be Some; None throws below instead of
                        // showing an alert.
                        FSharpOption<decimal> curPriceOpt = this.@this._curPriceOptSub.Value;
                        if (curPriceOpt != null)
                        {
                            decimal value = curPriceOpt.Value;
                            Tuple<Order, string, decimal> tuple;
                            tuple = FSharpFunc<Order, decimal>.InvokeFast<Tuple<Order, string, decimal>>(this.procOrdF, checkedOrder, value);

                            Order order = tuple.Item1;
                            // For example, a third value of 1500 and an order quantity of 200 give
                            // 300000, which toCommaSepV formats for display.
                            this.@this._totalAmountSub.Value = this.@this.toCommaSepV(tuple.Item3 * order.Qty);
                            this.@this._ordConditionSub.Value = tuple.Item2;
                            // Only this path sends the order; every other path ends with an alert
                            // or a state change.
                            return this.@this.execChkOrder(order, this.normalErrState);
                        }

                        throw new Exception("_curPriceOptSub must be Some");
                    }
                    else
                    {
                        item = chkFatal.Item;
                    }
                }
                else
                {
                    item = chkErr.Item2;
                }

                // The message list is reversed before toChkErrS formats it, so the messages appear
                // in the opposite order to how they are stored.
                string message = toChkErrS(ListModule.Reverse<string>(item));
                FSharpAsync<Unit> alert;
                alert = ViewInteraction.showAlert(message, "OK");
                NormalErrStateReplay errStateReplay;
                errStateReplay = new NormalErrStateReplay(this.normalErrState);

                // Shows the formatted message and then continues with the normal error state.
                return AsyncPrimitives.MakeAsync<Unit>(new BindAlertStep(alert, errStateReplay));
            }
        }
    }
}
