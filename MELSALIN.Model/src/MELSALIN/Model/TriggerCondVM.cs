/*
 * Holds the trigger condition part of an order panel view model: a Nari/DouneTeisei price type
 * subject, its button list, a trigger element text subject, a number box and a condition text
 * subject passed in by the caller. Unlike GenPriceRepVM, the constructor builds no buttons: ptBVMs
 * starts as an empty list while ptSub already holds DouneTeisei, so the buttons are filled in
 * after construction.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    public class TriggerCondVM
    {
        internal CommonUtil.Subject<string> trgCondSub;

        internal CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Nari, ModelCommonUtil.DouneTeisei>> ptSub;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> ptBVMs;

        internal CommonUtil.Subject<string> _trgElemSub;

        internal ModelCommonUtil.NumBoxVM _trgNumBox;

        public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Nari, ModelCommonUtil.DouneTeisei>> PTSub => ptSub;

        public FSharpList<ModelCommonUtil.OPTBtnVM> PTBVMs => ptBVMs;

        public CommonUtil.Subject<string> TrgElemSub => _trgElemSub;

        public ModelCommonUtil.NumBoxVM TrgNumBoxVM => _trgNumBox;

        public CommonUtil.Subject<string> TrgCondSub => trgCondSub;

        /// <summary>
        /// The same callback is passed to the number box, so both post to one view message sink.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>E0011: built by RepUtil.sjToVM, which then sets the price type, trigger element and number box.</summary>
        public TriggerCondVM(CommonUtil.Subject<string> trgCondSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.trgCondSub = trgCondSub;
            this.postVMsg = postVMsg;
            // ptSub starts at DouneTeisei, so it holds a selection even while ptBVMs is still
            // empty.
            ptSub = new CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Nari, ModelCommonUtil.DouneTeisei>>(FSharpChoice<ModelCommonUtil.Nari, ModelCommonUtil.DouneTeisei>.NewChoice2Of2(ModelCommonUtil.DouneTeisei.Instance));
            ptBVMs = FSharpList<ModelCommonUtil.OPTBtnVM>.Empty;
            // The trigger element starts as an empty string rather than null, so subscribers
            // always receive a string.
            _trgElemSub = new CommonUtil.Subject<string>("");
            _trgNumBox = new ModelCommonUtil.NumBoxVM(postVMsg);
        }
    }
}
