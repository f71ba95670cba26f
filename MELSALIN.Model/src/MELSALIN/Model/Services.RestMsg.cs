/*
 * Defines a four-case message union for an agent whose handler answers through
 * FSharpAsyncReplyChannel: an HTTP request description, a login, a token replacement and a token
 * query. Each case is a nested subclass of RestMsg, built through a static New* factory that
 * stamps a fixed integer tag. The Is* properties, equality and hashing all branch on that tag.
 * RMReq, RMLogin and RMGetToken carry a reply channel through which the handler sends its answer
 * back to whoever posted the message; RMNewToken carries none. Debugger views mirror case fields,
 * and StatusCodeClosure adapts a curried status-code formatter.
 */
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Dynamic;
    using System.Net;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using MELSALIN.Common;
    using static MELSALIN.Common.CommonUtil;

    [AutoOpen]
    public static partial class Services
    {
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class RestMsg : IEquatable<RestMsg>, IStructuralEquatable
        {
            /// <summary>
            /// Case number fixed at construction: 0 for RMReq, 1 for RMLogin, 2 for RMNewToken and
            /// 3 for RMGetToken. Tag, the Is* properties and both Equals overloads read it, so a
            /// new case needs an unused number and a matching Is* check.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Each nested case class calls this through base(...) with its own constant. Because
            /// the constructor is internal, code outside the assembly builds messages through the
            /// New* factories.
            /// </summary>
            [DebuggerNonUserCode]
            internal RestMsg(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Exposes the stored case number, for example 2 for a value built by NewRMNewToken. It
            /// is hidden from the debugger like the Is* properties, so inspection shows case fields
            /// instead.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Builds a tag-0 request message. The parameters go straight into RMReq fields in the
            /// same order: method, request string, query parameter, optional body, the asPoll flag,
            /// the reply channel and the fromSharedASP flag. Nothing is validated, so null strings
            /// are stored as given. The reply channel is typed to return ResultCommon of either a
            /// JToken or a ReqErrType paired with a string.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static RestMsg NewRMReq(HttpMethod item1, string _req, string _qParam, FSharpOption<string> _bodyOpt, bool _asPoll, FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>> item6, bool _fromSharedASP)
            {
                return new RMReq(item1, _req, _qParam, _bodyOpt, _asPoll, item6, _fromSharedASP);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRMReq
            {
                [DebuggerNonUserCode]
                get
                {
                    // True only for values built by NewRMReq, since RMReq's constructor is the one
                    // that passes 0.
                    return Tag == 0;
                }
            }

            /// <summary>
            /// Builds a tag-1 login message: an optional pair of strings in accOpt, a user id, a
            /// password, and a reply channel typed for ResultCommon of LoginData or a
            /// ReqErrType/string pair.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static RestMsg NewRMLogin(FSharpOption<Tuple<string, string>> _accOpt, string _userId, string _pass, FSharpAsyncReplyChannel<ResultCommon<LoginData, Tuple<ReqErrType, string>>> item4)
            {
                return new RMLogin(_accOpt, _userId, _pass, item4);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRMLogin
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            /// <summary>
            /// Builds a tag-2 message carrying the token being replaced and an optional new one. It
            /// has no reply channel, so posting it returns nothing to the sender. A caller that
            /// needs to read a token afterwards has to send RMGetToken.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static RestMsg NewRMNewToken(string _oldToken, FSharpOption<string> _tokenOpt)
            {
                return new RMNewToken(_oldToken, _tokenOpt);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRMNewToken
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            /// <summary>
            /// Builds a tag-3 query whose only field is the reply channel. The answer type is
            /// FSharpOption&lt;string&gt;, so None is a possible reply.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static RestMsg NewRMGetToken(FSharpAsyncReplyChannel<FSharpOption<string>> item)
            {
                return new RMGetToken(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRMGetToken
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 3;
                }
            }

            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                // Backs the DebuggerDisplay attributes on RestMsg and every case class, using F#
                // structured %A formatting so the debugger line names the case together with its
                // field values.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RestMsg, string>>(new PrintfFormat<FSharpFunc<RestMsg, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // Uses the same structured %A formatting as the debugger display, but without the
                // 0.8 modifiers used there.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RestMsg, string>>(new PrintfFormat<FSharpFunc<RestMsg, string>, Unit, string, string, RestMsg>("%+A")).Invoke(this);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // Hands the supplied comparer to GetRestMsgHash; the branch without an instance
                // yields 0.
                return this == null ? 0 : GetRestMsgHash(comp, this, null);
            }

            public sealed override int GetHashCode()
            {
                // Hashes through the comparer overload with
                // LanguagePrimitives.GenericEqualityComparer, so hashing without a comparer takes
                // the same route as hashing with F#'s default generic comparer.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Comparer-based equality for IStructuralEquatable. A null or non-RestMsg argument is
            /// unequal, and differing tags return false before any field comparison. For example,
            /// an RMLogin (tag 1) against an RMGetToken (tag 3) is false without calling
            /// RestMsgEqualsWithComparer. Only same-case pairs reach the field check.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    RestMsg a = obj as RestMsg;
                    // The as-cast yields null for any object that is not a RestMsg, which sends
                    // such arguments to the false branch.
                    if (a != null)
                    {
                        int b = _tag;
                        int c = a._tag;
                        if (b == c)
                        {
                            return RestMsgEqualsWithComparer(this, a, comp, null);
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
                    // With no instance, equality holds only when obj is null as well.
                    return !(obj != null);
                }
            }

            /// <summary>
            /// Typed equality used by IEquatable and by the object override. It applies the same
            /// tag rule, then RestMsgEquals compares same-case values without an external comparer.
            /// </summary>
            public bool Equals(RestMsg obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int a = _tag;
                        int b = obj._tag;
                        if (a == b)
                        {
                            return RestMsgEquals(this, obj, null);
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
                    return !(obj != null);
                }
            }

            /// <summary>
            /// Routes any RestMsg argument to the typed Equals; anything else, including null,
            /// gives false. It is sealed like GetHashCode, so no case class can override one of
            /// them without the other.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                RestMsg a = obj as RestMsg;
                if (a != null)
                {
                    return Equals(a);
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Case 0, an HTTP request description plus its reply channel. Every field is readonly
            /// and assigned only in the constructor, so a message stays unchanged after it is
            /// posted.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(RMReqDebugView))]
            public class RMReq : RestMsg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly HttpMethod item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _req;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _qParam;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpOption<string> _bodyOpt;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool _asPoll;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>> item6;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly bool _fromSharedASP;

                /// <summary>
                /// Passes tag 0 to the base and stores every argument exactly as given, with no
                /// defaults or checks.
                /// </summary>
                [DebuggerNonUserCode]
                internal RMReq(HttpMethod item1, string _req, string _qParam, FSharpOption<string> _bodyOpt, bool _asPoll, FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>> item6, bool _fromSharedASP) : base(0)
                {
                    this.item1 = item1;
                    this._req = _req;
                    this._qParam = _qParam;
                    this._bodyOpt = _bodyOpt;
                    this._asPoll = _asPoll;
                    this.item6 = item6;
                    this._fromSharedASP = _fromSharedASP;
                }

                /// <summary>
                /// The CompilationMapping pair is (case, position). Positions 0 to 6 follow the
                /// constructor and NewRMReq parameter order, and F# reflection such as
                /// FSharpValue.GetUnionFields orders case fields by them. Renumbering would reorder
                /// fields for such readers.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public HttpMethod Item1
                {
                    get
                    {
                        return item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public string req
                {
                    get
                    {
                        return _req;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
                [DebuggerNonUserCode]
                public string qParam
                {
                    get
                    {
                        return _qParam;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 3)]
                [DebuggerNonUserCode]
                public FSharpOption<string> bodyOpt
                {
                    get
                    {
                        return _bodyOpt;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 4)]
                [DebuggerNonUserCode]
                public bool asPoll
                {
                    get
                    {
                        return _asPoll;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 5)]
                [DebuggerNonUserCode]
                public FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>> Item6
                {
                    get
                    {
                        return item6;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 6)]
                [DebuggerNonUserCode]
                public bool fromSharedASP
                {
                    get
                    {
                        return _fromSharedASP;
                    }
                }
            }

            /// <summary>
            /// Case 1, a login request. accOpt is an optional string pair held apart from userId
            /// and pass. item4 returns either LoginData or a ReqErrType with a message string.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(LoginMsgView))]
            public class RMLogin : RestMsg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpOption<Tuple<string, string>> _accOpt;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _userId;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _pass;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpAsyncReplyChannel<ResultCommon<LoginData, Tuple<ReqErrType, string>>> item4;

                /// <summary>
                /// Passes tag 1 to the base; the four arguments are stored unchanged.
                /// </summary>
                [DebuggerNonUserCode]
                internal RMLogin(FSharpOption<Tuple<string, string>> _accOpt, string _userId, string _pass, FSharpAsyncReplyChannel<ResultCommon<LoginData, Tuple<ReqErrType, string>>> item4) : base(1)
                {
                    this._accOpt = _accOpt;
                    this._userId = _userId;
                    this._pass = _pass;
                    this.item4 = item4;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public FSharpOption<Tuple<string, string>> accOpt
                {
                    get
                    {
                        return _accOpt;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public string userId
                {
                    get
                    {
                        return _userId;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
                [DebuggerNonUserCode]
                public string pass
                {
                    get
                    {
                        return _pass;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 3)]
                [DebuggerNonUserCode]
                public FSharpAsyncReplyChannel<ResultCommon<LoginData, Tuple<ReqErrType, string>>> Item4
                {
                    get
                    {
                        return item4;
                    }
                }
            }

            /// <summary>
            /// Case 2, a one-way message holding the replaced token and an optional successor. It
            /// is the only case without a reply channel.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(NewTokenMsgView))]
            public class RMNewToken : RestMsg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _oldToken;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpOption<string> _tokenOpt;

                /// <summary>
                /// Passes tag 2 to the base; tokenOpt may be None, and that is stored as given.
                /// </summary>
                [DebuggerNonUserCode]
                internal RMNewToken(string _oldToken, FSharpOption<string> _tokenOpt) : base(2)
                {
                    this._oldToken = _oldToken;
                    this._tokenOpt = _tokenOpt;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string oldToken
                {
                    get
                    {
                        return _oldToken;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
                [DebuggerNonUserCode]
                public FSharpOption<string> tokenOpt
                {
                    get
                    {
                        return _tokenOpt;
                    }
                }
            }

            /// <summary>
            /// Case 3, whose single field is the reply channel. With one unnamed field, the
            /// property is simply Item.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(GetTokenMsgView))]
            public class RMGetToken : RestMsg
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpAsyncReplyChannel<FSharpOption<string>> item;

                /// <summary>
                /// Passes tag 3 to the base and keeps the channel the handler will reply on.
                /// </summary>
                [DebuggerNonUserCode]
                internal RMGetToken(FSharpAsyncReplyChannel<FSharpOption<string>> item) : base(3)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public FSharpAsyncReplyChannel<FSharpOption<string>> Item
                {
                    get
                    {
                        return item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy named by RMReq's DebuggerTypeProxy attribute. It reads the wrapped
            /// message's internal fields directly and republishes them under the same names and
            /// CompilationMapping indices as RMReq, so the debugger lists the request fields rather
            /// than Tag and the Is* members.
            /// </summary>
            [SpecialName]
            internal class RMReqDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal RMReq _obj;

                /// <summary>
                /// The debugger constructs this with the RMReq being inspected; nothing is copied,
                /// so each property reads the live message.
                /// </summary>
                [DebuggerNonUserCode]
                public RMReqDebugView(RMReq obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public HttpMethod Item1
                {
                    get
                    {
                        return _obj.item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public string req
                {
                    get
                    {
                        return _obj._req;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
                [DebuggerNonUserCode]
                public string qParam
                {
                    get
                    {
                        return _obj._qParam;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 3)]
                [DebuggerNonUserCode]
                public FSharpOption<string> bodyOpt
                {
                    get
                    {
                        return _obj._bodyOpt;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 4)]
                [DebuggerNonUserCode]
                public bool asPoll
                {
                    get
                    {
                        return _obj._asPoll;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 5)]
                [DebuggerNonUserCode]
                public FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>> Item6
                {
                    get
                    {
                        return _obj.item6;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 6)]
                [DebuggerNonUserCode]
                public bool fromSharedASP
                {
                    get
                    {
                        return _obj._fromSharedASP;
                    }
                }
            }

            [SpecialName]
            internal partial class LoginMsgView
            {
                /// <summary>
                /// The RMLogin being inspected, set by the constructor the debugger calls.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal RMLogin _obj;

                [DebuggerNonUserCode]
                public LoginMsgView(RMLogin obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Shows the account option and user id of the wrapped login; the password field is
                /// not among the properties exposed here.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public FSharpOption<Tuple<string, string>> accOpt
                {
                    get
                    {
                        return _obj._accOpt;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public string userId
                {
                    get
                    {
                        return _obj._userId;
                    }
                }
            }
        }

        /// <summary>
        /// Adapts a curried HttpStatusCode -&gt; string -&gt; string function. Applying a status
        /// code returns the inner partial function wrapped in PartialStringFunc instead of the bare
        /// function.
        /// </summary>
        [Serializable]
        internal sealed class StatusCodeClosure : FSharpFunc<HttpStatusCode, FSharpFunc<string, string>>
        {
            /// <summary>
            /// Read on every Invoke call, so it must be set before the closure is applied.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<HttpStatusCode, FSharpFunc<string, string>> InnerFunc;

            [DebuggerNonUserCode]
            internal StatusCodeClosure(FSharpFunc<HttpStatusCode, FSharpFunc<string, string>> InnerFunc)
            {
                this.InnerFunc = InnerFunc;
            }

            public override FSharpFunc<string, string> Invoke(HttpStatusCode arg10)
            {
                // Applies only the status code; the string argument comes later through the
                // returned function. For example, Invoke(HttpStatusCode.NotFound) yields a
                // function still waiting for its string.
                FSharpFunc<string, string> clo = InnerFunc.Invoke(arg10);
                // Each call builds a fresh PartialStringFunc around clo, so callers receive that
                // wrapper type rather than the inner function itself.
                return new PartialStringFunc(clo);
            }
        }
    }
}
