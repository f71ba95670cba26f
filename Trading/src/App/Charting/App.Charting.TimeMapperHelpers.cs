/*
 * Supplies the function objects and helpers that in-the-day and over-a-day time mappers use to
 * convert between a DateTime and a double coordinate, plus the pair (date, remainder) that goes
 * back the other way. Some objects are fixed placeholders that return zero or a fixed minimum
 * date. Others hold a mapper and forward each call to its toInter or toTimeN, or pull
 * session-range lists and Session arrays out of per-node NodeSessionInfoSet entries keyed by int.
 * MergeSessionRangeFunc and SetRangesForDatesFunc change a mapper's session ranges through
 * setSRange and then call reset or initConverter on it. MapTimeAcrossSessions scans a range list
 * and, when no range matches, falls back to MapTimeBetween.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using IntrinsicFunctions = Microsoft.FSharp.Core.Operators;
using OptimizedClosures = Microsoft.FSharp.Core.OptimizedClosures;
using Operators = Microsoft.FSharp.Core.Operators;
using SessionRange = Trading.Chart.MapperLib.SessionRange;
using InTheDayTimeMapper = Trading.Chart.InTheDayTimeMapper;
using NodeSessionInfoSet = Trading.Chart.DateTimeMapperLib.NodeSessionInfoSet;
using Log = MisaNo.Log;
using SetSRangeResult = Trading.Chart.DateTimeMapperLib.SetSRangeResult;
using AddNew = Trading.Chart.DateTimeMapperLib.SetSRangeResult.AddNew;
using MapperLib = Trading.Chart.MapperLib;
using Session = Trading.Chart.BaseTypes.Session;

namespace App.Charting
{
    internal static class TimeMapperHelpers
    {
        /// <summary>
        /// Placeholder forward converter that maps every date to 0.0 and ignores its input.
        /// </summary>
        internal class ZeroInterFunc : FSharpFunc<DateTime, double>
        {
            internal ZeroInterFunc()
            {
            }

            public override double Invoke(DateTime dt)
            {
                return 0d;
            }
        }

        /// <summary>
        /// Placeholder inverse converter that maps every coordinate to the date held in
        /// System.JsOverride.dateTimeMin, with a remainder of 0.
        /// </summary>
        internal class DefaultTimeFromInter : FSharpFunc<double, Tuple<DateTime, double>>
        {
            internal DefaultTimeFromInter()
            {
            }

            public override Tuple<DateTime, double> Invoke(double i)
            {
                return new Tuple<DateTime, double>(System.JsOverride.dateTimeMin, 0d);
            }
        }

        /// <summary>
        /// Logs the session range's ToString text through Log.logF and returns the Unit that logF
        /// gives back.
        /// </summary>
        internal class LogSessionRange : FSharpFunc<SessionRange, Unit>
        {
            internal LogSessionRange()
            {
            }

            public override Unit Invoke(SessionRange sRange)
            {
                string message = sRange.ToString();

                return Log.logF.Invoke(message);
            }
        }

        /// <summary>
        /// Consults only the first entry of mapper._idToNSInfoSet, and SeqModule.Head throws when
        /// that collection is empty. toTimeNFromBase gives a (date, remainder) pair from baseDt
        /// toward destDt using that set's toSEFTN for baseDt. The result is the mapper's coordinate
        /// for that date plus the remainder.
        /// </summary>
        internal static double MapTimeBetween(InTheDayTimeMapper @this, DateTime baseDt, DateTime destDt)
        {
            InTheDayTimeMapper mapper = @this;
            NodeSessionInfoSet nsInfoSet;
            KeyValuePair<int, NodeSessionInfoSet> firstEntry = Microsoft.FSharp.Collections.SeqModule.Head<KeyValuePair<int, NodeSessionInfoSet>>(mapper._idToNSInfoSet);

            nsInfoSet = firstEntry.Value;

            Tuple<DateTime, double> timeN = MapperLib.toTimeNFromBase(baseDt, destDt, nsInfoSet.toSEFTN(baseDt));
            double remainder = timeN.Item2;
            DateTime baseTime = timeN.Item1;

            return mapper._toInter.Invoke(baseTime) + remainder;
        }

        /// <summary>
        /// Runs as a loop rather than by recursion: only list and lastStart change from pass to
        /// pass. If the list is empty, or no range stops the scan, the value comes from lastStart,
        /// which is either the caller's value or the start of the last range checked.
        /// </summary>
        internal static double MapTimeAcrossSessions(InTheDayTimeMapper @this, DateTime dt, FSharpList<SessionRange> list, DateTime lastStart)
        {
            // An F# list has a null TailOrNull only when it is empty, so the loop runs while
            // ranges remain.
            while (list.TailOrNull != null)
            {
                FSharpList<SessionRange> current = list;
                FSharpList<SessionRange> rest = current.TailOrNull;
                SessionRange sRange = current.HeadOrDefault;

                // When isFuture holds for dt against this range, the scan ends and extrapolates
                // from the previous range's start, not from this range's start.
                if (MapperLib.isFuture(dt, sRange))
                {
                    return MapTimeBetween(@this, lastStart, dt);
                }
                else
                {
                    // A matching range converts dt itself with its own ToInter, so no
                    // extrapolation is needed.
                    if (MapperLib.matchToSRange(dt, sRange))
                    {
                        return sRange.ToInter(dt);
                    }
                    else
                    {
                        InTheDayTimeMapper mapper = @this;
                        DateTime nextDt = dt;
                        FSharpList<SessionRange> nextList = rest;
                        // This range did not stop the scan, so its start becomes the base for a
                        // later extrapolation.
                        lastStart = sRange.startTime;
                        list = nextList;
                        dt = nextDt;
                        @this = mapper;
                    }
                }

            }
            // Every range was passed without a match, so the result is extrapolated from the start
            // of the last range.
            return MapTimeBetween(@this, lastStart, dt);
        }

        /// <summary>
        /// Writes one node's id as a header, then one log line per range in that node's
        /// _sRangeList. Returns null, which is how F# Unit is passed.
        /// </summary>
        internal class LogNodeSessionRanges : FSharpFunc<KeyValuePair<int, NodeSessionInfoSet>, Unit>
        {
            internal LogNodeSessionRanges()
            {
            }

            public override Unit Invoke(KeyValuePair<int, NodeSessionInfoSet> kv)
            {
                // The leading line break puts each node's block on its own line in the log.
                string header = "\r\nnodeId=" + kv.Key;
                Log.logF.Invoke(header);

                FSharpList<SessionRange> sRangeList = kv.Value._sRangeList;
                SeqModule.Iterate<SessionRange>(new TimeMapperHelpers.LogSessionRange(), sRangeList);

                return null;
            }
        }

        /// <summary>
        /// Writes the same ToString text to Log.logF as LogSessionRange.
        /// </summary>
        internal class LogSessionRangeText : FSharpFunc<SessionRange, Unit>
        {
            internal LogSessionRangeText()
            {
            }

            public override Unit Invoke(SessionRange sRange)
            {
                string message = sRange.ToString();

                return Log.logF.Invoke(message);
            }
        }

        /// <summary>
        /// Holds one date and returns the Session array that a node's _dtToSessions gives for it,
        /// so the same date can be applied to many node entries.
        /// </summary>
        internal class NodeSessionsForDate : FSharpFunc<KeyValuePair<int, NodeSessionInfoSet>, Session[]>
        {
            public DateTime dt;

            internal NodeSessionsForDate(DateTime dt)
            {
                this.dt = dt;
            }

            public override Session[] Invoke(KeyValuePair<int, NodeSessionInfoSet> kv)
            {
                NodeSessionInfoSet nsInfoSet = kv.Value;
                return nsInfoSet._dtToSessions.Invoke(dt);
            }
        }

        internal class InTheDayToInterFunc : FSharpFunc<DateTime, double>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public InTheDayTimeMapper @this;

            public override double Invoke(DateTime dt)
            {
                return this.@this.toInter(dt);
            }
        }

        internal class InTheDayToTimeFunc : FSharpFunc<double, Tuple<DateTime, double>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public InTheDayTimeMapper @this;

            public override Tuple<DateTime, double> Invoke(double i)
            {
                return MapperLib.toTimeN(this.@this._sRangeList, i);
            }
        }

        /// <summary>
        /// Identity function on a range list, returning its argument unchanged.
        /// </summary>
        internal class IdentityRangeList : FSharpFunc<FSharpList<SessionRange>, FSharpList<SessionRange>>
        {
            internal IdentityRangeList()
            {
            }

            public override FSharpList<SessionRange> Invoke(FSharpList<SessionRange> x)
            {
                return x;
            }
        }

        /// <summary>
        /// Projects a node entry to that node's own session-range list.
        /// </summary>
        internal class NodeSessionRangeList : FSharpFunc<KeyValuePair<int, NodeSessionInfoSet>, FSharpList<SessionRange>>
        {
            internal NodeSessionRangeList()
            {
            }

            public override FSharpList<SessionRange> Invoke(KeyValuePair<int, NodeSessionInfoSet> kv)
            {
                return kv.Value._sRangeList;
            }
        }

        internal class MergeSessionRangeFunc : FSharpFunc<NodeSessionInfoSet, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public InTheDayTimeMapper @this;

            public DateTime dt;

            public override Unit Invoke(NodeSessionInfoSet nsInfoSet)
            {
                SetSRangeResult result = nsInfoSet.setSRange(this.dt);
                // A change in range order cannot be patched in place, so the whole mapper is
                // reset.
                if (result is SetSRangeResult._OrderChanged)
                {
                    this.@this.reset();

                    return null;
                }
                else if (result is SetSRangeResult._Exist)
                {
                    return null;
                }
                // Any other result is cast to AddNew, and the cast throws for a result of any
                // other kind.
                AddNew addNew = (AddNew)result;
                SessionRange sRange = addNew._sRange;
                // mergeSRangeToSRanges returns the merged list and a flag telling whether the
                // converter must be rebuilt.
                Tuple<FSharpList<SessionRange>, bool> merged = MapperLib.mergeSRangeToSRanges(this.@this._sRangeList, sRange);
                FSharpList<SessionRange> mergedList = merged.Item1;
                bool needsInit = merged.Item2;
                // The list is replaced before initConverter runs, so any rebuild happens after the
                // merge.
                this.@this._sRangeList = mergedList;

                if (needsInit)
                {
                    this.@this.initConverter();
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Calls setSRange for each date in dtArray, in array order, and ignores each result. Then
        /// it resets the mapper once, instead of merging range by range.
        /// </summary>
        internal class SetRangesForDatesFunc : FSharpFunc<NodeSessionInfoSet, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public InTheDayTimeMapper @this;

            public DateTime[] dtArray;

            public override Unit Invoke(NodeSessionInfoSet nsInfoSet)
            {
                // Throws ArgumentNullException with the parameter name "array" when dtArray is
                // null.
                if (dtArray == null)
                {
                    throw (new ArgumentNullException("array"));
                }
                int lastIndex;
                int length = dtArray.Length;
                int index = 0;
                lastIndex = length - 1;

                // For three dates, lastIndex is 2 and the loop handles indexes 0, 1 and 2,
                // stopping when index reaches 3. An empty array skips the loop but still reaches
                // the reset.
                if (lastIndex >= index)
                {
                    do
                    {
                        DateTime dt = dtArray[index];
                        SetSRangeResult result = nsInfoSet.setSRange(dt);
                        index = index + 1;
                    } while (index != lastIndex + 1);
                }

                this.@this.reset();

                return null;
            }
        }

        /// <summary>
        /// Same behaviour as ZeroInterFunc: every date maps to 0.0.
        /// </summary>
        internal class ZeroInterFuncAlt : FSharpFunc<DateTime, double>
        {
            internal ZeroInterFuncAlt()
            {
            }

            public override double Invoke(DateTime dt)
            {
                return 0d;
            }
        }

        /// <summary>
        /// Same behaviour as DefaultTimeFromInter: every coordinate maps to the dateTimeMin date
        /// with a remainder of 0.
        /// </summary>
        internal class DefaultTimeFromInterAlt : FSharpFunc<double, Tuple<DateTime, double>>
        {
            internal DefaultTimeFromInterAlt()
            {
            }

            public override Tuple<DateTime, double> Invoke(double dt)
            {
                return new Tuple<DateTime, double>(System.JsOverride.dateTimeMin, 0d);
            }
        }

        /// <summary>
        /// Applies the held date to each node's own date-to-sessions function and returns that
        /// node's Session array.
        /// </summary>
        internal class ApplyDateToSessionFunc : FSharpFunc<KeyValuePair<int, FSharpFunc<DateTime, Session[]>>, Session[]>
        {
            public DateTime dt;

            internal ApplyDateToSessionFunc(DateTime dt)
            {
                this.dt = dt;
            }

            public override Session[] Invoke(KeyValuePair<int, FSharpFunc<DateTime, Session[]>> kv)
            {
                return kv.Value.Invoke(this.dt);
            }
        }

        /// <summary>
        /// Fixes barType and passes true as nextDay's second argument, so it can be used as a
        /// date-to-date function.
        /// </summary>
        internal class NextDayInclusiveFunc : FSharpFunc<DateTime, DateTime>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Trading.Chart.BaseTypes.DataType barType;

            internal NextDayInclusiveFunc(Trading.Chart.BaseTypes.DataType barType)
            {
                this.barType = barType;
            }

            public override DateTime Invoke(DateTime dt)
            {
                return MapperLib.nextDay(this.barType, true, dt);
            }
        }

        /// <summary>
        /// Behaves the same as NextDayInclusiveFunc: it also passes true.
        /// </summary>
        internal class NextDayInclusiveFuncAlt : FSharpFunc<DateTime, DateTime>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Trading.Chart.BaseTypes.DataType barType;

            internal NextDayInclusiveFuncAlt(Trading.Chart.BaseTypes.DataType barType)
            {
                this.barType = barType;
            }

            public override DateTime Invoke(DateTime dt)
            {
                return MapperLib.nextDay(this.barType, true, dt);
            }
        }

        /// <summary>
        /// Differs from the two functions above only in passing false as nextDay's second argument.
        /// </summary>
        internal class NextDayExclusiveFunc : FSharpFunc<DateTime, DateTime>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Trading.Chart.BaseTypes.DataType barType;

            internal NextDayExclusiveFunc(Trading.Chart.BaseTypes.DataType barType)
            {
                this.barType = barType;
            }

            public override DateTime Invoke(DateTime dt)
            {
                return MapperLib.nextDay(this.barType, false, dt);
            }
        }

        internal class OverADayToInterFunc : FSharpFunc<DateTime, double>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Trading.Chart.OverADayTimeMapper @this;

            public override double Invoke(DateTime dt)
            {
                return this.@this.toInter(dt);
            }
        }

        internal class OverADayToTimeFunc : FSharpFunc<double, Tuple<DateTime, double>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Trading.Chart.OverADayTimeMapper @this;

            public override Tuple<DateTime, double> Invoke(double i)
            {
                return this.@this.toTimeN(i);
            }
        }

        /// <summary>
        /// Identity function on a set of dates.
        /// </summary>
        internal class IdentitySetFunc : FSharpFunc<FSharpSet<DateTime>, FSharpSet<DateTime>>
        {
            internal IdentitySetFunc()
            {
            }

            public override FSharpSet<DateTime> Invoke(FSharpSet<DateTime> x)
            {
                return x;
            }
        }

        /// <summary>
        /// Projects a node entry to its set of dates and drops the int key.
        /// </summary>
        internal class NodeSetValueFunc : FSharpFunc<KeyValuePair<int, FSharpSet<DateTime>>, FSharpSet<DateTime>>
        {
            internal NodeSetValueFunc()
            {
            }

            public override FSharpSet<DateTime> Invoke(KeyValuePair<int, FSharpSet<DateTime>> kv)
            {
                return kv.Value;
            }
        }

        /// <summary>
        /// Adapts SessionInfo.ToSession into an F# function from a date to that date's Session
        /// array.
        /// </summary>
        internal class SessionInfoToSessionFunc : FSharpFunc<DateTime, Session[]>
        {
            public Trading.Chart.BaseTypes.SessionInfo sessionInfo;

            internal SessionInfoToSessionFunc(Trading.Chart.BaseTypes.SessionInfo sessionInfo)
            {
                this.sessionInfo = sessionInfo;
            }

            public override Session[] Invoke(DateTime arg00)
            {
                Session[] sessions = sessionInfo.ToSession(arg00);
                return sessions;
            }
        }
    }
}
