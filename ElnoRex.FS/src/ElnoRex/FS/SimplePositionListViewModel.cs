/*
 * Extends the position list with a collection of paired row view models and a command that opens
 * the order list. Each row view model is made by kvoToCellVM from a KVOwner and shares this list's
 * message handler. Popups opened from any row therefore go through the same postVMsg.
 */
namespace ElnoRex.FS
{
  using System;
  using System.Collections.ObjectModel;
  using System.Windows.Input;
  using App.OrderFlow;
  using Microsoft.FSharp.Core;
  using MELSALIN.Model;
  using MELSALIN.Model.Core;
  using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class SimplePositionListViewModel : PositionListViewModel
  {
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    internal ObservableCollection<ModelCommonUtil.PairCellVM<SimplePositionListCellVM>> _pairList;
    internal int initLevel;

    public ObservableCollection<ModelCommonUtil.PairCellVM<SimplePositionListCellVM>> PairList
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._pairList;
      }
    }

    public ICommand ToOrderListCmd
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return VmUtil.toEverCmd(new ClosureHelpers.ShowOrderListPopupAction(this));
      }
    }

    /// <summary>
    /// The cell gets postVMsg as its view-message handler, so its sell-order popup is posted
    /// through this list's handler.
    /// </summary>
    internal SimplePositionListCellVM kvoToCellVM(KVOwner kvo)
    {
      return new SimplePositionListCellVM(this.postVMsg, kvo);
    }
  }
}
