/*
 * Starts the app as on Android through AppStartTests' helpers, passes the walkthrough and
 * navigates from the home page into a tab's screen, driving the search and news screens end to
 * end. OnTheTab wraps that path. It blanks CustomRootPageImpl.OnDidShowAsPopup for the run, runs
 * the test body on the main thread, restores the hook and rethrows any captured error with its
 * original stack. Shown and Codes poll through WaitFor because navigation and replies arrive
 * asynchronously. Each test then reads view models from the shown pages and asserts on the
 * returned symbol codes or texts.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using AppCommon;
using ElnoRex.Views;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;
using static ElnoRex.Tests.ViewsTests.AppStartTests;

namespace ElnoRex.Tests.ViewsTests {
    // The 銘柄検索 tab's searches and the マーケット tab's news from the start's home page (as AppStartTests starts the app).
    [Collection("Forms")]
    public class SearchAndNewsFromTheStartTests {
        static void OnTheTab(string view, Action<App, ViewMgr> f, string tab = "SymbolSearchTab") {
            var didShowF = AppCommon.Views.CustomRootPageImpl.OnDidShowAsPopup;
            AppCommon.Views.CustomRootPageImpl.OnDidShowAsPopup = pView => { };   // what MainActivityBase sets
            // OnMainThread returns the body's exception instead of throwing it, so the hook is
            // restored before the error propagates.
            var error = OnMainThread(() => StartAsOnAndroid(app => {
                var vMgr = PastTheWalkthrough();
                WaitFor(() => vMgr.CurrentPageView as HomeView, "home page");
                // The route names the tab and then the screen inside it; tab defaults to the
                // symbol search tab.
                vMgr.NavigateToFromOuter(new[] { tab, view });
                f(app, vMgr);
            }));
            AppCommon.Views.CustomRootPageImpl.OnDidShowAsPopup = didShowF;
            // ExceptionDispatchInfo keeps the failure's original stack trace.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static T Shown<T>(App app) where T : Element => WaitFor(() => Descendants(app.MainPage).OfType<T>().FirstOrDefault(), typeof(T).Name);

        /// <summary>
        /// Codes returns null while the list is empty, so WaitFor keeps polling; the codes are
        /// sorted so the assertion does not depend on reply order.
        /// </summary>
        static string[] Codes(ListKVVM vm) => WaitFor(() => vm.ResultList.Count > 0 ? vm.ResultList.Select(r => r.KV["Symbol"]).OrderBy(c => c).ToArray() : null, "rows");

        [Fact]
        public void AKeywordSearchMarksTheWordInItsRows() {
            OnTheTab("SymbolKeywordSearchView", (app, vMgr) => {
                var page = Shown<SymbolSearchView>(app);
                var entry = Descendants(page).OfType<Entry>().Single();
                entry.Text = "見本";
                // SendCompleted raises the entry's Completed event as pressing return would, and
                // that starts the search.
                entry.SendCompleted();
                var rows = ((ITemplatedItemsView<Cell>)Descendants(page).OfType<ListView>().Single(l => l.IsVisible)).TemplatedItems;
                var cell = (ViewCell)WaitFor(() => rows.Count > 0 ? rows[0] : null, "a found row");
                var spans = Descendants(cell.View).OfType<Label>().Single(l => l.FormattedText != null).FormattedText.Spans;
                // The first span is empty because the match begins the name; the matched word gets
                // its own span, in a different colour from the text around it.
                Assert.Equal(new[] { "", "見本", "電機" }, spans.Select(s => s.Text));
                Assert.NotEqual(spans[0].ForegroundColor, spans[1].ForegroundColor);
            });
        }

        [Fact]
        public void ARefineSearchListsTheStocksMeetingItsTwoConditions() {
            OnTheTab("SymbolRefineSearchView", (app, vMgr) => {
                var refine = Shown<SymbolRefineSearchPageView>(app);
                foreach (var name in new[] { "10万円～30万円", "あり" })
                    Descendants(refine).OfType<CheckBtnView>().Select(b => (ModelCommonUtil.OPTBtnVM)b.BindingContext).Single(b => b.NameSub.Value == name).Command.Execute(null);
                ((SymbolRefineSearchVM)refine.BindingContext).SearchCmd.Execute(null);
                var result = (SymbolRefineSearchResultVM)Shown<SymbolRefineSearchResultPageView>(app).BindingContext;
                Assert.Equal(new[] { "9901", "9903" }, Codes(result));
            });
        }

        [Fact]
        public void AThemeAndItsRelatedThemeListTheirSymbols() {
            OnTheTab("SymbolSearchThemeView", (app, vMgr) => {
                var themes = (SymbolSearchThemeVM)Shown<SymbolSearchThemePageView>(app).BindingContext;
                // ToDetail is called on the theme found by name once the theme list has loaded.
                themes.ToDetail(WaitFor(() => themes.ThemeList.FirstOrDefault(t => t.Name == "見本テーマ 電機"), "a theme"));
                var result = (SymbolSearchThemeResultVM)Shown<SymbolSearchThemeResultPageView>(app).BindingContext;
                Assert.Equal(new[] { "9901", "9903" }, Codes(result));
                result.FirstThemeCmd.Execute(null);   // its related theme, 見本テーマ 食品
                // The wait lasts until the count drops to one, because the list first still holds
                // the earlier theme's two rows.
                Assert.Equal(new[] { "9902" }, WaitFor(() => Codes(result).Length == 1 ? Codes(result) : null, "the related theme's rows"));
                // its refine refines the related theme's list: 10万円～30万円 leaves none of it (試作食品 costs under 50,000)
                result.RefineViewShowCmd.Execute(null);
                var refine = WaitFor(() => Descendants(app.MainPage).Select(e => e.BindingContext).OfType<ThemeRefineCondVM>().FirstOrDefault(), "the refine");
                // The amount picker's subject is private, so reflection sets it to the label and
                // its 100000 to 300000 range, as choosing it in the picker would.
                var amount = typeof(ThemeRefineCondVM).GetField("_amountTypePickSub", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(refine);
                amount.GetType().GetProperty("Value").SetValue(amount, Tuple.Create("10万円～30万円", Tuple.Create(Microsoft.FSharp.Core.FSharpOption<int>.Some(100000), Microsoft.FSharp.Core.FSharpOption<int>.Some(300000))));
                refine.RefineExecCmd.Execute(null);
                // The result-count text shows that the refine has finished, and zero rows is the
                // expected outcome.
                WaitFor(() => result.ResultCnt.Value == "検索結果：0件" ? "" : null, "the refined list, empty");
            });
        }

        [Fact]
        public void TheNewsSearchByTitleListsOnlyTheNewsWithIt() {
            OnTheTab("NewsView", (app, vMgr) => {
                var news = (NewsListViewModel)Shown<NewsView>(app).BindingContext;
                WaitFor(() => news.ResultList.Count > 0 ? "" : null, "the news");
                news.ToRefineCmd.Execute(null);
                var search = (NewsCategoryViewModel)Shown<NewsCategoryPageView>(app).BindingContext;
                WaitFor(() => search.ResultList.Items.FirstOrDefault(), "the categories");   // the popup opened
                search.SearchTitle = "市況";
                search.SearchCmd.Execute(null);
                // The wait passes only when every listed title contains 市況, so a list that still
                // holds unfiltered news keeps it going.
                WaitFor(() => news.ResultList.Count > 0 && news.ResultList.All(r => r.KV["Title"].Contains("市況")) ? "" : null, "only the news titled 市況");
            }, "TradeInfoViewTab");
        }
    }
}
