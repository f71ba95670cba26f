/*
 * Decides at startup whether to try an automatic login. Invoke reads the global setting through
 * the service resolver. Only when auto-login is on and both a stored account and password are
 * present does it send them as a login request. It then binds the asynchronous result to a handler
 * that also gets the credentials and the fallback computation. Otherwise it returns
 * asOpenOrNotLogin as it is, so the caller gets a startup result either way.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static partial class Login
    {
        internal sealed partial class StartupContext : FSharpFunc<Unit, FSharpAsync<CommonServices.StartupLoginResult>>
        {
            public override FSharpAsync<CommonServices.StartupLoginResult> Invoke(Unit unitVar)
            {
                Log.logF.Invoke(Log.LogType.LTINFO, "begin startupLogin");
                // 先取出 ＧlobaSeting
                Setting.GlobalSetting gSetting = ((Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr))).GlobalSetting;
                Log.logF.Invoke(Log.LogType.LTINFO, "sUp GSetting");
                bool autoLogin = gSetting.autoLogin;
                FSharpOption<string> accNoOpt = gSetting.accNoOpt;    // id
                FSharpOption<string> passOpt = gSetting.passOpt;      // pw
                // F# represents None as null, so these checks mean both options are Some; if
                // either is missing, control falls through to the non-auto path.
                if (autoLogin && accNoOpt != null && passOpt != null)
                {
                    // AutoLogin
                    string id = accNoOpt.Value;
                    string pw = passOpt.Value;
                    Log.logF.Invoke(Log.LogType.LTINFO, "req.SetToken ");
                    FSharpFunc<FSharpOption<Tuple<string, string>>, FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>>> setToken =
                        new LoginRequestFunc(this.@this.req);
                    FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> lilr =
                        setToken.Invoke(FSharpOption<Tuple<string, string>>.Some(Tuple.Create(id, pw)));
                    // try auto login
                    // if succ start app, else ShowLogin
                    FSharpFunc<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>, FSharpAsync<CommonServices.StartupLoginResult>> onResult =
                        new HandleAutoLoginResult(this.@this, asOpenOrNotLogin, id, pw);
                    // MakeAsync wraps the binding so that the login result, once available, is
                    // passed to onResult, which produces the final startup result.
                    return AsyncPrimitives.MakeAsync<CommonServices.StartupLoginResult>(new BindAutoLoginResult(lilr, onResult));
                }
                Log.logF.Invoke(Log.LogType.LTINFO, "No AutoLogin=========");
                return asOpenOrNotLogin;
            }
        }
    }
}
