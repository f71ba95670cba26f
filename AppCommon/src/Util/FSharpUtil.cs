/*
 * Extension methods that let C# code build and consume F# values. They cover option checks and
 * constructors, conversions from IEnumerable to F# lists, sets and maps, subscribing a C# Action
 * to a Subject, and starting an F# async as a Task. Each member is a one-line wrapper over an F#
 * core module or a MELSALIN.Common helper.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using OL = Microsoft.FSharp.Control.ObservableModule;
using Helper = MELSALIN.Common.Helper;

namespace AppCommon.Util
{
    public static class FSharpUtil
    {
        public static bool IsSome<T>(this FSharpOption<T> opt) => FSharpOption<T>.get_IsSome(opt);
        public static FSharpOption<T> AsSome<T>(this T v) =>  FSharpOption<T>.Some(v);
        /// <summary>
        /// AsSome wraps the receiver, while AsNone ignores it and uses only its type to pick T; for
        /// example, 0.AsNone() gives None of type int option.
        /// </summary>
        public static FSharpOption<T> AsNone<T>(this T v) =>  FSharpOption<T>.None;

        /// <summary>
        /// ToFSharpList and toFSharpList call the same helper, so they are interchangeable.
        /// </summary>
        public static FSharpList<T> ToFSharpList<T>(this System.Collections.Generic.IEnumerable<T> vs) => Helper.toFSharpList(vs);
        public static FSharpList<T> toFSharpList<T>(this System.Collections.Generic.IEnumerable<T> vs) => Helper.toFSharpList(vs);
        /// <summary>
        /// SetModule.OfSeq drops duplicate elements and orders the set by F# comparison.
        /// </summary>
        public static FSharpSet<T> toFSharpSet<T>(this System.Collections.Generic.IEnumerable<T> vs) => SetModule.OfSeq(vs);
        /// <summary>
        /// A later pair with the same key replaces the earlier one.
        /// </summary>
        public static FSharpMap<K, V> toFSMap<K, V>(this System.Collections.Generic.IEnumerable<Tuple<K, V>> kvs) => MapModule.OfSeq(kvs);
        /// <summary>
        /// The Action is converted to an F# function and attached to the subject's observable;
        /// disposing the returned object ends the subscription.
        /// </summary>
        public static IDisposable Subscribe<T>(this Subject<T> sub, Action<T> f) => 
            OL.Subscribe<T>(MELSALIN.Common.FSharpUtil.CSharpFunc.ToFSharpFunc<T>(f), sub.AsObservable());
        public static Task<T> StartAsTask<T>(this FSharpAsync<T> fsAsync) => 
            Helper.startAsTask<T>(fsAsync);
    }
}
