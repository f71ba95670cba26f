/*
 * Holds the state of one price row of a board view: a row price with its formatted text, four
 * decimal quantities each mirrored by a string property, background and blink flags, current,
 * high, low and best-bid-or-ask markers, and six tap commands. Each property keeps its value in an
 * FSharpRef and changes only through a setter function that the base class's ToProp or ToPropF
 * returns for that property's name. The constructor gives some setters callbacks, so that setting
 * Price refreshes PriceStr, setting a quantity refreshes its string, and setting IsCurrent or
 * BestBidAsk rebuilds BBAWithCur. The Set* methods wrap a value change between raising and
 * clearing a blink flag. Taps reach the owner only through the cellEvtF function passed to the
 * constructor.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Windows.Input;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using Tp = System.Tuple<bool, MELSALIN.Model.BestBidOrAsk>;

    [Serializable]
    public class BoardRowVM : Core.ViewModelBase
    {
        /// <summary>
        /// The getter reads the FSharpRef contents directly and the setter goes through the stored
        /// setter function; every read-write property below follows this same ref-plus-setter
        /// pattern.
        /// </summary>
        public FSharpOption<BaseDef.Side> SideOpt
        {
            get
            {
                return this._sideOpt.contents;
            }
            set
            {
                this.setSideOpt.Invoke(value);
            }
        }

        public bool IsCurrent
        {
            get
            {
                return this._isCur.contents;
            }
            set
            {
                this.setIsCur.Invoke(value);
            }
        }
        public bool IsHigh
        {
            get
            {
                return this._isHigh.contents;
            }
            set
            {
                this.setIsHigh.Invoke(value);
            }
        }
        public bool IsLow
        {
            get
            {
                return this._isLow.contents;
            }
            set
            {
                this.setIsLow.Invoke(value);
            }
        }

        public BestBidOrAsk BestBidAsk
        {
            get
            {
                return this._bBA.contents;
            }
            set
            {
                this.setBBA.Invoke(value);
            }
        }

        /// <summary>
        /// Read-only, because the value is derived: updateBBAWithCur is the only code that writes
        /// it, and it runs whenever IsCurrent or BestBidAsk is set through their setters.
        /// </summary>
        public Tp BBAWithCur
        {
            get
            {
                return this._bBAWithCur.contents;
            }
        }

        public string BidFlag
        {
            get
            {
                return this._bidFlag.contents;
            }
            set
            {
                this.setBidFlag.Invoke(value);
            }
        }

        public string AskFlag
        {
            get
            {
                return this._askFlag.contents;
            }
            set
            {
                this.setAskFlag.Invoke(value);
            }
        }

        /// <summary>
        /// Picks a style name for a row from its price, its best-bid-or-ask value and whether it is
        /// current. Only tags 0 and 1 of bba can give a non-normal style. For example, with bba tag
        /// 0, isCurrent false and a price tag other than 4, the result is "BrdUp"; the same inputs
        /// with isCurrent true give "BrdNormal".
        /// </summary>
        internal string bbaToAttr(RowPrice price, BestBidOrAsk bba, bool isCurrent)
        {
            // A price with tag 4 skips the switch, so it always gets "BrdNormal" whatever bba and
            // isCurrent are.
            if (price.Tag != 4)
            {
                switch (bba.Tag)
                {
                    // Tags 0 and 1 mirror each other: only a row that is not current is marked,
                    // one as up and the other as down.
                    case 0:
                        if (!isCurrent)
                        {
                            return "BrdUp";
                        }
                        return "BrdNormal";
                    case 1:
                        if (!isCurrent)
                        {
                            return "BrdDown";
                        }
                        return "BrdNormal";
                    // Any other bba tag, such as BBANone, falls through to the normal style below.
                    default:
                        break;
                }
            }
            return "BrdNormal";
        }

        public bool BuyBk
        {
            get
            {
                return this._buyBk.contents;
            }
            set
            {
                this.setBuyBk.Invoke(value);
            }
        }

        public bool SellBk
        {
            get
            {
                return this._sellBk.contents;
            }
            set
            {
                this.setSellBk.Invoke(value);
            }
        }

        public bool BuyOrderBk
        {
            get
            {
                return this._buyOrderBk.contents;
            }
            set
            {
                this.setBuyOrderBk.Invoke(value);
            }
        }

        public bool SellOrderBk
        {
            get
            {
                return this._sellOrderBk.contents;
            }
            set
            {
                this.setSellOrderBk.Invoke(value);
            }
        }

        /// <summary>
        /// Starts as index % 2 == 0. Index 3 gives false and index 4 gives true; with C# remainder,
        /// a negative odd index such as -1 gives -1, which also yields false.
        /// </summary>
        public bool IsEven
        {
            get
            {
                return this._isEven.contents;
            }
            set
            {
                this.setIsEven.Invoke(value);
            }
        }

        public MELSALIN.Model.RowPrice Price
        {
            get
            {
                return this._price.contents;
            }
            set
            {
                this.setPrice.Invoke(value);
            }
        }

        public decimal BuyQty
        {
            get
            {
                return this._buyQty.contents;
            }
            set
            {
                this.setBuyQty.Invoke(value);
            }
        }

        public decimal SellQty
        {
            get
            {
                return this._sellQty.contents;
            }
            set
            {
                this.setSellQty.Invoke(value);
            }
        }

        public decimal BuyOrderQty
        {
            get
            {
                return this._buyOrderQty.contents;
            }
            set
            {
                this.setBuyOrderQty.Invoke(value);
            }
        }

        public decimal SellOrderQty
        {
            get
            {
                return this._sellOrderQty.contents;
            }
            set
            {
                this.setSellOrderQty.Invoke(value);
            }
        }

        /// <summary>
        /// Rebuilds PriceStr from decScale and whatever _price holds when it runs. The constructor
        /// passes it as the Price callback, so PriceStr follows each change made through setPrice.
        /// </summary>
        internal void updatePriceStr()
        {
            setPriceStr.Invoke(BoardCommonUtil.rowPriceStr(decScale, this._price.contents));
        }

        /// <summary>
        /// No setter; it changes only through updatePriceStr, so it cannot drift away from Price.
        /// </summary>
        public string PriceStr
        {
            get
            {
                return this._priceStr.contents;
            }
        }

        internal Tuple<FSharpRef<string>, FSharpFunc<T, Unit>> toQtyS<T>(FSharpRef<decimal> v, T[] es, string s)
        {
            // Calls through @this rather than this directly; CheckThis is applied to that
            // reference before ToProp runs.
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> tuple = LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.contents).ToProp<string>("").Invoke(s);
            FSharpFunc<string, Unit> item = tuple.Item2;
            // Only the wrapped setter is handed back. The raw string setter stays inside
            // PriceStrSetter, so the string property has no separate setter field on this class.
            return new Tuple<FSharpRef<string>, FSharpFunc<T, Unit>>(tuple.Item1, new Trading.Orders.BoardFunctions.PriceStrSetter<T>(v, es, item));
        }

        /// <summary>
        /// Read-only; the four *QtyStr properties change only as a side effect of setting their
        /// quantity.
        /// </summary>
        public string BuyQtyStr
        {
            get
            {
                return this._buyQtyStr.contents;
            }
        }

        public string SellQtyStr
        {
            get
            {
                return this._sellQtyStr.contents;
            }
        }

        public string BuyOrderQtyStr
        {
            get
            {
                return this._buyOrdQtyStr.contents;
            }
        }

        public string SellOrderQtyStr
        {
            get
            {
                return this._sellOrdQtyStr.contents;
            }
        }

        /// <summary>
        /// Raised only while a Set* method is changing the price, then cleared again by setX.
        /// </summary>
        public bool PriceBlink
        {
            get
            {
                return this._priceBlink.contents;
            }
            set
            {
                this.setPriceBlink.Invoke(value);
            }
        }

        public bool BuyQtyBlink
        {
            get
            {
                return this._buyQtyBlink.contents;
            }
            set
            {
                this.setBuyQtyBlink.Invoke(value);
            }
        }

        public bool SellQtyBlink
        {
            get
            {
                return this._sellQtyBlink.contents;
            }
            set
            {
                this.setSellQtyBlink.Invoke(value);
            }
        }

        public bool BuyOrderQtyBlink
        {
            get
            {
                return this._buyOrdQtyBlink.contents;
            }
            set
            {
                this.setBuyOrdQtyBlink.Invoke(value);
            }
        }

        public bool SellOrderQtyBlink
        {
            get
            {
                return this._sellOrdQtyBlink.contents;
            }
            set
            {
                this.setSellOrdQtyBlink.Invoke(value);
            }
        }

        /// <summary>
        /// Runs f(q) between two calls to the blink setter: first blinkF(blink), then blinkF(false)
        /// in a finally block. The blink flag therefore ends false even when f throws. For example,
        /// SetBuyQty(true, 5m) sets BuyQtyBlink to true, sets BuyQty to 5 and then sets BuyQtyBlink
        /// back to false. With blink false, both calls to blinkF pass false.
        /// </summary>
        internal TResult setX<T, TResult>(FSharpFunc<T, TResult> f, T q, FSharpFunc<bool, Unit> blinkF, bool blink)
        {
            TResult result;
            try
            {
                blinkF.Invoke(blink);
                // The result is assigned inside try so that it is returned only after the finally
                // block has reset the flag.
                result = f.Invoke(q);
            }
            finally
            {
                blinkF.Invoke(false);
            }
            return result;
        }

        /// <summary>
        /// Goes through setPrice, so the Price callback that refreshes PriceStr runs inside the
        /// blink window.
        /// </summary>
        public void SetPrice(bool blink, RowPrice price)
        {
            this.setX<RowPrice, Unit>(this.setPrice, price, this.setPriceBlink, blink);
        }

        /// <summary>
        /// Goes through setBuyQty, whose callback updates BuyQtyStr while BuyQtyBlink is raised.
        /// </summary>
        public void SetBuyQty(bool blink, decimal qty)
        {
            this.setX<decimal, Unit>(this.setBuyQty, qty, this.setBuyQtyBlink, blink);
        }

        public void SetBuyOrderQty(bool blink, decimal qty)
        {
            this.setX<decimal, Unit>(this.setBuyOrderQty, qty, this.setBuyOrdQtyBlink, blink);
        }

        public void SetSellQty(bool blink, decimal qty)
        {
            this.setX<decimal, Unit>(this.setSellQty, qty, this.setSellQtyBlink, blink);
        }

        public void SetSellOrderQty(bool blink, decimal qty)
        {
            this.setX<decimal, Unit>(this.setSellOrderQty, qty, this.setSellOrdQtyBlink, blink);
        }

        /// <summary>
        /// Public entry point; it simply forwards to setSideBk.
        /// </summary>
        public void SetSideBk(BoardCellBk sbOpt)
        {
            this.setSideBk(sbOpt);
        }

        /// <summary>
        /// Pairs each of the four BoardCellBk cases (BuyBk, SellBk, BuyOrderBk, SellOrderBk) with
        /// the setter of the bool property of the same name. It then applies a CellEqualityCheck
        /// built from v to each pair, in that list order.
        /// </summary>
        internal void setSideBk(BoardCellBk v)
        {
            ListModule.Iterate(new Trading.Orders.BoardFunctions.CellEqualityCheck(v), FSharpList<Tuple<BoardCellBk, FSharpFunc<bool, Unit>>>.Cons(new Tuple<BoardCellBk, FSharpFunc<bool, Unit>>(BoardCellBk.BuyBk, this.setBuyBk), FSharpList<Tuple<BoardCellBk, FSharpFunc<bool, Unit>>>.Cons(new Tuple<BoardCellBk, FSharpFunc<bool, Unit>>(BoardCellBk.SellBk, this.setSellBk), FSharpList<Tuple<BoardCellBk, FSharpFunc<bool, Unit>>>.Cons(new Tuple<BoardCellBk, FSharpFunc<bool, Unit>>(BoardCellBk.BuyOrderBk, this.setBuyOrderBk), FSharpList<Tuple<BoardCellBk, FSharpFunc<bool, Unit>>>.Cons(new Tuple<BoardCellBk, FSharpFunc<bool, Unit>>(BoardCellBk.SellOrderBk, this.setSellOrderBk), FSharpList<Tuple<BoardCellBk, FSharpFunc<bool, Unit>>>.Empty)))));
        }

        /// <summary>
        /// Executing this command, and each command below it, builds a new CellEvent at that moment
        /// that names this row, and hands it to the constructor's cellEvtF; the command parameter
        /// is ignored.
        /// </summary>
        public ICommand BuyTapCmd
        {
            get
            {
                return this._buyTapCmd;
            }
        }

        public ICommand BuyOrdTapCmd
        {
            get
            {
                return this._buyOrdTapCmd;
            }
        }

        public ICommand SellTapCmd
        {
            get
            {
                return this._sellTapCmd;
            }
        }

        public ICommand SellOrdTapCmd
        {
            get
            {
                return this._sellOrdTapCmd;
            }
        }

        public ICommand PriceTapCmd
        {
            get
            {
                return this._priceTapCmd;
            }
        }

        public ICommand PriceDblTapCmd
        {
            get
            {
                return this._priceDblTapCmd;
            }
        }

        /// <summary>
        /// Passed to BoardCommonUtil.rowPriceStr every time PriceStr is rebuilt; it is fixed at
        /// construction.
        /// </summary>
        internal int decScale;
        /// <summary>
        /// Holds this object itself; set in the constructor and used by toQtyS when it creates the
        /// string properties.
        /// </summary>
        internal FSharpRef<BoardRowVM> @this;
        /// <summary>
        /// Each set* function below is the setter returned by ToProp or ToPropF together with the
        /// FSharpRef that follows it, and each public setter writes only through that function.
        /// </summary>
        internal FSharpFunc<FSharpOption<BaseDef.Side>, Unit> setSideOpt;
        internal FSharpRef<FSharpOption<BaseDef.Side>> _sideOpt;
        internal FSharpFunc<RowPrice, Unit> setPrice;
        internal FSharpRef<RowPrice> _price;
        internal FSharpFunc<bool, Unit> setBuyBk;
        internal FSharpRef<bool> _buyBk;
        internal FSharpFunc<bool, Unit> setSellBk;
        internal FSharpRef<bool> _sellBk;
        internal FSharpFunc<bool, Unit> setBuyOrderBk;
        internal FSharpRef<bool> _buyOrderBk;
        internal FSharpFunc<bool, Unit> setSellOrderBk;
        internal FSharpRef<bool> _sellOrderBk;
        internal FSharpFunc<decimal, Unit> setBuyQty;
        internal FSharpRef<decimal> _buyQty;
        internal FSharpFunc<decimal, Unit> setSellQty;
        internal FSharpRef<decimal> _sellQty;
        internal FSharpFunc<decimal, Unit> setBuyOrderQty;
        internal FSharpRef<decimal> _buyOrderQty;
        internal FSharpFunc<decimal, Unit> setSellOrderQty;
        internal FSharpRef<decimal> _sellOrderQty;
        internal FSharpFunc<bool, Unit> setPriceBlink;
        internal FSharpRef<bool> _priceBlink;
        internal FSharpFunc<bool, Unit> setBuyQtyBlink;
        internal FSharpRef<bool> _buyQtyBlink;
        internal FSharpFunc<bool, Unit> setSellQtyBlink;
        internal FSharpRef<bool> _sellQtyBlink;
        internal FSharpFunc<bool, Unit> setBuyOrdQtyBlink;
        internal FSharpRef<bool> _buyOrdQtyBlink;
        internal FSharpFunc<bool, Unit> setSellOrdQtyBlink;
        internal FSharpRef<bool> _sellOrdQtyBlink;
        internal FSharpFunc<bool, Unit> setIsEven;
        internal FSharpRef<bool> _isEven;
        internal FSharpFunc<bool, Unit> setIsCur;
        internal FSharpRef<bool> _isCur;
        internal FSharpFunc<bool, Unit> setIsHigh;
        internal FSharpRef<bool> _isHigh;
        internal FSharpFunc<bool, Unit> setIsLow;
        internal FSharpRef<bool> _isLow;
        internal FSharpFunc<BestBidOrAsk, Unit> setBBA;
        internal FSharpRef<BestBidOrAsk> _bBA;
        internal FSharpFunc<string, Unit> setBidFlag;
        internal FSharpRef<string> _bidFlag;
        internal FSharpFunc<string, Unit> setAskFlag;
        internal FSharpRef<string> _askFlag;
        /// <summary>
        /// The only writer of this setter is updateBBAWithCur.
        /// </summary>
        internal FSharpFunc<Tp, Unit> setBBAWithCur;
        internal FSharpRef<Tp> _bBAWithCur;
        internal FSharpFunc<string, Unit> setPriceStr;
        internal FSharpRef<string> _priceStr;
        /// <summary>
        /// These four refs have no setter field; they are written through the PriceStrSetter
        /// wrappers that toQtyS creates.
        /// </summary>
        internal FSharpRef<string> _buyQtyStr;
        internal FSharpRef<string> _sellQtyStr;
        internal FSharpRef<string> _buyOrdQtyStr;
        internal FSharpRef<string> _sellOrdQtyStr;
        internal ICommand _buyTapCmd;
        internal ICommand _sellTapCmd;
        internal ICommand _buyOrdTapCmd;
        internal ICommand _sellOrdTapCmd;
        internal ICommand _priceTapCmd;
        internal ICommand _priceDblTapCmd;
        internal int initCounter;

        /// <summary>
        /// One row of the ladder at place index (even places are shaded), showing price on side
        /// (None for a row of no side); its taps go to cellEvtF as CellEvents.
        /// </summary>
        public BoardRowVM(int decScale, FSharpFunc<CellEvent, Unit> cellEvtF, int index, RowPrice price, FSharpOption<BaseDef.Side> sideOpt)
        {
            // The ref is created empty and then pointed at this, so that toQtyS can reach the
            // instance through it.
            this.@this = new FSharpRef<BoardRowVM>(null);
            this.@this.contents = this;
            this.decScale = decScale;
            // prop creates a plain named property; propF also passes a callback that ignores the
            // new value and runs f; qtyS creates a quantity's string property with es = { 0m }.
            Tuple<FSharpRef<T>, FSharpFunc<T, Unit>> prop<T>(T v, string name) => this.ToProp<T>(v).Invoke(name);
            Tuple<FSharpRef<T>, FSharpFunc<T, Unit>> propF<T>(T v, Action f, string name)
                => this.ToPropF<T>(v, FSharpFunc<T, Unit>.FromConverter(_ => { f(); return null; })).Invoke(name);
            Tuple<FSharpRef<string>, FSharpFunc<decimal, Unit>> qtyS(FSharpRef<decimal> v, string name) => this.toQtyS<decimal>(v, new[] { 0m }, name);
            var sideP = prop(sideOpt, "SideOpt"); this._sideOpt = sideP.Item1; this.setSideOpt = sideP.Item2;
            // PriceStr is created before Price because Price's callback, updatePriceStr, calls
            // setPriceStr, which would still be null if it ran first.
            var priceStrP = prop(BoardCommonUtil.rowPriceStr(decScale, price), "PriceStr"); this._priceStr = priceStrP.Item1; this.setPriceStr = priceStrP.Item2;
            var priceP = propF(price, this.updatePriceStr, "Price"); this._price = priceP.Item1; this.setPrice = priceP.Item2;
            var bb = prop(false, "BuyBk"); this._buyBk = bb.Item1; this.setBuyBk = bb.Item2;
            var sb = prop(false, "SellBk"); this._sellBk = sb.Item1; this.setSellBk = sb.Item2;
            var bob = prop(false, "BuyOrderBk"); this._buyOrderBk = bob.Item1; this.setBuyOrderBk = bob.Item2;
            var sob = prop(false, "SellOrderBk"); this._sellOrderBk = sob.Item1; this.setSellOrderBk = sob.Item2;
            // Declared as null up front so that the quantity callbacks below can capture them
            // before they are assigned.
            Tuple<FSharpRef<string>, FSharpFunc<decimal, Unit>> buyQtyS = null, sellQtyS = null, buyOrdQtyS = null, sellOrdQtyS = null;
            var bq = this.ToPropF<decimal>(0m, FSharpFunc<decimal, Unit>.FromConverter(q => buyQtyS.Item2.Invoke(q))).Invoke("BuyQty"); this._buyQty = bq.Item1; this.setBuyQty = bq.Item2;
            var sq = this.ToPropF<decimal>(0m, FSharpFunc<decimal, Unit>.FromConverter(q => sellQtyS.Item2.Invoke(q))).Invoke("SellQty"); this._sellQty = sq.Item1; this.setSellQty = sq.Item2;
            var boq = this.ToPropF<decimal>(0m, FSharpFunc<decimal, Unit>.FromConverter(q => buyOrdQtyS.Item2.Invoke(q))).Invoke("BuyOrderQty"); this._buyOrderQty = boq.Item1; this.setBuyOrderQty = boq.Item2;
            var soq = this.ToPropF<decimal>(0m, FSharpFunc<decimal, Unit>.FromConverter(q => sellOrdQtyS.Item2.Invoke(q))).Invoke("SellOrderQty"); this._sellOrderQty = soq.Item1; this.setSellOrderQty = soq.Item2;
            // Each quantity's string property is built from the quantity's own ref, here _buyQty,
            // which was assigned just above.
            buyQtyS = qtyS(this._buyQty, "BuyQtyStr"); this._buyQtyStr = buyQtyS.Item1;
            sellQtyS = qtyS(this._sellQty, "SellQtyStr"); this._sellQtyStr = sellQtyS.Item1;
            buyOrdQtyS = qtyS(this._buyOrderQty, "BuyOrderQtyStr"); this._buyOrdQtyStr = buyOrdQtyS.Item1;
            sellOrdQtyS = qtyS(this._sellOrderQty, "SellOrderQtyStr"); this._sellOrdQtyStr = sellOrdQtyS.Item1;
            var pbl = prop(false, "PriceBlink"); this._priceBlink = pbl.Item1; this.setPriceBlink = pbl.Item2;
            var bqbl = prop(false, "BuyQtyBlink"); this._buyQtyBlink = bqbl.Item1; this.setBuyQtyBlink = bqbl.Item2;
            var sqbl = prop(false, "SellQtyBlink"); this._sellQtyBlink = sqbl.Item1; this.setSellQtyBlink = sqbl.Item2;
            var boqbl = prop(false, "BuyOrderQtyBlink"); this._buyOrdQtyBlink = boqbl.Item1; this.setBuyOrdQtyBlink = boqbl.Item2;
            var soqbl = prop(false, "SellOrderQtyBlink"); this._sellOrdQtyBlink = soqbl.Item1; this.setSellOrdQtyBlink = soqbl.Item2;
            // Only this property depends on index; for example, index 6 starts it true and index 7
            // starts it false.
            var even = prop(index % 2 == 0, "IsEven"); this._isEven = even.Item1; this.setIsEven = even.Item2;
            // BBAWithCur is created before IsCurrent and BestBidAsk because both of their
            // callbacks call setBBAWithCur. Its starting value (false, BBANone) matches their own
            // starting values.
            var bbaWithCur = prop(new Tp(false, BestBidOrAsk.BBANone), "BBAWithCur"); this._bBAWithCur = bbaWithCur.Item1; this.setBBAWithCur = bbaWithCur.Item2;
            var cur = propF(false, this.updateBBAWithCur, "IsCurrent"); this._isCur = cur.Item1; this.setIsCur = cur.Item2;
            var high = prop(false, "IsHigh"); this._isHigh = high.Item1; this.setIsHigh = high.Item2;
            var low = prop(false, "IsLow"); this._isLow = low.Item1; this.setIsLow = low.Item2;
            var bba = propF(BestBidOrAsk.BBANone, this.updateBBAWithCur, "BestBidAsk"); this._bBA = bba.Item1; this.setBBA = bba.Item2;
            var bidFlag = prop("", "BidFlag"); this._bidFlag = bidFlag.Item1; this.setBidFlag = bidFlag.Item2;
            var askFlag = prop("", "AskFlag"); this._askFlag = askFlag.Item1; this.setAskFlag = askFlag.Item2;
            // e is a function, so each execution builds a new CellEvent instead of reusing one
            // captured when the command was created.
            System.Windows.Input.ICommand cmd(Func<CellEvent> e) => Core.VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => cellEvtF.Invoke(e())));
            this._buyTapCmd = cmd(() => CellEvent.NewSideTap(this, BaseDef.Side.Buy));
            this._sellTapCmd = cmd(() => CellEvent.NewSideTap(this, BaseDef.Side.Sell));
            this._buyOrdTapCmd = cmd(() => CellEvent.NewSideOrderTap(this, BaseDef.Side.Buy));
            this._sellOrdTapCmd = cmd(() => CellEvent.NewSideOrderTap(this, BaseDef.Side.Sell));
            this._priceTapCmd = cmd(() => CellEvent.NewPriceTap(this));
            this._priceDblTapCmd = cmd(() => CellEvent.NewPriceDblTap(this));
            // Set only as the constructor's last step, after every property and command field has
            // been assigned.
            this.initCounter = 1;
        }
        /// <summary>
        /// Reads the current IsCurrent and BestBidAsk contents and stores them as a new tuple.
        /// Because it reads both refs, it gives the same pair whichever of the two setters
        /// triggered it; for example, after IsCurrent is set to true with BestBidAsk still BBANone,
        /// BBAWithCur becomes (true, BBANone).
        /// </summary>
        internal void updateBBAWithCur()
        {
            FSharpFunc<Tp, Unit> setter = this.setBBAWithCur;
            bool isCur = this._isCur.contents;
            BestBidOrAsk bestBidOrAsk = this._bBA.contents;
            setter.Invoke(new Tp(isCur, bestBidOrAsk));
        }
    }
}
