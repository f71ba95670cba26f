/*
 * Shared helpers and small types used across the model. The helpers cover key/value pair
 * accessors, disposable wrappers, memoization, mapping events onto Choice cases, and observable
 * subscriptions that feed a Subject. A Subject holds a current value and pushes each new value to
 * its Changed event, its IObserver subscribers and PropertyChanged. SubscribeWhileAlive ties a
 * subscription to a weakly held disposable, so the subscription tears itself down once that
 * disposable is collected. A Check wraps a delayed function that yields a CheckResult (success,
 * error with a usable value, or fatal); CheckBuilder chains checks, accumulating messages and
 * turning thrown exceptions into fatal results, and runCheck executes a chain. The remaining union
 * and record types give structural equality, hashing and tag-then-payload ordering, alongside
 * plain parameter holders for view models.
 */
namespace MELSALIN.Common {
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

[AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class CommonUtil {
  /// <summary>
  /// Copies the pair into a new tuple with the key first and the value second; kvValue and kvKey
  /// below each return one side of the pair.
  /// </summary>
  public static Tuple<a, b> kvToTpl<a, b>(KeyValuePair<a, b> kv) {
    return new Tuple<a,b>(kv.Key, kv.Value);
  }

public static b kvValue<a, b>(KeyValuePair<a, b> kv) {
    return kv.Value;
  }

  public static a kvKey<a, b>(KeyValuePair<a, b> kv) {
    return kv.Key;
  }

  /// <summary>
  /// Wraps f in a FuncDisposable. Every Dispose call runs f again, because the wrapper keeps no
  /// flag recording an earlier call.
  /// </summary>
  public static IDisposable toDisposable(FSharpFunc<Unit, Unit> f) {
    return new FuncDisposable(f);
  }

  /// <summary>
  /// Disposes the held value only when the option is Some; None does nothing.
  /// </summary>
  public static void disposeOpt(FSharpOption<IDisposable> dOpt) {
    OptionModule.Iterate(FSharpFunc<IDisposable, Unit>.FromConverter(d => { d.Dispose(); return null; }), dOpt);
  }

  public static IDisposable emptyDisposalbe {
    get { return global::Trading.Orders.CommonState.Subscription; }
  }

  public static string NewLine {
    get { return global::Trading.Orders.CommonState.Label; }
  }

  /// <summary>
  /// Each call to memoize creates its own cache, captured by the returned function, so two memoized
  /// copies of the same f share nothing. Entries are never removed, so the cache grows with every
  /// distinct argument. Keys use the ConcurrentDictionary's default equality, and a null key makes
  /// ContainsKey throw ArgumentNullException.
  /// </summary>
  public static FSharpFunc<a, b> memoize<a, b>(FSharpFunc<a, b> f) {
    var cache = new ConcurrentDictionary<a, b>();
    return FSharpFunc<a, b>.FromConverter(x => {
      // On a hit the stored result is returned and f is not invoked. On a miss f runs and its
      // result is written to the cache before it is returned. For example, the first memoized(3)
      // runs f 3, and a second memoized(3) reads the cache.
      if (cache.ContainsKey(x)) {
        return cache[x];
      }
      var result = f.Invoke(x);
      cache[x] = result;
      return result;
    });
  }

  /// <summary>
  /// Adapts a .NET Func to an F# function and memoizes it, so it behaves exactly like memoize, with
  /// its own fresh cache.
  /// </summary>
  public static FSharpFunc<a, b> memoizeFunc<a, b>(Func<a, b> f) {
    return memoize(FSharpFunc<a, b>.FromConverter(x => f.Invoke(x)));
  }

  /// <summary>
  /// Re-publishes every argument of v wrapped as Choice1Of2. The free type parameter c lets the
  /// result share one Choice type with an event mapped through Choice2Of2Event. The three-way
  /// variants below follow the same pattern for three-case Choices.
  /// </summary>
  public static IEvent<FSharpHandler<FSharpChoice<b, c>>, FSharpChoice<b, c>> Choice1Of2Event<a, b, c>(IEvent<a, b> v) where a : Delegate {
    return EventModule.Map<b, FSharpChoice<b, c>, a>(FSharpFunc<b, FSharpChoice<b, c>>.FromConverter(x => FSharpChoice<b, c>.NewChoice1Of2(x)), v);
  }

  public static IEvent<FSharpHandler<FSharpChoice<c, b>>, FSharpChoice<c, b>> Choice2Of2Event<a, b, c>(IEvent<a, b> v) where a : Delegate {
    return EventModule.Map<b, FSharpChoice<c, b>, a>(FSharpFunc<b, FSharpChoice<c, b>>.FromConverter(x => FSharpChoice<c, b>.NewChoice2Of2(x)), v);
  }

  public static IEvent<FSharpHandler<FSharpChoice<b, c, d>>, FSharpChoice<b, c, d>> Choice1Of3Event<a, b, c, d>(IEvent<a, b> v) where a : Delegate {
    return EventModule.Map<b, FSharpChoice<b, c, d>, a>(FSharpFunc<b, FSharpChoice<b, c, d>>.FromConverter(x => FSharpChoice<b, c, d>.NewChoice1Of3(x)), v);
  }

  public static IEvent<FSharpHandler<FSharpChoice<c, b, d>>, FSharpChoice<c, b, d>> Choice2Of3Event<a, b, c, d>(IEvent<a, b> v) where a : Delegate {
    return EventModule.Map<b, FSharpChoice<c, b, d>, a>(FSharpFunc<b, FSharpChoice<c, b, d>>.FromConverter(x => FSharpChoice<c, b, d>.NewChoice2Of3(x)), v);
  }

  public static IEvent<FSharpHandler<FSharpChoice<c, d, b>>, FSharpChoice<c, d, b>> Choice3Of3Event<a, b, c, d>(IEvent<a, b> v) where a : Delegate {
    return EventModule.Map<b, FSharpChoice<c, d, b>, a>(FSharpFunc<b, FSharpChoice<c, d, b>>.FromConverter(x => FSharpChoice<c, d, b>.NewChoice3Of3(x)), v);
  }

  [CompilationArgumentCounts(new[] {1, 1, 1})]
  public static IDisposable SubscribeWhileAlive<a>(string key, FSharpFunc<a, Unit> f, IObservable<a> ob) {
    var weakRef = new FSharpRef<WeakReference<IDisposable>>(null);
    var disp = new FSharpRef<IDisposable>(null);
    IDisposable iDisposable = new RefDisposable(disp);
    weakRef.contents = new WeakReference<IDisposable>(iDisposable);
    // The real subscription is stored in disp. The RefDisposable and the collected branch below
    // therefore dispose the same underlying subscription.
    disp.contents = CommonExtensions.SubscribeToObservable(ob, FSharpFunc<a, Unit>.FromConverter(x => {
      IDisposable alive;
      // While the returned disposable is still reachable, each value goes straight to f. Once it
      // has been collected, the next value is not passed to f: a warning carrying key and the
      // value is logged, and the underlying subscription is disposed. Collection therefore takes
      // effect only when ob next emits.
      if (weakRef.contents.TryGetTarget(out alive)) {
        return f.Invoke(x);
      }
      var format = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<a, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<a, string>>, Unit, string, string, Tuple<string, a>>("###########garbaged so unsub key=%s obV=%A"));
      var msg = FSharpFunc<string, a>.InvokeFast<string>(format, key, x);
      Log.logF.Invoke(Log.LogType.LTWARN, msg);
      disp.contents.Dispose();
      return null;
    }));
    return iDisposable;
  }

  [CompilationArgumentCounts(new[] {1, 1})]
  public static Tuple<CommonUtil.Subject<a>, IDisposable> SubscribeSubject<a>(string key, IObservable<a> ob) {
    var sub = new Subject<a>(default(a));
    return new Tuple<CommonUtil.Subject<a>, IDisposable>(sub, CommonUtil.SubscribeWhileAlive<a>(key, FSharpFunc<a, Unit>.FromConverter(v => { sub.Value = v; return null; }), ob));
  }

  /// <summary>
  /// Same as SubscribeSubject, but subscribes directly without a weak reference. The Subject keeps
  /// following ob until the returned disposable is disposed, whether or not anyone still references
  /// that disposable.
  /// </summary>
  public static Tuple<CommonUtil.Subject<a>, IDisposable> strongObToSub<a>(IObservable<a> ob) {
    var sub = new Subject<a>(default(a));
    return new Tuple<CommonUtil.Subject<a>, IDisposable>(sub, CommonExtensions.SubscribeToObservable<a>(ob, FSharpFunc<a, Unit>.FromConverter(v => { sub.Value = v; return null; })));
  }

  /// <summary>
  /// Keeps only the timing of ob: every value becomes unit.
  /// </summary>
  public static IObservable<Unit> toUnitOb<a>(IObservable<a> ob) {
    return ObservableModule.Map<a, Unit>(FSharpFunc<a, Unit>.FromConverter(_arg1 => (Unit)null), ob);
  }

  /// <summary>
  /// Turns a callback-style operation into an async. f receives success, error and cancel
  /// continuations, each of which completes one shared TaskCompletionSource, and the async awaits
  /// that task. All three continuations go through callOnce with the same called flag. The flag and
  /// the TaskCompletionSource are created when gurdedFromContinuations is called, outside Delay, so
  /// every run of the returned async shares them.
  /// </summary>
  public static FSharpAsync<a> gurdedFromContinuations<a, b>(FSharpFunc<Tuple<FSharpFunc<a, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<b, Unit>>, Unit> f) {
    var called = new FSharpRef<bool>(false);
    var tSrc = new TaskCompletionSource<a>();
    // Delay defers invoking f until the async is started; building the async alone does not call
    // f.
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<a>>.FromConverter(unitVar => {
      f.Invoke(new Tuple<FSharpFunc<a, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<b, Unit>>(
        FSharpFunc<a, Unit>.FromConverter(v => {
          callOnce(called, FSharpFunc<a, Unit>.FromConverter(result => { tSrc.SetResult(result); return null; }), v);
          return null;
        }),
        FSharpFunc<Exception, Unit>.FromConverter(ex => {
          callOnce(called, FSharpFunc<Exception, Unit>.FromConverter(error => { tSrc.SetException(error); return null; }), ex);
          return null;
        }),
        FSharpFunc<b, Unit>.FromConverter(cancel => {
          // The value passed to the cancel continuation is ignored; any call marks the task as
          // canceled.
          callOnce(called, FSharpFunc<b, Unit>.FromConverter(unused => { tSrc.SetCanceled(); return null; }), cancel);
          return null;
        })));
      return FSharpAsync.AwaitTask(tSrc.Task);
    }));
  }

  /// <summary>
  /// Runs f on the thread pool, then resumes on the synchronization context that was current when
  /// the returned async started. That context is read inside Delay, so it is captured at start
  /// time, not when runOnBg is called.
  /// </summary>
  public static FSharpAsync<a> runOnBg<a>(FSharpAsync<a> f) {
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<a>>.FromConverter(unitVar => {
      var ctx = SynchronizationContext.Current;
      var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
      // If f throws, the exception propagates out of this Bind and the switch back to ctx never
      // happens, so the failure surfaces on the pool thread.
      return builder.Bind(FSharpAsync.SwitchToThreadPool(), FSharpFunc<Unit, FSharpAsync<a>>.FromConverter(onPool =>
        builder.Bind(f, FSharpFunc<a, FSharpAsync<a>>.FromConverter(result =>
          builder.Bind(FSharpAsync.SwitchToContext(ctx), FSharpFunc<Unit, FSharpAsync<a>>.FromConverter(onContext => builder.Return(result)))))));
    }));
  }

  /// <summary>
  /// Returns the builder kept in CommonState.Options; the check property below does the same with
  /// CommonState.Checks.
  /// </summary>
  public static OptionBuilder option {
    get { return global::Trading.Orders.CommonState.Options; }
  }

  /// <summary>
  /// Orders two CheckResults by case tag first, so ChkSuc (0) sorts before ChkErr (1), which sorts
  /// before ChkFatal (2); results of the same case are ordered by payload. For example, ChkSuc x
  /// against ChkFatal msgs gives 0 - 2 = -2 without reading either payload. The typed CompareTo
  /// rules out a null obj before calling this.
  /// </summary>
  internal static int CompareCheckResults<a>(CheckResult<a> @this, CheckResult<a> obj, Unit unitVar) {
    var tag1 = @this.Tag;
    var tag2 = obj.Tag;
    if (tag1 == tag2) {
      IComparer comp = LanguagePrimitives.GenericComparer;
      // For ChkErr, the usable values are compared first; only on a tie are the message lists
      // compared structurally with the same comparer.
      if (@this is CheckResult<a>.ChkErr) {
        var err1 = (CheckResult<a>.ChkErr)@this;
        var err2 = (CheckResult<a>.ChkErr)obj;
        var result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, err1.item1, err2.item1);
        if (result != 0) {
          return result;
        }
        return ((IStructuralComparable)err1.item2).CompareTo(err2.item2, comp);
      }
      if (@this is CheckResult<a>.ChkFatal) {
        return ((IStructuralComparable)((CheckResult<a>.ChkFatal)@this).item).CompareTo(((CheckResult<a>.ChkFatal)obj).item, comp);
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, ((CheckResult<a>.ChkSuc)@this).item, ((CheckResult<a>.ChkSuc)obj).item);
    } else {
    return tag1 - tag2;
  }
  }

  /// <summary>
  /// Same ordering as CompareCheckResults, but payloads are compared with the caller's comparer.
  /// obj and objTemp are the same object, one typed as object and one cast. A null obj returns 1,
  /// so this result sorts after it.
  /// </summary>
  internal static int CompareCheckResultsWithComparer<a>(IComparer comp, CheckResult<a> @this, object obj, CheckResult<a> objTemp, Unit unitVar) {
    if ((CheckResult<a>)obj != null) {
    var tag1 = @this.Tag;
    var tag2 = objTemp.Tag;
    if (tag1 == tag2) {
      if (@this is CheckResult<a>.ChkErr) {
        var err1 = (CheckResult<a>.ChkErr)@this;
        var err2 = (CheckResult<a>.ChkErr)objTemp;
        var result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, err1.item1, err2.item1);
        if (result != 0) {
          return result;
        }
        return ((IStructuralComparable)err1.item2).CompareTo(err2.item2, comp);
      }
      if (@this is CheckResult<a>.ChkFatal) {
        return ((IStructuralComparable)((CheckResult<a>.ChkFatal)@this).item).CompareTo(((CheckResult<a>.ChkFatal)objTemp).item, comp);
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, ((CheckResult<a>.ChkSuc)@this).item, ((CheckResult<a>.ChkSuc)objTemp).item);
    } else {
    return tag1 - tag2;
  }
  } else {
    return 1;
  }
  }

  /// <summary>
  /// Runs the check's delayed function. Nothing inside a Check executes until this call, or until a
  /// Bind built on it is itself run. Each call runs the function again, so any side effects repeat.
  /// </summary>
  public static CheckResult<a> runCheck<a>(Check<a> check) {
    return check.item.Invoke(null);
  }

  public static CheckBuilder check {
    get { return global::Trading.Orders.CommonState.Checks; }
  }

  /// <summary>
  /// Reverses the messages, then joins them with newlines, so the last list element comes first.
  /// For example, the list a, b, c yields c, b and a on separate lines. An empty list makes
  /// List.reduce throw ArgumentException.
  /// </summary>
  public static string toChkErrS(FSharpList<string> msgs) {
    return ListModule.Reduce(FSharpFunc<string, FSharpFunc<string, string>>.FromConverter(s1 => FSharpFunc<string, string>.FromConverter(s2 => s1 + "\n" + s2)), ListModule.Reverse(msgs));
  }

  internal sealed class FuncDisposable : IDisposable {
    public FSharpFunc<Unit, Unit> action;

    internal FuncDisposable(FSharpFunc<Unit, Unit> action) {
      this.action = action;
    }

    void IDisposable.Dispose() {
      action.Invoke(null);
    }
  }

  internal sealed class NoOpDisposable : IDisposable {
    void IDisposable.Dispose() {
    }
  }

  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class ResultCommon <a, b> : IEquatable<ResultCommon<a, b>>, IStructuralEquatable, IComparable<ResultCommon<a, b>>, IComparable, IStructuralComparable {
    internal ResultCommon() {
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static ResultCommon<a, b> NewSuccess(a item) {
      return new ResultCommon<a, b>.Success(item);
    }

    public bool IsSuccess { get { return this is ResultCommon<a, b>.Success; } }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static ResultCommon<a, b> NewError(b item) {
      return new ResultCommon<a, b>.Error(item);
    }

    public bool IsError { get { return this is ResultCommon<a, b>.Error; } }

    public int Tag { get { return this is ResultCommon<a, b>.Error ? 1 : 0; } }

    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ResultCommon<a, b>, string>>(new PrintfFormat<FSharpFunc<ResultCommon<a, b>, string>, Unit, string, string, ResultCommon<a, b>>("%+A")).Invoke(this);
    }

    /// <summary>
    /// A null argument returns 1, so this value sorts after it. Tags are compared by subtraction,
    /// so Success against Error gives 0 - 1 = -1. Equal tags fall through to comparing the payloads
    /// of the matching case.
    /// </summary>
    public int CompareTo(ResultCommon<a, b> obj) {
      if (obj == null) {
        return 1;
      }
      var tag1 = Tag;
      var tag2 = obj.Tag;
      if (tag1 != tag2) {
        return tag1 - tag2;
      }
      IComparer comp = LanguagePrimitives.GenericComparer;
      if (this is Success) {
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, ((Success)this).item, ((Success)obj).item);
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<b>(comp, ((Error)this).item, ((Error)obj).item);
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException when obj is not a ResultCommon with the same
    /// type arguments. A null obj passes through the cast and yields 1.
    /// </summary>
    public int CompareTo(object obj) {
      return CompareTo((ResultCommon<a, b>)obj);
    }

    /// <summary>
    /// Same rules as the typed CompareTo, except that payloads are compared with the supplied
    /// comparer instead of the generic one.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      var other = (ResultCommon<a, b>)obj;
      if (other == null) {
        return 1;
      }
      var tag1 = Tag;
      var tag2 = other.Tag;
      if (tag1 != tag2) {
        return tag1 - tag2;
      }
      if (this is Success) {
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, ((Success)this).item, ((Success)other).item);
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<b>(comp, ((Error)this).item, ((Error)other).item);
    }

    /// <summary>
    /// Seeds the hash with the case tag, then folds in the payload hash with a shift-and-add step.
    /// Success and Error holding equal payloads therefore start from different seeds.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash;
      if (this is Success) {
        hash = 0;
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, ((Success)this).item) + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      hash = 1;
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<b>(comp, ((Error)this).item) + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Values of different cases are never equal. Values of the same case are equal when their
    /// payloads are equal under comp.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      var other = obj as ResultCommon<a, b>;
      if (other == null || Tag != other.Tag) {
        return false;
      }
      if (this is Success) {
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, ((Success)this).item, ((Success)other).item);
      }
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<b>(comp, ((Error)this).item, ((Error)other).item);
    }

    /// <summary>
    /// Compares payloads with the equivalence-relation form of F# generic equality, under which a
    /// floating-point NaN payload equals itself.
    /// </summary>
    public bool Equals(ResultCommon<a, b> obj) {
      if (obj == null || Tag != obj.Tag) {
        return false;
      }
      if (this is Success) {
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(((Success)this).item, ((Success)obj).item);
      }
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<b>(((Error)this).item, ((Error)obj).item);
    }

    public sealed override bool Equals(object obj) {
      var other = obj as ResultCommon<a, b>;
      if (other != null) {
        return Equals(other);
      }
      return false;
    }

    public class Success : ResultCommon<a, b> {
      internal readonly a item;

      internal Success(a item) {
        this.item = item;
      }

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public a Item { get { return this.item; } }
    }

    public class Error : ResultCommon<a, b> {
      internal readonly b item;

      internal Error(b item) {
        this.item = item;
      }

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public b Item { get { return this.item; } }
    }
  }

  public partial class Subject<a> : INotifyPropertyChanged {
    /// <summary>
    /// Holds the reference used as the sender of PropertyChanged; raisePropChanged reads it through
    /// CheckThis.
    /// </summary>
    internal FSharpRef<CommonUtil.Subject<a>> @this;
    internal a currentValue;
    internal FSharpEvent<a> valueChangedEvent;
    /// <summary>
    /// An immutable F# list that is replaced, not mutated, on each subscribe and unsubscribe. The
    /// Value setter iterates the list it read when it started, so observers added or removed during
    /// a notification do not affect that pass. New observers are consed to the front, so the most
    /// recent subscriber is notified first.
    /// </summary>
    internal FSharpList<IObserver<a>> observers;
    internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propChanged;
    /// <summary>
    /// Every member shown here calls FailInit while initStage is below 1, so the Subject is usable
    /// only after initStage reaches at least 1.
    /// </summary>
    internal int initStage;

    /// <summary>
    /// Returns a new SubjectObservable on every call; all of them share this Subject's observer
    /// list and current value.
    /// </summary>
    public IObservable<a> AsObservable() {
      if (initStage < 1) {
        LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      return new SubjectObservable<a>(this);
    }

    public event FSharpHandler<a> Changed {
      add {
        if (initStage < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        valueChangedEvent.Publish.AddHandler(value);
      }
      remove {
        if (initStage < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        valueChangedEvent.Publish.RemoveHandler(value);
      }
    }

    public a Value {
      get {
        if (initStage < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return currentValue;
      }

      // Every assignment notifies, even when the new value equals the current one: first the
      // Changed event, then each IObserver, then PropertyChanged for Value. currentValue is
      // updated before any notification, so handlers that read Value see the new value.
      set {
        if (initStage < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        currentValue = value;
        valueChangedEvent.Trigger(value);
        foreach (var observer in observers) {
          // An exception from one observer is logged and swallowed, so the remaining observers and
          // PropertyChanged still run. Exceptions thrown by Changed handlers are not caught here;
          // they end the setter after currentValue has already changed.
          try {
            observer.OnNext(value);
          } catch (Exception ex) {
            var s = "Subject.Value.set:" + ex.ToString();
            Log.logF.Invoke(Log.LogType.LTERR, s);
          }
        }
        this.raisePropChanged("Value");
      }
    }

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
      add {
        if (initStage < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        propChanged.Publish.AddHandler(value);
      }

      remove {
        if (initStage < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        propChanged.Publish.RemoveHandler(value);
      }
    }

    internal void raisePropChanged(string propName) {
      propChanged.Trigger(LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents), new PropertyChangedEventArgs(propName));
    }
  }

  internal sealed class ObserverUnsubscriber<a> : IDisposable {
    public Subject<a> subject;
    public IObserver<a> observer;

    internal ObserverUnsubscriber(Subject<a> subject, IObserver<a> observer) {
      this.subject = subject;
      this.observer = observer;
    }

    /// <summary>
    /// Rebuilds the Subject's observer list without this observer. The filter drops every entry
    /// equal to the observer, so an observer subscribed twice loses both subscriptions on the first
    /// Dispose; a later Dispose changes nothing.
    /// </summary>
    void IDisposable.Dispose() {
      subject.observers = ListModule.Filter(FSharpFunc<IObserver<a>, bool>.FromConverter(y => !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(observer, y)), subject.observers);
    }
  }

  internal sealed class SubjectObservable<a> : IObservable<a> {
    public Subject<a> subject;

    internal SubjectObservable(Subject<a> subject) {
      this.subject = subject;
    }

    /// <summary>
    /// The new observer immediately receives the current value, even if none has been set since
    /// construction, so every subscriber starts with a value. The observer is added before that
    /// push, so if OnNext throws, it stays subscribed but no unsubscriber is returned to the
    /// caller.
    /// </summary>
    IDisposable IObservable<a>.Subscribe(IObserver<a> observer) {
      subject.observers = FSharpList<IObserver<a>>.Cons(observer, subject.observers);
      observer.OnNext(subject.currentValue);
      return new ObserverUnsubscriber<a>(subject, observer);
    }
  }

  /// <summary>
  /// Reads the disposable from the shared ref when Dispose is called, not at construction. This
  /// lets SubscribeWhileAlive create the wrapper before the real subscription exists.
  /// </summary>
  internal sealed class RefDisposable : IDisposable {
    public FSharpRef<IDisposable> disp;

    internal RefDisposable(FSharpRef<IDisposable> disp) {
      this.disp = disp;
    }

    void IDisposable.Dispose() {
      disp.contents.Dispose();
    }
  }

  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class CheckResult <a> : IEquatable<CheckResult<a>>, IStructuralEquatable, IComparable<CheckResult<a>>, IComparable, IStructuralComparable {
    internal CheckResult() {
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static CheckResult<a> NewChkSuc(a item) {
      return new CheckResult<a>.ChkSuc(item);
    }

    public bool IsChkSuc { get { return this is CheckResult<a>.ChkSuc; } }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static CheckResult<a> NewChkErr(a item1, FSharpList<string> item2) {
      return new CheckResult<a>.ChkErr(item1, item2);
    }

    public bool IsChkErr { get { return this is CheckResult<a>.ChkErr; } }

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static CheckResult<a> NewChkFatal(FSharpList<string> item) {
      return new CheckResult<a>.ChkFatal(item);
    }

    public bool IsChkFatal { get { return this is CheckResult<a>.ChkFatal; } }

    public int Tag {
      get {
        if (this is CheckResult<a>.ChkFatal) {
          return 2;
        }
        if (this is CheckResult<a>.ChkErr) {
          return 1;
        }
        return 0;
      }
    }

    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CheckResult<a>, string>>(new PrintfFormat<FSharpFunc<CheckResult<a>, string>, Unit, string, string, CheckResult<a>>("%+A")).Invoke(this);
    }

    public int CompareTo(CheckResult<a> obj) {
      if (obj != null) {
        return CommonUtil.CompareCheckResults<a>(this, obj, null);
      }
      return 1;
    }

    public int CompareTo(object obj) {
      return CompareTo((CheckResult<a>)obj);
    }

    public int CompareTo(object obj, IComparer comp) {
      var objTemp = (CheckResult<a>)obj;
      return CommonUtil.CompareCheckResultsWithComparer<a>(comp, this, obj, objTemp, null);
    }

    /// <summary>
    /// Each case seeds the hash with its own tag. ChkErr folds in its message list before its
    /// value; the other two cases fold in their single payload.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash;
      if (this is ChkErr) {
        var err = (ChkErr)this;
        hash = 1;
        hash = -1640531527 + (((IStructuralEquatable)err.item2).GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, err.item1) + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      if (this is ChkFatal) {
        hash = 2;
        hash = -1640531527 + (((IStructuralEquatable)((ChkFatal)this).item).GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      hash = 0;
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, ((ChkSuc)this).item) + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Different cases are never equal. For ChkErr both the value and the message list must match,
    /// and the list is compared only after the values agree.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      var other = obj as CheckResult<a>;
      if (other == null || Tag != other.Tag) {
        return false;
      }
      if (this is ChkErr) {
        var err1 = (ChkErr)this;
        var err2 = (ChkErr)other;
        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, err1.item1, err2.item1)) {
          return ((IStructuralEquatable)err1.item2).Equals(err2.item2, comp);
        }
        return false;
      }
      if (this is ChkFatal) {
        return ((IStructuralEquatable)((ChkFatal)this).item).Equals(((ChkFatal)other).item, comp);
      }
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, ((ChkSuc)this).item, ((ChkSuc)other).item);
    }

    public bool Equals(CheckResult<a> obj) {
      if (obj == null || Tag != obj.Tag) {
        return false;
      }
      if (this is ChkErr) {
        var err1 = (ChkErr)this;
        var err2 = (ChkErr)obj;
        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(err1.item1, err2.item1)) {
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(err1.item2, err2.item2);
        }
        return false;
      }
      if (this is ChkFatal) {
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(((ChkFatal)this).item, ((ChkFatal)obj).item);
      }
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(((ChkSuc)this).item, ((ChkSuc)obj).item);
    }

    public sealed override bool Equals(object obj) {
      var other = obj as CheckResult<a>;
      if (other != null) {
        return Equals(other);
      }
      return false;
    }

    public class ChkSuc : CheckResult<a> {
      internal readonly a item;

      internal ChkSuc(a item) {
        this.item = item;
      }

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      public a Item { get { return this.item; } }
    }

    public class ChkErr : CheckResult<a> {
      internal readonly a item1;
      internal readonly FSharpList<string> item2;

      internal ChkErr(a item1, FSharpList<string> item2) {
        this.item1 = item1;
        this.item2 = item2;
      }

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      public a Item1 { get { return this.item1; } }

      [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
      public FSharpList<string> Item2 { get { return this.item2; } }
    }

    public class ChkFatal : CheckResult<a> {
      internal readonly FSharpList<string> item;

      internal ChkFatal(FSharpList<string> item) {
        this.item = item;
      }

      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      public FSharpList<string> Item { get { return this.item; } }
    }
  }

  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class Check<a> {
    internal readonly FSharpFunc<Unit, CheckResult<a>> item;

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static Check<a> NewCheck(FSharpFunc<Unit, CheckResult<a>> item) {
      return new Check<a>(item);
    }

    internal Check(FSharpFunc<Unit, CheckResult<a>> item) {
      this.item = item;
    }

    [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
    public FSharpFunc<Unit, CheckResult<a>> Item { get { return this.item; } }

    public int Tag { get { return 0; } }

    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Check<a>, string>>(new PrintfFormat<FSharpFunc<Check<a>, string>, Unit, string, string, Check<a>>("%+A")).Invoke(this);
    }
  }

  /// <summary>
  /// Exception carrying one string, Data0, which the parameterless and serialization constructors
  /// leave null. Equality and hashing use only Data0: equality uses ordinal string comparison, and
  /// the comparer argument and base Exception state are ignored. A null Data0 contributes 0 to the
  /// hash.
  /// </summary>
  public class CheckerException : Exception, IStructuralEquatable {
    internal string errorData;

    public CheckerException(string data0) {
      errorData = data0;
    }

    public CheckerException() {
    }

    protected CheckerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
    }

    public string Data0 { get { return errorData; } }

    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      var data = this.Data0;
      int dataHash = data != null ? data.GetHashCode() : 0;
      hash = -1640531527 + (dataHash + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      var other = obj as Exception;
      if (other != null) {
        if (!(other is CheckerException)) {
          return false;
        }
        return string.Equals(this.Data0, ((CheckerException)other).Data0);
      }
      return false;
    }

    public bool Equals(Exception obj) {
      if (obj != null) {
        if (!(obj is CheckerException)) {
          return false;
        }
        return string.Equals(this.Data0, ((CheckerException)obj).Data0);
      }
      return false;
    }

    public override bool Equals(object obj) {
      var other = obj as Exception;
      if (other != null) {
        return this.Equals(other);
      }
      return false;
    }
  }

  public class CheckBuilder {
    /// <summary>
    /// Wraps x as ChkSuc inside a fresh delayed function; the captured x is returned on every run.
    /// </summary>
    public Check<c> Return<c>(c x) {
      return Check<c>.NewCheck(FSharpFunc<Unit, CheckResult<c>>.FromConverter(unitVar => CheckResult<c>.NewChkSuc(x)));
    }

    /// <summary>
    /// Builds a new delayed check, so p and f run only when the result is run. A ChkSuc from p
    /// passes its value to f, and f's result is returned unchanged. A ChkFatal stops without
    /// calling f. A ChkErr still calls f with its value and keeps p's messages.
    /// </summary>
    public Check<b> Bind<a, b>(Check<a> p, FSharpFunc<a, Check<b>> f) {
      return Check<b>.NewCheck(FSharpFunc<Unit, CheckResult<b>>.FromConverter(unitVar => {
        try {
          var first = p.item.Invoke(null);
          if (first is CheckResult<a>.ChkErr) {
            var err = (CheckResult<a>.ChkErr)first;
            var errs = err.item2;
            // Messages from p are appended before those from the continuation. For example, if p
            // gives ChkErr(3, [a]) and f 3 gives ChkErr(4, [b]), the result is ChkErr(4, [a; b]).
            // If f 3 gives ChkSuc 4, the result is ChkErr(4, [a]), so an error stays an error for
            // the rest of the chain.
            var next = f.Invoke(err.item1).item.Invoke(null);
            if (next is CheckResult<b>.ChkErr) {
              var nextErr = (CheckResult<b>.ChkErr)next;
              return CheckResult<b>.NewChkErr(nextErr.item1, ListModule.Append(errs, nextErr.item2));
            }
            if (next is CheckResult<b>.ChkFatal) {
              return CheckResult<b>.NewChkFatal(ListModule.Append(errs, ((CheckResult<b>.ChkFatal)next).item));
            }
            return CheckResult<b>.NewChkErr(((CheckResult<b>.ChkSuc)next).item, errs);
          }
          if (first is CheckResult<a>.ChkFatal) {
            return CheckResult<b>.NewChkFatal(((CheckResult<a>.ChkFatal)first).item);
          }
          return f.Invoke(((CheckResult<a>.ChkSuc)first).item).item.Invoke(null);
        } catch (Exception ex) {
          Log.logF.Invoke(Log.LogType.LTERR, ex.ToString());
          return CheckResult<b>.NewChkFatal(FSharpList<string>.Cons(MELSALIN.Model.ErrorDef.errRetryOrOther, FSharpList<string>.Empty));
        }
      }));
    }
  }

  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class CapaMoveTo : IEquatable<CapaMoveTo>, IStructuralEquatable, IComparable<CapaMoveTo>, IComparable, IStructuralComparable {
    internal readonly int _tag;
    internal static readonly CapaMoveTo _unique_Nyukin = new CapaMoveTo(0);
    internal static readonly CapaMoveTo _unique_Syukkin = new CapaMoveTo(1);
    internal static readonly CapaMoveTo _unique_Furikae = new CapaMoveTo(2);
    internal static readonly CapaMoveTo _unique_SakimonoSyokokin = new CapaMoveTo(3);
    // Cases the ElnoRex app's web-view map (ElnoRex_FS.webViewUtil.CapaToWebDic) names besides the four above.
    internal static readonly CapaMoveTo _unique_NyuuSyukkinSyoukai = new CapaMoveTo(4);
    internal static readonly CapaMoveTo _unique_Simulator = new CapaMoveTo(5);
    internal static readonly CapaMoveTo _unique_SinaUkeSinaWatasi = new CapaMoveTo(6);
    internal static readonly CapaMoveTo _unique_SinaUkeSinaWatasiSyoukai = new CapaMoveTo(7);

    internal CapaMoveTo(int tag) {
      this._tag = tag;
    }

    public static CommonUtil.CapaMoveTo Nyukin { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Nyukin; } }

    /// <summary>
    /// Is properties exist only for the first four cases; test the others through Tag values 4 to
    /// 7.
    /// </summary>
    public bool IsNyukin { get { return Tag == 0; } }

    public static CommonUtil.CapaMoveTo Syukkin { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Syukkin; } }

    public bool IsSyukkin { get { return Tag == 1; } }

    public static CommonUtil.CapaMoveTo Furikae { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_Furikae; } }

    public bool IsFurikae { get { return Tag == 2; } }

    public static CommonUtil.CapaMoveTo SakimonoSyokokin { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return _unique_SakimonoSyokokin; } }

    public bool IsSakimonoSyokokin { get { return Tag == 3; } }

    public static CommonUtil.CapaMoveTo NyuuSyukkinSyoukai { [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get { return _unique_NyuuSyukkinSyoukai; } }

    public static CommonUtil.CapaMoveTo Simulator { [CompilationMapping(SourceConstructFlags.UnionCase, 5)] get { return _unique_Simulator; } }

    public static CommonUtil.CapaMoveTo SinaUkeSinaWatasi { [CompilationMapping(SourceConstructFlags.UnionCase, 6)] get { return _unique_SinaUkeSinaWatasi; } }

    public static CommonUtil.CapaMoveTo SinaUkeSinaWatasiSyoukai { [CompilationMapping(SourceConstructFlags.UnionCase, 7)] get { return _unique_SinaUkeSinaWatasiSyoukai; } }

    public int Tag { get { return this._tag; } }

    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CapaMoveTo, string>>(new PrintfFormat<FSharpFunc<CapaMoveTo, string>, Unit, string, string, CapaMoveTo>("%+A")).Invoke(this);
    }

    public int CompareTo(CapaMoveTo obj) {
      if (obj != null) {
        return this._tag - obj._tag;
      }
      return 1;
    }

    public int CompareTo(object obj) {
      return CompareTo((CapaMoveTo)obj);
    }

    /// <summary>
    /// Uses the same tag subtraction as the typed CompareTo; comp goes unused because no case
    /// carries a payload.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      var other = (CapaMoveTo)obj;
      if (other != null) {
        return this._tag - other._tag;
      }
      return 1;
    }

    public int GetHashCode(IEqualityComparer comp) {
      return this._tag;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      var other = obj as CapaMoveTo;
      if (other != null) {
        return this._tag == other._tag;
      }
      return false;
    }

    public bool Equals(CapaMoveTo obj) {
      if (obj != null) {
        return this._tag == obj._tag;
      }
      return false;
    }

    public sealed override bool Equals(object obj) {
      var other = obj as CapaMoveTo;
      if (other != null) {
        return Equals(other);
      }
      return false;
    }
  }

  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class OpenUrlOption : IEquatable<OpenUrlOption>, IStructuralEquatable {
    internal Action onComplete;
    internal bool isForceOuterBrowser;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public Action OnComplete { get { return this.onComplete; } }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public bool IsForceOuterBrowser { get { return this.isForceOuterBrowser; } }

    public OpenUrlOption(Action onComplete, bool isForceOuterBrowser) {
      this.onComplete = onComplete;
      this.isForceOuterBrowser = isForceOuterBrowser;
    }

    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OpenUrlOption, string>>(new PrintfFormat<FSharpFunc<OpenUrlOption, string>, Unit, string, string, OpenUrlOption>("%+A")).Invoke(this);
    }

    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = -1640531527 + ((isForceOuterBrowser ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Action>(comp, onComplete) + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      var other = obj as OpenUrlOption;
      if (other != null) {
        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Action>(comp, onComplete, other.onComplete)) {
          return isForceOuterBrowser == other.isForceOuterBrowser;
        }
        return false;
      }
      return false;
    }

    public bool Equals(OpenUrlOption obj) {
      if (obj != null) {
        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Action>(onComplete, obj.onComplete)) {
          return isForceOuterBrowser == obj.isForceOuterBrowser;
        }
        return false;
      }
      return false;
    }

    public sealed override bool Equals(object obj) {
      var other = obj as OpenUrlOption;
      if (other != null) {
        return Equals(other);
      }
      return false;
    }
  }

  public class CapacityVMParam {
    /// <summary>
    /// Only apiParam is read inside this class; initCmdy and cmdyVisible are stored for callers.
    /// </summary>
    internal int initCmdy;
    internal bool cmdyVisible;
    internal FSharpList<Tuple<int, FSharpList<CapacityVMParamDetail>>> apiParam;

    public CapacityVMParam(FSharpList<Tuple<int, FSharpList<CapacityVMParamDetail>>> apiParam, int initCmdy, bool cmdyVisible) {
      this.apiParam = apiParam;
      this.initCmdy = initCmdy;
      this.cmdyVisible = cmdyVisible;
    }

    /// <summary>
    /// Finds the first apiParam entry whose number equals cmdy and maps each of its details'
    /// apiName, prefixed with "WalletList.", to an empty sequence. For example, an entry (2,
    /// [detail with apiName X]) with cmdy 2 gives a map with the single key WalletList.X. When no
    /// entry matches, the map is empty. The type parameter a only sets the element type of the
    /// empty sequences.
    /// </summary>
    public FSharpMap<string, IEnumerable<a>> GetKeyIDsMap<a>(int cmdy) {
      var found = SeqModule.TryFind(FSharpFunc<Tuple<int, FSharpList<CapacityVMParamDetail>>, bool>.FromConverter(tupledArg => tupledArg.Item1 == cmdy), apiParam);
      IEnumerable<Tuple<string, IEnumerable<a>>> entries;
      if (found == null) {
        entries = SeqModule.Empty<Tuple<string, IEnumerable<a>>>();
      } else {
        var details = found.Value.Item2;
        entries = SeqModule.Map(FSharpFunc<CapacityVMParamDetail, Tuple<string, IEnumerable<a>>>.FromConverter(x => new Tuple<string, IEnumerable<a>>("WalletList." + x.apiName, SeqModule.Empty<a>())), details);
      }
      return new FSharpMap<string, IEnumerable<a>>(entries);
    }
  }

  public class CapacityVMParamDetail {
    internal string title;
    internal bool shortage;
    internal string apiName;

    public CapacityVMParamDetail(string apiName, string title, bool shortage) {
      this.apiName = apiName;
      this.title = title;
      this.shortage = shortage;
    }
  }

  public class CoachMarkVMParam {
    internal FSharpFunc<string, string> keyConverter;

    public CoachMarkVMParam(FSharpFunc<string, string> keyConverter) {
      this.keyConverter = keyConverter;
    }
  }

  /// <summary>
  /// Supplies a web view with a Subject for its title, a URL pair, header pairs, an optional HTTP
  /// body and the settings for opening a page in a browser.
  /// </summary>
  public interface IWebViewParam {
    Subject<string> TitleSub { get; }

    Tuple<string, string> GetURL { get; }

    IEnumerable<Tuple<string, string>> GetHeaders { get; }

    FSharpOption<HttpContent> GetBody { get; }

    Tuple<bool, string, OpenUrlOption> OpenByBrowser { get; }

    bool OpenSakimonoAcVis(bool value);

    bool ArrowOpenUrl { get; }
  }

  public class RankingVMParam {
    internal FSharpList<Tuple<string, string, string, string, string>> valueNameUnit;
    internal FSharpList<Tuple<string, string, string>> ranks;

    public RankingVMParam(FSharpList<Tuple<string, string, string>> ranks, FSharpList<Tuple<string, string, string, string, string>> valueNameUnit) {
      this.ranks = ranks;
      this.valueNameUnit = valueNameUnit;
    }
  }

  public class SymbolListMgrParam {
    internal FSharpFunc<Unit, bool> isLocalStoreF;

    public SymbolListMgrParam(FSharpFunc<Unit, bool> isLocalStoreF) {
      this.isLocalStoreF = isLocalStoreF;
    }
  }
  }
}
