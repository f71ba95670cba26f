/*
 * Supplies the F# function objects a dividend-receive-type settings view model
 * (DividedReceiveSettingVM) uses to read and save that setting over REST. A response is decoded by
 * a chain of JsonParser binds. The chain reads "Message", "DividendReceiveType" and
 * "BackOfficeDividendReceiveTypeText" in turn, carries the result code along, and ends in a
 * four-part tuple. ReceiveTypeResultHandler then either writes the text and matching enum into the
 * view model's reactive values or shows the message as an alert. Fetching goes through
 * RestUtil.reqOnceBase with the view model's divRecParser. Saving posts the rendered getBody()
 * JSON through a resolved IRestRequester and routes the outcome to setF or to an alert.
 */
using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Collections;
using System.Globalization;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.JsonParseUtil;
using Microsoft.FSharp.Control;
using static MELSALIN.Model.Services;

namespace Trading.Orders {
    /// <summary>
    /// Holds only nested function classes and no static state, so each instance carries what it
    /// needs, usually the view model, in its own public fields.
    /// </summary>
    static class DividedReceiveClosures {
        /// <summary>
        /// Adapts GlobalDef.postVMsg to an FSharpFunc so view messages are posted with the stored
        /// view model as their sender; Invoke returns null, which is how F# represents unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ViewMessagePoster : FSharpFunc<MELSALIN.Model.ViewMessage, Unit> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.DividedReceiveSettingVM sender;
    
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ViewMessagePoster(MELSALIN.Model.DividedReceiveSettingVM sender) {
                this.sender = sender;
            }
            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.DividedReceiveSettingVM, MELSALIN.Model.ViewMessage>(this.sender, vMsg);
                return null;
            }
        }
        /// <summary>
        /// Turns a JSON token into text. A null token yields the empty string. An IFormattable
        /// token (Json.NET's JValue) is formatted with the invariant culture, so numbers and dates
        /// ignore the user's locale. Any other token falls back to ToString, which for objects and
        /// arrays gives their JSON text.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InvariantStringConverter : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal InvariantStringConverter() {
            }
            public override string Invoke(JToken value) {
                if (value != null) {
                    object value3 = value;
                    System.IFormattable formattable = value3 as System.IFormattable;
                    if (formattable != null) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    } else {
                        return value3.ToString();
                    }
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// Same conversion as InvariantStringConverter, applied to the "Message" field read by
        /// ErrorMessageParser; the three string converters are separate copies, so a change to one
        /// does not reach the others.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MessageStringConverter : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MessageStringConverter() {
            }
            public override string Invoke(JToken value) {
                if (value != null) {
                    object value3 = value;
                    System.IFormattable formattable = value3 as System.IFormattable;
                    if (formattable != null) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    } else {
                        return value3.ToString();
                    }
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// Used for "DividendReceiveType"; Json.NET's explicit int conversion throws for a null
        /// token or one it cannot turn into a number, instead of returning a default.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenIntConverter : FSharpFunc<JToken, int> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JTokenIntConverter() {
            }
            public override int Invoke(JToken value) {
                return (int)value;
            }
        }
        /// <summary>
        /// Same invariant-culture conversion again, applied to "BackOfficeDividendReceiveTypeText".
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReceiveTypeTextConverter : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReceiveTypeTextConverter() {
            }
            public override string Invoke(JToken value) {
                if (value != null) {
                    object value3 = value;
                    System.IFormattable formattable = value3 as System.IFormattable;
                    if (formattable != null) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    } else {
                        return value3.ToString();
                    }
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// Last link of the parse chain: the three values captured from earlier binds and the text
        /// just parsed are packed as (resultCode, message, receiveType, text) and lifted with
        /// jparser.Return, so this step reads no further field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReceiveTypeTupleBuilder : FSharpFunc<string, JsonParser<Tuple<string, string, int, string>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string resultCode;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string message;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int receiveType;
    
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReceiveTypeTupleBuilder(string resultCode, string message, int receiveType) {
                this.resultCode = resultCode;
                this.message = message;
                this.receiveType = receiveType;
            }
            public override JsonParser<Tuple<string, string, int, string>> Invoke(string receiveTypeText) {
                return MELSALIN.Model.JsonParseUtil.jparser.Return<Tuple<string, string, int, string>>(new Tuple<string, string, int, string>(this.resultCode, this.message, this.receiveType, receiveTypeText));
            }
        }
        /// <summary>
        /// Third link: holding the result code and message, it receives the parsed receive type,
        /// reads "BackOfficeDividendReceiveTypeText" with "" as the `&lt;|&gt;` alternative, and
        /// hands the text to ReceiveTypeTupleBuilder.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReceiveTypeTupleParser : FSharpFunc<int, JsonParser<Tuple<string, string, int, string>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string resultCode;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string message;
    
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReceiveTypeTupleParser(string resultCode, string message) {
                this.resultCode = resultCode;
                this.message = message;
            }
            public override JsonParser<Tuple<string, string, int, string>> Invoke(int receiveType) {
                // InvokeFast applies the curried `<|>` operator to both arguments in one call,
                // i.e. (atAs key converter) <|> "", and the parser it yields is bound to the next
                // link together with every value gathered so far.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<string, string, int, string>>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), MELSALIN.Model.JsonParseUtil.atAs<string>("BackOfficeDividendReceiveTypeText", new DividedReceiveClosures.ReceiveTypeTextConverter()), ""), new DividedReceiveClosures.ReceiveTypeTupleBuilder(this.resultCode, this.message, receiveType));
            }
        }
        /// <summary>
        /// Second link: captures resultCode, receives the message, then reads "DividendReceiveType"
        /// as an int with 0 as the `&lt;|&gt;` alternative and passes it on.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReceiveTypeCodeParser : FSharpFunc<string, JsonParser<Tuple<string, string, int, string>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string resultCode;
    
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReceiveTypeCodeParser(string resultCode) {
                this.resultCode = resultCode;
            }
            public override JsonParser<Tuple<string, string, int, string>> Invoke(string message) {
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<int, Tuple<string, string, int, string>>(FSharpFunc<JsonParser<int>, int>.InvokeFast<JsonParser<int>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<int>(), MELSALIN.Model.JsonParseUtil.atAs<int>("DividendReceiveType", new DividedReceiveClosures.JTokenIntConverter()), 0), new DividedReceiveClosures.ReceiveTypeTupleParser(this.resultCode, message));
            }
        }
        /// <summary>
        /// First link, entered with a result code: it reads "Message" with "" as the alternative
        /// and starts the chain. Each step builds the next one with the values parsed so far, so
        /// later steps see earlier fields. Example: code "0", Message "ok", DividendReceiveType 2
        /// and text "T" end as ("0", "ok", 2, "T").
        /// </summary>
        [global::System.Serializable]
        internal sealed class ErrorMessageParser : FSharpFunc<string, JsonParser<Tuple<string, string, int, string>>> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ErrorMessageParser() {
            }
            public override JsonParser<Tuple<string, string, int, string>> Invoke(string resultCode) {
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<string, string, int, string>>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), MELSALIN.Model.JsonParseUtil.atAs<string>("Message", new DividedReceiveClosures.MessageStringConverter()), ""), new DividedReceiveClosures.ReceiveTypeCodeParser(resultCode));
            }
        }
        /// <summary>
        /// Ignores its object argument and calls setReq on the captured view model, so it fits
        /// where a handler taking a sender is expected; returns unit as null.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetReqInvoker : FSharpFunc<object, Unit> {
            internal SetReqInvoker(MELSALIN.Model.DividedReceiveSettingVM @this)
            {
                this.@this = @this;
            }
            public MELSALIN.Model.DividedReceiveSettingVM @this;
            public override Unit Invoke(object sender) {
                this.@this.setReq();
                return null;
            }
        }
        /// <summary>
        /// Matches a (label, DividedReceiveType) entry whose enum value, compared as an int, equals
        /// the code from the response; for example, code 2 matches the entry whose enum has
        /// underlying value 2.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReceiveTypeMatchPredicate : FSharpFunc<Tuple<string, MELSALIN.Model.DividedReceiveType>, bool> {
            public int divRecType;
    
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ReceiveTypeMatchPredicate(int divRecType) {
                this.divRecType = divRecType;
            }
            public override bool Invoke(Tuple<string, MELSALIN.Model.DividedReceiveType> t) {
                return (int)t.Item2 == this.divRecType;
            }
        }
        /// <summary>
        /// Applies one parsed response tuple to the view model's reactive values, or reports the
        /// server message when the result code is not success.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReceiveTypeResultHandler : FSharpFunc<Tuple<string, string, int, string>, Unit> {
            internal ReceiveTypeResultHandler(MELSALIN.Model.DividedReceiveSettingVM @this)
            {
                this.@this = @this;
            }
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.DividedReceiveSettingVM @this;
            public override Unit Invoke(Tuple<string, string, int, string> tupledArg) {
                string item1 = tupledArg.Item1;
                string item2 = tupledArg.Item2;
                int item3 = tupledArg.Item3;
                string item4 = tupledArg.Item4;
                // Only an exact ordinal "0" result code counts as success; any other code,
                // including null, goes to the alert branch with the server's message.
                if (string.Equals(item1, "0")) {
                    // The display text is stored before the enum lookup, so it is updated even
                    // when the code matches no known type.
                    this.@this._curValStrSub.Value = item4;
                    FSharpOption<Tuple<string, MELSALIN.Model.DividedReceiveType>> found;
                    FSharpList<Tuple<string, MELSALIN.Model.DividedReceiveType>> types = this.@this.types;
                    // TryFind walks the view model's types list in order and stops at the first
                    // match, so with duplicate enum values the earliest entry wins; F# represents
                    // None as null, which the following check relies on.
                    found = SeqModule.TryFind<Tuple<string, MELSALIN.Model.DividedReceiveType>>(new DividedReceiveClosures.ReceiveTypeMatchPredicate(item3), types);
                    if (found != null) {
                        Tuple<string, MELSALIN.Model.DividedReceiveType> value = found.Value;
                        this.@this._curValSub.Value = value.Item2;
                        return null;
                    } else {
                        // A code absent from the list, e.g. 9 when no entry has that value, resets
                        // the selection to None instead of keeping the previous one.
                        this.@this._curValSub.Value = MELSALIN.Model.DividedReceiveType.None;
                        return null;
                    }
                } else {
                    // Passes the message and "OK" to the alert and leaves both reactive values
                    // unchanged.
                    MELSALIN.Model.ViewInteraction.showAlertImmediate(item2, "OK");
                    return null;
                }
            }
        }
        /// <summary>
        /// A unit function that does nothing, passed to reqOnceBase as its fifth argument.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UnitIdentityFunc : FSharpFunc<Unit, Unit> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UnitIdentityFunc() {
            }
            public override Unit Invoke(Unit unitVar) {
                return null;
            }
        }
        /// <summary>
        /// Completes the async activation at once by calling its success continuation with unit,
        /// without doing any work.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AsyncSuccessContinuation : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AsyncSuccessContinuation() {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
        }
        /// <summary>
        /// Yields an async that finishes immediately with unit; it serves as the binder after the
        /// GET request, like `return ()` at the end of an async block.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AsyncUnitFactory : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AsyncUnitFactory() {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new DividedReceiveClosures.AsyncSuccessContinuation());
            }
        }
        /// <summary>
        /// Runs computation and, once it succeeds, feeds its unit result to binder and continues
        /// with the async that binder returns.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AsyncBindStep : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> binder;
    
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AsyncBindStep(Microsoft.FSharp.Control.FSharpAsync<Unit> computation, FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Builds the fetch of the current setting: a one-shot GetDividendReceiveType request
        /// parsed by the view model's divRecParser, followed by an immediate unit return.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetReceiveTypeAsync : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> {
            internal GetReceiveTypeAsync(MELSALIN.Model.DividedReceiveSettingVM @this, FSharpFunc<Tuple<string, string, int, string>, Unit> OnFailure)
            {
                this.@this = @this;
                this.OnFailure = OnFailure;
            }
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.DividedReceiveSettingVM @this;
            public FSharpFunc<Tuple<string, string, int, string>, Unit> OnFailure;
            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) {
                // divRecParser is read from the view model when Invoke runs, not when this object
                // is created; the stored OnFailure function, the no-op unit function and false
                // fill reqOnceBase's remaining arguments.
                Microsoft.FSharp.Control.FSharpAsync<Unit> request = MELSALIN.Model.RestUtil.reqOnceBase<Tuple<string, string, int, string>>("GetDividendReceiveType", "", this.@this.divRecParser, this.OnFailure, new DividedReceiveClosures.UnitIdentityFunc(), false);
                FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> continuation = new DividedReceiveClosures.AsyncUnitFactory();
                // MakeAsync over AsyncBindStep amounts to async { do! request; return () }, so the
                // caller gets a unit async whatever the request yields.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new DividedReceiveClosures.AsyncBindStep(request, continuation));
            }
        }
        /// <summary>
        /// Handles the outcome of the save POST: either an alert built from the request error or a
        /// hand-off of the response token to the view model.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReceiveTypeResponseHandler : FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, Microsoft.FSharp.Control.FSharpAsync<Unit>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.DividedReceiveSettingVM @this;

            internal ReceiveTypeResponseHandler(MELSALIN.Model.DividedReceiveSettingVM @this)
            {
                this.@this = @this;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(ResultCommon<JToken, Tuple<ReqErrType, string>> result) {
                // On a failed request, the error type and text are wrapped as an RPRHttpErr so
                // rprErrToS can render them as alert text; nothing on the view model changes in
                // this branch.
                if (result is ResultCommon<JToken, Tuple<ReqErrType, string>>.Error) {
                    ResultCommon<JToken, Tuple<ReqErrType, string>>.Error error = (ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)result;
                    string item = error.item.Item2;
                    ReqErrType item2 = error.item.Item1;
                    ReqParseRes<Tuple<string, string>> rPRHttpErr = MELSALIN.Model.Services.ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(item2, item));
                    MELSALIN.Model.ViewInteraction.showAlertImmediate(MELSALIN.Model.Services.rprErrToS<Tuple<string, string>>(rPRHttpErr), "OK");
                    // Both branches return the default builder's Zero, an async that completes
                    // with unit, so the outer bind finishes right after the alert or after setF.
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                } else {
                    ResultCommon<JToken, Tuple<ReqErrType, string>>.Success success = (ResultCommon<JToken, Tuple<ReqErrType, string>>.Success)result;
                    JToken item3 = success.item;
                    // The success token is passed to setF as it arrived; no parsing happens here.
                    this.@this.setF(item3);
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }
        /// <summary>
        /// Binds the POST request to ReceiveTypeResponseHandler, so the handler runs with the
        /// request's result and its returned async continues the chain.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetReceiveTypeAsyncBind : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, Microsoft.FSharp.Control.FSharpAsync<Unit>> binder;
    
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetReceiveTypeAsyncBind(Microsoft.FSharp.Control.FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, Microsoft.FSharp.Control.FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, ResultCommon<JToken, Tuple<ReqErrType, string>>>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Builds the save of the chosen setting as a POST whose result is handled by
        /// ReceiveTypeResponseHandler.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetReceiveTypeAsync : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> {
            internal SetReceiveTypeAsync(MELSALIN.Model.DividedReceiveSettingVM @this)
            {
                this.@this = @this;
            }
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.DividedReceiveSettingVM @this;
            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar) {
                // getBody is called and rendered to JSON during Invoke, so the body reflects the
                // view model's state at that moment, not when the returned async is started.
                string body = MELSALIN.Model.JsonRenderUtil.renderJson(this.@this.getBody());
                // The requester is looked up by type from the service locator on each Invoke
                // instead of being stored on this object.
                MELSALIN.Model.Services.IRestRequester requester = (MELSALIN.Model.Services.IRestRequester)MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.Services.IRestRequester));
                Microsoft.FSharp.Control.FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> request = requester.Request(System.Net.Http.HttpMethod.Post, "SetDividendReceiveType", "", body, false, null);
                FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, Microsoft.FSharp.Control.FSharpAsync<Unit>> handler = new DividedReceiveClosures.ReceiveTypeResponseHandler(this.@this);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new DividedReceiveClosures.SetReceiveTypeAsyncBind(request, handler));
            }
        }
    }
}
