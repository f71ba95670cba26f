/*
 * Defines the chart's point type, drawing-item handlers and the operations a chart view can be in,
 * along with the ordering, hashing and equality that let them behave as values. FromPointF builds
 * an AbsolutePoint from a UI PointF by running each coordinate through the inverse functions held
 * in an AbXYRevTransform. A DrawingItemOperation is an insert, delete or move of a drawing item.
 * ViewOperation wraps a DrawingItemOperation as one of its cases, beside VOpLoupe, VOpLoupeX and
 * VOpNone. DItemHandler pairs a function that creates an item at a point with the curried function
 * that renders it. TypedValue tags a datum, a PF range or a plain double, and hands its
 * comparisons to the module's helpers.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Trading.SeriesData;

namespace Trading.Chart
{
    public static partial class BaseTypes
    {
        public sealed partial class AbsolutePoint : IEquatable<BaseTypes.AbsolutePoint>, IStructuralEquatable, IComparable<BaseTypes.AbsolutePoint>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Orders points by X first, using AbsoluteX's comparer-aware CompareTo, and looks at Y
            /// only on a tie. A null argument sorts before any point. For example, equal X with Y
            /// 1.5 against Y 2.0 returns -1, and equal X with equal Y returns 0.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // The cast runs before any null check, so an argument of another type throws
                // InvalidCastException here. Null passes through and is handled by the branches
                // below.
                AbsolutePoint absolutePoint = (AbsolutePoint)obj;
                if (this != null)
                {
                    if ((AbsolutePoint)obj != null)
                    {
                        int num;
                        AbsoluteX absoluteX = this.X;
                        AbsoluteX absoluteX2 = absolutePoint.X;
                        // A nonzero X result is returned unchanged rather than reduced to -1 or 1,
                        // so callers must look only at its sign.
                        num = absoluteX.CompareTo(absoluteX2, comp);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // The three explicit tests decide every pair of ordinary doubles. All
                        // three are false only when at least one Y is NaN.
                        double x = this.Y;
                        double y = absolutePoint.Y;
                        if (x < y)
                        {
                            return -1;
                        }
                        if (x > y)
                        {
                            return 1;
                        }
                        if (x == y)
                        {
                            return 0;
                        }
                        // Reached only for a NaN Y, so the supplied comparer alone decides where
                        // NaN sorts.
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x, y);
                    }
                    else
                    {
                        return 1;
                    }
                }
                // The null receiver case mirrors the null argument case: null sorts before a
                // point, and two nulls compare as 0.
                if ((AbsolutePoint)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// Folds the Y hash and then the X hash into an accumulator that starts at 0. Each step
            /// adds the field's hash to the accumulator shifted left by 6 and the accumulator
            /// shifted right by 2, then adds the same constant. The fold depends on order, so
            /// swapping the two steps changes every hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // With the accumulator still 0, both shift terms are 0, so this step yields
                    // just the constant plus Y's hash.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.Y) + ((num << 6) + (num >> 2)));
                    // X is hashed through its own GetHashCode(comp), matching the X.Equals(...,
                    // comp) test in the comparer-aware Equals.
                    num = -1640531527 + (this.X.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            /// <summary>
            /// Delegates to the comparer-aware hash with
            /// LanguagePrimitives.GenericEqualityComparer, so both overloads share one formula.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// A null argument or one that is not an AbsolutePoint gives false. Otherwise X is
            /// compared through comp and Y with plain ==. Because of that, two points whose Y is
            /// NaN are unequal here, while Equals(AbsolutePoint) counts them equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    AbsolutePoint absolutePoint = obj as AbsolutePoint;
                    if (absolutePoint != null)
                    {
                        AbsoluteX absoluteX = this.X;
                        AbsoluteX absoluteX2 = absolutePoint.X;
                        if (absoluteX.Equals(absoluteX2, comp))
                        {
                            return this.Y == absolutePoint.Y;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            /// <summary>
            /// Each axis goes through two steps. The UI coordinate first becomes an intermediate
            /// value via xUiToInterFn or yUiToInterFn. X then becomes an AbsoluteX via
            /// interToAbXFn, and Y becomes a double via interToValFn. The two axes never share a
            /// function, so changing one axis's transform leaves the other untouched.
            /// </summary>
            [CompilationArgumentCounts(new int[]
            {
                1,
                1
            })]
            public static BaseTypes.AbsolutePoint FromPointF(BaseTypes.AbXYRevTransform trans, PointF pt)
            {
                return new BaseTypes.AbsolutePoint(trans.interToAbXFn.Invoke(trans.xUiToInterFn.Invoke(pt.X)), trans.interToValFn.Invoke(trans.yUiToInterFn.Invoke(pt.Y)));
            }
            /// <summary>
            /// Typed equality compares X with its default Equals. Two NaN Ys count as equal; any
            /// other pair of Ys must satisfy ==. For example, Y NaN against Y NaN with equal X
            /// returns true, and Y 0.0 against -0.0 also returns true because == treats them as
            /// equal.
            /// </summary>
            public bool Equals(BaseTypes.AbsolutePoint obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.X.Equals(obj.X))
                        {
                            double num = this.Y;
                            double num2 = obj.Y;
                            bool flag2;
                            // num != num holds only for NaN, so flag2 becomes true exactly when
                            // both Ys are NaN.
                            if (num != num)
                            {
                                flag2 = (num2 != num2);
                            }
                            else
                            {
                                flag2 = false;
                            }
                            if (flag2)
                            {
                                return true;
                            }
                            return num == num2;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            /// <summary>
            /// Null and any value that is not an AbsolutePoint give false before the typed overload
            /// runs.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                BaseTypes.AbsolutePoint absolutePoint = obj as BaseTypes.AbsolutePoint;
                return absolutePoint != null && this.Equals(absolutePoint);
            }
        }
        /// <summary>
        /// Couples two behaviours of one kind of drawing item. createItem builds an IDrawingItem at
        /// an AbsolutePoint, and renderFunc draws into an IGraphics once it has been given the area
        /// and the forward transform. The class offers getters but no setters for either function.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public sealed class DItemHandler
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpFunc<BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem> createItem;
            /// <summary>
            /// Curried: a caller applies an AreaInfo, then an AbXYTransform, then an IGraphics, as
            /// in Render.Invoke(area).Invoke(trans).Invoke(g). Unit comes back only after the third
            /// application.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<BaseTypes.AbXYTransform, FSharpFunc<IGraphics, Unit>>> renderFunc;
            /// <summary>
            /// HandleF is the public name for createItem; both names refer to the same function.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpFunc<BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem> HandleF
            {
                get
                {
                    return this.createItem;
                }
            }
            /// <summary>
            /// Render returns renderFunc unchanged.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<BaseTypes.AbXYTransform, FSharpFunc<IGraphics, Unit>>> Render
            {
                get
                {
                    return this.renderFunc;
                }
            }
            /// <summary>
            /// Both arguments are stored without null checks, so a null function fails only when
            /// HandleF or Render is invoked later.
            /// </summary>
            public DItemHandler(FSharpFunc<BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem> handleF, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<BaseTypes.AbXYTransform, FSharpFunc<IGraphics, Unit>>> render)
            {
                this.createItem = handleF;
                this.renderFunc = render;
            }
        }
        /// <summary>
        /// A closed set of three cases describing what is done to a drawing item. DIOpInsert
        /// carries a factory, DIOpDelete carries nothing, and DIOpMove carries a copy flag. The
        /// constructor is internal, so outside the assembly values come only from NewDIOpInsert,
        /// DIOpDelete and NewDIOpMove.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class DrawingItemOperation
        {
            /// <summary>
            /// Given an AbsolutePoint, the factory returns both the created item and the handler
            /// that belongs with it.
            /// </summary>
            [SpecialName, DebuggerTypeProxy(typeof(BaseTypes.DrawingItemOperation.DIOpInsertView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class DIOpInsert : BaseTypes.DrawingItemOperation
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>> item;
                [DebuggerNonUserCode]
                internal DIOpInsert(FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>> item)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
                public FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }
            /// <summary>
            /// DIOpDelete has no data, so one shared instance serves every use. Code can recognise
            /// it by reference or through IsDIOpDelete.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BaseTypes.DrawingItemOperation _unique_DIOpDelete = new BaseTypes.DrawingItemOperation._DIOpDelete();
            [SpecialName, DebuggerTypeProxy(typeof(BaseTypes.DrawingItemOperation.DIOpDeleteView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _DIOpDelete : BaseTypes.DrawingItemOperation
            {
                [DebuggerNonUserCode]
                internal _DIOpDelete()
                {
                }
            }
            /// <summary>
            /// asCopy is the only payload. NewDIOpMove creates a new instance on every call, even
            /// for the same flag.
            /// </summary>
            [SpecialName, DebuggerTypeProxy(typeof(BaseTypes.DrawingItemOperation.DIOpMoveView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class DIOpMove : BaseTypes.DrawingItemOperation
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool _asCopy;
                [DebuggerNonUserCode]
                internal DIOpMove(bool _asCopy)
                {
                    this._asCopy = _asCopy;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
                public bool asCopy
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._asCopy;
                    }
                }
            }
            /// <summary>
            /// Being internal keeps the case subclasses below as the only derived types reachable
            /// from outside the assembly.
            /// </summary>
            [DebuggerNonUserCode]
            internal DrawingItemOperation()
            {
            }
            /// <summary>
            /// Each call wraps the function in a new DIOpInsert; the function itself is not called
            /// here.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static BaseTypes.DrawingItemOperation NewDIOpInsert(FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>> item)
            {
                return new BaseTypes.DrawingItemOperation.DIOpInsert(item);
            }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDIOpInsert
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is BaseTypes.DrawingItemOperation.DIOpInsert;
                }
            }
            /// <summary>
            /// Returns the shared instance and never creates a new one.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public static BaseTypes.DrawingItemOperation DIOpDelete
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return BaseTypes.DrawingItemOperation._unique_DIOpDelete;
                }
            }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDIOpDelete
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is BaseTypes.DrawingItemOperation._DIOpDelete;
                }
            }
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static BaseTypes.DrawingItemOperation NewDIOpMove(bool _asCopy)
            {
                return new BaseTypes.DrawingItemOperation.DIOpMove(_asCopy);
            }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDIOpMove
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is BaseTypes.DrawingItemOperation.DIOpMove;
                }
            }
            /// <summary>
            /// The tag is worked out from the runtime type rather than stored. DIOpMove gives 2,
            /// _DIOpDelete gives 1, and anything else, such as DIOpInsert, falls through to 0.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    BaseTypes.DrawingItemOperation operation = this;
                    if (operation is BaseTypes.DrawingItemOperation.DIOpMove)
                    {
                        return 2;
                    }
                    if (operation is BaseTypes.DrawingItemOperation._DIOpDelete)
                    {
                        return 1;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// Produces the debugger's display text by formatting the whole union value with F#'s
            /// %A-style structured printing.
            /// </summary>
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BaseTypes.DrawingItemOperation, string>>(new PrintfFormat<FSharpFunc<BaseTypes.DrawingItemOperation, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// Debugger proxy that shows an insert's factory under the name Item instead of the
            /// hidden field.
            /// </summary>
            [SpecialName]
            internal class DIOpInsertView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal BaseTypes.DrawingItemOperation.DIOpInsert _obj;
                [DebuggerNonUserCode]
                public DIOpInsertView(BaseTypes.DrawingItemOperation.DIOpInsert obj)
                {
                    this._obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
                public FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }
            /// <summary>
            /// Debugger proxy for the delete case, which has no fields to show.
            /// </summary>
            [SpecialName]
            internal class DIOpDeleteView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal BaseTypes.DrawingItemOperation._DIOpDelete _obj;
                [DebuggerNonUserCode]
                public DIOpDeleteView(BaseTypes.DrawingItemOperation._DIOpDelete obj)
                {
                    this._obj = obj;
                }
            }
            /// <summary>
            /// Debugger proxy that exposes the move case's asCopy flag.
            /// </summary>
            [SpecialName]
            internal class DIOpMoveView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal BaseTypes.DrawingItemOperation.DIOpMove _obj;
                [DebuggerNonUserCode]
                public DIOpMoveView(BaseTypes.DrawingItemOperation.DIOpMove obj)
                {
                    this._obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
                public bool asCopy
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj._asCopy;
                    }
                }
            }
        }
        /// <summary>
        /// A union of view modes stored with an integer tag: VOpLoupe is 0, VOpLoupeX 1, VOpDItem 2
        /// and VOpNone 3. The three cases without data are shared instances of this class itself,
        /// while VOpDItem is a subclass wrapping a DrawingItemOperation. Equals is not overridden,
        /// so equality is by reference. The shared cases therefore equal themselves, but two
        /// VOpDItem values built from the same operation are not Equal.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public class ViewOperation
        {
            /// <summary>
            /// The constructor passes tag 2 to the base, and that value must agree with
            /// Tags.VOpDItem and IsVOpDItem.
            /// </summary>
            [SpecialName, DebuggerTypeProxy(typeof(BaseTypes.ViewOperation.VOpDItemView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class VOpDItem : BaseTypes.ViewOperation
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly BaseTypes.DrawingItemOperation item;
                [DebuggerNonUserCode]
                internal VOpDItem(BaseTypes.DrawingItemOperation item) : base(2)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
                public BaseTypes.DrawingItemOperation Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }
            /// <summary>
            /// The single source for Tag and every Is* test; it is set once by the constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// The shared instances are created during static initialization with tags 0, 1 and 3.
            /// Tag 2 has no shared instance because each VOpDItem carries its own operation.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BaseTypes.ViewOperation _unique_VOpLoupe = new BaseTypes.ViewOperation(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BaseTypes.ViewOperation _unique_VOpLoupeX = new BaseTypes.ViewOperation(1);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly BaseTypes.ViewOperation _unique_VOpNone = new BaseTypes.ViewOperation(3);
            /// <summary>
            /// The tag is not checked. Direct callers should pass only 0, 1 or 3, since tag 2
            /// belongs to VOpDItem, which carries the payload.
            /// </summary>
            [DebuggerNonUserCode]
            internal ViewOperation(int _tag)
            {
                this._tag = _tag;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public static BaseTypes.ViewOperation VOpLoupe
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return BaseTypes.ViewOperation._unique_VOpLoupe;
                }
            }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsVOpLoupe
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public static BaseTypes.ViewOperation VOpLoupeX
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return BaseTypes.ViewOperation._unique_VOpLoupeX;
                }
            }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsVOpLoupeX
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }
            /// <summary>
            /// Each call creates a new VOpDItem and stores the operation as given.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static BaseTypes.ViewOperation NewVOpDItem(BaseTypes.DrawingItemOperation item)
            {
                return new BaseTypes.ViewOperation.VOpDItem(item);
            }
            /// <summary>
            /// The test is tag-based, so it is true for any VOpDItem and false for the three shared
            /// cases.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsVOpDItem
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 2;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public static BaseTypes.ViewOperation VOpNone
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                get
                {
                    return BaseTypes.ViewOperation._unique_VOpNone;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsVOpNone
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 3;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }
            /// <summary>
            /// Constants matching the tag values used by the constructors and Is* tests, for
            /// switching on Tag.
            /// </summary>
            public static class Tags
            {
                public const int VOpLoupe = 0;
                public const int VOpLoupeX = 1;
                public const int VOpDItem = 2;
                public const int VOpNone = 3;
            }
            /// <summary>
            /// Formats the whole value with the same structured printing as DrawingItemOperation
            /// for the debugger.
            /// </summary>
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BaseTypes.ViewOperation, string>>(new PrintfFormat<FSharpFunc<BaseTypes.ViewOperation, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// Debugger proxy that shows VOpDItem's wrapped operation as Item.
            /// </summary>
            [SpecialName]
            internal class VOpDItemView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal BaseTypes.ViewOperation.VOpDItem _obj;
                [DebuggerNonUserCode]
                public VOpDItemView(BaseTypes.ViewOperation.VOpDItem obj)
                {
                    this._obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
                public BaseTypes.DrawingItemOperation Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }
        }
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class TypedValue : IEquatable<BaseTypes.TypedValue>, IStructuralEquatable, IComparable<BaseTypes.TypedValue>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Holds the case number, 0 to 3, which each case subclass's constructor assigns.
            /// Equals(TypedValue) compares it first.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [DebuggerNonUserCode]
            internal TypedValue(int _tag)
            {
                this._tag = _tag;
            }
            /// <summary>
            /// Each New* factory allocates a fresh case object; nothing is shared, even when
            /// payloads are equal.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static BaseTypes.TypedValue NewChDatumValue(ChDatum _v)
            {
                return new BaseTypes.TypedValue.ChDatumValue(_v);
            }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsChDatumValue
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static BaseTypes.TypedValue NewTickDatumValue(TickDatum _v)
            {
                return new BaseTypes.TypedValue.TickDatumValue(_v);
            }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsTickDatumValue
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }
            /// <summary>
            /// Stores the timestamp and both doubles in the order given, with no check on how
            /// _fromV relates to _toV.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static BaseTypes.TypedValue NewPFValue(DateTime _dt, double _fromV, double _toV)
            {
                return new BaseTypes.TypedValue.PFValue(_dt, _fromV, _toV);
            }
            // The cases of TypedValue and the members of its interfaces; the orderings, hashes and
            // equalities are the module's helpers in BaseTypes.cs.
            public static BaseTypes.TypedValue NewDoubleValue(double _v)
            {
                return new BaseTypes.TypedValue.DoubleValue(_v);
            }
            /// <summary>
            /// Tag-based tests: IsPFValue checks for tag 2 and IsDoubleValue for tag 3.
            /// </summary>
            public bool IsPFValue { get { return this.Tag == 2; } }
            public bool IsDoubleValue { get { return this.Tag == 3; } }
            public int Tag { get { return this._tag; } }
            /// <summary>
            /// Tag 0; the ChDatum is kept in the field named datum.
            /// </summary>
            public class ChDatumValue : BaseTypes.TypedValue
            {
                internal readonly ChDatum datum;
                internal ChDatumValue(ChDatum _v) : base(0) { this.datum = _v; }
            }
            public class TickDatumValue : BaseTypes.TypedValue
            {
                internal readonly TickDatum tickDatum;
                internal TickDatumValue(TickDatum _v) : base(1) { this.tickDatum = _v; }
            }
            /// <summary>
            /// Tag 2; the constructor parameter _toV is stored in the field toValue, while _fromV
            /// keeps its own name.
            /// </summary>
            public class PFValue : BaseTypes.TypedValue
            {
                internal readonly DateTime timestamp;
                internal readonly double _fromV;
                internal readonly double toValue;
                internal PFValue(DateTime _dt, double _fromV, double _toV) : base(2) { this.timestamp = _dt; this._fromV = _fromV; this.toValue = _toV; }
            }
            public class DoubleValue : BaseTypes.TypedValue
            {
                internal readonly double number;
                internal DoubleValue(double _v) : base(3) { this.number = _v; }
            }
            /// <summary>
            /// Delegates to CompareTypedValues with a null third argument, so the ordering is
            /// entirely that helper's.
            /// </summary>
            public int CompareTo(BaseTypes.TypedValue obj)
            {
                return BaseTypes.CompareTypedValues(this, obj, null);
            }
            /// <summary>
            /// The cast throws InvalidCastException for an argument that is not a TypedValue. Null
            /// passes through to the typed overload as null.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((BaseTypes.TypedValue)obj);
            }
            /// <summary>
            /// Passes the comparer, the receiver, the raw object and its cast to the helper
            /// together. The cast happens before the call, so a wrong type throws here rather than
            /// inside the helper.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                return BaseTypes.CompareTypedValuesWithObject(comp, this, obj, (BaseTypes.TypedValue)obj, null);
            }
            /// <summary>
            /// The hash comes entirely from TypedValueHashCode with the given comparer.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                return BaseTypes.TypedValueHashCode(comp, this, null);
            }
            /// <summary>
            /// As with AbsolutePoint, the parameterless hash is the comparer-aware one with
            /// GenericEqualityComparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Null and any value that is not a TypedValue give false without calling the helper.
            /// Unlike Equals(TypedValue), this overload does no tag test, so the helper can receive
            /// values of different cases.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                BaseTypes.TypedValue that = obj as BaseTypes.TypedValue;
                return that != null && BaseTypes.TypedValueEqualsWith(this, that, comp, null);
            }
            /// <summary>
            /// The tag test comes first, so a DoubleValue and a PFValue are unequal before
            /// TypedValueEquals is reached, and null gives false.
            /// </summary>
            public bool Equals(BaseTypes.TypedValue obj)
            {
                return obj != null && this._tag == obj._tag && BaseTypes.TypedValueEquals(this, obj, null);
            }
            /// <summary>
            /// Routes through the typed overload, so object equality also applies the tag test.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                BaseTypes.TypedValue that = obj as BaseTypes.TypedValue;
                return that != null && this.Equals(that);
            }
        }
    }
}
