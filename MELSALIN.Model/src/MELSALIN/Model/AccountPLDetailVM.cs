/*
 * Drives the account profit-and-loss detail screen. A span picker, a year picker and a month
 * picker each feed a subject, and changes on those subjects are routed to handlers that hold this
 * view model; a login-manager stream, filtered to non-account users, goes to one more handler.
 * Every request goes through _req, which builds its query either from the picked year and month or
 * from the picked span. The JSON reply lands in convF, which fills the total strings, the
 * key-value result list and the empty flag. The four subscriptions are kept together in one
 * disposable.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

using MELSALIN.Common;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Unit = Microsoft.FSharp.Core.Unit;
using ModelCommonUtil = MELSALIN.Model.ModelCommonUtil;

namespace MELSALIN.Model
{
    [Serializable]
    public class AccountPLDetailVM : ListKVVM
    {
        /// <summary>
        /// Reference cell around this instance; convF and _req reach the ListKVVM members
        /// SetKVList, ResultList and Request through its contents.
        /// </summary>
        FSharpRef<AccountPLDetailVM> @this;

        #region 履歴内容
        //硬直を防止する為、表示するものは出来るだけ文字列にする
        CommonUtil.Subject<bool>    _nothingVisible;
        /// <summary>
        /// Totals from the reply, kept exactly as the server's strings; each starts empty until the
        /// first reply arrives.
        /// </summary>
        CommonUtil.Subject<string>  _totalQty;
        CommonUtil.Subject<string>  _totalCapitalGain;
        /// <summary>
        /// Filled from the reply key TotalAcquisitionValue, and _totalTransfer below from
        /// TotalTransferValue, so the keys differ from the field names.
        /// </summary>
        CommonUtil.Subject<string>  _totalAcquisition;
        CommonUtil.Subject<string>  _totalTransfer;
        #endregion

        #region グラフ用

        /// <summary>
        /// Month items for the month picker, newest first; setMonthList replaces the whole list.
        /// </summary>
        internal FSharpList<Tuple<string, int>> _monthPickItems;

        //年フィルタ年月フィルタフラグ
        protected bool _isYearMonthFilter = false;

        #endregion

        #region 年
        /// <summary>
        /// Picked year as (caption, year); _req reads Item2 when the year-month filter is on.
        /// </summary>
        internal CommonUtil.Subject<Tuple<string, int>>  _yearPickSub;
        ModelCommonUtil.OPTBtnVM                _yearPickBtn;
        #endregion


        #region 月
        /// <summary>
        /// Picked month as (caption, month), read by _req together with the year.
        /// </summary>
        internal CommonUtil.Subject<Tuple<string, int>>  _monthPickSub;
        ModelCommonUtil.OPTBtnVM                _monthPickBtn;
        #endregion

        #region スパン
        /// <summary>
        /// Picked span; _req sends its enum value as DayBefore when the year-month filter is off.
        /// </summary>
        CommonUtil.Subject<Tuple<string, SpanType>>  _spanPickSub;
        ModelCommonUtil.OPTBtnVM                _spanPickBtn;
        #endregion

        #region 初期化中か否か
        internal bool isIniting = false;
        #endregion


        #region IDisposable
        // Disposable subscribing members
        IDisposable subscription;
        #endregion


        #region 初期化
        /// <summary>
        /// The report of the span picked in the span picker (initSpanOpt, else the first span);
        /// the year picker offers this year and last year, the month picker the months of the
        /// picked year up to now. Picking a span, year or month requests again; a user who is not
        /// an account user resets the pickers to this month.
        /// </summary>
        public AccountPLDetailVM(FSharpOption<SpanType> initSpanOpt)
            : base("AccountPLDetail", MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
            // Created before anything else so it is ready by the time convF or _req runs.
            @this = new FSharpRef<AccountPLDetailVM>(this);
            var postVMsg = new Trading.Orders.AccountPLParsers.DetailPostVMsgHandler(this);
            _nothingVisible = new CommonUtil.Subject<bool>(false);
            _totalQty = new CommonUtil.Subject<string>("");
            _totalCapitalGain = new CommonUtil.Subject<string>("");
            _totalAcquisition = new CommonUtil.Subject<string>("");
            _totalTransfer = new CommonUtil.Subject<string>("");
            // One clock reading feeds both the year list and the month list, so the two agree.
            var now = DateTime.Now;
            // Offers the current year, then the previous one; index 0 passed below makes the
            // current year the initial pick.
            var years = ListModule.OfArray(new[] { toYearPickBtnItem(now.Year), toYearPickBtnItem(now.Year - 1) });
            var year = new ModelCommonUtil.OptionButtonFactory<int>(years, new Trading.Orders.AccountPLParsers.IdentityString(), 0, null)
                .Invoke(new Trading.Orders.AccountPLParsers.PickSetForwarder(postVMsg));
            _yearPickBtn = year.Item1;
            _yearPickSub = year.Item2;
            // Fills _monthPickItems with months 1 to the current month before the month picker is
            // built from a getter that is handed this view model.
            setMonthList(now.Month);
            // Unlike the year and span pickers, the month picker comes from updatablePickSub;
            // Item1 of the result is the subject, and Item2 and Item3 make its button.
            var month = ModelCommonUtil.updatablePickSub<int>(new Trading.Orders.AccountPLParsers.MonthPickItemsGetter { viewModel = this }, new Trading.Orders.AccountPLParsers.ZeroProvider(), new Trading.Orders.AccountPLParsers.PickSetSelectForwarder(postVMsg));
            _monthPickSub = month.Item1;
            _monthPickBtn = new ModelCommonUtil.OPTBtnVM(month.Item2, month.Item3);
            // The spans with their captions (SpanType's order, from 1).
            var captions = new[] { "前日", "1週間", "今月", "先月", "今年", "昨年" };
            // Pairs each span with its caption: a span whose value is n takes captions[n-1].
            var spans = ListModule.OfArray(new[] { SpanType.PrevDay, SpanType.Week, SpanType.Month, SpanType.LastMonth, SpanType.ThisYear, SpanType.LastYear }.Select(v => new Tuple<string, SpanType>(captions[(int)v - 1], v)).ToArray());
            // A null initSpanOpt (F# None) leaves index 0, PrevDay, as the initial pick; otherwise
            // it is wrapped with the same caption the list uses, so it matches an offered item.
            var span = new ModelCommonUtil.OptionButtonFactory<SpanType>(spans, new Trading.Orders.AccountPLParsers.PassThroughString(), 0, initSpanOpt == null ? null : FSharpOption<Tuple<string, SpanType>>.Some(new Tuple<string, SpanType>(captions[(int)initSpanOpt.Value - 1], initSpanOpt.Value)))
                .Invoke(new Trading.Orders.AccountPLParsers.PickSetSelectionRelay(postVMsg));
            _spanPickBtn = span.Item1;
            _spanPickSub = span.Item2;
            // The span, year and month subjects are each wrapped as an F# event from their own
            // add, remove and handler-factory objects, then subscribed with a handler that holds
            // this view model.
            var onSpan = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, SpanType>>, Tuple<string, SpanType>>(new Trading.Orders.AccountPLParsers.SpanSubscriber(_spanPickSub), new Trading.Orders.AccountPLParsers.SpanUnsubscriber(_spanPickSub), new Trading.Orders.AccountPLParsers.SpanHandlerFactory()),
                new Trading.Orders.AccountPLParsers.RequestOnSpanChanged { viewModel = this });
            var onYear = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, int>>, Tuple<string, int>>(new Trading.Orders.AccountPLParsers.MonthSubscriber(_yearPickSub), new Trading.Orders.AccountPLParsers.MonthUnsubscriber(_yearPickSub), new Trading.Orders.AccountPLParsers.MonthHandlerFactory()),
                new Trading.Orders.AccountPLParsers.MonthChangedHandler { viewModel = this });
            var onMonth = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, int>>, Tuple<string, int>>(new Trading.Orders.AccountPLParsers.RequestSubscriber(_monthPickSub), new Trading.Orders.AccountPLParsers.RequestUnsubscriber(_monthPickSub), new Trading.Orders.AccountPLParsers.RequestHandlerFactory()),
                new Trading.Orders.AccountPLParsers.MonthRequestHandler { viewModel = this });
            // The login manager is resolved by type from the service locator; a failed resolution
            // or cast throws here, during construction.
            var lMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
            // Only users that NonAccUserFilter lets through reach InitializeHandler.
            var onUser = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Control.ObservableModule.Filter(new Trading.Orders.AccountPLParsers.NonAccUserFilter(), lMgr.CurrentUserOb),
                new Trading.Orders.AccountPLParsers.InitializeHandler { viewModel = this });
            // All four subscriptions live in one disposable, so disposing it (see avoidOptimizeF)
            // detaches every handler at once.
            subscription = System.Reactive.Disposables.StableCompositeDisposable.Create(onSpan, onYear, onMonth, onUser);
        }
        #endregion

        #region OnActivate
        /// <summary>
        /// Each activation sends one fresh request with the current picks; nothing polls
        /// afterwards.
        /// </summary>
        override public void OnActivate()
        {
            _req();
        }

        #endregion



        #region コントロール向けプロパティ

        /// <summary>
        /// True when the last reply had an empty result list.
        /// </summary>
        public CommonUtil.Subject<bool> NothingVisibleSub
        {
            get
            {
                return _nothingVisible;
            }
        }

        public CommonUtil.Subject<string> TotalQty
        {
            get
            {
                return _totalQty;
            }
        }

        public CommonUtil.Subject<string> TotalCapitalGain
        {
            get
            {
                return _totalCapitalGain;
            }
        }
        public CommonUtil.Subject<string> TotalAcquisition
        {
            get
            {
                return _totalAcquisition;
            }
        }
        public CommonUtil.Subject<string> TotalTransfer
        {
            get
            {
                return _totalTransfer;
            }
        }


        public ModelCommonUtil.OPTBtnVM SpanPickBtn
        {
            get
            {
                return _spanPickBtn;
            }
        }

        public ModelCommonUtil.OPTBtnVM YearPickBtn
        {
            get
            {
                return _yearPickBtn;
            }
        }

        public ModelCommonUtil.OPTBtnVM MonthPickBtn
        {
            get
            {
                return _monthPickBtn;
            }
        }
        #endregion



        #region YearPickSubとMonthPickSubのToString機能を上書き

        /// <summary>
        /// Debug時にIntelliSenseにToString結果が表示出来る、表示内容が分かりやすくなる
        /// そして文字列がintのToStringになる
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        internal Tuple<string, a> toYearPickBtnItem<a>(
            a year)
        {
            return new Tuple<string, a>($"{year}年", year);
        }

        /// <summary>
        /// Debug時にIntelliSenseにToString結果が表示出来る、表示内容が分かりやすくなる
        /// そして文字列がintのToStringになる
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        internal Tuple<string, a> toMonthPickBtnItem<a>(
            a month)
        {
            return new Tuple<string, a>($"{month}月", month);
        }
        #endregion

        #region 月リスト計算用
        /// <summary>
        /// 月リストを作る、1月〜指定月までのリストを降順で返す。
        /// </summary>
        /// <param name="toMonth"></param>
        /// <returns></returns>
        internal FSharpList<Tuple<string, int>> getMonthList(int toMonth)
        {

            // Builds 1..toMonth, pairs each number with its caption and reverses the list, so
            // toMonth 3 gives [("3月",3),("2月",2),("1月",1)]; toMonth 0 or less gives an empty list.
            return ListModule.Reverse(
                ListModule.Map(
                    FSharpFunc<int, Tuple<string, int>>.FromConverter(i => toMonthPickBtnItem(i)),
                     SeqModule.ToList(
                         Operators.CreateSequence(
                             Operators.OperatorIntrinsics.RangeInt32(1, 1, toMonth)))));
        }

        internal void setMonthList(int toMonth)
        {
            var @this = this;
            // Swaps in a new immutable list rather than editing the old one, so anything holding
            // the old list keeps it unchanged.
            @this._monthPickItems = @this.getMonthList(toMonth);
        }
        #endregion


        #region reqSubscribed
        internal void convF(JToken jt)
        {
            // Totals are copied as strings straight from the reply, with no number formatting.
            _totalQty.Value = jt["TotalQty"].Value<string>();
            _totalCapitalGain.Value = jt["TotalCapitalGain"].Value<string>();
            _totalAcquisition.Value = jt["TotalAcquisitionValue"].Value<string>();
            _totalTransfer.Value = jt["TotalTransferValue"].Value<string>();
            //リストの値の中を魔改造
            @this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
            // Checked after SetKVList so the flag reflects the list just loaded; an empty list
            // shows the nothing-to-show state.
            _nothingVisible.Value = @this.contents.ResultList.Count == 0;
        }
        #endregion

        #region _req
        /// <summary>
        /// 日付変換（指定年月の月初日をyyyyMMdd形式にする）
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        internal string convertDayFromQp(int year, int month)
        {
            // Month must be 1 to 12 or the DateTime constructor throws; the result always ends in
            // 01.
            var baseDate = new DateTime(year, month, 1);
            return baseDate.ToString("yyyyMMdd");
        }

        /// <summary>
        /// 日付変換（指定年月の月末日をyyyyMMdd形式にする）
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        internal string convertDayToQp(int year, int month)
        {
            // DaysInMonth gives the true last day, for example 29 for February in a leap year and
            // 30 for April.
            var baseDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            return baseDate.ToString("yyyyMMdd");
        }

        internal void _req()
        {
            string qPrm;
            var @this = this;

            // With the year-month filter on, the range is the whole picked month; otherwise the
            // server gets a span number.
            if (_isYearMonthFilter)
            {
                var year = @this._yearPickSub.Value.Item2;
                var month = @this._monthPickSub.Value.Item2;

                // Yields Commodity=1&DayFrom=<first day>&DayTo=<last day>, both in yyyyMMdd form,
                // from convertDayFromQp and convertDayToQp.
                qPrm = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("Commodity=1&DayFrom=%s&DayTo=%s"))
                    .Invoke(@this.convertDayFromQp(year, month))
                    .Invoke(@this.convertDayToQp(year, month));
            }
            else
            {
                // Sends the span's enum value as DayBefore, so a span valued 3 yields DayBefore=3.
                qPrm = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(
                    new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("DayBefore=%i"))
                    .Invoke((int)@this._spanPickSub.Value.Item2);
            }

            // The reply is handed to convF, and the converter returns null as F#'s unit; NoPolling
            // makes this a single request.
            this.@this.contents.Request(
                RestUtil.QueryParam.NewQ(qPrm),
                FSharpFunc<JToken, Unit>.FromConverter(jt => { convF(jt); return null; }),
                PollingMode.NoPolling,
                null);
        }
        #endregion

        internal void avoidOptimizeF()
        {
            // Disposes the combined subscription, which detaches the span, year, month and user
            // handlers.
            subscription.Dispose();
        }
    }
}
