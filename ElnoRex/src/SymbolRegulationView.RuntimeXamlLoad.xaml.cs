/*
 * Builds this view at runtime by parsing its XAML markup into the current instance.
 */
namespace ElnoRex.Views {
    using Xamarin.Forms.Xaml;
    
    
    public partial class SymbolRegulationView : AppCommon.Views.SymbolRegulationViewBase {
        
        private void __InitComponentRuntime() {
            // The passed type selects which XAML resource is located and applied.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml<SymbolRegulationView>(this, typeof(SymbolRegulationView));
        }
    }
}
