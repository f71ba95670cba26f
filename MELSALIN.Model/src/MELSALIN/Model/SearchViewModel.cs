/*
 * View models for the dialog that adds symbols to a symbol-list sheet. There is one search list
 * for each kind of instrument and a parent that switches between them. Each list fetches its
 * results asynchronously when it is activated while empty, and it parses the JSON reply with a
 * parser built in its constructor. Each list exposes the cells the user has ticked through
 * SelectedList. The parent builds all six searches, activates only the one picked by its type
 * buttons after deactivating the previous one, and attaches one limit check to every search's
 * OnValidate. The option search also reacts to changes of delivery month, exchange and security
 * type, and builds its query string from those choices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Model.Core;
using MELSALIN.Model;
using static MELSALIN.Model.JsonParseUtil;
using MELSALIN.Common;
using static MELSALIN.Model.CommonServices;
using Trading.Orders;

namespace MELSALIN.Model
{
    /// <summary>
    /// Future search list. Results are requested while the list is empty and kept across later
    /// activations. Its state is the result list, a visibility flag and the reply parser.
    /// </summary>
    [Serializable()]
    public class FutureSymbolSearchVM : ViewModelBase
    {
        /// <summary>
        /// Backs OnValidate. SymbolListItemAddVM subscribes its register-limit check to the
        /// published side of this event.
        /// </summary>
        internal FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate;
        /// <summary>
        /// Filled by the reply handling that RequestResults starts. While it is empty, OnActivate
        /// sends a request.
        /// </summary>
        internal System.Collections.ObjectModel.ObservableCollection<FutureSymbolSearchCellVM> _resultList;
        /// <summary>
        /// Writes VisibleFlag through setProp under the name "Visible", which is the property whose
        /// getter reads that same flag.
        /// </summary>
        internal FSharpFunc<bool, Unit> setVis;
        internal FSharpRef<bool> VisibleFlag;
        /// <summary>
        /// Prepared once in the constructor and used for every reply, since the list is requested
        /// only while empty.
        /// </summary>
        internal JsonParser<FutureSymbolSearchCellVM[]> futureParser;

        /// <summary>The future list of the add-to-sheet search; hidden until its first reply.</summary>
        public FutureSymbolSearchVM()
        {
            this._onValidate = new FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
            this._resultList = new ObservableCollection<FutureSymbolSearchCellVM>();
            this.VisibleFlag = new FSharpRef<bool>(false);
            this.setVis = FSharpFunc<bool, Unit>.FromConverter(v => { setProp(this.VisibleFlag, "Visible", v); return null; });
            // The inner parser reads each element's "Symbol" field with IndexStringConverter and
            // binds it into FutureCellParser. arrayAs applies that to every element, and the outer
            // bind hands the result to FutureCellArrayParser.
            this.futureParser = jparser.Bind(arrayAs(jparser.Bind(atAs("Symbol", new SymbolSearchUtil.IndexStringConverter()), new SymbolSearchUtil.FutureCellParser())), new SymbolSearchUtil.FutureCellArrayParser());
        }

        public ObservableCollection<FutureSymbolSearchCellVM> ResultList { get { return this._resultList; } }

        public IEnumerable<MELSALIN.Model.CommonType.RegisterItem> SelectedList
        {
            get
            {
                var resultList = this._resultList;
                // Seq.choose is lazy, so each enumeration walks the list as it stands at that
                // moment. It keeps only cells for which FutureCellSelectedItem yields Some, so an
                // unticked list gives an empty sequence.
                return Microsoft.FSharp.Collections.SeqModule.Choose(new SymbolSearchUtil.FutureCellSelectedItem(), resultList);
            }
        }

        public IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate
        {
            get
            {
                // Publish exposes subscription only; raising the event stays with the _onValidate
                // field.
                return this._onValidate.Publish;
            }
        }

        public override void OnActivate()
        {
            // Only an empty list triggers a request. Switching back to this search reuses the
            // earlier results and selections, while a list that is still empty, for example after
            // a reply with no items, asks again.
            if (this._resultList.Count == 0)
            {
                this.RequestResults();
                return;
            }
            else
            {
                return;
            }
        }

        public bool Visible { get { return this.VisibleFlag.contents; } }

        internal void RequestResults()
        {
            // The factory is given this view model so the reply can reach its result list. It is
            // passed to the request as a plain object.
            object doc = new SymbolSearchUtil.FutureResultsAppenderFactory(this);
            // Delay keeps the workflow cold, so nothing runs until it is started below.
            FSharpAsync<Unit> action = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SymbolSearchUtil.FutureSymbolRequestAsync(this, doc));

            // StartImmediate runs the workflow on the calling thread up to its first asynchronous
            // wait. Passing null gives no cancellation token, so the default one applies.
            FSharpAsync.StartImmediate(action, null);
        }
    }

    /// <summary>
    /// Same shape and first-activation rule as the future search, with FX cells. Only the "Symbol"
    /// converter and the cell parsers differ.
    /// </summary>
    [Serializable()]
    public class FXSymbolSearchVM : ViewModelBase
    {
        internal FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate;
        internal System.Collections.ObjectModel.ObservableCollection<FXSymbolSearchCellVM> _resultList;
        internal FSharpFunc<bool, Unit> setVis;
        internal FSharpRef<bool> VisibleFlag;
        internal JsonParser<FXSymbolSearchCellVM[]> parser;

        /// <summary>The FX list of the add-to-sheet search; hidden until its first reply.</summary>
        public FXSymbolSearchVM()
        {
            this._onValidate = new FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
            this._resultList = new ObservableCollection<FXSymbolSearchCellVM>();
            this.VisibleFlag = new FSharpRef<bool>(false);
            this.setVis = FSharpFunc<bool, Unit>.FromConverter(v => { setProp(this.VisibleFlag, "Visible", v); return null; });
            // Same layering as the future parser, but the "Symbol" field is read with
            // GenericJTokenStringConverter.
            this.parser = jparser.Bind(arrayAs(jparser.Bind(atAs("Symbol", new SymbolSearchUtil.GenericJTokenStringConverter()), new SymbolSearchUtil.FXCellParser())), new SymbolSearchUtil.FXCellArrayParser());
        }

        public ObservableCollection<FXSymbolSearchCellVM> ResultList { get { return this._resultList; } }

        public IEnumerable<MELSALIN.Model.CommonType.RegisterItem> SelectedList
        {
            get
            {
                var resultList = this._resultList;
                // Lazy, like the future list. Only cells for which FXCellSelectedItem yields Some
                // are kept.
                return Microsoft.FSharp.Collections.SeqModule.Choose(new SymbolSearchUtil.FXCellSelectedItem(), resultList);
            }
        }

        public IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate
        {
            get
            {
                return this._onValidate.Publish;
            }
        }

        public bool Visible { get { return this.VisibleFlag.contents; } }

        public override void OnActivate()
        {
            // A request is sent only while the list is empty, as in the future search.
            if (this._resultList.Count == 0)
            {
                this.RequestResults();
                return;
            }
            else
            {
                return;
            }
        }

        internal void RequestResults()
        {
            // The factory is given this view model so the reply can reach its list.
            object doc = new SymbolSearchUtil.FXResultsAppenderFactory(this);
            FSharpAsync<Unit> action = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SymbolSearchUtil.FXSymbolRequestAsync(this, doc));

            // Runs on the calling thread until the first asynchronous wait.
            FSharpAsync.StartImmediate(action, null);
        }
    }

    /// <summary>
    /// One CFD symbol in the search results (SymbolSearchUtil builds it from "SymbolNameS",
    /// "Exchange" and "SecurityType"); a selected cell registers as its symbol.
    /// </summary>
    [Serializable()]
    public class CFDSymbolSearchCellVM : SymbolSearchCellVMBase
    {
        /// <summary>
        /// The same string is passed as both symbol arguments of the RegisterItem built in
        /// GetSelected.
        /// </summary>
        internal string symbol;
        internal string symbolName;
        internal MELSALIN.Model.BaseDef.ExchangeCode ex;
        internal MELSALIN.Model.BaseDef.SecT secT;

        public CFDSymbolSearchCellVM(string symbol, string symbolName, MELSALIN.Model.BaseDef.ExchangeCode ex, MELSALIN.Model.BaseDef.SecT secT)
        {
            this.symbol = symbol;
            this.symbolName = symbolName;
            this.ex = ex;
            this.secT = secT;
        }

        public string Symbol { get { return this.symbol; } }

        public string SymbolName { get { return this.symbolName; } }

        public override FSharpOption<MELSALIN.Model.CommonType.RegisterItem> GetSelected()
        {
            // _selected comes from SymbolSearchCellVMBase. A ticked cell yields a RegisterItem
            // built from secT, the symbol given twice, the name, the exchange and an empty string.
            // An unticked cell yields null, which F# reads as None.
            return this._selected.contents ? FSharpOption<MELSALIN.Model.CommonType.RegisterItem>.Some(new MELSALIN.Model.CommonType.RegisterItem(this.secT, this.symbol, this.symbol, this.symbolName, this.ex, "")) : null;
        }
    }

    /// <summary>
    /// CFD search list. Same fetch-once-while-empty behaviour as the future and FX searches.
    /// </summary>
    [Serializable()]
    public class CFDSymbolSearchVM : ViewModelBase
    {
        internal FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate;
        internal System.Collections.ObjectModel.ObservableCollection<CFDSymbolSearchCellVM> _resultList;
        internal FSharpFunc<bool, Unit> setVis;
        internal FSharpRef<bool> VisibleFlag;
        internal JsonParser<CFDSymbolSearchCellVM[]> parser;

        /// <summary>The CFD list of the add-to-sheet search; hidden until its first reply.</summary>
        public CFDSymbolSearchVM()
        {
            this._onValidate = new FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
            this._resultList = new ObservableCollection<CFDSymbolSearchCellVM>();
            this.VisibleFlag = new FSharpRef<bool>(false);
            this.setVis = FSharpFunc<bool, Unit>.FromConverter(v => { setProp(this.VisibleFlag, "Visible", v); return null; });
            // The "Symbol" field is read with CFDGenericStringConverter, then CFDCellParser builds
            // each cell and CFDCellArrayParser builds the array.
            this.parser = jparser.Bind(arrayAs(jparser.Bind(atAs("Symbol", new SymbolSearchUtil.CFDGenericStringConverter()), new SymbolSearchUtil.CFDCellParser())), new SymbolSearchUtil.CFDCellArrayParser());
        }

        public ObservableCollection<CFDSymbolSearchCellVM> ResultList { get { return this._resultList; } }

        public IEnumerable<MELSALIN.Model.CommonType.RegisterItem> SelectedList
        {
            get
            {
                var resultList = this._resultList;
                // Lazy filter over the current list using CFDCellSelectedItem.
                return Microsoft.FSharp.Collections.SeqModule.Choose(new SymbolSearchUtil.CFDCellSelectedItem(), resultList);
            }
        }

        public IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate
        {
            get
            {
                return this._onValidate.Publish;
            }
        }

        public bool Visible { get { return this.VisibleFlag.contents; } }

        public override void OnActivate()
        {
            // A request is sent only while the list is empty.
            if (this._resultList.Count == 0)
            {
                this.RequestResults();
                return;
            }
            else
            {
                return;
            }
        }

        internal void RequestResults()
        {
            // The factory is given this view model so the reply can reach its list.
            object doc = new SymbolSearchUtil.CFDResultsAppenderFactory(this);
            FSharpAsync<Unit> action = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SymbolSearchUtil.CFDSymbolRequestAsync(this, doc));

            // Runs on the calling thread until the first asynchronous wait.
            FSharpAsync.StartImmediate(action, null);
        }
    }

    /// <summary>
    /// Option search list. Unlike the other searches, it re-requests its list whenever the delivery
    /// month, exchange or security type changes.
    /// </summary>
    [Serializable()]
    public class OptionSymbolSearchVM : ViewModelBase
    {
        internal FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate;
        internal System.Collections.ObjectModel.ObservableCollection<OptionSymbolSearchCellVM> _resultList;
        internal FSharpList<Tuple<string, string>> _delivList;
        /// <summary>
        /// A ref cell so IsMultiSecT and RequestResults read the same value, which is taken from
        /// Environment once at construction.
        /// </summary>
        internal FSharpRef<bool> _isMultiSecT;
        internal FSharpFunc<bool, Unit> setIsVisible;
        internal FSharpRef<bool> _isVisible;
        /// <summary>
        /// Built in the order Nikkei then TOPIX, which NK225Btn and TOPIXBtn rely on as indexes 0
        /// and 1.
        /// </summary>
        internal FSharpList<ModelCommonUtil.OPTBtnVM> SubButtons;
        /// <summary>
        /// Its current value's second item is the month text that RequestResults puts after
        /// "YearMonth=".
        /// </summary>
        internal CommonUtil.Subject<Tuple<string, string>> _deliverySub;
        internal ModelCommonUtil.OPTBtnVM _delivVM;
        /// <summary>
        /// Holds the picked exchange as a code plus its display name.
        /// </summary>
        internal CommonUtil.Subject<Tuple<BaseDef.ExchangeCode, string>> _exchangeType;
        internal FSharpList<ModelCommonUtil.OPTBtnVM> Buttons;
        internal FSharpRef<string> _symbolName;
        internal JsonParser<Tuple<IEnumerable<string>, OptionSymbolSearchItem[]>> optionParser;

        /// <summary>
        /// The option list of the add-to-sheet search: Nikkei or TOPIX options (the choice shows
        /// only where several security types are served) of the picked delivery month at the
        /// Osaka exchange; hidden until its first reply.
        /// </summary>
        public OptionSymbolSearchVM()
        {
            // Created first because the delivery picker's poster, built below, posts through it.
            FSharpFunc<ViewMessage, Unit> postVMsg = new SymbolSearchUtil.OptionPostViewMessage(this);
            this._onValidate = new FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
            this._resultList = new ObservableCollection<OptionSymbolSearchCellVM>();
            // No month until the first reply (its first month is then chosen); the picker starts on
            // a blank one.
            this._delivList = ListModule.OfArray(new[] { new Tuple<string, string>("", "") });
            // Read once, so a later change to Environment.IsMultiSecT does not reach this view
            // model.
            this._isMultiSecT = new FSharpRef<bool>(Environment.IsMultiSecT);
            this._isVisible = new FSharpRef<bool>(false);
            this.setIsVisible = FSharpFunc<bool, Unit>.FromConverter(v => { setProp(this._isVisible, "Visible", v); return null; });
            this._symbolName = new FSharpRef<string>("");
            // toChoiceBtnVM2 returns the security-type subject, which starts at NK225Option, and
            // the buttons in the order the choices are given.
            var secTs = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, BaseDef.SecT>(ChoiceSType.NewS("日経平均"), BaseDef.SecT.NK225Option),
                new Tuple<ChoiceSType, BaseDef.SecT>(ChoiceSType.NewS("TOPIX"), BaseDef.SecT.TOPIXOption) })), BaseDef.SecT.NK225Option);
            CommonUtil.Subject<BaseDef.SecT> secTBtn = secTs.Item1;
            this.SubButtons = secTs.Item2;
            // A single choice. The button shows the Osaka name and carries OsakaDerivative with
            // that name, which is also the starting value.
            var exchanges = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, Tuple<BaseDef.ExchangeCode, string>>(ChoiceSType.NewS(ModelCommonUtil.toExName(BaseDef.ExchangeCode.Osaka, null)), new Tuple<BaseDef.ExchangeCode, string>(BaseDef.ExchangeCode.OsakaDerivative, ModelCommonUtil.toExName(BaseDef.ExchangeCode.Osaka, null))) })),
                new Tuple<BaseDef.ExchangeCode, string>(BaseDef.ExchangeCode.OsakaDerivative, ModelCommonUtil.toExName(BaseDef.ExchangeCode.Osaka, null)));
            this._exchangeType = exchanges.Item1;
            this.Buttons = exchanges.Item2;
            // updatablePickSub returns the month subject and the two parts of the delivery button.
            // OptionDeliveryListGetter is given this view model as its owner, and picks are posted
            // through postVMsg.
            var deliv = ModelCommonUtil.updatablePickSub<string>(new SymbolSearchUtil.OptionDeliveryListGetter { owner = this }, new SymbolSearchUtil.ZeroIntProvider(), new SymbolSearchUtil.OptionPickSetPoster(postVMsg));
            this._deliverySub = deliv.Item1;
            this._delivVM = new ModelCommonUtil.OPTBtnVM(deliv.Item2, deliv.Item3);
            // Each option item is parsed from its "Symbol" field with OptionItemParser.
            var itemParser = jparser.Bind(atAs("Symbol", new SymbolSearchUtil.OptionGenericStringConverter()), new SymbolSearchUtil.OptionItemParser());
            // The reply's "YearMonthList" becomes a sequence of months, and OptionResultParser
            // pairs it with the parsed items into one tuple.
            this.optionParser = jparser.Bind(atAs("YearMonthList", new SymbolSearchUtil.OptionJTokenSequencer()), new SymbolSearchUtil.OptionResultParser(itemParser));
            // Each change of delivery month goes to OptionRequestBySecType, which is also given
            // the security-type subject.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(new SymbolSearchUtil.OptionDeliverySubscriber(this._deliverySub), new SymbolSearchUtil.OptionDeliveryUnsubscriber(this._deliverySub), new SymbolSearchUtil.OptionDeliveryHandlerFactory()),
                new SymbolSearchUtil.OptionRequestBySecType { owner = this, _secTBtn = secTBtn });
            // Each change of exchange goes to OptionExchangeRequest, which is also given the
            // security-type subject.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<BaseDef.ExchangeCode, string>>, Tuple<BaseDef.ExchangeCode, string>>(new SymbolSearchUtil.OptionExchangeSubscriber(this._exchangeType), new SymbolSearchUtil.OptionExchangeUnsubscriber(this._exchangeType), new SymbolSearchUtil.OptionExchangeHandlerFactory()),
                new SymbolSearchUtil.OptionExchangeRequest { owner = this, _secTBtn = secTBtn });
            // Each change of security type goes to OptionSecTypeChangedRequest.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<BaseDef.SecT>, BaseDef.SecT>(new SymbolSearchUtil.OptionSecTypeSubscriber(secTBtn), new SymbolSearchUtil.OptionSecTypeUnsubscriber(secTBtn), new SymbolSearchUtil.OptionSecTypeHandlerFactory()),
                new SymbolSearchUtil.OptionSecTypeChangedRequest { owner = this });
        }

        public ObservableCollection<OptionSymbolSearchCellVM> ResultList { get { return this._resultList; } }

        public IEnumerable<MELSALIN.Model.CommonType.RegisterItem> SelectedList
        {
            get
            {
                var resultList = this._resultList;
                // Each cell maps to a sequence of register items and Concat flattens them. One
                // option cell can therefore contribute several items or none.
                return Microsoft.FSharp.Collections.SeqModule.Concat<IEnumerable<MELSALIN.Model.CommonType.RegisterItem>, MELSALIN.Model.CommonType.RegisterItem>(Microsoft.FSharp.Collections.SeqModule.Map(new SymbolSearchUtil.OptionCellSelectedItems(), resultList));
            }
        }

        public ModelCommonUtil.OPTBtnVM NK225Btn { get { return this.SubButtons[0]; } }

        public ModelCommonUtil.OPTBtnVM TOPIXBtn { get { return this.SubButtons[1]; } }

        public Boolean IsMultiSecT { get { return this._isMultiSecT.contents; } }

        public ModelCommonUtil.OPTBtnVM DeliveryButton { get { return this._delivVM; } }

        /// <summary>
        /// Buttons follows the order of the exchange choices built in the constructor.
        /// </summary>
        public ModelCommonUtil.OPTBtnVM FirstButton { get { return this.Buttons[0]; } }

        public ModelCommonUtil.OPTBtnVM SecondButton { get { return this.Buttons[1]; } }

        public ModelCommonUtil.OPTBtnVM ThirdButton { get { return this.Buttons[2]; } }

        public string SymbolName { get { return this._symbolName.contents; } }

        public IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate
        {
            get
            {
                return this._onValidate.Publish;
            }
        }

        public override void OnActivate()
        {
            if (this._resultList.Count == 0)
            {
                // The first request is the init one, sent with an empty query and SecT.None.
                this.RequestResults(true, BaseDef.SecT.None);
                return;
            }
            else
            {
                return;
            }
        }

        public bool Visible { get { return this._isVisible.contents; } }

        internal void RequestResults(bool init, BaseDef.SecT secT)
        {
            // An init request sends an empty query. Otherwise the month comes from the delivery
            // subject. With several security types, a secT whose numeric value is 5 and a month
            // "m" give "SecurityType=5&YearMonth=m&_orderby=StrikePrice asc", while SecT.None
            // drops the "SecurityType=5&" prefix. With a single type the query starts at
            // "YearMonth=".
            string queryStr = (init ? string.Empty :
                                (this._isMultiSecT.contents ?
                                    Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%sYearMonth=%s&_orderby=StrikePrice asc")).Invoke(
                                        (secT == BaseDef.SecT.None ? "" : Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("SecurityType=%d&")).Invoke((int)secT))
                                    ).Invoke(this._deliverySub.Value.Item2) :
                                    Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("YearMonth=%s&_orderby=StrikePrice asc")).Invoke(this._deliverySub.Value.Item2)
                                ));
            // init and secT travel with the query into OptionSymbolRequestAsync.
            FSharpAsync<Unit> action = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SymbolSearchUtil.OptionSymbolRequestAsync(this, init, secT, queryStr));

            FSharpAsync.StartImmediate(action, null);
        }
    }

    /// <summary>
    /// Parent of the six searches. It switches between them, tracks the open-account prompt and
    /// owns the Register and Cancel commands.
    /// </summary>
    [Serializable()]
    public class SymbolListItemAddVM : ViewModelBase
    {
        internal CommonServices.ILoginMgr _loginMgr;
        /// <summary>
        /// The sheet looked up by sheetCode, used for its name in SheetNameInfo.
        /// </summary>
        internal SymbolList.SymbolListSheet _sheet;
        /// <summary>
        /// Starts false. setOpenAcVis sets it only while Environment.useAcPrdType is on.
        /// </summary>
        internal CommonUtil.Subject<bool> _openAcVis;
        /// <summary>
        /// The kind whose search is active. searchTypeChanged compares it with _searchType and
        /// updates it.
        /// </summary>
        internal SearchSymbolType currentType;
        internal FSharpFunc<ViewModelBase, Unit> setCurrentVM;
        internal FSharpRef<ViewModelBase> _currentVM;
        /// <summary>
        /// Starts false, so Register begins disabled. CanRegisterGetter is given this view model as
        /// its owner.
        /// </summary>
        internal bool _canRegExecute;
        /// <summary>
        /// One pair per kind, so a lookup for any of the six kinds finds a match.
        /// </summary>
        internal IEnumerable<Tuple<SearchSymbolType, ViewModelBase>> vmList;
        internal CommonUtil.Subject<SearchSymbolType> _searchType;
        internal FSharpList<ModelCommonUtil.OPTBtnVM> SearchButtons;
        internal ICommand cancelCmd;
        internal ICommand registerCmd;

        /// <summary>
        /// The search that adds symbols to sheet sheetCode, which holds symbolCount of them: one
        /// search per kind (stock, index, future, option, FX, CFD), the stock search shown first;
        /// Register hands the picks of every kind, as sheet items, to registerF and closes, and is
        /// enabled while anything is picked; a pick over the sheet's limit is refused with an alert.
        /// </summary>
        public SymbolListItemAddVM(int sheetCode, int symbolCount, FSharpFunc<IEnumerable<SymbolList.SymbolListItem>, Unit> registerF)
        {
            // Shared by the register, cancel and limit handlers below.
            FSharpFunc<ViewMessage, Unit> postVMsg = new SymbolSearchUtil.SymbolAddPostViewMessage(this);
            this._loginMgr = (ILoginMgr)MELSALIN.Services.resolveByType(typeof(ILoginMgr));
            this._sheet = MELSALIN.Services.resolve<SymbolList.ISymbolListMgr>().GetSymbolListSheet(sheetCode);
            // Starts false, so no open-account prompt is shown before the first activation.
            this._openAcVis = new CommonUtil.Subject<bool>(false);
            // The only search built with arguments: no first argument, true, and a handler that
            // navigates to detail.
            var stockVM = new SymbolSearchVM(null, true, new SymbolSearchUtil.NavigateToDetailHandler());
            var indexVM = new IndexSymbolSearchVM();
            var futureVM = new FutureSymbolSearchVM();
            var optionVM = new OptionSymbolSearchVM();
            var fxVM = new FXSymbolSearchVM();
            var cfdVM = new CFDSymbolSearchVM();
            this.vmList = new[] {
                new Tuple<SearchSymbolType, ViewModelBase>(SearchSymbolType.Stock, stockVM),
                new Tuple<SearchSymbolType, ViewModelBase>(SearchSymbolType.Index, indexVM),
                new Tuple<SearchSymbolType, ViewModelBase>(SearchSymbolType.Future, futureVM),
                new Tuple<SearchSymbolType, ViewModelBase>(SearchSymbolType.Option, optionVM),
                new Tuple<SearchSymbolType, ViewModelBase>(SearchSymbolType.FX, fxVM),
                new Tuple<SearchSymbolType, ViewModelBase>(SearchSymbolType.CFD, cfdVM) };
            this.currentType = SearchSymbolType.Stock;
            // ToProp creates the backing ref for CurrentVM, starting at the stock search, together
            // with its setter.
            Tuple<FSharpRef<ViewModelBase>, FSharpFunc<ViewModelBase, Unit>> current = this.ToProp<ViewModelBase>(stockVM).Invoke("CurrentVM");
            this._currentVM = current.Item1;
            this.setCurrentVM = current.Item2;
            // The order Stock, Index, Future, Option, FX, CFD is the order the search-button
            // getters index as 0 to 5. Stock is the starting choice.
            var types = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, SearchSymbolType>(ChoiceSType.NewS("株式"), SearchSymbolType.Stock),
                new Tuple<ChoiceSType, SearchSymbolType>(ChoiceSType.NewS("株価指標"), SearchSymbolType.Index),
                new Tuple<ChoiceSType, SearchSymbolType>(ChoiceSType.NewS("先物"), SearchSymbolType.Future),
                new Tuple<ChoiceSType, SearchSymbolType>(ChoiceSType.NewS("オプション"), SearchSymbolType.Option),
                new Tuple<ChoiceSType, SearchSymbolType>(ChoiceSType.NewS("FX"), SearchSymbolType.FX),
                new Tuple<ChoiceSType, SearchSymbolType>(ChoiceSType.NewS("CFD"), SearchSymbolType.CFD) })), SearchSymbolType.Stock);
            this._searchType = types.Item1;
            this.SearchButtons = types.Item2;
            this._canRegExecute = false;
            // toCmd returns the command and a function (Item2). That function is passed to the
            // limit check as canRegE.
            Tuple<ICommand, FSharpFunc<Unit, Unit>> reg = VmUtil.toCmd(new SymbolSearchUtil.CanRegisterGetter { owner = this },
                new SymbolSearchUtil.SymbolRegisterExecutor { owner = this, sheetCode = sheetCode, registerF = registerF, postVMsg = postVMsg, _stockVM = stockVM, _indexVM = indexVM, _futureVM = futureVM, _optionVM = optionVM, _fxVM = fxVM, _cfdVM = cfdVM });
            this.registerCmd = reg.Item1;
            // Cancel only posts the close-popup message, with no reference to the current
            // selections.
            this.cancelCmd = VmUtil.toEverCmd(new SymbolSearchUtil.ClosePopupPoster(postVMsg));
            // Given symbolCount and every search, so a check can count picks across all kinds.
            var limit = new SymbolSearchUtil.RegisterLimitSubscriber { owner = this, symbolCount = symbolCount, postVMsg = postVMsg, _stockVM = stockVM, _indexVM = indexVM, _futureVM = futureVM, _optionVM = optionVM, _fxVM = fxVM, _cfdVM = cfdVM, canRegE = reg.Item2 };
            // The same subscriber object is invoked on all six OnValidate events, so a pick of any
            // kind is checked against one shared limit.
            limit.Invoke(stockVM.OnValidate);
            limit.Invoke(indexVM.OnValidate);
            limit.Invoke(futureVM.OnValidate);
            limit.Invoke(optionVM.OnValidate);
            limit.Invoke(fxVM.OnValidate);
            limit.Invoke(cfdVM.OnValidate);
            // Every change of the search-type subject runs SearchTypeChangedHandler.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<SearchSymbolType>, SearchSymbolType>(new SymbolSearchUtil.SearchTypeSubscriber(this._searchType), new SymbolSearchUtil.SearchTypeUnsubscriber(this._searchType), new SymbolSearchUtil.SearchTypeHandlerFactory()),
                new SymbolSearchUtil.SearchTypeChangedHandler { owner = this });
        }

        public override void OnActivate()
        {
            // Refreshes the open-account prompt before activating the shown search, which sends
            // its request if its list is still empty.
            this.setOpenAcVis();
            this._currentVM.contents.OnActivate();
            return;
        }

        /// <summary>
        /// Wraps the sheet's name, read when the getter runs, in corner brackets inside a fixed
        /// prompt sentence.
        /// </summary>
        public String SheetNameInfo { get { return string.Concat("「", this._sheet.name, "」に登録する銘柄を選択してください。"); } }

        public CommonUtil.Subject<SearchSymbolType> SearchType { get { return this._searchType; } }

        /// <summary>
        /// The index matches the order of the choices given in the constructor.
        /// </summary>
        public ModelCommonUtil.OPTBtnVM StockSearchButton { get { return this.SearchButtons[0]; } }

        public ModelCommonUtil.OPTBtnVM IndexSearchButton { get { return this.SearchButtons[1]; } }

        public ModelCommonUtil.OPTBtnVM FuturesSearchButton { get { return this.SearchButtons[2]; } }

        public ModelCommonUtil.OPTBtnVM OptionSearchButton { get { return this.SearchButtons[3]; } }

        public ModelCommonUtil.OPTBtnVM FxSearchButton { get { return this.SearchButtons[4]; } }

        public ModelCommonUtil.OPTBtnVM CfdSearchButton { get { return this.SearchButtons[5]; } }

        public ViewModelBase CurrentVM { get { return this._currentVM.contents; } }

        public ICommand CancelCmd { get { return this.cancelCmd; } }

        public ICommand RegisterCmd { get { return this.registerCmd; } }

        /// <summary>
        /// Each of these three getters compares Environment.cmdyMode with a single mode, so at most
        /// one of them is true.
        /// </summary>
        public bool FullBtnVisible { get { return Environment.cmdyMode == Environment.CmdyMode.Full; } }

        public bool StockBtnVisible { get { return Environment.cmdyMode == Environment.CmdyMode.Stock; } }

        public bool DerivBtnVisible { get { return Environment.cmdyMode == Environment.CmdyMode.Deriv; } }

        public CommonUtil.Subject<bool> OpenAcVisSub { get { return this._openAcVis; } }

        /// <summary>
        /// Delegates to ModelCommonUtil, passing the current user from the login manager.
        /// </summary>
        internal bool isSakimonoKouza() { return ModelCommonUtil.isShisuuSakimonoKouza(this._loginMgr.CurrentUser); }

        internal bool isFXKouza() { return ModelCommonUtil.isFXKouza(this._loginMgr.CurrentUser); }

        internal bool isCFDKouza() { return ModelCommonUtil.isCFDKouza(this._loginMgr.CurrentUser); }

        internal void setOpenAcVis()
        {
            // With useAcPrdType off, the subject is left unchanged.
            if (Environment.useAcPrdType)
            {
                switch (this._searchType.Value)
                {
                    case SearchSymbolType.Index:
                    case SearchSymbolType.Future:
                    case SearchSymbolType.Option:
                        // Index, future and option searches share one account check. The prompt
                        // shows when the user lacks that account.
                        this._openAcVis.Value = !this.isSakimonoKouza();
                        return;
                    case SearchSymbolType.FX:
                        this._openAcVis.Value = !this.isFXKouza();
                        return;
                    case SearchSymbolType.CFD:
                        this._openAcVis.Value = !this.isCFDKouza();
                        return;
                    // Stock, and any other kind, never shows the prompt.
                    default:
                        this._openAcVis.Value = false;
                        return;
                }
            }
            else
            {
                return;
            }
        }

        internal void searchTypeChanged()
        {
            // An unchanged type does nothing, so picking the kind already shown neither
            // deactivates nor reactivates it.
            if (!this._searchType.Value.Equals(this.currentType))
            {
                // This lookup runs before currentType changes. Seq.find throws if no pair matches.
                ViewModelBase current = Microsoft.FSharp.Collections.SeqModule.Find(new SymbolSearchUtil.SearchTypeMatcher(this), this.vmList).Item2;

                current.OnDeactivate();
                // Must be updated between the two lookups, because the second one runs after it.
                this.currentType = this._searchType.Value;
                ViewModelBase active = Microsoft.FSharp.Collections.SeqModule.Find(new SymbolSearchUtil.CurrentSearchTypeMatcher(this), this.vmList).Item2;

                // The new search is activated before it is published as CurrentVM, so an empty
                // list has already started its request.
                active.OnActivate();
                this.setCurrentVM.Invoke(active);

                // Recomputed because the account check depends on the kind that was just chosen.
                this.setOpenAcVis();

                return;
            }
            else
            {
                return;
            }
        }
    }


}
