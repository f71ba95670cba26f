/*
 * Configures and launches the app shell. Start fills an AppStartParam with callbacks for theme
 * setup, page factories, splash and walkthrough checks and the initial tab set, then hands it to
 * the base Start. Theme selection flows from the global setting through SetColorPattern, which
 * runs when the setting observable emits, before each page switch and, on iOS, on resume when the
 * OS theme no longer matches. The display-mode setting (DispMode == 1 versus anything else)
 * decides the tab set, the root page name and the colour pattern, and a later change of that
 * setting rebuilds the root page. DefineStr assigns the shared label, field-list and message
 * strings kept in static members of Environment, ErrorDef and ModelCommonUtil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MELSALIN;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Setting;
using static MELSALIN.Model.CommonServices;
using AppCommon;
using AppCommon.Utils;
using AppCommon.Views;
using ElnoRex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex.FS;
using ElnoRex_FS;
using static MELSALIN.Model.SymbolList;
using MELSALIN.Common;
using Microsoft.FSharp.Core;
using System.Reactive.Disposables;
using Environment = MELSALIN.Model.Environment;
using Services = MELSALIN.Services;

namespace ElnoRex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : AppBase
    {
        public void Start()
        {
            // Turns on the experimental Markup flag set for Xamarin.Forms.
            Device.SetFlags(new[] { "Markup_Experimental" });

            // Subscribes to OS light/dark changes.
            Application.Current.RequestedThemeChanged += Current_RequestedThemeChanged;

            // Maps a setting to a web view theme name: DispMode 1 always gives "white"; otherwise
            // the active colour pattern decides, so "Light" gives "white" and any other pattern,
            // e.g. "Dark", gives "dark".
            webViewUtil.getThemeF = (setting) => setting.DispMode == 1 ? "white" : (ColorPatternUtil.Current == "Light" ? "white" : "dark");
            // Same rule as the web view theme, except that the non-light result is "black" instead
            // of "dark".
            VisualClosingUtil.getThemeF = (setting) => setting.DispMode == 1 ? "white" : (ColorPatternUtil.Current == "Light" ? "white" : "black");

            var p = new AppStartParam();

            p.UseMoreTab = false;
            p.SetVMToViewF = SetVMToView;
            p.InitializeComponentF = InitializeComponent;
            // Registers both colour patterns before any SetColorPattern call, because
            // SetColorPattern only switches between keys, and "Light" and "Dark" are the keys it
            // falls back to.
            p.SetColorF = () => {
                var color = ColorPatternUtil.LoadColorPatternFromXml(typeof(App).GetTypeInfo().Assembly, "ElnoRex.ColorPatterns.xml", "Dark");
                ColorPatternUtil.AddColorPattern("Dark", color);

                var color2 = ColorPatternUtil.LoadColorPatternFromXml(typeof(App).GetTypeInfo().Assembly, "ElnoRex.ColorPatterns.xml", "Light");
                ColorPatternUtil.AddColorPattern("Light", color2);

                var settingMgr = Services.resolve<ISettingMgr>();

                // Reapplies the pattern whenever the global setting observable emits. The work is
                // posted to the main thread because the emission may arrive on another thread.
                settingMgr.GlobalSettingOb
                    .Subscribe(g => Device.BeginInvokeOnMainThread(() => {
                        SetColorPattern(g);
                    }));

                // Also reapplies the pattern from the current setting just before each page
                // switch, so a new page picks up the right colours.
                Services.resolve<ViewMgr>().OnBeforeSwitchPage += () => SetColorPattern(settingMgr.GlobalSetting);

                // These lookups run after the patterns are registered, so the colour resource keys
                // resolve against loaded patterns.
                UIUtil.DarkTitleColor = UIUtil.ToColor("NavBarTitleColor");
                UIUtil.LightTitleColor = UIUtil.ToColor("NavBarTitleColorLight");
            };
            // Returns the page table as name/factory pairs, plus an ordered list of page-name
            // providers that the startup sequence follows.
            p.SetPagesPrmF = () => {
                var vMgr = Services.resolve<ViewMgr>();
                // A factory rather than an instance, so each home page built gets a fresh view
                // model with the full tab list and the keys to disable while a user tab is open.
                Func<ViewModelBase> homeVMF = () => new MELSALIN.Model.HomeViewModel(this.CreateHomeTabInfos(), DisableOnOpenUserTabKeys);

                Func<Page> homePage, kantanTabPage, homePageAfterWt, walkThroug;

                // Only Android and iOS get page factories. Any other platform throws, so startup
                // fails there instead of running with unassigned factories.
                if (Device.OS == TargetPlatform.Android)
                {
                    // Lets the shared root page build this app's own navigation view on Android.
                    AppCommon.Views.CustomRootPageImpl.CreateCustomNavigationViewF = (lazyViews, showHamburgerIfNeedBe, asPopup, showNavBar) => new Views.CustomNavigationView(lazyViews, showHamburgerIfNeedBe, asPopup, showNavBar);
                    // Its callback switches to the "homePage" entry, the non-tabbed home.
                    homePage = () => new CustomRootPage(false, true, () => Services.resolve<ViewMgr>().SwitchPage("homePage", true, null));
                    kantanTabPage = () => new CustomRootPage(false, false, null);
                    homePageAfterWt = () => new CustomSingleRootPage(vMgr.VMToViewWithBind(homeVMF()), true, true);
                    walkThroug = () => new CustomSingleRootPage(vMgr.VMToViewWithBind(new MELSALIN.Model.WalkThroug.WalkThrougVM(VMParamUtil.walkThrougKeyToNavF)), false, false);
                }
                else if (Device.OS == TargetPlatform.iOS)
                {
                    homePage = () => new Views.TabbedRootPage(false, true);
                    kantanTabPage = () => new Views.TabbedRootPage(false, false);
                    homePageAfterWt = () => {
                        var view = new WrapPage(vMgr.VMToViewWithBind(homeVMF()), showHamburgerIfNeedBe: false, asPopup: false, asTopmost: false, showNavBar: true);
                        var page = new SingleRootPage(view, true, true);
                        // The back-reference is set only after the page exists, because the page
                        // is built from the view.
                        view.OwnerNavigationPage = page;
                        return page;
                    };
                    walkThroug = () => new SingleRootPage(new WrapPage(vMgr.VMToViewWithBind(new MELSALIN.Model.WalkThroug.WalkThrougVM(VMParamUtil.walkThrougKeyToNavF)), showHamburgerIfNeedBe: false, asPopup: false, asTopmost: false, showNavBar: false), false, false);
                }
                else
                    throw new Exception($"unknown platform={Device.OS}");

                // The names don't match the variable names: "tabPage" maps to homePage, and
                // "homePage" maps to homePageAfterWt.
                var pages = new List<Tuple<string, Func<Page>>> { Tuple.Create("tabPage", homePage), Tuple.Create("homePage", homePageAfterWt), Tuple.Create("kantanTabPage", kantanTabPage) };
                var pageNames = new List<Func<string>>();

                // The walkthrough page and its name are added only while the walkthrough is
                // unfinished. Because its name goes in first, it is shown before the mode page.
                if (!MELSALIN.Model.WalkThroug.isWalkthroughFin())
                {
                    pageNames.Add(() => "walkThrougPage");
                    pages.Add(Tuple.Create("walkThrougPage", walkThroug));
                }

                var settingMgr = Services.resolve<ISettingMgr>();
                // The name is a function, so DispMode is read when the sequence reaches this step,
                // not when the table is built. DispMode 1 gives "kantanTabPage"; any other value
                // gives "homePage".
                pageNames.Add(() => settingMgr.GlobalSetting.DispMode == 1 ? "kantanTabPage" : "homePage");
                return Tuple.Create(pages.ToArray(), pageNames.ToArray());
            };
            p.AndroidSndSplashViewF = () => new SndSplashView();
            p.IsSndSplashViewF = view => view is SndSplashView;
            p.IsWalkThroughShow = true;
            p.IsWalkThroughViewF = view => view is WalkThroughContainerView;
            // Supplies the tab set that matches the current display mode.
            p.InitialViewF = () => CreateInitialView();
            p.IgnoreStartKey = true;
            p.InitExTabsF = () => new List<TabInfoEx>();
            // Runs once startup is complete and wires the reaction to a display-mode change.
            p.OnAfterStart = () =>
            {
                var settingMgr = Services.resolve<ISettingMgr>();
                settingMgr.GlobalSettingChanged += (_, s) =>
                {
                    var keys = s.Item1;
                    var gs = s.Item2;

                    // Ignores setting changes that don't include the display-mode key.
                    if (!keys.Contains(skDispMode)) return;

                    // Changes that arrive before startup has finished are dropped, so the root
                    // page isn't switched during launch.
                    if (!MELSALIN.Model.Environment._startupFinished) return;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var vMgr = Services.resolve<ViewMgr>();
                        // Rebuilds the root for the new mode with that mode's tab set. For
                        // example, moving to DispMode 1 switches to "kantanTabPage" with the five
                        // Home/Search/Status/Favourites/Other tabs.
                        vMgr.SwitchPage(gs.DispMode == 1 ? "kantanTabPage" : "homePage", true, CreateInitialView());

                        // Waits for the resolved task to finish, then reinitialises the symbol
                        // lists for the logged-in user after the mode switch.
                        var slmgr = Services.resolve<Task<ISymbolListMgr>>().Result;
                        slmgr.Initialize(Services.resolve<ILoginMgr>().CurrentUser);
                    });
                };
            };
            // Hands the filled parameter object to the base class start routine.
            Start(p);
        }

        /// <summary>
        /// Compares the OS theme with the active colour pattern. An unspecified OS theme counts as
        /// a match, so no reset follows.
        /// </summary>
        bool IsSameTheme()
        {
            switch (Xamarin.Forms.Application.Current.RequestedTheme)
            {
                case OSAppTheme.Light:
                    return ColorPatternUtil.Current == "Light";
                case OSAppTheme.Dark:
                    return ColorPatternUtil.Current == "Dark";
                default:
                    return true;
            }
        }

        /// <summary>
        /// Picks a pattern key in priority order. DispMode 1 forces "Light". Otherwise, when
        /// AutoTheme is on, the OS theme decides, and an unspecified OS theme falls back to the
        /// saved key. When AutoTheme is off, the saved key is used. An empty saved key becomes
        /// "Dark". Example: DispMode 0, AutoTheme true and OS Dark gives "Dark"; DispMode 0,
        /// AutoTheme false and an empty key also gives "Dark".
        /// </summary>
        void SetColorPattern(GlobalSetting g)
        {

            string key = "";

            if (g.DispMode == 1)
                key = "Light";
            else
            {
                if (g.AutoTheme)
                {
                    switch (Xamarin.Forms.Application.Current.RequestedTheme)
                    {
                        case OSAppTheme.Light:
                            key = "Light";
                            break;
                        case OSAppTheme.Dark:
                            key = "Dark";
                            break;
                        default:
                            key = String.IsNullOrEmpty(g.ColorPatternKey) ? "Dark" : g.ColorPatternKey;
                            break;
                    }
                }
                else
                    key = String.IsNullOrEmpty(g.ColorPatternKey) ? "Dark" : g.ColorPatternKey;
            }
            ColorPatternUtil.Change(key);
        }

        /// <summary>
        /// Each access builds a new array. The list is passed to the home view model when it is
        /// created.
        /// </summary>
        public static string[] DisableOnOpenUserTabKeys => new[] {
            "NyukinTORVATRA", //入金
            "ShukkinIraiTORVATRA", //出金依頼
            "FurikaeNyushukkinTORVATRA", //資金移動入出金依頼
            "NyuuSyukkinSyoukaiTORVATRA", //入出金状況照会
            "SimulatorTORVATRA", //信用シミュレーション
            "SinaUkeSinaWatasiTORVATRA", //受渡入力
            "TransactionTORVATRA", //履歴
            "ChangePointTORVATRA", //振替
            "AccountCommission", //口座振替
            "AccountInfoTORVATRA", //お客様情報詳細
            "IpoOfferTORVATRA", //IPO
            "IpoHistoryTORVATRA" }; //IPOｹﾝﾒｲ額状況

        /// <summary>
        /// Returns five tabs in each branch. DispMode 1 gives the simple-mode set, with
        /// Android-specific icon files (the "K" suffix). Any other mode gives the standard
        /// Favourites/Search/Market/Account/Order set on every platform.
        /// </summary>
        TabInfo[] CreateInitialView()
        {
            if (Services.resolve<ISettingMgr>().GlobalSetting.DispMode == 1)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    return new[] {
                    new TabInfo {TabKey = "HomeKantanView", VMKey = "HomeKantanView", Name = "ホーム", IconPath = "homeK.png"},
                    new TabInfo {TabKey = "KantanSearchView", VMKey = "KantanSearchView", Name = "探す", IconPath = "symbolsearchK.png"},
                    new TabInfo {TabKey = "SimpleOrderHistoryTabView", VMKey = "SimpleOrderHistoryTabView", Name = "取引状況", IconPath = "assetK.png"},
                    new TabInfo {TabKey = "SimpleSymbolListView", VMKey = "SimpleSymbolListView", Name = "お気に入り", IconPath = "symbollistK.png"},
                    new TabInfo {TabKey = "SimpleMorePageView", VMKey = "SimpleMorePageView", Name = "その他", IconPath = "otherK.png"},
                    };
                }
                else{
                    return new[] {
                    new TabInfo {TabKey = "HomeKantanView", VMKey = "HomeKantanView", Name = "ホーム", IconPath = "home.png"},
                    new TabInfo {TabKey = "KantanSearchView", VMKey = "KantanSearchView", Name = "探す", IconPath = "symbolsearch.png" },
                    new TabInfo {TabKey = "SimpleOrderHistoryTabView", VMKey = "SimpleOrderHistoryTabView", Name = "取引状況", IconPath = "asset.png"},
                    new TabInfo {TabKey = "SimpleSymbolListView", VMKey = "SimpleSymbolListView", Name = "お気に入り", IconPath = "symbollist.png"},
                    new TabInfo {TabKey = "SimpleMorePageView", VMKey = "SimpleMorePageView", Name = "その他", IconPath = "other.png"},
                    };
                }
            }
            else{
                return new[] {
                new TabInfo {TabKey = "SymbolListView", VMKey = "SymbolListView", Name = "お気に入り", IconPath = "symbollist.png"},
                new TabInfo {TabKey = "SymbolSearchTab", VMKey = "SymbolSearchTab", Name = "銘柄検索", IconPath = "symbolsearch.png" },
                new TabInfo {TabKey = "TradeInfoViewTab", VMKey = "TradeInfoViewTab", Name = "マーケット", IconPath = "tradeinfo.png"},
                new TabInfo {TabKey = "AccountViewTab", VMKey = "AccountViewTab", Name = "口座", IconPath = "asset.png"},
                new TabInfo {TabKey = "OrderSymbolSelect", VMKey = "OrderSymbolSelect", Name = "注文", IconPath = "order.png" }
                };
            }
        }

        IEnumerable<HomeTabInfo> CreateHomeTabInfos()
        {
            // Starts from the five mode tabs and appends three more, giving eight entries before
            // the action item.
            var initTabs = CreateInitialView().ToList();
            initTabs.Add(new TabInfo { TabKey = "NyukinTORVATRA", VMKey = "NyukinTORVATRA", Name = "クイック入金", IconPath = "deposits.png" }); //入金
            initTabs.Add(new TabInfo { TabKey = "InfoListView", VMKey = "InfoListView", Name = "お知らせ", IconPath = "information.png" }); //証券会社のお知らせ
            initTabs.Add(new TabInfo { TabKey = "LineToiawaseTORVATRA", VMKey = "LineToiawaseTORVATRA", Name = "LINEお問い合わせ", IconPath = "line.png" ,OpenBrowserUrl= "https://line.me/R/ti/p/%40support.example" });

            var ret = initTabs.Select((tab, index) =>
            {
                // The comparison is inclusive, so indices 0 through NonMoreTabNum become global
                // tabs, which is NonMoreTabNum + 1 entries. Later entries become browser links if
                // they have a URL and popups otherwise.
                if (index <= AppCommon.Constants.NonMoreTabNum)
                {
                    return HomeTabInfo.NewGlobal(tab.TabKey,tab.VMKey, tab.IconPath, tab.Name);
                }
                else if (!string.IsNullOrEmpty(tab.OpenBrowserUrl))
                {
                    return HomeTabInfo.NewOpenBrowser(tab.TabKey, tab.OpenBrowserUrl, tab.IconPath, tab.Name);
                }
                else
                {
                    return HomeTabInfo.NewPopup(tab.TabKey,tab.VMKey, tab.IconPath, tab.Name);
                }
            }).ToList();
            // Appended after the indexed tabs, so it always comes last whatever NonMoreTabNum is.
            // It has an empty icon and uses toKantanModeS as its label.
            ret.Add(HomeTabInfo.NewAction("ChangeToKantan", sender =>
            {
                var mnger = Services.resolve<ILoginMgr>();
                // Builds the setting parameters in curried form, first from the current user and
                // then from the tapping sender, and passes them to the mode change.
                var prm = MELSALIN.Model.SettingUtil.settingPrmF().Invoke(mnger.CurrentUser).Invoke(sender);
                FS.SettingUtil.changeModeToKantan(prm);
            }, "", FS.SettingUtil.toKantanModeS));
            return ret;
        }

        public async Task SndInitialize()
        {
        }

        /// <summary>
        /// Writes view titles, combo-box labels, API field lists and messages into shared static
        /// members. Whatever reads them later sees the last values assigned.
        /// </summary>
        static void DefineStr()
        {
            //メッセージ定義
            Environment.VN_Account = "口座";
            Environment.VN_Board = "板";
            Environment.VN_Capacity = "預り資産照会";
            Environment.VN_Chart = "チャート";
            Environment.VN_Forex = "為替";
            Environment.VN_Future = "先物取引";
            Environment.VN_Index = "主要指数";
            Environment.VN_Login = "ログイン";
            Environment.VN_News = "ニュース";
            Environment.VN_NewsDetail = "ニュース詳細";
            Environment.VN_Option = "OP取引";
            Environment.VN_OrderDetail = "注文約定照会詳細";
            Environment.VN_OrderList = "注文約定照会";
            Environment.VN_OrdTypeSeleSymbolList = "注文";
            Environment.VN_PositionDetail = "建玉照会";
            Environment.VN_PositionDetailMargin = "建玉照会詳細";
            Environment.VN_PositionList = "残高照会";
            Environment.VN_Ranking = "ランキング";
            Environment.VN_Setting = "設定";
            Environment.VN_SpecialBenefit = "株主優待検索";
            Environment.VN_SpecialBenefitDetail = "株主優待";
            Environment.VN_SymbolDetail = "銘柄詳細";
            Environment.VN_SymbolList = "お気に入り";
            Environment.VN_SymbolListEdit = "お気に入り編集";
            Environment.VN_SymbolListItemAdd = "銘柄追加";
            Environment.VN_SymbolListRegister = "銘柄追加";
            Environment.VN_SymbolListSheetSelector = "シート選択";
            Environment.VN_SymbolSearch = "キーワード検索";
            Environment.VN_Order2Way = "スピード注文";
            Environment.VN_Order2WayGenbutsu = "スピード注文";
            Environment.VN_Order2WayShinyou = "スピード注文";
            // Set through its fully qualified name, with the same text as the three speed-order
            // view names above it.
            MELSALIN.Model.Environment.str2way = "スピード注文";
            Environment.VN_SymbolSearchTheme = "テーマ検索";
            Environment.VN_SymbolSearchThemeResult = "テーマ詳細";
            Environment.VN_SymbolRefineSearch = "絞り込み検索";
            Environment.VN_SymbolRefineSearcResult = "絞り込み検索結果";
            Environment.VN_SLTOU = "単元未満株 買取請求";
            Environment.VN_SLTOUConfirm = "買取請求確認";
            Environment.VN_AccountPL = "特定口座損益状況";
            Environment.VN_AccountPLDetail = "特定口座損益明細";
            Environment.VN_Information = "お知らせ";
            Environment.VN_TradeHistory = "取引履歴";
            Environment.VM_Shikiho = "四季報";
            Environment.VM_MarketSetting = "市場選択";
            Environment.VM_ChangedSymbolJp = "銘柄異動(日本株)";
            Environment.VM_ChangedSymbolUs = "銘柄異動(米国株)";
            ModelCommonUtil.sSairyo = "対当値段";

            Environment.notReadDocUrl = "https://docs.example/login.con?code=398";

            //コンボボックス定義
            Environment.CBN_Kabushiki = "株式";
            Environment.CBN_Sisuu = "指数";
            Environment.CBN_Genbutu = "現物";
            Environment.CBN_Shinyou = "信用";
            Environment.CBN_Sakimono = "先物";
            Environment.CBN_Option = "OP";
            Environment.CBN_TFX = "FX";
            Environment.CBN_CFD = "CFD";
            Environment.OrderBN_Toujitu = "当日限り";
            Environment.OrderBN_Konsyuutyuu = "週末";
            Environment.InfoBN_All = "全体のお知らせ";
            Environment.InfoBN_Individual = "お客様へのお知らせ";
            Environment.OrdTypeBN_SymbolRegist = "お気に入り登録";
            
            //API構築定義
            Environment.kwSearchSelect = "Symbol,SymbolCode,Keyword,SearchResultKeyword,SecurityType,Exchange,MainExchange,Price,PriceTime,CalculatedPrice,ChangedRatio,ChangedPrice,HaitouRimawari,ExchangeName,ExchangeDivisions,SymbolName,SymbolNameS,Division,DivisionName,JsecCode,JSecCodeName,ControlUnit,NumberOfDecimals,NumberOfDecimalsForOrder,HasYuutai,MinimumTradeValue,IsDelay";
            Environment.equitySLSelect = "Symbol,SymbolCode,SecurityType,Exchange,MainExchange,ExchangeName,ExchangeDivisions,SymbolName,SymbolNameS,Division,DivisionName,JsecCode,JSecCodeName,ControlUnit,NumberOfDecimals,NumberOfDecimalsForOrder,Enable2Way,IsDelay";


            Environment.N_OrdReg = "注文・登録";
            Environment.N_OrdPanelOrd = "注文";

            //エラー定義
            ErrorDef.errInputPass = "暗証番号を入力してください。";
            ErrorDef.errInputLoginAccOrPass = "口座番号または暗証番号が異なります。";
            ErrorDef.errRetryOrOther = "エラーが発生しました。再試行しても解消されない場合はアプリを終了して再度お試しください。";

            //ワーニング
            Environment.AutoLoginWornMsg = "この項目をONにするにはメールアドレス/ユーザIDおよび、ログインパスワードを保存してください。";
            // Computed by a call when DefineStr runs, not a literal, so it holds whatever
            // getShinaShinaParam returns at that moment.
            Environment.webShinaShinaParam = webViewUtil.getShinaShinaParam();
            Environment.ExpireDayStr = "決済期限";
            Environment.StockTotalPol = "現物評価損益";
            Environment.MarginTotalPol = "建玉評価損益";
            Environment.GrandTotalPol = "評価損益合計";
            Environment.TradableValueASC = "最低投資額 昇順";
            Environment.TradableValueDESC = "最低投資額 降順";
            Environment.RikakuLimitText = "指値を入力";
            Environment.SonkiriLimitText = "条件値段を入力";

            Environment.reviewMsg = "『DMM株』のご利用ありがとうございます。\nよろしければアプリ評価をよろしくお願いします。";

		}

        protected override void OnResume()
        {
            // The base resume logic runs first. The theme check is limited to iOS, and the
            // lifecycle event is raised on every platform.
            base.OnResume();
            if (Device.RuntimePlatform == Device.iOS)
            {
                ResetColorTheme();
            }
            LifecycleChanged?.Invoke(this, new LifecycleEventArg { EventType = "OnResume" });
        }

        /// <summary>
        /// Reapplies the pattern only when AutoTheme is on and the OS theme no longer matches the
        /// active pattern. For example, with the OS switched to Dark while "Light" is active,
        /// SetColorPattern moves to "Dark".
        /// </summary>
        void ResetColorTheme()
        {
            var setting = Services.resolve<ISettingMgr>().GlobalSetting;
            if (!IsSameTheme() && setting.AutoTheme)
            {
                // Posted to the main thread because changing the pattern affects the UI.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var key = ColorPatternUtil.Current;
                    SetColorPattern(setting);
                });
            }
        }
    }
}
