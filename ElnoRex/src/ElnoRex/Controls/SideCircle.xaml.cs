/*
 * Shows at most one of two named child elements, _sell or _buy, depending on the string Side
 * property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Utils;

namespace ElnoRex.Controls
{
    public partial class SideCircle : ContentView
    {
        /// <summary>
        /// "1" shows _sell, "2" shows _buy, and any other value hides both.
        /// </summary>
        public static readonly BindableProperty SideProperty = BindableProperty.Create("Side", typeof(string), typeof(SideCircle), "0", BindingMode.OneWay,
        propertyChanged: (bindableObject, oldValue, newValue) =>
        {
            var cv = bindableObject as SideCircle;
            cv._sell.IsVisible = (string)newValue == "1";
            cv._buy.IsVisible = (string)newValue == "2";
        });

        public string Side
        {
            get
            {
                return (string)GetValue(SideProperty);
            }
            set
            {
                SetValue(SideProperty, value);
            }
        }

        public SideCircle()
        {
            InitializeComponent();
            // Both start hidden because the default "0" does not trigger the change handler.
            _sell.IsVisible = false;
            _buy.IsVisible = false;
        }
    }
}
