/*
 * Defines a Xamarin.Forms content view whose layout comes from its XAML, compiled at build time.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Disposables;




namespace ElnoRex.Views.OrderPanels
{
	//==========================================================
	//	ordering panel 
	//
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class E0011View : ContentView
	{
		public E0011View ()
		{
			// Builds the XAML-declared children; named elements stay unset until this runs.
			this.InitializeComponent ();
		}
	}
}
