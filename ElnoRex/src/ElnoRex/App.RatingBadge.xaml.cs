/*
 * Builds a rating badge in code as a rounded background and a label stacked in one auto-sized grid
 * cell. Both take their text and colors from the templated parent's BindingContext through
 * converters looked up in application resources. A separate utility forms a query URL from a
 * server date string by hashing it through an assignable delegate and choosing a color word from
 * the current theme.
 */
using System;
using AppCommon.Controls;
using AppCommon.Utils;
using Xamarin.Forms;

namespace ElnoRex {
    public partial class App {
        private sealed partial class RatingBadgeTemplate {
            /// <summary>
            /// The background and label share row 0, column 0, so the label, added second, draws
            /// over the background.
            /// </summary>
            internal object LoadDataTemplate() {
                var grid = new Grid();
                grid.Margin = new Thickness(0, 0, 0, 0);
                grid.HorizontalOptions = LayoutOptions.Center;
                grid.VerticalOptions = LayoutOptions.Center;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var background = new RoundRectView();
                background.SetBinding(VisualElement.BackgroundColorProperty,
                    new TemplateBinding("BindingContext", converter: (IValueConverter)Application.Current.Resources["RatingColorConv2"]));
                background.SetValue(RoundRectView.CornerRadiusProperty, -1f);
                background.HeightRequest = 20d;
                background.SetValue(RoundRectView.StrokeWidthProperty, 0f);
                grid.Children.Add(background);

                var label = new Label();
                label.Margin = new Thickness(10d, 3d);
                label.FontSize = (double)Application.Current.Resources["SFont"];
                label.SetBinding(Label.TextProperty,
                    new TemplateBinding("BindingContext", converter: (IValueConverter)Application.Current.Resources["valRatingConv2"]));
                label.SetBinding(Label.TextColorProperty,
                    new TemplateBinding("BindingContext", converter: (IValueConverter)Application.Current.Resources["RatingWhiteTextColorConv"]));
                grid.Children.Add(label);

                return grid;
            }
        }

        public delegate void LifecycleEventHandler(object sender, LifecycleEventArg args);
    }

    static public class AppUtil {
        //サーバー日時からURL生成
        static public Func<string,string> StrToMD5;
        static public string GetKaigaiShihyouUrl(string serverDate) {
            // StrToMD5 must be assigned first, and the slice takes 10 characters from index 4, so
            // the delegate must return at least 14.
            string paramck = StrToMD5(serverDate + "YOUR_PARAM_SALT").Substring(4, 10);
            // The Dark theme yields black and any other value yields white.
            string url = string.Format("https://indicators.example/indicators.php?paramck={0}&color={1}", paramck,(ColorPatternUtil.Current=="Dark"?"black":"white"));
            return url;
        }
    }
}
