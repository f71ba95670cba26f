/*
 * Builds a compiled XAML content view and supplies a handler that clears a ListView's selection
 * each time it fires.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MergeredSymbolView : ContentView
    {
        public MergeredSymbolView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nulling the selection means no row stays marked as selected.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e) => ((ListView)sender).SelectedItem = null;
    }


}
