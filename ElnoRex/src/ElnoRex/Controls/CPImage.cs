/*
 * Image control that switches between a light and a dark picture according to the application's
 * color pattern. Setting ImageSource derives both paths and shows the one that matches
 * ColorPatternUtil.Current, and IsDark mirrors that pattern. While the control has a parent it
 * listens to the static ColorPatternChanged event and reloads the picture on each change. When its
 * parent is cleared it unsubscribes, so the static event no longer holds a reference to it.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class CPImage : Image
    {
        public string ImageSource
        {
            get { return (string)base.GetValue(ImageSourceProperty); }
            set { base.SetValue(ImageSourceProperty, value); }
        }

        public string DarkImageSource
        {
            get { return (string)base.GetValue(DarkImageSourceProperty); }
            set { base.SetValue(DarkImageSourceProperty, value); }
        }

        public string LightImageSource
        {
            get { return (string)base.GetValue(LightImageSourceProperty); }
            set { base.SetValue(LightImageSourceProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public bool IsDark
        {
            get { return (bool)base.GetValue(IsDarkProperty); }
            set { base.SetValue(IsDarkProperty, value); }
        }

        /// <summary>
        /// パラメータからDarkLightに対応する各画像パスを特定し、現在設定中の画像を反映する
        /// </summary>
        private void SetImage(bool isDark, string sourceName)
        {
            // The dark path is the light path with a "d_" prefix, so "icon.png" yields
            // "d_icon.png"; a null or empty name sets both paths to empty strings.
            DarkImageSource = string.IsNullOrEmpty(sourceName) ? "":  "d_" + sourceName;
            LightImageSource = string.IsNullOrEmpty(sourceName) ? "":  sourceName;

            SetImage(isDark);
        }

        private void SetImage(bool isDark)
        {
            // When the chosen path is empty, Source is left as it was and only a console message
            // is written.
            var pmPath = isDark ? DarkImageSource : LightImageSource;
            if (!string.IsNullOrEmpty(pmPath)) base.Source = (ImageSource)(isDark ? DarkImageSource : LightImageSource);
            else Console.WriteLine("CPImage:ERR");
        }

        public CPImage()
        {
            // Static event subscription is held while the control has a parent (see OnParentSet).
            IsDark = AppCommon.Utils.ColorPatternUtil.Current == "Dark";
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Unsubscribing first means repeated parent changes never stack handlers, and a null
            // parent leaves the control unsubscribed.
            AppCommon.Utils.ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
            if (Parent != null)
            {
                AppCommon.Utils.ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
                // The pattern may have changed while the control was detached, so the picture is
                // refreshed here only if IsDark is out of date.
                var isDark = AppCommon.Utils.ColorPatternUtil.Current == "Dark";
                if (isDark != IsDark)
                {
                    IsDark = isDark;
                    SetImage(isDark);
                }
            }
        }

        private void ColorPatternUtil_ColorPatternChanged(string patternName, Dictionary<string, Color> pattern)
        {
            // The pattern name argument is not used; Current is read again and compared with
            // "Dark", as everywhere else in this class.
            IsDark = AppCommon.Utils.ColorPatternUtil.Current == "Dark";
            SetImage(IsDark);
        }


        #region ITEM
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(propertyName: "ImageSource", returnType: typeof(string), declaringType: typeof(CPImage), defaultValue: null, defaultBindingMode: BindingMode.OneWay, validateValue: null, propertyChanged: (bindableObject, oldValue, newValue) => {
            // Only non-null values trigger a reload, so setting ImageSource to null keeps the
            // previous picture and paths.
            if (newValue != null) {
                var _csou = bindableObject as CPImage;
                _csou.SetImage(AppCommon.Utils.ColorPatternUtil.Current == "Dark", newValue as string);
            }
        });


        public static readonly BindableProperty DarkImageSourceProperty = BindableProperty.Create(propertyName: "DarkImageSource", returnType: typeof(string), declaringType: typeof(CPImage), defaultValue: null, defaultBindingMode: BindingMode.OneWay, validateValue: null);
        public static readonly BindableProperty LightImageSourceProperty = BindableProperty.Create(propertyName: "LightImageSource", returnType: typeof(string), declaringType: typeof(CPImage), defaultValue: null, defaultBindingMode: BindingMode.OneWay, validateValue: null);
 
        public static readonly BindableProperty IsDarkProperty = BindableProperty.Create(propertyName: "IsDark", returnType: typeof(bool), declaringType: typeof(CPImage), defaultValue: false, defaultBindingMode: BindingMode.OneWay, validateValue: null);
        #endregion
    }
}
