/*
 * Applies app color-pattern colors to native sliders and switches. Both renderers subscribe to the
 * ColorPatternChanged event in their constructors and unsubscribe in Dispose, so a discarded
 * renderer is not kept alive by the subscription. The slider tints its track background with
 * ContentMainColor when the pattern changes. The switch recolors its thumb and track on each
 * pattern change, element change and toggle. It also pushes the native checked state back into the
 * Forms Switch.
 */
using System.Collections.Generic;
using Android.Content;
using AppCommon;
using Xamarin.Forms.Platform.Android;
using AppCommon.Utils;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Slider), typeof(ElnoRex.Droid.Renderer.CustomSliderRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Switch), typeof(ElnoRex.Droid.Renderer.CustomSwitchRenderer))]

namespace ElnoRex.Droid.Renderer
{
	internal class CustomSliderRenderer : SliderRenderer
    {
        public CustomSliderRenderer(Context context) : base(context)
        {
            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }
        void ColorPatternUtil_ColorPatternChanged(string patternName, Dictionary<string, Xamarin.Forms.Color> pattern)
        {
            SetColor();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Slider> e)
        {
            base.OnElementChanged(e);
        }

        private void SetColor()
        {
            var color = UIUtil.ToColor("ContentMainColor").ToAndroid();
            // SrcIn replaces the track background's own colors with the tint while keeping its
            // shape.
            Control.ProgressBackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(color);
            Control.ProgressBackgroundTintMode = Android.Graphics.PorterDuff.Mode.SrcIn;
        }
        protected override void Dispose(bool disposing)
        {
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
            base.Dispose(disposing);
        }
    }

    class CustomSwitchRenderer : SwitchRenderer
    {
        public CustomSwitchRenderer(Context context) : base(context)
        {
            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }
        void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Xamarin.Forms.Color> pattern)
        {
            SetColor(name);
        }
		
		/// <summary>
		/// The color depends on ColorPatternUtil.Current and the native checked state, not on the
		/// name passed in.
		/// </summary>
		void SetColor(string patternName)
        {
            // A white off-state reads against the dark pattern; every other pattern gets gray.
            var offColor = ColorPatternUtil.Current == "Dark" ? Android.Graphics.Color.White  : Android.Graphics.Color.Gray;
            var accentColor  = UIUtil.ToColor("AccentColor").ToAndroid();
            if (Control.Checked)
            {
                // Checked switches show AccentColor on both track and thumb; unchecked ones share
                // the off color.
                Control.TrackDrawable.SetColorFilter(accentColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
                Control.ThumbDrawable.SetColorFilter(accentColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
			}
            else
            {
                Control.TrackDrawable.SetColorFilter(offColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
                Control.ThumbDrawable.SetColorFilter(offColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Removes the CheckedChange handler added on first attach, alongside the pattern
            // subscription.
            Control.CheckedChange -= OnCheckedChange;
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
            base.Dispose(disposing);
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e)
        {
            base.OnElementChanged(e);
            // Subscribing only when there was no previous element adds the handler once, so
            // toggles do not run it twice after an element swap.
            if (e.OldElement == null)
            {
                Control.CheckedChange += OnCheckedChange;
            }
            SetColor(ColorPatternUtil.Current);
        }
        void OnCheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            SetColor(ColorPatternUtil.Current );
            // Keeps the Forms IsToggled value in step with a toggle made on the native control.
            Element.IsToggled = e.IsChecked;
        }
    }
}
