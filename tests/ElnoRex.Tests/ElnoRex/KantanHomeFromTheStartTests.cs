using System.Linq;
using System.Runtime.ExceptionServices;
using AppCommon;
using AppCommon.Views;
using ElnoRex.StandIns;
using ElnoRex.Views;
using ElnoRex.Views.Kantan;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;
using static ElnoRex.Tests.ViewsTests.AppStartTests;

namespace ElnoRex.Tests.ViewsTests {
    // The simple mode (the walkthrough's かんたん choice) from the start against the stand-in.
    [Collection("Forms")]
    public class KantanHomeFromTheStartTests {
        /// <summary>
        /// A home theme card opens its list; a symbol's tap there opens the symbol's detail, with its
        /// ratings (not "-") and stars, the other stocks to compare and its benefit.
        /// </summary>
        [Fact]
        public void AHomeThemeCardsSymbolOpensItsDetailWithRatingsPeersAndBenefit() {
            var (didShowF, graphics) = (CustomRootPageImpl.OnDidShowAsPopup, ChartView2.GraphicsF);
            CustomRootPageImpl.OnDidShowAsPopup = pView => { };
            // the device's drawing surface (the platform's; the detail's chart draws on it)
            ChartView2.GraphicsF = () => System.Reflection.DispatchProxy.Create<global::MisaNo.UI.IGraphics, MenuAndSimpleDetailTests.NoDrawing>();
            var error = OnMainThread(() => { StartAsOnAndroid(app => {
                // the main thread's context the app takes at its start (the device's main looper; here none): the chart's redraws go there
                ChartView2.Ctx = new System.Threading.SynchronizationContext();
                var vMgr = MELSALIN.Services.resolve<ViewMgr>();
                var walk = WaitFor(() => vMgr.CurrentPageView as WalkThroughContainerView, "walkthrough");
                ((MELSALIN.Model.WalkThroug.WalkThrougVM)walk.BindingContext).KeyToNavCmd.Execute("Kantan");
                var home = WaitFor(() => vMgr.CurrentPageView as HomeKantanView, "simple home");
                var vm = (ElnoRex.FS.Model.HomeKantanVM)home.BindingContext;
                // what a card's tap calls (HomeKantanView.SetTheme)
                vm.ToThemeResult(vm.AllThemeVm, WaitFor(() => vm.AllThemeVm.ThemeList.FirstOrDefault(), "themes"));
                var list = WaitFor(() => vMgr.CurrentPageView as KantanSearchResultView, "theme's list");
                var cell = (ViewCell)WaitFor(() => Descendants(list).OfType<ListView>().Single().TemplatedItems.FirstOrDefault(), "a row");
                var card = Descendants(cell.View).OfType<View>().First(c => c.BindingContext is KantanSymbolSearchCellVM);
                var code = ((KantanSymbolSearchCellVM)card.BindingContext).SymbolCode;
                ((TapGestureRecognizer)card.GestureRecognizers.Single()).SendTapped(card);

                var detail = WaitFor(() => vMgr.CurrentPageView as SimpleSymbolDetailView, "detail");
                var benefit = TradingServerStandIn.Benefits.Single(b => b.Code == code).Content;
                var peers = TradingServerStandIn.Symbols.Where(s => s.IsStock && s.Code != code).Select(s => s.Name);
                // the sections fill in as their replies come
                var texts = WaitFor(() => Texts(detail) is var t && t.Contains(benefit) && t.Contains("比較銘柄|") && peers.All(t.Contains) && t.Contains("強気") ? t : null, "detail's sections");
                Assert.Contains("比較銘柄|" + peers.First(), texts);
                Assert.Contains(peers.Last(), texts);
                Assert.DoesNotContain("|-|", texts);
                Assert.Contains("強気", texts);
                // the header draws the analysis's stars (a count, of five) as the settlement list draws its Star
                int stars = int.Parse(((ElnoRex.FS.SimpleSymbolDetailVM)detail.BindingContext).StarsSub.Value);
                Assert.Contains(Descendants(detail).OfType<Label>(), l => l.FormattedText?.ToString() == new string('★', stars) + new string('☆', 5 - stars));
            }); });
            (CustomRootPageImpl.OnDidShowAsPopup, ChartView2.GraphicsF) = (didShowF, graphics);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
