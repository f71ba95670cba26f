/*
 * Builds, in code, the row template for a ranking list. Each row is a two-row grid: a data row
 * with rank, separator, symbol cell, current price cell and value with unit, above a one-unit
 * bottom line. Styles, converters, fonts and widths are fetched by key through FindStaticResource,
 * which searches this view's parent chain before the application resources. Tapping any row is
 * routed to TapGestureRecognizer_Tapped.
 */
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
	public partial class Ranking201View : RankingViewBase
	{
		private DataTemplate CreateRowTemplate()
		{
			// The factory runs for each cell the list creates, so every row gets its own grid, tap
			// recognizer, bindings and resource lookups.
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					StyleId = "_grid",
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					RowSpacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand,
				};
				// Row 0 holds the 64-unit data row and row 1 holds the 1-unit bottom line.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(64) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

				var tap = new TapGestureRecognizer();
				tap.Tapped += TapGestureRecognizer_Tapped;
				grid.GestureRecognizers.Add(tap);

				var dataGrid = new Grid();
				Grid.SetRow(dataGrid, 0);
				dataGrid.Style = (Style)FindStaticResource("Ranking_DataRowGrid");

				var numberColumn = new ColumnDefinition();
				// The width binds to the resource object itself (SelfPath), so the rank column
				// takes whatever value RankingNumberWidth holds.
				numberColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(Binding.SelfPath, source: FindStaticResource("RankingNumberWidth")));
				dataGrid.ColumnDefinitions.Add(numberColumn);
				// Column 1 holds the 1-unit vertical separator, and columns 2 to 4 split the
				// remaining width equally among symbol, price and value.
				dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
				dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var rankLabel = new Label();
				Grid.SetColumn(rankLabel, 0);
				rankLabel.FontFamily = (string)FindStaticResource("NumFontName");
				rankLabel.HorizontalOptions = LayoutOptions.Center;
				rankLabel.Style = (Style)FindStaticResource("LLabel");
				// The indexer path reads the "Rank" entry of the bound item's KV collection.
				rankLabel.SetBinding(Label.TextProperty, "KV.[Rank]");
				rankLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				rankLabel.VerticalOptions = LayoutOptions.Center;
				dataGrid.Children.Add(rankLabel);

				var columnSeparator = new SeparaterView();
				Grid.SetColumn(columnSeparator, 1);
				columnSeparator.Margin = new Thickness(0, 4);
				columnSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
				columnSeparator.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
				columnSeparator.VerticalOptions = LayoutOptions.Fill;
				dataGrid.Children.Add(columnSeparator);

				var symbolCell = new RankingSymbolCellView();
				Grid.SetRow(symbolCell, 0);
				Grid.SetColumn(symbolCell, 2);
				dataGrid.Children.Add(symbolCell);

				var curPriceCell = new RankingCellCurPriceView();
				Grid.SetColumn(curPriceCell, 3);
				dataGrid.Children.Add(curPriceCell);

				var valueGrid = new Grid
				{
					ColumnSpacing = 0,
					RowSpacing = 0,
				};
				Grid.SetColumn(valueGrid, 4);
				valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// The star column gives the value the leftover width, and the Auto column sizes to
				// the unit text, so the unit sits at the right edge beside the value.
				valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var valueLabel = new AdjustLabel();
				Grid.SetColumn(valueLabel, 0);
				valueLabel.HorizontalTextAlignment = TextAlignment.End;
				valueLabel.Style = (Style)FindStaticResource("Grid_Data_Value");
				// The outer row grid is passed as the converter parameter, so RankingConv receives
				// that row element along with the v1 value.
				valueLabel.SetBinding(Label.TextProperty, new Binding("KV.[v1]", converter: (IValueConverter)FindStaticResource("RankingConv"), converterParameter: grid));
				// The same v1 entry also sets the text color, through a separate converter.
				valueLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[v1]", converter: (IValueConverter)FindStaticResource("PMColorConv")));
				valueLabel.VerticalTextAlignment = TextAlignment.Center;
				valueGrid.Children.Add(valueLabel);

				var unitLabel = new Label();
				Grid.SetColumn(unitLabel, 1);
				unitLabel.Margin = new Thickness(0, 4);
				unitLabel.SetBinding(Label.FontSizeProperty, new Binding(Binding.SelfPath, source: FindStaticResource("SFont")));
				unitLabel.HorizontalTextAlignment = TextAlignment.End;
				unitLabel.Style = (Style)FindStaticResource("Ranking_Data_Unit");
				unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
				unitLabel.VerticalTextAlignment = TextAlignment.Center;
				valueGrid.Children.Add(unitLabel);

				dataGrid.Children.Add(valueGrid);
				grid.Children.Add(dataGrid);

				var bottomLine = new SeparaterView();
				Grid.SetRow(bottomLine, 1);
				// Unlike the column separator's dynamic resource, this color is read once when the
				// cell is created, so later changes to SeparateLineColor do not reach it.
				bottomLine.BackgroundColor = (Color)FindStaticResource("SeparateLineColor");
				bottomLine.HeightRequest = 1;
				grid.Children.Add(bottomLine);

				return new ViewCell { View = grid };
			});
		}

		/// <summary>
		/// Returns the first match, starting at this view and walking up through each parent, then
		/// Application.Current. It returns null when no match exists, so the Style and string casts
		/// in the template then yield null.
		/// </summary>
		private object FindStaticResource(string key)
		{
			for (Element element = this; element != null; element = element.Parent)
			{
				// Only VisualElement ancestors expose Resources here, so other elements in the
				// chain are passed over.
				if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
					return value;
			}
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue;
			return null;
		}
	}
}
