/*
 * Tests the checks the order panel runs on its input. Each check from OrderUtil or RepUtil is run
 * through CommonUtil.runCheck, and the test matches the CheckResult case with Assert.IsType:
 * ChkSuc carries the value, ChkErr carries messages in Item2, and ChkFatal carries messages in
 * Item. The aliases CR and OR name CheckResult over decimal and over Order so those cases can be
 * named briefly. SpotSell builds a spot stock sell through orderBase with a position lookup the
 * test controls, and the replace test reads the trigger that ocoTrgPriceRep puts on a Replace.
 */
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Core;
using Xunit;
using CR = MELSALIN.Common.CommonUtil.CheckResult<decimal>;
using PosSum = MELSALIN.Model.CommonType.PosSum;
using OR = MELSALIN.Common.CommonUtil.CheckResult<MELSALIN.Model.OrderUtil.Order>;

namespace ElnoRex.Tests.MELSALINModel {
    // The checks the order panel runs before it confirms an order (OrderUtil's, through
    // CommonUtil.check as OrderPanelHelpers chains them).
    public class OrderInputCheckTests {
        [Fact]
        public void AnEmptyOrZeroQuantityIsRejectedEachWithItsOwnMessage() {
            // A missing quantity (None passed as null) gets the "please enter" message, which
            // differs from the zero case below.
            Assert.Equal(new[] { "数量を入力してください。" }, Assert.IsType<CR.ChkErr>(CommonUtil.runCheck(OrderUtil.priceChk(null, "数量"))).Item2);
            Assert.Equal(new[] { "数量に0以上の数値を入力してください。" },
                Assert.IsType<CR.ChkErr>(CommonUtil.runCheck(OrderUtil.priceChk(FSharpOption<decimal>.Some(0m), "数量"))).Item2);
            // A positive quantity passes, and ChkSuc returns that same value.
            Assert.Equal(100m, Assert.IsType<CR.ChkSuc>(CommonUtil.runCheck(OrderUtil.priceChk(FSharpOption<decimal>.Some(100m), "数量"))).Item);
        }

        /// <summary>
        /// The lookup answers only for Side.Buy and only when held is non-null. The success case
        /// below shows that this is the side orderBase asks about for a sell, and passing null
        /// makes the symbol look unheld.
        /// </summary>
        static CommonUtil.CheckResult<OrderUtil.Order> SpotSell(decimal qty, PosSum held) =>
            CommonUtil.runCheck(OrderUtil.orderBase(Commodity.Genbutsu, CashMrgn.Genbutsu, "7203", ExchangeCode.Tse, qty, Side.Sell,
                SecT.Kabushiki, 0, AccountType.Ippan, ClosePosT.None,
                FuncConvert.FromFunc<Side, FSharpOption<PosSum>>(s => s == Side.Buy && held != null ? FSharpOption<PosSum>.Some(held) : null),
                MarginTerm.None, null, OrdRoute.OrdPanel));

        [Fact]
        public void ASpotSellMayNotExceedTheHoldingLessWhatIsHeld() {
            // By the test's name, 500 held less 200 already tied up leaves 300 sellable, so 300
            // passes and 301 is fatal.
            var held = new PosSum(AccountType.Tokutei, Side.Buy, MarginTerm.None, 500m, 200m, 0m, 0m);
            var ok = Assert.IsType<OR.ChkSuc>(SpotSell(300m, held)).Item;
            Assert.Equal(300m, ok.Qty);
            // The account type comes from the position (Tokutei), not from the Ippan passed to
            // orderBase.
            Assert.Equal(AccountType.Tokutei, ok.AccountType);
            Assert.Equal(new[] { "売却可能な数量で指定してください。" }, Assert.IsType<OR.ChkFatal>(SpotSell(301m, held)).Item);
            Assert.Equal(new[] { "この銘柄の残高はありません。" }, Assert.IsType<OR.ChkFatal>(SpotSell(1m, null)).Item);
        }

        [Fact]
        public void AnOCOReplaceSendsTheStopLossWhenOnlyItsKindChangesAndNoneWhenNothingChanges() {
            // A working order's stop loss: a market order at 500.
            var cond = new RepTrgOrdCond("", "", "", "", "", OrderUtil.sLossM, "", "500", "", "", "", PriceT.Nariyuki);
            // The info carries cond as the working order's trigger condition, which the replace is
            // compared against.
            var info = new RepPanelInfo(null, "", 0m, 0m, System.Tuple.Create(0m, 0m), Side.Sell, SecT.Kabushiki, "", cond, CashMrgn.Genbutsu,
                OrderType.Zaraba, PriceT.Sasine, 1000m, 100m, DiagnosticCode.CodeE0106, 0, AccountType.Tokutei);
            var rep = new OrderUtil.Replace("00000001", "2468", SecT.Kabushiki, ExecM.Normal, null, null, null, null, OrdRoute.OrdPanel, null);
            // Each call builds a fresh view model with the same trigger price of 500. Choice1Of2
            // (DouneTeisei) selects a limit and Choice2Of2 (Nari) selects market.
            FSharpOption<OrderUtil.Trigger> Sent(bool limit) {
                var vm = new TriggerOrderCondVM(new CommonUtil.Subject<string>(""), new CommonUtil.Subject<string>(""), FSharpFunc<ViewMessage, Unit>.FromConverter(_ => null));
                vm.TrgNumBoxVM.NumOpt = FSharpOption<decimal>.Some(500m);
                vm.PTSub.Value = limit ? FSharpChoice<ModelCommonUtil.DouneTeisei, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.DouneTeisei.Instance)
                    : FSharpChoice<ModelCommonUtil.DouneTeisei, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
                return Assert.IsType<CommonUtil.CheckResult<OrderUtil.Replace>.ChkSuc>(CommonUtil.runCheck(RepUtil.ocoTrgPriceRep(info, vm, rep))).Item.TriggerOpt;
            }
            // A limit differs from the working market stop loss, so a TrgStopLossLimit at 500 is
            // sent. Market matches it, so TriggerOpt is None (null).
            var kindChanged = Sent(true);
            Assert.NotNull(kindChanged);
            Assert.Equal(500m, Assert.IsType<OrderUtil.Trigger.TrgStopLossLimit>(kindChanged.Value).price);
            Assert.Null(Sent(false));
        }
    }
}
