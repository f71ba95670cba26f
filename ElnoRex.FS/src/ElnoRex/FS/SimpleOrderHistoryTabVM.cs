/*
 * Builds two screen view models: a tabbed order-history screen that swaps which of three child
 * view models is current, and a menu page whose rows follow the signed-in user. In the tab screen,
 * a numeric tab type held in a Subject is the one switch. ChangeType parses a string into it, its
 * Changed event drives SwitchTabHandler, and activation, deactivation and reload go to whatever
 * _currentVM holds at that moment. The menu page resolves the login manager from the service
 * locator, runs its rebuild action once for the current user, and then subscribes that action to
 * the user observable. Commands are wrapped with VmUtil.toEverCmd around helper action objects
 * that mostly take the view model itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Model.CommonServices;
using static MELSALIN.Model.ModelCommonUtil;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static MELSALIN.Common.CommonUtil;
using App.OrderFlow;

namespace ElnoRex.FS
{
    [Serializable()]
    public class SimpleOrderHistoryTabVM : ViewModelBase
    {
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal SimplePositionListViewModel _posListVM;
        internal SimpleAccountPL _acPLVM;
        internal SimpleAccountPLDetailVM _plDetailVM;

        /// <summary>
        /// Holds the child view model currently shown. It starts as _posListVM and is the only
        /// child that receives activate, deactivate and reload calls.
        /// </summary>
        internal Subject<ViewModelBase> _currentVM;
        internal Subject<int> _type;
        internal int _curIdx;

        /// <summary>
        /// Tab buttons in label order; PosListBVM, PlDetailBVM and ACPLBVM read indices 0, 1 and 2,
        /// so this order must match the tuple indices given in the constructor.
        /// </summary>
        internal FSharpList<OPTBtnVM> _bvms;

        /// <summary>
        /// Three tabs (positions 0, P/L detail 1, account P/L 2), the first shown; a tab button
        /// sets the type, which switches the shown view model (SwitchTabHandler).
        /// </summary>
        public SimpleOrderHistoryTabVM()
        {
            postVMsg = new OrderHistoryBindings.PostViewMessageHandler(this);
            _posListVM = new SimplePositionListViewModel();
            _plDetailVM = new SimpleAccountPLDetailVM();
            _acPLVM = new SimpleAccountPL();
            _currentVM = new Subject<ViewModelBase>(_posListVM);
            // Each label is paired with an index 0–2; the same indices key the view model list
            // given to SwitchTabHandler below, so a label and its view model must share a number.
            var tabs = MELSALIN.Model.OPanelUtil.toChoiceBtnVM2(MELSALIN.Model.OPanelUtil.asNVE(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("保有銘柄"), 0), Tuple.Create(ChoiceSType.NewS("特定口座損益明細"), 1), Tuple.Create(ChoiceSType.NewS("特定口座損益状況"), 2) })), 0);
            _type = tabs.Item1;
            _bvms = tabs.Item2;
            var switchTab = new OrderHistoryBindings.SwitchTabHandler { @this = this, _vmList = new[] { Tuple.Create(0, (ViewModelBase)_posListVM), Tuple.Create(1, (ViewModelBase)_plDetailVM), Tuple.Create(2, (ViewModelBase)_acPLVM) } };
            // The handler is attached after _type exists, so only later type changes switch the
            // view; the first view comes from _currentVM's initial value.
            _type.Changed += (sender, t) => switchTab.Invoke(t);
        }

        public override void OnActivate()
        {
            // Children that are not current get no activation call until they become current.
            _currentVM.Value.OnActivate();
        }

        public override void OnDeactivate()
        {
            _currentVM.Value.OnDeactivate();
        }

        public Subject<ViewModelBase> CurrentVMSub => _currentVM;

        public Subject<int> TypeSub => _type;

        public OPTBtnVM PosListBVM => _bvms[0];

        public OPTBtnVM PlDetailBVM => _bvms[1];

        public OPTBtnVM ACPLBVM => _bvms[2];

        public SimplePositionListViewModel PosListVM => _posListVM;

        public SimpleAccountPLDetailVM PlDetailVM => _plDetailVM;

        public SimpleAccountPL ACPLVM => _acPLVM;

        /// <summary>
        /// A new command object is built each time this property is read.
        /// </summary>
        public ICommand ToOrderListCmd => VmUtil.toEverCmd(new OrderHistoryBindings.ShowOrderListPopup(this));

        public void Reload() => reload();

        public void ChangeType(string indexS) => changeType(indexS);

        internal void changeType(string indexS)
        {
            int ii;
            // Non-numeric input such as "x" is ignored and the tab stays as it is; "1" is stored
            // in _type, whose Changed handler then switches the shown view model.
            if (int.TryParse(indexS, out ii))
            {
                _type.Value = ii;
            }
        }

        internal void reload()
        {
            // Only a current view model that is a KVVM is reloaded; for any other type Reload does
            // nothing.
            switch (_currentVM.Value)
            {
                case KVVM vm:
                    vm.Reload();
                    break;
            }
        }
    }


    [Serializable()]
    public class SimpleMorePageVM : ViewModelBase, IDisposable
    {
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal ILoginMgr _loginMgr;
        internal NeedLoginDelay _needLoginDelay;
        internal System.Collections.ObjectModel.ObservableCollection<SimpleMorePageRowVM> _moreRows;
        internal VipVM _vipVm;

        /// <summary>
        /// Subscription that ties the rebuild action to user changes; it is disposed only through
        /// avoidOptimizeF, not through Dispose.
        /// </summary>
        internal IDisposable _keepAlive;

        /// <summary>
        /// The "more" menu: its rows are rebuilt for every signed-in user (RebuildMoreRowsAction);
        /// the buy-back and account-close rows only tell the user to switch to normal mode.
        /// </summary>
        public SimpleMorePageVM()
        {
            postVMsg = new MorePageCommands.PostViewMessageFunc(this);
            // Resolved by type at construction, so the service must be registered before this view
            // model is created.
            _loginMgr = (ILoginMgr)MELSALIN.Services.resolveByType(typeof(ILoginMgr));
            _needLoginDelay = new NeedLoginDelay(this);
            _moreRows = new System.Collections.ObjectModel.ObservableCollection<SimpleMorePageRowVM>();
            _vipVm = new VipVM();
            var rebuild = new MorePageCommands.RebuildMoreRowsAction {
                @this = this, this0 = new FSharpRef<SimpleMorePageVM>(this),
                toSLTOURow = new SimpleMorePageRowVM("単元未満株買取請求", VmUtil.toEverCmd(new MorePageCommands.OddLotAlertAction())),
                toCancelAccountRow = new SimpleMorePageRowVM("口座解約", VmUtil.toEverCmd(new MorePageCommands.AccountCloseAlertAction())),
                MenuParamsFactory = new MorePageCommands.BuildSettingMenuFromUserFunc(MELSALIN.Model.SettingUtil.settingPrmF()) };
            // Runs once right away so the rows match a user who is already signed in, before any
            // change notification arrives.
            rebuild.Invoke(_loginMgr.CurrentUser);
            _keepAlive = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(_loginMgr.CurrentUserOb, rebuild);
        }

        public override void OnActivate()
        {
            _vipVm.OnActivate();
        }

        public NeedLoginDelay NeedLoginDelay => _needLoginDelay;

        public System.Collections.ObjectModel.ObservableCollection<SimpleMorePageRowVM> RowVMs => _moreRows;

        public ICommand LogoutCmd => VmUtil.toEverCmd(new MorePageCommands.LogoutAction(this));

        public VipVM VipVm => _vipVm;

        void IDisposable.Dispose()
        {
            ((IDisposable)_needLoginDelay).Dispose();
            ((IDisposable)_vipVm).Dispose();
        }

        internal ViewModelBase createVm(string vmKey)
        {
            // Looks up the registered entry for vmKey and invokes its factory with null as the
            // argument.
            var info = VMInfoUtil._keyToVMInfoMap[vmKey];
            return info.VMF.Invoke(null);
        }

        //画面遷移できる項目
        internal SimpleMorePageRowVM toNavRow(string name, string vmKey)
        {
            // The row's command opens the view model registered under vmKey as a popup through
            // ShowVmPopupAction.
            return new SimpleMorePageRowVM(name, VmUtil.toEverCmd(new MorePageCommands.ShowVmPopupAction(this, vmKey)));
        }

        //外部URLへのリンク
        internal SimpleMorePageRowVM toOpenBrowserRow(string name, string url) =>
            new SimpleMorePageRowVM(name, VmUtil.toEverCmd(new MorePageCommands.OpenUrlAction(url)));

        internal void avoidOptimizeF() => _keepAlive.Dispose();
    }
}
