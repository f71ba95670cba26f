/*
 * Xamarin.Forms content view whose layout comes from its paired XAML.
 */
using System.Reactive.Linq; 

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElnoRex.Views.OrderPanels
{	
	public partial class PosSumView : ContentView
	{
		public PosSumView ()
		{
			// Loads the XAML layout into this view.
			InitializeComponent ();
		}
		
	}
}
