/*
 * Code-behind for a XAML ContentView whose markup is compiled at build time; the constructor only
 * builds the view from that markup.
 */
namespace ElnoRex.Views.SymbolInfo
{
    using AppCommon.Controls;
    using global::ElnoRex.Converters;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SILDView : ContentView {
        public SILDView() {
            InitializeComponent();
        }
    }
}
