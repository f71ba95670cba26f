/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Disposables;
using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ShikihoCorpActView : ContentView
  {
    public ShikihoCorpActView()
    {
		// Builds the XAML-defined children; named elements stay null until this runs.
		InitializeComponent();
    }
  }
}
