/*
 * Adapts a six-step curried F# function whose fourth parameter is typed IEnumerable<DateTime> into
 * one whose fourth parameter is the generic collection type c, and supplies arguments for one axis
 * build. Each binder holds the rest of a partially applied function, passes its single argument
 * straight through, and wraps the returned function in the next binder. The chain runs
 * KeyFunctionBinder, AxisFormatBinder, DateFormatBinder, TickSourceBinder, LabelFormatBinder2 and
 * AxisLayoutThunk2, in the order the arguments are applied. AxisBuilder4 builds tick collections
 * from its stored range, applies them with index and label functions to an AxisBuilder3, and
 * returns the unit step that yields the five-part result tuple.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Diagnostics;
namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        /// <summary>
        /// First adapter in the chain. F# function types are invariant, so a function expecting
        /// IEnumerable&lt;DateTime&gt; as its fourth argument cannot stand where one expecting c is
        /// declared. Wrapping each step keeps the outer signature in terms of c. The constraint c :
        /// IEnumerable&lt;DateTime&gt; is what lets TickSourceBinder pass its argument inward.
        /// </summary>
        internal class KeyFunctionBinder<c> : FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>
        where c : IEnumerable<DateTime>
         {
            /// <summary>
            /// Inner function that still needs all six arguments, with IEnumerable&lt;DateTime&gt;
            /// in the fourth place. The attribute hides it from debugger variable windows.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> keyFunctionBinder;
            internal KeyFunctionBinder(FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> keyFunctionBinder) : base() {
                this.keyFunctionBinder = keyFunctionBinder;
            }
            /// <summary>
            /// Applies the key function to the inner function and returns an AxisFormatBinder over
            /// the result, so the caller sees five remaining steps typed with c. No check is made
            /// here; the argument is handed on as given.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> Invoke(FSharpFunc<DateTime, int> arg10) {
                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> next = this.keyFunctionBinder.Invoke(arg10);
                // The inner result cannot be returned directly, because one of its later
                // parameters is IEnumerable<DateTime> rather than c and so its type does not match
                // the declared return type.
                AxisFormatBinder<c> binder = new AxisFormatBinder<c>(next);
                return binder;
            }
        }
        /// <summary>
        /// Second adapter. It holds the function left after the key function has been applied, and
        /// its next argument is the first DateTime-to-string function.
        /// </summary>
        internal class AxisFormatBinder<c> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>
        where c : IEnumerable<DateTime>
         {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> axisFormatBinder;
            internal AxisFormatBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> axisFormatBinder) : base() {
                this.axisFormatBinder = axisFormatBinder;
            }
            /// <summary>
            /// Passes the string function through and wraps what remains in DateFormatBinder. A new
            /// adapter is made on each call and the adapter keeps no per-call state, so one binder
            /// can be applied several times with different arguments.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> Invoke(FSharpFunc<DateTime, string> arg20) {
                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> next = this.axisFormatBinder.Invoke(arg20);
                DateFormatBinder<c> binder = new DateFormatBinder<c>(next);
                return binder;
            }
        }
        /// <summary>
        /// Third adapter. Its argument is the second DateTime-to-string function, after which the
        /// collection parameter comes.
        /// </summary>
        internal class DateFormatBinder<c> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>
        where c : IEnumerable<DateTime>
         {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> dateFormatBinder;
            internal DateFormatBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> dateFormatBinder) : base() {
                this.dateFormatBinder = dateFormatBinder;
            }
            /// <summary>
            /// Returns TickSourceBinder, the only adapter whose Invoke parameter is c itself rather
            /// than a function.
            /// </summary>
            public override FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> Invoke(FSharpFunc<DateTime, string> arg30) {
                FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> next = this.dateFormatBinder.Invoke(arg30);
                TickSourceBinder<c> binder = new TickSourceBinder<c>(next);
                return binder;
            }
        }
        /// <summary>
        /// Fourth adapter, and the point where the static type actually changes from c to
        /// IEnumerable&lt;DateTime&gt;.
        /// </summary>
        internal class TickSourceBinder<c> : FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>
        where c : IEnumerable<DateTime>
         {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> tickSourceBinder;
            internal TickSourceBinder(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> tickSourceBinder) : base() {
                this.tickSourceBinder = tickSourceBinder;
            }
            /// <summary>
            /// arg40 goes where IEnumerable&lt;DateTime&gt; is expected. The constraint makes this
            /// an implicit conversion: a reference conversion for class types, or boxing if c is a
            /// value type.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> Invoke(c arg40) {
                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> next = this.tickSourceBinder.Invoke(arg40);
                // From here on no parameter mentions c, so the remaining adapters are not generic.
                LabelFormatBinder2 binder = new LabelFormatBinder2(next);
                return binder;
            }
        }
        /// <summary>
        /// Fifth adapter. It applies the last DateTime-to-string function and hands back
        /// AxisLayoutThunk2 over what remains.
        /// </summary>
        internal class LabelFormatBinder2 : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> formatBinder;
            internal LabelFormatBinder2(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> formatBinder) : base() {
                this.formatBinder = formatBinder;
            }
            public override FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(FSharpFunc<DateTime, string> arg50) {
                FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> next = this.formatBinder.Invoke(arg50);
                AxisLayoutThunk2 thunk = new AxisLayoutThunk2(next);
                return thunk;
            }
        }
        /// <summary>
        /// Final step. Forwarding the unit argument runs the inner function and returns its tuple
        /// unchanged; this wrapper alters neither argument nor result.
        /// </summary>
        internal class AxisLayoutThunk2 : FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> layoutThunk;
            internal AxisLayoutThunk2(FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> layoutThunk) : base() {
                this.layoutThunk = layoutThunk;
            }
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Microsoft.FSharp.Core.Unit arg60) {
                return this.layoutThunk.Invoke(arg60);
            }
        }
        internal partial class AxisBuilder4<a, b, c> : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        where c : IEnumerable<DateTime>
         {
            /// <summary>
            /// Each call with unit builds every argument for one AxisBuilder3 application and
            /// returns the last unit step without invoking it, so the caller decides when the tuple
            /// is produced. enumByKey is invoked afresh for both tick collections on every call;
            /// nothing is cached across calls.
            /// </summary>
            public override FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
                // A new AxisBuilder3 is created per call from the timeToUI, uiIntera and style
                // fields. Its type arguments are in the order c, a, not this class's a, b, c.
                AxisBuilder3<c, a> axisBuilder = new AxisBuilder3<c, a>(this.timeToUI, this.uiIntera, this.style);
                // The tick-source list has exactly one element: enumByKey applied to
                // ThreeMonthIndexFunction, then the fromTo pair, then the timeToInter mapping. The
                // resulting c is stored as IEnumerable<DateTime>. InvokeFast supplies the three
                // arguments in that order, using a direct multi-argument call when enumByKey
                // supports one and applying them one at a time otherwise.
                FSharpList<IEnumerable<DateTime>> tickSources = FSharpList<IEnumerable<DateTime>>.Cons(FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, new ThreeMonthIndexFunction(), this.fromTo, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                // The index and label functions are made per call. Their positions in the
                // InvokeFast call below decide which builder parameter each one fills. Swapping
                // two DateTime-to-string functions would still compile but would change the
                // output.
                YearIndexFunction yearIndex = new YearIndexFunction();
                YearMonthLabelFunction yearMonthLabel = new YearMonthLabelFunction();
                MonthLabelFunction monthLabel = new MonthLabelFunction();
                // Same enumByKey call as above, but with MonthIndexFunction. The result stays
                // typed c because the builder takes it as its c parameter, the fifth argument
                // counting the tick list.
                c monthTicks = FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, new MonthIndexFunction(), this.fromTo, this.timeToInter);
                FSharpFunc<DateTime, string> shortMonthLabel = new ShortMonthLabelFunction();
                // This assignment compiles only because AxisBuilder3<c, a> derives from this
                // curried function type, and that type is what lets InvokeFast below accept it.
                FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>> builder = axisBuilder;
                // InvokeFast takes at most five arguments. It applies the tick list,
                // YearIndexFunction, YearMonthLabelFunction, MonthLabelFunction and the month
                // ticks, in that order. ShortMonthLabelFunction fills the sixth parameter through
                // a separate Invoke. What comes back still waits for unit.
                return FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<DateTime, int>>.InvokeFast<FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Microsoft.FSharp.Core.Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>(builder, tickSources, yearIndex, yearMonthLabel, monthLabel, monthTicks).Invoke(shortMonthLabel);
            }
        }
    }
}
