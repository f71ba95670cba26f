using System;
using Xamarin.Forms;
using AppCommon.Effects;

namespace AppCommon.Controls
{
    /// <summary>
    /// A blink label that, with AdjustFontSize set, shrinks its font (down to MinimumFontSize) so the
    /// text fits its size; the platform's AdjustLabelEffect does the fitting through IAdjustLabel.
    /// </summary>
    public class AdjustLabel : BlinkLabel, IAdjustLabel
    {
        public static readonly BindableProperty AdjustFontSizeProperty = BindableProperty.Create(
            nameof(AdjustFontSize), typeof(bool), typeof(AdjustLabel), false);

        public static readonly BindableProperty MinimumFontSizeProperty = BindableProperty.Create(
            nameof(MinimumFontSize), typeof(float), typeof(AdjustLabel), 9f, BindingMode.TwoWay);

        public static readonly BindableProperty LinesProperty = BindableProperty.Create(
            nameof(Lines), typeof(int), typeof(AdjustLabel), 1, BindingMode.TwoWay);

        public bool AdjustFontSize
        {
            get { return (bool)GetValue(AdjustFontSizeProperty); }
            set { SetValue(AdjustFontSizeProperty, value); }
        }

        public float MinimumFontSize
        {
            get { return (float)GetValue(MinimumFontSizeProperty); }
            set { SetValue(MinimumFontSizeProperty, value); }
        }

        public int Lines
        {
            get { return (int)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }

        public FormattedString OrgFormattedText { get; set; }

        public double? OrgFontSize { get; set; }

        public Func<SizeRequest, SizeRequest> OnMeasurePlatForm { get; set; }

        public AdjustLabel()
        {
            Effects.Add(new AdjustLabelEffect());
        }

        /// <summary>The platform hook, when set, may replace the base measurement.</summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var sizeRequest = base.OnMeasure(widthConstraint, heightConstraint);
            return OnMeasurePlatForm == null ? sizeRequest : OnMeasurePlatForm(sizeRequest);
        }
    }
}
