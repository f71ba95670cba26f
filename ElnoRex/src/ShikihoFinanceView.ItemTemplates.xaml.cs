/*
 * Builds, in code, two item templates for the finance view, each a grid whose labels bind to
 * indexer keys on the item's KV property, with a one-unit separator row below. Styles come from
 * FindStyle, which is looked up again each time a template builds an item.
 */
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
	/** 業績 */
	public partial class ShikihoFinanceView : ContentView {

		/// <summary>
		/// Looks in the view's own resources first, then the application's, and returns null when
		/// neither has the key.
		/// </summary>
		private Style FindStyle(string key) {
			object value;
			// A local entry under the key stops the search even if it is not a Style, so the
			// result is then null rather than the application's style.
			if (this.Resources != null && this.Resources.TryGetValue(key, out value)) {
				return value as Style;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
				return value as Style;
			}
			return null;
		}

		/// <summary>
		/// Two equal star columns put the title on the left and the value on the right; row 1 holds
		/// the separator.
		/// </summary>
		private DataTemplate CreateKeyValueItemTemplate() {
			return new DataTemplate(() => {
				var grid = new Grid {
					MinimumHeightRequest = 50d,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var header = new Grid();
				// A dynamic resource, so the background follows later changes to that resource
				// key.
				header.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
				grid.Children.Add(header);

				var title = new Label {
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Style = FindStyle("Title_Label"),
				};
				Grid.SetColumn(title, 0);
				// Binds through the KV indexer, so the displayed text is whatever the item holds
				// under the "Title" key.
				title.SetBinding(Label.TextProperty, "KV.[Title]");
				grid.Children.Add(title);

				var value = new Label {
					HorizontalOptions = LayoutOptions.EndAndExpand,
				};
				Grid.SetColumn(value, 1);
				value.SetBinding(Label.TextProperty, "KV.[Value]");
				grid.Children.Add(value);

				var separator = new SeparaterView {
					HeightRequest = 1d,
					Style = FindStyle("HSep"),
				};
				Grid.SetRow(separator, 1);
				// Spans both columns so the line runs the full row width.
				Grid.SetColumnSpan(separator, 2);
				grid.Children.Add(separator);

				return grid;
			});
		}

		/// <summary>
		/// Puts one period's figures in columns 0 to 3, with the separator spanning all four in the
		/// one-unit row beneath.
		/// </summary>
		private DataTemplate CreatePeriodItemTemplate() {
			return new DataTemplate(() => {
				var grid = new Grid();
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

				var period = new Label { HorizontalOptions = LayoutOptions.Start };
				Grid.SetColumn(period, 0);
				period.SetBinding(Label.TextProperty, "KV.[Period]");
				grid.Children.Add(period);

				var sales = new Label { HorizontalOptions = LayoutOptions.End };
				Grid.SetColumn(sales, 1);
				sales.SetBinding(Label.TextProperty, "KV.[Sales]");
				grid.Children.Add(sales);

				var opeProfit = new Label { HorizontalOptions = LayoutOptions.End };
				Grid.SetColumn(opeProfit, 2);
				opeProfit.SetBinding(Label.TextProperty, "KV.[OpeProfit]");
				grid.Children.Add(opeProfit);

				var ordProfit = new Label { HorizontalOptions = LayoutOptions.End };
				Grid.SetColumn(ordProfit, 3);
				ordProfit.SetBinding(Label.TextProperty, "KV.[OrdProfit]");
				grid.Children.Add(ordProfit);

				var separator = new SeparaterView {
					HeightRequest = 1d,
					Style = FindStyle("HSep"),
				};
				Grid.SetRow(separator, 1);
				Grid.SetColumnSpan(separator, 4);
				grid.Children.Add(separator);

				return grid;
			});
		}
	}
}
