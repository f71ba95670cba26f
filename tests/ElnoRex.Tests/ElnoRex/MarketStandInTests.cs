/*
 * Drives the market screens' view models against a TradingServerStandIn that each test starts and
 * reaches over HTTP. StandInRequester implements the app's IRestRequester by sending every request
 * as a GET of Services.toUri's path to that server and parsing the reply as JSON. Each test
 * registers it, along with the settings managers or static hooks its view model reads, before
 * building the view model. Replies arrive asynchronously, so Wait polls for results before the
 * assertions. They check content, order and filtering against the server's known symbols.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using ElnoRex.StandIns;
using MELSALIN.Model;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Xunit;
using R = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

namespace ElnoRex.Tests.ViewsTests {
    /// <summary>The market screens' view models asking the trading server's stand-in.</summary>
    [Collection("Forms")]
    public class MarketStandInTests {
        /// <summary>The app's requests (Services.toUri) sent to the stand-in over HTTP, signed in or not.</summary>
        sealed class StandInRequester : Services.IRestRequester {
            readonly TradingServerStandIn server;
            public StandInRequester(TradingServerStandIn server) { this.server = server; }
            /// <summary>
            /// Both Request overloads come here, ignoring the HTTP method and any body; a failed
            /// call is not turned into an error result, because t.Result rethrows the task's
            /// exception wrapped in an AggregateException.
            /// </summary>
            FSharpAsync<R> Get(string req, string q) => FSharpAsync.AwaitTask(new HttpClient().GetStringAsync(server.BaseUri + Services.toUri(req, q)).ContinueWith(t => R.NewSuccess(JToken.Parse(t.Result))));
            public FSharpAsync<R> Request(HttpMethod p0, string req, string qParam, bool asPoll, FSharpOption<bool> fromSharedASP) => Get(req, qParam);
            public FSharpAsync<R> Request(HttpMethod p0, string req, string qParam, string body, bool asPoll, FSharpOption<bool> fromSharedASP) => Get(req, qParam);
            /// <summary>
            /// Signing in is not supported, while GetToken always answers the fixed token "t".
            /// </summary>
            public FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> SetToken(FSharpOption<Tuple<string, string>> userPassOpt) => throw new NotSupportedException();
            /// <summary>
            /// A new event on every access, so handlers added to it are never raised.
            /// </summary>
            public IEvent<FSharpHandler<Unit>, Unit> UnAuthEvt => new FSharpEvent<Unit>().Publish;
            public FSharpAsync<FSharpOption<string>> GetToken() => FSharpAsync.AwaitTask(System.Threading.Tasks.Task.FromResult(FSharpOption<string>.Some("t")));
            public string BaseUri => server.BaseUri;
        }

        /// <summary>
        /// Tries at most 200 times, 20 ms apart (about four seconds), then returns silently; the
        /// assertions after it then see whatever state there is.
        /// </summary>
        static void Wait(Func<bool> done) { for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(20); }

        // The news list (its list under ResultList) shows the stand-in's news of the days asked, newest first.
        [Fact]
        public void NewsListShowsTheStandInsNews() {
            using var scope = new ViewTestScope();
            using var server = TradingServerStandIn.Start();
            MELSALIN.Services.regist<Services.IRestRequester>(new StandInRequester(server));
            MELSALIN.Services.regist<IRefineSaveMgr>(ViewTestScope.OverNoFiles<RefineSaveMgr>());
            NewsSettingControler.SaveDataControler = new ElnoRex.FS.NewsRefineSaveControler();
            // ??= fills the keys only when they are null, so a dictionary already set by an
            // earlier start is kept.
            MELSALIN.Model.Environment.newsRefineKeyName ??= new System.Collections.Generic.Dictionary<string, string>();
            var vm = new NewsListViewModel(null);
            vm.OnActivate();
            Wait(() => vm.ResultList.Count > 0);
            Assert.False(vm.NothingVisible);
            var titles = vm.ResultList.Select(r => r.KeyValues["Title"]).ToList();
            Assert.Contains(TradingServerStandIn.Symbols[0].Name + "、見本の新製品を発表", titles);
            var times = vm.ResultList.Select(r => r.KeyValues["UpdTime"]).ToList();
            // UpdTime values are compared as strings, so descending order means newest first as
            // long as they share one fixed format.
            Assert.Equal(times.OrderByDescending(t => t), times);
        }

        // The rising themes tab lists the stand-in's themes two to a row (ThemeL, ThemeR), by their rise.
        [Fact]
        public void RisingThemesShowInPairsByRise() {
            using var scope = new ViewTestScope();
            using var server = TradingServerStandIn.Start();
            MELSALIN.Services.regist<Services.IRestRequester>(new StandInRequester(server));
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ViewTestScope.OverNoFiles<ForeignSetting.ForeignSettingMgr>());
            var vm = new SymbolSearchThemeVM(null, FSharpOption<ThemeCategory>.Some(ThemeCategory.Hot), null);
            Wait(() => vm.ThemePairList.Count > 0);
            // Empty-named themes are skipped so only real ones count; the three themes must keep
            // ranks 1 to 3 across the pairs, left then right.
            var themes = vm.ThemePairList.SelectMany(p => new[] { p.ThemeL, p.ThemeR }).Where(t => t.Name != "").ToList();
            Assert.Equal(3, themes.Count);
            Assert.Equal(new[] { "1", "2", "3" }, themes.Select(t => t.Rank));
            // The invariant culture is used so the ratio strings parse with '.' as the decimal
            // point whatever the machine's culture.
            var ratios = themes.Select(t => decimal.Parse(t.ChangedRatio, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            Assert.Equal(ratios.OrderByDescending(r => r), ratios);
        }

        // The simple search's theme tab lists the themes two to a row; a theme's result shows its symbols two to a card row (CellL, CellR).
        [Fact]
        public void SimpleThemeTabShowsThemesAndTheirSymbols() {
            using var scope = new ViewTestScope();
            using var server = TradingServerStandIn.Start();
            MELSALIN.Services.regist<Services.IRestRequester>(new StandInRequester(server));
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ViewTestScope.OverNoFiles<ForeignSetting.ForeignSettingMgr>());
            // The search screens resolve ISymbolListMgr; EmptySymbolLists answers with empty
            // sheets and throws on any other call.
            MELSALIN.Services.regist(System.Reflection.DispatchProxy.Create<SymbolList.ISymbolListMgr, MenuAndSimpleDetailTests.EmptySymbolLists>());
            var vm = new KantanSearchVM().ThemeVM;
            vm.OnActivate();
            Wait(() => vm.ThemePairList.Count > 0);
            var theme = vm.ThemePairList[0].ThemeL;
            // Opening the first theme's result must list the server's first symbol in the first
            // row's left cell.
            vm.ToResult(theme);
            Wait(() => vm.ResultVM.SymbolPairList.Count > 0);
            var row = vm.ResultVM.SymbolPairList[0];
            Assert.Equal(TradingServerStandIn.Symbols[0].Name, row.CellL.SymbolName);
        }

        // The simple search's keyword hits follow the filters of their kind: 見本電機, a name hit, goes with 銘柄 off and
        // comes back with it on; キーワード off keeps it.
        [Fact]
        public void SimpleKeywordHitsFollowTheFilterOfTheirKind() {
            using var scope = new ViewTestScope();
            using var server = TradingServerStandIn.Start();
            MELSALIN.Services.regist<Services.IRestRequester>(new StandInRequester(server));
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ViewTestScope.OverNoFiles<ForeignSetting.ForeignSettingMgr>());
            MELSALIN.Services.regist(System.Reflection.DispatchProxy.Create<SymbolList.ISymbolListMgr, MenuAndSimpleDetailTests.EmptySymbolLists>());
            var vm = new KantanSearchVM().KeywordVM;
            vm.SearchCmd.Execute(new SearchCmdParam("見本", false));
            Wait(() => vm.SymbolPairList.Count > 0);
            // Joins the non-empty names of both cells of every row, in order, so the empty cells
            // that pad a row do not count.
            string Listed() => string.Join(",", vm.SymbolPairList.SelectMany(p => new[] { p.CellL, p.CellR }).Select(c => c.SymbolName).Where(n => n != ""));
            Assert.Equal("見本電機", Listed());
            // No Wait follows these toggles, so the filters must act at once on the hits already
            // fetched: keyword off keeps the name hit, symbol off drops it, symbol on restores it.
            vm.KeywordChk.Command.Execute(null);
            Assert.Equal("見本電機", Listed());
            vm.SymbolChk.Command.Execute(null);
            Assert.Equal("", Listed());
            vm.SymbolChk.Command.Execute(null);
            Assert.Equal("見本電機", Listed());
        }

        // The price-rise ranking (its first category) lists only the stand-in's rising stocks, highest first, with the ratio as its value.
        [Fact]
        public void RiseRankingListsRisingStocksHighestFirst() {
            using var scope = new ViewTestScope();
            using var server = TradingServerStandIn.Start();
            MELSALIN.Services.regist<Services.IRestRequester>(new StandInRequester(server));
            // Sets the static hook RankingUtil reads to map a SecT to ranking parameters before
            // the view model is built.
            RankingUtil.secTtoRankingVMParamF = ElnoRex.FS.VMParamUtil.secTtoRankingVMParamF;
            var vm = new RankingViewModelBase(MELSALIN.Model.BaseDef.SecT.Kabushiki, null);
            Assert.Equal("値上がり率", vm.Category);
            vm.OnActivate();
            // Also stops on NothingVisible, so an empty reply ends the wait early instead of
            // running out the timeout.
            Wait(() => vm.ResultList.Count > 0 || vm.NothingVisible);
            var values = vm.ResultList.Select(r => decimal.Parse(r.KeyValues["v1"], System.Globalization.CultureInfo.InvariantCulture)).ToList();
            Assert.All(values, v => Assert.True(v > 0));
            Assert.Equal(values.OrderByDescending(v => v), values);
            // For this category the value column v1 must be each row's ChangedRatio.
            Assert.Equal(vm.ResultList.Select(r => r.KeyValues["ChangedRatio"]), vm.ResultList.Select(r => r.KeyValues["v1"]));
        }

        // The analysis tab's parsers (StockPriceAnalysisVM.convF) read the stand-in's analysis of a stock: the analysts' counts, the stocks to compare, the valuation rows.
        [Fact]
        public void StockAnalysisParsersReadCountsPeersAndValuation() {
            using var scope = new ViewTestScope();
            using var server = TradingServerStandIn.Start();
            // modReqBySecT gives the stock version of the request; here the reply is fetched
            // directly and handed to each parser, with no view model.
            string req = ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "GetStockPriceAnalysis");
            var jt = JToken.Parse(new HttpClient().GetStringAsync(server.BaseUri + Services.toUri(req, "Symbol=9902")).Result);
            // For symbol 9902: 3 buy ratings, peers 9901 and 9903, and 利益(PER) as the name of the
            // valuation parser's second item's row.
            Assert.Equal("3", JsonParseUtil.parse(SPAnalysisUtil.analystRatingTableParser, jt).KeyValues["Buy"]);
            Assert.Equal(new[] { "9901", "9903" }, JsonParseUtil.parse(SPAnalysisUtil.comStocksParser, jt));
            Assert.Equal("利益(PER)", JsonParseUtil.parse(SPAnalysisUtil.valuationRatingTableParser, jt).Item2.KeyValues["Name"]);
        }

        // The benefit search's results list the stand-in's stocks of the month whose minimum investment fits the amount.
        [Fact]
        public void BenefitSearchListsTheMonthsStocksWithinTheAmount() {
            using var scope = new ViewTestScope();
            using var server = TradingServerStandIn.Start();
            MELSALIN.Services.regist<Services.IRestRequester>(new StandInRequester(server));
            var vm = new SpecialBenefitResultViewModel(new SpecialBenefitUtil.StockHolderReqParam("", "03", "", "", "100000", "1", "False"));
            vm.OnActivate();
            Wait(() => vm.ResultCount > 0);
            // Of the server's stocks only 9902 matches these parameters, and ResultCount must be
            // above zero before the list is read.
            Assert.Equal(new[] { "9902" }, vm.ResultList.Select(r => r.KeyValues["Symbol"]));
        }
    }
}
