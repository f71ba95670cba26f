/*
 * Base page for the CFD symbol list. It builds an editable row list once from the loaded symbols.
 * When editing closes, it writes the edited rows back to the CFDSymbolListVM as display symbols.
 * Taps on KVOwner items go to the view model, and then the selection is cleared.
 */
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using MELSALIN.Model;
using AppCommon.Util;

namespace AppCommon.Views
{
    public class CFDPageViewBase : PageViewBase
    {
        private List<EditableRowData> dispList;
        private EditableListVM editableListVM;

        public CFDPageViewBase()
        {
        }

        public CFDPageViewBase(string title)
        {
            _titleSub.Value = title;
        }

        private void OnLoaded(object sender, DisplaySymbol[] symbols)
        {
            // Rows are built only on the first load. Later loads keep the existing list, including
            // any edits stored by OnEditClosing.
            if (dispList == null)
            {
                dispList = new List<EditableRowData>();
                LinqExt.ForEach(symbols, s =>
                {
                    dispList.Add(new EditableRowData(dispList, true)
                    {
                        Symbol = s.Symbol,
                        SymbolName = s.SymbolName
                    });
                });
            }
        }

        private void OnEditClosing(List<EditableRowData> items)
        {
            // The edited rows are stored so that a later OnLoaded keeps them instead of rebuilding
            // from the symbols.
            dispList = items;
            var vm = BindingContext as CFDSymbolListVM;
            if (vm == null)
            {
            }
            else
            {
                // Row order is kept, and each row's current VisibleSub value becomes the
                // visibility of its DisplaySymbol. OnSettingClose runs only after the new array is
                // assigned.
                vm.DisplaySymbols = items.Select(x => new DisplaySymbol(x.Symbol, x.SymbolName, x.VisibleSub.Value)).ToArray();
                vm.OnSettingClose();
            }
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // ListViewSelected event invoked when selection made "and" cleared
            if (e.SelectedItem != null)
            {
                var vm = BindingContext as CFDSymbolListVM;
                var owner = e.SelectedItem as KVOwner;
                // A selected item that is not a KVOwner, or a page without this view model, is
                // ignored, but the selection is still cleared.
                if (vm == null || owner == null)
                {
                }
                else
                {
                    // press item
                    vm.OnTap(owner);
                }
                // 選択状態を解除 
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
