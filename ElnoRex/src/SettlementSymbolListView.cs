/*
 * A Xamarin.Forms page that lists symbols for settlement search and drives its view model, which
 * it reads from BindingContext as a SettlementSymbolListVM. When the binding context is set, it
 * fills the star-button grid, asks the view model for more symbols once the row matching
 * LastSymbol appears, and builds the register button for the navigation bar. Tapping a row passes
 * it to the view model and clears the selection. A color-pattern change rebuilds the nav button,
 * and OnClose detaches that handler.
 */
using AppCommon.Utils;
using AppCommon.Views;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;

using static MELSALIN.Model.ModelCommonUtil;
using MELSALIN.Model;
using Xamarin.Forms.Xaml;
using MELSALIN.Common;
using Xamarin.Forms;
using AppCommon;
using AppCommon.Converters;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views
{
    public partial class SettlementSymbolListView : PageViewBase
    {
        protected Func<object, View> _btnFactory;

        private ListView listview => this.FindByName<ListView>("list");

        public SettlementSymbolListView()
        {
            // Each star-button item gets its own CheckBtnView bound to that item, and ItemsToGrid
            // uses this factory to build the grid.
            _btnFactory = item => new CheckBtnView ()
            {
                BindingContext = item,
            };
            InitializeComponent();
            // Sets the page subtitle.
            _titleSub.Value = "決算検索";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = this.BindingContext as SettlementSymbolListVM;
            if (vm == null) return;
            _starBtnGrid.ItemsToGrid(5, vm.StarBtnList.Items, _btnFactory);

            listview.ItemAppearing += (s, e) =>
            {
                // Only KVOwner rows carry a Symbol entry, so other row types are skipped before
                // the comparison.
                if (e.Item is KVOwner &&
                    vm.LastSymbol.Equals(((KVOwner)e.Item).KV["Symbol"]))
                {
                    // The ShowNextSymbols getter is what fetches the next batch.
                    vm.get_ShowNextSymbols();
                }
            };
            this.SetNavBarBtn(vm);
        }

        private void SetNavBarBtn(SettlementSymbolListVM vm)
        {
            if (vm == null) return;
            // The button's colors are lambdas that look up named color resources, and this whole
            // array is rebuilt each time the color pattern changes.
            _navBtnSub.Value = new[]
            {
                new TORVATRANavigateBarImageButton
                {
                    Text = "登録",
                    Command = vm.ToRegisterViewCmd,

                    TitleColor = () => UIUtil.ToColor("OrdRegBtnColor"),
                    BackColor = () => UIUtil.ToColor("OrdRegBtnBgColor"),
                    BorderColor = () => UIUtil.ToColor("OrdRegBtnBdColor"),
                    Template = Application.Current.Resources["orderedWrapTempl"] as ControlTemplate,
                }
            };

            var lvm = this._navLBtnSub.Value;
            this._navLBtnSub.Value = lvm;
        }

        public void OnClose()
        {
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
        }

        /// <summary>
        /// Rebuilds the nav button so it takes its colors from the new pattern.
        /// </summary>
        private void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
        {
            var vm = this.BindingContext as SettlementSymbolListVM;
            if (vm != null)
            {
                this.SetNavBarBtn(vm);
            }
        }
        public void Dispose()
        {
            var vm = this.BindingContext as SettlementSymbolListVM;
            if (vm == null) return;

        }

        private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end raises this event again with null, and this check
            // ends that second call.
            if (e.SelectedItem == null) return;
            var vm = this.BindingContext as SettlementSymbolListVM;
            var selectedItem = e.SelectedItem as KVOwner;
            if (vm != null && selectedItem != null)
            {
                vm.OnTapF(selectedItem);
            }
            ((ListView)sender).SelectedItem = null; // 選択状態の解除
        }
    }
}
