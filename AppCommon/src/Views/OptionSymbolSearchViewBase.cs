/*
 * Abstract content view whose list handler clears each selection immediately, so any row can be
 * tapped again.
 */
using Xamarin.Forms;
namespace AppCommon.Views
{
    public abstract class OptionSymbolSearchViewBase : ContentView
	{
		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null; // de-select the row
        }
    }
}
