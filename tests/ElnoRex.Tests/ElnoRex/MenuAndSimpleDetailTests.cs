/*
 * Checks the hamburger menu as a guest sees it and the simple symbol detail popup, using view
 * models and views built directly under ViewTestScope. GuestMenu registers the login, info-list
 * and view managers the menu reads. It builds the view with a close callback that records each
 * call and reads the row view models through reflection. Replies answers requests whose name
 * contains a key with that key's JSON body and leaves every other request pending.
 * EmptySymbolLists and NoDrawing are DispatchProxy types that serve only the calls these screens
 * make. The detail test swaps several static hooks and puts them back in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Views;
using MELSALIN.Model;
using MELSALIN.Common;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using R = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class MenuAndSimpleDetailTests {
        /// <summary>The menu as MainActivity builds it (plain hamburger), for a guest, with the services it reads.</summary>
        static (HamburgerMenuView view, HamburgerItemVM[] rows, List<bool> closes) GuestMenu() {
            // The menu reads these managers from the service locator when it is built, so they
            // must be registered before the view is created.
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            MELSALIN.Services.regist(new InfoList.InfoListMgr());
            MELSALIN.Services.regist(new ViewMgr(false));
            var closes = new List<bool>();
            // The callback records each close flag and completes at once, so a test can read
            // closes right after running a command.
            var view = new HamburgerMenuView(false, b => { closes.Add(b); return Task.CompletedTask; });
            // ItemVMs is read by reflection on whatever type the binding context has; ToArray
            // fixes the rows in menu order for the index-based checks below.
            var rows = ((IEnumerable<HamburgerItemVM>)view.BindingContext.GetType().GetProperty("ItemVMs").GetValue(view.BindingContext)).ToArray();
            return (view, rows, closes);
        }

        /// <summary>
        /// Single throws when no child row, or more than one, has that exact name.
        /// </summary>
        static MorePageRowVM Child(HamburgerItemVM row, string name) => row.RowVMs.Value.Items.Single(r => r.Name == name);

        [Fact]
        public void AGuestsMenuListsItsRowsLoginFirstAndAccountTabsDisabled() {
            using var scope = new ViewTestScope();
            var (_, rows, _) = GuestMenu();

            // A guest's menu has exactly 23 rows: login leads, the manual link is last and there
            // is no logout row.
            Assert.Equal(23, rows.Length);
            Assert.Equal(new[] { "ログイン", "ホーム", "市場選択" }, rows.Take(3).Select(r => r.Name));
            Assert.Equal("操作マニュアル/ガイド", rows.Last().Name);
            Assert.DoesNotContain(rows, r => r.Name == "ログアウト");
            // App.DisableOnOpenUserTabKeys: a guest cannot open the account's screens, the others stay open
            var money = rows.Single(r => r.Name == "入出金");
            // Every child row of the 入出金 group is disabled for a guest, not just some of them.
            Assert.All(money.RowVMs.Value.Items, r => Assert.False(r.NavCmd.CanExecute(null)));
            Assert.False(rows.Single(r => r.Name == "お客様情報照会・変更").HeaderCommand.CanExecute(null));
            Assert.True(rows.Single(r => r.Name == "お知らせ").HeaderCommand.CanExecute(null));
            // The rule applies per child: in the same group 注文約定照会 stays open while 品受品渡照会 is
            // closed.
            Assert.True(Child(rows.Single(r => r.Name == "取引状況"), "注文約定照会").NavCmd.CanExecute(null));
            Assert.False(Child(rows.Single(r => r.Name == "取引状況"), "品受品渡照会").NavCmd.CanExecute(null));
        }

        [Fact]
        public void TappingAGroupRowOpensItsChildRowsAndTappingAgainClosesThem() {
            using var scope = new ViewTestScope();
            var (view, rows, _) = GuestMenu();
            var list = ViewTestScope.All(view).OfType<ResizableListView>().Single();
            var group = rows.Single(r => r.Name == "マーケット");
            // The list's template is a DataTemplateSelector, so the group row's template is chosen
            // and created by hand, then parented to the list and bound to the group as the list
            // does for a shown row.
            var cell = (ViewCell)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(group, list).CreateContent();
            cell.Parent = list;
            cell.BindingContext = group;
            // _itemGrid's first child is the header grid that carries the single tap recognizer.
            var header = (Grid)((Grid)cell.View.FindByName("_itemGrid")).Children[0];
            var tap = (TapGestureRecognizer)header.GestureRecognizers.Single();

            // Each tap toggles IsOpenedSub and the arrow image; the open state also puts child
            // item views under the cell.
            tap.SendTapped(header);
            Assert.True(group.IsOpenedSub.Value);
            Assert.Equal("arrow_up.png", group.ArrowNameSub.Value);
            Assert.Contains(ViewTestScope.All(cell.View), e => e is HamburgerMenuChildItemView);

            tap.SendTapped(header);
            Assert.False(group.IsOpenedSub.Value);
            Assert.Equal("arrow_down.png", group.ArrowNameSub.Value);
        }

        [Fact]
        public void HomeClosesTheMenuAndALinkRowOpensItsPageInTheBrowserThenCloses() {
            using var scope = new ViewTestScope();
            var (_, rows, closes) = GuestMenu();
            var opened = new List<string>();
            var browser = navUtil.openURLByBrowserWithOption;
            // The static browser hook is replaced to record URLs and restored in finally, so later
            // tests get the original hook back.
            navUtil.openURLByBrowserWithOption = (url, _) => opened.Add(url);
            try {
                rows.Single(r => r.Name == "ホーム").HeaderCommand.Execute(null);
                // Home closes the menu with true; a link row opens its page and then closes too,
                // giving a second true.
                Assert.Equal(new[] { true }, closes);

                rows.Single(r => r.Name == "口座解約").HeaderCommand.Execute(null);
                Assert.Equal(new[] { "https://support.example/form/inquiry/cancel/?type=stock" }, opened);
                Assert.Equal(new[] { true, true }, closes);
            } finally {
                navUtil.openURLByBrowserWithOption = browser;
            }
        }

        /// <summary>Replies to the requests whose name holds a key with its body; never to the others.</summary>
        sealed class Replies : Services.IRestRequester {
            public readonly Dictionary<string, string> Bodies = new Dictionary<string, string>();
            FSharpAsync<R> Reply(string req) {
                // A key matches when it is contained anywhere in the request name; Value stays
                // null when nothing matches.
                var body = Bodies.FirstOrDefault(b => req.Contains(b.Key)).Value;
                // An unmatched request gets a task that never completes, so the screen keeps
                // waiting instead of seeing an error.
                return FSharpAsync.AwaitTask(body != null ? Task.FromResult(R.NewSuccess(JToken.Parse(body))) : new TaskCompletionSource<R>().Task);
            }
            public FSharpAsync<R> Request(HttpMethod p0, string req, string qParam, bool asPoll, FSharpOption<bool> fromSharedASP) => Reply(req);
            public FSharpAsync<R> Request(HttpMethod p0, string req, string qParam, string body, bool asPoll, FSharpOption<bool> fromSharedASP) => Reply(req);
            /// <summary>
            /// Sign-in never completes either.
            /// </summary>
            public FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> SetToken(FSharpOption<Tuple<string, string>> userPassOpt) => FSharpAsync.AwaitTask(new TaskCompletionSource<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>>().Task);
            public IEvent<FSharpHandler<Unit>, Unit> UnAuthEvt => new FSharpEvent<Unit>().Publish;
            public FSharpAsync<FSharpOption<string>> GetToken() => FSharpAsync.AwaitTask(Task.FromResult(FSharpOption<string>.Some("t")));
            public string BaseUri => "https://trade.example/Api/";
        }

        /// <summary>
        /// The symbol lists, empty. The start's manager (AppCommon Startup: a Task of SymbolListMgr) cannot
        /// serve: SymbolListMgr has no constructor (every member fails its init check) and the screens
        /// resolve the manager itself, which nothing registers.
        /// </summary>
        public class EmptySymbolLists : System.Reflection.DispatchProxy {
            /// <summary>
            /// Backs OnSymbolChanged; nothing ever triggers it, so subscribers never see a change.
            /// </summary>
            readonly FSharpEvent<Tuple<SymbolList.SymbolListItem, bool>> _changed = new FSharpEvent<Tuple<SymbolList.SymbolListItem, bool>>();
            /// <summary>
            /// Serves only GetSymbolListSheet, as an empty sheet with the index asked for, and the
            /// OnSymbolChanged getter; any other member throws NotSupportedException with its name,
            /// which shows which call a screen made.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo m, object[] args) => m.Name switch {
                "GetSymbolListSheet" => new SymbolList.SymbolListSheet((int)args[0], "", 0, 50, FSharpList<SymbolList.SymbolListItem>.Empty),
                "get_OnSymbolChanged" => _changed.Publish,
                _ => throw new NotSupportedException(m.Name),
            };
        }

        /// <summary>A device's drawing surface that draws nothing (the chart is not what these tests look at).</summary>
        public class NoDrawing : System.Reflection.DispatchProxy {
            /// <summary>
            /// Methods returning a value type get its default, such as 0 or false, and the rest get
            /// null, so every drawing call returns without effect.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo m, object[] args) =>
                m.ReturnType.IsValueType && m.ReturnType != typeof(void) ? Activator.CreateInstance(m.ReturnType) : null;
        }

        [Fact]
        public void SimpleDetailShowsTheRepliedCompanyInfoAndItsCloseButtonClosesThePopup() {
            using var scope = new ViewTestScope();
            MELSALIN.Services.regist<Setting.ISettingMgr>(new ViewTestScope.Settings());
            // what the start puts in place for the news section: App's news refine keys and store controller
            // (its PreInit param), the refine-save store (AppCommon's Startup)
            var start = App.ToPreInitParam("Android");
            // The current globals are saved before anything is swapped, so finally can put them
            // back however the test ends.
            var (keys, ctl) = (MELSALIN.Model.Environment.newsRefineKeyName, NewsSettingControler.SaveDataControler);
            var (graphics, chartColours) = (ChartView2.GraphicsF, ChartView2.ToColorPatternF);
            ElnoRex.FS.SimpleSymbolDetailVM vm = null;
            try {
                MELSALIN.Model.Environment.newsRefineKeyName = start.NewsRefineKeyName;
                NewsSettingControler.SaveDataControler = start.NewsSaveDataControler;
                MELSALIN.Services.regist<IRefineSaveMgr>(ViewTestScope.OverNoFiles<RefineSaveMgr>());
                MELSALIN.Services.regist(System.Reflection.DispatchProxy.Create<SymbolList.ISymbolListMgr, EmptySymbolLists>());
                var server = new Replies();
                // Only GetCompanyInfo is answered; every other request the screen makes stays
                // pending.
                server.Bodies["GetCompanyInfo"] = @"{""ResultList"":[{""Description"":""自動車の製造"",""EzTradableValue"":""250000"",""HaitouRimawari"":""2.80""}]}";
                MELSALIN.Services.regist<Services.IRestRequester>(server);
                vm = new ElnoRex.FS.SimpleSymbolDetailVM(MELSALIN.Model.BaseDef.SecT.Kabushiki, "7203", "7203", MELSALIN.Model.BaseDef.ExchangeCode.Tse, "トヨタ自動車");
                var posted = new List<ViewMessage>();
                // Captures each message the view model posts; returning null stands for F#'s unit.
                vm.postVMsg = FuncConvert.FromFunc<ViewMessage, Unit>(m => { posted.Add(m); return null; });
                ChartView2.ToColorPatternF = start.ToChartColorPatternF;   // the chart's colours as the start sets them
                // Every chart surface the view asks for is a NoDrawing proxy.
                ChartView2.GraphicsF = () => System.Reflection.DispatchProxy.Create<global::MisaNo.UI.IGraphics, NoDrawing>();
                var v = new SimpleSymbolDetailView { BindingContext = vm };
                vm.OnActivate();
                // Polls up to 100 times, 20 ms apart (about two seconds), for the description to
                // appear, then reads the labels either way.
                for (int i = 0; i < 100 && !ViewTestScope.All(v).OfType<Label>().Any(l => l.Text == "自動車の製造"); i++) Thread.Sleep(20);
                var labels = ViewTestScope.All(v).OfType<Label>().Select(l => l.Text).ToList();
                Assert.Contains("トヨタ自動車", labels);
                Assert.Contains("自動車の製造", labels);
                // the amount and the yield formatted as the lists show them
                Assert.Contains("250,000", labels);
                Assert.Contains("2.8%", labels);

                var buttons = ViewTestScope.All(v).OfType<Button>().ToList();
                // a guest cannot order from here
                Assert.False(buttons.Single(b => b.Text == "買注文").IsEnabled);
                ((IButtonController)buttons.Single(b => b.Text == "閉じる")).SendClicked();
                // Clicking close must post exactly one message, and it must be VMClosePopup.
                Assert.Same(ViewMessage.VMClosePopup, posted.Single());
            } finally {
                // vm?. covers a failure before the view model existed; the saved globals are then
                // restored.
                vm?.OnDeactivate();
                MELSALIN.Model.Environment.newsRefineKeyName = keys;
                NewsSettingControler.SaveDataControler = ctl;
                ChartView2.GraphicsF = graphics;
                ChartView2.ToColorPatternF = chartColours;
            }
        }
    }
}
