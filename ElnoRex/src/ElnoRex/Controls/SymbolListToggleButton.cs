/*
 * A XAML-compiled content view whose whole appearance and behaviour come from its markup, which
 * the constructor loads through InitializeComponent.
 */
namespace ElnoRex.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Utils;
using MELSALIN;

using AppCommon.Views;
using MELSALIN.Model;
using AppCommon.Converters;
using FFImageLoading.Forms;
using static MELSALIN.Model.ModelCommonUtil;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SymbolListToggleButton : ContentView
{
	public SymbolListToggleButton()
	{
		InitializeComponent();
	}
}
