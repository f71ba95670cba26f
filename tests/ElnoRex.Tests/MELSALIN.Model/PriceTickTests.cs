/*
 * Tests ModelCommonUtil.priceByTick against a two-band table: tick 1 below 3000, tick 5 from 3000
 * up.
 */
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xunit;
using TS = MELSALIN.Model.CommonType.TickSizeInfo;

namespace ElnoRex.Tests.MELSALINModel {
    // The order price box steps by the symbol's tick table (1 up to 3000, 5 above).
    public class PriceTickTests {
        static readonly TS[] Table = {
            new TS(null, FSharpOption<decimal>.Some(3000m), 1m),
            new TS(FSharpOption<decimal>.Some(3000m), null, 5m),
        };

        [Fact]
        public void AStepTakesTheTickOfTheBandItMovesIn() {
            // Each step takes the tick of the band it moves in. From 3000, up gives 3005 and down
            // gives 2999, and from 3005 down gives 3000. Three steps up from 2999 go 3000, 3005,
            // 3010.
            Assert.Equal(3005m, ModelCommonUtil.priceByTick(true, Table, 1, 3000m));
            Assert.Equal(2999m, ModelCommonUtil.priceByTick(true, Table, -1, 3000m));
            Assert.Equal(3000m, ModelCommonUtil.priceByTick(true, Table, -1, 3005m));
            Assert.Equal(3010m, ModelCommonUtil.priceByTick(true, Table, 3, 2999m));
        }

        [Fact]
        public void AnOffGridPriceMovesOntoTheGrid() {
            // 3007 is off the 5 grid. Up snaps to 3010, while down and zero steps snap to 3005.
            // With the first argument false there is no snapping, and 3007 + 5 gives 3012.
            Assert.Equal(3010m, ModelCommonUtil.priceByTick(true, Table, 1, 3007m));
            Assert.Equal(3005m, ModelCommonUtil.priceByTick(true, Table, -1, 3007m));
            Assert.Equal(3005m, ModelCommonUtil.priceByTick(true, Table, 0, 3007m));
            Assert.Equal(3012m, ModelCommonUtil.priceByTick(false, Table, 1, 3007m));
        }
    }
}
