/*
 * Holds a sell-side and a buy-side array of margin terms plus one selected term in
 * _selectedPRILENORSub, and defines the small F# function objects that OrderUtil passes to
 * collection, async and pick helpers. setMrgnTTs fills both arrays and seeds the selection, which
 * pick and mrgnTTBySide then read. pick offers the merged, de-duplicated, sorted terms as labelled
 * choices, writes the chosen term back, and sends the choice set to the view. mrgnTTBySide reports
 * the shared selection for one side only when that side's array holds it. MrgnTTSetV is a two-case
 * union wrapping either a MrgnTTSet or a MultiGenMrgnTTSet, with equality and hashing over the
 * wrapped value.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static MELSALIN.Model.Setting;
using System;
using System.Windows.Input;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        public partial class MultiGenMrgnTTSet
        {
            /// <summary>
            /// Builds the choice list by joining the sell array and then the buy array, dropping
            /// repeats with Seq.distinct, ordering with sortMrgnTTs and pairing each term with its
            /// long label. For example, sell [A, B] and buy [B, C] give three entries, not four.
            /// The async from doPick is returned without being run here.
            /// </summary>
            internal FSharpAsync<Unit> pick()
            {
                LongNamePairer pairer = new LongNamePairer();
                BaseDef.MarginTerm[] mTTs = ArrayModule.Concat<BaseDef.MarginTerm>(FSharpList<BaseDef.MarginTerm[]>.Cons(_sellMTTs, FSharpList<BaseDef.MarginTerm[]>.Cons(_buyMTTs, FSharpList<BaseDef.MarginTerm[]>.Empty)));
                FSharpList<Tuple<string, BaseDef.MarginTerm>> items = SeqModule.ToList<Tuple<string, BaseDef.MarginTerm>>(SeqModule.Map<BaseDef.MarginTerm, Tuple<string, BaseDef.MarginTerm>>(pairer, OrderUtil.sortMrgnTTs(SeqModule.Distinct<BaseDef.MarginTerm>(mTTs))));
                // The current selection is read once, when the pick is built, and handed to doPick
                // as its starting value.
                BaseDef.MarginTerm value = _selectedPRILENORSub.Value;
                SelectedPRILENORSetter select = new SelectedPRILENORSetter(this);
                FSharpList<Tuple<string, BaseDef.MarginTerm>> source = items;
                // selectOption passes each option through unchanged.
                IdentityMapper selectOption = new IdentityMapper();
                FSharpFunc<ViewMessage, Unit> func2 = postVMsg;
                // Choosing an item writes the chosen term into _selectedPRILENORSub through
                // SelectedPRILENORSetter. The pick set is then sent to the view as a VMSelect message
                // through postVMsg.
                return ModelCommonUtil.doPick<BaseDef.MarginTerm, FSharpFunc<object, object>>(value, select, source, selectOption, new PickSetViewDispatcher(func2));
            }

            /// <summary>
            /// Returns the shared selection only if the array for the given side contains it, and
            /// None otherwise. For example, with sell [A, B], buy [B] and A selected, Sell gives A
            /// and Buy gives None; with B selected, both sides give B.
            /// </summary>
            internal BaseDef.MarginTerm mrgnTTBySide(BaseDef.Side side)
            {
                MultiGenMrgnTTSet multiGenMrgnTTSet = this;
                BaseDef.MarginTerm[] v;
                if (side == BaseDef.Side.Sell)
                {
                    v = _sellMTTs;
                }
                else if (side == BaseDef.Side.Buy)
                {
                    v = _buyMTTs;
                }
                else
                {
                    // Any Side value other than Sell or Buy gets an empty array, so the
                    // containment test fails and the result is None.
                    v = new BaseDef.MarginTerm[0];
                }
                BaseDef.MarginTerm[] mrgnTTs = v;
                if (multiGenMrgnTTSet.contains<BaseDef.MarginTerm>(mrgnTTs, _selectedPRILENORSub.Value))
                {
                    return _selectedPRILENORSub.Value;
                }
                return BaseDef.MarginTerm.None;
            }

            /// <summary>
            /// CompilationArgumentCounts marks the two arrays as separate curried arguments for F#
            /// callers. The method stores both arrays and then chooses the starting selection from
            /// their union.
            /// </summary>
            [CompilationArgumentCounts(new int[] {
                    1,
                    1})]
            internal void setMrgnTTs(BaseDef.MarginTerm[] sellMTTs, BaseDef.MarginTerm[] buyMTTs)
            {
                // The arrays are stored before the selection is written, so mrgnTTBySide already
                // checks against the new arrays once the new value is in place.
                _sellMTTs = sellMTTs;
                _buyMTTs = buyMTTs;
                ISettingMgr iSettingMgr = (ISettingMgr)MELSALIN.Services.resolveByType(typeof(ISettingMgr));
                BaseDef.MarginTerm[] mrgnTTs = ArrayModule.Append<BaseDef.MarginTerm>(sellMTTs, buyMTTs);
                MELSALIN.Common.CommonUtil.Subject<BaseDef.MarginTerm> selectedPRILENORSub = _selectedPRILENORSub;
                BaseDef.MarginTerm seidoIppanMrg = iSettingMgr.UserSetting.DefMarginTradeT;
                BaseDef.MarginTerm mrgnTT;
                // The user's default margin term wins whenever either side offers it. For example,
                // with default D, sell [A] and buy [D], the selection is D. With sell [A, B] and
                // buy [] instead, D is absent and the first term of the sorted union is used.
                if (ArrayModule.Exists<BaseDef.MarginTerm>(new MrgnTTEqualityPredicate(seidoIppanMrg), mrgnTTs))
                {
                    mrgnTT = iSettingMgr.UserSetting.DefMarginTradeT;
                }
                else if (mrgnTTs != null && mrgnTTs.Length == 0)
                {
                    mrgnTT = BaseDef.MarginTerm.None;
                }
                else
                {
                    // Only a non-empty union reaches this branch. The choice depends on
                    // sortMrgnTTs's order, not on which side a term came from.
                    mrgnTT = SeqModule.Head<BaseDef.MarginTerm>(OrderUtil.sortMrgnTTs(mrgnTTs));
                }
                // The selection is written exactly once per call, after the branch has decided.
                selectedPRILENORSub.Value = mrgnTT;
            }
        }

        /// <summary>
        /// Maps a term to a pair of flags: whether the sell array holds it and whether the buy
        /// array holds it. B in both arrays gives (true, true), and a term in neither gives (false,
        /// false).
        /// </summary>
        [Serializable]
        internal sealed class SideMembershipMapper : FSharpFunc<BaseDef.MarginTerm, Tuple<bool, bool>>
        {
            public MultiGenMrgnTTSet @this;

            public override Tuple<bool, bool> Invoke(BaseDef.MarginTerm v)
            {
                return new Tuple<bool, bool>(@this.contains<BaseDef.MarginTerm>(@this._sellMTTs, v), @this.contains<BaseDef.MarginTerm>(@this._buyMTTs, v));
            }
        }

        /// <summary>
        /// Gives the short text of a term via mrgnTTToS, where LongNamePairer uses the long form.
        /// </summary>
        [Serializable]
        internal sealed class MrgnTTStringMapper : FSharpFunc<BaseDef.MarginTerm, string>
        {
            internal MrgnTTStringMapper()
            {
            }

            public override string Invoke(BaseDef.MarginTerm v)
            {
                return OrderUtil.mrgnTTToS(v);
            }
        }

        /// <summary>
        /// Ignores its argument. Each invocation calls pick again, so the list reflects the arrays
        /// and selection current at that moment.
        /// </summary>
        [Serializable]
        internal sealed class PickAsyncInvoker : FSharpFunc<object, FSharpAsync<Unit>>
        {
            public MultiGenMrgnTTSet @this;

            public override FSharpAsync<Unit> Invoke(object arg)
            {
                return @this.pick();
            }
        }

        /// <summary>
        /// Tests with F# generic equality against the captured value, so structural values compare
        /// by content rather than by reference.
        /// </summary>
        [Serializable]
        internal sealed class EqualityPredicate<T> : FSharpFunc<T, bool>
        {
            public T Expected;

            internal EqualityPredicate(T expected)
            {
                Expected = expected;
            }

            public override bool Invoke(T y)
            {
                return HashCompare.GenericEqualityIntrinsic<T>(Expected, y);
            }
        }

        /// <summary>
        /// Puts the long label first and the term second. SelectedPRILENORSetter unpacks this same
        /// tuple shape when a choice is made.
        /// </summary>
        [Serializable]
        internal sealed class LongNamePairer : FSharpFunc<BaseDef.MarginTerm, Tuple<string, BaseDef.MarginTerm>>
        {
            internal LongNamePairer()
            {
            }

            public override Tuple<string, BaseDef.MarginTerm> Invoke(BaseDef.MarginTerm v)
            {
                return new Tuple<string, BaseDef.MarginTerm>(OrderUtil.mrgnTTToLongS(v), v);
            }
        }

        [Serializable]
        internal sealed partial class SelectedPRILENORSetter : FSharpFunc<Tuple<string, BaseDef.MarginTerm>, Unit>
        {
            public MultiGenMrgnTTSet @this;

            internal SelectedPRILENORSetter(MultiGenMrgnTTSet @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// The label is unpacked but unused, so only the term reaches the subject. Returning
            /// null is the F# unit value.
            /// </summary>
            public override Unit Invoke(Tuple<string, BaseDef.MarginTerm> tupledArg)
            {
                string item1 = tupledArg.Item1;
                BaseDef.MarginTerm item2 = tupledArg.Item2;
                @this._selectedPRILENORSub.Value = item2;
                return null;
            }
        }

        /// <summary>
        /// Returns its argument unchanged. pick uses it as the option mapping for doPick.
        /// </summary>
        [Serializable]
        internal sealed class IdentityMapper : FSharpFunc<object, object>
        {
            internal IdentityMapper()
            {
            }

            public override object Invoke(object x)
            {
                return x;
            }
        }

        /// <summary>
        /// Wraps each PickSet in a VMSelect view message and forwards it through the captured
        /// postVMsg function.
        /// </summary>
        [Serializable]
        internal sealed class PickSetViewDispatcher : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            internal PickSetViewDispatcher(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Compares each term with the captured anchor using the type's == operator. setMrgnTTs
        /// uses it to ask whether the user's default term is on offer.
        /// </summary>
        [Serializable]
        internal sealed class MrgnTTEqualityPredicate : FSharpFunc<BaseDef.MarginTerm, bool>
        {
            public BaseDef.MarginTerm Anchor;

            internal MrgnTTEqualityPredicate(BaseDef.MarginTerm anchor)
            {
                Anchor = anchor;
            }

            public override bool Invoke(BaseDef.MarginTerm y)
            {
                return Anchor == y;
            }
        }

        /// <summary>
        /// Two-case union: case 0 wraps a MrgnTTSet and case 1 wraps a MultiGenMrgnTTSet. Values
        /// are built only through the NewUniGenMrgnTTSetV and NewMultiGenMrgnTTSetV factories,
        /// since the base and case constructors are internal. Equality first requires the same case
        /// and then compares the wrapped value.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class MrgnTTSetV : IEquatable<OrderUtil.MrgnTTSetV>, System.Collections.IStructuralEquatable
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal MrgnTTSetV()
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static OrderUtil.MrgnTTSetV NewUniGenMrgnTTSetV(OrderUtil.MrgnTTSet _mrgnTTSet)
            { return new OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV(_mrgnTTSet); }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsUniGenMrgnTTSetV
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return this is OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV; }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static OrderUtil.MrgnTTSetV NewMultiGenMrgnTTSetV(OrderUtil.MultiGenMrgnTTSet _mrgnTTSet)
            { return new OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV(_mrgnTTSet); }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsMultiGenMrgnTTSetV
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return this is OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV; }
            }

            /// <summary>
            /// Derived from the runtime type. Any instance that is not the MultiGen case reports 0.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    int tag;
                    if (this is OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)
                    {
                        tag = 1;
                    }
                    else
                    {
                        tag = 0;
                    }
                    return tag;
                }
            }

            /// <summary>
            /// Backs the DebuggerDisplay attribute with F# structured formatting, keeping the
            /// printed text to about 8 levels of depth.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderUtil.MrgnTTSetV, string>>((PrintfFormat<FSharpFunc<OrderUtil.MrgnTTSetV, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<OrderUtil.MrgnTTSetV, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Prints the union case and its payload with F# %+A structured formatting.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderUtil.MrgnTTSetV, string>>((PrintfFormat<FSharpFunc<OrderUtil.MrgnTTSetV, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<OrderUtil.MrgnTTSetV, string>, Unit, string, string, OrderUtil.MrgnTTSetV>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Seeds the hash with the case tag, mixes it as (hash &lt;&lt; 6) + (hash &gt;&gt; 2),
            /// and adds the payload hash and a fixed constant. Tag 0 mixes to 0 and tag 1 mixes to
            /// 64 + 0 = 64, so the two cases differ by 64 for payloads with equal hashes.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    if (this is OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)
                    {
                        OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV uniGen = (OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)this;
                        hash = 0;
                        hash = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<OrderUtil.MrgnTTSet>(comp, uniGen.mrgnTTSet) + ((hash << 6) + (hash >> 2)));
                    }
                    else
                    {
                        OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV multiGen = (OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)this;
                        hash = 1;
                        hash = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<OrderUtil.MultiGenMrgnTTSet>(comp, multiGen.mrgnTTSet) + ((hash << 6) + (hash >> 2)));
                    }
                    return hash;
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Uses the F# generic equality comparer, so it agrees with the typed Equals for
            /// structural payloads.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equality under a caller-supplied comparer, used by structural collections. A
            /// non-MrgnTTSetV argument gives false.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    OrderUtil.MrgnTTSetV other = obj as OrderUtil.MrgnTTSetV;
                    if (other != null)
                    {
                        int thisTag;
                        int tag;
                        OrderUtil.MrgnTTSetV mrgnTTSetV = this;
                        if (mrgnTTSetV is OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)
                        {
                            tag = 1;
                        } else
                        {
                            tag = 0;
                        }
                        thisTag = tag;
                        OrderUtil.MrgnTTSetV mrgnTTSetV2 = other;
                        int otherTag;
                        if ((object)mrgnTTSetV2 is OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)
                        {
                            otherTag = 1;
                        }
                        else
                        {
                            otherTag = 0;
                        }
                        tag = otherTag;
                        // Different cases are unequal at once, without looking at either payload.
                        if (thisTag == tag)
                        {
                            if (this is OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)
                            {
                                var thisUniGen = (OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)this;
                                var otherUniGen = (OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)other;
                                // The same case is known for both sides here, so both casts
                                // succeed. The payloads are compared with the supplied comparer.
                                return HashCompare.GenericEqualityWithComparerIntrinsic<OrderUtil.MrgnTTSet>(comp, thisUniGen.mrgnTTSet, otherUniGen.mrgnTTSet);
                            }
                            else
                            {
                                OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV thisMultiGen = (OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)this;
                                OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV otherMultiGen = (OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)other;
                                return HashCompare.GenericEqualityWithComparerIntrinsic<OrderUtil.MultiGenMrgnTTSet>(comp, thisMultiGen.mrgnTTSet, otherMultiGen.mrgnTTSet);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Typed equality: same rules as above, but payloads are compared with F#'s
            /// equivalence-relation form of generic equality instead of a supplied comparer.
            /// </summary>
            public bool Equals(OrderUtil.MrgnTTSetV obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int thisTag;
                        int tag;
                        OrderUtil.MrgnTTSetV mrgnTTSetV = this;
                        if (mrgnTTSetV is OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)
                        {
                            tag = 1;
                        }
                        else
                        {
                            tag = 0;
                        }
                        thisTag = tag;
                        OrderUtil.MrgnTTSetV mrgnTTSetV2 = obj;
                        int otherTag;
                        if ((object)mrgnTTSetV2 is OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)
                        {
                            otherTag = 1;
                        }
                        else
                        {
                            otherTag = 0;
                        }
                        tag = otherTag;
                        if (thisTag == tag)
                        {
                            if (this is OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)
                            {
                                var thisUniGen = (OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)this;
                                var otherUniGen = (OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV)obj;
                                return HashCompare.GenericEqualityERIntrinsic<OrderUtil.MrgnTTSet>(thisUniGen.mrgnTTSet, otherUniGen.mrgnTTSet);
                            }
                            else
                            {
                                OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV thisMultiGen = (OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)this;
                                OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV otherMultiGen = (OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV)obj;
                                return HashCompare.GenericEqualityERIntrinsic<OrderUtil.MultiGenMrgnTTSet>(thisMultiGen.mrgnTTSet, otherMultiGen.mrgnTTSet);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Null and objects of any other type give false. Everything else goes to the typed
            /// Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                OrderUtil.MrgnTTSetV other = obj as OrderUtil.MrgnTTSetV;
                if (other != null)
                {
                    return Equals(other);
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Case 0. The payload is kept in a readonly field set once by the internal
            /// constructor, and is exposed through the mrgnTTSet property.
            /// </summary>
            [Serializable]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerTypeProxy(typeof(OrderUtil.MrgnTTSetV.UniGenDebugProxy))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class UniGenMrgnTTSetV : OrderUtil.MrgnTTSetV
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly OrderUtil.MrgnTTSet _mrgnTTSet;

                [System.Diagnostics.DebuggerNonUserCode]
                internal UniGenMrgnTTSetV(OrderUtil.MrgnTTSet _mrgnTTSet)
                {
                    this._mrgnTTSet = _mrgnTTSet;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public OrderUtil.MrgnTTSet mrgnTTSet
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get { return _mrgnTTSet; }
                }
            }

            /// <summary>
            /// Case 1. Same layout as case 0, but it wraps a MultiGenMrgnTTSet.
            /// </summary>
            [Serializable]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerTypeProxy(typeof(OrderUtil.MrgnTTSetV.MultiGenDebugProxy))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class MultiGenMrgnTTSetV : OrderUtil.MrgnTTSetV
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly OrderUtil.MultiGenMrgnTTSet _mrgnTTSet;

                [System.Diagnostics.DebuggerNonUserCode]
                internal MultiGenMrgnTTSetV(OrderUtil.MultiGenMrgnTTSet _mrgnTTSet)
                {
                    this._mrgnTTSet = _mrgnTTSet;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public OrderUtil.MultiGenMrgnTTSet mrgnTTSet
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get { return _mrgnTTSet; }
                }
            }

            /// <summary>
            /// The debugger shows this proxy in place of the case object, so the payload appears as
            /// a mrgnTTSet member rather than the hidden field.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal class UniGenDebugProxy
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV _obj;

                [System.Diagnostics.DebuggerNonUserCode]
                public UniGenDebugProxy(OrderUtil.MrgnTTSetV.UniGenMrgnTTSetV obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public OrderUtil.MrgnTTSet mrgnTTSet
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get { return _obj._mrgnTTSet; }
                }
            }

            /// <summary>
            /// Debugger view for case 1, built the same way as the case 0 proxy.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal class MultiGenDebugProxy
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV _obj;

                [System.Diagnostics.DebuggerNonUserCode]
                public MultiGenDebugProxy(OrderUtil.MrgnTTSetV.MultiGenMrgnTTSetV obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public OrderUtil.MultiGenMrgnTTSet mrgnTTSet
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get { return _obj._mrgnTTSet; }
                }
            }
        }

        /// <summary>
        /// Turns an ICommand into an F# unit function. Invoking it executes the command with a null
        /// parameter and ignores the unit argument.
        /// </summary>
        [Serializable]
        internal sealed class CommandExecutor : FSharpFunc<Unit, Unit>
        {
            public ICommand cmd;

            internal CommandExecutor(ICommand cmd)
            {
                this.cmd = cmd;
            }

            public override Unit Invoke(Unit arg)
            {
                cmd.Execute(null);
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and returns (sell term, buy term) from mrgnTTBySide. For example,
        /// with A selected and only the sell array holding A, the result is (A, None).
        /// </summary>
        [Serializable]
        internal sealed class MultiGenSidePairFactory : FSharpFunc<BaseDef.MarginTerm, Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm>>
        {
            public MultiGenMrgnTTSet mrgnTTSet;

            internal MultiGenSidePairFactory(MultiGenMrgnTTSet mrgnTTSet)
            {
                this.mrgnTTSet = mrgnTTSet;
            }

            public override Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm> Invoke(BaseDef.MarginTerm arg)
            {
                return new Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm>(mrgnTTSet.mrgnTTBySide(BaseDef.Side.Sell), mrgnTTSet.mrgnTTBySide(BaseDef.Side.Buy));
            }
        }

        /// <summary>
        /// Ignores the SeidoIppan argument and returns the sell and buy terms from the wrapped
        /// MrgnTTSet's mrgnTTBySide, in that order.
        /// </summary>
        [Serializable]
        internal sealed class PairWithMrgnTTs : FSharpFunc<BaseDef.SeidoIppan, Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm>>
        {
            public MrgnTTSet mrgnTTSet;

            internal PairWithMrgnTTs(MrgnTTSet mrgnTTSet)
            {
                this.mrgnTTSet = mrgnTTSet;
            }

            public override Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm> Invoke(BaseDef.SeidoIppan arg)
            {
                return new Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm>(mrgnTTSet.mrgnTTBySide(BaseDef.Side.Sell), mrgnTTSet.mrgnTTBySide(BaseDef.Side.Buy));
            }
        }

        [Serializable]
        internal sealed partial class DuplicateMrgnTT : FSharpFunc<BaseDef.MarginTerm, Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm>>
        {
            internal DuplicateMrgnTT()
            {
            }
        }
    }
}
