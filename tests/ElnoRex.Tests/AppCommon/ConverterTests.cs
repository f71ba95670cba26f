using System.Globalization;
using AppCommon.Converters;
using Xunit;

namespace ElnoRex.Tests.AppCommonTests {
    public class ConverterTests {
        [Fact]
        public void DateTextIsReformattedAndUnknownOrYear9999ShowsADash() {
            var conv = new StringToFormattedDateTimeConverter();
            object Conv(string v) => conv.Convert(v, typeof(string), "yyyyMMdd@yyyy/MM/dd", CultureInfo.InvariantCulture);
            Assert.Equal("2024/01/02", Conv("20240102"));
            Assert.Equal("-", Conv("99991231"));
            Assert.Equal("-", Conv("2024-01-02"));
        }
    }
}
