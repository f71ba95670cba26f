/*
 * Shows a two-way order panel page whose title and nav bar buttons come from the bound
 * Order2WayVM, and converts a button state into a color. Binding subscribes the page to the VM's
 * AppsFlyerEvt and may trigger its API call. OnClose removes that subscription, purges the overlay
 * view, detaches the overlay's context and clears the buttons.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;
using Microsoft.FSharp.Core;
using AppCommon.Controls;

namespace AppCommon.Views.OrderPanels
{
    public class Order2WayPageViewBase : PageViewBase, IOnClose
    {

        private OverwrapView oWrapV { get { return this.FindByName<OverwrapView>("oWrapV"); } }

        public Order2WayPageViewBase()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // This is a direct cast, so BindingContext must be null or an Order2WayVM, or an
            // InvalidCastException is thrown.
            var vm = (Order2WayVM)BindingContext;
            if (vm != null)
            {
                _titleSub.Value = vm.Title;

                _navBtnSub.Value = new[]
                {
                    new NavigateBarButton
                    {
                        Text = "設定",
                        Command = vm.SettingCmd,
                        Icon = new FileImageSource { File = "setting.png" },
                    },
                    new NavigateBarButton
                    {
                        Icon = new FileImageSource { File = "refresh.png" },
                        Command = vm.RefreshCmd,
                    },
                };

                var aff = vm.AppsFlyerVM;
                aff.AppsFlyerEvt += this.OnAppsFlyerEvent;
                // The API is called only when CanUse is true; the handler below then logs events
                // flagged AFYakujo.
                if(vm.CanUse) aff.CallAPI();
            }
        }

        private void OnAppsFlyerEvent(object sender, EvtAppsFlyerAPI e)
        {
            if (e.AFYakujo)
            {
                DependencyService.Get<IAppsFlyerEvent>().EventLog("取引ー約定済");

                if (BindingContext is Order2WayVM vm)
                {
                    var aff = vm.AppsFlyerVM;
                    aff.SetAFFirstSendYakujo();
                }
            }
        }

        public void OnClose()
        {
            if (BindingContext is Order2WayVM vm)
            {
                var aff = vm.AppsFlyerVM;
                if (aff != null)
                {
                    aff.AppsFlyerEvt -= this.OnAppsFlyerEvent;
                }
            }

            // The overlay is purged and its BindingContext cleared so it stops binding to the VM
            // once the page closes.
            oWrapV.Perge();
            oWrapV.BindingContext = null;
            _navBtnSub.Value = new NavigateBarButton[] { };
        }
    }

    /// <summary>
    /// Normal maps to EnableColor and disable maps to DisableColor. Any other state gets
    /// EnableColor darkened by 0.2 luminosity, so 0.6 becomes 0.4. Conversion only works one way.
    /// </summary>
    public class Order2WayBtnStateToColorVConverter : IValueConverter
    {
        public Color EnableColor { get; set; }
        public Color DisableColor { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var state = value as Order2WayBtnState;
            if (state.IsO2BSNormal)
                return EnableColor;
            else if (state.IsO2BSDisable)
                return DisableColor;
            else
                return EnableColor.AddLuminosity(-0.2);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
