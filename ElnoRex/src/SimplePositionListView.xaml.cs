/*
 * Code-behind that, once its binding context is the expected view model, sets the subtitle and
 * subscribes to the current-user stream, and on each size change sizes list rows to half the
 * width.
 */
namespace ElnoRex.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using AppCommon;
    using AppCommon.Views;
    using ElnoRex.FS;
    using static MELSALIN.Model.CommonServices;
    using System;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimplePositionListView : PageViewBase
    {
        /// <summary>
        /// Holds the handle returned by the weak user subscription.
        /// </summary>
        private IDisposable _userD;

        public SimplePositionListView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = this.BindingContext as ElnoRex.FS.SimplePositionListViewModel;
            // Any other binding context leaves the page untouched.
            if (vm == null)
                return;
            _titleSub.Value = "取引状況";
            var loginMgr = MELSALIN.Services.resolve<ILoginMgr>();
            this._userD = loginMgr.CurrentUserOb.WeakSubscribe<MELSALIN.Model.User>(user => 
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });
            });
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Width is truncated before integer division, so a width of 375.6 gives rows of 187.
            _list1.RowHeight = (int)this.Width / 2;
        }
    }
}
