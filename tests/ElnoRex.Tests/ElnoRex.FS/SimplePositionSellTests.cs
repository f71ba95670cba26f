/*
 * Drives the simple order popup's view model directly rather than through its page. Popup
 * registers the settings stub, builds a buy or a sell for a position, and sets the trade unit,
 * unit names and a one-tick group through internal subjects. sellOrd turns the profit and loss
 * boxes into an order, its confirmation text and a price, while init decides whether the position
 * can be sold at all. Row tests build key-value owners as the server sends them and collect what
 * their commands post. Services and the tick-group map are process-wide, which is why the class
 * sits in the Forms collection.
 */
using System;
using System.Collections.Generic;
using ElnoRex.FS;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Xunit;
using Order = MELSALIN.Model.OrderUtil.Order;
using Trigger = MELSALIN.Model.OrderUtil.Trigger;

namespace ElnoRex.Tests.ElnoRexFS {
    // The simple sell popup (opened from a position row) turns the take-profit / stop-loss boxes
    // into the order it sends and the confirmation text it shows.
    [Collection("Forms")]
    public class SimplePositionSellTests {
        // 300 held at a total of 300,000 (1,000 a share), 100 of them already held back by orders.
        static readonly MELSALIN.Model.CommonType.PosSum Pos = new MELSALIN.Model.CommonType.PosSum(AccountType.Tokutei, Side.Buy, MarginTerm.None, 300m, 100m, 300000m, 1000m);

        /// <summary>
        /// A null pos gives a buy popup; a position gives a sell for it. Each call re-registers the
        /// settings stub and adds T004 to the shared tick map.
        /// </summary>
        static SimpleOrderVM Popup(MELSALIN.Model.CommonType.PosSum pos = null) {
            MELSALIN.Services.regist<Setting.ISettingMgr>(new PassSaveSettings());
            var vm = new SimpleOrderVM(pos == null ? SimpleOrdMode.SOMBuy : SimpleOrdMode.NewSOMSell(pos), SecT.Kabushiki, "7203", ExchangeCode.Tse);
            // A 100-share unit: the popup counts quantity in units, so 200 shares show as 2.
            vm._tradingUnitSub.Value = 100m;
            vm._qtyUnitNameSub.Value = "株";
            vm._priceUnitNameSub.Value = "円";
            // the take-profit / stop-loss boxes step by the ticks of the symbol's tick group
            MELSALIN.Model.GlobalStatus._grpToTSInfosMap = MELSALIN.Model.GlobalStatus._grpToTSInfosMap.Add("T004",
                new[] { new MELSALIN.Model.CommonType.TickSizeInfo(null, null, 1m) });
            vm._tickSizeGrp = "T004";
            return vm;
        }

        /// <summary>
        /// A template sell of 200 at market with price 0 and no trigger; sellOrd fills in price
        /// type, price and trigger from the boxes.
        /// </summary>
        static Order Base() => new Order(ExecM.Normal, "", false, "7203", ExchangeCode.Tse, SecT.Kabushiki, Side.Sell, CashMrgn.Genbutsu,
            MarginTerm.None, OrderType.Zaraba, PriceT.Nariyuki, 0m, 200m, null, null, null, null, TIForce.Tuujou, 0, null, AccountType.Tokutei, OrdRoute.General);

        [Fact]
        public void ProfitAndLossBoxesGiveALimitWithAStopLossTrigger() {
            var vm = Popup(Pos);
            // 300 held minus 100 held back leaves 200 sellable.
            Assert.Equal(200m, vm.pToUnitQty(Pos));
            // the boxes take amounts for the whole sellable quantity: 10,000 over 200 shares is 50 a share
            vm._useProfitSub.Value = true; vm._profitNBox.NumOpt = FSharpOption<decimal>.Some(10000m);
            vm._useLossSub.Value = true; vm._lossNBox.NumOpt = FSharpOption<decimal>.Some(6000m);
            // 990 is the current price; with a profit box the returned price is the limit instead.
            var (order, text, price) = vm.sellOrd(Pos, Base(), 990m);
            Assert.Equal(PriceT.Sasine, order.PriceT);
            // The 1,000 average price plus 50 a share gives the 1,050 limit.
            Assert.Equal(1050m, order.Price);
            Assert.Equal(1050m, price);
            // With both boxes ticked the stop leg is a stop-loss-market trigger on the limit
            // order.
            var stop = Assert.IsType<Trigger.TrgStopLossMarket>(order.TriggerOpt.Value);
            // 6,000 over 200 shares is 30 a share: 1,000 minus 30 gives 970.
            Assert.Equal(970m, stop.price);
            Assert.Equal("この注文は儲け:指値1,050円、損:逆指値970円以下になったら成行(200株)で発注します。", text);

            // only the stop-loss box: a market order that waits for the stop price
            vm._useProfitSub.Value = false;
            var (lossOnly, lossText, _) = vm.sellOrd(Pos, Base(), 990m);
            Assert.Equal(PriceT.Nariyuki, lossOnly.PriceT);
            // With the limit gone the trigger type changes to a plain stop price.
            Assert.Equal(970m, Assert.IsType<Trigger.TrgStopPx>(lossOnly.TriggerOpt.Value).price);
            Assert.StartsWith("※この注文は逆指値970円以下", lossText);
        }

        [Fact]
        public void NoConditionSellsAtMarketTodayAndATickedEmptyBoxIsRefused() {
            var vm = Popup(Pos);
            var (order, text, price) = vm.sellOrd(Pos, Base(), 990m);
            Assert.Equal(PriceT.Nariyuki, order.PriceT);
            Assert.Equal(0m, order.Price);
            Assert.Null(order.TriggerOpt);
            // With no condition the order lasts one day and the returned price falls back to the
            // 990 passed in.
            Assert.Equal(1, order.ExpireDay);
            Assert.Equal(990m, price);
            Assert.Equal("※この注文は成行(200株)で発注します。", text);

            // a ticked take-profit box with no amount is rejected instead of falling back to market
            vm._useProfitSub.Value = true;
            // NumOpt is still None, and Assert.Throws matches only the exact Exception type.
            Assert.Throws<Exception>(() => vm.sellOrd(Pos, Base(), 990m));
        }

        /// <summary>
        /// Runs init to completion on this thread; the null timeout and token take F#'s defaults.
        /// </summary>
        static MELSALIN.Common.CommonUtil.ResultCommon<Unit, string> Start(SimpleOrderVM vm) =>
            FSharpAsync.RunSynchronously(vm.init(), null, null);

        /// <summary>
        /// A buy position of leaves shares at 1,000 each, hold of them reserved.
        /// </summary>
        static MELSALIN.Model.CommonType.PosSum Held(decimal leaves, decimal hold) =>
            new MELSALIN.Model.CommonType.PosSum(AccountType.Tokutei, Side.Buy, MarginTerm.None, leaves, hold, leaves * 1000m, 1000m);

        [Fact]
        public void StartRefusesAReservedOrOddLotPositionAndWiresTheConfirmationText() {
            // everything already held back by a pending sell order
            var reserved = Assert.IsType<MELSALIN.Common.CommonUtil.ResultCommon<Unit, string>.Error>(Start(Popup(Held(100m, 100m))));
            Assert.StartsWith("売却注文中のため", reserved.Item);
            // 50 free shares with a 100-share unit
            var oddLot = Assert.IsType<MELSALIN.Common.CommonUtil.ResultCommon<Unit, string>.Error>(Start(Popup(Held(150m, 100m))));
            Assert.StartsWith("単元未満株の売却はできません", oddLot.Item);

            var vm = Popup(Pos);
            // Pos has 200 free shares, two units, and the quantity starts at all of them.
            Assert.True(Start(vm).IsSuccess);
            Assert.Equal(2m, vm.NumSub.Value);
            // The profit box stays disabled until its tick is set through the public UseProfitSub.
            Assert.False(vm._profitNBox.EnableSub.Value);
            vm.UseProfitSub.Value = true;
            Assert.True(vm._profitNBox.EnableSub.Value);
            vm._profitNBox.NumOpt = FSharpOption<decimal>.Some(10000m);
            // The text follows the box at once; the joining word stays empty while only one
            // condition is set.
            Assert.Equal("儲け:指値1,050円", vm.ComplProfitSSub.Value);
            Assert.Equal("", vm.ComplOrSSub.Value);
            vm.UseLossSub.Value = true;
            vm._lossNBox.NumOpt = FSharpOption<decimal>.Some(6000m);
            Assert.Equal("損:逆指値970円以下", vm.ComplLossSSub.Value);
            Assert.Equal("又は", vm.ComplOrSSub.Value);
        }

        [Fact]
        public void BuyStartsAtOneUnitAndPricesTheQuantity() {
            var vm = Popup();
            // A buy shows the link to the order list; a sell from a position does not.
            Assert.True(vm.ToOrderListVisible);
            Assert.True(Start(vm).IsSuccess);
            Assert.Equal(1m, vm.NumBoxVM.NumOpt.Value);
            vm._curPriceOptSub.Value = FSharpOption<decimal>.Some(1500m);
            vm.NumBoxVM.NumOpt = FSharpOption<decimal>.Some(2m);
            // 2 units times 100 shares times 1,500 gives 300,000, shown with a thousands
            // separator.
            Assert.Equal("300,000", vm.TotalAmountSub.Value);
            Assert.Equal(2m, vm.NumSub.Value);
            // an emptied box blanks the amount and counts as no quantity
            vm.NumBoxVM.NumOpt = null;
            Assert.Equal("", vm.TotalAmountSub.Value);
            Assert.Equal(0m, vm.NumSub.Value);
        }

        /// <summary>
        /// Only LeavesQty varies; PositionValue and PositionPrice match Pos.
        /// </summary>
        static KVOwner Row(string leavesQty) {
            var kvo = new KVOwner();
            ((IKVOwner)kvo).SetKV(new[] {
                Tuple.Create("AccountType", "2"), Tuple.Create("Side", "2"), Tuple.Create("MarginTradeType", "0"),
                Tuple.Create("LeavesQty", leavesQty), Tuple.Create("HoldQty", "100"), Tuple.Create("PositionValue", "300000"),
                Tuple.Create("PositionPrice", "1000"), Tuple.Create("SecurityType", "1"), Tuple.Create("Symbol", "7203"), Tuple.Create("Exchange", "1") });
            return kvo;
        }

        [Fact]
        public void APositionRowOpensTheSellPopupForItsOwnPosition() {
            MELSALIN.Services.regist<Setting.ISettingMgr>(new PassSaveSettings());
            var posted = new List<ViewMessage>();
            var post = FuncConvert.FromFunc<ViewMessage, Unit>(m => { posted.Add(m); return null; });
            // The command posts exactly one popup message, carrying the sell view model.
            new SimplePositionListCellVM(post, Row("300")).ToSellOrderCmd.Execute(null);
            var popup = Assert.IsType<ViewMessage.VMShowAsPopup2>(Assert.Single(posted));
            var vm = Assert.IsType<SimpleOrderVM>(popup.vm);
            Assert.Equal(Side.Sell, vm.Side);
            Assert.False(vm.ToOrderListVisible);
            Assert.Equal("7203", vm.symbol);
            Assert.Equal(ExchangeCode.Tse, vm.ex);
            // The position is parsed from the row's strings into decimals.
            var pos = Assert.IsType<SimpleOrdMode.SOMSell>(vm.mode).Position;
            Assert.Equal(300m, pos.LeavesQty);
            Assert.Equal(100m, pos.HoldQty);
            Assert.Equal(300000m, pos.TotalPositionVal);

            // a row whose quantity does not parse opens nothing
            posted.Clear();
            // A LeavesQty of "--" does not parse as a number, so the command posts nothing.
            new SimplePositionListCellVM(post, Row("--")).ToSellOrderCmd.Execute(null);
            Assert.Empty(posted);
        }
        [Fact]
        public void TheListPairsItsPositionsAndOffersTheOrderList() {
            ElnoRex.Tests.AppCommonTests.FormsTestPlatform.Init();
            // ??= keeps a hook set earlier, and otherwise runs each action inline on the calling
            // thread.
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            MELSALIN.Services.regist<Setting.ISettingMgr>(new PassSaveSettings());
            // Registered before the list is built, together with the foreign settings and coach
            // mark services below.
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ElnoRex.Tests.ViewsTests.ViewTestScope.OverNoFiles<MELSALIN.Model.ForeignSetting.ForeignSettingMgr>());
            MELSALIN.Services.regist<System.Threading.Tasks.Task<CoachMark.ICoachMarkMgr>>(System.Threading.Tasks.Task.FromResult<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMarkMgr()));
            var list = new SimplePositionListViewModel();
            var posted = new List<ViewMessage>();
            list.postVMsg = FuncConvert.FromFunc<ViewMessage, Unit>(m => { posted.Add(m); return null; });

            // three positions make two rows, the second with its right half hidden
            foreach (var q in new[] { "300", "200", "100" }) list.ResultList.Add(Row(q));
            Assert.Equal(2, list.PairList.Count);
            Assert.False(list.PairList[1].CellRVisibleSub.Value);
            // The lone cell of the second pair is the third position, 100.
            list.PairList[1].CellL.ToSellOrderCmd.Execute(null);
            var sell = Assert.IsType<SimpleOrderVM>(Assert.IsType<ViewMessage.VMShowAsPopup2>(Assert.Single(posted)).vm);
            Assert.Equal(100m, Assert.IsType<SimpleOrdMode.SOMSell>(sell.mode).Position.LeavesQty);

            posted.Clear();
            list.ToOrderListCmd.Execute(null);
            // The order list opens with VMShowAsPopup, unlike the sell popup's VMShowAsPopup2.
            Assert.IsType<SimpleOrderListViewModel>(Assert.IsType<ViewMessage.VMShowAsPopup>(Assert.Single(posted)).vm);
        }
    }
}
