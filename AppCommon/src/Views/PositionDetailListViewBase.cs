/*
 * Base page for the position detail list. It holds two lists and two matching headers inside
 * SwitchViews, which a header tap toggles between. Selecting a cell passes its KVOwner and
 * ExpensesDetailList to the view model's PositionDetailMarginView and then clears the selection.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Common;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class PositionDetailListViewBase : PageViewBase 
    {
        /// <summary>
        /// Every accessor calls FindByName on each use, so it returns null until the named XAML
        /// element exists.
        /// </summary>
        Image _Header_image { get { return this.FindByName<Image>("_header_image"); } }
        
        Grid _Header { get { return this.FindByName<Grid>("_header"); } }
        SwitchView _SwitchViewHeader { get { return this.FindByName<SwitchView>("_switchViewHeader"); } }
        Grid _Header1 { get { return this.FindByName<Grid>("_header1"); } }
        Grid _Header2 { get { return this.FindByName<Grid>("_header2"); } }

        SwitchView _SwitchView { get { return this.FindByName<SwitchView>("_switchView"); } }
        ListView _List1 { get { return this.FindByName<ListView>("_list1"); } }
        ListView _List2 { get { return this.FindByName<ListView>("_list2"); } }

        /// <summary>
        /// True while the first list and header are shown. Only HeaderTapped flips it.
        /// </summary>
        bool isView1 = true;

        public PositionDetailListViewBase() : base(){
            _titleSub.Value = "保有銘柄明細";
        }

        public PositionDetailListViewBase(string title) : base() {
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Whenever the binding context changes, both switch views go back to the first header
            // and list. Each reset is skipped if its first element is missing.
            if (_Header1 != null)
            {
                 _SwitchViewHeader.CurrentView = _Header1;
            }
            if (_List1 != null)
            {
                _SwitchView.CurrentView = _List1;
            }
        }

        protected void HeaderTapped(object sender, EventArgs e) 
        {
            isView1 = !isView1;
            _SwitchView.CurrentView = isView1 ? _List1 : _List2;
            _SwitchViewHeader.CurrentView = isView1 ? _Header1 : _Header2;
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // Clearing SelectedItem at the end raises this handler again with null, and this
            // return ends that second call.
            if (e.SelectedItem == null) return;

            var vm = BindingContext as PositionDetailListViewModel;
            if (vm != null)
            {
                var cvm = e.SelectedItem as PositionDetailListCellVM;
                if (cvm != null && cvm.KVOwner != null)
                {
                    vm.PositionDetailMarginView(cvm.KVOwner, cvm.ExpensesDetailList);
                }
            }
            ((ListView)sender).SelectedItem = null; // マークが常につくのを防ぐ
        }
    }
}
