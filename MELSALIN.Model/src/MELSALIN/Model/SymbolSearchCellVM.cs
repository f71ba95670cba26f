/*
 * Wraps one SearchResultItem as a cell of a symbol search list. Most properties read straight
 * through to item, while Selected reads a cell created by toProp. select raises OnValidate with
 * the proposed state and a continuation that sets it. toView hands sender and the item's type, id,
 * code, exchange and short name to onTapF. GetSelected turns a selected cell into a RegisterItem.
 */
using System;
using System.Windows.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class SymbolSearchCellVM : Core.ViewModelBase
    {
        internal Core.ViewModelBase sender;
        internal FSharpFunc<Tuple<Core.ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF;
        internal FSharpList<string> keywordResult;
        internal SearchResultItem item;

        internal FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>> _onValidate = new FSharpEvent<Tuple<bool, FSharpFunc<Unit, Unit>>>();
        internal FSharpFunc<bool, Unit> setSelected;
        internal FSharpRef<bool> _selected = new FSharpRef<bool>(false);
        internal ICommand doCmd;
        internal string text;
        /// <summary>Whether the cell shows its extra line (the owner's dispAllEx).</summary>
        internal FSharpRef<bool> _disp = new FSharpRef<bool>(false);
        /// <summary>Whether the cell is active (dispAllEx on the US symbol search).</summary>
        internal FSharpRef<bool> _activated = new FSharpRef<bool>(false);

        /// <summary>
        /// A result cell of item owned by sender: a tap selects it when selectable, else opens it
        /// through onTapF; keywordResult holds the matched keyword parts.
        /// </summary>
        public SymbolSearchCellVM(Core.ViewModelBase sender, SearchResultItem item, string text, bool selectable, FSharpFunc<Tuple<Core.ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF, FSharpList<string> keywordResult)
        {
            this.sender = sender;
            this.item = item;
            this.text = text;
            this.onTapF = onTapF;
            this.keywordResult = keywordResult;
            // The field's first cell is replaced so that Selected reads the cell that setSelected
            // writes.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> selected = toProp<bool>(false, "Selected");
            this._selected = selected.Item1;
            this.setSelected = selected.Item2;
            this.doCmd = Core.VmUtil.toEverCmd(new global::Trading.Orders.SymbolSearchParsers.SelectOrOpenCell { @this = this, selectable = selectable });
        }

        internal void select()
        {
            // The continuation negates _selected when it runs, not when select ran. Example: with
            // Selected false the event carries true, and running the continuation once sets true,
            // while running it twice sets false again.
            _onValidate.Trigger(Tuple.Create(!_selected.Value, FuncConvert.FromAction(() => setSelected.Invoke(!_selected.Value))));
        }

        internal void toView()
        {
            // The tuple carries the short name symbolNameS, not symbolName.
            onTapF.Invoke(Tuple.Create(sender, item.securityType, item.id, item.symbolCode, item.exchange, item.symbolNameS));
        }

        public string Symbol => item.id;
        public string SymbolCode => item.symbolCode;
        public string SymbolName => item.symbolName;
        public string SymbolNameS => item.symbolNameS;

        public BaseDef.ExchangeCode Exchange => item.exchange;
        public string ExchangeName => item.exName;

        public string JsecCode => item.jsecCode;
        public string JSecCodeName => item.jsecCodeName;

        public bool Selected => _selected.Value;

        public string Keyword => item.keyword;
        public FSharpList<string> SearchResultKeyword => keywordResult;

        public int SecurityType => (int)item.securityType;

        public ICommand DoCmd => doCmd;
        public IEvent<FSharpHandler<Tuple<bool, FSharpFunc<Unit, Unit>>>, Tuple<bool, FSharpFunc<Unit, Unit>>> OnValidate => _onValidate.Publish;

        public FSharpOption<CommonType.RegisterItem> GetSelected()
        {
            // An unselected cell gives None (null). A selected cell gives a RegisterItem built
            // with the short name and this cell's exchange values.
            if (_selected.Value)
            {
                return FSharpOption<CommonType.RegisterItem>.Some(
                    new CommonType.RegisterItem(item.securityType, this.Symbol, this.SymbolCode, this.SymbolNameS, this.Exchange, this.ExchangeName));
            }
            else
            {
                return null;
            }
        }
    }
}
