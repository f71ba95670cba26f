/*
 * Builds the app's start-up configuration, which ToPreInitParam returns as one PreInitParam
 * object. That object holds server addresses that an environment variable can override, a user
 * agent string, start screens, chart series names, margin terms and a news filter query. It also
 * holds delegates that point at the static helpers below. Those helpers map view models to
 * concrete order-panel views and prefix request names by security type, and each throws on a view
 * model or commodity it does not know. A theme-change handler re-applies the color theme.
 */
using Xamarin.Forms;
using System;
using AppCommon;
using AppCommon.Views;
using MELSALIN.Model;
using ElnoRex.Views;
using AppCommon.Utils;
using System.Reactive.Subjects;
using MELSALIN.Common;
using ElnoRex.FS;
using ElnoRex_FS;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using System.Collections.Generic;
using static MELSALIN.Model.OPanelUtil;
using ElnoRex.Views.OrderPanels;
using AppCommon.Controls;
using ElnoRex.Controls;
using static MELSALIN.Model.ChartUtil;
using System.Reflection;
using static MELSALIN.Model.ModelCommonUtil;
using System.IO;
using Environment = MELSALIN.Model.Environment;
using MrgnTT = MELSALIN.Model.BaseDef.MarginTerm;
using SJ = MELSALIN.Model.OrderKind;

namespace ElnoRex
{
    public partial class App : AppBase
    {
        /// <summary>
        /// The os argument starts the user agent: with os "iOS" it becomes "iOS/" + appVersion + "
        /// (" + osVer + ";" + deviceName + ")". Most entries are lambdas or method groups that the
        /// caller runs later, but OrderPanelPrm() is called once, right here, while the object is
        /// built.
        /// </summary>
        public static PreInitParam ToPreInitParam(string os)
        {
            // A setting (environment variable) may point the app at another server, e.g. the
            // launcher's loopback stand-in; without it the written addresses stand.
            string baseURI = System.Environment.GetEnvironmentVariable("ELNOREX_BASE_URI") ??
                "https://trade.example/Api/";
            // As with baseURI, `??` replaces only a null result, that is, an unset variable; any
            // value the variable holds is used as given.
            string sharedASPUri = System.Environment.GetEnvironmentVariable("ELNOREX_SHARED_ASP_URI") ??
                "https://market-api.example/Api/";
            // These locals are assigned to BaseURI and SharedASPUri at the end of the initializer;
            // strings are immutable, so they simply alias the values above.
            string baseURI2 = baseURI;
            string sharedASPUri2 = sharedASPUri;
            // In StartScreensF each pair links a screen key to one view name or a comma-joined
            // chain of names, e.g. VN_Forex to "TradeInfoViewTab,ForexView"; StartViewKey names
            // the view of the first pair.
            return new PreInitParam
            {
                OrderPanelPrm = OrderPanelPrm(),
                IsLoginViewF = view => view is LoginPageView,
                APIVersion = "1.0",
                UserAgent = os + "/" + Environment.appVersion + " ("
                    + Environment.osVer + ";" + Environment.deviceName + ")",
                CmdyMode = MELSALIN.Model.Environment.CmdyMode.Stock,
                DefineStrF = DefineStr,
                StartScreensF = () => new Tuple<string, string>[]
                {
                    Tuple.Create (Environment.VN_SymbolList, "SymbolListView"),
                    Tuple.Create (Environment.VN_SymbolSearch, "SymbolSearchTab"),
                    Tuple.Create (Environment.VN_Index, "IndexView"),
                    Tuple.Create (Environment.VN_Forex, "TradeInfoViewTab,ForexView"),
                    Tuple.Create (Environment.VN_Ranking, "SymbolSearchView,RankingView"),
                    Tuple.Create (Environment.VN_News, "TradeInfoViewTab,NewsView"),
                    Tuple.Create (Environment.VN_Future, "FutureListView"),
                    Tuple.Create (Environment.VN_Option, "OPView"),
                    Tuple.Create (Environment.VN_PositionList, "AccountViewTab,PositionListView"),
                    Tuple.Create (Environment.VN_OrderList, "AccountViewTab,OrderListView"),
                },
                CapacityParam = VMParamUtil.capacityVMParam,
                Enable2WayOrd = true,
                O2WayCashMrgnMode = O2WayCashMrgnMode.O2CMManual,
                EnableBoardOrd = true,
                SetUnitNumForOrd = true,
                SetCurPriceForOrd = true,
                StartViewKey = "SymbolListView",
                IsMultiSecT = false,
                SettingMenuF = ElnoRex.FS.SettingUtil.settingMenuF,
                ShowNotReadDocMode = ShowNotReadDocMode.NewSNRDWebView(url => webViewUtil.getNotReadDocVM()),
                SetTradePassVMF = tSrc => webViewUtil.setTradePassVM(tSrc),
                FutureListSortMode = FutureListSortMode.NotSplitByCM,
                ExecPassStr = "取引暗証番号",
                SymbolDetailInitView = "SymbolDetailView",
                UseNISA = true,
                UseEnterpriseInfo = true,
                BaseURI = baseURI2,
                ForceLogin = false,
                OpenUserEnable = true,
                AdditionalVMInfos = VMInfos.customVMInfos,
                CapacityToWebViewDic = webViewUtil.CapaToWebDic,
                UseOriginalChartColor = true,
                IsJipComplience = false,
                UseNoneSetting = false,
                SymbolContainerViewParamF = () => new Tuple<string, string>[]
                {
                },
                ForexOnTapToChart = true,
                UseAcPrdType = false,
                UseSymbolAddKeyword = true,
                RankingVMParam = VMParamUtil.rankingVMParam,
                SecTtoRankingVMParamF = VMParamUtil.secTtoRankingVMParamF,
                SymbolListMgrParam = VMParamUtil.symbolListMgrParam,
                CoachMarkVMParam = VMParamUtil.coachMarkVMParam,
                UseBoardViewToOrdTypeSele = true,
                DisableOnOpenUserScreens = new string[]
                {
                    "BoardView",
                    "Ranking",
                },
                RepSJVMToViewF = DefaultRepSJVMToView,
                ForceNotifyVMF = tSrc => VMParamUtil.forceNotifyVM(tSrc),
                UseChartColorPattern = true,
                ToChartColorPatternF = pName => ColorPatternUtil.LoadChartColorPattern
                (
                    typeof(App).GetTypeInfo().Assembly,
                    "ElnoRex.ChartColorPatterns.xml",
                    pName
                ),
                TitleRDefFmtReplaceInfo = new[]
                {
                    Tuple.Create
                    (
                        "Average3",
                        new[]
                        {
                            Tuple.Create ("Short", "移動平均MA1(#N0)"),
                            Tuple.Create ("Middle", "移動平均MA2(#N0)"),
                            Tuple.Create ("Long", "移動平均MA3(#N0)"),
                        }
                    ),
                },
                SerPlotNameReplaceMap = new []
                {
                    Tuple.Create
                    (
                        "Average3",
                        new []
                        {
                            Tuple.Create (new [] {"Short"}, "移動平均MA1"),
                            Tuple.Create (new [] {"Middle"}, "移動平均MA2"),
                            Tuple.Create (new [] {"Long"}, "移動平均MA3"),
                        }
                    ),
                    Tuple.Create
                    (
                        "Volume",
                        new []
                        {
                            Tuple.Create (new [] {"Volume"}, "出来高"),
                            Tuple.Create (new [] {"Short"}, "出来高MA1"),
                            Tuple.Create (new [] {"Middle"}, "出来高MA2"),
                            Tuple.Create (new [] {"Long"}, "出来高MA3"),
                        }
                    ),
                },
                QuadChartViewF = () =>
                {
                    // A new QuadChartView is made on each call of QuadChartViewF, so callers get a
                    // fresh chart and host every time.
                    var f = new QuadChartView();
                    // The `as` cast yields null, not an exception, when ChartView is not a
                    // ChartView2; the second item is the whole view that hosts that chart.
                    return Tuple.Create (f.ChartView as ChartView2, f as View);
                },
                EnableUniChCtrls = true,
                TurnOnReadVHandlerAtTheStart = false,
                TitleSMargin = 5,
                UserSettingAdjustFOpt = ElnoRex.FS.SettingUtil.userSettingAdjustFOpt,
                ColorPatternPrm = Tuple.Create
                (
                    new []
                    {
                        Tuple.Create ("ダーク","Dark"),
                        Tuple.Create ("ホワイト","Light"),
                    },
                    "Dark"
                ),
                NewsTake = 50,
                PosNeedExp = false,
                UseVisualClosing = true,
                UseStockPriceAnalysis = true,
                DisableFilterByTransition = true,
                IsPolCalc = true,
                UseSetTradePW = true,
                SavePwValidateF = VMParamUtil.savePwValidateF,
                IOSChartNumFont = "Helvetica",
                AsTORVATRAOrderPanel = true,
                IsRefineSave = true,
                CustomTabButtonContentF = () => new ElnoRex.Controls.CustomTabButtonContent(),
                VContTempViewF = () => new ElnoRex.Controls.VContTempView(),
                UseMultiGenMrgnTT = true,
                // 制度 is SeidoShinyou; 無期限 and 1日 are the general margin terms 11 and 12 (the
                // symbol header marks them 無期 and 1日).
                MrgnTTTsInfo = new[]
                {
                    Tuple.Create (MrgnTT.SeidoShinyou, "制度", "制度", 0),
                    Tuple.Create (MrgnTT.IppanShinyou11, "無期限", "一般信用（無期限）", 1),
                    Tuple.Create (MrgnTT.IppanShinyou12, "1日", "一般信用（1日）", 2),
                },
                ForeignInfos = new[]
                {
                    Tuple.Create (SecT.Kabushiki, "日本株"),
                    Tuple.Create (SecT.US_Kabushiki, "米国株"),
                },
                UseRequestReview = true,
                NewsRefineKeyName = new Dictionary<string, string>
                {
                    { "MSaaf", "みんかぶ　国内ニュース" },
                    { "MSter", "株式新聞 ニュース" },
                },
                GetNewsRefineQuery = prm =>
                {
                    // Only the two keys that also appear in NewsRefineKeyName are read; a key that
                    // is absent counts as not selected.
                    var items = prm.Items;
                    var isMSaaf = items.ContainsKey ("MSaaf") ? items["MSaaf"] : false;
                    var isMSter = items.ContainsKey ("MSter") ? items["MSter"] : false;
                    // With neither source selected the result is an empty string, so no filter
                    // clause is added to the news request.
                    if (!isMSaaf && !isMSter)
                        return "";
                    var prmStr = "&_where=";
                    var aafQuery = isMSaaf ?
                        "(Source='MSaaf')" : "";
                    // The MSter option filters on the Source value 'MS', not on its own key.
                    var terQuery = isMSter ?
                        "(Source='MS')" : "";
                    // The two clauses are joined with " or " in a fixed order; because seleCond
                    // starts empty, the first selected clause stands alone.
                    var seleCond = string.Empty;
                    seleCond = string.IsNullOrEmpty (aafQuery) ?
                        seleCond :
                        string.IsNullOrEmpty (seleCond) ?
                            aafQuery
                            :
                            seleCond + " or " + aafQuery;
                    // Example: both selected gives "(Source='MSaaf') or (Source='MS')"; only MSter
                    // selected gives "(Source='MS')".
                    seleCond = string.IsNullOrEmpty (terQuery) ?
                        seleCond :
                        string.IsNullOrEmpty (seleCond) ?
                            terQuery
                            :
                            seleCond + " or " + terQuery;
                    // The result is appended to the request as "&_where=" followed by the
                    // condition, e.g. "&_where=(Source='MS')".
                    return string.IsNullOrEmpty (seleCond) ?
                        ""
                        : prmStr + seleCond;
                },
                NewsSaveDataControler = new ElnoRex.FS.NewsRefineSaveControler(),
                ModReqBySecT = ModReqBySecT,
                SharedASPUri = sharedASPUri2,
            };
        }
        
        /// <summary>
        /// The signature matches Xamarin.Forms' RequestedThemeChanged event; the handler ignores
        /// the event arguments and re-applies the app's colors whatever theme was requested.
        /// </summary>
        void Current_RequestedThemeChanged (object sender, AppThemeChangedEventArgs e)
        {
            ResetColorTheme();
        }
        
        public event LifecycleEventHandler LifecycleChanged;
        /// <summary>
        /// The `is` tests run top to bottom and the first match wins, so if one listed view model
        /// type derives from another, the earlier test takes it. Each call builds a new view. A
        /// null or unlisted view model fails every test and reaches the exception.
        /// </summary>
        static View DefaultRepSJVMToView (object vm)
        {
            if (vm is ExecutionPriceRepVM) return new ElnoRex.Views.OrderPanels.X0001View();
            if (vm is GenPriceRepHostVM) return new ElnoRex.Views.OrderPanels.E0002View();
            if (vm is ElementSignConditionVM) return new ElnoRex.Views.OrderPanels.E0004View();
            if (vm is OrderTypeVM) return new ElnoRex.Views.OrderPanels.E0102View();
            if (vm is TriggerOrderCondVM) return new ElnoRex.Views.OrderPanels.E0106View();
            if (vm is ExecutionPriceRepAltVM) return new ElnoRex.Views.OrderPanels.X0005View();
            if (vm is PriceConditionVM) return new ElnoRex.Views.OrderPanels.E0007View();
            if (vm is PriceConditionAltVM) return new ElnoRex.Views.OrderPanels.E0009View();
            if (vm is TriggerCondVM) return new ElnoRex.Views.OrderPanels.E0011View();
            if (vm is PriceTriggerConditionVM) return new ElnoRex.Views.OrderPanels.D0004View();
            if (vm is PriceTriggerEntryVM) return new ElnoRex.Views.OrderPanels.D0007View();
            if (vm is PriceRepContainerVM) return new ElnoRex.Views.OrderPanels.T0001View();
            if (vm is TriggerConditionRepVM) return new ElnoRex.Views.OrderPanels.T0004View();
            if (vm is PriceRepHostVM) return new ElnoRex.Views.OrderPanels.T0005View();
            throw new Exception (string.Format ("unknown vm={0}", vm));
        }
        static string AsDerivReq (string req)
        {
            // Example: "Board" becomes "Derivative:Board".
            return "Derivative:" + req;
        }
        static string AsEquityReq (string req)
        {
            // Example: "Board" becomes "Equity:Board".
            return "Equity:" + req;
        }
        /// <summary>
        /// Prefixes a request name by security type. Example: SecT.Kabushiki with "Quote" gives
        /// "Equity:Quote"; a derivative type gives "Derivative:Quote"; any other type passes
        /// through unchanged.
        /// </summary>
        static string ModReqBySecT (SecT secT, string req)
        {
            // The four listed types are matched before the derivative check, so they always get
            // the equity prefix, whatever isDerivSecT would say for them.
            switch (secT)
            {
                case SecT.GPO:
                case SecT.Kabushiki:
                case SecT.US_Kabushiki:
                case SecT.DMMCFD:
                    return AsEquityReq (req);
            }
            // All other types get the derivative prefix when BaseDefUtil.isDerivSecT is true and
            // otherwise pass through unchanged.
            return BaseDefUtil.isDerivSecT (secT) ? AsDerivReq (req) : req;
        }
        static OrderPanelPrm OrderPanelPrm()
        {
            // ComToOPanelVMPrmF gives every supported commodity the same single group of three
            // order kinds, in display order: normal, stop (逆指値) and OCO. SJVMToViewF then turns
            // the view model of the chosen kind into its view.
            return new OrderPanelPrm
            {
                ComToOPanelVMPrmF = com =>
                {
                    // Only stock (cash and margin) and index CFD have an order panel; any other
                    // commodity throws, so enabling a new commodity in this app needs a branch here.
                    if (com == Commodity.Genbutsu || com == Commodity.Sinyou || com == Commodity.CFD)
                        return new OrderPanelVMPrm
                        (
                            new []
                            {
                                new []
                                {
                                    Tuple.Create ("通常", SJ.GenTuujou),
                                    Tuple.Create ("逆指値", SJ.GenGyakusasi),
                                    Tuple.Create ("OCO", SJ.GenWSasi),
                                },
                            },
                            EDayPattern.EDPNormal,
                            true
                        );
                    // Reached only for commodities other than stock and index CFD.
                    throw new Exception (string.Format ("ComToPanelVMPrmF:unexpected com={0}", com));
                },
                SJVMToViewF = sjvm =>
                {
                    // The tests run in order, each returning a new view; the three view model
                    // types match the three order kinds listed above.
                    if (sjvm is GenTuujouVM) return new ElnoRex.Views.OrderPanels.GenTuujouView();
                    if (sjvm is GenGyakusasiVM) return new ElnoRex.Views.OrderPanels.GyakusasiView();
                    if (sjvm is GenWSasiVM) return new ElnoRex.Views.OrderPanels.OCOView();
                    // The `?.` keeps a null sjvm from raising a NullReferenceException; the
                    // message then just ends in "sjvm=".
                    throw new Exception ("SJVMToViewF:unexpected sjvm=" + sjvm?.GetType().Name);
                },
            };
        }
    }
}
