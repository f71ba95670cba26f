/*
 * Builds the order detail page entirely in code. A scrolling stack holds the symbol header, one
 * caption-and-value row per order field, and the execution captions and list. Below it sits a row
 * with the amend and cancel buttons, and an overlay is laid over both. Every binding path resolves
 * against the page's BindingContext. The Row method builds each field line and takes an optional
 * converter, unit and visibility path.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views
{
    // OrderDetailPageView has its code-behind, its runtime loader (OrderDetailPageView.RuntimeXamlLoad.xaml.cs) and the execution row
    // builder (LoadDataTemplate, in OrderDetailPageView.ExecutionRow.xaml.cs) but no Views/OrderDetailPageView.xaml; the page is built here
    // in code. It shows one order
    // (OrderDetailViewModelBase): the symbol and the order's own fields from the reply's "Order"
    // object (flattened as ResultObj.KV.[Order_<field>]: state, side, quantities, price, expiry,
    // time, account type, note), its executions under their captions (ExecList, one
    // LoadDataTemplate row each), the amend and cancel buttons (shown as the order allows), and
    // the overlay oWrapV.
    public partial class OrderDetailPageView
    {
        /// <summary>
        /// The overlay is added last and spans both grid rows, so it draws over the scroll area and
        /// the buttons. It is registered in this page's name scope so that FindByName("oWrapV") can
        /// find it.
        /// </summary>
        void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            var rows = new StackLayout { Spacing = 0 };

            var symbol = new StackLayout { Margin = new Thickness(15, 8), Spacing = 2 };
            symbol.SetBinding(IsVisibleProperty, "SymbolVisible");
            var symbolName = new Label { Style = (Style)Application.Current.Resources["Grid_Data_SymbolName"] };
            symbolName.SetBinding(Label.TextProperty, "ResultObj.KV.[Order_SymbolName]");
            symbol.Children.Add(symbolName);
            var symbolCode = new Label { Style = (Style)Application.Current.Resources["SLabel"] };
            symbolCode.SetBinding(Label.TextProperty, "ResultObj.KV.[Order_SymbolCode]");
            symbolCode.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            symbol.Children.Add(symbolCode);
            rows.Children.Add(symbol);

            var decimals = (IValueConverter)Application.Current.Resources["Str2FmtDecConv"];
            rows.Children.Add(Row("状態", "ResultObj.KV.[Order_StateText]", null));
            rows.Children.Add(Row("売買", "ResultObj.KV.[Order_SideText]", null));
            rows.Children.Add(Row("注文数量", "ResultObj.KV.[Order_OrderQty]", null, decimals, "{0:N0}", "ResultObj.KV.[Order_QtyUnitName]"));
            rows.Children.Add(Row("約定数量", "ResultObj.KV.[Order_CumQty]", null, decimals, "{0:N0}", "ResultObj.KV.[Order_QtyUnitName]"));
            rows.Children.Add(Row("注文単価", "ResultObj.KV.[Order_Price]", null, new AppCommon.Converters.OrdPriceConverter(), "{0:#,0.####;-#,0.####;0.####}"));
            rows.Children.Add(Row("注文期限", "ResultObj.KV.[Order_ExpireDay]", null, new AppCommon.Converters.ExpireDayConverter()));
            rows.Children.Add(Row("更新日時", "ResultObj.KV.[Order_UpdateDateTime]", null, (IValueConverter)Application.Current.Resources["Str2FmtDtConv"], "yyyyMMddHHmmss@yyyy/MM/dd HH:mm"));
            rows.Children.Add(Row("口座区分", "ResultObj.KV.[AccountTypeForDisp]", null));
            rows.Children.Add(Row("備考", "ResultObj.KV.[Order_Note]", "NoteVisible"));

            // the executions' captions, in LoadDataTemplate's places (day over amount, quantity
            // over price, commission over its tax), and the executions, one row each; hidden while
            // the order has none
            var captions = new Grid { Margin = new Thickness(15, 5, 15, 0), ColumnSpacing = 2 };
            captions.SetBinding(IsVisibleProperty, "ExecViewVisible");
            foreach (var (text, column, row) in new[] { ("約定日", 0, 0), ("約定金額", 0, 1), ("約定数量", 1, 0), ("約定単価", 1, 1), ("手数料", 2, 0), ("消費税", 2, 1) })
            {
                var caption = new Label { Style = (Style)Application.Current.Resources["SLabel"], Text = text, HorizontalTextAlignment = column == 0 ? TextAlignment.Start : TextAlignment.End };
                caption.SetDynamicResource(Label.TextColorProperty, "TextColor2");
                captions.Children.Add(caption, column, row);
            }
            rows.Children.Add(captions);
            var execs = new AppCommon.Views.ItemsView { Margin = new Thickness(15, 5) };
            execs.ItemTemplate = new DataTemplate(LoadDataTemplate);
            execs.SetBinding(AppCommon.Views.ItemsViewBase.SourceProperty, "ExecList");
            execs.SetBinding(IsVisibleProperty, "ExecViewVisible");
            rows.Children.Add(execs);

            var buttons = new Grid { Margin = new Thickness(15, 10), ColumnSpacing = 10 };
            buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var replace = new OPTBtnView();
            replace.SetBinding(BindingContextProperty, "ReplaceBtn");
            replace.SetBinding(IsVisibleProperty, "EnableSub.Value");
            buttons.Children.Add(replace, 0, 0);
            var cancel = new OPTBtnView();
            cancel.SetBinding(BindingContextProperty, "CancelBtn");
            cancel.SetBinding(IsVisibleProperty, "EnableSub.Value");
            buttons.Children.Add(cancel, 1, 0);

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.Children.Add(new ScrollView { Content = rows }, 0, 0);
            mainGrid.Children.Add(buttons, 0, 1);

            oWrapV = new AppCommon.Controls.OverwrapView();
            Grid.SetRowSpan(oWrapV, 2);
            oWrapV.SetBinding(BindingContextProperty, "OverWrapSub");
            mainGrid.Children.Add(oWrapV);
            ((INameScope)nameScope).RegisterName("oWrapV", oWrapV);

            Content = mainGrid;
        }

        /// <summary>
        /// Caption on the left, the order's value on the right (through converter with parameter,
        /// followed by the unit at unitPath, when given); visiblePath (when given) shows or hides the row.
        /// </summary>
        View Row(string title, string valuePath, string visiblePath, IValueConverter converter = null, object parameter = null, string unitPath = null)
        {
            // The two equal star columns give the caption and the value half the width each.
            var grid = new Grid { Padding = new Thickness(15, 5), ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var caption = new Label { Style = (Style)Application.Current.Resources["MLabel"], Text = title, VerticalTextAlignment = TextAlignment.Center };
            caption.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            grid.Children.Add(caption, 0, 0);
            var value = new Label { Style = (Style)Application.Current.Resources["MLabel"], HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
            // When converter is null, the raw KV string is shown; the parameter only matters to a
            // converter.
            value.SetBinding(Label.TextProperty, new Binding(valuePath, converter: converter, converterParameter: parameter));
            value.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            if (unitPath == null)
                grid.Children.Add(value, 1, 0);
            else
            {
                var unit = new Label { Style = (Style)Application.Current.Resources["MLabel"], VerticalTextAlignment = TextAlignment.Center };
                unit.SetBinding(Label.TextProperty, unitPath);
                unit.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                // The value and unit share one end-aligned horizontal stack, so the unit sits
                // right after the number, for example "1,000" followed by the unit name.
                grid.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HorizontalOptions = LayoutOptions.End, Children = { value, unit } }, 1, 0);
            }
            // Rows without a visiblePath always stay visible; in InitializeComponent only the note
            // row passes one.
            if (visiblePath != null)
                grid.SetBinding(IsVisibleProperty, visiblePath);
            return grid;
        }
    }
}
