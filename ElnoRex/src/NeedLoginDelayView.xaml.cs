/*
 * A view whose button handler passes the view's binding context to LoginUtil.showLoginVMAsPopup
 * and starts that call through FSharpUtil.StartAsTask, discarding the result, so the handler does
 * not wait for it.
 */
using System;

using Xamarin.Forms;
using AppCommon.Util;
using MELSALIN.Model;
using AppCommon;

namespace ElnoRex.Views {
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NeedLoginDelayView : ContentView {
        public NeedLoginDelayView() {
            InitializeComponent();
        }
        private void Button_OnClicked(object sender, System.EventArgs e) {
            FSharpUtil.StartAsTask(LoginUtil.showLoginVMAsPopup(base.BindingContext));
        }
    }
}
