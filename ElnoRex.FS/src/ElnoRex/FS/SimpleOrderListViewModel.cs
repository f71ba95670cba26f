/*
 * Shows the account's orders two per row with a filter overlay. The constructor hooks the base
 * ResultList's CollectionChanged event, so each change rebuilds PairList through
 * RebuildPairListHandler. It also forwards the filter's refine results into the base's
 * EvtRefineExecuteResult. kvoToCellVM wraps each KVOwner in a cell sharing this list's message
 * sink. _showFilter copies the current filter parameters and commodity into the filter view model.
 * It then shows that view model as a bottom overlay.
 */
using System;
using static MELSALIN.Common.Log;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using System.Windows;
using System.Windows.Input;

using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.RestUtil;

using System.Collections.ObjectModel;
using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.FS {
    [Serializable]
    public class SimpleOrderListViewModel : OrderListViewModel {
        /// <summary>
        /// Reference cell to this instance. Its contents field is read by _showFilter.
        /// </summary>
        internal FSharpRef<SimpleOrderListViewModel> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// Rebuilt from ResultList. Bound in the view through PairList.
        /// </summary>
        internal ObservableCollection<PairCellVM<SimpleOrderListCellVM>> _pairList;
        internal SimpleOrderListFilterVM _filterVM;

        /// <summary>
        /// The account's orders two to a row: rows post through the app's message sink; the pair
        /// rows are rebuilt from ResultList on every change (RebuildPairListHandler); the filter's
        /// result refines the list as the base's refine panel does.
        /// </summary>
        public SimpleOrderListViewModel() {
            this.@this = new FSharpRef<SimpleOrderListViewModel>(this);
            this.postVMsg = new App.OrderFlow.OrderListHandlers.PostViewMessageHandler(this);
            this._pairList = new ObservableCollection<PairCellVM<SimpleOrderListCellVM>>();
            this._filterVM = new SimpleOrderListFilterVM();
            var resultList = this.ResultList;
            // Builds an F# event from add and remove handler functions over ResultList.
            // Subscribing or unsubscribing through it attaches or detaches a CollectionChanged
            // handler on that list.
            var changed = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<System.Collections.Specialized.NotifyCollectionChangedEventHandler, System.Collections.Specialized.NotifyCollectionChangedEventArgs>(
                new App.OrderFlow.OrderListHandlers.SubscribeCollectionChanged(resultList), new App.OrderFlow.OrderListHandlers.UnsubscribeCollectionChanged(resultList), new App.OrderFlow.OrderListHandlers.CollectionChangedHandlerFactory());
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable(changed, new App.OrderFlow.OrderListHandlers.RebuildPairListHandler { @this = this });
            // The subscription handle returned here is not stored.
            Microsoft.FSharp.Control.ObservableModule.Subscribe(this.EvtRefineExecuteResult, this._filterVM.OrderRefineExecuteResultEvt);
        }

        internal SimpleOrderListCellVM kvoToCellVM(KVOwner kvo) {
            return new SimpleOrderListCellVM(this.postVMsg, kvo);
        }

        internal void _showFilter() {
            // The filter fields are set before the overlay message is posted, so the overlay opens
            // already showing the current filter. Commodity.Value is read without a check.
            this._filterVM.Orders = this.@this.contents.FilterParam;
            this._filterVM.Commodity = this.@this.contents.Commodity
                .Value;
            this.postVMsg.Invoke(
                ViewMessage.NewVMOverwrap(this._filterVM, new BottomOverwrapVM())
                );
        }

        public string Title {
            get {
                return "注文照会";
            }
        }

        public ObservableCollection<PairCellVM<SimpleOrderListCellVM>> PairList => this._pairList;


        /// <summary>
        /// A new command is built on each read. It runs ShowFilterHandler for this instance.
        /// </summary>
        public ICommand ToFilterCmd => VmUtil.toEverCmd(new App.OrderFlow.OrderListHandlers.ShowFilterHandler(this));
    }

}
