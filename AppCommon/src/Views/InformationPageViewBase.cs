/*
 * Base for the notices page, which holds an individual list and an all list in a SwitchView. An
 * InformationViewModel binding context chooses which list shows through its InfoType event. It
 * also supplies a reload button and receives row taps through ToDetail. CurrentView gives
 * IContainerView callers the list now on screen.
 */
using System.Collections.Generic;

using Microsoft.FSharp.Control;
using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views {

  public abstract class InformationPageViewBase : PageViewBase, IContainerView {

    private SwitchView _switchView => this.FindByName<SwitchView>("_switchView");
    private ListView perList => this.FindByName<ListView>("perList");
    private ListView allList => this.FindByName<ListView>("allList");

    public View CurrentView => _switchView.CurrentView;

    /// <summary>
    /// Maps each AllOrIndividual value to its list; rebuilt on each binding so it refers to the
    /// current named lists.
    /// </summary>
    private Dictionary<AllOrIndividual, ListView> views = new Dictionary<AllOrIndividual, ListView>();

    public InformationPageViewBase() {
      _titleSub.Value = "お知らせ";
    }

    /// <summary>
    /// Each bound view model adds a new InfoType handler; ItemSelected stays attached once. The page starts on the
    /// all list.
    /// </summary>
    protected override void OnBindingContextChanged() {
      base.OnBindingContextChanged();
      var vm = BindingContext as InformationViewModel;
      if (vm != null) {
        views = new Dictionary<AllOrIndividual, ListView> {
          { AllOrIndividual.Individual, perList },
          { AllOrIndividual.All, allList }
        };
        // The handler indexes views by the new value, so the list shown follows InfoType.
        vm.InfoType.Changed += new FSharpHandler<AllOrIndividual>((s, e) => _switchView.CurrentView = views[e]);
        _switchView.CurrentView = allList;
        // Removing before adding does nothing when the handler is not yet attached, and it avoids
        // a second subscription when the context is rebound.
        perList.ItemSelected -= ItemSelected;
        perList.ItemSelected += ItemSelected;
        allList.ItemSelected -= ItemSelected;
        allList.ItemSelected += ItemSelected;
        _navBtnSub.Value = new NavigateBarButton[] { new NavigateBarButton { Text = "更", Command = new Command(vm.Reload), Icon = new FileImageSource { File = "refresh.png" } } };
      }
    }

    private void ShowView(ListView lv) {
      _switchView.CurrentView = lv;
    }

    private void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      // The selection is reset after opening the detail so the same notice can be opened again.
      if (e.SelectedItem != null) {
        var vm = BindingContext as InformationViewModel;
        var row = e.SelectedItem as KVOwner;
        if (vm != null && row != null) {
          vm.ToDetail(row);
        }
        ((ListView)sender).SelectedItem = null;
      }
    }
  }

}
