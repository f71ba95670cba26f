using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;
using AxisTickSet = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        const int MinsPerDay = 1440;
        const int MinsPerMonth = 43200;
        const int MinsPerYear = 525600;

        /// <summary>
        /// The visible inter range as minutes per 600 pixels of area width, the measure the label
        /// schemes of toEnum are chosen by (mostDetail).
        /// </summary>
        public static double minutesOn600Pix(double from, double to, FSharpFunc<double, double> interRangeToMinutes, double width)
        {
            return interRangeToMinutes.Invoke(Math.Abs(to - from)) * 600.0 / (width <= 0.0 ? 600.0 : width);
        }

        static DelegateFunc<DateTime, int> key(Func<DateTime, int> f) { return new DelegateFunc<DateTime, int>(f); }
        static DelegateFunc<DateTime, string> fmt(Func<DateTime, string> f) { return new DelegateFunc<DateTime, string>(f); }

        /// <summary>
        /// The x axis label schemes for a visible range, as lists of (minutes per 600 pixels the
        /// scheme still suits, scheme), coarsest first, for mostDetail to pick from. The first list
        /// holds the date schemes (main lines where a 20-, 10- or 5-year span, a year or a month
        /// begins, with finer lines between), over the dates enumByKey gives; the second the
        /// intraday schemes (main lines where a day begins, lines every 3 hours down to every
        /// minute inside the sessions given). A scheme is built only when picked.
        /// </summary>
        public static Tuple<FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>>, FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>>>
            toEnum<TUI, TInter, TSeq>(TUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TSeq>>> enumByKey, TInter from, TInter to, FSharpList<MapperLib.SessionRange> sRangeList, ChartUIInteraction uiIntera, IChartStyle style)
            where TSeq : IEnumerable<DateTime>
        {
            Tuple<TInter, TInter> fromTo = new Tuple<TInter, TInter>(from, to);
            Func<FSharpFunc<DateTime, int>, IEnumerable<DateTime>> ek = k => enumByKey.Invoke(k).Invoke(fromTo).Invoke(timeToInter);
            Func<Func<DateTime, int>, Func<DateTime, string>, Func<DateTime, string>, Func<IEnumerable<DateTime>>, Func<DateTime, string>, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>> scheme =
                (mainKey, fstFmt, mainFmt, subs, subFmt) => new DelegateFunc<Unit, FSharpFunc<Unit, AxisTickSet>>(_ =>
                    CreateParamFactory(timeToUI, uiIntera, style, FSharpList<IEnumerable<DateTime>>.Cons(ek(key(mainKey)), FSharpList<IEnumerable<DateTime>>.Empty))
                        .Invoke(key(mainKey)).Invoke(fmt(fstFmt)).Invoke(fmt(mainFmt)).Invoke(subs()).Invoke(fmt(subFmt)));
            Func<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>, Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>> entry =
                (mins, s) => new Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>(mins, s);

            FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>> dateSchemes = ListModule.OfArray(new[] {
                entry(int.MaxValue, scheme(to20YearInt, ToYearText, ToYearText, () => ek(key(to5YearInt)), ToYearText)),
                entry(MinsPerYear * 60, scheme(to10YearInt, ToYearText, ToYearText, () => ek(key(toYearInt)), ToLastDigitYearText)),
                entry(MinsPerYear * 30, scheme(to5YearInt, ToYearText, ToYearText, () => ek(key(toYearInt)), ToTwoDigitYearText)),
                entry(MinsPerYear * 12, scheme(toYearInt, ToYearText, ToYearText, () => ek(key(to6MonthInt)), ToMonthText)),
                entry(MinsPerYear * 5, new DelegateFunc<Unit, FSharpFunc<Unit, AxisTickSet>>(_ => TickSetBuilder(timeToUI, timeToInter, enumByKey, uiIntera, style, fromTo))),
                entry(MinsPerYear * 2, scheme(toYearInt, ToYearMonthText, ToYearMonthText, () => ek(key(toMonthInt)), ToMonthText)),
                entry(MinsPerMonth * 6, scheme(toMonthInt, ToYearMonthText, ToMonthText, () => ek(key(t => toDateInt(ToWeekStart(t)))), ToDayText)),
                entry(MinsPerDay * 20, new AxisPipelineClosure<TUI, TInter, TSeq>(timeToUI, timeToInter, enumByKey, uiIntera, style, fromTo)) });
            Func<int, Func<IEnumerable<DateTime>>> rounds = r => () => enumRoundTime(sRangeList, from, to, timeToInter, r);
            FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>> timeSchemes = ListModule.OfArray(new[] {
                    entry(MinsPerDay * 6, scheme(toDateInt, ToMonthDayText, ToMonthDayText, rounds(180), ToHourMinuteText)),
                    entry(MinsPerDay * 3, scheme(toDateInt, ToMonthDayText, ToMonthDayText, rounds(60), ToHourMinuteText)),
                    entry(MinsPerDay, scheme(toDateInt, ToMonthDayText, ToMonthDayText, rounds(30), ToHourMinuteText)),
                    entry(360, scheme(toDateInt, ToMonthDayText, ToMonthDayText, rounds(15), ToHourMinuteText)),
                    entry(120, scheme(toDateInt, ToMonthDayText, ToMonthDayText, rounds(10), ToHourMinuteText)),
                    entry(60, scheme(toDateInt, ToMonthDayText, ToMonthDayText, rounds(5), ToHourMinuteText)),
                    entry(0, scheme(toDateInt, ToMonthDayText, ToMonthDayText, rounds(1), ToHourMinuteText)) });
            return new Tuple<FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>>, FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, AxisTickSet>>>>>(dateSchemes, timeSchemes);
        }

        /// <summary>
        /// Draws the x grid and labels of a time axis: lines at the sub times (when the style draws
        /// the x grid), then the main times with their labels (first of a main key by fstFmt, the
        /// others by fmt), then the sub labels where they overlap no main label. With showTPlus,
        /// "T+n" labels mark the positions past the newest datum.
        /// </summary>
        public static void renderXGridLabel(DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g, FSharpList<Tuple<DateTime, bool>> mainTimes, FSharpList<DateTime> subTimes, FSharpFunc<DateTime, string> fstFmt, FSharpFunc<DateTime, string> fmt, FSharpFunc<DateTime, string> subFmt, FSharpFunc<int, double> indToInter, FSharpFunc<DateTime, double> timeToInter, ChartUIInteraction uiIntera, IChartStyle style, bool showTPlus)
        {
            XYTransform trans = drawXPrm.subXYTransF.Invoke(aInfo);
            IUIContext ui = Environment._uiContext.contents;
            Pen pen = ui.CreatePen(style.XGridColor, 1.0);
            SolidBrush brush = ui.CreateSolidBrush(style.XLabelColor);
            FSharpFunc<RectangleF, bool> notIntersect = notIntersectF();
            RectangleF r = aInfo.Bounds;
            double rightEnd = r.Left + r.Width;
            if (style.DrawXGrid)
            {
                foreach (DateTime t in subTimes)
                {
                    double x = trans.ctm.Invoke(timeToInter.Invoke(t));
                    if (x >= r.Left && x <= rightEnd) RenderUtil.drawXGridLine(g, aInfo, x, pen);
                }
            }
            CreateXAxisDrawer(drawXPrm, aInfo, g, timeToInter, uiIntera, trans, notIntersect, brush, pen, rightEnd, pen, fstFmt, fmt, style.XMainFont).Invoke(mainTimes);
            if (drawXPrm.showLabels)
            {
                foreach (DateTime t in subTimes)
                {
                    double x = trans.ctm.Invoke(timeToInter.Invoke(t));
                    if (x < r.Left || x > rightEnd) continue;
                    string s = subFmt.Invoke(t);
                    SizeF size = uiIntera.strToSizeFn.Invoke(new Tuple<string, Font>(s, style.XSubFont));
                    RectangleF area = new RectangleF(x - size.Width / 2.0, r.Top + r.Height + 3.0, size.Width, size.Height);
                    if (notIntersect.Invoke(area)) g.DrawString(s, style.XSubFont, brush, area.Left, area.Top);
                }
            }
            if (showTPlus)
            {
                var tPlus = new SubAxisRenderer { g = g, aInfo = aInfo, subPen = pen, belowPen = pen, MainBrush = brush, drawXPrm = drawXPrm, uiIntera = uiIntera, _style = style, notIntersect = notIntersect };
                IndexToCoordinateMapper toX = new IndexToCoordinateMapper(indToInter, trans);
                for (int i = 1; i < 10000; i++)
                {
                    Tuple<int, double> ix = toX.Invoke(i);
                    if (ix.Item2 > rightEnd || ix.Item2 < r.Left) break;
                    tPlus.Invoke(ix);
                }
            }
        }

        /// <summary>
        /// Draws the date axis of a point-and-figure view: its columns from..to, each at its own
        /// index, labelled by date right to left where a label fits (DateLabelRenderer).
        /// </summary>
        public static void renderYMDGridLabel<a>(IGraphics g, a[] values, FSharpFunc<a, DateTime> valToT, AreaInfo aInfo, double from, double to, XYTransform trans, XYRevTransform revTrans, ChartUIInteraction uiIntera, IChartStyle style)
        {
            if (values == null || values.Length == 0) return;
            IUIContext ui = Environment._uiContext.contents;
            Pen pen = ui.CreatePen(style.XGridColor, 1.0);
            var label = new DateLabelRenderer<a>(g, values, valToT, aInfo, trans, uiIntera, style, pen, pen, ui.CreateSolidBrush(style.XLabelColor));
            InRangeFilter3 inRange = new InRangeFilter3(from, to);
            double l = aInfo.Bounds.Left + aInfo.Bounds.Width;
            for (int i = values.Length - 1; i >= 0; i--)
            {
                if (inRange.Invoke(i)) l = label.Invoke(l, i);
            }
        }

        // The scheme AxisBuilder5 builds: one line per day, the first of the range labelled
        // with its full date and the others by month and day, every day a tick labelled by day.
        internal class AxisChartBuilder<c, a> : AxisLabelClosure<c, a> where c : IEnumerable<DateTime>
        {
            internal AxisChartBuilder(a timeToUI, ChartUIInteraction uiIntera, IChartStyle style) : base(timeToUI, uiIntera, style) { }
        }

        internal class DateKeyMapper2 : FSharpFunc<DateTime, int> { public override int Invoke(DateTime t) { return toDateInt(t); } }
        internal class DayIndexMapper : FSharpFunc<DateTime, int> { public override int Invoke(DateTime t) { return toDateInt(t); } }
        internal class DateIntSelector : FSharpFunc<DateTime, int> { public override int Invoke(DateTime t) { return toDateInt(t); } }
        internal class DateLabelFormatter2 : FSharpFunc<DateTime, string> { public override string Invoke(DateTime t) { return ToYearMonthDayText(t); } }
        internal class MonthDayLabelSelector : FSharpFunc<DateTime, string> { public override string Invoke(DateTime t) { return ToMonthDayText(t); } }
        internal class DateFormatter2 : FSharpFunc<DateTime, string> { public override string Invoke(DateTime t) { return ToDayText(t); } }

        internal partial class AxisBuilder5<a, b, c> where c : IEnumerable<DateTime>
        {
            public a timeToUI;
            public FSharpFunc<DateTime, b> timeToInter;
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey;
            public ChartUIInteraction uiIntera;
            public IChartStyle style;
            public Tuple<b, b> fromTo;

            internal AxisBuilder5(a timeToUI, FSharpFunc<DateTime, b> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey, ChartUIInteraction uiIntera, IChartStyle style, Tuple<b, b> fromTo)
            {
                this.timeToUI = timeToUI; this.timeToInter = timeToInter; this.enumByKey = enumByKey;
                this.uiIntera = uiIntera; this.style = style; this.fromTo = fromTo;
            }
        }
    }
}
