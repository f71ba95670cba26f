/*
 * Runs REST requests as F# async workflows and turns JSON responses into flat lists of string
 * key/value pairs. reqUntil logs the request, then returns the ReqLoop workflow paired with a
 * StopSignal disposable; both hold the same mutable boolean cell. reqOnceBase returns a deferred
 * single request, and reqSA starts one at once. FlattenEnumerator walks a JObject lazily, joining
 * nested object names with underscores. DottedKeyArrayLookup follows a dotted path to a JArray,
 * and ArrayItemFlattener flattens each object element of that array and adds one extra pair from
 * an id selector.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Quotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using MELSALIN.Common;

namespace MELSALIN.Model
{
  public static partial class RestUtil
  {
    /// <summary>
    /// Each parameter is its own curried argument group. Nothing is sent here: the caller must
    /// start the returned async and keep the IDisposable.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1 })]
    public static Tuple<FSharpAsync<Unit>, global::System.IDisposable> reqUntil<T>(string req, string qP, JsonParseUtil.JsonParser<T> parser, FSharpFunc<T, Unit> onF, int wait, bool fsa) {
      // Builds a curried two-argument formatter so the request path and query can be logged before
      // the workflow exists.
      FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("#########reqUntil-%s %s"));
      string str = FSharpFunc<string, string>.InvokeFast<string>(new RestUtil.StringCurried(format), req, qP);
      Log.logF.Invoke(Log.LogType.LTINFO, str);
      // Starts false and is shared by reference, so the loop workflow and the stop handle both see
      // the same cell.
      FSharpRef<bool> fSharpRef = new FSharpRef<bool>(false);
      return new Tuple<FSharpAsync<Unit>, IDisposable>(RestUtil.ReqLoop<T>(req, qP, parser, onF, wait, fsa, fSharpRef, null), new RestUtil.StopSignal(fSharpRef));
    }

    /// <summary>
    /// Wrapping SafeRequestAsync in Delay means nothing runs until the returned async is started,
    /// and each start runs it again.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1 })]
    public static FSharpAsync<Unit> reqOnceBase<T>(string req, string qP, JsonParseUtil.JsonParser<T> parser, FSharpFunc<T, Unit> onF, FSharpFunc<Unit, Unit> onErrF, bool fsa) {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RestUtil.SafeRequestAsync<T>(req, qP, parser, onF, onErrF, fsa));
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static void reqSA(string url, string qp, FSharpFunc<JToken, Unit> convF, FSharpFunc<Unit, Unit> onErrF)
    {
      // The request is deferred here and started on the next line, so the call gives back no
      // handle and no result; results reach the caller only through convF or onErrF.
      FSharpAsync<Unit> computation = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RestUtil.RestRequestInvoker(url, qp, convF, onErrF));
      // StartImmediate runs on the calling thread until the first asynchronous wait; a null token
      // means the default cancellation token is used.
      FSharpAsync.StartImmediate(computation, null);
    }

    [global::System.Serializable]
    internal sealed class StringFuncWrapper : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      [DebuggerNonUserCode]
      internal StringFuncWrapper(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }

      /// <summary>
      /// Forwards the second curried argument, so InvokeFast can apply both arguments through this
      /// wrapper.
      /// </summary>
      public override string Invoke(string arg20)
      {
        return Inner.Invoke(arg20);
      }
    }

    [global::System.Serializable]
    internal sealed class CurriedStringFunc : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;

      [DebuggerNonUserCode]
      internal CurriedStringFunc(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }

      /// <summary>
      /// Applies the first argument, then wraps the partial function so the second argument passes
      /// through StringFuncWrapper.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> funcA = Inner.Invoke(arg10);
        return new RestUtil.StringFuncWrapper(funcA);
      }
    }

    [global::System.Serializable]
    internal sealed class JObjectParser : FSharpFunc<string, JObject>
    {
      [DebuggerNonUserCode]
      internal JObjectParser()
      {
      }

      public override JObject Invoke(string json)
      {
        return RestUtil.ParseJson<JObject>(json);
      }
    }

    [global::System.Serializable]
    internal sealed class JArrayParser : FSharpFunc<string, JArray>
    {
      [DebuggerNonUserCode]
      internal JArrayParser()
      {
      }

      public override JArray Invoke(string json)
      {
        return RestUtil.ParseJson<JArray>(json);
      }
    }

    /// <summary>
    /// Lazy sequence state machine. State 0 is fresh, 1 is walking properties, 2 has just opened an
    /// inner sequence, 3 is yielding from it, and 4 is finished.
    /// </summary>
    [global::System.Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class FlattenEnumerator : GeneratedSequenceBase<Tuple<string, string>>
    {
      /// <summary>
      /// When false, nested objects add nothing, so only top-level scalar properties come out.
      /// </summary>
      public bool doFlat;

      /// <summary>
      /// Put before every emitted key; recursive calls extend it with the property name and an
      /// underscore.
      /// </summary>
      public string prefix;

      public JObject JsonObject;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<JProperty> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<Tuple<string, string>> enum0;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int State;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Tuple<string, string> current;

      public FlattenEnumerator(bool doFlat, string prefix, JObject jsonObject, IEnumerator<JProperty> @enum, IEnumerator<Tuple<string, string>> enum0, int state, Tuple<string, string> current)
      {
        this.doFlat = doFlat;
        this.prefix = prefix;
        this.JsonObject = jsonObject;
        this.@enum = @enum;
        this.enum0 = enum0;
        this.State = state;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<Tuple<string, string>> next)
      {
        // Once finished, later calls keep reporting the end without touching the disposed
        // enumerators.
        if (this.State == 4)
        {
          this.current = null;
          return 0;
        }
        if (this.State != 1)
        {
          bool pullInner = this.State == 3;
          bool closeInner = this.State == 2;
          if (!pullInner && !closeInner)
          {
            // Opened only on the first call, so GetFreshEnumerator is needed to walk the object
            // again.
            this.@enum = this.JsonObject.Properties().GetEnumerator();
            this.State = 1;
          }
          while (true)
          {
            // Resuming after a yield pulls the next pair from the current property's sub-sequence
            // before moving to the next property.
            if (pullInner)
            {
              if (this.enum0.MoveNext())
              {
                Tuple<string, string> item = this.enum0.Current;
                this.State = 3;
                this.current = item;
                return 1;
              }
              closeInner = true;
            }
            if (closeInner)
            {
              // The sub-sequence is used up, so its enumerator is disposed before the outer
              // enumerator advances.
              this.State = 1;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<string, string>>>(this.enum0);
              this.enum0 = null;
            }
            if (!this.@enum.MoveNext())
            {
              break;
            }
            JProperty jProperty = this.@enum.Current;
            JToken value = jProperty.Value;
            IEnumerable<Tuple<string, string>> items;
            JValue jValue = value as JValue;
            // A scalar gives one pair, its key the prefix plus the property name. For example,
            // with prefix "" and {"a":1} the pair is ("a","1").
            if (jValue != null)
            {
              items = SeqModule.Singleton<Tuple<string, string>>(new Tuple<string, string>(this.prefix + jProperty.Name, jValue.ToString()));
            }
            else
            {
              JObject jObject = value as JObject;
              if (jObject != null)
              {
                // Recurses with the name and "_" added to the prefix. With prefix "" and
                // {"b":{"c":"x"}} the result is ("b_c","x").
                items = this.doFlat ? RestUtil.FlattenJson(true, this.prefix + jProperty.Name + "_", jObject) : SeqModule.Empty<Tuple<string, string>>();
              }
              else
              {
                // Arrays and other non-object containers produce no pairs at all.
                items = SeqModule.Empty<Tuple<string, string>>();
              }
            }
            this.enum0 = items.GetEnumerator();
            this.State = 2;
            pullInner = true;
            closeInner = false;
          }
        }
        // The outer enumerator is done, so it is disposed and the sequence is marked finished.
        this.State = 4;
        LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<JProperty>>(this.@enum);
        this.@enum = null;
        this.current = null;
        return 0;
      }

      /// <summary>
      /// Disposes whatever is still open, inner first and then outer. State is set before each
      /// Dispose, so a throwing Dispose cannot loop forever; the last error is rethrown after
      /// cleanup.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
        while (this.State != 4)
        {
          try
          {
            if (this.State != 0)
            {
              if (this.State != 1)
              {
                this.State = 1;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<string, string>>>(this.enum0);
              }
              this.State = 4;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<JProperty>>(this.@enum);
            }
            this.State = 4;
            this.current = null;
          }
          catch (Exception ex)
          {
            RuntimeWrappedException wrapped = ex as RuntimeWrappedException;
            error = wrapped != null ? (Exception)wrapped.WrappedException : ex;
          }
        }
        if (error != null)
        {
          throw error;
        }
      }

      /// <summary>
      /// True only while enumerators may still be open (states 1 to 3), so callers run Close only
      /// when there is something to release.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (this.State)
          {
            case 0:
            case 4:
              return false;
            default:
              return true;
          }
        }
      }

      public override Tuple<string, string> LastGenerated
      {
        [DebuggerNonUserCode]
        get
        {
          return this.current;
        }
      }

      [DebuggerNonUserCode]
      public override IEnumerator<Tuple<string, string>> GetFreshEnumerator()
      {
        // Each enumeration gets a new instance in state 0 over the same object, so sequences can
        // be walked more than once.
        return new RestUtil.FlattenEnumerator(this.doFlat, this.prefix, this.JsonObject, null, null, 0, null);
      }
    }

    [global::System.Serializable]
    internal sealed class KeyedJObjectsFunc : FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>> Inner;

      [DebuggerNonUserCode]
      internal KeyedJObjectsFunc(FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>> inner)
      {
        this.Inner = inner;
      }

      /// <summary>
      /// Forwards the second curried argument of the failure formatter so InvokeFast can apply both
      /// at once.
      /// </summary>
      public override Tuple<JObject, IEnumerable<Tuple<string, string>>> Invoke(string arg20)
      {
        return Inner.Invoke(arg20);
      }
    }

    [global::System.Serializable]
    internal sealed class JTokenKeyedFunc : FSharpFunc<JToken, FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<JToken, FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>>> Inner;

      [DebuggerNonUserCode]
      internal JTokenKeyedFunc(FSharpFunc<JToken, FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>>> inner)
      {
        this.Inner = inner;
      }

      /// <summary>
      /// Applies the token argument and wraps the partial result, so the message string passes
      /// through KeyedJObjectsFunc.
      /// </summary>
      public override FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>> Invoke(JToken arg10)
      {
        FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>> funcA = Inner.Invoke(arg10);
        return new RestUtil.KeyedJObjectsFunc(funcA);
      }
    }

    /// <summary>
    /// Maps one array element, with its index, to the element and its flattened pairs.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ArrayItemFlattener<T> : OptimizedClosures.FSharpFunc<int, JToken, Tuple<JObject, IEnumerable<Tuple<string, string>>>>
    {
      /// <summary>
      /// Receives (index, key, element) and returns one extra pair, which goes after the element's
      /// flattened pairs.
      /// </summary>
      public FSharpFunc<Tuple<int, T, JObject>, Tuple<string, string>> IdSelector;

      public T key;

      [DebuggerNonUserCode]
      internal ArrayItemFlattener(FSharpFunc<Tuple<int, T, JObject>, Tuple<string, string>> idSelector, T key)
      {
        this.IdSelector = idSelector;
        this.key = key;
      }

      public override Tuple<JObject, IEnumerable<Tuple<string, string>>> Invoke(int i, JToken x)
      {
        JObject jObject = x as JObject;
        if (jObject != null)
        {
          JObject jo = jObject;
          // The output is the element itself, then its fully flattened pairs with an empty prefix,
          // then the selector pair. Element 2 {"n":5} gives ("n","5") followed by the selector's
          // pair for index 2.
          return new Tuple<JObject, IEnumerable<Tuple<string, string>>>(jo, SeqModule.Append<Tuple<string, string>>(RestUtil.FlattenJson(true, "", jo), FSharpList<Tuple<string, string>>.Cons(this.IdSelector.Invoke(new Tuple<int, T, JObject>(i, this.key, jo)), FSharpList<Tuple<string, string>>.Empty)));
        }
        JToken x2 = x;
        // A non-object element fails the whole mapping: the formatter throws an exception whose
        // message shows the token's %A form and its text.
        FSharpFunc<JToken, FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>>> fail = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<JToken, FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>>>, Tuple<JObject, IEnumerable<Tuple<string, string>>>>(new PrintfFormat<FSharpFunc<JToken, FSharpFunc<string, Tuple<JObject, IEnumerable<Tuple<string, string>>>>>, Unit, string, Tuple<JObject, IEnumerable<Tuple<string, string>>>, Tuple<JToken, string>>("array contains value that isn't JObject.[%A]-[%s]"));
        return FSharpFunc<JToken, string>.InvokeFast<Tuple<JObject, IEnumerable<Tuple<string, string>>>>(new RestUtil.JTokenKeyedFunc(fail), x2, x2.ToString());
      }
    }

    [global::System.Serializable]
    internal sealed class JsonPathStep : OptimizedClosures.FSharpFunc<JToken, string, JToken>
    {
      [DebuggerNonUserCode]
      internal JsonPathStep()
      {
      }

      /// <summary>
      /// Fold step for a dotted path; a null from an earlier segment passes through unchanged
      /// instead of being indexed.
      /// </summary>
      public override JToken Invoke(JToken acc, string elem)
      {
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<JToken>(acc, null))
        {
          return null;
        }
        return acc[elem];
      }
    }

    [global::System.Serializable]
    internal sealed class DottedKeyArrayLookup : FSharpFunc<string, Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>>
    {
      public FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>> IdSelector;

      public JObject Root;

      [DebuggerNonUserCode]
      internal DottedKeyArrayLookup(FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>> idSelector, JObject root)
      {
        this.IdSelector = idSelector;
        this.Root = root;
      }

      /// <summary>
      /// Splits the key on dots and walks from Root. "data.items" reads Root["data"]["items"], and
      /// only a JArray at the end yields pairs.
      /// </summary>
      public override Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>> Invoke(string key)
      {
        JToken jToken = SeqModule.Fold<string, JToken>(new RestUtil.JsonPathStep(), this.Root, key.Split(new char[]
        {
                    '.'
        }));
        JArray jArray = jToken as JArray;
        if (jArray != null)
        {
          // The original dotted key is passed on as the selector's key and also returned as the
          // first tuple item.
          return new Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>(key, RestUtil.jArrToKVs<string>(this.IdSelector, key, jArray));
        }
        // A missing path or a non-array result gives the key with an empty sequence, not an error.
        return new Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>(key, SeqModule.Empty<Tuple<JObject, IEnumerable<Tuple<string, string>>>>());
      }
    }

    [global::System.Serializable]
    internal sealed class IgnoreObject : FSharpFunc<object, Unit>
    {
      [DebuggerNonUserCode]
      internal IgnoreObject()
      {
      }

      /// <summary>
      /// Discards its argument and returns unit.
      /// </summary>
      public override Unit Invoke(object _arg1)
      {
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class ExceptionLogger : FSharpFunc<Exception, Unit>
    {
      [DebuggerNonUserCode]
      internal ExceptionLogger()
      {
      }

      /// <summary>
      /// Logs the full exception text at info level and returns unit, so the caller goes on without
      /// rethrowing.
      /// </summary>
      public override Unit Invoke(Exception exn)
      {
        string text = exn.ToString();
        Log.logF.Invoke(Log.LogType.LTINFO, text);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CancelHandler : FSharpFunc<OperationCanceledException, Unit>
    {
      public FSharpFunc<Unit, Unit> cancellCont;

      [DebuggerNonUserCode]
      internal CancelHandler(FSharpFunc<Unit, Unit> cancellCont)
      {
        this.cancellCont = cancellCont;
      }

      /// <summary>
      /// On cancellation, calls the supplied continuation with unit and ignores the exception
      /// itself.
      /// </summary>
      public override Unit Invoke(OperationCanceledException _arg2)
      {
        return this.cancellCont.Invoke(null);
      }
    }

    [global::System.Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class CancellationDisposable : IDisposable
    {
      public CancellationTokenSource Source;

      /// <summary>
      /// Cancel comes before Dispose because calling Cancel on a disposed source throws.
      /// </summary>
      void IDisposable.Dispose()
      {
        this.Source.Cancel();
        this.Source.Dispose();
      }
    }

    [global::System.Serializable]
    internal sealed class AsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal AsyncSuccessReturn()
      {
      }

      /// <summary>
      /// Completes the activation at once with unit, with no asynchronous wait.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess(null);
      }
    }

    [global::System.Serializable]
    internal sealed class AsyncUnitFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal AsyncUnitFactory()
      {
      }

      /// <summary>
      /// Makes an async that finishes with unit as soon as it runs.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit _arg3)
      {
        return AsyncPrimitives.MakeAsync<Unit>(new RestUtil.AsyncSuccessReturn());
      }
    }

    [global::System.Serializable]
    internal sealed partial class AsyncBindState : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal AsyncBindState(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
    }
  }
}
