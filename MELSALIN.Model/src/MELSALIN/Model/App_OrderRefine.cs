/*
 * Backs two order-list screens: a filter and sort panel, and a per-order action menu.
 * OrderRefineSearchViewModel turns its check buttons, pickers and day toggles into one
 * OrderRefineExecuteResultMessage, which is raised through an F# event. Picker selections flow
 * from each picker's Subject into FSharpRef fields through the subscriptions made in the
 * constructor. storeState and restoreState snapshot and roll back part of that selection.
 * OrderSelectMenuViewModel copies one row's key values into fields and opens replace, cancel or
 * bulk-cancel popups by posting ViewMessages. Both classes must finish construction before any
 * public member is touched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model.Core;
using Trading.Orders;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using CommonUtil = MELSALIN.Common.CommonUtil;
using OPTBtnVM = MELSALIN.Model.ModelCommonUtil.OPTBtnVM;
using Commodity = MELSALIN.Model.BaseDef.Commodity;
using CashMrgn = MELSALIN.Model.BaseDef.CashMrgn;
using SecT = MELSALIN.Model.BaseDef.SecT;
using AccountType = MELSALIN.Model.BaseDef.AccountType;

namespace MELSALIN.Model
{
    /// <summary>
    /// Filter and sort panel model; every public member is guarded by initState, and the selection
    /// is held in Subjects paired with FSharpRef copies.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class OrderRefineSearchViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to 1 as the last step before storeState in the constructor; each public member calls
        /// FailInit while it is below 1, so a member reached during construction throws instead of
        /// reading half-built fields.
        /// </summary>
        internal int initState;
        /// <summary>
        /// Raised by OnOrderRefineExecuteResultEvt and exposed to listeners through
        /// OrderRefineExecuteResultEvt.
        /// </summary>
        internal FSharpEvent<OrderRefineExecuteResultMessage> _evtOrderRefineExecuteResult;

        /// <summary>
        /// The order list's filter and sort panel: every product check starts checked, the state
        /// checks unchecked, every picker at "指定なし"; the symbol choices come from Orders. The
        /// start state is stored, so a cancel before any confirm brings it back.
        /// </summary>
        public OrderRefineSearchViewModel()
        {
            // Starts empty and is filled only at the end of the constructor, so the execute
            // command reaching it through selfRef sees null if it runs before then.
            FSharpRef<OrderRefineSearchViewModel> selfRef = new FSharpRef<OrderRefineSearchViewModel>(null);
            // One forwarder bound to this is shared by every picker and command built below, so
            // all their view messages leave through the same path.
            FSharpFunc<ViewMessage, Unit> postVMsg = new OrderRefineUtil.PostSearchViewMsgForwarder(this);
            _evtOrderRefineExecuteResult = new FSharpEvent<OrderRefineExecuteResultMessage>();
            // checkBtn returns the Subject that holds the checked value and the button model that
            // shows it; the message and storeState read the Subject, while Init toggles the
            // model's visibility.
            Tuple<CommonUtil.Subject<bool>, OPTBtnVM> chk = ModelCommonUtil.checkBtn("現物", true);
            _stockChk = chk.Item1;
            _stockChkvm = chk.Item2;
            chk = ModelCommonUtil.checkBtn("信用", true);
            _marginChk = chk.Item1;
            _marginChkvm = chk.Item2;
            chk = ModelCommonUtil.checkBtn("先物", true);
            _futureChk = chk.Item1;
            _futureChkvm = chk.Item2;
            chk = ModelCommonUtil.checkBtn("オプション", true);
            _optionChk = chk.Item1;
            _optionChkvm = chk.Item2;

            // Empty string means no symbol filter; it stays empty until the symbol picker's
            // subscription writes a code here.
            _symbol = new FSharpRef<string>(string.Empty);
            // Only the "指定なし" entry exists until Orders is assigned and rebuilds the list from the
            // order data.
            _symbolPickItems = ListModule.OfArray(new[] { new Tuple<string, string>("指定なし", string.Empty) });
            // updatablePickSub yields the selection Subject, a label Subject and an async action;
            // the last two become the button model, while the selection Subject is kept so
            // storeState and restoreState can read and write it.
            Tuple<CommonUtil.Subject<Tuple<string, string>>, CommonUtil.Subject<string>, FSharpAsync<Unit>> symbolPick = ModelCommonUtil.updatablePickSub(new OrderRefineUtil.SymbolPickItemsGetter { @this = this }, new OrderRefineUtil.ZeroIntProvider(), new OrderRefineUtil.PickSetSelectForwarder(postVMsg));
            _symbolPickBtnSub = symbolPick.Item1;
            _symbolPickBtn = new OPTBtnVM(symbolPick.Item2, symbolPick.Item3);
            // Each symbol selection copies the second element of the pair, the code, into _symbol,
            // which is what the message sends.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(new OrderRefineUtil.SymbolChangedSubscriber(_symbolPickBtnSub), new OrderRefineUtil.SymbolChangedUnsubscriber(_symbolPickBtnSub), new OrderRefineUtil.SymbolChangedHandlerFactory()),
                new OrderRefineUtil.SymbolTupleSetter(FuncConvert.FromAction<string>(v => _symbol.contents = v)));

            // No key is sorted on until the user picks one; None is also the first entry of
            // sortKeyItems.
            _sortItem = new FSharpRef<OrderListParameter_SortKey>(OrderListParameter_SortKey.None);
            // The item function ignores its argument and returns the same static list each time,
            // so the sort keys never change at run time.
            Tuple<CommonUtil.Subject<Tuple<string, OrderListParameter_SortKey>>, CommonUtil.Subject<string>, FSharpAsync<Unit>> sortItemPick = ModelCommonUtil.updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, OrderListParameter_SortKey>>>(_ => sortKeyItems), new OrderRefineUtil.ZeroIntProvider(), new OrderRefineUtil.PickSetSelectRelay(postVMsg));
            _sortItemPickBtnSub = sortItemPick.Item1;
            _sortItemPickBtn = new OPTBtnVM(sortItemPick.Item2, sortItemPick.Item3);
            _sortOrder = new FSharpRef<OrderListParameter_SortOrder>(OrderListParameter_SortOrder.None);
            Tuple<CommonUtil.Subject<Tuple<string, OrderListParameter_SortOrder>>, CommonUtil.Subject<string>, FSharpAsync<Unit>> sortOrderPick = ModelCommonUtil.updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, OrderListParameter_SortOrder>>>(_ => sortOrderItems), new OrderRefineUtil.ZeroIntProvider(), new OrderRefineUtil.PickSetSelectNotifier(postVMsg));
            _sortOrderPickSub = sortOrderPick.Item1;
            _sortOrderPickBtn = new OPTBtnVM(sortOrderPick.Item2, sortOrderPick.Item3);
            // The key and order pickers keep each other consistent (see the two handlers).
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, OrderListParameter_SortKey>>, Tuple<string, OrderListParameter_SortKey>>(new OrderRefineUtil.SortKeyChangedSubscriber(_sortItemPickBtnSub), new OrderRefineUtil.SortKeyChangedUnsubscriber(_sortItemPickBtnSub), new OrderRefineUtil.SortKeyChangedFactory()),
                new OrderRefineUtil.SortKeySelectionHandler { @this = this, _setSortItem = FuncConvert.FromAction<OrderListParameter_SortKey>(v => _sortItem.contents = v) });
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>, Tuple<string, OrderListParameter_SortOrder>>(new OrderRefineUtil.SortOrderChangedSubscriber(_sortOrderPickSub), new OrderRefineUtil.SortOrderChangedUnsubscriber(_sortOrderPickSub), new OrderRefineUtil.SortOrderChangedFactory()),
                new OrderRefineUtil.SortOrderSelectionHandler { @this = this, _setSortOrder = FuncConvert.FromAction<OrderListParameter_SortOrder>(v => _sortOrder.contents = v) });

            // The name passed is the AccTypeVisible property's own name; Item1 is the ref that
            // property reads and Item2 the setter the Commodity setter calls.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> accTypeVisible = ToProp<bool>(false).Invoke("AccTypeVisible");
            _accTypeVisible = accTypeVisible.Item1;
            setAccTypeVisible = accTypeVisible.Item2;
            _accType = new FSharpRef<AccountType>(AccountType.None);
            // The account-type choices are the static list kept on PositionRefineSearchViewModel,
            // so the two panels offer the same set.
            Tuple<CommonUtil.Subject<Tuple<string, AccountType>>, CommonUtil.Subject<string>, FSharpAsync<Unit>> accTypePick = ModelCommonUtil.updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, AccountType>>>(_ => PositionRefineSearchViewModel.accTypeItems), new OrderRefineUtil.ZeroIntProvider(), new OrderRefineUtil.PickSetSelectPublisher(postVMsg));
            _accTypePickSub = accTypePick.Item1;
            _accTypePickBtn = new OPTBtnVM(accTypePick.Item2, accTypePick.Item3);
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, AccountType>>, Tuple<string, AccountType>>(new OrderRefineUtil.AccTypeSubscriber(_accTypePickSub), new OrderRefineUtil.AccTypeUnsubscriber(_accTypePickSub), new OrderRefineUtil.AccTypeHandlerFactory()),
                new OrderRefineUtil.AccTypeTupleSetter(FuncConvert.FromAction<AccountType>(v => _accType.contents = v)));

            chk = ModelCommonUtil.checkBtn("注文中", false);
            _orderChk = chk.Item1;
            _orderChkvm = chk.Item2;
            chk = ModelCommonUtil.checkBtn("約定", false);
            _executionChk = chk.Item1;
            _executionChkvm = chk.Item2;
            chk = ModelCommonUtil.checkBtn("失効", false);
            _expireChk = chk.Item1;
            _expireChkvm = chk.Item2;
            // All days first, today only second (the message reads index 1).
            _bvms = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, int>(ChoiceSType.NewS("全て"), 0),
                new Tuple<ChoiceSType, int>(ChoiceSType.NewS("当日"), 1) })), 0).Item2;

            // Execute gets both this and selfRef plus the shared forwarder; cancel gets the
            // forwarder for restoring; clear gets only this.
            _refineExecute = VmUtil.toEverCmd(new OrderRefineUtil.RefineSearchOverwrapCloser { @this = this, selfRef = selfRef, postVMsg = postVMsg });
            _refineCancel = VmUtil.toEverCmd(new OrderRefineUtil.RefineSearchStateRestorer { @this = this, postVMsg = postVMsg });
            _clearCmd = VmUtil.toEverCmd(new OrderRefineUtil.RefineSearchResetAction { @this = this });
            // Fills the ref handed to the execute command above, which could not name the finished
            // object while it was still being built.
            selfRef.contents = this;
            initState = 1;
            // Saves the start selection as the first snapshot, so restoreState has values even
            // before any confirm.
            storeState();
        }

        /// <summary>The sort keys to pick from; "銘柄コード" is the key an order alone defaults to.</summary>
        internal static readonly FSharpList<Tuple<string, OrderListParameter_SortKey>> sortKeyItems = ListModule.OfArray(new[] {
            new Tuple<string, OrderListParameter_SortKey>("指定なし", OrderListParameter_SortKey.None),
            new Tuple<string, OrderListParameter_SortKey>("銘柄コード", OrderListParameter_SortKey.Symbol),
            new Tuple<string, OrderListParameter_SortKey>("注文状態", OrderListParameter_SortKey.Trade),
            new Tuple<string, OrderListParameter_SortKey>("売買", OrderListParameter_SortKey.Side),
            new Tuple<string, OrderListParameter_SortKey>("未約定数量", OrderListParameter_SortKey.UnexecutedCount) });

        /// <summary>The sort orders to pick from; "指定なし" clears the sort key too.</summary>
        internal static readonly FSharpList<Tuple<string, OrderListParameter_SortOrder>> sortOrderItems = ListModule.OfArray(new[] {
            new Tuple<string, OrderListParameter_SortOrder>("指定なし", OrderListParameter_SortOrder.None),
            new Tuple<string, OrderListParameter_SortOrder>("昇順", OrderListParameter_SortOrder.Asc),
            new Tuple<string, OrderListParameter_SortOrder>("降順", OrderListParameter_SortOrder.Desc) });
        /// <summary>
        /// Subscription side of the event; listeners receive the message built in
        /// OnOrderRefineExecuteResultEvt.
        /// </summary>
        public IEvent<FSharpHandler<OrderRefineExecuteResultMessage>, OrderRefineExecuteResultMessage> OrderRefineExecuteResultEvt
        {
            get
            {
                // Same guard as every public member here: FailInit raises when the object is used
                // before the constructor set initState to 1.
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _evtOrderRefineExecuteResult.Publish;
            }
        }
        /// <summary>
        /// Reads every filter value at call time and raises the event once with them.
        /// </summary>
        public void OnOrderRefineExecuteResultEvt()
        {
            if (initState < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            // The today toggle becomes "1" when on and "" otherwise; the product and state checks
            // are sent as their Subject values and the pickers as the FSharpRef copies their
            // subscriptions keep.
            _evtOrderRefineExecuteResult.Trigger(new OrderRefineExecuteResultMessage(_stockChk.Value, _marginChk.Value, _futureChk.Value, _optionChk.Value, _symbol.contents, _orderChk.Value, _executionChk.Value, _expireChk.Value, _bvms[1].On ? "1" : "", _sortItem.contents, _sortOrder.contents, _accType.contents));
        }
        /// <summary>
        /// Symbol choices as (label, code) pairs, with "指定なし" and an empty code always first.
        /// </summary>
        internal FSharpList<Tuple<string, string>> _symbolPickItems;
        /// <summary>
        /// Snapshot fields written by storeState and read back by restoreState; the product checks
        /// and day toggles have no snapshot.
        /// </summary>
        internal Tuple<string, OrderListParameter_SortOrder> _storeSortOrder;
        internal Tuple<string, OrderListParameter_SortKey> _storeSortItem;
        internal Tuple<string, string> _storeSymbol;
        internal bool _storeOrderChk;
        internal bool _storeExecChk;
        internal bool _storeExpireChk;
        internal Tuple<string, AccountType> _storeAccType;
        /// <summary>
        /// Shows the margin check only for a margin account and the future and option checks only
        /// for a futures-options account; the stock check's visibility is not touched here.
        /// </summary>
        public void Init(bool isShinyouKouza, bool isFutureOptionKouza)
        {
            if (initState < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            _marginChkvm.Visible = isShinyouKouza;
            _futureChkvm.Visible = isFutureOptionKouza;
            _optionChkvm.Visible = isFutureOptionKouza;
        }
        /// <summary>
        /// Setter only; it reads value.Value, so the option must be Some.
        /// </summary>
        public FSharpOption<OrderRefineSearchParameter> Orders
        {
            set
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                OrderRefineUtil.OrderSymbolToTuple obj = new OrderRefineUtil.OrderSymbolToTuple();
                // Keeps the first order of each distinct symbol code and maps it to a pair after
                // "指定なし"; orders with codes A, A, B give three entries: 指定なし, A, B.
                _symbolPickItems = SeqModule.ToList<Tuple<string, string>>(SeqModule.Append<Tuple<string, string>>(new Tuple<string, string>[1]
                {
                    new Tuple<string, string>("指定なし", string.Empty)
                }, SeqModule.Map<OrderSymbol, Tuple<string, string>>((FSharpFunc<OrderSymbol, Tuple<string, string>>)obj, SeqModule.DistinctBy<OrderSymbol, string>((FSharpFunc<OrderSymbol, string>)new OrderRefineUtil.OrderSymbolToCode(), (IEnumerable<OrderSymbol>)value.Value.orderList))));
                // The symbol picker is usable only when unrefineFlag is 0; any other value
                // disables it.
                _symbolPickBtn.Enable = (value.Value.unrefineFlag == 0);
            }
        }
        /// <summary>
        /// Setter only; drives whether the account-type picker is shown.
        /// </summary>
        public Commodity Commodity
        {
            set
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // Visible only when UseNISA is on and the commodity is Genbutsu; with UseNISA off
                // it is hidden for every commodity.
                setAccTypeVisible.Invoke(Environment.UseNISA ? (value == Commodity.Genbutsu) : false);
            }
        }
        /// <summary>
        /// Each product and state check keeps the same pair: the button model bound to the view and
        /// the Subject of its checked value.
        /// </summary>
        internal OPTBtnVM _stockChkvm;
        internal CommonUtil.Subject<bool> _stockChk;
        public OPTBtnVM StockChkBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _stockChkvm;
            }
        }
        internal OPTBtnVM _marginChkvm;
        internal CommonUtil.Subject<bool> _marginChk;
        public OPTBtnVM MarginChkBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _marginChkvm;
            }
        }
        internal OPTBtnVM _futureChkvm;
        internal CommonUtil.Subject<bool> _futureChk;
        public OPTBtnVM FutureChkBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _futureChkvm;
            }
        }
        internal OPTBtnVM _optionChkvm;
        internal CommonUtil.Subject<bool> _optionChk;
        public OPTBtnVM OptionChkBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _optionChkvm;
            }
        }
        /// <summary>
        /// The button model, the code sent in the message and the Subject holding the full (label,
        /// code) selection that storeState saves.
        /// </summary>
        internal OPTBtnVM _symbolPickBtn;
        internal FSharpRef<string> _symbol;
        internal CommonUtil.Subject<Tuple<string, string>> _symbolPickBtnSub;
        public OPTBtnVM SymbolPickBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _symbolPickBtn;
            }
        }
        /// <summary>
        /// Each sort picker keeps a ref read by the message, the button model and the selection
        /// Subject used by storeState and restoreState.
        /// </summary>
        internal FSharpRef<OrderListParameter_SortKey> _sortItem;
        internal OPTBtnVM _sortItemPickBtn;
        internal CommonUtil.Subject<Tuple<string, OrderListParameter_SortKey>> _sortItemPickBtnSub;
        internal FSharpRef<OrderListParameter_SortOrder> _sortOrder;
        internal OPTBtnVM _sortOrderPickBtn;
        internal CommonUtil.Subject<Tuple<string, OrderListParameter_SortOrder>> _sortOrderPickSub;
        /// <summary>
        /// Setter and backing ref from ToProp; only the Commodity setter writes it.
        /// </summary>
        internal FSharpFunc<bool, Unit> setAccTypeVisible;
        internal FSharpRef<bool> _accTypeVisible;
        internal FSharpRef<AccountType> _accType;
        internal OPTBtnVM _accTypePickBtn;
        internal CommonUtil.Subject<Tuple<string, AccountType>> _accTypePickSub;
        public OPTBtnVM AccTypePickBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _accTypePickBtn;
            }
        }
        internal OPTBtnVM _orderChkvm;
        internal CommonUtil.Subject<bool> _orderChk;
        public OPTBtnVM OrderChkBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _orderChkvm;
            }
        }
        internal OPTBtnVM _executionChkvm;
        internal CommonUtil.Subject<bool> _executionChk;
        public OPTBtnVM ExecutionChkBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _executionChkvm;
            }
        }
        internal OPTBtnVM _expireChkvm;
        internal CommonUtil.Subject<bool> _expireChk;
        public OPTBtnVM ExpireChkBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _expireChkvm;
            }
        }
        /// <summary>
        /// Index 0 is the all-days toggle and index 1 the today-only toggle; the message and both
        /// properties depend on that order.
        /// </summary>
        internal FSharpList<OPTBtnVM> _bvms;
        public OPTBtnVM AllDaysTglBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // The first choice from the constructor's list, which toChoiceBtnVM2 was given
                // index 0 for.
                return _bvms[0];
            }
        }
        public OPTBtnVM TodayOnlyTglBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // The toggle whose On state turns into "1" in the message.
                return _bvms[1];
            }
        }
        public OPTBtnVM SortItemPickBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _sortItemPickBtn;
            }
        }
        public OPTBtnVM SortOrderPickBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _sortOrderPickBtn;
            }
        }
        internal ICommand _refineExecute;
        public ICommand RefineExecute
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _refineExecute;
            }
        }
        internal ICommand _refineCancel;
        public ICommand RefineCancel
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _refineCancel;
            }
        }
        public bool AccTypeVisible
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _accTypeVisible.contents;
            }
        }
        internal ICommand _clearCmd;
        public ICommand ClearCmd
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _clearCmd;
            }
        }
        /// <summary>
        /// Always true: this panel is only offered to a logged-in user.
        /// </summary>
        public override bool HaveToLogin()
        {
            if (initState < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return true;
        }
        /// <summary>
        /// Copies the current selections into the snapshot fields; it has no initState guard, since
        /// the constructor calls it.
        /// </summary>
        internal void storeState()
        {
            _storeSymbol = _symbolPickBtnSub.Value;
            _storeSortOrder = _sortOrderPickSub.Value;
            _storeSortItem = _sortItemPickBtnSub.Value;
            _storeOrderChk = _orderChk.Value;
            _storeExecChk = _executionChk.Value;
            _storeExpireChk = _expireChk.Value;
            _storeAccType = _accTypePickSub.Value;
        }
        /// <summary>
        /// Writes each snapshot back into its Subject, which fires the same subscriptions a user
        /// pick would, so the FSharpRef copies follow; product checks and day toggles keep their
        /// current values.
        /// </summary>
        internal void restoreState()
        {
            _symbolPickBtnSub.Value = _storeSymbol;
            _sortOrderPickSub.Value = _storeSortOrder;
            _sortItemPickBtnSub.Value = _storeSortItem;
            _orderChk.Value = _storeOrderChk;
            _executionChk.Value = _storeExecChk;
            _expireChk.Value = _storeExpireChk;
            _accTypePickSub.Value = _storeAccType;
        }
    }
    /// <summary>
    /// Menu for one order row: reads the row's key values once, then offers order detail, symbol
    /// detail, close, replace, cancel and bulk cancel.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class OrderSelectMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// The row's key-value owner; ID and Symbol are read from it again when replace or bulk
        /// cancel runs.
        /// </summary>
        internal IKVOwner kvOwner;
        /// <summary>
        /// Forwarder bound to this; replace and bulk cancel post their popups through it.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        /// <summary>
        /// Values parsed from the row once at construction; later changes to the row are not seen
        /// through these fields.
        /// </summary>
        internal Commodity commodity;
        internal CashMrgn cashMargin;
        internal SecT secT;
        internal string sName;
        internal string sCode;
        internal ICommand _orderDetailExecute;
        internal ICommand _symbolDetailExecute;
        internal ICommand _cancelExecute;
        /// <summary>
        /// Same guard scheme as the refine panel: each public member calls FailInit while this is
        /// below 1.
        /// </summary>
        internal int initState;
        internal OPTBtnVM _replaceBtnVM;

        /// <summary>
        /// Built for one row of the order list: the row's Commodity, CashMargin, SecurityType,
        /// SymbolName and SymbolCode key values decide what the menu offers.
        /// </summary>
        public OrderSelectMenuViewModel(IKVOwner kvOwner)
        {
            this.kvOwner = kvOwner;
            postVMsg = new OrderRefineUtil.OrderSelectMenuVMsgForwarder(this);
            commodity = ModelCommonUtil.sToCmdy(kvOwner.KeyValues["Commodity"]);
            // The CashMargin value must be a decimal integer string, or int.Parse throws and the
            // menu is not built.
            cashMargin = (CashMrgn)int.Parse(kvOwner.KeyValues["CashMargin"]);
            secT = ModelCommonUtil.kvSecT(kvOwner);
            sName = kvOwner.KeyValues["SymbolName"];
            sCode = kvOwner.KeyValues["SymbolCode"];
            _orderDetailExecute = VmUtil.toEverCmd(new OrderRefineUtil.OrderSelectMenuOpenDetail { @this = this });
            // The exchange is parsed now and held by the symbol-detail command rather than stored
            // in a field.
            _symbolDetailExecute = VmUtil.toEverCmd(new OrderRefineUtil.OrderSelectMenuOpenSymbolDetail { @this = this, ex = ModelCommonUtil.sToEx(kvOwner.KeyValues["Exchange"]) });
            _cancelExecute = VmUtil.toEverCmd(new OrderRefineUtil.OrderSelectMenuCloseOverwrap { @this = this });
            // Each button gets a fixed label Subject and an invoker bound to this; the invokers
            // lead to the three internal methods at the end of the class.
            _replaceBtnVM = new OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>("訂正"), new OrderRefineUtil.CorrectCommandInvoker { @this = this });
            _cancelBtnVM = new OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>("取消"), new OrderRefineUtil.CancelCommandInvoker { @this = this });
            _toBulletCancelBVM = new OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>("一括取消"), new OrderRefineUtil.ToBulletCancelInvoker { @this = this });
            initState = 1;
        }

        public OPTBtnVM ReplaceCmdBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _replaceBtnVM;
            }
        }
        internal OPTBtnVM _cancelBtnVM;
        public OPTBtnVM CancelCmdBtn
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _cancelBtnVM;
            }
        }
        public bool IsBulletCancelVisible
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // Shifts by 5 so only commodity values 5 and 6 land on cases 0 and 1; for example
                // 6 gives 1 and true, while 4 gives -1 and 7 gives 2, both false.
                switch ((int)commodity - 5)
                {
                    case 0:
                    case 1:
                        return true;
                    default:
                        return false;
                }
            }
        }
        internal OPTBtnVM _toBulletCancelBVM;
        public OPTBtnVM ToBulletCancelBVM
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _toBulletCancelBVM;
            }
        }
        public ICommand OrderDetailExecute
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _orderDetailExecute;
            }
        }
        public ICommand SymbolDetailExecute
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _symbolDetailExecute;
            }
        }
        public ICommand CancelExecute
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return _cancelExecute;
            }
        }
        public string OrderDetailBtnName
        {
            get
            {
                if (initState < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // The label comes from Environment rather than a literal, unlike the replace and
                // cancel buttons.
                return Environment.VN_OrderDetail;
            }
        }
        /// <summary>
        /// Always true, as on the refine panel.
        /// </summary>
        public override bool HaveToLogin()
        {
            if (initState < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return true;
        }
        internal void _correctCommandExecute()
        {
            // Closes the menu first, then shows the replace panel for this commodity and the row's
            // current ID, with null as the third argument.
            postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsPopup(new ReplacePanelVM(commodity, kvOwner.KeyValues["ID"], null))));
        }
        internal void _cancelCommandExecute()
        {
            // Delay wraps the builder so no work happens until the computation starts.
            FSharpAsync<Unit> computation = DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new OrderRefineUtil.CancelPanelAsyncBuilder(this));
            // StartImmediate runs on the calling thread up to the first asynchronous wait; a null
            // token means no cancellation is supplied.
            FSharpAsync.StartImmediate(computation, (FSharpOption<System.Threading.CancellationToken>)null);
        }
        internal void _toBulletCancel()
        {
            // Uses the row's "Symbol" value, not the "SymbolCode" value stored in sCode, together
            // with the stored commodity, security type and name.
            postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsPopup(new BulletCancelVM(commodity, secT, kvOwner.KeyValues["Symbol"], sName))));
        }
    }
}
