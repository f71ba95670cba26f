// The start of the app on this machine. Android gives the app's process its private files folder
// (which .NET reports as the Personal folder), reads the app's manifest, finds the activity marked
// MainLauncher (SplashActivity), creates it and runs its OnCreate, OnStart and OnResume on the main
// thread, then keeps running the main thread's queue. This does the same through the Android
// stand-in, and no more; once the main thread is idle it writes the app's first page as text
// (Screen.cs), then runs the user's steps read from standard input (tap, type, pick, swipe, back,
// quit), writing the page again after each. The trading server is the stand-in of
// stubs/TradingServer, started here on loopback.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;

static class Program
{
	static int Main()
	{
		// A phone for this app runs in Japanese: the process's culture (dates, numbers) is ja-JP.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture
			= CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
		Looper.Prepare();

		// The trading server cannot be reached from here: a plain stand-in answers on loopback, and
		// the app's base addresses (App.ToPreInitParam) are pointed at it through their settings.
		var server = ElnoRex.StandIns.TradingServerStandIn.Start();
		Environment.SetEnvironmentVariable("ELNOREX_BASE_URI", server.BaseUri);
		Environment.SetEnvironmentVariable("ELNOREX_SHARED_ASP_URI", server.SharedAspUri);
		// Fresh keys for this run, for the app and the stand-in (RunKeys.cs).
		RunKeys.Give(server);

		var app = Assembly.Load("ElnoRex.Droid");
		var files = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), app.GetName().Name, "files");
		System.IO.Directory.CreateDirectory(files);
		Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);

		var launcherType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
		if (launcherType == null)
		{
			Console.Error.WriteLine("Stopped: ElnoRex.Droid has no MainLauncher activity in its build.");
			return 1;
		}

		try
		{
			var activity = Instrumentation.NewActivity(launcherType, new Intent(Android.App.Application.Context, launcherType));
			Instrumentation.CallActivityOnCreate(activity, null);

			// The first page is written once the main thread has been idle for 2 s (or after 30 s).
			Looper.MainLooper.Loop(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(30));
		}
		catch (Exception ex)
		{
			Console.Error.WriteLine("Stopped: " + ex);
			return 1;
		}

		var screen = new Screen();
		if (!screen.Write())
		{
			Console.Error.WriteLine("Stopped: the app set no MainPage.");
			return 1;
		}
		// The user's steps, one a line, until the end of input or quit: each runs on the main
		// thread, which then runs its queue until idle, and the page is written again.
		string step;
		while ((step = Console.ReadLine()) != null && step.Trim() != "quit")
		{
			if (step.Trim().Length == 0) continue;
			Console.WriteLine();
			Console.WriteLine("> " + step.Trim());
			if (!screen.Run(step, out var error))
			{
				Console.WriteLine("(" + error + ")");
				continue;
			}
			Looper.MainLooper.Loop(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(30));
			if (Android.App.Instrumentation.ResumedActivity == null)
			{
				Console.WriteLine("(the app is closed)");
				break;
			}
			if (!screen.Write()) Console.WriteLine("(the app shows no page)");
		}
		// Background work the app left running (timers, connections) ends with the process.
		Environment.Exit(0);
		return 0;
	}
}
