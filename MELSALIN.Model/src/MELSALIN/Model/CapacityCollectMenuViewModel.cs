/*
 * A menu screen model with two entries, each raising ViewEvent with a navigation push of a new
 * screen model. Asset opens an AssetViewModel, and Capacity opens a CapacityViewModel built from
 * Environment.capacityParam.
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
  public class CapacityCollectMenuViewModel : MELSALIN.Model.Core.ViewModelBase {
    internal FSharpEvent<MELSALIN.Model.ViewMessage> _viewEvt;
    internal int initFlag;
    /// <summary>
    /// Handlers are added to and removed from _viewEvt's published event; both accessors fail with
    /// FailInit while initFlag is below 1.
    /// </summary>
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
    public void Asset() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new AssetViewModel()));
    }
    public void Capacity() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      // Environment.capacityParam is read when Capacity is called, not when the menu is built.
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new CapacityViewModel(Environment.capacityParam)));
    }
    /// <summary>
    /// Factory that ignores the optional JSON and returns a fresh menu.
    /// </summary>
    public static MELSALIN.Model.Core.ViewModelBase New(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) {
      return new CapacityCollectMenuViewModel();
    }
  }
}
