using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using BookEntry = System.Tuple<int, MELSALIN.Model.RowPrice, decimal>;
using PriceTriple = System.Tuple<Microsoft.FSharp.Core.FSharpOption<decimal>, Microsoft.FSharp.Core.FSharpOption<decimal>, Microsoft.FSharp.Core.FSharpOption<decimal>>;
using DepthBook = System.Tuple<System.Tuple<int, MELSALIN.Model.RowPrice, decimal>[], System.Tuple<int, MELSALIN.Model.RowPrice, decimal>[],
    Microsoft.FSharp.Core.FSharpOption<decimal>, Microsoft.FSharp.Core.FSharpOption<decimal>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<decimal>>,
    Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<decimal>>, string, System.Tuple<string>>;
using Side = MELSALIN.Model.BaseDef.Side;
using Ordering = MELSALIN.Model.CommonType.Ordering;
using SymbolInfo = MELSALIN.Model.CommonType.SymbolInfo;
using ExchangeCode = MELSALIN.Model.BaseDef.ExchangeCode;

// The board's helpers (the price ladder rows, the quote parsers' entry points and the structural
// comparison of the board records) that BoardRowsVM, BoardRowVM, BoardUtil, BoardPrices,
// SellBuyQty and CellEvent call.
namespace Trading.Orders
{
    internal static class BoardFunctions
    {
        // ---- quote parsers (entry points of the chains in BoardUtil) ----

        static JsonParseUtil.JsonParser<T> orDefault<T>(JsonParseUtil.JsonParser<T> parser, T fallback)
        {
            return FSharpFunc<JsonParseUtil.JsonParser<T>, T>.InvokeFast(JsonParseUtil.op_LessBarGreater<T>(), parser, fallback);
        }

        /// <summary>The symbol, then its "ExchangeDivisions".</summary>
        internal static JsonParseUtil.JsonParser<Tuple<SymbolInfo, Tuple<string, ExchangeCode>[]>> SymbolInfoParser
            => JsonParseUtil.jparser.Bind(ModelCommonUtil.symbolInfoParser, new BoardUtil.SymbolInfoBoardBinder());

        /// <summary>One depth row: its "Index" (its place in the feed), "Price" and "Qty".</summary>
        internal static JsonParseUtil.JsonParser<BookEntry> IndexedRowPriceParser
            => JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Index", new BoardUtil.JTokenToIntConverter()), new BoardUtil.PriceTupleBinder());

        /// <summary>The depth book, starting with "DepthOfBidPrice" (empty when missing).</summary>
        internal static JsonParseUtil.JsonParser<DepthBook> DepthBookParser
            => JsonParseUtil.jparser.Bind(
                orDefault(JsonParseUtil.parseAt("DepthOfBidPrice", JsonParseUtil.arrayAs(BoardUtil.bookParser)), new BookEntry[0]),
                new BoardUtil.DepthOfAskBinder());

        /// <summary>(price, high, low) of the nested symbol, starting with "Price" (None when missing).</summary>
        internal static JsonParseUtil.JsonParser<PriceTriple> PriceTripleParser
            => JsonParseUtil.jparser.Bind(
                orDefault(JsonParseUtil.atAs("Price", new BoardUtil.NullableDecimalValueConverter(new BoardUtil.JTokenToDecimalValue())), (FSharpOption<decimal>)null),
                new BoardUtil.HighPriceTupleBinder());

        /// <summary>The full board: the depth book, then the prices under "Symbol".</summary>
        internal static JsonParseUtil.JsonParser<BoardPrices> BoardPricesParser
            => JsonParseUtil.jparser.Bind(BoardUtil.FullBoardParser, new BoardUtil.BoardPricesSymbolBinder());

        /// <summary>The board from one flat object, starting with "Price" (None when missing).</summary>
        internal static JsonParseUtil.JsonParser<BoardPrices> SinglePriceBoardParser
            => JsonParseUtil.jparser.Bind(
                orDefault(JsonParseUtil.atAs("Price", new BoardUtil.NullableDecimalPlainConverter(new BoardUtil.JTokenToDecimalPlain())), (FSharpOption<decimal>)null),
                new BoardUtil.HighPriceBoardBinder());

        // ---- rows ----

        static FSharpFunc<CellEvent, Unit> cellEvtF(BoardRowsVM rows)
        {
            return FSharpFunc<CellEvent, Unit>.FromConverter(e => { rows._cellEvt.Trigger(e); return null; });
        }

        /// <summary>A row appended after the existing ones: the index counts from 1 past them.</summary>
        internal static BoardRowVM CreateBoardRow(BoardRowsVM rows, int index)
        {
            return new BoardRowVM(rows._decScale, cellEvtF(rows), rows._vmCol.Count + index - 1, RowPrice.RPNone, null);
        }

        /// <summary>
        /// Puts each price (and its side) on the row at the same place; rows past the prices keep
        /// theirs.
        /// </summary>
        internal static void ApplyRowPrices(bool blink, Tuple<RowPrice, FSharpOption<Side>>[] pArr, BoardRowVM[] rows)
        {
            int n = Math.Min(pArr.Length, rows.Length);
            for (int i = 0; i < n; i++)
            {
                rows[i].SetPrice(blink, pArr[i].Item1);
                rows[i].SideOpt = pArr[i].Item2;
            }
        }

        /// <summary>The place in the collection of the row at price p.</summary>
        internal static FSharpOption<int> FindRowIndex(BoardRowsVM rows, RowPrice p)
        {
            for (int i = 0; i < rows._vmCol.Count; i++)
            {
                if (rows._vmCol[i].Price.Equals(p))
                    return FSharpOption<int>.Some(i);
            }
            return null;
        }

        /// <summary>
        /// Each level's price goes through find; levels of old that new lacks get quantity 0 (the
        /// zero of the quantity type), then new's quantities are written, so a price in both ends
        /// with its new quantity.
        /// </summary>
        internal static void SyncPriceLevels<TIdx, TPrice, TQty, TIdx2, TRow>(FSharpList<Tuple<TIdx, TPrice, TQty>> olds, FSharpList<Tuple<TIdx2, TPrice, TQty>> news,
            FSharpFunc<TPrice, FSharpOption<TRow>> find, FSharpFunc<TQty, FSharpFunc<TRow, Unit>> setF)
        {
            var newPrices = new HashSet<TPrice>();
            foreach (var n in news)
                newPrices.Add(n.Item2);
            foreach (var o in olds)
            {
                if (!newPrices.Contains(o.Item2))
                    OptionModule.Iterate(setF.Invoke(default(TQty)), find.Invoke(o.Item2));
            }
            foreach (var n in news)
                OptionModule.Iterate(setF.Invoke(n.Item3), find.Invoke(n.Item2));
        }

        /// <summary>
        /// Walks the rows in order with the orders grouped by price; step sets a row's quantity
        /// and gives back the groups still to be placed.
        /// </summary>
        internal static void FoldGroupedOrders<TRow>(FSharpList<TRow> rows, FSharpMap<RowPrice, GroupedOrds> map,
            FSharpFunc<FSharpMap<RowPrice, GroupedOrds>, FSharpFunc<TRow, FSharpMap<RowPrice, GroupedOrds>>> step)
        {
            ListModule.Fold(step, map, rows);
        }

        /// <summary>Each (price, quantity) through setF on the row at that price, if there is one.</summary>
        internal static void SetRowPrices(BoardRowsVM rows, FSharpFunc<decimal, FSharpFunc<BoardRowVM, Unit>> setF, Tuple<RowPrice, decimal>[] qtys)
        {
            foreach (var pq in qtys)
                rows.ifRow(setF.Invoke(pq.Item2), pq.Item1);
        }

        [Serializable]
        internal sealed class PriceRowPairer : FSharpFunc<BoardRowVM, Tuple<RowPrice, BoardRowVM>>
        {
            public override Tuple<RowPrice, BoardRowVM> Invoke(BoardRowVM vm) => new Tuple<RowPrice, BoardRowVM>(vm.Price, vm);
        }

        [Serializable]
        internal sealed class VmCollectionProvider : FSharpFunc<Unit, IEnumerable<BoardRowVM>>
        {
            public BoardRowsVM @this;
            internal VmCollectionProvider(BoardRowsVM @this) { this.@this = @this; }
            public override IEnumerable<BoardRowVM> Invoke(Unit unitVar) => this.@this._vmCol;
        }

        /// <summary>A part-view row: its place, price and side.</summary>
        [Serializable]
        internal sealed class BoardRowFactory : OptimizedClosures.FSharpFunc<int, Tuple<RowPrice, FSharpOption<Side>>, BoardRowVM>
        {
            public BoardRowsVM @this;
            internal BoardRowFactory(BoardRowsVM @this) { this.@this = @this; }
            public override BoardRowVM Invoke(int i, Tuple<RowPrice, FSharpOption<Side>> ps)
                => new BoardRowVM(this.@this._decScale, cellEvtF(this.@this), i, ps.Item1, ps.Item2);
        }

        /// <summary>A full-view row: its place and its limit price, on no side.</summary>
        [Serializable]
        internal sealed class BoardRowFromPriceFactory : OptimizedClosures.FSharpFunc<int, decimal, BoardRowVM>
        {
            public BoardRowsVM @this;
            internal BoardRowFromPriceFactory(BoardRowsVM @this) { this.@this = @this; }
            public override BoardRowVM Invoke(int i, decimal price)
                => new BoardRowVM(this.@this._decScale, cellEvtF(this.@this), i, RowPrice.NewRPSasi(price), null);
        }

        /// <summary>
        /// The first row of rows at price p; with eachSideOnly, only a row of the given side.
        /// </summary>
        static FSharpOption<BoardRowVM> findInRows(bool eachSideOnly, Side side, FSharpList<BoardRowVM> rows, RowPrice p)
        {
            foreach (var row in rows)
            {
                if (row.Price.Equals(p) && (!eachSideOnly || (row.SideOpt != null && row.SideOpt.Value == side)))
                    return FSharpOption<BoardRowVM>.Some(row);
            }
            return null;
        }

        [Serializable]
        internal sealed class SideListRowFinder : OptimizedClosures.FSharpFunc<Side, FSharpList<BoardRowVM>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>>
        {
            public bool eachSideOnlyIfPart;
            internal SideListRowFinder(bool eachSideOnlyIfPart) { this.eachSideOnlyIfPart = eachSideOnlyIfPart; }
            public override FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> Invoke(Side side, FSharpList<BoardRowVM> rows)
            {
                bool each = this.eachSideOnlyIfPart;
                return FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>.FromConverter(p => findInRows(each, side, rows, p));
            }
        }

        [Serializable]
        internal sealed class SideSeqRowFinder : OptimizedClosures.FSharpFunc<Side, FSharpList<BoardRowVM>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>>
        {
            public bool eachSideOnlyIfPart;
            internal SideSeqRowFinder(bool eachSideOnlyIfPart) { this.eachSideOnlyIfPart = eachSideOnlyIfPart; }
            public override FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> Invoke(Side side, FSharpList<BoardRowVM> rows)
            {
                bool each = this.eachSideOnlyIfPart;
                return FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>.FromConverter(p => findInRows(each, side, rows, p));
            }
        }

        [Serializable]
        internal sealed class PriceMapLookup : FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>
        {
            public BoardRowsVM @this;
            internal PriceMapLookup(BoardRowsVM @this) { this.@this = @this; }
            public override FSharpOption<BoardRowVM> Invoke(RowPrice p) => MapModule.TryFind(p, this.@this._priceToRowMap);
        }

        /// <summary>A limit price: f on the row found at it, None when there is none.</summary>
        [Serializable]
        internal sealed class OptionBinder<b, a> : FSharpFunc<decimal, FSharpOption<b>>
        {
            public FSharpFunc<RowPrice, FSharpOption<a>> findF;
            public FSharpFunc<a, b> f;
            internal OptionBinder(FSharpFunc<RowPrice, FSharpOption<a>> findF, FSharpFunc<a, b> f) { this.findF = findF; this.f = f; }
            public override FSharpOption<b> Invoke(decimal price) => OptionModule.Map(this.f, this.findF.Invoke(RowPrice.NewRPSasi(price)));
        }

        [Serializable]
        internal sealed class SellThenBuyFinder : FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>
        {
            public FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> sellFind;
            public FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> buyFind;
            internal SellThenBuyFinder(FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> sellFind, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> buyFind) { this.sellFind = sellFind; this.buyFind = buyFind; }
            public override FSharpOption<BoardRowVM> Invoke(RowPrice p) => this.sellFind.Invoke(p) ?? this.buyFind.Invoke(p);
        }

        [Serializable]
        internal sealed class CurrentFlagSetter : FSharpFunc<BoardRowVM, Unit>
        {
            public bool b;
            internal CurrentFlagSetter(bool b) { this.b = b; }
            public override Unit Invoke(BoardRowVM vm) { vm.IsCurrent = this.b; return null; }
        }

        [Serializable]
        internal sealed class HighFlagSetter : FSharpFunc<BoardRowVM, Unit>
        {
            public bool b;
            internal HighFlagSetter(bool b) { this.b = b; }
            public override Unit Invoke(BoardRowVM vm) { vm.IsHigh = this.b; return null; }
        }

        [Serializable]
        internal sealed class LowFlagSetter : FSharpFunc<BoardRowVM, Unit>
        {
            public bool b;
            internal LowFlagSetter(bool b) { this.b = b; }
            public override Unit Invoke(BoardRowVM vm) { vm.IsLow = this.b; return null; }
        }

        /// <summary>
        /// The best bid row: marked as best bid (b) or unmarked, with the bid quote flag when the
        /// board shows flags.
        /// </summary>
        [Serializable]
        internal sealed class BidStateUpdater : FSharpFunc<BoardRowVM, Unit>
        {
            public BoardRowsVM @this;
            public BoardPrices bp;
            public bool b;
            internal BidStateUpdater(BoardRowsVM @this, BoardPrices bp, bool b) { this.@this = @this; this.bp = bp; this.b = b; }
            public override Unit Invoke(BoardRowVM vm)
            {
                vm.BestBidAsk = this.b ? BestBidOrAsk.BBABid : BestBidOrAsk.BBANone;
                if (this.@this.useBAFlag)
                    vm.BidFlag = this.b ? this.bp.buyQFlagValue : "";
                return null;
            }
        }

        /// <summary>The best ask row, as BidStateUpdater does for the bid.</summary>
        [Serializable]
        internal sealed class AskStateUpdater : FSharpFunc<BoardRowVM, Unit>
        {
            public BoardRowsVM @this;
            public BoardPrices bp;
            public bool b;
            internal AskStateUpdater(BoardRowsVM @this, BoardPrices bp, bool b) { this.@this = @this; this.bp = bp; this.b = b; }
            public override Unit Invoke(BoardRowVM vm)
            {
                vm.BestBidAsk = this.b ? BestBidOrAsk.BBAAsk : BestBidOrAsk.BBANone;
                if (this.@this.useBAFlag)
                    vm.AskFlag = this.b ? this.bp.sellQFlagValue : "";
                return null;
            }
        }

        [Serializable]
        internal sealed class SellQtySetter : FSharpFunc<BoardRowVM, Unit>
        {
            public bool blink;
            public decimal qty;
            internal SellQtySetter(bool blink, decimal qty) { this.blink = blink; this.qty = qty; }
            public override Unit Invoke(BoardRowVM vm) { vm.SetSellQty(this.blink, this.qty); return null; }
        }

        [Serializable]
        internal sealed class BuyQtySetter : FSharpFunc<BoardRowVM, Unit>
        {
            public bool blink;
            public decimal qty;
            internal BuyQtySetter(bool blink, decimal qty) { this.blink = blink; this.qty = qty; }
            public override Unit Invoke(BoardRowVM vm) { vm.SetBuyQty(this.blink, this.qty); return null; }
        }

        /// <summary>The market-order row: market buy quantity on the buy side, market sell on the sell side.</summary>
        [Serializable]
        internal sealed class BoardPricesQtySetter : FSharpFunc<BoardRowVM, Unit>
        {
            public bool blink;
            public BoardPrices bp;
            internal BoardPricesQtySetter(bool blink, BoardPrices bp) { this.blink = blink; this.bp = bp; }
            public override Unit Invoke(BoardRowVM vm)
            {
                vm.SetBuyQty(this.blink, BoardUtil.optQ(this.bp.nariBuyOptValue));
                vm.SetSellQty(this.blink, BoardUtil.optQ(this.bp.nariSellOptValue));
                return null;
            }
        }

        /// <summary>(price, buy quantity, sell quantity, side) of a sell level: the quantity on the sell side.</summary>
        [Serializable]
        internal sealed class SellSideTupleMapper : FSharpFunc<BookEntry, Tuple<RowPrice, decimal, decimal, Side>>
        {
            public override Tuple<RowPrice, decimal, decimal, Side> Invoke(BookEntry e) => new Tuple<RowPrice, decimal, decimal, Side>(e.Item2, 0m, e.Item3, Side.Sell);
        }

        [Serializable]
        internal sealed class BuySideTupleMapper : FSharpFunc<BookEntry, Tuple<RowPrice, decimal, decimal, Side>>
        {
            public override Tuple<RowPrice, decimal, decimal, Side> Invoke(BookEntry e) => new Tuple<RowPrice, decimal, decimal, Side>(e.Item2, e.Item3, 0m, Side.Buy);
        }

        /// <summary>Numbers a level by its place: (place, price, buy quantity, sell quantity).</summary>
        [Serializable]
        internal sealed class QuadrupleBuilder : OptimizedClosures.FSharpFunc<int, Tuple<RowPrice, decimal, decimal, Side>, Tuple<int, RowPrice, decimal, decimal>>
        {
            public override Tuple<int, RowPrice, decimal, decimal> Invoke(int i, Tuple<RowPrice, decimal, decimal, Side> t)
                => new Tuple<int, RowPrice, decimal, decimal>(i, t.Item1, t.Item2, t.Item3);
        }

        /// <summary>
        /// Both quantities on the row at the level's place; the over row, when the board shows
        /// one, comes first (toPartRowPrices), so the levels start one row down.
        /// </summary>
        [Serializable]
        internal sealed class RowQtyUpdater : FSharpFunc<Tuple<int, RowPrice, decimal, decimal>, Unit>
        {
            public BoardRowsVM @this;
            public bool blink;
            internal RowQtyUpdater(BoardRowsVM @this, bool blink) { this.@this = @this; this.blink = blink; }
            public override Unit Invoke(Tuple<int, RowPrice, decimal, decimal> t)
            {
                int i = t.Item1 + (this.@this.useOverUnder ? 1 : 0);
                if (i < this.@this._vmCol.Count)
                {
                    BoardRowVM vm = this.@this._vmCol[i];
                    vm.SetBuyQty(this.blink, t.Item3);
                    vm.SetSellQty(this.blink, t.Item4);
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class SellQtyRowSetter : OptimizedClosures.FSharpFunc<decimal, BoardRowVM, Unit>
        {
            public bool blink;
            internal SellQtyRowSetter(bool blink) { this.blink = blink; }
            public override Unit Invoke(decimal q, BoardRowVM vm) { vm.SetSellQty(this.blink, q); return null; }
        }

        [Serializable]
        internal sealed class BuyQtyRowSetter : OptimizedClosures.FSharpFunc<decimal, BoardRowVM, Unit>
        {
            public bool blink;
            internal BuyQtyRowSetter(bool blink) { this.blink = blink; }
            public override Unit Invoke(decimal q, BoardRowVM vm) { vm.SetBuyQty(this.blink, q); return null; }
        }

        [Serializable]
        internal sealed class SellOrderQtySetter : OptimizedClosures.FSharpFunc<decimal, BoardRowVM, Unit>
        {
            public bool blink;
            internal SellOrderQtySetter(bool blink) { this.blink = blink; }
            public override Unit Invoke(decimal q, BoardRowVM vm) { vm.SetSellOrderQty(this.blink, q); return null; }
        }

        [Serializable]
        internal sealed class BuyOrderQtySetter : OptimizedClosures.FSharpFunc<decimal, BoardRowVM, Unit>
        {
            public bool blink;
            internal BuyOrderQtySetter(bool blink) { this.blink = blink; }
            public override Unit Invoke(decimal q, BoardRowVM vm) { vm.SetBuyOrderQty(this.blink, q); return null; }
        }

        /// <summary>
        /// One step of the walk: the row gets the total of the orders at its price (0 when none)
        /// and that price leaves the groups, so a price is filled on the first row that has it.
        /// </summary>
        static FSharpMap<RowPrice, GroupedOrds> placeOrders(FSharpMap<RowPrice, GroupedOrds> map, BoardRowVM vm, Action<decimal> set)
        {
            FSharpOption<GroupedOrds> g = MapModule.TryFind(vm.Price, map);
            set(g != null ? g.Value.qtySumValue : 0m);
            return g != null ? map.Remove(vm.Price) : map;
        }

        [Serializable]
        internal sealed class SellOrderRowSetter : OptimizedClosures.FSharpFunc<FSharpMap<RowPrice, GroupedOrds>, BoardRowVM, FSharpMap<RowPrice, GroupedOrds>>
        {
            public bool blink;
            internal SellOrderRowSetter(bool blink) { this.blink = blink; }
            public override FSharpMap<RowPrice, GroupedOrds> Invoke(FSharpMap<RowPrice, GroupedOrds> map, BoardRowVM vm)
                => placeOrders(map, vm, q => vm.SetSellOrderQty(this.blink, q));
        }

        [Serializable]
        internal sealed class BuyOrderRowSetter : OptimizedClosures.FSharpFunc<FSharpMap<RowPrice, GroupedOrds>, BoardRowVM, FSharpMap<RowPrice, GroupedOrds>>
        {
            public bool blink;
            internal BuyOrderRowSetter(bool blink) { this.blink = blink; }
            public override FSharpMap<RowPrice, GroupedOrds> Invoke(FSharpMap<RowPrice, GroupedOrds> map, BoardRowVM vm)
                => placeOrders(map, vm, q => vm.SetBuyOrderQty(this.blink, q));
        }

        [Serializable]
        internal sealed class GroupedOrdNotInSet : FSharpFunc<GroupedOrds, bool>
        {
            public FSharpSet<RowPrice> prices;
            internal GroupedOrdNotInSet(FSharpSet<RowPrice> prices) { this.prices = prices; }
            public override bool Invoke(GroupedOrds g) => !this.prices.Contains(g.priceValue);
        }

        [Serializable]
        internal sealed class BuySideOrderingFilter : FSharpFunc<Ordering, bool>
        {
            public override bool Invoke(Ordering o) => o.side == Side.Buy;
        }

        /// <summary>
        /// Sets a quantity's text: blank for the values in es (0 for the quantities), else the
        /// quantity in v with group separators.
        /// </summary>
        [Serializable]
        internal sealed class PriceStrSetter<T> : FSharpFunc<T, Unit>
        {
            public FSharpRef<decimal> v;
            public T[] es;
            public FSharpFunc<string, Unit> setS;
            internal PriceStrSetter(FSharpRef<decimal> v, T[] es, FSharpFunc<string, Unit> setS) { this.v = v; this.es = es; this.setS = setS; }
            public override Unit Invoke(T x)
            {
                return this.setS.Invoke(Array.IndexOf(this.es, x) >= 0 ? "" : ModelCommonUtil.priceStr(0, this.v.contents));
            }
        }

        /// <summary>Turns on the background of the tapped cell kind and off the others.</summary>
        [Serializable]
        internal sealed class CellEqualityCheck : FSharpFunc<Tuple<BoardCellBk, FSharpFunc<bool, Unit>>, Unit>
        {
            public BoardCellBk v;
            internal CellEqualityCheck(BoardCellBk v) { this.v = v; }
            public override Unit Invoke(Tuple<BoardCellBk, FSharpFunc<bool, Unit>> kf) => kf.Item2.Invoke(kf.Item1 == this.v);
        }

        // ---- structural comparison of the board records ----

        static int hashStep(int acc, int h) => -1640531527 + (h + ((acc << 6) + (acc >> 2)));

        /// <summary>All eleven fields of BoardPrices, through comp.</summary>
        internal static int HashBoardPrices(IEqualityComparer comp, BoardPrices bp, Unit unitVar)
        {
            object[] fields = { bp.buysValue, bp.sellsValue, bp.curOptValue, bp.highOptValue, bp.lowOptValue, bp.nariBuyOptValue, bp.nariSellOptValue, bp.overOptValue, bp.underOptValue, bp.buyQFlagValue, bp.sellQFlagValue };
            int acc = 0;
            for (int i = fields.Length - 1; i >= 0; i--)
                acc = hashStep(acc, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, fields[i]));
            return acc;
        }

        static object[] restOf(BoardPrices bp) => new object[] { bp.curOptValue, bp.highOptValue, bp.lowOptValue, bp.nariBuyOptValue, bp.nariSellOptValue, bp.overOptValue, bp.underOptValue, bp.buyQFlagValue, bp.sellQFlagValue };

        /// <summary>The fields after Buys and Sells, through comp.</summary>
        internal static bool BoardPricesEquals(BoardPrices a, BoardPrices b, IEqualityComparer comp, Unit unitVar)
        {
            object[] x = restOf(a), y = restOf(b);
            for (int i = 0; i < x.Length; i++)
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x[i], y[i]))
                    return false;
            return true;
        }

        /// <summary>Sells and the fields after it, with ER equality (NaN equal to itself).</summary>
        internal static bool BoardPricesStructEquals(BoardPrices a, BoardPrices b, Unit unitVar)
        {
            if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(a.sellsValue, b.sellsValue))
                return false;
            object[] x = restOf(a), y = restOf(b);
            for (int i = 0; i < x.Length; i++)
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(x[i], y[i]))
                    return false;
            return true;
        }

        static int compareRest(IComparer comp, BoardPrices a, BoardPrices b, int sellsCompared)
        {
            if (sellsCompared > 0)
                return sellsCompared;
            object[] x = restOf(a), y = restOf(b);
            for (int i = 0; i < x.Length; i++)
            {
                int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x[i], y[i]);
                if (c != 0)
                    return c;
            }
            return 0;
        }

        /// <summary>The Sells result (non-negative) decides when nonzero, then the later fields in order.</summary>
        internal static int CompareBoardPricesFrom(BoardPrices a, BoardPrices b, int sellsCompared, Unit unitVar)
            => compareRest(LanguagePrimitives.GenericComparer, a, b, sellsCompared);

        internal static int CompareBoardPricesWithFrom(IComparer comp, BoardPrices a, BoardPrices b, int sellsCompared, Unit unitVar)
            => compareRest(comp, a, b, sellsCompared);

        static int compareSellBuyQty(IComparer comp, SellBuyQty a, SellBuyQty b)
        {
            if (b == null)
                return 1;
            int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.price, b.price);
            if (c != 0)
                return c;
            c = ((int)a.side).CompareTo((int)b.side);
            if (c != 0)
                return c;
            return a.qty.CompareTo(b.qty);
        }

        /// <summary>Price, then side, then quantity; a null other sorts first.</summary>
        internal static int CompareSellBuyQty(SellBuyQty a, SellBuyQty b, Unit unitVar)
            => compareSellBuyQty(LanguagePrimitives.GenericComparer, a, b);

        internal static int CompareSellBuyQtyWith(IComparer comp, SellBuyQty a, object obj, SellBuyQty b, Unit unitVar)
            => compareSellBuyQty(comp, a, obj == null ? null : b);

        static Tuple<BoardRowVM, object> cellFields(CellEvent e)
        {
            switch (e.Tag)
            {
                case 0: { var t = (CellEvent.SideTap)e; return new Tuple<BoardRowVM, object>(t._vm, t._sb); }
                case 1: { var t = (CellEvent.SideOrderTap)e; return new Tuple<BoardRowVM, object>(t._vm, t._sb); }
                case 2: return new Tuple<BoardRowVM, object>(((CellEvent.PriceTap)e)._vm, null);
                default: return new Tuple<BoardRowVM, object>(((CellEvent.PriceDblTap)e)._vm, null);
            }
        }

        /// <summary>The case, its row and (for the side taps) its side.</summary>
        internal static int HashCellEvent(IEqualityComparer comp, CellEvent e, Unit unitVar)
        {
            var f = cellFields(e);
            int acc = 0;
            if (f.Item2 != null)
                acc = hashStep(acc, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f.Item2));
            acc = hashStep(acc, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f.Item1));
            return hashStep(acc, e.Tag);
        }

        /// <summary>Same case, same row and (for the side taps) same side.</summary>
        internal static bool CellEventEquals(CellEvent e, object obj, IEqualityComparer comp, Unit unitVar)
        {
            CellEvent o = obj as CellEvent;
            if (o == null || o.Tag != e.Tag)
                return false;
            var x = cellFields(e);
            var y = cellFields(o);
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x.Item1, y.Item1)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x.Item2, y.Item2);
        }
    }
}
