/*
 * A label styled as a tab, with centred text on the theme's content background and a 2-unit
 * margin. Its text, colour, opacity and visibility follow a view model through an
 * OPTBtnViewHelper.
 */
namespace ElnoRex.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Utils;
using MELSALIN;

using AppCommon.Views;
    public class TabButton : AdjustLabel
{
	OPTBtnViewHelper _helper;
	public TabButton() 
	{
		this.SetDynamicResource(BackgroundColorProperty,"ContentBgColor");
		this.Margin = new Thickness(2);
		this.HorizontalTextAlignment = TextAlignment.Center;
		this.VerticalTextAlignment = TextAlignment.Center;
		// Each callback receives the view model, which may be null. A null model gives an empty,
		// hidden, 0.8-opacity label in the main colour, and the accent colour appears only when
		// OnSub is true.
		_helper = new OPTBtnViewHelper(this)
		{
			OnChanged = (vm) =>
				this.TextColor = (vm != null && vm.OnSub.Value) ? "AccentColor".ToColor() : "ContentMainColor".ToColor(),
			EnableChanged = (vm) =>
				this.Opacity = (vm != null && vm.EnableSub.Value) ? 1f : 0.8f,
			VisibleChanged = (vm) =>
				this.IsVisible = (vm == null) ? false : vm.VisibleSub.Value,
			NameChanged = (vm) =>
				this.Text = (vm == null) ? "" : vm.NameSub.Value,
			IsEnableTapImpl = true,
		};
	}
}
