/*
 * Base page for a changed-symbol list that takes an optional title and clears list selection after
 * each tap.
 */
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace AppCommon.Views
{
    public class ChangedSymbolPageViewBase : PageViewBase
    {
        public ChangedSymbolPageViewBase()
        {
        }

        public ChangedSymbolPageViewBase(string title)
        {
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // 選択状態を解除 
            ((ListView)sender).SelectedItem = null;
        }
    }
}
