/*
 * Runs an order flow as a deferred F# async. It first builds confirmation rows in Check mode. On
 * success it shows them through the order view and passes the user's answer to a result handler.
 * On failure it reports the order error and finishes. Any exception thrown along the way is logged
 * and alerted instead of escaping to the caller.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        public static FSharpAsync<Unit> execCtrl(
            Commodity com,
            SecT secT,
            string code,
            string sCode,
            string sName,
            Subject<FSharpOption<Side>> sideOptSub,
            FSharpOption<Subject<bool>> chkInsiderSubOpt,
            string titleS,
            string s,
            string btnS,
            FSharpFunc<string, FSharpFunc<ExecM, FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>>>> doX,
            FSharpFunc<bool, FSharpList<string>> rowKeysF,
            string alertS,
            OCType ocType,
            FSharpFunc<ViewMessage, Unit> vMsgF,
            FSharpFunc<string, FSharpFunc<ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF
            )
        {
            // Delay means nothing runs until the returned async is started. TryWith wraps the
            // whole chain, so any exception, including one from the view or the handler, ends in
            // LogAndAlertError.
            return DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                DefaultAsyncBuilder.TryWith(DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unitVar => {
                // The first pass always uses ExecM.Check with an empty string. execF is not used
                // here; it is handed to the view.
                var computation = ExecConfirmRows(com, secT, sCode, sName, doX, rowKeysF, "", ExecM.Check);

                return DefaultAsyncBuilder.Bind(computation, FSharpFunc<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>, FSharpAsync<Unit>>.FromConverter(_arg2 =>
                {
                    if (_arg2.IsERSuccess)
                    {
                        var chkRows = ((ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>.ERSuccess)_arg2).item;

                        // checkTrade is true only for ORIPO or ORIPORep. The same flag goes to
                        // both the view and the result handler, so the two see the same mode.
                        var checkTrade = ((ocType.IsORIPO || ocType.IsORIPORep));

                        // Wraps orderVM as an async that yields the confirm result paired with a
                        // view-message function.
                        FSharpAsync<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>> confirmComputation =
                            gurdedFromContinuations<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, object>(
                                orderVM(sideOptSub, chkInsiderSubOpt, titleS, btnS, alertS, vMsgF, rowKeysF, execF, chkRows, checkTrade));

                        return DefaultAsyncBuilder.Bind(confirmComputation, ConfirmResultHandler(com, code, s, ocType, checkTrade));

                    }
                    else
                    {
                        // The order error is handled and the workflow completes normally. It is
                        // not rethrown, so the TryWith handler does not see it.
                        var edi = ((ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>.ERError)_arg2).item;

                        FSharpAsync<Unit> p3 = handleOrdErr(edi);

                        return DefaultAsyncBuilder.Bind(p3, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg3 =>
                        {
                            return DefaultAsyncBuilder.Zero();
                        }));
                    }

                }));
            })), FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter(excp => LogAndAlertError(excp)))));
        }
    }
}
