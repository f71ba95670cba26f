using System.Linq;
using System.Threading;
using AppCommon.Controls;
using ElnoRex.Views;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class RateListViewsTests {
        [Fact]
        public void ForexRowShowsTheFlagOfItsFirstCurrency() {
            using var scope = new ViewTestScope();
            var v = new ForexPageView();
            var list = ViewTestScope.All(v).OfType<ListView>().Single();
            var row = ViewTestScope.Row(list, ("Symbol", "USD/JPY"), ("NumberOfDecimals", "3"));
            var flag = ViewTestScope.All(row).OfType<Image>().First();
            Assert.Equal("_USD.png", ((FileImageSource)flag.Source).File);   // Android: resources flat
        }

        [Fact]
        public void CfdRateRowShowsSymbolAndSignedChangeColoured() {
            using var scope = new ViewTestScope();
            MELSALIN.Services.regist<IRefineSaveMgr>(new RefineSaveMgr());   // the list's saved selection (none)
            var v = new CfdRateSymbolPageView { BindingContext = new CfdRateSymbolListVM() };
            var list = ViewTestScope.All(v).OfType<ListView>().Single();
            var row = ViewTestScope.Row(list, ("Symbol", "US30"), ("ChangedPrice", "-12.5"), ("NumberOfDecimals", "1"),
                ("Bid", "39000.5"), ("Ask", "39001.5"), ("HighPrice", "39100.0"), ("LowPrice", "38900.0"));
            var labels = ViewTestScope.All(row).OfType<Label>().ToList();
            Assert.Contains(labels, l => l.Text == "US30");
            var change = labels.Single(l => l.Text != null && l.Text.Contains("12.5"));
            Assert.Equal("-12.5", change.Text);
            var pm = (IValueConverter)v.Resources["PMColorConv"];
            Assert.Equal(pm.Convert("-12.5", typeof(Color), null, System.Globalization.CultureInfo.InvariantCulture), change.TextColor);
            Assert.NotEqual(pm.Convert("12.5", typeof(Color), null, System.Globalization.CultureInfo.InvariantCulture), change.TextColor);
        }

        [Fact]
        public void DelaySwitchActsOnlyWhenStillOnAfterTheDelay() {
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            int runs = 0;
            var on = new DelaySwitchInfo(30, () => Interlocked.Increment(ref runs));
            on.SetValue(true);
            on.SetValue(false);              // called off within the delay
            Thread.Sleep(200);
            Assert.Equal(0, runs);

            on.SetValue(true);
            for (int i = 0; i < 100 && runs == 0; i++) Thread.Sleep(20);
            Assert.Equal(1, runs);
        }
    }
}
