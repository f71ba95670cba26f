/*
 * Shows a list whose rows come from PositionRowTemplate with this view as parent value; header
 * taps flip the header and the list's cell index together.
 */
using System;
using AppCommon.Views;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public partial class PositionDetailListView : PositionDetailListViewBase
    {
        bool isView1 = true;
        public PositionDetailListView(){
            InitializeComponent ();
            // Each row template receives this view through parentValues.
            _list.ItemTemplate = new DataTemplate(new PositionRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        public PositionDetailListView(string title):base(title){
            InitializeComponent ();
            _list.ItemTemplate = new DataTemplate(new PositionRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        protected void HeaderTapped(object sender, EventArgs e){
            isView1 = !isView1;
            _switchViewHeader.CurrentView = isView1 ? _header1 : _header2;
            // Toggles alongside the header: "0" becomes "1", and any other value becomes "0".
            _list.CurrentCellIndex = _list.CurrentCellIndex == "0" ? "1" : "0";
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }
    }
}
