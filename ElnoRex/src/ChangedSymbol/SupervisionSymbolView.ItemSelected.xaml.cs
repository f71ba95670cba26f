/*
 * Code-behind that builds the compiled XAML layout and unhighlights each list row once it is
 * tapped.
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
        /// Clearing the selection raises this event again with null, and reassigning null then
        /// changes nothing.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
