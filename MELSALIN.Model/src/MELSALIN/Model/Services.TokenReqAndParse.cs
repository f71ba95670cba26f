/*
 * Builds and sends the sign-in request, creates the shared HttpClient, and turns raw HTTP and JSON
 * outcomes into the result types the rest of the model uses. tokenReq builds the full header list
 * at once and returns a delayed async. When run, LoginDelayedAsync posts "Token" and maps the
 * status, the parsed body or any exception into a ResultCommon. parseReqRes, rprErrToS and
 * rprErrToStartupBtnS turn request results into parse results and display text. For a failed
 * request, HandleRequestFailure either queues a token renewal and re-posts to the mailbox, or
 * replies with the error. The RestMsg hash and equality helpers and the properties forwarding to
 * ServiceRegistry provide the message and shared-state plumbing.
 */
namespace MELSALIN.Model
{
  using System;
  using System.Collections;
  using System.Net;
  using System.Net.Http;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using Newtonsoft.Json.Linq;
  using static MELSALIN.Common.Log;

  public static partial class Services
  {
    /// <summary>
    /// Builds the sign-in headers now and returns an async that does the HTTP call only when run,
    /// yielding LoginData or an (error type, message) pair. Header order is: Authorization, the
    /// optional account pair, User-Agent and request id, and X-TASSO last when both tasso and fsa
    /// allow it.
    /// </summary>
    [CompilationArgumentCounts(new[] { 1, 1, 1, 1, 1, 1 })]
    public static FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>> tokenReq(
      HttpClient client,
      FSharpOption<Tuple<string, string>> accOpt,
      string userId,
      string pass,
      FSharpOption<string> tasso,
      bool fsa)
    {

      logF.Invoke(LogType.LTINFO, "begin tokenReq");

      // Basic credentials are base64 of the UTF-8 text "userId:pass"; for user "u" and password
      // "p" the header becomes "Basic dTpw".
      var encoded = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Concat(userId, ":", pass)));

      FSharpList<Tuple<string, string>> wAccHs;
      // A null FSharpOption is F# None, so without an account no account headers are added and
      // commonHeaders gets None as well.
      if (accOpt == null)
      {
        wAccHs = FSharpList<Tuple<string, string>>.Empty;
      }
      else
      {
        var accPass = accOpt.Value.Item2;
        var accId = accOpt.Value.Item1;
        // The useEncrypt flag picks the account proof: an encrypt(accId, accPass) value, or a
        // base64 of a timestamped password built below.
        if (useEncrypt)
        {
          wAccHs = FSharpList<Tuple<string, string>>.Cons(
            new Tuple<string, string>("X-API-Account", accId),
            FSharpList<Tuple<string, string>>.Cons(
              new Tuple<string, string>("X-API-EncryptAuthText", encrypt(accId, accPass)),
              FSharpList<Tuple<string, string>>.Empty));
        }
        else
        {
          var now = DateTime.Now;
          // Local time as four-digit year then two-digit month, day, hour, minute and second,
          // ending in an underscore. It is taken when tokenReq is called, not when the async runs,
          // so a late run sends an older stamp.
          var nowS = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}_", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
          // The proof is base64 of the stamp followed by the account password, e.g.
          // "YYYYMMDDhhmmss_" + accPass.
          var encoded2 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Concat(nowS, accPass)));
          wAccHs = FSharpList<Tuple<string, string>>.Cons(
            new Tuple<string, string>("X-API-Account", accId),
            FSharpList<Tuple<string, string>>.Cons(
              new Tuple<string, string>("X-API-AuthText", encoded2),
              FSharpList<Tuple<string, string>>.Empty));
        }
      }


      var headers =
          ListModule.Append(
            FSharpList<Tuple<string, string>>
              .Cons(

                new Tuple<string, string>("Authorization", string.Concat("Basic ", encoded)),
                wAccHs),
            ListModule.Append(
              commonHeaders(OptionModule.Map<Tuple<string, string>, string>(new AccountIdSelector(), accOpt)),
              tasso != null && fsa
                ? FSharpList<Tuple<string, string>>
                    .Cons(
                      new Tuple<string, string>("X-TASSO", tasso.Value),
                      FSharpList<Tuple<string, string>>.Empty
                      )
                : FSharpList<Tuple<string, string>>.Empty));
      logF.Invoke(LogType.LTINFO, "didHeaders");

      // Each run of the returned async calls LoginDelayedAsync.Invoke again and reuses the same
      // header list, including its request id and timestamp.
      return
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>(
          new LoginDelayedAsync(client, fsa, headers));
    }
    /// <summary>
    /// Headers sent with every call: the app's User-Agent and a fresh request id naming the
    /// account (or the open user).
    /// </summary>
    public static FSharpList<Tuple<string, string>> commonHeaders(FSharpOption<string> accOpt)
    {
      // User-Agent comes first, then the pair from CreateRequestIdPair; a new pair is made on
      // every call.
      return FSharpList<Tuple<string, string>>.Cons(
        new Tuple<string, string>("User-Agent", Model.Environment.userAgent),
        FSharpList<Tuple<string, string>>.Cons(CreateRequestIdPair(accOpt), FSharpList<Tuple<string, string>>.Empty));
    }

    /// <summary>
    /// Takes the account id out of an (account, password) pair.
    /// </summary>
    [Serializable]
    internal sealed class AccountIdSelector : FSharpFunc<Tuple<string, string>, string>
    {
      public override string Invoke(Tuple<string, string> acc) => acc.Item1;
    }

    /// <summary>
    /// The sign-in itself: POST "Token" with the headers built by tokenReq. A 2xx body is parsed
    /// with logResParser; any other status is classified by toErrType; an exception goes to
    /// ToLoginResultAsync.
    /// </summary>
    [Serializable]
    internal sealed class LoginDelayedAsync : FSharpFunc<Unit, FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>>
    {
      public HttpClient client;
      public bool fsa;
      public FSharpList<Tuple<string, string>> headers;

      internal LoginDelayedAsync(HttpClient client, bool fsa, FSharpList<Tuple<string, string>> headers)
      {
        this.client = client;
        this.fsa = fsa;
        this.headers = headers;
      }

      public override FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>> Invoke(Unit unitVar)
      {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // Delayed so that a request that fails while it is being built (a bad header) also ends in
        // ToLoginResultAsync and the caller gets a reply.
        var handled = builder.Delay(FSharpFunc<Unit, FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>>.FromConverter(_ => builder.Bind(reqAsStr(client, headers, HttpMethod.Post, new Uri("Token", UriKind.Relative), null), FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, string>, FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>>.FromConverter(r =>
        {
          MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>> res;
          // Any non-2xx status skips body parsing; toErrType classifies it from the response and
          // its body text.
          if (!r.Item1.IsSuccessStatusCode)
          {
            res = MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.NewError(toErrType(r.Item1, r.Item3));
          }
          else
          {
            // A body that is not valid JSON makes DeserializeObject throw. That throw happens
            // inside the delayed block, so TryWith below turns it into a login result instead of
            // letting it escape.
            var parsed = JsonParseUtil.runParser(logResParser(fsa), Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(r.Item3));
            if (parsed is JsonParseUtil.JsonParseResult<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, string>>.JParseSuccess ok)
            {
              // The parser itself can report a server-side refusal as an inner Error; only an
              // inner Success yields LoginData.
              if (ok.Item1 is MELSALIN.Common.CommonUtil.ResultCommon<LoginData, string>.Success suc)
              {
                res = MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.NewSuccess(suc.item);
              }
              else
              {
                // An inner Error keeps the server's text but is always typed RETOther, so callers
                // cannot tell it apart by type from other non-HTTP failures.
                var err = (MELSALIN.Common.CommonUtil.ResultCommon<LoginData, string>.Error)ok.Item1;
                res = MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(ReqErrType.RETOther, err.item));
              }
            }
            else
            {
              // JSON that parses but does not fit logResParser is logged with the raw body and
              // reported with the generic retry text.
              logF.Invoke(LogType.LTWARN, "login parse err j=" + r.Item3);
              res = MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(ReqErrType.RETOther, ErrorDef.errRetryOrOther));
            }
          }
          return builder.Return(res);
        }))));
        // TryWith wraps the whole delayed request, so transport errors, timeouts and parse
        // exceptions all go through ToLoginResultAsync.
        return builder.TryWith(handled, FSharpFunc<Exception, FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>>.FromConverter(ToLoginResultAsync));
      }
    }

    /// <summary>
    /// Creates the client every request uses. The handler comes from the registered
    /// IHttpClientHandlerFactory, so platform-specific handler settings apply before gzip, the base
    /// address and the timeout are set here.
    /// </summary>
    public static HttpClient toClient(string uri
      )
    {
      var handler =
        ((IHttpClientHandlerFactory)MELSALIN.Services.resolveByType(typeof(IHttpClientHandlerFactory)))
          .GetHttpClientHandler();

      // Gzip decompression on the handler matches the Accept-Encoding header below, so response
      // bodies arrive already decompressed.
      handler.AutomaticDecompression = DecompressionMethods.GZip;
      var client =
        new HttpClient(handler)
        {
          BaseAddress = new Uri(uri),
          Timeout = TimeSpan.FromMilliseconds(Model.Environment._requestTimeout)
        };
      client.DefaultRequestHeaders.Add("Accept", "application/json, text/x-tick, application/xml");
      client.DefaultRequestHeaders.Add("Accept-Encoding", "gzip");

      return client;
    }

    /// <summary>
    /// The hash is seeded with the case number (0 for RMReq, which is also the default for any tag
    /// other than 1 to 3). Each field is then mixed in by adding it to the running value shifted
    /// left 6 and right 2, plus a constant. Strings hash null as 0, and other fields use the
    /// supplied comparer.
    /// </summary>
    internal static int GetRestMsgHash(IEqualityComparer comp, RestMsg @this, Unit unitVar)
    {
      int num;
      switch (@this.Tag)
      {
        default:
          {
            var rMReq = (RestMsg.RMReq)@this;
            num = 0;
            // Fields are mixed from last to first, and the order matters: swapping two steps
            // changes every hash. It must stay in step with the fields compared by the equality
            // methods below.
            num = -1640531527 + ((rMReq._fromSharedASP ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rMReq.item6) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((rMReq._asPoll ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rMReq._bodyOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((rMReq._qParam?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((rMReq._req?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rMReq.item1) + ((num << 6) + (num >> 2)));
            break;
          }
        case 1:
          {
            var rMLogin = (RestMsg.RMLogin)@this;
            num = 1;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rMLogin.item4) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((rMLogin._pass?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((rMLogin._userId?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rMLogin._accOpt) + ((num << 6) + (num >> 2)));
            break;
          }
        case 2:
          {
            var rMNewToken = (RestMsg.RMNewToken)@this;
            num = 2;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rMNewToken._tokenOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((rMNewToken._oldToken?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            break;
          }
        case 3:
          {
            var rMGetToken = (RestMsg.RMGetToken)@this;
            num = 3;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rMGetToken.item) + ((num << 6) + (num >> 2)));
            break;
          }
      }
      return num;
    }

    /// <summary>
    /// Compares field by field with the supplied comparer, stopping at the first difference.
    /// </summary>
    internal static bool RestMsgEqualsWithComparer(RestMsg @this, RestMsg that, IEqualityComparer comp, Unit unitVar)
    {
      switch (@this.Tag)
      {
        default:
          {
            var rMReq = (RestMsg.RMReq)@this;
            // The other message is cast to the same case without checking its tag, so callers must
            // have already matched tags; a different case throws InvalidCastException.
            var rMReq2 = (RestMsg.RMReq)that;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rMReq.item1, rMReq2.item1)
              && string.Equals(rMReq._req, rMReq2._req)
              && string.Equals(rMReq._qParam, rMReq2._qParam)
              && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rMReq._bodyOpt, rMReq2._bodyOpt)
              && rMReq._asPoll == rMReq2._asPoll
              && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rMReq.item6, rMReq2.item6)
              && rMReq._fromSharedASP == rMReq2._fromSharedASP;
          }
        case 1:
          {
            var rMLogin = (RestMsg.RMLogin)@this;
            var rMLogin2 = (RestMsg.RMLogin)that;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rMLogin._accOpt, rMLogin2._accOpt)
              && string.Equals(rMLogin._userId, rMLogin2._userId)
              && string.Equals(rMLogin._pass, rMLogin2._pass)
              && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rMLogin.item4, rMLogin2.item4);
          }
        case 2:
          {
            var rMNewToken = (RestMsg.RMNewToken)@this;
            var rMNewToken2 = (RestMsg.RMNewToken)that;
            return string.Equals(rMNewToken._oldToken, rMNewToken2._oldToken)
              && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rMNewToken._tokenOpt, rMNewToken2._tokenOpt);
          }
        case 3:
          {
            var rMGetToken = (RestMsg.RMGetToken)@this;
            var rMGetToken2 = (RestMsg.RMGetToken)that;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rMGetToken.item, rMGetToken2.item);
          }
      }
    }

    /// <summary>
    /// Same field comparisons as RestMsgEqualsWithComparer, but using F# equivalence-relation
    /// equality instead of a supplied comparer. It has the same requirement that both messages
    /// share a case.
    /// </summary>
    internal static bool RestMsgEquals(RestMsg @this, RestMsg obj, Unit unitVar)
    {
      switch (@this.Tag)
      {
        default:
          {
            var rMReq = (RestMsg.RMReq)@this;
            var rMReq2 = (RestMsg.RMReq)obj;
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rMReq.item1, rMReq2.item1)
              && string.Equals(rMReq._req, rMReq2._req)
              && string.Equals(rMReq._qParam, rMReq2._qParam)
              && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rMReq._bodyOpt, rMReq2._bodyOpt)
              && rMReq._asPoll == rMReq2._asPoll
              && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rMReq.item6, rMReq2.item6)
              && rMReq._fromSharedASP == rMReq2._fromSharedASP;
          }
        case 1:
          {
            var rMLogin = (RestMsg.RMLogin)@this;
            var rMLogin2 = (RestMsg.RMLogin)obj;
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rMLogin._accOpt, rMLogin2._accOpt)
              && string.Equals(rMLogin._userId, rMLogin2._userId)
              && string.Equals(rMLogin._pass, rMLogin2._pass)
              && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rMLogin.item4, rMLogin2.item4);
          }
        case 2:
          {
            var rMNewToken = (RestMsg.RMNewToken)@this;
            var rMNewToken2 = (RestMsg.RMNewToken)obj;
            return string.Equals(rMNewToken._oldToken, rMNewToken2._oldToken)
              && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rMNewToken._tokenOpt, rMNewToken2._tokenOpt);
          }
        case 3:
          {
            var rMGetToken = (RestMsg.RMGetToken)@this;
            var rMGetToken2 = (RestMsg.RMGetToken)obj;
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rMGetToken.item, rMGetToken2.item);
          }
      }
    }


    /// <summary>
    /// Turns a request name into a relative path. An optional "prefix:name" form adds a leading
    /// directory. For example "abc:Foo" with q "x=1" gives "abc/Message/Foo?x=1", and "Foo" with an
    /// empty q gives "Message/Foo".
    /// </summary>
    [CompilationArgumentCounts(new[] { 1, 1 })]
    public static string toUri(string r, string q)
    {
      // Only the first two parts of the split are used, so in "a:b:c" the "c" is dropped; a name
      // without ':' is used whole with no prefix.
      string[] spl = r.Split(':');
      Tuple<string, string> restPath_req
        = spl.Length >= 2
          ? new Tuple<string, string>(spl[0] + "/", spl[1])
          : new Tuple<string, string>("", r);
      var req = restPath_req.Item2;
      var restPath = restPath_req.Item1;

      var dirC =
        ListModule.Exists<string>(new ContainsPredicate(req), FSharpList<string>.Empty)
          ? "MessageTest/"
          : "Message/";

      // A null or empty query adds no '?'; otherwise the query is appended as given, with no
      // escaping.
      return restPath + dirC + (string.IsNullOrEmpty(q) ? req : req + "?" + q);
    }

    /// <summary>
    /// Turns a failed ReqParseRes into text for the user. HTTP errors show the server's message,
    /// and parse errors are logged and replaced by the generic retry text.
    /// </summary>
    public static string rprErrToS<T>(ReqParseRes<T> res)
    {
      if (res is ReqParseRes<T>.RPRParseErr parseErr)
      {
        string text = parseErr.errorText;
        logF.Invoke(LogType.LTERR, text);
        return ErrorDef.errRetryOrOther;
      }
      if (res is ReqParseRes<T>.RPRHttpErr httpErr)
      {
        return httpErr.item.Item2;
      }
      // A success passed here is not an error; it is logged with its %A form and still answered
      // with the generic retry text.
      string desired =
        PrintfModule.PrintFormatToStringThen<FSharpFunc<ReqParseRes<T>, string>>(
          new PrintfFormat<FSharpFunc<ReqParseRes<T>, string>, Unit, string, string, ReqParseRes<T>>(
            "rprErrToS .res isn't RPRError.=%A"))
          .Invoke(res);
      logF.Invoke(LogType.LTERR, desired);
      return ErrorDef.errRetryOrOther;
    }

    public static string rprErrToStartupBtnS<T>(ReqParseRes<T> res)
    {
      // Only an HTTP error whose ReqErrType has tag 1 gets "OK"; every other result, success
      // included, gets the other label.
      if (res is ReqParseRes<T>.RPRHttpErr rPRHttpErr && rPRHttpErr.item.Item1.Tag == 1)
      {
        return "OK";
      }
      return "再試行";
    }

    /// <summary>
    /// Maps a request result to a ReqParseRes. HTTP errors keep their type and text as RPRHttpErr,
    /// and a JSON body goes through the parser to RPRSuccess or RPRParseErr.
    /// </summary>
    [CompilationArgumentCounts(new[] { 1, 1 })]
    public static ReqParseRes<T> parseReqRes<T, TJson>(JsonParseUtil.JsonParser<T> parser, MELSALIN.Common.CommonUtil.ResultCommon<TJson, Tuple<ReqErrType, string>> rr) where TJson : JToken
    {
      if (rr is MELSALIN.Common.CommonUtil.ResultCommon<TJson, Tuple<ReqErrType, string>>.Error errRes)
      {
        var errText = errRes.item.Item2;
        var errType = errRes.item.Item1;
        return ReqParseRes<T>.NewRPRHttpErr(new Tuple<ReqErrType, string>(errType, errText));
      }
      var okRes = (MELSALIN.Common.CommonUtil.ResultCommon<TJson, Tuple<ReqErrType, string>>.Success)rr;
      var j = okRes.item;
      // The parser function is called directly on the token. Anything not a JParseError is cast to
      // JParseSuccess, so exactly those two outcomes are expected.
      var pRes = parser.item.Invoke(j);
      if (pRes is JsonParseUtil.JsonParseResult<T>.JParseError)
      {
        var pErr = (JsonParseUtil.JsonParseResult<T>.JParseError)pRes;
        return ReqParseRes<T>.NewRPRParseErr(pErr.item1);
      }
      else
      {
        var pOk = (JsonParseUtil.JsonParseResult<T>.JParseSuccess)pRes;
        return ReqParseRes<T>.NewRPRSuccess(pOk.item1);
      }
    }
    /// <summary>
    /// event token state has changed, token update request maybe allowed.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpEvent<FSharpOption<string>> _curTokenOptEvt
    {
      get
      {
        // The event object lives in ServiceRegistry.StatusChanged, so this property and any other
        // reader of that field share one event.
        return global::Trading.Orders.ServiceRegistry.StatusChanged;
      }
      set
      {
        global::Trading.Orders.ServiceRegistry.StatusChanged = value;
      }
    }

    public static void subCurTokenOptEvt(Action<FSharpOption<string>> f)
    {
      var opF = FuncConvert.FromAction(f);
      // Subscribes to the Publish of the event held right now. If the setter later replaces the
      // event, this handler stays on the old one and gets no new firings.
      CommonExtensions.AddToObservable(_curTokenOptEvt.Publish, opF);
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpSet<string> pollReqs
    {
      get
      {
        // The set and list of request names below both read ServiceRegistry fields, with no copy
        // made here.
        return global::Trading.Orders.ServiceRegistry.PageNameSet;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpList<string> ReqNameList
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.PageNameList;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static string accUId
    {
      get
      {
        // Both user-group ids are read and written straight through to ServiceRegistry, so a set
        // here is seen by every other reader of those fields.
        return global::Trading.Orders.ServiceRegistry.NormalUserGroup;
      }
      set
      {
        global::Trading.Orders.ServiceRegistry.NormalUserGroup = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static string openUId
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.OpenUserGroup;
      }
      set
      {
        global::Trading.Orders.ServiceRegistry.OpenUserGroup = value;
      }
    }

    /// <summary>
    /// Handles a request that got a non-2xx response. Either way the caller's reply channel gets an
    /// answer or the request is queued again. The request fields are passed in so they can be
    /// re-posted unchanged.
    /// </summary>
    internal static FSharpAsync<Unit> HandleRequestFailure(
      FSharpFunc<Unit, Unit> unAuthEvtF,
      FSharpMailboxProcessor<RestMsg> mbox,
      bool isAccUser,
      string t,
      HttpMethod m,
      string r,
      string qP,
      FSharpOption<string> bOpt,
      bool asPoll,
      FSharpAsyncReplyChannel<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> rep,
      bool fromSharedASP,
      HttpResponseMessage resp,
      HttpStatusCode hCode,
      string c,
      Unit unitVar)
    {
      var Pair = toErrType(resp, c);
      var s = Pair.Item2;
      ReqErrType errType = Pair.Item1;
      // ReqErrType tag 2 is the case that triggers token renewal; every other type is logged and
      // replied to below.
      if (errType.Tag == 2)
      {
        // The renewal message carries the failed token t and None, and it is posted before any
        // re-post. A mailbox handles messages in arrival order, so the new token is sought before
        // the request runs again.
        mbox.Post(RestMsg.NewRMNewToken(t, null));
        if (isAccUser)
        {
          // For an account user the error goes straight back to the caller, with no retry.
          rep.Reply(MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(errType, s)));
        }
        else
        {
          // For other users the same request is re-posted with the original reply channel, so the
          // caller keeps waiting and gets the retried result instead of this error.
          mbox.Post(RestMsg.NewRMReq(m, r, qP, bOpt, asPoll, rep, fromSharedASP));
        }
        // The unauthorised callback runs after the mailbox posts, in both branches.
        unAuthEvtF.Invoke(null);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      // The log line holds the status code, request name, query and the body pretty-printed as
      // JSON where possible.
      string s4 =
        PrintfModule.PrintFormatToStringThen<FSharpFunc<HttpStatusCode, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(
          new PrintfFormat<FSharpFunc<HttpStatusCode, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<HttpStatusCode, string, string, string>>(
            "req failed hCode=%A\n  req=%s %s\n  j=%s\n"))
          .Invoke(hCode).Invoke(r).Invoke(qP).Invoke(JsonUtil.FormatJsonOr(c));
      logF.Invoke(LogType.LTERR, s4);
      rep.Reply(MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(errType, s)));
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
}
