/*
 * Defines the chart's immutable coordinate-mapping records and two discriminated-union types, in
 * the shape F# records and unions take when used from C#, all nested inside the static BaseTypes
 * class. YTransform, XTransform and XYRevTransform store FSharpFunc delegates, plus a MinMax range
 * for YTransform. The constructors set them once and read-only properties return them, and nothing
 * in this file invokes them. The Empty properties of XYTransform and XYRevTransform build fresh
 * placeholder instances from small pass-through function classes, so values fed through them come
 * back unchanged. MultiDataPolicy is a payload-free two-case union that is equated, hashed and
 * ordered only by its integer tag. AreaProperty is a three-case union whose case is found by
 * runtime type tests rather than a stored tag.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using MisaNo.UI.Primitive;
namespace Trading.Chart
{
    public static partial class BaseTypes
    {
        #region XYTransform

        public sealed partial class XYTransform
        {
            /// <summary>
            /// Builds a new instance on every read instead of caching one, so no two callers share
            /// the same object. All four function slots get identity functions, the MinMax is built
            /// from double.MinValue and double.MaxValue, and the RectangleF is built from four
            /// zeros. Through any of the four functions, 42.5 goes in and 42.5 comes out.
            /// </summary>
            public static XYTransform Empty
            {
                get
                {
                    return new XYTransform(new IdentityFunc1(),
                                                          new IdentityFunc2(),
                                                          new IdentityFunc3(),
                                                          new IdentityFunc4(),
                                                          new MinMax(double.MinValue, double.MaxValue),
                                                          new RectangleF(0, 0, 0, 0));
                }
            }
        }

        /// <summary>
        /// Pass-through function for the first slot of XYTransform.Empty. Subclassing FSharpFunc
        /// directly lets it be passed wherever an F# function from double to double is expected.
        /// </summary>
        internal class IdentityFunc1 : FSharpFunc<double, double>
        {
            internal IdentityFunc1()
            {
            }
            /// <summary>
            /// Invoke is the member FSharpFunc callers reach. The cast does nothing because the
            /// argument is already a double, so the input is returned bit for bit, including NaN
            /// and infinities.
            /// </summary>
            public override double Invoke(double v)
            {
                return ((double)v);
            }
        }

        /// <summary>
        /// Behaves exactly like IdentityFunc1; it only fills a different constructor slot in
        /// XYTransform.Empty.
        /// </summary>
        internal class IdentityFunc2 : FSharpFunc<double, double>
        {
            internal IdentityFunc2()
            {
            }
            public override double Invoke(double v)
            {
                return ((double)v);
            }
        }

        /// <summary>
        /// Same pass-through behavior, used for the third function slot of XYTransform.Empty.
        /// </summary>
        internal class IdentityFunc3 : FSharpFunc<double, double>
        {
            internal IdentityFunc3()
            {
            }
            public override double Invoke(double v)
            {
                return ((double)v);
            }
        }

        /// <summary>
        /// Same pass-through behavior, used for the fourth function slot of XYTransform.Empty.
        /// </summary>
        internal class IdentityFunc4 : FSharpFunc<double, double>
        {
            internal IdentityFunc4()
            {
            }
            public override double Invoke(double v)
            {
                return ((double)v);
            }
        }

        #endregion

        #region YTransform
        /// <summary>
        /// Immutable record holding two double-to-double functions and a MinMax range. The
        /// CompilationMapping field indices 0 to 2 fix the positional order that F# reflection
        /// reads, and that order matches the constructor's parameter order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class YTransform
        {
            /// <summary>
            /// Hidden from the debugger so only the ValToInter property shows. It is readonly, so
            /// the function reference cannot change after construction.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> valToInterFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> yInterToUIFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MinMax minMaxRange;
            /// <summary>
            /// Field index 0 marks this as the record's first field for F# reflection and pattern
            /// matching.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpFunc<double, double> ValToInter
            {
                get
                {
                    return this.valToInterFunc;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpFunc<double, double> YInterToUI
            {
                get
                {
                    return this.yInterToUIFunc;
                }
            }
            /// <summary>
            /// Returns the range given at construction; no check ties it to the two functions.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public MinMax MinMax
            {
                get
                {
                    return this.minMaxRange;
                }
            }
            /// <summary>
            /// Stores the arguments as given, with no null checks and no validation of the range.
            /// Both function parameters share the same type, so swapping them still compiles and
            /// silently exchanges their roles.
            /// </summary>
            public YTransform(FSharpFunc<double, double> valToInter, FSharpFunc<double, double> yInterToUI, MinMax minMax)
            {
                this.valToInterFunc = valToInter;
                this.yInterToUIFunc = yInterToUI;
                this.minMaxRange = minMax;
            }
        }

        #endregion
        #region XTransform
        /// <summary>
        /// Immutable record of two double-to-double functions exposed as XInterToUI and
        /// XInterRangeToUIRange, in field order 0 and 1.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class XTransform
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> xInterToUIFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> xInterRangeFunc;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpFunc<double, double> XInterToUI
            {
                get
                {
                    return this.xInterToUIFunc;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpFunc<double, double> XInterRangeToUIRange
            {
                get
                {
                    return this.xInterRangeFunc;
                }
            }
            /// <summary>
            /// Parameter order must follow the field indices. Both arguments have the same delegate
            /// type, so the compiler cannot catch them being passed in reverse.
            /// </summary>
            public XTransform(FSharpFunc<double, double> xInterToUI, FSharpFunc<double, double> xInterRangeToUIRange)
            {
                this.xInterToUIFunc = xInterToUI;
                this.xInterRangeFunc = xInterRangeToUIRange;
            }
        }
        #endregion
        #region XYRevTransform
        /// <summary>
        /// Immutable record of five functions in field order 0 to 4. The first maps a double to a
        /// pair of DateTime and double, and the other four map double to double.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class XYRevTransform
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, Tuple<DateTime, double>> interToTimeFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> xUIToInterFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> xUIRangeToInterFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> yUIToInterFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<double, double> interToValFunc;
            /// <summary>
            /// The only field whose function returns a tuple rather than a single double; Item1 is
            /// the DateTime and Item2 the double.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpFunc<double, Tuple<DateTime, double>> InterToTimeN
            {
                get
                {
                    return this.interToTimeFunc;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpFunc<double, double> XUIToInter
            {
                get
                {
                    return this.xUIToInterFunc;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public FSharpFunc<double, double> XUIRangeToInterRange
            {
                get
                {
                    return this.xUIRangeToInterFunc;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public FSharpFunc<double, double> YUIToInter
            {
                get
                {
                    return this.yUIToInterFunc;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpFunc<double, double> InterToVal
            {
                get
                {
                    return this.interToValFunc;
                }
            }
            /// <summary>
            /// Assigns each argument to the backing field with the same position. Four of the five
            /// parameters have the identical FSharpFunc&lt;double, double&gt; type, so a misordered
            /// call compiles and quietly mixes up the mappings.
            /// </summary>
            public XYRevTransform(FSharpFunc<double, Tuple<DateTime, double>> interToTimeN, FSharpFunc<double, double> xUIToInter, FSharpFunc<double, double> xUIRangeToInterRange, FSharpFunc<double, double> yUIToInter, FSharpFunc<double, double> interToVal)
            {
                this.interToTimeFunc = interToTimeN;
                this.xUIToInterFunc = xUIToInter;
                this.xUIRangeToInterFunc = xUIRangeToInterRange;
                this.yUIToInterFunc = yUIToInter;
                this.interToValFunc = interToVal;
            }
            /// <summary>
            /// Creates a new placeholder on each read. The time mapping always yields a fixed pair,
            /// and the four numeric mappings return their input unchanged.
            /// </summary>
            public static XYRevTransform Empty
            {
                get
                {
                    return new XYRevTransform(new EmptyTimeMapFunc(), new IdentityFunc5(), new IdentityFunc6(), new IdentityFunc7(), new IdentityFunc8());
                }
            }
        }
        /// <summary>
        /// Time-mapping placeholder that ignores its argument entirely.
        /// </summary>
        internal class EmptyTimeMapFunc : FSharpFunc<double, Tuple<DateTime, double>>
        {
            internal EmptyTimeMapFunc()
            {
            }
            /// <summary>
            /// Invoke(17.0) and Invoke(-3.0) both return a new tuple of JsOverride.dateTimeMin and
            /// 0.0; a new Tuple object is allocated on every call.
            /// </summary>
            public override Tuple<DateTime, double> Invoke(double i)
            {
                return new Tuple<DateTime, double>(JsOverride.dateTimeMin, 0.0);
            }
        }
        /// <summary>
        /// Pass-through function for the second slot of XYRevTransform.Empty; Invoke returns its
        /// argument unchanged.
        /// </summary>
        internal class IdentityFunc5 : FSharpFunc<double, double>
        {
            internal IdentityFunc5()
            {
            }
            public override double Invoke(double v)
            {
                return v;
            }
        }
        /// <summary>
        /// Pass-through function for the third slot of XYRevTransform.Empty.
        /// </summary>
        internal class IdentityFunc6 : FSharpFunc<double, double>
        {
            internal IdentityFunc6()
            {
            }
            public override double Invoke(double v)
            {
                return v;
            }
        }
        /// <summary>
        /// Pass-through function for the fourth slot of XYRevTransform.Empty.
        /// </summary>
        internal class IdentityFunc7 : FSharpFunc<double, double>
        {
            internal IdentityFunc7()
            {
            }
            public override double Invoke(double v)
            {
                return v;
            }
        }
        /// <summary>
        /// Pass-through function for the fifth slot of XYRevTransform.Empty.
        /// </summary>
        internal class IdentityFunc8 : FSharpFunc<double, double>
        {
            internal IdentityFunc8()
            {
            }
            public override double Invoke(double v)
            {
                return v;
            }
        }
        #endregion
        #region MultiDataPolicy
        /// <summary>
        /// Two-case union without payload. Each case is one shared instance held in a static field,
        /// and the case is recorded only in _tag: 0 for AbsoluteDiffAxis and 1 for
        /// RelativeSameAxis. Equality, hashing and ordering look only at the tag, so any two
        /// instances with the same tag are treated as equal.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class MultiDataPolicy : IEquatable<MultiDataPolicy>, IStructuralEquatable, IComparable<MultiDataPolicy>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The only state an instance has; every comparison member below reads it directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Created once at type initialization. AbsoluteDiffAxis returns this same object on
            /// every read, so reference equality also holds between values taken from that
            /// property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly MultiDataPolicy _unique_AbsoluteDiffAxis = new MultiDataPolicy(0);
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static MultiDataPolicy AbsoluteDiffAxis
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return MultiDataPolicy._unique_AbsoluteDiffAxis;
                }
            }
            /// <summary>
            /// True exactly when the tag is 0.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsAbsoluteDiffAxis
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }
            /// <summary>
            /// Shared instance for tag 1, returned on every read of RelativeSameAxis.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly MultiDataPolicy _unique_RelativeSameAxis = new MultiDataPolicy(1);
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static MultiDataPolicy RelativeSameAxis
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return MultiDataPolicy._unique_RelativeSameAxis;
                }
            }
            /// <summary>
            /// True exactly when the tag is 1.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRelativeSameAxis
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }
            /// <summary>
            /// Exposes the stored case number, 0 or 1 for the two published instances. The case
            /// index values in CompilationMapping use the same numbers.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }
            /// <summary>
            /// Referenced by the DebuggerDisplay attribute on the class. It renders the value with
            /// the F# structured "%+0.8A" format so the debugger shows the case name instead of the
            /// type name.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MultiDataPolicy, string>>(new PrintfFormat<FSharpFunc<MultiDataPolicy, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// Internal, so code outside the assembly can only get the two shared instances.
            /// </summary>
            [DebuggerNonUserCode]
            internal MultiDataPolicy(int _tag)
            {
                this._tag = _tag;
            }
            /// <summary>
            /// A null argument sorts before any instance, giving 1. Otherwise the result is the tag
            /// difference: RelativeSameAxis.CompareTo(AbsoluteDiffAxis) is 1 - 0 = 1, the reverse
            /// is -1, and equal tags give 0.
            /// </summary>
            public int CompareTo(MultiDataPolicy obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// The argument is cast directly. An object of another type throws
            /// InvalidCastException, while null casts to null and so yields 1 through the typed
            /// overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((MultiDataPolicy)obj);
            }
            /// <summary>
            /// Follows the same rules as the typed overload. The comparer argument is never
            /// consulted, and the repeated casts give the same result as the first one.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                MultiDataPolicy multiDataPolicy = (MultiDataPolicy)obj;
                if (this != null)
                {
                    if ((MultiDataPolicy)obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = multiDataPolicy._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                else
                {
                    if ((MultiDataPolicy)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// Makes the hash the same as the tag for the two published cases: 0 for
            /// AbsoluteDiffAxis and 1 for any other tag. Equal tags therefore always give equal
            /// hashes, as Equals requires.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int result = 0;
                    if (this.Tag == 0)
                    {
                        result = 0;
                        return result;
                    }
                    result = 1;
                    return result;
                }
                return 0;
            }

            /// <summary>
            /// Routes through the comparer overload, which ignores its comparer, so both hash
            /// methods always agree.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Uses an "as" conversion, so a null or non-MultiDataPolicy argument gives false
            /// instead of throwing. The comparer is not used.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    MultiDataPolicy multiDataPolicy = obj as MultiDataPolicy;
                    if (multiDataPolicy != null)
                    {
                        int tag = this._tag;
                        int tag2 = multiDataPolicy._tag;
                        return tag == tag2;
                    }
                    return false;
                }
                else
                {
                    return obj == null;
                }
            }
            /// <summary>
            /// Typed equality: true only when both tags match; a null argument gives false.
            /// </summary>
            public bool Equals(MultiDataPolicy obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        return tag == tag2;
                    }
                    return false;
                }
                else
                {
                    return obj == null;
                }
            }
            /// <summary>
            /// Delegates to the typed Equals after a type check, so a null or foreign object gives
            /// false and this agrees with GetHashCode.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                MultiDataPolicy multiDataPolicy = obj as MultiDataPolicy;
                return multiDataPolicy != null && this.Equals(multiDataPolicy);
            }
        }
        #endregion
        #region AreaProperty
        /// <summary>
        /// Three-case union modeled as an abstract base with one nested subclass per case.
        /// MainAProp carries a SymbolDataNode and a list of CalcNode, SubAProp carries one
        /// CalcNode, and the payload-free side case is one shared _SideAProp instance. All
        /// constructors are internal, so outside the assembly values come only from NewMainAProp,
        /// NewSubAProp and SideAProp.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class AreaProperty
        {
            /// <summary>
            /// Created once at type initialization and returned by every read of SideAProp, so all
            /// side values from that property are the same object.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly AreaProperty _unique_SideAProp = new _SideAProp();
            /// <summary>
            /// Case 0. The Field attribute pairs (0, 0) and (0, 1) give its case index and payload
            /// positions for F# reflection.
            /// </summary>
            [SpecialName]
            [DebuggerTypeProxy(typeof(AreaProperty.MainAPropDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class MainAProp : AreaProperty
            {
                /// <summary>
                /// Readonly payload fields are hidden from the debugger; the MainAPropDebugView
                /// proxy shows them instead.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly SymbolDataNode item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<CalcNode> item2;
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public SymbolDataNode Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                public FSharpList<CalcNode> Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
                /// <summary>
                /// Stores both references as given without copying or null checks. FSharpList is
                /// immutable, so the stored list cannot change afterwards.
                /// </summary>
                [DebuggerNonUserCode]
                internal MainAProp(SymbolDataNode item1, FSharpList<CalcNode> item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
            }
            /// <summary>
            /// Case 1, carrying a single CalcNode at payload position 0.
            /// </summary>
            [SpecialName]
            [DebuggerTypeProxy(typeof(AreaProperty.SubAPropDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SubAProp : AreaProperty
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly CalcNode item;
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public CalcNode Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
                [DebuggerNonUserCode]
                internal SubAProp(CalcNode item)
                {
                    this.item = item;
                }
            }
            /// <summary>
            /// Case 2 with no payload. It is internal, so outside code reaches it only through the
            /// shared SideAProp instance.
            /// </summary>
            [SpecialName]
            [DebuggerTypeProxy(typeof(AreaProperty.SideAPropDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _SideAProp : AreaProperty
            {
                [DebuggerNonUserCode]
                internal _SideAProp()
                {
                }
            }
            /// <summary>
            /// Return type is the abstract base, so callers recover the payload by testing
            /// IsMainAProp or Tag and then casting to MainAProp.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static AreaProperty NewMainAProp(SymbolDataNode item1, FSharpList<CalcNode> item2)
            {
                return new AreaProperty.MainAProp(item1, item2);
            }
            /// <summary>
            /// Answered by a type test, so it is true for any MainAProp instance, including ones
            /// built directly inside the assembly.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsMainAProp
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is AreaProperty.MainAProp;
                }
            }
            /// <summary>
            /// Allocates a new SubAProp on each call; two calls with the same CalcNode give two
            /// distinct objects.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static AreaProperty NewSubAProp(CalcNode item)
            {
                return new AreaProperty.SubAProp(item);
            }
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsSubAProp
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is AreaProperty.SubAProp;
                }
            }
            /// <summary>
            /// Unlike the other two cases, this returns a shared instance instead of allocating.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static AreaProperty SideAProp
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return AreaProperty._unique_SideAProp;
                }
            }
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsSideAProp
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is AreaProperty._SideAProp;
                }
            }
            /// <summary>
            /// Derived from the runtime type rather than a stored field. A _SideAProp gives 2, a
            /// SubAProp gives 1, and everything else falls through both tests to 0, which is where
            /// MainAProp lands. These values match the UnionCase indices on the factory members.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    AreaProperty areaProperty = this;
                    int result;
                    if (areaProperty is AreaProperty._SideAProp)
                    {
                        result = 2;
                    }
                    else
                    {
                        if (areaProperty is AreaProperty.SubAProp)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    return result;
                }
            }
            /// <summary>
            /// Backs the DebuggerDisplay attribute, formatting the union value with the F# "%+0.8A"
            /// structured printer.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AreaProperty, string>>(new PrintfFormat<FSharpFunc<AreaProperty, string>, Unit, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// Internal base constructor, so subclasses can only be declared inside the assembly.
            /// </summary>
            [DebuggerNonUserCode]
            internal AreaProperty()
            {
            }
            /// <summary>
            /// Debugger proxy named by DebuggerTypeProxy on MainAProp; the debugger shows Item1 and
            /// Item2 from this view in place of the hidden fields.
            /// </summary>
            [SpecialName]
            internal class MainAPropDebugView
            {
                /// <summary>
                /// Holds the case instance handed over by the debugger; each property reads its
                /// internal payload field directly.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal AreaProperty.MainAProp _obj;
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public SymbolDataNode Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                public FSharpList<CalcNode> Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }
                [DebuggerNonUserCode]
                public MainAPropDebugView(AreaProperty.MainAProp obj)
                {
                    this._obj = obj;
                }
            }
            /// <summary>
            /// Debugger proxy for SubAProp that exposes the single CalcNode payload as Item.
            /// </summary>
            [SpecialName]
            internal class SubAPropDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal AreaProperty.SubAProp _obj;
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public CalcNode Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
                [DebuggerNonUserCode]
                public SubAPropDebugView(AreaProperty.SubAProp obj)
                {
                    this._obj = obj;
                }
            }
            /// <summary>
            /// Debugger proxy for the side case. It has no properties because that case carries no
            /// payload.
            /// </summary>
            [SpecialName]
            internal class SideAPropDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal AreaProperty._SideAProp _obj;
                [DebuggerNonUserCode]
                public SideAPropDebugView(AreaProperty._SideAProp obj)
                {
                    this._obj = obj;
                }
            }
        }
        #endregion
    }
}
