/*
 * Hosts a carousel of child views for a ViewContainerVM and keeps it in step with that view model.
 * Child views are created lazily: IndToView returns a placeholder at once, builds the real view on
 * a background task, then swaps it in on the main thread, binds its VM and completes a per-VM
 * TaskCompletionSource that BindCmplSrc exposes. The navigation bar buttons and title follow
 * whichever view is centred, through a subject that switches between views. The index flows both
 * ways: carousel swipes write vm.CurrentIndex, and changes to CurrentIndex move the carousel and
 * recolour the page dots. NavigateTo defers commands aimed at views that are still placeholders.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Threading.Tasks;
//
using MELSALIN.Model;
using MELSALIN.Model.Core;
using MELSALIN.Common;

using Observable = System.Reactive.Linq.Observable;

using Xamarin.Forms;
using System.Diagnostics;

namespace AppCommon.Views {
    public abstract class TradeHistoryPageViewBase : PageViewBase {

        public TradeHistoryPageViewBase() {
        }

        public TradeHistoryPageViewBase(string title) {
            // Writes the title into the base class's title subject.
            _titleSub.Value = title;
        }
    }

    public abstract class ViewContainerPageViewBase : PageViewBase, IContainerView, IOnClose, INavigatable {
        public static readonly BindableProperty IsPageMarkVisibleProperty = BindableProperty.Create("IsPageMarkVisible",
           typeof(bool), typeof(ViewContainerPageView), true, BindingMode.TwoWay);
        public static readonly BindableProperty IsFooterVisibleProperty = BindableProperty.Create("IsFooterVisible",
           typeof(bool), typeof(ViewContainerPageView), true, BindingMode.TwoWay);

        /// <summary>
        /// Optional factory for placeholder views; when it is null, a plain ViewContainerTempView
        /// with this page's background colour is used.
        /// </summary>
        public static Func<ViewContainerTempView> TempViewF { get; set; }

        protected abstract CarouselLayout Carousel { get; }
        protected abstract StackLayout CircleStack { get; }
        /// <summary>
        /// Stays null until PostInitializeComponent runs.
        /// </summary>
        public override IObservable<NavigateBarButton[]> RightBtnsOb { get => _navBtnsOb; }
        public override IObservable<string> TitleSub { get => _titleOb; }

        public double SuppressSwipeYThreshold { set => Carousel.SuppressSwipeYThreshold = value; }

        public View CurrentView { get {return Carousel.CurrentView; } }
        public bool IsPageMarkVisible {
            get { return (bool)GetValue(IsPageMarkVisibleProperty); }
            set { SetValue(IsPageMarkVisibleProperty, value); }
        }
        public bool IsFooterVisible {
            get { return (bool)GetValue(IsFooterVisibleProperty); }
            set { SetValue(IsFooterVisibleProperty, value); }
        }

        /// <summary>
        /// True while a new VM's initial views are set up, so ActivateIfNeedBe does not activate
        /// views during that setup.
        /// </summary>
        private bool _initializing = false;
        /// <summary>
        /// Starts with an empty item so the switched observables have a source before any view is
        /// centred.
        /// </summary>
        private BehaviorSubject<IHasNavigateBarItem> _hasNavSub = new BehaviorSubject<IHasNavigateBarItem>(new EmptyHasNavigateBarItem());
        private ViewMgr _vMgr = MELSALIN.Services.resolve<ViewMgr>();
        /// <summary>
        /// Maps each carousel index to its placeholder or its real view; cleared when a different
        /// VM is bound and on close.
        /// </summary>
        private Dictionary<int, View> _indToViewDic = new Dictionary<int, View>();
        /// <summary>
        /// Commands from NavigateTo waiting for an index's real view to be bound; only the latest
        /// one per index is kept.
        /// </summary>
        private Dictionary<int, Action> _indToNavCmdDic = new Dictionary<int, Action>();
        /// <summary>
        /// One completion source per child VM, completed when the carousel has finished replacing
        /// its placeholder.
        /// </summary>
        private Dictionary<ViewModelBase, TaskCompletionSource<int>> _bindCmplSrcDic = new Dictionary<ViewModelBase, TaskCompletionSource<int>>();

        private IObservable<NavigateBarButton[]> _navBtnsOb;
        private IObservable<string> _titleOb;

        private ViewContainerVM _vm;

        /// <summary>
        /// Subclasses call this once Carousel and CircleStack exist; until then the navigation
        /// button and title observables are null.
        /// </summary>
        protected void PostInitializeComponent() {
            Carousel.Appeared += ActivateIfNeedBe;
            Carousel.Disappearing += DeactivateIfNeedBe;
            Carousel.CenterChanged += cInd => {
                IfVM(vm => vm.CurrentIndex = cInd);
                SetNavBarByInd(cInd);
            };
            _navBtnsOb = _hasNavSub.Select(hasNav => hasNav.RightBtnsOb).Switch();
            _titleOb = _hasNavSub.Select(hasNav => hasNav.TitleSub).Switch();
        }

        void SetNavBarByInd(int ind) {
            // A placeholder or any view without navigation items resolves to an empty item, which
            // clears the bar.
            var hasNav = IndToView(ind) as IHasNavigateBarItem;
            _hasNavSub.OnNext( hasNav ?? new EmptyHasNavigateBarItem());
        }
        void ActivateIfNeedBe(int ind) {
            // Only indices already in the map are touched, and a BindingContext that is not a
            // ViewModelBase is ignored.
            if (!_initializing && _indToViewDic.ContainsKey(ind))
                (_indToViewDic[ind].BindingContext as ViewModelBase)?.OnActivate();
        }
        void DeactivateIfNeedBe(int ind) {
            if (_indToViewDic.ContainsKey(ind))
                (_indToViewDic[ind].BindingContext as ViewModelBase)?.OnDeactivate();
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();

            // Detaches from the previous VM when the context changes to a different object.
            if (_vm != null && _vm != BindingContext)
                ((System.ComponentModel.INotifyPropertyChanged)_vm).PropertyChanged -= ViewContainerPageView_PropertyChanged;

            try {
                _initializing = true;
                IfVM(vm => {
                    // Rebinding the same VM does nothing, so the existing views are not rebuilt.
                    if (vm != _vm) {
                        Log.debug("VContPView.OnBCtxChanged.IfVM");

                        if (vm != null) {
                            _indToViewDic.Clear();
                            Log.debug("Carousel.SetIniViews");
                            // IndToView serves as the carousel's view factory, so the initial
                            // views start out as placeholders.
                            Carousel.SetInitialViews(IndToView, vm.ViewNum, vm.CurrentIndex);
                            Log.debug("<--Carousel.SetIniViews");
                        }

                        _vm = vm;

                        ((System.ComponentModel.INotifyPropertyChanged)_vm).PropertyChanged += ViewContainerPageView_PropertyChanged;
                        // タブの●
                        if (IsPageMarkVisible) {
                            CircleStack.Children.Clear();
                            for (int i = 0; i < _vm.ViewNum; i++) {
                                CircleStack.Children.Add(new Label() { Text = "●", FontSize = 8 });
                            }
                            SetCircleColor();
                        }
                        Log.debug("<--IFVM");
                    }
                });
            } finally {
                // Reset in finally so an exception during setup cannot leave activation
                // suppressed.
                _initializing = false;
            }
        }

        /// <summary>
        /// With three dots and CurrentIndex 1, only the second dot gets AccentColor and the other
        /// two get AccentOffColor.
        /// </summary>
        void SetCircleColor() {
            if (!IsPageMarkVisible) return;
            for (var i = 0; i < CircleStack.Children.Count; i++)
                ((Label)CircleStack.Children[i]).TextColor = (i == _vm.CurrentIndex ? UIUtil.ToColor("AccentColor") : UIUtil.ToColor("AccentOffColor"));
        }
        void ViewContainerPageView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "CurrentIndex") {
                // Handles CurrentIndex set from the VM side by moving the carousel to match.
                Carousel.SetCenter(_vm.CurrentIndex);
                SetCircleColor();
            }
        }

        public void NavigateTo(string vmKey) {
            // A key such as "key:cmd" selects a view by its first part; a second part, when
            // present, is sent to that view's DoCmd.
            var ss = vmKey.Split(':');
            var viewCont = BindingContext as ViewContainerVM;
            if (viewCont != null) {
                var ind = viewCont.IndexByKey(ss[0]);
                Carousel.SetCenter(ind);
                Action nvAct = () => {
                    var cmdable = IndToView(ind) as ICommandable;
                    if (cmdable != null && ss.Length >= 2) {
                        cmdable.DoCmd(ss[1]);
                    }
                };
                // そのViewが準備できていなかったら保留（次のバインディング設定時） 
                if (_indToViewDic[ind] is ViewContainerTempView) {
                    _indToNavCmdDic[ind] = nvAct;
                } else {
                    nvAct();
                }
            }
        }

        /// <summary>
        /// Does nothing when the BindingContext is not a ViewContainerVM.
        /// </summary>
        void IfVM(Action<ViewContainerVM> vmF) {
            if (BindingContext is ViewContainerVM) {
                var viewCont = BindingContext as ViewContainerVM;
                    vmF(viewCont);
            }
        }

        public TaskCompletionSource<int> BindCmplSrc(ViewModelBase vm) {
            // Returns null for a VM whose view has not yet been requested through IndToView.
            return _bindCmplSrcDic.ContainsKey(vm) ? _bindCmplSrcDic[vm] : null;
        }

        /// <summary>
        /// On the first request for an index, stores a placeholder and returns it at once.
        /// ViewFromVM runs on a background task, and binding and replacement happen on the main
        /// thread. If the BindingContext is not a ViewContainerVM, nothing is stored and the final
        /// lookup throws KeyNotFoundException.
        /// </summary>
        View IndToView(int ind) {
            if (!_indToViewDic.ContainsKey(ind)) {
                IfVM(vContVM => {
                    var vm = vContVM.VMByIndex(ind);
                    // バインディングの終了をもって画面バインディング終了とする。
                    // _vMgr.ViewFromVMでは、バインディングの終了をもってビューのVMが設定されるる前の段階で返ってくる。
                    // Viewが存在している時は即返ってくる。
                    ViewContainerTempView viewCont;
                    if (TempViewF == null) {
                        viewCont = new ViewContainerTempView();
                        viewCont.BackgroundColor = this.BackgroundColor;
                    } else {
                        viewCont = TempViewF();
                    }

                    var bindTCSrc = new TaskCompletionSource<int>();
                    // Registered before the background work starts, so BindCmplSrc can return it
                    // right away.
                    _bindCmplSrcDic[vm] = bindTCSrc;

                    Task.Run(() => {
                        var view2 = _vMgr.ViewFromVM(vm);
                        Device.BeginInvokeOnMainThread(() => {
                            Action postAct = () => {
                                var sw = Stopwatch.StartNew();
                                view2.BindingContext = vm;
                                Log.imp("!!!!view2.BindingContext = vm elaps:" + sw.ElapsedMilliseconds);
                                // Replacing the placeholder lets later NavigateTo calls run their
                                // commands directly instead of queueing them.
                                _indToViewDic[ind] = view2;
                                if (vContVM.CurrentIndex == ind) SetNavBarByInd(ind); // 元から画面が見えていたら、初回のSetNavBarByIndが効かないので。

                                // Runs and removes any command NavigateTo queued while this index
                                // was still a placeholder.
                                if (_indToNavCmdDic.ContainsKey(ind)) {
                                    _indToNavCmdDic[ind]();
                                    _indToNavCmdDic.Remove(ind);
                                }
                            };
                            // The last callback completes the source with 0, which releases
                            // anything awaiting BindCmplSrc for this VM.
                            Carousel.ReplaceView(ind, view2, postAct, () => { bindTCSrc.SetResult(0); });
                        });
                    });

                    _indToViewDic[ind] = viewCont;
                });
            }
            return _indToViewDic[ind];
        }

        public void OnClose() {
            // Placeholders are skipped by the cast; only child views implementing IOnClose are
            // closed.
            foreach (var kv in _indToViewDic)
                (kv.Value as IOnClose)?.OnClose();
            _indToViewDic.Clear();
            Carousel.OnClose();
            if (_vm != null)
                ((System.ComponentModel.INotifyPropertyChanged)_vm).PropertyChanged -= ViewContainerPageView_PropertyChanged;
            base.OnClose();
        }
    }

    public class ViewContainerTempView : ContentView {
    }
}
