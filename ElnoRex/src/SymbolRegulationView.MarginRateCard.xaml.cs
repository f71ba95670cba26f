/*
 * Builds, in code, a card that shows a symbol's regulation details: a warning-icon title, then
 * label rows for exchange, message, apply dates and two rates. Each value is bound to a keyed
 * entry of the binding context's KV indexer. LoadMarginRateTemplate assembles the layout and calls
 * CreateTitleLabel and CreateValueLabel for each row. All three methods get their styles, colors
 * and converters through FindTreeResource, which searches the element tree before the application
 * resources. The finished card is a rounded outline with the detail grid layered on top of it.
 */
using AppCommon.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class SymbolRegulationView : AppCommon.Views.SymbolRegulationViewBase
    {
        private object LoadMarginRateTemplate()
        {
            // Rows alternate Auto content rows at even indexes with 1-unit absolute rows at odd
            // indexes, which hold separator lines. The outer 1-unit columns frame the two star
            // columns, and the value column gets twice the title column's share, e.g. 200 of 300
            // spare units.
            var detailGrid = new Grid()
            {
                Margin = new Thickness(8),
                RowDefinitions = {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) } },
                ColumnDefinitions = {
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Absolute) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Absolute) } }
            };

            // The icon is tinted with the looked-up color; if the key is found nowhere,
            // FindTreeResource returns default(Color).
            var titleIcon = new TintedImage()
            {
                Source = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("warning.png") as ImageSource,
                TintColor = FindTreeResource<Color>("ComplBtnColor")
            };
            var titleLabel = new Label()
            {
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "KV.[RegulationTitle]");

            // Add(view, left, right, top, bottom) takes exclusive end indexes, so the title strip
            // covers columns 0 to 3 in row 0.
            detailGrid.Children.Add(new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = { titleIcon, titleLabel }
            }, 0, 4, 0, 1);

            // An empty grid in column 1, spanning rows 1 through 11, gives the title column its
            // header background; because it is added before the labels, it is drawn beneath them.
            detailGrid.Children.Add(new Grid()
            {
                BackgroundColor = FindTreeResource<Color>("HeaderBgColor")
            }, 1, 2, 1, 12);

            // Each pair sits on an even content row, with the title in column 1 and the bound
            // value in column 2.
            detailGrid.Children.Add(CreateTitleLabel("市場"), 1, 2);
            detailGrid.Children.Add(CreateValueLabel(new Binding("KV.[ExchangeName]")), 2, 2);

            detailGrid.Children.Add(CreateTitleLabel("規制情報"), 1, 4);
            detailGrid.Children.Add(CreateValueLabel(new Binding("KV.[DisplayMessage]")), 2, 4);

            detailGrid.Children.Add(CreateTitleLabel("適用開始日"), 1, 6);
            // The parameter holds two date patterns joined by @; how they are applied depends on
            // the Str2FmtDtConv resource.
            detailGrid.Children.Add(CreateValueLabel(new Binding("KV.[ApplyDayFrom]", converter: FindTreeResource<IValueConverter>("Str2FmtDtConv"), converterParameter: "yyyyMMdd@yyyy/MM/dd")), 2, 6);

            detailGrid.Children.Add(CreateTitleLabel("適用終了日"), 1, 8);
            detailGrid.Children.Add(CreateValueLabel(new Binding("KV.[ApplyDayTo]", converter: FindTreeResource<IValueConverter>("Str2FmtDtConv"), converterParameter: "yyyyMMdd@yyyy/MM/dd")), 2, 8);

            detailGrid.Children.Add(CreateTitleLabel("保証金率"), 1, 10);
            // Read as a String.Format pattern, {0:#,0.##}% turns 1234.567 into 1,234.57% and 30
            // into 30%.
            detailGrid.Children.Add(CreateValueLabel(new Binding("KV.[MarginRate]", converter: FindTreeResource<IValueConverter>("Str2FmtDecConv"), converterParameter: "{0:#,0.##}%")), 2, 10);

            detailGrid.Children.Add(CreateTitleLabel("現金率"), 1, 12);
            detailGrid.Children.Add(CreateValueLabel(new Binding("KV.[MarginRateCash]", converter: FindTreeResource<IValueConverter>("Str2FmtDecConv"), converterParameter: "{0:#,0.##}%")), 2, 12);

            // Steps over odd rows 1, 3, ..., 13, placing seven separators that each span all four
            // columns of a single thin row.
            for (int row = 1; row <= 13; row += 2)
            {
                // The left margin of 8 keeps each line from reaching the card's left edge.
                detailGrid.Children.Add(new BoxView()
                {
                    Style = FindTreeResource<Style>("CellSeparateLine"),
                    Margin = new Thickness(8, 0, 0, 0)
                }, 0, 4, row, row + 1);
            }

            // The RoundRectView comes first so that, sharing the single cell, the detail grid
            // renders over the outline.
            var rootGrid = new Grid()
            {
                Margin = new Thickness(4),
                Children =
                {
                    new RoundRectView()
                    {
                        CornerRadius = Convert.ToSingle("6"),
                        StrokeWidth = Convert.ToSingle("1"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    },
                    detailGrid
                }
            };
            return rootGrid;
        }

        /// <summary>
        /// Title cells take their look from the CMPL_Title style and carry fixed text.
        /// </summary>
        private Label CreateTitleLabel(string text)
        {
            return new Label()
            {
                Style = FindTreeResource<Style>("CMPL_Title"),
                Text = text
            };
        }

        /// <summary>
        /// Any BindingBase is accepted, so callers can attach converters; the binding resolves
        /// against whatever BindingContext the label inherits.
        /// </summary>
        private Label CreateValueLabel(BindingBase binding)
        {
            var label = new Label()
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, binding);
            return label;
        }

        /// <summary>
        /// Walks from this view up through Parent links and returns the first VisualElement
        /// resource matching key. It then falls back to Application.Current.Resources and finally
        /// to default(T), which is null for Style or IValueConverter. Because this runs while the
        /// card is being built, only ancestors already attached are searched. A stored value of
        /// another type makes the cast throw InvalidCastException.
        /// </summary>
        private T FindTreeResource<T>(string key)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
                    return (T)value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                return (T)appValue;
            return default(T);
        }
    }
}
