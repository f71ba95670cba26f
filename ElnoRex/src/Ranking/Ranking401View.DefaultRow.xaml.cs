/*
 * Builds, in code, the list cell for one ranking row and the resource lookup it relies on. The
 * cell is an outer grid with a 64-unit data row and a 1-unit bottom line, and a tap recognizer on
 * it feeds the view's tap handler. Labels bind to keyed entries of the row item's KV member.
 * Styles, fonts and widths are looked up first in the view's own resources and then in the
 * application's.
 */
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using AppCommon.Controls;
using ElnoRex.Views;
using ElnoRex.FS;

namespace ElnoRex.Views.Ranking
{
	public partial class Ranking401View : RankingViewBase
	{
		// Builds one row of the ranking list.
		private ViewCell CreateRankingCell()
		{
			var cell = new ViewCell();
			// Each cell gets its own name scope, so the "_grid" name registered below resolves to
			// this cell's grid and not to one shared across rows.
			var nameScope = new NameScope();
			NameScope.SetNameScope(cell, nameScope);

			var grid = new Grid
			{
				StyleId = "_grid",
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			((INameScope)nameScope).RegisterName("_grid", grid);
			// Row 0 holds the data grid and row 1 the 1-unit bottom separator.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(64) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			var tapGesture = new TapGestureRecognizer();
			// Every row shares one handler; the recognizer is attached to the outer grid, so that
			// grid is the tapped view.
			tapGesture.Tapped += TapGestureRecognizer_Tapped;
			grid.GestureRecognizers.Add(tapGesture);

			// data row
			var dataGrid = new Grid
			{
				Style = (Style)GetStaticResource("Ranking_DataRowGrid"),
			};
			Grid.SetRow(dataGrid, 0);
			var numberColumn = new ColumnDefinition();
			// The path "." binds the width to the RankingNumberWidth resource object itself rather
			// than to a member of the row item.
			numberColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: GetStaticResource("RankingNumberWidth")));
			dataGrid.ColumnDefinitions.Add(numberColumn);
			// After the rank column comes a 1-unit separator column, then three equal star columns
			// for symbol, price and value; with 300 units left over, each of the three gets 100.
			dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
			dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			// rank
			var rankLabel = new Label
			{
				FontFamily = (string)GetStaticResource("NumFontName"),
				HorizontalOptions = LayoutOptions.Center,
				Style = (Style)GetStaticResource("LLabel"),
				VerticalTextAlignment = TextAlignment.Center,
			};
			Grid.SetColumn(rankLabel, 0);
			// "KV.[Rank]" indexes the row item's KV member with the key "Rank".
			rankLabel.SetBinding(Label.TextProperty, "KV.[Rank]");
			rankLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			dataGrid.Children.Add(rankLabel);

			var rankSeparator = new SeparaterView
			{
				Margin = new Thickness(0, 4),
				VerticalOptions = LayoutOptions.Fill,
			};
			Grid.SetColumn(rankSeparator, 1);
			rankSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
			rankSeparator.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
			dataGrid.Children.Add(rankSeparator);

			// symbol
			var symbolView = new RankingSymbolCellView();
			Grid.SetRow(symbolView, 0);
			Grid.SetColumn(symbolView, 2);
			dataGrid.Children.Add(symbolView);

			// current price
			var curPriceView = new RankingCellCurPriceView();
			Grid.SetColumn(curPriceView, 3);
			dataGrid.Children.Add(curPriceView);

			// value and unit
			var valueGrid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
			};
			Grid.SetColumn(valueGrid, 4);
			// The value takes the remaining width and the unit is sized to its own text at the
			// right edge.
			valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var valueLabel = new AdjustLabel
			{
				HorizontalTextAlignment = TextAlignment.End,
				Style = (Style)GetStaticResource("Grid_Data_Value"),
				VerticalTextAlignment = TextAlignment.Center,
			};
			Grid.SetColumn(valueLabel, 0);
			// Besides the "v1" value, the converter receives the outer row grid as its parameter.
			valueLabel.SetBinding(Label.TextProperty, new Binding("KV.[v1]",
				converter: (IValueConverter)GetStaticResource("RankingConv"),
				converterParameter: grid));
			valueLabel.SetDynamicResource(Label.TextColorProperty, "TextColor1");
			valueGrid.Children.Add(valueLabel);

			var unitLabel = new Label
			{
				Margin = new Thickness(0, 4),
				HorizontalTextAlignment = TextAlignment.End,
				Style = (Style)GetStaticResource("Ranking_Data_Unit"),
				VerticalTextAlignment = TextAlignment.Center,
			};
			Grid.SetColumn(unitLabel, 1);
			// The font size comes from the SFont resource object, bound the same way as the number
			// column width.
			unitLabel.SetBinding(Label.FontSizeProperty, new Binding(".", source: GetStaticResource("SFont")));
			unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
			valueGrid.Children.Add(unitLabel);

			dataGrid.Children.Add(valueGrid);
			grid.Children.Add(dataGrid);

			// bottom line
			var bottomSeparator = new SeparaterView
			{
				BackgroundColor = (Color)GetStaticResource("SeparateLineColor"),
				HeightRequest = 1,
			};
			Grid.SetRow(bottomSeparator, 1);
			grid.Children.Add(bottomSeparator);

			cell.View = grid;
			return cell;
		}

		private object GetStaticResource(string key)
		{
			object value;
			// The view's own dictionary wins; only a key missing there falls through to the
			// application dictionary, whose indexer throws if the key is absent there too.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
