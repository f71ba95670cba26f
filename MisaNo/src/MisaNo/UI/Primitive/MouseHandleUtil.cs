/*
 * Runs the handler f only for move, down and up mouse events; any other event kind yields
 * MHRNotHandled without calling f.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MisaNo.UI.Primitive {
    public static class MouseHandleUtil
{
    public static MouseHandleResult ignoreNonDMU(MouseEvent me, FSharpFunc<Unit, MouseHandleResult> f)
    {
      MouseEventType eventKind = me.EventKind;
      switch (eventKind)
      {
        case MouseEventType.Move:
        case MouseEventType.Down:
        case MouseEventType.Up:
          return f.Invoke(null);
        default:
          return MouseHandleResult.MHRNotHandled;
      }
    }
}

}
