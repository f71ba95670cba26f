/*
 * Code-behind for a compiled XAML ranking view whose item selections are handled by the shared
 * base view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Controls;

namespace ElnoRex.Views.Ranking {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RankingViewA : AppCommon.Views.Ranking.RankingViewABase
    {
        public RankingViewA ()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent ();
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            base.ItemSelected(sender, e);
        }
    }
}
