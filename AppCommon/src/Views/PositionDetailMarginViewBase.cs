/*
 * Base page for position details. It sets a default or a given title and, when bound to a
 * PositionDetailMarginViewModel, adds a refresh icon button that calls the view model's Reload.
 */
using Xamarin.Forms;
using MELSALIN.Common;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class PositionDetailMarginViewBase : PageViewBase
    {
        public PositionDetailMarginViewBase() : base(){
            _titleSub.Value = "保有銘柄詳細";
        }

        public PositionDetailMarginViewBase(string title) : base() {
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as PositionDetailMarginViewModel;
            // Any other binding context leaves the navigation bar buttons unchanged.
            if (vm == null) return;

            _navBtnSub.Value = new[] {
                new NavigateBarButton() {
                    Command = new Command(() => vm.Reload()),
                    Icon    = new FileImageSource() { File = "refresh.png"}
                },
            };
        }
    }
}
