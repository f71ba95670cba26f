/*
 * A compiled-XAML view whose handler clears the sending ListView's selection, so tapped rows do
 * not stay selected.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Converters;
using AppCommon.Controls;

namespace ElnoRex.Views.ChangedSymbol
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ChangedCapitalSymbolView : ContentView
	{
    public ChangedCapitalSymbolView()
		{
			// Builds the XAML-defined controls; it must run before any named element is used.
			InitializeComponent();
		}

    // アイテム選択処理
    void ItemSelected(object sender,SelectedItemChangedEventArgs e)
    {
      (sender as ListView).SelectedItem = null;
    }

	}
}
