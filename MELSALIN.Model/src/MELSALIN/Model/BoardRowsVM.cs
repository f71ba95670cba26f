/*
 * Keeps an observable ladder of price rows for an order board, plus a separate Nari row, and
 * updates it from parsed price snapshots and from the user's orders. Price JSON enters through
 * ProcPrice or ProcPriceFsa and is parsed into BoardPrices. That snapshot then drives setBP for
 * quantities, setNariOU for the Nari, OVER and UNDER rows, and setAttr for the flag marks. Orders
 * enter through SetOrds, are split by side and grouped, and are written by setGrpOrds. Part rows
 * are rebuilt from each snapshot and written by position, while Full rows come from the prices
 * given to SetULPrices and are matched by price. The last snapshot and last grouped orders are
 * kept so that reset can replay them after a mode switch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Trading.Orders;


namespace MELSALIN.Model
{
	[Serializable]
	public class BoardRowsVM : MELSALIN.Model.Core.ViewModelBase { 
		internal bool useOverUnder;
		internal bool useBAFlag;
		/// <summary>
		/// A reference cell to this instance, filled right after it is created in the constructor.
		/// setRowVMs raises its property change through this cell, and CheckThis fails if the cell
		/// is still empty.
		/// </summary>
		internal FSharpRef<BoardRowsVM> @this;
		internal BoardMode _mode;
		internal decimal[] _ulPrices;
		internal bool _isNormal;
		internal int _decScale;
		internal FSharpEvent<OrderFullBoardMessage> _msgEvt;
		internal FSharpEvent<CellEvent> _cellEvt;
		internal FSharpEvent<BoardMode> _modeEvt;
		internal BoardRowVM _nariRowVM;
		internal ObservableCollection<BoardRowVM> _vmCol;
		/// <summary>
		/// Maps each row's price to its row and also holds the Nari row under RPNari. ifRow and the
		/// non-Part finders look rows up here, so the map must be rebuilt by setPriceMapFromVMCol
		/// whenever the rows or their prices change.
		/// </summary>
		internal FSharpMap<RowPrice, BoardRowVM> _priceToRowMap;
		/// <summary>
		/// _lastBP, _lastBuyOrds and _lastSellOrds hold the latest applied snapshot and grouped
		/// orders. New data is compared against them, and reset replays them onto rebuilt rows.
		/// </summary>
		internal BoardPrices _lastBP;
		internal GroupedOrds[] _lastBuyOrds;
		internal GroupedOrds[] _lastSellOrds;
		internal MELSALIN.Common.CommonUtil.Subject<bool> _pullRefreshingSub;
		internal FSharpEvent<Unit> _pullRefreshEvt;
		internal ICommand _pullRefreshCmd;
		/// <summary>
		/// Stays 0 until the constructor's last line sets it to 1. Every public member checks it
		/// and fails through FailInit if called before then, for example from a base constructor.
		/// </summary>
		internal int initState;

		/// <summary>
		/// The ladder of a board in mode, with OVER/UNDER rows (useOverUnder) and the bid/ask quote
		/// flags (useBAFlag); it starts empty, with the market-order row apart from the others.
		/// </summary>
		public BoardRowsVM(bool useOverUnder, bool useBAFlag, BoardMode mode) {
			// The cell is created empty and then pointed at this instance before any other field
			// is set.
			this.@this = new FSharpRef<BoardRowsVM>(null);
			this.@this.contents = this;
			this.useOverUnder = useOverUnder;
			this.useBAFlag = useBAFlag;
			this._mode = mode;
			this._ulPrices = new decimal[0];
			this._isNormal = true;
			this._decScale = 0;
			this._msgEvt = new FSharpEvent<OrderFullBoardMessage>();
			this._cellEvt = new FSharpEvent<CellEvent>();
			this._modeEvt = new FSharpEvent<BoardMode>();
			// The Nari row forwards its cell events into _cellEvt, so CellEvt subscribers also
			// receive events raised by that row.
			this._nariRowVM = new BoardRowVM(0, FSharpFunc<CellEvent, Unit>.FromConverter(e => { this._cellEvt.Trigger(e); return null; }), 0, RowPrice.RPNari, null);
			this._vmCol = new ObservableCollection<BoardRowVM>();
			this._lastBP = BoardPrices.Empty;
			this._lastBuyOrds = new GroupedOrds[0];
			this._lastSellOrds = new GroupedOrds[0];
			this._pullRefreshingSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
			this._pullRefreshEvt = new FSharpEvent<Unit>();
			// The command ignores its parameter and only raises PullRefreshEvt; the actual refresh
			// is left to whoever subscribes to that event.
			this._pullRefreshCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => { this._pullRefreshEvt.Trigger(null); return null; }));
			// The collection is still empty here, so the map starts out holding only the Nari row.
			this.setPriceMapFromVMCol();
			this.initState = 1;
		}

		/// <summary>
		/// Each public member from here on repeats the initState check, then forwards to a
		/// lowercase internal method or to a backing field.
		/// </summary>
		public event FSharpHandler<OrderFullBoardMessage> MessageEvt {
			add {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				this._msgEvt.Publish.AddHandler(value);
			}
			remove {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				this._msgEvt.Publish.RemoveHandler(value);
			}
		}
		public IEvent<FSharpHandler<CellEvent>, CellEvent> CellEvt {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._cellEvt.Publish;
			}
		}
		public IEvent<FSharpHandler<BoardMode>, BoardMode> ModeEvt {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._modeEvt.Publish;
			}
		}
		public MELSALIN.Common.CommonUtil.Subject<bool> PullRefreshingSub {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._pullRefreshingSub;
			}
		}
		public ICommand PullRefreshCmd {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._pullRefreshCmd;
			}
		}
		public IEvent<FSharpHandler<Unit>, Unit> PullRefreshEvt {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._pullRefreshEvt.Publish;
			}
		}
		public int DecScale {
			set {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				this._decScale = value;
			}
		}
		public void ProcPrice(Newtonsoft.Json.Linq.JToken jt) {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			this.procPrice(jt);
		}
		public void ProcPriceFsa(Newtonsoft.Json.Linq.JToken jt) {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			this.procPriceFsa(jt);
		}
		public void SetOrds(MELSALIN.Model.CommonType.Ordering[] ords) {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			this.setOrds(ords);
		}
		public void JumpToCurrent(bool b) {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			this.jumpToCurrent(b);
		}
		public BoardRowVM NariRowVM {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._nariRowVM;
			}
		}
		public ObservableCollection<MELSALIN.Model.BoardRowVM> Collection {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._vmCol;
			}
		}
		public FSharpOption<MELSALIN.Model.BoardRowVM> FindRowVMByPrice(MELSALIN.Model.BaseDef.Side side, RowPrice rowPrice) {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			return this.findRowVMByPrice(side, rowPrice);
		}
		public void ModeChange() {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			this.modeChange();
		}
		/// <summary>
		/// Write-only. setBP takes the Part-mode path only while this is true; with it false, Part
		/// mode updates quantities by price lookup the same way Full mode does.
		/// </summary>
		public bool IsNormal {
			set {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				this._isNormal = value;
			}
		}
		public void ResetPriceQtyIfPart() {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			this.resetPriceQtyIfPart();
		}
		public void SetULPrices(decimal[] ulPrices) {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			this.setULPrices(ulPrices);
		}
		/// <summary>
		/// Setting Mode always rebuilds every row and raises ModeEvt, even when the new value
		/// equals the current one.
		/// </summary>
		public global::MELSALIN.Model.BoardMode Mode {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._mode;
			}
			set {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				this.setMode(value);
			}
		}
		public GroupedOrds[] LastBuyOrds {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._lastBuyOrds;
			}
		}
		public GroupedOrds[] LastSellOrds {
			get {
				if (this.initState < 1) {
					LanguagePrimitives.IntrinsicFunctions.FailInit();
				}
				return this._lastSellOrds;
			}
		}
		/// <summary>
		/// Replaces _vmCol with a new collection holding the same row objects in the same order,
		/// then raises Collection changed so bound views re-read it. The map is not rebuilt,
		/// because the rows and their prices are unchanged.
		/// </summary>
		public void ResetCollection() {
			if (this.initState < 1) {
				LanguagePrimitives.IntrinsicFunctions.FailInit();
			}
			ObservableCollection<BoardRowVM> value = new ObservableCollection<MELSALIN.Model.BoardRowVM>(ArrayModule.OfSeq<BoardRowVM>(this._vmCol));
			this._vmCol = value;
			this.RaisePropertyChanged("Collection");
		}
		/// <summary>
		/// Builds the map from the price/row pair of every row and then adds the Nari row. With
		/// duplicate keys the later entry wins, so the Nari row always holds RPNari.
		/// </summary>
		internal void setPriceMapFromVMCol() {
			RowPrice nariPrice = RowPrice.RPNari;
			BoardRowVM nariRow = this._nariRowVM;
			ObservableCollection<BoardRowVM> vmCol = this._vmCol;
			this._priceToRowMap = MapModule.OfSeq<RowPrice, BoardRowVM>(SeqModule.Map<BoardRowVM, Tuple<RowPrice, BoardRowVM>>(new BoardFunctions.PriceRowPairer(), vmCol)).Add(nariPrice, nariRow);
		}
		/// <summary>
		/// Swaps in a whole new collection, rebuilds the map to match it, and raises Collection
		/// changed so views stop showing the old collection.
		/// </summary>
		internal void setRowVMs(BoardRowVM[] vms) {
			ObservableCollection<BoardRowVM> value = new ObservableCollection<MELSALIN.Model.BoardRowVM>(vms);
			this._vmCol = value;
			this.setPriceMapFromVMCol();
			LanguagePrimitives.IntrinsicFunctions.CheckThis<BoardRowsVM>(this.@this.contents).RaisePropertyChanged("Collection");
		}
		/// <summary>
		/// Fits the Part rows to the row prices toPartRowPrices derives from bp. If the counts
		/// match, prices are applied to the existing row objects and only the map is rebuilt.
		/// Otherwise length - count rows are appended: 10 rows and 12 prices give indexes 1 and 2,
		/// so two new rows go after the existing ten. If there are fewer prices than rows, the
		/// range is empty and no row is added or removed.
		/// </summary>
		internal void adjustPartRows(bool blink, BoardPrices bp) {
			Tuple<RowPrice, FSharpOption<MELSALIN.Model.BaseDef.Side>>[] pArr = BoardUtil.toPartRowPrices(this.useOverUnder, bp);
			int count = this._vmCol.Count;
			int length = pArr.Length;
			if (count == length) {
				ObservableCollection<BoardRowVM> vmCol = new ObservableCollection<BoardRowVM>(this._vmCol);
				BoardFunctions.ApplyRowPrices(blink, pArr, ArrayModule.OfSeq<BoardRowVM>(vmCol));
				this.setPriceMapFromVMCol();
			} else {
				int[] indexes = SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, length - count)));
				BoardRowVM[] newRows = new BoardRowVM[indexes.Length];
				for (int i = 0; i < newRows.Length; i++) {
					newRows[i] = BoardFunctions.CreateBoardRow(this, indexes[i]);
				}
				// The existing rows come from a delayed sequence, so they are enumerated when the
				// array is built, before setRowVMs replaces _vmCol.
				BoardRowVM[] rows = ArrayModule.OfSeq<BoardRowVM>(SeqModule.Concat<IEnumerable<BoardRowVM>, BoardRowVM>(FSharpList<IEnumerable<BoardRowVM>>.Cons(Operators.CreateSequence<BoardRowVM>(SeqModule.Delay<BoardRowVM>(new BoardFunctions.VmCollectionProvider(this))), FSharpList<IEnumerable<BoardRowVM>>.Cons(SeqModule.OfArray<BoardRowVM>(newRows), FSharpList<IEnumerable<BoardRowVM>>.Empty))));
				BoardFunctions.ApplyRowPrices(blink, pArr, rows);
				this.setRowVMs(rows);
			}
		}
		/// <summary>
		/// Builds one Part row per entry that toPartRowPrices returns for the last snapshot,
		/// passing each entry and its index to BoardRowFactory.
		/// </summary>
		internal void initPartRows() {
			Tuple<RowPrice, FSharpOption<MELSALIN.Model.BaseDef.Side>>[] pArr = BoardUtil.toPartRowPrices(this.useOverUnder, this._lastBP);
			this.setRowVMs(ArrayModule.MapIndexed<Tuple<RowPrice, FSharpOption<MELSALIN.Model.BaseDef.Side>>, BoardRowVM>(new BoardFunctions.BoardRowFactory(this), pArr));
		}
		/// <summary>
		/// Builds one Full row per price in _ulPrices, so an empty price array gives an empty
		/// ladder.
		/// </summary>
		internal void initFullRows<a>(a blink) { 
			this.setRowVMs(ArrayModule.MapIndexed<decimal, BoardRowVM>(new BoardFunctions.BoardRowFromPriceFactory(this), this._ulPrices));
		}
		/// <summary>
		/// Sends a JumpTo message for the row midway between the rows of the first buy and first
		/// sell entries. If either list is empty, or either price has no row, it targets the middle
		/// of the ladder instead. For example, rows 8 and 13 give (8+13)/2 = 10 with integer
		/// division, and a 21-row ladder with no quotes gives 21/2 = 10. Nothing is sent when there
		/// are no rows.
		/// </summary>
		internal void jumpToCurrent(bool anim) {
			if (this._vmCol.Count > 0) {
				FSharpList<Tuple<int, RowPrice, decimal>> buys = this._lastBP.buysValue;
				FSharpList<Tuple<int, RowPrice, decimal>> sells = this._lastBP.sellsValue;
				int index;
				if (!buys.IsEmpty && !sells.IsEmpty) {
					FSharpOption<int> buyIndex = BoardFunctions.FindRowIndex(this, buys.Head.Item2);
					FSharpOption<int> sellIndex = BoardFunctions.FindRowIndex(this, sells.Head.Item2);
					if (buyIndex != null && sellIndex != null) {
						index = (buyIndex.Value + sellIndex.Value) / 2;
					} else {
						index = this._vmCol.Count / 2;
					}
				} else {
					index = this._vmCol.Count / 2;
				}
				this._msgEvt.Trigger(OrderFullBoardMessage.NewOFMJumpTo(index, anim));
			}
		}
		/// <summary>
		/// Runs f on the row mapped to p; if p has no row, nothing happens.
		/// </summary>
		internal void ifRow(FSharpFunc<BoardRowVM, Unit> f, RowPrice p) { 
			FSharpOption<BoardRowVM> o = MapModule.TryFind<RowPrice, BoardRowVM>(p, this._priceToRowMap);
			if (o != null) {
				f.Invoke(o.Value);
			}
		}
		/// <summary>
		/// Returns a pair of finders, sell first and buy second. In Part mode the sell finder
		/// searches the Nari row followed by the rows in display order, and the buy finder searches
		/// that same list reversed, so the Nari row comes last for buys; both receive
		/// eachSideOnlyIfPart. In any other mode both entries are the same lookup through the price
		/// map.
		/// </summary>
		internal Tuple<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>> findVMF(bool eachSideOnlyIfPart) {
			if (this._mode.Equals(BoardMode.Part)) {
				FSharpList<BoardRowVM> rows = FSharpList<BoardRowVM>.Cons(this._nariRowVM, SeqModule.ToList<BoardRowVM>(this._vmCol));
				FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> sellFind = FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpList<BoardRowVM>>.InvokeFast<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>>(new BoardFunctions.SideListRowFinder(eachSideOnlyIfPart), MELSALIN.Model.BaseDef.Side.Sell, rows);
				FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> buyFind = FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpList<BoardRowVM>>.InvokeFast<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>>(new BoardFunctions.SideSeqRowFinder(eachSideOnlyIfPart), MELSALIN.Model.BaseDef.Side.Buy, ListModule.Reverse<BoardRowVM>(rows));
				return new Tuple<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>>(sellFind, buyFind);
			}
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> findF = new BoardFunctions.PriceMapLookup(this);
			return new Tuple<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>>(findF, findF);
		}
		/// <summary>
		/// A None price yields None without calling findF. Otherwise the price, findF and f are
		/// handed to OptionBinder through Option.bind.
		/// </summary>
		internal FSharpOption<b> ifFind<a, b>(FSharpOption<decimal> pOpt, FSharpFunc<RowPrice, FSharpOption<a>> findF, FSharpFunc<a, b> f) { 
			return OptionModule.Bind<decimal, b>(new BoardFunctions.OptionBinder<b, a>(findF, f), pOpt);
		}
		/// <summary>
		/// Applies the flag argument b to the marks taken from bp. The current price goes through a
		/// finder built from both sides, the high through the sell finder and the low through the
		/// buy finder. The first buy and first sell entries update bid and ask state on their rows,
		/// and an empty side is skipped. procPrice calls this with false on the old snapshot before
		/// calling it with true on the new one.
		/// </summary>
		internal void setAttr(BoardPrices bp, bool b) {
			Tuple<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>> tuple = this.findVMF(true);
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> sellFind = tuple.Item1;
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> buyFind = tuple.Item2;
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> anyFind = new BoardFunctions.SellThenBuyFinder(sellFind, buyFind);
			this.ifFind<BoardRowVM, Unit>(bp.curOptValue, anyFind, new BoardFunctions.CurrentFlagSetter(b));
			this.ifFind<BoardRowVM, Unit>(bp.highOptValue, sellFind, new BoardFunctions.HighFlagSetter(b));
			this.ifFind<BoardRowVM, Unit>(bp.lowOptValue, buyFind, new BoardFunctions.LowFlagSetter(b));
			FSharpList<Tuple<int, RowPrice, decimal>> buys = bp.buysValue;
			if (!buys.IsEmpty) {
				OptionModule.Iterate<BoardRowVM>(new BoardFunctions.BidStateUpdater(this, bp, b), buyFind.Invoke(buys.Head.Item2));
			}
			FSharpList<Tuple<int, RowPrice, decimal>> sells = bp.sellsValue;
			if (!sells.IsEmpty) {
				OptionModule.Iterate<BoardRowVM>(new BoardFunctions.AskStateUpdater(this, bp, b), sellFind.Invoke(sells.Head.Item2));
			}
		}
		/// <summary>
		/// Writes the OVER quantity to the RPOver row through SellQtySetter and the UNDER quantity
		/// to the RPUnder row through BuyQtySetter, each only if that row is in the map. The Nari
		/// row is always in the map, so the last call always runs.
		/// </summary>
		internal void setNariOU(bool blink, BoardPrices bp) {
			decimal qty = BoardUtil.optQ(bp.overOptValue);
			this.ifRow(new BoardFunctions.SellQtySetter(blink, qty), RowPrice.RPOver);
			qty = BoardUtil.optQ(bp.underOptValue);
			this.ifRow(new BoardFunctions.BuyQtySetter(blink, qty), RowPrice.RPUnder);
			this.ifRow(new BoardFunctions.BoardPricesQtySetter(blink, bp), RowPrice.RPNari);
		}
		/// <summary>
		/// Always stores the prices, but rebuilds rows only in Full mode; in Part mode they wait
		/// for the next switch to Full.
		/// </summary>
		internal void setULPrices(decimal[] ulPrices) {
			this._ulPrices = ulPrices;
			if (this._mode.Equals(BoardMode.Full)) {
				this.initFullRows<bool>(false);
			}
		}
		/// <summary>
		/// Keys grouped orders by their price. A null array throws ArgumentNullException, and if
		/// two groups share a price the later one wins.
		/// </summary>
		internal FSharpMap<RowPrice, MELSALIN.Model.GroupedOrds> toPToGrpOrdsMap(GroupedOrds[] gOrds) {
			if (gOrds == null) {
				throw new global::System.ArgumentNullException("array");
			}
			Tuple<RowPrice, GroupedOrds>[] array = new Tuple<RowPrice, GroupedOrds>[gOrds.Length];
			for (int i = 0; i < array.Length; i++) {
				GroupedOrds groupedOrds = gOrds[i];
				array[i] = new Tuple<RowPrice, GroupedOrds>(groupedOrds.priceValue, groupedOrds);
			}
			return MapModule.OfArray<RowPrice, GroupedOrds>(array);
		}
		/// <summary>
		/// Joins the sell entries in reverse order with the buy entries, numbers them from 0, and
		/// passes each to RowQtyUpdater by position. For example, sells [s1; s2] and buys [b1]
		/// become s2, s1, b1 at indexes 0, 1 and 2. setBP calls adjustPartRows first, so the rows
		/// come from the same snapshot.
		/// </summary>
		internal void setValByIndex(bool blink, BoardPrices bp) {
			ListModule.Iterate<Tuple<int, RowPrice, decimal, decimal>>(new BoardFunctions.RowQtyUpdater(this, blink), ListModule.MapIndexed<Tuple<RowPrice, decimal, decimal, MELSALIN.Model.BaseDef.Side>, Tuple<int, RowPrice, decimal, decimal>>(new BoardFunctions.QuadrupleBuilder(), Operators.op_Append<Tuple<RowPrice, decimal, decimal, MELSALIN.Model.BaseDef.Side>>(ListModule.Map<Tuple<int, RowPrice, decimal>, Tuple<RowPrice, decimal, decimal, MELSALIN.Model.BaseDef.Side>>(new BoardFunctions.SellSideTupleMapper(), ListModule.Reverse<Tuple<int, RowPrice, decimal>>(bp.sellsValue)), ListModule.Map<Tuple<int, RowPrice, decimal>, Tuple<RowPrice, decimal, decimal, MELSALIN.Model.BaseDef.Side>>(new BoardFunctions.BuySideTupleMapper(), bp.buysValue))));
		}
		/// <summary>
		/// For each side, passes the previous snapshot's levels, bp's levels and that side's finder
		/// to SyncPriceLevels, so rows are found by price rather than by position.
		/// </summary>
		internal void setValByFindPrice(bool blink, BoardPrices bp) {
			Tuple<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>> tuple = this.findVMF(false);
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> sellFind = tuple.Item1;
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> buyFind = tuple.Item2;
			BoardFunctions.SyncPriceLevels<int, RowPrice, decimal, int, BoardRowVM>(this._lastBP.sellsValue, bp.sellsValue, sellFind, new BoardFunctions.SellQtyRowSetter(blink));
			BoardFunctions.SyncPriceLevels<int, RowPrice, decimal, int, BoardRowVM>(this._lastBP.buysValue, bp.buysValue, buyFind, new BoardFunctions.BuyQtyRowSetter(blink));
		}
		/// <summary>
		/// The sell map is walked against the Nari row followed by the ladder top-down, and the buy
		/// map against the Nari row followed by the ladder bottom-up.
		/// </summary>
		internal void setOrdByIter(bool blink, GroupedOrds[] gBuys, GroupedOrds[] gSells) {
			FSharpMap<RowPrice, GroupedOrds> buyMap = this.toPToGrpOrdsMap(gBuys);
			FSharpMap<RowPrice, GroupedOrds> sellMap = this.toPToGrpOrdsMap(gSells);
			FSharpList<BoardRowVM> sellRows = FSharpList<BoardRowVM>.Cons(this._nariRowVM, SeqModule.ToList<BoardRowVM>(this._vmCol));
			FSharpList<BoardRowVM> buyRows = FSharpList<BoardRowVM>.Cons(this._nariRowVM, ListModule.Reverse<BoardRowVM>(SeqModule.ToList<BoardRowVM>(this._vmCol)));
			BoardFunctions.FoldGroupedOrders<BoardRowVM>(sellRows, sellMap, new BoardFunctions.SellOrderRowSetter(blink));
			BoardFunctions.FoldGroupedOrders<BoardRowVM>(buyRows, buyMap, new BoardFunctions.BuyOrderRowSetter(blink));
		}
		/// <summary>
		/// Writes order quantities by price. Each price present in oldOs but absent from newOs is
		/// first written as 0, and then every new group's total quantity is written. For example,
		/// old orders at 100 and 101 with new orders at 101 and 102 give (100, 0), then (101, q)
		/// and (102, q). A null newOs throws ArgumentNullException.
		/// </summary>
		internal void setOrdByFindPrice<a>(a blink, GroupedOrds[] newOs, GroupedOrds[] oldOs, FSharpFunc<decimal, FSharpFunc<BoardRowVM, Unit>> setF) {
			if (newOs == null) {
				throw new global::System.ArgumentNullException("array");
			}
			RowPrice[] array = new RowPrice[newOs.Length];
			for (int i = 0; i < array.Length; i++) {
				array[i] = newOs[i].priceValue;
			}
			FSharpSet<RowPrice> newPrices = SetModule.OfArray<RowPrice>(array);
			Tuple<RowPrice, decimal>[] newQtys = new Tuple<RowPrice, decimal>[newOs.Length];
			for (int i = 0; i < newQtys.Length; i++) {
				GroupedOrds groupedOrds = newOs[i];
				newQtys[i] = new Tuple<RowPrice, decimal>(groupedOrds.priceValue, groupedOrds.qtySumValue);
			}
			GroupedOrds[] removedOs = ArrayModule.Filter<GroupedOrds>(new BoardFunctions.GroupedOrdNotInSet(newPrices), oldOs);
			Tuple<RowPrice, decimal>[] clearedQtys = new Tuple<RowPrice, decimal>[removedOs.Length];
			for (int i = 0; i < clearedQtys.Length; i++) {
				GroupedOrds groupedOrds = removedOs[i];
				clearedQtys[i] = new Tuple<RowPrice, decimal>(groupedOrds.priceValue, 0m);
			}
			BoardFunctions.SetRowPrices(this, setF, clearedQtys);
			BoardFunctions.SetRowPrices(this, setF, newQtys);
		}
		/// <summary>
		/// Part mode matches orders by walking the rows. Other modes look up each price and compare
		/// it against the last grouped orders of that side.
		/// </summary>
		internal void setGrpOrds(bool blink, GroupedOrds[] gBuys, GroupedOrds[] gSells) {
			if (this._mode.Equals(BoardMode.Part)) {
				this.setOrdByIter(blink, gBuys, gSells);
			} else {
				this.setOrdByFindPrice<bool>(blink, gBuys, this._lastBuyOrds, new BoardFunctions.BuyOrderQtySetter(blink));
				this.setOrdByFindPrice<bool>(blink, gSells, this._lastSellOrds, new BoardFunctions.SellOrderQtySetter(blink));
			}
		}
		/// <summary>
		/// In Part mode with IsNormal true, this resizes and reprices the rows, writes quantities
		/// by position, then reapplies the last orders, because row prices may have moved.
		/// Otherwise quantities are updated by price lookup only.
		/// </summary>
		internal void setBP(BoardPrices bp) {
			if (this._mode.Equals(BoardMode.Part) && this._isNormal) {
				this.adjustPartRows(true, bp);
				this.setValByIndex(true, bp);
				this.setOrdByIter(true, this._lastBuyOrds, this._lastSellOrds);
			} else {
				this.setValByFindPrice(true, bp);
			}
		}
		/// <summary>
		/// Rebuilds rows for the current mode first, because every later step finds rows in the new
		/// layout. It then replays the last snapshot, its flags, the Nari, OVER and UNDER
		/// quantities, and the last orders.
		/// </summary>
		internal void reset<a>(a blink) {
			if (this._mode.IsFull) {
				this.initFullRows<a>(blink);
			} else {
				this.initPartRows();
			}
			this.setBP(this._lastBP);
			this.setAttr(this._lastBP, true);
			this.setNariOU(false, this._lastBP);
			this.setGrpOrds(false, this._lastBuyOrds, this._lastSellOrds);
		}
		/// <summary>
		/// Rebuilds only in Part mode; in Full mode this does nothing.
		/// </summary>
		internal void resetPriceQtyIfPart() {
			if (this._mode.Equals(BoardMode.Part)) {
				this.reset<bool>(true);
			}
		}
		/// <summary>
		/// _mode is stored before reset because reset picks the row layout from it, and ModeEvt
		/// fires only after the rows are rebuilt.
		/// </summary>
		internal void setMode(BoardMode mode) {
			this._mode = mode;
			this.reset<bool>(false);
			this._modeEvt.Trigger(this._mode);
		}
		/// <summary>
		/// Part becomes Full, and any other mode becomes Part.
		/// </summary>
		internal void modeChange() {
			BoardMode mode;
			if (this._mode.IsPart) {
				mode = BoardMode.Full;
			} else {
				mode = BoardMode.Part;
			}
			this.setMode(mode);
		}
		/// <summary>
		/// A parse error is logged and leaves the rows and _lastBP untouched. On success, old marks
		/// are cleared, rows and quantities are updated, the Nari, OVER and UNDER rows are set with
		/// blinking, and new marks are set. _lastBP is replaced only at the end, because
		/// setAttr(_lastBP, false) and setValByFindPrice still need the previous snapshot.
		/// </summary>
		internal void procPrice(Newtonsoft.Json.Linq.JToken jt) {
			JsonParseUtil.JsonParseResult<BoardPrices> jsonParseResult = BoardUtil.pricesParser.item.Invoke(jt);
			if (jsonParseResult is JsonParseUtil.JsonParseResult<BoardPrices>.JParseError) {
				JsonParseUtil.JsonParseResult<BoardPrices>.JParseError jParseError = (JsonParseUtil.JsonParseResult<BoardPrices>.JParseError)jsonParseResult;
				string item = jParseError.item1;
				global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, item);
			} else {
				JsonParseUtil.JsonParseResult<BoardPrices>.JParseSuccess jParseSuccess = (JsonParseUtil.JsonParseResult<BoardPrices>.JParseSuccess)jsonParseResult;
				BoardPrices item2 = jParseSuccess.item1;
				this.setAttr(this._lastBP, false);
				this.setBP(item2);
				this.setNariOU(true, item2);
				this.setAttr(item2, true);
				this._lastBP = item2;
			}
		}
		/// <summary>
		/// Same steps and ordering as procPrice, but the JSON is parsed with pricesParserFsa.
		/// </summary>
		internal void procPriceFsa(Newtonsoft.Json.Linq.JToken jt) {
			JsonParseUtil.JsonParseResult<BoardPrices> jsonParseResult = BoardUtil.pricesParserFsa.item.Invoke(jt);
			if (jsonParseResult is JsonParseUtil.JsonParseResult<BoardPrices>.JParseError) {
				JsonParseUtil.JsonParseResult<BoardPrices>.JParseError jParseError = (JsonParseUtil.JsonParseResult<BoardPrices>.JParseError)jsonParseResult;
				string item = jParseError.item1;
				global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, item);
			} else {
				JsonParseUtil.JsonParseResult<BoardPrices>.JParseSuccess jParseSuccess = (JsonParseUtil.JsonParseResult<BoardPrices>.JParseSuccess)jsonParseResult;
				BoardPrices item2 = jParseSuccess.item1;
				this.setAttr(this._lastBP, false);
				this.setBP(item2);
				this.setNariOU(true, item2);
				this.setAttr(item2, true);
				this._lastBP = item2;
			}
		}
		/// <summary>
		/// Orders that BuySideOrderingFilter accepts become buys and the rest become sells; each
		/// side is grouped and written with blinking. The groups are stored only afterwards,
		/// because the non-Part path compares the new groups with _lastBuyOrds and _lastSellOrds.
		/// </summary>
		internal void setOrds(MELSALIN.Model.CommonType.Ordering[] os) {
			Tuple<MELSALIN.Model.CommonType.Ordering[], MELSALIN.Model.CommonType.Ordering[]> parts = ArrayModule.Partition<MELSALIN.Model.CommonType.Ordering>(new BoardFunctions.BuySideOrderingFilter(), os);
			MELSALIN.Model.CommonType.Ordering[] sellOrds = parts.Item2;
			MELSALIN.Model.CommonType.Ordering[] buyOrds = parts.Item1;
			GroupedOrds[] ordAry_Buy = BoardUtil.groupOrds(buyOrds);
			GroupedOrds[] ordAry_Sell = BoardUtil.groupOrds(sellOrds);
			this.setGrpOrds(true, ordAry_Buy, ordAry_Sell);
			this._lastBuyOrds = ordAry_Buy;
			this._lastSellOrds = ordAry_Sell;
		}
		/// <summary>
		/// Uses finders without the per-side restriction (false). Side.Sell takes the sell finder,
		/// and any other side takes the buy finder.
		/// </summary>
		internal FSharpOption<BoardRowVM> findRowVMByPrice(MELSALIN.Model.BaseDef.Side side, RowPrice p) {
			Tuple<FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>, FSharpFunc<RowPrice, FSharpOption<BoardRowVM>>> tuple = this.findVMF(false);
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> sellFind = tuple.Item1;
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> buyFind = tuple.Item2;
			FSharpFunc<RowPrice, FSharpOption<BoardRowVM>> findF;
			if (side == MELSALIN.Model.BaseDef.Side.Sell) {
				findF = sellFind;
			} else {
				findF = buyFind;
			}
			return findF.Invoke(p);
		}
	}
}
