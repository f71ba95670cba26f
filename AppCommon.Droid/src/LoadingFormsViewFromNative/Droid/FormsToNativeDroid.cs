/*
 * Renders a Forms view as a native Android view of a given size and shows it inside an alert
 * dialog.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using AppCommon.Views;

namespace LoadingFormsViewFromNative.Droid
{
    public static class FormsToNativeDroid
    {
        /// <summary>
        /// Creates the view's renderer, fixes both the Forms and the native layout to the
        /// rectangle's size, and returns the renderer's native group; the native view sits at 0,0
        /// whatever X and Y the rectangle holds.
        /// </summary>
        public static ViewGroup ConvertFormsToNative(Xamarin.Forms.View view, Rectangle size)
        {
            var renderer = RendererFactory.GetRenderer(view);
            var nativeView = renderer.ViewGroup;

            renderer.Tracker.UpdateLayout();

            var layoutParams = new ViewGroup.LayoutParams((int)size.Width, (int)size.Height);

            nativeView.LayoutParameters = layoutParams;

            view.Layout(size);
            // The native view is laid out from the given size, so it does not depend on
            // WidthRequest or HeightRequest being set.
            nativeView.Layout(0, 0, (int)size.Width, (int)size.Height);

            return nativeView;
        }

        /// <summary>
        /// Uses a fixed 300×400 size; the dialog is stored in NativeView before ShowContent runs
        /// and is shown last.
        /// </summary>
        public static void ShowOverwrap(OverwrapContainerView containerView)
        {
            var NativeLayout = ConvertFormsToNative(containerView, new Rectangle(0, 0, 300, 400));
            var alertDialog = new global::Android.App.AlertDialog.Builder(Forms.Context);
            alertDialog.SetView(NativeLayout);
            var alert = alertDialog.Create();
            containerView.NativeView = alert;
            containerView.ShowContent();
            alert.Show(); 
        }
    }
}
