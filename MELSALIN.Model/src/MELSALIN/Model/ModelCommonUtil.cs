/*
 * Helpers for a trading model that compute tick-aligned prices across tick-size bands, drive
 * pick-list and time-pick dialogs as F# async workflows tied to observable subjects, repeat an
 * action while a press is held, build attribute strings, parse enum codes from strings, and create
 * toggle-button view models that stay in sync with subjects. Several properties read and write
 * Trading.Orders.ModelState directly, so values set through them are visible to any other code
 * using that state. The enum parsers log through Log.logF and fall back to a default value, while
 * tsInfosByGrp logs and rethrows. The async builders use Delay, so no work starts until the
 * returned async is run.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Collections.Generic;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using MELSALIN.Common;

    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// Finds the first band that fits the lower bound l and the first band that matches the
        /// upper bound u. If both are the same band, prices come from that band's UnitValue alone.
        /// Otherwise CollectPricesBetween concatenates the prices of every band index from lower to
        /// upper.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<decimal> pricesByRange(CommonType.TickSizeInfo[] tsInfos, decimal l, decimal u)
        {
            var lowerIndex = ArrayModule.TryFindIndex<CommonType.TickSizeInfo>(new ModelCommonUtil.LowerBoundFitPredicate(l), tsInfos);
            var upperIndex = ArrayModule.TryFindIndex<CommonType.TickSizeInfo>(new ModelCommonUtil.MatchUpperRange(u), tsInfos);
            if (lowerIndex != null && upperIndex != null)
            {
                var upper = upperIndex.Value;
                var lower = lowerIndex.Value;
                if (lower == upper)
                {
                    return ModelCommonUtil.luToPrices(tsInfos[lower].UnitValue, l, u);
                }
                // RangeInt32 with step 1 includes both ends, so lower=1 and upper=3 give [1;2;3].
                // If lower is greater than upper the list is empty and the result is an empty
                // sequence.
                var indices = SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(lower, 1, upper)));
                return SeqModule.Collect<int, System.Collections.Generic.IEnumerable<decimal>, decimal>(new ModelCommonUtil.CollectPricesBetween(tsInfos, l, u, upper, lower), indices);
            }
            // Reached when either bound matches no band. The format is applied to l and u on the
            // next line and then raises an exception whose message carries both values, so callers
            // get an exception, not an empty result.
            var fail = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<decimal, FSharpFunc<decimal, System.Collections.Generic.IEnumerable<decimal>>>, System.Collections.Generic.IEnumerable<decimal>>(new PrintfFormat<FSharpFunc<decimal, FSharpFunc<decimal, System.Collections.Generic.IEnumerable<decimal>>>, Unit, string, System.Collections.Generic.IEnumerable<decimal>, Tuple<decimal, decimal>>("failed to find tsInfo.l=%M,u=%M"));
            return FSharpFunc<decimal, decimal>.InvokeFast<System.Collections.Generic.IEnumerable<decimal>>(new ModelCommonUtil.ApplyRangeFailure(fail), l, u);
        }

        /// <summary>
        /// Any exception from the lookup, such as an unknown group key, is logged at LTERR with the
        /// group name and then rethrown with its stack trace kept.
        /// </summary>
        public static CommonType.TickSizeInfo[] tsInfosByGrp(string g)
        {
            try
            {
                return GlobalStatus._grpToTSInfosMap[g];
            }
            catch (Exception)
            {
                var info = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("tsInfosByGrp:unknown g=%s")).Invoke(g);
                Log.logF.Invoke(Log.LogType.LTERR, info);
                throw;
            }
        }

        /// <summary>
        /// Returns the position of the first pair whose second item matches v. It falls back to 0
        /// when nothing matches, and also when pairs is empty.
        /// </summary>
        public static int initInd<a, b>(System.Collections.Generic.IEnumerable<Tuple<a, b>> pairs, b v)
        {
            var index = SeqModule.TryFindIndex<Tuple<a, b>>(new ModelCommonUtil.MatchPairValue<a, b>(v), pairs);
            return index != null ? index.Value : 0;
        }

        /// <summary>
        /// Has no storage of its own: both accessors forward to ModelState.Names.
        /// </summary>
        public static string[] derivTabKeys
        {
            get
            {
                return Trading.Orders.ModelState.Names;
            }
            set
            {
                Trading.Orders.ModelState.Names = value;
            }
        }

        // <summary>
        // ファイル依存性
        // </summary>
        public static void writeTabs(string[] tabs) => LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Storage.IStorageMgr>(MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr))).WriteAsString("tabsSetting.txt", string.Join(",", tabs));

        /// <summary>
        /// Runs PickFromListAsync under gurdedFromContinuations. The async yields an option of the
        /// chosen name/value pair, initInt is the index shown first, and pickMsgF receives the
        /// PickSet that describes the pick.
        /// </summary>
        public static FSharpAsync<FSharpOption<Tuple<string, a>>> pick<a>(string title, System.Collections.Generic.IEnumerable<Tuple<string, a>> pairs, int initInt, FSharpFunc<PickSet, Unit> pickMsgF) => CommonUtil.gurdedFromContinuations<FSharpOption<Tuple<string, a>>, object>(new ModelCommonUtil.PickFromListAsync<a>(title, pairs, initInt, pickMsgF));

        /// <summary>
        /// Same search as initInd, but over an F# list and matching initV. The unit parameter lets
        /// it be evaluated on demand, and it returns 0 when there is no match.
        /// </summary>
        internal static int FindInitialIndex<a>(a initV, FSharpList<Tuple<string, a>> nameVs, Unit unitVar0)
        {
            var index = ListModule.TryFindIndex<Tuple<string, a>>(new ModelCommonUtil.MatchInitialValue<a>(initV), nameVs);
            return index != null ? index.Value : 0;
        }

        /// <summary>
        /// Builds a delayed async around PickDelayedAsync from initV, f, nameVs and pickMsgF, so
        /// nothing runs until the async is started.
        /// </summary>
        public static FSharpAsync<Unit> doPick<a, b>(a initV, FSharpFunc<Tuple<string, a>, Unit> f, FSharpList<Tuple<string, a>> nameVs, b nameF, FSharpFunc<PickSet, Unit> pickMsgF) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.PickDelayedAsync<a>(initV, f, nameVs, pickMsgF));

        /// <summary>
        /// Takes the current subject value's second item as the initial value. SubjectSetter writes
        /// a picked pair back into pickSub, and the result is a function that still waits for
        /// pickMsgF before it yields the pick async.
        /// </summary>
        public static FSharpFunc<FSharpFunc<PickSet, Unit>, FSharpAsync<Unit>> pickWithSub<a, b>(CommonUtil.Subject<Tuple<string, a>> pickSub, FSharpList<Tuple<string, a>> nameF, b pickMsgF)
        {
            var v = pickSub.Value.Item2;
            var x = new ModelCommonUtil.SubjectSetter<a>(pickSub);
            return new ModelCommonUtil.DoPickPartial<a, b>(nameF, pickMsgF, v, x);
        }

        /// <summary>
        /// nameVsF is invoked once here to pick the initial item by initIndF's index.
        /// ListModule.Item throws if that index is outside the list.
        /// </summary>
        public static Tuple<CommonUtil.Subject<Tuple<string, a>>, CommonUtil.Subject<string>, FSharpAsync<Unit>> updatablePickSub<a>(FSharpFunc<Unit, FSharpList<Tuple<string, a>>> nameVsF, FSharpFunc<Unit, int> initIndF, FSharpFunc<PickSet, Unit> pickMsgF)
        {
            var fSharpList = nameVsF.Invoke(null);
            var pickSub = new CommonUtil.Subject<Tuple<string, a>>(ListModule.Item<Tuple<string, a>>(initIndF.Invoke(null), fSharpList));
            // Returns three things: the pair subject, a subject of item names mapped from it
            // through PickItemName, and a delayed async. That async is given nameVsF itself, not
            // the list read above.
            return new Tuple<CommonUtil.Subject<Tuple<string, a>>, CommonUtil.Subject<string>, FSharpAsync<Unit>>(pickSub, CommonUtil.strongObToSub<string>(ObservableModule.Map<Tuple<string, a>, string>(new ModelCommonUtil.PickItemName<a>(), pickSub.AsObservable())).Item1, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.PickSetState<a>(nameVsF, pickMsgF, pickSub)));
        }

        /// <summary>
        /// Works like pick, but for a time given as an hhmm integer, and yields an option of int.
        /// </summary>
        public static FSharpAsync<FSharpOption<int>> pickTime(string title, int hhmm, FSharpFunc<PickTimeSet, Unit> pickMsgF) => CommonUtil.gurdedFromContinuations<FSharpOption<int>, object>(new ModelCommonUtil.PickTimeAsync(title, hhmm, pickMsgF));

        public static string hhmmToS(int v)
        {
            var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, string>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, string>>, Unit, string, string, Tuple<int, int>>("%02d:%02d"));
            // Splits hhmm into hours and minutes by integer division: 930 gives 9 and 30, printed
            // as "09:30" because both are zero-padded to two digits.
            return FSharpFunc<int, int>.InvokeFast<string>(new ModelCommonUtil.CurriedIntToStringWrapper(format), v / 100, v % 100);
        }

        /// <summary>
        /// Passes the action, interval, count and interval list to RepeatStartAsync inside a
        /// delayed async.
        /// </summary>
        internal static FSharpAsync<a> RepeatActionAsync<a>(Action f, int interval, int n, FSharpList<Tuple<int, int>> intervals) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<a>(new ModelCommonUtil.RepeatStartAsync<a>(f, interval, n, intervals));

        public static FSharpFunc<bool, Unit> tapWithLongPress(Action f, int duration, Tuple<int, int>[] intervals)
        {
            // This pressed flag and the cancellation source are shared by the async started below
            // and the function that is returned.
            var isPressed_mutable = new FSharpRef<bool>(false);
            var cts = new System.Threading.CancellationTokenSource();
            var tapLonPressAsy = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.LongPressDelayStep(f, duration, intervals, isPressed_mutable, cts));
            // StartImmediate runs the workflow on the calling thread up to its first asynchronous
            // wait. Its token comes from cts, so cancelling cts stops the workflow.
            FSharpAsync.StartImmediate(tapLonPressAsy, FSharpOption<System.Threading.CancellationToken>.Some(cts.Token));
            // The returned function takes the pressed state as a bool and shares the same flag and
            // cancellation source as the running workflow.
            return new ModelCommonUtil.LongPressCanceller(f, isPressed_mutable, cts);
        }

        // <summary>
        // テンキーサイズを格納したタプル (サイズ、(ロウ、カム))
        // </summary>
        public static Tuple<string, int, int> numNPadInfo
        {
            // Read-only view of ModelState.RangeSpec, returned as it is.
            get
            {
                return Trading.Orders.ModelState.RangeSpec;
            }
        }

        /// <summary>
        /// Folds over the same pair list twice: once to join the pairs into one string with
        /// AppendAttrPair, and once to build (string, int, int) entries. An empty list gives an
        /// empty string and no entries.
        /// </summary>
        public static ModelCommonUtil.AttrStr toAttrStr(FSharpList<Tuple<string, string>> ass)
        {
            var as_ = ListModule.Fold<Tuple<string, string>, System.Text.StringBuilder>(new ModelCommonUtil.AppendAttrPair(), new System.Text.StringBuilder(), ass).ToString();
            var attr = FSharpList<Tuple<string, int, int>>.Empty;
            // The fold state is a running int starting at 0 plus an entry list that grows by
            // prepending, so entries come out in reverse input order.
            attr = ListModule.Fold<Tuple<string, string>, Tuple<int, FSharpList<Tuple<string, int, int>>>>(new ModelCommonUtil.AccumulateAttrPair(), new Tuple<int, FSharpList<Tuple<string, int, int>>>(0, attr), ass).Item2;
            // Reversing the list puts the entries back in the same order as the input pairs.
            return new ModelCommonUtil.AttrStr(as_, ListModule.Reverse<Tuple<string, int, int>>(attr));
        }

        /// <summary>
        /// Any parsed integer is cast to SecT without a range check, so a number with no matching
        /// member still comes back without error. Only a parse exception leads to the logged
        /// fallback of Kabushiki.
        /// </summary>
        public static BaseDef.SecT sToSecT(string s)
        {
            BaseDef.SecT result;
            try
            {
                result = (BaseDef.SecT)LanguagePrimitives.ParseInt32(s);
            }
            catch (Exception ex)
            {
                // A non-Exception object thrown from other code arrives wrapped in
                // RuntimeWrappedException. It is unwrapped so the log shows the original error.
                var e = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception)((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
                var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("sToSecT:failed to convert to SecT.s=%s \r\n%s"));
                var info = FSharpFunc<string, string>.InvokeFast<string>(new ModelCommonUtil.CurriedStringMapper(format), s, e.ToString());
                Log.logF.Invoke(Log.LogType.LTERR, info);
                result = BaseDef.SecT.Kabushiki;
            }
            return result;
        }

        /// <summary>
        /// Same parse, log and fallback pattern as sToSecT, with a default of Tse.
        /// </summary>
        public static BaseDef.ExchangeCode sToEx(string s)
        {
            BaseDef.ExchangeCode result;
            try
            {
                result = (BaseDef.ExchangeCode)LanguagePrimitives.ParseInt32(s);
            }
            catch (Exception ex)
            {
                var e = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception)((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
                var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("sToEx:failed to convert to Ex.s=%s \r\n%s"));
                var info = FSharpFunc<string, string>.InvokeFast<string>(new ModelCommonUtil.ChainedStringMapperFactory(format), s, e.ToString());
                Log.logF.Invoke(Log.LogType.LTERR, info);
                result = BaseDef.ExchangeCode.Tse;
            }
            return result;
        }

        /// <summary>
        /// Same parse, log and fallback pattern as sToSecT, with a default of Genbutsu.
        /// </summary>
        public static BaseDef.Commodity sToCmdy(string s)
        {
            BaseDef.Commodity result;
            try
            {
                result = (BaseDef.Commodity)LanguagePrimitives.ParseInt32(s);
            }
            catch (Exception ex)
            {
                var e = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception)((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
                var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("sToCmdy:failed to convert to Cmdy.s=%s \r\n%s"));
                var info = FSharpFunc<string, string>.InvokeFast<string>(new ModelCommonUtil.CommodityErrorFormatter(format), s, e.ToString());
                Log.logF.Invoke(Log.LogType.LTERR, info);
                result = BaseDef.Commodity.Genbutsu;
            }
            return result;
        }

        /// <summary>
        /// sToSecT already handles parse errors, so this catch covers mainly the "SecurityType"
        /// lookup on KeyValues. On failure it logs the exception text and returns Kabushiki.
        /// </summary>
        public static BaseDef.SecT kvSecT(IKVOwner kvOwner)
        {
            BaseDef.SecT result;
            try
            {
                result = sToSecT(kvOwner.KeyValues["SecurityType"]);
            }
            catch (Exception ex)
            {
                var e = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? (Exception)((System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
                var v = e.ToString();
                Log.logF.Invoke(Log.LogType.LTERR, v);
                result = BaseDef.SecT.Kabushiki;
            }
            return result;
        }

        /// <summary>
        /// Creates a bool subject and a button view model whose toggle action flips that subject.
        /// OnCheckChangedHandler is then subscribed to the subject's changes so later values reach
        /// the view model.
        /// </summary>
        public static Tuple<CommonUtil.Subject<bool>, ModelCommonUtil.OPTBtnVM> checkBtn(string name, bool initV)
        {
            var cObv = new CommonUtil.Subject<bool>(initV);
            var optBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(name), new ModelCommonUtil.ToggleCheckState(cObv));
            var fSharpFunc = new ModelCommonUtil.OnCheckChangedHandler(cObv, optBtnVM);
            CommonExtensions.AddToObservable<bool>(RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new ModelCommonUtil.CheckAddHandler(cObv), new ModelCommonUtil.CheckRemoveHandler(cObv), new ModelCommonUtil.BoolHandlerFactory()), fSharpFunc);
            // On is set from the subject's current value, so the view model starts with the
            // initial state whether or not the subscription reports the existing value.
            optBtnVM.On = cObv.Value;
            return new Tuple<CommonUtil.Subject<bool>, ModelCommonUtil.OPTBtnVM>(cObv, optBtnVM);
        }

        /// <summary>
        /// Like checkBtn, but the subject holds the payload v together with the flag. The toggle
        /// and sync handlers read and write only the flag in Item2.
        /// </summary>
        public static Tuple<CommonUtil.Subject<Tuple<a, bool>>, ModelCommonUtil.OPTBtnVM> checkBtn2<a>(string name, a v, bool initV)
        {
            var subject = new CommonUtil.Subject<Tuple<a, bool>>(new Tuple<a, bool>(v, initV));
            var optBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(name), new ModelCommonUtil.ToggleCheckedTuple<a>(subject));
            var fSharpFunc = new ModelCommonUtil.SyncOnFlag<a>(subject, optBtnVM);
            CommonExtensions.AddToObservable<Tuple<a, bool>>(RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<a, bool>>, Tuple<a, bool>>(new ModelCommonUtil.SubscribeFlagChanged<a>(subject), new ModelCommonUtil.TupleRemoveHandler<a>(subject), new ModelCommonUtil.FlagHandlerFactory<a>()), fSharpFunc);
            optBtnVM.On = subject.Value.Item2;
            return new Tuple<CommonUtil.Subject<Tuple<a, bool>>, ModelCommonUtil.OPTBtnVM>(subject, optBtnVM);
        }

        /// <summary>
        /// Like checkBtn2, except that toggling goes through checkF. checkF receives the new flag
        /// together with a unit callback, through ToggleAndCheck.
        /// </summary>
        public static Tuple<CommonUtil.Subject<Tuple<a, bool>>, ModelCommonUtil.OPTBtnVM> checkBtn3<a>(string name, a v, FSharpFunc<Tuple<bool, FSharpFunc<Unit, Unit>>, Unit> checkF, bool initV)
        {
            var cObv = new CommonUtil.Subject<Tuple<a, bool>>(new Tuple<a, bool>(v, initV));
            var optBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(name), new ModelCommonUtil.ToggleAndCheck<a>(checkF, cObv));
            var fSharpFunc = new ModelCommonUtil.SyncOnTupleFlag<a>(cObv, optBtnVM);
            CommonExtensions.AddToObservable<Tuple<a, bool>>(RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<a, bool>>, Tuple<a, bool>>(new ModelCommonUtil.SubscribeTupleChanged<a>(cObv), new ModelCommonUtil.TupleCheckRemove<a>(cObv), new ModelCommonUtil.TupleCheckFactory<a>()), fSharpFunc);
            optBtnVM.On = cObv.Value.Item2;
            return new Tuple<CommonUtil.Subject<Tuple<a, bool>>, ModelCommonUtil.OPTBtnVM>(cObv, optBtnVM);
        }

	// 外部から設定可能
        public static string sSairyo
        {
            // Both accessors forward to ModelState.DefaultText, so a value set here is what
            // ModelState holds.
            get
            {
                return Trading.Orders.ModelState.DefaultText;
            }
            set
            {
                Trading.Orders.ModelState.DefaultText = value;
            }
        }
    }
}
