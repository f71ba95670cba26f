/*
 * Supports a time-series chart view by drawing a symbol node's bar series, finding its low/high
 * range over a visible interval, labelling the X axis with time ticks and looking up a close value
 * at an x position. ChDataRenderer keeps a node's converted series and an index-to-interval map,
 * and passes them to Utils together with the small F# function objects defined further down. drawX
 * chooses tick data by the kind of time mapper: an in-day mapper with session ranges, an
 * over-a-day mapper with its date index, or otherwise empty tick lists. It then hands that data to
 * XAxisUtil.renderXGridLabel. setRBaseToDNodeByInter binary-searches a node's series and writes
 * the close it finds into the node's lastValueRef.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Op = Microsoft.FSharp.Core.Operators;
using Microsoft.FSharp.Collections;
using static Trading.Chart.BaseTypes;
using MisaNo;
using MisaNo.SeriesData;

namespace Trading.Chart
{
    ///<summary>
    ///This is a time series view. 
    ///</summary>
    [Microsoft.FSharp.Core.CompilationMapping((Microsoft.FSharp.Core.SourceConstructFlags.Module))]
    public static class TSViewLib
    {
        /// <summary>
        /// Implements INodeRenderer for bar data: the range query and the draw step both read the
        /// same stored series and index map.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.CompilationMapping((Microsoft.FSharp.Core.SourceConstructFlags.ObjectType))]
        public class ChDataRenderer : BaseTypes.INodeRenderer
        {
            /// <summary>
            /// Maps a bar index in the series to its position on the interval axis; both range
            /// calculation and drawing go through it.
            /// </summary>
            internal FSharpFunc<int, double> indToInter;

            /// <summary>
            /// Unit thunk that yields the plot settings; it is invoked on every draw, not at
            /// construction, so each render uses the settings current at that moment.
            /// </summary>
            internal FSharpFunc<Unit, BaseTypes.ChDataPlot> chPlotF;

            /// <summary>
            /// Bar series converted once in the constructor; later calls use this stored pair.
            /// </summary>
            internal ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> sPair;

            /// <summary>Draws a node's bar series; the axis info is not kept (the renderer reads
            /// only its series, positions and plot).</summary>
            internal ChDataRenderer(BaseTypes.SymbolDataNode node, FSharpFunc<int, double> indToInter, BaseTypes.TSAxisInfo axisInfo, FSharpFunc<Unit, BaseTypes.ChDataPlot> chPlotF)
            {
                this.indToInter = indToInter;
                this.chPlotF = chPlotF;
                this.sPair = ProcessorBase.toChSeriesPair(node.seriesPair);
            }

            /// <summary>
            /// fromTo is an interval range, not an index range; DatumToMinMax reduces each bar to
            /// (low, high) before Utils.calcMinMax combines them within that range.
            /// </summary>
            Tuple<double, double> INodeRenderer.CalcMinMax(Tuple<double, double> fromTo)
            {
                return Utils.calcMinMax<Trading.SeriesData.ChDatum, double>(sPair.series, fromTo.Item1, fromTo.Item2, new DatumToMinMax(), this.indToInter);
            }

            /// <summary>
            /// Returns a deferred draw action instead of drawing now; the transform and range
            /// function are captured and used only when the action receives a graphics object.
            /// </summary>
            FSharpFunc<MisaNo.UI.IGraphics, Unit> INodeRenderer.ToRender(BaseTypes.XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF)
            {
                return new RenderChDataClosure { owner = this, trans = trans, fromToF = fromToF };
            }
        }

        /// <summary>
        /// Chooses the tick lists and label functions for the X axis, then draws them in one call
        /// at the end; i holds the chosen tuple from whichever branch runs.
        /// </summary>
        internal static void RenderXGridLabels<a>(ViewCore<a> vCore, ITSTimeMapper tsTMap, FSharpFunc<int, double> indToInter, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle _style, XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, MisaNo.UI.IGraphics g, Unit unitVar)
        {
            // Current transform of the main area, taken from the factory with a unit argument; it
            // is composed after time-to-interval mapping to build h.
            var gg=vCore._mATransSetF.Invoke(vCore._mAInfo).xyTransformFactory.Invoke(null).ctm;
                
            // h turns a DateTime into an interval value and then applies the area transform to it.
            FSharpFunc<DateTime, double> h=new TimeToInterThenValue(tsTMap, gg);
            // Fallback tick data for mappers of any other type: no ticks, no secondary dates, and
            // hour:minute text for all three label slots.
            var t=new Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>
                    (FSharpList<Tuple<DateTime, bool>>.Empty, FSharpList<DateTime>.Empty, ((FSharpFunc<DateTime, string>)(new HourMinuteLabelOne())), ((FSharpFunc<DateTime, string>)(new HourMinuteLabelTwo())), ((FSharpFunc<DateTime, string>)(new HourMinuteLabelThree())));
            // Tuple layout: (ticks paired with a flag, plain dates, three label formatters),
            // passed to renderXGridLabel as Item1 to Item5.
            Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> i;           
            {
                InTheDayTimeMapper iMap = (tsTMap as InTheDayTimeMapper);
                // The session path needs at least one session range; an in-day mapper with an
                // empty list falls through to the over-a-day test and then to the fallback.
                if ((iMap != null) && (iMap._sRangeList.Length > 0))
                {
                    InTheDayTimeMapper j = iMap;
                    // The session range list is reversed before it goes to both the enumerator
                    // factory and toEnum.
                    var k=ListModule.Reverse(j._sRangeList);
                    var fromTo=vCore.fromTo();
                    // toEnum is given the visible range, the session list and factories that build
                    // date enumerators once it supplies a key function and range.
                    var en=XAxisUtil.toEnum<FSharpFunc<DateTime, double>, double, IEnumerable<DateTime>>(h, new MapperTimeToInter(tsTMap), new SessionDateEnumFactory(k), fromTo.Item1, fromTo.Item2, k, uiIntera, _style);
                    // Both candidate lists from toEnum are joined into one list for mostDetail to
                    // choose from.
                    var l=Op.op_Append(en.Item1, en.Item2);

                    fromTo=vCore.fromTo();
                    // Visible span in minutes scaled to the area width, truncated to int;
                    // BarSecsToMinutesFn converts interval units using the bar length in seconds.
                    int o=(int)XAxisUtil.minutesOn600Pix(fromTo.Item1, fromTo.Item2, new BarSecsToMinutesFn(j), vCore._mAInfo.Bounds.Width);
                    // mostDetail uses the minute count to pick an entry from the candidates; the
                    // second item of the result is a two-stage unit thunk.
                    var ar = XAxisUtil.mostDetail<int, FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>(l, o);
                    var m=(ar.Item2);
                    // Both unit stages of the thunk are applied at once to produce the tick tuple.
                    i = FSharpFunc<Unit, Unit>.InvokeFast(m, null, null);     
                }
                else
                {
                    OverADayTimeMapper oMap = (tsTMap as OverADayTimeMapper);
                    if (oMap != null)
                    {
                        OverADayTimeMapper n = oMap;
                        IEnumerable<DateTime> dates=n._dToInd.EnumerateDate();
                        var fromTo=vCore.fromTo();
                        // Date path: dates come from the mapper's date index, and no session
                        // ranges are passed.
                        var o=XAxisUtil.toEnum<FSharpFunc<DateTime, double>, double, IEnumerable<DateTime>>(h, new MapperTimeToInterSecond(tsTMap), new DateKeyEnumFactory(dates), fromTo.Item1, fromTo.Item2, FSharpList<MapperLib.SessionRange>.Empty, uiIntera, _style);
                        // Only the first candidate list from toEnum is used here, unlike the
                        // session path, which appends both.
                        var p=o.Item1;
                        fromTo=vCore.fromTo();
                        // Minutes for the over-a-day path come from MapperLib.interRangeToMinutes
                        // with the mapper's bar type, not from a fixed bar length in seconds.
                        var q=(int)XAxisUtil.minutesOn600Pix(fromTo.Item1, fromTo.Item2, new InterRangeToMinutesFn(n), vCore._mAInfo.Bounds.Width);
                        var r = XAxisUtil.mostDetail<int, FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>(p, (q));

                        var s=(r.Item2);
                        i = FSharpFunc<Unit, Unit>.InvokeFast(s, null, null);        
                    }
                    else
                    {
                        i = t;
                    }
                }
            }
            // Draws the chosen ticks and labels; interval positions for ticks go through a
            // separate ToInter wrapper and indToInter.
            XAxisUtil.renderXGridLabel(drawXPrm, aInfo, g, i.Item1, i.Item2, i.Item3, i.Item4, i.Item5, indToInter, new MapperTimeToInterThird(tsTMap), uiIntera, _style, vCore._prop.cur);
        }

        ///<summary>
        ///   for chart.
        ///</summary>
        public static void drawX<a>(ViewCore<a> vCore, ITSTimeMapper tsTMap, FSharpFunc<int, double> indToInter, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle _style, XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, MisaNo.UI.IGraphics g)
        {
            // Nothing is drawn in simple-draw mode.
            if (!(g.AsSimpleDraw))
            {
                // The cast to object makes this a reference null test that no overloaded ==
                // operator on the data type can affect; without main data, no labels are drawn.
                if ((object)vCore._mainData != null)
                {
                    RenderXGridLabels(vCore, tsTMap, indToInter, uiIntera, _style, drawXPrm, aInfo, g, null);
                }
            }
            return;
        }

        ///<summary>
        ///set dNode::rBase according to xInter value.
        ///</summary>
        public static void setRBaseToDNodeByInter<a>(a xInter, BaseTypes.SymbolDataNode dNode, FSharpFunc<int, a> indToInter)
        {
            // Works on the node's series converted to bar data; only index and close are read from
            // it.
            var ser=ProcessorBase.toChSeriesPair(dNode.seriesPair).series;

            FSharpRef<FSharpOption<double>> lastValueRef=(dNode.lastValueRef);
            var h=new SeriesValueAtPairFn(ser);
            // Indices 0 through count-1; for an empty series the range is empty, so the search has
            // nothing to match.
            var i=Op.CreateSequence(((System.Collections.Generic.IEnumerable<int>)(Op.OperatorIntrinsics.RangeInt32(0, 1, (ser.count() - 1)))));
            var j=(((IEnumerable<int>)(i)).ToArray());
            // Binary search over indices with the predicate indToInter(i) <= xInter, which relies
            // on intervals not decreasing with index. With indToInter i→2i and xInter 5, the
            // predicate holds for 0, 1 and 2 and fails from 3. The close at the found index is
            // stored as Some; no match stores None.
            lastValueRef.contents=OptionModule.Map(h, Utils.lessBSearch<int>(new LessOrEqualIndexPredicate<a>(xInter, indToInter)).Invoke(j));
        }

        /// <summary>
        /// Reduces a bar to its (low, high) pair for min/max scanning.
        /// </summary>
        internal class DatumToMinMax : FSharpFunc<Trading.SeriesData.ChDatum, Tuple<double, double>>
        {
            internal DatumToMinMax()
            {
            }

            public override Tuple<double, double> Invoke(Trading.SeriesData.ChDatum datum)
            {
                return new Tuple<double, double>(datum.low, datum.high);
            }
        }

        /// <summary>
        /// Deferred draw action from ToRender; it reads series, index map and plot through owner
        /// when invoked.
        /// </summary>
        internal class RenderChDataClosure : FSharpFunc<MisaNo.UI.IGraphics, Unit>
        {
            public ChDataRenderer owner;
            public BaseTypes.XYTransform trans;
            public FSharpFunc<Unit, Tuple<double, double>> fromToF;

            public override Unit Invoke(MisaNo.UI.IGraphics g)
            {
                // The plot thunk is evaluated here, so each draw gets fresh plot settings.
                Utils.renderChData(g, this.owner.sPair.series, this.owner.indToInter, trans, fromToF, this.owner.chPlotF.Invoke(null));
                return null;
            }
        }

        /// <summary>
        /// Composes the mapper's ToInter with a further double-to-double transform.
        /// </summary>
        internal class TimeToInterThenValue : FSharpFunc<DateTime, double>
        {
            public ITSTimeMapper tsTMap;
            public FSharpFunc<double, double> PostTransform;

            internal TimeToInterThenValue(ITSTimeMapper tsTMap, FSharpFunc<double, double> g)
            {
                this.tsTMap = tsTMap;
                this.PostTransform = g;
            }

            public override double Invoke(DateTime x)
            {
                return PostTransform.Invoke(tsTMap.ToInter(x));
            }
        }

        /// <summary>
        /// Wraps the mapper's ToInter as an F# function for toEnum on the session path.
        /// </summary>
        internal class MapperTimeToInter : FSharpFunc<DateTime, double>
        {
            public ITSTimeMapper tsTMap;

            internal MapperTimeToInter(ITSTimeMapper tsTMap)
            {
                this.tsTMap = tsTMap;
            }

            public override double Invoke(DateTime time)
            {
                return tsTMap.ToInter(time);
            }
        }

        /// <summary>
        /// Enumerator of session dates for a fixed key function and interval range, still waiting
        /// for a time-to-interval mapping.
        /// </summary>
        internal class SessionDateEnumFn : FSharpFunc<FSharpFunc<DateTime, double>, IEnumerable<DateTime>>
        {
            public FSharpList<MapperLib.SessionRange> sRangeList;
            public FSharpFunc<DateTime, int> toKey;
            public double RangeFrom;
            public double RangeTo;

            internal SessionDateEnumFn(FSharpList<MapperLib.SessionRange> sRangeList, FSharpFunc<DateTime, int> toKey, double rangeFrom, double rangeTo)
            {
                this.sRangeList = sRangeList;
                this.toKey = toKey;
                RangeFrom = rangeFrom;
                RangeTo = rangeTo;
            }

            public override IEnumerable<DateTime> Invoke(FSharpFunc<DateTime, double> timeToInter)
            {
                // The session list, key and range are fixed at construction; only the mapping
                // arrives at call time.
                return XAxisUtil.enumFromSessionByKey<int, double>(sRangeList, toKey, RangeFrom, RangeTo, timeToInter);
            }
        }

        /// <summary>
        /// Two-argument factory: takes a key function and an (from, to) tuple and returns a
        /// SessionDateEnumFn bound to the stored session list.
        /// </summary>
        internal class SessionDateEnumFactory : OptimizedClosures.FSharpFunc<FSharpFunc<DateTime, int>, Tuple<double, double>, FSharpFunc<FSharpFunc<DateTime, double>, IEnumerable<DateTime>>>
        {
            public FSharpList<MapperLib.SessionRange> sRangeList;

            internal SessionDateEnumFactory(FSharpList<MapperLib.SessionRange> sRangeList)
            {
                this.sRangeList = sRangeList;
            }

            public override FSharpFunc<FSharpFunc<DateTime, double>, IEnumerable<DateTime>> Invoke(FSharpFunc<DateTime, int> toKey, Tuple<double, double> tupledArg)
            {
                double rangeFrom = tupledArg.Item1;
                double rangeTo = tupledArg.Item2;
                return new SessionDateEnumFn(sRangeList, toKey, rangeFrom, rangeTo);
            }
        }

        /// <summary>
        /// Converts an interval span to minutes for in-day bars.
        /// </summary>
        internal class BarSecsToMinutesFn : FSharpFunc<double, double>
        {
            public InTheDayTimeMapper iMap;

            internal BarSecsToMinutesFn(InTheDayTimeMapper iMap)
            {
                this.iMap = iMap;
            }

            public override double Invoke(double inter)
            {
                // Intervals times seconds per bar, divided by 60; for example 10 intervals of
                // 300-second bars gives 3000/60 = 50 minutes.
                return inter * iMap._barSecs / 60d;
            }
        }

        /// <summary>
        /// ToInter wrapper handed to toEnum on the date path.
        /// </summary>
        internal class MapperTimeToInterSecond : FSharpFunc<DateTime, double>
        {
            public ITSTimeMapper tsTMap;

            internal MapperTimeToInterSecond(ITSTimeMapper tsTMap)
            {
                this.tsTMap = tsTMap;
            }

            public override double Invoke(DateTime time)
            {
                return tsTMap.ToInter(time);
            }
        }

        /// <summary>
        /// Enumerator of dates from a fixed DateTime sequence for a key function and range, waiting
        /// for a time-to-interval mapping.
        /// </summary>
        internal class DateKeyEnumFn : FSharpFunc<FSharpFunc<DateTime, double>, IEnumerable<DateTime>>
        {
            public IEnumerable<DateTime> dtEnum;
            public FSharpFunc<DateTime, int> toKey;
            public double from;
            public double RangeTo;

            internal DateKeyEnumFn(IEnumerable<DateTime> dtEnum, FSharpFunc<DateTime, int> toKey, double from, double rangeTo)
            {
                this.dtEnum = dtEnum;
                this.toKey = toKey;
                this.from = from;
                this.RangeTo = rangeTo;
            }

            public override IEnumerable<DateTime> Invoke(FSharpFunc<DateTime, double> timeToInter)
            {
                return XAxisUtil.enumDateTimeByKey<DateTime, int, double>(dtEnum, toKey, from, RangeTo, timeToInter);
            }
        }

        /// <summary>
        /// Factory like SessionDateEnumFactory, but bound to the over-a-day mapper's date sequence.
        /// </summary>
        internal class DateKeyEnumFactory : OptimizedClosures.FSharpFunc<FSharpFunc<DateTime, int>, Tuple<double, double>, FSharpFunc<FSharpFunc<DateTime, double>, IEnumerable<DateTime>>>
        {
            public IEnumerable<DateTime> dtEnum;

            internal DateKeyEnumFactory(IEnumerable<DateTime> dtEnum)
            {
                this.dtEnum = dtEnum;
            }

            public override FSharpFunc<FSharpFunc<DateTime, double>, IEnumerable<DateTime>> Invoke(FSharpFunc<DateTime, int> toKey, Tuple<double, double> tupledArg)
            {
                double rangeFrom = tupledArg.Item1;
                double rangeTo = tupledArg.Item2;
                return new DateKeyEnumFn(dtEnum, toKey, rangeFrom, rangeTo);
            }
        }

        /// <summary>
        /// Converts an interval span to minutes through MapperLib according to the over-a-day
        /// mapper's bar type.
        /// </summary>
        internal class InterRangeToMinutesFn : FSharpFunc<double, double>
        {
            public OverADayTimeMapper oMap;

            internal InterRangeToMinutesFn(OverADayTimeMapper oMap)
            {
                this.oMap = oMap;
            }

            public override double Invoke(double inter)
            {
                return MapperLib.interRangeToMinutes(oMap._barType, inter);
            }
        }

        /// <summary>
        /// Formats a time as hour:minute text; used as the first label slot of the fallback tuple.
        /// </summary>
        internal class HourMinuteLabelOne : FSharpFunc<DateTime, string>
        {
            internal HourMinuteLabelOne()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Same hour:minute formatting, used as the second label slot of the fallback tuple.
        /// </summary>
        internal class HourMinuteLabelTwo : FSharpFunc<DateTime, string>
        {
            internal HourMinuteLabelTwo()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Same hour:minute formatting, used as the third label slot of the fallback tuple.
        /// </summary>
        internal class HourMinuteLabelThree : FSharpFunc<DateTime, string>
        {
            internal HourMinuteLabelThree()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// ToInter wrapper passed to renderXGridLabel for placing ticks.
        /// </summary>
        internal class MapperTimeToInterThird : FSharpFunc<DateTime, double>
        {
            public ITSTimeMapper tsTMap;

            internal MapperTimeToInterThird(ITSTimeMapper tsTMap)
            {
                this.tsTMap = tsTMap;
            }

            public override double Invoke(DateTime time)
            {
                return tsTMap.ToInter(time);
            }
        }

        /// <summary>
        /// Maps a search result pair to the close of the bar at its first item.
        /// </summary>
        internal class SeriesValueAtPairFn : FSharpFunc<Tuple<int, int>, double>
        {
            public MisaNo.SeriesData.Series<Trading.SeriesData.ChDatum> ser;

            internal SeriesValueAtPairFn(MisaNo.SeriesData.Series<Trading.SeriesData.ChDatum> ser)
            {
                this.ser = ser;
            }

            public override double Invoke(Tuple<int, int> tupledArg)
            {
                int index = tupledArg.Item1;
                // Only Item1, the index, is used; the second item is ignored.
                return ser.item(index).close;
            }
        }

        /// <summary>
        /// Search predicate: true when the bar at an index sits at or before xInter on the interval
        /// axis.
        /// </summary>
        internal class LessOrEqualIndexPredicate<a> : FSharpFunc<int, bool>
        {
            public a xInter;
            public FSharpFunc<int, a> indToInter;

            internal LessOrEqualIndexPredicate(a xInter, FSharpFunc<int, a> indToInter)
            {
                this.xInter = xInter;
                this.indToInter = indToInter;
            }

            public override bool Invoke(int ind)
            {
                a inter = indToInter.Invoke(ind);
                // F# generic comparison, so any comparable interval type a works.
                return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<a>(inter, xInter);
            }
        }
    }
}
