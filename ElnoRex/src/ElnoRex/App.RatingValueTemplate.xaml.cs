/*
 * Defines a shared control template that shows a rating value as a label over a rounded
 * background. The text, the text colour and the background colour all bind to the templated
 * control's BindingContext through converters that are looked up in the application resources.
 */
using System.Reactive.Linq;
using Xamarin.Forms;
using AppCommon.Utils;
using MELSALIN.Model;
using AppCommon.Views;
using System.Reactive.Disposables;
using MELSALIN.Common;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;

namespace ElnoRex  
{    
    public partial class App : AppCommon.AppBase
    {
        private static readonly ControlTemplate valueTemplate =
            new ControlTemplate(() =>
            {
                var background = new RoundRectView
                {
                    CornerRadius=-1,
                    HeightRequest=20,
                    StrokeWidth=0
                };
                background.SetBinding(VisualElement.BackgroundColorProperty,
                    new TemplateBinding("BindingContext", converter: (IValueConverter)Current.Resources["RatingColorConv"]));

                var label = new Label
                {
                    Margin=new Thickness(10,3),
                    FontSize=(double)Current.Resources["SFont"]
                };
                label.SetBinding(Label.TextProperty,
                    new TemplateBinding("BindingContext", converter: (IValueConverter)Current.Resources["valRatingConv"]));
                label.SetBinding(Label.TextColorProperty,
                    new TemplateBinding("BindingContext", converter: (IValueConverter)Current.Resources["RatingWhiteTextColorConv"]));

                // Both children sit in the single cell, and the background is added first so it
                // draws behind the label. The Auto row and column size the cell to the label plus
                // its 10 by 3 margin.
                var grid = new Grid
                {
                    Children = {
                        background,
                        label
                    },
                    RowDefinitions = { new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") } },
                    ColumnDefinitions = { new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") } },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0,0,0,0)
                };
                return grid;
            });
    }
}
