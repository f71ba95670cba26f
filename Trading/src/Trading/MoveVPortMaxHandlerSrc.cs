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
        /// Mouse handler source for dragging the upper end of the visible time range. In show-all
        /// mode a drag zooms using viewMin/viewMax and the left margin; otherwise a
        /// press-move-release pans using viewFrom/viewTo and the margin.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class MoveVPortMaxHandlerSrc<datum> : PLPrimitive.IMouseHandlerSource
        {
            internal FSharpFunc<double, double> xUIToInter;
            internal FSharpFunc<double, double> xUIRangeToInter;
            internal ViewCore<datum> vCore;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.RectangleF> rectF;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, bool> isShowAll;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.Viewport> getVPort;
            internal bool _mOverInfo;
            internal bool _movingInfo;
            internal FSharpFunc<BaseTypes.Viewport, Microsoft.FSharp.Core.Unit> ViewportChangedHandler;

            public MoveVPortMaxHandlerSrc(FSharpFunc<double, double> xUIToInter, FSharpFunc<double, double> xUIRangeToInter, ViewCore<datum> vCore, FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.RectangleF> rectF, FSharpFunc<Microsoft.FSharp.Core.Unit, bool> isShowAll, FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.Viewport> getVPort, FSharpFunc<BaseTypes.Viewport, Microsoft.FSharp.Core.Unit> viewportChangedHandler)
            {
                this.xUIToInter = xUIToInter; this.xUIRangeToInter = xUIRangeToInter; this.vCore = vCore; this.rectF = rectF;
                this.isShowAll = isShowAll; this.getVPort = getVPort; ViewportChangedHandler = viewportChangedHandler;
            }


            [CompilationArgumentCounts(new int[]{1, 1})]                         PLPrimitive.MouseHandleResult PLPrimitive.IMouseHandlerSource.Match (PLPrimitive.MouseEvent me, PLPrimitive.MouseHandleContext ctx)
            {
                // Events that are not down, move or up are ignored before the hit test runs, so
                // the query only sees pointer traffic it can act on.
                return PLPrimitive.MouseHandleUtil.ignoreNonDMU(me, (FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.MouseHandleResult>) new App.Charting.HandlerFactories.MaxCursorQuery<datum>(this, me));
            }


            void PLPrimitive.IMouseHandlerSource.ClearMatchState (PLPrimitive.MouseHandleContext ctx)
            {
                // The render request is raised only when the hover flag actually drops, so
                // repeated clears do not trigger redundant redraws.
                if (_mOverInfo)
                {
                    _mOverInfo = false;
                    ctx.SetNeedRender(true);
                    return ;
                }
                else
                    return ;
            }


            PLPrimitive.IMouseHandler PLPrimitive.IMouseHandlerSource.Handler (PLPrimitive.MouseEvent me)
            {
                // The viewport is read once when the drag begins, and the start values are
                // captured from that snapshot, so later viewport changes during the drag do not
                // move the anchor.
                BaseTypes.Viewport vport = getVPort.Invoke(null);
                double margin;
                double rangeStart;
                double rangeEnd;
                if (isShowAll.Invoke(null))
                {
                    margin = vport.viewLeftMargin;
                    rangeStart = vport.viewMin;
                    rangeEnd = vport.viewMax;
                    PLPrimitive.RectangleF rect = rectF.Invoke(null);
                    // Show-all branch: the handler works on the start and current points and does
                    // nothing on release.
                    return (PLPrimitive.IMouseHandler) new PLPrimitive.MouseHandlerBaseByPt((FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.MaxZoomStartFactory<datum>(this, vport, margin, rangeStart, rangeEnd, rect), (FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.NoopMouseFactory(), (FSharpFunc<PLPrimitive.MouseEvent, PLPrimitive.Cursor>) new App.Charting.HandlerFactories.VSplitCursorQuery());
                }
                else
                {
                    margin = vport.viewMargin;
                    rangeStart = vport.viewFrom;
                    rangeEnd = vport.viewTo;
                    // Normal branch: the end factory runs on mouse up, which lets the moving state
                    // be reset there.
                    return (PLPrimitive.IMouseHandler) new PLPrimitive.MouseHandlerBaseMoveUp((FSharpFunc<PLPrimitive.PointF, FSharpFunc<Tuple<double, double>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>>) new App.Charting.HandlerFactories.MaxPanStartFactory<datum>(this, vport, margin, rangeStart, rangeEnd), (FSharpFunc<PLPrimitive.PointF, FSharpFunc<Tuple<double, double>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>>) new App.Charting.HandlerFactories.MaxPanEndFactory<datum>(this), (FSharpFunc<PLPrimitive.MouseEvent, PLPrimitive.Cursor>) new App.Charting.HandlerFactories.VSplitCursorPicker());
                }

            }


            internal double barPos ()
            {
                // One past viewMax; for example, viewMax 199 gives position 200.
                return getVPort.Invoke(null).viewMax + 1d;
            }


            internal FSharpList<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>> a_TSetList ()
            {
                BaseTypes.AreaInfo mainArea = vCore._mAInfo;
                ViewCore<datum> core = vCore;
                // The main area always comes first, followed by each sub area paired with its
                // transfer set, so a search through this list tries the main area before any sub
                // area.
                return FSharpList<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>>.Cons(new Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>(mainArea, core._mATransSetF.Invoke(core._mAInfo)), ListModule.Map<Tuple<BaseTypes.AreaInfo, FSharpFunc<BaseTypes.AreaInfo, BaseTypes.TransferSet>>, Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>>((FSharpFunc<Tuple<BaseTypes.AreaInfo, FSharpFunc<BaseTypes.AreaInfo, BaseTypes.TransferSet>>, Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>>) new App.Charting.HandlerFactories.AreaTransferApplier(), vCore._subA_TSetFList));
            }


            /// <summary>Draws the viewport's right end as a line in every area while it is hovered
            /// or dragged.</summary>
            public void Render(MisaNo.UI.IGraphics g)
            {
                if (!(_mOverInfo || _movingInfo)) return;
                MisaNo.UI.Pen pen = Environment._uiContext.contents.CreatePen(vCore._style.ToColor("ｸﾛｽｶｰｿﾙ_ｸﾛｽｶｰｿﾙ"), 1.0);
                ListModule.Iterate(new App.Charting.HandlerFactories.MaxLineDrawer<datum> { @this = this, Graphics = g, pen = pen }, a_TSetList());
            }

        }
    }
}
