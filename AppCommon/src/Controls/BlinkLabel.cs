using System;
using Xamarin.Forms;

namespace AppCommon.Controls
{
    /// <summary>
    /// A label whose text is set through BlinkText or BlinkFormattedText; when a shown value is
    /// replaced by another, the label's background flashes in BlinkColor for a moment, so price
    /// updates catch the eye. The first value only shows.
    /// </summary>
    public class BlinkLabel : MyLabel
    {
        public static readonly BindableProperty BlinkTextProperty = BindableProperty.Create(
            nameof(BlinkText), typeof(string), typeof(BlinkLabel), null,
            propertyChanged: (b, o, n) => ((BlinkLabel)b).OnBlinkTextChanged((string)o, (string)n));

        public static readonly BindableProperty BlinkFormattedTextProperty = BindableProperty.Create(
            nameof(BlinkFormattedText), typeof(FormattedString), typeof(BlinkLabel), null,
            propertyChanged: (b, o, n) => ((BlinkLabel)b).OnBlinkFormattedTextChanged((FormattedString)o, (FormattedString)n));

        public static readonly BindableProperty BlinkColorProperty = BindableProperty.Create(
            nameof(BlinkColor), typeof(Color), typeof(BlinkLabel), Color.FromHex("#FFA000"));

        /// <summary>How long the flash lasts.</summary>
        public static readonly TimeSpan BlinkDuration = TimeSpan.FromMilliseconds(300);

        public string BlinkText
        {
            get { return (string)GetValue(BlinkTextProperty); }
            set { SetValue(BlinkTextProperty, value); }
        }

        public FormattedString BlinkFormattedText
        {
            get { return (FormattedString)GetValue(BlinkFormattedTextProperty); }
            set { SetValue(BlinkFormattedTextProperty, value); }
        }

        public Color BlinkColor
        {
            get { return (Color)GetValue(BlinkColorProperty); }
            set { SetValue(BlinkColorProperty, value); }
        }

        int _blinkCount;

        void OnBlinkTextChanged(string oldValue, string newValue)
        {
            Text = newValue;
            if (oldValue != null && newValue != oldValue)
                Blink();
        }

        void OnBlinkFormattedTextChanged(FormattedString oldValue, FormattedString newValue)
        {
            FormattedText = newValue;
            if (oldValue != null && newValue?.ToString() != oldValue.ToString())
                Blink();
        }

        /// <summary>
        /// Flashes through Background (a brush drawn over BackgroundColor), so a bound
        /// BackgroundColor keeps its binding. A new flash during a flash extends it.
        /// </summary>
        protected void Blink()
        {
            var count = ++_blinkCount;
            Background = new SolidColorBrush(BlinkColor);
            Device.StartTimer(BlinkDuration, () =>
            {
                if (count == _blinkCount)
                    ClearValue(BackgroundProperty);
                return false;
            });
        }
    }
}
