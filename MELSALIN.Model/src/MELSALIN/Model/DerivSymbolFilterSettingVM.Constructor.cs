using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model.Core;

// The constructor DerivSymbolFilterSettingVM's callers (OPSymbolSelectorVM, RVM) use.
// It rests on DSViewHelper.
namespace MELSALIN.Model
{
    public partial class DerivSymbolFilterSettingVM
    {
        /// <summary>
        /// Each list is a single choice among (label, value) pairs, starting at its init value.
        /// Cancel closes the popup; register closes it and hands the two chosen values to registF.
        /// </summary>
        public DerivSymbolFilterSettingVM(FSharpList<Tuple<string, int>> vsFst, int initFst, string fstTitle, FSharpList<Tuple<string, int>> vsSnd, int initSnd, string sndTitle, FSharpFunc<Tuple<int, int>, Unit> registF)
        {
            this.fstTitle = fstTitle;
            this.sndTitle = sndTitle;
            var fst = DSViewHelper.toChoiceItemVM(ListModule.Map(FuncConvert.FromFunc<Tuple<string, int>, Tuple<ChoiceSType, int>>(v => Tuple.Create(ChoiceSType.NewS(v.Item1), v.Item2)), vsFst), initFst);
            var snd = DSViewHelper.toChoiceItemVM(ListModule.Map(FuncConvert.FromFunc<Tuple<string, int>, Tuple<ChoiceSType, int>>(v => Tuple.Create(ChoiceSType.NewS(v.Item1), v.Item2)), vsSnd), initSnd);
            _vmVsFst = fst.Item2;
            _vmVsSnd = snd.Item2;
            _cancelCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => GlobalDef.postVMsg(this, ViewMessage.VMClosePopup)));
            _registCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ =>
            {
                GlobalDef.postVMsg(this, ViewMessage.VMClosePopup);
                registF.Invoke(Tuple.Create(fst.Item1.Value, snd.Item1.Value));
            }));
        }
    }
}
