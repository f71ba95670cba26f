/*
 * Exposes application-wide settings as static properties, and most of them forward their getter
 * and setter directly to a member of EnvironmentSettings, so this class keeps no state of its own.
 * A few helpers read key/value settings. convStoMap turns JSON object text into name/value pairs.
 * toPropVal looks up one key in the pairs that readJsonMap2 yields for a file. shouldDumpReq,
 * shouldDumpReqHeader, shouldDumpReqBody and dumpReqBodyLen ask props.json, through toPropVal2,
 * whether and how to log REST requests. The nested FSharpFunc subclasses put these helpers and
 * some fixed results into F# function form. The function-valued members must be assigned before
 * any helper that invokes them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELSALIN.Common;

using Newtonsoft.Json.Linq; //JObject型利用
using Newtonsoft.Json;      //JsonConvert型利用
using static MELSALIN.Common.CommonUtil;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Trading.Orders;

namespace MELSALIN.Model
{
    /// <summary>
    /// Static facade. Each property reads or writes the EnvironmentSettings member named in its own
    /// accessors, whatever the property name suggests, so a search for the backing member is the
    /// reliable way to find every user of a value.
    /// </summary>
    public static class Environment
    {
        /// <summary>
        /// The members get the implicit values 0, 1 and 2 in declaration order. Inserting a member
        /// before an existing one renumbers every member after it.
        /// </summary>
        public enum CmdyMode
        {
            Full,       //取引所と銘柄マスが取れている
            Stock,      //有価証券 + 互換
            Deriv       //デリバ + 互換
        }
        //環境変数、コマンド実行モードなど
        public static CmdyMode cmdyMode
        {
            // This class keeps no copy of the mode. Every get goes to
            // EnvironmentSettings.CurrentCmdyMode.
            get => EnvironmentSettings.CurrentCmdyMode;
            set => EnvironmentSettings.CurrentCmdyMode = value;
        }

        /// <summary>
        /// Stored in EnvironmentSettings.IsPriceAlertEnabled, so code that uses that member
        /// directly sees the same flag as code that uses this property.
        /// </summary>
        public static bool enable2WayOrd
        {
            get => EnvironmentSettings.IsPriceAlertEnabled;
            set => EnvironmentSettings.IsPriceAlertEnabled = value;
        }

        /// <summary>
        /// Stored in EnvironmentSettings.IsOrderConfirmSkipped. A set through either name changes
        /// the value seen through the other.
        /// </summary>
        public static bool enableBoardOrd
        {
            get => EnvironmentSettings.IsOrderConfirmSkipped;
            set => EnvironmentSettings.IsOrderConfirmSkipped = value;
        }

        /// <summary>
        /// Text value kept in EnvironmentSettings.NoValueText.
        /// </summary>
        public static string str2way
        {
            get => EnvironmentSettings.NoValueText;
            set => EnvironmentSettings.NoValueText = value;
        }

        /// <summary>
        /// Flag kept in EnvironmentSettings.IsSoundEnabled.
        /// </summary>
        public static bool setUnitNumForOrd
        {
            get => EnvironmentSettings.IsSoundEnabled;
            set => EnvironmentSettings.IsSoundEnabled = value;

        }

        /// <summary>
        /// Flag kept in EnvironmentSettings.IsAutoLoginEnabled.
        /// </summary>
        public static bool setCurPriceForOrd
        {
            get => EnvironmentSettings.IsAutoLoginEnabled;
            set => EnvironmentSettings.IsAutoLoginEnabled = value;
        }

        /// <summary>
        /// Backed by EnvironmentSettings.IsDarkThemeOn. shouldDumpReq reads this flag to decide
        /// whether request URIs containing "/p" are left out of the dump.
        /// </summary>
        public static bool ignorePolling
        {
            get => EnvironmentSettings.IsDarkThemeOn;
            set => EnvironmentSettings.IsDarkThemeOn = value;
        }

        //アプリ、接続先の情報
        public static string appVersion
        {
            // The string properties from here through appStoreUrl each keep their text in a
            // separate EnvironmentSettings string member, named in their accessors.
            get => EnvironmentSettings.SearchKeyword;
            set => EnvironmentSettings.SearchKeyword = value;
        }
        
        public static string apiVersion
        {
            get => EnvironmentSettings.ExpiryDateText;
            set => EnvironmentSettings.ExpiryDateText = value;
        }

        public static string osVer
        {
            get => EnvironmentSettings.ProfitTargetText;
            set => EnvironmentSettings.ProfitTargetText = value;
        }

        public static string deviceName
        {
            get => EnvironmentSettings.StopLossText;
            set => EnvironmentSettings.StopLossText = value;
        }

        public static string osStr
        {
            get => EnvironmentSettings.AccountNumber;
            set => EnvironmentSettings.AccountNumber = value;
        }
        public static string userAgent
        {
            get => EnvironmentSettings.ClientNameText;
            set => EnvironmentSettings.ClientNameText = value;
        }

        public static string notReadDocUrl
        {
            get => EnvironmentSettings.BranchCodeText;
            set => EnvironmentSettings.BranchCodeText = value;
        }

        public static string appStoreUrl
        {
            get => EnvironmentSettings.TradeNoteText;
            set => EnvironmentSettings.TradeNoteText = value;
        }
        
        /// <summary>
        /// Flag kept in EnvironmentSettings.IsNewsNotifyOn.
        /// </summary>
        public static bool _startupFinished
        {
            get => EnvironmentSettings.IsNewsNotifyOn;
            set => EnvironmentSettings.IsNewsNotifyOn = value;
        }

        /// <summary>
        /// Delegate that maps a name to its text content. SettingsMapLoader calls it with a file
        /// name and hands the returned text to convStoMap, so its result must be JSON object text
        /// for that path to work.
        /// </summary>
        public static Func<string, string> _readAsStringF
        {
            get => EnvironmentSettings.TextTransformer;
            set => EnvironmentSettings.TextTransformer = value;
        }

        //シェルスクリプトを外して、共通にコード実装を移す
        public static Func<string, byte[]> _strToSHA256Hash
        {
            // Stores a delegate from text to a byte array in
            // EnvironmentSettings.TextToBytesEncoder. What the bytes are is entirely up to the
            // delegate that was assigned.
            get => EnvironmentSettings.TextToBytesEncoder;
            set => EnvironmentSettings.TextToBytesEncoder = value;
        }

        /// <summary>
        /// Parses JSON object text into an array of (property name, value text) pairs in document
        /// order. For example, {"DumpRestReq":"true","Len":50} gives
        /// [("DumpRestReq","true"),("Len","50")].
        /// </summary>
        public static Tuple<string, string>[] convStoMap(string s)
        {
            // The top-level JSON value must be an object. Text holding an array or a scalar does
            // not deserialize to JObject.
            var jo = JsonConvert.DeserializeObject<JObject>(s);
            // Enumerating a JObject yields its properties, which is why each token can be cast to
            // JProperty.
            return ((IEnumerable<JToken>)jo).Select(jt => {
                var el = (JProperty)jt;
                // el.First is the property's value token. A string value gives its raw text
                // without quotes, and a nested object or array gives its JSON text. A JSON boolean
                // gives .NET's "True" or "False", not lowercase.
                return new Tuple<string,string>(el.Name, el.First.ToString());
            }).ToArray();
            
        }

        /// <summary>
        /// Flag kept in EnvironmentSettings.IsLogEnabled.
        /// </summary>
        public static bool _openUserEnable
        {
            get => EnvironmentSettings.IsLogEnabled;
            set => EnvironmentSettings.IsLogEnabled = value;
        }

        /// <summary>
        /// Flag kept in EnvironmentSettings.IsTraceEnabled.
        /// </summary>
        public static bool _forceLogin
        {
            get => EnvironmentSettings.IsTraceEnabled;
            set => EnvironmentSettings.IsTraceEnabled = value;
        }

        /// <summary>
        /// Get-only, and read anew on each access. toPropVal invokes it on every lookup, so this
        /// class caches no pairs between calls.
        /// </summary>
        public static FSharpFunc<string, Tuple<string, string>[]> readJsonMap2 => EnvironmentSettings.SplitFieldsByKey;

        /// <summary>
        /// Returns the value text for key in the pairs produced for file fName. If nothing matches,
        /// it logs an error and returns an empty string, so a missing key and a key whose value is
        /// empty look the same to the caller.
        /// </summary>
        public static string toPropVal(string fName, string key)
        {
            var map = readJsonMap2.Invoke(fName);
            // The match is ordinal and case-sensitive. With duplicate names the first pair wins,
            // for example ("A","1"),("A","2") gives "1".
            var found = map.FirstOrDefault(x => string.Equals(key, x.Item1));
            // FirstOrDefault over an array of Tuple references gives null when nothing matches.
            // That is what this test catches.
            if (found != null)
            {
                return found.Item2;
            }
            Log.logF.Invoke(Log.LogType.LTERR, $"toPropVal:failed to find [{key}]");
            return "";
        }

        /// <summary>
        /// Optional string kept in EnvironmentSettings.PendingSelectedCode. In F#, None is
        /// represented by null, so callers should test it with the FSharpOption helpers rather than
        /// dereference it.
        /// </summary>
        public static FSharpOption<string> tradePassOpt
        {
            get => EnvironmentSettings.PendingSelectedCode;
            set => EnvironmentSettings.PendingSelectedCode = value;
        }

        /// <summary>
        /// Integer kept in EnvironmentSettings.MaxRecordCount. No unit is applied here.
        /// </summary>
        public static int _requestTimeout
        {
            get => EnvironmentSettings.MaxRecordCount;
            set => EnvironmentSettings.MaxRecordCount = value;
        }

        /// <summary>
        /// Get-only function taking a (file name, key) pair. Its shape matches TuplePropValueFunc,
        /// and the dump-setting helpers below call it with "props.json" as the file.
        /// </summary>
        public static FSharpFunc<Tuple<string, string>, string> toPropVal2 => EnvironmentSettings.PairFormatter;

        /// <summary>
        /// Decides whether a request to uri is dumped. The dump is on only when props.json has
        /// DumpRestReq equal to exactly "true". When ignorePolling is also set, any URI containing
        /// "/p" is skipped.
        /// </summary>
        public static bool shouldDumpReq(string uri)
        {
            // The comparison is ordinal. "True", "TRUE" or a missing key (empty text from
            // toPropVal) all leave dumping off.
            if (string.Equals("true", toPropVal2.Invoke(new Tuple<string, string>("props.json", "DumpRestReq"))))
            {
                // When ignorePolling is off, every URI is dumped and uri is never examined.
                if (!ignorePolling)
                {
                    return true;
                }
                // This is a plain substring test. "/api/price" and "/api/portfolio" both contain
                // "/p" and return false, while "/api/order" returns true.
                return !uri.Contains("/p");
            }
            return false;
        }

        /// <summary>
        /// Same exact-"true" rule as shouldDumpReq, for the DumpRestReqHeader key. No URI filter
        /// applies.
        /// </summary>
        public static bool shouldDumpReqHeader() =>
            string.Equals("true", toPropVal2.Invoke(new Tuple<string, string>("props.json", "DumpRestReqHeader")));

        /// <summary>
        /// Same exact-"true" rule, for the DumpRestReqBody key. It does not consult dumpReqBodyLen.
        /// </summary>
        public static bool shouldDumpReqBody() =>
            string.Equals("true", toPropVal2.Invoke(new Tuple<string, string>("props.json", "DumpRestReqBody")));

        /// <summary>
        /// Returns the body dump length from DumpRestReqBodyLen. Any parse failure falls back to
        /// 50.
        /// </summary>
        public static int dumpReqBodyLen()
        {
            var ls = toPropVal2.Invoke(new Tuple<string, string>("props.json", "DumpRestReqBodyLen"));
            try
            {
                // F# ParseInt32 trims the text first. Empty text, non-numeric text, or a value
                // beyond Int32 range throws, and that lands in the catch.
                return LanguagePrimitives.ParseInt32(ls);
            }
            catch (Exception e)
            {
                // Logs the raw text along with the exception so a bad props.json entry can be
                // traced.
                Log.logF.Invoke(Log.LogType.LTERR, $"dumpReqBodyLen:ls={ls}\r\nex={e.ToString()}");
                return 50;
            }
        }

        /// <summary>
        /// FSharpMap is immutable. Changing a setting means building a new map and assigning it
        /// here; the stored map is never edited in place.
        /// </summary>
        public static FSharpMap<string, string> ClientSetting { get => EnvironmentSettings.ItemNameMap; set => EnvironmentSettings.ItemNameMap = value; }
        
        /// <summary>
        /// Immutable F# list of string pairs kept in EnvironmentSettings.PendingPairs. The setter
        /// replaces the whole list.
        /// </summary>
        public static FSharpList<Tuple<string, string>> startScreens { get => EnvironmentSettings.PendingPairs; set => EnvironmentSettings.PendingPairs = value; }
        
        //以下画面ごと
        public static string VN_Account { get => EnvironmentSettings.DashDisplayText01; set => EnvironmentSettings.DashDisplayText01 = value; }

        /// <summary>
        /// VN_Account above through VN_CFDSymbolList2Way map in declaration order onto
        /// DashDisplayText01 through DashDisplayText49. A new screen entry needs its own
        /// EnvironmentSettings member rather than reusing a number.
        /// </summary>
        public static string VN_Chart { get => EnvironmentSettings.DashDisplayText02; set => EnvironmentSettings.DashDisplayText02 = value; }

        public static string VN_Board { get => EnvironmentSettings.DashDisplayText03; set => EnvironmentSettings.DashDisplayText03 = value; }

        public static string VN_SymbolDetail { get => EnvironmentSettings.DashDisplayText04; set => EnvironmentSettings.DashDisplayText04 = value; }

        public static string VN_SpecialBenefitDetail { get => EnvironmentSettings.DashDisplayText05; set => EnvironmentSettings.DashDisplayText05 = value; }

        public static string VN_News { get => EnvironmentSettings.DashDisplayText06; set => EnvironmentSettings.DashDisplayText06 = value; }

        public static string VN_Index { get => EnvironmentSettings.DashDisplayText07; set => EnvironmentSettings.DashDisplayText07 = value; }

        public static string VN_Forex { get => EnvironmentSettings.DashDisplayText08; set => EnvironmentSettings.DashDisplayText08 = value; }

        public static string VN_Ranking { get => EnvironmentSettings.DashDisplayText09; set => EnvironmentSettings.DashDisplayText09 = value; }

        public static string VN_NewsDetail { get => EnvironmentSettings.DashDisplayText10; set => EnvironmentSettings.DashDisplayText10 = value; }

        public static string VN_Future { get => EnvironmentSettings.DashDisplayText11; set => EnvironmentSettings.DashDisplayText11 = value; }

        public static string VN_Option { get => EnvironmentSettings.DashDisplayText12; set => EnvironmentSettings.DashDisplayText12 = value; }

        public static string VN_SymbolList { get => EnvironmentSettings.DashDisplayText13; set => EnvironmentSettings.DashDisplayText13 = value; }

        public static string VN_SymbolListEdit { get => EnvironmentSettings.DashDisplayText14; set => EnvironmentSettings.DashDisplayText14 = value; }

        public static string VN_SymbolListItemAdd { get => EnvironmentSettings.DashDisplayText15; set => EnvironmentSettings.DashDisplayText15 = value; }

        public static string VN_SymbolSearch { get => EnvironmentSettings.DashDisplayText16; set => EnvironmentSettings.DashDisplayText16 = value; }

        public static string VN_SymbolListRegister { get => EnvironmentSettings.DashDisplayText17; set => EnvironmentSettings.DashDisplayText17 = value; }

        public static string VN_SymbolListSheetSelector { get => EnvironmentSettings.DashDisplayText18; set => EnvironmentSettings.DashDisplayText18 = value; }

        public static string VN_SpecialBenefit { get => EnvironmentSettings.DashDisplayText19; set => EnvironmentSettings.DashDisplayText19 = value; }

        public static string VN_PositionList { get => EnvironmentSettings.DashDisplayText20; set => EnvironmentSettings.DashDisplayText20 = value; }

        public static string VN_PositionDetail { get => EnvironmentSettings.DashDisplayText21; set => EnvironmentSettings.DashDisplayText21 = value; }
        /// <summary>
        /// Two consecutive numbers, 22 and 21, separate the margin detail screen from the plain
        /// position detail screen.
        /// </summary>
        public static string VN_PositionDetailMargin { get => EnvironmentSettings.DashDisplayText22; set => EnvironmentSettings.DashDisplayText22 = value; } //信用取引詳細

        public static string VN_OrderList { get => EnvironmentSettings.DashDisplayText23; set => EnvironmentSettings.DashDisplayText23 = value; }
        public static string VN_OrderDetail { get => EnvironmentSettings.DashDisplayText24; set => EnvironmentSettings.DashDisplayText24 = value; }

        public static string VN_Capacity { get => EnvironmentSettings.DashDisplayText25; set => EnvironmentSettings.DashDisplayText25 = value; }

        public static string VN_Setting { get => EnvironmentSettings.DashDisplayText26; set => EnvironmentSettings.DashDisplayText26 = value; }
        public static string VN_Login { get => EnvironmentSettings.DashDisplayText27; set => EnvironmentSettings.DashDisplayText27 = value; }

        public static string VN_Order2Way { get => EnvironmentSettings.DashDisplayText28; set => EnvironmentSettings.DashDisplayText28 = value; }
        public static string VN_Order2WayGenbutsu { get => EnvironmentSettings.DashDisplayText29; set => EnvironmentSettings.DashDisplayText29 = value; }
        public static string VN_Order2WayShinyou { get => EnvironmentSettings.DashDisplayText30; set => EnvironmentSettings.DashDisplayText30 = value; }
        public static string VN_Order2WaySymbolList { get => EnvironmentSettings.DashDisplayText31; set => EnvironmentSettings.DashDisplayText31 = value; }

        public static string VN_OrdTypeSeleSymbolList { get => EnvironmentSettings.DashDisplayText32; set => EnvironmentSettings.DashDisplayText32 = value; }
        public static string VN_OpSymbolSelect { get => EnvironmentSettings.DashDisplayText33; set => EnvironmentSettings.DashDisplayText33 = value; }
        
        //二段階銘柄検索
        public static string VN_SymbolSearchTheme { get => EnvironmentSettings.DashDisplayText34; set => EnvironmentSettings.DashDisplayText34 = value; }
        /// <summary>
        /// These three continue the two-step search group that starts with VN_SymbolSearchTheme on
        /// DashDisplayText34.
        /// </summary>
        public static string VN_SymbolSearchThemeResult { get => EnvironmentSettings.DashDisplayText35; set => EnvironmentSettings.DashDisplayText35 = value; }
        public static string VN_SymbolRefineSearch { get => EnvironmentSettings.DashDisplayText36; set => EnvironmentSettings.DashDisplayText36 = value; }
        public static string VN_SymbolRefineSearcResult { get => EnvironmentSettings.DashDisplayText37; set => EnvironmentSettings.DashDisplayText37 = value; }

        /// <summary>
        /// The stop-limit list and its guide screen use adjacent members 38 and 39.
        /// </summary>
        public static string VN_SLTOU { get => EnvironmentSettings.DashDisplayText38; set => EnvironmentSettings.DashDisplayText38 = value; } //ストップ高安気配一覧
        public static string VN_SLTOUConfirm { get => EnvironmentSettings.DashDisplayText39; set => EnvironmentSettings.DashDisplayText39 = value; } //ストップ高安気配一覧 案内画面
        
        /// <summary>
        /// Summary and detail of the valuation profit/loss screen use 40 and 41.
        /// </summary>
        public static string VN_AccountPL { get => EnvironmentSettings.DashDisplayText40; set => EnvironmentSettings.DashDisplayText40 = value; } //口座サマリ 評価損益
        public static string VN_AccountPLDetail { get => EnvironmentSettings.DashDisplayText41; set => EnvironmentSettings.DashDisplayText41 = value; } //口座サマリ 評価損益 詳細
        public static string VN_Information { get => EnvironmentSettings.DashDisplayText42; set => EnvironmentSettings.DashDisplayText42 = value; } //お知らせ
        public static string VN_TradeHistory { get => EnvironmentSettings.DashDisplayText43; set => EnvironmentSettings.DashDisplayText43 = value; } //取引報告書

        /// <summary>
        /// CFD and the swap calendar take 44 and 45, and the next screens continue the numbering up
        /// to 49.
        /// </summary>
        public static string VN_CFD { get => EnvironmentSettings.DashDisplayText44; set => EnvironmentSettings.DashDisplayText44 = value; }
        public static string VN_SwapCalendar { get => EnvironmentSettings.DashDisplayText45; set => EnvironmentSettings.DashDisplayText45 = value; }
        
        public static string VN_InterestDividend { get => EnvironmentSettings.DashDisplayText46; set => EnvironmentSettings.DashDisplayText46 = value; } // 金利と配当
        
        public static string VN_SymbolContainer { get => EnvironmentSettings.DashDisplayText47; set => EnvironmentSettings.DashDisplayText47 = value; } //銘柄チャート、板、情報をまとめた画面
        public static string VN_FXSymbolList2Way { get => EnvironmentSettings.DashDisplayText48; set => EnvironmentSettings.DashDisplayText48 = value; } //FX銘柄コード選択
        public static string VN_CFDSymbolList2Way { get => EnvironmentSettings.DashDisplayText49; set => EnvironmentSettings.DashDisplayText49 = value; } //CFD銘柄コード選択

        //横スワイプメインメニュー選択
        public static string VM_CommoditySelect { get => EnvironmentSettings.DashDisplayText50; set => EnvironmentSettings.DashDisplayText50 = value; }
        /// <summary>
        /// VM_CommoditySelect above and the VM_ entries through VM_ChangedSymbolUs continue the
        /// same sequence as DashDisplayText50 to 54, after the VN_ screens.
        /// </summary>
        public static string VM_Shikiho { get => EnvironmentSettings.DashDisplayText51; set => EnvironmentSettings.DashDisplayText51 = value; }
        public static string VM_MarketSetting { get => EnvironmentSettings.DashDisplayText52; set => EnvironmentSettings.DashDisplayText52 = value; }

        public static string VM_ChangedSymbolJp { get => EnvironmentSettings.DashDisplayText53; set => EnvironmentSettings.DashDisplayText53 = value; }
        public static string VM_ChangedSymbolUs { get => EnvironmentSettings.DashDisplayText54; set => EnvironmentSettings.DashDisplayText54 = value; }

        /// <summary>
        /// Parameter object stored as is in EnvironmentSettings.CapacityParam. Its contents are
        /// defined by CapacityVMParam.
        /// </summary>
        public static CapacityVMParam capacityParam { get => EnvironmentSettings.CapacityParam; set => EnvironmentSettings.CapacityParam = value; }
        
        /// <summary>
        /// Kept in EnvironmentSettings.IsCapacityVisible.
        /// </summary>
        public static bool IsMultiSecT { get => EnvironmentSettings.IsCapacityVisible; set => EnvironmentSettings.IsCapacityVisible = value; } //複数ユーザ対応版か
                
        /// <summary>
        /// Key text kept in EnvironmentSettings.SearchText.
        /// </summary>
        public static string StartViewKey { get => EnvironmentSettings.SearchText; set => EnvironmentSettings.SearchText = value; }
        /// <summary>
        /// Integer kept in EnvironmentSettings.SelectedIndex. No range check is done here.
        /// </summary>
        public static int FLSort { get => EnvironmentSettings.SelectedIndex; set => EnvironmentSettings.SelectedIndex = value; }
        /// <summary>
        /// Label text kept in EnvironmentSettings.ExecutePasswordLabel.
        /// </summary>
        public static string ExecPassStr { get => EnvironmentSettings.ExecutePasswordLabel; set => EnvironmentSettings.ExecutePasswordLabel = value; }

        /// <summary>
        /// Key text kept in EnvironmentSettings.SymbolDetailViewKey.
        /// </summary>
        public static string SymbolDetailInitView { get => EnvironmentSettings.SymbolDetailViewKey; set => EnvironmentSettings.SymbolDetailViewKey = value; }

        /// <summary>
        /// Kept in EnvironmentSettings.IsSymbolDetailEnabled.
        /// </summary>
        public static bool UseNISA { get => EnvironmentSettings.IsSymbolDetailEnabled; set => EnvironmentSettings.IsSymbolDetailEnabled = value; }

        /// <summary>
        /// Kept in EnvironmentSettings.IsMarketOpenOnly.
        /// </summary>
        public static bool UseEnterpriseInfo { get => EnvironmentSettings.IsMarketOpenOnly; set => EnvironmentSettings.IsMarketOpenOnly = value; }
        /// <summary>
        /// Despite the name, this is a sequence of pairs, not a dictionary. Finding the entry for a
        /// CapaMoveTo means scanning it, and nothing here prevents two pairs from sharing a key.
        /// </summary>
        public static IEnumerable<Tuple<CapaMoveTo, IWebViewParam>> CapacityToWebViewDic { get => EnvironmentSettings.MoveToWebViewPairs; set => EnvironmentSettings.MoveToWebViewPairs = value; }
        /// <summary>
        /// Immutable F# list. Adding a VMInfo means assigning a new list built from the old one.
        /// </summary>
        public static FSharpList<VMInfo> AdditionalVMInfos { get => EnvironmentSettings.VMInfoList; set => EnvironmentSettings.VMInfoList = value; }

        //原色のチャートを使うかどうか。既存版では、Ver1.2継承、Ver1.3グレー化
        public static bool useOriginalChartColor { get => EnvironmentSettings.IsOrderPending; set => EnvironmentSettings.IsOrderPending = value; }

        //外国株規制に伴い、該当ユーザか(米国株が見える)どうか
        public static bool IsJipComplience { get => EnvironmentSettings.IsRankingVisible; set => EnvironmentSettings.IsRankingVisible = value; }

        //銘柄検索に表示する項目を抑制するか
        public static bool UseNoneSetting { get => EnvironmentSettings.IsHistoryShown; set => EnvironmentSettings.IsHistoryShown = value; }

        //銘柄チャート、銘柄(板,情報)をまとめた画面がViewパラメータで区分する場合のリスト
        public static FSharpList<Tuple<string, string>> SymbolContainerViewParam { get => EnvironmentSettings.LabelPairs; set => EnvironmentSettings.LabelPairs = value; }

        //Forex画面にてチャート遷移する際には、true:Info/Board false:FXチャート
        public static bool ForexOnTapToChart { get => EnvironmentSettings.IsFavoriteEnabled; set => EnvironmentSettings.IsFavoriteEnabled = value; }

        /// <summary>
        /// Kept in EnvironmentSettings.IsAlertSoundOn.
        /// </summary>
        public static bool useAcPrdType { get => EnvironmentSettings.IsAlertSoundOn; set => EnvironmentSettings.IsAlertSoundOn = value; }

        /// <summary>
        /// Kept in EnvironmentSettings.IsTutorialShown.
        /// </summary>
        public static bool useSymbolAddKeyword { get => EnvironmentSettings.IsTutorialShown; set => EnvironmentSettings.IsTutorialShown = value; }
        /// <summary>
        /// Parameter object kept in EnvironmentSettings.RankingParam.
        /// </summary>
        public static RankingVMParam rankingVMParam { get => EnvironmentSettings.RankingParam; set => EnvironmentSettings.RankingParam = value; }

        /// <summary>
        /// The symbol-list and coach-mark parameter objects are kept in SymbolListParam and
        /// CoachMarkParam.
        /// </summary>
        public static SymbolListMgrParam symbolListMgrParam { get => EnvironmentSettings.SymbolListParam; set => EnvironmentSettings.SymbolListParam = value; }
        public static CoachMarkVMParam coachMarkVMParam { get => EnvironmentSettings.CoachMarkParam; set => EnvironmentSettings.CoachMarkParam = value; }

        /// <summary>
        /// Kept in EnvironmentSettings.IsConfirmPending.
        /// </summary>
        public static bool useBoardViewToOrdTypeSele { get => EnvironmentSettings.IsConfirmPending; set => EnvironmentSettings.IsConfirmPending = value; }

        /// <summary>
        /// Integer count kept in EnvironmentSettings.RetryCount.
        /// </summary>
        public static int newsTake { get => EnvironmentSettings.RetryCount; set => EnvironmentSettings.RetryCount = value; }

        //現物、信用で、建玉詳細画面にかかわる時刻表示を正する仕様に伴って
        public static bool posNeedExp { get => EnvironmentSettings.IsLoggedOutNotice; set => EnvironmentSettings.IsLoggedOutNotice = value; }

        //デバッグ、正式配布で異なる二重責務チェック
        public static bool useVisualClosing { get => EnvironmentSettings.IsBalanceHidden; set => EnvironmentSettings.IsBalanceHidden = value; }
        /// <summary>
        /// Optional web view parameter. None is null in F#, so callers test IsSome before reading
        /// Value.
        /// </summary>
        public static FSharpOption<IWebViewParam> webShinaShinaParam { get => EnvironmentSettings.WebViewParamOption; set => EnvironmentSettings.WebViewParamOption = value; }
        
        /// <summary>
        /// Kept in EnvironmentSettings.IsCompactMode.
        /// </summary>
        public static bool useStockPriceAnalysis { get => EnvironmentSettings.IsCompactMode; set => EnvironmentSettings.IsCompactMode = value; }

        /// <summary>
        /// The two flags here are kept in IsChartZoomed and IsSortAscending respectively.
        /// </summary>
        public static bool disableFilterByTransition { get => EnvironmentSettings.IsChartZoomed; set => EnvironmentSettings.IsChartZoomed = value; }
        public static bool isPolCalc { get => EnvironmentSettings.IsSortAscending; set => EnvironmentSettings.IsSortAscending = value; }

        //各社対応の為、最初からutTxt("取引パスワード")で
        public static bool useSetTradePW { get => EnvironmentSettings.IsFilterActive; set => EnvironmentSettings.IsFilterActive = value; }
        /// <summary>
        /// Validator that returns (accepted, message). AlwaysValidFunc below has the same shape and
        /// accepts every input with an empty message.
        /// </summary>
        public static FSharpFunc<string, Tuple<bool, string>> savePwValidateF { get => EnvironmentSettings.ValidateInputFunc; set => EnvironmentSettings.ValidateInputFunc = value; }

        //端末レビュー機能について
        public static bool useRequestReview { get => EnvironmentSettings.IsInputValid; set => EnvironmentSettings.IsInputValid = value; }

        /// <summary>
        /// Immutable F# set of names, so duplicates collapse. The setter replaces the whole set.
        /// </summary>
        public static FSharpSet<string> disableOnOpenUserScreens { get => EnvironmentSettings.HiddenColumnNames; set => EnvironmentSettings.HiddenColumnNames = value; }
        
        /// <summary>
        /// Kept in EnvironmentSettings.IsColumnEditable.
        /// </summary>
        public static bool useChartColorPattern { get => EnvironmentSettings.IsColumnEditable; set => EnvironmentSettings.IsColumnEditable = value; }
        /// <summary>
        /// The CBN_ labels through CBN_CFD map in order onto EmptyDetailText01 to 08.
        /// </summary>
        public static string CBN_Kabushiki { get => EnvironmentSettings.EmptyDetailText01; set => EnvironmentSettings.EmptyDetailText01 = value; }
        public static string CBN_Sisuu { get => EnvironmentSettings.EmptyDetailText02; set => EnvironmentSettings.EmptyDetailText02 = value; }
        public static string CBN_Genbutu { get => EnvironmentSettings.EmptyDetailText03; set => EnvironmentSettings.EmptyDetailText03 = value; }
        public static string CBN_Shinyou { get => EnvironmentSettings.EmptyDetailText04; set => EnvironmentSettings.EmptyDetailText04 = value; }
        public static string CBN_Sakimono { get => EnvironmentSettings.EmptyDetailText05; set => EnvironmentSettings.EmptyDetailText05 = value; }
        public static string CBN_Option { get => EnvironmentSettings.EmptyDetailText06; set => EnvironmentSettings.EmptyDetailText06 = value; }
        public static string CBN_TFX { get => EnvironmentSettings.EmptyDetailText07; set => EnvironmentSettings.EmptyDetailText07 = value; }
        public static string CBN_CFD { get => EnvironmentSettings.EmptyDetailText08; set => EnvironmentSettings.EmptyDetailText08 = value; }
        /// <summary>
        /// Order period labels for today and this week.
        /// </summary>
        public static string OrderBN_Toujitu { get => EnvironmentSettings.TodayPeriodLabel; set => EnvironmentSettings.TodayPeriodLabel = value; }
        public static string OrderBN_Konsyuutyuu { get => EnvironmentSettings.ThisWeekPeriodLabel; set => EnvironmentSettings.ThisWeekPeriodLabel = value; }
        /// <summary>
        /// The three order panel labels are kept in separate EnvironmentSettings label members.
        /// </summary>
        public static string N_OrdReg { get => EnvironmentSettings.OrderRegistrationLabel; set => EnvironmentSettings.OrderRegistrationLabel = value; }
        public static string N_OrdPanelOrd { get => EnvironmentSettings.OrderLabel; set => EnvironmentSettings.OrderLabel = value; }
        public static string N_OrdPanelOrdConf { get => EnvironmentSettings.OrderTypeLabel; set => EnvironmentSettings.OrderTypeLabel = value; }
        /// <summary>
        /// Notice list labels for all users and for the individual user.
        /// </summary>
        public static string InfoBN_All { get => EnvironmentSettings.GeneralNoticeLabel; set => EnvironmentSettings.GeneralNoticeLabel = value; }
        public static string InfoBN_Individual { get => EnvironmentSettings.IndividualNoticeLabel; set => EnvironmentSettings.IndividualNoticeLabel = value; }
        public static string OrdTimeTrgBN { get => EnvironmentSettings.TimeSpecifiedLabel; set => EnvironmentSettings.TimeSpecifiedLabel = value; }
        public static string OrdTypeBN_SymbolRegist { get => EnvironmentSettings.SymbolRegistrationLabel; set => EnvironmentSettings.SymbolRegistrationLabel = value; }
        /// <summary>
        /// Warning text kept in EnvironmentSettings.EmptyNoteText.
        /// </summary>
        public static string AutoLoginWornMsg { get => EnvironmentSettings.EmptyNoteText; set => EnvironmentSettings.EmptyNoteText = value; }

        //実装はパスが見えるレイヤに依存するためにネイティブに任せる
        public static Func<string, string> StrToAES256 { get => EnvironmentSettings.LabelTransformer; set => EnvironmentSettings.LabelTransformer = value; }
        /// <summary>
        /// Both transforms are plain string-to-string delegates. The output depends entirely on the
        /// delegate assigned, and this class performs no hashing or encryption itself.
        /// </summary>
        public static Func<string, string> StrToMD5 { get => EnvironmentSettings.ValueTransformer; set => EnvironmentSettings.ValueTransformer = value; }

        //AES256(入力文字,キー,iv)
        public static Func<string, string, string, string> AES256 { get => EnvironmentSettings.TextCombiner; set => EnvironmentSettings.TextCombiner = value; }
        


        /// <summary>
        /// Callbacks stored for other layers to invoke. showTabOrderEditF takes one object argument
        /// and showAppStopPageF takes none.
        /// </summary>
        public static Action<object> showTabOrderEditF { get => EnvironmentSettings.ItemActionHandler; set => EnvironmentSettings.ItemActionHandler = value; }
        public static Action showAppStopPageF { get => EnvironmentSettings.RefreshAction; set => EnvironmentSettings.RefreshAction = value; }

        
        /// <summary>
        /// Two text settings kept in NoteTitle and NoteBody.
        /// </summary>
        public static string kwSearchSelect { get => EnvironmentSettings.NoteTitle; set => EnvironmentSettings.NoteTitle = value; }
        public static string equitySLSelect { get => EnvironmentSettings.NoteBody; set => EnvironmentSettings.NoteBody = value; }


        /// <summary>
        /// Kept in EnvironmentSettings.IsNoteDirty.
        /// </summary>
        public static bool _asTORVATRAOrderPanel { get => EnvironmentSettings.IsNoteDirty; set => EnvironmentSettings.IsNoteDirty = value; }

        /// <summary>
        /// Kept in EnvironmentSettings.IsNoteSaved.
        /// </summary>
        public static bool isRefineSave { get => EnvironmentSettings.IsNoteSaved; set => EnvironmentSettings.IsNoteSaved = value; }
        /// <summary>
        /// Label text kept in EnvironmentSettings.RepaymentDueLabel.
        /// </summary>
        public static string ExpireDayStr { get => EnvironmentSettings.RepaymentDueLabel; set => EnvironmentSettings.RepaymentDueLabel = value; }

        /// <summary>
        /// The three profit/loss labels are for spot, margin and grand totals.
        /// </summary>
        public static string StockTotalPol { get => EnvironmentSettings.SpotProfitLossLabel; set => EnvironmentSettings.SpotProfitLossLabel = value; }
        public static string MarginTotalPol { get => EnvironmentSettings.MarginProfitLossLabel; set => EnvironmentSettings.MarginProfitLossLabel = value; }
        public static string GrandTotalPol { get => EnvironmentSettings.TotalProfitLossLabel; set => EnvironmentSettings.TotalProfitLossLabel = value; }

        /// <summary>
        /// Ascending and descending sort labels for buying power, followed by hint texts for the
        /// profit-taking and stop-loss price inputs.
        /// </summary>
        public static string TradableValueASC { get => EnvironmentSettings.BuyingPowerAscLabel; set => EnvironmentSettings.BuyingPowerAscLabel = value; }
        public static string TradableValueDESC { get => EnvironmentSettings.BuyingPowerDescLabel; set => EnvironmentSettings.BuyingPowerDescLabel = value; }
        public static string RikakuLimitText { get => EnvironmentSettings.ProfitPriceHint; set => EnvironmentSettings.ProfitPriceHint = value; }
        public static string SonkiriLimitText { get => EnvironmentSettings.StopLossPriceHint; set => EnvironmentSettings.StopLossPriceHint = value; }

        /// <summary>
        /// Message text kept in EnvironmentSettings.EmptyHintText.
        /// </summary>
        public static string reviewMsg { get => EnvironmentSettings.EmptyHintText; set => EnvironmentSettings.EmptyHintText = value; }

        /// <summary>
        /// Setting key text for the news list.
        /// </summary>
        public static string newsListSettingKey { get => EnvironmentSettings.NewsListSettingKey; set => EnvironmentSettings.NewsListSettingKey = value; }
        /// <summary>
        /// Mutable dictionary exposed through a property. Code holding the returned reference can
        /// add or change entries.
        /// </summary>
        public static Dictionary<string, string> newsRefineKeyName { get => EnvironmentSettings.LabelLookup; set => EnvironmentSettings.LabelLookup = value; }
        /// <summary>
        /// Integer count kept in EnvironmentSettings.PageSize.
        /// </summary>
        public static int settlementSymbolTake { get => EnvironmentSettings.PageSize; set => EnvironmentSettings.PageSize = value; }
        /// <summary>
        /// The two AFSendTarget flags are kept in IsSyncing and IsReloadNeeded.
        /// </summary>
        public static bool AFSendTargetNyukin { get => EnvironmentSettings.IsSyncing; set => EnvironmentSettings.IsSyncing = value; }
        public static bool AFSendTargetYakujo { get => EnvironmentSettings.IsReloadNeeded; set => EnvironmentSettings.IsReloadNeeded = value; }

        /// <summary>
        /// F# function that turns a file name into setting pairs by passing the text from
        /// _readAsStringF to convStoMap. It has the same type as readJsonMap2, so it can fill that
        /// role.
        /// </summary>
        internal sealed class SettingsMapLoader : FSharpFunc<string, Tuple<string, string>[]>
        {
            /// <summary>
            /// Any parse failure in convStoMap propagates to the caller. Nothing is caught here.
            /// </summary>
            public override Tuple<string, string>[] Invoke(string fName)
            {
                return convStoMap( _readAsStringF(fName));
            }
        }

        /// <summary>
        /// Adapts toPropVal to a single tupled argument (file name, key), giving the same shape as
        /// toPropVal2.
        /// </summary>
        internal sealed class TuplePropValueFunc : FSharpFunc<Tuple<string, string>, string>
        {
            /// <summary>
            /// The missing-key behaviour comes from toPropVal: it logs the error and returns empty
            /// text.
            /// </summary>
            public override string Invoke(Tuple<string, string> tupledArg)
            {
                return toPropVal(tupledArg.Item1, tupledArg.Item2);
            }
        }

        /// <summary>
        /// F# function of unit that returns false on every call.
        /// </summary>
        internal sealed class AlwaysFalseFunc : FSharpFunc<Unit, bool>
        {
            public override bool Invoke(Unit unitVar0) => false;
        }

        /// <summary>
        /// F# function that returns its argument unchanged, so for example "abc" yields "abc".
        /// </summary>
        internal sealed class IdentityStringFunc : FSharpFunc<string, string>
        {
            public override string Invoke(string key) => key;
        }

        /// <summary>
        /// Validator matching savePwValidateF that accepts any input, returning (true, "").
        /// </summary>
        internal sealed class AlwaysValidFunc : FSharpFunc<string, Tuple<bool, string>>
        {
            public override Tuple<bool, string> Invoke(string _arg1) => new Tuple<bool, string>(true, "");
        }
    }
}
