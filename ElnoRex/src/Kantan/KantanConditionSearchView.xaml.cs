/*
 * Once its binding context is a KantanConditionSearchVM, this Xamarin.Forms view switches between
 * a condition panel and a result panel as the view model's SwitchSub stream emits. It also fills
 * three grids with button views made from the view model's item lists. The subscription is held in
 * a field until OnClose disposes it.
 */
using System;
using System.Reactive.Linq;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Utils;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex.Converters;
using MELSALIN.Model;
using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.Views.Kantan {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KantanConditionSearchView : ContentView, AppCommon.Views.IOnClose {
        public KantanConditionSearchView () {
            InitializeComponent ();
            // Each item becomes an OPTBtnView bound to that item; the field is protected, so
            // subclasses can supply other views.
            _btnFactory = item => new OPTBtnView { BindingContext = item};
        }

        private IDisposable _typeDisp;
        private SimpleSecTFlagConverter _simpleSecTFlagConverter = new SimpleSecTFlagConverter ();
        protected Func<object, View> _btnFactory;

        protected override void OnBindingContextChanged () {
            base.OnBindingContextChanged ();
            var bc = BindingContext as KantanConditionSearchVM;

            // A null context or a context of any other type leaves the view unchanged.
            if (bc == null) return;

            _typeDisp = bc.SwitchSub.AsObservable ().WeakSubscribe (t => {
                // A true value shows the result panel and a false value shows the condition panel.
                if (t) _switchView.CurrentView = _result;
                else _switchView.CurrentView = _cond;
            });
            _tradValGrid.ItemsToGrid (2, bc.TradValBVMs.Items, _btnFactory);
            _changeRatioGrid.ItemsToGrid (2, bc.ChangeRatioBVMs.Items, _btnFactory);
            _stockHoldGrid.ItemsToGrid (2, bc.StockHoldBVMs.Items, _btnFactory);
        }

        public void OnClose () {
            DisposeIfNeedBe ();
        }

        void DisposeIfNeedBe () {
            // The null check means a second OnClose does nothing, because the field is cleared
            // after the first dispose.
            _typeDisp ? .Dispose ();
            _typeDisp = null;
        }
    }
}
