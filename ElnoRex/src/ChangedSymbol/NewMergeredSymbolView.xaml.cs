/*
 * Code-behind for a compiled XAML view that builds its markup and clears a list's selection
 * whenever the list reports one.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewMergeredSymbolView : ContentView {
        public NewMergeredSymbolView() {
            InitializeComponent();
        }

        void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            var lv = (ListView)sender;
            // Resetting to null leaves no row highlighted, so tapping the same row again registers
            // as a new selection.
            lv.SelectedItem = null;
        }
    }
}
