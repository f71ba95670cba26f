/*
 * Runs an order action with a pass string and turns its outcome into confirmation rows, and gates
 * a follow-up step behind verifying a stored pass. doOX defers a call to ExecuteAction with the
 * pass and mode. In Check mode it maps the returned messages into ConfirmRowVM rows; in other
 * modes it returns an empty list, and errors pass through unchanged. confirmForbreak wraps
 * confirmCore so that reading the pass, verifying it and running afterF all happen inside an
 * exception handler that routes failures to LogAndAlertErrorRetry.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using MELSALIN.Common;

namespace MELSALIN.Model {
    public static partial class OrderUtil {
        public static FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>> doOX(BaseDef.Commodity com, BaseDef.SecT secT, string sCode, string sName,
            FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>> ExecuteAction,
            FSharpFunc<bool, FSharpList<string>> rowKeysF, string pass, BaseDef.ExecM Mode) {
            // Delay means ExecuteAction is not invoked when doOX is called, only each time the
            // returned async is started.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>.FromConverter((unitVar) => {
                FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> comD = ExecuteAction.Invoke(pass).Invoke(Mode);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(comD, FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>.FromConverter((v) => {
                    switch (v) {
                        case ExecResult<ORSuccessValue, ORErrorValue>.ERSuccess u: {
                            var s = u.item;
                            FSharpList<OrderUtil.ConfirmRowVM> f;
                            // Only Check mode builds rows: rowKeysF receives ifDoneFlag to choose
                            // the keys, and the message list is mapped alongside them.
                            if (Mode == BaseDef.ExecM.Check) {
                                f = OrderUtil.toConfirmRowVMs(sCode, sName, com, secT,
                                    rowKeysF.Invoke(s.Messages.ifDoneFlag), mapMsgList.Invoke(s.Messages.msgList));
                            } else {
                                f = FSharpList<OrderUtil.ConfirmRowVM>.Empty;
                            }
                            var r = ExecResult<FSharpList<OrderUtil.ConfirmRowVM>, ORErrorValue>.NewERSuccess(f);
                            return FSharpAsync.AwaitTask(Task.FromResult(r));
                        }
                        default: {
                            // Any result that is not ERSuccess is treated as ERError, and its
                            // error value is rewrapped under the list-typed result.
                            var u = (ExecResult<ORSuccessValue, ORErrorValue>.ERError)v;
                            var e = u.item;
                            var r = ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>.NewERError(e);
                            return FSharpAsync.AwaitTask(Task.FromResult(r));
                        }
                    }
                }));
            }));
        }
        static FSharpAsync<Unit> confirmCore(FSharpFunc<string, FSharpAsync<bool>> Verifier,
                FSharpFunc<Unit, Unit> afterF) {
            // orderPass is read here, at run time, not when confirmForbreak builds its workflow.
            var passo = orderPass();
            switch (passo) {
                // Both None and an empty string fall through to the default branch, so the
                // verifier is never called without a non-empty pass.
                case FSharpOption<string> u when !string.IsNullOrEmpty(u.Value):
                    FSharpAsync<bool> ebf = Verifier.Invoke(u.Value);
                    var r = ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(ebf, FSharpFunc<bool, FSharpAsync<Unit>>.FromConverter((bl) => {
                        Log.logF.Invoke(Log.LogType.LTINFO).Invoke("execed--------");
                        // A false verification completes quietly with no alert; afterF runs only
                        // on true.
                        if (bl) {
                            afterF.Invoke(null);
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        } else {
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                    }));
                    return r;
                default:
                    // The alert is awaited before the workflow completes with unit.
                    var d = ViewInteraction.showAlert(ErrorDef.errInputPass, "OK");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(d, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask(Task.FromResult((Unit)null))));
            }
        }
        public static FSharpAsync<Unit> confirmForbreak(FSharpFunc<string, FSharpAsync<bool>> Verifier,
                FSharpFunc<Unit, Unit> afterF) {
            FSharpAsync<Unit> f2(Unit unitVar) {
                return confirmCore(Verifier, afterF);
            }
            // Delay keeps confirmCore from running until the async starts, so anything it throws,
            // even synchronously, is caught by TryWith below.
            var c = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(f2));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.TryWith(c, FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter((edi) => {
                return LogAndAlertErrorRetry(edi);
            }));
        }
    }
}
