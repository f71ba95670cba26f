/*
 * Builds, in code, the list cell for one option-chain row: call volumes, call price, strike, put
 * price and put volumes across a nine-column grid. Each shown value is bound to a "KV.[...]"
 * indexer path on the row's binding context and passed through a converter fetched by resource
 * key. Resource lookup walks from the owning view up through its parents before falling back to
 * the application dictionary. Taps on the call or put half go to the view's OnCallTapped or
 * OnPutTapped, so root must be assigned before LoadDataTemplate runs.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Converters;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Converters;

namespace ElnoRex.Views
{
   [XamlFilePath("Views/OPView.xaml")]
   public partial class OPView : OPViewBase
   {
      private sealed partial class OptionRowTemplate
      {
         /// <summary>
         /// Owning view: LoadDataTemplate dereferences it for the "list" element and both tap
         /// handlers, and Resource starts its search here.
         /// </summary>
         internal OPView root;

         /// <summary>
         /// Three sections (positive; negative; zero) with grouping and up to two decimals, e.g.
         /// 1234.5 gives "1,234.5", -0.25 gives "-0.25", 0 gives "0".
         /// </summary>
         private const string PriceFormat = "{0:#,0.##;-#,0.##;0.##}";
         /// <summary>
         /// Same as PriceFormat but with an explicit plus sign on positives: 3.5 gives "+3.5", -3.5
         /// gives "-3.5", 0 gives "0".
         /// </summary>
         private const string ChangeFormat = "{0:+#,0.##;-#,0.##;0.##}";
         /// <summary>
         /// Whole numbers with grouping, e.g. 12345 gives "12,345"; fractions are rounded away.
         /// </summary>
         private const string VolumeFormat = "{0:N0}";

         /// <summary>
         /// Builds a new, independent cell on every call; the returned object is the ViewCell.
         /// </summary>
         internal object LoadDataTemplate()
         {
            var cell = new ViewCell();

            // Zero spacing lets the 1-unit separator columns and row touch the content beside
            // them.
            var grid = new Grid
            {
               StyleId = "_grid",
               RowSpacing = 0d,
               ColumnSpacing = 0d,
            };
            // Binds to the whole row item and hands the converter the view's "list" element as
            // parameter; that parameter is null if no element of that name is found.
            grid.SetBinding(VisualElement.BackgroundColorProperty,
               new Binding(".", converter: Converter("ListBkColorConv"), converterParameter: root.FindByName<object>("list")));

            // Data columns 0, 2, 4, 6 and 8 share the width 6:6:7:6:6 (the strike column gets
            // 7/31); odd columns are fixed 1-unit gaps for separators.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            // Two equal star rows for content plus a 1-unit row 2 that holds only the bottom line;
            // data blocks span all three.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            // Call volumes
            var callVolumeGrid = new Grid();
            Grid.SetRowSpan(callVolumeGrid, 3);
            // Ask volume goes in the inner row 0 with DownColor, bid volume in row 1 with UpColor.
            callVolumeGrid.Children.Add(VolumeLabel(0, "KV.[CALL_AskVolume]", "DownColor"));
            callVolumeGrid.Children.Add(VolumeLabel(1, "KV.[CALL_BidVolume]", "UpColor"));
            grid.Children.Add(callVolumeGrid);

            // Call price
            var callPriceGrid = new Grid { RowSpacing = 0d };
            Grid.SetColumn(callPriceGrid, 2);
            Grid.SetRowSpan(callPriceGrid, 3);
            var callPriceStack = PriceStack();
            callPriceStack.Children.Add(PriceLabel("KV.[CALL_Price]"));
            // The arrow's text and colour converters receive the outer row grid as parameter.
            var callArrow = ArrowLabel("KV.[CALL_Price]", "CArrowConv", "CArrowColorConv", grid);
            Grid.SetColumn(callArrow, 1);
            callPriceStack.Children.Add(callArrow);
            callPriceGrid.Children.Add(callPriceStack);
            // ChangeLabel places itself in row 1, below the price stack in row 0.
            callPriceGrid.Children.Add(ChangeLabel("KV.[CALL_ChangedPrice]"));
            grid.Children.Add(callPriceGrid);

            // Added after the call blocks so it sits above them and receives taps anywhere in
            // columns 0-2, including separator column 1.
            var callTapArea = new Grid();
            Grid.SetRow(callTapArea, 0);
            Grid.SetColumn(callTapArea, 0);
            Grid.SetRowSpan(callTapArea, 3);
            Grid.SetColumnSpan(callTapArea, 3);
            var callTap = new TapGestureRecognizer();
            callTap.Tapped += root.OnCallTapped;
            callTapArea.GestureRecognizers.Add(callTap);
            grid.Children.Add(callTapArea);

            // Strike
            var strikeGrid = new Grid
            {
               Margin = new Thickness(2d),
               Padding = new Thickness(0d),
            };
            Grid.SetRow(strikeGrid, 0);
            Grid.SetColumn(strikeGrid, 4);
            Grid.SetRowSpan(strikeGrid, 3);
            // Three equal rows: strike in the middle, ATM marker below, the empty top row keeping
            // the strike vertically centred.
            strikeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            strikeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            strikeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var strikeLabel = new Label
            {
               VerticalTextAlignment = TextAlignment.Center,
               HorizontalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(strikeLabel, 1);
            strikeLabel.SetBinding(Label.TextProperty,
               new Binding("KV.[StrikePrice]", converter: Converter("Str2FmtDecConv"), converterParameter: PriceFormat));
            // Cast to Style; a missing key yields a null style rather than an exception.
            strikeLabel.Style = (Style)Resource("Grid_Data_Value");
            strikeLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            // A local margin value, which takes precedence over any margin the style sets.
            strikeLabel.Margin = new Thickness(0d);
            strikeGrid.Children.Add(strikeLabel);

            var atmLabel = new Label
            {
               HorizontalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(atmLabel, 2);
            atmLabel.SetBinding(Label.TextProperty,
               new Binding("KV.[ATMFlag]", converter: Converter("ATMConv")));
            atmLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            // The font size comes from the "MFont" resource object itself, used as the binding
            // source with path ".".
            atmLabel.SetBinding(Label.FontSizeProperty, new Binding(".", source: Resource("MFont")));
            atmLabel.Margin = new Thickness(0d);
            strikeGrid.Children.Add(atmLabel);
            grid.Children.Add(strikeGrid);

            // Put price
            var putPriceGrid = new Grid { RowSpacing = 0d };
            // Mirrors the call side: put price in column 6, put volumes in column 8.
            Grid.SetColumn(putPriceGrid, 6);
            Grid.SetRowSpan(putPriceGrid, 3);
            putPriceGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            putPriceGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            var putPriceStack = PriceStack();
            putPriceStack.Children.Add(PriceLabel("KV.[PUT_Price]"));
            putPriceStack.Children.Add(ArrowLabel("KV.[PUT_Price]", "PArrowConv", "PArrowColorConv", grid));
            putPriceGrid.Children.Add(putPriceStack);
            putPriceGrid.Children.Add(ChangeLabel("KV.[PUT_ChangedPrice]"));
            grid.Children.Add(putPriceGrid);

            // Put volumes
            var putVolumeGrid = new Grid();
            Grid.SetColumn(putVolumeGrid, 8);
            Grid.SetRowSpan(putVolumeGrid, 3);
            putVolumeGrid.Children.Add(VolumeLabel(0, "KV.[PUT_AskVolume]", "DownColor"));
            putVolumeGrid.Children.Add(VolumeLabel(1, "KV.[PUT_BidVolume]", "UpColor"));
            grid.Children.Add(putVolumeGrid);

            // Covers columns 6-8 only, so the strike column and separators 3 and 5 take no taps.
            var putTapArea = new Grid();
            Grid.SetRow(putTapArea, 0);
            Grid.SetColumn(putTapArea, 6);
            Grid.SetRowSpan(putTapArea, 3);
            Grid.SetColumnSpan(putTapArea, 3);
            var putTap = new TapGestureRecognizer();
            putTap.Tapped += root.OnPutTapped;
            putTapArea.GestureRecognizers.Add(putTap);
            grid.Children.Add(putTapArea);

            // Separators
            var bottomLine = new Label { BackgroundColor = Color.White };
            Grid.SetRow(bottomLine, 2);
            Grid.SetColumn(bottomLine, 0);
            Grid.SetColumnSpan(bottomLine, 9);
            grid.Children.Add(bottomLine);

            // Vertical rules go in every odd column, between each pair of data columns.
            grid.Children.Add(ColumnSeparator(1));
            grid.Children.Add(ColumnSeparator(3));
            grid.Children.Add(ColumnSeparator(5));
            grid.Children.Add(ColumnSeparator(7));

            cell.View = grid;
            return cell;
         }

         /// <summary>
         /// Binds BlinkText rather than Text, through the decimal-string converter with
         /// VolumeFormat; the colour is a dynamic resource, so it follows later changes to that
         /// key.
         /// </summary>
         private AdjustLabel VolumeLabel(int row, string path, string colorKey)
         {
            var label = new AdjustLabel
            {
               VerticalTextAlignment = TextAlignment.Center,
               HorizontalTextAlignment = TextAlignment.End,
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            label.SetBinding(BlinkLabel.BlinkTextProperty,
               new Binding(path, converter: Converter("Str2FmtDecConv"), converterParameter: VolumeFormat));
            label.SetDynamicResource(Label.TextColorProperty, colorKey);
            return label;
         }

         private static StackLayout PriceStack()
         {
            return new StackLayout
            {
               Padding = new Thickness(0d),
               Margin = new Thickness(0d),
               Spacing = 0d,
               Orientation = StackOrientation.Horizontal,
               HorizontalOptions = LayoutOptions.FillAndExpand,
               VerticalOptions = LayoutOptions.FillAndExpand,
            };
         }

         /// <summary>
         /// Fills and expands horizontally with end-aligned text, pushing the arrow that follows it
         /// in the stack to the right edge.
         /// </summary>
         private AdjustLabel PriceLabel(string path)
         {
            var label = new AdjustLabel();
            label.SetBinding(BlinkLabel.BlinkTextProperty,
               new Binding(path, converter: Converter("Str2FmtDecConv"), converterParameter: PriceFormat));
            label.HorizontalTextAlignment = TextAlignment.End;
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            return label;
         }

         /// <summary>
         /// Text and colour both track the same price path, each through a caller-chosen converter
         /// key, with the outer row grid passed as parameter to both.
         /// </summary>
         private AdjustLabel ArrowLabel(string path, string arrowKey, string colorKey, Grid grid)
         {
            var label = new AdjustLabel
            {
               VerticalTextAlignment = TextAlignment.Center,
            };
            label.SetBinding(BlinkLabel.BlinkTextProperty,
               new Binding(path, converter: Converter(arrowKey), converterParameter: grid));
            label.SetBinding(Label.TextColorProperty,
               new Binding(path, converter: Converter(colorKey), converterParameter: grid));
            label.Style = (Style)Resource("ArrowLabel");
            return label;
         }

         /// <summary>
         /// The value is shown with ChangeFormat and coloured by PMColorConv from that same change
         /// value.
         /// </summary>
         private AdjustLabel ChangeLabel(string path)
         {
            var label = new AdjustLabel
            {
               VerticalTextAlignment = TextAlignment.Center,
               HorizontalTextAlignment = TextAlignment.End,
            };
            Grid.SetRow(label, 1);
            label.SetBinding(BlinkLabel.BlinkTextProperty,
               new Binding(path, converter: Converter("Str2FmtDecConv"), converterParameter: ChangeFormat));
            label.SetBinding(Label.TextColorProperty,
               new Binding(path, converter: Converter("PMColorConv")));
            return label;
         }

         /// <summary>
         /// A 1-unit white label spanning all three rows; Thickness(0, 0.2) means no horizontal
         /// margin and 0.2 above and below.
         /// </summary>
         private static Label ColumnSeparator(int column)
         {
            var line = new Label
            {
               BackgroundColor = Color.White,
               WidthRequest = 1d,
               Margin = new Thickness(0d, 0.2),
            };
            Grid.SetRow(line, 0);
            Grid.SetColumn(line, column);
            Grid.SetRowSpan(line, 3);
            return line;
         }

         /// <summary>
         /// Returns null when the key is missing or the resource is not a converter, and a binding
         /// with a null converter passes the value through unconverted.
         /// </summary>
         private IValueConverter Converter(string key)
         {
            return Resource(key) as IValueConverter;
         }

         /// <summary>
         /// Nearest dictionary wins: the first element, starting at root, whose Resources contains
         /// the key supplies the value, so local resources override ancestors and the application.
         /// </summary>
         private object Resource(string key)
         {
            for (Element element = root; element != null; element = element.Parent)
            {
               if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
                  return value;
            }

            object appValue = null;
            // If there is no current application or it has no resources, appValue stays null and
            // null is returned.
            Application.Current?.Resources?.TryGetValue(key, out appValue);
            return appValue;
         }
      }
   }
}
