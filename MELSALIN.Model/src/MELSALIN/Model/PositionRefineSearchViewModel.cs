/*
 * Holds the state behind a position refine-search panel: four check buttons, pickers for symbol,
 * sort item, sort order, account type and buy/sell, and commands that publish, snapshot or reset
 * those choices. Each picker keeps its current (label, value) pair in a Subject, and pickBtn binds
 * a button to that Subject. For symbol, sort item, sort order and account type, an event hook
 * copies each pick into an FSharpRef. The execute command reads those refs together with the check
 * Subjects and the side Subject, and raises RefineExecuteResultEvt with one message. The owner
 * fills the pick lists by setting Commodity, which builds the sort items, and SeachPrmOpt, which
 * builds the symbol list.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using System.Linq;
using static MELSALIN.Model.ModelCommonUtil;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using PLH = Trading.Orders.PositionListHelpers;
namespace MELSALIN.Model
{
    /// <summary>
    /// View model for the refine-search panel; the constructor builds every picker, and the
    /// properties below only expose or adjust what it built.
    /// </summary>
    [System.Serializable()]
    public class PositionRefineSearchViewModel : ViewModelBase
    {
        /// <summary>
        /// For each picker the constructor creates the Subject first, then the button reading it,
        /// then the hook copying picks into a ref, so each hook finds its Subject already made.
        /// </summary>
        internal PositionRefineSearchViewModel()
        {
            // One postVMsg is shared by all five pickers, each reaching it through its own
            // PickSetSelectForwarder variant.
            var postVMsg = new PLH.RefineSearchPostVMsg(this);
            // All four check buttons start checked; checkBtn returns both the bool Subject read by
            // the execute command and the button view model exposed to the view.
            Tuple<Subject<bool>, OPTBtnVM> chk = checkBtn("現物", true);
            _stockChkvm = chk.Item2;
            _stockChk = chk.Item1;
            chk = checkBtn("信用", true);
            _marginChkvm = chk.Item2;
            _marginChk = chk.Item1;
            chk = checkBtn("先物", true);
            _futureChkvm = chk.Item2;
            _futureChk = chk.Item1;
            chk = checkBtn("オプション", true);
            _optionChkvm = chk.Item2;
            _optionChk = chk.Item1;

            // _symbol starts as null, not the empty string the symbol Subject is seeded with, and
            // it holds null until the setter hooked below writes to it.
            _symbol = new FSharpRef<string>(default(string));
            // 銘柄ピックバインド用
            _symbolPickBtnSub = new Subject<Tuple<string, string>>(new Tuple<string, string>("指定なし", String.Empty));
            // 同じくVM
            _symbolPickBtn = pickBtn(
                                _symbolPickBtnSub
                                , "銘柄", new PLH.SymbolPickItemsGetter { @this = this }, new PLH.PickSetSelectForwarder(postVMsg));
            // Attaches the symbol setter to an event over _symbolPickBtnSub; its lambda is the
            // only code in this class that writes _symbol.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(new PLH.SubscribeSymbolPickChanged(_symbolPickBtnSub), new PLH.UnsubscribeSymbolPickChanged(_symbolPickBtnSub), new PLH.SymbolPickHandlerFactory()),
                new PLH.SymbolPickSetter(FuncConvert.FromAction<string>(v => _symbol.contents = v)));

            // The sort-item list is empty until Commodity is set, so pressing the sort-item button
            // earlier has no items to offer.
            _sortItem = new FSharpRef<SortItem>(SortItem.None);
            _sortItems = FSharpList<Tuple<string, SortItem>>.Empty;
            // 並び順ピックバインド用
            _sortItemPickBtnSub = new Subject<Tuple<string, SortItem>>(new Tuple<string, SortItem>("指定なし", SortItem.None));
            // 同じくVM
            _sortItemPickBtn = pickBtn(
                                _sortItemPickBtnSub
                                , "並び順", new PLH.SortItemsGetter { @this = this }, new PLH.PickSetSelectForwarder2(postVMsg));

            // The Asc default matches the Subject's 昇順 seed, so the ref and the label agree before
            // any pick.
            _sortOrder = new FSharpRef<SortOrder>(SortOrder.Asc);
            // 並び順 昇順、降順ピックバインド用
            _sortOrderPickSub = new Subject<Tuple<string, SortOrder>>(new Tuple<string, SortOrder>("昇順", SortOrder.Asc));
            // 同じくVM
            _sortOrderPickBtn = pickBtn(
                                _sortOrderPickSub
                                , "並べ方", fixedItems(sortOrderItems), new PLH.PickSetSelectForwarder3(postVMsg));
            // The item and order pickers keep each other consistent (see the two handlers).
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, SortItem>>, Tuple<string, SortItem>>(new PLH.SubscribeSortItemChanged(_sortItemPickBtnSub), new PLH.UnsubscribeSortItemChanged(_sortItemPickBtnSub), new PLH.SortItemHandlerFactory()),
                new PLH.SortItemSelectionHandler { @this = this, _setSortItem = FuncConvert.FromAction<SortItem>(v => _sortItem.contents = v) });
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, SortOrder>>, Tuple<string, SortOrder>>(new PLH.SubscribeSortOrderChanged(_sortOrderPickSub), new PLH.UnsubscribeSortOrderChanged(_sortOrderPickSub), new PLH.SortOrderHandlerFactory()),
                new PLH.SortOrderSelectionHandler { @this = this, _setSortOrder = FuncConvert.FromAction<SortOrder>(v => _sortOrder.contents = v) });

            // setAccTypeVisible is assigned before _accTypeVisible exists; this works because the
            // lambda reads the field only when invoked, and the Commodity setter is the only shown
            // caller.
            setAccTypeVisible = FSharpFunc<Boolean, Unit>.FromConverter(isVisible => { _accTypeVisible.contents = isVisible; return null; });

            // The account-type picker starts hidden, with no account-type filter.
            _accTypeVisible = new FSharpRef<bool>(false);
            _accType = new FSharpRef<AccountType>(AccountType.None);
            _accTypePickSub = new Subject<Tuple<string, AccountType>>(new Tuple<string, AccountType>("指定なし", AccountType.None));
            _accTypePickBtn = pickBtn(
                                      _accTypePickSub
                                      , "区分", fixedItems(accTypeItems), new PLH.PickSetSelectForwarder4(postVMsg));
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, AccountType>>, Tuple<string, AccountType>>(new PLH.SubscribeAccTypeChanged(_accTypePickSub), new PLH.UnsubscribeAccTypeChanged(_accTypePickSub), new PLH.AccTypeHandlerFactory()),
                new PLH.AccTypeSetter(FuncConvert.FromAction<AccountType>(v => _accType.contents = v)));

            // The side filter starts hidden; only Commodity.Sinyou makes it visible.
            _sideFilterVisSub = new Subject<bool>(false);
            // Side has no event hook or ref; both execute paths read _sidePickSub.Value.Item2
            // directly, and 0 means no buy/sell filter.
            _sidePickSub = new Subject<Tuple<string, int>>(new Tuple<string, int>("指定なし", 0));
            _sidePickBtn =  pickBtn(
                                      _sidePickSub
                                      , "売/買"
                                      , fixedItems(sideItems), new PLH.PickSetSelectForwarder5(postVMsg));
            // Only maps the nine filter values, in order, onto the message constructor.
            var refineMsg = new Func<bool, bool, bool, bool, string, SortItem, SortOrder, AccountType, int, RefineExecuteResultMessage>
                (
                    (stockChk, marginChk, futureChk, optionChk, symbol, sortItem, sortOrder, acctype, side) => new RefineExecuteResultMessage(
                                                                                                                stockChk
                                                                                                                , marginChk
                                                                                                                , futureChk
                                                                                                                , optionChk
                                                                                                                , symbol
                                                                                                                , sortItem
                                                                                                                , sortOrder
                                                                                                                , acctype
                                                                                                                , side)
                );
            // Reads every value at the moment the command runs, so the message reflects the latest
            // picks and check states.
            _refineExecute = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => _evtRefineExecuteResult.Trigger(refineMsg(_stockChk.Value, _marginChk.Value, _futureChk.Value, _optionChk.Value,
                                                                                                                    _symbol.contents, _sortItem.contents, _sortOrder.contents, _accType.contents, _sidePickSub.Value.Item2))));

            // RefineCancel only records the five picker values through storeState; the check
            // buttons are not part of that snapshot.
            _refineCancel = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => this.storeState()));
            // Clear resets the five pickers to their constructor seeds and leaves the check
            // buttons alone; sort order returns to 昇順 rather than 指定なし.
            _clearCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ =>
                {
                    this._symbolPickBtnSub.Value = new Tuple<string, string>("指定なし", String.Empty);        //銘柄
                    this._sortOrderPickSub.Value = new Tuple<string, SortOrder>("昇順", SortOrder.Asc);   //並び順 昇順、降順
                    this._sortItemPickBtnSub.Value = new Tuple<string, SortItem>("指定なし", SortItem.None);    //並び方
                    this._accTypePickSub.Value = new Tuple<string, AccountType>("指定なし", AccountType.None);  //口座区分
                    this._sidePickSub.Value = new Tuple<string, int>("指定なし", 0);                            //売買
                }));
        }

        /// <summary>The sort orders to pick from; "指定なし" clears the sort item too.</summary>
        internal static readonly FSharpList<Tuple<string, SortOrder>> sortOrderItems = ListModule.OfArray(new[] {
            new Tuple<string, SortOrder>("指定なし", SortOrder.None),
            new Tuple<string, SortOrder>("昇順", SortOrder.Asc),
            new Tuple<string, SortOrder>("降順", SortOrder.Desc) });

        /// <summary>The account types the position request can filter by, with their setting labels.</summary>
        internal static readonly FSharpList<Tuple<string, AccountType>> accTypeItems = ListModule.OfArray(new[] {
            new Tuple<string, AccountType>("指定なし", AccountType.None),
            new Tuple<string, AccountType>(SettingUtil.accTLabel(AccountType.Ippan), AccountType.Ippan),
            new Tuple<string, AccountType>(SettingUtil.accTLabel(AccountType.Tokutei), AccountType.Tokutei),
            new Tuple<string, AccountType>(SettingUtil.accTLabel(AccountType.NISA), AccountType.NISA),
            new Tuple<string, AccountType>(SettingUtil.accTLabel(AccountType.NISA_GROWTH), AccountType.NISA_GROWTH) });

        /// <summary>Buy/sell filter values: 0 none, then the Side numbers (1 sell, 2 buy).</summary>
        internal static readonly FSharpList<Tuple<string, int>> sideItems = ListModule.OfArray(new[] {
            new Tuple<string, int>("指定なし", 0),
            new Tuple<string, int>("売", (int)Side.Sell),
            new Tuple<string, int>("買", (int)Side.Buy) });

        /// <summary>
        /// Wraps a constant list as a unit function so fixed lists fit the same itemsF parameter as
        /// the getters, which build their lists when called.
        /// </summary>
        static FSharpFunc<Unit, FSharpList<Tuple<string, T>>> fixedItems<T>(FSharpList<Tuple<string, T>> items) => FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, T>>>(_ => items);

        /// <summary>
        /// A button showing the picked pair's name. Pressing it opens the picker titled title on
        /// the pairs itemsF gives at that moment, at the current pick, and a pick goes into pickSub.
        /// </summary>
        static OPTBtnVM pickBtn<T>(Subject<Tuple<string, T>> pickSub, string title, FSharpFunc<Unit, FSharpList<Tuple<string, T>>> itemsF, FSharpFunc<PickSet, Unit> pickMsgF)
        {
            // The label Subject follows pickSub through the PickItemName mapping, so every new
            // pick updates the button text.
            Subject<string> nameSub = strongObToSub<string>(ObservableModule.Map<Tuple<string, T>, string>(new PickItemName<T>(), pickSub.AsObservable())).Item1;
            // Seeds the label from the current pick so the button shows text before pickSub
            // changes for the first time.
            nameSub.Value = pickSub.Value.Item1;
            return new OPTBtnVM(nameSub, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                FSharpList<Tuple<string, T>> items = itemsF.Invoke(null);
                // Opens the picker at the entry whose value equals the current pick, for example
                // index 2 when the current order is Desc in sortOrderItems, and at index 0 when no
                // entry matches or the list is empty.
                int initInd = ListModule.TryFindIndex<Tuple<string, T>>(FuncConvert.FromFunc<Tuple<string, T>, bool>(nv => Equals(nv.Item2, pickSub.Value.Item2)), items) is FSharpOption<int> i && i != null ? i.Value : 0;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(pick<T>(title, items, initInd, pickMsgF), FuncConvert.FromFunc<FSharpOption<Tuple<string, T>>, FSharpAsync<Unit>>(picked =>
                {
                    // A None result leaves the current pick and label as they were.
                    if (picked != null)
                        pickSub.Value = picked.Value;
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }));
            })));
        }

        /// <summary>
        /// Stock is not touched here, so it keeps whatever visibility checkBtn gave it; future and
        /// option share one flag.
        /// </summary>
        public void InitSetting(Boolean isShinyouKouza, Boolean isFutureOptionKouza)
        {
            this._marginChkvm.Visible = isShinyouKouza;
            this._futureChkvm.Visible = isFutureOptionKouza;
            this._optionChkvm.Visible = isFutureOptionKouza;
        }

        /// <summary>
        /// Raised by both the execute command and OnRefineExecuteResultEvt.
        /// </summary>
        internal FSharpEvent<RefineExecuteResultMessage> _evtRefineExecuteResult = new FSharpEvent<RefineExecuteResultMessage>();
        public IEvent<FSharpHandler<RefineExecuteResultMessage>, RefineExecuteResultMessage> RefineExecuteResultEvt { get { return this._evtRefineExecuteResult.Publish; } }
        /// <summary>
        /// Builds the same message as the RefineExecute command but can be called directly, without
        /// the command.
        /// </summary>
        public void OnRefineExecuteResultEvt() { this._evtRefineExecuteResult.Trigger(new RefineExecuteResultMessage(_stockChk.Value, _marginChk.Value, _futureChk.Value, _optionChk.Value,
                                                                                                                    _symbol.contents, _sortItem.contents, _sortOrder.contents, _accType.contents, _sidePickSub.Value.Item2)); }

        /// <summary>
        /// The symbol list starts empty until SeachPrmOpt is given a value.
        /// </summary>
        internal FSharpList<Tuple<string, string>> _symbolPickItems = FSharpList<Tuple<string, string>>.Empty;
        public FSharpOption<RefineSearchParameter> SeachPrmOpt
        {
            set
            {
                // F# represents None as null, so a None leaves the existing symbol list and the
                // button's enable state unchanged.
                if (value != null)
                {
                    // 指定なし with an empty code goes first, then one (name, code) pair per distinct
                    // code, keeping the first entry found; two rows for one code and one row for
                    // another give three items.
                    this._symbolPickItems = SeqModule.ToList(
                                                SeqModule.Append(
                                                    new Tuple<string, string>[] { new Tuple<string, string>("指定なし", String.Empty) },
                                                    SeqModule.Map(
                                                        FSharpFunc<IndividualSymbol, Tuple<string, string>>.FromConverter(indv => new Tuple<string, string>(indv.symbolName, indv.symbol)),
                                                        SeqModule.DistinctBy(
                                                            FSharpFunc<IndividualSymbol, string>.FromConverter(indv => indv.symbol),
                                                            value.Value.individualList))));
                    // The symbol picker is enabled only when unrefineFlag is 0.
                    this._symbolPickBtn.Enable = value.Value.unrefineFlag == 0;
                }
            }
        }
        internal FSharpList<Tuple<string, SortItem>> _sortItems = FSharpList<Tuple<string, SortItem>>.Empty;
        public Commodity Commodity
        {
            set
            {
                // Replaces only the list and does not reset the current sort item, so a pick
                // missing from the new list stays set, and the picker then opens at index 0.
                this._sortItems = this.getSortItems(value);
                // The account-type picker shows only for Genbutsu, and only when NISA is in use.
                this.setAccTypeVisible.Invoke(Environment.UseNISA && value == Commodity.Genbutsu);
                // The side filter shows only for Sinyou and is hidden for every other commodity.
                this._sideFilterVisSub.Value = value == Commodity.Sinyou;
            }
        }

        internal OPTBtnVM _stockChkvm;
        public OPTBtnVM StockChkBtn { get { return this._stockChkvm; } }

        /// <summary>
        /// Current checked state of the stock button, read when a refine runs.
        /// </summary>
        internal Subject<Boolean> _stockChk;
        internal OPTBtnVM _marginChkvm;
        public OPTBtnVM MarginChkBtn { get { return this._marginChkvm; } }

        internal Subject<Boolean> _marginChk;
        internal OPTBtnVM _futureChkvm;
        public OPTBtnVM FutureChkBtn { get { return this._futureChkvm; } }

        internal Subject<Boolean> _futureChk;
        internal OPTBtnVM _optionChkvm;
        public OPTBtnVM OptionChkBtn { get { return this._optionChkvm; } }

        internal Subject<Boolean> _optionChk;

        /// <summary>
        /// Symbol code of the current pick, kept apart from its Subject so the execute command
        /// reads a plain string.
        /// </summary>
        internal FSharpRef<String> _symbol;
        internal Subject<Tuple<String, String>> _symbolPickBtnSub;
        internal OPTBtnVM _symbolPickBtn;
        public OPTBtnVM SymbolPickBtn { get { return this._symbolPickBtn; } }
        internal FSharpRef<SortItem> _sortItem;
        internal Subject<Tuple<String, SortItem>> _sortItemPickBtnSub;
        internal OPTBtnVM _sortItemPickBtn;
        public OPTBtnVM SortItemPickBtn { get { return this._sortItemPickBtn; } }
        internal FSharpRef<SortOrder> _sortOrder;
        internal Subject<Tuple<String, SortOrder>> _sortOrderPickSub;
        internal OPTBtnVM _sortOrderPickBtn;
        public OPTBtnVM SortOrderPickBtn { get { return this._sortOrderPickBtn; } }

        /// <summary>
        /// Set in the constructor; it stores the flag that AccTypeVisible returns.
        /// </summary>
        internal FSharpFunc<Boolean, Unit> setAccTypeVisible;
        internal FSharpRef<Boolean> _accTypeVisible;
        internal FSharpRef<AccountType> _accType;
        internal Subject<Tuple<String, AccountType>> _accTypePickSub;
        internal OPTBtnVM _accTypePickBtn;
        public OPTBtnVM AccTypePickBtn { get { return this._accTypePickBtn; } }

        /// <summary>
        /// The view binds this through SideFilterVisSub; only the Commodity setter changes it after
        /// construction.
        /// </summary>
        internal Subject<Boolean> _sideFilterVisSub;
        internal Subject<Tuple<String, Int32>> _sidePickSub;
        internal OPTBtnVM _sidePickBtn;
        public OPTBtnVM SidePickBtn { get { return this._sidePickBtn; } }
        public Subject<Boolean> SideFilterVisSub { get { return this._sideFilterVisSub; } }

        internal ICommand _refineExecute;
        internal ICommand _refineCancel;
        public ICommand RefineExecute { get { return this._refineExecute; } }
        public ICommand RefineCancel { get { return this._refineCancel; } }
        /// <summary>
        /// Returns the flag as last set by Commodity; false before any Commodity is given.
        /// </summary>
        public Boolean AccTypeVisible { get { return this._accTypeVisible.contents; } }

        internal ICommand _clearCmd;
        public ICommand ClearCmd { get { return this._clearCmd; } }

        public override Boolean HaveToLogin()
        {
            // Returns true for every call.
            return true;
        }

        /// <summary>
        /// Every list starts with 指定なし/None, so resetting the sort item always has a matching
        /// entry.
        /// </summary>
        internal FSharpList<Tuple<String, SortItem>> getSortItems(Commodity cmdi)
        {
            switch (cmdi)
            {
                // Genbutsu and Sinyou get five items: none, code, valuation profit/loss, its rate
                // and valuation amount.
                case Commodity.Genbutsu:
                case Commodity.Sinyou:
                    return FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("指定なし", SortItem.None),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("銘柄コード", SortItem.Symbol),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("評価損益", SortItem.HyokaPaL),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("評価損益率", SortItem.HyokaPaLPercent),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("評価額", SortItem.HyokaValue),
                        FSharpList<Tuple<string, SortItem>>.Empty)))));
                // Futures and options get three items, with the symbol item labelled 銘柄 instead of
                // 銘柄コード.
                case Commodity.Sakimono:
                case Commodity.Option:
                    return FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("指定なし", SortItem.None),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("銘柄", SortItem.Symbol),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("評価損益", SortItem.HyokaPaL),
                        FSharpList<Tuple<string, SortItem>>.Empty)));
                // Every other commodity gets seven items, adding exchange and margin trade type to
                // the five used for Genbutsu and Sinyou.
                default:
                    return FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("指定なし", SortItem.None),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("銘柄コード", SortItem.Symbol),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("市場名", SortItem.Exchange),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("信用取引区分", SortItem.MarginTradeType),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("評価損益", SortItem.HyokaPaL),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("評価損益率", SortItem.HyokaPaLPercent),
                        FSharpList<Tuple<string, SortItem>>.Cons(new Tuple<string, SortItem>("評価額", SortItem.HyokaValue),
                        FSharpList<Tuple<string, SortItem>>.Empty)))))));
            }
        }

        /// <summary>
        /// These fields stay null until storeState first runs.
        /// </summary>
        internal Tuple<String, String> _storeSymbol;
        internal Tuple<String, SortOrder> _storeSortOrder;
        internal Tuple<String, SortItem> _storeSortItem;
        internal Tuple<String, AccountType> _storeAccType;
        internal Tuple<String, int> _storeSide;

        /// <summary>
        /// Copies the whole (label, value) pair of each picker, so a later restore brings back both
        /// the text and the value.
        /// </summary>
        internal void storeState()
        {
            this._storeSymbol = this._symbolPickBtnSub.Value;
            this._storeSortOrder = this._sortOrderPickSub.Value;
            this._storeSortItem = this._sortItemPickBtnSub.Value;
            this._storeAccType = this._accTypePickSub.Value;
            this._storeSide = this._sidePickSub.Value;
        }

        /// <summary>
        /// Requires an earlier storeState call; otherwise every picker Subject is given null.
        /// </summary>
        internal void restoreState()
        {
            this._symbolPickBtnSub.Value = this._storeSymbol;
            this._sortOrderPickSub.Value = this._storeSortOrder;
            this._sortItemPickBtnSub.Value = this._storeSortItem;
            this._accTypePickSub.Value = this._storeAccType;
            this._sidePickSub.Value = this._storeSide;
        }
    }
}
