/*
 * Code-behind for a XAML view that clears a list's selection as soon as a row is picked, so no row
 * stays selected.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangedBusinessNameSymbolView : ContentView
    {
        public ChangedBusinessNameSymbolView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles a list's ItemSelected event; the cast assumes the sender is a ListView.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
