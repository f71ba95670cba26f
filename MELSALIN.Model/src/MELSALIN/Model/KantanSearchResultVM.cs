/*
 * Runs the simple symbol search screens. KantanSearchResultVM holds the inputs, result lists and
 * visibility flags for one keyword, theme or condition screen, and the two tab view models pass
 * their choice to it. compF copies a set of cells into _allList. allToResList (deduplicating
 * unless _dispAllEx) or chkChanged (filtering by the checked hit types) then fills _resultList,
 * and toPairList turns that into two-cell rows before clearing _resultList. The condition and
 * theme tabs set WhereSub or ThemeSub on the shared result VM, flip their switch and call its
 * OnActivate, which picks the request by resType. Properties and methods of all three classes call
 * FailInit, which throws, while their init counter is still below 1.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using static MELSALIN.Model.ModelCommonUtil;
using System.Collections.ObjectModel;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Core.VmUtil;
using Trading.Orders;

namespace MELSALIN.Model {
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class KantanSearchResultVM : MELSALIN.Model.Core.ViewModelBase, IDisposable {
        /// <summary>
        /// Chooses the kind of screen (Keyword, Theme or Condition); search() and the visibility
        /// subjects set in the constructor branch on it.
        /// </summary>
        internal KantanResultType resType;

        /// <summary>
        /// Receives view messages such as the navigation push in ToDetail; it is built over this
        /// instance and also handed to the sort picker.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpFunc<ViewMessage, global::Microsoft.FSharp.Core.Unit> messageSink;

        /// <summary>
        /// The hosting view model, exposed as ParentVM; nothing else in this class reads it.
        /// </summary>
        internal global::MELSALIN.Model.Core.ViewModelBase parentViewModel;

        /// <summary>
        /// Login-delay helper; setDelay writes its _asDelaySub, and Dispose disposes it first.
        /// </summary>
        internal ModelCommonUtil.NeedLoginDelay _needLoginDelay;

        /// <summary>
        /// Loading indicator: Init is called before a search starts (the SearchCmd getter, the
        /// tabs' toResult), toPairList calls Receive once rows are built, and login changes reset
        /// it.
        /// </summary>
        internal ModelCommonUtil.LoadingVM _loadingVm;

        /// <summary>
        /// When true, allToResList shows every hit; when false, it keeps only the first cell for
        /// each symbol key. Starts false.
        /// </summary>
        internal bool _dispAllEx;

        /// <summary>
        /// Typed keyword; reqKeyword sends its current value, which is still "" on theme and
        /// condition screens.
        /// </summary>
        internal global::MELSALIN.Common.CommonUtil.Subject<string> _keyword;

        /// <summary>
        /// Condition expression for a condition search; set by onCondCloseF or by the condition
        /// tab's toResult.
        /// </summary>
        internal global::MELSALIN.Common.CommonUtil.Subject<string> _where;

        /// <summary>
        /// These three condition subjects are handed by reference to KantanConditionSearchVM
        /// instances, so changes made there show here without copying; CondStrSub reads and writes
        /// all three as one tuple.
        /// </summary>
        internal global::MELSALIN.Common.CommonUtil.Subject<string> _condTradv;

        internal global::MELSALIN.Common.CommonUtil.Subject<string> _condChangeR;

        internal global::MELSALIN.Common.CommonUtil.Subject<string> _condStockH;

        /// <summary>
        /// Current _orderby value from sortItems, seeded from the sort picker's starting pick.
        /// </summary>
        internal global::MELSALIN.Common.CommonUtil.Subject<string> _orderBy;

        /// <summary>
        /// Theme picked on the theme tab; starts null, and KantanThemeSearchVM.toResult sets it
        /// before activating.
        /// </summary>
        internal global::MELSALIN.Common.CommonUtil.Subject<ThemeObj> _theme;

        /// <summary>
        /// Each type check is kept twice: the Subject&lt;bool&gt; read by getTypeCond and the
        /// OPTBtnVM the view binds to.
        /// </summary>
        internal ModelCommonUtil.OPTBtnVM _symbolChkvm;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _symbolChk;

        internal ModelCommonUtil.OPTBtnVM _keywordChkvm;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _keywordChk;

        internal ModelCommonUtil.OPTBtnVM _themeChkvm;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _themeChk;

        /// <summary>
        /// Only the button is kept for the shareholder-benefit check; getTypeCond does not read it.
        /// </summary>
        internal ModelCommonUtil.OPTBtnVM _yuutaiChkvm;

        /// <summary>
        /// Gate for chkChanged: while it is false, check changes do not refilter. resetHitLabel
        /// lowers it around its three writes.
        /// </summary>
        internal bool _canFilter;

        /// <summary>
        /// Button for the sort picker, exposed as SortPickVM.
        /// </summary>
        internal ModelCommonUtil.OPTBtnVM _sortPickBtn;

        /// <summary>
        /// Visibility subjects: all except _nothingVis are fixed by resType in the constructor, and
        /// toPairList sets _nothingVis when no rows result.
        /// </summary>
        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _inputVis;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _condBtnVis;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _condVis;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _filterVis;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _themeInfoVis;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _nothingVis;

        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _defaultVis;

        /// <summary>
        /// True unless this is a keyword screen.
        /// </summary>
        internal bool _allowKeywordEmpty;

        /// <summary>
        /// Working list: allToResList or chkChanged fills it from _allList, toPairList turns it
        /// into rows and then clears it, so it is empty between searches and filter passes.
        /// </summary>
        internal global::System.Collections.ObjectModel.ObservableCollection<KantanSymbolSearchCellVM> _resultList;

        /// <summary>
        /// Every cell of the last result set given to compF; filtering reads this list but never
        /// changes it.
        /// </summary>
        internal global::System.Collections.ObjectModel.ObservableCollection<KantanSymbolSearchCellVM> _allList;

        /// <summary>
        /// Rows of two cells shown by the view; each toPairList call rebuilds it from scratch.
        /// </summary>
        internal global::System.Collections.ObjectModel.ObservableCollection<KantanSymbolSearchPairCellVM> _symbolPairList;

        /// <summary>
        /// The sort-picker subscription, disposed in Dispose.
        /// </summary>
        internal global::System.IDisposable _dItems;

        /// <summary>
        /// Reads a reply's "ResultList" array; each row parse yields a (cell, flag) pair, the same
        /// shape setDelay takes.
        /// </summary>
        internal JsonParseUtil.JsonParser<KantanSymbolSearchCellVM[]> symbolSearchParser;

        /// <summary>
        /// Lock object for disposeCmd; the SearchCmd getter passes it in.
        /// </summary>
        internal object monitor;

        /// <summary>
        /// Handle of the running search, if any; starts as None (null), and disposeCmd cancels it
        /// through DisposeKantanExec.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpOption<global::System.IDisposable> _exec;

        /// <summary>
        /// Built once. reqKeyword executes it directly, skipping the cancel and loading reset done
        /// by the SearchCmd getter.
        /// </summary>
        internal global::System.Windows.Input.ICommand searchCmd;

        /// <summary>
        /// Subscription to login-user changes; ended by Dispose or avoidOptimizedF.
        /// </summary>
        internal global::System.IDisposable _disposable;

        /// <summary>
        /// Set to 1 as the constructor's last step; every member's FailInit check fails while it is
        /// below 1.
        /// </summary>
        internal int initState;

        /// <summary>
        /// One result screen of the simple search (keyword, theme or condition, by resType),
        /// hosted by parentViewModel: a search sends "Keywords=" the word with the current
        /// condition and sort; the reply's "ResultList" rows become cells shown two to a row; the
        /// symbol, keyword and theme checks filter the hits by their type.
        /// </summary>
        public KantanSearchResultVM(KantanResultType resType, MELSALIN.Model.Core.ViewModelBase parentViewModel) {
            this.resType = resType;
            this.parentViewModel = parentViewModel;
            // The sink is created first because the sort picker takes it as its forwarder further
            // down.
            this.messageSink = new SymbolSearchParsers.SearchResultMessagePoster(this);
            this._needLoginDelay = new NeedLoginDelay(this);
            this._loadingVm = new LoadingVM();
            this._dispAllEx = false;
            // Text subjects start empty, and _theme starts null until a theme is picked.
            this._keyword = new Subject<string>("");
            this._where = new Subject<string>("");
            this._condTradv = new Subject<string>("");
            this._condChangeR = new Subject<string>("");
            this._condStockH = new Subject<string>("");
            this._theme = new Subject<ThemeObj>(null);
            // Filtering starts enabled; only resetHitLabel lowers this flag, and only briefly.
            this._canFilter = true;
            // checkBtn returns a (subject, button) pair, and its second argument is the starting
            // state: symbol, keyword and theme start checked, the shareholder-benefit check starts
            // unchecked.
            Tuple<Subject<bool>, OPTBtnVM> chk = checkBtn("銘柄", true);
            this._symbolChk = chk.Item1;
            this._symbolChkvm = chk.Item2;
            chk = checkBtn("キーワード", true);
            this._keywordChk = chk.Item1;
            this._keywordChkvm = chk.Item2;
            chk = checkBtn("テーマ", true);
            this._themeChk = chk.Item1;
            this._themeChkvm = chk.Item2;
            this._yuutaiChkvm = checkBtn("株主優待", false).Item2;
            // Any type check change refilters the hits already found.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new SymbolSearchParsers.BoolChangedSubscriber(this._symbolChk), new SymbolSearchParsers.BoolChangedUnsubscriber(this._symbolChk), new SymbolSearchParsers.BoolHandlerFactory()), new SymbolSearchParsers.ChkChangedOnFlagHandler { @this = this });
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new SymbolSearchParsers.BoolChangedSubscriberTwo(this._keywordChk), new SymbolSearchParsers.BoolChangedUnsubscriberTwo(this._keywordChk), new SymbolSearchParsers.BoolHandlerFactoryTwo()), new SymbolSearchParsers.ChkChangedOnToggleHandler { @this = this });
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new SymbolSearchParsers.BoolChangedSubscriberThree(this._themeChk), new SymbolSearchParsers.BoolChangedUnsubscriberThree(this._themeChk), new SymbolSearchParsers.BoolHandlerFactoryThree()), new SymbolSearchParsers.ChkChangedOnOptionHandler { @this = this });

            // The sort picker: picking an order stores it and searches again.
            Tuple<Subject<Tuple<string, string>>, Subject<string>, FSharpAsync<Unit>> sortPick = updatablePickSub(FuncConvert.FromFunc<Unit, FSharpList<Tuple<string, string>>>(_ => sortItems), FuncConvert.FromFunc<Unit, int>(_ => 0), new SymbolSearchParsers.PickSetSelectForwarder(this.messageSink));
            // Item2 of the picker's current (label, value) pair is the value sent as the sort, so
            // the first search uses "RelateDegree desc".
            this._orderBy = new Subject<string>(sortPick.Item1.Value.Item2);
            this._sortPickBtn = new OPTBtnVM(sortPick.Item2, sortPick.Item3);
            // Keeping this subscription in _dItems lets Dispose end it.
            this._dItems = ObservableModule.Subscribe(new SymbolSearchParsers.SortChangeHandler { @this = this }, Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(new SymbolSearchParsers.SortPickSubscriber(sortPick.Item1), new SymbolSearchParsers.SortPickUnsubscriber(sortPick.Item1), new SymbolSearchParsers.SortPickHandlerFactory()));

            // What the screen shows by its kind: the keyword input and type filter for a keyword
            // search, the condition for a condition search, the theme for a theme search.
            this._inputVis = new Subject<bool>(resType == KantanResultType.Keyword);
            this._filterVis = new Subject<bool>(resType == KantanResultType.Keyword);
            this._condBtnVis = new Subject<bool>(resType == KantanResultType.Condition);
            this._condVis = new Subject<bool>(resType == KantanResultType.Condition);
            this._themeInfoVis = new Subject<bool>(resType == KantanResultType.Theme);
            this._nothingVis = new Subject<bool>(false);
            this._defaultVis = new Subject<bool>(resType == KantanResultType.Keyword);
            // Theme and condition screens search with _keyword still "", so an empty keyword must
            // be allowed on those screens.
            this._allowKeywordEmpty = resType != KantanResultType.Keyword;
            this._resultList = new ObservableCollection<KantanSymbolSearchCellVM>();
            this._allList = new ObservableCollection<KantanSymbolSearchCellVM>();
            this._symbolPairList = new ObservableCollection<KantanSymbolSearchPairCellVM>();

            // One row: Symbol first (also the default SymbolCode), then the SymbolCode chain.
            JsonParseUtil.JsonParser<Tuple<KantanSymbolSearchCellVM, bool>> rowParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("Symbol", new SymbolSearchParsers.JTokenTextFour()), new SymbolSearchParsers.SymbolCodeStep { @this = this });
            // The outer parser applies rowParser to each element of "ResultList" and passes the
            // resulting array to SymbolResultsArrayFn.
            this.symbolSearchParser = JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(rowParser)), new SymbolSearchParsers.SymbolResultsArrayFn { @this = this });
            this.monitor = new object();
            this._exec = null;
            // SelectFields is left empty for this command.
            this.searchCmd = toEverCmd(new SymbolSearchParsers.SearchStarter2 { @this = this, SelectFields = "" });
            // A login change resets the loading state.
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new SymbolSearchParsers.MainThreadInvoker();
            FSharpFunc<User, Unit> onUser = new SymbolSearchParsers.LoadingVmInitializer { @this = this };
            this._disposable = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUserOb);
            // Must stay the last step: it marks the object as usable for every FailInit check.
            this.initState = 1;
        }

        /// <summary>The sort orders to pick from, as (label, _orderby value).</summary>
        internal static readonly FSharpList<Tuple<string, string>> sortItems = ListModule.OfArray(new[] {
            new Tuple<string, string>("関連度順", "RelateDegree desc"),
            new Tuple<string, string>("コード順", "SymbolCode asc") });

        /// <summary>
        /// Every activation searches again through search(); a keyword screen waits for the user
        /// instead.
        /// </summary>
        public override void OnActivate() {
            // FailInit throws when the object is used before the constructor has set initState;
            // each member repeats this check.
            if (this.initState < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            search();
            return;
        }

        public override void OnDeactivate() {
            if (this.initState < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            return;
        }

        public NeedLoginDelay NeedLoginDelay {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._needLoginDelay;
            }
        }

        public LoadingVM LoadingVM {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._loadingVm;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> InputVisSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._inputVis;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> CondVisSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._condVis;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> CondBtnVisSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._condBtnVis;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> FilterVisSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._filterVis;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> ThemeInfoVisSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._themeInfoVis;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> NothingVisSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._nothingVis;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> DefaultVisSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._defaultVis;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<ThemeObj> ThemeSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._theme;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<string> KeywordSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._keyword;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<string> WhereSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._where;
            }
        }

        /// <summary>
        /// Reading builds a fresh tuple from the current values of _condTradv, _condChangeR and
        /// _condStockH.
        /// </summary>
        public global::System.Tuple<string, string, string> CondStrSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return new global::System.Tuple<string, string, string>(this._condTradv.Value, this._condChangeR.Value, this._condStockH.Value);
            }
            // The setter writes the three subjects one at a time, in that order, so each notifies
            // its listeners separately.
            set {
                string a = value.Item1;
                string b = value.Item2;
                string c = value.Item3;
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                _condTradv.Value = a;
                _condChangeR.Value = b;
                _condStockH.Value = c;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<string> CondTradVSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._condTradv;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<string> CondChangeRSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._condChangeR;
            }
        }

        public global::MELSALIN.Common.CommonUtil.Subject<string> CondStockHSub {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._condStockH;
            }
        }

        public global::System.Collections.ObjectModel.ObservableCollection<KantanSymbolSearchPairCellVM> SymbolPairList {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._symbolPairList;
            }
        }

        public global::System.Collections.ObjectModel.ObservableCollection<KantanSymbolSearchCellVM> ResultList {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._resultList;
            }
        }

        public OPTBtnVM SortPickVM {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._sortPickBtn;
            }
        }

        public OPTBtnVM SymbolChk {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._symbolChkvm;
            }
        }

        public OPTBtnVM KeywordChk {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._keywordChkvm;
            }
        }

        public OPTBtnVM ThemeChk {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._themeChkvm;
            }
        }

        public OPTBtnVM YuutaiChk {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._yuutaiChkvm;
            }
        }

        public global::MELSALIN.Model.Core.ViewModelBase ParentVM {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this.parentViewModel;
            }
        }

        /// <summary>
        /// Each read creates a new command wrapping ThemeDetailNavigator.
        /// </summary>
        public global::System.Windows.Input.ICommand ToThemeDetail {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return toEverCmd(new SymbolSearchParsers.ThemeDetailNavigator(this));
            }
        }
        /// <summary>
        /// Each read builds a new KantanConditionSearchVM over this screen's own three condition
        /// subjects, so choices made there change these conditions at once; ConditionCloseHandler
        /// is called when it closes.
        /// </summary>
        public ICommand ToConditionCmd {
            get {
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                // This passes true, while the condition tab KantanConditionSearchVMSearch passes
                // false to the same base constructor.
                KantanConditionSearchVM vM = new KantanConditionSearchVM(true, _condTradv, _condChangeR, _condStockH);
                vM.OnCloseF = new SymbolSearchParsers.ConditionCloseHandler(this);
                return VmUtil.toEverCmd(new SymbolSearchParsers.OverwrapNavigator(this, vM));
            }

        }

        /// <summary>
        /// Opens the detail page for a tapped cell by pushing it through messageSink with the
        /// cell's security type, symbol, exchange and name.
        /// </summary>
        public void ToDetail(KantanSymbolSearchCellVM cellVM) {
            if (this.initState < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            messageSink.Invoke(ViewMessage.NewVMShowAsNavPush(global::MELSALIN.Model.navUtil.getSymbolDetailVM.Invoke(cellVM.secT, cellVM.symbol, cellVM.exchangeValue, cellVM.nameS, null)));
            return;
        }

        /// <summary>
        /// Reading this property has side effects: it cancels any running search and resets the
        /// loading indicator before returning the single shared searchCmd.
        /// </summary>
        public ICommand SearchCmd {
            get {
                global::MELSALIN.Model.KantanSearchResultVM a = this;
                if (this.initState < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                a.disposeCmd(monitor);
                LoadingVM.Init();
                return searchCmd;
            }
        }

        /// <summary>
        /// Releases the login-delay helper, the login subscription and the sort subscription, in
        /// that order.
        /// </summary>
        void global::System.IDisposable.Dispose() {
            if (this.initState < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            ((global::System.IDisposable)this._needLoginDelay).Dispose();
            this._disposable.Dispose();
            this._dItems.Dispose();
            return;
        }

        /// <summary>
        /// An odd count gets a blank cell appended to the passed list so the last real cell still
        /// has a partner; for example, 3 cells become 4.
        /// </summary>
        internal void toPairList(global::System.Collections.ObjectModel.ObservableCollection<KantanSymbolSearchCellVM> list) {
            _symbolPairList.Clear();
            if (list.Count % 2 != 0) {
                KantanSymbolSearchCellVM blank = new KantanSymbolSearchCellVM("", "", "", "", global::MELSALIN.Model.BaseDef.ExchangeCode.None, "", global::MELSALIN.Model.BaseDef.SecT.None, "", "", "", "", 0, "", false, KantanResultType.Condition);
                new global::MELSALIN.Common.CommonUtil.Subject<bool>(blank.isVisible).Value = false;
                list.Add(blank);
            }
            // Seq.pairwise yields overlapping neighbours: for a, b, c, d it gives (a,b), (b,c),
            // (c,d) with indices 0, 1, 2, and SymbolPairAdder receives each pair with its index.
            SeqModule.IterateIndexed<global::System.Tuple<KantanSymbolSearchCellVM, KantanSymbolSearchCellVM>>(new SymbolSearchParsers.SymbolPairAdder(this), SeqModule.Pairwise<KantanSymbolSearchCellVM>(list));
            // With no cells there are no pairs, so the empty-result view shows; a single cell is
            // padded to two and gives a row.
            _nothingVis.Value = _symbolPairList.Count == 0;
            _loadingVm.Receive();
            // Clearing the source afterwards leaves _resultList empty for the next fill, so
            // repeated filter passes never pile up.
            list.Clear();
            return;
        }

        /// <summary>
        /// With _dispAllEx false, DistinctBy keeps the first cell for each SymbolSelector key, in
        /// list order.
        /// </summary>
        internal void allToResList() {
            if (_dispAllEx) {
                SeqModule.Iterate<KantanSymbolSearchCellVM>(new SymbolSearchParsers.CellAdder(_resultList), _allList);
            }
            else {
                SeqModule.Iterate<KantanSymbolSearchCellVM>(new SymbolSearchParsers.CellAppender2(_resultList), SeqModule.DistinctBy<KantanSymbolSearchCellVM, string>(new SymbolSearchParsers.SymbolSelector(), _allList));
            }
            toPairList(_resultList);
            return;
        }

        /// <summary>
        /// Only the first entry's flag counts; an empty array leaves the login-delay state as it
        /// was.
        /// </summary>
        internal void setDelay<T>(global::System.Tuple<T, bool>[] list) {
            if (list.Length > 0) {
                _needLoginDelay._asDelaySub.Value = list[0].Item2;
            }
            return;
        }

        /// <summary>
        /// _canFilter is lowered so the three writes do not each refilter through chkChanged. No
        /// refilter runs when it is raised again, so the caller shows the list itself, as
        /// compFToPairList does.
        /// </summary>
        internal void resetHitLabel(global::System.Collections.ObjectModel.ObservableCollection<KantanSymbolSearchCellVM> list) {
            _canFilter = false;
            _symbolChk.Value = true;
            _keywordChk.Value = true;
            _themeChk.Value = true;
            _canFilter = true;
            return;
        }

        /// <summary>
        /// Maps the checks to hit type codes: symbol gives 1, 2 and 3, keyword gives 4, theme gives
        /// 5. With symbol and theme checked the list is [1; 2; 3; 5]; with none checked it is
        /// empty.
        /// </summary>
        internal FSharpList<int> getTypeCond() {
            List<int> types = new List<int>();
            if (_symbolChk.Value) {
                types.Add(1);
                types.Add(2);
                types.Add(3);
            }
            if (_keywordChk.Value) {
                types.Add(4);
            }
            if (_themeChk.Value) {
                types.Add(5);
            }
            return ListModule.OfSeq<int>(types);
        }

        /// <summary>
        /// Unlike resetHitLabel, this leaves _canFilter as it is while writing the checks.
        /// </summary>
        internal void clearHitLabel() {
            _symbolChk.Value = false;
            _keywordChk.Value = false;
            _themeChk.Value = false;
            return;
        }

        /// <summary>
        /// Replaces _allList with the given cells and turns all three type checks back on without
        /// filtering.
        /// </summary>
        internal void compF<T>(IEnumerable<T> list) where T : KantanSymbolSearchCellVM {
            _allList.Clear();
            SeqModule.Iterate<T>(new SymbolSearchParsers.GenericCellAdder<T>(_allList), list);
            resetHitLabel(_allList);
            return;
        }

        /// <summary>
        /// Loads a new result set and shows it; compF runs first so that _allList holds the new
        /// cells before allToResList reads them.
        /// </summary>
        internal void compFToPairList<T>(IEnumerable<T> list) where T : KantanSymbolSearchCellVM {
            compF<T>(list);
            allToResList();
            return;
        }

        /// <summary>
        /// Runs searchCmd directly with the current keyword and false, without the cancel that the
        /// SearchCmd getter performs.
        /// </summary>
        internal void reqKeyword() {
            SearchCmdParam param = new SearchCmdParam(_keyword.Value, false);
            searchCmd.Execute(param);
            return;
        }

        /// <summary>
        /// StartImmediate runs the theme load on the caller's thread up to its first asynchronous
        /// wait; no cancellation token is given.
        /// </summary>
        internal void reqTheme() {
            FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolSearchParsers.ThemeSymbolLoadAsync(this));
            FSharpAsync.StartImmediate(work, null);
            return;
        }

        /// <summary>
        /// Stores the condition chosen on the condition screen, then searches with it.
        /// </summary>
        internal void onCondCloseF(string cond) {
            _where.Value = cond;
            reqKeyword();
            return;
        }

        /// <summary>
        /// Picks the request by screen kind: a theme screen loads the theme's symbols and a
        /// condition screen sends the keyword search. A keyword screen does nothing here until the
        /// user searches.
        /// </summary>
        internal void search() {
            switch (resType) {
                case KantanResultType.Keyword:
                    break;
                case KantanResultType.Theme:
                    reqTheme();
                    break;
                case KantanResultType.Condition:
                    reqKeyword();
                    break;
                default:
                    break;
            }
            return;
        }

        /// <summary>
        /// Rebuilds the shown rows from _allList, keeping only the cells TypeFilterPredicate
        /// accepts for the checked type codes; _resultList was left empty by the previous
        /// toPairList.
        /// </summary>
        internal void chkChanged() {
            if (_canFilter) {
                FSharpList<int> typeCond = getTypeCond();
                SeqModule.Iterate<KantanSymbolSearchCellVM>(new SymbolSearchParsers.AddToCollection(_resultList), SeqModule.Filter<KantanSymbolSearchCellVM>(new SymbolSearchParsers.TypeFilterPredicate(typeCond), _allList));
                toPairList(_resultList);
            }
            return;
        }

        /// <summary>
        /// Cancels the search still running, if any, under the lock on monitor.
        /// </summary>
        internal void disposeCmd(object monitor) {
            // Calls that share this monitor run their cancel one at a time.
            lock (monitor) {
                SymbolSearchParsers.DisposeKantanExec(this, null);
            }
        }

        /// <summary>
        /// Ends the login-user subscription early; a later Dispose disposes the same subscription
        /// again.
        /// </summary>
        internal void avoidOptimizedF() {
            _disposable.Dispose();
            return;
        }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class KantanConditionSearchVMSearch : KantanConditionSearchVM {
        /// <summary>
        /// Self-reference, pointed at this right after creation; toResult reads it through
        /// CheckThis.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpRef<global::MELSALIN.Model.KantanConditionSearchVMSearch> @this;

        /// <summary>
        /// The result screen the hits show in; its three condition subjects go to the base
        /// constructor, so both classes edit the same values.
        /// </summary>
        internal KantanSearchResultVM _resultVM;

        /// <summary>
        /// Init counter for this class, set to 1 as the constructor's last step.
        /// </summary>
        internal int initState11;

        /// <summary>
        /// The condition tab of the simple search: the chosen condition's hits show in resultVM in
        /// place, and the labels of the choices go to resultVM's condition subjects.
        /// </summary>
        public KantanConditionSearchVMSearch(KantanSearchResultVM resultVM)
            : base(false, resultVM._condTradv, resultVM._condChangeR, resultVM._condStockH) {
            // The reference is created empty and then pointed at this instance.
            this.@this = new global::Microsoft.FSharp.Core.FSharpRef<global::MELSALIN.Model.KantanConditionSearchVMSearch>(null);
            this.@this.contents = this;
            this._resultVM = resultVM;
            this.initState11 = 1;
        }

        public KantanSearchResultVM ResultVM {
            get {
                if (this.initState11 < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._resultVM;
            }
        }

        /// <summary>
        /// Each read returns a new command wrapping ResultRefreshHandler.
        /// </summary>
        public global::System.Windows.Input.ICommand SearchCmd {
            get {
                if (this.initState11 < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return VmUtil.toEverCmd(new SymbolSearchParsers.ResultRefreshHandler(this));
            }
        }

        public override void OnActivate() {
            KantanConditionSearchVMSearch a = this;
            if (this.initState11 < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            // SwitchSub true means results are showing, so activation reruns the result screen's
            // search; otherwise nothing is requested.
            if (a.SwitchSub.Value) {
                _resultVM.OnActivate();
            }
            else {
            }
            return;
        }

        public override void OnDeactivate() {
            if (this.initState11 < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            // Always forwarded, whether or not results are showing.
            _resultVM.OnDeactivate();
            return;
        }

        internal void toResult() {
            // An empty GetWhere means no condition was chosen. The alert asks for at least one of
            // minimum investment, rise/fall rate or shareholder benefit, and nothing is searched.
            if (string.IsNullOrEmpty(global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::MELSALIN.Model.KantanConditionSearchVMSearch>(this.@this.contents).GetWhere)) {
                ViewInteraction.showAlertImmediate("最低投資額、騰落率、株主優待の\r\nいずれか１つは選択してください", "OK");
            }
            else {
                global::MELSALIN.Model.KantanConditionSearchVMSearch a = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::MELSALIN.Model.KantanConditionSearchVMSearch>(this.@this.contents);
                // The switch, the condition and the loading reset are all set before OnActivate,
                // which starts the search right away.
                a.SwitchSub.Value = true;
                _resultVM.WhereSub.Value = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::MELSALIN.Model.KantanConditionSearchVMSearch>(this.@this.contents).GetWhere;
                _resultVM.LoadingVM.Init();
                _resultVM.OnActivate();
            }
            return;
        }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class KantanThemeSearchVM : SymbolSearchThemeVM {
        /// <summary>
        /// Self-reference pointed at this in the constructor; req reads it through CheckThis.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpRef<global::MELSALIN.Model.KantanThemeSearchVM> @this;

        /// <summary>
        /// False while the theme list shows and true once a theme's hits show; OnActivate branches
        /// on it.
        /// </summary>
        internal global::MELSALIN.Common.CommonUtil.Subject<bool> _switch;

        /// <summary>
        /// The result screen that a picked theme's hits go to.
        /// </summary>
        internal KantanSearchResultVM _resultVM;

        internal int initState13;

        /// <summary>
        /// The theme tab of the simple search: a picked theme's hits show in resultVM in place
        /// rather than on a pushed page, so no tap handler is given to the base.
        /// </summary>
        public KantanThemeSearchVM(KantanSearchResultVM resultVM) : base(null) {
            this.@this = new global::Microsoft.FSharp.Core.FSharpRef<global::MELSALIN.Model.KantanThemeSearchVM>(null);
            this.@this.contents = this;
            this._switch = new global::MELSALIN.Common.CommonUtil.Subject<bool>(false);
            this._resultVM = resultVM;
            this.initState13 = 1;
        }

        public override void OnActivate() {
            if (this.initState13 < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            // With a theme chosen, reactivating reruns its symbol search; otherwise the theme list
            // is requested again.
            if (_switch.Value) {
                _resultVM.OnActivate();
            }
            else {
                req();
            }
            return;
        }

        public override void OnDeactivate() {
            if (this.initState13 < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            // Always forwarded, whether or not a theme's results are showing.
            _resultVM.OnDeactivate();
        }

        /// <summary>
        /// Public entry for a picked theme; it only forwards to toResult.
        /// </summary>
        public void ToResult(ThemeObj theme) {
            if (this.initState13 < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            toResult(theme);
            return;
        }

        public global::MELSALIN.Common.CommonUtil.Subject<bool> SwitchSub {
            get {
                if (this.initState13 < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._switch;
            }
        }

        public KantanSearchResultVM ResultVM {
            get {
                if (this.initState13 < 1) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                else {
                }
                return this._resultVM;
            }
        }

        /// <summary>
        /// Public entry that reloads the theme list through req.
        /// </summary>
        public void Req() {
            if (this.initState13 < 1) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            else {
            }
            req();
            return;
        }

        /// <summary>
        /// The theme must be set before OnActivate, because a theme screen's search calls reqTheme
        /// at once.
        /// </summary>
        internal void toResult(ThemeObj theme) {
            _switch.Value = true;
            _resultVM.ThemeSub.Value = theme;
            _resultVM.LoadingVM.Init();
            _resultVM.OnActivate();
            return;
        }

        internal void req() {
            // The query asks for parent themes only, at most 30 of them, with the listed fields,
            // plus the security-type parameter from ForeignSetting.
            string a = System.String.Concat(new global::System.String[3] { "OnlyParent=true&_take=30", "&_select=ChangedRatio,Description,Key,Name,ThemeSymbols,ThemeRelations,ThemeImages,ThemeRanking,ThemeIncreseRanking,ThemeSymbolsCount", ForeignSetting.toParam(ForeignSetting.getSecTs(), null) });
            // The request path is built for SecT.Kabushiki from "GetTheme".
            string b = ModelCommonUtil.modReqBySecT.Invoke(global::MELSALIN.Model.BaseDef.SecT.Kabushiki, "GetTheme");
            global::MELSALIN.Model.KantanThemeSearchVM d = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::MELSALIN.Model.KantanThemeSearchVM>(this.@this.contents);
            global::MELSALIN.Model.RestUtil.QueryParam e = RestUtil.QueryParam.NewQ(a);
            global::MELSALIN.Model.KantanThemeSearchVM c = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::MELSALIN.Model.KantanThemeSearchVM>(this.@this.contents);
            // d and c are both this instance, read through the self-reference; the reply goes to
            // ThemeTokenHandler, and NoPolling fetches it once.
            d.RequestWithUrl(e, new SymbolSearchParsers.ThemeTokenHandler(c), global::MELSALIN.Model.PollingMode.NoPolling, b, global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(true));
        }
    }
}
