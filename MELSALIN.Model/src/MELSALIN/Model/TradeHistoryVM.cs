/*
 * Lists the trade history filtered by commodity, trade kind, a delivery date range and an optional
 * symbol search, and lets the user change those filters in a separate refine panel.
 * TradeHistoryRefineVM holds the panel's pickers and dates, takes a snapshot so that a cancel can
 * restore it, and raises RefineExecEvt with a THRefineExecMsg. TradeHistoryVM receives that
 * message, keeps it as _cond, builds a query string from it and the search word, and calls
 * Request. The response goes through convF, which fills ResultList and updates the count,
 * over-limit and empty-list subjects. The list is reloaded whenever the view is activated, and a
 * user change is handled on the main thread.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
    /// <summary>
    /// The refine conditions of the trade history (取引報告書) list: commodity, trade kind and the
    /// delivery days from/to.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class THRefineExecMsg
    {
        /// <summary>
        /// Holds the code part (Item2) of the picked commodity pair, not its label; an empty string
        /// means no filter.
        /// </summary>
        internal readonly string commodity;
        /// <summary>
        /// Holds the code part of the picked trade kind; an empty string means no filter.
        /// </summary>
        internal readonly string tradeType;
        internal readonly DateTime dayFrom;
        internal readonly DateTime dayTo;

        public THRefineExecMsg(string commodity, string tradeType, DateTime dayFrom, DateTime dayTo)
        {
            this.commodity = commodity;
            this.tradeType = tradeType;
            this.dayFrom = dayFrom;
            this.dayTo = dayTo;
        }

        public string Commodity => commodity;
        public string TradeType => tradeType;
        public DateTime DayFrom => dayFrom;
        public DateTime DayTo => dayTo;
    }

    /// <summary>
    /// The refine panel. "決定" closes the panel, reports the conditions and keeps them; "キャンセル"
    /// closes it and puts back the conditions last kept.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class TradeHistoryRefineVM : ViewModelBase
    {
        internal FSharpRef<TradeHistoryRefineVM> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal ModelCommonUtil.OPTBtnVM _cmdyPickBtn;
        internal CommonUtil.Subject<Tuple<string, string>> _cmdySub;
        internal ModelCommonUtil.OPTBtnVM _ttPickBtn;
        internal CommonUtil.Subject<Tuple<string, string>> _ttSub;
        internal DateTime _dayFrom;
        internal DateTime _dayTo;
        internal Tuple<Tuple<string, string>, Tuple<string, string>, DateTime, DateTime> _stored;
        internal FSharpEvent<THRefineExecMsg> _evtRefineExec;
        internal ICommand _refineExecCmd;
        internal ICommand _refineCancelCmd;

        public TradeHistoryRefineVM(FSharpList<Tuple<string, string>> cmdyItems, FSharpList<Tuple<string, string>> ttItems, DateTime dayFrom, DateTime dayTo)
        {
            // The ref cell is created empty and filled on the next line, so closures given the
            // cell reach this instance.
            this.@this = new FSharpRef<TradeHistoryRefineVM>(null);
            this.@this.contents = this;
            this.postVMsg = new TradeHistoryClosures.RefineViewMessageForwarder(this);
            // The factory takes the items, a label function and start index 0, and returns the
            // button and the subject holding the picked pair.
            var cmdy = new ModelCommonUtil.OptionButtonFactory<string>(cmdyItems, new TradeHistoryClosures.IdentityString(), 0, null)
                .Invoke(new TradeHistoryClosures.PickSetToSelectMessage(this.postVMsg));
            this._cmdyPickBtn = cmdy.Item1;
            this._cmdySub = cmdy.Item2;
            var tt = new ModelCommonUtil.OptionButtonFactory<string>(ttItems, new TradeHistoryClosures.PassThroughString(), 0, null)
                .Invoke(new TradeHistoryClosures.PickSetSelectForwarder(this.postVMsg));
            this._ttPickBtn = tt.Item1;
            this._ttSub = tt.Item2;
            this._dayFrom = dayFrom;
            this._dayTo = dayTo;
            this._evtRefineExec = new FSharpEvent<THRefineExecMsg>();
            // The snapshot is taken only after both subjects and both dates are set, so a cancel
            // before any confirm returns to the initial conditions.
            this.storeState();
            // The confirm and cancel handlers get this instance and postVMsg so that they can
            // close the panel.
            this._refineExecCmd = VmUtil.toEverCmd(new TradeHistoryClosures.RefineExecutedHandler { @this = this, this0 = this.@this, postVMsg = this.postVMsg });
            this._refineCancelCmd = VmUtil.toEverCmd(new TradeHistoryClosures.RefineCancelledHandler { @this = this, postVMsg = this.postVMsg });
        }

        public ModelCommonUtil.OPTBtnVM CmdyPickBtn => _cmdyPickBtn;
        public ModelCommonUtil.OPTBtnVM TTPickBtn => _ttPickBtn;

        public DateTime DayFrom
        {
            get { return _dayFrom; }
            // The setter raises PropertyChanged, so the date pickers follow a value set in code.
            set { _dayFrom = value; RaisePropertyChanged("DayFrom"); }
        }

        public DateTime DayTo
        {
            get { return _dayTo; }
            set { _dayTo = value; RaisePropertyChanged("DayTo"); }
        }

        public ICommand RefineExecCmd => _refineExecCmd;
        public ICommand RefineCancelCmd => _refineCancelCmd;

        public IEvent<FSharpHandler<THRefineExecMsg>, THRefineExecMsg> RefineExecEvt => _evtRefineExec.Publish;

        /// <summary>The conditions now shown on the panel.</summary>
        public THRefineExecMsg CurrentCond => new THRefineExecMsg(_cmdySub.Value.Item2, _ttSub.Value.Item2, _dayFrom, _dayTo);

        public void OnRefineExecEvt()
        {
            _evtRefineExec.Trigger(CurrentCond);
        }

        /// <summary>
        /// Whole pairs are saved rather than codes only, so a restore selects the same item, label
        /// included.
        /// </summary>
        internal void storeState()
        {
            _stored = new Tuple<Tuple<string, string>, Tuple<string, string>, DateTime, DateTime>(_cmdySub.Value, _ttSub.Value, _dayFrom, _dayTo);
        }

        internal void restoreState()
        {
            _cmdySub.Value = _stored.Item1;
            _ttSub.Value = _stored.Item2;
            // Goes through the property setters, not the fields, so the view is told that the
            // dates changed back.
            DayFrom = _stored.Item3;
            DayTo = _stored.Item4;
        }
    }

    /// <summary>
    /// The trade history list: the reports of the refine conditions and the searched symbol, at
    /// most Take of them; IsOverSub tells that the server had more.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class TradeHistoryVM : ListKVVM
    {
        /// <summary>Commodities to refine by: all, or one security type (SecT codes).</summary>
        internal static readonly FSharpList<Tuple<string, string>> cmdyItems = ListModule.OfArray(new[] {
            new Tuple<string, string>("すべて", ""),
            new Tuple<string, string>("株式", "1"),
            new Tuple<string, string>("先物", "101,107,121,901,907"),
            new Tuple<string, string>("オプション", "103,109"),
        });

        /// <summary>Trade kinds to refine by: all, buy, sell (Side codes).</summary>
        internal static readonly FSharpList<Tuple<string, string>> ttItems = ListModule.OfArray(new[] {
            new Tuple<string, string>("すべて", ""),
            new Tuple<string, string>("買", "2"),
            new Tuple<string, string>("売", "1"),
        });

        /// <summary>
        /// It is used with the invariant culture, so '/' stays a literal slash and is not replaced
        /// by a culture's date separator.
        /// </summary>
        internal const string dayFormat = "yyyy/MM/dd";

        /// <summary>
        /// Hides the base member of the same name with a cell typed to this class.
        /// </summary>
        internal new FSharpRef<TradeHistoryVM> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal TradeHistoryRefineVM _refineVM;
        internal THRefineExecMsg _cond;
        internal string _searchWord;
        internal int _take;
        internal CommonUtil.Subject<bool> _isOver;
        internal CommonUtil.Subject<int> _resultCount;
        internal CommonUtil.Subject<bool> _nothingVis;
        internal IDisposable _userD;

        public TradeHistoryVM() : base("TradeHistory", MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
            // The cell is filled right after it is created, as in the refine panel, so the
            // closures built below can reach this instance.
            this.@this = new FSharpRef<TradeHistoryVM>(null);
            this.@this.contents = this;
            this.postVMsg = new TradeHistoryClosures.TradeHistoryMessageForwarder(this);
            DateTime today = DateTime.Today;
            // Starts the panel on the range from one month before today to today, with the first
            // item of each list picked.
            this._refineVM = new TradeHistoryRefineVM(cmdyItems, ttItems, today.AddMonths(-1), today);
            this._refineVM.RefineExecEvt.AddHandler(new FSharpHandler<THRefineExecMsg>((s, msg) => new TradeHistoryClosures.RefineExecEventRelay { @this = this }.Invoke(msg)));
            // Taken from the panel so that the first query matches what the panel shows: no
            // commodity or side filter, over the default range.
            this._cond = this._refineVM.CurrentCond;
            this._searchWord = "";
            // The row limit sent as _take, and also the count at which convF sets the over-limit
            // flag.
            this._take = 200;
            this._isOver = new CommonUtil.Subject<bool>(false);
            this._resultCount = new CommonUtil.Subject<int>(0);
            this._nothingVis = new CommonUtil.Subject<bool>(false);
            var loginMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
            FSharpFunc<User, Unit> onUser = new TradeHistoryClosures.UserChangedResetHandler { @this = this };
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new TradeHistoryClosures.MainThreadInvoker();
            // A user change is handed to MainThreadInvoker, so the reset handler runs on the main
            // thread; the subscription is kept in _userD.
            this._userD = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), loginMgr.CurrentUserOb);
        }

        public override void OnActivate()
        {
            // Every activation clears the list and loads it again with the current conditions.
            this.RequestData(false);
        }

        public override bool HaveToLogin()
        {
            return true;
        }

        /// <summary>
        /// The getter builds a new command each time it is read.
        /// </summary>
        public ICommand RefineViewShowCmd => VmUtil.toEverCmd(new TradeHistoryClosures.RefineViewShowHandler { @this = this });
        public ICommand SearchCmd => VmUtil.toEverCmd(new TradeHistoryClosures.RequestReloadHandler { @this = this });

        public string SearchWord
        {
            get { return _searchWord; }
            // Null is stored as "", so query() needs to check only for the empty string.
            set { _searchWord = value ?? ""; RaisePropertyChanged("SearchWord"); }
        }

        public int Take => _take;
        public CommonUtil.Subject<bool> IsOverSub => _isOver;
        public CommonUtil.Subject<int> ResultCountSub => _resultCount;
        public CommonUtil.Subject<bool> NothingVisSub => _nothingVis;

        /// <summary>
        /// The query of the current conditions: delivery days, then commodity, trade kind and
        /// symbol when given, then the row limit.
        /// </summary>
        internal string query()
        {
            // A curried printf with three %s slots, filled in turn by the from date, the to date
            // and the row limit.
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> f = new TradeHistoryClosures.CurriedStringWrapperBase(
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("DayFrom=%s&DayTo=%s&_take=%s")));
            // With the default filters and no search word, the result is only
            // "DayFrom=…&DayTo=…&_take=200".
            string q = f.Invoke(_cond.dayFrom.ToString(dayFormat, CultureInfo.InvariantCulture)).Invoke(_cond.dayTo.ToString(dayFormat, CultureInfo.InvariantCulture)).Invoke(_take.ToString());
            if (_cond.commodity != "")
                q += "&SecurityType=" + _cond.commodity;
            if (_cond.tradeType != "")
                q += "&Side=" + _cond.tradeType;
            // Only the search word is escaped: "A B" becomes "&Symbol=A%20B". Stock plus that word
            // adds "&SecurityType=1&Symbol=A%20B".
            if (_searchWord != "")
                q += "&Symbol=" + Uri.EscapeDataString(_searchWord);
            return q;
        }

        /// <summary>Clears the list and asks again; merge keeps the rows already shown.</summary>
        public void RequestData(bool merge)
        {
            // If merge is false the list is emptied before the request; if true the rows already
            // shown stay.
            if (!merge)
            {
                this.@this.contents.ResultList.Clear();
            }
            // A single request with no polling; the returned token goes to JTokenConvertHandler.
            this.@this.contents.Request(RestUtil.QueryParam.NewQ(query()), new TradeHistoryClosures.JTokenConvertHandler { @this = this }, PollingMode.NoPolling, null);
        }

        internal void refineViewShow()
        {
            // Shows the refine panel as an overlay, placed with a BottomOverwrapVM.
            this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(_refineVM, new BottomOverwrapVM()));
        }

        internal void _evtRefineExec(THRefineExecMsg msg)
        {
            // Takes the new conditions as they are and reloads from scratch; the search word is
            // kept.
            this._cond = msg;
            this.RequestData(false);
        }

        internal void convF(JToken jt)
        {
            // Fills ResultList from the token with no extra columns or commands, and the rest of
            // this method then reads the count back from it.
            this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), false);
            int cnt = this.@this.contents.ResultList.Count;
            this._resultCount.Value = cnt;
            // Set when the count reaches the limit: with the default limit, 200 rows set it and
            // 199 rows do not.
            this._isOver.Value = cnt >= _take;
            // Drives the empty-list message, shown only when no rows came back.
            this._nothingVis.Value = cnt == 0;
        }
    }
}
