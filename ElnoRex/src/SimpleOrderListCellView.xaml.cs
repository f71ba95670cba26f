/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleOrderListCellView : ContentView
    {
        public SimpleOrderListCellView()
        {
            // Builds the children declared in the XAML; without this call the view shows nothing.
            this.InitializeComponent();
        }
    }
}
