/*
 * Base page for positions specified for repayment. It holds three lists and three matching headers
 * inside SwitchViews, looked up by name on each access. Header taps cycle through them, and every
 * change of binding context goes back to the first pair. Tapping an item only clears the
 * selection.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Common;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public class PositionRepaymentSpecifiedViewBase : PageViewBase
    {
        Grid _header { get { return this.FindByName<Grid>("_header"); } }

        SwitchView _switchViewHeader { get { return this.FindByName<SwitchView>("_switchViewHeader"); } }
        Grid _header1 { get { return this.FindByName<Grid>("_header1"); } }
        Grid _header2 { get { return this.FindByName<Grid>("_header2"); } }
        Grid _header3 { get { return this.FindByName<Grid>("_header3"); } }

        SwitchView _switchView { get { return this.FindByName<SwitchView>("_switchView"); } }
        ListView _list1 { get { return this.FindByName<ListView>("_list1"); } }
        ListView _list2 { get { return this.FindByName<ListView>("_list2"); } }
        ListView _list3 { get { return this.FindByName<ListView>("_list3"); } }

        public PositionRepaymentSpecifiedViewBase() : base() {
            _titleSub.Value = "保有銘柄明細";
        }

        public PositionRepaymentSpecifiedViewBase(string title) : base() {
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (_header1 != null)
            {
                 _switchViewHeader.CurrentView = _header1;
            }
            if (_list1 != null)
            {
                _switchView.CurrentView = _list1;
            }
        }

        /// <summary>
        /// The next view is derived from the currently shown list rather than from a flag: list1
        /// goes to list2 and header2, list2 goes to list3 and header3, and anything else, including
        /// list3 or null, goes to list1 and header1. Both switch views use the same captured value,
        /// so they stay in step.
        /// </summary>
        protected void HeaderTapped(object sender, EventArgs e) 
        {
            var current = _switchView.CurrentView;
            _switchViewHeader.CurrentView = current == _list1 ? _header2 :
                                            current == _list2 ? _header3   : _header1;
            _switchView.CurrentView       = current == _list1 ? _list2 :
                                            current == _list2 ? _list3   : _list1;
        }

        /// <summary>
        /// Ignores taps with no item. Otherwise it clears the selection so the row does not stay
        /// highlighted.
        /// </summary>
        protected void OnItemTapped(object sender, ItemTappedEventArgs e)
        {    if (e.Item == null) return;
            ((ListView)sender).SelectedItem = null; // マークが常につくのを防ぐ
        }
    }
}
