/*
 * Builds a compiled XAML view and clears a list's selection whenever the list wired to this
 * handler reports one.
 */
using AppCommon.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangedUnitSymbolView
    {

        public ChangedUnitSymbolView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sender must be a ListView; resetting SelectedItem to null lets the same row be selected
        /// again.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e){
            ((ListView)sender).SelectedItem = null;
        }

    }



}
