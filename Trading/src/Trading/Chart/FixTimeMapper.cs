/*
 * Maps chart time stamps to continuous interval positions and back, using a growing list of
 * per-day session ranges. Init (or ClearSRanges) stores the bar type, margin and session info,
 * empties the range list and builds the conversion functions, so it must run before ToInter,
 * ToTimeN or the IAbXInterMapper members. SetTime and SetTimeAll extend or rebuild the shared
 * range list and raise ViewPortUpdEvt, while ToInter may also extend it without raising the event.
 * ToViewPortInter and RangeListRev read the list to produce view bounds and (addInter, crx) pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using MisaNo.Util;
using SessionRange = Trading.Chart.MapperLib.SessionRange;

namespace Trading.Chart
{
    public partial class FixTimeMapper : IAbXInterMapper
    {
        /// <summary>
        /// Raised with no payload whenever setTime changes the range list, and after every
        /// setTimeAll call.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<Unit> _viewPortUpdEvt;
        /// <summary>
        /// Shared range list in which each entry pairs an int with that entry's SessionRange list.
        /// It is written by setTime, setTimeAll, init and the ToInter function.
        /// </summary>
        internal FSharpList<Tuple<int, FSharpList<SessionRange>>> _rDaySRangesList;

        /// <summary>A mapper with no session ranges yet; Init sets its bar type and sessions.</summary>
        public FixTimeMapper()
        {
            _viewPortUpdEvt = new Microsoft.FSharp.Control.FSharpEvent<Unit>();
            _rDaySRangesList = FSharpList<Tuple<int, FSharpList<SessionRange>>>.Empty;
        }

        /// <summary>
        /// Converts an interval span to minutes using the bar length. For example, 12 intervals of
        /// 300-second bars give 12*300/60 = 60.
        /// </summary>
        public double InterRangeToMinutes(double ir)
        {
            return ((ir * _barSecs) / 60.0);
        }
        public FSharpList<Tuple<int, FSharpList<SessionRange>>> List
        {
            get
            {
                return _rDaySRangesList;
            }
        }
        /// <summary>
        /// Flattens every entry's session ranges in list order, projects each range to (addInter,
        /// crx), then reverses the whole sequence.
        /// </summary>
        public FSharpList<Tuple<double, double>> RangeListRev
        {
            get
            {
                return
                    ListModule.Reverse(ListModule.Map(
                        FSharpFunc<SessionRange, Tuple<double, double>>.FromConverter(x => new Tuple<double, double>(x.addInter, x.crx)),
                            ListModule.Collect<Tuple<int, FSharpList<SessionRange>>, SessionRange>
                                (FSharpFunc<Tuple<int, FSharpList<SessionRange>>, FSharpList<SessionRange>>.FromConverter(x => x.Item2), _rDaySRangesList)));
            }
        }

        public void Init(double marginCnt, BaseTypes.DataType barType, BaseTypes.SessionInfo sessionInfo)
        {
            this.init(marginCnt, barType, sessionInfo);
        }

        public Microsoft.FSharp.Control.IEvent<Microsoft.FSharp.Control.FSharpHandler<Unit>, Unit> ViewPortUpdEvt
        {
            get
            {
                return _viewPortUpdEvt.Publish;
            }
        }

        public void SetTime(DateTime dt)
        {
            this.setTime(dt);
        }
        public void SetTimeAll(DateTime[] dts)
        {
            this.setTimeAll(dts);
        }

        /// <summary>
        /// Re-runs init with the stored margin, bar type and session info. This empties the range
        /// list and rebuilds the three function fields, so it relies on an earlier Init having set
        /// those values.
        /// </summary>
        public void ClearSRanges()
        {
            this.init(_marginCnt, _barType, _sessionInfo);
        }

        public Tuple<double, double> ToViewPortInter(int n)
        {
            return this.toViewPortInter(n);
        }

        public FSharpOption<Tuple<int, double>> ToInter(DateTime dt)
        {
            return _toInter.Invoke(dt);
        }
        public Tuple<DateTime, double> ToTimeN(double i)
        {
            return _toTimeN.Invoke(i);
        }

        /// <summary>
        /// Only time-series positions are supported. The time is mapped through _toInter and the
        /// offset is added, so a result of (3, 120.0) with offset 0.5 gives 120.5. When the time
        /// maps to no range (None), the offset alone is returned, and any other AbsoluteX kind
        /// throws.
        /// </summary>
        double IAbXInterMapper.AbToInter(BaseTypes.AbsoluteX abX)
        {
            if (abX is BaseTypes.AbsoluteX.TimeSeriesAbsoluteX)
            {
            var tsabX = (BaseTypes.AbsoluteX.TimeSeriesAbsoluteX)abX;
            var off = tsabX.item2;
            var dt = tsabX.item1;
                var res = this._toInter.Invoke(dt);
                // An F# None option is represented as null, so this test separates a found range
                // from no range.
                if(res!=null)
                {
                return res.Value.Item2 + off;
                }
                else
                return 0 + off;
            }
            else throw new Exception("unexpected absoluteX type");
        }

        /// <summary>
        /// Builds the time-series position from the (time, offset) pair returned by _toTimeN, with
        /// an empty session array.
        /// </summary>
        BaseTypes.AbsoluteX IAbXInterMapper.InterToAb(double i)
        {
            var nt = this._toTimeN.Invoke(i);
            return BaseTypes.AbsoluteX.NewTSAbX(nt.Item1, nt.Item2, this._barType, new BaseTypes.Session[]{});
        }

        /// <summary>
        /// Fixed at 900 regardless of the range list.
        /// </summary>
        public double TotalCount
        {
            get
            {
                return 900.0;
            }
        }

        internal Microsoft.FSharp.Core.FSharpFunc<DateTime, BaseTypes.Session[]> _dtToSessions;
        internal Microsoft.FSharp.Core.FSharpFunc<DateTime, FSharpOption<Tuple<int, double>>> _toInter;
        internal Microsoft.FSharp.Core.FSharpFunc<double, Tuple<DateTime, double>> _toTimeN;


        internal double _marginCnt;
        internal int _barSecs;
        internal BaseTypes.DataType _barType;
        internal BaseTypes.SessionInfo _sessionInfo;
        /// <summary>
        /// Appends ranges for dt when needed. The list is replaced and the event raised only when
        /// the helper reports a change, so a time inside known ranges causes no update.
        /// </summary>
        internal void setTime(DateTime dt)
        {
            var pair = FixTimeMapperLib.appendNewSRangesIfNeedBe(this._marginCnt, this._barSecs, this._barType, this._dtToSessions, this._rDaySRangesList, dt);
            var newList = pair.Item2;
            if (pair.Item1)
            {
                this._rDaySRangesList = newList;
                _viewPortUpdEvt.Trigger(null);
            }
        }

        /// <summary>
        /// Folds the times in array order starting from an empty list, so existing ranges are
        /// discarded and the result depends on the order of dts. The event is raised even when dts
        /// is empty, which leaves an empty list.
        /// </summary>
        internal void setTimeAll(DateTime[] dts)
        {
            var sr = dts.Aggregate(FSharpList<Tuple<int, FSharpList<SessionRange>>>.Empty,
            (rDaySRangesListIn, dt) => 
                        {
                        var pair = FixTimeMapperLib.appendNewSRangesIfNeedBe(this._marginCnt, this._barSecs, this._barType, this._dtToSessions, rDaySRangesListIn, dt);
                        var newList = pair.Item2;
                        return newList;
                        });
            this._rDaySRangesList = sr;
                _viewPortUpdEvt.Trigger(null);
        }

        internal void init(double marginCnt, BaseTypes.DataType barType, BaseTypes.SessionInfo sessionInfo)
        {
            this._barSecs = MapperLib.toBarSecs(barType);
            this._barType = barType;
            this._marginCnt = marginCnt;
            this._sessionInfo = sessionInfo;
            // Resets the list before the function fields are rebuilt, so ranges built under
            // earlier settings are not kept.
            this._rDaySRangesList = FSharpList<Tuple<int, FSharpList<SessionRange>>>.Empty;
            // Session lookup used by setTime and setTimeAll, built by passing
            // sessionInfo.ToSession through Util.memoize.
            this._dtToSessions =
                        MisaNo.Util.Util.memoize<DateTime, BaseTypes.Session[]>(
                        FSharpFunc<DateTime, BaseTypes.Session[]>.FromConverter(dt => sessionInfo.ToSession(dt)));

            // Uses the init arguments captured here (margin, bar type, session info), but reads
            // _barSecs and the current list from the fields at call time. It extends the shared
            // list as a side effect without raising ViewPortUpdEvt, then looks up the day range
            // for dt in the extended list.
            FSharpFunc<DateTime, FSharpOption<Tuple<int, double>>> toInterImpl = FSharpFunc<DateTime, FSharpOption<Tuple<int, double>>>.FromConverter(dt =>
            {
                var dtToSessions = FSharpFunc<DateTime, BaseTypes.Session[]>.FromConverter(dt1 => sessionInfo.ToSession(dt1));
                var pair = FixTimeMapperLib.appendNewSRangesIfNeedBe(marginCnt, this._barSecs, barType, dtToSessions, this._rDaySRangesList, dt);
                this._rDaySRangesList = pair.Item2;

                return FixTimeMapperLib.getDaySRange(this._rDaySRangesList, dt);
            });
            this._toInter = MisaNo.Util.Util.memoize<DateTime, FSharpOption<Tuple<int, double>>>(toInterImpl);
            FSharpFunc<double, Tuple<DateTime, double>> toTimeNImpl = FSharpFunc<double, Tuple<DateTime, double>>.FromConverter(i => convToTimeN(i));
            this._toTimeN = MisaNo.Util.Util.memoize<double, Tuple<DateTime, double>>(toTimeNImpl);
        }

        /// <summary>
        /// Takes the first n entries (at most the list length), flattens their session ranges and
        /// returns (start, end). The start is the final flattened range's addInter minus the
        /// margin, and the end comes from nextAddInter applied to the head range. With no ranges,
        /// for example when n is 0 or the list is empty, it returns (0, 10).
        /// </summary>
        internal Tuple<double, double> toViewPortInter(int n)
        {
            FSharpFunc<Tuple<int, FSharpList<SessionRange>>, FSharpList<SessionRange>> ssrngLst = FSharpFunc<Tuple<int, FSharpList<SessionRange>>, FSharpList<SessionRange>>.FromConverter(x => x.Item2);

            var count = Math.Min(n, this._rDaySRangesList.Length);
            var ssranges = ListModule.Collect<Tuple<int, FSharpList<SessionRange>>, SessionRange>(ssrngLst, ListModule.Take(count, this._rDaySRangesList));

            // TailOrNull is null only for the empty list.
            if (ssranges.TailOrNull == null)
            {
                return new Tuple<double, double>(0.0, 10);
            }
            else
            {
                var first = ListModule.Head(ListModule.Reverse(ssranges));
                var last = ssranges.Head;
                return new Tuple<double, double>(first.addInter - _marginCnt, FixTimeMapperLib.nextAddInter(last.addInter, _marginCnt, _barSecs, last));
            }
        }
    }
}
