/*
 * Helpers for calling F# library code from C#: regex group extraction, wrapping an action as
 * IDisposable, converting a sequence to an F# list, "%A" text formatting, and running an F# async
 * workflow as a Task. startAsTask hands one TaskCompletionSource to GuardedStart, which wraps
 * BindBody in a try-with. BindBody binds the workflow's result to SetResultBinder, and the
 * try-with sends any exception to SetExceptionHandler. Each closure holds that same completion
 * source, which is how the returned Task gets its outcome.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace MELSALIN.Common
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Helper
    {
        /// <summary>
        /// Returns None when there is no match. On a match it returns the values of groups 1
        /// through Count-1, leaving out group 0, which is the whole match.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpOption<string[]> regex(string pattern, string s)
        {
            // The pattern comes first and the subject second. The argument counts attribute makes
            // the function curried in F#, so callers can fix the pattern and apply it to many
            // strings.
            Match match = Regex.Match(s, pattern);
            FSharpOption<string[]> result;
            if (match.Success)
                result = FSharpOption<string[]>.Some(SeqModule.ToArray<string>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, match.Groups.Count - 1))
                    .Select(delegate(int g)
                    {
                        Capture group = match.Groups[g];
                        return group.Value;
                    })));
            else
                result = null;
            return result;
        }

        /// <summary>
        /// Dispose calls the action each time it is invoked. Nothing guards against running it
        /// twice.
        /// </summary>
        public static IDisposable asDisposable(Action f)
        {
            // Each call returns a new wrapper that holds the action.
            return new DisposableAction(f);
        }

        public static FSharpList<T> toFSharpList<T>(System.Collections.Generic.IEnumerable<T> xs)
        {
            // The sequence is enumerated into an immutable F# list, so the list does not see later
            // changes to the source.
            return ListModule.OfSeq<T>(xs);
        }

        /// <summary>
        /// The value as F# "%A" structured text, for log lines.
        /// </summary>
        public static string dump<T>(T o)
        {
            // The "%A" format yields a function from T to string, which is then applied to the
            // value.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<T, string>>(new PrintfFormat<FSharpFunc<T, string>, Unit, string, string, T>("%A")).Invoke(o);
        }

        /// <summary>
        /// Starts the workflow on the thread pool and returns straight away. The task is completed
        /// by SetResult on success or by SetException when the workflow throws.
        /// </summary>
        public static Task<T> startAsTask<T>(FSharpAsync<T> asyncF)
        {
            // The caller observes the workflow only through this completion source.
            TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
            FSharpAsync<Unit> computation =
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new GuardedStart<T>(asyncF, tcs));
            // Passing null as the cancellation token option means None, so the default token is
            // used.
            FSharpAsync.Start(computation, null);
            // The task usually returns still pending, because the workflow runs separately.
            Task<T> task = tcs.Task;
            return task;
        }

        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        [SpecialName]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed partial class DisposableAction : IDisposable
        {
            public Action f;

            internal DisposableAction(Action f)
            {
                this.f = f;
            }

            void IDisposable.Dispose()
            {
                // If the action throws, the exception leaves Dispose.
                this.f();
            }
        }

        /// <summary>
        /// The let! step: it runs asyncF and passes its result to binder as the continuation.
        /// </summary>
        [Serializable]
        internal sealed class BindActivation<T> :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<T> asyncF;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<T, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindActivation(FSharpAsync<T> asyncF, FSharpFunc<T, FSharpAsync<Unit>> binder)
            {
                this.asyncF = asyncF;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind runs asyncF under the current activation context and then calls binder with
                // its value.
                return AsyncPrimitives.Bind<Unit, T>(ctxt, this.asyncF, this.binder);
            }
        }

        /// <summary>
        /// The delayed body of the try-with. It builds the bind each time the body runs.
        /// </summary>
        [Serializable]
        internal sealed class BindBody<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<T> asyncF;

            public TaskCompletionSource<T> tcs;

            [DebuggerNonUserCode]
            internal BindBody(FSharpAsync<T> asyncF, TaskCompletionSource<T> tcs)
            {
                this.asyncF = asyncF;
                this.tcs = tcs;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The binder shares the same completion source that the exception handler uses.
                FSharpFunc<T, FSharpAsync<Unit>> binder = new SetResultBinder<T>(this.tcs);
                return AsyncPrimitives.MakeAsync<Unit>(new BindActivation<T>(this.asyncF, binder));
            }
        }

        /// <summary>
        /// Wraps the whole bind, so an exception from asyncF or from SetResult reaches
        /// SetExceptionHandler.
        /// </summary>
        [Serializable]
        internal sealed class TryWithActivation<T> :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public TaskCompletionSource<T> tcs;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal TryWithActivation(TaskCompletionSource<T> tcs, FSharpAsync<Unit> computation)
            {
                this.tcs = tcs;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // The handler fully decides the fault path, and its result controls whether the
                // exception is rethrown.
                return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new SetExceptionHandler<T>(this.tcs));
            }
        }

        /// <summary>
        /// The with-branch of the try-with. It is built from the same completion source as the
        /// result binder.
        /// </summary>
        [Serializable]
        internal sealed class SetExceptionHandler<T> : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public TaskCompletionSource<T> tcs;

            [DebuggerNonUserCode]
            internal SetExceptionHandler(TaskCompletionSource<T> tcs)
            {
                this.tcs = tcs;
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                // Setting the exception resolves the task, and returning Some(Zero) marks the
                // exception as handled, so Async.Start does not see it again.
                this.tcs.SetException(edi);
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        /// <summary>
        /// The outermost delayed body that startAsTask starts.
        /// </summary>
        [Serializable]
        internal sealed class GuardedStart<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<T> asyncF;

            public TaskCompletionSource<T> tcs;

            [DebuggerNonUserCode]
            internal GuardedStart(FSharpAsync<T> asyncF, TaskCompletionSource<T> tcs)
            {
                this.asyncF = asyncF;
                this.tcs = tcs;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BindBody<T>(this.asyncF, this.tcs));
                // The try-with is placed outside the bind, so failures in both the workflow and
                // the completion are caught.
                return AsyncPrimitives.MakeAsync<Unit>(new TryWithActivation<T>(this.tcs, body));
            }
        }

        /// <summary>
        /// The continuation that runs after asyncF succeeds.
        /// </summary>
        [Serializable]
        internal sealed class SetResultBinder<T> :
            FSharpFunc<T, FSharpAsync<Unit>>
        {
            public TaskCompletionSource<T> tcs;

            [DebuggerNonUserCode]
            internal SetResultBinder(TaskCompletionSource<T> tcs)
            {
                this.tcs = tcs;
            }

            public override FSharpAsync<Unit> Invoke(T result)
            {
                // SetResult throws if the task has already completed. In that case the try-with
                // would then call SetException on an already completed task.
                this.tcs.SetResult(result);
                // Returns a unit workflow, which ends the computation normally.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }
}
