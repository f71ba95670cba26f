/*
 * A XAML-defined content view whose constructor builds its controls from markup compiled at build
 * time.
 */
namespace ElnoRex.Views.SymbolInfo {
    using Xamarin.Forms;
    using AppCommon;
    using AppCommon.Controls;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SILEView : ContentView {
        public SILEView() {
            // Controls declared in the XAML are created here, so they are null before this call.
            this.InitializeComponent();
        }
    }
}
