/*
 * A label that, when tapped, hands its bindable Url to navUtil.openURLByBrowser. Taps do nothing
 * while Url is null or empty.
 */
using Xamarin.Forms;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using MELSALIN.Model;

namespace AppCommon.Controls
{
    public class UrlLinkLabel : Label
    {


        /// <summary>
        /// Two-way by default, so a value set through the Url property also flows back to a bound
        /// source.
        /// </summary>
        public static readonly BindableProperty UrlProperty =
            BindableProperty.Create(propertyName: "Url",
                                    returnType: typeof(string),
                                    declaringType: typeof(UrlLinkLabel),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay);





        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set
            {
                SetValue(UrlProperty, value);
            }
        }

        public UrlLinkLabel()
        {
            // The command reads Url at tap time, so changes made after construction take effect
            // without re-registering the gesture.
            TapGestureRecognizer g = new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    if (!string.IsNullOrEmpty(Url))
                        navUtil.openURLByBrowser(Url);
                })
            };

            GestureRecognizers.Add(g);
        }


    }
}
