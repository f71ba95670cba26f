using AppCommon.Views;

namespace ElnoRex.Views
{
    public partial class PositionListView : PositionListViewBase, IOnClose
    {
        // common processing at dialog was closed
        public void OnClose( object dialog_result, TransOpenByNetPLDialog instance )
        {
            // Nothing is done here on close; the method exists for IOnClose.
            return;
        }
    }
}
