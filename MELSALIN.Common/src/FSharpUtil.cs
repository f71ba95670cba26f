/*
 * Adapts C# Action and Func delegates of zero to four arguments into F# function values, so C#
 * code can pass callbacks to F# APIs that expect FSharpFunc. Each public ToFSharpFunc overload
 * only constructs one of the internal closure classes. That class stores the delegate and forwards
 * Invoke to it. Delegates with no arguments become functions of Unit, whose argument is ignored,
 * and Action delegates become functions returning Unit. Two- to four-argument delegates become
 * curried functions built on OptimizedClosures, so F# can call them with all arguments at once or
 * one at a time.
 */
using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Common
{
    public static class FSharpUtil
    {
        /// <summary>
        /// Type parameters cannot be inferred from a lambda with untyped parameters, so callers
        /// pass a typed delegate or explicit type arguments.
        /// </summary>
        public class CSharpFunc
        {
            /// <summary>
            /// The returned function takes F#'s unit argument and discards it, and each call runs
            /// action once.
            /// </summary>
            public static FSharpFunc<Unit, Unit> ToFSharpFunc(Action action)
            {
                // No null check happens here. A null action is stored anyway and only fails, with
                // NullReferenceException, when the function is invoked.
                return new ActionClosure(action);
            }

            public static FSharpFunc<T1, Unit> ToFSharpFunc<T1>(Action<T1> action)
            {
                return new ActionClosure<T1>(action);
            }

            /// <summary>
            /// The result is curried: applying it to one argument yields a function awaiting the
            /// second, and the action runs only once both are supplied.
            /// </summary>
            public static FSharpFunc<T1, FSharpFunc<T2, Unit>> ToFSharpFunc<T1, T2>(Action<T1, T2> action)
            {
                return new ActionClosure<T1, T2>(action);
            }

            public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, Unit>>> ToFSharpFunc<T1, T2, T3>(Action<T1, T2, T3> action)
            {
                return new ActionClosure<T1, T2, T3>(action);
            }

            public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, Unit>>>> ToFSharpFunc<T1, T2, T3, T4>(Action<T1, T2, T3, T4> action)
            {
                return new ActionClosure<T1, T2, T3, T4>(action);
            }

            /// <summary>
            /// func is invoked again on every call, so its result is never cached between calls.
            /// </summary>
            public static FSharpFunc<Unit, TResult> ToFSharpFunc<TResult>(Func<TResult> func)
            {
                return new FuncClosure<TResult>(func);
            }

            public static FSharpFunc<T1, TResult> ToFSharpFunc<T1, TResult>(Func<T1, TResult> func)
            {
                return new FuncClosure<T1, TResult>(func);
            }

            public static FSharpFunc<T1, FSharpFunc<T2, TResult>> ToFSharpFunc<T1, T2, TResult>(Func<T1, T2, TResult> func)
            {
                return new FuncClosure<T1, T2, TResult>(func);
            }

            public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, TResult>>> ToFSharpFunc<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func)
            {
                return new FuncClosure<T1, T2, T3, TResult>(func);
            }

            public static FSharpFunc<T1, FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, TResult>>>> ToFSharpFunc<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> func)
            {
                return new FuncClosure<T1, T2, T3, T4, TResult>(func);
            }
        }

        /// <summary>
        /// Exposes a parameterless Action as a unit -&gt; unit function.
        /// </summary>
        internal sealed class ActionClosure : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Read on every Invoke, so reassigning this public field changes what an already
            /// returned function does.
            /// </summary>
            public Action action;

            internal ActionClosure(Action action)
            {
                this.action = action;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                action.Invoke();
                // F# represents the unit value as null at runtime, so null is the Unit result
                // here.
                return null;
            }
        }

        internal sealed class ActionClosure<T1> : FSharpFunc<T1, Unit>
        {
            public Action<T1> action;

            internal ActionClosure(Action<T1> action)
            {
                this.action = action;
            }

            public override Unit Invoke(T1 a)
            {
                action.Invoke(a);
                return null;
            }
        }

        /// <summary>
        /// Deriving from OptimizedClosures lets F# call the two-argument Invoke directly. The
        /// single-argument Invoke inherited from the base handles partial application, so only this
        /// override is needed.
        /// </summary>
        internal sealed class ActionClosure<T1, T2> : OptimizedClosures.FSharpFunc<T1, T2, Unit>
        {
            public Action<T1, T2> action;

            internal ActionClosure(Action<T1, T2> action)
            {
                this.action = action;
            }

            public override Unit Invoke(T1 a, T2 b)
            {
                action.Invoke(a, b);
                return null;
            }
        }

        internal sealed class ActionClosure<T1, T2, T3> : OptimizedClosures.FSharpFunc<T1, T2, T3, Unit>
        {
            public Action<T1, T2, T3> action;

            internal ActionClosure(Action<T1, T2, T3> action)
            {
                this.action = action;
            }

            public override Unit Invoke(T1 a, T2 b, T3 c)
            {
                action.Invoke(a, b, c);
                return null;
            }
        }

        /// <summary>
        /// Same pattern as the two-argument closure, extended to four arguments.
        /// </summary>
        internal sealed class ActionClosure<T1, T2, T3, T4> : OptimizedClosures.FSharpFunc<T1, T2, T3, T4, Unit>
        {
            public Action<T1, T2, T3, T4> action;

            internal ActionClosure(Action<T1, T2, T3, T4> action)
            {
                this.action = action;
            }

            public override Unit Invoke(T1 a, T2 b, T3 c, T4 d)
            {
                action.Invoke(a, b, c, d);
                return null;
            }
        }

        /// <summary>
        /// Invoke ignores its unit argument and returns whatever func returns.
        /// </summary>
        internal sealed class FuncClosure<TResult> : FSharpFunc<Unit, TResult>
        {
            public Func<TResult> func;

            internal FuncClosure(Func<TResult> func)
            {
                this.func = func;
            }

            public override TResult Invoke(Unit unitVar0)
            {
                return func.Invoke();
            }
        }

        internal sealed class FuncClosure<T1, TResult> : FSharpFunc<T1, TResult>
        {
            public Func<T1, TResult> func;

            internal FuncClosure(Func<T1, TResult> func)
            {
                this.func = func;
            }

            public override TResult Invoke(T1 a)
            {
                return func.Invoke(a);
            }
        }

        /// <summary>
        /// Full application and partial application both come through the OptimizedClosures base,
        /// and only the full call reaches func.
        /// </summary>
        internal sealed class FuncClosure<T1, T2, TResult> : OptimizedClosures.FSharpFunc<T1, T2, TResult>
        {
            public Func<T1, T2, TResult> func;

            internal FuncClosure(Func<T1, T2, TResult> func)
            {
                this.func = func;
            }

            public override TResult Invoke(T1 a, T2 b)
            {
                return func.Invoke(a, b);
            }
        }

        internal sealed class FuncClosure<T1, T2, T3, TResult> : OptimizedClosures.FSharpFunc<T1, T2, T3, TResult>
        {
            public Func<T1, T2, T3, TResult> func;

            internal FuncClosure(Func<T1, T2, T3, TResult> func)
            {
                this.func = func;
            }

            public override TResult Invoke(T1 a, T2 b, T3 c)
            {
                return func.Invoke(a, b, c);
            }
        }

        internal sealed class FuncClosure<T1, T2, T3, T4, TResult> : OptimizedClosures.FSharpFunc<T1, T2, T3, T4, TResult>
        {
            public Func<T1, T2, T3, T4, TResult> func;

            internal FuncClosure(Func<T1, T2, T3, T4, TResult> func)
            {
                this.func = func;
            }

            public override TResult Invoke(T1 a, T2 b, T3 c, T4 d)
            {
                // Exceptions thrown by func propagate unchanged to the F# caller.
                return func.Invoke(a, b, c, d);
            }
        }
    }
}
