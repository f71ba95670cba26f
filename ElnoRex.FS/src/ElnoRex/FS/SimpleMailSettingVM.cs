using System;
using MELSALIN.Model;

// Used by SettingUtil.ShowSimpleMailSettingPopup and SimpleMailSettingPageView.
namespace ElnoRex.FS
{
    /// <summary>
    /// The mail notice settings of the simple menu: the full mail settings over all mail types,
    /// shown as two tabs, the genbutsu list (GVM) and the other list (OVM).
    /// </summary>
    [Serializable]
    public class SimpleMailSettingVM : MailSettingVM
    {
        public SimpleMailSettingVM() : base(null)
        {
        }

        public ModelCommonUtil.OPTBtnVM GVM => this.FirstButtonVm;

        public ModelCommonUtil.OPTBtnVM OVM => this.ThirdButtonVm;
    }
}
