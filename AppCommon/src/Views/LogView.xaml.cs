/*
 * Code-behind for a page view compiled from XAML; construction only loads its layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogView : PageViewBase
    {
        public LogView()
        {
            InitializeComponent();
        }
    }
}
