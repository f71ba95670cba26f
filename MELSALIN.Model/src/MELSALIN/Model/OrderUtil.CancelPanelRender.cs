/*
 * Builds asynchronous cancel-order workflows on F#'s default async builder. ExecCancelPanelRows
 * sends a cancel request for one order through doCancel. It turns a success reply into
 * confirmation row view models and passes an error value through unchanged. renderCancelPanel
 * first runs that path in check mode, then hands the outcome to CancelConfirmContinuation together
 * with execF.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using DORes = MELSALIN.Model.OrderUtil.ExecResult<Microsoft.FSharp.Collections.FSharpList<MELSALIN.Model.OrderUtil.ConfirmRowVM>, MELSALIN.Model.OrderUtil.ORErrorValue>;

namespace MELSALIN.Model
{
    public static partial class OrderUtil {

        public static FSharpAsync<DORes> ExecCancelPanelRows(Commodity c, String sCode, String sName, SecT secT, CashMrgn cMrgn, String ordId, String pass, ExecM m)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Delay defers the whole request until the returned async is started, so calling this
            // method sends nothing by itself.
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<DORes>>.FromConverter(_ =>
                builder.Bind(doCancel(c, ordId, new Cancel("", pass, secT, m, OrdRoute.Cancel)), FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<DORes>>.FromConverter(x =>
                {
                    if (x is ExecResult<ORSuccessValue, ORErrorValue>.ERSuccess t3)
                    {
                        var res = t3.Item;

                        // Row keys are derived from the reply's done flag, with true passed as a
                        // fixed argument, and the reply messages are mapped by mapMsgList before
                        // the rows are built.
                        var vm = DORes.NewERSuccess(
                            toConfirmRowVMs(sCode, sName, c, secT, toNormalRowKeys(c, secT, cMrgn, true, res.Messages.ifDoneFlag), mapMsgList.Invoke(res.Messages.msgList)));

                        return builder.Return(vm);
                    }
                    else
                    {
                        var errs = (ExecResult<ORSuccessValue, ORErrorValue>.ERError)x;
                        var vm = DORes.NewERError(errs.Item);

                        return builder.Return(vm);
                    }

                }))));
        }

        public static FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, String>> renderCancelPanel(Commodity c, String sCode, String sName, SecT secT, CashMrgn cMrgn, String ordId, FSharpFunc<String, FSharpFunc<ExecM, FSharpAsync<DORes>>> execF)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, String>>>.FromConverter(_ =>
                builder.Bind(ExecCancelPanelRows(c, sCode, sName, secT, cMrgn, ordId, "", ExecM.Check), new CancelConfirmContinuation(c, sCode, sName, secT, cMrgn, ordId, execF))));
        }
    }



}
