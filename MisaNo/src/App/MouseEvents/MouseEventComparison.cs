/*
 * Wraps three per-item callbacks as F# function objects so that C# code can pass them to F# list
 * functions for iteration and first-match search. Each one captures the event and/or context when
 * it is built and forwards them to whichever handler source or handler the list function supplies.
 */
using Microsoft.FSharp.Core;
using System;
using MisaNo.UI.Primitive;

namespace App.MouseEvents
{
  internal static class MouseEventComparison
  {
    internal sealed class ClearMatchStateFunc : FSharpFunc<IMouseHandlerSource, Unit>
    {
      private readonly MouseHandleContext _ctx;

      internal ClearMatchStateFunc(MouseHandleContext ctx)
      { _ctx = ctx; }

      public override Unit Invoke(IMouseHandlerSource src)
      {
        src.ClearMatchState(_ctx);
        // A null return stands for F# unit.
        return null;
      }
    }

    internal sealed class MatchMouseEventFunc : FSharpFunc<IMouseHandlerSource, FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>>>
    {
      private readonly MouseEvent _me;
      private readonly MouseHandleContext _ctx;

      internal MatchMouseEventFunc(MouseEvent me, MouseHandleContext ctx)
      {
        _me = me;
        _ctx = ctx;
      }

      public override FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>> Invoke(IMouseHandlerSource src)
      {
        var item = Tuple.Create(src, src.Match(_me, _ctx));
        // Only a handled result is wrapped in Some. Null is F# None, which makes the try-pick move
        // on to the next source.
        return item.Item2.IsMHRHandled
                 ? FSharpOption<Tuple<IMouseHandlerSource, MouseHandleResult>>.Some(item)
                 : null;
      }
    }

    internal sealed class OnMouseEventFunc : FSharpFunc<IMouseHandler, Unit>
    {
      private readonly MouseEvent _me;
      private readonly MouseHandleContext _ctx;

      internal OnMouseEventFunc(MouseEvent me, MouseHandleContext ctx)
      {
        _me = me;
        _ctx = ctx;
      }

      public override Unit Invoke(IMouseHandler mh)
      {
        mh.EventHandle(_me, _ctx);
        return null;
      }
    }
  }
}
