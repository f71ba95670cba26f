/*
 * Code-behind for a compiled-XAML content view; its constructor sets up a button factory, then
 * loads the XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TradeHistoryRefineCondView : ContentView
	{
		private Func<object, View> _btnFactory;

		public TradeHistoryRefineCondView ()
		{
			// Each item passed in becomes a new CheckBtnView bound to that item.
			_btnFactory = (item) => new CheckBtnView() { BindingContext = item };
			InitializeComponent ();
		}
	}
}
