/*
 * Holds the price part of an order panel view model: a Sasi/Nari choice subject with its button
 * view models, a number box, and a limit text subject passed in by the caller. The constructor
 * builds the choice and its buttons in one OPanelUtil call and unpacks the pair into fields, which
 * the properties then expose read-only. OrderTypeVM reads ptSub from an instance of this class to
 * drive its own button enabling.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    public class GenPriceRepVM
    {
        /// <summary>
        /// Set once in the constructor; OrderTypeVM reaches this internal field directly to
        /// subscribe to it, so replacing it later would leave that subscription on the old subject.
        /// </summary>
        internal CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> ptSub;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> ptBVMs;

        internal ModelCommonUtil.NumBoxVM nBox;

        internal CommonUtil.Subject<string> limitSub;

        /// <summary>
        /// Limit/market buttons starting at limit, an empty price box and the panel's limit text.
        /// </summary>
        public GenPriceRepVM(CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            // The same sasi value is both the first list entry and the initial choice passed to
            // toChoiceBtnVM2, which is how the Sasi button starts selected.
            FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> sasi = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
            // toChoiceBtnVM2 returns a pair: Item1 is the selection subject and Item2 the button
            // list, unpacked into the fields below.
            Tuple<CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>, FSharpList<ModelCommonUtil.OPTBtnVM>> pt = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouSasiS), sasi),
                Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouNariS), FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance)) })), sasi);
            ptSub = pt.Item1;
            ptBVMs = pt.Item2;
            // The number box gets the same postVMsg callback, so it posts view messages itself.
            nBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            // Stores the caller's subject reference, so a value pushed from either side is seen
            // through LimitSub.
            this.limitSub = limitSub;
        }

        public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> PTSub => ptSub;

        public FSharpList<ModelCommonUtil.OPTBtnVM> PTBVMs => ptBVMs;

        public ModelCommonUtil.NumBoxVM NumBoxVM => nBox;

        public CommonUtil.Subject<string> LimitSub => limitSub;
    }
}
