/*
 * A page whose navigation-item color reset also activates its binding context when that context is
 * a VisualClosingVM.
 */
using AppCommon.Controls;
using AppCommon.Views;
using MELSALIN.Model.Core;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewByUrlView : PageViewBase
    {
        public WebViewByUrlView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        public override void ResetNaviItemColor()
        {
            base.ResetNaviItemColor();

            // Any other or missing binding context casts to null, so the null-conditional call
            // skips activation rather than throwing.
            var visualClosingVM = BindingContext as VisualClosingVM;
            visualClosingVM?.OnActivate();
        }
    }
}
