/*
 * Builds a single default chart color palette and keeps it in a static field. The static
 * constructor fills two tables. The first is a flat array of named base colors. The second is an
 * array of named groups, each holding its own named colors. Both are converted to F# lists in
 * array order and passed, with a pattern name, to the ColorPattern constructor, and the result is
 * stored in DefaultPalette. Entry pairs a key with a color, Group pairs a group name with a list
 * of entries, and __n79e2c2c4eb9544eaeda0f2c3 builds each Color from four bytes. Callers need no
 * setup call, because the runtime runs the static constructor before the first use of any static
 * member.
 */
using System;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using System.Diagnostics;
using static Trading.Chart.ColorDef;

namespace Trading.Orders
{
    /// <summary>
    /// Holds only static state, so one palette is shared by all readers. With no access modifier,
    /// this top-level class is internal to its assembly, and being static it cannot be
    /// instantiated.
    /// </summary>
    static class ChartColors
    {
        /// <summary>
        /// Because it is readonly, it can be assigned only in the static constructor below, and the
        /// reference cannot change afterwards. The DebuggerBrowsable attribute only hides it from
        /// debugger variable windows and has no effect at run time.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly Trading.Chart.ColorDef.ColorPattern DefaultPalette;
        /// <summary>
        /// Unlike DefaultPalette, any code in the assembly can write this field, and the static
        /// constructor does not set it. It therefore holds 0, the default for an int field, until
        /// something assigns it. It is also hidden from debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static int PatternIndex;

        /// <summary>
        /// Runs once, before the first access to DefaultPalette or PatternIndex. If any step here
        /// throws, the runtime wraps the error in TypeInitializationException, and every later use
        /// of the class fails in the same way, so each table entry must construct cleanly.
        /// </summary>
        static ChartColors()
        {
            // Chart elements that belong to no indicator group, each keyed by a string and kept in
            // this order in the resulting list. As a trace, Entry("Grid",
            // __n79e2c2c4eb9544eaeda0f2c3(255, 192, 192, 192)) gives a tuple with Item1 "Grid" and
            // a Color built from those four bytes. Every entry here passes 255 as the first byte
            // except the one with 128, the only place in this table where that byte differs.
            Tuple<string, Color>[] baseColors = new Tuple<string, Color>[]
            {
                Entry("PAndF_Down", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("PAndF_Up", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("TByT_Dot", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 207, 0)),
                Entry("TByT_Line", __n79e2c2c4eb9544eaeda0f2c3(255, 123, 222, 129)),
                Entry("TICK_T0", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 110, 110)),
                Entry("TICK_TM1", __n79e2c2c4eb9544eaeda0f2c3(255, 70, 70, 255)),
                Entry("不連続要因発生ﾏｰｸ_不連続要因発生ﾏｰｸ", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 128, 0)),
                Entry("価格帯別売買高_価格帯別売買高", __n79e2c2c4eb9544eaeda0f2c3(255, 180, 180, 255)),
                Entry("価格帯別売買高_価格帯別売買高数値最大", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 255)),
                Entry("価格帯別売買高_価格帯別売買高数値最大数値", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 255)),
                Entry("前日終値ﾗｲﾝ_前日終値ﾗｲﾝ", __n79e2c2c4eb9544eaeda0f2c3(255, 90, 0, 92)),
                Entry("描画ｴﾘｱ内_前値比較矢印線", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("描画ｴﾘｱ内_境界線", __n79e2c2c4eb9544eaeda0f2c3(255, 160, 160, 160)),
                Entry("AreaDraw", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("AreaFill", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 255, 255)),
                Entry("Grid", __n79e2c2c4eb9544eaeda0f2c3(255, 192, 192, 192)),
                Entry("SubChartLabel", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("描画ｴﾘｱ内_ﾊﾝﾄﾞﾙ", __n79e2c2c4eb9544eaeda0f2c3(255, 140, 140, 140)),
                Entry("描画ｴﾘｱ内_ｽｹｰﾙﾗｲﾝ", __n79e2c2c4eb9544eaeda0f2c3(128, 192, 192, 192)),
                Entry("Label", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("ChartFill", __n79e2c2c4eb9544eaeda0f2c3(255, 236, 233, 216)),
                Entry("数値読み取り_外枠", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("数値読み取り_数値", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("数値読み取り_日付・時刻", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("数値読み取り_背景", __n79e2c2c4eb9544eaeda0f2c3(255, 208, 224, 255)),
                Entry("数値読み取り_見出(価格)", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("新値足_新値陰線", __n79e2c2c4eb9544eaeda0f2c3(255, 85, 85, 255)),
                Entry("新値足_新値陰線枠", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("新値足_新値陽線", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 149, 152)),
                Entry("新値足_新値陽線枠", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 0)),
                Entry("日中足_バー", __n79e2c2c4eb9544eaeda0f2c3(255, 51, 153, 51)),
                Entry("現在値ﾗﾍﾞﾙ_ﾗﾍﾞﾙ数値", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("現在値ﾗﾍﾞﾙ_ﾗﾍﾞﾙ枠線", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("現在値ﾗﾍﾞﾙ_ﾗﾍﾞﾙ背景", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 255, 0)),
                Entry("TenkanTxt", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("TenkanBorder", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("ｸﾛｽｶｰｿﾙ_ｸﾛｽｶｰｿﾙ", __n79e2c2c4eb9544eaeda0f2c3(255, 144, 144, 144)),
                Entry("ｸﾛｽｶｰｿﾙ_ﾗﾍﾞﾙ数値", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 255)),
                Entry("ｸﾛｽｶｰｿﾙ_ﾗﾍﾞﾙ枠線", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                Entry("ｸﾛｽｶｰｿﾙ_ﾗﾍﾞﾙ背景", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 255, 255)),
                Entry("ﾄﾚﾝﾄﾞﾗｲﾝ_操作対象", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 255, 0)),
                Entry("ﾄﾚﾝﾄﾞﾗｲﾝ_ﾄﾚﾝﾄﾞﾗｲﾝ", __n79e2c2c4eb9544eaeda0f2c3(255, 151, 0, 151)),
                Entry("ﾗｲﾝ_ﾗｲﾝ", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 0, 91)),
                Entry("ﾙｰﾍﾟ_範囲選択ﾗｲﾝ", __n79e2c2c4eb9544eaeda0f2c3(255, 96, 96, 96)),
                Entry("Candle_DownArea", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 255)),
                Entry("Candle_DownFrame", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 128)),
                Entry("Candle_UpArea", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 149, 152)),
                Entry("Candle_UpFrame", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 0)),
                Entry("Candle_UpFrame", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 0))
            };

            // Each element pairs a group name with its own list of key/color entries, so a key's
            // color depends on the group it sits under. For example, Sma is (255, 106, 90, 205)
            // under Bolinger but (255, 221, 0, 221) under KSBolinger. Likewise, Long, Middle and
            // Short recur under Average3, Kairi3 and Volume with different values. Kumo and Kumo2
            // in Ichimoku are the only group entries whose first byte is below 255 (66 and 128).
            Tuple<string, FSharpList<Tuple<string, Color>>>[] indicatorColors = new Tuple<string, FSharpList<Tuple<string, Color>>>[]
            {
                Group("ATR",
                    Entry("ATR", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255))),
                Group("ATRBand",
                    Entry("ATRBand", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("ATRBandm", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("mvav", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 34, 34))),
                Group("AroonIndi",
                    Entry("AroonDown", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("AroonUp", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 34, 34))),
                Group("AroonOsci",
                    Entry("AroonOsci", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255))),
                Group("Average3",
                    Entry("Long", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 128)),
                    Entry("Middle", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 64, 128)),
                    Entry("Short", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 255))),
                Group("Bolinger",
                    Entry("BolSigma1", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 128, 255)),
                    Entry("BolSigma1m", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 128, 255)),
                    Entry("BolSigma2", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 255)),
                    Entry("BolSigma2m", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 255)),
                    Entry("BolSigma3", __n79e2c2c4eb9544eaeda0f2c3(255, 221, 0, 221)),
                    Entry("BolSigma3m", __n79e2c2c4eb9544eaeda0f2c3(255, 221, 0, 221)),
                    Entry("Sma", __n79e2c2c4eb9544eaeda0f2c3(255, 106, 90, 205))),
                Group("KSBolinger",
                    Entry("BolSigma1", __n79e2c2c4eb9544eaeda0f2c3(255, 100, 149, 237)),
                    Entry("BolSigma1m", __n79e2c2c4eb9544eaeda0f2c3(255, 100, 149, 237)),
                    Entry("BolSigma2", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("BolSigma2m", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("BolSigma3", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 34, 34)),
                    Entry("BolSigma3m", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 34, 34)),
                    Entry("Sma", __n79e2c2c4eb9544eaeda0f2c3(255, 221, 0, 221))),
                Group("CCI",
                    Entry("CCI", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255))),
                Group("DMI",
                    Entry("+DI", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 0)),
                    Entry("-DI", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 255)),
                    Entry("ADX", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 222, 0)),
                    Entry("ADXR", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 255))),
                Group("Envelope",
                    Entry("EnvSigma1", __n79e2c2c4eb9544eaeda0f2c3(255, 100, 149, 237)),
                    Entry("EnvSigma1m", __n79e2c2c4eb9544eaeda0f2c3(255, 100, 149, 237)),
                    Entry("EnvSigma2", __n79e2c2c4eb9544eaeda0f2c3(255, 64, 0, 250)),
                    Entry("EnvSigma2m", __n79e2c2c4eb9544eaeda0f2c3(255, 64, 0, 250)),
                    Entry("EnvSigma3", __n79e2c2c4eb9544eaeda0f2c3(255, 160, 0, 0)),
                    Entry("EnvSigma3m", __n79e2c2c4eb9544eaeda0f2c3(255, 160, 0, 0)),
                    Entry("Sma", __n79e2c2c4eb9544eaeda0f2c3(255, 225, 142, 232))),
                Group("HLBand",
                    Entry("Center", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 34, 34)),
                    Entry("HLine", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("LLine", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255))),
                Group("HisVol",
                    Entry("HisVol", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 191, 255))),
                Group("Ichimoku",
                    Entry("CandleLine1", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 149, 152)),
                    Entry("CandleLine2", __n79e2c2c4eb9544eaeda0f2c3(255, 85, 85, 255)),
                    Entry("CandleLineFrame1", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 0)),
                    Entry("CandleLineFrame2", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 0)),
                    Entry("DelayLine", __n79e2c2c4eb9544eaeda0f2c3(255, 64, 64, 64)),
                    Entry("KijunLine", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 0)),
                    Entry("Kumo", __n79e2c2c4eb9544eaeda0f2c3(66, 253, 213, 204)),
                    Entry("Kumo2", __n79e2c2c4eb9544eaeda0f2c3(128, 185, 185, 255)),
                    Entry("PrecedLine1", __n79e2c2c4eb9544eaeda0f2c3(255, 128, 128, 192)),
                    Entry("PrecedLine2", __n79e2c2c4eb9544eaeda0f2c3(255, 128, 128, 255)),
                    Entry("TenkanLine", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 255))),
                Group("Kairi3",
                    Entry("Long", __n79e2c2c4eb9544eaeda0f2c3(255, 249, 220, 123)),
                    Entry("Middle", __n79e2c2c4eb9544eaeda0f2c3(255, 173, 92, 92)),
                    Entry("Short", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 128, 64))),
                Group("MACD",
                    Entry("MACD", __n79e2c2c4eb9544eaeda0f2c3(255, 191, 0, 96)),
                    Entry("OSCI", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 132, 193)),
                    Entry("Signal", __n79e2c2c4eb9544eaeda0f2c3(255, 113, 3, 245))),
                Group("Momentum",
                    Entry("Momentum", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 128)),
                    Entry("Momentum2", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 0)),
                    Entry("Momentum3", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 0)),
                    Entry("Momentum4", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 0))),
                Group("Parabolic",
                    Entry("Parabolic", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 192, 0))),
                Group("PercentR",
                    Entry("PercentR", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255))),
                Group("Pivot",
                    Entry("Pivot", __n79e2c2c4eb9544eaeda0f2c3(255, 179, 176, 24)),
                    Entry("RLine1", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("RLine2", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 34, 34)),
                    Entry("SLine1", __n79e2c2c4eb9544eaeda0f2c3(255, 30, 100, 255)),
                    Entry("SLine2", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 34, 34))),
                Group("PsyCologic",
                    Entry("PsyCologic", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 255))),
                Group("RCI",
                    Entry("RCI", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 128)),
                    Entry("RCI2", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 0))),
                Group("ROC",
                    Entry("ROC", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 255)),
                    Entry("Signal", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 128, 255))),
                Group("RSI",
                    Entry("RSI", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 68, 170))),
                Group("Stocast",
                    Entry("PercentD", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 64, 128)),
                    Entry("PercentK", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 202, 51)),
                    Entry("SPercentD", __n79e2c2c4eb9544eaeda0f2c3(255, 128, 128, 192))),
                Group("VolRatio",
                    Entry("Signal", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 186, 255)),
                    Entry("VRLine", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 100, 52))),
                Group("Volume",
                    Entry("Long", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 225, 113)),
                    Entry("Middle", __n79e2c2c4eb9544eaeda0f2c3(255, 255, 0, 0)),
                    Entry("Short", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 244)),
                    Entry("Today", __n79e2c2c4eb9544eaeda0f2c3(255, 0, 0, 255)),
                    Entry("Volume", __n79e2c2c4eb9544eaeda0f2c3(255, 138, 138, 255))),
                Group("Vwap",
                    Entry("Vwap", __n79e2c2c4eb9544eaeda0f2c3(255, 128, 0, 255))),
                Group("信用残",
                    Entry("MarginBuying", __n79e2c2c4eb9544eaeda0f2c3(255, 78, 51, 147)),
                    Entry("MarginSelling", __n79e2c2c4eb9544eaeda0f2c3(255, 183, 0, 91)))
            };

            // ListModule.OfArray builds a new immutable F# list with the array's elements in the
            // same order, so the palette's lists do not share storage with these local arrays. The
            // inner lists of each group were already built the same way by Group. The pattern name
            // string is passed through as written. This is the only assignment of DefaultPalette,
            // which readonly allows here.
            DefaultPalette = new Trading.Chart.ColorDef.ColorPattern("#3tricoroll", ListModule.OfArray(baseColors), ListModule.OfArray(indicatorColors));
        }

        /// <summary>
        /// Forwards its four bytes unchanged, and in the same order, to Color.FromArgb. The byte
        /// parameter type limits each argument to 0 to 255, so an out-of-range literal such as 256
        /// in any table entry fails to compile rather than wrapping silently.
        /// </summary>
        private static Color __n79e2c2c4eb9544eaeda0f2c3(byte a, byte r, byte g, byte b) => Color.FromArgb(a, r, g, b);

        /// <summary>
        /// Pairs a key with a color so that both tables can be written as short calls. No check is
        /// made on the key, so a null or repeated key passes through into the list unchanged.
        /// </summary>
        private static Tuple<string, Color> Entry(string key, Color color)
        {
            // The result type must be exactly Tuple<string, Color>, the element type of the base
            // array, of the params array in Group, and of the F# lists that ColorPattern receives.
            return new Tuple<string, Color>(key, color);
        }

        /// <summary>
        /// With params, each group can list its entries directly in the call. A call with no
        /// entries receives an empty array and so yields an empty list, not null.
        /// </summary>
        private static Tuple<string, FSharpList<Tuple<string, Color>>> Group(string name, params Tuple<string, Color>[] colors)
        {
            // OfArray keeps argument order, so for ATRBand the list reads ATRBand, ATRBandm, mvav,
            // exactly as the entries are written in the indicator table.
            return new Tuple<string, FSharpList<Tuple<string, Color>>>(name, ListModule.OfArray(colors));
        }
    }
}
