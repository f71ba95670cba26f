/*
 * Holds F# function objects (FSharpFunc subclasses) that supply the commands and row list of the
 * simple "more" page view model. Most capture one or two values in fields and act on them when
 * invoked: posting a view message, showing an alert, switching display mode, logging out, opening
 * a popup or a browser URL. RebuildMoreRowsAction refills the page's row list for a given user,
 * building the normal-mode switch from setting parameters. Those parameters come from a curried
 * factory that BuildSettingMenuFromUserFunc and BuildSettingMenuPrmFunc adapt from an
 * object-taking function. Every Unit-returning Invoke returns null, which is how F# represents the
 * unit value.
 */
using System;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using ElnoRex.FS;
using SettingMenuPrm = MELSALIN.Model.SettingUtil.SettingMenuPrm;
using MR = Microsoft.FSharp.Core;
using Microsoft.FSharp.Core;

namespace App.OrderFlow
{
    internal static class MorePageCommands
    {
        /// <summary>
        /// Binds a fixed view model so that applying the function to a ViewMessage posts that
        /// message through GlobalDef.postVMsg for that view model.
        /// </summary>
        [Serializable]
        internal sealed class PostViewMessageFunc : MR.FSharpFunc<ViewMessage, global::Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleMorePageVM sender;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PostViewMessageFunc(ElnoRex.FS.SimpleMorePageVM sender)
            {
                this.sender = sender;
            }

            public override global::Microsoft.FSharp.Core.Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<ElnoRex.FS.SimpleMorePageVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }
        /// <summary>
        /// Ignores its argument and immediately shows a fixed alert with a single OK button; the
        /// text directs the user to switch to normal mode for this operation.
        /// </summary>
        [Serializable]
        internal sealed class OddLotAlertAction : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal OddLotAlertAction() { }

            public override Microsoft.FSharp.Core.Unit Invoke(object _arg3)
            {
                ViewInteraction.showAlertImmediate("ノーマルモードに切り替えを行い、単元未満買取請求を行ってください", "OK");
                return null;
            }
        }
        /// <summary>
        /// Same pattern as OddLotAlertAction, with a different alert text.
        /// </summary>
        [Serializable]
        internal sealed class AccountCloseAlertAction : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal AccountCloseAlertAction() { }

            public override Microsoft.FSharp.Core.Unit Invoke(object _arg4)
            {
                ViewInteraction.showAlertImmediate("ノーマルモードに切り替えを行い、口座解約を行ってください", "OK");
                return null;
            }
        }

        /// <summary>
        /// Narrows the input type of InnerFunc from object to SimpleMorePageVM by upcasting the
        /// argument before delegating, so an object-taking function fits where a view-model-taking
        /// one is expected.
        /// </summary>
        [Serializable]
        internal sealed class BuildSettingMenuPrmFunc : FSharpFunc<SimpleMorePageVM, SettingMenuPrm>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, SettingMenuPrm> InnerFunc;

            [System.Diagnostics.DebuggerNonUserCode]
            internal BuildSettingMenuPrmFunc(FSharpFunc<object, SettingMenuPrm> InnerFunc)
            {
                this.InnerFunc = InnerFunc;
            }

            public override SettingMenuPrm Invoke(SimpleMorePageVM arg20)
            {
                return InnerFunc.Invoke((object)arg20);
            }
        }


        /// <summary>
        /// Curried adapter: applying it to a User first applies UserFunc to that user, then wraps
        /// the resulting object-taking function in BuildSettingMenuPrmFunc, yielding a User -&gt;
        /// SimpleMorePageVM -&gt; SettingMenuPrm function.
        /// </summary>
        [Serializable]
        internal sealed class BuildSettingMenuFromUserFunc : FSharpFunc<User, FSharpFunc<SimpleMorePageVM, SettingMenuPrm>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<User, FSharpFunc<object, SettingMenuPrm>> UserFunc;

            [System.Diagnostics.DebuggerNonUserCode]
            internal BuildSettingMenuFromUserFunc(FSharpFunc<User, FSharpFunc<object, SettingMenuPrm>> UserFunc)
            {
                this.UserFunc = UserFunc;
            }

            public override FSharpFunc<SimpleMorePageVM, SettingMenuPrm> Invoke(User arg10)
            {
                FSharpFunc<object, SettingMenuPrm> a = UserFunc.Invoke(arg10);
                return new BuildSettingMenuPrmFunc(a);
            }
        }


        /// <summary>
        /// The SettingMenuPrm is captured when the row is built, so the mode change uses the
        /// parameters computed at that rebuild, not ones computed at click time.
        /// </summary>
        [Serializable]
        internal sealed class ChangeToNormalModeAction : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public SettingMenuPrm MenuParams;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ChangeToNormalModeAction(SettingMenuPrm MenuParams)
            {
                this.MenuParams = MenuParams;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(object _arg5)
            {
                ElnoRex.FS.SettingUtil.changeMode(MenuParams, ElnoRex.FS.DisplayMode.Default);
                return null;
            }
        }

        /// <summary>
        /// Its fields have no constructor and must all be assigned before Invoke runs, because each
        /// is dereferenced there.
        /// </summary>
        [Serializable]
        internal sealed class RebuildMoreRowsAction : FSharpFunc<User, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleMorePageVM @this;

            public FSharpRef<ElnoRex.FS.SimpleMorePageVM> this0;

            public ElnoRex.FS.SimpleMorePageRowVM toSLTOURow;

            public ElnoRex.FS.SimpleMorePageRowVM toCancelAccountRow;

            public FSharpFunc<User, FSharpFunc<SimpleMorePageVM, SettingMenuPrm>> MenuParamsFactory;

            public override Microsoft.FSharp.Core.Unit Invoke(User user)
            {
                this.@this._moreRows.Clear();
                // Applies the curried factory to both the user and the view model in one call;
                // CheckThis guards reading this0.contents, since that reference cell may still be
                // empty while the view model is being constructed.
                SettingMenuPrm a = FSharpFunc<User, SimpleMorePageVM>.InvokeFast<SettingMenuPrm>(MenuParamsFactory, user, LanguagePrimitives.IntrinsicFunctions.CheckThis<SimpleMorePageVM>(this0.contents));
                this.@this._moreRows.Add(this.@this.toNavRow("市場選択", "ForeignSettingView"));
                // Account users get the money-movement rows, the toSLTOURow row and the my-page
                // row before settings-related rows; for an AccUser the list ends with 16 rows, for
                // any other user with 9.
                if (user is User.AccUser)
                {
                    this.@this._moreRows.Add(this.@this.toNavRow("クイック入金", "NyukinTORVATRA"));
                    this.@this._moreRows.Add(this.@this.toNavRow("出金", "ShukkinIraiTORVATRA"));
                    this.@this._moreRows.Add(this.@this.toNavRow("振替入出金", "FurikaeNyushukkinTORVATRA"));
                    this.@this._moreRows.Add(this.@this.toNavRow("入出金履歴", "NyuuSyukkinSyoukaiTORVATRA"));
                    this.@this._moreRows.Add(this.@this.toNavRow("設定", "SettingView"));
                    this.@this._moreRows.Add(this.toSLTOURow);
                    this.@this._moreRows.Add(this.@this.toNavRow("マイページへ", "AccountInfoTORVATRA"));
                }
                else
                    this.@this._moreRows.Add(this.@this.toNavRow("設定", "SettingView"));
                // Built fresh on each rebuild so the command carries the parameters just computed
                // for this user.
                this.@this._moreRows.Add(new ElnoRex.FS.SimpleMorePageRowVM("ノーマルモードへ切替", VmUtil.toEverCmd((FSharpFunc<object, Microsoft.FSharp.Core.Unit>) new ChangeToNormalModeAction(a))));
                this.@this._moreRows.Add(this.@this.toOpenBrowserRow("株はじめてガイド", "https://stocks.example/start/guide/"));
                this.@this._moreRows.Add(this.@this.toOpenBrowserRow("クイックガイド", "https://stocks.example/tool/quick_guide/sp_easy/"));
                this.@this._moreRows.Add(this.@this.toOpenBrowserRow("操作マニュアル", "https://stocks.example/manual/sp_stock_easy.pdf"));
                this.@this._moreRows.Add(this.@this.toOpenBrowserRow("よくあるご質問", "https://stocks.example/support/faq/"));
                this.@this._moreRows.Add(this.@this.toOpenBrowserRow("利用規約", "https://stocks.example/app/sp/terms/"));
                // The cancel-account row is shared with every user type; only the final notice row
                // below depends on AccUser.
                this.@this._moreRows.Add(this.toCancelAccountRow);
                if (user is User.AccUser)
                    this.@this._moreRows.Add(this.@this.toOpenBrowserRow("ご注意事項", "https://stocks.example/app/sp/notice/"));
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and delegates to the view model's login manager.
        /// </summary>
        [Serializable]
        internal sealed class LogoutAction : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public ElnoRex.FS.SimpleMorePageVM @this;
            internal LogoutAction(ElnoRex.FS.SimpleMorePageVM @this) { this.@this = @this; }

            public override Microsoft.FSharp.Core.Unit Invoke(object _arg6)
            {
                this.@this._loginMgr.Logout();
                return null;
            }
        }

        /// <summary>
        /// On invoke, creates a new view model from vmKey each time and posts it as a popup through
        /// the page's own postVMsg, returning whatever that function returns.
        /// </summary>
        [Serializable]
        internal sealed class ShowVmPopupAction : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ElnoRex.FS.SimpleMorePageVM @this;

            public string vmKey;
            internal ShowVmPopupAction(ElnoRex.FS.SimpleMorePageVM @this, string vmKey) { this.@this = @this; this.vmKey = vmKey; }

            public override Microsoft.FSharp.Core.Unit Invoke(object _arg1)
            {
                return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(this.@this.createVm(vmKey)));
            }
        }

        /// <summary>
        /// Ignores its argument and opens the captured URL through navUtil.openURLByBrowser.
        /// </summary>
        [Serializable]
        internal sealed class OpenUrlAction : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            public string url;

            [System.Diagnostics.DebuggerNonUserCode]
            internal OpenUrlAction(string url)
            {
                this.url = url;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(object _arg2)
            {
                navUtil.openURLByBrowser.Invoke(url);
                return null;
            }
        }
    }
}
