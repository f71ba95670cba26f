/*
 * Holds the field-by-field comparison and hash for SymbolListItemEx, plus the F# function values
 * that the simple watch-list view model hands to its commands, JSON parsing and list updates. Each
 * closure class captures the view model, and sometimes a sheet or a ticket-keyed map, in public
 * fields. Its Invoke either forwards to one of the view model's members or works on its cell
 * collection. Map lookups use MapModule.TryFind, whose None is null, so a ticket missing from a
 * map always leaves the cell or list unchanged. Unit-returning Invoke methods return null, the F#
 * unit value.
 */
using ElnoRex.FS;
using MELSALIN.Model;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using SymbolListItem = MELSALIN.Model.SymbolList.SymbolListItem;
using SymbolListSheet = MELSALIN.Model.SymbolList.SymbolListSheet;
using Ticket = MELSALIN.Model.BaseDef.Ticket;

namespace App.OrderFlow
{
    /// <summary>
    /// The comparers of SymbolListItemEx and the closures of the simple watch-list screen
    /// (SimpleSymbolListVM, SimpleSymbolListCellVM).
    /// </summary>
    internal static class SymbolListHelpers
    {
        /// <summary>
        /// Record order: name, tradable value, yield, color, code, each compared ordinally; the
        /// first field that differs decides.
        /// </summary>
        internal static int CompareSymbolsWithComparer(SymbolListItemEx a, SymbolListItemEx b, IComparer comp)
        {
            // Ordinal comparison orders by character code, so "B" sorts before "a", and a null
            // field sorts before any non-null one. With names "A" and "B" the result is negative
            // and no later field is read; the result is 0 only when all five fields match.
            int c = string.CompareOrdinal(a._symbolName, b._symbolName);
            if (c != 0) return c;
            c = string.CompareOrdinal(a._ezTradableValue, b._ezTradableValue);
            if (c != 0) return c;
            c = string.CompareOrdinal(a._haitouRimawari, b._haitouRimawari);
            if (c != 0) return c;
            c = string.CompareOrdinal(a._color, b._color);
            if (c != 0) return c;
            return string.CompareOrdinal(a._symbolCode, b._symbolCode);
        }

        internal static int CompareSymbolsOrdinal(SymbolListItemEx a, SymbolListItemEx b, IComparer comp)
        {
            return CompareSymbolsWithComparer(a, b, comp);
        }

        /// <summary>Hashes the same five fields that Equals compares, last field first.</summary>
        internal static int HashSymbol(SymbolListItemEx x, IEqualityComparer comp)
        {
            // Each step adds one field's hash to the running value shifted left 6 plus the running
            // value shifted right 2 (an arithmetic shift that keeps the sign), then adds a fixed
            // constant. A null field adds 0, so for a null _symbolCode the first step gives
            // -1640531527 + (0 + (0 + 0)) = -1640531527.
            int num = 0;
            num = -1640531527 + ((x._symbolCode?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((x._color?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((x._haitouRimawari?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((x._ezTradableValue?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
            return -1640531527 + ((x._symbolName?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
        }

        /// <summary>Command body of a cell: opens the cell's detail popup; the parameter is ignored.</summary>
        [Serializable]
        internal sealed class CellToDetailCallback : FSharpFunc<object, Unit>
        {
            public SimpleSymbolListCellVM @this;

            internal CellToDetailCallback(SimpleSymbolListCellVM @this) { this.@this = @this; }

            public override Unit Invoke(object parameter)
            {
                this.@this.toSymbolDetail();
                return null;
            }
        }

        /// <summary>Command body of the list: the parameter is the cell to remove.</summary>
        [Serializable]
        internal sealed class CellRemover : FSharpFunc<object, Unit>
        {
            public SimpleSymbolListVM @this;

            internal CellRemover(SimpleSymbolListVM @this) { this.@this = @this; }

            public override Unit Invoke(object parameter)
            {
                // The cast throws InvalidCastException for a parameter that is not a
                // SimpleSymbolListCellVM, so the command must be bound with the cell as its
                // parameter.
                this.@this.remove((SimpleSymbolListCellVM)parameter);
                return null;
            }
        }

        /// <summary>Called by the sheet editor when it is done: rebuilds the list from the edited sheet.</summary>
        [Serializable]
        internal sealed class EditCompleteHandler : FSharpFunc<Tuple<int, string>, Unit>
        {
            public SimpleSymbolListVM @this;

            internal EditCompleteHandler(SimpleSymbolListVM @this) { this.@this = @this; }

            public override Unit Invoke(Tuple<int, string> result)
            {
                // The editor's (int, string) result is not passed on, since editCompF takes no
                // arguments.
                this.@this.editCompF();
                return null;
            }
        }

        /// <summary>One result of SymbolDetailListAll as (ticket, (EzTradableValue, HaitouRimawari)).</summary>
        [Serializable]
        internal sealed class SearchResultParser : FSharpFunc<JToken, Tuple<Ticket, Tuple<string, string>>>
        {
            public SimpleSymbolListVM @this;

            internal SearchResultParser(SimpleSymbolListVM @this) { this.@this = @this; }

            public override Tuple<Ticket, Tuple<string, string>> Invoke(JToken jt)
            {
                // The parser yields a flat triple. Regrouping the two strings into one pair gives
                // the (ticket, pair) shape that a map like ViewModelValueUpdater's Map<Ticket,
                // (string, string)> is built from.
                Tuple<Ticket, string, string> r = JsonParseUtil.parse<Tuple<Ticket, string, string>>(this.@this.searchResItemParserSA, jt);
                return new Tuple<Ticket, Tuple<string, string>>(r.Item1, new Tuple<string, string>(r.Item2, r.Item3));
            }
        }

        /// <summary>Sets both values of a cell whose ticket is in the map; other cells stay as they are.</summary>
        [Serializable]
        internal sealed class ViewModelValueUpdater : FSharpFunc<SimpleSymbolListCellVM, Unit>
        {
            public FSharpMap<Ticket, Tuple<string, string>> map;

            internal ViewModelValueUpdater(FSharpMap<Ticket, Tuple<string, string>> map) { this.map = map; }

            public override Unit Invoke(SimpleSymbolListCellVM cell)
            {
                FSharpOption<Tuple<string, string>> v = MapModule.TryFind<Ticket, Tuple<string, string>>(cell.Ticket, this.map);
                // A cell whose ticket the results lack keeps its old values; otherwise both
                // subjects are set together from the same pair.
                if (v != null)
                {
                    cell._ezTradableValueSub.Value = v.Value.Item1;
                    cell._haitouRimawariSub.Value = v.Value.Item2;
                }
                return null;
            }
        }

        /// <summary>
        /// Forwards a JSON result and the captured sheet to convSAF. The sheet is the one captured
        /// when the closure was built, not one read from the view model when it is invoked.
        /// </summary>
        [Serializable]
        internal sealed class SheetAsyncConverter : FSharpFunc<JToken, Unit>
        {
            public SimpleSymbolListVM @this;
            public SymbolListSheet sheet;

            internal SheetAsyncConverter(SimpleSymbolListVM @this, SymbolListSheet sheet) { this.@this = @this; this.sheet = sheet; }

            public override Unit Invoke(JToken jt)
            {
                this.@this.convSAF(jt, this.sheet);
                return null;
            }
        }

        /// <summary>
        /// Does nothing; it is used where a callback is required but no outcome needs handling, as
        /// in the sheet removal below.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnitHandler : FSharpFunc<Unit, Unit>
        {
            public override Unit Invoke(Unit unitVar) => null;
        }

        /// <summary>
        /// Adds a cell for a sheet item whose ticket the search returned; an item the search did
        /// not return gets no cell.
        /// </summary>
        [Serializable]
        internal sealed class SymbolListItemAdder : FSharpFunc<SymbolListItem, Unit>
        {
            public SimpleSymbolListVM @this;
            public FSharpMap<Ticket, SymbolListItemEx> localMap;

            internal SymbolListItemAdder(SimpleSymbolListVM @this, FSharpMap<Ticket, SymbolListItemEx> localMap) { this.@this = @this; this.localMap = localMap; }

            public override Unit Invoke(SymbolListItem item)
            {
                // Cells are appended in the order the items arrive, and each new cell gets
                // postVMsg, so it posts through the same sink as the list.
                FSharpOption<SymbolListItemEx> ex = MapModule.TryFind<Ticket, SymbolListItemEx>(item.Ticket, this.localMap);
                if (ex != null)
                    ((Collection<SimpleSymbolListCellVM>)this.@this._symbolList).Add(new SimpleSymbolListCellVM(this.@this.postVMsg, item, ex.Value));
                return null;
            }
        }

        /// <summary>
        /// Maps a cell back to the sheet item it was built from.
        /// </summary>
        [Serializable]
        internal sealed class CellOrgItemGetter : FSharpFunc<SimpleSymbolListCellVM, SymbolListItem>
        {
            public override SymbolListItem Invoke(SimpleSymbolListCellVM cell) => cell.OrgItem;
        }

        /// <summary>One quote-poll result (QutPolling: the quote under Symbol: SecurityType, Symbol, Exchange) as (ticket, EzTradableValue).</summary>
        [Serializable]
        internal sealed class SymbolTicketParser : FSharpFunc<JToken, Tuple<Ticket, string>>
        {
            public override Tuple<Ticket, string> Invoke(JToken row)
            {
                // row["Symbol"] and its SecurityType, Symbol and Exchange are read without null
                // checks, so a row missing any of them throws. Only a missing EzTradableValue
                // falls back to an empty string.
                JToken jt = row["Symbol"];
                Ticket ticket = new Ticket(ModelCommonUtil.toSecT(jt["SecurityType"].Value<int>()), jt["Symbol"].Value<string>(), ModelCommonUtil.toEx(jt["Exchange"].Value<int>()));
                return new Tuple<Ticket, string>(ticket, jt["EzTradableValue"]?.ToString() ?? "");
            }
        }

        /// <summary>
        /// Same lookup as ViewModelValueUpdater but for the single quote value; each cell's yield
        /// is left untouched.
        /// </summary>
        [Serializable]
        internal sealed class EzTradableValueUpdater : FSharpFunc<SimpleSymbolListCellVM, Unit>
        {
            public FSharpMap<Ticket, string> map;

            internal EzTradableValueUpdater(FSharpMap<Ticket, string> map) { this.map = map; }

            public override Unit Invoke(SimpleSymbolListCellVM cell)
            {
                FSharpOption<string> v = MapModule.TryFind<Ticket, string>(cell.Ticket, this.map);
                if (v != null)
                    cell._ezTradableValueSub.Value = v.Value;
                return null;
            }
        }

        /// <summary>One condition of the sheet's "_where" filter: the item's symbol.</summary>
        [Serializable]
        internal sealed class SymbolFormatter : FSharpFunc<SymbolListItem, string>
        {
            /// <summary>
            /// The symbol is placed between single quotes as it is, so symbol 1234 gives
            /// Symbol='1234'.
            /// </summary>
            public override string Invoke(SymbolListItem item) => "Symbol='" + item.Symbol + "'";
        }

        /// <summary>
        /// Forwards a JSON result and the captured sheet to convF, in the same way
        /// SheetAsyncConverter forwards to convSAF.
        /// </summary>
        [Serializable]
        internal sealed class SheetConverter : FSharpFunc<JToken, Unit>
        {
            public SimpleSymbolListVM @this;
            public SymbolListSheet sheet;

            internal SheetConverter(SimpleSymbolListVM @this, SymbolListSheet sheet) { this.@this = @this; this.sheet = sheet; }

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt, this.sheet);
                return null;
            }
        }

        /// <summary>
        /// Forwards to convpF with no sheet; it is the only one of the three converters that takes
        /// no sheet.
        /// </summary>
        [Serializable]
        internal sealed class PartialConverter : FSharpFunc<JToken, Unit>
        {
            public SimpleSymbolListVM @this;

            internal PartialConverter(SimpleSymbolListVM @this) { this.@this = @this; }

            public override Unit Invoke(JToken jt)
            {
                this.@this.convpF(jt);
                return null;
            }
        }

        /// <summary>
        /// Pairs each cell with its ticket, the shape needed for the ticket-to-cell map that
        /// CellMapAdder reads.
        /// </summary>
        [Serializable]
        internal sealed class TicketCellPairSelector : FSharpFunc<SimpleSymbolListCellVM, Tuple<Ticket, SimpleSymbolListCellVM>>
        {
            public override Tuple<Ticket, SimpleSymbolListCellVM> Invoke(SimpleSymbolListCellVM cell) => new Tuple<Ticket, SimpleSymbolListCellVM>(cell.Ticket, cell);
        }

        /// <summary>Puts back the existing cell of a sheet item; an item with no cell yet is skipped.</summary>
        [Serializable]
        internal sealed class CellMapAdder : FSharpFunc<SymbolListItem, Unit>
        {
            public SimpleSymbolListVM @this;
            public FSharpMap<Ticket, SimpleSymbolListCellVM> localMap;

            internal CellMapAdder(SimpleSymbolListVM @this, FSharpMap<Ticket, SimpleSymbolListCellVM> localMap) { this.@this = @this; this.localMap = localMap; }

            public override Unit Invoke(SymbolListItem item)
            {
                // Reusing the cell object keeps its current values and bindings, so the list is
                // rebuilt in sheet order from existing cells.
                FSharpOption<SimpleSymbolListCellVM> cell = MapModule.TryFind<Ticket, SimpleSymbolListCellVM>(item.Ticket, this.localMap);
                if (cell != null)
                    ((Collection<SimpleSymbolListCellVM>)this.@this._symbolList).Add(cell.Value);
                return null;
            }
        }

        /// <summary>
        /// The confirmed removal: takes the cell out of the list, removes its symbol from sheet 0
        /// (saved, as the detail's mark removes it) and shows the empty state when nothing is left.
        /// </summary>
        [Serializable]
        internal sealed class CellRemovalSheetUpdater : FSharpFunc<Unit, Unit>
        {
            public SimpleSymbolListVM @this;
            public SimpleSymbolListCellVM cell;

            internal CellRemovalSheetUpdater(SimpleSymbolListVM @this, SimpleSymbolListCellVM cell) { this.@this = @this; this.cell = cell; }

            public override Unit Invoke(Unit unitVar)
            {
                ((Collection<SimpleSymbolListCellVM>)this.@this._symbolList).Remove(this.cell);
                // The cell is already out of the list before the sheet update is requested, and
                // both callbacks passed to SymbolRemove do nothing, so neither outcome changes the
                // list again.
                this.@this._slMgr.SymbolRemove(0, this.cell.OrgItem, new NoOpUnitHandler(), new NoOpUnitHandler());
                // When the last cell goes, the empty message is shown, the list hidden, editing
                // turned off and _canEditViewE raised with null.
                if (this.@this._symbolList.Count == 0)
                {
                    this.@this.setNothingVisible.Invoke(true);
                    this.@this.setListVisible.Invoke(false);
                    this.@this.setCanEditView.Invoke(false);
                    this.@this._canEditViewE.Invoke(null);
                }
                return null;
            }
        }
    }
}
