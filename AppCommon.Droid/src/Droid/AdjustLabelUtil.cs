/*
 * Shrinks a label's font on Android until its text fits the label's laid-out size, for plain text
 * or a formatted string. Adjust picks the path by whether FormattedText has spans and asks
 * GetAdjustedFontSize or GetAjustedFormattedString for a smaller size. It then applies that size
 * to the native TextView in single-line mode. Both helpers measure with an Android Paint through
 * MeasureTextSize and GetTextSize, and compare the result with the element size scaled by display
 * density. The first shrink stores the label's original font size or formatted text on the label,
 * which marks it as adjusted for later calls.
 */
using System;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using AppCommon.Droid.Helper;
using AppCommon.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AppCommon.Droid
{
    class AdjustLabelUtil
    {
        /// <summary>
        /// When no shrink is needed, the control is reset to the label's current size or text only
        /// if an earlier call stored the original.
        /// </summary>
        public static void Adjust(TextView control, IAdjustLabel label)
        {
            var elementSize = new Size(label.Width, label.Height);
            if (label.FormattedText == null || label.FormattedText.Spans.Count == 0)
            {
                double fsz;
                if (GetAdjustedFontSize(elementSize, control, label, label.FontSize, label.MinimumFontSize, label.Lines, out fsz))
                {
                    // Stored only on the first shrink; its presence is what lets the else branch
                    // below reset the control later.
                    if (!label.OrgFontSize.HasValue)
                    {
                        label.OrgFontSize = label.FontSize;
                    }
                    // The measurement treats the text as one line whose height runs from ascent to
                    // descent, so the control is switched to a single line without extra font
                    // padding to match it.
                    control.SetSingleLine();
                    control.SetIncludeFontPadding(false);
                    control.TextSize = (float)fsz;

                    if (label is View v)
                    {
                        if (label is Label label2)
                        {
                            control.Gravity = Helper.UIUtil.TextAlignmentToGravityFlags(label2);
                        }
                        else
                        {
                            // Only VerticalOptions is consulted; when it is centered, the gravity
                            // is replaced by CenterVertical alone rather than combined with the
                            // existing flags.
                            var pos = control.Gravity;
                            if (v.VerticalOptions.Alignment.HasFlag(LayoutAlignment.Center))
                            {
                                pos = Android.Views.GravityFlags.CenterVertical;
                            }
                            control.Gravity = pos;
                        }
                    }
                }
                else if (label.OrgFontSize.HasValue)
                {
                    control.TextSize = (float)label.FontSize;
                }
                return;
            }
            else
            {
                FormattedString attr;
                // Formatted text is resized on a copy, so label.FormattedText keeps its span
                // sizes; the result is converted with the default font and the label's background
                // color.
                if (GetAjustedFormattedString(elementSize, control, label, label.FormattedText, label.MinimumFontSize, label.Lines, out attr))
                {
                    if (label.OrgFormattedText == null)
                    {
                        label.OrgFormattedText = label.FormattedText;
                    }
                    control.SetSingleLine();
                    control.SetIncludeFontPadding(false);
                    control.TextFormatted = attr.ToAttributed(Font.Default, label.BackgroundColor, control);
                }
                else if (label.OrgFormattedText != null)
                {
                    control.TextFormatted = label.FormattedText.ToAttributed(Font.Default, label.BackgroundColor, control);
                }
            }
        }

        /// <summary>
        /// Returns true with a truncated, scaled size when the text overflows either axis. It
        /// returns false with the unchanged size when the size is below the minimum, the text fits,
        /// or nothing is measurable. Example: a 100×20 element at density 2 gives a 200×40 canvas;
        /// a 16-point text measuring 250×30 overflows the width, so rate_w = 0.8 and rate_h = 1.0.
        /// Then 16 × 0.8 = 12.8 truncates to 12, and with a minimum of 10 the result is 12.
        /// </summary>
        static public bool GetAdjustedFontSize(Size elementSize, TextView control, IAdjustLabel label, double fontsize, float minimumFontSize, int Lines, out double adjusted)
        {
            double orgFontSize = fontsize;
            var density = control.Context.Resources.DisplayMetrics.Density;

            var canveSize = new Size(elementSize.Width * density, elementSize.Height * density);
            adjusted = orgFontSize;
            if (orgFontSize < minimumFontSize)
            {
                return false;
            }
            var size = MeasureTextSize(control, label.Text, elementSize.Width, orgFontSize, label.FontAttributes, label.FontFamily, Lines);

            // A zero measurement, as for empty text, or a non-positive element dimension disables
            // the check on that axis.
            bool isOver = (size.IsZero || elementSize.Width <= 0) ? false : (size.Width > canveSize.Width);
            bool isOverHeight = (size.IsZero || elementSize.Height <= 0) ? false : (size.Height > canveSize.Height);

            if (!isOver && !isOverHeight)
            {
                return false;
            }

            // Each rate is capped at 1, so the font is never enlarged, and the smaller of the two
            // rates is applied.
            double rate_w = Math.Min(canveSize.Width / size.Width, 1.0);
            double rate_h = Math.Min(canveSize.Height / size.Height, 1.0);

            double v = Math.Truncate(orgFontSize * Math.Min(rate_w, rate_h));
            if (v != orgFontSize)
            {
                // The minimum acts as a floor, so text that needs less than the minimum still
                // overflows after this.
                adjusted = Math.Max(v, minimumFontSize);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns false when even the largest span is at or below the minimum, or when the spans
        /// fit. Otherwise every span of a copy is scaled by one shared rate and the copy is
        /// returned in attr. Width is the sum of the span widths and height the tallest span, so
        /// the spans are measured as one line.
        /// </summary>
        public static bool GetAjustedFormattedString(Size elementSize, TextView control, IAdjustLabel label, FormattedString fmt, float minimumFontSize, int Lines, out FormattedString attr)
        {
            var cpl = CopyFormattedString(fmt);
            var density = control.Context.Resources.DisplayMetrics.Density;
            var canveSize = new Size(elementSize.Width * density, elementSize.Height * density);
            attr = label.FormattedText;
            // Spans.Max needs at least one span; Adjust only comes here when Spans.Count is
            // non-zero.
            if (label.FormattedText.Spans.Max(span => span.FontSize) <= minimumFontSize)
            {
                return false;
            }
            bool isOverWidth = false;
            var size = MeasureFormattedTextSize(control, cpl, double.MaxValue);

            bool isOver = (size.IsZero || elementSize.Width <= 0) ? false : (size.Width > canveSize.Width);
            bool isOverHeight = (size.IsZero || elementSize.Height <= 0) ? false : (size.Height > canveSize.Height);
            if (!isOver && !isOverHeight)
            {
                return false;
            }

            double rate_w = Math.Min(canveSize.Width / size.Width, 1.0);
            double rate_h = Math.Min(canveSize.Height / size.Height, 1.0);

            foreach (var span in cpl.Spans)
            {
                // Span sizes do not shrink below minimumFontSize; a span already smaller keeps its size.
                var v = Math.Truncate(span.FontSize * Math.Min(rate_w, rate_h));
                // Example with rate 0.5 and minimum 12: a 20 span gives 10, which is raised to 12,
                // and an 8 span gives 4, which goes back to 8.
                span.FontSize = Math.Max(v, Math.Min(span.FontSize, minimumFontSize));
                isOverWidth = true;
            }

            cpl.Spans.Max(span => span.FontSize);
            if (isOverWidth)
            {
                attr = cpl;
            }
            return isOverWidth;
        }

        /// <summary>
        /// Returns 0×0 for null or empty text, which the callers treat as nothing to fit. The
        /// result is in pixels, because the font size is multiplied by the scaled density, which
        /// includes the user's font scale.
        /// </summary>
        public static Size MeasureTextSize(TextView orgTextView, string text, double width, double fontSize, FontAttributes attr, string fontName = null, int lines = 1)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new Size(0, 0);
            }
            var fontScale = Android.Content.Res.Resources.System.Configuration.FontScale;
            var density = orgTextView.Context.Resources.DisplayMetrics.Density;
            var scaledDensity = orgTextView.Context.Resources.DisplayMetrics.ScaledDensity;
            var paint = new Paint();

            var textSize = GetTextSize(orgTextView, paint, text, (float)fontSize, GetTypeFace(fontName, attr), scaledDensity);
            return new Size(textSize.Width, textSize.Height);
        }

        public static Size MeasureFormattedTextSize(TextView control, FormattedString ftext, double width)
        {
            double w = 0;
            double h = 0;
            foreach (var span in ftext.Spans)
            {
                var size = MeasureTextSize(control, span.Text, width, span.FontSize, span.FontAttributes, span.FontFamily);
                w += size.Width;
                h = Math.Max(size.Height, h);
            }
            return new Size(w, h);
        }

        /// <summary>
        /// Copies text, font attributes, size and foreground color into new spans, so resizing the
        /// copy leaves the source spans unchanged.
        /// </summary>
        private static FormattedString CopyFormattedString(FormattedString dst)
        {
            var fmt = new FormattedString();
            foreach (var s in dst.Spans)
            {
                var ts = new Span()
                {
                    Text = s.Text,
                    FontAttributes = s.FontAttributes,
                    FontSize = s.FontSize,
                    ForegroundColor = s.ForegroundColor
                };
                fmt.Spans.Add(ts);
            }
            return fmt;
        }

        public static Android.Graphics.Typeface GetTypeFace(string Fontfamily, FontAttributes attr)
        {
            var style = GetTypeFaceStyle(attr);
            if (Fontfamily != null)
            {
                return Android.Graphics.Typeface.Create(Fontfamily, style);
            }

            return Android.Graphics.Typeface.Create(Android.Graphics.Typeface.Default, style);
        }

        public static TypefaceStyle GetTypeFaceStyle(FontAttributes attr)
        {
            TypefaceStyle style = TypefaceStyle.Normal;

            var fBold = attr.HasFlag(FontAttributes.Bold);
            var fItalic = attr.HasFlag(FontAttributes.Italic);
            if (fBold && fItalic)
            {
                style = TypefaceStyle.BoldItalic;
            }
            else if (fBold)
            {
                style = TypefaceStyle.Bold;
            }
            else if (fItalic)
            {
                style = TypefaceStyle.Italic;
            }
            return style;
        }
        /// <summary>
        /// Width is the advance from MeasureText. Height is descent minus ascent from the font
        /// metrics, rounded, so it depends on font and size but not on which characters the text
        /// holds; ascent −28 and descent 7 give 35.
        /// </summary>
        public static Size GetTextSize(TextView Control, Android.Graphics.Paint paint, string text, float fontSize, Android.Graphics.Typeface tf, float density = 1.0f)
        {
            paint.TextSize = fontSize * density;
            paint.SetTypeface(tf);

            var bounds = new Android.Graphics.Rect();
            paint.GetTextBounds(text, 0, text.Length, bounds);

            var width = paint.MeasureText(text);
            Paint.FontMetrics fm = paint.GetFontMetrics();
            var height = (int)Math.Round(fm.Descent - fm.Ascent);
            return new Size(width, height);
        }
    }
}
