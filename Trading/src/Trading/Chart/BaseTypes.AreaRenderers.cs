/*
 * Defines the data a chart area is drawn from and the kinds of drawing callbacks that act on it.
 * AreaInfo bundles the area's drawing functions, its node renderer groups (each paired with a
 * shared MinMax ref cell and an AxisPolicy), its bounds, a mutable pair of doubles, its
 * AreaProperty and its Id. Renderer is a four-case union whose cases differ only in what each
 * callback receives before it is handed an IGraphics. RendererPriority is a three-case union whose
 * values are shared singletons that compare and order by tag.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;

namespace Trading.Chart
{
    public static partial class BaseTypes
    {
        /// <summary>
        /// Record of one chart area's state. The class does not override Equals or GetHashCode, so
        /// two AreaInfo instances are equal only when they are the same object, even if every field
        /// matches. The public properties are get-only, but the internal setters let code in the
        /// same assembly replace any field after construction.
        /// </summary>
        [ReferenceEquality]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class AreaInfo
        {
            /// <summary>
            /// Each entry is a curried drawing function. It is first applied to an AreaInfo,
            /// usually the one that holds it, and the function it returns is then given an
            /// IGraphics to draw on.
            /// </summary>
            internal Microsoft.FSharp.Collections.FSharpList<FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>>> RendererFuncs { get; set; }
            /// <summary>
            /// Each outer tuple is one group of inputs: a list of (node renderers, transform pair,
            /// a Unit-to-bool function) entries, the FSharpRef&lt;MinMax&gt; cell that belongs to
            /// the group, and the AxisPolicy for that group. Because the MinMax is held in a ref
            /// cell, any code that keeps the same cell sees a new range as soon as the cell's
            /// contents are replaced.
            /// </summary>
            internal FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>> CalcMinMaxSets { get; set; }
            internal RectangleF Bounds { get; set; }
            /// <summary>
            /// Ref cell holding a pair of doubles. Its contents can be replaced in place, so every
            /// holder of this cell, including copies of the AreaInfo that share it, sees the change
            /// without the AreaInfo itself being rebuilt.
            /// </summary>
            internal FSharpRef<Tuple<double, double>> YMaxMinRef { get; set; }
            internal BaseTypes.AreaProperty PropertyValue { get; set; }
            internal MisaNo.Util.Util.Id AreaId { get; set; }


            /// <summary>
            /// The public read-only views return the backing properties directly. The index in each
            /// CompilationMapping attribute gives the field's position in the record: 0 for the
            /// renderers through 5 for the Id, matching the constructor's parameter order.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpList<FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>>> RenderersList
            {
                get
                {
                    return RendererFuncs;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>> CalcMinMaxSetList
            {
                get
                {
                    return CalcMinMaxSets;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public MisaNo.UI.Primitive.RectangleF Rectangle
            {
                get
                {
                    return Bounds;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public FSharpRef<Tuple<double, double>> YMaxMinPoint
            {
                get
                {
                    return YMaxMinRef;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public BaseTypes.AreaProperty AreaProperty
            {
                get
                {
                    return PropertyValue;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public MisaNo.Util.Util.Id Id
            {
                get
                {
                    return AreaId;
                }
            }
            /// <summary>
            /// Stores the arguments as they are, with no null checks or copying. Lists and ref
            /// cells passed in stay shared with the caller.
            /// </summary>
            public AreaInfo(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>>> renderersList, FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>> calcMinMaxSetList, RectangleF rectangle, FSharpRef<Tuple<double, double>> yMaxMinPoint, AreaProperty areaProperty, MisaNo.Util.Util.Id id)
            {
                this.RendererFuncs = renderersList;
                this.CalcMinMaxSets = calcMinMaxSetList;
                this.Bounds = rectangle;
                this.YMaxMinRef = yMaxMinPoint;
                this.PropertyValue = areaProperty;
                this.AreaId = id;
            }
            /// <summary>
            /// A new instance is built on every read rather than cached. Each Empty therefore gets
            /// its own (0, 0) ref cell, and writing to one never changes another.
            /// </summary>
            public static AreaInfo Empty
            {
                get
                {
                    // Empty lists, a zero-size rectangle at the origin, a (0, 0) pair, SideAProp
                    // and Id 0 make up the placeholder value.
                    return new AreaInfo(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>>>.Empty, FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>>.Empty, new RectangleF(0d, 0d, 0d, 0d), new FSharpRef<Tuple<double, double>>(new Tuple<double, double>(0d, 0d)), BaseTypes.AreaProperty.SideAProp, new MisaNo.Util.Util.Id(0));
                }
            }
        }

        /// <summary>
        /// Union of drawing callbacks. All four cases end in a function of IGraphics and differ in
        /// the first argument. XYTransRenderer gets an AreaInfo with an XYTransform, XTransRenderer
        /// gets one with an XTransform, YTransRenderer gets one with a YTransform and a MinMax ref
        /// cell, and NoTransRenderer gets the AreaInfo alone.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class Renderer
        {
            /// <summary>
            /// Case number fixed at construction: 0 XY, 1 X, 2 Y, 3 NoTrans. All Is* properties and
            /// Tag read it, so it must match the subclass that passed it to the base constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Internal, so code outside the assembly can only obtain values through the New*
            /// factory methods.
            /// </summary>
            internal Renderer(int _tag)
            {
                this._tag = _tag;
            }
            /// <summary>
            /// <c>NewXYTransRenderer(item)</c>
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Renderer NewXYTransRenderer(FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item)
            {
                // Each factory call allocates a new case object. Two renderers wrapping the same
                // function are still distinct objects, since the class defines no equality of its
                // own.
                return new XYTransRenderer(item);
            }
            /// <summary>
            /// Get a value indicating whether the discriminated union value was constructed with <c>NewXYTransRenderer</c>.
            /// </summary>
            public bool IsXYTransRenderer
            {
                get
                {
                    return _tag == 0;
                }
            }
            /// <summary>
            /// <c>NewXTransRenderer(item)</c>
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static Renderer NewXTransRenderer(FSharpFunc<Tuple<AreaInfo, XTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item)
            {
                return new XTransRenderer(item);
            }
            /// <summary>
            /// Get a value indicating whether the discriminated union value was constructed with <c>NewXTransRenderer</c>.
            /// </summary>
            public bool IsXTransRenderer
            {
                get
                {
                    return _tag == 1;
                }
            }
            /// <summary>
            /// <c>NewYTransRenderer(item)</c>
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static Renderer NewYTransRenderer(FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item)
            {
                // Unlike the other cases, the Y callback also receives an FSharpRef<MinMax>, so it
                // can read the current range from a shared cell when it is invoked rather than at
                // construction.
                return new YTransRenderer(item);
            }
            /// <summary>
            /// Get a value indicating whether the discriminated union value was constructed with <c>NewYTransRenderer</c>.
            /// </summary>
            public bool IsYTransRenderer
            {
                get
                {
                    return _tag == 2;
                }
            }
            /// <summary>
            /// <c>NewNoTransRenderer(item)</c>
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static Renderer NewNoTransRenderer(FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item)
            {
                // The callback is applied to the AreaInfo only; no transform is supplied, so any
                // coordinate mapping is left to the function itself.
                return new NoTransRenderer(item);
            }
            /// <summary>
            /// Get a value indicating whether the discriminated union value was constructed with
            /// <c>NewNoTransRenderer</c>.
            /// </summary>
            public bool IsNoTransRenderer
            {
                get
                {
                    return _tag == 3;
                }
            }
            /// <summary>
            /// Returns the integral tag of the union value
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                // Returns the raw case number. For example, a value made by NewYTransRenderer
                // reports 2, and one made by NewNoTransRenderer reports 3.
                get
                {
                    return _tag;
                }
            }
            /// <summary>
            /// Named constants for the case numbers that Tag returns. The NoTransRenderer case has
            /// tag 3, as checked by IsNoTransRenderer.
            /// </summary>
            public static class Tags
            {
                public const int XYTransRenderer = 0;
                public const int XTransRenderer = 1;
                public const int YTransRenderer = 2;
            }
            [SpecialName]
            internal object __DebugDisplay()
            {
                // Formats the value with F#'s structured "%A" printing, with the "+" flag and a
                // precision of 8, for the debugger display. A new string is built each time the
                // debugger asks for it.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Renderer, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Case 0. It holds only the callback, and the debugger shows its field through
            /// XYTransRendererDebugView.
            /// </summary>
            [SpecialName]
            [DebuggerTypeProxy(typeof(Renderer.XYTransRendererDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class XYTransRenderer : Renderer
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item;
                /// <summary>
                /// Passes tag 0 to the base class so that IsXYTransRenderer and Tag agree with this
                /// subclass.
                /// </summary>
                internal XYTransRenderer(FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item) : base(0) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return this.item;
                    }
                }
            }

            [SpecialName]
            [DebuggerTypeProxy(typeof(Renderer.XTransRendererDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class XTransRenderer : Renderer
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpFunc<Tuple<AreaInfo, XTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item;
                internal XTransRenderer(FSharpFunc<Tuple<AreaInfo, XTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item) : base(1) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public FSharpFunc<Tuple<AreaInfo, XTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return this.item;
                    }
                }
            }

            [SpecialName]
            [DebuggerTypeProxy(typeof(Renderer.YTransRendererDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class YTransRenderer : Renderer
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item;
                /// <summary>
                /// Tag 2 must line up with IsYTransRenderer and Tags.YTransRenderer.
                /// </summary>
                internal YTransRenderer(FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item) : base(2) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return this.item;
                    }
                }
            }

            [SpecialName]
            [DebuggerTypeProxy(typeof(Renderer.NoTransRendererDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class NoTransRenderer : Renderer
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item;
                /// <summary>
                /// Tag 3 is the value IsNoTransRenderer tests for.
                /// </summary>
                internal NoTransRenderer(FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>> item) : base(3) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy classes. Each wraps one case object and exposes its stored callback
            /// as Item, so the debugger shows only that field instead of the hidden one.
            /// </summary>
            [SpecialName]
            internal class XYTransRendererDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Renderer.XYTransRenderer _obj;
                public XYTransRendererDebugView(Renderer.XYTransRenderer obj) { _obj = obj; }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            [SpecialName]
            internal class XTransRendererDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Renderer.XTransRenderer _obj;
                public XTransRendererDebugView(Renderer.XTransRenderer obj) { _obj = obj; }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public FSharpFunc<Tuple<AreaInfo, XTransform>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            [SpecialName]
            internal class YTransRendererDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Renderer.YTransRenderer _obj;
                public YTransRendererDebugView(Renderer.YTransRenderer obj) { _obj = obj; }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            [SpecialName]
            internal class NoTransRendererDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Renderer.NoTransRenderer _obj;
                public NoTransRendererDebugView(Renderer.NoTransRenderer obj) { _obj = obj; }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public FSharpFunc<AreaInfo, FSharpFunc<MisaNo.UI.IGraphics, Unit>> Item
                {
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }


        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public partial class RendererPriority : IEquatable<RendererPriority>, IStructuralEquatable, IComparable<RendererPriority>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RendererPriority _unique_PreNode = new RendererPriority(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RendererPriority _unique_PostNode = new RendererPriority(1);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RendererPriority _unique_PostAll = new RendererPriority(2);
            /// <summary>
            /// Internal, so outside code cannot create a value with an unknown tag; the three
            /// cached instances cover tags 0 to 2.
            /// </summary>
            internal RendererPriority(int _tag)
            {
                this._tag = _tag;
            }
            /// <summary>
            /// <c>PreNode</c>
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static RendererPriority PreNode
            {
                get
                {
                    // Returns the cached singleton, so reference comparison and Equals agree for
                    // values obtained through these properties.
                    return RendererPriority._unique_PreNode;
                }
            }
            /// <summary>
            /// Get a value indicating whether the discriminated union value was constructed with <c>PreNode</c>.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsPreNode
            {
                get
                {
                    return this._tag == 0;
                }
            }
            /// <summary>
            /// <c>PostNode</c>
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static RendererPriority PostNode
            {
                get
                {
                    return RendererPriority._unique_PostNode;
                }
            }
            /// <summary>
            /// Get a value indicating whether the discriminated union value was constructed with <c>PostNode</c>.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsPostNode
            {
                get
                {
                    return this._tag == 1;
                }
            }
            // The third case, the tags and the union's equality and ordering: cases compare by tag.
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static RendererPriority PostAll { get { return RendererPriority._unique_PostAll; } }
            /// <summary>
            /// Tag 2 is the highest, so PostAll sorts after PreNode and PostNode.
            /// </summary>
            public bool IsPostAll { get { return this._tag == 2; } }
            public int Tag { get { return this._tag; } }
            public static class Tags
            {
                public const int PreNode = 0;
                public const int PostNode = 1;
                public const int PostAll = 2;
            }
            /// <summary>
            /// A null argument returns 1, so any value sorts after null. Otherwise the result is
            /// the difference of the tags. For example, PreNode against PostAll gives 0 - 2 = -2,
            /// and PostAll against PostNode gives 2 - 1 = 1, which yields the order PreNode,
            /// PostNode, PostAll.
            /// </summary>
            public int CompareTo(RendererPriority obj) { return obj == null ? 1 : this._tag - obj._tag; }
            /// <summary>
            /// Uses a direct cast, so a non-null argument of another type throws
            /// InvalidCastException, while null becomes a null RendererPriority and returns 1.
            /// </summary>
            public int CompareTo(object obj) { return this.CompareTo((RendererPriority)obj); }
            /// <summary>
            /// The comparer argument is not used; ordering is always by tag.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) { return this.CompareTo((RendererPriority)obj); }
            /// <summary>
            /// Two values are equal exactly when their tags match. A null argument is never equal.
            /// </summary>
            public bool Equals(RendererPriority obj) { return obj != null && this._tag == obj._tag; }
            /// <summary>
            /// The comparer is ignored. The "as" cast turns any argument of another type into null,
            /// which makes the result false rather than throwing.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) { return this.Equals(obj as RendererPriority); }
            public sealed override bool Equals(object obj) { return this.Equals(obj as RendererPriority); }
            public int GetHashCode(IEqualityComparer comp) { return this._tag; }
            /// <summary>
            /// The hash is the tag itself, 0 to 2, which is consistent with Equals comparing only
            /// tags.
            /// </summary>
            public sealed override int GetHashCode() { return this._tag; }
        }
    }
}
