/*
 * Builds, in code, the list-cell template for a ranking view in which every row shows a rank
 * number, a vertical divider, a symbol view and a value block, with a one-unit line below. Each
 * cell has an outer grid with a 64-unit content row and a 1-unit line row. Cell labels bind to
 * keys of the item's KV indexer. Styles, converters and sizes are fetched through
 * GetStaticResource, which checks the view's own resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using AppCommon.Controls;

namespace ElnoRex.Views.Ranking
{
	public partial class Ranking10201View : RankingViewBase
	{
		public Ranking10201View () : base()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// The factory lambda runs once per created cell, so each cell gets its own controls and
		/// its own tap recognizer rather than sharing instances.
		/// </summary>
		protected DataTemplate LoadDataTemplate()
		{
			return new DataTemplate (() => {
				var cell = new ViewCell ();
				var grid = new Grid {
					StyleId = "_grid",
					Margin = new Thickness (0),
					Padding = new Thickness (0),
					RowSpacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand,
					RowDefinitions = {
						new RowDefinition {Height = new GridLength (64)},
						new RowDefinition {Height = new GridLength (1)},
					},
				};
				//グリッドをタップ可能にする
				TapGestureRecognizer tapper = new TapGestureRecognizer ();
				// All cells subscribe the same handler; the tapped grid arrives as the sender,
				// which is how one handler can tell rows apart.
				tapper.Tapped += TapGestureRecognizer_Tapped;
				grid.GestureRecognizers.Add(tapper);

				var row = new Grid {
					Style = (Style)GetStaticResource ("Ranking_DataRowGrid"),
				};
				var numberColumn = new ColumnDefinition ();
				// Path "." binds to the resource object itself, so the rank column's width is
				// whatever that resource holds.
				numberColumn.SetBinding (ColumnDefinition.WidthProperty, new Binding (".", source: GetStaticResource ("RankingNumberWidth")));
				row.ColumnDefinitions.Add (numberColumn);
				// This one-unit column holds the vertical separator; columns 2 to 4 then split the
				// remaining width equally, with the value block placed in column 4.
				row.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1)});
				row.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star)});
				row.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star)});
				row.ColumnDefinitions.Add (new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star)});

				var rankLabel = new Label {
					FontFamily = (string)GetStaticResource ("NumFontName"),
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					Style = (Style)GetStaticResource ("LLabel"),
					VerticalTextAlignment = TextAlignment.Center,
				};
				// "KV.[Rank]" reads the Rank entry through the indexer on the item's KV property.
				rankLabel.SetBinding (Label.TextProperty, "KV.[Rank]");
				rankLabel.SetDynamicResource (Label.TextColorProperty, "ContentMainColor");
				row.Children.Add (rankLabel, 0, 0);

				var separator = new SeparaterView {
					Margin = new Thickness (0, 4),
					Direction = SeparaterView.LineDirection.Vertical,
					VerticalOptions = LayoutOptions.Fill,
				};
				separator.SetDynamicResource (Xamarin.Forms.VisualElement.BackgroundColorProperty, "SeparateLineColor");
				row.Children.Add (separator, 1, 0);

				row.Children.Add (new RankingSymbolCellView (), 2, 0);

				var valueGrid = new Grid {
					ColumnSpacing = 0,
					RowSpacing = 0,
					ColumnDefinitions = {
						new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star)},
						new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Auto)},
					}
				};

				var valueLabel = new AdjustLabel {
					HorizontalOptions = LayoutOptions.End,
					HorizontalTextAlignment = TextAlignment.End,
					Style = (Style)GetStaticResource ("Grid_Data_Value"),
					VerticalTextAlignment = TextAlignment.Center,
				};
				// The outer cell grid is passed as the converter parameter, so the converter can
				// reach the cell while formatting v1.
				valueLabel.SetBinding (Label.TextProperty, new Binding ("KV.[v1]", converter: (IValueConverter)GetStaticResource ("RankingConv"), converterParameter: grid));
				valueLabel.SetDynamicResource (Label.TextColorProperty, "TextColor1");
				valueGrid.Children.Add (valueLabel, 0, 0);

				var unitLabel = new Label {
					Margin = new Thickness (0, 4),
					HorizontalOptions = LayoutOptions.End,
					HorizontalTextAlignment = TextAlignment.End,
					Style = (Style)GetStaticResource ("Ranking_Data_Unit"),
					VerticalTextAlignment = TextAlignment.Center,
				};
				unitLabel.SetBinding (Label.FontSizeProperty, new Binding (".", source: GetStaticResource ("SFont")));
				unitLabel.SetBinding (Label.TextProperty, "KV.[Unit]");
				unitLabel.SetDynamicResource (Label.TextColorProperty, "TextColor1");
				valueGrid.Children.Add (unitLabel, 1, 0);

				var changeLabel = new Label {
					HorizontalTextAlignment = TextAlignment.End,
					Style = (Style)GetStaticResource ("Grid_Data_ChangeVal"),
				};
				// As a .NET section format (positive;negative;zero), 1234.5 gives "+1,234.500",
				// -0.25 gives "-0.250" and zero gives "0.000".
				changeLabel.SetBinding (Label.TextProperty, new Binding ("KV.[v2]", converter: (IValueConverter)GetStaticResource ("Str2FmtDecConv"), converterParameter: "{0:+#,0.000;-#,0.000;0.000}"));
				// Text and colour both come from v2, so the sign shown and the colour chosen
				// derive from the same value.
				changeLabel.SetBinding (Label.TextColorProperty, new Binding ("KV.[v2]", converter: (IValueConverter)GetStaticResource ("PMColorConv")));
				// Spanning columns 0 to 2 and rows 1 to 2 places the change value on a second row
				// under both the value and its unit.
				valueGrid.Children.Add (changeLabel, 0, 2, 1, 2);

				row.Children.Add (valueGrid, 4, 0);
				grid.Children.Add (row, 0, 0);

				// Unlike the divider's dynamic resource, this colour is read once when the cell is
				// built and does not follow later resource changes.
				var bottomLine = new SeparaterView {
					BackgroundColor = (Color)GetStaticResource ("SeparateLineColor"),
					HeightRequest = 1,
				};
				grid.Children.Add (bottomLine, 0, 1);

				cell.View = grid;
				return cell;
			});
		}

		/// <summary>
		/// Returns null when neither the view nor the current application defines the key.
		/// </summary>
		private object GetStaticResource (string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue (key, out value))
				return value;
			if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources != null && Xamarin.Forms.Application.Current.Resources.TryGetValue (key, out value))
				return value;
			return null;
		}
	}
}
