/*
 * Displays a price movement as an up arrow, a down arrow, or a text flag, chosen from one bindable
 * value. All the logic lives in the property-changed callback. It clears the three child views
 * from the XAML and then turns on at most one of them.
 */
using System;
using Xamarin.Forms;

using System.IO;
using FFImageLoading.Work;


namespace AppCommon.Controls
{
    public partial class UpDownArrow : ContentView
    {
        /// <summary>
        /// Typed as object so a binding can pass either a string or a FormattedString. The default
        /// "0" parses as zero, so neither arrow shows.
        /// </summary>
        public static readonly BindableProperty UpDownProperty =
            BindableProperty.Create(propertyName: "UpDown",
                            returnType: typeof(object),
                            declaringType: typeof(UpDownArrow),
                            defaultValue: "0",
                            // display only: two-way sent the arrow back through attrSToFmt, which cannot convert back (threw)
                            defaultBindingMode: BindingMode.OneWay,
                            propertyChanged: (bindableObject, oldValue, newValue) =>
                            {
                                var control = bindableObject as UpDownArrow;
                                var str = newValue as string;
                                decimal decVal;

                                // Reset first so each value starts from a blank control; otherwise
                                // an arrow or flag from the previous value would stay visible.
                                control._up.IsVisible = false;
                                control._down.IsVisible = false;
                                control._flag.Text = null;
                                control._flag.FormattedText = null;


                                // Only the first span is checked: a ↑ shows the up arrow, a ↓ the
                                // down arrow, and anything else puts the whole FormattedString in
                                // the flag. With no spans, everything stays cleared.
                                if (newValue is FormattedString)
                                {
                                    var seg = newValue as FormattedString;
                                    if (seg.Spans.Count > 0)
                                    {
                                        var txt = seg.Spans[0].Text;
                                        control._flag.Text = null;
                                        if (txt.IndexOf("↑") >= 0)
                                        {
                                            control._up.IsVisible = true;
                                            control._down.IsVisible = false;
                                        }
                                        else if (txt.IndexOf("↓") >= 0)
                                        {
                                            control._up.IsVisible = false;
                                            control._down.IsVisible = true;
                                        }
                                        else
                                        {
                                            control._flag.FormattedText = seg;
                                        }
                                    }


                                }
                                else if (decimal.TryParse((string)newValue, out decVal))
                                {
                                    // The sign picks the arrow: "1.5" shows up, "-2" shows down,
                                    // and "0" shows neither.
                                    control._up.IsVisible = decVal > 0;
                                    control._down.IsVisible = decVal < 0;
                                }
                                else if (!string.IsNullOrEmpty(str))
                                {
                                    // Other text: a string containing ↑ or ↓ shows that arrow, and
                                    // any other text appears in the flag. Null or empty leaves the
                                    // control blank.
                                    control._flag.Text = null;
                                    if (str.IndexOf("↑") >= 0)
                                    {
                                        control._up.IsVisible = true;
                                    }
                                    else if (str.IndexOf("↓") >= 0)
                                    {
                                        control._down.IsVisible = true;
                                    }
                                    else
                                    {
                                        control._flag.Text = str;
                                    }
                                }
                            });


        public object UpDown
        {
            get { return GetValue(UpDownProperty); }
            set { SetValue(UpDownProperty, value); }
        }

        /// <summary>
        /// Exposes the inner flag label so callers can style it.
        /// </summary>
        public Label PriceFlag => _flag;

        /// <summary>
        /// Hides both arrows because the callback is not raised for the default value.
        /// </summary>
        public UpDownArrow()
        {
            InitializeComponent();
            _up.IsVisible = false;
            _down.IsVisible = false;
        }
    }
}
