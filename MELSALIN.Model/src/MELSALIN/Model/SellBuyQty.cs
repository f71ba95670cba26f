/*
 * Holds a price, a side and a quantity, set by the constructor and exposed read-only through
 * Price, Side and Qty. Ordering is delegated to BoardFunctions, one routine for the plain
 * comparison and another that takes a comparer. Equality and hashing are computed here over all
 * three fields, checked in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public sealed class SellBuyQty : IEquatable<SellBuyQty>, IStructuralEquatable, IComparable<SellBuyQty>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double price;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal MELSALIN.Model.BaseDef.Side side;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int qty;

        public double Price
        {
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            get
            {
                return this.price;
            }
        }

        public MELSALIN.Model.BaseDef.Side Side
        {
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            get
            {
                return this.side;
            }
        }

        public int Qty
        {
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            get
            {
                return this.qty;
            }
        }

        public SellBuyQty(double price, MELSALIN.Model.BaseDef.Side side, int qty)
        {
            this.price = price;
            this.side = side;
            this.qty = qty;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SellBuyQty, string>>(new PrintfFormat<FSharpFunc<SellBuyQty, string>, Unit, string, string, SellBuyQty>("%+A")).Invoke(this);
        }

        /// <summary>
        /// The ordering comes entirely from BoardFunctions.CompareSellBuyQty, which receives both
        /// records and null as its third argument; obj may be null and is passed through unchanged.
        /// </summary>
        public int CompareTo(SellBuyQty obj)
        {
            if (this != null)
            {
                return Trading.Orders.BoardFunctions.CompareSellBuyQty(this, obj, null);
            }
            else
            {
                if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((SellBuyQty)obj);
        }

        /// <summary>
        /// Passes comp, this, the original obj and its cast copy to the comparer-aware
        /// BoardFunctions routine. A non-SellBuyQty obj throws InvalidCastException at the cast,
        /// before that call.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SellBuyQty sellBuyQty = (SellBuyQty)obj;
            if (this != null)
            {
                return Trading.Orders.BoardFunctions.CompareSellBuyQtyWith(comp, this, obj, sellBuyQty, null);
            }
            else
            {
                if ((SellBuyQty)obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Mixes in qty, then the integer value of side, then the hash of price taken through comp.
        /// Each step adds a fixed constant to the field's hash plus num shifted left by 6 and right
        /// by 2. Because num starts at 0, qty 5 leaves the constant plus 5 after the first step,
        /// and that value is what gets shifted into the side step.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (this.qty + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((int)this.side + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.price) + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Compares price with ==, under which a NaN price matches nothing, then side, then qty.
        /// comp is not used, and a non-SellBuyQty obj gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SellBuyQty sellBuyQty = obj as SellBuyQty;
                if (sellBuyQty != null)
                {
                    if (this.price == sellBuyQty.price)
                    {
                        if (this.side == sellBuyQty.side)
                        {
                            return this.qty == sellBuyQty.qty;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        public bool Equals(SellBuyQty obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // This price check counts two NaN prices as equal: num != num is true only for
                    // NaN, so a NaN price matches another NaN but never a number.
                    double num = this.price;
                    double num2 = obj.price;
                    bool flag;
                    if (num == num2)
                    {
                        flag = true;
                    }
                    else if (num != num)
                    {
                        flag = (num2 != num2);
                    }
                    else
                    {
                        flag = false;
                    }
                    if (flag)
                    {
                        if (this.side == obj.side)
                        {
                            return this.qty == obj.qty;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Null or another type gives false; otherwise the typed overload decides, so two NaN
        /// prices compare equal along this path.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SellBuyQty sellBuyQty = obj as SellBuyQty;
            if (sellBuyQty != null)
            {
                return this.Equals(sellBuyQty);
            }
            return false;
        }
    }
}
