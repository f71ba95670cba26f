using System;
using ElnoRex.FS;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using Xunit;
using static MELSALIN.Common.CommonUtil;

namespace ElnoRex.Tests.ElnoRexFSTests {
    [Collection("Forms")]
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
        public void GoingToTheSettingsEndsTheOrderFlowWhichTheReturnStartsAfresh() {
            // the settings page reads the user's stored settings
            MELSALINModel.SettingStorageTests.UseFolder(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "t004-simpleorder-" + Guid.NewGuid().ToString("N")));
            var login = new MELSALINModel.SettingStorageTests.OpenUserLogin();
            MELSALIN.Services.regist<MELSALIN.Model.CommonServices.ILoginMgr>(login);
            MELSALIN.Services.regist<MELSALIN.Model.Setting.ISettingMgr>(new MELSALIN.Model.Setting.SettingMgr(new MELSALIN.Model.Storage.StorageMgr(login), login));
            var vm = new SimpleOrderVM(SimpleOrdMode.SOMBuy, SecT.Kabushiki, "9901", ExchangeCode.Tse);
            bool waitsAgain = false;
            var again = FSharpAsync.FromContinuations(FuncConvert.FromAction<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>>(k => { waitsAgain = true; k.Item1.Invoke(null); }));
            var handler = new global::App.OrderFlow.OrderAsyncHelpers.AccountResultHandler(vm, null, null, null, again, null);
            FSharpAsync.RunSynchronously(handler.Invoke(FSharpChoice<AccountType, bool, Unit>.NewChoice2Of3(true)), null, null);
            // a flow left waiting here would answer the order button beside the one the return starts
            Assert.False(waitsAgain);
        }

        [Fact]
        public void AShortageOfMoneyWaitsForTheDeposit() {
            MELSALIN.Services.regist<MELSALIN.Model.Setting.ISettingMgr>(new ElnoRexFS.PassSaveSettings());
            var vm = new SimpleOrderVM(SimpleOrdMode.SOMBuy, SecT.Kabushiki, "9901", ExchangeCode.Tse);
            var shortage = MELSALIN.Model.OrderUtil.ExecResult<MELSALIN.Model.OrderUtil.ORSuccessValue, MELSALIN.Model.OrderUtil.ORErrorValue>.NewERError(
                new MELSALIN.Model.OrderUtil.ORErrorValue("1000007", "現物買付可能額が不足しています。", false));
            FSharpAsync.StartImmediate(new global::App.OrderFlow.OrderAsyncHelpers.HandleOrderResult(vm, null, null).Invoke(shortage), null);
            Assert.True(vm.StateSub.Value.IsWaitShortMoney);
        }

        [Fact]
        public void SimpleSellTakesNoAccountTypeFromTheSettings() {
            var ok = Assert.IsType<CheckResult<AccountType>.ChkSuc>(Run(SimpleOrdMode.NewSOMSell(null), AccountType.None));
            Assert.Equal(AccountType.None, ok.Item);
        }
    }
}
