/*
 * Defines the price variants held by the abstract PByTick type, the F# function objects that build
 * and test tick-size price ranges, and a three-case button text colour union with its own
 * equality, ordering and hashing. CollectPricesBetween holds a TickSizeInfo array, the overall
 * lower and upper prices and the indexes of the tiers those prices fall in. Each call to it with
 * one tier index hands that tier's start, end and unit to luToPrices. LowerBoundFitPredicate and
 * MatchUpperRange each run fit against one stored bound. ApplyRangeFailure and
 * ForwardingPriceClosure wrap a curried two-argument price function one argument at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        public abstract partial class PByTick
        {
            /// <summary>
            /// Case 0 of PByTick, carrying a single decimal; the debugger shows it through
            /// PricePointDebugView and the __DebugDisplay text.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(PByTick.PricePointDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class PBTPrice : PByTick
            {
                /// <summary>
                /// Hidden from the debugger so that the value appears once, through the proxy's
                /// Item property, instead of twice.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly decimal item;

                /// <summary>
                /// Internal, so code outside this assembly cannot create the case directly and gets
                /// instances only from members of this assembly.
                /// </summary>
                [DebuggerNonUserCode]
                internal PBTPrice(decimal item) : base() { this.item = item; }

                /// <summary>
                /// Marks Item as field 0 of union case 0, which F# reflection and pattern matching
                /// use to find the value.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public decimal Item
                {
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Case 1 of PByTick, pairing a price with an int tick; both values are fixed at
            /// construction and exposed read-only.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(PByTick.LessThanTickDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class LessThanTick : PByTick
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly decimal _price;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _tick;

                /// <summary>
                /// Stores both arguments unchanged, with no range check on price or tick.
                /// </summary>
                [DebuggerNonUserCode]
                internal LessThanTick(decimal price, int tick) : base() { _price = price; _tick = tick; }

                /// <summary>
                /// Field 0 of case 1; the tick property below is field 1 of the same case, and that
                /// numbering must stay in step with the constructor's argument order.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public decimal price
                {
                    get
                    {
                        return this._price;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public int tick
                {
                    get
                    {
                        return this._tick;
                    }
                }
            }

            /// <summary>
            /// Case 2 of PByTick, with the same price and tick shape as LessThanTick but its own
            /// case number, so the two cannot be mistaken for each other.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(PByTick.GreaterThanTickDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class GreaterThanTick : PByTick
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly decimal _price;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _tick;

                [DebuggerNonUserCode]
                internal GreaterThanTick(decimal price, int tick) : base() { _price = price; _tick = tick; }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public decimal price
                {
                    get
                    {
                        return this._price;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                [DebuggerNonUserCode]
                public int tick
                {
                    get
                    {
                        return this._tick;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy for PBTPrice; it reads the internal field directly, so it keeps
            /// working even while that field is hidden from the debugger.
            /// </summary>
            internal class PricePointDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal PByTick.PBTPrice _obj;

                [DebuggerNonUserCode]
                public PricePointDebugView(PByTick.PBTPrice obj) { _obj = obj; }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public decimal Item
                {
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy for LessThanTick, showing its two internal fields as price and tick.
            /// </summary>
            internal class LessThanTickDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal PByTick.LessThanTick _obj;

                [DebuggerNonUserCode]
                public LessThanTickDebugView(PByTick.LessThanTick obj) { _obj = obj; }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public decimal price
                {
                    get
                    {
                        return _obj._price;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public int tick
                {
                    get
                    {
                        return _obj._tick;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy for GreaterThanTick, laid out the same way as LessThanTick's proxy
            /// but mapped to case 2.
            /// </summary>
            internal class GreaterThanTickDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal PByTick.GreaterThanTick _obj;

                [DebuggerNonUserCode]
                public GreaterThanTickDebugView(PByTick.GreaterThanTick obj) { _obj = obj; }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public decimal price
                {
                    get
                    {
                        return _obj._price;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                [DebuggerNonUserCode]
                public int tick
                {
                    get
                    {
                        return _obj._tick;
                    }
                }
            }
        }

        [Serializable]
        internal sealed partial class PriceFitPredicate : FSharpFunc<CommonType.TickSizeInfo, bool>
        {
            /// <summary>
            /// Public and writable, so any holder of this function object can change the price it
            /// tests after construction.
            /// </summary>
            public decimal Price;
            [DebuggerNonUserCode]
            internal PriceFitPredicate(decimal price) { this.Price = price; }
        }

        [Serializable]
        internal sealed partial class PriceFitFilter : FSharpFunc<CommonType.TickSizeInfo, bool>
        {
            public decimal Price;
            [DebuggerNonUserCode]
            internal PriceFitFilter(decimal price) { this.Price = price; }
        }

        /// <summary>
        /// Function object that scales an int by 1000, for example 7 becomes 7000.
        /// </summary>
        [Serializable]
        internal sealed class MultiplyByThousand : FSharpFunc<int, int>
        {
            [DebuggerNonUserCode]
            internal MultiplyByThousand() { }
            /// <summary>
            /// In an unchecked context any y above 2147483 or below -2147483 overflows int and
            /// wraps instead of throwing.
            /// </summary>
            public override int Invoke(int y)
            {
                return 1000 * y;
            }
        }

        [Serializable]
        internal sealed partial class DecimalBinaryClosure : OptimizedClosures.FSharpFunc<decimal, decimal, decimal>
        {
            [DebuggerNonUserCode]
            internal DecimalBinaryClosure() { }
        }

        /// <summary>
        /// Holds a lower bound and, for each TickSizeInfo it is given, returns what fit reports for
        /// that bound and entry.
        /// </summary>
        [Serializable]
        internal sealed class LowerBoundFitPredicate : FSharpFunc<CommonType.TickSizeInfo, bool>
        {
            public decimal lowerBound;
            [DebuggerNonUserCode]
            internal LowerBoundFitPredicate(decimal lowerBound) { this.lowerBound = lowerBound; }
            public override bool Invoke(CommonType.TickSizeInfo t)
            {
                return ModelCommonUtil.fit(this.lowerBound, t);
            }
        }

        /// <summary>
        /// Same test as LowerBoundFitPredicate, run against the stored upper bound instead.
        /// </summary>
        [Serializable]
        internal sealed class MatchUpperRange : FSharpFunc<CommonType.TickSizeInfo, bool>
        {
            public decimal upperBound;
            [DebuggerNonUserCode]
            internal MatchUpperRange(decimal upperBound) { this.upperBound = upperBound; }
            public override bool Invoke(CommonType.TickSizeInfo t)
            {
                return ModelCommonUtil.fit(this.upperBound, t);
            }
        }

        /// <summary>
        /// Turns one tier index into that tier's share of the price range by reading the captured
        /// TickSizeInfo array and the captured bounds.
        /// </summary>
        [Serializable]
        internal sealed class CollectPricesBetween : FSharpFunc<int, IEnumerable<decimal>>
        {
            public CommonType.TickSizeInfo[] tsInfos;
            public decimal lower;
            public decimal upper;
            /// <summary>
            /// Indexes into tsInfos of the tiers that hold upper and lower; Invoke compares the
            /// incoming index with both to decide whether the range is cut at either end.
            /// </summary>
            public int upperIndex;
            public int lowerIndex;
            [DebuggerNonUserCode]
            internal CollectPricesBetween(CommonType.TickSizeInfo[] tsInfos, decimal lower, decimal upper, int upperIndex, int lowerIndex) { this.tsInfos = tsInfos; this.lower = lower; this.upper = upper; this.upperIndex = upperIndex; this.lowerIndex = lowerIndex; }
            /// <summary>
            /// Indexing tsInfos throws when i is outside the array, before any case is tried.
            /// </summary>
            public override IEnumerable<decimal> Invoke(int i)
            {
                CommonType.TickSizeInfo tickSizeInfo = this.tsInfos[i];
                decimal unitValue = tickSizeInfo.UnitValue;
                FSharpOption<decimal> lowerValue = tickSizeInfo.LowerValue;
                FSharpOption<decimal> upperValue;
                decimal bound;
                // First case: the tier holding the overall lower price runs from lower to its own
                // upper limit, so the range starts at the caller's price rather than at the tier
                // boundary.
                if ((upperValue = tickSizeInfo.UpperValue) != null)
                {
                    decimal upperLimit = upperValue.Value;
                    // This test comes before the upperIndex test, so when both indexes are equal
                    // and the tier has an upper limit, this branch is taken and this.upper is not
                    // passed.
                    if (i == this.lowerIndex)
                    {
                        bound = upperLimit;
                        return ModelCommonUtil.luToPrices(unitValue, this.lower, bound);
                    }
                }
                // Second case: the tier holding the overall upper price starts one unit above its
                // lower limit and ends at the caller's upper price.
                if (lowerValue != null)
                {
                    decimal lowerLimit = lowerValue.Value;
                    if (i == this.upperIndex)
                    {
                        bound = lowerLimit;
                        // Example: LowerValue 1000, unit 5 and upper 1200 give the arguments (5,
                        // 1005, 1200), so the value 1000 is not passed as the start.
                        return ModelCommonUtil.luToPrices(unitValue, bound + unitValue, this.upper);
                    }
                }
                // Middle tiers need both limits; a tier with LowerValue 1000, UpperValue 3000 and
                // unit 5 passes (5, 1005, 3000).
                if (lowerValue != null)
                {
                    decimal lowerLimit = lowerValue.Value;
                    if (upperValue != null)
                    {
                        bound = upperValue.Value;
                        return ModelCommonUtil.luToPrices(unitValue, lowerLimit + unitValue, bound);
                    }
                }
                // Reached when i matches no case, for example a middle tier missing either limit;
                // failwith-style formatting raises an exception with the message "invalid case"
                // and returns nothing.
                return PrintfModule.PrintFormatToStringThenFail<IEnumerable<decimal>, IEnumerable<decimal>>(new PrintfFormat<IEnumerable<decimal>, Unit, string, IEnumerable<decimal>>("invalid case"));
            }
        }

        /// <summary>
        /// Forwards its one decimal argument to the wrapped function and returns that function's
        /// sequence unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ForwardingPriceClosure : FSharpFunc<decimal, IEnumerable<decimal>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<decimal, IEnumerable<decimal>> Inner;
            [DebuggerNonUserCode]
            internal ForwardingPriceClosure(FSharpFunc<decimal, IEnumerable<decimal>> inner) { this.Inner = inner; }
            public override IEnumerable<decimal> Invoke(decimal arg20)
            {
                return this.Inner.Invoke(arg20);
            }
        }

        /// <summary>
        /// Curried wrapper: Invoke(a) gives back a function whose Invoke(b) returns the same result
        /// as Inner.Invoke(a).Invoke(b).
        /// </summary>
        [Serializable]
        internal sealed class ApplyRangeFailure : FSharpFunc<decimal, FSharpFunc<decimal, IEnumerable<decimal>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<decimal, FSharpFunc<decimal, IEnumerable<decimal>>> Inner;
            [DebuggerNonUserCode]
            internal ApplyRangeFailure(FSharpFunc<decimal, FSharpFunc<decimal, IEnumerable<decimal>>> inner) { this.Inner = inner; }
            public override FSharpFunc<decimal, IEnumerable<decimal>> Invoke(decimal arg10)
            {
                // Inner is applied to the first argument immediately, so any work or exception
                // from that step happens here and not when the second argument arrives.
                FSharpFunc<decimal, IEnumerable<decimal>> partial = this.Inner.Invoke(arg10);
                return new ModelCommonUtil.ForwardingPriceClosure(partial);
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class BtnTxtColor : IEquatable<BtnTxtColor>, IStructuralEquatable, IComparable<BtnTxtColor>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// One shared instance per data-free case, so every BTCNormal and every BTCDisable
            /// value is the same object.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BtnTxtColor _unique_BTCNormal = new _BTCNormal();

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BtnTxtColor _unique_BTCDisable = new _BTCDisable();

            [DebuggerNonUserCode]
            internal BtnTxtColor() { }

            /// <summary>
            /// Returns the shared instance; no new object is created.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static BtnTxtColor BTCNormal => _unique_BTCNormal;
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBTCNormal => this is _BTCNormal;

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static BtnTxtColor BTCDisable => _unique_BTCDisable;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsBTCDisable => this is _BTCDisable;

            /// <summary>
            /// Builds a new object on each call, so two custom colours with equal text are separate
            /// objects that still compare equal through Equals and CompareTo; a null item is
            /// accepted.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static BtnTxtColor NewBTCCustom(string item)
            {
                return new BTCCustom(item);
            }
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBTCCustom => this is BTCCustom;

            /// <summary>
            /// Case number used for ordering and hashing: 0 for BTCNormal, 1 for BTCDisable and 2
            /// for BTCCustom.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag => this is BTCCustom ? 2 : this is _BTCDisable ? 1 : 0;

            /// <summary>
            /// Text the DebuggerDisplay attribute shows, produced by F# structured %A formatting
            /// with a preset width and depth.
            /// </summary>
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BtnTxtColor, string>>(new PrintfFormat<FSharpFunc<BtnTxtColor, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BtnTxtColor, string>>(new PrintfFormat<FSharpFunc<BtnTxtColor, string>, Unit, string, string, BtnTxtColor>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by case number first, then by the ordinal order of the custom text; a null
            /// sorts before any value.
            /// </summary>
            public int CompareTo(BtnTxtColor obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int thisTag = (this is BTCCustom) ? 2 : ((this is _BTCDisable) ? 1 : 0);
                        int otherTag = (obj is BTCCustom) ? 2 : ((obj is _BTCDisable) ? 1 : 0);
                        if (thisTag != otherTag)
                        {
                            // Example: BTCNormal against BTCCustom gives 0 - 2 = -2, and
                            // BTCDisable against BTCNormal gives 1.
                            return thisTag - otherTag;
                        }
                        // Tags are equal here, so when this is BTCCustom the other value is too,
                        // and the cast on obj cannot fail.
                        return (!(this is BTCCustom)) ? 0 : string.CompareOrdinal(((BTCCustom)this).item, ((BTCCustom)obj).item);
                    }
                    return 1;
                }
                if (obj == null)
                {
                    return 0;
                }
                return -1;
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((BtnTxtColor)obj);
            }

            /// <summary>
            /// Same ordering as CompareTo(BtnTxtColor); the cast throws InvalidCastException when
            /// obj is a non-null object of another type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                BtnTxtColor btnTxtColor = (BtnTxtColor)obj;
                if (this != null)
                {
                    if (btnTxtColor != null)
                    {
                        int thisTag = (this is BTCCustom) ? 2 : ((this is _BTCDisable) ? 1 : 0);
                        int otherTag = (btnTxtColor is BTCCustom) ? 2 : ((btnTxtColor is _BTCDisable) ? 1 : 0);
                        if (thisTag != otherTag)
                        {
                            return thisTag - otherTag;
                        }
                        return (!(this is BTCCustom)) ? 0 : string.CompareOrdinal(((BTCCustom)this).item, ((BTCCustom)btnTxtColor).item);
                    }
                    return 1;
                }
                if (btnTxtColor == null)
                {
                    return 0;
                }
                return -1;
            }

            /// <summary>
            /// Data-free cases hash to their case number; a custom colour mixes its text hash into
            /// a fixed constant.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    string item;
                    if (this is BTCCustom)
                    {
                        item = ((BTCCustom)this).item;
                        hash = 2;
                        // With hash set to 2, (2 << 6) + (2 >> 2) is 128 + 0, so the result is
                        // -1640531527 + 128 + the text's hash, or that constant plus 128 when the
                        // text is null.
                        hash = -1640531527 + ((item != null) ? item.GetHashCode() : 0) + ((hash << 6) + (hash >> 2));
                        return hash;
                    }
                    // Only BTCNormal and BTCDisable reach this line, returning 0 and 1, the same
                    // values as Tag.
                    return (this is BTCCustom) ? 2 : ((this is _BTCDisable) ? 1 : 0);
                }
                return 0;
            }

            /// <summary>
            /// Delegates to the comparer overload, so GetHashCode always agrees with Equals when
            /// custom colours with equal text are compared.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal when both are BtnTxtColor values with the same case and, for custom colours,
            /// the same text under ordinal string equality.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    BtnTxtColor btnTxtColor;
                    if ((btnTxtColor = (obj as BtnTxtColor)) != null)
                    {
                        int thisTag = (this is BTCCustom) ? 2 : ((this is _BTCDisable) ? 1 : 0);
                        int otherTag = (btnTxtColor is BTCCustom) ? 2 : ((btnTxtColor is _BTCDisable) ? 1 : 0);
                        if (thisTag != otherTag)
                        {
                            return false;
                        }
                        // Any value that is not BTCCustom is already equal here, because data-free
                        // cases of the same tag share one instance.
                        return !(this is BTCCustom) || string.Equals(((BTCCustom)this).item, ((BTCCustom)btnTxtColor).item);
                    }
                    return false;
                }
                // Unlike the CompareTo overloads, a non-BtnTxtColor obj gives false here instead
                // of throwing.
                return obj == null;
            }
        }
    }
}
