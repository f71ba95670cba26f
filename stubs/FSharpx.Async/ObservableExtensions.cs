using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

// Stands in for FSharpx.Async's Async.AwaitObservable (module FSharp.Control.ObservableExtensions):
// the package is served, but its F# type extensions compile to names C# cannot call
// ("Async.AwaitObservable.Static"), so the one overload the model calls is written here.
namespace FSharp.Control
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// An async that subscribes when it starts and completes with the first value the source
        /// gives, then unsubscribes; an error of the source fails it and completion without a value
        /// cancels it.
        /// </summary>
        public static FSharpAsync<T> AwaitObservable<T>(IObservable<T> source)
        {
            return FSharpAsync.FromContinuations(FSharpFunc<Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>.FromConverter(conts =>
            {
                int done = 0;
                IDisposable sub = null;
                Action<Action> once = k =>
                {
                    if (Interlocked.Exchange(ref done, 1) == 0)
                    {
                        sub?.Dispose();
                        k();
                    }
                };
                sub = source.Subscribe(new Observer<T>(
                    v => once(() => conts.Item1.Invoke(v)),
                    e => once(() => conts.Item2.Invoke(e)),
                    () => once(() => conts.Item3.Invoke(new OperationCanceledException()))));
                if (Volatile.Read(ref done) == 1)
                    sub.Dispose();
                return null;
            }));
        }

        /// <summary>
        /// Waits for whichever of two sources gives a value first (FSharpx's two-way overload).
        /// </summary>
        public static FSharpAsync<FSharpChoice<T1, T2>> AwaitObservable<T1, T2>(IObservable<T1> ev1, IObservable<T2> ev2)
        {
            return AwaitObservable(System.Reactive.Linq.Observable.Merge(
                System.Reactive.Linq.Observable.Select(ev1, FSharpChoice<T1, T2>.NewChoice1Of2),
                System.Reactive.Linq.Observable.Select(ev2, FSharpChoice<T1, T2>.NewChoice2Of2)));
        }

        /// <summary>
        /// Waits for whichever of three sources gives a value first (FSharpx's three-way overload).
        /// </summary>
        public static FSharpAsync<FSharpChoice<T1, T2, T3>> AwaitObservable<T1, T2, T3>(IObservable<T1> ev1, IObservable<T2> ev2, IObservable<T3> ev3)
        {
            return AwaitObservable(System.Reactive.Linq.Observable.Merge(
                System.Reactive.Linq.Observable.Select(ev1, FSharpChoice<T1, T2, T3>.NewChoice1Of3),
                System.Reactive.Linq.Observable.Select(ev2, FSharpChoice<T1, T2, T3>.NewChoice2Of3),
                System.Reactive.Linq.Observable.Select(ev3, FSharpChoice<T1, T2, T3>.NewChoice3Of3)));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            readonly Action<Exception> onError;
            readonly Action onCompleted;
            internal Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted;
            }
            public void OnNext(T value) => onNext(value);
            public void OnError(Exception error) => onError(error);
            public void OnCompleted() => onCompleted();
        }
    }
}
