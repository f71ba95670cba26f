/*
 * Builds a search-result list row in code and returns it as a ViewCell. The cell's outer grid
 * holds the content grid above a 1-unit separator. The content grid has three columns: a symbol
 * block with selection images, name, code, exchange and flag, then a code-name label, then a
 * keyword label. Row values arrive through bindings on the cell's binding context. Every style and
 * converter is looked up by key through FindStaticResource while the cell is built.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views
{
	public partial class SymbolSearchView : PageViewBase
	{
		private sealed partial class SelectableResultRowTemplate
		{
			/// <summary>
			/// Each call builds a new, independent cell tree. Because resources are looked up here,
			/// an unknown key throws KeyNotFoundException while the row is being created, not when
			/// it is displayed.
			/// </summary>
			internal object LoadDataTemplate ()
			{
				// Attaching a fresh name scope to the cell keeps the "_grid" registration below
				// local to this cell, so rows built by repeated calls do not share it.
				var nameScope = new NameScope ();
				var resultCell = new ViewCell ();
				NameScope.SetNameScope (resultCell, nameScope);

				var cellGrid = new Grid {
					Margin = new Thickness (15, 0),
					Padding = new Thickness (0),
					RowSpacing = 1,
					VerticalOptions = LayoutOptions.FillAndExpand,
				};
				// The star row takes all remaining height for the content. The fixed row gives the
				// separator exactly 1 unit.
				cellGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });
				cellGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });

				var grid = new Grid ();
				((INameScope)nameScope).RegisterName ("_grid", grid);
				// An existing StyleId is left alone; the registered name is used only as a
				// default.
				if (grid.StyleId == null)
					grid.StyleId = "_grid";
				Grid.SetRow (grid, 0);
				grid.RowSpacing = 0;
				grid.Style = (Style)FindStaticResource ("ListViewRowPadding");
				// Columns split the width 3:1:3 before any padding from the style. For example, a
				// 380-wide cell minus the 15 margin on each side leaves 350, giving 150, 50 and
				// 150.
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (3, GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (3, GridUnitType.Star) });
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (2, GridUnitType.Star) });
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

				var symbolGrid = new Grid ();
				// Spanning both 2:1 rows lets the symbol block use the full row height while its
				// own inner rows stack the name over the details.
				Grid.SetRowSpan (symbolGrid, 2);
				Grid.SetColumn (symbolGrid, 0);
				symbolGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (2, GridUnitType.Star) });
				symbolGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });
				symbolGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				symbolGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

				var selectedImage = new Image ();
				// Both selection images sit in the same cell and overlap, so their bound
				// visibilities decide which one is seen. Only selectedImage is bound to Selected
				// directly; the other's visibility passes through the "inverter" resource.
				Grid.SetRowSpan (selectedImage, 2);
				Grid.SetColumn (selectedImage, 0);
				selectedImage.SetBinding (VisualElement.IsVisibleProperty, new Binding ("Selected"));
				selectedImage.SetValue (Image.SourceProperty, new ImageSourceConverter ().ConvertFromInvariantString ("selected.png"));
				symbolGrid.Children.Add (selectedImage);

				var unselectedImage = new TintedImage ();
				Grid.SetRowSpan (unselectedImage, 2);
				Grid.SetColumn (unselectedImage, 0);
				unselectedImage.SetBinding (VisualElement.IsVisibleProperty,
					new Binding ("Selected", converter: (IValueConverter)FindStaticResource ("inverter")));
				// This source is set through FFImageLoading's CachedImage property and converter,
				// not the Xamarin.Forms ones used for selectedImage.
				unselectedImage.SetValue (FFImageLoading.Forms.CachedImage.SourceProperty,
					new FFImageLoading.Forms.ImageSourceConverter ().ConvertFromInvariantString ("unselected.png"));
				// A dynamic resource reapplies the tint whenever "AccentDisableColor" changes at
				// runtime; a static lookup would not.
				unselectedImage.SetDynamicResource (TintedImage.TintColorProperty, "AccentDisableColor");
				symbolGrid.Children.Add (unselectedImage);

				var symbolNameLabel = new Label ();
				Grid.SetRow (symbolNameLabel, 0);
				Grid.SetColumn (symbolNameLabel, 1);
				symbolNameLabel.Style = (Style)FindStaticResource ("Grid_Data_SymbolNameS");
				symbolNameLabel.SetBinding (Label.TextProperty, new Binding ("SymbolNameS"));
				symbolGrid.Children.Add (symbolNameLabel);

				var detailStack = new StackLayout ();
				Grid.SetRow (detailStack, 1);
				Grid.SetColumn (detailStack, 1);
				detailStack.Orientation = StackOrientation.Horizontal;

				var symbolCodeLabel = new Label ();
				symbolCodeLabel.Style = (Style)FindStaticResource ("Grid_Data_SymbolCode");
				symbolCodeLabel.SetBinding (Label.TextProperty, new Binding ("SymbolCode"));
				symbolCodeLabel.VerticalOptions = LayoutOptions.Center;
				detailStack.Children.Add (symbolCodeLabel);

				var exchangeLabel = new Label ();
				exchangeLabel.Style = (Style)FindStaticResource ("Grid_Data_Exchange");
				exchangeLabel.SetBinding (Label.TextProperty, new Binding ("ExchangeName"));
				exchangeLabel.VerticalOptions = LayoutOptions.Center;
				detailStack.Children.Add (exchangeLabel);

				var flagImage = new FileImage ();
				flagImage.HeightRequest = 20;
				// The flag picture is derived from SecurityType by the "FlagConv" converter.
				flagImage.SetBinding (FileImage.SourceProperty,
					new Binding ("SecurityType", converter: (IValueConverter)FindStaticResource ("FlagConv")));
				flagImage.VerticalOptions = LayoutOptions.Center;
				detailStack.Children.Add (flagImage);

				symbolGrid.Children.Add (detailStack);
				grid.Children.Add (symbolGrid);

				var codeNameLabel = new Label ();
				Grid.SetRowSpan (codeNameLabel, 2);
				Grid.SetColumn (codeNameLabel, 1);
				codeNameLabel.HorizontalTextAlignment = TextAlignment.Start;
				codeNameLabel.Style = (Style)FindStaticResource ("Grid_Data_Label");
				codeNameLabel.SetBinding (Label.TextProperty, new Binding ("JSecCodeName"));
				codeNameLabel.VerticalOptions = LayoutOptions.Center;
				codeNameLabel.VerticalTextAlignment = TextAlignment.Center;
				grid.Children.Add (codeNameLabel);

				var keywordLabel = new Label ();
				Grid.SetRowSpan (keywordLabel, 2);
				Grid.SetColumn (keywordLabel, 2);
				// The converter receives this row's content grid as its parameter, along with the
				// Keyword value. It produces formatted text rather than plain text.
				keywordLabel.SetBinding (Label.FormattedTextProperty,
					new Binding ("Keyword",
						converter: (IValueConverter)FindStaticResource ("KeywordHighlightConv"),
						converterParameter: grid));
				keywordLabel.HorizontalTextAlignment = TextAlignment.Start;
				keywordLabel.Style = (Style)FindStaticResource ("Grid_Data_Label");
				keywordLabel.VerticalOptions = LayoutOptions.Center;
				keywordLabel.VerticalTextAlignment = TextAlignment.Center;
				grid.Children.Add (keywordLabel);

				cellGrid.Children.Add (grid);

				var separator = new SeparaterView ();
				Grid.SetRow (separator, 1);
				// The separator color follows later changes to "SeparateLineColor".
				separator.SetDynamicResource (SeparaterView.BorderColorProperty, "SeparateLineColor");
				separator.HeightRequest = 1;
				cellGrid.Children.Add (separator);

				resultCell.View = cellGrid;
				return resultCell;
			}

			/// <summary>
			/// The first match wins. Each parentValues entry is checked in order, either through a
			/// VisualElement's own Resources or as a ResourceDictionary. Entries of other types are
			/// skipped. If parentValues is null or nothing matches, Application.Current.Resources
			/// is tried, and a miss there throws.
			/// </summary>
			private object FindStaticResource (string key)
			{
				object value;
				if (parentValues != null) {
					foreach (var parent in parentValues) {
						var element = parent as VisualElement;
						if (element != null && element.Resources != null && element.Resources.TryGetValue (key, out value))
							return value;
						var dictionary = parent as ResourceDictionary;
						if (dictionary != null && dictionary.TryGetValue (key, out value))
							return value;
					}
				}
				var application = Application.Current;
				if (application != null && application.Resources != null && application.Resources.TryGetValue (key, out value))
					return value;
				throw new KeyNotFoundException ("StaticResource not found for key " + key);
			}
		}
	}
}
