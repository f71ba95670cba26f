using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using CommonType = MELSALIN.Model.CommonType;

namespace Trading.Orders
{
    /// <summary>
    /// Closures of the order panel (MELSALIN.Model.OrderPanelVM): its request body and polling, its
    /// quote reply, and the hand-over of price settings to the order-kind view models.
    /// </summary>
    internal static partial class OrderPanelHelpers
    {
        /// <summary>The side sent in the panel request, as its number in text like the other items.</summary>
        [Serializable]
        internal sealed class SideToStringRender : FSharpFunc<BaseDef.Side, JsonRenderUtil.JRVal>
        {
            public override JsonRenderUtil.JRVal Invoke(BaseDef.Side side) => JsonRenderUtil.JRVal.NewJRStr(((int)side).ToString());
        }

        /// <summary>The request body, rendered once when the request starts.</summary>
        [Serializable]
        internal sealed class JsonProvider : FSharpFunc<Unit, string>
        {
            public string js;

            internal JsonProvider(string js)
            {
                this.js = js;
            }

            public override string Invoke(Unit unitVar) => js;
        }

        /// <summary>Polling follows the panel's asPolling (order info loaded).</summary>
        [Serializable]
        internal sealed class IsPollingChecker : FSharpFunc<Unit, bool>
        {
            public OrderPanelVM @this;

            internal IsPollingChecker(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override bool Invoke(Unit unitVar) => @this.asPolling();
        }

        /// <summary>Each reply of the panel request goes to the panel's jObjF.</summary>
        [Serializable]
        internal sealed class JObjHandler : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
        {
            public OrderPanelVM @this;

            internal JObjHandler(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(bool asPolling, JToken jObj) => @this.jObjF(asPolling, jObj);
        }

        /// <summary>The quote reply goes to the panel's convSAF.</summary>
        [Serializable]
        internal sealed class SAFConverter : FSharpFunc<JToken, Unit>
        {
            public OrderPanelVM @this;

            internal SAFConverter(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(JToken jt)
            {
                @this.convSAF(jt);
                return null;
            }
        }

        /// <summary>A failed quote request is ignored.</summary>
        [Serializable]
        internal sealed class NoOpAction : FSharpFunc<Unit, Unit>
        {
            public override Unit Invoke(Unit unitVar) => null;
        }

        /// <summary>Pairs each order kind's caption with the kind and the given second value.</summary>
        [Serializable]
        internal sealed class TupleChoiceMapper<TSJ, TSnd> : FSharpFunc<Tuple<string, TSJ>, Tuple<ChoiceSType, FSharpOption<Tuple<TSJ, TSnd>>>>
        {
            public TSnd asSnd;

            internal TupleChoiceMapper(TSnd asSnd)
            {
                this.asSnd = asSnd;
            }

            public override Tuple<ChoiceSType, FSharpOption<Tuple<TSJ, TSnd>>> Invoke(Tuple<string, TSJ> sj) =>
                Tuple.Create(ChoiceSType.NewS(sj.Item1), FSharpOption<Tuple<TSJ, TSnd>>.Some(Tuple.Create(sj.Item2, asSnd)));
        }

        /// <summary>Hands the price settings to one order-kind view model.</summary>
        [Serializable]
        internal sealed class SetVMPrmApplier : FSharpFunc<ISettableVM, Unit>
        {
            public SetVMPrm vmPrm;

            internal SetVMPrmApplier(SetVMPrm vmPrm)
            {
                this.vmPrm = vmPrm;
            }

            public override Unit Invoke(ISettableVM vm)
            {
                vm.SetVM(vmPrm);
                return null;
            }
        }

        /// <summary>The panel's setSJVMPrm, applied to a settings value and a list of view models.</summary>
        [Serializable]
        internal sealed class SetSJVMPrmFactory : OptimizedClosures.FSharpFunc<SetVMPrm, FSharpList<ISettableVM>, Unit>
        {
            public OrderPanelVM @this;

            internal SetSJVMPrmFactory(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(SetVMPrm vmPrm, FSharpList<ISettableVM> vms)
            {
                @this.setSJVMPrm(vmPrm, vms);
                return null;
            }
        }

        /// <summary>Clears one cached order-kind view model.</summary>
        [Serializable]
        internal sealed class ClearSJVMAction : FSharpFunc<KeyValuePair<OrderKind, ISettableVM>, Unit>
        {
            public override Unit Invoke(KeyValuePair<OrderKind, ISettableVM> kv)
            {
                kv.Value.Clear();
                return null;
            }
        }

        /// <summary>The view model of a cached order kind.</summary>
        [Serializable]
        internal sealed class KeyValueSJVMSelector : FSharpFunc<KeyValuePair<OrderKind, ISettableVM>, ISettableVM>
        {
            public override ISettableVM Invoke(KeyValuePair<OrderKind, ISettableVM> kv) => kv.Value;
        }

        /// <summary>The polling query: the panel's ticket, as the two-way panel sends it.</summary>
        [Serializable]
        internal sealed class TicketRender : FSharpFunc<Unit, string>
        {
            public BaseDef.Ticket t;

            internal TicketRender(BaseDef.Ticket t)
            {
                this.t = t;
            }

            public override string Invoke(Unit unitVar) => "Ticket=" + t.ToString();
        }

        /// <summary>
        /// Sets up an order price box: initial price from the provider, steps by the tick size
        /// group, the price pad with the order digits, and the price unit.
        /// </summary>
        [Serializable]
        internal sealed class PriceNBoxInitializer<TBox> : FSharpFunc<TBox, Unit> where TBox : ModelCommonUtil.NumBoxVM
        {
            public string tsGrp;
            public FSharpFunc<Unit, decimal> initF;
            public int padDigits;
            public string unitS;
            public int dec;

            internal PriceNBoxInitializer(string tsGrp, FSharpFunc<Unit, decimal> initF, int padDigits, string unitS, int dec)
            {
                this.tsGrp = tsGrp;
                this.initF = initF;
                this.padDigits = padDigits;
                this.unitS = unitS;
                this.dec = dec;
            }

            public override Unit Invoke(TBox nBox)
            {
                OrderUtil.setPriceNBoxF(initF, tsGrp, "価格入力", 0xA, padDigits, unitS, dec, nBox);
                return null;
            }
        }

        /// <summary>The same set-up for the trigger price box, whose pad and value share one digit count.</summary>
        [Serializable]
        internal sealed class UnitPriceNBoxInitializer<TBox> : FSharpFunc<TBox, Unit> where TBox : ModelCommonUtil.NumBoxVM
        {
            public string tsGrp;
            public FSharpFunc<Unit, decimal> initF;
            public string unitS;
            public int dec;

            internal UnitPriceNBoxInitializer(string tsGrp, FSharpFunc<Unit, decimal> initF, string unitS, int dec)
            {
                this.tsGrp = tsGrp;
                this.initF = initF;
                this.unitS = unitS;
                this.dec = dec;
            }

            public override Unit Invoke(TBox nBox)
            {
                OrderUtil.setPriceNBoxF(initF, tsGrp, "価格入力", 0xA, dec, unitS, dec, nBox);
                return null;
            }
        }
    
        /// <summary>
        /// Where the order price box starts when it is stepped while empty: the current price once
        /// a quote has come, else the symbol's standard price.
        /// </summary>
        [Serializable]
        internal sealed class InitPriceProvider : FSharpFunc<Unit, decimal>
        {
            public OrderPanelVM @this;
            public OPanelInfo oInfo;
            internal InitPriceProvider(OrderPanelVM @this, OPanelInfo oInfo)
            {
                this.@this = @this;
                this.oInfo = oInfo;
            }
            public override decimal Invoke(Unit unitVar)
            {
                FSharpOption<CommonType.SymbolInfoPrice> pInfoOpt = @this._pInfoOpt;
                if (pInfoOpt != null && pInfoOpt.Value.currentPriceOption != null)
                    return pInfoOpt.Value.currentPriceOption.Value;
                return oInfo.stdPrice;
            }
        }

        /// <summary>The same starting price for the trigger price box.</summary>
        [Serializable]
        internal sealed class OPanelPriceProvider : FSharpFunc<Unit, decimal>
        {
            public OrderPanelVM @this;
            public OPanelInfo oInfo;
            internal OPanelPriceProvider(OrderPanelVM @this, OPanelInfo oInfo)
            {
                this.@this = @this;
                this.oInfo = oInfo;
            }
            public override decimal Invoke(Unit unitVar) => new InitPriceProvider(@this, oInfo).Invoke(null);
        }

        /// <summary>
        /// The expiry day the chosen expiry kind stands for: today's, this week's, the one picked
        /// for 期間指定, or today's for a time trigger; 0 when no kind applies.
        /// </summary>
        [Serializable]
        internal sealed class EDayCheck : FSharpFunc<Unit, MELSALIN.Common.CommonUtil.CheckResult<int>>
        {
            public OrderPanelVM @this;
            internal EDayCheck(OrderPanelVM @this)
            {
                this.@this = @this;
            }
            public override MELSALIN.Common.CommonUtil.CheckResult<int> Invoke(Unit unitVar)
            {
                OPanelOrderBuilder.EDayType t = @this._eDayTSub.Value;
                int eDay = t.IsEDTToday || t.IsEDTTimeTrg ? @this._todayEDay
                    : t.IsEDTThisWeek ? @this._thisWeekEDay
                    : t.IsEDTOther ? @this._otherEDay
                    : 0;
                return MELSALIN.Common.CommonUtil.CheckResult<int>.NewChkSuc(eDay);
            }
        }

        /// <summary>
        /// One order from the panel: the account setting is checked (the user may be sent to the
        /// settings), then the quantity, expiry, base order (positions checked for a closing
        /// order), the order kind's own fields and the U-turn exit; a passing order is confirmed
        /// (or sent at once when confirmation is omitted) under the busy overlay. The ordering flag
        /// is set for the whole run.
        /// </summary>
        [Serializable]
        internal sealed class OrderingAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OrderPanelVM @this;
            internal OrderingAsync(OrderPanelVM @this)
            {
                this.@this = @this;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                OrderPanelVM vm = @this;
                if (vm._oInfoOpt == null || vm._sideOptSub.Value == null)
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                OPanelInfo oInfo = vm._oInfoOpt.Value;
                BaseDef.Side side = vm._sideOptSub.Value.Value;
                CommonType.SymbolInfo si = oInfo.info.symbolInfo;
                vm._orderingSub.Value = true;
                FSharpFunc<BaseDef.AccAttr, MELSALIN.Common.CommonUtil.Check<BaseDef.AccountType>> accChk = FuncConvert.FromFunc<BaseDef.AccAttr, MELSALIN.Common.CommonUtil.Check<BaseDef.AccountType>>(accAttr =>
                    OrderUtil.settingValChk<BaseDef.AccAttr>(vm.SelectedCommodity, vm.cashM, side, accAttr, vm._omitConfirmSub.Value, vm.MarginAccountOpt == null, vm._setMgr.UserSetting, vm._ordAsNISASub.Value));
                FSharpFunc<BaseDef.AccountType, FSharpAsync<Unit>> orderF = FuncConvert.FromFunc<BaseDef.AccountType, FSharpAsync<Unit>>(accT =>
                {
                    MELSALIN.Common.CommonUtil.CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                    MELSALIN.Common.CommonUtil.Check<OrderUtil.Order> chk = check.Bind(OrderUtil.priceChk(vm._numNBox.NumOpt, "数量"), FuncConvert.FromFunc<decimal, MELSALIN.Common.CommonUtil.Check<OrderUtil.Order>>(qty =>
                        check.Bind(vm.eDayChk(), FuncConvert.FromFunc<int, MELSALIN.Common.CommonUtil.Check<OrderUtil.Order>>(eDay =>
                        check.Bind(OrderUtil.orderBase(vm.SelectedCommodity, vm.cashM, si.Symbol, si.Exchange, qty, side, vm.ticket.securityType, eDay, accT,
                                OrderUtil.uToClosePos(vm.SelectedCommodity, vm._setMgr.UserSetting), FuncConvert.FromFunc<BaseDef.Side, FSharpOption<CommonType.PosSum>>(sd => vm._posSumSet.psOptBySide(sd)),
                                OrderUtil.mrgnTTBySide(vm._mrgnTTSetV, side), vm.PositionIdPairs, BaseDef.OrdRoute.OrdPanel),
                            FuncConvert.FromFunc<OrderUtil.Order, MELSALIN.Common.CommonUtil.Check<OrderUtil.Order>>(o =>
                            {
                                // A time-triggered order carries its trigger time.
                                OrderUtil.Order timed = vm._eDayTSub.Value.IsEDTTimeTrg
                                    ? new OrderUtil.Order(o.execM, o.ordId4, o.chkInsider, o.symbol2, o.exchange, o.securityType, o.side2, o.cashMargin, o.marginTradeType, o.orderType, o.priceType, o.price2, o.quantity, o.closePositionOpt, o.triggerOpt, FSharpOption<int>.Some(vm._timeTrgHHMM), o.uTurnOpt, o.timeInForce, o.expireDay, o.closePositionIdsOpt, o.accountType, o.orderRoute)
                                    : o;
                                return check.Bind(OPanelOrderBuilder.orderFromSJVM(vm._sjVMSub.Value, timed), FuncConvert.FromFunc<OrderUtil.Order, MELSALIN.Common.CommonUtil.Check<OrderUtil.Order>>(o2 =>
                                    OPanelOrderBuilder.uTurnOrder<BaseDef.Side>(side, vm.uTurn.contents, vm._uTurnVM, o2)));
                            }))))));
                    FSharpFunc<OrderUtil.Order, FSharpAsync<Unit>> confirmF = FuncConvert.FromFunc<OrderUtil.Order, FSharpAsync<Unit>>(order =>
                        OrderUtil.doWithOverWrap(vm._overWrapSub, OrderUtil.confirmOrOrder<OrderPanelVM>(vm._omitConfirmSub.Value, order, vm.SelectedCommodity, si.Symbol, si.SymbolCode, si.Name,
                            OrderUtil.OrderSrc.OSOPanel, FuncConvert.FromAction(() => vm.afterOrd()), LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderPanelVM>(vm.@this.contents), vm.postVMsg)));
                    return OrderUtil.ifChkOK(confirmF, chk);
                });
                FSharpAsync<Unit> ordering = OrderUtil.navToSetIfNeedBe<BaseDef.AccountType>(accChk, vm.postVMsg, orderF);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.TryFinally(ordering, FuncConvert.FromAction(() => { vm._orderingSub.Value = false; }));
            }
        }

        /// <summary>
        /// A reply of the panel request (the first element of ResultList when polled). The first
        /// reply sets the panel up from the symbol's order info, or alerts and closes when the
        /// server refuses; every reply refreshes the positions (a closing order with no or several
        /// holdings is turned away) and the available capacities, then asks for the quote.
        /// </summary>
        [Serializable]
        internal sealed class PollingResponseAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OrderPanelVM @this;
            public bool asPolling;
            public JToken jObj;
            internal PollingResponseAsync(OrderPanelVM @this, bool asPolling, JToken jObj)
            {
                this.@this = @this;
                this.asPolling = asPolling;
                this.jObj = jObj;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                OrderPanelVM vm = @this;
                vm._pullRefreshingSub.Value = false;
                JToken root = asPolling ? ((JArray)jObj["ResultList"]).First : jObj;
                if (vm._oInfoOpt == null)
                {
                    MELSALIN.Common.CommonUtil.ResultCommon<OPanelInfo, string> res = JsonParseUtil.parse(OPanelUtil.initParser, root);
                    if (res is MELSALIN.Common.CommonUtil.ResultCommon<OPanelInfo, string>.Error err)
                    {
                        MELSALIN.Common.CommonUtil.disposeOpt(vm._reqDOpt);
                        FSharpAsync.StartImmediate(ViewInteraction.showOKAlertThenClose(err.item, vm.postVMsg), null);
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    OPanelInfo oInfo = ((MELSALIN.Common.CommonUtil.ResultCommon<OPanelInfo, string>.Success)res).item;
                    vm.setUpFromInfo(oInfo);
                }
                // A closing order needs exactly one account's holdings of the symbol.
                if (vm.isHensai(vm._sideOptSub.Value))
                {
                    FSharpChoice<string, string, Tuple<BaseDef.AccountType, CommonType.PosSum[]>> pos = vm.checkPosSum(root);
                    if (pos is FSharpChoice<string, string, Tuple<BaseDef.AccountType, CommonType.PosSum[]>>.Choice2Of3 none)
                    {
                        MELSALIN.Common.CommonUtil.disposeOpt(vm._reqDOpt);
                        FSharpAsync.StartImmediate(ViewInteraction.showOKAlertThenClose(none.Item, vm.postVMsg), null);
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    if (pos is FSharpChoice<string, string, Tuple<BaseDef.AccountType, CommonType.PosSum[]>>.Choice1Of3 several)
                    {
                        MELSALIN.Common.CommonUtil.disposeOpt(vm._reqDOpt);
                        OrderUtil.alertThenNavToPosList(vm.SelectedCommodity, vm._ticketRef.contents.ticketCode, several.Item, vm.postVMsg);
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    vm.setSideFromPosIfNeedBe(((FSharpChoice<string, string, Tuple<BaseDef.AccountType, CommonType.PosSum[]>>.Choice3Of3)pos).Item.Item2);
                }
                vm._posSumSet._posSumsSub.Value = ListModule.OfArray(JsonParseUtil.parse(ModelCommonUtil.posSumsParser("PositionSummary"), root));
                Items.ObservableItems<KVOwner> avCapInfos = vm._avCapInfos;
                avCapInfos._items = OrderUtil.avCapsToKVItems(JsonParseUtil.parse(OrderUtil.avCapsParser, root));
                avCapInfos._itemsChgdEvt.Trigger(null);
                vm.reqSA();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }
}
