/*
 * Wraps calls made for the account asset summary view model as F# function objects, so that F#
 * code can store and invoke them as ordinary function values. Most handlers keep their target view
 * model in a field, and the main-thread handler keeps no state. View messages go to
 * GlobalDef.postVMsg. The two web view handlers build a message from a fixed CommonUtil.CapaMoveTo
 * value and send it through the view model's own postVMsg function. The other handlers pass a user
 * or a JSON token on to methods of the view model, and four of them return null, which is how F#
 * represents unit.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using MELSALIN.Common;
using MELSALIN.Model;

namespace Trading.Orders
{
  internal static class AccountSummaryHandlers
  {
    [Serializable]
    internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public AccountAssetSummaryVM sender;

      [DebuggerNonUserCode]
      internal PostViewMessageHandler(AccountAssetSummaryVM sender)
      {
        this.sender = sender;
      }

      public override Unit Invoke(ViewMessage vMsg)
      {
        GlobalDef.postVMsg<AccountAssetSummaryVM, ViewMessage>(this.sender, vMsg);
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class ClearUnlessAccountHandler : FSharpFunc<User, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public AccountAssetSummaryVM @this;

      public override Unit Invoke(User user)
      {
        // Any user case other than User.AccUser clears the summary, while an AccUser leaves the
        // current data in place.
        if (!(user is User.AccUser))
          this.@this.clear();
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class InvokeOnMainThreadHandler : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
      [DebuggerNonUserCode]
      internal InvokeOnMainThreadHandler()
      {
      }

      public override Unit Invoke(FSharpFunc<Unit, Unit> f)
      {
        GlobalDef.beginInvokeOnMainThread(f);
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class ShowNyukinWebViewHandler : FSharpFunc<object, Unit>
    {
      public AccountAssetSummaryVM @this;

      internal ShowNyukinWebViewHandler(AccountAssetSummaryVM @this)
      {
          this.@this = @this;
      }

      public override Unit Invoke(object _arg1)
      {
        // The argument is ignored, and only this fixed Nyukin target decides which web view
        // message is posted.
        CommonUtil.CapaMoveTo a = CommonUtil.CapaMoveTo.Nyukin;
        return this.@this.postVMsg.Invoke(WebViewMgr.toShowWebViewMsg(a));
      }
    }

    [Serializable]
    internal sealed class ShowSyukkinWebViewHandler : FSharpFunc<object, Unit>
    {
      public AccountAssetSummaryVM @this;

      internal ShowSyukkinWebViewHandler(AccountAssetSummaryVM @this)
      {
          this.@this = @this;
      }

      public override Unit Invoke(object _arg2)
      {
        // As with the Nyukin handler, the argument is ignored and only the fixed Syukkin target
        // shapes the message.
        CommonUtil.CapaMoveTo a = CommonUtil.CapaMoveTo.Syukkin;
        return this.@this.postVMsg.Invoke(WebViewMgr.toShowWebViewMsg(a));
      }
    }

    [Serializable]
    internal sealed class JTokenConvertHandler : FSharpFunc<JToken, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public AccountAssetSummaryVM @this;

      internal JTokenConvertHandler(AccountAssetSummaryVM @this)
      {
        this.@this = @this;
      }

      public override Unit Invoke(JToken jt)
      {
        this.@this.convF(jt);
        return (Unit) null;
      }
    }
  }
}
