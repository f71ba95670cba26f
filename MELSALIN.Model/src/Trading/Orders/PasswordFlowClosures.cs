/*
 * Function objects behind the password-saving, password-change and trade-password setup view
 * models. Most of them hold a view model, a subject or another function in fields and forward one
 * call to it. Flag setters and Changed subscribe/unsubscribe objects let bool subjects be toggled
 * and observed, and HandlerFactory turns a curried callback into an FSharpHandler<bool>.
 * SavePasswordAction checks the password and the two save flags, then either shows an alert or
 * writes the chosen mode and closes the view. The request objects resolve an IRestRequester, post
 * to a named endpoint and bind the result to a handler that shows an alert on error;
 * SetPasswordResultHandler also closes the popup and completes tSrc on success.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using ReqErrType = MELSALIN.Model.Services.ReqErrType;
using RequestResult = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

namespace Trading.Orders {
    internal static partial class PasswordFlowClosures {
        [Serializable]
        internal sealed class SetOtherFlag : FSharpFunc<bool, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PassSaveVM @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> otherSub;
            public override Unit Invoke(bool b) {
                this.@this.setOther(this.otherSub, b);
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to eventTarget.Changed. The target subject is fixed at
        /// construction, so one instance always subscribes to the same subject.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeChanged : FSharpFunc<FSharpHandler<bool>, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal SubscribeChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<bool> eventDelegate) {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes the handler from eventTarget.Changed. Callers must pass the very FSharpHandler
        /// they subscribed, not a fresh one from HandlerFactory, because delegates built around two
        /// different CallbackHandler objects do not compare equal and the removal would not match.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeChanged : FSharpFunc<FSharpHandler<bool>, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal UnsubscribeChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<bool> eventDelegate) {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried callback of type object -&gt; bool -&gt; unit to the two-argument
        /// delegate shape that FSharpHandler&lt;bool&gt; needs; this object becomes the delegate's
        /// target.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.Closure), StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        internal sealed class CallbackHandler {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;
            public CallbackHandler(FSharpFunc<object, FSharpFunc<bool, Unit>> callback) {
                this.callback = callback;
            }
            /// <summary>
            /// InvokeFast applies sender and value in one step, which avoids building the
            /// intermediate bool -&gt; unit function when the callback supports two-argument calls;
            /// the unit result is discarded.
            /// </summary>
            internal void Invoke(object delegateArg0, bool delegateArg1) {
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Each call builds a new CallbackHandler and a new delegate around it, so two calls with
        /// the same callback yield handlers that do not compare equal when unsubscribing.
        /// </summary>
        [Serializable]
        internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>> {
            [DebuggerNonUserCode]
            internal HandlerFactory() {
            }
            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback) {
                return new FSharpHandler<bool>(new PasswordFlowClosures.CallbackHandler(callback).Invoke);
            }
        }

        /// <summary>
        /// Same behaviour as SetOtherFlag: forwards the bool and the captured subject to setOther,
        /// with both fields assigned by the creator.
        /// </summary>
        [Serializable]
        internal sealed class SetOtherFlagCopy : FSharpFunc<bool, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PassSaveVM @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> otherSub;
            public override Unit Invoke(bool b) {
                this.@this.setOther(this.otherSub, b);
                return null;
            }
        }

        /// <summary>
        /// Same behaviour as SubscribeChanged, attaching the handler to the subject given at
        /// construction.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeChangedCopy : FSharpFunc<FSharpHandler<bool>, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal SubscribeChangedCopy(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<bool> eventDelegate) {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same behaviour as UnsubscribeChanged; only the delegate instance that was added can be
        /// removed.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeChangedCopy : FSharpFunc<FSharpHandler<bool>, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal UnsubscribeChangedCopy(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<bool> eventDelegate) {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same adapter as CallbackHandler, turning the curried callback into a two-argument
        /// delegate target.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.Closure), StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        internal sealed class CallbackHandlerCopy {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;
            public CallbackHandlerCopy(FSharpFunc<object, FSharpFunc<bool, Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, bool delegateArg1) {
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Same as HandlerFactory: every call wraps the callback in a new CallbackHandlerCopy, so
        /// results of separate calls are distinct delegates.
        /// </summary>
        [Serializable]
        internal sealed class HandlerFactoryCopy : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>> {
            [DebuggerNonUserCode]
            internal HandlerFactoryCopy() {
            }
            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback) {
                return new FSharpHandler<bool>(new PasswordFlowClosures.CallbackHandlerCopy(callback).Invoke);
            }
        }

        /// <summary>
        /// Ignores the sender and closes the captured PassSaveVM, so it fits wherever an object
        /// -&gt; unit handler is expected.
        /// </summary>
        [Serializable]
        internal sealed class CloseWindow : FSharpFunc<object, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PassSaveVM @this;
            public override Unit Invoke(object sender) {
                this.@this.close();
                return null;
            }
        }

        /// <summary>
        /// Last link of the partial-application chain: forwards the final bool to the wrapped
        /// function and returns its string unchanged.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrapper : FSharpFunc<bool, string> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, string> Inner;
            [DebuggerNonUserCode]
            internal StringFuncWrapper(FSharpFunc<bool, string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(bool value) {
                return this.Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Applies the first bool to Inner and wraps the remaining bool -&gt; string function, so
        /// each step returns another wrapper rather than the raw result.
        /// </summary>
        [Serializable]
        internal sealed class PartialStringApplier : FSharpFunc<bool, FSharpFunc<bool, string>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, FSharpFunc<bool, string>> Inner;
            [DebuggerNonUserCode]
            internal PartialStringApplier(FSharpFunc<bool, FSharpFunc<bool, string>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<bool, string> Invoke(bool value) {
                FSharpFunc<bool, string> rest = this.Inner.Invoke(value);
                return new PasswordFlowClosures.StringFuncWrapper(rest);
            }
        }

        /// <summary>
        /// Head of the chain. Invoke("x") applies the string, then Invoke(true) and Invoke(false)
        /// on the returned wrappers end in Inner("x")(true)(false), the same string a direct
        /// three-argument call would give.
        /// </summary>
        [Serializable]
        internal sealed class PartialApplier : FSharpFunc<string, FSharpFunc<bool, FSharpFunc<bool, string>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<bool, FSharpFunc<bool, string>>> Inner;
            [DebuggerNonUserCode]
            internal PartialApplier(FSharpFunc<string, FSharpFunc<bool, FSharpFunc<bool, string>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<bool, FSharpFunc<bool, string>> Invoke(string value) {
                FSharpFunc<bool, FSharpFunc<bool, string>> rest = this.Inner.Invoke(value);
                return new PasswordFlowClosures.PartialStringApplier(rest);
            }
        }

        /// <summary>
        /// Handles the save action: reads the password and both save flags from the view model,
        /// checks them in a fixed order, and either shows an alert or stores the password for the
        /// chosen mode and closes the view.
        /// </summary>
        [Serializable]
        internal sealed class SavePasswordAction : FSharpFunc<object, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PassSaveVM @this;
            /// <summary>
            /// Set to Some pass only in PSEver mode, and to None (null) in the until-app-close and
            /// off outcomes.
            /// </summary>
            public MELSALIN.Common.CommonUtil.Subject<FSharpOption<string>> tPassOptSub;
            /// <summary>
            /// Receives the resulting save mode; it is written only on paths that also close the
            /// view.
            /// </summary>
            public MELSALIN.Common.CommonUtil.Subject<PassSaveMode> psModeSub;
            public override Unit Invoke(object sender) {
                // The three values are read once up front, so every check below sees the same
                // snapshot.
                string pass = this.@this._passSub.Value;
                bool ever = this.@this._everSub.Value;
                bool untilAppC = this.@this._uAppCSub.Value;
                FSharpAsync<Unit> alert;
                // The empty-password checks come first: ever=true, untilAppC=true, pass="" shows
                // errInputPass here and never reaches the both-flags branch. StartImmediate starts
                // the alert on the current thread without waiting for it to finish.
                if (ever && string.IsNullOrEmpty(pass)) {
                    alert = ViewInteraction.showAlert(ErrorDef.errInputPass, "OK");
                    FSharpAsync.StartImmediate(alert, null);
                    return null;
                }
                if (untilAppC && string.IsNullOrEmpty(pass)) {
                    alert = ViewInteraction.showAlert(ErrorDef.errInputPass, "OK");
                    FSharpAsync.StartImmediate(alert, null);
                    return null;
                }
                // Both flags set with a non-empty password is treated as invalid: both values are
                // logged as an error and the user is asked to retry.
                if (ever && untilAppC) {
                    // Builds the log text by applying ever and untilAppC to a printf format;
                    // ever=true, untilAppC=true gives text ending "ever=true untilAppC=true".
                    string message = FSharpFunc<bool, bool>.InvokeFast<string>(
                        PrintfModule.PrintFormatToStringThen<FSharpFunc<bool, FSharpFunc<bool, string>>>(
                            new PrintfFormat<FSharpFunc<bool, FSharpFunc<bool, string>>, Unit, string, string, Tuple<bool, bool>>("PassSaveVM:unexpected values ever=%b untilAppC=%b")),
                        ever, untilAppC);
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, message);
                    alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
                    FSharpAsync.StartImmediate(alert, null);
                    return null;
                }
                // Permanent save. savePwValidateF returns (ok, message). On ok the session copy in
                // Environment.tradePassOpt is cleared and the password goes to tPassOptSub
                // instead, so only one of the two holds it.
                if (ever) {
                    Tuple<bool, string> validation = MELSALIN.Model.Environment.savePwValidateF.Invoke(pass);
                    if (validation.Item1) {
                        MELSALIN.Model.Environment.tradePassOpt = null;
                        this.tPassOptSub.Value = FSharpOption<string>.Some(pass);
                        this.psModeSub.Value = PassSaveMode.PSEver;
                        this.@this.close();
                        return null;
                    }
                    // A validation failure shows the validator's own message and leaves all state
                    // as it was, keeping the view open.
                    alert = ViewInteraction.showAlert(validation.Item2, "OK");
                    FSharpAsync.StartImmediate(alert, null);
                    return null;
                }
                // Save until the app closes: the mirror of the branch above, which keeps the
                // password only in Environment.tradePassOpt and clears tPassOptSub.
                if (untilAppC) {
                    Tuple<bool, string> validation = MELSALIN.Model.Environment.savePwValidateF.Invoke(pass);
                    if (validation.Item1) {
                        MELSALIN.Model.Environment.tradePassOpt = FSharpOption<string>.Some(pass);
                        this.tPassOptSub.Value = null;
                        this.psModeSub.Value = PassSaveMode.PSUntilAppClose;
                        this.@this.close();
                        return null;
                    }
                    alert = ViewInteraction.showAlert(validation.Item2, "OK");
                    FSharpAsync.StartImmediate(alert, null);
                    return null;
                }
                // Neither flag is set. An empty password turns saving off and clears both stores.
                // A null password does not equal "" and so falls through to the prompt below, as
                // does any non-empty password.
                if (string.Equals(pass, "")) {
                    MELSALIN.Model.Environment.tradePassOpt = null;
                    this.tPassOptSub.Value = null;
                    this.psModeSub.Value = PassSaveMode.PSOff;
                    this.@this.close();
                    return null;
                }
                // Reached when a password was typed but no save mode was chosen; shows a fixed
                // prompt and leaves the view open.
                alert = ViewInteraction.showAlert("保存設定を選択してください。", "OK");
                FSharpAsync.StartImmediate(alert, null);
                return null;
            }
        }

        [Serializable]
        internal sealed class CheckPassHandler : FSharpFunc<object, Unit> {
            public PassChangeVM @this;
            public override Unit Invoke(object sender) {
                this.@this.checkPass();
                return null;
            }
        }

        [Serializable]
        internal sealed class SendResetHandler : FSharpFunc<object, Unit> {
            public PassChangeVM @this;
            public override Unit Invoke(object sender) {
                this.@this.sendReset();
                return null;
            }
        }

        /// <summary>
        /// Continuation for the reset request; any result that is not Error counts as success.
        /// </summary>
        [Serializable]
        internal sealed class ResetPasswordResultHandler : FSharpFunc<RequestResult, FSharpAsync<Unit>> {
            [DebuggerNonUserCode]
            internal ResetPasswordResultHandler() {
            }
            /// <summary>
            /// An error's (type, message) pair is wrapped as an HTTP-error parse result so
            /// rprErrToS can render it. The alert is shown immediately, and Zero ends the async
            /// with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(RequestResult result) {
                if (result is RequestResult.Error) {
                    RequestResult.Error error = (RequestResult.Error)result;
                    string message = error.item.Item2;
                    ReqErrType errType = error.item.Item1;
                    MELSALIN.Model.Services.ReqParseRes<Tuple<string, string>> parsed = MELSALIN.Model.Services.ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(errType, message));
                    ViewInteraction.showAlertImmediate(MELSALIN.Model.Services.rprErrToS<Tuple<string, string>>(parsed), "OK");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // On success, shows a fixed multi-line completion notice; no view state is
                // changed.
                ViewInteraction.showAlertImmediate("取引暗証番号再設定 受付完了\r\n\r\n取引暗証番号再設定の受付が完了しました。\r\n登録メインメールアドレスに再設定URLを送信しました。", "OK");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Body of the async built by ResetPasswordRequest. Bind runs computation under the given
        /// activation context and passes its result to binder, whose async then continues the same
        /// chain.
        /// </summary>
        [Serializable]
        internal sealed class ResetPasswordAsyncBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<RequestResult> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<RequestResult, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal ResetPasswordAsyncBind(FSharpAsync<RequestResult> computation, FSharpFunc<RequestResult, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, RequestResult>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed class ResetPasswordRequest : FSharpFunc<Unit, FSharpAsync<Unit>> {
            [DebuggerNonUserCode]
            internal ResetPasswordRequest() {
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                // The request body is a JSON object with no members, produced by the same renderer
                // used for other request bodies.
                string body = MELSALIN.Model.JsonRenderUtil.renderJson(MELSALIN.Model.JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>.Empty));
                // IRestRequester is resolved by type from the service container on every Invoke
                // and then unboxed. The request posts to ResetPasswordTrade, and the remaining
                // arguments are fixed values.
                FSharpAsync<RequestResult> computation = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<MELSALIN.Model.Services.IRestRequester>(MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.Services.IRestRequester))).Request(HttpMethod.Post, "ResetPasswordTrade", "", body, false, null);
                FSharpFunc<RequestResult, FSharpAsync<Unit>> binder = new PasswordFlowClosures.ResetPasswordResultHandler();
                // The result handler runs only once the returned async is started and the
                // request's async has completed.
                return AsyncPrimitives.MakeAsync<Unit>(new PasswordFlowClosures.ResetPasswordAsyncBind(computation, binder));
            }
        }

        /// <summary>
        /// Like ResetPasswordResultHandler but silent on success: only an Error produces an alert,
        /// and both paths end with an empty async.
        /// </summary>
        [Serializable]
        internal sealed class SetPasswordErrorHandler : FSharpFunc<RequestResult, FSharpAsync<Unit>> {
            [DebuggerNonUserCode]
            internal SetPasswordErrorHandler() {
            }
            public override FSharpAsync<Unit> Invoke(RequestResult result) {
                if (result is RequestResult.Error) {
                    RequestResult.Error error = (RequestResult.Error)result;
                    string message = error.item.Item2;
                    ReqErrType errType = error.item.Item1;
                    MELSALIN.Model.Services.ReqParseRes<Tuple<string, string>> parsed = MELSALIN.Model.Services.ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(errType, message));
                    ViewInteraction.showAlertImmediate(MELSALIN.Model.Services.rprErrToS<Tuple<string, string>>(parsed), "OK");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Same bind step as ResetPasswordAsyncBind, pairing the set-password request with
        /// SetPasswordErrorHandler.
        /// </summary>
        [Serializable]
        internal sealed class SetPasswordAsyncBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<RequestResult> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<RequestResult, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal SetPasswordAsyncBind(FSharpAsync<RequestResult> computation, FSharpFunc<RequestResult, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, RequestResult>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed class SetPasswordRequest : FSharpFunc<Unit, FSharpAsync<Unit>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PassChangeVM @this;
            /// <summary>
            /// getBody() is called each time Invoke runs, so the posted body reflects the
            /// PassChangeVM state at that moment, not when this object was made.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                FSharpAsync<RequestResult> computation = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<MELSALIN.Model.Services.IRestRequester>(MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.Services.IRestRequester))).Request(HttpMethod.Post, "SetPasswordTrade", "", this.@this.getBody(), false, null);
                FSharpFunc<RequestResult, FSharpAsync<Unit>> binder = new PasswordFlowClosures.SetPasswordErrorHandler();
                return AsyncPrimitives.MakeAsync<Unit>(new PasswordFlowClosures.SetPasswordAsyncBind(computation, binder));
            }
        }

        /// <summary>
        /// Fixes the sender to the captured SetPasswordTradeVM, so callers supply only the message
        /// to post through GlobalDef.postVMsg.
        /// </summary>
        [Serializable]
        internal sealed class SetPasswordPostMessage : FSharpFunc<ViewMessage, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SetPasswordTradeVM sender;
            [DebuggerNonUserCode]
            internal SetPasswordPostMessage(SetPasswordTradeVM sender) {
                this.sender = sender;
            }
            public override Unit Invoke(ViewMessage vMsg) {
                MELSALIN.Model.GlobalDef.postVMsg<SetPasswordTradeVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        [Serializable]
        internal sealed class SetPasswordReqHandler : FSharpFunc<object, Unit> {
            public SetPasswordTradeVM @this;
            public override Unit Invoke(object sender) {
                this.@this.req();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class SetPasswordResultHandler : FSharpFunc<RequestResult, FSharpAsync<Unit>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SetPasswordTradeVM @this;

            internal SetPasswordResultHandler(SetPasswordTradeVM @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// On error the alert is shown and the method returns at once, so the popup stays open
            /// and tSrc is not completed.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(RequestResult result) {
                if (result is RequestResult.Error) {
                    RequestResult.Error error = (RequestResult.Error)result;
                    string message = error.item.Item2;
                    ReqErrType errType = error.item.Item1;
                    MELSALIN.Model.Services.ReqParseRes<Tuple<string, string>> parsed = MELSALIN.Model.Services.ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(errType, message));
                    ViewInteraction.showAlertImmediate(MELSALIN.Model.Services.rprErrToS<Tuple<string, string>>(parsed), "OK");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // The success message inserts _passName.Value into a fixed template through %s, so
                // the name read at this moment is what the alert shows.
                ViewInteraction.showAlertImmediate(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%sが設定されました")).Invoke(this.@this._passName.Value), "OK");
                // Order matters: first the alert is shown, then the topmost popup is asked to
                // close, and only after that does tSrc receive its result of 0.
                this.@this.postVMsg.Invoke(ViewMessage.VMCloseTopmostPopup);
                this.@this.tSrc.SetResult(0);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Bind step that pairs the set-password request with a SetPasswordResultHandler built
        /// around the captured view model.
        /// </summary>
        [Serializable]
        internal sealed class SetPasswordBinder : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<RequestResult> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<RequestResult, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal SetPasswordBinder(FSharpAsync<RequestResult> computation, FSharpFunc<RequestResult, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, RequestResult>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Posts a prepared body to SetPasswordTrade. Unlike SetPasswordRequest, the body is fixed
        /// when the creator assigns the field, and the result goes to a SetPasswordResultHandler
        /// for the same view model.
        /// </summary>
        [Serializable]
        internal sealed class SetPasswordRequestWithBody : FSharpFunc<Unit, FSharpAsync<Unit>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SetPasswordTradeVM @this;
            public string body;
            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                FSharpAsync<RequestResult> computation = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<MELSALIN.Model.Services.IRestRequester>(MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.Services.IRestRequester))).Request(HttpMethod.Post, "SetPasswordTrade", "", this.body, false, null);
                FSharpFunc<RequestResult, FSharpAsync<Unit>> binder = new PasswordFlowClosures.SetPasswordResultHandler(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(new PasswordFlowClosures.SetPasswordBinder(computation, binder));
            }
        }
    }
}
