/*
 * Builds, sends and follows up order, cancel and replace requests, and builds the titles of order
 * panels. doOrder, doCancel and doRep each render a JSON body, log it at info level and pass it to
 * ExecuteRequestAsync with a path built for the commodity and a result parser. ExecuteRequestAsync
 * resolves the REST requester and wraps the request in a deferred async, so nothing is sent until
 * the caller starts it. After a request, afterOrdAction offers the view follow-up choices, and
 * handleOrdErr defers an error alert. oPanelTitle and rPanelTitle map commodity, side and margin
 * mode to a title, and fall back to "-" for pairs they do not handle.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Microsoft.FSharp.Collections;
using System.Net.Http;
using Newtonsoft.Json;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Asks the view, through vMsgF, to switch the "tabPage" container to "AccountViewTab" and
        /// then to navigate to the position list for the symbol that comSymbolCmdS builds from com
        /// and code. The result type a is whatever vMsgF returns.
        /// </summary>
        public static a switchPageTheNnavToPosList<a>(Commodity com, string code, FSharpFunc<ViewMessage, a> vMsgF)
        {
            return vMsgF.Invoke(ViewMessage.NewVMSwitchPageThenNavigateTo("tabPage", false, new string[2]
            {
        "AccountViewTab",
        string.Concat("PositionListView:", comSymbolCmdS(com, code))
            }));
        }

        /// <summary>
        /// The requester is resolved when this method is called, not when the async runs, so every
        /// run of the returned async uses that same instance. UnboxGeneric throws if the registered
        /// object is not an IRestRequester. Delay makes the async cold: RequestAsync does its work
        /// only when the async is started.
        /// </summary>
        public static FSharpAsync<ExecResult<a, ORErrorValue>> ExecuteRequestAsync<a>(HttpMethod m, string req, string bodyJ, JsonParseUtil.JsonParser<ExecResult<a, ORErrorValue>> parser)
        {
            Services.IRestRequester rReq = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Services.IRestRequester>(MELSALIN.Services.resolveByType(typeof(Services.IRestRequester)));
            return DefaultAsyncBuilder.Delay<ExecResult<a, ORErrorValue>>(new RequestAsync<a>(m, req, bodyJ, parser, rReq));
        }

        /// <summary>
        /// The insider flag handed to oResParser is true only when allowInsiderOnChk is set and the
        /// order is in check mode. For example, allowInsiderOnChk true with ExecM.Normal gives
        /// false. The messages under "ResultMessage" are parsed with resMsgParser, which is told
        /// whether this is a check.
        /// </summary>
        public static FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> doOrder(Commodity com, Order order, bool allowInsiderOnChk)
        {
            // The same rendered string is logged and sent as the body, so the log entry shows
            // exactly what was posted.
            var json = JsonRenderUtil.renderJson(orderToJson(order));
            var str = $"doOrder:{json}";
            Log.logF.Invoke(Log.LogType.LTINFO, str);

            // modReqByCom turns the commodity and the action name "SendOrder" into the request
            // path.
            return ExecuteRequestAsync<ORSuccessValue>(HttpMethod.Post, ModelCommonUtil.modReqByCom.Invoke(com, "SendOrder"), json, oResParser(allowInsiderOnChk && order.execM == ExecM.Check, JsonParseUtil.parseAt<OResMsgsVal>("ResultMessage", resMsgParser(order.execM == ExecM.Check))));
        }

        /// <summary>
        /// Request body of a cancel: the order to cancel, the password, the mode and the route.
        /// </summary>
        public static JsonRenderUtil.JRVal cancelToJson(string ordId, Cancel c)
        {
            // Enum fields go out as their integer values, so the JSON depends on the enum
            // numbering: renumbering CheckMode, SecurityType or OrderRoute members changes what
            // the server receives.
            return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfSeq(new[] {
                Tuple.Create("CheckMode", JsonRenderUtil.JRVal.NewJRInt((int)c.execM)),
                Tuple.Create("OrderId", JsonRenderUtil.JRVal.NewJRStr(ordId)),
                Tuple.Create("TradePassword", JsonRenderUtil.JRVal.NewJRStr(c.pass3)),
                Tuple.Create("SecurityType", JsonRenderUtil.JRVal.NewJRInt((int)c.secT2)),
                Tuple.Create("OrderRoute", JsonRenderUtil.JRVal.NewJRInt((int)c.ordRoute3)) }));
        }

        /// <summary>
        /// Sends the cancel of ordId the way doOrder sends an order; the reply is parsed with the
        /// same result parser.
        /// </summary>
        public static FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> doCancel(Commodity com, string ordId, Cancel cancel)
        {
            var json = JsonRenderUtil.renderJson(cancelToJson(ordId, cancel));
            Log.logF.Invoke(Log.LogType.LTINFO, $"doCancel:{json}");
            // Unlike doOrder, the insider flag is always false here, whatever the mode; only the
            // message parser learns whether this is a check.
            return ExecuteRequestAsync<ORSuccessValue>(HttpMethod.Post, ModelCommonUtil.modReqByCom.Invoke(com, "CancelOrder"), json, oResParser(false, JsonParseUtil.parseAt<OResMsgsVal>("ResultMessage", resMsgParser(cancel.execM == ExecM.Check))));
        }

        /// <summary>
        /// Request body of a replace: the order to change and only the fields being changed
        /// (the others go as null), plus the trigger fields when a trigger is set.
        /// </summary>
        public static JsonRenderUtil.JRVal repToJson(string ordId, Replace r)
        {
            // Each optional field becomes JSON null when it is None and a value when it is Some.
            // For example, qtyOpt None gives "Qty": null, and priceTOpt Some t gives "PriceType"
            // as t's integer value.
            FSharpList<Tuple<string, JsonRenderUtil.JRVal>> fields = ListModule.OfSeq(new[] {
                Tuple.Create("CheckMode", JsonRenderUtil.JRVal.NewJRInt((int)r.execM)),
                Tuple.Create("OrderId", JsonRenderUtil.JRVal.NewJRStr(ordId)),
                Tuple.Create("TradePassword", JsonRenderUtil.JRVal.NewJRStr(r.pass4)),
                Tuple.Create("SecurityType", JsonRenderUtil.JRVal.NewJRInt((int)r.secT3)),
                Tuple.Create("OrdType", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(FSharpFunc<OrderType, JsonRenderUtil.JRVal>.FromConverter(t => JsonRenderUtil.JRVal.NewJRInt((int)t)), r.ordTOpt))),
                Tuple.Create("PriceType", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(FSharpFunc<PriceT, JsonRenderUtil.JRVal>.FromConverter(t => JsonRenderUtil.JRVal.NewJRInt((int)t)), r.priceTOpt))),
                Tuple.Create("Price", JsonRenderUtil.asDecOptNull(r.priceOpt)),
                Tuple.Create("Qty", JsonRenderUtil.asDecOptNull(r.qtyOpt)),
                Tuple.Create("OrderRoute", JsonRenderUtil.JRVal.NewJRInt((int)r.ordRoute4)) });
            // The trigger fields that trgToJson builds from r.triggerOpt are appended after the
            // fixed fields, so they come last in the object.
            return JsonRenderUtil.JRVal.NewJRObj(ListModule.Append(fields, trgToJson(r.triggerOpt)));
        }

        /// <summary>
        /// Sends the replace of ordId the way doOrder sends an order; the reply is parsed with the
        /// same result parser.
        /// </summary>
        public static FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> doRep(Commodity com, string ordId, Replace r)
        {
            var json = JsonRenderUtil.renderJson(repToJson(ordId, r));
            Log.logF.Invoke(Log.LogType.LTINFO, $"doRep:{json}");
            // Like doCancel, this passes false for the insider flag and uses the "ReplaceOrder"
            // path.
            return ExecuteRequestAsync<ORSuccessValue>(HttpMethod.Post, ModelCommonUtil.modReqByCom.Invoke(com, "ReplaceOrder"), json, oResParser(false, JsonParseUtil.parseAt<OResMsgsVal>("ResultMessage", resMsgParser(r.execM == ExecM.Check))));
        }

        /// <summary>
        /// Builds the dialog that follows an accepted request. Each choice is a tuple of label,
        /// action and flag, and only the close choice has the flag set to true. The choices offered
        /// depend on where the order came from and on isDirect.
        /// </summary>
        public static FSharpAsync<Unit> afterOrdAction(Commodity com, string code, string s, OrderSrc oSrc, bool isDirect, FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // The label is Environment.VN_OrderList followed by "へ"; choosing it runs
            // NavigateToOrderListClosure with com and code.
            string str1 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%sへ")).Invoke(Environment.VN_OrderList);
            FSharpFunc<Unit, Unit> fSharpFunc1 = new NavigateToOrderListClosure(com, code, vMsgF);
            Tuple<string, FSharpFunc<Unit, Unit>, bool> toOrderList = new Tuple<string, FSharpFunc<Unit, Unit>, bool>(str1, fSharpFunc1, false);
            Tuple<string, FSharpFunc<Unit, Unit>, bool> goOn = new Tuple<string, FSharpFunc<Unit, Unit>, bool>("続ける", new ContinueAction(vMsgF), false);
            FSharpFunc<Unit, Unit> fSharpFunc2 = new CloseAction(vMsgF);
            Tuple<string, FSharpFunc<Unit, Unit>, bool> tuple = new Tuple<string, FSharpFunc<Unit, Unit>, bool>("閉じる", fSharpFunc2, true);
            // s is placed before "を受け付けました"; the same message is used for the dialog and for the
            // direct path.
            string str2 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%sを受け付けました")).Invoke(s);
            // The two-way and board cases differ only in which source's side is passed on. With
            // isDirect they skip the dialog and defer a DirectSideAction; otherwise they offer
            // order list, continue and close. Every other source gets only order list and close,
            // whatever isDirect is.
            switch (oSrc)
            {
                case OrderSrc.TwoWaySource os2Way:
                    return isDirect ? DefaultAsyncBuilder.Delay<Unit>(new DirectSideAction(str2, os2Way._side)) : ViewInteraction.showSelectAction(str2, new[] { toOrderList, goOn, tuple });
                case OrderSrc.OSBoard osBoard:
                    return isDirect ? DefaultAsyncBuilder.Delay<Unit>(new DirectSideAction(str2, osBoard._side)) : ViewInteraction.showSelectAction(str2, new[] { toOrderList, goOn, tuple });
                default:
                    return ViewInteraction.showSelectAction(str2, new[] { toOrderList, tuple });
            }
        }

        /// <summary>
        /// Returns a deferred async, so the ErrorAlertHandler for v does its work only when the
        /// caller starts it.
        /// </summary>
        public static FSharpAsync<Unit> handleOrdErr(ORErrorValue v)
        {
            return DefaultAsyncBuilder.Delay<Unit>(new ErrorAlertHandler(v));
        }
        /// <summary>
        /// Copies the order with execM forced to ExecM.Normal and the password replaced by pass;
        /// every other field is carried over unchanged. A check-mode order can therefore be sent
        /// for real. The bool result comes from DirectOrderAsync when the async runs.
        /// </summary>
        public static FSharpAsync<bool> directOrder(Commodity com, Order order, OrderSrc oSrc, string pass, FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            Order order1 = new Order(ExecM.Normal, pass, order.chkInsider, order.symbol2, order.exchange, order.securityType, order.side2, order.cashMargin, order.marginTradeType, order.orderType, order.priceType, order.price2, order.quantity, order.closePositionOpt, order.triggerOpt, order.timeTriggerOpt, order.uTurnOpt, order.timeInForce, order.expireDay, order.closePositionIdsOpt, order.accountType, order.orderRoute);
            return DefaultAsyncBuilder.Delay<bool>(new DirectOrderAsync(com, oSrc, vMsgF, order1));
        }

        /// <summary>
        /// Some only for Tfx and CFD; null otherwise.
        /// </summary>
        public static FSharpOption<Unit> CheckCommodityGroupOne(Commodity com)
        {
            switch (com)
            {
                case Commodity.Tfx:
                case Commodity.CFD:
                    return FSharpOption<Unit>.Some(null);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Some only for Sakimono and Option; null otherwise.
        /// </summary>
        public static FSharpOption<Unit> CheckCommodityGroupTwo(Commodity com)
        {
            switch (com)
            {
                case Commodity.Sakimono:
                case Commodity.Option:
                    return FSharpOption<Unit>.Some(null);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns Some for Tfx, CFD, Sakimono and Option, and null (F# None) for every other
        /// commodity. Callers test it only against null.
        /// </summary>
        public static FSharpOption<Unit> CheckAnyCommodityGroup(Commodity com)
        {
            FSharpOption<Unit> fsharpOption = CheckCommodityGroupTwo(com);
            if (fsharpOption != null)
                return FSharpOption<Unit>.Some(null);
            // Some(null) is F# Some (), so only whether the result is null carries meaning.
            return CheckCommodityGroupOne(com) == null ? null : FSharpOption<Unit>.Some(null);
        }

        /// <summary>
        /// Titles follow the pattern prefix + side + suffix. Any side other than Buy is shown as
        /// "売", and isConf chooses N_OrdPanelOrdConf over N_OrdPanelOrd. For example, Sakimono,
        /// Sell, Hensai with isConf true gives "先物返済売" followed by N_OrdPanelOrdConf.
        /// </summary>
        public static string oPanelTitle(Commodity com, Side side, CashMrgn cMrgn, bool isConf)
        {
            string str1 = side == Side.Buy ? "買" : "売";
            string str2 = isConf ? Environment.N_OrdPanelOrdConf : Environment.N_OrdPanelOrd;
            switch (com)
            {
                case Commodity.Genbutsu:
                    // A Genbutsu commodity with Sinki or Hensai breaks out here, fails both group
                    // checks below and ends as "-".
                    if (cMrgn == CashMrgn.Genbutsu)
                        return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("現物%s%s")).Invoke(str1).Invoke(str2);
                    break;
                case Commodity.Sinyou:
                    switch (cMrgn)
                    {
                        case CashMrgn.Sinki:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("新規%s%s")).Invoke(str1).Invoke(str2);
                        case CashMrgn.Hensai:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("返済%s%s")).Invoke(str1).Invoke(str2);
                    }
                    break;
                case Commodity.Sakimono:
                    switch (cMrgn)
                    {
                        case CashMrgn.Sinki:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("先物新規%s%s")).Invoke(str1).Invoke(str2);
                        case CashMrgn.Hensai:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("先物返済%s%s")).Invoke(str1).Invoke(str2);
                    }
                    break;
                case Commodity.Option:
                    switch (cMrgn)
                    {
                        case CashMrgn.Sinki:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("OP新規%s%s")).Invoke(str1).Invoke(str2);
                        case CashMrgn.Hensai:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("OP返済%s%s")).Invoke(str1).Invoke(str2);
                    }
                    break;
            }
            // Reached by combinations the switch did not return for. Group-one commodities get the
            // plain prefix with no product marker. Example: CFD, Buy, Sinki, isConf false
            // gives "新規買" followed by N_OrdPanelOrd. Future and option cover both margin modes in
            // the switch, so they reach this point only with Genbutsu, which fails both checks.
            if (cMrgn == CashMrgn.Sinki && CheckAnyCommodityGroup(com) != null)
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("新規%s%s")).Invoke(str1).Invoke(str2);
            if (cMrgn == CashMrgn.Hensai && CheckAnyCommodityGroup(com) != null)
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("返済%s%s")).Invoke(str1).Invoke(str2);
            // Unsupported pairs such as Genbutsu with a margin mode or Sinyou with Genbutsu are
            // logged as errors rather than thrown, and the title falls back to "-".
            string msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<Commodity, FSharpFunc<CashMrgn, string>>>(new PrintfFormat<FSharpFunc<Commodity, FSharpFunc<CashMrgn, string>>, Unit, string, string, Tuple<Commodity, CashMrgn>>("oPanelTitle-unknown com-cMrgn pair.com=%A cMrgn=%A")).Invoke(com).Invoke(cMrgn);
            // The error is only logged; callers always get a string back and never an exception.
            Log.logF.Invoke(Log.LogType.LTERR, msg);
            return "-";
        }

        /// <summary>
        /// Uses the same mapping as oPanelTitle, with two differences: it has no confirmation
        /// variant, so the suffix is always N_OrdPanelOrd, and only Genbutsu and Sinyou have their
        /// own cases. Sakimono and Option therefore fall through to the group checks and get the
        /// plain prefix, without the "先物" or "OP" marker.
        /// </summary>
        public static string rPanelTitle(Commodity com, Side side, CashMrgn cMrgn)
        {
            string str1 = side == Side.Buy ? "買" : "売";
            string str2 = Environment.N_OrdPanelOrd;
            switch (com)
            {
                case Commodity.Genbutsu:
                    if (cMrgn == CashMrgn.Genbutsu)
                        return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("現物%s%s")).Invoke(str1).Invoke(str2);
                    break;
                case Commodity.Sinyou:
                    switch (cMrgn)
                    {
                        case CashMrgn.Sinki:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("新規%s%s")).Invoke(str1).Invoke(str2);
                        case CashMrgn.Hensai:
                            return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("返済%s%s")).Invoke(str1).Invoke(str2);
                    }
                    break;
            }
            // Example: Sakimono, Buy, Sinki gives "新規買" followed by N_OrdPanelOrd, the same title
            // as for Sinyou.
            if (cMrgn == CashMrgn.Sinki && CheckAnyCommodityGroup(com) != null)
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("新規%s%s")).Invoke(str1).Invoke(str2);
            if (cMrgn == CashMrgn.Hensai && CheckAnyCommodityGroup(com) != null)
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("返済%s%s")).Invoke(str1).Invoke(str2);
            // The log text names oPanelTitle, so entries from both title methods read the same and
            // cannot be told apart by their text.
            string msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<Commodity, FSharpFunc<CashMrgn, string>>>(new PrintfFormat<FSharpFunc<Commodity, FSharpFunc<CashMrgn, string>>, Unit, string, string, Tuple<Commodity, CashMrgn>>("oPanelTitle-unknown com-cMrgn pair.com=%A cMrgn=%A")).Invoke(com).Invoke(cMrgn);
            Log.logF.Invoke(Log.LogType.LTERR, msg);
            return "-";
        }
    }
}
