using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart.Proto
{
    /// <summary>
    /// The chart wrapper's helper module: plots of the main data, the kv switches, the shared
    /// colour pattern, and the read-value handler.
    /// </summary>
    public static partial class Util
    {
        /// <summary>
        /// The colour pattern set for the whole app; charts made after the call take it.
        /// </summary>
        internal static ColorDef.ColorPattern _colorPattern;

        public static ColorDef.ColorPattern colorPattern { get { return _colorPattern; } }

        public static void setColorPattern(ColorDef.ColorPattern pattern)
        {
            _colorPattern = pattern;
        }

        /// <summary>A switch of the kv map; a key that is not there reads as off.</summary>
        public static bool asBool<K>(FSharpMap<K, bool> kvMap, K key)
        {
            FSharpOption<bool> v = MapModule.TryFind<K, bool>(key, kvMap);
            return v != null && v.Value;
        }

        /// <summary>Candles in the pattern's candle colours, looked up by name on each draw.</summary>
        public static ChDataPlot candlePlot(FSharpFunc<string, FSharpFunc<Unit, Color>> colorF)
        {
            return ChDataPlot.NewChCandle(new CandleColor(colorF.Invoke("Candle_UpFrame"), colorF.Invoke("Candle_UpArea"),
                colorF.Invoke("Candle_DownFrame"), colorF.Invoke("Candle_DownArea")));
        }

        /// <summary>A close line in the pattern's line colour.</summary>
        public static ChDataPlot linePlot(double lineWidth, FSharpFunc<string, FSharpFunc<Unit, Color>> colorF)
        {
            return ChDataPlot.NewChLine(colorF.Invoke("ﾗｲﾝ_ﾗｲﾝ"), lineWidth);
        }

        /// <summary>
        /// A close line filled below, from the line colour at the top to the area's fill colour at
        /// the bottom.
        /// </summary>
        public static ChDataPlot lineFillPlot(double lineWidth, FSharpFunc<string, FSharpFunc<Unit, Color>> colorF)
        {
            return ChDataPlot.NewChLineFill(colorF.Invoke("ﾗｲﾝ_ﾗｲﾝ"), lineWidth, colorF.Invoke("ﾗｲﾝ_ﾗｲﾝ"), colorF.Invoke("AreaFill"));
        }

        /// <summary>Where the read-value box stands.</summary>
        public abstract class RVHInfoPosType
        {
            internal RVHInfoPosType() { }

            public static RVHInfoPosType NewLeftOrRight(double item1, double item2, double item3)
            {
                return new LeftOrRight(item1, item2, item3);
            }

            public bool IsLeftOrRight { get { return this is LeftOrRight; } }

            /// <summary>
            /// At the left or the right edge of the main area, on the side away from the cursor:
            /// Item1 the box width, Item2 its distance from the edge, Item3 its distance from the top.
            /// </summary>
            public sealed class LeftOrRight : RVHInfoPosType
            {
                internal readonly double item1;
                internal readonly double item2;
                internal readonly double item3;

                internal LeftOrRight(double item1, double item2, double item3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }

                public double Item1 { get { return item1; } }
                public double Item2 { get { return item2; } }
                public double Item3 { get { return item3; } }
            }
        }
    }
}
