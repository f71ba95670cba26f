/*
 * View models for the position detail screens: a list of the positions behind one position-list
 * row, a cell per listed position with a check and a quantity box, a single-position margin view,
 * and a repayment-specified list. BasePositionDetailListViewModel reads the row's key-values once
 * in its constructor; request then builds a query from them and hands each reply to the subclass's
 * ConvF. PositionRepaymentSpecifiedViewModel's ConvF snapshots the entered quantities, stores the
 * reply rows and fetches symbol details for the ticket; convSAF then rebuilds the cells and runs
 * the check that sets CanHensai and CanShiteiHensai. Both ToOrderCmd getters turn the row's Side,
 * Commodity, AccountType and MarginTradeType into the close order's side, cash/margin kind and
 * account option.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using Trading.Chart.Proto;
using Trading.Chart;
using MisaNo.UI;
using MisaNo.UI.Primitive;

namespace MELSALIN.Model
{
    /// <summary>
    /// Holds values copied from one detail row in the constructor; ToOrderCmd reads only these
    /// fields and this object, so later changes to the row's key-values do not reach the order.
    /// </summary>
    [Serializable]
    public class PositionDetailMarginViewModel : KVVM
    {
        internal Items.ObservableItems<ExpenesesItem> expensesDetail;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal string symbol;

        internal MELSALIN.Model.BaseDef.ExchangeCode exchange;

        internal MELSALIN.Model.BaseDef.SecT secT;

        internal MELSALIN.Model.BaseDef.Commodity cmdy;

        internal int side;

        internal Tuple<string, int>[] id;

        /// <summary>
        /// None when the row lacks the key or its value is not an integer; ToOrderCmd combines both
        /// options into the repayment account option.
        /// </summary>
        internal FSharpOption<int> acType;

        internal FSharpOption<int> marginTradeType;

        /// <summary>
        /// Opened from one row of the position detail list: the row's key-values are shown as
        /// this screen's values, and the order button sends the row's ID with its whole quantity.
        /// </summary>
        public PositionDetailMarginViewModel(IKVOwner kvOwner, Items.ObservableItems<ExpenesesItem> expensesDetailList)
        {
            expensesDetail = expensesDetailList;
            postVMsg = new Trading.Orders.PositionCellFactory.MarginViewMessageForwarder(this);
            // Symbol, Exchange, Commodity, Side and ID are read through the KeyValues indexer
            // rather than kvStr, and Side must be an integer string or int.Parse throws
            // FormatException.
            symbol = kvOwner.KeyValues["Symbol"];
            exchange = ModelCommonUtil.sToEx(kvOwner.KeyValues["Exchange"]);
            secT = ModelCommonUtil.kvSecT(kvOwner);
            cmdy = ModelCommonUtil.sToCmdy(kvOwner.KeyValues["Commodity"]);
            side = int.Parse(kvOwner.KeyValues["Side"]);
            // The quantity is LeavesQty cast from decimal to int, which drops any fraction toward
            // zero (12.7 becomes 12), and it is 0 when LeavesQty is missing or not a number.
            id = new[] { Tuple.Create(kvOwner.KeyValues["ID"], (int)BasePositionDetailListViewModel.kvDecimal(kvOwner, "LeavesQty")) };
            acType = BasePositionDetailListViewModel.kvIntOpt(kvOwner, "AccountType");
            marginTradeType = BasePositionDetailListViewModel.kvIntOpt(kvOwner, "MarginTradeType");
            // The whole key-value map is converted lazily by SeqModule.Map and handed to
            // ResultObj.SetKV; no key is filtered out here.
            ResultObj.SetKV(Microsoft.FSharp.Collections.SeqModule.Map(new Trading.Orders.PositionCellFactory.KeyValueToTupleConverter(), kvOwner.KeyValues.map));
        }

        public Items.ObservableItems<ExpenesesItem> ExpensesDetail {
            get {
                return expensesDetail;
            }
        }

        /// <summary>
        /// A new command is built on each read; the action captures this view model together with
        /// the side, cash/margin kind and account option chosen below.
        /// </summary>
        public System.Windows.Input.ICommand ToOrderCmd {
            get {
                MELSALIN.Model.BaseDef.Side side = default(MELSALIN.Model.BaseDef.Side);
                // The order settles the position, so it takes the opposite side: a sold position
                // (1) is bought back, a bought one (2) sold; any other value falls back to Sell.
                switch (this.side) {
                    case (int)MELSALIN.Model.BaseDef.Side.Sell:
                        side = MELSALIN.Model.BaseDef.Side.Buy;
                        break;
                    case (int)MELSALIN.Model.BaseDef.Side.Buy:
                        side = MELSALIN.Model.BaseDef.Side.Sell;
                        break;
                    default:
                        side = MELSALIN.Model.BaseDef.Side.Sell;
                        break;
                }
                
                MELSALIN.Model.BaseDef.CashMrgn cashMrgn = default(MELSALIN.Model.BaseDef.CashMrgn);
                // Only a Genbutsu commodity gives a Genbutsu order; every other commodity, Sinyou
                // included, gives Hensai.
                switch (cmdy) {
                    case MELSALIN.Model.BaseDef.Commodity.Genbutsu:
                        cashMrgn = MELSALIN.Model.BaseDef.CashMrgn.Genbutsu;
                        break;
                    default:
                        cashMrgn = MELSALIN.Model.BaseDef.CashMrgn.Hensai;
                        break;
                }
                
                // Worked cases: AccountType 4 with MarginTradeType missing gives
                // Some((AccountType)4, MarginTerm.None); 4 and 1 give Some((AccountType)4,
                // (MarginTerm)1); only MarginTradeType 1 gives Some(AccountType.None,
                // (MarginTerm)1). The ints are cast to the enums without a range check.
                Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>> account = default(Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>);
                FSharpOption<int> _acType = acType;
                FSharpOption<int> _marginTradeType = marginTradeType;
                
                // The account tuple is Some when either option is present, with None filling the
                // missing part; it stays null (no repayment parameters) when both are absent.
                if (_acType != null) {
                    
                    if (_marginTradeType == null) {
                        account = Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>.Some(new Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>((MELSALIN.Model.BaseDef.AccountType) _acType.Value, MELSALIN.Model.BaseDef.MarginTerm.None));
                    } else {
                        account = Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>.Some(new Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>((MELSALIN.Model.BaseDef.AccountType) acType.Value, (MELSALIN.Model.BaseDef.MarginTerm) marginTradeType.Value));
                    }
                    
                } else {
                    
                    if (_marginTradeType != null) {
                        account = Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>.Some(new Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>(MELSALIN.Model.BaseDef.AccountType.None, (MELSALIN.Model.BaseDef.MarginTerm) _marginTradeType.Value));
                    }
                    
                }

                MELSALIN.Model.BaseDef.SecT secT = default(MELSALIN.Model.BaseDef.SecT);
                // Stk maps to SecT.Kabushiki, Margin to SecT.Kabushiki, and everything else to SecT.Kabushiki;
                // the order panel's ticket is built from the secT field.
                switch (cmdy) {
                    case MELSALIN.Model.BaseDef.Commodity.Genbutsu:
                        secT = MELSALIN.Model.BaseDef.SecT.Kabushiki;
                        break;
                    case MELSALIN.Model.BaseDef.Commodity.Sinyou:
                        secT = MELSALIN.Model.BaseDef.SecT.Kabushiki;
                        break;
                    default:
                        secT = MELSALIN.Model.BaseDef.SecT.Kabushiki;
                        break;
                }
                
                // The order panel gets this position's ID with its whole quantity.
                return MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.PositionCellFactory.MarginOrderPopupAction { @this = this, Side = side, CashMargin = cashMrgn, hensaiPrm = account });
            }
        }
    }

    /// <summary>
    /// One cell per position in a detail list, holding a check and a quantity box; the list's
    /// validate reads IsOrder and KVOwner from every cell to decide whether repayment can be
    /// ordered.
    /// </summary>
    [Serializable]
    public class PositionDetailListCellVM : MELSALIN.Model.Core.ViewModelBase
    {
        internal FSharpFunc<Unit, Unit> validF;

        internal Items.ObservableItems<ExpenesesItem> expensesDetailList;

        /// <summary>
        /// Kept in a ref cell and exposed read-only through KVOwner; no code here replaces it after
        /// construction.
        /// </summary>
        internal FSharpRef<IKVOwner> _kvOwner;

        internal FSharpFunc<bool, Unit> setIsOrder;

        internal FSharpRef<bool> _isOrder;

        internal ModelCommonUtil.NumBoxVM _numNBox;

        internal bool isOverNum;

        internal string id;

        internal MELSALIN.Common.CommonUtil.Subject<string> _hyokaTanka;

        /// <summary>
        /// The row of kvOwner's position ("ID"), checked when isOrder; validF is the list's check.
        /// The quantity box steps by the position's TradingUnit and keeps to [TradingUnit, LeavesQty
        /// - HoldQty]; it starts at amount (a value kept over a reload, IsOverNum when it is above
        /// what can be closed now), else at the whole closable quantity.
        /// </summary>
        public PositionDetailListCellVM(bool isOrder, IKVOwner kvOwner, Items.ObservableItems<ExpenesesItem> expensesDetailList, FSharpFunc<Unit, Unit> validF, FSharpFunc<ViewMessage, Unit> postVMsg, FSharpOption<decimal> amount)
        {
            this.validF = validF;
            this.expensesDetailList = expensesDetailList;
            _kvOwner = new FSharpRef<IKVOwner>(kvOwner);
            // toProp returns the backing cell and its setter: IsOrder reads the cell, while
            // SetCheckCmd writes through the setter.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> isOrderProp = toProp(isOrder, "IsOrder");
            _isOrder = isOrderProp.Item1;
            setIsOrder = isOrderProp.Item2;
            id = kvOwner.KeyValues["ID"];
            // Keys from here on are read with TryFind, so a missing key gives None (null), which
            // the ?.Value below turns into null and TryParse rejects.
            FSharpMap<string, string> kv = kvOwner.KeyValues.Map;
            decimal unit, leaves, hold;
            // minNum is TradingUnit when it parses in the current culture and is above zero, else
            // 1: "100" gives 100, while "0", "-5" or a missing key give 1.
            decimal minNum = decimal.TryParse(MapModule.TryFind("TradingUnit", kv)?.Value, out unit) && unit > 0m ? unit : 1m;
            // maxNum is LeavesQty minus HoldQty only when both parse, else 0: 500 and 200 give
            // 300, but HoldQty missing gives 0 even with LeavesQty at 500.
            decimal maxNum = decimal.TryParse(MapModule.TryFind("LeavesQty", kv)?.Value, out leaves) && decimal.TryParse(MapModule.TryFind("HoldQty", kv)?.Value, out hold) ? leaves - hold : 0m;
            _numNBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            // The step functions take minNum and -minNum and the clamp takes maxNum and minNum, so
            // the two bounds computed above drive both stepping and clamping.
            _numNBox.setF(new Trading.Orders.PositionCellFactory.ZeroDecimalProvider(), new Trading.Orders.PositionCellFactory.AddToMinimumFunction(minNum), new Trading.Orders.PositionCellFactory.AddToValueFunction(-minNum), new Trading.Orders.PositionCellFactory.DecimalClamper(maxNum, minNum), ModelCommonUtil.numNPadInfo.Item1, ModelCommonUtil.numNPadInfo.Item2, ModelCommonUtil.numNPadInfo.Item3, 0);
            // Worked case: with maxNum 300, amount Some 400 sets IsOverNum true and forces the box
            // to 400; amount None leaves IsOverNum false and forces it to 300. IsOverNum is fixed
            // here and not recomputed when the box changes.
            isOverNum = amount != null && amount.Value > maxNum;
            _numNBox.setForce(amount != null ? amount.Value : maxNum);
            // Seeded with the row's CalculatedPrice, or an empty string when the row has no such
            // key.
            _hyokaTanka = new MELSALIN.Common.CommonUtil.Subject<string>(MapModule.TryFind("CalculatedPrice", kv)?.Value ?? string.Empty);
        }

        /// <summary>
        /// A new command is built on each read, carrying this cell to the toggle action.
        /// </summary>
        public System.Windows.Input.ICommand CheckCmd {
            get {
                return MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.PositionCellFactory.HensaiToggleAction { @this = this });
            }
        }

        /// <summary>
        /// Changes IsOrder through the setter from toProp instead of writing the ref cell directly.
        /// </summary>
        public void SetCheckCmd(bool chk)
        {
            setIsOrder.Invoke(chk);
        }
        
        public Items.ObservableItems<ExpenesesItem> ExpensesDetailList {
            get {
                return expensesDetailList;
            }
        }
        
        public IKVOwner KVOwner {
            get {
                return _kvOwner.contents;
            }
        }
        
        public bool IsOrder {
            get {
                return _isOrder.contents;
            }
        }
        
        public ModelCommonUtil.NumBoxVM NumBoxVM {
            get {
                return _numNBox;
            }
        }
        
        public bool IsOverNum {
            get {
                return isOverNum;
            }
        }
        
        public string Id {
            get {
                return id;
            }
        }
        
        /// <summary>
        /// Reads the box's current option; when the box is empty the option is null (F# None) and
        /// reading Value throws NullReferenceException.
        /// </summary>
        public decimal InputNum {
            get {
                return NumBoxVM.NumOptSub.Value.Value;
            }
        }

        public MELSALIN.Common.CommonUtil.Subject<string> HyokaTankaSub {
            get {
                return _hyokaTanka;
            }
        }
    }
    
    /// <summary>
    /// Shared base of the detail lists: a subclass supplies ConvF to turn each reply into rows and
    /// cells, while the base owns the query, the parsers, the cell list and the repayment checks.
    /// </summary>
    [Serializable]
    public abstract class BasePositionDetailListViewModel : ListKVVM
    {
        /// <summary>
        /// Shows the positions of the symbol, side and exchange of the position-list row kvOwner;
        /// the reply's "PositionList" rows are told apart by their ID.
        /// </summary>
        public BasePositionDetailListViewModel(IKVOwner kvOwner)
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("PositionList", new[] { "ID" }) }))
        {
            this.kvOwner = kvOwner;
            symbol = kvOwner.KeyValues["Symbol"];
            exchange = ModelCommonUtil.sToEx(kvOwner.KeyValues["Exchange"]);
            secT = ModelCommonUtil.kvSecT(kvOwner);
            cmdy = ModelCommonUtil.sToCmdy(kvOwner.KeyValues["Commodity"]);
            // Kept as the raw int; request sends it as is and both ToOrderCmd getters map it to
            // the opposite side.
            side = int.Parse(kvOwner.KeyValues["Side"]);
            // None when AccountType or MarginTradeType is absent or not an integer, and request
            // then leaves that parameter out of the query.
            acType = kvIntOpt(kvOwner, "AccountType");
            marginTradeType = kvIntOpt(kvOwner, "MarginTradeType");
            postVMsg = new Trading.Orders.PositionCellFactory.DetailListMessageForwarder(this);
            detailList = new ObservableCollection<Model.PositionDetailListCellVM>();
            // Each position row's "Expenses" (Name/Value pairs) keyed by the row's ID.
            JsonParseUtil.JsonParser<ExpenesesItem> expenseParser = JsonParseUtil.jparser.Bind<string, ExpenesesItem>(JsonParseUtil.atAs<string>("Name", new Trading.Orders.PositionCellFactory.JTokenValueToString()), new Trading.Orders.PositionCellFactory.ExpenseValueParserFactory());
            // Per row: parse its Expenses array with expenseParser, then bind the items through
            // ExpenseIdParserFactory into a pair of the row's ID and those items.
            JsonParseUtil.JsonParser<Tuple<string, Items.ObservableItems<ExpenesesItem>>> rowParser = JsonParseUtil.jparser.Bind<ExpenesesItem[], Tuple<string, Items.ObservableItems<ExpenesesItem>>>(JsonParseUtil.parseAt<ExpenesesItem[]>("Expenses", JsonParseUtil.arrayAs<ExpenesesItem>(expenseParser)), new Trading.Orders.PositionCellFactory.ExpenseIdParserFactory());
            // Whole reply: parse the PositionList array with rowParser and fold the (ID, items)
            // pairs into an F# map through ExpenseMapBuilder; convSAF runs this parser on each
            // position reply.
            positionListParser = JsonParseUtil.jparser.Bind<Tuple<string, Items.ObservableItems<ExpenesesItem>>[], FSharpMap<string, Items.ObservableItems<ExpenesesItem>>>(JsonParseUtil.parseAt<Tuple<string, Items.ObservableItems<ExpenesesItem>>[]>("PositionList", JsonParseUtil.arrayAs<Tuple<string, Items.ObservableItems<ExpenesesItem>>>(rowParser)), new Trading.Orders.PositionCellFactory.ExpenseMapBuilder());
            // Built from the row's secT, symbol and exchange; the symbol-detail request in the
            // subclass's ConvF is keyed by this ticket's ToString.
            _ticket = new MELSALIN.Model.BaseDef.Ticket(secT, symbol, exchange);
            _symbol = new FSharpRef<string>(symbol);
            _symbolForDisp = new FSharpRef<string>(kvStr(kvOwner, "SymbolForDisp"));
            _symbolName = new FSharpRef<string>(kvStr(kvOwner, "SymbolName"));
            _side = new FSharpRef<int>(side);
            // Both this field and _exchangeNameForDisp take the ExchangeName key; this one is
            // typed object.
            _exchangeName = new FSharpRef<object>(kvStr(kvOwner, "ExchangeName"));
            _exchangeNameForDisp = new FSharpRef<string>(kvStr(kvOwner, "ExchangeName"));
            _accountType = new FSharpRef<string>(kvStr(kvOwner, "AccountType"));
            _accountTypeForDisp = new FSharpRef<string>(kvStr(kvOwner, "AccountTypeForDisp"));
            // The display word that CodeMapMgr gives for the raw MarginTradeType, or an empty
            // string when getWord returns null; MrgnTTSub starts from the same word.
            _marginTradeTypeForDisp = new FSharpRef<string>((string)CodeMapMgr.getWord("MarginTradeType", kvStr(kvOwner, "MarginTradeType")) ?? "");
            _mrgnTTSub = new MELSALIN.Common.CommonUtil.Subject<string>(_marginTradeTypeForDisp.contents);
            // CanHensai and CanShiteiHensai start false, and in this code their setters are called
            // only from validate.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> canHensai = ToProp<bool>(false).Invoke("CanHensai");
            _canHensai = canHensai.Item1;
            _setCanHensai = canHensai.Item2;
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> canShiteiHensai = ToProp<bool>(false).Invoke("CanShiteiHensai");
            _canShiteiHensai = canShiteiHensai.Item1;
            _setCanShiteiHensai = canShiteiHensai.Item2;
        }

        /// <summary>The value under key, or "" when the row has no such key.</summary>
        internal static string kvStr(IKVOwner kv, string key)
        {
            // Goes through TryFind on the F# map, so a missing key is handled here rather than by
            // the KeyValues indexer.
            FSharpOption<string> v = MapModule.TryFind(key, kv.KeyValues.map);
            return v != null ? v.Value : "";
        }

        /// <summary>The value under key as an int; None when the key is missing or not a number.</summary>
        internal static FSharpOption<int> kvIntOpt(IKVOwner kv, string key)
        {
            int v;
            // Parses with the current culture and default integer style: "12" gives Some 12, while
            // an empty string or "1.5" gives None.
            return int.TryParse(kvStr(kv, key), out v) ? FSharpOption<int>.Some(v) : null;
        }

        /// <summary>The value under key as a decimal (invariant culture); 0 when missing or not a number.</summary>
        internal static decimal kvDecimal(IKVOwner kv, string key)
        {
            decimal v;
            // Float style allows a sign, decimal point, exponent and surrounding spaces but no
            // thousands separator: "1.5e2" gives 150, "1,000" gives 0.
            return decimal.TryParse(kvStr(kv, key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : 0m;
        }

        public MELSALIN.Model.BaseDef.Commodity Commodity {
            get {
                return cmdy;
            }
        }
        
        public MELSALIN.Model.BaseDef.SecT SecT {
            get {
                return secT;
            }
        }
        
        public string Symbol {
            get {
                return _symbol.contents;
            }
        }
        
        public string SymbolForDisp {
            get {
                return _symbolForDisp.contents;
            }
        }
        
        public string SymbolName {
            get {
                return _symbolName.contents;
            }
        }
        
        public int Side {
            get {
                return _side.contents;
            }
        }
        
        public object ExchangeName {
            get {
                return _exchangeName.contents;
            }
        }
        
        public string ExchangeNameForDisp {
            get {
                return _exchangeNameForDisp.contents;
            }
        }
        
        public string AccountType {
            get {
                return _accountType.contents;
            }
        }
        
        public string AccountTypeForDisp {
            get {
                return _accountTypeForDisp.contents;
            }
        }
        
        public string MarginTradeTypeForDisp {
            get {
                return _marginTradeTypeForDisp.contents;
            }
        }
        
        public MELSALIN.Common.CommonUtil.Subject<string> MrgnTTSub {
            get {
                return _mrgnTTSub;
            }
        }
        
        public bool CanHensai {
            get {
                return _canHensai.contents;
            }
        }
        
        public bool CanShiteiHensai {
            get {
                return _canShiteiHensai.contents;
            }
        }
        /// <summary>
        /// Each activation sends the request again, the same as RefreshRequest.
        /// </summary>
        public override void OnActivate()
        {
            request();
        }

        /// <summary>
        /// Called with every reply to request; the subclass turns the reply into rows and cells.
        /// </summary>
        public abstract void ConvF(Newtonsoft.Json.Linq.JToken posjt);
        
        public void RefreshRequest()
        {
            request();
        }
        
        public ObservableCollection<Model.PositionDetailListCellVM> DetailList {
            get {
                return detailList;
            }
        }
        
        public JsonParseUtil.JsonParser<Microsoft.FSharp.Collections.FSharpMap<string, Items.ObservableItems<Model.ExpenesesItem>>> PositionListParser {
            get {
                return positionListParser;
            }
        }
        
        public Microsoft.FSharp.Core.FSharpFunc<Model.ViewMessage, Microsoft.FSharp.Core.Unit> PostVMsg {
            get {
                return postVMsg;
            }
        }
        
        public MELSALIN.Model.BaseDef.Ticket Ticket {
            get {
                return _ticket;
            }
        }

        /// <summary>
        /// Same side, cash/margin and account mapping as the single-position view, but the action
        /// receives this list view model instead of one position.
        /// </summary>
        public System.Windows.Input.ICommand ToOrderCmd {
            get {
                MELSALIN.Model.BaseDef.Side side = default(MELSALIN.Model.BaseDef.Side);
                switch (this.side) {
                    case (int)MELSALIN.Model.BaseDef.Side.Sell:
                        side = MELSALIN.Model.BaseDef.Side.Buy;
                        break;
                    case (int)MELSALIN.Model.BaseDef.Side.Buy:
                        side = MELSALIN.Model.BaseDef.Side.Sell;
                        break;
                    default:
                        side = MELSALIN.Model.BaseDef.Side.Sell;
                        break;
                }
                MELSALIN.Model.BaseDef.CashMrgn cashMrgn = default(MELSALIN.Model.BaseDef.CashMrgn);
                switch (cmdy) {
                    case MELSALIN.Model.BaseDef.Commodity.Genbutsu:
                        cashMrgn = MELSALIN.Model.BaseDef.CashMrgn.Genbutsu;
                        break;
                    default:
                        cashMrgn = MELSALIN.Model.BaseDef.CashMrgn.Hensai;
                        break;
                }
                Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>> account = default(Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>);
                Microsoft.FSharp.Core.FSharpOption<int> _acType = acType;
                Microsoft.FSharp.Core.FSharpOption<int> _marginTradeType = marginTradeType;
                
                if (_acType != null) {
                    
                    if (_marginTradeType == null) {
                        account = Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>.Some(new Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>((MELSALIN.Model.BaseDef.AccountType) _acType.Value, MELSALIN.Model.BaseDef.MarginTerm.None));
                    } else {
                        account = Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>.Some(new Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>((MELSALIN.Model.BaseDef.AccountType) acType.Value, (MELSALIN.Model.BaseDef.MarginTerm) marginTradeType.Value));
                    }
                    
                } else {
                    
                    if (_marginTradeType != null) {
                        account = Microsoft.FSharp.Core.FSharpOption<Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>>.Some(new Tuple<MELSALIN.Model.BaseDef.AccountType, MELSALIN.Model.BaseDef.MarginTerm>(MELSALIN.Model.BaseDef.AccountType.None, (MELSALIN.Model.BaseDef.MarginTerm) _marginTradeType.Value));
                    }
                    
                }

                MELSALIN.Model.BaseDef.SecT secT = default(MELSALIN.Model.BaseDef.SecT);
                switch (cmdy) {
                    case MELSALIN.Model.BaseDef.Commodity.Genbutsu:
                        secT = MELSALIN.Model.BaseDef.SecT.Kabushiki;
                        break;
                    case MELSALIN.Model.BaseDef.Commodity.Sinyou:
                        secT = MELSALIN.Model.BaseDef.SecT.Kabushiki;
                        break;
                    default:
                        secT = MELSALIN.Model.BaseDef.SecT.Kabushiki;
                        break;
                }

                
                // Only the checked rows are sent, each with the quantity entered in its box.
                return MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.PositionCellFactory.OrderPopupWithPairsAction { @this = this, reSid = side, reCMgn = cashMrgn, hensaiPrm = account });
            }
        }
        
        /// <summary>
        /// Pushes the margin view for one row only when its Commodity value is the string "2";
        /// other rows, and any exception while reading the key or building the view, leave the
        /// screen as it is.
        /// </summary>
        public void PositionDetailMarginView(IKVOwner kvOwner, Items.ObservableItems<ExpenesesItem> expensesDetailList)
        {
            try {
                if (kvOwner.KeyValues["Commodity"] == "2") {
                    postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new PositionDetailMarginViewModel(kvOwner, expensesDetailList)));
                }
            } catch (Exception) {
            }
        }
        
        /// <summary>
        /// Wraps validate as an F# function of the same type the cells take as validF; a new
        /// wrapper is made on each read.
        /// </summary>
        public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Validate {
            get {
                return Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>.FromConverter(delegate (Microsoft.FSharp.Core.Unit arg) {
                    validate();
                    return null;
                });
            }
        }

        /// <summary>
        /// Builds the optional query tail: AccountType Some 4 with MarginTradeType None gives
        /// "&amp;AccountType=4"; Some 4 and Some 1 give "&amp;AccountType=4&amp;MarginTradeType=1";
        /// both None give an empty string, leaving only the four fixed parameters.
        /// </summary>
        internal string condition(Microsoft.FSharp.Core.FSharpOption<int> _accountType, Microsoft.FSharp.Core.FSharpOption<int> _marginTradeType)
        {
            string strAccountType;

            if (_accountType != null) {
                strAccountType = String.Format("&AccountType={0}", _accountType.Value);
            } else {
                strAccountType = "";
            }
            string strMarginTradeType;

            if (_marginTradeType != null) {
                strMarginTradeType = String.Format("&MarginTradeType={0}", _marginTradeType.Value);
            } else {
                strMarginTradeType = "";
            }
            return strAccountType + strMarginTradeType;
        }

        /// <summary>
        /// A row counts as selected only when it is checked and its box maximum (LeavesQty less
        /// HoldQty) is above zero.
        /// </summary>
        internal void validate()
        {
            // The filter keeps a cell when isCanHensai holds for its row and IsOrder is set.
            // Worked case: three checked cells of which two pass isCanHensai give two selected, so
            // both flags become true; with only one selected, only CanHensai is true.
            Model.PositionDetailListCellVM[] selectOrders = Microsoft.FSharp.Collections.SeqModule.ToArray<Model.PositionDetailListCellVM>(Microsoft.FSharp.Collections.SeqModule.Filter<Model.PositionDetailListCellVM>(Microsoft.FSharp.Core.FSharpFunc<Model.PositionDetailListCellVM, bool>.FromConverter(delegate (Model.PositionDetailListCellVM p) {
                return !(!PositionDetaliUtil.isCanHensai(p.KVOwner) || !p.IsOrder);
            }), detailList));
            _setCanHensai.Invoke(!(selectOrders.Length == 0));
            _setCanShiteiHensai.Invoke((selectOrders.Length > 1));
        }

        internal void request()
        { 
            // Cleared before sending, so the old rows are gone even before a reply arrives.
            this.ResultList.Clear();
            // Worked case: Commodity "2", symbol S, side 1, an exchange whose int value is 1 and
            // AccountType 4 give "Commodity=2&Symbol=S&Side=1&Exchange=1&AccountType=4"; Commodity
            // is the row's raw string, Exchange the enum's int value.
            var url = String.Format("Commodity={0}&Symbol={1}&Side={2}&Exchange={3}{4}", (kvOwner.KeyValues["Commodity"]), (symbol), (side), ((int)exchange),
                condition(acType, marginTradeType));
            // The reply goes to ConvF once, with no polling, and the endpoint is chosen by
            // commodity through modReqByCom with "GetPosition".
            this.RequestWithUrl(RestUtil.QueryParam.NewQ(url), Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>.FromConverter(delegate (Newtonsoft.Json.Linq.JToken response) {
                this.ConvF(response);
                return null;
            }), PollingMode.NoPolling, ModelCommonUtil.modReqByCom.Invoke(cmdy, "GetPosition"), null);
        }

        /// <summary>
        /// The row this list was opened from; request reads its Commodity value on each call.
        /// </summary>
        internal IKVOwner kvOwner;

        internal string symbol;

        internal MELSALIN.Model.BaseDef.ExchangeCode exchange;

        internal MELSALIN.Model.BaseDef.SecT secT;

        internal MELSALIN.Model.BaseDef.Commodity cmdy;

        internal int side;

        internal Microsoft.FSharp.Core.FSharpOption<int> acType;

        internal Microsoft.FSharp.Core.FSharpOption<int> marginTradeType;

        internal Microsoft.FSharp.Core.FSharpFunc<Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;

        /// <summary>
        /// The cells of the list; the subclass points its own field at this same collection, so
        /// cells it clears or adds are the ones validate checks here.
        /// </summary>
        internal ObservableCollection<Model.PositionDetailListCellVM> detailList;

        internal JsonParseUtil.JsonParser<Microsoft.FSharp.Collections.FSharpMap<string, Items.ObservableItems<Model.ExpenesesItem>>> positionListParser;

        internal MELSALIN.Model.BaseDef.Ticket _ticket;
        
        internal Microsoft.FSharp.Core.FSharpRef<string> _symbol;
        
        internal Microsoft.FSharp.Core.FSharpRef<string> _symbolForDisp;
        
        internal Microsoft.FSharp.Core.FSharpRef<string> _symbolName;
        
        internal Microsoft.FSharp.Core.FSharpRef<int> _side;
        
        internal Microsoft.FSharp.Core.FSharpRef<object> _exchangeName;
        
        internal Microsoft.FSharp.Core.FSharpRef<string> _exchangeNameForDisp;
        
        internal Microsoft.FSharp.Core.FSharpRef<string> _accountType;
        
        internal Microsoft.FSharp.Core.FSharpRef<string> _accountTypeForDisp;
        
        internal Microsoft.FSharp.Core.FSharpRef<string> _marginTradeTypeForDisp;
        
        internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> _setCanHensai;
        
        internal Microsoft.FSharp.Core.FSharpRef<bool> _canHensai;
        
        internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> _setCanShiteiHensai;
        
        internal Microsoft.FSharp.Core.FSharpRef<bool> _canShiteiHensai;
        
        internal MELSALIN.Common.CommonUtil.Subject<string> _mrgnTTSub;
    }

    // 読み込みレスポンス[GET /Position]
    [Serializable]
    public class PositionRepaymentSpecifiedViewModel : BasePositionDetailListViewModel
    {
        /// <summary>
        /// IDs of the rows checked in the list this view was opened from; isCheck tests membership
        /// in it.
        /// </summary>
        internal string[] orderIdArray;
        
        internal System.Collections.ObjectModel.ObservableCollection<PositionDetailListCellVM> detailList;
        
        internal JsonParseUtil.JsonParser<Microsoft.FSharp.Collections.FSharpMap<string, Items.ObservableItems<ExpenesesItem>>> positionListParser;

        internal Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
        
        internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> validate;

        /// <summary>
        /// Opened from the detail list with the IDs of the rows checked there; only those rows
        /// get a cell.
        /// </summary>
        public PositionRepaymentSpecifiedViewModel(IKVOwner kvOwner, string[] orderIdArray) : base(kvOwner)
        {
            this.orderIdArray = orderIdArray;
            // The list, parser and poster are the base's own, so the base's request, validation
            // and order command see the cells built here.
            detailList = base.detailList;
            positionListParser = base.positionListParser;
            postVMsg = base.postVMsg;
            validate = new Trading.Orders.PositionCellFactory.ValidateAction { @this = this };
        }

        /// <summary>
        /// Works in two steps: the position reply is stored first, then a symbol-detail request
        /// follows, and only that reply rebuilds the cells, so between the two the rows are new
        /// while the cells are still the old ones.
        /// </summary>
        public override void ConvF(Newtonsoft.Json.Linq.JToken posjt)
        {
            PositionRepaymentSpecifiedViewModel d = this;
            // Snapshot each row's entered quantity by id before the rows are rebuilt; a duplicate
            // id throws from Dictionary.Add, and an empty box is skipped.
            System.Collections.Generic.Dictionary<string, decimal> map = new System.Collections.Generic.Dictionary<string, decimal>();
            Microsoft.FSharp.Collections.SeqModule.Iterate<Model.PositionDetailListCellVM>(Microsoft.FSharp.Core.FSharpFunc<Model.PositionDetailListCellVM, Microsoft.FSharp.Core.Unit>.FromConverter(delegate (Model.PositionDetailListCellVM p) {
                if (p.NumBoxVM.NumOptSub.Value != null) {
                    map.Add(p.Id, p.NumBoxVM.NumOptSub.Value.Value);
                }
                return null;
            }), detailList);

            // Stores the reply's rows as the key-value list, with an empty pair sequence and an
            // empty command map.
            d.SetKVList(posjt, Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>(), null, Microsoft.FSharp.Collections.MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
            // Asks only for Symbol, Exchange, SecurityType and CalculatedPrice of the ticket's
            // symbol.
            var url = "Symbols=" + Ticket.ToString()+"&_select=Symbol,Exchange,SecurityType,CalculatedPrice";
            // posjt and the quantity snapshot are captured by the callback and handed to convSAF;
            // the error callback does nothing, so on failure the cells stay as they were.
            RestUtil.reqSA(ModelCommonUtil.modReqBySecT.Invoke(Ticket.securityType, "SymbolDetailListAll"), url,
                Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>.FromConverter(delegate (Newtonsoft.Json.Linq.JToken response) {
                    convSAF(response, posjt, map);
                    return null;
                }), 
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>.FromConverter(delegate (Microsoft.FSharp.Core.Unit error) {
                    return null;
                }));
        }
        
        /// <summary>
        /// Linear search with string equality; an empty orderIdArray leaves every id unchecked.
        /// </summary>
        internal bool isCheck(string id)
        {
            return !(Array.IndexOf(orderIdArray, id) < 0);
        }
         
        internal void convSAF(Newtonsoft.Json.Linq.JToken jt, Newtonsoft.Json.Linq.JToken posjt, System.Collections.Generic.Dictionary<string, decimal> d)
        {
            var jsa = ((Newtonsoft.Json.Linq.JArray)(jt["ResultList"]));
            // Each ResultList item becomes a pair list of its Symbol and Exchange strings.
            var symbolList = jsa
            .Select(item => new[] { 
                Tuple.Create("Symbol", item.Value<string>("Symbol")),
                Tuple.Create("Exchange", item.Value<string>("Exchange"))
            });
            // Matches those pairs to the PositionList rows using Symbol and Exchange as the keys.
            this.UpdateKVLists<IEnumerable<Tuple<string, string>>>(symbolList, "PositionList", null, new[] { "Symbol", "Exchange" });
                     
            detailList.Clear();

            // posjt is the position reply passed on from ConvF, parsed here into a map from each
            // row's ID to its expense items.
            var posList = JsonParseUtil.parse<Microsoft.FSharp.Collections.FSharpMap<string, Items.ObservableItems<ExpenesesItem>>>(positionListParser, posjt);
            // AddRepaymentCells receives this view model, the quantities snapshotted in ConvF and
            // that ID-to-expenses map.
            Trading.Orders.PositionCellFactory.AddRepaymentCells<Items.ObservableItems<ExpenesesItem>>(this, d, posList);
            // As in the detail list: the check runs on the rebuilt cells, so 返済注文 follows them.
            this.validate.Invoke(null);

            // With no cell left after the rebuild, the alert is started at once and not awaited.
            if (this.detailList.Count == 0) {
                var p = ViewInteraction.showAlert("この銘柄の有効な建玉はありません。", "OK");
                FSharpAsync.StartImmediate(p, null);
           }                      
        }
    }
}
