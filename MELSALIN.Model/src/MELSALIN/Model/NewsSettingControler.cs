/*
 * Exposes two settable hooks for news settings: the controller that saves news refinement data,
 * and the function that turns a refinement setting into a search parameter string. Both properties
 * read and write straight through to NewsFunctions.
 */
using System;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{
    //-----------------------------------------------------
    // ニュース設定
    //-----------------------------------------------------

    // 機能:ニュース設定コントローラ
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class NewsSettingControler
    {
        // 機能:ニュース保存制御クラスインスタンス
        [CompilationMapping(SourceConstructFlags.Value)]
        public static INewsRefineSaveControler SaveDataControler
        {
            get
            {
                return NewsFunctions.RefineSaveController;
            }
            set
            {
                NewsFunctions.RefineSaveController = value;
            }
        }

        // 機能:ニュース検索パラメータ取得用関数
        // 引数:ニュース絞込み設定情報
        [CompilationMapping(SourceConstructFlags.Value)]
        public static Func<NewsRefineItemSetting, string> getNewsRefinParam
        {
            // No value is stored here, so assigning this replaces NewsFunctions.RefineKeyFormatter
            // for every caller that reads it.
            get
            {
                return NewsFunctions.RefineKeyFormatter;
            }
            set
            {
                NewsFunctions.RefineKeyFormatter = value;
            }
        }
    }
}
