/*
 * Code-behind for a page whose XAML is compiled at build time, extending a shared base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecialBenefitPageView : AppCommon.Views.SpecialBenefitPageViewBase
    {
        public SpecialBenefitPageView()
        {
            // Builds the controls declared in the XAML; they cannot be used before this runs.
            InitializeComponent();
        }
    }
}
