/*
 * Shows a ranked list in an inertia layout and rebuilds it whenever the bound view model's item
 * collection signals a change. Binding a view model subscribes to that signal. Each signal
 * disposes the old wrappers, wraps every item with the view model and its category, and sets the
 * result as the layout's source. A tap runs the tapped wrapper's detail command.
 */
using ElnoRex.FS.Model;
using System.Linq;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeRankingView2
    {
        RankItemWrapper[] _items;

        public HomeRankingView2()
        {
            InitializeComponent();
            inertiaLayout.ItemTapped += (ind) =>
            {
                // Ignores taps that arrive before any items exist or whose index is outside the
                // current array.
                if (_items != null && 0 <= ind && ind < _items.Length)
                {
                    var item = _items[ind];
                    if (item.ShowSymbolDetailCmd.CanExecute(null)) item.ShowSymbolDetailCmd.Execute(null);
                }
            };
        }

        protected async override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is HomeRankingKantanVM vm)) return;
            // Removing before adding keeps a single subscription when the same view model is bound
            // again.
            vm.Items.ItemsChanged -= ItemsChange;
            vm.Items.ItemsChanged += ItemsChange;
        }

        private void ItemsChange(object sender, Microsoft.FSharp.Core.Unit e)
        {
            if (!(BindingContext is HomeRankingKantanVM vm)) return;
            // Disposes the previous wrappers before they are replaced.
            ItemsDispose();
            _items =
                vm.Items.Items
                .Select(kvowner => new RankItemWrapper(vm, kvowner) { Category = vm.Category })
                .ToArray();
            inertiaLayout.ItemsSource = _items;
        }

        private void ItemsDispose()
        {
            if (_items == null) return;
            foreach (var item in _items) item.Dispose();
        }
    }
}
