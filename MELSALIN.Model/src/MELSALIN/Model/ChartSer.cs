/*
 * Pairs a ChartPrm with a ChartData as one immutable record; the constructor sets both and Prm and
 * Data read them. Ordering compares Prm first and falls back to Data only on a tie, and equality
 * needs both parts equal, so each operation delegates to the matching method of the two field
 * types. The overloads that take a comparer forward the caller's comparer to both fields, while
 * the plain ones use F# GenericComparer or the fields' own Equals. Every comparison between two
 * non-null records calls methods on both fields of this instance, so those fields are expected to
 * be non-null.
 */
using System;
using System.Collections;

namespace MELSALIN.Model
{
    /// <summary>
    ///Chart prm and chart data brick
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ChartSer : IEquatable<ChartSer>, global::System.Collections.IStructuralEquatable, IComparable<ChartSer>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ChartPrm prmValue;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ChartData dataValue;
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public ChartPrm Prm
        {
            get
            {
                return this.prmValue;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public ChartData Data
        {
            get
            {
                return this.dataValue;
            }
        }
        /// <summary>
        /// Stores both parts as given, without null checks; nothing reassigns them later.
        /// </summary>
        public ChartSer(ChartPrm prm, ChartData data)
        {
            this.prmValue = prm;
            this.dataValue = data;
        }
        public override string ToString()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ChartSer, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ChartSer, string>, Microsoft.FSharp.Core.Unit, string, string, ChartSer>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Lexicographic order: Prm decides unless it compares equal, then Data decides through
        /// ChartData.CompareTo(object, IComparer). A null argument yields 1.
        /// </summary>
        public int CompareTo(ChartSer obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int result;
                    IComparer comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    ChartPrm thisPrm = this.prmValue;
                    ChartPrm otherPrm = obj.prmValue;
                    // The call is made on thisPrm, so a record built with a null Prm throws
                    // NullReferenceException here.
                    result = thisPrm.CompareTo(otherPrm, comparer);
                    if (result < 0)
                    {
                        return result;
                    }
                    if (result > 0)
                    {
                        return result;
                    }
                    comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    ChartData thisData = this.dataValue;
                    ChartData otherData = obj.dataValue;
                    // For two records with equal Prm this returns ChartData's answer, so Tick-mode
                    // data (flag false) sorts before T-Line data (flag true).
                    return thisData.CompareTo(otherData, comparer);
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }
        public int CompareTo(object obj)
        {
            // Casts without a type check: a non-ChartSer argument throws InvalidCastException, and
            // null reaches the typed overload and yields 1.
            return CompareTo((ChartSer)obj);
        }
        /// <summary>
        /// Same order as the typed overload, but comp is forwarded to both ChartPrm and ChartData.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ChartSer other = (ChartSer)obj;
            if (this != null)
            {
                if (other != null)
                {
                    int result;
                    ChartPrm thisPrm = this.prmValue;
                    ChartPrm otherPrm = other.prmValue;
                    result = thisPrm.CompareTo(otherPrm, comp);
                    if (result < 0)
                    {
                        return result;
                    }
                    if (result > 0)
                    {
                        return result;
                    }
                    ChartData thisData = this.dataValue;
                    ChartData otherData = other.dataValue;
                    return thisData.CompareTo(otherData, comp);
                }
                return 1;
            }
            if (other != null)
            {
                return -1;
            }
            return 0;
        }
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int hash = 0;
                // Hashes Data before Prm, the reverse of the comparison order; the result depends
                // on both parts and on this step order. Trace: h1 = -1640531527 + dataHash, then
                // result = -1640531527 + prmHash + (h1 << 6) + (h1 >> 2).
                hash = -1640531527 + (this.dataValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.prmValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                ChartSer other = obj as ChartSer;
                if (other != null)
                {
                    ChartPrm thisPrm = this.prmValue;
                    ChartPrm otherPrm = other.prmValue;
                    // Short-circuits: Data is compared only when Prm matches under comp.
                    if (thisPrm.Equals(otherPrm, comp))
                    {
                        ChartData thisData = this.dataValue;
                        ChartData otherData = other.dataValue;
                        return thisData.Equals(otherData, comp);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        /// <summary>
        /// Uses ChartPrm's and ChartData's own Equals, so neither part receives an external
        /// comparer; a null argument gives false.
        /// </summary>
        public bool Equals(ChartSer obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (this.prmValue.Equals(obj.prmValue))
                    {
                        return this.dataValue.Equals(obj.dataValue);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        public sealed override bool Equals(object obj)
        {
            // Null and non-ChartSer arguments give false; anything else goes to the typed Equals.
            ChartSer other = obj as ChartSer;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }
}
