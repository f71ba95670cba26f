/*
 * Runs a polling symbol list whose rows are keyed by Symbol and Exchange and filtered and ordered
 * by a saved DisplaySymbol selection. A change of the current user, pushed through onMain, drives
 * CanUse; OnActivate, Reload and OnSettingClose lead to StartRequest once shouldReq allows it.
 * StartRequest builds _reqParam and polling and calls Request. convF takes the full response: it
 * sets the server time, collects tickets, fills the rows through customSetKVList and raises
 * OnLoaded. convpF and convSAF merge later responses into the same rows. The _first flag separates
 * the first load (filtered, sorted, optionally kept as the selection) from later ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using Microsoft.FSharp.Linq;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using Trading.Orders;
namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class GeneralSymbolListVMBase : ListKVVM, IDisposable
    {
        internal FSharpFunc<Tuple<GeneralSymbolListVMBase, KVOwner>, Unit> _onTap;
        internal string apiName;
        internal FSharpRef<GeneralSymbolListVMBase> @this;
        internal IRefineSaveMgr reqSaveMgr;
        /// <summary>
        /// The saved selection; an empty array means no filtering or ordering (see displayFilter
        /// and displaySort) and an unfiltered request (see updateReqParam).
        /// </summary>
        internal DisplaySymbol[] _displaySymbols;
        internal FSharpRef<bool> _canUse;
        internal bool _isActive;
        internal bool _isUserHandled;
        internal FSharpEvent<DisplaySymbol[]> _onLoaded;
        /// <summary>
        /// Query string for the list request; rebuilt by updateReqParam at each StartRequest.
        /// </summary>
        internal string _reqParam;
        internal IEnumerable<Ticket> _tickets;
        /// <summary>
        /// True until the end of the first convF, which is also still inside the first
        /// customSetKVList call.
        /// </summary>
        internal bool _first;
        internal CommonUtil.Subject<bool> _openAcVis;
        internal CommonUtil.Subject<bool> _isEnabledSub;
        internal ModelCommonUtil.NeedLoginDelay _needLoginDelay;
        internal bool _useFsa;
        internal FSharpFunc<Tuple<JToken, IEnumerable<Tuple<string, string>>, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>, FSharpMap<string, ICommand>, bool>, Unit> _setKVFunc;
        internal string _seleSA;
        internal string _sele;
        internal bool _isFirstSetQp;
        internal bool _disable;
        internal IDisposable _disposable;
        /// <summary>
        /// Set to 1 as the constructor's last step; every member checks it and calls FailInit when
        /// it is below 1, as it stays after the protected constructor.
        /// </summary>
        internal int _initState;

        /// <summary>
        /// A list read from apiName (rows keyed by Symbol and Exchange), opened on the selection
        /// saved under apiName (none: empty); onTap runs with the tapped row. useFsa adds the
        /// symbol detail request (its fields seleSA) and polls with it; sele names the fields of
        /// the list request ("" asks for all); isFirstSetQp keeps the first load's rows as the
        /// selection. Requests start once the current user is known (CanUse: not an open user).
        /// </summary>
        public GeneralSymbolListVMBase(string apiName, FSharpFunc<Tuple<GeneralSymbolListVMBase, KVOwner>, Unit> onTap, bool useFsa, string sele, string seleSA, bool isFirstSetQp)
            : base(apiName, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", new[] { "Symbol", "Exchange" }) }))
        {
            this._onTap = onTap;
            this.apiName = apiName;
            // Members reach the base-class list methods through this reference, checked by
            // CheckThis.
            this.@this = new FSharpRef<GeneralSymbolListVMBase>(this);
            this.reqSaveMgr = MELSALIN.Services.resolve<IRefineSaveMgr>();
            FSharpOption<DisplaySymbol[]> saved = this.reqSaveMgr.Get<DisplaySymbol[]>(apiName);
            // With nothing saved the list starts unfiltered; onSettingClose writes back under the
            // same apiName key.
            this._displaySymbols = saved == null ? new DisplaySymbol[0] : saved.Value;
            this._canUse = new FSharpRef<bool>(false);
            this._isActive = false;
            this._isUserHandled = false;
            this._onLoaded = new FSharpEvent<DisplaySymbol[]>();
            this._reqParam = "";
            this._tickets = SeqModule.Empty<Ticket>();
            this._first = true;
            this._openAcVis = new CommonUtil.Subject<bool>(false);
            this._isEnabledSub = new CommonUtil.Subject<bool>(true);
            this._needLoginDelay = new ModelCommonUtil.NeedLoginDelay(this);
            this._useFsa = useFsa;
            this._setKVFunc = new SymbolListHelpers.CustomSetKVListInvoker { @this = this };
            this._seleSA = seleSA;
            this._sele = sele;
            this._isFirstSetQp = isFirstSetQp;
            this._disable = false;
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new SymbolListHelpers.MainThreadInvokerA();
            // CanUse is changed through setProp with its property name rather than by writing
            // _canUse directly.
            FSharpFunc<User, Unit> onUser = new SymbolListHelpers.UserChangedHandler { @this = this, setCanUse = FuncConvert.FromFunc<bool, Unit>(v => { setProp(this._canUse, "CanUse", v); return null; }) };
            CommonServices.ILoginMgr loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
            // Each user value from CurrentUserOb is wrapped and passed to onMain, which receives
            // the call to onUser; the subscription is ended in Dispose.
            this._disposable = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), loginMgr.CurrentUserOb);
            this._initState = 1;
        }

        /// <summary>Lists that have no constructor of their own yet; they stay uninitialised.</summary>
        protected GeneralSymbolListVMBase()
        {
        }

        public event FSharpHandler<DisplaySymbol[]> OnLoaded
        {
            add
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                this._onLoaded.Publish.AddHandler(value);
            }

            remove
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                this._onLoaded.Publish.RemoveHandler(value);
            }
        }

        public override void OnActivate()
        {
            GeneralSymbolListVMBase a = this;
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // _isActive must be set before shouldReq, which returns false while it is unset.
            this._isActive = true;

            // A request starts only when the list is active and _isUserHandled is true;
            // _isUserHandled starts false in the constructor.
            if (a.shouldReq())
            {
                this.StartRequest();
            }
            else
            {
            }
        }

        public override void OnDeactivate()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // Cleared before the base call so shouldReq refuses requests from then on.
            this._isActive = false;
            base.OnDeactivate();
        }

        public override void Reload()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // Unlike OnActivate, requests regardless of shouldReq.
            this.StartRequest();
        }

        public ModelCommonUtil.NeedLoginDelay NeedLoginDelay
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._needLoginDelay;
            }
        }

        public void OnSettingClose()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // Saves the selection and reactivates, which may request again with the new Symbol
            // list.
            this.onSettingClose();
        }

        public bool CanUse
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._canUse.contents;
            }
        }

        public DisplaySymbol[] DisplaySymbols
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._displaySymbols;
            }
            set
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                this._displaySymbols = value;
            }
        }

        public CommonUtil.Subject<bool> OpenAcVisSub
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._openAcVis;
            }
        }

        public CommonUtil.Subject<bool> IsEnabledSub
        {
            get
            {
                if (_initState < 1)
                {
                    IntrinsicFunctions.FailInit();
                }
                else
                {
                }

                return this._isEnabledSub;
            }
        }

        public void OnTap(KVOwner kv)
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // The tap handler receives both this list and the tapped row, so one handler can serve
            // several lists.
            this._onTap.Invoke(new Tuple<GeneralSymbolListVMBase, KVOwner>(this, kv));
        }

        void IDisposable.Dispose()
        {
            if (_initState < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // Ends the current-user subscription, then disposes the login-delay helper.
            this._disposable.Dispose();
            ((IDisposable)this._needLoginDelay).Dispose();
        }

        internal bool displayFilter(string symbol)
        {
            // An empty selection shows every symbol, except for the IndexSymbolList api: there
            // "1001" is shown and "2001" is hidden.
            bool a = this._displaySymbols.Length == 0;

            if (a && string.Equals(this.apiName, "IndexSymbolList"))
            {
                return symbol.StartsWith("1");
            }
            else
            {
            }

            if (a)
            {
                return true;
            }
            else
            {
            }

            // Takes the first saved entry the predicate built from symbol accepts; a symbol with
            // no entry is hidden, one with an entry shows only if its isDisplay is true.
            FSharpOption<DisplaySymbol> b = Microsoft.FSharp.Collections.ArrayModule.TryFind<DisplaySymbol>(new SymbolListHelpers.SymbolMatchPredicate(symbol), this._displaySymbols);

            if (b == null)
            {
                return false;
            }
            else
            {
            }

            FSharpOption<DisplaySymbol> c = b;
            return c.Value.isDisplay;
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal IEnumerable<a> displaySort<a>(FSharpFunc<a, string> getKeyF, IEnumerable<a> source)
        {
            // Orders source by the position of its key among the saved entries; with no saved
            // entries the order is unchanged.
            if (this._displaySymbols.Length > 0)
            {
                FSharpMap<string, int> b;
                DisplaySymbol[] c = this._displaySymbols;
                // Map from a key built from each saved entry to its index, e.g. entries [X, Y]
                // give X→0, Y→1.
                b = MapModule.OfSeq<string, int>(SeqModule.MapIndexed<DisplaySymbol, Tuple<string, int>>(new SymbolListHelpers.IndexedSymbolPairMapper(), c));

                return SeqModule.SortBy<a, int>(new SymbolListHelpers.KeyToIndexFunc<a>(getKeyF, b), source);
            }
            else
            {
            }

            return source;
        }

        internal void customSetKVList(JToken jt, IEnumerable<Tuple<string, string>> ctmKV, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt, FSharpMap<string, ICommand> key2Cmd, bool merge)
        {
            // The first load ignores ctmKV, key2ctmKVFOpt, key2Cmd and merge and rebuilds the
            // whole list from ResultList, filtered by displayFilter and sorted by displaySort;
            // later loads pass every argument on to SetKVList.
            if (this._first)
            {
                JArray a = (JArray)jt["ResultList"];
                IEnumerable<IEnumerable<Tuple<string, string>>> b = SeqModule.Map<JToken, IEnumerable<Tuple<string, string>>>(new SymbolListHelpers.JTokenToKeyValuesA(), a);
                IEnumerable<IEnumerable<Tuple<string, string>>> c = this.displaySort<IEnumerable<Tuple<string, string>>>(new SymbolListHelpers.ExtractSymbolValue(), SeqModule.Filter<IEnumerable<Tuple<string, string>>>(new SymbolListHelpers.SymbolDisplayFilter(this), b));

                IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents).SetKVLists(c, MapModule.Empty<string, ICommand>(), true);
            }
            else
            {
                IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents).SetKVList(jt, ctmKV, key2ctmKVFOpt, key2Cmd, merge);
            }
        }

        internal void setOpenAcVis()
        {
            // Only acts when useAcPrdType is set; then OpenAcVisSub and IsEnabledSub always get
            // opposite values, e.g. _disable false, as the constructor sets it, gives false and
            // true.
            if (Environment.useAcPrdType)
            {
                this._openAcVis.Value = this._disable;
                this._isEnabledSub.Value = !this._disable;
            }
            else
            {
            }
        }

        internal void convSAF(JToken jt)
        {
            JArray a = (JArray)jt["ResultList"];
            IEnumerable<IEnumerable<Tuple<string, string>>> b = SeqModule.Map<JToken, IEnumerable<Tuple<string, string>>>(new SymbolListHelpers.JTokenToKeyValuesB(), a);

            // Merges the detail rows into ResultList, matched on Symbol and Exchange as the base
            // constructor keys the list.
            IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents).UpdateKVLists<IEnumerable<Tuple<string, string>>>(b, "ResultList", null, Operators.CreateSequence<string>(ListModule.OfArray(new[] { "Symbol", "Exchange" }.ToArray())));
        }

        internal void convF(JToken jt)
        {
            GeneralSymbolListVMBase g = this;
            // Written under ServerTimeNoAutoUpd, while polling (convpF) writes plain ServerTime.
            IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents).SetKV(new JObject(), Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray(new[] { new Tuple<string, string>("ServerTimeNoAutoUpd", jt["ServerTime"].Value<string>()) }.ToArray())));

            GeneralSymbolListUtil.GeneralSymbolResponse[] a = JsonParseUtil.parse<GeneralSymbolListUtil.GeneralSymbolResponse[]>(GeneralSymbolListUtil.GeneralSymbolResponsesParser(new SymbolListHelpers.DisplayFilterAdapter(this)), jt);

            // Only flagged responses become tickets; the sequence is lazy, so the Length and
            // Distinct below each run over a again.
            this._tickets = SeqModule.Map<GeneralSymbolListUtil.GeneralSymbolResponse, Ticket>(new SymbolListHelpers.GeneralResponseToTicket(), SeqModule.Filter<GeneralSymbolListUtil.GeneralSymbolResponse>(new SymbolListHelpers.ResponseIsFlagged(), a));

            bool b = JsonParseUtil.parse<bool>(ModelCommonUtil.asDelayParser, jt);
            ModelCommonUtil.NeedLoginDelay c = this._needLoginDelay;
            // Passes the delay flag parsed from the same response to NeedLoginDelay.
            c._asDelaySub.Value = b;

            // Runs customSetKVList with merge true while _first is still set, so the first
            // response takes its rebuild branch.
            this._setKVFunc.Invoke(new Tuple<JToken, IEnumerable<Tuple<string, string>>, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>, FSharpMap<string, ICommand>, bool>(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true));

            // The detail request only runs with useFsa and at least one ticket; its query is the
            // distinct tickets joined by commas, then "&_select=" and seleSA.
            if (SeqModule.Length<Ticket>(this._tickets) != 0 && this._useFsa)
            {
                string d = "&_select=" + this._seleSA;
                RestUtil.reqSA("SymbolDetailListAll", "Symbols=" + string.Join(",", SeqModule.Distinct<Ticket>(this._tickets)) + d, new SymbolListHelpers.ConvSAFHandler(this), new SymbolListHelpers.UnitIdentity());
            }
            else
            {
            }

            IEnumerable<DisplaySymbol> e = SeqModule.Map<GeneralSymbolListUtil.GeneralSymbolResponse, DisplaySymbol>(new SymbolListHelpers.ResponseToDisplaySymbol(), a);

            if (this._first)
            {
                // On the first load the array is sorted by the saved selection before OnLoaded;
                // later loads raise it in response order.
                DisplaySymbol[] f = SeqModule.ToArray<DisplaySymbol>(g.displaySort<DisplaySymbol>(new SymbolListHelpers.DisplaySymbolToName(), e));
                this._onLoaded.Trigger(f);

                if (this._isFirstSetQp)
                {
                    // With isFirstSetQp the first result replaces the selection, so later requests
                    // ask for just these symbols.
                    this._displaySymbols = f;
                }
                else
                {
                }
            }
            else
            {
                this._onLoaded.Trigger(SeqModule.ToArray<DisplaySymbol>(e));
            }

            // Cleared last, after customSetKVList and the first OnLoaded have used it.
            this._first = false;
        }

        internal void convpF(JToken jt)
        {
            IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents).SetKV(new JObject(), Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray(new[] { new Tuple<string, string>("ServerTime", jt["ServerTime"].Value<string>()) }.ToArray())));

            JArray a = (JArray)jt["ResultList"];
            // Polled rows are merged into ResultList by Symbol and Exchange rather than replacing
            // it.
            IEnumerable<IEnumerable<Tuple<string, string>>> b = SeqModule.Map<JToken, IEnumerable<Tuple<string, string>>>(new SymbolListHelpers.SymbolEntriesFromJson(), a);

            IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents).UpdateKVLists<IEnumerable<Tuple<string, string>>>(b, "ResultList", null, Operators.CreateSequence<string>(ListModule.OfArray(new[] { "Symbol", "Exchange" }.ToArray())));
        }

        internal void updateReqParam()
        {
            // The Symbol filter is used only after the first load and with a non-empty selection;
            // e.g. chosen codes A and B give "Symbol=A,B".
            if (this._displaySymbols.Length != 0 && !this._first)
            {
                IEnumerable<string> b = ArrayModule.Choose<DisplaySymbol, string>(new SymbolListHelpers.DisplayedSymbolOption(), this._displaySymbols);
                string a = string.Join(",", b);
                this._reqParam = string.Format("Symbol={0}", a);
            }
            else
            {
                // An empty parameter requests the whole list, as on the first load.
                this._reqParam = "";
            }

            if (string.IsNullOrEmpty(this._sele))
            {
                return;
            }
            else
            {
            }

            // Appended even when _reqParam is empty, e.g. sele "X" on the first load gives
            // "&_select=X", and later "Symbol=A,B&_select=X".
            this._reqParam = this._reqParam + "&_select=" + this._sele;
        }

        internal bool shouldReq()
        {
            if (this._isActive)
            {
                // Both the active flag and the user flag must be true.
                return this._isUserHandled;
            }
            else
            {
            }

            return false;
        }

        internal void StartRequest()
        {
            GeneralSymbolListVMBase c = this;
            // Both steps run before Request, so the request and polling use the current _reqParam
            // and enable state.
            c.setOpenAcVis();
            c.updateReqParam();

            PollingMode b;
            // useFsa chooses QutPolling, otherwise QutPollingEx; both pass 1000 and a query built
            // on this.
            if (this._useFsa)
            {
                b = PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQF(new SymbolListHelpers.TicketListDescriptionA(this)), new SymbolListHelpers.ConvpFHandlerA(this));
            }
            else
            {
                b = PollingMode.NewQutPollingEx(1000, RestUtil.QueryParam.NewQF(new SymbolListHelpers.TicketListDescriptionB(this)), new SymbolListHelpers.ConvpFHandlerB(this));
            }

            PollingMode a = b;
            // The full response goes to a handler built on this, and polling runs under mode a.
            IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents).Request(RestUtil.QueryParam.NewQ(this._reqParam), new SymbolListHelpers.ConvFHandler(this), a, null);
        }

        internal void avoidOptimizeF()
        {
            // Also ends the current-user subscription, as Dispose does.
            this._disposable.Dispose();
        }

        internal void onSettingClose()
        {
            // Stored under apiName, the key the constructor reads back.
            this.reqSaveMgr.Set<DisplaySymbol[]>(this.apiName, this._displaySymbols);
            ((ViewModelBase)IntrinsicFunctions.CheckThis<GeneralSymbolListVMBase>(this.@this.contents)).OnActivate();
        }
    }
}
