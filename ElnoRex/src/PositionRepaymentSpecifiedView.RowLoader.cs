namespace ElnoRex.Views
{
    public partial class PositionRepaymentSpecifiedView
    {
        private sealed partial class RepaymentRowTemplate
        {
            // The elements whose resources and names the row builder looks up first (the page).
            internal object[] parentValues;
        }
    }
}
