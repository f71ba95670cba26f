using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PL_Trading.Chart.Core;
using PL_ChartWrap.Core;
using AppCommon;
using MELSALINViewModel;
using System.Reactive.Linq;
using ElnoRex.Core.ViewModel;
using Microsoft.FSharp.Core;
namespace ElnoRex.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SymbolInfoDetailView : ContentView
	{
		/// <summary>
		/// The constructor only runs LogViewInit, so any other start-up work must be added
		/// alongside that call.
		/// </summary>
		public SymbolInfoDetailView() => LogViewInit();
    }
}
