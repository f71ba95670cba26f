/*
 * Forces a login prompt at startup when the current user is not an account user, and releases a
 * one-shot startup task once a user is settled or the login view closes. ForceLoginMgr subscribes
 * to the login manager's current-user stream, and each user is handed to the main thread. There,
 * an account user completes the task and is passed to the callback. Any other user opens a topmost
 * login popup, unless a login view is already shown or startup is ignored. Accepting the popup
 * passes that user to the callback, while closing it completes the task. The task source is
 * static, so it completes once per process.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Log = MELSALIN.Common.Log;

namespace MELSALIN.Model
{
    public static partial class LoginUtil
    {
        /// <summary>
        /// Builds a login view model from services resolved by type, passing asPopup through
        /// unchanged.
        /// </summary>
        internal static LoginVM toLoginVM(bool asPopup) =>
            new LoginVM(
                (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr))
                , (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr))
                , asPopup
            );
        /// <summary>
        /// Shared by every ForceLoginMgr instance; it is completed with 0 only through
        /// setTaskResultIfNeedBe.
        /// </summary>
        internal static TaskCompletionSource<int> initFrcLoginViewCloseTSrc { get; } = new TaskCompletionSource<int>();
        /// <summary>
        /// 최초 강제 로그인 윈도우의 로그인 user/not login 선택 thread block 용 task
        /// </summary>
        public static Task<int> initFrcLoginViewCloseTask => initFrcLoginViewCloseTSrc.Task;

        /// <summary>
        /// An object which controls first user login as a state machine.
        /// </summary>
        [Serializable]
        public class ForceLoginMgr
        {
            /// <summary>
            /// Becomes true once any user has been passed to onUserF, and feeds the fourth popup
            /// flag.
            /// </summary>
            internal bool _fstUserHandle = false;
            /// <summary>
            /// Holds the subscription returned by Subscribe on CurrentUserOb.
            /// </summary>
            internal IDisposable _userDisp;
            /// <summary>
            /// Listens to the login manager's users from now on (see forceLoginMgr); onUserF hears
            /// each user that is handled.
            /// </summary>
            public ForceLoginMgr(Action<User> onUserF)
            {
                FSharpFunc<User, Unit> onUsr = this.forceLoginMgr(onUserF);
                // Every user pushed by CurrentUserOb is routed through the handler built above.
                _userDisp = System.ObservableExtensions.Subscribe(((CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr))).CurrentUserOb, u => onUsr.Invoke(u));
            }
            internal void setTaskResultIfNeedBe()
            {
                // The IsCompleted check makes repeated calls harmless, because SetResult on an
                // already completed source throws.
                if (!initFrcLoginViewCloseTSrc.Task.IsCompleted)
                    initFrcLoginViewCloseTSrc.SetResult(0);
            }
            internal void onClose() => setTaskResultIfNeedBe();
        }
        /// <summary>
        /// 시작시 유저 계정 정보가 없을 때 강제로 프레젠테이션 오픈 처리
        /// </summary>
        public static FSharpFunc<User, Unit> forceLoginMgr(this ForceLoginMgr @this, Action<User> onUserF)
        {
            // Assigned as the view model's OnCloseF, so closing the popup releases the startup
            // task.
            FSharpFunc<Unit, Unit> onClose = FSharpFunc<Unit, Unit>.FromConverter(_ =>
            {
                @this.onClose();
                return null;
            });

            // The accept path marks a user as handled and forwards it, but does not complete the
            // task itself.
            Func<User, Unit> lambda1 =
                user =>
                {
                    @this._fstUserHandle = true;
                    onUserF(user);
                    return null;
                };
            Func<User, Unit> lambda2 =
                user =>
                {
                    String str = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<User, string>, Unit, String, String, User>("ForceLogMgr:user=%A")).Invoke(user);
                    Log.logF.Invoke(Log.LogType.LTDEBUG, str);

                    // An account user needs no login, so the waiting task is released before the
                    // callback runs.
                    if (user.IsAccUser)
                    {
                        @this.setTaskResultIfNeedBe();
                        @this._fstUserHandle = true;
                        onUserF(user);
                        return null;
                    }
                    else
                    {
                        // When a login view is already up or startup is ignored, the user is
                        // dropped with no callback.
                        if (!GlobalDef.isLoginViewShown() && !Startup.ignoreStartup)
                        {
                            Log.logF.Invoke(Log.LogType.LTDEBUG, "ForceLogMgr:opening login");
                            LoginVM loginVM = toLoginVM(false);
                            Log.logF.Invoke(Log.LogType.LTDEBUG, "ForceLogMgr:new LoginVM");
                            loginVM.OnCloseF = onClose;

                            FSharpFunc<Unit, Unit> onAccept = FSharpFunc<Unit, Unit>.FromConverter(_ =>
                            {
                                lambda1(user);
                                return null;
                            });
                            // The fourth flag is true only when startup has finished and a user
                            // was already handled, so it is false for the first prompt at launch.
                            GlobalDef.postVMsg<object, ViewMessage>(null
                                , ViewMessage.NewVMShowAsTopmostPopup(loginVM, false, true, Environment._startupFinished && @this._fstUserHandle, FSharpOption<FSharpFunc<Unit, Unit>>.Some(onAccept))
                            );
                            return null;
                        }
                        else
                            return null;
                    }
                };


            // The user is posted to the main thread asynchronously, so this handler returns before
            // lambda2 runs.
            FSharpFunc<User, Unit> onUsrAction = FSharpFunc<User, Unit>.FromConverter(user =>
            {
                // ForceLoginMgr listensor on UI thread
                GlobalDef.beginInvokeOnMainThread(FSharpFunc<Unit, Unit>.FromConverter(_ => lambda2(user)));
                return null;
            });
            return onUsrAction;
        }

    }
}
