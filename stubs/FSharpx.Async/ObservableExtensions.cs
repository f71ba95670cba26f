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
