/*
 * Abstract page that hosts a swappable container view. For an OPViewListVM, it passes each
 * container view model the view model emits to that container as its binding context. It also adds
 * a navigation-bar refresh button that calls Reload.
 */
using AppCommon.Util;
using System;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
    public abstract class OPPageViewBase : PageViewBase,IContainerView
    {
        /// <summary>
        /// Subclasses supply the container; it must also be a View, because its binding context is
        /// set through a cast.
        /// </summary>
        public virtual IContainerView ContainerWH { get; }
        public View CurrentView => ContainerWH.CurrentView;

        public OPPageViewBase() {
            _titleSub.Value = "OP取引";
        }

        protected override void OnBindingContextChanged()
        {
            // The base handler runs only when the context is an OPViewListVM.
            if (!(BindingContext is OPViewListVM bc))
                return;
            base.OnBindingContextChanged();

            bc.ContainerWHVMSub.Subscribe(whVM => (ContainerWH as View).BindingContext = whVM);

            _navBtnSub.Value = new[] {
                new NavigateBarButton
                {
                    Text = "更",
                    Command = new Command(bc.Reload),
                    Icon = new FileImageSource{File = "refresh.png"},
                },
            };

        }
    }
}
