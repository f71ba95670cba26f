/*
 * Maps chart times onto a continuous axis of bar indices built from trading sessions, and maps
 * indices back to times. SEFTN.Create turns a session array into an ordered list of SEFT entries,
 * and gives each entry a bar offset summed from the windows before it. ToDateN then turns a
 * DateTime into a date and a fractional bar index. SessionRange values cover concrete DateTime
 * spans: toAllSessionRanges builds them around a given time, mergeSRanges sorts them and folds
 * them together, and FindTimeForInter walks such a list to turn an index back into a time. The
 * remaining functions convert bar types to seconds or minutes and step dates by day, week or month
 * bars, and the small function objects at the end are handed to list folds, maps and sorts.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class MapperLib
  {
    /// <summary>
    /// Sorts a copy of the array by seconds since midnight and returns the earliest session's hour
    /// and minute. An empty array makes the [0] index throw. Example: sessions at 21:00 and 08:45
    /// give (8, 45).
    /// </summary>
    public static Tuple<int, int> toStartHM(BaseTypes.Session[] sessions)
    {
      BaseTypes.Session session = ArrayModule.SortBy<BaseTypes.Session, int>(new MapperLib.SessionStartSeconds(), sessions)[0];
      return new Tuple<int, int>(session.hour, session.minute);
    }
    /// <summary>
    /// Looks up the SEFT entry and match for dt, then maps every entry of seftn.seftList to a
    /// SessionRange through SessionRangeMapper. The result has one range per entry, in list order.
    /// The found pair is passed along so that the entry containing dt keeps dt itself as its anchor
    /// time.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static FSharpList<MapperLib.SessionRange> toAllSessionRanges(MapperLib.SEFTN seftn, DateTime dt)
    {
      Tuple<MapperLibInner.SEFT, MapperLibInner.SEFTMatch> findSEFTResult = MapperLibInner.findSEFT(seftn.seftList, dt);
      MapperLibInner.SEFTMatch sm = findSEFTResult.Item2;
      MapperLibInner.SEFT seft = findSEFTResult.Item1;
      FSharpFunc<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>, MapperLib.SessionRange> func = new MapperLib.SessionRangeMapper(dt, sm, seft);
      return ListModule.Map<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>, MapperLib.SessionRange>(func, seftn.seftList);
    }
    /// <summary>
    /// Adds marginSecs and the whole number of bars in prevSRange's start-to-end span to
    /// prevAddInter. The span's seconds are cast to int and then divided as integers, so a partial
    /// bar is dropped: a 3630-second span with barSecs 60 gives 60, and with prevAddInter 10 and
    /// marginSecs 2 the result is 72. A barSecs of 0 throws DivideByZeroException.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static double nextAddInter(double prevAddInter, int marginSecs, int barSecs, MapperLib.SessionRange prevSRange)
    {
      return prevAddInter + (marginSecs + (int)(prevSRange.endTime - prevSRange.startTime).TotalSeconds / barSecs);
    }
    /// <summary>
    /// Sorts the ranges by startTime, then folds them into an empty accumulator one at a time with
    /// mergeSRangeToSRanges. SessionRangeMerger keeps only the list and drops the boolean flag that
    /// mergeSRangeToSRanges also returns.
    /// </summary>
    public static FSharpList<MapperLib.SessionRange> mergeSRanges(FSharpList<MapperLib.SessionRange> sRanges)
    {
      FSharpFunc<FSharpList<MapperLib.SessionRange>, FSharpFunc<MapperLib.SessionRange, FSharpList<MapperLib.SessionRange>>> func = new MapperLib.SessionRangeMerger();
      FSharpList<MapperLib.SessionRange> empty = FSharpList<MapperLib.SessionRange>.Empty;
      FSharpFunc<MapperLib.SessionRange, DateTime> keyf = new MapperLib.SessionRangeStartKey();
      FSharpList<MapperLib.SessionRange> sorted = ListModule.SortBy<MapperLib.SessionRange, DateTime>(keyf, sRanges);
      return ListModule.Fold<MapperLib.SessionRange, FSharpList<MapperLib.SessionRange>>(func, empty, sorted);
    }
    /// <summary>
    /// Folds one range into the accumulator, comparing it only with the accumulator's head. Returns
    /// the new list and a flag that is true only when the range started before the head and the
    /// whole list was sorted and merged again.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static Tuple<FSharpList<MapperLib.SessionRange>, bool> mergeSRangeToSRanges(FSharpList<MapperLib.SessionRange> sRangeList, MapperLib.SessionRange sRange)
    {
      // TailOrNull is null only for the empty list. The first range enters with addInter reset to
      // 0.0, so the index axis starts at zero.
      if (sRangeList.TailOrNull == null)
        return new Tuple<FSharpList<MapperLib.SessionRange>, bool>(FSharpList<MapperLib.SessionRange>.Cons(new MapperLib.SessionRange(sRange.fromTime, sRange.toTime, sRange.startTime, sRange.endTime, 0.0, sRange.barSecs3), FSharpList<MapperLib.SessionRange>.Empty), false);
      FSharpList<MapperLib.SessionRange> tail = sRangeList.TailOrNull;
      MapperLib.SessionRange head = sRangeList.HeadOrDefault;
      // Case where the head ends at or before the new range starts, so their start/end spans do
      // not overlap.
      if (LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<DateTime>(head.endTime, sRange.startTime))
      {
        Tuple<MapperLib.SessionRange, MapperLib.SessionRange> result;
        // If the head's toTime reaches no further than the new range's fromTime, the pair is kept
        // unchanged. Otherwise their to/from edges overlap and both ranges are cut at a shared
        // boundary.
        if (LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<DateTime>(head.toTime, sRange.fromTime))
          result = new Tuple<MapperLib.SessionRange, MapperLib.SessionRange>(head, sRange);
        else
        {
          TimeSpan gap = sRange.startTime - head.endTime;
          // head.endTime plus the gap equals sRange.startTime, so the head's toTime and the new
          // range's fromTime both become the new range's startTime. Example: head ends at 15:00
          // with toTime 18:00 and the next range starts at 17:00, so the boundary is 17:00.
          DateTime boundary = head.endTime.AddSeconds(gap.TotalSeconds);
          result = new Tuple<MapperLib.SessionRange, MapperLib.SessionRange>(new MapperLib.SessionRange(head.fromTime, boundary, head.startTime, head.endTime, head.addInter, head.barSecs3), new MapperLib.SessionRange(boundary, sRange.toTime, sRange.startTime, sRange.endTime, sRange.addInter, sRange.barSecs3));
        }
        MapperLib.SessionRange prevRange = result.Item1;
        MapperLib.SessionRange nextRange = result.Item2;
        // The mergeSRange2 result for the pair goes on top, with prevRange (trimmed or not)
        // replacing the old head beneath it.
        return new Tuple<FSharpList<MapperLib.SessionRange>, bool>(FSharpList<MapperLib.SessionRange>.Cons(mergeSRange2(prevRange, nextRange), FSharpList<MapperLib.SessionRange>.Cons(prevRange, tail)), false);
      }
      // Case where the spans overlap and the head started no later: the head absorbs the new range
      // and keeps its own fromTime, startTime and addInter.
      if (LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<DateTime>(head.startTime, sRange.startTime))
      {
        Tuple<DateTime, DateTime> endTo;
        // The later endTime wins, together with its own range's toTime. On equal endTimes, the
        // later of the two toTimes is kept. Example: head ends at 15:00 with to 16:00 and the new
        // range ends at 15:00 with to 17:00, giving end 15:00 and to 17:00.
        if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<DateTime>(head.endTime, sRange.endTime))
          endTo = new Tuple<DateTime, DateTime>(sRange.endTime, sRange.toTime);
        else if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<DateTime>(head.endTime, sRange.endTime))
          endTo = new Tuple<DateTime, DateTime>(head.endTime, head.toTime);
        else
        {
          DateTime end = head.endTime;
          DateTime to;
          if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<DateTime>(head.toTime, sRange.toTime))
            to = sRange.toTime;
          else
            to = head.toTime;
          endTo = new Tuple<DateTime, DateTime>(end, to);
        }
        DateTime newTo = endTo.Item2;
        DateTime newEnd = endTo.Item1;
        return new Tuple<FSharpList<MapperLib.SessionRange>, bool>(FSharpList<MapperLib.SessionRange>.Cons(new MapperLib.SessionRange(head.fromTime, newTo, head.startTime, newEnd, head.addInter, head.barSecs3), tail), false);
      }
      // Reached when the new range starts before the head: the range is prepended and the whole
      // list goes through mergeSRanges again.
      return new Tuple<FSharpList<MapperLib.SessionRange>, bool>(mergeSRanges(FSharpList<MapperLib.SessionRange>.Cons(sRange, sRangeList)), true);
    }
    /// <summary>
    /// Walks xs in order and prepends each session to acc, so the result lists the sessions in
    /// reverse. The first session whose end lies more than 24*60 past xSHM is replaced by a
    /// shortened one and returned at once, so every later session is dropped.
    /// </summary>
    internal static FSharpList<BaseTypes.Session> CutSessionsAtDayBoundary(int xSHM, FSharpList<BaseTypes.Session> acc, FSharpList<BaseTypes.Session> xs)
    {
      while (xs.TailOrNull != null)
      {
        FSharpList<BaseTypes.Session> tail = xs.TailOrNull;
        BaseTypes.Session head = xs.HeadOrDefault;
        Tuple<int, int> result = head.ToStartEndHM;
        int startHM = result.Item1;
        int endHM = result.Item2;
        // Example: xSHM 540 and a session with startHM 1200 and endHM 2100. Since 2100 - 540 =
        // 1560 > 1440, the third constructor argument becomes 540 + 1440 - 1200 = 780.
        if (endHM - xSHM > 24 * 60)
          return FSharpList<BaseTypes.Session>.Cons(new BaseTypes.Session(head.hour, head.minute, xSHM + 24 * 60 - startHM), acc);
        FSharpList<BaseTypes.Session> sessions = FSharpList<BaseTypes.Session>.Cons(head, acc);
        xs = tail;
        acc = sessions;
      }
      return acc;
    }
    /// <summary>
    /// Sorts the sessions by minutes since midnight and folds each one into the accumulator with
    /// mergeSessionToSessions. It then reverses the folded list and passes it through cutOver24M
    /// before converting it to an array.
    /// </summary>
    public static BaseTypes.Session[] mergeSessions(FSharpList<BaseTypes.Session> sessions)
    {
      return ArrayModule.OfList<BaseTypes.Session>(cutOver24M(ListModule.Reverse<BaseTypes.Session>(ListModule.Fold<BaseTypes.Session, FSharpList<BaseTypes.Session>>(new MapperLib.SessionMerger(), FSharpList<BaseTypes.Session>.Empty, ListModule.SortBy<BaseTypes.Session, int>(new MapperLib.SessionStartKey(), sessions)))));
    }
    /// <summary>
    /// Converts a bar index i back to a time. Returns that time and how many bars i lies beyond it,
    /// which is 0 when i falls inside a range. An empty list throws.
    /// </summary>
    internal static Tuple<DateTime, double> FindTimeForInter(FSharpList<MapperLib.SessionRange> list, double i)
    {
      MapperLib.SessionRange head;
      while (true)
      {
        if (list.TailOrNull == null)
          throw new Exception("_sRangeList is Empty");
        FSharpList<MapperLib.SessionRange> tail = list.TailOrNull;
        head = list.HeadOrDefault;
        // i is inside the head's index span, inclusive at both ends, so an exact time is computed
        // from the head's start and barSecs.
        if (head.MatchInter(i))
          return new Tuple<DateTime, double>(head.ToTime(i), 0);
        // i lies past the head's last index, so the head's endTime is returned with the surplus.
        // Example: addInter 100, RangeInter 60 and i 175 give endTime with 15.
        if (head.addInter + head.RangeInter < i)
          return new Tuple<DateTime, double>(head.endTime, i - (head.addInter + head.RangeInter));
        if (tail.TailOrNull == null)
          break;
        FSharpList<MapperLib.SessionRange> nextTail = tail.TailOrNull;
        MapperLib.SessionRange next = tail.HeadOrDefault;
        // i lies past the next range's end, but it is neither inside nor past the head. The head's
        // startTime is returned with the negative remainder i - head.addInter.
        if (next.addInter + next.RangeInter < i)
          return new Tuple<DateTime, double>(head.startTime, i - head.addInter);
        // Continues with next at the front. This is reached only when next's end index is at or
        // beyond i.
        list = FSharpList<MapperLib.SessionRange>.Cons(next, nextTail);
      }
      // At the last range, i was neither inside that range nor past it, so it normally lies below
      // head.addInter. The start time is then returned with a negative remainder; otherwise
      // ToTime(i) is used.
      if (head.addInter > i)
        return new Tuple<DateTime, double>(head.startTime, i - head.addInter);
      return new Tuple<DateTime, double>(head.ToTime(i), 0);
    }
    /// <summary>
    /// Returns the bar length in seconds for second and minute bars: BarSec 15 gives 15 and BarMin
    /// 5 gives 300. Every other tag throws.
    /// </summary>
    public static int toBarSecs(BaseTypes.DataType barType)
    {
      switch (barType.Tag)
      {
        case 0:
          {
            return ((BaseTypes.DataType.BarSec)barType).item;
          }
        case 1:
          {
            BaseTypes.DataType.BarMin barMin = (BaseTypes.DataType.BarMin)barType;
            return barMin.item * 60;
          }
      }
      throw new Exception("invalid bar type");
    }
    /// <summary>
    /// Scales an index range ir into minutes for day, week or month bars. The factor per bar unit
    /// is 8*60 for a day, five times that for a week and 22 times that for a month. Example:
    /// BarWeek 1 with ir 2 gives 2 * 2400 = 4800. Other tags throw.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static double interRangeToMinutes(BaseTypes.DataType barType, double ir)
    {
      switch (barType.Tag)
      {
        case 2:
          {
            BaseTypes.DataType.BarDay barDay = (BaseTypes.DataType.BarDay)barType;
            int day = barDay.item;
            return ir * (8 * 60 * day);
          }
        case 3:
          {
            BaseTypes.DataType.BarWeek barWeek = (BaseTypes.DataType.BarWeek)barType;
            int week = barWeek.item;
            return ir * (5 * 8 * 60 * week);
          }
        case 4:
          {
            BaseTypes.DataType.BarMonth barMonth = (BaseTypes.DataType.BarMonth)barType;
            int month = barMonth.item;
            return ir * (22 * 8 * 60 * month);
          }
      }
      throw new Exception("unexpected bar type:");
    }
    /// <summary>
    /// For day, week and month bars, moves dt by the first item of divIntDecimal(n), truncated to
    /// int and multiplied by the bar size. It then snaps the date and converts it with toInter.
    /// Second and minute bars are handed unchanged to inTheDayAbToInter.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1 })]
    public static double overTheDayAbToInter(FSharpFunc<DateTime, double> toInter, DateTime dt, double n, BaseTypes.Session[] srcSessions, BaseTypes.DataType srcBType, BaseTypes.Session[] destSessions, BaseTypes.DataType destBType)
    {
      switch (srcBType.Tag)
      {
        case 0:
          {
            return inTheDayAbToInter<DateTime>(toInter, dt, n, srcSessions, srcBType, destSessions, destBType);
          }
        case 1:
          {
            return inTheDayAbToInter<DateTime>(toInter, dt, n, srcSessions, srcBType, destSessions, destBType);
          }
        case 2:
          {
            BaseTypes.DataType.BarDay barDay = (BaseTypes.DataType.BarDay)srcBType;
            int day = barDay.item;
            Tuple<double, double> divIntDecimalResult = MapperLibInner.divIntDecimal(n);
            double intPart = divIntDecimalResult.Item1;
            int days = day * (int)intPart;
            // Example: BarDay 2 with a first item of 3 gives 6 days. adjustDayOfWeek gets true for
            // a forward or zero shift and false for a backward one.
            DateTime shifted = dt.AddDays((double)days);
            DateTime adjusted = MapperLibInner.adjustDayOfWeek(0 <= days, shifted);
            return toInter.Invoke(adjusted);
          }
        case 3:
          {
            BaseTypes.DataType.BarWeek barWeek = (BaseTypes.DataType.BarWeek)srcBType;
            int week = barWeek.item;
            Tuple<double, double> divIntDecimalResult = MapperLibInner.divIntDecimal(n);
            double intPart = divIntDecimalResult.Item1;
            int weeks = week * (int)intPart;
            // Weeks are stepped as 7 days each, and the result is snapped with adjustToWeekStart.
            DateTime shifted = dt.AddDays((double)(weeks * 7));
            DateTime adjusted = MapperLibInner.adjustToWeekStart(shifted);
            return toInter.Invoke(adjusted);
          }
        case 4:
          {
            BaseTypes.DataType.BarMonth barMonth = (BaseTypes.DataType.BarMonth)srcBType;
            int month = barMonth.item;
            Tuple<double, double> divIntDecimalResult = MapperLibInner.divIntDecimal(n);
            double intPart = divIntDecimalResult.Item1;
            int months = month * (int)intPart;
            // After the month step, the day and time drop to the first of the month at midnight.
            // The date is then adjusted with forward set to true, even for a negative shift.
            DateTime shifted = dt.AddMonths(months);
            DateTime ym = new DateTime(shifted.Year, shifted.Month, 1, 0, 0, 0);
            DateTime adjusted = MapperLibInner.adjustDayOfWeek(true, ym);
            return toInter.Invoke(adjusted);
          }
      }
      throw new Exception("unexpected dataType");
    }
    /// <summary>
    /// Steps dt by one bar of a day, week or month bar type, forward or back, using the same
    /// snapping as overTheDayAbToInter. Any other bar type throws, with the type in the message.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static DateTime nextDay(BaseTypes.DataType barType, bool forward, DateTime dt)
    {
      int foward1 = forward ? 1 : -1;
      switch (barType.Tag)
      {
        case 2:
          {
            BaseTypes.DataType.BarDay barDay = (BaseTypes.DataType.BarDay)barType;
            int day = barDay.item;
            int days = foward1 * day;
            return MapperLibInner.adjustDayOfWeek(0 <= days, dt.AddDays((double)days));
          }
        case 3:
          {
            BaseTypes.DataType.BarWeek barWeek = (BaseTypes.DataType.BarWeek)barType;
            int week = barWeek.item;
            int weeks = foward1 * week;
            return MapperLibInner.adjustToWeekStart(dt.AddDays((double)(weeks * 7)));
          }
        case 4:
          {
            BaseTypes.DataType.BarMonth barMonth = (BaseTypes.DataType.BarMonth)barType;
            int month = barMonth.item;
            int months = foward1 * month;
            DateTime shifted = dt.AddMonths(months);
            return MapperLibInner.adjustDayOfWeek(true, new DateTime(shifted.Year, shifted.Month, 1, 0, 0, 0));
          }
      }
      string message = "unexpected dataType." + barType.ToString();
      throw new Exception(message);
    }
    /// <summary>
    /// Sort key giving seconds since midnight. Example: 9:30 gives 34200.
    /// </summary>
    internal class SessionStartSeconds : FSharpFunc<BaseTypes.Session, int>
    {
      internal SessionStartSeconds()
      {
      }
      public override int Invoke(BaseTypes.Session s)
      {
        return s.hour * 3600 + s.minute * 60;
      }
    }
    /// <summary>
    /// Record holding the bar length, the SEFT entries with their match lists, and the total
    /// seconds across all entries. Ordering and equality check the three fields in that order, and
    /// a null argument compares as smaller than this instance, so CompareTo returns 1.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SEFTN : IEquatable<MapperLib.SEFTN>, System.Collections.IStructuralEquatable, IComparable<MapperLib.SEFTN>, IComparable, System.Collections.IStructuralComparable
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int barSecs2;
      /// <summary>
      /// After Create, the entries are in session order and each SEFT carries the bar offset of the
      /// windows before it.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> seftList;
      /// <summary>
      /// Sum of every entry's window length in seconds after rounding up to whole bars, as built by
      /// Create.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int totalSecs;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int BarSecs
      {
        get
        {
          return this.barSecs2;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> SEFTList
      {
        get
        {
          return this.seftList;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int TotalSecs
      {
        get
        {
          return this.totalSecs;
        }
      }
      public SEFTN(int barSecs, FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> sEFTList, int totalSecs)
      {
        this.barSecs2 = barSecs;
        this.seftList = sEFTList;
        this.totalSecs = totalSecs;
      }
      public int CompareTo(MapperLib.SEFTN obj)
      {
        if (obj != null)
        {
          System.Collections.IComparer comparer = LanguagePrimitives.GenericComparer;
          int num = this.barSecs2 < obj.barSecs2 ? -1 : (this.barSecs2 > obj.barSecs2 ? 1 : 0);
          if (num != 0)
            return num;
          num = this.seftList.CompareTo(obj.seftList, comparer);
          if (num != 0)
            return num;
          return this.totalSecs < obj.totalSecs ? -1 : (this.totalSecs > obj.totalSecs ? 1 : 0);
        }
        return 1;
      }
      /// <summary>
      /// A non-SEFTN argument throws InvalidCastException. A null argument reaches the typed
      /// overload and returns 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((MapperLib.SEFTN)obj);
      }
      public int CompareTo(object obj, System.Collections.IComparer comp)
      {
        MapperLib.SEFTN that = (MapperLib.SEFTN)obj;
        if (that != null)
        {
          int num = this.barSecs2 < that.barSecs2 ? -1 : (this.barSecs2 > that.barSecs2 ? 1 : 0);
          if (num != 0)
            return num;
          num = this.seftList.CompareTo(that.seftList, comp);
          if (num != 0)
            return num;
          return this.totalSecs < that.totalSecs ? -1 : (this.totalSecs > that.totalSecs ? 1 : 0);
        }
        return 1;
      }
      /// <summary>
      /// Hashes totalSecs, then seftList, then barSecs2, shifting and adding at each step, so the
      /// order of the fields changes the result.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        int num = 0;
        num = -1640531527 + (this.totalSecs + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.seftList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.barSecs2 + ((num << 6) + (num >> 2)));
        return num;
      }
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      public bool Equals(object obj, System.Collections.IEqualityComparer comp)
      {
        MapperLib.SEFTN that = obj as MapperLib.SEFTN;
        if (that != null)
          return this.barSecs2 == that.barSecs2 && this.seftList.Equals(that.seftList, comp) && this.totalSecs == that.totalSecs;
        return false;
      }
      /// <summary>
      /// Each access returns a fresh instance with zero bar length, no entries and a zero total.
      /// </summary>
      public static MapperLib.SEFTN Empty
      {
        get
        {
          return new MapperLib.SEFTN(0, FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>.Empty, 0);
        }
      }
      /// <summary>
      /// Builds the table in two folds. The first turns each base entry into a SEFT whose window is
      /// rounded up to whole bars and sums the windows; because it prepends, its list comes out
      /// reversed. The second walks that list back in the original order and gives each SEFT the
      /// running seconds before it, divided by barSecs, as its offset. The final Reverse restores
      /// the original order.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1 })]
      public static MapperLib.SEFTN Create(BaseTypes.Session[] sessions, int barSecs)
      {
        Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int> foldResult = ListModule.Fold<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>>(new MapperLib.SessionEntryBuilderFactory(barSecs), new Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>(FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>.Empty, 0), MapperLibInner.sessionsToSEFTMatchBaseList(sessions));
        // totalSecs comes from the first fold. The second fold's running total is not stored.
        int totalSecs = foldResult.Item2;
        FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> seftMatchList = foldResult.Item1;
        Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int> foldResult2 = ListModule.Fold<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>>(new MapperLib.SessionEntryScalerFactory(barSecs), new Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>(FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>.Empty, 0), ListModule.Reverse<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>(seftMatchList));
        FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> source = foldResult2.Item1;
        return new MapperLib.SEFTN(barSecs, ListModule.Reverse<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>(source), totalSecs);
      }
      /// <summary>
      /// Takes dt's time of day in seconds, moves it back one full day for each startAddDay, then
      /// passes it to the entry's AdjustHMSSec. Example: a startAddDay of 1 subtracts 86400.
      /// </summary>
      [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
      internal int ToHMSSec(MapperLibInner.SEFT seft, MapperLibInner.SEFTMatch sm, DateTime dt)
      {
        return seft.AdjustHMSSec(MapperLibInner.toHMSSec(dt) + -sm.startAddDay * 24 * 60 * 60);
      }
      /// <summary>
      /// Returns dt shifted by the match's startAddDay days, together with the fractional bar index
      /// addNDays + (seconds - startSec) / barSecs. Example: addNDays 360, seconds 36000, startSec
      /// 32400 and barSecs 60 give 420.
      /// </summary>
      public Tuple<DateTime, double> ToDateN(DateTime dt)
      {
        Tuple<MapperLibInner.SEFT, MapperLibInner.SEFTMatch> findSEFTResult = MapperLibInner.findSEFT(this.seftList, dt);
        MapperLibInner.SEFTMatch sm = findSEFTResult.Item2;
        MapperLibInner.SEFT seft = findSEFTResult.Item1;
        return new Tuple<DateTime, double>(dt.AddDays((double)sm.startAddDay), seft.addNDays + (double)(this.ToHMSSec(seft, sm, dt) - seft.startSec) / (double)this.barSecs2);
      }
      public bool Equals(MapperLib.SEFTN obj)
      {
        if (obj != null)
          return this.barSecs2 == obj.barSecs2 && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>>(this.seftList, obj.seftList) && this.totalSecs == obj.totalSecs;
        return false;
      }
      public sealed override bool Equals(object obj)
      {
        MapperLib.SEFTN that = obj as MapperLib.SEFTN;
        if (that != null)
          return this.Equals(that);
        else
          return false;
      }
    }
    /// <summary>
    /// Packs a four-int tuple into a SEFTMatch, keeping the item order.
    /// </summary>
    internal class SessionMatchFactory : FSharpFunc<Tuple<int, int, int, int>, MapperLibInner.SEFTMatch>
    {
      internal SessionMatchFactory()
      {
      }
      public override MapperLibInner.SEFTMatch Invoke(Tuple<int, int, int, int> tupledArg)
      {
        int item1 = tupledArg.Item1;
        int item2 = tupledArg.Item2;
        int item3 = tupledArg.Item3;
        int item4 = tupledArg.Item4;
        return new MapperLibInner.SEFTMatch(item1, item2, item3, item4);
      }
    }
    /// <summary>
    /// Fold step for Create's first pass, holding the list and the seconds accumulated so far. Each
    /// element's 4-tuple is read as (fromSecs, endSecs, fromDay, toDay).
    /// </summary>
    internal class SessionEntryBuilder : FSharpFunc<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>>
    {
      public int barSecs;
      public FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> seft_matchList;
      public int tSecs;
      internal SessionEntryBuilder(int barSecs, FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> seft_matchList, int tSecs)
      {
        this.barSecs = barSecs;
        this.seft_matchList = seft_matchList;
        this.tSecs = tSecs;
      }
      public override Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int> Invoke(Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>> tupledArg)
      {
        Tuple<int, int, int, int> matchedHM = tupledArg.Item1;
        FSharpList<Tuple<int, int, int, int>> matchLst = tupledArg.Item2;
        int toDay = matchedHM.Item4;
        int fromSecs = matchedHM.Item1;
        int fromDay = matchedHM.Item3;
        int endSecs = matchedHM.Item2;
        // Rounds the window up to whole bars and adds a bar even when the span is an exact
        // multiple. Example: from 32400 to 54000 with barSecs 60 gives (360 + 1) * 60 = 21660. A
        // barSecs of 0 throws.
        int duration = ((endSecs - fromSecs) / this.barSecs + 1) * this.barSecs;
        // The offset is 0 here; SessionEntryScaler fills it in during the second pass.
        MapperLibInner.SEFT seft = new MapperLibInner.SEFT(fromSecs, endSecs, fromDay, toDay, duration, 0);
        FSharpFunc<Tuple<int, int, int, int>, MapperLibInner.SEFTMatch> func = new MapperLib.SessionMatchFactory();
        FSharpList<MapperLibInner.SEFTMatch> matches = ListModule.Map<Tuple<int, int, int, int>, MapperLibInner.SEFTMatch>(func, matchLst);
        return new Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>(FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>.Cons(new Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>(seft, matches), this.seft_matchList), this.tSecs + duration);
      }
    }
    /// <summary>
    /// Curried form of the first fold step: it receives the state first and returns a
    /// SessionEntryBuilder that waits for the element.
    /// </summary>
    internal class SessionEntryBuilderFactory : FSharpFunc<Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>, FSharpFunc<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>>>
    {
      public int barSecs;
      internal SessionEntryBuilderFactory(int barSecs)
      {
        this.barSecs = barSecs;
      }
      public override FSharpFunc<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>> Invoke(Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int> tupledArg)
      {
        FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> foldedList = tupledArg.Item1;
        int tSecs = tupledArg.Item2;
        return new MapperLib.SessionEntryBuilder(this.barSecs, foldedList, tSecs);
      }
    }
    /// <summary>
    /// Fold step for Create's second pass. secs holds the window seconds of all entries already
    /// seen.
    /// </summary>
    internal class SessionEntryScaler : FSharpFunc<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>>
    {
      public int barSecs;
      public FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> list;
      public int secs;
      internal SessionEntryScaler(int barSecs, FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> list, int secs)
      {
        this.barSecs = barSecs;
        this.list = list;
        this.secs = secs;
      }
      public override Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int> Invoke(Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>> tupledArg)
      {
        MapperLibInner.SEFT seft = tupledArg.Item1;
        FSharpList<MapperLibInner.SEFTMatch> matchList = tupledArg.Item2;
        int tSecs = this.secs + seft.windowSecs;
        // The sixth argument is the offset in bars. Example: for entries of 21660 and 7260 seconds
        // with barSecs 60, the first gets 0 and the second gets 21660 / 60 = 361.
        MapperLibInner.SEFT seft2 = new MapperLibInner.SEFT(seft.startSec, seft.endSec, seft.fromDay, seft.toDay, seft.windowSecs, (double)this.secs / (double)this.barSecs);
        return new Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>(FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>.Cons(new Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>(seft2, matchList), this.list), tSecs);
      }
    }
    /// <summary>
    /// Curried wrapper that builds a SessionRangeScaler-style step, a SessionEntryScaler, for each
    /// fold state.
    /// </summary>
    internal class SessionEntryScalerFactory : FSharpFunc<Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>, FSharpFunc<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>>>
    {
      public int barSecs;
      internal SessionEntryScalerFactory(int barSecs)
      {
        this.barSecs = barSecs;
      }
      public override FSharpFunc<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>, Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int>> Invoke(Tuple<FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>>, int> tupledArg)
      {
        FSharpList<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>> list = tupledArg.Item1;
        int secs = tupledArg.Item2;
        return new MapperLib.SessionEntryScaler(this.barSecs, list, secs);
      }
    }
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class SessionRange : IEquatable<MapperLib.SessionRange>, System.Collections.IStructuralEquatable, IComparable<MapperLib.SessionRange>, IComparable, System.Collections.IStructuralComparable
    {
      /// <summary>
      /// fromTime and toTime bound the range's outer span. mergeSRangeToSRanges cuts adjacent
      /// ranges' to/from edges at a shared boundary.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly DateTime fromTime;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly DateTime toTime;
      /// <summary>
      /// startTime and endTime are the part mapped to indices. ToInter clamps any time outside this
      /// span to its ends.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly DateTime startTime;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly DateTime endTime;
      /// <summary>
      /// Index at startTime; each later range's value is set before merging.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly double addInter;
      /// <summary>
      /// Seconds per index step. A value of 0 makes the divisions in ToInter and RangeInter give
      /// infinity or NaN.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int barSecs3;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public DateTime From
      {
        get
        {
          return this.fromTime;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public DateTime To
      {
        get
        {
          return this.toTime;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public DateTime Start
      {
        get
        {
          return this.startTime;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public DateTime End
      {
        get
        {
          return this.endTime;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public double AddInter
      {
        get
        {
          return this.addInter;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public int BarSecs
      {
        get
        {
          return this.barSecs3;
        }
      }
      public SessionRange(DateTime from, DateTime to, DateTime start, DateTime end, double addInter, int barSecs)
      {
        this.fromTime = from;
        this.toTime = to;
        this.startTime = start;
        this.endTime = end;
        this.addInter = addInter;
        this.barSecs3 = barSecs;
      }
      /// <summary>
      /// Orders by fromTime, then toTime, then the remaining fields through CompareRemainingFields.
      /// A null argument compares as smaller than this instance, so CompareTo returns 1.
      /// </summary>
      public int CompareTo(MapperLib.SessionRange obj)
      {
        if (obj != null)
        {
          int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(LanguagePrimitives.GenericComparer, this.fromTime, obj.fromTime);
          if (num != 0)
            return num;
          num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(LanguagePrimitives.GenericComparer, this.toTime, obj.toTime);
          if (num != 0)
            return num;
          return MapperLib.CompareRemainingFields(this, obj, null);
        }
        return 1;
      }
      /// <summary>
      /// A non-SessionRange argument throws InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((MapperLib.SessionRange)obj);
      }
      public int CompareTo(object obj, System.Collections.IComparer comp)
      {
        MapperLib.SessionRange that = (MapperLib.SessionRange)obj;
        if (that != null)
        {
          int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, this.fromTime, that.fromTime);
          if (num != 0)
            return num;
          num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, this.toTime, that.toTime);
          if (num != 0)
            return num;
          return MapperLib.CompareRemainingFieldsWithComparer(comp, this, that, null);
        }
        return 1;
      }
      /// <summary>
      /// Hashes the six fields in order from barSecs3 back to fromTime.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        int num = 0;
        num = -1640531527 + (this.barSecs3 + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.addInter) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.endTime) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.startTime) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.toTime) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.fromTime) + ((num << 6) + (num >> 2)));
        return num;
      }
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Compares addInter with ==, so here a NaN addInter never matches, unlike
      /// Equals(SessionRange).
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp)
      {
        MapperLib.SessionRange that = obj as MapperLib.SessionRange;
        if (that != null)
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.fromTime, that.fromTime)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.toTime, that.toTime)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.startTime, that.startTime)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.endTime, that.endTime)
            && this.addInter == that.addInter
            && this.barSecs3 == that.barSecs3;
        return false;
      }
      /// <summary>
      /// Clamps dt into [startTime, endTime], then adds the whole and fractional bars since
      /// startTime to addInter. Example: start 9:00, end 15:00, addInter 100 and barSecs 60 give
      /// 130 for 9:30, 100 for 8:00 and 460 for 16:00.
      /// </summary>
      public double ToInter(DateTime dt)
      {
        DateTime start = this.startTime;
        DateTime value = LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<DateTime>(dt, start) ? start : dt;
        DateTime end = this.endTime;
        DateTime clamped = LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<DateTime>(end, value) ? end : value;
        return this.addInter + (clamped - this.startTime).TotalSeconds / (double)this.barSecs3;
      }
      /// <summary>
      /// Reverses ToInter without clamping, so indices outside the range give times before start or
      /// after end. Example: addInter 100, i 130 and barSecs 60 give start plus 1800 seconds.
      /// </summary>
      public DateTime ToTime(double i)
      {
        return this.startTime.AddSeconds((i - this.addInter) * (double)this.barSecs3);
      }
      /// <summary>
      /// Number of bars between start and end; it is fractional when the span is not a whole
      /// multiple of barSecs.
      /// </summary>
      public double RangeInter
      {
        get
        {
          return (this.endTime - this.startTime).TotalSeconds / (double)this.barSecs3;
        }
      }
      /// <summary>
      /// Inclusive at both ends. A NaN index gives false.
      /// </summary>
      public bool MatchInter(double i)
      {
        return (i >= this.addInter) ? (i <= this.addInter + this.RangeInter) : false;
      }
      public override string ToString()
      {
        return "From=" + this.fromTime.ToString() + ",Start=" + this.startTime.ToString() + ",End=" + this.endTime.ToString() + ",To=" + this.toTime.ToString() + "\r\nAddInter=" + this.addInter.ToString() + ",BarSecs=" + this.barSecs3.ToString();
      }
      /// <summary>
      /// Here a NaN addInter on both sides counts as equal.
      /// </summary>
      public bool Equals(MapperLib.SessionRange obj)
      {
        if (obj != null)
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.fromTime, obj.fromTime)
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.toTime, obj.toTime)
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.startTime, obj.startTime)
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.endTime, obj.endTime)
            && ((double.IsNaN(this.addInter) && double.IsNaN(obj.addInter)) || this.addInter == obj.addInter)
            && this.barSecs3 == obj.barSecs3;
        return false;
      }
      public sealed override bool Equals(object obj)
      {
        MapperLib.SessionRange that = obj as MapperLib.SessionRange;
        if (that != null)
          return this.Equals(that);
        else
          return false;
      }
    }
    /// <summary>
    /// Picks the match whose start needs no day shift. It anchors every range other than the one
    /// containing dt.
    /// </summary>
    internal class IsSameDayMatch : FSharpFunc<MapperLibInner.SEFTMatch, bool>
    {
      internal IsSameDayMatch()
      {
      }
      public override bool Invoke(MapperLibInner.SEFTMatch sm)
      {
        return sm.startAddDay == 0;
      }
    }
    /// <summary>
    /// Builds one SessionRange per SEFT entry around a fixed time dt and the entry and match
    /// already found for that time.
    /// </summary>
    internal class SessionRangeMapper : FSharpFunc<Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>>, MapperLib.SessionRange>
    {
      public DateTime dt;
      public MapperLibInner.SEFTMatch sessionMatch;
      public MapperLibInner.SEFT seft;
      internal SessionRangeMapper(DateTime dt, MapperLibInner.SEFTMatch sessionMatch, MapperLibInner.SEFT seft)
      {
        this.dt = dt;
        this.sessionMatch = sessionMatch;
        this.seft = seft;
      }
      public override MapperLib.SessionRange Invoke(Tuple<MapperLibInner.SEFT, FSharpList<MapperLibInner.SEFTMatch>> tupledArg)
      {
        MapperLibInner.SEFT sft = tupledArg.Item1;
        FSharpList<MapperLibInner.SEFTMatch> sms = tupledArg.Item2;
        Tuple<MapperLibInner.SEFT, MapperLibInner.SEFTMatch, DateTime> resolved;
        // The entry found for dt uses dt itself as its anchor. Every other entry is anchored on
        // dt's date shifted by the found match's startAddDay, at that entry's start hour and
        // minute with zero seconds.
        if (this.seft.Equals(sft, LanguagePrimitives.GenericEqualityComparer))
          resolved = new Tuple<MapperLibInner.SEFT, MapperLibInner.SEFTMatch, DateTime>(this.seft, this.sessionMatch, this.dt);
        else
        {
          DateTime ymd = this.dt.AddDays((double)this.sessionMatch.startAddDay);
          FSharpFunc<MapperLibInner.SEFTMatch, bool> func = new MapperLib.IsSameDayMatch();
          Tuple<int, int, int> toHMSResult = MapperLibInner.toHMS(sft.startSec);
          int minute = toHMSResult.Item2;
          int hour = toHMSResult.Item1;
          // ListModule.Find throws KeyNotFoundException if the entry has no match with a
          // startAddDay of 0.
          resolved = new Tuple<MapperLibInner.SEFT, MapperLibInner.SEFTMatch, DateTime>(sft, ListModule.Find<MapperLibInner.SEFTMatch>(func, sms), new DateTime(ymd.Year, ymd.Month, ymd.Day, hour, minute, 0));
        }
        Tuple<MapperLibInner.SEFT, MapperLibInner.SEFTMatch, DateTime> sftSmdt = resolved;
        return MapperLib.seft_smToSessionRange(sftSmdt.Item1, sftSmdt.Item2, sftSmdt.Item3);
      }
    }
    /// <summary>
    /// Fold step for mergeSRanges that keeps only the list from mergeSRangeToSRanges.
    /// </summary>
    internal class SessionRangeMerger : OptimizedClosures.FSharpFunc<FSharpList<MapperLib.SessionRange>, MapperLib.SessionRange, FSharpList<MapperLib.SessionRange>>
    {
      internal SessionRangeMerger()
      {
      }
      public override FSharpList<MapperLib.SessionRange> Invoke(FSharpList<MapperLib.SessionRange> acc, MapperLib.SessionRange v)
      {
        return MapperLib.mergeSRangeToSRanges(acc, v).Item1;
      }
    }
    internal partial class SessionRangeStartKey : FSharpFunc<MapperLib.SessionRange, DateTime>
    {
      internal SessionRangeStartKey()
      {
      }
      /// <summary>
      /// Sort key for mergeSRanges, so ranges are folded in order of startTime.
      /// </summary>
      public override DateTime Invoke(MapperLib.SessionRange r)
      {
        return r.startTime;
      }
    }
    internal class SessionMerger : OptimizedClosures.FSharpFunc<FSharpList<BaseTypes.Session>, BaseTypes.Session, FSharpList<BaseTypes.Session>>
    {
      internal SessionMerger()
      {
      }
      /// <summary>
      /// Fold step for mergeSessions, delegating each session to mergeSessionToSessions.
      /// </summary>
      public override FSharpList<BaseTypes.Session> Invoke(FSharpList<BaseTypes.Session> sessions, BaseTypes.Session session)
      {
        return MapperLib.mergeSessionToSessions(sessions, session);
      }
    }
    internal partial class SessionStartKey : FSharpFunc<BaseTypes.Session, int>
    {
      internal SessionStartKey()
      {
      }
      public override int Invoke(BaseTypes.Session s)
      {
        // Minutes since midnight.
        return s.hour * 60 + s.minute;
      }
    }
    internal partial class DayStepForward : FSharpFunc<DateTime, DateTime>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool foward;
      internal DayStepForward(bool foward)
      {
        this.foward = foward;
      }
      /// <summary>
      /// Moves one calendar day forward, then adjusts the date with the stored flag.
      /// </summary>
      public override DateTime Invoke(DateTime dt)
      {
        return MapperLibInner.adjustDayOfWeek(this.foward, dt.AddDays(1.0));
      }
    }
    internal partial class DayStepBackward : FSharpFunc<DateTime, DateTime>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool foward;
      internal DayStepBackward(bool foward)
      {
        this.foward = foward;
      }
      /// <summary>
      /// Moves one calendar day back, then adjusts the date with the flag the caller stored, which
      /// is used unchanged.
      /// </summary>
      public override DateTime Invoke(DateTime dt)
      {
        return MapperLibInner.adjustDayOfWeek(this.foward, dt.AddDays(-1.0));
      }
    }
  }
}
