/*
 * Builds one list row for the forex page as a ViewCell. The row shows a flag and symbol, the bid
 * and ask prices each split across two labels with an arrow beside them, and a change value, all
 * bound to entries of the row item's KV indexer. Styles and converters come from
 * FindStaticResource, which checks the parent elements in parentValues first and then the
 * application resources. Each lookup runs while the row is being built, so a missing key stops
 * LoadDataTemplate with an exception. Each call returns a fresh cell with its own controls and
 * name scope.
 */
namespace ElnoRex.Views {
    
    
    /// <summary>
    ///ForexPageView 의 코드 숨김 클래스입니다.
    /// </summary>
    /// <remarks>
    ///ForexPageView 의 코드 숨김 클래스입니다.
    /// </remarks>
    public partial class ForexPageView : global::AppCommon.Views.ForexPageViewBase {
        
        private sealed partial class RateRowTemplate {
            
            /// <summary>
            /// Creates the controls, names five of them, lays out an outer grid and an inner grid,
            /// and sets up the bindings. It then returns the ViewCell whose View is the outer grid.
            /// Every static style and converter is fetched through FindStaticResource at this
            /// point, not later.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Image _ForexPageView_Image_1 = new global::Xamarin.Forms.Image();
                global::Xamarin.Forms.Label _ForexPageView_Label_1 = new global::Xamarin.Forms.Label();
                global::AppCommon.Controls.AdjustLabel _ForexPageView_AdjustLabel_1 = new global::AppCommon.Controls.AdjustLabel();
                global::AppCommon.Controls.AdjustLabel _ForexPageView_AdjustLabel_2 = new global::AppCommon.Controls.AdjustLabel();
                global::Xamarin.Forms.Label _ForexPageView_Label_2 = new global::Xamarin.Forms.Label();
                global::AppCommon.Controls.AdjustLabel _ForexPageView_AdjustLabel_3 = new global::AppCommon.Controls.AdjustLabel();
                global::AppCommon.Controls.AdjustLabel _ForexPageView_AdjustLabel_4 = new global::AppCommon.Controls.AdjustLabel();
                global::Xamarin.Forms.Label _ForexPageView_Label_3 = new global::Xamarin.Forms.Label();
                global::AppCommon.Controls.AdjustLabel _ForexPageView_AdjustLabel_5 = new global::AppCommon.Controls.AdjustLabel();
                global::Xamarin.Forms.Grid _ForexPageView_Grid_1 = new global::Xamarin.Forms.Grid();
                global::AppCommon.Controls.SeparaterView _ForexPageView_SeparaterView_1 = new global::AppCommon.Controls.SeparaterView();
                global::Xamarin.Forms.Grid _grid = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.ViewCell _ForexPageView = new global::Xamarin.Forms.ViewCell();
                // The name scope is attached to the ViewCell, so the names registered below
                // resolve from this cell. Only the outer grid and the four bid/ask price labels
                // get names; the image, symbol label, arrows, change label and separator stay
                // anonymous.
                global::Xamarin.Forms.Internals.NameScope nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(_ForexPageView, nameScope);
                ((global::Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("_grid", _grid);
                // StyleId is filled with the registered name only when nothing has set it yet, so
                // an existing StyleId is kept.
                if ((_grid.StyleId == null)) {
                    _grid.StyleId = "_grid";
                }
                ((global::Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("_bidPrice", _ForexPageView_AdjustLabel_1);
                if ((_ForexPageView_AdjustLabel_1.StyleId == null)) {
                    _ForexPageView_AdjustLabel_1.StyleId = "_bidPrice";
                }
                ((global::Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("_bidPriceLower", _ForexPageView_AdjustLabel_2);
                if ((_ForexPageView_AdjustLabel_2.StyleId == null)) {
                    _ForexPageView_AdjustLabel_2.StyleId = "_bidPriceLower";
                }
                ((global::Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("_askPrice", _ForexPageView_AdjustLabel_3);
                if ((_ForexPageView_AdjustLabel_3.StyleId == null)) {
                    _ForexPageView_AdjustLabel_3.StyleId = "_askPrice";
                }
                ((global::Xamarin.Forms.Internals.INameScope)(nameScope)).RegisterName("_askPriceLower", _ForexPageView_AdjustLabel_4);
                if ((_ForexPageView_AdjustLabel_4.StyleId == null)) {
                    _ForexPageView_AdjustLabel_4.StyleId = "_askPriceLower";
                }
                // The outer grid has 15 units of side margin and no vertical margin. It has two
                // rows: the inner content grid in a star row that takes all remaining height, and
                // a fixed 1-unit row for the separator line.
                _grid.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
                _grid.ColumnSpacing = 2;
                _grid.Margin = new global::Xamarin.Forms.Thickness(15, 0);
                _grid.Padding = new global::Xamarin.Forms.Thickness(0);
                _grid.RowSpacing = 0;
                _grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });
                _grid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(1) });
                // With zero row and column spacing, the inner grid's widths come only from its
                // column definitions. Any padding comes from the ListViewRowPadding style.
                _ForexPageView_Grid_1.RowSpacing = 0;
                _ForexPageView_Grid_1.ColumnSpacing = 0;
                _ForexPageView_Grid_1.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("ListViewRowPadding")));
                // The rows are sized 2:1, so on a 60-unit content height the flag row gets 40 and
                // the symbol row 20. Every other control spans both rows.
                _ForexPageView_Grid_1.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(2, global::Xamarin.Forms.GridUnitType.Star) });
                _ForexPageView_Grid_1.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });
                // There are eight columns. Column 0 (Auto) is as wide as the flag and symbol need,
                // and columns 3 and 6 are fixed at 15 for the arrows. The star columns 1, 2, 4, 5
                // and 7 split what is left as 3:5:3:5:6. For example, 220 remaining units give 30,
                // 50, 30, 50 and 60.
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(3, global::Xamarin.Forms.GridUnitType.Star) });
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(5, global::Xamarin.Forms.GridUnitType.Star) });
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(15) });
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(3, global::Xamarin.Forms.GridUnitType.Star) });
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(5, global::Xamarin.Forms.GridUnitType.Star) });
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(15) });
                _ForexPageView_Grid_1.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(6, global::Xamarin.Forms.GridUnitType.Star) });

                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_Image_1, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_Image_1, 0);
                // The flag image and the symbol label below it both read KV.[Symbol] from the
                // binding context. The image goes through the FlagPierConv converter; the label
                // shows the value directly.
                _ForexPageView_Image_1.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("KV.[Symbol]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("FlagPierConv")))));
                _ForexPageView_Image_1.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
                // The 4-unit top margin keeps the flag off the top edge of the row. AspectFit
                // scales it to fit column 0 without cropping.
                _ForexPageView_Image_1.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_Image_1);

                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_Label_1, 1);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_Label_1, 0);
                _ForexPageView_Label_1.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                _ForexPageView_Label_1.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                _ForexPageView_Label_1.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("KV.[Symbol]"));
                _ForexPageView_Label_1.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("Grid_Data_SymbolCode")));
                _ForexPageView_Label_1.Margin = new global::Xamarin.Forms.Thickness(4, 0, 0, 0);
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_Label_1);

                // Bid is shown by two labels bound to the same KV.[Bid] value: forexPriceConv1
                // feeds column 1 and forexPriceConv2 feeds column 2, with the FX_Price1 and
                // FX_Price2 styles. Each binding passes the outer _grid as the converter
                // parameter, so the converters receive this row's grid along with the value.
                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_AdjustLabel_1, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_AdjustLabel_1, 1);
                global::Xamarin.Forms.Grid.SetRowSpan(_ForexPageView_AdjustLabel_1, 2);
                _ForexPageView_AdjustLabel_1.SetBinding(global::AppCommon.Controls.BlinkLabel.BlinkFormattedTextProperty, new global::Xamarin.Forms.Binding("KV.[Bid]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("forexPriceConv1"))), converterParameter: _grid));
                _ForexPageView_AdjustLabel_1.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("FX_Price1")));
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_AdjustLabel_1);

                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_AdjustLabel_2, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_AdjustLabel_2, 2);
                global::Xamarin.Forms.Grid.SetRowSpan(_ForexPageView_AdjustLabel_2, 2);
                _ForexPageView_AdjustLabel_2.SetBinding(global::AppCommon.Controls.BlinkLabel.BlinkFormattedTextProperty, new global::Xamarin.Forms.Binding("KV.[Bid]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("forexPriceConv2"))), converterParameter: _grid));
                _ForexPageView_AdjustLabel_2.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("FX_Price2")));
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_AdjustLabel_2);

                // The bid arrow label has two bindings on KV.[Bid], one for text through
                // BArrowConv and one for color through BidColorConv. A change to Bid therefore
                // updates both.
                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_Label_2, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_Label_2, 3);
                global::Xamarin.Forms.Grid.SetRowSpan(_ForexPageView_Label_2, 2);
                _ForexPageView_Label_2.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                _ForexPageView_Label_2.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("KV.[Bid]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("BidColorConv"))), converterParameter: _grid));
                _ForexPageView_Label_2.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("KV.[Bid]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("BArrowConv"))), converterParameter: _grid));
                _ForexPageView_Label_2.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("FX_Arrow")));
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_Label_2);

                // Ask mirrors the bid layout in columns 4 and 5, using the same two price
                // converters and styles on KV.[Ask].
                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_AdjustLabel_3, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_AdjustLabel_3, 4);
                global::Xamarin.Forms.Grid.SetRowSpan(_ForexPageView_AdjustLabel_3, 2);
                _ForexPageView_AdjustLabel_3.SetBinding(global::AppCommon.Controls.BlinkLabel.BlinkFormattedTextProperty, new global::Xamarin.Forms.Binding("KV.[Ask]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("forexPriceConv1"))), converterParameter: _grid));
                _ForexPageView_AdjustLabel_3.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("FX_Price1")));
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_AdjustLabel_3);

                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_AdjustLabel_4, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_AdjustLabel_4, 5);
                global::Xamarin.Forms.Grid.SetRowSpan(_ForexPageView_AdjustLabel_4, 2);
                _ForexPageView_AdjustLabel_4.SetBinding(global::AppCommon.Controls.BlinkLabel.BlinkFormattedTextProperty, new global::Xamarin.Forms.Binding("KV.[Ask]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("forexPriceConv2"))), converterParameter: _grid));
                _ForexPageView_AdjustLabel_4.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("FX_Price2")));
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_AdjustLabel_4);

                // The ask arrow in column 6 uses AArrowConv for text and AskColorConv for color,
                // so it matches the bid arrow but takes its own converters.
                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_Label_3, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_Label_3, 6);
                global::Xamarin.Forms.Grid.SetRowSpan(_ForexPageView_Label_3, 2);
                _ForexPageView_Label_3.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                _ForexPageView_Label_3.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("KV.[Ask]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("AskColorConv"))), converterParameter: _grid));
                _ForexPageView_Label_3.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("KV.[Ask]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("AArrowConv"))), converterParameter: _grid));
                _ForexPageView_Label_3.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("FX_Arrow")));
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_Label_3);

                // The change column binds KV.[ChangedPrice] to BlinkTextProperty, not the
                // formatted-text property the price labels use. Its text converter PriceConvSigned
                // gets _grid as a parameter, while its color binding through PMColorConv gets no
                // parameter.
                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_AdjustLabel_5, 0);
                global::Xamarin.Forms.Grid.SetColumn(_ForexPageView_AdjustLabel_5, 7);
                global::Xamarin.Forms.Grid.SetRowSpan(_ForexPageView_AdjustLabel_5, 2);
                _ForexPageView_AdjustLabel_5.SetBinding(global::AppCommon.Controls.BlinkLabel.BlinkTextProperty, new global::Xamarin.Forms.Binding("KV.[ChangedPrice]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("PriceConvSigned"))), converterParameter: _grid));
                _ForexPageView_AdjustLabel_5.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("KV.[ChangedPrice]", converter: ((global::Xamarin.Forms.IValueConverter)(FindStaticResource("PMColorConv")))));
                _ForexPageView_AdjustLabel_5.Style = ((global::Xamarin.Forms.Style)(FindStaticResource("FX_Diff")));
                _ForexPageView_Grid_1.Children.Add(_ForexPageView_AdjustLabel_5);

                // The inner grid goes into row 0 of the outer grid, which is its default row.
                _grid.Children.Add(_ForexPageView_Grid_1);

                // The separator fills the outer grid's 1-unit second row, and its HeightRequest of
                // 1 matches that row. Its background is a dynamic resource, so it follows later
                // changes to SeparateLineColor, unlike the static lookups above, which are read
                // once.
                global::Xamarin.Forms.Grid.SetRow(_ForexPageView_SeparaterView_1, 1);
                _ForexPageView_SeparaterView_1.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "SeparateLineColor");
                _ForexPageView_SeparaterView_1.HeightRequest = 1;
                _grid.Children.Add(_ForexPageView_SeparaterView_1);

                // The cell is returned as object. Callers get the ViewCell whose content is the
                // outer grid built above.
                _ForexPageView.View = _grid;
                return _ForexPageView;
            }

            /// <summary>
            /// Looks up a resource by key. It walks parentValues in order and returns the value
            /// from the first VisualElement whose Resources contain the key, so a nearer parent's
            /// entry overrides a later one with the same key. If none has it, it falls back to
            /// Application.Current.Resources. If both searches fail, it throws KeyNotFoundException
            /// naming the key, and no value is returned.
            /// </summary>
            private object FindStaticResource(string key) {
                object value;
                // When parentValues is null, the parent walk is skipped and only the application
                // resources are searched.
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        global::Xamarin.Forms.VisualElement provider = parent as global::Xamarin.Forms.VisualElement;
                        // Forms 5 keeps IsResourcesCreated internal, so each element's dictionary
                        // is read as it stands (an element without one gets an empty one); the
                        // data template among the parents has none and is skipped.
                        if (provider != null && provider.Resources.TryGetValue(key, out value)) {
                            return value;
                        }
                    }
                }
                // Application.Current and its Resources are both checked for null, so with no
                // running application the lookup goes straight to the exception.
                global::Xamarin.Forms.Application application = global::Xamarin.Forms.Application.Current;
                if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value)) {
                    return value;
                }
                throw new global::System.Collections.Generic.KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
