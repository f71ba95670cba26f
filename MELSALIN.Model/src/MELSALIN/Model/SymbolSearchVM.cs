/*
 * Runs a keyword symbol search and keeps its results for a view. The base constructor composes a
 * JSON parser that reads each "ResultList" row into cells and combines them into a count and a
 * cell array. It also builds a register command whose can-execute state depends on a flag written
 * by setCanRegister. compF refills _allList, while SelectedList and ClearSearchWordCmd work on
 * _resultList. SymbolKeywordSearchVM creates the refs, setters, event and loading VM that the
 * base's members use, all of which the base constructor leaves null. SearchCmd and TransitionPage
 * call disposeCmd under the monitor lock before they continue.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Newtonsoft.Json;
using static MELSALIN.Model.JsonParseUtil;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class SymbolSearchVMBase : ViewModelBase
    {
        /// <summary>
        /// A keyword search on the domestic symbol search: a search sends "Keywords=" the word;
        /// each reply row ("ResultList") gives one cell per exchange, a tapped cell runs onTapF,
        /// and the register button opens the selector on every cell found.
        /// </summary>
        public SymbolSearchVMBase(FSharpFunc<Tuple<ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF)
        {
            // selfRef starts empty and is filled only at the end of the constructor, so the
            // parsers built here can reach the finished object when they later run.
            FSharpRef<SymbolSearchVMBase> selfRef = new FSharpRef<SymbolSearchVMBase>(null);
            api = "SearchSymbolKeywords";
            keyword = "Keywords";
            sele = "";
            // One exchange of a row: its code, then its name.
            JsonParser<Tuple<BaseDef.ExchangeCode, string>> exDivParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Exchange", new global::Trading.Orders.SymbolSearchParsers.JTokenToExCode()), new global::Trading.Orders.SymbolSearchParsers.BindExchangeName());
            // One row: Symbol first, then the SymbolCode chain.
            JsonParser<SymbolSearchCellVM[]> rowParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Symbol", new global::Trading.Orders.SymbolSearchParsers.JTokenToInvariantText()), new global::Trading.Orders.SymbolSearchParsers.SymbolCodeParser { @this = this, OnTap = onTapF, this0 = selfRef, exDivParser = exDivParser });
            // The combined parser yields (count, cells), the shape of equitySymbolSearchParser.
            equitySymbolSearchParser = JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(rowParser)), new global::Trading.Orders.SymbolSearchParsers.ResultCombiner());
            // canRegister starts false and is changed only through setCanRegister.
            FSharpRef<bool> canRegister = new FSharpRef<bool>(false);
            // toCmd returns the command together with a function; that function is kept as
            // canRegE.
            Tuple<ICommand, FSharpFunc<Unit, Unit>> register = VmUtil.toCmd(new global::Trading.Orders.SymbolSearchParsers.CanRegisterPredicate(canRegister), new global::Trading.Orders.SymbolSearchParsers.ShowResultSelectorAction { @this = this, postVMsg = new global::Trading.Orders.SymbolSearchParsers.PostSearchBaseMessage(this) });
            registerCmd = register.Item1;
            canRegE = register.Item2;
            // The flag is written before canRegE runs, so whatever canRegE triggers sees the new
            // value.
            setCanRegister = FuncConvert.FromFunc<bool, Unit>(v => { canRegister.contents = v; canRegE.Invoke(null); return null; });
            selfRef.contents = this;
        }


        #region ---- privateな値 ------
        /// <summary>
        /// selectable and dispAllEx are left at false here; SymbolKeywordSearchVM's constructor
        /// sets them.
        /// </summary>
        internal bool selectable;
        internal string sele;
        internal string keyword;
        internal bool dispAllEx;
        /// <summary>
        /// compF compares api with the US symbol search path to decide whether cells start
        /// activated.
        /// </summary>
        internal string api;

        #endregion

        #region ---- イベント ------
        //イベント
        internal FSharpEvent<EnabledMessage> evtUpdateEnable;
        /// <summary>
        /// Handlers are forwarded to evtUpdateEnable, which the subclass constructor creates; it
        /// has to exist before a handler is added or removed.
        /// </summary>
        public event FSharpHandler<EnabledMessage> UpdateEnableEvt
        {
            add { evtUpdateEnable.Publish.AddHandler(value); }
            remove { evtUpdateEnable.Publish.RemoveHandler(value); }
        }
        #endregion

        #region ---- イベント ------
        /// <summary>
        /// Cells added by compF are hooked to this event through ValidationSubscriber; each event
        /// carries a flag and a callback.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate = new Microsoft.FSharp.Control.FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
        public Microsoft.FSharp.Control.IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate => _onValidate.Publish;
        #endregion

        #region ---- Result ------

        /// <summary>
        /// _resultList backs ResultList and SelectedList, while compF fills only _allList;
        /// ClearSearchWordCmd empties both.
        /// </summary>
        internal ObservableCollection<SymbolSearchCellVM> _resultList = new ObservableCollection<SymbolSearchCellVM>();
        internal ObservableCollection<SymbolSearchCellVM> _allList = new ObservableCollection<SymbolSearchCellVM>();
        internal FSharpFunc<int, Unit> setResultCount;
        internal FSharpRef<int> _resultCount;
        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible;
        internal FSharpFunc<string, Unit> setSearchWord;
        internal FSharpRef<string> _searchWord;
        internal FSharpFunc<bool, Unit> setCanRegister;
        internal Subject<bool> _canSearchSub;

        /// <summary>
        /// Result:結果
        /// </summary>
        public bool Selectable => selectable; 
        /// <summary>
        /// ローディング
        /// </summary>
        public LoadingVM LoadingVM => _loadingVm;
        /// <summary>
        /// Result:リスト
        /// </summary>
        public ObservableCollection<SymbolSearchCellVM> ResultList => _resultList;
        /// <summary>
        /// Result:カウント
        /// </summary>
        public int ResultCount => _resultCount.contents;
        /// <summary>
        /// Result(ボタン):見えているか
        /// </summary>
        public bool NothingVisible => _nothingVisible.contents;
        /// <summary>
        /// 検索ワード
        /// </summary>
        public string SearchWord => _searchWord.contents;

        /// <summary>
        /// 選んでいるものたち
        /// </summary>
        public IEnumerable<RegisterItem> SelectedList
        {
            get
            {
                // Choose builds a lazy sequence, so the selection is checked each time the result
                // is enumerated, not when the property is read. Unselected cells are skipped, and
                // the order follows _resultList.
                var vms = _resultList;
                return Microsoft.FSharp.Collections.SeqModule.Choose(FSharpFunc<SymbolSearchCellVM, FSharpOption<RegisterItem>>.FromConverter(vm =>
                {
                    if (vm._selected.contents)
                    { return FSharpOption<RegisterItem>.Some(new RegisterItem(vm.item.securityType, vm.Symbol, vm.SymbolCode, vm.SymbolNameS, vm.Exchange, vm.ExchangeName)); }
                    else
                    { return FSharpOption<RegisterItem>.None; }
                }), vms);
            }
        }
        /// <summary>
        /// このタブごと登録して次のページへのボタン
        /// </summary>
        public ICommand ToRegisterViewCmd
        {
            get
            {
                // The same command instance is returned on every read; it was built once in the
                // base constructor.
                return registerCmd;
            }
        }

        public ICommand ClearSearchWordCmd
        {
            get
            {
                // Clearing resets the word, the count and the nothing-found flag, empties both
                // lists, and turns off both searching and registering.
                return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
                {
                    setSearchWord.Invoke("");
                    setResultCount.Invoke(0);
                    setNothingVisible.Invoke(false);
                    _resultList.Clear();
                    _allList.Clear();
                    _canSearchSub.Value = false;
                    setCanRegister.Invoke(false);
                }));
            }
        }

        /// <summary>
        /// Any running search is cancelled before the cell's command runs.
        /// </summary>
        public void TransitionPage(SymbolSearchCellVM symbolSearchCellVM)
        {
            disposeCmd(monitor);
            transitionPage(symbolSearchCellVM);
        }

        #endregion


        #region ---- 検索 ------

        public ICommand SearchCmd
        {
            get
            {
                // Reading this property has a side effect: it cancels any running search, and each
                // read returns a new command.
                disposeCmd(monitor);
                // The view hands the command a SearchCmdParam (input text, whether a single hit may
                // open at once); SearchStarter runs the debounced search on it.
                return VmUtil.toEverCmd(new global::Trading.Orders.SymbolSearchParsers.SearchStarter { @this = this });
            }
        }

        public Subject<bool> CanSearchSub => _canSearchSub;
        internal bool fsaEnabled;
        internal LoadingVM _loadingVm;
        internal FSharpOption<IDisposable> _exec;
        internal JsonParser<Tuple<int,SymbolSearchCellVM[]>> equitySymbolSearchParser;

        /// <summary>
        /// Replaces the contents of _allList with list, each cell's pick relayed to OnValidate. The
        /// count argument is not used.
        /// </summary>
        internal void compF<TCount, TCell>(TCount cnt, IEnumerable<TCell> list) where TCell : SymbolSearchCellVM
        {
            // The old contents are removed first, so _allList holds only the cells in list and
            // they keep list's order.
            _allList.Clear();
            ObservableCollection<SymbolSearchCellVM> vm = _allList;
            Microsoft.FSharp.Collections.SeqModule.Iterate(FuncConvert.FromAction<TCell>(x => vm.Add(x)), list);
            vm = _allList;
            Microsoft.FSharp.Collections.SeqModule.Iterate(FuncConvert.FromAction<SymbolSearchCellVM>(vm2 =>
            {
                // Every cell gets _disp equal to dispAllEx. _activated is set only when dispAllEx
                // is true and api is the US search path, so with dispAllEx false both flags are
                // false.
                vm2._disp.contents = dispAllEx;
                vm2._activated.contents = dispAllEx && Equals(api, AnnaiJson.ApiPath.usSymbolSearch);
            }), vm);
            // Each new cell's pick (selectable mode) goes to this search's OnValidate.
            Microsoft.FSharp.Collections.SeqModule.Iterate(new global::Trading.Orders.SymbolSearchParsers.ValidationSubscriber { @this = this }, vm);
        }

        internal void transitionPage(SymbolSearchCellVM symbolSearchCellVM)
        {
            // The cell's own DoCmd performs the move; null is passed as the command parameter.
            symbolSearchCellVM.DoCmd.Execute(null);
        }

        #endregion

        #region ---- Gotchaview ------


        internal ICommand registerCmd;
        internal FSharpFunc<Unit, Unit> canRegE;

        #endregion

        /// <summary>
        /// This object is the lock that disposeCmd takes; callers pass this field.
        /// </summary>
        internal object monitor = new object();

        /// <summary>
        /// Cancels the search still running, if any, under the lock on monitor.
        /// </summary>
        internal void disposeCmd(object monitor)
        {
            // The lock is on the object passed in, so the cancellation stays serialised only while
            // every caller passes the same monitor.
            lock (monitor)
            {
                global::Trading.Orders.SymbolSearchParsers.DisposeSearchExec(this, null);
            }
        }
    }


    [Serializable]
    public class SymbolKeywordSearchVM : SymbolSearchVMBase
    {
        /// <summary>
        /// The coach-mark helper is built for the symbol search page; OnActivate shows it and
        /// OnDeactivate closes it.
        /// </summary>
        internal CoachMark.CoachMarkNavigater coachMarkNavi;
        internal FSharpOption<Newtonsoft.Json.Linq.JToken> jt;
        internal FSharpFunc<Tuple<ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF;

        /// <summary>
        /// jt is the page parameter the view factory is given; onTapF runs when a result is
        /// tapped; dispAllEx shows every exchange of a result. The result state starts empty.
        /// </summary>
        public SymbolKeywordSearchVM(FSharpOption<Newtonsoft.Json.Linq.JToken> jt, bool selectable, FSharpFunc<Tuple<ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF, bool dispAllEx)
            : base(onTapF)
        {
            this.jt = jt;
            this.selectable = selectable;
            this.onTapF = onTapF;
            this.dispAllEx = dispAllEx;
            // The fields set here are the ones the base's members read without null checks, such
            // as UpdateEnableEvt, the Result properties and ClearSearchWordCmd.
            evtUpdateEnable = new Microsoft.FSharp.Control.FSharpEvent<EnabledMessage>();
            _resultCount = new FSharpRef<int>(0);
            // Each setter writes its ref through setProp, using the name of the public property
            // that reads that ref.
            setResultCount = FuncConvert.FromFunc<int, Unit>(v => { setProp(_resultCount, "ResultCount", v); return null; });
            _nothingVisible = new FSharpRef<bool>(false);
            setNothingVisible = FuncConvert.FromFunc<bool, Unit>(v => { setProp(_nothingVisible, "NothingVisible", v); return null; });
            _searchWord = new FSharpRef<string>("");
            setSearchWord = FuncConvert.FromFunc<string, Unit>(v => { setProp(_searchWord, "SearchWord", v); return null; });
            // Searching starts disabled, the same state ClearSearchWordCmd returns to.
            _canSearchSub = new Subject<bool>(false);
            _loadingVm = new LoadingVM();
            coachMarkNavi = new CoachMark.CoachMarkNavigater(CoachMark.CoachMarkPageType.SymbolSearch);
        }
        public override void OnActivate()
        {
            base.OnActivate();
            // The base activation runs first, then coach marks are shown as needed.
            coachMarkNavi.ShowIfNeedBe.Invoke(null);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            // The base deactivation runs first, then any coach marks that are open are closed.
            coachMarkNavi.CloseIfNeedBe.Invoke(null);
        }

    }
}
