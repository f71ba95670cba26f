/*
 * Builds, in code, the list row used for symbol search results: a ViewCell whose grid shows a
 * symbol's name, code, exchange and type flag, its price with unit and time, a degree column, and
 * a three-line description, with a one-unit separator below. Every data control binds to a key of
 * the row's KV indexer, so the row's BindingContext must expose KV. Styles, converters and the
 * separator colour are fetched by key through FindResource, which looks in the page's resources
 * and then the application's. Each key must exist in one of them, or building the row throws.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlFilePath("Views/SymbolSearchThemeResultPageView.xaml")]
	public partial class SymbolSearchThemeResultPageView : AppCommon.Views.SymbolSearchThemeResultPageViewBase
	{
		/// <summary>
		/// Page resources win over application resources with the same key, and a null dictionary
		/// is skipped rather than dereferenced. A key found in neither throws KeyNotFoundException
		/// carrying the key, so a misspelled style or converter name fails when the row is built
		/// rather than leaving a control silently unstyled.
		/// </summary>
		private object FindResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException(key);
		}

		/// <summary>
		/// Each call builds a fresh control tree and returns it as a ViewCell, so rows never share
		/// controls. The bindings resolve against that cell's BindingContext.
		/// </summary>
		private object LoadResultItemTemplate()
		{
			var itemGrid = new Grid
			{
				StyleId = "_grid1",
				Margin = new Thickness(15, 0),
				Padding = new Thickness(0),
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			// Row 0 takes all the height left after row 1, which is fixed at one unit for the
			// separator.
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			var contentGrid = new Grid
			{
				Margin = new Thickness(0),
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			// Rows split the space left after row spacing in the ratio 2:1:3, so 60 units give 20,
			// 10 and 30. Columns split 3:4, so the left column gets 3/7 of the width and the price
			// area gets 4/7.
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

			// Symbol name
			var symbolNameLabel = new Label();
			Grid.SetRow(symbolNameLabel, 0);
			Grid.SetColumn(symbolNameLabel, 0);
			// The cast requires the resource to be a Style, and the same holds for every Style
			// cast below. Any other type throws InvalidCastException.
			symbolNameLabel.Style = (Style)FindResource("Grid_Data_SymbolNameS");
			// The path reads the KV property's indexer with the key SymbolNameS.
			symbolNameLabel.SetBinding(Label.TextProperty, new Binding("KV.[SymbolNameS]"));
			symbolNameLabel.VerticalOptions = LayoutOptions.Center;
			contentGrid.Children.Add(symbolNameLabel);

			// Symbol code, exchange and security type flag
			var symbolInfoStack = new StackLayout { Orientation = StackOrientation.Horizontal };
			Grid.SetRow(symbolInfoStack, 1);
			Grid.SetColumn(symbolInfoStack, 0);

			var symbolCodeLabel = new Label();
			symbolCodeLabel.Style = (Style)FindResource("Grid_Data_SymbolCode");
			symbolCodeLabel.SetBinding(Label.TextProperty, new Binding("KV.[SymbolCode]"));
			symbolCodeLabel.VerticalOptions = LayoutOptions.Center;
			symbolInfoStack.Children.Add(symbolCodeLabel);

			var exchangeLabel = new Label();
			exchangeLabel.Style = (Style)FindResource("Grid_Data_Exchange");
			exchangeLabel.SetBinding(Label.TextProperty, new Binding("KV.[ExchangeName]"));
			exchangeLabel.VerticalOptions = LayoutOptions.Center;
			symbolInfoStack.Children.Add(exchangeLabel);

			var flagImage = new AppCommon.Controls.FileImage();
			flagImage.HeightRequest = 20;
			// The image source comes from SecurityType after the FlagConv converter.
			flagImage.SetBinding(AppCommon.Controls.FileImage.SourceProperty,
				new Binding("KV.[SecurityType]", converter: (IValueConverter)FindResource("FlagConv")));
			flagImage.VerticalOptions = LayoutOptions.Center;
			symbolInfoStack.Children.Add(flagImage);

			contentGrid.Children.Add(symbolInfoStack);

			// Price area
			var priceGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
			};
			// No row is set, so the price area starts at row 0 and spans rows 0 and 1, beside the
			// name and code.
			Grid.SetRowSpan(priceGrid, 2);
			Grid.SetColumn(priceGrid, 1);
			priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var priceValueGrid = new Grid
			{
				ColumnSpacing = 3,
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetRow(priceValueGrid, 0);
			Grid.SetColumn(priceValueGrid, 0);
			priceValueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			priceValueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var priceLabel = new AppCommon.Controls.AdjustLabel();
			// BlinkTextProperty is declared on BlinkLabel but set here on an AdjustLabel. The
			// row's outer grid is passed as the converter parameter, so PriceConv receives that
			// grid with each value.
			priceLabel.SetBinding(AppCommon.Controls.BlinkLabel.BlinkTextProperty,
				new Binding("KV.[CalculatedPrice]", converter: (IValueConverter)FindResource("PriceConv"), converterParameter: itemGrid));
			priceLabel.Style = (Style)FindResource("Grid_Data_Price");
			priceLabel.VerticalOptions = LayoutOptions.Center;
			priceLabel.VerticalTextAlignment = TextAlignment.Center;
			priceValueGrid.Children.Add(priceLabel);

			var unitLabel = new Label();
			Grid.SetColumn(unitLabel, 1);
			unitLabel.Style = (Style)FindResource("Grid_Data_Unit");
			unitLabel.SetBinding(Label.TextProperty,
				new Binding("KV.[SecurityType]", converter: (IValueConverter)FindResource("SecTUnitConv")));
			priceValueGrid.Children.Add(unitLabel);

			priceGrid.Children.Add(priceValueGrid);

			var priceTimeLabel = new Label();
			Grid.SetRow(priceTimeLabel, 1);
			Grid.SetColumn(priceTimeLabel, 0);
			priceTimeLabel.HorizontalTextAlignment = TextAlignment.End;
			priceTimeLabel.Style = (Style)FindResource("Grid_Data_Time");
			priceTimeLabel.SetBinding(Label.TextProperty,
				new Binding("KV.[CalculatedPriceTime]", converter: (IValueConverter)FindResource("Str2FmtDtConv"), converterParameter: "yyyyMMddHHmmss@HH:mm"));
			priceTimeLabel.VerticalOptions = LayoutOptions.Center;
			priceTimeLabel.VerticalTextAlignment = TextAlignment.Center;
			priceGrid.Children.Add(priceTimeLabel);

			var noDegreeLabel = new Label();
			Grid.SetRow(noDegreeLabel, 0);
			Grid.SetColumn(noDegreeLabel, 1);
			noDegreeLabel.HorizontalTextAlignment = TextAlignment.End;
			// The dash and the degree label overlap in row 0 of column 1. Each one's visibility
			// comes from SecurityType, but through different converters, SecTBConvInv here and
			// SecTBConv below.
			noDegreeLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("KV.[SecurityType]", converter: (IValueConverter)FindResource("SecTBConvInv")));
			noDegreeLabel.Style = (Style)FindResource("Grid_Data_Price");
			noDegreeLabel.Text = "-";
			noDegreeLabel.VerticalTextAlignment = TextAlignment.Center;
			priceGrid.Children.Add(noDegreeLabel);

			var relateDegreeLabel = new AppCommon.Controls.AdjustLabel();
			Grid.SetRow(relateDegreeLabel, 0);
			// Unlike the dash, this label spans both price rows, so it centres vertically across
			// the price and time.
			Grid.SetRowSpan(relateDegreeLabel, 2);
			Grid.SetColumn(relateDegreeLabel, 1);
			relateDegreeLabel.SetBinding(Label.FormattedTextProperty,
				new Binding("KV.[RelateDegreeStar]", converter: (IValueConverter)FindResource("RelateDegreeConv")));
			relateDegreeLabel.HorizontalTextAlignment = TextAlignment.End;
			relateDegreeLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("KV.[SecurityType]", converter: (IValueConverter)FindResource("SecTBConv")));
			relateDegreeLabel.Style = (Style)FindResource("Grid_Data_Price");
			relateDegreeLabel.VerticalTextAlignment = TextAlignment.Center;
			priceGrid.Children.Add(relateDegreeLabel);

			contentGrid.Children.Add(priceGrid);

			// Company description
			var descriptionLabel = new AppCommon.Views.WrappedTruncatedLabel();
			Grid.SetRow(descriptionLabel, 2);
			// The description sits in the bottom row across both columns and is limited to three
			// lines.
			Grid.SetColumnSpan(descriptionLabel, 2);
			descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Small, descriptionLabel);
			descriptionLabel.SetValue(AppCommon.Views.WrappedTruncatedLabel.LinesProperty, 3);
			descriptionLabel.SetBinding(Label.TextProperty, new Binding("KV.[CompanyDescription]"));
			// A dynamic resource keeps the colour tied to TextColor2 if that resource is replaced
			// later. The FindResource lookups are read only once, when the row is built.
			descriptionLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
			contentGrid.Children.Add(descriptionLabel);

			itemGrid.Children.Add(contentGrid);

			var separator = new AppCommon.Controls.SeparaterView();
			Grid.SetRow(separator, 1);
			// The resource must be a Color for this unboxing cast, or it throws
			// InvalidCastException.
			separator.BorderColor = (Color)FindResource("SeparateLineColor");
			separator.HeightRequest = 1;
			itemGrid.Children.Add(separator);

			var cell = new ViewCell();
			cell.View = itemGrid;
			return cell;
		}
	}
}
