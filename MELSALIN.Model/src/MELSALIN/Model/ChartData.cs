/*
 * Holds an immutable pair: a flag telling whether the chart is in T-Line or Tick mode, and a
 * Chart.TLineMode value. The constructor sets both, and the read-only properties expose them.
 * Equality, hashing and ordering all compare the two fields in the same order, flag first and then
 * mode. The overloads that take an IComparer or IEqualityComparer pass it down to TLineMode, while
 * the plain overloads use F# generic defaults or TLineMode's own Equals. ChartSer stores one of
 * these next to a ChartPrm and builds its own comparison on these methods.
 */
using System;
using System.Collections;

namespace MELSALIN.Model
{
    /// <summary>
    ///The entire chart object
    ///isTLineMode = true if it represent T-Line price data, false if it is Tick mode
    ///tLineMode = TLineMode DU
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ChartData : IEquatable<ChartData>, global::System.Collections.IStructuralEquatable, IComparable<ChartData>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Backing field for IsTLineMode, hidden from the debugger so only the property is shown.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool isTLineModeFlag;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Chart.TLineMode tLineModeValue;
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public bool IsTLineMode
        {
            get
            {
                return this.isTLineModeFlag;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public Chart.TLineMode TLineMode
        {
            get
            {
                return this.tLineModeValue;
            }
        }
        /// <summary>
        /// This is the only place the fields are written, so a ChartData never changes after
        /// construction; tLineMode is stored as given, with no null check.
        /// </summary>
        public ChartData(bool isTLineMode, Chart.TLineMode tLineMode)
        {
            this.isTLineModeFlag = isTLineMode;
            this.tLineModeValue = tLineMode;
        }
        public override string ToString()
        {
            // Formats the whole record with F# "%+A" structured printing instead of a hand-built
            // string.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ChartData, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ChartData, string>, Microsoft.FSharp.Core.Unit, string, string, ChartData>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Orders by IsTLineMode first, with false before true, and only on a tie by TLineMode
        /// under F# GenericComparer. Example: (false, m1) sorts before (true, m2) whatever m1 and
        /// m2 are. A null argument sorts before this instance, so the result is 1.
        /// </summary>
        public int CompareTo(ChartData obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int result;
                    IComparer comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    bool thisFlag = this.isTLineModeFlag;
                    bool otherFlag = obj.isTLineModeFlag;
                    int flagComparison;
                    // Maps the bools to 0/1 so the flags compare as integers: 0 against 1 gives
                    // -1, 1 against 0 gives 1, and equal flags give 0.
                    if ((thisFlag ? 1 : 0) < (otherFlag ? 1 : 0))
                    {
                        flagComparison = -1;
                    }
                    else
                    {
                        flagComparison = (thisFlag ? 1 : 0) > (otherFlag ? 1 : 0) ? 1 : 0;
                    }
                    result = flagComparison;
                    // Any nonzero flag result decides the order; TLineMode is consulted only when
                    // both flags match.
                    if (result < 0)
                    {
                        return result;
                    }
                    if (result > 0)
                    {
                        return result;
                    }
                    comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    Chart.TLineMode thisMode = this.tLineModeValue;
                    Chart.TLineMode otherMode = obj.tLineModeValue;
                    return thisMode.CompareTo(otherMode, comparer);
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// Casts without a type check, so an argument that is neither null nor a ChartData throws
        /// InvalidCastException; null reaches the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ChartData)obj);
        }
        /// <summary>
        /// Same ordering as CompareTo(ChartData), but the caller's comparer is handed to TLineMode
        /// instead of GenericComparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ChartData other = (ChartData)obj;
            if (this != null)
            {
                if (other != null)
                {
                    int result;
                    bool thisFlag = this.isTLineModeFlag;
                    bool otherFlag = other.isTLineModeFlag;
                    int flagComparison;
                    if ((thisFlag ? 1 : 0) < (otherFlag ? 1 : 0))
                    {
                        flagComparison = -1;
                    }
                    else
                    {
                        flagComparison = (thisFlag ? 1 : 0) > (otherFlag ? 1 : 0) ? 1 : 0;
                    }
                    result = flagComparison;
                    if (result < 0)
                    {
                        return result;
                    }
                    if (result > 0)
                    {
                        return result;
                    }
                    Chart.TLineMode thisMode = this.tLineModeValue;
                    Chart.TLineMode otherMode = other.tLineModeValue;
                    return thisMode.CompareTo(otherMode, comp);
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
                // Mixes the mode hash first and the flag second, each step computing -1640531527 +
                // value + (hash << 6) + (hash >> 2). Trace for flag true: the first step gives h =
                // -1640531527 + modeHash, and the second gives -1640531527 + 1 + (h << 6) + (h >>
                // 2).
                hash = -1640531527 + (this.tLineModeValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((this.isTLineModeFlag ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            return 0;
        }
        public sealed override int GetHashCode()
        {
            // Routes through the comparer overload with F#'s GenericEqualityComparer, so both hash
            // paths share one formula.
            return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns false for null or a non-ChartData; otherwise the flags must match and the modes
        /// are then compared with the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                ChartData other = obj as ChartData;
                if (other != null)
                {
                    if (this.isTLineModeFlag == other.isTLineModeFlag)
                    {
                        Chart.TLineMode thisMode = this.tLineModeValue;
                        Chart.TLineMode otherMode = other.tLineModeValue;
                        return thisMode.Equals(otherMode, comp);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        /// <summary>
        /// Typed equality: the flags must be equal, then TLineMode's own Equals decides; a null
        /// argument gives false.
        /// </summary>
        public bool Equals(ChartData obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (this.isTLineModeFlag == obj.isTLineModeFlag)
                    {
                        return this.tLineModeValue.Equals(obj.tLineModeValue);
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }
        /// <summary>
        /// Null and non-ChartData arguments give false; anything else goes to the typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            ChartData other = obj as ChartData;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }
}
