/*
 * Holds a fixed array of ranking view models and shows one at a time, cycling through them by
 * security type. The constructor makes the first ranking current and seeds the security-type and
 * button-name subjects from it. The button's action calls changeSecT, which moves to the next
 * ranking and updates all three subjects. OnActivate and Reload go only to the ranking that is
 * current at the time.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.FS.Model
{
    [Serializable]
    public class HomeRankingContainerVM : ViewModelBase
    {
        public override void OnActivate()
        {
            _currentVmSub.Value.OnActivate();
        }

        public HomeRankingKantanVM[] RankingVms
        {
            get
            {
                return rankingVms;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<HomeRankingKantanVM> CurrentVmSub
        {
            get
            {
                return _currentVmSub;
            }
        }

        public MELSALIN.Common.CommonUtil.Subject<int> SecurityTypeSub
        {
            get
            {
                return _secTSub;
            }
        }
        public OPTBtnVM ChangeSecTBtn
        {
            get
            {
                return _changeSecTBtn;
            }
        }

        public void Reload()
        {
            _currentVmSub.Value.Reload();
        }

        internal HomeRankingKantanVM[] rankingVms;
        internal MELSALIN.Common.CommonUtil.Subject<HomeRankingKantanVM> _currentVmSub;
        /// <summary>
        /// Position of the current ranking in rankingVms. It starts at 0 and only changeSecT moves
        /// it.
        /// </summary>
        internal int _currentIndex;
        internal MELSALIN.Common.CommonUtil.Subject<int> _secTSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _changeSecTBtnNameSub;
        internal OPTBtnVM _changeSecTBtn;

        public HomeRankingContainerVM(HomeRankingKantanVM[] rankingVms)
        {
            this.rankingVms = rankingVms;
            this._currentIndex = 0;
            // With an empty array there is no current ranking, so the subjects start at 0 and an
            // empty name.
            var first = rankingVms.Length > 0 ? rankingVms[0] : null;
            this._currentVmSub = new MELSALIN.Common.CommonUtil.Subject<HomeRankingKantanVM>(first);
            this._secTSub = new MELSALIN.Common.CommonUtil.Subject<int>(first == null ? 0 : first.SecurityType);
            this._changeSecTBtnNameSub = new MELSALIN.Common.CommonUtil.Subject<string>(first == null ? "" : first.SecurityTypeName);
            this._changeSecTBtn = new OPTBtnVM(this._changeSecTBtnNameSub, new App.OrderFlow.HomeKantanHandlers.ChangeSecTAction { @this = this });
        }
        internal void changeSecT()
        {
            // The index wraps to the start after the last ranking. With three rankings it runs 0,
            // 1, 2, 0.
            if (_currentIndex + 1 == rankingVms.Length)
            {
                _currentIndex = 0;
            }
            else
            {
                _currentIndex = _currentIndex + 1;
            }
            var nextRanking = rankingVms[_currentIndex];
            _currentVmSub.Value = nextRanking;
            _secTSub.Value = nextRanking.SecurityType;
            _changeSecTBtnNameSub.Value = nextRanking.SecurityTypeName;
            // Activating the new ranking makes it request its data. Until then its list holds
            // whatever it loaded last.
            nextRanking.OnActivate();
        }
    }
}
