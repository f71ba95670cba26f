/*
 * Builds the view model for a follow-up exit attached to an order: a three-way exit-kind choice
 * (利確, 損切, OCO), a limit-or-market stop choice, three number boxes and a condition caption. The
 * constructor wires everything through observables. The exit-kind subject drives two derived
 * boolean flags (a third flag is chained off one of them) and two handlers. The caption is rebuilt
 * by setCondS from the exit kind, the stored unit text, the direction text derived from the order
 * side, and the commodity fixed at construction.
 */
using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model {
  [Serializable]
  public class UTurnVM : 
    MELSALIN.Model.Core.ViewModelBase
  {
    /// <summary>
    /// The follow-up (U-turn) exit of an order of commodity: take profit (利確), stop loss (損切,
    /// at market or limit) or both (OCO), with its price boxes. The stop's direction is the
    /// reverse of the order's side (a buy is stopped out as the price falls); the condition
    /// caption follows the exit kind, the direction and the price unit.
    /// </summary>
    public UTurnVM(BaseDef.Commodity commodity, MELSALIN.Common.CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub, FSharpFunc<ViewMessage, Unit> postVMsg) {
      this.Commodity = commodity;
      // The unit text stays empty until SetTitle_PHolder supplies it, so captions built before
      // then carry no unit.
      this._unitS = "";
      // The take-profit choice is kept in a local because the same value is also passed as the
      // last argument of toChoiceBtnVM2, whereas the stop-type buttons below pass null there.
      FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker> rikaku = FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>.NewChoice1Of3(ModelCommonUtil.EmptyMarker.Value);
      var ut = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(Microsoft.FSharp.Collections.ListModule.OfArray(new[] {
        Tuple.Create(ChoiceSType.NewS("利確"), rikaku),
        Tuple.Create(ChoiceSType.NewS("損切"), FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>.NewChoice2Of3(ModelCommonUtil.Sonkiri.Instance)),
        Tuple.Create(ChoiceSType.NewS("OCO"), FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>.NewChoice3Of3(ModelCommonUtil.BlankMarker.Instance)) })), rikaku);
      // toChoiceBtnVM2 returns a pair: Item1 is the subject holding the selected exit kind and
      // Item2 is the list of button view models bound to it.
      this._utSub = ut.Item1;
      this.UTurnTypeBtnVMList = ut.Item2;
      // This one observable of the exit kind feeds the two flags below and both handlers
      // registered at the end of the constructor.
      IObservable<FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>> utOb = this._utSub.AsObservable();
      this._isSonkiriRikakuSub = MELSALIN.Common.CommonUtil.strongObToSub<bool>(Microsoft.FSharp.Control.ObservableModule.Map(new global::Trading.Orders.OrderPanelHelper.IsNotOcoPredicate(), utOb)).Item1;
      this._isSonkiriSub = MELSALIN.Common.CommonUtil.strongObToSub<bool>(Microsoft.FSharp.Control.ObservableModule.Map(new global::Trading.Orders.OrderPanelHelper.IsSonkiriPredicate(), utOb)).Item1;
      // Chained on the stop-loss flag rather than on the exit kind directly, so the stop-type
      // visibility is recomputed only from that flag; the predicate object also receives this
      // instance.
      this._sonkiriTypeVisibleSub = MELSALIN.Common.CommonUtil.strongObToSub<bool>(Microsoft.FSharp.Control.ObservableModule.Map(new global::Trading.Orders.OrderPanelHelper.UTurnConditionCheck { @this = this }, this._isSonkiriSub.AsObservable())).Item1;
      var sonkiriT = OPanelUtil.toChoiceBtnVM2<FSharpOption<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>>(OPanelUtil.asNVE(Microsoft.FSharp.Collections.ListModule.OfArray(new[] {
        Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouSasiS), FSharpOption<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>.Some(FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance))),
        Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouNariS), FSharpOption<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>.Some(FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance))) })), null);
      this._sonkiriTSub = sonkiriT.Item1;
      this._sonkiriTBVMs = sonkiriT.Item2;
      // All three number boxes share the same postVMsg callback; setVM later configures them and
      // clear empties them.
      this._nBox = new ModelCommonUtil.NumBoxVM(postVMsg);
      this._ocoNBox = new ModelCommonUtil.NumBoxVM(postVMsg);
      this._trgNumBoxVM = new ModelCommonUtil.NumBoxVM(postVMsg);
      // sideOptToGL turns the optional order side into a pair: a direction choice subject and its
      // text form, which setCondS splices into the stop-loss caption.
      var gl = OPanelUtil.sideOptToGL(true, sideOptSub);
      this.glSub = gl.Item1;
      this.glSSub = gl.Item2;
      // Starts empty; setCondS is the only code here that writes it.
      this.condSSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
      Microsoft.FSharp.Control.CommonExtensions.AddToObservable(utOb, new global::Trading.Orders.OrderPanelHelper.UTurnPlaceholderUpdater { @this = this });
      Microsoft.FSharp.Control.CommonExtensions.AddToObservable(utOb, new global::Trading.Orders.OrderPanelHelper.UTurnConditionRefresher { @this = this });
      // Registered after condSSub and glSSub are assigned because setCondS reads both; a change of
      // direction text rebuilds the caption with the current exit kind and unit.
      Microsoft.FSharp.Control.CommonExtensions.AddToObservable(this.glSSub.AsObservable(), FuncConvert.FromAction<string>(_ => this.setCondS()));
    }
    
    /// <summary>
    /// The public methods forward to internal lowercase versions that hold the logic.
    /// </summary>
    public void SetVM(
      MELSALIN.Model.SetVMPrm prm) {
      this.setVM(prm);
    }

    public void Clear() {
      this.clear();
    }

    /// <summary>
    /// Stores the unit text and immediately rebuilds the caption, so the caption reflects a new
    /// unit without waiting for another exit-kind change.
    /// </summary>
    public void SetTitle_PHolder(
      string unitS) {
      this.setTitle_PHolder(unitS);
    }

    public ModelCommonUtil.NumBoxVM
      NumBoxVM {
      get {
        return this._nBox;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<
      Microsoft.FSharp.Core.FSharpChoice<
        ModelCommonUtil.EmptyMarker,ModelCommonUtil.Sonkiri,
        ModelCommonUtil.BlankMarker>>
      UTurnTypeSub {
      get {
        return this._utSub;
      }
    }

    public Microsoft.FSharp.Collections.FSharpList<
      ModelCommonUtil.OPTBtnVM>
      UTurnTypeBtnVMs {
      get {
        return this.UTurnTypeBtnVMList;
      }
    }
    
    public MELSALIN.Common.CommonUtil.Subject<bool>
      IsSonkiriRikakuSub {
      get {
        return this._isSonkiriRikakuSub;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<bool>
      IsSonkiriSub {
      get {
        return this._isSonkiriSub;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<bool>
      SonkiriTypeVisibleSub {
      get {
        return this._sonkiriTypeVisibleSub;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<
      Microsoft.FSharp.Core.FSharpOption<
        Microsoft.FSharp.Core.FSharpChoice<
          ModelCommonUtil.Sasi,ModelCommonUtil.Nari>>>
      SonkiriTypeSub {
      get {
        return this._sonkiriTSub;
      }
    }

    public Microsoft.FSharp.Collections.FSharpList<
      ModelCommonUtil.OPTBtnVM>
      SonkiriTypeBtnVMs {
      get {
        return this._sonkiriTBVMs;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<string>
      ConditionSSub {
      get {
        return this.condSSub;
      }
    }

    public ModelCommonUtil.NumBoxVM OCONumBoxVM {
      get {
        return this._ocoNBox;
      }
    }

    public ModelCommonUtil.NumBoxVM TrgNumBoxVM {
      get {
        return this._trgNumBoxVM;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<
      Microsoft.FSharp.Core.FSharpChoice<
        ModelCommonUtil.GteCase,ModelCommonUtil.LessThanOrEqual>>
      GLSub {
      get {
        return this.glSub;
      }
    }
    
    public MELSALIN.Common.CommonUtil.Subject<string>
      GLSSub {
      get {
        return this.glSSub;
      }
    }

    /// <summary>
    /// Reads every input from current state rather than parameters, so any trigger (unit change,
    /// direction change, exit-kind change) can call it and get a consistent caption.
    /// </summary>
    internal void setCondS() {
      var s = this.condSSub;
      var utt = this._utSub.Value;
      // Only futures and options (whose orders take FAS) get the "(FAS)" suffix on the take-profit caption.
      bool IsTP = (
        (this.Commodity == BaseDef.Commodity.Sakimono) ||
        (this.Commodity == BaseDef.Commodity.Option)
      );
      // Only cash and margin stock get the full "market stop-loss" wording.
      // Other products get just the trigger condition.
      bool spl = (
        (this.Commodity == BaseDef.Commodity.Genbutsu) ||
        (this.Commodity == BaseDef.Commodity.Sinyou)
      );
      FSharpChoice<
        ModelCommonUtil.EmptyMarker,
        ModelCommonUtil.Sonkiri,
        ModelCommonUtil.BlankMarker
      > uturnType = utt;
      string c;
      // Take profit: with unit text "U" on a futures order this yields "Uで利確する(FAS)"; for other
      // commodities the suffix is dropped.
      if (uturnType.IsChoice1Of3) {
          if (IsTP) {
              c = $"{this._unitS}で利確する(FAS)";
          } else {
              c = $"{this._unitS}で利確する";
          }
      }
      else if (uturnType.IsChoice2Of3) {
              // Stop loss: with unit "U" and direction text "D", cash or margin stock gives
              // "UDになったら成行で損切する", while futures and others give only "UDになったら".
              if (spl) {
                  c = $"{this._unitS}{this.glSSub.Value}になったら成行で損切する";
              }
              else  {
                  c = $"{this._unitS}{this.glSSub.Value}になったら";
              }
      }
      else {c = "";}
      // Any other exit kind, which here is the OCO choice, leaves the caption empty.
      string r = c;
      // Assigning Value publishes the caption to whatever is bound to ConditionSSub.
      s.Value = r;
    }

    internal void setTitle_PHolder(
      string unitS
    ) {
      var self = this;
      this._unitS = unitS;
      self.setCondS();
    }
    
    /// <summary>
    /// Empties the three number boxes and unsets the stop type, but leaves the selected exit kind,
    /// unit text and caption untouched.
    /// </summary>
    internal void clear() {
      this._nBox.NumOpt = null;
      this._sonkiriTSub.Value = null;
      this._ocoNBox.NumOpt = null;
      this._trgNumBoxVM.NumOpt = null;
    }
    /// <summary>
    /// The order-box setter is applied to both the main and the OCO price boxes, while the trigger
    /// box gets its own setter, so the OCO box follows the same rules as the main box.
    /// </summary>
    internal void setVM(
      SetVMPrm vmPrm
    ) {
      vmPrm.setOrdNBox.Invoke(this._nBox);
      vmPrm.setOrdNBox.Invoke(this._ocoNBox);
      vmPrm.setTrgNBox.Invoke(this._trgNumBoxVM);
    }
    /// <summary>
    /// Holds the selected exit kind; setCondS reads its Value directly rather than waiting for a
    /// notification.
    /// </summary>
    internal MELSALIN.Common.CommonUtil.Subject<
      Microsoft.FSharp.Core.FSharpChoice<
        ModelCommonUtil.EmptyMarker,ModelCommonUtil.Sonkiri,
        ModelCommonUtil.BlankMarker>>
      _utSub;
    internal Microsoft.FSharp.Collections.FSharpList<
      ModelCommonUtil.OPTBtnVM>
      UTurnTypeBtnVMList;
    internal MELSALIN.Common.CommonUtil.Subject<bool> _isSonkiriRikakuSub;
    internal ModelCommonUtil.NumBoxVM _nBox;
    internal MELSALIN.Common.CommonUtil.Subject<bool> _isSonkiriSub;
    internal MELSALIN.Common.CommonUtil.Subject<bool>
      _sonkiriTypeVisibleSub;
    internal MELSALIN.Common.CommonUtil.Subject<
      Microsoft.FSharp.Core.FSharpOption<
        Microsoft.FSharp.Core.FSharpChoice<
          ModelCommonUtil.Sasi,ModelCommonUtil.Nari>>>
      _sonkiriTSub;
    internal Microsoft.FSharp.Collections.FSharpList<
      ModelCommonUtil.OPTBtnVM>
      _sonkiriTBVMs;
    internal MELSALIN.Common.CommonUtil.Subject<
      Microsoft.FSharp.Core.FSharpChoice<
        ModelCommonUtil.GteCase,ModelCommonUtil.LessThanOrEqual>>
      glSub;
    internal MELSALIN.Common.CommonUtil.Subject<string>
      glSSub;
    internal MELSALIN.Common.CommonUtil.Subject<string> condSSub;
    /// <summary>
    /// Written only by setTitle_PHolder and read only by setCondS.
    /// </summary>
    internal string _unitS;
    internal ModelCommonUtil.NumBoxVM _ocoNBox;
    internal ModelCommonUtil.NumBoxVM _trgNumBoxVM;
    /// <summary>
    /// Set once in the constructor; setCondS uses it to pick both the take-profit suffix and the
    /// stop-loss wording.
    /// </summary>
    internal BaseDef.Commodity Commodity;
  }
}
