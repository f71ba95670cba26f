/*
 * Two view models for a position screen. PositionDetailListViewModel reuses its base's cell list,
 * parser and message poster. ConvF records flags from the current cells, loads the position key
 * values, then requests symbol details for the ticket; convSAF merges the returned symbol rows
 * into PositionList, rebuilds the cells from the parsed position JSON and re-runs validation.
 * PositionMenuViewModel is built from one position row's key values and turns them into visibility
 * flags, order commands and labelled buttons. Its internal helpers post through postVMsg a message
 * that first closes the overlay content, then shows a popup or pushes a new
 * PositionDetailListViewModel on the same key-value owner.
 */
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using MELSALIN;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using Trading.Orders;

namespace MELSALIN.Model
{
	[Serializable]
	public partial class PositionDetailListViewModel : BasePositionDetailListViewModel
    {
        /// <summary>
        /// Key-value owner given to the base as well; it is the one the menu built this list from.
        /// </summary>
        internal IKVOwner kvOwner;

        /// <summary>
        /// Reference cell pointing back at this instance; the helper actions and convSAF reach the
        /// view model through its contents.
        /// </summary>
        internal FSharpRef<PositionDetailListViewModel> @this;

        internal ObservableCollection<PositionDetailListCellVM> detailList;

        internal JsonParseUtil.JsonParser<FSharpMap<string, Items.ObservableItems<ExpenesesItem>>> positionListParser;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal FSharpFunc<Unit, Unit> validate;

        internal ModelCommonUtil.OPTBtnVM _checkAllBtn;

        internal int initLevel;

        /// <summary>
        /// Every repayable row starts checked; the check-all button flips all repayable rows.
        /// </summary>
        public PositionDetailListViewModel(IKVOwner kvOwner) : base(kvOwner)
        {
            // Created empty and then aimed at this, so contents is set before any helper or
            // request callback can read it.
            this.@this = new FSharpRef<PositionDetailListViewModel>(null);
            this.@this.contents = this;
            this.kvOwner = kvOwner;
            // The list, parser and poster are the base's own, so the base's request, validation
            // and order command see the cells built here.
            detailList = base.detailList;
            positionListParser = base.positionListParser;
            postVMsg = base.postVMsg;
            // Validation runs through this action; convSAF invokes it once the cells are rebuilt.
            validate = new PositionCellFactory.ValidateAction { @this = this };
            // Yields a reference cell that starts at true and a setter for the IsAllCheck
            // property; the toggle action gets both, so it can read and set the shared check-all
            // state.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> isAllCheck = ToProp<bool>(true).Invoke("IsAllCheck");
            _checkAllBtn = new ModelCommonUtil.OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>(""), new PositionCellFactory.SelectAllToggleAction { @this = this, setIsAllCheck = isAllCheck.Item2, _isAllCheck = isAllCheck.Item1 });
            initLevel = 1;
        }

        /// <summary>
        /// Order matters: the current cells are read before anything else, because convSAF clears
        /// detailList later and the collected flags are the only record of them. The key values are
        /// loaded from posjt next, and the symbol-detail request goes out last with posjt and the
        /// flags carried by DetailSaveAction.
        /// </summary>
        public override void ConvF(JToken posjt)
        {
            // Filled by CellOrderCollector from the existing cells, keyed by string, and passed on
            // to the response handling.
            var dictPosKind = new Dictionary<string, bool>();
            var detailList = this.detailList;
            SeqModule.Iterate<PositionDetailListCellVM>(new PositionCellFactory.CellOrderCollector(dictPosKind), detailList);
            // Loads posjt's key values with no extra pairs and no commands.
            this.SetKVList(posjt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
            // The query asks only for Symbol, Exchange, SecurityType and CalculatedPrice of the
            // ticket's symbol; for a ticket whose ToString gives "X" it reads
            // "Symbols=X&_select=Symbol,Exchange,SecurityType,CalculatedPrice".
            string arg = "Symbols=" + base.Ticket.ToString() + "&_select=Symbol,Exchange,SecurityType,CalculatedPrice";
            // The endpoint is picked by modReqBySecT from the ticket's security type and the name
            // SymbolDetailListAll; UnitPassThrough is the second handler given to reqSA.
            RestUtil.reqSA(ModelCommonUtil.modReqBySecT.Invoke(base.Ticket.securityType, "SymbolDetailListAll"), arg, new PositionCellFactory.DetailSaveAction(this, posjt, dictPosKind), new PositionCellFactory.UnitPassThrough());
        }

        public ModelCommonUtil.OPTBtnVM CheckAllBtn
        {
            get
            {
                return this._checkAllBtn;
            }
        }

        public ICommand ToPositionRepaymentSpecifiedViewCmd
        {
            get
            {
                // Each read builds a new command around a new DetailOrderPopupAction.
                return VmUtil.toEverCmd(new PositionCellFactory.DetailOrderPopupAction(this));
            }
        }

        /// <summary>
        /// Handles the symbol-detail response: jt holds the result, posjt the position JSON from
        /// ConvF, d the flags collected there before the cells are replaced.
        /// </summary>
        internal void convSAF(JToken jt, JToken posjt, Dictionary<string, bool> d)
        {
            // The cast throws if ResultList is present but not a JSON array.
            var resultList = (JArray)jt["ResultList"];
            // Each result object becomes a sequence of string pairs, merged into the PositionList
            // key values with Symbol and Exchange as the key columns.
            this.@this.contents.UpdateKVLists<IEnumerable<Tuple<string, string>>>(SeqModule.Map<JToken, IEnumerable<Tuple<string, string>>>(new PositionCellFactory.JObjectFieldTuples(), resultList), "PositionList", null, Operators.CreateSequence(new string[]
				{
					"Symbol",
					"Exchange"
                }));
            // The collection is the base's own, so clearing here empties what the base sees too;
            // without it the new cells would be appended after the old ones.
            this.detailList.Clear();
            var parser = this.positionListParser;
            // Parses the position JSON into a map from string to observable expense items, which
            // AddDetailCells turns into cells using the saved flags.
            FSharpMap<string, Items.ObservableItems<ExpenesesItem>> transformed = JsonParseUtil.parse(parser, posjt);
            PositionCellFactory.AddDetailCells<Items.ObservableItems<ExpenesesItem>>(this, d, transformed);
            // Validation runs only after the cells exist, so it sees the new list.
            this.validate.Invoke(null);
        }
    }
	
    [Serializable]
	public class PositionMenuViewModel : MELSALIN.Model.Core.ViewModelBase
	{
		/// <summary>
		/// Quantity for the organize popup; when None, _toPosOrg does nothing because
		/// OptionModule.Iterate skips an empty option.
		/// </summary>
		internal FSharpOption<int> posOrgCntOpt;

		internal IKVOwner kvOwner;

		internal FSharpFunc<ViewMessage, Unit> postVMsg;

		internal MELSALIN.Model.BaseDef.Commodity commodity;

		internal string symbol;

		internal MELSALIN.Model.BaseDef.ExchangeCode exchange;

		internal MELSALIN.Model.BaseDef.SecT secT;

		internal string name;

		/// <summary>
		/// True only for a Buy position; the menu exposes it as ShinaUkeVisSub.
		/// </summary>
		internal MELSALIN.Common.CommonUtil.Subject<bool> _shinaUkeVis;

		internal bool isCash;

		internal MELSALIN.Model.BaseDef.Ticket ticket;

		/// <summary>
		/// Some only for Genbutsu and Sinyou positions, otherwise None; the board, 2WAY and chart
		/// order screens receive it.
		/// </summary>
		internal FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>> hensaiOpt;

		internal ICommand _toCashOrderBuyCmd;

		internal ICommand _toCashOrderSellCmd;

		internal ICommand _toOrderBuyCmd;
        internal ICommand _toOrderSellCmd;

		internal ICommand _toOrderHensaiCmd;

		internal ModelCommonUtil.OPTBtnVM _boardBVM;

		internal ModelCommonUtil.OPTBtnVM _ord2WayBVM;

		internal ModelCommonUtil.OPTBtnVM _chartOrdBVM;

		internal ModelCommonUtil.OPTBtnVM _toPosOrgBVM;

		internal ModelCommonUtil.OPTBtnVM _toBulletCancelBVM;

		internal ModelCommonUtil.OPTBtnVM _toBulletCloseBVM;

		internal ModelCommonUtil.OPTBtnVM _toSinaukeBVM;

		internal ModelCommonUtil.OPTBtnVM _toSinawatasiBVM;

		internal ModelCommonUtil.OPTBtnVM _toPositionDetailListVM;

		internal ICommand _symbolDetailExecute;

		internal ICommand _cancelExecute;

		internal int initLevel;

        /// <summary>
        /// Built for one row of the position list: the row's Commodity, Symbol, Exchange,
        /// SecurityType, SymbolName, Side, AccountType and MarginTradeType key values decide what
        /// the menu offers. posOrgCntOpt is the quantity the organize popup may close.
        /// </summary>
        public PositionMenuViewModel(IKVOwner kvOwner, FSharpOption<int> posOrgCntOpt)
        {
            this.posOrgCntOpt = posOrgCntOpt;
            this.kvOwner = kvOwner;
            postVMsg = new PositionListHelpers.PositionMenuPostVMsg(this);
            commodity = ModelCommonUtil.sToCmdy(kvOwner.KeyValues["Commodity"]);
            symbol = kvOwner.KeyValues["Symbol"];
            exchange = ModelCommonUtil.sToEx(kvOwner.KeyValues["Exchange"]);
            secT = ModelCommonUtil.kvSecT(kvOwner);
            name = kvOwner.KeyValues["SymbolName"];
            // int.Parse throws if the Side value is not an integer; the enum cast itself does no
            // range check.
            Side sd = (Side)int.Parse(kvOwner.KeyValues["Side"]);
            // A missing or empty option becomes None below: for example, no AccountType value
            // gives AccountType.None.
            FSharpOption<int> accTOpt = BasePositionDetailListViewModel.kvIntOpt(kvOwner, "AccountType");
            FSharpOption<int> mrgnTTOpt = BasePositionDetailListViewModel.kvIntOpt(kvOwner, "MarginTradeType");
            MELSALIN.Model.BaseDef.AccountType accT = accTOpt != null ? (MELSALIN.Model.BaseDef.AccountType)accTOpt.Value : MELSALIN.Model.BaseDef.AccountType.None;
            MELSALIN.Model.BaseDef.MarginTerm mrgnTT = mrgnTTOpt != null ? (MELSALIN.Model.BaseDef.MarginTerm)mrgnTTOpt.Value : MELSALIN.Model.BaseDef.MarginTerm.None;
            // A bought margin position is taken up (品受), a sold one delivered (品渡).
            _shinaUkeVis = new MELSALIN.Common.CommonUtil.Subject<bool>(sd == Side.Buy);
            isCash = commodity == MELSALIN.Model.BaseDef.Commodity.Genbutsu;
            ticket = new MELSALIN.Model.BaseDef.Ticket(secT, symbol, exchange);
            // Cash and margin positions hand their account type and margin term to the order
            // screens; other commodities open them as new orders.
            hensaiOpt = commodity == MELSALIN.Model.BaseDef.Commodity.Genbutsu || commodity == MELSALIN.Model.BaseDef.Commodity.Sinyou
                ? FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>.Some(new Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>(accT, mrgnTT))
                : null;
            // Each command is built once here and returned by its property, unlike the detail
            // list's order command.
            _toCashOrderBuyCmd = VmUtil.toEverCmd(new PositionListHelpers.BuyCashOrderPanel { @this = this });
            _toCashOrderSellCmd = VmUtil.toEverCmd(new PositionListHelpers.SellCashOrderPanel { @this = this, accT = accT });
            _toOrderBuyCmd = VmUtil.toEverCmd(new PositionListHelpers.BuyMarginOrderPanel { @this = this });
            _toOrderSellCmd = VmUtil.toEverCmd(new PositionListHelpers.SellMarginOrderPanel { @this = this });
            _toOrderHensaiCmd = VmUtil.toEverCmd(new PositionListHelpers.RepayMarginOrderPanel { @this = this, sd = sd, accT = accT, mrgnTT = mrgnTT });
            // Each button gets its own label subject and its action.
            Func<string, FSharpFunc<Unit, Unit>, ModelCommonUtil.OPTBtnVM> btn = (nm, f) => new ModelCommonUtil.OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>(nm), f);
            _boardBVM = btn("板注文", new PositionListHelpers.OpenOrderBoard { @this = this });
            _ord2WayBVM = btn("2WAY注文", new PositionListHelpers.OpenOrder2Way { @this = this });
            _chartOrdBVM = btn("チャート注文", new PositionListHelpers.OpenChartOrder { @this = this });
            _toPosOrgBVM = btn("建玉整理", new PositionListHelpers.OpenPosOrg { @this = this });
            _toBulletCancelBVM = btn("一括取消", new PositionListHelpers.OpenBulletCancel { @this = this });
            _toBulletCloseBVM = btn("一括返済", new PositionListHelpers.OpenBulletClose { @this = this });
            _toSinaukeBVM = btn("品受", new PositionListHelpers.ShowShinaShinaFirst { @this = this });
            _toSinawatasiBVM = btn("品渡", new PositionListHelpers.ShowShinaShinaSecond { @this = this });
            _toPositionDetailListVM = btn("保有銘柄明細", new PositionListHelpers.OpenPositionDetailList { @this = this });
            _symbolDetailExecute = VmUtil.toEverCmd(new PositionListHelpers.NavigateToSymbolDetail { @this = this });
            _cancelExecute = VmUtil.toEverCmd(new PositionListHelpers.CloseOverwrapContent { @this = this });
            initLevel = 1;
        }

        public MELSALIN.Model.BaseDef.Commodity Commodity
        {
            get
            {
                return this.commodity;
            }
        }

        public bool CashVisible
        {
            get
            {
                return this.isCash;
            }
        }

        /// <summary>
        /// Each read switches on commodity, so the result follows the value set in the constructor.
        /// </summary>
        public bool DerivVisible
        {
            get
            {
                // True only for the futures and option kinds listed; every other commodity hides
                // the derivative rows.
                MELSALIN.Model.BaseDef.Commodity commodity = this.commodity;
                Commodity commodity3 = commodity;
                switch (commodity3)
                {
                    case Commodity.Sakimono:
                    case Commodity.Option:
                        {
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }
            }
        }

        /// <summary>
        /// True only for Tfx and CFD; every other commodity hides these rows.
        /// </summary>
        public bool FXCFDVisible
        {
            get
            {
                MELSALIN.Model.BaseDef.Commodity commodity = this.commodity;
                Commodity commodity3 = commodity;
                switch (commodity3)
                {
                    case Commodity.Tfx:
                    case Commodity.CFD:
                        {
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }
            }
        }

        public MELSALIN.Common.CommonUtil.Subject<bool> ShinaUkeVisSub
        {
            get
            {
                return this._shinaUkeVis;
            }
        }

        public ICommand ToCashOrderBuyCmd
        {
            get
            {
                return this._toCashOrderBuyCmd;
            }
        }

        public ICommand ToCashOrderSellCmd
        {
            get
            {
                return this._toCashOrderSellCmd;
            }
        }

        public ICommand ToOrderBuyCmd
        {
            get
            {
                return this._toOrderBuyCmd;
            }
        }

        public ICommand ToOrderSellCmd
        {
            get
            {
                return this._toOrderSellCmd;
            }
        }

        public ICommand ToOrderHensaiCmd
        {
            get
            {
                return this._toOrderHensaiCmd;
            }
        }

        public ModelCommonUtil.OPTBtnVM Margin2WayBVM
        {
            get
            {
                return this._ord2WayBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM BoardBVM
        {
            get
            {
                return this._boardBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ChartOrdBVM
        {
            get
            {
                return this._chartOrdBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ToPositionOrganizeBVM
        {
            get
            {
                return this._toPosOrgBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ToBulletCancelBVM
        {
            get
            {
                return this._toBulletCancelBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ToBulletCloseBVM
        {
            get
            {
                return this._toBulletCloseBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ToPositionDetailListVM
        {
            get
            {
                return this._toPositionDetailListVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ToShinaukeBVM
        {
            get
            {
                return this._toSinaukeBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ToShinawatasiBVM
        {
            get
            {
                return this._toSinawatasiBVM;
            }
        }

        /// <summary>
        /// Together with the two properties below, at most one is true: 2WAY on and board off shows
        /// 2WAY (not for Option), board on and 2WAY off shows board, both on shows the combined
        /// entry, both off shows none.
        /// </summary>
        public bool Is2WayVisible
        {
            get
            {
                return Environment.enable2WayOrd && this.commodity != MELSALIN.Model.BaseDef.Commodity.Option && !Environment.enableBoardOrd;
            }
        }

        public bool IsBoardVisible
        {
            get
            {
                return !Environment.enable2WayOrd && Environment.enableBoardOrd;
            }
        }

        public bool Is2WayBoardVisible
        {
            get
            {
                return Environment.enable2WayOrd && Environment.enableBoardOrd;
            }
        }

        public ICommand SymbolDetailExecute
        {
            get
            {
                return this._symbolDetailExecute;
            }
        }

        public ICommand CancelExecute
        {
            get
            {
                return this._cancelExecute;
            }
        }

        /// <summary>
        /// The menu always requires a logged-in session.
        /// </summary>
        public override bool HaveToLogin()
        {
            return true;
        }

        /// <summary>
        /// Reads any key from the row the menu was built for.
        /// </summary>
        internal string GetKvValue(string key)
        {
            return this.kvOwner.KeyValues[key];
        }

        /// <summary>
        /// The popup rides inside the close message, so the overlay is closed first and the popup
        /// shown after it.
        /// </summary>
        internal void closeAndShowAsPopup(MELSALIN.Model.Core.ViewModelBase vm)
        {
            this.postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsPopup(vm)));
        }

        /// <summary>
        /// side and cMrgn come from the calling action; the order panel opens with no preset price.
        /// </summary>
        internal void _toOrderPanel(FSharpOption<Side> side, CashMrgn cMrgn, FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>> hensaiOpt)
        {
            this.closeAndShowAsPopup(OrderPanelsUtil.toOrderPanelVM(this.commodity, this.ticket, side, cMrgn, hensaiOpt, OrderUtil.OrdPrice.OPNone));
        }

        internal void _toOrderBoard()
        {
            // hensaiOpt is wrapped in a further Some, so the board always receives Some even when
            // hensaiOpt itself is None; the chart order below gets it unwrapped.
            this.closeAndShowAsPopup(new OrderFullBoardVM(this.commodity, this.ticket, FSharpOption<FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>>.Some(this.hensaiOpt)));
        }

        internal void _toOrder2WAY()
        {
            this.closeAndShowAsPopup(new Order2WayVM(this.commodity, this.ticket, FSharpOption<FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>>.Some(this.hensaiOpt)));
        }

        internal void _toChartOrder()
        {
            this.closeAndShowAsPopup(new ChartOrderVM(this.commodity, this.ticket, this.hensaiOpt));
        }

        internal void _toPosOrg()
        {
            // Shows the organize popup with the count only when posOrgCntOpt has a value.
            OptionModule.Iterate<int>(new PositionListHelpers.ShowOrganizePopup(this), this.posOrgCntOpt);
        }

        internal void _toBulletCancel()
        {
            // Bulk cancel and bulk close get commodity, security type, symbol and name rather than
            // the ticket.
            BulletCancelVM newVMCloseOverwrapFromContentThen = new BulletCancelVM(this.commodity, this.secT, this.symbol, this.name);
            this.closeAndShowAsPopup(newVMCloseOverwrapFromContentThen);
        }

        internal void _toBulletClose()
        {
            BulletCloseVM newVMCloseOverwrapFromContentThen = new BulletCloseVM(this.commodity, this.secT, this.symbol, this.name);
            this.closeAndShowAsPopup(newVMCloseOverwrapFromContentThen);
        }

        internal void _toPositionDetailList()
        {
            // Pushes onto navigation instead of showing a popup; each press builds a new detail
            // list on the same key-value owner.
            this.postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsNavPush(new PositionDetailListViewModel(this.kvOwner))));
        }
    }
}
