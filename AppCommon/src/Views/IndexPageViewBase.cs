/*
 * Base for the index list page, working like the forex page but with IndexSymbolListVM. It builds
 * editor rows from the first loaded symbols and writes edited visibility back to the view model
 * when the editor closes. It also forwards row taps.
 */
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using MELSALIN.Model;
using AppCommon.Util;

namespace AppCommon.Views {

  public abstract class IndexPageViewBase : PageViewBase {

    protected List<EditableRowData> dispList;
    private EditableListVM editableListVM;

    public IndexPageViewBase() {
      _titleSub.Value = "指数";
    }

    public IndexPageViewBase(string title) {
      _titleSub.Value = title;
    }

    /// <summary>
    /// Rows are built once; later loads keep the edited list.
    /// </summary>
    protected void OnLoaded(object sender, DisplaySymbol[] symbols) {
      if (dispList == null) {
        dispList = new List<EditableRowData>();
        LinqExt.ForEach(symbols, s => dispList.Add(new EditableRowData(dispList, true) { Symbol = s.Symbol, SymbolName = s.SymbolName }));
      }
    }

    /// <summary>
    /// Virtual so a page can react differently to the editor closing; dispList is replaced even
    /// without an IndexSymbolListVM.
    /// </summary>
    protected virtual void OnEditClosing(List<EditableRowData> items) {
      dispList = items;
      var vm = BindingContext as IndexSymbolListVM;
      if (vm != null) {
        vm.DisplaySymbols = items.Select(x => new DisplaySymbol(x.Symbol, x.SymbolName, x.VisibleSub.Value)).ToArray();
        vm.OnSettingClose();
      }
    }

    protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      // Resetting the selection lets the same row be tapped twice in a row.
      if (e.SelectedItem != null) {
        var vm = BindingContext as IndexSymbolListVM;
        var row = e.SelectedItem as KVOwner;
        if (vm != null && row != null) {
          vm.OnTap(row);
        }
        ((ListView)sender).SelectedItem = null;
      }
    }
  }

}
