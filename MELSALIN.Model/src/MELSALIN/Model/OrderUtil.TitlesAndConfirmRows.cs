/*
 * Helpers for the order screens: they pick a window title for each commodity, or log an error and
 * return "-" for one they do not handle. Other helpers guard a window on the logged-in account
 * user and give the structural hashing and equality used by confirm rows. BuildOrderConditionKeys
 * produces an ordered list of row keys, and toConfirmRowVMs turns key/value pairs into confirm
 * rows framed by a symbol row and a tail row. tradePassSet wires the password and save-mode
 * properties, and the async helpers post requests and show alerts on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static MELSALIN.Common.Log;
using static MELSALIN.Model.Services;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Returns a fixed board-order title for the four commodities it handles; any other value
        /// is logged at LTERR and the placeholder "-" is returned, so callers always get a non-null
        /// string.
        /// </summary>
        public static String fullBoardTitle(Commodity com)
        {
            switch (com)
            {
                case Commodity.Genbutsu:
                    return "現物板発注";

                case Commodity.Sinyou:
                    return "信用板発注";

                case Commodity.Sakimono:
                    return "先物板発注";

                case Commodity.Option:
                    return "OP板発注";

                default:
                    // F# printf builds the log text, and %A prints the commodity value in its F#
                    // form.
                    var r = PrintfModule.PrintFormatToStringThen<FSharpFunc<Commodity, String>>(
                        new PrintfFormat<FSharpFunc<Commodity, String>, Unit, String, String, Commodity>
                            ("fullBoardTitle-unknown com=%A")).Invoke(com);
                    logF.Invoke(LogType.LTERR, r);
                    return "-";
            }
        }

        /// <summary>
        /// Genbutsu and Sinyou get their own two-way titles, while Sakimono shares the generic
        /// VN_Order2Way; Option has no case here and so falls to the default branch.
        /// </summary>
        public static String o2WayTitle(Commodity com)
        {
            switch (com)
            {
                case Commodity.Genbutsu:
                    return Environment.VN_Order2WayGenbutsu;

                case Commodity.Sinyou:
                    return Environment.VN_Order2WayShinyou;

                case Commodity.Sakimono:
                    return Environment.VN_Order2Way;

                default:
                    // Any commodity for which CheckCommodityGroupOne returns non-null also gets
                    // the generic title; only a null result is logged as unknown and mapped to
                    // "-".
                    var m_eta0 = CheckCommodityGroupOne(com);
                    if (m_eta0 != null)
                        return Environment.VN_Order2Way;
                    else
                    {
                        var r = PrintfModule.PrintFormatToStringThen<FSharpFunc<Commodity, String>>(
                            new PrintfFormat<FSharpFunc<Commodity, String>, Unit, String, String, Commodity>
                                ("o2WayTitle-unknown com=%A")).Invoke(com);
                        logF.Invoke(LogType.LTERR, r);
                        return "-";
                    }
            }
        }

        /// <summary>
        /// AccUser でなければ元のウィンドウを閉じる
        /// </summary>
        public static void uIdOrClose(FSharpFunc<ViewMessage, Unit> vMsgF, FSharpFunc<string, Unit> f)
        {
            // The login manager is resolved from the service locator on every call, and
            // CurrentUser is read once, so the decision uses the user at that moment.
            var user = ((CommonServices.ILoginMgr) MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr))).CurrentUser;
            if (user is User.AccUser)
            {
                var au = (User.AccUser)user;
                // For an account user the callback runs at once with its _id, and nothing else
                // happens.
                f.Invoke(au._id);
                return;
            }
            var r = PrintfModule.PrintFormatToStringThen<string>(
                new PrintfFormat<string, Unit, string, string, Unit>("uIdOrClose:user isn't AccUser"));
            logF.Invoke(LogType.LTERR, r);
            // For any other user an OK alert that then closes the window is started with
            // StartImmediate on the current thread; the method returns without waiting for the
            // alert to finish.
            var m_eta0 = ViewInteraction.showOKAlertThenClose(ErrorDef.errRetryOrOther, vMsgF);
            FSharpAsync.StartImmediate(m_eta0, null);
        }

        /// <summary>
        /// もし認証失効なら、そのウィンドウを閉じる
        /// </summary>
        public static IDisposable closeOnUnAuth(String panels, FSharpFunc<ViewMessage, Unit> vMsgF)
        {
            var loginMgr = (CommonServices.ILoginMgr) MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
            // User changes are dispatched to the main thread before they reach
            // UnauthUserPopupCloser. The subscription is named panels + ":unauth" and lasts until
            // the caller disposes the returned IDisposable.
            var rx = Observable.invoke<User>(new MainThreadDispatcher(), loginMgr.CurrentUserOb);
            return CommonUtil.SubscribeWhileAlive<User>(panels + ":unauth", new UnauthUserPopupCloser(panels, vMsgF), rx);
        }

        /// <summary>
        /// Hashes a confirm row by its case tag and then its fields. Seeding with the tag (0 to 3)
        /// keeps equal fields in different cases apart, and the arithmetic wraps on overflow.
        /// Example: a CRNormal with null _value gives Combine(1, 0) = -1640531527 + (0 + (64 + 0))
        /// = -1640531463, and that result is then combined with the hash of _title.
        /// </summary>
        internal static int ConfirmRowHash(IEqualityComparer comp, ConfirmRowVM @this, Unit unitVar)
        {
            int Combine(int acc, int h) => -1640531527 + (h + ((acc << 6) + (acc >> 2)));
            // Null strings hash to 0, so null fields are hashed without a null dereference.
            int StringHash(string s) => s != null ? s.GetHashCode() : 0;

            switch (@this.Tag)
            {
                case 1:
                {
                    var normal = (ConfirmRowVM.CRNormal)@this;
                    var hash = Combine(1, StringHash(normal._value));
                    return Combine(hash, StringHash(normal._title));
                }
                case 2:
                {
                    var side = (ConfirmRowVM.CRSide)@this;
                    var hash = Combine(2, StringHash(side._value));
                    // The buy flag is folded in as 1 or 0.
                    return Combine(hash, side._isBuy ? 1 : 0);
                }
                case 3:
                {
                    var tail = (ConfirmRowVM.CRTail)@this;
                    // The tail row's _heightSub is hashed through the supplied comparer, so it
                    // follows the same comparer that ConfirmRowEqualsComparer uses.
                    return Combine(3, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, tail._heightSub));
                }
                default:
                {
                    // Every tag other than 1, 2 or 3 is treated as CRSymbol, and its fields are
                    // folded in a fixed order: symbol code, section type as an int, code, then
                    // name.
                    var symbol = (ConfirmRowVM.CRSymbol)@this;
                    var hash = Combine(0, StringHash(symbol._symbolCode));
                    hash = Combine(hash, (int)symbol._secT);
                    hash = Combine(hash, StringHash(symbol._code));
                    return Combine(hash, StringHash(symbol._name));
                }
            }
        }

        internal static bool ConfirmRowEqualsComparer(ConfirmRowVM @this, ConfirmRowVM that, IEqualityComparer comp, Unit unitVar)
        {
            switch (@this.Tag)
            {
                case 1:
                {
                    var x = (ConfirmRowVM.CRNormal)@this;
                    var y = (ConfirmRowVM.CRNormal)that;
                    return string.Equals(x._title, y._title) && string.Equals(x._value, y._value);
                }
                case 2:
                {
                    var x = (ConfirmRowVM.CRSide)@this;
                    var y = (ConfirmRowVM.CRSide)that;
                    return x._isBuy == y._isBuy && string.Equals(x._value, y._value);
                }
                case 3:
                {
                    var x = (ConfirmRowVM.CRTail)@this;
                    var y = (ConfirmRowVM.CRTail)that;
                    // The tail's _heightSub values are compared through the supplied comparer
                    // rather than by reference.
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x._heightSub, y._heightSub);
                }
                default:
                {
                    var x = (ConfirmRowVM.CRSymbol)@this;
                    var y = (ConfirmRowVM.CRSymbol)that;
                    return string.Equals(x._name, y._name)
                        && string.Equals(x._code, y._code)
                        && x._secT == y._secT
                        && string.Equals(x._symbolCode, y._symbolCode);
                }
            }
        }

        internal static bool ConfirmRowEqualsDefault(ConfirmRowVM @this, ConfirmRowVM obj, Unit unitVar)
        {
            switch (@this.Tag)
            {
                case 1:
                {
                    var x = (ConfirmRowVM.CRNormal)@this;
                    var y = (ConfirmRowVM.CRNormal)obj;
                    return string.Equals(x._title, y._title) && string.Equals(x._value, y._value);
                }
                case 2:
                {
                    var x = (ConfirmRowVM.CRSide)@this;
                    var y = (ConfirmRowVM.CRSide)obj;
                    return x._isBuy == y._isBuy && string.Equals(x._value, y._value);
                }
                case 3:
                {
                    var x = (ConfirmRowVM.CRTail)@this;
                    var y = (ConfirmRowVM.CRTail)obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(x._heightSub, y._heightSub);
                }
                default:
                {
                    var x = (ConfirmRowVM.CRSymbol)@this;
                    var y = (ConfirmRowVM.CRSymbol)obj;
                    return string.Equals(x._name, y._name)
                        && string.Equals(x._code, y._code)
                        && x._secT == y._secT
                        && string.Equals(x._symbolCode, y._symbolCode);
                }
            }
        }

        /// <summary>
        /// Builds the ordered confirm-row keys. The list always starts with "OrdCondition", then
        /// comes a commodity/margin set, then three estimate keys unless ifDoneUTurn is set.
        /// Example: Sinyou with Hensai and ifDoneUTurn false gives OrdCondition,
        /// TotalProfitLossValue, EstimateExecutionValue_2, EstimateCommissionTotal_2,
        /// EstimateDeliveryValue_2.
        /// </summary>
        internal static FSharpList<string> BuildOrderConditionKeys(Commodity com, CashMrgn cMrgn, bool ifDoneUTurn, Unit unitVar)
        {
            FSharpList<string> OtherKeys()
            {
                // OtherKeys is the fallback for unhandled commodities and for Sinyou or Sakimono
                // with a cMrgn other than Sinki or Hensai. Group-one commodities get two keys;
                // anything else is logged and adds no keys.
                if (CheckCommodityGroupOne(com) != null)
                    return ListModule.OfArray(new[] { "MarginTradeType", "DeliveryValue" });
                var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<Commodity, FSharpFunc<CashMrgn, String>>>(
                    new PrintfFormat<FSharpFunc<Commodity, FSharpFunc<CashMrgn, String>>, Unit, String, String, Tuple<Commodity, CashMrgn>>
                        ("toConfirmRowVMs:unknown case.c=%A,cMrgn=%A"));
                // The curried formatter is applied to both arguments in one InvokeFast call.
                var r = FSharpFunc<Commodity, CashMrgn>.InvokeFast(format, com, cMrgn);
                logF.Invoke(LogType.LTERR, r);
                return FSharpList<string>.Empty;
            }

            FSharpList<string> keys;
            switch (com)
            {
                case Commodity.Genbutsu:
                    keys = ListModule.OfArray(new[] { "MarginTradeType", "TotalProfitLossValue" });
                    break;

                case Commodity.Sinyou:
                    if (cMrgn == CashMrgn.Sinki)
                        keys = ListModule.OfArray(new[] { "DeliveryValue", "TotalProfitLossValue" });
                    else if (cMrgn == CashMrgn.Hensai)
                        keys = ListModule.OfArray(new[] { "TotalProfitLossValue" });
                    else
                        keys = OtherKeys();
                    break;

                case Commodity.Sakimono:
                    if (cMrgn == CashMrgn.Sinki)
                        keys = ListModule.OfArray(new[] { "MarginTradeType", "DeliveryValue", "TotalProfitLossValue", "AccountType" });
                    else if (cMrgn == CashMrgn.Hensai)
                        keys = ListModule.OfArray(new[] { "MarginTradeType", "AccountType" });
                    else
                        keys = OtherKeys();
                    break;

                case Commodity.Option:
                    keys = ListModule.OfArray(new[] { "MarginTradeType", "TotalProfitLossValue", "AccountType" });
                    break;

                default:
                    keys = OtherKeys();
                    break;
            }

            // "OrdCondition" is prepended even when the fallback returned an empty list, so the
            // result is never empty.
            var head = FSharpList<string>.Cons("OrdCondition", keys);
            var estimates = ifDoneUTurn
                ? FSharpList<string>.Empty
                : ListModule.OfArray(new[] { "EstimateExecutionValue_2", "EstimateCommissionTotal_2", "EstimateDeliveryValue_2" });
            return ListModule.Append(head, estimates);
        }

        public static FSharpList<ConfirmRowVM> toConfirmRowVMs(string sCode, string sName, Commodity com, SecT secT, FSharpList<string> rowKeys, IEnumerable<Tuple<string, string>> kvs)
        {
            // Each pair passes through LineBreakNormalizer before the map is built; with duplicate
            // keys the later pair wins.
            var values = MapModule.OfSeq(SeqModule.Map(new LineBreakNormalizer(), kvs));
            string code;
            // Commodities for which isDerivFXCFD is true get an empty code. For the rest, the
            // "Symbol" value is looked up, and Map.find throws when the key is absent, which the
            // catch turns into "NoSymbol".
            if (ModelCommonUtil.isDerivFXCFD(com))
            {
                code = "";
            }
            else
            {
                try
                {
                    code = MapModule.Find("Symbol", values);
                }
                catch (Exception)
                {
                    code = "NoSymbol";
                }
            }
            var symbolRow = ConfirmRowVM.NewCRSymbol(sName, code, secT, sCode);
            // The key-to-title table comes from confirmRowKeys, and Choose keeps rowKeys order
            // while dropping each key for which OptionalRowMapper yields None.
            var titles = MapModule.OfList(confirmRowKeys);
            var rows = ListModule.Choose(new OptionalRowMapper(values, titles), rowKeys);
            // The tail row carries a subject that starts at 0.0.
            var tailRow = ConfirmRowVM.NewCRTail(new CommonUtil.Subject<double>(0d));
            // The result is the symbol row, then the chosen rows, then the tail row, so it always
            // holds at least two rows.
            return ListModule.Append(FSharpList<ConfirmRowVM>.Cons(symbolRow, rows), FSharpList<ConfirmRowVM>.Cons(tailRow, FSharpList<ConfirmRowVM>.Empty));
        }

        /// <summary>
        /// Creates the Pass, SaveToMem and SaveToSetting properties on the view model and returns
        /// each value ref and setter, plus an action that applies the save mode. The two save flags
        /// each get a change handler built from the other flag's setter.
        /// </summary>
        public static Tuple<FSharpRef<string>, FSharpFunc<string, Unit>, FSharpRef<bool>, FSharpFunc<bool, Unit>, FSharpRef<bool>, FSharpFunc<bool, Unit>, FSharpFunc<Unit, Unit>> tradePassSet(ViewModelBase @this)
        {
            var passProp = @this.ToProp<string>("").Invoke("Pass");
            var setPass = passProp.Item2;
            var pass = passProp.Item1;

            // SaveToMem's handler needs setSaveToSetting, which does not exist yet, so it reads a
            // ref that holds a do-nothing function until it is replaced below.
            var resetSaveToSetting = new FSharpRef<FSharpFunc<bool, Unit>>(new IgnoreBoolFunc());
            var saveToMemProp = FSharpFunc<bool, FSharpFunc<bool, Unit>>.InvokeFast<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>>(
                new ToPropFBinder(@this), true, new SaveToMemInvoker(resetSaveToSetting), "SaveToMem");
            var setSaveToMem = saveToMemProp.Item2;
            var saveToMem = saveToMemProp.Item1;

            var saveToSettingProp = FSharpFunc<bool, FSharpFunc<bool, Unit>>.InvokeFast<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>>(
                new ToPropFWrapper(@this), true, new ResetSaveToMem(setSaveToMem), "SaveToSetting");
            var setSaveToSetting = saveToSettingProp.Item2;
            var saveToSetting = saveToSettingProp.Item1;

            // Once the ref holds the real setter, changes to SaveToMem reach the SaveToSetting
            // handler instead of the placeholder.
            resetSaveToSetting.Value = new ResetSaveToSetting(setSaveToSetting);
            // The apply action captures the three refs, not their current values, so it reads
            // whatever the properties hold when it runs.
            FSharpFunc<Unit, Unit> applySettings = new ApplySaveModeSettings(pass, saveToMem, saveToSetting);

            // Saved values are loaded only after all the handlers are wired. A missing password (a
            // None option, which is null here) becomes "", and SaveToSetting is set before
            // SaveToMem.
            var saved = passSaveSetting();
            setPass.Invoke(saved.Item1 != null ? saved.Item1.Value : "");
            setSaveToSetting.Invoke(saved.Item3);
            setSaveToMem.Invoke(saved.Item2);

            return new Tuple<FSharpRef<string>, FSharpFunc<string, Unit>, FSharpRef<bool>, FSharpFunc<bool, Unit>, FSharpRef<bool>, FSharpFunc<bool, Unit>, FSharpFunc<Unit, Unit>>(
                pass, setPass, saveToMem, setSaveToMem, saveToSetting, setSaveToSetting, applySettings);
        }

        internal static FSharpAsync<Unit> LogExceptionAndAlert(Exception ex)
        {
            // Builds a logging alert tagged "postWithAlert.exec" for the exception and then binds
            // it to a factory that completes with unit.
            var alert = ViewInteraction.exLogAlert("\n      postWithAlert.exec", ex);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(alert, new Trading.Orders.AsyncClosures.UnitAsyncFactory());
        }

        public static FSharpAsync<Unit> postWithAlert(SecT secT, string req, string bodyJ, string successS, FSharpFunc<Unit, Unit> onSuccess, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            // Delay defers the work, so no request is sent until the returned async is started,
            // and each start runs PendingRequest again.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PendingRequest(secT, req, bodyJ, successS, onSuccess, postVMsg));
        }

        internal static FSharpAsync<Unit> HandleConfirmFailure(OrderConfirmVM @this, Exception ex)
        {
            // The executing flag is cleared and execPassAction is called with null before the
            // alert is built, so the view is reset even while the alert is still pending.
            @this._executing = false;
            @this.execPassAction.Invoke(null);
            logF.Invoke(LogType.LTERR, "exception raised:" + ex.ToString());
            // The alert is shown only when the returned async runs, and the bind then completes
            // with unit.
            var alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(alert, new UnitReturnAsync());
        }
    }
}
