/*
 * Label renderer that logs and swallows any exception from the base OnElementChanged, so a failing
 * label setup does not propagate the error. On detach, the base handling runs only while an
 * Element is still attached.
 */
using System;
using static MELSALIN.Common.Helper;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MELSALIN.Common;

[assembly: ExportRenderer(typeof(AppCommon.Controls.MyLabel), typeof(AppCommon.Droid.Renderer.MyLabelRenderer))]

namespace AppCommon.Droid.Renderer
{
   public class MyLabelRenderer : LabelRenderer
   {
      public MyLabelRenderer(Context context) : base(context)
      {
      }

      /// <summary>
      /// Used by the runtime when it must create a managed wrapper for an existing Java object. It
      /// calls base() with no context.
      /// </summary>
      public MyLabelRenderer(IntPtr handle, JniHandleOwnership transfer) : base()
      {
      }

      protected override void OnElementChanged(ElementChangedEventArgs<Label> ev)
      {
         try
         {
            base.OnElementChanged(ev);
         }
         catch (Exception ex)
         {
            // After a logged failure the native label may be only partly set up.
            Log.error(ex.ToString());
         }
      }

      protected override void OnDetachedFromWindow()
      {
         // When the element is already gone, the base detach logic is skipped entirely.
         if (Element == null) return;
         base.OnDetachedFromWindow();
      }
   }
}
