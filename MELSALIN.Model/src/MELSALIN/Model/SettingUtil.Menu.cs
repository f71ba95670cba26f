using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using Trading.Orders;
using static MELSALIN.Model.Setting;

namespace MELSALIN.Model
{
    /// <summary>
    /// The settings page's parameters and rows that rest on the stored settings (Setting) and on
    /// the module's option lists (Trading/Orders/SelectorOptions.cs SelectorOptions).
    /// </summary>
    public static partial class SettingUtil
    {
        /// <summary>
        /// What a menu builder works from: the user, the view model that posts view messages, and
        /// one subject per stored setting. Writing a subject stores the setting at once.
        /// </summary>
        [Serializable]
        public class SettingMenuPrm
        {
            public User User { get; internal set; }
            public object Sender { get; internal set; }
            public CommonUtil.Subject<bool> AutoLoginSub { get; internal set; }
            public CommonUtil.Subject<string> ColorPatternKeySub { get; internal set; }
            public CommonUtil.Subject<int> DispModeSub { get; internal set; }
            public CommonUtil.Subject<bool> AutoThemeSub { get; internal set; }
            public CommonUtil.Subject<FSharpOption<int>> PollingIntervalSub { get; internal set; }
            public CommonUtil.Subject<FSharpOption<string>> TradePassOptSub { get; internal set; }
            public CommonUtil.Subject<PassSaveMode> PassSaveModeSub { get; internal set; }
            public CommonUtil.Subject<bool> OmitConfirmSub { get; internal set; }
            public CommonUtil.Subject<AccountType> GenAccTSub { get; internal set; }
            public CommonUtil.Subject<AccountType> SinyouAccTSub { get; internal set; }
            public CommonUtil.Subject<SeidoIppan> SeidoIppanSub { get; internal set; }
            public CommonUtil.Subject<ClosePosT> ClosePosTSub { get; internal set; }
        }

        /// <summary>
        /// The app's menu builder (App.common sets it from its parameters).
        /// </summary>
        public static Func<SettingMenuPrm, SectionVM[]> _settingMenuF
        {
            get { return SelectorOptions.SectionBuilder; }
            set { SelectorOptions.SectionBuilder = value; }
        }

        /// <summary>Polling-interval choices: none, then 1 to 60 seconds.</summary>
        public static FSharpList<Tuple<string, FSharpOption<int>>> pollIs => SelectorOptions.IntervalOptions;

        internal static UserSetting copyUSet(UserSetting u)
        {
            return new UserSetting(u.PollingInterval, u.QuickMenu, u.TradePassOpt, u.PassSaveMode, u.OmitConfirm, u.GenAccT, u.SinyouAccT, u.SeidoIppan, u.DelivTOpt, u.ClosePosT, u.SymbolListSyncOpt, u.ClosePosTFX, u.ClosePosTCFD, u.SlippageFX, u.SlippageCFD, u.DefMarginTradeT, u.FstTLoginAfterVSChange, u.AFFirstSendNyukin, u.AFFirstSendYakujo);
        }

        internal static GlobalSetting copyGSet(GlobalSetting g)
        {
            return new GlobalSetting(g.AccNoOpt, g.PassOpt, g.AutoLogin, g.StartViewKey, g.ColorPatternKey, g.DispMode, g.AutoTheme);
        }

        /// <summary>A subject starting at the user setting's value; a new value is stored under key.</summary>
        internal static CommonUtil.Subject<T> uSetSub<T>(ISettingMgr sMgr, string key, Func<UserSetting, T> get, Action<UserSetting, T> set)
        {
            var sub = new CommonUtil.Subject<T>(get(sMgr.UserSetting));
            sub.Changed += (s, v) =>
            {
                UserSetting u = copyUSet(sMgr.UserSetting);
                set(u, v);
                sMgr.UpdUserSetting(ListModule.OfArray(new[] { key }), u);
            };
            return sub;
        }

        /// <summary>A subject starting at the global setting's value; a new value is stored under key.</summary>
        internal static CommonUtil.Subject<T> gSetSub<T>(ISettingMgr sMgr, string key, Func<GlobalSetting, T> get, Action<GlobalSetting, T> set)
        {
            var sub = new CommonUtil.Subject<T>(get(sMgr.GlobalSetting));
            sub.Changed += (s, v) =>
            {
                GlobalSetting g = copyGSet(sMgr.GlobalSetting);
                set(g, v);
                sMgr.UpdGlobalSetting(ListModule.OfArray(new[] { key }), g);
            };
            return sub;
        }

        /// <summary>
        /// settingPrmF () user sender: the menu parameters of user, their subjects tied to the
        /// setting manager's current values.
        /// </summary>
        public static FSharpFunc<User, FSharpFunc<object, SettingMenuPrm>> settingPrmF()
        {
            return FuncConvert.FromFunc<User, FSharpFunc<object, SettingMenuPrm>>(user =>
                FuncConvert.FromFunc<object, SettingMenuPrm>(sender =>
                {
                    var sMgr = (ISettingMgr)MELSALIN.Services.resolveByType(typeof(ISettingMgr));
                    return new SettingMenuPrm
                    {
                        User = user,
                        Sender = sender,
                        AutoLoginSub = gSetSub(sMgr, "AutoLogin", g => g.AutoLogin, (g, v) => g.autoLogin = v),
                        ColorPatternKeySub = gSetSub(sMgr, "ColorPatternKey", g => g.ColorPatternKey, (g, v) => g.colorPatternKey = v),
                        DispModeSub = gSetSub(sMgr, "DispMode", g => g.DispMode, (g, v) => g.dispMode = v),
                        AutoThemeSub = gSetSub(sMgr, "AutoTheme", g => g.AutoTheme, (g, v) => g.autoTheme = v),
                        PollingIntervalSub = uSetSub(sMgr, "PollingInterval", u => u.PollingInterval, (u, v) => u.pollingInterval = v),
                        TradePassOptSub = uSetSub(sMgr, "TradePassOpt", u => u.TradePassOpt, (u, v) => u.tradePassOpt = v),
                        PassSaveModeSub = uSetSub(sMgr, "PassSaveMode", u => u.PassSaveMode, (u, v) => u.passSaveMode = v),
                        OmitConfirmSub = uSetSub(sMgr, "OmitConfirm", u => u.OmitConfirm, (u, v) => u.omitConfirm = v),
                        GenAccTSub = uSetSub(sMgr, "GenAccT", u => u.GenAccT, (u, v) => u.genAccT = v),
                        SinyouAccTSub = uSetSub(sMgr, "SinyouAccT", u => u.SinyouAccT, (u, v) => u.sinyouAccT = v),
                        SeidoIppanSub = uSetSub(sMgr, "SeidoIppan", u => u.SeidoIppan, (u, v) => u.seidoIppan = v),
                        ClosePosTSub = uSetSub(sMgr, "ClosePosT", u => u.ClosePosT, (u, v) => u.closePosT = v),
                    };
                }));
        }

        /// <summary>自動ログイン</summary>
        public static MenuItem autoLoginItem(SettingMenuPrm prm)
        {
            return new MenuItem("自動ログイン", MenuItemType.NewSMBool(prm.AutoLoginSub));
        }

        internal static string accTLabel(AccountType t)
        {
            switch (t)
            {
                case AccountType.Ippan: return "一般";
                case AccountType.Tokutei: return "特定";
                case AccountType.NISA: return "NISA";
                case AccountType.NISA_GROWTH: return "NISA(成長投資枠)";
                case AccountType.SougouKazei: return "総合課税";
                default: return "";
            }
        }

        /// <summary>
        /// The account types the account offers, as choices. Spot trading (isGen) may use every
        /// offered type; margin trading only Ippan and Tokutei.
        /// </summary>
        public static FSharpList<Tuple<string, AccountType>> toAccTsB(AccAttr accAttr, bool isGen)
        {
            return ListModule.Map(
                FuncConvert.FromFunc<AccountType, Tuple<string, AccountType>>(t => new Tuple<string, AccountType>(accTLabel(t), t)),
                ListModule.Filter(
                    FuncConvert.FromFunc<AccountType, bool>(t => t != AccountType.None && (isGen || t == AccountType.Ippan || t == AccountType.Tokutei)),
                    ArrayModule.ToList(accAttr.AccTAvList ?? new AccountType[0])));
        }

        /// <summary>
        /// 取引設定: the account type for spot orders and, with a margin account, the margin
        /// account type, 制度/一般 and the order of closing positions.
        /// </summary>
        public static SectionVM exExchange(SettingMenuPrm prm, AccAttr accAttr)
        {
            var items = new System.Collections.Generic.List<MenuItem>();
            items.Add(toSeleItem2(prm.Sender, "現物口座区分", prm.GenAccTSub, toAccTsB(accAttr, true), true));
            if (accAttr.ShinyouKouzaKaisetsu)
            {
                items.Add(toSeleItem2(prm.Sender, "信用口座区分", prm.SinyouAccTSub, toAccTsB(accAttr, false), true));
                items.Add(toSeleItem2(prm.Sender, "信用取引区分", prm.SeidoIppanSub, SelectorOptions.SeidoIppanOptions, true));
                items.Add(toSeleItem2(prm.Sender, "建玉返済順", prm.ClosePosTSub, SelectorOptions.ClosePosSortOptions, true));
            }
            return new SectionVM("取引設定", items.ToArray());
        }

        /// <summary>
        /// The settings page. Its sections come from the app's menu builder for the current user;
        /// they are built again when the display mode changes, as the builder picks the menu by
        /// mode.
        /// </summary>
        [Serializable]
        public class SettingVM : ViewModelBase
        {
            internal SettingMenuPrm _prm;
            internal SectionVM[] _sections;

            public SettingVM()
            {
                var loginMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
                _prm = settingPrmF().Invoke(loginMgr.CurrentUser).Invoke(this);
                _sections = build();
                _prm.DispModeSub.Changed += (s, v) =>
                {
                    _sections = build();
                    RaisePropertyChanged("Sections");
                };
            }

            internal SectionVM[] build()
            {
                Func<SettingMenuPrm, SectionVM[]> f = _settingMenuF;
                return f == null ? new SectionVM[0] : f(_prm);
            }

            // As ItemsView (the settings page's sections) binds it: an IItems.
            public MELSALIN.Model.Items.ObservableItems<SectionVM> Sections => new MELSALIN.Model.Items.ObservableItems<SectionVM>(_sections);
        }
    }
}
