/*
 * Keeps the stock and US stock ranking view models and shows one of them at a time through a
 * subject the view watches. Only the rankings that pass the foreign-settings filter are offered,
 * and the first of them starts as current. ChangeSecT steps through them in a cycle, but only
 * while the CanChangeSecT flag is set. That flag is set from the count of offered rankings and the
 * user's type. It is reset when OnActivate finds the foreign settings changed, and each user
 * change is passed to an updater on the main thread. Disposing ends the user subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    [Serializable()]
    public class RankingContainerViewModel: Core.ViewModelBase,IDisposable
    {
        #region private Field
        internal CommonServices.ILoginMgr _loginMgr;
        internal ForeignSetting.IForeignSettingMgr _foreignMgr;

        /// <summary>
        /// Watches for foreign-setting changes; OnActivate hands settingChanged to it.
        /// </summary>
        internal ForeignSetting.ForeignReqHelper _freqHelper;

        /// <summary>
        /// Every ranking this container owns, in a fixed order: stock first, then US stock.
        /// </summary>
        internal RankingViewModelBase[] _rankingVms;
        /// <summary>
        /// Index into _selectedVms, not _rankingVms; ChangeSecT and settingChanged keep it within
        /// that array.
        /// </summary>
        internal int _currentIndex;
        /// <summary>
        /// The rankings the foreign settings allow. It must not be empty, because SeqModule.Head in
        /// the constructor and in settingChanged throws on an empty array.
        /// </summary>
        internal RankingViewModelBase[] _selectedVms;

        /// <summary>
        /// The current ranking, which is always an element of _selectedVms; the view reads its
        /// Value.
        /// </summary>
        internal CommonUtil.Subject<RankingViewModelBase> _currentVmSub;

        /// <summary>
        /// Writes _canChangeSecT through setProp, so the view is told when CanChangeSecT changes.
        /// </summary>
        internal FSharpFunc<bool, Unit> setCanChangeSecT;
        internal FSharpRef<System.Boolean> _canChangeSecT;
        internal ICommand _changeSecTCmd;
        /// <summary>
        /// The second result of toCmd; settingChanged invokes it after it has reset the flag.
        /// </summary>
        internal FSharpFunc<Unit, Unit> _canChangeSecTE;
        /// <summary>
        /// The user subscription made in the constructor, released by Dispose.
        /// </summary>
        internal IDisposable resources;
        #endregion 

        /// <summary>
        /// The stock and US stock rankings, of which those the foreign settings allow are shown,
        /// the first of them at start; onTapHandler runs with the category when a row is tapped.
        /// An account user may switch between them when more than one is allowed.
        /// </summary>
        public RankingContainerViewModel(FSharpFunc<string, FSharpFunc<Tuple<RankingViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>> onTapHandler)
        {
            _loginMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
            _foreignMgr = (ForeignSetting.IForeignSettingMgr)MELSALIN.Services.resolveByType(typeof(ForeignSetting.IForeignSettingMgr));
            _freqHelper = new ForeignSetting.ForeignReqHelper();
            // Both rankings share onTapHandler, so a tap in either one reaches the same handler.
            _rankingVms = new[] { new RankingViewModelBase(BaseDef.SecT.Kabushiki, onTapHandler), new RankingViewModelBase(BaseDef.SecT.US_Kabushiki, onTapHandler) };
            // Must run after _rankingVms is set, since the filter reads it.
            _selectedVms = createSelectedVms();
            _currentIndex = 0;
            _currentVmSub = new CommonUtil.Subject<RankingViewModelBase>(SeqModule.Head(_selectedVms));
            // Starts false; the real value is set once the command exists and _selectedVms is
            // known.
            _canChangeSecT = new FSharpRef<bool>(false);
            setCanChangeSecT = FSharpFunc<bool, Unit>.FromConverter(v => { setProp(_canChangeSecT, "CanChangeSecT", v); return null; });
            // The command's can-run test and action are objects holding this container, so the
            // command reads its live state.
            Tuple<ICommand, FSharpFunc<Unit, Unit>> cmd = Core.VmUtil.toCmd(new Trading.Orders.RankingFunctions.CanChangeSecTGetter { @this = this }, new Trading.Orders.RankingFunctions.SecTChangeInvoker { @this = new FSharpRef<RankingContainerViewModel>(this) });
            _changeSecTCmd = cmd.Item1;
            _canChangeSecTE = cmd.Item2;
            // Sets the starting flag, which needs both _selectedVms and _loginMgr to be assigned
            // already.
            setCanChangeSecT.Invoke(checkCanChangeSecT());
            FSharpFunc<User, Unit> onUser = new Trading.Orders.RankingFunctions.CanChangeSecTUpdater { @this = this };
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new Trading.Orders.RankingFunctions.MainThreadInvoker2();
            // Each user from CurrentUserOb is wrapped and passed through onMain to onUser, so the
            // flag update runs on the main thread.
            resources = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<User>(_loginMgr.CurrentUserOb, FSharpFunc<User, Unit>.FromConverter(u => onMain.Invoke(FSharpFunc<Unit, Unit>.FromConverter(_ => onUser.Invoke(u)))));
        }

        #region passive method
        /// <summary>
        /// Lets the helper call settingChanged first, so the ranking activated on the next line is
        /// the current one after any reset.
        /// </summary>
        public override void OnActivate()
        {
            _freqHelper.IfChangedF(FSharpFunc<Unit, Unit>.FromConverter(_ => { settingChanged(); return null; }));
            _currentVmSub.Value.OnActivate();
        }
        #endregion
        public void Reload()
        {
            _currentVmSub.Value.Reload();
        }

        
        #region public method
        public RankingViewModelBase[] RankingVms{
            get{
                return _rankingVms;
            }
        }

        public CommonUtil.Subject<RankingViewModelBase> CurrentVmSub{
            get{
                return _currentVmSub;
            }
        }

        /// <summary>
        /// Cycles through the allowed rankings. With two allowed, index 0 goes to 1, and index 1
        /// goes back to 0 because 1 + 1 equals the length. When the flag is false, nothing happens.
        /// </summary>
        public void ChangeSecT()
        {
            if (_canChangeSecT.contents)
            {
                if (_currentIndex + 1 == _selectedVms.Length)
                {
                    _currentIndex = 0;
                }
                else
                {
                    _currentIndex = _currentIndex + 1;
                }
                
                RankingViewModelBase value = _selectedVms[_currentIndex];
                // The new ranking is published first and then activated, so its request starts
                // once it is current.
                _currentVmSub.Value = value;
                _currentVmSub.Value.OnActivate();
            }
        }

        public ICommand ChangeSecTCmd{
            get{
                return _changeSecTCmd;
            }
        }

        void IDisposable.Dispose()
        {
            resources.Dispose();
        }
        #endregion
        #region private method
        /// <summary>
        /// Keeps the order of _rankingVms, so the stock ranking comes first whenever it is allowed.
        /// </summary>
        internal RankingViewModelBase[] createSelectedVms()
        {
            return ArrayModule.Filter(FSharpFunc<RankingViewModelBase, bool>.FromConverter((RankingViewModelBase vm) => Trading.Orders.RankingFunctions.ContainsMatchingSecT(this, vm)), _rankingVms);
        }

        /// <summary>
        /// Returns true only when more than one ranking is allowed and the user is an account user;
        /// with a single allowed ranking the user is not checked.
        /// </summary>
        internal bool checkCanChangeSecT()
        {
            if (_selectedVms.Length > 1)
            {
                return _loginMgr.CurrentUser is User.AccUser;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the allowed list and goes back to its first entry, resetting the index so
        /// ChangeSecT counts from there. It then sets the flag and invokes the command's companion
        /// function.
        /// </summary>
        internal void settingChanged()
        {
            RankingContainerViewModel c = this;
            _selectedVms = c.createSelectedVms();
            _currentIndex = 0;
            _currentVmSub.Value = SeqModule.Head(_selectedVms);
            setCanChangeSecT.Invoke(c.checkCanChangeSecT());
            _canChangeSecTE.Invoke(null);
        }
        #endregion
        /// <summary>
        /// Releases the same subscriptions as Dispose.
        /// </summary>
        internal void avoidOptimizeF()
        {
            resources.Dispose();
        }
    }
}
