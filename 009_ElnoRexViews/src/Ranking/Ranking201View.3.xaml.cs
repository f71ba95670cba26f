using System.Reactive;

using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking201View : RankingViewBase
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public Ranking201View()
        {
            // Builds the controls declared in the XAML markup; named elements stay null until this
            // runs.
            this.InitializeComponent();
        }
    }
}
