/*
 * On Android, a link ending in ".pdf" is handed to openURLByBrowser while the web view's own
 * navigation goes on, since e.Cancel is not set.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;
using static MELSALIN.Model.navUtil;


namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationDetailView : ContentView
    {

        public InformationDetailView()
        {
            InitializeComponent();

            // Subscribe after InitializeComponent, because _webView is only assigned by that call.
            _webView.Navigating += _webView_Navigating;

        }

        private void _webView_Navigating(object sender, WebNavigatingEventArgs e)
        {

            if (Device.RuntimePlatform == "Android")
            {
                // The suffix check is case-sensitive, so "report.PDF" does not match.
                if (e.Url.EndsWith(".pdf"))
                {
                    openURLByBrowser.Invoke(e.Url);
                }
            }

        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is InformationDetailVM viewModel))
            {
                return;
            }

        }

    }
}
