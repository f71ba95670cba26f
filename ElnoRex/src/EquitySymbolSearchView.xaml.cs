/*
 * Symbol search page: once its binding context is a SymbolSearchVM, it runs the VM's search
 * command on each text change (flag false) and on the search button (flag true), and passes a
 * tapped list item to the VM for page transition.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;

using AppCommon.Views;
using AppCommon.Controls;

using ElnoRex.FS;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EquitySymbolSearchView : PageViewBase
	{
        SymbolSearchVM vm = null;
		
        public EquitySymbolSearchView ()
		{
			InitializeComponent ();

            _titleSub.Value = "銘柄検索";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            vm = BindingContext as SymbolSearchVM;

            // Without a SymbolSearchVM, no handlers are attached.
            if (vm == null) return;

            _input.TextChanged += (object s, TextChangedEventArgs e) => {
                var e2 = new SearchCmdParam(_input.Text, false);
                vm.SearchCmd.Execute(e2);
            };

            // The button's enabled state depends on vm.CanSearchSub.Value.
            search.Command = new Command(() => {
                var e = new SearchCmdParam(_input.Text, true);
                vm.SearchCmd.Execute(e);
            }, () => vm.CanSearchSub.Value);
        }

        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem to null raises this handler again with null, which this check
            // skips; it also lets the same row be tapped again.
            if (e.SelectedItem != null)
                vm.TransitionPage((SymbolSearchCellVM)e.SelectedItem);
            ((ListView)sender).SelectedItem = null;
        }
    }

}
