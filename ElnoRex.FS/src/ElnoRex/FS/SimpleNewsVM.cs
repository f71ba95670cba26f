/*
 * Extends the news list with a symbol filter, and opens the detail of one news item. That detail
 * view sends its messages to the handler given at construction.
 */
namespace ElnoRex.FS
{
  using System;
  using Microsoft.FSharp.Core;
  using MELSALIN.Model;
  using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class SimpleNewsVM : NewsListViewModel
  {
    internal FSharpFunc<ViewMessage, Unit> viewMessageHandler;
    internal int initLevel;

    public SimpleNewsVM(FSharpOption<string> symbolOpt, FSharpFunc<ViewMessage, Unit> viewMessageHandler) : base(symbolOpt)
    {
      this.viewMessageHandler = viewMessageHandler;
      this.initLevel = 1;
    }

    public void ToNewsDetail(KVOwner kv)
    {
      if (initLevel < 1)
        FailInit();
      // The row's "ID" value names the news item. The handler is wrapped in Some so the detail
      // view reports through the same handler as the rest of this view model.
      this.ToDetailSingle(kv.KV["ID"], FSharpOption<FSharpFunc<ViewMessage, Unit>>.Some(viewMessageHandler));
    }
  }
}
