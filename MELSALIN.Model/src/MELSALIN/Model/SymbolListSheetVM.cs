/*
 * Shows the symbols of one sheet as key-value rows with quote fields and keeps the symbol list
 * manager in step with each reply. OnActivate calls RequestSheet, which takes one of two paths.
 * With a local store, it reads sheet 0, requests quotes once for its distinct tickets and builds
 * the rows in convpF2. Otherwise, it requests the sheet by number, handles the reply in convF,
 * then polls quotes for the tickets convF stored and merges each poll in convpF. Both paths set
 * NothingVisible from whether any rows are left and push the reply's delay flag into
 * NeedLoginDelay.
 */
namespace MELSALIN.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using MELSALIN.Common;
    using AccAttr = BaseDef.AccAttr;
    using AccUser = User.AccUser;
    using ExchangeCode = BaseDef.ExchangeCode;
    using ILoginMgr = CommonServices.ILoginMgr;
    using ISymbolListMgr = SymbolList.ISymbolListMgr;
    using SecT = BaseDef.SecT;
    using SymbolListItem = SymbolList.SymbolListItem;
    using SymbolListSheet = SymbolList.SymbolListSheet;
    using Ticket = BaseDef.Ticket;
    using ViewModelBase = MELSALIN.Model.Core.ViewModelBase;
    using JToken = Newtonsoft.Json.Linq.JToken;
    using Unit = Microsoft.FSharp.Core.Unit;
    
    /// <summary>
    /// 銘柄リスト ListKV-VM
    /// </summary>
    [Serializable]
    public class SymbolListSheetVM : ListKVVM, IDisposable {
        
        /// <summary>
        /// Receives this instance plus the security type, symbol, symbol code, exchange and short
        /// name of a tapped row.
        /// </summary>
        internal FSharpFunc<Tuple<SymbolListSheetVM, SecT, string, string, ExchangeCode, string>, Unit> onTapCallback;
        
        internal string name;
        
        internal int index;
        
        /// <summary>
        /// Self-reference cell set to this in the constructor; the CheckThis calls through it fail
        /// while it is still null.
        /// </summary>
        internal FSharpRef<SymbolListSheetVM> @this;
        
        internal ModelCommonUtil.NeedLoginDelay _needLoginDelay;
        
        /// <summary>
        /// Reads SecurityType through SecTConverter, then continues with SecTToTupleParser to give
        /// the type, symbol and exchange name triple that arrConv uses.
        /// </summary>
        internal JsonParseUtil.JsonParser<Tuple<SecT, string, string>> forSymbolParser;
        
        /// <summary>
        /// Parses the SymbolList array of a sheet reply, each element through
        /// SymbolListUtil.ticketParser.
        /// </summary>
        internal JsonParseUtil.JsonParser<Ticket[]> ticketsParser;
        
        internal ILoginMgr _loginMgr;
        
        internal ISymbolListMgr _slMgr;
        
        internal FSharpFunc<bool, Unit> setNothingVisible;
        
        /// <summary>
        /// Backing cell read by NothingVisible; this class writes it only through
        /// setNothingVisible.
        /// </summary>
        internal FSharpRef<bool> _nothingVisible;
        
        /// <summary>
        /// Tickets from the last successful sheet reply; starts empty and is read each time the
        /// polling query is built.
        /// </summary>
        internal IEnumerable<Ticket> _quoteTickets;
        
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        
        internal int initStage;
        
        public SymbolListSheetVM(int index, string name, FSharpFunc<Tuple<SymbolListSheetVM, SecT, string, string, ExchangeCode, string>, Unit> onTapCallback)
            : base("SymbolSheet", MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("SymbolList", SeqModule.Empty<string>()) })) {
            this.@this = new FSharpRef<SymbolListSheetVM>(null);
            this.onTapCallback = onTapCallback;
            this.name = name;
            this.index = index;
            this.@this.contents = this;
            _needLoginDelay = new ModelCommonUtil.NeedLoginDelay(this);
            forSymbolParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<SecT>("SecurityType", new Trading.Orders.SymbolListParsers.SecTConverter()), new Trading.Orders.SymbolListParsers.SecTToTupleParser());
            ticketsParser = JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("SymbolList", JsonParseUtil.arrayAs(SymbolListUtil.ticketParser)), new Trading.Orders.SymbolListParsers.TicketArrayReturn());
            _loginMgr = MELSALIN.Services.resolve<ILoginMgr>();
            _slMgr = MELSALIN.Services.resolve<ISymbolListMgr>();
            // toProp returns the backing cell and the setter of the NothingVisible property,
            // starting at false.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> nothingVisibleProp = toProp(false, "NothingVisible");
            _nothingVisible = nothingVisibleProp.Item1;
            setNothingVisible = nothingVisibleProp.Item2;
            _quoteTickets = SeqModule.Empty<Ticket>();
            postVMsg = new Trading.Orders.SymbolListParsers.SheetVMMessagePoster(this);
            initStage = 1;
        }
        
        public override void OnActivate() {
            if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Every activation issues a new sheet request, so rows are reloaded each time the view
            // becomes active.
            this.RequestSheet();
        }
        
        public void HandleTap(KVOwner kvOwner) {
            if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            // Symbol, Exchange and SymbolNameS are read straight from the row's key-value map. The
            // symbol code and security type come through ModelCommonUtil helpers, and the exchange
            // text is converted with sToEx.
            string symbol = kvOwner.KeyValues["Symbol"];
            string symbolCode = ModelCommonUtil.kvSymbolCode(kvOwner);
            ExchangeCode exchange = ModelCommonUtil.sToEx(kvOwner.KeyValues["Exchange"]);
            SecT secType = ModelCommonUtil.kvSecT(kvOwner);
            string symbolName = kvOwner.KeyValues["SymbolNameS"];
            onTapCallback.Invoke(new Tuple<SymbolListSheetVM, SecT, string, string, ExchangeCode, string>(this, secType, symbol, symbolCode, exchange, symbolName));
        }
        
        public void ToSymbolDetailView(KVOwner kvOwner) {
            if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            try {
                ViewModelBase detailVM = ModelCommonUtil.toSymbolDetailVM(kvOwner, null);
                SecT secType = ModelCommonUtil.kvSecT(kvOwner);
                // Index and FOP types open the detail as a popup; every other type is pushed onto
                // navigation.
                switch (secType) {
                    case SecT.Index:
                    case SecT.FOP:
                        postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(detailVM));
                        break;
                    default:
                        postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(detailVM));
                        break;
                }
            }
            catch (Exception exn) {
                // A failure in building or posting the detail is logged at error level and
                // answered with a retry alert. The alert is started immediately, not awaited, and
                // the exception is not rethrown.
                string message = exn.ToString();
                Log.logF.Invoke(Log.LogType.LTERR, message);
                FSharpAsync<Unit> alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
                FSharpAsync.StartImmediate(alert, null);
            }
        }
        
        public ModelCommonUtil.NeedLoginDelay NeedLoginDelay {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _needLoginDelay;
            }
        }
        
        public int Index {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return index;
            }
        }
        
        public string Name {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return name;
            }
        }
        
        public bool NothingVisible {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _nothingVisible.Value;
            }
        }
        
        void System.IDisposable.Dispose() {
            // Releases the login-delay helper, the one disposable object this class creates.
            if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            ((IDisposable)_needLoginDelay).Dispose();
        }
        
        /// <summary>
        /// Adds display fields to one sheet row. An AccUser gives IsAccount True plus its
        /// shinyouKouzaFlag and optionOKouzaFlag, and any other user gives all three False.
        /// SymbolForDisp keeps the symbol only for Stk and Idx rows, and ExchangeNameForDisp is
        /// blank only for Index rows. For example, an FOP row for an AccUser gets an empty
        /// SymbolForDisp and keeps its exchange name.
        /// </summary>
        internal IEnumerable<Tuple<string, string>> arrConv<TKey>(TKey key, JToken jo) {
            Tuple<SecT, string, string> symbolInfo = JsonParseUtil.parse(forSymbolParser, jo);
            SecT secType = symbolInfo.Item1;
            string symbol = symbolInfo.Item2;
            string exchangeName = symbolInfo.Item3;
            User user = _loginMgr.CurrentUser;
            Tuple<bool, bool, bool> flags;
            if (user is AccUser) {
                AccAttr accAttr = ((AccUser)(user))._accAttr;
                flags = new Tuple<bool, bool, bool>(true, accAttr.shinyouKouzaFlag, accAttr.optionOKouzaFlag);
            }
            else {
                flags = new Tuple<bool, bool, bool>(false, false, false);
            }
            bool isShinyouKouza = flags.Item2;
            bool isFOPKouza = flags.Item3;
            bool isAccount = flags.Item1;
            string symbolForDisp;
            switch (secType) {
                case SecT.Stk:
                case SecT.Idx:
                    symbolForDisp = symbol;
                    break;
                default:
                    symbolForDisp = "";
                    break;
            }
            string exchangeNameForDisp;
            if ((secType == SecT.Index)) {
                exchangeNameForDisp = "";
            }
            else {
                exchangeNameForDisp = exchangeName;
            }
            // Booleans become "True" or "False" through bool.ToString.
            return Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray<Tuple<string, string>>(new Tuple<string, string>[] {
                        new Tuple<string, string>("IsSinyouKouza", isShinyouKouza.ToString()),
                        new Tuple<string, string>("IsFOPKouza", isFOPKouza.ToString()),
                        new Tuple<string, string>("IsAccount", isAccount.ToString()),
                        new Tuple<string, string>("SymbolForDisp", symbolForDisp),
                        new Tuple<string, string>("ExchangeNameForDisp", exchangeNameForDisp)}));
        }
        
        internal void convF(JToken jt) {
            // A Result other than 0 only marks the sheet as empty, and leaves the current rows,
            // the stored tickets and the manager's sheet as they were.
            int result = jt["Result"].Value<int>();
            if ((result == 0)) {
                // Rows are built from the reply, with arrConv adding display fields to each entry
                // and with no commands attached.
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(FuncConvert.FromFunc((Func<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>)(entry => this.arrConv(entry.Item1, entry.Item2)))), MapModule.Empty<string, ICommand>(), true);
                IEnumerable<Ticket> tickets = JsonParseUtil.parse(ticketsParser, jt);
                // Stored so that the polling query, rebuilt from _quoteTickets on every poll, asks
                // for the symbols of this reply.
                _quoteTickets = tickets;
                // The manager's copy of this sheet number is aligned with the SymbolList array of
                // the reply.
                _slMgr.SyncSheet(index, ((JArray)(jt["SymbolList"])));
                bool asDelay = JsonParseUtil.parse(ModelCommonUtil.asDelayParser, jt);
                ModelCommonUtil.NeedLoginDelay loginDelay = _needLoginDelay;
                loginDelay._asDelaySub.Value = asDelay;
                // NothingVisible becomes true when the reply yields no rows.
                setNothingVisible.Invoke((Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).ResultList.Count == 0));
            }
            else {
                setNothingVisible.Invoke(true);
            }
        }
        
        /// <summary>
        /// Handles a polling update: each row's quote under Symbol, merged into existing entries by
        /// Symbol plus Exchange. ServerTime falls back to an empty string when it is absent.
        /// </summary>
        internal void convpF(JToken jt) {
            JArray resultList = ((JArray)(jt["ResultList"]));
            IEnumerable<IEnumerable<Tuple<string, string>>> rows = SeqModule.Map(FuncConvert.FromFunc((Func<JToken, IEnumerable<Tuple<string, string>>>)(row => {
                        // Only the Symbol object of each row is flattened, so other fields of the
                        // row are not carried into the update.
                        return RestUtil.FlattenJson(true, "", (JObject)row["Symbol"]);
                    })), resultList);
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).UpdateKVLists<IEnumerable<Tuple<string, string>>>(rows, "SymbolList", null, Operators.CreateSequence<string>(ListModule.OfArray<string>(new string[] {
                            "Symbol",
                            "Exchange"})));
            // ServerTime is written onto the shared result object, not onto individual rows.
            KVOwner resultObj = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).ResultObj;
            string serverTimeKey = "ServerTime";
            JsonParseUtil.JsonParser<string> serverTimeParser = JsonParseUtil.atAs<string>("ServerTime", FuncConvert.FromFunc((Func<JToken, string>)(token => token.Value<string>())));
            resultObj.SetKV(Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray<Tuple<string, string>>(new Tuple<string, string>[] {
                            new Tuple<string, string>(serverTimeKey, JsonParseUtil.parse(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(), serverTimeParser, ""), jt))})));
        }
        
        /// <summary>
        /// Builds rows for the local-store path in the order of sheet.symbols, not the reply's
        /// order. Reply rows are keyed by a Ticket of security type, symbol and exchange. A sheet
        /// item with no matching reply row is dropped, and if the reply holds one ticket twice,
        /// Map.ofSeq keeps the later row. For example, items A, B, C with reply rows for A and C
        /// give two rows, A then C.
        /// </summary>
        internal void convpF2(JToken jt, SymbolListSheet sheet) {
            JArray resultList = ((JArray)(jt["ResultList"]));
            FSharpMap<Ticket, Tuple<IEnumerable<Tuple<string, string>>, JToken>> rowsByTicket = MapModule.OfSeq(SeqModule.Map(FuncConvert.FromFunc((Func<JToken, Tuple<Ticket, Tuple<IEnumerable<Tuple<string, string>>, JToken>>>)(row => {
                                                KVOwner rowKV = new KVOwner();
                                                string symbol;
                                                // Rows whose exchange converts to XJX take the fixed
                                                // symbol set here instead of their own Symbol field,
                                                // both in the row keys and in the ticket used for
                                                // matching.
                                                if ((ModelCommonUtil.toEx(row["Exchange"].Value<int>()) == ExchangeCode.XJX)) {
                                                    symbol = "1306";
                                                }
                                                else {
                                                    symbol = row["Symbol"].Value<string>();
                                                }
                                                // The whole row is flattened first, then Symbol and
                                                // Exchange are set again, so they carry the matching
                                                // symbol and the ExchangeCode name from toEx.
                                                rowKV.SetKV(RestUtil.FlattenJson(true, "", (JObject)row));
                                                rowKV.SetKV(Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray<Tuple<string, string>>(new Tuple<string, string>[] {
                                                                new Tuple<string, string>("Symbol", symbol),
                                                                new Tuple<string, string>("Exchange", ModelCommonUtil.toEx(row["Exchange"].Value<int>()).ToString())})));
                                                return new Tuple<Ticket, Tuple<IEnumerable<Tuple<string, string>>, JToken>>(new Ticket(ModelCommonUtil.toSecT(row["SecType"].Value<int>()), symbol, ModelCommonUtil.toEx(row["Exchange"].Value<int>())), new Tuple<IEnumerable<Tuple<string, string>>, JToken>(MapModule.ToSeq(rowKV.KeyValues.map), row));
                                            })), resultList));
            FSharpList<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>> matched = ListModule.Choose(FuncConvert.FromFunc((Func<FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>>, FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>>>)(found => found)), ListModule.Map(FuncConvert.FromFunc((Func<SymbolListItem, FSharpOption<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>>>)(it => {
                            Ticket ticket = it.Ticket;
                            return OptionModule.Map(FuncConvert.FromFunc((Func<Tuple<IEnumerable<Tuple<string, string>>, JToken>, Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>>)(matchValue => {
                                    return new Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>(matchValue.Item1, ModelCommonUtil.toSymbolListItem(matchValue.Item2));
                                })), MapModule.TryFind(ticket, rowsByTicket));
                        })), sheet.symbols));
            // Rows are replaced as a whole, with no extra fields per row and no commands.
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).SetKVLists(ListModule.Map(FuncConvert.FromFunc((Func<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>, IEnumerable<Tuple<string, string>>>)(tup => tup.Item1)), matched), MapModule.Empty<string, ICommand>(), true);
            setNothingVisible.Invoke((Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).ResultList.Count == 0));
            // Sheet 0 in the manager receives only the matched items, each rebuilt from its reply
            // row by toSymbolListItem.
            _slMgr.SyncSheetItems(0, ListModule.Map(FuncConvert.FromFunc((Func<Tuple<IEnumerable<Tuple<string, string>>, SymbolListItem>, SymbolListItem>)(tup => tup.Item2)), matched));
            KVOwner resultObj = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).ResultObj;
            string serverTimeKey = "ServerTime";
            // Here ServerTime comes from the token's ToString, with "" when the key is absent.
            JsonParseUtil.JsonParser<string> serverTimeParser = JsonParseUtil.atAs<string>("ServerTime", FuncConvert.FromFunc((Func<JToken, string>)(token => token.ToString())));
            resultObj.SetKV(Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray<Tuple<string, string>>(new Tuple<string, string>[] {
                            new Tuple<string, string>(serverTimeKey, JsonParseUtil.parse(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(), serverTimeParser, ""), jt))})));
            // The reply's delay flag goes into NeedLoginDelay, as convF does on the server path.
            bool asDelay = JsonParseUtil.parse(ModelCommonUtil.asDelayParser, jt);
            ModelCommonUtil.NeedLoginDelay loginDelay = _needLoginDelay;
            loginDelay._asDelaySub.Value = asDelay;
        }
        
        internal void RequestSheet() {
            // With a local store, sheet 0 of the manager is used whatever index holds, and an
            // empty sheet skips the request and just sets NothingVisible.
            if (_slMgr.IsLocalStore()) {
                SymbolListSheet sheet = _slMgr.GetSymbolListSheet(0);
                if ((sheet.symbols.Length != 0)) {
                    // Duplicate tickets are removed before joining with commas. For example,
                    // tickets t1, t2, t1 give Ticket=t1,t2, using each ticket's string form.
                    string query = $"Ticket={String.Join(",", SeqModule.Distinct<Ticket>(sheet.Tickets))}";
                    // Sends one request with no polling; the loaded sheet is captured, so convpF2
                    // matches the reply against this same snapshot.
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).RequestWithUrl(RestUtil.QueryParam.NewQ(query), FuncConvert.FromFunc((Func<JToken, Unit>)(j => {
                                this.convpF2(j, sheet);
                                return null;
                            })), PollingMode.NoPolling, "QutPolling", FSharpOption<bool>.Some(true));
                }
                else {
                    setNothingVisible.Invoke(true);
                }
            }
            else {
                // The server path asks for the sheet by its number, and the reply goes to convF.
                string query = $"SheetNo={this.index}";
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SymbolListSheetVM>(this.@this.contents).Request(RestUtil.QueryParam.NewQ(query), FuncConvert.FromFunc((Func<JToken, Unit>)(j => {
                            this.convF(j);
                            return null;
                        })), PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQF(FuncConvert.FromFunc((Func<Unit, string>)(_ => $"Ticket={String.Join(",", SeqModule.Distinct<Ticket>(_quoteTickets))}"))), FuncConvert.FromFunc((Func<JToken, Unit>)(j => {
                                this.convpF(j);
                                return null;
                            }))), FSharpOption<bool>.Some(true));
            }
        }
    }
}
