using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// View model for the position-organize dialog; it only exposes state held in refs and setter
    /// functions supplied from outside, so every write goes through the matching _set function
    /// rather than the ref.
    /// </summary>
    [Serializable]
    public class PositionOrganizeVM : MELSALIN.Model.Core.ViewModelBase
    {
        internal string unitS;

        internal decimal maxQty;

        internal ModelCommonUtil.NumBoxVM nBox;

        internal SettingUtil.MenuItem _seleItem;

        internal FSharpFunc<bool, Unit> _setSaveToSetting;

        internal FSharpFunc<bool, Unit> _setSaveToMem;

        internal FSharpFunc<string, Unit> _setPass;

        internal FSharpRef<bool> _saveToSetting;

        internal FSharpRef<bool> _saveToMem;

        internal FSharpRef<string> _pass;

        internal System.Windows.Input.ICommand _execCmd;

        public decimal MaxQty {
            get { 
                return maxQty;
            }
        }
        
        public string QtyUnitS {
            get {
                return unitS;
            }
        }
        
        public ModelCommonUtil.NumBoxVM NumBoxVM {
            get {
                return nBox;
            }
        }
        
        public SettingUtil.MenuItem CPosTSeleItem {
            get {
                return _seleItem;
            }
        }
        
        /// <summary>
        /// Reads come straight from the shared ref while writes go through _setPass, so the
        /// displayed value changes only when that function updates the ref.
        /// </summary>
        public string Pass {
            get {
                return _pass.contents;
            }
            set {                
                _setPass.Invoke(value);
            }
        }
        
        /// <summary>
        /// Same split as Pass: the getter reads _saveToMem and the setter defers to _setSaveToMem.
        /// </summary>
        public bool SaveToMem {
            get {
                return _saveToMem.contents;
            }
            set {                
                _setSaveToMem.Invoke(value);
            }
        }
        
        /// <summary>
        /// Same split as Pass: the getter reads _saveToSetting and the setter defers to
        /// _setSaveToSetting.
        /// </summary>
        public bool SaveToSetting {
            get {
                return _saveToSetting.contents;
            }
            set {                
                _setSaveToSetting.Invoke(value);
            }
        }

        public System.Windows.Input.ICommand ExecuteCmd {
            get {
                return _execCmd;
            }
        }
        
        public string BtnTitle {
            get {
                return "建玉整理";
            }
        }
        
        public string ExecPassStr {
            get {
                return Environment.ExecPassStr;
            }
        }
    }
}
