using Xamarin.Forms.Internals;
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
            // The XAML's two templates get their rows here: that of Ranking801View.DefaultRow.xaml.cs, and for the
            // upper rows (ranks 1 to 3) that of Ranking801View.UpperRow.xaml.cs.
            ((IDataTemplate)Resources["defTemplate"]).LoadTemplate = () => CreateRankingItemTemplate().CreateContent();
            ((IDataTemplate)Resources["upperTemplate"]).LoadTemplate = new DataTemplateLoader { root = this }.LoadDataTemplate;
        }

        private sealed partial class DataTemplateLoader
        {
            internal Ranking801View root;
        }
    }
}
