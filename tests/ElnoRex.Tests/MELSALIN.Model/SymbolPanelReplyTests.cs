/*
 * Feeds symbol list replies, parsed as JSON, to a panel view model through updSA and checks the
 * observable marks it sets. It also checks which layout shows the bid/ask row as soon as the view
 * model is built.
 */
using MELSALIN.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // A symbol list reply (the container's second request) sets the panel's short-selling mark and
    // ex-dividend text; the bid/ask row shows on the board-style layout only.
    public class SymbolPanelReplyTests {
        [Fact]
        public void AListEntryMarksShortSellingAndShowsTheExDividendText() {
            var vm = new SymbolInfoExVM(false, SymbolInfoLayout.SILA);
            // The reply carries a symbol, the flag, the text and a price. The test expects flag
            // "0328" to set the short-selling mark, and a non-empty text to be shown and made
            // visible.
            SymbolDetailUtil.updSA(vm, JObject.Parse("{\"Symbol\":\"7203\",\"ShortSellingFlag\":\"0328\",\"EXDVText\":\"配当落\",\"Price\":2500}"));
            Assert.True(vm.ShortSellingFlagSub.Value);
            Assert.Equal("配当落", vm.EXDVSub.Value);
            Assert.True(vm.EXDVVisSub.Value);
        }

        [Fact]
        public void AnotherFlagOrNoTextLeavesTheMarksOff() {
            var vm = new SymbolInfoExVM(false, SymbolInfoLayout.SILA);
            // With flag "0001" and an empty text, the mark and the text's visibility are both
            // expected to stay false.
            SymbolDetailUtil.updSA(vm, JObject.Parse("{\"Symbol\":\"7203\",\"ShortSellingFlag\":\"0001\",\"EXDVText\":\"\"}"));
            Assert.False(vm.ShortSellingFlagSub.Value);
            Assert.False(vm.EXDVVisSub.Value);
        }

        [Fact]
        public void OnlyTheBoardLayoutShowsBidAndAsk() {
            // Visibility is fixed at construction from the layout alone: SILF shows the row and
            // SILA hides it.
            Assert.True(new SymbolInfoVM(false, SymbolInfoLayout.SILF).BidAskVisSub.Value);
            Assert.False(new SymbolInfoVM(false, SymbolInfoLayout.SILA).BidAskVisSub.Value);
        }
    }
}
