/*
 * Closures for the account-setting checks used when building orders, written as F# function values
 * (FSharpFunc subclasses) whose captured fields hold their arguments. An account type reaches
 * OrderCaptures, which runs the check from omitConfirmPassChk and, through check.Bind, hands the
 * account type on with AccountCheckThunk. The PosSum closures rebuild an Order, copying every
 * field but the account type and, for margin orders, the margin trade type. DelayedNavCheck runs a
 * check on the account attributes and yields a three-way async choice: the check's value, the
 * user's answer to a settings dialog, or unit when no attributes are available; the small Async
 * classes are the bodies and binders it needs.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        internal sealed partial class AccountCheckThunk : FSharpFunc<Unit, CommonUtil.Check<AccountType>>
        {
            public AccountType accountType;

            internal AccountCheckThunk(AccountType accountType)
            {
                this.accountType = accountType;
            }

            /// <summary>
            /// The unit argument is ignored; the captured account type is wrapped with check.Return
            /// so this closure can serve as the continuation of the confirmation step.
            /// </summary>
            public override CommonUtil.Check<AccountType> Invoke(Unit unitVar)
            {
                return CommonUtil.check.Return<AccountType>(accountType);
            }
        }

        /// <summary>
        /// Pairs the confirmation check with the account type captured when the closure was built,
        /// deferring both until it is invoked with unit.
        /// </summary>
        [Serializable]
        internal sealed class ConfirmThenAccountCheck : FSharpFunc<Unit, CommonUtil.Check<AccountType>>
        {
            public bool omitConfirm;

            public AccountType accountType;

            internal ConfirmThenAccountCheck(bool omitConfirm, AccountType accountType)
            {
                this.omitConfirm = omitConfirm;
                this.accountType = accountType;
            }

            public override CommonUtil.Check<AccountType> Invoke(Unit unitVar)
            {
                // The confirmation check is built first and AccountCheckThunk is passed as the
                // binder, so how the account type propagates depends on how check.Bind treats a
                // failed confirmation.
                return CommonUtil.check.Bind<Unit, AccountType>(omitConfirmPassChk(omitConfirm), new AccountCheckThunk(accountType));
            }
        }

        [Serializable]
        internal sealed partial class OrderCaptures : FSharpFunc<AccountType, CommonUtil.Check<AccountType>>
        {
            public Commodity Commodity9;

            public CashMrgn cashM;

            public bool omitConfirm;

            public Setting.UserSetting UserSetting;

            internal OrderCaptures(Commodity commodity, CashMrgn cashM, bool omitConfirm, Setting.UserSetting userSetting)
            {
                this.Commodity9 = commodity;
                this.cashM = cashM;
                this.omitConfirm = omitConfirm;
                this.UserSetting = userSetting;
            }

            /// <summary>
            /// The account type from accTChk passes on only after the confirmation check.
            /// </summary>
            public override CommonUtil.Check<AccountType> Invoke(AccountType accountType)
            {
                // F# unit is represented as null in .NET, so Invoke(null) runs the
                // confirm-then-return closure at once and returns its check directly.
                return new ConfirmThenAccountCheck(omitConfirm, accountType).Invoke(null);
            }
        }

        /// <summary>
        /// Forwards a cash-margin value unchanged to the wrapped continuation, adding one layer of
        /// indirection around it.
        /// </summary>
        [Serializable]
        internal sealed class CashMarginStep : FSharpFunc<CashMrgn, Unit>
        {
            public FSharpFunc<CashMrgn, Unit> Continuation;

            internal CashMarginStep(FSharpFunc<CashMrgn, Unit> continuation)
            {
                this.Continuation = continuation;
            }

            public override Unit Invoke(CashMrgn cashMargin)
            {
                return Continuation.Invoke(cashMargin);
            }
        }

        /// <summary>
        /// Curried wrapper taking a commodity and then a cash-margin value; the result is the same
        /// as calling the continuation directly with both.
        /// </summary>
        [Serializable]
        internal sealed class CommodityCashGuard : FSharpFunc<Commodity, FSharpFunc<CashMrgn, Unit>>
        {
            public FSharpFunc<Commodity, FSharpFunc<CashMrgn, Unit>> Continuation;

            internal CommodityCashGuard(FSharpFunc<Commodity, FSharpFunc<CashMrgn, Unit>> continuation)
            {
                this.Continuation = continuation;
            }

            public override FSharpFunc<CashMrgn, Unit> Invoke(Commodity commodity)
            {
                // Applying the commodity first yields the partially applied function, which is
                // then wrapped so the cash-margin argument passes through CashMarginStep.
                FSharpFunc<CashMrgn, Unit> next = Continuation.Invoke(commodity);

                return new CashMarginStep(next);
            }
        }

        /// <summary>
        /// Turns a position summary into a check holding a copy of the captured order with its
        /// account type replaced.
        /// </summary>
        [Serializable]
        internal sealed class PosSumCheckedOrder : FSharpFunc<CommonType.PosSum, CommonUtil.Check<Order>>
        {
            public Order Order2;

            internal PosSumCheckedOrder(Order order)
            {
                this.Order2 = order;
            }

            public override CommonUtil.Check<Order> Invoke(CommonType.PosSum posSum)
            {
                Order o = Order2;

                // Field order must match Order's constructor; the account type, second-to-last, is
                // set to the constant AccountType.SougouKazei and every other field is copied from
                // the captured order.
                return CommonUtil.check.Return<Order>(new Order(o.execM, o.ordId4, o.chkInsider, o.symbol2, o.exchange, o.securityType, o.side2, o.cashMargin, o.marginTradeType, o.orderType, o.priceType, o.price2, o.quantity, o.closePositionOpt, o.triggerOpt, o.timeTriggerOpt, o.uTurnOpt, o.timeInForce, o.expireDay, o.closePositionIdsOpt, AccountType.SougouKazei, o.orderRoute));
            }
        }

        [Serializable]
        internal sealed class PosSumBindForOrder : FSharpFunc<CommonType.PosSum, CommonUtil.Check<Order>>
        {
            public Order Order3;

            internal PosSumBindForOrder(Order order)
            {
                this.Order3 = order;
            }

            public override CommonUtil.Check<Order> Invoke(CommonType.PosSum posSum)
            {
                Order o = Order3;

                // Same copy as above, but the account type comes from the position summary, so an
                // order placed against a position takes that position's account.
                return CommonUtil.check.Return<Order>(new Order(o.execM, o.ordId4, o.chkInsider, o.symbol2, o.exchange, o.securityType, o.side2, o.cashMargin, o.marginTradeType, o.orderType, o.priceType, o.price2, o.quantity, o.closePositionOpt, o.triggerOpt, o.timeTriggerOpt, o.uTurnOpt, o.timeInForce, o.expireDay, o.closePositionIdsOpt, posSum.accountType, o.orderRoute));
            }
        }

        [Serializable]
        internal sealed class PosSumBindForMrgnOrder : FSharpFunc<CommonType.PosSum, CommonUtil.Check<Order>>
        {
            public Order Order4;

            internal PosSumBindForMrgnOrder(Order order)
            {
                this.Order4 = order;
            }

            public override CommonUtil.Check<Order> Invoke(CommonType.PosSum posSum)
            {
                Order o = Order4;

                // For margin orders both the margin trade type (ninth argument) and the account
                // type come from the position summary; a shifted argument would assign the wrong
                // field wherever neighbouring types coincide.
                return CommonUtil.check.Return<Order>(new Order(o.execM, o.ordId4, o.chkInsider, o.symbol2, o.exchange, o.securityType, o.side2, o.cashMargin, posSum.marginType, o.orderType, o.priceType, o.price2, o.quantity, o.closePositionOpt, o.triggerOpt, o.timeTriggerOpt, o.uTurnOpt, o.timeInForce, o.expireDay, o.closePositionIdsOpt, posSum.accountType, o.orderRoute));
            }
        }

        /// <summary>
        /// Completes the async computation immediately with the stored choice by calling the
        /// continuation's OnSuccess.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSuccess<T> : FSharpFunc<AsyncActivation<FSharpChoice<T, bool, Unit>>, AsyncReturn>
        {
            public FSharpChoice<T, bool, Unit> value;

            internal AsyncSuccess(FSharpChoice<T, bool, Unit> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpChoice<T, bool, Unit>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed class AsyncChoiceFactory<T> : FSharpFunc<bool, FSharpAsync<FSharpChoice<T, bool, Unit>>>
        {
            internal AsyncChoiceFactory()
            {
            }

            /// <summary>
            /// Maps the dialog's boolean answer into the second case of the three-way choice and
            /// returns an async that completes with it at once.
            /// </summary>
            public override FSharpAsync<FSharpChoice<T, bool, Unit>> Invoke(bool confirmed)
            {
                FSharpChoice<T, bool, Unit> choice = FSharpChoice<T, bool, Unit>.NewChoice2Of3(confirmed);

                return AsyncPrimitives.MakeAsync<FSharpChoice<T, bool, Unit>>(new AsyncSuccess<T>(choice));
            }
        }

        [Serializable]
        internal sealed class AsyncBindChoice<T> : FSharpFunc<AsyncActivation<FSharpChoice<T, bool, Unit>>, AsyncReturn>
        {
            public FSharpAsync<bool> computation;

            public FSharpFunc<bool, FSharpAsync<FSharpChoice<T, bool, Unit>>> binder;

            internal AsyncBindChoice(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<FSharpChoice<T, bool, Unit>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Runs the confirmation computation, then feeds its boolean to the binder, so the
            /// overall async finishes only after the user answers.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpChoice<T, bool, Unit>> ctxt)
            {
                return AsyncPrimitives.Bind<FSharpChoice<T, bool, Unit>, bool>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class AsyncSuccessChoice1<T> : FSharpFunc<AsyncActivation<FSharpChoice<T, bool, Unit>>, AsyncReturn>
        {
            public FSharpChoice<T, bool, Unit> value;

            internal AsyncSuccessChoice1(FSharpChoice<T, bool, Unit> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpChoice<T, bool, Unit>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed class AsyncSuccessUnitChoice<T> : FSharpFunc<AsyncActivation<FSharpChoice<T, bool, Unit>>, AsyncReturn>
        {
            public FSharpChoice<T, bool, Unit> value;

            internal AsyncSuccessUnitChoice(FSharpChoice<T, bool, Unit> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpChoice<T, bool, Unit>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed class DelayedNavCheck<T> : FSharpFunc<Unit, FSharpAsync<FSharpChoice<T, bool, Unit>>>
        {
            /// <summary>
            /// Check applied to the account attributes; its success value becomes the first case of
            /// the resulting choice.
            /// </summary>
            public FSharpFunc<AccAttr, CommonUtil.Check<T>> checkF;

            internal DelayedNavCheck(FSharpFunc<AccAttr, CommonUtil.Check<T>> checkF)
            {
                this.checkF = checkF;
            }

            public override FSharpAsync<FSharpChoice<T, bool, Unit>> Invoke(Unit unitVar)
            {
                // An F# None option is null, so the null test separates "attributes available"
                // from "attributes could not be obtained".
                FSharpOption<AccAttr> accAttr = accAttrOpt();

                if (accAttr != null)
                {
                    AccAttr acc = accAttr.Value;

                    CommonUtil.Check<T> checkR = checkF.Invoke(acc);

                    // A Check wraps a function of unit; invoking its item with null actually runs
                    // the check and yields its result.
                    CommonUtil.CheckResult<T> result = checkR.item.Invoke(null);

                    FSharpList<string> errors;

                    // Error and fatal results are treated alike here: both supply a list of
                    // messages for the dialog, from item2 and item respectively.
                    if (result is CommonUtil.CheckResult<T>.ChkErr chkErr)
                    {
                        errors = chkErr.item2;
                    }
                    else if (result is CommonUtil.CheckResult<T>.ChkSuc chkSuc)
                    {
                        FSharpChoice<T, bool, Unit> choice = FSharpChoice<T, bool, Unit>.NewChoice1Of3(chkSuc.item);

                        return AsyncPrimitives.MakeAsync<FSharpChoice<T, bool, Unit>>(new AsyncSuccessChoice1<T>(choice));
                    }
                    else
                    {
                        errors = ((CommonUtil.CheckResult<T>.ChkFatal)result).item;
                    }

                    // An empty F# list has a null tail, so this takes the first message when the
                    // list is non-empty and an empty string otherwise; for ["A"; "B"] the dialog
                    // shows "A".
                    var sysName = errors.TailOrNull != null ? errors.HeadOrDefault : "";

                    // The first message is inserted into the prompt, and two button labels are
                    // passed; the answer arrives later as an async boolean.
                    FSharpAsync<bool> confirmAsync = ViewInteraction.showConfirm("システム設定より" + sysName + "を選択してください。", "設定画面へ", "閉じる");

                    // On failure the result is whatever the user answers, delivered as the second
                    // choice case through AsyncChoiceFactory.
                    return AsyncPrimitives.MakeAsync<FSharpChoice<T, bool, Unit>>(new AsyncBindChoice<T>(confirmAsync, new AsyncChoiceFactory<T>()));
                }

                // Without account attributes no dialog is shown; the failure is logged and the
                // third choice case, carrying unit, is returned.
                Log.logF.Invoke(Log.LogType.LTERR, "navToSetIfNeedBe:failed to get accAttr");
                FSharpChoice<T, bool, Unit> choice_ = FSharpChoice<T, bool, Unit>.NewChoice3Of3(null);

                return AsyncPrimitives.MakeAsync<FSharpChoice<T, bool, Unit>>(new AsyncSuccessUnitChoice<T>(choice_));
            }
        }

        [Serializable]
        internal sealed class AsyncUnitSuccess2 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal AsyncUnitSuccess2()
            {
            }

            /// <summary>
            /// Completes immediately with unit; F# unit is passed as null.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        [Serializable]
        internal sealed class AsyncUnitStart2 : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal AsyncUnitStart2()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Returns an async that finishes at once with unit, suitable as a do-nothing
                // binder after another unit computation.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncUnitSuccess2());
            }
        }

        [Serializable]
        internal sealed class AsyncUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;

            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncUnitBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Runs the unit computation, then the binder, sequencing two unit asyncs.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class AsyncUnitDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal AsyncUnitDone()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        [Serializable]
        internal sealed class AsyncUnitStartThen : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal AsyncUnitStartThen()
            {
            }

            /// <summary>
            /// Builds a fresh already-completed unit async each time it is invoked.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncUnitDone());
            }
        }

        [Serializable]
        internal sealed class AsyncUnitBindThen : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;

            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncUnitBindThen(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Same sequencing as AsyncUnitBind: the binder starts only after the first
                // computation succeeds.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class AsyncChoiceHandler<T> : FSharpFunc<FSharpChoice<T, bool, Unit>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Receives the view message for a non-success case of the three-way choice.
            /// </summary>
            public FSharpFunc<ViewMessage, Unit> ViewMessageHandler;

            /// <summary>
            /// Continues with the value from the first choice case, producing the follow-up async
            /// work.
            /// </summary>
            public FSharpFunc<T, FSharpAsync<Unit>> SuccessHandler;

            internal AsyncChoiceHandler(FSharpFunc<ViewMessage, Unit> viewMessageHandler, FSharpFunc<T, FSharpAsync<Unit>> successHandler)
            {
                this.ViewMessageHandler = viewMessageHandler;
                this.SuccessHandler = successHandler;
            }
        }
    }
}
