/*
 * Runs app startup. DoStartup sets chart environment values and calls RegistAndBeginStartup, which
 * registers the model managers in the Services container. It then starts view-model registration
 * on a background task, installs the UI context, colour pattern and log function, and completes
 * the caller's TaskCompletionSource. Several managers are registered as Tasks that are built on
 * the thread pool, so anything that resolves them has to await the Task. The session only starts
 * its requests after Model.Startup.modelSUpTaskCmplSrc completes.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;

using MELSALIN;
using MELSALIN.Model;
using static MELSALIN.Model.SymbolList;
using static MELSALIN.Model.Suggest;
using AppCommon.Util;

using Model = MELSALIN.Model;
using Core = MELSALIN.Model.Core;
using OnceExecHistory = MELSALIN.Model.OnceExecHistory;
using CoachMark = MELSALIN.Model.CoachMark;
using ForeignSetting = MELSALIN.Model.ForeignSetting;
using Services = MELSALIN.Services;

namespace AppCommon
{
    public static class Startup
    {
        /// <summary>
        /// Although declared async void, this method contains no await, so it runs to completion
        /// before returning and the BeginSub scope around the call times the whole registration.
        /// </summary>
        static async void RegistAndBeginStartup()
        {
            var pfA = PerfDef.PerfAnalyzer.SubPerf("DoStartup");

            pfA.Log("1");

            pfA.Log("2");

            #region ISessionMgrFSharp
            pfA.Log("7");
            #endregion

            #region SessionMgr
            Services.regist<ISessionMgr>(Services.iocConstruct<SessionMgr>());
            pfA.Log("9");
            #endregion

            #region SymbolList
            // The registered value is the Task itself, so SymbolListMgr construction does not
            // block startup and consumers await the Task to get the manager.
            Services.regist<Task<ISymbolListMgr>>(Task.Run(new Func<ISymbolListMgr>(() => new SymbolListMgr())));
            pfA.Log("10");
            #endregion

            #region Suggest
            Services.regist<ISuggestMgr>(new SuggestMgr());
            pfA.Log("11");
            #endregion

            #region UnSentOrderStore
            pfA.Log("12");
            #endregion

            #region OnceExecHistory
            Services.regist<Task<OnceExecHistory.IOnceExecHistoryMgr>>(Task.Run(new Func<OnceExecHistory.IOnceExecHistoryMgr>(() => new OnceExecHistory.OnceExecHistoryMgr())));
            pfA.Log("13");
            #endregion

            #region CoachMark
            Services.regist<Task<CoachMark.ICoachMarkMgr>>(Task.Run(new Func<CoachMark.ICoachMarkMgr>(() => new CoachMark.CoachMarkMgr())));
            pfA.Log("14");
            #endregion

            #region RefineSaveMgr
            Services.regist<IRefineSaveMgr>(new RefineSaveMgr());
            #endregion

            #region foreignSettingMgr
            Services.regist<ForeignSetting.IForeignSettingMgr>(new ForeignSetting.ForeignSettingMgr());
            #endregion

            // This task is not awaited, so DoStartup carries on; StartReq is deferred until model
            // startup signals completion, which may be after src has already been completed.
            Task.Run(async () => 
            {
                await Model.Startup.modelSUpTaskCmplSrc.Task;
                Services.resolve<ISessionMgr>().StartReq();
            });
        }

        public static void DoStartup(TaskCompletionSource<int> src)
        {
            var pfA = PerfDef.PerfAnalyzer.NewPerfThread("DoStartup");

            using (pfA.BeginSub("DoStartup"))
            {
                pfA.Log("p1");

                Trading.Chart.Environment._vPortMarginMinimum.Value = 5.0;

                Trading.Chart.DrawingItemLib.margin = 20;
                pfA.Log("p2");
                pfA.Log("p3");
                pfA.Log("p6");


                using (pfA.BeginSub("RegAndBeginStartup"))
                {
                    RegistAndBeginStartup();
                }

                // registVM is started but not awaited, so the log line that follows records only
                // that it was launched, not that it finished.
                var _0 = Task.Run(() => Core.RegistVM.registVM());
                {
                    pfA.Log("App.did registVM");
                }


                MisaNo.UI.IUIContext gCtx = new Views.XFUIContext();
                // for thread local data
                Trading.Chart.Environment._uiContext.Value = gCtx;

                Trading.Chart.Environment.dumpControllerEvt = false;
                Trading.Chart.Environment.dumpViewCoreRenderer = false;

                Trading.Chart.Proto.Util.setColorPattern(MELSALIN.Model.ChartColorDef.pattern);


                MisaNo.Log.setLogF(MELSALIN.Common.Log.info);
                pfA.Log("App.did chart init");

                // This signals the caller once registration and chart setup are done, even though
                // registVM and the Task-registered managers may still be running; SetResult throws
                // if the same source has already been completed.
                src.SetResult(0);
            }
        }
    }
}
