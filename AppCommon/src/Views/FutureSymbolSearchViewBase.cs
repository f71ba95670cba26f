/*
 * Search view base whose list selection runs the chosen cell's DoCmd and then clears the selection
 * so any cell can be picked again.
 */
using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views {

  public abstract class FutureSymbolSearchViewBase : ContentView {

    public FutureSymbolSearchViewBase() {
    }

    protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      if (e.SelectedItem != null) {
        var vm = e.SelectedItem as FutureSymbolSearchCellVM;
        vm.DoCmd.Execute(null);
      }
      ((ListView)sender).SelectedItem = null;
    }
  }

}
