using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ElnoRex.Views;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using R = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

namespace ElnoRex.Tests.ViewsTests {
    // Screens whose view models had no constructor (or never set what the screen reads), fed a
    // reply through the app's requester and shown through their views.
    [Collection("Forms")]
    public class ModelConstructorScreensTests {
        /// <summary>Replies with the given body to the named requests, records what was asked; never replies to others.</summary>
        internal sealed class Replies : Services.IRestRequester {
            /// <summary>
            /// Keyed by the bare request name, with no query. Each call looks the body up afresh,
            /// so a test can swap a body between calls and the next request sees the new one.
            /// </summary>
            public readonly ConcurrentDictionary<string, string> Bodies = new ConcurrentDictionary<string, string>();
            /// <summary>
            /// Every call is queued as "req?qParam" in arrival order, answered or not, so tests can
            /// match the exact query a screen built.
            /// </summary>
            public readonly ConcurrentQueue<string> Asked = new ConcurrentQueue<string>();
            /// <summary>
            /// The call is recorded before the lookup. A known name gives an already-completed
            /// Success holding the parsed body. An unknown name gives a task whose source is never
            /// set, so the screen stays waiting, as with a reply that never comes.
            /// </summary>
            FSharpAsync<R> Reply(string req, string qParam) {
                Asked.Enqueue(req + "?" + qParam);
                return Bodies.TryGetValue(req, out var b)
                    ? FSharpAsync.AwaitTask(Task.FromResult(R.NewSuccess(JToken.Parse(b))))
                    : FSharpAsync.AwaitTask(new TaskCompletionSource<R>().Task);
            }
            /// <summary>
            /// This overload and the next ignore the HTTP method, the poll flag, the shared flag
            /// and any request body; only the name and query reach Reply.
            /// </summary>
            public FSharpAsync<R> Request(HttpMethod p0, string req, string qParam, bool asPoll, FSharpOption<bool> fromSharedASP) => Reply(req, qParam);
            public FSharpAsync<R> Request(HttpMethod p0, string req, string qParam, string body, bool asPoll, FSharpOption<bool> fromSharedASP) => Reply(req, qParam);
            /// <summary>
            /// Sign-in is never answered, so nothing in these tests gets past a token refresh by
            /// this route.
            /// </summary>
            public FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> SetToken(FSharpOption<Tuple<string, string>> userPassOpt) => FSharpAsync.AwaitTask(new TaskCompletionSource<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>>().Task);
            /// <summary>
            /// A new event is made on each read and nothing in this class ever triggers it.
            /// </summary>
            public IEvent<FSharpHandler<Unit>, Unit> UnAuthEvt => new FSharpEvent<Unit>().Publish;
            /// <summary>
            /// A token is always available at once, so requests never wait on sign-in.
            /// </summary>
            public FSharpAsync<FSharpOption<string>> GetToken() => FSharpAsync.AwaitTask(Task.FromResult(FSharpOption<string>.Some("t")));
            public string BaseUri => "https://trade.example/Api/";
        }

        /// <summary>The test user's settings, with the app's first-start global setting.</summary>
        internal sealed class FirstStartSettings : Setting.ISettingMgr {
            /// <summary>
            /// Every member except GlobalSetting, CurUserOpt and the two changed events delegates
            /// to this inner settings object.
            /// </summary>
            readonly ViewTestScope.Settings _s = new ViewTestScope.Settings();
            public Setting.UserSetting UserSetting => _s.UserSetting;
            /// <summary>
            /// Built once per instance and returned unchanged. GlobalSettingOb still comes from _s,
            /// so the observable and this property need not agree.
            /// </summary>
            public Setting.GlobalSetting GlobalSetting { get; } = new Setting.GlobalSetting(null, null, false, "", "Light", 0, false);
            public IObservable<Setting.GlobalSetting> GlobalSettingOb => _s.GlobalSettingOb;
            public void UpdGlobalSetting(System.Collections.Generic.IEnumerable<string> keys, Setting.GlobalSetting g) => _s.UpdGlobalSetting(keys, g);
            public IObservable<FSharpOption<Setting.UserSetting>> UserSettingOptOb => _s.UserSettingOptOb;
            public void UpdUserSetting(System.Collections.Generic.IEnumerable<string> keys, Setting.UserSetting u) => _s.UpdUserSetting(keys, u);
            /// <summary>
            /// The accessors drop the handler, so subscribers to either changed event are never
            /// called.
            /// </summary>
            public event FSharpHandler<Tuple<System.Collections.Generic.IEnumerable<string>, Setting.UserSetting>> UserSettingChanged { add { } remove { } }
            public event FSharpHandler<Tuple<System.Collections.Generic.IEnumerable<string>, Setting.GlobalSetting>> GlobalSettingChanged { add { } remove { } }
            /// <summary>
            /// null is F#'s None for an option, so no user is signed in.
            /// </summary>
            public FSharpOption<User> CurUserOpt => null;
            public IEvent<FSharpHandler<Unit>, Unit> CurUserChanged => _s.CurUserChanged;
        }

        static Replies Server() {
            var r = new Replies();
            MELSALIN.Services.regist<Services.IRestRequester>(r);
            return r;
        }

        /// <summary>
        /// Polls up to 100 times at 20 ms, so it waits about 2 s at most and returns silently on
        /// timeout. The asserts that follow then report what is missing. For example, done becoming
        /// true on the third check means two sleeps, about 40 ms.
        /// </summary>
        static void Until(Func<bool> done) {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(20);
        }

        [Fact]
        public void AccountPLShowsTheWithholdingRowAndTheYearsRowsOfTheReply() {
            using var scope = new ViewTestScope();
            var server = Server();
            // Only TMinus1's capital-gain row and TMinus0's dividend row are filled; the asserts
            // below check that each lands in its own year's list.
            server.Bodies["AccountPL"] = @"{""SpecificAccountPLReport"":{""WithholdingFlg"":true,""DividendFlg"":false,""DividendDay"":"""",
                ""CreationDay"":""2026/12/11"",""YearTMinus1"":""2025年"",""YearTMinus0"":""2026年"",""TotalPLValue"":""12,000"",
                ""TMinus1"":{""CapitalGainInfo"":[{""Name"":""譲渡益"",""Unit"":""円"",""Value"":""5,000""}],""DividendInfo"":[],""TotalInfo"":[]},
                ""TMinus0"":{""CapitalGainInfo"":[],""DividendInfo"":[{""Name"":""配当"",""Unit"":""円"",""Value"":""700""}],""TotalInfo"":[]}}}";
            var vm = new AccountPLVM();
            // The view is bound before OnActivate, so its bindings are live when the reply
            // arrives.
            var v = new AccountPLPageView("損益") { BindingContext = vm };
            vm.OnActivate();
            // PLInfo gaining items is the sign that the reply was handled.
            Until(() => vm.PLInfo.Items.Length > 0);
            var labels = ViewTestScope.All(v).OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("源泉徴収あり", labels);
            Assert.Contains("12,000", labels);
            // The capital gain comes from TMinus1 and the dividend from TMinus0; a row's Name is
            // read back under the key "Title".
            Assert.Equal("5,000", vm.T1CapGain.Items.Single().KeyValues["Value"]);
            Assert.Equal("配当", vm.T0Div.Items.Single().KeyValues["Title"]);
            // The reply's CreationDay "2026/12/11" is shown with " 時点" appended.
            Assert.Equal("2026/12/11 時点", vm.CreationDay.Value);
        }

        [Fact]
        public void TheSpecialSaleListShowsTheReplysRowsOrItsNothingNote() {
            using var scope = new ViewTestScope();
            var server = Server();
            // KaitoriFlag and OddQty are strings in the reply, as the screen's rows read them.
            server.Bodies["SLTOUList"] = @"{""ResultList"":[{""SymbolName"":""トヨタ自動車"",""SymbolCode"":""7203"",""KaitoriFlag"":""True"",""OddQty"":""1500""}]}";
            var vm = new SLTOUListVM();
            var v = new SLTOUListPageView("特別売却") { BindingContext = vm };
            vm.OnActivate();
            Until(() => vm.ResultList.Count > 0);
            // The screen's only CellSwitchListView; its ItemsSource holds the KVOwner rows built
            // from ResultList.
            var list = ViewTestScope.All(v).OfType<AppCommon.Controls.CellSwitchListView>().Single();
            Assert.Equal("7203", list.ItemsSource.Cast<KVOwner>().Single().KeyValues["SymbolCode"]);
            Assert.False(vm.NothingVisSub.Value);

            // Swapping the body before Reload makes the second request return an empty list.
            server.Bodies["SLTOUList"] = @"{""ResultList"":[]}";
            vm.Reload();
            // Waits until the earlier row is gone, then the nothing note must show.
            Until(() => vm.ResultList.Count == 0);
            Assert.True(vm.NothingVisSub.Value);
        }

        [Fact]
        public void TheMarginTabShowsOnlyTheSectionsTheBalanceReplyHas() {
            using var scope = new ViewTestScope();
            // No requester is registered here; the reply is handed to the view model's handler
            // directly below.
            var vm = new SymbolInfoMarginViewModel(null, null, null, null);
            var v = new SymbolInfoMarginView { BindingContext = vm };
            // The labels are found before any reply; each section's visibility is read from the
            // label's parent.
            var nothing = ViewTestScope.All(v).OfType<Label>().Single(l => l.Text == "データがありません");
            var margin = ViewTestScope.All(v).OfType<Label>().Single(l => l.Text == "信用残").Parent as View;
            var nissyoukin = ViewTestScope.All(v).OfType<Label>().Single(l => l.Text == "日証金").Parent as View;
            // With no reply yet, only the no-data note shows.
            Assert.True(nothing.IsVisible);
            Assert.False(margin.IsVisible);

            // the balance reply's handler (what RestUtil.reqSA hands the reply to)
            var convSAF = typeof(SymbolInfoMarginViewModel).GetMethod("convSAF", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // convSAF is private, so it is reached by reflection. Its row has ShinyouHiduke set
            // and SyoukinHiduke empty, and the asserts expect the 信用残 section shown and the 日証金
            // section hidden.
            convSAF.Invoke(vm, new object[] { JToken.Parse(@"{""ResultList"":[{""KakuhoFlag"":""1"",""ShinyouHiduke"":""20261211"",""GoukeiUriZan"":""12,000"",""SyoukinHiduke"":""""}]}") });
            Assert.False(nothing.IsVisible);
            Assert.True(margin.IsVisible);
            Assert.False(nissyoukin.IsVisible);
            Assert.Contains(ViewTestScope.All(margin).OfType<Label>(), l => l.Text == "12,000");
        }

        [Fact]
        public void ATappedStarIsAskedForAndTheRepliedSymbolsAreListed() {
            using var scope = new ViewTestScope();
            var server = Server();
            // The key must be the same SecT-specific name the view model asks for, or the request
            // goes unanswered.
            var req = ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "GetProfitAnnouncementList");
            server.Bodies[req] = @"{""ResultList"":[{""Symbol"":""7203@T"",""SymbolCode"":""7203"",""SymbolName"":""トヨタ自動車"",""SymbolNameS"":""トヨタ"",
                ""AnnounceDate"":""20261211"",""Exchange"":""1"",""ExchangeName"":""東証"",""JSecCodeName"":""輸送用機器"",""SecurityType"":1,""Star"":""3""}]}";
            var vm = new SettlementSymbolListVM();
            var v = new SettlementSymbolListView { BindingContext = vm };
            var stars = ViewTestScope.All(v).OfType<CheckBtnView>().ToList();
            // The five star buttons appear in order from one star to five.
            Assert.Equal(new[] { "★", "★★", "★★★", "★★★★", "★★★★★" }, stars.Select(b => ((ModelCommonUtil.OPTBtnVM)b.BindingContext).NameSub.Value));
            // The register command stays disabled while no symbol has been listed.
            Assert.False(vm.ToRegisterViewCmd.CanExecute(null));

            ((ModelCommonUtil.OPTBtnVM)stars[2].BindingContext).Command.Execute(null);
            // Tapping the third button (index 2) asks with Star=3.
            Until(() => vm.ResultList.Count > 0);
            // The query is matched exactly: Star=3, _skip=0, _take=50, AddFromMonth=-3.
            Assert.Contains(req + "?Star=3&_skip=0&_take=50&AddFromMonth=-3", server.Asked);
            Assert.True(((ModelCommonUtil.OPTBtnVM)stars[2].BindingContext).OnSub.Value);
            Assert.Equal("トヨタ", vm.ResultList.Single().KeyValues["SymbolNameS"]);
            // LastSymbol takes the row's Symbol field ("7203@T"), not its SymbolCode.
            Assert.Equal("7203@T", vm.LastSymbol);
            Assert.True(vm.ToRegisterViewCmd.CanExecute(null));
        }

        [Fact]
        public void TheResultsCalendarLeftBeforeItsReplyCameAsksAgainWhenShownAgain() {
            using var scope = new ViewTestScope();
            var server = Server();
            var req = ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "GetProfitAnnouncementList");
            var vm = new SettlementSymbolListVM();
            // Activated and left while no body exists, so the first request never completes.
            vm.OnActivate();
            vm.OnDeactivate();

            // The body is set only after the first request has gone unanswered.
            server.Bodies[req] = @"{""ResultList"":[{""Symbol"":""7203@T"",""SymbolCode"":""7203"",""SymbolName"":""トヨタ自動車"",""SymbolNameS"":""トヨタ"",
                ""AnnounceDate"":""20261211"",""Exchange"":""1"",""ExchangeName"":""東証"",""JSecCodeName"":""輸送用機器"",""SecurityType"":1,""Star"":""3""}]}";
            vm.OnActivate();
            Until(() => vm.ResultList.Count > 0);
            // Two requests with an empty Star are expected: the stranded first one and the one
            // asked on reactivation.
            Assert.Equal(2, server.Asked.Count(a => a.StartsWith(req + "?Star=&_skip=0")));
            Assert.Equal("トヨタ", vm.ResultList.Single().KeyValues["SymbolNameS"]);
            // The requesting flag is cleared once the second reply lands.
            Assert.False(vm.IsRequestingSub.Value);
        }

        [Fact]
        public void TheOptionMonthListGroupsTheRepliedMonthsByType() {
            using var scope = new ViewTestScope();
            var server = Server();
            server.Bodies["OptionSymbolYearMonthList"] = @"{""ResultList"":[{""SecurityType"":103,""Name"":""日経225オプション"",""YearMonthStr"":""2027年01月限"",""YearMonth"":""202701""},
                {""SecurityType"":103,""Name"":""日経225オプション"",""YearMonthStr"":""2027年02月限"",""YearMonth"":""202702""}]}";
            var vm = new OPSymbolSelectorVM();
            // No view is built; the view model alone is activated.
            vm.OnActivate();
            Until(() => vm.SymbolGroups.Count > 0);
            // The query begins with "&" and orders by SecurityType.
            Assert.Contains("OptionSymbolYearMonthList?&_orderby=SecurityType asc", server.Asked);
            // Both rows share SecurityType 103, so a single group is expected.
            var grp = Assert.Single(vm.SymbolGroups);
            Assert.Equal("日経225オプション", grp.Name);
            // The months stay in reply order within the group.
            Assert.Equal(new[] { "2027年01月限", "2027年02月限" }, grp.Symbols.Items.Select(s => s.YearMonthS));
            Assert.False(vm.RefreshingSub.Value);
        }

        /// <summary>
        /// The simple mode's home (かんたん), activated as its tab activates it: its rising and
        /// falling rankings are those of the app's markets, 日本株 shown first.
        /// </summary>
        [Fact]
        public void TheSimpleHomeShowsTheRankingsOfTheAppsMarkets() {
            using var scope = new ViewTestScope();
            // No bodies are set, so every ranking request stays unanswered.
            Server();
            var (vm, v) = SimpleHome();
            // Joining with "|" lets one Contains check the order of adjacent labels.
            var texts = string.Join("|", ViewTestScope.All(v).OfType<Label>().Select(l => l.Text));
            // Unanswered, each of the two rankings shows its heading, the loading text, the
            // no-data text and 日本株.
            Assert.Contains("値上がり率|データ取得中|該当するデータはありません|日本株|値下がり率|データ取得中|該当するデータはありません|日本株", texts);
            // 日本株 is expected to come first, then 米国株.
            Assert.Equal(new[] { "日本株", "米国株" }, vm.RankingVmContainers.Items[0].RankingVms.Select(r => r.SecurityTypeName));
        }

        static (ElnoRex.FS.Model.HomeKantanVM, HomeKantanView) SimpleHome() {
            // Registers settings, then sets the static foreignSecTMap from the Android pre-init
            // parameters' ForeignInfos, then registers the foreign-setting manager and a completed
            // coach-mark manager task.
            MELSALIN.Services.regist<Setting.ISettingMgr>(new FirstStartSettings());
            ForeignSetting.foreignSecTMap = Microsoft.FSharp.Collections.MapModule.OfSeq(ElnoRex.App.ToPreInitParam("Android").ForeignInfos);
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ViewTestScope.OverNoFiles<ForeignSetting.ForeignSettingMgr>());
            MELSALIN.Services.regist<Task<CoachMark.ICoachMarkMgr>>(Task.FromResult<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMarkMgr()));
            // The view is bound before OnActivate, as the tab's activation would be.
            var vm = new ElnoRex.FS.Model.HomeKantanVM();
            var v = new HomeKantanView { BindingContext = vm };
            vm.OnActivate();
            return (vm, v);
        }

        /// <summary>The simple home's rankings list the replied stocks (the reply's ResultList).</summary>
        [Fact]
        public void TheSimpleHomesRankingsListTheRepliedStocks() {
            using var scope = new ViewTestScope();
            // Only the stock Ranking request is answered, with one row.
            Server().Bodies[ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "Ranking")] =
                "{\"TotalCount\":1,\"ResultList\":[{\"Rank\":1,\"Symbol\":\"7203\",\"Exchange\":1,\"SecurityType\":1,\"Name\":\"トヨタ\",\"ChangedRatio\":\"1.5\",\"TradVolume\":\"1000\"}]}";
            // the rankings an account user is asked for (a start in this run may have kept them from the open user)
            var disabled = MELSALIN.Model.Environment.disableOnOpenUserScreens;
            // The static set is emptied so the rankings are requested, and restored in finally
            // because it outlives this test.
            MELSALIN.Model.Environment.disableOnOpenUserScreens = Microsoft.FSharp.Collections.SetModule.Empty<string>();
            try {
                // The first container's first ranking view model is the rising ranking.
                var rising = SimpleHome().Item1.RankingVmContainers.Items[0].RankingVms[0];
                Until(() => rising.Items.Items.Length > 0);
                Assert.Equal("トヨタ", rising.Items.Items.Single().KeyValues["Name"]);
                Assert.False(rising.NothingVisible);
            } finally {
                MELSALIN.Model.Environment.disableOnOpenUserScreens = disabled;
            }
        }

        /// <summary>A simple home's ranking asked again, whose reply has no stocks, lists none of the earlier reply's.</summary>
        [Fact]
        public void TheSimpleHomesRankingListsNoneWhenTheNextReplyHasNone() {
            using var scope = new ViewTestScope();
            var server = Server();
            var ranking = ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "Ranking");
            server.Bodies[ranking] =
                "{\"TotalCount\":1,\"ResultList\":[{\"Rank\":1,\"Symbol\":\"7203\",\"Exchange\":1,\"SecurityType\":1,\"Name\":\"トヨタ\",\"ChangedRatio\":\"1.5\",\"TradVolume\":\"1000\"}]}";
            var disabled = MELSALIN.Model.Environment.disableOnOpenUserScreens;
            MELSALIN.Model.Environment.disableOnOpenUserScreens = Microsoft.FSharp.Collections.SetModule.Empty<string>();
            try {
                var rising = SimpleHome().Item1.RankingVmContainers.Items[0].RankingVms[0];
                Until(() => rising.Items.Items.Length > 0);
                // The next reply is empty; reactivating only the ranking view model asks again.
                server.Bodies[ranking] = "{\"TotalCount\":0,\"ResultList\":[]}";
                rising.OnActivate();
                // Waits for the earlier row to be cleared, not merely replaced.
                Until(() => rising.Items.Items.Length == 0);
                Assert.Empty(rising.Items.Items);
                // With no rows, the nothing note must show.
                Assert.True(rising.NothingVisible);
            } finally {
                MELSALIN.Model.Environment.disableOnOpenUserScreens = disabled;
            }
        }

        /// <summary>A changed-symbol list (its first category, 新規上場) shows the replied symbols (the reply's ResultList).</summary>
        [Fact]
        public void AChangedSymbolListShowsTheRepliedSymbols() {
            using var scope = new ViewTestScope();
            // The IPOSymbol body feeds the first category the view model activates.
            Server().Bodies[ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "IPOSymbol")] = "{\"ResultList\":[{\"Symbol\":\"7203\",\"SymbolName\":\"トヨタ\"}]}";
            var vm = new ChangedSymbolVMJp();
            vm.OnActivate();
            // DispList gaining a row means the reply was turned into display rows.
            Until(() => vm.DispList.Count > 0);
            Assert.Equal("トヨタ", vm.DispList.Single().KeyValues["SymbolName"]);
            Assert.False(vm.NothingVisSub.Value);
        }

        /// <summary>The watch list's first sheet: two symbols (its other calls are not this screen's).</summary>
        public class TwoSymbols : System.Reflection.DispatchProxy {
            /// <summary>
            /// Answers GetSymbolListSheet with a sheet of the two stocks 7203 and 6758 and
            /// SyncSheetItems with null. Any other member throws NotSupportedException naming it,
            /// so an unexpected call fails the test.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo m, object[] args) => m.Name switch {
                "GetSymbolListSheet" => new SymbolList.SymbolListSheet(0, "シート1", 2, 20, Microsoft.FSharp.Collections.ListModule.OfArray(new[] {
                    new SymbolList.SymbolListItem(1, MELSALIN.Model.BaseDef.SecT.Kabushiki, "7203", "7203", "1"), new SymbolList.SymbolListItem(2, MELSALIN.Model.BaseDef.SecT.Kabushiki, "6758", "6758", "1") })),
                "SyncSheetItems" => null,
                _ => throw new NotSupportedException(m.Name),
            };
        }

        /// <summary>
        /// The simple mode's お気に入り: the sheet's symbols, asked from the symbol search, shown two
        /// to a row with their values; the editor may then be opened.
        /// </summary>
        [Fact]
        public void TheSimpleWatchListShowsTheSheetsSymbolsInPairs() {
            using var scope = new ViewTestScope();
            var server = Server();
            // Builds one search-reply row for a code and name; every other field is the same for
            // both rows.
            string Row(string code, string name) => "{\"Symbol\":\"" + code + "\",\"Exchange\":1,\"SecurityType\":1,\"SymbolName\":\"" + name + "\",\"EzTradableValue\":\"250,000\",\"HaitouRimawari\":\"2.80\",\"IsDelay\":false}";
            // One search reply carries both sheet symbols.
            server.Bodies[ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "SearchSymbolKeywords")] = "{\"ResultList\":[" + Row("7203", "トヨタ") + "," + Row("6758", "ソニー") + "]}";
            MELSALIN.Services.regist<Setting.ISettingMgr>(new FirstStartSettings());
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ViewTestScope.OverNoFiles<ForeignSetting.ForeignSettingMgr>());
            // The proxy is registered as the symbol-list manager, so the screen's sheet comes from
            // TwoSymbols.
            MELSALIN.Services.regist(System.Reflection.DispatchProxy.Create<SymbolList.ISymbolListMgr, TwoSymbols>());
            var vm = new ElnoRex.FS.SimpleSymbolListVM();
            var v = new SimpleSymbolListPageView { BindingContext = vm };
            vm.OnActivate();
            Until(() => vm.PairList.Count > 0);
            // Flattening each pair left then right must give the sheet's order: トヨタ, ソニー.
            Assert.Equal(new[] { "トヨタ", "ソニー" }, vm.PairList.SelectMany(p => new[] { p.CellL, p.CellR }).Select(c => c.SymbolName));
            Assert.True(vm.ListVisible);
            Assert.False(vm.NothingVisible);
            Assert.True(vm.ToEditViewCmd.CanExecute(null));
        }

        /// <summary>預り資産照会: the reply's sections shown on the page, the received-asset total dated.</summary>
        [Fact]
        public void TheAssetSummaryShowsTheRepliedSections() {
            using var scope = new ViewTestScope();
            var server = Server();
            MELSALIN.Services.regist<Setting.ISettingMgr>(new FirstStartSettings());
            // ReceivedAsset and RealTimeTradableWallet are filled and the other sections are
            // empty, with ShortageFlg false.
            server.Bodies["AccountAssetSummary"] = @"{""Result"":0,""Asset"":{""ReceivedAsset"":[{""Name"":""預り資産合計"",""Value"":""3,000,000"",""Unit"":""円""},{""Name"":""現金残高"",""Value"":""2,500,000"",""Unit"":""円""}],
                ""RealTimeTradableWallet"":[{""Name"":""現物買付可能額"",""Value"":""2,400,000"",""Unit"":""円""}],""RealTimeMarginRate"":[],""SubstituteInfo"":[],""ShortageFlg"":false},""Shortage"":[]}";
            var vm = new AccountAssetSummaryVM();
            var v = new AccountAssetSummaryPageView { BindingContext = vm };
            vm.OnActivate();
            // RtTradableItems filling marks the reply as handled.
            Until(() => vm.RtTradableItems.Items.Length > 0);
            var labels = ViewTestScope.All(v).OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("預り資産合計", labels);
            Assert.Contains("現物買付可能額", labels);
            // The 預り資産合計 value is shown with 未受渡分含む appended.
            Assert.Equal("3,000,000未受渡分含む", vm.ReceiveDateSub.Value);
            Assert.False(vm.IsShortageSub.Value);
        }

        [Fact]
        public void AHistoryTabButtonSwitchesTheShownList() {
            using var scope = new ViewTestScope();
            Server();
            MELSALIN.Services.regist<Setting.ISettingMgr>(new FirstStartSettings());
            // The foreign-setting and coach-mark services are registered before the tab view model
            // is built.
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ElnoRex.Tests.ViewsTests.ViewTestScope.OverNoFiles<MELSALIN.Model.ForeignSetting.ForeignSettingMgr>());
            MELSALIN.Services.regist<Task<CoachMark.ICoachMarkMgr>>(Task.FromResult<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMarkMgr()));
            var vm = new ElnoRex.FS.SimpleOrderHistoryTabVM();
            var v = new SimpleOrderHistoryTabView { BindingContext = vm };
            // The tab's single SwitchView shows whichever list is current.
            var sw = ViewTestScope.All(v).OfType<AppCommon.Views.SwitchView>().Single();
            // The position list is shown first.
            Assert.IsType<SimplePositionListView>(sw.CurrentView);
            Assert.Equal("特定口座損益明細", vm.PlDetailBVM.NameSub.Value);

            // The switch happens at once on Execute; no wait is needed.
            vm.PlDetailBVM.Command.Execute(null);
            Assert.IsType<SimpleAccountPLDetailPageView>(sw.CurrentView);
            // CurrentVMSub and the toggles track the chosen list: 損益明細 on, positions off.
            Assert.Same(vm.PlDetailVM, vm.CurrentVMSub.Value);
            Assert.True(vm.PlDetailBVM.OnSub.Value);
            Assert.False(vm.PosListBVM.OnSub.Value);
        }

        [Fact]
        public void TheMorePageListsTheRowsOfAUserNotSignedIn() {
            using var scope = new ViewTestScope();
            Server();
            // The settings have no current user, so the page's rows are those for a user not
            // signed in.
            MELSALIN.Services.regist<Setting.ISettingMgr>(new FirstStartSettings());
            var vm = new ElnoRex.FS.SimpleMorePageVM();
            var v = new SimpleMorePageView { BindingContext = vm };
            // The page's one ListView that has items.
            var list = ViewTestScope.All(v).OfType<ListView>().Single(l => l.ItemsSource != null);
            // Each row's name is the first non-empty label text in the cell built for it.
            var names = list.ItemsSource.Cast<ElnoRex.FS.SimpleMorePageRowVM>().Select(r => ViewTestScope.All(RowOf(list, r)).OfType<Label>().Select(l => l.Text).First(t => !string.IsNullOrEmpty(t))).ToList();
            Assert.Equal("市場選択", names[0]);
            Assert.Equal("設定", names[1]);
            Assert.Equal("ノーマルモードへ切替", names[2]);
            Assert.Equal("口座解約", names.Last());
            // 出金 is expected to be absent when no user is signed in.
            Assert.DoesNotContain("出金", names);
        }

        static View RowOf(ListView list, object item) {
            // The template makes a fresh cell that is parented to the list and given the row as
            // its context, as a shown row would be, so its bindings fill its labels.
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            cell.Parent = list;
            cell.BindingContext = item;
            return cell.View;
        }
    }
}
