/*
 * Two label effects. AdjustLabelEffect works on labels that implement IAdjustLabel with
 * AdjustFontSize on. It forces one line, sets gravity from the label's alignment and installs
 * GetDesiredSize as the element's measure hook. On text, font or size changes it calls
 * AdjustLabelUtil.Adjust. LineHeightEffect hands a label's Container, Control and element to a
 * LineHeightForTextView, along with the multiplier from the cross-platform effect, and forwards
 * detachment to it.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Widget;
using AppCommon.Controls;
using AppCommon.Droid;
using AppCommon.Droid.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using label = Xamarin.Forms.Label;
using appCommonEffect = AppCommon.Effects;

[assembly: ExportEffect(typeof(AppCommon.Effects.Droid.AdjustLabelEffect), "AdjustLabelEffect")]
namespace AppCommon.Effects.Droid
{
    public class AdjustLabelEffect : PlatformEffect
    {
        /// <summary>
        /// First measure request with a positive width; until one arrives, GetDesiredSize returns
        /// requests unchanged.
        /// </summary>
        private SizeRequest? _firstreq;
        private bool _isDetached = false;

        protected override void OnAttached()
        {
            var element = Element as IAdjustLabel;
            var label = Element as Label;
            var control = Control as TextView;
            if (element == null || label == null || control == null)
            {
                return;
            }

            if (element.AdjustFontSize)
            {
                control.SetSingleLine();
                // Gravity comes from UIUtil's alignment mapping, e.g. Center/End gives
                // CenterHorizontal|Bottom.
                control.Gravity = AppCommon.Droid.Helper.UIUtil.TextAlignmentToGravityFlags(label);
                element.OnMeasurePlatForm = GetDesiredSize;

                // After a detach, the hook and gravity are reinstalled and fitting runs at once
                // instead of waiting for a property change.
                if (_isDetached)
                {
                    Adjust();
                }

            }

            _isDetached = false;
        }

        protected override void OnDetached()
        {
            _isDetached = true;

            // The measure hook is removed only while the renderer still has a Tracker.
            if (((Container ?? Control) as IVisualElementRenderer)?.Tracker != null)
            {
                var element = Element as IAdjustLabel;
                
                if (element != null)
                {
                    element.OnMeasurePlatForm = null;
                }
            }
        }

        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(e);

            if (e.PropertyName == label.FontSizeProperty.PropertyName 
                || e.PropertyName == label.TextProperty.PropertyName
                || e.PropertyName == label.FormattedTextProperty.PropertyName
                || e.PropertyName == BlinkLabel.BlinkFormattedTextProperty.PropertyName
                || e.PropertyName == Label.WidthProperty.PropertyName
                || e.PropertyName == Label.HeightProperty.PropertyName
                || e.PropertyName == "Renderer")
            {
                Adjust();
            }
        }

        private void Adjust()
        {
            var element = Element as IAdjustLabel;
            var control = Control as TextView;

            if (((Container ?? Control) as IVisualElementRenderer)?.Tracker == null || element == null || control == null)
            {
                return;
            }

            if (element.AdjustFontSize)
            {
                if (element.Width > 0 && element.Height > 0)
                {
                    control.SetLines(1);

                    // Fitting needs either plain text or at least one formatted span.
                    if (!String.IsNullOrEmpty(element.Text) ||
                        (element.FormattedText != null && element.FormattedText.Spans.Count > 0))
                    {
                        AppCommon.Droid.AdjustLabelUtil.Adjust(control, element);
                    }
                }
            }
        }

        private SizeRequest GetDesiredSize(SizeRequest req)
        {
            if(!_firstreq.HasValue)
            {
                // おかしな初期測定値を排除する
                if (req.Request.Width > 0)
                {
                   _firstreq = req;
                }
            }

            if (_firstreq.HasValue)
            {
                var element = Element as IAdjustLabel;
                var control = Control as TextView;

                // Both branches measure without a width limit, giving the text's natural size in
                // pixels.
                Size size = element.FormattedText != null && element.FormattedText.Spans.Count > 0
                    ? AppCommon.Droid.AdjustLabelUtil.MeasureFormattedTextSize(control, element.FormattedText, int.MaxValue)
                    : AppCommon.Droid.AdjustLabelUtil.MeasureTextSize(
                        control,
                        element.Text, double.MaxValue,
                        element.FontSize,
                        element.FontAttributes,
                        element.FontFamily);

                float density = Control.Context.Resources.DisplayMetrics.Density;

                // Converted to Forms units and never smaller than the request: 300x60 px at
                // density 3 is 100x20, so a request of 80x24 becomes 100x24.
                req.Request = new Size(Math.Max(size.Width / density, req.Request.Width), Math.Max(size.Height / density, req.Request.Height));
            }

            return req;
        }
    }


    public class LineHeightEffect : PlatformEffect
    {
        private LineHeightForTextView _lineHeightForTextView;

        protected override void OnAttached()
        {
            if (Element is label)
            {
                // Multiple comes from the cross-platform LineHeightEffect attached to this same
                // label.
                var effect = (appCommonEffect.LineHeightEffect)Element.Effects.FirstOrDefault(e => e is appCommonEffect.LineHeightEffect);

                _lineHeightForTextView = new LineHeightForTextView(Container, Control, Element, effect.Multiple);

                _lineHeightForTextView.Update();
            }
        }

        protected override void OnDetached()
        {
            // OnDetachedIfNotDisposed runs only while the renderer has a Tracker and the element
            // still exists; OnDetached always runs, then the helper is dropped.
            if (((Container ?? Control) as IVisualElementRenderer)?.Tracker != null)
            {
                if (Element != null)
                {
                    _lineHeightForTextView?.OnDetachedIfNotDisposed();
                }
            }

            _lineHeightForTextView?.OnDetached();
            _lineHeightForTextView = null;
        }
    }

}
