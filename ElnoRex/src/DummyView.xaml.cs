/*
 * Page view with no behaviour of its own; its constructor only loads the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    using AppCommon.Views;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DummyView : PageViewBase
    {
        public DummyView()
        {
            InitializeComponent();
        }
    }   
}
