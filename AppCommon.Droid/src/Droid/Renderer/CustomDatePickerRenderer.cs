/*
 * Android renderer for CustomDatePicker. Once the native date field exists, it takes its text size
 * from the element's FontSize and keeps the text to one centred line. It then swaps the default
 * background for a rectangle that draws nothing visible.
 */
using Android.Content;
using Android.Graphics.Drawables;
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;

[assembly: ExportRenderer(typeof(CustomDatePicker), typeof(AppCommon.Droid.Renderer.CustomDatePickerRenderer))]

namespace AppCommon.Droid.Renderer
{
   class CustomDatePickerRenderer : DatePickerRenderer
   {
      public CustomDatePickerRenderer(Context context) : base(context) { }

      protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
      {
         base.OnElementChanged(e);
         var density = Control.Context.Resources.DisplayMetrics.ScaledDensity;
         // FontSize is passed straight to TextView.TextSize, which Android reads as scaled pixels
         // (sp).
         Control.TextSize = (float)((CustomDatePicker)Element).FontSize;
         Control.SetLines(1);
         Control.TextAlignment = Android.Views.TextAlignment.Center;
         Control.Gravity = Android.Views.GravityFlags.CenterHorizontal;
         // A rectangle painted only with a transparent, zero-width stroke leaves no visible frame
         // or underline around the field.
         ShapeDrawable sd = new ShapeDrawable(new RectShape());
         sd.Paint.Color = Android.Graphics.Color.Transparent;
         sd.Paint.StrokeWidth = 0;
         sd.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
         Control.Background = sd;
      }
   }
}
