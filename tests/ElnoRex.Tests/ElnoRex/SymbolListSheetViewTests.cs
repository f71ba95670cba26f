/*
 * Checks that tapping the symbol list sheet's header switches every row between a price area and a
 * quote area, and that a second tap switches back. A LoginMgr is registered with the service
 * locator before the view is built. AppResources is merged only inside try/finally so its styles
 * are removed even when an assertion fails.
 */
using System.Linq;
using ElnoRex.Tests.AppCommonTests;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class SymbolListSheetViewTests {
        [Fact]
        public void HeaderTapSwitchesEveryRowBetweenPriceAndQuotes() {
            FormsTestPlatform.Init();
            MELSALIN.Services.regist<MELSALIN.Model.CommonServices.ILoginMgr>(new MELSALIN.Model.Login.LoginMgr(null));
            var res = new AppResources();
            Application.Current.Resources.MergedDictionaries.Add(res);
            try {
                var v = new ElnoRex.Views.SymbolListSheetView();
                var page = (StackLayout)v.Content;
                var header = (Grid)page.Children[0];
                var list = (ListView)page.Children[1];
                // The cell is built from the ItemTemplate before the tap, so the checks below show
                // that the tap also changes rows that already exist.
                var row = (Grid)((Grid)((ViewCell)list.ItemTemplate.CreateContent()).View).Children[0];
                var areas = row.Children.Where(c => Grid.GetColumn(c) == 1).ToArray();   // price area, quote area
                Assert.Equal(new[] { true, false }, areas.Select(a => a.IsVisible));

                header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
                Assert.Equal(new[] { false, true }, areas.Select(a => a.IsVisible));
                // Child 1 of the header is a SwitchView of column titles; after the tap it shows
                // its second child.
                var headers = (AppCommon.Views.SwitchView)header.Children[1];
                Assert.Same(headers.Children[1], headers.CurrentView);                  // 売気配/買気配

                header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
                Assert.Equal(new[] { true, false }, areas.Select(a => a.IsVisible));
            } finally {
                Application.Current.Resources.MergedDictionaries.Remove(res);
            }
        }
    }
}
