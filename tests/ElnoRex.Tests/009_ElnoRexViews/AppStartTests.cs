using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppCommon;
using AppCommon.Utils;
using ElnoRex.StandIns;
using ElnoRex.Tests.AppCommonTests;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class AppStartTests {
        /// <summary>
        /// What the Android start does (MainActivityBase.Start, then MainActivity's CreateAndStartApp):
        /// device facts, storage in the app's folder (a temp folder), the settings copied, PreInit with
        /// App.ToPreInitParam("Android") pointed at the trading server's stand-in, new App(), Start().
        /// </summary>
        [Fact]
        public void NewAppThenStartSetsTheFirstPage() {
            // On a main thread of its own, outside the test's synchronisation context: the start's
            // page work keeps waiting (for the walkthrough) after Start returns.
            Exception error = null;
            var main = new Thread(() => { try { StartAsOnAndroid(); } catch (Exception e) { error = e; } });
            main.Start();
            main.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static void StartAsOnAndroid() {
            var dir = Path.Combine(Path.GetTempPath(), "elnorex-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            FormsTestPlatform.Init();
            // Forms.Init registers the [Dependency] services of the platform's assembly, among them
            // AppCommon.Droid's colour settings initialiser (internal there).
            var colorInit = typeof(AppCommon.Droid.MainActivityBase).Assembly.GetType("AppCommon.Droid.Helper.ColorInitilizer", true);
            Array.Find(typeof(DependencyService).GetMethods(), m => m.Name == "Register" && m.GetGenericArguments().Length == 2)
                .MakeGenericMethod(typeof(IColorSettingInitilizer), colorInit).Invoke(null, null);
            var shared = Application.Current;
            var server = TradingServerStandIn.Start();
            System.Environment.SetEnvironmentVariable("ELNOREX_BASE_URI", server.BaseUri);
            System.Environment.SetEnvironmentVariable("ELNOREX_SHARED_ASP_URI", server.SharedAspUri);
            try {
                MELSALIN.Model.Environment.appVersion = "1.0.0";
                MELSALIN.Model.Environment.osVer = "14";
                MELSALIN.Model.Environment.deviceName = "test";
                MELSALIN.Model.Environment.osStr = "Android";
                GlobalDef.beginInvokeOnMainThreadF = Device.BeginInvokeOnMainThread;
                StorageUtil.DirectoryExists = Directory.Exists;
                StorageUtil.CreateDirectory = path => Directory.CreateDirectory(path);
                StorageUtil.GetPersonalFolderPath = () => dir;
                StorageUtil.FileExists = File.Exists;
                StorageUtil.Delete = File.Delete;
                StorageUtil.ReadAllText = File.ReadAllText;
                StorageUtil.WriteAllText = File.WriteAllText;
                StorageUtil.EnumerateFiles = Directory.EnumerateFiles;
                StorageUtil.EnumerateDirectories = Directory.EnumerateDirectories;
                AppCommon.Util.Util.CopySettings(typeof(App).Assembly, "ElnoRex", new[] { "props.json", "chartIndProps.json", "coach.json" });
                AppBaseUtil.PreInit(App.ToPreInitParam("Android"));

                var app = new App();
                app.Start();

                // The first page: the walkthrough (not finished yet in a fresh folder), shown alone.
                Assert.IsType<ElnoRex.Views.CustomSingleRootPage>(app.MainPage);
                // The start's sign-in goes through against the stand-in.
                Assert.True(MELSALIN.Model.Startup.modelSUpTaskCmplSrc.Task.Wait(TimeSpan.FromSeconds(30)));
            } finally {
                server.Dispose();
                Application.Current = shared;
                System.Environment.SetEnvironmentVariable("ELNOREX_BASE_URI", null);
                System.Environment.SetEnvironmentVariable("ELNOREX_SHARED_ASP_URI", null);
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }
    }
}
