/*
 * Builds a list row in code: a ViewCell whose grid shows a state badge, symbol name and code,
 * account type, and a right-hand area with two panels. Each row binding reads one entry of the KV
 * indexer on the row's binding context, mostly through converters looked up by key. FindResource
 * resolves every style and converter key by walking parentValues, then the application dictionary,
 * and throws if nothing matches. So every key used here must already be defined on an enclosing
 * element or the application before the template loads. Both right-hand panels bind to
 * CurrentCellIndex on the page's _list, so their visibility follows that list, not the row data.
 */
namespace ElnoRex.Views {
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using AppCommon.Controls;
    
    
    public partial class SLTOUListPageView : AppCommon.Views.SLTOUListPageViewBase {
        
        private sealed partial class ListRowTemplate {
            
            /// <summary>
            /// Each call builds a fresh control tree, so cells never share views; any missing style
            /// or converter key makes this throw partway through construction.
            /// </summary>
            internal object LoadDataTemplate() {
                ViewCell cell = new ViewCell();

                // Root rows are 5, star and 5 units, so content sits in row 1 between thin bands.
                // Columns split 3:4, e.g. a 350-wide cell minus 15 padding per side leaves 320,
                // giving about 137 and 183.
                Grid root = new Grid();
                Grid.SetRow(root, 0);
                root.Padding = new Thickness(15, 0);
                root.RowSpacing = 0;
                root.VerticalOptions = LayoutOptions.FillAndExpand;
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

                // Added first and spanning all three rows and both columns, so it is drawn beneath
                // every later child and tints the whole row from KaitoriFlag.
                Grid background = new Grid();
                Grid.SetRowSpan(background, 3);
                Grid.SetColumnSpan(background, 2);
                background.SetBinding(VisualElement.BackgroundColorProperty, KvBinding("KaitoriFlag", "bToBgColorConv"));
                root.Children.Add(background);

                // Holds the left column in three equal star rows: state badge, name and code, and
                // account type.
                Grid symbolGrid = new Grid();
                Grid.SetRow(symbolGrid, 1);
                Grid.SetColumn(symbolGrid, 0);
                symbolGrid.HorizontalOptions = LayoutOptions.Fill;
                symbolGrid.RowSpacing = 4;
                symbolGrid.VerticalOptions = LayoutOptions.Fill;
                symbolGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                symbolGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                symbolGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                // The rounded box and the label added after it share row 0, so the label draws on
                // top of the box.
                RoundRectView stateBox = new RoundRectView();
                Grid.SetRow(stateBox, 0);
                Grid.SetColumnSpan(stateBox, 4);
                stateBox.Margin = new Thickness(0);
                stateBox.SetBinding(VisualElement.BackgroundColorProperty, KvBinding("State", "StateBgColorConv"));
                stateBox.SetValue(RoundRectView.CornerRadiusProperty, -1f);
                stateBox.HeightRequest = 24;
                // Box and label use the same KaitoriFlag binding, so the badge and its text show
                // or hide together.
                stateBox.SetBinding(VisualElement.IsVisibleProperty, KvBinding("KaitoriFlag", "boolConv", "true"));
                stateBox.SetValue(RoundRectView.StrokeWidthProperty, 0f);
                symbolGrid.Children.Add(stateBox);

                Label stateLabel = new Label();
                Grid.SetRow(stateLabel, 0);
                Grid.SetColumnSpan(stateLabel, 4);
                stateLabel.HorizontalOptions = LayoutOptions.Center;
                stateLabel.SetBinding(VisualElement.IsVisibleProperty, KvBinding("KaitoriFlag", "boolConv", "true"));
                stateLabel.Style = (Style)FindResource("Grid_Data_TypeData");
                stateLabel.SetBinding(Label.TextProperty, KvBinding("StateText"));
                stateLabel.SetBinding(Label.TextColorProperty, KvBinding("State", "StateTxtColorConv"));
                stateLabel.VerticalOptions = LayoutOptions.Center;
                stateLabel.VerticalTextAlignment = TextAlignment.Center;
                symbolGrid.Children.Add(stateLabel);

                // Tail truncation keeps a long name inside its three-column span instead of
                // running into the code in column 3.
                Label symbolNameLabel = new Label();
                Grid.SetRow(symbolNameLabel, 1);
                Grid.SetColumnSpan(symbolNameLabel, 3);
                symbolNameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                symbolNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                symbolNameLabel.Style = (Style)FindResource("Grid_Data_SymbolName");
                symbolNameLabel.SetBinding(Label.TextProperty, KvBinding("SymbolName"));
                symbolNameLabel.SetBinding(Label.TextColorProperty, KvBinding("KaitoriFlag", "bToTxtColorConv"));
                symbolNameLabel.VerticalOptions = LayoutOptions.Center;
                symbolNameLabel.VerticalTextAlignment = TextAlignment.Center;
                symbolGrid.Children.Add(symbolNameLabel);

                Label symbolCodeLabel = new Label();
                Grid.SetRow(symbolCodeLabel, 1);
                Grid.SetColumn(symbolCodeLabel, 3);
                symbolCodeLabel.HorizontalOptions = LayoutOptions.Center;
                symbolCodeLabel.Style = (Style)FindResource("Grid_Data_SymbolCode");
                symbolCodeLabel.SetBinding(Label.TextProperty, KvBinding("Symbol"));
                symbolCodeLabel.VerticalOptions = LayoutOptions.Center;
                symbolCodeLabel.VerticalTextAlignment = TextAlignment.Center;
                symbolGrid.Children.Add(symbolCodeLabel);

                // Same layering as the state badge: the box is added before the label in row 2,
                // column 0, so the text sits over it.
                RoundRectView accountTypeBox = new RoundRectView();
                Grid.SetRow(accountTypeBox, 2);
                Grid.SetColumn(accountTypeBox, 0);
                accountTypeBox.Margin = new Thickness(0, 2);
                accountTypeBox.SetBinding(VisualElement.BackgroundColorProperty, KvBinding("KaitoriFlag", "bToBgColorConv"));
                accountTypeBox.SetValue(RoundRectView.CornerRadiusProperty, 6f);
                accountTypeBox.HeightRequest = 24;
                accountTypeBox.SetValue(RoundRectView.StrokeColorProperty, Color.Gray);
                symbolGrid.Children.Add(accountTypeBox);

                Label accountTypeLabel = new Label();
                Grid.SetRow(accountTypeLabel, 2);
                Grid.SetColumn(accountTypeLabel, 0);
                accountTypeLabel.HorizontalOptions = LayoutOptions.Center;
                accountTypeLabel.Style = (Style)FindResource("Grid_Data_TypeData");
                accountTypeLabel.SetBinding(Label.TextProperty, KvBinding("AccountTypeText"));
                accountTypeLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                accountTypeLabel.VerticalOptions = LayoutOptions.Center;
                symbolGrid.Children.Add(accountTypeLabel);

                root.Children.Add(symbolGrid);

                // This panel and updateGrid both sit in root row 1, column 1. Each compares
                // CurrentCellIndex with its own parameter ("0" here, "1" below) through strComp,
                // so which one shows is driven by the list's current index.
                Grid kaitoriGrid = new Grid();
                Grid.SetRow(kaitoriGrid, 1);
                Grid.SetColumn(kaitoriGrid, 1);
                kaitoriGrid.SetBinding(VisualElement.IsVisibleProperty, CellIndexBinding("0"));

                Label oddQtyLabel = new Label();
                Grid.SetRow(oddQtyLabel, 1);
                Grid.SetColumn(oddQtyLabel, 0);
                oddQtyLabel.HorizontalTextAlignment = TextAlignment.End;
                oddQtyLabel.Style = (Style)FindResource("Grid_Data_Value");
                // If the converter applies the parameter as a .NET format, N0 rounds to a whole
                // number with group separators, e.g. 1234567 becomes "1,234,567" under a
                // comma-grouping culture.
                oddQtyLabel.SetBinding(Label.TextProperty, KvBinding("OddQty", "Str2FmtDecConv", "{0:N0}"));
                oddQtyLabel.SetBinding(Label.TextColorProperty, KvBinding("KaitoriFlag", "bToTxtColorConv"));
                kaitoriGrid.Children.Add(oddQtyLabel);

                Label kaitoriDayLabel = new Label();
                Grid.SetRow(kaitoriDayLabel, 2);
                Grid.SetColumn(kaitoriDayLabel, 0);
                kaitoriDayLabel.HorizontalTextAlignment = TextAlignment.End;
                kaitoriDayLabel.Style = (Style)FindResource("Grid_Data_Value");
                // The parameter holds two date patterns joined by '@', which the converter
                // receives unchanged.
                kaitoriDayLabel.SetBinding(Label.TextProperty, KvBinding("KaitoriDay", "Str2FmtDtConv", "yyyyMMdd@yyyy/MM/dd"));
                kaitoriDayLabel.SetBinding(Label.TextColorProperty, KvBinding("KaitoriFlag", "bToTxtColorConv"));
                kaitoriGrid.Children.Add(kaitoriDayLabel);

                Label kaitoriPriceLabel = new Label();
                Grid.SetRow(kaitoriPriceLabel, 1);
                Grid.SetColumn(kaitoriPriceLabel, 1);
                kaitoriPriceLabel.HorizontalTextAlignment = TextAlignment.End;
                kaitoriPriceLabel.Style = (Style)FindResource("SLTOUList_Price");
                // As a .NET custom format the three sections cover positive, negative and zero
                // values: 1234.5 gives "1,234.5", -1234.567 gives "-1,234.57", and 0 gives "0".
                kaitoriPriceLabel.SetBinding(Label.TextProperty, KvBinding("KaitoriPrice", "OrdPriceConv", "{0:#,0.##;-#,0.##;0.##}"));
                kaitoriPriceLabel.SetBinding(Label.TextColorProperty, KvBinding("KaitoriFlag", "bToTxtColorConv"));
                kaitoriGrid.Children.Add(kaitoriPriceLabel);

                Label kaitoriValueLabel = new Label();
                Grid.SetRow(kaitoriValueLabel, 2);
                Grid.SetColumn(kaitoriValueLabel, 1);
                kaitoriValueLabel.HorizontalTextAlignment = TextAlignment.End;
                kaitoriValueLabel.Style = (Style)FindResource("Grid_Data_Value");
                kaitoriValueLabel.SetBinding(Label.TextProperty, KvBinding("KaitoriValue", "Str2FmtDecConv", "{0:N0}"));
                kaitoriValueLabel.SetBinding(Label.TextColorProperty, KvBinding("KaitoriFlag", "bToTxtColorConv"));
                kaitoriGrid.Children.Add(kaitoriValueLabel);

                root.Children.Add(kaitoriGrid);

                Grid updateGrid = new Grid();
                Grid.SetRow(updateGrid, 1);
                Grid.SetColumn(updateGrid, 1);
                updateGrid.SetBinding(VisualElement.IsVisibleProperty, CellIndexBinding("1"));

                // Spanning rows 1–2 and both columns lets this single value cover the area the
                // four kaitori labels share.
                Label updateDayLabel = new Label();
                Grid.SetRow(updateDayLabel, 1);
                Grid.SetRowSpan(updateDayLabel, 2);
                Grid.SetColumn(updateDayLabel, 0);
                Grid.SetColumnSpan(updateDayLabel, 2);
                updateDayLabel.HorizontalTextAlignment = TextAlignment.Start;
                updateDayLabel.Style = (Style)FindResource("Grid_Data_Value");
                updateDayLabel.SetBinding(Label.TextProperty, KvBinding("UpdateDay", "Str2FmtDtConv", "yyyyMMdd@yyyy/MM/dd"));
                updateDayLabel.SetBinding(Label.TextColorProperty, KvBinding("KaitoriFlag", "bToTxtColorConv"));
                updateDayLabel.VerticalTextAlignment = TextAlignment.Center;
                updateGrid.Children.Add(updateDayLabel);

                root.Children.Add(updateGrid);

                // Placed in the 5-unit bottom row across both columns, so it is drawn inside the
                // row's lower band.
                SeparaterView separator = new SeparaterView();
                Grid.SetRow(separator, 2);
                Grid.SetColumnSpan(separator, 2);
                separator.Style = (Style)FindResource("HESep");
                root.Children.Add(separator);

                cell.View = root;
                return cell;
            }

            /// <summary>
            /// Builds an indexer path, e.g. field "SymbolName" gives "KV.[SymbolName]". A null
            /// converterKey skips the lookup entirely, while a key not found anywhere throws from
            /// FindResource.
            /// </summary>
            private Binding KvBinding(string field, string converterKey = null, object converterParameter = null) {
                IValueConverter converter = converterKey == null ? null : (IValueConverter)FindResource(converterKey);
                return new Binding("KV.[" + field + "]", converter: converter, converterParameter: converterParameter);
            }

            /// <summary>
            /// Takes the first SLTOUListPageView in parentValues. If none is present, both page and
            /// list are null, and a null Source leaves the binding on the cell's own binding
            /// context instead of the list.
            /// </summary>
            private Binding CellIndexBinding(string cellIndex) {
                SLTOUListPageView page = parentValues.OfType<SLTOUListPageView>().FirstOrDefault();
                object list = page?._list;
                // Access to the page's private _list works because this class is nested inside
                // SLTOUListPageView.
                return new Binding("CurrentCellIndex", converter: (IValueConverter)FindResource("strComp"), converterParameter: cellIndex, source: list);
            }

            /// <summary>
            /// The first parent holding the key wins, so a nearer parent overrides the same key
            /// further out and in the application dictionary.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    // Only visual elements carry resources; the template itself is skipped, so a
                    // key defined nowhere on the chain falls through to the application dictionary
                    // or the exception.
                    if (parent is VisualElement provider && provider.Resources != null && provider.Resources.TryGetValue(key, out object value)) {
                        return value;
                    }
                }
                // With no current Application, or no match there, control reaches the throw,
                // naming the missing key in the message.
                ResourceDictionary appResources = Application.Current?.Resources;
                if (appResources != null && appResources.TryGetValue(key, out object appValue)) {
                    return appValue;
                }
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
