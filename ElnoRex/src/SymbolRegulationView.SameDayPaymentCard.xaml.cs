/*
 * Builds in code the visual tree for a card showing one regulation entry, returning a grid that
 * layers a rounded frame under a four-column, ten-row table. Row 0 holds a header with a tinted
 * icon, even rows 2 to 8 pair a fixed title with a value bound to a key of the context's KV
 * indexer, and odd rows carry separators. Every style, color and converter comes from
 * FindResource, which searches parentValues before application resources.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class SymbolRegulationView : AppCommon.Views.SymbolRegulationViewBase
    {
        private sealed partial class SameDayPaymentCardTemplate
        {
            /// <summary>
            /// Shared by the start and end date bindings so both dates go through the converter
            /// with the same parameter.
            /// </summary>
            private const string DateFormatParameter = "yyyyMMddHHmmss@yyyy/MM/dd HH:mm";

            internal object LoadDataTemplate()
            {
                // The frame and table share the root's single cell; the frame is added first, so
                // it draws behind the table.
                var root = new Grid { Margin = new Thickness(4.0) };

                var frame = new AppCommon.Controls.RoundRectView();
                frame.SetValue(AppCommon.Controls.RoundRectView.CornerRadiusProperty, 6f);
                frame.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                frame.SetValue(AppCommon.Controls.RoundRectView.StrokeWidthProperty, 1f);
                frame.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
                root.Children.Add(frame);

                var table = new Grid { Margin = new Thickness(8.0) };
                // The 1-unit outer columns act as edges, and the star columns split the rest 1:2,
                // so 300 units left over give 100 to titles and 200 to values.
                table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                table.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                // Each pass adds an auto-height content row and then a 1-unit row, giving content
                // in rows 0, 2, 4, 6 and 8 and thin rows 1, 3, 5, 7 and 9.
                for (int pair = 0; pair < 5; pair++)
                {
                    table.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                }

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(header, 0);
                Grid.SetColumnSpan(header, 4);
                var warningIcon = new AppCommon.Controls.TintedImage();
                warningIcon.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("warning.png"));
                // The cast throws if the resource under this key is not a Color.
                warningIcon.TintColor = (Color)FindResource("ComplBtnColor");
                header.Children.Add(warningIcon);
                header.Children.Add(new Label
                {
                    Text = "即日現金預託規制",
                    VerticalTextAlignment = TextAlignment.Center
                });
                table.Children.Add(header);

                var titleBackground = new Grid();
                Grid.SetRow(titleBackground, 1);
                // Starting at row 1 and spanning 9 rows covers rows 1 through 9, so the title
                // column is shaded under every title and separator row but not the header.
                Grid.SetRowSpan(titleBackground, 9);
                Grid.SetColumn(titleBackground, 1);
                titleBackground.BackgroundColor = (Color)FindResource("HeaderBgColor");
                // It is added before the title labels, so it is drawn beneath them.
                table.Children.Add(titleBackground);

                table.Children.Add(CreateTitleLabel(2, "市場"));
                // The path indexes the KV member with a string key, resolved against whatever
                // binding context the returned root receives.
                table.Children.Add(CreateValueLabel(2, new Binding("KV.[ExchangeName]")));

                table.Children.Add(CreateTitleLabel(4, "規制情報"));
                table.Children.Add(CreateValueLabel(4, new Binding("KV.[DisplayMessage]")));

                table.Children.Add(CreateTitleLabel(6, "適用開始日"));
                table.Children.Add(CreateValueLabel(6, new Binding("KV.[ApplyDateFrom]", converter: (IValueConverter)FindResource("Str2FmtDtConv"), converterParameter: DateFormatParameter)));

                table.Children.Add(CreateTitleLabel(8, "適用終了日"));
                table.Children.Add(CreateValueLabel(8, new Binding("KV.[ApplyDateTo]", converter: (IValueConverter)FindResource("Str2FmtDtConv"), converterParameter: DateFormatParameter)));

                // Separators are added last, so they draw over the title background in the thin
                // rows.
                foreach (int row in new[] { 1, 3, 5, 7, 9 })
                {
                    table.Children.Add(CreateSeparator(row));
                }

                root.Children.Add(table);
                return root;
            }

            private Label CreateTitleLabel(int row, string text)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                label.Style = (Style)FindResource("CMPL_Title");
                label.Text = text;
                return label;
            }

            private Label CreateValueLabel(int row, BindingBase binding)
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
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                Grid.SetColumnSpan(label, 4);
                // The left inset of 8 makes each separator start slightly in from the table edge.
                label.Margin = new Thickness(8d, 0d, 0d, 0d);
                label.Style = (Style)FindResource("CellSeparateLine");
                return label;
            }

            /// <summary>
            /// Checks each entry of parentValues in order, first as a visual element's own
            /// Resources and then as a bare ResourceDictionary, and returns the first match, so
            /// earlier entries shadow later ones and the application. If nothing matches, it throws
            /// KeyNotFoundException, so one missing key aborts the whole template load.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                foreach (object parent in parentValues)
                {
                    var element = parent as VisualElement;
                    if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                    {
                        return value;
                    }

                    var dictionary = parent as ResourceDictionary;
                    if (dictionary != null && dictionary.TryGetValue(key, out value))
                    {
                        return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }

                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
