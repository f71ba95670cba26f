/*
 * Base page for the position list. When bound to a PositionListViewModel, it shows the first of
 * its two lists and headers, adds settings and refresh buttons, and subscribes to the view model's
 * AppsFlyer sender, calling its API when CanUse is true. A header tap toggles the lists. Selecting
 * a KVOwner opens its select menu, and DoCmd filters by transition. OnClose detaches the event
 * handler again.
 */
using System;
using Xamarin.Forms;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class PositionListViewBase : PageViewBase , ICommandable
    {
        SwitchView _switchViewHeader { get { return this.FindByName<SwitchView>("_switchViewHeader"); } }
        Grid _header1 { get { return this.FindByName<Grid>("_header1"); } }
        Grid _header2 { get { return this.FindByName<Grid>("_header2"); } }

        SwitchView _switchView { get { return this.FindByName<SwitchView>("_switchView"); } }
        ListView _list1 { get { return this.FindByName<ListView>("_list1"); } }
        ListView _list2 { get { return this.FindByName<ListView>("_list2"); } }

        /// <summary>
        /// True while the first list and header are shown. Only HeaderTapped flips it.
        /// </summary>
        bool isView1 = true;

        public PositionListViewBase() : base(){
            _titleSub.Value = "保有銘柄";
        }

        protected void SetTitle(string title)
        {
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as PositionListViewModel;
            if (vm == null) return;

            if (_header1 != null)
            {
                 _switchViewHeader.CurrentView = _header1;
            }
            if (_list1 != null)
            {
                _switchView.CurrentView = _list1;
            }

            _navBtnSub.Value = new[] {
                new NavigateBarButton() {
                    Text    = "設定",
                    Command = vm.RefineViewShowCmd,
                    Icon    = new FileImageSource() { File = "refine.png"}
                },
                new NavigateBarButton() {
                    Text    = "更新",
                    Command = new Command((obj) => vm.Reload()),
                    Icon    = new FileImageSource() { File = "refresh.png"}
                },
            };

            var afsender = vm.AppsFlyerVM;
            // The handler is added on every binding to this view model type. OnClose removes it
            // only from the view model bound at that time.
            afsender.AppsFlyerEvt += OnAppsFlyerEvent;

            if ((vm.CanUse == true))
                afsender.CallAPI();
        }

        private void OnAppsFlyerEvent(object sender, EvtAppsFlyerAPI e)
        {
            // Only events with AFYakujo set are handled. The event is logged through the platform
            // IAppsFlyerEvent service, then SetAFFirstSendYakujo is called on the sender of the
            // currently bound view model.
            if (e.AFYakujo)
            {
                DependencyService.Get<IAppsFlyerEvent>().EventLog("取引ー約定済");

                var vm = BindingContext as PositionListViewModel;
                if (vm != null)
                {
                    var afsender = vm.AppsFlyerVM;
                    afsender.SetAFFirstSendYakujo();
                }
            }
        }

        protected void HeaderTapped(object sender, EventArgs e) 
        {
            isView1 = !isView1;
            _switchView.CurrentView = isView1 ? _list1 : _list2;
            _switchViewHeader.CurrentView = isView1 ? _header1 : _header2;
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // Returns early for the null selection caused by clearing SelectedItem below.
            if (e.SelectedItem == null) return;

            var vm = BindingContext as PositionListViewModel;
            if (vm != null)
            {
                var item = e.SelectedItem as KVOwner;
                if (item != null)
                {
                    vm.ToSelectMenuView(item);
                }
            }
            ((ListView)sender).SelectedItem = null; // マークが常につくのを防ぐ
        }

        /// <summary>
        /// Passes the command string to FilterByTransition. It does nothing unless the context is a
        /// PositionListViewModel.
        /// </summary>
        public void DoCmd(string cmd)
        {
            var vm = BindingContext as PositionListViewModel;
            vm?.FilterByTransition(cmd);
        }

        /// <summary>
        /// Runs the base close first, then detaches from the current view model's sender if there
        /// is one.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();

            var vm = BindingContext as PositionListViewModel;
            if (vm != null)
            {
                var afsender = vm.AppsFlyerVM;
                if (afsender != null)
                {
                    afsender.AppsFlyerEvt -= OnAppsFlyerEvent;
                }
            }
        }
    }
}
