using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
  // Session-mapping functions that MapperLib, MapperLibInner and SEFT call.
  public static partial class MapperLib
  {
    /// <summary>Trims chronological sessions so that they span no more than 24 hours from the first start.</summary>
    public static FSharpList<BaseTypes.Session> cutOver24M(FSharpList<BaseTypes.Session> sessions)
    {
      if (sessions.TailOrNull == null)
        return sessions;
      BaseTypes.Session first = sessions.HeadOrDefault;
      return ListModule.Reverse(CutSessionsAtDayBoundary(first.hour * 60 + first.minute, FSharpList<BaseTypes.Session>.Empty, sessions));
    }

    /// <summary>Folds a session into newest-first sessions: one that starts before the head ends widens the head.</summary>
    public static FSharpList<BaseTypes.Session> mergeSessionToSessions(FSharpList<BaseTypes.Session> sessions, BaseTypes.Session session)
    {
      if (sessions.TailOrNull == null)
        return FSharpList<BaseTypes.Session>.Cons(session, sessions);
      BaseTypes.Session head = sessions.HeadOrDefault;
      Tuple<int, int> h = head.ToStartEndHM;
      Tuple<int, int> s = session.ToStartEndHM;
      if (s.Item1 <= h.Item2)
        return FSharpList<BaseTypes.Session>.Cons(new BaseTypes.Session(head.hour, head.minute, Math.Max(h.Item2, s.Item2) - h.Item1), sessions.TailOrNull);
      return FSharpList<BaseTypes.Session>.Cons(session, sessions);
    }

    /// <summary>The range that follows prev: its bar positions start one slot after prev's last bar.</summary>
    internal static SessionRange mergeSRange2(SessionRange prev, SessionRange next)
    {
      return new SessionRange(next.fromTime, next.toTime, next.startTime, next.endTime, nextAddInter(prev.addInter, 1, prev.barSecs3, prev), next.barSecs3);
    }

    /// <summary>dt lies at or past the end of the range's window (the range is behind dt).</summary>
    public static bool isFuture(DateTime dt, SessionRange sRange)
    {
      return sRange.toTime <= dt;
    }

    /// <summary>dt lies inside the range's window [From, To).</summary>
    public static bool matchToSRange(DateTime dt, SessionRange sRange)
    {
      return sRange.fromTime <= dt && dt < sRange.toTime;
    }

    /// <summary>
    /// The range of one SEFT entry on the day that dt (shifted by the match's day offset) falls on.
    /// addInter is the entry's offset in bars; the bar length is stamped by the mapper that uses it.
    /// </summary>
    internal static SessionRange seft_smToSessionRange(MapperLibInner.SEFT seft, MapperLibInner.SEFTMatch sm, DateTime dt)
    {
      DateTime day = dt.AddDays((double)sm.startAddDay).Date;
      return new SessionRange(MapperLibInner.toDateTime(day, 0, seft.fromDay), MapperLibInner.toDateTime(day, 0, seft.toDay), MapperLibInner.toDateTime(day, 0, seft.startSec), MapperLibInner.toDateTime(day, 0, seft.endSec), seft.addNDays, 0);
    }

    /// <summary>An intraday point (time plus n source bars) on the destination's axis.</summary>
    public static double inTheDayAbToInter<a>(FSharpFunc<a, double> toInter, a dt, double n, BaseTypes.Session[] srcSessions, BaseTypes.DataType srcBType, BaseTypes.Session[] destSessions, BaseTypes.DataType destBType)
    {
      return toInter.Invoke(dt) + n * (double)MapperLibInner.toSecs(srcSessions, srcBType) / (double)MapperLibInner.toSecs(destSessions, destBType);
    }

    internal static int CompareRemainingFields(SessionRange x, SessionRange y, Unit unitVar)
    {
      return CompareRemainingFieldsWithComparer(LanguagePrimitives.GenericComparer, x, y, unitVar);
    }

    internal static int CompareRemainingFieldsWithComparer(System.Collections.IComparer comp, SessionRange x, SessionRange y, Unit unitVar)
    {
      int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, x.startTime, y.startTime);
      if (num != 0)
        return num;
      num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, x.endTime, y.endTime);
      if (num != 0)
        return num;
      num = x.addInter.CompareTo(y.addInter);
      if (num != 0)
        return num;
      return x.barSecs3.CompareTo(y.barSecs3);
    }
  }

  public static partial class MapperLib
  {
    /// <summary>Maps bar position i to a time over newest-first ranges (see FindTimeForInter).</summary>
    public static Tuple<DateTime, double> toTimeN(FSharpList<SessionRange> sRangeList, double i)
    {
      return FindTimeForInter(sRangeList, i);
    }

    public sealed partial class SessionRange
    {
      /// <summary>The position where the range's bars end (addInter plus the range's width in bars).</summary>
      public double crx
      {
        get
        {
          return this.addInter + this.RangeInter;
        }
      }
    }
  }

  public static partial class FixTimeMapperLib
  {
    /// <summary>The day index and the position of dt, from the day whose ranges hold dt's window.</summary>
    public static FSharpOption<Tuple<int, double>> getDaySRange(FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>> rDaySRangesList, DateTime dt)
    {
      for (FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>> days = rDaySRangesList; days.TailOrNull != null; days = days.TailOrNull)
      {
        for (FSharpList<MapperLib.SessionRange> rs = days.HeadOrDefault.Item2; rs.TailOrNull != null; rs = rs.TailOrNull)
        {
          if (MapperLib.matchToSRange(dt, rs.HeadOrDefault))
            return FSharpOption<Tuple<int, double>>.Some(new Tuple<int, double>(days.HeadOrDefault.Item1, rs.HeadOrDefault.ToInter(dt)));
        }
      }
      return null;
    }
  }

  public static partial class MapperLibInner
  {
    /// <summary>Seconds of the day to (hour, minute, second).</summary>
    public static Tuple<int, int, int> toHMS(int hmsSec)
    {
      return new Tuple<int, int, int>(hmsSec / 3600, hmsSec % 3600 / 60, hmsSec % 60);
    }

    /// <summary>The SEFT entry and the match whose window holds dt's time of day.</summary>
    public static Tuple<SEFT, SEFTMatch> findSEFT(FSharpList<Tuple<SEFT, FSharpList<SEFTMatch>>> seftList, DateTime dt)
    {
      return FindFirstMatch(toHMSSec(dt), seftList);
    }

    /// <summary>Splits n into its whole part and the remainder.</summary>
    public static Tuple<double, double> divIntDecimal(double n)
    {
      double intPart = Math.Truncate(n);
      return new Tuple<double, double>(intPart, n - intPart);
    }

    /// <summary>
    /// Sessions (start, end in seconds, sorted by start) to ((start, end, from, to), matches): each
    /// session's window runs from the previous window's end to the next session's start; the first
    /// window starts at firstFrom and the last ends at lastTo (+ 24 h when lastTo is not past
    /// firstFrom, i.e. the wrap point of a day with a session past midnight). Matches are the window's
    /// parts on the clock of one day, with the day offset of a part past midnight (-1).
    /// </summary>
    internal static FSharpList<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>> BuildMatchBaseList(int lastTo, int firstFrom, Unit unitVar, FSharpList<Tuple<int, int>> sessions)
    {
      FSharpList<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>> acc = FSharpList<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>>.Empty;
      int from = firstFrom;
      for (FSharpList<Tuple<int, int>> xs = sessions; xs.TailOrNull != null; xs = xs.TailOrNull)
      {
        Tuple<int, int> se = xs.HeadOrDefault;
        // The last window ends at lastTo, on the next day when lastTo is the day's wrap point
        // (at or before firstFrom, as with a session past midnight).
        int to = xs.TailOrNull.TailOrNull != null ? xs.TailOrNull.HeadOrDefault.Item1 : (lastTo <= firstFrom ? lastTo + 24 * 60 * 60 : lastTo);
        FSharpList<Tuple<int, int, int, int>> matches;
        if (to > 24 * 60 * 60)
          matches = FSharpList<Tuple<int, int, int, int>>.Cons(new Tuple<int, int, int, int>(from, 24 * 60 * 60, 0, 0), FSharpList<Tuple<int, int, int, int>>.Cons(new Tuple<int, int, int, int>(0, to - 24 * 60 * 60, -1, -1), FSharpList<Tuple<int, int, int, int>>.Empty));
        else
          matches = FSharpList<Tuple<int, int, int, int>>.Cons(new Tuple<int, int, int, int>(from, to, 0, 0), FSharpList<Tuple<int, int, int, int>>.Empty);
        acc = FSharpList<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>>.Cons(new Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>(new Tuple<int, int, int, int>(se.Item1, se.Item2, from, to), matches), acc);
        from = to;
      }
      return ListModule.Reverse(acc);
    }

    internal static int CompareSeftRemainder(SEFT x, SEFT y, int fromCmp, Unit unitVar)
    {
      return CompareSeftRemainderWithComparer(LanguagePrimitives.GenericComparer, x, y, fromCmp, unitVar);
    }

    internal static int CompareSeftRemainderWithComparer(System.Collections.IComparer comp, SEFT x, SEFT y, int fromCmp, Unit unitVar)
    {
      if (fromCmp > 0)
        return fromCmp;
      int num = x.toDay.CompareTo(y.toDay);
      if (num != 0)
        return num;
      num = x.windowSecs.CompareTo(y.windowSecs);
      if (num != 0)
        return num;
      return x.addNDays.CompareTo(y.addNDays);
    }

    internal static int CompareSeftMatch(SEFTMatch x, SEFTMatch y, Unit unitVar)
    {
      int num = x.fromSec.CompareTo(y.fromSec);
      if (num != 0)
        return num;
      num = x.toSec.CompareTo(y.toSec);
      if (num != 0)
        return num;
      num = x.startAddDay.CompareTo(y.startAddDay);
      if (num != 0)
        return num;
      return x.endAddDay.CompareTo(y.endAddDay);
    }

    internal static int CompareSeftMatchWithComparer(SEFTMatch x, SEFTMatch y, Unit unitVar)
    {
      return CompareSeftMatch(x, y, unitVar);
    }
  }
}
