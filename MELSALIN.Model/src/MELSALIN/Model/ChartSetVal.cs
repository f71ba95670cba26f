/*
 * Models a chart-set value as an F# union over an abstract base and two nested case classes. It is
 * either one lazily built Chart.ChartSet (UniChartSet, tag 0) or a lazily built array of them
 * (MultiChartSet, tag 1). Outside this assembly, values can only be made through NewUniChartSet
 * and NewMultiChartSet, because the base and case constructors are internal. Equality first checks
 * that both sides are the same case and then compares the stored Lazy objects with F# generic
 * equality; hashing seeds with the case index before mixing in the Lazy's hash. None of these
 * members reads a Lazy's Value directly, and the debugger display and the two debug-view classes
 * only expose the stored Lazy.
 */
using System;
using System.Collections;

namespace MELSALIN.Model
{
    [Serializable]
    [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract class ChartSetVal : IEquatable<ChartSetVal>, global::System.Collections.IStructuralEquatable
    {
        /// <summary>
        /// The internal constructor limits subclasses to this assembly, so callers see only the
        /// UniChartSet and MultiChartSet cases.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ChartSetVal()
        {
        }

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        public static ChartSetVal NewUniChartSet(global::System.Lazy<Chart.ChartSet> _v)
        {
            return new ChartSetVal.UniChartSet(_v);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsUniChartSet
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get { return this is UniChartSet; }
        }

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        public static ChartSetVal NewMultiChartSet(global::System.Lazy<Chart.ChartSet[]> _vs)
        {
            return new ChartSetVal.MultiChartSet(_vs);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsMultiChartSet
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get { return this is MultiChartSet; }
        }

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            get
            {
                int tag;
                if (this is MultiChartSet)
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

        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal object __DebugDisplay()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ChartSetVal, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ChartSetVal, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ChartSetVal, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ChartSetVal, string>, Microsoft.FSharp.Core.Unit, string, string, ChartSetVal>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Seeds hash with the case index before mixing in the Lazy's hash, so the same inner hash
        /// gives a different result per case. Trace with inner hash h: UniChartSet gives
        /// -1640531527 + h + ((0 &lt;&lt; 6) + (0 &gt;&gt; 2)) = -1640531527 + h; MultiChartSet
        /// gives -1640531527 + h + ((1 &lt;&lt; 6) + (1 &gt;&gt; 2)) = -1640531527 + h + 64.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int hash = 0;
                UniChartSet uniChartSet;
                if (this is UniChartSet)
                {
                    uniChartSet = (UniChartSet)this;
                    hash = 0;
                    hash = -1640531527 +
                        (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare
                             .GenericHashWithComparerIntrinsic<global::System.Lazy<Chart.ChartSet>>(comp, uniChartSet._v) +
                         ((hash << 6) + (hash >> 2)));
                    return hash;
                }

                // Any instance that is not UniChartSet is cast to MultiChartSet, which holds
                // because these are the only two cases defined here.
                MultiChartSet multiChartSet;
                multiChartSet = (MultiChartSet)this;
                hash = 1;
                hash = -1640531527 +
                    (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare
                         .GenericHashWithComparerIntrinsic<global::System.Lazy<Chart.ChartSet[]>>(comp, multiChartSet._vs) +
                     ((hash << 6) + (hash >> 2)));
                return hash;
            }

            return 0;
        }

        public sealed override int GetHashCode()
        {
            // Routes through the comparer overload with F#'s GenericEqualityComparer, so both hash
            // paths share one formula.
            return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for null or a non-ChartSetVal; otherwise the tags must match before
        /// payloads are compared, so a UniChartSet never equals a MultiChartSet.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                ChartSetVal other = obj as ChartSetVal;
                if (other != null)
                {
                    int thisTag;
                    int thisTagValue;
                    ChartSetVal thisCase = this;
                    if (thisCase is MultiChartSet)
                    {
                        thisTagValue = 1;
                    }
                    else
                    {
                        thisTagValue = 0;
                    }

                    thisTag = thisTagValue;
                    int otherTag;
                    int otherTagValue;
                    ChartSetVal otherCase = other;
                    if (otherCase is MultiChartSet)
                    {
                        otherTagValue = 1;
                    }
                    else
                    {
                        otherTagValue = 0;
                    }

                    otherTag = otherTagValue;
                    if (thisTag == otherTag)
                    {
                        UniChartSet thisUni, otherUni;
                        // With equal tags, when this is UniChartSet the other side also has tag 0
                        // and is cast to the same case.
                        if (this is UniChartSet)
                        {
                            thisUni = (UniChartSet)this;
                            otherUni = (UniChartSet)other;
                            // Compares the two Lazy wrappers with F# generic equality under comp;
                            // the wrapped value is not requested here.
                            return
                                global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare
                                    .GenericEqualityWithComparerIntrinsic<global::System.Lazy<Chart.ChartSet>>(comp, thisUni._v,
                                        otherUni._v);
                        }

                        // Both tags are 1 on this path, so both sides are cast to MultiChartSet
                        // and their Lazy arrays compared under comp.
                        MultiChartSet thisMulti = (MultiChartSet)this;
                        MultiChartSet otherMulti = (MultiChartSet)other;
                        return
                            global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare
                                .GenericEqualityWithComparerIntrinsic<global::System.Lazy<Chart.ChartSet[]>>(
                                    comp,
                                    thisMulti._vs, otherMulti._vs);
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }


        /// <summary>
        /// Same case check as the comparer overload, but the payloads go through
        /// GenericEqualityERIntrinsic without an external comparer; a null argument gives false.
        /// </summary>
        public bool Equals(ChartSetVal obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int thisTag;
                    int thisTagValue;
                    ChartSetVal thisCase = this;
                    if (thisCase is MultiChartSet)
                    {
                        thisTagValue = 1;
                    }
                    else
                    {
                        thisTagValue = 0;
                    }

                    thisTag = thisTagValue;
                    int otherTag;
                    int otherTagValue;
                    ChartSetVal otherCase = obj;
                    if (otherCase is MultiChartSet)
                    {
                        otherTagValue = 1;
                    }
                    else
                    {
                        otherTagValue = 0;
                    }

                    otherTag = otherTagValue;
                    if (thisTag == otherTag)
                    {
                        UniChartSet thisUni, otherUni;
                        if (this is UniChartSet)
                        {
                            thisUni = (UniChartSet)this;
                            otherUni = (UniChartSet)obj;
                            return
                                global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare
                                    .GenericEqualityERIntrinsic<global::System.Lazy<Chart.ChartSet>>(thisUni._v, otherUni._v);
                        }

                        MultiChartSet thisMulti = (MultiChartSet)this;
                        MultiChartSet otherMulti = (MultiChartSet)obj;
                        return
                            global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare
                                .GenericEqualityERIntrinsic<global::System.Lazy<Chart.ChartSet[]>>(thisMulti._vs, otherMulti._vs);
                    }

                    return false;
                }

                return false;
            }

            return !(obj != null);
        }

        public sealed override bool Equals(object obj)
        {
            // Null and non-ChartSetVal arguments give false; anything else goes to the typed
            // Equals.
            ChartSetVal other = obj as ChartSetVal;
            if (other != null)
            {
                return Equals(other);
            }

            return false;
        }

        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialNameAttribute]
        [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(UniChartSetDebugView))]
        [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public class UniChartSet : ChartSetVal
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UniChartSet(global::System.Lazy<Chart.ChartSet> _v)
            {
                this._v = _v;
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(
                global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::System.Lazy<Chart.ChartSet> _v;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(
                global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            public global::System.Lazy<Chart.ChartSet> SingleChartSet
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return this._v; }
            }
        }

        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialNameAttribute]
        [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(MultiChartSetDebugView))]
        [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
        public class MultiChartSet : ChartSetVal
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MultiChartSet(global::System.Lazy<Chart.ChartSet[]> _vs)
            {
                this._vs = _vs;
            }

            [global::System.Diagnostics.DebuggerBrowsableAttribute(
                global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::System.Lazy<Chart.ChartSet[]> _vs;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(
                global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            public global::System.Lazy<Chart.ChartSet[]> ChartSets
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return this._vs; }
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal class UniChartSetDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(
                global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal UniChartSet _obj;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public UniChartSetDebugView(UniChartSet obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(
                global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            public global::System.Lazy<Chart.ChartSet> SingleChartSet
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return this._obj._v; }
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal class MultiChartSetDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(
                global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal MultiChartSet _obj;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public MultiChartSetDebugView(MultiChartSet obj)
            {
                this._obj = obj;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(
                global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            public global::System.Lazy<Chart.ChartSet[]> ChartSets
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get { return this._obj._vs; }
            }
        }
    }
}
