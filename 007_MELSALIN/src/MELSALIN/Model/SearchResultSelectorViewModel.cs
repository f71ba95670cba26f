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

        /// <summary>
        /// The selection state lives in a shared ref cell so the setSelected closure and the
        /// Selected getter read the same value.
        /// </summary>
        internal FSharpRef<bool> _selected = new FSharpRef<bool>(false);
        internal FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate = new FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
        internal ICommand doCmd;

        internal void select()
        {
            // The event carries the proposed new state, the negation of the current one, plus a
            // continuation; the flag changes only if a handler invokes the continuation, which
            // passes the still-current value to setSelected, so that closure must do the flip.
            _onValidate.Trigger(Tuple.Create(!_selected.Value, FuncConvert.FromAction(() => setSelected.Invoke(_selected.Value))));
        }

        public string Symbol => _symbol;
        public string SymbolCode => _symbolCode;
        public string SymbolName => _symbolName;

        public string Exchange => _exchange;
        public string ExchangeName => _exchangeName;

        public int SecTInt => secTInt;

        public bool Selected => _selected.Value;

        public ICommand DoCmd => doCmd;
        public IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate => _onValidate.Publish;
    }

    [Serializable]
    public partial class SymbolSearchResultSelectorViewModel : Core.ViewModelBase
    {
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal FSharpRef<bool> _canRegister = new FSharpRef<bool>(false);
        internal ICommand registerCmd;
        public bool CanRegister => _canRegister.Value;
        public ICommand RegsterCmd => registerCmd;
        /// <summary>
        /// A new command is built on every read; it only asks the host to remove the popup and
        /// never resets selection or registration state.
        /// </summary>
        public ICommand CancelCmd => Core.VmUtil.toEverCmd(FuncConvert.FromAction((object _) =>
            postVMsg.Invoke(ViewMessage.VMClosePopup)
        ));

        internal ObservableCollection<SearchResultSelectorCellVM> _resultList = new ObservableCollection<SearchResultSelectorCellVM>();
        public ObservableCollection<SearchResultSelectorCellVM> ResultList => _resultList;
    }
}
