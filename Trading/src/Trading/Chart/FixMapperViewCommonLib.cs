/*
 * Picks x-axis break dates and label formatters for a chart whose bars sit on a fixed time grid.
 * toDrawXParam maps times to screen positions through the mapper and the view's transform, and
 * flattens the mapper's day session ranges. It hands both, with a DateSequenceFactory, to
 * XAxisUtil.toEnum to get candidate axis layouts. It then chooses one using how many minutes fit
 * in 600 pixels and forces that layout's deferred result. The nested classes let XAxisUtil build
 * date sequences on demand: the factory fixes a key function and a range, and the sequence object
 * yields session dates once given a time-to-position function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using static Trading.Chart.BaseTypes;
using static Trading.Chart.MapperLib;

namespace Trading.Chart
{
    public static class FixMapperViewCommonLib
    {
        /// <summary>
        /// Returns null, the F# None, when the view has no main data. Otherwise it returns Some of
        /// the chosen layout: tick break dates paired with a flag, major break dates, and three
        /// DateTime-to-string label functions.
        /// </summary>
        public static Microsoft.FSharp.Core.FSharpOption<Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> toDrawXParam<datum>(
          ViewCore<datum> _vCore
        , FixTimeMapper _mapper
        , FSharpFunc<DateTime, double> toInter
        , ChartUIInteraction uiIntera
        , IChartStyle _style)
        {
            // assume that it is never done if main data is null
            if (_vCore._mainData != null)
            {
                // A time the mapper cannot place gives 0.0 directly, bypassing the view transform,
                // instead of failing.
                FSharpFunc<DateTime, double> timeToInter =
                  FSharpFunc<DateTime, double>.FromConverter(delegate(DateTime t) {
                    Microsoft.FSharp.Core.FSharpOption<Tuple<int, double>> op_toInter_t = _mapper._toInter.Invoke(t);
                    if (op_toInter_t != null)
                    {
                        Microsoft.FSharp.Core.FSharpOption<Tuple<int, double>> matchValue = op_toInter_t;
                        double t_ = matchValue.Value.Item2;
                        // Only the double of the mapper's (int, double) result is used. The
                        // transform is rebuilt from the view's current _mAInfo on every call.
                        return _vCore._mATransSetF.Invoke(_vCore._mAInfo).xyTransformFactory.Invoke(null).ctm.Invoke(t_);
                    }
                    return 0.0;
                  });
                // Concatenates every day's session list in _mapper._rDaySRangesList in list order,
                // then reverses the whole flattened list. Each day's int key is dropped.
                FSharpList<SessionRange> rDaySRList = 
                        ListModule.Reverse<SessionRange>(ListModule.Collect<Tuple<int, FSharpList<SessionRange>>, SessionRange>(FSharpFunc<Tuple<int, FSharpList<SessionRange>>, FSharpList<SessionRange>>.FromConverter(x => x.Item2), _mapper._rDaySRangesList));
                FSharpFunc<DateTime, double> _timeToIntrxMain = timeToInter;
                FSharpFunc<DateTime, double> intrxMainToPels = toInter;
                // The factory captures the flattened sessions, and XAxisUtil.toEnum supplies the
                // key function and range when it calls it.
                DateSequenceFactory enumerate = new DateSequenceFactory(rDaySRList);
                // fromTo gives the visible range as a pair of doubles, used as start and end.
                Tuple<double, double> m = _vCore.fromTo();
                Tuple<FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>,
                    FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> matchValue_1 
                    = XAxisUtil.toEnum<FSharpFunc<DateTime, double>, double, System.Collections.Generic.IEnumerable<DateTime>>(
                    _timeToIntrxMain, intrxMainToPels, enumerate, m.Item1, m.Item2, rDaySRList, uiIntera, _style);
                // Only the second list of the pair from toEnum is used. Each entry pairs an int
                // with a layout deferred behind two unit arguments.
                FSharpList<Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>
                    x_3 = matchValue_1.Item2;
                // Reads the visible range again before measuring how dense the bars are.
                m = _vCore.fromTo();
                // The converter turns a bar count into minutes: with _barSecs of 60, 300 bars give
                // 300 * 60 / 60 = 300 minutes. minutesOn600Pix combines this with the view's pixel
                // width, and the result is truncated to int.
                int minsPer600pix = 
                    (int)XAxisUtil.minutesOn600Pix(m.Item1, m.Item2, FSharpFunc<double, double>.FromConverter(delegate(double arg00) { return arg00 * _mapper._barSecs / 60.0; }), _vCore._mAInfo.Bounds.Width);
                // mostDetail selects one entry of the candidate list given minsPer600pix.
                Tuple<int, FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>
                    x_5 = XAxisUtil.mostDetail<int, FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>(x_3, minsPer600pix);
                // Each null passed to Invoke stands for the F# unit argument, and both levels must
                // be invoked to reach the layout tuple.
                Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>
                    tupledArg_1 = x_5.Item2.Invoke(null).Invoke(null);
                FSharpList<Tuple<DateTime, bool>> tbrkDtes = tupledArg_1.Item1;
                FSharpList<DateTime> mbrkDtes = tupledArg_1.Item2;
                FSharpFunc<DateTime, string> x_label_f = tupledArg_1.Item3;
                FSharpFunc<DateTime, string> x_label_fd = tupledArg_1.Item4;
                FSharpFunc<DateTime, string> x_label_fdt = tupledArg_1.Item5;
                return Microsoft.FSharp.Core.FSharpOption<Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>.Some(new Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>(tbrkDtes, mbrkDtes, x_label_f, x_label_fd, x_label_fdt));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// An F# function value that maps a time-to-position function to the dates of the stored
        /// sessions between RangeStart and RangeEnd. The constructor only stores its arguments, and
        /// the work happens in Invoke.
        /// </summary>
        internal class SessionDateSequence : FSharpFunc<FSharpFunc<DateTime, double>, System.Collections.Generic.IEnumerable<DateTime>>
        {
            public FSharpList<SessionRange> sRangeList;
            public FSharpFunc<DateTime, int> toKey;
            public double RangeStart;
            public double RangeEnd;

            internal SessionDateSequence(FSharpList<SessionRange> sRangeList, FSharpFunc<DateTime, int> toKey, double a, double endP)
            {
                this.sRangeList = sRangeList;
                this.toKey = toKey;
                RangeStart = a;
                RangeEnd = endP;
            }

            public override System.Collections.Generic.IEnumerable<DateTime> Invoke(FSharpFunc<DateTime, double> timeToInter)
            {
                return XAxisUtil.enumFromSessionByKey<int, double>(sRangeList, toKey, RangeStart, RangeEnd, timeToInter);
            }
        }

        /// <summary>
        /// A two-argument F# function taking a key function, then a (start, end) pair. Its result
        /// is a SessionDateSequence that shares this factory's session list.
        /// </summary>
        internal class DateSequenceFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpFunc<DateTime, int>, Tuple<double, double>, FSharpFunc<FSharpFunc<DateTime, double>, System.Collections.Generic.IEnumerable<DateTime>>>
        {
            public FSharpList<SessionRange> sRangeList;

            internal DateSequenceFactory(FSharpList<SessionRange> sRangeList)
            {
                this.sRangeList = sRangeList;
            }

            /// <summary>
            /// The pair is split so that Item1 becomes RangeStart and Item2 becomes RangeEnd.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, double>, System.Collections.Generic.IEnumerable<DateTime>> Invoke(FSharpFunc<DateTime, int> toKey, Tuple<double, double> tupledArg)
            {
                double a = tupledArg.Item1;
                double endP = tupledArg.Item2;
                return new SessionDateSequence(sRangeList, toKey, a, endP);
            }
        }

    }
}
