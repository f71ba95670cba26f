/*
 * Exposes a panel's title, two labels with paired boolean subjects, a password, two save flags and
 * three commands. Pass, SaveToMem and SaveToSetting read shared refs but write through setter
 * functions, so a value reaches its ref only through those functions.
 */
using Microsoft.FSharp.Core;
using System;
using System.Windows.Input;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class BulletXVM : Core.ViewModelBase
    {
        internal string btnS;
        public string BtnTitle => btnS;

        internal string _oneS;
        public string OneS { get => _oneS; }

        internal string _allS;

        public string AllS { get => _allS; }

        internal Subject<bool> _asOneSub;

        public Subject<bool> AsOneSub { get => _asOneSub; }

        internal Subject<bool> _asAllSub;

        public Subject<bool> AsAllSub { get => _asAllSub; }

        internal FSharpFunc<bool, Unit> _setSaveToSetting;
        internal FSharpFunc<bool, Unit> _setSaveToMem;
        internal FSharpFunc<string, Unit> _setPass;

        internal FSharpRef<bool> _saveToSetting;
        internal FSharpRef<bool> _saveToMem;
        internal FSharpRef<string> _pass;

        /// <summary>
        /// The getter reads _pass while the setter calls _setPass, so a bound view sees a new value
        /// only after that function updates the ref.
        /// </summary>
        public string Pass
        {
            get => _pass.contents;
            set => _setPass.Invoke(value);
        }

        public bool SaveToMem
        {
            get => _saveToMem.contents;
            set => _setSaveToMem.Invoke(value);
        }

        public bool SaveToSetting
        {
            get => _saveToSetting.contents;
            set => _setSaveToSetting.Invoke(value);
        }

        internal ICommand _execCmd;
        public ICommand ExecuteCmd => _execCmd;

        /// <summary>
        /// Read from Environment on each access rather than stored in the instance.
        /// </summary>
        public string ExecPassStr
        {
            get
            {
               var execPass = Environment.ExecPassStr;
                return execPass;
            }
        }

        internal ICommand _oneCmd;
        public ICommand OneCmd => _oneCmd;

        internal ICommand _allCmd;
        public ICommand AllCmd => _allCmd;
    }
}
