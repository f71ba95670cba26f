/*
 * Ranking view built from compiled XAML markup loaded in its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking10011View : RankingViewBase
    {
        public Ranking10011View()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
