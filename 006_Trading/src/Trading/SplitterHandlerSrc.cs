using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using PLPrimitive = MisaNo.UI.Primitive;
using Utils = MisaNo.Util.Utils;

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
