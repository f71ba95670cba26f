/*
 * Holds the refine search form: display order, minimum investment range, perks and a keyword, each
 * kept in a subject. The constructor builds each button list with a builder that returns a subject
 * together with its buttons, and the returned subject replaces the field's initial one. _search
 * checks the input and pushes a SymbolRefineSearchResultVM. That view model is given the subjects
 * themselves, not their current values.
 */
using System;
using System.Windows.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using MELSALIN.Common;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class SymbolRefineSearchVM : Core.ViewModelBase
    {
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> dispOrderButtons = FSharpList<ModelCommonUtil.OPTBtnVM>.Empty;
        internal CommonUtil.Subject<int> _dispOrderSub = new CommonUtil.Subject<int>(0);

        internal FSharpList<ModelCommonUtil.OPTBtnVM> amountButtons = FSharpList<ModelCommonUtil.OPTBtnVM>.Empty;
        /// <summary>
        /// This (None, None) value is read in the constructor as the amount's starting value before
        /// the field is replaced.
        /// </summary>
        internal CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>> _amountTypeSub =
            new CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>>(Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, null));

        internal CommonUtil.Subject<int> _specialBeneSub = new CommonUtil.Subject<int>(0);
        internal FSharpList<ModelCommonUtil.OPTBtnVM> specialBeneButtons = FSharpList<ModelCommonUtil.OPTBtnVM>.Empty;
        internal CommonUtil.Subject<string> _keywordSub = new CommonUtil.Subject<string>("");

        internal ICommand _searchCmd;

        /// <summary>
        /// The refine search (絞り込み検索): the display order (one always chosen, the first at
        /// start), the minimum investment range and the perks (each tapped again to clear it, none
        /// at start) and a keyword; the search command opens the result screen.
        /// </summary>
        public SymbolRefineSearchVM()
        {
            postVMsg = new global::Trading.Orders.SymbolSearchParsers.PostRefineSearchMessage(this);
            // 0 and 1 the minimum investment ascending and descending, 2 the dividend yield (see
            // SymbolRefineSearchResultVM.getBody).
            var dispOrder = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("最低投資額が低い順"), 0),
                Tuple.Create(ChoiceSType.NewS("最低投資額が高い順"), 1),
                Tuple.Create(ChoiceSType.NewS("配当利回りが高い順"), 2) })), 0);
            _dispOrderSub = dispOrder.Item1;
            dispOrderButtons = dispOrder.Item2;
            // (lower, upper) of the minimum investment; a missing bound is open.
            var amount = ViewHelper.toChoiceBtnVMWithNone(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("5万円未満"), Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, FSharpOption<int>.Some(50000))),
                Tuple.Create(ChoiceSType.NewS("5万円～10万円"), Tuple.Create<FSharpOption<int>, FSharpOption<int>>(FSharpOption<int>.Some(50000), FSharpOption<int>.Some(100000))),
                Tuple.Create(ChoiceSType.NewS("10万円～30万円"), Tuple.Create<FSharpOption<int>, FSharpOption<int>>(FSharpOption<int>.Some(100000), FSharpOption<int>.Some(300000))),
                Tuple.Create(ChoiceSType.NewS("30万円以上"), Tuple.Create<FSharpOption<int>, FSharpOption<int>>(FSharpOption<int>.Some(300000), null)) }),
                _amountTypeSub.Value, _amountTypeSub.Value);
            // The builder read _amountTypeSub.Value before this line swapped in the returned
            // subject, so the starting value is the initializer's (None, None).
            _amountTypeSub = amount.Item1;
            amountButtons = amount.Item2;
            // HasYuutai: 1 with perks, 2 without, 0 no condition.
            var specialBene = ViewHelper.toChoiceBtnVMWithNone(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("あり"), 1),
                Tuple.Create(ChoiceSType.NewS("なし"), 2) }), 0, 0);
            // The starting value 0 is the no-condition value.
            _specialBeneSub = specialBene.Item1;
            specialBeneButtons = specialBene.Item2;
            _searchCmd = Core.VmUtil.toEverCmd(new global::Trading.Orders.SymbolSearchParsers.TriggerSearch { @this = this });
        }

        public CommonUtil.Subject<string> KeywordSub => _keywordSub;

        public ICommand SearchCmd => _searchCmd;

        /// <summary>
        /// Each read builds a new ObservableItems from the current button list.
        /// </summary>
        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> DispOrder =>
            new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(ListModule.ToArray(dispOrderButtons));
        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> Amount =>
            new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(ListModule.ToArray(amountButtons));
        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> SpecialBene =>
            new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(ListModule.ToArray(specialBeneButtons));

        internal void _search()
        {
            // A keyword alone is enough. Without one, an amount range or a perks choice is needed.
            // Example: an empty keyword with (None, None) and 0 shows the alert and pushes
            // nothing.
            if (string.IsNullOrEmpty(_keywordSub.Value))
            {
                bool noAmount = _amountTypeSub.Value.Item1 == null && _amountTypeSub.Value.Item2 == null;
                if (noAmount && _specialBeneSub.Value == 0)
                {
                    ViewInteraction.showAlertImmediate("投資金額、株主優待の\r\nどちらか１つは選択してください", "OK");
                    return;
                }
            }

            // The order, amount and perks subjects are passed as objects, so later changes to them
            // reach the result screen's next request. The keyword is passed as the string it holds
            // now.
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SymbolRefineSearchResultVM(_dispOrderSub, _amountTypeSub, _specialBeneSub, _keywordSub.Value)));
        }
    }
}
