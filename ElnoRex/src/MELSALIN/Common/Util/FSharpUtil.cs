using System;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Common.Util
{
    /// <summary>
    /// Bridges C# callers to F# options, lists and observables so shared model code can be called
    /// without F# syntax.
    /// </summary>
    static class FSharpUtil
    {
        public static bool IsSome<T>(this FSharpOption<T> opt) => FSharpOption<T>.get_IsSome(opt);
        public static FSharpOption<T> AsSome<T>(this T v) => FSharpOption<T>.Some(v);
        /// <summary>
        /// The value is ignored; it only fixes T so callers can write "".AsNone() to get an empty
        /// FSharpOption&lt;string&gt;.
        /// </summary>
        public static FSharpOption<T> AsNone<T>(this T v) => FSharpOption<T>.None;

        public static Microsoft.FSharp.Collections.FSharpList<T> ToFSharpList<T>(this IEnumerable<T> vs) =>
            Helper.toFSharpList<T>(vs);

        //Fsharp util
        public static IDisposable Subscribe<T>(this CommonUtil.Subject<T> sub, Action<T> f) =>
            ObservableModule.Subscribe(MELSALIN.Common.FSharpUtil.CSharpFunc.ToFSharpFunc(f), sub.AsObservable());
    }
}
