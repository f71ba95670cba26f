/*
 * Content view whose list selections are cleared as soon as they are made, so no row stays
 * highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    // 上場廃止銘柄表示
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DelistedSymbolView : ContentView {

        public DelistedSymbolView() {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing SelectedItem re-raises this event with a null item; setting null again changes
        /// nothing, so it does not loop.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
