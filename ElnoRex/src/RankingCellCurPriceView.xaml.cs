/*
 * A Xamarin.Forms content view whose contents come from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElnoRex.Views
{
    public partial class RankingCellCurPriceView : ContentView
    {
        public RankingCellCurPriceView ()
        {
            // Builds the XAML-defined children.
            InitializeComponent ();
        }
    }
}
