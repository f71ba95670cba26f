using Microsoft.FSharp.Collections;
using System;
using System.Windows.Input;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// Holds two titled check lists for the derivative filter popup, with cancel and register
    /// commands.
    /// </summary>
    [Serializable]
    public class DerivSymbolFilterSettingVM : ViewModelBase
    {
        internal readonly string sndTitle;
        internal readonly string fstTitle;
        internal readonly FSharpList<CheckItem> _vmVsFst;
        internal readonly FSharpList<CheckItem> _vmVsSnd;
        internal readonly ICommand _cancelCmd;
        internal readonly ICommand _registCmd;
        /// <summary>
        /// Each list is a single choice among (label, value) pairs, starting at its init value.
        /// Cancel closes the popup; register closes it and hands the two chosen values to registF.
        /// </summary>
        public DerivSymbolFilterSettingVM(FSharpList<Tuple<string, int>> vsFst, int initFst, string fstTitle, FSharpList<Tuple<string, int>> vsSnd, int initSnd, string sndTitle, Microsoft.FSharp.Core.FSharpFunc<Tuple<int, int>, Microsoft.FSharp.Core.Unit> registF)
        {
            this.fstTitle = fstTitle;
            this.sndTitle = sndTitle;
            var fst = DSViewHelper.toChoiceItemVM(ListModule.Map(Microsoft.FSharp.Core.FuncConvert.FromFunc<Tuple<string, int>, Tuple<ChoiceSType, int>>(v => Tuple.Create(ChoiceSType.NewS(v.Item1), v.Item2)), vsFst), initFst);
            var snd = DSViewHelper.toChoiceItemVM(ListModule.Map(Microsoft.FSharp.Core.FuncConvert.FromFunc<Tuple<string, int>, Tuple<ChoiceSType, int>>(v => Tuple.Create(ChoiceSType.NewS(v.Item1), v.Item2)), vsSnd), initSnd);
            _vmVsFst = fst.Item2;
            _vmVsSnd = snd.Item2;
            _cancelCmd = VmUtil.toEverCmd(Microsoft.FSharp.Core.FuncConvert.FromAction<object>(_ => GlobalDef.postVMsg(this, ViewMessage.VMClosePopup)));
            _registCmd = VmUtil.toEverCmd(Microsoft.FSharp.Core.FuncConvert.FromAction<object>(_ =>
            {
                GlobalDef.postVMsg(this, ViewMessage.VMClosePopup);
                registF.Invoke(Tuple.Create(fst.Item1.Value, snd.Item1.Value));
            }));
        }

        public ICommand CancelCmd => _cancelCmd; public ICommand RegistCmd => _registCmd;
        public string FstTitle => fstTitle; public string SndTitle => sndTitle;
        /// <summary>
        /// A new ObservableItems wrapper is built from a fresh array copy of the list on every
        /// read, so bindings never share one instance.
        /// </summary>
        public Items.ObservableItems<CheckItem> FstVM => new Items.ObservableItems<CheckItem>(ListModule.ToArray(_vmVsFst));
        public Items.ObservableItems<CheckItem> SndVM => new Items.ObservableItems<CheckItem>(ListModule.ToArray(_vmVsSnd));
    }
}
