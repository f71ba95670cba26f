/*
 * Checks a round trip of a screen layout through JSON. serInfoToJ takes the active tab, the tabs
 * as (tab name, list of (view name, view state JSON)) pairs and the popups as lists of such pairs.
 * jToSerInfo reads the JSON back into a SerInfo whose view states can be indexed by key.
 */
using System;
using MELSALIN.Model;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    public class SerializeUtilTests {
        [Fact]
        public void AScreenLayoutSavedAsJsonReadsBackTheSame() {
            string json = SerializeUtil.serInfoToJ(
                "Home",
                new[] { Tuple.Create("Home", new[] { Tuple.Create("SymbolDetailView", "{\"Symbol\":\"7203\"}") }) },
                new[] { new[] { Tuple.Create("OrderView", "{\"Qty\":100}") } });

            SerializeUtil.SerInfo info = SerializeUtil.jToSerInfo(json);

            Assert.Equal("Home", info.ActiveTab);
            Assert.Equal("Home", info.TabInfos[0].Item1);
            Assert.Equal("SymbolDetailView", info.TabInfos[0].Item2[0].Item1);
            // The view's saved state comes back as JSON, not as a quoted string.
            Assert.Equal("7203", (string)info.TabInfos[0].Item2[0].Item2["Symbol"]);
            Assert.Equal("OrderView", info.PopupInfos[0][0].Item1);
            Assert.Equal(100, (int)info.PopupInfos[0][0].Item2["Qty"]);
        }

        [Fact]
        public void ALayoutWithoutItsTabsIsRefused() {
            // The input has ActiveTab and PopupInfos but no TabInfos. Assert.Throws needs exactly
            // Exception, so a subclass thrown here would fail the test.
            var e = Assert.Throws<Exception>(() => SerializeUtil.jToSerInfo("{\"ActiveTab\":\"Home\",\"PopupInfos\":[]}"));
            Assert.StartsWith("failed to parse serInfo:", e.Message);
        }
    }
}
