#pragma warning disable 1591

namespace ElnoRex.Views.OrderPanels {
    using System.Diagnostics.CodeAnalysis;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/OrderPanels/Order2WayPageView.xaml")]
    public partial class Order2WayPageView : global::AppCommon.Views.OrderPanels.Order2WayPageViewBase {

        private sealed partial class KeyValueRowTemplate {

            internal object LoadDataTemplate()
            { 
                var __rootInstance = new Grid();
                global::Xamarin.Forms.Internals.NameScope __namescope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(__rootInstance, __namescope);
                __rootInstance.Padding = new Thickness(0);
                __rootInstance.RowDefinitions.Add(new RowDefinition() {Height = new GridLength(1, GridUnitType.Star)}
                );
                __rootInstance.RowDefinitions.Add(new RowDefinition() {Height = new GridLength(1, GridUnitType.Absolute)}
                );

                var rowLayout = new StackLayout() {Orientation = global::Xamarin.Forms.StackOrientation.Horizontal, Spacing = 2};

                var nameLabel = new Label() {HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand};
                nameLabel.Style = (global::Xamarin.Forms.Style)FindResource("SLabel");
                nameLabel.SetBinding(Label.TextProperty, "KV.[Name]");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                nameLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                rowLayout.Children.Add(nameLabel);

                var valueLayout = new StackLayout() {HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End, Orientation = global::Xamarin.Forms.StackOrientation.Horizontal};

                var valueLabel = new Label();
                valueLabel.FontSize = (double)FindResource("MFont");
                valueLabel.LineBreakMode = global::Xamarin.Forms.LineBreakMode.NoWrap;
                valueLabel.Style = (global::Xamarin.Forms.Style)FindResource("LabelNum");
                valueLabel.SetBinding(Label.TextProperty, "KV.[Value]");
                valueLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                valueLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                valueLayout.Children.Add(valueLabel);

                var unitLabel = new Label() {Margin = new Thickness(2, 4, 4, 4)};
                unitLabel.Style = (global::Xamarin.Forms.Style)FindResource("Grid_Data_Unit");
                unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
                valueLayout.Children.Add(unitLabel);

                rowLayout.Children.Add(valueLayout);
                __rootInstance.Children.Add(rowLayout);

                AppCommon.Controls.SeparaterView sparaterView = new AppCommon.Controls.SeparaterView();
                Grid.SetRow(sparaterView, 1);
                sparaterView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                sparaterView.HeightRequest = 1;
                __rootInstance.Children.Add(sparaterView);
                return __rootInstance;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        var element = parent as VisualElement;
                        object value;
                        if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                            return value;
                    }
                }
                object appValue;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out appValue))
                    return appValue;
                return null;
            }
        }
    }
}
#pragma warning restore 1591
