namespace MELSALIN.Model
{
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using MELSALIN.Model.Core;
  using System.Windows.Input;
  using MELSALIN.Common;
  using W = System.Windows;
  
  [System.Serializable]  
  public class PassSaveVM: ViewModelBase
  {
    readonly CommonUtil.Subject<string> _passSub;
    public CommonUtil.Subject<string> PassSub => _passSub;
    
    readonly CommonUtil.Subject<bool> _everSub;
    public CommonUtil.Subject<bool> EverSub => _everSub;
    
    readonly CommonUtil.Subject<bool> _uAppCSub;
    public CommonUtil.Subject<bool> UntilAppCSub => _uAppCSub;
    
    /// <summary>
    /// Turning one option on switches the other off. Turning it off while the other is also off
    /// clears the saved password.
    /// </summary>
    void setOther(CommonUtil.Subject<bool> otherSub, bool b)
    {
      if (b)
        otherSub.Value = false;
      
      else
        {
          if (!otherSub.Value)
            _passSub.Value ="";

        }
    }
    
    public string ExecPassStr => Environment.ExecPassStr;

    readonly ICommand _closeCmd;
    public ICommand CloseCmd => _closeCmd;
    readonly ICommand _complCmd;
    public ICommand ComplCmd => _complCmd;
    void close()
    {
      GlobalDef.postVMsg(this, ViewMessage.VMClosePopup);
    }
  }
}
