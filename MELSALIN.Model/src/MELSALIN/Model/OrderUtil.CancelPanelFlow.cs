/*
 * Runs the two ways of cancelling an order as F# async values, and adds small price helpers for
 * stepping and clamping. The cancel-panel path wraps OrderUtil.cancelPanelVM, whose Choice result
 * is either an optional confirmation model or an error string. One mapping turns that result into
 * a bare OrderConfirmVM and throws on anything else. Another turns it into a ViewMessage: an
 * alert, a popup or nothing. Each async is built by handing MakeAsync a continuation object whose
 * Invoke either completes at once through OnSuccess or calls AsyncPrimitives.Bind to feed one
 * computation's result into a binder closure. CancelOrderFlow chooses between the direct cancel
 * path and the panel path using omitConfirm.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Linq;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Async body that completes at once with the stored model through OnSuccess, so a plain
        /// OrderConfirmVM can be returned as an FSharpAsync without any waiting.
        /// </summary>
        [Serializable]
        internal sealed class OrderConfirmReturn : FSharpFunc<AsyncActivation<OrderConfirmVM>, AsyncReturn>
        {
            public OrderConfirmVM r;

            internal OrderConfirmReturn(OrderConfirmVM r)
            {
                this.r = r;
            }

            public override AsyncReturn Invoke(AsyncActivation<OrderConfirmVM> ctxt) => ctxt.OnSuccess(this.r);
        }

        /// <summary>Lower bound: x, but at least minN.</summary>
        public static decimal knz(decimal minN, decimal x) => Math.Max(minN, x);

        /// <summary>Upper bound: x, but at most maxN.</summary>
        public static decimal koa(decimal maxN, decimal x) => Math.Min(maxN, x);

        //***------------------------------------------
        //   Order Cancel Panel VM Version
        //---------------------------------------------***

        internal sealed partial class ChoiceToConfirmAsync : FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<OrderConfirmVM>>
        {
            /// <summary>
            /// Accepts only Choice1Of2 holding Some. A null Item is how F# represents None, so that
            /// case falls into the else branch together with the Choice2Of2 error string.
            /// </summary>
            public override FSharpAsync<OrderConfirmVM> Invoke(FSharpChoice<FSharpOption<OrderConfirmVM>, string> _arg1)
            {
                OrderConfirmVM r;
                if (_arg1 is FSharpChoice<FSharpOption<OrderConfirmVM>, string>.Choice1Of2 ef1
                    && ef1.Item != null)
                {
                    r = ef1.Item.Value;
                }
                else
                {
                    // This format call raises an exception whose message is "serToCancelPanelPV
                    // r=" followed by the whole choice rendered with %A. Errors and None therefore
                    // reach whoever runs the async as a failure, and MakeAsync below is never
                    // reached for them.
                    r = PrintfModule.PrintFormatToStringThenFail(
                        new PrintfFormat<FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, OrderConfirmVM>, Unit, string, OrderConfirmVM, FSharpChoice<FSharpOption<OrderConfirmVM>, string>>("serToCancelPanelPV r=%A")).Invoke(_arg1);
                }
                return AsyncPrimitives.MakeAsync<OrderConfirmVM>(new OrderConfirmReturn(r));
            }
        }

        /// <summary>
        /// Defers the bind until the resulting async is started; cancelPanelVM's result then flows
        /// into the binder, and the binder's async becomes the outcome.
        /// </summary>
        internal sealed class BindConfirmAsync : FSharpFunc<AsyncActivation<OrderConfirmVM>, AsyncReturn>
        {
            public FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> computation;
            public FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<OrderConfirmVM>> binder;

            internal BindConfirmAsync(
                FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> computation,
                FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<OrderConfirmVM>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<OrderConfirmVM> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Lifts the fields of a CancelPanelSer into a cancelPanelVM call. The async it returns
        /// yields the confirmation model or fails as described in ChoiceToConfirmAsync.
        /// </summary>
        internal sealed class CancelPanelStart : FSharpFunc<Unit, FSharpAsync<OrderConfirmVM>>
        {
            public CancelPanelSer CancelPanelData;

            internal CancelPanelStart(CancelPanelSer ser)
            {
                CancelPanelData = ser;
            }

            public override FSharpAsync<OrderConfirmVM> Invoke(Unit unitVar)
            {
                // The serialised fields map by position: symbolCode2 becomes the code argument,
                // name2 the name, and ordId3 the order id, which is passed last.
                FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> a = OrderUtil.cancelPanelVM(CancelPanelData.commodity, CancelPanelData.symbolCode2, CancelPanelData.name2, CancelPanelData.secType, CancelPanelData.cashMargin, CancelPanelData.ordId3);
                FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<OrderConfirmVM>> b = new ChoiceToConfirmAsync();
                return AsyncPrimitives.MakeAsync<OrderConfirmVM>(new BindConfirmAsync(a, b));
            }
        }

        /// <summary>
        /// Action attached to the alert's OK button. It returns null, the runtime value of F# unit,
        /// so pressing OK does nothing further.
        /// </summary>
        internal sealed class NoOpUnit : FSharpFunc<Unit, Unit>
        {
            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        /// <summary>
        /// Completes at once with a prepared ViewMessage; plays the same role for ViewMessage that
        /// OrderConfirmReturn plays for OrderConfirmVM.
        /// </summary>
        internal sealed class ReturnViewMessage : FSharpFunc<AsyncActivation<ViewMessage>, AsyncReturn>
        {
            public ViewMessage value;

            internal ReturnViewMessage(ViewMessage value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<ViewMessage> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Unlike ChoiceToConfirmAsync, this mapping never throws. Each of the three shapes of the
        /// result becomes a ViewMessage, so the caller can always show something.
        /// </summary>
        internal sealed class ConfirmToViewMessage : FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<ViewMessage>>
        {
            public override FSharpAsync<ViewMessage> Invoke(FSharpChoice<FSharpOption<OrderConfirmVM>, string> _arg1)
            {
                ViewMessage r;

                // The error string is checked first and shown as an alert with an "OK" button.
                if (_arg1 is FSharpChoice<FSharpOption<OrderConfirmVM>, string>.Choice2Of2 ef2s)
                {
                    string err = ef2s.Item;
                    r = ViewMessage.NewVMAlert(err, "OK", new NoOpUnit());
                }
                else if (_arg1 is FSharpChoice<FSharpOption<OrderConfirmVM>, string>.Choice1Of2 ef1
                    && ef1.Item != null)
                {
                    OrderConfirmVM rr = ef1.Item.Value;
                    // Some model opens the confirmation as a popup. The remaining case, Choice1Of2
                    // holding None, falls through to VMNone, which means nothing is shown.
                    r = ViewMessage.NewVMShowAsPopup(rr);
                }
                else { r = ViewMessage.VMNone; }

                return AsyncPrimitives.MakeAsync<ViewMessage>(new ReturnViewMessage(r));
            }
        }

        /// <summary>
        /// Delayed bind of cancelPanelVM's result into ConfirmToViewMessage; it has the same shape
        /// as BindConfirmAsync but yields a ViewMessage.
        /// </summary>
        internal sealed class BindViewMessageAsync : FSharpFunc<AsyncActivation<ViewMessage>, AsyncReturn>
        {
            public FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> computation;
            public FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<ViewMessage>> binder;

            internal BindViewMessageAsync(
                FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> computation,
                FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<ViewMessage>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<ViewMessage> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Same lookup as CancelPanelStart, but it takes the six values directly and produces a
        /// ViewMessage instead of a bare model.
        /// </summary>
        internal sealed class CancelPanelViewMessageStart : FSharpFunc<Unit, FSharpAsync<ViewMessage>>
        {
            public Commodity Commodity5;
            public string sCode;
            public string name;
            public SecT secT;
            public CashMrgn CashMargin;
            public string OrderId;

            internal CancelPanelViewMessageStart(Commodity commodity, string sCode, string name, SecT secT, CashMrgn cashMargin, string orderId)
            {
                Commodity5 = commodity;
                this.sCode = sCode;
                this.name = name;
                this.secT = secT;
                CashMargin = cashMargin;
                OrderId = orderId;
            }

            public override FSharpAsync<ViewMessage> Invoke(Unit unitVar)
            {
                FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> a = OrderUtil.cancelPanelVM(Commodity5, sCode, name, secT, CashMargin, OrderId);
                FSharpFunc<FSharpChoice<FSharpOption<OrderConfirmVM>, string>, FSharpAsync<ViewMessage>> b = new ConfirmToViewMessage();
                return AsyncPrimitives.MakeAsync<ViewMessage>(new BindViewMessageAsync(a, b));
            }
        }

        //***------------------------------------------
        //   Direct Order cancel DO Version
        //---------------------------------------------***

        internal sealed class DirectCancelWithPass : FSharpFunc<string, FSharpAsync<bool>>
        {
            public Commodity Commodity6;
            public string symbol;
            public SecT secT;
            public string OrderId;
            public OrdRoute ordRoute;
            public OrderSrc oSrc;
            public FSharpFunc<ViewMessage, Unit> ViewMessageHandler;

            internal DirectCancelWithPass(Commodity cmdy, string symbol, SecT secT, string ordId, OrdRoute ordRoute, OrderSrc oSrc, FSharpFunc<ViewMessage, Unit> vMsgF)
            {
                Commodity6 = cmdy;
                this.symbol = symbol;
                this.secT = secT;
                OrderId = ordId;
                this.ordRoute = ordRoute;
                this.oSrc = oSrc;
                ViewMessageHandler = vMsgF;
            }

            /// <summary>
            /// The string given here becomes directCancel's pass argument; every other argument was
            /// fixed at construction. Note that directCancel takes OrderId before secT, unlike the
            /// constructor order.
            /// </summary>
            public override FSharpAsync<bool> Invoke(string pass)
            {
                return OrderUtil.directCancel(Commodity6, symbol, OrderId, secT, pass, ordRoute, oSrc, ViewMessageHandler);
            }
        }

        /// <summary>
        /// Completes at once with unit, passed as null.
        /// </summary>
        internal sealed class ReturnUnitAsync3 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder that ignores the incoming unit and returns an already-completed async. Binding
        /// with it adds a trailing no-op step that leaves the result unchanged.
        /// </summary>
        internal sealed class UnitAsyncStart : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new ReturnUnitAsync3());
            }
        }

        /// <summary>
        /// Delayed bind of one unit async into a unit-to-async binder. CancelOrderFlow uses it to
        /// chain UnitAsyncStart after execIfPassOK.
        /// </summary>
        internal sealed class BindUnitAsync5 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindUnitAsync5(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed class CloseOverwrapNotifier : FSharpFunc<ViewMessage, FSharpAsync<Unit>>
        {
            public FSharpFunc<ViewMessage, Unit> ViewMessageHandler;

            internal CloseOverwrapNotifier(FSharpFunc<ViewMessage, Unit> vMsgF)
            {
                ViewMessageHandler = vMsgF;
            }

            /// <summary>
            /// The message from the panel step is wrapped in VMCloseOverwrapFromContentThen and
            /// passed synchronously to the view handler. Zero then returns an async that completes
            /// with unit, so the flow ends as soon as the handler returns.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(ViewMessage _arg2)
            {
                ViewMessageHandler.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(_arg2));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Delayed bind that runs the ViewMessage-producing panel lookup, then hands its message to
        /// CloseOverwrapNotifier.
        /// </summary>
        internal sealed class BindViewMessageToUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<ViewMessage> computation;
            public FSharpFunc<ViewMessage, FSharpAsync<Unit>> binder;

            internal BindViewMessageToUnit(FSharpAsync<ViewMessage> computation, FSharpFunc<ViewMessage, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed class CancelOrderFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public bool omitConfirm;
            public Commodity Commodity7;
            public string symbol;
            public string sCode;
            public string sName;
            public SecT secT;
            public CashMrgn CashMargin;
            public string OrderId;
            public OrdRoute ordRoute;
            public OrderSrc oSrc;
            public FSharpFunc<Unit, Unit> afterF;
            public FSharpFunc<ViewMessage, Unit> ViewMessageHandler;

            internal CancelOrderFlow(bool omitConfirm, Commodity cmdy, string symbol, string sCode, string sName, SecT secT, CashMrgn cMrgn, string ordId, OrdRoute ordRoute, OrderSrc oSrc, FSharpFunc<Unit, Unit> afterF, FSharpFunc<ViewMessage, Unit> vMsgF)
            {
                this.omitConfirm = omitConfirm;
                Commodity7 = cmdy;
                this.symbol = symbol;
                this.sCode = sCode;
                this.sName = sName;
                this.secT = secT;
                CashMargin = cMrgn;
                OrderId = ordId;
                this.ordRoute = ordRoute;
                this.oSrc = oSrc;
                this.afterF = afterF;
                ViewMessageHandler = vMsgF;
            }

            /// <summary>
            /// Only builds the async. Nothing is cancelled until the returned FSharpAsync is
            /// started; only the three debug log lines below run at call time.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Logs sCode, symbol and sName at debug level before either branch, so all three
                // identifiers are recorded whichever path is taken.
                string a = string.Concat("test002 sCode:", sCode);
                Log.logF.Invoke(Log.LogType.LTDEBUG, a);
                a = string.Concat("test002 symbol:", symbol);
                Log.logF.Invoke(Log.LogType.LTDEBUG, a);
                a = string.Concat("test002 sName:", sName);
                Log.logF.Invoke(Log.LogType.LTDEBUG, a);
                // With omitConfirm set, the panel is skipped. execIfPassOK gets a closure that
                // cancels directly once given a pass string, plus afterF. afterF is used only on
                // this path.
                if (omitConfirm)
                {
                    FSharpAsync<Unit> b = OrderUtil.execIfPassOK(new DirectCancelWithPass(Commodity7, symbol, secT, OrderId, ordRoute, oSrc, ViewMessageHandler), afterF);
                    FSharpFunc<Unit, FSharpAsync<Unit>> c = new UnitAsyncStart();
                    return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsync5(b, c));
                }
                // Panel path: it uses sCode, sName and CashMargin, whereas the direct path uses
                // symbol, ordRoute and oSrc. The resulting ViewMessage is forwarded to the handler
                // through CloseOverwrapNotifier.
                FSharpAsync<ViewMessage> d = OrderUtil.cancelPanelVMVMsg(Commodity7, sCode, sName, secT, CashMargin, OrderId);
                FSharpFunc<ViewMessage, FSharpAsync<Unit>> e = new CloseOverwrapNotifier(ViewMessageHandler);
                return AsyncPrimitives.MakeAsync<Unit>(new BindViewMessageToUnit(d, e));
            }
        }

        //***------------------------------------------
        //Utility function
        //---------------------------------------------***

        internal sealed class AddUnitStep : FSharpFunc<decimal, decimal>
        {
            public decimal TickSize;

            internal AddUnitStep(decimal u)
            {
                TickSize = u;
            }

            /// <summary>
            /// Divides p by TickSize, so a zero TickSize throws DivideByZeroException. If
            /// SplitIntegerFraction returns Choice2Of2, the first tuple item m gives (m + 1) *
            /// TickSize; any other result adds one TickSize to p. Example: TickSize 0.5 and p 10.2
            /// give r 20.4, and if m is 20 the result is 10.5. If instead the split returns
            /// Choice1Of2, say for p 10.0 with r 20, the result is 10.5 as well.
            /// </summary>
            public override decimal Invoke(decimal p)
            {
                var r = p / TickSize;
                if (ModelCommonUtil.SplitIntegerFraction(r) is FSharpChoice<decimal, Tuple<decimal, decimal>>.Choice2Of2 kxa1ef1)
                {
                    decimal m = kxa1ef1.Item.Item1;
                    return (m + 1M) * TickSize;
                }
                else
                {
                    return p + TickSize;
                }
            }
        }

        internal sealed class SubtractUnitStep : FSharpFunc<decimal, decimal>
        {
            public decimal TickSize;

            internal SubtractUnitStep(decimal u)
            {
                TickSize = u;
            }

            /// <summary>
            /// Mirror of AddUnitStep. When the split yields Choice2Of2 it returns m * TickSize;
            /// otherwise it subtracts one TickSize. With TickSize 0.5 and p 10.2, an m of 20 gives
            /// 10.0. If the split returns Choice1Of2 for p 10.0, the result is 9.5. A zero TickSize
            /// throws here as well.
            /// </summary>
            public override decimal Invoke(decimal p)
            {
                var r = p / TickSize;
                if (ModelCommonUtil.SplitIntegerFraction(r) is FSharpChoice<decimal, Tuple<decimal, decimal>>.Choice2Of2 kxa1ef1)
                {
                    decimal m = kxa1ef1.Item.Item1;
                    return m * TickSize;
                }
                else
                {
                    return p - TickSize;
                }
            }
        }

        internal sealed class ClampPrice : FSharpFunc<decimal, decimal>
        {
            public decimal minN;
            public decimal maxN;

            internal ClampPrice(decimal minN, decimal maxN)
            {
                this.minN = minN;
                this.maxN = maxN;
            }

            /// <summary>
            /// Applies the upper bound first, then the lower bound. With minN 100 and maxN 200, x
            /// 250 gives 200 and x 50 gives 100. If minN is greater than maxN, the result is always
            /// minN.
            /// </summary>
            public override decimal Invoke(decimal x)
            {
                return OrderUtil.knz(minN, OrderUtil.koa(maxN, x));
            }
        }

        //***------------------------------------------
        //   Price just for futures
        //---------------------------------------------***

        internal sealed class PriceByTickFunc : OptimizedClosures.FSharpFunc<int, decimal, decimal>
        {
            public TickSizeInfo[] tsInfos;

            internal PriceByTickFunc(TickSizeInfo[] tsInfos)
            {
                this.tsInfos = tsInfos;
            }

            /// <summary>
            /// Two-argument closure; OptimizedClosures lets callers pass t and p in one call. It
            /// forwards the stored tsInfos together with t, p and the constant true to
            /// ModelCommonUtil.priceByTick.
            /// </summary>
            public override decimal Invoke(int t, decimal p)
            {
                return ModelCommonUtil.priceByTick(true, tsInfos, t, p);
            }
        }

        internal sealed partial class ConstZero : FSharpFunc<decimal, decimal>
        {
            public decimal BaseValue;
        }
    }
}
