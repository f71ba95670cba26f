/*
 * Builds the settings menu for a trading app as arrays of SectionVM, with a simple layout when the
 * display-mode subject holds Kantan and a fuller layout otherwise; SettingMenuDispatcher makes
 * that choice. Most menu items carry a small F# closure object that captures the SettingMenuPrm
 * and, when invoked, posts a show-as-popup view message to prm.Sender. A mode switch first asks
 * the view to close all popups and waits for the reply, then writes the new mode into DispModeSub;
 * switching to simple mode is refused for Junior NISA accounts. UserSettingAdjuster rebuilds a
 * UserSetting so its account types fit the account attributes.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using static MELSALIN.Model.SettingUtil;
using static MELSALIN.Model.Setting;
using App.OrderFlow;

namespace ElnoRex.FS
{
    public static partial class SettingUtil
    {
        /// <summary>
        /// Returns the optional adjuster from SettingMenuData unchanged; callers apply it curried,
        /// first to a UserSetting and then to the account attributes.
        /// </summary>
        public static FSharpOption<FSharpFunc<UserSetting, FSharpFunc<BaseDef.AccAttr, UserSetting>>> userSettingAdjustFOpt {
            get {
                return SettingMenuData.UserSettingTransform;
            }
        }

        /// <summary>
        /// 取引暗証番号保存
        /// </summary>
        internal static MenuItem passSaveItem(SettingMenuPrm prm)
        {
            // The closure captures prm, so the popup's PassSaveVM is bound to that menu's
            // trade-password and save-mode subjects when the item is opened.
            FSharpFunc<Unit, Unit> action = new ShowPassSavePopup(prm);
            return new MenuItem("取引暗証番号保存", MenuItemType.NewSMView(action));
        }
        /// <summary>
        /// 取引暗証番号再設定
        /// </summary>        
        internal static MenuItem passChangeItem(SettingMenuPrm prm)
        {
            // Unlike the save item, the reset popup is bound only to the trade-password subject.
            FSharpFunc<Unit, Unit> action = new ShowPassChangePopup(prm);
            return new MenuItem("取引暗証番号再設定", MenuItemType.NewSMView(action));
        }       

        /// <summary>
        /// メール通知
        /// </summary>
        internal static MenuItem mailSettingItem(SettingMenuPrm prm)
        {
            // The popup is built with MailSettingVM(null) each time the item is opened.
            FSharpFunc<Unit, Unit> action = new ShowMailSettingPopup(prm);
            return new MenuItem("メール通知", MenuItemType.NewSMView(action));
        }

        /// <summary>
        /// Returns the margin-term tooltip list held by SettingMenuData.
        /// </summary>
        public static FSharpList<BaseDef.MarginTerm> defMarginTTs {
            get {
                return SettingMenuData.MarginTooltips;
            }
        }

        /// <summary>
        /// Runs the close-popups-then-set-mode workflow; StartImmediate begins it on the calling
        /// thread, and the null argument means no cancellation token is given.
        /// </summary>
        public static void changeMode(SettingMenuPrm prm, DisplayMode displayMode) {

            // Delay defers the ChangeDisplayModeAsync body, so the close-all request is sent only
            // when the workflow starts, not when it is built.
            var c3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ChangeDisplayModeAsync(prm, displayMode));
            FSharpAsync.StartImmediate(c3, null);
        
        }

        public static void changeModeToKantan(SettingMenuPrm prm) {
            // The user is read from the resolved login manager at click time, not from prm.User as
            // the menu builders do.
            var loginMgr = (MELSALIN.Model.CommonServices.ILoginMgr) MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.CommonServices.ILoginMgr));
            User user = loginMgr.CurrentUser;
            int result;
            // Only an AccUser can be blocked; any other User case falls through to result 1 and
            // switches.
            if (user is User.AccUser){
                User.AccUser accUser = (User.AccUser)user;
                // A Junior NISA account gets an alert, and result 0 leaves the display mode
                // unchanged.
                if (accUser.accAttr.IsJrNISA) {
                    ViewInteraction.showAlertImmediate("ジュニアNISA口座では「かんたんモード」をご利用できません。総合口座に切り替えを行ってからご利用をお願いします。","OK");
                    result =0;
                } else {
                    result = 1;
                }
            } else {
                result = 1;
            }

            if (result == 1) {
                changeMode(prm, DisplayMode.Kantan);
            }
        }

        /// <summary>
        /// The label of the switch to simple mode (the home tab App adds, and the menu item below).
        /// </summary>
        public static string toKantanModeS {
            // The same label is used by changeModeItem for every mode other than Kantan.
            get { return "かんたんモードへ切替"; }
        }

        /// <summary>
        /// 取引モード切り替え
        /// </summary>
        public static MenuItem changeModeItem(SettingMenuPrm prm)
        {
            // DispModeSub stores an int; Kantan yields a switch-to-normal item, and any other
            // value, including one outside the enum, yields the switch-to-Kantan item.
            switch ((DisplayMode) prm.DispModeSub.Value) {
                case DisplayMode.Kantan:
                {
                    FSharpFunc<Unit, Unit> action = new SwitchToNormalMode(prm);
                    return new MenuItem("ノーマルモードへ切替", MenuItemType.NewSMView(action));
                }
                default: {
                    FSharpFunc<Unit, Unit> action = new SwitchToKantanMode(prm);
                    return new MenuItem(toKantanModeS, MenuItemType.NewSMView(action));
                }
            }
        }

        /// <summary>
        /// かんたんモード用設定メニュー
        /// </summary>
        public static SectionVM[] simpleSettingMenu(SettingMenuPrm prm)
        {
            User myUser = prm.User;
            if (myUser is User.AccUser) {
                User.AccUser accUser = (User.AccUser)myUser;
                var accAttr = accUser.accAttr;
                // Account users get three sections: auto-login, password save and reset, and a
                // last section with the simple mail popup, the mode switch and a cash-account-type
                // selector whose choices come from toAccTsB(accAttr, true).
                return new SectionVM[] {
                    new SectionVM("基本設定", new[] {autoLoginItem(prm)}),
                    new SectionVM("発注画面設定", new[] {passSaveItem(prm), passChangeItem(prm)}),
                    new SectionVM("その他", new MenuItem[] {new MenuItem("メール通知", MenuItemType.NewSMView(new ShowSimpleMailSettingPopup(prm))), changeModeItem(prm), toSeleItem2<BaseDef.AccountType>(
                        prm.Sender, "現物口座区分", prm.GenAccTSub,  toAccTsB(accAttr, true), true)})
                };
            }
            else
            {
                // Users other than AccUser get only auto-login and the mode switch.
                return new SectionVM[] {
                    new SectionVM("基本設定", new[] {autoLoginItem(prm)}),
                    new SectionVM("その他", new[] {changeModeItem(prm)})
                };
            }
        }

        /// <summary>
        /// 取引設定用設定メニュー
        /// </summary>
        public static SectionVM[] defSettingMenu(SettingMenuPrm prm)
        {
            // These items are built before the branch because both layouts use them.
            var altAd = autoLoginItem(prm);

            // The theme-colour choices are the first element of Setting.colorPatternPrm, turned
            // into an F# list for toSeleItem2.
            var pgItem1 = toSeleItem2(prm.Sender, "テーマカラー選択", prm.ColorPatternKeySub, ListModule.OfArray(Setting.colorPatternPrm.Item1), true);
            // Auto theme switching comes first, then the colour selector; this pair ends the last
            // section in both branches.
            var pgItem3 = new MenuItem[] { new MenuItem("テーマカラー自動切替", MenuItemType.NewSMBool(prm.AutoThemeSub)), pgItem1 };

            var item1 = changeModeItem(prm);
            User myUser = prm.User;
            if (myUser is User.AccUser){
                User.AccUser accUser = (User.AccUser) myUser;
                var accAttr = accUser.accAttr;
                // Account users get four sections; the third is whatever exExchange returns for
                // these attributes. The dividend item shows the current DivRecTypeText in a new
                // Subject and opens its popup when chosen.
                return new SectionVM[] {
                     new SectionVM("基本設定", new[] {altAd, toSeleItem2(prm.Sender,"自動更新間隔", prm.PollingIntervalSub, pollIs, true),
                        new MenuItem("配当金受取方式",
                    MenuItemType.NewSMSelect(new CommonUtil.Subject<string>(accAttr.DivRecTypeText), new ShowDividedReceiveSettingPopup(prm), false)),
                    new MenuItem("手数料コース変更", MenuItemType.NewSMView(new ShowAccountCommissionPopup(prm)))
                    }),     
                     new SectionVM("発注画面設定", new[] {passSaveItem(prm),
                                 new MenuItem("確認画面省略", MenuItemType.NewSMBool(prm.OmitConfirmSub))}),
                     exExchange(prm, accAttr),
                     new SectionVM("その他", 
                        ArrayModule.Concat(FSharpList<MenuItem[]>.Cons(new MenuItem[] {new MenuItem("メール通知", MenuItemType.NewSMView(new ShowMailNoticePopup(prm))), item1},
                           FSharpList<MenuItem[]>.Cons(accAttr.JrNISAKouzaKaisetsu ? new MenuItem[] {
                               new MenuItem("ジュニアNISA切替", MenuItemType.NewSMView(new ShowJrNisaPopup(prm)))
                           } : new MenuItem[] {}, FSharpList<MenuItem[]>.Cons(pgItem3,FSharpList<MenuItem[]>.Empty)))))
                };
            } else {
                // Users other than AccUser get auto-login, then a last section of mode switch plus
                // the two theme items, three items in all.
                return new SectionVM[] {
                     new SectionVM("基本設定", new[] {altAd}),
                     new SectionVM("その他", ArrayModule.Concat(FSharpList<MenuItem[]>.Cons(new[] {item1}, FSharpList<MenuItem[]>.Cons(pgItem3, FSharpList<MenuItem[]>.Empty))))
                };
            }
        }

        /// <summary>
        /// Returns the section builder held by SettingMenuData.
        /// </summary>
        public static Func<SettingMenuPrm, SectionVM[]> settingMenuF {
            get {
                return SettingMenuData.SectionBuilder;
            }
        }

        /// <summary>
        /// A two-argument closure that copies every UserSetting field unchanged except the cash and
        /// margin account types, which are fitted to the account attributes.
        /// </summary>
        [Serializable]
        internal sealed class UserSettingAdjuster : OptimizedClosures.FSharpFunc<UserSetting, BaseDef.AccAttr, UserSetting> {
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal UserSettingAdjuster() {
           }
           public override UserSetting Invoke(UserSetting u, BaseDef.AccAttr accAttr) {
                var pollingInterval = u.PollingInterval;
                var quickMenu = u.QuickMenu;
                var tradePassOpt = u.TradePassOpt;
                var passSaveMode = u.PassSaveMode;
                var omitConfirm = u.OmitConfirm;
                var genAccT = u.GenAccT;
                // Ippan or Tokutei becomes Tokutei when a specific account is open, else Ippan.
                // NISA or NISA_GROWTH is kept only if a NISA account is open, else it falls back
                // the same way. Any other type is kept. Example: NISA_GROWTH with no NISA account
                // but a Tokutei account gives Tokutei.
                var genAccT_ = (genAccT == BaseDef.AccountType.Ippan || genAccT == BaseDef.AccountType.Tokutei ?
                    (accAttr.TokuteiKouzaKaisetsu ? BaseDef.AccountType.Tokutei : BaseDef.AccountType.Ippan) :
                    (genAccT == BaseDef.AccountType.NISA || genAccT == BaseDef.AccountType.NISA_GROWTH) ?
                    (accAttr.NISAKouzaKaisetsu ? genAccT :
                     accAttr.TokuteiKouzaKaisetsu ? BaseDef.AccountType.Tokutei : BaseDef.AccountType.Ippan) :
                    genAccT);
                // With a margin account open, the margin type is forced to Tokutei or Ippan by the
                // Tokutei flag; without one, the stored SinyouAccT is kept.
                var shinyouAccT = accAttr.ShinyouKouzaKaisetsu ?
                    (accAttr.TokuteiKouzaKaisetsu ? BaseDef.AccountType.Tokutei : BaseDef.AccountType.Ippan) :
                    u.SinyouAccT;
                // Arguments are positional, so their order must match the UserSetting constructor;
                // a new setting field must be passed through here too, or this copy would not
                // build.
                return new UserSetting(
                    pollingInterval,
                    quickMenu,
                    tradePassOpt,
                    passSaveMode,
                    omitConfirm,
                    genAccT_,
                    shinyouAccT,
                    u.SeidoIppan,
                    u.DelivTOpt,
                    u.ClosePosT,
                    u.SymbolListSyncOpt,
                    u.ClosePosTFX,
                    u.ClosePosTCFD,
                    u.SlippageFX,
                    u.SlippageCFD,
                    u.DefMarginTradeT,
                    u.FstTLoginAfterVSChange,
                    u.AFFirstSendNyukin,
                    u.AFFirstSendYakujo);
            }
        }

        /// <summary>
        /// Opens the password-save popup when a menu item invokes it.
        /// </summary>
        [Serializable]
        internal sealed class ShowPassSavePopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowPassSavePopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new PassSaveVM(prm.TradePassOptSub, prm.PassSaveModeSub)));
                // F# unit is represented as null here, which is why each Invoke in this file
                // returns null.
                return null;
            }
        }

        [Serializable]
        internal sealed class ShowPassChangePopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowPassChangePopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new PassChangeVM(prm.TradePassOptSub)));
                return null;
            }
        }

        [Serializable]
        internal sealed class ShowMailSettingPopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowMailSettingPopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new MailSettingVM(null)));
                return null;
            }
        }

        /// <summary>
        /// The second step of a mode change, run after the close-all reply arrives.
        /// </summary>
        [Serializable]
        internal sealed class ApplyDisplayMode : FSharpFunc<Unit, FSharpAsync<Unit>> {
           public SettingMenuPrm prm;
           public DisplayMode displayMode;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ApplyDisplayMode(SettingMenuPrm prm, DisplayMode displayMode) {
              this.prm = prm;
              this.displayMode = displayMode;
           }
           public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
                // Writing the subject changes what changeModeItem and SettingMenuDispatcher read
                // the next time they run.
                prm.DispModeSub.Value = (int) displayMode;
                // Zero finishes the workflow with no further async work.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// The first step of a mode change, built lazily by changeMode.
        /// </summary>
        [Serializable]
        internal sealed class ChangeDisplayModeAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
           public SettingMenuPrm prm;
           public DisplayMode displayMode;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ChangeDisplayModeAsync(SettingMenuPrm prm, DisplayMode displayMode) {
              this.prm = prm;
              this.displayMode = displayMode;
           }
           public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
                // Requests that all popups close and gets an async for the reply; the reply value
                // itself is not used.
                var closeAll = GlobalDef.reqReplyVMsg<object, ViewMessage>(prm.Sender, ViewMessage.NewVMCloseAllPopup(null));
                // Bind runs ApplyDisplayMode only after that reply, so the mode is set once popups
                // are closed.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(closeAll, new ApplyDisplayMode(prm, displayMode));
            }
        }

        /// <summary>
        /// Goes through changeModeToKantan, so the Junior NISA check applies.
        /// </summary>
        [Serializable]
        internal sealed class SwitchToKantanMode : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal SwitchToKantanMode(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                SettingUtil.changeModeToKantan(prm);
                return null;
            }
        }

        /// <summary>
        /// Switches straight to DisplayMode.Default with no account check.
        /// </summary>
        [Serializable]
        internal sealed class SwitchToNormalMode : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal SwitchToNormalMode(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                SettingUtil.changeMode(prm, DisplayMode.Default);
                return null;
            }
        }

        /// <summary>
        /// Used only by the simple menu's mail item.
        /// </summary>
        [Serializable]
        internal sealed class ShowSimpleMailSettingPopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowSimpleMailSettingPopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new SimpleMailSettingVM()));
                return null;
            }
        }

        /// <summary>
        /// Used by the dividend-receipt item in the default menu.
        /// </summary>
        [Serializable]
        internal sealed class ShowDividedReceiveSettingPopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowDividedReceiveSettingPopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new DividedReceiveSettingVM()));
                return null;
            }
        }

        /// <summary>
        /// Used by the commission-course item in the default menu.
        /// </summary>
        [Serializable]
        internal sealed class ShowAccountCommissionPopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowAccountCommissionPopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new AccountCommissionSettingVM()));
                return null;
            }
        }

        /// <summary>
        /// Used by the default menu's mail item; it builds the same MailSettingVM(null) popup as
        /// ShowMailSettingPopup.
        /// </summary>
        [Serializable]
        internal sealed class ShowMailNoticePopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowMailNoticePopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new MailSettingVM(null)));
                return null;
            }
        }

        /// <summary>
        /// Shown only when the account has JrNISAKouzaKaisetsu set.
        /// </summary>
        [Serializable]
        internal sealed class ShowJrNisaPopup : FSharpFunc<Unit, Unit> {
           public SettingMenuPrm prm;
           [System.Diagnostics.DebuggerNonUserCodeAttribute()]
           internal ShowJrNisaPopup(SettingMenuPrm prm) {
              this.prm = prm;
           }
           public override Unit Invoke(Unit unitVar0) {
                GlobalDef.postVMsg(prm.Sender, ViewMessage.NewVMShowAsPopup(new SetJrNISAVM()));
                return null;
            }
        }

        /// <summary>
        /// Picks the menu by comparing the raw int in DispModeSub with Kantan; every other value
        /// gets the default menu.
        /// </summary>
        internal static class SettingMenuDispatcher {
            internal static SectionVM[] Invoke(SettingMenuPrm prm) {
                return (prm.DispModeSub.Value == (int) DisplayMode.Kantan ? simpleSettingMenu(prm) : defSettingMenu(prm));
            }
        }
    }

}
