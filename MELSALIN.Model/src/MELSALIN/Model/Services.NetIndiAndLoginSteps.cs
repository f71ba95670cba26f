/*
 * Counts in-flight network calls and raises an on/off event when the busy state changes. It also
 * supplies small function objects used for HTTP responses, JSON reading and login parsing.
 * NetIndiMgr does not touch its counter in Inc and Dec; it posts IncrementCall or DecrementCall to
 * its actor, and those run inc/dec later. The login step classes form a chain: each one reads one
 * JSON field, stores it with the values already read, and builds the next step. Reading starts
 * from a result code and goes Message, StartupDecision, StartupDecisionMessage, SessionID, Key,
 * IV, AuthenticationResult, AccountMaster, then hands off to ClientSettingStep.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Log 
	= MELSALIN.Common.Log;
using CommonUtil 
	= MELSALIN.Common.CommonUtil;
using ActorUtil = MELSALIN.Common.ActorUtil;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using Trading.Chart;



namespace MELSALIN.Model {
  public static partial class Services {
  [Serializable]
  public partial class NetIndiMgr : INetIndiMgr {
    /// <summary>
    /// Inc and Dec post requests to this actor instead of calling inc/dec directly, so counter
    /// changes happen when the actor runs the posted function, not when the caller returns.
    /// </summary>
    internal ActorUtil.ActorWrap _actor;
    /// <summary>
    /// Number of outstanding calls. Nothing clamps it: a Dec with no matching Inc takes it to -1,
    /// and the busy flag then stays false until enough Inc calls bring it above zero again.
    /// </summary>
    internal int _cnt;
    /// <summary>
    /// Last busy state published through _evt. setConnecting compares against it so that repeated
    /// values raise no event.
    /// </summary>
    internal bool _isConnecting;
    /// <summary>
    /// Raised with the new busy state each time _isConnecting flips; subscribers attach through
    /// OnOffChanged.
    /// </summary>
    internal FSharpEvent<bool> _evt;
    /// <summary>
    /// Returns as soon as the request is posted; the Unit result of PostReq is discarded, so
    /// callers do not wait for the count to change.
    /// </summary>
    void INetIndiMgr.Inc() {
      this._actor.PostReq<Unit>(new IncrementCall(this));
    }
    void INetIndiMgr.Dec() {
      this._actor.PostReq<Unit>(new DecrementCall(this));
    }
    public NetIndiMgr() {
      // The actor is given the name "NetIndiMgr" and null for its second argument; the counter
      // starts at 0 and the flag at false.
      this._actor = new ActorUtil.ActorWrap(FSharpOption<string>.Some("NetIndiMgr"), null);
      this._evt = new FSharpEvent<bool>();
    }
    // Busy while at least one network call runs; OnOffChanged fires only when that state flips.
    internal void inc() {
      // Trace: from 0, an Inc makes 1 and raises true; a second Inc makes 2 and raises nothing; a
      // Dec makes 1 and raises nothing; a last Dec makes 0 and raises false.
      this._cnt = this._cnt + 1;
      this.setConnecting(this._cnt > 0);
    }
    internal void dec() {
      this._cnt = this._cnt - 1;
      this.setConnecting(this._cnt > 0);
    }
    /// <summary>
    /// The flag is assigned before Trigger, so a handler that reads IsConnecting during the event
    /// already sees the new value.
    /// </summary>
    internal void setConnecting(bool on) {
      if (this._isConnecting != on) {
        this._isConnecting = on;
        this._evt.Trigger(on);
      }
    }
    /// <summary>
    /// Add and remove forward to the published side of _evt, so OnOffChanged handlers get exactly
    /// the values passed to Trigger.
    /// </summary>
    event FSharpHandler<bool> INetIndiMgr.OnOffChanged {
      add { this._evt.Publish.AddHandler(value); }
      remove { this._evt.Publish.RemoveHandler(value); }
    }
    /// <summary>
    /// Reads the flag directly rather than through the actor, so it can lag behind Inc/Dec requests
    /// that are posted but not yet run.
    /// </summary>
    bool INetIndiMgr.IsConnecting {
      get { return this._isConnecting; }
    }
  }
  [Serializable]
  internal sealed partial class IncrementCall : FSharpFunc<Unit, Unit> {
    /// <summary>
    /// Function object posted by Inc; when the actor invokes it, it raises the count on the
    /// captured manager.
    /// </summary>
    public NetIndiMgr @this;
    internal IncrementCall(NetIndiMgr @this) {
      this.@this = @this;
    }
    public override Unit Invoke(Unit unitArg) {
      @this.inc();
      // Unit is represented as null, which is what the posting call expects back.
      return null;
    }
  }
  [Serializable]
  internal sealed partial class DecrementCall : FSharpFunc<Unit, Unit> {
    /// <summary>
    /// Counterpart posted by Dec; its Invoke lowers the count on the captured manager.
    /// </summary>
    public NetIndiMgr @this;
    internal DecrementCall(NetIndiMgr @this) {
      this.@this = @this;
    }
    public override Unit Invoke(Unit unitArg) {
      @this.dec();
      return null;
    }
  }
  }
}
namespace MELSALIN.Model {
  public static partial class Services {
  [Serializable]
  [System.Runtime.CompilerServices.SpecialName]
  internal sealed class LineReaderSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<string> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public StringReader Source;
    /// <summary>
    /// Upper limit on lines still to yield. It drops by one for each line, because the tail is
    /// built with RemainingLines - 1.
    /// </summary>
    public int RemainingLines;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int StateIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string current;
    public LineReaderSequence(StringReader source, int remainingLines, int stateIndex, string current) {
      this.Source = source;
      this.RemainingLines = remainingLines;
      this.StateIndex = stateIndex;
      this.current = current;
    }
    public override int GenerateNext(ref IEnumerable<string> next) {
      switch (StateIndex) {
      case 1:
        StateIndex = 2;
        // After yielding one line, the rest of the sequence is SplitLines with one fewer line
        // allowed, on the same reader. Example: with a limit of 2 the first line is yielded here
        // and the tail gets a limit of 1.
        next = SplitLines(Source, RemainingLines - 1);
        return 2;
      case 2:
        StateIndex = 3;
        current = null;
        return 0;
      case 3:
        current = null;
        return 0;
      default:
        // Ends without yielding once the limit reaches 0 or Peek returns -1 (reader exhausted). So
        // a limit of 0 or empty text gives an empty sequence.
        if (RemainingLines > 0 && Source.Peek() > (-1)) {
          StateIndex = 1;
          current = Source.ReadLine();
          return 1;
        }
        StateIndex = 3;
        current = null;
        return 0;
      }
    }
    public override void Close() {
      // Only marks the sequence finished; the StringReader is left open, and CheckClose returning
      // false says there is nothing else to release.
      StateIndex = 3;
    }
    public override bool CheckClose {
      get {
        return false;
      }
    }
    [System.Diagnostics.DebuggerNonUserCode()]
    public override string LastGenerated {
      get {
        return current;
      }
    }
    [System.Diagnostics.DebuggerNonUserCode()]
    public override IEnumerator<string> GetFreshEnumerator() {
      // A fresh enumerator starts at state 0 but shares the same StringReader. A second
      // enumeration therefore continues from wherever the reader stopped instead of reading the
      // text again.
      return new LineReaderSequence(Source, RemainingLines, 0, null);
    }
  }
  [Serializable]
  internal sealed class ResponseLogger : FSharpFunc<string, FSharpAsync<Unit>> {
    public Uri uri;
    public HttpStatusCode hCode;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal ResponseLogger(Uri uri, HttpStatusCode hCode) {
      this.uri = uri;
      this.hCode = hCode;
    }
    public override FSharpAsync<Unit> Invoke(string body) {
      var message = string.Format(" <-- {0}\r\n # hCode={1},j=\r\n\r\n{2}\r\n\r\n", uri.OriginalString, hCode, dumpBodyS(JsonUtil.FormatJsonOr(body)));
      Log.logF.Invoke(Log.LogType.LTINFO, message);
      var zero = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      return zero;
    }
  }
  [Serializable]
  internal sealed class AsyncBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<string> computation;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpAsync<Unit>> binder;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal AsyncBindContinuation(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<Unit>> binder) {
      this.computation = computation;
      this.binder = binder;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, string>(ctxt, computation, binder);
    }
  }
  [Serializable]
  internal sealed class StatusCodeMessageFunc : FSharpFunc<HttpStatusCode, string> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<HttpStatusCode, string> Inner;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal StatusCodeMessageFunc(FSharpFunc<HttpStatusCode, string> inner) {
      this.Inner = inner;
    }
    public override string Invoke(HttpStatusCode statusCode) {
      return Inner.Invoke(statusCode);
    }
  }
  [Serializable]
  internal sealed class CurriedStatusMessage : FSharpFunc<string, FSharpFunc<HttpStatusCode, string>> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<HttpStatusCode, string>> Inner;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal CurriedStatusMessage(FSharpFunc<string, FSharpFunc<HttpStatusCode, string>> inner) {
      this.Inner = inner;
    }
    public override FSharpFunc<HttpStatusCode, string> Invoke(string text) {
      var partial = Inner.Invoke(text);
      return new StatusCodeMessageFunc(partial);
    }
  }
  [Serializable]
  internal sealed class ThrowRequestError : FSharpFunc<string, FSharpAsync<Unit>> {
    public HttpResponseMessage resp;
    public HttpStatusCode hCode;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal ThrowRequestError(HttpResponseMessage resp, HttpStatusCode hCode) {
      this.resp = resp;
      this.hCode = hCode;
    }
    public override FSharpAsync<Unit> Invoke(string body) {
      throw new ReqException(hCode, resp, body);
    }
  }
  [Serializable]
  internal sealed class AsyncStringBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpAsync<string> computation;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpAsync<Unit>> binder;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal AsyncStringBindContinuation(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<Unit>> binder) {
      this.computation = computation;
      this.binder = binder;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, string>(ctxt, computation, binder);
    }
  }
  [Serializable]
  internal sealed class JTokenSuccess : FSharpFunc<AsyncActivation<JToken>, AsyncReturn> {
    public JToken Token;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal JTokenSuccess(JToken token) {
      this.Token = token;
    }
    public override AsyncReturn Invoke(AsyncActivation<JToken> ctxt) {
      return ctxt.OnSuccess(Token);
    }
  }
  [Serializable]
  internal sealed class JsonTokenReader : FSharpFunc<JsonTextReader, FSharpAsync<JToken>> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal JsonTokenReader() {
    }
    /// <summary>
    /// Deserializes the whole JSON value from the reader synchronously inside Invoke. Parse errors
    /// therefore come from this call, and the async it returns only passes on the finished token.
    /// </summary>
    public override FSharpAsync<JToken> Invoke(JsonTextReader reader) {
      var serializer = new JsonSerializer();
      var token = serializer.Deserialize<JToken>(reader);
      return AsyncPrimitives.MakeAsync<JToken>(new JTokenSuccess (token));
    }
  }
  [Serializable]
  internal sealed class StreamJsonReader : FSharpFunc<StreamReader, FSharpAsync<JToken>> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal StreamJsonReader() {
    }
    public override FSharpAsync<JToken> Invoke(StreamReader streamReader) {
      // Wraps the StreamReader in a JsonTextReader under Using, so the JSON reader is disposed
      // when the parse async completes or fails.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<JsonTextReader, JToken>(new JsonTextReader(streamReader), new JsonTokenReader());
    }
  }
  [Serializable]
  internal sealed class StreamTextReader : FSharpFunc<Stream, FSharpAsync<JToken>> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal StreamTextReader() {
    }
    public override FSharpAsync<JToken> Invoke(Stream stream) {
      // Outer layer of the Stream to StreamReader to JsonTextReader to JToken chain. Using
      // disposes the StreamReader, and with this constructor .NET also closes the underlying
      // stream, so callers must not reuse the stream afterwards.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<StreamReader, JToken>(new StreamReader(stream), new StreamJsonReader());
    }
  }
  [Serializable]
  internal sealed class LoginAccountMasterStep : FSharpFunc<FSharpOption<AuthResult>, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string message;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int startupDecision;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string startupDecisionMessage;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string sessionId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string key;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string iv;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal LoginAccountMasterStep(bool useFsa, string message, int startupDecision, string startupDecisionMessage, string sessionId, string key, string iv) {
      this.UseFsa = useFsa;
      this.message = message;
      this.startupDecision = startupDecision;
      this.startupDecisionMessage = startupDecisionMessage;
      this.sessionId = sessionId;
      this.key = key;
      this.iv = iv;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(FSharpOption<AuthResult> authResult) {
      var builder = JsonParseUtil.jparser;
      var accountMaster = JsonParseUtil.parseAt<AccMaster>("AccountMaster", accMasterParser);
      var orElse = JsonParseUtil.op_LessBarGreater<AccMaster>();
      // The default AccMaster has empty strings, false flags and an empty product-type list; it is
      // paired with the AccountMaster parser through op_LessBarGreater.
      var withDefault = FSharpFunc<JsonParseUtil.JsonParser<AccMaster>, AccMaster>.InvokeFast<JsonParseUtil.JsonParser<AccMaster>>(orElse, accountMaster, new AccMaster("", "", false, false, false, false, false, false, false, "", "", "", FSharpList<Services.AccPrdTypes>.Empty, "", ""));
      // Argument order matters here: ClientSettingStep gets the values in the same order they were
      // read, with authResult appended last.
      var next = new ClientSettingStep(UseFsa, message, startupDecision, startupDecisionMessage, sessionId, key, iv, authResult);
      var result = builder.Bind<AccMaster, CommonUtil.ResultCommon<LoginData, string>>(withDefault, next);
      return result;
    }
  }
  [Serializable]
  internal sealed class AuthResultStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string message;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int startupDecision;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string startupDecisionMessage;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string sessionId;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string key;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal AuthResultStep(bool useFsa, string message, int startupDecision, string startupDecisionMessage, string sessionId, string key) {
      this.UseFsa = useFsa;
      this.message = message;
      this.startupDecision = startupDecision;
      this.startupDecisionMessage = startupDecisionMessage;
      this.sessionId = sessionId;
      this.key = key;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(string iv) {
      var builder = JsonParseUtil.jparser;
      var authResult = JsonParseUtil.parseAt<FSharpOption<AuthResult>>("AuthenticationResult", JsonParseUtil.nullOrP<AuthResult>(authResParser));
      var next = new LoginAccountMasterStep(UseFsa, message, startupDecision, startupDecisionMessage, sessionId, key, iv);
      var result = builder.Bind<FSharpOption<AuthResult>, CommonUtil.ResultCommon<LoginData, string>>(authResult, next);
      return result;
    }
  }
  [Serializable]
  internal sealed class IvStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string message;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int startupDecision;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string startupDecisionMessage;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string sessionId;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal IvStep(bool useFsa, string message, int startupDecision, string startupDecisionMessage, string sessionId) {
      this.UseFsa = useFsa;
      this.message = message;
      this.startupDecision = startupDecision;
      this.startupDecisionMessage = startupDecisionMessage;
      this.sessionId = sessionId;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(string key) {
      var builder = JsonParseUtil.jparser;
      var ivParser = JsonParseUtil.atAs<string>("IV", new IvReader());
      var orElse = JsonParseUtil.op_LessBarGreater<string>();
      var withDefault = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(orElse, ivParser, "");
      var next = new AuthResultStep(UseFsa, message, startupDecision, startupDecisionMessage, sessionId, key);
      var result = builder.Bind<string, CommonUtil.ResultCommon<LoginData, string>>(withDefault, next);
      return result;
    }
  }
  [Serializable]
  internal sealed class KeyStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string message;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int startupDecision;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string startupDecisionMessage;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal KeyStep(bool useFsa, string message, int startupDecision, string startupDecisionMessage) {
      this.UseFsa = useFsa;
      this.message = message;
      this.startupDecision = startupDecision;
      this.startupDecisionMessage = startupDecisionMessage;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(string sessionId) {
      var builder = JsonParseUtil.jparser;
      var keyParser = JsonParseUtil.atAs<string>("Key", new KeyStringReader());
      var orElse = JsonParseUtil.op_LessBarGreater<string>();
      var withDefault = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(orElse, keyParser, "");
      var next = new IvStep(UseFsa, message, startupDecision, startupDecisionMessage, sessionId);
      var result = builder.Bind<string, CommonUtil.ResultCommon<LoginData, string>>(withDefault, next);
      return result;
    }
  }
  [Serializable]
  internal sealed class SessionIdStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string message;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int startupDecision;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal SessionIdStep(bool useFsa, string message, int startupDecision) {
      this.UseFsa = useFsa;
      this.message = message;
      this.startupDecision = startupDecision;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(string startupDecisionMessage) {
      var builder = JsonParseUtil.jparser;
      var sessionIdParser = JsonParseUtil.atAs<string>("SessionID", new SessionIdReader());
      var orElse = JsonParseUtil.op_LessBarGreater<string>();
      var withDefault = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(orElse, sessionIdParser, "");
      var next = new KeyStep(UseFsa, message, startupDecision, startupDecisionMessage);
      var result = builder.Bind<string, CommonUtil.ResultCommon<LoginData, string>>(withDefault, next);
      return result;
    }
  }
  [Serializable]
  internal sealed class StartupMessageStep : FSharpFunc<int, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string message;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal StartupMessageStep(bool useFsa, string message) {
      this.UseFsa = useFsa;
      this.message = message;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(int startupDecision) {
      var builder = JsonParseUtil.jparser;
      // Because no fallback is paired here, how a missing StartupDecisionMessage is handled is
      // left to atAs.
      var startupMessageParser = JsonParseUtil.atAs<string>("StartupDecisionMessage", new StartupMessageReader());
      var next = new SessionIdStep(UseFsa, message, startupDecision);
      var result = builder.Bind<string, CommonUtil.ResultCommon<LoginData, string>>(startupMessageParser, next);
      return result;
    }
  }
  [Serializable]
  internal sealed class StartupDecisionStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string resultCode;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal StartupDecisionStep(bool useFsa, string resultCode) {
      this.UseFsa = useFsa;
      this.resultCode = resultCode;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(string message) {
      // Ordinal string equality. For example, "0" continues, while "00", " 0" or null all go to
      // the error branch.
      if (string.Equals(resultCode, "0")) {
        var builder = JsonParseUtil.jparser;
        var startupDecisionParser = JsonParseUtil.atAs<int>("StartupDecision", new StartupDecisionIntReader());
        var next = new StartupMessageStep(UseFsa, message);
        return builder.Bind<int, CommonUtil.ResultCommon<LoginData, string>>(startupDecisionParser, next);
      } else {
        // Returns Error(message) without reading any further field, so a failed login never
        // reaches SessionID, Key, IV or AccountMaster. The message may be "" if Message was
        // missing.
        return JsonParseUtil.jparser.Return<CommonUtil.ResultCommon<LoginData, string>>(CommonUtil.ResultCommon<LoginData, string>.NewError(message));
      }
    }
  }
  [Serializable]
  internal sealed class LoginResultBinder : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>>> {
    public bool UseFsa;
    [System.Diagnostics.DebuggerNonUserCode()]
    internal LoginResultBinder(bool useFsa) {
      this.UseFsa = useFsa;
    }
    public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<LoginData, string>> Invoke(string resultCode) {
      var builder = JsonParseUtil.jparser;
      var messageParser = JsonParseUtil.atAs<string>("Message", new MessageReader());
      var orElse = JsonParseUtil.op_LessBarGreater<string>();
      var withDefault = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(orElse, messageParser, "");
      var next = new StartupDecisionStep(UseFsa, resultCode);
      var result = builder.Bind<string, CommonUtil.ResultCommon<LoginData, string>>(withDefault, next);
      return result;
    }
  }
  }
}
