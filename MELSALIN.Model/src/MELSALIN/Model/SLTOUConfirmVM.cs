/*
 * Submits a request as an F# async workflow and reports the outcome with alerts. execAPI checks
 * _pass, posts the getBody("1") body to KaitoriSeikyu, and parses the reply into a status and
 * message pair. On status "0" it invokes updPassSaveSetting, shows a confirmation, then closes the
 * popup through postVMsg.
 */
using System;
using HttpMethod = System.Net.Http.HttpMethod;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Newtonsoft.Json.Linq;
using ReqResult = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

namespace MELSALIN.Model
{
    partial class SLTOUConfirmVM
    {
        public FSharpFunc<ViewMessage, Unit> postVMsg
        {
            get
            {
                return FSharpFunc<ViewMessage, Unit>.FromConverter(vMsg =>
                {
                    GlobalDef.postVMsg(this, vMsg);
                    return null;
                });
            }
        }

        public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> execAPI()
        {
            var asyncBuilder = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder;

            // Delay defers all work, including the password check, until the returned async is
            // run.
            return asyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unitVar =>
            {
                // Null or empty password: show an alert and finish without sending a request.
                if (string.IsNullOrEmpty(_pass.contents))
                {
                    var showErr = ViewInteraction.showAlert(ErrorDef.errInputPass, "OK");
                    return asyncBuilder.Bind(showErr, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg2 => asyncBuilder.Return<Unit>(null)));
                }

                var body = getBody("1");

                return asyncBuilder.Bind(ModelCommonUtil.restRequest(HttpMethod.Post, "KaitoriSeikyu", "", body, false, null), FSharpFunc<ReqResult, FSharpAsync<Unit>>.FromConverter(_arg3 =>
                {
                    // Item1 is read as a status code, and Item2 as the message shown when that
                    // code is not "0".
                    var rRes = Services.parseReqRes<Tuple<string, string>, JToken>(ModelCommonUtil.resultParser, _arg3);

                    if (!rRes.IsRPRSuccess)
                    {
                        var errMsg = Services.rprErrToS(rRes);

                        // Unlike the other alerts, this one is not bound into the workflow; the
                        // branch ends with Zero straight after the call.
                        ViewInteraction.showAlertImmediate(errMsg, "OK");

                        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    else
                    {
                        var r = ((Services.ReqParseRes<Tuple<string, string>>.RPRSuccess)rRes).Item;

                        // Ordinal comparison, so only exactly "0" succeeds; for example, "1" shows
                        // Item2 and keeps the popup open.
                        if (string.Equals(r.Item1, "0"))
                        {
                            updPassSaveSetting.Invoke(null);
                            var showMsg = ViewInteraction.showAlert("買取請求を受け付けました", "OK");
                            // Bound to showMsg, so the popup closes only after that alert's async
                            // completes.
                            return asyncBuilder.Bind(showMsg, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg4 =>
                            {
                                postVMsg.Invoke(ViewMessage.VMClosePopup);
                                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }));
                        }
                        else
                        {
                            var showMsg = ViewInteraction.showAlert(r.Item2, "OK");
                            return asyncBuilder.Bind(showMsg, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg5 => asyncBuilder.Return<Unit>(null)));
                        }
                    }
                }));
            }));
        }
    }
}
