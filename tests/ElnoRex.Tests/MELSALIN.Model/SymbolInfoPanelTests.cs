using MELSALIN.Model;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // The symbol panel (board, chart, detail screens) shows field groups by its layout and marks
    // the price with the quote's comparison code.
    public class SymbolInfoPanelTests {
        [Fact]
        public void TheStockLayoutShowsNameExchangeAndPricesButNoOhlc() {
            var l = SymbolInfoLayout.SILA;
            Assert.True(SymbolInfoUtil.nameCodeVis(l));
            Assert.True(SymbolInfoUtil.exVis(l));
            Assert.True(SymbolInfoUtil.pricesVis(l));
            Assert.True(SymbolInfoUtil.diffTimeVis(l));
            Assert.False(SymbolInfoUtil.complVis(l));
            Assert.False(SymbolInfoUtil.ohlcVis(l));
        }

        [Fact]
        public void TheIndexLayoutShowsPricesWithOhlcAndNoNameOrExchange() {
            var l = SymbolInfoLayout.SILE;
            Assert.False(SymbolInfoUtil.nameCodeVis(l));
            Assert.False(SymbolInfoUtil.exVis(l));
            Assert.True(SymbolInfoUtil.pricesVis(l));
            Assert.True(SymbolInfoUtil.ohlcVis(l));
        }

        [Fact]
        public void TheComparisonCodeGivesTheMarkAndItsStyle() {
            Assert.Equal(System.Tuple.Create("↑", "SIAUpArrow"), SymbolInfoUtil.pCmpToS(57));
            Assert.Equal(System.Tuple.Create("↓", "SIADownArrow"), SymbolInfoUtil.pCmpToS(58));
            Assert.Equal(SymbolInfoUtil.pCmpToS(69), SymbolInfoUtil.pCmpToS(431));
            // an unknown code is logged and shows no mark rather than failing the panel
            Assert.Equal(System.Tuple.Create("", "SIACompare"), SymbolInfoUtil.pCmpToS(9999));
        }
    }
}
