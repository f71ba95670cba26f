/*
 * Builds a ViewCell in code that shows one regulation entry: a rounded outline around an optional
 * error line and four title/value rows for exchange, regulation text, and apply start and end
 * dates. Every value binds to an indexer key on the KV property of the cell's binding context.
 * Styles, colours and converters come from FindResource, which looks in the view's own resources
 * before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using AppCommon.Controls;

namespace ElnoRex.Views
{
    public partial class SymbolRegulationView : AppCommon.Views.SymbolRegulationViewBase

    {
        /// <summary>
        /// Shared by both date rows so the start and end dates go through Str2FmtDtConv with the
        /// same parameter.
        /// </summary>
        private const string DateFormatParameter = "yyyyMMddHHmmss@yyyy/MM/dd HH:mm";

        private ViewCell CreateRegulationCell()
        {
            var cell = new ViewCell();
            // The outline and the details grid sit in the same single cell; the outline is added
            // first, so it is drawn beneath the details.
            var container = new Grid { Margin = new Thickness(4) };

            container.Children.Add(new RoundRectView
            {
                CornerRadius = 6f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                StrokeWidth = 1f,
                VerticalOptions = LayoutOptions.FillAndExpand
            });

            var details = new Grid { Margin = new Thickness(8) };
            // The outer columns are one unit wide and the middle two share what is left 1:2. With
            // 302 units available, the title column gets 100 and the value column 200.
            details.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            details.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            details.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            details.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            // This makes ten rows. Even rows (0 to 8) size to their content, and odd rows (1 to 9)
            // are one unit high for the separators.
            for (int index = 0; index < 5; index++)
            {
                details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                details.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            }

            // Error line shown above the details
            var errorPanel = new StackLayout();
            Grid.SetRow(errorPanel, 0);
            Grid.SetColumnSpan(errorPanel, 4);
            // Row 0 is an Auto row, so its height follows this panel.
            errorPanel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("KV.[IsError]", converter: FindResource<IValueConverter>("boolConv"), converterParameter: "true"));
            errorPanel.Orientation = StackOrientation.Horizontal;
            errorPanel.Children.Add(new TintedImage
            {
                Source = ImageSource.FromFile("warning.png"),
                TintColor = FindResource<Color>("ComplBtnColor")
            });
            var errorLabel = new Label { VerticalOptions = LayoutOptions.Center };
            errorLabel.SetBinding(Label.TextProperty, new Binding("KV.[LvText]"));
            errorPanel.Children.Add(errorLabel);
            details.Children.Add(errorPanel);

            // Spans rows 1 to 9 in the title column to give a shared background behind all titles.
            // It is added before the labels, so it is drawn underneath them.
            var header = new Grid();
            Grid.SetRow(header, 1);
            Grid.SetRowSpan(header, 9);
            Grid.SetColumn(header, 1);
            header.BackgroundColor = FindResource<Color>("HeaderBgColor");
            details.Children.Add(header);

            details.Children.Add(CreateTitleLabel(2, "市場"));
            details.Children.Add(CreateValueLabel(2, new Binding("KV.[ExchangeName]")));
            details.Children.Add(CreateTitleLabel(4, "規制情報"));
            details.Children.Add(CreateValueLabel(4, new Binding("KV.[DisplayMessage]")));
            details.Children.Add(CreateTitleLabel(6, "適用開始日"));
            details.Children.Add(CreateValueLabel(6,
                new Binding("KV.[ApplyDateFrom]", converter: FindResource<IValueConverter>("Str2FmtDtConv"), converterParameter: DateFormatParameter)));
            details.Children.Add(CreateTitleLabel(8, "適用終了日"));
            details.Children.Add(CreateValueLabel(8,
                new Binding("KV.[ApplyDateTo]", converter: FindResource<IValueConverter>("Str2FmtDtConv"), converterParameter: DateFormatParameter)));

            // Each odd row gets a line across all four columns, including one below the last
            // value.
            details.Children.Add(CreateSeparator(1));
            details.Children.Add(CreateSeparator(3));
            details.Children.Add(CreateSeparator(5));
            details.Children.Add(CreateSeparator(7));
            details.Children.Add(CreateSeparator(9));

            container.Children.Add(details);
            cell.View = container;
            return cell;
        }

        private Label CreateTitleLabel(int row, string text)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.Style = FindResource<Style>("CMPL_Title");
            label.Text = text;
            return label;
        }

        /// <summary>
        /// Static because, unlike the title and separator builders, it reads no resources.
        /// </summary>
        private static Label CreateValueLabel(int row, Binding binding)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.SetBinding(Label.TextProperty, binding);
            label.VerticalOptions = LayoutOptions.FillAndExpand;
            label.VerticalTextAlignment = TextAlignment.Center;
            return label;
        }

        private Label CreateSeparator(int row)
        {
            var separator = new Label();
            Grid.SetRow(separator, row);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 4);
            separator.Margin = new Thickness(8, 0, 0, 0);
            separator.Style = FindResource<Style>("CellSeparateLine");
            return separator;
        }

        /// <summary>
        /// Checks the view's own Resources first, then the application's. A key that is found but
        /// holds another type makes the cast throw. A missing key returns default(T), which is null
        /// for styles and converters.
        /// </summary>
        private T FindResource<T>(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (T)value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            return default(T);
        }
    }
}
