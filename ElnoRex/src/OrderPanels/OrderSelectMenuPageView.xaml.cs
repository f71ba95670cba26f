/*
 * Code-behind for a XAML-compiled Xamarin.Forms ContentView that adds no behaviour beyond loading
 * its markup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderSelectMenuPageView : ContentView
	{
        public OrderSelectMenuPageView()
        {
            // Builds the elements declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }

        void DummyCmd(object sender, EventArgs e)
        {

        }
	}
}
