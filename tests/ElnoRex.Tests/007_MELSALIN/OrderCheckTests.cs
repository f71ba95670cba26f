using System;
using MELSALIN.Model;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using C = MELSALIN.Model.orderChkUtil;

namespace ElnoRex.Tests.MELSALINModel {
    // The check builder order input is validated with: errors gather, a fatal result stops.
    public class OrderCheckTests {
        static C.Check<int> Const(C.CheckResult<int> r) =>
            C.Check<int>.NewCheck(FSharpFunc<Unit, C.CheckResult<int>>.FromConverter(_ => r));

        static FSharpList<string> L(params string[] xs) => ListModule.OfArray(xs);

        [Fact]
        public void ErrorsGatherAndTheChainGoesOnWithTheCarriedValue() {
            var chk = C.check.Bind(Const(C.CheckResult<int>.NewChkErr(100, L("数量"))),
                FSharpFunc<int, C.Check<int>>.FromConverter(qty =>
                    Const(C.CheckResult<int>.NewChkErr(qty + 1, L("値段")))));
            var err = Assert.IsType<C.CheckResult<int>.ChkErr>(C.runCheck(chk));
            Assert.Equal(101, err.Item1);
            Assert.Equal(new[] { "数量", "値段" }, err.Item2);
        }

        [Fact]
        public void FatalStopsAndSuccessReturnsTheValue() {
            var ran = false;
            var chk = C.check.Bind(Const(C.CheckResult<int>.NewChkFatal(L("口座"))),
                FSharpFunc<int, C.Check<int>>.FromConverter(v => { ran = true; return C.check.Return(v); }));
            Assert.IsType<C.CheckResult<int>.ChkFatal>(C.runCheck(chk));
            Assert.False(ran);
            var ok = Assert.IsType<C.CheckResult<int>.SuccessCase>(C.runCheck(C.check.Return(7)));
            Assert.Equal(7, ok.Item);
        }
    }
}
