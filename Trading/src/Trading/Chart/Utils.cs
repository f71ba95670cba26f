using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using MisaNo.UI.Primitive;
using Trading.SeriesData;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    /// <summary>
    /// The chart's helper module (Trading.Chart.Utils) that the views, renderers and drawing items
    /// call: ranges and min/max folds, binary searches over series indices, index-to-time
    /// mapping and the calc-node list edits.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Utils
    {
        /// <summary>The start of a min/max fold: any value narrows it.</summary>
        public static Tuple<double, double> defaultMinMax
        {
            get { return new Tuple<double, double>(double.MaxValue, double.MinValue); }
        }

        /// <summary>The y transform of a plain (linear) axis: values are inter values.</summary>
        public static TransformPair<double, double> normalYTrans
        {
            get { return new TransformPair<double, double>(new Identity(), new Identity()); }
        }

        internal sealed class Identity : FSharpFunc<double, double>
        {
            public override double Invoke(double v) { return v; }
        }

        /// <summary>from &lt;= x &lt;= to, both ends included.</summary>
        public static bool inRange<T>(T from, T to, T x)
        {
            return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(from, x)
                && LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(x, to);
        }

        /// <summary>
        /// Comparer for bSearch: 0 inside [from, to], -1 when v lies above the range (search
        /// lower), 1 when below it (search higher).
        /// </summary>
        public static int rangeComp<T>(T from, T to, T v)
        {
            if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(v, from)) return 1;
            if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic(v, to)) return -1;
            return 0;
        }

        /// <summary>
        /// Binary search of arr with a comparer that gives 0 on a match, a negative number when
        /// the element lies after the target and a positive one when it lies before. The result
        /// is the position in arr and the element found, or None.
        /// </summary>
        public static FSharpOption<Tuple<int, T>> bSearch<T>(FSharpFunc<T, int> comp, T[] arr)
        {
            int lo = 0, hi = arr.Length - 1;
            while (lo <= hi) {
                int mid = lo + (hi - lo) / 2;
                int c = comp.Invoke(arr[mid]);
                if (c == 0) return FSharpOption<Tuple<int, T>>.Some(new Tuple<int, T>(mid, arr[mid]));
                if (c < 0) hi = mid - 1; else lo = mid + 1;
            }
            return null;
        }

        /// <summary>
        /// For a predicate that holds over the start of the array and fails from some element on,
        /// gives the last element for which it holds with its index, or None when it holds for
        /// none (its one caller picks the last bar at or before a position).
        /// </summary>
        public static FSharpFunc<T[], FSharpOption<Tuple<T, int>>> lessBSearch<T>(FSharpFunc<T, bool> pred)
        {
            return new LessBSearch<T>(pred);
        }

        internal sealed class LessBSearch<T> : FSharpFunc<T[], FSharpOption<Tuple<T, int>>>
        {
            internal FSharpFunc<T, bool> pred;
            internal LessBSearch(FSharpFunc<T, bool> pred) { this.pred = pred; }
            public override FSharpOption<Tuple<T, int>> Invoke(T[] arr)
            {
                int lo = 0, hi = arr.Length;
                while (lo < hi) {
                    int mid = lo + (hi - lo) / 2;
                    if (pred.Invoke(arr[mid])) lo = mid + 1; else hi = mid;
                }
                return lo > 0 ? FSharpOption<Tuple<T, int>>.Some(new Tuple<T, int>(arr[lo - 1], lo - 1)) : null;
            }
        }

        /// <summary>
        /// The indices lo..hi whose position f(i) lies within [left, right], as (first, last), or
        /// None when none does. f must be monotonic over lo..hi (rising or falling).
        /// </summary>
        public static FSharpOption<Tuple<int, int>> findSerIRange<T>(T left, T right, FSharpFunc<int, T> f, int lo, int hi)
        {
            if (hi < lo) return null;
            bool rising = LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(f.Invoke(lo), f.Invoke(hi));
            // below(i): f(i) lies on the lo side of the range; above(i): on the hi side.
            Func<int, bool> beforeRange = i => rising
                ? LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(f.Invoke(i), left)
                : LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic(f.Invoke(i), right);
            Func<int, bool> afterRange = i => rising
                ? LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic(f.Invoke(i), right)
                : LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(f.Invoke(i), left);
            // first index not before the range
            int a = lo, b = hi + 1;
            while (a < b) { int m = a + (b - a) / 2; if (beforeRange(m)) a = m + 1; else b = m; }
            int st = a;
            // first index after the range
            a = st; b = hi + 1;
            while (a < b) { int m = a + (b - a) / 2; if (afterRange(m)) b = m; else a = m + 1; }
            int en = a - 1;
            if (st > en) return null;
            return FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>(st, en));
        }

        /// <summary>The pair (min, max) of two values.</summary>
        public static Tuple<T, T> toMinMax<T>(T a, T b)
        {
            return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(a, b) ? new Tuple<T, T>(a, b) : new Tuple<T, T>(b, a);
        }

        /// <summary>Widens (min1, max1) by (min2, max2); NaN bounds leave it as it is.</summary>
        public static Tuple<double, double> mergeMinMax(double min1, double max1, double min2, double max2)
        {
            double mn = double.IsNaN(min2) || min2 >= min1 ? min1 : min2;
            double mx = double.IsNaN(max2) || max2 <= max1 ? max1 : max2;
            return new Tuple<double, double>(mn, mx);
        }

        /// <summary>
        /// Folds f over the items of ser whose inter position (indToInter of their index) lies in
        /// [from, to].
        /// </summary>
        public static Tuple<double, double> calcMinMax<T, U>(Series<T> ser, U from, U to, FSharpFunc<T, Tuple<double, double>> f, FSharpFunc<int, U> indToInter)
        {
            Tuple<double, double> acc = defaultMinMax;
            Tuple<int, int> r = serIRange(ser);
            for (int i = r.Item1; i <= r.Item2; i++) {
                if (inRange(from, to, indToInter.Invoke(i))) {
                    Tuple<double, double> v = f.Invoke(ser.item(i));
                    acc = mergeMinMax(acc.Item1, acc.Item2, v.Item1, v.Item2);
                }
            }
            return acc;
        }

        /// <summary>
        /// The indices a series can be read at (first, last): a series shifted by ShiftCount holds
        /// its items ShiftCount places further along, so with a shift of 26 the indices run from
        /// 26 to Count - 1 + 26.
        /// </summary>
        public static Tuple<int, int> serIRange<T>(Series<T> ser)
        {
            int lo = Math.Max(0, ser._shiftCnt - ser._idxSCnt.contents);
            return new Tuple<int, int>(lo, ser.count() - 1 + ser._shiftCnt);
        }

        /// <summary>Like calcMinMax for an array whose index is the inter position.</summary>
        public static Tuple<double, double> indCalcMinMax<T>(T[] data, double from, double to, FSharpFunc<T, Tuple<double, double>> f)
        {
            Tuple<double, double> acc = defaultMinMax;
            for (int i = 0; i < data.Length; i++) {
                if (inRange(from, to, (double)i)) {
                    Tuple<double, double> v = f.Invoke(data[i]);
                    acc = mergeMinMax(acc.Item1, acc.Item2, v.Item1, v.Item2);
                }
            }
            return acc;
        }

        /// <summary>
        /// Recomputes every y range of the area for the x range [from, to]: each group folds the
        /// min/max of its renderers (through the group's y transform) into its shared MinMax cell,
        /// unless the axis policy fixes a bound or the group is not auto-scaled.
        /// </summary>
        public static void updateMinMax(double from, double to, AreaInfo aInfo)
        {
            Tuple<double, double> fromTo = new Tuple<double, double>(from, to);
            foreach (Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy> set in aInfo.CalcMinMaxSets) {
                Tuple<double, double> acc = defaultMinMax;
                bool any = false;
                foreach (Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>> grp in set.Item1) {
                    if (!grp.Item3.Invoke(null)) continue;
                    foreach (INodeRenderer nr in grp.Item1) {
                        Tuple<double, double> mm = nr.CalcMinMax(fromTo);
                        if (mm.Item1 > mm.Item2) continue;
                        double a = grp.Item2.Forward.Invoke(mm.Item1), b = grp.Item2.Forward.Invoke(mm.Item2);
                        Tuple<double, double> t = toMinMax(a, b);
                        acc = mergeMinMax(acc.Item1, acc.Item2, t.Item1, t.Item2);
                        any = true;
                    }
                }
                AxisPolicy policy = set.Item3;
                MinMax old = set.Item2.contents;
                double min = any ? acc.Item1 : old.InterMin, max = any ? acc.Item2 : old.InterMax;
                if (policy.Min is AxisValType.AVTManual) min = ((AxisValType.AVTManual)policy.Min).Item;
                if (policy.Max is AxisValType.AVTManual) max = ((AxisValType.AVTManual)policy.Max).Item;
                set.Item2.contents = new MinMax(max, min);
            }
        }

        /// <summary>
        /// The time of series index ind and how many bars it lies beyond the series: index 0 is
        /// the newest datum, a negative index lies -ind bars after it, and an index past the
        /// oldest datum lies ind-(count-1) bars before that one.
        /// </summary>
        internal static Tuple<DateTime, int> serIndexToTimeN<T>(Series<T> ser, FSharpFunc<T, DateTime> timeF, int ind)
        {
            int n = ser.count();
            if (n == 0) return new Tuple<DateTime, int>(default(DateTime), ind);
            if (ind < 0) return new Tuple<DateTime, int>(timeF.Invoke(ser.item(0)), ind);
            if (ind >= n) return new Tuple<DateTime, int>(timeF.Invoke(ser.item(n - 1)), ind - (n - 1));
            return new Tuple<DateTime, int>(timeF.Invoke(ser.item(ind)), 0);
        }

        internal sealed class ChTime : FSharpFunc<ChDatum, DateTime> { public override DateTime Invoke(ChDatum d) { return d.datumTime; } }
        internal sealed class TickTime : FSharpFunc<TickDatum, DateTime> { public override DateTime Invoke(TickDatum d) { return d.datumTime; } }
        internal sealed class DtTime : FSharpFunc<DateTime, DateTime> { public override DateTime Invoke(DateTime d) { return d; } }

        public static Tuple<DateTime, int> chSerIndexToTimeN(Series<ChDatum> ser, int ind) { return serIndexToTimeN(ser, new ChTime(), ind); }

        public static Tuple<DateTime, int> tickSerIndexToTimeN(Series<TickDatum> ser, int ind) { return serIndexToTimeN(ser, new TickTime(), ind); }

        /// <summary>Inter position of index ind of a time series: its time's position less the bars beyond.</summary>
        public static double dtSerToIndToInter(Series<DateTime> dtSer, FSharpFunc<DateTime, double> timeToInter, int ind)
        {
            Tuple<DateTime, int> t = serIndexToTimeN(dtSer, new DtTime(), ind);
            return timeToInter.Invoke(t.Item1) - t.Item2;
        }

        /// <summary>The oldest and newest datum times of a node's shown series, if any.</summary>
        internal static FSharpOption<Tuple<DateTime, DateTime>> nodeTimeRange(ProcessorBase.TypedSeriesPair sp)
        {
            switch (sp.Tag) {
                case 1: { Series<ChDatum> s = ProcessorBase.toChSeriesPair(sp).series; return s.count() == 0 ? null : FSharpOption<Tuple<DateTime, DateTime>>.Some(new Tuple<DateTime, DateTime>(s.item(s.count() - 1).datumTime, s.item(0).datumTime)); }
                case 2: { Series<TickDatum> s = ProcessorBase.toTickSeriesPair(sp).series; return s.count() == 0 ? null : FSharpOption<Tuple<DateTime, DateTime>>.Some(new Tuple<DateTime, DateTime>(s.item(s.count() - 1).datumTime, s.item(0).datumTime)); }
                case 3: { Series<DateTime> s = ProcessorBase.toDateTimeSerPair(sp).series; return s.count() == 0 ? null : FSharpOption<Tuple<DateTime, DateTime>>.Some(new Tuple<DateTime, DateTime>(s.item(s.count() - 1), s.item(0))); }
                default: return null;
            }
        }

        /// <summary>
        /// The inter range (min, max) covered by the nodes' data: from the oldest datum's position
        /// to the newest one's. (0, 0) when no node holds data.
        /// </summary>
        public static Tuple<double, double> calcXMinMax(FSharpFunc<DateTime, double> timeToInter, FSharpList<SymbolDataNode> nodes)
        {
            Tuple<double, double> acc = defaultMinMax;
            bool any = false;
            foreach (SymbolDataNode d in nodes) {
                FSharpOption<Tuple<DateTime, DateTime>> r = nodeTimeRange(d.seriesPair);
                if (r == null) continue;
                acc = mergeMinMax(acc.Item1, acc.Item2, timeToInter.Invoke(r.Value.Item1), timeToInter.Invoke(r.Value.Item2));
                any = true;
            }
            return any ? acc : new Tuple<double, double>(0.0, 0.0);
        }

        /// <summary>The inter position of an index-based absolute x.</summary>
        public static double indAbToInter(AbsoluteX abX)
        {
            if (abX is AbsoluteX.IndexAbsoluteX) return ((AbsoluteX.IndexAbsoluteX)abX).Item1;
            throw new Exception("indAbToInter: not an index absolute x");
        }

        /// <summary>Maps inter position i of the range [from, to] onto the width of rect.</summary>
        public static double xInterToUI(double from, double to, RectangleF rect, double i)
        {
            return rect.Left + (i - from) * rect.Width / (to - from);
        }

        /// <summary>Runs f; an exception is logged and goes no further.</summary>
        public static void try_log_exceptOF(FSharpFunc<Unit, Unit> f)
        {
            try {
                f.Invoke(null);
            }
            catch (Exception e) {
                MisaNo.Log.logF.Invoke(e.ToString());
            }
        }

        public static Dictionary<K, V> toDictionary<K, V>(FSharpList<Tuple<K, V>> list)
        {
            Dictionary<K, V> dic = new Dictionary<K, V>();
            foreach (Tuple<K, V> kv in list) dic[kv.Item1] = kv.Item2;
            return dic;
        }

        /// <summary>The calc nodes without cNode (matched by id), at any depth.</summary>
        public static FSharpList<CalcNode> removeCalcNode(FSharpList<CalcNode> cNodes, CalcNode cNode)
        {
            List<CalcNode> kept = new List<CalcNode>();
            foreach (CalcNode c in cNodes) {
                if (c.nodeId.Equals(cNode.nodeId)) continue;
                kept.Add(new CalcNode(c.nodeId, c.nodeIndicatorInfo, c.nodeAxisInfo, c.nodeCalculateSet, removeCalcNode(c.childNodes, cNode)));
            }
            return ListModule.OfSeq(kept);
        }

        /// <summary>Applies f to every calc node, children first.</summary>
        public static FSharpList<CalcNode> mapCNodeList(FSharpFunc<CalcNode, CalcNode> f, FSharpList<CalcNode> cNodes)
        {
            List<CalcNode> mapped = new List<CalcNode>();
            foreach (CalcNode c in cNodes)
                mapped.Add(f.Invoke(new CalcNode(c.nodeId, c.nodeIndicatorInfo, c.nodeAxisInfo, c.nodeCalculateSet, mapCNodeList(f, c.childNodes))));
            return ListModule.OfSeq(mapped);
        }

        /// <summary>
        /// Each enabled series plot of the calc nodes (and their children) with the value series
        /// it is bound to (its first bind key).
        /// </summary>
        public static IEnumerable<Tuple<CalcNode, SeriesPlotInfo, ProcessorBase.ValueSeries>> enumForValForX(FSharpList<CalcNode> cNodes)
        {
            foreach (CalcNode c in cNodes) {
                foreach (SeriesPlotInfo sp in c.nodeIndicatorInfo.SeriesPlots) {
                    if (!sp.Enable || sp.BindSeriesKeys.IsEmpty) continue;
                    foreach (ProcessorBase.ValueSeries vs in c.nodeCalculateSet.ValSeriesList)
                        if (vs.Key == sp.BindSeriesKeys.Head)
                            yield return new Tuple<CalcNode, SeriesPlotInfo, ProcessorBase.ValueSeries>(c, sp, vs);
                }
                foreach (Tuple<CalcNode, SeriesPlotInfo, ProcessorBase.ValueSeries> t in enumForValForX(c.childNodes))
                    yield return t;
            }
        }
        /// <summary>
        /// The source series an indicator reads from the node's working (proc) series: the datum
        /// series itself for a CHDATUM source, else the double field named by key ("VOLUME",
        /// "VWAP", "OPEN", "HIGH", "LOW"; the close, or a tick's price, otherwise).
        /// </summary>
        public static ISeries convertSrc(ProcessorBase.TypedSeriesPair sp, TypeOfValue sourceType, string key)
        {
            switch (sp.Tag) {
                case 1: {
                    Series<ChDatum> s = ProcessorBase.toChSeriesPair(sp).procSeries;
                    if (sourceType.Tag == 2) return s;
                    return new ConvertedSeries<double, ChDatum> { src = s, f = new ChField(key) };
                }
                case 2: {
                    Series<TickDatum> s = ProcessorBase.toTickSeriesPair(sp).procSeries;
                    if (sourceType.Tag == 3) return s;
                    return new ConvertedSeries<double, TickDatum> { src = s, f = new TickField(key) };
                }
                case 0: return ProcessorBase.toDoubleSerPair(sp).procSeries;
                default: return ProcessorBase.toDateTimeSerPair(sp).procSeries;
            }
        }

        internal sealed class ChField : FSharpFunc<ChDatum, double>
        {
            internal string key;
            internal ChField(string key) { this.key = key; }
            public override double Invoke(ChDatum d)
            {
                switch ((key ?? "").ToUpperInvariant()) {
                    case "VOLUME": return d.volume;
                    case "VWAP": return d.vwap;
                    case "OPEN": return d.open;
                    case "HIGH": return d.high;
                    case "LOW": return d.low;
                    default: return d.close;
                }
            }
        }

        internal sealed class TickField : FSharpFunc<TickDatum, double>
        {
            internal string key;
            internal TickField(string key) { this.key = key; }
            public override double Invoke(TickDatum d)
            {
                switch ((key ?? "").ToUpperInvariant()) {
                    case "VOLUME": return d.volume;
                    case "VWAP": return d.vwap;
                    default: return d.price;
                }
            }
        }
        /// <summary>
        /// Draws the visible bars of a datum series with the plot: candles (wick from high to low,
        /// body from open to close, filled in the up or down colour), a close line, a stepped
        /// close line, or a close line with the area below it filled (by a fixed colour, or by
        /// colours that depend on whether the close is above the previous close).
        /// </summary>
        public static void renderChData(MisaNo.UI.IGraphics g, Series<ChDatum> ser, FSharpFunc<int, double> indToInter, XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF, ChDataPlot plot)
        {
            int n = ser.count();
            if (n == 0) return;
            Tuple<double, double> fromTo = fromToF.Invoke(null);
            FSharpOption<Tuple<int, int>> rng = findSerIRange(fromTo.Item1, fromTo.Item2, indToInter, 0, n - 1);
            if (rng == null) return;
            int st = Math.Max(0, rng.Value.Item1 - 1), en = Math.Min(n - 1, rng.Value.Item2 + 1);
            MisaNo.UI.IUIContext ui = Environment._uiContext.contents;
            Func<int, double> x = i => trans.XInterToUI.Invoke(indToInter.Invoke(i));
            Func<double, double> y = v => trans.YInterToUI.Invoke(trans.ValToInter.Invoke(v));
            if (plot is ChDataPlot.ChCandle) {
                CandleColor cc = ((ChDataPlot.ChCandle)plot).item;
                double w = Math.Max(1.0, trans.XInterRangeToUIRange.Invoke(1.0) * 0.7);
                for (int i = st; i <= en; i++) {
                    ChDatum d = ser.item(i);
                    bool up = d.close >= d.open;
                    MisaNo.UI.Pen frame = ui.CreatePen((up ? cc.upFrameColor : cc.downFrameColor).Invoke(null), 1.0);
                    MisaNo.UI.SolidBrush area = ui.CreateSolidBrush((up ? cc.upAreaColor : cc.downAreaColor).Invoke(null));
                    double cx = x(i), top = y(Math.Max(d.open, d.close)), bottom = y(Math.Min(d.open, d.close));
                    g.DrawLine(frame, cx, y(d.high), cx, y(d.low));
                    g.FillRectangle(area, cx - w / 2.0, top, w, Math.Max(1.0, bottom - top));
                    g.DrawRectangle(frame, cx - w / 2.0, top, w, Math.Max(1.0, bottom - top));
                }
                return;
            }
            List<PointF> pts = new List<PointF>();
            for (int i = en; i >= st; i--) {
                ChDatum d = ser.item(i);
                if (plot is ChDataPlot.ChStepLine && pts.Count > 0) pts.Add(new PointF(x(i), pts[pts.Count - 1].Y));
                pts.Add(new PointF(x(i), y(d.close)));
            }
            if (plot is ChDataPlot.ChLine) {
                ChDataPlot.ChLine p = (ChDataPlot.ChLine)plot;
                if (pts.Count > 1) g.DrawLines(ui.CreatePen(p._colorF.Invoke(null), p.item2), pts.ToArray());
            }
            else if (plot is ChDataPlot.ChStepLine) {
                ChDataPlot.ChStepLine p = (ChDataPlot.ChStepLine)plot;
                if (pts.Count > 1) g.DrawLines(ui.CreatePen(p._colorF.Invoke(null), p.item2), pts.ToArray());
            }
            else if (plot is ChDataPlot.ChLineFill) {
                ChDataPlot.ChLineFill p = (ChDataPlot.ChLineFill)plot;
                fillBelow(g, ui.CreateSolidBrush(p._fillTopColorF.Invoke(null)), pts, trans.Rect.Top + trans.Rect.Height);
                if (pts.Count > 1) g.DrawLines(ui.CreatePen(p._lineColorF.Invoke(null), p.item2), pts.ToArray());
            }
            else if (plot is ChDataPlot.ChLineFillByPrevClose) {
                ChDataPlot.ChLineFillByPrevClose p = (ChDataPlot.ChLineFillByPrevClose)plot;
                double prev = p._prevCloseF.Invoke(null);
                double last = ser.item(0).close;
                double baseY = y(prev);
                fillBelow(g, ui.CreateSolidBrush((last >= prev ? p._fillTopColorF : p._fillBottomColorF).Invoke(last)), pts, baseY);
                if (pts.Count > 1) g.DrawLines(ui.CreatePen(p._lineColorF.Invoke(last), p._width), pts.ToArray());
            }
        }

        /// <summary>Fills the area between a line and the level baseY.</summary>
        internal static void fillBelow(MisaNo.UI.IGraphics g, MisaNo.UI.SolidBrush brush, List<PointF> pts, double baseY)
        {
            if (pts.Count < 2) return;
            List<PointF> poly = new List<PointF>(pts);
            poly.Add(new PointF(pts[pts.Count - 1].X, baseY));
            poly.Add(new PointF(pts[0].X, baseY));
            g.FillPolygon(brush, poly.ToArray());
        }
    }
}
