/*
 * Base for an editable-list page view whose rows are EditableRowData items with a visibility flag.
 * When an EditableListVM becomes the binding context, the done and cancel nav-bar buttons are
 * bound to its commands. Tapping a row toggles its flag, except that the last visible row cannot
 * be turned off. Each row holds the shared list of its siblings so it can count the checked rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Reactive;
using System.Reactive.Subjects;

#pragma warning disable 0168, 0219
namespace AppCommon.Views {
    public abstract class EditableListViewBase : PageViewBase {
        public EditableListViewBase() {
            _titleSub.Value = "表示編集";
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var vm = BindingContext as EditableListVM;
            if (vm == null) return;
            _navBtnSub.Value = new NavigateBarButton[] {
                    new NavigateBarButton {
                        Text = "完了",
                        Command = vm.OkCommand,
                    },
            };
            _navLBtnSub.Value = new NavigateBarButton[] {
                    new NavigateBarButton {
                        Text = "キャンセル",
                        Command = vm.CancelCommand,
                    },
            };
        }

        /// <summary>
        /// The tapped element is a Grid whose binding context is the row. For example, with only A
        /// checked, tapping A does nothing; tapping B makes A and B checked, after which A can be
        /// unchecked.
        /// </summary>
        protected void OnTapped(object sender, EventArgs e) {
            var label = sender as Grid;
            var item = label.BindingContext as EditableRowData;

            if (item != null) {
                var chkItems = item.GetCheckedItem();
                // The match is by Symbol, so a different row with the same Symbol also counts as
                // the tapped one.
                if (chkItems.Count == 1 && chkItems.First().Symbol == item.Symbol) { //チェック済み商品が１つしか無い時に、選択済み商品をクリックした時のみ
                    return; // チェックを外せないようにする
                }
                item.VisibleSub.Value = !item.VisibleSub.Value;
            }
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            ((ListView)sender).SelectedItem = null; // de-select the row
        }

        public override bool HasOriginalCloseBtn => true;
    }

    /// <summary>
    /// Row model; _parent is the list holding this row and its siblings, shared by all of them.
    /// </summary>
    public class EditableRowData {
        public String SecurityType { get; set; } = null;
        /// <summary>
        /// Starts false; the constructor then overwrites it with isVisible.
        /// </summary>
        MELSALIN.Common.CommonUtil.Subject<bool> _visibleSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);

        public EditableRowData(List<EditableRowData> parent, bool isVisible = false) {
            _parent = parent;
            _visibleSub.Value = isVisible;
        }

        public String Symbol { get; set; }

        public String SymbolName { get; set; }

        public override string ToString() {
            return SymbolName;
        }

        public MELSALIN.Common.CommonUtil.Subject<bool> VisibleSub => _visibleSub;

        List<EditableRowData> _parent;

        /// <summary>
        /// Returns each row in the shared list whose flag is true, this row included when it is
        /// checked.
        /// </summary>
        public List<EditableRowData> GetCheckedItem() {
            return _parent.Where(x => x.VisibleSub.Value).ToList();
        }
    }


}
