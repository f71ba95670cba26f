/*
 * Hand-written F# closure classes that let VipVM track whether the current user has VIP status.
 * RequestAccountInfo builds an async that asks the IRestRequester, resolved from the service
 * locator, for a GET of GetAccountInfo. BindAsyncComputation then hands that result to
 * ApplyVipResult, which parses it with the view model's isVipUserParser. On success it writes the
 * flag into _isVipSub, and on failure it shows an alert. ClearVipIfNotAccount resets the flag for
 * users without an account, and the other closures post view messages, convert JSON tokens to bool
 * and schedule work on the main thread.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using static MELSALIN.Model.Services;
using static MELSALIN.Common.CommonUtil;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Trading.Orders
{
    /// <summary>
    /// Process-wide static state shared by every caller; it starts with no pending completion
    /// source and a sequence of zero.
    /// </summary>
    internal static class CompletionState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static TaskCompletionSource<int> PendingCompletion = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Sequence = 0;
    }

    internal static class VipContinuations
    {
        /// <summary>
        /// Forwards any view message to GlobalDef.postVMsg with the captured VipVM as sender;
        /// returning null yields the F# unit value.
        /// </summary>
        [Serializable]
        internal sealed class PostVMessage : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public VipVM sender;

            [DebuggerNonUserCode]
            internal PostVMessage(VipVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(object vMsg)
            {
                GlobalDef.postVMsg<VipVM, object>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Converts a token with Newtonsoft's explicit bool conversion, so a token holding true
        /// yields true.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToBool : FSharpFunc<JToken, bool>
        {
            [DebuggerNonUserCode]
            internal JTokenToBool()
            {
            }

            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class ClearVipIfNotAccount : FSharpFunc<User, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public VipVM @this;

            public override Unit Invoke(User user)
            {
                if (!(user is User.AccUser))
                {
                    @this._isVipSub.Value = false;
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Passes the function to GlobalDef.beginInvokeOnMainThread and returns without waiting for
        /// it to run.
        /// </summary>
        [Serializable]
        internal sealed class InvokeOnMainThread : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal InvokeOnMainThread()
            {
            }

            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ApplyVipResult : FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public VipVM @this;

            internal ApplyVipResult(VipVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Runs once the account-info request has produced a result. The flag or alert is
            /// handled here, before the returned async exists. That async is the builder's Zero,
            /// which completes at once with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(ResultCommon<JToken, Tuple<ReqErrType, string>> reqResult)
            {
                ReqParseRes<bool> rpr = Services.parseReqRes(@this.isVipUserParser, reqResult);
                if (rpr.IsRPRSuccess)
                {
                    bool isVip = ((ReqParseRes<bool>.RPRSuccess)rpr).item;
                    @this._isVipSub.Value = isVip;
                }
                else
                {
                    // The alert text comes from rprErrToS applied to the failed parse result, with
                    // a single OK button.
                    ViewInteraction.showAlertImmediate(Services.rprErrToS(rpr), "OK");
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed class BindAsyncComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindAsyncComputation(FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// When the async starts, AsyncPrimitives.Bind runs computation in ctxt and passes its
            /// result to binder, so the request always finishes before ApplyVipResult sees it.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, ResultCommon<JToken, Tuple<ReqErrType, string>>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class RequestAccountInfo : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public VipVM @this;

            internal RequestAccountInfo(VipVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Request gets GET, the GetAccountInfo endpoint, an empty string, false and null;
                // the result's error side pairs a ReqErrType with a message.
                FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> pr = ((IRestRequester)MELSALIN.Services.resolveByType(typeof(IRestRequester))).Request(HttpMethod.Get, "GetAccountInfo", "", false, null);
                FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> bindResFun = new ApplyVipResult(@this);
                // MakeAsync wraps the binding so that the request and ApplyVipResult run in
                // sequence only when the returned async is started.
                return AsyncPrimitives.MakeAsync(new BindAsyncComputation(pr, bindResFun));
            }
        }
    }
}
