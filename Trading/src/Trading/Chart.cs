using System;
using System.Collections;
using System.Collections.Generic;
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
        /// Hosts the current view and routes mouse events through _handlerRoot. It relays render
        /// requests from the view to RenderEvt subscribers.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class Chart : IDisposable, PLPrimitive.IMouseHandler
        {
            internal MisaNo.Util.Util.Worker uiWorker;
            internal Processor.ProcessHub _processor;
            internal BaseTypes.IView _view;
            internal PLPrimitive.SizeF _size;
            internal FSharpEvent<bool> _renderEvent;
            internal PLPrimitive.HandlerRoot _handlerRoot;
            internal Dictionary<object, BaseTypes.IndicatorInfo> _cNodeToIndInfoDic;

            /// <summary>
            /// Starts with the placeholder view at an empty size. Mouse capture and the cursor go
            /// through uiIntera; a render asked by a handler raises RenderEvt.
            /// </summary>
            public Chart (Processor.ProcessHub processor, BaseTypes.ChartUIInteraction uiIntera)
            {
                uiWorker = new MisaNo.Util.Util.Worker(100);
                _processor = processor;
                _view = new UnknownView();
                _size = PLPrimitive.SizeF.Empty;
                _renderEvent = new FSharpEvent<bool>();
                _handlerRoot = new PLPrimitive.HandlerRoot(new PLPrimitive.MouseUIInteraction(uiIntera.captureFn, uiIntera.releaseCaptureFn, uiIntera.setCursorFn, new App.Charting.ChartViewHelpers.RaiseRenderHandler { @this = this }));
                _cNodeToIndInfoDic = new Dictionary<object, BaseTypes.IndicatorInfo>();
                _handlerRoot.RegistHandlerSrcs(FSharpList<PLPrimitive.IMouseHandlerSource>.Cons((PLPrimitive.IMouseHandlerSource) _view, FSharpList<PLPrimitive.IMouseHandlerSource>.Empty));
            }


            public void AddAllTimeHandler (PLPrimitive.IMouseHandler mHandler)
            {
                _handlerRoot.AddAllTimeHandler(mHandler);
            }


            public void RemoveAllTimeHandler (PLPrimitive.IMouseHandler mHandler)
            {
                _handlerRoot.RemoveAllTimeHandler(mHandler);
            }


            public BaseTypes.IView View
            {
                set
                {
                    // The old view's callback is detached before it is disposed, so any late
                    // notify from it cannot raise a render on this chart.
                    _view.RenderNotify = null;
                    ((IDisposable) _view).Dispose();
                    // The callback must be in place before the view is registered and resized, so
                    // a render requested during Size is still forwarded.
                    value.RenderNotify = FSharpOption<FSharpFunc<bool, Microsoft.FSharp.Core.Unit>>.Some((FSharpFunc<bool, Microsoft.FSharp.Core.Unit>) new App.Charting.ChartViewHelpers.RaiseRenderCallback(this));
                    _view = value;
                    // Handler sources are replaced with the new view only, so the disposed view
                    // never receives mouse events.
                    _handlerRoot.RegistHandlerSrcs(FSharpList<PLPrimitive.IMouseHandlerSource>.Cons((PLPrimitive.IMouseHandlerSource) _view, FSharpList<PLPrimitive.IMouseHandlerSource>.Empty));
                    // The stored size is reapplied, so the new view lays out at the chart's
                    // current size.
                    Size = _size;
                }


                get
                {
                    return _view;
                }

            }


            public event FSharpHandler<bool> RenderEvt
            {
                add
                {
                    _renderEvent.Publish.AddHandler(value);
                }


                remove
                {
                    _renderEvent.Publish.RemoveHandler(value);
                }

            }


            public Processor.ProcessHub Processor
            {
                get
                {
                    return _processor;
                }
            }


            public PLPrimitive.SizeF Size
            {
                set
                {
                    _size = value;
                    // The size is stored first, so a later View swap reapplies the latest value.
                    _view.Size = value;
                }


                get
                {
                    return _size;
                }

            }


            [CompilationArgumentCounts(new int[]{1, 1, 1})]                         public BaseTypes.CalcNode AddCalcToData (FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<MisaNo.SeriesData.ISeries, Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>>> calc, string bKey, BaseTypes.IndicatorInfo indInfo)
            {
                return _view.AddIndicator(calc, bKey, indInfo);
            }


            public void RemoveIndicator (BaseTypes.CalcNode cNode)
            {
                _view.RemoveIndicator(cNode);
            }


            public void ResetDEvtProc (BaseTypes.IDataEventProc proc)
            {
                _processor.resetDEvtProc(proc);
            }


            public void UpdateIndiInfo (BaseTypes.CalcNode cNode)
            {
                _view.UpdateIndicatorInfo(cNode);
            }


            public Tuple<object, BaseTypes.IndicatorInfo> CNode_IndInfo (string key)
            {
                KeyValuePair<object, BaseTypes.IndicatorInfo> found;
                Dictionary<object, BaseTypes.IndicatorInfo> dic = _cNodeToIndInfoDic;
                // SeqModule.Find throws when no indicator matches the key. If several match, the
                // first in dictionary order wins.
                found = SeqModule.Find<KeyValuePair<object, BaseTypes.IndicatorInfo>>((FSharpFunc<KeyValuePair<object, BaseTypes.IndicatorInfo>, bool>) new App.Charting.ChartViewHelpers.IndicatorKeyMatcher(key), (IEnumerable<KeyValuePair<object, BaseTypes.IndicatorInfo>>) dic);
                return new Tuple<object, BaseTypes.IndicatorInfo>(found.Key, found.Value);
            }


            [CompilationArgumentCounts(new int[]{1, 1})]                         PLPrimitive.MouseHandleResult PLPrimitive.IMouseHandler.OnMouseEvent (PLPrimitive.MouseEvent me, PLPrimitive.MouseHandleContext ctx)
            {
                // The context argument is not forwarded; _handlerRoot supplies its own.
                return _handlerRoot.OnMouseEvent(me);
            }


            void IDisposable.Dispose ()
            {
                ((IDisposable) _processor).Dispose();
                ((IDisposable) _view).Dispose();
                uiWorker._stop = true;
            }


            internal void raiseRender (bool force)
            {
                _renderEvent.Trigger(force);
            }

        }
    }
}
