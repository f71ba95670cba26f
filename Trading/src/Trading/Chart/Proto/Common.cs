/*
 * Provides generic max and min selectors as curried F# functions, plus a process-wide Random.
 * GlobalState's static constructor creates the Random, an empty handler list and a count limit of
 * 1000 once, before first use.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Trading.SeriesData;

namespace Trading.Chart.Proto {
    [AutoOpen]
    [ReflectedDefinition]
    public static class Common {
        /// <summary>
        /// Each call returns a new curried closure; e.g. max&lt;int&gt;().Invoke(3).Invoke(5) gives
        /// 5, using F# generic ordering.
        /// </summary>
        public static FSharpFunc<T, FSharpFunc<T, T>> max<T> (){
                return new MaxSelector<T> ();
        }
        public static FSharpFunc<T, FSharpFunc<T, T>> min<T> (){
                return new MinSelector<T> ();
        }
        /// <summary>
        /// Returns the same instance on every call.
        /// </summary>
        public static Random SharedRandom { get {
        return App.Charting.GlobalState.random;
}
 }
    internal class MaxSelector<T>:OptimizedClosures.FSharpFunc<T, T, T> {
        public override T Invoke (T x, T y){
            // Returns x when the values are equal.
            if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic (x, y)) return y;
            else return x;
        }
    }
    internal class MinSelector<T>:OptimizedClosures.FSharpFunc<T, T, T> {
        public override T Invoke (T x, T y){
            // Returns y when the values are equal, unlike MaxSelector.
            if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic (x, y)) return x;
            else return y;
        }
    }
    }
}
namespace App.Charting {
    static class GlobalState {
        internal static readonly Random random;
        /// <summary>
        /// The reference cells let callers replace the list or the limit while the fields stay
        /// readonly.
        /// </summary>
        internal static readonly FSharpRef<FSharpList<IDataHandler<ChDatum>>> handlers;
        internal static readonly FSharpRef<int> maxCount;
        static GlobalState () {
            random = new System.Random ();
            handlers = new FSharpRef<FSharpList<IDataHandler<ChDatum>>> (FSharpList<IDataHandler<ChDatum>>.Empty);
            maxCount = new FSharpRef<int> (1000);
        }
    }
}
