/*
 * Third walk-through page; it only loads its compiled XAML and adds no behavior to its
 * walk-through base view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkThrough3View : AppCommon.Views.WalkThroughViewBase
    {
        public WalkThrough3View()
        {
            InitializeComponent();
        }
    }
}
