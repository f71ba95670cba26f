/*
 * Implements, as F# closure objects, the logic for choosing how the order password is kept and for
 * sending a request whose reply is shown to the user. ApplySaveModeSettings reads three shared ref
 * cells (password, keep-in-memory flag, keep-in-settings flag) when it runs, sets
 * Environment.tradePassOpt and persists a rebuilt UserSetting through SaveUserSetting.
 * ResetSaveToMem and ResetSaveToSetting turn one flag off through its setter when they receive
 * true. SaveToMemInvoker calls whatever function is in a ref cell at call time, so the cell can be
 * filled after the invoker is built. PendingRequest posts a JSON body, and BindReqResponse hands
 * the reply to HandleReqResponse, which picks an alert and may close the popup; exceptions raised
 * while this chain runs go to LogExceptionAndAlert. The Bind*, AsyncUnit* and AsyncVoid* classes
 * are the async steps that chain these parts together.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Two-argument closure over a view model: given an initial bool and a change callback, it
        /// returns what ViewModelBase.ToPropF&lt;bool&gt; returns, a function from string to a ref
        /// cell plus a setter. Because it derives from the OptimizedClosures two-argument form,
        /// callers can pass both arguments in one Invoke instead of applying them one at a time.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ToPropFBinder : OptimizedClosures.FSharpFunc<bool, FSharpFunc<bool, Unit>, FSharpFunc<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>>>
        {
            /// <summary>
            /// View model whose ToPropF builds the property; every Invoke goes to this same
            /// instance.
            /// </summary>
            public MELSALIN.Model.Core.ViewModelBase @this;

            internal ToPropFBinder(Core.ViewModelBase @this)
            {
                this.@this = @this;
            }

            public override FSharpFunc<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>> Invoke(bool arg00, FSharpFunc<bool, Unit> arg10)
            {
                return this.@this.ToPropF<bool>(arg00, arg10);
            }
        }

        /// <summary>
        /// Reads the function stored in a ref cell at the moment of the call, not when the cell was
        /// captured, so a function put into the cell later is the one returned.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CellDereference : FSharpFunc<FSharpRef<FSharpFunc<bool, Unit>>, FSharpFunc<bool, Unit>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CellDereference()
            {
            }

            public override FSharpFunc<bool, Unit> Invoke(FSharpRef<FSharpFunc<bool, Unit>> cell)
            {
                return Operators.op_Dereference<FSharpFunc<bool, Unit>>(cell);
            }
        }

        /// <summary>
        /// Bool action that forwards to the function held in onSaveToMem when it is invoked, not
        /// when it is built, so the invoker can be handed out before the real handler is stored in
        /// the cell.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SaveToMemInvoker : FSharpFunc<bool, Unit>
        {
            public FSharpRef<FSharpFunc<bool, Unit>> onSaveToMem;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SaveToMemInvoker(FSharpRef<FSharpFunc<bool, Unit>> onSaveToMem)
            {
                this.onSaveToMem = onSaveToMem;
            }

            public override Unit Invoke(bool v)
            {
                // InvokeFast first applies CellDereference to the cell to get its current
                // function, then applies that function to v; replacing the cell contents changes
                // what every later call runs.
                return FSharpFunc<FSharpRef<FSharpFunc<bool, Unit>>, bool>.InvokeFast<Unit>(new CellDereference(), this.onSaveToMem, v);
            }
        }

        /// <summary>
        /// Same behaviour as ToPropFBinder: it forwards both arguments to ToPropF&lt;bool&gt; on
        /// the captured view model and returns the string-taking function that ToPropF produces.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ToPropFWrapper : OptimizedClosures.FSharpFunc<bool, FSharpFunc<bool, Unit>, FSharpFunc<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>>>
        {
            public MELSALIN.Model.Core.ViewModelBase @this;

            internal ToPropFWrapper(Core.ViewModelBase @this)
            {
                this.@this = @this;
            }

            public override FSharpFunc<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>> Invoke(bool arg00, FSharpFunc<bool, Unit> arg10)
            {
                return this.@this.ToPropF<bool>(arg00, arg10);
            }
        }

        /// <summary>
        /// Clears the keep-in-memory flag through its setter whenever it receives true. For
        /// example, Invoke(true) calls _setSaveToMem(false), while Invoke(false) leaves the flag
        /// unchanged.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ResetSaveToMem : FSharpFunc<bool, Unit>
        {
            public FSharpFunc<bool, Unit> _setSaveToMem;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ResetSaveToMem(FSharpFunc<bool, Unit> _setSaveToMem)
            {
                this._setSaveToMem = _setSaveToMem;
            }

            public override Unit Invoke(bool b)
            {
                if (b)
                {
                    return this._setSaveToMem.Invoke(false);
                }
                else
                {
                    // F# represents the unit value as null, so returning null here does nothing
                    // and returns unit.
                    return null;
                }
            }
        }

        /// <summary>
        /// Same rule as ResetSaveToMem, applied to the keep-in-settings flag: true leads to
        /// _setSaveToSetting(false), and false is ignored.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ResetSaveToSetting : FSharpFunc<bool, Unit>
        {
            public FSharpFunc<bool, Unit> _setSaveToSetting;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ResetSaveToSetting(FSharpFunc<bool, Unit> _setSaveToSetting)
            {
                this._setSaveToSetting = _setSaveToSetting;
            }

            public override Unit Invoke(bool b)
            {
                if (b)
                {
                    return this._setSaveToSetting.Invoke(false);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Wraps a bool-to-unit function and passes its argument straight through, so the partly
        /// applied result of ForwardBoolFactory is a separate FSharpFunc object.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ForwardBoolAction : FSharpFunc<bool, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, Unit> innerFunc;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ForwardBoolAction(FSharpFunc<bool, Unit> innerFunc)
            {
                this.innerFunc = innerFunc;
            }

            public override Unit Invoke(bool arg20)
            {
                return this.innerFunc.Invoke(arg20);
            }
        }

        /// <summary>
        /// Curried adapter: applying the first bool to outerFunc gives a function, which is wrapped
        /// in ForwardBoolAction to wait for the second bool. In ApplySaveModeSettings outerFunc is
        /// the format-then-fail function, so the exception is raised only after both bools have
        /// been supplied.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ForwardBoolFactory : FSharpFunc<bool, FSharpFunc<bool, Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, FSharpFunc<bool, Unit>> outerFunc;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ForwardBoolFactory(FSharpFunc<bool, FSharpFunc<bool, Unit>> outerFunc)
            {
                this.outerFunc = outerFunc;
            }

            public override FSharpFunc<bool, Unit> Invoke(bool arg10)
            {
                FSharpFunc<bool, Unit> innerFunc = this.outerFunc.Invoke(arg10);
                return new ForwardBoolAction(innerFunc);
            }
        }

        /// <summary>
        /// Applies the chosen password save mode when run. The three ref cells are read at Invoke
        /// time, not at construction, so the values saved are the ones present when the closure
        /// runs.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ApplySaveModeSettings : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Shared ref cells, held by reference, so changes made through them by other code are
            /// seen here.
            /// </summary>
            public FSharpRef<string> _pass;
            public FSharpRef<bool> _saveToMem;
            public FSharpRef<bool> _saveToSetting;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ApplySaveModeSettings(FSharpRef<string> _pass, FSharpRef<bool> _saveToMem, FSharpRef<bool> _saveToSetting)
            {
                this._pass = _pass;
                this._saveToMem = _saveToMem;
                this._saveToSetting = _saveToSetting;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // Looks up the setting manager from the service locator by type on every run; its
                // current UserSetting is the base record copied into the new one.
                Setting.ISettingMgr iSettingMgr = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Setting.ISettingMgr>(MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr)));
                Setting.UserSetting userSetting = iSettingMgr.UserSetting;
                bool _saveToMem = this._saveToMem.contents;
                bool _saveToSetting = this._saveToSetting.contents;
                // Choice of mode: mem=true with setting=false keeps the password only in
                // Environment.tradePassOpt, using PSUntilAppClose. mem=false with setting=true
                // clears the in-memory copy and stores the password in the user setting, using
                // PSEver. Both false clears both places and uses PSOff. Both true is rejected with
                // an exception.
                if (_saveToMem)
                {
                    if (_saveToSetting)
                    {
                        // failWith formats a message from the two flags and then throws. For
                        // saveToMem=true and saveToSetting=true the message ends in
                        // "saveToMem=true saveToSetting=true". No setting is written on this path.
                        var failWith = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<bool, FSharpFunc<bool, Unit>>, Unit>(new PrintfFormat<FSharpFunc<bool, FSharpFunc<bool, Unit>>, Unit, string, Unit, Tuple<bool, bool>>("invalid saveToMem and saveToSetting combination.saveToMem=%b saveToSetting=%b"));
                        // The two flags become the two format arguments; applying the second one
                        // raises the exception, so this return is never reached normally.
                        return FSharpFunc<bool, bool>.InvokeFast<Unit>(new ForwardBoolFactory(failWith), this._saveToMem.contents, this._saveToSetting.contents);
                    }
                    else
                    {
                        // Session-only mode: the password is kept in the process-wide
                        // Environment.tradePassOpt, and the stored setting gets null (F# None) as
                        // its password, so the password is not persisted.
                        Environment.tradePassOpt = FSharpOption<string>.Some(this._pass.contents);
                        // Every other UserSetting field is copied unchanged from the current
                        // setting. Only the third argument (the password option) and the fourth
                        // (the PassSaveMode) differ between the three branches.
                        OrderUtil.SaveUserSetting(iSettingMgr, new Setting.UserSetting(userSetting.pollingInterval, userSetting.quickMenu, null, PassSaveMode.PSUntilAppClose, userSetting.omitConfirm, userSetting.genAccT, userSetting.sinyouAccT, userSetting.seidoIppan, userSetting.delivTOpt, userSetting.closePosT, userSetting.symbolListSyncOpt, userSetting.closePosTFX, userSetting.closePosTCFD, userSetting.slippageFX, userSetting.slippageCFD, userSetting.defMarginTradeT, userSetting.fstTLoginAfterVSChange, userSetting.aFFirstSendNyukin, userSetting.aFFirstSendYakujo));
                        return null;
                    }
                }
                else
                {
                    if (_saveToSetting)
                    {
                        // Persistent mode: the in-memory copy is cleared (null is F# None) and the
                        // password is written into the user setting as Some.
                        Environment.tradePassOpt = null;
                        Setting.ISettingMgr iSettingMgr2 = iSettingMgr;
                        string _pass = this._pass.contents;
                        OrderUtil.SaveUserSetting(iSettingMgr2, new Setting.UserSetting(userSetting.pollingInterval, userSetting.quickMenu, FSharpOption<string>.Some(_pass), PassSaveMode.PSEver, userSetting.omitConfirm, userSetting.genAccT, userSetting.sinyouAccT, userSetting.seidoIppan, userSetting.delivTOpt, userSetting.closePosT, userSetting.symbolListSyncOpt, userSetting.closePosTFX, userSetting.closePosTCFD, userSetting.slippageFX, userSetting.slippageCFD, userSetting.defMarginTradeT, userSetting.fstTLoginAfterVSChange, userSetting.aFFirstSendNyukin, userSetting.aFFirstSendYakujo));
                        return null;
                    }
                    else
                    {
                        // Off mode: the password is removed both from memory and from the stored
                        // setting.
                        Environment.tradePassOpt = null;
                        OrderUtil.SaveUserSetting(iSettingMgr, new Setting.UserSetting(userSetting.pollingInterval, userSetting.quickMenu, null, PassSaveMode.PSOff, userSetting.omitConfirm, userSetting.genAccT, userSetting.sinyouAccT, userSetting.seidoIppan, userSetting.delivTOpt, userSetting.closePosT, userSetting.symbolListSyncOpt, userSetting.closePosTFX, userSetting.closePosTCFD, userSetting.slippageFX, userSetting.slippageCFD, userSetting.defMarginTradeT, userSetting.fstTLoginAfterVSChange, userSetting.aFFirstSendNyukin, userSetting.aFFirstSendYakujo));
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Success continuation: posts VMClosePopup to the view and returns an async that completes
        /// at once with unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClosePopupAction : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ClosePopupAction(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg2)
            {
                this.postVMsg.Invoke(ViewMessage.VMClosePopup);
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Async step that runs computation (the success alert) and then binder (ClosePopupAction),
        /// so the popup closes only after the alert's OK has completed.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindAsyncFirst : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindAsyncFirst(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Writes the user setting after a change of the saved order password.
        /// </summary>
        internal static void SaveUserSetting(Setting.ISettingMgr setMgr, Setting.UserSetting u)
        {
            // The two key names are passed together with the full record, and they match the two
            // fields that ApplySaveModeSettings changes: the password option and the PassSaveMode.
            setMgr.UpdUserSetting(ListModule.OfArray(new string[] { "TradePassOpt", "PassSaveMode" }), u);
        }

        /// <summary>
        /// Async body that completes at once by calling the success continuation with unit (null).
        /// </summary>
        [global::System.Serializable]
        internal sealed class AsyncUnitSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AsyncUnitSuccess()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Continuation that does nothing: it returns an async that finishes at once. It follows
        /// the alert for a reply whose code is not "0", so the popup is not closed.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AsyncUnitStart : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AsyncUnitStart()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg3)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new AsyncUnitSuccess());
            }
        }

        /// <summary>
        /// Runs the alert that shows the reply's own message, then the no-op AsyncUnitStart.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindAsyncSecond : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindAsyncSecond(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Completes at once with unit, in the same way as AsyncUnitSuccess; AsyncVoidStart builds
        /// its async from this class.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AsyncVoidSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AsyncVoidSuccess()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// No-op continuation after the generic error alert; like AsyncUnitStart, it leaves the
        /// popup open.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AsyncVoidStart : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AsyncVoidStart()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg4)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new AsyncVoidSuccess());
            }
        }

        /// <summary>
        /// Runs the generic retry alert, then AsyncVoidStart.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindAsyncThird : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindAsyncThird(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Turns the raw request result into feedback for the user. The result is either JSON or a
        /// (ReqErrType, message) pair. ModelCommonUtil.resultParser turns it into a pair of
        /// strings; a successful parse branches on the first string, and any other outcome is
        /// logged and reported with a generic alert.
        /// </summary>
        [global::System.Serializable]
        internal sealed class HandleReqResponse : FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// successS is the text shown for code "0", onSuccess runs for every reply that parses,
            /// and postVMsg sends messages such as VMClosePopup to the view.
            /// </summary>
            public string successS;
            public FSharpFunc<Unit, Unit> onSuccess;
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal HandleReqResponse(string successS, FSharpFunc<Unit, Unit> onSuccess, FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.successS = successS;
                this.onSuccess = onSuccess;
                this.postVMsg = postVMsg;
            }

            public override FSharpAsync<Unit> Invoke(MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>> _arg1)
            {
                Services.ReqParseRes<Tuple<string, string>> reqParseRes = Services.parseReqRes<Tuple<string, string>, Newtonsoft.Json.Linq.JToken>(ModelCommonUtil.resultParser, _arg1);
                Services.ReqParseRes<Tuple<string, string>>.RPRSuccess rPRSuccess;
                Tuple<string, string> tuple;
                FSharpAsync<Unit> computation;
                FSharpFunc<Unit, FSharpAsync<Unit>> binder;
                string s;
                if ((object)reqParseRes is Services.ReqParseRes<Tuple<string, string>>.RPRSuccess)
                {
                    // onSuccess runs as soon as the reply parses, before the code is checked, so
                    // it also runs when the first string is not "0".
                    rPRSuccess = (Services.ReqParseRes<Tuple<string, string>>.RPRSuccess)(object)reqParseRes; tuple = rPRSuccess.item; this.onSuccess.Invoke(null);
                    // Only the exact string "0" counts as success. For ("0", x), successS is shown
                    // and the popup closes after OK. For ("1", "msg"), the alert shows "msg" and
                    // the popup stays open.
                    if (string.Equals(tuple.Item1, "0"))
                    {
                        computation = ViewInteraction.showAlert(this.successS, "OK");
                        binder = new ClosePopupAction(this.postVMsg);
                        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new BindAsyncFirst(computation, binder));
                    }
                    else
                    {
                        s = tuple.Item2;
                        computation = ViewInteraction.showAlert(s, "OK");
                        binder = new AsyncUnitStart();
                        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new BindAsyncSecond(computation, binder));
                    }
                }
                else
                {
                    // rprErrToS turns any other parse outcome into text, which is logged at LTERR.
                    // The user sees only ErrorDef.errRetryOrOther, not the detailed text.
                    s = Services.rprErrToS<Tuple<string, string>>(reqParseRes);
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, s);
                    computation = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
                    binder = new AsyncVoidStart();
                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new BindAsyncThird(computation, binder));
                }
            }
        }

        /// <summary>
        /// Async step that runs the request computation and passes its ResultCommon to the
        /// HandleReqResponse binder.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindReqResponse : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>>> computation;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindReqResponse(FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>>> computation, FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>>>(ctxt, this.computation, this.binder);
            }
        }

        [global::System.Serializable]
        internal sealed partial class PendingRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Captured request inputs: modReqBySecT combines secT and req into the request target,
            /// bodyJ is the body, and the last three fields are passed on to HandleReqResponse.
            /// </summary>
            public BaseDef.SecT secT;
            public string req;
            public string bodyJ;
            public string successS;
            public FSharpFunc<Unit, Unit> onSuccess;
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PendingRequest(BaseDef.SecT secT, string req, string bodyJ, string successS, FSharpFunc<Unit, Unit> onSuccess, FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.secT = secT;
                this.req = req;
                this.bodyJ = bodyJ;
                this.successS = successS;
                this.onSuccess = onSuccess;
                this.postVMsg = postVMsg;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Resolves the REST requester by type on every run of the closure.
                Services.IRestRequester rReq = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Services.IRestRequester>(MELSALIN.Services.resolveByType(typeof(Services.IRestRequester)));
                // Sends a POST to the target that modReqBySecT(secT, req) produces; the empty
                // string, false and null are passed unchanged to IRestRequester.Request.
                FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<Services.ReqErrType, string>>> computation = rReq.Request(System.Net.Http.HttpMethod.Post, ModelCommonUtil.modReqBySecT.Invoke(this.secT, this.req), "", this.bodyJ, false, null);
                FSharpAsync<Unit> post = global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new BindReqResponse(computation, new HandleReqResponse(this.successS, this.onSuccess, this.postVMsg)));
                // TryWith catches exceptions raised while the composed async runs, including those
                // in HandleReqResponse and the alerts, and continues with the async from
                // LogExceptionAndAlert. Exceptions thrown earlier in this method, by the service
                // lookup or the Request call, happen before the wrapper exists and go to the
                // caller.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith<Unit>(post, FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter(LogExceptionAndAlert));
            }
        }
    }
}
