/*
 * Runs app startup and picks the API base URL. Start sends the slow startup work to a background
 * task and registers the ViewMgr. It builds the pages, then posts a main-thread step that waits on
 * three completion sources: VM registration, app startup and model startup. Only after that does
 * it show the initial page, dismiss the splash or walkthrough and signal that all startup is done.
 * A local appStopRequested flag, set by the stop-page callback, makes the later steps skip page
 * work, but the completion flags are still set. ReadApiUrl merges a bundled URL list with a
 * locally saved selection.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.FSharp.Core;
using static MELSALIN.Model.LoginUtil;
using AppCommon.Views;
using System.IO;
using System.Linq;
using AppCommon.Util;
using static MELSALIN.Model.JsonRenderUtil;
using AppCommon.Utils;
using System.Reflection;

namespace AppCommon
{
	public class AppBase : Application
	{
		/// <summary>
		/// Called on iOS to dismiss the splash without a null check, so the host must assign it
		/// before startup reaches that point.
		/// </summary>
		public Action HideSplash { get; set; }

		public void Start(AppStartParam param)
		{
			var pA = PerfDef.PerfAnalyzer.SubPerf("App()");

			// The main-thread block below awaits this source's Task, so the initial view waits
			// until DoStartup's work completes it.
			var startupCmplSrc = new TaskCompletionSource<int>();
			ChartView2.Ctx = SynchronizationContext.Current;
			// 時間を食うのでtask化
			pA.Log("Begin DoStartup");
			// Not awaited, so the surrounding log lines time only the scheduling of the task.
			Task.Run(() => Startup.DoStartup(startupCmplSrc));
			pA.Log("End DoStartup");
			var vMgr = new ViewMgr(param.UseMoreTab);
			MELSALIN.Services.regist<ViewMgr>(vMgr);

			// Captured by the stop callback and set on the main thread; each later step checks it
			// so that no pages are built over the stop page.
			var appStopRequested = false;
			MELSALIN.Model.Environment.showAppStopPageF =
				() =>
				{
					Device.BeginInvokeOnMainThread(
						() =>
						{
							appStopRequested = true;
							vMgr.ShowStopAppPage();
						});
				};

			pA.Log("setting VMToView...");
			param.SetVMToViewF(vMgr);
			pA.Log("App.before Ini");
			param.InitializeComponentF();
			pA.Log("App.end Ini");

			param.SetColorF();

			if (param.IsWalkThroughShow)
			{
				MELSALIN.Model.WalkThroug.walkThrougFinTaskCmplSrc =
					new TaskCompletionSource<int>();
			}


			Tuple<Tuple<string, Func<Page>>[], Func<string>[]> pageFs = 
				param.SetPagesPrmF();
			if(!appStopRequested)
				vMgr.SetPages(pageFs.Item1, pageFs.Item2);
			pA.Log("App.did setHandler");
			if (Device.OS == TargetPlatform.Android &&
				param.AndroidSndSplashViewF != null)
			{
				if (!appStopRequested)
					vMgr.ShowAsTopMostPopupDirect(param.AndroidSndSplashViewF(), true);
			}

			// Posted to the main thread so Start returns at once while the awaits below run later,
			// in order.
			Device.BeginInvokeOnMainThread(
				async () =>
				{
					var pI = PerfDef.PerfAnalyzer.NewPerfThread("InitialView");
					// RegistVM完了待ち
					pI.Log("waiting regVM...");
					MELSALIN.Common.Log.debug("waiting regVMCompl");
					await MELSALIN.Model.Core.RegistVM.registVMTaskCmplSrc.Task;
					// 時間を食うのでtask化
					pI.Log("waiting sUpCompl");
					MELSALIN.Common.Log.debug("waiting sUpCompl");
					await startupCmplSrc.Task;
					pI.Log("...waited sUpComlSrc");
					MELSALIN.Common.Log.debug("waiting modelSUpCompl");
					// The result is a callback, run with null only after the initial view is set.
					var modelSUpTask = await MELSALIN.Model.Startup.modelSUpTaskCmplSrc.Task;

					MELSALIN.Common.Log.debug("waited modelSUpCompl");
					pI.Log("...waited modelSUpComlSrc");
					if (!appStopRequested)
					{
						await vMgr.ToInitialPageLast(
							() => CurrentPageComplete(vMgr, param));

						// TrySetResult does not throw if the source was already completed.
						if (param.IsWalkThroughShow) MELSALIN.Model.WalkThroug.walkThrougFinTaskCmplSrc.TrySetResult(0);
					}

					var t = pI.BeginSub("vMgr.SetIniView");
					if (!appStopRequested)
						vMgr.SetInitialView(param.InitialViewF(), param.IgnoreStartKey, param.InitExTabsF());
					t.Dispose();
					if (!appStopRequested) modelSUpTask.Invoke(null);
					// Runs even when a stop was requested, so anything waiting for startup is
					// still released; SetResult below throws if called twice, so Start must run
					// once.
					MELSALIN.Model.Environment._startupFinished = true;
					pI.Log("App.end SetIniView");
					if (!appStopRequested) param.OnAfterStart?.Invoke();
					MELSALIN.Model.GlobalDef.allStartupComplSrc.SetResult(0); // これは一旦この位置
				}
			);

			MELSALIN.Common.Log.debug("end App()");
		}

		/// <summary>
		/// Passed to ToInitialPageLast to end the splash phase. If the walkthrough is pending, it
		/// closes the splash and, when the current page is the walkthrough, waits for it to finish.
		/// With forced login, it registers a ForceLoginMgr whose callback closes the Android splash
		/// only when IsAccUser is true. Otherwise it closes the splash at once.
		/// </summary>
		private async Task CurrentPageComplete(ViewMgr vMgr, AppStartParam param)
		{
			if(param.IsWalkThroughShow && !MELSALIN.Model.WalkThroug.isWalkthroughFin() )
			{
				// iOSはWelComeViewはstartの時?閉じている
				if (Device.OS == TargetPlatform.Android &&
				  param.AndroidSndSplashViewF != null)
				{
					// Awaited here, unlike the later close calls, so the walkthrough check sees
					// the page after the popup closes.
					await vMgr.CloseTopMostPopupDirect(param.IsSndSplashViewF);
				}
				else if( Device.OS == TargetPlatform.iOS)
				{
					HideSplash();
				}
				if (param.IsWalkThroughViewF?.Invoke(vMgr.CurrentPageView) ?? false)
				{
					await MELSALIN.Model.WalkThroug.walkThrougFinTaskCmplSrc.Task;
					return;
				}
			}
			else
			{
				if (MELSALIN.Model.Environment._forceLogin)
				{
					var frcLMgr = new ForceLoginMgr(
							user => Device.BeginInvokeOnMainThread(
								() =>
								{
									if (Device.OS == TargetPlatform.Android &&
									  param.AndroidSndSplashViewF != null)
									{
										if (user.IsAccUser)
											vMgr.CloseTopMostPopupDirect(param.IsSndSplashViewF);
									}
									else if (Device.OS == TargetPlatform.iOS)
									{
										HideSplash();
									}
								}));

					MELSALIN.Services.regist<ForceLoginMgr>(frcLMgr);
				}
				else
				{
					if (Device.OS == TargetPlatform.Android &&
						param.AndroidSndSplashViewF != null)
					{
						vMgr.CloseTopMostPopupDirect(param.IsSndSplashViewF);
					}
					else if (Device.OS == TargetPlatform.iOS)
					{
						HideSplash();
					}
				}
			}
		}

		protected override void OnStart()
		{
			LogMgr.LogS("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\nOnStart");
			// Handle when your app starts
		}

		protected override void OnSleep()
		{
			LogMgr.LogS("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\nOnSleep");
			// Handle when your app sleeps
		}

		protected override void OnResume()
		{
			LogMgr.LogS("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\nOnResume");
			// Handle when your app resumes
		}

		public static string ErrorReportFilePath()
		{
			return StorageUtil.WithApplicationDataPath("_lasterror.txt");
		}

		/// <summary>
		/// Deletes, then writes, so the file holds only the last error.
		/// </summary>
		public static void WriteError(string s)
		{
			var path = ErrorReportFilePath();
			if (StorageUtil.FileExists(path))
				StorageUtil.Delete(path);
			StorageUtil.WriteAllText(path, s);
		}

		/// <summary>
		/// Parses the saved file into key/value pairs and returns the first key whose value parses
		/// as true. For example, ("a","false"),("b","true") gives "b". First throws if no value is
		/// true.
		/// </summary>
		static string GetTargetUrl(string file)
		{
			var txt = StorageUtil.ReadAsString(file);
			var arr = MELSALIN.Model.Environment.convStoMap(txt);
			var url = arr.Where(x => { bool y; if (Boolean.TryParse(x.Item2, out y)) return y; else return false; }).First().Item1;
			return url;
		}

		/// <summary>
		/// On first run it copies the embedded resource (settingPath + fileName) to local storage
		/// and takes the entry marked true. On later runs it keeps the saved URL if the embedded
		/// list still has it, else the embedded default, and rewrites the local file. Any exception
		/// is logged and leaves baseUrl unchanged.
		/// </summary>
		protected static void ReadApiUrl(ref string baseUrl, string settingPath, Type app, string fileName)
		{
			try
			{
				var loaclFilePath = StorageUtil.ToFilePath(fileName);

				var assembly = IntrospectionExtensions.GetTypeInfo(app).Assembly;
				var strm = assembly.GetManifestResourceStream(settingPath + fileName);
				if (StorageUtil.FileExists(loaclFilePath))
				{
					string curUrl = GetTargetUrl(fileName);
					// ダウンロードしたssからリロード
					// urlを確認し、なければtrueのお気に入りを探す
					using (var sr = new System.IO.StreamReader(strm))
					{
						var txt = sr.ReadToEnd();
						var arr = MELSALIN.Model.Environment.convStoMap(txt);
						// Falls back when the saved URL was dropped from the bundled list.
						if (arr.Where(x => x.Item1 == curUrl).Count() == 0)
						{
							curUrl = arr.Where(x => { bool y; if (Boolean.TryParse(x.Item2, out y)) return y; else return false; }).First().Item1;
						}

						// Rebuilt from the bundled list, so exactly the chosen URL is true and the
						// local file follows the shipped entries.
						var arrer = arr.Select(x =>
						{
							bool y = x.Item1 == curUrl;
							return Tuple.Create(x.Item1, JRVal.NewJRBool(y));
						});
						var jrv = JRVal.NewJRObj(arrer.ToFSharpList());
						var json = renderJson(jrv);
						StorageUtil.WriteAsString(fileName, json);
					}
					baseUrl = curUrl;
				}
				else
				{
					using (var sr = new System.IO.StreamReader(strm))
					{
						StorageUtil.WriteAsString(fileName, sr.ReadToEnd());
					}

					baseUrl = GetTargetUrl(fileName);
				}
			}
			catch (Exception ex)
			{
				MELSALIN.Common.Log.error("ReadApiUrl error. :" + ex.ToString());
			}
		}
	}
}
