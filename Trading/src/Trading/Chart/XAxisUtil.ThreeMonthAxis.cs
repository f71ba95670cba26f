/*
 * Builds an x-axis description one argument at a time through hand-written F# closures.
 * AxisBuilder3 receives the list of date groups, asks CreateParamFactory for a curried function,
 * and wraps it in AxisBuilderStep1. Each step forwards the single argument it receives to the
 * function it holds and wraps the partial result in the next step. Arguments must therefore arrive
 * in this order: date groups, key function, axis-value format, string format, dates, then the
 * time-to-intermediate format. The last step hands the finished unit-to-tuple function to
 * DeferredAxisFactory2, and the helper classes adapt static date conversion and labelling methods
 * into F# function objects of the argument types.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;

using static Trading.Chart.BaseTypes;
using AxisInfoTuple = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>,
                                   Microsoft.FSharp.Collections.FSharpList<System.DateTime>,
                                   Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>,
                                   Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>,
                                   Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;
 
namespace Trading.Chart {
    using AxisInfoThunk = FSharpFunc<Unit, AxisInfoTuple>;
    using TimeFormat = FSharpFunc<DateTime, string>;

    public static partial class XAxisUtil {
        #region Curried axis builder steps
        /// <summary>
        /// Final link of the chain: it takes the last format function and returns a function of
        /// unit whose result is the tuple of date/flag pairs, dates and three label functions.
        /// </summary>
        internal class AxisBuilderStep5 : FSharpFunc<TimeFormat, AxisInfoThunk> {
            /// <summary>
            /// The factory with every argument except the last format already applied.
            /// </summary>
            public FSharpFunc<TimeFormat, AxisInfoThunk> Step5Function;

            internal AxisBuilderStep5(FSharpFunc<TimeFormat, AxisInfoThunk> step5Function) {
                Step5Function = step5Function;
            }

            public override AxisInfoThunk Invoke(TimeFormat timeToInter) {
                // This application supplies the last argument, but the returned thunk is not
                // called here; DeferredAxisFactory2 receives it uncalled.
                var thunk = Step5Function.Invoke(timeToInter);
                return new DeferredAxisFactory2(thunk);
            }
        }

        /// <summary>
        /// Accepts the dates as TDates, the type fixed by AxisBuilder3, while the held function
        /// takes any IEnumerable&lt;DateTime&gt;; the where-constraint is what makes passing ax to
        /// it compile.
        /// </summary>
        internal class AxisBuilderStep4<TDates> : FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>
            where TDates : IEnumerable<DateTime> {
            public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>> Step4Function;

            internal AxisBuilderStep4(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>> step4Function) {
                Step4Function = step4Function;
            }

            public override FSharpFunc<TimeFormat, AxisInfoThunk> Invoke(TDates ax) {
                var next = Step4Function.Invoke(ax);
                // Wrapping rather than returning next directly keeps every intermediate result a
                // step class, down to the final DeferredAxisFactory2.
                return new AxisBuilderStep5(next);
            }
        }

        /// <summary>
        /// Takes the string format, the fourth argument overall, and moves the chain on to the
        /// dates step.
        /// </summary>
        internal class AxisBuilderStep3<TDates> : FSharpFunc<TimeFormat, FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>>
            where TDates : IEnumerable<DateTime> {
            public FSharpFunc<TimeFormat, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>>> Step3Function;

            internal AxisBuilderStep3(FSharpFunc<TimeFormat, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>>> step3Function) {
                Step3Function = step3Function;
            }

            public override FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>> Invoke(TimeFormat strFmt) {
                var next = Step3Function.Invoke(strFmt);
                return new AxisBuilderStep4<TDates>(next);
            }
        }

        /// <summary>
        /// Takes the axis-value format, the third argument overall, and returns the step that
        /// expects the string format.
        /// </summary>
        internal class AxisBuilderStep2<TDates> : FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>>>
            where TDates : IEnumerable<DateTime> {
            public FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>>>> Step2Function;

            internal AxisBuilderStep2(FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>>>> step2Function) {
                Step2Function = step2Function;
            }

            public override FSharpFunc<TimeFormat, FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>> Invoke(TimeFormat axisValFmt) {
                var next = Step2Function.Invoke(axisValFmt);
                return new AxisBuilderStep3<TDates>(next);
            }
        }

        /// <summary>
        /// First step after AxisBuilder3: takes a DateTime-to-int key function, the same type as
        /// the index helpers below, and passes it to the factory.
        /// </summary>
        internal class AxisBuilderStep1<TDates> : FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>>>>
            where TDates : IEnumerable<DateTime> {
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>>>>> Step1Function;

            internal AxisBuilderStep1(FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<TimeFormat, AxisInfoThunk>>>>> step1Function) {
                Step1Function = step1Function;
            }

            public override FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>>> Invoke(FSharpFunc<DateTime, int> enumByKey) {
                var next = Step1Function.Invoke(enumByKey);
                return new AxisBuilderStep2<TDates>(next);
            }
        }

        /// <summary>
        /// Start of the chain; TTimeToUI is passed through to CreateParamFactory unchanged, while
        /// TDates only fixes the type later expected for the dates argument.
        /// </summary>
        internal class AxisBuilder3<TDates, TTimeToUI> : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>>>>>
            where TDates : IEnumerable<DateTime> {
            /// <summary>
            /// Kept until Invoke and then handed, together with uiIntera and style, to
            /// CreateParamFactory.
            /// </summary>
            public TTimeToUI timeToUI;
            public ChartUIInteraction uiIntera;
            public IChartStyle style;

            internal AxisBuilder3(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style) {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            public override FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<TimeFormat, FSharpFunc<TimeFormat, FSharpFunc<TDates, FSharpFunc<TimeFormat, AxisInfoThunk>>>>> Invoke(FSharpList<IEnumerable<DateTime>> dateGroups) {
                // CreateParamFactory is called again on every Invoke, combining the captured
                // fields with this call's date groups.
                var factory = CreateParamFactory<TTimeToUI>(timeToUI, uiIntera, style, dateGroups);
                return new AxisBuilderStep1<TDates>(factory);
            }
        }
        #endregion

        #region XAxis Generation Helpers
        /// <summary>
        /// Adapts to3MonthInt into an F# function object so it can be passed where a
        /// DateTime-to-int key function is expected; it has no fields.
        /// </summary>
        internal class ThreeMonthIndexFunction : FSharpFunc<DateTime, int> {
            internal ThreeMonthIndexFunction() {
            }

            public override int Invoke(DateTime t) {
                return to3MonthInt(t);
            }
        }

        /// <summary>
        /// Adapts toYearInt the same way, as a stateless DateTime-to-int function.
        /// </summary>
        internal class YearIndexFunction : FSharpFunc<DateTime, int> {
            internal YearIndexFunction() {
            }

            public override int Invoke(DateTime t) {
                return toYearInt(t);
            }
        }

        /// <summary>
        /// Wraps ToYearMonthText as a DateTime-to-string function, the TimeFormat type the step
        /// classes accept.
        /// </summary>
        internal class YearMonthLabelFunction : FSharpFunc<DateTime, string> {
            internal YearMonthLabelFunction() {
            }

            public override string Invoke(DateTime t) {
                return ToYearMonthText(t);
            }
        }

        /// <summary>
        /// Wraps ToMonthText as a TimeFormat.
        /// </summary>
        internal class MonthLabelFunction : FSharpFunc<DateTime, string> {
            internal MonthLabelFunction() {
            }

            public override string Invoke(DateTime t) {
                return ToMonthText(t);
            }
        }

        /// <summary>
        /// Wraps toMonthInt as a DateTime-to-int key function.
        /// </summary>
        internal class MonthIndexFunction : FSharpFunc<DateTime, int> {
            internal MonthIndexFunction() {
            }

            public override int Invoke(DateTime t) {
                return toMonthInt(t);
            }
        }

        /// <summary>
        /// Returns the same text as MonthLabelFunction, since both call ToMonthText.
        /// </summary>
        internal class ShortMonthLabelFunction : FSharpFunc<DateTime, string> {
            internal ShortMonthLabelFunction() {
            }

            public override string Invoke(DateTime t) {
                return ToMonthText(t);
            }
        }

        internal partial class AxisBuilder4<a, b, c> : FSharpFunc<Unit, AxisInfoThunk>
            where c : IEnumerable<DateTime> {
            public a timeToUI;
            /// <summary>
            /// Has the DateTime-to-b type that enumByKey takes as its last argument.
            /// </summary>
            public FSharpFunc<DateTime, b> timeToInter;
            /// <summary>
            /// Curried as key function, then range, then date-to-b mapping, producing c.
            /// Arguments must be supplied in that order.
            /// </summary>
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey;
            public ChartUIInteraction uiIntera;
            public IChartStyle style;
            /// <summary>
            /// Pair of b values of the type enumByKey takes as its second argument.
            /// </summary>
            public Tuple<b, b> fromTo;

            /// <summary>
            /// The constructor only stores its arguments; as an FSharpFunc of unit, the object
            /// yields an AxisInfoThunk when invoked.
            /// </summary>
            internal AxisBuilder4(a timeToUI,
                                  FSharpFunc<DateTime, b> timeToInter,
                                  FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey,
                                  ChartUIInteraction uiIntera,
                                  IChartStyle style,
                                  Tuple<b, b> fromTo) {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.enumByKey = enumByKey;
                this.uiIntera = uiIntera;
                this.style = style;
                this.fromTo = fromTo;
            }
        }
        #endregion
    }
}
