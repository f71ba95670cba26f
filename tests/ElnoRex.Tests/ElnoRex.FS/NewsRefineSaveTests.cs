/*
 * Tests news refine storage at two levels. The first test uses an in-memory save manager, so the
 * controller reads the key names from the static environment map and answers from the dictionary
 * alone. The second test points the start's hooks at a temp folder and a recording requester, so
 * each news list activation yields exactly one query string whose _where part reflects the saved
 * refine. Both tests swap process-wide static state and put it back in finally, so later tests see
 * their own.
 */
using System.Collections.Generic;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System.Linq;
using R = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;
using Xunit;

namespace ElnoRex.Tests.ElnoRexFS {
    // The app's news refine store: a list's saved choices are read back key by key, and the
    // shared "NewsList" setting decides the three shared keys over them.
    [Collection("Forms")]
    public class NewsRefineSaveTests {
        /// <summary>
        /// Keeps values in a dictionary; Get gives F# None (null) both for a missing key and for a
        /// value of another type, so a wrongly typed entry reads as unset.
        /// </summary>
        sealed class MemSaveMgr : IRefineSaveMgr {
            public readonly Dictionary<string, object> Saved = new Dictionary<string, object>();
            public FSharpOption<T> Get<T>(string key) =>
                Saved.TryGetValue(key, out var v) && v is T t ? FSharpOption<T>.Some(t) : null;
            public void Set<T>(string key, T value) => Saved[key] = value;
        }

        [Fact]
        public void SavedChoicesComeBackAndNewsListDecidesTheSharedKeys() {
            // The key map is static: kept here and restored in finally.
            var keep = MELSALIN.Model.Environment.newsRefineKeyName;
            try {
                // With three keys in the map, a list that has nothing saved comes back with
                // exactly these three, each false.
                MELSALIN.Model.Environment.newsRefineKeyName = new Dictionary<string, string> { { "RT_JP", "国内" }, { "MKT", "市況" }, { "IPO", "IPO" } };
                INewsRefineSaveControler ctl = new ElnoRex.FS.NewsRefineSaveControler();
                var mgr = new MemSaveMgr();

                var fresh = ctl.Get(mgr, "SymbolNews");
                // A sorted set makes the check independent of the dictionary's key order.
                Assert.Equal(new[] { "IPO", "MKT", "RT_JP" }, new SortedSet<string>(fresh.Items.Keys));
                Assert.All(fresh.Items.Values, Assert.False);

                ctl.Set(mgr, "SymbolNews", new NewsRefineItemSetting(new Dictionary<string, bool> { { "RT_JP", true }, { "MKT", true } }));
                var read = ctl.Get(mgr, "SymbolNews");
                Assert.True(read.Items["RT_JP"]);
                Assert.True(read.Items["MKT"]);

                // After this, RT_JP reads false although the list saved true, while MKT still
                // reads the list's true.
                mgr.Set("NewsList", new ElnoRex.FS.NewsRefineSetting());
                var shared = ctl.Get(mgr, "SymbolNews");
                Assert.False(shared.Items["RT_JP"]);
                Assert.True(shared.Items["MKT"]);
            } finally {
                MELSALIN.Model.Environment.newsRefineKeyName = keep;
            }
        }

        /// <summary>
        /// The start's refine store (RefineSaveMgr) over the app's storage: a refine saved (as its
        /// popup's close saves it) is what the next news list asks with, a second change too, and
        /// the next start reads it from the file.
        /// </summary>
        [Fact]
        public void ASavedRefineIsWhatTheNextNewsListAndTheNextStartAskWith() {
            // A fresh folder per run, so no file from an earlier run is read as a saved refine; it
            // is deleted in finally.
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "t004-refine-" + System.Guid.NewGuid().ToString("N"));
            var start = ElnoRex.App.ToPreInitParam("Android");
            // The five static hooks replaced below are kept in one tuple and restored together in
            // finally.
            var keep = (MELSALIN.Model.Environment.newsRefineKeyName, NewsSettingControler.SaveDataControler, NewsSettingControler.getNewsRefinParam, MELSALIN.Model.Environment.isRefineSave, MELSALIN.Model.Environment.newsTake);
            // A using declaration disposes the scope when the method ends, after the finally block
            // has run.
            using var scope = new ElnoRex.Tests.ViewsTests.ViewTestScope();
            try {
                var asked = new System.Collections.Concurrent.ConcurrentQueue<string>();
                // Each news request's path and query go into asked instead of out to a server.
                MELSALIN.Services.regist<Services.IRestRequester>(new Asks(asked));
                ElnoRex.Tests.MELSALINModel.SettingStorageTests.UseFolder(dir);
                MELSALIN.Services.regist<Storage.IStorageMgr>(new Storage.StorageMgr(new ElnoRex.Tests.MELSALINModel.SettingStorageTests.OpenUserLogin()));
                (MELSALIN.Model.Environment.newsRefineKeyName, NewsSettingControler.SaveDataControler, NewsSettingControler.getNewsRefinParam, MELSALIN.Model.Environment.isRefineSave, MELSALIN.Model.Environment.newsTake) =
                    (start.NewsRefineKeyName, start.NewsSaveDataControler, start.GetNewsRefineQuery, start.IsRefineSave, start.NewsTake);
                // Activates a fresh news list view model and expects exactly one request; Single
                // fails on none or on several.
                string NextListAsks() {
                    asked.Clear();
                    new NewsListViewModel(null).OnActivate();
                    return asked.Single();
                }
                // A new RefineSaveMgr before anything is saved: the first list asks with no _where
                // filter.
                MELSALIN.Services.regist<IRefineSaveMgr>(new RefineSaveMgr());
                Assert.DoesNotContain("_where", NextListAsks());
                // MSaaf alone gives (Source='MSaaf') and MSter alone gives (Source='MS'); the
                // second round shows a later save replaces the first.
                foreach (var (aaf, ter, where) in new[] { (true, false, "(Source='MSaaf')"), (false, true, "(Source='MS')") }) {
                    start.NewsSaveDataControler.Set(MELSALIN.Services.resolve<IRefineSaveMgr>(), "NewsListSetting", new NewsRefineItemSetting(new Dictionary<string, bool> { { "MSaaf", aaf }, { "MSter", ter } }));
                    Assert.Contains("&_where=" + where, NextListAsks());
                }
                // A second RefineSaveMgr stands for the next start and still finds the last
                // choice, MSter.
                MELSALIN.Services.regist<IRefineSaveMgr>(new RefineSaveMgr());
                Assert.Contains("&_where=(Source='MS')", NextListAsks());
            } finally {
                (MELSALIN.Model.Environment.newsRefineKeyName, NewsSettingControler.SaveDataControler, NewsSettingControler.getNewsRefinParam, MELSALIN.Model.Environment.isRefineSave, MELSALIN.Model.Environment.newsTake) = keep;
                // Recursive delete, since the storage writes files under the folder.
                if (System.IO.Directory.Exists(dir)) System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Records each request as path?query and hands back an async that never finishes, so the
        /// view model waits forever and only the query is checked.
        /// </summary>
        sealed class Asks : Services.IRestRequester {
            readonly System.Collections.Concurrent.ConcurrentQueue<string> _asked;
            public Asks(System.Collections.Concurrent.ConcurrentQueue<string> asked) => _asked = asked;
            /// <summary>
            /// Awaits a TaskCompletionSource's task that nothing ever completes.
            /// </summary>
            static FSharpAsync<T> Never<T>() => FSharpAsync.AwaitTask(new System.Threading.Tasks.TaskCompletionSource<T>().Task);
            public FSharpAsync<R> Request(System.Net.Http.HttpMethod p0, string req, string qParam, bool asPoll, FSharpOption<bool> fromSharedASP) { _asked.Enqueue(req + "?" + qParam); return Never<R>(); }
            /// <summary>
            /// The overload with a body records the same string and ignores the body.
            /// </summary>
            public FSharpAsync<R> Request(System.Net.Http.HttpMethod p0, string req, string qParam, string body, bool asPoll, FSharpOption<bool> fromSharedASP) => Request(p0, req, qParam, asPoll, fromSharedASP);
            public FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Services.LoginData, System.Tuple<Services.ReqErrType, string>>> SetToken(FSharpOption<System.Tuple<string, string>> userPassOpt) => Never<MELSALIN.Common.CommonUtil.ResultCommon<Services.LoginData, System.Tuple<Services.ReqErrType, string>>>();
            /// <summary>
            /// A new event on each get, so handlers attached to it are never raised.
            /// </summary>
            public IEvent<FSharpHandler<Unit>, Unit> UnAuthEvt => new FSharpEvent<Unit>().Publish;
            public FSharpAsync<FSharpOption<string>> GetToken() => Never<FSharpOption<string>>();
            public string BaseUri => "https://trade.example/Api/";
        }
    }
}
