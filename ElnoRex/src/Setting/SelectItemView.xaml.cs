/*
 * Code-behind for a XAML-compiled Xamarin.Forms content view with no added logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectItemView : ContentView
    {
        public SelectItemView()
        {
            // Builds the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
