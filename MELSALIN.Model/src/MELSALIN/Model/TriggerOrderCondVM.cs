/*
 * Holds the state for a trigger order: the caller's trigger-condition and limit-text streams, a
 * GenPriceRepVM for the order price, and new trigger element, sign, number, order-condition and
 * after-trigger-condition streams. The constructor builds all of it in one pass. The public
 * properties only read the internal fields, so outside the assembly values change through the
 * subjects themselves.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    /// <summary>
    /// Trigger-order screen state combining a GenPriceRepVM with trigger element, sign, number box,
    /// order and follow-up condition streams.
    /// </summary>
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    public class TriggerOrderCondVM
    {
        internal CommonUtil.Subject<string> trgCondSub;

        internal GenPriceRepVM vm;

        internal CommonUtil.Subject<string> _trgElemSub;

        internal CommonUtil.Subject<string> _trgSignSub;

        internal ModelCommonUtil.NumBoxVM _trgNumBox;

        internal CommonUtil.Subject<string> _ordCondS;

        internal CommonUtil.Subject<string> _aCondS;

        /// <summary>
        /// Case order here is DouneTeisei then Nari, the reverse of TriggerCondVM, so Choice1Of2
        /// means different things in the two classes.
        /// </summary>
        internal CommonUtil.Subject<FSharpChoice<ModelCommonUtil.DouneTeisei, ModelCommonUtil.Nari>> ptSub;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> ptBVMs;

        public GenPriceRepVM VM => vm;

        public CommonUtil.Subject<string> OrdCondS => _ordCondS;

        public CommonUtil.Subject<string> AfterCondS => _aCondS;

        public CommonUtil.Subject<string> TrgCondSub => trgCondSub;

        public CommonUtil.Subject<string> TrgElemSub => _trgElemSub;

        public CommonUtil.Subject<string> TrgSignSub => _trgSignSub;

        public ModelCommonUtil.NumBoxVM TrgNumBoxVM => _trgNumBox;

        public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.DouneTeisei, ModelCommonUtil.Nari>> PTSub => ptSub;

        public FSharpList<ModelCommonUtil.OPTBtnVM> PTBVMs => ptBVMs;

        /// <summary>
        /// Kept from the constructor; the same subject is also passed into vm.
        /// </summary>
        internal CommonUtil.Subject<string> limitSub;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>E0106: built by RepUtil.sjToVM, which then sets the trigger and after-trigger conditions.</summary>
        public TriggerOrderCondVM(CommonUtil.Subject<string> trgCondSub, CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.trgCondSub = trgCondSub;
            this.limitSub = limitSub;
            this.postVMsg = postVMsg;
            // The element, sign and both condition strings start empty, so observers see an empty
            // value until something sets them.
            _trgElemSub = new CommonUtil.Subject<string>("");
            _trgSignSub = new CommonUtil.Subject<string>("");
            // The inner GenPriceRepVM gets the same limitSub, so this object's limit stream and
            // vm.LimitSub are one subject. postVMsg likewise feeds both vm's number box and the
            // trigger number box.
            vm = new GenPriceRepVM(limitSub, postVMsg);
            _trgNumBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            _ordCondS = new CommonUtil.Subject<string>("");
            _aCondS = new CommonUtil.Subject<string>("");
            // This starts at DouneTeisei with an empty button list, unlike GenPriceRepVM, which
            // builds its buttons through OPanelUtil.toChoiceBtnVM2. PTBVMs stays empty unless code
            // in the assembly replaces the field.
            ptSub = new CommonUtil.Subject<FSharpChoice<ModelCommonUtil.DouneTeisei, ModelCommonUtil.Nari>>(FSharpChoice<ModelCommonUtil.DouneTeisei, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.DouneTeisei.Instance));
            ptBVMs = FSharpList<ModelCommonUtil.OPTBtnVM>.Empty;
        }
    }
}
