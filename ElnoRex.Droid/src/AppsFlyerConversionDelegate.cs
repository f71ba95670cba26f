using Android.App;
using Com.Appsflyer;

namespace ElnoRex.Droid
{
    /// <summary>
    /// The listener handed to AppsFlyer at start-up. It keeps the activity that started the SDK,
    /// which in-app events are logged against.
    /// </summary>
    public class AppsFlyerConversionDelegate : Java.Lang.Object, IAppsFlyerConversionListener
    {
        public Activity activity;

        public AppsFlyerConversionDelegate(Activity activity)
        {
            this.activity = activity;
        }
    }
}
