/*
 * Holds two titled lists of check items and cancel and register commands for a two-part filter
 * popup. Every field is readonly and is set outside this part of the class; the list properties
 * only convert the stored F# lists for the view.
 */
using Microsoft.FSharp.Collections;
using System;
using System.Windows.Input;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class DerivSymbolFilterSettingVM : ViewModelBase
    {
        internal readonly string sndTitle;
        internal readonly string fstTitle;
        internal readonly FSharpList<CheckItem> _vmVsFst;
        internal readonly FSharpList<CheckItem> _vmVsSnd;
        internal readonly ICommand _cancelCmd;
        internal readonly ICommand _registCmd;
        public ICommand CancelCmd => _cancelCmd; public ICommand RegistCmd => _registCmd;
        public string FstTitle => fstTitle; public string SndTitle => sndTitle;
        /// <summary>
        /// Each read copies the F# list into an array and wraps it in a new ObservableItems, so two
        /// reads never return the same instance.
        /// </summary>
        public Items.ObservableItems<CheckItem> FstVM => new Items.ObservableItems<CheckItem>(ListModule.ToArray(_vmVsFst));
        public Items.ObservableItems<CheckItem> SndVM => new Items.ObservableItems<CheckItem>(ListModule.ToArray(_vmVsSnd));
    }
}
