/*
 * Runs a mailbox-driven REST client loop built from F# async continuation objects: a delayed step
 * waits for the next RestMsg from the mailbox, hands it to a handler, and wraps the whole step in
 * a try/with so any exception becomes a RestData result instead of a fault. The handler chooses a
 * branch by message kind (login, token replacement, token query or request) and produces the
 * RestData for the next state. Token changes are published through _curTokenOptEvt before the
 * updated RestData is returned. The small Bind and Return classes are the building blocks that
 * chain these async steps, each holding the computation and continuation it was constructed with.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Log = MELSALIN.Common.Log;
using CommonUtil = MELSALIN.Common.CommonUtil;

using LoginReplyChannel = Microsoft.FSharp.Control.FSharpAsyncReplyChannel<MELSALIN.Common.CommonUtil.ResultCommon<MELSALIN.Model.Services.LoginData, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>>;
using LoginFunc = Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Services.RestData, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsyncReplyChannel<MELSALIN.Common.CommonUtil.ResultCommon<MELSALIN.Model.Services.LoginData, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>>>, Microsoft.FSharp.Control.FSharpAsync<MELSALIN.Model.Services.RestData>>>>>>;

namespace MELSALIN.Model
{
    public static partial class Services
    {
        internal sealed partial class RestDataReturner : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            /// <summary>
            /// Completes the async immediately with the stored RestData; the RMNewToken branch uses
            /// it to keep the state unchanged when the old token does not match.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return ctxt.OnSuccess(Data);
            }
        }

        /// <summary>
        /// Ends a bind chain by succeeding with the RestData it was constructed with;
        /// TokenUpdateBinder uses it to pass the login result through unchanged.
        /// </summary>
        [Serializable]
        internal sealed class SavedDataSuccess : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            public RestData restData;

            internal SavedDataSuccess(RestData restData)
            {
                this.restData = restData;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return ctxt.OnSuccess(restData);
            }
        }

        /// <summary>
        /// Continuation after a login: it publishes the token carried by the login result, then
        /// returns that same RestData as the loop's new state.
        /// </summary>
        [Serializable]
        internal sealed class TokenUpdateBinder : FSharpFunc<RestData, FSharpAsync<RestData>>
        {
            public override FSharpAsync<RestData> Invoke(RestData restData)
            {
                // Subscribers see the new token (or None) before the loop continues with it.
                _curTokenOptEvt.Trigger(restData.tokenOpt2);
                return AsyncPrimitives.MakeAsync<RestData>(new SavedDataSuccess(restData));
            }
        }

        /// <summary>
        /// Runs the RestData computation and feeds its result into the binder, so the binder's
        /// async decides the final RestData.
        /// </summary>
        [Serializable]
        internal sealed class BindRestData : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            public FSharpAsync<RestData> computation;
            public FSharpFunc<RestData, FSharpAsync<RestData>> binder;

            internal BindRestData(FSharpAsync<RestData> computation, FSharpFunc<RestData, FSharpAsync<RestData>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return AsyncPrimitives.Bind<RestData, RestData>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Succeeds at once with the unchanged RestData; used after RMGetToken, which only reads
        /// state.
        /// </summary>
        [Serializable]
        internal sealed class ReturnRestData : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            public RestData Data;

            internal ReturnRestData(RestData data)
            {
                this.Data = data;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return ctxt.OnSuccess(Data);
            }
        }

        /// <summary>
        /// Per-message dispatcher holding the current RestData plus the callbacks needed to log in
        /// or issue requests; Invoke returns the async that yields the next RestData.
        /// </summary>
        [Serializable]
        internal sealed class RestMessageHandler : FSharpFunc<RestMsg, FSharpAsync<RestData>>
        {
            public FSharpFunc<Unit, Unit> unAuthEvtF;
            public FSharpMailboxProcessor<RestMsg> mbox;
            public RestData Data;
            public LoginFunc login;

            internal RestMessageHandler(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, RestData data, LoginFunc login)
            {
                this.unAuthEvtF = unAuthEvtF;
                this.mbox = mbox;
                this.Data = data;
                this.login = login;
            }

            public override FSharpAsync<RestData> Invoke(RestMsg msg)
            {
                // Login: applies the login function to the current state, account option, user id,
                // password and reply channel, then pipes its result through TokenUpdateBinder.
                if (msg is RestMsg.RMLogin loginMsg)
                {
                    string userId = loginMsg._userId;
                    LoginReplyChannel repCh = loginMsg.item4;
                    string pass = loginMsg._pass;
                    FSharpOption<Tuple<string, string>> accOpt = loginMsg._accOpt;
                    // Only the user id is logged; the password slot is filled with a fixed mask.
                    string logMsg = string.Format("restLoop.normal:RMLogin-{0},{1}", userId, "***");
                    FSharpFunc<Log.LogType, string>.InvokeFast(Log.logF, Log.LogType.LTINFO, logMsg);
                    // InvokeFast supplies the first four curried arguments in one call, and the
                    // trailing Invoke adds the reply channel wrapped in Some, so the login
                    // function can answer the caller.
                    FSharpAsync<RestData> rso =
                        FSharpFunc<RestData, FSharpOption<Tuple<string, string>>>.InvokeFast(login, Data, accOpt, userId, pass)
                            .Invoke(FSharpOption<LoginReplyChannel>.Some(repCh));
                    return AsyncPrimitives.MakeAsync<RestData>(new BindRestData(rso, new TokenUpdateBinder()));
                }

                // Token replacement is applied only when the sender's old token equals the token
                // currently held, so a stale renewal cannot overwrite a newer token.
                if (msg is RestMsg.RMNewToken newTokenMsg)
                {
                    FSharpOption<string> _tokenOpt = newTokenMsg._tokenOpt;
                    string _oldToken = newTokenMsg._oldToken;
                    // F# structural equality on options: current Some "a" with old token "a"
                    // matches, so new token Some "b" is installed; current Some "x" or None does
                    // not match, and the state is kept.
                    if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<string>>(Data.tokenOpt2, FSharpOption<string>.Some(_oldToken)))
                    {
                        _curTokenOptEvt.Trigger(_tokenOpt);
                        // Rebuilds RestData with only the token changed; every other field is
                        // copied from the current state.
                        RestData renewed = new RestData(_tokenOpt, Data.accOpt2, Data.isAccUser2, Data.cli, Data.sharedASPTokenOpt, Data.sharedASPCli);
                        return AsyncPrimitives.MakeAsync<RestData>(new ValueReturner(renewed));
                    }
                    return AsyncPrimitives.MakeAsync<RestData>(new RestDataReturner(Data));
                }

                // Answers the caller with the current token option and leaves the state unchanged.
                if (msg is RestMsg.RMGetToken getTokenMsg)
                {
                    getTokenMsg.item.Reply(Data.tokenOpt2);
                    return AsyncPrimitives.MakeAsync<RestData>(new ReturnRestData(Data));
                }

                // Any message not matched above is treated as a request; a message of another kind
                // makes this cast throw, and the try/with around the step catches it.
                RestMsg.RMReq reqMsg = (RestMsg.RMReq)msg;
                FSharpAsync<RestData> restDataRslt;
                // With no token and open-user access enabled, a login using the open user id runs
                // first, so the request goes out with a token; otherwise the current state is used
                // as is.
                if (Data.tokenOpt2 == null && Environment._openUserEnable)
                {
                    restDataRslt = DelayedLogin(unAuthEvtF, mbox, Data, null, openUId, "OPEN_USER_PASSWORD", null);
                }
                else
                {
                    restDataRslt = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<RestData>(new DelayedRestData(Data));
                }
                // The request continuation receives the state from the step above plus every field
                // of the request message, and produces the next RestData.
                FSharpFunc<RestData, FSharpAsync<RestData>> readStep =
                    new RestLoopStep(unAuthEvtF, mbox, reqMsg.item6, reqMsg._req, reqMsg._qParam, reqMsg.item1, reqMsg._fromSharedASP, reqMsg._bodyOpt, reqMsg._asPoll);
                // Chains the optional login and the request so the request always sees the
                // RestData that results from the login step.
                return AsyncPrimitives.MakeAsync<RestData>(new BindRest(restDataRslt, readStep));
            }
        }

        /// <summary>
        /// Binds the awaited mailbox message to the handler, producing the RestData for this loop
        /// step.
        /// </summary>
        [Serializable]
        internal sealed class BindRestMessage : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            public FSharpAsync<RestMsg> computation;
            public FSharpFunc<RestMsg, FSharpAsync<RestData>> binder;

            internal BindRestMessage(FSharpAsync<RestMsg> computation, FSharpFunc<RestMsg, FSharpAsync<RestData>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return AsyncPrimitives.Bind<RestData, RestMsg>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// One receive step: waits for a message and dispatches it with the state captured when
        /// this step was built.
        /// </summary>
        [Serializable]
        internal sealed class ReceiveMessageLoop : FSharpFunc<Unit, FSharpAsync<RestData>>
        {
            public FSharpFunc<Unit, Unit> unAuthEvtF;
            public FSharpMailboxProcessor<RestMsg> mbox;
            public RestData Data;
            public LoginFunc login;

            internal ReceiveMessageLoop(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, RestData data, LoginFunc login)
            {
                this.unAuthEvtF = unAuthEvtF;
                this.mbox = mbox;
                this.Data = data;
                this.login = login;
            }

            public override FSharpAsync<RestData> Invoke(Unit unitVar)
            {
                // A null timeout is the None option, so the receive waits without a time limit
                // until a message arrives.
                FSharpAsync<RestMsg> msg = mbox.Receive(null);
                FSharpFunc<RestMsg, FSharpAsync<RestData>> handler = new RestMessageHandler(unAuthEvtF, mbox, Data, login);
                return AsyncPrimitives.MakeAsync<RestData>(new BindRestMessage(msg, handler));
            }
        }

        /// <summary>
        /// Exception filter for the loop step: it returns Some for every exception, so none is
        /// rethrown, and LogAndReturnRestData supplies the state to continue with.
        /// </summary>
        [Serializable]
        internal sealed class RestErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<RestData>>>
        {
            public RestData Data;

            internal RestErrorHandler(RestData data)
            {
                this.Data = data;
            }

            public override FSharpOption<FSharpAsync<RestData>> Invoke(Exception exn)
            {
                return FSharpOption<FSharpAsync<RestData>>.Some(LogAndReturnRestData(Data, exn));
            }
        }

        /// <summary>
        /// Runs the receive step under TryWith, sending any failure to RestErrorHandler with the
        /// state held before the step began.
        /// </summary>
        [Serializable]
        internal sealed class RestTryWith : FSharpFunc<AsyncActivation<RestData>, AsyncReturn>
        {
            public RestData Data;
            public FSharpAsync<RestData> computation;

            internal RestTryWith(RestData data, FSharpAsync<RestData> computation)
            {
                this.Data = data;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<RestData> ctxt)
            {
                return AsyncPrimitives.TryWith<RestData>(ctxt, computation, new RestErrorHandler(Data));
            }
        }

        /// <summary>
        /// Builds one guarded loop step lazily: the receive is delayed until the async starts, then
        /// wrapped in the exception handler.
        /// </summary>
        [Serializable]
        internal sealed class RestLoopDelay : FSharpFunc<Unit, FSharpAsync<RestData>>
        {
            public FSharpFunc<Unit, Unit> unAuthEvtF;
            public FSharpMailboxProcessor<RestMsg> mbox;
            public RestData Data;
            public LoginFunc login;

            internal RestLoopDelay(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, RestData data, LoginFunc login)
            {
                this.unAuthEvtF = unAuthEvtF;
                this.mbox = mbox;
                this.Data = data;
                this.login = login;
            }

            public override FSharpAsync<RestData> Invoke(Unit unitVar)
            {
                // Delay keeps mbox.Receive and handler creation from running until the step
                // actually executes.
                FSharpAsync<RestData> receiveLoop = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<RestData>(new ReceiveMessageLoop(unAuthEvtF, mbox, Data, login));
                return AsyncPrimitives.MakeAsync<RestData>(new RestTryWith(Data, receiveLoop));
            }
        }

        /// <summary>
        /// Adapts a RestData result into a TResult async by passing the state, callback and mailbox
        /// to DelayedRequestAsync.
        /// </summary>
        [Serializable]
        internal sealed class RestDataToAsync<TResult> : FSharpFunc<RestData, FSharpAsync<TResult>>
        {
            public FSharpFunc<Unit, Unit> unAuthEvtF;
            public FSharpMailboxProcessor<RestMsg> mbox;

            internal RestDataToAsync(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox)
            {
                this.unAuthEvtF = unAuthEvtF;
                this.mbox = mbox;
            }

            public override FSharpAsync<TResult> Invoke(RestData restData)
            {
                return DelayedRequestAsync<TResult>(unAuthEvtF, mbox, restData);
            }
        }

        /// <summary>
        /// Generic bind from a RestData computation to a TResult continuation, letting callers
        /// obtain a typed result from a state-producing step.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncResult<TResult> : FSharpFunc<AsyncActivation<TResult>, AsyncReturn>
        {
            public FSharpAsync<RestData> computation;
            public FSharpFunc<RestData, FSharpAsync<TResult>> binder;

            internal BindAsyncResult(FSharpAsync<RestData> computation, FSharpFunc<RestData, FSharpAsync<TResult>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<TResult> ctxt)
            {
                return AsyncPrimitives.Bind<TResult, RestData>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class AuthenticatedRestCall<TResult> : FSharpFunc<Unit, FSharpAsync<TResult>>
        {
            /// <summary>
            /// Captured context for an authenticated call: the unauthorized callback, the mailbox,
            /// the RestData snapshot and the login function, stored as given at construction.
            /// </summary>
            public FSharpFunc<Unit, Unit> unAuthEvtF;
            public FSharpMailboxProcessor<RestMsg> mbox;
            public RestData Data;
            public LoginFunc login;

            internal AuthenticatedRestCall(FSharpFunc<Unit, Unit> unAuthEvtF, FSharpMailboxProcessor<RestMsg> mbox, RestData data, LoginFunc login)
            {
                this.unAuthEvtF = unAuthEvtF;
                this.mbox = mbox;
                this.Data = data;
                this.login = login;
            }
        }
    }
}
