/*
 * Exposes the configuration values and F# function objects that view models need, as static
 * members of VMParamUtil. The public properties read through to RankingParamDefaults on every
 * access and hold no state of their own. The nested function classes carry the logic. They pick
 * ranking parameters by security type and decide from the settings and login services whether the
 * walkthrough shows. They also switch the global display mode to Kantan, and check a password's
 * length and build the prompt text. Settings and login managers are resolved from the service
 * locator on each call, so each call sees the current settings.
 */
using System;
using System.Diagnostics;
using App.OrderFlow;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace ElnoRex.FS {
    public static class VMParamUtil {
        /// <summary>The important-notices popup shown after login (PreInitParam.ForceNotifyVMF).</summary>
        public static MELSALIN.Model.Core.ViewModelBase forceNotifyVM(System.Threading.Tasks.TaskCompletionSource<int> tSrc) {
            // Each call returns a new ForceNotifyVM bound to the given tSrc.
            return new ForceNotifyVM(tSrc);
        }

        public static CommonUtil.CapacityVMParam capacityVMParam {
            get {
                return RankingParamDefaults.CapacityParam;
            }
        }

        internal static FSharpList<Tuple<int, FSharpList<CommonUtil.CapacityVMParamDetail>>> CapacityDetailRows {
            get {
                return RankingParamDefaults.CapacityDetailsList;
            }
        }

        public static CommonUtil.RankingVMParam rankingVMParam {
            get {
                return RankingParamDefaults.RankingParamMain;
            }
        }

        internal static FSharpList<Tuple<string, string, string>> KantanRankingRows {
            get {
                return RankingParamDefaults.RankingCodeList;
            }
        }

        internal static FSharpList<Tuple<string, string, string, string, string>> RankingDetailRows {
            get {
                return RankingParamDefaults.RankingDisplayList;
            }
        }

        public static CommonUtil.RankingVMParam usRankingVMParam {
            get {
                return RankingParamDefaults.RankingParamAlt;
            }
        }

        internal static FSharpList<Tuple<string, string, string>> ExtraRankingRows {
            get {
                return RankingParamDefaults.OverseasRankingCodeList;
            }
        }

        internal static FSharpList<Tuple<string, string, string, string, string>> ExtraDetailRows {
            get {
                return RankingParamDefaults.OverseasDisplayList;
            }
        }

        public static FSharpFunc<BaseDef.SecT, CommonUtil.RankingVMParam> secTtoRankingVMParamF {
            get {
                return RankingParamDefaults.SecTRankingSelector;
            }
        }

        public static CommonUtil.SymbolListMgrParam symbolListMgrParam {
            get {
                return RankingParamDefaults.SymbolListParam;
            }
        }

        public static CommonUtil.CoachMarkVMParam coachMarkVMParam {
            get {
                return RankingParamDefaults.CoachMarkParam;
            }
        }

        public static FSharpFunc<Tuple<string, FSharpFunc<ViewMessage, Unit>>, Unit> walkThrougKeyToNavF {
            get {
                return RankingParamDefaults.ViewMessageHandler;
            }
        }

        public static FSharpFunc<string, Tuple<bool, string>> savePwValidateF {
            get {
                return RankingParamDefaults.LookupFlagFunc;
            }
        }

        [Serializable]
        internal sealed class RankingParamSelector : FSharpFunc<BaseDef.SecT, CommonUtil.RankingVMParam> {
            [DebuggerNonUserCode]
            internal RankingParamSelector() { }

            /// <summary>
            /// Kabushiki maps to rankingVMParam and US_Kabushiki to usRankingVMParam, both read
            /// again on each call. Any other SecT gets a newly built RankingVMParam with two empty
            /// lists, so callers get no ranking rows rather than null.
            /// </summary>
            public override CommonUtil.RankingVMParam Invoke(BaseDef.SecT secT) {
                switch (secT) {
                    case BaseDef.SecT.Kabushiki:
                        return rankingVMParam;
                    case BaseDef.SecT.US_Kabushiki:
                        return usRankingVMParam;
                    default:
                        return new CommonUtil.RankingVMParam(ListModule.Empty<Tuple<string, string, string>>(), ListModule.Empty<Tuple<string, string, string, string, string>>());
                }
            }
        }
        [Serializable]
        internal sealed class ShouldShowWalkThrough : FSharpFunc<Unit, bool> {
            [DebuggerNonUserCode]
            internal ShouldShowWalkThrough() { }

            /// <summary>
            /// Returns true in Kantan display mode whatever the user. Otherwise it returns true
            /// only when the current user is not an AccUser. For example, DispMode Default with an
            /// AccUser logged in gives false.
            /// </summary>
            public override bool Invoke(Unit unit) {
                return (((Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr))).GlobalSetting.DispMode == (int)DisplayMode.Kantan ? true : (!(((CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr))).CurrentUser is User.AccUser)));
            }
        }
        [Serializable]
        internal sealed class KeyIfStandardMode : FSharpFunc<string, string> {
            [DebuggerNonUserCode]
            internal KeyIfStandardMode() { }

            /// <summary>
            /// Passes the key through only in Default display mode. In any other mode, Kantan
            /// included, it returns an empty string.
            /// </summary>
            public override string Invoke(string key) {
                return (((Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr))).GlobalSetting.DispMode == (int)DisplayMode.Default ? key : "");
            }
        }
        [Serializable]
        internal sealed class ApplyKantanSettingFunc : FSharpFunc<Tuple<string, FSharpFunc<ViewMessage, Unit>>, Unit> {
            [DebuggerNonUserCode]
            internal ApplyKantanSettingFunc() { }

            public override Unit Invoke(Tuple<string, FSharpFunc<ViewMessage, Unit>> tupledArg) {
                string item = tupledArg.Item1;
                FSharpFunc<ViewMessage, Unit> postView = tupledArg.Item2;
                // Only the exact string "Kantan" changes settings. Any other key goes straight to
                // the last walkthrough page.
                if ((item == "Kantan")) {
                    Setting.ISettingMgr sMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
                    Setting.GlobalSetting gSet = sMgr.GlobalSetting;
                    FSharpList<string> keyList = FSharpList<string>.Cons("AutoLogin", FSharpList<string>.Cons("AccNoOpt", FSharpList<string>.Cons("PassOpt", ListModule.Empty<string>())));
                    // Copies every field of the current GlobalSetting unchanged except DispMode,
                    // which becomes Kantan. The constructor arguments are positional, so their
                    // order must match the constructor's.
                    Setting.GlobalSetting newGSet = new Setting.GlobalSetting(gSet.AccNoOpt, gSet.PassOpt, gSet.AutoLogin, gSet.StartViewKey, gSet.ColorPatternKey, (int)DisplayMode.Kantan, gSet.AutoTheme);
                    // The settings manager receives the new setting together with the three keys
                    // AutoLogin, AccNoOpt and PassOpt.
                    sMgr.UpdGlobalSetting(keyList, newGSet);
                    // The walkthrough is shown after the update, so it runs with the Kantan
                    // display mode already stored.
                    return WalkThroug.showWalkThrougLast(postView);
                }
                else {
                    return WalkThroug.showWalkThrougLast(postView);
                }
            }
        }
        /// <summary>
        /// Holds the formatter after its first argument is applied and applies the second. With
        /// ComposedStringFactoryFunc it turns the curried printf result into a two-step function
        /// that InvokeFast can call with both strings.
        /// </summary>
        [Serializable]
        internal sealed class ComposedStringFunc : FSharpFunc<string, string> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            [DebuggerNonUserCode]
            internal ComposedStringFunc(FSharpFunc<string, string> inner) {
                this.Inner = inner;
            }

            public override string Invoke(string second) {
                return this.Inner.Invoke(second);
            }
        }
        [Serializable]
        internal sealed class ComposedStringFactoryFunc : FSharpFunc<string, FSharpFunc<string, string>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            [DebuggerNonUserCode]
            internal ComposedStringFactoryFunc(FSharpFunc<string, FSharpFunc<string, string>> outer) {
                this.Outer = outer;
            }

            /// <summary>
            /// Applying the first string fills the first %s and returns the function that takes the
            /// second.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string first) {
                FSharpFunc<string, string> inner = this.Outer.Invoke(first);
                return new ComposedStringFunc(inner);
            }
        }
        [Serializable]
        internal sealed class ValidatePasswordFunc : FSharpFunc<string, Tuple<bool, string>> {
            [DebuggerNonUserCode]
            internal ValidatePasswordFunc() { }

            public override Tuple<bool, string> Invoke(string pw) {
                // Only the length is tested. Null and empty strings pass, as does any string of
                // four or more characters. For "12" the length 2 is under 4, so the result is
                // false with a message.
                if ((System.String.IsNullOrEmpty(pw) ? false : (pw.Length < 4))) {
                    bool b = false;
                    FSharpFunc<string, FSharpFunc<string, string>> cont =
                        PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                        new PrintfFormat<FSharpFunc<string,FSharpFunc<string,string>>,Unit,string,string,Tuple<string,string>>("%sは数字4桁で%s入力してください。"));
                    // The first %s receives ExecPassStr and the second a newline. The message
                    // names that item, asks for it as four digits, and breaks the line before the
                    // final instruction.
                    return new Tuple<bool, string>(b, FSharpFunc<string, string>.InvokeFast<string>(
                            new ComposedStringFactoryFunc(cont), MELSALIN.Model.Environment.ExecPassStr, System.Environment.NewLine
                            ));
                }
                else {
                    // A passing entry pairs true with an empty message.
                    return new Tuple<bool, string>(true, "");
                }
            }
        }
    }
}
