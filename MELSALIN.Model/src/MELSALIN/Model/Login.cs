/*
 * Runs the steps after a login as F# async computations built from small closure classes. Entry
 * points such as afterLoginChk, afterLogin, loginAsOpenUser, chkVer and setPQInfo each wrap a flow
 * object in Delay, so no work starts until the returned async is run. The AfterLoginResult union
 * holds the outcome: success with a start action, an error, or an app stop. Small FSharpFunc
 * classes are the building blocks: they return a fixed result, bind a unit computation to a
 * continuation, or hand back a stored computation. accMasterToAttr maps an account master record
 * into AccAttr, and the static properties forward to shared state on
 * Trading.Orders.StartupJsonParsers.
 */
using System ;
using System.Diagnostics ;
using System.Runtime.CompilerServices ;
using System.Threading ;
using Microsoft.FSharp.Core ;
using Microsoft.FSharp.Collections ;
using Microsoft.FSharp.Control ;

using MELSALIN.Common ;
using static MELSALIN.Model.Services;
using MELSALIN.Model.CommonType ;
using MELSALIN.Model.BaseDef ;

namespace MELSALIN.Model
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Login
    {
        /// <summary>
        /// Keeps no storage of its own: both accessors forward to StartupJsonParsers.SyncContext,
        /// so a value set here is the same one every reader of that shared context sees, and the
        /// reverse.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static SynchronizationContext _uiCtx
        {
            get
            {
                return Trading.Orders.StartupJsonParsers.SyncContext;
            }
            set
            {
                Trading.Orders.StartupJsonParsers.SyncContext = value;
            }
        }

        /// <summary>
        /// Delay means LoginCheckFlow is invoked only when the returned async is started, and again
        /// on each run; loginData and onNormalF are captured at call time.
        /// </summary>
        public static FSharpAsync<AfterLoginResult> afterLoginChk(LoginData loginData, FSharpAsync<AfterLoginResult> onNormalF)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AfterLoginResult>(new LoginCheckFlow(loginData, onNormalF));
        }

        public static FSharpAsync<AfterLoginResult> afterOpenLoginChk(LoginData loginData)
        {
            // Reuses the same check with a delayed CreateSuccessResult as the computation passed
            // in as onNormalF, in place of the full flow that afterLogin passes.
            return Login.afterLoginChk(loginData, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AfterLoginResult>(new CreateSuccessResult()));
        }

        public static FSharpAsync<AfterLoginResult> loginAsOpenUser(IRestRequester req)
        {
            // Delay keeps the request from being touched until the async runs, and each run
            // invokes OpenUserLoginFlow again.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AfterLoginResult>(new OpenUserLoginFlow(req));
        }

        /// <summary>
        /// Read-only view of the shared tick-size parser; it has no setter here, so it changes only
        /// through StartupJsonParsers itself.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<TickSizeInfo> priceQValParser
        {
            get
            {
                return Trading.Orders.StartupJsonParsers.TickSizeParser;
            }
        }

        /// <summary>
        /// Read-only view of the shared price-range-group parser, which yields a string key paired
        /// with an array of TickSizeInfo.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<Tuple<string, TickSizeInfo[]>> pRangeGrpParser
        {
            get
            {
                return Trading.Orders.StartupJsonParsers.PriceRangeGroupParser;
            }
        }

        /// <summary>
        /// Builds an AccAttr from the master record, the session id sid and the optional lTimeOpt,
        /// which are passed through unchanged.
        /// </summary>
        public static AccAttr accMasterToAttr(AccMaster master, string sid, FSharpOption<string> lTimeOpt)
        {
            string kaiinCd = master.kaiinCd ;
            string branch = master.branch ;
            bool sakimono = master.kouzaSakimono;
            bool margin = master.kouzaMargin;
            bool nisa = master.kouzaNisa;
            bool jrNisa = master.kouzaJrNisa;
            bool tokutei = master.kouzaTokutei;
            bool isJrNisa = master.isJrNisa;
            string courseType = master.courseType;
            string courseText = master.courseText;
            string divRecTypeText = master.divRecTypeText;
            string account = master.account;
            // f is given to ArrayModule.Choose below, which keeps, in input order, the value of
            // each element for which f returns Some.
            FSharpFunc<FSharpOption<AccountType>, FSharpOption<AccountType>> f = new AccAttrBuilder();
            // The first entry is always Ippan. A set kouzaTokutei adds Tokutei, and a set
            // kouzaNisa adds both NISA and NISA_GROWTH. A null entry is the F# None for an unset
            // flag. For example, tokutei true and nisa false gives [Some Ippan, Some Tokutei,
            // None, None] before Choose runs.
            FSharpOption<AccountType>[] accTypeOpts = new FSharpOption<AccountType>[]
            {
                FSharpOption<AccountType>.Some(AccountType.Ippan),
                master.kouzaTokutei ? FSharpOption<AccountType>.Some(AccountType.Tokutei) : null,
                master.kouzaNisa ? FSharpOption<AccountType>.Some(AccountType.NISA) : null,
                master.kouzaNisa ? FSharpOption<AccountType>.Some(AccountType.NISA_GROWTH) : null
            };
            AccountType[] accTypes = ArrayModule.Choose<FSharpOption<AccountType>, AccountType>(f, accTypeOpts);
            // The delivery types are fixed and do not depend on the master record.
            DelivT[] delivTypes = new DelivT[]
            {
                DelivT.AzukariKin,
                DelivT.Jidou
            };

            // Each of the three lookups takes the first element of accPrdTypes that matches its
            // filter. When nothing matches, TryFind returns None (null) and the flag falls back to
            // false, so an empty list yields all three flags false.
            FSharpOption<AccPrdTypes> mOpt = ListModule.TryFind<AccPrdTypes>(new AccPrdFilterFirst(), master.accPrdTypes);
            bool firstAvailable = mOpt != null ? mOpt.Value.Available : false;
            // mOpt is reused for the second and third lookups, so each result must be read into
            // its bool before the next TryFind overwrites it.
            mOpt = ListModule.TryFind<AccPrdTypes>(new AccPrdFilterSecond(), master.accPrdTypes);
            bool secondAvailable = mOpt != null ? mOpt.Value.Available : false;
            mOpt = ListModule.TryFind<AccPrdTypes>(new AccPrdFilterThird(), master.accPrdTypes);
            bool thirdAvailable = mOpt != null ? mOpt.Value.Available : false;

            // The arguments are positional. firstAvailable sits between jrNisa and isJrNisa, and
            // secondAvailable and thirdAvailable come after isJrNisa, so any reordering here must
            // follow the AccAttr constructor's parameter order.
            return new AccAttr(kaiinCd, branch, sakimono, margin, nisa, jrNisa, firstAvailable, isJrNisa, secondAvailable, thirdAvailable, tokutei, courseType, courseText, sid, account, master.mailAddress, accTypes, delivTypes, lTimeOpt, divRecTypeText);
        }

        public static FSharpAsync<bool> chkVer<T>(T vInfo)
        {
            // Generic over the version-info type. vInfo is captured, and DelayedRetryAsync runs
            // only when the returned async is started.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new DelayedRetryAsync<T>(vInfo));
        }

        public static FSharpAsync<bool> setPQInfo(IRestRequester req)
        {
            // Delay defers PqInfoSetFlow until the async runs, and the bool it yields comes from
            // that flow.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new PqInfoSetFlow(req));
        }

        public static FSharpAsync<AfterLoginResult> afterLogin(IRestRequester req, User user, LoginData loginData)
        {
            // The full post-login flow is passed to afterLoginChk as its onNormalF. Because of
            // Delay, AfterLoginFlow is built only when that async is actually run.
            return Login.afterLoginChk(loginData, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AfterLoginResult>(new AfterLoginFlow(req, user, loginData)));
        }

        /// <summary>
        /// Logging happens at once, when this method is called, not when the returned async runs.
        /// The alert async is then bound to EmptyOptionAsync2, and MakeAsync defers that bind until
        /// the result is started.
        /// </summary>
        internal static FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> HandleLoginException(Exception ex)
        {
            string message = ex.ToString();
            // The whole exception text, stack trace included, is written at the LTERR level
            // through the curried logF function.
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR).Invoke(message);
            FSharpAsync<Unit> alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
            FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>>> next = new EmptyOptionAsync2();
            // BindOptionAsync runs the alert first and then continues with next, so the result is
            // produced only after the alert async completes.
            return AsyncPrimitives.MakeAsync<FSharpOption<FSharpFunc<Unit, Unit>>>(new BindOptionAsync(alert, next));
        }

        /// <summary>
        /// A three-case union. Case 0 is ALRSuccess, which carries a start action. Case 1 is
        /// ALRError and case 2 is ALRAppStop, and each of these two is a single shared instance.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class AfterLoginResult
        {
            /// <summary>
            /// The error case has no fields, so this one instance is returned by every read of
            /// ALRError.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly static AfterLoginResult _unique_ALRError = new AfterLoginResult._ALRError();

            /// <summary>
            /// Same shared-instance pattern as the error case, used for the app-stop outcome.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly static AfterLoginResult _unique_ALRAppStop = new AfterLoginResult._ALRAppStop();

            /// <summary>
            /// The internal constructor limits subclasses to this assembly, which keeps the set of
            /// cases closed to outside code.
            /// </summary>
            [DebuggerNonUserCode ]
            internal AfterLoginResult() {}

            /// <summary>
            /// Each call allocates a new ALRSuccess that holds the given start action.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static AfterLoginResult NewALRSuccess(FSharpFunc<Unit, Unit> _doOnStartF)
            {
                return new AfterLoginResult.ALRSuccess(_doOnStartF);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsALRSuccess
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is AfterLoginResult.ALRSuccess;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static AfterLoginResult ALRError
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return AfterLoginResult._unique_ALRError;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsALRError
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is AfterLoginResult._ALRError;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static AfterLoginResult ALRAppStop
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return AfterLoginResult._unique_ALRAppStop;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsALRAppStop
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is AfterLoginResult._ALRAppStop;
                }
            }

            /// <summary>
            /// Case numbers are found by type tests: app stop gives 2, error gives 1, and anything
            /// else gives 0. Any further subclass would therefore also report 0, the same as
            /// success.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    if (this is AfterLoginResult._ALRAppStop)
                    {
                        return 2;
                    }
                    if (this is AfterLoginResult._ALRError)
                    {
                        return 1;
                    }
                    return 0;
                }
            }

            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Formats the value with the F# %A printer for the debugger display; the precision
                // part of the format limits how much is printed.
                return ExtraTopLevelOperators.PrintFormatToString <FSharpFunc<AfterLoginResult,string>>(new PrintfFormat<FSharpFunc<AfterLoginResult,string>,Unit,string,string,string>("%+0.8A")).Invoke(this);
            }

            public override string  ToString()
            {
                // Uses the structured %+A printer, so the case name and its fields appear in the
                // text.
                return ExtraTopLevelOperators.PrintFormatToString <FSharpFunc<AfterLoginResult,string>>(new PrintfFormat<FSharpFunc<AfterLoginResult,string>,Unit,string,string,AfterLoginResult>("%+A")).Invoke(this);
            }

            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Login.AfterLoginResult.AlrSuccessDebugView))]
            [SpecialName, Serializable]
            public class ALRSuccess : AfterLoginResult
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpFunc<Unit, Unit> _doOnStartF;

                [DebuggerNonUserCode ]
                internal ALRSuccess(FSharpFunc<Unit, Unit> _doOnStartF) : base()
                {
                    this._doOnStartF = _doOnStartF;
                }

                [DebuggerNonUserCode ,CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public FSharpFunc<Unit, Unit> doOnStartF
                {
                    [DebuggerNonUserCode ]
                    get
                    {
                        return this._doOnStartF;
                    }
                }
            }

            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Login.AfterLoginResult.AlrErrorDebugView))]
            [SpecialName, Serializable]
            internal class _ALRError : AfterLoginResult
            {
                [DebuggerNonUserCode ]
                internal _ALRError() : base() {}
            }

            [DebuggerDisplay("{__DebugDisplay(),nq}") ]
            [DebuggerTypeProxy(typeof(Login.AfterLoginResult.AlrAppStopDebugView))]
            [SpecialName, Serializable]
            internal class _ALRAppStop : AfterLoginResult
            {
                [DebuggerNonUserCode ]
                internal _ALRAppStop() : base() {}
            }

            /// <summary>
            /// Debugger proxy that exposes the hidden start-action field of a success value.
            /// </summary>
            [SpecialName]
            internal class AlrSuccessDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Login.AfterLoginResult.ALRSuccess _obj;

                [DebuggerNonUserCode ]
                public AlrSuccessDebugView(Login.AfterLoginResult.ALRSuccess obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode ]
                public FSharpFunc<Unit, Unit> doOnStartF
                {
                    [DebuggerNonUserCode ]
                    get
                    {
                        return this._obj._doOnStartF;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy for the error case; it has no members to show because the case has no
            /// fields.
            /// </summary>
            [SpecialName]
            internal class AlrErrorDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Login.AfterLoginResult._ALRError _obj;

                [DebuggerNonUserCode ]
                public AlrErrorDebugView(Login.AfterLoginResult._ALRError obj)
                {
                    this._obj = obj;
                }
            }

            /// <summary>
            /// Debugger proxy for the app-stop case, which likewise has no fields to show.
            /// </summary>
            [SpecialName]
            internal class AlrAppStopDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Login.AfterLoginResult._ALRAppStop _obj;

                [DebuggerNonUserCode]
                public AlrAppStopDebugView(Login.AfterLoginResult._ALRAppStop obj)
                {
                    this._obj = obj;
                }
            }
        }

        /// <summary>
        /// When invoked, the async finishes at once by passing the stored value to the
        /// continuation's success path, with no waiting step.
        /// </summary>
        [Serializable]
        internal sealed class SuccessReturnActivation : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AfterLoginResult value;

            [DebuggerNonUserCode]
            internal SuccessReturnActivation(AfterLoginResult value) : base()
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
            {
                return ctxt.OnSuccess(this.value);
            }
        }

        /// <summary>
        /// Ignores its unit argument and returns an async that completes with the shared ALRError
        /// instance.
        /// </summary>
        [Serializable]
        internal sealed class ErrorResultAsync : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
        {
            [DebuggerNonUserCode ]
            internal ErrorResultAsync() : base() {}

            public override FSharpAsync<AfterLoginResult> Invoke(Unit _arg4)
            {
                AfterLoginResult result = AfterLoginResult.ALRError;
                return AsyncPrimitives.MakeAsync<AfterLoginResult>(new SuccessReturnActivation(result));
            }
        }

        /// <summary>
        /// When invoked, runs computation, then calls binder with the unit result and continues
        /// with the async that binder returns, all under the same continuation context.
        /// </summary>
        [Serializable]
        internal sealed class BindComputationActivation : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<AfterLoginResult>> binder;

            [DebuggerNonUserCode ]
            internal BindComputationActivation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<AfterLoginResult>> binder) : base()
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
            {
                return AsyncPrimitives.Bind<AfterLoginResult, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Hands back the stored onNormalF object as it is. The caller runs it, and because F#
        /// asyncs are cold, each run executes it again.
        /// </summary>
        [Serializable]
        internal sealed class ReturnOnNormalAsync : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
        {
            public FSharpAsync<AfterLoginResult> onNormalF;

            [DebuggerNonUserCode]
            internal ReturnOnNormalAsync(FSharpAsync<AfterLoginResult> onNormalF) : base()
            {
                this.onNormalF = onNormalF;
            }

            public override FSharpAsync<AfterLoginResult> Invoke(Unit unitVar)
            {
                return this.onNormalF;
            }
        }

        /// <summary>
        /// Same pattern as ReturnOnNormalAsync: it returns the stored computation2 unchanged when
        /// given unit.
        /// </summary>
        [Serializable]
        internal sealed class ReturnComputationAsync : FSharpFunc<Unit, FSharpAsync<AfterLoginResult>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<AfterLoginResult> computation2;

            [DebuggerNonUserCode]
            internal ReturnComputationAsync(FSharpAsync<AfterLoginResult> computation2) : base()
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<AfterLoginResult> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Structurally the same as BindComputationActivation: computation1 runs first, then part2
        /// supplies the async whose result completes the context.
        /// </summary>
        [Serializable]
        internal sealed class BindPartTwoActivation : FSharpFunc<AsyncActivation<AfterLoginResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<AfterLoginResult>> part2;

            [DebuggerNonUserCode ]
            internal BindPartTwoActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<AfterLoginResult>> part2) : base()
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<AfterLoginResult> ctxt)
            {
                return AsyncPrimitives.Bind<AfterLoginResult, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed partial class BoolToLoginResultFunc : FSharpFunc<bool, FSharpAsync<AfterLoginResult>>
        {
            public FSharpAsync<AfterLoginResult> onNormalF;

            [DebuggerNonUserCode ]
            internal BoolToLoginResultFunc(FSharpAsync<AfterLoginResult> onNormalF) : base()
            {
                this.onNormalF = onNormalF;
            }
        }
    }
}
