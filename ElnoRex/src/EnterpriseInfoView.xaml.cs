/*
 * Code-behind for a Xamarin.Forms view that loads its XAML layout and clears list selection right
 * after each tap.
 */
using Xamarin.Forms;
using AppCommon.Converters;

namespace ElnoRex.Views
{
	public partial class EnterpriseInfoView : ContentView
	{
		public EnterpriseInfoView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The sender is cast to ListView, so this handler must only be attached to a ListView's
		/// item-selected event.
		/// </summary>
		protected void ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Xamarin Formsでは、Listをタップ時に背景色が白色にハイライトされるので、その動作をキャンセルさせる
			((ListView)sender).SelectedItem = null;
		}
	}
}
