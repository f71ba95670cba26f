using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MisaNo.UI.Primitive
{
  /// <summary>
  /// Construction and the always-on handler list of HandlerRoot (its event routing stands in
  /// UIPrimitive.cs).
  /// </summary>
  public partial class HandlerRoot
  {
    public HandlerRoot(MouseUIInteraction uiIntera)
    {
      this.uiIntera = uiIntera;
      _mouseHandler = null;
      _allTimeHandlerList = FSharpList<IMouseHandler>.Empty;
      _handlerSrcSet = new HandlerSourceSet();
      _handlerSrcSet.RegistHandlerSrcs(FSharpList<IMouseHandlerSource>.Empty);
    }

    /// <summary>
    /// The handler sees every later event, after those added before it.
    /// </summary>
    public void AddAllTimeHandler(IMouseHandler mHandler)
    {
      _allTimeHandlerList = ListModule.Append(_allTimeHandlerList, FSharpList<IMouseHandler>.Cons(mHandler, FSharpList<IMouseHandler>.Empty));
    }

    public void RemoveAllTimeHandler(IMouseHandler mHandler)
    {
      _allTimeHandlerList = ListModule.Filter(FSharpFunc<IMouseHandler, bool>.FromConverter(h => !ReferenceEquals(h, mHandler)), _allTimeHandlerList);
    }
  }
}
