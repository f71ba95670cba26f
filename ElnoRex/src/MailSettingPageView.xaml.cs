/*
 * Shows one of three child views on a Xamarin.Forms page, chosen by the mail setting type of its
 * view model. When the binding context becomes a MailSettingVM, the page drops any earlier
 * subscription, shows _g, and subscribes to MailType so that each new value swaps the switch
 * view's current view. OnClose releases that subscription.
 */
using ElnoRex.Converters;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailSettingPageView : AppCommon.Views.PageViewBase, AppCommon.Views.IOnClose
    {
        System.IDisposable _contentDisp;

        public MailSettingPageView()
        {
            InitializeComponent();
            _titleSub.Value = "メール通知";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as MELSALIN.Model.MailSettingVM;
            if (vm != null)
            {
                // Releases the subscription to any earlier view model, so only the current view
                // model drives the switch view.
                DisposeIfNeedBe();

                _switchView.CurrentView = _g;

                _contentDisp = vm.MailType.AsObservable().WeakSubscribe(mt =>
                {
                    switch (mt)
                    {
                        case MELSALIN.Model.MailSettingType.Genbutsu:
                            _switchView.CurrentView = _g;
                            break;
                        case MELSALIN.Model.MailSettingType.Shinyou:
                            _switchView.CurrentView = _s;
                            break;
                        case MELSALIN.Model.MailSettingType.Other:
                            _switchView.CurrentView = _o;
                            break;
                        // Any value outside the three known types falls back to _g.
                        default:
                            _switchView.CurrentView = _g;
                            break;
                    }
                });
            }
        }

        public void OnClose()
        {
            DisposeIfNeedBe();
        }


        private void DisposeIfNeedBe()
        {
            _contentDisp?.Dispose();
            // Clearing the field means a later rebind or close does not dispose the same
            // subscription twice.
            _contentDisp = null;
        }
    }
}
