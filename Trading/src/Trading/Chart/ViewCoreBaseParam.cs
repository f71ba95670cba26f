/*
 * Bundles the collaborators a chart view needs and defines a three-way result value.
 * ViewCoreBaseParam is a read-only record that holds a Processor.ProcessHub with a set of F#
 * functions: conversions between times, node indices and a double coordinate, a viewport supplier,
 * an x-axis drawer, partition ranges, a string-to-DItemKey mapper and a drawing-item filter. The
 * constructor fills every field once, and each property returns its field unchanged, so a caller
 * uses these functions by invoking them through the properties. DTypeResult is a union with three
 * cases, each held in one shared instance. Its equality, hashing and ordering depend only on the
 * integer tag.
 */
namespace Trading.Chart
{
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using MisaNo.UI;
    using System.Collections;

    /// <summary>
    /// Immutable record: there are no setters, and the constructor is the only place the fields are
    /// written. Changing a collaborator means building a new instance with all twelve arguments.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ViewCoreBaseParam<datum>
    {
        /// <summary>
        /// The hub that each holder of this record shares. Only the reference is stored.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Processor.ProcessHub chartProcessor;

        /// <summary>
        /// Curried function: apply it to a SymbolDataNode, then to a bool, to get an INodeRenderer.
        /// A partial application on the node alone yields a function that is still waiting for the
        /// bool.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<bool, BaseTypes.INodeRenderer>> nodeRendererFactory;

        /// <summary>
        /// Curried function that takes a node and then an int index within it, and returns a
        /// double. Supplying the node first gives a per-node index mapper that can be reused.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<int, double>> nodeIndexToInterFn;

        /// <summary>
        /// Maps a DateTime onto the same double axis that nodeIndexToInterFn produces.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<DateTime, double> timeToInterFn;

        /// <summary>
        /// Goes the other way from a double, but returns a pair rather than a bare DateTime. The
        /// second item of the pair is a double whose meaning is set by the supplier of the
        /// function.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<double, Tuple<DateTime, double>> interToTimeFn;

        /// <summary>
        /// Takes unit, so the viewport is fetched each time the function is invoked rather than
        /// captured when the record is built.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<Unit, BaseTypes.Viewport> viewportFn;

        /// <summary>
        /// Stored as a TransformPair keyed by AbsoluteX with double, and passed through untouched.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.TransformPair<BaseTypes.AbsoluteX, double> absoluteTransform;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.AxisPolicy axisPolicy;

        /// <summary>
        /// Three-stage curried drawer: a DrawXPrm, then an AreaInfo, then an IGraphics. Only the
        /// final application performs the drawing, which returns Unit.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<XAxisUtil.DrawXPrm, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<IGraphics, Unit>>> drawXFn;

        /// <summary>
        /// Invoked with unit. It returns an F# list of (double, double) tuples that the function
        /// computes on each call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<Unit, FSharpList<Tuple<double, double>>> partitionRangesFn;

        /// <summary>
        /// Converts a string into a DItemKey. What happens on null or unknown strings depends on
        /// the function supplied.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<string, DItemKey> toItemKeyFn;

        /// <summary>
        /// Receives an F# list of drawing items and returns a list. The result may be shorter,
        /// reordered or unchanged, depending on the supplied function.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<FSharpList<BaseTypes.IDrawingItem>, FSharpList<BaseTypes.IDrawingItem>> itemFilterFn;

        /// <summary>
        /// Each property below exposes one field. The number in its CompilationMapping attribute
        /// matches the position of that field in the constructor's argument list, from 0 through
        /// 11.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Processor.ProcessHub Processor
        {
            get
            {
                return this.chartProcessor;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<bool, BaseTypes.INodeRenderer>> NodeToRender
        {
            get
            {
                return this.nodeRendererFactory;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<int, double>> NodeToIndToInter
        {
            get
            {
                return this.nodeIndexToInterFn;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpFunc<DateTime, double> TimeToInter
        {
            get
            {
                return this.timeToInterFn;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpFunc<double, Tuple<DateTime, double>> InterToTimeN
        {
            get
            {
                return this.interToTimeFn;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpFunc<Unit, BaseTypes.Viewport> VPortF
        {
            get
            {
                return this.viewportFn;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public BaseTypes.TransformPair<BaseTypes.AbsoluteX, double> AbInterTransform
        {
            get
            {
                return this.absoluteTransform;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public BaseTypes.AxisPolicy MainAxisPolicy
        {
            get
            {
                return this.axisPolicy;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public FSharpFunc<XAxisUtil.DrawXPrm, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<IGraphics, Unit>>> DrawXF
        {
            get
            {
                return this.drawXFn;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public FSharpFunc<Unit, FSharpList<Tuple<double, double>>> RangesForPartition
        {
            get
            {
                return this.partitionRangesFn;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public FSharpFunc<string, DItemKey> ToDItemKey
        {
            get
            {
                return this.toItemKeyFn;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public FSharpFunc<FSharpList<BaseTypes.IDrawingItem>, FSharpList<BaseTypes.IDrawingItem>> DItemFilter
        {
            get
            {
                return this.itemFilterFn;
            }
        }

        /// <summary>
        /// Stores each argument in its field in declaration order. No argument is validated or
        /// invoked here, so a null function only fails later, when a caller invokes it through its
        /// property.
        /// </summary>
        public ViewCoreBaseParam(Processor.ProcessHub processor, FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<bool, BaseTypes.INodeRenderer>> nodeToRender, FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<int, double>> nodeToIndToInter, FSharpFunc<DateTime, double> timeToInter, FSharpFunc<double, Tuple<DateTime, double>> interToTimeN, FSharpFunc<Unit, BaseTypes.Viewport> vPortF, BaseTypes.TransformPair<BaseTypes.AbsoluteX, double> abInterTransform, BaseTypes.AxisPolicy mainAxisPolicy, FSharpFunc<XAxisUtil.DrawXPrm, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<IGraphics, Unit>>> drawXF, FSharpFunc<Unit, FSharpList<Tuple<double, double>>> rangesForPartition, FSharpFunc<string, DItemKey> toDItemKey, FSharpFunc<FSharpList<BaseTypes.IDrawingItem>, FSharpList<BaseTypes.IDrawingItem>> dItemFilter)
        {
            this.chartProcessor = processor;
            this.nodeRendererFactory = nodeToRender;
            this.nodeIndexToInterFn = nodeToIndToInter;
            this.timeToInterFn = timeToInter;
            this.interToTimeFn = interToTimeN;
            this.viewportFn = vPortF;
            this.absoluteTransform = abInterTransform;
            this.axisPolicy = mainAxisPolicy;
            this.drawXFn = drawXF;
            this.partitionRangesFn = rangesForPartition;
            this.toItemKeyFn = toDItemKey;
            this.itemFilterFn = dItemFilter;
        }
    }

    /// <summary>
    /// Union of three payload-free cases. Tag values 0, 1 and 2 select SameDType, DiffDType and
    /// Empty.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class DTypeResult : IEquatable<DTypeResult>, IStructuralEquatable, IComparable<DTypeResult>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// One static instance per case. The static properties hand out these same objects, so code
        /// that reads them can also compare by reference, although Equals compares tags.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DTypeResult _unique_SameDType = new DTypeResult(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DTypeResult _unique_DiffDType = new DTypeResult(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DTypeResult _unique_Empty = new DTypeResult(2);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DTypeResult SameDType
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_SameDType;
            }
        }

        /// <summary>
        /// The Is* properties test Tag against the case numbers used for the singletons.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsSameDType
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DTypeResult DiffDType
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_DiffDType;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsDiffDType
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DTypeResult Empty
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get
            {
                return _unique_Empty;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsEmpty
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }
        /// <summary>
        /// Constants that mirror the tags given to the three singletons, for use in switch
        /// statements over Tag.
        /// </summary>
        public static class Tags
        {
            public const int SameDType = 0;
            public const int DiffDType = 1;
            public const int Empty = 2;
        }

        /// <summary>
        /// Formats the value with the F# "%+0.8A" printf pattern. The DebuggerDisplay attribute on
        /// the class calls it to show the case in the debugger.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<DTypeResult, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Internal, so code outside the assembly obtains values only through SameDType, DiffDType
        /// and Empty.
        /// </summary>
        [DebuggerNonUserCode]
        internal DTypeResult(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// The cast throws InvalidCastException when obj is some other type. A null obj is passed
        /// on as null and compares as smaller.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((DTypeResult)obj);
        }

        /// <summary>
        /// Orders cases by tag difference. For example, SameDType (0) compared with Empty (2)
        /// returns -2, and the reverse returns 2. A non-null value ranks above null, so comparing
        /// with a null obj returns 1.
        /// </summary>
        public int CompareTo(DTypeResult obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int a = this._tag;
                    int b = obj._tag;
                    if (a == b)
                    {
                        return 0;
                    }
                    return a - b;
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
        /// The IComparer argument is never consulted. Ordering follows the same tag rule as
        /// CompareTo(DTypeResult).
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            DTypeResult dTypeResult = (DTypeResult)obj;
            if (this != null)
            {
                if ((DTypeResult)obj != null)
                {
                    int a = this._tag;
                    int b = dTypeResult._tag;
                    if (a == b)
                    {
                        return 0;
                    }
                    return a - b;
                }
                return 1;
            }
            if ((DTypeResult)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash equals the tag (0, 1 or 2), so values that Equals treats as equal always hash
        /// the same. The comparer argument is not used.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
            {
                return 0;
            }
            switch (this.Tag)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Delegates to the comparer overload, which gives the same tag-based hash.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Uses "as" rather than a cast, so an object of another type gives false instead of
        /// throwing. The comparer is ignored.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                DTypeResult dTypeResult = obj as DTypeResult;
                if (dTypeResult != null)
                {
                    int a = this._tag;
                    int b = dTypeResult._tag;
                    return a == b;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Two instances are equal exactly when their tags match. Comparing with a null obj gives
        /// false.
        /// </summary>
        public bool Equals(DTypeResult obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int a = this._tag;
                    int b = obj._tag;
                    return a == b;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Returns false for null or for any object that is not a DTypeResult, and otherwise defers
        /// to the typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            DTypeResult dTypeResult = obj as DTypeResult;
            if (dTypeResult != null)
            {
                return Equals(dTypeResult);
            }
            return false;
        }
    }
}
