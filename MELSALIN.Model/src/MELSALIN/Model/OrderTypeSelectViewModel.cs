/*
 * Backs the popup that lists the order screens reachable for one ticket, split into cash-side and
 * margin-side buttons. The constructor derives the margin commodity from the security type. It
 * then builds each button from a label and an open handler and runs enable handlers over them. The
 * _to... methods close this overwrap and show the chosen screen as a popup, or close all popups
 * and navigate to the order list. Which of the 2-way and board buttons are visible depends on
 * Environment flags.
 */
using System;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    using OrdPrice = OrderUtil.OrdPrice;
    using ModCmdUtil = OrderUtil;

    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class OrderTypeSelectViewModel : Core.ViewModelBase
    {
        //BUY/SELLのポップアップがはられるとき,他の銘柄にチケットを切り替えられちゃうと
        //ポップアップから各々のチケットに紐づいたオーダーパネルを呼び出せない
        internal Ticket ticket;
        /// <summary>
        /// Passed unchanged to toOrderPanelVM; the board, 2-way and chart screens are opened
        /// without it.
        /// </summary>
        internal OrdPrice orderPrice;

        internal Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;

        /// <summary>
        /// Resolved once; btnEnable reads CurrentUser from it on each call, so enabled states
        /// reflect the user at the moment each button is updated.
        /// </summary>
        internal CommonServices.ILoginMgr _loginMgr;

        /// <summary>
        /// _c buttons back the Cash... properties and _m buttons the Margin... properties; the
        /// margin side works with _marginCmdy.
        /// </summary>
        internal ModelCommonUtil.OPTBtnVM _cSellBVM;
        internal ModelCommonUtil.OPTBtnVM _cChartBVM;
        internal ModelCommonUtil.OPTBtnVM _cBuyBVM;
        internal ModelCommonUtil.OPTBtnVM _cBoardBVM;
        internal ModelCommonUtil.OPTBtnVM _c2WayBVM;
        internal ModelCommonUtil.OPTBtnVM _mSellBVM;
        internal ModelCommonUtil.OPTBtnVM _mHenSellBVM;
        internal ModelCommonUtil.OPTBtnVM _mHenBuyBVM;
        internal ModelCommonUtil.OPTBtnVM _mChartBVM;
        internal ModelCommonUtil.OPTBtnVM _mBuyBVM;
        internal ModelCommonUtil.OPTBtnVM _mBoardBVM;
        internal ModelCommonUtil.OPTBtnVM _m2WayBVM;
        internal ModelCommonUtil.OPTBtnVM _toCashOrderListBVM;
        internal ModelCommonUtil.OPTBtnVM _toMarginOrderListBVM;
        internal ModelCommonUtil.OPTBtnVM _toSymbolListRegisterBVM;

        internal System.Windows.Input.ICommand _cancelExecute;


        internal System.Windows.Input.ICommand _dummyCmd;

        internal CoachMark.CoachMarkNavigater coachMarkNavi;

        /// <summary>
        /// Opened from a symbol screen with that screen's ticket. enable2Way is whether the symbol
        /// can be ordered on the 2-way panel; orderPrice, when given, is handed to the order panel.
        /// Every button is then limited by the account's permissions through btnEnable.
        /// </summary>
        public OrderTypeSelectViewModel(Ticket ticket, bool enable2Way, OrdPrice orderPrice)
        {
            this.ticket = ticket;
            this.orderPrice = orderPrice;
            postVMsg = new Trading.Orders.OrderTypeSelectHandlers.PostViewMessageHandler(this);
            _loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
            SecT secT = ticket.SecT;
            // The first matching test wins: futures, options, TFX, CFD. Any other type, cash
            // equity included, falls through to Sinyou, which IsStock tests for.
            _marginCmdy = BaseDefUtil.isFutureSecT(secT) ? Commodity.Sakimono
                        : BaseDefUtil.isOptSecT(secT) ? Commodity.Option
                        : BaseDefUtil.isTFXSecT(secT) ? Commodity.Tfx
                        : BaseDefUtil.isCFDSecT(secT) ? Commodity.CFD
                        : Commodity.Sinyou;
            // Each button gets its own label Subject and an action taking Unit.
            Func<string, FSharpFunc<Unit, Unit>, ModelCommonUtil.OPTBtnVM> btn = (name, f) => new ModelCommonUtil.OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>(name), f);
            _cSellBVM = btn("売", new Trading.Orders.OrderTypeSelectHandlers.OpenSellOrderPanel { viewModel = this });
            _cBuyBVM = btn("買", new Trading.Orders.OrderTypeSelectHandlers.OpenBuyOrderPanel { viewModel = this });
            _cBoardBVM = btn("板注文", new Trading.Orders.OrderTypeSelectHandlers.OpenOrderBoard { viewModel = this });
            _cChartBVM = btn("チャート注文", new Trading.Orders.OrderTypeSelectHandlers.OpenChartOrder { viewModel = this });
            _c2WayBVM = btn("2WAY注文", new Trading.Orders.OrderTypeSelectHandlers.OpenTwoWayOrder { viewModel = this });
            _mSellBVM = btn("新規売", new Trading.Orders.OrderTypeSelectHandlers.OpenNewMarginSellOrder { viewModel = this });
            _mBuyBVM = btn("新規買", new Trading.Orders.OrderTypeSelectHandlers.OpenNewMarginBuyOrder { viewModel = this });
            _mHenSellBVM = btn("返済売", new Trading.Orders.OrderTypeSelectHandlers.OpenRepaymentSellOrder { viewModel = this });
            _mHenBuyBVM = btn("返済買", new Trading.Orders.OrderTypeSelectHandlers.OpenRepaymentBuyOrder { viewModel = this });
            _mBoardBVM = btn("板注文", new Trading.Orders.OrderTypeSelectHandlers.OpenMarginOrderBoard { viewModel = this });
            _mChartBVM = btn("チャート注文", new Trading.Orders.OrderTypeSelectHandlers.OpenMarginChartOrder { viewModel = this });
            _m2WayBVM = btn("2WAY注文", new Trading.Orders.OrderTypeSelectHandlers.OpenMarginTwoWayOrder { viewModel = this });
            _toCashOrderListBVM = btn("注文一覧", new Trading.Orders.OrderTypeSelectHandlers.OpenOrderList { viewModel = this });
            _toMarginOrderListBVM = btn("注文一覧", new Trading.Orders.OrderTypeSelectHandlers.OpenMarginOrderList { viewModel = this });
            _toSymbolListRegisterBVM = btn("銘柄リストに登録", new Trading.Orders.OrderTypeSelectHandlers.OpenSymbolListRegister { viewModel = this });
            _c2WayBVM.Enable = enable2Way;
            _m2WayBVM.Enable = enable2Way;
            // Cash buy/sell and the cash order list stay open to foreign stocks; the board, chart
            // and 2-way screens do not.
            var cashOn = new Trading.Orders.OrderTypeSelectHandlers.SetOptBtnEnableFlagOn { viewModel = this };
            var cashOff = new Trading.Orders.OrderTypeSelectHandlers.SetOptBtnEnableFlagOff { viewModel = this };
            var margin = new Trading.Orders.OrderTypeSelectHandlers.UpdateMarginOptBtnEnabled { viewModel = this };
            foreach (var b in new[] { _cSellBVM, _cBuyBVM, _toCashOrderListBVM }) cashOn.Invoke(b);
            foreach (var b in new[] { _cBoardBVM, _cChartBVM, _c2WayBVM }) cashOff.Invoke(b);
            // Every margin-side button, including the repayment and margin order-list buttons,
            // goes through the same handler.
            foreach (var b in new[] { _mSellBVM, _mBuyBVM, _mHenSellBVM, _mHenBuyBVM, _mBoardBVM, _mChartBVM, _m2WayBVM, _toMarginOrderListBVM }) margin.Invoke(b);
            _cancelExecute = VmUtil.toEverCmd(new Trading.Orders.OrderTypeSelectHandlers.CloseOverwrapFromContent { viewModel = this });
            _dummyCmd = VmUtil.toEverCmd(new Trading.Orders.OrderTypeSelectHandlers.NoOpContinuation());
            // The popup's hints are the symbol detail's, the screen it opens over.
            coachMarkNavi = new CoachMark.CoachMarkNavigater(CoachMark.CoachMarkPageType.SymbolDetail);
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // Runs after base.OnActivate; OnDeactivate closes the hints in the same order, after
            // its base call.
            coachMarkNavi.ShowIfNeedBe.Invoke(null);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            coachMarkNavi.CloseIfNeedBe.Invoke(null);
        }

        public Commodity MarginCommodity => _marginCmdy;

        /// <summary>
        /// True only for Sinyou, the constructor's fallback, so any security type not matched as
        /// futures, options, TFX or CFD counts as stock.
        /// </summary>
        public bool IsStock => _marginCmdy.Equals(Commodity.Sinyou);

        public string Title
        {
            get
            {
                // Sinyou and any commodity not listed here use the default heading.
                switch (_marginCmdy)
                {
                    case Commodity.Sakimono:
                        return "先物取引";
                    case Commodity.Option:
                        return "オプション取引";
                    case Commodity.Tfx:
                        return "";
                    case Commodity.CFD:
                        return "";
                    default:
                        return "信用取引";
                }
            }
        }

        public ModelCommonUtil.OPTBtnVM CashBuyBVM => _cBuyBVM;

        public ModelCommonUtil.OPTBtnVM CashSellBVM => _cSellBVM;

        public ModelCommonUtil.OPTBtnVM CashBoardBVM => _cBoardBVM;

        public ModelCommonUtil.OPTBtnVM CashChartBVM => _cChartBVM;
        public ModelCommonUtil.OPTBtnVM Cash2WayBVM => _c2WayBVM;

        public ModelCommonUtil.OPTBtnVM MarginBuyBVM => _mBuyBVM;
        public ModelCommonUtil.OPTBtnVM MarginSellBVM => _mSellBVM;

        public ModelCommonUtil.OPTBtnVM MarginHensaiBuyBVM => _mHenBuyBVM;
        public ModelCommonUtil.OPTBtnVM MarginHensaiSellBVM => _mHenSellBVM;

        public ModelCommonUtil.OPTBtnVM MarginBoardBVM => _mBoardBVM;

        public ModelCommonUtil.OPTBtnVM Margin2WayBVM => _m2WayBVM;

        public ModelCommonUtil.OPTBtnVM MarginChartBVM => _mChartBVM;

        /// <summary>
        /// At most one of the three visibility flags is true. 2-way alone needs enable2WayOrd
        /// without enableBoardOrd and is hidden for options. Board alone needs the reverse. The
        /// combined panel needs both flags and does not check for options. With neither flag set,
        /// none of them shows.
        /// </summary>
        public bool Is2WayVisible => Environment.enable2WayOrd
                                     && !_marginCmdy.Equals(Commodity.Option)
                                     && !Environment.enableBoardOrd;

        public bool IsBoardVisible => !Environment.enable2WayOrd
                                      && Environment.enableBoardOrd;

        public bool Is2WayBoardVisible => Environment.enable2WayOrd
                                          && Environment.enableBoardOrd;

        public ModelCommonUtil.OPTBtnVM ToCashOrderListBVM => _toCashOrderListBVM;
        public ModelCommonUtil.OPTBtnVM ToMarginOrderListBVM => _toMarginOrderListBVM;
        public ModelCommonUtil.OPTBtnVM ToSymbolListRegisterBVM => _toSymbolListRegisterBVM;


        public System.Windows.Input.ICommand CancelExecute => _cancelExecute;

        public System.Windows.Input.ICommand DummyCmd { get => _dummyCmd; }

        /// <summary>
        /// Set once in the constructor from the ticket's security type.
        /// </summary>
        internal Commodity _marginCmdy;

        internal void closeAndShowAsPopup(ViewModelBase vm)
        {
            // One message chains the close of this overwrap with the popup, so the close happens
            // before vm is shown.
            postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsPopup(vm)));
        }

        internal void _toOrderPanel(Commodity cmdy, FSharpOption<Side> side, CashMrgn cMrgn)
        {
            // side is optional and cMrgn selects cash or margin; orderPrice comes from the
            // constructor.
            closeAndShowAsPopup(
                OrderPanelsUtil.toOrderPanelVM(cmdy, ticket, side, cMrgn, null, orderPrice)
                                );
        }

        internal void _toOrderBoard(Commodity cmdy)
        {
            // Some(null) is Some(None), meaning no account and term preset. _toChartOrder reaches
            // the same value because ChartOrderVM wraps its null hensaiOpt in Some.
            closeAndShowAsPopup(new OrderFullBoardVM(cmdy, ticket, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(null)));
        }

        internal void _toOrder2WAY(Commodity cmdy)
        {
            closeAndShowAsPopup(new Order2WayVM(cmdy, ticket, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(null)));
        }

        internal void _toChartOrder(Commodity cmdy)
        {
            closeAndShowAsPopup(new ChartOrderVM(cmdy, ticket, null));
        }

        /// <summary>
        /// Index is never orderable, and any user other than an AccUser gets false. For an AccUser,
        /// US_Kabushiki returns enableIfKaigai whatever the commodity. Otherwise Genbutsu is always
        /// allowed, and each other commodity needs its account flag, with futures and options
        /// sharing optionOKouzaFlag. Example: cmdy Sinyou and a secT other than Index or
        /// US_Kabushiki, with shinyouKouzaFlag false, gives false.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal bool btnEnable(Commodity cmdy, SecT secT, bool enableIfKaigai)
        {
            switch (secT)
            {
                case SecT.Index: //指数
                    return false;
                default:
                    var _u = _loginMgr.CurrentUser;
                    if (_u is User.AccUser)
                    {
                        var _ae = ((User.AccUser)_u)._accAttr;
                        if (secT == SecT.US_Kabushiki)
                            return enableIfKaigai;
                        switch (cmdy)
                        {
                            case Commodity.Genbutsu:
                                return true;
                            case Commodity.Sinyou:
                                return _ae.shinyouKouzaFlag;
                            case Commodity.Sakimono:
                            case Commodity.Option:
                                return _ae.optionOKouzaFlag;
                            case Commodity.Tfx:
                                return _ae.tfxKouzaFlag;
                            case Commodity.CFD:
                                return _ae.cfdKouzaFlag;
                            default:
                                return false;
                        }
                    }
                    else
                        return false;
            }
        }

        internal void _toOrderList(Commodity c)
        {
            // Closes every popup and then navigates to the account tab, using the route segment
            // "OrderListView:" followed by the string comSymbolCmdS builds from the commodity and
            // ticket code.
            postVMsg.Invoke(ViewMessage.NewVMCloseAllPopup(FSharpOption<ViewMessage>.Some(
                     ViewMessage.NewVMNavigateTo(new string[] { "AccountViewTab", "OrderListView:" + ModCmdUtil.comSymbolCmdS(c, ticket.ticketCode) }))));
        }

        internal void _toSymbolListRegister()
        {
            // Closes the overwrap and shows the symbol-list registration screen for this ticket as
            // a popup, passing false to the navigation helper unchanged.
            postVMsg.Invoke(
                ViewMessage.NewVMCloseOverwrapFromContentThen(
                ViewMessage.NewVMShowAsPopup(navUtil.getSymbolListRegisterVMForTicket.Invoke(ticket, false))));
        }
    }
}
