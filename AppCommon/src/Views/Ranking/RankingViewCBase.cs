/*
 * Base ranking view that forwards a selected KVOwner row to RankingViewModelBase.ToDetailView.
 */
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views.Ranking
{
    public abstract class RankingViewCBase : ContentView
    {
        public RankingViewCBase()
        {
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem lets the same row be tapped again, and the resulting null
            // selection is ignored here.
            if (e.SelectedItem == null) return;

            var rankVM = BindingContext as RankingViewModelBase;
            var rankStock = e.SelectedItem as KVOwner;
            if (rankVM != null && rankStock != null) rankVM.ToDetailView(rankStock);

            ((ListView)sender).SelectedItem = null;
        }
    }
}
