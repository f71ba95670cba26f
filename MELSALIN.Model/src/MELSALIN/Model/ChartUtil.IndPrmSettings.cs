using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using Trading.Chart;

// The bodies of ChartUtil closures whose pieces hold only their fields.
namespace MELSALIN.Model
{
    public static partial class ChartUtil
    {
        /// <summary>
        /// One indicator parameter as the settings screen edits it: its bounds and step (from
        /// ChPrmProp), the value in use (saved, else default) and the default it resets to.
        /// </summary>
        [Serializable]
        public sealed class ChPrmInfo
        {
            internal readonly double minValue;
            internal readonly double maxValue;
            internal readonly double stepValue;
            internal readonly double currentValue;
            internal readonly double initialValue;

            public ChPrmInfo(double minValue, double maxValue, double stepValue, double currentValue, double initialValue)
            {
                this.minValue = minValue;
                this.maxValue = maxValue;
                this.stepValue = stepValue;
                this.currentValue = currentValue;
                this.initialValue = initialValue;
            }

            public double Min => this.minValue;

            public double Max => this.maxValue;
        }

        /// <summary>
        /// The style of the single chart: the fixed style ChartWrap applies as its own default
        /// (axes, border and grids on, Arial 10 bold).
        /// </summary>
        public static Trading.Chart.Proto.ChartWrapStyle defStyle()
        {
            return new Trading.Chart.Proto.ChartWrapStyle(new Tuple<bool, bool>(true, true), true, true, true, true, 5, 0, 40, new Font("Arial", 10, FontType.FTBold), new Font("Arial", 10, FontType.FTBold), new Font("Arial", 10, FontType.FTBold), new Font("Arial", 10, FontType.FTBold), 20, 0.7, false);
        }

        /// <summary>
        /// The style of the four mini charts: the single chart's style.
        /// </summary>
        public static Trading.Chart.Proto.ChartWrapStyle miniStyle()
        {
            return defStyle();
        }

        /// <summary>
        /// Per indicator of the main (overlay) or sub (oscillator) list: its parameters for the
        /// interval, with saved values where there are some.
        /// </summary>
        public static FSharpList<Tuple<string, FSharpList<Tuple<string, ChPrmInfo>>>> toSettingIndPrmsList(bool isMain, BaseTypes.DataType dType)
        {
            return ListModule.Map(new SavedParamsBuilder(dType, savedSetting().Item3), isMain ? mainInds : subInds);
        }

        /// <summary>
        /// (parameter key, info) from one entry of toMixedIndPrms: (property, value in use, default).
        /// </summary>
        internal static Tuple<string, ChPrmInfo> ToPrmInfo(ChPrmProp p, double value, double defValue)
        {
            return new Tuple<string, ChPrmInfo>(p.Key, new ChPrmInfo(p.Min, p.Max, p.Step, value, defValue));
        }

        // The saved-setting parser after "Main", one key per step in the order saveSetting writes
        // them: "Sub", "IndPrms", "DType", "ReqType", "FullAsUni"; ChIndPropCompleter ends it.
        internal sealed class SubKeyBinder : FSharpFunc<FSharpOption<string>, JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>>>
        {
            public override JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>> Invoke(FSharpOption<string> mainOpt)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<FSharpOption<string>>("Sub", new OptionalStringConverter(new JTokenOptionalTextConverter())), new IndPrmsKeyBinder(mainOpt));
            }
        }

        internal sealed class IndPrmsKeyBinder : FSharpFunc<FSharpOption<string>, JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>>>
        {
            public FSharpOption<string> mainOpt;
            internal IndPrmsKeyBinder(FSharpOption<string> mainOpt) { this.mainOpt = mainOpt; }
            public override JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>> Invoke(FSharpOption<string> subOpt)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("IndPrms", JsonParseUtil.arrayAs(Trading.Orders.IndicatorDefaults.IndicatorDataParser)), new DTypeKeyBinder(this.mainOpt, subOpt));
            }
        }

        internal sealed class DTypeKeyBinder : FSharpFunc<Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>>>
        {
            public FSharpOption<string> mainOpt;
            public FSharpOption<string> subOpt;
            internal DTypeKeyBinder(FSharpOption<string> mainOpt, FSharpOption<string> subOpt) { this.mainOpt = mainOpt; this.subOpt = subOpt; }
            public override JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>> Invoke(Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[] indPrms)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<BaseTypes.DataType>("DType", new JTokenToDataType()), new ReqTypeKeyBinder(this.mainOpt, this.subOpt, indPrms));
            }
        }

        internal sealed class ReqTypeKeyBinder : FSharpFunc<BaseTypes.DataType, JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>>>
        {
            public FSharpOption<string> mainOpt;
            public FSharpOption<string> subOpt;
            public Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[] indPrms;
            internal ReqTypeKeyBinder(FSharpOption<string> mainOpt, FSharpOption<string> subOpt, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[] indPrms) { this.mainOpt = mainOpt; this.subOpt = subOpt; this.indPrms = indPrms; }
            public override JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>> Invoke(BaseTypes.DataType dType)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<ReqType>("ReqType", new JTokenToReqType()), new FullAsUniKeyBinder(this.mainOpt, this.subOpt, this.indPrms, dType));
            }
        }

        internal sealed class FullAsUniKeyBinder : FSharpFunc<ReqType, JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>>>
        {
            public FSharpOption<string> mainOpt;
            public FSharpOption<string> subOpt;
            public Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[] indPrms;
            public BaseTypes.DataType dType;
            internal FullAsUniKeyBinder(FSharpOption<string> mainOpt, FSharpOption<string> subOpt, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[] indPrms, BaseTypes.DataType dType) { this.mainOpt = mainOpt; this.subOpt = subOpt; this.indPrms = indPrms; this.dType = dType; }
            public override JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>> Invoke(ReqType reqType)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<bool>("FullAsUni", new JTokenToBool()), new ChIndPropCompleter(this.mainOpt, this.subOpt, this.indPrms, this.dType, reqType));
            }
        }

        internal sealed partial class ChIndPropCompleter
        {
            /// <summary>The final flag completes the six-part result; nothing more is read.</summary>
            public override JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>> Invoke(bool _arg6)
            {
                return JsonParseUtil.jparser.Return(new Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>[], BaseTypes.DataType, ReqType, bool>(this._arg1, this._arg2, this._arg3, this._arg4, this._arg5, _arg6));
            }
        }

        internal sealed partial class PlotColorSelector
        {
            /// <summary>
            /// Only line and bar plots carry a colour function; any other plot kind yields None.
            /// </summary>
            public override FSharpOption<FSharpFunc<Unit, Color>> Invoke(BaseTypes.SeriesPlotInfo serP)
            {
                if (serP.Plot.IsLinePlot)
                    return FSharpOption<FSharpFunc<Unit, Color>>.Some(((BaseTypes.SeriesPlot.LinePlot)serP.Plot).colorF);
                if (serP.Plot.IsBarPlot)
                    return FSharpOption<FSharpFunc<Unit, Color>>.Some(((BaseTypes.SeriesPlot.BarPlot)serP.Plot).colorF);
                return null;
            }
        }

        /// <summary>The weight of seconds in the packed date (yyyyMMddHHmmss) that From sends.</summary>
        public static decimal ss
        {
            get { return 1M; }
        }

        /// <summary>
        /// Unpacks a date packed as lastDTOptToQS packs one (the weights of ChartUtil), e.g.
        /// 20240131093000 is 2024-01-31 09:30:00.
        /// </summary>
        internal static DateTime toDt(decimal n)
        {
            decimal v = decimal.Truncate(n);
            return new DateTime((int)(v / YearWeight), (int)(v / MonthWeight % 100M), (int)(v / DayWeight % 100M),
                (int)(v / HourWeight % 100M), (int)(v / MinuteWeight % 100M), (int)(v / ss % 100M));
        }

        /// <summary>
        /// The rest of CompareChartParameters: the maxBound result (non-negative) decides when
        /// nonzero, then stepSize, valueType and isHidden in field order.
        /// </summary>
        internal static int CompareRemainingChartParameters(ChPrmProp @this, ChPrmProp obj, int maxCompared, Unit unitVar)
        {
            if (maxCompared > 0)
                return maxCompared;
            int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this.stepSize, obj.stepSize);
            if (c != 0)
                return c;
            c = @this.valueType.CompareTo(obj.valueType);
            if (c != 0)
                return c;
            return @this.isHidden.CompareTo(obj.isHidden);
        }

        /// <summary>
        /// The rest of CompareChartParametersWithComparer: maxBound, stepSize, valueType and
        /// isHidden in field order, through the given comparer.
        /// </summary>
        internal static int CompareRemainingChartParametersWithComparer(IComparer comp, ChPrmProp @this, ChPrmProp obj, Unit unitVar)
        {
            int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.maxBound, obj.maxBound);
            if (c != 0)
                return c;
            c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.stepSize, obj.stepSize);
            if (c != 0)
                return c;
            c = @this.valueType.CompareTo(obj.valueType, comp);
            if (c != 0)
                return c;
            return @this.isHidden.CompareTo(obj.isHidden);
        }

        /// <summary>
        /// The rest of ChPrmProp.Equals once key and name match: the bounds and step (NaN equal to
        /// itself, as Equals has it), valueType and isHidden.
        /// </summary>
        internal static bool EqualsChartParameters(ChPrmProp @this, ChPrmProp obj, Unit unitVar)
        {
            return @this.minBound.Equals(obj.minBound) && @this.maxBound.Equals(obj.maxBound) && @this.stepSize.Equals(obj.stepSize)
                && @this.valueType.Equals(obj.valueType) && @this.isHidden == obj.isHidden;
        }

        /// <summary>
        /// One parameter as a chart takes it: its key and the value typed by the parameter's
        /// valueType (defValue is not needed once the value is chosen).
        /// </summary>
        internal static Tuple<string, Tuple<object, TypeOfValue>> ToIndPrmValue(ChPrmProp p, double value, double defValue)
        {
            return new Tuple<string, Tuple<object, TypeOfValue>>(p.Key, toPrmV(value, p.TypeOfVal));
        }

        /// <summary>
        /// A parameter to save: its key and the adjusted value, the first of the (adjusted,
        /// initial) pair that the settings screen hands over.
        /// </summary>
        internal static Tuple<string, double> ToSavedPrm(string prmKey, Tuple<double, double> adjustedAndInitial)
        {
            return new Tuple<string, double>(prmKey, adjustedAndInitial.Item1);
        }

        /// <summary>"Main" of the saved setting: the indicator key as a JSON string.</summary>
        [Serializable]
        internal sealed class MainOptToJr : FSharpFunc<string, JsonRenderUtil.JRVal>
        {
            public override JsonRenderUtil.JRVal Invoke(string key) => JsonRenderUtil.JRVal.NewJRStr(key);
        }

        /// <summary>"Sub" of the saved setting: the indicator key as a JSON string.</summary>
        [Serializable]
        internal sealed class KeyToJsonValue : FSharpFunc<string, JsonRenderUtil.JRVal>
        {
            public override JsonRenderUtil.JRVal Invoke(string key) => JsonRenderUtil.JRVal.NewJRStr(key);
        }

        /// <summary>
        /// One "IndPrms" entry in the shape IndicatorDataParser reads back:
        /// {"IndKey", "DTypeToPrmVals": [{"DType", "PrmVals": [{"PrmKey", "Value"}]}]}.
        /// </summary>
        [Serializable]
        internal sealed class IndPrmToJr : FSharpFunc<Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]>, JsonRenderUtil.JRVal>
        {
            public override JsonRenderUtil.JRVal Invoke(Tuple<string, Tuple<BaseTypes.DataType, Tuple<string, double>[]>[]> indPrm)
            {
                var dTypes = ListModule.OfSeq(System.Linq.Enumerable.Select(indPrm.Item2, dp =>
                    JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] {
                        new Tuple<string, JsonRenderUtil.JRVal>("DType", JsonRenderUtil.JRVal.NewJRStr(dTypeToS(dp.Item1))),
                        new Tuple<string, JsonRenderUtil.JRVal>("PrmVals", JsonRenderUtil.JRVal.NewJRArr(ListModule.OfSeq(System.Linq.Enumerable.Select(dp.Item2, kv =>
                            JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] {
                                new Tuple<string, JsonRenderUtil.JRVal>("PrmKey", JsonRenderUtil.JRVal.NewJRStr(kv.Item1)),
                                new Tuple<string, JsonRenderUtil.JRVal>("Value", JsonRenderUtil.JRVal.NewJRDec(Convert.ToDecimal(kv.Item2)))
                            }))))))
                    }))));
                return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] {
                    new Tuple<string, JsonRenderUtil.JRVal>("IndKey", JsonRenderUtil.JRVal.NewJRStr(indPrm.Item1)),
                    new Tuple<string, JsonRenderUtil.JRVal>("DTypeToPrmVals", JsonRenderUtil.JRVal.NewJRArr(dTypes))
                }));
            }
        }
    }

    /// <summary>
    /// The way back from ChartVM.toSer: only the full-screen chart is saved, so it is rebuilt in
    /// that layout with its ticket, symbol-info settings and trend-line state; the two-way flag
    /// starts off until the chart's first response sets it.
    /// </summary>
    public static class ChartUtil2
    {
        public static ChartVM serToChartVM(ChartSer ser)
        {
            ChartPrm prm = ser.Prm;
            var sInfoVM = new SymbolInfoExVM(prm.SInfoVMAsDeriv, prm.SInfoVMLayout);
            var ticket = new FSharpRef<BaseDef.Ticket>(BaseDef.Ticket.New(prm.Ticket));
            return new ChartVM(ticket, ChartUtil.ChartLayout.CLFull, sInfoVM, new MELSALIN.Common.CommonUtil.Subject<bool>(false), null, true, FSharpOption<FSharpOption<ChartData>>.Some(FSharpOption<ChartData>.Some(ser.Data)));
        }
    }
}
