/*
 * Tests the Check computation from orderChkUtil that order validation is built on. A ChkErr
 * carries a value and messages, and the chain goes on with that value, appending later messages to
 * earlier ones. A ChkFatal stops the chain, Return yields a success, and runCheck evaluates a
 * chain.
 */
using System;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using C = MELSALIN.Model.orderChkUtil;

namespace ElnoRex.Tests.MELSALINModel {
    // The check builder order input is validated with: errors gather, a fatal result stops.
    public class OrderCheckTests {
        /// <summary>
        /// Wraps a fixed result in a Check whose thunk ignores its unit argument.
        /// </summary>
        static C.Check<int> Const(C.CheckResult<int> r) =>
            C.Check<int>.NewCheck(FSharpFunc<Unit, C.CheckResult<int>>.FromConverter(_ => r));

        static FSharpList<string> L(params string[] xs) => ListModule.OfArray(xs);

        [Fact]
        public void ErrorsGatherAndTheChainGoesOnWithTheCarriedValue() {
            // The first step errs with 100 and 数量. The continuation adds 1 and its own message 値段,
            // so the final error holds 101 and both messages in order.
            var chk = C.check.Bind(Const(C.CheckResult<int>.NewChkErr(100, L("数量"))),
                FSharpFunc<int, C.Check<int>>.FromConverter(qty =>
                    Const(C.CheckResult<int>.NewChkErr(qty + 1, L("値段")))));
            var err = Assert.IsType<C.CheckResult<int>.ChkErr>(C.runCheck(chk));
            Assert.Equal(101, err.Item1);
            Assert.Equal(new[] { "数量", "値段" }, err.Item2);
        }

        [Fact]
        public void AnUnsetAccountTypeFailsWithTheNameOfItsSettingForTheDialogsSentence() {
            // Both account-type settings are None, so a cash buy has no account type to use.
            var u = new Setting.UserSetting(null, false, null, PassSaveMode.PSOff, false, AccountType.None, AccountType.None, SeidoIppan.Ippan, null,
                ClosePosT.DateOld, null, ClosePosT.DateOld, ClosePosT.DateOld, null, null, MarginTerm.SeidoShinyou, false, false, false);
            // The check must fail with the setting's name alone. The caller builds the dialog
            // sentence around that name.
            var r = OrderUtil.chkOrdAccountType(Commodity.Genbutsu, CashMrgn.Genbutsu, Side.Buy, false, u, false);
            // OrderUtil.navToSetIfNeedBe asks "システム設定より" + the name + "を選択してください。"
            Assert.Equal(new[] { "現物口座区分" }, Assert.IsType<MELSALIN.Common.CommonUtil.CheckResult<AccountType>.ChkErr>(r).Item2);
        }

        [Fact]
        public void FatalStopsAndSuccessReturnsTheValue() {
            var ran = false;
            // The first step is fatal, so the continuation must never run and ran stays false.
            var chk = C.check.Bind(Const(C.CheckResult<int>.NewChkFatal(L("口座"))),
                FSharpFunc<int, C.Check<int>>.FromConverter(v => { ran = true; return C.check.Return(v); }));
            Assert.IsType<C.CheckResult<int>.ChkFatal>(C.runCheck(chk));
            Assert.False(ran);
            var ok = Assert.IsType<C.CheckResult<int>.SuccessCase>(C.runCheck(C.check.Return(7)));
            Assert.Equal(7, ok.Item);
        }
    }
}
