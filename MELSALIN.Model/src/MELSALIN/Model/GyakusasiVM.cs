/*
 * Builds the stop-order form: a trigger price box with a trigger direction derived from the side,
 * plus an order part with a Sasi/Nari choice and its own price box inside TankaCommonVM. The
 * price-type entries are kept in pts so clear and setV can pick a choice by index. clear, setV and
 * setVM serve the ISettableVM members and outside callers, resetting, filling or handing out both
 * boxes.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable()]
    public class GyakusasiVM : ViewModelBase, ISettableVM
    {
        /// <summary>
        /// Each entry pairs a caption and a price-type choice with a bool subject; only the choice
        /// is used, read out through PickSecond.
        /// </summary>
        internal FSharpList<Tuple<ChoiceSType, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, CommonUtil.Subject<bool>>> pts;

        /// <summary>
        /// Trigger direction, produced together with its caption glSSub by sideOptToGL; setV can
        /// overwrite it directly with an integer code.
        /// </summary>
        internal CommonUtil.Subject<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>> glSub;
        internal CommonUtil.Subject<string> glSSub;
        internal ModelCommonUtil.NumBoxVM trgNumBoxVM;
        internal CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> ptSub;

        public Object Owner { get; set; }

        public ModelCommonUtil.NumBoxVM TrgNumBoxVM { get { return trgNumBoxVM; } }

        public FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual> GLChoice { get { return glSub.Value; } }
        public CommonUtil.Subject<string> GLSSub { get { return glSSub; } }

        public FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> PTChoice { get { return ptSub.Value; } }
        public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> PTChoiceSub { get { return ptSub; } }
        internal TankaCommonVM ord_vm;

        /// <summary>
        /// A stop order: the trigger box, the trigger direction that follows the side (a buy fires
        /// at or above, a sell at or below), and the order price part with its 指値/成行 choice;
        /// limitSubOpt, when given, captions the price with the price limits.
        /// </summary>
        public GyakusasiVM(CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub, FSharpOption<CommonUtil.Subject<string>> limitSubOpt, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            // sideOptToGL is given false and the side subject, and returns the direction subject
            // and its caption subject as a pair.
            Tuple<CommonUtil.Subject<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>>, CommonUtil.Subject<string>> gl = OPanelUtil.sideOptToGL(false, sideOptSub);
            glSub = gl.Item1;
            glSSub = gl.Item2;
            trgNumBoxVM = new ModelCommonUtil.NumBoxVM(postVMsg);
            FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> sasi = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
            FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> nari = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
            pts = OPanelUtil.asNVE(ListModule.OfArray(new[] { Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouSasiS), sasi), Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouNariS), nari) }));
            // The same pts list feeds both the buttons and the index lookups, so an index in setV
            // selects the same entry that the matching button shows.
            Tuple<CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>, FSharpList<ModelCommonUtil.OPTBtnVM>> pt = OPanelUtil.toChoiceBtnVM2(pts, sasi);
            ptSub = pt.Item1;
            ModelCommonUtil.NumBoxVM nBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            // A market order has no price: the box greys out with its label.
            OrderUtil.funcPriceVPresetHandler(ptSub, nBox, nari);
            // Uses the DualSplit layout with no board-input button, unlike the regular form; a
            // price caption is passed only when limitSubOpt holds one.
            ord_vm = new TankaCommonVM(pt.Item2, nBox, limitSubOpt, null, TCLayout.DualSplit);
        }

        public TankaCommonVM OrdVM { get { return ord_vm; } }

        void ISettableVM.Clear() { this.clear(); }

        void ISettableVM.SetVM(SetVMPrm prm) {
            this.setVM(prm);
        }

        /// <summary>
        /// Returns the middle argument, the choice of a pts entry, and ignores the other two.
        /// </summary>
        internal T PickSecond<T1, T, T3>(T1 ignoredFirst, T v, T3 ignoredThird)
            {
                return v;
            }
            internal void clear()
            {
                GyakusasiVM self = this;
                // Empties the trigger box, selects the first entry of pts (built with sasi first)
                // and empties the order price box; the trigger direction is left as it is.
                this.trgNumBoxVM.NumOpt = null;
                CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> target = this.ptSub;
                Tuple<ChoiceSType, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, CommonUtil.Subject<bool>> entry = this.pts[0];
                ChoiceSType sType = entry.Item1;
                FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> choice = entry.Item2;
                CommonUtil.Subject<bool> flag = entry.Item3;
                target.Value = self.PickSecond(sType, choice, flag);
                this.ord_vm.NumBoxVM.NumOpt = null;
            }
            internal void setV(FSharpOption<decimal> trgNumOpt, int trgGL, int ordPt, FSharpOption<decimal> ordNumOpt)
            {
                this.trgNumBoxVM.NumOpt = trgNumOpt;
                // The direction is set from trgGL through iToChoice2 whatever the current side is.
                this.glSub.Value = OrderUtil.iToChoice2(ModelCommonUtil.GteCase.Instance, ModelCommonUtil.LessThanOrEqual.Instance, trgGL);
                GyakusasiVM self = this;
                CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> target = this.ptSub;
                // ordPt indexes pts directly, so a value outside the list makes the list indexer
                // throw before the order price is written.
                Tuple<ChoiceSType, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, CommonUtil.Subject<bool>> entry = this.pts[ordPt];
                ChoiceSType sType = entry.Item1;
                FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> choice = entry.Item2;
                CommonUtil.Subject<bool> flag = entry.Item3;
                target.Value = self.PickSecond(sType, choice, flag);
                this.ord_vm.NumBoxVM.NumOpt = ordNumOpt;
            }
            internal void setVM(SetVMPrm prm)
            {
                // Order price box first, then trigger box, each through its own setter in prm.
                prm.setOrdNBox.Invoke(this.ord_vm.NumBoxVM);
                prm.setTrgNBox.Invoke(this.trgNumBoxVM);
            }
    }
}
