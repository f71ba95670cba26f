/*
 * Builds lazy, composable order checks: a Check wraps a function from unit to a CheckResult, so
 * nothing is evaluated until runCheck or an enclosing bind invokes it. The builder's Return wraps
 * a plain value as a check that always succeeds. Bind chains a check to a continuation that picks
 * the next check from the value produced. When a bind runs, ordinary errors still feed their
 * carried value onward and their messages accumulate. A fatal result stops the chain, and any
 * thrown exception is logged and turned into a fatal result. CheckerException carries a single
 * status string and compares by it.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    using static orderChkUtil;
    
    /// <summary>错误检查工具 </summary>
    public static partial class orderChkUtil
    {
        /// <summary>错误检查结果(Monad)</summary>
        /// <typeparam name="a">待检查对象类型</typeparam>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class Check<a>
        {
            /// <summary>错误集合 工厂函数</summary>
            /// <param name="item">延迟执行的检查函数</param>
            /// <returns>Check</returns> 
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Check<a> NewCheck(FSharpFunc<Unit, CheckResult<a>> item)
            {
                // Only wraps the function; the check itself does not run here. Each call to
                // runCheck, or each Invoke through a bind, runs the wrapped function again, so any
                // side effects in it repeat on every run.
                return new Check<a>(item);
            }

            /// <summary>
            /// Deferred check body; the unit argument is only a trigger and is passed as null when
            /// invoked, which is how FSharp.Core represents unit.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<Unit, CheckResult<a>> item;

            [System.Diagnostics.DebuggerNonUserCode]
            internal Check(FSharpFunc<Microsoft.FSharp.Core.Unit, CheckResult<a>> item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public FSharpFunc<Unit, CheckResult<a>> Item
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // Check has a single case, so its tag is always 0.
                    return 0;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                // Both this and ToString format the whole union through the F# %A printer;
                // formatting reads the wrapped function object and never invokes it, so printing a
                // check does not run it.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Check<a>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Check<a>, string>, Unit, string, string, Check<a>>("%+A")).Invoke(this);
            }
        }

        /// <summary>运行检查式</summary>
        /// <typeparam name="a"></typeparam>
        /// <param name="checkToRun"></param>
        /// <returns></returns>
        public static CheckResult<a> runCheck<a>(Check<a> checkToRun)
        {
            // Forces evaluation: the wrapped function runs now and its result is returned
            // unchanged; calling this twice on the same check evaluates it twice.
            return checkToRun.item.Invoke(null);
        }

        /// <summary>monad工具建造</summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static CheckBuilder check
        {
            get
            {
                // Every use of the check builder goes through the instance held in
                // Trading.Orders.SharedCheckState.Builder; CheckBuilder has no fields, so which
                // instance is returned does not change how Return and Bind behave.
                return Trading.Orders.SharedCheckState.Builder;
            }
        }

        /// <summary>异常处理</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        public class CheckerException : Exception, IStructuralEquatable
        {
            /// <summary>
            /// Status text; equality and hashing look only at this field.
            /// </summary>
            internal string data0;

            /// <summary>初始化错误检查</summary>
            /// <param name="data0">异常信息</param>
            public CheckerException(string data0)
            {
                this.data0 = data0;
            }

            public CheckerException()
            {
            }

            protected CheckerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            /// <summary>错误状态</summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Data0
            {
                get
                {
                    return data0;
                }
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                CheckerException checkerException = this;
                bool flag = checkerException != null;
                int result;
                if (flag)
                {
                    // Because num starts at 0, both shift terms are 0, so the hash is the fixed
                    // seed plus the Data0 hash; with null Data0 the result is exactly -1640531527.
                    int num = 0;
                    int hash = -1640531527;
                    string data = checkerException.Data0;
                    int num2;
                    if (data != null)
                    {
                        num2 = data.GetHashCode();
                    }
                    else
                    {
                        num2 = 0;
                    }
                    num = hash + (num2 + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only to another CheckerException with the same Data0, compared as ordinal
            /// strings; the comparer argument is not consulted.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                CheckerException checkerException = this;
                bool flag = checkerException != null;
                bool result;
                if (flag)
                {
                    Exception e = obj as Exception;
                    bool flag2 = e != null;
                    if (flag2)
                    {
                        Exception e2 = e;
                        // A plain Exception, or any type other than CheckerException, is unequal
                        // even when it has the same message.
                        bool flag3 = !LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<CheckerException>(e2);
                        if (flag3)
                        {
                            result = false;
                        }
                        else
                        {
                            string text = checkerException.Data0;
                            string text2 = ((CheckerException)e2).Data0;
                            result = (text == text2);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            public bool Equals(Exception obj)
            {
                CheckerException checkerException = this;
                bool flag = checkerException != null;
                bool result;
                if (flag)
                {
                    // Null or a non-CheckerException yields false before the cast below, so that
                    // cast cannot fail.
                    bool flag2 = obj is null || !LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<CheckerException>(obj);
                    if (flag2)
                    {
                        result = false;
                    }
                    else
                    {
                        string text = checkerException.Data0;
                        string text2 = ((CheckerException)obj).Data0;
                        result = (text == text2);
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            public override bool Equals(object obj)
            {
                CheckerException checkerException = this;
                // Non-exception objects are unequal; exceptions go through the typed overload.
                Exception exception = obj as Exception;
                bool flag = exception != null;
                bool result;
                if (flag)
                {
                    result = checkerException.Equals(exception);
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>检查式的计算表达式建造器</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class CheckBuilder
        {
            /// <summary>把一个值包装为总是成功的检查式</summary>
            /// <param name="x"></param>
            /// <typeparam name="c"></typeparam>
            /// <returns></returns>
            public Check<c> Return<c>(c x)
            {
                // ConstantCheck ignores its unit argument and returns ChkSuc of the stored value
                // on every run, so a Return check never fails.
                FSharpFunc<Microsoft.FSharp.Core.Unit, CheckResult<c>> item = new ConstantCheck<c>(x);
                return Check<c>.NewCheck(item);
            }

            /// <summary>
            /// execute Check
            /// </summary>
            /// <param name="p"></param>
            /// <param name="f"></param>
            /// <typeparam name="a"></typeparam>
            /// <typeparam name="b"></typeparam>
            /// <returns></returns>
            public Check<b> Bind<a, b>(Check<a> p, FSharpFunc<a, Check<b>> f)
            {
                // The bind is built lazily: neither p nor f runs until the resulting check is
                // invoked.
                FSharpFunc<Unit, CheckResult<b>> item = new BindCheck<b, a>(p, f);
                return Check<b>.NewCheck(item);
            }
        }

        [Serializable]
        internal sealed partial class ConstantCheck<c> : FSharpFunc<Unit, CheckResult<c>>
        {
            /// <summary>
            /// Value wrapped in ChkSuc each time this check runs.
            /// </summary>
            public c Value;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ConstantCheck(c x)
            {
                this.Value = x;
            }

            public override CheckResult<c> Invoke(Unit unitVar) => CheckResult<c>.NewChkSuc(this.Value);
        }

        [Serializable]
        internal sealed class BindCheck<b, a> : FSharpFunc<Unit, CheckResult<b>>
        {
            /// <summary>
            /// Check evaluated first when this bind is invoked.
            /// </summary>
            public Check<a> Source;

            /// <summary>
            /// Chooses the next check from the value Source produced, whether that value came from
            /// a success or from a non-fatal error.
            /// </summary>
            public FSharpFunc<a, Check<b>> Continuation;

            [System.Diagnostics.DebuggerNonUserCode]
            internal BindCheck(Check<a> p, FSharpFunc<a, Check<b>> f)
            {
                this.Source = p;
                this.Continuation = f;
            }

            public override CheckResult<b> Invoke(Unit unitVar0)
            {
                CheckResult<b> result;
                try
                {
                    // Evaluates one link of the chain. For a success the continuation's check runs
                    // and its result passes through unchanged; for a fatal result the continuation
                    // is skipped and the messages are carried over with the result type changed to
                    // b.
                    CheckResult<a> checkResult = Source.item.Invoke(null);
                    CheckResult<a> checkResult2 = checkResult;
                    bool flag = !(checkResult2 is CheckResult<a>.ChkErr);
                    if (flag)
                    {
                        bool flag2 = checkResult2 is CheckResult<a>.ChkFatal;
                        if (flag2)
                        {
                            CheckResult<a>.ChkFatal chkFatal = (CheckResult<a>.ChkFatal)checkResult;
                            // A fatal result has no value to hand to the continuation, so the
                            // chain stops here.
                            result = CheckResult<b>.NewChkFatal(chkFatal.Item);
                            return result;
                        }
                        CheckResult<a>.SuccessCase chkSuc = (CheckResult<a>.SuccessCase)checkResult;
                        Check<b> check = Continuation.Invoke(chkSuc.item);
                        result = check.item.Invoke(null);
                        return result;
                    }
                    else
                    {
                        // An ordinary error still carries a usable value, so the continuation runs
                        // on it, and the earlier messages must survive whatever it returns.
                        CheckResult<a>.ChkErr chkErr = (CheckResult<a>.ChkErr)checkResult;
                        Check<b> check2 = Continuation.Invoke(chkErr.item1);
                        CheckResult<b> checkResult3 = check2.item.Invoke(null);
                        CheckResult<b> checkResult4 = checkResult3;
                        bool flag3 = !(checkResult4 is CheckResult<b>.ChkErr);
                        if (flag3)
                        {
                            bool flag4 = checkResult4 is CheckResult<b>.ChkFatal;
                            if (flag4)
                            {
                                CheckResult<b>.ChkFatal chkFatal2 = (CheckResult<b>.ChkFatal)checkResult3;
                                // Earlier error messages come first, then the fatal ones:
                                // ChkErr(x, ["A"]) followed by ChkFatal(["B"]) gives
                                // ChkFatal(["A"; "B"]).
                                result = CheckResult<b>.NewChkFatal(Operators.op_Append(chkErr.item2, chkFatal2.Item));
                                return result;
                            }
                            else
                            {
                                CheckResult<b>.SuccessCase chkSuc2 = (CheckResult<b>.SuccessCase)checkResult3;
                                // A later success cannot clear an earlier error: the new value is
                                // kept but stays wrapped in ChkErr with the old messages.
                                result = CheckResult<b>.NewChkErr(chkSuc2.item, chkErr.item2);
                                return result;
                            }
                        }
                        else
                        {
                            CheckResult<b>.ChkErr chkErr2 = (CheckResult<b>.ChkErr)checkResult3;
                            b item = chkErr2.item1;
                            FSharpList<string> item2 = chkErr2.item2;
                            // Messages accumulate in order: ChkErr(x, ["A"]) followed by ChkErr(y,
                            // ["B"]) gives ChkErr(y, ["A"; "B"]).
                            result = CheckResult<b>.NewChkErr(item, Operators.op_Append(chkErr.item2, item2));
                            return result;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from Source, from the continuation or from the continuation's
                    // check lands here. Its full text is logged as an error, and the caller sees
                    // only a one-message fatal result; messages accumulated earlier in this bind
                    // are not included.
                    Log.LogType arg = Log.LogType.LTERR;
                    string mess = ex.ToString();
                    Log.logF.Invoke(arg, mess);
                    result = CheckResult<b>.NewChkFatal(FSharpList<string>.Cons(ErrorDef.errRetryOrOther, FSharpList<string>.Empty));
                    return result;
                }
            }
        }
    }
}
