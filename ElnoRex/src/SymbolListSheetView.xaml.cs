/*
 * Passes a tapped list item to the bound SymbolListSheetVM's HandleTap and then clears the
 * selection; a header tap switches between two headers and flips the list's cell index.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;
using MELSALIN.Model;

namespace ElnoRex.Views
{
	[XamlFilePath("Views/SymbolList/SymbolListSheetView.xaml")]
	public partial class SymbolListSheetView : SymbolListSheetViewBase
	{
        public SymbolListSheetView ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// True while _header1 is shown; flipped on every header tap.
        /// </summary>
        bool isView1 = true;

        protected override void ItemSelected (object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end can raise selection again with a null item; this
            // return ends that pass.
            if (e.SelectedItem == null) {
                return;
            }

            // クリックされた銘柄に対する処理
            var vm = BindingContext as SymbolListSheetVM;
            if (vm != null) {
                var item = e.SelectedItem as KVOwner;
                if (item != null) {
                    vm.HandleTap (item);
                }
            }

            ((ListView)sender).SelectedItem = null;
        }

        protected override void HeaderTapped (object sender, EventArgs e)
        {
            isView1 = !isView1;
            _switchViewHeader.CurrentView = isView1 ? _header1 : _header2;
            // Any value other than "0", including "1", becomes "0".
            _list.CurrentCellIndex = _list.CurrentCellIndex == "0" ? "1" : "0";
        }
	}
}
