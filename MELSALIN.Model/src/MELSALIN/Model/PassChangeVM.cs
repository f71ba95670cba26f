/*
 * View model for changing a password. Its three string subjects hold the current, new and
 * confirmation entries. The curPass subject passed in holds the known password, or None. The
 * command properties build a new command on each read. PassChangeCmd runs checkPass, which shows
 * an alert at the first failed check and otherwise starts the set-password flow with this
 * instance. SendResetURLCmd starts the reset-request flow.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using static MELSALIN.Model.JsonRenderUtil;
using static MELSALIN.Model.ViewInteraction;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace MELSALIN.Model
{
  [System.Serializable]
  public class PassChangeVM: ViewModelBase
  {
    
    readonly CommonUtil.Subject<FSharpOption<string>> curPass;
    readonly CommonUtil.Subject<string> _curPassSub; 
    public CommonUtil.Subject<string> CurPassSub => _curPassSub;
    readonly CommonUtil.Subject<string> _newPassSub;
    public CommonUtil.Subject<string> NewPassSub => _newPassSub;
    readonly CommonUtil.Subject<string> _newChkPassSub;
    public CommonUtil.Subject<string> NewChkPassSub => _newChkPassSub;

    public PassChangeVM(CommonUtil.Subject<FSharpOption<string>> curPass)
    {
      this.curPass = curPass;
      _curPassSub = new CommonUtil.Subject<string>("");
      _newPassSub = new CommonUtil.Subject<string>("");
      _newChkPassSub = new CommonUtil.Subject<string>("");
    }
    
    public ICommand PassChangeCmd => VmUtil.toEverCmd(
      _ => checkPass()
      );
    
    public ICommand SendResetURLCmd => VmUtil.toEverCmd(
      _ =>sendReset()
    );
    
    /// <summary>
    /// Delay wraps the closure so the request only runs once started. StartImmediate then runs it
    /// on the calling thread until its first asynchronous wait, with the default cancellation
    /// token.
    /// </summary>
    internal void sendReset()
    {
      var asyncProc =
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new Trading.Orders.PasswordFlowClosures.ResetPasswordRequest());
      
      FSharpAsync.StartImmediate(asyncProc, null);
    }

    /// <summary>
    /// Builds a JSON object with one field, TradePassword, set to the new password text as it is
    /// now.
    /// </summary>
    internal string getBody()
    {
      var bodyList = new List<Tuple<string, JRVal>>();
      bodyList.Add(new Tuple<string, JRVal>("TradePassword", JRVal.NewJRStr(this._newPassSub.Value)));

      var body = renderJson(JRVal.NewJRObj(ListModule.OfSeq(bodyList)));
      return body;
    }
    
    void changePass()
    {
      var asyncProc = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        new Trading.Orders.PasswordFlowClosures.SetPasswordRequest { @this = this });
      
      FSharpAsync.StartImmediate(asyncProc, null);
    }
    internal void checkPass()
    {
      // None is null for an F# option, so if no current password is known the check stops without
      // an alert.
      if (this.curPass.Value == null) return;
      
      var cp = this.curPass.Value.Value;
      
      // Checks run in this order: the entered current password must match, the new one must differ
      // from it, and the confirmation must match the new one.
      if (!string.Equals(cp, this._curPassSub.Value))
        {
          showAlertImmediate(@"現在のパスワードが違う", "OK");
          return;
        }
      
      if (string.Equals(cp, this._newPassSub.Value))
        {
          showAlertImmediate(@"現在と変わっていない", "OK");
          return;
        }
      
      if (string.Equals(this._newPassSub.Value, this._newChkPassSub.Value))
        {
          changePass();
          return;
        }
      showAlertImmediate(@"確認と違う", "OK");
      return;
    }

  }
}
