/*
 * Base for the forex list page. It keeps the rows shown in the symbol editor. When that editor
 * closes, it pushes the chosen symbols and their visibility to a ForexSymbolListVM binding
 * context, and row taps go to the same view model.
 */
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using MELSALIN.Model;
using AppCommon.Util;

namespace AppCommon.Views {

  public class ForexPageViewBase : PageViewBase {

    private List<EditableRowData> dispList;
    private EditableListVM editableListVM;

    public ForexPageViewBase() {
      _titleSub.Value = "為替";
    }

    public ForexPageViewBase(string title) {
      _titleSub.Value = title;
    }

    private void OnLoaded(object sender, DisplaySymbol[] symbols) {
      // Only the first load builds the list, so later loads keep rows that were already edited.
      if (dispList == null) {
        dispList = CreateDispList(symbols);
      }
    }

    /// <summary>
    /// Returns null for a null or empty array. Otherwise it returns one row per symbol, each built
    /// with the list being filled and true, copying Symbol and SymbolName.
    /// </summary>
    protected virtual List<EditableRowData> CreateDispList(DisplaySymbol[] symbols) {
      if (symbols == null || symbols.Length == 0) {
        return null;
      }
      var ret = new List<EditableRowData>();
      LinqExt.ForEach(symbols, s => ret.Add(new EditableRowData(ret, true) { Symbol = s.Symbol, SymbolName = s.SymbolName }));
      return ret;
    }

    /// <summary>
    /// The list is stored even when the binding context is not a ForexSymbolListVM; then only the
    /// view model update is skipped.
    /// </summary>
    protected void OnEditClosing(List<EditableRowData> items) {
      dispList = items;
      var vm = BindingContext as ForexSymbolListVM;
      if (vm != null) {
        vm.DisplaySymbols = items.Select(x => new DisplaySymbol(x.Symbol, x.SymbolName, x.VisibleSub.Value)).ToArray();
        vm.OnSettingClose();
      }
    }

    protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      // The selection is cleared after the tap so the same row can be tapped again; the follow-up
      // event with a null item is skipped by this check.
      if (e.SelectedItem != null) {
        var vm = BindingContext as ForexSymbolListVM;
        var row = e.SelectedItem as KVOwner;
        if (vm != null && row != null) {
          vm.OnTap(row);
        }
        ((ListView)sender).SelectedItem = null;
      }
    }
  }

}
