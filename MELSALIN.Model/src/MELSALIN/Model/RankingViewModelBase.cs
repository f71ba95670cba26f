/*
 * Drives the ranking list for one security type. The constructor reads the (category, exchange,
 * ranking type) table for secT, then picks the first category, its first exchange and the first
 * period. From these it builds the request parameter and three pickers, and it subscribes to the
 * pickers and to user changes. On activation Request3 starts a URL poll every 60 seconds when it
 * is allowed and reqParam is set. The poll's replies pass through convF into ResultList, Items and
 * NothingVisible. A tapped row either opens a symbol detail or goes to onTapHandler, and Dispose
 * releases every subscription together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;

namespace MELSALIN.Model
{

    [Serializable()]
    public class RankingViewModelBase : ListKVVM,IDisposable
    {
        #region Field
        internal BaseDef.SecT secT;
        /// <summary>
        /// A curried handler. OnTapF calls it with the current category and then a tuple of this
        /// view model, secT, the symbol, the symbol code, the exchange and the name.
        /// </summary>
        internal FSharpFunc<string, FSharpFunc<Tuple<RankingViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>> onTapHandler;
        /// <summary>
        /// A reference to this object; convF, Request3 and request call the list methods through
        /// it.
        /// </summary>
        internal FSharpRef<RankingViewModelBase> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        /// <summary>
        /// True while the current user is anything other than NotLogin.
        /// </summary>
        internal FSharpRef<System.Boolean> _canUse;
        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<System.Boolean> _nothingVisible;
        internal Items.ObservableItems<KVOwner> _items;
        /// <summary>
        /// Rows of (category, exchange, ranking type); GetRankingType matches the first two fields
        /// and uses the third.
        /// </summary>
        internal FSharpList<Tuple<string, string, string>> ranks;
        internal FSharpList<Tuple<string, string, string, string, string>> valueNamesUnit;
        /// <summary>
        /// Together with _rankingType, _category and _reqTake, this is the input from which
        /// UpdateReqParam builds reqParam.
        /// </summary>
        internal string _dayCount;
        internal string _rankingType;
        internal string _exchange;
        internal string _category;
        internal string _v2Param;
        internal string _v1Param;
        internal string _unit;
        internal string _format;
        /// <summary>
        /// The query sent by Request3; an empty value means no request is made.
        /// </summary>
        internal string reqParam;
        internal CommonUtil.Subject<string> _categorySub;
        /// <summary>
        /// The number of rows asked for per request.
        /// </summary>
        internal int _reqTake;
        /// <summary>
        /// Backs the OnPicked event.
        /// </summary>
        internal FSharpEvent<Tuple<string, string>> _eventPicked;
        /// <summary>
        /// The exchange pairs for the starting category; the constructor takes the starting
        /// exchange from its head.
        /// </summary>
        internal FSharpList<Tuple<string, string>> exchangesM;
        /// <summary>
        /// The default period list; getTargetDays returns it for categories outside its fixed six.
        /// </summary>
        internal FSharpList<Tuple<string, string>> targetdays;
        internal FSharpList<Tuple<string, string>> targetdaysM;
        internal ModelCommonUtil.OPTBtnVM _categoryPickVM;
        internal ModelCommonUtil.OPTBtnVM _exchangePickVM;
        internal CommonUtil.Subject<Tuple<string, string>> _exchangePickSub;
        internal ModelCommonUtil.OPTBtnVM _targetdayPickVM;
        internal CommonUtil.Subject<Tuple<string, string>> _targetdayPickSub;
        /// <summary>
        /// True only while setExchangePickSub is writing to _exchangePickSub.
        /// </summary>
        internal bool isStopExchangeChangeEvent;
        /// <summary>
        /// True only while setTargetdayPickSub is writing to _targetdayPickSub.
        /// </summary>
        internal bool isStopTargetdayChangeEvent;
        internal IDisposable resources;
        #endregion

        /// <summary>
        /// The rankings of secT: the categories, exchanges and value columns come from the ranking
        /// parameters of secT, the list opens on the first category at its first exchange and
        /// period; onTapHandler runs with the category when a row is tapped. Usable while a user is
        /// logged in.
        /// </summary>
        public RankingViewModelBase(BaseDef.SecT secT, FSharpFunc<string, FSharpFunc<Tuple<RankingViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>> onTapHandler)
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
            this.secT = secT;
            this.onTapHandler = onTapHandler;
            this.@this = new FSharpRef<RankingViewModelBase>(this);
            this.postVMsg = new Trading.Orders.RankingFunctions.ViewMessagePoster(this);
            var lMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
            // A test that a user differs from NotLogin. It is used here for the starting CanUse
            // value and again on each user change.
            FSharpFunc<User, bool> loggedIn = new Trading.Orders.RankingFunctions.UserNotEquals(User.NotLogin);
            this._canUse = new FSharpRef<bool>(loggedIn.Invoke(lMgr.CurrentUser));
            this._nothingVisible = new FSharpRef<bool>(false);
            this.setNothingVisible = FSharpFunc<bool, Unit>.FromConverter(v => { setProp(this._nothingVisible, "NothingVisible", v); return null; });
            this._items = new Items.ObservableItems<KVOwner>();
            // All table data for secT comes from this one parameter record.
            CommonUtil.RankingVMParam prm = Trading.Orders.RankingFunctions.RankingParamSelector.Invoke(secT);
            this.ranks = prm.ranks;
            this.valueNamesUnit = prm.valueNameUnit;
            // Only the day's ranking is known as a period.
            this.targetdays = FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("当日", "0"), FSharpList<Tuple<string, string>>.Empty);
            // At most 30 rows per request.
            this._reqTake = 30;
            // Stays empty when there are no categories, which keeps Request3 from sending
            // anything.
            this.reqParam = "";
            this._eventPicked = new Microsoft.FSharp.Control.FSharpEvent<Tuple<string, string>>();
            FSharpList<Tuple<string, string>> categories = RankingUtil.categories<string, string, string>(this.ranks);
            // With no categories, the category becomes "" and the lookups below find nothing.
            this._category = categories.IsEmpty ? "" : categories.Head.Item1;
            this._categorySub = new CommonUtil.Subject<string>(this._category);
            this.exchangesM = RankingUtil.getExchanges<string, string, string>(this.ranks, this._category);
            // Takes the second element of the first exchange pair, or "" when the category has no
            // exchanges.
            this._exchange = this.exchangesM.IsEmpty ? "" : this.exchangesM.Head.Item2;
            this.targetdaysM = this.getTargetDays(this._category);
            // getTargetDays returns a one-entry list for any category here, so Head has an element
            // to take.
            this._dayCount = this.targetdaysM.Head.Item2;
            FSharpOption<Tuple<string, string, string>> rankingType = this.GetRankingType(this._category, this._exchange);
            // With no matching (category, exchange) row, the ranking type is "".
            this._rankingType = rankingType == null ? "" : rankingType.Value.Item3;
            // Builds reqParam only when there is a category to rank.
            if (!categories.IsEmpty) this.UpdateReqParam();
            // The category picker starts at index 0, which matches the _category chosen above.
            var category = new ModelCommonUtil.OptionButtonFactory<string>(categories, new Trading.Orders.RankingFunctions.IdentityString(), 0, null)
                .Invoke(new Trading.Orders.RankingFunctions.PickSetToVMSelect(this.postVMsg));
            this._categoryPickVM = category.Item1;
            // The exchange list is supplied by an object holding this view model, so the picker
            // can rebuild it from the current state. The same holds for the period picker below.
            var exchange = ModelCommonUtil.updatablePickSub<string>(new Trading.Orders.RankingFunctions.GetExchanges { @this = this }, new Trading.Orders.RankingFunctions.ZeroProvider(), new Trading.Orders.RankingFunctions.PickSetToVMSelectAlt(this.postVMsg));
            this._exchangePickSub = exchange.Item1;
            this._exchangePickVM = new ModelCommonUtil.OPTBtnVM(exchange.Item2, exchange.Item3);
            var targetday = ModelCommonUtil.updatablePickSub<string>(new Trading.Orders.RankingFunctions.GetTargetDays { @this = this }, new Trading.Orders.RankingFunctions.ZeroProvider2(), new Trading.Orders.RankingFunctions.PickSetToVMSelectAlt2(this.postVMsg));
            this._targetdayPickSub = targetday.Item1;
            this._targetdayPickVM = new ModelCommonUtil.OPTBtnVM(targetday.Item2, targetday.Item3);
            // Category picks go to CategoryPickedHandler; the next two subscriptions send exchange
            // and period changes to their own handlers.
            var d1 = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(new Trading.Orders.RankingFunctions.CategoryPickSubscriber(category.Item2), new Trading.Orders.RankingFunctions.CategoryPickUnsubscriber(category.Item2), new Trading.Orders.RankingFunctions.HandlerFactory()),
                new Trading.Orders.RankingFunctions.CategoryPickedHandler { @this = this });
            var d2 = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(new Trading.Orders.RankingFunctions.EventTargetSubscriber(this._exchangePickSub), new Trading.Orders.RankingFunctions.EventTargetUnsubscriber(this._exchangePickSub), new Trading.Orders.RankingFunctions.HandlerFactory2()),
                new Trading.Orders.RankingFunctions.ExchangeChangedHandler { @this = this });
            var d3 = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(new Trading.Orders.RankingFunctions.EventTargetSubscriber2(this._targetdayPickSub), new Trading.Orders.RankingFunctions.EventTargetUnsubscriber2(this._targetdayPickSub), new Trading.Orders.RankingFunctions.HandlerFactory3()),
                new Trading.Orders.RankingFunctions.TargetdayChangedHandler { @this = this });
            FSharpFunc<User, Unit> onUser = new Trading.Orders.RankingFunctions.UserCanUseSetter(FSharpFunc<bool, Unit>.FromConverter(v => { setProp(this._canUse, "CanUse", v); return null; }), loggedIn);
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new Trading.Orders.RankingFunctions.MainThreadInvoker();
            // Each user change is passed through onMain to onUser, which sets CanUse through
            // setProp.
            var d4 = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<User>(lMgr.CurrentUserOb, FSharpFunc<User, Unit>.FromConverter(u => onMain.Invoke(FSharpFunc<Unit, Unit>.FromConverter(_ => onUser.Invoke(u)))));
            // All four subscriptions are released together by Dispose.
            this.resources = System.Reactive.Disposables.StableCompositeDisposable.Create(d1, d2, d3, d4);
        }

        #region public method
        public bool CanUse{
            get{
                return _canUse.contents;
            }
        }

        public ModelCommonUtil.OPTBtnVM CategoryPickVM{
            get{
                return _categoryPickVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM ExchangePickVM{
            get{
                return _exchangePickVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM TargetDayPickVM{
            get{
                return _targetdayPickVM;
            }
        }

        public BaseDef.SecT SecurityType{
            get{
                return secT;
            }
        }

        /// <summary>
        /// Finds the first rank row whose category and exchange both match by ordinal comparison.
        /// ListModule.Find throws when nothing matches, and any exception is turned into null
        /// (None). For example, with ranks [("A","T","r1")], ("A","T") gives Some of that row, and
        /// ("A","N") gives null.
        /// </summary>
        public FSharpOption<Tuple<string, string, string>> GetRankingType(string category,string exchange)
        {
            FSharpOption<Tuple<string, string, string>> result;
            try
            {
                result = FSharpOption<Tuple<string, string, string>>.Some(ListModule.Find(FSharpFunc<Tuple<string, string, string>, bool>.FromConverter((Tuple<string, string, string> rank) =>
                {
                    string item = rank.Item1;
                    string item2 = rank.Item2;
                    return string.Equals(item, category) && string.Equals(item2, exchange);
                }), ranks));
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        public event Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>> OnPicked{
            add{
                _eventPicked.Publish.AddHandler(value);
            }
            remove{
                _eventPicked.Publish.RemoveHandler(value);
            }
        }

        /// <summary>
        /// Each activation starts the request again through Request3.
        /// </summary>
        public override void OnActivate()
        {
            Request3();
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        /// <summary>
        /// Must be called after _rankingType, _dayCount or _category changes, since reqParam is
        /// built only from these fields and _reqTake. It also initialises the loading view model.
        /// </summary>
        public void UpdateReqParam()
        {
            RankingViewModelBase _this = this;
            reqParam = RankingUtil.reqParamFormat(_rankingType, _reqTake, _dayCount, _category);
            _this.LoadingVM.Init();
        }

        /// <summary>
        /// Reads the Symbol, Name and Exchange of the row. For the "業種別指数" category it opens an
        /// Index detail at Tse as a popup. For every other category it pushes a detail for secT at
        /// the row's exchange.
        /// </summary>
        public void ToDetailView(KVOwner kvOwner)
        {
            string item = (kvOwner as IKVOwner).KeyValues["Symbol"];
            string item2 = kvOwner.KeyValues["Name"];
            string symbolCode = ModelCommonUtil.kvSymbolCode(kvOwner);
            if (string.Equals(_category, "業種別指数"))
            {
                postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(navUtil.getSymbolDetailVM.Invoke(BaseDef.SecT.Index, item, BaseDef.ExchangeCode.Tse, item2, null)));
            }
            else
            {
                postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(navUtil.getSymbolDetailVM.Invoke(secT, item, ModelCommonUtil.sToEx((kvOwner as IKVOwner).KeyValues["Exchange"]), item2, null)));
            }
        }

        public void OnTapF(KVOwner kvOwner)
        {
            string item = (kvOwner as IKVOwner).KeyValues["Symbol"];
            string symbolCode = ModelCommonUtil.kvSymbolCode(kvOwner);
            BaseDef.ExchangeCode item2 = ModelCommonUtil.sToEx((kvOwner as IKVOwner).KeyValues["Exchange"]);
            string item3 = kvOwner.KeyValues["Name"];
            // InvokeFast passes both curried arguments of onTapHandler in a single call.
            FSharpFunc<string, Tuple<RankingViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>>.InvokeFast(onTapHandler, _category, new Tuple<RankingViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>(this, secT, item, symbolCode, item2, item3));
        }
        #endregion
        #region 拡張メソッド・プロパティ

        #region public
        public string Category
        {
            get
            {
                return _category;
            }
        }

        public string Exchange
        {
            get
            {
                return _exchange;
            }
        }

        public CommonUtil.Subject<string> CategorySub
        {
            get
            {
                return _categorySub;
            }
        }

        public Items.ObservableItems<KVOwner> Items
        {
            get
            {
                return _items;
            }
        }

        public bool NothingVisible{
            get{
                return _nothingVisible.contents;
            }
        }
        #endregion
        #region internal
        /// <summary>
        /// Returns the distinct exchanges of the rows whose category is ca, in the order they first
        /// appear, each as a pair (exchange, exchange). For example, rows (A,T),(A,N),(A,T),(B,T)
        /// with ca = A give [(T,T),(N,N)]. An unknown ca gives an empty list.
        /// </summary>
        internal FSharpList<Tuple<string, string>> getExchanges(string ca)
        {
            return SeqModule.ToList(SeqModule.Map(FSharpFunc<string, Tuple<string, string>>.FromConverter((string ex) => new Tuple<string, string>(ex, ex)), SeqModule.Distinct(SeqModule.Map(FSharpFunc<Tuple<string, string, string>, string>.FromConverter((Tuple<string, string, string> tup) => tup.Item2), SeqModule.Filter(FSharpFunc<Tuple<string, string, string>, bool>.FromConverter((Tuple<string, string, string> tup) => string.Equals(tup.Item1, ca)), ranks)))));
        }

        /// <summary>
        /// For the six listed categories it returns a new one-entry list of ("当日","0"). Any other
        /// category gets the targetdays field, which the constructor also sets to that same single
        /// entry.
        /// </summary>
        internal FSharpList<Tuple<string, string>> getTargetDays(string ca)
        {
            if (!string.Equals(ca, "信用売残増"))
            {
                if (!string.Equals(ca, "信用売残減"))
                {
                    if (!string.Equals(ca, "信用買残増"))
                    {
                        if (!string.Equals(ca, "信用買残減"))
                        {
                            if (!string.Equals(ca, "信用高倍率"))
                            {
                                if (!string.Equals(ca, "信用低倍率"))
                                {
                                    return targetdays;
                                }
                            }
                        }
                    }
                }
            }
            return FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("当日", "0"), FSharpList<Tuple<string, string>>.Empty);
        }

        /// <summary>
        /// A non-zero TotalCount fills ResultList with the custom key values, copies it into Items
        /// and fires Items' change event. NothingVisible is then set to true only if the list came
        /// out empty. A zero TotalCount sets NothingVisible, clears ResultList and leaves Items as
        /// it was.
        /// </summary>
        internal void convF(JToken jt)
        {
            JObject obj = (JObject)jt;
            if ((int)obj["TotalCount"] != 0)
            {
                FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>> customKvs = new Trading.Orders.RankingFunctions.KeyToCtmKeyValues(this);
                this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(customKvs), MapModule.Empty<string, ICommand>(), true);
                Items.ObservableItems<KVOwner> items = _items;
                KVOwner[] array;
                ObservableCollection<KVOwner> observableCollection = this.@this.contents.ResultList;
                array = ArrayModule.OfSeq(observableCollection);
                items._items = array;
                items._itemsChgdEvt.Trigger(null);
                setNothingVisible.Invoke(this.@this.contents.ResultList.Count == 0);
            }
            else
            {
                setNothingVisible.Invoke(true);
                this.@this.contents.ResultList.Clear();
            }
        }

        internal void Request3()
        {
            // When Ranking is listed among the screens disabled on open, only account users start
            // a request. Otherwise, any user does.
            bool flag = Environment.disableOnOpenUserScreens.Contains("Ranking");
            User user = (MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr)) as CommonServices.ILoginMgr).CurrentUser;
            if (!flag || user is User.AccUser)
            {
                // Builds the request route with Kabushiki and "Ranking", whichever secT this view
                // model holds.
                string reqByCom = ModelCommonUtil.modReqBySecT.Invoke(BaseDef.SecT.Kabushiki, "Ranking");
                if (!string.Equals(reqParam, ""))
                {
                    // Polls the URL every 60000 ms (60 seconds), and each reply is handled by
                    // convF.
                    this.@this.contents.RequestWithUrl(RestUtil.QueryParam.NewQ(reqParam), FSharpFunc<JToken, Unit>.FromConverter((JToken jt) => { convF(jt); return null; }), PollingMode.NewURLPolling(60000), reqByCom, FSharpOption<bool>.Some(true));
                }
            }
        }

        /// <summary>
        /// Rebuilds reqParam from the fields, then requests; the category argument is not read.
        /// </summary>
        internal void request<T>(T category)
        {
            this.@this.contents.UpdateReqParam();
            Request3();
        }

        /// <summary>
        /// The stop flag is true only during the assignment, so handlers that run from this write
        /// can tell it came from code and not from the user.
        /// </summary>
        internal void setExchangePickSub(string value_0, string value_1)
        {
            Tuple<string, string> value = new Tuple<string, string>(value_0, value_1);
            isStopExchangeChangeEvent = true;
            _exchangePickSub.Value = value;
            isStopExchangeChangeEvent = false;
        }

        internal void setTargetdayPickSub(string value_0, string value_1)
        {
            Tuple<string, string> value = new Tuple<string, string>(value_0, value_1);
            isStopTargetdayChangeEvent = true;
            _targetdayPickSub.Value = value;
            isStopTargetdayChangeEvent = false;
        }

        void IDisposable.Dispose()
        {
            resources.Dispose();
        }
        #endregion
        /// <summary>
        /// Releases the same subscriptions as Dispose.
        /// </summary>
        internal void avoidOptimizeF()
        {
            resources.Dispose();
        }
        #endregion
    }
}
