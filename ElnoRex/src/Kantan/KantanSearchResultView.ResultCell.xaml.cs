/*
 * Builds a list cell with two card frames side by side, each bound to its own item on the row's
 * binding context, so one row shows two results. Both frames share a control template and open the
 * detail view when tapped.
 */
using AppCommon.Controls;
using AppCommon.Views;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static AppCommon.Views.StatefulViewBase;

namespace ElnoRex.Views.Kantan {
	public partial class KantanSearchResultView : PageViewBase {
		private object LoadResultCell() {
			var cell = new ViewCell();
			var grid = new Grid();
			grid.Margin = new Thickness(0);
			// The resource must exist: a null lookup result cannot be unboxed to Color.
			grid.BackgroundColor = (Color)FindStaticResource("NavBarBgColor");
			grid.ColumnSpacing = 0;
			grid.RowSpacing = 0;
			grid.VerticalOptions = LayoutOptions.FillAndExpand;

			var leftFrame = CreateResultFrame("CellL");
			grid.Children.Add(leftFrame);

			var rightFrame = CreateResultFrame("CellR");
			Grid.SetColumn(rightFrame, 1);
			// The right card shows only while the row's VisibleSub.Value is true.
			rightFrame.SetBinding(VisualElement.IsVisibleProperty, "VisibleSub.Value");
			grid.Children.Add(rightFrame);

			cell.View = grid;
			return cell;
		}

		private ShadowFrame CreateResultFrame(string contextPath) {
			var frame = new ShadowFrame();
			frame.SetValue(View.MarginProperty, new Thickness(10));
			frame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
			// The path is resolved against the cell's context, so each frame gets its own item.
			frame.SetBinding(BindableObject.BindingContextProperty, contextPath);
			frame.ControlTemplate = (ControlTemplate)FindStaticResource("cellTempl");
			frame.SetValue(Frame.CornerRadiusProperty, 20f);
			var tap = new TapGestureRecognizer();
			tap.Tapped += ToDetail;
			frame.GestureRecognizers.Add(tap);
			return frame;
		}

		private object FindStaticResource(string key) {
			// Page resources take priority over application resources; null means neither has the
			// key.
			if (Resources != null && Resources.TryGetValue(key, out var value)) {
				return value;
			}
			var appResources = Application.Current?.Resources;
			if (appResources != null && appResources.TryGetValue(key, out value)) {
				return value;
			}
			return null;
		}
	}
}
