/*
 * Builds in code a number-entry control template. A rounded background runs under a minus button,
 * a tappable value label and a plus button, and a unit label sits after them. Every value and
 * command comes through TemplateBinding paths on the templated control's BindingContext (StrSub,
 * IsPlaceHolderSub, UnitSSub, MinusCmd, PlusCmd, ShowNumPadCmd), so that context must expose those
 * members. Styles, fonts, the converter and the button templates are read through the Resources
 * indexer, which throws on a missing key, so those keys must exist before this runs.
 */
namespace ElnoRex
{
    using Xamarin.Forms;

    using AppCommon;
    using AppCommon.Utils;
    using AppCommon.Converters;

    using MELSALIN.Common;

    public partial class App : AppBase
    {
        /// <summary>
        /// Returns the unattached root grid; its TemplateBindings resolve only once it is used as a
        /// templated control's visual tree.
        /// </summary>
        object LoadNumBoxTemplate()
        {
            // Four columns: 36 units for minus, star for the value, 36 for plus, and auto for the
            // unit text. There is a single 36-unit row.
            var grid = new Grid
            {
                Margin = new Thickness(2),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                ColumnDefinitions = { new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("36")},
                                      new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")},
                                      new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("36")},
                                      new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto")},
                                    },
                RowDefinitions = { new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("36") } },
            };

            // A radius of 18 is half the 36-unit row height, so both ends of this background are
            // full semicircles behind the buttons.
            var entryBack = new AppCommon.Controls.RoundRectView
            {
                CornerRadius = 18f,
                StrokeWidth = 0f,
            };
            Grid.SetRow(entryBack, 0);
            Grid.SetColumn(entryBack, 0);
            // Spanning columns 0 to 2 covers minus, value and plus, leaving the unit column
            // outside the rounded shape.
            Grid.SetColumnSpan(entryBack, 3);
            entryBack.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryBgColor");
            grid.Children.Add(entryBack);

            var entryGrid = new Grid
            {
                Padding = new Thickness(4, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            Grid.SetRow(entryGrid, 0);
            Grid.SetColumn(entryGrid, 1);
            entryGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryBgColor");

            var tap = new TapGestureRecognizer();
            // Only the value area carries this recognizer, so a tap there runs ShowNumPadCmd,
            // while taps on the buttons go to their own commands.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.ShowNumPadCmd"));
            entryGrid.GestureRecognizers.Add(tap);

            var amountLabel = new AppCommon.Controls.AdjustLabel
            {
                Margin = new Thickness(0),
                FontFamily = (string)Application.Current.Resources["NumFontName"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                MinimumFontSize = 4f,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(amountLabel, 0);
            // Binding.SelfPath with the resource as its source binds the font size to the NB_MFont
            // resource object itself. That object is looked up once, here.
            amountLabel.SetBinding(Label.FontSizeProperty, new Binding(Binding.SelfPath, source: Application.Current.Resources["NB_MFont"]));
            amountLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.StrSub.Value"));
            // The converter turns the placeholder flag into a text color, so placeholder text can
            // look different from an entered value.
            amountLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("BindingContext.IsPlaceHolderSub.Value",
                converter: (IValueConverter)Application.Current.Resources["NumBoxViewTxtColorConv"]));
            entryGrid.Children.Add(amountLabel);
            grid.Children.Add(entryGrid);

            // No row or column is set, so this button takes the defaults, column 0 and row 0, over
            // the left rounded end.
            var minusBtn = new Controls.LongTapBtn
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Template = (ControlTemplate)Application.Current.Resources["MinusBtnTmpl"]
            };
            minusBtn.SetDynamicResource(Controls.LongTapBtn.BackColorProperty, "BtnBgSubColor");
            minusBtn.SetBinding(Controls.LongTapBtn.CommandProperty, new TemplateBinding("BindingContext.MinusCmd"));
            minusBtn.SetDynamicResource(Controls.LongTapBtn.ForeColorProperty, "ContentMainColor");
            grid.Children.Add(minusBtn);

            var plusBtn = new Controls.LongTapBtn
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Template = (ControlTemplate)Application.Current.Resources["PlusBtnTmpl"]
            };
            // Column 2 is the right 36-unit cell, over the other rounded end of the background.
            Grid.SetColumn(plusBtn, 2);
            plusBtn.SetDynamicResource(Controls.LongTapBtn.BackColorProperty, "BtnBgSubColor");
            plusBtn.SetBinding(Controls.LongTapBtn.CommandProperty, new TemplateBinding("BindingContext.PlusCmd"));
            plusBtn.SetDynamicResource(Controls.LongTapBtn.ForeColorProperty, "ContentMainColor");
            grid.Children.Add(plusBtn);

            var unitLabel = new Label
            {
                Style = (Style)Application.Current.Resources["SSLabel"],
                VerticalOptions = LayoutOptions.End
            };
            // Column 3 is auto-sized, so it grows to fit the unit text, and the label sits at the
            // bottom of the 36-unit row.
            Grid.SetRow(unitLabel, 0);
            Grid.SetColumn(unitLabel, 3);
            unitLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.UnitSSub.Value"));
            unitLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            grid.Children.Add(unitLabel);

            return grid;
        }
    }
}
