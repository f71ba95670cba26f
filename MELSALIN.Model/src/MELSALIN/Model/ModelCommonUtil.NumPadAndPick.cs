/*
 * Holds the F# closure objects for a numeric keypad view model and a list picker. The keypad
 * handlers share one NumPadVM and edit its text buffer `_numSub` through `addS`, `init` and
 * `close`. Confirm parses that buffer as an invariant-culture decimal and passes Some to a
 * continuation; cancel passes None. Both then close the pad. For picking, PickFromListAsync hands
 * the UI a PickSet of display names with two callbacks, and PickDelayedAsync sends the resulting
 * pair to a handler. PickDelayedAsync skips the picker and logs an error when the candidate list
 * is empty.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using MELSALIN.Common;
using static MELSALIN.Common.Log;
namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// Discards the decimal option it receives. Passing it as the continuation makes confirm
        /// and cancel have no effect beyond closing the pad.
        /// </summary>
        [Serializable]
        internal sealed class NoOpDecimalOptionHandler : FSharpFunc<FSharpOption<decimal>, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpDecimalOptionHandler()
            {
            }
            public override Unit Invoke(FSharpOption<decimal> _arg7)
            {
                // Compiled F# code represents the unit value as null, so this null is the normal
                // unit return.
                return (Unit)null;
            }
        }
        /// <summary>
        /// Turns the raw keypad text into a price string, using `priceStr` with the count from
        /// `sDecNum(s)` and the parsed value.
        /// </summary>
        [Serializable]
        internal sealed class PriceFormatter : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public override string Invoke(string s)
            {
                string str;
                // Parsing with the invariant culture means "12.5" reads the same under any system
                // locale. NumberStyles.Float allows a sign, whitespace, a decimal point and an
                // exponent, but no thousands separators. An empty or non-numeric string throws
                // FormatException here.
                decimal sDec = decimal.Parse(s, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
                str = ModelCommonUtil.priceStr(this.@this.sDecNum(s), sDec);
                // Parsing "12." yields 12, so the formatted text loses the point the user just
                // typed. Appending "." keeps the display in step with the buffer, for example
                // "12." stays "12." rather than becoming "12".
                if (s.EndsWith("."))
                    return str + ".";
                return str;
            }
        }
        /// <summary>
        /// Deletes the last character of the buffer. Example: "12.5" becomes "12.", while a
        /// one-character buffer such as "7" is reset through `init`.
        /// </summary>
        [Serializable]
        internal sealed class BackspaceHandler : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public override Unit Invoke(object _arg9)
            {
                // The `<= 1` test also covers an empty buffer. Without it, Remove(Length - 1) on
                // "" would get -1 and throw ArgumentOutOfRangeException.
                if (this.@this._numSub.Value.Length <= 1)
                {
                    this.@this.init();
                    return (Unit)null;
                }
                this.@this._numSub.Value = this.@this._numSub.Value.Remove(this.@this._numSub.Value.Length - 1);
                return (Unit)null;
            }
        }
        /// <summary>
        /// Clears the entry by calling `init`, ignoring the event argument.
        /// </summary>
        [Serializable]
        internal sealed class ResetHandler : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public override Unit Invoke(object _arg10)
            {
                this.@this.init();
                return (Unit)null;
            }
        }
        /// <summary>
        /// Sends the dot through `addS`, the same path the digit keys use, so any checks in `addS`
        /// apply to it too.
        /// </summary>
        [Serializable]
        internal sealed class AddDotHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public override Unit Invoke(Unit _arg11)
            {
                this.@this.addS(".");
                return (Unit)null;
            }
        }
        /// <summary>
        /// Ignores the new string it is given. The dot button's Enable state comes entirely from
        /// `dotEnable()` reading the view model's current state.
        /// </summary>
        [Serializable]
        internal sealed class UpdateDotEnableHandler : FSharpFunc<string, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public override Unit Invoke(string _arg12)
            {
                this.@this._dotBtnVM.Enable = this.@this.dotEnable();
                return (Unit)null;
            }
        }
        /// <summary>
        /// Accepts the entry. The buffer is parsed first, then the continuation receives
        /// Some(value), and only then is the pad closed.
        /// </summary>
        [Serializable]
        internal sealed class ConfirmDecimalHandler : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public FSharpFunc<FSharpOption<decimal>, Unit> cont;
            public override Unit Invoke(object _arg13)
            {
                // If the buffer cannot be parsed as a decimal, this throws, and neither the
                // continuation nor `close` runs.
                decimal num = decimal.Parse(this.@this._numSub.Value, NumberStyles.Float, (IFormatProvider)CultureInfo.InvariantCulture);
                FSharpFunc<FSharpOption<decimal>, Unit> fsharpFunc = this.cont;
                FSharpOption<decimal> fsharpOption = FSharpOption<decimal>.Some(num);
                // The continuation runs before `close`, so it sees the pad still open.
                fsharpFunc.Invoke(fsharpOption);
                this.@this.close();
                return (Unit)null;
            }
        }
        /// <summary>
        /// Cancels the entry. Null is how F# represents None for an option, so the continuation
        /// learns no value was chosen, and then the pad closes.
        /// </summary>
        [Serializable]
        internal sealed class CancelDecimalHandler : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public FSharpFunc<FSharpOption<decimal>, Unit> cont;
            public override Unit Invoke(object _arg14)
            {
                this.cont.Invoke((FSharpOption<decimal>)null);
                this.@this.close();
                return (Unit)null;
            }
        }
        /// <summary>
        /// One instance exists per key. It captures that key's text and appends it through `addS`
        /// whenever the key is pressed.
        /// </summary>
        [Serializable]
        internal sealed class AddStringHandler : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NumPadVM @this;
            public string Text2;
            internal AddStringHandler(ModelCommonUtil.NumPadVM @this, string text2)
            {
                this.@this = @this;
                this.Text2 = text2;
            }
            public override Unit Invoke(object _arg8)
            {
                this.@this.addS(this.Text2);
                return (Unit)null;
            }
        }
        /// <summary>
        /// A predicate that is true when the tuple's second element equals `Value`. It uses F#
        /// generic equality, so F# tuples, records and arrays compare by content, not by reference.
        /// </summary>
        [Serializable]
        internal sealed class MatchPairValue<TFirst, TSecond> : FSharpFunc<Tuple<TFirst, TSecond>, bool>
        {
            public TSecond Value;
            [DebuggerNonUserCode]
            internal MatchPairValue(TSecond value)
            {
                this.Value = value;
            }
            public override bool Invoke(Tuple<TFirst, TSecond> x)
            {
                TSecond item2 = x.Item2;
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<TSecond>(this.Value, item2);
            }
        }
        [Serializable]
        internal sealed partial class SetMembershipFilter<T> : FSharpFunc<T, bool>
        {
            /// <summary>
            /// F# sets are immutable, so the set stored here cannot change after construction.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpSet<T> AllowedSet;
            [DebuggerNonUserCode]
            internal SetMembershipFilter(FSharpSet<T> allowedSet)
            {
                this.AllowedSet = allowedSet;
            }
        }
        [Serializable]
        internal sealed partial class SetExclusionFilter<T> : FSharpFunc<T, bool>
        {
            /// <summary>
            /// Like the membership filter's set, this is an immutable F# set fixed at construction.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpSet<T> DeniedSet;
            [DebuggerNonUserCode]
            internal SetExclusionFilter(FSharpSet<T> deniedSet)
            {
                this.DeniedSet = deniedSet;
            }
        }
        /// <summary>
        /// Projects each (name, value) pair onto its display name. PickFromListAsync uses it to
        /// build the names shown in the picker.
        /// </summary>
        [Serializable]
        internal sealed class TupleKeySelector<T> : FSharpFunc<Tuple<string, T>, string>
        {
            [DebuggerNonUserCode]
            internal TupleKeySelector()
            {
            }
            public override string Invoke(Tuple<string, T> tupledArg)
            {
                return tupledArg.Item1;
            }
        }
        /// <summary>
        /// Maps the index the UI reports back to its pair. It wraps the pair in Some and passes it
        /// to `cont`.
        /// </summary>
        [Serializable]
        internal sealed class PairItemAt<T> : FSharpFunc<int, Unit>
        {
            public IEnumerable<Tuple<string, T>> pairs;
            public FSharpFunc<FSharpOption<Tuple<string, T>>, Unit> cont;
            [DebuggerNonUserCode]
            internal PairItemAt(IEnumerable<Tuple<string, T>> pairs, FSharpFunc<FSharpOption<Tuple<string, T>>, Unit> cont)
            {
                this.pairs = pairs;
                this.cont = cont;
            }
            public override Unit Invoke(int i)
            {
                // Seq.item walks `pairs` again from the start, so the index must refer to the same
                // order the names array was built in. Example: with pairs [("A",a); ("B",b)], i =
                // 1 gives ("B",b). An index outside 0..count-1 makes Seq.item throw
                // ArgumentException.
                Tuple<string, T> tuple = SeqModule.Item<Tuple<string, T>>(i, this.pairs);
                return this.cont.Invoke(FSharpOption<Tuple<string, T>>.Some(tuple));
            }
        }
        /// <summary>
        /// The dismissal callback. It completes the pick with None, so callers can tell "nothing
        /// chosen" apart from a selection.
        /// </summary>
        [Serializable]
        internal sealed class NoneContinuation<T> : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<FSharpOption<Tuple<string, T>>, Unit> cont;
            [DebuggerNonUserCode]
            internal NoneContinuation(FSharpFunc<FSharpOption<Tuple<string, T>>, Unit> cont)
            {
                this.cont = cont;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                return this.cont.Invoke((FSharpOption<Tuple<string, T>>)null);
            }
        }
        /// <summary>
        /// The body of a continuation-based async. Its argument is a triple of success, error and
        /// cancel continuations. It hands the UI a PickSet through `pickMsgF`, and the async
        /// finishes when the UI calls either the index callback or the none callback.
        /// </summary>
        [Serializable]
        internal sealed class PickFromListAsync<T> : FSharpFunc<System.Tuple<FSharpFunc<FSharpOption<Tuple<string, T>>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>>, Unit>
        {
            public string title;
            public IEnumerable<Tuple<string, T>> pairs;
            public int initInt;
            public FSharpFunc<PickSet, Unit> pickMsgF;
            [DebuggerNonUserCode]
            internal PickFromListAsync(string title, IEnumerable<Tuple<string, T>> pairs, int initInt, FSharpFunc<PickSet, Unit> pickMsgF)
            {
                this.title = title;
                this.pairs = pairs;
                this.initInt = initInt;
                this.pickMsgF = pickMsgF;
            }
            public override Unit Invoke(System.Tuple<FSharpFunc<FSharpOption<Tuple<string, T>>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>> tupledArg)
            {
                // Only the success continuation is used. Both a selection and a dismissal finish
                // through it, with Some or None.
                FSharpFunc<FSharpOption<Tuple<string, T>>, Unit> collectiveCont = tupledArg.Item1;
                // The names are copied into an array once, in the order of `pairs`. This keeps
                // each index shown to the user aligned with the pair PairItemAt later fetches.
                string[] names = ArrayModule.OfSeq<string>(SeqModule.Map<Tuple<string, T>, string>(new ModelCommonUtil.TupleKeySelector<T>(), this.pairs));
                return this.pickMsgF.Invoke(new PickSet(this.title, names, this.initInt, new ModelCommonUtil.PairItemAt<T>(this.pairs, collectiveCont), new ModelCommonUtil.NoneContinuation<T>(collectiveCont)));
            }
        }
        /// <summary>
        /// The binder that runs after a pick. On Some it calls `Handler` with the chosen pair; on
        /// None it skips the handler. Either way it returns an async that completes at once.
        /// </summary>
        [Serializable]
        internal sealed class PairHandler<T> : FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>>
        {
            public FSharpFunc<Tuple<string, T>, Unit> Handler;
            [DebuggerNonUserCode]
            internal PairHandler(FSharpFunc<Tuple<string, T>, Unit> handler)
            {
                this.Handler = handler;
            }
            public override FSharpAsync<Unit> Invoke(FSharpOption<Tuple<string, T>> _arg1)
            {
                FSharpOption<Tuple<string, T>> fsharpOption = _arg1;
                if (fsharpOption != null)
                {
                    Tuple<string, T> tuple = fsharpOption.Value;
                    this.Handler.Invoke(tuple);
                    return (FSharpAsync<Unit>)ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                    return (FSharpAsync<Unit>)ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// The async body that runs `computation` and then feeds its option result to `binder`.
        /// This is the compiled form of a `let!` inside an async block.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindPair<T> : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpOption<Tuple<string, T>>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal AsyncBindPair(FSharpAsync<FSharpOption<Tuple<string, T>>> computation, FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpOption<Tuple<string, T>>>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// The delayed body of a pick-and-handle workflow. Because it is built as Unit -&gt; Async,
        /// the length check and picker setup run when the async starts, not when it is created.
        /// </summary>
        [Serializable]
        internal sealed class PickDelayedAsync<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public T initV;
            public FSharpFunc<Tuple<string, T>, Unit> Handler;
            public FSharpList<Tuple<string, T>> nameVs;
            public FSharpFunc<PickSet, Unit> pickMsgF;
            [DebuggerNonUserCode]
            internal PickDelayedAsync(T initV, FSharpFunc<Tuple<string, T>, Unit> handler, FSharpList<Tuple<string, T>> nameVs, FSharpFunc<PickSet, Unit> pickMsgF)
            {
                this.initV = initV;
                this.Handler = handler;
                this.nameVs = nameVs;
                this.pickMsgF = pickMsgF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                int length = this.nameVs.Length;
                // With no candidates, no picker is shown and `Handler` is not called. The error is
                // logged and the async completes immediately.
                if (length > 0)
                {
                    // The picker gets an empty title. Its starting index comes from
                    // FindInitialIndex applied to `initV` and the candidate list.
                    FSharpAsync<FSharpOption<Tuple<string, T>>> computation = ModelCommonUtil.pick<T>("", this.nameVs, ModelCommonUtil.FindInitialIndex<T>(this.initV, this.nameVs, null), this.pickMsgF);
                    FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>> binder = (FSharpFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>>)new ModelCommonUtil.PairHandler<T>(this.Handler);
                    // Chains the pick and PairHandler, so the handler sees the user's choice only
                    // after the picker calls back.
                    return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new ModelCommonUtil.AsyncBindPair<T>(computation, binder));
                }
                Log.logF.Invoke(LogType.LTERR, "picker candidates counts are zero.");
                return (FSharpAsync<Unit>)ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// A predicate that picks out the pair whose value equals `initV`. It uses the same F#
        /// generic equality as MatchPairValue.
        /// </summary>
        [Serializable]
        internal sealed class MatchInitialValue<T> : FSharpFunc<Tuple<string, T>, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public T initV;
            [DebuggerNonUserCode]
            internal MatchInitialValue(T initV)
            {
                this.initV = initV;
            }
            public override bool Invoke(Tuple<string, T> x)
            {
                T item2 = x.Item2;
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(this.initV, item2);
            }
        }
        /// <summary>
        /// Stores a picked pair as the current value of `pickSub`. It fits where a handler of type
        /// pair -&gt; unit is expected.
        /// </summary>
        [Serializable]
        internal sealed class SubjectSetter<T> : FSharpFunc<Tuple<string, T>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, T>> pickSub;
            [DebuggerNonUserCode]
            internal SubjectSetter(CommonUtil.Subject<Tuple<string, T>> pickSub)
            {
                this.pickSub = pickSub;
            }
            public override Unit Invoke(Tuple<string, T> v)
            {
                this.pickSub.Value = v;
                return (Unit)null;
            }
        }
        /// <summary>
        /// Holds all arguments of `doPick` except the message function, so it can be supplied
        /// later.
        /// </summary>
        [Serializable]
        internal sealed class DoPickPartial<T, TMsg> : FSharpFunc<FSharpFunc<PickSet, Unit>, FSharpAsync<Unit>>
        {
            public FSharpList<Tuple<string, T>> nameF;
            public TMsg pickMsgF0;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public T initV;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Tuple<string, T>, Unit> Handler;
            [DebuggerNonUserCode]
            internal DoPickPartial(FSharpList<Tuple<string, T>> nameF, TMsg pickMsgF0, T initV, FSharpFunc<Tuple<string, T>, Unit> handler)
            {
                this.nameF = nameF;
                this.pickMsgF0 = pickMsgF0;
                this.initV = initV;
                this.Handler = handler;
            }
            public override FSharpAsync<Unit> Invoke(FSharpFunc<PickSet, Unit> pickMsgF)
            {
                // The stored arguments are forwarded in the order initV, Handler, nameF,
                // pickMsgF0, followed by the message function passed in now.
                return ModelCommonUtil.doPick<T, TMsg>(this.initV, this.Handler, this.nameF, this.pickMsgF0, pickMsgF);
            }
        }
        [Serializable]
        internal sealed partial class KeyMapper<T, TResult> : FSharpFunc<Tuple<string, T>, TResult>
        {
            public FSharpFunc<string, TResult> nameF;
            [DebuggerNonUserCode]
            internal KeyMapper(FSharpFunc<string, TResult> nameF)
            {
                this.nameF = nameF;
            }
        }
        [Serializable]
        internal sealed partial class OptionButtonFactory<T> : FSharpFunc<FSharpFunc<PickSet, Unit>, Tuple<ModelCommonUtil.OPTBtnVM, CommonUtil.Subject<Tuple<string, T>>>>
        {
            public FSharpList<Tuple<string, T>> nameVs;
            public FSharpFunc<string, string> nameF;
            public int initInd;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, T>> initNVOpt;
            [DebuggerNonUserCode]
            internal OptionButtonFactory(FSharpList<Tuple<string, T>> nameVs, FSharpFunc<string, string> nameF, int initInd, FSharpOption<Tuple<string, T>> initNVOpt)
            {
                this.nameVs = nameVs;
                this.nameF = nameF;
                this.initInd = initInd;
                this.initNVOpt = initNVOpt;
            }
        }
        /// <summary>
        /// Returns the display name (first element) of a (name, value) pair, the same projection
        /// TupleKeySelector makes.
        /// </summary>
        [Serializable]
        internal sealed class PickItemName<T> : FSharpFunc<Tuple<string, T>, string>
        {
            [DebuggerNonUserCode]
            internal PickItemName()
            {
            }
            public override string Invoke(Tuple<string, T> tupledArg)
            {
                return tupledArg.Item1;
            }
        }
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [Serializable]
        internal sealed class IdentityFunction : FSharpFunc<object, object>
        {
            [DebuggerNonUserCode]
            internal IdentityFunction()
            {
            }
            public override object Invoke(object x)
            {
                return x;
            }
        }
        /// <summary>
        /// An async body that succeeds at once with unit, equivalent to `async { return () }`.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncSuccessReturn()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }
        /// <summary>
        /// Builds a new immediately-succeeding async each time it is called. It fits as a binder
        /// when nothing more needs to happen after the first step.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncUnitFactory()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new ModelCommonUtil.AsyncSuccessReturn());
            }
        }
        /// <summary>
        /// Sequences two unit asyncs by running `computation` and then the async that `binder`
        /// returns, like `let!` followed by a further step.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitBinder : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal AsyncUnitBinder(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        [Serializable]
        internal sealed partial class PickSetState<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Holds a function rather than a list, so the candidates are produced each time it is
            /// called instead of being fixed when this object is created.
            /// </summary>
            public FSharpFunc<Unit, FSharpList<Tuple<string, T>>> nameVsF;
            public FSharpFunc<PickSet, Unit> pickMsgF;
            public CommonUtil.Subject<Tuple<string, T>> pickSub;
            [DebuggerNonUserCode]
            internal PickSetState(FSharpFunc<Unit, FSharpList<Tuple<string, T>>> nameVsF, FSharpFunc<PickSet, Unit> pickMsgF, CommonUtil.Subject<Tuple<string, T>> pickSub)
            {
                this.nameVsF = nameVsF;
                this.pickMsgF = pickMsgF;
                this.pickSub = pickSub;
            }
        }
    }
}
