/*
 * A menu screen model whose four entries each raise ViewEvent with a navigation push. They open
 * the order list, an order detail, the position list, and a position detail list built around the
 * held kvOwner. Every instance member throws through FailInit while initFlag is below 1, and New
 * ignores its JSON argument.
 */
namespace MELSALIN.Model
{
  using JP = Newtonsoft.Json.Linq.Extensions;
  using SW = System.Windows;
  using TOption = Microsoft.FSharp.Core.FSharpOption<System.DateTime>;
  using System;
  using Newtonsoft.Json.Linq;
  using Newtonsoft.Json;
  using static MELSALIN.Model.ModelCommonUtil;
  using static MELSALIN.Model.Core.VmUtil;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Quotations;
  using Microsoft.FSharp.Linq;
  using MELSALIN.Common;
  using static MELSALIN.Common.CommonUtil;
  [Serializable]
  public class OrderPositionCollectMenuViewModel : MELSALIN.Model.Core.ViewModelBase {
    internal FSharpEvent<MELSALIN.Model.ViewMessage> _viewEvt;
    /// <summary>
    /// Row key-values handed to PositionDetailListViewModel, read at the moment
    /// ShowPositionDetailList runs.
    /// </summary>
    internal MELSALIN.Model.KVOwner kvOwner;
    internal int initFlag;
    public event FSharpHandler<MELSALIN.Model.ViewMessage> ViewEvent {
      add {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        _viewEvt.Publish.AddHandler(value);
      }
      remove {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        _viewEvt.Publish.RemoveHandler(value);
      }
    }
    public void ShowOrderList() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new OrderListViewModel()));
    }
    public void ShowOrderDetail() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      // The order detail screen is opened with the fixed arguments 1, "", "", "", 1, 1 rather than
      // with data from any row.
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new OrderDetailViewModel(1, "", "", "", 1, 1)));
    }
    public void ShowPositionList() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new PositionListViewModel()));
    }
    public void ShowPositionDetailList() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new PositionDetailListViewModel(kvOwner)));
    }
    /// <summary>
    /// Factory that ignores jtOpt and returns a fresh menu.
    /// </summary>
    public static MELSALIN.Model.Core.ViewModelBase New(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) {
      return new OrderPositionCollectMenuViewModel();
    }
  }
}
