/*
 * Code-behind for a page whose XAML markup is compiled at build time and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationDetailIndividualPageView : InformationDetailIndividualPageViewBase
    {
        public InformationDetailIndividualPageView()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
