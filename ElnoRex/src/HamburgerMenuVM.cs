/*
 * Builds the hamburger menu's item list and keeps it current; the page binds to it through
 * ItemVMs. Initialize loads the fixed menu source, renders the list once for the current login
 * user, then subscribes to user changes, the unread-info count and the VIP flag. A user change
 * rebuilds the whole list on the main thread, and so does a VIP flag that differs from the last
 * build. Rows come from IMenuItemSource entries turned into HamburgerItemVM and MorePageRowVM.
 * Their commands either navigate inside the tab page, open a popup, or launch the browser and then
 * close the menu.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppCommon;
using AppCommon.Util;
using AppCommon.Views;
using MELSALIN.Model;
using static MELSALIN.Model.CommonServices;
using MELSALIN.Model.Core;
using Xamarin.Forms;
using static ElnoRex.FS.SettingUtil;

namespace ElnoRex.Views {
    class HamburgerMenuVM : INotifyPropertyChanged, IDisposable {
        /// <summary>
        /// This is the only collection instance, exposed by ItemVMs. SetMenuItem clears and refills
        /// it in place, so anything bound to ItemVMs keeps receiving changes from the same object.
        /// </summary>
        ObservableCollection<HamburgerItemVM> _itemVMs =
            new ObservableCollection<HamburgerItemVM>();
        public ObservableCollection<HamburgerItemVM> ItemVMs { get { return _itemVMs; } }
        /// <summary>
        /// A snapshot of ViewMgr's current tab order, re-read on every rebuild. The keys of its
        /// first NonMoreTabNum+1 tabs decide which entries navigate inside the tab page.
        /// </summary>
        TabInfo[] _tabInfos;

        public MELSALIN.Common.CommonUtil.Subject<String> LoginTimeStrSub { get { return _lTimSSub; } }
        /// <summary>
        /// Holds the previous-login text. It starts empty and is rewritten by OnChangeUser on each
        /// user change.
        /// </summary>
        MELSALIN.Common.CommonUtil.Subject<String> _lTimSSub = new MELSALIN.Common.CommonUtil.Subject<String>("");
        /// <summary>
        /// Badge text for the info entry. It is created once, and SetMenuItemSrc attaches this same
        /// subject, so unread-count updates keep reaching the menu across rebuilds.
        /// </summary>
        MELSALIN.Common.CommonUtil.Subject<String> _infoBadgeSSub = new MELSALIN.Common.CommonUtil.Subject<String>("");

        /// <summary>
        /// These subscriptions are made in Initialize and stay null until it runs. Dispose uses ?.
        /// so it skips any that were never created.
        /// </summary>
        IDisposable _lMgrD;
        IDisposable _iMgrD;
        IDisposable _vipD;

        public MELSALIN.Model.VipVM VipVm { get; } = new MELSALIN.Model.VipVM();
        /// <summary>
        /// The VIP flag value used by the last logged-in rebuild. The VIP subscription compares
        /// against it and rebuilds only on a difference. Logged-out rebuilds leave it unchanged.
        /// </summary>
        bool _isVipUserSetMenu = false;

        /// <summary>
        /// True when hosted in the tabbed page. It changes what Home and global tab rows do: switch
        /// pages or navigate, versus simply closing the menu.
        /// </summary>
        bool _asTabbedHamburger;
        /// <summary>
        /// The close callback. Every call in this class passes true.
        /// </summary>
        Func<bool, Task> _closeF;
        public ICommand CloseCmd { get; private set; }

        // HamburgerPage, TabbedHamburgerPage それぞれのインスタンスが持つ HamburgerMenuVM で
        // asTabbedHamburger だけ値を変えて使い分けている。
        public HamburgerMenuVM(bool asTabbedHamburger, Func<bool, Task> closeF) {
            _asTabbedHamburger = asTabbedHamburger;
            _closeF = closeF;
            // Calls the close callback with true; the returned Task is not awaited.
            CloseCmd = new Command(() => { _closeF(true); });

            // VipVm is activated at construction, before Initialize subscribes to its IsVipSub.
            VipVm.OnActivate();
        }

        public void Initialize() {
            // Must come first, because OnChangeUser calls SetMenuItem, which projects
            // _menuItemSource.
            SetMenuItemSrc();

            var lMgr = MELSALIN.Services.resolve<ILoginMgr>();
            var initUser = lMgr.CurrentUser;
            // Renders synchronously once for whichever user is current at this moment.
            OnChangeUser(initUser);

            // SkipWhile drops leading emissions equal to initUser, such as a replay of the current
            // value, so the first user is not rendered twice. Once a different user arrives,
            // SkipWhile stops testing, so later emissions pass even if they equal the initial
            // user.
            _lMgrD = lMgr.CurrentUserOb
                .SkipWhile(user => user == initUser)
                .Subscribe(user => Device.BeginInvokeOnMainThread(() => {
                        // Only releases the captured reference; SkipWhile no longer evaluates its
                        // predicate at this point.
                        initUser = null;
                        OnChangeUser(user);
                    }
                ));

            var iMgr = MELSALIN.Services.resolve<InfoList.InfoListMgr>();
            // Each unread count is converted to badge text with badgeCntToS and written straight
            // into the shared subject. This path is not dispatched to the main thread.
            _iMgrD = iMgr.TotalUnReadCntOb.Subscribe(cnt =>
                _infoBadgeSSub.Value = MELSALIN.Model.ModelCommonUtil.badgeCntToS(cnt));
            _vipD = VipVm.IsVipSub.AsObservable().Subscribe(isVipSub => {
                    // Rebuilds only when the VIP state differs from the one the current list was
                    // built with. The user is read from lMgr when the dispatched action runs.
                    if (_isVipUserSetMenu != isVipSub) {
                        Device.BeginInvokeOnMainThread(() => SetMenuItem(lMgr.CurrentUser));
                    }
                }
            );
        }


        /// <summary>
        /// ログインユーザの変更により指示されるメニュー表示の更新
        /// </summary>
        void OnChangeUser(User user) {
            // A fixed label followed by the user's last login time as formatted by
            // Util.LastLoginTimeS.
            LoginTimeStrSub.Value = "前回ログイン日時: " + Util.LastLoginTimeS(user);
            SetMenuItem(user);
        }

        void SetMenuItemSrc() {
            // The array order is the display order of the middle part of the menu. A MenuItemGroup
            // lists its extra fixed rows after its tab children. A TabInfoGrouping has tab
            // children only, and a TabInfoSingle becomes one row. An entry with the same TabKey
            // and VMKey pair, such as ChangePointTORVATRA, resolves to the same navigation target.
            _menuItemSource = new IMenuItemSource[]{
                new TabInfoSingle(new TabInfo { TabKey="ForeignSettingView",VMKey="ForeignSettingView",
                    Name="市場選択", IconPath="marketselect.png"}),
                new MenuItemGroup("銘柄検索", "symbolsearch.png", new TabInfo[]{
                    new TabInfo { TabKey="SymbolSearchTab",VMKey="EquitySymbolSearchView",
                        Name="銘柄検索"},
                    new TabInfo { TabKey="SymbolSearchTab",VMKey="SymbolKeywordSearchView",
                        Name="キーワード検索"},
                    new TabInfo { TabKey="SymbolSearchTab",VMKey="SettlementSymbolListView",
                        Name="決算検索"},
                    new TabInfo { TabKey="SymbolSearchTab",VMKey="SymbolSearchThemeView",
                        Name="テーマ検索"},
                    new TabInfo { TabKey="SymbolSearchTab",VMKey="SymbolRefineSearchView",
                        Name="絞り込み検索"},
                    new TabInfo { TabKey="SymbolSearchTab",
                        VMKey="SpecialBenefitConditionViewModel",Name="株主優待検索"},
                    new TabInfo { TabKey="SymbolSearchTab",VMKey="RankingContainerView",Name="ランキング"},
                }, new [] {
                    new MorePageRowVM { Name = "米国株式一覧", NavCmd = new Command(() => {
                        // The fixed rows in this group open external pages through OpenUrlInMenu,
                        // which also closes the menu.
                        OpenUrlInMenu("https://trade.example/service/us/stock_list/us_stock_list/");
                    }) },
                    new MorePageRowVM { Name = "米国ETF一覧", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/service/us/stock_list/etf_list/");
                    }) },
                    new MorePageRowVM { Name = "ADR(米国預託証券)一覧", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/service/us/stock_list/adr_list/");
                    }) },
                }),
                new TabInfoSingle(new TabInfo { TabKey="SymbolListView",VMKey="SymbolListView",
                    Name="お気に入り", IconPath="symbollist.png"}),
                new TabInfoGrouping("マーケット", "tradeinfo.png", new TabInfo[]{
                    new TabInfo { TabKey="TradeInfoViewTab",VMKey="IndexView",Name="主要指数"},
                    new TabInfo { TabKey="TradeInfoViewTab",VMKey="ExchangeSymbolList",Name="為替"},
                    new TabInfo { TabKey="TradeInfoViewTab",VMKey="CfdRateSymbolList",Name="CFD"},
                    new TabInfo { TabKey="TradeInfoViewTab",VMKey="NewsView",Name="ニュース"},
                    new TabInfo { TabKey="TradeInfoViewTab",VMKey="ChangedSymbolViewJp",
                        Name="銘柄異動(日本株)"},
                    new TabInfo { TabKey="TradeInfoViewTab",VMKey="ChangedSymbolViewUs",
                        Name="銘柄異動(米国株)"},
                }),
                new TabInfoSingle(new TabInfo { TabKey="InvestInfo",
                    VMKey="InvestInfo",Name="投資情報", IconPath="investinfo.png"}),
                new TabInfoGrouping("注文", "order.png", new TabInfo[]{
                    new TabInfo { TabKey="OrderSymbolSelect",VMKey="OrderSymbolSelect",Name="注文"},
                    new TabInfo { TabKey="AccountViewTab",VMKey="PositionListView:1",
                        Name="売却・返済（残高照会）"},
                    new TabInfo { TabKey="AccountViewTab",VMKey="OrderListView",Name="訂正・取消（注文約定照会）"},
                    new TabInfo { TabKey="AccountViewTab",VMKey="PositionListView:2",Name="品受・品渡（残高照会）"},
                }),
                new TabInfoGrouping("資産状況", "asset.png", new TabInfo[]{
                    new TabInfo { TabKey="AccountViewTab",VMKey="AccountAssetSummaryView",
                        Name="預り資産照会"},
                    new TabInfo { TabKey="AccountViewTab",VMKey="PositionListView",Name="残高照会"},
                    new TabInfo { TabKey="SLTOUView",VMKey="SLTOUView",Name="単元未満株　買取請求"},
                    new TabInfo { TabKey="SecTransfer",VMKey="SecTransfer",Name="有価証券振替"},
                }),
                new MenuItemGroup("取引状況", "profitandloss.png", new TabInfo[]{
                    new TabInfo { TabKey="AccountViewTab",VMKey="OrderListView",Name="注文約定照会"},
                    new TabInfo { TabKey="SinaUkeSinaWatasiTORVATRA",VMKey="SinaUkeSinaWatasiTORVATRA",Name="品受品渡照会"},
                    new TabInfo { TabKey="AccountPLView",VMKey="AccountPLView",Name="特定口座損益状況"},
                    new TabInfo { TabKey="AccountPLDetailView",VMKey="AccountPLDetailView",Name="特定口座損益明細"},
                    new TabInfo { TabKey="AccountViewTab",VMKey="TradeHistoryView",Name="取引履歴"},
                    new TabInfo { TabKey="TransactionTORVATRA",VMKey="TransactionTORVATRA",Name="規定等"},
                }, new [] {
                    new MorePageRowVM { Name = "報告書",  NavCmd = new Command(() => {
                        // Asks webViewUtil for a URL, opens it with Device.OpenUri, and hands over
                        // the close callback. The can-execute test reads the current user's
                        // IsAccUser whenever it is queried, not at build time.
                        ElnoRex_FS.webViewUtil.getODKSSOUrl(url => Device.OpenUri(new Uri(url)), _closeF);
                    }, () => MELSALIN.Services.resolve<ILoginMgr>().CurrentUser.IsAccUser) },
                }),
                new TabInfoGrouping("入出金", "withdrawal.png", new TabInfo[]{
                    new TabInfo { TabKey="NyukinTORVATRA",VMKey="NyukinTORVATRA",Name="クイック入金"},
                    new TabInfo { TabKey="ShukkinIraiTORVATRA",VMKey="ShukkinIraiTORVATRA",Name="出金予約"},
                    new TabInfo { TabKey="FurikaeNyushukkinTORVATRA",
                        VMKey="FurikaeNyushukkinTORVATRA",Name="振替入出金"},
                    new TabInfo { TabKey="NyuuSyukkinSyoukaiTORVATRA",
                        VMKey="NyuuSyukkinSyoukaiTORVATRA",Name="入出金履歴照会"},
                }),
                new TabInfoSingle(new TabInfo { TabKey="InfoListView",VMKey="InfoListView",
                    Name="お知らせ", IconPath="information.png"}) { BadgeSSub=_infoBadgeSSub },
                new TabInfoSingle(new TabInfo { TabKey="AccountInfoTORVATRA",VMKey="AccountInfoTORVATRA",
                    Name="お客様情報照会・変更", IconPath="account.png"}),
                new TabInfoSingle(new TabInfo { TabKey="AccountCommission",VMKey="AccountCommission",
                    Name="手数料・特典表示",IconPath="coase.png"}),
                new TabInfoGrouping("IPO新規公開株", "ipo.png", new TabInfo[]{
                    new TabInfo { TabKey="IpoOfferTORVATRA",VMKey="IpoOfferTORVATRA",Name="IPO新規公開株 申込"},
                    new TabInfo { TabKey="IpoHistoryTORVATRA",VMKey="IpoHistoryTORVATRA",Name="申込結果照会"},
                }),
                new TabInfoSingle(new TabInfo { TabKey="SettingView",
                    VMKey="SettingView",Name="設定", IconPath="setting.png"}),
                new TabInfoSingle(new TabInfo { TabKey="SimulatorTORVATRA",
                    VMKey="SimulatorTORVATRA",Name="保証金シミュレータ", IconPath="simulation.png"}),
                new TabInfoGrouping("ポイント交換・履歴", "point.png", new TabInfo[]{
                    new TabInfo { TabKey="ChangePointTORVATRA",VMKey="ChangePointTORVATRA",Name="ポイント交換"},
                    new TabInfo { TabKey="ChangePointTORVATRA",VMKey="ChangePointTORVATRA",Name="ポイント履歴"},
                }),
            };
        }
        /// <summary>
        /// Null until SetMenuItemSrc runs in Initialize.
        /// </summary>
        IMenuItemSource[] _menuItemSource;

        /// <summary>
        /// Rebuilds the list from scratch in this order: Login (logged out) or the VIP item (logged
        /// in and VIP), Home, the source entries, inquiries, account cancellation, notices, the
        /// simple-mode switch, manuals, and Logout (logged in only).
        /// </summary>
        void SetMenuItem(User user) {
            _itemVMs.Clear();
            // Re-read on every rebuild, so the set of global keys follows the current tab order.
            _tabInfos = MELSALIN.Services.resolve<ViewMgr>().CurOrdererdTabInfos;
            var isLogin = user.IsAccUser;

            // ログインしていなければ、「ログイン」項目を先頭に追加する
            if (!isLogin) {
                // The login popup is started as a task and not awaited; the resulting user change
                // comes back through the CurrentUserOb subscription.
                ItemVMsAdd(new MorePageRowVM {
                    ImageSource = new FileImageSource() { File = "login.png" }, Name = "ログイン",
                    NavCmd = new Command(() => {
                        LoginUtil.showLoginVMAsPopup<HamburgerMenuVM>(this).StartAsTask();
                    })
                });
            } else {
                // Records the flag this build used, so the VIP subscription can detect a later
                // change.
                _isVipUserSetMenu = VipVm.IsVipSub.Value;
                if (_isVipUserSetMenu) _itemVMs.Add(new VipHamburgerItemVM(this));
            }

            // 常に「ホーム」を追加
            ItemVMsAdd(new MorePageRowVM {
                ImageSource = new FileImageSource() { File = "home.png" }, Name = "ホーム",
                NavCmd = new Command(() => {
                    // In the tabbed host, Home switches ViewMgr to the home page. Otherwise it
                    // only closes the menu.
                    if (_asTabbedHamburger) {
                        MELSALIN.Services.resolve<ViewMgr>().SwitchPage("homePage");
                    } else {
                        _closeF(true);
                    }
                })
            });

            // Example: with NonMoreTabNum = 4, the keys of the first five ordered tabs are global.
            // Every entry with one of those TabKeys, for example all the AccountViewTab rows,
            // navigates within the tab page, and the rest open as popups.
            var globalKeys = _tabInfos.Take(Constants.NonMoreTabNum + 1).Select(x => x.TabKey).ToArray();
            Func<TabInfo, bool> asGlobalF = tab => globalKeys.Contains(tab.TabKey);
            // A fresh HamburgerItemVM is created per source entry on each rebuild, so its commands
            // capture this build's isLogin value.
            _menuItemSource.Select(x => ToHamburgerItemVM(x, asGlobalF, _asTabbedHamburger, isLogin))
                .ForEach(item => _itemVMs.Add(item));

            // Fixed rows that are not driven by TabInfo. Each group gets its own empty badge
            // subject.
            _itemVMs.Add(new HamburgerItemVM("お問い合わせ", "qa.png", new MorePageRowVM[] {
                new MorePageRowVM { Name = "LINEにてお問い合せ", NavCmd = new Command(() => {
                    OpenUrlInMenu("https://line.me/R/ti/p/%40trade.example");
                })},
                new MorePageRowVM { Name = "電話にてお問い合わせ", NavCmd = new Command(() => {
                    // Unlike the URL rows, the phone row does not close the menu.
                    ShowSupportCallNav();
                })},
                new MorePageRowVM { Name = "フォームにてお問い合わせ", NavCmd = new Command(() => {
                    OpenUrlInMenu("https://support.example/form/inquiry/?type=stock");
                })},
            }, new MELSALIN.Common.CommonUtil.Subject<String>("")));

            ItemVMsAdd(new MorePageRowVM {
                ImageSource = new FileImageSource() { File = "cancel_account.png" }, Name = "口座解約",
                NavCmd = new Command(() => {
                    OpenUrlInMenu("https://support.example/form/inquiry/cancel/?type=stock");
                })
            });

            _itemVMs.Add(new HamburgerItemVM("注意事項", "notice.png", new MorePageRowVM[] {
                new MorePageRowVM { Name = "利用規約", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/app/sp/terms/");
                })},
                new MorePageRowVM { Name = "ご注意事項", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/app/sp/notice/");
                })},
            }, new MELSALIN.Common.CommonUtil.Subject<String>("")));

            ItemVMsAdd(new MorePageRowVM {
                ImageSource = new FileImageSource() { File = "tokantan.png" },
                Name = toKantanModeS,
                NavCmd = new Command(() => {
                    // Applies settingPrmF to the user captured by this rebuild and then to this
                    // VM, and passes the result to changeModeToKantan.
                    changeModeToKantan(MELSALIN.Model.SettingUtil.settingPrmF().Invoke(user).Invoke(this));
                })
            });

            _itemVMs.Add(new HamburgerItemVM("操作マニュアル/ガイド", "manual.png", new MorePageRowVM[] {
                new MorePageRowVM { Name = "株はじめてガイド", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/start/guide/");
                })},
                new MorePageRowVM { Name = "クイックガイド", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/tool/quick_guide/sp_normal/");
                })},
                new MorePageRowVM { Name = "操作マニュアル", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/manual/sp_stock_normal.pdf");
                })},
                new MorePageRowVM { Name = "よくあるご質問", NavCmd = new Command(() => {
                        OpenUrlInMenu("https://trade.example/support/faq/");
                })},
            }, new MELSALIN.Common.CommonUtil.Subject<String>("")));

            // ログインしている場合、「ログアウト」を末尾に追加
            if (isLogin) {
                ItemVMsAdd(new MorePageRowVM {
                    ImageSource = new FileImageSource() { File = "logout.png" }, Name = "ログアウト",
                    NavCmd = new Command(() => {
                        // Logs out. If CurrentUserOb then emits the new user, the subscription
                        // rebuilds the list without the Logout row.
                        MELSALIN.Services.resolve<ILoginMgr>().Logout();
                    })
                });
            }
        }

        /// <summary>
        /// Wraps a single row as a top-level item with a fresh empty badge subject.
        /// </summary>
        void ItemVMsAdd(MorePageRowVM morePageRowVM) {
            _itemVMs.Add(new HamburgerItemVM(morePageRowVM, new MELSALIN.Common.CommonUtil.Subject<String>("")));
        }

        /// <summary>
        /// Dispatches on runtime type. MenuItemGroup is tested first and TabInfoGrouping second;
        /// anything else is treated as a TabInfoSingle. Each tab row's global flag is computed from
        /// asGlobalF with its own TabKey.
        /// </summary>
        HamburgerItemVM ToHamburgerItemVM(IMenuItemSource menuItemSource, Func<TabInfo, bool> asGlobalF, bool asTabbedHamburger, bool isLogin) {
            switch (menuItemSource) {
            case MenuItemGroup group:
                var childrenVMs = group.Children.Select(x => ToMorePageRowVM(x, asGlobalF(x),
                    asTabbedHamburger, isLogin));
                // The converted tab children come first, then the group's fixed ItemChildren. A
                // missing badge subject is replaced by an empty one.
                return new HamburgerItemVM(group.Name,
                    new FileImageSource() { File = group.IconPath },
                    childrenVMs.Concat(group.ItemChildren), group.BadgeSSub ?? new MELSALIN.Common.CommonUtil.Subject<String>(""));
            case TabInfoGrouping ti:
                return new HamburgerItemVM(ti.Name,
                    new FileImageSource() { File = ti.IconPath },
                    ti.Children.Select(x => ToMorePageRowVM(x, asGlobalF(x), asTabbedHamburger, isLogin)),
                    ti.BadgeSSub ?? new MELSALIN.Common.CommonUtil.Subject<String>(""));
            default:
                var tInfoSingle = menuItemSource as TabInfoSingle;
                return new HamburgerItemVM(ToMorePageRowVM(tInfoSingle.TabInfo, asGlobalF(tInfoSingle.TabInfo),
                    asTabbedHamburger, isLogin),
                   tInfoSingle.BadgeSSub ?? new MELSALIN.Common.CommonUtil.Subject<String>(""));
            }
        }

        /// <summary>
        /// The command has three paths. A global tab brings the tab page forward, or closes the
        /// menu when hosted in it, and then navigates with the [TabKey, VMKey] pair. A tab with
        /// OpenBrowserUrl opens that URL. Any other tab is turned into a VM and shown as a popup.
        /// It can execute when logged in, or when the TabKey is not in
        /// App.DisableOnOpenUserTabKeys. isLogin is fixed per rebuild, so it is rebuilding on user
        /// change that refreshes this state.
        /// </summary>
        MorePageRowVM ToMorePageRowVM(TabInfo tab, bool asGlobal, bool asTabbedHamburger, bool isLogin) {
            return new MorePageRowVM {
                ImageSource = string.IsNullOrEmpty(tab.IconPath) ? null :
                    new FileImageSource() { File = tab.IconPath },
                Name = tab.Name,
                NavCmd = new Command(() => {
                    var vMgr = MELSALIN.Services.resolve<ViewMgr>();
                    if (asGlobal) {
                        if (!_asTabbedHamburger) vMgr.SwitchPage("tabPage", false);
                        else _closeF(true);
                        // Runs after the page switch or menu close above, so navigation targets
                        // the tab page.
                        vMgr.NavigateToFromOuter(new[] { tab.TabKey, tab.VMKey });
                    } else if (!string.IsNullOrEmpty(tab.OpenBrowserUrl)) {
                        OpenUrlInMenu(tab.OpenBrowserUrl);
                    } else {
                        var vm = vMgr.TabInfoToVM(tab);
                        // Posts a message asking the view layer to show the new VM as a popup; the
                        // menu itself is not closed on this path.
                        GlobalDef.postVMsg(this, ViewMessage.NewVMShowAsPopup(vm));
                    }
                }, () => isLogin || !App.DisableOnOpenUserTabKeys.Contains(tab.TabKey))
            };
        }

        void ShowSupportCallNav() {
            // The same string is used both as the confirm text and as the number dialled.
            const string number = "0120123456";
            // If navUtil reports that calling already shows its own dialog, the call is made
            // directly. Otherwise a confirm message is posted first.
            if (navUtil.callPhoneDialogShown()) {
                CallPhone(number);
            } else {
                // The confirm result dials only when true. The error callback does nothing. Both
                // are converted to F# functions because ViewMessage.NewVMConfirm takes them in
                // that form.
                Action<bool> leftAF = b => { if (b) CallPhone(number); };
                Action<Exception> leftCF = e => { };
                GlobalDef.postVMsg(this, ViewMessage.NewVMConfirm(number,
                    "発信", "キャンセル", MELSALIN.Common.FSharpUtil.CSharpFunc.ToFSharpFunc(leftAF),
                    MELSALIN.Common.FSharpUtil.CSharpFunc.ToFSharpFunc(leftCF)));
            }
        }

        void CallPhone(string number) {
            // navUtil.callPhone returns false when the call cannot be made; the user then gets an
            // alert instead.
            if (!navUtil.callPhone(number)) {
                UIUtil.ShowAlert("", "電話をかけることができません。", "OK");
            }
        }

        void OpenUrlInMenu(string url) {
            // The browser is launched before the menu is closed, and every URL row in the menu
            // goes through here.
            navUtil.openURLByBrowser(url);
            _closeF(true);
        }

        protected void OnPropertyChanged(string name) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
		public event PropertyChangedEventHandler PropertyChanged;

        #region IDisposable Support
        /// <summary>
        /// Disposes the three subscriptions first, so no rebuild or badge update can follow, and
        /// then disposes VipVm.
        /// </summary>
        public void Dispose() {
            _lMgrD?.Dispose();
            _iMgrD?.Dispose();
            _vipD?.Dispose();
            ((IDisposable)VipVm)?.Dispose();
        }
        #endregion
    }
}
