using ElnoRex.FS;
using MELSALIN.Model.BaseDef;
using Xunit;
using static MELSALIN.Common.CommonUtil;

namespace ElnoRex.Tests.ElnoRexFSTests {
    public class SimpleOrderTests {
        static CheckResult<AccountType> Run(SimpleOrdMode mode, AccountType genAccT) =>
            SimpleOrderUtil.simpleOrdAccTChk(mode, genAccT).Item.Invoke(null);

        [Fact]
        public void SimpleBuyTakesTheSpotAccountTypeOfTheSettings() {
            var ok = Assert.IsType<CheckResult<AccountType>.ChkSuc>(Run(SimpleOrdMode.SOMBuy, AccountType.Tokutei));
            Assert.Equal(AccountType.Tokutei, ok.Item);
            // a buy with no spot account type set is refused, naming the missing setting
            var err = Assert.IsType<CheckResult<AccountType>.ChkErr>(Run(SimpleOrdMode.SOMBuy, AccountType.None));
            Assert.Contains("現物口座区分", err.Item2);
        }

        [Fact]
        public void SimpleSellTakesNoAccountTypeFromTheSettings() {
            var ok = Assert.IsType<CheckResult<AccountType>.ChkSuc>(Run(SimpleOrdMode.NewSOMSell(null), AccountType.None));
            Assert.Equal(AccountType.None, ok.Item);
        }
    }
}
