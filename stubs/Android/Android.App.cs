// Stand-in for Android.App and Android.Content of Mono.Android, which cannot be had here: only the
// members that parts 001 and 005 use. Activities start as Android starts them: StartActivity with an
// activity type creates that activity and runs its OnCreate, OnStart and OnResume; intents for other
// apps (browser, dialler) find no activity here and do nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string ClipboardService = "clipboard";

		public virtual PackageManager PackageManager => PackageManager.Instance;
		public virtual string PackageName => PackageManager.Instance.PackageName;
		public virtual Resources Resources => Resources.System;

		public virtual object GetSystemService(string name) =>
			name == ClipboardService ? ClipboardManager.Instance : null;

		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		/// <summary>
		/// An intent naming an activity type creates and starts that activity; any other intent
		/// (view a url, dial) has no activity to go to here.
		/// </summary>
		public virtual void StartActivity(Intent intent)
		{
			if (intent.ComponentType == null) return;
			var activity = Android.App.Instrumentation.NewActivity(intent.ComponentType, intent);
			Android.App.Instrumentation.CallActivityOnCreate(activity, null);
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionDial = "android.intent.action.DIAL";

		public string Action { get; }
		public Android.Net.Uri Data { get; }
		public Type ComponentType { get; }

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}
	}

	public interface IDialogInterface
	{
	}

	public interface IDialogInterfaceOnDismissListener
	{
		void OnDismiss(IDialogInterface dialog);
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class ClipData : Java.Lang.Object
	{
		public string Label { get; private set; }
		public string Text { get; private set; }

		public static ClipData NewPlainText(string label, string text) => new ClipData { Label = label, Text = text };
	}

	/// <summary>The system clipboard: keeps the last clip in this process.</summary>
	public class ClipboardManager : Java.Lang.Object
	{
		internal static readonly ClipboardManager Instance = new ClipboardManager();

		public ClipData PrimaryClip { get; set; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024,
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		SensorPortrait = 7,
	}

	[Flags]
	public enum PackageInfoFlags
	{
		None = 0,
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; internal set; }
		public string VersionName { get; internal set; }
	}

	public class ResolveInfo : Java.Lang.Object
	{
	}

	/// <summary>
	/// The installed package is the app whose first activity the host started: its name is that
	/// assembly's name and its version name that assembly's version (major.minor.build).
	/// </summary>
	public class PackageManager : Java.Lang.Object
	{
		internal static PackageManager Instance { get; } = new PackageManager();

		internal Assembly AppAssembly { get; set; }

		internal string PackageName => (AppAssembly ?? Assembly.GetEntryAssembly())?.GetName().Name;

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			var v = (AppAssembly ?? Assembly.GetEntryAssembly())?.GetName().Version ?? new Version(1, 0, 0);
			return new PackageInfo { PackageName = packageName, VersionName = $"{v.Major}.{v.Minor}.{Math.Max(v.Build, 0)}" };
		}

		/// <summary>No other app is installed, so no activity answers an implicit intent.</summary>
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new List<ResolveInfo>();
	}
}

namespace Android.Content.Res
{
	/// <summary>The stand-in screen: 1080 x 1920 pixels at density 3 (360 x 640 dp).</summary>
	public class DisplayMetrics
	{
		public float Density { get; } = 3f;
		public float ScaledDensity { get; } = 3f;
		public int WidthPixels { get; } = 1080;
		public int HeightPixels { get; } = 1920;
	}

	public class Configuration
	{
		public float FontScale { get; } = 1f;
	}

	public class Resources : Java.Lang.Object
	{
		public static Resources System { get; } = new Resources();

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
		public Configuration Configuration { get; } = new Configuration();
	}

	public class ColorStateList : Java.Lang.Object
	{
		public Android.Graphics.Color DefaultColor { get; private set; }

		public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList { DefaultColor = color };
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
	}

	/// <summary>The app's process-wide context.</summary>
	public class Application : Android.Content.Context
	{
		public static Android.Content.Context Context { get; } = new Application();
	}

	public class Service : Android.Content.Context
	{
	}

	public class Activity : Android.Content.Context
	{
		public Application Application => (Application)Application.Context;
		public Intent Intent { get; internal set; }
		public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
		public bool IsFinishing { get; private set; }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }

		public virtual void Finish() { IsFinishing = true; }

		internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
		internal void PerformStart() => OnStart();
		internal void PerformResume() => OnResume();
	}

	/// <summary>How the system creates an activity and takes it to the front: the host's part.</summary>
	public static class Instrumentation
	{
		public static Activity NewActivity(Type type, Android.Content.Intent intent)
		{
			if (PackageManager.Instance.AppAssembly == null) PackageManager.Instance.AppAssembly = type.Assembly;
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			return activity;
		}

		/// <summary>Runs OnCreate, then OnStart and OnResume, as Android does for a new activity.</summary>
		public static void CallActivityOnCreate(Activity activity, Bundle bundle)
		{
			activity.PerformCreate(bundle);
			if (activity.IsFinishing) return;
			activity.PerformStart();
			activity.PerformResume();
		}
	}

	/// <summary>A window on top of the activity; nothing is drawn here, so Show only marks it shown.</summary>
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public bool IsShowing { get; private set; }
		public bool CanceledOnTouchOutside { get; private set; }

		public event EventHandler DismissEvent;

		public void SetCanceledOnTouchOutside(bool cancel) { CanceledOnTouchOutside = cancel; }

		public virtual void Show() { IsShowing = true; }

		public void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			DismissEvent?.Invoke(this, EventArgs.Empty);
			OnDismissListener?.OnDismiss(this);
		}

		internal IDialogInterfaceOnDismissListener OnDismissListener { get; set; }
	}

	public class AlertDialog : Dialog
	{
		public string Title { get; internal set; }
		public Android.Views.View View { get; internal set; }

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog _dialog = new AlertDialog();

			public Builder(Android.Content.Context context) { }

			public Builder SetTitle(string title) { _dialog.Title = title; return this; }
			public Builder SetView(Android.Views.View view) { _dialog.View = view; return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => this;
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => this;
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => this;
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => this;
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => this;
			public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _dialog.OnDismissListener = listener; return this; }

			public AlertDialog Create() => _dialog;

			public AlertDialog Show()
			{
				_dialog.Show();
				return _dialog;
			}
		}
	}

	public class TimePickerDialog : AlertDialog
	{
		public TimePickerDialog(Android.Content.Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
		{
			HourOfDay = hourOfDay;
			Minute = minute;
		}

		public int HourOfDay { get; }
		public int Minute { get; }

		public class TimeSetEventArgs : EventArgs
		{
			public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
			public int HourOfDay { get; }
			public int Minute { get; }
		}
	}
}

namespace Android
{
	/// <summary>The platform's own resource ids (android.R).</summary>
	public static class Resource
	{
		public static class String
		{
			public const int Cancel = 0x01040000;
		}

		public static class Attribute
		{
			public const int StateEnabled = 0x0101009e;
		}
	}
}
