using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    // Closures of the full board's cancel flow (OrderBoardAsync.CancelConfirmFlow) that stand in
    // none of the pieces.
    internal static partial class OrderBoardAsync
    {
        /// <summary>The curried message format ("%s %M%sを取消します") applied one argument at a time.</summary>
        [Serializable]
        internal sealed class StringToDecimalFunction : FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>
        {
            public FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> format;

            internal StringToDecimalFunction(FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>> format)
            {
                this.format = format;
            }

            public override FSharpFunc<decimal, FSharpFunc<string, string>> Invoke(string s) => format.Invoke(s);
        }

        /// <summary>Runs the confirm step, then hands its answer to the binder.</summary>
        [Serializable]
        internal sealed class AsyncBoolBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<bool> computation;
            public FSharpFunc<bool, FSharpAsync<Unit>> binder;

            internal AsyncBoolBindStep(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, binder);
        }

        /// <summary>
        /// After the account check of a board order: the row's price (limit, or market for any
        /// other row), the quantity in the board's box, the board's cash/margin kind and margin
        /// term, and the position check of orderBase, sent as a Zaraba order on the order-book
        /// route through confirmOrOrder under the busy overlay.
        /// </summary>
        [Serializable]
        internal sealed class AccountOrderCheck : FSharpFunc<BaseDef.AccountType, FSharpAsync<Unit>>
        {
            public OrderFullBoardVM @this;
            public BaseDef.Side side;
            public RowPrice price;

            internal AccountOrderCheck(OrderFullBoardVM @this, BaseDef.Side side, RowPrice price)
            {
                this.@this = @this;
                this.side = side;
                this.price = price;
            }

            public override FSharpAsync<Unit> Invoke(BaseDef.AccountType accT)
            {
                var vm = @this;
                var s = side;
                var osii = CommonUtil.someValue<OrderUtil.OrderSymbolInfo2>(vm._osInfoOpt);
                var si = osii.symbolInfo;
                bool isSasi = price.Tag == RowPrice.Tags.RPSasi;
                decimal p = isSasi ? ((RowPrice.RPSasi)price).item : 0m;
                var posSumSet = vm._posSumSet;
                var chk = CommonUtil.check.Bind(OrderUtil.priceChk(vm._oNumBox.NumOpt, "数量"), FuncConvert.FromFunc<decimal, CommonUtil.Check<OrderUtil.Order>>(qty =>
                    CommonUtil.check.Bind(OrderUtil.orderBase(vm.Commodity, vm._cMrgnSub.Value, si.Symbol, si.Exchange, qty, s, vm._secT, vm._expDay, accT,
                            OrderUtil.uToClosePos(vm.Commodity, vm._setMgr.UserSetting), FuncConvert.FromFunc<BaseDef.Side, FSharpOption<MELSALIN.Model.CommonType.PosSum>>(sd => posSumSet.psOptBySide(sd)),
                            OrderUtil.mrgnTTBySide(vm._mrgnTTSetV, s), null, BaseDef.OrdRoute.OrdBook),
                        FuncConvert.FromFunc<OrderUtil.Order, CommonUtil.Check<OrderUtil.Order>>(o => CommonUtil.check.Return(new OrderUtil.Order(o.execM, o.ordId4, o.chkInsider, o.symbol2, o.exchange, o.securityType, o.side2, o.cashMargin, o.marginTradeType,
                            BaseDef.OrderType.Zaraba, isSasi ? BaseDef.PriceT.Sasine : BaseDef.PriceT.Nariyuki, p, o.quantity, o.closePositionOpt, o.triggerOpt, o.timeTriggerOpt, o.uTurnOpt, o.timeInForce, o.expireDay, o.closePositionIdsOpt, o.accountType, o.orderRoute))))));
                var orderF = FuncConvert.FromFunc<OrderUtil.Order, FSharpAsync<Unit>>(order =>
                    OrderUtil.doWithOverWrap(vm._overWrapSub, OrderUtil.confirmOrOrder<OrderFullBoardVM>(vm._omitConfirmSub.Value, order, vm.Commodity, si.Symbol, si.SymbolCode, si.Name,
                        OrderUtil.OrderSrc.NewOSBoard(s), new AfterFHandler { @this = vm }, vm, vm.postVMsg)));
                return OrderUtil.ifChkOK(orderF, chk);
            }
        }

        /// <summary>
        /// After the board's cancel question: nothing when declined; otherwise the row's one order
        /// goes through confirmOrCancel, several orders through confirmOrSeleCancel, both on the
        /// order-book route and under the board's busy overlay.
        /// </summary>
        [Serializable]
        internal sealed class SideCancelSelector : FSharpFunc<bool, FSharpAsync<Unit>>
        {
            public OrderFullBoardVM @this;
            public BaseDef.Side side;
            public GroupedOrds Orders;

            internal SideCancelSelector(OrderFullBoardVM @this, BaseDef.Side side, GroupedOrds Orders)
            {
                this.@this = @this;
                this.side = side;
                this.Orders = Orders;
            }

            public override FSharpAsync<Unit> Invoke(bool ok)
            {
                if (!ok)
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                var vm = @this;
                var osii = CommonUtil.someValue<OrderUtil.OrderSymbolInfo2>(vm._osInfoOpt);
                var si = osii.symbolInfo;
                FSharpList<MELSALIN.Model.CommonType.Ordering> ords = Orders.ordsValue;
                FSharpFunc<Unit, Unit> afterF = new AfterFHandler { @this = vm };
                FSharpAsync<Unit> cancel;
                if (ords.Length == 1)
                {
                    var o = ords.Head;
                    cancel = OrderUtil.confirmOrCancel(vm._omitConfirmSub.Value, vm.Commodity, si.Symbol, si.SymbolCode, si.Name, vm._secT, o.cashMargin, o.orderId, BaseDef.OrdRoute.OrdBook, OrderUtil.OrderSrc.NewOSBoard(side), afterF, vm.postVMsg);
                }
                else
                {
                    var ids = ListModule.Map(FuncConvert.FromFunc<MELSALIN.Model.CommonType.Ordering, string>(o => o.orderId), ords);
                    var seleC = new OrderUtil.SelectCancel(ids, "", BaseDef.ExecM.Check, BaseDef.OrdRoute.OrdBook);
                    cancel = OrderUtil.confirmOrSeleCancel<OrderFullBoardVM>(vm._omitConfirmSub.Value, seleC, Tuple.Create(vm.Commodity, si.Symbol, si.SymbolCode, si.Name), vm._secT, side, afterF, vm, vm.postVMsg);
                }
                return OrderUtil.doWithOverWrap(vm._overWrapSub, cancel);
            }
        }

        /// <summary>A tap on a row holding own orders: the board, the tapped side and row, and the row's order count.</summary>
        internal sealed partial class BoardOrderState
        {
            public OrderFullBoardVM @this;
            public BaseDef.Side Side;
            public BoardRowVM row;
            public decimal oNum;

            internal BoardOrderState(OrderFullBoardVM @this, BaseDef.Side side, BoardRowVM row, decimal oNum)
            {
                this.@this = @this;
                this.Side = side;
                this.row = row;
                this.oNum = oNum;
            }
        }

        /// <summary>Whether a group of orders stands at the price the matcher looks for.</summary>
        [Serializable]
        internal sealed class GroupedOrdsPredicate : FSharpFunc<GroupedOrds, bool>
        {
            public FSharpFunc<RowPrice, bool> matcher;

            internal GroupedOrdsPredicate(FSharpFunc<RowPrice, bool> matcher)
            {
                this.matcher = matcher;
            }

            public override bool Invoke(GroupedOrds g) => matcher.Invoke(g.priceValue);
        }

        /// <summary>Whether a price equals the tapped row's price.</summary>
        [Serializable]
        internal sealed class RowPriceMatcher : FSharpFunc<RowPrice, bool>
        {
            public RowPrice price;

            internal RowPriceMatcher(RowPrice price)
            {
                this.price = price;
            }

            public override bool Invoke(RowPrice p) => price.Equals(p);
        }

        /// <summary>A failure of the board's tap handling: logged, then the retry-or-other alert.</summary>
        internal static FSharpAsync<Unit> ShowErrorAlert(Exception edi)
        {
            Log.logF.Invoke(Log.LogType.LTERR, edi.ToString());
            return MELSALIN.Model.Core.VmUtil.showErrRetryOrOther;
        }
    }
}
