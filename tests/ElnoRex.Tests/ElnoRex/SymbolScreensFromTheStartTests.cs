using System;
using System.Collections.Generic;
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

        // A toggle by its name. The perk page's categories come back on another thread here, which can fill the grid while
        // its binding does (a phone runs both on its main thread), so a toggle's button may stand twice: each toggle counts once.
        static ModelCommonUtil.OPTBtnVM Btn(Element page, string name) =>
            Toggles(page).Single(b => b.NameSub.Value == name);
        static IEnumerable<ModelCommonUtil.OPTBtnVM> Toggles(Element page) =>
            Descendants(page).OfType<CheckBtnView>().Select(b => (ModelCommonUtil.OPTBtnVM)b.BindingContext).Distinct();

        /// <summary>What a stock row's tap asks for (navUtil, joined at the start): 9901's detail on the tab key, pushed as the row pushes it.</summary>
        static SymbolInfoContainerVM Detail(HomeView home, string tab) {
            var vm = (SymbolInfoContainerVM)navUtil.getSymbolDetailVM.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "9901", MELSALIN.Model.BaseDef.ExchangeCode.Tse, "見本電機", FSharpOption<string>.Some(tab));
            GlobalDef.postVMsg(home.BindingContext, ViewMessage.NewVMShowAsNavPush(vm));
            return vm;
        }

        static bool Seen(Element e) => e == null || (!(e is VisualElement v) || v.IsVisible) && Seen(e.Parent);

        /// <summary>A label the page shows (it and all it stands in visible) with the text.</summary>
        static Label Shows(App app, string text) => WaitFor(() => Descendants(app.MainPage).OfType<Label>().FirstOrDefault(l => l.Text == text && Seen(l)), text);

        [Fact]
        public void AStocksDetailHasTheCompanyInfoTabShownByItsView() {
            FromTheHomePage((app, vMgr, home) => {
                // on the tab key the perk lists give: the company's rows from the stand-in
                var tabs = Detail(home, "EnterpriseInfo").ContentContainer;
                Assert.Equal("企業情報", tabs.NameByInd(tabs.IndexByKey("EnterpriseInfo")));
                Assert.IsType<EnterpriseInfoView>(vMgr.ViewFromVM(tabs.CurrentVM()));
                var rows = ((EnterpriseInfoVM)tabs.CurrentVM()).ItemList;
                WaitFor(() => rows.Count == 6 ? rows : null, "company rows");
                Assert.Equal(("ホームページ", "https://example.com/9901", EIRowType.URL), (rows[5].Title, rows[5].Value, rows[5].Type));
                // the figures grouped as the app's other screens show them
                var cells = ((ITemplatedItemsView<Cell>)WaitFor(() => Descendants(app.MainPage).OfType<ListView>().SingleOrDefault(l => l.ItemsSource == rows), "the rows' list")).TemplatedItems;
                Assert.Equal("最低購入金額|" + decimal.Parse(rows[3].Value).ToString("N0"), Texts(((ViewCell)cells[3]).View));
                Assert.Equal("配当利回り|" + decimal.Parse(rows[4].Value).ToString("#,0.##") + "%", Texts(((ViewCell)cells[4]).View));
            });
        }

        // The index rows (主要指数's navToChart, ランキング's 業種別指数) open the index's chart, whose title (its
        // symbol panel's name) is the name the chart's reply carries (the row's name is not handed on); its
        // chart set holds the reply's bars once the sessions came (around the index's price, 15,150.25).
        [Fact]
        public void AnIndexOpensItsChart() {
            FromTheHomePage((app, vMgr, home) => {
                var vm = (ChartVM)navUtil.getSymbolDetailVM.Invoke(MELSALIN.Model.BaseDef.SecT.Index, "1901", MELSALIN.Model.BaseDef.ExchangeCode.Tse, "", FSharpOption<string>.Some("ChartView"));
                Assert.IsType<ChartPageView>(vMgr.ViewFromVM(vm));
                vm.OnActivate();
                WaitFor(() => vm.SInfoVM.NameSub.Value == "見本総合指数" ? "" : null, "the index's name");
                var chSet = ((ChartSetVal.UniChartSet)vm.CurChartSetSub.Value).SingleChartSet.Value;
                var bars = WaitFor(() => chSet.DNodeDataOpt?.Value is { Length: > 1 } b ? b : null, "the chart's bars");
                Assert.InRange(bars[bars.Length - 1].Close, 15150.25 * 0.98, 15150.25 * 1.02);
                vm.OnDeactivate();
            });
        }

        // 銘柄詳細: the header's exchange, the stock's figures, then its results (業績) and margin balances (信用残).
        [Fact]
        public void AStocksDetailTabsShowItsFigures() {
            FromTheHomePage((app, vMgr, home) => {
                Detail(home, "SymbolDetailView");
                Shows(app, "東証");
                Shows(app, "4,000,000");   // 発行済株式数
                Shows(app, DateTime.Now.Year + "/06/20");   // 株主総会日
                var vm = (SymbolDetailViewModel)WaitFor(() => Descendants(app.MainPage).OfType<SymbolDetailPageView>().FirstOrDefault(), "detail").BindingContext;
                Assert.Equal(new[] { "詳細", "業績", "信用残" }, new[] { vm.DVM, vm.RVM, vm.MVM }.Select(b => b.NameSub.Value));
                vm.RVM.Command.Execute(null);
                Shows(app, "6,250");      // 売上高
                vm.MVM.Command.Execute(null);
                Shows(app, "80,000");     // 買残
            });
        }

        // The header's exchange button: its name, and a pick over the symbol's exchanges (the stand-in's stocks
        // trade on one each, which leaves the button off: two are handed to the panel as a reply would).
        [Fact]
        public void TheExchangeButtonPicksAmongTheSymbolsExchanges() {
            var showPicker = UIUtil.ShowPicker;
            MELSALIN.Model.PickSet pick = null;
            UIUtil.ShowPicker = p => pick = p;
            try {
                FromTheHomePage((app, vMgr, home) => {
                    var panel = Detail(home, "SymbolDetailView").SymbolInfo;
                    Shows(app, "東証");
                    Assert.False(panel.ExPickBtn.EnableSub.Value);
                    var tse = Tuple.Create("東証", MELSALIN.Model.BaseDef.ExchangeCode.Tse);
                    panel.SetEx(tse, new[] { tse, Tuple.Create("名証", MELSALIN.Model.BaseDef.ExchangeCode.Nagoya) });
                    panel.ExPickBtn.Command.Execute(null);
                    Assert.Equal(new[] { "東証", "名証" }, WaitFor(() => pick, "the exchanges' pick").Pairs);
                    pick.CancelCont.Invoke(null);
                });
            } finally { UIUtil.ShowPicker = showPicker; }
        }

        // 株価分析: the targets' ratings and the analysts' counts; 銘柄比較: the stocks side by side.
        [Fact]
        public void AStocksAnalysisShowsRatingsAndTheStocksCompared() {
            FromTheHomePage((app, vMgr, home) => {
                Detail(home, "StockPriceAnalysis");
                Shows(app, "割高");      // 総合 (Overvalue)
                var vm = (StockPriceAnalysisVM)WaitFor(() => Descendants(app.MainPage).OfType<StockPriceAnalysisView>().FirstOrDefault(), "analysis").BindingContext;
                // the analysts' counts come with their own reply
                Assert.Equal("3", WaitFor(() => vm.AnalystRatingTable.KeyValues.Map.TryFind("Hold")?.Value, "the analysts' counts"));
                vm.CompBVM.Command.Execute(null);
                Shows(app, "試作食品");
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
                // 12 months, the stand-in's 3 benefit categories (asked), 4 amounts
                WaitFor(() => Toggles(benefit).Count() == 19 ? benefit : null, "the perk conditions");
                var december = Btn(benefit, "12月");
                december.Command.Execute(null);
                Assert.True(december.OnSub.Value);
            });
        }

        [Fact]
        public void ThePerkSearchsTwoCategoriesPickedListTheirBenefitsAlone() {
            FromTheHomePage((app, vMgr, home) => {
                vMgr.NavigateToFromOuter(new[] { "SymbolSearchTab", "SpecialBenefitConditionViewModel" });
                var benefit = Shown<SpecialBenefitConditionPageView>(app);
                WaitFor(() => Toggles(benefit).Count() == 19 ? benefit : null, "the perk categories");
                Btn(benefit, "食品").Command.Execute(null);
                Btn(benefit, "商品券").Command.Execute(null);
                ((SpecialBenefitConditionViewModel)benefit.BindingContext).SearchCmd.Execute(null);
                var result = (SpecialBenefitResultViewModel)Shown<SpecialBenefitResultPageView>(app).BindingContext;
                var rows = WaitFor(() => result.ResultList.Count > 0 ? result.ResultList : null, "the results");
                Assert.Equal(new[] { ("9903", "商品券"), ("9902", "食品") }, rows.Select(r => (r.KeyValues["Symbol"], r.KeyValues["SubCategoryName"])));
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
