/*
 * An account P&L detail view that filters by year and month and keeps a pair list in step with its
 * ResultList. Each change to ResultList hands its change event to a ReloadPairList handler that
 * holds this instance and a reference cell to it.
 */
using System;
using System.Collections.ObjectModel;
using MELSALIN.Model;
using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.FS
{
    [Serializable]
    public class SimpleAccountPLDetailVM : AccountPLDetailVM
    {
        public ObservableCollection<PairCellVM<KVOwner>> PairList
        {
            get
            {
                return _pairList;
            }
        }

        internal ObservableCollection<PairCellVM<KVOwner>> _pairList;

        public SimpleAccountPLDetailVM() : base(null)
        {
            // the view's year and month pickers choose the report's month
            _isYearMonthFilter = true;
            // The pair list must exist before the handler is attached, because the handler
            // rebuilds it.
            _pairList = new ObservableCollection<PairCellVM<KVOwner>>();
            var this0 = new Microsoft.FSharp.Core.FSharpRef<SimpleAccountPLDetailVM>(this);
            var reload = new App.OrderFlow.AccountPLBindings.ReloadPairList { @this = this, this0 = this0 };
            ResultList.CollectionChanged += (sender, e) => reload.Invoke(e);
        }
    }
}
