/*
 * Backs a popup for saving a password: it holds the entered password and two flags, one for
 * keeping it forever and one for keeping it until the app closes, all seeded from the caller's
 * current mode. Change handlers on the two flags keep them exclusive, and setOther clears the
 * password once both are off. Close and complete are exposed as commands.
 */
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
    internal readonly CommonUtil.Subject<string> _passSub;
    public CommonUtil.Subject<string> PassSub => _passSub;
    
    internal readonly CommonUtil.Subject<bool> _everSub;
    public CommonUtil.Subject<bool> EverSub => _everSub;
    
    internal readonly CommonUtil.Subject<bool> _uAppCSub;
    public CommonUtil.Subject<bool> UntilAppCSub => _uAppCSub;

    /// <summary>
    /// Opens on the saved mode; the password box shows the password kept for that mode.
    /// </summary>
    public PassSaveVM(CommonUtil.Subject<FSharpOption<string>> tPassOptSub, CommonUtil.Subject<PassSaveMode> psModeSub)
    {
      // Picks the stored password for the current mode: PSEver reads the caller's subject,
      // PSUntilAppClose reads Environment.tradePassOpt, and any other mode yields no value.
      FSharpOption<string> saved = psModeSub.Value == PassSaveMode.PSEver ? tPassOptSub.Value
        : psModeSub.Value == PassSaveMode.PSUntilAppClose ? Environment.tradePassOpt : null;
      // An empty option is null here, so it maps to "", e.g. mode PSEver with no stored value
      // gives an empty box.
      _passSub = new CommonUtil.Subject<string>(saved == null ? "" : saved.Value);
      _everSub = new CommonUtil.Subject<bool>(psModeSub.Value == PassSaveMode.PSEver);
      _uAppCSub = new CommonUtil.Subject<bool>(psModeSub.Value == PassSaveMode.PSUntilAppClose);
      // Each option switches the other off when turned on.
      Microsoft.FSharp.Control.CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<bool>, bool>(new Trading.Orders.PasswordFlowClosures.SubscribeChanged(_everSub), new Trading.Orders.PasswordFlowClosures.UnsubscribeChanged(_everSub), new Trading.Orders.PasswordFlowClosures.HandlerFactory()), new Trading.Orders.PasswordFlowClosures.SetOtherFlag { @this = this, otherSub = _uAppCSub });
      Microsoft.FSharp.Control.CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<bool>, bool>(new Trading.Orders.PasswordFlowClosures.SubscribeChangedCopy(_uAppCSub), new Trading.Orders.PasswordFlowClosures.UnsubscribeChangedCopy(_uAppCSub), new Trading.Orders.PasswordFlowClosures.HandlerFactoryCopy()), new Trading.Orders.PasswordFlowClosures.SetOtherFlagCopy { @this = this, otherSub = _everSub });
      _closeCmd = VmUtil.toEverCmd(new Trading.Orders.PasswordFlowClosures.CloseWindow { @this = this });
      // The caller's subjects go only to the complete command; the constructor itself just reads
      // them.
      _complCmd = VmUtil.toEverCmd(new Trading.Orders.PasswordFlowClosures.SavePasswordAction { @this = this, tPassOptSub = tPassOptSub, psModeSub = psModeSub });
    }
    
    /// <summary>
    /// Turning one option on switches the other off. Turning it off while the other is also off
    /// clears the saved password.
    /// </summary>
    internal void setOther(CommonUtil.Subject<bool> otherSub, bool b)
    {
      // Switching a flag on never touches the password.
      if (b)
        otherSub.Value = false;
      
      else
        {
          // Both off means no save mode is left, so the box is emptied, e.g. unticking "ever"
          // while "until close" is already false.
          if (!otherSub.Value)
            _passSub.Value ="";

        }
    }
    
    /// <summary>
    /// Read from Environment on every get, not cached.
    /// </summary>
    public string ExecPassStr => Environment.ExecPassStr;

    readonly ICommand _closeCmd;
    public ICommand CloseCmd => _closeCmd;
    readonly ICommand _complCmd;
    public ICommand ComplCmd => _complCmd;
    internal void close()
    {
      // The message names this view model as sender, so the popup holding it is the one closed.
      GlobalDef.postVMsg(this, ViewMessage.VMClosePopup);
    }
  }
}
