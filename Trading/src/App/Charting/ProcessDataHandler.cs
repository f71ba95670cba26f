/*
 * Reacts to a processing notification for the view. For ProcData with item tag 0 and a main data
 * node present, it reloads the close values, derives the box size from their range, records the
 * initial min and max, and notifies an optional listener. It then recomputes the values and
 * viewport and requests a render. Other ProcData tags only refresh the data state, while other
 * process types and the tuple's int are ignored.
 */
namespace App.Charting
{
    using System;
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using static Trading.Chart.Processor;
    using Trading.SeriesData;
    using MisaNo.SeriesData;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class ProcessDataHandler : FSharpFunc<Tuple<int, ProcessType>, Unit>
        {
            public PFView @this;

            public override Unit Invoke(Tuple<int, ProcessType> tupledArg)
            {
                ProcessType tab = tupledArg.Item2;
                if (tab is ProcessType.ProcData)
                {
                    ProcessType.ProcData data = (ProcessType.ProcData) tab;
                    if (data.item.Tag == 0)
                    {
                        FSharpOption<SymbolDataNode> option = this.@this.core._mainData;
                        if (option != null)
                        {
                            SymbolDataNode node = option.Value;
                            this.@this._chValues = ((ISeries<ChDatum>) ProcessorBase.toChSeriesPair(node.seriesPair).series).Values;
                            // The fold is seeded with Double.MaxValue and its negative so that the
                            // first close replaces both. Closes 98, 103 and 101 end as (98, 103),
                            // and an empty series leaves the seeds unchanged.
                            Tuple<double, double> tuple = ArrayModule.Fold<ChDatum, Tuple<double, double>>(new MinMaxFolder(), new Tuple<double, double>(1.7976931348623157E+308, -1.7976931348623157E+308), this.@this._chValues);
                            double minV = tuple.Item1;
                            double num2 = tuple.Item2;
                            // The box is derived from the spread of closes, 5 in that example. It
                            // is set together with _initMin and _initMax before the listener and
                            // calcValues run.
                            this.@this._box = this.@this.boxFromDiff(num2 - minV);
                            this.@this._initMin = minV;
                            this.@this._initMax = num2;
                            FSharpOption<FSharpFunc<double, Unit>> option2 = this.@this._boxInitNotify;
                            if (option2 != null)
                            {
                                FSharpFunc<double, Unit> func = option2.Value;
                                func.Invoke(this.@this._box);
                            }
                            this.@this.calcValues();
                            this.@this._vPort = new Viewport(-1.0, 1.7976931348623157E+308, 0.0, num2, 0.0, 0.0, 0.0);
                            this.@this.core.calcMinMax_MainSub();
                            this.@this.setVPort();
                            this.@this.core.SetDataStateIfNeedBe();
                            this.@this.core.raiseRender(false);
                            return null;
                        }
                        return null;
                    }
                    this.@this.core.SetDataStateIfNeedBe();
                    return null;
                }
                return null;
            }
        }
    }
}
