/*
 * A Xamarin.Forms content view whose layout comes from XAML compiled at build time.
 */
namespace ElnoRex.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockPriceAnalysisAllCompView : Xamarin.Forms.ContentView {
        public StockPriceAnalysisAllCompView() {
            // Builds the XAML-defined content; XAML-named fields stay null until this runs.
            InitializeComponent();
        }
    }
}
