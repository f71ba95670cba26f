using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using PLPrimitive = MisaNo.UI.Primitive;
using Utils = Trading.Chart.Utils;

namespace Trading
{
    namespace Chart
    {
        /// <summary>
        /// Mouse handler source for moving the relative base point along the time axis. Its label
        /// is drawn at the bottom of the main area.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class MoveRelativeBaseHandlerSrc<datum> : PLPrimitive.IMouseHandlerSource
        {
            internal FSharpFunc<double, double> xUIToInter;
            internal FSharpFunc<double, double> xUIRangeToInter;
            internal ViewCore<datum> vCore;
            internal BaseTypes.ChartUIInteraction uiIntera;
            internal FSharpFunc<double, Microsoft.FSharp.Core.Unit> setRBaseInter;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> onEndMoveRBase;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, bool> isShowAll;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, bool> isEnableF;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<double>> getRBaseInterOpt;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, string> dtStrByRBase;
            internal double hMargin;

            public MoveRelativeBaseHandlerSrc(FSharpFunc<double, double> xUIToInter, FSharpFunc<double, double> xUIRangeToInter, ViewCore<datum> vCore, BaseTypes.ChartUIInteraction uiIntera, FSharpFunc<double, Microsoft.FSharp.Core.Unit> setRBaseInter, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> onEndMoveRBase, FSharpFunc<Microsoft.FSharp.Core.Unit, bool> isShowAll, FSharpFunc<Microsoft.FSharp.Core.Unit, bool> isEnableF, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<double>> getRBaseInterOpt, FSharpFunc<Microsoft.FSharp.Core.Unit, string> dtStrByRBase, double hMargin)
            {
                this.xUIToInter = xUIToInter; this.xUIRangeToInter = xUIRangeToInter; this.vCore = vCore; this.uiIntera = uiIntera;
                this.setRBaseInter = setRBaseInter; this.onEndMoveRBase = onEndMoveRBase; this.isShowAll = isShowAll; this.isEnableF = isEnableF;
                this.getRBaseInterOpt = getRBaseInterOpt; this.dtStrByRBase = dtStrByRBase; this.hMargin = hMargin;
            }


            [CompilationArgumentCounts(new int[]{1, 1})]                         PLPrimitive.MouseHandleResult PLPrimitive.IMouseHandlerSource.Match (PLPrimitive.MouseEvent me, PLPrimitive.MouseHandleContext ctx)
            {
                return PLPrimitive.MouseHandleUtil.ignoreNonDMU(me, (FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.MouseHandleResult>) new App.Charting.HandlerFactories.RelativeBaseHitTester<datum>(this, me));
            }


            // The hit test keeps no hover state, so there is nothing to clear.
            void PLPrimitive.IMouseHandlerSource.ClearMatchState (PLPrimitive.MouseHandleContext ctx)
            {
            }


            PLPrimitive.IMouseHandler PLPrimitive.IMouseHandlerSource.Handler (PLPrimitive.MouseEvent me)
            {
                // Show-all mode is not supported, so Match must not accept a press while isShowAll
                // is true, or this throws.
                if (isShowAll.Invoke(null))
                    throw new Exception("MoveRelativeBaseHandlerSrc.Handler:not implemented");
                else
                    return (PLPrimitive.IMouseHandler) new PLPrimitive.MouseHandlerBaseByPt((FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.RelativeBaseMoveFactory<datum>(this), (FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.RelativeBaseEndFactory<datum>(this), (FSharpFunc<PLPrimitive.MouseEvent, PLPrimitive.Cursor>) new App.Charting.HandlerFactories.VSplitCursorSelector());
            }


            internal Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet> mainA_TSetF ()
            {
                BaseTypes.AreaInfo mainArea = vCore._mAInfo;
                ViewCore<datum> core = vCore;
                return new Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>(mainArea, core._mATransSetF.Invoke(core._mAInfo));
            }


            internal Tuple<string, PLPrimitive.SizeF, PLPrimitive.SizeF, double, PLPrimitive.RectangleF, PLPrimitive.RectangleF> rBInfo (double rBInter)
            {
                MoveRelativeBaseHandlerSrc<datum> self = this;
                string dtStr = self.dtStrByRBase.Invoke(null);
                PLPrimitive.SizeF textSize = self.uiIntera.strToSizeFn.Invoke(new Tuple<string, PLPrimitive.Font>(dtStr, self.vCore._style.XMainFont));
                PLPrimitive.SizeF boxSize;
                // The box is 6 larger than the text on each axis, giving 3 of padding per side;
                // text of 40x12 gives a 46x18 box.
                boxSize = new PLPrimitive.SizeF(textSize.Width + 6d, textSize.Height + 6d);
                Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet> areaTSet = self.mainA_TSetF();
                BaseTypes.TransferSet tSet = areaTSet.Item2;
                BaseTypes.AreaInfo area = areaTSet.Item1;
                PLPrimitive.RectangleF bounds = area.Bounds;
                // The base is converted from the internal x scale to UI x through the main area's
                // current transform.
                double x = tSet.xyTransformFactory.Invoke(null).ctm.Invoke(rBInter);
                // The hit rectangle is centred on x, 4 wider and 4 shorter than the box, and sits
                // hMargin above the area bottom. With a 46x18 box it is 50 wide, 14 tall, and
                // starts at x-25.
                return new Tuple<string, PLPrimitive.SizeF, PLPrimitive.SizeF, double, PLPrimitive.RectangleF, PLPrimitive.RectangleF>(dtStr, textSize, boxSize, x, new PLPrimitive.RectangleF(x - boxSize.Width / 2d - 4d / 2d, bounds.Top + bounds.Height - self.hMargin - boxSize.Height, boxSize.Width + 4d, boxSize.Height - 4d), bounds);
            }

            /// <summary>Draws the relative base as a line with its date label at the area's
            /// bottom; nothing when no base is set or the feature is off.</summary>
            public void Render(MisaNo.UI.IGraphics g)
            {
                FSharpOption<double> rb = getRBaseInterOpt.Invoke(null);
                if (rb == null || !isEnableF.Invoke(null) || isShowAll.Invoke(null)) return;
                Tuple<string, PLPrimitive.SizeF, PLPrimitive.SizeF, double, PLPrimitive.RectangleF, PLPrimitive.RectangleF> info = rBInfo(rb.Value);
                MisaNo.UI.IUIContext ui = Environment._uiContext.contents;
                new App.Charting.HandlerFactories.RelativeBaseRenderer<datum>
                {
                    @this = this, Graphics = g, uiC = ui,
                    drawB = ui.CreateSolidBrush(vCore._style.ToColor("数値読み取り_数値")),
                    fillB = ui.CreateSolidBrush(vCore._style.ToColor("数値読み取り_背景")),
                    pen = ui.CreatePen(vCore._style.ToColor("ｸﾛｽｶｰｿﾙ_ｸﾛｽｶｰｿﾙ"), 1.0),
                    XPosition = info.Item4, sz = info.Item2, rSz = info.Item3, r = info.Item5, dtS = info.Item1, aR = info.Item6
                }.Invoke(g);
            }
        }
    }
}
