/*
 * Runs a caller-supplied async polling body over and over, waiting a fixed number of milliseconds
 * between successful passes, and turns a REST result into either a log entry or a call to a
 * success callback. Each pass starts the body, switches back to the SynchronizationContext that
 * was current when the pass began, sleeps, and then re-enters PollLoop to build the next pass. Any
 * exception raised during the pass goes to OnPollError instead of ending the loop. The nested
 * classes are small function objects that chain these steps with F# async Bind, Delay and TryWith.
 * Each object keeps only the values given to its constructor, so no mutable state is shared
 * between passes. ResultLogHandler is a separate path: it formats the error text through the
 * curried string wrappers, or hands the JSON on to the success callback.
 */
namespace MELSALIN.Model {
  public static partial class RestUtil {
    internal sealed partial class AsyncBindState : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      /// <summary>
      /// Binds the stored computation to the stored binder, so the binder's async runs only after
      /// the computation completes. SleepThen builds it with the sleep as the computation and an
      /// AsyncUnitFactory as the continuation.
      /// </summary>
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
      }
    }
    /// <summary>
    /// Final stage of a successful pass: waits interval milliseconds, then continues with whatever
    /// async AsyncUnitFactory produces.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class SleepThen : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Milliseconds to sleep. The value is copied from the owning PollLoop2 through
      /// SwitchContextThenSleep.
      /// </summary>
      public int interval;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal SleepThen(int interval) {
        this.interval = interval;
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitArg) {
        // The sleep is only a description at this point. No time passes until the returned async
        // is started by the Bind in BindRunner.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> sleep = global::Microsoft.FSharp.Control.FSharpAsync.Sleep(this.interval);
        global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> next = new AsyncUnitFactory();
        // Wrapping the bind in MakeAsync makes sleep-then-continue one Async<unit>, so the caller
        // sees a single step that finishes only after both parts have run.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new AsyncBindState(sleep, next));
      }
    }
    /// <summary>
    /// General unit-to-unit bind. SwitchContextThenSleep uses it to run the context switch first
    /// and then the SleepThen continuation.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class BindRunner : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> binder;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal BindRunner(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
      }
    }
    /// <summary>
    /// Continuation that runs after the polling body succeeds: it returns to the captured context
    /// and then sleeps. Because this type is reached only through Bind, a body that throws skips
    /// the sleep entirely.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class SwitchContextThenSleep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      public int interval;
      /// <summary>
      /// Context captured by PollLoop2 at the start of the pass. It may be null when the pass began
      /// with no SynchronizationContext current, and in that case F# async continues on the thread
      /// pool.
      /// </summary>
      public global::System.Threading.SynchronizationContext ctx;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal SwitchContextThenSleep(int interval, global::System.Threading.SynchronizationContext ctx) {
        this.interval = interval;
        this.ctx = ctx;
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitArg) {
        // Switching before the sleep means the sleep, and everything bound after it, resumes on
        // the same context the body started from, even if the body finished on another thread.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> switchToContext = global::Microsoft.FSharp.Control.FSharpAsync.SwitchToContext(this.ctx);
        // A new SleepThen is built on each pass, so a pass never reuses another pass's
        // continuation.
        global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> next = new SleepThen(this.interval);
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindRunner(switchToContext, next));
      }
    }
    /// <summary>
    /// Binds the body's async to the SwitchContextThenSleep continuation. It is the activation
    /// inside the step that TryWithActivation guards.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class PollBindActivation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> binder;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal PollBindActivation(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
      }
    }
    /// <summary>
    /// One pass of the loop, run under Delay. Delaying means the context capture and the body call
    /// happen when the pass actually starts, not when the loop is assembled.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class PollLoop2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Factory that yields a fresh Async&lt;unit&gt; for the body each time it is invoked.
      /// PollLoop2 calls it once per pass.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Body;
      public int interval;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal PollLoop2(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> body, int interval) {
        this.Body = body;
        this.interval = interval;
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        // This read has to happen before the body runs. The body may move execution to another
        // thread, and the context read here is the one restored after it completes.
        global::System.Threading.SynchronizationContext context = global::System.Threading.SynchronizationContext.Current;
        // F# passes the unit argument as null. If Body.Invoke throws at this point, the exception
        // is still raised inside the delayed step, so the surrounding TryWith reaches it.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> work = this.Body.Invoke((global::Microsoft.FSharp.Core.Unit) null);
        global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> next = new SwitchContextThenSleep(this.interval, context);
        // Result order for one pass: body, then switch to context, then sleep interval, then
        // AsyncUnitFactory.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new PollBindActivation(work, next));
      }
    }
    /// <summary>
    /// Handler for the guarded pass. It always returns Some, so every exception that reaches it is
    /// treated as handled and none is rethrown to the loop's caller.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class ErrorRetryHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal ErrorRetryHandler() {
      }
      public override global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Invoke(global::System.Exception edi) {
        // The async returned by OnPollError replaces the failed pass. Once it completes, the loop
        // continues, and no sleep from this file runs on this path. Example: the body throws on
        // pass 3, OnPollError runs, and pass 4 starts with no interval wait added here.
        return global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>.Some(MELSALIN.Model.RestUtil.OnPollError(edi));
      }
    }
    /// <summary>
    /// Wraps a pass in try/with semantics so that failures go to ErrorRetryHandler. Cancellation of
    /// the async flows through its cancel continuation, not through this handler, so cancelling
    /// still stops the loop.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class TryWithActivation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal TryWithActivation(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) {
        this.computation = computation;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // A new ErrorRetryHandler is created for each activation. It carries no state, so this
        // only affects allocation, not behaviour.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.TryWith<global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new ErrorRetryHandler());
      }
    }
    /// <summary>
    /// Recursion point of the loop. When started, it asks PollLoop for a fresh loop with the same
    /// body and interval.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class DelayedPoll<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<T>> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Body;
      public int interval;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal DelayedPoll(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> body, int interval) {
        this.Body = body;
        this.interval = interval;
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<T> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        // The recursion goes through the async Bind in BindResult, not a direct nested call. The
        // next pass is built only after the current guarded pass has completed, whether it
        // succeeded or failed.
        return MELSALIN.Model.RestUtil.PollLoop<T>(this.Body, this.interval);
      }
    }
    /// <summary>
    /// Continuation that ignores its unit input and returns an async fixed at construction. It
    /// links the guarded pass to the delayed recursive loop.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class ReturnComputation<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<T>> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Control.FSharpAsync<T> computation2;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal ReturnComputation(global::Microsoft.FSharp.Control.FSharpAsync<T> computation2) {
        this.computation2 = computation2;
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<T> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        // The same delayed computation is returned each time. Because it is a Delay, starting it
        // still invokes DelayedPoll afresh.
        return this.computation2;
      }
    }
    /// <summary>
    /// Binds the unit-typed guarded pass to a continuation that produces Async&lt;T&gt;. This lets
    /// a loop of unit passes present itself as Async&lt;T&gt; to the caller.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class BindResult<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<T>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<T>> part2;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal BindResult(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<T>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<T> ctxt) {
        // The type arguments run in order: the result type T comes first and the first
        // computation's type, unit, second, matching Bind's signature.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<T, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
      }
    }
    /// <summary>
    /// Body of PollLoop: builds one guarded pass followed by the recursive rest of the loop. All
    /// parts share the same Body and interval.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class PollLoopClosure<T> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<T>> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Body;
      public int interval;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal PollLoopClosure(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> body, int interval) {
        this.Body = body;
        this.interval = interval;
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<T> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> guarded;
        // Delay defers PollLoop2 until the step starts, so the context capture and the Body call
        // belong to the pass that is running.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> step = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new PollLoop2(this.Body, this.interval));
        // Putting TryWith around the whole step covers errors in the body, in the context switch
        // and in the sleep.
        guarded = global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new TryWithActivation(step));
        // This is also delayed, so PollLoop is not re-entered while the current pass is being
        // assembled. Without the Delay, building a loop would recurse without end before anything
        // ran.
        global::Microsoft.FSharp.Control.FSharpAsync<T> loop = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<T>(new DelayedPoll<T>(this.Body, this.interval));
        global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<T>> rest = new ReturnComputation<T>(loop);
        // Order of execution: the guarded pass runs to completion or through its error handler,
        // and then the delayed loop starts the next pass.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<T>(new BindResult<T>(guarded, rest));
      }
    }
    /// <summary>
    /// Maps unit to unit. The unit value is represented as null in F#.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class NoOpUnitFunc : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal NoOpUnitFunc() {
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        return null;
      }
    }
    [global::System.SerializableAttribute]
    internal sealed class ComposeStringFunc : global::Microsoft.FSharp.Core.FSharpFunc<string, string> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<string, string> Inner;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal ComposeStringFunc(global::Microsoft.FSharp.Core.FSharpFunc<string, string> inner) {
        this.Inner = inner;
      }
      public override string Invoke(string arg) {
        return this.Inner.Invoke(arg);
      }
    }
    /// <summary>
    /// Middle step: applies the second string and wraps the resulting one-argument function in
    /// ComposeStringFunc.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class StringFuncApply : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> Inner;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal StringFuncApply(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> inner) {
        this.Inner = inner;
      }
      public override global::Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg) {
        global::Microsoft.FSharp.Core.FSharpFunc<string, string> applied = this.Inner.Invoke(arg);
        return new ComposeStringFunc(applied);
      }
    }
    /// <summary>
    /// Outer wrapper around the curried format function from sprintf. Applying one string at a time
    /// through these wrappers lets InvokeFast supply all three arguments even though the wrapper is
    /// not an optimized multi-argument closure.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class StringFuncCurried : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> Inner;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal StringFuncCurried(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> inner) {
        this.Inner = inner;
      }
      public override global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(string arg) {
        // Applying the first argument here yields a function that still waits for the second and
        // third strings.
        global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> applied = this.Inner.Invoke(arg);
        return new StringFuncApply(applied);
      }
    }
    /// <summary>
    /// Activation that completes at once with unit, which is the async equivalent of return ().
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class SuccessActivation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal SuccessActivation() {
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return ctxt.OnSuccess((global::Microsoft.FSharp.Core.Unit) null);
      }
    }
    /// <summary>
    /// Continuation used after the success callback. It discards the callback's unit result and
    /// finishes with unit.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class ReturnSuccessAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal ReturnSuccessAsync() {
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitArg) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new SuccessActivation());
      }
    }
    /// <summary>
    /// Binds the success callback's async to ReturnSuccessAsync, so the handler's result completes
    /// only after the callback has finished.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class ContinueBindActivation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> binder;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal ContinueBindActivation(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
      }
    }
    /// <summary>
    /// Continuation for a REST request result. On Error it logs and completes. On any other result
    /// it casts to Success and runs OnSuccess with the JSON.
    /// </summary>
    [global::System.SerializableAttribute]
    internal sealed class ResultLogHandler : global::Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<global::Newtonsoft.Json.Linq.JToken, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Request text; it appears inside the first bracket of the error log message.
      /// </summary>
      public string req;
      /// <summary>
      /// Query parameter text; it appears inside the second bracket of the error log message.
      /// </summary>
      public string qParam;
      /// <summary>
      /// Callback that receives the JSON payload on success. It is never called on the Error path.
      /// </summary>
      public global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> OnSuccess;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]internal ResultLogHandler(string req, string qParam, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> onSuccess) {
        this.req = req;
        this.qParam = qParam;
        this.OnSuccess = onSuccess;
      }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(MELSALIN.Common.CommonUtil.ResultCommon<global::Newtonsoft.Json.Linq.JToken, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>> result) {
        MELSALIN.Common.CommonUtil.ResultCommon<global::Newtonsoft.Json.Linq.JToken, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>.Error error;
        string errorText;
        string message;
        global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> format;
        // The type test picks the case. Anything that is not Error falls to the else branch, where
        // it is cast to Success.
        if ((object) result is MELSALIN.Common.CommonUtil.ResultCommon<global::Newtonsoft.Json.Linq.JToken, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>.Error) {
          error = (MELSALIN.Common.CommonUtil.ResultCommon<global::Newtonsoft.Json.Linq.JToken, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>.Error) result;
          // Only the string half of the error tuple is used in the message; the ReqErrType half is
          // not.
          errorText = error.item.Item2;
          // The format takes three arguments: two %s and a final %A. %A prints a string in quotes,
          // and no space separates it from "failed.".
          format = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>>>((global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>>, global::Microsoft.FSharp.Core.Unit, string, string>) new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, string, string>>("request [%s] [%s] failed.%A"));
          // Worked example: req "status", qParam "id=1" and errorText "timeout" produce request
          // [status] [id=1] failed."timeout".
          message = global::Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string, string>(new StringFuncCurried(format), this.req, this.qParam, errorText);
          // The error is logged at LTERR level. Nothing is thrown, so a polling loop that uses
          // this handler does not go through OnPollError for request failures.
          MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, message);
          // Zero completes with unit right away, so a failed request ends this handler quietly.
          return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        } else {
          MELSALIN.Common.CommonUtil.ResultCommon<global::Newtonsoft.Json.Linq.JToken, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>.Success success = (MELSALIN.Common.CommonUtil.ResultCommon<global::Newtonsoft.Json.Linq.JToken, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>.Success) result;
          global::Newtonsoft.Json.Linq.JToken json = success.item;
          // The callback's async is only built here. It runs once the bind below is started.
          global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> handled = this.OnSuccess.Invoke(json);
          global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> done = new ReturnSuccessAsync();
          // Completion of the returned async waits for the callback. An exception in the callback
          // propagates out of this async and is not caught here.
          return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new ContinueBindActivation(handled, done));
        }
      }
    }
  }
}
