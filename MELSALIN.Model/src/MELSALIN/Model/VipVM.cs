/*
 * Tracks whether the signed-in user is a VIP in one boolean subject. The constructor resolves the
 * login manager and keeps a subscription to its current-user stream, passing each user to the
 * clearing handler on the main thread; the subscription lasts until Dispose, and the status
 * request is made only for account users.
 */
using System;
using System.Threading;
using Microsoft.FSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.Core;
using static MELSALIN.Model.CommonServices;
using Newtonsoft.Json.Linq;
using static MELSALIN.Model.ModelCommonUtil;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.LoginUtil;
using Trading.Orders;

namespace MELSALIN.Model
{
  [Serializable]
  public class VipVM : ViewModelBase, IDisposable
  {
    internal JsonParseUtil.JsonParser<bool> isVipUserParser;
    internal Subject<bool> _isVipSub;
    internal ILoginMgr _loginMgr;
    internal IDisposable _subscription;

    /// <summary>
    /// VIP status of the signed-in user: off at first, asked of the account info on activation,
    /// and off again when the user is no longer an account user.
    /// </summary>
    public VipVM()
    {
      // Reads the IsVipUser property of a response and turns it into a bool.
      this.isVipUserParser = JsonParseUtil.atAs<bool>("IsVipUser", new VipContinuations.JTokenToBool());
      this._isVipSub = new Subject<bool>(false);
      this._loginMgr = (ILoginMgr)MELSALIN.Services.resolveByType(typeof(ILoginMgr));
      var clear = new VipContinuations.ClearVipIfNotAccount { @this = this };
      this._subscription = CommonExtensions.SubscribeToObservable<User>(this._loginMgr.CurrentUserOb,
        FuncConvert.FromAction<User>(u => new VipContinuations.InvokeOnMainThread().Invoke(FuncConvert.FromAction<Unit>(_ => clear.Invoke(u)))));
    }

    public override void OnActivate()
    {
      this.RequestVipStatus();
    }

    public Subject<bool> IsVipSub
    {
      get
      {
        return this._isVipSub;
      }
    }

    /// <summary>
    /// Returns the same subject as IsVipSub, so this binding follows the VIP flag.
    /// </summary>
    public Subject<bool> ShowAccountCommissionCmd
    {
      get
      {
        return this._isVipSub;
      }
    }

    void IDisposable.Dispose()
    {
      // Ends the current-user subscription so later sign-in changes no longer reach this instance.
      this._subscription.Dispose();
    }

    internal void avoidOptimizeF()
    {
      this._subscription.Dispose();
    }

    internal void RequestVipStatus()
    {
      // Any other kind of user sends no request, leaving the flag as it is; for an account user
      // the request starts at once on the calling thread.
      if (this._loginMgr.CurrentUser is User.AccUser)
      {
        FSharpAsync<Unit> reqCo = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new VipContinuations.RequestAccountInfo(this));
        FSharpAsync.StartImmediate(reqCo, (FSharpOption<CancellationToken>) null);
      }
    }
  }
}
