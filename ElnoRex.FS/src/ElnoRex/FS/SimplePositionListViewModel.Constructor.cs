/*
 * Sets up the position list view model so that its pair rows follow ResultList: every
 * collection-changed event of ResultList is routed to PairListRefresher.
 */
namespace ElnoRex.FS
{
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using App.OrderFlow;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using MELSALIN.Model;

  // Rows post through the app's message sink; the pair rows are rebuilt from ResultList on every change
  // (PairListRefresher).
  public partial class SimplePositionListViewModel
  {
    public SimplePositionListViewModel()
    {
      // View messages are wrapped as an F# function that posts them with this view model as the
      // sender.
      this.postVMsg = FuncConvert.FromFunc<ViewMessage, Unit>(m => { GlobalDef.postVMsg<SimplePositionListViewModel, ViewMessage>(this, m); return null; });
      this._pairList = new ObservableCollection<ModelCommonUtil.PairCellVM<SimplePositionListCellVM>>();
      var resultList = this.ResultList;
      var changed = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
        new ClosureHelpers.CollectionChangedSubscriber(resultList), new ClosureHelpers.CollectionChangedUnsubscriber(resultList), new ClosureHelpers.CollectionChangedHandlerFactory());
      // _pairList is created before this subscription, so the refresher always has a list to fill;
      // initLevel becomes 1 only after the wiring is done.
      CommonExtensions.AddToObservable(changed, new ClosureHelpers.PairListRefresher { @this = this, selfRef = new FSharpRef<SimplePositionListViewModel>(this) });
      this.initLevel = 1;
    }
  }
}
