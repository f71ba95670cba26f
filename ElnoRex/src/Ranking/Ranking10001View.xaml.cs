/*
 * XAML-backed ranking page built on RankingViewBase; its layout comes entirely from the paired
 * markup.
 */
using AppCommon.Converters;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking10001View : RankingViewBase
    {
        public Ranking10001View()
        {
            // Loads that markup; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
