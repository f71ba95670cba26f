/*
 * Composite view whose list clears its own selection after each pick, so rows never stay
 * highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ChangedListingSymbolView : ContentView {
        public ChangedListingSymbolView ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Clearing the selection raises this handler again with a null item, which is harmless
        /// because it only resets to null.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null; // 選択状態解除
        }
    }
}
