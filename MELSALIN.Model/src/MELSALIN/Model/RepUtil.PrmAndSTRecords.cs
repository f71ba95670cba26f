/*
 * Defines record-style types and small function objects used when replacing an order.
 * ReplacePanelPrm, RepST1Data and RepST2Data order, hash and test equality field by field.
 * RepST3Data holds only an optional order number. The function objects take panel info
 * (RepPanelInfo), a view model or a base OrderUtil.Replace in their constructors, and read them
 * again on each Invoke. Invoke builds a price- or trigger-updated Replace and wraps it with
 * CommonUtil.check.Return, or sends it through genPriceRep and check.Bind. To decide whether a new
 * trigger is sent, the trigger code compares the entered price with the panel's stored trigger
 * price text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static partial class RepUtil
    {
        /// <summary>
        /// Immutable pair of commodity and order id. Ordering compares the commodity first and the
        /// order id second. Equality and hashing use the same two fields, so equal instances hash
        /// alike.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ReplacePanelPrm : IEquatable<ReplacePanelPrm>, IStructuralEquatable, IComparable<ReplacePanelPrm>, IComparable, IStructuralComparable
        {
    /// <summary>
    /// Set only by the constructor. CompareTo compares it by its int value, and hashing uses that
    /// int.
    /// </summary>
    internal BaseDef.Commodity panelCommodity;
    /// <summary>
    /// May be null. Equality then needs the other order id to be null too, hashing counts it as 0,
    /// and ordinal comparison sorts null before any string.
    /// </summary>
    internal string panelOrderId;

    public BaseDef.Commodity Commodity
    {
        get { return panelCommodity; }
    }

    public string OrderId
    {
        get { return panelOrderId; }
    }

    public ReplacePanelPrm(
        BaseDef.Commodity commodity,
        string orderId)
    {
        this.panelCommodity = commodity;
        this.panelOrderId = orderId;
    } //ctor

    public override string ToString()
    {
        // Formats the whole record with F#'s %A structured printer, so the output shows the field
        // values.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ReplacePanelPrm, string>>(
            new PrintfFormat<FSharpFunc<ReplacePanelPrm, string>, Unit, string, string, ReplacePanelPrm>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Example: with equal commodities, the order ids "A10" and "A9" fall through to ordinal
    /// comparison. It compares the character codes of '1' and '9' and returns a negative number, so
    /// "A10" sorts first.
    /// </summary>
    public int CompareTo(ReplacePanelPrm obj)
    {
        // Any instance sorts after null.
        if (obj == null)
        {
            return 1;
        }
        int result = ((int)panelCommodity).CompareTo((int)obj.panelCommodity);
        if (result != 0)
        {
            return result;
        }
        return string.CompareOrdinal(panelOrderId, obj.panelOrderId);
    }

    /// <summary>
    /// A null argument casts to null and returns 1. An object of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
        return CompareTo((ReplacePanelPrm)obj);
    }

    /// <summary>
    /// Delegates to the typed CompareTo, with the same null and cast behaviour as the one-argument
    /// overload.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        return CompareTo((ReplacePanelPrm)obj);
    }

    /// <summary>
    /// Mixes in the order id hash first and then the commodity. Each step adds the constant to the
    /// field hash and to shifted copies of the running value. With a null order id, the first step
    /// gives -1640531527 + 0 + 0.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        int hash = 0;
        int orderIdHash = panelOrderId == null ? 0 : panelOrderId.GetHashCode();
        hash = -1640531527 + (orderIdHash + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((int)panelCommodity + ((hash << 6) + (hash >> 2)));
        return hash;
    }

    /// <summary>
    /// Routes through the structural overload, so both hashing paths give the same value.
    /// </summary>
    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        // An argument of another type becomes null through as and yields false.
        return Equals(obj as ReplacePanelPrm);
    }

    public bool Equals(ReplacePanelPrm obj)
    {
        if (obj == null)
        {
            return false;
        }
        // The static string.Equals compares ordinally and treats two null order ids as equal.
        return panelCommodity == obj.panelCommodity && string.Equals(panelOrderId, obj.panelOrderId);
    }

    public sealed override bool Equals(object obj)
    {
        ReplacePanelPrm other = obj as ReplacePanelPrm;
        if (other != null)
        {
            return Equals(other);
        }
        return false;
    }
        } //class ReplacePanelPrm

#region async
        /// <summary>
        /// Record of a PT code and an optional order number. A RepST1Data never equals a
        /// RepST2Data, because each Equals casts only to its own type.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class RepST1Data : IEquatable<RepST1Data>, IStructuralEquatable, IComparable<RepST1Data>, IComparable, IStructuralComparable
        {
    /// <summary>
    /// Primary sort key, compared before the order number.
    /// </summary>
    internal int ptCode;
    /// <summary>
    /// F# option whose None is held as null, so the field may be null. Generic comparison orders
    /// None before Some, and two Nones are equal.
    /// </summary>
    internal FSharpOption<decimal> ordNumOption;

    public int PT
    {
        get { return ptCode; }
    }

    public FSharpOption<decimal> OrdNumOpt
    {
        get { return ordNumOption; }
    }

    public RepST1Data(
        int pT,
        FSharpOption<decimal> ordNumOpt)
    {
        this.ptCode = pT;
        this.ordNumOption = ordNumOpt;
    } //ctor

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepST1Data, string>>(
            new PrintfFormat<FSharpFunc<RepST1Data, string>, Unit, string, string, RepST1Data>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Example: (PT 1, Some 5) against (PT 1, None) has equal PT codes, so the options decide and
    /// the Some side compares greater.
    /// </summary>
    public int CompareTo(RepST1Data obj)
    {
        if (obj == null)
        {
            return 1;
        }
        int result = ptCode.CompareTo(obj.ptCode);
        if (result != 0)
        {
            return result;
        }
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, ordNumOption, obj.ordNumOption);
    }

    public int CompareTo(object obj)
    {
        return CompareTo((RepST1Data)obj);
    }

    /// <summary>
    /// Same order as the typed CompareTo, but the options are compared with the supplied comparer
    /// instead of GenericComparer.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        RepST1Data other = (RepST1Data)obj;
        if (other == null)
        {
            return 1;
        }
        int result = ptCode.CompareTo(other.ptCode);
        if (result != 0)
        {
            return result;
        }
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, ordNumOption, other.ordNumOption);
    }

    /// <summary>
    /// Hashes the order number option through the supplied comparer first, then folds in the PT
    /// code with the same mix step as ReplacePanelPrm.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        int hash = 0;
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, ordNumOption) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (ptCode + ((hash << 6) + (hash >> 2)));
        return hash;
    }

    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Differs from the typed Equals only in comparing the options with the caller's comparer.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        RepST1Data other = obj as RepST1Data;
        if (other == null)
        {
            return false;
        }
        return ptCode == other.ptCode
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, ordNumOption, other.ordNumOption);
    }

    public bool Equals(RepST1Data obj)
    {
        if (obj == null)
        {
            return false;
        }
        // ER is the equivalence-relation form of F# generic equality. For decimal contents it
        // agrees with the comparer form.
        return ptCode == obj.ptCode
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(ordNumOption, obj.ordNumOption);
    }

    public sealed override bool Equals(object obj)
    {
        RepST1Data other = obj as RepST1Data;
        if (other != null)
        {
            return Equals(other);
        }
        return false;
    }
        } //class RepST1Data

        /// <summary>
        /// Same layout as RepST1Data: a PT code and an optional order number, with the same
        /// ordering, hashing and equality rules.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class RepST2Data : IEquatable<RepST2Data>, IStructuralEquatable, IComparable<RepST2Data>, IComparable, IStructuralComparable
        {
    internal int ptCode;
    internal FSharpOption<decimal> ordNumOption;

    public int PT
    {
        get { return ptCode; }
    }

    public FSharpOption<decimal> OrdNumOpt
    {
        get { return ordNumOption; }
    }

    public RepST2Data(
        int pT,
        FSharpOption<decimal> ordNumOpt)
    {
        this.ptCode = pT;
        this.ordNumOption = ordNumOpt;
    } //ctor

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepST2Data, string>>(
            new PrintfFormat<FSharpFunc<RepST2Data, string>, Unit, string, string, RepST2Data>("%+A")).Invoke(this);
    }

    public int CompareTo(RepST2Data obj)
    {
        if (obj == null)
        {
            return 1;
        }
        int result = ptCode.CompareTo(obj.ptCode);
        if (result != 0)
        {
            return result;
        }
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, ordNumOption, obj.ordNumOption);
    }

    public int CompareTo(object obj)
    {
        return CompareTo((RepST2Data)obj);
    }

    /// <summary>
    /// A null argument sorts this instance after it, as in the typed overload.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        RepST2Data other = (RepST2Data)obj;
        if (other == null)
        {
            return 1;
        }
        int result = ptCode.CompareTo(other.ptCode);
        if (result != 0)
        {
            return result;
        }
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, ordNumOption, other.ordNumOption);
    }

    public int GetHashCode(IEqualityComparer comp)
    {
        int hash = 0;
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, ordNumOption) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (ptCode + ((hash << 6) + (hash >> 2)));
        return hash;
    }

    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
        RepST2Data other = obj as RepST2Data;
        if (other == null)
        {
            return false;
        }
        return ptCode == other.ptCode
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, ordNumOption, other.ordNumOption);
    }

    public bool Equals(RepST2Data obj)
    {
        if (obj == null)
        {
            return false;
        }
        return ptCode == obj.ptCode
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(ordNumOption, obj.ordNumOption);
    }

    public sealed override bool Equals(object obj)
    {
        RepST2Data other = obj as RepST2Data;
        if (other != null)
        {
            return Equals(other);
        }
        return false;
    }
        } //class RepST2Data

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class RepST3Data : IEquatable<RepST3Data>, IStructuralEquatable, IComparable<RepST3Data>, IComparable, IStructuralComparable
        {
    /// <summary>
    /// Optional order number, with None held as null. It is the only field and is exposed through
    /// OrdNumOpt.
    /// </summary>
    internal FSharpOption<decimal> Number;

    public FSharpOption<decimal> OrdNumOpt
    {
        get { return Number; }
    }

    public RepST3Data(
        FSharpOption<decimal> ordNumOpt)
    {
        this.Number = ordNumOpt;
    } //ctor

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepST3Data, string>>(
            new PrintfFormat<FSharpFunc<RepST3Data, string>, Unit, string, string, RepST3Data>("%+A")).Invoke(this);
    }
        } //class RepST3Data
#endregion

        internal sealed partial class LimitPriceChangeCheck : FSharpFunc<decimal, CommonUtil.Check<OrderUtil.Replace>>
        {
            /// <summary>
            /// Applies OrderUtil.repPrice to the entered price, together with the order type and
            /// base replace held by this instance. The result is wrapped as a successful check.
            /// </summary>
            public override CommonUtil.Check<OrderUtil.Replace> Invoke(decimal price)
            {
                return CommonUtil.check.Return<OrderUtil.Replace>(OrderUtil.repPrice(price, ordT, rep));
            }
        } //class LimitPriceChangeCheck

        [Serializable]
        internal sealed class NeedBePriceReplaceFunc : FSharpFunc<decimal, CommonUtil.Check<OrderUtil.Replace>>
        {
            /// <summary>
            /// Its PriceValue and OrderKind are read when Invoke runs, not when this object is
            /// built.
            /// </summary>
            public RepPanelInfo rInfo;
            public OrderUtil.Replace rep;

            internal NeedBePriceReplaceFunc(RepPanelInfo rInfo, OrderUtil.Replace rep)
            {
                this.rInfo = rInfo;
                this.rep = rep;
            } //ctor

            public override CommonUtil.Check<OrderUtil.Replace> Invoke(decimal price)
            {
                // Passes the panel's current price value, the entered price, the panel's order
                // kind and the base replace to repPriceNeedBe, then wraps the result with
                // check.Return.
                return CommonUtil.check.Return<OrderUtil.Replace>(repPriceNeedBe(rInfo.PriceValue, price, rInfo.OrderKind, rep));
            }
        } //class NeedBePriceReplaceFunc

        [Serializable]
        internal sealed class GenPriceReplaceCheck : FSharpFunc<OrderUtil.Replace, CommonUtil.Check<OrderUtil.Replace>>
        {
            internal GenPriceReplaceCheck()
            {
            } //ctor

            /// <summary>
            /// Lifts the replace unchanged into a successful check.
            /// </summary>
            public override CommonUtil.Check<OrderUtil.Replace> Invoke(OrderUtil.Replace replace)
            {
                return CommonUtil.check.Return<OrderUtil.Replace>(replace);
            }
        } //class GenPriceReplaceCheck

        [Serializable]
        internal sealed partial class GenPriceOrdTReplaceCheck : FSharpFunc<OrderUtil.Replace, CommonUtil.Check<OrderUtil.Replace>>
        {
            public RepPanelInfo rInfo;
            /// <summary>
            /// Order type chosen for the replace. Each Invoke compares it with rInfo.OrderKind.
            /// </summary>
            public BaseDef.OrderType ordT;

            internal GenPriceOrdTReplaceCheck(RepPanelInfo rInfo, BaseDef.OrderType ordT)
            {
                this.rInfo = rInfo;
                this.ordT = ordT;
            } //ctor

            /// <summary>
            /// Carries the chosen order type into the replace when it differs from the current one.
            /// </summary>
            public override CommonUtil.Check<OrderUtil.Replace> Invoke(OrderUtil.Replace rep)
            {
                // If the chosen type matches the panel's type, the replace is returned as is and
                // ordTOpt keeps its previous value.
                if (this.ordT == this.rInfo.OrderKind)
                    return CommonUtil.check.Return<OrderUtil.Replace>(rep);
                // Copies all ten Replace fields from rep except ordTOpt, which becomes Some(ordT).
                // The constructor arguments must follow Replace's field order.
                return CommonUtil.check.Return<OrderUtil.Replace>(new OrderUtil.Replace(rep.ordId5, rep.pass4, rep.secT3, rep.execM, FSharpOption<BaseDef.OrderType>.Some(this.ordT), rep.priceOpt, rep.priceTOpt, rep.qtyOpt, rep.ordRoute4, rep.triggerOpt));
            }
        } //class GenPriceOrdTReplaceCheck

        [Serializable]
        internal sealed class IdentityReplaceFunc : FSharpFunc<OrderUtil.Replace, CommonUtil.Check<OrderUtil.Replace>>
        {
            internal IdentityReplaceFunc()
            {
            } //ctor

            /// <summary>
            /// Continuation for check.Bind in GyakusasiPriceReplaceCheck. It returns its input
            /// unchanged.
            /// </summary>
            public override CommonUtil.Check<OrderUtil.Replace> Invoke(OrderUtil.Replace replace)
            {
                return CommonUtil.check.Return<OrderUtil.Replace>(replace);
            }
        } //class IdentityReplaceFunc

        [Serializable]
        internal sealed class GyakusasiPriceReplaceCheck : FSharpFunc<decimal, CommonUtil.Check<OrderUtil.Replace>>
        {
            public RepPanelInfo rInfo;
            /// <summary>
            /// Supplies GenPriceRepViewModel, which is read on each Invoke.
            /// </summary>
            public ElementSignConditionVM vm;
            public OrderUtil.Replace rep;

            internal GyakusasiPriceReplaceCheck(RepPanelInfo rInfo, ElementSignConditionVM vm, OrderUtil.Replace rep)
            {
                this.rInfo = rInfo;
                this.vm = vm;
                this.rep = rep;
            } //ctor

            public override CommonUtil.Check<OrderUtil.Replace> Invoke(decimal price)
            {
                decimal current;
                // The trigger counts as changed only when the stored trigger price text parses and
                // differs from the entered price. Example: stored "1500" with price 1510 gives
                // true. Stored "1500" with 1500, or text that does not parse, gives false.
                bool changed = decimal.TryParse(rInfo.TriggerOrdCond.TrgPrice, out current) && current != price;
                // If the trigger has not changed, None, held as null, is passed to
                // repGyakusasiTrg.
                FSharpOption<OrderUtil.Trigger> trigger = changed
                    ? FSharpOption<OrderUtil.Trigger>.Some(OrderUtil.Trigger.NewTrgStopPx(price))
                    : null;
                OrderUtil.Replace replaced = OrderUtil.repGyakusasiTrg(trigger, rep);
                // The trigger-updated replace goes through genPriceRep with the panel info and the
                // price view model. Binding that check to IdentityReplaceFunc adds no change of
                // its own.
                return CommonUtil.check.Bind<OrderUtil.Replace, OrderUtil.Replace>(
                    genPriceRep(rInfo, vm.GenPriceRepViewModel, replaced), new IdentityReplaceFunc());
            }
        } //class GyakusasiPriceReplaceCheck

        [Serializable]
        internal sealed class StopLossLimitTriggerFunc : FSharpFunc<decimal, OrderUtil.Trigger>
        {
            internal StopLossLimitTriggerFunc()
            {
            } //ctor

            public override OrderUtil.Trigger Invoke(decimal price)
            {
                // Wraps the price in the TrgStopLossLimit case. OcoTrgPriceReplaceCheck picks it
                // for the first choice of ptSub.
                return OrderUtil.Trigger.NewTrgStopLossLimit(price);
            }
        } //class StopLossLimitTriggerFunc

        [Serializable]
        internal sealed class StopLossMarketTriggerFunc : FSharpFunc<decimal, OrderUtil.Trigger>
        {
            internal StopLossMarketTriggerFunc()
            {
            } //ctor

            public override OrderUtil.Trigger Invoke(decimal price)
            {
                // Wraps the price in the TrgStopLossMarket case. OcoTrgPriceReplaceCheck picks it
                // for any other choice of ptSub.
                return OrderUtil.Trigger.NewTrgStopLossMarket(price);
            }
        } //class StopLossMarketTriggerFunc

        [Serializable]
        internal sealed class OcoTrgPriceReplaceCheck : FSharpFunc<decimal, CommonUtil.Check<OrderUtil.Replace>>
        {
            public RepPanelInfo rInfo;
            /// <summary>
            /// Its ptSub value chooses which trigger case is built, and it is read on each Invoke.
            /// </summary>
            public TriggerOrderCondVM vm;
            public OrderUtil.Replace rep;

            internal OcoTrgPriceReplaceCheck(RepPanelInfo rInfo, TriggerOrderCondVM vm, OrderUtil.Replace rep)
            {
                this.rInfo = rInfo;
                this.vm = vm;
                this.rep = rep;
            } //ctor

            public override CommonUtil.Check<OrderUtil.Replace> Invoke(decimal price)
            {
                decimal parsed;
                // Unparsable trigger price text falls back to 0 here, so any non-zero entered
                // price counts as a move and sends a trigger.
                decimal current = decimal.TryParse(rInfo.TriggerOrdCond.TrgPrice, out parsed) ? parsed : 0m;

                FSharpFunc<decimal, OrderUtil.Trigger> makeTrigger;
                bool needTrigger;
                // The first choice of ptSub builds TrgStopLossLimit and is checked against
                // OrderUtil.sLossL. Any other choice builds TrgStopLossMarket and is checked
                // against sLossM.
                if (vm.ptSub.Value.IsChoice1Of2)
                {
                    makeTrigger = new StopLossLimitTriggerFunc();
                    // A trigger is sent when the kind changes or the price moves. The same kind
                    // at an equal price leaves the trigger as None.
                    needTrigger = rInfo.TriggerOrdCond.TrgType != OrderUtil.sLossL || current != price;
                }
                else
                {
                    makeTrigger = new StopLossMarketTriggerFunc();
                    // Example: the stored type is sLossL, the second choice is picked and the
                    // price is the same. The kinds differ, so a TrgStopLossMarket trigger is still
                    // sent.
                    needTrigger = rInfo.TriggerOrdCond.TrgType != OrderUtil.sLossM || current != price;
                }

                // makeTrigger runs only when a trigger is needed. Otherwise None, held as null,
                // reaches repGyakusasiTrg.
                FSharpOption<OrderUtil.Trigger> trigger = needTrigger
                    ? FSharpOption<OrderUtil.Trigger>.Some(makeTrigger.Invoke(price))
                    : null;
                // Unlike GyakusasiPriceReplaceCheck, the result goes straight to check.Return
                // without passing through genPriceRep.
                return CommonUtil.check.Return<OrderUtil.Replace>(OrderUtil.repGyakusasiTrg(trigger, rep));
            }
        } //class OcoTrgPriceReplaceCheck

        [Serializable]
        internal sealed class E0011TrgPriceReplaceCheck : FSharpFunc<decimal, CommonUtil.Check<OrderUtil.Replace>>
        {
            /// <summary>
            /// The second choice of ptSub selects repSasi with the price. Any other choice selects
            /// repNari.
            /// </summary>
            public TriggerCondVM vm;
            public OrderUtil.Replace rep;

            internal E0011TrgPriceReplaceCheck(TriggerCondVM vm, OrderUtil.Replace rep)
            {
                this.vm = vm;
                this.rep = rep;
            } //ctor

            public override CommonUtil.Check<OrderUtil.Replace> Invoke(decimal price)
            {
                // Both branches use OrderType.Zaraba. Only the repSasi branch makes the entered
                // price the order price.
                OrderUtil.Replace basis = vm.ptSub.Value.IsChoice2Of2
                    ? OrderUtil.repSasi(price, BaseDef.OrderType.Zaraba, rep)
                    : OrderUtil.repNari(BaseDef.OrderType.Zaraba, rep);
                // The trigger is always built from the entered price, with no comparison against a
                // stored trigger, so every Invoke sets one.
                OrderUtil.Trigger trigger = OrderUtil.Trigger.NewTrgStopPx(price);
                // Copies the other nine fields from basis and sets triggerOpt to Some(trigger),
                // whatever basis held there.
                return CommonUtil.check.Return<OrderUtil.Replace>(new OrderUtil.Replace(
                    basis.ordId5,
                    basis.pass4,
                    basis.secT3,
                    basis.execM,
                    basis.ordTOpt,
                    basis.priceOpt,
                    basis.priceTOpt,
                    basis.qtyOpt,
                    basis.ordRoute4,
                    FSharpOption<OrderUtil.Trigger>.Some(trigger)));
            }
        } //class E0011TrgPriceReplaceCheck
    } //class
} //ns
