/*
 * These classes are F# closures that drive a selected-cancel request and interpret its JSON reply.
 * The reply parser branches on the result code: codes "0" and "3" read OrderCount, then
 * ExecutedCount, and produce a success pair, while any other code reads Message and produces an
 * error that carries that code. The async side runs doSeleCancel and binds its result to a
 * handler. On success the handler posts a notification and yields true; on error it awaits
 * handleOrdErr and only then yields false. The remaining closures are small async building blocks
 * that complete immediately with a fixed value, or chain one computation after another.
 */
using Microsoft.FSharp.Control;
using System;
using sysnum = System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Globalization;

namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    /// <summary>
    /// Last step of the selected-cancel reply: the pair (order count, executed count).
    /// </summary>
    [Serializable]
    internal sealed class SuccessPairParserFactory : FSharpFunc<int, JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>>>
    {
      /// <summary>
      /// Holds the OrderCount value that the earlier parse step already read, so it can be paired
      /// with the ExecutedCount read afterwards.
      /// </summary>
      public int orderCount;

      internal SuccessPairParserFactory(int orderCount)
      {
        this.orderCount = orderCount;
      }

      /// <summary>
      /// Uses Return, so this step reads no more JSON and only wraps the finished pair, for example
      /// OrderCount 5 and ExecutedCount 3 give ERSuccess (5, 3).
      /// </summary>
      public override JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>> Invoke(int executedCount)
      {
        return JsonParseUtil.jparser.Return<ExecResult<Tuple<int, int>, ORErrorValue>>(ExecResult<Tuple<int, int>, ORErrorValue>.NewERSuccess(new Tuple<int, int>(this.orderCount, executedCount)));
      }
    }

    /// <summary>
    /// Middle step of the success branch: it receives the order count and chains the ExecutedCount
    /// read.
    /// </summary>
    internal sealed class ExecutedCountParser : FSharpFunc<int, JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>>>
    {
      internal ExecutedCountParser()
      {
      }

      public override JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>> Invoke(int orderCount)
      {
        // Bind first reads the "ExecutedCount" field as an int, then hands it to a factory that
        // was seeded with this order count, so the pair keeps the order OrderCount then
        // ExecutedCount.
        return JsonParseUtil.jparser.Bind<int, ExecResult<Tuple<int, int>, ORErrorValue>>(JsonParseUtil.atAs<int>("ExecutedCount", new JTokenToInteger()), new SuccessPairParserFactory(orderCount));
      }
    }

    /// <summary>
    /// Converts a JSON token to text for the error message field.
    /// </summary>
    internal sealed class JsonValueToString : FSharpFunc<JToken, string>
    {
      internal JsonValueToString()
      {
      }

      public override string Invoke(JToken value)
      {
        object obj = (object)value;
        // A null token yields the empty string rather than throwing, so an error result still gets
        // a message.
        if (obj != null)
        {
          IFormattable formattable = obj as IFormattable;
          IFormattable fmt;
          // Formattable values are rendered with the invariant culture, so numbers do not pick up
          // the machine's locale separators; other tokens fall back to plain ToString.
          if (formattable != null)
          {
            fmt = formattable;
            return fmt.ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture);
          }
          object plain = obj;
          return plain.ToString();
        }
        return "";
      }
    }

    internal sealed class MessageErrorResult : FSharpFunc<string, JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>>>
    {
      /// <summary>
      /// Result code from the reply, captured so the error value can report which code failed.
      /// </summary>
      public string resultCode;

      internal MessageErrorResult(string resultCode)
      {
        this.resultCode = resultCode;
      }

      /// <summary>
      /// The message arrives from the Message field read in the dispatcher's error branch.
      /// </summary>
      public override JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>> Invoke(string message)
      {
        // The parse itself succeeds here; the failure is carried in the value as ERError, so
        // callers tell a rejected cancel apart from an unparseable reply.
        return JsonParseUtil.jparser.Return<ExecResult<Tuple<int, int>, ORErrorValue>>(ExecResult<Tuple<int, int>, ORErrorValue>.NewERError(new ORErrorValue(this.resultCode, message, false)));
      }
    }

    internal sealed class OrderCodeDispatcher : FSharpFunc<string, JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>>>
    {
      internal OrderCodeDispatcher()
      {
      }

      /// <summary>
      /// Entry point of the reply parser, chosen by the already-read result code.
      /// </summary>
      public override JsonParseUtil.JsonParser<ExecResult<Tuple<int, int>, ORErrorValue>> Invoke(string resultCode)
      {
        // Only the exact strings "0" and "3" take the count path; a null code or any other value,
        // such as "5", goes to the Message path and becomes an error tagged "5".
        if (string.Equals(resultCode, "0") || string.Equals(resultCode, "3"))
          return JsonParseUtil.jparser.Bind<int, ExecResult<Tuple<int, int>, ORErrorValue>>(JsonParseUtil.atAs<int>("OrderCount", new JTokenToInt()), new ExecutedCountParser());
        return JsonParseUtil.jparser.Bind<string, ExecResult<Tuple<int, int>, ORErrorValue>>(JsonParseUtil.atAs<string>("Message", new JsonValueToString()), new MessageErrorResult(resultCode));
      }
    }

    /// <summary>
    /// Continuation that completes the surrounding async at once with true; it does no work of its
    /// own.
    /// </summary>
    internal sealed class ReturnTrueContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      internal ReturnTrueContinuation()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        return ctxt.OnSuccess(true);
      }
    }

    /// <summary>
    /// Counterpart that completes at once with false.
    /// </summary>
    internal sealed class ReturnFalseContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      internal ReturnFalseContinuation()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        return ctxt.OnSuccess(false);
      }
    }

    /// <summary>
    /// Binder used after error handling, so that the overall cancel result becomes false once the
    /// handling is done.
    /// </summary>
    internal sealed class MakeFalseAsync : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      internal MakeFalseAsync()
      {
      }

      public override FSharpAsync<bool> Invoke(Unit unitVar)
      {
        FSharpAsync<bool> fsharpAsync = AsyncPrimitives.MakeAsync<bool>((FSharpFunc<AsyncActivation<bool>, AsyncReturn>)new ReturnFalseContinuation());
        return fsharpAsync;
      }
    }

    /// <summary>
    /// Async step that runs a unit computation and then feeds its completion to a binder that
    /// produces the bool result.
    /// </summary>
    internal sealed class BindUnitToBool : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation;
      public FSharpFunc<Unit, FSharpAsync<bool>> binder;

      internal BindUnitToBool(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        // Bind waits for the computation to finish before it invokes the binder, which keeps the
        // two steps in sequence.
        return AsyncPrimitives.Bind<bool, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Turns the parsed cancel outcome into the bool that callers receive.
    /// </summary>
    internal sealed class HandleCancelResult : FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<bool>>
    {
      internal HandleCancelResult()
      {
      }

      public override FSharpAsync<bool> Invoke(ExecResult<Tuple<int, int>, ORErrorValue> result)
      {
        // On success the pair of counts is not inspected; the handler posts a normal-type
        // notification and the result is true.
        if ((object)result is ExecResult<Tuple<int, int>, ORErrorValue>.ERSuccess)
        {
          Notify.notify(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Unit>("取消を受け付けました")), NotifyType.NTNormal);
          return AsyncPrimitives.MakeAsync<bool>((FSharpFunc<AsyncActivation<bool>, AsyncReturn>)new OrderUtil.ReturnTrueContinuation());
        }
        // Any result that is not ERSuccess is cast to ERError, so this relies on ExecResult having
        // only these two cases.
        ExecResult<Tuple<int, int>, ORErrorValue>.ERError eRError = (ExecResult<Tuple<int, int>, ORErrorValue>.ERError)(object)result;
        ORErrorValue item = eRError.item;
        FSharpAsync<Unit> computation = OrderUtil.handleOrdErr(item);
        FSharpFunc<Unit, FSharpAsync<bool>> binder = (FSharpFunc<Unit, FSharpAsync<bool>>)new OrderUtil.MakeFalseAsync();
        // handleOrdErr runs to completion first, and false is produced only afterwards through
        // MakeFalseAsync.
        FSharpAsync<bool> b = AsyncPrimitives.MakeAsync<bool>((FSharpFunc<AsyncActivation<bool>, AsyncReturn>)new OrderUtil.BindUnitToBool(computation, binder));
        return b;
      }
    }

    /// <summary>
    /// Async step that awaits the cancel request's parsed result and then passes it to the result
    /// handler.
    /// </summary>
    internal sealed class BindCancelResult : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
    {
      public FSharpAsync<ExecResult<Tuple<int, int>, ORErrorValue>> computation;
      public FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<bool>> binder;

      internal BindCancelResult(FSharpAsync<ExecResult<Tuple<int, int>, ORErrorValue>> computation, FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<bool>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
      {
        // The handler is only called once the computation has produced its ExecResult.
        return AsyncPrimitives.Bind<bool, ExecResult<Tuple<int, int>, ORErrorValue>>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Deferred start of a selected cancel, keyed by the captured selection.
    /// </summary>
    internal sealed class SelectCancelAsync : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      public OrderUtil.SelectCancel Selection;

      internal SelectCancelAsync(OrderUtil.SelectCancel Selection)
      {
        this.Selection = Selection;
      }

      public override FSharpAsync<bool> Invoke(Unit unitVar)
      {
        // doSeleCancel is called only when this closure is invoked, not when it is constructed, so
        // nothing is sent until then.
        FSharpAsync<ExecResult<Tuple<int, int>, ORErrorValue>> computation = OrderUtil.doSeleCancel(this.Selection);
        FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<bool>> binder = (FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<bool>>)new HandleCancelResult();
        // Wraps the request and HandleCancelResult into a single async that yields true or false.
        FSharpAsync<bool> fsharpAsync = AsyncPrimitives.MakeAsync<bool>((FSharpFunc<AsyncActivation<bool>, AsyncReturn>)new BindCancelResult(computation, binder));
        return fsharpAsync;
      }
    }

    internal sealed class DirectSelectCancel : FSharpFunc<string, FSharpAsync<bool>>
    {
      /// <summary>
      /// Selection reused for every invocation of this closure.
      /// </summary>
      public OrderUtil.SelectCancel seleC;

      internal DirectSelectCancel(OrderUtil.SelectCancel seleC)
      {
        this.seleC = seleC;
      }

      /// <summary>
      /// Takes the password string at call time and forwards it, together with the stored
      /// selection, to directSeleCancel.
      /// </summary>
      public override FSharpAsync<bool> Invoke(string pass)
      {
        return OrderUtil.directSeleCancel(this.seleC, pass);
      }
    }

    /// <summary>
    /// Completes at once with the unit value.
    /// </summary>
    internal sealed class ReturnUnitContinuation2 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      internal ReturnUnitContinuation2()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess((Unit)null);
      }
    }

    /// <summary>
    /// Binder that ignores its input and returns an async which finishes immediately with unit.
    /// </summary>
    internal sealed class MakeUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      internal MakeUnitAsync()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> fsharpAsync = AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new OrderUtil.ReturnUnitContinuation2());
        return fsharpAsync;
      }
    }

    /// <summary>
    /// Sequences two unit computations: the stored one first, then the async built by the binder.
    /// </summary>
    internal sealed class BindUnitAsync3 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation;
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      internal BindUnitAsync3(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // The binder runs only after the first computation has completed.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
      }
    }

    /// <summary>
    /// Same immediate unit completion as the continuation above, kept as a separate closure type.
    /// </summary>
    internal sealed class ReturnUnitCompletion : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      internal ReturnUnitCompletion()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess((Unit)null);
      }
    }

    /// <summary>
    /// Binder that yields an async completing at once with unit, built on ReturnUnitCompletion.
    /// </summary>
    internal sealed class MakeUnitCompletionAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      internal MakeUnitCompletionAsync()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> fsharpAsync = AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new OrderUtil.ReturnUnitCompletion());
        return fsharpAsync;
      }
    }

    /// <summary>
    /// Runs showSomeCancelFailed and then continues with the stored binder.
    /// </summary>
    internal sealed class ShowCancelFailedThen : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      internal ShowCancelFailedThen(FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // showSomeCancelFailed is a shared async value rather than a call, so each bind awaits
        // that same computation.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, OrderUtil.showSomeCancelFailed, this.binder);
      }
    }

    /// <summary>
    /// Completes at once with the ExecResult that was captured at construction.
    /// </summary>
    internal sealed class ReturnSuccessValue : FSharpFunc<AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>, AsyncReturn>
    {
      public ExecResult<OrderUtil.ORSuccessValue, ORErrorValue> value;

      internal ReturnSuccessValue(ExecResult<OrderUtil.ORSuccessValue, ORErrorValue> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Binder that produces a success with no messages.
    /// </summary>
    internal sealed class CreateEmptySuccessAsync : FSharpFunc<Unit, FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>>
    {
      internal CreateEmptySuccessAsync()
      {
      }

      public override FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> Invoke(Unit unitVar)
      {
        // The success carries an empty list of message and option pairs, and false as its flag.
        ExecResult<OrderUtil.ORSuccessValue, ORErrorValue> fsharpValue = ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>.NewERSuccess(new OrderUtil.ORSuccessValue(new OrderUtil.OResMsgsVal(FSharpList<Tuple<string, FSharpOption<string>>>.Empty, false)));
        FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> fsharpAsync = AsyncPrimitives.MakeAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>((FSharpFunc<AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>, AsyncReturn>)new OrderUtil.ReturnSuccessValue(fsharpValue));
        return fsharpAsync;
      }
    }

    /// <summary>
    /// Binder that ignores its unit input and returns the stored computation, so that computation
    /// runs only after whatever is bound before it.
    /// </summary>
    internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>>
    {
      public FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> computation2;

      internal ReturnComputation(FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> computation2)
      {
        this.computation2 = computation2;
      }

      /// <summary>
      /// Each call returns the same computation instance.
      /// </summary>
      public override FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs computation1 for its effect, then continues with part2, whose async supplies the final
    /// ExecResult.
    /// </summary>
    internal sealed class BindSuccessThen : FSharpFunc<AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation1;
      public FSharpFunc<Unit, FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>> part2;

      internal BindSuccessThen(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> ctxt)
      {
        // Bind keeps the order: part2 is invoked only after computation1 completes.
        return AsyncPrimitives.Bind<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Continuation that immediately delivers the captured ExecResult.
    /// </summary>
    internal sealed class SuccessContinuation : FSharpFunc<AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>, AsyncReturn>
    {
      public ExecResult<OrderUtil.ORSuccessValue, ORErrorValue> value;

      internal SuccessContinuation(ExecResult<OrderUtil.ORSuccessValue, ORErrorValue> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Same behaviour as SuccessContinuation: it completes with the stored value without further
    /// work.
    /// </summary>
    internal sealed class SuccessCompletion : FSharpFunc<AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>, AsyncReturn>
    {
      public ExecResult<OrderUtil.ORSuccessValue, ORErrorValue> value;

      internal SuccessCompletion(ExecResult<OrderUtil.ORSuccessValue, ORErrorValue> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    internal sealed partial class ExecErrorToSuccessAsync : FSharpFunc<ExecResult<Tuple<int, int>, ORErrorValue>, FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, ORErrorValue>>>
    {
      /// <summary>
      /// Code stored by the constructor for later use by this closure.
      /// </summary>
      public string code;
      /// <summary>
      /// Execution context captured at construction, alongside the code.
      /// </summary>
      public BaseDef.ExecM Execution;

      internal ExecErrorToSuccessAsync(string code, BaseDef.ExecM Execution)
      {
        this.code = code;
        this.Execution = Execution;
      }
    }
  }
}
