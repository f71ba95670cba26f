/*
 * Helpers for drawing a price-volume histogram on a chart, where each price level is spaced a
 * fixed range from the first label and gets its own volume bar. ComputeBarY maps a level position
 * to a UI y coordinate. MaxTracker and MaxTrackerFactory form a fold step that finds the largest
 * volume and its index, and ComposedFunction chains two coordinate mappings. VolumeBarDrawer
 * paints one bar and, as it draws, writes that level's price and volume into a shared PriceVolumes
 * array, so a slot is filled only once its drawer has run.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;

using static Trading.Chart.BaseTypes;
using MisaNo.UI;

namespace Trading.Chart
{
    public static partial class PriceVolume
    {
        /// <summary>
        /// The result is labels[0] + (ratio + pos - 1) * range before the toUIY mapping. With
        /// labels[0] = 100, range = 10 and ratio = 0.5, pos 0 gives 95, pos 1 gives 105 and pos 2
        /// gives 115, so positions sit one range apart and ratio shifts them within a level. labels
        /// must hold at least one element.
        /// </summary>
        internal static double ComputeBarY(double[] labels, double range, FSharpFunc<double, double> toUIY, double ratio, double pos)
        {
            if (pos == 0) return toUIY.Invoke(labels[0] - (1 - ratio) * range);

            return toUIY.Invoke(labels[0] + (ratio + (pos - 1)) * range);
        }

        public partial class PriceVolumeProc
        {
            /// <summary>
            /// Each of these settings is held as a function of Unit, so its current value is read
            /// whenever it is invoked rather than fixed when the object is built.
            /// </summary>
            internal FSharpFunc<Unit, double> ratioF;
            internal FSharpFunc<Unit, bool> maxDispF;
            internal FSharpFunc<Unit, Font> fontF;
            internal FSharpFunc<Unit, double> dispWidthRatioF;
            internal Tuple<double, double>[] _vols;

            /// <summary>
            /// Passes every argument unchanged to curPriceVolumeRenderF, so the rendering behaviour
            /// is whatever that member does.
            /// </summary>
            public void priceVolumeRenderF<a>(Chart chart, IView view, a font, FSharpFunc<String, Color> colorF,
                                  AreaInfo aInfo, XYTransform trans, IGraphics g)
            {
                this.curPriceVolumeRenderF<a>(chart, view, font, colorF, aInfo, trans, g);
            }

            /// <summary>
            /// Returns Some of the view's NodeToIndToInter mapping for the node, paired with the
            /// node itself. This happens only when the view is a TSView or TByTView and dNodeOpt is
            /// Some. A null option is F# None, and any other view type or a missing node yields
            /// None.
            /// </summary>
            internal FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>> 
                FindIndexedNode(IView view, FSharpOption<SymbolDataNode> dNodeOpt) => 
                    (view is TSView tsview
                      ? (dNodeOpt != null
                            ? FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>>
                                .Some(Tuple.Create(tsview.NodeToIndToInter.Invoke(dNodeOpt.Value),
                                                    dNodeOpt.Value))
                            : null)
                      : (view is TByTView tbyTView && dNodeOpt != null
                            ? FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>>
                                .Some(Tuple.Create(tbyTView.NodeToIndToInter.Invoke(dNodeOpt.Value),
                                                    dNodeOpt.Value)) 
                            : null));
        }

        /// <summary>
        /// Both sequences yield num + 1 items because the loop runs from 1 to num + 1. For example,
        /// num = 3 gives four zeros, while num of -1 or less gives an empty sequence.
        /// </summary>
        internal static IEnumerable<double> ZeroValueSequence(int num) { for (int i = 1; i <= num + 1; ++i) yield return 0.0; }
        internal static IEnumerable<Tuple<double, double>> ZeroPairSequence(int num) { for (int i = 1; i <= num + 1; ++i) yield return Tuple.Create(0.0, 0.0); }

        /// <summary>
        /// One step of a running maximum: the state is (next index, index of the maximum, maximum
        /// value), and Invoke returns the state after seeing v. From (2, 0, 5.0), v = 7 gives (3,
        /// 2, 7.0), while v = 5 gives (3, 0, 5.0). The comparison is strict, so ties keep the
        /// earlier index.
        /// </summary>
        internal class MaxTracker : FSharpFunc<double, Tuple<int, int, double>>
        {
            public override Tuple<int, int, double> Invoke(double v) => 
                maxV < v ? Tuple.Create(Index + 1, Index, v) : Tuple.Create(Index + 1, maxInd, maxV);

            public int Index;
            public int maxInd;
            public double maxV;
            internal MaxTracker(int index,
                                       int maxInd,
                                       double maxV) {
              this.Index = index;
              this.maxInd = maxInd;
              this.maxV = maxV;
            }
        }

        /// <summary>
        /// Turns a state tuple into the MaxTracker that consumes the next value, letting the
        /// tracker serve as a curried fold step.
        /// </summary>
        internal class MaxTrackerFactory : FSharpFunc<Tuple<int, int, double>, FSharpFunc<double, Tuple<int, int, double>>>
        {
            internal MaxTrackerFactory() {
            }

            public override FSharpFunc<double, Tuple<int, int, double>> Invoke(Tuple<int, int, double> 
                tupledArg) {
              int item = tupledArg.Item1;
              int item2 = tupledArg.Item2;
              double item3 = tupledArg.Item3;
              return new MaxTracker(item, item2, item3);
            }
        }

        /// <summary>
        /// Applies First and then Second, so Second receives First's output.
        /// </summary>
        internal class ComposedFunction : FSharpFunc<double, double>
        {
            public override double Invoke(double x) => Second.Invoke(First.Invoke(x));
                                                    
            public FSharpFunc<double, double> First;
            public FSharpFunc<double, double> Second;
            internal ComposedFunction(FSharpFunc<double, double> first,
                                         FSharpFunc<double, double> second) {
              this.First = first;
              this.Second = second;
            }
        }

        /// <summary>
        /// Draws the bar for one price level when invoked with a graphics context, and returns null
        /// as the F# unit value.
        /// </summary>
        internal class VolumeBarDrawer : FSharpFunc<IGraphics, Unit>
        {
            public override Unit Invoke(IGraphics g) {
              // The rectangle's height is Bottom minus Top, spanning from the bar's top edge to
              // its bottom edge.
              g.FillRectangle(brush, BarLeft, Top, BarWidth, (Bottom - Top));
              // The recorded price is labels[0] plus Index ranges. With labels[0] = 100 and range
              // = 10, Index 3 stores price 130 with vols[3] beside it. PriceVolumes is shared with
              // the caller, so this write fills that slot as a side effect of drawing.
              var y1 = labels[0] + Index * range;
              var y2 = vols[Index];
              PriceVolumes[Index] = Tuple.Create(y1, y2);
              // Only the bar flagged as the maximum gets the extra cct call with the max colors
              // and indicator font. Other bars just fill their rectangle.
              if (asMax) {
                cct(indifont, maxVNC, maxBack, labels, range, vols, ToUiY, Index, BarWidth, BarLeft, g, null);
                return null;
              }
              else {
                return null;
              }
            }

            public Font indifont;
            public Color maxVNC;
            public Color maxBack;
            public double[] labels;
            public double range;
            public double[] vols;
            public Tuple<double, double>[] PriceVolumes;
            public FSharpFunc<double, double> ToUiY;
            public int Index;
            public double Top;
            public double Bottom;
            public double BarWidth;
            public double BarLeft;
            public bool asMax;
            public SolidBrush brush;
            internal VolumeBarDrawer(Font indifont,
                                         Color maxVNC,
                                         Color maxBack,
                                         double[] labels,
                                         double range,
                                         double[] vols,
                                         Tuple<double, double>[] priceVolumes,
                                         FSharpFunc<double, double> toUiY,
                                         int index,
                                         double top,
                                         double bottom,
                                         double barWidth,
                                         double barLeft,
                                         bool asMax,
                                         SolidBrush brush) {
              this.indifont = indifont;
              this.maxVNC = maxVNC;
              this.maxBack = maxBack;
              this.labels = labels;
              this.range = range;
              this.vols = vols;
              this.PriceVolumes = priceVolumes;
              this.ToUiY = toUiY;
              this.Index = index;
              this.Top = top;
              this.Bottom = bottom;
              this.BarWidth = barWidth;
              this.BarLeft = barLeft;
              this.asMax = asMax;
              this.brush = brush;
            }
        }
    }
}
