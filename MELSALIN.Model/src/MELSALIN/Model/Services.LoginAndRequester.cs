/*
 * Runs the sign-in sequence for a REST requester and exposes that requester through a mailbox
 * actor. A delayed login step first requests a token on the primary client and answers an optional
 * reply channel with the result. It then either finishes with the new session token or, when an
 * account pair is given or the user id equals openUId, chains a second token request on the shared
 * client whose outcome only sets or clears the shared token. Each step builds a new RestData
 * instead of altering the one it received. HttpRestRequester turns each request, token set and
 * token read into a message posted to its actor and awaits the reply, while the small function
 * objects carry captured state between steps or adapt curried string functions.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using LoginResult = MELSALIN.Common.CommonUtil.ResultCommon<MELSALIN.Model.Services.LoginData, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;
using RequestResult = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;
namespace MELSALIN.Model
{
  public static partial class Services
  {
    /// <summary>
    /// Continuation after the shared-client token request: it combines the primary login it
    /// captured with the shared outcome to build the final RestData.
    /// </summary>
    [Serializable]
    internal sealed class LoginResultHandler : FSharpFunc<LoginResult, FSharpAsync<RestData>>
    {
      /// <summary>
      /// State captured from the primary step; loginData supplies the primary session id that both
      /// branches below keep as the main token.
      /// </summary>
      public RestData restData;
      public FSharpOption<Tuple<string, string>> accOpt;
      public LoginData loginData;
      internal LoginResultHandler(RestData restData, FSharpOption<Tuple<string, string>> accOpt, LoginData loginData)
      {
        this.restData = restData;
        this.accOpt = accOpt;
        this.loginData = loginData;
      }
      public override FSharpAsync<RestData> Invoke(LoginResult result)
      {
        // An Error carries a pair of error kind and message text, and both feed the "%A,msg=%s"
        // log format.
        var failure = result as LoginResult.Error;
        if (failure != null)
        {
          var format = PrintfModule.PrintFormatToStringThen(
            new PrintfFormat<FSharpFunc<ReqErrType, FSharpFunc<string, string>>, Unit, string, string, Tuple<ReqErrType, string>>("sharedAPI login err %A,msg=%s"));
          string message = FSharpFunc<ReqErrType, string>.InvokeFast<string>(new ErrorFormatSelector(format), failure.item.Item1, failure.item.Item2);
          MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, message);
          // A failed shared sign-in clears only the shared token; the primary token and account
          // from the successful primary login are kept.
          var cleared = new RestData(FSharpOption<string>.Some(loginData.sessionId), OptionModule.Map(new FirstItemSelector(), accOpt), accOpt != null, restData.cli, null, restData.sharedASPCli);
          return AsyncPrimitives.MakeAsync(new ReturnRestDataOnSuccess(cleared));
        }
        LoginData sharedLogin = ((LoginResult.Success)result).item;
        MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, "sharedAPI login suc--");
        // accOpt != null is the F# test for Some, so the account flag is true exactly when an
        // account pair was given; the shared session id becomes the shared token.
        var updated = new RestData(
          FSharpOption<string>.Some(loginData.sessionId),
          OptionModule.Map(new FirstItemSelector(), accOpt),
          accOpt != null,
          restData.cli,
          FSharpOption<string>.Some(sharedLogin.sessionId),
          restData.sharedASPCli);
        return AsyncPrimitives.MakeAsync(new ReturnRestDataFinal(updated));
      }
    }
    /// <summary>
    /// Async body that runs the shared login computation and passes its LoginResult to binder,
    /// which is how LoginResultHandler receives the shared outcome.
    /// </summary>
    [Serializable]
    internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
    {
      public FSharpAsync<LoginResult> computation;
      public FSharpFunc<LoginResult, FSharpAsync<RestData>> binder;
      internal AsyncBindStep(FSharpAsync<LoginResult> computation, FSharpFunc<LoginResult, FSharpAsync<RestData>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, computation, binder);
      }
    }
    /// <summary>
    /// Reduces an account pair to its first string, so accOpt can be mapped to a single account
    /// value when RestData is built.
    /// </summary>
    [Serializable]
    internal sealed class TupleFirstSelector : FSharpFunc<Tuple<string, string>, string>
    {
      internal TupleFirstSelector()
      {
      }
      public override string Invoke(Tuple<string, string> pair)
      {
        return pair.Item1;
      }
    }
    /// <summary>
    /// Async body that completes at once with a fixed RestData; it ends the path where no shared
    /// login is needed.
    /// </summary>
    [Serializable]
    internal sealed class CompleteWithValue : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
    {
      public RestData value;
      internal CompleteWithValue(RestData value)
      {
        this.value = value;
      }
      public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
      {
        return ctxt.OnSuccess(value);
      }
    }
    /// <summary>
    /// Continuation after the primary token request: it answers any waiting caller, then decides
    /// whether a shared login follows.
    /// </summary>
    [Serializable]
    internal sealed class LoginResponseHandler : FSharpFunc<LoginResult, FSharpAsync<RestData>>
    {
      public RestData restData;
      public FSharpOption<Tuple<string, string>> accOpt;
      public string userId;
      public string pass;
      public FSharpOption<FSharpAsyncReplyChannel<LoginResult>> repOpt;
      internal LoginResponseHandler(RestData restData, FSharpOption<Tuple<string, string>> accOpt, string userId, string pass, FSharpOption<FSharpAsyncReplyChannel<LoginResult>> repOpt)
      {
        this.restData = restData;
        this.accOpt = accOpt;
        this.userId = userId;
        this.pass = pass;
        this.repOpt = repOpt;
      }
      public override FSharpAsync<RestData> Invoke(LoginResult result)
      {
        // Any caller waiting on repOpt gets the primary result before a shared login is even
        // started, so that reply never reflects the shared step.
        OptionModule.Iterate(new ReplyChannelResponder(result), repOpt);
        var failure = result as LoginResult.Error;
        if (failure != null)
        {
          var format = PrintfModule.PrintFormatToStringThen(
            new PrintfFormat<FSharpFunc<ReqErrType, FSharpFunc<string, string>>, Unit, string, string, Tuple<ReqErrType, string>>("loginerr %A,msg=%s"));
          string message = FSharpFunc<ReqErrType, string>.InvokeFast<string>(new ErrorMessageSelector(format), failure.item.Item1, failure.item.Item2);
          MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, message);
          // A failed primary login drops both the main and the shared token but keeps the account
          // fields already in restData, so they survive for a later attempt.
          var cleared = new RestData(null, restData.accOpt2, restData.isAccUser2, restData.cli, null, restData.sharedASPCli);
          return AsyncPrimitives.MakeAsync(new RestDataAsyncCompletion(cleared));
        }
        LoginData loginData = ((LoginResult.Success)result).item;
        // Example: accOpt None with userId equal to openUId still takes the shared path; accOpt
        // Some with any userId takes it too.
        if (accOpt != null || string.Equals(userId, openUId))
        {
          // Same credentials go to the shared client with no account pair, the primary login's
          // Notice and the flag set to true.
          FSharpAsync<LoginResult> sharedLogin = tokenReq(restData.sharedASPCli, null, userId, pass, FSharpOption<string>.Some(loginData.Notice), true);
          var handler = new LoginResultHandler(restData, accOpt, loginData);
          return AsyncPrimitives.MakeAsync(new AsyncBindStep(sharedLogin, handler));
        }
        // Reached only when accOpt is None and userId differs from openUId, so the mapped account
        // is None, the flag is false and the existing shared token is carried over unchanged.
        var updated = new RestData(
          FSharpOption<string>.Some(loginData.sessionId),
          OptionModule.Map(new TupleFirstSelector(), accOpt),
          accOpt != null,
          restData.cli,
          restData.sharedASPTokenOpt,
          restData.sharedASPCli);
        return AsyncPrimitives.MakeAsync(new CompleteWithValue(updated));
      }
    }
    /// <summary>
    /// Async body that binds the primary login computation to LoginResponseHandler.
    /// </summary>
    [Serializable]
    internal sealed class AsyncBindResult : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
    {
      public FSharpAsync<LoginResult> computation;
      public FSharpFunc<LoginResult, FSharpAsync<RestData>> binder;
      internal AsyncBindResult(FSharpAsync<LoginResult> computation, FSharpFunc<LoginResult, FSharpAsync<RestData>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, computation, binder);
      }
    }
    /// <summary>
    /// Start of the login sequence: nothing runs until the async is started. When it is, it logs,
    /// requests a token and hands the result on.
    /// </summary>
    [Serializable]
    internal sealed class DelayedLoginAttempt : FSharpFunc<Unit, FSharpAsync<RestData>>
    {
      public RestData restData;
      public FSharpOption<Tuple<string, string>> accOpt;
      public string userId;
      public string pass;
      public FSharpOption<FSharpAsyncReplyChannel<LoginResult>> repOpt;
      internal DelayedLoginAttempt(RestData restData, FSharpOption<Tuple<string, string>> accOpt, string userId, string pass, FSharpOption<FSharpAsyncReplyChannel<LoginResult>> repOpt)
      {
        this.restData = restData;
        this.accOpt = accOpt;
        this.userId = userId;
        this.pass = pass;
        this.repOpt = repOpt;
      }
      public override FSharpAsync<RestData> Invoke(Unit unitValue)
      {
        MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, "login...");
        // Primary request: the primary client, the optional account pair, no notice and the flag
        // false, the reverse of the shared request's last two arguments.
        FSharpAsync<LoginResult> login = tokenReq(restData.cli, accOpt, userId, pass, null, false);
        var handler = new LoginResponseHandler(restData, accOpt, userId, pass, repOpt);
        return AsyncPrimitives.MakeAsync(new AsyncBindResult(login, handler));
      }
    }
    /// <summary>
    /// Async body that completes immediately with the captured RestData.
    /// </summary>
    [Serializable]
    internal sealed class CompleteWithRestData : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
    {
      public RestData restData;
      internal CompleteWithRestData(RestData restData)
      {
        this.restData = restData;
      }
      public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
      {
        return ctxt.OnSuccess(restData);
      }
    }
    /// <summary>
    /// Forwards each string to the wrapped function and returns its result unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringFunctionAdapter : FSharpFunc<string, string>
    {
      public FSharpFunc<string, string> innerFunction;
      internal StringFunctionAdapter(FSharpFunc<string, string> innerFunction)
      {
        this.innerFunction = innerFunction;
      }
      public override string Invoke(string text)
      {
        return innerFunction.Invoke(text);
      }
    }
    /// <summary>
    /// Applying the first string returns the inner partial result, wrapped again in
    /// StringFunctionAdapter so each further step still goes through an adapter.
    /// </summary>
    [Serializable]
    internal sealed class StringCurryAdapter : FSharpFunc<string, FSharpFunc<string, string>>
    {
      public FSharpFunc<string, FSharpFunc<string, string>> innerCurriedFunction;
      internal StringCurryAdapter(FSharpFunc<string, FSharpFunc<string, string>> innerCurriedFunction)
      {
        this.innerCurriedFunction = innerCurriedFunction;
      }
      public override FSharpFunc<string, string> Invoke(string text)
      {
        return new StringFunctionAdapter(innerCurriedFunction.Invoke(text));
      }
    }
    /// <summary>
    /// Three-argument form of the same wrapping: each application peels one string and wraps what
    /// is left.
    /// </summary>
    [Serializable]
    internal sealed class StringCurry2Adapter : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> innerCurry2Function;
      internal StringCurry2Adapter(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> innerCurry2Function)
      {
        this.innerCurry2Function = innerCurry2Function;
      }
      public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string text)
      {
        return new StringCurryAdapter(innerCurry2Function.Invoke(text));
      }
    }
    /// <summary>
    /// Outermost adapter: applying a status code yields the remaining three-string function,
    /// wrapped in StringCurry2Adapter.
    /// </summary>
    [Serializable]
    internal sealed class HttpStatusCurryAdapter : FSharpFunc<System.Net.HttpStatusCode, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
    {
      public FSharpFunc<System.Net.HttpStatusCode, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> innerStatusFunction;
      internal HttpStatusCurryAdapter(FSharpFunc<System.Net.HttpStatusCode, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> innerStatusFunction)
      {
        this.innerStatusFunction = innerStatusFunction;
      }
      public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(System.Net.HttpStatusCode statusCode)
      {
        return new StringCurry2Adapter(innerStatusFunction.Invoke(statusCode));
      }
    }
    [Serializable]
    public partial class HttpRestRequester : IDisposable, IRestRequester
    {
      internal string baseUri;
      /// <summary>
      /// Source of UnAuthEvt; subscribers attach through its Publish.
      /// </summary>
      internal FSharpEvent<Unit> _unAuthEvt;
      /// <summary>
      /// The actor holds the session state; this class never touches it and only posts messages and
      /// awaits the replies.
      /// </summary>
      internal FSharpMailboxProcessor<RestMsg> actor;
      FSharpAsync<RequestResult> IRestRequester.Request(HttpMethod m, string req, string qParam, bool asPoll, FSharpOption<bool> fromSharedASP)
      {
        // An absent fromSharedASP means the request targets the primary client.
        bool fromShared = Operators.DefaultArg(fromSharedASP, false);
        // The reply wait is two seconds longer than the request timeout; with _requestTimeout at
        // 10000 ms the caller waits up to 12000 ms before PostAndAsyncReply raises a
        // TimeoutException.
        return actor.PostAndAsyncReply(new RestMsgFactoryNoBody(m, req, qParam, asPoll, fromShared), FSharpOption<int>.Some(Environment._requestTimeout + 2000));
      }
      FSharpAsync<RequestResult> IRestRequester.Request(HttpMethod m, string req, string qParam, string body, bool asPoll, FSharpOption<bool> fromSharedASP)
      {
        bool fromShared = Operators.DefaultArg(fromSharedASP, false);
        // Same as the bodiless overload, but the message also carries the request body.
        return actor.PostAndAsyncReply(new RestBodyRequestMessage(m, req, qParam, body, asPoll, fromShared), FSharpOption<int>.Some(Environment._requestTimeout + 2000));
      }
      FSharpAsync<LoginResult> IRestRequester.SetToken(FSharpOption<Tuple<string, string>> upOpt)
      {
        // No timeout is passed, so the caller waits until the actor replies with the login result.
        return actor.PostAndAsyncReply(new LoginMsgFactory(upOpt), (FSharpOption<int>)null);
      }
      IEvent<FSharpHandler<Unit>, Unit> IRestRequester.UnAuthEvt
      {
        get
        {
          return _unAuthEvt.Publish;
        }
      }
      FSharpAsync<FSharpOption<string>> IRestRequester.GetToken()
      {
        // Also untimed; the reply is the current token option as held by the actor.
        return actor.PostAndAsyncReply(new GetTokenMessage(), (FSharpOption<int>)null);
      }
      string IRestRequester.BaseUri
      {
        get
        {
          return baseUri;
        }
      }
      /// <summary>
      /// Disposing the requester disposes the actor, after which the message-based members here can
      /// no longer be served.
      /// </summary>
      void IDisposable.Dispose()
      {
        ((IDisposable)actor).Dispose();
      }
    }
    /// <summary>
    /// Raises the unauthorized event when invoked with unit, for code that needs a function value
    /// instead of a direct Trigger call.
    /// </summary>
    [Serializable]
    internal sealed class UnAuthEventTrigger : FSharpFunc<Unit, Unit>
    {
      public FSharpEvent<Unit> unAuthEvent;
      internal UnAuthEventTrigger(FSharpEvent<Unit> unAuthEvent)
      {
        this.unAuthEvent = unAuthEvent;
      }
      public override Unit Invoke(Unit arg)
      {
        unAuthEvent.Trigger(arg);
        // null is how the F# unit value is represented, so this is the normal return.
        return null;
      }
    }
  }
}
