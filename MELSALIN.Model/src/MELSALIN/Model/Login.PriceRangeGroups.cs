/*
 * Loads the price-range (tick size) groups from the server and stores them in a shared map, using
 * F# closure classes that chain JSON parsers and async steps. A tick-size entry is parsed by
 * reading its "To" and "Tick" values into a TickSizeInfo, and a group pairs its code with the
 * array read from "PriceRangeGroupList". The request flow sends GET "GetPriceRangeGroup", parses
 * the reply into (code, tick sizes) pairs and writes GlobalStatus._grpToTSInfosMap on success.
 * Failures are logged and shown as an alert, and after the alert the flow starts again, while an
 * RETUnAuth reply ends with false. A parallel set of classes handles exceptions on the
 * version-check path in the same way.
 */
using System;
using System.Globalization;
using System.Net.Http;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using TickSizeInfo = MELSALIN.Model.CommonType.TickSizeInfo;
using PriceRangeGroup = System.Tuple<string, MELSALIN.Model.CommonType.TickSizeInfo[]>;
using RequestResult = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;
using PriceRangeGroupParseResult = MELSALIN.Model.Services.ReqParseRes<System.Tuple<string, MELSALIN.Model.CommonType.TickSizeInfo[]>[]>;

namespace MELSALIN.Model
{
    public static partial class Login
    {
        /// <summary>
        /// Last step of the tick-size parser chain. It holds the From and To values already parsed
        /// and, given the tick, returns a parser that succeeds at once with the finished
        /// TickSizeInfo without reading more JSON.
        /// </summary>
        [Serializable]
        internal sealed class TickSizeInfoBuilder : FSharpFunc<decimal, JsonParseUtil.JsonParser<TickSizeInfo>>
        {
            /// <summary>
            /// Lower bound of the price range, always wrapped as Some.
            /// </summary>
            public decimal from;
            /// <summary>
            /// Upper bound of the range, where zero means the range has no upper end.
            /// </summary>
            public decimal to;

            internal TickSizeInfoBuilder(decimal from, decimal to)
            {
                this.from = from;
                this.to = to;
            }

            public override JsonParseUtil.JsonParser<TickSizeInfo> Invoke(decimal tick)
            {
                FSharpOption<decimal> rangeFrom = FSharpOption<decimal>.Some(from);
                // A To of zero becomes None, so that range is open-ended. For example, From 3000,
                // To 0, Tick 5 gives (Some 3000, None, 5), while From 0, To 3000, Tick 1 gives
                // (Some 0, Some 3000, 1).
                FSharpOption<decimal> rangeTo = to == 0m ? FSharpOption<decimal>.None : FSharpOption<decimal>.Some(to);
                return JsonParseUtil.jparser.Return(new TickSizeInfo(rangeFrom, rangeTo, tick));
            }
        }

        /// <summary>
        /// Middle step of the chain. It holds From, takes the parsed To, reads the "Tick" field as
        /// a decimal through JsonNodeToDecimal and passes all three to TickSizeInfoBuilder.
        /// </summary>
        [Serializable]
        internal sealed class TickSizeFromTickParser : FSharpFunc<decimal, JsonParseUtil.JsonParser<TickSizeInfo>>
        {
            public decimal from;

            internal TickSizeFromTickParser(decimal from)
            {
                this.from = from;
            }

            public override JsonParseUtil.JsonParser<TickSizeInfo> Invoke(decimal to)
            {
                // Bind runs the "Tick" read first, and if that read fails the builder is never
                // called, so the whole entry fails.
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<decimal>("Tick", new JsonNodeToDecimal()), new TickSizeInfoBuilder(from, to));
            }
        }

        /// <summary>
        /// Takes the From value it is bound to, reads "To" through JsonValueToDecimal and hands
        /// both on to TickSizeFromTickParser.
        /// </summary>
        [Serializable]
        internal sealed class TickSizeFromToParser : FSharpFunc<decimal, JsonParseUtil.JsonParser<TickSizeInfo>>
        {
            internal TickSizeFromToParser()
            {
            }

            public override JsonParseUtil.JsonParser<TickSizeInfo> Invoke(decimal from)
            {
                // The reads run in the order To, then Tick, so a failure on To stops the entry
                // before Tick is looked at.
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<decimal>("To", new JsonValueToDecimal()), new TickSizeFromTickParser(from));
            }
        }

        /// <summary>
        /// Turns a JToken into text. Null gives the empty string, a formattable token is written
        /// with the invariant culture, and anything else falls back to ToString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToStringConverter : FSharpFunc<JToken, string>
        {
            internal JTokenToStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object token = value;
                if (token == null)
                {
                    return "";
                }
                // JValue implements IFormattable, so a plain value such as 1.5 comes out as "1.5"
                // even under a locale that uses a comma as the decimal mark.
                if (token is IFormattable formattable)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                // Tokens that are not IFormattable, such as objects and arrays, come out as their
                // JSON text.
                return token.ToString();
            }
        }

        /// <summary>
        /// Final step of a group parser. It wraps the group code and its parsed tick sizes into a
        /// (code, TickSizeInfo[]) tuple without reading any more JSON.
        /// </summary>
        [Serializable]
        internal sealed class PriceRangeGroupTupleBuilder : FSharpFunc<TickSizeInfo[], JsonParseUtil.JsonParser<PriceRangeGroup>>
        {
            public string code;

            internal PriceRangeGroupTupleBuilder(string code)
            {
                this.code = code;
            }

            public override JsonParseUtil.JsonParser<PriceRangeGroup> Invoke(TickSizeInfo[] tickSizes)
            {
                return JsonParseUtil.jparser.Return(new PriceRangeGroup(code, tickSizes));
            }
        }

        /// <summary>
        /// Given a group code that has already been parsed, reads the group's tick-size list and
        /// then builds the tuple through PriceRangeGroupTupleBuilder.
        /// </summary>
        [Serializable]
        internal sealed class PriceRangeGroupBinder : FSharpFunc<string, JsonParseUtil.JsonParser<PriceRangeGroup>>
        {
            internal PriceRangeGroupBinder()
            {
            }

            public override JsonParseUtil.JsonParser<PriceRangeGroup> Invoke(string code)
            {
                // Each element of the "PriceRangeGroupList" array goes through
                // Login.priceQValParser.
                var tickSizesParser = JsonParseUtil.parseAt<TickSizeInfo[]>("PriceRangeGroupList", JsonParseUtil.arrayAs<TickSizeInfo>(Login.priceQValParser));
                return JsonParseUtil.jparser.Bind(tickSizesParser, new PriceRangeGroupTupleBuilder(code));
            }
        }

        /// <summary>
        /// Identity function over an optional account type: it returns its argument unchanged, None
        /// included.
        /// </summary>
        [Serializable]
        internal sealed class AccAttrBuilder : FSharpFunc<FSharpOption<BaseDef.AccountType>, FSharpOption<BaseDef.AccountType>>
        {
            internal AccAttrBuilder()
            {
            }

            public override FSharpOption<BaseDef.AccountType> Invoke(FSharpOption<BaseDef.AccountType> x)
            {
                return x;
            }
        }

        /// <summary>
        /// Predicate that keeps AccPrdTypes entries whose Kind is 1. The two classes after it do
        /// the same for Kind 2 and Kind 3.
        /// </summary>
        [Serializable]
        internal sealed class AccPrdFilterFirst : FSharpFunc<Services.AccPrdTypes, bool>
        {
            internal AccPrdFilterFirst()
            {
            }

            public override bool Invoke(Services.AccPrdTypes apt)
            {
                return apt.Kind == 1;
            }
        }

        [Serializable]
        internal sealed class AccPrdFilterSecond : FSharpFunc<Services.AccPrdTypes, bool>
        {
            internal AccPrdFilterSecond()
            {
            }

            public override bool Invoke(Services.AccPrdTypes apt)
            {
                return apt.Kind == 2;
            }
        }

        [Serializable]
        internal sealed class AccPrdFilterThird : FSharpFunc<Services.AccPrdTypes, bool>
        {
            internal AccPrdFilterThird()
            {
            }

            public override bool Invoke(Services.AccPrdTypes apt)
            {
                return apt.Kind == 3;
            }
        }

        /// <summary>
        /// Async body that finishes at once with true through the success continuation.
        /// </summary>
        [Serializable]
        internal sealed class AsyncTrueContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            internal AsyncTrueContinuation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(true);
            }
        }

        /// <summary>
        /// Builds a new async from AsyncTrueContinuation each time it is invoked, for use with
        /// Delay.
        /// </summary>
        [Serializable]
        internal sealed class AsyncTrueFactory : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            internal AsyncTrueFactory()
            {
            }

            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync(new AsyncTrueContinuation());
            }
        }

        /// <summary>
        /// A failure of the version check is logged and shown, and the check then runs again.
        /// </summary>
        internal static FSharpAsync<bool> kwj<TInfo>(TInfo vInfo, Exception edi)
        {
            // exLogAlert runs first with the tag "chkVer". Only after it completes is
            // RetryAsyncState invoked, and that yields an async that returns true and sends any
            // exception back into this method.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(ViewInteraction.exLogAlert("chkVer", edi), new RetryAsyncState<TInfo>(vInfo));
        }

        /// <summary>
        /// A failure of the price-range request is logged and shown, and the request then runs
        /// again.
        /// </summary>
        internal static FSharpAsync<bool> kwk(Services.IRestRequester req, Exception edi)
        {
            // The "setPQInfo" tag marks the log entry. Once exLogAlert completes,
            // RequestPriceRangeGroupState starts the whole GetPriceRangeGroup flow again with the
            // same requester.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(ViewInteraction.exLogAlert("setPQInfo", edi), new RequestPriceRangeGroupState(req));
        }

        /// <summary>
        /// Exception handler for TryWith. It returns Some for every exception, so none are passed
        /// on, and each one leads to kwj and another alert.
        /// </summary>
        [Serializable]
        internal sealed class ExceptionRecoveryHandler<TInfo> : FSharpFunc<Exception, FSharpOption<FSharpAsync<bool>>>
        {
            public TInfo vInfo;

            internal ExceptionRecoveryHandler(TInfo vInfo)
            {
                this.vInfo = vInfo;
            }

            public override FSharpOption<FSharpAsync<bool>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<bool>>.Some(Login.kwj<TInfo>(vInfo, edi));
            }
        }

        /// <summary>
        /// Runs the computation under AsyncPrimitives.TryWith with ExceptionRecoveryHandler, so an
        /// exception thrown by the computation is logged, shown and answered by the same flow
        /// again.
        /// </summary>
        [Serializable]
        internal sealed class TryWithAsyncTrue<TInfo> : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public TInfo vInfo;
            public FSharpAsync<bool> computation;

            internal TryWithAsyncTrue(TInfo vInfo, FSharpAsync<bool> computation)
            {
                this.vInfo = vInfo;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncPrimitives.TryWith(ctxt, computation, new ExceptionRecoveryHandler<TInfo>(vInfo));
            }
        }

        /// <summary>
        /// Builds the retry async for the version-check path: a delayed computation that returns
        /// true, wrapped in TryWith whose handler is an ExceptionRecoveryHandler for the same
        /// vInfo.
        /// </summary>
        [Serializable]
        internal sealed class DelayedRetryAsync<TInfo> : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public TInfo vInfo;

            internal DelayedRetryAsync(TInfo vInfo)
            {
                this.vInfo = vInfo;
            }

            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                // Delay keeps the body from running until the async is started, which puts its
                // execution inside the TryWith.
                FSharpAsync<bool> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncTrueFactory());
                return AsyncPrimitives.MakeAsync(new TryWithAsyncTrue<TInfo>(vInfo, computation));
            }
        }

        [Serializable]
        internal sealed partial class RetryAsyncState<TInfo> : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            /// <summary>
            /// This value is only carried through to ExceptionRecoveryHandler and kwj and is never
            /// read here.
            /// </summary>
            public TInfo vInfo;

            internal RetryAsyncState(TInfo vInfo)
            {
                this.vInfo = vInfo;
            }

            // Same flow as DelayedRetryAsync.
            public override FSharpAsync<bool> Invoke(Unit unitVar) => new DelayedRetryAsync<TInfo>(this.vInfo).Invoke(unitVar);
        }

        [Serializable]
        internal sealed partial class BindAsyncUnitState : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            /// <summary>
            /// This computation is awaited first. The binder runs only after it completes, and the
            /// bool that the binder's async yields becomes the result.
            /// </summary>
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<bool>> binder;

            internal BindAsyncUnitState(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) => AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
        }

        /// <summary>
        /// Success continuation used once the group map has been stored; it ends the flow with
        /// true.
        /// </summary>
        [Serializable]
        internal sealed class GroupMapLoadedContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            internal GroupMapLoadedContinuation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(true);
            }
        }

        /// <summary>
        /// Ends the flow with false, which is used for an RETUnAuth reply.
        /// </summary>
        [Serializable]
        internal sealed class AsyncFalseContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            internal AsyncFalseContinuation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(false);
            }
        }

        /// <summary>
        /// Deferred call to Login.setPQInfo with the same requester. It is used after the retry
        /// alert, so each failed attempt starts a fresh full run.
        /// </summary>
        [Serializable]
        internal sealed class SetPQInfoDeferred : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public Services.IRestRequester req;

            internal SetPQInfoDeferred(Services.IRestRequester req)
            {
                this.req = req;
            }

            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                return Login.setPQInfo(req);
            }
        }

        /// <summary>
        /// Waits for the alert computation to complete and only then calls the binder, so setPQInfo
        /// is restarted after the alert and not alongside it.
        /// </summary>
        [Serializable]
        internal sealed class BindRetryAlert : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<bool>> binder;

            internal BindRetryAlert(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class PriceRangeGroupResultHandler : FSharpFunc<RequestResult, FSharpAsync<bool>>
        {
            public Services.IRestRequester req;

            internal PriceRangeGroupResultHandler(Services.IRestRequester req)
            {
                this.req = req;
            }

            /// <summary>
            /// Handles the GetPriceRangeGroup response. Success stores the group map and returns
            /// true. An RETUnAuth HTTP error returns false with no alert. Any other HTTP error or a
            /// parse error is logged, an alert is shown, and the whole setPQInfo runs again once
            /// the alert is closed.
            /// </summary>
            public override FSharpAsync<bool> Invoke(RequestResult result)
            {
                // Services.parseReqRes folds the HTTP result and the JSON parse into RPRHttpErr,
                // RPRParseErr or RPRSuccess. The final branch casts straight to RPRSuccess, so any
                // further case in that union would throw InvalidCastException there.
                PriceRangeGroupParseResult parsed = Services.parseReqRes<PriceRangeGroup[], JToken>(JsonParseUtil.arrayAs<PriceRangeGroup>(Login.pRangeGrpParser), result);
                string errorText;
                if (parsed is PriceRangeGroupParseResult.RPRHttpErr httpErr)
                {
                    // Only RETUnAuth is singled out. Every other ReqErrType continues to the
                    // log-and-retry path with the error's message text.
                    if (httpErr.Item.Item1.Tag == Services.ReqErrType.Tags.RETUnAuth)
                    {
                        return AsyncPrimitives.MakeAsync(new AsyncFalseContinuation());
                    }
                    errorText = httpErr.Item.Item2;
                }
                else if (parsed is PriceRangeGroupParseResult.RPRParseErr parseErr)
                {
                    errorText = parseErr.ErrorText;
                }
                else
                {
                    PriceRangeGroup[] groups = ((PriceRangeGroupParseResult.RPRSuccess)parsed).Item;
                    // MapModule.OfArray keys the map by group code, so with a duplicate code the
                    // later tuple replaces the earlier one, and an empty array gives an empty map.
                    // The shared map is replaced whole rather than merged.
                    GlobalStatus._grpToTSInfosMap = MapModule.OfArray(groups);
                    return AsyncPrimitives.MakeAsync(new GroupMapLoadedContinuation());
                }

                // For example, an errorText of "timeout" logs "setPQInfo:failed to get
                // PQ.err=timeout" at LTERR.
                string message = "setPQInfo:failed to get PQ.err=" + errorText;
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, message);
                FSharpAsync<Unit> alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "再試行");
                // No retry counter exists here. Each failure shows the alert and then calls
                // setPQInfo again, so the loop lasts until a success or an RETUnAuth reply.
                return AsyncPrimitives.MakeAsync(new BindRetryAlert(alert, new SetPQInfoDeferred(req)));
            }
        }

        /// <summary>
        /// Awaits the HTTP request's result and hands it to the binder, which in this flow is
        /// PriceRangeGroupResultHandler.
        /// </summary>
        [Serializable]
        internal sealed class BindPriceRangeGroupResult : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public FSharpAsync<RequestResult> computation;
            public FSharpFunc<RequestResult, FSharpAsync<bool>> binder;

            internal BindPriceRangeGroupResult(FSharpAsync<RequestResult> computation, FSharpFunc<RequestResult, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Issues the request only when invoked, so each retry sends a fresh GET.
        /// </summary>
        [Serializable]
        internal sealed class RequestPriceRangeGroupDeferred : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public Services.IRestRequester req;

            internal RequestPriceRangeGroupDeferred(Services.IRestRequester req)
            {
                this.req = req;
            }

            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                // GET to "GetPriceRangeGroup" with an empty string argument, and the remaining two
                // arguments passed as false and null.
                FSharpAsync<RequestResult> request = req.Request(HttpMethod.Get, "GetPriceRangeGroup", "", false, null);
                return AsyncPrimitives.MakeAsync(new BindPriceRangeGroupResult(request, new PriceRangeGroupResultHandler(req)));
            }
        }

        /// <summary>
        /// Turns every exception thrown by the request flow into a call to kwk, which logs it,
        /// shows an alert and restarts the flow.
        /// </summary>
        [Serializable]
        internal sealed class RequestRecoveryHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<bool>>>
        {
            public Services.IRestRequester req;

            internal RequestRecoveryHandler(Services.IRestRequester req)
            {
                this.req = req;
            }

            public override FSharpOption<FSharpAsync<bool>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<bool>>.Some(Login.kwk(req, edi));
            }
        }

        /// <summary>
        /// Wraps the delayed request in TryWith. Exceptions from req.Request, the parse or the map
        /// update reach RequestRecoveryHandler, while error results returned normally are handled
        /// by PriceRangeGroupResultHandler instead.
        /// </summary>
        [Serializable]
        internal sealed class TryWithRequestPriceRange : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public Services.IRestRequester req;
            public FSharpAsync<bool> computation;

            internal TryWithRequestPriceRange(Services.IRestRequester req, FSharpAsync<bool> computation)
            {
                this.req = req;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncPrimitives.TryWith(ctxt, computation, new RequestRecoveryHandler(req));
            }
        }

        /// <summary>
        /// Entry async of the price-range load. It delays RequestPriceRangeGroupDeferred and runs
        /// it under TryWithRequestPriceRange, and RequestPriceRangeGroupState builds the same thing
        /// again for each exception retry.
        /// </summary>
        [Serializable]
        internal sealed class PqInfoSetFlow : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public Services.IRestRequester req;

            internal PqInfoSetFlow(Services.IRestRequester req)
            {
                this.req = req;
            }

            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                // Without Delay, req.Request would be called while the async is being built, and a
                // synchronous throw there would escape the TryWith.
                FSharpAsync<bool> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RequestPriceRangeGroupDeferred(req));
                return AsyncPrimitives.MakeAsync(new TryWithRequestPriceRange(req, computation));
            }
        }

        [Serializable]
        internal sealed partial class RequestPriceRangeGroupState : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            /// <summary>
            /// The same requester is reused unchanged on every restart.
            /// </summary>
            public Services.IRestRequester req;

            internal RequestPriceRangeGroupState(Services.IRestRequester req)
            {
                this.req = req;
            }

            // Same flow as PqInfoSetFlow.
            public override FSharpAsync<bool> Invoke(Unit unitVar) => new PqInfoSetFlow(this.req).Invoke(unitVar);
        }
    }
}
