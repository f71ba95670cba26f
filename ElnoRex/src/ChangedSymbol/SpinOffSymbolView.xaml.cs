/*
 * Content view from compiled XAML whose handler clears a list's selection right after an item is
 * picked.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpinOffSymbolView : ContentView {
        public SpinOffSymbolView ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Sender must be a ListView, or the cast throws.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            ((ListView)sender).SelectedItem = null;
        }

    }
}
