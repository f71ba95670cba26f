/*
 * Builds a view whose button factory turns each related-theme item into a rounded, theme-colored
 * button bound to the item's text and command.
 */
using MELSALIN.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views {
  [XamlCompilation(XamlCompilationOptions.Compile)]	
  public partial class RelatedThemeListView : RelatedThemeListViewBase {
	public override Grid SymbolLists  => _symbolLists;
    public RelatedThemeListView () {
			InitializeComponent ();
			_btnFactory = item => {
				// An item that is not a RelatedThemeListItem gives null here, so reading its Text
				// on the next line throws.
				var rtItem = item as RelatedThemeListItem;
				var btn = new Button {
					Text = rtItem.Text,
					Command = rtItem.Cmd
				};
				btn.SetDynamicResource (Button.TextColorProperty, "ContentMainColor");
				btn.SetDynamicResource (Button.BackgroundColorProperty, "AccentOffColor");
				btn.HeightRequest = 40;
				// Half the 40 height, so the button gets fully rounded ends.
				btn.BorderRadius = 20;
				return btn;
			};
		}
	}
}
