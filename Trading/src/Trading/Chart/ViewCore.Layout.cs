using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using App.Charting;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart {
    public partial class ViewCore<datum> {
        /// <summary>
        /// Lays the areas out in the view's size. The style's margin surrounds everything; the y
        /// labels (their current width, at least the style's minimum when the y axis is on) and
        /// the style's extra right margin sit right of the areas. Side areas take their ratio of
        /// the width at the left of the main area's row. The height left after the x axes (under
        /// the main area when its axis is on, under the last sub area when the sub axis is on)
        /// goes to the main area by Main1SubRatio, shrunk by the reduction ratio for each sub area
        /// past the first (capped by mainRatioMax); the sub areas share the rest equally.
        /// </summary>
        internal void reLayout() {
            if (_style == null) {
                return;
            }
            double margin = _style.Margin;
            double left = margin;
            double top = margin;
            double yW = _style.YAxisEnable ? Math.Max(_layoutB.ThirdValue, _style.YLabelWidthMin) : 0.0;
            double rMarginPlus = _style.RMarginPlus;
            double areaWidth = Math.Max(0.0, _size.Width - left - margin - yW - rMarginPlus);
            double areaHeight = Math.Max(0.0, _size.Height - top - margin);
            _layoutB = new LayoutBase(left, top, _layoutB.ThirdValue, margin, rMarginPlus, areaHeight, areaWidth);
            int n = subNum();
            Tuple<bool, bool> ax = mainSubXAx(n);
            double mainAxH = ax.Item1 ? _style.XAxisH : 0.0;
            double subAxH = (n > 0 && ax.Item2) ? _style.XAxisH : 0.0;
            double avail = Math.Max(0.0, areaHeight - mainAxH - subAxH);
            double mainFrac = 1.0;
            if (n > 0) {
                mainFrac = Math.Min(Math.Max(0.0, mainRatioMax()), _main1SubRatio * Operators.OperatorIntrinsics.PowDouble(_mainHReduceR, n - 1));
            }
            double mainH = avail * mainFrac;
            double sideRatio = ListModule.SumBy<Tuple<AreaInfo, double>, double>(FSharpFunc<Tuple<AreaInfo, double>, double>.FromConverter(t => t.Item2), _sideAInfoRList);
            // Side areas are placed left to right from the left edge; the fold returns them
            // newest-first, so the list is reversed back.
            Tuple<FSharpList<Tuple<AreaInfo, double>>, double> placed = ListModule.Fold<Tuple<AreaInfo, double>, Tuple<FSharpList<Tuple<AreaInfo, double>>, double>>(
                new ViewCoreHelpers.AreaLayoutFolder<datum> { @this = this, sideAd = 1.0, Top = top, mainH = mainH },
                new Tuple<FSharpList<Tuple<AreaInfo, double>>, double>(FSharpList<Tuple<AreaInfo, double>>.Empty, left), _sideAInfoRList);
            _sideAInfoRList = ListModule.Reverse(placed.Item1);
            double mainLeft = placed.Item2;
            double mainW = Math.Max(0.0, areaWidth * (1.0 - Math.Min(1.0, sideRatio)));
            AreaInfo m = _mAInfo;
            _mAInfo = new AreaInfo(m.RendererFuncs, m.CalcMinMaxSets, new RectangleF(mainLeft, top, mainW, mainH), m.YMaxMinRef, m.PropertyValue, m.AreaId);
            FSharpList<RectangleF> subRects = ViewCoreHelpers.SplitIntoRectangles(mainW, mainLeft, top + mainH + mainAxH, avail - mainH, n);
            _subA_TSetFList = ListModule.Map<Tuple<Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>, RectangleF>, Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>>(
                new ViewCoreHelpers.AreaRectReplacer(), ListModule.Zip(_subA_TSetFList, subRects));
        }
    }
}
