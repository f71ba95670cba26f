/*
 * Renderer for MvxVCont1View. On attach it gives ShowPicker an empty handler and sets
 * ShowTimerPicker to open a 24-hour TimePickerDialog at the current hour and minute 11. The time
 * chosen in the dialog and whether one was chosen before it closed are written to the console.
 */
using System;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MELSALIN.Common;

namespace AppCommon.Droid.Views
{
   class MvxCont1ViewRenderer : VisualElementRenderer<AppCommon.Views.MvxVCont1View>
   {
      private double _lastX;

      public MvxCont1ViewRenderer(Android.Content.Context context) : base(context) { }

      protected override void OnElementChanged(ElementChangedEventArgs<AppCommon.Views.MvxVCont1View> ev)
      {
         base.OnElementChanged(ev);
         if (Element != null)
         {
            Element.ShowPicker += () => { };

            // Assignment replaces any earlier ShowTimerPicker delegate, unlike the += subscription
            // above.
            Element.ShowTimerPicker = () =>
            {
               // Captured by both lambdas, so the dismiss handler can report whether a time was
               // set before the dialog closed.
               bool selected = false;
               var t = new TimePickerDialog(Forms.Context, (sender2, te) =>
               {
                  Console.WriteLine($"---{te.HourOfDay}:{te.Minute}");
                  selected = true;
               }, DateTime.Now.Hour, 11, true);
               t.DismissEvent += (sender3, e3) => { Console.WriteLine($"-dismissed-{selected}"); };
               t.Show();
            };
         }
      }
   }
}
