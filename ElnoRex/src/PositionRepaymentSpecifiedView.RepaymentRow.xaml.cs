/*
 * Builds, in code, the list-row cell for repayment positions. LoadDataTemplate assembles a
 * ViewCell whose content grid has a number box on the left and three overlapping detail grids on
 * the right, followed by a one-unit separator. Each bound element reads a path off the row's
 * binding context. The three detail grids switch visibility from the CurrentCellIndex of the
 * element named "_list". Resources and named elements come from FindResource and FindReference,
 * which walk parentValues outward before the application-level fallback.
 */
using System.Collections.Generic;

using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class PositionRepaymentSpecifiedView : global::AppCommon.Views.PositionRepaymentSpecifiedViewBase
    {
        private sealed partial class RepaymentRowTemplate
        {
            internal object LoadDataTemplate()
            {
                // The cell gets its own name scope, so the "_this" name registered below is scoped
                // to this cell rather than shared across rows.
                var cell = new ViewCell();
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                var rootGrid = new Grid
                {
                    Margin = new Thickness(15, 0),
                    Padding = new Thickness(0),
                    RowSpacing = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The whole row's background follows the item's IsOverNum value through the
                // OverNumGridConv converter.
                rootGrid.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsOverNum", converter: (IValueConverter)FindResource("OverNumGridConv")));
                // The row is split into a star-sized row for content and a one-unit absolute row
                // that holds the separator added at the end.
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });

                var rowGrid = new Grid
                {
                    RowSpacing = 1,
                    Style = (Style)FindResource("ListViewRowPadding"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                Grid.SetRow(rowGrid, 0);
                // A 2:1 star split gives the number box two thirds of the width, and the detail
                // column one third.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var numBox = new NumBoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetColumn(numBox, 0);
                // The number box is rebound to the item's NumBoxVM, so its own bindings resolve
                // against that object and not the row item.
                numBox.SetBinding(BindableObject.BindingContextProperty, new Binding("NumBoxVM"));
                numBox.SetValue(NumBoxView.InterceptTapEventProperty, true);
                rowGrid.Children.Add(numBox);

                // Column 0: profit or loss
                var profitGrid = new Grid();
                // All three detail grids sit in the same cell of rowGrid. Each passes its own
                // parameter ("0", "1", "2") with CurrentCellIndex from "_list" to strComp, and
                // that converter decides which of them shows.
                Grid.SetColumn(profitGrid, 1);
                profitGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("CurrentCellIndex",
                        converter: (IValueConverter)FindResource("strComp"),
                        converterParameter: "0",
                        source: FindReference("_list")));

                var profitLabel = new AdjustLabel
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("Grid_Data_Price"),
                };
                Grid.SetRow(profitLabel, 0);
                // The format has positive, negative and zero sections. Read as a .NET custom
                // format, 1234.5 gives "+1,234.5", -3 gives "-3" and 0 gives "0".
                profitLabel.SetBinding(Label.TextProperty,
                    new Binding("KVOwner.KV.[ProfitOrLoss]",
                        converter: (IValueConverter)FindResource("Str2FmtDecConv"),
                        converterParameter: "{0:+#,0.##;-#,0.##;0.##}"));
                // Text and color bind to the same ProfitOrLoss value, so the color tracks the
                // value that is shown.
                profitLabel.SetBinding(Label.TextColorProperty,
                    new Binding("KVOwner.KV.[ProfitOrLoss]",
                        converter: (IValueConverter)FindResource("PMColorConv")));
                profitGrid.Children.Add(profitLabel);

                var profitPercentLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("Grid_Data_ChangePar"),
                };
                Grid.SetRow(profitPercentLabel, 1);
                // Unlike the profit amount, this format forces two decimals and appends a
                // full-width percent sign. Read as a .NET format, 2.5 would show as "+2.50％".
                profitPercentLabel.SetBinding(Label.TextProperty,
                    new Binding("KVOwner.KV.[ProfitOrLossPercent]",
                        converter: (IValueConverter)FindResource("Str2FmtDecConv"),
                        converterParameter: "{0:+#,0.00;-#,0.00;0.00}％"));
                profitPercentLabel.SetBinding(Label.TextColorProperty,
                    new Binding("KVOwner.KV.[ProfitOrLossPercent]",
                        converter: (IValueConverter)FindResource("PMColorConv")));
                profitGrid.Children.Add(profitPercentLabel);

                rowGrid.Children.Add(profitGrid);

                // Column 1: current price and position price
                var priceGrid = new Grid();
                Grid.SetColumn(priceGrid, 1);
                priceGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("CurrentCellIndex",
                        converter: (IValueConverter)FindResource("strComp"),
                        converterParameter: "1",
                        source: FindReference("_list")));

                var calculatedPriceLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("Grid_Data_Value"),
                };
                Grid.SetRow(calculatedPriceLabel, 0);
                // This format has no "+" in its positive section, so positive prices show
                // unsigned. For example, 1500 gives "1,500".
                calculatedPriceLabel.SetBinding(Label.TextProperty,
                    new Binding("KVOwner.KV.[CalculatedPrice]",
                        converter: (IValueConverter)FindResource("Str2FmtDecConv"),
                        converterParameter: "{0:#,0.##;-#,0.##;0.##}"));
                // Text color comes from a dynamic resource rather than a converter, so it follows
                // changes to ContentMainColor at runtime.
                calculatedPriceLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                priceGrid.Children.Add(calculatedPriceLabel);

                var ownerGrid = new Grid();
                ((INameScope)nameScope).RegisterName("_this", ownerGrid);
                // StyleId is filled only if it is still unset, so a value already present is kept.
                if (ownerGrid.StyleId == null)
                    ownerGrid.StyleId = "_this";
                Grid.SetRow(ownerGrid, 1);
                Grid.SetColumn(ownerGrid, 0);
                // The grid's binding context becomes KVOwner. That is why the label inside it
                // binds the relative path "KV.[PositionPrice]" instead of the "KVOwner.KV..." form
                // used elsewhere.
                ownerGrid.SetBinding(BindableObject.BindingContextProperty, new Binding("KVOwner"));

                var positionPriceLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("Grid_Data_Value"),
                };
                // The ownerGrid instance itself is passed as the converter parameter, so PriceConv
                // receives the element that carries KVOwner as its context.
                positionPriceLabel.SetBinding(Label.TextProperty,
                    new Binding("KV.[PositionPrice]",
                        converter: (IValueConverter)FindResource("PriceConv"),
                        converterParameter: ownerGrid));
                positionPriceLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                ownerGrid.Children.Add(positionPriceLabel);

                priceGrid.Children.Add(ownerGrid);
                rowGrid.Children.Add(priceGrid);

                // Column 2: execution day and expire day
                var dateGrid = new Grid();
                Grid.SetColumn(dateGrid, 1);
                dateGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("CurrentCellIndex",
                        converter: (IValueConverter)FindResource("strComp"),
                        converterParameter: "2",
                        source: FindReference("_list")));

                var executionDayLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("Grid_Data_Value"),
                };
                Grid.SetRow(executionDayLabel, 0);
                // The parameter holds two date patterns joined by '@'. Str2FmtDtConv receives them
                // as one string.
                executionDayLabel.SetBinding(Label.TextProperty,
                    new Binding("KVOwner.KV.[ExecutionDay]",
                        converter: (IValueConverter)FindResource("Str2FmtDtConv"),
                        converterParameter: "yyyyMMdd@yyyy/MM/dd"));
                executionDayLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                dateGrid.Children.Add(executionDayLabel);

                var expireDayLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("Grid_Data_Value"),
                };
                Grid.SetRow(expireDayLabel, 1);
                expireDayLabel.SetBinding(Label.TextProperty,
                    new Binding("KVOwner.KV.[ExpireDay]",
                        converter: (IValueConverter)FindResource("Str2FmtDtConv"),
                        converterParameter: "yyyyMMdd@yyyy/MM/dd"));
                expireDayLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                dateGrid.Children.Add(expireDayLabel);

                rowGrid.Children.Add(dateGrid);
                rootGrid.Children.Add(rowGrid);

                // The separator fills the one-unit absolute row reserved at the top of the method.
                var separator = new SeparaterView
                {
                    HeightRequest = 1,
                };
                Grid.SetRow(separator, 1);
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                rootGrid.Children.Add(separator);

                cell.View = rootGrid;
                return cell;
            }

            /// <summary>
            /// Returns the value from the first VisualElement in parentValues whose Resources
            /// contain the key. If none has it, the application's resources are searched, and a
            /// KeyNotFoundException is thrown when neither has it. The template's FindResource
            /// casts assume the key exists, so a missing resource fails while the row is built.
            /// </summary>
            object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    // Entries that are not VisualElements are skipped, so non-visual parents never
                    // supply resources.
                    var provider = parent as VisualElement;
                    // An element's own Resources are searched (IResourcesProvider is internal to Forms).
                    if (provider != null && provider.Resources.TryGetValue(key, out var value))
                        return value;
                }

                // Application.Current is checked for null so that building the row outside a
                // running application falls through to the exception instead of failing on the
                // null.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            /// <summary>
            /// Walks parentValues in order and returns the first non-null match from any
            /// BindableObject's name scope, or null if none matches. A null result is then used as
            /// the binding source for the visibility bindings.
            /// </summary>
            object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    var bindable = parent as BindableObject;
                    // Parents without an attached name scope yield null here and are passed over
                    // by the null-conditional lookup.
                    var scope = bindable == null ? null : NameScope.GetNameScope(bindable);
                    var value = scope?.FindByName(name);
                    if (value != null)
                        return value;
                }

                return null;
            }
        }
    }
}
