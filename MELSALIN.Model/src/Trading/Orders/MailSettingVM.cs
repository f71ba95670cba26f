/*
 * Builds the asynchronous steps behind a mail-setting view model. These steps load mail settings
 * and login-notification settings from a REST service, parse them into (mail type, enabled) pairs,
 * apply those flags to the view model's item lists, and post edited settings back. Each class is a
 * small F# function object that captures the values it needs, and the async ones are chained with
 * AsyncPrimitives.Bind so that one request's result feeds the next handler. Loading runs
 * MailInfoLoader, which fetches "MailInfo" and then hands off to LoginInformLoader for
 * "GetLoginInformSetting". Saving runs SetMailInfoRequest, then SetLoginInformHandler, then
 * SendResultHandler. The view model's _loginInformFlag is the state they share: RestRequestStarter
 * sets it before its GET request, and SetLoginInformHandler reads it to decide whether the
 * login-notification settings are posted at all.
 */
using System;
using System.Net.Http;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.Services;
using static MELSALIN.Services;

namespace Trading.Orders
{
    static partial class MailSettingHelpers{
/// <summary>
/// Exception handler behind TryWithErrorHandler. It logs the full exception text at error level,
/// runs the caller's onErrF, then starts voidLoginInform with StartImmediate, which runs it on the
/// current thread up to its first asynchronous wait and does not wait for it to finish. Returning
/// an empty async makes the surrounding try-with complete normally, so the exception is consumed
/// here and never reaches whoever awaited the request.
/// </summary>
internal static FSharpAsync<Unit> HandleLoginInformError(MELSALIN.Model.MailSettingVM _this, FSharpFunc<Unit, Unit> onErrF, Exception ex){
            {
                var er = ex;
                FSharpFunc<Log.LogType, string>.InvokeFast(Log.logF, Log.LogType.LTERR, er.ToString());
                // onErrF runs before voidLoginInform is started, so its effect is already in place
                // when that computation begins.
                onErrF.Invoke(null);
                var async = _this.voidLoginInform();
                FSharpAsync.StartImmediate(async, null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            }
/// <summary>
/// Copies one enable flag from the parsed pairs onto an item. The first pair whose mail type equals
/// item.mtype wins, so later duplicates are ignored: with dist = [("SuccessInform", true);
/// ("SuccessInform", false)], a "SuccessInform" item ends up enabled. An item with no matching pair
/// keeps its current enable value.
/// </summary>
internal static void ApplyMailTypeEnable(FSharpList<Tuple<string, bool>> dist, MELSALIN.Model.MailSettingItem item){
            {
                var res = ListModule.TryFind(new MailTypeMatcher(item), dist);
                // An F# None option reaches C# as null, so a null result means no pair matched.
                if (res == null)
                    return;
                var found = res.Value;
                item.enable.Value = found.Item2;
            }
            }
/// <summary>
/// Adapter that lets F# code post a ViewMessage by calling a function; it forwards the message to
/// GlobalDef.postVMsg with the captured view model as the sender and returns unit.
/// </summary>
[Serializable]
internal sealed class PostViewMessageHandler:FSharpFunc<MELSALIN.Model.ViewMessage, Unit>{
public MELSALIN.Model.MailSettingVM sender;
internal PostViewMessageHandler(MELSALIN.Model.MailSettingVM sender){
this.sender = sender;}
public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg){ 
                    MELSALIN.Model.GlobalDef.postVMsg(sender, vMsg);
                    return null;}
                }
/// <summary>
/// Converts a JToken to display text. A null token gives an empty string, and a token implementing
/// IFormattable is formatted with the invariant culture, so the text does not change with the
/// device's locale. Any other token uses its ordinary ToString.
/// </summary>
[Serializable]
internal sealed class JTokenToText:FSharpFunc<JToken, string>{
internal JTokenToText(){
}
public override string Invoke(JToken value){ 
                    {
                        object obj;
                        if ((obj = value) != null)
                        {
                            IFormattable formattable;
                            if ((formattable = obj as IFormattable) != null)
                            {
                                return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            return obj.ToString();
                        }
                        return "";
                    }
                    }}
/// <summary>
/// Reads a token as a bool through Newtonsoft's explicit conversion operator; EnableFlagParser uses
/// it for the "Enable" field.
/// </summary>
[Serializable]
internal sealed class JTokenExplicitBool:FSharpFunc<JToken, bool>{
internal JTokenExplicitBool(){
}
public override bool Invoke(JToken jt){ 
                   return (bool)jt;}
                }
/// <summary>
/// Second half of EnableFlagParser: once the "Enable" value is read, it pairs it with the mail type
/// captured at construction, so "SuccessInform" and true give ("SuccessInform", true).
/// </summary>
[Serializable]
internal sealed class NamedFlagBuilder:FSharpFunc<bool, JsonParser<Tuple<string, bool>>>{
public string mailType;
internal NamedFlagBuilder(string mailType){
this.mailType = mailType;}
public override JsonParser<Tuple<string, bool>> Invoke(bool enable){ 
                    return jparser.Return(new Tuple<string, bool>(mailType, enable));}
                }
/// <summary>
/// Given a mail type, builds a parser that reads the current node's "Enable" field as a bool and
/// yields (mailType, enable). The mail type comes from the caller, not from the JSON, so it must
/// already match the node being parsed.
/// </summary>
[Serializable]
internal sealed class EnableFlagParser:FSharpFunc<string, JsonParser<Tuple<string, bool>>>{
internal EnableFlagParser(){
}
public override JsonParser<Tuple<string, bool>> Invoke(string mailType){ 
                    return jparser.Bind(atAs("Enable", new JTokenExplicitBool()), new NamedFlagBuilder(mailType));}
                }
/// <summary>
/// Final parser step that turns the parsed pairs from an array into an F# list, keeping their
/// order.
/// </summary>
[Serializable]
internal sealed class TupleArrayToListParser:FSharpFunc<Tuple<string, bool>[], JsonParser<FSharpList<Tuple<string, bool>>>>{
internal TupleArrayToListParser(){
}
public override JsonParser<FSharpList<Tuple<string, bool>>> Invoke(Tuple<string, bool>[] items){ 
                    return jparser.Return(ArrayModule.ToList(items));}
                }
/// <summary>
/// Keeps only the first of several parsed lists and drops the rest. lists[0] requires at least one
/// element; an empty array throws IndexOutOfRangeException while parsing.
/// </summary>
[Serializable]
internal sealed class FirstListSelector:FSharpFunc<FSharpList<Tuple<string, bool>>[], JsonParser<FSharpList<Tuple<string, bool>>>>{
internal FirstListSelector(){
}
public override JsonParser<FSharpList<Tuple<string, bool>>> Invoke(FSharpList<Tuple<string, bool>>[] lists){ 
                    return jparser.Return(lists[0]);}
                }
/// <summary>
/// Bool reader with the same behaviour as JTokenExplicitBool, kept as a separate function object.
/// </summary>
[Serializable]
internal sealed class JTokenBoolReader:FSharpFunc<JToken, bool>{
internal JTokenBoolReader(){
}
public override bool Invoke(JToken jt){ 
                   return (bool)jt;}
                }
/// <summary>
/// Labels a parsed bool with the fixed mail type "SuccessInform", so it later matches items whose
/// mtype is exactly that string.
/// </summary>
[Serializable]
internal sealed class SuccessInformBuilder:FSharpFunc<bool, JsonParser<Tuple<string, bool>>>{
internal SuccessInformBuilder(){
}
public override JsonParser<Tuple<string, bool>> Invoke(bool enable){ 
                    return jparser.Return(new Tuple<string, bool>("SuccessInform", enable));}
                }
/// <summary>
/// Another explicit-cast bool reader, with the same behaviour as JTokenBoolReader.
/// </summary>
[Serializable]
internal sealed class JTokenFlagReader:FSharpFunc<JToken, bool>{
internal JTokenFlagReader(){
}
public override bool Invoke(JToken jt){ 
                   return (bool)jt;}
                }
/// <summary>
/// Labels a parsed bool with the fixed mail type "FailureInform".
/// </summary>
[Serializable]
internal sealed class FailureInformBuilder:FSharpFunc<bool, JsonParser<Tuple<string, bool>>>{
internal FailureInformBuilder(){
}
public override JsonParser<Tuple<string, bool>> Invoke(bool enable){ 
                    return jparser.Return(new Tuple<string, bool>("FailureInform", enable));}
                }
/// <summary>
/// Last step of ResultListParser. It holds the success pair parsed earlier and, given the failure
/// pair, returns the two-element list [success; failure], for example [("SuccessInform", true);
/// ("FailureInform", false)].
/// </summary>
[Serializable]
internal sealed class ResultListBuilder:FSharpFunc<Tuple<string, bool>, JsonParser<FSharpList<Tuple<string, bool>>>>{
public Tuple<string, bool> success;
internal ResultListBuilder(Tuple<string, bool> success){
this.success = success;}
public override JsonParser<FSharpList<Tuple<string, bool>>> Invoke(Tuple<string, bool> failure){ 
                    return jparser.Return(ArrayModule.ToList(new Tuple<string, bool>[] { success, failure }));}
                }
/// <summary>
/// Runs after the success pair has been parsed. It parses the failure pair from the "ResultList"
/// node with failureParser, then hands both to ResultListBuilder. The success pair travels in this
/// closure, which is how two separate parse results end up in one list.
/// </summary>
[Serializable]
internal sealed class ResultListParser:FSharpFunc<Tuple<string, bool>, JsonParser<FSharpList<Tuple<string, bool>>>>{
public JsonParser<Tuple<string, bool>> failureParser;
internal ResultListParser(JsonParser<Tuple<string, bool>> failureParser){
this.failureParser = failureParser;}
public override JsonParser<FSharpList<Tuple<string, bool>>> Invoke(Tuple<string, bool> success){ 
                    return jparser.Bind(parseAt<Tuple<string, bool>>("ResultList", failureParser), new ResultListBuilder(success));}
                }
/// <summary>
/// Command action that ignores its argument and calls sendMailSetting on the view model.
/// </summary>
[Serializable]
internal sealed class SendMailSettingAction:FSharpFunc<object, Unit>{
public MELSALIN.Model.MailSettingVM _this;
internal SendMailSettingAction(MELSALIN.Model.MailSettingVM _this){
this._this = _this;
}
public override Unit Invoke(object message){ 
                            _this.sendMailSetting();
                            return null;}
                        }
/// <summary>
/// Keeps an item only if its mtype is in the view model's _visibleMailTypeSet.
/// </summary>
[Serializable]
internal sealed class VisibleMailTypeFilter:FSharpFunc<MELSALIN.Model.MailSettingItem, bool>{
public MELSALIN.Model.MailSettingVM _this;
internal VisibleMailTypeFilter(MELSALIN.Model.MailSettingVM _this){
this._this = _this;
}
public override bool Invoke(MELSALIN.Model.MailSettingItem x){ 
                       return _this._visibleMailTypeSet.Contains(x.mtype); }
                    }
/// <summary>
/// Async body that completes at once with unit; RestResultHandler returns it after OnParsed has
/// run.
/// </summary>
[Serializable]
internal sealed class CompleteAsyncOnSuccess:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
internal CompleteAsyncOnSuccess(){
}
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
                   return ctxt.OnSuccess(null);}
                }
[Serializable]
internal sealed partial class RestResultHandler<T>:FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>{
/// <summary>
/// View model whose voidLoginInform is started when a response cannot be used.
/// </summary>
public MELSALIN.Model.MailSettingVM _this;
public JsonParser<T> parser;
public FSharpFunc<T, Unit> OnParsed;
internal RestResultHandler(MELSALIN.Model.MailSettingVM _this, JsonParser<T> parser, FSharpFunc<T, Unit> OnParsed){
this._this = _this;
this.parser = parser;
this.OnParsed = OnParsed;
}
/// <summary>
/// Runs parser over the raw REST result through parseReqRes. On RPRSuccess it passes the parsed
/// value to OnParsed synchronously and then completes. Any other outcome skips OnParsed, starts
/// voidLoginInform without waiting for it, and still completes successfully, so the caller sees no
/// error.
/// </summary>
public override FSharpAsync<Unit> Invoke(CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>> result){ 
                    {
        var parsed = parseReqRes(parser, result);
        if (parsed is ReqParseRes<T>.RPRSuccess)
        {
            var res = ((ReqParseRes<T>.RPRSuccess)parsed).item;
            OnParsed.Invoke(res);
            return AsyncPrimitives.MakeAsync(new CompleteAsyncOnSuccess());
        }
        else
        {
            var async = _this.voidLoginInform();
            FSharpAsync.StartImmediate(async, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        }
                    }
                }
/// <summary>
/// Bind step that waits for the REST request and feeds its ResultCommon to binder, a
/// RestResultHandler in this file.
/// </summary>
[Serializable]
internal sealed class BindRestComputation:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
public FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;
public FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;
internal BindRestComputation(FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder){
this.computation = computation;
this.binder = binder;}
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
               return AsyncPrimitives.Bind(ctxt, computation, binder);}
            }
[Serializable]
internal sealed partial class RestRequestStarter<T>:FSharpFunc<Unit, FSharpAsync<Unit>>{
public MELSALIN.Model.MailSettingVM _this;
public string req;
public string QueryParams;
public JsonParser<T> parser;
public FSharpFunc<T, Unit> OnParsed;
internal RestRequestStarter(MELSALIN.Model.MailSettingVM _this, string req, string QueryParams, JsonParser<T> parser, FSharpFunc<T, Unit> OnParsed){
this._this = _this;
this.req = req;
this.QueryParams = QueryParams;
this.parser = parser;
this.OnParsed = OnParsed;
}
/// <summary>
/// Resolves IRestRequester from the service locator each time it runs, then sets _loginInformFlag
/// to true before issuing the request. The flag is therefore set as soon as the request starts,
/// before its outcome is known. The GET goes to req with QueryParams and no body, and its result is
/// bound into RestResultHandler.
/// </summary>
public override FSharpAsync<Unit> Invoke(Unit unitVar){ 
                        {
            var restReq = (IRestRequester)resolveByType(typeof(IRestRequester));
            _this._loginInformFlag.Value = true;
            var request = restReq.Request(HttpMethod.Get, req, QueryParams, false, null);
            var binder = new RestResultHandler<T>(_this, parser, OnParsed);
            return AsyncPrimitives.MakeAsync(new BindRestComputation(request, binder));
        }
                        }
                    }
[Serializable]
internal sealed partial class TryWithErrorHandler:FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>{
public MELSALIN.Model.MailSettingVM _this;
public FSharpFunc<Unit, Unit> onErrF;

internal TryWithErrorHandler(MailSettingVM _this, FSharpFunc<Unit, Unit> onErrF)
{
    this._this = _this;
    this.onErrF = onErrF;
}
/// <summary>
/// Returns Some for every exception, so TryWith treats each one as handled and continues with
/// HandleLoginInformError's result instead of rethrowing.
/// </summary>
public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi){ 
                    return FSharpOption<FSharpAsync<Unit>>.Some(MailSettingHelpers.HandleLoginInformError(_this, onErrF, edi));}
                }
[Serializable]
internal sealed partial class TryWithAsyncBuilder:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
public MELSALIN.Model.MailSettingVM _this;
public FSharpFunc<Unit, Unit> onErrF;
public FSharpAsync<Unit> computation;

internal TryWithAsyncBuilder(MailSettingVM _this, FSharpFunc<Unit, Unit> onErrF, FSharpAsync<Unit> computation)
{
    this._this = _this;
    this.onErrF = onErrF;
    this.computation = computation;
}
/// <summary>
/// Places computation inside a try-with, so exceptions thrown while the request, the parse or
/// OnParsed run are routed to TryWithErrorHandler.
/// </summary>
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
               return AsyncPrimitives.TryWith(ctxt, computation, new TryWithErrorHandler(_this, onErrF));}
            }
/// <summary>
/// Assembles the guarded GET request. RestRequestStarter is wrapped in Delay, so the flag write and
/// the request happen only when the async runs, not when it is built. The delayed computation then
/// goes inside TryWithAsyncBuilder, so exceptions thrown by the starter itself also reach onErrF
/// and the log.
/// </summary>
[Serializable]
internal sealed class DelayedRestRequest<T>:FSharpFunc<Unit, FSharpAsync<Unit>>{
public MELSALIN.Model.MailSettingVM _this;
public string req;
public string QueryParams;
public JsonParser<T> parser;
public FSharpFunc<T, Unit> OnParsed;
public FSharpFunc<Unit, Unit> onErrF;
internal DelayedRestRequest(MELSALIN.Model.MailSettingVM _this, string req, string QueryParams, JsonParser<T> parser, FSharpFunc<T, Unit> OnParsed, FSharpFunc<Unit, Unit> onErrF){
this._this = _this;
this.req = req;
this.QueryParams = QueryParams;
this.parser = parser;
this.OnParsed = OnParsed;
this.onErrF = onErrF;
}
public override FSharpAsync<Unit> Invoke(Unit unitVar){ 
                    var b = new RestRequestStarter<T>(_this, req, QueryParams, parser, OnParsed);
        var async = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(b);
        return AsyncPrimitives.MakeAsync(new TryWithAsyncBuilder(_this, onErrF, async));
                    }
                }
/// <summary>
/// Predicate for ApplyMailTypeEnable. It compares the pair's mail type with the item's mtype using
/// string.Equals, an ordinal, case-sensitive comparison, so "successinform" does not match
/// "SuccessInform".
/// </summary>
[Serializable]
internal sealed class MailTypeMatcher:FSharpFunc<Tuple<string, bool>, bool>{
public MELSALIN.Model.MailSettingItem item;
internal MailTypeMatcher(MELSALIN.Model.MailSettingItem item){
this.item = item;}
public override bool Invoke(Tuple<string, bool> te){ 
                   return string.Equals(te.Item1, item.mtype); }
                }
/// <summary>
/// Completion handler that applies one parsed flag list through setStat to four item lists in
/// order: _genbutsuList, _shionyouList, _otherList, then _hiddenList. The same list lst is passed
/// to every call.
/// </summary>
[Serializable]
internal sealed class RefreshAllLists:FSharpFunc<FSharpList<Tuple<string, bool>>, Unit>{
public MELSALIN.Model.MailSettingVM _this;
internal RefreshAllLists(MELSALIN.Model.MailSettingVM _this){
this._this = _this;
}
public override Unit Invoke(FSharpList<Tuple<string, bool>> lst){ 

                              var _list = _this._genbutsuList;
                                _this.setStat(_list, lst);

                                _list = _this._shionyouList;
                                _this.setStat(_list, lst);
                                _list = _this._otherList;
                                _this.setStat(_list, lst);
                                _list = _this._hiddenList;
                                _this.setStat(_list, lst);
                                return null;}
                            }
/// <summary>
/// Completion handler like RefreshAllLists, but it passes the parsed pairs only to _otherList,
/// leaving the other three lists untouched.
/// </summary>
[Serializable]
internal sealed class RefreshOtherList:FSharpFunc<FSharpList<Tuple<string, bool>>, Unit>{
public MELSALIN.Model.MailSettingVM _this;
internal RefreshOtherList(MELSALIN.Model.MailSettingVM _this){
this._this = _this;
}
public override Unit Invoke(FSharpList<Tuple<string, bool>> lst){ 
                        var _list = _this._otherList;
                        _this.setStat(_list, lst);
                        return null;}
                    }
/// <summary>
/// Does nothing; it is passed as the callback argument of RestUtil.reqOnceBase in MailInfoLoader.
/// </summary>
[Serializable]
internal sealed class NoOpUnitAction:FSharpFunc<Unit, Unit>{
internal NoOpUnitAction(){
}
public override Unit Invoke(Unit unit){ 
                   return null;}
                }
/// <summary>
/// Does nothing; it is passed as the last argument of reqOnceLoginInform in LoginInformLoader.
/// </summary>
[Serializable]
internal sealed class NoOpUnitContinuation:FSharpFunc<Unit, Unit>{
internal NoOpUnitContinuation(){
}
public override Unit Invoke(Unit unit){ 
                   return null;}
                }
/// <summary>
/// Async body that completes immediately with unit.
/// </summary>
[Serializable]
internal sealed class CompleteAsyncUnit:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
internal CompleteAsyncUnit(){
}
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
                   return ctxt.OnSuccess(null);}
                }
/// <summary>
/// Continuation that ignores the previous unit result and finishes the chain with an immediately
/// completing async.
/// </summary>
[Serializable]
internal sealed class ReturnAsyncUnit:FSharpFunc<Unit, FSharpAsync<Unit>>{
internal ReturnAsyncUnit(){
}
public override FSharpAsync<Unit> Invoke(Unit unit){ 
                   return AsyncPrimitives.MakeAsync(new CompleteAsyncUnit());}
                }
/// <summary>
/// Bind step for LoginInformLoader: runs the login-inform request, then ReturnAsyncUnit.
/// </summary>
[Serializable]
internal sealed class BindAsyncUnit:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
public FSharpAsync<Unit> computation;
public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
internal BindAsyncUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder){
this.computation = computation;
this.binder = binder;}
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
               return AsyncPrimitives.Bind(ctxt, computation, binder);}
            }
[Serializable]
internal sealed partial class LoginInformLoader:FSharpFunc<Unit, FSharpAsync<Unit>>{
public MELSALIN.Model.MailSettingVM _this;
public FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> compFncFromLoginInform;

internal LoginInformLoader(MailSettingVM _this, FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> compFncFromLoginInform)
{
    this._this = _this;
    this.compFncFromLoginInform = compFncFromLoginInform;
}
/// <summary>
/// Requests "GetLoginInformSetting" with an empty query through reqOnceLoginInform, parsing with
/// parserFromLoginInform and handing the pairs to compFncFromLoginInform, then completes with unit.
/// </summary>
public override FSharpAsync<Unit> Invoke(Unit unit){ 
                    var async = _this.reqOnceLoginInform("GetLoginInformSetting", "", _this.parserFromLoginInform, compFncFromLoginInform, new NoOpUnitContinuation());
        var binder = new ReturnAsyncUnit();
        return AsyncPrimitives.MakeAsync(new BindAsyncUnit(async, binder));
                    }
                }
/// <summary>
/// Bind step for MailInfoLoader. The MailInfo request finishes before LoginInformLoader is invoked,
/// so the two loads never overlap.
/// </summary>
[Serializable]
internal sealed class BindAsyncUnitStep:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
public FSharpAsync<Unit> computation;
public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
internal BindAsyncUnitStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder){
this.computation = computation;
this.binder = binder;}
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
               return AsyncPrimitives.Bind(ctxt, computation, binder);}
            }
/// <summary>
/// Runs the full load. It fetches "MailInfo" with RestUtil.reqOnceBase, the view model's parser and
/// compF, and only after that completes runs LoginInformLoader with compFncFromLoginInform. The two
/// completion handlers are kept apart, so each response is applied by its own function.
/// </summary>
[Serializable]
internal sealed class MailInfoLoader:FSharpFunc<Unit, FSharpAsync<Unit>>{
public MELSALIN.Model.MailSettingVM _this;
public FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> compF;
public FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> compFncFromLoginInform;
internal MailInfoLoader(MELSALIN.Model.MailSettingVM _this, FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> compF, FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> compFncFromLoginInform){
this._this = _this;
this.compF = compF;
this.compFncFromLoginInform = compFncFromLoginInform;
}
public override FSharpAsync<Unit> Invoke(Unit unitVar){ 
                    var async = RestUtil.reqOnceBase("MailInfo", "", _this.parser, compF, new NoOpUnitAction(), false);
        var binder = new LoginInformLoader(_this, compFncFromLoginInform);
        return AsyncPrimitives.MakeAsync(new BindAsyncUnitStep(async, binder));
                    }
                }
[Serializable]
internal sealed class MailTypeJsonRenderer<T>:FSharpFunc<T, MELSALIN.Model.JsonRenderUtil.JRVal> where T : MELSALIN.Model.MailSettingItem{
public MELSALIN.Model.MailSettingVM _this;
internal MailTypeJsonRenderer(MELSALIN.Model.MailSettingVM _this){
this._this = _this;
}
/// <summary>
/// Per-item JSON renderer delegating to mailTypesToJson. The generic constraint lets it be mapped
/// over lists of any MailSettingItem subtype.
/// </summary>
public override MELSALIN.Model.JsonRenderUtil.JRVal Invoke(T item){ 
                    return _this.mailTypesToJson(item);}
                }
[Serializable]
internal sealed class MailInfoParamRenderer<T> : FSharpFunc<FSharpList<T>, MELSALIN.Model.JsonRenderUtil.JRVal> where T : MELSALIN.Model.MailSettingItem{
public MELSALIN.Model.MailSettingVM _this;
internal MailInfoParamRenderer(MELSALIN.Model.MailSettingVM _this){
this._this = _this;
}
/// <summary>
/// Renders a whole list of items as one JSON value by delegating to mailInfoParamToJson for the
/// same item type.
/// </summary>
public override MELSALIN.Model.JsonRenderUtil.JRVal Invoke(FSharpList<T> sendList){ 
                    return _this.mailInfoParamToJson<T>(sendList);}
                }
/// <summary>
/// Keeps only items whose switchable flag is true.
/// </summary>
[Serializable]
internal sealed class SwitchableFilter:FSharpFunc<MELSALIN.Model.MailSettingItem, bool>{
internal SwitchableFilter(){
}
public override bool Invoke(MELSALIN.Model.MailSettingItem item){ 
                    return item.switchable;}
                }
[Serializable]
internal sealed class SuccessOrFailureFilter:FSharpFunc<MELSALIN.Model.MailSettingItem, bool>{
internal SuccessOrFailureFilter(){
}
public override bool Invoke(MELSALIN.Model.MailSettingItem item){ 
                    // True exactly when mtype is "SuccessInform" or "FailureInform", compared
                    // ordinally; a null mtype gives false.
                    if (string.Equals(item.mtype, "SuccessInform")) {return true;}return string.Equals(item.mtype, "FailureInform");}
                }
[Serializable]
internal sealed class NeitherInformFilter:FSharpFunc<MELSALIN.Model.MailSettingItem, bool>{
internal NeitherInformFilter(){
}
/// <summary>
/// Exact complement of SuccessOrFailureFilter. An mtype of "SuccessInform" gives false, any other
/// string gives true, and a null mtype also gives true because string.Equals(null, "SuccessInform")
/// is false.
/// </summary>
public override bool Invoke(MELSALIN.Model.MailSettingItem item){ 
                    if (!string.Equals(item.mtype, "SuccessInform")) {
                            return !string.Equals(item.mtype, "FailureInform");
                        }
                        return false;}
                }
[Serializable]
internal sealed class SwitchableSelector:FSharpFunc<MELSALIN.Model.MailSettingItem, bool>{
internal SwitchableSelector(){
}
/// <summary>
/// Same test as SwitchableFilter, kept as a separate function object.
/// </summary>
public override bool Invoke(MELSALIN.Model.MailSettingItem item){ 
                            return item.switchable;}
                        }
[Serializable]
internal sealed class MailTypeSelector:FSharpFunc<MELSALIN.Model.MailSettingItem, string>{
internal MailTypeSelector(){
}
/// <summary>
/// Projects an item to its mtype string.
/// </summary>
public override string Invoke(MELSALIN.Model.MailSettingItem item){ 
                        return item.mtype;}
                    }
[Serializable]
internal sealed class LoginToJsonTuple:FSharpFunc<MELSALIN.Model.MailSettingItem, Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>{
public MELSALIN.Model.MailSettingVM _this;
internal LoginToJsonTuple(MELSALIN.Model.MailSettingVM _this){
this._this = _this;
}
/// <summary>
/// Delegates to loginToJ, turning one item into a (key, JSON value) pair.
/// </summary>
public override Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal> Invoke(MELSALIN.Model.MailSettingItem item){ 
                   return _this.loginToJ(item);}
                }
[Serializable]
internal sealed partial class SendResultHandler:FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>{
public MELSALIN.Model.MailSettingVM _this;
public CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>> mailResult;

internal SendResultHandler(MailSettingVM _this, CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>> mailResult)
{
    this._this = _this;
    this.mailResult = mailResult;
}
/// <summary>
/// Judges the save once SetLoginInformSetting has finished. The SetMailInfo result is checked
/// first, so if both requests failed only the SetMailInfo error is shown. The popup closes only
/// when both succeeded; on any error an alert with an "OK" button appears and the popup stays open.
/// </summary>
public override FSharpAsync<Unit> Invoke(CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>> loginResult){ 
                    {
        if (mailResult is CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)
        {
            var err = ((CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)mailResult).item;
            var serr = err.Item2;
            var et = err.Item1;
            // Wrapping the HTTP error as RPRHttpErr lets rprErrToS format it the same way as
            // request errors reported through parsing.
            var rpExc = ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(et, serr));
            ViewInteraction.showAlertImmediate(rprErrToS(rpExc), "OK");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        if (loginResult is CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)
        {
            var err = ((CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)loginResult).item;
            var serr = err.Item2;
            var et = err.Item1;
            var rpExc = ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(et, serr));
            ViewInteraction.showAlertImmediate(rprErrToS(rpExc), "OK");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        _this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.VMClosePopup);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
                    }
                }
[Serializable]
internal sealed class BindResultAsync:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
public FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;
public FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;
internal BindResultAsync(FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder){
this.computation = computation;
this.binder = binder;}
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
               return AsyncPrimitives.Bind(ctxt, computation, binder);}
            }
[Serializable]
internal sealed partial class SetLoginInformHandler:FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>{
public MELSALIN.Model.MailSettingVM _this;
public string body2;

internal SetLoginInformHandler(MailSettingVM _this, string body2)
{
    this._this = _this;
    this.body2 = body2;
}
/// <summary>
/// Runs with the SetMailInfo result. If _loginInformFlag is true, body2 is POSTed to
/// SetLoginInformSetting even when SetMailInfo failed, and SendResultHandler judges both results.
/// If the flag is false, body2 is never sent, and the SetMailInfo result alone decides between
/// showing an alert and closing the popup.
/// </summary>
public override FSharpAsync<Unit> Invoke(CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>> mailResult){ 
                    if (_this._loginInformFlag.Value)
                        {
                            var restReq = (IRestRequester)resolveByType(typeof(IRestRequester));
                            var req = restReq.Request(HttpMethod.Post, "SetLoginInformSetting", "", body2, false, null);
                            var binder = new SendResultHandler(_this, mailResult);
                            return AsyncPrimitives.MakeAsync(new BindResultAsync(req, binder));
                        }
                        else
                        {
                            if (mailResult is CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)
                            {
                                var err = ((CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)mailResult).item;
                                var serr = err.Item2;
                                var et = err.Item1;
                                var rpExc = ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(new Tuple<ReqErrType, string>(et, serr));
                                ViewInteraction.showAlertImmediate(rprErrToS(rpExc), "OK");
                                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                            _this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.VMClosePopup);
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }}
                    }
[Serializable]
internal sealed class BindSetResultAsync:FSharpFunc<AsyncActivation<Unit>, AsyncReturn>{
public FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;
public FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;
internal BindSetResultAsync(FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder){
this.computation = computation;
this.binder = binder;}
public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt){ 
               return AsyncPrimitives.Bind(ctxt, computation, binder);}
            }
[Serializable]
internal sealed class SetMailInfoRequest:FSharpFunc<Unit, FSharpAsync<Unit>>{
public MELSALIN.Model.MailSettingVM _this;
public string body1;
public string body2;
internal SetMailInfoRequest(MELSALIN.Model.MailSettingVM _this, string body1, string body2){
this._this = _this;
this.body1 = body1;
this.body2 = body2;
}
/// <summary>
/// Starts the save by POSTing body1 to "SetMailInfo" and binding its result to
/// SetLoginInformHandler, which carries body2. The two POSTs run one after the other:
/// SetLoginInformSetting is sent only after SetMailInfo has completed.
/// </summary>
public override FSharpAsync<Unit> Invoke(Unit unitVar){ 
                    var restReq = (IRestRequester)resolveByType(typeof(IRestRequester));
        var req = restReq.Request(HttpMethod.Post, "SetMailInfo", "", body1, false, null);
        var binder = new SetLoginInformHandler(_this, body2);
        return AsyncPrimitives.MakeAsync(new BindSetResultAsync(req, binder));
                    }
                }
    }
}
