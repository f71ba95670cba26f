/*
 * Holds defaults that the whole process shares: flags, display texts, empty F# collections,
 * function hooks and view-model parameter objects used by code in this assembly. Every member is
 * an internal static field, so all readers see one copy, and a write anywhere is seen by every
 * later read; no locking is done here. The static initializers set the values before the class is
 * first accessed. The two readonly function fields are fixed at that point, while every other
 * field may be reassigned. Several delegate and lookup fields start as null and must be assigned
 * before use.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model;

namespace Trading.Orders
{
    internal static class EnvironmentSettings
    {
        /// <summary>
        /// Starts in the Full mode of Environment.CmdyMode; reassigning it changes the mode seen by
        /// every reader.
        /// </summary>
        internal static MELSALIN.Model.Environment.CmdyMode CurrentCmdyMode = MELSALIN.Model.Environment.CmdyMode.Full;
        internal static bool IsPriceAlertEnabled = false;
        internal static bool IsOrderConfirmSkipped = false;
        internal static string NoValueText = "-";
        internal static bool IsSoundEnabled = false;
        internal static bool IsAutoLoginEnabled = false;
        internal static bool IsDarkThemeOn = false;
        internal static string SearchKeyword = "";
        internal static string ExpiryDateText = "";
        internal static string ProfitTargetText = "";
        internal static string StopLossText = "";
        internal static string AccountNumber = "";
        internal static string ClientNameText = "";
        internal static string BranchCodeText = "";
        internal static string TradeNoteText = "";
        internal static bool IsNewsNotifyOn = false;
        /// <summary>
        /// TextTransformer and TextToBytesEncoder are null until assigned, so calling either
        /// directly before that throws NullReferenceException.
        /// </summary>
        internal static Func<string, string> TextTransformer = null;
        internal static Func<string, byte[]> TextToBytesEncoder = null;
        internal static bool IsLogEnabled = false;
        internal static bool IsTraceEnabled = false;
        /// <summary>
        /// Built by CommonUtil.memoize over a SettingsMapLoader instance; as a readonly static it
        /// is created once at type initialization, shared by all callers, and cannot be replaced
        /// afterwards.
        /// </summary>
        internal static readonly FSharpFunc<string, Tuple<string, string>[]> SplitFieldsByKey =
            CommonUtil.memoize<string, Tuple<string, string>[]>(new MELSALIN.Model.Environment.SettingsMapLoader());
        /// <summary>
        /// At runtime a null F# option is None, so this starts with no pending code; assign
        /// FSharpOption&lt;string&gt;.Some(code) to carry one.
        /// </summary>
        internal static FSharpOption<string> PendingSelectedCode = null;
        internal static int MaxRecordCount = 400000;
        /// <summary>
        /// Same pattern as SplitFieldsByKey, but it takes a pair of strings and wraps a
        /// TuplePropValueFunc instance.
        /// </summary>
        internal static readonly FSharpFunc<Tuple<string, string>, string> PairFormatter =
            CommonUtil.memoize<Tuple<string, string>, string>(new MELSALIN.Model.Environment.TuplePropValueFunc());
        /// <summary>
        /// ItemNameMap and PendingPairs start empty and are immutable F# collections. To update
        /// one, build a new collection and assign it back to the field.
        /// </summary>
        internal static FSharpMap<string, string> ItemNameMap = MapModule.Empty<string, string>();
        internal static FSharpList<Tuple<string, string>> PendingPairs = FSharpList<Tuple<string, string>>.Empty;
        /// <summary>
        /// The 54 DashDisplayText fields and NoValueText all start as "-" but are distinct fields.
        /// A code path reading DashDisplayText07, for example, does not pick up a change made to
        /// NoValueText.
        /// </summary>
        internal static string DashDisplayText01 = "-";
        internal static string DashDisplayText02 = "-";
        internal static string DashDisplayText03 = "-";
        internal static string DashDisplayText04 = "-";
        internal static string DashDisplayText05 = "-";
        internal static string DashDisplayText06 = "-";
        internal static string DashDisplayText07 = "-";
        internal static string DashDisplayText08 = "-";
        internal static string DashDisplayText09 = "-";
        internal static string DashDisplayText10 = "-";
        internal static string DashDisplayText11 = "-";
        internal static string DashDisplayText12 = "-";
        internal static string DashDisplayText13 = "-";
        internal static string DashDisplayText14 = "-";
        internal static string DashDisplayText15 = "-";
        internal static string DashDisplayText16 = "-";
        internal static string DashDisplayText17 = "-";
        internal static string DashDisplayText18 = "-";
        internal static string DashDisplayText19 = "-";
        internal static string DashDisplayText20 = "-";
        internal static string DashDisplayText21 = "-";
        internal static string DashDisplayText22 = "-";
        internal static string DashDisplayText23 = "-";
        internal static string DashDisplayText24 = "-";
        internal static string DashDisplayText25 = "-";
        internal static string DashDisplayText26 = "-";
        internal static string DashDisplayText27 = "-";
        internal static string DashDisplayText28 = "-";
        internal static string DashDisplayText29 = "-";
        internal static string DashDisplayText30 = "-";
        internal static string DashDisplayText31 = "-";
        internal static string DashDisplayText32 = "-";
        internal static string DashDisplayText33 = "-";
        internal static string DashDisplayText34 = "-";
        internal static string DashDisplayText35 = "-";
        internal static string DashDisplayText36 = "-";
        internal static string DashDisplayText37 = "-";
        internal static string DashDisplayText38 = "-";
        internal static string DashDisplayText39 = "-";
        internal static string DashDisplayText40 = "-";
        internal static string DashDisplayText41 = "-";
        internal static string DashDisplayText42 = "-";
        internal static string DashDisplayText43 = "-";
        internal static string DashDisplayText44 = "-";
        internal static string DashDisplayText45 = "-";
        internal static string DashDisplayText46 = "-";
        internal static string DashDisplayText47 = "-";
        internal static string DashDisplayText48 = "-";
        internal static string DashDisplayText49 = "-";
        internal static string DashDisplayText50 = "-";
        internal static string DashDisplayText51 = "-";
        internal static string DashDisplayText52 = "-";
        internal static string DashDisplayText53 = "-";
        internal static string DashDisplayText54 = "-";
        /// <summary>
        /// Starts with an empty list, 0 and false. To change its contents, construct a new
        /// CapacityVMParam and assign it here.
        /// </summary>
        internal static CommonUtil.CapacityVMParam CapacityParam = new CommonUtil.CapacityVMParam(
            FSharpList<Tuple<int, FSharpList<CommonUtil.CapacityVMParamDetail>>>.Empty, 0, false);
        internal static bool IsCapacityVisible = false;
        internal static string SearchText = "";
        internal static int SelectedIndex = 0;
        internal static string ExecutePasswordLabel = "執行パスワード";
        internal static string SymbolDetailViewKey = "SymbolDetailView";
        internal static bool IsSymbolDetailEnabled = true;
        internal static bool IsMarketOpenOnly = false;
        /// <summary>
        /// An empty F# sequence rather than null, so enumerating it before assignment yields no
        /// items instead of throwing.
        /// </summary>
        internal static IEnumerable<Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>> MoveToWebViewPairs =
            SeqModule.Empty<Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>>();
        /// <summary>
        /// Independent of VMInfoRegistry.VMInfoByKey: filling this list registers nothing for
        /// VMInfoUtil.keyToVMInfo unless the list is also passed to VMInfoUtil.registVMInfos.
        /// </summary>
        internal static FSharpList<VMInfo> VMInfoList = FSharpList<VMInfo>.Empty;
        internal static bool IsOrderPending = false;
        internal static bool IsRankingVisible = false;
        internal static bool IsHistoryShown = true;
        internal static FSharpList<Tuple<string, string>> LabelPairs = FSharpList<Tuple<string, string>>.Empty;
        internal static bool IsFavoriteEnabled = true;
        internal static bool IsAlertSoundOn = false;
        internal static bool IsTutorialShown = false;
        /// <summary>
        /// Both lists start empty; the first holds three-string tuples and the second five-string
        /// tuples.
        /// </summary>
        internal static CommonUtil.RankingVMParam RankingParam = new CommonUtil.RankingVMParam(
            FSharpList<Tuple<string, string, string>>.Empty,
            FSharpList<Tuple<string, string, string, string, string>>.Empty);
        /// <summary>
        /// SymbolListParam and CoachMarkParam are built with function objects from Environment, an
        /// AlwaysFalseFunc and an IdentityStringFunc respectively.
        /// </summary>
        internal static CommonUtil.SymbolListMgrParam SymbolListParam =
            new CommonUtil.SymbolListMgrParam(new MELSALIN.Model.Environment.AlwaysFalseFunc());
        internal static CommonUtil.CoachMarkVMParam CoachMarkParam =
            new CommonUtil.CoachMarkVMParam(new MELSALIN.Model.Environment.IdentityStringFunc());
        internal static bool IsConfirmPending = false;
        internal static int RetryCount = 0;
        internal static bool IsLoggedOutNotice = false;
        internal static bool IsBalanceHidden = false;
        /// <summary>
        /// Null here is None, as with PendingSelectedCode.
        /// </summary>
        internal static FSharpOption<CommonUtil.IWebViewParam> WebViewParamOption = null;
        internal static bool IsCompactMode = false;
        internal static bool IsChartZoomed = false;
        internal static bool IsSortAscending = false;
        internal static bool IsFilterActive = false;
        /// <summary>
        /// Starts as an AlwaysValidFunc instance. Unlike the two memoized fields it is not
        /// readonly, so the validator can be swapped. IsInputValid below is a separate flag that
        /// starts false.
        /// </summary>
        internal static FSharpFunc<string, Tuple<bool, string>> ValidateInputFunc = new MELSALIN.Model.Environment.AlwaysValidFunc();
        internal static bool IsInputValid = false;
        /// <summary>
        /// An empty immutable F# set. To hide a column, assign the set returned by Add back to this
        /// field.
        /// </summary>
        internal static FSharpSet<string> HiddenColumnNames = SetModule.Empty<string>();
        internal static bool IsColumnEditable = false;
        /// <summary>
        /// Eight empty-string placeholders, kept separate from EmptyNoteText and EmptyHintText.
        /// </summary>
        internal static string EmptyDetailText01 = "";
        internal static string EmptyDetailText02 = "";
        internal static string EmptyDetailText03 = "";
        internal static string EmptyDetailText04 = "";
        internal static string EmptyDetailText05 = "";
        internal static string EmptyDetailText06 = "";
        internal static string EmptyDetailText07 = "";
        internal static string EmptyDetailText08 = "";
        internal static string TodayPeriodLabel = "当日";
        internal static string ThisWeekPeriodLabel = "今週中";
        internal static string OrderRegistrationLabel = "発注・登録";
        /// <summary>
        /// OrderLabel and OrderTypeLabel hold the same text as separate fields, so editing one
        /// leaves the other unchanged.
        /// </summary>
        internal static string OrderLabel = "発注";
        internal static string OrderTypeLabel = "発注";
        internal static string GeneralNoticeLabel = "全体のお知らせ";
        internal static string IndividualNoticeLabel = "個別のお知らせ";
        internal static string TimeSpecifiedLabel = "時刻指定";
        internal static string SymbolRegistrationLabel = "銘柄登録";
        internal static string EmptyNoteText = "";
        /// <summary>
        /// These transformer, combiner, handler and refresh delegates start null; call them with
        /// ?.Invoke or only after assignment, since invoking a null delegate throws
        /// NullReferenceException.
        /// </summary>
        internal static Func<string, string> LabelTransformer = null;
        internal static Func<string, string> ValueTransformer = null;
        internal static Func<string, string, string, string> TextCombiner = null;
        internal static Action<object> ItemActionHandler = null;
        internal static Action RefreshAction = null;
        internal static string NoteTitle = "";
        internal static string NoteBody = "";
        internal static bool IsNoteDirty = false;
        internal static bool IsNoteSaved = false;
        internal static string RepaymentDueLabel = "返済期日";
        internal static string SpotProfitLossLabel = "評価損益（現物）";
        internal static string MarginProfitLossLabel = "評価損益（信用）";
        internal static string TotalProfitLossLabel = "評価損益（合計）";
        internal static string BuyingPowerAscLabel = "購入可能額 昇順";
        internal static string BuyingPowerDescLabel = "購入可能額 降順";
        internal static string ProfitPriceHint = "利益値段を入力";
        internal static string StopLossPriceHint = "損切値段を入力";
        internal static string EmptyHintText = "";
        internal static string NewsListSettingKey = "NewsListSetting";
        /// <summary>
        /// Null until assigned, so indexing it or calling TryGetValue on it before then throws
        /// NullReferenceException.
        /// </summary>
        internal static Dictionary<string, string> LabelLookup = null;
        /// <summary>
        /// A default of 100, independent of MaxRecordCount.
        /// </summary>
        internal static int PageSize = 100;
        internal static bool IsSyncing = false;
        internal static bool IsReloadNeeded = false;
        /// <summary>
        /// Has no initializer, so it starts at the default value 0.
        /// </summary>
        internal static int ScrollOffset;
    }
}
