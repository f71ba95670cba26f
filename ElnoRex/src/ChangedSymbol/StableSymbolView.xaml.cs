/*
 * Xamarin.Forms view that loads its compiled XAML and clears each list selection as soon as it is
 * made.
 */
namespace ElnoRex.Views.ChangedSymbol {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StableSymbolView : ContentView {
        public StableSymbolView() => this.InitializeComponent();

        /// <summary>
        /// Nulling SelectedItem removes the highlight, so a repeat tap on the same row is again a
        /// selection change.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
