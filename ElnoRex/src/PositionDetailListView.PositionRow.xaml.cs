/*
 * Builds in code the cell that a list shows for each position: LoadDataTemplate creates a ViewCell
 * with its own NameScope and a two-column grid whose parts bind to the row's binding context,
 * mostly to KVOwner.KV entries. Styles and converters are looked up once, while the cell is built,
 * through FindResource, which tries the parentValues chain before the application's resources.
 * Colors set with SetDynamicResource keep following their keys afterwards. FindReference fetches
 * the element named "_list" from the same chain, so two alternative detail grids can bind their
 * visibility to its CurrentCellIndex.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;

namespace ElnoRex.Views
{
	public partial class PositionDetailListView : AppCommon.Views.PositionDetailListViewBase
	{
		private sealed partial class PositionRowTemplate
		{
			/// <summary>
			/// Returns the first match for key among the VisualElement entries of parentValues, in
			/// their order, so a nearer entry shadows the same key further on or in the
			/// application; entries that are not VisualElements are skipped. If neither
			/// parentValues nor the application holds the key, it throws KeyNotFoundException,
			/// which aborts building the whole cell, so a missing key fails when the cell is
			/// created rather than later.
			/// </summary>
			object FindResource(string key)
			{
				foreach (var parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
						return value;
				}
				// Checked for null so that, with no current application, the search ends in the
				// exception below rather than a NullReferenceException.
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
					return appValue;
				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}

			/// <summary>
			/// Works like FindResource but over name scopes: the first BindableObject in
			/// parentValues whose name scope knows name supplies the element. Unlike FindResource
			/// it returns null instead of throwing when nothing matches, so callers then build a
			/// binding with a null Source.
			/// </summary>
			object FindReference(string name)
			{
				foreach (var parent in parentValues)
				{
					if (parent is BindableObject bindable && NameScope.GetNameScope(bindable)?.FindByName(name) is object value)
						return value;
				}
				return null;
			}

			internal object LoadDataTemplate()
			{
				var v = new ViewCell();
				// A fresh NameScope on each call keeps the "_this" name registered below private
				// to this cell, so many cells built from the same template don't clash.
				var nameScope = new NameScope();
				NameScope.SetNameScope(v, nameScope);

				// Row 0 holds the content at star height and row 1 is a fixed 1-unit row for the
				// separator. Columns 1* and 2* split the width left after the 15-unit side margins
				// and column spacing into thirds, e.g. 270 units become 90 for the checkbox column
				// and 180 for the details.
				var grid10 = new Grid()
				{
					Margin = new Thickness(15, 0),
					Padding = new Thickness(0),
					RowSpacing = 1,
					VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
					RowDefinitions = {
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1") }
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") },
						new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("2*") }
					}
				};
				var stackLayout11 = new StackLayout()
				{
					Orientation = Xamarin.Forms.StackOrientation.Horizontal
				};
				Grid.SetColumn(stackLayout11, 0);
				var tapGestureRecognizer12 = new TapGestureRecognizer();
				// Tapping anywhere in the left column runs the CheckCmd command of the row's
				// binding context.
				tapGestureRecognizer12.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CheckCmd"));
				stackLayout11.GestureRecognizers.Add(tapGestureRecognizer12);
				var image13 = new Image()
				{
					Source = new FileImageSource(){ File= "selected.png" } 
				};
				// Both images sit in the same stack and are driven by IsOrder; the second goes
				// through the "inverter" converter, so which image shows follows IsOrder and that
				// converter.
				image13.SetBinding(Image.IsVisibleProperty, new Binding("IsOrder"));
				stackLayout11.Children.Add(image13);
				var image14 = new Image()
				{
					Source = new FileImageSource() { File = "unselected.png" }
				};
				image14.SetBinding(Image.IsVisibleProperty, new Binding("IsOrder") { Converter = ((IValueConverter)(FindResource("inverter"))) });
				stackLayout11.Children.Add(image14);
				grid10.Children.Add(stackLayout11);
				var grid15 = new Grid()
				{
					RowSpacing = 1,
					Style = ((Xamarin.Forms.Style)(FindResource("ListViewRowPadding")))
				};
				// grid15 and grid20 occupy the same cell, row 0 and column 1. Each binds its
				// visibility to CurrentCellIndex of the element named "_list", compared by the
				// "strComp" converter with "0" here and "1" for grid20, so that index selects
				// which detail set shows. The source is resolved once, when the cell is built.
				grid15.SetBinding(Grid.IsVisibleProperty, new Binding("CurrentCellIndex") { Converter = ((IValueConverter)(FindResource("strComp"))), ConverterParameter = "0", Source = FindReference("_list") });
				grid15.SetValue(Grid.RowProperty, 0);
				grid15.SetValue(Grid.ColumnProperty, 1);
				var label16 = new Label()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_Value"))),
				};
				label16.SetValue(Grid.RowProperty, 0);
				label16.SetValue(Grid.ColumnProperty, 0);
				// If Str2FmtDecConv applies its parameter as a .NET composite format, {0:N0} gives
				// group separators and no decimals, so 12345.6 would read 12,346 in an invariant
				// culture.
				label16.SetBinding(Label.TextProperty, new Binding("KVOwner.KV.[LeavesQty]") { ConverterParameter = "{0:N0}", Converter = ((IValueConverter)(FindResource("Str2FmtDecConv"))) });
				// SetDynamicResource lets later changes to ContentMainColor reach cells already
				// built, unlike the Style fetched by FindResource, which is fixed at build time.
				label16.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				label16.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				label16.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid15.Children.Add(label16);
				var label17 = new Label()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_Value")))
				};
				label17.SetValue(Grid.RowProperty, 1);
				label17.SetValue(Grid.ColumnProperty, 0);
				label17.SetBinding(Label.TextProperty, new Binding("KVOwner.KV.[HoldQty]") { ConverterParameter = "{0:N0}", Converter = ((IValueConverter)(FindResource("Str2FmtDecConv"))) });
				label17.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				label17.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				label17.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid15.Children.Add(label17);
				var ctrls18 = new AppCommon.Controls.AdjustLabel()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_Price")))
				};
				ctrls18.SetValue(Grid.RowProperty, 0);
				ctrls18.SetValue(Grid.ColumnProperty, 1);
				// A three-section custom format for positive, negative and zero values: 1234.5
				// reads +1,234.5, -0.256 reads -0.26, and a value that rounds to zero, such as
				// -0.001, falls to the third section and reads 0. The same value also picks the
				// text color through PMColorConv.
				ctrls18.SetBinding(Label.TextProperty, new Binding("KVOwner.KV.[ProfitOrLoss]") { ConverterParameter = "{0:+#,0.##;-#,0.##;0.##}", Converter = ((IValueConverter)(FindResource("Str2FmtDecConv"))) });
				ctrls18.SetBinding(Label.TextColorProperty, new Binding("KVOwner.KV.[ProfitOrLoss]") { Converter = ((IValueConverter)(FindResource("PMColorConv"))) });
				ctrls18.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				ctrls18.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid15.Children.Add(ctrls18);
				var label19 = new Label()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_ChangePar")))
				};
				label19.SetValue(Grid.RowProperty, 1);
				label19.SetValue(Grid.ColumnProperty, 1);
				// The character after the closing brace is literal text appended to the number,
				// e.g. 3.456 would read +3.46 followed by it.
				label19.SetBinding(Label.TextProperty, new Binding("KVOwner.KV.[ProfitOrLossPercent]") { ConverterParameter = "{0:+#,0.00;-#,0.00;0.00}％", Converter = ((IValueConverter)(FindResource("Str2FmtDecConv"))) });
				label19.SetBinding(Label.TextColorProperty, new Binding("KVOwner.KV.[ProfitOrLossPercent]") { Converter = ((IValueConverter)(FindResource("PMColorConv"))) });
				label19.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				label19.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid15.Children.Add(label19);
				grid10.Children.Add(grid15);
				var grid20 = new Grid()
				{
					RowSpacing = 1,
					Style = ((Xamarin.Forms.Style)(FindResource("ListViewRowPadding")))
				};
				// Same visibility binding as grid15, with "1" as the compared value.
				grid20.SetBinding(Grid.IsVisibleProperty, new Binding("CurrentCellIndex") { Converter = ((IValueConverter)(FindResource("strComp"))), ConverterParameter = "1", Source = FindReference("_list") });

				grid20.SetValue(Grid.RowProperty, 0);
				grid20.SetValue(Grid.ColumnProperty, 1);
				var ctrls21 = new AppCommon.Controls.AdjustLabel()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_Value"))),
					HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
				};
				ctrls21.SetValue(Grid.RowProperty, 0);
				ctrls21.SetValue(Grid.ColumnProperty, 0);
				ctrls21.SetBinding(Label.TextProperty, new Binding("KVOwner.KV.[CalculatedPrice]") { ConverterParameter = "{0:#,0.##;-#,0.##;0.##}", Converter = ((IValueConverter)(FindResource("Str2FmtDecConv"))) });
				ctrls21.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				ctrls21.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				ctrls21.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid20.Children.Add(ctrls21);
				var grid22 = new Grid();
				((INameScope)nameScope).RegisterName("_this", grid22);
				if (grid22.StyleId == null)
					grid22.StyleId = "_this";
				grid22.SetValue(Grid.RowProperty, 1);
				grid22.SetValue(Grid.ColumnProperty, 0);
				// Setting BindingContext to KVOwner makes the child's path KV.[PositionPrice]
				// resolve against KVOwner. grid22 itself is passed to PriceConv as
				// ConverterParameter, so that converter receives the container along with the
				// value.
				grid22.SetBinding(Grid.BindingContextProperty, new Binding("KVOwner"));
				var ctrls23 = new AppCommon.Controls.AdjustLabel()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_Value"))),
					HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
				};
				ctrls23.SetBinding(Label.TextProperty, new Binding("KV.[PositionPrice]") { ConverterParameter = grid22, Converter = ((IValueConverter)(FindResource("PriceConv"))) });
				ctrls23.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				ctrls23.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				ctrls23.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid22.Children.Add(ctrls23);
				grid20.Children.Add(grid22);
				var label25 = new Label()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_Value")))
				};
				label25.SetValue(Grid.RowProperty, 0);
				label25.SetValue(Grid.ColumnProperty, 1);
				// The parameter holds two date patterns joined by '@'; how they are applied is
				// left to Str2FmtDtConv.
				label25.SetBinding(Label.TextProperty, new Binding("KVOwner.KV.[ExecutionDay]") { ConverterParameter = "yyyyMMdd@yyyy/MM/dd", Converter = ((IValueConverter)(FindResource("Str2FmtDtConv"))) });
				label25.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				label25.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				label25.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid20.Children.Add(label25);
				var label26 = new Label()
				{
					Style = ((Xamarin.Forms.Style)(FindResource("Grid_Data_Value")))
				};
				label26.SetValue(Grid.RowProperty, 1);
				label26.SetValue(Grid.ColumnProperty, 1);
				label26.SetBinding(Label.TextProperty, new Binding("KVOwner.KV.[ExpireDay]") { ConverterParameter = "yyyyMMdd@yyyy/MM/dd", Converter = ((IValueConverter)(FindResource("Str2FmtDtConv"))) });
				label26.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				label26.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
				label26.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
				grid20.Children.Add(label26);
				grid10.Children.Add(grid20);
				// Bottom row: a 1-unit line spanning both columns. Its color follows the
				// SeparateLineColor dynamic resource, so changing that resource recolors rows
				// already built.
				var separaterView27 = new AppCommon.Controls.SeparaterView()
				{
					HeightRequest = 1
				};
				separaterView27.SetValue(Grid.RowProperty, 1);
				separaterView27.SetValue(Grid.ColumnSpanProperty, 2);
				separaterView27.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
				grid10.Children.Add(separaterView27);
				// The finished ViewCell carries grid10 as its whole view and is returned to the
				// caller.
				v.View = grid10;
				return v;
			}
		}
	}
}
