/*
 * Code-behind for a Xamarin.Forms view that loads its compiled XAML layout and clears a list's
 * selection as soon as one is made.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SymbolCodeChangeView : ContentView
    {
        public SymbolCodeChangeView ()
        {
			InitializeComponent ();
        }
        /// <summary>
        /// Clearing SelectedItem raises this event once more with null, and setting null again
        /// changes nothing, so rows never stay highlighted.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
	}
}
