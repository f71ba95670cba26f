/*
 * Links order-entry number boxes to subject changes and runs order input checks, giving each
 * result as a CheckResult. Each of the three handler helpers builds an action, wraps it in an
 * FSharpHandler that ignores the sender, and adds it to the subject's Changed event. Each call
 * adds one more handler, so the box is only adjusted when that event fires. The check methods are
 * independent; each returns success with a value, or an error or fatal result holding a
 * one-message list.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Common.Log;
using MELSALIN.Model;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        #region Utility

        /// <summary>
        /// When the subject's new value equals nariV (by object.Equals, so null values compare
        /// too), the box is disabled with a fixed label; any other value re-enables it.
        /// </summary>
        public static void funcPriceVPresetHandler<a>(CommonUtil.Subject<a> ptSub, ModelCommonUtil.NumBoxVM nBox, a nariV) 
        {
            Action<a> action1 =
                (a v) =>
                    {
                        if (object.Equals(v, nariV))
                        {
                            nBox.SetDisableAs("成行");
                        }
                        else
                        {
                            nBox.CancelDisableAs();
                        }
                    };

            // The sender argument is dropped; only the new value reaches the action.
            FSharpHandler<a> handlerT() { return new FSharpHandler<a>((object _a1, a v) => action1(v)); };

            FSharpFunc<FSharpHandler<a>, Unit> addHandlerF
                = FuncConvert.FromAction<FSharpHandler<a>>((FSharpHandler<a> eventDelegate) =>
                    {
                        ptSub.Changed += eventDelegate;
                    });

            addHandlerF.Invoke(handlerT());
        }

        /// <summary>
        /// The placeholder is read from xSub.Value when the event fires, not taken from the handler
        /// argument.
        /// </summary>
        public static void funcInOutSideHint(ModelCommonUtil.NumBoxVM nBox, Subject<string> xSub)
        {
            Action<string> action1 =
                (v) => { nBox.SetNormalPlaceHolder(xSub.Value); };
            
            FSharpHandler<string> handlerT() { return new FSharpHandler<string>((object _a1, string v) => action1(v)); };

            FSharpFunc<FSharpHandler<string>, Unit> addHandlerF
                = FuncConvert.FromAction<FSharpHandler<string>>((FSharpHandler<string> eventDelegate) =>
                    {
                        xSub.Changed += eventDelegate;
                    });

            addHandlerF.Invoke(handlerT());
        }

        /// <summary>
        /// Each tuple in vps is (value, label, enabled). The first tuple whose Item1 equals the new
        /// value decides the state. For example, with vps [(A, "x", true); (B, "y", false)], A
        /// enables the box with placeholder "x", B disables it showing "y", and any other value
        /// just re-enables it, leaving the placeholder as it was.
        /// </summary>
        public static void funcOrdPriceVPresetHandler<a>(Subject<a> ptSub, ModelCommonUtil.NumBoxVM  nBox, FSharpList<Tuple<a, string,bool>> vps) 
        {
            Action<a> action1 =
                (a v) =>
                    {
                        // From C#, an F# None option is null, so the null test below means nothing
                        // matched.
                        var foundOpt = ListModule.TryFind(FuncConvert.FromFunc<Tuple<a, string, bool>, bool>((t) => object.Equals(t.Item1, v)), vps); 
                        if (foundOpt != null)
                        {
                            var foundVal = foundOpt.Value;
                            var strV = foundVal.Item2;
                            if (foundVal.Item3)
                            {
                              nBox.CancelDisableAs();
                              nBox.SetNormalPlaceHolder(strV);  
                            }
                            else
                            {
                                nBox.SetDisableAs(strV);
                            }
                        }
                        else
                        {
                            nBox.CancelDisableAs();
                        }
                    };

            FSharpHandler<a> handlerT() { return new FSharpHandler<a>((object _a1, a v) => action1(v)); };

            FSharpFunc<FSharpHandler<a>, Unit> addHandlerF
                = FuncConvert.FromAction<FSharpHandler<a>>((FSharpHandler<a> eventDelegate) =>
                    {
                        ptSub.Changed += eventDelegate;
                    });

            addHandlerF.Invoke(handlerT());
        }

        /// <summary>
        /// dummyErrV only fills the value slot of the error result, because an error still needs a
        /// value of type a.
        /// </summary>
        public static CheckResult<a> chkBySomeV<a>(a dummyErrV, FSharpOption<a> vOpt, string errS) 
        {
            return
                vOpt != null
                    ? CheckResult<a>.NewChkSuc(vOpt.Value)
                    : CheckResult<a>.NewChkErr(dummyErrV, FSharpList<string>.Cons(errS, FSharpList<string>.Empty));
        }

        /// <summary>
        /// Only values strictly above zero pass. Some 0m or a negative value gets the first
        /// message, and None gets the second. Both error results carry 0m.
        /// </summary>
        public static CheckResult<decimal> chkPriceBySomeV(FSharpOption<decimal> nOpt, string errS)
        {
            if (nOpt != null)
            {
                var v = nOpt.Value;

                if (v > 0m) { return CheckResult<decimal>.NewChkSuc(v); }
            }

            return nOpt != null
                ? CheckResult<decimal>.NewChkErr(0m, FSharpList<string>.Cons(errS + "に0以上の数値を入力してください。", FSharpList<string>.Empty))
                : CheckResult<decimal>.NewChkErr(0m, FSharpList<string>.Cons(errS + "を入力してください。", FSharpList<string>.Empty));
        }

        /// <summary>
        /// Any present value passes, including zero or negative; only None is an error.
        /// </summary>
        public static CheckResult<decimal> chkTrailWithSomeV(FSharpOption<decimal> nOpt)
        {
            return nOpt != null
                ? CheckResult<decimal>.NewChkSuc(nOpt.Value)
                : CheckResult<decimal>.NewChkErr(0m, FSharpList<string>.Cons("トレール幅" + "を入力してください。", FSharpList<string>.Empty));
        }

        /// <summary>
        /// A missing value here is logged under its name and treated as fatal with the retry
        /// message, not as a user input error.
        /// </summary>
        public static CheckResult<a>chkByOptNone_Retry<a>(FSharpOption<a> vOpt, string errVName)
        {
            if (vOpt != null) 
            {
                return CheckResult<a>.NewChkSuc(vOpt.Value);
            }
            else
            {
                var errS = errVName + " is None";
                logF.Invoke(LogType.LTERR, errS);

                return CheckResult<a>.NewChkFatal(FSharpList<string>.Cons(ErrorDef.errRetryOrOther, FSharpList<string>.Empty));
            }
        }

        /// <summary>
        /// The quantity available is leavesQty minus holdQty. For example, leaves 300 and hold 100
        /// give 200, so qty 200 passes and qty 250 is fatal. The message wording depends on
        /// isGenbutsu, and a side with no position is also fatal.
        /// </summary>
        public static CheckResult<CommonType.PosSum> chkGSellDone<a>(bool isGenbutsu, FSharpFunc<a, FSharpOption<CommonType.PosSum>> posBySideF, a side, decimal qty)
        {
            FSharpOption<CommonType.PosSum> opt = posBySideF.Invoke(side);
            if (opt != null)
            {
                var pos = opt.Value;
                if ((pos.leavesQty - pos.holdQty) >= qty)
                {
                    return CheckResult<CommonType.PosSum>.NewChkSuc(pos);
                }

                return isGenbutsu
                    ? CheckResult<CommonType.PosSum>.NewChkFatal(FSharpList<string>.Cons("売却可能な数量で指定してください。", FSharpList<string>.Empty))
                    : CheckResult<CommonType.PosSum>.NewChkFatal(FSharpList<string>.Cons("返済可能な数量で指定してください。", FSharpList<string>.Empty));
            }

            return isGenbutsu
                ? CheckResult<CommonType.PosSum>.NewChkFatal(FSharpList<string>.Cons("この銘柄の残高はありません。", FSharpList<string>.Empty))
                : CheckResult<CommonType.PosSum>.NewChkFatal(FSharpList<string>.Cons("この銘柄の建玉はありません。", FSharpList<string>.Empty));
        }

        /// <summary>
        /// The account type is checked only for Genbutsu buys, and for sells when the flag is set;
        /// ordAsNISA then replaces the user's genbutsu type with NISA. For Sinyou it is checked
        /// only for new orders, and for closing orders when the flag is set, using sinyouAccT.
        /// Every other case passes with AccountType.None, without any check.
        /// </summary>
        public static CheckResult<BaseDef.AccountType> chkOrdAccountType(BaseDef.Commodity com, BaseDef.CashMrgn cashM, BaseDef.Side side, bool useSetAccTOnGenSellOrSinHensai, Setting.UserSetting u, bool ordAsNISA)
        {
            if (com == BaseDef.Commodity.Genbutsu)
            {
                if (side == BaseDef.Side.Buy || (side == BaseDef.Side.Sell && useSetAccTOnGenSellOrSinHensai))
                {
                    return chkAccTSet(ordAsNISA ? BaseDef.AccountType.NISA : u.genAccT, "現物口座区分");
                }
            }
            else if (com == BaseDef.Commodity.Sinyou)
            {
                if (cashM == BaseDef.CashMrgn.Sinki || (cashM == BaseDef.CashMrgn.Hensai && useSetAccTOnGenSellOrSinHensai))
                {
                    return chkAccTSet(u.sinyouAccT, "信用口座区分");
                }
            }

            return CheckResult<BaseDef.AccountType>.NewChkSuc(BaseDef.AccountType.None);
        }

        /// <summary>
        /// A closing order must name a ClosePosT; the error holds only the field label and a null
        /// Unit value.
        /// </summary>
        public static CheckResult<Unit> chkClosePosT(BaseDef.CashMrgn cashM, BaseDef.ClosePosT cPosT)
        {
            if (cashM == BaseDef.CashMrgn.Hensai && cPosT == BaseDef.ClosePosT.None)
            {
                return CheckResult<Unit>.NewChkErr(null, FSharpList<string>.Cons("決済指定", FSharpList<string>.Empty));
            }

            return CheckResult<Unit>.NewChkSuc(null);
        }

        /// <summary>
        /// orderPass is called even when omitConfirm is false. Skipping confirmation passes only
        /// when it returns Some.
        /// </summary>
        public static CheckResult<Unit> chkOmitConfirm(bool omitConfirm)
        {
            FSharpOption<string> passOpt = orderPass();
            if (!omitConfirm || passOpt != null)
            {
                return CheckResult<Unit>.NewChkSuc(null);
            }

            return CheckResult<Unit>.NewChkErr(null, FSharpList<string>.Cons(Environment.ExecPassStr + "の保存設定", FSharpList<string>.Empty));
        }

        #endregion
    }
}
