/*
 * Prepares a simple order view model's quantity, profit and loss boxes as an async step that
 * finishes at once with a success or error result. The step also supplies the function objects its
 * subscriptions use. SellModeOrderAsync is the entry point. In sell mode it checks the held
 * position's quantity, fills the profit and loss boxes and wires the toggles and messages; in any
 * other mode it configures the quantity box, links the box's change event to NumBoxChangedHandler
 * and seeds the box with 1. The subscriber, unsubscriber, handler factory and bridge together turn
 * the box's Changed event into an IObservable, and AsyncSuccessReturn builds every async result.
 */
using System;
using ElnoRex.FS;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model;
using OrderResult = MELSALIN.Common.CommonUtil.ResultCommon<Microsoft.FSharp.Core.Unit, string>;

namespace App.OrderFlow
{
    internal static partial class OrderAsyncHelpers
    {
        internal sealed partial class NumBoxChangedHandler : FSharpFunc<FSharpOption<decimal>, Unit>
        {
            /// <summary>
            /// Runs on each change of the quantity box. The incoming option is ignored and the
            /// box's current NumOpt is read instead, so the handler always works from the box's
            /// present value.
            /// </summary>
            public ElnoRex.FS.SimpleOrderVM @this;

            internal NumBoxChangedHandler(ElnoRex.FS.SimpleOrderVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(FSharpOption<decimal> numOpt)
            {
                this.@this.calcTotalAmountByNumBox();
                // DefaultArg maps an empty box to 0, so clearing the box sets _numSub to 0 rather
                // than leaving the previous count.
                this.@this._numSub.Value = Operators.DefaultArg(this.@this._numNBox.NumOpt, 0m);
                // F# represents Unit as null, so null is the normal return for these
                // unit-returning functions.
                return null;
            }
        }

        internal sealed class ChangedSubscriber : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
        {
            /// <summary>
            /// Subject whose Changed event this add-handler function feeds. Attaching the delegate
            /// here is how an observer of the IObservable built in SellModeOrderAsync starts
            /// receiving values.
            /// </summary>
            public Subject<FSharpOption<decimal>> eventTarget;

            internal ChangedSubscriber(Subject<FSharpOption<decimal>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        internal sealed class ChangedUnsubscriber : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
        {
            /// <summary>
            /// Remove-handler counterpart. Removal takes effect only for a delegate equal to one
            /// that was added; an unequal delegate leaves the handler attached.
            /// </summary>
            public Subject<FSharpOption<decimal>> eventTarget;

            internal ChangedUnsubscriber(Subject<FSharpOption<decimal>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        internal sealed class ChangedEventBridge
        {
            /// <summary>
            /// Curried callback taking the sender and then the value. Invoke matches the event
            /// delegate's (sender, value) shape and applies both arguments in one InvokeFast call.
            /// </summary>
            public FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback;

            public ChangedEventBridge(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, FSharpOption<decimal> value)
            {
                FSharpFunc<object, FSharpOption<decimal>>.InvokeFast<Unit>(callback, sender, value);
            }
        }

        internal sealed class ChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>>, FSharpHandler<FSharpOption<decimal>>>
        {
            internal ChangedHandlerFactory()
            {
            }

            /// <summary>
            /// Builds the FSharpHandler delegate the Changed event expects by binding a new
            /// ChangedEventBridge's Invoke. Each call makes a new bridge, so two handlers made from
            /// the same callback are different delegates.
            /// </summary>
            public override FSharpHandler<FSharpOption<decimal>> Invoke(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
            {
                return new FSharpHandler<FSharpOption<decimal>>(new ChangedEventBridge(callback).Invoke);
            }
        }

        internal sealed class AsyncSuccessReturn : FSharpFunc<AsyncActivation<OrderResult>, AsyncReturn>
        {
            /// <summary>
            /// Result handed to the success continuation; it is fixed when the async is built.
            /// </summary>
            public OrderResult value;

            internal AsyncSuccessReturn(OrderResult value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<OrderResult> ctxt)
            {
                // Calls the success continuation directly with the stored result, so an async made
                // from this completes as soon as it is started, with no waiting.
                return ctxt.OnSuccess(value);
            }
        }

        internal sealed class SellModeOrderAsync : FSharpFunc<Unit, FSharpAsync<OrderResult>>
        {
            /// <summary>
            /// View model whose mode decides between the sell setup and the quantity-box setup.
            /// </summary>
            public SimpleOrderVM @this;
            internal SellModeOrderAsync(SimpleOrderVM @this) { this.@this = @this; }

            public override FSharpAsync<OrderResult> Invoke(Unit unitVar)
            {
                SimpleOrderVM vm = this.@this;
                // The as-cast yields null for any other mode, which sends control past this block
                // to the quantity-box setup.
                SimpleOrdMode.SOMSell sell = vm.mode as SimpleOrdMode.SOMSell;
                if (sell != null)
                {
                    MELSALIN.Model.CommonType.PosSum pos = sell._pos;
                    decimal price = vm.posPrice(pos);
                    decimal num = vm.pToNum(pos);
                    // Zero is tested before the trading-unit check so that an empty quantity gets
                    // its own message. For example, num 0 gives the first error, 50 with a unit of
                    // 100 gives the second, and 300 with a unit of 100 passes.
                    if (num == 0m)
                    {
                        OrderResult noQtyError = OrderResult.NewError("売却注文中のため、注文可能数量がありません。注文照会より該当の注文を取り消したうえで、あらためてご発注ください。");
                        // Errors come back as a completed async holding an Error result rather
                        // than an exception. Nothing below runs, so no boxes are set and no
                        // subscriptions are made.
                        return AsyncPrimitives.MakeAsync<OrderResult>(new AsyncSuccessReturn(noQtyError));
                    }
                    if (num < vm._tradingUnitSub.Value)
                    {
                        OrderResult oddLotError = OrderResult.NewError("単元未満株の売却はできません。その他メニューの設定から「ノーマルモード」に切り替えを行い、単元未満買取請求を行ってください");
                        return AsyncPrimitives.MakeAsync<OrderResult>(new AsyncSuccessReturn(oddLotError));
                    }

                    // Quantity in trading units: 300 held with a unit of 100 gives 3. A value that
                    // is not a multiple keeps a fraction, so 350 gives 3.5.
                    vm._numSub.Value = num / vm._tradingUnitSub.Value;
                    decimal unitQty = vm.pToUnitQty(pos);
                    // Each box is set first and then passed to SubscribeNumBoxChanges with its
                    // matching ratio subject. The profit box uses the higher-price helper and the
                    // loss box the lower one.
                    OrderUtil.setHigherPriceDiffNBox(price, vm._tickSizeGrp, "金額", unitQty, vm._decsNum, vm._priceUnitNameSub.Value, vm._profitNBox);
                    SubscribeNumBoxChanges(price, unitQty, vm._profitRatioSub, vm._profitNBox);
                    OrderUtil.setLowerPriceDiffNBox(price, vm._tickSizeGrp, "金額", unitQty, vm._decsNum, vm._priceUnitNameSub.Value, vm._lossNBox);
                    SubscribeNumBoxChanges(price, unitQty, vm._lossRatioSub, vm._lossNBox);

                    // Each toggle subject is subscribed to a setter holding the view model. The
                    // three combined streams below pair a toggle with its box value, or the two
                    // toggles with each other, for the message and connector updaters.
                    CommonExtensions.SubscribeToObservable<bool>(vm._useProfitSub.AsObservable(), new ProfitEnableSetter(vm));
                    CommonExtensions.SubscribeToObservable<bool>(vm._useLossSub.AsObservable(), new LossEnableSetter(vm));
                    CommonExtensions.SubscribeToObservable<Tuple<bool, FSharpOption<decimal>>>(
                        Observable.combineLatest<bool, FSharpOption<decimal>>(vm._useProfitSub.AsObservable(), vm._profitNBox.NumOptSub.AsObservable()),
                        new ProfitSellMessageUpdater(vm));
                    CommonExtensions.SubscribeToObservable<Tuple<bool, FSharpOption<decimal>>>(
                        Observable.combineLatest<bool, FSharpOption<decimal>>(vm._useLossSub.AsObservable(), vm._lossNBox.NumOptSub.AsObservable()),
                        new LossSellMessageUpdater(vm));
                    CommonExtensions.SubscribeToObservable<Tuple<bool, bool>>(
                        Observable.combineLatest<bool, bool>(vm._useProfitSub.AsObservable(), vm._useLossSub.AsObservable()),
                        new OrConnectorUpdater(vm));

                    // A Success result carrying Unit (null) marks the sell setup as done.
                    OrderResult sellReady = OrderResult.NewSuccess(null);
                    return AsyncPrimitives.MakeAsync<OrderResult>(new AsyncSuccessReturn(sellReady));
                }

                // Configures the quantity box from the numNPadInfo triple and the quantity unit
                // name before its change event is wired below.
                OrderUtil.setNBoxF(new OneDecimalFunc(), 1m, ModelCommonUtil.normalMaxNum, 1m,
                    ModelCommonUtil.numNPadInfo.Item1, ModelCommonUtil.numNPadInfo.Item2, ModelCommonUtil.numNPadInfo.Item3,
                    vm._qtyUnitNameSub.Value, 0, vm._numNBox);

                Subject<FSharpOption<decimal>> numOptSub = vm._numNBox.NumOptSub;
                // CreateEvent joins the add, remove and handler-factory functions into an
                // IObservable over the box's Changed event, so AddToObservable can attach
                // NumBoxChangedHandler as a plain function.
                IObservable<FSharpOption<decimal>> numOptChanged =
                    Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<FSharpOption<decimal>>, FSharpOption<decimal>>(
                        new ChangedSubscriber(numOptSub),
                        new ChangedUnsubscriber(numOptSub),
                        new ChangedHandlerFactory());
                CommonExtensions.AddToObservable<FSharpOption<decimal>>(numOptChanged, new NumBoxChangedHandler(vm));

                // Seeded with Some 1 only after the handler is attached. A Changed event raised by
                // this assignment therefore reaches NumBoxChangedHandler, and the total and
                // _numSub follow the initial value.
                vm._numNBox.NumOpt = FSharpOption<decimal>.Some(1m);
                OrderResult normalReady = OrderResult.NewSuccess(null);
                return AsyncPrimitives.MakeAsync<OrderResult>(new AsyncSuccessReturn(normalReady));
            }
        }

        internal sealed class ProfitRatioUpdater : FSharpFunc<decimal, Unit>
        {
            /// <summary>
            /// Base price against which the box value is turned into a percentage.
            /// </summary>
            public decimal orgP;
            public decimal unitQty;
            public Subject<string> sub;

            internal ProfitRatioUpdater(decimal orgP, decimal unitQty, Subject<string> sub)
            {
                this.orgP = orgP;
                this.unitQty = unitQty;
                this.sub = sub;
            }

            public override Unit Invoke(decimal v)
            {
                // Worked example: with v 5000, unitQty 100 and orgP 1000, 5000/100 gives 50, /1000
                // gives 0.05 and ×100 gives 5, written as "5". A non-positive orgP writes the
                // placeholder instead and never divides by it. unitQty must be nonzero, because
                // decimal division by zero throws DivideByZeroException.
                if (orgP > 0m)
                {
                    // Math.Round on a decimal rounds midpoints to even, so 2.5 becomes 2 and 3.5
                    // becomes 4. Math.Abs turns a negative difference into a positive ratio.
                    decimal ratio = Math.Abs(Math.Round(v / unitQty / orgP * 100m));
                    sub.Value = ratio.ToString();
                    return null;
                }
                sub.Value = "－";
                return null;
            }
        }

        internal sealed class OptionIterator : FSharpFunc<FSharpOption<decimal>, Unit>
        {
            /// <summary>
            /// Lifts a decimal action to an option: Some v runs the action with v, and None does
            /// nothing, so an empty box leaves the action's target untouched.
            /// </summary>
            public FSharpFunc<decimal, Unit> action;

            internal OptionIterator(FSharpFunc<decimal, Unit> action)
            {
                this.action = action;
            }

            public override Unit Invoke(FSharpOption<decimal> option)
            {
                OptionModule.Iterate<decimal>(action, option);
                return null;
            }
        }

        internal sealed class PriceLabelFormatter : FSharpFunc<string, string>
        {
            /// <summary>
            /// Last stage of a two-argument curried chain. PriceDecimalFormatter applies the
            /// decimal to its inner function and wraps the resulting string function here, so
            /// applying a decimal and then a string gives exactly the inner function's result.
            /// </summary>
            public FSharpFunc<string, string> InnerFunc;

            internal PriceLabelFormatter(FSharpFunc<string, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(string text)
            {
                return InnerFunc.Invoke(text);
            }
        }

        internal sealed class PriceDecimalFormatter : FSharpFunc<decimal, FSharpFunc<string, string>>
        {
            /// <summary>
            /// Inner two-argument function; each Invoke allocates a new PriceLabelFormatter around
            /// its partial result.
            /// </summary>
            public FSharpFunc<decimal, FSharpFunc<string, string>> InnerFunc;

            internal PriceDecimalFormatter(FSharpFunc<decimal, FSharpFunc<string, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, string> Invoke(decimal value)
            {
                FSharpFunc<string, string> next = InnerFunc.Invoke(value);
                return new PriceLabelFormatter(next);
            }
        }

        internal sealed class UnitQtyDivider : FSharpFunc<decimal, decimal>
        {
            /// <summary>
            /// Per-unit value: 5000 with unitQty 100 gives 50. A zero unitQty throws
            /// DivideByZeroException.
            /// </summary>
            public decimal unitQty;

            internal UnitQtyDivider(decimal unitQty)
            {
                this.unitQty = unitQty;
            }

            public override decimal Invoke(decimal v)
            {
                return v / unitQty;
            }
        }

        internal sealed class UnitQtyRatioDivider : FSharpFunc<decimal, decimal>
        {
            /// <summary>
            /// Same division as UnitQtyDivider in a separate function object: 250 with unitQty 100
            /// gives 2.5.
            /// </summary>
            public decimal unitQty;

            internal UnitQtyRatioDivider(decimal unitQty)
            {
                this.unitQty = unitQty;
            }

            public override decimal Invoke(decimal v)
            {
                return v / unitQty;
            }
        }

        internal sealed class PriceLabelFormatterTwo : FSharpFunc<string, string>
        {
            /// <summary>
            /// Final string stage of the four-argument chain that starts at
            /// LabelCurriedFormatterRoot.
            /// </summary>
            public FSharpFunc<string, string> InnerFunc;

            internal PriceLabelFormatterTwo(FSharpFunc<string, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(string text)
            {
                return InnerFunc.Invoke(text);
            }
        }

        internal sealed class PriceDecimalFormatterTwo : FSharpFunc<decimal, FSharpFunc<string, string>>
        {
            /// <summary>
            /// Decimal stage of the LabelCurriedFormatterRoot chain; it wraps the inner result in
            /// PriceLabelFormatterTwo.
            /// </summary>
            public FSharpFunc<decimal, FSharpFunc<string, string>> InnerFunc;

            internal PriceDecimalFormatterTwo(FSharpFunc<decimal, FSharpFunc<string, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, string> Invoke(decimal value)
            {
                FSharpFunc<string, string> next = InnerFunc.Invoke(value);
                return new PriceLabelFormatterTwo(next);
            }
        }

        internal sealed class LabelCurriedFormatter : FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>
        {
            /// <summary>
            /// Second-string stage of the LabelCurriedFormatterRoot chain; it wraps the inner
            /// result in PriceDecimalFormatterTwo.
            /// </summary>
            public FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> InnerFunc;

            internal LabelCurriedFormatter(FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<decimal, FSharpFunc<string, string>> Invoke(string label)
            {
                FSharpFunc<decimal, FSharpFunc<string, string>> next = InnerFunc.Invoke(label);
                return new PriceDecimalFormatterTwo(next);
            }
        }

        internal sealed class LabelCurriedFormatterRoot : FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>>
        {
            /// <summary>
            /// Four-argument curried chain. Applying a label here wraps the inner result in
            /// LabelCurriedFormatter, a second string leads to PriceDecimalFormatterTwo, a decimal
            /// to PriceLabelFormatterTwo, and a last string gives the text. Each layer only
            /// forwards, so applying a, b, d and s returns the inner function applied to the same
            /// four arguments, with one object allocated per step.
            /// </summary>
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>> InnerFunc;

            internal LabelCurriedFormatterRoot(FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> Invoke(string label)
            {
                FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> next = InnerFunc.Invoke(label);
                return new LabelCurriedFormatter(next);
            }
        }

        internal sealed class PriceLabelFormatterAlt : FSharpFunc<string, string>
        {
            /// <summary>
            /// Final string stage of the chain started by LabelCurriedFormatterBase.
            /// </summary>
            public FSharpFunc<string, string> InnerFunc;

            internal PriceLabelFormatterAlt(FSharpFunc<string, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(string text)
            {
                return InnerFunc.Invoke(text);
            }
        }

        internal sealed class PriceDecimalFormatterAlt : FSharpFunc<decimal, FSharpFunc<string, string>>
        {
            /// <summary>
            /// Decimal stage of the LabelCurriedFormatterBase chain; it wraps the inner result in
            /// PriceLabelFormatterAlt.
            /// </summary>
            public FSharpFunc<decimal, FSharpFunc<string, string>> InnerFunc;

            internal PriceDecimalFormatterAlt(FSharpFunc<decimal, FSharpFunc<string, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, string> Invoke(decimal value)
            {
                FSharpFunc<string, string> next = InnerFunc.Invoke(value);
                return new PriceLabelFormatterAlt(next);
            }
        }

        internal sealed class LabelCurriedFormatterAlt : FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>
        {
            /// <summary>
            /// Second-string stage of the LabelCurriedFormatterBase chain; it wraps the inner
            /// result in PriceDecimalFormatterAlt.
            /// </summary>
            public FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> InnerFunc;

            internal LabelCurriedFormatterAlt(FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<decimal, FSharpFunc<string, string>> Invoke(string label)
            {
                FSharpFunc<decimal, FSharpFunc<string, string>> next = InnerFunc.Invoke(label);
                return new PriceDecimalFormatterAlt(next);
            }
        }

        internal sealed class LabelCurriedFormatterBase : FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>>
        {
            /// <summary>
            /// Same four-step forwarding chain as LabelCurriedFormatterRoot, passing through the
            /// Alt stages instead. The final text equals the inner function applied to all four
            /// arguments.
            /// </summary>
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>> InnerFunc;

            internal LabelCurriedFormatterBase(FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> Invoke(string label)
            {
                FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> next = InnerFunc.Invoke(label);
                return new LabelCurriedFormatterAlt(next);
            }
        }
    }
}
