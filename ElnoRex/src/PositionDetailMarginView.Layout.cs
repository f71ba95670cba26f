/*
 * Builds a two-row grid. The upper row scrolls and holds the symbol name, the fixed key-value rows
 * and the bound expense rows; the order button is pinned in the lower row. Page-local label styles
 * are created first and handed to every Row call by key.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views
{
    // PositionDetailMarginView has its code-behind and its row builder (CreateMarginItemLayout,
    // in PositionDetailMarginView.MarginRow.xaml.cs) but no Views/PositionDetailMarginView.xaml; the page is built here
    // in code. It shows one held margin position
    // (PositionDetailMarginViewModel: ResultObj holds the position row's key-values, ExpensesDetail
    // its expenses as name/value rows) with the button that opens the order for it (ToOrderCmd).
    public partial class PositionDetailMarginView
    {
        /// <summary>
        /// Resources is assigned before any Row call, because Row asks for the PDMV_ styles by key.
        /// </summary>
        void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("PDMV_TitileLabel", LabelStyle("MLabel", "TextColor2", TextAlignment.Start));
            resources.Add("PDMV_NumDataLabel", LabelStyle("MLabel", "ContentMainColor", TextAlignment.End));
            resources.Add("PDMV_Unit", LabelStyle("SLabel", "ContentMainColor", TextAlignment.Start));
            Resources = resources;
            SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            var rows = new StackLayout { Spacing = 0 };
            var name = new Label { Style = (Style)FindStaticResource("MLabel"), Margin = new Thickness(10, 8) };
            name.SetBinding(Label.TextProperty, "ResultObj.KV.[SymbolName]");
            name.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            rows.Children.Add(name);
            rows.Children.Add(Row("数量", "LeavesQty", "{0:N0}", "株"));
            rows.Children.Add(Row("建単価", "PositionPrice", "{0:#,0.##}", "円"));
            rows.Children.Add(Row("現在値", "CalculatedPrice", "{0:#,0.##}", "円"));
            rows.Children.Add(Row("評価損益", "ProfitOrLoss", "{0:+#,0;-#,0;0}", "円"));
            rows.Children.Add(Row("建日", "ExecutionDay", "yyyyMMdd@yyyy/MM/dd", null, "Str2FmtDtConv"));
            rows.Children.Add(Row("期日", "ExpireDay", "yyyyMMdd@yyyy/MM/dd", null, "Str2FmtDtConv"));

            // the expenses of the position, one CreateMarginItemLayout row each
            var expenses = new StackLayout { Spacing = 0 };
            BindableLayout.SetItemTemplate(expenses, new DataTemplate(CreateMarginItemLayout));
            expenses.SetBinding(BindableLayout.ItemsSourceProperty, "ExpensesDetail.Items");
            rows.Children.Add(expenses);

            var order = new Button { Text = "返済注文", Margin = new Thickness(10) };
            order.SetBinding(Button.CommandProperty, "ToOrderCmd");
            order.SetDynamicResource(BackgroundColorProperty, "AccentColor");
            order.SetDynamicResource(Button.TextColorProperty, "OrdRegBtnColor");

            _grid = new Grid { RowSpacing = 0 };
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _grid.Children.Add(new ScrollView { Content = rows }, 0, 0);
            _grid.Children.Add(order, 0, 1);
            Content = _grid;
        }

        Style LabelStyle(string basedOn, string colorKey, TextAlignment align)
        {
            // The new style extends the named base style; a key that does not resolve to a Style
            // leaves BasedOn null through the as cast.
            var style = new Style(typeof(Label)) { BasedOn = FindStaticResource(basedOn) as Style };
            // A DynamicResource value keeps the text colour following the colour key when the
            // theme resources change.
            style.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource(colorKey) });
            style.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = align });
            style.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            style.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(10, 5) });
            return style;
        }

        /// <summary>Title on the left, the position's value (formatted by the converter when a format is given) and its unit on the right.</summary>
        View Row(string title, string key, string format, string unit, string converter = "Str2FmtDecConv")
        {
            // Two equal star columns split the row in half: the title sits on the left, and the
            // value with its unit sits right-aligned on the right.
            var grid = new Grid { ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.Children.Add(new Label { Style = (Style)FindStaticResource("PDMV_TitileLabel"), Text = title }, 0, 0);
            var values = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HorizontalOptions = LayoutOptions.End };
            var value = new Label { Style = (Style)FindStaticResource("PDMV_NumDataLabel") };
            // With a null format the raw KV entry is shown; otherwise the named converter gets the
            // format as its parameter. For example, 数量 uses Str2FmtDecConv with {0:N0}, and 建日
            // uses Str2FmtDtConv with yyyyMMdd@yyyy/MM/dd.
            value.SetBinding(Label.TextProperty, format == null
                ? new Binding("ResultObj.KV.[" + key + "]")
                : new Binding("ResultObj.KV.[" + key + "]", converter: (IValueConverter)FindStaticResource(converter), converterParameter: format));
            values.Children.Add(value);
            // The two date rows pass null here, so they get no unit label.
            if (unit != null)
                values.Children.Add(new Label { Style = (Style)FindStaticResource("PDMV_Unit"), Text = unit });
            grid.Children.Add(values, 1, 0);
            return grid;
        }
    }
}
