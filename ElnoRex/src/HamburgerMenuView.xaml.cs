/*
 * Builds the menu from XAML and binds it to a view model that receives the tabbed flag and close
 * callback, then initializes that view model.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class HamburgerMenuView : ContentView, IOnClose
    {
		public HamburgerMenuView (bool asTabbedHamburger, Func<bool, Task> closeF)
		{
			var tempVM = new HamburgerMenuVM(asTabbedHamburger, closeF);
			this.InitializeComponent ();

			this.BindingContext = tempVM;
			tempVM.Initialize();
		}

		public void OnClose()
		{

		}

    }
}
