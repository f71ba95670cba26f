/*
 * Hosts a chart and a two-way order panel on one page, and switches between a portrait and a
 * landscape layout as the page size changes. Named XAML elements are looked up on every access,
 * not cached. Binding a ChartOrderVM does four things: it attaches the chart to the VM's chart
 * object, sets the title and nav bar buttons, places the chart, and subscribes to AppsFlyerEvt.
 * OnClose clears the buttons and removes that subscription.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Util;

using MELSALIN.Model;
using Trading.Chart.Proto;
using static Trading.Chart.Proto.Controller;
using Microsoft.FSharp.Core;

namespace AppCommon.Views.OrderPanels
{
    public class ChartOrderPageViewBase : PageViewBase, IOnClose, ICompositeView, IRotatable
    {
        /// <summary>
        /// Each of these properties calls FindByName on every read, so it returns null until the
        /// XAML defining that name has been loaded.
        /// </summary>
        private ChartView2 _chartView { get { return this.FindByName<ChartView2>("_chartView"); } }
        private Grid _portraitGrid { get { return this.FindByName<Grid>("_portraitGrid"); } }
        private Grid _landscapeGrid { get { return this.FindByName<Grid>("_landscapeGrid"); } }
        private Grid _portraitChartContGrid { get { return this.FindByName<Grid>("_portraitChartContGrid"); } }
        private Grid _landscapeChartContGrid { get { return this.FindByName<Grid>("_landscapeChartContGrid"); } }

        public bool IsRotatable => true;
        public bool ShowNavBarWhenRotate => false;

        /// <summary>
        /// A bound ChartOrderVM yields its order panel VM first and its chart VM second; any other
        /// context yields an empty sequence.
        /// </summary>
        System.Collections.Generic.IEnumerable<object> ICompositeView.CandidateVMs
        {
            get
            {
                if (BindingContext is ChartOrderVM coVM)
                {
                    return new object[]
                    {
                        coVM.O2WayVM,
                        coVM.ChartVM,
                    };
                }
                else return Enumerable.Empty<object>();
            }
        }
        public ChartOrderPageViewBase()
        {
            // Rotation is detected only through size changes, so layout is re-evaluated each time
            // the page is resized.
            this.SizeChanged += (sender, e) => SetVisible();
        }

        private void SetVisible()
        {
            // Width must strictly exceed Height: 800x600 picks landscape, while 600x800 or an
            // equal square stays portrait.
            var isLandscape = Width > Height;

            _portraitGrid.IsVisible = !isLandscape;
            _landscapeGrid.IsVisible = isLandscape;

            var newParent = isLandscape ? _landscapeChartContGrid : _portraitChartContGrid;
            // The single chart view moves between the two container grids and is never duplicated.
            // It is detached from its old Grid before being added to the new one, and its fill
            // options are reset after the move.
            if (_chartView.Parent != newParent)
            {
                (_chartView.Parent as Grid)?.Children.Remove(_chartView);
                newParent.Children.Add(_chartView);
                _chartView.VerticalOptions = LayoutOptions.Fill;
                _chartView.HorizontalOptions = LayoutOptions.Fill;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is ChartOrderVM vm)
            {
                var (wrap, ctrl, touch) = vm.ChartVM.UniChObj;
                _chartView.Bind(wrap, touch);
                _chartView.AsFull = true;

                _titleSub.Value = "チャート発注";
                _navBtnSub.Value = new[]
                {
                    new NavigateBarButton
                    {
                        Text = "設定",
                        Command = vm.O2WayVM.SettingCmd,
                        Icon = new FileImageSource { File = "setting.png" },
                    },
                    new NavigateBarButton
                    {
                        Icon = new FileImageSource { File = "refresh.png" },
                        Command = vm.RefreshCmd,
                    },
                };


                // Places the chart for the current size without waiting for the next SizeChanged.
                SetVisible();

                var aff = vm.AppsFlyerVM;
                aff.AppsFlyerEvt += this.OnAppsFlyerEvent;
                // The handler is attached every time, but the API call happens only when CanUse is
                // true.
                if(vm.CanUse) aff.CallAPI();
            }
        }

        private void OnAppsFlyerEvent(object sender, EvtAppsFlyerAPI e)
        {
            // Only events flagged AFYakujo are logged, and the current VM is then told the first
            // such event was sent.
            if (e.AFYakujo)
            {
                DependencyService.Get<IAppsFlyerEvent>().EventLog("取引ー約定済");

                if (BindingContext is ChartOrderVM vm)
                {
                    var aff = vm.AppsFlyerVM;
                    aff.SetAFFirstSendYakujo();
                }
            }
        }

        public void OnClose()
        {
            _navBtnSub.Value = new NavigateBarButton[] { };

            if (BindingContext is ChartOrderVM vm)
            {
                var aff = vm.AppsFlyerVM;
                if (aff != null)
                {
                    aff.AppsFlyerEvt -= this.OnAppsFlyerEvent;
                }
            }
        }
    }

}
