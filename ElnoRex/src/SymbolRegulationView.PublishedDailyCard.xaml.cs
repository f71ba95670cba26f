/*
 * Builds in code the visual tree for one card in a list: a rounded frame behind an inner grid
 * holding a warning header and four title/value rows divided by thin lines. LoadDataTemplate
 * creates the elements and returns the root. AddTitle, AddValue and AddSeparator place labels into
 * fixed grid rows. Every color, style and converter comes through FindResource, which searches
 * parentValues before the application resources. Values bind to indexer paths on KV of the binding
 * context, so a card shows whatever that context holds when it is displayed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace ElnoRex.Views
{
    public partial class SymbolRegulationView : AppCommon.Views.SymbolRegulationViewBase
    {
        private sealed partial class RegulationItemTemplate
        {
            /// <summary>
            /// Passed unchanged as the converter parameter for both date rows, so the start and end
            /// dates get the same formatting input.
            /// </summary>
            private const string DateFormatParameter = "yyyyMMddHHmmss@yyyy/MM/dd HH:mm";

            internal object LoadDataTemplate()
            {
                // The frame and the content grid share this grid's single cell. Because the frame
                // is added first, it is drawn behind the content.
                var root = new Grid { Margin = new Thickness(4d) };

                var frame = new AppCommon.Controls.RoundRectView();
                frame.SetValue(AppCommon.Controls.RoundRectView.CornerRadiusProperty, 6f);
                frame.HorizontalOptions = LayoutOptions.FillAndExpand;
                frame.SetValue(AppCommon.Controls.RoundRectView.StrokeWidthProperty, 1f);
                frame.VerticalOptions = LayoutOptions.FillAndExpand;
                root.Children.Add(frame);

                var content = new Grid { Margin = new Thickness(8d) };
                // The two outer columns are one unit wide and hold only separator width. Title and
                // value columns split the rest 1:2, so a 302-unit row gives 100 to titles and 200
                // to values.
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d) });
                // Five pairs give ten rows. The even rows 0, 2, 4, 6 and 8 size to their content
                // and hold the header and the four items. The odd rows 1 to 9 are one unit high
                // and hold the separators.
                for (int pair = 0; pair < 5; pair++)
                {
                    content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d) });
                }

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(header, 0);
                Grid.SetColumnSpan(header, 4);

                var warningImage = new AppCommon.Controls.TintedImage();
                warningImage.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty,
                    new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("warning.png"));
                warningImage.TintColor = (Color)FindResource("ComplBtnColor");
                header.Children.Add(warningImage);

                var headerLabel = new Label
                {
                    Text = "日々公表銘柄",
                    VerticalTextAlignment = TextAlignment.Center
                };
                header.Children.Add(headerLabel);
                content.Children.Add(header);

                var titleBackground = new Grid();
                Grid.SetRow(titleBackground, 1);
                // Spans rows 1 to 9 of the title column, separator rows included, so the shading
                // runs unbroken. It is added before the titles so it lies beneath them.
                Grid.SetRowSpan(titleBackground, 9);
                Grid.SetColumn(titleBackground, 1);
                titleBackground.BackgroundColor = (Color)FindResource("HeaderBgColor");
                content.Children.Add(titleBackground);

                AddTitle(content, 2, "市場");
                AddValue(content, 2, new Binding("KV.[ExchangeName]"));

                AddTitle(content, 4, "規制情報");
                AddValue(content, 4, new Binding("KV.[DisplayMessage]"));

                AddTitle(content, 6, "適用開始日");
                // Reads the raw string stored under ApplyDateFrom and lets the converter reformat
                // it using the shared parameter.
                AddValue(content, 6, new Binding("KV.[ApplyDateFrom]",
                    converter: (IValueConverter)FindResource("Str2FmtDtConv"),
                    converterParameter: DateFormatParameter));

                AddTitle(content, 8, "適用終了日");
                AddValue(content, 8, new Binding("KV.[ApplyDateTo]",
                    converter: (IValueConverter)FindResource("Str2FmtDtConv"),
                    converterParameter: DateFormatParameter));

                // Each separator spans all four columns, starting 8 units in from the left.
                AddSeparator(content, 1);
                AddSeparator(content, 3);
                AddSeparator(content, 5);
                AddSeparator(content, 7);
                AddSeparator(content, 9);

                root.Children.Add(content);
                return root;
            }

            private void AddTitle(Grid grid, int row, string text)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                label.Style = (Style)FindResource("CMPL_Title");
                label.Text = text;
                grid.Children.Add(label);
            }

            /// <summary>
            /// FillAndExpand with centered text keeps values vertically aligned with their titles
            /// when a value wraps to more lines.
            /// </summary>
            private void AddValue(Grid grid, int row, Binding binding)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 2);
                label.HorizontalTextAlignment = TextAlignment.Start;
                label.SetBinding(Label.TextProperty, binding);
                label.VerticalOptions = LayoutOptions.FillAndExpand;
                label.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(label);
            }

            private void AddSeparator(Grid grid, int row)
            {
                var line = new Label();
                Grid.SetRow(line, row);
                Grid.SetColumn(line, 0);
                Grid.SetColumnSpan(line, 4);
                line.Margin = new Thickness(8d, 0d, 0d, 0d);
                line.Style = (Style)FindResource("CellSeparateLine");
                grid.Children.Add(line);
            }

            /// <summary>
            /// The first match wins, checked in the order of parentValues; entries that are not
            /// VisualElements, or have no Resources, are skipped. A null parentValues goes straight
            /// to the application resources. A missing key throws, which stops the template from
            /// being built. Callers cast the result, so a value of the wrong type also fails there.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null
                            && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }

                if (Application.Current?.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return appValue;
                }

                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
