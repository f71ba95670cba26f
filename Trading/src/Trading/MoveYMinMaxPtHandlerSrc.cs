using System;
using System.Linq;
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
        /// Mouse handler source for dragging the upper or lower value bound of an area.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class MoveYMinMaxPtHandlerSrc<datum> : PLPrimitive.IMouseHandlerSource
        {
            internal ViewCore<datum> vCore;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> onMove;
            internal FSharpOption<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet, double>> _mOverInfo;
            internal FSharpOption<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet, double>> _movingInfo;

            /// <summary>Drags the y min/max of vCore's areas; onMove runs after each move.</summary>
            public MoveYMinMaxPtHandlerSrc(ViewCore<datum> vCore, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> onMove)
            {
                this.vCore = vCore;
                this.onMove = onMove;
            }


            [CompilationArgumentCounts(new int[]{1, 1})]                         PLPrimitive.MouseHandleResult PLPrimitive.IMouseHandlerSource.Match (PLPrimitive.MouseEvent me, PLPrimitive.MouseHandleContext ctx)
            {
                return PLPrimitive.MouseHandleUtil.ignoreNonDMU(me, (FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.MouseHandleResult>) new App.Charting.HandlerFactories.YMinMaxCursorQuery<datum>(this, me, ctx));
            }


            // Leaving the scale drops the hover info and redraws, like MoveVPortMaxHandlerSrc.
            void PLPrimitive.IMouseHandlerSource.ClearMatchState (PLPrimitive.MouseHandleContext ctx)
            {
                if (_mOverInfo != null)
                {
                    _mOverInfo = null;
                    ctx.SetNeedRender(true);
                }
            }


            PLPrimitive.IMouseHandler PLPrimitive.IMouseHandlerSource.Handler (PLPrimitive.MouseEvent me)
            {
                MoveYMinMaxPtHandlerSrc<datum> self = this;
                // ListModule.Find throws if no area contains the event point, so Handler is only
                // valid after Match has accepted a point inside some area.
                Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet> areaTSet = ListModule.Find<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>>((FSharpFunc<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>, bool>) new App.Charting.HandlerFactories.AreaContainsFilter(me), self.a_TSetList());
                BaseTypes.TransferSet tSet = areaTSet.Item2;
                BaseTypes.AreaInfo area = areaTSet.Item1;
                PLPrimitive.RectangleF bounds = area.Bounds;
                // The tuple holds max first and min second, which is why Item1 and Item2 are read
                // crosswise.
                Tuple<double, double> yMaxMin = area.YMaxMinRef.contents;
                double yMin = yMaxMin.Item2;
                double yMax = yMaxMin.Item1;
                double ptMargin = Environment._yMinMaxPtMargin.contents;
                double y = me.Y;
                FSharpChoice<double, double, Microsoft.FSharp.Core.Unit> hitChoice = HandlerLib.cfj(area, y);
                FSharpChoice<double, double, Microsoft.FSharp.Core.Unit> choice = hitChoice;
                // Choice2Of3 selects the max bound; Choice1Of3 falls through to the min bound.
                if (! ( choice is FSharpChoice<double, double, Microsoft.FSharp.Core.Unit>.Choice2Of3 ))
                {
                    // Choice3Of3 means neither bound was hit. Reaching Handler in that case breaks
                    // the Match contract, so it throws.
                    if (choice is FSharpChoice<double, double, Microsoft.FSharp.Core.Unit>.Choice3Of3)
                        throw new Exception("invalid state");

                     return (PLPrimitive.IMouseHandler) new PLPrimitive.MouseHandlerBaseMoveUp((FSharpFunc<PLPrimitive.PointF, FSharpFunc<Tuple<double, double>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>>) new App.Charting.HandlerFactories.YMinDragStartFactory<datum>(this, tSet, area, bounds, yMin, yMax, ptMargin), (FSharpFunc<PLPrimitive.PointF, FSharpFunc<Tuple<double, double>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>>) new App.Charting.HandlerFactories.YMinDragEndFactory<datum>(this), (FSharpFunc<PLPrimitive.MouseEvent, PLPrimitive.Cursor>) new App.Charting.HandlerFactories.HSplitCursorQuery());
                }
                else
                {
                    return (PLPrimitive.IMouseHandler) new PLPrimitive.MouseHandlerBaseMoveUp((FSharpFunc<PLPrimitive.PointF, FSharpFunc<Tuple<double, double>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>>) new App.Charting.HandlerFactories.YMaxDragStartFactory<datum>(this, tSet, area, bounds, yMin, yMax, ptMargin), (FSharpFunc<PLPrimitive.PointF, FSharpFunc<Tuple<double, double>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>>) new App.Charting.HandlerFactories.YMaxDragEndFactory<datum>(this), (FSharpFunc<PLPrimitive.MouseEvent, PLPrimitive.Cursor>) new App.Charting.HandlerFactories.HSplitCursorPicker());
                }
            }


            internal double margin ()
            {
                // The margin is capped at 90 and otherwise takes a quarter of the main area width;
                // a width of 200 gives 50.
                return Math.Min(90d, vCore._mAInfo.Bounds.Width / 4d);
            }


            internal FSharpList<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>> a_TSetList ()
            {
                BaseTypes.AreaInfo mainArea = vCore._mAInfo;
                ViewCore<datum> core = vCore;
                return FSharpList<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>>.Cons(new Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>(mainArea, core._mATransSetF.Invoke(core._mAInfo)), ListModule.Map<Tuple<BaseTypes.AreaInfo, FSharpFunc<BaseTypes.AreaInfo, BaseTypes.TransferSet>>, Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>>((FSharpFunc<Tuple<BaseTypes.AreaInfo, FSharpFunc<BaseTypes.AreaInfo, BaseTypes.TransferSet>>, Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet>>) new App.Charting.HandlerFactories.AreaTransferCurryPairer(), vCore._subA_TSetFList));
            }


            /// <summary>Draws the hovered or dragged end of an area's y range as a line across
            /// the area.</summary>
            public void Render(MisaNo.UI.IGraphics g)
            {
                FSharpOption<Tuple<BaseTypes.AreaInfo, BaseTypes.TransferSet, double>> info = App.Charting.HandlerFactories.GetActiveInfo(this, null);
                if (info == null) return;
                PLPrimitive.RectangleF r = info.Value.Item1.Bounds;
                double y = info.Value.Item3;
                g.DrawLine(Environment._uiContext.contents.CreatePen(vCore._style.ToColor("ｸﾛｽｶｰｿﾙ_ｸﾛｽｶｰｿﾙ"), 1.0), r.Left, y, r.Left + r.Width, y);
            }

        }
    }
}
