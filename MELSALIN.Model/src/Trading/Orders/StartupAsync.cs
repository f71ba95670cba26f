/*
 * Adapts the PropertyChanged event and the ViewModelBase property helpers to F# function values,
 * and holds a static async workflow built once when the type is first used. The Add and Remove
 * handler functions each capture one notifying object and subscribe or unsubscribe whatever
 * delegate they are given. The factory turns a curried callback into a PropertyChangedEventHandler
 * through an invoker object. The property closures capture a view model and initial values, then
 * pass a name or a new value on to the view model's helpers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Model.Core;

namespace Trading.Orders
{
    internal static class StartupAsync
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static FSharpAsync<Unit> StartupWorkflow;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int StartupStage;

        static StartupAsync()
        {
            // Delay only wraps the body, so the body runs each time the workflow is started, not
            // here in the static constructor.
            StartupWorkflow = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new VmUtil.ZeroAsyncCommandBody());
        }

        [Serializable]
        internal sealed class AddPropertyChangedHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;

            [DebuggerNonUserCode]
            internal AddPropertyChangedHandler(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            /// <summary>
            /// Returns null because F# represents the unit value as null.
            /// </summary>
            public sealed override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class RemovePropertyChangedHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;

            [DebuggerNonUserCode]
            internal RemovePropertyChangedHandler(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            /// <summary>
            /// Unsubscribing only works with the same delegate instance that was added, because
            /// delegates compare equal only with the same target and method.
            /// </summary>
            public sealed override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                this.eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Gives a curried F# callback an instance method, so a standard .NET event delegate can be
        /// bound to it.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PropertyChangedCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

            public PropertyChangedCallbackInvoker(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            /// <summary>
            /// InvokeFast applies the curried callback to the sender and the event args in one
            /// call, without building the partially applied function in between.
            /// </summary>
            internal void Invoke(object delegateArg0, PropertyChangedEventArgs delegateArg1)
            {
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class PropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
        {
            [DebuggerNonUserCode]
            internal PropertyChangedHandlerFactory()
            {
            }

            /// <summary>
            /// Each call builds a new invoker, so two delegates made from the same callback are not
            /// equal, and the exact returned delegate must be kept for removal.
            /// </summary>
            public sealed override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                return new PropertyChangedEventHandler(new StartupAsync.PropertyChangedCallbackInvoker(callback).Invoke);
            }
        }

        [Serializable]
        internal sealed class ToPropClosure<T> : FSharpFunc<string, Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>>
        {
            public ViewModelBase @this;
            public T InitialValue;

            /// <summary>
            /// Supplies the property name when invoked and returns toProp's pair, a reference cell
            /// and its setter function.
            /// </summary>
            public override Tuple<FSharpRef<T>, FSharpFunc<T, Unit>> Invoke(string name)
            {
                return this.@this.toProp<T>(this.InitialValue, name);
            }
        }

        [Serializable]
        internal sealed class ToPropFClosure<T> : FSharpFunc<string, Tuple<FSharpRef<T>, FSharpFunc<T, Unit>>>
        {
            public ViewModelBase @this;
            public T InitialValue;
            public FSharpFunc<T, Unit> Setter;

            /// <summary>
            /// Works like the toProp closure but also passes the captured Setter to toPropF.
            /// </summary>
            public override Tuple<FSharpRef<T>, FSharpFunc<T, Unit>> Invoke(string name)
            {
                return this.@this.toPropF<T>(this.InitialValue, this.Setter, name);
            }
        }

        [Serializable]
        internal sealed class SetPropClosure<T> : FSharpFunc<T, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ViewModelBase @this;
            public string name;
            public FSharpRef<T> rVal;

            /// <summary>
            /// Hands the captured reference cell and name to setProp with the new value.
            /// </summary>
            public override Unit Invoke(T value)
            {
                this.@this.setProp<T>(this.rVal, this.name, value);
                return null;
            }
        }

        [Serializable]
        internal sealed class SetPropFClosure<T> : FSharpFunc<T, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ViewModelBase @this;
            public FSharpFunc<T, Unit> Setter;
            public string name;
            public FSharpRef<T> rVal;

            /// <summary>
            /// Same as the setProp closure, but also passes the captured Setter to setPropF.
            /// </summary>
            public override Unit Invoke(T value)
            {
                this.@this.setPropF<T>(this.rVal, this.name, this.Setter, value);
                return null;
            }
        }
    }
}
