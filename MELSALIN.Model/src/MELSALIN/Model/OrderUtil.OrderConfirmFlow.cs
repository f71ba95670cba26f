/*
 * Builds the asynchronous steps of an order-confirmation flow from F# functions and async
 * workflows. orderVM wraps a fixed list of confirmation rows in an OrderConfirmVM and hands it to
 * a view-message callback, either as a popup or as a pushed page. bindPasswordD builds the curried
 * execute function that the view model takes, routing a password and an ExecM to ExecConfirmRows.
 * ConfirmResultHandler either closes the popup or runs afterOrdAction with the order source taken
 * from the OCType. noOrderAction2 runs afterOrdAction once an alert completes.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Delay defers everything until the returned async is started. The alert with msg and an
        /// OK button is awaited first, and afterOrdAction runs only after it completes, with an
        /// empty string, the OSOPanel source and false.
        /// </summary>
        private static FSharpAsync<Unit> noOrderAction2(
            Commodity com, 
            string code, 
            string msg, 
            FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unitVar =>
                {
                    var asy1 = ViewInteraction.showAlert(msg, "OK");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(asy1,
                        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(x =>
                        {
                            return afterOrdAction(
                                com, 
                                code, 
                                "", 
                                OrderSrc.OSOPanel, 
                                false, 
                                vMsgF);
                        }));
                }));
        }

        /// <summary>
        /// F# represents None as null, so a missing value becomes "-": ("Qty", None) gives ("Qty",
        /// "-"), and ("Qty", Some "5") gives ("Qty", "5").
        /// </summary>
        internal static
            Tuple<string, string>
            DefaultDashMapper(
                Tuple<string, FSharpOption<string>> _arg3)
        {
            var first = _arg3.Item1;
            var second = _arg3.Item2;
            return new Tuple<string, string>(first, second == null ? "-" : second.Value);
        }

        /// <summary>
        /// Seq.map is lazy, so ToPlainMsgPair runs only when the result is enumerated, and again on
        /// every enumeration.
        /// </summary>
        internal static
            IEnumerable<Tuple<string, string>>
            MapPairsToStrings(
                FSharpList<Tuple<string, FSharpOption<string>>> source)
        {
            return SeqModule.Map<Tuple<string, FSharpOption<string>>, Tuple<string, string>>(
                ToPlainMsgPair, 
                source);
        }

        /// <summary>
        /// Returns a curried function. Supplying the password yields a second function, and
        /// ExecConfirmRows runs only once the ExecM is supplied, with both arguments and the values
        /// captured here.
        /// </summary>
        public static 
            FSharpFunc<string,
                FSharpFunc<ExecM, 
                    FSharpAsync<
                        ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> 
            bindPasswordD(
                Commodity com,
                SecT secT,
                string sCode,
                string sName,
                FSharpFunc<string, FSharpFunc<ExecM, 
                    FSharpAsync<
                        ExecResult<ORSuccessValue, ORErrorValue>>>> doX,
                FSharpFunc<bool, FSharpList<string>> rowKeysF)
        {
            FSharpFunc<string, FSharpFunc<ExecM, 
                    FSharpAsync<
                        ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> fsf = 
            FSharpFunc<string, FSharpFunc<ExecM, 
                    FSharpAsync<
                        ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>>.FromConverter(
            pass => 
            {
                FSharpFunc<ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>> func =
                FSharpFunc<ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>.FromConverter(
                m =>
                ExecConfirmRows(com, secT, sCode, sName, doX, rowKeysF, pass, m));

                return func; 
            });

            return fsf;
        }

        public static FSharpFunc<Tuple<FSharpFunc<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>>,
            Unit>
            orderVM(
                Subject<FSharpOption<Side>> sideOptSub,
                FSharpOption<Subject<bool>> chkInsiderSubOpt,
                string titleS,
                string btnS,
                string alertS,
                FSharpFunc<ViewMessage,
                    Unit> vMsgF,
                FSharpFunc<bool, FSharpList<string>> rowKeysF,
                FSharpFunc<string, 
                    FSharpFunc<ExecM, 
                        FSharpAsync<
                            ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF,
                FSharpList<ConfirmRowVM> vms,
                bool asPopup)
        {
            // The function takes the result, exception and cancel callbacks as one tuple and
            // builds a new view model on each call. Its row source is a delayed async that simply
            // returns the vms list given here.
            FSharpFunc<Tuple<FSharpFunc<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>>, Unit> paraF = 
                FSharpFunc<Tuple<FSharpFunc<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<object, Unit>>, Unit>.FromConverter(
                _arg4 =>
                {
                    var resultCallback = _arg4.Item1; var exnCallback = _arg4.Item2; var cancelCallback = _arg4.Item3;
                    var vmx = 
                        new OrderConfirmVM(
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                                FSharpFunc<Unit, FSharpAsync<FSharpList<ConfirmRowVM>>>.FromConverter(
                                    unitVar => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(vms))), 
                            sideOptSub, 
                            chkInsiderSubOpt, 
                            execF, 
                            resultCallback, 
                            new Subject<string>(titleS), 
                            btnS, 
                            alertS,
                            asPopup,
                            null);
                    // asPopup sets both the view model's own mode and how it is shown: as a popup,
                    // or otherwise pushed onto the navigation stack.
                    if (asPopup)
                    {
                        return vMsgF.Invoke(
                            ViewMessage.NewVMShowAsPopup(vmx));
                    }
                    return vMsgF.Invoke(
                        ViewMessage.NewVMShowAsNavPush(vmx));
                });
            return paraF;
        }

        internal static
            FSharpFunc<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, FSharpAsync<Unit>>
            ConfirmResultHandler(
                Commodity com,
                string code,
                string s,
                OCType ocType,
                bool asPopup)
        {
            return FSharpFunc<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, FSharpAsync<Unit>>.FromConverter(_arg4 =>
            {
                var vMsgFx = _arg4.Item2;
                var maybeRes = _arg4.Item1;
                // In popup mode the result is not inspected. The popup is closed and an empty
                // async is returned, so afterOrdAction never runs from this path.
                if (asPopup)
                {
                    vMsgFx.Invoke(ViewMessage.VMClosePopup);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Tag is the F# union case index, so only the case with index 2 reaches
                // afterOrdAction. Every other result falls through and just closes the popup.
                if (maybeRes.Tag == 2)
                {
                    OrderSrc ordSrc;
                    // afterOrdAction needs an order source, which comes from the three OCType
                    // cases that carry one. Any other OCType closes the popup, the same as a
                    // non-matching result.
                    switch (ocType)
                    {
                        case OCType.OCTOrder order:
                            ordSrc = order._ordSrc;
                            break;

                        case OCType.OCTReplaceNav replaceNav:
                            ordSrc = replaceNav._ordSrc;
                            break;

                        case OCType.OCTSelectCancel selectCancel:
                            ordSrc = selectCancel._ordSrc;
                            break;

                        default:
                            vMsgFx.Invoke(ViewMessage.VMClosePopup);
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    // Binding to Zero discards afterOrdAction's unit result, so the handler's
                    // async completes only after afterOrdAction finishes.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                        afterOrdAction(com, code, s, ordSrc, false, vMsgFx),
                        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(
                            _ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()));
                }
                vMsgFx.Invoke(ViewMessage.VMClosePopup);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            });
        }
    }
}
