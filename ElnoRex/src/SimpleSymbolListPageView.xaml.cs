/*
 * A Xamarin.Forms page that shows a list and sets a fixed title when it is created. Once a
 * SimpleSymbolListVM becomes its binding context, it publishes two navigation bar buttons: one for
 * the view model's edit command and one that reloads. When its size changes, it sets the list's
 * row height from the page width.
 */
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using AppCommon.Views;

using ElnoRex.FS;

namespace ElnoRex.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class SimpleSymbolListPageView : PageViewBase
    {
        #region Disposer

        IDisposable _userD;
        #endregion

        public SimpleSymbolListPageView()
        {
            this.InitializeComponent();
            this._titleSub.Value = "お気に入り";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = this.BindingContext as SimpleSymbolListVM;
            // Any other binding context, including null, leaves the previously published buttons
            // unchanged.
            if (vm == null) return;
            this._navBtnSub.Value = new NavigateBarButton[]{
                new NavigateBarButton{
                    Command = vm.ToEditViewCmd,
                    Icon = new FileImageSource{File = "favedit.png"}
                },
                new NavigateBarButton{
                    Icon = new FileImageSource{File = "refresh.png"},
                    Command = new Command(vm.Reload)
                }
                
            };
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The page Width is cast to int and then halved with integer division, so a width of
            // 375.6 gives 375 / 2 = 187.
            this._list.RowHeight = (int)this.Width / 2;
        }
    }
}
