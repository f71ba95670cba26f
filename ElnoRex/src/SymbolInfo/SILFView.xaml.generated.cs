/*
 * A Xamarin.Forms content view whose XAML layout is compiled at build time and built on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.SymbolInfo
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SILFView : global::Xamarin.Forms.ContentView
    {
        public SILFView()
        {
            // Builds the XAML-declared children, which stay unavailable until this call returns.
            InitializeComponent();
        }
    }
}
