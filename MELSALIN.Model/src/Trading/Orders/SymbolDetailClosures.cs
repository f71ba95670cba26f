/*
 * Function objects used by SymbolDetailViewModel. They post view messages, set a login-delay flag,
 * react to info-type changes, add and remove handlers on a Subject's Changed event, turn a curried
 * callback into an event handler, and match (index, view model) pairs by index. Those without a
 * result return null, which is how the F# unit value is represented. InfoTypeChangedHandler and
 * CurrentIndexMatcher have no constructor, so their @this field must be assigned before Invoke or
 * Invoke throws NullReferenceException.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Trading.Orders
{
    internal static class SymbolDetailClosures
    {
        /// <summary>
        /// Posts each view message through GlobalDef.postVMsg, with the captured view model as
        /// sender.
        /// </summary>
        [Serializable]
        internal sealed class DetailMessagePoster : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolDetailViewModel sender;

            [DebuggerNonUserCode]
            internal DetailMessagePoster(MELSALIN.Model.SymbolDetailViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.SymbolDetailViewModel, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Writes the given flag to objectArg._asDelaySub.Value. LoginDelaySetterTwo and
        /// LoginDelaySetterThree do the same on the instance each one holds.
        /// </summary>
        [Serializable]
        internal sealed class LoginDelaySetterOne : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ModelCommonUtil.NeedLoginDelay objectArg;

            [DebuggerNonUserCode]
            internal LoginDelaySetterOne(MELSALIN.Model.ModelCommonUtil.NeedLoginDelay objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(bool value)
            {
                objectArg._asDelaySub.Value = value;
                return null;
            }
        }

        [Serializable]
        internal sealed class LoginDelaySetterTwo : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ModelCommonUtil.NeedLoginDelay objectArg;

            [DebuggerNonUserCode]
            internal LoginDelaySetterTwo(MELSALIN.Model.ModelCommonUtil.NeedLoginDelay objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(bool value)
            {
                objectArg._asDelaySub.Value = value;
                return null;
            }
        }

        [Serializable]
        internal sealed class LoginDelaySetterThree : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ModelCommonUtil.NeedLoginDelay objectArg;

            [DebuggerNonUserCode]
            internal LoginDelaySetterThree(MELSALIN.Model.ModelCommonUtil.NeedLoginDelay objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(bool value)
            {
                objectArg._asDelaySub.Value = value;
                return null;
            }
        }

        [Serializable]
        internal sealed class InfoTypeChangedHandler : FSharpFunc<FSharpChoice<int, int, int>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolDetailViewModel @this;

            public override Unit Invoke(FSharpChoice<int, int, int> x)
            {
                @this.infoTypeChanged();
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to eventTarget.Changed, so every later change raised by the
        /// subject reaches that handler.
        /// </summary>
        [Serializable]
        internal sealed class SubjectChangedSubscriber : FSharpFunc<FSharpHandler<FSharpChoice<int, int, int>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<FSharpChoice<int, int, int>> eventTarget;

            [DebuggerNonUserCode]
            internal SubjectChangedSubscriber(MELSALIN.Common.CommonUtil.Subject<FSharpChoice<int, int, int>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<FSharpChoice<int, int, int>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Delegate removal matches by target and method, so this must receive the same handler
        /// instance that was added. A handler rebuilt from the same callback does not match,
        /// because HandlerFactory wraps each callback in a new CallbackInvoker.
        /// </summary>
        [Serializable]
        internal sealed class SubjectChangedUnsubscriber : FSharpFunc<FSharpHandler<FSharpChoice<int, int, int>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<FSharpChoice<int, int, int>> eventTarget;

            [DebuggerNonUserCode]
            internal SubjectChangedUnsubscriber(MELSALIN.Common.CommonUtil.Subject<FSharpChoice<int, int, int>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<FSharpChoice<int, int, int>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried callback so it can sit behind an FSharpHandler delegate, whose method
        /// receives sender and args together.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [SpecialName]
        internal sealed class CallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<FSharpChoice<int, int, int>, Unit>> callback;

            public CallbackInvoker(FSharpFunc<object, FSharpFunc<FSharpChoice<int, int, int>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, FSharpChoice<int, int, int> args)
            {
                // InvokeFast applies sender and then args to the curried callback; the unit result
                // is discarded.
                FSharpFunc<object, FSharpChoice<int, int, int>>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Builds an FSharpHandler bound to a fresh CallbackInvoker. Two calls with the same
        /// callback therefore give handlers that are not equal as delegates.
        /// </summary>
        [Serializable]
        internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpChoice<int, int, int>, Unit>>, FSharpHandler<FSharpChoice<int, int, int>>>
        {
            [DebuggerNonUserCode]
            internal HandlerFactory()
            {
            }

            public override FSharpHandler<FSharpChoice<int, int, int>> Invoke(FSharpFunc<object, FSharpFunc<FSharpChoice<int, int, int>, Unit>> callback)
            {
                return new FSharpHandler<FSharpChoice<int, int, int>>(new SymbolDetailClosures.CallbackInvoker(callback).Invoke);
            }
        }

        [Serializable]
        internal sealed class CurrentIndexMatcher : FSharpFunc<Tuple<int, MELSALIN.Model.Core.ViewModelBase>, bool>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolDetailViewModel @this;

            /// <summary>
            /// Reads currentIndex at every call, so the predicate follows later changes to the view
            /// model's index.
            /// </summary>
            public override bool Invoke(Tuple<int, MELSALIN.Model.Core.ViewModelBase> x)
            {
                return x.Item1 == @this.currentIndex;
            }
        }

        /// <summary>
        /// Unlike CurrentIndexMatcher, the index is fixed at construction. With selectIndex 1, the
        /// pair (1, vm) matches and (0, vm) does not.
        /// </summary>
        [Serializable]
        internal sealed class SelectIndexMatcher : FSharpFunc<Tuple<int, MELSALIN.Model.Core.ViewModelBase>, bool>
        {
            public int selectIndex;

            [DebuggerNonUserCode]
            internal SelectIndexMatcher(int selectIndex)
            {
                this.selectIndex = selectIndex;
            }

            public override bool Invoke(Tuple<int, MELSALIN.Model.Core.ViewModelBase> x)
            {
                return x.Item1 == selectIndex;
            }
        }
    }
}
