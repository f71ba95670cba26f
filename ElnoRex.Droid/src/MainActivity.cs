/*
 * Starts the Android app. OnCreate passes MainActivityBase.Start a parameter object of delegates
 * for auth and encryption setup, Forms initialization, app creation and text formats, then starts
 * AppsFlyer with a delegate kept in a static field. AppsFlyerEvent is exposed to shared code
 * through the assembly Dependency attribute and logs events against the activity that delegate
 * holds. The Firebase messaging service forwards each new push token to AppsFlyer.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppCommon;
using AppCommon.Utils;
using MELSALIN.Model;
using AppCommon.Views;
using AppCommon.Droid;
using Firebase.Messaging;
using Com.Appsflyer;
using Java.Lang;
using ElnoRex.Views;

[assembly: Dependency(typeof(ElnoRex.Droid.MainActivity.AppsFlyerEvent))]

namespace ElnoRex.Droid
{
	/// <summary>
	/// Because ScreenSize and Orientation are listed, rotating the device does not recreate the
	/// activity, so OnCreate does not rerun for it. MainLauncher is false, so this activity is not
	/// the launcher entry.
	/// </summary>
	[Activity (Label = "ElnoRex", Icon = "@drawable/icon", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation )]
	public class MainActivity : MainActivityBase
	{
		/// <summary>
		/// Static so the nested AppsFlyerEvent can reach it. It is reassigned on each OnCreate, so
		/// the latest activity replaces any earlier one.
		/// </summary>
		static AppsFlyerConversionDelegate AFDelegate;
		protected override void OnCreate ( Bundle bundle )
		{
			// Only delegates are handed over here; MainActivityBase.Start decides when each one
			// runs.
			base.Start ( new StartParam { AppAssembly = typeof ( App ).Assembly
										, PreInitPrmF = () => App.ToPreInitParam ( "Android" )
										, AuthRelatedF = () =>
										{
											Services.accUId = "SPC_NormalUser02";
											Services.openUId = "SPC_OpenUser02";
											Services.useEncrypt = true;
											// The keys are a deployment's: settings (environment variables) give them, as
											// App.ToPreInitParam's addresses; without them the written placeholders stand.
											Services.encryptF = EncryptUtil.ToRijndaelEncryptAuthF ( Setting ( "ELNOREX_RIJNDAEL_KEY", "YOUR_RIJNDAEL_KEY_BASE64" ), Setting ( "ELNOREX_RIJNDAEL_IV", "YOUR_RIJNDAEL_IV_BASE64" ) );  // クライアント側暗号化鍵と初期ベクトル
											// The AES and MD5 functions are built once from the
											// settings and stored as static delegates on
											// MELSALIN.Model.Environment.
											MELSALIN.Model.Environment.StrToAES256 = EncryptUtil.ToAES256F ( Setting ( "ELNOREX_AES256_IV", "YOUR_AES256_IV" ), Setting ( "ELNOREX_AES256_KEY", "YOUR_AES256_KEY" ) );
											MELSALIN.Model.Environment.StrToMD5 = EncryptUtil.ToMD5F ( Setting ( "ELNOREX_MD5_SALT", "YOUR_MD5_SALT" ) );
											AppUtil.StrToMD5 = EncryptUtil.ToMD5F ( string.Empty );
										}
										, AppCenterIdentifier = "YOUR_APPCENTER_APP_SECRET"
										, ProjectName = "ElnoRex"
										, Bundle = bundle
										, SetAppCompatF = () =>
										{
											FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
											FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
										}
										, InitFormsF = () =>
										{
											// Forms flags must be set before Forms.Init, or they
											// are not applied.
											Forms.SetFlags ( "FastRenderers_Experimental" );
											Forms.Init ( this, bundle );
										}
										, CreateAndStartApp = () =>
										{
											// The app is started before it is returned, so the
											// base class receives a running instance.
											var app = new App ();
											app.Start ();
											return app;
										}
										, AppStoreURL = "https://play.google.com/store/apps/details?id=com.example.tradingapp"
										, SetAttrToFmtF = () => SetAttrToFmt ()
										, HamburgerMenuContentF = ( pImpl, closeF ) => new HamburgerMenuView ( pImpl.OwnerPage is CustomRootPageBase, closeF ) } );

			// AppsFlyer is initialized with the key and delegate before Start is called, and both
			// steps come after base.Start returns.
			AFDelegate = new AppsFlyerConversionDelegate ( this );
			AppsFlyerLib.Instance.Init ( Constants.AppsFlyerKey, AFDelegate, Application );
			AppsFlyerLib.Instance.Start ( Application, Constants.AppsFlyerKey );
		}

		/// <summary>
		/// Returns the environment variable when it exists, otherwise the written value. Only null
		/// falls back, so a variable set to an empty string yields an empty string.
		/// </summary>
		static string Setting ( string name, string written ) => System.Environment.GetEnvironmentVariable ( name ) ?? written;

		static void SetAttrToFmt ()
		{
			// Each call registers a named format with a font, a size and a color resolved from a
			// key plus an RGB value. Up names use UpColor with 209,52,52, Down names use DownColor
			// with 22,144,223, and neutral names use AttrNormal, so restyling a family means
			// changing every matching line.
			AttrStrUtil.SetFmt ( "AttrNormal", "DEFAULT", 12, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 50, 50, 50 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "AttrUp", "DEFAULT", 12, UIUtil.ToColor ( "UpColor", Color.FromRgb ( 209, 52, 52 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "AttrDown", "DEFAULT", 12, UIUtil.ToColor ( "DownColor", Color.FromRgb ( 22, 144, 223 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIAName", "DEFAULT", 18, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 50, 50, 50 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIACode", "DEFAULT", 9, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 175, 175, 197 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIAPrice", "DEFAULT", 18, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 50, 50, 50 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIAUpArrow", "DEFAULT", 20, UIUtil.ToColor ( "UpColor", Color.FromRgb ( 209, 52, 52 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIADownArrow", "DEFAULT", 20, UIUtil.ToColor ( "DownColor", Color.FromRgb ( 22, 144, 223 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIACompare", "DEFAULT", 10, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 175, 175, 197 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIAStatus", "DEFAULT", 11, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 175, 175, 197 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIADiffRatioUp", "DEFAULT", 11, UIUtil.ToColor ( "UpColor", Color.FromRgb ( 209, 52, 52 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIADiffRatioNormal", "DEFAULT", 11, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 50, 50, 50 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIADiffRatioDown", "DEFAULT", 11, UIUtil.ToColor ( "DownColor", Color.FromRgb ( 22, 144, 223 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIADiffUp", "DEFAULT", 15, UIUtil.ToColor ( "UpColor", Color.FromRgb ( 209, 52, 52 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIADiffNormal", "DEFAULT", 15, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 50, 50, 50 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIADiffDown", "DEFAULT", 15, UIUtil.ToColor ( "DownColor", Color.FromRgb ( 22, 144, 223 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIARatioUp", "DEFAULT", 10, UIUtil.ToColor ( "UpColor", Color.FromRgb ( 209, 52, 52 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIARatioNormal", "DEFAULT", 10, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 50, 50, 50 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "SIARatioDown", "DEFAULT", 10, UIUtil.ToColor ( "DownColor", Color.FromRgb ( 22, 144, 223 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "BrdNormal", "DEFAULT", 16, UIUtil.ToColor ( "AttrNormal", Color.FromRgb ( 50, 50, 50 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "BrdUp", "DEFAULT", 16, UIUtil.ToColor ( "UpColor", Color.FromRgb ( 209, 52, 52 ) ), FontAttributes.None );
			AttrStrUtil.SetFmt ( "BrdDown", "DEFAULT", 16, UIUtil.ToColor ( "DownColor", Color.FromRgb ( 22, 144, 223 ) ), FontAttributes.None );
		}

		/// <summary>
		/// Registered through the assembly Dependency attribute so shared code can resolve
		/// IAppsFlyerEvent.
		/// </summary>
		public class AppsFlyerEvent : IAppsFlyerEvent
		{
			public void EventLog ( string evantName )
			{
				// Reads the activity from the static delegate, so OnCreate must have run first; no
				// event values are sent.
				AppsFlyerLib.Instance.LogEvent ( AFDelegate.activity, evantName, null );
			}
		}

		[Service ()]
		[IntentFilter (new string [] { "com.google.firebase.MESSAGING_EVENT" } )]
		public class MyFirebaseMessagingService : FirebaseMessagingService
		{
			public override void OnNewToken ( string p0 )
			{
				base.OnNewToken ( p0 );
				// Each refreshed push token is passed on to AppsFlyer after the base handling
				// runs.
				AppsFlyerLib.Instance.UpdateServerUninstallToken ( this, p0 );
			}
		}
	}
}
