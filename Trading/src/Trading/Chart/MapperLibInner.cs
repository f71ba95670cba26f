/*
 * Calendar and time-of-day helpers for chart mapping. Several of them move a date off a weekend,
 * snap it to the Monday of its week or to the first weekday of its month, and convert between
 * DateTime values and seconds since midnight. They also count weekdays between dates and turn a
 * bar data type into a length in seconds using the summed session lengths.
 * sessionsToSEFTMatchBaseList sorts session (start, end) second pairs, picks a pivot value from
 * them and hands both to BuildMatchBaseList, while FindFirstMatch walks a list of SEFT entries for
 * the first window holding a given time. incDays, incWeeks and incMonths step a date and then
 * reapply the matching snap, so results never land on a weekend (days and months) or away from a
 * Monday (weeks).
 */
namespace Trading.Chart
{
    using System;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class MapperLibInner
    {
        /// <summary>
        /// Moves a weekend date to a neighbouring weekday and keeps its time of day. Going forward,
        /// Saturday gains 2 days and Sunday 1, so both reach Monday; going back, Saturday loses 1
        /// and Sunday 2, so both reach Friday. Weekdays come back unchanged.
        /// </summary>
        public static DateTime adjustDayOfWeek(bool foward, DateTime dt)
        {
            DayOfWeek dayOfWeek = dt.DayOfWeek;
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return (!foward)
                        ? dt.AddDays(-2.0)
                        : dt.AddDays(1.0);
                default:
                    switch (dayOfWeek)
                    {
                        case DayOfWeek.Saturday:
                            return (!foward)
                                ? dt.AddDays(-1.0)
                                : dt.AddDays(2.0);
                        default:
                            return dt;
                    }
            }
        }

        /// <summary>
        /// Returns the Monday of dt's week, keeping the time of day. Sunday counts as part of the
        /// following week and moves forward one day, while Tuesday to Saturday move back 1 to 5
        /// days. Monday falls through to the default case unchanged.
        /// </summary>
        public static DateTime adjustToWeekStart(DateTime dt)
        {
            DayOfWeek dayOfWeek = dt.DayOfWeek;
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return dt.AddDays(1.0);
                default:
                    switch (dayOfWeek)
                    {
                        case DayOfWeek.Tuesday:
                            return dt.AddDays(-1.0);
                        case DayOfWeek.Wednesday:
                            return dt.AddDays(-2.0);
                        case DayOfWeek.Thursday:
                            return dt.AddDays(-3.0);
                        case DayOfWeek.Friday:
                            return dt.AddDays(-4.0);
                        case DayOfWeek.Saturday:
                            return dt.AddDays(-5.0);
                        default:
                            return dt;
                    }
            }
        }

        public static DateTime adjustToMonthStart(DateTime dt)
        {
            // Midnight on the 1st of the month, then pushed forward off a weekend: if the 1st is a
            // Saturday, the result is Monday the 3rd.
            return adjustDayOfWeek(true, new DateTime(dt.Year, dt.Month, 1, 0, 0, 0));
        }

        /// <summary>
        /// Throws ArgumentNullException for a null array, and an empty array makes ListModule.Head
        /// throw. Pairs are sorted by start so the head holds the earliest start.
        /// </summary>
        public static FSharpList<Tuple<Tuple<int, int, int, int>, FSharpList<Tuple<int, int, int, int>>>> sessionsToSEFTMatchBaseList(BaseTypes.Session[] sessions)
        {
            FSharpFunc<Tuple<int, int>, int> projection = new StartSelector();
            if (sessions == null)
            {
                throw new ArgumentNullException("array");
            }
            int num = sessions.Length;
            Tuple<int, int>[] initArray = new Tuple<int, int>[num];
            for (int i = 0; i < num; i++)
            {
                initArray[i] = sessions[i].ToStartEndHMS;
            }
            FSharpList<Tuple<int, int>> source = ListModule.OfArray<Tuple<int, int>>(ArrayModule.SortBy<Tuple<int, int>, int>(projection, initArray));
            // Finds the first pair whose end passes 86400 seconds, meaning a session that runs
            // past midnight.
            FSharpOption<Tuple<int, int>> option = ListModule.TryFind<Tuple<int, int>>(new IsAfterDayPredicate(), source);
            Tuple<int, int> tuple2 = ListModule.Head<Tuple<int, int>>(source);
            int num2 = tuple2.Item1;
            Tuple<int, int> tuple3;
            if (null == option)
            {
                // With no session crossing midnight, the pair is (0, 86400).
                tuple3 = new Tuple<int, int>(0, 0x15180);
            }
            else
            {
                FSharpOption<Tuple<int, int>> option2 = option;
                int num3 = option2.Value.Item2;
                // Seconds by which the crossing session reaches into the next day.
                int num4 = num3 - 0x15180;
                // Example: earliest start 32400 (09:00) and a crossing end of 90000 give an
                // overrun of 3600; since 3600 <= 32400, both items become (3600 + 32400) / 2 =
                // 18000. An overrun past the earliest start uses that start for both items.
                if (num4 <= num2)
                {
                    int num5 = (num2 + num4) / 2;
                    tuple3 = new Tuple<int, int>(num5, num5);
                }
                else
                {
                    tuple3 = new Tuple<int, int>(num2, num2);
                }
            }
            Tuple<int, int> tuple4 = tuple3;
            int item = tuple4.Item2;
            int num7 = tuple4.Item1;
            // Item2 goes first and Item1 second, so the no-crossing case passes 86400 then 0; the
            // third argument is null.
            return BuildMatchBaseList(item, num7, null, source);
        }

        /// <summary>
        /// Seconds since midnight, ignoring milliseconds: 09:30:15 gives 9*3600 + 30*60 + 15 =
        /// 34215.
        /// </summary>
        public static int toHMSSec(DateTime dt)
        {
            return (((dt.Hour * 0xe10) + (dt.Minute * 60)) + dt.Second);
        }

        /// <summary>
        /// Builds a DateTime on dt's date, dropping dt's own time, from the hour, minute and second
        /// that toHMS gives for hmsSec, then adds adjust days, which may be negative. An hour of 24
        /// or more loses 24 once and adds one more day, so hour 25 becomes 01:00 the next day. An
        /// hour of 48 or more still exceeds 23 and makes the DateTime constructor throw.
        /// </summary>
        public static DateTime toDateTime(DateTime dt, int adjust, int hmsSec)
        {
            Tuple<int, int, int> tuple = toHMS(hmsSec);
            int item = tuple.Item3;
            int num2 = tuple.Item2;
            int num3 = tuple.Item1;
            Tuple<int, int> tuple2 = (num3 < 0x18) ? new Tuple<int, int>(num3, adjust) : new Tuple<int, int>(num3 - 0x18, adjust + 1);
            int num5 = tuple2.Item1;
            int num6 = tuple2.Item2;
            DateTime time = new DateTime(dt.Year, dt.Month, dt.Day, num5, num2, item);
            return time.AddDays((double)num6);
        }

        /// <summary>
        /// Scans entries in order and returns the first SEFT whose SEFTMatch list holds a match
        /// covering hmsSec, paired with that match. The match test is fromSec &lt;= hmsSec &lt;
        /// toSec. It loops instead of recursing and throws "failed to find" once the list is used
        /// up, including when it starts empty.
        /// </summary>
        internal static Tuple<SEFT, SEFTMatch> FindFirstMatch(int hmsSec, FSharpList<Tuple<SEFT, FSharpList<SEFTMatch>>> entries)
        {
            Tuple<SEFT, SEFTMatch> tuple;
            while (true)
            {
                // A null TailOrNull marks the empty list.
                if (entries.TailOrNull != null)
                {
                    FSharpList<Tuple<SEFT, FSharpList<SEFTMatch>>> tailOrNull = entries;
                    FSharpList<Tuple<SEFT, FSharpList<SEFTMatch>>> tail = tailOrNull.TailOrNull;
                    SEFT head = tailOrNull.HeadOrDefault.Item1;
                    FSharpList<SEFTMatch> source = tailOrNull.HeadOrDefault.Item2;
                    FSharpOption<SEFTMatch> match = ListModule.TryFind<SEFTMatch>(new MatchContainsPredicate(hmsSec), source);
                    if (null != match)
                    {
                        FSharpOption<SEFTMatch> option2 = match;
                        tuple = new Tuple<SEFT, SEFTMatch>(head, option2.Value);
                    }
                    else
                    {
                        int num = hmsSec;
                        entries = tail;
                        hmsSec = num;
                        continue;
                    }
                }
                else
                {
                    throw new Exception("failed to find");
                }
                break;
            }
            return tuple;
        }

        /// <summary>
        /// Sums totalMinutes * 60 over all sessions. An empty array gives 0, null throws
        /// ArgumentNullException, and the running sum is checked, so overflow throws
        /// OverflowException.
        /// </summary>
        internal static int TotalSessionSeconds(BaseTypes.Session[] sessions, Unit unitVar0)
        {
            if (sessions == null)
            {
                throw new ArgumentNullException("array");
            }
            int[] numArray = new int[sessions.Length];
            for (int i = 0; i <= (numArray.Length - 1); i++)
            {
                numArray[i] = sessions[i].totalMinutes * 60;
            }
            int[] numArray2 = numArray;
            if (numArray2 == null)
            {
                throw new ArgumentNullException("array");
            }
            int num2 = 0;
            int index = 0;
            while (index < numArray2.Length)
            {
                num2 = checked(num2 + numArray2[index]);
                index++;
            }
            return num2;
        }

        /// <summary>
        /// Bar length in seconds, chosen by the DataType tag. BarSec passes its count through and
        /// BarMin multiplies by 60. BarDay multiplies by the summed session seconds, BarWeek by 5
        /// times that sum, and BarMonth by 22 times that sum. Example: BarMin 5 gives 300, and
        /// BarDay 1 with sessions totalling 390 minutes gives 23400. Any other tag throws.
        /// </summary>
        public static int toSecs(BaseTypes.Session[] sessions, BaseTypes.DataType bType)
        {
            switch (bType.Tag)
            {
                case 0:
                    return ((BaseTypes.DataType.BarSec)bType).item;

                case 1:
                    {
                        BaseTypes.DataType.BarMin min = (BaseTypes.DataType.BarMin)bType;
                        return (min.item * 60);
                    }
                case 2:
                    {
                        BaseTypes.DataType.BarDay day = (BaseTypes.DataType.BarDay)bType;
                        return (day.item * TotalSessionSeconds(sessions, null));
                    }
                case 3:
                    {
                        BaseTypes.DataType.BarWeek week = (BaseTypes.DataType.BarWeek)bType;
                        return ((week.item * 5) * TotalSessionSeconds(sessions, null));
                    }
                case 4:
                    {
                        BaseTypes.DataType.BarMonth month = (BaseTypes.DataType.BarMonth)bType;
                        return ((month.item * 0x16) * TotalSessionSeconds(sessions, null));
                    }
            }
            string str = "unknown data type=" + bType.ToString();
            throw new Exception(str);
        }

        /// <summary>
        /// Weekday difference between two dates, ignoring time of day: calendar days minus 2 for
        /// each week boundary crossed, with weeks counted between the Mondays from
        /// adjustToWeekStart. Friday to the next Monday is 3 days with Mondays 7 apart, so 3 - 2 =
        /// 1. An earlier toD gives a negative result.
        /// </summary>
        public static int dateDiff(DateTime fromD, DateTime toD)
        {
            DateTime dateTime = new DateTime(toD.Year, toD.Month, toD.Day);
            DateTime time2 = new DateTime(fromD.Year, fromD.Month, fromD.Day);
            int num = (adjustToWeekStart(dateTime) - adjustToWeekStart(time2)).Days / 7;
            int num2 = (dateTime - time2).Days - (2 * num);
            return num2;
        }

        public static DateTime incDays(int cnt, DateTime dt)
        {
            // Steps calendar days, not weekdays, then leaves a weekend in the direction of travel:
            // Friday plus 1 is Saturday, which becomes Monday. A count of 0 counts as forward, so
            // a weekend date moves to Monday.
            return adjustDayOfWeek((0 <= cnt), dt.AddDays((double)cnt));
        }

        public static DateTime incWeeks(int cnt, DateTime dt)
        {
            // Sunday results snap forward to the next Monday and all other days snap back to their
            // week's Monday.
            return adjustToWeekStart(dt.AddDays((double)(cnt * 7)));
        }

        public static DateTime incMonths(int cnt, DateTime dt)
        {
            // AddMonths clamps the day to the target month's length, but only year and month are
            // kept before snapping to the month's first weekday.
            DateTime time2 = dt.AddMonths(cnt);
            return adjustDayOfWeek(true, new DateTime(time2.Year, time2.Month, 1, 0, 0, 0));
        }
    }
}
