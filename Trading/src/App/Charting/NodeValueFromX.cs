/*
 * Resolves the value shown at a screen x for a data node. The x is reverse-transformed into an
 * inter coordinate, and the first index of _values whose inter position lies within half a unit of
 * it is mapped by ValueTupleMapper into a PFValue.
 */
namespace App.Charting
{
    using System;
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Trading.SeriesData;
    using MisaNo.SeriesData;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class NodeValueFromX : FSharpFunc<SymbolDataNode, DNodeValFromX>
        {
            public PFView @this;
            public double x;
            internal NodeValueFromX(PFView @this, double x)
            {
                this.@this = @this;
                this.x = x;
            }

            public override DNodeValFromX Invoke(SymbolDataNode d)
            {
                ViewCore<ChDatum> core = this.@this.core;
                // The reverse transform is rebuilt from the current main-area info on each call,
                // so the conversion follows the latest layout.
                double num = core._mATransSetF.Invoke(core._mAInfo).xyRevTransformFactory.Invoke((Unit) null).xUIToInterFunc.Invoke(this.x);
                SymbolDataNode node = d;
                ValueTupleMapper mappingArg = new ValueTupleMapper(this.@this, d);
                // Example: an x that maps to 4.3 gives the window 3.8 to 4.8.
                double from = num - 0.5;
                double t = num + 0.5;
                FSharpFunc<double, bool> p2 = new InRangePredicate(from, t);
                IndexInRangeFilter pred = new IndexInRangeFilter(this.@this, p2);
                // Indices are scanned from 0 upward and the first match wins. An empty _values or
                // no match gives None.
                return new DNodeValFromX(node, OptionModule.Map<int, Tuple<TypedValue, FSharpOption<int>>>(mappingArg, ListModule.TryFind<int>(pred, SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, this.@this._values.Length - 1))))), ViewCoreUtil.chMdPolicyToDataF(d, this.@this.core._multiDataPolicy), FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double>>.Empty, null);
            }
        }
    }
}
