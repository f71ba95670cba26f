/*
 * Shows the login page in a web view whose URL follows the current color pattern, and passes
 * deposit events from the bound view model's AppsFlyer model to the platform AppsFlyer service.
 * When a binding context arrives, the URL is set and OnAppsFlyerEvent is subscribed, and Dispose
 * detaches both event handlers.
 */
using AppCommon.Utils;
using AppCommon.Views;
using Microsoft.FSharp.Control;
using System.Collections.Generic;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPageView : LoginPageViewBase, System.IDisposable
    {
        public LoginPageView()
        {
            this.InitializeComponent();
        }

        private void ColorPatternUtil_ColorPatternChanged(
            string name,
            Dictionary<string, Color> pattern)
        {
            // Reloads the page so its background matches the new pattern; SetUrl reads
            // ColorPatternUtil.Current rather than these arguments.
            SetUrl();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext != null)
            {
                this.SetUrl();
                LoginVM vm = this.BindingContext as LoginVM;
                AppsFlyerVM av = vm.AppsFlyerVM;
                av.AppsFlyerEvt += new FSharpHandler<EvtAppsFlyerAPI>(this.OnAppsFlyerEvent);
            }
        }

        private void OnAppsFlyerEvent(
            object sender,
            EvtAppsFlyerAPI e)
        {
            if (e.AFNyukin == true)
            {
                AppCommon.IAppsFlyerEvent af = DependencyService.Get<AppCommon.IAppsFlyerEvent>(DependencyFetchTarget.GlobalInstance);
                af.EventLog("入出金ー入金済");

                // The binding context is read again at event time and null-checked, since it may
                // have changed after the handler was attached.
                LoginVM vm = this.BindingContext as LoginVM;
                if (vm != null)
                {
                    AppsFlyerVM av = vm.AppsFlyerVM;
                    av.SetAFFirstSendNyukin();
                }
            }
        }

        private void SetUrl()
        {
            // Only the exact value "Dark" adds the dark background query, and any other pattern
            // loads the plain URL.
            _webview.Source = ColorPatternUtil.Current == "Dark" ? 
                "https://securities.example/app/sp/login/?bg=dark" : 
                "https://securities.example/app/sp/login/";
        }

        public void Dispose()
        {
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
            var vm = this.BindingContext as LoginVM;
            if ( vm != null )
            {
                var av = vm.AppsFlyerVM;
                if ( av != null )
                {
                    // A newly built handler still detaches the earlier one, because delegates
                    // compare equal when their target and method match.
                    av.AppsFlyerEvt -= new FSharpHandler<EvtAppsFlyerAPI>(this.OnAppsFlyerEvent);
                }
            }
        }
    }
}
