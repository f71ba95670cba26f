/*
 * Keeps a user's sheets of favourite symbols. It reads sheet headers and items from JSON through
 * chains of parser continuations, writes them back as JSON, and holds the result in SymbolListMgr
 * as a map from sheet number to a mutable SymbolListSheet. Two backends implement
 * ISymbolListService: SymbolListApiService calls the REST endpoints SymbolSheetList, SymbolSheet
 * and EditSymbolSheet, and SymbolListLocalService reads and writes one sheet in storage.
 * SymbolListService picks one of them on every call. Data flows from a backend response, through
 * the parsers, into callbacks such as OnSheetListSynced and OnPartialSheetSynced, which change the
 * container; onUpdateList then diffs the old and new lists and raises per-symbol events.
 * initializeSheet must run before anything indexes the container, and an edit made with sync on
 * reaches the container only from the service's success callback.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
namespace MELSALIN.Model 
{
    public static partial class SymbolList 
    {
        /// <summary>
        /// Builds the item parser for sheet no. Fields are read in a fixed chain: SeqNum,
        /// SecurityType, Symbol, SymbolCode, SymbolNameS, Exchange, ExchangeName, Memo.
        /// </summary>
        internal static JsonParseUtil.JsonParser<SymbolList.SymbolListItem> slParser(int no)
        {
            // SeqNum opens the chain and has no fallback value, unlike SecurityType, SymbolCode,
            // SymbolNameS and ExchangeName. The sheet number no is not read from the JSON: it is
            // carried through every continuation and stamped on the finished item.
            return JsonParseUtil.jparser.Bind<int, SymbolList.SymbolListItem>(JsonParseUtil.atAs<int>("SeqNum", new SymbolList.SeqNumReader()), new SymbolList.OnSeqNum(no));
        }

        /// <summary>
        /// Builds the sheet header parser: SheetNo, SheetName and RegisteredCount. Items stay empty
        /// and are filled by a separate per-sheet request.
        /// </summary>
        internal static JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> sheetParser(int maxCount)
        {
            // maxCount is not read from the JSON. It is passed through to every sheet this parser
            // builds, so all sheets in one response share the same limit.
            return JsonParseUtil.jparser.Bind<int, SymbolList.SymbolListSheet>(JsonParseUtil.atAs<int>("SheetNo", new SymbolList.SheetNoReader()), new SymbolList.OnSheetNo(maxCount));
        }

        /// <summary>
        /// Rebuilds the sheet map for the user with default sheets first, then fetches sheet data
        /// only for account users and the open user. For any other user the default, empty sheets
        /// remain.
        /// </summary>
        internal static void initializeCore(SymbolList.SymbolListMgr mgr, User user, Unit unit)
        {
            // An empty override list means no sheet is carried over, so every key in the new map
            // gets a default sheet.
            FSharpList<SymbolList.SymbolListSheet> noOverride = FSharpList<SymbolList.SymbolListSheet>.Empty;
            // initializeSheet replaces _container as a whole, so sheets and items from a previous
            // user are gone before any sync starts.
            mgr.initializeSheet(user, noOverride);
            // Any AccUser matches, whatever it holds; only the open user is compared by value.
            // Other users keep the empty default sheets built just above.
            if (user is User.AccUser || user.Equals((object)User.OpenUser, LanguagePrimitives.GenericEqualityComparer))
            {
                // The local store pulls item lists along with sheet headers (isWithItems true);
                // the server only refreshes names and counts here, and item lists are fetched per
                // sheet later.
                if (mgr.isLocalStore())
                {
                    mgr.syncSheetList(true);
                }
                else
                {
                    // Both branches go through syncSheetList, which returns at once when sync is
                    // switched off, so the default sheets stay in that case too.
                    mgr.syncSheetList(false);
                }
            }
        }

        /// <summary>
        /// Appends the new items to the sheet's current list, renumbers the combined list from 1
        /// and applies it, which raises the per-symbol change events before onF runs.
        /// </summary>
        internal static void appendAndUpdatePartial(SymbolList.SymbolListMgr mgr, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF, int no, string updName, Unit unit)
        {
            // Existing items keep their order and the new ones follow them; duplicates are not
            // filtered out here.
            FSharpList<SymbolList.SymbolListItem> appended = Operators.op_Append<SymbolList.SymbolListItem>(mgr._container[no].symbols, symbolList);
            // reIndexSymbolList builds new item objects carrying sheet number no and sequence
            // numbers from 1. For example, 3 existing items plus 2 new ones come out numbered 1 to
            // 5.
            FSharpList<SymbolList.SymbolListItem> slsl = mgr.reIndexSymbolList(no, appended);
            // onUpdateList sets the name, the list and the registered count, and raises removed
            // and added events against the list that was there before.
            mgr.onUpdateList(no, updName, slsl);
            // onF runs synchronously after every symbol event has been raised.
            onF.Invoke((Unit)null);
        }

        /// <summary>
        /// Puts symbolList in place as the sheet's whole list, renumbered from 1, which raises the
        /// per-symbol change events before onF runs (appendAndUpdatePartial appends to the
        /// current list instead).
        /// </summary>
        internal static void appendAndUpdate(SymbolList.SymbolListMgr mgr, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF, int no, string updName, Unit unit)
        {
            // The current container items are not included, so any symbol missing from symbolList
            // is reported as removed by onUpdateList.
            FSharpList<SymbolList.SymbolListItem> slsl = mgr.reIndexSymbolList(no, symbolList);
            mgr.onUpdateList(no, updName, slsl);
            onF.Invoke((Unit)null);
        }

        /// <summary>Two items are the same symbol when their tickets are equal.</summary>
        [Serializable]
        internal sealed class SymbolListItemComparer : System.Collections.Generic.IEqualityComparer<SymbolList.SymbolListItem>
        {
            /// <summary>
            /// Each call builds two Ticket values from SecT, Symbol and the converted Exchange, so
            /// the result depends on Ticket's own Equals. Sequence number, sheet number, names and
            /// memo play no part.
            /// </summary>
            public bool Equals(SymbolList.SymbolListItem x, SymbolList.SymbolListItem y) => x.Ticket.Equals(y.Ticket);
            /// <summary>
            /// The hash goes through Ticket as Equals does, so that Except in onUpdateList groups
            /// items correctly.
            /// </summary>
            public int GetHashCode(SymbolList.SymbolListItem obj) => obj.Ticket.GetHashCode();
        }

        #region 銘柄一覧の項目
        [Serializable]
        public partial class SymbolListItem : MELSALIN.Model.Core.ViewModelBase
        {
            internal string symbolName;
            internal string symbolCode;
            internal string symbol;
            internal MELSALIN.Model.BaseDef.SecT secT;
            /// <summary>
            /// no is the sheet number the item belongs to and index is its sequence within that
            /// sheet. No is read-only, while Index can be written.
            /// </summary>
            internal int no;
            internal string memo;
            internal string exchangeName;
            internal string exchange;
            internal MELSALIN.Common.CommonUtil.Subject<string> _symbolForDispSub;
            internal MELSALIN.Common.CommonUtil.Subject<string> _exNameDispSub;
            internal MELSALIN.Common.CommonUtil.Subject<int> _secTIntSub;
            /// <summary>
            /// setEnabled and _enabled come from the same ToProp call. The ref cell holds the
            /// current value and setEnabled is the only writer of it in this code.
            /// </summary>
            internal FSharpFunc<bool, Unit> setEnabled;
            internal FSharpRef<bool> _enabled;
            internal System.Windows.Input.ICommand _inversionCmd;
            /// <summary>
            /// SetItemIndex writes 0-based positions here before a local save, while ReIndexItem
            /// builds items numbered from 1.
            /// </summary>
            internal int index;
            /// <summary>
            /// Stays 0 until the constructor's last statement sets it to 1, and every accessor
            /// checks it.
            /// </summary>
            internal int initCount;

            /// <summary>
            /// The parameters come in this order: sheet number, sequence, security type, symbol,
            /// code, name, exchange, exchange name, memo. ToClone, ReIndexItem and OnMemo all pass
            /// their arguments in this order, so reordering them here breaks every caller silently
            /// where the types match.
            /// </summary>
            public SymbolListItem(int no, int index, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string symbolName, string exchange, string exchangeName, string memo)
            {
                this.no = no; this.index = index; this.secT = secT; this.symbol = symbol; this.symbolCode = symbolCode;
                this.symbolName = symbolName; this.exchange = exchange; this.exchangeName = exchangeName; this.memo = memo;
                // The code and the exchange name are what the sheet row shows; the flag image binds
                // the security type as an int.
                this._symbolForDispSub = new MELSALIN.Common.CommonUtil.Subject<string>(symbolCode);
                this._exNameDispSub = new MELSALIN.Common.CommonUtil.Subject<string>(exchangeName);
                this._secTIntSub = new MELSALIN.Common.CommonUtil.Subject<int>((int)secT);
                // The property starts at true, so every newly built item is enabled, including
                // clones and renumbered copies.
                Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> enabledProp = this.ToProp<bool>(true).Invoke("Enabled");
                this._enabled = enabledProp.Item1;
                this.setEnabled = enabledProp.Item2;
                // The command wraps EnabledToggler, which ignores its parameter and flips the
                // current value.
                this._inversionCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new SymbolList.EnabledToggler { @this = this });
                // This is set last, after every field has been assigned.
                this.initCount = 1;
            }

            /// <summary>A separate item with the same fields, for an editor's working list.</summary>
            public SymbolListItem ToClone()
            {
                // The enabled state is not copied: the clone starts enabled because the
                // constructor always passes true. It also gets its own display subjects, seeded
                // from the copied fields.
                return new SymbolListItem(this.no, this.index, this.secT, this.symbol, this.symbolCode, this.symbolName, this.exchange, this.exchangeName, this.memo);
            }

            /// <summary>An item from a search result: sequence 0 and no memo.</summary>
            public SymbolListItem(int no, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string symbolName, string exchange, string exchangeName)
                : this(no, 0, secT, symbol, symbolCode, symbolName, exchange, exchangeName, "")
            {
            }

            /// <summary>An item registered by its ticket alone: no name, exchange name or memo yet.</summary>
            public SymbolListItem(int no, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string exchange)
                : this(no, 0, secT, symbol, symbolCode, "", exchange, "", "")
            {
            }

            /// <summary>
            /// There is no setter. The sheet number changes only by building a new item, as
            /// ReIndexItem does.
            /// </summary>
            public int No
            {
                get
                {
                    // Every accessor fails until construction has finished, as signalled by
                    // initCount reaching 1.
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return no;
                }
            }

            /// <summary>
            /// Settable so that LocalEditSheetBody can renumber items in place before writing them.
            /// </summary>
            public int Index
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return index;
                }
                set
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    index = value;
                }
            }

            #region Reactive Property series
            /// <summary>証券種別</summary>
            public MELSALIN.Model.BaseDef.SecT SecT
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return secT;
                }
            }
            #endregion

            public string Symbol
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return symbol;
                }
            }

            public string SymbolCode
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return symbolCode;
                }
            }

            public string SymbolName
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return symbolName;
                }
            }

            public string Exchange
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return exchange;
                }
            }

            public string ExchangeName
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return exchangeName;
                }
            }

            public string Memo
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return memo;
                }
            }

            public MELSALIN.Common.CommonUtil.Subject<string> SymbolDispSub
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return _symbolForDispSub;
                }
            }

            public MELSALIN.Common.CommonUtil.Subject<string> ExNameDispSub
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return _exNameDispSub;
                }
            }

            public MELSALIN.Common.CommonUtil.Subject<int> SecTIntSub
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return _secTIntSub;
                }
            }

            /// <summary>
            /// Reads the ref cell directly, so it reflects the latest call to setEnabled.
            /// </summary>
            public bool Enabled
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return _enabled.contents;
                }
            }

            /// <summary>
            /// Goes through the setter from ToProp instead of writing _enabled, so whatever that
            /// setter does on change happens here too.
            /// </summary>
            public void SetEnabled(bool enabled)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                setEnabled.Invoke(enabled);
            }

            public System.Windows.Input.ICommand InversionCmd
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return _inversionCmd;
                }
            }

            public MELSALIN.Model.BaseDef.Ticket Ticket
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    // The exchange string is converted through sToEx each time the ticket is read;
                    // ticket equality drives removal matching.
                    return new MELSALIN.Model.BaseDef.Ticket(this.SecT, this.Symbol, ModelCommonUtil.sToEx(this.Exchange));
                }
            }
        }

        [Serializable]
        internal sealed partial class EnabledToggler : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListItem @this;
            /// <summary>
            /// The command parameter is ignored, and the new value is the negation of the value
            /// read right now.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                // Flips the enabled state using its current value, so two calls leave it
                // unchanged.
                return this.@this.setEnabled.Invoke(!this.@this._enabled.contents);
            }
        }
        #endregion
        #region SymbolList
        [Serializable]
        public partial class SymbolListSheet
        {
            internal int no;
            internal string name;
            /// <summary>
            /// The per-sheet symbol limit that symbolRegister compares against registeredCount.
            /// </summary>
            internal int maxCount;
            /// <summary>
            /// Written only by MarkLastSelected in this code, which clears it on every sheet but
            /// the chosen one.
            /// </summary>
            internal bool lastSelected;
            /// <summary>
            /// This can drift from symbols.Length: header syncs without items, syncSheet and
            /// syncSheetItems change one without the other. onUpdateList sets it back to the list
            /// length.
            /// </summary>
            internal int registeredCount;
            /// <summary>
            /// FSharpList is immutable, so changes replace this field. Because the sheet is a class
            /// held in the map, an assignment through _container[no] is seen by everyone holding
            /// the same sheet object.
            /// </summary>
            internal FSharpList<SymbolList.SymbolListItem> symbols;

            /// <summary>
            /// lastSelected is not a parameter and starts false.
            /// </summary>
            public SymbolListSheet(int no, string name, int registeredCount, int maxCount, FSharpList<SymbolList.SymbolListItem> symbols)
            {
                this.no = no; this.name = name; this.registeredCount = registeredCount; this.maxCount = maxCount; this.symbols = symbols;
            }

            public int No
            {
                get { return no; }
                set { no = value; }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public int MaxCount
            {
                get { return maxCount; }
                set { maxCount = value; }
            }

            public bool LastSelected
            {
                get { return lastSelected; }
                set { lastSelected = value; }
            }

            public int RegisteredCount
            {
                get { return registeredCount; }
                set { registeredCount = value; }
            }

            public FSharpList<SymbolList.SymbolListItem> SymbolList
            {
                get { return symbols; }
                set { symbols = value; }
            }

            /// <summary>
            /// Builds a fresh list on every read, with one Ticket per item in list order.
            /// </summary>
            public FSharpList<MELSALIN.Model.BaseDef.Ticket> Tickets
            {
                get
                {
                    return ListModule.Map<SymbolList.SymbolListItem, MELSALIN.Model.BaseDef.Ticket>(new SymbolList.ItemToTicket(), symbols);
                }
            }
        }

        [Serializable]
        internal sealed partial class ItemToTicket : FSharpFunc<SymbolList.SymbolListItem, MELSALIN.Model.BaseDef.Ticket>
        {
            [DebuggerNonUserCode]
            internal ItemToTicket()
            {
            }

            /// <summary>
            /// Delegates to the item's Ticket property, which builds a new Ticket on each call.
            /// </summary>
            public override MELSALIN.Model.BaseDef.Ticket Invoke(SymbolList.SymbolListItem item) => item.Ticket;
        }
        #endregion
        #region 項目のパーサ
        /// <summary>
        /// Converts through Newtonsoft.Json's explicit JToken-to-int conversion, which throws when
        /// the token cannot be turned into an integer.
        /// </summary>
        [Serializable]
        internal sealed class SeqNumReader : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal SeqNumReader()
            {
            }
            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Casting the integer to the enum does not check that it names a defined SecT member, so
        /// any integer passes through unchanged.
        /// </summary>
        [Serializable]
        internal sealed class SecTReader : FSharpFunc<JToken, MELSALIN.Model.BaseDef.SecT>
        {
            [DebuggerNonUserCode]
            internal SecTReader()
            {
            }
            public override MELSALIN.Model.BaseDef.SecT Invoke(JToken x)
            {
                return (MELSALIN.Model.BaseDef.SecT)(int)x;
            }
        }

        /// <summary>
        /// Only a null reference gives the empty string. A token that implements IFormattable, as
        /// JValue does, is formatted with the invariant culture, and other tokens fall back to
        /// ToString.
        /// </summary>
        [Serializable]
        internal sealed class SymbolReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SymbolReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as SymbolReader, used for the SymbolCode field.
        /// </summary>
        [Serializable]
        internal sealed class SymbolCodeReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SymbolCodeReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as SymbolReader, used for SymbolNameS.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SymbolNameReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as SymbolReader. The resulting string is later given to sToEx for
        /// tickets and to ParseInt32 when rendering.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ExchangeReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as SymbolReader, used for ExchangeName.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeNameReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ExchangeNameReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Same conversion as SymbolReader, used for Memo.
        /// </summary>
        [Serializable]
        internal sealed class MemoReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal MemoReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The last step of the item chain: it has every earlier field captured and builds the item
        /// once Memo is read.
        /// </summary>
        [Serializable]
        internal sealed class OnMemo : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int seqNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.BaseDef.SecT secT;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolName;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string exchange;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string exchangeName;
            [DebuggerNonUserCode]
            internal OnMemo(int no, int seqNum, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string symbolName, string exchange, string exchangeName)
            {
                this.no = no;
                this.seqNum = seqNum;
                this.secT = secT;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.exchange = exchange;
                this.exchangeName = exchangeName;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(string memo)
            {
                // Return ends the chain successfully without reading more. The item keeps the
                // parsed SeqNum as its index and is not renumbered here.
                return JsonParseUtil.jparser.Return<SymbolList.SymbolListItem>(new SymbolList.SymbolListItem(no,
                    seqNum,
                    secT,
                    symbol,
                    symbolCode,
                    symbolName,
                    exchange,
                    exchangeName,
                    memo));
            }
        }

        /// <summary>
        /// Continuation after ExchangeName: it captures everything read so far and moves on to
        /// Memo.
        /// </summary>
        [Serializable]
        internal sealed class OnExchangeName : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int seqNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.BaseDef.SecT secT;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolName;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string exchange;
            [DebuggerNonUserCode]
            internal OnExchangeName(int no, int seqNum, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string symbolName, string exchange)
            {
                this.no = no;
                this.seqNum = seqNum;
                this.secT = secT;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.exchange = exchange;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(string exchangeName)
            {
                // Memo is read with plain atAs and no fallback, so an item without a Memo key
                // fails to parse.
                return JsonParseUtil.jparser.Bind<string, SymbolList.SymbolListItem>(JsonParseUtil.atAs<string>("Memo", new SymbolList.MemoReader()), new SymbolList.OnMemo(no, seqNum, secT, symbol, symbolCode, symbolName, exchange, exchangeName));
            }
        }

        /// <summary>
        /// Continuation after Exchange: it captures the fields read so far and moves on to
        /// ExchangeName.
        /// </summary>
        [Serializable]
        internal sealed class OnExchange : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int seqNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.BaseDef.SecT secT;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolName;
            [DebuggerNonUserCode]
            internal OnExchange(int no, int seqNum, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string symbolName)
            {
                this.no = no;
                this.seqNum = seqNum;
                this.secT = secT;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(string exchange)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> parser = JsonParseUtil.atAs<string>("ExchangeName", new SymbolList.ExchangeNameReader());
                // A missing ExchangeName becomes the empty string; Exchange and Memo have no
                // fallback and are required.
                return builder.Bind<string, SymbolList.SymbolListItem>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), parser, ""), new SymbolList.OnExchangeName(no, seqNum, secT, symbol, symbolCode, symbolName, exchange));
            }
        }

        /// <summary>
        /// Continuation after SymbolNameS: it moves on to Exchange.
        /// </summary>
        [Serializable]
        internal sealed class OnSymbolName : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int seqNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.BaseDef.SecT secT;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerNonUserCode]
            internal OnSymbolName(int no, int seqNum, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode)
            {
                this.no = no;
                this.seqNum = seqNum;
                this.secT = secT;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(string symbolName)
            {
                // Exchange is required, so an item without it fails to parse.
                return JsonParseUtil.jparser.Bind<string, SymbolList.SymbolListItem>(JsonParseUtil.atAs<string>("Exchange", new SymbolList.ExchangeReader()), new SymbolList.OnExchange(no, seqNum, secT, symbol, symbolCode, symbolName));
            }
        }

        /// <summary>
        /// Continuation after SymbolCode: it moves on to SymbolNameS.
        /// </summary>
        [Serializable]
        internal sealed class OnSymbolCode : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int seqNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.BaseDef.SecT secT;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerNonUserCode]
            internal OnSymbolCode(int no, int seqNum, MELSALIN.Model.BaseDef.SecT secT, string symbol)
            {
                this.no = no;
                this.seqNum = seqNum;
                this.secT = secT;
                this.symbol = symbol;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(string symbolCode)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> parser = JsonParseUtil.atAs<string>("SymbolNameS", new SymbolList.SymbolNameReader());
                // A missing symbol name becomes the empty string instead of failing the item.
                return builder.Bind<string, SymbolList.SymbolListItem>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), parser, ""), new SymbolList.OnSymbolName(no, seqNum, secT, symbol, symbolCode));
            }
        }

        /// <summary>
        /// Continuation after Symbol: it moves on to SymbolCode, with the symbol itself as
        /// fallback.
        /// </summary>
        [Serializable]
        internal sealed class OnSymbol : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int seqNum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.BaseDef.SecT secT;
            [DebuggerNonUserCode]
            internal OnSymbol(int no, int seqNum, MELSALIN.Model.BaseDef.SecT secT)
            {
                this.no = no;
                this.seqNum = seqNum;
                this.secT = secT;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(string symbol)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> parser = JsonParseUtil.atAs<string>("SymbolCode", new SymbolList.SymbolCodeReader());
                // A missing SymbolCode falls back to the item's Symbol, so the code is never empty
                // when the symbol is present.
                return builder.Bind<string, SymbolList.SymbolListItem>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), parser, symbol), new SymbolList.OnSymbolCode(no, seqNum, secT, symbol));
            }
        }

        /// <summary>
        /// Continuation after SecurityType: it moves on to Symbol.
        /// </summary>
        [Serializable]
        internal sealed class OnSecT : FSharpFunc<MELSALIN.Model.BaseDef.SecT, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int seqNum;
            [DebuggerNonUserCode]
            internal OnSecT(int no, int seqNum)
            {
                this.no = no;
                this.seqNum = seqNum;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(MELSALIN.Model.BaseDef.SecT secT)
            {
                // Symbol has no fallback, so an item without it fails to parse.
                return JsonParseUtil.jparser.Bind<string, SymbolList.SymbolListItem>(JsonParseUtil.atAs<string>("Symbol", new SymbolList.SymbolReader()), new SymbolList.OnSymbol(no, seqNum, secT));
            }
        }

        /// <summary>
        /// Continuation after SeqNum and the second link of the item chain. The sheet number no
        /// travels unchanged from slParser.
        /// </summary>
        [Serializable]
        internal sealed class OnSeqNum : FSharpFunc<int, JsonParseUtil.JsonParser<SymbolList.SymbolListItem>>
        {
            public int no;
            [DebuggerNonUserCode]
            internal OnSeqNum(int no)
            {
                this.no = no;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem> Invoke(int seqNum)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.SecT> parser = JsonParseUtil.atAs<MELSALIN.Model.BaseDef.SecT>("SecurityType", new SymbolList.SecTReader());
                // A missing or invalid security type falls back to Kabushiki instead of failing
                // the item.
                return builder.Bind<MELSALIN.Model.BaseDef.SecT, SymbolList.SymbolListItem>(FSharpFunc<JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.SecT>, MELSALIN.Model.BaseDef.SecT>.InvokeFast<JsonParseUtil.JsonParser<MELSALIN.Model.BaseDef.SecT>>(JsonParseUtil.op_LessBarGreater<MELSALIN.Model.BaseDef.SecT>(), parser, MELSALIN.Model.BaseDef.SecT.Kabushiki), new SymbolList.OnSecT(no, seqNum));
            }
        }
        #endregion
        #region SymbolListApiService
        [Serializable]
        public partial class SymbolListApiService : SymbolList.ISymbolListService
        {
            /// <summary>
            /// Parser applied to the SymbolSheetList response by ApiSyncSheetListBody.
            /// </summary>
            internal JsonParseUtil.JsonParser<FSharpList<SymbolList.SymbolListSheet>> syncParser2;

            #region IF member
            FSharpAsync<Unit> SymbolList.ISymbolListService.SyncSymbolSheet(int sheetNo, FSharpFunc<SymbolList.SymbolListItem[], Unit> onF)
            {
                return this.syncSymbolSheet(sheetNo, onF);
            }

            FSharpAsync<Unit> SymbolList.ISymbolListService.SyncSymbolSheetList(FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF)
            {
                return this.syncSymbolSheetList(onF);
            }

            /// <summary>
            /// Fixes TItem to SymbolListItem for the generic editor method.
            /// </summary>
            FSharpAsync<Unit> SymbolList.ISymbolListService.EditSymbolSheet(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onSucF, FSharpFunc<string, Unit> onErrF)
            {
                return this.editSymbolSheet<SymbolList.SymbolListItem>(no, name, symbolList, onSucF, onErrF);
            }
            #endregion

            #region インスタンスメソッド
            /// <summary>
            /// A missing "SymbolList" yields an empty array, so a sheet without items is not
            /// treated as a failure.
            /// </summary>
            internal JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]> slParser2(int no)
            {
                // Each array element is parsed with slParser(no), so every item carries the
                // requested sheet number whatever the JSON holds.
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]> parser =
                    JsonParseUtil.parseAt<SymbolList.SymbolListItem[]>("SymbolList",
                        JsonParseUtil.arrayAs<SymbolList.SymbolListItem>(SymbolList.slParser(no)));
                SymbolList.SymbolListItem[] empty = new SymbolList.SymbolListItem[0];
                // The bound continuation, ReturnItems, hands the array on unchanged.
                return builder.Bind<SymbolList.SymbolListItem[], SymbolList.SymbolListItem[]>(
                    FSharpFunc<JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]>, SymbolList.SymbolListItem[]>.InvokeFast<JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]>>(JsonParseUtil.op_LessBarGreater<SymbolList.SymbolListItem[]>(), parser, empty), new SymbolList.ReturnItems());
            }

            /// <summary>
            /// Sends SecurityType, Symbol, Exchange and Memo only. SeqNum, SymbolCode, SymbolNameS
            /// and ExchangeName are not part of the edit request, so list order alone carries the
            /// sequence.
            /// </summary>
            internal JsonRenderUtil.JRVal sheetListItemToJson(SymbolList.SymbolListItem item)
            {
                string secTKey = "SecurityType";
                MELSALIN.Model.BaseDef.SecT secT = item.SecT;
                Tuple<string, JsonRenderUtil.JRVal> secTPair = new Tuple<string, JsonRenderUtil.JRVal>(secTKey,
                    JsonRenderUtil.JRVal.NewJRInt((int)secT));
                Tuple<string, JsonRenderUtil.JRVal> symbolPair = new Tuple<string, JsonRenderUtil.JRVal>("Symbol", JsonRenderUtil.JRVal.NewJRStr(item.Symbol));
                string exchangeKey = "Exchange";
                string exchange = item.Exchange;
                // ParseInt32 turns the exchange string into a JSON number, so "1" is sent as 1. A
                // non-numeric exchange throws here, during rendering, inside the edit's async.
                return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(secTPair,
                    FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(symbolPair, FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(
                        new Tuple<string, JsonRenderUtil.JRVal>(exchangeKey, JsonRenderUtil.JRVal.NewJRInt(LanguagePrimitives
                            .ParseInt32(exchange))), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(
                            new Tuple<string, JsonRenderUtil.JRVal>("Memo", JsonRenderUtil.JRVal.NewJRStr(item.Memo)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)))));
            }

            /// <summary>
            /// Produces an object with SheetNo, SheetName and SymbolList in that order, and maps
            /// the items in list order through ApiItemToJson.
            /// </summary>
            internal JsonRenderUtil.JRVal sheetToJson<TItem>(int no, string name, FSharpList<TItem> symbolList) where TItem : SymbolList.SymbolListItem
            {
                Tuple<string, JsonRenderUtil.JRVal> noPair = new Tuple<string, JsonRenderUtil.JRVal>("SheetNo",
                    JsonRenderUtil.JRVal.NewJRInt(no));
                Tuple<string, JsonRenderUtil.JRVal> namePair = new Tuple<string, JsonRenderUtil.JRVal>("SheetName",
                    JsonRenderUtil.JRVal.NewJRStr(name));
                string listKey = "SymbolList";
                FSharpFunc<TItem, JsonRenderUtil.JRVal> toJson = new SymbolList.ApiItemToJson<TItem>(this);
                return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(noPair,
                    FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(namePair, FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>(listKey, JsonRenderUtil.JRVal.NewJRArr(ListModule.Map<TItem, JsonRenderUtil.JRVal>(toJson, symbolList))), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty))));
            }

            /// <summary>
            /// Delay defers the body until the async is started, so nothing is sent when this
            /// method returns.
            /// </summary>
            internal FSharpAsync<Unit> syncSymbolSheetList(FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.ApiSyncSheetListBody(this, onF));
            }

            /// <summary>
            /// Like the list sync, the request for one sheet is built only when the returned async
            /// starts.
            /// </summary>
            internal FSharpAsync<Unit> syncSymbolSheet(int sheetNo, FSharpFunc<SymbolList.SymbolListItem[], Unit> onF)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.ApiSyncSheetBody(this, sheetNo, onF));
            }

            /// <summary>
            /// The sheet is rendered and posted only when the returned async runs. Success and
            /// error go to onSucF and onErrF through ApiEditResultHandler.
            /// </summary>
            internal FSharpAsync<Unit> editSymbolSheet<TItem>(int no, string name, FSharpList<TItem> symbolList,
                FSharpFunc<Unit, Unit> onSucF, FSharpFunc<string, Unit> onErrF) where TItem : SymbolList.SymbolListItem
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                    new SymbolList.ApiEditSheetBody<TItem>(this,
                        no,
                        name,
                        symbolList,
                        onSucF,
                        onErrF));
            }
            #endregion
        }

        /// <summary>
        /// Integer conversion for the maximum count, as SeqNumReader does.
        /// </summary>
        [Serializable]
        internal sealed class MaxCountReader : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal MaxCountReader()
            {
            }
            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Turns the parsed array into an F# list in the same order.
        /// </summary>
        [Serializable]
        internal sealed class SheetsToList : FSharpFunc<SymbolList.SymbolListSheet[], JsonParseUtil.JsonParser<FSharpList<SymbolList.SymbolListSheet>>>
        {
            [DebuggerNonUserCode]
            internal SheetsToList()
            {
            }
            public override JsonParseUtil.JsonParser<FSharpList<SymbolList.SymbolListSheet>> Invoke(SymbolList.SymbolListSheet[] sheets)
            {
                return JsonParseUtil.jparser.Return<FSharpList<SymbolList.SymbolListSheet>>(ListModule.OfArray<SymbolList.SymbolListSheet>(sheets));
            }
        }

        /// <summary>
        /// Continuation that takes a maximum count and parses the SheetList array with that count
        /// applied to every sheet.
        /// </summary>
        [Serializable]
        internal sealed class OnMaxCount : FSharpFunc<int, JsonParseUtil.JsonParser<FSharpList<SymbolList.SymbolListSheet>>>
        {
            [DebuggerNonUserCode]
            internal OnMaxCount()
            {
            }
            public override JsonParseUtil.JsonParser<FSharpList<SymbolList.SymbolListSheet>> Invoke(int maxCount)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                // A missing "SheetList" yields an empty list instead of a parse error.
                JsonParseUtil.JsonParser<SymbolList.SymbolListSheet[]> parser = JsonParseUtil.parseAt<SymbolList.SymbolListSheet[]>("SheetList", JsonParseUtil.arrayAs<SymbolList.SymbolListSheet>(SymbolList.sheetParser(maxCount)));
                // The fallback array is empty, so an absent SheetList leads to an empty list
                // passed to onF and no sheet is updated.
                SymbolList.SymbolListSheet[] empty = new SymbolList.SymbolListSheet[0];
                return builder.Bind<SymbolList.SymbolListSheet[], FSharpList<SymbolList.SymbolListSheet>>(FSharpFunc<JsonParseUtil.JsonParser<SymbolList.SymbolListSheet[]>, SymbolList.SymbolListSheet[]>.InvokeFast<JsonParseUtil.JsonParser<SymbolList.SymbolListSheet[]>>(JsonParseUtil.op_LessBarGreater<SymbolList.SymbolListSheet[]>(), parser, empty), new SymbolList.SheetsToList());
            }
        }

        /// <summary>
        /// Integer conversion for SheetNo.
        /// </summary>
        [Serializable]
        internal sealed class SheetNoReader : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal SheetNoReader()
            {
            }
            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Same conversion as SymbolReader, used for SheetName.
        /// </summary>
        [Serializable]
        internal sealed class SheetNameReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SheetNameReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Integer conversion for RegisteredCount.
        /// </summary>
        [Serializable]
        internal sealed class RegisteredCountReader : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal RegisteredCountReader()
            {
            }
            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// The last step of the header chain. The sheet it returns has no items, whatever the JSON
        /// holds.
        /// </summary>
        [Serializable]
        internal sealed class OnRegisteredCount : FSharpFunc<int, JsonParseUtil.JsonParser<SymbolList.SymbolListSheet>>
        {
            public int maxCount;
            public int sheetNo;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string sheetName;
            [DebuggerNonUserCode]
            internal OnRegisteredCount(int maxCount, int sheetNo, string sheetName)
            {
                this.maxCount = maxCount;
                this.sheetNo = sheetNo;
                this.sheetName = sheetName;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> Invoke(int registeredCount)
            {
                // Arguments go in the order number, name, registered count, maximum, items.
                // BuildSheet and LocalOnItems use the same order.
                return JsonParseUtil.jparser.Return<SymbolList.SymbolListSheet>(new SymbolList.SymbolListSheet(sheetNo, sheetName, registeredCount, maxCount, FSharpList<SymbolList.SymbolListItem>.Empty));
            }
        }

        /// <summary>
        /// Continuation after SheetName: it moves on to RegisteredCount, which has no fallback.
        /// </summary>
        [Serializable]
        internal sealed class OnSheetName : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListSheet>>
        {
            public int maxCount;
            public int sheetNo;
            [DebuggerNonUserCode]
            internal OnSheetName(int maxCount, int sheetNo)
            {
                this.maxCount = maxCount;
                this.sheetNo = sheetNo;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> Invoke(string sheetName)
            {
                return JsonParseUtil.jparser.Bind<int, SymbolList.SymbolListSheet>(JsonParseUtil.atAs<int>("RegisteredCount", new SymbolList.RegisteredCountReader()), new SymbolList.OnRegisteredCount(maxCount, sheetNo, sheetName));
            }
        }

        /// <summary>
        /// The first continuation of the header chain, after SheetNo.
        /// </summary>
        [Serializable]
        internal sealed class OnSheetNo : FSharpFunc<int, JsonParseUtil.JsonParser<SymbolList.SymbolListSheet>>
        {
            public int maxCount;
            [DebuggerNonUserCode]
            internal OnSheetNo(int maxCount)
            {
                this.maxCount = maxCount;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> Invoke(int sheetNo)
            {
                int ind;
                // -1 is read as sheet 1, the same mapping ApplySyncedSheet uses when matching
                // keys.
                if (sheetNo != -1)
                {
                    ind = sheetNo;
                }
                else
                {
                    ind = 1;
                }
                return JsonParseUtil.jparser.Bind<string, SymbolList.SymbolListSheet>(JsonParseUtil.atAs<string>("SheetName", new SymbolList.SheetNameReader()), new SymbolList.OnSheetName(maxCount, ind));
            }
        }

        /// <summary>
        /// Wraps the parsed array back into a parser without changing it.
        /// </summary>
        [Serializable]
        internal sealed class ReturnItems : FSharpFunc<SymbolList.SymbolListItem[], JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]>>
        {
            [DebuggerNonUserCode]
            internal ReturnItems()
            {
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]> Invoke(SymbolList.SymbolListItem[] items)
            {
                return JsonParseUtil.jparser.Return<SymbolList.SymbolListItem[]>(items);
            }
        }

        [Serializable]
        internal sealed partial class ApiItemToJson<TItem> : FSharpFunc<TItem, JsonRenderUtil.JRVal> where TItem : SymbolList.SymbolListItem
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListApiService @this;
            [DebuggerNonUserCode]
            internal ApiItemToJson(SymbolListApiService @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// The cast through object is needed for a generic parameter. TItem is constrained to
            /// SymbolListItem, so the cast matches.
            /// </summary>
            public override JsonRenderUtil.JRVal Invoke(TItem item)
            {
                return this.@this.sheetListItemToJson((SymbolList.SymbolListItem)((object)item));
            }
        }

        /// <summary>
        /// Passed to reqOnceBase as the error callback, and whatever it receives is dropped.
        /// </summary>
        [Serializable]
        internal sealed class SheetListErrorNoOp : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal SheetListErrorNoOp()
            {
            }
            public override Unit Invoke(Unit unit)
            {
                return null;
            }
        }

        /// <summary>
        /// The final step of the sheet-list async: it completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class ApiSheetListDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ApiSheetListDone()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Runs after the request async completes and returns an async that only completes.
        /// </summary>
        [Serializable]
        internal sealed class ApiSheetListContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ApiSheetListContinue()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.ApiSheetListDone());
            }
        }

        /// <summary>
        /// Runs the request async and then the continuation on the same activation, giving an async
        /// that finishes when the request does.
        /// </summary>
        [Serializable]
        internal sealed class ApiSheetListBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal ApiSheetListBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ApiSyncSheetListBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListApiService @this;
            public FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF;
            [DebuggerNonUserCode]
            internal ApiSyncSheetListBody(SymbolListApiService @this, FSharpFunc<FSharpList<SymbolListSheet>, Unit> onF)
            {
                this.@this = @this; this.onF = onF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The parsed sheet list goes straight to onF, which in SymbolListMgr is
                // OnSheetListSynced. The other arguments are passed as they stand.
                FSharpAsync<Unit> request = RestUtil.reqOnceBase<FSharpList<SymbolList.SymbolListSheet>>("SymbolSheetList",
                    string.Empty,
                    this.@this.syncParser2,
                    onF,
                    new SymbolList.SheetListErrorNoOp(),
                    true);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new SymbolList.ApiSheetListContinue();
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.ApiSheetListBind(request, next));
            }
        }

        /// <summary>
        /// Error callback for the single-sheet request, and it does nothing.
        /// </summary>
        [Serializable]
        internal sealed class SheetErrorNoOp : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal SheetErrorNoOp()
            {
            }
            public override Unit Invoke(Unit unit)
            {
                return null;
            }
        }

        /// <summary>
        /// The final step of the single-sheet async: it completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class ApiSheetDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ApiSheetDone()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Returns an async that only completes, once the sheet request has finished.
        /// </summary>
        [Serializable]
        internal sealed class ApiSheetContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ApiSheetContinue()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.ApiSheetDone());
            }
        }

        /// <summary>
        /// Runs the sheet request and then the continuation.
        /// </summary>
        [Serializable]
        internal sealed class ApiSheetBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal ApiSheetBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ApiSyncSheetBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListApiService @this;
            public int sheetNo;
            public FSharpFunc<SymbolList.SymbolListItem[], Unit> onF;
            [DebuggerNonUserCode]
            internal ApiSyncSheetBody(SymbolListApiService @this, int sheetNo, FSharpFunc<SymbolListItem[], Unit> onF)
            {
                this.@this = @this; this.sheetNo = sheetNo; this.onF = onF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The sheet number is sent as the query "SheetNo=<n>", for example "SheetNo=3".
                string query = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("SheetNo=%i")).Invoke(sheetNo);
                // The parser is built for sheetNo on every run, so the parsed items carry that
                // sheet number before onF sees them.
                FSharpAsync<Unit> request = RestUtil.reqOnceBase<SymbolList.SymbolListItem[]>("SymbolSheet",
                    query,
                    this.@this.slParser2(sheetNo),
                    onF,
                    new SymbolList.SheetErrorNoOp(),
                    true);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new SymbolList.ApiSheetContinue();
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.ApiSheetBind(request, next));
            }
        }

        /// <summary>
        /// Turns the edit response into exactly one call, to either onSucF or onErrF, and then
        /// finishes.
        /// </summary>
        [Serializable]
        internal sealed class ApiEditResultHandler : FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<Unit>>
        {
            public FSharpFunc<Unit, Unit> onSucF;
            public FSharpFunc<string, Unit> onErrF;
            [DebuggerNonUserCode]
            internal ApiEditResultHandler(FSharpFunc<Unit, Unit> onSucF, FSharpFunc<string, Unit> onErrF)
            {
                this.onSucF = onSucF;
                this.onErrF = onErrF;
            }
            public override FSharpAsync<Unit> Invoke(MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>> result)
            {
                // On RPRSuccess the item is a pair of result code and message; any other case is
                // turned into text by rprErrToS.
                Services.ReqParseRes<Tuple<string, string>> parsed = Services.parseReqRes<Tuple<string, string>, JToken>(ModelCommonUtil.resultParser, result);
                if (parsed is Services.ReqParseRes<Tuple<string, string>>.RPRSuccess)
                {
                    Services.ReqParseRes<Tuple<string, string>>.RPRSuccess success = (Services.ReqParseRes<Tuple<string, string>>.RPRSuccess)parsed;
                    string code = success.item.Item1;
                    string message = success.item.Item2;
                    // Only a result code of exactly "0" counts as success; any other code passes
                    // the server's message to onErrF.
                    if (string.Equals(code, "0"))
                    {
                        onSucF.Invoke((Unit)null);
                        // Zero completes at once, because the callbacks have already run
                        // synchronously.
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    onErrF.Invoke(message);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Transport or parse failures are turned into a message and also go to onErrF.
                onErrF.Invoke(Services.rprErrToS<Tuple<string, string>>(parsed));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Runs the edit request and then hands its result to ApiEditResultHandler.
        /// </summary>
        [Serializable]
        internal sealed class ApiEditBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal ApiEditBind(FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> computation, FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ApiEditSheetBody<TItem> : FSharpFunc<Unit, FSharpAsync<Unit>> where TItem : SymbolList.SymbolListItem
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListApiService @this;
            public int no;
            public string name;
            public FSharpList<TItem> symbolList;
            public FSharpFunc<Unit, Unit> onSucF;
            public FSharpFunc<string, Unit> onErrF;
            [DebuggerNonUserCode]
            internal ApiEditSheetBody(SymbolListApiService @this, int no, string name, FSharpList<TItem> symbolList, FSharpFunc<Unit, Unit> onSucF, FSharpFunc<string, Unit> onErrF)
            {
                this.@this = @this; this.no = no; this.name = name; this.symbolList = symbolList; this.onSucF = onSucF; this.onErrF = onErrF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The sheet is rendered when the async starts, not when it is created, so the
                // items it sends are the ones passed in at that point.
                string body = JsonRenderUtil.renderJson(this.@this.sheetToJson<TItem>(no, name, symbolList));
                // The requester is resolved from the service registry on every run and then
                // unboxed. The body is POSTed to EditSymbolSheet with an empty query, and the
                // remaining arguments are passed as they stand.
                FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> request = LanguagePrimitives
                .IntrinsicFunctions.UnboxGeneric<Services.IRestRequester>(MELSALIN
                    .Services
                    .resolveByType(typeof(Services.IRestRequester))).Request(
                        System.Net.Http.HttpMethod.Post,
                        "EditSymbolSheet",
                        "",
                        body,
                        false,
                        FSharpOption<bool>.Some(true));
                FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>, FSharpAsync<Unit>> handler = new SymbolList.ApiEditResultHandler(
                    onSucF,
                    onErrF);
                // Until the request completes, neither callback has run and the manager's
                // container is unchanged.
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.ApiEditBind(
                    request,
                    handler));
            }
        }
        #endregion
        #region SymbolListLocalService
        [Serializable]
        public partial class SymbolListLocalService : SymbolList.ISymbolListService
        {
            /// <summary>
            /// Parser used by readSymboListSheet on the stored text.
            /// </summary>
            internal JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> slLocalParser;
            /// <summary>
            /// Writes go through this field, while readSymboListSheet resolves IStorageMgr from
            /// Services on each call. Both must point at the same storage for a saved sheet to be
            /// read back.
            /// </summary>
            internal Storage.IStorageMgr _storageMgr;
            /// <summary>
            /// The same file name is used for reading and writing, so there is one stored sheet per
            /// service instance's name.
            /// </summary>
            internal string _fileName;
            /// <summary>
            /// Returned by reference on every fallback, so a caller that changes it changes the
            /// fallback seen by later reads.
            /// </summary>
            internal SymbolList.SymbolListSheet initialSymboListSheet;

            #region IF member
            FSharpAsync<Unit> SymbolList.ISymbolListService.SyncSymbolSheet(int sheetNo, FSharpFunc<SymbolList.SymbolListItem[], Unit> onF)
            {
                return this.syncSymbolSheet<int>(sheetNo, onF);
            }

            FSharpAsync<Unit> SymbolList.ISymbolListService.SyncSymbolSheetList(FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF)
            {
                return this.syncSymbolSheetList(onF);
            }

            FSharpAsync<Unit> SymbolList.ISymbolListService.EditSymbolSheet(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onSucF, FSharpFunc<string, Unit> onErrF)
            {
                // The generic error-callback type lets the local edit take onErrF without ever
                // calling it.
                return this.editSymbolSheet<FSharpFunc<string, Unit>>(no, name, symbolList, onSucF, onErrF);
            }
            #endregion

            #region インスタンスメソッド
            /// <summary>
            /// The local form starts with SeqNum taken from Index; the server form leaves it out.
            /// </summary>
            internal JsonRenderUtil.JRVal sheetListItemToJson(SymbolList.SymbolListItem item)
            {
                Tuple<string, JsonRenderUtil.JRVal> seqPair = new Tuple<string, JsonRenderUtil.JRVal>("SeqNum",
                    JsonRenderUtil.JRVal.NewJRInt(item.Index));
                string secTKey = "SecurityType";
                MELSALIN.Model.BaseDef.SecT secT = item.SecT;
                Tuple<string, JsonRenderUtil.JRVal> secTPair = new Tuple<string, JsonRenderUtil.JRVal>(secTKey, JsonRenderUtil.JRVal.NewJRInt((int)secT));
                Tuple<string, JsonRenderUtil.JRVal> symbolPair = new Tuple<string, JsonRenderUtil.JRVal>("Symbol",
                    JsonRenderUtil.JRVal.NewJRStr(item.Symbol));
                string exchangeKey = "Exchange";
                string exchange = item.Exchange;
                // Keys are SeqNum, SecurityType, Symbol, Exchange (as an integer) and Memo.
                // SymbolCode, SymbolNameS and ExchangeName are not stored, so after a reload the
                // parser chain fills the code from Symbol and leaves both names empty.
                return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(seqPair,
                    FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(secTPair,
                        FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(symbolPair, FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(
                            new Tuple<string, JsonRenderUtil.JRVal>(exchangeKey, JsonRenderUtil.JRVal.NewJRInt(LanguagePrimitives
                                .ParseInt32(exchange))), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(
                                new Tuple<string, JsonRenderUtil.JRVal>("Memo", JsonRenderUtil.JRVal.NewJRStr(item.Memo)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty))))));
            }

            /// <summary>
            /// The same shape as the API form, but each item goes through the local item writer,
            /// which adds SeqNum.
            /// </summary>
            internal JsonRenderUtil.JRVal sheetToJson<TItem>(int no, string name, FSharpList<TItem> symbolList) where TItem : SymbolList.SymbolListItem
            {
                Tuple<string, JsonRenderUtil.JRVal> noPair = new Tuple<string, JsonRenderUtil.JRVal>("SheetNo",
                    JsonRenderUtil.JRVal.NewJRInt(no));
                Tuple<string, JsonRenderUtil.JRVal> namePair = new Tuple<string, JsonRenderUtil.JRVal>("SheetName",
                    JsonRenderUtil.JRVal.NewJRStr(name));
                string listKey = "SymbolList";
                FSharpFunc<TItem, JsonRenderUtil.JRVal> toJson = new SymbolList.LocalItemToJson<TItem>(this);
                return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(noPair,
                    FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(
                        namePair,
                        FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>(listKey, JsonRenderUtil.JRVal.NewJRArr(ListModule
                            .Map<TItem, JsonRenderUtil.JRVal>(toJson,
                                symbolList))),
                            FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty))));
            }

            /// <summary>
            /// Falls back to the initial sheet when nothing is stored or the stored text fails to
            /// parse. Malformed JSON throws from DeserializeObject before the parser runs.
            /// </summary>
            internal SymbolList.SymbolListSheet readSymboListSheet()
            {
                FSharpOption<string> stored = LanguagePrimitives
                .IntrinsicFunctions.UnboxGeneric<Storage.IStorageMgr>(MELSALIN.Services
                    .resolveByType(typeof(Storage.IStorageMgr))).ReadAsString(_fileName);
                // F# represents None as null, so this is the check for no stored text.
                if (stored != null)
                {
                    string json = stored.Value;
                    JsonParseUtil.JsonParseResult<SymbolList.SymbolListSheet> result;
                    JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> parser = slLocalParser;
                    // parser.item is the parser's underlying function, applied directly to the
                    // deserialized token.
                    result = parser.item.Invoke(JsonConvert.DeserializeObject<JToken>(json));
                    if (result is JsonParseUtil.JsonParseResult<SymbolList.SymbolListSheet>.JParseError)
                    {
                        return initialSymboListSheet;
                    }
                    return ((JsonParseUtil.JsonParseResult<SymbolList.SymbolListSheet>.JParseSuccess)result).item1;
                }
                return initialSymboListSheet;
            }

            /// <summary>
            /// Delay defers the storage read until the async runs.
            /// </summary>
            internal FSharpAsync<Unit> syncSymbolSheetList(FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.LocalSyncSheetListBody(this, onF));
            }

            /// <summary>
            /// The sheet number is ignored because the local store holds a single sheet.
            /// </summary>
            internal FSharpAsync<Unit> syncSymbolSheet<TSheetNo>(TSheetNo sheetNo, FSharpFunc<SymbolList.SymbolListItem[], Unit> onF)
            {
                // Each run reads the stored file again; nothing is cached between calls.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.LocalSyncSheetBody(this, onF));
            }

            /// <summary>
            /// The local write cannot report an error to onErrF, so that callback is never called.
            /// </summary>
            internal FSharpAsync<Unit> editSymbolSheet<TErrF>(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onSucF, TErrF onErrF)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.LocalEditSheetBody(this,
                    no,
                    name,
                    symbolList,
                    onSucF));
            }
            #endregion
        }

        /// <summary>
        /// Integer conversion for the local SheetNo.
        /// </summary>
        [Serializable]
        internal sealed class LocalSheetNoReader : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal LocalSheetNoReader()
            {
            }
            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Same conversion as SymbolReader, used for the local SheetName.
        /// </summary>
        [Serializable]
        internal sealed class LocalSheetNameReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal LocalSheetNameReader()
            {
            }
            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The last step of the local sheet chain: it builds a full sheet with the parsed items.
        /// </summary>
        [Serializable]
        internal sealed class LocalOnItems : FSharpFunc<SymbolList.SymbolListItem[], JsonParseUtil.JsonParser<SymbolList.SymbolListSheet>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int sheetNo;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string sheetName;
            [DebuggerNonUserCode]
            internal LocalOnItems(int sheetNo, string sheetName)
            {
                this.sheetNo = sheetNo;
                this.sheetName = sheetName;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> Invoke(SymbolList.SymbolListItem[] items)
            {
                // The registered count comes from the number of parsed items, and the limit is
                // fixed at 20.
                return JsonParseUtil.jparser.Return<SymbolList.SymbolListSheet>(new SymbolList.SymbolListSheet(sheetNo, sheetName, items.Length, 20, ArrayModule.ToList<SymbolList.SymbolListItem>(items)));
            }
        }

        /// <summary>
        /// Continuation after the local SheetName: it parses the item array.
        /// </summary>
        [Serializable]
        internal sealed class LocalOnSheetName : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolList.SymbolListSheet>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int sheetNo;
            [DebuggerNonUserCode]
            internal LocalOnSheetName(int sheetNo)
            {
                this.sheetNo = sheetNo;
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> Invoke(string sheetName)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]> parser =
                    JsonParseUtil.parseAt<SymbolList.SymbolListItem[]>("SymbolList",
                        JsonParseUtil.arrayAs<SymbolList.SymbolListItem>(SymbolList
                            .slParser(0)));
                // Unlike the server parser, a missing "SymbolList" here has no empty fallback, so
                // the parse fails and readSymboListSheet returns the initial sheet.
                return builder.Bind<SymbolList.SymbolListItem[], SymbolList.SymbolListSheet>(parser, new SymbolList.LocalOnItems(sheetNo, sheetName));
            }
        }

        /// <summary>
        /// Continuation after the local SheetNo: SheetName is read with no fallback.
        /// </summary>
        [Serializable]
        internal sealed class LocalOnSheetNo : FSharpFunc<int, JsonParseUtil.JsonParser<SymbolList.SymbolListSheet>>
        {
            [DebuggerNonUserCode]
            internal LocalOnSheetNo()
            {
            }
            public override JsonParseUtil.JsonParser<SymbolList.SymbolListSheet> Invoke(int sheetNo)
            {
                return JsonParseUtil.jparser.Bind<string, SymbolList.SymbolListSheet>(JsonParseUtil.atAs<string>("SheetName", new SymbolList.LocalSheetNameReader()), new SymbolList.LocalOnSheetName(sheetNo));
            }
        }

        [Serializable]
        internal sealed partial class LocalItemToJson<TItem> : FSharpFunc<TItem, JsonRenderUtil.JRVal> where TItem : SymbolList.SymbolListItem
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListLocalService @this;
            [DebuggerNonUserCode]
            internal LocalItemToJson(SymbolListLocalService @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Casts through object to the constrained base type, as ApiItemToJson does.
            /// </summary>
            public override JsonRenderUtil.JRVal Invoke(TItem item)
            {
                return this.@this.sheetListItemToJson((SymbolList.SymbolListItem)((object)item));
            }
        }

        [Serializable]
        internal sealed partial class LocalSyncSheetListBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListLocalService @this;
            public FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF;
            [DebuggerNonUserCode]
            internal LocalSyncSheetListBody(SymbolListLocalService @this, FSharpFunc<FSharpList<SymbolListSheet>, Unit> onF)
            {
                this.@this = @this; this.onF = onF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The local store always reports a list with exactly one sheet.
                this.onF.Invoke(FSharpList<SymbolList.SymbolListSheet>.Cons(this.@this.readSymboListSheet(), FSharpList<SymbolList.SymbolListSheet>.Empty));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed partial class LocalSyncSheetBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListLocalService @this;
            public FSharpFunc<SymbolList.SymbolListItem[], Unit> onF;
            [DebuggerNonUserCode]
            internal LocalSyncSheetBody(SymbolListLocalService @this, FSharpFunc<SymbolListItem[], Unit> onF)
            {
                this.@this = @this; this.onF = onF;
            }
            /// <summary>
            /// Items come back with the index saved in the file, which LocalEditSheetBody wrote
            /// counting from 0.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                SymbolList.SymbolListSheet sheet = this.@this.readSymboListSheet();
                this.onF.Invoke(ListModule.ToArray<SymbolList.SymbolListItem>(sheet.symbols));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed class SetItemIndex : OptimizedClosures.FSharpFunc<int, SymbolList.SymbolListItem, Unit>
        {
            [DebuggerNonUserCode]
            internal SetItemIndex()
            {
            }
            /// <summary>
            /// i is the 0-based position supplied by IterateIndexed, so the first item gets 0.
            /// </summary>
            public override Unit Invoke(int i, SymbolList.SymbolListItem item)
            {
                item.Index = i;
                return null;
            }
        }

        [Serializable]
        internal sealed partial class LocalEditSheetBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListLocalService @this;
            public int no;
            public string name;
            public FSharpList<SymbolList.SymbolListItem> symbolList;
            public FSharpFunc<Unit, Unit> onSucF;
            [DebuggerNonUserCode]
            internal LocalEditSheetBody(SymbolListLocalService @this, int no, string name, FSharpList<SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onSucF)
            {
                this.@this = @this; this.no = no; this.name = name; this.symbolList = symbolList; this.onSucF = onSucF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Items are renumbered from 0 in place before being written. This modifies the
                // caller's item objects, and the saved SeqNum starts at 0, unlike the 1-based
                // numbering of ReIndexItem.
                ListModule.IterateIndexed<SymbolList.SymbolListItem>(new SymbolList.SetItemIndex(), symbolList);
                // The whole sheet is rewritten on every edit, so the file always holds exactly one
                // sheet.
                this.@this._storageMgr.WriteAsString(this.@this._fileName, JsonRenderUtil.renderJson(this.@this.sheetToJson<SymbolList.SymbolListItem>(no, name, symbolList)));
                // Success is reported only after WriteAsString returns. In the manager, onSucF is
                // UpdateSheetLocal, which then replaces the container's list.
                this.onSucF.Invoke((Unit)null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        #endregion
        #region バックエンドサービス
        [Serializable]
        public partial class SymbolListService : SymbolList.ISymbolListService
        {
            /// <summary>
            /// Asked on every call by getDataService.
            /// </summary>
            internal FSharpFunc<Unit, bool> isLocalStoreF;

            #region IF member
            FSharpAsync<Unit> SymbolList.ISymbolListService.SyncSymbolSheet(int sheetNo, FSharpFunc<SymbolList.SymbolListItem[], Unit> onF)
            {
                return this.getDataService().SyncSymbolSheet(sheetNo, onF);
            }

            FSharpAsync<Unit> SymbolList.ISymbolListService.SyncSymbolSheetList(FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF)
            {
                return this.getDataService().SyncSymbolSheetList(onF);
            }

            FSharpAsync<Unit> SymbolList.ISymbolListService.EditSymbolSheet(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onSucF, FSharpFunc<string, Unit> onErrF)
            {
                return this.getDataService().EditSymbolSheet(no, name, symbolList, onSucF, onErrF);
            }
            #endregion

            #region バックエンド種別判定
            /// <summary>
            /// The backend is chosen again on every call, so switching storage modes takes effect
            /// on the next request without rebuilding this service.
            /// </summary>
            internal SymbolList.ISymbolListService getDataService()
            {
                if (isLocalStoreF.Invoke((Unit)null))
                {
                    // Each call builds a new service object, so no state is kept between requests
                    // through this class.
                    return new SymbolList.SymbolListLocalService();
                }
                return new SymbolList.SymbolListApiService();
            }
            #endregion
        }
        #endregion
        #region SymbolList管理
        [Serializable]
        public partial class SymbolListMgr : SymbolList.ISymbolListMgr
        {
            /// <summary>
            /// A reference cell holding the manager.
            /// </summary>
            internal FSharpRef<SymbolList.SymbolListMgr> @this;
            /// <summary>
            /// Supplies the current user for getMaxSymbolCount.
            /// </summary>
            internal CommonServices.ILoginMgr _loginMgr;
            /// <summary>
            /// Holds the user setting that decides whether edits and list syncs go through the data
            /// service.
            /// </summary>
            internal Setting.ISettingMgr _settingMgr;
            /// <summary>
            /// Every sync and edit in this manager goes through this service, through its
            /// ISymbolListService methods.
            /// </summary>
            internal SymbolList.ISymbolListService _dataService;
            /// <summary>
            /// Triggered once per completed sheet-list sync, after all sheets are applied.
            /// </summary>
            internal FSharpEvent<Unit> userListChanged;
            /// <summary>
            /// Carries the item with true for added or false for removed, raised from onUpdateList.
            /// </summary>
            internal FSharpEvent<Tuple<SymbolList.SymbolListItem, bool>> _symbolChanged;
            /// <summary>
            /// Keys run from 0 to the user's maximum sheet count minus 1 after initializeSheet. The
            /// map itself is replaced only there, and other updates change the sheet objects inside
            /// it in place.
            /// </summary>
            internal FSharpMap<int, SymbolList.SymbolListSheet> _container;
            /// <summary>
            /// Disposed by avoidOptimizedF.
            /// </summary>
            internal IDisposable _d;
            /// <summary>
            /// Every interface member below fails through FailInit while this is below 1.
            /// </summary>
            internal int initCount;

            internal void initialize(User user)
            {
                // The unit argument is passed as null, which is how F# represents unit.
                SymbolList.initializeCore(this, user, null);
            }

            #region IF member
            void SymbolList.ISymbolListMgr.Initialize(User user)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.initialize(user);
            }

            void SymbolList.ISymbolListMgr.SyncFrom(MELSALIN.Model.BaseDef.SLSyncT syncT, FSharpFunc<Unit, Unit> compF)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.syncFrom<FSharpFunc<Unit, Unit>>(syncT, compF);
            }

            void SymbolList.ISymbolListMgr.SyncTo(FSharpFunc<Unit, Unit> compF, bool fromInit)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.syncTo<FSharpFunc<Unit, Unit>, bool>(compF, fromInit);
            }

            void SymbolList.ISymbolListMgr.SyncSheet(int no, JArray jarr)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                // JArray is a JToken, so the array is passed on as its base type.
                JToken token = jarr;
                this.syncSheet(no, token);
            }

            void SymbolList.ISymbolListMgr.SyncSheetItems(int no, FSharpList<SymbolList.SymbolListItem> items)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.syncSheetItems(no, items);
            }

            void SymbolList.ISymbolListMgr.UpdateSheet(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                // isUpdName is true, so the given name replaces the sheet's name.
                this.updateSheet(no, name, symbolList, onF, true);
            }

            void SymbolList.ISymbolListMgr.UpdateSheetPartial(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                // As with UpdateSheet, the given name is applied, here after the sheet has been
                // reloaded.
                this.updateSheetPartial(no, name, symbolList, onF, true);
            }

            void SymbolList.ISymbolListMgr.UpdateLastSheetIndex(int index)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.updateLastSheetIndex(index);
            }

            bool SymbolList.ISymbolListMgr.DoneInitSyncSet()
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return this.doneInitSyncSet();
            }

            bool SymbolList.ISymbolListMgr.IsSync()
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return this.isSync();
            }

            void SymbolList.ISymbolListMgr.UpdateSyncSet(bool isSync)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.updateSyncSet(isSync);
            }

            FSharpList<SymbolList.SymbolListSheet> SymbolList.ISymbolListMgr.GetSymbolListSheetList()
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return this.getSymbolListSheetList();
            }

            SymbolList.SymbolListSheet SymbolList.ISymbolListMgr.GetSymbolListSheet(int no)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return this.getSymbolListSheet(no);
            }

            int SymbolList.ISymbolListMgr.GetMaxSymbolCount()
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return this.getMaxSymbolCount();
            }

            IEvent<FSharpHandler<Unit>, Unit> SymbolList.ISymbolListMgr.OnUserListChanged
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    // Publish exposes subscription only, while Trigger stays with the manager.
                    return this.userListChanged.Publish;
                }
            }

            bool SymbolList.ISymbolListMgr.IsLocalStore()
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return isLocalStore();
            }

            void SymbolList.ISymbolListMgr.SymbolRegister(int no, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string ex, FSharpFunc<Unit, Unit> onF, FSharpFunc<Unit, Unit> errF)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.symbolRegister(no, secT, symbol, symbolCode, ex, onF, errF);
            }

            void SymbolList.ISymbolListMgr.SymbolRemove(int no, SymbolList.SymbolListItem symbolListItem, FSharpFunc<Unit, Unit> onF, FSharpFunc<Unit, Unit> errF)
            {
                if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                this.symbolRemove(no, symbolListItem, onF, errF);
            }

            IEvent<FSharpHandler<Tuple<SymbolList.SymbolListItem, bool>>, Tuple<SymbolList.SymbolListItem, bool>> SymbolList.ISymbolListMgr.OnSymbolChanged
            {
                get
                {
                    if (initCount < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                    return this._symbolChanged.Publish;
                }
            }
            #endregion

            #region 環境固有のパラメータを返す関数群
            /// <summary>
            /// Read from the environment on every call, so a change there shows up at the next
            /// initialise, register or remove.
            /// </summary>
            internal bool isLocalStore()
            {
                return Environment.symbolListMgrParam.isLocalStoreF.Invoke((Unit)null);
            }

            /// <summary>
            /// The open user gets 1 sheet; every other user gets 40.
            /// </summary>
            internal int getMaxSheetCount(User user)
            {
                User openUser = User.OpenUser;
                if (user.Equals((object)openUser, LanguagePrimitives.GenericEqualityComparer))
                {
                    return 1;
                }
                return 40;
            }

            /// <summary>
            /// Per-sheet symbol limit: 20 for the open user, 50 for others. Local sheets parsed
            /// from storage always carry 20 regardless of user.
            /// </summary>
            internal int getMaxSymbolCountByUser(User user)
            {
                User openUser = User.OpenUser;
                if (user.Equals((object)openUser, LanguagePrimitives.GenericEqualityComparer))
                {
                    return 20;
                }
                return 50;
            }

            internal int getMaxSymbolCount()
            {
                // Follows whichever user is current at call time, not the user the sheets were
                // built for.
                return this.getMaxSymbolCountByUser(_loginMgr.CurrentUser);
            }
            #endregion
            #region 一覧同期設定
            /// <summary>
            /// True once the user has chosen a sync setting, whether on or off.
            /// </summary>
            internal bool doneInitSyncSet()
            {
                return (object)_settingMgr.UserSetting.symbolListSyncOpt != null;
            }

            /// <summary>
            /// With no choice saved yet, syncing is treated as enabled.
            /// </summary>
            internal bool isSync()
            {
                FSharpOption<bool> syncOpt = _settingMgr.UserSetting.symbolListSyncOpt;
                if (syncOpt == null)
                {
                    return true;
                }
                return syncOpt.Value;
            }

            internal void updateSyncSet(bool isSync)
            {
                // The new UserSetting is built field by field from the current one. Adding a field
                // to UserSetting means updating this call in the same position, with the sync
                // option as the eleventh argument.
                Setting.ISettingMgr settingMgr = _settingMgr;
                // Only the "SymbolListSync" key is named as changed; every other field is copied
                // from the current setting so nothing else is overwritten.
                FSharpList<string> keys = FSharpList<string>.Cons("SymbolListSync", FSharpList<string>.Empty);
                Setting.UserSetting updated;
                Setting.UserSetting item = _settingMgr.UserSetting;
                updated = new Setting.UserSetting(item.pollingInterval,
                    item.quickMenu,
                    item.tradePassOpt,
                    item.passSaveMode,
                    item.omitConfirm,
                    item.genAccT,
                    item.sinyouAccT,
                    item.seidoIppan,
                    item.delivTOpt,
                    item.closePosT,
                    FSharpOption<bool>.Some(isSync),
                    item.closePosTFX,
                    item.closePosTCFD,
                    item.slippageFX,
                    item.slippageCFD,
                    item.defMarginTradeT,
                    item.fstTLoginAfterVSChange,
                    item.aFFirstSendNyukin,
                    item.aFFirstSendYakujo);
                // Passes the changed key with the full setting, leaving what is stored to
                // UpdUserSetting.
                settingMgr.UpdUserSetting(keys, updated);
            }
            #endregion
            #region シートのハンドル
            internal FSharpList<SymbolList.SymbolListSheet> getAllSheet()
            {
                // F# maps enumerate in key order, so the sheets come out by ascending key.
                return ListModule.Map<Tuple<int, SymbolList.SymbolListSheet>, SymbolList.SymbolListSheet>(new SymbolList.SheetOfPair(), MapModule.ToList<int, SymbolList.SymbolListSheet>(_container));
            }

            internal FSharpList<SymbolList.SymbolListItem> getAllItem()
            {
                // The result holds sheet 0's items first, then sheet 1's, and so on. Entries
                // repeated across sheets are kept.
                return ListModule.Fold<SymbolList.SymbolListSheet, FSharpList<SymbolList.SymbolListItem>>(new SymbolList.AppendSheetItems(), FSharpList<SymbolList.SymbolListItem>.Empty, this.getAllSheet());
            }

            internal FSharpList<SymbolList.SymbolListItem> reIndexSymbolList(int no, FSharpList<SymbolList.SymbolListItem> slsl)
            {
                // Returns new item objects and leaves the originals unchanged. The copies start
                // enabled, so a renumbered list loses any disabled state.
                return ListModule.MapIndexed<SymbolList.SymbolListItem, SymbolList.SymbolListItem>(new SymbolList.ReIndexItem(no), slsl);
            }

            /// <summary>
            /// Creates sheet keys 0 to (max sheets - 1): one sheet for the open user, 40 otherwise.
            /// Sheets from overrideSheet are taken over by number and renumbered; every missing
            /// number gets an empty default sheet.
            /// </summary>
            internal void initializeSheet(User user, FSharpList<SymbolList.SymbolListSheet> overrideSheet)
            {
                // RangeInt32 with a step of 1 gives an inclusive range, so a maximum of 40 yields
                // keys 0 to 39.
                FSharpList<int> indexes = SeqModule.ToList<int>(
                    Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, this.getMaxSheetCount(user) - 1)));
                // The fold starts from an empty map, so a sheet whose number is outside the new
                // key range is dropped.
                this._container = ListModule.Fold<int, FSharpMap<int, SymbolList.SymbolListSheet>>(new SymbolList.BuildSheet(this, user, overrideSheet), MapModule.Empty<int, SymbolList.SymbolListSheet>(), indexes);
            }

            /// <summary>
            /// Does nothing when sync is switched off. StartImmediate runs the first part of the
            /// work on the calling thread.
            /// </summary>
            internal void syncSheetList(bool isWithItems)
            {
                if (this.isSync())
                {
                    // The body asks the data service for the sheet list, and OnSheetListSynced
                    // applies it with isWithItems.
                    FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.SyncSheetListBody(this, isWithItems));
                    FSharpAsync.StartImmediate(work, (FSharpOption<CancellationToken>)null);
                }
            }

            /// <summary>
            /// Parse failures are ignored, and the sheet keeps its previous items.
            /// </summary>
            internal void syncSheet(int no, JToken jarr)
            {
                JsonParseUtil.JsonParseResult<SymbolList.SymbolListItem[]> result;
                JsonParseUtil.JsonParser<SymbolList.SymbolListItem[]> parser =
                    JsonParseUtil.arrayAs<SymbolList.SymbolListItem>(SymbolList.slParser(no));
                // Parsing uses slParser(no), so every item gets this sheet's number. No symbol
                // events are raised and the registered count is left as it was.
                result = parser.item.Invoke(jarr);
                if (result is JsonParseUtil.JsonParseResult<SymbolList.SymbolListItem[]>.JParseSuccess)
                {
                    JsonParseUtil.JsonParseResult<SymbolList.SymbolListItem[]>.JParseSuccess success = (JsonParseUtil.JsonParseResult<SymbolList.SymbolListItem[]>.JParseSuccess)result;
                    SymbolList.SymbolListItem[] items = success.item1;
                    // Indexing the map with a key that is not present throws, so no must be an
                    // existing sheet key.
                    _container[no].symbols = ListModule.OfArray<SymbolList.SymbolListItem>(items);
                }
            }

            internal void syncSheetItems(int no, FSharpList<SymbolList.SymbolListItem> items)
            {
                // Replaces the items as given; the registered count is not recomputed here.
                _container[no].symbols = items;
            }

            /// <summary>
            /// Disposing _d ends whatever it holds; it must not be called twice unless that
            /// disposable allows it.
            /// </summary>
            internal void avoidOptimizedF()
            {
                _d.Dispose();
            }

            internal void syncFrom<TCompF>(MELSALIN.Model.BaseDef.SLSyncT syncT, TCompF compF)
            {
            }

            internal void syncTo<TCompF, TFromInit>(TCompF compF, TFromInit fromInit)
            {
            }

            internal void onUpdateList(int no, string updName, FSharpList<SymbolList.SymbolListItem> newList)
            {
                // The old list must be captured before the container entry is overwritten; without
                // it no removed or added events could be derived.
                FSharpList<SymbolList.SymbolListItem> oldList = _container[no].symbols;
                _container[no].name = updName;
                // The map lookup returns the same sheet object each time, so these assignments
                // change the sheet in place.
                _container[no].symbols = newList;
                // The registered count is recomputed from the new list rather than carried over,
                // so it always equals the number of symbols stored after an update. symbolRegister
                // relies on this count to enforce the sheet limit.
                _container[no].registeredCount = _container[no].symbols.Length;
                // Removed and added are computed by set difference under SymbolListItemComparer,
                // so a symbol present in both lists raises no event even if its position or
                // sequence number changed. Removals are announced before additions, so a listener
                // sees a replaced symbol leave before its successor arrives.
                FSharpList<SymbolList.SymbolListItem> removed = SeqModule.ToList<SymbolList.SymbolListItem>(oldList.Except<SymbolList.SymbolListItem>(newList, new SymbolList.SymbolListItemComparer()));
                // Except yields distinct elements, so two old entries with the same ticket produce
                // a single removed event.
                SeqModule.Iterate<SymbolList.SymbolListItem>(new SymbolList.NotifyRemoved(this), removed);
                // For example, old A, B, C and new B, C, D give removed A and then added D, while
                // B and C raise nothing.
                FSharpList<SymbolList.SymbolListItem> added = SeqModule.ToList<SymbolList.SymbolListItem>(newList.Except<SymbolList.SymbolListItem>(oldList, new SymbolList.SymbolListItemComparer()));
                SeqModule.Iterate<SymbolList.SymbolListItem>(new SymbolList.NotifyAdded(this), added);
            }
            #endregion
            #region API処理
            /// <summary>
            /// When sync is on, the sheet is sent to the data service first and the container is
            /// updated only from the success callback, so a rejected edit leaves the local state
            /// untouched. When sync is off, the container is updated straight away.
            /// </summary>
            internal void updateSheet(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF, bool isUpdName)
            {
                string updName;
                if (isUpdName)
                {
                    updName = name;
                }
                else
                {
                    // Reading the current name throws when no is not a sheet key.
                    updName = _container[no].name;
                }
                // sucF captures symbolList and updName now, so the container later receives the
                // same list that was sent.
                FSharpFunc<Unit, Unit> sucF = new SymbolList.UpdateSheetLocal(this, no, symbolList, onF, updName);
                if (this.isSync())
                {
                    // On success sucF applies the list through appendAndUpdate and then calls onF.
                    // An API rejection goes to ShowUpdateError instead, so onF does not run and
                    // the container stays as it was.
                    FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.UpdateSheetBody(this, no, symbolList, updName, sucF));
                    // StartImmediate begins on the calling thread, and this method returns once
                    // the async first yields.
                    FSharpAsync.StartImmediate(work, (FSharpOption<CancellationToken>)null);
                    return;
                }
                // The null unit matches the F# unit value that UpdateSheetLocal passes on the
                // synced path.
                SymbolList.appendAndUpdate(this, symbolList, onF, no, updName, null);
            }

            /// <summary>
            /// A partial update first reloads the sheet from the data service so the appended items
            /// land after the freshest contents, then either saves through the service or applies
            /// the change locally, depending on the sync setting.
            /// </summary>
            internal void updateSheetPartial(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF, bool isUpdName)
            {
                string updName;
                if (isUpdName)
                {
                    updName = name;
                }
                else
                {
                    updName = _container[no].name;
                }
                // sucF appends on success through appendAndUpdatePartial, which reads the
                // container at that time and so builds on the reloaded list.
                FSharpFunc<Unit, Unit> sucF = new SymbolList.UpdatePartialLocal(this, no, symbolList, onF, updName);
                // Runs once the reload delivers the sheet's items, and decides between saving
                // through the service and applying locally.
                FSharpFunc<SymbolList.SymbolListItem[], Unit> onSynced = new SymbolList.OnPartialSheetSynced(this, no, symbolList, onF, updName, sucF);
                // The reload runs without any check of isSync; only the later step in
                // OnPartialSheetSynced branches on it.
                FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.PartialSyncBody(this, no, onSynced));
                // Like updateSheet, this returns once the async yields, so onF can run after this
                // method has returned.
                FSharpAsync.StartImmediate(work, (FSharpOption<CancellationToken>)null);
            }

            internal void updateLastSheetIndex(int index)
            {
                // Visits every sheet, so the previous selection is cleared in the same pass.
                MapModule.Iterate<int, SymbolList.SymbolListSheet>(new SymbolList.MarkLastSelected(index), _container);
            }
            #endregion
            #region シンボルエントリ
            internal FSharpList<SymbolList.SymbolListSheet> getSymbolListSheetList()
            {
                // A new list on every call, while the sheet objects in it are the live ones in the
                // container.
                return this.getAllSheet();
            }

            internal SymbolList.SymbolListSheet getSymbolListSheet(int no)
            {
                // F# map indexing throws KeyNotFoundException when no is not a key. The returned
                // sheet is the live object, not a copy.
                return _container[no];
            }

            internal void symbolRegister(int no, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string ex, FSharpFunc<Unit, Unit> onF, FSharpFunc<Unit, Unit> errF)
            {
                // The new item has sequence 0 and empty names; updateSheet's renumbering gives it
                // its real position.
                SymbolList.SymbolListItem vItem = new SymbolList.SymbolListItem(no, secT, symbol, symbolCode, ex);
                // The limit check runs against the registered count before anything is appended,
                // so a sheet already at its maximum reports through errF and stays unchanged. With
                // a maximum of 20, a sheet holding 20 entries rejects the 21st.
                if (_container[no].registeredCount >= _container[no].maxCount)
                {
                    errF.Invoke((Unit)null);
                    return;
                }
                // Only the local store appends and saves here; the server path logs an error and
                // calls neither onF nor errF.
                if (this.isLocalStore())
                {
                    // The new item is placed last. There is no check for an entry with the same
                    // ticket, so registering one symbol twice stores two entries, and the
                    // duplicate raises no added event.
                    FSharpList<SymbolList.SymbolListItem> slsl = Operators.op_Append<SymbolList.SymbolListItem>(this._container[no].symbols, FSharpList<SymbolList.SymbolListItem>.Cons(vItem, FSharpList<SymbolList.SymbolListItem>.Empty));
                    // Passing false for isUpdName keeps the sheet's current name, so the empty
                    // string given here is never written.
                    this.updateSheet(no, "", slsl, onF, false);
                    return;
                }
                Log.logF.Invoke(Log.LogType.LTERR, "APIでのsymbolRegisterは未実装です。");
            }

            internal void symbolRemove(int no, SymbolList.SymbolListItem symbolListItem, FSharpFunc<Unit, Unit> onF, FSharpFunc<Unit, Unit> errF)
            {
                // Items are matched by Ticket (security type, symbol and exchange), not by
                // reference, so every entry with the same ticket is removed at once.
                FSharpList<SymbolList.SymbolListItem> remaining = ListModule.Filter<SymbolList.SymbolListItem>(new SymbolList.NotSameTicket(symbolListItem), _container[no].symbols);
                // An unchanged length means no entry matched, which is reported through errF
                // instead of triggering a save.
                if (remaining.Length != _container[no].symbols.Length)
                {
                    if (this.isLocalStore())
                    {
                        // The filtered list replaces the sheet as a whole; the empty name is
                        // ignored because isUpdName is false.
                        this.updateSheet(no, "", remaining, onF, false);
                        return;
                    }
                    // As with registering, the server path logs an error and reports neither
                    // success nor failure to the caller.
                    Log.logF.Invoke(Log.LogType.LTERR, "APIでのsymbolRemoveは未実装です。");
                    return;
                }
                errF.Invoke((Unit)null);
            }
            #endregion
        }

        [Serializable]
        internal sealed partial class IsLocalStoreFunc : FSharpFunc<Unit, bool>
        {
            /// <summary>
            /// Exposes the manager's isLocalStore as an F# function value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public override bool Invoke(Unit unit)
            {
                return this.@this.isLocalStore();
            }
        }

        [Serializable]
        internal sealed partial class InitializeFunc : FSharpFunc<User, Unit>
        {
            /// <summary>
            /// Exposes initialize as an F# function from user to unit.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public override Unit Invoke(User user)
            {
                this.@this.initialize(user);
                return null;
            }
        }

        /// <summary>
        /// Hands f to GlobalDef.beginInvokeOnMainThread and returns without waiting for it.
        /// </summary>
        [Serializable]
        internal sealed class BeginInvokeOnMain : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal BeginInvokeOnMain()
            {
            }
            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        /// <summary>
        /// Keeps the sheet from a key and sheet pair and drops the key.
        /// </summary>
        [Serializable]
        internal sealed class SheetOfPair : FSharpFunc<Tuple<int, SymbolList.SymbolListSheet>, SymbolList.SymbolListSheet>
        {
            [DebuggerNonUserCode]
            internal SheetOfPair()
            {
            }
            public override SymbolList.SymbolListSheet Invoke(Tuple<int, SymbolList.SymbolListSheet> tupledArg)
            {
                return tupledArg.Item2;
            }
        }

        /// <summary>
        /// Appends each sheet's items after those gathered so far, in fold order.
        /// </summary>
        [Serializable]
        internal sealed class AppendSheetItems : OptimizedClosures.FSharpFunc<FSharpList<SymbolList.SymbolListItem>, SymbolList.SymbolListSheet, FSharpList<SymbolList.SymbolListItem>>
        {
            [DebuggerNonUserCode]
            internal AppendSheetItems()
            {
            }
            public override FSharpList<SymbolList.SymbolListItem> Invoke(FSharpList<SymbolList.SymbolListItem> acc, SymbolList.SymbolListSheet sht)
            {
                return Operators.op_Append<SymbolList.SymbolListItem>(acc, sht.symbols);
            }
        }

        /// <summary>
        /// Used by reIndexSymbolList, with no as the sheet number stamped on every copy.
        /// </summary>
        [Serializable]
        internal sealed class ReIndexItem : OptimizedClosures.FSharpFunc<int, SymbolList.SymbolListItem, SymbolList.SymbolListItem>
        {
            public int no;
            [DebuggerNonUserCode]
            internal ReIndexItem(int no)
            {
                this.no = no;
            }
            public override SymbolList.SymbolListItem Invoke(int i, SymbolList.SymbolListItem item)
            {
                // Sequence numbers start at 1: the item at list position 0 gets 1, position 4 gets
                // 5. The sheet number is forced to the target sheet.
                return new SymbolList.SymbolListItem(no,
                    i + 1,
                    item.SecT,
                    item.Symbol,
                    item.SymbolCode,
                    item.SymbolName,
                    item.Exchange,
                    item.ExchangeName,
                    item.Memo);
            }
        }

        /// <summary>
        /// Compares the number stored in the sheet, not a map key.
        /// </summary>
        [Serializable]
        internal sealed class SheetNoMatches : FSharpFunc<SymbolList.SymbolListSheet, bool>
        {
            public int ind;
            [DebuggerNonUserCode]
            internal SheetNoMatches(int ind)
            {
                this.ind = ind;
            }
            public override bool Invoke(SymbolList.SymbolListSheet x)
            {
                return x.no == ind;
            }
        }

        [Serializable]
        internal sealed partial class BuildSheet : OptimizedClosures.FSharpFunc<FSharpMap<int, SymbolList.SymbolListSheet>, int, FSharpMap<int, SymbolList.SymbolListSheet>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public User user;
            public FSharpList<SymbolList.SymbolListSheet> overrideSheet;
            [DebuggerNonUserCode]
            internal BuildSheet(SymbolListMgr @this, User user, FSharpList<SymbolListSheet> overrideSheet)
            {
                this.@this = @this; this.user = user; this.overrideSheet = overrideSheet;
            }
            public override FSharpMap<int, SymbolList.SymbolListSheet> Invoke(FSharpMap<int, SymbolList.SymbolListSheet> acc, int ind)
            {
                // TryFind returns the first sheet with that number, so later duplicates in
                // overrideSheet are ignored.
                FSharpOption<SymbolList.SymbolListSheet> found = ListModule.TryFind<SymbolList.SymbolListSheet>(new SymbolList.SheetNoMatches(ind), this.overrideSheet);
                SymbolList.SymbolListSheet sheet;
                if (found != null)
                {
                    SymbolList.SymbolListSheet source = found.Value;
                    // The source's symbols are renumbered against the new sheet key, so every
                    // item's sheet number agrees with the key it is stored under.
                    sheet = new SymbolList.SymbolListSheet(ind, source.name, source.registeredCount, source.maxCount, this.@this.reIndexSymbolList(ind, source.symbols));
                }
                else
                {
                    // Default names count from 1 while the keys count from 0, so key 0 is labelled
                    // with 1.
                    sheet = new SymbolList.SymbolListSheet(ind, string.Format("シート{0}", (object)(ind + 1)), 0, this.@this.getMaxSymbolCountByUser(this.user), FSharpList<SymbolList.SymbolListItem>.Empty);
                }
                // Add returns a new map, replacing any entry already under ind.
                return acc.Add(ind, sheet);
            }
        }

        [Serializable]
        internal sealed partial class ApplySyncedSheet : FSharpFunc<SymbolList.SymbolListSheet, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public bool isWithItems;
            [DebuggerNonUserCode]
            internal ApplySyncedSheet(SymbolListMgr @this, bool isWithItems)
            {
                this.@this = @this; this.isWithItems = isWithItems;
            }
            /// <summary>
            /// A sheet number of -1 is stored under key 1, matching OnSheetNo's parse, which also
            /// maps -1 to 1.
            /// </summary>
            public override Unit Invoke(SymbolList.SymbolListSheet x)
            {
                FSharpMap<int, SymbolList.SymbolListSheet> container = this.@this._container;
                int key;
                if (x.no != -1)
                {
                    key = x.no;
                }
                else
                {
                    key = 1;
                }
                // TryFind gives null for None, which the next test checks.
                FSharpOption<SymbolList.SymbolListSheet> found = MapModule.TryFind<int, SymbolList.SymbolListSheet>(key, container);
                if (found != null)
                {
                    SymbolList.SymbolListSheet sheet = found.Value;
                    // These fields are changed on the existing sheet object, so anyone holding it
                    // sees the new values. The server's maxCount replaces the per-user default set
                    // by initializeSheet.
                    sheet.name = x.name;
                    sheet.maxCount = x.maxCount;
                    sheet.registeredCount = x.registeredCount;
                    // Items are replaced only when the caller asked for them; otherwise the
                    // existing items stay even if the registered count now differs from their
                    // number.
                    if (this.isWithItems)
                    {
                        sheet.symbols = x.symbols;
                    }
                    return null;
                }
                // A sheet whose number has no key in the container is logged and skipped, so the
                // server cannot add sheets beyond the per-user maximum.
                string message = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("syncSheetList.onF:No isn't found.No=%d")).Invoke(x.no);
                Log.logF.Invoke(Log.LogType.LTERR, message);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class OnSheetListSynced : FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public bool isWithItems;
            [DebuggerNonUserCode]
            internal OnSheetListSynced(SymbolListMgr @this, bool isWithItems)
            {
                this.@this = @this; this.isWithItems = isWithItems;
            }
            public override Unit Invoke(FSharpList<SymbolList.SymbolListSheet> newList)
            {
                // Sheets are applied in the order the service listed them. With two entries for
                // one key, the later one wins.
                ListModule.Iterate<SymbolList.SymbolListSheet>(new SymbolList.ApplySyncedSheet(this.@this, this.isWithItems), newList);
                // The list-changed event fires once after all sheets are applied, not once per
                // sheet.
                this.@this.userListChanged.Trigger((Unit)null);
                return null;
            }
        }

        [Serializable]
        internal sealed class SyncSheetListDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal SyncSheetListDone()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        [Serializable]
        internal sealed class SyncSheetListContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal SyncSheetListContinue()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.SyncSheetListDone());
            }
        }

        [Serializable]
        internal sealed class SyncSheetListBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal SyncSheetListBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class SyncSheetListBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public bool isWithItems;
            [DebuggerNonUserCode]
            internal SyncSheetListBody(SymbolListMgr @this, bool isWithItems)
            {
                this.@this = @this; this.isWithItems = isWithItems;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The callback applies the fetched headers, and items too when isWithItems is set.
                FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onSynced = new SymbolList.OnSheetListSynced(this.@this, this.isWithItems);
                // The service calls onSynced from inside its own async: the local service does so
                // synchronously, the API service from reqOnceBase.
                FSharpAsync<Unit> request = this.@this._dataService.SyncSymbolSheetList(onSynced);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new SymbolList.SyncSheetListContinue();
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.SyncSheetListBind(request, next));
            }
        }

        [Serializable]
        internal sealed partial class NotifyRemoved : FSharpFunc<SymbolList.SymbolListItem, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            [DebuggerNonUserCode]
            internal NotifyRemoved(SymbolListMgr @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(SymbolList.SymbolListItem x)
            {
                // false marks a removal.
                this.@this._symbolChanged.Trigger(new Tuple<SymbolList.SymbolListItem, bool>(x, false));
                return null;
            }
        }

        [Serializable]
        internal sealed partial class NotifyAdded : FSharpFunc<SymbolList.SymbolListItem, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            [DebuggerNonUserCode]
            internal NotifyAdded(SymbolListMgr @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(SymbolList.SymbolListItem x)
            {
                // true marks an addition.
                this.@this._symbolChanged.Trigger(new Tuple<SymbolList.SymbolListItem, bool>(x, true));
                return null;
            }
        }

        [Serializable]
        internal sealed partial class UpdateSheetLocal : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public int no;
            public FSharpList<SymbolList.SymbolListItem> symbolList;
            public FSharpFunc<Unit, Unit> onF;
            public string updName;
            [DebuggerNonUserCode]
            internal UpdateSheetLocal(SymbolListMgr @this, int no, FSharpList<SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF, string updName)
            {
                this.@this = @this; this.no = no; this.symbolList = symbolList; this.onF = onF; this.updName = updName;
            }
            public override Unit Invoke(Unit unit)
            {
                // Replaces the whole sheet with the list that was sent, renumbered from 1, and
                // then calls onF.
                SymbolList.appendAndUpdate(this.@this, this.symbolList, this.onF, this.no, this.updName, unit);
                return null;
            }
        }

        [Serializable]
        internal sealed class ShowUpdateError : FSharpFunc<string, Unit>
        {
            [DebuggerNonUserCode]
            internal ShowUpdateError()
            {
            }
            public override Unit Invoke(string message)
            {
                // Shows the error message in an immediate alert with a single OK button. The
                // container is not touched.
                ViewInteraction.showAlertImmediate(message, "OK");
                return null;
            }
        }

        /// <summary>
        /// The final step of the edit async: it completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class UpdateSheetDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal UpdateSheetDone()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Returns an async that only completes, after the edit request has finished.
        /// </summary>
        [Serializable]
        internal sealed class UpdateSheetContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal UpdateSheetContinue()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.UpdateSheetDone());
            }
        }

        /// <summary>
        /// Runs the edit request and then the continuation.
        /// </summary>
        [Serializable]
        internal sealed class UpdateSheetBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal UpdateSheetBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class UpdateSheetBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public int no;
            public FSharpList<SymbolList.SymbolListItem> symbolList;
            public string updName;
            public FSharpFunc<Unit, Unit> sucF;
            [DebuggerNonUserCode]
            internal UpdateSheetBody(SymbolListMgr @this, int no, FSharpList<SymbolListItem> symbolList, string updName, FSharpFunc<Unit, Unit> sucF)
            {
                this.@this = @this; this.no = no; this.symbolList = symbolList; this.updName = updName; this.sucF = sucF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // symbolList is sent as the whole new sheet, with updName as its name.
                FSharpAsync<Unit> request = this.@this._dataService.EditSymbolSheet(no, updName, symbolList, sucF, new SymbolList.ShowUpdateError());
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new SymbolList.UpdateSheetContinue();
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.UpdateSheetBind(request, next));
            }
        }

        [Serializable]
        internal sealed partial class UpdatePartialLocal : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public int no;
            public FSharpList<SymbolList.SymbolListItem> symbolList;
            public FSharpFunc<Unit, Unit> onF;
            public string updName;
            [DebuggerNonUserCode]
            internal UpdatePartialLocal(SymbolListMgr @this, int no, FSharpList<SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF, string updName)
            {
                this.@this = @this; this.no = no; this.symbolList = symbolList; this.onF = onF; this.updName = updName;
            }
            public override Unit Invoke(Unit unit)
            {
                // The append reads the container when success arrives, so it builds on the list
                // OnPartialSheetSynced stored.
                SymbolList.appendAndUpdatePartial(this.@this, this.symbolList, this.onF, this.no, this.updName, unit);
                return null;
            }
        }

        [Serializable]
        internal sealed class ShowPartialError : FSharpFunc<string, Unit>
        {
            [DebuggerNonUserCode]
            internal ShowPartialError()
            {
            }
            /// <summary>
            /// Shows the error message for a failed partial edit, in the same way as
            /// ShowUpdateError.
            /// </summary>
            public override Unit Invoke(string message)
            {
                ViewInteraction.showAlertImmediate(message, "OK");
                return null;
            }
        }

        /// <summary>
        /// The final step of the partial-edit async: it completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class PartialEditDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal PartialEditDone()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Returns an async that only completes, once the partial edit has finished.
        /// </summary>
        [Serializable]
        internal sealed class PartialEditContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal PartialEditContinue()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.PartialEditDone());
            }
        }

        /// <summary>
        /// Runs the partial-edit request and then the continuation.
        /// </summary>
        [Serializable]
        internal sealed class PartialEditBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal PartialEditBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class PartialEditBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public int no;
            public FSharpList<SymbolList.SymbolListItem> symbolList;
            public string updName;
            public FSharpFunc<Unit, Unit> sucF;
            [DebuggerNonUserCode]
            internal PartialEditBody(SymbolListMgr @this, int no, FSharpList<SymbolListItem> symbolList, string updName, FSharpFunc<Unit, Unit> sucF)
            {
                this.@this = @this; this.no = no; this.symbolList = symbolList; this.updName = updName; this.sucF = sucF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The body sent to the service is the refreshed sheet plus the new items. The
                // container itself is changed only after success, through UpdatePartialLocal.
                FSharpAsync<Unit> request = this.@this._dataService.EditSymbolSheet(no, updName, Operators.op_Append<SymbolList.SymbolListItem>(this.@this._container[no].symbols, this.symbolList), sucF, new SymbolList.ShowPartialError());
                // When the request rejects the edit, only the alert appears; the reloaded list
                // assigned earlier stays in the container.
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new SymbolList.PartialEditContinue();
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.PartialEditBind(request, next));
            }
        }

        [Serializable]
        internal sealed partial class OnPartialSheetSynced : FSharpFunc<SymbolList.SymbolListItem[], Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public int no;
            public FSharpList<SymbolList.SymbolListItem> symbolList;
            public FSharpFunc<Unit, Unit> onF;
            public string updName;
            public FSharpFunc<Unit, Unit> sucF;
            [DebuggerNonUserCode]
            internal OnPartialSheetSynced(SymbolListMgr @this, int no, FSharpList<SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF, string updName, FSharpFunc<Unit, Unit> sucF)
            {
                this.@this = @this; this.no = no; this.symbolList = symbolList; this.onF = onF; this.updName = updName; this.sucF = sucF;
            }
            public override Unit Invoke(SymbolList.SymbolListItem[] sl)
            {
                // The reloaded items replace the container's list before anything is appended, so
                // both PartialEditBody and appendAndUpdatePartial build on the refreshed sheet.
                this.@this._container[no].symbols = ListModule.OfArray<SymbolList.SymbolListItem>(sl);
                if (this.@this.isSync())
                {
                    FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolList.PartialEditBody(this.@this, no, symbolList, updName, sucF));
                    FSharpAsync.StartImmediate(work, (FSharpOption<CancellationToken>)null);
                    return null;
                }
                // With sync off, the refreshed list plus the new items is applied at once and onF
                // runs right after.
                SymbolList.appendAndUpdatePartial(this.@this, symbolList, onF, no, updName, null);
                return null;
            }
        }

        /// <summary>
        /// The final step of the reload async: it completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class PartialSyncDone : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal PartialSyncDone()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Returns an async that only completes, after the reload.
        /// </summary>
        [Serializable]
        internal sealed class PartialSyncContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal PartialSyncContinue()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.PartialSyncDone());
            }
        }

        /// <summary>
        /// Runs the reload request and then the continuation.
        /// </summary>
        [Serializable]
        internal sealed class PartialSyncBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal PartialSyncBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class PartialSyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolList.SymbolListMgr @this;
            public int no;
            public FSharpFunc<SymbolList.SymbolListItem[], Unit> onF;
            [DebuggerNonUserCode]
            internal PartialSyncBody(SymbolListMgr @this, int no, FSharpFunc<SymbolListItem[], Unit> onF)
            {
                this.@this = @this; this.no = no; this.onF = onF;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The data service passes the reloaded items to onF, which here is
                // OnPartialSheetSynced.
                FSharpAsync<Unit> request = this.@this._dataService.SyncSymbolSheet(no, onF);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new SymbolList.PartialSyncContinue();
                return AsyncPrimitives.MakeAsync<Unit>(new SymbolList.PartialSyncBind(request, next));
            }
        }

        [Serializable]
        internal sealed class MarkLastSelected : OptimizedClosures.FSharpFunc<int, SymbolList.SymbolListSheet, Unit>
        {
            public int index;
            [DebuggerNonUserCode]
            internal MarkLastSelected(int index)
            {
                this.index = index;
            }
            public override Unit Invoke(int k, SymbolList.SymbolListSheet v)
            {
                // Exactly one sheet, the one whose key equals index, ends up marked; an index with
                // no matching key clears every mark.
                v.lastSelected = (k == index);
                return null;
            }
        }

        [Serializable]
        internal sealed class NotSameTicket : FSharpFunc<SymbolList.SymbolListItem, bool>
        {
            /// <summary>
            /// The item whose ticket is being removed. Matching entries are filtered out, and every
            /// other entry is kept.
            /// </summary>
            public SymbolList.SymbolListItem symbolListItem;
            [DebuggerNonUserCode]
            internal NotSameTicket(SymbolList.SymbolListItem symbolListItem)
            {
                this.symbolListItem = symbolListItem;
            }
            public override bool Invoke(SymbolList.SymbolListItem x)
            {
                MELSALIN.Model.BaseDef.Ticket ticket = x.Ticket;
                MELSALIN.Model.BaseDef.Ticket target = this.symbolListItem.Ticket;
                // F# generic equality on the two tickets, so two items with equal tickets count as
                // the same entry.
                return !ticket.Equals((object)target,
                    LanguagePrimitives.GenericEqualityComparer);
            }
        }

        public static class SymbolListItemUtil
        {
            #region removeAlert
            /// <summary>
            /// Builds a confirmation message with the symbol name placed in the text and two button
            /// labels. The user's choice goes to ConfirmHandler and exceptions go to
            /// IgnoreException.
            /// </summary>
            public static ViewMessage removeAlert(string symbolName, FSharpFunc<Unit, Unit> onF)
            {
                return ViewMessage.NewVMConfirm(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%sをお気に入り解除しますか？")).Invoke(symbolName),
                    "解除",
                    "いいえ",
                    new SymbolList.SymbolListItemUtil.ConfirmHandler(onF),
                    new SymbolList.SymbolListItemUtil.IgnoreException());
            }
            #endregion

            [Serializable]
            internal sealed class ConfirmHandler : FSharpFunc<bool, Unit>
            {
                public FSharpFunc<Unit, Unit> onF;
                [DebuggerNonUserCode]
                internal ConfirmHandler(FSharpFunc<Unit, Unit> onF)
                {
                    this.onF = onF;
                }
                /// <summary>
                /// Runs onF only when the user confirms; declining does nothing.
                /// </summary>
                public override Unit Invoke(bool b)
                {
                    if (b)
                    {
                        return this.onF.Invoke((Unit)null);
                    }
                    return null;
                }
            }

            [Serializable]
            internal sealed class IgnoreException : FSharpFunc<Exception, Unit>
            {
                [DebuggerNonUserCode]
                internal IgnoreException()
                {
                }
                /// <summary>
                /// Exceptions from the dialog are swallowed.
                /// </summary>
                public override Unit Invoke(Exception e)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The manager's public surface. SymbolListMgr implements every member with the same
        /// initialisation guard.
        /// </summary>
        public interface ISymbolListMgr
        {
            void Initialize(User user);
            void SyncFrom(MELSALIN.Model.BaseDef.SLSyncT syncT, FSharpFunc<Unit, Unit> compF);
            void SyncTo(FSharpFunc<Unit, Unit> compF, bool fromInit);
            /// <summary>
            /// The array is parsed with the item parser for sheet no and replaces that sheet's
            /// items if parsing succeeds.
            /// </summary>
            void SyncSheet(int no, JArray jarr);
            void SyncSheetItems(int no, FSharpList<SymbolList.SymbolListItem> items);
            void UpdateSheet(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF);
            void UpdateSheetPartial(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onF);
            /// <summary>
            /// Marks the sheet with this key as last selected and clears the others.
            /// </summary>
            void UpdateLastSheetIndex(int index);
            bool DoneInitSyncSet();
            bool IsSync();
            void UpdateSyncSet(bool isSync);
            FSharpList<SymbolList.SymbolListSheet> GetSymbolListSheetList();
            SymbolList.SymbolListSheet GetSymbolListSheet(int no);
            int GetMaxSymbolCount();
            IEvent<FSharpHandler<Unit>, Unit> OnUserListChanged { get; }
            bool IsLocalStore();
            /// <summary>
            /// Adds one symbol to sheet no, subject to the sheet's limit. errF runs when the sheet
            /// is full.
            /// </summary>
            void SymbolRegister(int no, MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, string ex, FSharpFunc<Unit, Unit> onF, FSharpFunc<Unit, Unit> errF);
            /// <summary>
            /// Removes every entry whose ticket equals the given item's, and errF runs when none
            /// matches.
            /// </summary>
            void SymbolRemove(int no, SymbolList.SymbolListItem symbolListItem, FSharpFunc<Unit, Unit> onF, FSharpFunc<Unit, Unit> errF);
            IEvent<FSharpHandler<Tuple<SymbolList.SymbolListItem, bool>>, Tuple<SymbolList.SymbolListItem, bool>> OnSymbolChanged { get; }
        }

        /// <summary>
        /// Implemented here by the API service, the local service and SymbolListService, which
        /// forwards to one of them.
        /// </summary>
        public interface ISymbolListService
        {
            /// <summary>
            /// Delivers one sheet's items to onF.
            /// </summary>
            FSharpAsync<Unit> SyncSymbolSheet(int sheetNo, FSharpFunc<SymbolList.SymbolListItem[], Unit> onF);

            /// <summary>
            /// Delivers the sheet headers, or the local sheet with its items, to onF.
            /// </summary>
            FSharpAsync<Unit> SyncSymbolSheetList(FSharpFunc<FSharpList<SymbolList.SymbolListSheet>, Unit> onF);

            /// <summary>
            /// Saves the sheet, then reports through onSucF or, for the API, onErrF with a message.
            /// </summary>
            FSharpAsync<Unit> EditSymbolSheet(int no, string name, FSharpList<SymbolList.SymbolListItem> symbolList, FSharpFunc<Unit, Unit> onSucF, FSharpFunc<string, Unit> onErrF);
        }
        #endregion
    }
}
