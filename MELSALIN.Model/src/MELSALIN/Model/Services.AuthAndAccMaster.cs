/*
 * Holds immutable data types for a sign-in flow, built on FSharp.Core, with structural equality
 * and hashing. LoginData carries a result code, several strings, an optional AuthResult, an
 * AccMaster and an optional string. Its hash and equality recurse into those nested values, so
 * their rules feed into LoginData's. Only ReqErrType and AuthResult can be ordered, and ReqErrType
 * is compared, hashed and equated on its integer _tag alone. In the code shown, every field is
 * assigned only in a constructor and exposed through a read-only property, so instances share no
 * mutable state.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace MELSALIN.Model
{
    public static partial class Services
    {
        public sealed partial class ReqErrType : global::System.IEquatable<ReqErrType>, global::System.Collections.IStructuralEquatable, global::System.IComparable<ReqErrType>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Builds display text with FSharp.Core's %A structured formatter, using the flags and
            /// precision in the format string. The format is parsed into a function from ReqErrType
            /// to string, and Invoke applies it to this instance; the text comes back typed as
            /// object.
            /// </summary>
            [global::System.Runtime.CompilerServices.SpecialName]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal object __DebugDisplay()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<ReqErrType, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// Uses the same parse-then-Invoke pattern as __DebugDisplay, but with plain "%+A", so
            /// the text has no precision limit.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<ReqErrType, string>, global::Microsoft.FSharp.Core.Unit, string, string, ReqErrType>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Orders instances only by the integer _tag, and a null instance sorts before any
            /// non-null one. The result is a tag difference rather than a fixed -1/0/1. For
            /// example, _tag 3 against _tag 1 returns 2, so callers must test only the sign.
            /// </summary>
            public int CompareTo(ReqErrType obj)
            {
                // A null receiver equals a null argument (0) and is less than any instance (-1),
                // matching the null-first rule in the final branch.
                if ((object)this == null)
                {
                    return ((object)obj == null) ? 0 : (-1);
                }
                else if ((object)obj != null)
                {
                    int _tag = this._tag;
                    int _tag2 = obj._tag;
                    // Equal tags give 0; otherwise the sign of the difference gives the order, so
                    // a lower tag always sorts first.
                    return (_tag == _tag2) ? 0 : _tag - _tag2;
                }
                else
                {
                    // A non-null receiver against a null argument returns 1, which keeps nulls at
                    // the start of a sorted sequence.
                    return 1;
                }
            }

            /// <summary>
            /// A cast rather than an as-test: an argument of another type throws
            /// InvalidCastException, while null passes the cast and falls into the branch that
            /// returns 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((ReqErrType)obj);
            }
            /// <summary>
            /// Applies the same tag-only rule as CompareTo(ReqErrType), so sorting through
            /// IStructuralComparable gives the same order as the typed overload.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                // Like the untyped overload, this cast throws for a non-ReqErrType argument and
                // lets null through.
                ReqErrType reqErrType = (ReqErrType)obj;
                if ((object)this == null)
                {
                    return ((object)reqErrType == null) ? 0 : (-1);
                }
                else if ((object)reqErrType != null)
                {
                    int _tag = this._tag;
                    int _tag2 = reqErrType._tag;
                    return (_tag == _tag2) ? 0 : _tag - _tag2;
                }
                else
                {
                    return 1;
                }
            }
            /// <summary>
            /// The hash is the tag itself, so any two values equal under Equals (same tag) always
            /// hash alike. A null receiver hashes to 0.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                return ((object)this != null) ? this._tag : 0;
            }
            /// <summary>
            /// Routes through the comparer-taking overload with FSharp.Core's
            /// GenericEqualityComparer, so both hash entry points give the same number.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Equality looks only at the tag, matching GetHashCode. An argument of another type,
            /// or null, gives false through the as-test.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                {
                    ReqErrType reqErrType = obj as ReqErrType;
                    if (reqErrType != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = reqErrType._tag;
                        return _tag == _tag2;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (object)obj == null;
                }
            }
            /// <summary>
            /// The typed form applies the same tag test; a null receiver is equal only to a null
            /// argument.
            /// </summary>
            public bool Equals(ReqErrType obj)
            {
                if ((object)this != null)
                {
                    if ((object)obj != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = obj._tag;
                        return _tag == _tag2;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (object)obj == null;
                }
            }
            /// <summary>
            /// An argument that is not a ReqErrType, including null, returns false before the typed
            /// Equals is reached.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                ReqErrType reqErrType = obj as ReqErrType;
                return (reqErrType == null) ? false : Equals(reqErrType);
            }
        }
        /// <summary>
        /// Holds three independent flags. Equality and hashing use all three, and comparison walks
        /// them in declaration order.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class AuthResult : global::System.IEquatable<AuthResult>, global::System.Collections.IStructuralEquatable, global::System.IComparable<AuthResult>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// The backing fields are hidden from the debugger, so the flags appear in watch
            /// windows through the read-only properties below.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool notReadDocFlg;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool needSetTradePass;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool forceNotifytFlg;
            /// <summary>
            /// The index in CompilationMapping (0, 1, 2) gives each field's position, matching both
            /// the constructor's parameter order and the order in which CompareTo checks them.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public bool NotReadDocFlg
            {
                get
                {
                    return notReadDocFlg;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public bool NeedSetTradePass
            {
                get
                {
                    return needSetTradePass;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public bool ForceNotifytFlg
            {
                get
                {
                    return forceNotifytFlg;
                }
            }
            /// <summary>
            /// Stores the three arguments unchanged, with no validation; any combination of flags
            /// is a valid instance.
            /// </summary>
            public AuthResult(bool notReadDocFlg, bool needSetTradePass, bool forceNotifytFlg)
            {
                this.notReadDocFlg = notReadDocFlg;
                this.needSetTradePass = needSetTradePass;
                this.forceNotifytFlg = forceNotifytFlg;
            }
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<AuthResult, string>, global::Microsoft.FSharp.Core.Unit, string, string, AuthResult>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Compares lexicographically: notReadDocFlg first, then needSetTradePass, then
            /// forceNotifytFlg, with false sorting before true. For example, (false,true,false)
            /// against (false,false,true) ties on the first flag, and true beats false on the
            /// second, so the result is 1.
            /// </summary>
            public int CompareTo(AuthResult obj)
            {
                if ((object)this == null)
                {
                    // A null receiver equals a null argument and sorts before any instance, as in
                    // ReqErrType.
                    return ((object)obj == null) ? 0 : (-1);
                }
                else if ((object)obj != null)
                {
                    global::System.Collections.IComparer genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    bool flag = notReadDocFlg;
                    bool flag2 = obj.notReadDocFlg;
                    int num;
                    // The per-flag comparison: true against false gives 1, false against true
                    // gives -1, and equal flags give 0.
                    if (flag)
                    {
                        num = (flag2 ? 0 : 1);
                    }
                    else
                    {
                        num = (flag2 ? (-1) : 0);
                    }
                    int num2 = num;
                    // Any nonzero result from an earlier flag ends the comparison, so later flags
                    // only break ties.
                    if (num2 != 0)
                    {
                        return num2;
                    }
                    else
                    {
                        genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        flag = needSetTradePass;
                        flag2 = obj.needSetTradePass;
                        int num3;
                        if (flag)
                        {
                            num3 = (flag2 ? 0 : 1);
                        }
                        else
                        {
                            num3 = (flag2 ? (-1) : 0);
                        }
                        // The second flag's result is returned as soon as it is nonzero; only a
                        // tie here reaches forceNotifytFlg.
                        int num4 = num3;
                        if (num4 != 0)
                        {
                            return num4;
                        }
                        else
                        {
                            genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                            flag = forceNotifytFlg;
                            flag2 = obj.forceNotifytFlg;
                            // The last flag decides only when the first two tie. For example,
                            // (true,true,false) against (true,true,true) returns -1.
                            return flag ? (flag2 ? 0 : 1) : (flag2 ? (-1) : 0);
                        }
                    }
                }
                else
                {
                    // A non-null receiver against a null argument returns 1.
                    return 1;
                }
            }

            public int CompareTo(object obj)
            {
                return CompareTo((AuthResult)obj);
            }
            /// <summary>
            /// Follows the same three-step lexicographic rule as CompareTo(AuthResult), so both
            /// overloads agree.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                // The cast throws for an argument of another type; null passes the cast and yields
                // 1 or 0 through the branches below.
                AuthResult authResult = (AuthResult)obj;
                if ((object)this == null)
                {
                    return ((object)authResult == null) ? 0 : (-1);
                }
                else if ((object)authResult != null)
                {
                    bool flag = notReadDocFlg;
                    bool flag2 = authResult.notReadDocFlg;
                    int num;
                    if (flag)
                    {
                        num = (flag2 ? 0 : 1);
                    }
                    else
                    {
                        num = (flag2 ? (-1) : 0);
                    }
                    // The same short-circuit as the typed overload: a difference on notReadDocFlg
                    // ends the comparison.
                    int num2 = num;
                    if (num2 != 0)
                    {
                        return num2;
                    }
                    else
                    {
                        flag = needSetTradePass;
                        flag2 = authResult.needSetTradePass;
                        int num3;
                        if (flag)
                        {
                            num3 = (flag2 ? 0 : 1);
                        }
                        else
                        {
                            num3 = (flag2 ? (-1) : 0);
                        }
                        int num4 = num3;
                        if (num4 != 0)
                        {
                            return num4;
                        }
                        else
                        {
                            flag = forceNotifytFlg;
                            flag2 = authResult.forceNotifytFlg;
                            return flag ? (flag2 ? 0 : 1) : (flag2 ? (-1) : 0);
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }
            /// <summary>
            /// Folds the flags from last to first, with each flag contributing 1 or 0. Each step
            /// sets num to a fixed constant plus the flag plus (num &lt;&lt; 6) + (num &gt;&gt; 2),
            /// starting from 0. For example, forceNotifytFlg true gives the constant plus 1 after
            /// the first step. Because notReadDocFlg is added last, flipping it alone changes the
            /// hash by exactly one.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                {
                    int num = 0;
                    // The first step starts from num = 0, so the shift terms add nothing and this
                    // step depends only on forceNotifytFlg.
                    num = -1640531527 + ((forceNotifytFlg ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((needSetTradePass ? 1 : 0) + ((num << 6) + (num >> 2)));
                    return -1640531527 + ((notReadDocFlg ? 1 : 0) + ((num << 6) + (num >> 2)));
                }
                else
                {
                    // A null receiver hashes to 0.
                    return 0;
                }
            }
            /// <summary>
            /// Routes through the comparer overload so that GetHashCode() and GetHashCode(comp)
            /// give the same value.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Equal only when all three flags match. Since the hash uses exactly these flags,
            /// equal instances always hash alike. An argument of another type gives false.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                {
                    AuthResult authResult = obj as AuthResult;
                    if (authResult != null)
                    {
                        return notReadDocFlg == authResult.notReadDocFlg && needSetTradePass == authResult.needSetTradePass && forceNotifytFlg == authResult.forceNotifytFlg;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (object)obj == null;
                }
            }
            /// <summary>
            /// The typed equality applies the same all-three-flags test; a null receiver is equal
            /// only to a null argument.
            /// </summary>
            public bool Equals(AuthResult obj)
            {
                if ((object)this != null)
                {
                    if ((object)obj != null)
                    {
                        return notReadDocFlg == obj.notReadDocFlg && needSetTradePass == obj.needSetTradePass && forceNotifytFlg == obj.forceNotifytFlg;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (object)obj == null;
                }
            }
            /// <summary>
            /// An argument that is not an AuthResult, including null, gives false before the typed
            /// Equals runs.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                AuthResult authResult = obj as AuthResult;
                return (authResult == null) ? false : Equals(authResult);
            }
        }
        /// <summary>
        /// Holds fifteen account values: strings, boolean flags and a list of AccPrdTypes. The type
        /// implements equality only, not IComparable, so instances cannot be sorted through
        /// CompareTo.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class AccMaster : global::System.IEquatable<AccMaster>, global::System.Collections.IStructuralEquatable
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string kaiinCd;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string branch;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool kouzaMargin;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool kouzaSakimono;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool kouzaTokutei;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool kouzaNisa;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool kouzaJrNisa;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool isJrNisa;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool corporation;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string courseType;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string courseText;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string divRecTypeText;
            /// <summary>
            /// Holds an immutable FSharpList. Empty below supplies FSharpList.Empty for it rather
            /// than null.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal FSharpList<AccPrdTypes> accPrdTypes;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string account;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string mailAddress;
            /// <summary>
            /// Indices 0 to 14 in CompilationMapping follow the constructor's parameter order; the
            /// property name KAIINCD reads the field kaiinCd.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public string KAIINCD
            {
                get
                {
                    return kaiinCd;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string Branch
            {
                get
                {
                    return branch;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public bool KouzaMargin
            {
                get
                {
                    return kouzaMargin;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public bool KouzaSakimono
            {
                get
                {
                    return kouzaSakimono;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public bool KouzaTokutei
            {
                get
                {
                    return kouzaTokutei;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public bool KouzaNISA
            {
                get
                {
                    return kouzaNisa;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public bool KouzaJrNISA
            {
                get
                {
                    return kouzaJrNisa;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public bool IsJrNISA
            {
                get
                {
                    return isJrNisa;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public bool Corporation
            {
                get
                {
                    return corporation;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public string CourseType
            {
                get
                {
                    return courseType;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
            public string CourseText
            {
                get
                {
                    return courseText;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
            public string DivRecTypeText
            {
                get
                {
                    return divRecTypeText;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12)]
            public FSharpList<AccPrdTypes> AccPrdTypes
            {
                get
                {
                    return accPrdTypes;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 13)]
            public string Account
            {
                get
                {
                    return account;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 14)]
            public string MailAddress
            {
                get
                {
                    return mailAddress;
                }
            }
            /// <summary>
            /// Takes its arguments purely by position and stores them without null checks. Several
            /// parameters share a type (strings and bools), so swapping two of them still compiles.
            /// Keep call sites in the index order of the properties.
            /// </summary>
            public AccMaster(string kAIINCD, string branch, bool kouzaMargin, bool kouzaSakimono, bool kouzaTokutei, bool kouzaNISA, bool kouzaJrNISA, bool isJrNISA, bool corporation, string courseType, string courseText, string divRecTypeText, FSharpList<AccPrdTypes> accPrdTypes, string account, string mailAddress)
            {
                this.kaiinCd = kAIINCD;
                this.branch = branch;
                this.kouzaMargin = kouzaMargin;
                this.kouzaSakimono = kouzaSakimono;
                this.kouzaTokutei = kouzaTokutei;
                this.kouzaNisa = kouzaNISA;
                this.kouzaJrNisa = kouzaJrNISA;
                this.isJrNisa = isJrNISA;
                this.corporation = corporation;
                this.courseType = courseType;
                this.courseText = courseText;
                this.divRecTypeText = divRecTypeText;
                this.accPrdTypes = accPrdTypes;
                this.account = account;
                this.mailAddress = mailAddress;
            }
            /// <summary>
            /// Formats with "%+A", which writes out every field by name, including the whole
            /// accPrdTypes list.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<AccMaster, string>, global::Microsoft.FSharp.Core.Unit, string, string, AccMaster>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Hashing is handed to Services.ComputeAccMasterHash with the supplied comparer, this
            /// instance and a null third argument. A null receiver hashes to 0.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                return ((object)this != null) ? global::MELSALIN.Model.Services.ComputeAccMasterHash(comp, this, null) : 0;
            }
            /// <summary>
            /// Passes FSharpCore's GenericEqualityComparer so that the parameterless hash matches
            /// the comparer-taking overload.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Checks the cheap fields first, using ordinal string.Equals, under which two nulls
            /// are equal. It tests kaiinCd and branch, then the first four flags. If all match,
            /// both records and comp go to Services.AccMasterFieldsEqual, whose result decides. The
            /// &amp;&amp; chain stops at the first mismatch.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                {
                    AccMaster accMaster = obj as AccMaster;
                    if (accMaster != null)
                    {
                        return string.Equals(kaiinCd, accMaster.kaiinCd) && string.Equals(branch, accMaster.branch) && kouzaMargin == accMaster.kouzaMargin && kouzaSakimono == accMaster.kouzaSakimono && kouzaTokutei == accMaster.kouzaTokutei && kouzaNisa == accMaster.kouzaNisa && global::MELSALIN.Model.Services.AccMasterFieldsEqual(this, accMaster, comp, null);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (object)obj == null;
                }
            }
            /// <summary>
            /// Every read builds a new instance, with empty strings, all flags false and an empty
            /// product list. Two reads never return the same reference, so code must not test for
            /// it with reference equality.
            /// </summary>
            public static AccMaster Empty
            {
                get
                {
                    return new AccMaster("", "", false, false, false, false, false, false, false, "", "", "", Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.Services.AccPrdTypes>.Empty, "", "");
                }
            }
            /// <summary>
            /// Tests kaiinCd and branch with ordinal string.Equals, then the first three flags. If
            /// those match, the result comes from Services.AccMasterGenericEqual(this, obj, null).
            /// No comparer is passed on this path.
            /// </summary>
            public bool Equals(AccMaster obj)
            {
                if ((object)this != null)
                {
                    if ((object)obj != null)
                    {
                        return string.Equals(kaiinCd, obj.kaiinCd) && string.Equals(branch, obj.branch) && kouzaMargin == obj.kouzaMargin && kouzaSakimono == obj.kouzaSakimono && kouzaTokutei == obj.kouzaTokutei && global::MELSALIN.Model.Services.AccMasterGenericEqual(this, obj, null);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return (object)obj == null;
                }
            }
            /// <summary>
            /// Equals(object) goes through the typed overload above, not through Equals(object,
            /// IEqualityComparer). Non-AccMaster arguments, including null, give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                AccMaster accMaster = obj as AccMaster;
                return (accMaster == null) ? false : Equals(accMaster);
            }
        }
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed partial class LoginData : global::System.IEquatable<LoginData>, global::System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// Backing fields pair with properties by constructor position, not by name: ResultCode
            /// backs StartupDecision, UserId backs StartupDecisionMessage, Password backs Message
            /// and SessionToken backs Key. ClientCode backs IV, AuthOutcome backs AuthResultOpt,
            /// AccountMaster backs AccMaster, Message5 backs LastLoginTimeOpt and Notice backs
            /// TASSO.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int ResultCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string UserId;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string Password;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string sessionId;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string SessionToken;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string ClientCode;
            /// <summary>
            /// An FSharpOption whose None is represented as null at runtime, so read Value only
            /// after checking for Some.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal FSharpOption<AuthResult> AuthOutcome;
            /// <summary>
            /// Must be non-null whenever GetHashCode or the comparer-taking Equals runs, because
            /// both call instance methods on it directly.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal AccMaster AccountMaster;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal FSharpOption<string> Message5;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string Notice;
            /// <summary>
            /// Indices 0 to 9 in CompilationMapping follow the constructor's parameter order, and
            /// that order is how each property is tied to its differently named field.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int StartupDecision
            {
                get
                {
                    return ResultCode;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string StartupDecisionMessage
            {
                get
                {
                    return UserId;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string Message
            {
                get
                {
                    return Password;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public string SessionId
            {
                get
                {
                    return sessionId;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public string Key
            {
                get
                {
                    return SessionToken;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public string IV
            {
                get
                {
                    return ClientCode;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public FSharpOption<AuthResult> AuthResultOpt
            {
                get
                {
                    return AuthOutcome;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public AccMaster AccMaster
            {
                get
                {
                    return AccountMaster;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public FSharpOption<string> LastLoginTimeOpt
            {
                get
                {
                    return Message5;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public string TASSO
            {
                get
                {
                    return Notice;
                }
            }
            /// <summary>
            /// Assigns each argument to the field at the same position: startupDecision to
            /// ResultCode, startupDecisionMessage to UserId, message to Password, key to
            /// SessionToken, iV to ClientCode and tASSO to Notice. Nothing is validated or copied.
            /// </summary>
            public LoginData(int startupDecision, string startupDecisionMessage, string message, string sessionId, string key, string iV, FSharpOption<AuthResult> authResultOpt, AccMaster accMaster, FSharpOption<string> lastLoginTimeOpt, string tASSO)
            {
                this.ResultCode = startupDecision;
                this.UserId = startupDecisionMessage;
                this.Password = message;
                this.sessionId = sessionId;
                this.SessionToken = key;
                this.ClientCode = iV;
                this.AuthOutcome = authResultOpt;
                this.AccountMaster = accMaster;
                this.Message5 = lastLoginTimeOpt;
                this.Notice = tASSO;
            }
            /// <summary>
            /// Formats with "%+A", which lists all ten properties by name, including the nested
            /// AccMaster and both options.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<LoginData, string>, global::Microsoft.FSharp.Core.Unit, string, string, LoginData>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Folds the fields in reverse order, from Notice down to ResultCode, using the same
            /// constant-plus-shift step as AuthResult. String fields use their own GetHashCode,
            /// with null counting as 0. The options use FSharpCore's generic hash with comp, and
            /// AccountMaster uses its comparer-taking hash.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                {
                    int num = 0;
                    int num2 = -1640531527;
                    string tASSO = Notice;
                    // The first step starts from num = 0, so this value depends only on Notice.
                    num = num2 + (((object)tASSO == null) ? 0 : ((object)tASSO).GetHashCode()) + ((num << 6) + (num >> 2));
                    // The GenericHashWithComparerIntrinsic call handles a None option itself, so
                    // Message5 needs no separate null check here.
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, Message5) + ((num << 6) + (num >> 2)));
                    // AccountMaster is dereferenced directly, so a null value throws
                    // NullReferenceException at this step.
                    num = -1640531527 + (AccountMaster.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, AuthOutcome) + ((num << 6) + (num >> 2)));
                    int num3 = -1640531527;
                    string iV = ClientCode;
                    num = num3 + (((object)iV == null) ? 0 : ((object)iV).GetHashCode()) + ((num << 6) + (num >> 2));
                    int num4 = -1640531527;
                    string key = SessionToken;
                    num = num4 + (((object)key == null) ? 0 : ((object)key).GetHashCode()) + ((num << 6) + (num >> 2));
                    int num5 = -1640531527;
                    string sessionIdValue = sessionId;
                    num = num5 + (((object)sessionIdValue == null) ? 0 : ((object)sessionIdValue).GetHashCode()) + ((num << 6) + (num >> 2));
                    int num6 = -1640531527;
                    string message = Password;
                    num = num6 + (((object)message == null) ? 0 : ((object)message).GetHashCode()) + ((num << 6) + (num >> 2));
                    int num7 = -1640531527;
                    string startupDecisionMessage = UserId;
                    num = num7 + (((object)startupDecisionMessage == null) ? 0 : ((object)startupDecisionMessage).GetHashCode()) + ((num << 6) + (num >> 2));
                    // ResultCode is an int, so it is added as its own hash in the final step; two
                    // instances that differ only in ResultCode by one differ in hash by one.
                    return -1640531527 + (ResultCode + ((num << 6) + (num >> 2)));
                }
                else
                {
                    return 0;
                }
            }
            /// <summary>
            /// Routes through GenericEqualityComparer so that both hash entry points agree.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Compares in declaration order and stops at the first mismatch. It checks ResultCode,
            /// then five strings with ordinal string.Equals, then AuthOutcome through FSharpCore's
            /// generic equality with comp. After that come AccountMaster, Message5 and Notice.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                {
                    LoginData loginData = obj as LoginData;
                    if (loginData != null)
                    {
                        // Null strings compare equal to each other here. The two AuthOutcome
                        // options are equal when both are None, or both are Some with equal
                        // AuthResult values.
                        if (ResultCode == loginData.ResultCode && string.Equals(UserId, loginData.UserId) && string.Equals(Password, loginData.Password) && string.Equals(sessionId, loginData.sessionId) && string.Equals(SessionToken, loginData.SessionToken) && string.Equals(ClientCode, loginData.ClientCode) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, AuthOutcome, loginData.AuthOutcome))
                        {
                            // The nested record is compared with the same comparer, so this step
                            // uses AccMaster.Equals(object, IEqualityComparer). A null
                            // AccountMaster on the receiver throws here.
                            AccMaster accMaster = AccountMaster;
                            AccMaster obj2 = loginData.AccountMaster;
                            if (accMaster.Equals(obj2, comp) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, Message5, loginData.Message5))
                            {
                                // Notice is checked last and decides the result once every earlier
                                // field has matched.
                                return string.Equals(Notice, loginData.Notice);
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
                        // An argument that is not a LoginData, including null, is never equal to a
                        // non-null receiver.
                        return false;
                    }
                }
                else
                {
                    // A null receiver is equal only to a null argument.
                    return (object)obj == null;
                }
            }
        }
    }
}
