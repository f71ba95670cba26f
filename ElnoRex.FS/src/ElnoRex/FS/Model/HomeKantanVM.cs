/*
 * Builds and drives the home screen, whose sections depend on whether the current user is an
 * account user. The constructor resolves the login and foreign-setting managers from the service
 * locator and creates the position view models. It also creates four visibility properties, two
 * ranking containers built from the selected setting items, and two theme search view models that
 * share one message poster. It then subscribes to user changes and to the position list, and sets
 * visibility last. OnActivate and Reload each branch twice on the current user, and themeAction
 * compares a stored snapshot of security types to clear stale themes. Commands wrap handlers, and
 * navigation posts a view name and index through postVMsg.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System;
using System.Windows.Input;
using System.Linq;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.Items;
using MELSALIN.Model.Core;
using static MELSALIN.Model.CommonServices;
using App.OrderFlow;
using static MELSALIN.Model.ForeignSetting;

namespace ElnoRex.FS.Model
{
    /// <summary>
    /// Home screen view model. Which sections load depends on whether the current user is an
    /// account user, and it is rechecked on every activation and reload.
    /// </summary>
    [Serializable]
    public class HomeKantanVM : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Positions are activated for every user, but the position list and event log only run for
        /// account users.
        /// </summary>
        public override void OnActivate()
        {
            var homeKantan = this;
            _posVm.OnActivate();
            var matchVal = _loginMgr.CurrentUser;
            // The user is checked here and checked again before the popular themes, each time by
            // reading CurrentUser anew.
            if (matchVal is User.AccUser)
            {
                _posListVm.OnActivate();
                homeKantan.callEventLogApi();
            }
            // Rankings are requested for every user, even though visibleChange shows them only to
            // account users.
            homeKantan._rankingReq();
            var vm = _allThemeVm;
            // The all-symbols themes load for everyone. Popular themes load only for users who are
            // not account users, matching the visibility set in visibleChange.
            var category = ThemeCategory.All;
            // themeActivate either sets the All category, which is expected to start loading, or
            // calls ActivateThemeSearch when All is already set.
            homeKantan.themeActivate(vm, category);
            var matchVal2 = _loginMgr.CurrentUser;
            if (!(matchVal2 is User.AccUser))
            {
                var vm2 = _popThemeVm;
                var category2 = ThemeCategory.Popularity;
                themeActivate(vm2, category2);
            }
        }

        /// <summary>
        /// A user who is not an account user reloads only the popular themes, not positions,
        /// rankings or all-symbols themes.
        /// </summary>
        public void Reload()
        {
            var homeKantan = this;
            var matchVal = _loginMgr.CurrentUser;
            if (matchVal is User.AccUser)
            {
                _posVm.Reload();
                _posListVm.Reload();
                // Each container reloads only its currently shown ranking, so the other security
                // types keep their old data until cycled to.
                var array = _rankingVmCons.Items;
                // A null Items array throws here, before any container is reloaded.
                if (array == null)
                {
                    throw new System.ArgumentNullException("array");
                }
                int i = 0;
                while (i < array.Length)
                {
                    array[i].Reload();
                    i++;
                }
                var vm = _allThemeVm;
                var category = ThemeCategory.All;
                homeKantan.themeReload(vm, category);
            }
            var matchVal2 = _loginMgr.CurrentUser;
            // This is a second, separate check rather than an else branch, so CurrentUser is read
            // once more.
            if (!(matchVal2 is User.AccUser))
            {
                var vm2 = _popThemeVm;
                var category2 = ThemeCategory.Popularity;
                themeReload(vm2, category2);
            }
        }

        /// <summary>
        /// Created with this view model as its owner and released by the explicit Dispose.
        /// </summary>
        public MELSALIN.Model.ModelCommonUtil.NeedLoginDelay NeedLoginDelay
        {
            get
            {
                return _needLoginDelay;
            }
        }
        /// <summary>
        /// Each read of a command property builds a fresh handler bound to this view model and
        /// wraps it with VmUtil.toEverCmd.
        /// </summary>
        public ICommand ToInformationCmd
        {
            get
            {
                var handler = new HomeKantanHandlers.ShowInformationPopup(this);
                return VmUtil.toEverCmd(handler);
            }
        }
        public ICommand ToOnlineNyukinCmd
        {
            get
            {
                var handler = new HomeKantanHandlers.OpenNyukinWebView(this);
                return VmUtil.toEverCmd(handler);
            }
        }
        public ICommand ToPositionListCmd
        {
            get
            {
                var handler = new HomeKantanHandlers.PositionListAction(this);
                return VmUtil.toEverCmd(handler);
            }
        }
        public ICommand ToThemeSearchCmd
        {
            get
            {
                var handler = new HomeKantanHandlers.ThemeSearchAction(this);
                return VmUtil.toEverCmd(handler);
            }
        }

        public MELSALIN.Model.HomePositionListViewModel PosWalletVm
        {
            get
            {
                return _posVm;
            }
        }

        public MELSALIN.Common.CommonUtil.Subject<SimplePositionListCellVM[]> PosCellListSub
        {
            get
            {
                return _posCellListSub;
            }
        }
        public bool PosCellListVisible
        {
            get
            {
                // The value lives in the FSharpRef from ToProp and changes only through the
                // matching setter. The name passed to ToProp in the constructor equals this
                // property's name.
                return _posCellListVisible.contents;
            }
        }
        public bool AccUserVisible
        {
            get
            {
                return _accUserVisible.contents;
            }
        }

        public ObservableItems<HomeRankingContainerVM> RankingVmContainers
        {
            get
            {
                return _rankingVmCons;
            }
        }
        public bool RankingVisible
        {
            get
            {
                return _rankingVisible.contents;
            }
        }

        public HomeKantanThemeSearchVM AllThemeVm
        {
            get
            {
                return _allThemeVm;
            }
        }
        public HomeKantanThemeSearchVM PopThemeVm
        {
            get
            {
                return _popThemeVm;
            }
        }
        public bool PopThemeVisible
        {
            get
            {
                return _popThemeVisible.contents;
            }
        }
        /// <summary>
        /// Delegates to the given search view model, which sets the theme and then posts a popup
        /// message.
        /// </summary>
        public void ToThemeResult(HomeKantanThemeSearchVM vm, ThemeObj theme)
        {
            vm.ToResult(theme);
        }
        /// <summary>
        /// This is reachable only through IDisposable and releases only the login delay. The
        /// user-change subscription in disposable is released separately by avoidOptimizeF.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)_needLoginDelay).Dispose();
        }

        /// <summary>
        /// A single poster shared by both theme search view models and by every ranking built in
        /// toIncrease and toDecrease, and used for navigation.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal ILoginMgr _loginMgr;
        internal ModelCommonUtil.NeedLoginDelay _needLoginDelay;
        internal IForeignSettingMgr _foreignMgr;
        /// <summary>
        /// Used by _rankingReq to run RefreshRankingItems against the current settings before
        /// activation.
        /// </summary>
        internal ForeignReqHelper _fReqHelper;
        internal HomePositionListViewModel _posVm;
        internal PositionListViewModel _posListVm;
        internal MELSALIN.Common.CommonUtil.Subject<SimplePositionListCellVM[]> _posCellListSub;
        /// <summary>
        /// Each setter and FSharpRef pair comes from one ToProp call, so writing through the setter
        /// updates the ref read by the public property.
        /// </summary>
        internal FSharpFunc<bool, Unit> setPopThemeVisible;
        internal FSharpRef<bool> _popThemeVisible;
        internal FSharpFunc<bool, Unit> setAccUserVisible;
        internal FSharpRef<bool> _accUserVisible;
        internal FSharpFunc<bool, Unit> setRankingVisible;
        internal FSharpRef<bool> _rankingVisible;
        internal FSharpFunc<bool, Unit> setPosCellListVisible;
        internal FSharpRef<bool> _posCellListVisible;
        /// <summary>
        /// Always two containers, rising at index 0 and falling at index 1, as built by
        /// createRankingVmCons.
        /// </summary>
        internal ObservableItems<HomeRankingContainerVM> _rankingVmCons;
        internal HomeKantanThemeSearchVM _allThemeVm;
        internal HomeKantanThemeSearchVM _popThemeVm;

        /// <summary>
        /// Order matters here. postVMsg and _foreignMgr must be set before createRankingVmCons
        /// runs, because the rankings capture postVMsg. Every visibility setter must exist before
        /// visibleChange at the end.
        /// </summary>
        public HomeKantanVM()
        {
            postVMsg = new HomeKantanHandlers.PostKantanMessage(this);
            _loginMgr = (ILoginMgr)MELSALIN.Services.resolveByType(typeof(ILoginMgr));
            _needLoginDelay = new ModelCommonUtil.NeedLoginDelay(this);
            _foreignMgr = (IForeignSettingMgr)MELSALIN.Services.resolveByType(typeof(IForeignSettingMgr));
            _fReqHelper = new ForeignReqHelper();
            _posVm = new HomePositionListViewModel();
            _posListVm = new PositionListViewModel();
            // The cell list starts as an empty array, so PosCellListVisible is false until cells
            // arrive, even for an account user.
            _posCellListSub = new MELSALIN.Common.CommonUtil.Subject<SimplePositionListCellVM[]>(new SimplePositionListCellVM[0]);
            var popThemeVisible = this.ToProp(false).Invoke("PopThemeVisible");
            _popThemeVisible = popThemeVisible.Item1;
            setPopThemeVisible = popThemeVisible.Item2;
            var accUserVisible = this.ToProp(false).Invoke("AccUserVisible");
            _accUserVisible = accUserVisible.Item1;
            setAccUserVisible = accUserVisible.Item2;
            var rankingVisible = this.ToProp(false).Invoke("RankingVisible");
            _rankingVisible = rankingVisible.Item1;
            setRankingVisible = rankingVisible.Item2;
            var posCellListVisible = this.ToProp(false).Invoke("PosCellListVisible");
            _posCellListVisible = posCellListVisible.Item1;
            setPosCellListVisible = posCellListVisible.Item2;
            // The setting items are read once here; later changes reach the containers only
            // through RefreshRankingItems in _rankingReq.
            _rankingVmCons = new ObservableItems<HomeRankingContainerVM>(createRankingVmCons(_foreignMgr.Items));
            _allThemeVm = new HomeKantanThemeSearchVM(postVMsg);
            _popThemeVm = new HomeKantanThemeSearchVM(postVMsg);
            // This snapshot is the baseline themeAction compares against, so the first activation
            // clears nothing unless the types changed after construction.
            _curSecT = ForeignSetting.getSecTs();
            // Position cells follow the position list; a change of user clears them first.
            var onPosChanged = new HomeKantanHandlers.OnPositionListChanged { @this = this };
            ((ListKVVM)_posListVm).ResultList.CollectionChanged += (sender, e) => onPosChanged.Invoke(e);
            // The subscription handle is kept so avoidOptimizeF can release it.
            disposable = CommonExtensions.SubscribeToObservable(_loginMgr.CurrentUserOb, new HomeKantanHandlers.OnUserChanged { @this = this });
            // This runs last, after every setter is assigned and the cell list exists, since
            // visibleChange uses both.
            visibleChange();
        }
        /// <summary>
        /// Popular themes and the account sections are mutually exclusive. The position cells show
        /// only when there is at least one cell.
        /// </summary>
        internal void visibleChange()
        {
            // The user is read once so all four flags agree with each other.
            var isAccUser = (_loginMgr.CurrentUser is User.AccUser);
            setPopThemeVisible.Invoke(!isAccUser);
            setAccUserVisible.Invoke(isAccUser);
            setRankingVisible.Invoke(isAccUser);
            var setVisible = setPosCellListVisible;
            // For example, an account user with 0 cells gets false and with 3 cells gets true,
            // while any other user gets false whatever the count.
            var visible = isAccUser && _posCellListSub.Value.Length > 0;
            setVisible.Invoke(visible);
        }
        internal IDisposable disposable;
        /// <summary>
        /// Builds a rising ranking for a security type. Only types 1 and 30 have a key; any other
        /// type is logged and gets empty strings, which makes req skip the request.
        /// </summary>
        internal HomeRankingKantanVM toIncrease(int secTInt, string secTName)
        {
            // For example, secTInt 1 picks key "101" and secTInt 30 picks "120". Any other value,
            // such as 5, logs a warning and yields ("", "").
            Tuple<string, string> rankingKey;
            switch (secTInt)
            {
                case 1:
                    rankingKey = new Tuple<string, string>("101", "値上がり率");
                    break;
                case 30:
                    rankingKey = new Tuple<string, string>("120", "値上がり率");
                    break;
                default:
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTWARN, "想定外のSecurityTypeです。");
                    rankingKey = new Tuple<string, string>("", "");
                    break;
            }
            var typeKeyName = rankingKey.Item1;
            var category = rankingKey.Item2;
            // The ranking keeps both the key and the security type, and every ranking shares
            // postVMsg.
            return new HomeRankingKantanVM(postVMsg, typeKeyName, category, secTInt, secTName);
        }
        /// <summary>
        /// Falling counterpart of toIncrease, with the same fallback for unknown types.
        /// </summary>
        internal HomeRankingKantanVM toDecrease(int secTInt, string secTName)
        {
            Tuple<string, string> rankingKey;
            switch (secTInt)
            {
                case 1:
                    rankingKey = new Tuple<string, string>("201", "値下がり率");
                    break;
                case 30:
                    rankingKey = new Tuple<string, string>("220", "値下がり率");
                    break;
                default:
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTWARN, "想定外のSecurityTypeです。");
                    rankingKey = new Tuple<string, string>("", "");
                    break;
            }
            var typeKeyName = rankingKey.Item1;
            var category = rankingKey.Item2;
            return new HomeRankingKantanVM(postVMsg, typeKeyName, category, secTInt, secTName);
        }
        /// <summary>
        /// Always returns two containers: index 0 holds rising rankings and index 1 falling ones,
        /// each with one entry per selected setting item.
        /// </summary>
        internal HomeRankingContainerVM[] createRankingVmCons(ForeignSettingItem[] settingItems)
        {
            // Only items passing IsSelectedItem are kept. If none pass, both containers receive
            // empty arrays.
            var lst = ArrayModule.Filter(new HomeKantanHandlers.IsSelectedItem(), settingItems);
            var a = new HomeRankingContainerVM[2];
            // Both containers map the same filtered list in the same order, so index k in each
            // refers to the same setting item.
            a[0] = new HomeRankingContainerVM(lst.Select(item => HomeKantanHandlers.ToIncreaseRanking(this, item)).ToArray());
            a[1] = new HomeRankingContainerVM(lst.Select(item => HomeKantanHandlers.ToDecreaseRanking(this, item)).ToArray());
            return a;
        }
        /// <summary>
        /// The setting helper runs first, so the containers may be rebuilt from changed settings
        /// before they are activated.
        /// </summary>
        internal void _rankingReq()
        {
            _fReqHelper.IfChangedF(new HomeKantanHandlers.RefreshRankingItems(this));
            var array = _rankingVmCons.Items;
            if (array == null)
            {
                throw new System.ArgumentNullException("array");
            }
            int i = 0;
            while (i < array.Length)
            {
                // Each container activates only its current ranking, so one request goes out per
                // container.
                array[i].OnActivate();
                i++;
            }
        }
        /// <summary>
        /// Clears the themes and resets loading when the selected security types have changed since
        /// the last call. Changing the category is expected to trigger loading on its own; when the
        /// category is already set, onF reloads explicitly.
        /// </summary>
        internal void themeAction(HomeKantanThemeSearchVM vm, ThemeCategory themeCategory, FSharpFunc<Unit, Unit> onF)
        {
            var current = _curSecT;
            var secTs = ForeignSetting.getSecTs();
            // GenericEquality compares the string arrays element by element. Two separate arrays
            // holding the same types count as unchanged, while a different length or order counts
            // as changed.
            if (!LanguagePrimitives.GenericEquality(current, secTs))
            {
                // Themes are emptied and loading is reset before the category step, so old themes
                // do not show for the new types.
                vm.ThemesSub.Value = new ThemeObj[0];
                vm.LoadingVM.Init();
                // The current types are read again rather than reusing secTs.
                _curSecT = ForeignSetting.getSecTs();
            }
            // Assigning the same category would not reload, so the else branch calls onF instead.
            if (vm.ThemeCategorySub.Value != themeCategory)
            {
                vm.ThemeCategorySub.Value = themeCategory;
            }
            else
            {
                onF.Invoke(null);
            }
        }
        /// <summary>
        /// Differs from themeReload only in the handler passed as onF.
        /// </summary>
        internal void themeActivate(HomeKantanThemeSearchVM vm, ThemeCategory themeCategory)
        {
            FSharpFunc<Unit, Unit> onF = new HomeKantanHandlers.ActivateThemeSearch(vm);
            themeAction(vm, themeCategory, onF);
        }
        /// <summary>
        /// This is set in the constructor and refreshed only by themeAction when a change is seen.
        /// </summary>
        internal string[] _curSecT;
        internal void themeReload(HomeKantanThemeSearchVM vm, ThemeCategory themeCategory)
        {
            FSharpFunc<Unit, Unit> onF = new HomeKantanHandlers.ReloadThemeSearch(vm);
            themeAction(vm, themeCategory, onF);
        }
        internal void toThemeSearch()
        {
            // The first element names the target view and the second is passed along as given.
            var tabInfo = new string[] { "KantanSearchView", "1" };
            postVMsg.Invoke(ViewMessage.NewVMNavigateTo(tabInfo));
        }
        internal void toPositionList()
        {
            var tabInfo = new string[] { "SimpleOrderHistoryTabView", "0" };
            postVMsg.Invoke(ViewMessage.NewVMNavigateTo(tabInfo));
        }
        /// <summary>
        /// After this call, user changes no longer reach this view model.
        /// </summary>
        internal void avoidOptimizeF()
        {
            this.disposable.Dispose();
        }
        /// <summary>
        /// Starts the event log on the calling thread without awaiting it; OnActivate carries on
        /// before it completes.
        /// </summary>
        internal void callEventLogApi()
        {
            // Delay defers running the handler until start. Passing None as the token gives the
            // default cancellation token, so this call cannot cancel it.
            var asyncCompu = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new HomeKantanHandlers.PostEventLogAsync());
            FSharpAsync.StartImmediate(asyncCompu, FSharpOption<System.Threading.CancellationToken>.None);
        }
    }
}
