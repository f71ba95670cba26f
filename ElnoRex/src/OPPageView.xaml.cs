/*
 * Builds the page's XAML layout and hands its viewContainerWH element to the base class as
 * ContainerWH.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OPPageView : AppCommon.Views.OPPageViewBase
    {
        public override AppCommon.Views.IContainerView ContainerWH => viewContainerWH;

        public OPPageView()
        {
            InitializeComponent();
        }
    }
}
