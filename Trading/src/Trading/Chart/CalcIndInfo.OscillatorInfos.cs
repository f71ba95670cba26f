using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using static Trading.Chart.BaseTypes;
using static Trading.Chart.ProcessorBase;

namespace Trading.Chart
{
    public static partial class CalcIndInfo
    {
        /// <summary>
        /// The multi-series counterpart of keyToCalcIndiInfo: the key finds the IndicatorInfo in
        /// indDic, and its calcKeyValue finds the calculation in mdnCalcDic. Returns (calculation,
        /// info). Unknown keys throw like the Dictionary/FSharpMap indexers do.
        /// </summary>
        public static Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries[], Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, IndicatorInfo>
            keyToMDNCalcIndiInfo(string key)
        {
            IndicatorInfo info = CalcIndInfo.indDic[key];
            return new Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries[], Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, IndicatorInfo>(
                CalcIndInfo.mdnCalcDic[info.calcKeyValue], info);
        }

        static FSharpList<T> L<T>(params T[] xs) { return ListModule.OfArray(xs); }

        static SeriesPlotInfo line(string ser, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> c, string name)
        {
            return new SeriesPlotInfo(L(ser), SeriesPlot.NewLinePlot(nullV, c, 1.0), true, name);
        }

        static IndicatorInfo diffAreaInfo(string key, string title, FSharpList<IndicatorParamInfo> prms, FSharpList<SeriesPlotInfo> plots, int digits)
        {
            return diffAreaInfo(key, title, TypeOfValue.DOUBLE, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>.Empty, prms, plots, digits);
        }

        // src: the series the calculation reads (bars for those that need high/low); fixed: the
        // parameters the screens do not set.
        static IndicatorInfo diffAreaInfo(string key, string title, TypeOfValue src, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> fixedPrms, FSharpList<IndicatorParamInfo> prms, FSharpList<SeriesPlotInfo> plots, int digits)
        {
            return new IndicatorInfo(key, key, title, src, fixedPrms, prms, plots,
                FSharpList<ScaleLine>.Empty, IndicatorArea.DiffArea, new AxisPolicy(AxisValType.AVTAuto, AxisValType.AVTAuto, null), FSharpOption<int>.Some(digits));
        }

        /// <summary>
        /// The indicator infos the catalogue appends after its own list: the oscillators the
        /// chart screens offer (chartIndProps.json) beyond the catalogue's overlays. Parameter keys
        /// are the ones their Techs calculations read (HisVol's Term, which the screens do not set,
        /// at its default); series names the ones they output. The
        /// colours are the placeholder factories (transparent) that the app recolours by plot name.
        /// </summary>
        public static FSharpList<IndicatorInfo> toCInfo(Unit unitVar0)
        {
            return L(
                new IndicatorInfo("Vwap", "Vwap", "VWAP", TypeOfValue.DOUBLE, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>.Empty, FSharpList<IndicatorParamInfo>.Empty,
                    L(line("Vwap", new UnitColorFactory47(), "VWAP")),
                    FSharpList<ScaleLine>.Empty, IndicatorArea.SameArea, new AxisPolicy(AxisValType.AVTAuto, AxisValType.AVTAuto, null), FSharpOption<int>.Some(2)),
                diffAreaInfo("Stocast", "ストキャスティクス", TypeOfValue.CHDATUM, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>.Empty, L(toPInfo("KKikan", "%K"), toPInfo("DKikan", "%D"), toPInfo("SDKikan", "Slow%D")),
                    L(line("PercentK", new UnitColorFactory48(), "%K"), line("PercentD", new UnitColorFactory49(), "%D"), line("SPercentD", new UnitColorFactory50(), "Slow%D")), 2),
                diffAreaInfo("Momentum", "モメンタム", L(toPInfo("Kikan", "期間")), L(line("Momentum", new UnitColorFactory51(), "モメンタム")), 2),
                diffAreaInfo("RSI", "RSI", L(toPInfo("Kikan", "期間")), L(line("RSI", new UnitColorFactory52(), "RSI")), 2),
                diffAreaInfo("DMI", "DMI", TypeOfValue.CHDATUM, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>.Empty, L(toPInfo("DMIKikan", "DMI期間"), toPInfo("ADXKikan", "ADX期間"), toPInfo("ADXRKikan", "ADXR期間")),
                    L(line("+DI", new UnitColorFactory53(), "+DI"), line("-DI", new UnitColorFactory54(), "-DI"), line("ADX", new UnitColorFactory55(), "ADX"), line("ADXR", new UnitColorFactory56(), "ADXR")), 2),
                diffAreaInfo("HisVol", "ヒストリカル・ボラティリティ", TypeOfValue.DOUBLE, ListModule.Filter(FSharpFunc<Tuple<string, Tuple<object, TypeOfValue>>, bool>.FromConverter(p => p.Item1 == "Term"), App.Charting.IndicatorDefaults.KikanTermPair), L(toPInfo("Kikan", "期間")), L(line("HisVol", new UnitColorFactory57(), "HV")), 2),
                diffAreaInfo("PsyCologic", "サイコロジカル", L(toPInfo("Kikan", "期間")), L(line("PsyCologic", new UnitColorFactory58(), "サイコロジカル")), 2));
        }
    }
}
