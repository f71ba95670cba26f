/*
 * Shows a login prompt only while the current user is not an account user, and its button opens
 * the login popup with this view's binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.FSharp.Core;

using MELSALIN.Model;
using static MELSALIN.Model.CommonServices;
using AppCommon.Util;

namespace ElnoRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NeedLoginView : ContentView
    {
        public NeedLoginView() {
            InitializeComponent();
            var loginMgr = MELSALIN.Services.resolve<ILoginMgr>();
            // Checked once, at construction.
            this.IsVisible = true != ModelCommonUtil.isAccUser(loginMgr.CurrentUser);
        }

        void Button_OnClicked(object sender, EventArgs e) {
            // The returned task is not awaited, so the handler returns immediately.
            FSharpUtil.StartAsTask(LoginUtil.showLoginVMAsPopup<object>(this.BindingContext));
        }
    }
}
