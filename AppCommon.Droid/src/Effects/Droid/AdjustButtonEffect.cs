/*
 * Platform effect that fits a Xamarin.Forms Button's text to the button's size. OnAttached reads
 * the minimum font size from the cross-platform AdjustButtonEffect on the element. Changes to font
 * size, text, width or height call Adjust, which wraps the button and its TextView in an
 * AdjustLabelButton and passes it to AdjustLabelUtil.Adjust. AdjustLabelButton presents the button
 * through IAdjustLabel by forwarding its text and font properties. It reports a size with the
 * native padding removed, and fixes fitting on and a single line.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Widget;
using AppCommon.Droid;
using AppCommon.Effects.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: ResolutionGroupName("AppCommon")]
[assembly: ExportEffect(typeof(AdjustButtonEffect), "AdjustButtonEffect")]
namespace AppCommon.Effects.Droid
{
    public class AdjustButtonEffect : PlatformEffect
    {
        /// <summary>
        /// Set by OnDetached; after that, each OnAttached runs Adjust at once instead of waiting
        /// for a property change.
        /// </summary>
        private bool _isDetached = false;
        private float _minimumFontSize;

        protected override void OnAttached()
        {
            Button button = Element as Button;
            TextView textView = Control as TextView;

            if (button == null || textView == null)
            {
                return;
            }
            // MinimumFontSize comes from the cross-platform effect instance attached to this same
            // element.
            AppCommon.Effects.AdjustButtonEffect effect =
                (AppCommon.Effects.AdjustButtonEffect)Element.Effects.FirstOrDefault(e => e is AppCommon.Effects.AdjustButtonEffect);

            _minimumFontSize = effect.MinimumFontSize;

            if (_isDetached)
            {
                Adjust();
            }
        }

        protected override void OnDetached()
        {
            _isDetached = true;
        }
        
        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(e);


            if (e.PropertyName == Button.FontSizeProperty.PropertyName 
                || e.PropertyName == Button.TextProperty.PropertyName
                || e.PropertyName == VisualElement.WidthProperty.PropertyName
                || e.PropertyName == VisualElement.HeightProperty.PropertyName)
            {
                Adjust();
            }
        }
        
        private void Adjust()
        {
            Button button = Element as Button;
            TextView textView = Control as TextView;

            // Nothing is fitted unless the renderer (Container, else Control) has a Tracker and
            // the element and control are a Button and a TextView.
            if (((Container ?? Control) as IVisualElementRenderer)?.Tracker == null || button == null || textView == null)
            {
                return;
            }

            // Buttons not yet laid out or without text are skipped; the later Width, Height or
            // Text change calls Adjust again.
            if (button.Width > 0 && button.Height > 0 
                && !String.IsNullOrEmpty(button.Text))
            {
                var adjustLabelButton = new AdjustLabelButton(
                    button, textView,
                    Control.Context.Resources.DisplayMetrics.Density,
                    _minimumFontSize);

                AppCommon.Droid.AdjustLabelUtil.Adjust(textView, adjustLabelButton);
            }
        }
    }

    /// <summary>
    /// Presents a Button and its native TextView as an IAdjustLabel so AdjustLabelUtil can fit
    /// button text the same way it fits labels.
    /// </summary>
    class AdjustLabelButton : IAdjustLabel
    {
        private Button _button;
        private TextView _textView;
        private float _scale;

        public AdjustLabelButton(Button button, TextView textView, float scale, float minimumFontSize)
        {
            _button = button;
            _textView = textView;
            _scale = scale;
            this.MinimumFontSize = minimumFontSize;
        }

        /// <summary>
        /// Plain storage for AdjustLabelUtil. Nothing in this class reads them, and FormattedText
        /// stays null unless something sets it.
        /// </summary>
        public FormattedString FormattedText { get; set; }
        public FormattedString OrgFormattedText { get; set; }
        public double? OrgFontSize { get; set; }

        public double Width
        {
            get
            {
                // Padding is in pixels and is divided by density: a 120-unit button with 24 + 24
                // px padding at density 3 leaves 120 - 16 = 104.
                return _button.Width - (_textView.PaddingStart + _textView.PaddingEnd) / _scale;
            }
        }

        public double Height
        {
            get
            {
                return _button.Height - (_textView.PaddingTop + _textView.PaddingBottom) / _scale;
            }
        }

        public string Text
        {
            get
            {
                return _button.Text;
            }
            set
            {
                _button.Text = value;
            }
        }

        public double FontSize
        {
            get
            {
                return _button.FontSize;
            }
            set
            {
                _button.FontSize = value;
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return _button.BackgroundColor;
            }
            set
            {
                _button.BackgroundColor = value;
            }
        }

        public FontAttributes FontAttributes
        {
            get
            {
                return _button.FontAttributes;
            }
            set
            {
                _button.FontAttributes = value;
            }
        }

        public string FontFamily
        {
            get
            {
                return _button.FontFamily;
            }
            set
            {
                _button.FontFamily = value;
            }
        }

        public Func<SizeRequest, SizeRequest> OnMeasurePlatForm { get; set; }

        /// <summary>
        /// Fitting is always on for buttons; the setter ignores its value.
        /// </summary>
        public bool AdjustFontSize
        {
            get
            {
                return true;
            }
            
            set
            {
                // do nothing
            }
        }

        public float MinimumFontSize { get; set; }
        /// <summary>
        /// Buttons are always fitted as one line; the setter ignores its value.
        /// </summary>
        public int Lines
        {
            get
            {
                return 1;
            }

            set
            {
                // do nothing
            }
        }

    }

}
