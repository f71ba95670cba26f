using System.Collections.Generic;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xunit;

namespace ElnoRex.Tests.ElnoRexFS {
    // The app's news refine store: a list's saved choices are read back key by key, and the
    // shared "NewsList" setting decides the three shared keys over them.
    public class NewsRefineSaveTests {
        sealed class MemSaveMgr : IRefineSaveMgr {
            public readonly Dictionary<string, object> Saved = new Dictionary<string, object>();
            public FSharpOption<T> Get<T>(string key) =>
                Saved.TryGetValue(key, out var v) && v is T t ? FSharpOption<T>.Some(t) : null;
            public void Set<T>(string key, T value) => Saved[key] = value;
        }

        [Fact]
        public void SavedChoicesComeBackAndNewsListDecidesTheSharedKeys() {
            var keep = MELSALIN.Model.Environment.newsRefineKeyName;
            try {
                MELSALIN.Model.Environment.newsRefineKeyName = new Dictionary<string, string> { { "RT_JP", "国内" }, { "MKT", "市況" }, { "IPO", "IPO" } };
                INewsRefineSaveControler ctl = new ElnoRex.FS.NewsRefineSaveControler();
                var mgr = new MemSaveMgr();

                var fresh = ctl.Get(mgr, "SymbolNews");
                Assert.Equal(new[] { "IPO", "MKT", "RT_JP" }, new SortedSet<string>(fresh.Items.Keys));
                Assert.All(fresh.Items.Values, Assert.False);

                ctl.Set(mgr, "SymbolNews", new NewsRefineItemSetting(new Dictionary<string, bool> { { "RT_JP", true }, { "MKT", true } }));
                var read = ctl.Get(mgr, "SymbolNews");
                Assert.True(read.Items["RT_JP"]);
                Assert.True(read.Items["MKT"]);

                mgr.Set("NewsList", new ElnoRex.FS.NewsRefineSetting());
                var shared = ctl.Get(mgr, "SymbolNews");
                Assert.False(shared.Items["RT_JP"]);
                Assert.True(shared.Items["MKT"]);
            } finally {
                MELSALIN.Model.Environment.newsRefineKeyName = keep;
            }
        }
    }
}
