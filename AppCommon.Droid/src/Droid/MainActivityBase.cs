/*
 * Drives app startup from an activity: Start fills shared static hooks with Android
 * implementations, runs base.OnCreate, initializes Forms and loads the application. Values and
 * callbacks specific to one app arrive in a StartParam. File access, hashing, settings copy and
 * PreInit run on a background task while the UI thread initializes Forms. The UI thread then
 * blocks on that task before creating the app, so the app is created only after PreInit has
 * finished. Current is set before the background task starts and before the orientation service
 * reads it.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using MELSALIN.Common;
using MELSALIN.Model;
using AppCommon.Util;
using AppCommon.Utils;

namespace AppCommon.Droid
{
    /// <summary>
    /// Carries the app-specific parts of startup into Start. AuthRelatedF and SetNativeColorsF may
    /// be null, while PreInitPrmF, SetAppCompatF, InitFormsF, CreateAndStartApp and SetAttrToFmtF
    /// are invoked without a null check.
    /// </summary>
    public class StartParam
    {
        public string AppStoreURL { get; set; }
        public Func<PreInitParam> PreInitPrmF { get; set; }
        public Action AuthRelatedF { get; set; }
        public string AppCenterIdentifier { get; set; }
        public System.Reflection.Assembly AppAssembly { get; set; }
        public string ProjectName { get; set; }
        public Action SetAppCompatF { get; set; }
        public Android.OS.Bundle Bundle { get; set; }
        public Action InitFormsF { get; set; }
        public Func<AppBase> CreateAndStartApp { get; set; }
        public Func<AppCommon.Views.CustomRootPageImpl, Func<bool, Task>, Xamarin.Forms.View> HamburgerMenuContentF { get; set; }
        public Action SetAttrToFmtF { get; set; }
        public Action SetNativeColorsF { get; set; }
    }

    public class MainActivityBase : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Holds the activity whose Start ran last; OrientationService reads it.
        /// </summary>
        static private MainActivityBase _current;
        static public MainActivityBase Current
        {
            get
            {
                return _current;
            }
        }

        /// <summary>
        /// Performs the activity's base OnCreate itself with prm.Bundle, after the AppCompat
        /// callback and before Forms is initialized.
        /// </summary>
        public void Start(StartParam prm)
        {
            var perfAnalyzer = PerfDef.PerfAnalyzer;
            perfAnalyzer.Log("begin MainActivity OnCreate");
            Helper.UIUtil.ActivityF = () =>
            {
                return this;
            };
            UIUtil.ShowPicker = Helper.UIUtil.ShowPicker;
            UIUtil.ShowTimePicker = Helper.UIUtil.ShowTimePicker;

            var context = this;
            var pkgInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            MELSALIN.Model.Environment.appVersion = pkgInfo.VersionName;
            MELSALIN.Model.Environment.osVer = Android.OS.Build.VERSION.Release;
            MELSALIN.Model.Environment.deviceName = Android.OS.Build.Model;
            MELSALIN.Model.Environment.osStr = "Android";


            GlobalDef.beginInvokeOnMainThreadF = Xamarin.Forms.Device.BeginInvokeOnMainThread;

            prm.AuthRelatedF?.Invoke();

            navUtil.openURLByBrowserWithOption = (url, option) =>
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
                option?.OnComplete?.Invoke();
            };
            navUtil.openAppStoreURL = (url) =>
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
                return;
            };
            navUtil.callPhoneDialogShown = () =>
            {
                return false;
            };
            // ActionDial only opens the dialer with the number filled in. The intent is started
            // only when some activity can handle it, and any exception is logged and reported as
            // false.
            navUtil.callPhone = (number) =>
            {
                try
                {
                    var callIntent = new Intent(Intent.ActionDial,
                     Android.Net.Uri.Parse("tel:" + number));
                    if (context.PackageManager.QueryIntentActivities(callIntent, 0).Count > 0)
                    {
                        StartActivity(callIntent);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Log.error(ex.ToString());
                }
                return false;
            };
            // Shows the review request with the execution count and reports false to the caller.
            navUtil.showRequestReview = (execCnt, callCnt) =>
            {
                AppCommon.Droid.Helper.UIUtil.ShowRequestReview(context, execCnt);
                return false;
            };

            MELSALIN.Model.Environment.appStoreUrl = prm.AppStoreURL;

            // The background task completes this with 0 on success or with its exception, and the
            // UI thread waits on it below.
            TaskCompletionSource<int> preInitCmplSrc = new TaskCompletionSource<int>();

            Microsoft.AppCenter.AppCenter.Start(prm.AppCenterIdentifier, typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));

            _current = this;
            // Runs at the same time as base.OnCreate and the Forms setup below; the storage hooks
            // are assigned before CopySettings and PreInit run.
            Task.Run(() =>
            {
                PerfAnalyzer perfAnalyzerT = PerfDef.PerfAnalyzer.NewPerfThread("Para MA");
                perfAnalyzerT.Log("begin Para MA");

                try
                {
                    AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                    {
                        AppBase.WriteError(e.ExceptionObject.ToString());
                    };
                    StorageUtil.DirectoryExists = Directory.Exists;
                    StorageUtil.CreateDirectory = (path) => { Directory.CreateDirectory(path); };
                    StorageUtil.GetPersonalFolderPath = () => { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); };
                    StorageUtil.FileExists = File.Exists;
                    StorageUtil.Delete = File.Delete;
                    StorageUtil.ReadAllText = File.ReadAllText;
                    StorageUtil.WriteAllText = File.WriteAllText;
                    StorageUtil.EnumerateFiles = Directory.EnumerateFiles;
                    StorageUtil.EnumerateDirectories = Directory.EnumerateDirectories;
                    MELSALIN.Model.Environment._strToSHA256Hash = EncryptUtil.StrToSHA256Hash;
                    MELSALIN.Model.Environment.AES256 = EncryptUtil.StrToAES256FromBase64; ;

                    perfAnalyzerT.Log("begin PreInit");
                    Util.Util.CopySettings(prm.AppAssembly, prm.ProjectName, new[] { "props.json", "chartIndProps.json", "coach.json", "apiurl.json", "apiurl_sharedASP.json" });
                    AppBaseUtil.PreInit(prm.PreInitPrmF());
                    perfAnalyzerT.Log("storage");

                    Util.Util.CopyToClipboad = (str) =>
                    {
                        Helper.ClipboardControl.CopyToClipboad(str);
                    };

                    AppCommon.Views.ChartView2.GraphicsF = () => new AdGraphics();

                    preInitCmplSrc.SetResult(0);
                    perfAnalyzerT.Log("end");
                }
                catch (Exception ex)
                {
                    // The exception stays on the task, so Wait below rethrows it on the UI thread
                    // wrapped in an AggregateException.
                    preInitCmplSrc.SetException(ex);
                }
            });

            AppCommon.Views.CustomRootPageImpl.HamburgerMenuContentF = prm.HamburgerMenuContentF;
            AppCommon.Views.CustomRootPageImpl.OnDidShowAsPopup = (pView) =>
            {
                var vm = ((pView as AppCommon.Views.ChartIndSettingPageViewBase)?.BindingContext as ChartIndSettingVM);
                vm?.ResetPrmV();
            };

            prm.SetAppCompatF.Invoke();

            perfAnalyzer.Log("MA.before base OnCre");
            base.OnCreate(prm.Bundle);
            perfAnalyzer.Log("MA.after base.OnCre");

            Xamarin.Forms.DependencyService.Register<IOrientation, OrientationService>();
            AppCommon.Views.CustomRootPageImpl.RequestAppClose += () =>
            {
                Finish();
            };

            perfAnalyzer.Log("MA.before FormsIni");
            prm.InitFormsF.Invoke();
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            perfAnalyzer.Log("MA.end FormsIni");

            // Depends on Current being set above, since the orientation service writes
            // RequestedOrientation on that activity.
            Xamarin.Forms.DependencyService.Get<IOrientation>().SetPortrait();

            // Blocks the UI thread until the background setup ends, so everything after this line
            // can rely on PreInit and the storage hooks.
            preInitCmplSrc.Task.Wait();
            perfAnalyzer.Log("waited preInit");

            if (pkgInfo.VersionName.Split('.').Length != 3)
            {
                Log.error("invalid app version format:" + pkgInfo.VersionName);
            }


            // Assigned after PreInit, so each later color initialization runs the attribute-format
            // callback and, if given, the native color callback.
            Utils.ColorPatternUtil.InitColorSettings = () =>
            {
                prm.SetAttrToFmtF.Invoke();
                prm.SetNativeColorsF?.Invoke();
            };


            // The app is created and its attribute formats are set inside the measured App()
            // section, and only then handed to Forms.
            IDisposable appStartupDispose = perfAnalyzer.BeginSub("App()");
            var app = prm.CreateAndStartApp.Invoke();
            prm.SetAttrToFmtF.Invoke();
            appStartupDispose.Dispose();
            LoadApplication(app);
            perfAnalyzer.Log("MA.did LoadApp");

            // Signals the shared message-handling source that the application is loaded; SetResult
            // throws if the source is already completed.
            GlobalDef.msgHandleTSrc.SetResult(0);
            Log.debug("======msgHandlerSrc.SetResult");

            // Lets shared navigation code request a Java garbage collection.
            AppCommon.Views.CustomNavigationViewBase.JavaGC = () =>
            {
                Java.Lang.Runtime.GetRuntime().Gc();
            };
        }
    }
}
