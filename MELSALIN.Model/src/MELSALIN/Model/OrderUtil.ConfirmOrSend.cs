/*
 * Helpers that sit between order screens and the order calls, building F# async workflows that
 * confirm with the user or send new orders, replaces, cancels and select-cancels directly. Many
 * public entry points only pack their arguments into a function object and wrap it with the
 * default async builder's Delay, so nothing runs until the caller starts the returned async;
 * alertThenNavToPosList starts its own. A Replace is built in steps: repBase first, then the other
 * rep* helpers, each of which copies every field but the ones it sets. Error paths log the full
 * exception text at error level and then wait on a retry alert. Cancel-panel values are ordered by
 * security type, margin kind, order id and symbol code.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>Ends a step with unit once the alert before it is done.</summary>
        [Serializable]
        internal sealed class UnitAsyncFactory2 : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Zero yields unit without doing any work, so binding to it just ends the workflow
            /// after the preceding alert.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>Ends a step with unit once the alert before it is done.</summary>
        [Serializable]
        internal sealed class UnitAsyncCompletionFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Same result as UnitAsyncFactory2.Invoke: a finished unit async that closes the bind
            /// after the alert.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>
        /// Shows msg and, once it is dismissed, switches to the position list of the symbol.
        /// </summary>
        [Serializable]
        internal sealed class ShowOrderAlert : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// The four fields are set once by the constructor and read only when Invoke runs, so
            /// they hold the values from the moment alertThenNavToPosList was called.
            /// </summary>
            public BaseDef.Commodity com;
            public string code;
            public string msg;
            /// <summary>
            /// Message sink passed on to the navigation so the position-list switch reaches the
            /// view.
            /// </summary>
            public FSharpFunc<ViewMessage, Unit> vMsgF;

            internal ShowOrderAlert(BaseDef.Commodity com, string code, string msg, FSharpFunc<ViewMessage, Unit> vMsgF)
            {
                this.com = com;
                this.code = code;
                this.msg = msg;
                this.vMsgF = vMsgF;
            }

            /// <summary>
            /// Bind makes the navigation wait until the showAlert async completes, which means the
            /// user has dismissed the alert with its single OK button; the switch never runs before
            /// that.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                return builder.Bind<Unit, Unit>(ViewInteraction.showAlert(this.msg, "OK"), FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                {
                    switchPageTheNnavToPosList<Unit>(this.com, this.code, this.vMsgF);
                    return builder.Zero();
                }));
            }
        }

        public static void alertThenNavToPosList(BaseDef.Commodity com, string code, string msg, FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // Delay defers building the workflow until it starts, so the alert is created inside
            // the run, not here.
            FSharpAsync<Unit> alert = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ShowOrderAlert(com, code, msg, vMsgF));
            // StartImmediate runs on the calling thread up to the first asynchronous wait, and no
            // cancellation token is given, so the caller gets control back while the alert is
            // still open and cannot stop the flow.
            FSharpAsync.StartImmediate(alert, FSharpOption<CancellationToken>.None);
        }

        /// <summary>
        /// Returns the function held in OrderParserCache instead of building one; it turns a list
        /// of (text, optional text) pairs into a sequence of plain string pairs.
        /// </summary>
        public static FSharpFunc<FSharpList<Tuple<string, FSharpOption<string>>>, System.Collections.Generic.IEnumerable<Tuple<string, string>>> mapMsgList
        {
            get { return OrderParserCache.ListFlattener; }
        }

        /// <summary>
        /// Single-pair counterpart of mapMsgList, also taken from OrderParserCache.
        /// </summary>
        internal static FSharpFunc<Tuple<string, FSharpOption<string>>, Tuple<string, string>> ToPlainMsgPair
        {
            get { return OrderParserCache.PairToTupleMapper; }
        }

        /// <summary>
        /// ToString keeps the exception type, message and stack trace in the log, and logging
        /// happens before the alert, so the entry is written even if the user never dismisses the
        /// alert.
        /// </summary>
        internal static FSharpAsync<Unit> LogAndAlertError(Exception ex)
        {
            string exStr = ex.ToString();
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, exStr);
            FSharpAsync<Unit> alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
            // The returned async completes only after the alert is dismissed; callers binding to
            // it resume at that point.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(alert, new UnitAsyncFactory2());
        }

        /// <summary>
        /// Thin forwarder to doOX with the same arguments in the same order, including the password
        /// and exec mode.
        /// </summary>
        internal static FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>> ExecConfirmRows(
            BaseDef.Commodity com,
            BaseDef.SecT secT,
            string sCode,
            string sName,
            FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>> doX,
            FSharpFunc<bool, FSharpList<string>> rowKeysF,
            string pass,
            BaseDef.ExecM m)
        {
            return doOX(com, secT, sCode, sName, doX, rowKeysF, pass, m);
        }

        public static FSharpAsync<Unit> confirmX<TClear, TOrgVM>(
            BaseDef.Commodity com,
            BaseDef.SecT secT,
            string code,
            string sCode,
            string sName,
            CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub,
            FSharpOption<CommonUtil.Subject<bool>> chkInsiderSubOpt,
            string titleS,
            string s,
            string btnS,
            FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>> doX,
            FSharpFunc<bool, FSharpList<string>> rowKeysF,
            string alertS,
            OCType ocType,
            TClear didClearF,
            TOrgVM orgVM,
            FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // bindPasswordD gets everything but the password and exec mode; the result is a
            // curried function that takes those two later, once the user has entered them.
            FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF =
                bindPasswordD(com, secT, sCode, sName, doX, rowKeysF);
            // Both the raw doX and the password-bound execF go to execCtrl along with the screen
            // texts and the message sink.
            return execCtrl(com, secT, code, sCode, sName, sideOptSub, chkInsiderSubOpt, titleS, s, btnS, doX, rowKeysF, alertS, ocType, vMsgF, execF);
        }

        /// <summary>
        /// Same steps as LogAndAlertError: log first, then an alert that the returned async waits
        /// on.
        /// </summary>
        internal static FSharpAsync<Unit> LogAndAlertErrorRetry(Exception ex)
        {
            string exStr = ex.ToString();
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, exStr);
            FSharpAsync<Unit> alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(alert, new UnitAsyncCompletionFactory());
        }

        /// <summary>
        /// Forwards f and afterF to confirmForbreak unchanged.
        /// </summary>
        public static FSharpAsync<Unit> execIfPassOK(FSharpFunc<string, FSharpAsync<bool>> f, FSharpFunc<Unit, Unit> afterF)
        {
            return confirmForbreak(f, afterF);
        }

        /// <summary>
        /// Only spot and margin commodities get text; it asks the customer to confirm they are not
        /// insider trading in this symbol, enter the password and tap the button labelled s. Every
        /// other commodity gets an empty string.
        /// </summary>
        public static string toAlertS(string s, BaseDef.Commodity commodity)
        {
            switch (commodity)
            {
                case BaseDef.Commodity.Genbutsu:
                case BaseDef.Commodity.Sinyou:
                    return $"※お客様がこの銘柄に関するインサイダー取引に該当しないことを確認の上パスワードを入力し「{s}」ボタンをタップしてください。";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Covers the same two commodities for which toAlertS returns a non-empty notice, so the
        /// insider check and its notice go together.
        /// </summary>
        public static bool needChkInsider(BaseDef.Commodity commodity)
        {
            switch (commodity)
            {
                case BaseDef.Commodity.Genbutsu:
                case BaseDef.Commodity.Sinyou:
                    return true;
                default:
                    return false;
            }
        }

        public static FSharpAsync<Unit> confirmOrOrder<TOrgVM>(
            bool omitConfirm,
            Order order,
            BaseDef.Commodity c,
            string code,
            string sCode,
            string sName,
            OrderSrc ordSrc,
            FSharpFunc<Unit, Unit> afterOrdF,
            TOrgVM orgVM,
            FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // Delay keeps the flow cold: ConfirmOrderFlow.Invoke runs only when the caller starts
            // the async, and again on each start.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new ConfirmOrderFlow<TOrgVM>(omitConfirm, order, c, code, sCode, sName, ordSrc, afterOrdF, orgVM, vMsgF));
        }

        /// <summary>
        /// Parser for a select-cancel response, taken from OrderParserCache; on success it carries
        /// a pair of ints.
        /// </summary>
        public static JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>> seleCancelResParser
        {
            get { return OrderParserCache.ExecResultParser; }
        }

        /// <summary>
        /// Alert workflow for a partly failed select-cancel, also taken from OrderParserCache.
        /// </summary>
        public static FSharpAsync<Unit> showSomeCancelFailed
        {
            get { return OrderParserCache.CancelFailureAlert; }
        }

        public static FSharpAsync<bool> directSeleCancel(SelectCancel v, string pass)
        {
            // Only the order id list and route kind come from v; the password is replaced by pass
            // and the mode is forced to ExecM.Normal whatever v held.
            SelectCancel selectCancel = new SelectCancel(v.ordIdList, pass, BaseDef.ExecM.Normal, v.routeKind);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new SelectCancelAsync(selectCancel));
        }

        public static FSharpAsync<Unit> confirmOrSeleCancel<TOrgVM>(
            bool omitConfirm,
            SelectCancel seleC,
            Tuple<BaseDef.Commodity, string, string, string> symbolInfo,
            BaseDef.SecT secT,
            BaseDef.Side side,
            FSharpFunc<Unit, Unit> afterF,
            TOrgVM orgVM,
            FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // The tuple holds commodity, code, sCode and sName as Item1 to Item4; they are read
            // out here and passed as separate fields.
            string sName = symbolInfo.Item4;
            string sCode = symbolInfo.Item3;
            string code = symbolInfo.Item2;
            BaseDef.Commodity cmdy = symbolInfo.Item1;
            // The count is the length of the order id array, so three ids give "3件の注文を取り消します",
            // stating that three orders will be cancelled.
            string msg = $"{seleC.ordIdList.Length}件の注文を" + "取り消します";
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new CancelConfirmWorkflow<TOrgVM>(omitConfirm, seleC, secT, side, afterF, orgVM, vMsgF, sName, sCode, code, cmdy, msg));
        }

        /// <summary>
        /// An empty replace for the security type and route; the fields to change are set by the
        /// rep* helpers.
        /// </summary>
        public static Replace repBase(BaseDef.SecT secT, BaseDef.OrdRoute ordRoute)
        {
            // Starts from Replace.Empty and keeps its order id, password, mode, order type, price,
            // price type, quantity and trigger; only security type and route are taken from the
            // arguments.
            Replace e = Replace.Empty;
            return new Replace(e.ordId5, e.pass4, secT, e.execM, e.ordTOpt, e.priceOpt, e.priceTOpt, e.qtyOpt, ordRoute, e.triggerOpt);
        }

        /// <summary>
        /// The quantity is sent only when it differs from the original one.
        /// </summary>
        public static Replace repNum(decimal orgNum, decimal num, Replace r)
        {
            // Equal quantities return r itself, so an earlier qtyOpt stays as it is. For orgNum
            // 100 and num 100 nothing changes; for num 200 qtyOpt becomes Some 200.
            if (orgNum == num)
                return r;
            return new Replace(r.ordId5, r.pass4, r.secT3, r.execM, r.ordTOpt, r.priceOpt, r.priceTOpt, FSharpOption<decimal>.Some(num), r.ordRoute4, r.triggerOpt);
        }

        /// <summary>
        /// A new limit price (and order type) for an order that stays a limit order.
        /// </summary>
        public static Replace repPrice(decimal price, BaseDef.OrderType ordT, Replace r)
        {
            // Price type is left as r had it; repSasi is the variant that also sets it to limit.
            return new Replace(r.ordId5, r.pass4, r.secT3, r.execM, FSharpOption<BaseDef.OrderType>.Some(ordT), FSharpOption<decimal>.Some(price), r.priceTOpt, r.qtyOpt, r.ordRoute4, r.triggerOpt);
        }

        /// <summary>
        /// The stop trigger to send: a new trigger, or None when the trigger does not change.
        /// </summary>
        public static Replace repGyakusasiTrg(FSharpOption<Trigger> triggerOpt, Replace r)
        {
            // The trigger is overwritten wholesale, so passing None clears any trigger set by an
            // earlier step.
            return new Replace(r.ordId5, r.pass4, r.secT3, r.execM, r.ordTOpt, r.priceOpt, r.priceTOpt, r.qtyOpt, r.ordRoute4, triggerOpt);
        }

        /// <summary>
        /// The replace turned into a market order of type ordT.
        /// </summary>
        public static Replace repNari(BaseDef.OrderType ordT, Replace r)
        {
            // null is how an F# option stores None, so the limit price is dropped while price type
            // becomes market and the order type is set to ordT.
            return new Replace(r.ordId5, r.pass4, r.secT3, r.execM, FSharpOption<BaseDef.OrderType>.Some(ordT), null, FSharpOption<BaseDef.PriceT>.Some(BaseDef.PriceT.Nariyuki), r.qtyOpt, r.ordRoute4, r.triggerOpt);
        }

        /// <summary>
        /// The replace turned into a limit order of type ordT at price.
        /// </summary>
        public static Replace repSasi(decimal price, BaseDef.OrderType ordT, Replace r)
        {
            // Sets order type, price and limit price type together, which undoes an earlier
            // repNari on the same value.
            return new Replace(r.ordId5, r.pass4, r.secT3, r.execM, FSharpOption<BaseDef.OrderType>.Some(ordT), FSharpOption<decimal>.Some(price), FSharpOption<BaseDef.PriceT>.Some(BaseDef.PriceT.Sasine), r.qtyOpt, r.ordRoute4, r.triggerOpt);
        }

        public static FSharpAsync<bool> directRep(string ordId, Replace r, string pass, BaseDef.Commodity com, string code, OrderSrc ordSrc, FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // The password is set to pass and the mode forced to ExecM.Normal; every other field
            // is copied from r, including its order id, while ordId is passed separately to the
            // async.
            Replace replace = new Replace(r.ordId5, pass, r.secT3, BaseDef.ExecM.Normal, r.ordTOpt, r.priceOpt, r.priceTOpt, r.qtyOpt, r.ordRoute4, r.triggerOpt);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new ReplaceThenConfirmAsync(ordId, com, code, ordSrc, vMsgF, replace));
        }

        public static FSharpAsync<Unit> confirmOrRep<TOrgVM>(
            bool omitConfirm,
            string ordId,
            Replace rep,
            BaseDef.Commodity c,
            string code,
            string sCode,
            string sName,
            BaseDef.Side side,
            BaseDef.CashMrgn cMrgn,
            OrderSrc ordSrc,
            OCType ocType,
            FSharpFunc<Unit, Unit> afterF,
            TOrgVM orgVM,
            FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            string actionS;
            // Picks the label shown for the action: both replace tags give 訂正 (correct), both
            // cancel tags give 取消 (cancel), and any other tag an empty string.
            switch (ocType.Tag)
            {
                case OCType.Tags.OCTReplace:
                case OCType.Tags.OCTReplaceNav:
                    actionS = "訂正";
                    break;
                case OCType.Tags.OCTCancel:
                case OCType.Tags.OCTSelectCancel:
                    actionS = "取消";
                    break;
                default:
                    actionS = "";
                    break;
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new ConfirmOrderAsync2<TOrgVM>(omitConfirm, ordId, rep, c, code, sCode, sName, side, cMrgn, ordSrc, ocType, afterF, orgVM, vMsgF, actionS));
        }

        public static FSharpFunc<FSharpFunc<ViewMessage, Unit>, FSharpAsync<Unit>> execRep<TVMsg>(
            BaseDef.Commodity c,
            string code,
            string sCode,
            string name,
            BaseDef.Side side,
            BaseDef.CashMrgn cMrgn,
            string ordId,
            TVMsg vMsgF,
            OCType ocType,
            Replace rep)
        {
            // The setting manager is resolved from the service locator and OmitConfirm is read
            // once, here; the returned function keeps that value even if the setting changes
            // before it is called.
            Setting.ISettingMgr settingMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
            bool omitConfirm = settingMgr.UserSetting.OmitConfirm;
            OrderSrc ordSrc = OrderSrc.OSReplace;
            // Replace flows started this way do nothing extra after the order.
            FSharpFunc<Unit, Unit> afterF = new Trading.Orders.OrderParserCache.NoOpUnitFunc();
            return new ConfirmOrRepClosure<TVMsg>(c, code, sCode, name, side, cMrgn, ordId, vMsgF, ocType, rep, omitConfirm, ordSrc, afterF);
        }

        public static FSharpAsync<bool> directCancel(
            BaseDef.Commodity com,
            string symbol,
            string ordId,
            BaseDef.SecT secT,
            string pass,
            BaseDef.OrdRoute ordRoute,
            OrderSrc oSrc,
            FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // Password and route come from the arguments and the mode is fixed to ExecM.Normal;
            // the order id travels to CancelOrderAsync beside the Cancel value.
            Cancel cancel = new Cancel("", pass, secT, BaseDef.ExecM.Normal, ordRoute);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new CancelOrderAsync(com, symbol, ordId, oSrc, vMsgF, cancel));
        }

        /// <summary>
        /// A positive n is returned as it is; zero or a negative n goes on to the field comparison.
        /// Enums compare by underlying value, strings ordinally, so with equal security type and
        /// margin kind, order ids "A10" and "A9" give a negative result because '1' sorts before
        /// '9'.
        /// </summary>
        internal static int CompareCancelPanelSer(CancelPanelSer self, CancelPanelSer obj, int n, Unit unitVar)
        {
            if (n > 0)
            {
                return n;
            }
            BaseDef.SecT secType1 = self.secType;
            BaseDef.SecT secType2 = obj.secType;
            int secTypeCmp = secType1 < secType2 ? -1 : (secType1 > secType2 ? 1 : 0);
            if (secTypeCmp != 0)
            {
                return secTypeCmp;
            }
            BaseDef.CashMrgn cashMargin1 = self.cashMargin;
            BaseDef.CashMrgn cashMargin2 = obj.cashMargin;
            int cashMarginCmp = cashMargin1 < cashMargin2 ? -1 : (cashMargin1 > cashMargin2 ? 1 : 0);
            if (cashMarginCmp != 0)
            {
                return cashMarginCmp;
            }
            int ordIdCmp = string.CompareOrdinal(self.ordId3, obj.ordId3);
            if (ordIdCmp != 0)
            {
                return ordIdCmp;
            }
            // Symbol code is the last tie-breaker; two values equal on all four fields compare as
            // 0.
            return string.CompareOrdinal(self.symbolCode2, obj.symbolCode2);
        }

        /// <summary>
        /// Same key order and same handling of n as CompareCancelPanelSer.
        /// </summary>
        internal static int CompareCancelPanelSerOrdinal(CancelPanelSer self, CancelPanelSer other, int n, Unit unitVar)
        {
            if (n > 0)
            {
                return n;
            }
            BaseDef.SecT secType1 = self.secType;
            BaseDef.SecT secType2 = other.secType;
            int secTypeCmp = secType1 < secType2 ? -1 : (secType1 > secType2 ? 1 : 0);
            if (secTypeCmp != 0)
            {
                return secTypeCmp;
            }
            BaseDef.CashMrgn cashMargin1 = self.cashMargin;
            BaseDef.CashMrgn cashMargin2 = other.cashMargin;
            int cashMarginCmp = cashMargin1 < cashMargin2 ? -1 : (cashMargin1 > cashMargin2 ? 1 : 0);
            if (cashMarginCmp != 0)
            {
                return cashMarginCmp;
            }
            int ordIdCmp = string.CompareOrdinal(self.ordId3, other.ordId3);
            if (ordIdCmp != 0)
            {
                return ordIdCmp;
            }
            return string.CompareOrdinal(self.symbolCode2, other.symbolCode2);
        }

        /// <summary>
        /// Each call creates a new MessageDispatchFunc instance.
        /// </summary>
        internal static FSharpFunc<Tuple<TArg, FSharpFunc<ViewMessage, TResult>>, TResult> MakeVMsgMapper<TArg, TResult>()
        {
            return new MessageDispatchFunc<TArg, TResult>();
        }

        /// <summary>
        /// Whatever the result, the panel's popup is closed through the message function.
        /// </summary>
        [Serializable]
        internal sealed class MessageDispatchFunc<TArg, TResult> : FSharpFunc<Tuple<TArg, FSharpFunc<ViewMessage, TResult>>, TResult>
        {
            /// <summary>
            /// The first item of the tuple is ignored; only the message function in Item2 is used,
            /// so TResult is whatever that function returns.
            /// </summary>
            public override TResult Invoke(Tuple<TArg, FSharpFunc<ViewMessage, TResult>> tupledArg)
            {
                return tupledArg.Item2.Invoke(ViewMessage.VMClosePopup);
            }
        }

        public static FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> cancelPanelVM(
            BaseDef.Commodity c,
            string sCode,
            string sName,
            BaseDef.SecT secT,
            BaseDef.CashMrgn cMrgn,
            string ordId)
        {
            // ConfirmRowsExecutor is built from the order's details and, like execF in confirmX,
            // waits for a password and exec mode before it runs.
            FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF =
                new ConfirmRowsExecutor(c, sCode, sName, secT, cMrgn, ordId);
            // The Choice result carries either an optional confirm view model or a string.
            return renderCancelPanel(c, sCode, sName, secT, cMrgn, ordId, execF);
        }

        public static FSharpAsync<OrderConfirmVM> serToCancelPanelVM(CancelPanelSer ser)
        {
            // The panel is built from the stored CancelPanelSer only when the async is started.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<OrderConfirmVM>(new CancelPanelStart(ser));
        }

        public static FSharpAsync<ViewMessage> cancelPanelVMVMsg(
            BaseDef.Commodity c,
            string sCode,
            string name,
            BaseDef.SecT secT,
            BaseDef.CashMrgn cMrgn,
            string ordId)
        {
            // Same inputs as cancelPanelVM, but the delayed flow ends in a ViewMessage for the
            // view.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ViewMessage>(
                new CancelPanelViewMessageStart(c, sCode, name, secT, cMrgn, ordId));
        }

        public static FSharpAsync<Unit> confirmOrCancel(
            bool omitConfirm,
            BaseDef.Commodity cmdy,
            string symbol,
            string sCode,
            string sName,
            BaseDef.SecT secT,
            BaseDef.CashMrgn cMrgn,
            string ordId,
            BaseDef.OrdRoute ordRoute,
            OrderSrc oSrc,
            FSharpFunc<Unit, Unit> afterF,
            FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            // CancelOrderFlow gets every argument unchanged, including omitConfirm, which it uses
            // when the caller starts the async.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new CancelOrderFlow(omitConfirm, cmdy, symbol, sCode, sName, secT, cMrgn, ordId, ordRoute, oSrc, afterF, vMsgF));
        }
    }
}
