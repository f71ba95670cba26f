/*
 * Base page for a two-way future list bound to FutureList2WayViewModel. Binding sets the title and
 * a settings button, and taps on a row's button reach the view model through OnTapF.
 */
using System;

using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views {

  public abstract class FutureList2WayPageViewBase : PageViewBase {

    protected FutureList2WayPageViewBase() {
    }

    protected override void OnBindingContextChanged() {
      base.OnBindingContextChanged();
      var vm = BindingContext as FutureList2WayViewModel;
      if (vm != null) {
        _titleSub.Value = vm.Title;
        _navBtnSub.Value = new NavigateBarButton[] { new NavigateBarButton { Text = "設定", Command = new Command(vm.ToSettingView), Icon = new FileImageSource { File = "setting.png" } } };
      }
    }

    /// <summary>
    /// List selection does nothing but reset, so rows are not left highlighted; actions come from
    /// OnBtnClick instead.
    /// </summary>
    protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      if (e.SelectedItem != null) {
        ((ListView)sender).SelectedItem = null;
      }
    }

    protected void OnBtnClick(object sender, EventArgs args) {
      if (sender != null) {
        var vm = BindingContext as FutureList2WayViewModel;
        var ve = sender as VisualElement;
        // The button inherits its row's binding context, which identifies the row that was tapped.
        var row = ve.BindingContext as KVOwner;
        if (vm != null && row != null) {
          vm.OnTapF(row);
        }
      }
    }
  }

}
