using Xamarin.Forms;

namespace ElnoRex.Views
{
    // What the pieces of ForexPageView call: the list field of the code-built
    // layout (ForexPageView.PageLayout.xaml.cs) and what that layout hands the row loader (ForexPageView.RateRow.xaml.cs's RateRowTemplate):
    // the objects whose resources a row looks up first, and the page.
    public partial class ForexPageView
    {
        ListView list;

        private sealed partial class RateRowTemplate
        {
            internal object[] parentValues;
            internal ForexPageView root;
        }
    }
}
