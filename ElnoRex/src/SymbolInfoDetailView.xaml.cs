/*
 * Code-behind for a Xamarin.Forms content view whose XAML is compiled at build time; its
 * constructor does nothing but call LogViewInit.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using System.Reactive.Linq;
using Microsoft.FSharp.Core;
namespace ElnoRex.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SymbolInfoDetailView : ContentView
	{
		public SymbolInfoDetailView() => LogViewInit();
    }
}
