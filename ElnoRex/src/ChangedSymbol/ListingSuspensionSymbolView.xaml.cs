/*
 * Compiled XAML content view whose list handler clears each selection at once, so no row stays
 * highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListingSuspensionSymbolView : ContentView
	{
		public ListingSuspensionSymbolView ()
		{
			InitializeComponent ();
		}

		void ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			var listView = (ListView)sender;
			// Clearing raises this event again with null, which just sets null again and stops
			// there.
			listView.SelectedItem = null;
		}
	}
}
