/*
 * Builds the y-axis grid lines, value labels, scale-line labels and node drawing for chart areas.
 * Most of it is F# function objects that capture their arguments now and draw later against an
 * IGraphics. yGridLabelRender and scaleLineRender return such renderers without drawing.
 * vPortMarginHandleRender, yMinMaxRender and toNodeRender draw at once when their guard passes.
 * Labels avoid each other through an overlap checker that keeps a mutable list of placed
 * rectangles and accepts only a rectangle that intersects none of them. Each drawn label's
 * rectangle is also passed to updateLabelWidth along with a shared FSharpRef<double> cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;

namespace Trading.Chart
{
    public static partial class RenderUtil
    {
        /// <summary>
        /// Read from App.Charting.MathConstants.Sqrt3 on every access; this class stores no copy.
        /// </summary>
        public static double ChartPadding
        {
            get { return App.Charting.MathConstants.Sqrt3; }
        }

        /// <summary>
        /// Passes the rect height, the caller's range and spacing, and fixed arguments to
        /// Util.LabelPositions. It keeps only the double of each returned (bool, double) pair, in
        /// the order Util gives them, and passes Util's second tuple item through unchanged.
        /// </summary>
        public static Tuple<double[], double> labelPositions(RectangleF rect, double yMin, double yMax, double labelSpace, FSharpOption<int> decimalNum, bool withUnderMin)
        {
            Tuple<Tuple<bool, double>[], double> lblsDiff = Util.LabelPositions<bool>(rect.Height, 11.0, labelSpace, 20.0, yMin, yMax, decimalNum, withUnderMin, false);
            double[] lineV = lblsDiff.Item1.Select(lbl => lbl.Item2).ToArray();
            return Tuple.Create(lineV, lblsDiff.Item2);
        }

        /// <summary>
        /// Returns two closures over one new ref cell that starts as an empty list. The first
        /// records a rectangle only if it intersects none already recorded and returns whether it
        /// did. The second returns the list held at that moment. Each call makes a fresh cell, so
        /// checkers from separate calls never see each other's rectangles. Example: after
        /// (0,0,10,10) is accepted, testing (5,5,10,10) returns false and the list keeps one item.
        /// </summary>
        public static Tuple<FSharpFunc<RectangleF, bool>, FSharpFunc<Unit, IEnumerable<RectangleF>>> rectChecker()
        {
            FSharpRef<FSharpList<RectangleF>> rectList = new FSharpRef<FSharpList<RectangleF>>(FSharpList<RectangleF>.Empty);
            return Tuple.Create<FSharpFunc<RectangleF, bool>, FSharpFunc<Unit, IEnumerable<RectangleF>>>(new RectUniqueChecker(rectList), new RectListProvider(rectList));
        }

        /// <summary>
        /// Draws only when there is no loupe. aInfo is put in front of aInfoList, so the given area
        /// is handled first. Each area then gets its own XTriRenderer, clipped to that area's
        /// bounds by AreaClipRenderer.
        /// </summary>
        public static void vPortMarginHandleRender(BaseTypes.LoupeType loupeType, double fromTo_0, double fromTo_1, double vportMax, BaseTypes.AreaInfo aInfo, FSharpList<BaseTypes.AreaInfo> aInfoList, IGraphics g)
        {
            if (loupeType.Equals(BaseTypes.LoupeType.LoupeNone))
            {
                ListModule.Iterate<BaseTypes.AreaInfo>(new AreaClipRenderer(fromTo_0, fromTo_1, vportMax, g), FSharpList<BaseTypes.AreaInfo>.Cons(aInfo, aInfoList));
            }
        }

        /// <summary>
        /// The loupe type is fetched through loupeTypeF when this runs, not when the closure was
        /// built. With no loupe, the current YMaxMinRef pair is passed in order to drawYMinMaxTri
        /// inside aInfo.Bounds; otherwise nothing is drawn.
        /// </summary>
        public static void yMinMaxRender(FSharpFunc<Unit, BaseTypes.LoupeType> loupeTypeF, BaseTypes.AreaInfo aInfo, IGraphics g)
        {
            BaseTypes.LoupeType loupeType = loupeTypeF.Invoke(null);
            if (loupeType.Equals(BaseTypes.LoupeType.LoupeNone))
            {
                Tuple<double, double> yMinMax = aInfo.YMaxMinRef.contents;
                drawYMinMaxTri(g, aInfo.Bounds, yMinMax.Item1, yMinMax.Item2);
            }
        }

        /// <summary>
        /// Maps toValRatio to a unit suffix and a decimal count. The exact values 1e3 to 1e8 give
        /// Japanese numeral units with Some(0) decimals; any other ratio is printed with ToString
        /// and keeps the caller's decimalNum. Example: 1e4 gives "×万" and Some(0), while 1.0 gives
        /// "×1" and decimalNum. The returned option is the format the tick labels use.
        /// </summary>
        internal static FSharpOption<int> DrawUnitLabel(FSharpRef<double> yLabelWidthRef, FSharpOption<int> decimalNum, FSharpFunc<Unit, double> addXF, Font yUnitFont, RectangleF rect, IGraphics g, double toValRatio, SolidBrush labelB, FSharpFunc<RectangleF, bool> iCheckF, Unit unitVar)
        {
            Tuple<string, FSharpOption<int>> ratioFmt;
            // Comparisons are exact equality, so a ratio such as 9999.999 falls through to the
            // generic branch and prints its raw digits.
            if (toValRatio == 1e+8)
            {
                ratioFmt = Tuple.Create("億", FSharpOption<int>.Some(0));
            }
            else if (toValRatio == 1e+7)
            {
                ratioFmt = Tuple.Create("千万", FSharpOption<int>.Some(0));
            }
            else if (toValRatio == 1e+6)
            {
                ratioFmt = Tuple.Create("百万", FSharpOption<int>.Some(0));
            }
            else if (toValRatio == 1e+5)
            {
                ratioFmt = Tuple.Create("十万", FSharpOption<int>.Some(0));
            }
            else if (toValRatio == 1e+4)
            {
                ratioFmt = Tuple.Create("万", FSharpOption<int>.Some(0));
            }
            else if (toValRatio == 1e+3)
            {
                ratioFmt = Tuple.Create("千", FSharpOption<int>.Some(0));
            }
            else
            {
                ratioFmt = Tuple.Create(toValRatio.ToString(), decimalNum);
            }

            // 目盛倍率ラベル
            string ySlashMultipleStr = "×" + ratioFmt.Item1;
            // The label is measured at the right edge of rect and the top of rect.
            RectangleF strRect = measureUnitLabelRect(g, ySlashMultipleStr, rect.Left + rect.Width, rect.Top, yUnitFont);

            // The label is drawn only if its bottom lies strictly above rect's bottom. Passing
            // strRect to iCheckF lets a checker such as rectChecker's record it, so later tick
            // labels that overlap it are rejected. The label itself is drawn whatever iCheckF
            // returns.
            if (strRect.Top + strRect.Height < rect.Top + rect.Height)
            {
                iCheckF.Invoke(strRect);
                updateLabelWidth(yLabelWidthRef, strRect); // 目盛幅
                // addXF is evaluated at draw time to shift the text horizontally from the measured
                // left edge.
                g.DrawString(ySlashMultipleStr, yUnitFont, labelB, strRect.Left + addXF.Invoke(null), strRect.Top);
            }
            return ratioFmt.Item2;
        }

        /// <summary>
        /// Does the area-dependent work once, when this is called. It converts the area's y range
        /// to internal coordinates and then to label values, and resolves the transform from
        /// internal y to UI y. It captures these with the settings in a GridLabelRenderer that
        /// draws later. minMaxRef and YMaxMinRef are read here, so changes to them after this call
        /// do not reach the returned renderer.
        /// </summary>
        public static FSharpFunc<IGraphics, Unit> yGridLabelRender<T>(
            bool drawLabel, bool drawGridLine, bool drawYAxisBeyondMinMax, FSharpRef<BaseTypes.MinMax> minMaxRef, FSharpRef<double> yLabelWidthRef, FSharpOption<int> decimalNum, double labelSpace,
            FSharpFunc<Unit, double> addXF,
            FSharpFunc<double, double> yInterToLblV,
            FSharpFunc<double, T> lblVToYInter,
            FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<T, double>> aInfoToYInterToUIY,
            BaseTypes.AreaInfo aInfo, Color labelColor, Color gridColor,
            Font yLabelFont, Font yUnitFont)
        {
            // YMin, YMax の座標取得
            BaseTypes.MinMax minMax = minMaxRef.contents;
            Tuple<double, double> yMinMax = aInfo.YMaxMinRef.contents;
            // The stored min/max and the area's y pair are combined into an internal-coordinate
            // range. Its ends are turned into label values below and kept as yMinLbl and yMaxLbl.
            Tuple<double, double> yMinMaxInter = interMinMaxFromMinMaxP(minMax, yMinMax.Item1, yMinMax.Item2);

            RectangleF rect = aInfo.Bounds;
            FSharpFunc<T, double> yInterToUIY = aInfoToYInterToUIY.Invoke(aInfo);
            double yMinLbl = yInterToLblV.Invoke(yMinMaxInter.Item1);
            double yMaxLbl = yInterToLblV.Invoke(yMinMaxInter.Item2);

            return new GridLabelRenderer<T>(drawLabel, drawGridLine, drawYAxisBeyondMinMax, yLabelWidthRef, decimalNum, labelSpace, addXF, lblVToYInter, aInfo, labelColor, gridColor, yLabelFont, yUnitFont, rect, yInterToUIY, yMinLbl, yMaxLbl);
        }

        /// <summary>
        /// The area's YTransform is resolved once, here. Every later draw by the returned renderer
        /// reuses it.
        /// </summary>
        public static FSharpFunc<IGraphics, Unit> scaleLineRender(FSharpList<BaseTypes.ScaleLine> sLines, FSharpRef<double> yLabelWidthRef,
            FSharpFunc<BaseTypes.AreaInfo, BaseTypes.YTransform> toTrans, BaseTypes.AreaInfo aInfo,
            Color labelColor, Font yLabelFont, Font yUnitFont)
        {
            BaseTypes.YTransform trans = toTrans.Invoke(aInfo);
            return new ScaleLineRenderer(sLines, yLabelWidthRef, aInfo, labelColor, yLabelFont, yUnitFont, trans);
        }

        /// <summary>
        /// isValidF is checked on each call, and nothing is drawn when it returns false. Otherwise
        /// the transform is resolved for this area, and all node renderers draw inside a clip to
        /// aInfo.Bounds.
        /// </summary>
        public static void toNodeRender(FSharpFunc<BaseTypes.AreaInfo, BaseTypes.XYTransform> toTrans, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, bool> isValidF, FSharpList<BaseTypes.INodeRenderer> nodeRList, BaseTypes.AreaInfo aInfo, IGraphics g)
        {
            if (isValidF.Invoke(null))
            {
                BaseTypes.XYTransform trans = toTrans.Invoke(aInfo);
                clip(g, new NodeListRenderer(fromToF, nodeRList, trans), aInfo.Bounds);
            }
        }

        /// <summary>
        /// A predicate that is true when its argument intersects the captured Bounds.
        /// RectUniqueChecker captures the candidate here and tests each stored rectangle against
        /// it.
        /// </summary>
        internal class RectIntersectChecker : FSharpFunc<RectangleF, bool>
        {
            public RectangleF Bounds;

            internal RectIntersectChecker(RectangleF bounds)
            {
                this.Bounds = bounds;
            }

            public override bool Invoke(RectangleF rect)
            {
                return rect.IntersectsWith(Bounds);
            }
        }

        /// <summary>
        /// The first rectangle placed wins. A rejected rectangle leaves the list as it was. An
        /// accepted one is added, so later candidates are checked against it too.
        /// </summary>
        internal class RectUniqueChecker : FSharpFunc<RectangleF, bool>
        {
            public FSharpRef<FSharpList<RectangleF>> rectList;

            internal RectUniqueChecker(FSharpRef<FSharpList<RectangleF>> rectList)
            {
                this.rectList = rectList;
            }

            public override bool Invoke(RectangleF r)
            {
                if (ListModule.Exists<RectangleF>(new RectIntersectChecker(r), rectList.contents))
                {
                    return false;
                }
                // Cons puts the rectangle at the front, so the list runs from the newest accepted
                // rectangle to the oldest, and RectListProvider returns it in that order.
                rectList.contents = FSharpList<RectangleF>.Cons(r, rectList.contents);
                return true;
            }
        }

        /// <summary>
        /// Returns the immutable list the cell holds when invoked. Rectangles accepted afterward
        /// replace the cell's contents, so a list already returned does not change.
        /// </summary>
        internal class RectListProvider : FSharpFunc<Unit, IEnumerable<RectangleF>>
        {
            public FSharpRef<FSharpList<RectangleF>> rectList;

            internal RectListProvider(FSharpRef<FSharpList<RectangleF>> rectList)
            {
                this.rectList = rectList;
            }

            public override IEnumerable<RectangleF> Invoke(Unit unitVar0)
            {
                return rectList.contents;
            }
        }

        /// <summary>
        /// Draws one area's x-range marker from fromTo_0 to fromTo_1 within the area bounds. It
        /// passes one more than vportMax as the limit to drawXTri.
        /// </summary>
        internal class XTriRenderer : FSharpFunc<IGraphics, Unit>
        {
            public double fromTo_0;
            public double fromTo_1;
            public double vportMax;
            public BaseTypes.AreaInfo aInfo;

            internal XTriRenderer(double fromTo_0, double fromTo_1, double vportMax, BaseTypes.AreaInfo aInfo)
            {
                this.fromTo_0 = fromTo_0;
                this.fromTo_1 = fromTo_1;
                this.vportMax = vportMax;
                this.aInfo = aInfo;
            }

            public override Unit Invoke(IGraphics g)
            {
                drawXTri(g, fromTo_0, fromTo_1, aInfo.Bounds, vportMax + 1.0);
                return null;
            }
        }

        /// <summary>
        /// The per-area callback for ListModule.Iterate. It wraps an XTriRenderer in clip against
        /// that area's own bounds, so each marker stays inside its area.
        /// </summary>
        internal class AreaClipRenderer : FSharpFunc<BaseTypes.AreaInfo, Unit>
        {
            public double fromTo_0;
            public double fromTo_1;
            public double vportMax;
            public IGraphics g;

            internal AreaClipRenderer(double fromTo_0, double fromTo_1, double vportMax, IGraphics g)
            {
                this.fromTo_0 = fromTo_0;
                this.fromTo_1 = fromTo_1;
                this.vportMax = vportMax;
                this.g = g;
            }

            public override Unit Invoke(BaseTypes.AreaInfo aInfo)
            {
                clip(g, new XTriRenderer(fromTo_0, fromTo_1, vportMax, aInfo), aInfo.Bounds);
                return null;
            }
        }

        /// <summary>
        /// Exact comparison with 0.0. Negative zero also matches, since IEEE equality treats the
        /// two zeros as equal, but NaN never does.
        /// </summary>
        internal class ZeroChecker : FSharpFunc<double, bool>
        {
            internal ZeroChecker()
            {
            }

            public override bool Invoke(double y)
            {
                return 0.0 == y;
            }
        }

        /// <summary>
        /// Draws one tick for a label value v. It maps v through lblVToYInter and then yInterToUIY
        /// to a UI y. Both the label and the grid line are skipped unless y lies strictly inside
        /// the area's vertical bounds. The label is drawn only if iCheckF accepts its rectangle,
        /// but the grid line does not depend on that.
        /// </summary>
        internal class YGridLineRenderer<T> : FSharpFunc<double, Unit>
        {
            public bool drawLabel;
            public bool drawGridLine;
            public FSharpRef<double> yLabelWidthRef;
            public FSharpFunc<Unit, double> addXF;
            public FSharpFunc<double, T> lblVToYInter;
            public BaseTypes.AreaInfo aInfo;
            public Font yLabelFont;
            public RectangleF rect;
            public FSharpFunc<T, double> yInterToUIY;
            public IGraphics g;
            public double toValRatio;
            public SolidBrush labelB;
            public Pen gridP;
            public FSharpFunc<RectangleF, bool> iCheckF;
            public FSharpOption<int> fmt;

            internal YGridLineRenderer(bool drawLabel, bool drawGridLine, FSharpRef<double> yLabelWidthRef, FSharpFunc<Unit, double> addXF, FSharpFunc<double, T> lblVToYInter, BaseTypes.AreaInfo aInfo, Font yLabelFont, RectangleF rect, FSharpFunc<T, double> yInterToUIY, IGraphics g, double toValRatio, SolidBrush labelB, Pen gridP, FSharpFunc<RectangleF, bool> iCheckF, FSharpOption<int> fmt)
            {
                this.drawLabel = drawLabel;
                this.drawGridLine = drawGridLine;
                this.yLabelWidthRef = yLabelWidthRef;
                this.addXF = addXF;
                this.lblVToYInter = lblVToYInter;
                this.aInfo = aInfo;
                this.yLabelFont = yLabelFont;
                this.rect = rect;
                this.yInterToUIY = yInterToUIY;
                this.g = g;
                this.toValRatio = toValRatio;
                this.labelB = labelB;
                this.gridP = gridP;
                this.iCheckF = iCheckF;
                this.fmt = fmt;
            }

            public override Unit Invoke(double v)
            {
                double y = yInterToUIY.Invoke(lblVToYInter.Invoke(v));
                RectangleF bounds = aInfo.Bounds;
                // The comparisons are strict, so a tick exactly on the top or bottom edge draws
                // neither a label nor a line.
                if (bounds.Top + bounds.Height > y && y > aInfo.Bounds.Top)
                {
                    // ラベルが存在する位置
                    if (drawLabel)
                    {
                        // From a ratio of 1000 up, the value is divided so it matches the "×" unit
                        // label. Example: v = 30000 with toValRatio 1e4 is formatted from 3, while
                        // ratios below 1000 print v itself.
                        string ySlashStr = System.JsOverride.strN(fmt, toValRatio >= 1000.0 ? v / toValRatio : v);
                        RectangleF strRect = measureYLabelRect(g, ySlashStr, rect.Left + rect.Width, y, yLabelFont);
                        // A label that overlaps one already placed is dropped, and its width is
                        // then not recorded either.
                        if (iCheckF.Invoke(strRect))
                        {
                            updateLabelWidth(yLabelWidthRef, strRect); // 目盛幅
                            g.DrawString(ySlashStr, yLabelFont, labelB, strRect.Left + addXF.Invoke(null), strRect.Top);
                        }
                    }
                    if (drawGridLine)
                    {
                        // The line spans rect's full width at y and is drawn even when the label
                        // was rejected.
                        g.DrawLine(gridP, rect.Left, y, rect.Left + rect.Width, y);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// When drawYAxisBeyondMinMax is set, every value passes. Otherwise the range check is
        /// inclusive. Example: with bounds 100 and 200, the value 200 passes and 200.5 fails.
        /// </summary>
        internal class YRangeChecker : FSharpFunc<double, bool>
        {
            public bool drawYAxisBeyondMinMax;
            public double yMinLbl;
            public double yMaxLbl;

            internal YRangeChecker(bool drawYAxisBeyondMinMax, double yMinLbl, double yMaxLbl)
            {
                this.drawYAxisBeyondMinMax = drawYAxisBeyondMinMax;
                this.yMinLbl = yMinLbl;
                this.yMaxLbl = yMaxLbl;
            }

            public override bool Invoke(double v)
            {
                if (drawYAxisBeyondMinMax)
                {
                    return true;
                }
                return v >= yMinLbl && v <= yMaxLbl;
            }
        }

        /// <summary>
        /// Holds the values yGridLabelRender computed and forwards them, with the graphics, to
        /// drawYGridLabels on each Invoke. It can be invoked for repeated draws. Every draw writes
        /// to the same yLabelWidthRef.
        /// </summary>
        internal class GridLabelRenderer<T> : FSharpFunc<IGraphics, Unit>
        {
            public bool drawLabel;
            public bool drawGridLine;
            public bool drawYAxisBeyondMinMax;
            public FSharpRef<double> yLabelWidthRef;
            public FSharpOption<int> decimalNum;
            public double labelSpace;
            public FSharpFunc<Unit, double> addXF;
            public FSharpFunc<double, T> lblVToYInter;
            public BaseTypes.AreaInfo aInfo;
            public Color labelColor;
            public Color gridColor;
            public Font yLabelFont;
            public Font yUnitFont;
            public RectangleF rect;
            public FSharpFunc<T, double> yInterToUIY;
            public double yMinLbl;
            public double yMaxLbl;

            internal GridLabelRenderer(bool drawLabel, bool drawGridLine, bool drawYAxisBeyondMinMax, FSharpRef<double> yLabelWidthRef, FSharpOption<int> decimalNum, double labelSpace, FSharpFunc<Unit, double> addXF, FSharpFunc<double, T> lblVToYInter, BaseTypes.AreaInfo aInfo, Color labelColor, Color gridColor, Font yLabelFont, Font yUnitFont, RectangleF rect, FSharpFunc<T, double> yInterToUIY, double yMinLbl, double yMaxLbl)
            {
                this.drawLabel = drawLabel;
                this.drawGridLine = drawGridLine;
                this.drawYAxisBeyondMinMax = drawYAxisBeyondMinMax;
                this.yLabelWidthRef = yLabelWidthRef;
                this.decimalNum = decimalNum;
                this.labelSpace = labelSpace;
                this.addXF = addXF;
                this.lblVToYInter = lblVToYInter;
                this.aInfo = aInfo;
                this.labelColor = labelColor;
                this.gridColor = gridColor;
                this.yLabelFont = yLabelFont;
                this.yUnitFont = yUnitFont;
                this.rect = rect;
                this.yInterToUIY = yInterToUIY;
                this.yMinLbl = yMinLbl;
                this.yMaxLbl = yMaxLbl;
            }

            public override Unit Invoke(IGraphics g)
            {
                // In simple-draw mode no grid lines or labels are drawn at all.
                if (!g.AsSimpleDraw)
                {
                    drawYGridLabels<T>(drawLabel, drawGridLine, drawYAxisBeyondMinMax, yLabelWidthRef, decimalNum, labelSpace, addXF, lblVToYInter, aInfo, labelColor, gridColor, yLabelFont, yUnitFont, rect, yInterToUIY, g, yMinLbl, yMaxLbl, null);
                }
                return null;
            }
        }

        /// <summary>
        /// Keeps only scale lines whose enable flag is true; disabled lines are never positioned or
        /// measured.
        /// </summary>
        internal class ScaleLineVisibleChecker : FSharpFunc<BaseTypes.ScaleLine, bool>
        {
            internal ScaleLineVisibleChecker()
            {
            }

            public override bool Invoke(BaseTypes.ScaleLine sLine)
            {
                return sLine.enable;
            }
        }

        /// <summary>
        /// Draws a value label for each enabled scale line. Each value is mapped through ValToInter
        /// and then YInterToUI. Every Invoke makes a fresh overlap checker, so scale-line labels
        /// are checked only against each other within one draw. The y-grid labels' checker plays no
        /// part here.
        /// </summary>
        internal class ScaleLineRenderer : FSharpFunc<IGraphics, Unit>
        {
            public FSharpList<BaseTypes.ScaleLine> sLines;
            public FSharpRef<double> yLabelWidthRef;
            public BaseTypes.AreaInfo aInfo;
            public Color labelColor;
            public Font yLabelFont;
            public Font yUnitFont;
            public BaseTypes.YTransform trans;

            internal ScaleLineRenderer(FSharpList<BaseTypes.ScaleLine> sLines, FSharpRef<double> yLabelWidthRef, BaseTypes.AreaInfo aInfo, Color labelColor, Font yLabelFont, Font yUnitFont, BaseTypes.YTransform trans)
            {
                this.sLines = sLines;
                this.yLabelWidthRef = yLabelWidthRef;
                this.aInfo = aInfo;
                this.labelColor = labelColor;
                this.yLabelFont = yLabelFont;
                this.yUnitFont = yUnitFont;
                this.trans = trans;
            }

            public override Unit Invoke(IGraphics g)
            {
                // Use IntersectsWith to check overlapping between labels.
                FSharpFunc<RectangleF, bool> iCheckF = rectChecker().Item1;
                foreach (BaseTypes.ScaleLine sLine in ListModule.Filter<BaseTypes.ScaleLine>(new ScaleLineVisibleChecker(), sLines))
                {
                    double value = sLine.value;
                    // Lines whose y falls on or outside the area's top and bottom edges get no
                    // label.
                    double y = trans.YInterToUI.Invoke(trans.ValToInter.Invoke(value));
                    RectangleF r = aInfo.Bounds;
                    if (r.Top + r.Height > y && y > r.Top)
                    {
                        string ySlashStr = sLine.value.ToString();
                        var s = g.MeasureString(ySlashStr, yUnitFont);
                        // The label sits at the area's left edge with its top at y minus the
                        // measured height. Width and height are rounded half up, and the height
                        // gets one extra. Example: a size of 12.5 by 10.3 gives a width of 13 and
                        // a height of 11.
                        RectangleF ar = new RectangleF(r.Left, y - s.Height, Math.Floor(s.Width + 0.5), 1.0 + Math.Floor(s.Height + 0.5));
                        // colorFunc is called on every draw, so a line's color can change between
                        // draws without rebuilding the renderer.
                        var labelB = Environment._uiContext.contents.CreateSolidBrush(sLine.colorFunc.Invoke(null));
                        if (iCheckF.Invoke(ar))
                        {
                            updateLabelWidth(yLabelWidthRef, ar); // 目盛幅
                            // The same text is drawn twice at the same spot: first in labelColor
                            // with yLabelFont, then in the line's own color with yUnitFont.
                            g.DrawString(ySlashStr, yLabelFont, Environment._uiContext.contents.CreateSolidBrush(labelColor), ar.Left, ar.Top);
                            g.DrawString(ySlashStr, yUnitFont, labelB, ar.Left, ar.Top);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A deferred call that asks one node renderer for its drawing function, given the
        /// transform and range getter, and then applies it to g. It is wrapped this way so it can
        /// be handed to Utils.try_log_exceptOF.
        /// </summary>
        internal class NodeRenderInvoker : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<Unit, Tuple<double, double>> fromToF;
            public BaseTypes.XYTransform trans;
            public IGraphics g;
            public BaseTypes.INodeRenderer NodeRenderer;

            internal NodeRenderInvoker(FSharpFunc<Unit, Tuple<double, double>> fromToF, BaseTypes.XYTransform trans, IGraphics g, BaseTypes.INodeRenderer nodeRenderer)
            {
                this.fromToF = fromToF;
                this.trans = trans;
                this.g = g;
                this.NodeRenderer = nodeRenderer;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // fromToF is passed on without being invoked, so each node renderer decides when
                // to read the current range.
                return NodeRenderer.ToRender(trans, fromToF).Invoke(g);
            }
        }

        /// <summary>
        /// The per-node step for ListModule.Iterate. Each node's drawing runs through
        /// Utils.try_log_exceptOF separately instead of being called directly.
        /// </summary>
        internal class NodeRenderAction : FSharpFunc<BaseTypes.INodeRenderer, Unit>
        {
            public FSharpFunc<Unit, Tuple<double, double>> fromToF;
            public BaseTypes.XYTransform trans;
            public IGraphics g;

            internal NodeRenderAction(FSharpFunc<Unit, Tuple<double, double>> fromToF, BaseTypes.XYTransform trans, IGraphics g)
            {
                this.fromToF = fromToF;
                this.trans = trans;
                this.g = g;
            }

            public override Unit Invoke(BaseTypes.INodeRenderer nr)
            {
                Utils.try_log_exceptOF(new NodeRenderInvoker(fromToF, trans, g, nr));
                return null;
            }
        }

        /// <summary>
        /// Runs every node renderer in list order, all sharing one XYTransform and one range
        /// getter. Clipping is applied by the caller, toNodeRender.
        /// </summary>
        internal class NodeListRenderer : FSharpFunc<IGraphics, Unit>
        {
            public FSharpFunc<Unit, Tuple<double, double>> fromToF;
            public FSharpList<BaseTypes.INodeRenderer> nodeRList;
            public BaseTypes.XYTransform trans;

            internal NodeListRenderer(FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpList<BaseTypes.INodeRenderer> nodeRList, BaseTypes.XYTransform trans)
            {
                this.fromToF = fromToF;
                this.nodeRList = nodeRList;
                this.trans = trans;
            }

            public override Unit Invoke(IGraphics g)
            {
                ListModule.Iterate<BaseTypes.INodeRenderer>(new NodeRenderAction(fromToF, trans, g), nodeRList);
                return null;
            }
        }
    }
}
