/*
 * Turns one index of the view's _values into a PFValue paired with the node's decimal option. The
 * timestamp and the third item pass through, and pfValue is the third item shifted by the fourth
 * item times the fifth, upward when the flag is true and downward otherwise.
 */
namespace App.Charting
{
    using System;
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal partial class ValueTupleMapper : FSharpFunc<int, Tuple<TypedValue, FSharpOption<int>>>
        {
            public PFView @this;
            public SymbolDataNode d;
            internal ValueTupleMapper(PFView @this, SymbolDataNode d)
            {
                this.@this = @this;
                this.d = d;
            }

            public override Tuple<TypedValue, FSharpOption<int>> Invoke(int ind)
            {
                // The index must lie within _values; an index outside it throws.
                Tuple<bool, DateTime, decimal, decimal, int> tuple = this.@this._values[ind];
                decimal num = tuple.Item3;
                int num2 = tuple.Item5;
                bool flag = tuple.Item1;
                DateTime time = tuple.Item2;
                decimal num3 = tuple.Item4;
                double num4 = Convert.ToDouble(num3) * num2;
                DateTime timestamp = time;
                double num5 = Convert.ToDouble(num);
                double num6 = Convert.ToDouble(num);
                double num7;
                if (flag)
                {
                    num7 = num4;
                }
                else
                {
                    num7 = -num4;
                }
                // Example: the items (true, t, 100, 0.5, 3) give an offset of 1.5 and a pfValue of
                // 101.5; with the flag false the result is 98.5.
                double pfValue = num6 + num7;
                return new Tuple<TypedValue, FSharpOption<int>>(TypedValue.NewPFValue(timestamp, num5, pfValue), this.d.symbolDetail.decimalOpt);
            }
        }
    }
}
