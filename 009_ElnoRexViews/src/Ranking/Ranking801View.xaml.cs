using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking801View : RankingViewBase
    {
        /// <summary>
        /// Layout, converters and the row template come from the XAML; this class adds no logic.
        /// </summary>
        public Ranking801View()
        {
            InitializeComponent();
        }
    }
}
