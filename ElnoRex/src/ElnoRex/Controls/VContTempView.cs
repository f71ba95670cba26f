/*
 * A XAML-compiled subclass of ViewContainerTempView whose content is defined in markup, and the
 * constructor only loads it.
 */
namespace ElnoRex.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Utils;
using MELSALIN;
using AppCommon.Views;
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VContTempView : ViewContainerTempView
{
	public VContTempView()
	{
		InitializeComponent();
	}
}
