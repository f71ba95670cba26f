/*
 * Base ranking view whose list selection opens the detail view for the chosen KVOwner through the
 * bound RankingViewModelBase.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;

namespace AppCommon.Views.Ranking
{
    public abstract class RankingViewBBase : ContentView
    {
        public RankingViewBBase()
        {
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The selection is reset after each pick, which raises this event again with null;
            // that call stops here.
            if (e.SelectedItem == null) return;

            var rankVM = BindingContext as RankingViewModelBase;
            var rankStock = e.SelectedItem as KVOwner;
            if (rankVM != null && rankStock != null) rankVM.ToDetailView(rankStock);

            ((ListView)sender).SelectedItem = null;
        }
    }
}
