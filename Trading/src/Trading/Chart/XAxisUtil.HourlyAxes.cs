/*
 * Builds curried F# function objects that set up time-based x-axes for the chart. Each factory is
 * a function of unit. When invoked, it assembles a list of main tick sources, an int key function,
 * two main-label formatters, a sub-tick source and a sub-label formatter, then wraps them in a
 * thunk. Invoking that thunk with unit passes everything, together with the stored timeToUI,
 * uiIntera and style, to XAxisUtil.toParam and returns its five-part tuple. The factories shown
 * differ mainly in which enumerators and formatters they pick. The factory must be invoked before
 * the thunk, because the thunk holds only what its factory built.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static Trading.Chart.BaseTypes;
using static Trading.Chart.MapperLib;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        #region Time

        internal partial class MinuteAxisThunk<TTimeToUI> : FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>> 
        {
          /// <summary>
          /// Hands the values held by this partial class to toParam as int keys and DateTime ticks,
          /// with the unit argument passed last. Every call runs toParam again, so no result is
          /// kept between calls.
          /// </summary>
          public override Tuple<FSharpList<Tuple<DateTime, bool>>, 
            FSharpList<DateTime>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>> Invoke(Unit b)
          {            
            return XAxisUtil.toParam<int, DateTime, TTimeToUI>(
                mainEnumList, toMainKey, mainFstFmt, mainFmt,
                subEnum, subFmt,
                timeToUI, uiIntera, style, b);
          }
        }
        /// <summary>
        /// Factory whose main ticks come from enumSessionStart and whose sub ticks come from
        /// enumRoundTime with 60 as its last argument. The constructor sets the fields once and
        /// Invoke reads them each time, so repeated calls rebuild the components from the same
        /// range and sessions.
        /// </summary>
        internal class MinuteAxisFactory<a,b>:FSharpFunc<Unit, 
          FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>,
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>>>
        {
          /// <summary>
          /// Value of type a that the factory never reads itself; it is only handed to the thunk,
          /// which passes it to toParam.
          /// </summary>
          public a timeToUI;
          /// <summary>
          /// Maps a DateTime to type b, the same type as FromValue and ToValue; each enumerator
          /// call here receives it together with that range.
          /// </summary>
          public FSharpFunc<DateTime, b> timeToInter;
          /// <summary>
          /// Lower bound of the range in type b; DebuggerBrowsable Never hides it from debugger
          /// variable windows, but Invoke still reads it.
          /// </summary>
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b FromValue;
          /// <summary>
          /// Upper bound, passed after FromValue to both enumSessionStart and enumRoundTime.
          /// </summary>
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b ToValue;
          /// <summary>
          /// Session ranges shared by the main and the sub enumeration, so both are computed
          /// against the same sessions.
          /// </summary>
          public FSharpList<SessionRange> sRangeList;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          /// <summary>
          /// Stores the seven arguments in their fields as given, with no null or range checks.
          /// </summary>
          internal MinuteAxisFactory(a timeToUI, FSharpFunc<DateTime, b> timeToInter, b fromValue, b toValue, FSharpList<SessionRange> sRangeList, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style) { this.timeToUI = timeToUI; this.timeToInter = timeToInter; this.FromValue = fromValue; this.ToValue = toValue; this.sRangeList = sRangeList; this.uiIntera = uiIntera; this.style = style; }
          /// <summary>
          /// Builds all inputs for toParam and returns them inside a MinuteAxisThunk instead of
          /// calling toParam directly, so the caller decides when the axis is computed.
          /// </summary>
          public override FSharpFunc<Unit, 
            Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>,
            FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
          {
            // The main source list holds exactly one entry, the session-start sequence over
            // FromValue..ToValue; toParam takes a list, and here it has a single element.
            FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(
              XAxisUtil.enumSessionStart<b>(this.sRangeList, this.FromValue, this.ToValue, this.timeToInter), 
              FSharpList<IEnumerable<DateTime>>.Empty);
            // Turns each main tick into the int key type that toParam is instantiated with.
            FSharpFunc<DateTime, int> toMainKey = new PlainDateIntKey();
            FSharpFunc<DateTime, string> mainFstFmt = new PlainDhmLabel();
            FSharpFunc<DateTime, string> mainFmt = new PlainHmLabel();
            // Uses the same sessions, range and timeToInter as the main sequence, with 60 as the
            // last argument; RoundAxisFactory makes the same call with 240 instead.
            IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<b>(
              this.sRangeList, this.FromValue, 
              this.ToValue, this.timeToInter, 60);
            FSharpFunc<DateTime, string> subFmt = new PlainHourLabel();
            // The thunk only stores these objects; toParam is not called until the thunk itself is
            // invoked with unit.
            return new MinuteAxisThunk<a>(
              this.timeToUI, this.uiIntera, this.style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
          }
        }
        /// <summary>
        /// Key function handed to enumByKey in KeyedAxisFactory; it returns toDateInt(t), the same
        /// value SubDateKeyFunc returns for the same time.
        /// </summary>
        internal class KeyedDateKeyFunc : FSharpFunc<DateTime, int>
        {
          internal KeyedDateKeyFunc() { }
          public override int Invoke(DateTime t) { return toDateInt(t); }
        }
        /// <summary>
        /// Used as toMainKey in KeyedAxisFactory, so keys given to toParam match the keys enumByKey
        /// was given.
        /// </summary>
        internal class SubDateKeyFunc : FSharpFunc<DateTime, int>
        {
          internal SubDateKeyFunc() { }
          public override int Invoke(DateTime t) { return toDateInt(t); }
        }
        /// <summary>
        /// KeyedDhmFormatter and SubDhmFormatter both return ToDayHourMinuteText(t), so in
        /// KeyedAxisFactory the first and the later main labels share one format.
        /// </summary>
        internal class KeyedDhmFormatter : FSharpFunc<DateTime, string>
        {
          internal KeyedDhmFormatter() { }
          public override string Invoke(DateTime t) { return ToDayHourMinuteText(t); }
        }
        internal class SubDhmFormatter : FSharpFunc<DateTime, string>
        {
          internal SubDhmFormatter() { }
          public override string Invoke(DateTime t) { return ToDayHourMinuteText(t); }
        }
        /// <summary>
        /// Sub-label formatter for KeyedAxisFactory; it returns ToHourMinuteText(t) for each
        /// session-start tick.
        /// </summary>
        internal class KeyedHmFormatter : FSharpFunc<DateTime, string>
        {
          internal KeyedHmFormatter() { }
          public override string Invoke(DateTime t) { return ToHourMinuteText(t); }
        }
        /// <summary>
        /// Holds the components KeyedAxisFactory builds and, on Invoke, passes them unchanged to
        /// toParam together with timeToUI, uiIntera and style.
        /// </summary>
        internal class KeyedAxisThunk<a> : FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>> 
        {
          public a timeToUI;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          /// <summary>
          /// The six fields from here on are hidden from debugger displays, but Invoke reads every
          /// one of them.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public FSharpList<IEnumerable<DateTime>> mainEnumList;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, int> toMainKey;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> mainFstFmt;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> mainFmt;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public IEnumerable<DateTime> subEnum;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> subFmt;
          /// <summary>
          /// Stores each argument in the field of the same name, with no checks, so a null argument
          /// stays null until toParam reads it.
          /// </summary>
          internal KeyedAxisThunk(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt) { this.timeToUI = timeToUI; this.uiIntera = uiIntera; this.style = style; this.mainEnumList = mainEnumList; this.toMainKey = toMainKey; this.mainFstFmt = mainFstFmt; this.mainFmt = mainFmt; this.subEnum = subEnum; this.subFmt = subFmt; }
          public override Tuple<FSharpList<Tuple<DateTime, bool>>, 
            FSharpList<DateTime>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>> Invoke(Unit b)
          {
            // Type arguments are int for the key, DateTime for the tick and a for timeToUI,
            // matching the field types.
            return XAxisUtil.toParam<int, DateTime, a>(
                mainEnumList, toMainKey, mainFstFmt, mainFmt,
                subEnum, subFmt,
                timeToUI, uiIntera, style, b);
          }
        }
        /// <summary>
        /// Factory whose main ticks come from a caller-supplied enumByKey function and whose sub
        /// ticks are the session starts. The constraint c : IEnumerable&lt;DateTime&gt; lets the
        /// result of enumByKey be stored directly in a list of IEnumerable&lt;DateTime&gt;.
        /// </summary>
        internal class KeyedAxisFactory<a,b,c>:FSharpFunc<Unit, 
          FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>>>where c:IEnumerable<DateTime>
        {
          public a timeToUI;
          public FSharpFunc<DateTime, b> timeToInter;
          /// <summary>
          /// Curried function taking a key function, then a (from, to) pair of type b, then
          /// timeToInter, and returning a c sequence.
          /// </summary>
          public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b FromValue;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b ToValue;
          public FSharpList<SessionRange> sRangeList;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          /// <summary>
          /// Range given only to enumByKey; FromValue and ToValue go only to enumSessionStart, so
          /// the main and sub ticks can cover different spans unless the caller keeps them equal.
          /// </summary>
          public Tuple<b, b> fromTo;
          internal KeyedAxisFactory(a timeToUI, FSharpFunc<DateTime, b> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey, b fromValue, b toValue, FSharpList<SessionRange> sRangeList, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, Tuple<b, b> fromTo) { this.timeToUI = timeToUI; this.timeToInter = timeToInter; this.enumByKey = enumByKey; this.FromValue = fromValue; this.ToValue = toValue; this.sRangeList = sRangeList; this.uiIntera = uiIntera; this.style = style; this.fromTo = fromTo; }
          public override FSharpFunc<Unit, 
            Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
          {
            // InvokeFast applies enumByKey to its three curried arguments in one call and gives
            // the same result as applying them one at a time; the resulting sequence is the only
            // entry in the list.
            FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(
              FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(
                this.enumByKey, new KeyedDateKeyFunc(), this.fromTo, this.timeToInter), 
              FSharpList<IEnumerable<DateTime>>.Empty);
            // A fresh key function for toParam; it computes toDateInt exactly as the one passed to
            // enumByKey, so both sides key ticks by the same date integer.
            FSharpFunc<DateTime, int> toMainKey = new SubDateKeyFunc();
            FSharpFunc<DateTime, string> mainFstFmt = new KeyedDhmFormatter();
            FSharpFunc<DateTime, string> mainFmt = new SubDhmFormatter();
            // Session starts serve as sub ticks here, while MinuteAxisFactory and RoundAxisFactory
            // use them as main ticks.
            IEnumerable<DateTime> subEnum = XAxisUtil.enumSessionStart<b>(this.sRangeList, this.FromValue, this.ToValue, this.timeToInter);
            FSharpFunc<DateTime, string> subFmt = new KeyedHmFormatter();
            return new KeyedAxisThunk<a>(
              this.timeToUI, this.uiIntera, this.style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
          }
        }

        /// <summary>
        /// Returns toDateInt(t) as the int key of each main tick in RoundAxisFactory.
        /// </summary>
        internal class RoundDateKeyFunc : FSharpFunc<DateTime, int>
        {
          internal RoundDateKeyFunc() { }
          public override int Invoke(DateTime t) { return toDateInt(t); }
        }
        /// <summary>
        /// Labels main ticks in RoundAxisFactory with ToDayHourMinuteText(t); RoundHmFormatter
        /// below supplies ToHourMinuteText(t) for the other main-label slot.
        /// </summary>
        internal class RoundDhmFormatter : FSharpFunc<DateTime, string>
        {
          internal RoundDhmFormatter() { }
          public override string Invoke(DateTime t) { return ToDayHourMinuteText(t); }
        }
        internal class RoundHmFormatter : FSharpFunc<DateTime, string>
        {
          internal RoundHmFormatter() { }
          public override string Invoke(DateTime t) { return ToHourMinuteText(t); }
        }
        /// <summary>
        /// Sub-label formatter that keeps only the hour of the tick.
        /// </summary>
        internal class RoundHourFormatter : FSharpFunc<DateTime, string>
        {
          internal RoundHourFormatter() { }

          /// <summary>
          /// Produces the Hour property as an unpadded integer with minutes dropped, so 08:00 gives
          /// "8" and 16:30 gives "16".
          /// </summary>
          public override string Invoke(DateTime t)
          {
            var time = t;
            int hour = time.Hour;
            int value = hour;
            return value.ToString();
          }
        }
        /// <summary>
        /// Holds the components RoundAxisFactory builds and, on Invoke, passes them unchanged to
        /// toParam along with timeToUI, uiIntera and style.
        /// </summary>
        internal class RoundAxisThunk<a> : FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>> 
        {
          public a timeToUI;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpList<IEnumerable<DateTime>> mainEnumList;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, int> toMainKey;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> mainFstFmt;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> mainFmt;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public IEnumerable<DateTime> subEnum;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> subFmt;
          /// <summary>
          /// Assigns each argument to its field as given; nothing here is evaluated or validated.
          /// </summary>
          internal RoundAxisThunk(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt) { this.timeToUI = timeToUI; this.uiIntera = uiIntera; this.style = style; this.mainEnumList = mainEnumList; this.toMainKey = toMainKey; this.mainFstFmt = mainFstFmt; this.mainFmt = mainFmt; this.subEnum = subEnum; this.subFmt = subFmt; }
          public override Tuple<FSharpList<Tuple<DateTime, bool>>, 
            FSharpList<DateTime>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>> Invoke(Unit b)
          {
            // Type arguments are int for the key, DateTime for the tick and a for timeToUI.
            return XAxisUtil.toParam<int, DateTime, a>(
                mainEnumList, toMainKey, mainFstFmt, mainFmt,
                subEnum, subFmt,
                timeToUI, uiIntera, style, b);
          }
        }
        /// <summary>
        /// Built like MinuteAxisFactory, except that enumRoundTime receives 240 instead of 60 and
        /// the sub labels come from RoundHourFormatter.
        /// </summary>
        internal class RoundAxisFactory<a, b> : FSharpFunc<Unit, 
          FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>>>
        {
          public a timeToUI;
          public FSharpFunc<DateTime, b> timeToInter;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b FromValue;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b ToValue;
          public FSharpList<SessionRange> sRangeList;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          /// <summary>
          /// Takes the same seven values, in the same order, as MinuteAxisFactory.
          /// </summary>
          internal RoundAxisFactory(a timeToUI, FSharpFunc<DateTime, b> timeToInter, b fromValue, b toValue, FSharpList<SessionRange> sRangeList, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style) { this.timeToUI = timeToUI; this.timeToInter = timeToInter; this.FromValue = fromValue; this.ToValue = toValue; this.sRangeList = sRangeList; this.uiIntera = uiIntera; this.style = style; }
          public override FSharpFunc<Unit, 
            Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>,
            FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
          {
            // Main ticks are the session starts over FromValue..ToValue, held as the only entry of
            // the list.
            FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(
              XAxisUtil.enumSessionStart<b>(this.sRangeList, this.FromValue, this.ToValue, this.timeToInter), 
              FSharpList<IEnumerable<DateTime>>.Empty);
            FSharpFunc<DateTime, int> toMainKey = new RoundDateKeyFunc();
            FSharpFunc<DateTime, string> mainFstFmt = new RoundDhmFormatter();
            FSharpFunc<DateTime, string> mainFmt = new RoundHmFormatter();
            // The same arguments as in MinuteAxisFactory apart from the last one, which is 240
            // here.
            IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<b>(
              this.sRangeList, this.FromValue,
              this.ToValue, this.timeToInter, 240);
            FSharpFunc<DateTime, string> subFmt = new RoundHourFormatter();
            // Wraps the components without evaluating them; toParam runs only when the returned
            // thunk is invoked.
            return new RoundAxisThunk<a>(
              this.timeToUI, this.uiIntera, this.style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
          }
        }

        /// <summary>
        /// WideDateKeyFunc returns toDateInt(t), the same key its Round counterpart produces for
        /// the same time.
        /// </summary>
        internal class WideDateKeyFunc : FSharpFunc<DateTime, int>
        {
          internal WideDateKeyFunc() { }
          public override int Invoke(DateTime t) { return toDateInt(t); }
        }
        /// <summary>
        /// Returns ToDayHourMinuteText(t), the same output as RoundDhmFormatter.
        /// </summary>
        internal class WideDhmFormatter : FSharpFunc<DateTime, string>
        {
          internal WideDhmFormatter() { }
          public override string Invoke(DateTime t) { return ToDayHourMinuteText(t); }
        }
        /// <summary>
        /// Returns ToHourMinuteText(t), the same output as RoundHmFormatter.
        /// </summary>
        internal class WideHmFormatter : FSharpFunc<DateTime, string>
        {
          internal WideHmFormatter() { }
          public override string Invoke(DateTime t) { return ToHourMinuteText(t); }
        }
        internal class WideHourFormatter : FSharpFunc<DateTime, string>
        {
          internal WideHourFormatter() { }

          /// <summary>
          /// Same output as RoundHourFormatter: the Hour property written as an unpadded integer,
          /// so 23:45 gives "23" and 00:15 gives "0".
          /// </summary>
          public override string Invoke(DateTime t)
          {
            var time = t;
            int hour = time.Hour;
            int value = hour;
            return value.ToString();
          }
        }
        /// <summary>
        /// Stores a set of axis components and, on Invoke, passes them unchanged to toParam with
        /// timeToUI, uiIntera and style.
        /// </summary>
        internal class WideAxisThunk<a> : FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>> 
        {
          public a timeToUI;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpList<IEnumerable<DateTime>> mainEnumList;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, int> toMainKey;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> mainFstFmt;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> mainFmt;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public IEnumerable<DateTime> subEnum;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public FSharpFunc<DateTime, string> subFmt;
          /// <summary>
          /// Assigns each argument to its field as given, with no checks.
          /// </summary>
          internal WideAxisThunk(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt) { this.timeToUI = timeToUI; this.uiIntera = uiIntera; this.style = style; this.mainEnumList = mainEnumList; this.toMainKey = toMainKey; this.mainFstFmt = mainFstFmt; this.mainFmt = mainFmt; this.subEnum = subEnum; this.subFmt = subFmt; }
          public override Tuple<FSharpList<Tuple<DateTime, bool>>, 
            FSharpList<DateTime>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>, 
            FSharpFunc<DateTime, string>> Invoke(Unit b)
          {
            // Type arguments are int for the key, DateTime for the tick and a for timeToUI, as in
            // the other thunks.
            return XAxisUtil.toParam<int, DateTime, a>(
                mainEnumList, toMainKey, mainFstFmt, mainFmt,
                subEnum, subFmt,
                timeToUI, uiIntera, style, b);
          }
        }
        internal partial class TwoHourSessionAxisBuilder<a, b> : FSharpFunc<Unit, 
          FSharpFunc<Unit, 
          Tuple<FSharpList<Tuple<DateTime, bool>>, 
          FSharpList<DateTime>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>, 
          FSharpFunc<DateTime, string>>>>
        {
          /// <summary>
          /// The fields have the same names, types and debugger hiding as those of
          /// MinuteAxisFactory and RoundAxisFactory.
          /// </summary>
          public a timeToUI;
          public FSharpFunc<DateTime, b> timeToInter;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b FromValue;
          [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
          public b ToValue;
          public FSharpList<SessionRange> sRangeList;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          /// <summary>
          /// Stores the seven arguments in the order MinuteAxisFactory and RoundAxisFactory use,
          /// with no checks.
          /// </summary>
          internal TwoHourSessionAxisBuilder(a timeToUI, FSharpFunc<DateTime, b> timeToInter, b fromValue, b toValue, FSharpList<SessionRange> sRangeList, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style) { this.timeToUI = timeToUI; this.timeToInter = timeToInter; this.FromValue = fromValue; this.ToValue = toValue; this.sRangeList = sRangeList; this.uiIntera = uiIntera; this.style = style; }
        }
        #endregion
    }
}
