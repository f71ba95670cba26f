/*
 * Builds an F# async that saves a value under a name and absorbs any failure. DelayedCacheSave
 * wraps a delayed CacheWriter in a try-with. When run, CacheWriter serializes the value to
 * indented JSON, writes the text through the manager's storage, then adds or replaces the entry in
 * the manager's in-memory cache. If a step throws, ErrorToOptionHandler catches it and ReportError
 * logs the full exception text at error level and completes with unit, so a failed save is logged
 * rather than raised.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using MELSALIN.Common;
using MELSALIN.Model;

namespace Trading.Orders
{
    internal static class SaveHelpers
    {
        internal static FSharpAsync<Unit> ReportError(Exception edi)
        {
            string dstr = edi.ToString();
            Log.logF.Invoke(Log.LogType.LTERR, dstr);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        internal sealed partial class CacheWriter<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public RefineSaveMgr @this;
            public string name;
            public T value;

            internal CacheWriter(RefineSaveMgr @this, string name, T value)
            {
                this.@this = @this;
                this.name = name;
                this.value = value;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                string vstr = JsonConvert.SerializeObject(value, Formatting.Indented);
                // Storage is written before the cache is touched; if the write throws, the cache
                // keeps its previous value for this name.
                this.@this._sMgr.WriteAsString(name, vstr);
                // Repeated saves under the same name leave one cache entry holding the latest
                // value.
                if (this.@this._cache.ContainsKey(name))
                {
                    this.@this._cache[name] = value;
                }
                else
                {
                    this.@this._cache.Add(name, value);
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class ErrorToOptionHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            internal ErrorToOptionHandler()
            {
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                // Returning Some tells TryWith the exception is handled, so it continues with the
                // logging computation instead of rethrowing.
                return FSharpOption<FSharpAsync<Unit>>.Some(ReportError(edi));
            }
        }

        internal sealed class TryWithComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;

            internal TryWithComputation(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ErrorToOptionHandler());
            }
        }

        internal sealed partial class DelayedCacheSave<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public RefineSaveMgr @this;
            public string name;
            public T value;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay postpones serialization and writing until the async runs, so their
                // exceptions happen inside the try-with rather than here.
                FSharpAsync<Unit> strr = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CacheWriter<T>(this.@this, name, value));
                return AsyncPrimitives.MakeAsync<Unit>(new TryWithComputation(strr));
            }
        }
    }
}
