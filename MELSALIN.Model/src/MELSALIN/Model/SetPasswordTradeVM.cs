/*
 * Backs the trade password prompt. Two text subjects hold the new password and its confirmation,
 * and a third holds the name used in every alert. SetPasswordCmd runs req through a handler. req
 * checks for blank fields, then for a match, then runs the environment validator, then the digits
 * pattern. Only when all of these pass does it render a JSON body and start the request. tSrc
 * comes from whoever opened the prompt and is kept on the instance with postVMsg.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using DateTime = System.DateTime;
using static MELSALIN.Model.JsonRenderUtil;
using Newtonsoft.Json;
using static MELSALIN.Model.ViewInteraction;

using MELSALIN.Common;
using  MELSALIN.Model.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
  [System.Serializable]
  public class SetPasswordTradeVM:ViewModelBase
  {
    readonly CommonUtil.Subject<string> _newPassSub;
    public CommonUtil.Subject<string> NewPassSub => _newPassSub;
    readonly CommonUtil.Subject<string> _newChkPassSub;
    public CommonUtil.Subject<string> NewChkPassSub => _newChkPassSub;
    internal readonly CommonUtil.Subject<string> _passName;
    public CommonUtil.Subject<string> PassNameSub => _passName;

    /// <summary>
    /// Each read of the property builds a new command around a new handler that holds this
    /// instance.
    /// </summary>
    public System.Windows.Input.ICommand SetPasswordCmd => VmUtil.toEverCmd(
      new Trading.Orders.PasswordFlowClosures.SetPasswordReqHandler { @this = this }
    );

    internal TaskCompletionSource<int> tSrc;
    internal FSharpFunc<ViewMessage, Unit> postVMsg;

    /// <summary>The trade password prompt; tSrc completes once the new password is set.</summary>
    public SetPasswordTradeVM(TaskCompletionSource<int> tSrc)
    {
      this._newPassSub = new CommonUtil.Subject<string>("");
      this._newChkPassSub = new CommonUtil.Subject<string>("");
      // The name starts as Environment.ExecPassStr and is placed at the front of every alert text
      // in req.
      this._passName = new CommonUtil.Subject<string>(Environment.ExecPassStr);
      this.tSrc = tSrc;
      this.postVMsg = new Trading.Orders.PasswordFlowClosures.SetPasswordPostMessage(this);
    }
    
    /// <summary>
    /// Each check that fails shows one alert and returns, so the user sees only the first problem
    /// found.
    /// </summary>
    internal void req()
    {
      

      // The empty checks come before the match check, so a blank confirmation gets its own
      // message.
      if (string.IsNullOrEmpty(this._newPassSub.Value))
      {
        showAlertImmediate(
          $@"{_passName.Value}が未入力です",
          "OK");
        return;
      }
      if (string.IsNullOrEmpty(this._newChkPassSub.Value))
      {
        showAlertImmediate(
          $@"{_passName.Value}（確認）が未入力です",
          "OK");
        return;
      }
      // String.Equals on two strings is ordinal and case-sensitive.
      if (!this._newPassSub.Value.Equals(this._newChkPassSub.Value))
      {
        showAlertImmediate(
          $@"{_passName.Value}が不一致です",
          "OK");
        return;
      }

      // The environment validator runs first. Its Item2 text is shown when Item1 is false.
      var res = Environment.savePwValidateF.Invoke(this._newPassSub.Value); 
      if (res.Item1)
      {
        // This pattern allows zero to four digits, so "12" passes, even though the alert asks for
        // four digits.
        var b = new Regex("^[0-9]{0,4}$").IsMatch(this._newPassSub.Value);
        var chk = new Regex("^[0-9]{0,4}$").IsMatch(this._newChkPassSub.Value);
        
        // Both texts must pass the pattern to send. If either fails, the digits alert is shown.
        if (b && chk)
        {
          // The body holds only the new password, under the TradePassword key. The confirmation is
          // not sent.
          var body = renderJson(JRVal.NewJRObj(ListModule.OfSeq(new[] { new Tuple<string, JRVal>("TradePassword", JRVal.NewJRStr(this._newPassSub.Value)) })));
          var asyncProc = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Trading.Orders.PasswordFlowClosures.SetPasswordRequestWithBody { @this = this, body = body });
          // StartImmediate begins the request on the current thread, and req returns without
          // waiting for it to finish.
          FSharpAsync.StartImmediate(asyncProc, null);
          return;
        }
        showAlertImmediate(
          $@"{_passName.Value}は数字4桁で入力してください",
          "OK");
        return;
      }
      
      // showAlert returns an async that has to be started. It is started here and not awaited.
      var asyncA = showAlert(res.Item2, "OK");
      FSharpAsync.StartImmediate(asyncA, null);
      
    }
  }
}
