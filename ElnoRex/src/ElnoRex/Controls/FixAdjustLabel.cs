/*
 * A label that attaches an AdjustLabelEffect to itself in its constructor and exposes its text,
 * font, colour and height through the IAdjustLabel interface, so the effect can read and change
 * them. MinimumFontSize (default 9) and Lines (default 1) are bindable settings. OrgFormattedText
 * and OrgFontSize are plain settable slots with no behaviour in this class. OnMeasure lets outside
 * code reshape the size request by setting OnMeasurePlatForm.
 */
using System;
using Xamarin.Forms;


namespace ElnoRex.Controls {
    class FixAdjustLabel : AppCommon.Controls.MyLabel, AppCommon.Effects.IAdjustLabel {
        public static readonly BindableProperty MinimumFontSizeProperty =
            BindableProperty.Create(
                propertyName: "MinimumFontSize",
                returnType: typeof(float),
                declaringType: typeof(FixAdjustLabel),
                defaultValue: 9f,
                defaultBindingMode: BindingMode.TwoWay);
        public float MinimumFontSize {
            get { return (float)GetValue(MinimumFontSizeProperty); }
            set { SetValue(MinimumFontSizeProperty, value); }
        }

        public static readonly BindableProperty LinesProperty =
            BindableProperty.Create(
                propertyName: "Lines",
                returnType: typeof(int),
                declaringType: typeof(FixAdjustLabel),
                defaultValue: 1,
                defaultBindingMode: BindingMode.TwoWay);
        public int Lines {
            get { return (int)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }

        /// <summary>
        /// A hook that receives the base measurement and returns the size actually reported; null
        /// leaves measuring unchanged.
        /// </summary>
        public Func<SizeRequest, SizeRequest> OnMeasurePlatForm { get; set; } = null;

        public FormattedString OrgFormattedText { get; set; } = null;

        public double? OrgFontSize { get; set; } = null;
        /// <summary>
        /// Always reads true, and assignments are ignored, so this label can never switch
        /// adjustment off through this property.
        /// </summary>
        public bool AdjustFontSize { get => true; set { } }

        /// <summary>
        /// These explicit interface members forward to the inherited properties, so they are
        /// reached only through an IAdjustLabel reference.
        /// </summary>
        double AppCommon.Effects.IAdjustLabel.Height => this.Height;

        string AppCommon.Effects.IAdjustLabel.Text { get => base.Text; set { base.Text = value; } }
        FormattedString AppCommon.Effects.IAdjustLabel.FormattedText { get => base.FormattedText; set { base.FormattedText = value; } }
        double AppCommon.Effects.IAdjustLabel.FontSize { get => this.FontSize; set => this.FontSize = value; }

        Color AppCommon.Effects.IAdjustLabel.BackgroundColor { get => this.BackgroundColor; set => this.BackgroundColor = value; }

        FontAttributes AppCommon.Effects.IAdjustLabel.FontAttributes { get => this.FontAttributes; set => this.FontAttributes = value; }

        string AppCommon.Effects.IAdjustLabel.FontFamily { get => this.FontFamily; set => this.FontFamily = value; }

        public FixAdjustLabel() : base() {
            this.Effects.Add(new AppCommon.Effects.AdjustLabelEffect());
        }

        /// <summary>
        /// The base measurement is always computed first; when a hook is set it can replace that
        /// result, for example by enlarging the height.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) {
            if (this.OnMeasurePlatForm == null) {
                return base.OnMeasure(widthConstraint, heightConstraint);
            }
            else {
                SizeRequest sizeRequest = base.OnMeasure(widthConstraint, heightConstraint);

                return this.OnMeasurePlatForm(sizeRequest);
            }
        }
    }
}
