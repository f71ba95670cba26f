/*
 * Builds a simple condition search from three button rows (minimum investment, change ratio,
 * shareholder perks) and turns the chosen buttons into a where clause and into display labels. For
 * each row, the constructor picks a start value from the label held by an outside subject.
 * toChoiceBtnVM2 then returns the row's current-choice subject and its button VMs. getWhere and
 * getCondStr read only those current-choice subjects. ExecCmd copies the current labels back to
 * the outside subjects through StoreSubs; CloseCmd does not, and instead hands the where clause to
 * the close callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows.Input;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Newtonsoft.Json;

using static MELSALIN.Model.JsonParseUtil;

using MELSALIN.Model.Core;
using MELSALIN.Model.CommonType;
using MELSALIN.Common;
using static MELSALIN.Model.Items;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Common.CommonUtil;


namespace MELSALIN.Model
{
    [Serializable]
    public partial class KantanConditionSearchVM : ViewModelBase
    {

        #region ---- ctor ------
        /// <summary>
        /// The condition form. execSearch says the form runs the search itself (shown over the
        /// results, with its own search and close buttons). The three subjects receive the labels of
        /// the chosen trading value, change ratio and perks; each button row starts at the choice
        /// whose label the subject holds, else at its first choice (no condition).
        /// </summary>
        public KantanConditionSearchVM(bool execSearch, Subject<string> tradVSub, Subject<string> changeRSub, Subject<string> stockHSub)
        {
            this.execSearch = execSearch;
            this.tradVSub = tradVSub;
            this.changeRSub = changeRSub;
            this.stockHSub = stockHSub;
            // postVMsg is built around this instance, so it is ready before any command runs.
            postVMsg = new global::Trading.Orders.SymbolSearchParsers.ConditionSearchMessagePoster(this);
            // onCloseF starts non-null, so CloseCmd can call it even if the OnCloseF setter is
            // never used; setting OnCloseF replaces it.
            onCloseF = new global::Trading.Orders.SymbolSearchParsers.NoOpStringHandler();
            // The switch starts false; ExecCmd sets it true and CloseCmd sets it false.
            _switch = new Subject<bool>(false);
            // (label, (lower, upper)) of the minimum investment; a missing bound is open.
            var tradVals = ListModule.OfArray(new[] {
                global::Trading.Orders.SymbolSearchParsers.BuildChoiceTuple("指定なし", "", ""),
                global::Trading.Orders.SymbolSearchParsers.BuildChoiceTuple("5万円未満", "", "50000"),
                global::Trading.Orders.SymbolSearchParsers.BuildChoiceTuple("5万円～10万円", "50000", "100000"),
                global::Trading.Orders.SymbolSearchParsers.BuildChoiceTuple("10万円～30万円", "100000", "300000"),
                global::Trading.Orders.SymbolSearchParsers.BuildChoiceTuple("30万円以上", "300000", "") });
            // initChoice matches on x.Item2, the label in (bounds, label), so the start choice is
            // found by its text. For example, if tradVSub holds "5万円～10万円", the row starts at the
            // 50000/100000 choice.
            var tradV = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(tradVals), initChoice(tradVals, x => x.Item2, tradVSub));
            // Item1 is the subject of the current choice that getWhere and getCondStr read; Item2
            // is the list of buttons that TradValBVMs exposes.
            _tradValSub = tradV.Item1;
            _tradValVms = tradV.Item2;
            // 1 the bargain flag, 2 the sudden-rise flag (see getWhere).
            var changeRs = ListModule.OfArray(new[] { intChoice(0, "指定なし"), intChoice(1, "割安"), intChoice(2, "急上昇") });
            var changeR = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(changeRs), initChoice(changeRs, x => x.Item2, changeRSub));
            _changeRatioSub = changeR.Item1;
            _crbvms = changeR.Item2;
            // 1 with perks, 2 without (see getWhere).
            var stockHs = ListModule.OfArray(new[] { intChoice(0, "指定なし"), intChoice(1, "あり"), intChoice(2, "なし") });
            var stockH = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(stockHs), initChoice(stockHs, x => x.Item2, stockHSub));
            _stockHoldSub = stockH.Item1;
            _shbvms = stockH.Item2;
        }

        /// <summary>
        /// The same label is used for both the button and the value, so initChoice can match on
        /// Item2's label as it does for the investment row.
        /// </summary>
        static Tuple<ChoiceSType, Tuple<int, string>> intChoice(int v, string label)
        {
            return Tuple.Create(ChoiceSType.NewS(label), Tuple.Create(v, label));
        }

        /// <summary>The value whose label labelSub holds, else the first one.</summary>
        static X initChoice<X>(FSharpList<Tuple<ChoiceSType, X>> choices, Func<X, string> labelOf, Subject<string> labelSub)
        {
            // The list is scanned in order, so if two choices share a label, the first one wins.
            foreach (var c in choices)
            {
                // This compares with string ==, which is ordinal and case-sensitive; a null
                // subject value matches no label here.
                if (labelOf(c.Item2) == labelSub.Value)
                    return c.Item2;
            }
            // If nothing matches, the first choice is used, which is the no-condition entry in
            // each list the constructor builds; Head needs a non-empty list, and all three lists
            // are non-empty.
            return choices.Head.Item2;
        }

        /// <summary>
        /// Activation needs no work here; the rows are fully set up in the constructor.
        /// </summary>
        public override void OnActivate()
        {
        }

        #endregion

        #region ---- public members ------
        /// <summary>
        /// ここを監視しよう
        /// </summary>
        public bool ExecSearch => execSearch;

        /// <summary>
        /// 取引代金のボタン
        /// </summary>
        public Items.ObservableItems<OPTBtnVM> TradValBVMs => new Items.ObservableItems<OPTBtnVM>(ListModule.ToArray(_tradValVms));

        /// <summary>
        /// 変化率のボタン
        /// </summary>
        public Items.ObservableItems<OPTBtnVM> ChangeRatioBVMs => new Items.ObservableItems<OPTBtnVM>(ListModule.ToArray(_crbvms));
        /// <summary>
        /// 株主優待のボタン
        /// </summary>
        public Items.ObservableItems<OPTBtnVM> StockHoldBVMs => new Items.ObservableItems<OPTBtnVM>(ListModule.ToArray(_shbvms));

        /// <summary>
        /// Each read of ExecCmd builds a new command object.
        /// </summary>
        public ICommand ExecCmd 
        {
            get
            {
                return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
                {
                    // The switch is set first, then the labels are stored, then execSearch is set,
                    // so by the time ExecSearch reads true the outside subjects already hold the
                    // chosen labels.
                    _switch.Value = true;
                    StoreSubs();
                    execSearch = true;
                }));
            }
        }
        public ICommand CloseCmd 
        {
            get
            {
                return VmUtil.toEverCmd(FuncConvert.FromAction(() =>
                {
                    // Closing does not call StoreSubs, so the outside subjects keep the labels
                    // from the last ExecCmd or from construction, even when the buttons have
                    // changed since.
                    _switch.Value = false;
                    execSearch = false;
                    if (onCloseF != null)
                    {
                        // The where clause is built at close time from the current button choices,
                        // which may be "" when every row is on its no-condition choice.
                        onCloseF.Invoke(getWhere());
                    }
                }));
            }
        }

        public Subject<bool> SwitchSub => _switch;

        /// <summary>
        /// The where clause is rebuilt on every read; it is not cached.
        /// </summary>
        public string GetWhere => getWhere();

        public Tuple<string, string, string> GetCondStr => getCondStr();

        public FSharpFunc<string, Unit> OnCloseF { set { onCloseF = value; } }
        #endregion

        #region ---- private members ------

        /// <summary>
        /// 取引代金のボタン
        /// </summary>
        internal Subject<string> tradVSub;
        /// <summary>
        /// 株主優待のボタン
        /// </summary>
        internal Subject<string> stockHSub;
        /// <summary>
        /// 検索も実行した
        /// </summary>
        bool execSearch;
        /// <summary>
        /// 変化率のボタン
        /// </summary>
        internal Subject<string> changeRSub;
        /// <summary>
        /// ViewMessageをポストするやつ
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        /// <summary>
        /// 閉じるやつ
        /// </summary>
        Subject<bool> _switch;
        /// <summary>
        /// This is the close callback; CloseCmd passes it the where clause.
        /// </summary>
        internal FSharpFunc<string, Unit> onCloseF;

        /// <summary>
        /// 取引代金のボタン
        /// </summary>
        FSharpList<OPTBtnVM> _tradValVms;
        /// <summary>
        /// 取引代金のボタン
        /// </summary>
        Subject<Tuple<Tuple<FSharpOption<string>, FSharpOption<string>>, string>> _tradValSub;

        /// <summary>
        /// 変化率のボタン
        /// </summary>
        FSharpList<OPTBtnVM> _crbvms;
        /// <summary>
        /// 変化率ボタンのリザルト
        /// </summary>
        Subject<Tuple<int, string>> _changeRatioSub;
        /// <summary>
        /// 株主優待のボタン
        /// </summary>
        Subject<Tuple<int, string>> _stockHoldSub;
        /// <summary>
        /// 株主優待のボタン
        /// </summary>
        FSharpList<OPTBtnVM> _shbvms;
        #endregion

        #region ---- privateな関数 ------
        /// <summary>
        /// Writes the labels of the current choices to the three condition subjects.
        /// </summary>
        internal void StoreSubs()
        {
            // The labels are written in the order investment, change ratio, perks, the same order
            // as getCondStr's tuple.
            Tuple<string, string, string> condStr = getCondStr();
            tradVSub.Value = condStr.Item1;
            changeRSub.Value = condStr.Item2;
            stockHSub.Value = condStr.Item3;
        }

        /// <summary>
        /// where文を作る。
        /// </summary>
        internal string getWhere()
        {
            string str1;
            // tradV is the (lower, upper) pair of options from the current investment choice; an
            // F# None option is null at runtime, which the checks below use.
            var tradV = _tradValSub.Value.Item1;
            // Both bounds give a half-open range. For example, 50000/100000 gives
            // "(EzTradableValue >= 50000 and EzTradableValue < 100000)", so 100000 itself falls
            // into the next choice.
            if (tradV.Item1 != null && tradV.Item2 != null)
            {
                str1 = PrintfModule.PrintFormatToStringThen(
                       new PrintfFormat<FSharpFunc<string,
                            FSharpFunc<string,string>>,
                            Unit,
                            string,
                            string,
                            Tuple<string,string>>("(EzTradableValue >= %s and EzTradableValue < %s)"))
                       .Invoke(tradV.Item1.Value).Invoke(tradV.Item2.Value);
            }
            else if (tradV.Item1 == null && tradV.Item2 != null)
            {
                // With only an upper bound, the clause is a single strict "<" test against that
                // bound.
                str1 = PrintfModule.PrintFormatToStringThen(
                       new PrintfFormat<FSharpFunc<string,string>,
                            Unit,
                            string,
                            string,
                            string>("(EzTradableValue < %s)"))
                       .Invoke(tradV.Item2.Value);
            }
            else if (tradV.Item1 != null && tradV.Item2 == null)
            {
                // With only a lower bound, the clause is a single ">=" test against that bound.
                str1 = PrintfModule.PrintFormatToStringThen(
                       new PrintfFormat<FSharpFunc<string,string>,
                            Unit,
                            string,
                            string,
                            string>("(EzTradableValue >= %s)"))
                       .Invoke(tradV.Item1.Value);
            }
            else
            {
                // With neither bound there is no clause; the "" is dropped by the join below.
                str1 = "";
            }
            // Code 1 selects the bargain flag and code 2 the sudden-rise flag; any other code,
            // including 0, adds nothing.
            var changeR = _changeRatioSub.Value.Item1;
            string str2;
            if (changeR == 1)
            {
                str2 = "BargainPriceFlag=true";
            }
            else if (changeR == 2)
            {
                str2 = "SuddenRiseFlag=true";
            }
            else
            {
                str2 = "";
            }
            // Code 1 requires perks and code 2 excludes them; any other code adds nothing.
            var stockHold = _stockHoldSub.Value.Item1;
            string str3;
            if (stockHold == 1)
            {
                str3 = "HasYuutai=true";
            }
            else if (stockHold == 2)
            {
                str3 = "HasYuutai=false";
            }
            else
            {
                str3 = "";
            }

            // Empty parts are filtered out before joining with " and ". For example, 50000/100000
            // with change 0 and perks 1 gives "(EzTradableValue >= 50000 and EzTradableValue <
            // 100000) and HasYuutai=true". If all three rows are on no condition, the result is
            // "".
            return string.Join(" and ",
                Microsoft.FSharp.Collections.SeqModule.Filter(FSharpFunc<string, bool>.FromConverter(s => s != ""),
                    Microsoft.FSharp.Core.Operators.CreateSequence(new List<string>(4) { str1, str2, str3 })));
        }

        /// <summary>
        /// 条件を文章で作る。取引代金、変化率、株主優待
        /// </summary>
        internal Tuple<string, string, string> getCondStr()
        {
            // These are the labels of the current choices, read live from the three choice
            // subjects.
            return new Tuple<string, string, string>(_tradValSub.Value.Item2,_changeRatioSub.Value.Item2,_stockHoldSub.Value.Item2);
        }
        #endregion
    }

}
