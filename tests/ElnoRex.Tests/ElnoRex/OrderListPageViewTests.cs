/*
 * Checks the order list view and two of its converters. A market order row shows 成行 in place of a
 * price with its unit hidden, and a tap on the header toggles between the quantity and price
 * columns and the date and note columns. The theories pin which commodity values and prices each
 * converter maps to true.
 */
using System.Globalization;
using System.Linq;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Views;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class OrderListPageViewTests {
        [Fact]
        public void MarketOrderShowsItsWordWithoutUnitAndHeaderTapSwitchesColumns() {
            using var scope = new ViewTestScope();
            MELSALIN.Services.regist<MELSALIN.Model.Setting.ISettingMgr>(new ElnoRex.Tests.ElnoRexFS.PassSaveSettings());
            MELSALIN.Services.regist<MELSALIN.Model.ForeignSetting.IForeignSettingMgr>(ElnoRex.Tests.ViewsTests.ViewTestScope.OverNoFiles<MELSALIN.Model.ForeignSetting.ForeignSettingMgr>());
            ViewTestScope.NoReplyServer();
            var v = new OrderListPageView { BindingContext = new MELSALIN.Model.OrderListViewModel() };
            var list = ViewTestScope.All(v).OfType<CellSwitchListView>().Single();
            // The header is the second child of the list's parent grid and carries the tap
            // recognizer.
            var header = (Grid)((Grid)list.Parent).Children[1];
            // A price of "0" makes the row read 成行, with its 円 unit hidden.
            var row = ViewTestScope.Row(list, ("Price", "0"), ("OrderPriceUnit", "円"), ("Commodity", "1"), ("OrderQty", "100"));
            var labels = ViewTestScope.All(row).OfType<Label>().ToList();
            var price = labels.Single(l => l.Text == "成行");
            Assert.False(labels.Single(l => l.Text == "円").IsVisible);
            var quantities = (Grid)price.Parent.Parent;                 // list index "0": quantities and prices
            var dates = ((Grid)quantities.Parent).Children.OfType<Grid>().Last(); // list index "1": dates and note
            Assert.True(quantities.IsVisible);
            Assert.False(dates.IsVisible);

            // One tap flips both groups and switches the header's columns to the dates.
            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            Assert.False(quantities.IsVisible);
            Assert.True(dates.IsVisible);
            var sw = header.Children.OfType<SwitchView>().Single();
            Assert.Contains(((Grid)sw.CurrentView).Children.OfType<Label>(), l => l.Text == "更新日時");
        }

        [Theory]
        [InlineData("1", "Genbutsu,Sinyou", true)]
        [InlineData("2", "Genbutsu, Sinyou", true)]
        [InlineData("3", "Genbutsu,Sinyou", false)]
        [InlineData("x", "Sinyou", false)]
        [InlineData("2", "NoSuchCommodity", false)]
        public void CommodityShowsOnlyForTheNamedCommodities(string commodity, string names, bool shown) {
            // Names are a comma list, and a space after the comma still matches; "3", "x" and an
            // unknown name all give false.
            Assert.Equal(shown, new CmdyToBoolConverter().Convert(commodity, typeof(bool), names, CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData("1500", true)]
        [InlineData("0", false)]
        [InlineData("-888888888888888", false)]
        [InlineData("-", false)]
        [InlineData(null, false)]
        public void PriceUnitHidesWhereThePriceIsAWord(string price, bool shown) {
            // Only "1500" shows the unit; zero, a negative, a dash and null all hide it.
            Assert.Equal(shown, new OrdPriceToBoolConverter().Convert(price, typeof(bool), null, CultureInfo.InvariantCulture));
        }
    }
}
