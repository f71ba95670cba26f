// Stand-ins for Microsoft.AppCenter (Analytics, Crashes), the AppsFlyer SDK binding (Com.Appsflyer)
// and Firebase messaging, which cannot be had here: only the members that ElnoRex.Droid and AppCommon.Droid use, and
// none of them sends anything or does anything visible.
using System.Collections.Generic;
using Android.Content;

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		public static void Start(string appSecret, params System.Type[] services) { }
	}
}

namespace Microsoft.AppCenter.Analytics
{
	public class Analytics
	{
	}
}

namespace Microsoft.AppCenter.Crashes
{
	public class Crashes
	{
	}
}

namespace Com.Appsflyer
{
	public interface IAppsFlyerConversionListener
	{
	}

	public class AppsFlyerLib : Java.Lang.Object
	{
		public static AppsFlyerLib Instance { get; } = new AppsFlyerLib();

		public AppsFlyerLib Init(string devKey, IAppsFlyerConversionListener conversionListener, Context context) => this;
		public void Start(Context context, string devKey) { }
		public void LogEvent(Context context, string eventName, IDictionary<string, Java.Lang.Object> eventValues) { }
		public void UpdateServerUninstallToken(Context context, string token) { }
	}
}

namespace Firebase.Messaging
{
	public class FirebaseMessagingService : Android.App.Service
	{
		public virtual void OnNewToken(string token) { }
	}
}
