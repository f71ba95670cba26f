/*
 * Base page for an account profit-and-loss detail list. Once bound to an AccountPLDetailVM, it
 * sets a fixed title and one refresh button that reloads that view model. It also clears list
 * selection after each tap.
 */
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace AppCommon.Views
{
    public class AccountPLDetailPageViewBase : PageViewBase
    {
        public AccountPLDetailPageViewBase()
        {
        }

        public AccountPLDetailPageViewBase(string title)
        {
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = BindingContext as AccountPLDetailVM;
            if (vm == null)
            {
            }
            else
            {
                // This replaces any title given to the constructor, because the binding context is
                // set after construction.
                _titleSub.Value = "特定口座損益明細";
                _navBtnSub.Value = new NavigateBarButton[]
                {
                    new NavigateBarButton
                    {
                        Command = new Command(() => vm.Reload()),
                        Icon = new FileImageSource { File = "refresh.png" }
                    }
                };
            }
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem raises the selection event again with null, and this check
            // makes that second call do nothing.
            if (e.SelectedItem != null)
            {
                // 選択状態を解除 
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
