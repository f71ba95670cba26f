/*
 * Supplies small function objects and view models that tie check-button state, time picking and
 * loading flags to the view layer. Most classes are F# function values: each keeps its captured
 * subject, view model or continuation in public fields and does its work in Invoke. Check buttons
 * keep state in a CommonUtil.Subject of bool or of a (value, bool) pair. The toggle classes assign
 * a new Value, the sync classes copy that state into OPTBtnVM.On, and the add, remove and factory
 * classes manage handlers on the subject's Changed event. PullToRefVM and LoadingVM each hold a
 * bool property made by toProp that a start step raises and Receive lowers. Both set InitState to
 * 1 as their last constructor step, and each public member checks it first.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Input;
using MELSALIN.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        internal sealed partial class PickSetState<T> : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Each Invoke builds the pick anew: pickWithSub gets the subject, the value nameVsF
            /// returns for a unit argument, and an IdentityFunction, and the function it returns is
            /// then applied to pickMsgF.
            /// </summary>
            public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // nameVsF and pickWithSub run here on every Invoke, so the name value is taken
                // fresh for each pick rather than fixed when this closure was built.
                FSharpAsync<Microsoft.FSharp.Core.Unit> pickAsync = ModelCommonUtil.pickWithSub<T, FSharpFunc<object, object>>(pickSub, nameVsF.Invoke(null), new ModelCommonUtil.IdentityFunction()).Invoke(pickMsgF);
                // A new continuation object for each Invoke, paired with pickAsync in the binder
                // below.
                FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> continuation = new ModelCommonUtil.AsyncUnitFactory();
                // MakeAsync wraps the binder in an FSharpAsync, so the binder's work runs only
                // when the caller runs the returned async.
                return AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new ModelCommonUtil.AsyncUnitBinder(pickAsync, continuation));
            }
        }

        /// <summary>
        /// Selection path of the time picker: the chosen int is wrapped in Some and passed to the
        /// continuation.
        /// </summary>
        [Serializable]
        internal sealed class TimeSelectionCallback : FSharpFunc<int, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// PickTimeAsync gives this and TimeCancelCallback the same continuation, so the
            /// waiting side gets Some or None depending on which callback the picker calls.
            /// </summary>
            public FSharpFunc<FSharpOption<int>, Microsoft.FSharp.Core.Unit> cont;

            [DebuggerNonUserCode]
            internal TimeSelectionCallback(FSharpFunc<FSharpOption<int>, Microsoft.FSharp.Core.Unit> cont)
            {
                this.cont = cont;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(int hhmm)
            {
                return cont.Invoke(FSharpOption<int>.Some(hhmm));
            }
        }

        /// <summary>
        /// Cancel path: calls the continuation with null, which is how F# represents None for
        /// FSharpOption, so a cancelled pick resumes the caller normally with no value rather than
        /// with an error.
        /// </summary>
        [Serializable]
        internal sealed class TimeCancelCallback : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public FSharpFunc<FSharpOption<int>, Microsoft.FSharp.Core.Unit> cont;

            [DebuggerNonUserCode]
            internal TimeCancelCallback(FSharpFunc<FSharpOption<int>, Microsoft.FSharp.Core.Unit> cont)
            {
                this.cont = cont;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return cont.Invoke(null);
            }
        }

        /// <summary>
        /// Receives a tuple of three continuations, typed for a result, an Exception and an object.
        /// It opens the picker by sending a PickTimeSet through pickMsgF, and completion is left to
        /// the two callbacks attached to that message.
        /// </summary>
        [Serializable]
        internal sealed class PickTimeAsync : FSharpFunc<Tuple<FSharpFunc<FSharpOption<int>, Microsoft.FSharp.Core.Unit>, FSharpFunc<Exception, Microsoft.FSharp.Core.Unit>, FSharpFunc<object, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit>
        {
            public string title;

            /// <summary>
            /// Initial time given to the picker, passed unchanged into the PickTimeSet as the hhmm
            /// value.
            /// </summary>
            public int HourMinute;

            public FSharpFunc<PickTimeSet, Microsoft.FSharp.Core.Unit> pickMsgF;

            [DebuggerNonUserCode]
            internal PickTimeAsync(string title, int hhmm, FSharpFunc<PickTimeSet, Microsoft.FSharp.Core.Unit> pickMsgF)
            {
                this.title = title;
                this.HourMinute = hhmm;
                this.pickMsgF = pickMsgF;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Tuple<FSharpFunc<FSharpOption<int>, Microsoft.FSharp.Core.Unit>, FSharpFunc<Exception, Microsoft.FSharp.Core.Unit>, FSharpFunc<object, Microsoft.FSharp.Core.Unit>> tupledArg)
            {
                FSharpFunc<FSharpOption<int>, Microsoft.FSharp.Core.Unit> cont = tupledArg.Item1;
                // Both callbacks wrap Item1, so a selection and a cancel both complete through the
                // result continuation, as Some hhmm or as None.
                return pickMsgF.Invoke(new PickTimeSet(title, HourMinute, new ModelCommonUtil.TimeSelectionCallback(cont), new ModelCommonUtil.TimeCancelCallback(cont)));
            }
        }

        /// <summary>
        /// Passes the int to InnerFunc and returns its string unchanged; CurriedIntToStringWrapper
        /// uses it to wrap the second stage of a two-int function.
        /// </summary>
        [Serializable]
        internal sealed class IntToStringWrapper : FSharpFunc<int, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> InnerFunc;

            [DebuggerNonUserCode]
            internal IntToStringWrapper(FSharpFunc<int, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(int value)
            {
                return InnerFunc.Invoke(value);
            }
        }

        /// <summary>
        /// Applies the first int to InnerFunc, then wraps the returned one-argument function in a
        /// new IntToStringWrapper. For f applied to 9 and then 30: Invoke(9) returns a wrapper
        /// around f 9, and that wrapper's Invoke(30) returns f 9 30.
        /// </summary>
        [Serializable]
        internal sealed class CurriedIntToStringWrapper : FSharpFunc<int, FSharpFunc<int, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, string>> InnerFunc;

            [DebuggerNonUserCode]
            internal CurriedIntToStringWrapper(FSharpFunc<int, FSharpFunc<int, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<int, string> Invoke(int value)
            {
                FSharpFunc<int, string> inner = InnerFunc.Invoke(value);
                return new ModelCommonUtil.IntToStringWrapper(inner);
            }
        }

        /// <summary>
        /// Flips the bool in seleSub through its Value setter, reading the current value at call
        /// time, so repeated calls alternate true, false, true.
        /// </summary>
        [Serializable]
        internal sealed class ToggleCheckState : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<bool> seleSub;

            [DebuggerNonUserCode]
            internal ToggleCheckState(CommonUtil.Subject<bool> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                seleSub.Value = !seleSub.Value;
                return null;
            }
        }

        /// <summary>
        /// Changed handler that copies the subject's current Value into ViewModel.On. The event
        /// argument is ignored, so On follows whatever Value holds when the handler runs.
        /// </summary>
        [Serializable]
        internal sealed class OnCheckChangedHandler : FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<bool> seleSub;

            public ModelCommonUtil.OPTBtnVM ViewModel;

            [DebuggerNonUserCode]
            internal OnCheckChangedHandler(CommonUtil.Subject<bool> seleSub, ModelCommonUtil.OPTBtnVM vm)
            {
                this.seleSub = seleSub;
                this.ViewModel = vm;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(bool _arg1)
            {
                ViewModel.On = seleSub.Value;
                return null;
            }
        }

        /// <summary>
        /// Adds a handler to seleSub.Changed; CheckRemoveHandler detaches from the same event.
        /// </summary>
        [Serializable]
        internal sealed class CheckAddHandler : FSharpFunc<FSharpHandler<bool>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<bool> seleSub;

            [DebuggerNonUserCode]
            internal CheckAddHandler(CommonUtil.Subject<bool> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                seleSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from seleSub.Changed. Delegate removal matches target and method, so
        /// only a delegate equal to one added earlier is detached. A delegate from a second factory
        /// call has a different invoker as its target, so passing it removes nothing.
        /// </summary>
        [Serializable]
        internal sealed class CheckRemoveHandler : FSharpFunc<FSharpHandler<bool>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<bool> seleSub;

            [DebuggerNonUserCode]
            internal CheckRemoveHandler(CommonUtil.Subject<bool> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                seleSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# function that takes a sender and then a bool to the two-argument
        /// FSharpHandler signature. InvokeFast applies both arguments in a single call when the
        /// function supports that, and otherwise applies them one at a time.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class BoolCallbackInvoker2
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback;

            public BoolCallbackInvoker2(FSharpFunc<object, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, bool value)
            {
                FSharpFunc<object, bool>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, value);
            }
        }

        /// <summary>
        /// Makes a new invoker for every callback, so each call returns a distinct delegate even
        /// when given the same callback.
        /// </summary>
        [Serializable]
        internal sealed class BoolHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>>, FSharpHandler<bool>>
        {
            [DebuggerNonUserCode]
            internal BoolHandlerFactory()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new FSharpHandler<bool>(new ModelCommonUtil.BoolCallbackInvoker2(callback).Invoke);
            }
        }

        /// <summary>
        /// Flips only the bool of the pair. Tuple is immutable, so a new pair with the same Item1
        /// is assigned: for (x, false) the new Value is (x, true). A null Value throws when Item1
        /// is read.
        /// </summary>
        [Serializable]
        internal sealed class ToggleCheckedTuple<a> : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            [DebuggerNonUserCode]
            internal ToggleCheckedTuple(CommonUtil.Subject<Tuple<a, bool>> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                seleSub.Value = new Tuple<a, bool>(seleSub.Value.Item1, !seleSub.Value.Item2);
                return null;
            }
        }

        /// <summary>
        /// Changed handler for the pair subject: sets ViewModel.On from Item2 of the subject's
        /// current Value, not from the event argument.
        /// </summary>
        [Serializable]
        internal sealed class SyncOnFlag<a> : FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            public ModelCommonUtil.OPTBtnVM ViewModel;

            [DebuggerNonUserCode]
            internal SyncOnFlag(CommonUtil.Subject<Tuple<a, bool>> seleSub, ModelCommonUtil.OPTBtnVM vm)
            {
                this.seleSub = seleSub;
                this.ViewModel = vm;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Tuple<a, bool> _arg1)
            {
                ViewModel.On = seleSub.Value.Item2;
                return null;
            }
        }

        /// <summary>
        /// Adds a handler to the pair subject's Changed event; TupleRemoveHandler takes it off
        /// again.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeFlagChanged<a> : FSharpFunc<FSharpHandler<Tuple<a, bool>>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            [DebuggerNonUserCode]
            internal SubscribeFlagChanged(CommonUtil.Subject<Tuple<a, bool>> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(FSharpHandler<Tuple<a, bool>> eventDelegate)
            {
                seleSub.Changed += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class TupleRemoveHandler<a> : FSharpFunc<FSharpHandler<Tuple<a, bool>>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            [DebuggerNonUserCode]
            internal TupleRemoveHandler(CommonUtil.Subject<Tuple<a, bool>> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(FSharpHandler<Tuple<a, bool>> eventDelegate)
            {
                seleSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Pair version of BoolCallbackInvoker2: applies the sender and the (value, bool) pair to a
        /// curried callback through InvokeFast.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class FlagCallbackInvoker<a>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>> callback;

            public FlagCallbackInvoker(FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, Tuple<a, bool> value)
            {
                FSharpFunc<object, Tuple<a, bool>>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, value);
            }
        }

        /// <summary>
        /// Wraps each callback in a new FlagCallbackInvoker and returns a delegate bound to its
        /// Invoke.
        /// </summary>
        [Serializable]
        internal sealed class FlagHandlerFactory<a> : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>>, FSharpHandler<Tuple<a, bool>>>
        {
            [DebuggerNonUserCode]
            internal FlagHandlerFactory()
            {
            }

            public override FSharpHandler<Tuple<a, bool>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new FSharpHandler<Tuple<a, bool>>(new ModelCommonUtil.FlagCallbackInvoker<a>(callback).Invoke);
            }
        }

        /// <summary>
        /// Writes the fixed Enabled value into Item2 and keeps the Item1 read at call time. Running
        /// it twice gives the same result, unlike a toggle.
        /// </summary>
        [Serializable]
        internal sealed class SetFlag<a> : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            /// <summary>
            /// Fixed at construction; ToggleAndCheck passes the flipped value it computed before
            /// calling checkF.
            /// </summary>
            public bool Enabled;

            [DebuggerNonUserCode]
            internal SetFlag(CommonUtil.Subject<Tuple<a, bool>> seleSub, bool be)
            {
                this.seleSub = seleSub;
                this.Enabled = be;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                seleSub.Value = new Tuple<a, bool>(seleSub.Value.Item1, Enabled);
                return null;
            }
        }

        /// <summary>
        /// Proposes a toggle without applying it: checkF receives the flipped flag and a SetFlag
        /// that would store it. The subject changes only if checkF invokes that SetFlag.
        /// </summary>
        [Serializable]
        internal sealed class ToggleAndCheck<a> : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public FSharpFunc<Tuple<bool, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit> checkF;

            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            [DebuggerNonUserCode]
            internal ToggleAndCheck(FSharpFunc<Tuple<bool, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit> checkF, CommonUtil.Subject<Tuple<a, bool>> seleSub)
            {
                this.checkF = checkF;
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                // Example: with Value (x, true), newValue is false. The SetFlag writes false even
                // if the subject changed before checkF runs it, so a delayed confirmation does not
                // flip the flag a second time.
                bool newValue = !seleSub.Value.Item2;
                return checkF.Invoke(new Tuple<bool, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>(newValue, new ModelCommonUtil.SetFlag<a>(seleSub, newValue)));
            }
        }

        /// <summary>
        /// Sets On from Item2 of the subject's current Value, ignoring the event argument, the same
        /// way SyncOnFlag does.
        /// </summary>
        [Serializable]
        internal sealed class SyncOnTupleFlag<a> : FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            public ModelCommonUtil.OPTBtnVM ViewModel;

            [DebuggerNonUserCode]
            internal SyncOnTupleFlag(CommonUtil.Subject<Tuple<a, bool>> seleSub, ModelCommonUtil.OPTBtnVM vm)
            {
                this.seleSub = seleSub;
                this.ViewModel = vm;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Tuple<a, bool> _arg1)
            {
                ViewModel.On = seleSub.Value.Item2;
                return null;
            }
        }

        /// <summary>
        /// Adds a handler to the pair subject's Changed event; TupleCheckRemove is the matching
        /// removal.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeTupleChanged<a> : FSharpFunc<FSharpHandler<Tuple<a, bool>>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            [DebuggerNonUserCode]
            internal SubscribeTupleChanged(CommonUtil.Subject<Tuple<a, bool>> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(FSharpHandler<Tuple<a, bool>> eventDelegate)
            {
                seleSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removal matches delegate target and method, so the delegate passed must equal the one
        /// that was added.
        /// </summary>
        [Serializable]
        internal sealed class TupleCheckRemove<a> : FSharpFunc<FSharpHandler<Tuple<a, bool>>, Microsoft.FSharp.Core.Unit>
        {
            public CommonUtil.Subject<Tuple<a, bool>> seleSub;

            [DebuggerNonUserCode]
            internal TupleCheckRemove(CommonUtil.Subject<Tuple<a, bool>> seleSub)
            {
                this.seleSub = seleSub;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(FSharpHandler<Tuple<a, bool>> eventDelegate)
            {
                seleSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried callback that takes a sender and then a pair to the FSharpHandler
        /// delegate signature through InvokeFast.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class TupleCallbackInvoker<a>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>> callback;

            public TupleCallbackInvoker(FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, Tuple<a, bool> value)
            {
                FSharpFunc<object, Tuple<a, bool>>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, value);
            }
        }

        /// <summary>
        /// Returns a delegate bound to a new TupleCallbackInvoker for each callback.
        /// </summary>
        [Serializable]
        internal sealed class TupleCheckFactory<a> : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>>, FSharpHandler<Tuple<a, bool>>>
        {
            [DebuggerNonUserCode]
            internal TupleCheckFactory()
            {
            }

            public override FSharpHandler<Tuple<a, bool>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<a, bool>, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new FSharpHandler<Tuple<a, bool>>(new ModelCommonUtil.TupleCallbackInvoker<a>(callback).Invoke);
            }
        }

        /// <summary>
        /// Pull-to-refresh view model: running ReloadCmd raises IsReloading and calls the request
        /// function, and Receive lowers the flag again.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Serializable]
        public class PullToRefVM : ViewModelBase
        {
            /// <summary>
            /// Setter returned by toProp with _reloading; IsReloading reads the ref cell, and the
            /// code here changes the flag only through this setter.
            /// </summary>
            internal FSharpFunc<bool, Microsoft.FSharp.Core.Unit> _setReloading;

            internal FSharpRef<bool> _reloading;

            internal ICommand _reloadCmd;

            /// <summary>A pull-to-refresh whose pull marks it reloading and runs reqF.</summary>
            public PullToRefVM(FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> reqF)
            {
                // toProp starts the flag at false under the name IsReloading and returns the
                // backing ref cell and its setter.
                Tuple<FSharpRef<bool>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> prop = this.toProp<bool>(false, "IsReloading");
                _reloading = prop.Item1;
                _setReloading = prop.Item2;
                // The command wraps a ReloadRequest that captures this instance and reqF, so each
                // run goes through this object's setter.
                _reloadCmd = VmUtil.toEverCmd(new ModelCommonUtil.ReloadRequest { @this = this, reqF = reqF });
                // Assigned last: each member calls FailInit while InitState is below 1, so any
                // access before this line fails instead of reading fields that are not yet set.
                InitState = 1;
            }

            public bool IsReloading
            {
                get
                {
                    if (InitState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return _reloading.contents;
                }
            }

            public void Receive()
            {
                if (InitState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // Only a raised flag is cleared, so a Receive while not reloading makes no setter
                // call.
                if (_reloading.contents)
                {
                    _setReloading.Invoke(false);
                }
            }

            public ICommand ReloadCmd
            {
                get
                {
                    if (InitState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return _reloadCmd;
                }
            }

            /// <summary>
            /// Zero until the constructor finishes and 1 afterwards; the members check it before
            /// use.
            /// </summary>
            internal int InitState;
        }

        /// <summary>
        /// Body of ReloadCmd; the command parameter is ignored.
        /// </summary>
        [Serializable]
        internal sealed class ReloadRequest : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.PullToRefVM @this;

            public FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> reqF;

            public override Microsoft.FSharp.Core.Unit Invoke(object _arg1)
            {
                // The flag is raised before reqF runs. If reqF reaches Receive before returning,
                // the flag therefore ends cleared instead of being set back to true afterwards and
                // left raised.
                @this._setReloading.Invoke(true);
                return reqF.Invoke(null);
            }
        }

        /// <summary>
        /// Loading flag that is raised only after an arm: Init or InitDistinct arms it, Start
        /// raises IsLoading if armed, and Receive lowers it and disarms. After one Start and
        /// Receive cycle, further Starts raise nothing until the next arm.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Serializable]
        public class LoadingVM : ViewModelBase
        {
            /// <summary>
            /// Arm flag: set by Init, and by InitDistinct when the key changes. Only a Receive that
            /// finds IsLoading raised clears it.
            /// </summary>
            internal bool _isInit;

            internal FSharpFunc<bool, Microsoft.FSharp.Core.Unit> _setLoading;

            internal FSharpRef<bool> _loading;

            /// <summary>Not loading and not armed until Init.</summary>
            public LoadingVM()
            {
                Tuple<FSharpRef<bool>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> prop = this.toProp<bool>(false, "IsLoading");
                _loading = prop.Item1;
                _setLoading = prop.Item2;
                InitState = 1;
            }

            public bool IsLoading
            {
                get
                {
                    if (InitState < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return _loading.contents;
                }
            }

            /// <summary>
            /// Arms every time; calling it again before Receive just keeps it armed.
            /// </summary>
            public void Init()
            {
                if (InitState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                _isInit = true;
            }

            /// <summary>
            /// Key from the last InitDistinct call; null until the first call.
            /// </summary>
            internal string _preKey;

            /// <summary>
            /// Arms only when the key differs from the previous one, compared with object.Equals so
            /// null keys work. Example: "a" arms; after Start and Receive, "a" again does not arm
            /// and Start does nothing; "b" arms again. A first call with null equals the initial
            /// null and does not arm.
            /// </summary>
            public void InitDistinct(string key)
            {
                if (InitState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                if (!object.Equals(_preKey, key))
                {
                    _isInit = true;
                }
                // Stored whether or not it changed, so the next call compares against this key.
                _preKey = key;
            }

            public void Start()
            {
                if (InitState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // Without an arm this does nothing, even when IsLoading is false.
                if (_isInit)
                {
                    _setLoading.Invoke(true);
                }
            }

            public void Receive()
            {
                if (InitState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // Both conditions are needed: a Receive before Start leaves the arm in place, so
                // the next Start still raises the flag.
                if (_isInit && _loading.contents)
                {
                    _isInit = false;
                    _setLoading.Invoke(false);
                }
            }

            internal int InitState;
        }

        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed partial class Nari : IEquatable<Nari>, IStructuralEquatable, IComparable<Nari>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Nari is a union with one case and no fields; Instance returns the single shared
            /// object kept in _unique_Nari.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static Nari Instance
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_Nari;
                }
            }

            /// <summary>
            /// Internal, so code outside this assembly can only get a Nari through Instance.
            /// </summary>
            [DebuggerNonUserCode]
            internal Nari()
            {
            }

            /// <summary>
            /// Created once when the type is initialised and returned by every Instance call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Nari _unique_Nari = new Nari();
        }
    }
}
