/*
 * Loads and saves the news refine settings through an IRefineSaveMgr. Get builds a fresh flag
 * dictionary over the keys of Environment.newsRefineKeyName. When no setting is saved under the
 * given name, it fills the dictionary with defaults. Otherwise it copies the values from the saved
 * setting. It then overlays three flags from the separate "NewsList" setting. Set stores the
 * setting unchanged under the name.
 */
using System;
using System.Collections.Generic;
using static MELSALIN.Common.Log;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using System.Windows;

using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.RestUtil;


namespace ElnoRex.FS {
    [Serializable]
    public class NewsRefineSaveControler : global::MELSALIN.Model.INewsRefineSaveControler {
        NewsRefineItemSetting global::MELSALIN.Model.INewsRefineSaveControler.Get(IRefineSaveMgr iRefMng, string name) {
            FSharpOption<NewsRefineItemSetting> item = iRefMng.Get<NewsRefineItemSetting>(name);
            Dictionary<string, string> nameMap =
            MELSALIN.Model.Environment.newsRefineKeyName;
            // Filled by one handler call per entry of nameMap, then handed to the new
            // NewsRefineItemSetting.
            Dictionary<string, bool> exist = new Dictionary<string, bool>();
            NewsRefineItemSetting _0;
            // An F# option of None is null in .NET, so this branch is taken when nothing is saved
            // under name.
            if (item == null) {
                FSharpFunc<KeyValuePair<string, string>, Unit> _ = new App.OrderFlow.RankingParamDefaults.KeyAdder(exist);
                foreach (KeyValuePair<string, string> x in nameMap) {
                    _.Invoke(x);
                }
                _0 =
                new NewsRefineItemSetting(exist);
            }
            else {
                FSharpFunc<KeyValuePair<string, string>, Unit> _1 = new App.OrderFlow.RankingParamDefaults.SettingValueCopier(item, exist);
                foreach (KeyValuePair<string, string> x2 in nameMap) {
                    _1.Invoke(x2);
                }
                _0 =
                new NewsRefineItemSetting(exist);
            }
            NewsRefineItemSetting v = _0;
            // This is read under a fixed key whatever name was passed. When it exists, RT_JP,
            // RT_FGN and MSaaf always take its values, replacing whatever the previous step put
            // there.
            FSharpOption<NewsRefineSetting> _get_1 = iRefMng.Get<NewsRefineSetting>("NewsList");
            if (_get_1 != null) {
                NewsRefineSetting item_2 = _get_1.Value;
                v.Items["RT_JP"] = item_2.IncludeJapan;
                v.Items["RT_FGN"] = item_2.IncludeForeign;
                v.Items["MSaaf"] = item_2.ShowMoreFilters;
                return v;
            }
            return v;
        }

        void global::MELSALIN.Model.INewsRefineSaveControler.Set(IRefineSaveMgr iRefMng, string name, NewsRefineItemSetting setting) {
            iRefMng.Set<NewsRefineItemSetting>(name, setting);
        }
    }

}
