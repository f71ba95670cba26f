/*
 * Attaching or detaching this effect changes nothing on the native view, and Preserve keeps all
 * its members from being stripped by the linker.
 */
using MELSALIN.Common;
using MELSALIN.Model;
using Android.Text;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppCommon.Utils;

namespace ElnoRex.Droid.Effects
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AutoResizeLabelEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
        }

        protected override void OnDetached()
        {
        }
    }
}
