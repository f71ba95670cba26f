/*
 * Builds the view model for picking symbols out of a search result, with
 * SymbolSearchResultSelectorViewModel turning each result into a SearchResultSelectorCellVM and
 * putting a handler on every cell's OnValidate event. A cell's select does not set Selected
 * itself. It raises OnValidate with the proposed state and a continuation, so the owner's handler
 * decides the outcome. The owner exposes CanRegister, a register command built with toCmd, and a
 * cancel command that posts VMClosePopup through postVMsg.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class SearchResultSelectorCellVM : Core.ViewModelBase
    {
        internal int secTInt;
        internal string _symbolName;
        internal string _symbolCode;
        internal string _symbol;
        internal string _exchangeName;
        internal string _exchange;
        internal FSharpFunc<bool, Unit> setSelected;

        internal FSharpRef<bool> _selected = new FSharpRef<bool>(false);
        internal FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate = new FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
        internal ICommand doCmd;

        public SearchResultSelectorCellVM(string symbol, string symbolName, string exchange, string exchangeName, bool selectable, string symbolCode, int secTInt)
        {
            this._symbol = symbol;
            this._symbolName = symbolName;
            this._exchange = exchange;
            this._exchangeName = exchangeName;
            this._symbolCode = symbolCode;
            this.secTInt = secTInt;
            // toProp returns a cell and its setter for "Selected". The constructor replaces the
            // field's initial cell so that the Selected getter reads the same cell that
            // setSelected writes.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> selected = toProp<bool>(false, "Selected");
            this._selected = selected.Item1;
            this.setSelected = selected.Item2;
            // The command's closure captures this cell and the selectable flag, so whether a cell
            // may be selected is fixed at construction.
            this.doCmd = Core.VmUtil.toEverCmd(new global::Trading.Orders.SymbolSearchParsers.SelectCellClosure { @this = this, selectable = selectable });
        }

        internal void select()
        {
            // The event carries the proposed new state, the negation of the current one, plus a
            // continuation; the flag flips only if a handler invokes the continuation.
            _onValidate.Trigger(Tuple.Create(!_selected.Value, (FSharpFunc<Unit, Unit>)new global::Trading.Orders.SymbolSearchParsers.ToggleSelectedClosure { @this = this }));
        }

        public string Symbol => _symbol;
        public string SymbolCode => _symbolCode;
        public string SymbolName => _symbolName;

        public string Exchange => _exchange;
        public string ExchangeName => _exchangeName;

        public int SecTInt => secTInt;

        public bool Selected => _selected.Value;

        public ICommand DoCmd => doCmd;
        /// <summary>
        /// Subscribers receive (proposed state, continuation) pairs. select itself never runs the
        /// continuation, so with no subscriber Selected stays as it is.
        /// </summary>
        public IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate => _onValidate.Publish;
    }

    [Serializable]
    public partial class SymbolSearchResultSelectorViewModel : Core.ViewModelBase
    {
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// One cell per result, each selectable. A selection is checked against the symbol list's
        /// maximum symbol count, and registering is allowed while one cell stays selected.
        /// </summary>
        public SymbolSearchResultSelectorViewModel(System.Collections.Generic.IEnumerable<SymbolSearchResultObject> results)
        {
            this.postVMsg = new global::Trading.Orders.SymbolSearchParsers.PostMessageClosure(this);
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> canReg = toProp<bool>(false, "CanRegister");
            this._canRegister = canReg.Item1;
            Tuple<ICommand, FSharpFunc<Unit, Unit>> cmdCanE = Core.VmUtil.toCmd(new global::Trading.Orders.SymbolSearchParsers.CanRegisterGetter { @this = this }, new global::Trading.Orders.SymbolSearchParsers.ShowRegisterPopupClosure { @this = this });
            this.registerCmd = cmdCanE.Item1;
            // Cells are added in result order, one per result. An empty result leaves ResultList
            // empty and CanRegister at its starting false.
            foreach (SearchResultSelectorCellVM cell in Microsoft.FSharp.Collections.SeqModule.Map(new global::Trading.Orders.SymbolSearchParsers.CreateCellMapper(), results))
                this._resultList.Add(cell);
            // The limit is fetched once here, and each handler keeps this int, so a later change
            // to the limit does not reach the subscribed handlers.
            int maxCount = MELSALIN.Services.resolve<SymbolList.ISymbolListMgr>().GetMaxSymbolCount();
            // Runs once per cell, after every cell is in the list, giving each handler the
            // CanRegister setter, the limit and the second value toCmd returned.
            Microsoft.FSharp.Collections.SeqModule.Iterate(new global::Trading.Orders.SymbolSearchParsers.SubscribeValidateHandler { @this = this, setCanRegister = canReg.Item2, maxCount = maxCount, canRegE = cmdCanE.Item2 }, this._resultList);
        }

        internal FSharpRef<bool> _canRegister = new FSharpRef<bool>(false);
        internal ICommand registerCmd;
        public bool CanRegister => _canRegister.Value;
        public ICommand RegsterCmd => registerCmd;
        /// <summary>
        /// Each read of CancelCmd builds a new command, and each of them posts VMClosePopup.
        /// </summary>
        public ICommand CancelCmd => Core.VmUtil.toEverCmd(FuncConvert.FromAction((object _) =>
            postVMsg.Invoke(ViewMessage.VMClosePopup)
        ));

        internal ObservableCollection<SearchResultSelectorCellVM> _resultList = new ObservableCollection<SearchResultSelectorCellVM>();
        public ObservableCollection<SearchResultSelectorCellVM> ResultList => _resultList;
    }
}
