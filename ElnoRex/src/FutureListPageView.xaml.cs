/*
 * Builds the visual cell for one row of a price list. The cell is a two-row outer grid: the first
 * row holds the quote content and the second holds a thin separator line. The content sits in an
 * inner grid of two rows and four columns. The symbol name fills the left column, the price and an
 * arrow are on top with the price time below the price, and the change amount and change ratio are
 * on the right. Every text binding reads a keyed entry from the KV property of the row's binding
 * context. Styles and converters are looked up through FindStaticResource, which searches
 * parentValues and then the application resources, so parentValues must be filled before
 * LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using AppCommon.Views;

namespace ElnoRex.Views
{
#pragma warning disable XF0002
	public partial class FutureListPageView : FutureListPageViewBase
	{
		private sealed partial class PriceRowTemplate
		{
			/// <summary>
			/// Resource scopes that FindStaticResource searches in array order, so earlier entries
			/// win when two hold the same key. If this is null when a lookup runs, the foreach
			/// there throws a NullReferenceException.
			/// </summary>
			internal object[] parentValues;

			/// <summary>
			/// Returns a new ViewCell tree on each call, so each row gets its own controls and
			/// bindings. Every static style and converter is looked up again for each cell, and the
			/// first key that is missing throws out of this method.
			/// </summary>
			internal object LoadDataTemplate()
			{
				{
					var _viewcell = new global::Xamarin.Forms.ViewCell ();
					var __nameScope = new global::Xamarin.Forms.Internals.NameScope ();
					// Gives the cell its own name scope, so the "_grid" name registered below is
					// resolved within this row and does not clash with the same name in other
					// rows.
					global::Xamarin.Forms.Internals.NameScope.SetNameScope (_viewcell, __nameScope);
					var _grid = new global::Xamarin.Forms.Grid ();
					((global::Xamarin.Forms.Internals.INameScope)__nameScope).RegisterName ("_grid", _grid);
					// A StyleId that is already set is kept; only an empty one takes the
					// registered name.
					if (_grid.StyleId == null)
						_grid.StyleId = "_grid";
					_grid.VerticalOptions = (global::Xamarin.Forms.LayoutOptions.FillAndExpand);
					_grid.Margin = new global::Xamarin.Forms.Thickness (0);
					_grid.Padding = new global::Xamarin.Forms.Thickness (0);
					_grid.RowSpacing = 1;
					global::Xamarin.Forms.GridLength rowdef1_1_;
					var converter = new global::Xamarin.Forms.GridLengthTypeConverter ();
					// The star row takes all height left after the fixed 1-unit separator row
					// below it.
					rowdef1_1_ = (GridLength)converter.ConvertFromInvariantString ("*");
					_grid.RowDefinitions.Add (new global::Xamarin.Forms.RowDefinition {
						Height = rowdef1_1_
					});
					global::Xamarin.Forms.GridLength rowdef2_1_;
					var converter1 = new global::Xamarin.Forms.GridLengthTypeConverter ();
					// A plain number is an absolute size, so this row is exactly 1 unit high,
					// matching the separator's HeightRequest.
					rowdef2_1_ = (GridLength)converter1.ConvertFromInvariantString ("1");
					_grid.RowDefinitions.Add (new global::Xamarin.Forms.RowDefinition {
						Height = rowdef2_1_
					});
					var _rowgrid = new global::Xamarin.Forms.Grid ();
					global::Xamarin.Forms.Grid.SetRow (_rowgrid, 0);
					// The ListViewRowMargin style must exist in one of the searched scopes, or the
					// whole cell fails to build.
					_rowgrid.Style = (global::Xamarin.Forms.Style)FindStaticResource ("ListViewRowMargin");
					global::Xamarin.Forms.GridLength rowdef1;
					var converter3 = new global::Xamarin.Forms.GridLengthTypeConverter ();
					rowdef1 = (GridLength)converter3.ConvertFromInvariantString ("*");
					_rowgrid.RowDefinitions.Add (new global::Xamarin.Forms.RowDefinition {
						Height = rowdef1
					});
					global::Xamarin.Forms.GridLength rowdef2;
					var converter4 = new global::Xamarin.Forms.GridLengthTypeConverter ();
					// The second inner row is sized to its content (the time and ratio labels),
					// and the first row takes the remaining height.
					rowdef2 = (GridLength)converter4.ConvertFromInvariantString ("auto");
					_rowgrid.RowDefinitions.Add (new global::Xamarin.Forms.RowDefinition {
						Height = rowdef2
					});
					global::Xamarin.Forms.GridLength coldef1_1_;
					var converter5 = new global::Xamarin.Forms.GridLengthTypeConverter ();
					// Columns 3*, 2*, 15 and 2*: the fixed 15 units are taken first and the rest
					// is split 3:2:2. For example, a width of 365 leaves 350, giving columns of
					// 150, 100, 15 and 100.
					coldef1_1_ = (GridLength)converter5.ConvertFromInvariantString ("3*");
					_rowgrid.ColumnDefinitions.Add (new global::Xamarin.Forms.ColumnDefinition {
						Width = coldef1_1_
					});
					global::Xamarin.Forms.GridLength coldef2_1_;
					var converter6 = new global::Xamarin.Forms.GridLengthTypeConverter ();
					coldef2_1_ = (GridLength)converter6.ConvertFromInvariantString ("2*");
					_rowgrid.ColumnDefinitions.Add (new global::Xamarin.Forms.ColumnDefinition {
						Width = coldef2_1_
					});
					global::Xamarin.Forms.GridLength coldef3_1_;
					var converter7 = new global::Xamarin.Forms.GridLengthTypeConverter ();
					coldef3_1_ = (GridLength)converter7.ConvertFromInvariantString ("15");
					_rowgrid.ColumnDefinitions.Add (new global::Xamarin.Forms.ColumnDefinition {
						Width = coldef3_1_
					});
					global::Xamarin.Forms.GridLength coldef4;
					var converter8 = new global::Xamarin.Forms.GridLengthTypeConverter ();
					coldef4 = (GridLength)converter8.ConvertFromInvariantString ("2*");
					_rowgrid.ColumnDefinitions.Add (new global::Xamarin.Forms.ColumnDefinition {
						Width = coldef4
					});
					{
						var _label1 = new global::Xamarin.Forms.Label ();
						global::Xamarin.Forms.Grid.SetRow (_label1, 0);
						global::Xamarin.Forms.Grid.SetColumn (_label1, 0);
						// Spanning both rows and centering vertically puts the symbol name at the
						// middle of the two-line row.
						global::Xamarin.Forms.Grid.SetRowSpan (_label1, 2);
						var Label1_VerticalTextAlignmentProperty = new global::Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("Center");
						// The alignment is applied only when the converter returns a value; on
						// null, the label keeps its default alignment.
						if (Label1_VerticalTextAlignmentProperty != null) {
							_label1.SetValue (global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, Label1_VerticalTextAlignmentProperty);
						}
						// The path indexes KV with the key SymbolName, so the binding context must
						// expose a KV member that supports a string indexer.
						_label1.SetBinding (global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding ("KV.[SymbolName]"));
						_label1.Style = (global::Xamarin.Forms.Style)FindStaticResource ("Furture_Data_SymbolName");
						_rowgrid.Children.Add (_label1);
					}
					{
						var _adjustlabel_price = new global::AppCommon.Controls.AdjustLabel ();
						global::Xamarin.Forms.Grid.SetRow (_adjustlabel_price, 0);
						global::Xamarin.Forms.Grid.SetColumn (_adjustlabel_price, 1);
						var adjustlabel_price_HorizontalTextAlignmentProperty = new global::Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End");
						if (adjustlabel_price_HorizontalTextAlignmentProperty != null) {
							_adjustlabel_price.SetValue (global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, adjustlabel_price_HorizontalTextAlignmentProperty);
						}
						var adjustlabel_price_VerticalTextAlignmentProperty = new global::Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("Center");
						if (adjustlabel_price_VerticalTextAlignmentProperty != null) {
							_adjustlabel_price.SetValue (global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, adjustlabel_price_VerticalTextAlignmentProperty);
						}
						// The raw price is sent through Str2FmtDecConv with a .NET format pattern:
						// grouped thousands and up to two decimals. Under standard formatting,
						// 1234.567 would read 1,234.57.
						_adjustlabel_price.SetBinding (global::AppCommon.Controls.BlinkLabel.BlinkTextProperty, new global::Xamarin.Forms.Binding ("KV.[Price]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("Str2FmtDecConv"), converterParameter: "{0:#,0.##}"));
						_adjustlabel_price.Style = (global::Xamarin.Forms.Style)FindStaticResource ("Grid_Data_Price");
						_rowgrid.Children.Add (_adjustlabel_price);
					}
					{
						var _label2 = new global::Xamarin.Forms.Label ();
						global::Xamarin.Forms.Grid.SetRow (_label2, 0);
						global::Xamarin.Forms.Grid.SetColumn (_label2, 2);
						// Both bindings on this arrow label watch the same Price entry and receive
						// this row's own outer grid as the converter parameter. That grid is
						// created earlier in this method, so each cell passes its own instance.
						_label2.SetBinding (global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding ("KV.[Price]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("ArrowConv"), converterParameter: _grid));
						_label2.SetBinding (global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding ("KV.[Price]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("ArrowColorConv"), converterParameter: _grid));
						_label2.Style = (global::Xamarin.Forms.Style)FindStaticResource ("Grid_Data_Arrow");
						_rowgrid.Children.Add (_label2);
					}
					{
						var _blinklabel_data = new global::AppCommon.Controls.BlinkLabel ();
						// Row 1, column 1 puts the time directly under the price; column 2 of that
						// row is left empty.
						global::Xamarin.Forms.Grid.SetRow (_blinklabel_data, 1);
						global::Xamarin.Forms.Grid.SetColumn (_blinklabel_data, 1);
						var blinklabel_data_HorizontalTextAlignmentProperty = new global::Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End");
						if (blinklabel_data_HorizontalTextAlignmentProperty != null) {
							_blinklabel_data.SetValue (global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, blinklabel_data_HorizontalTextAlignmentProperty);
						}
						_blinklabel_data.SetBinding (global::AppCommon.Controls.BlinkLabel.BlinkTextProperty, new global::Xamarin.Forms.Binding ("KV.[PriceTime]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("Str2FmtDtConv"), converterParameter: "yyyyMMddHHmmss@HH:mm"));
						_blinklabel_data.Style = (global::Xamarin.Forms.Style)FindStaticResource ("Grid_Data_Time");
						_rowgrid.Children.Add (_blinklabel_data);
					}
					{
						var _adjustlabel_checprice = new global::AppCommon.Controls.AdjustLabel ();
						global::Xamarin.Forms.Grid.SetRow (_adjustlabel_checprice, 0);
						global::Xamarin.Forms.Grid.SetColumn (_adjustlabel_checprice, 3);
						var adjustlabel_checprice_HorizontalTextAlignmentProperty = new global::Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End");
						if (adjustlabel_checprice_HorizontalTextAlignmentProperty != null) {
							_adjustlabel_checprice.SetValue (global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, adjustlabel_checprice_HorizontalTextAlignmentProperty);
						}
						var adjustlabel_checprice_VerticalTextAlignmentProperty = new global::Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("Center");
						if (adjustlabel_checprice_VerticalTextAlignmentProperty != null) {
							_adjustlabel_checprice.SetValue (global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, adjustlabel_checprice_VerticalTextAlignmentProperty);
						}
						// The three sections separated by semicolons format positive, negative and
						// zero values. Under standard formatting, 5 gives "+5", -5 gives "-5" and
						// 0 gives "0", so the sign is always shown except on zero.
						_adjustlabel_checprice.SetBinding (global::AppCommon.Controls.BlinkLabel.BlinkTextProperty, new global::Xamarin.Forms.Binding ("KV.[ChangedPrice]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("Str2FmtDecConv"), converterParameter: "{0:+#,0.##;-#,0.##;0.##}"));
						// The text color comes from a separate binding on the same ChangedPrice
						// entry, so the value and its color refresh together when that entry
						// changes.
						_adjustlabel_checprice.SetBinding (global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding ("KV.[ChangedPrice]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("PMColorConv")));
						_adjustlabel_checprice.Style = (global::Xamarin.Forms.Style)FindStaticResource ("Grid_Data_Price");
						_rowgrid.Children.Add (_adjustlabel_checprice);
					}
					{
						var _blinklabel_check = new global::AppCommon.Controls.BlinkLabel ();
						global::Xamarin.Forms.Grid.SetRow (_blinklabel_check, 1);
						global::Xamarin.Forms.Grid.SetColumn (_blinklabel_check, 3);
						var blinklabel_check_HorizontalTextAlignmentProperty = new global::Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End");
						if (blinklabel_check_HorizontalTextAlignmentProperty != null) {
							_blinklabel_check.SetValue (global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, blinklabel_check_HorizontalTextAlignmentProperty);
						}
						// Same sign rule as the change amount, but with exactly two decimals and a
						// literal percent sign. Under standard formatting, 1.5 would read
						// "+1.50%".
						_blinklabel_check.SetBinding (global::AppCommon.Controls.BlinkLabel.BlinkTextProperty, new global::Xamarin.Forms.Binding ("KV.[ChangedRatio]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("Str2FmtDecConv"), converterParameter: "{0:+#,0.00;-#,0.00;0.00}%"));
						_blinklabel_check.SetBinding (global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding ("KV.[ChangedRatio]", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource ("PMColorConv")));
						_blinklabel_check.Style = (global::Xamarin.Forms.Style)FindStaticResource ("Grid_Data_ChangePar");
						_rowgrid.Children.Add (_blinklabel_check);
					}
					// The inner grid has no row set, so it stays in outer row 0; the separator
					// goes into row 1.
					_grid.Children.Add (_rowgrid);
					{
						var _separaterview = new global::AppCommon.Controls.SeparaterView ();
						global::Xamarin.Forms.Grid.SetRow (_separaterview, 1);
						// This is a dynamic resource, unlike the static lookups, so the line color
						// follows later changes to SeparateLineColor without rebuilding the cell.
						_separaterview.SetDynamicResource (global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "SeparateLineColor");
						_separaterview.HeightRequest = 1;
						_grid.Children.Add (_separaterview);
					}
					// The outer grid becomes the cell's only view.
					_viewcell.View = _grid;
					return _viewcell;
				}
			}

			/// <summary>
			/// Resolves a resource key in order: each VisualElement's Resources, or a
			/// ResourceDictionary itself, in parentValues order, and then the current application's
			/// resources. Any other kind of parent is skipped.
			/// </summary>
			object FindStaticResource (string key)
			{
				object value;
				// The first match is returned at once, so a key in an earlier parent hides the
				// same key further along or at application level.
				foreach (var parent in parentValues) {
					var provider = parent as global::Xamarin.Forms.VisualElement;
					// An element's own Resources are searched; a bare ResourceDictionary in the
					// parent list is searched directly.
					var resources = provider != null ? provider.Resources : parent as global::Xamarin.Forms.ResourceDictionary;
					if (resources != null && resources.TryGetValue (key, out value))
						return value;
				}
				// The application dictionary is checked only after every parent has missed, and
				// only when both the application and its Resources are present.
				var application = global::Xamarin.Forms.Application.Current;
				if (application != null && application.Resources != null && application.Resources.TryGetValue (key, out value))
					return value;
				// A missing key throws instead of returning null, so the first missing resource
				// stops the cell from being built.
				throw new global::Xamarin.Forms.Xaml.XamlParseException ($"StaticResource not found for key {key}", new global::Xamarin.Forms.Xaml.XmlLineInfo ());
			}
		}
	}
	#pragma warning restore XF0002
}
