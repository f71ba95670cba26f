/*
 * Builds, in code, the list cell that shows one exchange or transfer record as a two-column grid.
 * The left column holds fixed titles on a shaded strip, and the right column holds labels bound to
 * keyed entries under KV of the cell's binding context. CreateItemCell lays out the rows,
 * separators and border, then calls AddTitle and AddValue for each content row. Date values go
 * through a converter that CreateDateBinding supplies. Styles and the converter come from
 * FindResource, which checks this view's resources before the application's.
 */
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.ChangedSymbol
{
    public partial class StockExchangeTransferView : ContentView
    {
        /// <summary>
        /// Passed unchanged as the converter parameter of every date binding; how it is read rests
        /// with the converter found under Str2FmtDtConv.
        /// </summary>
        private const string DateFormatParameter = "yyyyMMdd@yyyy/MM/dd";
        private const string ValueColorKey = "ContentMainColor";

        internal ViewCell CreateItemCell()
        {
            var cell = new ViewCell();
            var grid = new Grid { Padding = new Thickness(15d, 10d) };

            // The cell's own name scope lets the grid be found by the name _grid inside this cell;
            // StyleId is filled only when nothing set it already.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("_grid", grid);
            if (grid.StyleId == null)
                grid.StyleId = "_grid";

            // Even rows hold the one-pixel separators, odd rows the content.
            for (int row = 0; row < 27; row++)
            {
                // Rows 0 to 26 give 14 separator rows and 13 content rows, so adding a field means
                // adding two rows and widening the spans and separator loop.
                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = row % 2 == 0 ? new GridLength(1) : new GridLength(1, GridUnitType.Star)
                });
            }
            // Widths split 2:3, so titles take two fifths of the cell and values three fifths.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            // Added before every other child, so it is drawn beneath the separators and labels; it
            // shades column 0 from row 1 through row 26.
            var headerBackground = new Grid();
            Grid.SetRow(headerBackground, 1);
            Grid.SetRowSpan(headerBackground, 26);
            Grid.SetColumn(headerBackground, 0);
            headerBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
            grid.Children.Add(headerBackground);

            for (int row = 0; row <= 26; row += 2)
                AddSeparator(grid, row);

            var border = new RoundRectView();
            // With no row set it starts at row 0, so a span of 26 covers rows 0 to 25 and leaves
            // the last separator row outside the border.
            Grid.SetRowSpan(border, 26);
            Grid.SetColumnSpan(border, 2);
            border.SetValue(RoundRectView.CornerRadiusProperty, 0f);
            border.SetDynamicResource(RoundRectView.StrokeColorProperty, "SeparateLineColor");
            border.SetValue(RoundRectView.StrokeWidthProperty, 0.5f);
            grid.Children.Add(border);

            AddTitle(grid, 1, "交換・移転日");
            AddValue(grid, 1, new Label(), CreateDateBinding("KV.[ApplyDayFrom]"));

            // A section heading with no value label; the rows under it start with an ideographic
            // space so they read as indented.
            AddTitle(grid, 3, "存続会社");

            AddTitle(grid, 5, "\u3000コード");
            AddValue(grid, 5, new Label(), new Binding("KV.[SymbolCode]"));

            AddTitle(grid, 7, "\u3000銘柄名");
            AddValue(grid, 7, CreateNameLabel(), new Binding("KV.[Name]"));

            AddTitle(grid, 9, "\u3000市場");
            AddValue(grid, 9, new Label(), new Binding("KV.[ExName]"));

            AddTitle(grid, 11, "完全子会社");

            AddTitle(grid, 13, "\u3000コード");
            AddValue(grid, 13, new Label(), new Binding("KV.[OldSymbol]"));

            AddTitle(grid, 15, "\u3000銘柄名");
            AddValue(grid, 15, CreateNameLabel(), new Binding("KV.[OldName]"));

            AddTitle(grid, 17, "\u3000市場");
            AddValue(grid, 17, new Label(), new Binding("KV.[ListExName]"));

            AddTitle(grid, 19, "比率");
            AddValue(grid, 19, new Label(), new Binding("KV.[GappeiHiritsu]"));

            AddTitle(grid, 21, "売買停止開始日");
            AddValue(grid, 21, new Label(), CreateDateBinding("KV.[StopTradeDateFrom]"));

            AddTitle(grid, 23, "売買停止終了日");
            AddValue(grid, 23, new Label(), CreateDateBinding("KV.[StopTradeDateTo]"));

            AddTitle(grid, 25, "区分");
            AddValue(grid, 25, new Label(), new Binding("KV.[ChangedContents]"));

            cell.View = grid;
            return cell;
        }

        private void AddSeparator(Grid grid, int row)
        {
            var separator = new SeparaterView();
            Grid.SetRow(separator, row);
            Grid.SetColumnSpan(separator, 2);
            // If HSep is in neither dictionary, the cast yields null and the separator keeps no
            // style.
            separator.Style = FindResource("HSep") as Style;
            separator.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.Children.Add(separator);
        }

        private void AddTitle(Grid grid, int row, string text)
        {
            var title = new Label();
            Grid.SetRow(title, row);
            Grid.SetColumn(title, 0);
            title.Style = FindResource("Title_Label") as Style;
            title.Text = text;
            grid.Children.Add(title);
        }

        /// <summary>
        /// Needs no instance resources, hence static; the text colour is set as a dynamic resource,
        /// so it follows later changes to that resource key.
        /// </summary>
        private static void AddValue(Grid grid, int row, Label label, BindingBase binding)
        {
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.SetBinding(Label.TextProperty, binding);
            label.SetDynamicResource(Label.TextColorProperty, ValueColorKey);
            grid.Children.Add(label);
        }

        /// <summary>
        /// Name rows use this so long names are cut off at the end instead of wrapping into a
        /// taller row.
        /// </summary>
        private static AdjustLabel CreateNameLabel()
        {
            return new AdjustLabel
            {
                Margin = new Thickness(5d, 0d),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// When Str2FmtDtConv is not found, the converter is null and the binding shows the raw
        /// value.
        /// </summary>
        private Binding CreateDateBinding(string path)
        {
            return new Binding(path,
                converter: FindResource("Str2FmtDtConv") as IValueConverter,
                converterParameter: DateFormatParameter);
        }

        /// <summary>
        /// Returns null when neither this view nor the current application has the key, or when
        /// there is no current application.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
