/*
 * Offers the sheets that can take symbols so the user can pick one to register the given symbols
 * into. Activation keeps the manager's sheets whose MaxCount is nonzero, turns each into a row
 * carrying a tap command, and raises the empty flag when none qualify. Cancel closes the popup
 * through the message poster.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolListRegisterViewModel : ViewModelBase
    {
        /// <summary>
        /// The symbols to add; this class only stores them.
        /// </summary>
        internal IEnumerable<Tuple<string, string, string, string, string, string>> symbolList;
        internal bool closeWithOwner;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal SymbolList.ISymbolListMgr _slMgr;
        /// <summary>
        /// Set true only when no sheet qualifies; otherwise left at its default.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<bool> _sheetNothing;
        internal ObservableCollection<KVOwner> _symbolSheetListItem;

        public SymbolListRegisterViewModel(
            IEnumerable<Tuple<string, string, string, string, string, string>> symbolList,
            bool closeWithOwner)
        {
            this.symbolList = symbolList;
            this.closeWithOwner = closeWithOwner;
            postVMsg = new Trading.Orders.SymbolListParsers.RegisterMessagePoster(this);
            _slMgr = MELSALIN.Services.resolve<SymbolList.ISymbolListMgr>();
            _sheetNothing = new MELSALIN.Common.CommonUtil.Subject<bool>();
            _symbolSheetListItem = new ObservableCollection<KVOwner>();
        }

        public override void OnActivate()
        {
            // Sheets with MaxCount 0 are dropped; for example, sheets with max counts 50, 0 and 20
            // give two rows, in that order.
            FSharpList<KVOwner> keyValues =
                makeKVList(ListModule.Filter(FuncConvert.FromFunc<SymbolList.SymbolListSheet, bool>(sh => sh.MaxCount != 0),
                                             _slMgr.GetSymbolListSheetList()));
            foreach (KVOwner kv in keyValues)
            {
                _symbolSheetListItem.Add(kv);
            }
            // When nothing qualified the subject tells the view; the Clear then runs on an already
            // empty collection.
            if (_symbolSheetListItem.Count == 0)
            {
                _sheetNothing.Value = true;
                _symbolSheetListItem.Clear();
            }
        }

        public void Cancel()
        {
            // Closes through the poster created in the constructor, which is bound to this
            // instance.
            postVMsg.Invoke(ViewMessage.VMClosePopup);
        }

        public ObservableCollection<KVOwner> ResultList
        {
            get
            {
                return _symbolSheetListItem;
            }
        }

        public MELSALIN.Common.CommonUtil.Subject<bool> SheetNothingSub
        {
            get
            {
                return _sheetNothing;
            }
        }

        /// <summary>
        /// Builds the row for one sheet with its numbers as strings; for example, No 3 with 12 of
        /// 50 registered gives Index "3", SymbolCount "12" and MaxCount "50".
        /// </summary>
        internal KVOwner makeKV(SymbolList.SymbolListSheet item)
        {
            // Tapping adds the symbols to the chosen sheet; the popup closes once the manager
            // calls back.
            ICommand cmd = VmUtil.toEverCmd(new Trading.Orders.SymbolListParsers.SheetItemsRefresher { @this = this, item = item });
            KVOwner map = new KVOwner();
            map.SetKV(new List<Tuple<string, string>>
            {
                new Tuple<string, string>("Index", item.No.ToString()),
                new Tuple<string, string>("SheetName", item.Name),
                new Tuple<string, string>("SymbolCount", item.RegisteredCount.ToString()),
                new Tuple<string, string>("MaxCount", item.MaxCount.ToString())
            });
            map.SetCommand(cmd);
            return map;
        }

        /// <summary>
        /// Maps each sheet through makeKV, keeping the list order.
        /// </summary>
        internal FSharpList<KVOwner> makeKVList<T>(FSharpList<T> list) where T : SymbolList.SymbolListSheet
        {
            return ListModule.Map(FuncConvert.FromFunc<T, KVOwner>(sheet => makeKV(sheet)), list);
        }
    }
}
