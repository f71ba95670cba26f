/*
 * A WebView whose own Source property hides the base one and forwards each value to
 * WebView.SourceProperty. The one exception: on iOS, a UrlWebViewSource with an empty Url is
 * forwarded as null.
 */
using Xamarin.Forms;

namespace AppCommon.Controls
{
    public class WebViewFix : WebView
    {


        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(WebViewSource), typeof(WebViewFix), default(WebViewSource),
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: (bindable, oldvalue, newvalue) =>
                                {
                                    var ctrl = (WebViewFix)bindable;
                                    if (Device.RuntimePlatform == Device.iOS)
                                    {
                                        var u = newvalue as UrlWebViewSource;
                                        // u?.Url is null for a null value or a non-URL source, so
                                        // those skip this branch and are forwarded unchanged.
                                        if (u?.Url == "")
                                        {
                                            ctrl.SetValue(WebView.SourceProperty, null);
                                            return;
                                        }
                                    }
                                    ctrl.SetValue(WebView.SourceProperty, newvalue);
                                });


        /// <summary>
        /// The converter lets XAML set Source from a string, just as it can for the base property.
        /// </summary>
        [TypeConverter(typeof(WebViewSourceTypeConverter))]
        public new WebViewSource Source
        {
            get { return (WebViewSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }




    }
}
