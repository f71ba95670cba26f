/*
 * Defines three marker types whose equality treats any two non-null instances as equal, a chain of
 * async step functions that run an action repeatedly and detect a long press, and a numeric-box
 * view model. The repeat chain works in steps: RepeatStartAsync runs the action and sleeps for the
 * interval, then RepeatStepAsync chooses the count and interval for the next
 * ModelCommonUtil.RepeatActionAsync call, moving to the next pair in the intervals list once the
 * current count is used up. For a press, LongPressDelayStep sleeps for the hold duration, then
 * LongPressStartStep calls startLongPress and sets the startLPress reference cell to true.
 * LongPressCanceller reads such a cell on release to decide whether the press was a single click,
 * then cancels its CancellationTokenSource. NumBoxVM keeps its value, placeholder, enable state
 * and unit in subjects, derives the shown text and placeholder flag from them, and each of its
 * public properties and methods throws until the constructor has finished.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Input;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using MELSALIN.Common;
    using MELSALIN.Model.Core;
    using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

    public static partial class ModelCommonUtil
    {

        /// <summary>
        /// Sonkiri has one shared instance, and Tag is always 0. Equality, hashing and comparison
        /// read no state, so any two non-null instances are interchangeable.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class Sonkiri : IEquatable<Sonkiri>, IStructuralEquatable, IComparable<Sonkiri>, IComparable, IStructuralComparable
        {
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get { return 0; }
            }

            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // The debugger shows this value with "%+0.8A" formatting, while ToString below
                // uses "%+A".
                return PrintFormatToString(new PrintfFormat<FSharpFunc<Sonkiri, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return PrintFormatToString(new PrintfFormat<FSharpFunc<Sonkiri, string>, Unit, string, string, Sonkiri>("%+A")).Invoke(this);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Sonkiri Instance
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    // Every caller gets the same object from the static field, so instances
                    // obtained here are also reference-equal.
                    return ModelCommonUtil.Sonkiri._unique_Sonkiri;
                }
            }

            public int CompareTo(Sonkiri obj)
            {
                // Returns 0 for any non-null Sonkiri and 1 for null, so all instances tie with
                // each other and sort after null.
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException when obj is of another type. A null obj
                // passes the cast and gives 1.
                return this.CompareTo((Sonkiri)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // comp is not used; the same 0/1 rule applies as in the typed overload.
                Sonkiri other = (Sonkiri)obj;
                return other != null ? 0 : 1;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // A constant hash agrees with Equals, which treats all instances as equal, so
                // hashed collections hold at most one of them.
                return 0;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // True for any Sonkiri and false for null or any other type; comp is not
                // consulted.
                return obj is Sonkiri;
            }

            public bool Equals(Sonkiri obj)
            {
                // Only null is unequal; the receiver's own state plays no part.
                return obj != null;
            }

            public sealed override bool Equals(object obj)
            {
                Sonkiri other = obj as Sonkiri;
                // The as-cast turns null or a different type into false before the typed overload
                // runs.
                return other != null && this.Equals(other);
            }

            [DebuggerNonUserCode]
            internal Sonkiri()
            {
            }
            /// <summary>
            /// Created once when the class is initialised, and returned by every call to Instance.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Sonkiri _unique_Sonkiri = new Sonkiri();
        }

        public sealed partial class EmptyMarker : IEquatable<EmptyMarker>, IStructuralEquatable, IComparable<EmptyMarker>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Follows the same rules as Sonkiri: any non-null EmptyMarker compares as 0 and null
            /// compares as 1.
            /// </summary>
            public int CompareTo(EmptyMarker obj)
            {
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                // Throws InvalidCastException for an object of another type.
                return this.CompareTo((EmptyMarker)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                EmptyMarker other = (EmptyMarker)obj;
                return other != null ? 0 : 1;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // A constant hash keeps hashing consistent with the all-equal Equals.
                return 0;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Any EmptyMarker matches, whatever comp is.
                return obj is EmptyMarker;
            }

            public bool Equals(EmptyMarker obj)
            {
                return obj != null;
            }

            public sealed override bool Equals(object obj)
            {
                EmptyMarker other = obj as EmptyMarker;
                // Null and other types give false before the typed check runs.
                return other != null && this.Equals(other);
            }
        }

        /// <summary>
        /// BlankMarker has the same shape as Sonkiri. Instance returns one shared object, Tag is 0,
        /// and all non-null instances are equal and compare as 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class BlankMarker : IEquatable<BlankMarker>, IStructuralEquatable, IComparable<BlankMarker>, IComparable, IStructuralComparable
        {
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get { return 0; }
            }

            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return PrintFormatToString(new PrintfFormat<FSharpFunc<BlankMarker, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return PrintFormatToString(new PrintfFormat<FSharpFunc<BlankMarker, string>, Unit, string, string, BlankMarker>("%+A")).Invoke(this);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static BlankMarker Instance
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return ModelCommonUtil.BlankMarker._unique_BlankMarker;
                }
            }

            public int CompareTo(BlankMarker obj)
            {
                // Null sorts first with 1; every other instance ties at 0.
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                // The cast throws for an object of another type.
                return this.CompareTo((BlankMarker)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                BlankMarker other = (BlankMarker)obj;
                return other != null ? 0 : 1;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // A constant hash matches Equals, which treats all instances as equal.
                return 0;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // True for any BlankMarker, false for null or other types.
                return obj is BlankMarker;
            }

            public bool Equals(BlankMarker obj)
            {
                return obj != null;
            }

            public sealed override bool Equals(object obj)
            {
                BlankMarker other = obj as BlankMarker;
                // The as-cast filters out null and other types before the typed overload runs.
                return other != null && this.Equals(other);
            }

            [DebuggerNonUserCode]
            internal BlankMarker()
            {
            }
            /// <summary>
            /// Created once when the class is initialised and returned by Instance.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BlankMarker _unique_BlankMarker = new BlankMarker();
        }

        /// <summary>
        /// Runs after each sleep in the repeat chain and picks the arguments for the next
        /// RepeatActionAsync call. f, interval, n and intervals come from the RepeatStartAsync that
        /// created it.
        /// </summary>
        [Serializable]
        internal sealed class RepeatStepAsync<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            [DebuggerNonUserCode]
            internal RepeatStepAsync(Action f, int interval, int n, FSharpList<Tuple<int, int>> intervals)
            {
                this.f = f;
                this.interval = interval;
                this.n = n;
                this.intervals = intervals;
            }

            public override FSharpAsync<T> Invoke(Unit _arg1)
            {
                int num = this.n;
                FSharpAsync<T> result;
                // While the current phase has repeats left, the interval stays the same and the
                // count drops by one. Example: interval 500 and n 3 give (500, 2, same list), and
                // the next step gives (500, 1, same list).
                if (num > 1)
                {
                    result = ModelCommonUtil.RepeatActionAsync<T>(this.f, this.interval, this.n - 1, this.intervals);
                }
                else
                {
                    int num2 = this.n;
                    if (num2 == 1)
                    {
                        FSharpList<Tuple<int, int>> fsharpList = this.intervals;
                        // A non-null TailOrNull means the list has a head. The phase then switches
                        // to the head's interval and count and keeps the rest of the list.
                        // Example: n 1 with intervals [(100, 10)] gives interval 100, count 10 and
                        // an empty list.
                        if (fsharpList.TailOrNull != null)
                        {
                            result = ModelCommonUtil.RepeatActionAsync<T>(this.f, fsharpList.HeadOrDefault.Item1, fsharpList.HeadOrDefault.Item2, fsharpList.TailOrNull);
                        }
                        else
                        {
                            // No pairs are left, so the call keeps the current interval and passes
                            // count 0 with an empty list.
                            result = ModelCommonUtil.RepeatActionAsync<T>(this.f, this.interval, 0, FSharpList<Tuple<int, int>>.Empty);
                        }
                    }
                    else
                    {
                        // An n of 0 or below gets the same arguments as an exhausted list.
                        result = ModelCommonUtil.RepeatActionAsync<T>(this.f, this.interval, 0, FSharpList<Tuple<int, int>>.Empty);
                    }
                }
                return result;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Action f;
            public int interval;
            public int n;
            public FSharpList<Tuple<int, int>> intervals;
        }

        /// <summary>
        /// Runs computation inside the given async activation and then hands its unit result to
        /// binder through AsyncPrimitives.Bind. RepeatStartAsync uses it to place the sleep before
        /// RepeatStepAsync.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindStep2<T> : FSharpFunc<AsyncActivation<T>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncBindStep2(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<T>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<T> ctxt)
            {
                return AsyncPrimitives.Bind<T, Unit>(ctxt, this.computation, this.binder);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<T>> binder;
        }

        /// <summary>
        /// Body of one repeat step. It runs the action, then the returned async sleeps for interval
        /// milliseconds and continues into RepeatStepAsync with the same f, interval, n and
        /// intervals.
        /// </summary>
        [Serializable]
        internal sealed class RepeatStartAsync<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            [DebuggerNonUserCode]
            internal RepeatStartAsync(Action f, int interval, int n, FSharpList<Tuple<int, int>> intervals)
            {
                this.f = f;
                this.interval = interval;
                this.n = n;
                this.intervals = intervals;
            }

            public override FSharpAsync<T> Invoke(Unit unitVar)
            {
                // f runs synchronously when this body is invoked, so in each step the action fires
                // first and the sleep follows it.
                this.f();
                FSharpAsync<Unit> computation = FSharpAsync.Sleep(this.interval);
                // The step keeps n unchanged. Only RepeatStepAsync lowers n or switches to the
                // next pair after the sleep.
                FSharpFunc<Unit, FSharpAsync<T>> binder = new ModelCommonUtil.RepeatStepAsync<T>(this.f, this.interval, this.n, this.intervals);
                return AsyncPrimitives.MakeAsync<T>(new ModelCommonUtil.AsyncBindStep2<T>(computation, binder));
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Action f;
            public int interval;
            public int n;
            public FSharpList<Tuple<int, int>> intervals;
        }

        /// <summary>
        /// Runs once the hold duration has passed without the sleep being stopped.
        /// </summary>
        [Serializable]
        internal sealed class LongPressStartStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal LongPressStartStep(Action f, Tuple<int, int>[] intervals, FSharpRef<bool> startLPress, CancellationTokenSource cts)
            {
                this.f = f;
                this.intervals = intervals;
                this.startLPress = startLPress;
                this.cts = cts;
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                // startLongPress is called before the flag is set.
                ModelCommonUtil.startLongPress(this.f, this.intervals, this.cts);
                // startLPress is a reference cell. A LongPressCanceller holding the same cell sees
                // true from here on and then does not fire f again on release.
                this.startLPress.contents = true;
                // Zero is an async that completes at once with unit.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }

            public Action f;
            public Tuple<int, int>[] intervals;
            public FSharpRef<bool> startLPress;
            public CancellationTokenSource cts;
        }

        /// <summary>
        /// Unit-typed counterpart of AsyncBindStep2. LongPressDelayStep uses it to run the
        /// hold-duration sleep before LongPressStartStep.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncBindUnitStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
        }

        /// <summary>
        /// Body of the press-and-hold wait. It sleeps for duration milliseconds, then continues
        /// into LongPressStartStep with the same f, intervals, flag and token source.
        /// </summary>
        [Serializable]
        internal sealed class LongPressDelayStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal LongPressDelayStep(Action f, int duration, Tuple<int, int>[] intervals, FSharpRef<bool> startLPress, CancellationTokenSource cts)
            {
                this.f = f;
                this.duration = duration;
                this.intervals = intervals;
                this.startLPress = startLPress;
                this.cts = cts;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation = FSharpAsync.Sleep(this.duration);
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ModelCommonUtil.LongPressStartStep(this.f, this.intervals, this.startLPress, this.cts);
                return AsyncPrimitives.MakeAsync<Unit>(new ModelCommonUtil.AsyncBindUnitStep(computation, binder));
            }

            public Action f;
            public int duration;
            public Tuple<int, int>[] intervals;
            public FSharpRef<bool> startLPress;
            public CancellationTokenSource cts;
        }

        /// <summary>
        /// Called with a bool on release. startLPress is a reference cell, so a true value written
        /// by LongPressStartStep on the same cell is visible here.
        /// </summary>
        [Serializable]
        internal sealed class LongPressCanceller : FSharpFunc<bool, Unit>
        {
            [DebuggerNonUserCode]
            internal LongPressCanceller(Action f, FSharpRef<bool> startLPress, CancellationTokenSource cts)
            {
                this.f = f;
                this.startLPress = startLPress;
                this.cts = cts;
            }

            public override Unit Invoke(bool b)
            {
                // Read before acting, so this call uses the flag's value at the moment of release.
                bool contents = this.startLPress.contents;
                // A true b while no long press has started counts as a single click, and f runs
                // once. Example: a release before the hold duration leaves the flag false, so f
                // fires; a release after LongPressStartStep ran finds true, so f is skipped.
                if (b && !contents)
                {
                    this.f();
                }
                // Cancel is signalled whatever b and the flag are, including when b is false.
                this.cts.Cancel();
                // Unit is represented by null.
                return null;
            }

            public Action f;
            public FSharpRef<bool> startLPress;
            public CancellationTokenSource cts;
        }

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Serializable]
        public partial class NumBoxVM : ViewModelBase
        {
            /// <summary>
            /// An empty, enabled box stepping by 1 with no rounding; SetF and UnitSSub give the
            /// real default, steps, pad info and unit. postVMsg carries the number pad overlay.
            /// </summary>
            public NumBoxVM(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                // Stored for the view messages this box posts later.
                this.ViewMessageHandler = postVMsg;
                this._dec = 0;
                this.DefaultValueFunc = new ModelCommonUtil.ZeroDecimalFunc();
                this.AddStepFunc = new ModelCommonUtil.DecimalAdder(1m);
                this.SubtractStepFunc = new ModelCommonUtil.DecimalOffsetAdder(-1m);
                this.RoundValueFunc = new ModelCommonUtil.DecimalIdentity();
                this.nPadInfo = new Tuple<string, int, int>(string.Empty, 0, 0);
                this._isRotatable = false;
                this._placeHolderSub = new CommonUtil.Subject<string>(string.Empty);
                // null is FSharpOption None, so the box starts with no value and shows the
                // placeholder.
                this._numOptSub = new CommonUtil.Subject<FSharpOption<decimal>>(null);
                // Starts as None. When set, it holds a number option paired with a string.
                this._disableAsSaveOpt = null;
                this._enableSub = new CommonUtil.Subject<bool>(true);
                this._unitSSub = new CommonUtil.Subject<string>(string.Empty);
                // toCmd returns the ICommand plus a function in Item2. Only the commands are
                // stored; the Item2 functions of plus and minus go to CanExecuteRefresher below.
                Tuple<ICommand, FSharpFunc<Unit, Unit>> plus = VmUtil.toCmd(new ModelCommonUtil.EnableStateGetter { @this = this }, new ModelCommonUtil.ApplyPlusFunc { @this = this });
                this.plusCmd = plus.Item1;
                Tuple<ICommand, FSharpFunc<Unit, Unit>> minus = VmUtil.toCmd(new ModelCommonUtil.EnabledFlagReader { @this = this }, new ModelCommonUtil.ApplyMinusFunc { @this = this });
                this.minusCmd = minus.Item1;
                // Enabling or disabling the box refreshes whether plus and minus can run.
                CommonUtil.Subject<bool> enableSub = this._enableSub;
                CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new ModelCommonUtil.ChangedSubscriber(enableSub), new ModelCommonUtil.ChangedUnsubscriber(enableSub), new ModelCommonUtil.HandlerFactory()), new ModelCommonUtil.CanExecuteRefresher(plus.Item2, minus.Item2));
                // The shown text is the formatted value, or the placeholder while no value is set.
                this._strSub = CommonUtil.strongObToSub<string>(ObservableModule.Map<Tuple<FSharpOption<decimal>, string>, string>(new ModelCommonUtil.PlaceHolderFormatter { @this = this }, MELSALIN.Common.Observable.combineLatest<FSharpOption<decimal>, string>(this._numOptSub.AsObservable(), this._placeHolderSub.AsObservable()))).Item1;
                // True exactly while the value is None, and false as soon as a number is set.
                this._isPlaceHolderSub = CommonUtil.strongObToSub<bool>(ObservableModule.Map<FSharpOption<decimal>, bool>(new ModelCommonUtil.IsNoneChecker(), this._numOptSub.AsObservable())).Item1;
                // The pad command calls back into this instance through ShowNumPadInvoker.
                this.showNumPadCmd = VmUtil.toEverCmd(new ModelCommonUtil.ShowNumPadInvoker { @this = this });
                // Set last. Until this runs, initCounter is 0 and every guarded member throws
                // through FailInit, so the object can't be used from inside its own construction.
                this.initCounter = 1;
            }

            public void ShowNumPad()
            {
                // Same guard as every public member: before construction ends, FailInit throws
                // instead of running the body.
                if (this.initCounter < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                this.showNumPad();
            }

            public bool UseNumPad
            {
                get
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    // Always true once construction has finished.
                    return true;
                }
            }

            /// <summary>
            /// Returns a curried function bound to this box. Its arguments have the types of
            /// DefaultValueFunc, the two step functions, RoundValueFunc and nPadInfo, in that
            /// order, followed by an int, and the result is unit.
            /// </summary>
            public FSharpFunc<FSharpFunc<Unit, decimal>, FSharpFunc<FSharpFunc<decimal, decimal>, FSharpFunc<FSharpFunc<decimal, decimal>, FSharpFunc<FSharpFunc<decimal, decimal>, FSharpFunc<Tuple<string, int, int>, FSharpFunc<int, Unit>>>>>> SetF
            {
                get
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return new ModelCommonUtil.SetFormatInvoker(this);
                }
            }

            public ICommand PlusCmd
            {
                get
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    // The command made by toCmd in the constructor. Its can-execute state is
                    // refreshed whenever the enable subject changes.
                    return this.plusCmd;
                }
            }

            public ICommand MinusCmd
            {
                get
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    // Built the same way as PlusCmd and refreshed by the same enable subscription.
                    return this.minusCmd;
                }
            }

            public ICommand ShowNumPadCmd
            {
                get
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    // Created in the constructor by VmUtil.toEverCmd over ShowNumPadInvoker.
                    return this.showNumPadCmd;
                }
            }

            public bool IsNumPadRotatable
            {
                // Write-only. The value only lands in _isRotatable, which starts false.
                set
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    this._isRotatable = value;
                }
            }

            public int Dec
            {
                // Read-only here. It starts at 0 in the constructor.
                get
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return this._dec;
                }
            }

            public FSharpOption<decimal> NumOpt
            {
                get
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    // The subject's current value; null means no number is set.
                    return this._numOptSub.Value;
                }
                set
                {
                    if (this.initCounter < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    // Writing pushes into _numOptSub, which updates _strSub and _isPlaceHolderSub
                    // through the mapped streams. Example: None shows the placeholder text with
                    // the flag true, while Some 12.5 shows the formatted number with the flag
                    // false.
                    this._numOptSub.Value = value;
                }
            }

            internal FSharpFunc<ViewMessage, Unit> ViewMessageHandler;
            /// <summary>
            /// Starts at 0 and is read through Dec.
            /// </summary>
            internal int _dec;
            /// <summary>
            /// Starts as ZeroDecimalFunc, paired with +1 and -1 steps and an identity rounding
            /// below.
            /// </summary>
            internal FSharpFunc<Unit, decimal> DefaultValueFunc;
            internal FSharpFunc<decimal, decimal> AddStepFunc;
            internal FSharpFunc<decimal, decimal> SubtractStepFunc;
            internal FSharpFunc<decimal, decimal> RoundValueFunc;
            /// <summary>
            /// Starts as an empty string with two zeros.
            /// </summary>
            internal Tuple<string, int, int> nPadInfo;
            internal bool _isRotatable;
            internal CommonUtil.Subject<string> _placeHolderSub;
            /// <summary>
            /// Feeds both the text stream and the placeholder flag, so any write here updates both.
            /// </summary>
            internal CommonUtil.Subject<FSharpOption<decimal>> _numOptSub;
            internal FSharpOption<Tuple<FSharpOption<decimal>, string>> _disableAsSaveOpt;
            /// <summary>
            /// Starts true. Each change refreshes the can-execute state of the plus and minus
            /// commands.
            /// </summary>
            internal CommonUtil.Subject<bool> _enableSub;
            internal CommonUtil.Subject<string> _unitSSub;
            internal ICommand plusCmd;
            internal ICommand minusCmd;
            /// <summary>
            /// Holds the latest value from the combined number and placeholder stream.
            /// </summary>
            internal CommonUtil.Subject<string> _strSub;
            internal CommonUtil.Subject<bool> _isPlaceHolderSub;
            internal ICommand showNumPadCmd;
            /// <summary>
            /// 0 during construction and 1 afterwards. Each public member checks it before doing
            /// anything.
            /// </summary>
            internal int initCounter;
        }
    }
}
