/*
 * Sends a POST request for a web view model and turns the response into either a confirm dialog or
 * a new page request, with failures logged and shown as alerts. DelayedRequestAsync builds the
 * outer step: it defers PostRequestAsync and wraps it in a try-with whose handler calls
 * LogAndAlertAsync. PostRequestAsync posts the view's body and passes the status and text to
 * ResponseHandler. ResponseHandler marks the view loaded, switches to the UI context and runs
 * RaiseRequestAsync, which either asks to open the URL in a browser or raises the view's request
 * event. The smaller function objects post view messages, add headers, hand work to the main
 * thread or hash a request parameter.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Trading.Orders
{
    internal static partial class WebViewHelpers
    {
        /// <summary>
        /// Pairs each capacity move target with its web view parameters; the field keeps the
        /// reference read from the environment when the class is initialized.
        /// </summary>
        internal static IEnumerable<Tuple<CapaMoveTo, IWebViewParam>> CapacityToWebViewMap = MELSALIN.Model.Environment.CapacityToWebViewDic;
        internal static int StaticCounter;

        #region commons
        /// <summary>
        /// Folds the request's fields into one int in a fixed order: cookie container, title
        /// subject, user agent, content, URL, redirect flag, authenticated flag. Each step adds the
        /// field's hash to (num &lt;&lt; 6) + (num &gt;&gt; 2) and a constant, so the same values
        /// in a different order hash differently. The first two fields use the supplied comparer;
        /// the strings use their own GetHashCode with null counted as 0, and the flags count as 1
        /// or 0.
        /// </summary>
        internal static int GetRequestHashCode(IEqualityComparer comp, WebReqParam _this, Unit unitVar)
        {
            var num = 0;
            // Worked step: if num were 4, the mix term is 256 + 1 = 257, which is added to the
            // field hash and the constant. Starting from 0, the first result is just the constant
            // plus the cookie container's hash. The sums can leave the int range, so this depends
            // on unchecked wrapping.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<CookieContainer>(comp, _this.cookieContainer) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Subject<string>>(comp, _this.titleSubject) + ((num << 6) + (num >> 2)));
            { var tmpVar = _this.userAgentValue; num = -1640531527 + ((tmpVar == null ? 0 : tmpVar.GetHashCode()) + ((num << 6) + (num >> 2))); }
            { var tmpVar = _this.contentValue; num = -1640531527 + ((tmpVar == null ? 0 : tmpVar.GetHashCode()) + ((num << 6) + (num >> 2))); }
            { var tmpVar = _this.urlValue; num = -1640531527 + ((tmpVar == null ? 0 : tmpVar.GetHashCode()) + ((num << 6) + (num >> 2))); }
            num = -1640531527 + ((_this.redirectFlag ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((_this.authentedFlag ? 1 : 0) + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>
        /// Logs the failure and returns an async that moves to the UI context and shows one of two
        /// alerts. A web exception found inside the error, with any status but Timeout, gets
        /// NoInternetAlert. A timeout, or an error with no web exception in it, falls through to
        /// RetryAlert.
        /// </summary>
        internal static FSharpAsync<Unit> LogAndAlertAsync(SynchronizationContext uiCtx, Exception _arg3)
        {
            // A null result means no WebException was found; otherwise Value holds it.
            var e = Services.FindWebException(_arg3);
            if (e != null)
            {
                var we = e.Value;
                if (we.Status != WebExceptionStatus.Timeout)
                {
                    // Only the inner web exception is logged on this path, not the outer exception
                    // that wraps it.
                    var errMsg = we.ToString();
                    Log.logF.Invoke(Log.LogType.LTERR, errMsg);
                    // The alert runs only after the switch to uiCtx, because
                    // ViewInteraction.showAlert is started from inside the bound step.
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindAlertStep(FSharpAsync.SwitchToContext(uiCtx), new NoInternetAlert()));
                }
            }
            // Timeouts reach here too, so they are logged with the whole outer exception and get
            // the retry message.
            var otherMsg = _arg3.ToString();
            Log.logF.Invoke(Log.LogType.LTERR, otherMsg);
            return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindFinal(FSharpAsync.SwitchToContext(uiCtx), new RetryAlert()));
        }
        #endregion

        #region CommonWebView

        /// <summary>
        /// Ignores its argument and does nothing; returning null is how F# represents the unit
        /// value.
        /// </summary>
        [Serializable]
        internal sealed class NoOpFunc : FSharpFunc<Unit, Unit>
        {
            internal NoOpFunc()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                return null;
            }
        }

        /// <summary>
        /// Forwards each view message to GlobalDef.postVMsg with the captured view model as sender.
        /// </summary>
        [Serializable]
        internal sealed class PostMessageHandler : FSharpFunc<ViewMessage, Unit>
        {
            public WebViewVM sender;

            internal PostMessageHandler(WebViewVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(sender, vMsg);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ResetLoadedHandler : FSharpFunc<User, Unit>
        {
            public WebViewVM @this;

            /// <summary>
            /// Clears the loaded flag that ResponseHandler sets, whatever user is passed in.
            /// </summary>
            public override Unit Invoke(User _arg1)
            {
                @this._isLoaded = false;
                return null;
            }
        }

        /// <summary>
        /// Hands the given function to GlobalDef.beginInvokeOnMainThread and returns unit.
        /// </summary>
        [Serializable]
        internal sealed class MainThreadInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            internal MainThreadInvoker()
            {
            }

            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        /// <summary>
        /// Adds a name/value pair to the client's default headers, so it goes out with every later
        /// request on that HttpClient. The bool result of TryAddWithoutValidation is ignored, so a
        /// pair it refuses is dropped without an error.
        /// </summary>
        [Serializable]
        internal sealed class HeaderAdder : FSharpFunc<Tuple<string, string>, Unit>
        {
            public HttpClient client;

            internal HeaderAdder(HttpClient client)
            {
                this.client = client;
            }

            public override Unit Invoke(Tuple<string, string> tupledArg)
            {
                var name = tupledArg.Item1;
                var value = tupledArg.Item2;
                client.DefaultRequestHeaders.TryAddWithoutValidation(name, value);
                return null;
            }
        }

        /// <summary>
        /// Fits the three-argument handler shape that httpInvoker takes, and hands the URI,
        /// response and status to Services.procRespAsStr to read the body as text.
        /// </summary>
        [Serializable]
        internal sealed class ResponseAsStringHandler : OptimizedClosures.FSharpFunc<Uri, HttpResponseMessage, HttpStatusCode, FSharpAsync<string>>
        {
            internal ResponseAsStringHandler()
            {
            }

            public override FSharpAsync<string> Invoke(Uri uri, HttpResponseMessage resp, HttpStatusCode hCode)
            {
                return Services.procRespAsStr(uri, resp, hCode);
            }
        }

        [Serializable]
        internal sealed partial class ClosePopupAction
        {
            public WebViewVM @this;

            internal ClosePopupAction(WebViewVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Posts VMClosePopup; OpenUrlConfirmHandler gives this as the callback of the option
            /// used when the URL is opened in a browser.
            /// </summary>
            internal void Invoke()
            {
                @this.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        [Serializable]
        internal sealed partial class OpenUrlConfirmHandler : FSharpFunc<bool, Unit>
        {
            public WebViewVM @this;
            public string url;
            public OpenUrlOption option;

            internal OpenUrlConfirmHandler(WebViewVM @this, string url, OpenUrlOption option)
            {
                this.@this = @this;
                this.url = url;
                this.option = option;
            }

            /// <summary>
            /// On confirm, opens the URL with a new option that closes the popup and keeps the
            /// caller's force-outer-browser flag. On decline, closes the popup at once.
            /// </summary>
            public override Unit Invoke(bool b)
            {
                if (b)
                {
                    var newOption = new OpenUrlOption(new Action(new ClosePopupAction(@this).Invoke), option.isForceOuterBrowser);
                    navUtil.openURLByBrowserWithOption.Invoke(url, newOption);
                    return null;
                }
                return @this.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        [Serializable]
        internal sealed partial class ClosePopupOnError : FSharpFunc<Exception, Unit>
        {
            public WebViewVM @this;

            internal ClosePopupOnError(WebViewVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// The exception from the confirm dialog is ignored, and the popup is closed just as on
            /// Cancel.
            /// </summary>
            public override Unit Invoke(Exception e)
            {
                return @this.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        [Serializable]
        internal sealed partial class RaiseRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WebViewVM @this;
            public WebReqParam param;
            public string content;
            public bool isRedirect;
            public string url;

            internal RaiseRequestAsync(WebViewVM @this, WebReqParam param, string content, bool isRedirect, string url)
            {
                this.@this = @this;
                this.param = param;
                this.content = content;
                this.isRedirect = isRedirect;
                this.url = url;
            }

            /// <summary>
            /// Runs on the UI context after a response. Item1 of OpenByBrowser picks the path: when
            /// true, a confirm dialog with Item2 as its text asks to open url with Item3 as option,
            /// and no request is raised. Otherwise the view's request event fires with the response
            /// text as content.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg2)
            {
                var tuple = @this.wvParam.OpenByBrowser;
                if (tuple.Item1)
                {
                    @this.postVMsg.Invoke(ViewMessage.NewVMConfirm(tuple.Item2, "OK", "Cancel", new OpenUrlConfirmHandler(@this, url, tuple.Item3), new ClosePopupOnError(@this)));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // The user agent and title subject carry over from the original request; url is
                // the redirect target or the base URL.
                @this._onRequest.Trigger(new WebReqParam(true, isRedirect, url, content, param.userAgentValue, param.titleSubject, null));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Runs computation, then binder with its unit result; ResponseHandler uses it to hop to
        /// the UI context before RaiseRequestAsync.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class ResponseHandler : FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, string>, FSharpAsync<Unit>>
        {
            public WebViewVM @this;
            public WebReqParam param;
            public string baseURL;
            public SynchronizationContext uiCtx;

            internal ResponseHandler(WebViewVM @this, WebReqParam param, string baseURL, SynchronizationContext uiCtx)
            {
                this.@this = @this;
                this.param = param;
                this.baseURL = baseURL;
                this.uiCtx = uiCtx;
            }

            public override FSharpAsync<Unit> Invoke(Tuple<HttpResponseMessage, HttpStatusCode, string> _arg1)
            {
                var resp = _arg1.Item1;
                var hCode = _arg1.Item2;
                var respStr = _arg1.Item3;
                // Only 302 (HttpStatusCode.Redirect) counts as a redirect; other status codes take
                // the base-URL path.
                var isRedirect = hCode == HttpStatusCode.Redirect;
                // Location values starting with "http" (https included) are used as they stand.
                // Others are appended to baseURL by plain concatenation, e.g. base "site" and
                // location "/next" give "site/next".
                var newURL = isRedirect
                                ? (string.Concat(resp.Headers.Location.OriginalString.StartsWith("http") ? "" : baseURL, resp.Headers.Location.OriginalString))
                                : baseURL;
                // Set before the context switch, so it is already true when RaiseRequestAsync runs
                // on the UI context.
                @this._isLoaded = true;
                var switchCtx = FSharpAsync.SwitchToContext(uiCtx);
                var next = new RaiseRequestAsync(@this, param, respStr, isRedirect, newURL);
                // Returns an async that switches to uiCtx and then runs RaiseRequestAsync with the
                // response text and the chosen URL.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindStep(switchCtx, next));
            }
        }

        /// <summary>
        /// Same bind as AsyncBindStep, but over the response tuple, which it feeds to
        /// ResponseHandler.
        /// </summary>
        [Serializable]
        internal sealed class AsyncResponseBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, string>> computation;
            public FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, string>, FSharpAsync<Unit>> binder;

            internal AsyncResponseBind(FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, string>> computation, FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, string>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Tuple<HttpResponseMessage, HttpStatusCode, string>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class PostRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WebViewVM @this;
            public WebReqParam param;
            public HttpClient client;
            public string resource;
            public string baseURL;
            public SynchronizationContext uiCtx;

            internal PostRequestAsync(WebViewVM @this, WebReqParam param, HttpClient client, string resource, string baseURL, SynchronizationContext uiCtx)
            {
                this.@this = @this;
                this.param = param;
                this.client = client;
                this.resource = resource;
                this.baseURL = baseURL;
                this.uiCtx = uiCtx;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Sets BaseAddress on each call, then posts the body from wvParam.GetBody to the
                // relative resource with no extra headers.
                client.BaseAddress = new Uri(baseURL);
                // resource must be a relative URI; an absolute string makes this constructor
                // throw, and the try-with built in DelayedRequestAsync turns that into an alert.
                var uri = new Uri(resource, UriKind.Relative);
                var computation = Services.httpInvoker<string>(
                    new ResponseAsStringHandler(),
                    client, SeqModule.Empty<Tuple<string, string>>(), HttpMethod.Post, uri, @this.wvParam.GetBody);
                var binder = new ResponseHandler(@this, param, baseURL, uiCtx);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncResponseBind(computation, binder));
            }
        }

        /// <summary>
        /// Always returns Some, so every exception from the request is handled with a log entry and
        /// an alert.
        /// </summary>
        [Serializable]
        internal sealed class ErrorToAlertHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public SynchronizationContext uiCtx;

            internal ErrorToAlertHandler(SynchronizationContext uiCtx)
            {
                this.uiCtx = uiCtx;
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<Unit>>.Some(LogAndAlertAsync(uiCtx, edi));
            }
        }

        /// <summary>
        /// Wraps the request computation so that any exception it raises goes to
        /// ErrorToAlertHandler.
        /// </summary>
        [Serializable]
        internal sealed class AsyncTryWithStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public SynchronizationContext uiCtx;
            public FSharpAsync<Unit> computation;

            internal AsyncTryWithStep(SynchronizationContext uiCtx, FSharpAsync<Unit> computation)
            {
                this.uiCtx = uiCtx;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ErrorToAlertHandler(uiCtx));
            }
        }

        [Serializable]
        internal sealed partial class DelayedRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WebViewVM @this;
            public WebReqParam param;
            public HttpClient client;
            public string resource;
            public string baseURL;
            public SynchronizationContext uiCtx;

            internal DelayedRequestAsync(WebViewVM @this, WebReqParam param, HttpClient client, string resource, string baseURL, SynchronizationContext uiCtx)
            {
                this.@this = @this;
                this.param = param;
                this.client = client;
                this.resource = resource;
                this.baseURL = baseURL;
                this.uiCtx = uiCtx;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay makes PostRequestAsync build its request only when the async starts, so
                // exceptions thrown while building it, such as a bad URI, land inside the
                // try-with.
                var delayed = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new PostRequestAsync(@this, param, client, resource, baseURL, uiCtx));
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncTryWithStep(uiCtx, delayed));
            }
        }

        /// <summary>
        /// Shows the alert used for web exceptions that are not timeouts.
        /// </summary>
        [Serializable]
        internal sealed class NoInternetAlert : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal NoInternetAlert()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg4)
            {
                // StartImmediate begins the alert on the current thread, which is already the UI
                // context because the preceding step switched to it.
                FSharpAsync.StartImmediate(ViewInteraction.showAlert("インターネットに接続できません。接続環境をご確認ください。", "OK"), null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Used on the web-exception path of LogAndAlertAsync: switch to the UI context, then
        /// NoInternetAlert.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindAlertStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindAlertStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Shows ErrorDef.errRetryOrOther with an OK button; used for timeouts and failures that
        /// carry no web exception.
        /// </summary>
        [Serializable]
        internal sealed class RetryAlert : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RetryAlert()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg5)
            {
                FSharpAsync.StartImmediate(ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK"), null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Used on the fallback path of LogAndAlertAsync: switch to the UI context, then
        /// RetryAlert.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindFinal : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindFinal(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }
        #endregion
    }
}
