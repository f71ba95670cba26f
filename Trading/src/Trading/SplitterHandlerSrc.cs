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
        /// Pane splitter drag: setY moves the splitter, and getY returns None when no splitter
        /// position applies.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class SplitterHandlerSrc : PLPrimitive.IMouseHandlerSource
        {
            internal FSharpFunc<double, Microsoft.FSharp.Core.Unit> setY;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<double>> getY;
            internal bool _isOnSplitter;
            internal bool _isMoving;

            public SplitterHandlerSrc(FSharpFunc<double, Microsoft.FSharp.Core.Unit> setY, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<double>> getY)
            {
                this.setY = setY;
                this.getY = getY;
            }


            /// <summary>
            /// A press, move or release within a few pixels of the splitter is this handler's; the
            /// hover state is kept so leaving the splitter redraws it.
            /// </summary>
            PLPrimitive.MouseHandleResult PLPrimitive.IMouseHandlerSource.Match (PLPrimitive.MouseEvent me, PLPrimitive.MouseHandleContext ctx)
            {
                return PLPrimitive.MouseHandleUtil.ignoreNonDMU(me, FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.MouseHandleResult>.FromConverter(_ =>
                {
                    FSharpOption<double> yOpt = getY.Invoke(null);
                    bool onSplitter = yOpt != null && Math.Abs(me.Y - yOpt.Value) <= 4d;
                    if (onSplitter != _isOnSplitter)
                    {
                        _isOnSplitter = onSplitter;
                        ctx.SetNeedRender(true);
                    }
                    return onSplitter ? PLPrimitive.MouseHandleResult.NewMHRHandled(PLPrimitive.Cursor.CurHSplit) : PLPrimitive.MouseHandleResult.MHRNotHandled;
                }));
            }


            void PLPrimitive.IMouseHandlerSource.ClearMatchState (PLPrimitive.MouseHandleContext ctx)
            {
                if (_isOnSplitter)
                {
                    _isOnSplitter = false;
                    ctx.SetNeedRender(true);
                }
            }


            PLPrimitive.IMouseHandler PLPrimitive.IMouseHandlerSource.Handler (PLPrimitive.MouseEvent me)
            {
                // The flag is set before the handler is returned, so hover logic already sees a
                // drag in progress on the very first move.
                _isMoving = true;
                return (PLPrimitive.IMouseHandler) new PLPrimitive.MouseHandlerBaseByPt((FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.SplitterSetYFactory(this), (FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.SplitterEndFactory(this), (FSharpFunc<PLPrimitive.MouseEvent, PLPrimitive.Cursor>) new App.Charting.HandlerFactories.HSplitCursorSelector());
            }
        }
    }
}
