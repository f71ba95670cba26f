/*
 * Code-behind that loads this ContentView's XAML-declared layout on construction.
 */
using Xamarin.Forms;


namespace ElnoRex.Views
{
    public partial class RankingRankCellCommonView : ContentView
    {
        public RankingRankCellCommonView()
        {
            InitializeComponent();
        }
    }
}
