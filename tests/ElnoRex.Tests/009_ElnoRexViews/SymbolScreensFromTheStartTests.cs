using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppCommon;
using ElnoRex.Views;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using static ElnoRex.Tests.ViewsTests.AppStartTests;

namespace ElnoRex.Tests.ViewsTests {
    // The symbol screens reached from the start's home page (as AppStartTests starts the app).
    [Collection("Forms")]
    public class SymbolScreensFromTheStartTests {
        static void FromTheHomePage(Action<App, ViewMgr, HomeView> f) {
            // what MainActivityBase sets: the step after a popup is shown
            var didShowF = AppCommon.Views.CustomRootPageImpl.OnDidShowAsPopup;
            AppCommon.Views.CustomRootPageImpl.OnDidShowAsPopup = pView => ((pView as AppCommon.Views.ChartIndSettingPageViewBase)?.BindingContext as ChartIndSettingVM)?.ResetPrmV();
            var error = AppStartTests.OnMainThread(() => { StartAsOnAndroid(app => {
                var vMgr = AppStartTests.PastTheWalkthrough();
                f(app, vMgr, WaitFor(() => vMgr.CurrentPageView as HomeView, "home page"));
            }); });
            AppCommon.Views.CustomRootPageImpl.OnDidShowAsPopup = didShowF;
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static T Shown<T>(App app) where T : Element => WaitFor(() => Descendants(app.MainPage).OfType<T>().FirstOrDefault(), typeof(T).Name);

        static ModelCommonUtil.OPTBtnVM Btn(Element page, string name) =>
            Descendants(page).OfType<CheckBtnView>().Select(b => (ModelCommonUtil.OPTBtnVM)b.BindingContext).Single(b => b.NameSub.Value == name);

        [Fact]
        public void AStocksDetailHasTheCompanyInfoTabShownByItsView() {
            FromTheHomePage((app, vMgr, home) => {
                // what a stock row's tap asks for (navUtil, joined at the start), on the tab key the
                // perk lists give; not shown (the stand-in does not answer its requests yet)
                var vm = (SymbolInfoContainerVM)navUtil.getSymbolDetailVM.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "1001", MELSALIN.Model.BaseDef.ExchangeCode.Tse, "銘柄A", FSharpOption<string>.Some("EnterpriseInfo"));
                var tabs = vm.ContentContainer;
                Assert.Equal("企業情報", tabs.NameByInd(tabs.IndexByKey("EnterpriseInfo")));
                Assert.IsType<EnterpriseInfoView>(vMgr.ViewFromVM(tabs.CurrentVM()));
            });
        }

        [Fact]
        public void TheSearchTabsRefineAndPerkSearchesShowTheirConditions() {
            FromTheHomePage((app, vMgr, home) => {
                vMgr.NavigateToFromOuter(new[] { "SymbolSearchTab", "SymbolRefineSearchView" });
                var refine = Shown<SymbolRefineSearchPageView>(app);
                Assert.Equal(9, Descendants(refine).OfType<CheckBtnView>().Count());
                Assert.True(Btn(refine, "最低投資額が低い順").OnSub.Value);
                var perks = Btn(refine, "あり");
                perks.Command.Execute(null);
                Assert.True(perks.OnSub.Value);
                perks.Command.Execute(null);   // tapped again: no perk condition
                Assert.False(perks.OnSub.Value);

                vMgr.NavigateToFromOuter(new[] { "SymbolSearchTab", "SpecialBenefitConditionViewModel" });
                var benefit = Shown<SpecialBenefitConditionPageView>(app);
                Assert.Equal(16, Descendants(benefit).OfType<CheckBtnView>().Count());
                var december = Btn(benefit, "12月");
                december.Command.Execute(null);
                Assert.True(december.OnSub.Value);
            });
        }

        [Fact]
        public void TheOrderTabsButtonsOpenHistoryKeywordSearchAndWatchListWhoseEditorAddsAFoundSymbol() {
            FromTheHomePage((app, vMgr, home) => {
                var homePage = app.MainPage;
                foreach (var (button, page) in new[] { ("検索履歴", typeof(SymbolHistoryPageView)), ("キーワード検索", typeof(SymbolSearchView)), ("お気に入り", typeof(SymbolListSheetListPageView)) }) {
                    if (app.MainPage != homePage) vMgr.SwitchPage("homePage");
                    var tab = Descendants(home).OfType<HomeTabView>().Single(b => (b.BindingContext as HomeTabVM)?.Name == "注文");
                    var tap = Descendants(tab).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
                    tap.Command.Execute(tap.CommandParameter);
                    var select = WaitFor(() => vMgr.CurrentPageView as OrderSymbolSelectPageView, "order symbol select");
                    Descendants(select).OfType<Button>().Single(b => b.Text == button).Command.Execute(null);
                    WaitFor(() => page.IsInstanceOfType(vMgr.CurrentPageView) ? vMgr.CurrentPageView : null, button);
                }
                var list = (SymbolListSheetListPageView)vMgr.CurrentPageView;
                AppCommon.Views.NavigateBarButton[] buttons = null;
                using (list.RightBtnsOb.Subscribe(bs => buttons = bs)) { }
                buttons[0].Command.Execute(null);
                var edit = Shown<SymbolListSheetEditPageView>(app);
                // its 銘柄追加: the add popup's stock search, a found row picked for the sheet
                ((SymbolListSheetEditVM)edit.BindingContext).ShowAddViewCmd.Execute(null);
                var add = Shown<SymbolListItemAddPageView>(app);
                Assert.Contains("|株式|株価指標|", Texts(add));   // the type buttons
                var entry = Descendants(add).OfType<Entry>().Single();
                entry.Text = "見本";
                entry.SendCompleted();
                var search = (SymbolSearchVM)((SymbolListItemAddVM)add.BindingContext).CurrentVM;
                var row = WaitFor(() => search.ResultList.FirstOrDefault(), "a found row");
                row.DoCmd.Execute(null);
                Assert.True(row.Selected);
                Assert.True(((SymbolListItemAddVM)add.BindingContext).RegisterCmd.CanExecute(null));
            });
        }
    }
}
