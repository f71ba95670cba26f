/*
 * Builds the row template for the ranking list in code rather than XAML, returning a ViewCell
 * whose root grid holds a 64-unit data row above a 1-unit separator line. The data row has five
 * columns: rank, a thin vertical divider, the symbol cell, the current-price cell and a
 * value-with-unit pair. Text comes from bindings on KV.[Rank], KV.[v1] and KV.[Unit], resolved
 * against whatever binding context the list assigns to each cell. Styles, fonts, colours and
 * widths are looked up through GetStaticResource, which tries this view's resources first and then
 * the application's. Taps anywhere on the row go to TapGestureRecognizer_Tapped.
 */
using System.Reactive.Subjects;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Common;

using AppCommon.Controls;

namespace ElnoRex.Views.Ranking
{
	public partial class Ranking301View : RankingViewBase
	{

		/// <summary>
		/// Registers the bindable ShowDetail flag under the name "ShowDetail", owned by
		/// Ranking301View; it reads false until a value is set or bound.
		/// </summary>
		public static readonly BindableProperty ShowDetailProperty =
						BindableProperty.Create(
							"ShowDetail",
							typeof(bool),
							typeof(Ranking301View),
							defaultValue: false);

		/// <summary>
		/// ShowDetailプロパティ
		/// </summary>
		public bool ShowDetail
		{
			get { return (bool)GetValue(ShowDetailProperty); }
			set { SetValue(ShowDetailProperty, value); }
		}

		/// <summary>
		/// ランキング行のセルを生成する
		/// </summary>
		private ViewCell CreateRankingRowCell()
		{
			var grid = new Grid
			{
				StyleId = "_grid",
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			// The first row holds the data and the second is the 1-unit row separator, so each
			// cell's fixed height is 65 units.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(64) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			// The recognizer sits on the root grid, so a tap on any child of the row raises the
			// same handler.
			var tap = new TapGestureRecognizer();
			tap.Tapped += TapGestureRecognizer_Tapped;
			grid.GestureRecognizers.Add(tap);

			// データ行
			var dataRow = new Grid();
			Grid.SetRow(dataRow, 0);
			dataRow.Style = (Style)GetStaticResource("Ranking_DataRowGrid");

			var numberColumn = new ColumnDefinition();
			// Binding.SelfPath with the resource as source makes the column width the resource
			// object itself, so every row takes its rank width from the shared RankingNumberWidth
			// entry.
			numberColumn.SetBinding(ColumnDefinition.WidthProperty,
				new Binding(Binding.SelfPath, source: GetStaticResource("RankingNumberWidth")));
			dataRow.ColumnDefinitions.Add(numberColumn);
			// The 1-unit column holds the vertical divider; the last three star columns split the
			// remaining width equally between symbol, current price and value.
			dataRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
			dataRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			dataRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			dataRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			// 順位
			var rankLabel = new Label();
			Grid.SetColumn(rankLabel, 0);
			rankLabel.FontFamily = (string)GetStaticResource("NumFontName");
			rankLabel.HorizontalOptions = LayoutOptions.Center;
			rankLabel.Style = (Style)GetStaticResource("LLabel");
			// The path indexes the KV member of the binding context with the key "Rank"; the value
			// and unit labels use the keys "v1" and "Unit" the same way.
			rankLabel.SetBinding(Label.TextProperty, new Binding("KV.[Rank]"));
			rankLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			rankLabel.VerticalOptions = LayoutOptions.Center;
			dataRow.Children.Add(rankLabel);

			var columnSeparater = new SeparaterView();
			Grid.SetColumn(columnSeparater, 1);
			columnSeparater.Margin = new Thickness(0, 4);
			columnSeparater.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
			columnSeparater.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
			columnSeparater.VerticalOptions = LayoutOptions.Fill;
			dataRow.Children.Add(columnSeparater);

			// 銘柄
			var symbolCell = new RankingSymbolCellView();
			Grid.SetRow(symbolCell, 0);
			Grid.SetColumn(symbolCell, 2);
			dataRow.Children.Add(symbolCell);

			// 現在値
			var curPriceCell = new RankingCellCurPriceView();
			Grid.SetColumn(curPriceCell, 3);
			dataRow.Children.Add(curPriceCell);

			// 値と単位
			var valueGrid = new Grid();
			Grid.SetColumn(valueGrid, 4);
			valueGrid.ColumnSpacing = 0;
			valueGrid.RowSpacing = 0;
			valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var valueLabel = new AdjustLabel();
			Grid.SetColumn(valueLabel, 0);
			valueLabel.HorizontalTextAlignment = TextAlignment.End;
			valueLabel.Style = (Style)GetStaticResource("Grid_Data_Value");
			// The converter receives the row's root grid as its parameter, so it gets a reference
			// to the whole cell as well as the raw v1 value.
			valueLabel.SetBinding(Label.TextProperty,
				new Binding("KV.[v1]",
					converter: (IValueConverter)GetStaticResource("RankingConv"),
					converterParameter: grid));
			valueLabel.SetDynamicResource(Label.TextColorProperty, "TextColor1");
			valueLabel.VerticalTextAlignment = TextAlignment.Center;
			valueGrid.Children.Add(valueLabel);

			var unitLabel = new Label();
			Grid.SetColumn(unitLabel, 1);
			unitLabel.Margin = new Thickness(0, 4);
			// The font size is bound to the SFont resource object through SelfPath, the same way
			// as the rank column width.
			unitLabel.SetBinding(Label.FontSizeProperty,
				new Binding(Binding.SelfPath, source: GetStaticResource("SFont")));
			unitLabel.HorizontalTextAlignment = TextAlignment.End;
			unitLabel.Style = (Style)GetStaticResource("Ranking_Data_Unit");
			unitLabel.SetBinding(Label.TextProperty, new Binding("KV.[Unit]"));
			unitLabel.VerticalTextAlignment = TextAlignment.Center;
			valueGrid.Children.Add(unitLabel);

			dataRow.Children.Add(valueGrid);
			grid.Children.Add(dataRow);

			// 行区切り線
			var rowSeparater = new SeparaterView();
			Grid.SetRow(rowSeparater, 1);
			// Unboxing to Color requires the SeparateLineColor key to resolve, whereas the Style
			// and string casts accept null. Unlike the vertical divider's dynamic resource, this
			// colour is read once when the cell is built.
			rowSeparater.BackgroundColor = (Color)GetStaticResource("SeparateLineColor");
			rowSeparater.HeightRequest = 1;
			grid.Children.Add(rowSeparater);

			return new ViewCell { View = grid };
		}

		/// <summary>
		/// 静的リソースを取得する
		/// </summary>
		private object GetStaticResource(string key)
		{
			object value;
			// Keys in the view's own dictionary take precedence over application-wide ones. A key
			// found in neither dictionary returns null, which then reaches the caller's cast.
			if (Resources != null && Resources.TryGetValue(key, out value)) return value;
			if (Application.Current != null && Application.Current.Resources != null
				&& Application.Current.Resources.TryGetValue(key, out value)) return value;
			return null;
		}
	}
}
