/*
 * Simulates market data for charts. It builds a random-walk history of bars or ticks, hands that
 * history to a data handler, then keeps updating and appending on a timer until stopped. DummyProv
 * is the entry point. Registering a symbol waits 5 ms, then startDummyProv2 or startTickDummyProv
 * seed the history through initialCh or initialTick and start the async loop RunChAsync or
 * RunTickAsync. Each appended bar or tick takes its time from toNextTime, which moves minute bars
 * into trading sessions via ResolveSessionTime. Prices come from noise functions that draw on a
 * shared random source, and bar handlers are also kept on a global list reached through
 * handlerListRef.
 */
namespace Trading.Chart.Proto
{
  using static Trading.Chart.BaseTypes;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Core.CompilerServices;
  using System;
  using System.Diagnostics;
  using Trading.SeriesData;
  using Operators = Microsoft.FSharp.Core.Operators;

  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class DummyProvider
  {
    /// <summary>
    /// Returns the date of dt with the clock set to h:m:s. h, m and s must be valid clock values or
    /// the DateTime constructor throws, and the result's Kind is Unspecified whatever dt's was.
    /// </summary>
    [ReflectedDefinition, CompilationArgumentCounts(new int[] { 1, 3 })]
    public static DateTime dtFrom(DateTime dt, int h, int m, int s)
    {
      return new DateTime(dt.Year, dt.Month, dt.Day, h, m, s);
    }

    /// <summary>
    /// Moves dt to the nearest time that a session covers. sessions is walked from its head, while
    /// orgSessions keeps the full list for the next-day fallback. Each session's start and end are
    /// built on dt's own date. Example with sessions 9:00 for 150 minutes and 12:30 for 150
    /// minutes: 10:00 is kept, 11:45 becomes 12:30, and 15:10 runs past both and becomes 9:00 the
    /// next day.
    /// </summary>
    internal static DateTime ResolveSessionTime(FSharpList<Session> orgSessions, DateTime dt, FSharpList<Session> sessions)
    {
      // An F# list node with a null tail is the empty list, so the loop ends once every session
      // has been tried.
      while (sessions.TailOrNull != null)
      {
        Session session = sessions.HeadOrDefault;
        DateTime start = dtFrom(dt, session.Hour, session.Minute, 0);
        DateTime end = start.AddMinutes((double)session.TotalM);
        // Only the day of month is compared, so a session that runs past midnight gives a
        // different Day and takes the overnight branch.
        if (start.Day == end.Day)
        {
          // dt falls before this session, so the session's opening is the next live time; with
          // sessions listed in start order this is the nearest one.
          if (dt < start)
          {
            return start;
          }
          // Times inside the session, both ends included, are already valid and come back
          // unchanged.
          if (dt >= start && dt <= end)
          {
            return dt;
          }
        }
        else
        {
          // For an overnight session the early-morning tail on dt's date runs from midnight to
          // end's clock time; for example, 21:00 for 360 minutes gives a tail up to 03:00.
          DateTime endOfDay = dtFrom(dt, end.Hour, end.Minute, 0);
          // dt is either in the evening part or in the morning tail of the session.
          if (dt >= start || dt <= endOfDay)
          {
            return dt;
          }
          // Here dt lies between the morning tail and start, so dt < start holds and the session's
          // opening is returned; an overnight session therefore never lets the loop move on.
          if (dt < start)
          {
            return start;
          }
        }
        sessions = sessions.TailOrNull;
      }
      // No session starts later on dt's date, so the answer is the first listed session's start on
      // the next day. orgSessions must not be empty, which adjustToSessionTime ensures.
      DateTime nextDay = dt.AddDays(1.0);
      Session first = orgSessions[0];
      return dtFrom(nextDay, first.Hour, first.Minute, 0);
    }

    /// <summary>
    /// Gives the time of the bar or tick after dt for the given data type. Only minute bars are
    /// pulled into sessions. Day, week and month bars step on the calendar and ticks step 29
    /// seconds, all without session checks. Example: with 5-minute bars and a session ending 11:30,
    /// 11:28 becomes 11:33, which ResolveSessionTime then moves to the next session's start.
    /// </summary>
    [ReflectedDefinition, CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static DateTime toNextTime(FSharpList<Session> sessions, DataType dType, DateTime dt)
    {
      if (dType is DataType.BarMin)
      {
        int minutes = ((DataType.BarMin)dType).Item;
        return adjustToSessionTime(sessions, dt.AddMinutes((double)minutes));
      }
      if (dType is DataType.BarDay)
      {
        int days = ((DataType.BarDay)dType).Item;
        return dt.AddDays((double)days);
      }
      if (dType is DataType.BarWeek)
      {
        int weeks = ((DataType.BarWeek)dType).Item;
        return dt.AddDays((double)weeks * 7.0);
      }
      if (dType is DataType.BarMonth)
      {
        int months = ((DataType.BarMonth)dType).Item;
        return dt.AddMonths(months);
      }
      if (dType.IsTick)
      {
        return dt.AddSeconds(29.0);
      }
      // Data types other than the five handled above are rejected.
      throw new Exception("unknown dataType");
    }

    /// <summary>
    /// Builds the seed history: one bar from startDt and startP, then num - 1 bars, each following
    /// the previous one through ChFoldFunc. The seed bar only serves as the starting state and is
    /// not in the returned list. The list holds num - 1 bars, oldest first, and the second item is
    /// the newest bar, from which the live loop continues. Example with num 3: seed b0, then b1 and
    /// b2, returning ([b1; b2], b2). With num 1 or less the list is empty and the seed comes back
    /// alone.
    /// </summary>
    [ReflectedDefinition, CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1 })]
    public static Tuple<FSharpList<ChDatum>, ChDatum> initialCh(FSharpList<Session> sessions, DataType dType, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF, DateTime startDt, double startP, int num)
    {
      ChDatum last = nextAppCh(sessions, dType, nextChF, pNextChF, startDt, startP);
      // The fold runs once per number in 1..num-1, and those numbers only count steps. Bars are
      // consed onto the front, hence the Reverse below.
      Tuple<FSharpList<ChDatum>, ChDatum> tuple = ListModule.Fold<int, Tuple<FSharpList<ChDatum>, ChDatum>>(new DummyProvider.ChFoldFunc(sessions, dType, nextChF, pNextChF), new Tuple<FSharpList<ChDatum>, ChDatum>(FSharpList<ChDatum>.Empty, last), SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, num - 1))));
      FSharpList<ChDatum> dList = tuple.Item1;
      ChDatum lastDatum = tuple.Item2;
      return new Tuple<FSharpList<ChDatum>, ChDatum>(ListModule.Reverse<ChDatum>(dList), lastDatum);
    }

    /// <summary>
    /// Seeds ticks the same way initialCh seeds bars: num - 1 ticks after a seed tick that is left
    /// out of the list, returned oldest first with the newest tick beside them.
    /// </summary>
    [ReflectedDefinition, CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1 })]
    public static Tuple<FSharpList<TickDatum>, TickDatum> initialTick(FSharpList<Session> sessions, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF, DateTime startDt, double startP, int num)
    {
      TickDatum last = nextAppTick(sessions, nextChF, pNextChF, startDt, startP);
      Tuple<FSharpList<TickDatum>, TickDatum> tuple = ListModule.Fold<int, Tuple<FSharpList<TickDatum>, TickDatum>>(new DummyProvider.TickFoldFunc(sessions, nextChF, pNextChF), new Tuple<FSharpList<TickDatum>, TickDatum>(FSharpList<TickDatum>.Empty, last), SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, num - 1))));
      FSharpList<TickDatum> dList = tuple.Item1;
      TickDatum lastDatum = tuple.Item2;
      return new Tuple<FSharpList<TickDatum>, TickDatum>(ListModule.Reverse<TickDatum>(dList), lastDatum);
    }

    /// <summary>A time moved into the sessions (ResolveSessionTime over the whole list); with no sessions, unchanged.</summary>
    internal static DateTime adjustToSessionTime(FSharpList<Session> sessions, DateTime dt)
    {
      return sessions.IsEmpty ? dt : ResolveSessionTime(sessions, dt, sessions);
    }

    /// <summary>
    /// The bar after one closing at lastP at lastDt: it opens at lastP, closes nextChF() away
    /// (a step of -0.5 to 0.5 per 100 drawn), and its high and low lie a hundredth of pNextChF()
    /// beyond the body, which also gives its volume.
    /// </summary>
    internal static ChDatum nextAppCh(FSharpList<Session> sessions, DataType dType, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF, DateTime lastDt, double lastP)
    {
      DateTime t = toNextTime(sessions, dType, lastDt);
      // Close is floored at 0.01, so a run of down steps can never take the price to zero or
      // below.
      double open = lastP, close = Math.Max(0.01, lastP + nextChF.Invoke(null) / 100.0);
      double p = pNextChF.Invoke(null);
      // Worked example: lastP 100, nextChF 20 and pNextChF 110 give close 100.2, high 101.3, low
      // 98.9, volume 1100 and vwap 100.1. The same time fills both time fields and the last two
      // values start at 0.
      return new ChDatum(t, t, DatumType.Real, open, Math.Max(open, close) + p / 100.0, Math.Max(0.01, Math.Min(open, close) - p / 100.0), close, p * 10.0, (open + close) / 2.0, 0.0, 0.0);
    }

    /// <summary>The newest bar moved on within its period: a new close, high and low widened to it, more volume.</summary>
    internal static ChDatum nextUpdCh(FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF, ChDatum lastD)
    {
      // Open, the bar's own time, vwap and the last two values carry over, while the second time
      // field becomes the wall-clock time of this update. Volume grows by one pNextChF draw, which
      // is 50 to 150 with Offset100Noise.
      double close = Math.Max(0.01, lastD.close + nextChF.Invoke(null) / 100.0);
      return new ChDatum(lastD.datumTime, DateTime.Now, DatumType.Real, lastD.open, Math.Max(lastD.high, close), Math.Min(lastD.low, close), close, lastD.volume + pNextChF.Invoke(null), lastD.vwap, lastD.marginBuying, lastD.marginSelling);
    }

    /// <summary>The tick after one at lastP at lastDt (29 seconds on), its price nextChF() / 100 away.</summary>
    internal static TickDatum nextAppTick(FSharpList<Session> sessions, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF, DateTime lastDt, double lastP)
    {
      // A tick time is always lastDt plus 29 seconds, because toNextTime never applies sessions to
      // ticks, so sessions has no effect here.
      DateTime t = toNextTime(sessions, DataType.Tick, lastDt);
      double price = Math.Max(0.01, lastP + nextChF.Invoke(null) / 100.0);
      return new TickDatum(t, t, DatumType.Real, price, pNextChF.Invoke(null), price);
    }

    /// <summary>Stops a feed's loop when disposed.</summary>
    internal sealed class FeedStopper : IDisposable
    {
      /// <summary>
      /// Cancelling this source stops the async loop it was passed to at its next cancellation
      /// point, such as the Sleep between rounds; cancelling again does nothing further.
      /// </summary>
      internal readonly System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
      void IDisposable.Dispose() { cts.Cancel(); }
    }

    /// <summary>
    /// Starts a bar feed: cnt bars ending now, from startP, go to the handler at once, then the
    /// bar loop runs every interval milliseconds until the result is disposed.
    /// </summary>
    internal static IDisposable startDummyProv2(DataType dType, SessionInfo sessionInfo, int interval, int cnt, double startP, IDataHandler<ChDatum> handler)
    {
      // Sessions are built for today's date. Without session info the list is empty and minute
      // bars are not session-adjusted.
      FSharpList<Session> sessions = sessionInfo == null ? FSharpList<Session>.Empty : ListModule.OfArray(sessionInfo.ToSession(DateTime.Today));
      // The start is cnt days back for every data type. For daily bars with cnt 3 the seed falls
      // two days back and the history holds yesterday's and today's bars. Minute bars instead step
      // by minutes from that midnight, moved into the sessions if there are any.
      DateTime startDt = DateTime.Today.AddDays(-cnt);
      // Price steps come from ZeroCenteredNoise (-50 to 50, so at most 0.5 per bar), and the
      // spread and volume come from Offset100Noise (50 to 150).
      Tuple<FSharpList<ChDatum>, ChDatum> init = initialCh(sessions, dType, new DummyProvider.ZeroCenteredNoise(), new DummyProvider.Offset100Noise(), startDt, startP, cnt);
      // The history reaches the handler before the loop starts, so updates and appends always
      // follow it.
      handler.OnInitial(ArrayModule.OfList(init.Item1));
      DummyProvider.FeedStopper stopper = new DummyProvider.FeedStopper();
      // The loop starts from the newest history bar with update counter 0 and runs until the
      // stopper's token is cancelled.
      FSharpAsync.Start(RunChAsync(dType, interval, handler, sessions, init.Item2, 0), FSharpOption<System.Threading.CancellationToken>.Some(stopper.cts.Token));
      return stopper;
    }

    /// <summary>Starts a tick feed like startDummyProv2, from price 100.</summary>
    internal static IDisposable startTickDummyProv(int interval, int cnt, IDataHandler<TickDatum> handler)
    {
      FSharpList<Session> sessions = FSharpList<Session>.Empty;
      // Ticks are 29 seconds apart, so starting 29 × cnt seconds back puts the last seeded tick at
      // about the moment of the call; with cnt 10 the start is 290 seconds ago.
      Tuple<FSharpList<TickDatum>, TickDatum> init = initialTick(sessions, new DummyProvider.ZeroCenteredNoise(), new DummyProvider.Offset100Noise(), DateTime.Now.AddSeconds(-29.0 * cnt), 100.0, cnt);
      handler.OnInitial(ArrayModule.OfList(init.Item1));
      DummyProvider.FeedStopper stopper = new DummyProvider.FeedStopper();
      FSharpAsync.Start(RunTickAsync(interval, handler, sessions, init.Item2, 0), FSharpOption<System.Threading.CancellationToken>.Some(stopper.cts.Token));
      return stopper;
    }

    /// <summary>
    /// Builds one round of the bar loop as a delayed async: sleep interval milliseconds, then let
    /// UpdateLoopStep act on lastD with counter i. Nothing runs until the async is started. Each
    /// round builds the next one through AppendChClosure, which calls back here.
    /// </summary>
    internal static FSharpAsync<Unit> RunChAsync(DataType dType, int interval, IDataHandler<ChDatum> handler, FSharpList<Session> sessions, ChDatum lastD, int i)
    {
      FSharpFunc<ChDatum, FSharpFunc<int, FSharpAsync<Unit>>> loop = new DummyProvider.AppendChClosure(dType, interval, handler, sessions);
      FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.SleepThenStep(dType, interval, handler, sessions, lastD, i, loop);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(arg);
    }

    /// <summary>
    /// Builds one round of the tick loop: sleep, append a tick, then build the next round from that
    /// tick.
    /// </summary>
    internal static FSharpAsync<Unit> RunTickAsync(int interval, IDataHandler<TickDatum> handler, FSharpList<Session> sessions, TickDatum lastD, int i)
    {
      FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.TickSleepLoop(interval, handler, sessions, lastD);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(arg);
    }

    /// <summary>
    /// Exposes the shared ref cell of bar handlers from App.Charting.GlobalState. Every read gets
    /// the same cell, so assigning contents changes the list for every user of that state.
    /// </summary>
    [ReflectedDefinition]
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpRef<FSharpList<IDataHandler<ChDatum>>> handlerListRef
    {
      get
      {
        return App.Charting.GlobalState.handlers;
      }
    }

    /// <summary>
    /// Shared ref cell whose contents give the history size for each new feed. It is read when a
    /// feed starts, after the start delay, not when the symbol is registered.
    /// </summary>
    [ReflectedDefinition]
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpRef<int> initCnt
    {
      get
      {
        return App.Charting.GlobalState.maxCount;
      }
    }

    /// <summary>
    /// The second half of the curried fold step. It holds the state taken by ChFoldFunc and ignores
    /// the counter it is applied to.
    /// </summary>
    internal class ChAppendStep : FSharpFunc<int, Tuple<FSharpList<ChDatum>, ChDatum>>
    {
      public FSharpList<Session> sessions;

      public DataType dType;

      public FSharpFunc<Unit, double> nextChF;

      public FSharpFunc<Unit, double> pNextChF;

      public FSharpList<ChDatum> dList;

      public ChDatum last;

      internal ChAppendStep(FSharpList<Session> sessions, DataType dType, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF, FSharpList<ChDatum> dList, ChDatum last)
      {
        this.sessions = sessions;
        this.dType = dType;
        this.nextChF = nextChF;
        this.pNextChF = pNextChF;
        this.dList = dList;
        this.last = last;
      }

      public override Tuple<FSharpList<ChDatum>, ChDatum> Invoke(int _arg1)
      {
        // Each bar follows the time and close of the previous one, so the seed history is one
        // continuous walk.
        ChDatum chDatum = nextAppCh(sessions, dType, nextChF, pNextChF, last.DatumTime, last.Close);
        return new Tuple<FSharpList<ChDatum>, ChDatum>(FSharpList<ChDatum>.Cons(chDatum, dList), chDatum);
      }
    }

    /// <summary>
    /// Folder for initialCh: applied to the state (bars so far, newest bar), it returns a
    /// ChAppendStep bound to that state.
    /// </summary>
    internal class ChFoldFunc : FSharpFunc<Tuple<FSharpList<ChDatum>, ChDatum>, FSharpFunc<int, Tuple<FSharpList<ChDatum>, ChDatum>>>
    {
      public FSharpList<Session> sessions;

      public DataType dType;

      public FSharpFunc<Unit, double> nextChF;

      public FSharpFunc<Unit, double> pNextChF;

      internal ChFoldFunc(FSharpList<Session> sessions, DataType dType, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF)
      {
        this.sessions = sessions;
        this.dType = dType;
        this.nextChF = nextChF;
        this.pNextChF = pNextChF;
      }

      public override FSharpFunc<int, Tuple<FSharpList<ChDatum>, ChDatum>> Invoke(Tuple<FSharpList<ChDatum>, ChDatum> tupledArg)
      {
        FSharpList<ChDatum> dList = tupledArg.Item1;
        ChDatum last = tupledArg.Item2;
        return new DummyProvider.ChAppendStep(sessions, dType, nextChF, pNextChF, dList, last);
      }
    }

    /// <summary>
    /// Tick counterpart of ChAppendStep: ignores the counter and adds one tick after last.
    /// </summary>
    internal class TickAppendStep : FSharpFunc<int, Tuple<FSharpList<TickDatum>, TickDatum>>
    {
      public FSharpList<Session> sessions;

      public FSharpFunc<Unit, double> nextChF;

      public FSharpFunc<Unit, double> pNextChF;

      public FSharpList<TickDatum> dList;

      public TickDatum last;

      internal TickAppendStep(FSharpList<Session> sessions, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF, FSharpList<TickDatum> dList, TickDatum last)
      {
        this.sessions = sessions;
        this.nextChF = nextChF;
        this.pNextChF = pNextChF;
        this.dList = dList;
        this.last = last;
      }

      public override Tuple<FSharpList<TickDatum>, TickDatum> Invoke(int _arg1)
      {
        // Each tick follows the previous tick's time and price.
        TickDatum tickDatum = nextAppTick(sessions, nextChF, pNextChF, last.DatumTime, last.Price);
        return new Tuple<FSharpList<TickDatum>, TickDatum>(FSharpList<TickDatum>.Cons(tickDatum, dList), tickDatum);
      }
    }

    /// <summary>
    /// Folder for initialTick: turns the state (ticks so far, newest tick) into a TickAppendStep
    /// bound to it.
    /// </summary>
    internal class TickFoldFunc : FSharpFunc<Tuple<FSharpList<TickDatum>, TickDatum>, FSharpFunc<int, Tuple<FSharpList<TickDatum>, TickDatum>>>
    {
      public FSharpList<Session> sessions;

      public FSharpFunc<Unit, double> nextChF;

      public FSharpFunc<Unit, double> pNextChF;

      internal TickFoldFunc(FSharpList<Session> sessions, FSharpFunc<Unit, double> nextChF, FSharpFunc<Unit, double> pNextChF)
      {
        this.sessions = sessions;
        this.nextChF = nextChF;
        this.pNextChF = pNextChF;
      }

      public override FSharpFunc<int, Tuple<FSharpList<TickDatum>, TickDatum>> Invoke(Tuple<FSharpList<TickDatum>, TickDatum> tupledArg)
      {
        FSharpList<TickDatum> dList = tupledArg.Item1;
        TickDatum last = tupledArg.Item2;
        return new DummyProvider.TickAppendStep(sessions, nextChF, pNextChF, dList, last);
      }
    }

    /// <summary>
    /// A uniform draw from the shared random source. For NextDouble values in [0, 1) it lies in
    /// [-50, 50), and divided by 100 in nextAppCh it moves the price by at most 0.5.
    /// </summary>
    internal class ZeroCenteredNoise : FSharpFunc<Unit, double>
    {
      internal ZeroCenteredNoise()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0;
      }
    }

    internal partial class EmptyStepFunc : FSharpFunc<Unit, double>
    {
      internal EmptyStepFunc()
      {
      }

      /// <summary>A step that leaves the price where it is.</summary>
      public override double Invoke(Unit a)
      {
        return 0.0;
      }
    }

    /// <summary>
    /// Two-argument re-entry into the bar loop, used by UpdateLoopStep. Applied to a bar and a
    /// counter, it builds the next round through RunChAsync with the feed's fixed settings.
    /// </summary>
    internal class AppendChClosure : OptimizedClosures.FSharpFunc<ChDatum, int, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DataType dType;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int interval;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IDataHandler<ChDatum> handler;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpList<Session> sessions;

      internal AppendChClosure(DataType dType, int interval, IDataHandler<ChDatum> handler, FSharpList<Session> sessions)
      {
        this.dType = dType;
        this.interval = interval;
        this.handler = handler;
        this.sessions = sessions;
      }

      public override FSharpAsync<Unit> Invoke(ChDatum lastD, int i)
      {
        return DummyProvider.RunChAsync(dType, interval, handler, sessions, lastD, i);
      }
    }

    /// <summary>
    /// The same zero-centred draw as ZeroCenteredNoise, used for the close step in updates.
    /// </summary>
    internal class ZeroCenteredNoiseAlt : FSharpFunc<Unit, double>
    {
      internal ZeroCenteredNoiseAlt()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0;
      }
    }

    /// <summary>
    /// The zero-centred draw shifted by 100, giving [50, 150). nextAppCh takes it as the spread
    /// source and the volume, and nextUpdCh as the volume added.
    /// </summary>
    internal class Offset100Noise : FSharpFunc<Unit, double>
    {
      internal Offset100Noise()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0 + 100.0;
      }
    }

    /// <summary>
    /// The same zero-centred draw, used for the close step of bars appended in the live loop.
    /// </summary>
    internal class ZeroCenteredNoiseD : FSharpFunc<Unit, double>
    {
      internal ZeroCenteredNoiseD()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0;
      }
    }

    /// <summary>
    /// The same [50, 150) draw as Offset100Noise, used for the spread and volume of bars appended
    /// in the live loop.
    /// </summary>
    internal class Offset100NoiseAlt : FSharpFunc<Unit, double>
    {
      internal Offset100NoiseAlt()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0 + 100.0;
      }
    }

    /// <summary>
    /// The body of a bar-loop round, run after the sleep. Counters 0 to 3 update the newest bar and
    /// continue with counter + 1. Counter 4 appends a new bar and starts over at 0. Each bar
    /// therefore gets four updates and a new bar arrives every fifth interval; with interval 1000
    /// that is one bar per 5 seconds.
    /// </summary>
    internal class UpdateLoopStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DataType dType;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int interval;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IDataHandler<ChDatum> handler;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpList<Session> sessions;

      public ChDatum lastD;

      public int i;

      public FSharpFunc<ChDatum, FSharpFunc<int, FSharpAsync<Unit>>> loop;

      internal UpdateLoopStep(DataType dType, int interval, IDataHandler<ChDatum> handler, FSharpList<Session> sessions, ChDatum lastD, int i, FSharpFunc<ChDatum, FSharpFunc<int, FSharpAsync<Unit>>> loop)
      {
        this.dType = dType;
        this.interval = interval;
        this.handler = handler;
        this.sessions = sessions;
        this.lastD = lastD;
        this.i = i;
        this.loop = loop;
      }

      public override FSharpAsync<Unit> Invoke(Unit _arg1)
      {
        if (i < 4)
        {
          ChDatum datum = nextUpdCh(new DummyProvider.ZeroCenteredNoiseAlt(), new DummyProvider.Offset100Noise(), lastD);
          handler.OnUpdate(datum);
          // The updated bar becomes the base for the next round, so changes accumulate across the
          // four updates.
          return loop.Invoke(datum).Invoke(i + 1);
        }
        if (i >= 4)
        {
          // The new bar opens at the updated bar's close, and its time is stepped from
          // lastD.DatumTime by toNextTime rather than taken from the wall clock.
          ChDatum chDatum = nextAppCh(sessions, dType, new DummyProvider.ZeroCenteredNoiseD(), new DummyProvider.Offset100NoiseAlt(), lastD.DatumTime, lastD.Close);
          handler.OnAppend(chDatum);
          return DummyProvider.RunChAsync(dType, interval, handler, sessions, chDatum, 0);
        }
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Unit>(null);
      }
    }

    /// <summary>
    /// Starts a bar-loop round: sleeps interval milliseconds, then binds to UpdateLoopStep with the
    /// same state.
    /// </summary>
    internal class SleepThenStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DataType dType;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int interval;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IDataHandler<ChDatum> handler;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpList<Session> sessions;

      public ChDatum lastD;

      public int i;

      public FSharpFunc<ChDatum, FSharpFunc<int, FSharpAsync<Unit>>> loop;

      internal SleepThenStep(DataType dType, int interval, IDataHandler<ChDatum> handler, FSharpList<Session> sessions, ChDatum lastD, int i, FSharpFunc<ChDatum, FSharpFunc<int, FSharpAsync<Unit>>> loop)
      {
        this.dType = dType;
        this.interval = interval;
        this.handler = handler;
        this.sessions = sessions;
        this.lastD = lastD;
        this.i = i;
        this.loop = loop;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> gen_sleep_1 = FSharpAsync.Sleep(interval);
        FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.UpdateLoopStep(dType, interval, handler, sessions, lastD, i, loop);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(gen_sleep_1, arg);
      }
    }

    /// <summary>
    /// The same zero-centred draw as ZeroCenteredNoise.
    /// </summary>
    internal class ZeroCenteredNoiseB : FSharpFunc<Unit, double>
    {
      internal ZeroCenteredNoiseB()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0;
      }
    }

    internal partial class EmptyStepFuncB : FSharpFunc<Unit, double>
    {
      internal EmptyStepFuncB()
      {
      }

      /// <summary>A step that leaves the price where it is.</summary>
      public override double Invoke(Unit a)
      {
        return 0.0;
      }
    }

    /// <summary>
    /// Price step for live ticks, in [-50, 50) like ZeroCenteredNoise.
    /// </summary>
    internal class ZeroCenteredNoiseC : FSharpFunc<Unit, double>
    {
      internal ZeroCenteredNoiseC()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0;
      }
    }

    /// <summary>
    /// The [50, 150) draw passed along with each live tick.
    /// </summary>
    internal class Offset100NoiseB : FSharpFunc<Unit, double>
    {
      internal Offset100NoiseB()
      {
      }

      public override double Invoke(Unit a)
      {
        return (Common.SharedRandom.NextDouble() - 0.5) * 100.0 + 100.0;
      }
    }

    /// <summary>
    /// The body of a tick round after the sleep. It appends one tick that follows lastD's time and
    /// price, hands it to the handler, then returns the next round, so each interval adds exactly
    /// one tick.
    /// </summary>
    internal class TickAppendLoop : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int interval;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IDataHandler<TickDatum> handler;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpList<Session> sessions;

      public TickDatum lastD;

      internal TickAppendLoop(int interval, IDataHandler<TickDatum> handler, FSharpList<Session> sessions, TickDatum lastD)
      {
        this.interval = interval;
        this.handler = handler;
        this.sessions = sessions;
        this.lastD = lastD;
      }

      public override FSharpAsync<Unit> Invoke(Unit _arg1)
      {
        TickDatum tickDatum = nextAppTick(sessions, new DummyProvider.ZeroCenteredNoiseC(), new DummyProvider.Offset100NoiseB(), lastD.DatumTime, lastD.Price);
        handler.OnAppend(tickDatum);
        return DummyProvider.RunTickAsync(interval, handler, sessions, tickDatum, 0);
      }
    }

    /// <summary>
    /// Starts a tick round: sleeps interval milliseconds, then binds to TickAppendLoop with the
    /// same last tick.
    /// </summary>
    internal class TickSleepLoop : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int interval;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IDataHandler<TickDatum> handler;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpList<Session> sessions;

      public TickDatum lastD;

      internal TickSleepLoop(int interval, IDataHandler<TickDatum> handler, FSharpList<Session> sessions, TickDatum lastD)
      {
        this.interval = interval;
        this.handler = handler;
        this.sessions = sessions;
        this.lastD = lastD;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> gen_sleep_1 = FSharpAsync.Sleep(interval);
        FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.TickAppendLoop(interval, handler, sessions, lastD);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(gen_sleep_1, arg);
      }
    }

    /// <summary>
    /// Provider that serves simulated bars and ticks for any symbol. Bar registrations join the
    /// shared handler list and a per-instance map. Both bar and tick registrations start their own
    /// feed after a short delay, using this provider's interval; bars start from its start price,
    /// while ticks always start from 100.
    /// </summary>
    [ReflectedDefinition, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class DummyProv : ISeriesDataProvider<SymbolInfo>
    {
      internal int interval;

      internal double startPrice;

      /// <summary>A feed that moves every interval milliseconds, starting from startPrice.</summary>
      public DummyProv(int interval, double startPrice)
      {
        this.interval = interval;
        this.startPrice = startPrice;
      }

      /// <summary>
      /// Keyed by reference identity, so only the same SymbolInfo instance that was registered
      /// finds its handler; registering that instance again replaces the mapped handler.
      /// </summary>
      internal readonly System.Collections.Generic.Dictionary<SymbolInfo, IDataHandler<ChDatum>> _chHandlers = new System.Collections.Generic.Dictionary<SymbolInfo, IDataHandler<ChDatum>>(HashIdentity.Reference<SymbolInfo>());

      /// <summary>Takes the symbol's handler off the shared list, so shared updates no longer reach it.</summary>
      void ISeriesDataProvider<SymbolInfo>.UnRegistCh(SymbolInfo sInfo)
      {
        IDataHandler<ChDatum> h;
        // Symbols never registered, or already removed, are ignored.
        if (!_chHandlers.TryGetValue(sInfo, out h)) return;
        _chHandlers.Remove(sInfo);
        // The handler is removed by reference, which drops every occurrence of it from the shared
        // list.
        DummyProvider.handlerListRef.contents = ListModule.Filter<IDataHandler<ChDatum>>(FSharpFunc<IDataHandler<ChDatum>, bool>.FromConverter(x => !object.ReferenceEquals(x, h)), DummyProvider.handlerListRef.contents);
      }

      void ISeriesDataProvider<SymbolInfo>.UnRegistTick(SymbolInfo sInfo)
      {
      }

      void ISeriesDataProvider<SymbolInfo>.RegistCh(SymbolInfo sInfo, IDataHandler<ChDatum> dHandler)
      {
        // The handler goes to the front of the shared list before its feed exists, so it is
        // already on the list when its history arrives.
        DummyProvider.handlerListRef.contents = FSharpList<IDataHandler<ChDatum>>.Cons(dHandler, DummyProvider.handlerListRef.contents);
        _chHandlers[sInfo] = dHandler;
        FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.ChDelayedStart(this, sInfo, dHandler);
        FSharpAsync<Unit> gen_startDummyProv_1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(arg);
        // StartImmediate runs on the calling thread only until the 5 ms sleep, so registration
        // returns without waiting for the history to be built.
        FSharpAsync.StartImmediate(gen_startDummyProv_1, null);
      }

      void ISeriesDataProvider<SymbolInfo>.RegistTick(SymbolInfo sInfo, IDataHandler<TickDatum> dHandler)
      {
        // The symbol is not used: every tick feed is the same simulated series, and its handler is
        // not added to the shared list.
        FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.TickDelayedStart(this, dHandler);
        FSharpAsync<Unit> gen_startDummyProv_2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(arg);
        FSharpAsync.StartImmediate(gen_startDummyProv_2, null);
      }
    }

    internal partial class ChDummyStart : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public DummyProvider.DummyProv @this;

      public SymbolInfo sInfo;

      public IDataHandler<ChDatum> dHandler;

      internal ChDummyStart(DummyProvider.DummyProv @this, SymbolInfo sInfo, IDataHandler<ChDatum> dHandler)
      {
        this.@this = @this;
        this.sInfo = sInfo;
        this.dHandler = dHandler;
      }

      /// <summary>
      /// Runs after the delay. It builds and starts the feed for the symbol's data type and
      /// sessions, reading initCnt at this point, and completes at once while the feed keeps
      /// running on its own.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit _arg1)
      {
        IDisposable dummyProv = DummyProvider.startDummyProv2(sInfo.dType, sInfo.sessionInfo, this.@this.interval, DummyProvider.initCnt.contents, this.@this.startPrice, dHandler);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    internal partial class ChDelayedStart : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public DummyProvider.DummyProv @this;

      public SymbolInfo sInfo;

      public IDataHandler<ChDatum> dHandler;

      internal ChDelayedStart(DummyProvider.DummyProv @this, SymbolInfo sInfo, IDataHandler<ChDatum> dHandler)
      {
        this.@this = @this;
        this.sInfo = sInfo;
        this.dHandler = dHandler;
      }

      /// <summary>
      /// Adds the 5 ms pause before ChDummyStart builds the bar feed.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> gen_sleep_1 = FSharpAsync.Sleep(5);
        FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.ChDummyStart(this.@this, sInfo, dHandler);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(gen_sleep_1, arg);
      }
    }

    internal partial class TickDummyStart : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public DummyProvider.DummyProv @this;

      public IDataHandler<TickDatum> dHandler;

      internal TickDummyStart(DummyProvider.DummyProv @this, IDataHandler<TickDatum> dHandler)
      {
        this.@this = @this;
        this.dHandler = dHandler;
      }

      /// <summary>
      /// Starts the tick feed with this provider's interval and initCnt's current size, then
      /// completes at once.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit _arg2)
      {
        IDisposable dummyProv = DummyProvider.startTickDummyProv(this.@this.interval, DummyProvider.initCnt.contents, dHandler);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    internal partial class TickDelayedStart : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public DummyProvider.DummyProv @this;

      public IDataHandler<TickDatum> dHandler;

      internal TickDelayedStart(DummyProvider.DummyProv @this, IDataHandler<TickDatum> dHandler)
      {
        this.@this = @this;
        this.dHandler = dHandler;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Adds the 5 ms pause before TickDummyStart builds the tick feed.
        FSharpAsync<Unit> gen_sleep_2 = FSharpAsync.Sleep(5);
        FSharpFunc<Unit, FSharpAsync<Unit>> arg = new DummyProvider.TickDummyStart(this.@this, dHandler);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(gen_sleep_2, arg);
      }
    }
  }
}
