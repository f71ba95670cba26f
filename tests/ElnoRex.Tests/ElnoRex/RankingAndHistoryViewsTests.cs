/*
 * Builds rows from the ranking and trade-history views' templates and checks their layout: which
 * child sits in which grid column or row, the separator's direction and the row heights.
 * AppResourcesScope does the setup these views need without ViewTestScope: the Forms test
 * platform, a LoginMgr and a merged AppResources with SeparateLineColor, which Dispose undoes. The
 * tick-count test also swaps ChartView2's static graphics and colour-pattern factories and
 * restores them in finally, because those statics are shared by the whole process.
 */
using System.Linq;
using ElnoRex.Tests.AppCommonTests;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class RankingAndHistoryViewsTests {
        sealed class AppResourcesScope : System.IDisposable {
            readonly AppResources _res;
            public AppResourcesScope() {
                FormsTestPlatform.Init();
                MELSALIN.Services.regist<MELSALIN.Model.CommonServices.ILoginMgr>(new MELSALIN.Model.Login.LoginMgr(null));
                _res = new AppResources();
                _res["SeparateLineColor"] = Color.Gray; // a colour of the colour patterns, which the app loads at start
                Application.Current.Resources.MergedDictionaries.Add(_res);
            }
            /// <summary>
            /// Dispose removes only the dictionary this scope added; the LoginMgr registration
            /// stays in place.
            /// </summary>
            public void Dispose() => Application.Current.Resources.MergedDictionaries.Remove(_res);
        }

        [Fact]
        public void RankingRowShowsRankSeparatorAndSymbolCell() {
            using var scope = new AppResourcesScope();
            var v = new ElnoRex.Views.Ranking.Ranking10001View();
            // The row template is read from the view's own resources under the key defTemplate
            // rather than from a list.
            var row = (Grid)((ViewCell)((DataTemplate)v.Resources["defTemplate"]).CreateContent()).View;
            var data = (Grid)row.Children.First();
            // Grid.GetColumn reads the column the template attached to each child; the symbol cell
            // must sit in column 2.
            Assert.Contains(data.Children, c => c is ElnoRex.Views.RankingSymbolCellView && Grid.GetColumn(c) == 2);
            var sep = data.Children.OfType<AppCommon.Controls.SeparaterView>().Single();
            Assert.Equal(AppCommon.Controls.SeparaterView.LineDirection.Vertical, sep.Direction);
        }

        [Fact]
        public void TickCountRowIsACellWritingItsValueInTheRowsFormat() {
            using var scope = new AppResourcesScope();
            // Both statics are saved first so the finally block can put them back for other tests.
            var (graphics, colours) = (AppCommon.Views.ChartView2.GraphicsF, AppCommon.Views.ChartView2.ToColorPatternF);
            try {
                // the row's chart draws as the start sets it up
                AppCommon.Views.ChartView2.GraphicsF = () => System.Reflection.DispatchProxy.Create<global::MisaNo.UI.IGraphics, MenuAndSimpleDetailTests.NoDrawing>();
                AppCommon.Views.ChartView2.ToColorPatternF = ElnoRex.App.ToPreInitParam("Android").ToChartColorPatternF;
                var cell = (ViewCell)((DataTemplate)new ElnoRex.Views.Ranking.Ranking501View().Resources["defTemplate"]).CreateContent();
                // The first section of the format string applies to positive values, so 1.25
                // renders as +1.25.
                cell.BindingContext = ViewTestScope.Kv(("v1", "1.25"), ("Format", "{0:+#,0.00;-#,0.00;0.00}"));
                Assert.Contains(ViewTestScope.All(cell.View).OfType<Label>(), l => l.Text == "+1.25");
                var chart = ViewTestScope.All(cell.View).OfType<AppCommon.Views.KVOwnerChartView>().Single();
                ((Grid)chart.Parent).Children.Remove(chart);   // torn down, as a row leaving the list (its colour-pattern handler off)
            } finally {
                (AppCommon.Views.ChartView2.GraphicsF, AppCommon.Views.ChartView2.ToColorPatternF) = (graphics, colours);
            }
        }

        [Fact]
        public void TradeHistoryCardHasItsSeparatorAndContentRows() {
            using var scope = new AppResourcesScope();
            var v = new ElnoRex.Views.TradeHistoryPageView();
            var list = FindList(v.Content);
            // The card is the Grid inside the ViewCell that the trade list's template creates.
            var card = (Grid)((ViewCell)list.ItemTemplate.CreateContent()).View;
            // separator rows are 1 unit high, content rows share the height (row 3 sized to content)
            Assert.Equal(new GridLength(1), card.RowDefinitions[0].Height);
            Assert.Equal(GridLength.Star, card.RowDefinitions[1].Height);
            Assert.Equal(GridLength.Auto, card.RowDefinitions[3].Height);
            // the trade's summary code spans both columns of row 5
            Assert.Contains(card.Children, c => c is Label && Grid.GetRow(c) == 5 && Grid.GetColumnSpan(c) == 2);
        }

        /// <summary>
        /// Searches depth-first through layouts' children and ContentView content, returning the
        /// first ListView found, or null; any other kind of element ends the search on that branch.
        /// </summary>
        static ListView FindList(Element e) => e is ListView l ? l
            : e is Layout<View> layout ? layout.Children.Select(FindList).FirstOrDefault(x => x != null)
            : e is ContentView cv && cv.Content != null ? FindList(cv.Content) : null;
    }
}
