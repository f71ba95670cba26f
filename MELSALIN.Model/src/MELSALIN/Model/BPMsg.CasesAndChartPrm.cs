/*
 * Defines two immutable data types with structural equality. BPMsg is a three-case union of
 * messages: register an IDataHandler<ChDatum> for a DataType, unregister, or carry a batch of
 * ChDatum values. ChartPrm is a record of a ticket string, a derivative flag and a
 * SymbolInfoLayout. Callers build BPMsg cases through the NewBPMReg and NewBPMData factories or
 * the shared BPMUnReg instance, then branch on Tag or the Is* properties. Both types fold field
 * hashes with the same mixing step and keep their Equals and GetHashCode overloads in step, and
 * ChartPrm also orders instances field by field.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Trading;
using Trading.Chart;
using Trading.SeriesData;
using DataType = Trading.Chart.BaseTypes.DataType;

namespace MELSALIN.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class BPMsg : IEquatable<BPMsg>, IStructuralEquatable
    {
        /// <summary>
        /// The single instance that BPMUnReg hands out. That case has no fields, so one shared
        /// object serves every caller.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly BPMsg _unique_BPMUnReg = (BPMsg)new BPMsg._BPMUnReg();

        /// <summary>
        /// The internal constructor keeps code outside the assembly from adding further cases, so
        /// Tag and the equality switches only have to handle the three nested classes.
        /// </summary>
        [DebuggerNonUserCode]
        internal BPMsg()
        {
        }

        /// <summary>
        /// Builds the registration case from the arguments as given, with no null checks.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static BPMsg NewBPMReg(DataType _dType, IDataHandler<ChDatum> item2)
        {
            return (BPMsg) new BPMsg.BPMReg(_dType, item2);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsBPMReg
        {
            [DebuggerNonUserCode] get { return this is BPMsg.BPMReg; }
        }

        /// <summary>
        /// Always returns the same shared instance, so a reference check against BPMUnReg works for
        /// values taken from here; Equals still treats any two _BPMUnReg objects as equal.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static BPMsg BPMUnReg
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return BPMsg._unique_BPMUnReg; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsBPMUnReg
        {
            [DebuggerNonUserCode] get { return this is BPMsg._BPMUnReg; }
        }

        /// <summary>
        /// Stores the array reference without copying it, so later changes the caller makes to the
        /// array show through Item and alter equality and hashing.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static BPMsg NewBPMData(ChDatum[] item)
        {
            return (BPMsg) new BPMsg.BPMData(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsBPMData
        {
            [DebuggerNonUserCode] get { return this is BPMsg.BPMData; }
        }

        /// <summary>
        /// Maps _BPMUnReg to 1 and BPMData to 2. BPMReg is the fallthrough, so any BPMsg that is
        /// neither of the other two reports 0.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this is BPMsg.BPMData ? 2 : (this is BPMsg._BPMUnReg ? 1 : 0);
            }
        }

        /// <summary>
        /// Supplies the text for the DebuggerDisplay attributes, using F# structured printing like
        /// ToString but with its own format string.
        /// </summary>
        [DebuggerNonUserCode, SpecialName]
        internal object __DebugDisplay()
        {
            return (object) ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BPMsg, string>>(new PrintfFormat<FSharpFunc<BPMsg, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BPMsg, string>>(new PrintfFormat<FSharpFunc<BPMsg, string>, Unit, string, string, BPMsg>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Starts from the case's tag and folds in each field as C + (fieldHash + (h &lt;&lt; 6) +
        /// (h &gt;&gt; 2)), with C the fixed constant below and int overflow wrapping silently. For
        /// BPMReg the handler is folded in before dType, so reordering these lines changes every
        /// hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num1 = 0;
                switch (this)
                {
                    case BPMsg.BPMReg _:
                        BPMsg.BPMReg bpmReg = (BPMsg.BPMReg)this;
                        num1 = 0;
                        num1 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IDataHandler<ChDatum>>(comp, bpmReg.item2) + (num1 << 6) + (num1 >> 2));
                        num1 = -1640531527 + (bpmReg._dType.GetHashCode(comp) + (num1 << 6) + (num1 >> 2));
                        return num1;
                    case BPMsg.BPMData _:
                        BPMsg.BPMData bpmData = (BPMsg.BPMData)this;
                        num1 = 2;
                        num1 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ChDatum[]>(comp, bpmData.item) + (num1 << 6) + (num1 >> 2));
                        return num1;
                    default:
                        // A _BPMUnReg has no fields to mix, so it reaches this branch and hashes
                        // to its tag, 1.
                        return this is BPMsg.BPMData ? 2 : (this is BPMsg._BPMUnReg ? 1 : 0);
                }
            }

            return 0;
        }

        /// <summary>
        /// Uses the F# generic equality comparer, so this hash agrees with Equals(BPMsg), which
        /// compares the fields with the same generic helpers.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Equality first requires matching tags, then compares the case's fields with the supplied
        /// comparer. For BPMReg, dType is compared before the handler, and the handler is checked
        /// only when the dTypes match. Cases with matching tags and no fields are equal, and a
        /// non-BPMsg obj gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj as BPMsg != null)
                {
                    int num1 = this is BPMsg.BPMData ? 2 : (this is BPMsg._BPMUnReg ? 1 : 0);
                    BPMsg bpMsg = obj as BPMsg;
                    int num2 = bpMsg is BPMsg.BPMData ? 2 : (bpMsg is BPMsg._BPMUnReg ? 1 : 0);
                    // Equal tags mean both objects are the same nested class, which is what makes
                    // the casts of obj in the branches below succeed.
                    if (num1 == num2)
                    {
                        switch (this)
                        {
                            case BPMsg.BPMReg _:
                                BPMsg.BPMReg bpmReg1 = (BPMsg.BPMReg)this;
                                BPMsg.BPMReg bpmReg2 = (BPMsg.BPMReg)obj;
                                return bpmReg1._dType.Equals(bpmReg2._dType, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IDataHandler<ChDatum>>(comp, bpmReg1.item2, bpmReg2.item2);
                            case BPMsg.BPMData _:
                                BPMsg.BPMData bpmData1 = (BPMsg.BPMData)this;
                                BPMsg.BPMData bpmData2 = (BPMsg.BPMData)obj;
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ChDatum[]>(comp, bpmData1.item, bpmData2.item);
                            default:
                                return true;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }
        /// <summary>
        /// Follows the same tag-then-fields steps as the comparer overload, but calls the F#
        /// generic equality helpers directly instead of taking a comparer.
        /// </summary>
        public bool Equals(BPMsg obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num1 = this is BPMsg.BPMData ? 2 : (this is BPMsg._BPMUnReg ? 1 : 0);
                    BPMsg bpMsg = obj;
                    int num2 = bpMsg is BPMsg.BPMData ? 2 : (bpMsg is BPMsg._BPMUnReg ? 1 : 0);
                    if (num1 == num2)
                    {
                        switch (this)
                        {
                            case BPMsg.BPMReg _:
                                BPMsg.BPMReg bpmReg1 = (BPMsg.BPMReg)this;
                                BPMsg.BPMReg bpmReg2 = (BPMsg.BPMReg)obj;
                                return bpmReg1._dType.Equals(bpmReg2._dType) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IDataHandler<ChDatum>>(bpmReg1.item2, bpmReg2.item2);
                            case BPMsg.BPMData _:
                                BPMsg.BPMData bpmData1 = (BPMsg.BPMData)this;
                                BPMsg.BPMData bpmData2 = (BPMsg.BPMData)obj;
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ChDatum[]>(bpmData1.item, bpmData2.item);
                            default:
                                return true;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }
        /// <summary>
        /// A null or non-BPMsg argument returns false before the typed overload runs.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            BPMsg bpMsg = obj as BPMsg;
            return bpMsg != null && this.Equals(bpMsg);
        }

        /// <summary>
        /// Registration case carrying a DataType and a handler. Both fields are readonly, so the
        /// message cannot change once the factory has built it.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(BPMsg.RegDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class BPMReg : BPMsg
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DataType _dType;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IDataHandler<ChDatum> item2;

            [DebuggerNonUserCode]
            internal BPMReg(DataType _dType, IDataHandler<ChDatum> item2)
            {
                this._dType = _dType;
                this.item2 = item2;
            }

            /// <summary>
            /// Exposes the hidden fields under their public names. The Field mapping numbers give
            /// case index 0 and field positions 0 and 1.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public DataType dType
            {
                [DebuggerNonUserCode] get { return this._dType; }
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            public IDataHandler<ChDatum> Item2
            {
                [DebuggerNonUserCode] get { return this.item2; }
            }
        }

        /// <summary>
        /// The fieldless unregister case is internal, so callers reach it only through
        /// BPMsg.BPMUnReg and detect it through IsBPMUnReg or Tag 1.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(BPMsg.UnRegDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _BPMUnReg : BPMsg
        {
            [DebuggerNonUserCode]
            internal _BPMUnReg()
            {
            }
        }

        /// <summary>
        /// Data case holding one ChDatum array. Readonly fixes only the reference, not the array's
        /// elements.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(BPMsg.DataDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class BPMData : BPMsg
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ChDatum[] item;

            [DebuggerNonUserCode]
            internal BPMData(ChDatum[] item)
            {
                this.item = item;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public ChDatum[] Item
            {
                [DebuggerNonUserCode] get { return this.item; }
            }
        }

        /// <summary>
        /// Debugger proxy that shows a BPMReg's two fields, since the backing fields are hidden
        /// from the debugger.
        /// </summary>
        [SpecialName]
        internal class RegDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal BPMsg.BPMReg _obj;

            [DebuggerNonUserCode]
            public RegDebugView(BPMsg.BPMReg obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public DataType dType
            {
                [DebuggerNonUserCode] get { return this._obj._dType; }
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            public IDataHandler<ChDatum> Item2
            {
                [DebuggerNonUserCode] get { return this._obj.item2; }
            }
        }

        /// <summary>
        /// Proxy for the fieldless case. It exposes no members, so the debugger shows only the
        /// DebuggerDisplay text.
        /// </summary>
        [SpecialName]
        internal class UnRegDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal BPMsg._BPMUnReg _obj;

            [DebuggerNonUserCode]
            public UnRegDebugView(BPMsg._BPMUnReg obj)
            {
                this._obj = obj;
            }
        }

        /// <summary>
        /// Proxy that exposes the array of a BPMData to the debugger.
        /// </summary>
        [SpecialName]
        internal class DataDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal BPMsg.BPMData _obj;

            [DebuggerNonUserCode]
            public DataDebugView(BPMsg.BPMData obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public ChDatum[] Item
            {
                [DebuggerNonUserCode] get { return this._obj.item; }
            }
        }
    }

    /// <summary>
    /// Record whose public surface is read-only: the three fields are internal and are assigned
    /// here only by the constructor. Equality, hashing and ordering all derive from these three
    /// fields.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ChartPrm : IEquatable<ChartPrm>, IStructuralEquatable, IComparable<ChartPrm>,
        IComparable, IStructuralComparable
    {
        /// <summary>
        /// Compared first, both ordinally in CompareTo and by string.Equals in Equals. It may be
        /// null, in which case it contributes 0 to the hash.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal string ticket;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool asDerivative;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal SymbolInfoLayout layout;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Ticket
        {
            get { return this.ticket; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public bool SInfoVMAsDeriv
        {
            get { return this.asDerivative; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public SymbolInfoLayout SInfoVMLayout
        {
            get { return this.layout; }
        }

        /// <summary>
        /// Stores the arguments as given, with no checks.
        /// </summary>
        public ChartPrm(string ticket, bool sInfoVMAsDeriv, SymbolInfoLayout sInfoVMLayout)
        {
            this.ticket = ticket;
            this.asDerivative = sInfoVMAsDeriv;
            this.layout = sInfoVMLayout;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChartPrm, string>>(
            new PrintfFormat<FSharpFunc<ChartPrm, string>, Unit, string, string, ChartPrm>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by ticket ordinally, then by the flag with false before true, then by layout
        /// through LanguagePrimitives.GenericComparer, and the first non-zero step decides. Ordinal
        /// comparison puts "B" before "a", and its result may be any negative or positive int
        /// rather than just -1 or 1. A null obj sorts before this instance, so the method returns
        /// 1.
        /// </summary>
        public int CompareTo(ChartPrm obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;

                    num = string.CompareOrdinal(this.ticket, obj.ticket);
                    if (num < 0)
                        return num;
                    if (num > 0)
                        return num;

                    int x = this.asDerivative ? 1 : 0;
                    int y = obj.asDerivative ? 1 : 0;
                    // Worked case: with this flag true and obj's false, x = 1 and y = 0, so x >= y
                    // holds and x <= y fails, giving 1.
                    num = x >= y ? (x <= y ? 0 : 1) : -1;
                    if (num < 0)
                        return num;
                    if (num > 0)
                        return num;

                    IComparer genericComparer3 = LanguagePrimitives.GenericComparer;

                    return this.layout.CompareTo((object)obj.layout, genericComparer3);
                }
                else
                    return 1;
            }
            else
                return obj == null ? 0 : -1;
        }
        /// <summary>
        /// obj must be a ChartPrm or null, because any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((ChartPrm)obj);
        }
        /// <summary>
        /// Same ordering as CompareTo(ChartPrm), except that layout is compared with the caller's
        /// comparer; the ticket and flag steps ignore comp.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ChartPrm chartPrm = (ChartPrm)obj;
            if (this != null)
            {
                if ((ChartPrm)obj != null)
                {
                    int num;
                    num = string.CompareOrdinal(this.ticket, chartPrm.ticket);
                    if (num < 0)
                        return num;
                    if (num > 0)
                        return num;

                    int x = this.asDerivative ? 1 : 0;
                    int y = chartPrm.asDerivative ? 1 : 0;
                    num = x >= y ? (x <= y ? 0 : 1) : -1;
                    if (num < 0)
                        return num;
                    if (num > 0)
                        return num;

                    return this.layout.CompareTo((object)chartPrm.layout, comp);
                }
                else
                    return 1;
            }
            else
                return obj == null ? 0 : -1;
        }
        /// <summary>
        /// Uses the same mixing step as BPMsg but starts from 0 and folds the fields in reverse
        /// order: layout, then the flag as 0 or 1, then ticket. The ticket goes through
        /// string.GetHashCode rather than comp, so it follows the runtime's string hashing whatever
        /// comparer is passed.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num1 = 0;
                // Since h starts at 0, both shifts yield 0, so this first step gives C +
                // layoutHash.
                num1 = -1640531527 + (this.layout.GetHashCode(comp) + (num1 << 6) + (num1 >> 2));
                num1 = -1640531527 + ((this.asDerivative ? 1 : 0) + (num1 << 6) + (num1 >> 2));
                int num4 = -1640531527;
                string ticket = this.ticket;
                int num5 = ticket != null ? ticket.GetHashCode() : 0;
                num1 = num4 + (num5 + (num1 << 6) + (num1 >> 2));
                return num1;
            }
            else
                return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Checks ticket, then flag, then layout, stopping at the first mismatch, so layout is
        /// consulted only when the first two match. The static string.Equals is ordinal and treats
        /// two nulls as equal, which agrees with CompareOrdinal in CompareTo.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj as ChartPrm != null)
                {
                    if (string.Equals(this.ticket, ((ChartPrm)obj).ticket))
                    {
                        if (this.asDerivative == ((ChartPrm)obj).asDerivative)
                            return this.layout.Equals((object)((ChartPrm)obj).layout, comp);
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }
        /// <summary>
        /// Typed counterpart of the comparer overload that calls layout's own Equals without a
        /// comparer.
        /// </summary>
        public bool Equals(ChartPrm obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(this.ticket, obj.ticket))
                    {
                        if (this.asDerivative == obj.asDerivative)
                            return this.layout.Equals(obj.layout);
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }
        /// <summary>
        /// A null argument or one of another type returns false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            ChartPrm chartPrm = obj as ChartPrm;
            return chartPrm != null && this.Equals(chartPrm);
        }
    }
}
