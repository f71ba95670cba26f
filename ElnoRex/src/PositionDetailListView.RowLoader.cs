namespace ElnoRex.Views
{
    public partial class PositionDetailListView
    {
        private sealed partial class PositionRowTemplate
        {
            // The elements whose resources and names the row builder looks up first (the page).
            internal object[] parentValues;
        }
    }
}
