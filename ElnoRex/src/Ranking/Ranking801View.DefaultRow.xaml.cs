/*
 * Builds the row template for a ranking list. Each row is a 64-unit-high grid of cells above a
 * 1-unit bottom line. The cells hold a rank number, a vertical divider, a symbol cell, a
 * current-price cell and a value with its unit, and the labels bind to entries of the item's KV
 * indexer. Styles, fonts and converters come from LookupStaticResource, which searches the element
 * tree before the application resources. Taps anywhere on a row are routed to
 * TapGestureRecognizer_Tapped.
 */
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex;

namespace ElnoRex.Views.Ranking
{
	public partial class Ranking801View : RankingViewBase
	{


		private DataTemplate CreateRankingItemTemplate()
		{
			// The factory runs once for each realized row, so every row gets its own controls and
			// its own tap recognizer.
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					RowSpacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(64) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += TapGestureRecognizer_Tapped;
				grid.GestureRecognizers.Add(tapGesture);

				var rowGrid = new Grid
				{
					Style = (Style)LookupStaticResource("Ranking_DataRowGrid")
				};
				Grid.SetRow(rowGrid, 0);

				var numberColumn = new ColumnDefinition();
				// The path "." binds the width to the resource object itself, so the rank column
				// takes the width held by "RankingNumberWidth" when the row is built.
				numberColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: LookupStaticResource("RankingNumberWidth")));
				rowGrid.ColumnDefinitions.Add(numberColumn);
				// Column 1 is the 1-unit slot for the vertical divider. The three star columns
				// share what is left equally; for example, 300 units left gives 100 each.
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var rankLabel = new Label
				{
					FontFamily = (string)LookupStaticResource("NumFontName"),
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					Style = (Style)LookupStaticResource("LLabel")
				};
				Grid.SetColumn(rankLabel, 0);
				rankLabel.SetBinding(Label.TextProperty, "KV.[Rank]");
				rankLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				rankLabel.VerticalTextAlignment = TextAlignment.Center;
				rowGrid.Children.Add(rankLabel);

				var columnSeparator = new SeparaterView
				{
					Margin = new Thickness(0, 4)
				};
				Grid.SetColumn(columnSeparator, 1);
				columnSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
				columnSeparator.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
				columnSeparator.VerticalOptions = LayoutOptions.Fill;
				rowGrid.Children.Add(columnSeparator);

				var symbolCell = new RankingSymbolCellView();
				Grid.SetRow(symbolCell, 0);
				Grid.SetColumn(symbolCell, 2);
				rowGrid.Children.Add(symbolCell);

				var curPriceCell = new RankingCellCurPriceView();
				Grid.SetColumn(curPriceCell, 3);
				rowGrid.Children.Add(curPriceCell);

				var valueGrid = new Grid
				{
					ColumnSpacing = 0,
					RowSpacing = 0
				};
				Grid.SetColumn(valueGrid, 4);
				valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// The value takes the remaining width while the unit column sizes to its own text,
				// so the unit sits right after the right-aligned value.
				valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var valueLabel = new AdjustLabel
				{
					HorizontalTextAlignment = TextAlignment.End,
					Style = (Style)LookupStaticResource("Grid_Data_Value")
				};
				Grid.SetColumn(valueLabel, 0);
				// The outer row grid is passed as the converter parameter, so the "RankingConv"
				// converter receives the row container along with the v1 value.
				valueLabel.SetBinding(Label.TextProperty, new Binding("KV.[v1]",
					converter: (IValueConverter)LookupStaticResource("RankingConv"),
					converterParameter: grid));
				// The colour comes from the same KV entry through a second converter, so text and
				// colour both follow changes to v1.
				valueLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[v1]",
					converter: (IValueConverter)LookupStaticResource("PMColorConv")));
				valueLabel.VerticalTextAlignment = TextAlignment.Center;
				valueGrid.Children.Add(valueLabel);

				var unitLabel = new Label
				{
					Margin = new Thickness(0, 4)
				};
				Grid.SetColumn(unitLabel, 1);
				unitLabel.SetBinding(Label.FontSizeProperty, new Binding(".", source: LookupStaticResource("SFont")));
				unitLabel.HorizontalTextAlignment = TextAlignment.End;
				unitLabel.Style = (Style)LookupStaticResource("Ranking_Data_Unit");
				unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
				unitLabel.VerticalTextAlignment = TextAlignment.Center;
				valueGrid.Children.Add(unitLabel);

				rowGrid.Children.Add(valueGrid);
				grid.Children.Add(rowGrid);

				var bottomSeparator = new SeparaterView
				{
					BackgroundColor = (Color)LookupStaticResource("SeparateLineColor"),
					HeightRequest = 1
				};
				Grid.SetRow(bottomSeparator, 1);
				grid.Children.Add(bottomSeparator);

				return new ViewCell { View = grid };
			});
		}

		/// <summary>
		/// Returns the value from the first VisualElement, walking up from this view through
		/// Parent, whose resource dictionary has the key. Callers cast the result directly: a
		/// missing Style key gives a null style, while a missing Color key throws when unboxed.
		/// </summary>
		private object LookupStaticResource(string key)
		{
			for (Element element = this; element != null; element = element.Parent)
			{
				if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
					return value;
			}
			// appValue stays null when Application.Current or its Resources is null, because the
			// null-conditional chain then skips TryGetValue.
			object appValue = null;
			Application.Current?.Resources?.TryGetValue(key, out appValue);
			return appValue;
		}
	}
}
