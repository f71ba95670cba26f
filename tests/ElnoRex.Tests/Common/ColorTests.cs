/*
 * Pins colour ordering and equality: a lower first byte outweighs larger later bytes, and one
 * changed byte breaks equality.
 */
using MELSALIN.Common.UI;
using Xunit;

namespace ElnoRex.Tests.Common {
    public class ColorTests {
        [Fact]
        public void ColoursOrderByAlphaFirstAndEqualByAllFourBytes() {
            // The first colour's other three bytes are all 255, yet its lower first byte alone
            // sorts it first.
            Assert.True(new Color(0, 255, 255, 255).CompareTo(new Color(1, 0, 0, 0)) < 0);
            Assert.Equal(new Color(1, 2, 3, 4), new Color(1, 2, 3, 4));
            Assert.NotEqual(new Color(1, 2, 3, 4), new Color(1, 2, 3, 5));
        }
    }
}
