/*
 * Keeps the news filter settings. A controller loads a saved NewsRefineItemSetting by name from an
 * IRefineSaveMgr, or builds one with every key enabled, and writes it back when asked.
 * NewsRefineVM turns such a setting into toggleable NewsRefineItem rows when it is activated. It
 * copies the toggled values back into the setting only when the user confirms with OK. NewsListQp
 * carries the symbol, the day limit and the filter setting, which a news list query reads through
 * INewsListQueryParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model
{
    using static MELSALIN.Common.CommonUtil;
    using MELSALIN.Model.Core;

    [Serializable]
    public class NewsRefineSaveControler : INewsRefineSaveControler
    {
        NewsRefineItemSetting INewsRefineSaveControler.Get(IRefineSaveMgr iRefMng, string name)
        {
            // The manager returns an F# option; null here is the None case, meaning nothing is
            // stored under this name.
            var saved = iRefMng.Get<NewsRefineItemSetting>(name);
            if (saved == null)
            {
                var items = new Dictionary<string, bool>();
                var keyNames = Environment.newsRefineKeyName;
                // With no saved setting, every key of Environment.newsRefineKeyName starts
                // checked; Dictionary.Add throws if the same key appears twice.
                SeqModule.Iterate(FuncConvert.FromAction<KeyValuePair<string, string>>(x =>
                {
                    items.Add(x.Key, true);
                }), keyNames);
                return new NewsRefineItemSetting(items);
            }
            else
            {
                var v1 = saved.Value;
                return v1;
            }

        }

        void INewsRefineSaveControler.Set(IRefineSaveMgr iRefMng, string name, NewsRefineItemSetting setting)
        {
            iRefMng.Set<NewsRefineItemSetting>(name, setting);
        }
    }

    [Serializable]
    public class NewsListQp : INewsListQueryParam
    {
        internal string _symbol;
        internal int _maxDay;
        internal NewsRefineItemSetting _refine;
        string INewsListQueryParam.Symbol()
        {
            return _symbol;
        }
        int INewsListQueryParam.MaxDayCount()
        {
            return _maxDay;
        }
        NewsRefineItemSetting INewsListQueryParam.Refine()
        {
            return _refine;
        }
    }

    [Serializable]
    public class NewsRefineVM : MELSALIN.Model.Core.ViewModelBase
    {
        /// <summary>
        /// Invoked only on OK, after the toggled flags have been written into _setting, so the
        /// callback sees the confirmed filter.
        /// </summary>
        internal FSharpFunc<Unit, Unit> onCloseF;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        public override void OnActivate()
        {
            // _refine and _setting must already be assigned before activation, because buildItem
            // reads and writes both.
            buildItem();
        }
        internal Dictionary<string, bool> _refine;
        internal NewsRefineItemSetting _setting;

        internal Items.ObservableItems<NewsRefineItem> _items;
        public Items.ObservableItems<NewsRefineItem> Items
        {
            get {
            return _items;
        } }
        public ICommand OkCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                close(true);
            }));
        } }
        public ICommand CancelCmd
        {
            get {
            return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
            {
                close(false);
            }));
        } }

        internal void buildItem()
        {
            var keyNames = Environment.newsRefineKeyName;
            // Each key of newsRefineKeyName must exist in _setting.items, or that indexer throws
            // KeyNotFoundException; the _refine indexer adds or overwrites, so repeated
            // activations do not fail on keys already present.
            SeqModule.Iterate(FuncConvert.FromAction<KeyValuePair<string, string>>(x =>
            {
                _refine[x.Key] = _setting.items[x.Key];
            }), keyNames);

            // Rows follow _refine's enumeration order, each with its display text looked up in
            // keyNames by key and a fresh Subject seeded with the current flag, so toggling a row
            // leaves _setting unchanged until close(true).
            _items._items =
            SeqModule.ToArray(
            SeqModule.Map(
                    FuncConvert.FromFunc<KeyValuePair<string, bool>, NewsRefineItem>(x =>
                    {
                        var param = keyNames;
                        return new NewsRefineItem(
                            param[x.Key],
                            x.Key,
                            new Subject<bool>(x.Value)
                        );
                    }),
                _refine));
            // Announces the replaced row array to subscribers of the item collection; the argument
            // carries no data.
            _items._itemsChgdEvt.Trigger(null);
        }
        internal void close(bool isOk)
        {
            // Cancel skips the write-back, so toggles made in the popup are dropped; the close
            // message is posted in both cases.
            if (isOk)
            {
                var items = _items._items;
                for (int i = 0; i <= items.Length - 1; i++)
                {
                    var item = items[i];
                    _setting.items[item.key] = item.checkSubject.Value;
                }

                onCloseF.Invoke(null);
            }

            postVMsg.Invoke(ViewMessage.VMClosePopup);
        }
    }


}
