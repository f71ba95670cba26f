/*
 * Holds the data records and small view models that the model layer hands to views. Most record
 * constructors copy each argument into an internal field, and the read-only properties expose only
 * the fields that views bind. Several view models carry Subject cells that views read and write
 * through Value. Each price-replace container builds a PriceRepVM whose NumBoxVM gets the same
 * postVMsg function the container stores, so both send view messages to one sink. The remaining
 * classes are thin subclasses that fix base view-model arguments such as list names, commodities,
 * exchanges and tap handlers, or that fill base-class state, as SymbolSearchVM does.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    /// <summary>
    /// A home-screen tab: its key, caption, icon path and navigation command. The availability
    /// subject is created with true, so a new tab starts with CanNavCmdSub.Value true until some
    /// code sets it to false.
    /// </summary>
    [Serializable]
    public class HomeTabVM
    {
        internal ICommand navCmd;

        internal string name;

        internal string imageSource;

        /// <summary>
        /// No property exposes the key, so only code inside this assembly can read it through the
        /// internal field.
        /// </summary>
        internal string tabkey;

        internal MELSALIN.Common.CommonUtil.Subject<bool> _canNavCmdSub;

        public HomeTabVM(string tabkey, string name, string imageSource, ICommand navCmd)
        {
            this.tabkey = tabkey; this.name = name; this.imageSource = imageSource; this.navCmd = navCmd;
            // The subject is built here instead of being passed in, so each tab owns its own cell
            // and no two tabs share availability state.
            this._canNavCmdSub = new MELSALIN.Common.CommonUtil.Subject<bool>(true);
        }

        // What HomeTabView binds (Name, IconPath, NavCmd, CanNavCmdSub.Value).
        public string Name => name;
        public string IconPath => imageSource;
        public ICommand NavCmd => navCmd;
        public MELSALIN.Common.CommonUtil.Subject<bool> CanNavCmdSub => _canNavCmdSub;
    }

    /// <summary>
    /// Pairs an image URL with a size label. Both are kept as the strings given, with no parsing or
    /// checks.
    /// </summary>
    [Serializable]
    public class ThemeImageObj
    {
        internal string url;

        internal string size;

        public ThemeImageObj(string size, string url) { this.size = size; this.url = url; }
    }

    /// <summary>
    /// One labelled value with its unit. The value is stored as text, so any number formatting must
    /// happen before construction.
    /// </summary>
    [Serializable]
    public class ValUnitRowVM
    {
        internal string value;

        internal string unit;

        internal string name;

        internal string id;

        public ValUnitRowVM(string id, string name, string value, string unit) { this.id = id; this.name = name; this.value = value; this.unit = unit; }

        // The record's fields as F# shows them; the total rows bind Name, Value and Unit, the template selector reads Id.
        public string Id => id;
        public string Name => name;
        public string Value => value;
        public string Unit => unit;
    }

    /// <summary>
    /// A related theme given by id and name. Only the name is exposed, and the id stays internal.
    /// </summary>
    [Serializable]
    public class ThemeRelationObj
    {
        internal string name;

        internal string id;

        public ThemeRelationObj(string id, string name) { this.id = id; this.name = name; }

        public string Name => name;   // what the theme detail's buttons show
    }

    /// <summary>
    /// Links a symbol to a theme: the symbol code, its relation degree as text, and secT as a plain
    /// int rather than the SecT enum.
    /// </summary>
    [Serializable]
    public class ThemeSymbolObj
    {
        internal string symbol;

        internal int secT;

        internal string relateDegree;

        public ThemeSymbolObj(string symbol, string relateDegree, int secT) { this.symbol = symbol; this.relateDegree = relateDegree; this.secT = secT; }
    }

    /// <summary>
    /// Puts two themes into one row. The constructor takes the left theme first and the right theme
    /// second, whatever the field order.
    /// </summary>
    [Serializable]
    public class ThemePair
    {
        internal ThemeObj themeR;

        internal ThemeObj themeL;

        public ThemePair(ThemeObj themeL, ThemeObj themeR)
        {
            this.themeL = themeL; this.themeR = themeR;
        }

        /// <summary>The left and right themes of the row, as the pair cells bind them.</summary>
        public ThemeObj ThemeL => themeL;

        public ThemeObj ThemeR => themeR;
    }

    /// <summary>
    /// A refine request: an int flag plus the symbols to keep. The array reference is stored as
    /// given, so later changes the caller makes to that array show through here.
    /// </summary>
    [Serializable]
    public class RefineSearchParameter
    {
        internal IndividualSymbol[] individualList;

        internal int unrefineFlag;

        public RefineSearchParameter(int unrefineFlag, IndividualSymbol[] individualList)
        {
            this.unrefineFlag = unrefineFlag; this.individualList = individualList;
        }
    }

    /// <summary>
    /// One symbol code with its display name, the element type of RefineSearchParameter's list.
    /// </summary>
    [Serializable]
    public class IndividualSymbol
    {
        internal string symbolName;

        internal string symbol;

        public IndividualSymbol(string symbol, string symbolName)
        {
            this.symbol = symbol; this.symbolName = symbolName;
        }
    }

    /// <summary>
    /// A full symbol record: codes, long and short names, announce date, exchange as both code and
    /// name, the SecT security type and a star value. Every field except secT is a string.
    /// </summary>
    [Serializable]
    public class SymbolItem
    {
        internal string symbolNameS;

        internal string symbolName;

        internal string symbolCode;
        
        internal string symbol;
        
        internal string star;

        internal SecT secT;

        internal string jSecCodeName;

        internal string exchangeName;
        
        internal string exchange;

        internal string announceDate;

        public SymbolItem(string symbol, string symbolCode, string symbolName, string symbolNameS, string announceDate, string exchange, string exchangeName, string jSecCodeName, SecT secT, string star)
        {
            this.symbol = symbol; this.symbolCode = symbolCode; this.symbolName = symbolName; this.symbolNameS = symbolNameS; this.announceDate = announceDate;
            this.exchange = exchange; this.exchangeName = exchangeName; this.jSecCodeName = jSecCodeName; this.secT = secT; this.star = star;
        }
    }

    /// <summary>
    /// A search hit lighter than SymbolItem, with no date and no star. The security type is a raw
    /// int in secTInt, so a reader must cast it to SecT.
    /// </summary>
    [Serializable]
    public class SymbolSearchResultObject
    {
        internal string symbolNameS;

        internal string symbolName;

        internal string symbolCode;

        internal string symbol;

        internal int secTInt;

        internal string exchangeName;

        internal string exchange;

        public SymbolSearchResultObject(string symbol, string symbolCode, string symbolName, string symbolNameS, string exchange, string exchangeName, int secTInt)
        {
            this.symbol = symbol; this.symbolCode = symbolCode; this.symbolName = symbolName; this.symbolNameS = symbolNameS;
            this.exchange = exchange; this.exchangeName = exchangeName; this.secTInt = secTInt;
        }
    }

    /// <summary>
    /// A mail-notification row. It has no constructor, so its internal fields are filled by object
    /// initializers within the assembly. Until then enable is null, so EnableSub on a bare instance
    /// returns null.
    /// </summary>
    [Serializable]
    public class MailSettingItem
    {
        internal string title;

        internal bool switchable;

        internal MELSALIN.Common.CommonUtil.Subject<bool> enable;

        internal string mtype;

        // what the mail-setting rows bind (Title, Switchable, EnableSub.Value)
        public string Title => title;
        public bool Switchable => switchable;
        public MELSALIN.Common.CommonUtil.Subject<bool> EnableSub => enable;
    }

    /// <summary>
    /// The three mail-setting groups, numbered 0 to 2 in declaration order. Genbutsu is 0, so a
    /// default-initialized value is Genbutsu.
    /// </summary>
    [Serializable]
    public enum MailSettingType
    {
        Genbutsu = 0,
        Shinyou = 1,
        Other = 2
    }
    /// <summary>
    /// One name/value expense line. The value is already display text.
    /// </summary>
    [Serializable]
    public class ExpenesesItem
    {
        internal string value;

        internal string name;

        public ExpenesesItem(string name, string value) { this.name = name; this.value = value; }

        // the record's fields, read by the margin detail's expense rows (bindings "Name", "Value")
        public string Name => name;

        public string Value => value;
    }
    /// <summary>
    /// The order-list counterpart of IndividualSymbol: a symbol code and its name.
    /// </summary>
    [Serializable]
    public class OrderSymbol
    {
        internal string symbolName;

        internal string symbol;

        public OrderSymbol(string symbol, string symbolName)
        {
            this.symbol = symbol;
            this.symbolName = symbolName;
        }
    }

    /// <summary>
    /// The order-list refine request, shaped like RefineSearchParameter. The array reference is
    /// kept exactly as passed.
    /// </summary>
    [Serializable]
    public class OrderRefineSearchParameter
    {
        internal OrderSymbol[] orderList;

        internal int unrefineFlag;

        public OrderRefineSearchParameter(int unrefineFlag, OrderSymbol[] orderList)
        {
            this.unrefineFlag = unrefineFlag;
            this.orderList = orderList;
        }
    }
    /// <summary>
    /// None is 0, so a default-initialized sort order means no sorting.
    /// </summary>
    [Serializable]
    public enum SortOrder
    {
        None = 0,
        Asc = 1,
        Desc = 2
    }

    /// <summary>
    /// The sort keys. None is 0, so a default-initialized field means no sort key.
    /// </summary>
    [Serializable]
    public enum SortItem
    {
        None = 0,
        Side = 1,
        Symbol = 2,
        Exchange = 3,
        MarginTradeType = 4,
        HyokaPaL = 5,
        HyokaPaLPercent = 6,
        HyokaValue = 7
    }

    /// <summary>
    /// Everything one search hit carries: id, code, names, security type, exchange code and name,
    /// division tokens, main exchange, jsec code and name, decimal count, price and keyword.
    /// </summary>
    [Serializable]
    public class SearchResultItem
    {
        internal string symbolCode;

        internal string symbolName;

        internal string symbolNameS;

        internal SecT securityType;

        internal string price;

        /// <summary>
        /// Kept as text, like price, so any parsing is left to readers.
        /// </summary>
        internal string numberOfDecimals;

        internal string mainExchange;

        internal string keyword;

        internal string jsecCodeName;

        internal string jsecCode;

        internal string id;

        internal ExchangeCode exchange;

        internal string exName;

        /// <summary>
        /// Raw JSON tokens stored as an IEnumerable without conversion. If the caller passes a lazy
        /// query, it runs again on every enumeration.
        /// </summary>
        internal IEnumerable<JToken> division;

        /// <summary>One hit of the symbol search on one exchange, in the order the reply is read.</summary>
        public SearchResultItem(string id, string symbolCode, SecT securityType, ExchangeCode exchange, string exName, IEnumerable<JToken> division, string symbolName, string symbolNameS, string mainExchange, string jsecCode, string jsecCodeName, string numberOfDecimals, string price, string keyword)
        {
            // The fields are assigned in the constructor's parameter order. Since most parameters
            // are strings, callers must keep that order exactly, because swapped strings still
            // compile.
            this.id = id;
            this.symbolCode = symbolCode;
            this.securityType = securityType;
            this.exchange = exchange;
            this.exName = exName;
            this.division = division;
            this.symbolName = symbolName;
            this.symbolNameS = symbolNameS;
            this.mainExchange = mainExchange;
            this.jsecCode = jsecCode;
            this.jsecCodeName = jsecCodeName;
            this.numberOfDecimals = numberOfDecimals;
            this.price = price;
            this.keyword = keyword;
        }
    }

    /// <summary>
    /// A list button: the text it shows and the command bound to it.
    /// </summary>
    [Serializable]
    public class NewsSymbolListItem
    {
        internal string text;

        internal ICommand cmd;

        public NewsSymbolListItem(string text, ICommand cmd) { this.text = text; this.cmd = cmd; }

        public string Text => text;

        public ICommand Cmd => cmd;
    }

    /// <summary>
    /// Has the same shape as NewsSymbolListItem but is built from a theme name, which Text returns.
    /// </summary>
    [Serializable]
    public class RelatedThemeListItem
    {
        internal string themeName;

        internal ICommand cmd;

        public RelatedThemeListItem(string themeName, ICommand cmd) { this.themeName = themeName; this.cmd = cmd; }

        /// <summary>The theme's name, the button text.</summary>
        public string Text => themeName;

        public ICommand Cmd => cmd;
    }

    /// <summary>
    /// One news article. It has no constructor, so its fields are set by initializers within the
    /// assembly. Only the title, time and content are exposed to views, while the id, category,
    /// symbol list and open method stay internal.
    /// </summary>
    [Serializable]
    public class NewsItem
    {
        internal string updDateTime;

        internal string title;

        /// <summary>
        /// The stocks the article mentions. ToSymDetailPrm turns each one into detail-screen
        /// parameters.
        /// </summary>
        internal NewsSymbol[] symbolList;

        internal string id;

        internal string content;

        internal string categoryName;

        internal string category;

        /// <summary>How the item opens: "detail" is the only way the news container knows.</summary>
        internal string openMethod;

        /// <summary>The article's title, time and text as the detail view binds them.</summary>
        public string Title => title;

        public string UpdDateTime => updDateTime;

        public string Content => content;
    }

    /// <summary>
    /// A string-keyed on/off setting per refine item. The dictionary is stored, not copied, so
    /// edits made through Items change the caller's dictionary too.
    /// </summary>
    [Serializable]
    public class NewsRefineItemSetting
    {
        internal Dictionary<string, bool> items;

        public NewsRefineItemSetting(Dictionary<string, bool> items) { this.items = items; }

        public Dictionary<string, bool> Items => items;
    }

    /// <summary>
    /// One stock named in a news item. The exchange is held as text and only becomes an
    /// ExchangeCode when ToSymDetailPrm is called.
    /// </summary>
    [Serializable]
    public class NewsSymbol
    {
        internal string symbolNameS;

        internal string symbolCode;

        internal string symbol;

        internal SecT secT;

        internal string exchangeName;

        internal string exchange;

        /// <summary>
        /// What the stock's detail screen opens with: type, code, exchange (the text as its number)
        /// and short name, with no tab chosen.
        /// </summary>
        internal Tuple<SecT, string, ExchangeCode, string, FSharpOption<T>> ToSymDetailPrm<T>()
        {
            // Example: exchange "1" parses to 1 and casts to ExchangeCode.Tse. A number with no
            // enum member still casts, giving an unnamed ExchangeCode, while text that is not an
            // integer makes ParseInt32 throw. The null cast is F#'s None, and T only sets that
            // option's type.
            return Tuple.Create(secT, symbol, (ExchangeCode)LanguagePrimitives.ParseInt32(exchange), symbolNameS, (FSharpOption<T>)null);
        }
    }

    /// <summary>
    /// One pinpoint notice's detail: its number, the __isRequest flag, title and body, the start,
    /// deadline and confirm times as text, and an important flag.
    /// </summary>
    [Serializable]
    public class PinpointNewsDetailItem
    {
        internal string _title;

        internal string _startDateTime;

        internal bool _importantFlg;

        internal string _deadlineDateTime;

        internal string _content;

        internal string _confirmDateTime;

        internal string __ppNewsNo;

        internal bool __isRequest;

        public PinpointNewsDetailItem(string __ppNewsNo, bool __isRequest, string _title, string _content, string _startDateTime, string _deadlineDateTime, string _confirmDateTime, bool _importantFlg)
        {
            this.__ppNewsNo = __ppNewsNo; this.__isRequest = __isRequest; this._title = _title; this._content = _content;
            this._startDateTime = _startDateTime; this._deadlineDateTime = _deadlineDateTime; this._confirmDateTime = _confirmDateTime; this._importantFlg = _importantFlg;
        }
    }

    [Serializable]
    public partial class KVMapWrapper
    {
        /// <summary>
        /// An immutable F# map. Changing the values means swapping the whole map, so anyone holding
        /// the old map keeps a consistent snapshot. IKVOwner.KeyValues returns this wrapper.
        /// </summary>
        internal FSharpMap<string, string> map;
    }

    /// <summary>
    /// The replace state the views bind. Only ExecutionPriceRepVM and ExecutionPriceRepAltVM set
    /// limitSub. In PriceRepContainerVM, TriggerConditionRepVM and PriceRepHostVM, LimitSub stays
    /// null.
    /// </summary>
    [Serializable]
    public class PriceRepVM
    {
        internal MELSALIN.Common.CommonUtil.Subject<string> limitSub;

        internal MELSALIN.Model.ModelCommonUtil.NumBoxVM nBox;

        // What the replace views bind (VM.LimitSub.Value, VM.NumBoxVM).
        public MELSALIN.Common.CommonUtil.Subject<string> LimitSub => limitSub;
        public MELSALIN.Model.ModelCommonUtil.NumBoxVM NumBoxVM => nBox;
    }

    [Serializable]
    public enum PassSaveMode
    {
        PSOff = 0,
        PSEver = 1,
        PSUntilAppClose = 2
    }

    /// <summary>
    /// Three display texts for a price: the trend mark, the price and the status. Each is a subject
    /// the view binds, and each starts as AttrStr.Empty.
    /// </summary>
    [Serializable]
    public class PriceS
    {
        /// <summary>
        /// The decimal scale handed to priceStr in update. As an int field it is 0 until assigned.
        /// </summary>
        internal int _decScale;

        internal MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.ModelCommonUtil.AttrStr> _arrowSSub;

        internal MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.ModelCommonUtil.AttrStr> _priceSSub;

        internal MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.ModelCommonUtil.AttrStr> _statusSSub;

        public PriceS()
        {
            // Starting each subject at Empty lets clear() bring back exactly the state after
            // construction.
            _arrowSSub = new MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.ModelCommonUtil.AttrStr>(MELSALIN.Model.ModelCommonUtil.AttrStr.Empty);
            _priceSSub = new MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.ModelCommonUtil.AttrStr>(MELSALIN.Model.ModelCommonUtil.AttrStr.Empty);
            _statusSSub = new MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.ModelCommonUtil.AttrStr>(MELSALIN.Model.ModelCommonUtil.AttrStr.Empty);
        }

        /// <summary>Empties the three texts, as before the first price update.</summary>
        internal void clear()
        {
            // Only the three subjects are reset. _decScale is kept, so the next update formats
            // with the same scale.
            _arrowSSub.Value = MELSALIN.Model.ModelCommonUtil.AttrStr.Empty;
            _priceSSub.Value = MELSALIN.Model.ModelCommonUtil.AttrStr.Empty;
            _statusSSub.Value = MELSALIN.Model.ModelCommonUtil.AttrStr.Empty;
        }

        /// <summary>
        /// The compare code gives the mark beside the price (SymbolInfoUtil.pCmpToS), the status
        /// code its label (pStatToS); a missing price shows "-".
        /// </summary>
        internal void update(FSharpOption<decimal> priceOpt, int compareCode, int statusCode)
        {
            // pCmpToS returns a string pair that goes into the arrow text as is. It has the same
            // shape as the price and status entries, whose second item is a fixed name.
            Tuple<string, string> mark = SymbolInfoUtil.pCmpToS(compareCode);
            // A null option is F# None, so a missing price shows "-" while the arrow and status
            // still update from their codes.
            string priceText = priceOpt != null ? MELSALIN.Model.ModelCommonUtil.priceStr(_decScale, priceOpt.Value) : "-";
            // Cons onto Empty builds a one-element F# list, so each toAttrStr call gets exactly
            // one pair.
            _arrowSSub.Value = MELSALIN.Model.ModelCommonUtil.toAttrStr(FSharpList<Tuple<string, string>>.Cons(mark, FSharpList<Tuple<string, string>>.Empty));
            _priceSSub.Value = MELSALIN.Model.ModelCommonUtil.toAttrStr(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(priceText, "SIAPrice"), FSharpList<Tuple<string, string>>.Empty));
            _statusSSub.Value = MELSALIN.Model.ModelCommonUtil.toAttrStr(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>(SymbolInfoUtil.pStatToS(statusCode), "SIAStatus"), FSharpList<Tuple<string, string>>.Empty));
        }
    }

    /// <summary>
    /// Wraps a PriceRepVM for a plain replace. No limit subject is supplied, so the inner LimitSub
    /// stays null.
    /// </summary>
    [Serializable]
    public class PriceRepContainerVM
    {
        internal PriceRepVM priceRep;

        public PriceRepVM VM => priceRep;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>T0001: a plain price change.</summary>
        public PriceRepContainerVM(FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.postVMsg = postVMsg;
            // The inner number box gets the same postVMsg as the container, so messages from the
            // box and from the container reach one sink.
            priceRep = new PriceRepVM { nBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(postVMsg) };
        }
    }

    /// <summary>
    /// Like PriceRepContainerVM, plus a trigger-condition subject from the caller. The reference is
    /// stored, so a change made on either side shows in both.
    /// </summary>
    [Serializable]
    public class TriggerConditionRepVM
    {
        internal MELSALIN.Common.CommonUtil.Subject<string> trgCondSub;

        internal PriceRepVM priceRep;

        public MELSALIN.Common.CommonUtil.Subject<string> TrgCondSub => trgCondSub;
        public PriceRepVM VM => priceRep;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>T0004: a price change under a trigger condition.</summary>
        public TriggerConditionRepVM(MELSALIN.Common.CommonUtil.Subject<string> trgCondSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.trgCondSub = trgCondSub;
            this.postVMsg = postVMsg;
            priceRep = new PriceRepVM { nBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(postVMsg) };
        }
    }

    /// <summary>
    /// Built the same way as PriceRepContainerVM, under a separate type.
    /// </summary>
    [Serializable]
    public class PriceRepHostVM
    {
        internal PriceRepVM priceRep;

        public PriceRepVM VM => priceRep;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>T0005: a plain price change.</summary>
        public PriceRepHostVM(FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.postVMsg = postVMsg;
            priceRep = new PriceRepVM { nBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(postVMsg) };
        }
    }

    /// <summary>
    /// Unlike the plain containers, this one puts the caller's limitSub into the PriceRepVM. The
    /// view's LimitSub is then the panel's own subject, and a new value set by either side is seen
    /// by the other.
    /// </summary>
    [Serializable]
    public class ExecutionPriceRepVM
    {
        internal PriceRepVM priceRep;

        public PriceRepVM VM => priceRep;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>E0001/D0001: the order price under the panel's limit subject.</summary>
        public ExecutionPriceRepVM(MELSALIN.Common.CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.postVMsg = postVMsg;
            priceRep = new PriceRepVM { limitSub = limitSub, nBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(postVMsg) };
        }
    }

    /// <summary>
    /// Built the same way as ExecutionPriceRepVM; the two differ only in type.
    /// </summary>
    [Serializable]
    public class ExecutionPriceRepAltVM
    {
        internal PriceRepVM priceRep;

        public PriceRepVM VM => priceRep;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>E0005/D0005: the order price under the panel's limit subject.</summary>
        public ExecutionPriceRepAltVM(MELSALIN.Common.CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.postVMsg = postVMsg;
            priceRep = new PriceRepVM { limitSub = limitSub, nBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(postVMsg) };
        }
    }

    /// <summary>
    /// An OCOVM whose limit subject is wrapped in Some, so the base always receives a present
    /// subject. FXGyakusasiVM, by contrast, passes None.
    /// </summary>
    [Serializable]
    public class GenWSasiVM : OCOVM
    {
        internal int generalWaitCount;

        public GenWSasiVM(MELSALIN.Common.CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub, MELSALIN.Common.CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(sideOptSub, FSharpOption<MELSALIN.Common.CommonUtil.Subject<string>>.Some(limitSub), postVMsg)
        {
        }
    }

    /// <summary>
    /// Hands the caller's limit subject to GyakusasiVM wrapped in Some, the counterpart of
    /// FXGyakusasiVM's None.
    /// </summary>
    [Serializable]
    public class GenGyakusasiVM : GyakusasiVM
    {
        internal int generalReverseLimitCount;

        /// <summary>The stock stop form; notCashSymSub is taken as the other stock forms take it and not read here.</summary>
        public GenGyakusasiVM(MELSALIN.Common.CommonUtil.Subject<bool> notCashSymSub, MELSALIN.Common.CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub, MELSALIN.Common.CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(sideOptSub, FSharpOption<MELSALIN.Common.CommonUtil.Subject<string>>.Some(limitSub), postVMsg)
        {
        }
    }
    
    /// <summary>
    /// Here null stands for the F# None of the base's limit-subject option.
    /// </summary>
    [Serializable]
    public class FXGyakusasiVM : GyakusasiVM
    {
        internal int reverseLimitCount;

        /// <summary>FX has no price limits, so the price part has no caption.</summary>
        public FXGyakusasiVM(MELSALIN.Common.CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(sideOptSub, null, postVMsg)
        {
        }
    }

    [Serializable]
    public partial class FXTrailVM : ISettableVM
    {
        /// <summary>
        /// The trail-width box. postVMsg goes to it at construction and is not stored on this VM.
        /// </summary>
        internal ModelCommonUtil.NumBoxVM _nBox;

        /// <summary>The trail width box only; postVMsg carries its number pad.</summary>
        public FXTrailVM(FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            _nBox = new ModelCommonUtil.NumBoxVM(postVMsg);
        }

        // Same as FxRegularViewModel: the trail width box is the only state to reset or hand on.
        void ISettableVM.Clear() { _nBox.NumOpt = null; }

        /// <summary>
        /// SetVM hands over the box itself, not its value, so whatever setOrdNBox keeps shares
        /// state with this VM. In Clear, setting NumOpt to null is F# None, an empty box.
        /// </summary>
        void ISettableVM.SetVM(SetVMPrm prm) { prm.setOrdNBox.Invoke(_nBox); }
    }

    /// <summary>
    /// The symbol-search screen's VM. Its constructor fills state declared on SymbolSearchVMBase,
    /// while the base constructor receives only onTapF.
    /// </summary>
    [Serializable]
    public class SymbolSearchVM : SymbolSearchVMBase
    {
        internal int searchHitCount;
        internal FSharpOption<JToken> jt;
        internal FSharpFunc<Tuple<Core.ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> onTapF;

        /// <summary>
        /// jt is the page parameter the view factory is given; onTapF runs when a result cell is
        /// tapped. The result state starts empty: no count, no "nothing" notice, no search word.
        /// </summary>
        public SymbolSearchVM(FSharpOption<JToken> jt, bool selectable, FSharpFunc<Tuple<Core.ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> onTapF)
            : base(onTapF)
        {
            this.jt = jt;
            this.selectable = selectable;
            this.onTapF = onTapF;
            // A fresh event per instance, so handlers on one search screen never receive another
            // screen's enable messages.
            evtUpdateEnable = new Microsoft.FSharp.Control.FSharpEvent<EnabledMessage>();
            _resultCount = new FSharpRef<int>(0);
            // Each setter wraps setProp with its backing ref and the matching property name.
            // FuncConvert turns the C# lambda into an F# function, and returning null is F#'s
            // unit. Example: setResultCount invoked with 3 calls setProp with _resultCount,
            // "ResultCount" and 3.
            setResultCount = FuncConvert.FromFunc<int, Unit>(v => { setProp(_resultCount, "ResultCount", v); return null; });
            _nothingVisible = new FSharpRef<bool>(false);
            setNothingVisible = FuncConvert.FromFunc<bool, Unit>(v => { setProp(_nothingVisible, "NothingVisible", v); return null; });
            _searchWord = new FSharpRef<string>("");
            setSearchWord = FuncConvert.FromFunc<string, Unit>(v => { setProp(_searchWord, "SearchWord", v); return null; });
            // Searching starts disabled, since the subject's first value is false.
            _canSearchSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
            _loadingVm = new ModelCommonUtil.LoadingVM();
        }
    }

    /// <summary>
    /// The public constructor fixes the chart tap handler. The protected one lets
    /// ForexSymbolList2WayVM supply its own handler while keeping the list name and the other base
    /// arguments.
    /// </summary>
    [Serializable]
    public class ForexSymbolListVM : GeneralSymbolListVMBase
    {
        internal int symbolListCount;

        /// <summary>The FX rates (ForexSymbolList, every field); a tapped row opens its chart.</summary>
        public ForexSymbolListVM()
            : this(new Trading.Orders.SymbolListHelpers.NavToChartHandlerB()) { }

        /// <summary>The FX rates with onTap run for a tapped row.</summary>
        protected ForexSymbolListVM(FSharpFunc<Tuple<GeneralSymbolListVMBase, KVOwner>, Unit> onTap)
            : base("ForexSymbolList", onTap, false, "", "", false) { }
    }

    /// <summary>The CFD list screen, the CFD counterpart of ForexSymbolListVM.</summary>
    [Serializable]
    public class CFDSymbolListVM : GeneralSymbolListVMBase
    {
        /// <summary>The CFD rates (CFDSymbolList, every field); a tapped row opens its chart.</summary>
        public CFDSymbolListVM()
            : this(new Trading.Orders.SymbolListHelpers.NavToChartHandlerC()) { }

        /// <summary>The CFD rates with onTap run for a tapped row.</summary>
        protected CFDSymbolListVM(FSharpFunc<Tuple<GeneralSymbolListVMBase, KVOwner>, Unit> onTap)
            : base("CFDSymbolList", onTap, false, "", "", false) { }
    }

    /// <summary>The FX list opened to pick a pair for a two-way order (VN_FXSymbolList2Way).</summary>
    [Serializable]
    public class ForexSymbolList2WayVM : ForexSymbolListVM
    {
        /// <summary>A tapped row opens its 2-way order panel.</summary>
        public ForexSymbolList2WayVM() : base(new Trading.Orders.SymbolListHelpers.Pop2WayHandlerA()) { }
    }

    /// <summary>The CFD list opened to pick a symbol for a two-way order (VN_CFDSymbolList2Way).</summary>
    [Serializable]
    public class CFDSymbolList2WayVM : CFDSymbolListVM
    {
        /// <summary>A tapped row opens its 2-way order panel.</summary>
        public CFDSymbolList2WayVM() : base(new Trading.Orders.SymbolListHelpers.Pop2WayHandlerB()) { }
    }

    /// <summary>
    /// Fixes the security type to Kabushiki. onTapHandler is curried: it takes the category string
    /// first and returns the function run with the tapped row's tuple.
    /// </summary>
    [Serializable]
    public class RankingViewModel : RankingViewModelBase
    {
        internal int rankingIndex;

        /// <summary>The stock rankings; onTapHandler runs with the category when a row is tapped.</summary>
        public RankingViewModel(FSharpFunc<string, FSharpFunc<Tuple<RankingViewModelBase, SecT, string, string, ExchangeCode, string>, Unit>> onTapHandler)
            : base(SecT.Kabushiki, onTapHandler) { }
    }

    /// <summary>
    /// A search-result cell for an FX pair, carrying the exchange and security type that
    /// GetSelected puts into the RegisterItem.
    /// </summary>
    [Serializable]
    public class FXSymbolSearchCellVM : SymbolSearchCellVMBase
    {
        internal string symbolName;

        internal string symbol;

        internal SecT secT;

        internal ExchangeCode ex;

        internal int marginLotCount;

        public FXSymbolSearchCellVM(string symbol, string symbolName, ExchangeCode ex, SecT secT)
        {
            this.symbol = symbol; this.symbolName = symbolName; this.ex = ex; this.secT = secT;
        }

        public override FSharpOption<CommonType.RegisterItem> GetSelected()
        {
            // An unselected cell gives null, which is F# None. A selected cell builds a
            // RegisterItem with the symbol passed twice and an empty last string, the same shape
            // the index and future cells use.
            return this._selected.contents ? FSharpOption<CommonType.RegisterItem>.Some(new CommonType.RegisterItem(this.secT, this.symbol, this.symbol, this.symbolName, this.ex, "")) : null;
        }
    }

    /// <summary>
    /// A search-result cell for an index. It stores no security type, so GetSelected always
    /// registers it as SecT.Index.
    /// </summary>
    [Serializable]
    public class IndexSymbolSearchCellVM : SymbolSearchCellVMBase
    {
        internal string symbolName;

        internal string symbol;

        internal ExchangeCode exchange;

        internal int indexLotCount;

        public IndexSymbolSearchCellVM(string symbol, string symbolName, ExchangeCode exchange)
        {
            this.symbol = symbol; this.symbolName = symbolName; this.exchange = exchange;
        }

        public string SymbolName => this.symbolName;

        public override FSharpOption<CommonType.RegisterItem> GetSelected()
        {
            // As in the FX cell, a selected cell yields Some and an unselected one null. Only the
            // security type is fixed here.
            return this._selected.contents ? FSharpOption<CommonType.RegisterItem>.Some(new CommonType.RegisterItem(SecT.Index, this.symbol, this.symbol, this.symbolName, this.exchange, "")) : null;
        }
    }

    /// <summary>
    /// A search-result cell for a future. It stores a security type but no exchange, and
    /// GetSelected supplies the exchange.
    /// </summary>
    [Serializable]
    public class FutureSymbolSearchCellVM : SymbolSearchCellVMBase
    {
        internal string symbolName;

        internal string symbol;

        internal SecT secT;

        internal int futureLotCount;

        public FutureSymbolSearchCellVM(string symbol, string symbolName, SecT secT)
        {
            this.symbol = symbol; this.symbolName = symbolName; this.secT = secT;
        }

        // Index futures trade on the Osaka exchange, the only one this cell can stand for.
        public override FSharpOption<CommonType.RegisterItem> GetSelected()
        {
            return this._selected.contents ? FSharpOption<CommonType.RegisterItem>.Some(new CommonType.RegisterItem(this.secT, this.symbol, this.symbol, this.symbolName, ExchangeCode.OsakaDerivative, "")) : null;
        }
    }

    /// <summary>
    /// Fixed to the page name SymbolDetail, layout SILA and Commodity.Tfx. The ticket is a shared
    /// ref cell, so a ticket replaced through it is seen by every VM holding the same ref.
    /// </summary>
    [Serializable]
    public class ForexDetailVM : SymbolDetailVMBase
    {
        internal int detailCount;

        /// <summary>The detail tab of an FX pair, on the symbol's shared ticket and header.</summary>
        public ForexDetailVM(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, MELSALIN.Common.CommonUtil.Subject<bool> enable2WaySub)
            : base("SymbolDetail", ticket, symbolInfoVM, SymbolInfoLayout.SILA, enable2WaySub, Commodity.Tfx) { }
    }

    /// <summary>The detail tab of a CFD, the CFD counterpart of ForexDetailVM.</summary>
    [Serializable]
    public class CFDDetailVM : SymbolDetailVMBase
    {
        /// <summary>
        /// Differs from ForexDetailVM only in passing Commodity.CFD.
        /// </summary>
        public CFDDetailVM(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, MELSALIN.Common.CommonUtil.Subject<bool> enable2WaySub)
            : base("SymbolDetail", ticket, symbolInfoVM, SymbolInfoLayout.SILA, enable2WaySub, Commodity.CFD) { }
    }

    /// <summary>
    /// Takes no arguments. The view name and the row invoker are fixed in the base call.
    /// </summary>
    [Serializable]
    public class FutureListOrdTypeSeleViewModel : FutureListViewModel
    {
        internal int orderTypeSelectIndex;

        /// <summary>The future list whose rows open order-type selection.</summary>
        public FutureListOrdTypeSeleViewModel()
            : base(Environment.VN_OrdTypeSeleSymbolList, new Trading.Orders.FutureListHelpers.OverwrapOrdTypeInvoker()) { }
    }

    /// <summary>
    /// Takes no arguments, and fixes the 2-way view name and invoker in the base call, as
    /// FutureListOrdTypeSeleViewModel does for order-type selection.
    /// </summary>
    [Serializable]
    public class FutureList2WayViewModel : FutureListViewModel
    {
        internal int twoWayCount;

        /// <summary>The future list whose rows open the 2-way order panel.</summary>
        public FutureList2WayViewModel()
            : base(Environment.VN_Order2WaySymbolList, new Trading.Orders.FutureListHelpers.Pop2WayInvoker()) { }
    }
}
