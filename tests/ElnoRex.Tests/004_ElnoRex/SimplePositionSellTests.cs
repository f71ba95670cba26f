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
    public class SimplePositionSellTests {
        // The popup reads the password-save mode from the user settings.
        sealed class Settings : Setting.ISettingMgr {
            public Setting.UserSetting UserSetting { get; } = new Setting.UserSetting(null, false, null, PassSaveMode.PSOff, false,
                AccountType.Tokutei, AccountType.Ippan, SeidoIppan.Ippan, null, ClosePosT.DateOld, null, ClosePosT.DateOld, ClosePosT.DateOld,
                null, null, MarginTerm.SeidoShinyou, false, false, false);
            public Setting.GlobalSetting GlobalSetting => throw new NotSupportedException();
            public IObservable<Setting.GlobalSetting> GlobalSettingOb => throw new NotSupportedException();
            public void UpdGlobalSetting(IEnumerable<string> keys, Setting.GlobalSetting g) => throw new NotSupportedException();
            public IObservable<FSharpOption<Setting.UserSetting>> UserSettingOptOb => throw new NotSupportedException();
            public void UpdUserSetting(IEnumerable<string> keys, Setting.UserSetting u) => throw new NotSupportedException();
            public event FSharpHandler<Tuple<IEnumerable<string>, Setting.UserSetting>> UserSettingChanged { add { } remove { } }
            public event FSharpHandler<Tuple<IEnumerable<string>, Setting.GlobalSetting>> GlobalSettingChanged { add { } remove { } }
            public FSharpOption<User> CurUserOpt => null;
            public IEvent<FSharpHandler<Unit>, Unit> CurUserChanged => throw new NotSupportedException();
        }

        // 300 held at a total of 300,000 (1,000 a share), 100 of them already held back by orders.
        static readonly MELSALIN.Model.CommonType.PosSum Pos = new MELSALIN.Model.CommonType.PosSum(AccountType.Tokutei, Side.Buy, MarginTerm.None, 300m, 100m, 300000m, 1000m);

        static SimpleOrderVM Popup() {
            MELSALIN.Services.regist<Setting.ISettingMgr>(new Settings());
            var vm = new SimpleOrderVM(SimpleOrdMode.NewSOMSell(Pos), SecT.Kabushiki, "7203", ExchangeCode.Tse);
            vm._tradingUnitSub.Value = 100m;
            vm._qtyUnitNameSub.Value = "株";
            vm._priceUnitNameSub.Value = "円";
            return vm;
        }

        static Order Base() => new Order(ExecM.Normal, "", false, "7203", ExchangeCode.Tse, SecT.Kabushiki, Side.Sell, CashMrgn.Genbutsu,
            MarginTerm.None, OrderType.Zaraba, PriceT.Nariyuki, 0m, 200m, null, null, null, null, TIForce.Tuujou, 0, null, AccountType.Tokutei, OrdRoute.General);

        [Fact]
        public void ProfitAndLossBoxesGiveALimitWithAStopLossTrigger() {
            var vm = Popup();
            Assert.Equal(200m, vm.pToUnitQty(Pos));
            // the boxes take amounts for the whole sellable quantity: 10,000 over 200 shares is 50 a share
            vm._useProfitSub.Value = true; vm._profitNBox.NumOpt = FSharpOption<decimal>.Some(10000m);
            vm._useLossSub.Value = true; vm._lossNBox.NumOpt = FSharpOption<decimal>.Some(6000m);
            var (order, text, price) = vm.sellOrd(Pos, Base(), 990m);
            Assert.Equal(PriceT.Sasine, order.PriceT);
            Assert.Equal(1050m, order.Price);
            Assert.Equal(1050m, price);
            var stop = Assert.IsType<Trigger.TrgStopLossMarket>(order.TriggerOpt.Value);
            Assert.Equal(970m, stop.price);
            Assert.Equal("この注文は儲け:指値1,050円、損:逆指値970円以下になったら成行(200株)で発注します。", text);

            // only the stop-loss box: a market order that waits for the stop price
            vm._useProfitSub.Value = false;
            var (lossOnly, lossText, _) = vm.sellOrd(Pos, Base(), 990m);
            Assert.Equal(PriceT.Nariyuki, lossOnly.PriceT);
            Assert.Equal(970m, Assert.IsType<Trigger.TrgStopPx>(lossOnly.TriggerOpt.Value).price);
            Assert.StartsWith("※この注文は逆指値970円以下", lossText);
        }

        [Fact]
        public void NoConditionSellsAtMarketTodayAndATickedEmptyBoxIsRefused() {
            var vm = Popup();
            var (order, text, price) = vm.sellOrd(Pos, Base(), 990m);
            Assert.Equal(PriceT.Nariyuki, order.PriceT);
            Assert.Equal(0m, order.Price);
            Assert.Null(order.TriggerOpt);
            Assert.Equal(1, order.ExpireDay);
            Assert.Equal(990m, price);
            Assert.Equal("※この注文は成行(200株)で発注します。", text);

            // a ticked take-profit box with no amount is rejected instead of falling back to market
            vm._useProfitSub.Value = true;
            Assert.Throws<Exception>(() => vm.sellOrd(Pos, Base(), 990m));
        }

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
            MELSALIN.Services.regist<Setting.ISettingMgr>(new Settings());
            var posted = new List<ViewMessage>();
            var post = FuncConvert.FromFunc<ViewMessage, Unit>(m => { posted.Add(m); return null; });
            new SimplePositionListCellVM(post, Row("300")).ToSellOrderCmd.Execute(null);
            var popup = Assert.IsType<ViewMessage.VMShowAsPopup2>(Assert.Single(posted));
            var vm = Assert.IsType<SimpleOrderVM>(popup.vm);
            Assert.Equal(Side.Sell, vm.Side);
            Assert.False(vm.ToOrderListVisible);
            Assert.Equal("7203", vm.symbol);
            Assert.Equal(ExchangeCode.Tse, vm.ex);
            var pos = Assert.IsType<SimpleOrdMode.SOMSell>(vm.mode).Position;
            Assert.Equal(300m, pos.LeavesQty);
            Assert.Equal(100m, pos.HoldQty);
            Assert.Equal(300000m, pos.TotalPositionVal);

            // a row whose quantity does not parse opens nothing
            posted.Clear();
            new SimplePositionListCellVM(post, Row("--")).ToSellOrderCmd.Execute(null);
            Assert.Empty(posted);
        }
    }
}
