using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
  public partial class FixTimeMapper
  {
    /// <summary>Position to time over all stored ranges, newest first.</summary>
    internal Tuple<DateTime, double> convToTimeN(double i)
    {
      return MapperLib.toTimeN(ListModule.Collect<Tuple<int, FSharpList<MapperLib.SessionRange>>, MapperLib.SessionRange>(FSharpFunc<Tuple<int, FSharpList<MapperLib.SessionRange>>, FSharpList<MapperLib.SessionRange>>.FromConverter(x => x.Item2), this._rDaySRangesList), i);
    }
  }
}

namespace Trading.Chart
{
  using System.Collections.Generic;
  using App.Charting;
  using SessionRange = MapperLib.SessionRange;

  public static partial class MapperLib
  {
    /// <summary>
    /// destDt as (baseDt, bars from baseDt to destDt in session time): whole trading days count
    /// the sessions' total bars, and the part within a day comes from each time's place in its
    /// sessions.
    /// </summary>
    public static Tuple<DateTime, double> toTimeNFromBase(DateTime baseDt, DateTime destDt, SEFTN seftn)
    {
      Tuple<DateTime, double> b = seftn.ToDateN(baseDt);
      Tuple<DateTime, double> d = seftn.ToDateN(destDt);
      int days = MapperLibInner.dateDiff(b.Item1, d.Item1);
      return new Tuple<DateTime, double>(baseDt, (double)days * seftn.TotalSecs / seftn.BarSecs + d.Item2 - b.Item2);
    }
  }

  public static partial class IndMap
  {
    public partial class DateIndexStore
    {
      public DateIndexStore()
      {
        this._dIntList = new MisaNo.SeriesData.AppendArray<int>();
      }
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class DateTimeMapperLib
  {
    /// <summary>What recording one time's session did to a node's ranges.</summary>
    public abstract class SetSRangeResult
    {
      /// <summary>A range after all earlier ones was added.</summary>
      public sealed class AddNew : SetSRangeResult
      {
        internal readonly SessionRange _sRange;

        public AddNew(SessionRange sRange)
        {
          this._sRange = sRange;
        }
      }

      /// <summary>A range before the newest one was added, so the order changed.</summary>
      public sealed class _OrderChanged : SetSRangeResult
      {
      }

      /// <summary>The time's range was already there.</summary>
      public sealed class _Exist : SetSRangeResult
      {
      }
    }

    /// <summary>The sessions of one data node and the session ranges of the times it has seen, newest first.</summary>
    public class NodeSessionInfoSet
    {
      internal FSharpFunc<DateTime, BaseTypes.Session[]> _dtToSessions;
      internal int _barSecs;
      internal FSharpList<SessionRange> _sRangeList = FSharpList<SessionRange>.Empty;

      public NodeSessionInfoSet(FSharpFunc<DateTime, BaseTypes.Session[]> dtToSessions, int barSecs)
      {
        this._dtToSessions = dtToSessions;
        this._barSecs = barSecs;
      }

      internal MapperLib.SEFTN toSEFTN(DateTime dt)
      {
        return MapperLib.SEFTN.Create(_dtToSessions.Invoke(dt), _barSecs);
      }

      internal SetSRangeResult setSRange(DateTime dt)
      {
        foreach (SessionRange r in _sRangeList)
        {
          if (MapperLib.matchToSRange(dt, r))
            return new SetSRangeResult._Exist();
        }
        SessionRange found = null;
        foreach (SessionRange r in MapperLib.toAllSessionRanges(toSEFTN(dt), dt))
        {
          if (MapperLib.matchToSRange(dt, r))
            found = r;
        }
        if (found == null)
          return new SetSRangeResult._Exist();
        SessionRange sRange = new SessionRange(found.fromTime, found.toTime, found.startTime, found.endTime, 0.0, _barSecs);
        bool inOrder = _sRangeList.TailOrNull == null || _sRangeList.HeadOrDefault.endTime <= sRange.startTime;
        _sRangeList = inOrder ? FSharpList<SessionRange>.Cons(sRange, _sRangeList) : ListModule.Reverse(ListModule.SortBy(FSharpFunc<SessionRange, DateTime>.FromConverter(r => r.startTime), FSharpList<SessionRange>.Cons(sRange, _sRangeList)));
        if (inOrder)
          return new SetSRangeResult.AddNew(sRange);
        return new SetSRangeResult._OrderChanged();
      }
    }

    /// <summary>The session lookup of a node's SessionInfo for a bar type.</summary>
    internal static NodeSessionInfoSet toNodeSessionInfoSet(BaseTypes.SessionInfo sessionInfo, BaseTypes.DataType barType)
    {
      return new NodeSessionInfoSet(new TimeMapperHelpers.SessionInfoToSessionFunc(sessionInfo), MapperLib.toBarSecs(barType));
    }
  }

  /// <summary>
  /// Maps times of second and minute bars to x positions: the sessions of every node's times are
  /// merged into one list of ranges, newest first, whose bars are numbered without the gaps between
  /// sessions.
  /// </summary>
  public class InTheDayTimeMapper : ITSTimeMapper, IAbXInterMapper
  {
    internal FSharpList<SessionRange> _sRangeList = FSharpList<SessionRange>.Empty;
    internal Dictionary<int, DateTimeMapperLib.NodeSessionInfoSet> _idToNSInfoSet = new Dictionary<int, DateTimeMapperLib.NodeSessionInfoSet>();
    internal FSharpFunc<DateTime, double> _toInter = new TimeMapperHelpers.ZeroInterFunc();
    internal FSharpFunc<double, Tuple<DateTime, double>> _toTimeN = new TimeMapperHelpers.DefaultTimeFromInter();
    internal int _barSecs;
    internal BaseTypes.DataType _barType;
    internal BaseTypes.SessionInfo _sessionInfo;

    public void Init(int count, BaseTypes.DataType dataType, BaseTypes.SessionInfo sessionInfo)
    {
      _barType = dataType;
      _barSecs = MapperLib.toBarSecs(dataType);
      _sessionInfo = sessionInfo;
      _idToNSInfoSet[count] = DateTimeMapperLib.toNodeSessionInfoSet(sessionInfo, dataType);
      reset();
    }

    public void SetTime(int index, DateTime time)
    {
      DateTimeMapperLib.NodeSessionInfoSet nsInfoSet;
      if (_idToNSInfoSet.TryGetValue(index, out nsInfoSet))
        new TimeMapperHelpers.MergeSessionRangeFunc { @this = this, dt = time }.Invoke(nsInfoSet);
    }

    public void SetTimeAll(int index, DateTime[] times)
    {
      DateTimeMapperLib.NodeSessionInfoSet nsInfoSet;
      if (_idToNSInfoSet.TryGetValue(index, out nsInfoSet))
        new TimeMapperHelpers.SetRangesForDatesFunc { @this = this, dtArray = times }.Invoke(nsInfoSet);
    }

    public double ToInter(DateTime time)
    {
      return _toInter.Invoke(time);
    }

    public Tuple<DateTime, double> ToTimeN(double inter)
    {
      return _toTimeN.Invoke(inter);
    }

    public void Remove(int index)
    {
      _idToNSInfoSet.Remove(index);
      reset();
    }

    public void Reset()
    {
      foreach (DateTimeMapperLib.NodeSessionInfoSet nsInfoSet in _idToNSInfoSet.Values)
        nsInfoSet._sRangeList = FSharpList<SessionRange>.Empty;
      reset();
    }

    public BaseTypes.DataType DataType
    {
      get
      {
        return _barType;
      }
    }

    double IAbXInterMapper.AbToInter(BaseTypes.AbsoluteX abX)
    {
      BaseTypes.AbsoluteX.TimeSeriesAbsoluteX tsAbX = abX as BaseTypes.AbsoluteX.TimeSeriesAbsoluteX;
      if (tsAbX == null)
        throw new Exception("unexpected absoluteX type");
      return MapperLib.inTheDayAbToInter<DateTime>(_toInter, tsAbX.item1, tsAbX.item2, tsAbX.item4, tsAbX.item3, _sessionInfo.ToSession(tsAbX.item1), _barType);
    }

    BaseTypes.AbsoluteX IAbXInterMapper.InterToAb(double i)
    {
      Tuple<DateTime, double> nt = _toTimeN.Invoke(i);
      return BaseTypes.AbsoluteX.NewTSAbX(nt.Item1, nt.Item2, _barType, _sessionInfo == null ? new BaseTypes.Session[] { } : _sessionInfo.ToSession(nt.Item1));
    }

    /// <summary>Rebuilds the merged ranges from every node's ranges, then the converters.</summary>
    internal void reset()
    {
      _sRangeList = MapperLib.mergeSRanges(ListModule.Collect(new TimeMapperHelpers.NodeSessionRangeList(), ListModule.OfSeq(_idToNSInfoSet)));
      initConverter();
    }

    /// <summary>Puts the converters that read the current ranges in place of the ones used before Init.</summary>
    internal void initConverter()
    {
      _toInter = new TimeMapperHelpers.InTheDayToInterFunc { @this = this };
      _toTimeN = new TimeMapperHelpers.InTheDayToTimeFunc { @this = this };
    }

    /// <summary>Without ranges every time is at 0.</summary>
    internal double toInter(DateTime dt)
    {
      if (_sRangeList.TailOrNull == null)
        return 0.0;
      return TimeMapperHelpers.MapTimeAcrossSessions(this, dt, _sRangeList, _sRangeList.HeadOrDefault.startTime);
    }
  }

  /// <summary>Maps dates of day, week and month bars to x positions: one position a stored date.</summary>
  public class OverADayTimeMapper : ITSTimeMapper, IAbXInterMapper
  {
    internal IndMap.DateIndexStore _dToInd = new IndMap.DateIndexStore();
    internal Dictionary<int, FSharpSet<DateTime>> _idToDates = new Dictionary<int, FSharpSet<DateTime>>();
    internal FSharpFunc<DateTime, double> _toInter;
    internal FSharpFunc<double, Tuple<DateTime, double>> _toTimeN;
    internal BaseTypes.DataType _barType;
    internal BaseTypes.SessionInfo _sessionInfo;

    public OverADayTimeMapper()
    {
      _toInter = new TimeMapperHelpers.OverADayToInterFunc { @this = this };
      _toTimeN = new TimeMapperHelpers.OverADayToTimeFunc { @this = this };
    }

    public void Init(int count, BaseTypes.DataType dataType, BaseTypes.SessionInfo sessionInfo)
    {
      _barType = dataType;
      _sessionInfo = sessionInfo;
      _idToDates[count] = SetModule.Empty<DateTime>();
    }

    public void SetTime(int index, DateTime time)
    {
      FSharpSet<DateTime> dates;
      if (_idToDates.TryGetValue(index, out dates))
      {
        _idToDates[index] = dates.Add(time.Date);
        _dToInd.setDate(time);
      }
    }

    public void SetTimeAll(int index, DateTime[] times)
    {
      foreach (DateTime t in times)
        SetTime(index, t);
    }

    public double ToInter(DateTime time)
    {
      return _toInter.Invoke(time);
    }

    public Tuple<DateTime, double> ToTimeN(double inter)
    {
      return _toTimeN.Invoke(inter);
    }

    /// <summary>Drops a node's dates and keeps the dates of the other nodes.</summary>
    public void Remove(int index)
    {
      _idToDates.Remove(index);
      _dToInd.Clear();
      foreach (DateTime d in SetModule.UnionMany(ListModule.Map(new TimeMapperHelpers.NodeSetValueFunc(), ListModule.OfSeq(_idToDates))))
        _dToInd.setDate(d);
    }

    public void Reset()
    {
      foreach (int id in new List<int>(_idToDates.Keys))
        _idToDates[id] = SetModule.Empty<DateTime>();
      _dToInd.Clear();
    }

    public BaseTypes.DataType DataType
    {
      get
      {
        return _barType;
      }
    }

    double IAbXInterMapper.AbToInter(BaseTypes.AbsoluteX abX)
    {
      BaseTypes.AbsoluteX.TimeSeriesAbsoluteX tsAbX = abX as BaseTypes.AbsoluteX.TimeSeriesAbsoluteX;
      if (tsAbX == null)
        throw new Exception("unexpected absoluteX type");
      return MapperLib.overTheDayAbToInter(_toInter, tsAbX.item1, tsAbX.item2, tsAbX.item4, tsAbX.item3, _sessionInfo.ToSession(tsAbX.item1), _barType);
    }

    BaseTypes.AbsoluteX IAbXInterMapper.InterToAb(double i)
    {
      Tuple<DateTime, double> nt = _toTimeN.Invoke(i);
      return BaseTypes.AbsoluteX.NewTSAbX(nt.Item1, nt.Item2, _barType, _sessionInfo == null ? new BaseTypes.Session[] { } : _sessionInfo.ToSession(nt.Item1));
    }

    /// <summary>Bars of _barType from one date to a later one.</summary>
    internal int stepsBetween(DateTime from, DateTime to)
    {
      FSharpFunc<DateTime, DateTime> next = new TimeMapperHelpers.NextDayInclusiveFunc(_barType);
      int n = 0;
      for (DateTime d = from; d < to.Date; d = next.Invoke(d))
        n++;
      return n;
    }

    /// <summary>
    /// A stored date's index; a date between two stored dates lies between their indexes, and one
    /// outside them is counted on in bars of _barType from the nearest.
    /// </summary>
    internal double toInter(DateTime dt)
    {
      IndMap.DTIResult r = _dToInd.DateToIndex(dt);
      IndMap.DTIResult.DTIFound found = r as IndMap.DTIResult.DTIFound;
      if (found != null)
        return found.item2;
      IndMap.DTIResult.DTIBetween between = r as IndMap.DTIResult.DTIBetween;
      if (between != null)
        return between.item2 + (double)(between.item4 - between.item2) * (dt.Date - between.item1).TotalDays / (between.item3 - between.item1).TotalDays;
      IndMap.DTIResult.DTIFuture future = r as IndMap.DTIResult.DTIFuture;
      if (future != null)
        return future.item2 + stepsBetween(future.item1, dt);
      IndMap.DTIResult.DTIPast past = r as IndMap.DTIResult.DTIPast;
      if (past != null)
        return past.item2 - stepsBetween(dt.Date, past.item1);
      return 0.0;
    }

    /// <summary>The date at position i and the part of a bar past it.</summary>
    internal Tuple<DateTime, double> toTimeN(double i)
    {
      IndMap.DTIResult r = _dToInd.NToIndex(i);
      IndMap.DTIResult.DTIFound found = r as IndMap.DTIResult.DTIFound;
      if (found != null)
        return new Tuple<DateTime, double>(found.item1, 0.0);
      IndMap.DTIResult.DTIBetween between = r as IndMap.DTIResult.DTIBetween;
      if (between != null)
        return new Tuple<DateTime, double>(between.item1, i - between.item2);
      IndMap.DTIResult.DTIFuture future = r as IndMap.DTIResult.DTIFuture;
      if (future != null)
      {
        FSharpFunc<DateTime, DateTime> next = new TimeMapperHelpers.NextDayInclusiveFunc(_barType);
        DateTime d = future.item1;
        int n = future.item2;
        for (; n + 1 <= i; n++)
          d = next.Invoke(d);
        return new Tuple<DateTime, double>(d, i - n);
      }
      IndMap.DTIResult.DTIPast past = r as IndMap.DTIResult.DTIPast;
      if (past != null)
      {
        FSharpFunc<DateTime, DateTime> prev = new TimeMapperHelpers.NextDayExclusiveFunc(_barType);
        DateTime d = past.item1;
        int n = past.item2;
        for (; n > i; n--)
          d = prev.Invoke(d);
        return new Tuple<DateTime, double>(d, i - n);
      }
      return new Tuple<DateTime, double>(System.JsOverride.dateTimeMin, 0.0);
    }
  }
}
