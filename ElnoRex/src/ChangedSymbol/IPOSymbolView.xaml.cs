/*
 * A Xamarin.Forms view built from compiled XAML; its handler clears a list's selection each time
 * an item is picked.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IPOSymbolView : ContentView
	{
		public IPOSymbolView ()
		{
			this.InitializeComponent ();
		}

        /// <summary>
        /// The sender must be a ListView, or the cast throws; the null reset fires this handler
        /// again, which changes nothing.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // ListViewの選択状態を解除
            ((ListView)sender).SelectedItem = null;
        }
    }
}
