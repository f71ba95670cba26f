/*
 * Abstract symbol-selector page that puts a settings button in the navigation bar when bound to an
 * OPSymbolSelectorVM. It also clears list selections so rows can be tapped again.
 */
using System.Reactive.Linq;
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views
{
    public abstract class OPSymbolSelectorPageViewBase : PageViewBase
    {
		
		public OPSymbolSelectorPageViewBase() { }
        public OPSymbolSelectorPageViewBase(string title)
        {
            _titleSub.Value = title;
        }
		
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is OPSymbolSelectorVM vm))
                return;
            // CanExecute reads IsEnabledSub.Value at the moment it is queried, so the button
            // follows the view model's current enabled flag.
            _navBtnSub.Value = new[] {
                new NavigateBarButton
                {
                    Text = "設定",
                    Command = new Command(
                        vm.ToSettingView,
                        () => vm.IsEnabledSub.Value),
                    Icon = new FileImageSource{File = "setting.png"},
                },
            };
        }
		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem raises this event again with null, and this check stops that
			// second call.
			if (e.SelectedItem == null)
				return;
			((ListView)sender).SelectedItem = null; // de-select the row
        }
    }
}
