/*
 * Content view that loads its compiled XAML layout on construction and clears a list's selection
 * right after each pick.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingDelaySymbolView : ContentView
    {
        public ListingDelaySymbolView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Clearing the selection lets the same row be picked again, because reselecting an
        /// already-selected item raises no change event.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
