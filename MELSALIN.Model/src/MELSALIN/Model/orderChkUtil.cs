/*
 * Defines the three-case result of running an order check, together with its ordering, equality
 * and hashing. A result is a success holding a value, an error holding a value plus a list of
 * messages, or a fatal failure holding only messages; Tag numbers these cases 0, 1 and 2.
 * Comparison orders first by tag and then field by field, through the two module helpers that the
 * CompareTo overloads call. Equality and hashing use the same per-case fields, so equal results
 * hash alike. Nested proxy classes give each case a field view in the debugger.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    using static orderChkUtil;

    /// <summary>错误检查工具 </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class orderChkUtil
    {
        /// <summary>比较两个同类检查结果</summary>
        internal static int CompareResults<a>(CheckResult<a> @this, CheckResult<a> obj, Unit unitVar)
        {
            // Tags decide first, and the result is their difference: a success against a fatal
            // result gives 0 - 2 = -2, so successes sort before errors and errors sort before
            // fatal results.
            int thisTag = @this.Tag;
            int objTag = obj.Tag;
            if (thisTag != objTag)
            {
                return thisTag - objTag;
            }
            // The F# generic comparer is used for values and message lists here; no
            // caller-supplied comparer is involved.
            IComparer comparer = LanguagePrimitives.GenericComparer;
            // Both results share a tag at this point, so casting obj to the same case cannot fail.
            if (@this is CheckResult<a>.ChkErr thisErr)
            {
                CheckResult<a>.ChkErr objErr = (CheckResult<a>.ChkErr)obj;
                // Errors are ordered by their carried value first; the message lists only break
                // ties, compared element by element under F# list ordering.
                int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comparer, thisErr.item1, objErr.item1);
                if (num != 0)
                {
                    return num;
                }
                return thisErr.item2.CompareTo(objErr.item2, comparer);
            }
            if (@this is CheckResult<a>.ChkFatal thisFatal)
            {
                CheckResult<a>.ChkFatal objFatal = (CheckResult<a>.ChkFatal)obj;
                // Fatal results have no value, so only their message lists are compared.
                return thisFatal.item.CompareTo(objFatal.item, comparer);
            }
            // Tag 0 leaves only the success case.
            CheckResult<a>.SuccessCase thisSuc = (CheckResult<a>.SuccessCase)@this;
            CheckResult<a>.SuccessCase objSuc = (CheckResult<a>.SuccessCase)obj;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comparer, thisSuc.item, objSuc.item);
        }

        /// <summary>用指定比较器比较两个检查结果</summary>
        internal static int CompareResultsWithComparer<a>(IComparer comp, CheckResult<a> @this, object obj, CheckResult<a> objTemp, Unit unitVar)
        {
            // A null right-hand side counts as smaller, so any result compares greater than null.
            if ((CheckResult<a>)obj == null)
            {
                return 1;
            }
            // Uses the same tag-first rule as CompareResults, but every value and list comparison
            // below goes through comp instead of the generic comparer.
            int thisTag = @this.Tag;
            int objTag = objTemp.Tag;
            if (thisTag != objTag)
            {
                return thisTag - objTag;
            }
            if (@this is CheckResult<a>.ChkErr thisErr)
            {
                CheckResult<a>.ChkErr objErr = (CheckResult<a>.ChkErr)objTemp;
                int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, thisErr.item1, objErr.item1);
                if (num != 0)
                {
                    return num;
                }
                return thisErr.item2.CompareTo(objErr.item2, comp);
            }
            if (@this is CheckResult<a>.ChkFatal thisFatal)
            {
                CheckResult<a>.ChkFatal objFatal = (CheckResult<a>.ChkFatal)objTemp;
                return thisFatal.item.CompareTo(objFatal.item, comp);
            }
            CheckResult<a>.SuccessCase thisSuc = (CheckResult<a>.SuccessCase)@this;
            CheckResult<a>.SuccessCase objSuc = (CheckResult<a>.SuccessCase)objTemp;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp, thisSuc.item, objSuc.item);
        }

        /// <summary>错误类型</summary>
        /// <typeparam name="a"></typeparam>
        /// Check monad,标记错误，fatal用来抛出异常
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class CheckResult<a> : IEquatable<CheckResult<a>>, 
            IStructuralEquatable, IComparable<CheckResult<a>>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The internal constructor, together with the internal case constructors, means code
            /// outside this assembly can obtain results only through the three New factories.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal CheckResult()
            {
            }

            /// <summary>成功作</summary>
            /// <param name="item"></param>
            /// <returns></returns>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static CheckResult<a> NewChkSuc(a item) => new SuccessCase(item);

            /// <summary>success</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsChkSuc { get { return this is SuccessCase; } }

            /// <summary>错误工厂函数</summary>
            /// <param name="item1">接受数据1</param>
            /// <param name="item2">错误信息列表</param>
            /// <returns></returns>
            // 这里开始错误构造工厂
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static CheckResult<a> NewChkErr(a item1, FSharpList<string> item2) => new ChkErr(item1, item2);

            /// <summary>err</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsChkErr { get { return this is ChkErr; } }

            /// <summary>不能继续执行的Fatal错误</summary>
            /// <param name="item"></param>
            /// <returns></returns>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static CheckResult<a> NewChkFatal(FSharpList<string> item) => new ChkFatal(item);

            /// <summary>Fatol error</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsChkFatal { get { return this is ChkFatal; } }

            /// <summary>数据类型判断</summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    int result;
                    // Fatal is tested first, then error, and anything else is a success with tag
                    // 0. These numbers match the union-case indices on the factories, and both
                    // comparison and hashing depend on them.
                    if (this is ChkFatal)
                    {
                        result = 2;
                    }
                    else
                    {
                        result = this is ChkErr ? 1 : 0;
                    }
                    return result;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<

                    FSharpFunc<CheckResult<a>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // ToString and the debugger display both render the result through the F# %A
                // structured printer, which shows the case name and its fields.
                return ExtraTopLevelOperators.PrintFormatToString(

                    new PrintfFormat<FSharpFunc<CheckResult<a>, string>, Unit, string, string, CheckResult<a>>("%+A")).Invoke(this);
            }

            public int CompareTo(CheckResult<a> obj)
            {
                CheckResult<a> other = this;
                bool flag = other != null;
                int result;
                if (flag)
                {
                    // A non-null result is greater than null; two results go to CompareResults,
                    // which uses the generic comparer.
                    result = (!(obj is null) ? CompareResults(other, obj, null) : 1);
                }
                else
                {
                    result = obj is null ? 0 : -1;
                }
                return result;
            }

            public int CompareTo(object obj)
            {
                // obj must be a CheckResult<a> or null. The cast throws InvalidCastException for
                // other types, and the typed overload treats null as smaller.
                return CompareTo((CheckResult<a>)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // Follows the same cast rule as the untyped overload. Both obj and its cast form
                // are passed on, so the helper can test for null and still read the tag.
                CheckResult<a> objTemp = (CheckResult<a>)obj;
                CheckResult<a> other = this;
                bool flag = other != null;
                int result;
                if (flag)
                {
                    result = CompareResultsWithComparer(comp, other, obj, objTemp, null);
                }
                else
                {
                    bool flag2 = (CheckResult<a>)obj != null;
                    result = flag2 ? -1 : 0;
                }
                return result;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                CheckResult<a> other = this;
                bool flag = other != null;
                int result;
                if (flag)
                {
                    // Each case seeds num with its tag and mixes in its fields as num =
                    // -1640531527 + (fieldHash + (num << 6) + (num >> 2)), so the case as well as
                    // the field values shapes the hash.
                    int num = 0;
                    CheckResult<a> checkResult = this;
                    bool flag2 = !(checkResult is SuccessCase);
                    if (flag2)
                    {
                        bool flag3 = !(checkResult is ChkErr);
                        if (!flag3)
                        {
                            ChkErr chkErr = (ChkErr)this;
                            num = 1;
                            // An error mixes its message list first, starting from tag 1, where
                            // the shift terms add (1 << 6) + (1 >> 2) = 64. The carried value is
                            // mixed in next, so both fields feed the hash.
                            num = -1640531527 + (((chkErr.Item2).GetHashCode(comp)) + ((num << 6) + (num >> 2)));
                            int hash = -1640531527;
                            a item = chkErr.Item1;
                            num = hash + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                        bool flag4 = checkResult is ChkFatal;
                        if (flag4)
                        {
                            ChkFatal chkFatal = (ChkFatal)this;
                            num = 2;
                            // A fatal result hashes only its message list; starting from tag 2,
                            // the shift terms add (2 << 6) + (2 >> 2) = 128.
                            num = -1640531527 + ((chkFatal.Item.GetHashCode(comp)) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    }
                    SuccessCase chkSuc = (SuccessCase)this;
                    // A success starts from 0, so the shifts vanish and the hash is -1640531527
                    // plus the value's hash.
                    num = 0;
                    int num2 = -1640531527;
                    a item2 = chkSuc.Item;
                    num = num2 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp, item2) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public sealed override int GetHashCode()
            {
                // Default hashing uses the F# generic equality comparer, matching the default
                // Equals.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool flag = this != null;
                bool result;
                if (flag)
                {
                    CheckResult<a> checkResult = obj as CheckResult<a>;
                    // Results of another type or with a different tag are never equal; otherwise
                    // each case is compared on the same fields that hashing uses, each through
                    // comp.
                    bool flag2 = !(checkResult is null) && Tag == checkResult.Tag;
                    if (flag2)
                    {
                        CheckResult<a> checkResult2 = this;
                        bool flag3 = !(checkResult2 is SuccessCase);
                        if (flag3)
                        {
                            bool flag4 = checkResult2 is ChkErr;
                            if (flag4)
                            {
                                ChkErr chkErr = (ChkErr)this;
                                ChkErr chkErr2 = (ChkErr)checkResult;
                                // Two errors must agree on both the carried value and the message
                                // list.
                                bool flag5 = LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, chkErr.Item1, chkErr2.Item1);
                                if (flag5)
                                {
                                    return (chkErr.Item2).Equals(chkErr2.Item2, comp);
                                }
                                return false;
                            }
                            bool flag6 = checkResult2 is ChkFatal;
                            if (flag6)
                            {
                                ChkFatal chkFatal = (ChkFatal)this;
                                ChkFatal chkFatal2 = (ChkFatal)checkResult;
                                return (chkFatal.Item).Equals(chkFatal2.Item, comp);
                            }
                        }
                        // Reached only for two successes, because the error and fatal cases return
                        // above.
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp, ((SuccessCase)this).Item, ((SuccessCase)checkResult).Item);
                    }
                    result = false;
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            public bool Equals(CheckResult<a> obj)
            {
                CheckResult<a> other = this;
                bool flag = other != null;
                bool result;
                if (flag)
                {
                    // Null or a different tag gives false. Within a case, fields are compared with
                    // F# equivalence-relation equality, and no supplied comparer is used.
                    if (obj is null || other.Tag != obj.Tag)
                    {
                        result = false;
                    }
                    else if (other is ChkErr chkErr)
                    {
                        ChkErr chkErr2 = (ChkErr)obj;
                        result = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(chkErr.item1, chkErr2.item1)
                            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(chkErr.item2, chkErr2.item2);
                    }
                    else if (other is ChkFatal chkFatal)
                    {
                        ChkFatal chkFatal2 = (ChkFatal)obj;
                        result = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(chkFatal.item, chkFatal2.item);
                    }
                    else
                    {
                        result = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(((SuccessCase)other).item, ((SuccessCase)obj).item);
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            public sealed override bool Equals(object obj)
            {
                // Only another CheckResult<a> can be equal; null or any other type gives false
                // before the typed overload runs.
                CheckResult<a> checkResult = obj as CheckResult<a>;
                return !(checkResult is null) && Equals(checkResult);
            }

            /// <summary>
            /// Success case: holds the checked value, which a bind passes on to the next check.
            /// </summary>
            [Serializable]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerTypeProxy(typeof(CheckResult<>.ChkSucProxy))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SuccessCase : CheckResult<a>
            {
                /// <summary>
                /// Readonly, so the stored value cannot be reassigned after construction.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly a item;

                [System.Diagnostics.DebuggerNonUserCode]
                internal SuccessCase(a item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public a Item
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            [Serializable]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerTypeProxy(typeof(CheckResult<>.ChkErrProxy))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ChkErr : CheckResult<a>
            {
                /// <summary>
                /// Value that a non-fatal error still carries, so later checks in a chain can keep
                /// running on it.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly a item1;

                /// <summary>
                /// Error messages in the order they were raised; a bind appends later messages
                /// after these.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly FSharpList<string> item2;

                [System.Diagnostics.DebuggerNonUserCode]
                internal ChkErr(a item1, FSharpList<string> item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public a Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public FSharpList<string> Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }
            }

            [Serializable]
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerTypeProxy(typeof(CheckResult<>.ChkFatalProxy))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ChkFatal : CheckResult<a>
            {
                /// <summary>
                /// Messages of a failure that stops the chain. There is no value here, so no
                /// continuation can run from it.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly FSharpList<string> item;

                [System.Diagnostics.DebuggerNonUserCode]
                internal ChkFatal(FSharpList<string> item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public FSharpList<string> Item
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal class ChkSucProxy
            {
                /// <summary>
                /// Debugger proxy that shows the success value through a public property in place
                /// of the hidden field.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal SuccessCase _obj;

                [System.Diagnostics.DebuggerNonUserCode]
                public ChkSucProxy(SuccessCase obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public a Item
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal class ChkErrProxy
            {
                /// <summary>
                /// Debugger proxy that shows an error as its carried value and its message list.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal ChkErr _obj;

                [System.Diagnostics.DebuggerNonUserCode]
                public ChkErrProxy(ChkErr obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public a Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return _obj.item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public FSharpList<string> Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return _obj.item2;
                    }
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal class ChkFatalProxy
            {
                /// <summary>
                /// Debugger proxy that shows a fatal result as its message list.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal ChkFatal _obj;

                [System.Diagnostics.DebuggerNonUserCode]
                public ChkFatalProxy(ChkFatal obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public FSharpList<string> Item
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }
    }
}
