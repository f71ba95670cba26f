/*
 * Static helpers convert chart data between raw values and the forms the program sends and stores.
 * Rows of nullable decimals become ChDatum bars through an eleven-name column lookup. DataType,
 * ReqType and an optional last timestamp are encoded as query-string fragments, and DataType also
 * round-trips through "Name,n" text. The class also picks a SymbolInfoLayout and supplies ordering
 * and hashing for ChPrmProp. The settings, weights and JSON parsers keep no state here: every
 * property reads or writes static members of IndicatorDefaults, so changes are shared
 * program-wide. An input that matches no case throws, and a bad row is logged before its exception
 * is rethrown.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MELSALIN.Common;
using Trading.Chart;
using Trading.Orders;
using Trading.SeriesData;
using DataType = Trading.Chart.BaseTypes.DataType;

namespace MELSALIN.Model
{
    public static partial class ChartUtil
    {
        /// <summary>
        /// Reads and writes IndicatorDefaults.IsSeriesHidden directly, so a write here is seen by
        /// every other user of that member; the settings below follow the same pass-through
        /// pattern.
        /// </summary>
        public static bool _testAsSimpleDraw
        {
            get { return IndicatorDefaults.IsSeriesHidden; }
            set { IndicatorDefaults.IsSeriesHidden = value; }
        }

        /// <summary>
        /// Pass-through to IndicatorDefaults.PrimaryFontName; no copy is kept in this class.
        /// </summary>
        public static string _numFont
        {
            get { return IndicatorDefaults.PrimaryFontName; }
            set { IndicatorDefaults.PrimaryFontName = value; }
        }

        /// <summary>
        /// Pass-through to IndicatorDefaults.JapaneseFontName.
        /// </summary>
        public static string _titleFont
        {
            get { return IndicatorDefaults.JapaneseFontName; }
            set { IndicatorDefaults.JapaneseFontName = value; }
        }

        /// <summary>
        /// Pass-through to IndicatorDefaults.IsCompactLayout.
        /// </summary>
        public static bool _turnOnReadVHandlerAtTheStart
        {
            get { return IndicatorDefaults.IsCompactLayout; }
            set { IndicatorDefaults.IsCompactLayout = value; }
        }

        /// <summary>
        /// Pass-through to the double IndicatorDefaults.MinAdjustValue.
        /// </summary>
        public static double _rMarginPlus
        {
            get { return IndicatorDefaults.MinAdjustValue; }
            set { IndicatorDefaults.MinAdjustValue = value; }
        }

        /// <summary>
        /// Pass-through to IndicatorDefaults.DefaultLineWidth.
        /// </summary>
        public static double _tilteRenderSMargin
        {
            get { return IndicatorDefaults.DefaultLineWidth; }
            set { IndicatorDefaults.DefaultLineWidth = value; }
        }

        /// <summary>
        /// Pass-through to IndicatorDefaults.IsAutoAdjust.
        /// </summary>
        public static bool _enableUniChCtrls
        {
            get { return IndicatorDefaults.IsAutoAdjust; }
            set { IndicatorDefaults.IsAutoAdjust = value; }
        }

        /// <summary>
        /// Read-only multiplier for the minute term in lastDTOptToQS. Each weight here returns the
        /// IndicatorDefaults spacing member named for the unit one step finer than its own: minute
        /// from seconds, hour from minutes, and so on up to year.
        /// </summary>
        public static decimal MinuteWeight
        {
            get { return IndicatorDefaults.SecondsSpacing; }
        }

        public static decimal HourWeight
        {
            get { return IndicatorDefaults.MinutesSpacing; }
        }

        /// <summary>
        /// Multiplies the day of month in lastDTOptToQS.
        /// </summary>
        public static decimal DayWeight
        {
            get { return IndicatorDefaults.HoursSpacing; }
        }

        public static decimal MonthWeight
        {
            get { return IndicatorDefaults.DaysSpacing; }
        }

        /// <summary>
        /// Multiplies the year in lastDTOptToQS.
        /// </summary>
        public static decimal YearWeight
        {
            get { return IndicatorDefaults.MonthsSpacing; }
        }

        /// <summary>
        /// Returns element i of ns as a double, or NaN when no value is available, so optional bar
        /// fields can be absent without throwing.
        /// </summary>
        internal static double ToDoubleOrNaN(decimal?[] ns, int i)
        {
            double result;
            // A negative index returns NaN without touching the array, so a caller can pass a
            // negative index for an optional field.
            if (i < 0)
            {
                result = Double.NaN;
                return result;
            }
            else
            {
                // A null element also yields NaN. An index past the end is not checked here and
                // throws IndexOutOfRangeException, which BuildChDatum's catch logs and rethrows.
                decimal? a = ns[i];
                if (a != null)
                {
                    result = Convert.ToDouble(a.Value);
                    return result;
                }
                else
                {
                    result = Double.NaN;
                    return result;
                }
            }
        }

        internal static ChDatum BuildChDatum(decimal?[] ns, int vwapI, int virtI, int vI, int rDtI, int oI, int mSellI, int mBuyI, int lI, int hI, int dtI, int cI, Unit unitVar)
        {
            ChDatum result;
            try
            {
                // ns[dtI] gives the first DateTime and ns[rDtI] the second. Calling .Value on a
                // null entry throws InvalidOperationException, which is caught below.
                DateTime a = toDt(ns[dtI].Value);
                DateTime b = toDt(ns[rDtI].Value);
                DatumType c;
                // Exactly zero keeps the default DatumType; any other value, for example 1 or -2,
                // marks the bar Virtual.
                if (ns[virtI].Value == 0)
                {
                    c = default(DatumType);
                }
                else
                {
                    c = DatumType.Virtual;
                }
                // Open, high, low and close use .Value, so a null in any of them fails the whole
                // row. This differs from the NaN fallback used for the last four values.
                result = new ChDatum(
                  a, b, c
                  , Convert.ToDouble(ns[oI].Value), Convert.ToDouble(ns[hI].Value), Convert.ToDouble(ns[lI].Value)
                  , Convert.ToDouble(ns[cI].Value), ToDoubleOrNaN(ns, vI), ToDoubleOrNaN(ns, vwapI), ToDoubleOrNaN(ns, mBuyI), ToDoubleOrNaN(ns, mSellI)
                );
            }
            catch (Exception ex)
            {
                // The first log entry carries the full exception text.
                string temp = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("toChDatum:ex raised.ex=%s")).Invoke(ex.ToString());
                Log.logF.Invoke(Log.LogType.LTERR, temp);
                // The second log entry lists each of the eleven index names with its index,
                // formatted against ns by NullableValueFormatter and joined with CRLF.
                temp = string.Join("\r\n", ArrayModule.OfList<string>(ListModule.Map<Tuple<string, int>, string>(new NullableValueFormatter(ns),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("rDtI", rDtI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("dtI", dtI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("hI", hI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("lI", lI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("oI", oI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("cI", cI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("vI", vI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("vwapI", vwapI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("virtI", virtI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("mBuyI", mBuyI),
                  FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("mSellI", mSellI),
                  FSharpList<Tuple<string, int>>.Empty))))))))))))));

                // Two-argument format that puts the row length before the per-index report, giving
                // "ns.Len=<length>" followed by the report lines.
                FSharpFunc<int, FSharpFunc<string, string>> ttemp = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<string, string>>, Unit, string, string, Tuple<int, string>>
                           ("ns.Len=%d\r\n%s"));
                // The row length is supplied here, so a report showing an index at or beyond
                // ns.Len points straight at an out-of-range column.
                temp = FSharpFunc<int, string>.InvokeFast<string>(new LengthReportFormatter(ttemp), ns.Length, temp);
                Log.logF.Invoke(Log.LogType.LTERR, temp);
                // The bare throw rethrows the original exception with its stack trace after both
                // log entries. The caller still sees the failure and no partial ChDatum is
                // returned.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Unpacks an eleven-element index list by position and builds the bar from ns. The order
        /// is rDtI, dtI, hI, lI, oI, cI, vI, vwapI, virtI, mBuyI, mSellI, which is the column-name
        /// order listed in toChData.
        /// </summary>
        public static ChDatum toChDatum(FSharpList<int> _arg1, decimal?[] ns)
        {
            // A non-null tail means the list is non-empty. Each nested TailOrNull.TailOrNull check
            // then confirms that one more element follows the current node.
            if (_arg1.TailOrNull != null)
            {
                FSharpList<int> _arg2 = _arg1;
                if (_arg2.TailOrNull.TailOrNull != null)
                {
                    FSharpList<int> _arg3 = _arg2.TailOrNull;
                    if (_arg3.TailOrNull.TailOrNull != null)
                    {
                        FSharpList<int> _arg4 = _arg3.TailOrNull;
                        if (_arg4.TailOrNull.TailOrNull != null)
                        {
                            FSharpList<int> _arg5 = _arg4.TailOrNull;
                            if (_arg5.TailOrNull.TailOrNull != null)
                            {
                                FSharpList<int> _arg6 = _arg5.TailOrNull;
                                if (_arg6.TailOrNull.TailOrNull != null)
                                {
                                    FSharpList<int> _arg7 = _arg6.TailOrNull;
                                    if (_arg7.TailOrNull.TailOrNull != null)
                                    {
                                        FSharpList<int> _arg8 = _arg7.TailOrNull;
                                        if (_arg8.TailOrNull.TailOrNull != null)
                                        {
                                            FSharpList<int> _arg9 = _arg8.TailOrNull;
                                            if (_arg9.TailOrNull.TailOrNull != null)
                                            {
                                                FSharpList<int> _arg10 = _arg9.TailOrNull;
                                                if (_arg10.TailOrNull.TailOrNull != null)
                                                {
                                                    FSharpList<int> _arg11 = _arg10.TailOrNull;
                                                    if (_arg11.TailOrNull.TailOrNull != null)
                                                    {
                                                        FSharpList<int> _arg12 = _arg11.TailOrNull;
                                                        // Passing this test means _arg12 is the last node,
                                                        // so the list has exactly eleven elements. A list
                                                        // with ten or twelve elements fails here.
                                                        if (_arg12.TailOrNull.TailOrNull == null)
                                                        {
                                                            // Each _argN node is the list starting at element
                                                            // N-1. For example, _arg7.Head is element 5 (the
                                                            // close index) and _arg2.Head is element 0 (the rDtI
                                                            // index).
                                                            int cI = _arg7.HeadOrDefault;
                                                            int lI = _arg5.HeadOrDefault;
                                                            int hI = _arg4.HeadOrDefault;
                                                            int rDtI = _arg2.HeadOrDefault;
                                                            int oI = _arg6.HeadOrDefault;
                                                            int mSellI = _arg12.HeadOrDefault;
                                                            int mBuyI = _arg11.HeadOrDefault;
                                                            int vI = _arg8.HeadOrDefault;
                                                            int dtI = _arg3.HeadOrDefault;
                                                            int virtI = _arg10.HeadOrDefault;
                                                            int vwapI = _arg9.HeadOrDefault;
                                                            return BuildChDatum(ns, vwapI, virtI, vI, rDtI, oI, mSellI, mBuyI, lI, hI, dtI, cI, null);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached for every list whose length is not exactly eleven, including the empty list.
            throw new MatchFailureException("/Users/runner/work/1/s/Source/Common/Source/MELSALIN.Model/chartSetting.fs", 131, 16);
        }

        /// <summary>
        /// Converts a table into bars. cols are the column headers and each leg is one row of
        /// nullable decimals. The eleven header positions are resolved once per call and then
        /// reused for every row.
        /// </summary>
        public static ChDatum[] toChData<TLeg>(string[] cols, IEnumerable<TLeg> legs) where TLeg : IEnumerable<decimal?>
        {
            // ColumnIndexLookup maps a column name to its position within cols.
            FSharpFunc<string, int> func = new ColumnIndexLookup(cols);
            // The order of these names fixes which position each ChDatum field reads. For example,
            // the third name, HighPrice, supplies hI.
            FSharpFunc<decimal?[], ChDatum> map = new ChDatumBuilder(ListModule.Map<string, int>(func,
              FSharpList<string>.Cons("RealTime",
              FSharpList<string>.Cons("BusinessTime",
              FSharpList<string>.Cons("HighPrice",
              FSharpList<string>.Cons("LowPrice",
              FSharpList<string>.Cons("OpenPrice",
              FSharpList<string>.Cons("ClosePrice",
              FSharpList<string>.Cons("Volume",
              FSharpList<string>.Cons("VWAP",
              FSharpList<string>.Cons("VirtualLeg",
              FSharpList<string>.Cons("MarginBuying",
              FSharpList<string>.Cons("MarginSelling",
              FSharpList<string>.Empty)))))))))))));
            // Each leg is turned into a ChDatum by LegToDatumMapper using the shared index
            // mapping. OfSeq then enumerates all legs at once, so an exception in any row stops
            // the whole conversion.
            return ArrayModule.OfSeq<ChDatum>(SeqModule.Map<TLeg, ChDatum>(new LegToDatumMapper<TLeg>(map), legs));
        }

        /// <summary>
        /// Returns the ChDatum-array parser held by IndicatorDefaults; the parser lives in that
        /// static state.
        /// </summary>
        public static JsonParseUtil.JsonParser<ChDatum[]> chartDataParser
        {
            get
            {
                return IndicatorDefaults.ColumnDatumParser;
            }
        }

        /// <summary>
        /// Encodes a bar type as a query-string value. Minute bars take any count, while day, week
        /// and month bars accept only a count of 1. Every other input fails with an exception whose
        /// message includes the value.
        /// </summary>
        public static string dTypeToQS(DataType _arg1)
        {
            switch (_arg1.Tag)
            {
                // Minute bars use invariant-culture digits plus "m"; for example, BarMin 5 gives
                // "5m".
                case 1:
                    string result1 = ((DataType.BarMin)_arg1).Item.ToString(CultureInfo.InvariantCulture) + "m";
                    return result1;
                // BarDay 1 gives "1D", while BarDay 2 reaches the failing branch.
                case 2:
                    DataType.BarDay _arg2 = (DataType.BarDay)_arg1;
                    switch (_arg2.Item)
                    {
                        case 1:
                            return "1D";
                        default:
                            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<DataType, string>, string>(new PrintfFormat<FSharpFunc<DataType, string>, Unit, string, string, DataType>("unexpected data type=%A")).Invoke(_arg1);
                    }
                case 3:
                    DataType.BarWeek _arg3 = (DataType.BarWeek)_arg1;
                    switch (_arg3.Item)
                    {
                        case 1:
                            return "1W";
                        default:
                            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<DataType, string>, string>(new PrintfFormat<FSharpFunc<DataType, string>, Unit, string, string, DataType>("unexpected data type=%A")).Invoke(_arg1);
                    }
                case 4:
                    DataType.BarMonth _arg4 = (DataType.BarMonth)_arg1;
                    switch (_arg4.Item)
                    {
                        case 1:
                            return "1M";
                        default:
                            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<DataType, string>, string>(new PrintfFormat<FSharpFunc<DataType, string>, Unit, string, string, DataType>("unexpected data type=%A")).Invoke(_arg1);
                    }
                // Any tag outside 1 to 4 fails.
                default:
                    return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<DataType, string>, string>(new PrintfFormat<FSharpFunc<DataType, string>, Unit, string, string, DataType>("unexpected data type=%A")).Invoke(_arg1);
            }
        }

        /// <summary>
        /// Maps the request type to a query-string fragment. Normal adds nothing, Bid adds "&amp;",
        /// and any other enum value throws MatchFailureException.
        /// </summary>
        public static string reqTypeToQS(ReqType _arg1)
        {
            switch (_arg1)
            {
                case ReqType.Normal:
                    return "";
                case ReqType.Bid:
                    return "&";
                default:
                    throw new MatchFailureException("/Users/runner/work/1/s/Source/Common/Source/MELSALIN.Model/chartSetting.fs", 188, 18);
            }
        }

        /// <summary>
        /// Builds the optional "&amp;From=" parameter from the last timestamp already received, or
        /// returns an empty string when there is none.
        /// </summary>
        public static string lastDTOptToQS(FSharpOption<DateTime> _arg1)
        {
            // A null FSharpOption is None, so no From parameter is added.
            if (_arg1 != null)
            {
                FSharpOption<DateTime> _arg2 = _arg1;
                DateTime lastDT = _arg2.Value;
                // The date and time components are folded into one decimal, with each component
                // scaled by its weight property before the terms are summed.
                decimal nvalue = (Convert.ToDecimal(lastDT.Year) * YearWeight) + (Convert.ToDecimal(lastDT.Month) * MonthWeight) + (Convert.ToDecimal(lastDT.Day) * DayWeight) + (Convert.ToDecimal(lastDT.Hour) * HourWeight) + (Convert.ToDecimal(lastDT.Minute) * MinuteWeight) + (Convert.ToDecimal(lastDT.Second) * ss);
                // String.Format without a culture argument formats the decimal with the current
                // culture.
                return String.Format("&From={0}", nvalue);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Chooses the symbol-info layout from the chart layout and the security type. Layout tag 1
        /// has its own mapping, and every other tag shares the second mapping.
        /// </summary>
        public static SymbolInfoLayout sInfoLType(ChartLayout _arg1_0, BaseDef.SecT _arg1_1)
        {
            // Under layout tag 1, only Fund gets SILF; Index and every other type get SILE.
            if (_arg1_0.Tag == 1)
            {
                switch (_arg1_1)
                {
                    case BaseDef.SecT.Index:
                        return SymbolInfoLayout.SILE;
                    default:
                        if (_arg1_1 == BaseDef.SecT.Fund)
                        {
                            return SymbolInfoLayout.SILF;
                        }
                        return SymbolInfoLayout.SILE;
                }
            }
            // For every other layout, Index keeps SILE and the other types are checked in order
            // below.
            switch (_arg1_1)
            {
                case BaseDef.SecT.Index:
                    return SymbolInfoLayout.SILE;
                default:
                    // Futures and options share SILA. The conditional expression is a logical OR
                    // of the two checks.
                    bool flag = BaseDefUtil.isFutureSecT(_arg1_1) ? true : BaseDefUtil.isOptSecT(_arg1_1);
                    if (flag)
                    {
                        return SymbolInfoLayout.SILA;
                    }
                    // TFX/CFD types get SILH, and everything else falls through to SILB.
                    if (BaseDefUtil.isTFXCFDSecT(_arg1_1))
                    {
                        return SymbolInfoLayout.SILH;
                    }
                    return SymbolInfoLayout.SILB;
            }
        }

        /// <summary>
        /// Returns the ChartInfo parser stored in IndicatorDefaults.
        /// </summary>
        public static JsonParseUtil.JsonParser<ChartInfo> initParser
        {
            get
            {
                return IndicatorDefaults.ChartInfoParser;
            }
        }

        /// <summary>
        /// Orders two ChPrmProp values by paramName (ordinal), then minBound, then maxBound. It
        /// returns the first non-zero result and passes any tie on to
        /// CompareRemainingChartParameters.
        /// </summary>
        internal static int CompareChartParameters(ChPrmProp @this, ChPrmProp obj, Unit unitVar)
        {
            int num;
            // Ordinal comparison uses character codes, so the result does not depend on culture.
            // For example, "B" sorts before "a".
            num = string.CompareOrdinal(@this.paramName, obj.paramName);
            if (num < 0)
            {
                return num;
            }
            else
            {
                if (num > 0)
                {
                    return num;
                }
                else
                {
                    double num2;
                    double num3;
                    int i;
                    int num4;
                    // With ordinary doubles, one of the three tests decides the result.
                    num2 = @this.minBound;
                    num3 = obj.minBound;
                    if (num2 < num3)
                    {
                        i = -1;
                    }
                    else if (num2 > num3)
                    {
                        i = 1;
                    }
                    else if (num2 == num3)
                    {
                        i = 0;
                    }
                    else
                    {
                        // Reached only when one of the bounds is NaN, because then the <, > and ==
                        // tests are all false.
                        i = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, num2, num3);
                    }
                    num4 = i;
                    if (num4 < 0)
                    {
                        return num4;
                    }
                    else
                    {
                        if (num4 > 0)
                        {
                            return num4;
                        }
                        else
                        {
                            double num5;
                            double num6;
                            int j;
                            int num7;
                            // maxBound is compared with the same three-test pattern, and the NaN
                            // case goes to the generic comparer.
                            num5 = @this.maxBound;
                            num6 = obj.maxBound;
                            if (num5 < num6)
                            {
                                j = -1;
                            }
                            else if (num5 > num6)
                            {
                                j = 1;
                            }
                            else if (num5 == num6)
                            {
                                j = 0;
                            }
                            else
                            {
                                j = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, num5, num6);
                            }
                            num7 = j;
                            if (num7 < 0)
                            {
                                return num7;
                            }
                            else
                            {
                                // Only a zero or positive maxBound result gets here. The result is
                                // passed on so the remaining comparison can use it when later
                                // fields tie.
                                return CompareRemainingChartParameters(@this, obj, num7, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Comparer-aware ordering for ChPrmProp. It compares paramKey first, then paramName, then
        /// minBound, and hands any tie to CompareRemainingChartParametersWithComparer. obj is used
        /// only for the null test, and objTemp supplies the fields.
        /// </summary>
        internal static int CompareChartParametersWithComparer(IComparer comp, ChPrmProp @this, object obj, ChPrmProp objTemp, Unit unitVar)
        {
            // A null other object sorts before this one, giving a result of 1.
            if (obj != null)
            {
                int num;
                double num2;
                double num3;
                int i;
                int num4;
                // paramKey is compared first by ordinal, so two parameters with different keys are
                // ordered by key regardless of their names.
                num = string.CompareOrdinal(@this.paramKey, objTemp.paramKey);
                if (num < 0)
                {
                    return num;
                }
                else
                {
                    if (num > 0)
                    {
                        return num;
                    }
                    else
                    {
                        int num5;
                        num5 = string.CompareOrdinal(@this.paramName, objTemp.paramName);
                        if (num5 < 0)
                        {
                            return num5;
                        }
                        else
                        {
                            if (num5 > 0)
                            {
                                return num5;
                            }
                            else
                            {
                                num2 = @this.minBound;
                                num3 = objTemp.minBound;
                                if (num2 < num3)
                                {
                                    i = -1;
                                }
                                else if (num2 > num3)
                                {
                                    i = 1;
                                }
                                else if (num2 == num3)
                                {
                                    i = 0;
                                }
                                else
                                {
                                    // The supplied comparer decides only the NaN case, because
                                    // ordinary doubles are settled by the direct tests.
                                    i = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, num2, num3);
                                }
                                num4 = i;
                                if (num4 < 0)
                                {
                                    return num4;
                                }
                                else
                                {
                                    if (num4 > 0)
                                    {
                                        return num4;
                                    }
                                    else
                                    {
                                        // maxBound and any later fields are left to the
                                        // remaining-fields comparison, which receives the same
                                        // comparer.
                                        return CompareRemainingChartParametersWithComparer(comp, @this, objTemp, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Combines seven fields into one hash. Each step adds the field's hash to the running
        /// value shifted left by 6 and right by 2, then adds the fixed constant.
        /// </summary>
        internal static int GetChartParameterHashCode(IEqualityComparer comp, ChPrmProp @this, Unit unitVar)
        {
            int num;
            num = 0;
            // isHidden contributes 1 or 0. C# integer arithmetic is unchecked by default, so the
            // sums wrap instead of throwing.
            num = -1640531527 + ((@this.isHidden ? 1 : 0) + (num << 6) + (num >> 2));
            num = -1640531527 + (@this.valueType.GetHashCode(comp) + (num << 6) + (num >> 2));
            // Numeric fields are hashed through the supplied comparer, so the result matches that
            // comparer's notion of equality.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.stepSize) + (num << 6) + (num >> 2));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.maxBound) + (num << 6) + (num >> 2));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.minBound) + (num << 6) + (num >> 2));
            // Null strings contribute 0. The two strings use their own GetHashCode rather than the
            // comparer.
            num = -1640531527 + ((@this.paramName != null ? @this.paramName.GetHashCode() : 0) + (num << 6) + (num >> 2));
            num = -1640531527 + ((@this.paramKey != null ? @this.paramKey.GetHashCode() : 0) + (num << 6) + (num >> 2));
            // The fields are mixed in the order isHidden, valueType, stepSize, maxBound, minBound,
            // paramName, paramKey. Changing this order changes every hash value.
            return num;
        }

        /// <summary>
        /// Returns the ChPrmProp parser held by IndicatorDefaults.
        /// </summary>
        public static JsonParseUtil.JsonParser<ChPrmProp> prmPropParser
        {
            get
            {
                return IndicatorDefaults.ParamPropParser;
            }
        }

        /// <summary>
        /// Parses the "Name,n" text written by dTypeToS back into a DataType. For example,
        /// "BarWeek,1" gives BarWeek 1.
        /// </summary>
        public static DataType sToDType(string s)
        {
            // The input must split into exactly two parts, so "BarMin,5,1" and "BarMin" both fail.
            string[] _tupleArg1 = s.Split(',');
            string barType;
            if (_tupleArg1.Length == 2)
            {
                barType = _tupleArg1[0];
                string b = _tupleArg1[1];
                int result;
                // The count is parsed before the name is checked. A bad count such as "BarMin,x"
                // leaves succ false, and the call falls through to the failure.
                bool succ = int.TryParse(b, out result);
                // Name matching is exact and case-sensitive, so "barmin,5" fails.
                if (barType.Equals("BarMin"))
                {
                    if (succ)
                    {
                        return DataType.NewBarMin(result);
                    }
                }
                else if (barType.Equals("BarDay"))
                {
                    if (succ)
                    {
                        return DataType.NewBarDay(result);
                    }
                }
                else if (barType.Equals("BarWeek"))
                {
                    if (succ)
                    {
                        return DataType.NewBarWeek(result);
                    }
                }
                else if (barType.Equals("BarMonth"))
                {
                    if (succ)
                    {
                        return DataType.NewBarMonth(result);
                    }
                }
            }
            // Every unmatched input ends here and throws with the input included in the message.
            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string, DataType>, DataType>(new PrintfFormat<FSharpFunc<string, DataType>, Unit, string, DataType, string>("unknown s=%s")).Invoke(s);
        }

        /// <summary>
        /// Writes a DataType as "Name,n", for example "BarDay,1", which is the form sToDType
        /// accepts.
        /// </summary>
        public static string dTypeToS(DataType _arg1)
        {
            switch (_arg1.Tag)
            {
                case 1:
                    DataType.BarMin _arg2 = (DataType.BarMin)_arg1;
                    int bmsec = _arg2.Item;
                    return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>
                     ("BarMin,%d")).Invoke(bmsec);
                case 2:
                    DataType.BarDay _arg3 = (DataType.BarDay)_arg1;
                    int bsec2 = _arg3.Item;
                    return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>
                     ("BarDay,%d")).Invoke(bsec2);
                case 3:
                    DataType.BarWeek _arg4 = (DataType.BarWeek)_arg1;
                    int bw = _arg4.Item;
                    return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>
                     ("BarWeek,%d")).Invoke(bw);
                case 4:
                    DataType.BarMonth _arg5 = (DataType.BarMonth)_arg1;
                    int bm = _arg5.Item;
                    return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>
                     ("BarMonth,%d")).Invoke(bm);
                // Tags outside 1 to 4 fail with the value in the message, matching the failure
                // behaviour of sToDType.
                default:
                    return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<DataType, string>, string>(new PrintfFormat<FSharpFunc<DataType, string>, Unit, string, string, DataType>("unknown dType=%A"))
                    .Invoke(_arg1);
            }
        }

        /// <summary>
        /// Returns the parser for name/value parameter pairs held by IndicatorDefaults.
        /// </summary>
        public static JsonParseUtil.JsonParser<Tuple<string, double>> prmValParser
        {
            get
            {
                return IndicatorDefaults.ParamValueParser;
            }
        }

        /// <summary>
        /// Returns the parser that pairs a DataType with its parameter values, held by
        /// IndicatorDefaults.
        /// </summary>
        public static JsonParseUtil.JsonParser<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>> dTypeToPrmVsParser
        {
            get
            {
                return IndicatorDefaults.DataTypeParamsParser;
            }
        }

        /// <summary>
        /// Returns the ChIndProp parser held by IndicatorDefaults.
        /// </summary>
        public static JsonParseUtil.JsonParser<ChIndProp> indPropParser
        {
            get
            {
                return IndicatorDefaults.IndicatorPropParser;
            }
        }

        /// <summary>
        /// Returns the parser for named lists of per-DataType parameter sets, held by
        /// IndicatorDefaults.
        /// </summary>
        public static JsonParseUtil.JsonParser<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>> indPrmParser
        {
            get
            {
                return IndicatorDefaults.IndicatorDataParser;
            }
        }
    }
}
