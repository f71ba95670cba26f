/*
 * Builds, in code, the view for one list item: a two-column grid with a title on the left and a
 * value plus unit on the right, then a one-unit-high separator below. Labels are bound to keyed
 * entries of the item's KV, and styles and font sizes come from resources.
 */
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountPLPageView : AppCommon.Views.AccountPLPageViewBase
	{

		/// <summary>
		/// Checks the page's own resources before the application's, so a page-level key wins.
		/// Returns null if neither has the key.
		/// </summary>
		private object FindStaticResource (string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue (key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null
				&& Application.Current.Resources.TryGetValue (key, out value))
				return value;
			return null;
		}

		private View CreateItemTemplateContent ()
		{
			var root = new StackLayout {
				Margin = new Thickness (0),
				Padding = new Thickness (0),
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
			};

			var grid = new Grid {
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			// Star widths split the row 5:8. For example, 260 units of width gives the title
			// column 100 and the value column 160.
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (5, GridUnitType.Star) });
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (8, GridUnitType.Star) });

			// With no column set, this background sits in column 0 only. It is added first so it
			// draws beneath the title.
			var headerBackground = new Grid ();
			headerBackground.SetDynamicResource (VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
			grid.Children.Add (headerBackground);

			var titleLabel = new AdjustLabel {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = (Style)FindStaticResource ("Title_Label"),
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			Grid.SetColumn (titleLabel, 0);
			// Indexer binding: the item's KV must accept the key "Title".
			titleLabel.SetBinding (Label.TextProperty, "KV.[Title]");
			grid.Children.Add (titleLabel);

			var valueStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
			};
			Grid.SetColumn (valueStack, 1);

			// "MFont" must resolve to a double, because the cast throws on null or any other type.
			var valueLabel = new AdjustLabel {
				FontSize = (double)FindStaticResource ("MFont"),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			valueLabel.SetBinding (Label.TextProperty, "KV.[Value]");
			valueStack.Children.Add (valueLabel);

			var unitLabel = new Label {
				FontSize = (double)FindStaticResource ("MFont"),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			unitLabel.SetBinding (Label.TextProperty, "KV.[Unit]");
			valueStack.Children.Add (unitLabel);

			grid.Children.Add (valueStack);
			root.Children.Add (grid);

			var separator = new SeparaterView {
				HeightRequest = 1,
			};
			// Dynamic resource, so the separator color follows later changes to
			// "SeparateLineColor".
			separator.SetDynamicResource (VisualElement.BackgroundColorProperty, "SeparateLineColor");
			root.Children.Add (separator);

			return root;
		}
	}
}
