/*
 * Code-behind for a position list page. Each constructor gives the list a cell template that
 * receives this page, and a view-model binding subscribes to its commodity stream to limit the
 * collapsible panel. Header taps swap the header and cell layout together, and OnClose releases
 * the subscription.
 */
using System;
using System.Reactive;
using AppCommon;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public partial class PositionListView : AppCommon.Views.PositionListViewBase, AppCommon.Views.IOnClose
    {
        System.IDisposable _cDisp;

        public PositionListView()
        {
            InitializeComponent();
            _list_.ItemTemplate = new DataTemplate(new PositionCellTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        public PositionListView(string title)
        {
            // The title is set before InitializeComponent builds the controls.
            SetTitle(title);
            InitializeComponent();
            _list_.ItemTemplate = new DataTemplate(new PositionCellTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as MELSALIN.Model.PositionListViewModel;
            if (vm == null)
                return;
            _cDisp = vm.Commodity.AsObservable().WeakSubscribe((cm) =>
            {
                // This only ever hides the panel: it stays visible when the commodity is Tfx and
                // it was already open, and other commodities force it closed.
                _fpl.IsVisible = cm == MELSALIN.Model.BaseDef.Commodity.Tfx && _fpl.IsVisible;
            });

        }

        bool isView1 = true;

        protected void HeaderTapped(object sender, EventArgs e)
        {
            isView1 = !isView1;
            _switchViewHeader.CurrentView = isView1 ? _header1 : _header2;
            // The string index flips between "0" and "1"; any other value becomes "0".
            _list_.CurrentCellIndex = _list_.CurrentCellIndex == "0" ? "1" : "0";
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }

        void FPLShowTapped(object sender, EventArgs e)
        {
            _fpl.IsVisible = !_fpl.IsVisible;
            // The arrow follows the new state, so an open panel shows arrow_up.
            _fplShow.Source = GetImagePath(_fpl.IsVisible);
        }

        string GetImagePath(bool val)
        {
            return val ? "arrow_up.png" : "arrow_down.png";
        }

        public void OnClose()
        {
            _cDisp?.Dispose();
            // Clearing the field makes a second OnClose call do nothing.
            _cDisp = null;
        }
    }
}
