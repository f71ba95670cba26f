using System.Linq;
using AppCommon;
using MELSALIN.Common;
using Xunit;

namespace ElnoRex.Tests.AppCommonTests {
    public class LogMgrTests {
        [Fact]
        public void KeepsTheNewest100AndListsThemNewestFirstThroughTheFilter() {
            var mgr = LogMgr.Instance;
            for (var i = 0; i < 105; i++) mgr.Diagnostic("line " + i);
            mgr.Error("failed");

            var logs = mgr.Logs;
            Assert.Equal(100, logs.Length);
            Assert.Equal("failed", logs[0].Message);
            Assert.Equal(Log.LogType.LTERR, logs[0].Level);
            Assert.Equal("line 6", logs[99].Message);

            var errs = mgr.LogsToStrs(l => l.Level == Log.LogType.LTERR);
            Assert.Single(errs);
            Assert.EndsWith(":LTERR:failed", errs[0]);
        }
    }
}
