/*
 * Reapplies the page's padding from UIUtil.GetRotetoSafeAreaInset whenever the page is resized and
 * again after each layout pass, so both triggers share one update path.
 */
using System;
using AppCommon;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class ChartSeleIndSettingPageView : ChartSeleIndSettingPageBase
    {
        public ChartSeleIndSettingPageView()
        {
            InitializeComponent();

            SizeChanged += ChartSeleIndSettingPageView_SizeChanged;
        }

        void ChartSeleIndSettingPageView_SizeChanged(object sender, EventArgs e)
        {
            SetVisible();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            SetVisible();
        }

        public void SetVisible()
        {
            // This is public, so other code can reapply the padding outside the size and layout
            // triggers.
            this.Padding = UIUtil.GetRotetoSafeAreaInset( this, Application.Current.Resources);
        }
    }
}
