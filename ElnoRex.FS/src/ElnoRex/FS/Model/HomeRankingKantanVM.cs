/*
 * A key-value list view model for one ranking, defined by ranking type, category and security
 * type. Activation calls req. req sends a single non-polling request unless the "Ranking" screen
 * is listed as disabled on open and the current user is not an account user. convF turns a
 * response token into rows. When TotalCount is non-zero, it fills ResultList through the
 * value-name selector, copies ResultList into Items and sets NothingVisible when no rows result.
 * When TotalCount is zero, it clears the list and shows the nothing-visible state.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using MELSALIN;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.Items;
using MELSALIN.Model.Core;
using static MELSALIN.Model.CommonServices;
using App.OrderFlow;
using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.FS.Model
{
    [Serializable]
    public class HomeRankingKantanVM : ListKVVM
    {
        public override void OnActivate()
        {
            req();
        }

        internal string secTName;
        internal int secT;
        public string Category
        {
            get
            {
                return category;
            }
        }
        public bool NothingVisible
        {
            get
            {
                return _nothingVisible.contents;
            }
        }
        internal string rankingType;
        internal string category;
        internal FSharpRef<HomeRankingKantanVM> @this;
        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible;
        internal ObservableItems<KVOwner> _items;
        public int SecurityType
        {
            get
            {
                return secT;
            }
        }
        public string SecurityTypeName
        {
            get
            {
                return secTName;
            }
        }
        public ObservableItems<KVOwner> Items
        {
            get
            {
                return _items;
            }
        }
        internal FSharpList<Tuple<string, string, string, string, string>> _valueNamesUnit;

        /// <summary>
        /// The base class gets a map with a single "ResultList" key and no value names.
        /// </summary>
        public HomeRankingKantanVM(FSharpFunc<ViewMessage, Unit> postVMsg, string rankingType, string category, int secT, string secTName)
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
            // The reference cell holds this instance. convF and req reach the list methods through
            // it.
            this.@this = new FSharpRef<HomeRankingKantanVM>(this);
            this.rankingType = rankingType;
            this.category = category;
            this.secT = secT;
            this.secTName = secTName;
            // ToProp returns a pair: the reference cell that NothingVisible reads, and the
            // function used to set it.
            var nothing = this.ToProp(false).Invoke("NothingVisible");
            this._nothingVisible = nothing.Item1;
            this.setNothingVisible = nothing.Item2;
            this._items = new ObservableItems<KVOwner>();
            this._valueNamesUnit = App.OrderFlow.RankingParamDefaults.RankingDisplayList;
        }
        internal void convF(JToken jt)
        {
            var jo = (JObject)jt;
            var TotalCount = Extensions.Value<int>(jo["TotalCount"]);
            if (TotalCount != 0)
            {
                FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>> elemNameNConvVF = new HomeKantanHandlers.ValueNamesSelector(this);
                // The last argument is true, and no extra value names or commands are passed. Row
                // names and values come from the selector.
                this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(elemNameNConvVF), MapModule.Empty<string, ICommand>(), true);
                // Items gets a new array built from ResultList, so it must be assigned again after
                // every change to ResultList.
                _items.Items = ArrayModule.OfSeq(this.@this.contents.ResultList);
                // A non-zero TotalCount that still yields no rows also sets NothingVisible to
                // true.
                setNothingVisible.Invoke(this.@this.contents.ResultList.Count == 0);
            }
            else
            {
                setNothingVisible.Invoke(true);
                // ResultList is cleared and Items is reset from it.
                this.@this.contents.ResultList.Clear();
                _items.Items = ArrayModule.OfSeq(this.@this.contents.ResultList);
            }
        }
        internal void req()
        {
            var disableOnOpenExists = MELSALIN.Model.Environment.disableOnOpenUserScreens.Contains("Ranking");
            var recFrom = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ILoginMgr>(MELSALIN.Services.resolveByType(typeof(ILoginMgr))).CurrentUser;
            // The request goes ahead when "Ranking" is not disabled on open, or when the current
            // user is an account user, even if it is disabled.
            if (!disableOnOpenExists || recFrom is User.AccUser)
            {
                var range = RankingUtil.reqParamFormat<string>(rankingType, "30", "0", category);
                // The process name is always built for SecT.Kabushiki, whatever secT this instance
                // holds.
                var procNameForMarketSpeed = ModelCommonUtil.modReqBySecT.Invoke(SecT.Kabushiki, "Ranking");
                // An empty parameter string means no request is sent, and the list keeps its
                // previous contents.
                if (!string.Equals(range, ""))
                {
                    RestUtil.QueryParam q = RestUtil.QueryParam.NewQ(range);
                    // ConvertToken is built with this instance and handles the response.
                    this.@this.contents.RequestWithUrl(q, new HomeKantanHandlers.ConvertToken(this), PollingMode.NoPolling, procNameForMarketSpeed, FSharpOption<bool>.Some(true));
                }
            }
        }
    }
}
