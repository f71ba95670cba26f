/*
 * View model for one symbol's toggle on a symbol list sheet. It resolves the list manager and
 * reads the sheet once to set the starting flag. From then until it is disposed, the manager's
 * change stream keeps the flag current. ToggleCmd removes the symbol when the flag is set and
 * registers it otherwise. Both paths only raise a property change afterward, and the flag itself
 * moves with the change stream.
 */
using System;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolListToggleBtnVM : ViewModelBase, IDisposable
    {
        internal string symbolName;
        internal string symbolCode;
        internal string symbol;
        internal BaseDef.SecT secT;
        internal string exS;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal int _sheetNo;
        internal SymbolList.ISymbolListMgr _slMgr;
        internal BaseDef.Ticket _ticket;
        /// <summary>
        /// A ref cell, so the subscription closure and the methods share one mutable flag.
        /// </summary>
        internal FSharpRef<bool> _isRegisted = new FSharpRef<bool>(false);
        internal IDisposable _subscription;

        /// <summary>
        /// The register/remove star of one symbol (exS is the exchange code as text) on the symbol
        /// list sheet sheetNo. It starts as registered when the sheet holds the symbol and follows
        /// the list manager's changes of that symbol.
        /// </summary>
        public SymbolListToggleBtnVM(string symbol, string symbolCode, string symbolName, BaseDef.SecT secT, string exS, int sheetNo)
        {
            this.symbol = symbol;
            this.symbolCode = symbolCode;
            this.symbolName = symbolName;
            this.secT = secT;
            this.exS = exS;
            this._sheetNo = sheetNo;
            this._slMgr = MELSALIN.Services.resolve<SymbolList.ISymbolListMgr>();
            this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<SymbolListToggleBtnVM, ViewMessage>(this, vMsg));
            // The sheet is read only here; after this, the flag changes only through
            // OnSymbolChanged.
            this._isRegisted.contents = getslItemOp() != null;
            this._subscription = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<Tuple<SymbolList.SymbolListItem, bool>>(_slMgr.OnSymbolChanged, FuncConvert.FromAction<Tuple<SymbolList.SymbolListItem, bool>>(changed =>
            {
                // Changes are matched on the symbol string alone; the sheet number and exchange
                // aren't compared.
                if (changed.Item1.symbol == this.symbol)
                {
                    _isRegisted.contents = changed.Item2;
                    Raise_IsRegisted();
                }
            }));
        }

        public bool IsRegisted
        {
            get { return _isRegisted.contents; }
        }

        /// <summary>Tells the binding that IsRegisted may have changed.</summary>
        internal void Raise_IsRegisted()
        {
            this.RaisePropertyChanged("IsRegisted");
        }

        public ICommand ToggleCmd
        {
            get
            {
                // Each read of ToggleCmd wraps toggle in a fresh command object.
                return VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ =>
                {
                    toggle();
                    return null;
                }));
            }
        }

        void IDisposable.Dispose()
        {
            // Ends the change subscription, so the flag stops following the list.
            _subscription.Dispose();
        }

        internal FSharpOption<SymbolList.SymbolListItem> getslItemOp()
        {
            // Scans the sheet's symbol list for the first item whose symbol equals this one,
            // giving None (null here) when there is no such item.
            return ListModule.TryFind(
                FSharpFunc<SymbolList.SymbolListItem, bool>.FromConverter(item => item.symbol == symbol),
                _slMgr.GetSymbolListSheet(_sheetNo).symbols);
        }

        internal void regist()
        {
            // Both callbacks only raise the property change; the OnSymbolChanged handler sets the
            // flag, not this method.
            _slMgr.SymbolRegister(
                _sheetNo,
                secT,
                symbol,
                symbolCode,
                exS,
                FSharpFunc<Unit, Unit>.FromConverter(_ =>
                {
                    this.Raise_IsRegisted();
                    return null;
                }),
                FSharpFunc<Unit, Unit>.FromConverter(_ =>
                {
                    this.Raise_IsRegisted();
                    return null;
                }));
        }

        internal void remove()
        {
            FSharpOption<SymbolList.SymbolListItem> slItemOp = getslItemOp();
            // If the symbol is no longer on the sheet, nothing is posted, even when the cached
            // flag said registered.
            if (slItemOp != null)
            {
                FSharpFunc<Unit, Unit> onRemoved = FSharpFunc<Unit, Unit>.FromConverter(_ =>
                {
                    this.Raise_IsRegisted();
                    return null;
                });
                // The symbol's name goes into the alert message built by removeAlert, which is
                // posted to the view together with onRemoved.
                postVMsg.Invoke(SymbolList.SymbolListItemUtil.removeAlert(symbolName, onRemoved));
            }
        }

        internal void avoidOptimizeF()
        {
            // Disposes the same subscription that Dispose does.
            _subscription.Dispose();
        }

        internal void toggle()
        {
            // Decides from the cached flag rather than re-reading the sheet.
            if (_isRegisted.contents)
            {
                remove();
                return;
            }
            regist();
        }
    }
}
