/*
 * Loads the compiled XAML view and clears a ListView's selection after each pick.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupervisionSymbolView : ContentView
	{
		public SupervisionSymbolView ()
		{
			InitializeComponent ();
		}
		/// <summary>
		/// The sender must be a ListView, because any other sender fails the cast.
		/// </summary>
		void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}
	}
}
