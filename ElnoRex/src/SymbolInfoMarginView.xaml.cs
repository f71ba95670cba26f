/*
 * Xamarin.Forms content view whose visual tree comes from XAML markup.
 */
namespace ElnoRex.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class SymbolInfoMarginView : ContentView
    {
        public SymbolInfoMarginView()
        {
            // Loads the XAML-defined child elements.
            InitializeComponent();
        }
    }
}
