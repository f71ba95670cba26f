/*
 * Declares an empty abstract content view. It also declares a list page base that flips between
 * two lists and their matching headers on a header tap, and forwards row taps to
 * FutureListViewModel.OnTapF.
 */
using System;

using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views {

  public abstract class FutureListDetailViewBase : ContentView {

    public FutureListDetailViewBase() {
    }
  }

  public abstract class FutureListPageViewBase : PageViewBase {

    /// <summary>
    /// True while _list1 and _header1 are shown; the first header tap switches to the second pair.
    /// </summary>
    private bool isView1 = true;

    /// <summary>
    /// Each of these properties looks the named element up in the XAML namescope on every access.
    /// </summary>
    private SymbolInfoViewBase _SymbolInfo => this.FindByName<SymbolInfoViewBase>("_symbolInfo");
    private Grid _Header => this.FindByName<Grid>("_header");
    private SwitchView _SwitchViewHeader => this.FindByName<SwitchView>("_switchViewHeader");
    private Grid _Header1 => this.FindByName<Grid>("_header1");
    private Grid _Header2 => this.FindByName<Grid>("_header2");
    private SwitchView _SwitchView => this.FindByName<SwitchView>("_switchView");
    private ListView _List1 => this.FindByName<ListView>("_list1");
    private ListView _List2 => this.FindByName<ListView>("_list2");

    public FutureListPageViewBase() {
    }

    protected void HeaderTapped(object sender, EventArgs e) {
      isView1 = !isView1;
      // The list and the header switch together so the header columns match the list on screen.
      _SwitchView.CurrentView = isView1 ? _List1 : _List2;
      _SwitchViewHeader.CurrentView = isView1 ? _Header1 : _Header2;
    }

    protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      // The selection is cleared after the tap so the same row can fire again.
      if (e.SelectedItem != null) {
        var vm = BindingContext as FutureListViewModel;
        var row = e.SelectedItem as KVOwner;
        if (vm != null && row != null) {
          vm.OnTapF(row);
        }
        ((ListView)sender).SelectedItem = null;
      }
    }
  }

}
