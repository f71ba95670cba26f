/*
 * Extends the Xamarin.Forms date picker with three bindable properties (font size, done-text color
 * and picker background color), each kept in the BindableObject value store so XAML, styles or
 * data bindings can set it.
 */
using System;
using Xamarin.Forms;

namespace AppCommon.Controls
{
    public class CustomDatePicker : DatePicker
    {
        /// <summary>
        /// Unless a value is assigned, reads return the default of 9.0.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
           BindableProperty.Create(nameof(FontSize),
                                   typeof(Double),
                                   typeof(CustomDatePicker),
                                   9.0);
        public Double FontSize
        {
            // The value is read from the bindable store rather than a field, so bound or styled
            // values come back here.
            get => (Double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }


        /// <summary>
        /// Defaults to black until set.
        /// </summary>
        public static readonly BindableProperty DoneTextColorProperty =
          BindableProperty.Create(nameof(DoneTextColor),
                                  typeof(Color),
                                  typeof(CustomDatePicker),
                                  Color.Black);
        public Color DoneTextColor
        {
            get => (Color)GetValue(DoneTextColorProperty);
            set => SetValue(DoneTextColorProperty, value);
        }


        /// <summary>
        /// Defaults to gray until set.
        /// </summary>
        public static readonly BindableProperty PickerBgColorProperty =
          BindableProperty.Create(nameof(PickerBgColor),
                                  typeof(Color),
                                  typeof(CustomDatePicker),
                                  Color.Gray);
        public Color PickerBgColor
        {
            get => (Color)GetValue(PickerBgColorProperty);
            set => SetValue(PickerBgColorProperty, value);
        }

    }
}
