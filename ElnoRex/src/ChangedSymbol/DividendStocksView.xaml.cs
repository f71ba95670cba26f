/*
 * A XAML-defined content view whose selection handler clears each ListView selection at once, so
 * no item stays selected.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DividendStocksView : ContentView
    {
        public DividendStocksView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing raises this event again with a null item, which just assigns null again.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
