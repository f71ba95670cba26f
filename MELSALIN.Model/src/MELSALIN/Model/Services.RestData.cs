/*
 * Holds the credentials and HTTP clients for one app instance in an immutable record, RestData,
 * along with small function objects that build F# async computations over it. RestLoopStep is the
 * request step: it reads the current RestData, picks either the main token and client or the
 * shared ASP token and client, and hands the request to StartRequest. If the needed token is
 * absent, it logs the request, replies with a not-logged-in error, and may raise the unauthorised
 * callback. In both cases it yields an async that returns the same RestData, so the record passes
 * on unchanged. BindRest, BindStep, ReturnComputation and the returner classes chain these asyncs
 * together, and AsyncLoginClosure forwards login calls to DelayedLogin with the mailbox and
 * callback it captured.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Net.Http;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using System.Runtime.CompilerServices;
    using MELSALIN.Common;

    /// <summary>
    /// Auto-opened module
    /// </summary>
    public static partial class Services
    {
        /// <summary>
        /// Represents the result of the parsing of a request.
        /// </summary>
        public abstract partial class ReqParseRes<a> : IEquatable<ReqParseRes<a>>, IComparable, IComparable<ReqParseRes<a>>, IStructuralEquatable, IStructuralComparable
        {
            internal partial class HttpErrWrapper
            {
                /// <summary>
                /// Wraps one RPRHttpErr case object so its payload can be read through a named
                /// property; the wrapped object is stored as given and never replaced.
                /// </summary>
                [DebuggerNonUserCode()]
                public HttpErrWrapper(ReqParseRes<a>.RPRHttpErr obj)
                {
                    this._obj = obj;
                }

                /// <summary>
                /// Returns the HTTP error payload of the wrapped case: a ReqErrType paired with a
                /// message string, read directly from the case's item field.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode()]
                public Tuple<ReqErrType, string> Item
                {
                    [DebuggerNonUserCode()]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }
        }

        /// <summary>
        /// Represents the user credentials for a particular app instance
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class RestData : IEquatable<RestData>, IStructuralEquatable
        {
            /// <summary>
            /// Backing field for TokenOpt, the token used with cli; None (null at runtime) means
            /// there is no login for the main server.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<string> tokenOpt2;

            /// <summary>
            /// Backing field for AccOpt; it is only copied into requests here and passed on to
            /// StartRequest.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<string> accOpt2;

            /// <summary>
            /// Backing field for IsAccUser, also passed through to StartRequest unchanged.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isAccUser2;

            /// <summary>
            /// Client used for requests that do not target the shared ASP server, always together
            /// with tokenOpt2.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal HttpClient cli;

            /// <summary>
            /// Token for the shared ASP server; RestLoopStep checks only this field, not tokenOpt2,
            /// when a request has fromSharedASP set.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<string> sharedASPTokenOpt;

            /// <summary>
            /// Client paired with sharedASPTokenOpt, so shared ASP requests never go through cli.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal HttpClient sharedASPCli;

            /// <summary>
            /// The mapping indexes 0 to 5 on these properties follow the constructor's parameter
            /// order, which is also the order Equals compares fields in.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpOption<string> TokenOpt
            {
                get
                {
                    return this.tokenOpt2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpOption<string> AccOpt
            {
                get
                {
                    return this.accOpt2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public bool IsAccUser
            {
                get
                {
                    return this.isAccUser2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public HttpClient Cli
            {
                get
                {
                    return this.cli;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpOption<string> SharedASPTokenOpt
            {
                get
                {
                    return this.sharedASPTokenOpt;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public HttpClient SharedASPCli
            {
                get
                {
                    return this.sharedASPCli;
                }
            }

            /// <summary>
            /// The only place the six fields are assigned. No property has a setter, so a changed
            /// login state requires a new RestData rather than a mutation of this one.
            /// </summary>
            public RestData(FSharpOption<string> tokenOpt, FSharpOption<string> accOpt, bool isAccUser, HttpClient cli, FSharpOption<string> sharedASPTokenOpt, HttpClient sharedASPCli)
            {
                this.tokenOpt2 = tokenOpt;
                this.accOpt2 = accOpt;
                this.isAccUser2 = isAccUser;
                this.cli = cli;
                this.sharedASPTokenOpt = sharedASPTokenOpt;
                this.sharedASPCli = sharedASPCli;
            }

            /// <summary>
            /// Uses the F# "%+A" structured format, which prints every field with its name, tokens
            /// included.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RestData, string>>(new PrintfFormat<FSharpFunc<RestData, string>, Unit, string, string, RestData>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Mixes the six field hashes in reverse declaration order, from sharedASPCli to
            /// tokenOpt2, so swapping two field values usually changes the result. Each step
            /// computes n = C + (h + (n &lt;&lt; 6) + (n &gt;&gt; 2)), where C is the fixed
            /// constant shown and h is the field hash from the given comparer. HttpClient does not
            /// override GetHashCode, so each client contributes a per-instance hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int n = 0;
                    // First step with n = 0: both shifts are 0, so n becomes C +
                    // hash(sharedASPCli). Every later step folds in the previous n through its
                    // shifts.
                    n = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<HttpClient>(comp, sharedASPCli) + ((n << 6) + (n >> 2))));
                    n = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, sharedASPTokenOpt) + ((n << 6) + (n >> 2))));
                    n = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<HttpClient>(comp, cli) + ((n << 6) + (n >> 2))));
                    // The flag adds 1 when true and 0 when false; it has no comparer call because
                    // it is a plain bool.
                    n = (-1640531527 + ((isAccUser2 ? 1 : 0) + ((n << 6) + (n >> 2))));
                    n = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, accOpt2) + ((n << 6) + (n >> 2))));
                    n = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, tokenOpt2) + ((n << 6) + (n >> 2))));
                    return n;
                }
                return 0;
            }

            /// <summary>
            /// Uses the generic F# equality comparer, so it agrees with Equals(RestData) for these
            /// field types.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares field by field with the supplied comparer and stops at the first mismatch.
            /// An argument that is not a RestData, including null, gives false. HttpClient fields
            /// are equal only when both records hold the same client instance.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    RestData restData = obj as RestData;
                    if (restData != null)
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, tokenOpt2, restData.tokenOpt2) &&
                             LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, accOpt2, restData.accOpt2) &&
                                  this.isAccUser2 == restData.isAccUser2 &&
                                       LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<HttpClient>(comp, cli, restData.cli) &&
                                            LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, sharedASPTokenOpt, restData.sharedASPTokenOpt) &&
                                                 LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<HttpClient>(comp, sharedASPCli, restData.sharedASPCli))
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                // Reached only if this were null; it treats two nulls as equal.
                return obj == null;
            }

            /// <summary>
            /// Typed equality over the same six fields in the same order as the comparer overload,
            /// but with F# equivalence-relation semantics and no external comparer. A null argument
            /// gives false.
            /// </summary>
            public bool Equals(RestData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.tokenOpt2, obj.tokenOpt2) &&
                             LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.accOpt2, obj.accOpt2) &&
                                  this.isAccUser2 == obj.isAccUser2 &&
                                       LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<HttpClient>(this.cli, obj.cli) &&
                                            LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.sharedASPTokenOpt, obj.sharedASPTokenOpt) &&
                                                 LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<HttpClient>(this.sharedASPCli, obj.sharedASPCli))
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// The "as" cast turns any non-RestData argument into null, which the typed overload
            /// then rejects.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                return this.Equals(obj as RestData);
            }
        }

        /// <summary>
        /// Adapts a .NET Action over an optional string into an F# function returning Unit, so F#
        /// code can call it directly.
        /// </summary>
        [Serializable]
        internal sealed class ActionClosure : FSharpFunc<FSharpOption<string>, Unit>
        {
            public Action<FSharpOption<string>> action;

            [DebuggerNonUserCode()]
            internal ActionClosure(Action<FSharpOption<string>> action)
            {
                this.action = action;
            }
            /// <summary>
            /// F# represents Unit as null at runtime, so returning null is the normal unit result
            /// once the action has run.
            /// </summary>
            public override Unit Invoke(FSharpOption<string> keyus)
            {
                this.action(keyus);
                return null;
            }
        }

        /// <summary>
        /// A five-argument login function that captures the unauthorised callback and the REST
        /// mailbox. This lets callers supply only the RestData, account pair, user id, password and
        /// optional reply channel.
        /// </summary>
        [Serializable]
        internal sealed class AsyncLoginClosure : OptimizedClosures.FSharpFunc<RestData, FSharpOption<Tuple<string, string>>, string, string, FSharpOption<FSharpAsyncReplyChannel<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>>, FSharpAsync<RestData>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> unAuthEvtF;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpMailboxProcessor<RestMsg> mbox;

            [DebuggerNonUserCode()]
            internal AsyncLoginClosure(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox)
            {
                this.unAuthEvtF = unAuthEvtF;
                this.mbox = mbox;
            }

            /// <summary>
            /// Forwards every argument unchanged to Services.DelayedLogin, putting the two captured
            /// values first. The returned async yields the RestData that login produces.
            /// </summary>
            public override FSharpAsync<RestData> Invoke(RestData d, FSharpOption<Tuple<string, string>> accOpt, string userId, string pass, FSharpOption<FSharpAsyncReplyChannel<CommonUtil.ResultCommon<LoginData, Tuple<ReqErrType, string>>>> repOpt)
            {
                return Services.DelayedLogin(this.unAuthEvtF, this.mbox, d, accOpt, userId, pass, repOpt);
            }
        }

        /// <summary>
        /// Async body that completes immediately with the captured RestData, with no I/O and no
        /// failure path.
        /// </summary>
        [Serializable]
        internal sealed class SuccessReturner : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            public RestData data;

            [DebuggerNonUserCode()]
            internal SuccessReturner(RestData data)
            {
                this.data = data;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return ctxt.OnSuccess(data);
            }
        }

        /// <summary>
        /// Used as a delayed producer: each Invoke builds a new async around SuccessReturner that
        /// succeeds with d.
        /// </summary>
        [Serializable]
        internal sealed class DelayedRestData : FSharpFunc<Unit, FSharpAsync<RestData>>
        {
            public RestData d;

            [DebuggerNonUserCode()]
            internal DelayedRestData(RestData d)
            {
                this.d = d;
            }

            public override FSharpAsync<RestData> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<RestData>(new Services.SuccessReturner(d));
            }
        }

        /// <summary>
        /// Wraps a one-argument string function and calls it as is; it adds no behaviour beyond the
        /// extra FSharpFunc layer.
        /// </summary>
        [Serializable]
        internal sealed class ComposedStringFunc : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> innerFunc;

            [DebuggerNonUserCode()]
            internal ComposedStringFunc(FSharpFunc<string, string> innerFunc)
            {
                this.innerFunc = innerFunc;
            }

            public override string Invoke(string arg20)
            {
                return this.innerFunc.Invoke(arg20);
            }
        }

        /// <summary>
        /// Wraps a curried two-string formatter so InvokeFast can apply both strings. After the
        /// first argument is applied, the remaining function is wrapped in ComposedStringFunc.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringFunc2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> curriedFunc;

            [DebuggerNonUserCode()]
            internal CurriedStringFunc2(FSharpFunc<string, FSharpFunc<string, string>> curriedFunc)
            {
                this.curriedFunc = curriedFunc;
            }

            /// <summary>
            /// Applies only the first string now; the second is supplied when the returned
            /// ComposedStringFunc is invoked.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                return new Services.ComposedStringFunc(this.curriedFunc.Invoke(arg10));
            }
        }

        /// <summary>
        /// Same role as SuccessReturner: it completes the activation successfully with the stored
        /// record.
        /// </summary>
        [Serializable]
        internal sealed class RestDataSuccess : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RestData _arg2;

            [DebuggerNonUserCode()]
            internal RestDataSuccess(RestData _arg2)
            {
                this._arg2 = _arg2;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return ctxt.OnSuccess(this._arg2);
            }
        }

        /// <summary>
        /// Delay body that creates a fresh async returning _arg2 on each Invoke. RestLoopStep uses
        /// it to hand the incoming RestData back unchanged.
        /// </summary>
        [Serializable]
        internal sealed class RestDataDelayed : FSharpFunc<Unit, FSharpAsync<RestData>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RestData _arg2;

            [DebuggerNonUserCode()]
            internal RestDataDelayed(RestData _arg2)
            {
                this._arg2 = _arg2;
            }

            public override FSharpAsync<RestData> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<RestData>(new Services.RestDataSuccess(this._arg2));
            }
        }

        /// <summary>
        /// Ignores its unit argument and returns a computation that was built in advance. Each call
        /// returns that same async object.
        /// </summary>
        [Serializable]
        internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<RestData>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<RestData> computation2;

            [DebuggerNonUserCode()]
            internal ReturnComputation(FSharpAsync<RestData> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<RestData> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs computation1 and, once it finishes, continues with part2, passing on the activation
        /// context so the caller gets part2's RestData.
        /// </summary>
        [Serializable]
        internal sealed class BindStep : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<RestData>> part2;

            [DebuggerNonUserCode()]
            internal BindStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<RestData>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return AsyncPrimitives.Bind<RestData, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        /// <summary>
        /// Binder for one REST request. It takes the current RestData, starts the request or
        /// reports that no login exists, then returns that RestData as its result. The nine
        /// captured fields describe a single request and its reply channel.
        /// </summary>
        [Serializable]
        internal sealed class RestLoopStep : FSharpFunc<RestData, FSharpAsync<RestData>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> unAuthEvtF;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpMailboxProcessor<RestMsg> mbox;

            /// <summary>
            /// Channel on which the caller waits for the JSON result or an error pair. The no-token
            /// branch replies on it here; otherwise it is passed to StartRequest.
            /// </summary>
            public FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> reply;

            public string request;

            public string queryParams;

            public HttpMethod method;

            /// <summary>
            /// Selects which token and client pair the request uses, and is also passed to
            /// StartRequest.
            /// </summary>
            public bool fromSharedASP;

            /// <summary>
            /// Optional request body, passed to StartRequest unchanged.
            /// </summary>
            public FSharpOption<string> bOpt;

            /// <summary>
            /// Passed to StartRequest unchanged; this step does not read it otherwise.
            /// </summary>
            public bool asPoll;

            [DebuggerNonUserCode()]
            internal RestLoopStep(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> reply, string request, string queryParams, HttpMethod method, bool fromSharedASP, FSharpOption<string> bOpt, bool asPoll)
            {
                this.unAuthEvtF = unAuthEvtF;
                this.mbox = mbox;
                this.reply = reply;
                this.request = request;
                this.queryParams = queryParams;
                this.method = method;
                this.fromSharedASP = fromSharedASP;
                this.bOpt = bOpt;
                this.asPoll = asPoll;
            }

            /// <summary>
            /// Returns an async that first runs a unit step (empty in every branch, since all side
            /// effects happen before it is built) and then succeeds with _arg2. For example, with
            /// fromSharedASP false and TokenOpt Some, StartRequest is called with the main token
            /// and cli, and the result is _arg2 itself.
            /// </summary>
            public override FSharpAsync<RestData> Invoke(RestData _arg2)
            {
                FSharpAsync<Unit> arg10;
                var _TokenOpt = _arg2.tokenOpt2;
                var _SharedASPTokenOpt = _arg2.sharedASPTokenOpt;
                // A request goes out only when the token for the server it targets is present.
                // If that token is None the request fails as not logged in.
                if (this.fromSharedASP ? _SharedASPTokenOpt != null : _TokenOpt != null)
                {
                    // Unwraps both options. The one that was not checked may be None, which gives
                    // null, but only the checked token is used in the branch below.
                    string token = _TokenOpt?.Value;
                    string sharedASPToken = _SharedASPTokenOpt?.Value;
                    // The shared ASP branch pairs sharedASPToken with sharedASPCli, and the other
                    // branch pairs token with cli, so a token is never sent through the wrong
                    // client.
                    if (this.fromSharedASP)
                    {
                        Services.StartRequest(this.unAuthEvtF, this.mbox, _arg2.accOpt2, _arg2.isAccUser2, sharedASPToken, _arg2.sharedASPCli, this.method, this.request, this.queryParams, this.bOpt, this.asPoll, this.reply, this.fromSharedASP);
                        // StartRequest has already been called synchronously, so the async part of
                        // this branch has nothing left to do.
                        arg10 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    else
                    {
                        Services.StartRequest(this.unAuthEvtF, this.mbox, _arg2.accOpt2, _arg2.isAccUser2, token, _arg2.cli, this.method, this.request, this.queryParams, this.bOpt, this.asPoll, this.reply, this.fromSharedASP);
                        arg10 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                }
                else
                {
                    // Builds a curried formatter with two %s slots, for the request path and the
                    // query string, which is applied to both through CurriedStringFunc2.
                    FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("restLoop.normal:token is None.req=%s qp=%s"));
                    string logMessage = FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringFunc2(format), this.request, this.queryParams);
                    Log.logF.Invoke(Log.LogType.LTERR, logMessage);
                    // The caller gets an immediate RETNotLogin error with ErrorDef.errRetryOrOther
                    // as its message, so it does not wait for a request that never started.
                    this.reply.Reply(CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.NewError(new Tuple<ReqErrType, string>(ReqErrType.RETNotLogin, ErrorDef.errRetryOrOther)));
                    // When the forced-login setting is on, the unauthorised callback is raised
                    // after the reply. With it off, the error reply is the only effect.
                    if (Environment._forceLogin)
                    {
                        this.unAuthEvtF.Invoke(null);
                        arg10 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    else
                    {
                        arg10 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                }
                var computation1 = arg10;
                // The continuation yields the same RestData that came in, so a missing token
                // leaves the stored credentials as they were.
                FSharpFunc<Unit, FSharpAsync<RestData>> part2 = new Services.ReturnComputation(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<RestData>(new Services.RestDataDelayed(_arg2)));
                // Combines the empty unit step and the continuation through BindStep into the
                // single async this step returns.
                return AsyncPrimitives.MakeAsync<RestData>(new BindStep(computation1, part2));
            }
        }

        /// <summary>
        /// Binds a RestData computation to a binder such as RestLoopStep, so the next step runs on
        /// the record the earlier computation produced.
        /// </summary>
        [Serializable]
        internal sealed class BindRest : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<RestData> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<RestData, FSharpAsync<RestData>> binder;

            [DebuggerNonUserCode()]
            internal BindRest(FSharpAsync<RestData> computation, FSharpFunc<RestData, FSharpAsync<RestData>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return AsyncPrimitives.Bind<RestData, RestData>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Completes the async activation at once with the stored RestData; it has no failure path.
        /// </summary>
        [Serializable]
        internal sealed class ValueReturner : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RestData value;

            [DebuggerNonUserCode()]
            internal ValueReturner(RestData value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed partial class RestDataReturner : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            /// <summary>
            /// Holds the record that this returner completes with.
            /// </summary>
            public RestData Data;

            [DebuggerNonUserCode()]
            internal RestDataReturner(RestData d)
            {
                this.Data = d;
            }
        }
    }
}
