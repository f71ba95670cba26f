/*
 * Sends an order-related HTTP request and turns the reply into an `ExecResult` inside an F# async.
 * `RequestAsync` asks the rest requester for a computation, and `AsyncResultBind` chains that
 * computation into `ResponseToExecResult`. `ResponseToExecResult` maps transport errors, parse
 * errors or parsed values to a result, which `AsyncResultReturn` hands back without further
 * waiting. `ResponseResultMapper` decides from a response code whether the body is parsed as
 * success messages or read as an error carrying its `Message` text. `OrderSrc` is a five-case
 * tagged value, two of whose cases carry a side, with ordering, hashing and equality defined by
 * tag first and side second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MELSALIN.Common;
using CommonUtil = MELSALIN.Common.CommonUtil;
namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    internal sealed partial class JTokenToString : FSharpFunc<JToken, string>
    {
      /// <summary>
      /// Converts a JSON token to text; a null token yields "", and a token that implements
      /// `IFormattable` (such as a JSON value) is formatted with the invariant culture, so a number
      /// like 1.5 becomes "1.5" whatever the machine's culture is; other tokens fall back to their
      /// own `ToString`.
      /// </summary>
      public override string Invoke(JToken value)
      {
        object obj = (object) value;
        if (obj != null)
        {
          IFormattable formattable = obj as IFormattable;
          if (formattable != null)
            return formattable.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
          return obj.ToString();
        }
        return "";
      }
    }

    /// <summary>
    /// Continuation used on the error path of `ResponseResultMapper`: it keeps the response code
    /// and, once the message text has been read, yields a parser that always succeeds with an
    /// `ERError` made from that code, the message and a false flag, the same flag
    /// `ResponseToExecResult` sets to true only for unauthorized HTTP errors.
    /// </summary>
    [Serializable]
    internal sealed class ErrorResultBinder : FSharpFunc<string, JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string code;

      [DebuggerNonUserCode]
      internal ErrorResultBinder(string code)
      {
        this.code = code;
      }

      public override JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>> Invoke(string message)
      {
        return JsonParseUtil.jparser.Return<ExecResult<ORSuccessValue, ORErrorValue>>(ExecResult<ORSuccessValue, ORErrorValue>.NewERError(new ORErrorValue(this.code, message, false)));
      }
    }

    /// <summary>
    /// Chooses the parse path from the response code: the success parser runs only for accepted
    /// codes, and every other code becomes an error result, so this mapper is meant to be bound
    /// after reading the code field.
    /// </summary>
    [Serializable]
    internal sealed class ResponseResultMapper : FSharpFunc<string, JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>>>
    {
      /// <summary>
      /// When true, code "500001" is accepted as success in addition to "0".
      /// </summary>
      public bool allowInsider;
      public JsonParseUtil.JsonParser<OResMsgsVal> msgParser;

      [DebuggerNonUserCode]
      internal ResponseResultMapper(bool allowInsider, JsonParseUtil.JsonParser<OResMsgsVal> msgParser)
      {
        this.allowInsider = allowInsider;
        this.msgParser = msgParser;
      }

      /// <summary>
      /// Example: code "0" parses messages and wraps them as success; "500001" does the same only
      /// if `allowInsider` is set, otherwise it reads "Message" and gives `ERError("500001",
      /// message, false)`; a null code matches neither string and also takes the error path.
      /// </summary>
      public override JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>> Invoke(string code)
      {
        if (string.Equals(code, "0") || this.allowInsider && string.Equals(code, "500001"))
          return JsonParseUtil.jparser.Bind<OResMsgsVal, ExecResult<ORSuccessValue, ORErrorValue>>(this.msgParser, (FSharpFunc<OResMsgsVal, JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>>>) new OrderUtil.SuccessResultWrapper());
        // The message is read through `JTokenToString`, so a numeric or missing-value token still
        // becomes text rather than failing the parse.
        return JsonParseUtil.jparser.Bind<string, ExecResult<ORSuccessValue, ORErrorValue>>(JsonParseUtil.atAs<string>("Message", (FSharpFunc<JToken, string>) new OrderUtil.JTokenToString()), (FSharpFunc<string, JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>>>) new OrderUtil.ErrorResultBinder(code));
      }
    }

    /// <summary>
    /// Wraps a string-to-string function and forwards every call to it unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ComposedStringFunc : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunc;

      [DebuggerNonUserCode]
      internal ComposedStringFunc(FSharpFunc<string, string> innerFunc)
      {
        this.innerFunc = innerFunc;
      }

      public override string Invoke(string value)
      {
        return this.innerFunc.Invoke(value);
      }
    }

    /// <summary>
    /// Two-step string function: given an index it gets the inner function's string-to-string
    /// result and wraps it in `ComposedStringFunc`, so the final output equals what the inner
    /// function would return for the same index and string.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFunc : FSharpFunc<int, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<string, string>> innerCurriedFunc;

      [DebuggerNonUserCode]
      internal CurriedStringFunc(FSharpFunc<int, FSharpFunc<string, string>> innerCurriedFunc)
      {
        this.innerCurriedFunc = innerCurriedFunc;
      }

      public override FSharpFunc<string, string> Invoke(int index)
      {
        FSharpFunc<string, string> innerFunc = this.innerCurriedFunc.Invoke(index);
        return (FSharpFunc<string, string>) new OrderUtil.ComposedStringFunc(innerFunc);
      }
    }

    /// <summary>
    /// Async body that completes at once with the stored result by calling the activation's success
    /// continuation; no waiting or scheduling takes place.
    /// </summary>
    [Serializable]
    internal sealed class AsyncResultReturn<T> : FSharpFunc<AsyncActivation<ExecResult<T, ORErrorValue>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ExecResult<T, ORErrorValue> value;

      [DebuggerNonUserCode]
      internal AsyncResultReturn(ExecResult<T, ORErrorValue> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<ExecResult<T, ORErrorValue>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Second half of a request: receives the requester's outcome and always produces a completed
    /// async holding an `ExecResult`, never a faulted one for HTTP or parse failures.
    /// </summary>
    [Serializable]
    internal sealed class ResponseToExecResult<T> : FSharpFunc<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>, FSharpAsync<ExecResult<T, ORErrorValue>>>
    {
      public JsonParseUtil.JsonParser<ExecResult<T, ORErrorValue>> parser;

      [DebuggerNonUserCode]
      internal ResponseToExecResult(JsonParseUtil.JsonParser<ExecResult<T, ORErrorValue>> parser)
      {
        this.parser = parser;
      }

      /// <summary>
      /// Three outcomes are handled: an HTTP error, a body the parser rejects, or a parsed result
      /// passed through as is (which may itself be an `ERError` built by `ResponseResultMapper`).
      /// </summary>
      public override FSharpAsync<ExecResult<T, ORErrorValue>> Invoke(CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>> response)
      {
        ExecResult<T, ORErrorValue> execResult;
        if (response is CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>.Error)
        {
          string str = (response as CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>.Error).item.Item2;
          Services.ReqErrType reqErrType = (response as CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>.Error).item.Item1;
          string logMsg = "";
          // The error code is left empty, and the text comes from `rprErrToS`, with "<br/>", "<br
          // />" and the literal four characters backslash-r-backslash-n each replaced by a
          // newline, so "Bad<br/>request" becomes "Bad\nrequest"; the flag is true only when the
          // error type is `RETUnAuth`.
          execResult = ExecResult<T, ORErrorValue>.NewERError(new ORErrorValue(logMsg, Services.rprErrToS<object>(Services.ReqParseRes<object>.NewRPRHttpErr(new System.Tuple<Services.ReqErrType, string>(reqErrType, str))).Replace("<br/>", "\n").Replace("<br />", "\n").Replace("\\r\\n", "\n"), Services.ReqErrType.RETUnAuth.Equals((object) reqErrType, LanguagePrimitives.GenericEqualityComparer)));
        }
        else
        {
          // The parser's function is applied directly to the successful JSON token.
          JsonParseUtil.JsonParseResult<ExecResult<T, ORErrorValue>> jsonParseResult = this.parser.item.Invoke((response as CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>.Success).item);
          if (jsonParseResult is JsonParseUtil.JsonParseResult<ExecResult<T, ORErrorValue>>.JParseError)
          {
            string str = (jsonParseResult as JsonParseUtil.JsonParseResult<ExecResult<T, ORErrorValue>>.JParseError).item1;
            string logMsg = "";
            // Parse failures use the same text clean-up as HTTP errors, but the flag is always
            // false because no authorization problem is involved.
            execResult = ExecResult<T, ORErrorValue>.NewERError(new ORErrorValue(logMsg, Services.rprErrToS<object>(Services.ReqParseRes<object>.NewRPRParseErr(str)).Replace("<br/>", "\n").Replace("<br />", "\n").Replace("\\r\\n", "\n"), false));
          }
          else
            execResult = (jsonParseResult as JsonParseUtil.JsonParseResult<ExecResult<T, ORErrorValue>>.JParseSuccess).item1;
        }
        ExecResult<T, ORErrorValue> value = execResult;
        // Wraps the chosen result so callers can compose it with other async steps.
        return AsyncPrimitives.MakeAsync<ExecResult<T, ORErrorValue>>((FSharpFunc<AsyncActivation<ExecResult<T, ORErrorValue>>, AsyncReturn>) new OrderUtil.AsyncResultReturn<T>(value));
      }
    }

    /// <summary>
    /// Async body that runs the request computation and passes its outcome to the binder, using the
    /// caller's activation context so cancellation and continuations flow through.
    /// </summary>
    [Serializable]
    internal sealed class AsyncResultBind<T> : FSharpFunc<AsyncActivation<ExecResult<T, ORErrorValue>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>, FSharpAsync<ExecResult<T, ORErrorValue>>> binder;

      [DebuggerNonUserCode]
      internal AsyncResultBind(FSharpAsync<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>> computation, FSharpFunc<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>, FSharpAsync<ExecResult<T, ORErrorValue>>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<ExecResult<T, ORErrorValue>> ctxt)
      {
        return AsyncPrimitives.Bind<ExecResult<T, ORErrorValue>, CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Holds everything needed to issue one request (method, request path, JSON body, result parser
    /// and requester), and builds the async pipeline each time it is invoked with unit.
    /// </summary>
    [Serializable]
    internal sealed class RequestAsync<T> : FSharpFunc<Unit, FSharpAsync<ExecResult<T, ORErrorValue>>>
    {
      public HttpMethod m;
      public string req;
      public string bodyJ;
      public JsonParseUtil.JsonParser<ExecResult<T, ORErrorValue>> parser;
      /// <summary>
      /// The requester that performs the HTTP call; its result is either a JSON token or an error
      /// type with message.
      /// </summary>
      public Services.IRestRequester rReq;

      [DebuggerNonUserCode]
      internal RequestAsync(HttpMethod m, string req, string bodyJ, JsonParseUtil.JsonParser<ExecResult<T, ORErrorValue>> parser, Services.IRestRequester rReq)
      {
        this.m = m;
        this.req = req;
        this.bodyJ = bodyJ;
        this.parser = parser;
        this.rReq = rReq;
      }

      /// <summary>
      /// Each invocation asks the requester for a new computation and chains it into
      /// `ResponseToExecResult` with the stored parser, so the returned async yields an
      /// `ExecResult` for every outcome.
      /// </summary>
      public override FSharpAsync<ExecResult<T, ORErrorValue>> Invoke(Unit unitVar)
      {
        FSharpAsync<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>> computation = this.rReq.Request(this.m, this.req, "", this.bodyJ, false, (FSharpOption<bool>) null);
        FSharpFunc<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>, FSharpAsync<ExecResult<T, ORErrorValue>>> binder = (FSharpFunc<CommonUtil.ResultCommon<JToken, System.Tuple<Services.ReqErrType, string>>, FSharpAsync<ExecResult<T, ORErrorValue>>>) new OrderUtil.ResponseToExecResult<T>(this.parser);
        return AsyncPrimitives.MakeAsync<ExecResult<T, ORErrorValue>>((FSharpFunc<AsyncActivation<ExecResult<T, ORErrorValue>>, AsyncReturn>) new OrderUtil.AsyncResultBind<T>(computation, binder));
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class OrderSrc : IEquatable<OrderSrc>, IComparable<OrderSrc>, IComparable, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Case number: 0 `OSOPanel`, 1 `OS2Way`, 2 `OSBoard`, 3 `OSReplace`, 4 `OSDetail`; cases 1
      /// and 2 are the subclasses `TwoWaySource` and `OSBoard` that also hold a side.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      /// <summary>
      /// Cases with no data share one instance each, so their properties return the same object
      /// every time; equality still compares by tag, not by reference.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly OrderSrc _unique_OSOPanel = new OrderSrc(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly OrderSrc _unique_OSReplace = new OrderSrc(3);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly OrderSrc _unique_OSDetail = new OrderSrc(4);

      public static OrderSrc OSOPanel
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return OrderSrc._unique_OSOPanel;
        }
      }

      public bool IsOSOPanel
      {
        get
        {
          return this.Tag == 0;
        }
      }

      /// <summary>
      /// Creates a new instance on every call; two calls with the same side are equal and compare
      /// as 0, though they are different objects.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static OrderSrc NewOS2Way(BaseDef.Side _side)
      {
        return (OrderSrc) new OrderSrc.TwoWaySource(_side);
      }

      public bool IsOS2Way
      {
        get
        {
          return this.Tag == 1;
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static OrderSrc NewOSBoard(BaseDef.Side _side)
      {
        return (OrderSrc) new OrderSrc.OSBoard(_side);
      }

      public bool IsOSBoard
      {
        get
        {
          return this.Tag == 2;
        }
      }

      public static OrderSrc OSReplace
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get
        {
          return OrderSrc._unique_OSReplace;
        }
      }

      public bool IsOSReplace
      {
        get
        {
          return this.Tag == 3;
        }
      }

      public static OrderSrc OSDetail
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        get
        {
          return OrderSrc._unique_OSDetail;
        }
      }

      public bool IsOSDetail
      {
        get
        {
          return this.Tag == 4;
        }
      }

      public int Tag
      {
        get
        {
          return this._tag;
        }
      }

      [DebuggerNonUserCode]
      internal OrderSrc(int tag)
      {
        this._tag = tag;
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // Debugger display uses structured printing limited by the given format precision.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderSrc, string>>(new PrintfFormat<FSharpFunc<OrderSrc, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        // Text form uses F# structured printing, showing the case name and any side.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderSrc, string>>(new PrintfFormat<FSharpFunc<OrderSrc, string>, Unit, string, string, OrderSrc>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Ordering: null sorts before any value; different cases compare by tag difference
      /// (`OSOPanel` against `OSDetail` gives 0 - 4 = -4); the same side-carrying case compares the
      /// sides as integers; the same data-less case gives 0.
      /// </summary>
      public int CompareTo(OrderSrc obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int tag1 = this._tag;
            int tag2 = obj._tag;
            if (tag1 == tag2)
            {
              switch (this.Tag)
              {
                case 1:
                {
                  BaseDef.Side side1 = (this as OrderSrc.TwoWaySource)._side;
                  BaseDef.Side side2 = (obj as OrderSrc.TwoWaySource)._side;
                  if ((int) side1 < (int) side2)
                    return -1;
                  return (int) side1 > (int) side2 ? 1 : 0;
                }
                case 2:
                {
                  BaseDef.Side side1 = (this as OrderSrc.OSBoard)._side;
                  BaseDef.Side side2 = (obj as OrderSrc.OSBoard)._side;
                  if ((int) side1 < (int) side2)
                    return -1;
                  return (int) side1 > (int) side2 ? 1 : 0;
                }
                default:
                  break;
              }
              return 0;
            }
            // The sign of the tag difference is what matters; callers should not rely on its
            // magnitude.
            return tag1 - tag2;
          }
          return 1;
        }
        if (obj != null)
          return -1;
        return 0;
      }

      /// <summary>
      /// Casting means a non-`OrderSrc` argument throws `InvalidCastException` instead of returning
      /// a value.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((OrderSrc) obj);
      }

      /// <summary>
      /// Follows the same ordering as the one-argument overload, with the same cast behavior for
      /// arguments of another type.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        OrderSrc y = (OrderSrc) obj;
        if (this != null)
        {
          if ((OrderSrc) obj != null)
          {
            int tag1 = this._tag;
            int tag2 = y._tag;
            if (tag1 == tag2)
            {
              switch (this.Tag)
              {
                case 1:
                {
                  BaseDef.Side side1 = (this as OrderSrc.TwoWaySource)._side;
                  BaseDef.Side side2 = (y as OrderSrc.TwoWaySource)._side;
                  if ((int) side1 < (int) side2)
                    return -1;
                  return (int) side1 > (int) side2 ? 1 : 0;
                }
                case 2:
                {
                  BaseDef.Side side1 = (this as OrderSrc.OSBoard)._side;
                  BaseDef.Side side2 = (y as OrderSrc.OSBoard)._side;
                  if ((int) side1 < (int) side2)
                    return -1;
                  return (int) side1 > (int) side2 ? 1 : 0;
                }
                default:
                  break;
              }
              return 0;
            }
            return tag1 - tag2;
          }
          return 1;
        }
        if ((OrderSrc) obj != null)
          return -1;
        return 0;
      }

      /// <summary>
      /// Data-less cases hash to their tag (0, 3 or 4). The side cases start from their tag h and
      /// compute -1640531527 + side + (h &lt;&lt; 6) + (h &gt;&gt; 2); for example, `OS2Way` with a
      /// side whose integer value is 0 gives -1640531527 + 0 + 64 + 0 = -1640531463, and `OSBoard`
      /// with the same side gives -1640531399.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int hashValue = 0;
          switch (this.Tag)
          {
            case 1:
              hashValue = 1;
              hashValue = -1640531527 + ((int) (this as OrderSrc.TwoWaySource)._side + ((hashValue << 6) + (hashValue >> 2)));
              return hashValue;
            case 2:
              hashValue = 2;
              hashValue = -1640531527 + ((int) (this as OrderSrc.OSBoard)._side + ((hashValue << 6) + (hashValue >> 2)));
              return hashValue;
            default:
              return this._tag;
          }
        }
        return 0;
      }

      public sealed override int GetHashCode()
      {
        // Delegates to the structural hash so `Dictionary` and `HashSet` agree with `Equals`.
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Values are equal when their tags match and, for `OS2Way` or `OSBoard`, their sides match
      /// too. An argument that is not an `OrderSrc` gives false rather than throwing, unlike
      /// `CompareTo`. This matches `GetHashCode`, so equal values always hash alike.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          OrderSrc x = obj as OrderSrc;
          if (x != null)
          {
            int tag1 = this._tag;
            int tag2 = x._tag;
            if (tag1 == tag2)
            {
              switch (this.Tag)
              {
                case 1:
                  if ((int) (this as OrderSrc.TwoWaySource)._side != (int) (x as OrderSrc.TwoWaySource)._side)
                    return false;
                  break;
                case 2:
                  if ((int) (this as OrderSrc.OSBoard)._side != (int) (x as OrderSrc.OSBoard)._side)
                    return false;
                  break;
                default:
                  break;
              }
              return true;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }
    }
  }
}
