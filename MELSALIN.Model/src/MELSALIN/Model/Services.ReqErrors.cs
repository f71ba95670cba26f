/*
 * Turns failed REST calls into error replies, serves canned responses from two registry-backed
 * tables, and defines the request exception and error-kind union those paths use.
 * HandleRequestError is the branch point: a non-timeout WebException is logged and answered with a
 * web-error reply, a ReqException is handed to HandleRequestFailure with its status, response and
 * body, and anything else is logged and answered with a generic error. StartRequest and the two
 * delayed helpers wrap closures in F# async workflows; StartRequest starts its workflow at once,
 * while the others return it for the caller to run. find checks the error list before the JSON
 * map, and it moves a per-key cursor through the JSON producers on each hit. The small FSharpFunc
 * classes are formatting and parser-building closures for JSON fields.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;
using System.Net.Http;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
namespace MELSALIN.Model
{
  public static partial class Services
  {
    /// <summary>
    /// Classifies a failed request. Every path either replies on rep itself or delegates to
    /// HandleRequestFailure, so the caller waiting on rep always gets an answer.
    /// </summary>
    internal static FSharpAsync<Unit> HandleRequestError(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, bool isAccUser, string t, HttpMethod m, string r, string qP, FSharpOption<string> bOpt, bool asPoll, FSharpAsyncReplyChannel<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> rep, bool fromSharedASP, Exception error)
    {
      // FindWebException searches error for a WebException, so a wrapped one can still take the
      // web-error branch.
      FSharpOption<WebException> webError = FindWebException(error);
      // Timeouts are excluded here. A timed-out WebException is not a ReqException, so it falls to
      // the generic branch at the end and is answered as RETOther rather than RETWebErr.
      if (webError != null && webError.Value.Status != WebExceptionStatus.Timeout)
      {
        MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, webError.Value.ToString());
        // The reply carries RETWebErr and a fixed user-facing message, not the exception text,
        // which only goes to the error log.
        rep.Reply(MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(ReqErrType.RETWebErr, "インターネットに接続できません。接続環境をご確認ください。")));
        // The reply has already been sent, so the returned workflow does nothing when run.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      ReqException reqError = error as ReqException;
      if (reqError != null)
      {
        // A ReqException carries the HTTP response, status code and body text, and all three are
        // forwarded with the original request arguments so HandleRequestFailure can act on them.
        return HandleRequestFailure(unAuthEvtF, mbox, isAccUser, t, m, r, qP, bOpt, asPoll, rep, fromSharedASP, reqError.resp, reqError.hCode, reqError.content, null);
      }
      MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, error.ToString());
      // Any other exception is logged in full and reported as RETOther with the shared
      // ErrorDef.errRetryOrOther message.
      rep.Reply(MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(ReqErrType.RETOther, ErrorDef.errRetryOrOther)));
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    /// <summary>
    /// Logs at info level, not error, and yields d unchanged as an async result. It suits callers
    /// that treat the failure as recoverable and keep the earlier RestData.
    /// </summary>
    internal static FSharpAsync<RestData> LogAndReturnRestData(RestData d, Exception error)
    {
      MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, error.ToString());
      return AsyncPrimitives.MakeAsync<RestData>(new CompleteWithRestData(d));
    }

    /// <summary>
    /// Nothing runs when this is called; the login attempt built from d, the optional account pair,
    /// the credentials and the optional reply channel only starts when the returned async is run.
    /// </summary>
    internal static FSharpAsync<RestData> DelayedLogin(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, RestData d, FSharpOption<Tuple<string, string>> accOpt, string userId, string pass, FSharpOption<FSharpAsyncReplyChannel<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>> repOpt)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<RestData>(new DelayedLoginAttempt(d, accOpt, userId, pass, repOpt));
    }

    /// <summary>
    /// Fire-and-forget: it returns before the request runs, and the outcome reaches the caller only
    /// through rep. No cancellation token is supplied, so the started workflow cannot be cancelled
    /// from here.
    /// </summary>
    internal static void StartRequest(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, FSharpOption<string> accOpt, bool isAccUser, string t, HttpClient c, HttpMethod m, string r, string qP, FSharpOption<string> bOpt, bool asPoll, FSharpAsyncReplyChannel<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> rep, bool fromSharedASP)
    {
      // The body is turned into HttpContent only when bOpt is Some; None stays None, so requests
      // without a body send no content.
      FSharpOption<HttpContent> content = OptionModule.Map<string, HttpContent>(new BodyContentFactory(), bOpt);
      // The prepared content and the raw bOpt are both passed on.
      FSharpAsync<Unit> request = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new PrepareRequestAsync(unAuthEvtF, mbox, accOpt, isAccUser, t, c, m, r, qP, bOpt, asPoll, rep, fromSharedASP, content));
      FSharpAsync.Start(request, FSharpOption<CancellationToken>.None);
    }

    /// <summary>
    /// Builds a curried login function bound to unAuthEvtF and mbox and gives it to
    /// AuthenticatedRestCall, which can then log in as part of the call. The work is delayed, so it
    /// starts only when the caller runs the result.
    /// </summary>
    internal static FSharpAsync<T> DelayedRequestAsync<T>(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, RestData d)
    {
      FSharpFunc<RestData, FSharpFunc<FSharpOption<Tuple<string, string>>, FSharpFunc<string, FSharpFunc<string, FSharpFunc<FSharpOption<FSharpAsyncReplyChannel<MELSALIN.Common.CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>>, FSharpAsync<RestData>>>>>> login = new AsyncLoginClosure(unAuthEvtF, mbox);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<T>(new AuthenticatedRestCall<T>(unAuthEvtF, mbox, d, login));
    }

    /// <summary>
    /// Maps a (request, query parameter) pair to a cursor index and an array of JSON producers.
    /// Storage lives in ServiceRegistry.ArgumentBindings, so the setter replaces the shared map for
    /// every reader, and find writes through it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpMap<Tuple<string, string>, Tuple<int, Func<string>[]>> reqToJsonsMap
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.ArgumentBindings;
      }
      set
      {
        global::Trading.Orders.ServiceRegistry.ArgumentBindings = value;
      }
    }

    /// <summary>
    /// Pairs of (request, query parameter) with a string. find only tests whether a key is present
    /// and never reads the string.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<Tuple<Tuple<string, string>, string>> reqToErrors
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.PendingBindings;
      }
      set
      {
        global::Trading.Orders.ServiceRegistry.PendingBindings = value;
      }
    }

    /// <summary>
    /// Ordinal, case-sensitive match on both parts. Two null values count as equal, so a null query
    /// parameter matches only another null.
    /// </summary>
    internal static bool MatchesRequest(string req, string qParam, string otherReq, string otherQParam)
    {
      return string.Equals(req, otherReq) && string.Equals(qParam, otherQParam);
    }

    /// <summary>
    /// Gives one of three results. Some(Error RETOther with an empty message) if the key is in
    /// reqToErrors, Some(Success json) if it is in reqToJsonsMap, or None if it is in neither.
    /// </summary>
    public static FSharpOption<MELSALIN.Common.CommonUtil.ResultCommon<string, Tuple<ReqErrType, string>>> find(string req, string qParam)
    {
      // The error list is checked first, so a key present in both tables always yields the error
      // and never advances the JSON cursor.
      if (ListModule.TryFind<Tuple<Tuple<string, string>, string>>(new RequestMatchPredicate(req, qParam), reqToErrors) != null)
      {
        return FSharpOption<MELSALIN.Common.CommonUtil.ResultCommon<string, Tuple<ReqErrType, string>>>.Some(MELSALIN.Common.CommonUtil.ResultCommon<string, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(ReqErrType.RETOther, "")));
      }
      FSharpOption<Tuple<int, Func<string>[]>> entry = MapModule.TryFind<Tuple<string, string>, Tuple<int, Func<string>[]>>(new Tuple<string, string>(req, qParam), reqToJsonsMap);
      if (entry != null)
      {
        Func<string>[] jsons = entry.Value.Item2;
        int index = entry.Value.Item1;
        // The cursor wraps round. With 3 producers, index 0 gives next 1, 1 gives 2, and 2 gives
        // 0; with one producer it stays at 0. An empty array gives next 0, but indexing it then
        // throws IndexOutOfRangeException.
        int next = index < jsons.Length - 1 ? index + 1 : 0;
        // The advanced cursor is stored before the producer runs, so a producer that throws still
        // moves the key on to its next entry. Map.Add replaces the existing entry for the same
        // key.
        reqToJsonsMap = reqToJsonsMap.Add(new Tuple<string, string>(req, qParam), new Tuple<int, Func<string>[]>(next, jsons));
        // The producer at the old index is the one invoked, so the first call for a key returns
        // the entry at its starting index.
        string json = jsons[index].Invoke();
        return FSharpOption<MELSALIN.Common.CommonUtil.ResultCommon<string, Tuple<ReqErrType, string>>>.Some(MELSALIN.Common.CommonUtil.ResultCommon<string, Tuple<ReqErrType, string>>.NewSuccess(json));
      }
      // A null option is F# None: no canned outcome exists for this request.
      return null;
    }

    [CompilationMapping(SourceConstructFlags.Exception)]
    [Serializable]
    public class ReqException : Exception, IStructuralEquatable
    {
      /// <summary>
      /// Backing fields for hCode, resp and content. They are set only by the three-argument
      /// constructor.
      /// </summary>
      internal HttpStatusCode statusCodeValue;
      internal HttpResponseMessage responseValue;
      internal string contentValue;

      /// <summary>
      /// Holds the status code, response and body text of a failed HTTP call. HandleRequestError
      /// unpacks all three.
      /// </summary>
      public ReqException(HttpStatusCode hCode, HttpResponseMessage resp, string content) : base()
{
this.statusCodeValue = hCode;
this.responseValue = resp;
this.contentValue = content;
}
      /// <summary>
      /// Leaves the status at its zero value and the response and content null.
      /// </summary>
      public ReqException() : base()
{
}
      /// <summary>
      /// Only base Exception data is read from info; the three fields stay at their defaults after
      /// deserialization.
      /// </summary>
      protected ReqException(SerializationInfo info, StreamingContext context) : base(info,
      context)
{
}

      /// <summary>
      /// The hCode, resp and content accessors are read-only, so the values are fixed once
      /// constructed.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public HttpStatusCode hCode
      {
        get
        {
          return statusCodeValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public HttpResponseMessage resp
      {
        get
        {
          return responseValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public string content
      {
        get
        {
          return contentValue;
        }
      }

      /// <summary>
      /// Folds content, then resp, then hCode into num, each step adding the field hash to shifted
      /// copies of the running value. A null content adds 0, and the order matters because changing
      /// it changes every hash.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        var num = 0;
        num = -1640531527 + ((!(content == null) ? this.content.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<HttpResponseMessage>(comp, this.resp) + ((num << 6) + (num >> 2)));
        num = -1640531527 + ((int)(this.hCode) + ((num << 6) + (num >> 2)));
        return num;
      }

      /// <summary>
      /// Uses the F# generic comparer, so the response is hashed by the same rules the
      /// parameterless Equals uses.
      /// </summary>
      public override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// True only for another ReqException with the same status, responses equal under comp, and
      /// ordinally equal content. The base Exception message and stack are not compared.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        Exception inst = obj as Exception;
        if (inst == null)
        {
          return false;
        }
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ReqException>(inst))
        {
          return false;
        }
        ReqException other = (ReqException)inst;
        return this.hCode == other.hCode
          && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<HttpResponseMessage>(comp, this.resp, other.resp)
          && string.Equals(this.content, other.content);
      }

      /// <summary>
      /// Same field checks as the comparer overload, but responses are compared with F# ER equality
      /// instead of a supplied comparer.
      /// </summary>
      public bool Equals(Exception obj)
      {
        if (obj == null)
        {
          return false;
        }
        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ReqException>(obj))
        {
          return false;
        }
        ReqException other = (ReqException)obj;
        return this.hCode == other.hCode
          && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<HttpResponseMessage>(this.resp, other.resp)
          && string.Equals(this.content, other.content);
      }

      /// <summary>
      /// Non-exceptions give false; anything else goes to Equals(Exception), which rejects other
      /// exception types.
      /// </summary>
      public override bool Equals(object obj)
      {
        Exception inst = obj as Exception;
        if (inst == null)
        {
          return false;
        }
        return this.Equals(inst);
      }
    }

    /// <summary>
    /// Renders a token as text, giving "" for null. Formattable tokens are written with the
    /// invariant culture, so numbers and dates do not vary with the machine's locale, and other
    /// tokens fall back to ToString.
    /// </summary>
    [Serializable]
    internal sealed class JTokenStringFormatter : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenStringFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        if (value == null)
        {
          return "";
        }
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Same body as JTokenStringFormatter. GuidFieldParser uses this one to read the "guid" field.
    /// </summary>
    [Serializable]
    internal sealed class JTokenInvariantFormatter : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenInvariantFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        if (value == null)
        {
          return "";
        }
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Continuation for GuidFieldParser. It ignores input except the parsed guid and returns a
    /// parser that succeeds with (name, guid).
    /// </summary>
    [Serializable]
    internal sealed class GuidPairBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>>
    {
      /// <summary>
      /// The name captured when the parser was built; it becomes the first item of the pair.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string name;

      [DebuggerNonUserCode]
      internal GuidPairBuilder(string name)
      {
        this.name = name;
      }

      public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string guid)
      {
        return JsonParseUtil.jparser.Return<Tuple<string, string>>(new Tuple<string, string>(name, guid));
      }
    }

    /// <summary>
    /// Builds, for a given name, a parser that reads the "guid" field as invariant text and pairs
    /// it with that name. For name "a" and a guid field "x", the result is ("a", "x").
    /// </summary>
    [Serializable]
    internal sealed class GuidFieldParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>>
    {
      [DebuggerNonUserCode]
      internal GuidFieldParser()
      {
      }

      public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string name)
      {
        return JsonParseUtil.jparser.Bind<string, Tuple<string, string>>(JsonParseUtil.atAs<string>("guid", new JTokenInvariantFormatter()), new GuidPairBuilder(name));
      }
    }

    /// <summary>
    /// Same body as JTokenStringFormatter.
    /// </summary>
    [Serializable]
    internal sealed class JTokenTextConverter : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenTextConverter()
      {
      }

      public override string Invoke(JToken value)
      {
        if (value == null)
        {
          return "";
        }
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Same body as JTokenStringFormatter. ErrorDescriptionParser uses this one for
    /// "error_description".
    /// </summary>
    [Serializable]
    internal sealed class JTokenValueFormatter : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenValueFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        if (value == null)
        {
          return "";
        }
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Continuation that pairs the error string captured at construction with the optional
    /// description just parsed.
    /// </summary>
    [Serializable]
    internal sealed class ErrorDescriptionPairBuilder : FSharpFunc<FSharpOption<string>, JsonParseUtil.JsonParser<Tuple<string, FSharpOption<string>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string error;

      [DebuggerNonUserCode]
      internal ErrorDescriptionPairBuilder(string error)
      {
        this.error = error;
      }

      public override JsonParseUtil.JsonParser<Tuple<string, FSharpOption<string>>> Invoke(FSharpOption<string> description)
      {
        return JsonParseUtil.jparser.Return<Tuple<string, FSharpOption<string>>>(new Tuple<string, FSharpOption<string>>(error, description));
      }
    }

    /// <summary>
    /// Given an already-read error string, builds a parser that reads the optional
    /// "error_description" field and yields (error, description). Because atAsOpt is used, the
    /// description comes back as an option.
    /// </summary>
    [Serializable]
    internal sealed class ErrorDescriptionParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, FSharpOption<string>>>>
    {
      [DebuggerNonUserCode]
      internal ErrorDescriptionParser()
      {
      }

      public override JsonParseUtil.JsonParser<Tuple<string, FSharpOption<string>>> Invoke(string error)
      {
        return JsonParseUtil.jparser.Bind<FSharpOption<string>, Tuple<string, FSharpOption<string>>>(JsonParseUtil.atAsOpt<string>("error_description", new JTokenValueFormatter()), new ErrorDescriptionPairBuilder(error));
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class ReqErrType : IEquatable<ReqErrType>, IStructuralEquatable, IComparable<ReqErrType>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case number, 0 to 4, matching the constants in Tags. Comparison and equality work from it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// No case carries data, so each case is one shared instance and the static getters always
      /// return the same object for a case.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ReqErrType _unique_RETInvalidAcc = new ReqErrType(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ReqErrType _unique_RETWebErr = new ReqErrType(1);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ReqErrType _unique_RETUnAuth = new ReqErrType(2);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ReqErrType _unique_RETNotLogin = new ReqErrType(3);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly ReqErrType _unique_RETOther = new ReqErrType(4);
      /// <summary>
      /// Internal so that only the five singletons exist outside this assembly.
      /// </summary>
      [DebuggerNonUserCode]
      internal ReqErrType(int _tag)
      {
        this._tag = _tag;
      }
      /// <summary>
      /// The Tag values of the cases, for comparing with Tag.
      /// </summary>
      public static class Tags
      {
        /// <summary>
        /// These values must stay equal to the tags passed to the singleton constructors, since the
        /// IsX properties compare Tag against the same numbers.
        /// </summary>
        public const int RETInvalidAcc = 0;
        public const int RETWebErr = 1;
        public const int RETUnAuth = 2;
        public const int RETNotLogin = 3;
        public const int RETOther = 4;
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static ReqErrType RETInvalidAcc
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_RETInvalidAcc;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRETInvalidAcc
      {
        [DebuggerNonUserCode]
        get
        {
          // Each IsX property tests Tag against its case number rather than testing the instance
          // by reference.
          return Tag == 0;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static ReqErrType RETWebErr
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return _unique_RETWebErr;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRETWebErr
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static ReqErrType RETUnAuth
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get
        {
          return _unique_RETUnAuth;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRETUnAuth
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 2;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static ReqErrType RETNotLogin
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get
        {
          return _unique_RETNotLogin;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRETNotLogin
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 3;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static ReqErrType RETOther
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        get
        {
          return _unique_RETOther;
        }
      }
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRETOther
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 4;
        }
      }
      /// <summary>
      /// The case number passed to the constructor; it never changes after construction.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag;
        }
      }
    }
  }
}
