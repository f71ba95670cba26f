using System;
using System.Collections.ObjectModel;
using MELSALIN.Model;
using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.FS
{
    /// <summary>
    /// Account profit-and-loss detail that also exposes its entries as pair cells.
    /// </summary>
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

        /// <summary>
        /// The view binds to this collection through PairList.
        /// </summary>
        internal ObservableCollection<PairCellVM<KVOwner>> _pairList;
    }
}
