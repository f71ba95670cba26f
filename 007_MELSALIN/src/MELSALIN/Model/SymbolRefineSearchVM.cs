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
        internal CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>> _amountTypeSub =
            new CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>>(Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, null));

        internal CommonUtil.Subject<int> _specialBeneSub = new CommonUtil.Subject<int>(0);
        internal FSharpList<ModelCommonUtil.OPTBtnVM> specialBeneButtons = FSharpList<ModelCommonUtil.OPTBtnVM>.Empty;
        internal CommonUtil.Subject<string> _keywordSub = new CommonUtil.Subject<string>("");

        internal ICommand _searchCmd;

        public CommonUtil.Subject<string> KeywordSub => _keywordSub;

        public ICommand SearchCmd => _searchCmd;

        /// <summary>
        /// Each read wraps the current list in a new ObservableItems, so reassigning the button
        /// list is seen only on the next read.
        /// </summary>
        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> DispOrder =>
            new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(ListModule.ToArray(dispOrderButtons));
        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> Amount =>
            new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(ListModule.ToArray(amountButtons));
        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> SpecialBene =>
            new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(ListModule.ToArray(specialBeneButtons));

        internal void _search()
        {
            // With a keyword present, the search proceeds even when no amount range or benefit is
            // picked.
            if (string.IsNullOrEmpty(_keywordSub.Value))
            {
                // Both bounds null means no amount range is chosen; a single open-ended bound
                // still counts as a choice.
                bool noAmount = _amountTypeSub.Value.Item1 == null && _amountTypeSub.Value.Item2 == null;
                // Zero on the benefit subject is treated as no benefit filter.
                if (noAmount && _specialBeneSub.Value == 0)
                {
                    ViewInteraction.showAlertImmediate("投資金額、株主優待の\r\nどちらか１つは選択してください", "OK");
                    return;
                }
            }

            // The subjects themselves are passed, not their values, so the result screen sees
            // later changes; the keyword alone is passed as a string and stays fixed.
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SymbolRefineSearchResultVM(_dispOrderSub, _amountTypeSub, _specialBeneSub, _keywordSub.Value)));
        }
    }
}
