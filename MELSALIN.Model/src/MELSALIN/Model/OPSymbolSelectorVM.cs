/*
 * Drives the option month list. On activation it sets account-dependent flags, then requests the
 * month list from a REST endpoint, parses each entry into an OPSymbol and regroups the results by
 * security type into SymbolGroups. Each parsed symbol carries seleF, so picking it pushes a view
 * for its type and month. The settings popup stores a month count and sort order in _reqMonth and
 * _reqSort, which the next RequestSymbols call reads. _refreshingSub goes true before each
 * request, and both the success and failure callbacks set it back to false.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    [Serializable]
    public class OPSymbolSelectorVM : ViewModelBase
    {
        internal readonly FSharpFunc<ViewMessage, Unit> postVMsg;
        internal readonly CommonServices.ILoginMgr _loginMgr;
        internal readonly ObservableCollection<OPSymbolGrp> _sGrpCol;
        internal readonly Subject<bool> _refreshingSub;
        /// <summary>
        /// 0 means no NewestCount filter; any other value is sent as the number of newest months.
        /// </summary>
        internal int _reqMonth;
        /// <summary>
        /// 0 sorts by SecurityType ascending; any other value sorts descending.
        /// </summary>
        internal int _reqSort;
        internal readonly Subject<bool> _openAcVis;
        internal readonly Subject<bool> _isEnabledSub;
        internal readonly ICommand _refreshCmd;
        /// <summary>
        /// The option month list: no groups until the first reply, all months in ascending order,
        /// the settings button enabled; the refresh command asks again.
        /// </summary>
        public OPSymbolSelectorVM()
        {
            postVMsg = new Trading.Orders.OptionChainUtil.SelectorPostMessage(this);
            _loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
            _sGrpCol = new ObservableCollection<OPSymbolGrp>();
            _refreshingSub = new Subject<bool>(false);
            _openAcVis = new Subject<bool>(false);
            _isEnabledSub = new Subject<bool>(true);
            _refreshCmd = VmUtil.toEverCmd(new Trading.Orders.OptionChainUtil.SetRefreshingAndRequest { @this = this });
        }
        public ObservableCollection<OPSymbolGrp> SymbolGroups => _sGrpCol;
        public override void OnActivate()
        {
            // Runs on every activation, so each return to the view re-reads the current user and
            // requests the list again.
            setOpenAcVis();
            RequestSymbols();
        }
        public ICommand RefreshCmd => _refreshCmd; public Subject<bool> RefreshingSub => _refreshingSub;
        public Subject<bool> OpenAcVisSub => _openAcVis; public Subject<bool> IsEnabledSub => _isEnabledSub;
        public void ToSettingView()
        {
            // Month choices pair a label with the value stored in _reqMonth: 4 asks for the newest
            // four months and 0 for all of them.
            var vsTop = FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("4限月", 4), FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("全限月", 0), FSharpList<Tuple<string, int>>.Empty));
            // Order choices store 0 or 1 in _reqSort, which RequestSymbols turns into ascending or
            // descending.
            var vsBot = FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("NK225", 0), FSharpList<Tuple<string, int>>.Cons(new Tuple<string, int>("TOPIX", 1), FSharpList<Tuple<string, int>>.Empty));
            // The popup is given the current _reqMonth and _reqSort. Its callback stores the
            // chosen pair and requests again at once, so a new setting shows without a manual
            // refresh.
            var vm = new DerivSymbolFilterSettingVM(vsTop, _reqMonth, "限月", vsBot, _reqSort, "表示順"
                , FuncConvert.FromAction<Tuple<int, int>>(x => { registF(x.Item1, x.Item2); RequestSymbols(); }));
            postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(vm));
        }
        internal void setOpenAcVis()
        {
            // When the flag is off, both subjects keep their constructor values, false and true.
            // When it is on, the open-account subject is true and the enabled subject false
            // exactly when isShisuuSakimonoKouza rejects the current user.
            if (Environment.useAcPrdType)
            {
                var b = !ModelCommonUtil.isShisuuSakimonoKouza(_loginMgr.CurrentUser);
                _openAcVis.Value = b;
                _isEnabledSub.Value = !b;
            }
        }
        internal JsonParseUtil.JsonParser<OPSymbol> itemParser(FSharpFunc<OPSymbol, Unit> seleF)
        {
            // Reads SecurityType first, then builds the symbol from Name, YearMonthStr and
            // YearMonth of the same token, and reports success together with that token.
            return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<BaseDef.SecT>("SecurityType", new ModelCommonUtil.JTokenToSecT()), FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<OPSymbol>>.FromConverter(secT =>
                new JsonParseUtil.JsonParser<OPSymbol>(FSharpFunc<JToken, JsonParseUtil.JsonParseResult<OPSymbol>>.FromConverter(jo => JsonParseUtil.JsonParseResult<OPSymbol>.NewJParseSuccess(new OPSymbol(
                                     secT,
                                     JsonParseUtil.parse(JsonParseUtil.atAs<string>("Name", new ModelCommonUtil.JTokenToStringConverter()), jo),
                                     JsonParseUtil.parse(JsonParseUtil.atAs<string>("YearMonthStr", new ModelCommonUtil.JTokenToStringConverter()), jo),
                                     JsonParseUtil.parse(JsonParseUtil.atAs<string>("YearMonth", new ModelCommonUtil.JTokenToStringConverter()), jo),
                                     seleF), jo)))));
        }
        internal void seleF(OPSymbol symbol)
        {
            // Pushes a list view for the picked symbol's security type and month code.
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new OPViewListVM(symbol.SecT, symbol.YearMonth)));
        }
        internal void RequestSymbols()
        {
            // Example: _reqMonth 4 and _reqSort 1 give "NewestCount=4&_orderby=SecurityType desc";
            // 0 and 0 give "&_orderby=SecurityType asc", with nothing before the ampersand.
            var filmon = _reqMonth == 0 ? "" : "NewestCount=" + _reqMonth.ToString();
            var order = _reqSort == 0 ? "asc" : "desc";
            var query = string.Format("{0}&_orderby=SecurityType {1}", filmon, order);
            // The reply's ResultList array is parsed item by item. The selection function wraps
            // seleF and returns null, the runtime form of F# unit.
            var reqAsync = RestUtil.reqOnceBase("OptionSymbolYearMonthList", query,
                    JsonParseUtil.parseAt<OPSymbol[]>("ResultList", JsonParseUtil.arrayAs(itemParser(FSharpFunc<OPSymbol, Unit>.FromConverter(symbol => { seleF(symbol); return null; })))),
                    FuncConvert.FromAction<OPSymbol[]>(symbols => { toGroups(symbols); _refreshingSub.Value = false; }),
                    FuncConvert.FromAction<Unit>(_ => _refreshingSub.Value = false), false);
            // Set before starting because StartImmediate begins running on this thread, and if the
            // request finishes without waiting, a callback lowers the flag before StartImmediate
            // returns.
            _refreshingSub.Value = true;
            FSharpAsync.StartImmediate(reqAsync, null);
        }
        /// <summary>
        /// Replaces the groups with one group a security type, in the order the reply lists the
        /// types, each named by its first month's Name.
        /// </summary>
        internal void toGroups(OPSymbol[] symbols)
        {
            _sGrpCol.Clear();
            // GroupBy never yields an empty group, so items[0] exists. Example: months A(x), B(y),
            // C(x) give group x holding [A, C] named A.Name, then group y holding [B].
            foreach (var grp in System.Linq.Enumerable.GroupBy(symbols, x => x.SecT))
            {
                var items = System.Linq.Enumerable.ToArray(grp);
                _sGrpCol.Add(new OPSymbolGrp(items[0].Name, grp.Key, new Items.ObservableItems<OPSymbol>(items)));
            }
        }
        internal void registF(int month, int sort)
        {
            // Only stores the values; callers request again themselves, as the popup callback
            // does.
            _reqMonth = month;
            _reqSort = sort;
        }
    }
}
