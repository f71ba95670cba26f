/*
 * Shows one of three child views (_posList, _plDetail, _acpl) in a switch view, chosen by values
 * from the view model's TypeSub stream. It also fills the navigation bar according to the current
 * user. Setup happens when the binding context becomes a SimpleOrderHistoryTabVM: the view resets
 * to the first tab, subscribes to type changes and to the login manager's current user, and sets
 * the title. NavigateTo passes an index string to the view model's ChangeType, and OnClose
 * releases the type subscription.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElnoRex.FS;
using ElnoRex.Controls;
using ElnoRex.Views.Kantan;



using static MELSALIN.Services;
using MELSALIN.Model;
using static MELSALIN.Model.CommonServices;


using AppCommon;
using AppCommon.Util;
using AppCommon.Views;
using AppCommon.Controls;


namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleOrderHistoryTabView :
        PageViewBase,
        IOnClose,
        ICompositeView,
        INavigatable
    {
        /// <summary>
        /// Handle for the current-user subscription made in OnBindingContextChanged.
        /// </summary>
        IDisposable _userD;
        IDisposable _typeDisp;

        /// <summary>
        /// Returns the three child view models when the context is a SimpleOrderHistoryTabVM,
        /// otherwise an empty array, so callers can enumerate it without a null check.
        /// </summary>
        public IEnumerable<object> CandidateVMs
        {
            get
            {
                if (BindingContext is SimpleOrderHistoryTabVM vm)
                {
                    return new object[] { vm.PosListVM, vm.PlDetailVM, vm.ACPLVM };
                }
                return new object[] { };
            }
        }

        public SimpleOrderHistoryTabView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The view is reset before the context is checked, so every new binding context starts
            // on the position list.
            _switchView.CurrentView = _posList;

            if (BindingContext is SimpleOrderHistoryTabVM vm)
            {
                _typeDisp = vm.TypeSub.AsObservable().WeakSubscribe(t =>
                {
                    // Matches on the value's string form: a value of 1 gives "1" and selects
                    // _plDetail, while any value other than 0, 1 or 2 leaves the current view
                    // unchanged.
                    switch (t.ToString())
                    {
                        case "0":
                            _switchView.CurrentView = _posList;
                            break;
                        case "1":
                            _switchView.CurrentView = _plDetail;
                            break;
                        case "2":
                            _switchView.CurrentView = _acpl;
                            break;
                    }
                });
                

                _titleSub.Value = "取引状況";

                var lvmgr = MELSALIN.Services.resolve<ILoginMgr>();
                _userD = lvmgr.CurrentUserOb.WeakSubscribe((user) => {
                    // Button changes are posted to the main thread whatever thread the user stream
                    // emits on.
                    Device.BeginInvokeOnMainThread(() => {
                        // Users passing isAccUser get refresh and order-list buttons. Other users
                        // get an empty array, which clears any buttons set earlier.
                        if (ModelCommonUtil.isAccUser(user))
                        {
                            this._navBtnSub.Value = new NavigateBarButton[]
                          {
                                new NavigateBarButton
                                {
                                    Icon = new FileImageSource
                                    {
                                        File = "refresh.png"
                                    },
                                    Command = new Command(vm.Reload)
                                },
                                 new NavigateBarButton
                                {
                                    Text="注文照会",
                                    Command = vm.ToOrderListCmd
                                }
                          };
                        }
                        else
                        {
                            this._navBtnSub.Value = new NavigateBarButton[0];
                        }
                    });
                });
            }
        }

        public void OnClose()
        {
            DisposeIfNeedBe();
        }

        void DisposeIfNeedBe()
        {
            // The null-conditional dispose followed by the reset makes repeated OnClose calls
            // harmless.
            _typeDisp?.Dispose();
            _typeDisp = null;
        }

        /// <summary>
        /// If the context is not a SimpleOrderHistoryTabVM, the call does nothing.
        /// </summary>
        public void NavigateTo(string indexS)
        {
            (BindingContext as SimpleOrderHistoryTabVM)
                ?.ChangeType(indexS);
        }
    }
}
