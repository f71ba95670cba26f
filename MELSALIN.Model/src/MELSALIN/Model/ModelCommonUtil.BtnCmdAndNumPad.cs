/*
 * Runs an async action for OPTBtnVM so that a start made while an earlier run is still going is
 * dropped, and defines the NumPadVM number pad view model. StartAsyncOnEvent starts a delayed
 * GuardedAsyncBody on the calling thread. That body skips the work when the _executingSub flag is
 * true. Otherwise it sets the flag, runs the action and then the AsyncBodyFunc step through
 * BindAsyncStep, and clears the flag in a try/finally built from TryFinallyAsync and
 * ClearExecutingFlag. Other closures turn Subject<bool>.Changed into an event source, compute
 * button colours and merge observables. NumPadVM keeps typed text in _numSub, derives its
 * formatted text and dot-button state from it, and accepts a key only when the result fits maxLen
 * and decScale.
 */
using System;
using System.Windows.Input;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Newtonsoft.Json;
namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// Async step that runs asyncF in the caller's activation context ctxt. When asyncF
        /// completes, it passes the result to binder and continues with the async that binder
        /// returns.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> asyncF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindAsyncStep(
              FSharpAsync<Unit> asyncF,
              FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.asyncF = asyncF;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.asyncF, this.binder);
            }
        }

        /// <summary>
        /// Inner check, made only when the delayed guarded body actually begins. When idle it
        /// claims _executingSub and returns asyncF followed by the AsyncBodyFunc step. When busy it
        /// returns an empty async that completes at once.
        /// </summary>
        [Serializable]
        internal sealed class ExecuteIfIdle : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ExecuteIfIdle(ModelCommonUtil.OPTBtnVM @this, FSharpAsync<Unit> asyncF)
            {
                this.@this = @this;
                this.asyncF = asyncF;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.OPTBtnVM @this;
            public FSharpAsync<Unit> asyncF;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The flag is set before asyncF starts, so any start made while asyncF is awaiting
                // reads true and is turned away by GuardedAsyncBody.
                if (!this.@this._executingSub.Value)
                {
                    this.@this._executingSub.Value = true;
                    FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ModelCommonUtil.AsyncBodyFunc();
                    return AsyncPrimitives.MakeAsync<Unit>(new ModelCommonUtil.BindAsyncStep(this.asyncF, binder));
                }
                else
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Compensation half of the try/finally that GuardedAsyncBody builds; it resets the
        /// OPTBtnVM's _executingSub so that later starts run again.
        /// </summary>
        [Serializable]
        internal sealed class ClearExecutingFlag : FSharpFunc<Unit, Unit>
        {
            internal ClearExecutingFlag(ModelCommonUtil.OPTBtnVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.OPTBtnVM @this;

            public override Unit Invoke(Unit unitVar)
            {
                // This runs whether the action finishes, fails or is cancelled. A press that finds
                // the flag already set never reaches this step, so a running action keeps it true.
                this.@this._executingSub.Value = false;
                return null;
            }
        }

        /// <summary>
        /// Async step that runs computation and then compensation however computation ends, through
        /// AsyncPrimitives.TryFinally in the caller's context. GuardedAsyncBody pairs it with
        /// ClearExecutingFlag.
        /// </summary>
        [Serializable]
        internal sealed class TryFinallyAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> compensation;
            [DebuggerNonUserCode]
            internal TryFinallyAsync(
              FSharpAsync<Unit> computation,
              FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryFinally<Unit>(ctxt, this.computation, this.compensation);
            }
        }

        /// <summary>
        /// Outer guard for one run. When _executingSub is already true, it yields an empty async.
        /// Otherwise it wraps a delayed ExecuteIfIdle in a try/finally whose finally step is
        /// ClearExecutingFlag.
        /// </summary>
        [Serializable]
        internal sealed class GuardedAsyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal GuardedAsyncBody(ModelCommonUtil.OPTBtnVM @this, FSharpAsync<Unit> asyncF)
            {
                this.@this = @this;
                this.asyncF = asyncF;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.OPTBtnVM @this;
            public FSharpAsync<Unit> asyncF;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                if (this.@this._executingSub.Value)
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                // Delay means the flag is read and set only when the try body starts, not while
                // this method is building it.
                FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.ExecuteIfIdle(this.@this, this.asyncF));
                FSharpFunc<Unit, Unit> compensation = new ModelCommonUtil.ClearExecutingFlag(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(new ModelCommonUtil.TryFinallyAsync(body, compensation));
            }
        }

        /// <summary>
        /// Entry point of a guarded run; its object argument is ignored. Two starts in a row show
        /// the effect: the first sets the flag and runs until its first wait, and the second then
        /// finds the flag true and does nothing.
        /// </summary>
        [Serializable]
        internal sealed class StartAsyncOnEvent : FSharpFunc<object, Unit>
        {
            internal StartAsyncOnEvent(ModelCommonUtil.OPTBtnVM @this, FSharpAsync<Unit> asyncF)
            {
                this.@this = @this;
                this.asyncF = asyncF;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.OPTBtnVM @this;
            public FSharpAsync<Unit> asyncF;

            public override Unit Invoke(object _arg2)
            {
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.GuardedAsyncBody(this.@this, this.asyncF));
                // StartImmediate runs on the calling thread, with no explicit cancellation token.
                // The guard check and the flag set therefore finish before this call returns, and
                // the action itself runs up to its first asynchronous wait.
                FSharpAsync.StartImmediate(computation, null);
                return null;
            }
        }

        /// <summary>
        /// Discards the bool it receives and calls canE with unit, so any bool notification can
        /// drive a parameterless callback.
        /// </summary>
        [Serializable]
        internal sealed class CanExecuteAdapter : FSharpFunc<bool, Unit>
        {
            public FSharpFunc<Unit, Unit> canE;

            [DebuggerNonUserCode]
            internal CanExecuteAdapter(FSharpFunc<Unit, Unit> canE)
            {
                this.canE = canE;
            }

            public override Unit Invoke(bool _arg3)
            {
                return this.canE.Invoke(null);
            }
        }

        /// <summary>
        /// Add half of an event source over a Subject&lt;bool&gt;; it subscribes the given handler
        /// to Changed. RemoveChangedListener undoes this, and CallbackToHandler builds the handler.
        /// </summary>
        [Serializable]
        internal sealed class AddChangedListener : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal AddChangedListener(CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Unsubscribes the same delegate instance from Changed. A separately built delegate that
        /// wraps the same callback is a different delegate and is not removed.
        /// </summary>
        [Serializable]
        internal sealed class RemoveChangedListener : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal RemoveChangedListener(CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried callback and exposes the (sender, bool) method that an
        /// FSharpHandler&lt;bool&gt; points to. InvokeFast applies both arguments in one call when
        /// the callback is an optimized two-argument closure, and applies them one at a time
        /// otherwise.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class BoolCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public BoolCallbackInvoker(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, bool delegateArg1)
            {
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Turns a curried (sender, bool) callback into an FSharpHandler&lt;bool&gt; through a
        /// fresh BoolCallbackInvoker, so each call yields a new delegate.
        /// </summary>
        [Serializable]
        internal sealed class CallbackToHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            [DebuggerNonUserCode]
            internal CallbackToHandler()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                return new FSharpHandler<bool>(new ModelCommonUtil.BoolCallbackInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Behaves like CanExecuteAdapter: it ignores the bool and calls canE with unit.
        /// </summary>
        [Serializable]
        internal sealed class CanExecuteBoolAdapter : FSharpFunc<bool, Unit>
        {
            public FSharpFunc<Unit, Unit> canE;

            [DebuggerNonUserCode]
            internal CanExecuteBoolAdapter(FSharpFunc<Unit, Unit> canE)
            {
                this.canE = canE;
            }

            public override Unit Invoke(bool _arg4)
            {
                return this.canE.Invoke(null);
            }
        }

        /// <summary>
        /// Behaves like AddChangedListener: it subscribes the handler to the subject's Changed
        /// event.
        /// </summary>
        [Serializable]
        internal sealed class AddChangedHandler : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal AddChangedHandler(CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Behaves like RemoveChangedListener, with the same rule that only the identical delegate
        /// instance is removed.
        /// </summary>
        [Serializable]
        internal sealed class RemoveChangedHandler : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal RemoveChangedHandler(CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Behaves like BoolCallbackInvoker: it forwards sender and bool to the curried callback
        /// through InvokeFast.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class BoolCallbackForwarder
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public BoolCallbackForwarder(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, bool delegateArg1)
            {
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Behaves like CallbackToHandler, producing a new FSharpHandler&lt;bool&gt; over a fresh
        /// BoolCallbackForwarder on each call.
        /// </summary>
        [Serializable]
        internal sealed class CallbackToHandlerConverter : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            [DebuggerNonUserCode]
            internal CallbackToHandlerConverter()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                return new FSharpHandler<bool>(new ModelCommonUtil.BoolCallbackForwarder(callback).Invoke);
            }
        }

        /// <summary>
        /// Reads the button's current enable flag and custom text colour on each call and passes
        /// them to txtColor. Nothing is cached, so the result follows the subjects' latest values.
        /// </summary>
        [Serializable]
        internal sealed class TextColorProvider : FSharpFunc<Unit, ModelCommonUtil.BtnTxtColor>
        {
            internal TextColorProvider(ModelCommonUtil.OPTBtnVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.OPTBtnVM @this;

            public override ModelCommonUtil.BtnTxtColor Invoke(Unit _arg5)
            {
                return ModelCommonUtil.txtColor(this.@this._enableSub.Value, this.@this._customTxtCSub.Value);
            }
        }

        /// <summary>
        /// Same pattern for the background: the current enable, on and custom background colour
        /// values go to bkColor on each call.
        /// </summary>
        [Serializable]
        internal sealed class BackgroundColorProvider : FSharpFunc<Unit, ModelCommonUtil.BtnBkColor>
        {
            internal BackgroundColorProvider(ModelCommonUtil.OPTBtnVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.OPTBtnVM @this;

            public override ModelCommonUtil.BtnBkColor Invoke(Unit _arg6)
            {
                return ModelCommonUtil.bkColor(this.@this._enableSub.Value, this.@this._onSub.Value, this.@this._customBkCSub.Value);
            }
        }

        /// <summary>
        /// Merges two unit observables into one that emits whenever either of them does. Because it
        /// is an optimized two-argument closure, both sources can be passed in a single call.
        /// </summary>
        [Serializable]
        internal sealed class ObservableMerger : OptimizedClosures.FSharpFunc<IObservable<Unit>, IObservable<Unit>, IObservable<Unit>>
        {
            [DebuggerNonUserCode]
            internal ObservableMerger()
            {
            }

            public override IObservable<Unit> Invoke(IObservable<Unit> source1, IObservable<Unit> source2)
            {
                return ObservableModule.Merge<Unit>(source1, source2);
            }
        }

        /// <summary>
        /// Runs f synchronously inside Invoke, then returns an async that completes with no work.
        /// Whatever f does has therefore already happened before the returned async is started.
        /// </summary>
        [Serializable]
        internal sealed class UnitAsyncAction : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpFunc<Unit, Unit> f;

            [DebuggerNonUserCode]
            internal UnitAsyncAction(FSharpFunc<Unit, Unit> f)
            {
                this.f = f;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                this.f.Invoke(null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// View model of a number pad that keeps the typed number as a string. Each key press goes
        /// through addS, which removes leading zeros and rejects input that breaks maxLen or
        /// decScale. Every public getter first checks initState, which the constructor sets to 1
        /// only after all fields are built.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class NumPadVM : ViewModelBase
        {
            internal string name;
            internal int maxLen;
            internal bool isRotatable;
            internal int decScale;
            /// <summary>
            /// Reference cell holding this instance, filled at the start of the constructor; close
            /// reads the instance from here.
            /// </summary>
            internal FSharpRef<ModelCommonUtil.NumPadVM> @this;
            /// <summary>
            /// Typed text, starting at initS and reset to "0" by init. Its changes feed _numSSub
            /// and UpdateDotEnableHandler.
            /// </summary>
            internal CommonUtil.Subject<string> _numSub;
            /// <summary>
            /// Derived from _numSub by mapping each value through PriceFormatter.
            /// </summary>
            internal CommonUtil.Subject<string> _numSSub;
            internal ICommand _backCmd;
            internal ICommand _acCmd;
            internal ModelCommonUtil.OPTBtnVM _dotBtnVM;
            internal ICommand _okCmd;
            internal ICommand _cancelCmd;
            /// <summary>
            /// 0 while the constructor runs and 1 once every field is set. Property getters fail
            /// while it is below 1.
            /// </summary>
            internal int initState;

            /// <summary>
            /// The number pad named name, starting at initS; OK hands the typed number to contOpt
            /// (Cancel hands None) and closes the pad.
            /// </summary>
            public NumPadVM(string initS, string name, int maxLen, int decScale, bool isRotatable, FSharpOption<FSharpFunc<FSharpOption<decimal>, Unit>> contOpt)
            {
                // The cell is created empty and then pointed at this, so close can reach the
                // instance through it.
                this.@this = new FSharpRef<ModelCommonUtil.NumPadVM>(null);
                this.@this.contents = this;
                this.name = name;
                this.maxLen = maxLen;
                this.isRotatable = isRotatable;
                this.decScale = decScale;
                // When contOpt is None (null at runtime), a NoOpDecimalOptionHandler is used
                // instead, so the OK and Cancel handlers always have a function to call.
                FSharpFunc<FSharpOption<decimal>, Unit> cont = contOpt != null ? contOpt.Value : new ModelCommonUtil.NoOpDecimalOptionHandler();
                this._numSub = new CommonUtil.Subject<string>(initS);
                // PriceFormatter receives this instance. strongObToSub turns the mapped observable
                // into a tuple, and only its first item, the subject, is kept.
                this._numSSub = CommonUtil.strongObToSub<string>(ObservableModule.Map<string, string>(new ModelCommonUtil.PriceFormatter { @this = this }, this._numSub.AsObservable())).Item1;
                this._backCmd = VmUtil.toEverCmd(new ModelCommonUtil.BackspaceHandler { @this = this });
                this._acCmd = VmUtil.toEverCmd(new ModelCommonUtil.ResetHandler { @this = this });
                // The dot key is a full OPTBtnVM labelled ".", so its Enable can be switched as
                // the text changes.
                this._dotBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>("."), new ModelCommonUtil.AddDotHandler { @this = this });
                this._okCmd = VmUtil.toEverCmd(new ModelCommonUtil.ConfirmDecimalHandler { @this = this, cont = cont });
                this._cancelCmd = VmUtil.toEverCmd(new ModelCommonUtil.CancelDecimalHandler { @this = this, cont = cont });
                // Marks construction as finished; from here on the property getters stop failing.
                this.initState = 1;
                // Seeds the dot button's state from initS: it is enabled only when decScale > 0
                // and initS has no ".".
                this._dotBtnVM.Enable = this.dotEnable();
                // Every later value of _numSub runs UpdateDotEnableHandler with this instance.
                ObservableModule.Add<string>(new ModelCommonUtil.UpdateDotEnableHandler { @this = this }, this._numSub.AsObservable());
            }

            public bool IsRotatable
            {
                get
                {
                    // F# initialization guard: reading a property before initState reaches 1
                    // throws through FailInit.
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return this.isRotatable;
                }
            }

            public string Name
            {
                get
                {
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return this.name;
                }
            }

            public ICommand Num00Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    // Each read builds a new command through toNumCmd, so two reads return two
                    // distinct ICommand objects that both add "00".
                    return viewModel.toNumCmd("00");
                }
            }

            public ICommand Num0Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    // Same pattern for "0". On a text of "0", adjustNewS turns "0" back into "0",
                    // so the text stays unchanged.
                    return viewModel.toNumCmd("0");
                }
            }

            public ICommand Num1Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("1");
                }
            }

            public ICommand Num2Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("2");
                }
            }

            public ICommand Num3Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("3");
                }
            }

            public ICommand Num4Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("4");
                }
            }

            public ICommand Num5Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("5");
                }
            }

            public ICommand Num6Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("6");
                }
            }

            public ICommand Num7Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("7");
                }
            }

            public ICommand Num8Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("8");
                }
            }

            public ICommand Num9Cmd
            {
                get
                {
                    ModelCommonUtil.NumPadVM viewModel = this;
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return viewModel.toNumCmd("9");
                }
            }

            public ICommand BackCmd
            {
                get
                {
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    // Unlike the digit commands, this command is built once in the constructor and
                    // the same object is returned on every read.
                    return this._backCmd;
                }
            }

            public ICommand ACCmd
            {
                get
                {
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return this._acCmd;
                }
            }

            public ModelCommonUtil.OPTBtnVM DotBtnVM
            {
                get
                {
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return this._dotBtnVM;
                }
            }

            public ICommand OKCmd
            {
                get
                {
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return this._okCmd;
                }
            }

            public ICommand CancelCmd
            {
                get
                {
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return this._cancelCmd;
                }
            }

            public CommonUtil.Subject<string> NumSSub
            {
                get
                {
                    if (this.initState < 1)
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    // Returns the formatted subject derived from _numSub.
                    return this._numSSub;
                }
            }

            /// <summary>
            /// Counts fractional digits of s, capped at decScale. "7" gives 0 and "1.5" gives 1,
            /// while "12.345" with decScale 2 gives 2. Only the text between the first "." and any
            /// later "." is counted.
            /// </summary>
            internal int sDecNum(string s)
            {
                string[] sourceArray = s.Split(new char[1] { '.' });
                if (sourceArray.Length == 1)
                    return 0;
                int num = sourceArray[1].Length;
                int decScale = this.decScale;
                if (num < decScale)
                    return num;
                return decScale;
            }

            /// <summary>
            /// Resets the text to "0", which addS treats as empty, so the next digit replaces it
            /// instead of being appended.
            /// </summary>
            internal void init()
            {
                this._numSub.Value = "0";
            }

            /// <summary>
            /// The whole string, dot included, must have at most maxLen characters, and any part
            /// after the dot must have at most decScale characters. With maxLen 5 and decScale 2,
            /// "123.4" passes, "12.345" fails on length and "1.234" fails on its fraction.
            /// </summary>
            internal bool checkNumSLen(string s)
            {
                string[] sourceArray = s.Split(new char[1] { '.' });
                if (sourceArray.Length == 1)
                {
                    return s.Length <= this.maxLen;
                }
                if (s.Length > this.maxLen)
                    return false;
                return sourceArray[1].Length <= this.decScale;
            }

            /// <summary>
            /// Text without a dot is parsed as an invariant-culture decimal and printed back, which
            /// drops leading zeros: "00" becomes "0" and "007" becomes "7". Text with a dot is
            /// returned as typed, so a trailing "." or trailing zeros such as "1.50" survive. Text
            /// that is not a number makes decimal.Parse throw.
            /// </summary>
            internal string adjustNewS(string s)
            {
                if (s.Contains("."))
                    return s;
                return decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture).ToString();
            }

            internal void addS(string s)
            {
                ModelCommonUtil.NumPadVM viewmodel = this;
                CommonUtil.Subject<string> subject = this._numSub;
                string str1 = this._numSub.Value;
                string str2;
                // A text of "0" counts as empty: "." makes "0.", and any digit string replaces the
                // text. So "0" plus "00" stays "0", and "0" plus "5" gives "5". This branch never
                // calls checkNumSLen.
                if (string.Equals(str1, "0"))
                {
                    if (string.Equals(s, "."))
                        str2 = "0.";
                    else
                        str2 = viewmodel.adjustNewS(s);
                }
                else if (string.Equals(s, ".") && str1.Contains("."))
                {
                    // A second dot is ignored and the current text is kept.
                    str2 = str1;
                }
                else
                {
                    // Appends the key, normalises the result, and accepts it only if checkNumSLen
                    // passes; otherwise the old text stays. With decScale 1, "1.2" plus "5" makes
                    // "1.25", which fails the fraction limit, so "1.2" stays. The parse in
                    // adjustNewS runs before this check, so the joined digits must still form a
                    // valid decimal.
                    string s1 = viewmodel.adjustNewS(this._numSub.Value + s);
                    str2 = !viewmodel.checkNumSLen(s1) ? this._numSub.Value : s1;
                }
                // The value is written back in every case, including when it is unchanged.
                subject.Value = str2;
            }

            /// <summary>
            /// Wraps an AddStringHandler for key s in a command from VmUtil.toEverCmd; a new
            /// command is made on every call.
            /// </summary>
            internal ICommand toNumCmd(string s)
            {
                return VmUtil.toEverCmd(new ModelCommonUtil.AddStringHandler(this, s));
            }

            /// <summary>
            /// A dot is offered only when decimals are allowed and the text has none yet. With
            /// decScale 2, "12" gives true and "12.3" gives false; with decScale 0 the result is
            /// false for any text.
            /// </summary>
            internal bool dotEnable()
            {
                if (this.decScale > 0)
                    return !this._numSub.Value.Contains(".");
                return false;
            }

            /// <summary>
            /// Posts VMCloseOverwrapFromContent for this pad through GlobalDef.postVMsg. The
            /// instance comes from the ref cell, which CheckThis requires to be filled; the
            /// constructor fills it in its first lines.
            /// </summary>
            internal void close()
            {
                GlobalDef.postVMsg<ModelCommonUtil.NumPadVM, ViewMessage>(LanguagePrimitives.IntrinsicFunctions.CheckThis<ModelCommonUtil.NumPadVM>(this.@this.contents), ViewMessage.VMCloseOverwrapFromContent);
            }
        }
    }
}
