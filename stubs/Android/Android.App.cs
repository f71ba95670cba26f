// Stand-in for Android.App and Android.Content of Mono.Android, which cannot be had here: only the
// members that ElnoRex.Droid and AppCommon.Droid use. Activities start as Android starts them: StartActivity with an
// activity type creates that activity and runs its OnCreate, OnStart and OnResume; an address to view
// goes to the browser, which here only keeps it (Browsed) for the launcher to show; a number to dial
// goes to the dialler, which keeps it (Dialled) the same way.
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

		/// <summary>The addresses the browser was asked to show, oldest first (the launcher takes them).</summary>
		public static readonly List<string> Browsed = new List<string>();

		/// <summary>The numbers the dialler was given (tel:...), oldest first (the launcher takes them).</summary>
		public static readonly List<string> Dialled = new List<string>();

		/// <summary>
		/// An intent naming an activity type creates and starts that activity; an address to view is
		/// kept in Browsed, a number to dial in Dialled.
		/// </summary>
		public virtual void StartActivity(Intent intent)
		{
			if (intent.ComponentType == null && intent.Action == Intent.ActionView) Browsed.Add(intent.Data.ToString());
			if (intent.ComponentType == null && intent.Action == Intent.ActionDial) Dialled.Add(intent.Data.ToString());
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

		/// <summary>The phone's dialler answers a dial intent; no other app is installed to answer an implicit intent.</summary>
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
			=> intent.Action == Intent.ActionDial ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();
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

		public virtual void Finish()
		{
			IsFinishing = true;
			if (Instrumentation.ResumedActivity == this) Instrumentation.ResumedActivity = null;
		}

		/// <summary>The back button: the activity ends (the app goes to the background).</summary>
		public virtual void OnBackPressed() => Finish();

		internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
		internal void PerformStart() => OnStart();
		internal void PerformResume() => OnResume();
	}

	/// <summary>How the system creates an activity and takes it to the front: the host's part.</summary>
	public static class Instrumentation
	{
		/// <summary>The activity in front, which the screen, the keys and the back button go to.</summary>
		public static Activity ResumedActivity { get; internal set; }

		public static Activity NewActivity(Type type, Android.Content.Intent intent)
		{
			if (PackageManager.Instance.AppAssembly == null) PackageManager.Instance.AppAssembly = type.Assembly;
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			return activity;
		}

		/// <summary>
		/// Runs OnCreate, then OnStart and OnResume, as Android does for a new activity; it is the
		/// activity in front unless it starts another one (which then is) or finishes.
		/// </summary>
		public static void CallActivityOnCreate(Activity activity, Bundle bundle)
		{
			ResumedActivity = activity;
			activity.PerformCreate(bundle);
			if (activity.IsFinishing) return;
			activity.PerformStart();
			activity.PerformResume();
		}

		/// <summary>The back button: a shown dialog is cancelled, else the activity in front has it.</summary>
		public static void SendBackKey()
		{
			if (Dialog.Shown.Count > 0) Dialog.Shown[Dialog.Shown.Count - 1].Cancel();
			else ResumedActivity?.OnBackPressed();
		}
	}

	/// <summary>
	/// A window on top of the activity; nothing is drawn here. Show puts it on the list of shown
	/// dialogs (the newest is in front and takes the touches), Dismiss takes it off.
	/// </summary>
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		static readonly List<Dialog> _shown = new List<Dialog>();

		/// <summary>The dialogs shown now, the front one last.</summary>
		public static IReadOnlyList<Dialog> Shown => _shown;

		public bool IsShowing { get; private set; }
		public bool CanceledOnTouchOutside { get; private set; }

		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;

		public void SetCanceledOnTouchOutside(bool cancel) { CanceledOnTouchOutside = cancel; }

		public virtual void Show()
		{
			if (IsShowing) return;
			IsShowing = true;
			_shown.Add(this);
		}

		public void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			_shown.Remove(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
			OnDismissListener?.OnDismiss(this);
		}

		/// <summary>The back button (or a touch outside) cancels the dialog, which also dismisses it.</summary>
		public void Cancel()
		{
			if (!IsShowing) return;
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}

		internal IDialogInterfaceOnDismissListener OnDismissListener { get; set; }
	}

	/// <summary>
	/// A dialog with a title, a message or a view, a list of items and up to three buttons
	/// (positive, negative, neutral); a click on an item or a button runs its handler and then
	/// dismisses the dialog, as Android does.
	/// </summary>
	public class AlertDialog : Dialog
	{
		public string Title { get; internal set; }
		public string Message { get; internal set; }
		public Android.Views.View View { get; internal set; }
		public string[] Items { get; internal set; }
		internal EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }
		readonly List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> _buttons = new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>();

		/// <summary>The buttons as Android lays them out: neutral, negative, positive.</summary>
		public IReadOnlyList<string> Buttons => _buttons.ConvertAll(b => b.Item2);

		public const int ButtonPositive = -1;
		public const int ButtonNegative = -2;
		public const int ButtonNeutral = -3;

		internal void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
		{
			_buttons.RemoveAll(b => b.Item1 == which);
			_buttons.Add(Tuple.Create(which, text, handler));
			_buttons.Sort((a, b) => a.Item1.CompareTo(b.Item1));
		}

		/// <summary>A click on the item at index.</summary>
		public void ClickItem(int index)
		{
			ItemsHandler?.Invoke(this, new DialogClickEventArgs(index));
			Dismiss();
		}

		/// <summary>A click on the button at index (in the order of Buttons).</summary>
		public void ClickButton(int index)
		{
			var button = _buttons[index];
			button.Item3?.Invoke(this, new DialogClickEventArgs(button.Item1));
			Dismiss();
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog _dialog = new AlertDialog();

			public Builder(Android.Content.Context context) { }

			public Builder SetTitle(string title) { _dialog.Title = title; return this; }
			public Builder SetMessage(string message) { _dialog.Message = message; return this; }
			public Builder SetView(Android.Views.View view) { _dialog.View = view; return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _dialog.Items = items; _dialog.ItemsHandler = handler; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(ButtonPositive, text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(ButtonNegative, text, handler); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(textId == Android.Resource.String.Cancel ? "Cancel" : textId.ToString(), handler);
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(ButtonNeutral, text, handler); return this; }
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
