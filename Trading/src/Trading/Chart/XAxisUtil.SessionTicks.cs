/*
 * Function objects for laying out a chart's X axis. They measure axis label text, collect items by
 * a unique key, test session ranges against a window, generate rounded tick times inside a
 * session, and supply arguments one at a time to the axis-parameter builder. Each class captures
 * its inputs in fields when it is constructed and uses them in Invoke. This lets one instance be
 * built per setting and then called once per element. On the axis-parameter path,
 * MainSubAxisFactory takes five arguments and returns an AxisParamsBuilder, and toParam runs only
 * when that builder is invoked with unit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Trading.Chart.Utils;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        internal partial class MainLabelMeasure : OptimizedClosures.FSharpFunc<bool, DateTime, MisaNo.UI.Primitive.SizeF>
        {
            /// <summary>
            /// Measures one main-axis label: the time is formatted to a string, and that string is
            /// sized in the style's XMainFont.
            /// </summary>
            public override MisaNo.UI.Primitive.SizeF Invoke(bool b, DateTime t)
            {
                FSharpFunc<DateTime, string> fmt = b ? mainFstFmt : mainFmt;
                // The string and font are passed as one tuple because strToSizeFn takes a single
                // tupled argument.
                return uiIntera.strToSizeFn.Invoke(new Tuple<string, MisaNo.UI.Primitive.Font>(fmt.Invoke(t), style.XMainFont));
            }
        }

        /// <summary>
        /// Sub-axis counterpart of MainLabelMeasure. It has one formatter and no flag, and it
        /// measures in XSubFont instead of XMainFont.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class SubLabelMeasure<b> : FSharpFunc<b, MisaNo.UI.Primitive.SizeF>
        {
            /// <summary>
            /// Turns a sub-axis value into the text that gets measured. The value's type is the
            /// generic parameter, so it need not be a DateTime.
            /// </summary>
            public FSharpFunc<b, string> subFmt;

            public BaseTypes.ChartUIInteraction uiIntera;

            public BaseTypes.IChartStyle style;

            [DebuggerNonUserCode]
            internal SubLabelMeasure(FSharpFunc<b, string> subFmt, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style)
            {
                this.subFmt = subFmt;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            [DebuggerNonUserCode]
            public override MisaNo.UI.Primitive.SizeF Invoke(b t)
            {
                // Formatting runs on every call, so a costly subFmt is paid once per label
                // measured.
                return uiIntera.strToSizeFn.Invoke(new Tuple<string, MisaNo.UI.Primitive.Font>(subFmt.Invoke(t), style.XSubFont));
            }
        }

        /// <summary>
        /// One step of a key-deduplicating accumulation. The state is a set of keys already seen
        /// plus a list of kept items. The step keeps an item only when its key is new, and it never
        /// changes its own fields.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class UniqueKeyCollector<a, b> : FSharpFunc<a, Tuple<FSharpSet<b>, FSharpList<a>>>
        {
            /// <summary>
            /// Maps an item to the key used for deduplication. Two items are duplicates exactly
            /// when this returns equal keys.
            /// </summary>
            public FSharpFunc<a, b> toKey;

            public FSharpSet<b> set;

            /// <summary>
            /// Kept items, newest first, because each new one is consed onto the front.
            /// </summary>
            public FSharpList<a> acc;

            [DebuggerNonUserCode]
            internal UniqueKeyCollector(FSharpFunc<a, b> toKey, FSharpSet<b> set, FSharpList<a> acc)
            {
                this.toKey = toKey;
                this.set = set;
                this.acc = acc;
            }

            /// <summary>
            /// Example with toKey giving the day: inputs d1 09:00, d1 10:00, d2 09:00, starting
            /// from an empty set and list, end with set {d1, d2} and list [d2 09:00; d1 09:00]. The
            /// first item seen for each key wins, and the list is in reverse order of arrival.
            /// </summary>
            public override Tuple<FSharpSet<b>, FSharpList<a>> Invoke(a dt)
            {
                // The key is computed once and used both for the membership test and for the
                // insert.
                b key = toKey.Invoke(dt);
                // On a duplicate, the original set and list are returned untouched, so later steps
                // see the same state. Only the first occurrence of a key is ever added.
                return SetModule.Contains(key, set) ? new Tuple<FSharpSet<b>, FSharpList<a>>(set, acc) : new Tuple<FSharpSet<b>, FSharpList<a>>(set.Add(key), FSharpList<a>.Cons(dt, acc));
            }
        }

        /// <summary>
        /// Curried form of the collector: given the current (set, list) state, it returns the step
        /// that takes the next item. That shape fits a state-first, element-second accumulation.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class UniqueKeyStepFactory<a, b> : FSharpFunc<Tuple<FSharpSet<b>, FSharpList<a>>, FSharpFunc<a, Tuple<FSharpSet<b>, FSharpList<a>>>>
        {
            public FSharpFunc<a, b> toKey;

            [DebuggerNonUserCode]
            internal UniqueKeyStepFactory(FSharpFunc<a, b> toKey)
            {
                this.toKey = toKey;
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<a, Tuple<FSharpSet<b>, FSharpList<a>>> Invoke(Tuple<FSharpSet<b>, FSharpList<a>> tupledArg)
            {
                FSharpSet<b> item = tupledArg.Item1;
                FSharpList<a> item2 = tupledArg.Item2;
                // The tuple is split into its two parts so the collector can hold the set and the
                // list as separate fields.
                return new UniqueKeyCollector<a, b>(toKey, item, item2);
            }
        }

        /// <summary>
        /// Predicate that converts an item with timeToInter and asks inRange whether the result
        /// lies between from and UpperBound. The boundary rule is whatever inRange uses.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class InRangeFilter<a, c> : FSharpFunc<a, bool>
        {
            public c from;

            public c UpperBound;

            public FSharpFunc<a, c> timeToInter;

            [DebuggerNonUserCode]
            internal InRangeFilter(c from, c upperBound, FSharpFunc<a, c> timeToInter)
            {
                this.from = from;
                this.UpperBound = upperBound;
                this.timeToInter = timeToInter;
            }

            [DebuggerNonUserCode]
            public override bool Invoke(a x)
            {
                // The conversion happens on every call, so from and UpperBound must already be in
                // the converted units.
                return inRange(from, UpperBound, timeToInter.Invoke(x));
            }
        }

        [Serializable]
        [DebuggerNonUserCode]
        internal partial class SessionTimeSelector : FSharpFunc<MapperLib.SessionRange, DateTime>
        {
            /// <summary>
            /// Stateless, so one instance can be shared by every caller.
            /// </summary>
            [DebuggerNonUserCode]
            internal SessionTimeSelector()
            {
            }

            /// <summary>A session range's start time.</summary>
            public override DateTime Invoke(MapperLib.SessionRange sr)
            {
                return sr.startTime;
            }
        }

        /// <summary>
        /// Selects a session's start time, for sorting or keying sessions by where they begin.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class SessionStartSelector : FSharpFunc<MapperLib.SessionRange, DateTime>
        {
            [DebuggerNonUserCode]
            internal SessionStartSelector()
            {
            }

            public override DateTime Invoke(MapperLib.SessionRange sRange)
            {
                // Only startTime is read; the session's end plays no part.
                return sRange.startTime;
            }
        }

        /// <summary>
        /// Keeps a session only when its start, converted by timeToInter, lies inside [from,
        /// UpperBound] with both ends included. The session's end is ignored.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class SessionStartInRange<a> : FSharpFunc<MapperLib.SessionRange, bool>
        {
            public a from;

            public a UpperBound;

            public FSharpFunc<DateTime, a> timeToInter;

            [DebuggerNonUserCode]
            internal SessionStartInRange(a from, a upperBound, FSharpFunc<DateTime, a> timeToInter)
            {
                this.from = from;
                this.UpperBound = upperBound;
                this.timeToInter = timeToInter;
            }

            [DebuggerNonUserCode]
            public override bool Invoke(MapperLib.SessionRange sRange)
            {
                // Only the start is converted. A session that begins before from but runs into the
                // window is therefore rejected here, unlike with SessionOverlapFilter.
                a value = timeToInter.Invoke(sRange.startTime);
                // Uses F# generic comparison, so the converted type only needs to support
                // ordering. Example: with the window [10, 20], starts of 10 and 20 pass, while 9
                // and 21 fail.
                return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(from, value) && LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(value, UpperBound);
            }
        }

        /// <summary>
        /// Two-argument step that forwards a list and a time to StepRoundPoint, together with the
        /// interval, the rounding and the two captured times. It returns the same (list, value)
        /// pair.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class TickAccumulator<a> : OptimizedClosures.FSharpFunc<FSharpList<DateTime>, DateTime, Tuple<FSharpList<DateTime>, a>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public a Interval;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int round;

            /// <summary>
            /// The two captured times are passed to StepRoundPoint in the same positions that
            /// SessionTickSequence uses for a session's start and end.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DateTime patternInput_0;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DateTime patternInput_1;

            [DebuggerNonUserCode]
            internal TickAccumulator(a interval, int round, DateTime patternInput_0, DateTime patternInput_1)
            {
                this.Interval = interval;
                this.round = round;
                this.patternInput_0 = patternInput_0;
                this.patternInput_1 = patternInput_1;
            }

            [DebuggerNonUserCode]
            public override Tuple<FSharpList<DateTime>, a> Invoke(FSharpList<DateTime> list, DateTime dt)
            {
                // No work is done here beyond the call, so this step behaves exactly like a direct
                // StepRoundPoint call with these fixed arguments.
                return StepRoundPoint(Interval, round, patternInput_0, patternInput_1, list, dt);
            }
        }

        /// <summary>
        /// Produces the tick times for one session. It calls StepRoundPoint from a rounded-down
        /// start to the session end, then reverses the list it returns.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class SessionTickSequence<a> : FSharpFunc<MapperLib.SessionRange, IEnumerable<DateTime>>
        {
            public a Interval;

            /// <summary>
            /// Minute granularity used to round the first tick. It must be non-zero, because the
            /// start is computed with integer division by it.
            /// </summary>
            public int round;

            [DebuggerNonUserCode]
            internal SessionTickSequence(a interval, int round)
            {
                this.Interval = interval;
                this.round = round;
            }

            [DebuggerNonUserCode]
            public override IEnumerable<DateTime> Invoke(MapperLib.SessionRange sRange)
            {
                MapperLib.SessionRange sR = sRange;
                // A local copy of the start, because it is read both as the lower bound and as the
                // source of the rounded first tick.
                DateTime from = sR.startTime;
                // Seconds and sub-second parts are dropped, and the minute is floored to a
                // multiple of round. Example: a start of 09:37:45 with round 15 gives 37 / 15 * 15
                // = 30, so the first tick is 09:30:00. The constructed DateTime has Kind
                // Unspecified whatever the start's Kind was. Item1 is the built list; it is
                // reversed before being returned.
                return ListModule.Reverse(StepRoundPoint(Interval, round, from, sR.endTime, FSharpList<DateTime>.Empty, 
                        new DateTime(from.Year, from.Month, from.Day, from.Hour, from.Minute / round * 
                            round, 0)).Item1);
            }
        }

        /// <summary>
        /// Keeps a session when any part of it touches the window [from, UpperBound] after
        /// conversion. That is, its converted end is not before from and its converted start is not
        /// after UpperBound.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class SessionOverlapFilter<a> : FSharpFunc<MapperLib.SessionRange, bool>
        {
            public a from;

            public a UpperBound;

            public FSharpFunc<DateTime, a> timeToInter;

            [DebuggerNonUserCode]
            internal SessionOverlapFilter(a from, a upperBound, FSharpFunc<DateTime, a> timeToInter)
            {
                this.from = from;
                this.UpperBound = upperBound;
                this.timeToInter = timeToInter;
            }

            [DebuggerNonUserCode]
            public override bool Invoke(MapperLib.SessionRange sRange)
            {
                // The end is checked first, so a session that ends before the window is rejected
                // without converting its start.
                a value = timeToInter.Invoke(sRange.endTime);
                bool result;
                // An end equal to from counts as not before it, so a session ending exactly at the
                // window start is kept.
                if (!LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(value, from))
                {
                    value = timeToInter.Invoke(sRange.startTime);
                    // The start is converted only when the end test passed. result becomes true
                    // when the session begins after the window's upper bound.
                    result = LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(UpperBound, value);
                }
                else
                {
                    // The end fell before from, so result marks the session as outside the window.
                    result = true;
                }
                // result means "outside the window", so it is negated. Example with the window
                // [10, 20]: the session 5–12 is kept, 2–9 is rejected by its end, and 21–30 is
                // rejected by its start.
                return !result;
            }
        }

        /// <summary>
        /// Five-argument closure that captures the UI conversion, the UI interaction, the style and
        /// the main tick sequences. Invoke returns a deferred builder instead of running toParam,
        /// so the work happens only when that builder is called with unit.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class MainSubAxisFactory<a> : OptimizedClosures.FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, IEnumerable<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public a timeToUI;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseTypes.ChartUIInteraction uiIntera;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseTypes.IChartStyle style;

            /// <summary>
            /// One enumerable of main times per entry. It is handed to toParam unchanged.
            /// </summary>
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            [DebuggerNonUserCode]
            internal MainSubAxisFactory(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
                this.mainEnumList = mainEnumList;
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
            {
                // The factory passes itself as the owner, so the builder reads the shared captures
                // back through it.
                return new AxisParamsBuilder<a>(timeToUI, uiIntera, style, mainEnumList, this, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Deferred axis-parameter computation. It stores the factory's captures and the five
        /// per-call arguments. It produces the five-part result (tagged times, times, three
        /// formatters) only when invoked.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class AxisParamsBuilder<a> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public a timeToUI;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseTypes.ChartUIInteraction uiIntera;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseTypes.IChartStyle style;

            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            /// <summary>
            /// The factory that created this builder. At invoke time its captured values are read
            /// through this field, not through the builder's own copies.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MainSubAxisFactory<a> Owner;

            public FSharpFunc<DateTime, int> toMainKey;

            public FSharpFunc<DateTime, string> mainFstFmt;

            public FSharpFunc<DateTime, string> mainFmt;

            public IEnumerable<DateTime> subEnum;

            public FSharpFunc<DateTime, string> subFmt;

            [DebuggerNonUserCode]
            internal AxisParamsBuilder(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, MainSubAxisFactory<a> owner, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
                this.mainEnumList = mainEnumList;
                this.Owner = owner;
                this.toMainKey = toMainKey;
                this.mainFstFmt = mainFstFmt;
                this.mainFmt = mainFmt;
                this.subEnum = subEnum;
                this.subFmt = subFmt;
            }

            [DebuggerNonUserCode]
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit arg60)
            {
                // The type arguments fix the main key as int and the sub value as DateTime. Each
                // call reruns toParam; results are not cached between calls.
                return toParam<int, DateTime, a>(Owner.mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt, Owner.timeToUI, Owner.uiIntera, Owner.style, arg60);
            }
        }

        /// <summary>
        /// Length of a session in seconds, as a double. It is negative when endTime is before
        /// startTime, and zero for an empty session.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class SessionDurationSeconds : FSharpFunc<MapperLib.SessionRange, double>
        {
            [DebuggerNonUserCode]
            internal SessionDurationSeconds()
            {
            }

            [DebuggerNonUserCode]
            public override double Invoke(MapperLib.SessionRange sr)
            {
                // Subtracting DateTimes compares ticks only and ignores Kind, so both times should
                // be in the same clock.
                TimeSpan timeSpan = sr.endTime - sr.startTime;
                return timeSpan.TotalSeconds;
            }
        }

        [Serializable]
        [DebuggerNonUserCode]
        internal partial class MainKeySelector : FSharpFunc<DateTime, int>
        {
            /// <summary>
            /// Stateless, so one instance can serve as the int-keyed toMainKey for any number of
            /// builds.
            /// </summary>
            [DebuggerNonUserCode]
            internal MainKeySelector()
            {
            }

            /// <summary>The day key (toDateInt) that main grid lines are grouped by.</summary>
            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Wrapper that holds a unit-to-result function and forwards calls to it. Nothing runs
        /// until Invoke is called with unit.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class DeferredAxisParams : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Body;

            [DebuggerNonUserCode]
            internal DeferredAxisParams(FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> body)
            {
                this.Body = body;
            }

            [DebuggerNonUserCode]
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit arg60)
            {
                // Each call reruns the body; the result is not stored.
                return Body.Invoke(arg60);
            }
        }

        /// <summary>
        /// Applies the last formatter argument to its body. It returns the deferred unit-taking
        /// stage wrapped in DeferredAxisParams.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class MainFormatApplier : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> Body;

            [DebuggerNonUserCode]
            internal MainFormatApplier(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> body)
            {
                this.Body = body;
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(FSharpFunc<DateTime, string> arg50)
            {
                // Applying the formatter only returns the next closure; the axis parameters are
                // not computed here.
                FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> clo = Body.Invoke(arg50);
                // The wrapper makes the final unit call a separate object, which keeps evaluation
                // deferred.
                return new DeferredAxisParams(clo);
            }
        }

        /// <summary>
        /// Applies the tick sequence to its body. c is constrained to IEnumerable&lt;DateTime&gt;,
        /// so any concrete sequence type is accepted and passed on as IEnumerable&lt;DateTime&gt;.
        /// </summary>
        [Serializable]
        [DebuggerNonUserCode]
        internal class SubEnumApplier<c> : FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> where c : IEnumerable<DateTime>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> Body;

            [DebuggerNonUserCode]
            internal SubEnumApplier(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> body)
            {
                this.Body = body;
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> Invoke(c arg40)
            {
                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> clo = 
                        Body.Invoke(arg40);
                // Next in the chain: the remaining formatter argument goes to MainFormatApplier,
                // which in turn yields DeferredAxisParams.
                return new MainFormatApplier(clo);
            }
        }

        [Serializable]
        [DebuggerNonUserCode]
        internal partial class AxisLabelTickBinder<c> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> where c : IEnumerable<DateTime>
        {
            /// <summary>
            /// The body takes a formatter, then a tick sequence, then another formatter, then unit.
            /// Applying its first argument leaves exactly the function type that SubEnumApplier
            /// holds.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, 
                FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> Body;

            [DebuggerNonUserCode]
            internal AxisLabelTickBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, 
                FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> body)
            {
                this.Body = body;
            }
        }
    }
}
