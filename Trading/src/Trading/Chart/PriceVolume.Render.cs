using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Trading.SeriesData;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    // The price-volume (volume by price band) drawing that priceVolumeRenderF and
    // VolumeBarDrawer call.
    public static partial class PriceVolume
    {
        /// <summary>
        /// Writes the largest band's volume right of its bar on a background box (the colours and
        /// font the drawer was given), centred on the band.
        /// </summary>
        internal static void cct(Font indifont, Color maxVNC, Color maxBack, double[] labels, double range, double[] vols, FSharpFunc<double, double> toUiY, int index, double barWidth, double barLeft, IGraphics g, Unit unitVar)
        {
            IUIContext ui = Environment._uiContext.contents;
            string s = vols[index].ToString("N0");
            SizeF size = g.MeasureString(s, indifont);
            double y = toUiY.Invoke(labels[0] + (index - 0.5) * range) - size.Height / 2.0;
            RectangleF box = new RectangleF(barLeft + barWidth + 2.0, y, size.Width + 4.0, size.Height);
            g.FillRectangleR(ui.CreateSolidBrush(maxBack), box);
            g.DrawString(s, indifont, ui.CreateSolidBrush(maxVNC), box.Left + 2.0, box.Top);
        }

        public partial class PriceVolumeProc
        {
            /// <summary>
            /// Sums the volume of the main data's bars in view by price band (the bands between
            /// the y labels of the area, band 0 below the first) and draws one bar per band from
            /// the area's left edge, the largest dispWidthRatioF() of the area's width, each
            /// ratioF() of its band high, centred. The largest band is marked with its volume when
            /// maxDispF() says so. The (band price, volume) pairs drawn are kept in _vols.
            /// </summary>
            internal void curPriceVolumeRenderF<a>(Chart chart, IView view, a font, FSharpFunc<String, Color> colorF, AreaInfo aInfo, XYTransform trans, IGraphics g)
            {
                FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>> found = FindIndexedNode(view, view.MainData);
                if (found == null) return;
                FSharpFunc<int, double> indToInter = found.Value.Item1;
                MisaNo.SeriesData.Series<ChDatum> ser = ProcessorBase.toChSeriesPair(found.Value.Item2.seriesPair).series;
                RectangleF rect = trans.ctr;
                var shown = Enumerable.Range(0, ser.Count).Select(i => new { x = trans.ctm.Invoke(indToInter.Invoke(i)), d = ser[i] })
                    .Where(p => p.x >= rect.Left && p.x <= rect.Left + rect.Width).Select(p => p.d).ToArray();
                if (shown.Length == 0) return;
                double lo = shown.Min(d => d.low), hi = shown.Max(d => d.high);
                double[] labels = RenderUtil.labelPositions(rect, lo, hi, Environment._mainLabelSpace.contents, found.Value.Item2.symbolDetail.decimalOpt, true).Item1;
                if (labels.Length < 2) return;
                double range = labels[1] - labels[0];
                int num = labels.Length;
                double[] vols = ZeroValueSequence(num).ToArray();
                foreach (ChDatum d in shown)
                {
                    int pos = d.close < labels[0] ? 0 : Math.Min(num, (int)Math.Floor((d.close - labels[0]) / range) + 1);
                    vols[pos] += d.volume;
                }
                _vols = ZeroPairSequence(num).ToArray();
                Tuple<int, int, double> max = SeqModule.Fold<double, Tuple<int, int, double>>(new MaxTrackerFactory(), new Tuple<int, int, double>(0, 0, 0.0), vols);
                if (max.Item3 <= 0.0) return;
                FSharpFunc<double, double> toUiY = new ComposedFunction(trans.cto, trans.ctp);
                double ratio = ratioF.Invoke(null);
                double maxW = rect.Width * dispWidthRatioF.Invoke(null);
                IUIContext ui = Environment._uiContext.contents;
                SolidBrush brush = ui.CreateSolidBrush(colorF.Invoke("価格帯別売買高_価格帯別売買高"));
                Color maxBack = colorF.Invoke("価格帯別売買高_価格帯別売買高数値最大");
                Color maxVNC = colorF.Invoke("価格帯別売買高_価格帯別売買高数値最大数値");
                bool showMax = maxDispF.Invoke(null);
                for (int i = 0; i <= num; i++)
                {
                    if (vols[i] <= 0.0) continue;
                    double y1 = ComputeBarY(labels, range, toUiY, ratio, i);
                    double y2 = ComputeBarY(labels, range, toUiY, 1.0 - ratio, i);
                    new VolumeBarDrawer(fontF.Invoke(null), maxVNC, maxBack, labels, range, vols, _vols, toUiY, i, Math.Min(y1, y2), Math.Max(y1, y2), vols[i] / max.Item3 * maxW, rect.Left, showMax && i == max.Item2, brush).Invoke(g);
                }
            }
        }
    }
}
