/*
 * Finds turning points ("tenkans") in a price series, keeps them up to date as data arrives, and
 * draws the visible ones on a chart. TenkanProc takes data events: onAll rebuilds the whole list,
 * onAppend extends it, and onUpdate recomputes it from the last appended snapshot. Each event
 * returns a task that copies the new list into _uiTenkans when it is invoked. tenkanRenderer
 * filters that list to the time span on screen, finds each tenkan's bar index by binary search,
 * and passes the device coordinates to a caller-supplied draw function. findHL and toDispTenkan
 * are standalone helpers, for a high/low scan over an index range and for pairing tenkans with
 * display indices.
 */
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;
using MisaNo;
using MisaNo.SeriesData;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;
using static Microsoft.FSharp.Core.Operators;
namespace Trading.Chart
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Tenkan
    {
        /// <summary>
        /// Scans indices from `from` down to `b` inclusive and returns ((index, highest high),
        /// (index, lowest low)). If `from` &lt; `b` the range is empty and the seeds come back
        /// unchanged: (-1, double.MinValue) and (-1, double.MaxValue). Callers must check for the
        /// -1 index.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1, 1, 1, 1 })]
        public static Tuple<Tuple<int, double>, Tuple<int, double>> findHL<a>(Series<a> ser, FSharpFunc<a, double> highF, FSharpFunc<a, double> lowF, int from, int b)
        {
            // The seeds are chosen so that the first real datum always replaces them: any high is
            // at least MinValue, and any low is at most MaxValue.
            return ListModule.Fold(new HighLowFolder<a>(ser, highF, lowF), new Tuple<Tuple<int, double>, Tuple<int, double>>(new Tuple<int, double>(-1, double.MinValue), new Tuple<int, double>(-1, double.MaxValue)), SeqModule.ToList(CreateSequence(OperatorIntrinsics.RangeInt32(from, -1, b))));
        }
        /// <summary>
        /// Builds a processor over chart bars, reading each bar's own high, low and datumTime.
        /// kikanF and revRatioVF are thunks, so their current values are read each time they are
        /// invoked.
        /// </summary>
        public static TenkanProc<ChDatum> toChTenkanProc(FSharpFunc<Unit, int> kikanF, FSharpFunc<Unit, double> revRatioVF)
        {
            return new TenkanProc<ChDatum>(new ChSeriesSelector(), new ChHighSelector(), new ChLowSelector(), new ChTimeSelector(), kikanF, revRatioVF);
        }
        /// <summary>
        /// Builds a processor over ticks. A tick has a single price, so its high and its low are
        /// both that price.
        /// </summary>
        public static TenkanProc<TickDatum> toTickTenkanProc(FSharpFunc<Unit, int> kikanF, FSharpFunc<Unit, double> revRatioVF)
        {
            return new TenkanProc<TickDatum>(new TickSeriesSelector(), new TickHighSelector(), new TickLowSelector(), new TickTimeSelector(), kikanF, revRatioVF);
        }
        /// <summary>
        /// Returns the first tenkan whose time equals the datum's time and whose price isSamePriceF
        /// accepts, together with the list after it. The list must be in ascending time order.
        /// Entries earlier than the datum are dropped for good. An entry at the same or a later
        /// time stops the search, and that entry stays at the head of the returned list. An empty
        /// list gives (None, empty).
        /// </summary>
        internal static Tuple<FSharpOption<TenkanVal>, FSharpList<TenkanVal>> FindTenkanMatch<a>(FSharpFunc<a, FSharpFunc<double, bool>> isSamePriceF, FSharpFunc<a, DateTime> timeF, FSharpList<TenkanVal> tenkans, a datum)
        {
            while (true)
            {
                var time = timeF.Invoke(datum);
                // A null TailOrNull marks the empty F# list, so this is the loop's exit on
                // exhaustion.
                if ((object)tenkans.TailOrNull == null)
                    return new Tuple<FSharpOption<TenkanVal>, FSharpList<TenkanVal>>((FSharpOption<TenkanVal>)null, FSharpList<TenkanVal>.Empty);
                var flist = tenkans;
                var rv = flist.TailOrNull;
                var t = flist.HeadOrDefault;
                // The price test runs only when the times are equal, which keeps isSamePriceF from
                // being called for non-candidates.
                var isSamePrice = GenericEqualityIntrinsic<DateTime>(time, t.datumTime) ? FSharpFunc<a, double>.InvokeFast(isSamePriceF, datum, t.tenkanPrice) : false;
                if (isSamePrice)
                    return new Tuple<FSharpOption<TenkanVal>, FSharpList<TenkanVal>>(FSharpOption<TenkanVal>.Some(t), rv);
                // Same time but a different price also lands here, since the time is not earlier.
                // The entry is kept, so a later datum at that same time can still match it.
                if (!GenericLessThanIntrinsic<DateTime>(t.datumTime, time))
                    return new Tuple<FSharpOption<TenkanVal>, FSharpList<TenkanVal>>((FSharpOption<TenkanVal>)null, tenkans);
                // Discards a tenkan older than the datum and retries with the next one. This works
                // as a loop, not as recursion, so long lists cannot overflow the stack.
                tenkans = rv;
            }
        }
        /// <summary>
        /// Pairs each (index, tag) of indXFromTo with the tenkan whose time and price match
        /// ser[index], and returns (tenkan, index, tag) triples in indXFromTo order. Both
        /// indXFromTo and the reversed tenkans must run in ascending time, because the match
        /// consumes the tenkan list forward only.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1, 1, 1, 1 })]
        public static FSharpList<Tuple<TenkanVal, int, object>> toDispTenkan<a>(Series<a> ser, FSharpList<TenkanVal> tenkans, FSharpList<Tuple<int, object>> indXFromTo, FSharpFunc<a, FSharpFunc<double, bool>> isSamePriceF, FSharpFunc<a, DateTime> timeF)
        {
            var arg20_ = isSamePriceF;
            var arg21_ = timeF;
            // The matches are consed onto the front during the fold, so the final Reverse restores
            // input order. The input tenkans are reversed first, so the list is assumed to arrive
            // newest-first.
            return ListModule.Reverse(ListModule.Fold(new TenkanCrossFold<a>(ser, arg20_, arg21_), new Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>>(FSharpList<Tuple<TenkanVal, int, object>>.Empty, ListModule.Reverse(tenkans)), indXFromTo).Item1);
        }
        /// <summary>
        /// Binary-searches the index array for the datum whose time equals dt, using
        /// TimeIndexSearch as the comparator. The renderer reads Item2 of the returned pair as the
        /// series index.
        /// </summary>
        internal static FSharpOption<Tuple<int, int>> FindIndexOfTime<a>(Series<a> ser, FSharpFunc<a, DateTime> timeF, int[] @is, DateTime dt)
        {
            return Utils.bSearch(new TimeIndexSearch<a>(ser, timeF, dt), @is);
        }
        /// <summary>
        /// Draws the tenkans from tenkanProc._uiTenkans that fall in the visible time span, clipped
        /// to the area bounds. Nothing is drawn in simple-draw mode or for an empty series. Timing
        /// is logged only when Environment.dumpViewCoreRenderer is set.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1, 1, 1, 1, 1, 2, 1 })]
        public static void tenkanRenderer<a, T1>(Series<a> ser, FSharpFunc<int, double> indToInter, T1 isSamePriceF, FSharpFunc<a, DateTime> timeF, TenkanProc<a> tenkanProc, FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF, AreaInfo aInfo, XYTransform trans, IGraphics g)
        {
            var sw = Stopwatch.StartNew();
            // Parsed as: if not simple-draw then (count > 0) else false. So an empty series or
            // simple-draw mode skips everything except the final log.
            if (!g.AsSimpleDraw ? ser.count() > 0 : false)
            {
                var f1 = aInfo.Bounds.Left;
                RectangleF arg50_ = aInfo.Bounds;
                var f2 = arg50_.Left + arg50_.Width;
                var arg51_ = trans.ctm;
                // Maps each series index to device x via indToInter and then trans.ctm, and asks
                // for the index range that lies between the left and right edges of the bounds. A
                // None result means no bar is visible and nothing is drawn.
                var tupOption = Utils.findSerIRange(f1, f2, new ChainedIndexMapper(indToInter, arg51_), 0, ser.count() - 1);
                if (tupOption != null)
                {
                    var val = tupOption;
                    var from = val.Value.Item1;
                    var to = val.Value.Item2;
                    var time_from = timeF.Invoke(ser.item(from));
                    var time_to = timeF.Invoke(ser.item(to));
                    // The filter keeps tenkans with time_to <= time <= time_from. The datum at
                    // `from` must therefore be the later one, or the filter keeps nothing.
                    var dispTs = ListModule.Filter(new TenkanTimeRangeFilter(time_from, time_to), tenkanProc._uiTenkans);
                    // Index array for the binary search: count entries starting at _shiftCnt. For
                    // example, count 5 and _shiftCnt 2 give [2,3,4,5,6].
                    var dispInds = SeqModule.ToArray(CreateSequence(OperatorIntrinsics.RangeInt32(ser._shiftCnt, 1, ser.count() - 1 + ser._shiftCnt)));
                    RenderUtil.clip(g, new TenkanClipRenderer<a>(ser, indToInter, timeF, renderF, trans, dispTs, dispInds), aInfo.Bounds);
                    // With the dump flag set, both this message and the final one are logged,
                    // because the outer log below runs on every path.
                    if (Environment.dumpViewCoreRenderer)
                        MisaNo.Log.logF.Invoke("tenkan-renCli took " + sw.ElapsedMilliseconds);
                }
            }
            if (!Environment.dumpViewCoreRenderer)
                return;
            MisaNo.Log.logF.Invoke("tenkan-render took" + sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// One step of the findHL fold. It holds the running (index, max high) and (index, min low)
        /// and combines them with datum i.
        /// </summary>
        internal class HighLowStep<a> : FSharpFunc<int, Tuple<Tuple<int, double>, Tuple<int, double>>>
        {
            public Series<a> ser;
            public FSharpFunc<a, double> highF;
            public FSharpFunc<a, double> lowF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tuple<int, double> _arg1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tuple<int, double> _arg2;
            internal HighLowStep(Series<a> ser, FSharpFunc<a, double> highF, FSharpFunc<a, double> lowF, Tuple<int, double> _arg1, Tuple<int, double> _arg2)
            {
                this.ser = ser;
                this.highF = highF;
                this.lowF = lowF;
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }

            public override Tuple<Tuple<int, double>, Tuple<int, double>> Invoke(int i)
            {
                var x_max = _arg1.Item1;
                var y_max = _arg1.Item2;
                var x_min = _arg2.Item1;
                var y_min = _arg2.Item2;
                var d = highF.Invoke(ser.item(i));
                var d_1 = lowF.Invoke(ser.item(i));
                Tuple<int, double> tupA;
                // Uses >= so that equal highs move the index. With the scan running downward,
                // highs of 10, 12, 12 at indices 5, 4, 3 give (3, 12), the lowest index that holds
                // the maximum.
                if (d >= y_max)
                    tupA = new Tuple<int, double>(i, d);
                else
                {
                    tupA = new Tuple<int, double>(x_max, y_max);
                }
                Tuple<int, double> tupB;
                // Uses <= so that equal lows move the index, mirroring the high branch: ties
                // settle on the last index visited.
                if (d_1 <= y_min)
                    tupB = new Tuple<int, double>(i, d_1);
                else
                {
                    tupB = new Tuple<int, double>(x_min, y_min);
                }
                return new Tuple<Tuple<int, double>, Tuple<int, double>>(tupA, tupB);
            }
        }

        /// <summary>
        /// Curried fold function. Applying it to the accumulator yields a HighLowStep, and applying
        /// that to an index yields the next accumulator.
        /// </summary>
        internal class HighLowFolder<a> : FSharpFunc<Tuple<Tuple<int, double>, Tuple<int, double>>, FSharpFunc<int, Tuple<Tuple<int, double>, Tuple<int, double>>>>
        {
            public Series<a> ser;
            public FSharpFunc<a, double> highF;
            public FSharpFunc<a, double> lowF;
            internal HighLowFolder(Series<a> ser, FSharpFunc<a, double> highF, FSharpFunc<a, double> lowF)
            {
                this.ser = ser;
                this.highF = highF;
                this.lowF = lowF;
            }

            public override FSharpFunc<int, Tuple<Tuple<int, double>, Tuple<int, double>>> Invoke(Tuple<Tuple<int, double>, Tuple<int, double>> tupledArg)
            {
                var x_max = tupledArg.Item1;
                var x_min = tupledArg.Item2;
                return new HighLowStep<a>(ser, highF, lowF, x_max, x_min);
            }
        }
        internal partial class PricePredicateFirst : OptimizedClosures.FSharpFunc<double, double, bool>
        {
            internal PricePredicateFirst()
            {
            }
            /// <summary>True when the price reaches the high so far.</summary>
            public override bool Invoke(double v, double high)
            {
                // Inclusive: v = 12 with high = 12 gives true.
                return v >= high;
            }
        }
        internal partial class PricePredicateSecond : OptimizedClosures.FSharpFunc<double, double, bool>
        {
            internal PricePredicateSecond()
            {
            }
            /// <summary>True when the price reaches the low so far.</summary>
            public override bool Invoke(double v, double low)
            {
                // Inclusive: v = 5 with low = 5 gives true.
                return v <= low;
            }
        }

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class TenkanProc<a> : IDataEventProc
        {
            /// <summary>
            /// Selects the series to process from a data node. SetSymbolDataNode must run before
            /// any event handler, because every handler reads procSer.
            /// </summary>
            internal FSharpFunc<SymbolDataNode, Series<a>> procSerF;
            internal FSharpFunc<Unit, int> kikanF;
            internal Series<a> procSer;
            /// <summary>
            /// Working list, written on every event. _procLastTenkans is the baseline as of the
            /// last full rebuild or append.
            /// </summary>
            internal FSharpList<TenkanVal> _procTenkans;
            internal FSharpList<TenkanVal> _procLastTenkans;
            /// <summary>
            /// List seen by rendering. It changes only when a returned UI task is invoked, so it
            /// lags _procTenkans until then.
            /// </summary>
            internal FSharpList<TenkanVal> _uiTenkans;
            /// <summary>
            /// Invoked with (previous tenkans, series) and returns the new tenkan list. All three
            /// event handlers go through it.
            /// </summary>
            internal FSharpFunc<FSharpList<TenkanVal>, FSharpFunc<Series<a>, FSharpList<TenkanVal>>> calcTenkan;
            public FSharpList<TenkanVal> UITenkans => _uiTenkans;
            /// <summary>
            /// The three event entry points each do their processing at once and hand back a
            /// deferred task that publishes the result to _uiTenkans.
            /// </summary>
            FSharpFunc<Unit, Unit> IDataEventProc.OnAll()
            {
                var this_ = this;
                return this_.onAll();
            }
            FSharpFunc<Unit, Unit> IDataEventProc.OnUpdate()
            {
                var this_ = this;
                return this_.onUpd();
            }
            FSharpFunc<Unit, Unit> IDataEventProc.OnAppend()
            {
                var this_ = this;
                return this_.onAppend();
            }

            void IDataEventProc.SetSymbolDataNode(SymbolDataNode dNode)
            {
                var @this = this;
                @this.procSer = @this.procSerF.Invoke(dNode);
            }

            /// <summary>
            /// Publishing step shared by all three UI task closures. It replaces _uiTenkans
            /// wholesale.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal void uiTask(FSharpList<TenkanVal> tenkans, Unit unitVar0)
            {
                _uiTenkans = tenkans;
            }

            /// <summary>
            /// Rebuilds the tenkan list from scratch by replaying the series. It sets
            /// IndexerShiftCount to each value from n-1 down to 0 and runs calcTenkan at each
            /// shift.
            /// </summary>
            internal FSharpFunc<Unit, Unit> onAll()
            {
                FSharpFunc<Unit, Unit> rvf;
                try
                {
                    var n = procSer.count();
                    var calcTenkenF = new TenkanIndexFold<a>(this);
                    // Counts down to 0, so the last step works at shift 0. With n = 0 the range is
                    // empty and the result is the empty list.
                    var rngS = CreateSequence(OperatorIntrinsics.RangeInt32(n - 1, -1, 0));
                    // The fold starts from Empty, so any previous list is discarded rather than
                    // extended.
                    var procTenkans = ListModule.Fold(calcTenkenF, FSharpList<TenkanVal>.Empty, SeqModule.ToList(rngS));
                    _procTenkans = procTenkans;
                    // A full rebuild also resets the baseline that later updates recompute from.
                    _procLastTenkans = procTenkans;
                    var tenkans_1 = _procTenkans;
                    rvf = new UiTaskOnAll<a>(this, tenkans_1);
                }
                finally
                {
                    ((ISeries)(object)procSer).IndexerShiftCount = 0;
                }
                // The finally block has already reset IndexerShiftCount to 0. A failure during
                // replay therefore still leaves the series unshifted, and the exception
                // propagates.
                return rvf;
            }

            /// <summary>
            /// Handles a change to existing data. The list is recomputed from _procLastTenkans
            /// rather than from _procTenkans, so repeated updates do not stack. After an append
            /// gives L, update 1 gives f(L) and update 2 gives f(L) again, not f(f(L)).
            /// </summary>
            internal FSharpFunc<Unit, Unit> onUpd()
            {
                // _procLastTenkans is left untouched here, so the baseline stays at the last
                // append or rebuild.
                _procTenkans = FSharpFunc<FSharpList<TenkanVal>, Series<a>>.InvokeFast(calcTenkan, _procLastTenkans, procSer);
                var tenkans_1 = _procTenkans;
                return new UiTaskOnUpdate<a>(this, tenkans_1);
            }

            /// <summary>
            /// Handles newly appended data by extending the current list. The result becomes the
            /// new baseline for later updates.
            /// </summary>
            internal FSharpFunc<Unit, Unit> onAppend()
            {
                _procTenkans = FSharpFunc<FSharpList<TenkanVal>, Series<a>>.InvokeFast(calcTenkan, _procTenkans, procSer);
                // Must follow the recompute. Moving the baseline before it would make later
                // updates recompute from a stale list.
                _procLastTenkans = _procTenkans;
                var tenkans_1 = _procTenkans;
                return new UiTaskOnAppend<a>(this, tenkans_1);
            }
        }

        /// <summary>
        /// Immutable tenkan record: the datum time, the tenkan price, the isTen flag, and a
        /// reversal price. Equality, hashing and ordering are structural over these four fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class TenkanVal : IEquatable<TenkanVal>, IStructuralEquatable, IComparable<TenkanVal>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal DateTime datumTime;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal double tenkanPrice;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isTen;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal double reversalPrice;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public DateTime DatumTime => datumTime;
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public double TenkanPrice => tenkanPrice;
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public bool IsTen => isTen;
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public double ReversalPrice => reversalPrice;
            public TenkanVal(DateTime datumTime, double tenkanPrice, bool isTen, double reversalPrice)
            {
                this.datumTime = datumTime;
                this.tenkanPrice = tenkanPrice;
                this.isTen = isTen;
                this.reversalPrice = reversalPrice;
            }
            /// <summary>
            /// Orders by datumTime first. Equal times fall through to cdo. A null argument sorts
            /// before a non-null instance.
            /// </summary>
            public int CompareTo(TenkanVal obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var num = GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, datumTime, obj.datumTime);
                        // Negative and positive time comparisons return at once, and only 0
                        // reaches cdo.
                        return num >= 0 ? (num <= 0 ? cdo(this, obj, null) : num) : num;
                    }

                    return 1;
                }

                return obj != null ? -1 : 0;
            }
            public int CompareTo(object obj)
            {
                return CompareTo((TenkanVal)obj);
            }
            /// <summary>
            /// Same ordering as CompareTo(TenkanVal), but it uses the supplied comparer for the
            /// time and passes it on to cdp. A non-TenkanVal argument makes the cast throw.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var obj_1 = (TenkanVal)obj;
                if (this != null)
                {
                    if (obj_1 != null)
                    {
                        var num = GenericComparisonWithComparerIntrinsic(comp, datumTime, obj_1.datumTime);
                        return num >= 0 ? (num <= 0 ? cdp(comp, this, obj_1, null) : num) : num;
                    }

                    return 1;
                }

                return obj_1 != null ? -1 : 0;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    var num = 0;
                    // Folds the fields in the order reversalPrice, isTen, tenkanPrice, datumTime.
                    // Each step mixes the previous value with shifts before adding the next field,
                    // so the same values in different fields hash differently.
                    num = -1640531527 + (GenericHashWithComparerIntrinsic(comp, reversalPrice) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((isTen ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (GenericHashWithComparerIntrinsic(comp, tenkanPrice) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (GenericHashWithComparerIntrinsic(comp, datumTime) + ((num << 6) + (num >> 2)));
                    return num;
                }

                return 0;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Plain == on the doubles, so a NaN price never equals another NaN under this
            /// overload. Equals(TenkanVal) treats such a pair as equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    var obj_1 = obj as TenkanVal;
                    if (obj_1 != null)
                    {
                        if (GenericEqualityWithComparerIntrinsic(comp, datumTime, obj_1.datumTime))
                        {
                            // Checks are nested so that the first mismatching field returns false
                            // without comparing the rest.
                            if (tenkanPrice == obj_1.tenkanPrice)
                            {
                                if (isTen == obj_1.isTen)
                                    return reversalPrice == obj_1.reversalPrice;
                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return !(obj != null);
            }
            /// <summary>
            /// Same-type equality, also used by Equals(object). It treats two NaN prices as equal,
            /// so a record with NaN prices equals itself and works as a dictionary key.
            /// </summary>
            public bool Equals(TenkanVal obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (GenericEqualityERIntrinsic(datumTime, obj.datumTime))
                        {
                            var val = tenkanPrice;
                            var val_1 = obj.tenkanPrice;
                            // True only when both values are NaN, because NaN != NaN is the only
                            // way val != val holds. For 1.0 vs NaN this gives false, and then val
                            // == val_1 gives false.
                            var isNotComparable = val != val ? !(val_1 == val_1) : false;
                            var arg00_ = isNotComparable ? true : val == val_1;
                            if (arg00_)
                            {
                                if (isTen == obj.isTen)
                                {
                                    val = reversalPrice;
                                    val_1 = obj.reversalPrice;
                                    isNotComparable = val != val ? !(val_1 == val_1) : false;
                                    if (isNotComparable) return true;
                                    return val == val_1;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return !(obj != null);
            }
            /// <summary>
            /// Returns false for any non-TenkanVal, including null, before the typed comparison
            /// runs.
            /// </summary>
            public override bool Equals(object obj)
            {
                var obj_1 = obj as TenkanVal;
                if (obj_1 != null)
                    return Equals(obj_1);
                return false;
            }
        }
        /// <summary>
        /// Packs the selectors, the kikan thunk and the ratio thunk so that the two-argument
        /// calcTenkan signature (tenkans, series) can forward everything to the static calcTenkan.
        /// </summary>
        internal class TenkanCalcFunc<a> : OptimizedClosures.FSharpFunc<FSharpList<TenkanVal>, Series<a>, FSharpList<TenkanVal>>
        {
            public FSharpFunc<a, double> highF2;
            public FSharpFunc<a, double> lowF2;
            public FSharpFunc<a, DateTime> timeF2;
            public FSharpFunc<Unit, double> revRatioF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, int> kikanF;
            internal TenkanCalcFunc(FSharpFunc<a, double> highF2, FSharpFunc<a, double> lowF2, FSharpFunc<a, DateTime> timeF2, FSharpFunc<Unit, double> revRatioF, FSharpFunc<Unit, int> kikanF)
            {
                this.highF2 = highF2;
                this.lowF2 = lowF2;
                this.timeF2 = timeF2;
                this.revRatioF = revRatioF;
                this.kikanF = kikanF;
            }

            public override FSharpList<TenkanVal> Invoke(FSharpList<TenkanVal> tenkans, Series<a> ser)
            {
                // Arguments are forwarded in a fixed order: kikanF comes before revRatioF here,
                // unlike the constructor's order.
                return calcTenkan(highF2, lowF2, timeF2, kikanF, revRatioF, tenkans, ser);
            }
        }

        internal partial class TenkanIndexFold<a> : OptimizedClosures.FSharpFunc<FSharpList<TenkanVal>, int, FSharpList<TenkanVal>>
        {
            /// <summary>
            /// Fold body for onAll. It needs the processor itself to reach procSer, kikanF and
            /// calcTenkan.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TenkanProc<a> @this;
            internal TenkanIndexFold(TenkanProc<a> @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Sets the series shift to i and then either extends the list or passes it through.
            /// </summary>
            public override FSharpList<TenkanVal> Invoke(FSharpList<TenkanVal> tenkans, int i)
            {
                ((ISeries)(object)@this.procSer).IndexerShiftCount = i;
                // calcTenkan runs only when the series reports more entries than the kikan period
                // under this shift. Otherwise the list is returned unchanged. With kikan 20, any
                // shift at which count() <= 20 leaves the list as it is.
                return @this.procSer.count() > @this.kikanF.Invoke(null)
                    ? FSharpFunc<FSharpList<TenkanVal>, Series<a>>.InvokeFast(@this.calcTenkan, tenkans, @this.procSer)
                    : tenkans;
            }
        }

        internal partial class UiTaskOnAll<a> : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Deferred publish task returned by onAll. It captures the list at creation time, so
            /// invoking it later publishes that snapshot even if newer events have since run.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TenkanProc<a> @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<TenkanVal> tenkans;
            internal UiTaskOnAll(TenkanProc<a> @this, FSharpList<TenkanVal> tenkans)
            {
                this.@this = @this;
                this.tenkans = tenkans;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                // Returns null, which is how the F# unit value is represented.
                @this.uiTask(tenkans, unitVar0);
                return null;
            }
        }

        internal partial class UiTaskOnUpdate<a> : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Deferred publish for onUpd, holding the same snapshot capture as the onAll task.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TenkanProc<a> @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<TenkanVal> tenkans;
            internal UiTaskOnUpdate(TenkanProc<a> @this, FSharpList<TenkanVal> tenkans)
            {
                this.@this = @this;
                this.tenkans = tenkans;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                @this.uiTask(tenkans, unitVar0);
                return null;
            }
        }

        internal partial class UiTaskOnAppend<a> : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Deferred publish for onAppend, holding the same snapshot capture.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TenkanProc<a> @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<TenkanVal> tenkans;
            internal UiTaskOnAppend(TenkanProc<a> @this, FSharpList<TenkanVal> tenkans)
            {
                this.@this = @this;
                this.tenkans = tenkans;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                @this.uiTask(tenkans, unitVar0);
                return null;
            }
        }
        /// <summary>
        /// Picks the processing series out of the node's series pair, seen as a chart-bar pair.
        /// </summary>
        internal class ChSeriesSelector : FSharpFunc<SymbolDataNode, Series<ChDatum>>
        {
            internal ChSeriesSelector()
            {
            }

            public override Series<ChDatum> Invoke(SymbolDataNode sNode)
            {
                return ProcessorBase.toChSeriesPair(sNode.seriesPair).procSeries;
            }
        }
        internal class ChHighSelector : FSharpFunc<ChDatum, double>
        {
            internal ChHighSelector()
            {
            }

            public override double Invoke(ChDatum d)
            {
                return d.high;
            }
        }
        internal class ChLowSelector : FSharpFunc<ChDatum, double>
        {
            internal ChLowSelector()
            {
            }

            public override double Invoke(ChDatum d)
            {
                return d.low;
            }
        }
        internal partial class ChTimeSelector : FSharpFunc<ChDatum, DateTime>
        {
            internal ChTimeSelector()
            {
            }
            public override DateTime Invoke(ChDatum d)
            {
                return d.datumTime;
            }
        }
        /// <summary>
        /// Picks the processing series out of the node's series pair, seen as a tick pair.
        /// </summary>
        internal class TickSeriesSelector : FSharpFunc<SymbolDataNode, Series<TickDatum>>
        {
            internal TickSeriesSelector()
            {
            }

            public override Series<TickDatum> Invoke(SymbolDataNode sNode)
            {
                return ProcessorBase.toTickSeriesPair(sNode.seriesPair).procSeries;
            }
        }
        /// <summary>
        /// Ticks have no range, so high and low both read price. The high/low scans then track a
        /// single price line.
        /// </summary>
        internal class TickHighSelector : FSharpFunc<TickDatum, double>
        {
            internal TickHighSelector()
            {
            }

            public override double Invoke(TickDatum d)
            {
                return d.price;
            }
        }
        internal class TickLowSelector : FSharpFunc<TickDatum, double>
        {
            internal TickLowSelector()
            {
            }

            public override double Invoke(TickDatum d)
            {
                return d.price;
            }
        }
        internal partial class TickTimeSelector : FSharpFunc<TickDatum, DateTime>
        {
            internal TickTimeSelector()
            {
            }
            public override DateTime Invoke(TickDatum d)
            {
                return d.datumTime;
            }
        }
        /// <summary>
        /// One step of the toDispTenkan fold, already holding the accumulated matches and the
        /// remaining tenkans.
        /// </summary>
        internal class TenkanCrossCollector<a> : FSharpFunc<Tuple<int, object>, Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>>>
        {
            public Series<a> ser;
            public FSharpFunc<a, FSharpFunc<double, bool>> isSamePriceF;
            public FSharpFunc<a, DateTime> timeF;
            public FSharpList<Tuple<TenkanVal, int, object>> tenkanIs;
            public FSharpList<TenkanVal> tenkans;
            internal TenkanCrossCollector(Series<a> ser, FSharpFunc<a, FSharpFunc<double, bool>> isSamePriceF, FSharpFunc<a, DateTime> timeF, FSharpList<Tuple<TenkanVal, int, object>> tenkanIs, FSharpList<TenkanVal> tenkans)
            {
                this.ser = ser;
                this.isSamePriceF = isSamePriceF;
                this.timeF = timeF;
                this.tenkanIs = tenkanIs;
                this.tenkans = tenkans;
            }

            /// <summary>
            /// j indexes the series. h is an opaque tag that is carried through into the output
            /// triple untouched.
            /// </summary>
            public override Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>> Invoke(Tuple<int, object> tupledArg)
            {
                var j = tupledArg.Item1;
                var h = tupledArg.Item2;
                var datum = ser.item(j);
                // Matching consumes the tenkan list. `rest` always replaces the remaining list,
                // whether a match is found or not, so tenkans older than this datum are never
                // re-examined.
                var tup_rest = FindTenkanMatch(isSamePriceF, timeF, tenkans, datum);
                var rest = tup_rest.Item2;
                var optTenkan = tup_rest.Item1;
                // A null option means None: there is no match, so only the trimmed remainder moves
                // forward.
                if ((object)optTenkan == null)
                    return new Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>>(tenkanIs, rest);
                var fSharpOption = optTenkan;
                var t = fSharpOption.Value;
                // Consing puts the newest match first. toDispTenkan reverses the final list.
                return new Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>>(FSharpList<Tuple<TenkanVal, int, object>>.Cons(new Tuple<TenkanVal, int, object>(t, j, h), tenkanIs), rest);

            }
        }
        /// <summary>
        /// Curried fold function for toDispTenkan. It unpacks the (matches, remaining) accumulator
        /// into a TenkanCrossCollector for the next element.
        /// </summary>
        internal class TenkanCrossFold<a> : FSharpFunc<Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>>, FSharpFunc<Tuple<int, object>, Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>>>>
        {
            public Series<a> ser;
            public FSharpFunc<a, FSharpFunc<double, bool>> isSamePriceF;
            public FSharpFunc<a, DateTime> timeF;
            internal TenkanCrossFold(Series<a> ser, FSharpFunc<a, FSharpFunc<double, bool>> isSamePriceF, FSharpFunc<a, DateTime> timeF)
            {
                this.ser = ser;
                this.isSamePriceF = isSamePriceF;
                this.timeF = timeF;
            }

            public override FSharpFunc<Tuple<int, object>, Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>>> Invoke(Tuple<FSharpList<Tuple<TenkanVal, int, object>>, FSharpList<TenkanVal>> tupledArg)
            {
                var tenkanIs = tupledArg.Item1;
                var tenkans = tupledArg.Item2;
                return new TenkanCrossCollector<a>(ser, isSamePriceF, timeF, tenkanIs, tenkans);
            }
        }
        /// <summary>
        /// Composes two mappings, index to intermediate coordinate and then intermediate to device.
        /// x = 3 yields scaleFunc(indToInter(3)).
        /// </summary>
        internal class ChainedIndexMapper : FSharpFunc<int, double>
        {
            public FSharpFunc<int, double> indToInter;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> scaleFunc;
            internal ChainedIndexMapper(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> scaleFunc)
            {
                this.indToInter = indToInter;
                this.scaleFunc = scaleFunc;
            }

            public override double Invoke(int x)
            {
                return scaleFunc.Invoke(indToInter.Invoke(x));
            }
        }
        /// <summary>
        /// Inclusive time window check used by tenkanRenderer to keep only on-screen tenkans.
        /// </summary>
        internal class TenkanTimeRangeFilter : FSharpFunc<TenkanVal, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DateTime startTime;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DateTime endTime;
            internal TenkanTimeRangeFilter(DateTime startTime, DateTime endTime)
            {
                this.startTime = startTime;
                this.endTime = endTime;
            }

            public override bool Invoke(TenkanVal t)
            {
                // Passes when endTime <= datumTime <= startTime. The fields are ordered so that
                // startTime is the upper bound.
                return GenericLessOrEqualIntrinsic(endTime, t.datumTime) ? GenericLessOrEqualIntrinsic(t.datumTime, startTime) : false;
            }
        }
        /// <summary>
        /// Comparator for Utils.bSearch. It reports which way the target time lies from the datum
        /// at an index.
        /// </summary>
        internal class TimeIndexSearch<a> : FSharpFunc<int, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Series<a> ser;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<a, DateTime> timeF;
            public DateTime targetTime;
            internal TimeIndexSearch(Series<a> ser, FSharpFunc<a, DateTime> timeF, DateTime targetTime)
            {
                this.ser = ser;
                this.timeF = timeF;
                this.targetTime = targetTime;
            }

            public override int Invoke(int i)
            {
                var t = timeF.Invoke(ser.item(i));
                // 0 when the times are equal, -1 when the datum is later than the target, and 1
                // when it is earlier. The indexed times must therefore ascend for the search to
                // converge.
                return GenericEqualityIntrinsic(t, targetTime) ? 0 : (GenericGreaterThanIntrinsic(t, targetTime) ? -1 : 1);
            }
        }
        /// <summary>
        /// Draws one tenkan. It locates the tenkan's bar index by time and hands the graphics, the
        /// tenkan and its device (x, y) to renderF.
        /// </summary>
        internal class TenkanItemRenderer<a> : FSharpFunc<TenkanVal, Unit>
        {
            public Series<a> ser;
            public FSharpFunc<int, double> indToInter;
            public FSharpFunc<a, DateTime> timeF;
            public FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF;
            public XYTransform trans;
            public int[] indices;
            public IGraphics graphics;
            internal TenkanItemRenderer(Series<a> ser, FSharpFunc<int, double> indToInter, FSharpFunc<a, DateTime> timeF, FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF, XYTransform trans, int[] indices, IGraphics graphics)
            {
                this.ser = ser;
                this.indToInter = indToInter;
                this.timeF = timeF;
                this.renderF = renderF;
                this.trans = trans;
                this.indices = indices;
                this.graphics = graphics;
            }

            public override Unit Invoke(TenkanVal t)
            {
                // Searches only the index array built by tenkanRenderer, so a tenkan whose time is
                // not in the series is not drawn.
                var tupOption = FindIndexOfTime(ser, timeF, indices, t.datumTime);
                if (tupOption != null)
                {
                    var val = tupOption;
                    var to = val.Value.Item2;
                    // x comes from the bar index through indToInter and ctm. y comes from the
                    // price through cto and then ctp. Both are applied in this order to give
                    // device coordinates.
                    return FSharpFunc<IGraphics, TenkanVal>.InvokeFast(renderF, graphics, t, trans.ctm.Invoke(indToInter.Invoke(to)), trans.ctp.Invoke(trans.cto.Invoke(t.tenkanPrice)));
                }

                // A failed lookup is silent unless the dump flag is set, so missing tenkans
                // otherwise leave no trace.
                var str = "tenkan:failed to find " + t.datumTime;
                return Environment.dumpViewCoreRenderer ? MisaNo.Log.logF.Invoke(str) : null;
            }
        }
        /// <summary>
        /// Body run inside the clip region. It draws every filtered tenkan with the clipped
        /// graphics it is given.
        /// </summary>
        internal class TenkanClipRenderer<a> : FSharpFunc<IGraphics, Unit>
        {
            public Series<a> ser;
            public FSharpFunc<int, double> indToInter;
            public FSharpFunc<a, DateTime> timeF;
            public FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF;
            public XYTransform trans;
            public FSharpList<TenkanVal> dispTs;
            public int[] indices;
            internal TenkanClipRenderer(Series<a> ser, FSharpFunc<int, double> indToInter, FSharpFunc<a, DateTime> timeF, FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF, XYTransform trans, FSharpList<TenkanVal> dispTs, int[] indices)
            {
                this.ser = ser;
                this.indToInter = indToInter;
                this.timeF = timeF;
                this.renderF = renderF;
                this.trans = trans;
                this.dispTs = dispTs;
                this.indices = indices;
            }

            public override Unit Invoke(IGraphics g)
            {
                // The per-item renderer is built with the graphics passed in here, not the outer
                // one, so drawing respects the clip.
                var arg20_ = new TenkanItemRenderer<a>(ser, indToInter, timeF, renderF, trans, indices, g);
                // Reverses the filtered list before drawing, which puts the draw order opposite to
                // the list order, so later items paint over earlier ones.
                var arg21_ = ListModule.Reverse(dispTs);
                ListModule.Iterate(arg20_, arg21_);
                return null;
            }
        }
    }
}
