/*
 * Configures the order list page from its view model: when a SimpleOrderListViewModel is bound, it
 * sets _titleSub and _navBtnSub to a title and two bar buttons (filter command and reload), and
 * each layout pass sizes list rows to half the page width.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex.FS;
using ElnoRex.Converters;
using AppCommon.Views;
using AppCommon;

namespace ElnoRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleOrderListPageView :PageViewBase {
        public SimpleOrderListPageView() {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var vm = BindingContext as SimpleOrderListViewModel;
            // Any other binding context, including null, leaves title and buttons unchanged.
            if (vm == null) {
                return;
            }
            _titleSub.Value = vm.Title;
            _navBtnSub.Value = new NavigateBarButton[] {
                new NavigateBarButton { Command = vm.ToFilterCmd, Icon = new FileImageSource { File = "refine.png" }, },
                new NavigateBarButton { Icon = new FileImageSource { File = "refresh.png", }, Command = new Command(vm.Reload), },
            };

        }

        protected override void OnSizeAllocated(double width , double height ) {
            base.OnSizeAllocated(width,height);
            // The cast truncates, so a 361-wide page gives rows 180 high.
            _list1.RowHeight = (Int32)(this.Width / 2);
        }


    }
}
