/*
 * Turns chart axis parameters into chained one-argument function objects, each taking one argument
 * and passing it on. XAxisClosure takes a list of date sequences and gets a parameter factory from
 * CreateParamFactory. ChartAxisFactory, IntervalLabelBinder, LabelFormatBinder,
 * EnumerableDateBinder and AxisDateLabelBinder then each apply their stored function to one more
 * argument and wrap the partial result in the next stage. The arguments arrive in this order: a
 * DateTime-to-int key, two DateTime formatters, a date sequence, a third formatter, then unit. The
 * last call returns flagged dates, plain dates and three formatters. Small mapper objects delegate
 * to XAxisUtil helpers, and AxisBuilder stores the inputs for a unit-taking step.
 */
using Microsoft.FSharp.Core;
namespace Trading.Chart{
using System.Diagnostics;
using System.Collections;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;
using Microsoft.FSharp;
using static Trading.Chart.BaseTypes;

 public static partial class XAxisUtil {
internal partial class AxisDateLabelBinder : FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>{
/// <summary>
/// Final argument stage: receives the third DateTime formatter, after the key, the two earlier
/// formatters and the date sequence.
/// </summary>
public override FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>> Invoke(FSharpFunc<DateTime,string> arg50) {
// The result is still a function of unit, so the returned tuple exists only once the caller
// applies unit to what this method returns.
FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>> clo6 = this.BuildLabels.Invoke(arg50);
return new AxisLayoutThunk(clo6);
}
}
/// <summary>
/// Stage that receives the date sequence; the type parameter c lets callers pass any
/// IEnumerable&lt;DateTime&gt; type, while the stored function accepts only the interface type.
/// </summary>
internal class EnumerableDateBinder<c> : FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>> where c:System.Collections.Generic.IEnumerable<DateTime> {
internal EnumerableDateBinder(FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>> clo4) {
// Holds the function already applied to the key and both earlier formatters; this stage only
// supplies the sequence.
this.BuildPartition = clo4;
}
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>> BuildPartition;
/// <summary>
/// Each call builds a new AxisDateLabelBinder, so one partial result can be reused with several
/// sequences.
/// </summary>
public override FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>> Invoke(c arg40) {
// The constraint on c makes this cast an upcast; it changes only the static type so the
// non-generic stored function can take the argument.
FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>> clo5 = BuildPartition.Invoke((IEnumerable<DateTime>)arg40);
// From here on no argument mentions c, so the remaining stage is non-generic.
return new AxisDateLabelBinder(clo5);
}
}
/// <summary>
/// Stage that receives the second DateTime formatter and carries the type parameter c forward for
/// the later sequence stage.
/// </summary>
internal class LabelFormatBinder<c> : FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>> where c:System.Collections.Generic.IEnumerable<DateTime> {
internal LabelFormatBinder(FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>> clo3) {
// Stored function already has the key and first formatter applied.
this.BuildFormat = clo3;
}
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>> BuildFormat;
/// <summary>
/// The formatter is applied at once; the result is wrapped so the next call can accept a c-typed
/// sequence.
/// </summary>
public override FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>> Invoke(FSharpFunc<DateTime,string> arg30) {
FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>> clo4 = BuildFormat.Invoke(arg30);
return new EnumerableDateBinder<c>(clo4);
}
}
/// <summary>
/// Stage that receives the first DateTime formatter, directly after the DateTime-to-int key.
/// </summary>
internal class IntervalLabelBinder<c> : FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>> where c:System.Collections.Generic.IEnumerable<DateTime> {
internal IntervalLabelBinder(FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>> clo2) {
// Stored function has only the key applied at this point.
this.BuildInterval = clo2;
}
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>> BuildInterval;
/// <summary>
/// Applies the formatter and hands the remaining four-argument function to
/// LabelFormatBinder&lt;c&gt;.
/// </summary>
public override FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>> Invoke(FSharpFunc<DateTime,string> arg20) {
FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>> clo3 = BuildInterval.Invoke(arg20);
return new LabelFormatBinder<c>(clo3);
}
}
/// <summary>
/// Stage that receives the DateTime-to-int key, such as one of the mapper objects below, and starts
/// the chain of generic wrappers.
/// </summary>
internal class ChartAxisFactory<c> : FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>>> where c:System.Collections.Generic.IEnumerable<DateTime> {
internal ChartAxisFactory(FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>>> clo1) {
// Holds the factory CreateParamFactory returned for one list of date sequences.
this.BuildAxis = clo1;
}
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>>> BuildAxis;
/// <summary>
/// Every later stage keeps c only in its own signature, while the function it wraps takes the plain
/// interface type.
/// </summary>
public override FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>> Invoke(FSharpFunc<DateTime,int> arg10) {
FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>> clo2 = BuildAxis.Invoke(arg10);
return new IntervalLabelBinder<c>(clo2);
}
}
/// <summary>
/// Entry stage: captures the UI mapping, interaction and style, then waits for the list of date
/// sequences that completes the CreateParamFactory call.
/// </summary>
internal class XAxisClosure<c, a> : FSharpFunc<FSharpList<IEnumerable<DateTime>>,FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>>>> where c:System.Collections.Generic.IEnumerable<DateTime> {
/// <summary>
/// Held as the generic type a and passed through unchanged, so this class places no requirement on
/// it.
/// </summary>
public a timeToUI;
/// <summary>
/// Passed to CreateParamFactory on every invocation, along with style.
/// </summary>
public ChartUIInteraction uiIntera;
public IChartStyle style;
internal XAxisClosure(a timeToUI,ChartUIInteraction uiIntera,IChartStyle style) {
this.timeToUI = timeToUI;
this.uiIntera = uiIntera;
this.style = style;
}
/// <summary>
/// Each call runs CreateParamFactory again, so two calls with the same list give two separate
/// factories.
/// </summary>
public override FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<c,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>>> Invoke(FSharpList<IEnumerable<DateTime>> arg00) {
// The type argument a is forwarded explicitly, so CreateParamFactory sees the captured timeToUI
// with its real type.
FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<IEnumerable<DateTime>,FSharpFunc<FSharpFunc<DateTime,string>,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>>>>>> clo1 = XAxisUtil.CreateParamFactory<a>(timeToUI, uiIntera, style, arg00);
// Wrapping the factory changes its sequence parameter from the plain interface type to c, so later
// callers supply a c.
return new ChartAxisFactory<c>(clo1);
}
}
/// <summary>
/// Key function delegating to to10YearInt; it fits the DateTime-to-int slot that ChartAxisFactory
/// takes.
/// </summary>
internal class DateTimeToDecadeYear : FSharpFunc<DateTime,int> {
internal DateTimeToDecadeYear() {
}
public override int Invoke(DateTime t) {
// Holds no state, so one instance can be shared between charts.
return XAxisUtil.to10YearInt(t);
}
}
/// <summary>
/// Key function delegating to toYearInt; it has the same behaviour as DateKeyMapper.
/// </summary>
internal class DateOrdinalMapper : FSharpFunc<DateTime,int> {
internal DateOrdinalMapper() {
}
public override int Invoke(DateTime t) {
// Holds no state, so one instance can be shared.
return XAxisUtil.toYearInt(t);
}
}
/// <summary>
/// Formatter delegating to ToYearText; it fits any of the three DateTime-to-string slots.
/// </summary>
internal class DateLabelFormatter : FSharpFunc<DateTime,string> {
internal DateLabelFormatter() {
}
public override string Invoke(DateTime t) {
// Returns whatever ToYearText produces for t, unchanged.
return XAxisUtil.ToYearText(t);
}
}
/// <summary>
/// Produces the same text as DateLabelFormatter, since both call ToYearText.
/// </summary>
internal class DateTimeToShortLabel : FSharpFunc<DateTime,string> {
internal DateTimeToShortLabel() {
}
public override string Invoke(DateTime t) {
// No state is held, so repeated calls with the same t give the same text as long as ToYearText is
// stable.
return XAxisUtil.ToYearText(t);
}
}
/// <summary>
/// Same mapping as DateOrdinalMapper through toYearInt, as a separate instance type.
/// </summary>
internal class DateKeyMapper : FSharpFunc<DateTime,int> {
internal DateKeyMapper() {
}
public override int Invoke(DateTime t) {
// Returns toYearInt's value directly, with no offset or rounding here.
return XAxisUtil.toYearInt(t);
}
}
/// <summary>
/// Formatter delegating to ToLastDigitYearText instead of ToYearText, so its labels come from a
/// different helper than the two formatters above.
/// </summary>
internal class DateLabelFormatterDefault : FSharpFunc<DateTime,string> {
internal DateLabelFormatterDefault() {
}
public override string Invoke(DateTime t) {
// No state is captured, so the label depends only on t.
return XAxisUtil.ToLastDigitYearText(t);
}
}
internal partial class AxisBuilder<a, b, c> : FSharpFunc<Unit,FSharpFunc<Unit,Tuple<FSharpList<Tuple<DateTime,bool>>,FSharpList<DateTime>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>,FSharpFunc<DateTime,string>>>> where c:System.Collections.Generic.IEnumerable<DateTime> {
/// <summary>
/// Generic UI time mapping, stored with its own type a and not constrained by this class.
/// </summary>
public a timeToUI;
/// <summary>
/// Maps a DateTime into the type b that fromTo uses for its range ends.
/// </summary>
public FSharpFunc<DateTime,b> timeToInter;
/// <summary>
/// Its type takes a DateTime-to-int key, a pair of b values and a DateTime-to-b mapping, and
/// returns a c date sequence.
/// </summary>
public FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<Tuple<b,b>,FSharpFunc<FSharpFunc<DateTime,b>,c>>> enumByKey;
/// <summary>
/// Interaction and style are stored as given, like the fields of XAxisClosure.
/// </summary>
public ChartUIInteraction uiIntera;
public IChartStyle style;
/// <summary>
/// Pair of b values whose type matches the pair that enumByKey accepts.
/// </summary>
public Tuple<b,b> fromTo;
/// <summary>
/// Stores all six values without checks, so null or inconsistent inputs are only noticed where they
/// are used.
/// </summary>
internal AxisBuilder(a timeToUI,FSharpFunc<DateTime,b> timeToInter,FSharpFunc<FSharpFunc<DateTime,int>,FSharpFunc<Tuple<b,b>,FSharpFunc<FSharpFunc<DateTime,b>,c>>> enumByKey,ChartUIInteraction uiIntera,IChartStyle style,Tuple<b,b> fromTo) {
this.timeToUI = timeToUI;
this.timeToInter = timeToInter;
this.enumByKey = enumByKey;
this.uiIntera = uiIntera;
this.style = style;
this.fromTo = fromTo;
}
}
}
}
