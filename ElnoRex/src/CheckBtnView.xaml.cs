/*
 * Builds a button view from its XAML markup, then binds the base class's text and fill color
 * properties to app resource keys, so replacing those resources at runtime recolors the view.
 */
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBtnView : AppCommon.Views.OPTBtnViewBase
    {
        public CheckBtnView()
        {
            this.InitializeComponent();

            // Each property follows its resource key rather than holding a fixed value, so
            // changing the resource updates the view without recreating it.
            this.SetDynamicResource(AppCommon.Views.OPTBtnViewBase.NormalTxtColorProperty, "BtnTxtColor");
            this.SetDynamicResource(AppCommon.Views.OPTBtnViewBase.DisableTxtColorProperty, "BtnDisableTxtColor");

            this.SetDynamicResource(AppCommon.Views.OPTBtnViewBase.OnBtnColorProperty, "AccentColor");
            // The off fill and the background share one key, so they always change together.
            this.SetDynamicResource(AppCommon.Views.OPTBtnViewBase.OffBtnColorProperty, "ContentMainColor");
            this.SetDynamicResource(AppCommon.Views.OPTBtnViewBase.BackColorProperty, "ContentMainColor");
            this.SetDynamicResource(AppCommon.Views.OPTBtnViewBase.DisableBtnColorProperty, "AccentDisableColor");

        }
    }
}
