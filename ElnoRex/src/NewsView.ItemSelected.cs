using MELSALIN.Model;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The news list's row handler, which NewsView.xaml.cs attaches to its list:
    /// a chosen story opens in the detail container (NewsDetailContainerVM, registered in App),
    /// then the selection is cleared so the same row can be chosen again.
    /// </summary>
    public partial class NewsView
    {
        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            if (BindingContext is NewsListViewModel vm && e.SelectedItem is KVOwner row)
                vm.ToDetailCont(row.KV["ID"]);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
