using System;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// One category of the capacity (余力) screen: its title and the key/value rows of its wallet
    /// list.
    /// </summary>
    [Serializable]
    public class CapacityRowVM : ViewModelBase
    {
        internal readonly string _categoryTitle;
        internal readonly Items.ObservableItems<KVOwner> _kvItems;

        public CapacityRowVM(string categoryTitle, Items.ObservableItems<KVOwner> kvItems)
        {
            this._categoryTitle = categoryTitle;
            this._kvItems = kvItems;
        }

        public string CategoryTitle => this._categoryTitle;

        public Items.ObservableItems<KVOwner> KVItems => this._kvItems;
    }
}
