// Stand-in for the AndroidX (Jetpack AppCompat) bindings, which cannot be had here: only the members
// that ElnoRex.Droid and AppCommon.Droid use.
using Android.Content;

namespace AndroidX.AppCompat.App
{
	public class AppCompatActivity : Android.App.Activity
	{
	}
}

namespace AndroidX.AppCompat.Widget
{
	public class AppCompatButton : Android.Widget.Button
	{
		public AppCompatButton(Context context) : base(context) { }

		public Android.Content.Res.ColorStateList SupportBackgroundTintList { get; set; }
	}
}
