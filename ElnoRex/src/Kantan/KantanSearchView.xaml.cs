/*
 * Shows one of three search sub-views (keyword, theme, condition), chosen by the type value its
 * view model publishes. When the binding context changes, it resets to the keyword view and
 * subscribes to that value; OnClose releases the subscription. NavigateTo passes its string to the
 * view model's ChangeType.
 */
using AppCommon;
using AppCommon.Views;
using System;
using System.Collections.Generic;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Kantan {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KantanSearchView : PageViewBase, ICompositeView, INavigatable, IOnClose {

        /// <summary>
        /// Holds the subscription made in OnBindingContextChanged, so that OnClose can dispose of
        /// it.
        /// </summary>
        IDisposable _typeDisp;


        /// <summary>
        /// Yields the five child view models when bound to a KantanSearchVM, and an empty array
        /// otherwise.
        /// </summary>
        public IEnumerable<object> CandidateVMs => 
            (BindingContext as KantanSearchVM) is KantanSearchVM vm
            ? new object[] { vm.KeywordVM, vm.ThemeVM, vm.ConditionVM, vm.ThemeVM.ResultVM, vm.ConditionVM.ResultVM }
            : new object[0];


        public KantanSearchView() {

            InitializeComponent();

            _titleSub.Value = "探す";

        }


        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();

            // DataContextに応じてビューを切り替える
            _switchView.CurrentView = _keyword;
            if (!(BindingContext as KantanSearchVM is KantanSearchVM vm )) return;
            _typeDisp = vm.TypeSub.AsObservable().WeakSubscribe(t => {
                // A type other than 0, 1 or 2 leaves the current view unchanged.
                switch (t) {
                    case 0:
                        _switchView.CurrentView = _keyword;
                        break;
                    case 1:
                        // Choosing the theme view while it is already showing calls Req on the
                        // theme view model, and the view stays on the theme.
                        if (_switchView.CurrentView == _theme) {
                            vm.ThemeVM.Req();
                        }
                        _switchView.CurrentView = _theme;
                        break;
                    case 2:
                        _switchView.CurrentView = _condtion;
                        break;
                }
            });
        }

        public void OnClose() {
            // 閉じるときの処理
            DisposeIfNeedBe();
        }

        void DisposeIfNeedBe() {
            _typeDisp?.Dispose();
            _typeDisp = null;
        }

        public void NavigateTo(string indexS) {
            (BindingContext as KantanSearchVM)?.ChangeType(indexS);
        }
    }
}
