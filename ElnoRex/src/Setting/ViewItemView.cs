/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace ElnoRex.Views.Setting
{
    public partial class ViewItemView : ContentView
    {
        public ViewItemView()
        {
            // Loads the XAML-declared child elements.
            InitializeComponent();
        }
    }
}
