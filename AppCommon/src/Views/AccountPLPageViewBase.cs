/*
 * Base page for an account profit-and-loss list. It sets a default or given title, and once bound
 * to an AccountPLVM it adds a single refresh button that calls Reload on that view model.
 */
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Model.Core;

namespace AppCommon.Views
{
    public class AccountPLPageViewBase : PageViewBase
    {
        public AccountPLPageViewBase()
        {
            _titleSub.Value = "特定口座損益";
        }

        public AccountPLPageViewBase(string title)
        {
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = BindingContext as AccountPLVM;
            if (vm == null)
            {
            }
            else
            {
                // The command captures this vm. A later binding context that is not an AccountPLVM
                // leaves the old button and its old target in place.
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
    }
}
