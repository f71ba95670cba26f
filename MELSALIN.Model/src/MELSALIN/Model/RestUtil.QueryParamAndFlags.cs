/*
 * Defines a query parameter that is either a fixed string or a function that yields the string
 * when called, and a two-flag value with field-by-field equality, hashing and ordering. The rest
 * are small function objects that build F# async computations for polling. PollState groups a
 * cancellation source and three mutable reference cells; disposing it passes them to
 * ResetReqState. CacheCheckHandler takes a request result and yields false on error. On success it
 * yields whether the JSON text matches the text kept from the previous call, then stores the new
 * text. CacheAwarePoll holds the state shared by one poll function, including that cached-text
 * cell.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.OptimizedClosures;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    using static Services;

    public static partial class RestUtil
    {
        public abstract partial class QueryParam
        {
            /// <summary>
            /// Gives 1 for a DeferredParam and 0 for every other case, LiteralParam included, so
            /// callers can switch on the case with a plain integer.
            /// </summary>
            public int Tag => this is DeferredParam ? 1 : 0;

            /// <summary>
            /// Called through the DebuggerDisplay attribute on both subclasses; the "%+0.8A" format
            /// prints the value with F# structured formatting.
            /// </summary>
            [DebuggerNonUserCode]
            internal object __DebugDisplay() =>
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<QueryParam, string>>(
                    new PrintfFormat<FSharpFunc<QueryParam, string>, Unit, string, string>("%+0.8A")).Invoke(this);

            /// <summary>
            /// Formats with F# "%+A" structured printing, so the output shows the case and its
            /// field rather than just the type name.
            /// </summary>
            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<QueryParam, string>>(
                    new PrintfFormat<FSharpFunc<QueryParam, string>, Unit, string, string, QueryParam>("%+A")).Invoke(this);

            /// <summary>
            /// Case carrying a string already known when the parameter is built.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(LiteralParamProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class LiteralParam : QueryParam
            {
                internal readonly string item;
                internal LiteralParam(string item) { this.item = item; }
                public string Item => item;
            }

            /// <summary>
            /// Case carrying a function from unit to string, so the text is produced each time the
            /// function is invoked rather than fixed at construction.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(DeferredParamProxy))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class DeferredParam : QueryParam
            {
                /// <summary>
                /// Constructors of both cases are internal, so code outside this assembly can read
                /// Item but cannot create new cases.
                /// </summary>
                internal readonly FSharpFunc<Unit, String> item;
                internal DeferredParam(FSharpFunc<Unit, String> item) { this.item = item; }
                public FSharpFunc<Unit, String> Item => item;
            }

            /// <summary>
            /// Debugger view of a LiteralParam: it shows only Item, because the wrapped object is
            /// hidden with DebuggerBrowsable Never.
            /// </summary>
            internal class LiteralParamProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal LiteralParam _obj;

                [DebuggerNonUserCode]
                public LiteralParamProxy(LiteralParam obj)
                {
                    _obj = obj;
                }

                public string Item => _obj.item;
            }

            /// <summary>
            /// Same debugger view for DeferredParam; Item shows the function object, not a string,
            /// because showing it does not invoke it.
            /// </summary>
            internal class DeferredParamProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal DeferredParam _obj;

                [DebuggerNonUserCode]
                public DeferredParamProxy(DeferredParam obj)
                {
                    _obj = obj;
                }

                public FSharpFunc<Unit, String> Item => _obj.item;
            }
        }

        /// <summary>
        /// Pairs two booleans, exposed as Org and IsQuoted, with equality, hashing and ordering all
        /// based on the two field values.
        /// </summary>
        [Serializable]
        public sealed class ModeFlags : IEquatable<ModeFlags>, IStructuralEquatable, IComparable<ModeFlags>, IComparable, IStructuralComparable
        {
            internal readonly bool isOrg;
            internal readonly bool isQut;
            public ModeFlags(bool org, bool qut)
            {
                isOrg = org;
                isQut = qut;
            }
            public bool Org => isOrg;
            public bool IsQuoted => isQut;
            public override String ToString() =>
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModeFlags, string>>(
                    new PrintfFormat<FSharpFunc<ModeFlags, string>, Unit, string, string, ModeFlags>("%+A")).Invoke(this);
            /// <summary>
            /// Orders by isOrg first and uses isQut only when isOrg is equal. For example, (false,
            /// true) sorts before (true, false) because false.CompareTo(true) is -1 and the method
            /// returns before reaching isQut.
            /// </summary>
            public int CompareTo(ModeFlags obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int cmp;
                        bool mine = isOrg;
                        bool theirs = obj.isOrg;
                        int result = mine.CompareTo(theirs);
                        cmp = result;
                        if (cmp < 0)
                        {
                            return cmp;
                        }
                        if (cmp > 0)
                        {
                            return cmp;
                        }
                        mine = isQut;
                        theirs = obj.isQut;
                        result = mine.CompareTo(theirs);
                        return result;
                    }
                    // A null argument makes this instance the greater one, so nulls sort first.
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// The cast throws InvalidCastException for an object of another type; a null argument
            /// casts to null and returns 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((ModeFlags)obj);
            }

            /// <summary>
            /// Gives the same order as the typed overload by comparing the fields directly.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                ModeFlags other = (ModeFlags)obj;
                if (this != null)
                {
                    if ((ModeFlags)obj != null)
                    {
                        int cmp;
                        bool mine = this.isOrg;
                        bool theirs = other.isOrg;
                        int result = mine.CompareTo(theirs);
                        cmp = result;
                        if (cmp < 0)
                        {
                            return cmp;
                        }
                        if (cmp > 0)
                        {
                            return cmp;
                        }
                        mine = this.isQut;
                        theirs = other.isQut;
                        // Comparing through IComparable boxes the second flag but gives the same
                        // result as bool.CompareTo.
                        cmp = ((IComparable)mine).CompareTo(theirs);
                        return cmp;
                    }
                    return 1;
                }
                if ((ModeFlags)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// Mixes isQut into a zero seed and then isOrg into the running value; each step adds
            /// the constant, the flag bit and two shifted copies of the previous value. Equal flag
            /// pairs therefore always hash equal, as Equals requires. Swapped pairs such as (true,
            /// false) and (false, true) pass through different steps.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    hash = -1640531527 + ((isQut ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((isOrg ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }
            /// <summary>
            /// Forwards to the comparer overload with F#'s generic equality comparer so both
            /// overloads return the same value.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Returns false for null and for any object that is not a ModeFlags.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    ModeFlags other = obj as ModeFlags;
                    if (other != null)
                    {
                        // True only when both isOrg and isQut match.
                        return (isOrg != other.isOrg ? false : isQut == other.isQut);
                    }
                    return false;
                }
                return obj == null;
            }

            public bool Equals(ModeFlags obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return (isOrg != obj.isOrg ? false : isQut == obj.isQut);
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// The as-cast turns null and objects of other types into false before the typed Equals
            /// runs.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                ModeFlags other = obj as ModeFlags;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        /// <summary>
        /// Wraps a string-to-string function and forwards each call to it unchanged.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncClosure : FSharpFunc<String, String>
        {
            public FSharpFunc<String, String> Inner;

            [DebuggerNonUserCode]
            internal StringFuncClosure(FSharpFunc<String, String> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string arg)
            {
                return Inner.Invoke(arg);
            }
        }

        /// <summary>
        /// Curried two-string function: the first argument goes to the inner function, and its
        /// partial result is wrapped in a StringFuncClosure that receives the second argument.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringClosure : FSharpFunc<String, FSharpFunc<String, String>>
        {
            public FSharpFunc<String, FSharpFunc<String, String>> Inner;

            [DebuggerNonUserCode]
            internal CurriedStringClosure(FSharpFunc<String, FSharpFunc<String, String>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<String, String> Invoke(string arg)
            {
                FSharpFunc<String, String> strs = Inner.Invoke(arg);
                return new StringFuncClosure(strs);
            }
        }

        /// <summary>
        /// Holds the state of one request cycle: a cancellation source, the current query
        /// parameter, the poll predicate and the request handler, the last three in mutable
        /// reference cells.
        /// </summary>
        [Serializable]
        internal sealed class PollState : IDisposable
        {
            public CancellationTokenSource CancelSource;

            public FSharpRef<QueryParam> QueryParam;

            public FSharpRef<FSharpFunc<Unit, bool>> asPollF;

            /// <summary>
            /// Its handler takes a flag and a JToken and returns an async unit; NoopAsyncFactory
            /// has this shape.
            /// </summary>
            public FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF;

            /// <summary>
            /// Passes every field, plus null as the last argument, to ResetReqState, so ending a
            /// using block over this object runs that reset.
            /// </summary>
            void System.IDisposable.Dispose()
            {
                ResetReqState(CancelSource, QueryParam, asPollF, onReqF, null);
            }
        }

        /// <summary>
        /// Poll predicate that returns false on every call.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysFalsePoll : FSharpFunc<Unit, bool>
        {

            [DebuggerNonUserCode]
            internal AlwaysFalsePoll()
            {
            }

            public override bool Invoke(Unit unit)
            {
                return false;
            }
        }

        /// <summary>
        /// Async body that completes at once with unit, which is represented as null.
        /// </summary>
        [Serializable]
        internal sealed class UnitAsyncBody : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {

            [DebuggerNonUserCode]
            internal UnitAsyncBody()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Builds a new UnitAsyncBody computation on each call, so every delayed run gets its own
        /// async.
        /// </summary>
        [Serializable]
        internal sealed class UnitAsyncDelay : FSharpFunc<Unit, FSharpAsync<Unit>>
        {

            [DebuggerNonUserCode]
            internal UnitAsyncDelay()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync(new UnitAsyncBody());
            }
        }

        /// <summary>
        /// Handler that ignores its flag and JSON arguments and returns a delayed async that does
        /// nothing. It derives from the two-argument optimized closure, so it can stand where a
        /// curried bool-then-JToken function is expected.
        /// </summary>
        [Serializable]
        internal sealed class NoopAsyncFactory : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
        {

            [DebuggerNonUserCode]
            internal NoopAsyncFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(bool ignoredFlag, JToken ignoredJson)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new UnitAsyncDelay());
            }
        }

        /// <summary>
        /// Async body that completes at once with false.
        /// </summary>
        [Serializable]
        internal sealed class FalseAsyncBody : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {

            [DebuggerNonUserCode]
            internal FalseAsyncBody()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(false);
            }
        }

        /// <summary>
        /// Async body that completes with the value captured at construction.
        /// </summary>
        [Serializable]
        internal sealed class BoolAsyncBody : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public bool Value;

            [DebuggerNonUserCode]
            internal BoolAsyncBody(bool value)
            {
                this.Value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(Value);
            }
        }

        /// <summary>
        /// Compares each successful response with the text of the response before it, which is kept
        /// in a reference cell that other holders can share.
        /// </summary>
        [Serializable]
        internal sealed class CacheCheckHandler : FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<bool>>
        {
            public IRestRequester rReq;

            public FSharpRef<FSharpOption<string>> cacheOpt;

            [DebuggerNonUserCode]
            internal CacheCheckHandler(IRestRequester rReq, FSharpRef<FSharpOption<string>> cacheOpt)
            {
                this.rReq = rReq;
                this.cacheOpt = cacheOpt;
            }

            public override FSharpAsync<bool> Invoke(CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>> result)
            {
                string text;
                // On an Error result the message (the second tuple item) is logged as an error and
                // the check yields false.
                var error = result as CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error;
                if (error != null)
                {
                    text = error.Item.Item2;
                    Log.logF.Invoke(Log.LogType.LTERR, text);
                    return AsyncPrimitives.MakeAsync(new FalseAsyncBody());
                }
                // Any result that is not an Error is cast to Success here.
                JToken jTokens = ((CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Success)result).Item;
                FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> cacheTimeReq = rReq.Request(HttpMethod.Get, "GetCacheTime", "", false, FSharpOption<bool>.Some(true));
                // Compares the serialized JSON text. On the first call the cell is None, so the
                // result is false; if the next response serializes to the same text, the result is
                // true.
                text = jTokens.ToString();
                FSharpOption<string> contents = cacheOpt.contents;
                bool unchanged = (contents == null ? false : string.Equals(contents.Value, text));
                // The new text is stored only after the comparison, so the next call compares
                // against this response.
                cacheOpt.contents = FSharpOption<string>.Some(text);
                return AsyncPrimitives.MakeAsync(new BoolAsyncBody(unchanged));
            }
        }

        /// <summary>
        /// Runs the request computation, passes its result to the binder, and finishes with the
        /// boolean async the binder returns; a CacheCheckHandler fits the binder slot.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncBody : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;

            public FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<bool>> binder;

            [DebuggerNonUserCode]
            internal BindAsyncBody(FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Async body that completes at once with true.
        /// </summary>
        [Serializable]
        internal sealed class TrueAsyncBody : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {

            [DebuggerNonUserCode]
            internal TrueAsyncBody()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(true);
            }
        }

        /// <summary>
        /// Async body that completes at once with false, the same result as FalseAsyncBody.
        /// </summary>
        [Serializable]
        internal sealed class FalseAsyncResult : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {

            [DebuggerNonUserCode]
            internal FalseAsyncResult()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(false);
            }
        }

        [Serializable]
        internal sealed partial class CacheAwarePoll : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            /// <summary>
            /// Optional query parameter held by this poll function; None means no parameter was
            /// supplied.
            /// </summary>
            public FSharpOption<RestUtil.QueryParam> qutPollQPOpt;

            /// <summary>
            /// Flag stored alongside the requester, copied by value at construction.
            /// </summary>
            public bool cacheCheck;

            public IRestRequester rReq;

            /// <summary>
            /// Reference cell for a poll predicate; passing the same cell to several objects lets
            /// them all see a replacement.
            /// </summary>
            public FSharpRef<FSharpFunc<Unit, bool>> asPollF;

            /// <summary>
            /// Cell of the same kind that CacheCheckHandler reads and overwrites with the latest
            /// response text.
            /// </summary>
            public FSharpRef<FSharpOption<string>> cacheOpt;

            /// <summary>
            /// Mutable flag in a reference cell, kept across calls of this function.
            /// </summary>
            public FSharpRef<bool> IsFirst;

            /// <summary>
            /// Only stores the arguments; the reference cells are kept as given, not copied.
            /// </summary>
            [DebuggerNonUserCode]
            internal CacheAwarePoll(FSharpOption<RestUtil.QueryParam> qutPollQPOpt, bool cacheCheck, IRestRequester rReq, FSharpRef<FSharpFunc<Unit, bool>> asPollF, FSharpRef<FSharpOption<string>> cacheOpt, FSharpRef<bool> isFirst)
            {
                this.qutPollQPOpt = qutPollQPOpt;
                this.cacheCheck = cacheCheck;
                this.rReq = rReq;
                this.asPollF = asPollF;
                this.cacheOpt = cacheOpt;
                this.IsFirst = isFirst;
            }
        }
    }
}
