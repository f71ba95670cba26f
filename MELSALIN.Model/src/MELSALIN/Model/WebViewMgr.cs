/*
 * Looks up the web view parameters for a capacity target and builds popup messages that show a
 * WebViewVM. The _moveToDict property reads and writes the table held in
 * Trading.Orders.WebViewHelpers, so toShowWebViewMsg searches whatever was last assigned there.
 */
namespace MELSALIN.Model {
  using System;
  using System.Collections.Generic;

  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using MELSALIN.Common;

  using CapaMoveToTpl = System.Tuple<MELSALIN.Common.CommonUtil.CapaMoveTo, MELSALIN.Common.CommonUtil.IWebViewParam>;
  
  public static class WebViewMgr {
    public static IEnumerable<CapaMoveToTpl> _moveToDict {
      get { return Trading.Orders.WebViewHelpers.CapacityToWebViewMap; }
      set { Trading.Orders.WebViewHelpers.CapacityToWebViewMap = value; }
    }



    public static ViewMessage toShowWebViewMsg(CommonUtil.CapaMoveTo moveTo) {
      // SeqModule.Find returns the first tuple whose target equals moveTo and throws
      // KeyNotFoundException when none matches, so every target passed in must be present in the
      // table.
      var webViewParam = SeqModule.Find(FSharpFunc<CapaMoveToTpl, bool>.FromConverter(a => a.Item1.Equals(moveTo)), _moveToDict).Item2;
      var wvvm = new WebViewVM(webViewParam, null);
      return ViewMessage.NewVMShowAsPopup(wvvm);
    }

    /// <summary>
    /// Opens the web view set in Environment.webShinaShinaParam as a popup through postVMsg;
    /// does nothing when no page is set.
    /// </summary>
    public static void showShinaShina(FSharpFunc<ViewMessage, Unit> postVMsg) {
      var param = Environment.webShinaShinaParam;
      if (param != null)
        postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new WebViewVM(param.Value, null)));
    }
  }
}
