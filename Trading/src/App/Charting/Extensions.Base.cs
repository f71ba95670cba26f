/*
 * Holds shared chart defaults: a starting value range, an X axis pair that leaves values
 * unchanged, a log-scale Y axis pair and a four-colour candle set. The small sealed classes
 * subclass F# function types so F# chart code can call them through Invoke, and each transform
 * pair couples a forward map with its inverse.
 */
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

        /// <summary>
        /// Both halves return their input, so 42.0 stays 42.0 in either direction.
        /// </summary>
        internal static readonly TransformPair<double, double> XTransform = new TransformPair<double, double>(new IdentityMapper(), new IdentityMapperB());

        /// <summary>
        /// Forward maps through log10 and back through powers of ten; inputs must be positive.
        /// </summary>
        internal static readonly TransformPair<double, double> YTransform = new TransformPair<double, double>(new Log10Scale(), new PowerTenScale());

        /// <summary>
        /// The colour functions go in the order light red, dark red, light green, dark green.
        /// CandleColor decides which part of a candle each one paints.
        /// </summary>
        internal static readonly CandleColor DefaultCandleColor = new CandleColor(
            new RedLightColor(),
            new RedDarkColor(),
            new GreenLightColor(),
            new GreenDarkColor());

        internal static int Counter = 0;
    }

    internal sealed class IdentityMapper : Microsoft.FSharp.Core.FSharpFunc<double, double>
    {
        public override double Invoke(double v) { return v; }
    }

    /// <summary>
    /// Same body as IdentityMapper; it fills the inverse slot of XTransform.
    /// </summary>
    internal sealed class IdentityMapperB : Microsoft.FSharp.Core.FSharpFunc<double, double>
    {
        public override double Invoke(double v) { return v; }
    }

    /// <summary>
    /// With PowerTenScale it forms the Y round trip: 1000 maps to 3, and 3 maps back to 1000. Zero
    /// gives negative infinity and a negative input gives NaN.
    /// </summary>
    internal sealed class Log10Scale : Microsoft.FSharp.Core.FSharpFunc<double, double>
    {
        public override double Invoke(double v) { return Math.Log10(v); }
    }

    internal sealed class PowerTenScale : Microsoft.FSharp.Core.FSharpFunc<double, double>
    {
        public override double Invoke(double v) { return Math.Pow(10.0, v); }
    }

    /// <summary>The default candle colours: red for rising bars, green for falling ones.</summary>
    internal sealed class RedLightColor : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Color>
    {
        /// <summary>
        /// Each Invoke builds a new opaque colour with alpha 255 from fixed channel values. The
        /// Unit argument carries no data.
        /// </summary>
        public override Color Invoke(Microsoft.FSharp.Core.Unit u) { return Color.FromArgb(255, 255, 100, 100); }
    }

    internal sealed class RedDarkColor : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Color>
    {
        public override Color Invoke(Microsoft.FSharp.Core.Unit u) { return Color.FromArgb(255, 200, 0, 0); }
    }

    internal sealed class GreenLightColor : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Color>
    {
        public override Color Invoke(Microsoft.FSharp.Core.Unit u) { return Color.FromArgb(255, 100, 200, 100); }
    }

    internal sealed class GreenDarkColor : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Color>
    {
        public override Color Invoke(Microsoft.FSharp.Core.Unit u) { return Color.FromArgb(255, 0, 140, 0); }
    }
}
