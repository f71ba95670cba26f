namespace MELSALIN.Common {
using System;
using Microsoft.FSharp.Core;

/// <summary>
/// The module of observable helpers the model and ElnoRex.FS call as MELSALIN.Common.Observable
/// (combining streams into tuples, re-delivering values through an invoker such as the main
/// thread). Built on System.Reactive.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Observable {
  /// <summary>Emits the latest pair once both sources have produced a value, then on every change of either.</summary>
  public static IObservable<Tuple<T1, T2>> combineLatest<T1, T2>(IObservable<T1> o1, IObservable<T2> o2) {
    return System.Reactive.Linq.Observable.CombineLatest(o1, o2, (a, b) => Tuple.Create(a, b));
  }

  /// <summary>Emits the latest five values once all five sources have produced a value, then on every change of any.</summary>
  public static IObservable<Tuple<T1, T2, T3, T4, T5>> combineLatest5<T1, T2, T3, T4, T5>(IObservable<T1> o1, IObservable<T2> o2, IObservable<T3> o3, IObservable<T4> o4, IObservable<T5> o5) {
    return System.Reactive.Linq.Observable.CombineLatest(o1, o2, o3, o4, o5, (a, b, c, d, e) => Tuple.Create(a, b, c, d, e));
  }

  /// <summary>Delivers each value, error and completion of the source through invoker (which runs the given action, e.g. on the main thread).</summary>
  public static IObservable<T> invoke<T>(FSharpFunc<FSharpFunc<Unit, Unit>, Unit> invoker, IObservable<T> source) {
    return System.Reactive.Linq.Observable.Create<T>(o => source.Subscribe(
      v => invoker.Invoke(FuncConvert.FromAction(() => o.OnNext(v))),
      ex => invoker.Invoke(FuncConvert.FromAction(() => o.OnError(ex))),
      () => invoker.Invoke(FuncConvert.FromAction(o.OnCompleted))));
  }
}
}
