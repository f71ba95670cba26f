/*
 * Tests steps of the simple order flow: the account-type check, and the handlers for the account
 * choice, the order result and the price request. Each test that builds a SimpleOrderVM registers
 * an ISettingMgr service first. The price test also swaps the global message handler for one that
 * answers every alert with OK, and restores it in a finally block. F# functions taking unit are
 * invoked with null, and F# asyncs are run synchronously or started immediately so that their
 * effects can be checked as soon as the call returns.
 */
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
        /// <summary>
        /// simpleOrdAccTChk gives a check whose Item is a function from unit; invoking it with null
        /// runs the check for the given mode and the settings' spot account type.
        /// </summary>
        static CheckResult<AccountType> Run(SimpleOrdMode mode, AccountType genAccT) =>
            SimpleOrderUtil.simpleOrdAccTChk(mode, genAccT).Item.Invoke(null);

        [Fact]
        public void SimpleBuyTakesTheSpotAccountTypeOfTheSettings() {
            // Tokutei set for a buy comes back unchanged inside ChkSuc.
            var ok = Assert.IsType<CheckResult<AccountType>.ChkSuc>(Run(SimpleOrdMode.SOMBuy, AccountType.Tokutei));
            Assert.Equal(AccountType.Tokutei, ok.Item);
            // a buy with no spot account type set is refused, naming the missing setting
            var err = Assert.IsType<CheckResult<AccountType>.ChkErr>(Run(SimpleOrdMode.SOMBuy, AccountType.None));
            // Item2 holds the message shown to the user.
            Assert.Contains("現物口座区分", err.Item2);
        }

        [Fact]
        public void GoingToTheSettingsEndsTheOrderFlowWhichTheReturnStartsAfresh() {
            // the settings page reads the user's stored settings
            MELSALINModel.SettingStorageTests.UseFolder(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "t004-simpleorder-" + Guid.NewGuid().ToString("N")));
            var login = new MELSALINModel.SettingStorageTests.OpenUserLogin();
            MELSALIN.Services.regist<MELSALIN.Model.CommonServices.ILoginMgr>(login);
            // The setting manager stores through a StorageMgr tied to the same login registered
            // just above.
            MELSALIN.Services.regist<MELSALIN.Model.Setting.ISettingMgr>(new MELSALIN.Model.Setting.SettingMgr(new MELSALIN.Model.Storage.StorageMgr(login), login));
            var vm = new SimpleOrderVM(SimpleOrdMode.SOMBuy, SecT.Kabushiki, "9901", ExchangeCode.Tse);
            bool waitsAgain = false;
            // again sets waitsAgain when it is run and completes at once through its success
            // continuation, so running it never blocks the test.
            var again = FSharpAsync.FromContinuations(FuncConvert.FromAction<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>>(k => { waitsAgain = true; k.Item1.Invoke(null); }));
            var handler = new global::App.OrderFlow.OrderAsyncHelpers.AccountResultHandler(vm, null, null, null, again, null);
            // Choice2Of3 with true is the result the test name ties to going to the settings; the
            // handler must end without running again.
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
            // StartImmediate runs the handler on this thread up to its first real wait, and the
            // state is read right after it, so the deposit-waiting state must be set before that
            // point.
            FSharpAsync.StartImmediate(new global::App.OrderFlow.OrderAsyncHelpers.HandleOrderResult(vm, null, null).Invoke(shortage), null);
            Assert.True(vm.StateSub.Value.IsWaitShortMoney);
        }

        [Fact]
        public void AFailedPriceRequestAlertsAndClosesWithoutStartingTheOrder() {
            MELSALIN.Services.regist<MELSALIN.Model.Setting.ISettingMgr>(new ElnoRexFS.PassSaveSettings());
            // a sell of a position all held back: a started order would alert and close once more
            var pos = new MELSALIN.Model.CommonType.PosSum(AccountType.Tokutei, Side.Buy, MarginTerm.None, 100m, 100m, 100000m, 1000m);
            var vm = new SimpleOrderVM(SimpleOrdMode.NewSOMSell(pos), SecT.Kabushiki, "9901", ExchangeCode.Tse);
            int closes = 0;
            // Counts only the VMClosePopup messages the view model posts.
            vm.postVMsg = FuncConvert.FromFunc<MELSALIN.Model.ViewMessage, Unit>(m => { if (m.IsVMClosePopup) closes++; return null; });
            var alerts = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // The global handler and its readiness source are saved here and put back in the
            // finally block, since other tests in the process use them.
            var (handler, ready) = (MELSALIN.Model.GlobalDef.msgHandlerF, MELSALIN.Model.GlobalDef.msgHandleTSrc);
            // A source completed at once, so anything awaiting its task goes on without waiting.
            MELSALIN.Model.GlobalDef.msgHandleTSrc = new System.Threading.Tasks.TaskCompletionSource<int>();
            MELSALIN.Model.GlobalDef.msgHandleTSrc.SetResult(0);
            // the user answers each alert with its OK
            MELSALIN.Model.GlobalDef.msgHandlerF = t => {
                if (t.Item2 is MELSALIN.Model.ViewMessage.VMAlert a) { alerts.Enqueue(a.message); a.okF.Invoke(null); }
                return System.Threading.Tasks.Task.FromResult<Unit>(null);
            };
            try {
                var failed = ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>.NewError(
                    Tuple.Create(MELSALIN.Model.Services.ReqErrType.RETOther, "現在値を取得できませんでした"));
                // Run with a 10000 ms timeout, so a flow that never ends fails the test instead of
                // hanging it.
                FSharpAsync.RunSynchronously(new global::App.OrderFlow.OrderAsyncHelpers.PriceResultHandler(vm, 1000m).Invoke(failed), 10000, null);
            } finally {
                (MELSALIN.Model.GlobalDef.msgHandlerF, MELSALIN.Model.GlobalDef.msgHandleTSrc) = (handler, ready);
            }
            Assert.Contains("現在値を取得できませんでした", alerts);
            // An alert beginning with this text would show that the order was started after the
            // failed price request.
            Assert.DoesNotContain(alerts, m => m.StartsWith("売却注文中のため"));
            // Exactly one close: the one that follows the failure's alert.
            Assert.Equal(1, closes);
        }

        [Fact]
        public void SimpleSellTakesNoAccountTypeFromTheSettings() {
            // A sell with no position and None as the account type still passes, with None as its
            // value.
            var ok = Assert.IsType<CheckResult<AccountType>.ChkSuc>(Run(SimpleOrdMode.NewSOMSell(null), AccountType.None));
            Assert.Equal(AccountType.None, ok.Item);
        }
    }
}
