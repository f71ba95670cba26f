/*
 * Builds, in code, the view tree for one execution row of the order detail page and binds every
 * field to an indexed entry of a KV property on whatever binding context the returned view later
 * receives. LoadDataTemplate nests a three-column, two-row grid of value-and-unit pairs above a
 * one-unit separator row. The WithText helper attaches a text binding to each label and hands the
 * same label back, so it can sit inline in the collection initializers. Styles and converters are
 * looked up by key in the application resources on every call, so Application.Current and those
 * keys must exist before the method runs.
 */
using AppCommon.Controls;
using Xamarin.Forms;

namespace ElnoRex.Views {
	public partial class OrderDetailPageView : AppCommon.Views.OrderDetailPageViewBase {
        #region Data Template
        /// <summary>
        /// Each call returns a new outer Grid typed as object. No binding context is set here, so
        /// the bindings resolve only once a context exposing KV is assigned to the grid or
        /// inherited from its container. A missing resource key makes the ResourceDictionary
        /// indexer throw, and a resource of the wrong type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        internal object LoadDataTemplate() {
            // The outer grid has a star-sized row 0 that holds the data grid. Its row 1 is a fixed
            // one-unit row that holds the separator.
            var cell =
                new Grid {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    ColumnSpacing = 2,
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) }
                    },
                    Children = {
                        new Grid {
                            // Children are added with Add(view, left, top), where left is the
                            // column and top is the row, so the fields fill column by column.
                            // Column 0 shows the execution day over the total price, column 1 the
                            // quantity over the price, and column 2 the commission over the
                            // commission tax. The Auto rows size to their tallest content, and the
                            // three star columns each take a third of the width. The date
                            // converter's parameter carries two date patterns joined by '@'; what
                            // it does with them is up to that converter resource.
                            RowDefinitions = {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
                            ColumnDefinitions = {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                            },
                            Children = {
                                {
                                    WithText(
                                        new Label {
                                            Style = (Style)Application.Current.Resources["OrderDetail_MNumDataLabel_ExcDay"],
                                            VerticalTextAlignment = TextAlignment.Center
                                        },
                                        new Binding("KV.[ExecutionDay]", converter: (IValueConverter)Application.Current.Resources["Str2FmtDtConv"], converterParameter: "yyyyMMdd@yyyy/MM/dd")),
                                    0, 0
                                },
                                {
                                    new StackLayout {
                                        // In each value-and-unit pair, the number takes the
                                        // remaining width through EndAndExpand and right-aligns
                                        // its text. The unit stays at the right edge, directly
                                        // after the number because Spacing is 0. The total price
                                        // format has positive, negative and zero sections and
                                        // keeps at most four decimals with trailing zeros dropped.
                                        // If the converter applies it through string.Format,
                                        // 1234.5 becomes "1,234.5", -0.25 becomes "-0.25" and 0
                                        // becomes "0".
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 0,
                                        Children = {
                                            WithText(
                                                new AdjustLabel {
                                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    HorizontalTextAlignment = TextAlignment.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_NumDataLabel"]
                                                },
                                                new Binding("KV.[TotalPrice]", converter: (IValueConverter)Application.Current.Resources["Str2FmtDecConv"], converterParameter: "{0:#,0.####;-#,0.####;0.####}")),
                                            WithText(
                                                new Label {
                                                    HorizontalOptions = LayoutOptions.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_Unit"]
                                                },
                                                new Binding("KV.[OrderPriceUnit]"))
                                        }
                                    },
                                    0, 1
                                },
                                {
                                    new StackLayout {
                                        // The N0 format groups thousands and keeps no decimals, so
                                        // 1500 shows as "1,500" and 2.6 rounds to "3"; the group
                                        // separator follows the current culture. The quantity's
                                        // unit comes from ExecQtyUnit, not from the order price
                                        // unit.
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 0,
                                        Children = {
                                            WithText(
                                                new AdjustLabel {
                                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    HorizontalTextAlignment = TextAlignment.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_NumDataLabel"]
                                                },
                                                new Binding("KV.[Qty]", converter: (IValueConverter)Application.Current.Resources["Str2FmtDecConv"], converterParameter: "{0:N0}")),
                                            WithText(
                                                new Label {
                                                    HorizontalOptions = LayoutOptions.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_Unit"]
                                                },
                                                new Binding("KV.[ExecQtyUnit]"))
                                        }
                                    },
                                    1, 0
                                },
                                {
                                    new StackLayout {
                                        // Price has no converter, so its text is the KV entry
                                        // exactly as stored. It shares OrderPriceUnit with the
                                        // total price above it.
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 0,
                                        Children = {
                                            WithText(
                                                new AdjustLabel {
                                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    HorizontalTextAlignment = TextAlignment.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_NumDataLabel"]
                                                },
                                                new Binding("KV.[Price]")),
                                            WithText(
                                                new Label {
                                                    HorizontalOptions = LayoutOptions.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_Unit"]
                                                },
                                                new Binding("KV.[OrderPriceUnit]"))
                                        }
                                    },
                                    1, 1
                                },
                                {
                                    new StackLayout {
                                        // Commission uses the same N0 formatting as the quantity,
                                        // and its unit comes from ExecPriceUnit.
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 0,
                                        Children = {
                                            WithText(
                                                new AdjustLabel {
                                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    HorizontalTextAlignment = TextAlignment.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_NumDataLabel"]
                                                },
                                                new Binding("KV.[Commission]", converter: (IValueConverter)Application.Current.Resources["Str2FmtDecConv"], converterParameter: "{0:N0}")),
                                            WithText(
                                                new Label {
                                                    HorizontalOptions = LayoutOptions.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_Unit"]
                                                },
                                                new Binding("KV.[ExecPriceUnit]"))
                                        }
                                    },
                                    2, 0
                                },
                                {
                                    new StackLayout {
                                        // Commission tax sits under the commission in column 2,
                                        // with the same N0 formatting and the same ExecPriceUnit
                                        // unit.
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 0,
                                        Children = {
                                            WithText(
                                                new AdjustLabel {
                                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    HorizontalTextAlignment = TextAlignment.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_NumDataLabel"]
                                                },
                                                new Binding("KV.[CommissionTax]", converter: (IValueConverter)Application.Current.Resources["Str2FmtDecConv"], converterParameter: "{0:N0}")),
                                            WithText(
                                                new Label {
                                                    HorizontalOptions = LayoutOptions.End,
                                                    Style = (Style)Application.Current.Resources["OrderDetail_Unit"]
                                                },
                                                new Binding("KV.[ExecPriceUnit]"))
                                        }
                                    },
                                    2, 1
                                }
                            }
                        },
                        {
                            new Label {
                                // The separator label has no text, so its whole look comes from
                                // this style. It is placed at column 0, row 1 of the outer grid,
                                // which is the fixed one-unit row.
                                Style = (Style)Application.Current.Resources["CellSeparateLine"]
                            },
                            0, 1
                        }
                    }
                };
            // This sets the attached Row on the cell itself. It only takes effect when the cell is
            // placed inside a parent Grid, where it lands in row 0; any other container ignores
            // it.
            Grid.SetRow(cell, 0);
            return cell;
        }

        /// <summary>
        /// Being generic, WithText returns the caller's concrete type, so an AdjustLabel stays an
        /// AdjustLabel and can go straight into a Children initializer. It always binds
        /// Label.TextProperty whatever T is, so callers pass labels.
        /// </summary>
        private static T WithText<T>(T label, BindingBase binding) where T : BindableObject {
            // The binding names no Source, so it resolves against the label's inherited
            // BindingContext. Calling SetBinding again on the same label would replace this Text
            // binding.
            label.SetBinding(Label.TextProperty, binding);
            // The method returns the same instance it was given, now carrying the binding, not a
            // copy.
            return label;
        }
        #endregion
    }
}
