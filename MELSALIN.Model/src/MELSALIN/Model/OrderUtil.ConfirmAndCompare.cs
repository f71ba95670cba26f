using System;
using System.Collections;
using System.Net.Http;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using Newtonsoft.Json.Linq;
using JRVal = MELSALIN.Model.JsonRenderUtil.JRVal;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace MELSALIN.Model
{
    // Members of the OrderUtil module that its pieces call: the
    // later halves of the records' structural comparison and equality (fields in declaration
    // order), small bound/label helpers, the order and replace confirm flows and the
    // multi-order cancel request.
    public static partial class OrderUtil
    {
        /// <summary>Request key of the time trigger (hhmm); null when the order has none.</summary>
        public static FSharpList<Tuple<string, JRVal>> timeTrgToJson(FSharpOption<int> timeTrgOpt)
        {
            JRVal v = timeTrgOpt == null ? JRVal.JRNull : JRVal.NewJRInt(timeTrgOpt.Value);
            return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create("TimeTrigger", v), FSharpList<Tuple<string, JRVal>>.Empty);
        }

        /// <summary>
        /// Keys of the confirmation rows for an order, replace or cancel: the common rows, the
        /// child order's rows only for an if-done order, and the foreign-stock dates and rate only
        /// for US stock. Keys missing from a reply give no row.
        /// </summary>
        public static FSharpList<string> toNormalRowKeys(BaseDef.Commodity c, BaseDef.SecT secT, BaseDef.CashMrgn cMrgn, bool isCancel, bool ifDone)
        {
            var kaigai = new System.Collections.Generic.HashSet<string>(kaigaiRowKeys);
            var keys = new System.Collections.Generic.List<string>();
            foreach (var kv in confirmRowKeys)
            {
                string k = kv.Item1;
                if (kaigai.Contains(k))
                    continue;
                if (k.EndsWith("_2") && !ifDone)
                    continue;
                keys.Add(k);
            }
            if (secT == BaseDef.SecT.US_Kabushiki)
                keys.AddRange(kaigaiRowKeys);
            return ListModule.OfSeq(keys);
        }

        /// <summary>The price box's adjustment before the lower bound of 0: the value as entered.</summary>
        public static decimal kob(decimal x) => x;

        /// <summary>Lower bound: x, but at least vMin.</summary>
        public static decimal koc(decimal vMin, decimal x) => Math.Max(vMin, x);

        /// <summary>Upper bound: x, but at most vMax.</summary>
        public static decimal kod(decimal vMax, decimal x) => Math.Min(vMax, x);

        /// <summary>Label of the margin kind, as the settings' selector shows it.</summary>
        public static string seidoIppanS(BaseDef.SeidoIppan v) => v.IsSeido ? "制度" : "一般";

        /// <summary>Some (side, margin term) when the flag is set.</summary>
        internal static FSharpOption<Tuple<BaseDef.Side, BaseDef.MarginTerm>> optIfFlag(bool flag, BaseDef.Side side, BaseDef.MarginTerm mt)
        {
            return flag ? FSharpOption<Tuple<BaseDef.Side, BaseDef.MarginTerm>>.Some(Tuple.Create(side, mt)) : null;
        }

        /// <summary>
        /// The symbol has no margin term to trade: the pending request is dropped and the user is
        /// told, closing the panel on OK.
        /// </summary>
        internal static void setNoMrgnTT(FSharpOption<IDisposable> reqDOpt, FSharpFunc<ViewMessage, Unit> postVMsg, Unit unitVar)
        {
            if (reqDOpt != null)
                reqDOpt.Value.Dispose();
            postVMsg.Invoke(ViewMessage.NewVMAlert("この銘柄は信用取引できません。", "OK",
                FuncConvert.FromAction(() => postVMsg.Invoke(ViewMessage.VMClosePopup))));
        }

        /// <summary>A set account type passes; AccountType.None fails with the setting's name.</summary>
        internal static CommonUtil.CheckResult<BaseDef.AccountType> chkAccTSet(BaseDef.AccountType accT, string name)
        {
            if (accT == BaseDef.AccountType.None)
                return CommonUtil.CheckResult<BaseDef.AccountType>.NewChkErr(accT, FSharpList<string>.Cons(name, FSharpList<string>.Empty));
            return CommonUtil.CheckResult<BaseDef.AccountType>.NewChkSuc(accT);
        }

        /// <summary>Request body of a cancel of several orders: their ids, the password, the mode and the route.</summary>
        public static JRVal seleCancelToJson(SelectCancel c)
        {
            return JRVal.NewJRObj(ListModule.OfSeq(new[] {
                Tuple.Create("CheckMode", JRVal.NewJRInt((int)c.execMode)),
                Tuple.Create("OrderIds", JRVal.NewJRArr(ListModule.Map(FuncConvert.FromFunc<string, JRVal>(JRVal.NewJRStr), c.ordIdList))),
                Tuple.Create("TradePassword", JRVal.NewJRStr(c.passName)),
                Tuple.Create("OrderRoute", JRVal.NewJRInt((int)c.routeKind)) }));
        }

        /// <summary>Sends the cancel of the selected orders; the reply gives the counts (see seleCancelResParser).</summary>
        public static FSharpAsync<ExecResult<Tuple<int, int>, ORErrorValue>> doSeleCancel(SelectCancel c)
        {
            var json = JsonRenderUtil.renderJson(seleCancelToJson(c));
            Log.logF.Invoke(Log.LogType.LTINFO, $"doSeleCancel:{json}");
            return ExecuteRequestAsync<Tuple<int, int>>(HttpMethod.Post, "CancelOrders", json, seleCancelResParser);
        }

        /// <summary>
        /// The order confirm flow of confirmOrOrder: without confirmation the order goes straight
        /// through the password step (directOrder); otherwise confirmX shows the check-mode rows and
        /// sends the order when the user accepts.
        /// </summary>
        [Serializable]
        internal sealed class ConfirmOrderFlow<TOrgVM> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public bool omitConfirm;
            public Order order;
            public BaseDef.Commodity c;
            public string code;
            public string sCode;
            public string sName;
            public OrderSrc ordSrc;
            public FSharpFunc<Unit, Unit> afterOrdF;
            public TOrgVM orgVM;
            public FSharpFunc<ViewMessage, Unit> vMsgF;

            internal ConfirmOrderFlow(bool omitConfirm, Order order, BaseDef.Commodity c, string code, string sCode, string sName, OrderSrc ordSrc, FSharpFunc<Unit, Unit> afterOrdF, TOrgVM orgVM, FSharpFunc<ViewMessage, Unit> vMsgF)
            {
                this.omitConfirm = omitConfirm;
                this.order = order;
                this.c = c;
                this.code = code;
                this.sCode = sCode;
                this.sName = sName;
                this.ordSrc = ordSrc;
                this.afterOrdF = afterOrdF;
                this.orgVM = orgVM;
                this.vMsgF = vMsgF;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var o = order;
                var com = c;
                var src = ordSrc;
                var vMsg = vMsgF;
                if (omitConfirm)
                    return execIfPassOK(FuncConvert.FromFunc<string, FSharpAsync<bool>>(pass => directOrder(com, o, src, pass, vMsg)), afterOrdF);
                var chkInsiderSubOpt = needChkInsider(com)
                    ? FSharpOption<CommonUtil.Subject<bool>>.Some(new CommonUtil.Subject<bool>(o.chkInsider))
                    : null;
                FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>> doX =
                    FuncConvert.FromFunc<string, BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>((pass, m) =>
                        doOrder(com, new Order(m, pass, chkInsiderSubOpt == null ? o.chkInsider : chkInsiderSubOpt.Value.Value, o.symbol2, o.exchange, o.securityType, o.side2, o.cashMargin, o.marginTradeType, o.orderType, o.priceType, o.price2, o.quantity, o.closePositionOpt, o.triggerOpt, o.timeTriggerOpt, o.uTurnOpt, o.timeInForce, o.expireDay, o.closePositionIdsOpt, o.accountType, o.orderRoute), true));
                var rowKeysF = FuncConvert.FromFunc<bool, FSharpList<string>>(ifDone => toNormalRowKeys(com, o.securityType, o.cashMargin, false, ifDone));
                return confirmX<FSharpFunc<Unit, Unit>, TOrgVM>(com, o.securityType, code, sCode, sName,
                    new CommonUtil.Subject<FSharpOption<BaseDef.Side>>(FSharpOption<BaseDef.Side>.Some(o.side2)), chkInsiderSubOpt,
                    "注文確認", "注文", "注文", doX, rowKeysF, toAlertS("注文", com), OCType.NewOCTOrder(src), afterOrdF, orgVM, vMsg);
            }
        }

        /// <summary>
        /// The replace/cancel confirm flow of confirmOrRep: without confirmation the replace goes
        /// straight through the password step (directRep); otherwise confirmX shows the check-mode
        /// rows under actionS (訂正/取消) and sends the replace when the user accepts.
        /// </summary>
        [Serializable]
        internal sealed class ConfirmOrderAsync2<TOrgVM> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public bool omitConfirm;
            public string ordId;
            public Replace rep;
            public BaseDef.Commodity c;
            public string code;
            public string sCode;
            public string sName;
            public BaseDef.Side side;
            public BaseDef.CashMrgn cMrgn;
            public OrderSrc ordSrc;
            public OCType ocType;
            public FSharpFunc<Unit, Unit> afterF;
            public TOrgVM orgVM;
            public FSharpFunc<ViewMessage, Unit> vMsgF;
            public string actionS;

            internal ConfirmOrderAsync2(bool omitConfirm, string ordId, Replace rep, BaseDef.Commodity c, string code, string sCode, string sName, BaseDef.Side side, BaseDef.CashMrgn cMrgn, OrderSrc ordSrc, OCType ocType, FSharpFunc<Unit, Unit> afterF, TOrgVM orgVM, FSharpFunc<ViewMessage, Unit> vMsgF, string actionS)
            {
                this.omitConfirm = omitConfirm;
                this.ordId = ordId;
                this.rep = rep;
                this.c = c;
                this.code = code;
                this.sCode = sCode;
                this.sName = sName;
                this.side = side;
                this.cMrgn = cMrgn;
                this.ordSrc = ordSrc;
                this.ocType = ocType;
                this.afterF = afterF;
                this.orgVM = orgVM;
                this.vMsgF = vMsgF;
                this.actionS = actionS;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var r = rep;
                var com = c;
                var id = ordId;
                var cd = code;
                var src = ordSrc;
                var vMsg = vMsgF;
                if (omitConfirm)
                    return execIfPassOK(FuncConvert.FromFunc<string, FSharpAsync<bool>>(pass => directRep(id, r, pass, com, cd, src, vMsg)), afterF);
                FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>> doX =
                    FuncConvert.FromFunc<string, BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>((pass, m) =>
                        doRep(com, id, new Replace(r.ordId5, pass, r.secT3, m, r.ordTOpt, r.priceOpt, r.priceTOpt, r.qtyOpt, r.ordRoute4, r.triggerOpt)));
                var secT = r.secT3;
                var cm = cMrgn;
                var rowKeysF = FuncConvert.FromFunc<bool, FSharpList<string>>(ifDone => toNormalRowKeys(com, secT, cm, false, ifDone));
                return confirmX<FSharpFunc<Unit, Unit>, TOrgVM>(com, secT, code, sCode, sName,
                    new CommonUtil.Subject<FSharpOption<BaseDef.Side>>(FSharpOption<BaseDef.Side>.Some(side)), null,
                    actionS + "確認", actionS, actionS, doX, rowKeysF, toAlertS(actionS, com), ocType, afterF, orgVM, vMsg);
            }
        }

        /// <summary>execRep's function still waiting for the view-message callback.</summary>
        [Serializable]
        internal sealed class ConfirmOrRepClosure<TVMsg> : FSharpFunc<FSharpFunc<ViewMessage, Unit>, FSharpAsync<Unit>>
        {
            public BaseDef.Commodity c;
            public string code;
            public string sCode;
            public string name;
            public BaseDef.Side side;
            public BaseDef.CashMrgn cMrgn;
            public string ordId;
            public TVMsg vMsgF;
            public OCType ocType;
            public Replace rep;
            public bool omitConfirm;
            public OrderSrc ordSrc;
            public FSharpFunc<Unit, Unit> afterF;

            internal ConfirmOrRepClosure(BaseDef.Commodity c, string code, string sCode, string name, BaseDef.Side side, BaseDef.CashMrgn cMrgn, string ordId, TVMsg vMsgF, OCType ocType, Replace rep, bool omitConfirm, OrderSrc ordSrc, FSharpFunc<Unit, Unit> afterF)
            {
                this.c = c;
                this.code = code;
                this.sCode = sCode;
                this.name = name;
                this.side = side;
                this.cMrgn = cMrgn;
                this.ordId = ordId;
                this.vMsgF = vMsgF;
                this.ocType = ocType;
                this.rep = rep;
                this.omitConfirm = omitConfirm;
                this.ordSrc = ordSrc;
                this.afterF = afterF;
            }

            public override FSharpAsync<Unit> Invoke(FSharpFunc<ViewMessage, Unit> vMsg)
            {
                return confirmOrRep<TVMsg>(omitConfirm, ordId, rep, c, code, sCode, name, side, cMrgn, ordSrc, ocType, afterF, vMsgF, vMsg);
            }
        }


        // Steps of the module's parsers (kept in Trading.Orders.OrderParserCache) that stand in
        // none of the pieces.

        /// <summary>
        /// After the symbol info: reads the trading unit, the tick-size group, the price and
        /// quantity unit names and the control unit into an OrderSymbolInfo2.
        /// </summary>
        [Serializable]
        internal sealed class TradingUnitStep : FSharpFunc<CommonType.SymbolInfo, JsonParseUtil.JsonParser<OrderSymbolInfo2>>
        {
            public override JsonParseUtil.JsonParser<OrderSymbolInfo2> Invoke(CommonType.SymbolInfo si)
            {
                var p = JsonParseUtil.jparser;
                return p.Bind(JsonParseUtil.atAs<decimal>("TradingUnit", new JTokenToDecimal()), FuncConvert.FromFunc<decimal, JsonParseUtil.JsonParser<OrderSymbolInfo2>>(tradingUnit =>
                    p.Bind(JsonParseUtil.atAs<string>("TickSizeGroup", new JTokenInvariantText()), FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<OrderSymbolInfo2>>(tsGrp =>
                    p.Bind(JsonParseUtil.atAs<string>("OrderPriceUnit", new JTokenInvariantText()), FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<OrderSymbolInfo2>>(priceUnit =>
                    p.Bind(JsonParseUtil.atAs<string>("QtyUnitName", new JTokenInvariantText()), FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<OrderSymbolInfo2>>(qtyUnit =>
                    p.Bind(JsonParseUtil.atAs<decimal>("ControlUnit", new JTokenToDecimal()), FuncConvert.FromFunc<decimal, JsonParseUtil.JsonParser<OrderSymbolInfo2>>(controlUnit =>
                    p.Return(new OrderSymbolInfo2(si, tradingUnit, tsGrp, priceUnit, qtyUnit, controlUnit))))))))))));
            }
        }

        /// <summary>A token as invariant text (the expiry's caption).</summary>
        [Serializable]
        internal sealed class TokenToStringConverter : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value) => new JTokenInvariantText().Invoke(value);
        }

        /// <summary>After the caption: the expiry day and whether it is the default choice.</summary>
        [Serializable]
        internal sealed class ExpireDayStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, int, bool>>>
        {
            public override JsonParseUtil.JsonParser<Tuple<string, int, bool>> Invoke(string caption)
            {
                var p = JsonParseUtil.jparser;
                return p.Bind(JsonParseUtil.atAs<int>("ExpireDay", FuncConvert.FromFunc<JToken, int>(t => (int)t)), FuncConvert.FromFunc<int, JsonParseUtil.JsonParser<Tuple<string, int, bool>>>(day =>
                    p.Bind(JsonParseUtil.atAs<bool>("IsDefault", FuncConvert.FromFunc<JToken, bool>(t => (bool)t)), FuncConvert.FromFunc<bool, JsonParseUtil.JsonParser<Tuple<string, int, bool>>>(isDefault =>
                    p.Return(Tuple.Create(caption, day, isDefault))))));
            }
        }

        /// <summary>After the symbol info: the exchange code and name the order goes to.</summary>
        [Serializable]
        internal sealed class ExParseStep : FSharpFunc<OrderSymbolInfo2, JsonParseUtil.JsonParser<OrderSymbolInfo2>>
        {
            public override JsonParseUtil.JsonParser<OrderSymbolInfo2> Invoke(OrderSymbolInfo2 info)
            {
                var p = JsonParseUtil.jparser;
                return p.Bind(JsonParseUtil.atAs<int>("Exchange", FuncConvert.FromFunc<JToken, int>(t => (int)t)), FuncConvert.FromFunc<int, JsonParseUtil.JsonParser<OrderSymbolInfo2>>(ex =>
                    p.Bind(JsonParseUtil.atAs<string>("ExchangeName", new JTokenInvariantText()), FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<OrderSymbolInfo2>>(exName =>
                    p.Return(replaceEx(info, (BaseDef.ExchangeCode)ex, exName))))));
            }
        }

        /// <summary>
        /// After the Symbol row of OrderConditionWithTrigger: the Exchange, CashMargin and
        /// MarginTradeType rows, then on through SideParser (the rows in ColumnLabels' order).
        /// </summary>
        [Serializable]
        internal sealed class ExchangeBinder : FSharpFunc<FSharpOption<Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>>>
        {
            public override JsonParseUtil.JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>> Invoke(FSharpOption<Tuple<string, FSharpOption<string>>> symbolEntry)
            {
                var p = JsonParseUtil.jparser;
                return p.Bind(asKVPOpt<string>(new JTokenFormattedValue(), "Exchange"), FuncConvert.FromFunc<FSharpOption<Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>>>(exEntry =>
                    p.Bind(asKVPOpt<string>(new JTokenFormattedValue(), "CashMargin"), FuncConvert.FromFunc<FSharpOption<Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>>>(cmEntry =>
                    p.Bind(asKVPOpt<string>(new JTokenFormattedValue(), "MarginTradeType"), new SideParser(symbolEntry, exEntry, cmEntry))))));
            }
        }

        /// <summary>The result code as text.</summary>
        [Serializable]
        internal sealed class JTokenToString2 : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value) => new JTokenInvariantText().Invoke(value);
        }

        /// <summary>
        /// The margin term this set gives for a side: the one its flags allow for the chosen kind
        /// (制度/一般), or None.
        /// </summary>
        public partial class MrgnTTSet
        {
            internal BaseDef.MarginTerm mrgnTTBySide(BaseDef.Side side)
            {
                var found = MapModule.TryFind(Tuple.Create(side, _seidoIppanSub.Value), _prileNorMap);
                return found == null ? BaseDef.MarginTerm.None : found.Value;
            }

            /// <summary>
            /// Takes the (side, margin term) pairs the symbol allows: the kinds present become
            /// selectable, sellBuy says which sides are enabled, and the default kind is picked again.
            /// </summary>
            internal void SetMrgnFlag(FSharpList<Tuple<BaseDef.Side, BaseDef.MarginTerm>> sbMTTs, Tuple<bool, bool> sellBuy)
            {
                _prileNorMap = sbMTTsToMap<BaseDef.Side>(sbMTTs);
                bool seido = false, ippan = false;
                foreach (var sm in sbMTTs)
                {
                    if (prileNorToSeidoIppan(sm.Item2).IsSeido) seido = true; else ippan = true;
                }
                _sellBuy = sellBuy;
                _sellBuyEnableSub.Value = sellBuy;
                _seidoIppanEnableSub.Value = Tuple.Create(seido, ippan);
                setDefault();
            }
        }

        private static int Cmp<T>(IComparer comp, T a, T b)
        {
            return HashCompare.GenericComparisonWithComparerIntrinsic<T>(comp, a, b);
        }

        private static int Chain(params Func<int>[] steps)
        {
            foreach (var step in steps)
            {
                int n = step();
                if (n != 0)
                    return n;
            }
            return 0;
        }

        /// <summary>Order: cashMargin through orderRoute, after a side result that tied or was positive.</summary>
        internal static int CompareOrderWithComparerRest(IComparer comp, Order _this, Order obj, int sideResult, Unit unitVar)
        {
            if (sideResult > 0)
                return sideResult;
            return Chain(
                () => Cmp(comp, _this.cashMargin, obj.cashMargin),
                () => Cmp(comp, _this.marginTradeType, obj.marginTradeType),
                () => Cmp(comp, _this.orderType, obj.orderType),
                () => Cmp(comp, _this.priceType, obj.priceType),
                () => Cmp(comp, _this.price2, obj.price2),
                () => Cmp(comp, _this.quantity, obj.quantity),
                () => Cmp(comp, _this.closePositionOpt, obj.closePositionOpt),
                () => Cmp(comp, _this.triggerOpt, obj.triggerOpt),
                () => Cmp(comp, _this.timeTriggerOpt, obj.timeTriggerOpt),
                () => Cmp(comp, _this.uTurnOpt, obj.uTurnOpt),
                () => Cmp(comp, _this.timeInForce, obj.timeInForce),
                () => Cmp(comp, _this.expireDay, obj.expireDay),
                () => Cmp(comp, _this.closePositionIdsOpt, obj.closePositionIdsOpt),
                () => Cmp(comp, _this.accountType, obj.accountType),
                () => Cmp(comp, _this.orderRoute, obj.orderRoute));
        }

        /// <summary>Order: quantity through orderRoute.</summary>
        internal static bool OrderEqualsRest(Order _this, Order obj, Unit unitVar)
        {
            return _this.quantity == obj.quantity
                && HashCompare.GenericEqualityERIntrinsic(_this.closePositionOpt, obj.closePositionOpt)
                && HashCompare.GenericEqualityERIntrinsic(_this.triggerOpt, obj.triggerOpt)
                && HashCompare.GenericEqualityERIntrinsic(_this.timeTriggerOpt, obj.timeTriggerOpt)
                && HashCompare.GenericEqualityERIntrinsic(_this.uTurnOpt, obj.uTurnOpt)
                && _this.timeInForce == obj.timeInForce
                && _this.expireDay == obj.expireDay
                && HashCompare.GenericEqualityERIntrinsic(_this.closePositionIdsOpt, obj.closePositionIdsOpt)
                && _this.accountType == obj.accountType
                && _this.orderRoute == obj.orderRoute;
        }

        /// <summary>Replace: priceOpt through triggerOpt.</summary>
        internal static int CompareReplaceRest(Replace _this, Replace obj, Unit unitVar)
        {
            return CompareReplaceWithComparerRest(LanguagePrimitives.GenericComparer, _this, obj, null);
        }

        internal static int CompareReplaceWithComparerRest(IComparer comp, Replace _this, Replace obj, Unit unitVar)
        {
            return Chain(
                () => Cmp(comp, _this.priceOpt, obj.priceOpt),
                () => Cmp(comp, _this.priceTOpt, obj.priceTOpt),
                () => Cmp(comp, _this.qtyOpt, obj.qtyOpt),
                () => Cmp(comp, _this.ordRoute4, obj.ordRoute4),
                () => Cmp(comp, _this.triggerOpt, obj.triggerOpt));
        }

        /// <summary>BatchReplace: ordIds through triggerOpt (pass2 and execM are compared by the caller).</summary>
        internal static int CompareBatchReplace(BatchReplace _this, BatchReplace obj, Unit unitVar)
        {
            return CompareBatchReplaceWithComparer(LanguagePrimitives.GenericComparer, _this, obj, null);
        }

        internal static int CompareBatchReplaceWithComparer(IComparer comp, BatchReplace _this, BatchReplace obj, Unit unitVar)
        {
            return Chain(
                () => Cmp(comp, _this.ordIds, obj.ordIds),
                () => Cmp(comp, _this.commodity, obj.commodity),
                () => Cmp(comp, _this.ordTOpt, obj.ordTOpt),
                () => Cmp(comp, _this.tIForceOpt, obj.tIForceOpt),
                () => Cmp(comp, _this.priceOpt, obj.priceOpt),
                () => Cmp(comp, _this.priceTOpt, obj.priceTOpt),
                () => Cmp(comp, _this.qtyOpt, obj.qtyOpt),
                () => Cmp(comp, _this.ordRoute2, obj.ordRoute2),
                () => Cmp(comp, _this.triggerOpt, obj.triggerOpt));
        }

        /// <summary>BatchReplace: ordIds through triggerOpt under the given comparer.</summary>
        internal static bool BatchReplaceEqualsWithComparer(BatchReplace _this, BatchReplace obj, IEqualityComparer comp, Unit unitVar)
        {
            return HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.ordIds, obj.ordIds)
                && _this.commodity == obj.commodity
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.ordTOpt, obj.ordTOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.tIForceOpt, obj.tIForceOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.priceOpt, obj.priceOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.priceTOpt, obj.priceTOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.qtyOpt, obj.qtyOpt)
                && _this.ordRoute2 == obj.ordRoute2
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.triggerOpt, obj.triggerOpt);
        }

        /// <summary>BatchReplace: execM, then ordIds through triggerOpt (pass2 is checked by the caller).</summary>
        internal static bool BatchReplaceEquals(BatchReplace _this, BatchReplace obj, Unit unitVar)
        {
            return _this.execM == obj.execM
                && BatchReplaceEqualsWithComparer(_this, obj, LanguagePrimitives.GenericEqualityERComparer, null);
        }
    }
}
