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

        /// <summary>
        /// Runs doCancel for ordId and maps a success reply into confirm rows. An error is passed
        /// through unchanged.
        /// </summary>
        public static FSharpAsync<DORes> ExecCancelPanelRows(Commodity c, String sCode, String sName, SecT secT, CashMrgn cMrgn, String ordId, String pass, ExecM m)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<DORes>>.FromConverter(_ =>
                builder.Bind(doCancel(c, ordId, new Cancel("", pass, secT, m, OrdRoute.Cancel)), FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<DORes>>.FromConverter(x =>
                {
                    if (x is ExecResult<ORSuccessValue, ORErrorValue>.ERSuccess t3)
                    {
                        var res = t3.Item;

                        var vm = DORes.NewERSuccess(
                            toConfirmRowVMs(sCode, sName, c, secT, toNormalRowKeys(c, secT, cMrgn, true, res.Messages.ifDoneFlag), mapMsgList.Invoke(res.Messages.msgList)));

                        return builder.Return(vm);
                    }
                    else
                    {
                        // The reply is either ERSuccess or ERError, so this cast relies on no
                        // third case existing.
                        var errs = (ExecResult<ORSuccessValue, ORErrorValue>.ERError)x;
                        var vm = DORes.NewERError(errs.Item);

                        return builder.Return(vm);
                    }

                }))));
        }

        /// <summary>
        /// Builds the cancel confirmation panel. Returns Choice1Of2 with the view model when the
        /// check run succeeds, otherwise Choice2Of2 with the error's messageText.
        /// </summary>
        public static FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, String>> renderCancelPanel(Commodity c, String sCode, String sName, SecT secT, CashMrgn cMrgn, String ordId, FSharpFunc<String, FSharpFunc<ExecM, FSharpAsync<DORes>>> execF)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, String>>>.FromConverter(_ =>
                builder.Bind(ExecCancelPanelRows(c, sCode, sName, secT, cMrgn, ordId, "", ExecM.Check), FSharpFunc<DORes, FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, String>>>.FromConverter(x =>
                {
                    if (x is DORes.ERSuccess t2)
                    {
                        var confirmRows = t2.Item;
                        var errSubject = new CommonUtil.Subject<String>("");
                        // Each confirm row goes through CancelSideResolver; rows it maps to None
                        // are dropped. The resolver receives errSubject, the same subject handed
                        // to the view model.
                        var sides = ListModule.Choose(new CancelSideResolver(c, cMrgn, errSubject), confirmRows);
                        // Only the first resolved side is enabled. With no resolved side the
                        // option is None, so no side is enabled.
                        var enabledSide = sides.IsEmpty ? null : FSharpOption<Side>.Some(sides.Head);
                        var ISO = new CommonUtil.Subject<FSharpOption<Side>>(enabledSide);

                        // The panel's inputs are serialized under the "CancelPanel" key. The view
                        // model gets them wrapped in two Some layers.
                        var osc = new CancelPanelSer(c, sName, secT, cMrgn, ordId, sCode);
                        var json = JsonConvert.SerializeObject(osc, Formatting.Indented);
                        var editValues = new Tuple<String, String>("CancelPanel", json);
                        // The rows are already computed, so this async only hands them back.
                        // Running it again does not resend the check request.
                        var loadRows = builder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpList<ConfirmRowVM>>>.FromConverter(__ => builder.Return(confirmRows)));

                        return builder.Return(FSharpChoice<FSharpOption<OrderConfirmVM>, String>.NewChoice1Of2(FSharpOption<OrderConfirmVM>.Some(new OrderConfirmVM(loadRows,
                            ISO, null, execF, MakeVMsgMapper<ConfirmResult, Unit>(), errSubject, "取消", "", true, FSharpOption<FSharpOption<Tuple<String, String>>>.Some(FSharpOption<Tuple<String, String>>.Some(editValues))))));
                    }
                    else
                    {
                        var errs = (DORes.ERError)x;
                        return builder.Return(FSharpChoice<FSharpOption<OrderConfirmVM>, String>.NewChoice2Of2(errs.Item.messageText));
                    }
                }))));
        }
    }



}
