/*
 * Launch activity that shows the splash theme, logs timing around base.OnCreate, then starts
 * MainActivity. NoHistory drops it from the back stack so Back cannot return to it.
 */
using AppCommon.Utils;

using Android.App;
using Android.Content;
using Android.Content.PM;

namespace ElnoRex.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            var perfAnalyzer = AppCommon.PerfDef.PerfAnalyzer;

            perfAnalyzer.Log("begin splash base.OnCreate");
            base.OnCreate(bundle);
            perfAnalyzer.Log("end splash base.OnCreate)");

            StartActivity(typeof(MainActivity));
        }
    }
}
