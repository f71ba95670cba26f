/*
 * Caches editable rows built from display symbols on the first load, then writes the edited rows
 * back to the bound list view model when editing closes.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;
using MELSALIN.Model;
using AppCommon.Util;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CfdRateSymbolPageView : PageViewBase
    {
        List<EditableRowData> dispList = null;
        EditableListVM editableListVM;


        void OnLoaded(object sender, DisplaySymbol[] symbols)
        {
            // The list is built only while the cache is null, so an empty or null symbol array
            // leaves it null and the next load tries again.
            if (dispList == null)
                dispList = CreateDispList(symbols);
        }

        protected virtual string ToEditableListSymbolName(DisplaySymbol symbol)
            => symbol.SymbolName;

        protected virtual List<EditableRowData> CreateDispList(DisplaySymbol[] symbols)
        {
            if (symbols == null || symbols.Length == 0)
                return null;

            var ret = new List<EditableRowData>();
            // Each row receives the list being filled, along with its symbol's display flag.
            symbols.ForEach(s => ret.Add(new EditableRowData(ret, s.IsDisplay) { Symbol = s.Symbol, SymbolName = ToEditableListSymbolName(s) }));
            return ret;
        }
        
        protected void OnEditClosing(List<EditableRowData> items)
        {
            dispList = items;

            // When the binding context is another type, only the local cache is updated.
            if (!(BindingContext is CfdRateSymbolListVM vm))
                return;
            // Keeps the edited row order and takes each row's VisibleSub value as its display
            // flag.
            vm.DisplaySymbols = items.Select(x => new DisplaySymbol(x.Symbol, x.SymbolName, x.VisibleSub.Value)).ToArray();
            vm.OnSettingClose();
        }
    }
}
