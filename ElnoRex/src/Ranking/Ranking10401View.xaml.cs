/*
 * View deriving from RankingViewBase, with its XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking10401View : RankingViewBase
    {
        public Ranking10401View()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
