/*
 * Xamarin.Forms content view whose layout comes from XAML compiled at build time; construction
 * only loads it.
 */
namespace ElnoRex.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SimpleOrderRefineSearchView : global::Xamarin.Forms.ContentView {

        public SimpleOrderRefineSearchView() {
            // Builds the view's content from its XAML, so this must run before child elements are
            // used.
            this.InitializeComponent();
        }
    }
}
