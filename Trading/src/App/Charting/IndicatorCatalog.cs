/*
 * Builds the name-keyed tables the charting code uses to find indicator calculations and indicator
 * descriptions, all filled once in the static constructor. Calculation factories are registered as
 * curried F# functions in two maps: a single-series map, where each factory is paired with a
 * string tag, and a multi-series map. Ten IndicatorInfo records are built inline. Each bundles its
 * parameter definitions, per-series plot styles, display area and axis policy, and the ten are
 * joined with the entries from CalcIndInfo.toCInfo(null) into one ordered list of keyed pairs.
 * Several AxisPolicy values are published as fields, and a name-keyed dictionary is filled last
 * from CalcIndInfo.IndicatorList.
 */
namespace App.Charting
{
    using Microsoft.FSharp.Collections;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using Trading.Chart;
    using CalcParams = Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>;
    using SingleSeriesCalc = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>, Microsoft.FSharp.Core.FSharpFunc<MisaNo.SeriesData.ISeries, System.Tuple<Trading.Chart.ProcessorBase.CalcSetInner, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>, Trading.Chart.ProcessorBase.CalcSetInner>>>>;
    using MultiSeriesCalc = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>, Microsoft.FSharp.Core.FSharpFunc<MisaNo.SeriesData.ISeries[], System.Tuple<Trading.Chart.ProcessorBase.CalcSetInner, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>, Trading.Chart.ProcessorBase.CalcSetInner>>>>;

    /// <summary>
    ///  <see cref="Trading.Chart.ProcessorBase.CalcSetInner"/> 生成関数と指標情報の表。
    /// </summary>
    internal static class IndicatorCatalog
    {
        /// <summary>
        /// Maps an indicator name to its single-series factory and a string tag. The factory is
        /// curried: it takes a parameter list, then one ISeries, and returns a CalcSetInner
        /// together with a function that turns another parameter list into a CalcSetInner. F# maps
        /// compare string keys ordinally, so a lookup must match the registered spelling and case
        /// exactly, e.g. "Bolinger" and "Stocast" as written. DebuggerBrowsable(Never) on this and
        /// every field below hides them from debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpMap<string, Tuple<SingleSeriesCalc, string>> SingleSeriesCalcsByName;
        /// <summary>
        /// Same curried shape as the single-series map, but the second argument is an ISeries array
        /// and there is no string tag; "Diff" is the only registered entry.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpMap<string, MultiSeriesCalc> MultiSeriesCalcsByName;
        /// <summary>
        /// Name-to-IndicatorInfo dictionary assigned as the last step of the static constructor.
        /// Unlike the F# maps and lists here, it is neither readonly nor immutable, so any code in
        /// the assembly can replace it or change its contents after startup.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static Dictionary<string, BaseTypes.IndicatorInfo> IndicatorInfosByName;
        /// <summary>
        /// Ordered (key, IndicatorInfo) pairs: the ten records built in the static constructor come
        /// first, followed by the entries from CalcIndInfo.toCInfo(null), in list order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<string, BaseTypes.IndicatorInfo>> IndicatorInfoList;
        /// <summary>
        /// Axis policy for the moving-average group. Both value settings are AVTAuto and the third
        /// constructor argument is null, matching every policy field here except VolumeAxisPolicy,
        /// whose first setting differs.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy Average3AxisPolicy;
        /// <summary>
        /// Axis policy for the EMA group, built with the same arguments as Average3AxisPolicy but
        /// as a separate instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy EmaAxisPolicy;
        /// <summary>
        /// The only policy field whose first value setting is manual, fixed at 0.0; the second
        /// setting stays automatic.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy VolumeAxisPolicy;
        /// <summary>
        /// Axis policy for VolumeMa3. Unlike VolumeAxisPolicy, both settings are automatic.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy VolumeMa3AxisPolicy;
        /// <summary>
        /// Axis policy for the Bolinger record, with automatic settings on both values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy BolingerAxisPolicy;
        /// <summary>
        /// Axis policy for the KSBolinger record, built separately from BolingerAxisPolicy with the
        /// same arguments.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy KSBolingerAxisPolicy;
        /// <summary>
        /// Axis policy for the Envelope record, with automatic settings.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy EnvelopeAxisPolicy;
        /// <summary>
        /// Axis policy for the Ichimoku record, with automatic settings.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy IchimokuAxisPolicy;
        /// <summary>
        /// Axis policy for the MACD record, with automatic settings.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy MacdAxisPolicy;
        /// <summary>
        /// Axis policy for the ROC record. It is assigned last among the policy fields, just before
        /// the list of records is built.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BaseTypes.AxisPolicy RocAxisPolicy;
        /// <summary>
        /// Mutable and not assigned in the static constructor, so it holds the default 0 until some
        /// other code sets it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int DefaultLength;

        /// <summary>
        /// Turns its params arguments into an F# list in the same order, e.g. ListOf("Short") gives
        /// a one-element list and ListOf() gives the empty list. The constructor uses it wherever
        /// an F# constructor or ListModule call expects an FSharpList.
        /// </summary>
        private static FSharpList<T> ListOf<T>(params T[] items)
        {
            return ListModule.OfArray(items);
        }

        /// <summary>
        /// The CLR runs this once, before the first access to any member, and the fields are
        /// assigned in the order written. If any factory or record constructor throws here, access
        /// to the class raises TypeInitializationException and the class stays unusable for the
        /// rest of the process.
        /// </summary>
        static IndicatorCatalog()
        {
            // Each (name, factory, tag) triple is passed through CalcSetEntryRebuilder, whose type
            // maps it to the Tuple<string, Tuple<factory, tag>> shape that MapModule.OfList needs.
            // OfList adds pairs in list order, so if two entries produced the same key, the later
            // one would replace the earlier. For example, a lookup of "Volume" yields
            // VolumeCalcSetFactory paired with "VOLUME", "VolumeMa3" also carries "VOLUME", and
            // "Vwap" carries "VWAP".
            SingleSeriesCalcsByName = MapModule.OfList<string, Tuple<SingleSeriesCalc, string>>(ListModule.Map<Tuple<string, SingleSeriesCalc, string>, Tuple<string, Tuple<SingleSeriesCalc, string>>>(new CalcIndInfo.CalcSetEntryRebuilder(), ListOf(
                Tuple.Create("Average3", (SingleSeriesCalc) new CalcIndInfo.Average3CalcSetFactory(), ""),
                Tuple.Create("Volume", (SingleSeriesCalc) new CalcIndInfo.VolumeCalcSetFactory(), "VOLUME"),
                Tuple.Create("Bolinger", (SingleSeriesCalc) new CalcIndInfo.BollingerCalcSetFactory(), ""),
                Tuple.Create("KSBolinger", (SingleSeriesCalc) new CalcIndInfo.KsBollingerCalcSetFactory(), ""),
                Tuple.Create("Envelope", (SingleSeriesCalc) new CalcIndInfo.EnvelopeCalcSetFactory(), ""),
                Tuple.Create("Ichimoku", (SingleSeriesCalc) new CalcIndInfo.IchimokuCalcSetFactory(), ""),
                Tuple.Create("MACD", (SingleSeriesCalc) new CalcIndInfo.MacdCalcSetFactory(), ""),
                Tuple.Create("MACD_OLD", (SingleSeriesCalc) new CalcIndInfo.MacdOldCalcSetFactory(), ""),
                Tuple.Create("EMA", (SingleSeriesCalc) new CalcIndInfo.EmaCalcSetFactory(), ""),
                Tuple.Create("EMA_OLD", (SingleSeriesCalc) new CalcIndInfo.EmaOldCalcSetFactory(), ""),
                Tuple.Create("ROC", (SingleSeriesCalc) new CalcIndInfo.RocCalcSetFactory(), ""),
                Tuple.Create("KSROC", (SingleSeriesCalc) new CalcIndInfo.KsRocCalcSetFactory(), ""),
                Tuple.Create("HisVol", (SingleSeriesCalc) new CalcIndInfo.HistoricalVolCalcSetFactory(), ""),
                Tuple.Create("DMI", (SingleSeriesCalc) new CalcIndInfo.DmiCalcSetFactory(), ""),
                Tuple.Create("RSI", (SingleSeriesCalc) new CalcIndInfo.RsiCalcSetFactory(), ""),
                Tuple.Create("Stocast", (SingleSeriesCalc) new CalcIndInfo.StochasticSlowCalcSetFactory(), ""),
                Tuple.Create("PsyCologic", (SingleSeriesCalc) new CalcIndInfo.PsychologicalCalcSetFactory(), ""),
                Tuple.Create("Kairi3", (SingleSeriesCalc) new CalcIndInfo.SmaKairi3CalcSetFactory(), ""),
                Tuple.Create("HLBand", (SingleSeriesCalc) new CalcIndInfo.HlBandCalcSetFactory(), ""),
                Tuple.Create("KSHLBand", (SingleSeriesCalc) new CalcIndInfo.KsHlBandCalcSetFactory(), ""),
                Tuple.Create("ATR", (SingleSeriesCalc) new CalcIndInfo.AtrCalcSetFactory(), ""),
                Tuple.Create("KSATR", (SingleSeriesCalc) new CalcIndInfo.KsAtrCalcSetFactory(), ""),
                Tuple.Create("Parabolic", (SingleSeriesCalc) new CalcIndInfo.ParabolicCalcSetFactory(), ""),
                Tuple.Create("KSParabolic", (SingleSeriesCalc) new CalcIndInfo.KsParabolicCalcSetFactory(), ""),
                Tuple.Create("RCI", (SingleSeriesCalc) new CalcIndInfo.RciCalcSetFactory(), ""),
                Tuple.Create("CCI", (SingleSeriesCalc) new CalcIndInfo.CciCalcSetFactory(), ""),
                Tuple.Create("PercentR", (SingleSeriesCalc) new CalcIndInfo.PercentRCalcSetFactory(), ""),
                Tuple.Create("KSPercentR", (SingleSeriesCalc) new CalcIndInfo.KsPercentRCalcSetFactory(), ""),
                Tuple.Create("AroonIndi", (SingleSeriesCalc) new CalcIndInfo.AroonIndiCalcSetFactory(), ""),
                Tuple.Create("AroonOsci", (SingleSeriesCalc) new CalcIndInfo.AroonOsciCalcSetFactory(), ""),
                Tuple.Create("Momentum", (SingleSeriesCalc) new CalcIndInfo.MomentumCalcSetFactory(), ""),
                Tuple.Create("Vwap", (SingleSeriesCalc) new CalcIndInfo.VwapCalcSetFactory(), "VWAP"),
                Tuple.Create("信用残", (SingleSeriesCalc) new CalcIndInfo.ShinyoZanCalcSetFactory(), ""),
                Tuple.Create("TestCalcWhole", (SingleSeriesCalc) new CalcIndInfo.WholeTestCalcSetFactory(), ""),
                Tuple.Create("AverageN", (SingleSeriesCalc) new CalcIndInfo.AverageNCalcSetFactory(), ""),
                Tuple.Create("DMImod", (SingleSeriesCalc) new CalcIndInfo.DmiModCalcSetFactory(), ""),
                Tuple.Create("RCI3", (SingleSeriesCalc) new CalcIndInfo.Rci3CalcSetFactory(), ""),
                Tuple.Create("ROC2", (SingleSeriesCalc) new CalcIndInfo.Roc2CalcSetFactory(), ""),
                Tuple.Create("MomentumS", (SingleSeriesCalc) new CalcIndInfo.MomentumSgCalcSetFactory(), ""),
                Tuple.Create("ATRChannel", (SingleSeriesCalc) new CalcIndInfo.AtrChannelCalcSetFactory(), ""),
                Tuple.Create("StandardDeviation", (SingleSeriesCalc) new CalcIndInfo.StandardDeviationCalcSetFactory(), ""),
                Tuple.Create("Kaiki", (SingleSeriesCalc) new CalcIndInfo.KaikiCalcSetFactory(), ""),
                Tuple.Create("HinoharaRatio", (SingleSeriesCalc) new CalcIndInfo.HinoharaRatioCalcSetFactory(), ""),
                Tuple.Create("StocastKD", (SingleSeriesCalc) new CalcIndInfo.StochasticKDLineCalcSetFactory(), ""),
                Tuple.Create("StocastDS", (SingleSeriesCalc) new CalcIndInfo.StochasticDLineSlowCalcSetFactory(), ""),
                Tuple.Create("ParabolicDiv", (SingleSeriesCalc) new CalcIndInfo.ParabolicDivCalcSetFactory(), ""),
                Tuple.Create("VolumeMa3", (SingleSeriesCalc) new CalcIndInfo.VolumeCalcMa3SetFactory(), "VOLUME"))));
            // The Diff factory is already a (name, factory) pair, so it goes into the map without
            // a reshaping step.
            MultiSeriesCalcsByName = MapModule.OfList<string, MultiSeriesCalc>(ListOf(
                Tuple.Create("Diff", (MultiSeriesCalc) new CalcIndInfo.DiffCalcSetArrayFactory())));
            // Pairs each IndicatorInfo with its key when IndicatorInfoList is built near the end
            // of the constructor.
            CalcIndInfo.IndicatorKeyPairer keyPairer = new CalcIndInfo.IndicatorKeyPairer();
            // Each policy field is assigned just before its record, but the records receive
            // CalcIndInfo.AxisPolicyOne through AxisPolicyTen, not these fields.
            Average3AxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // Three line plots share the price area (SameArea): the parameters Short, Middle and
            // Long each have a plot reading the series key of the same name, labelled MA1 to MA3.
            // The value type is DOUBLE, the fixed parameter list is empty and no scale lines are
            // given. The trailing option is Some(2), as for every record here except the two
            // volume records, which pass Some(0).
            BaseTypes.IndicatorInfo average3Info = new BaseTypes.IndicatorInfo("Average3", "Average3", "移動平均", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(CalcIndInfo.toPInfo("Short", "移動平均1"), CalcIndInfo.toPInfo("Middle", "移動平均2"), CalcIndInfo.toPInfo("Long", "移動平均3")),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("Short"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory1(), 1.0), true, "MA1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Middle"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory2(), 1.0), true, "MA2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Long"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory3(), 1.0), true, "MA3")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.SameArea, CalcIndInfo.AxisPolicyOne, FSharpOption<int>.Some(2));
            EmaAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // Same parameter keys and plot layout as the Average3 record. Only the labels (EMA1 to
            // EMA3), color factories 4 to 6 and the axis policy member differ, so code that finds
            // plots by series key sees identical keys for both records.
            BaseTypes.IndicatorInfo emaInfo = new BaseTypes.IndicatorInfo("EMA", "EMA", "EMA", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(CalcIndInfo.toPInfo("Short", "移動平均1"), CalcIndInfo.toPInfo("Middle", "移動平均2"), CalcIndInfo.toPInfo("Long", "移動平均3")),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("Short"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory4(), 1.0), true, "EMA1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Middle"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory5(), 1.0), true, "EMA2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Long"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory6(), 1.0), true, "EMA3")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.SameArea, CalcIndInfo.AxisPolicyTwo, FSharpOption<int>.Some(2));
            // Fixing the first value at 0.0 is the only manual axis setting among these fields.
            VolumeAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.NewAVTManual(0.0), BaseTypes.AxisValType.AVTAuto, null);
            // Reuses the three moving-average parameters but plots four series. A bar plot of the
            // Volume series comes first; it has no matching parameter. The Short, Middle and Long
            // lines follow. The record uses a separate area (DiffArea) and passes Some(0) in the
            // last position.
            BaseTypes.IndicatorInfo volumeInfo = new BaseTypes.IndicatorInfo("Volume", "Volume", "売買高", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(CalcIndInfo.toPInfo("Short", "移動平均1"), CalcIndInfo.toPInfo("Middle", "移動平均2"), CalcIndInfo.toPInfo("Long", "移動平均3")),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("Volume"), BaseTypes.SeriesPlot.NewBarPlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory7(), 1.0), true, "売買高"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Short"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory8(), 1.0), true, "売買高MA1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Middle"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory9(), 1.0), true, "売買高MA2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Long"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory10(), 1.0), true, "売買高MA3")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.DiffArea, CalcIndInfo.AxisPolicyThree, FSharpOption<int>.Some(0));
            VolumeMa3AxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // Built exactly like the Volume record: same parameters, same four series keys,
            // DiffArea and Some(0). Only the id, color factories 11 to 14 and AxisPolicyFour
            // differ, so a change to one volume layout has to be repeated in the other.
            BaseTypes.IndicatorInfo volumeMa3Info = new BaseTypes.IndicatorInfo("VolumeMa3", "VolumeMa3", "売買高", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(CalcIndInfo.toPInfo("Short", "移動平均1"), CalcIndInfo.toPInfo("Middle", "移動平均2"), CalcIndInfo.toPInfo("Long", "移動平均3")),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("Volume"), BaseTypes.SeriesPlot.NewBarPlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory11(), 1.0), true, "売買高"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Short"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory12(), 1.0), true, "売買高MA1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Middle"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory13(), 1.0), true, "売買高MA2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Long"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory14(), 1.0), true, "売買高MA3")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.DiffArea, CalcIndInfo.AxisPolicyFour, FSharpOption<int>.Some(0));
            BolingerAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // The Kikan parameter comes from toPInfo, while the three Sigma multipliers are
            // declared directly as DOUBLE parameters with the same trailing arguments (1, false).
            // Seven lines are listed from +σ3 down to −σ3 around the centre Sma series, and each
            // upper key BolSigmaN has a lower partner ending in m.
            BaseTypes.IndicatorInfo bolingerInfo = new BaseTypes.IndicatorInfo("Bolinger", "Bolinger", "ﾎﾞﾘﾝｼﾞｬｰﾊﾞﾝﾄﾞ", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(
                    CalcIndInfo.toPInfo("Kikan", "移動平均"),
                    new BaseTypes.IndicatorParamInfo("Sigma1", "標準偏差1", TypeOfValue.DOUBLE, 1, false),
                    new BaseTypes.IndicatorParamInfo("Sigma2", "標準偏差2", TypeOfValue.DOUBLE, 1, false),
                    new BaseTypes.IndicatorParamInfo("Sigma3", "標準偏差3", TypeOfValue.DOUBLE, 1, false)),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma3"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory15(), 1.0), true, "+σ3"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma2"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory16(), 1.0), true, "+σ2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma1"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory17(), 1.0), true, "+σ1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Sma"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory18(), 1.0), true, "MA"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma1m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory19(), 1.0), true, "-σ1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma2m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory20(), 1.0), true, "-σ2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma3m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory21(), 1.0), true, "-σ3")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.SameArea, CalcIndInfo.AxisPolicyFive, FSharpOption<int>.Some(2));
            KSBolingerAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // Identical in keys, parameters, plot order and area to the Bolinger record. Only the
            // id, color factories 22 to 28 and AxisPolicySix differ. Both records carry the same
            // display label, so the label alone cannot tell them apart.
            BaseTypes.IndicatorInfo ksBolingerInfo = new BaseTypes.IndicatorInfo("KSBolinger", "KSBolinger", "ﾎﾞﾘﾝｼﾞｬｰﾊﾞﾝﾄﾞ", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(
                    CalcIndInfo.toPInfo("Kikan", "移動平均"),
                    new BaseTypes.IndicatorParamInfo("Sigma1", "標準偏差1", TypeOfValue.DOUBLE, 1, false),
                    new BaseTypes.IndicatorParamInfo("Sigma2", "標準偏差2", TypeOfValue.DOUBLE, 1, false),
                    new BaseTypes.IndicatorParamInfo("Sigma3", "標準偏差3", TypeOfValue.DOUBLE, 1, false)),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma3"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory22(), 1.0), true, "+σ3"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma2"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory23(), 1.0), true, "+σ2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma1"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory24(), 1.0), true, "+σ1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Sma"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory25(), 1.0), true, "MA"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma1m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory26(), 1.0), true, "-σ1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma2m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory27(), 1.0), true, "-σ2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("BolSigma3m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory28(), 1.0), true, "-σ3")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.SameArea, CalcIndInfo.AxisPolicySix, FSharpOption<int>.Some(2));
            EnvelopeAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // Reuses the parameter keys Sigma1 to Sigma3 from the Bollinger records, but labels
            // them as deviation rates and reads series keys prefixed Env instead of Bol. The
            // seven-line layout around Sma is otherwise the same.
            BaseTypes.IndicatorInfo envelopeInfo = new BaseTypes.IndicatorInfo("Envelope", "Envelope", "移動平均ｴﾝﾍﾞﾛｰﾌﾟ", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(
                    CalcIndInfo.toPInfo("Kikan", "移動平均"),
                    new BaseTypes.IndicatorParamInfo("Sigma1", "乖離率1", TypeOfValue.DOUBLE, 1, false),
                    new BaseTypes.IndicatorParamInfo("Sigma2", "乖離率2", TypeOfValue.DOUBLE, 1, false),
                    new BaseTypes.IndicatorParamInfo("Sigma3", "乖離率3", TypeOfValue.DOUBLE, 1, false)),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("EnvSigma3"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory29(), 1.0), true, "乖離率+3"),
                    new BaseTypes.SeriesPlotInfo(ListOf("EnvSigma2"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory30(), 1.0), true, "乖離率+2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("EnvSigma1"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory31(), 1.0), true, "乖離率+1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Sma"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory32(), 1.0), true, "MA"),
                    new BaseTypes.SeriesPlotInfo(ListOf("EnvSigma1m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory33(), 1.0), true, "乖離率-1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("EnvSigma2m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory34(), 1.0), true, "乖離率-2"),
                    new BaseTypes.SeriesPlotInfo(ListOf("EnvSigma3m"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory35(), 1.0), true, "乖離率-3")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.SameArea, CalcIndInfo.AxisPolicySeven, FSharpOption<int>.Some(2));
            IchimokuAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // The only record here whose value type is CHDATUM rather than DOUBLE. Its first plot
            // is a cloud spanning two series keys, PrecedLine1 and PrecedLine2, with one color
            // factory for each side and an empty label. The same two keys appear again later as
            // their own line plots, so each of those series is referenced by two plot entries.
            BaseTypes.IndicatorInfo ichimokuInfo = new BaseTypes.IndicatorInfo("Ichimoku", "Ichimoku", "一目均衡表", TypeOfValue.CHDATUM, CalcParams.Empty,
                ListOf(CalcIndInfo.toPInfo("TenkanKikan", "転換線期間"), CalcIndInfo.toPInfo("KijunKikan", "基準線期間"), CalcIndInfo.toPInfo("SpanKikan", "スパン期間")),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("PrecedLine1", "PrecedLine2"), BaseTypes.SeriesPlot.NewCloudPlot(CalcIndInfo.nullV, CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory36(), new CalcIndInfo.UnitColorFactory37()), true, ""),
                    new BaseTypes.SeriesPlotInfo(ListOf("TenkanLine"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory38(), 1.0), true, "転換線"),
                    new BaseTypes.SeriesPlotInfo(ListOf("KijunLine"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory39(), 1.0), true, "基準線"),
                    new BaseTypes.SeriesPlotInfo(ListOf("DelayLine"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory40(), 1.0), true, "遅行線"),
                    new BaseTypes.SeriesPlotInfo(ListOf("PrecedLine1"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory41(), 1.0), true, "先行スパン1"),
                    new BaseTypes.SeriesPlotInfo(ListOf("PrecedLine2"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory42(), 1.0), true, "先行スパン2")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.SameArea, CalcIndInfo.AxisPolicyEight, FSharpOption<int>.Some(2));
            MacdAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // Three parameters feed two line plots, MACD and Signal, and a bar plot OSCI, all in a
            // separate area. The series keys do not repeat the parameter keys MacdShort, MacdLong
            // and SignalKikan, so plots and parameters cannot be matched by name for this record.
            BaseTypes.IndicatorInfo macdInfo = new BaseTypes.IndicatorInfo("MACD", "MACD", "MACD", TypeOfValue.DOUBLE, CalcParams.Empty,
                ListOf(CalcIndInfo.toPInfo("MacdShort", "EMA短期"), CalcIndInfo.toPInfo("MacdLong", "EMA長期"), CalcIndInfo.toPInfo("SignalKikan", "Signal")),
                ListOf(
                    new BaseTypes.SeriesPlotInfo(ListOf("MACD"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory43(), 1.0), true, "MACD"),
                    new BaseTypes.SeriesPlotInfo(ListOf("Signal"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory44(), 1.0), true, "Signal"),
                    new BaseTypes.SeriesPlotInfo(ListOf("OSCI"), BaseTypes.SeriesPlot.NewBarPlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory45(), 1.0), true, "OSCI")),
                FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.DiffArea, CalcIndInfo.AxisPolicyNine, FSharpOption<int>.Some(2));
            // The ROC record, built inline in the list below, receives CalcIndInfo.AxisPolicyTen.
            RocAxisPolicy = new BaseTypes.AxisPolicy(BaseTypes.AxisValType.AVTAuto, BaseTypes.AxisValType.AVTAuto, null);
            // The ten inline records, with ROC built in place as the tenth, are appended ahead of
            // the list returned by CalcIndInfo.toCInfo(null). keyPairer then maps every element to
            // a (key, info) pair in the same order, so average3Info becomes the first pair, ROC
            // the tenth, and the toCInfo entries start at the eleventh. Appending does not merge
            // keys, so a name present in both parts would appear twice in the list.
            IndicatorInfoList = ListModule.Map<BaseTypes.IndicatorInfo, Tuple<string, BaseTypes.IndicatorInfo>>(keyPairer, ListModule.Append(ListOf(
                average3Info, emaInfo, volumeInfo, volumeMa3Info, bolingerInfo, ksBolingerInfo, envelopeInfo, ichimokuInfo, macdInfo,
                new BaseTypes.IndicatorInfo("ROC", "ROC", "ROC", TypeOfValue.DOUBLE, CalcParams.Empty,
                    ListOf(CalcIndInfo.toPInfo("Kikan", "期間")),
                    ListOf(new BaseTypes.SeriesPlotInfo(ListOf("ROC"), BaseTypes.SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new CalcIndInfo.UnitColorFactory46(), 1.0), true, "ROC")),
                    FSharpList<BaseTypes.ScaleLine>.Empty, BaseTypes.IndicatorArea.DiffArea, CalcIndInfo.AxisPolicyTen, FSharpOption<int>.Some(2))),
                CalcIndInfo.toCInfo(null)));
            // Filled from CalcIndInfo.IndicatorList, not from the IndicatorInfoList field assigned
            // just above. How repeated keys are handled is left to Utils.toDictionary.
            IndicatorInfosByName = Utils.toDictionary<string, BaseTypes.IndicatorInfo>(CalcIndInfo.IndicatorList);
        }
    }
}
