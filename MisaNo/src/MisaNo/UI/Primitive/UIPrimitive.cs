/*
 * Routes mouse events to handlers. A set of handler sources is probed in list order, and the first
 * source whose match reports handled wins. A root object holds a captured handler from a
 * left-button down until the next up. Each event first goes to every always-on handler and then
 * clears the match state of all sources, and all of these steps share one fresh context per event.
 * Capture, release, cursor and render go through injected F# function objects. The render request
 * left in the context is applied after routing.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using App.MouseEvents;

namespace MisaNo.UI.Primitive
{
  //@HandlerSourceSet
  public class HandlerSourceSet
  {
    internal FSharpList<IMouseHandlerSource> _mHSrcList;

    public void RegistHandlerSrcs(FSharpList<IMouseHandlerSource> list)
    { _mHSrcList = list; }

    public MouseHandleResult Match(MouseEvent me, MouseHandleContext ctx)
    {
      var item = findSource(me, ctx);
      // When no source matches, the result is not-handled rather than an error.
      return item != null
                    ? item.Value.Item2
                    : MouseHandleResult.MHRNotHandled;
    }

    public void ClearMatchState(MouseHandleContext ctx)
    { ListModule.Iterate(new MouseEventComparison.ClearMatchStateFunc(ctx), _mHSrcList); }

    public IMouseHandler Handler(MouseEvent me)
    {
      // Matching here uses a fresh context, so nothing a source writes into a caller's context is
      // reused. Calling this only after a handled match avoids the exception below.
      var item = findSource(me, new MouseHandleContext());

      if (item != null) return item.Value.Item1.Handler(me);

      throw new Exception("Handler is called when no handler source matchs.");
    }

    public FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>> TryHandler(MouseEvent me, MouseHandleContext ctx)
    { return findSource(me, ctx); }

    /// <summary>
    /// Sources after the first handled match are never asked to match for this event.
    /// </summary>
    internal FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>> findSource(MouseEvent me, MouseHandleContext ctx)
    { return ListModule.TryPick(new MouseEventComparison.MatchMouseEventFunc(me, ctx), _mHSrcList); }
  }
}

namespace MisaNo.UI.Primitive
{
  //@UIPrimitive
  public sealed class MouseUIInteraction
  {
    internal FSharpFunc<Unit, Unit> captureFunc;
    internal FSharpFunc<Unit, Unit> releaseCaptureFunc;
    internal FSharpFunc<Cursor, Unit> setCursorFunc;
    internal FSharpFunc<bool, Unit> renderFunc;

    public MouseUIInteraction(FSharpFunc<Unit, Unit> captureF, FSharpFunc<Unit, Unit> releaseCaptureF,
                                                          FSharpFunc<Cursor, Unit> setCursorF, FSharpFunc<bool, Unit> renderF)
    {
      captureFunc = captureF;
      releaseCaptureFunc = releaseCaptureF;
      setCursorFunc = setCursorF;
      renderFunc = renderF;
    }

    public FSharpFunc<Unit, Unit> CaptureF { get { return captureFunc; } }
    public FSharpFunc<Unit, Unit> ReleaseCaptureF { get { return releaseCaptureFunc; } }
    public FSharpFunc<Cursor, Unit> SetCursorF { get { return setCursorFunc; } }
    public FSharpFunc<bool, Unit> RenderF { get { return renderFunc; } }
  }
}

namespace MisaNo.UI.Primitive
{
  //@HandlerRoot
  public partial class HandlerRoot
  {
    internal MouseUIInteraction uiIntera;
    /// <summary>
    /// Holds Some while a handler has captured the mouse and null (F# None) otherwise.
    /// </summary>
    internal FSharpOption<IMouseHandler> _mouseHandler;
    internal FSharpList<IMouseHandler> _allTimeHandlerList;
    internal HandlerSourceSet _handlerSrcSet;

    public MouseHandleResult OnMouseEvent(MouseEvent me)
    {
      var mCtx = new MouseHandleContext();

      ListModule.Iterate(new MouseEventComparison.OnMouseEventFunc(me, mCtx), _allTimeHandlerList);
      // Runs before any source is matched, so matching below starts from cleared state. The
      // always-on handlers above see every event, captured or not.
      _handlerSrcSet.ClearMatchState(mCtx);
      try
      {
        if (_mouseHandler != null)
        {
          var handler = _mouseHandler.Value;

          //handle release capture
          if (me.EventKind == MouseEventType.Up)
          {
            // Capture is dropped before the captured handler receives the Up. That handler still
            // gets the Up, and the next event is routed by matching again.
            _mouseHandler = null;
            uiIntera.ReleaseCaptureF.Invoke(null);
          }

          return handle(handler, me, mCtx);
        }

        // Capture starts only on a down whose pressed-buttons value equals Left exactly. Any other
        // down goes to the matching branch below.
        if (me.EventKind == MouseEventType.Down && me.PressedButtons == MouseButtons.Left)
        {
          var item = _handlerSrcSet.findSource(me, mCtx);

          if (item != null)
          {
            var handlerSrc = item.Value.Item1;
            var handler = handlerSrc.Handler(me);

            //handle capture
            _mouseHandler = FSharpOption<IMouseHandler>.Some(handler);
            uiIntera.CaptureF.Invoke(null);

            return handle(handler, me, mCtx);
          }

          //didn't found any matched handlerSource
          uiIntera.SetCursorF.Invoke(Cursor.CurDefault);

          return MouseHandleResult.MHRNotHandled;
        }
        else
        {
          /* no handler grab
           * find by TryHandler first
           * if found then update cursor
           */
          var item = _handlerSrcSet.findSource(me, mCtx);

          if (item != null)
          {
            var handlerSrc = item.Value.Item1;
            var handleRslt = item.Value.Item2;

            // Wheel and double-click go straight to a new handler from the matched source, with no
            // capture and no cursor change. Other kinds only set the cursor and report the match
            // result, without calling any handler.
            switch (me.EventKind)
            {
              case MouseEventType.Wheel:
              case MouseEventType.DblClick:
                return handlerSrc.Handler(me).OnMouseEvent(me, mCtx);
              case MouseEventType.Move:
              default:
                {
                  setCursorByHR(handleRslt);

                  // With the right button held, the cursor is still updated but the event is
                  // reported as not handled.
                  if (me.PressedButtons == MouseButtons.Right) return MouseHandleResult.MHRNotHandled;

                  return handleRslt;
                }
            }
          }

          //didn't found any matched handlerSource
          uiIntera.SetCursorF.Invoke(Cursor.CurDefault);

          return MouseHandleResult.MHRNotHandled;
        }
      }
      finally
      { renderByRenderType(mCtx._rType); }
    }

    /// <summary>
    /// Replaces the source list in place. A handler that is already captured keeps receiving events
    /// until the next Up.
    /// </summary>
    public void RegistHandlerSrcs(FSharpList<IMouseHandlerSource> list)
    { _handlerSrcSet._mHSrcList = list; }

    /// <summary>
    /// Delivers the event to the handler and takes the cursor from its result.
    /// </summary>
    internal MouseHandleResult handle(IMouseHandler handler, MouseEvent me, MouseHandleContext ctx)
    {
      var hr = handler.OnMouseEvent(me, ctx);
      setCursorByHR(hr);
      return hr;
    }

    internal void setCursorByHR(MouseHandleResult hr)
    {
      // Only a handled result carries a cursor. A not-handled result leaves the current cursor
      // unchanged.
      if (hr.IsMHRHandled)
      {
        var item = (MouseHandleResult.MHRHandled)hr;

        uiIntera.SetCursorF.Invoke(item.item);
      }
    }

    internal void renderByRenderType(RenderType rt)
    {
      // A null render type falls through to default and renders nothing. For example, MustRender
      // calls RenderF with true, and ConditionalRender calls it with false.
      switch (rt?.Tag)
      {
        case RenderType.Tags.MustRender:
          uiIntera.RenderF.Invoke(true);
          break;
        case RenderType.Tags.ConditionalRender:
          uiIntera.RenderF.Invoke(false);
          break;
        case RenderType.Tags.DontNeedRender:
        default:
          break;
      }
    }
  }
}
