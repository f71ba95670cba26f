/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time; the
 * constructor just loads that layout.
 */
namespace ElnoRex.Views
{
	using System.Reactive.Linq;
	using System.Reactive.Disposables;
	using System.Runtime.CompilerServices;
	
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
    
	using AppCommon;
	using AppCommon.Controls;
	using AppCommon.Views;

	using ElnoRex;
	using ElnoRex.Controls;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SymbolDetailPageView : SymbolDetailPageViewBase
	{
		public SymbolDetailPageView ()
		{
            // Builds the controls declared in the XAML, so named elements are null until this call
            // has run.
            this.InitializeComponent();
        }
    }
}
