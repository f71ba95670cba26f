/*
 * Hosts a chart page that shows either one chart or a two-by-two grid of four charts, depending on
 * the chart set that the bound ChartVM publishes. The first non-null binding context is kept in
 * _vm, and its chart-set stream is subscribed once. Each update runs on the main thread, creates
 * the needed chart views the first time they are needed, and switches which grid is visible. Every
 * binding-context change also refreshes the title, the navigation button and which control panels
 * show for the page's orientation. OnClose tears down the chart views, the subscriptions and the
 * color-pattern handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using Trading.Chart;
using static Trading.Chart.Proto.Controller;
using Xamarin.Forms;
using static AppCommon.Util.LinqExt;

namespace AppCommon.Views
{
    public abstract class ChartPageViewBase : PageViewBase, IRotatable, IOnClose, IStopPanCarouselLayout
    {
        // 通常チャート
        ChartView2 _uniChartView;
        /// <summary>
        /// Holds the four quad-chart views, which are created together when the first multi-chart
        /// set arrives; it stays null until then.
        /// </summary>
        ChartView2[] _multiChartViews;

        /// <summary>
        /// Subscription that copies the symbol name into the title; it is only made in the full
        /// layout and is replaced on each binding-context change.
        /// </summary>
        IDisposable _nameDisp;
        /// <summary>
        /// Subscription to the chart-set stream, made once for the first bound view model.
        /// </summary>
        IDisposable _curChSetDisp;

        Grid uniChGrid { get => this.FindByName<Grid>("_uniChGrid"); }
        Grid multiChGrid { get => this.FindByName<Grid>("_multiChGrid"); }

        SymbolInfoViewBase sInfoView
        {
            get { return this.FindByName<SymbolInfoViewBase>("sInfoView"); }
        }

        StackLayout rotateSubCtrls
        {
            get { return this.FindByName<StackLayout>("rotateSubCtrls"); }
        }
        SwitchView subCtrlSwitchView
        {
            get { return this.FindByName<SwitchView>("subCtrlSwitchView"); }
        }
        Grid inTabSubCtrl
        {
            get { return this.FindByName<Grid>("inTabSubCtrl"); }
        }
        ChartFullCtrlsViewBase fullSubCtrl
        {
            get { return this.FindByName<ChartFullCtrlsViewBase>("fullSubCtrl"); }
        }

        public bool IsRotatable
        {
            get
            {
                // Throws if the binding context is not a ChartVM; only the full-chart layout can
                // rotate.
                return ((ChartVM)this.BindingContext).Layout.IsCLFull;
            }
        }

        public bool ShowNavBarWhenRotate => false;

        /// <summary>
        /// Factory used for each quad cell: Item1 is the chart view that gets bound, and Item2 is
        /// the view placed in the grid, with the multi-chart entry's first item as its binding
        /// context. It must be set before a multi-chart set arrives.
        /// </summary>
        public static Func<Tuple<ChartView2, View>> QuadChartViewF { get; set; }
        bool EnableChartCtrls => ChartUtil._enableUniChCtrls;

        public ChartPageViewBase()
            : base()
        {
            // Rechecks visibility on every resize, because orientation is judged by comparing
            // width with height.
            this.SizeChanged += (sender, e) => SetVisible();
            if (MELSALIN.Model.Environment.useChartColorPattern)
                AppCommon.Utils.ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }

        void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Xamarin.Forms.Color> pattern)
        {
            var pName = AppCommon.Utils.ColorPatternUtil.Current;
            _uniChartView?.SetColorPattern(name);
            _multiChartViews?.ForEach(v => v.SetColorPattern(pName));
        }

        void SetVisible()
        {
            var vm = this.BindingContext as ChartVM;
            if (vm != null)
            {
                // The page counts as landscape when it is wider than tall. For example, 800 by 400
                // in the full layout hides the symbol info and shows the rotated sub-controls,
                // while the switch view shows only for the in-tab layout.
                var isH = this.Width > this.Height;
                sInfoView.IsVisible = vm.Layout.IsCLFull && !isH;
                rotateSubCtrls.IsVisible = vm.Layout.IsCLFull && isH;
                subCtrlSwitchView.IsVisible = vm.Layout.IsCLInTab || !isH;
            }
        }

        MELSALIN.Model.ChartVM _vm = null;
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = this.BindingContext as ChartVM;
            // Only the first non-null context is kept and subscribed. Later contexts still update
            // the title and controls below, but the charts keep using _vm.
            if (_vm == null && this.BindingContext != null)
            {
                _vm = vm;

                _curChSetDisp = _vm.CurChartSetSub.AsObservable().Subscribe(chSet =>
                {
                    // View creation and visibility changes are posted to the main thread, because
                    // Xamarin.Forms views must be changed there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (chSet.IsUniChartSet)
                        {
                            if (_uniChartView == null)
                            {
                                // Created at most once. An in-tab layout gets a non-full chart
                                // unless chart controls are enabled.
                                _uniChartView = CreateChartView(_vm.UniChObj);
                                _uniChartView.AsFull = EnableChartCtrls || vm.Layout.IsCLFull;
                                uniChGrid.Children.Add(_uniChartView);

                                // With chart controls off, a tap on the chart opens the full
                                // chart. Android uses the view's own Tapped event and iOS uses a
                                // gesture recognizer; other platforms get no tap handling.
                                if (!EnableChartCtrls)
                                {
                                    if (Device.OS == TargetPlatform.Android)
                                    {
                                        _uniChartView.Tapped += () => OnTapped();
                                    }
                                    else if (Device.OS == TargetPlatform.iOS)
                                    {
                                        var tapGestureRecognizer = new TapGestureRecognizer();

                                        tapGestureRecognizer.Command = new Command(() => OnTapped());


                                        _uniChartView.GestureRecognizers.Add(tapGestureRecognizer);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (_multiChartViews == null)
                            {
                                // Each multi-chart entry gets a view from QuadChartViewF, bound to
                                // its chart objects and given the current color pattern.
                                var tpls = _vm.MultiChObjs.Select(tpl =>
                                {
                                    var o = QuadChartViewF();
                                    o.Item2.BindingContext = tpl.Item1;
                                    BindAndSetColorToChartView(tpl.Item2, o.Item1);

                                    return o;
                                }).ToArray();

                                _multiChartViews = tpls.Select(t => t.Item1).ToArray();

                                // Places the first four wrappers in a 2x2 grid, so MultiChObjs
                                // needs at least four entries; for example, index 3 goes to column
                                // 1, row 1.
                                Enumerable.Range(0, 4).ForEach(i =>
                                {
                                    var v = tpls[i].Item2;
                                    Grid.SetColumn(v, i % 2);
                                    Grid.SetRow(v, i / 2);
                                    multiChGrid.Children.Add(v);
                                });
                            }
                        }
                        // チャート表示
                        uniChGrid.IsVisible = chSet.IsUniChartSet;
                        multiChGrid.IsVisible = chSet.IsMultiChartSet;
                    });
                });
            }

            // Drops the previous name subscription so that each context change leaves at most one
            // subscription feeding the title.
            _nameDisp?.Dispose();
            _nameDisp = null;

            if (vm != null)
            {
                // チャート初期化
                var chObj = vm.UniChObj;

                // Applies the app-wide chart color pattern, both globally and to the single chart,
                // unless the chart's own colors are configured.
                if (!MELSALIN.Model.Environment.useOriginalChartColor)
                {
                    var colPattern = ChartColorDef.pattern;
                    Trading.Chart.Proto.Util.setColorPattern(colPattern);
                    chObj.Item1.SetColor(colPattern);
                }

                // Default title; in the full layout it is replaced by the symbol name as the name
                // arrives.
                _titleSub.Value = "チャート";
                if (vm.Layout.IsCLFull)
                {
                    if (vm.Ticket.SecT != BaseDef.SecT.Index)
                    {
                        _navBtnSub.Value = CreateRightButton(vm);
                    }

                    _nameDisp = vm.SInfoVM.NameSub.AsObservable()
                        .Subscribe(s => _titleSub.Value = s);
                }

                // The in-tab layout shows the compact controls and the full layout shows the full
                // control set.
                subCtrlSwitchView.CurrentView = vm.Layout.IsCLInTab ? inTabSubCtrl : (View)fullSubCtrl;

                // Visibility depends on the layout just chosen, so it is refreshed here as well as
                // on resize.
                SetVisible();
            }
        }
        private ChartView2 CreateChartView(Tuple<Trading.Chart.Proto.ChartWrap, Trading.Chart.Proto.Controller.ChartController, Trading.Chart.Proto.Controller.TouchMgr> chObj)
        {

            var view = new ChartView2()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };

            return BindAndSetColorToChartView(chObj, view);
        }

        /// <summary>
        /// Binds the chart wrapper and touch manager into the view, then applies the current color
        /// pattern when patterns are enabled; it returns the same view.
        /// </summary>
        private static ChartView2 BindAndSetColorToChartView(Tuple<Trading.Chart.Proto.ChartWrap, Trading.Chart.Proto.Controller.ChartController, Trading.Chart.Proto.Controller.TouchMgr> chObj, ChartView2 view)
        {
            view.Bind(chObj.Item1, chObj.Item3);
            if (MELSALIN.Model.Environment.useChartColorPattern)
                view.SetColorPattern(Utils.ColorPatternUtil.Current);
            return view;
        }

        private void OnTapped()
        {
            // Taps only expand the chart from the in-tab layout; in the full layout they do
            // nothing.
            if (_vm != null && _vm.Layout.IsCLInTab)
            {
                ((ChartVM)base.BindingContext).ShowFullChart();
            }
        }

        public void OnClose()
        {
            // Releases the chart views first, then the name subscription and the view model. Last,
            // it detaches the static color-pattern handler so that the handler no longer
            // references this page.
            _uniChartView?.Dispose();
            _multiChartViews?.ForEach(v => v.Dispose());

            _nameDisp?.Dispose();
            _nameDisp = null;

            _vm?.OnClose();

            sInfoView.Perge();

            if (MELSALIN.Model.Environment.useChartColorPattern)
                AppCommon.Utils.ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
        }

        /// <summary>
        /// Returns true when the point lies inside the page, left of the in-tab controls' right
        /// edge and below their bottom, so the carousel must not pan there. For example, with
        /// controls of 100 by 40, the point (50, 60) gives true. It always returns false when chart
        /// controls are off.
        /// </summary>
        public bool StopPan(double pointX, double pointY)
        {
            // CARROUSELVIEWがIOSとラベル載せるとおかしくなるので直接だめな範囲を指定する
            if (!EnableChartCtrls)
                return false;

            return pointY < this.Height
                && pointX < this.Width
                && pointX < inTabSubCtrl.Width
                && pointY > inTabSubCtrl.Height;
        }

        /// <summary>
        /// Override to supply other buttons. The default is one button wired to the view model's
        /// OrdRegCmd, with the OrdRegBtnColor text color.
        /// </summary>
        protected virtual NavigateBarButton[] CreateRightButton(ChartVM vm)
        {

            return new[]{
                new NavigateBarButton()
                {
                    // Index securities (whose command registers to the list) show a fixed
                    // registration label; others use the environment's order label.
                    Text= vm.Ticket.SecT == BaseDef.SecT.Index ? "登録" : MELSALIN.Model.Environment.N_OrdReg,
                     TextColor = UIUtil.ToColor("OrdRegBtnColor"),
                     Command = vm.OrdRegCmd,
                }};
        }
    }
}
