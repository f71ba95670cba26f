/*
 * A menu screen model that opens each perk screen directly by raising ViewEvent with a navigation
 * push. It opens the keyword search, the condition search, a results screen with all-empty
 * parameters, and a detail screen for one fixed stock ticket. Every instance member throws through
 * FailInit while initFlag is below 1.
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
  public class SpecialBenefitCollectMenuViewModel : MELSALIN.Model.Core.ViewModelBase {
    internal FSharpEvent<MELSALIN.Model.ViewMessage> _viewEvt;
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
    public void SpecialBenefit() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new SpecialBenefitViewModel()));
    }
    public void SpecialBenefitCondition() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      // Constructing the condition model starts its benefit request immediately.
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new SpecialBenefitConditionViewModel()));
    }
    public void SpecialBenefitResult() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      // All seven request fields are empty strings, the same blank request the condition screen
      // sends for its sub-category list.
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new SpecialBenefitResultViewModel(new SpecialBenefitUtil.StockHolderReqParam("", "", "", "", "", "", ""))));
    }
    public void SpecialBenefitDetail() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      // The detail model gets a ref cell holding a Kabushiki ticket for code 8703 on Tse, a
      // SymbolInfoExVM built with false and SymbolInfoLayout.SILA, and a Subject starting at true.
      _viewEvt.Trigger(ViewMessage.NewVMShowAsNavPush(new SpecialBenefitDetailViewModel(new FSharpRef<BaseDef.Ticket>(new BaseDef.Ticket(BaseDef.SecT.Kabushiki, "8703", BaseDef.ExchangeCode.Tse)), new SymbolInfoExVM(false, SymbolInfoLayout.SILA), new Subject<bool>(true))));
    }
    /// <summary>
    /// Ignores jtOpt and returns a fresh menu.
    /// </summary>
    public static MELSALIN.Model.Core.ViewModelBase New(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) {
      return new SpecialBenefitCollectMenuViewModel();
    }
  }
}
