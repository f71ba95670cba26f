using MisaNo.UI.Primitive;
using System;
using static Trading.Chart.BaseTypes;
using static Trading.Chart.Utils;

namespace App.Charting
{
    internal static class ChartDefaults
    {
        /// <summary>
        /// Starts inverted (min = MaxValue, max = MinValue) so the first real value seen replaces
        /// both ends when widening the range.
        /// </summary>
        internal static readonly Tuple<double, double> DefaultRange =
            new Tuple<double, double>(double.MaxValue, double.MinValue);

        internal static readonly TransformPair<double, double> XTransform = new TransformPair<double, double>(new IdentityMapper(), new IdentityMapperB());

        /// <summary>
        /// Forward maps through log10 and back through powers of ten; inputs must be positive.
        /// </summary>
        internal static readonly TransformPair<double, double> YTransform = new TransformPair<double, double>(new Log10Scale(), new PowerTenScale());

        internal static readonly CandleColor DefaultCandleColor = new CandleColor(
            new RedLightColor(),
            new RedDarkColor(),
            new GreenLightColor(),
            new GreenDarkColor());

        internal static int Counter = 0;
    }
}
