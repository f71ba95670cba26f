using System;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    // View models of the replace patterns that RepUtil.sjToVM builds (E0002, E0004, E0007, E0009,
    // D0004, D0007): each keeps the panel's trigger-condition and limit subjects and its message
    // poster, and holds the price part RepUtil reads (GenPriceRepViewModel or PriceRepViewModel),
    // built with the pattern as the panel's other price parts are (GenPriceRepVM, a fresh price box).

    /// <summary>What every replace pattern holds: the panel's trigger-condition and limit subjects
    /// (no trigger condition in the patterns without one) and the message poster.</summary>
    [Serializable]
    public abstract class RepPatternVMBase
    {
        internal CommonUtil.Subject<string> trgCondSub;
        internal CommonUtil.Subject<string> limitSub;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        protected RepPatternVMBase(CommonUtil.Subject<string> trgCondSub, CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.trgCondSub = trgCondSub;
            this.limitSub = limitSub;
            this.postVMsg = postVMsg;
        }
    }

    /// <summary>E0007: a general price change under a price condition.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PriceConditionVM : RepPatternVMBase
    {
        internal GenPriceRepVM genPriceRep;

        public PriceConditionVM(CommonUtil.Subject<string> trgCondSub, CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(trgCondSub, limitSub, postVMsg) { genPriceRep = new GenPriceRepVM(limitSub, postVMsg); }

        public GenPriceRepVM GenPriceRepViewModel => genPriceRep;
        public GenPriceRepVM VM => genPriceRep;
        public CommonUtil.Subject<string> TrgCondSub => trgCondSub;
    }

    /// <summary>E0009: as PriceConditionVM, for the alternative condition layout.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PriceConditionAltVM : RepPatternVMBase
    {
        internal GenPriceRepVM genPriceRep;

        public PriceConditionAltVM(CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(null, limitSub, postVMsg) { genPriceRep = new GenPriceRepVM(limitSub, postVMsg); }

        public GenPriceRepVM GenPriceRepViewModel => genPriceRep;
        public GenPriceRepVM VM => genPriceRep;
    }

    /// <summary>D0004: a price change of a derivative order under a trigger condition.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PriceTriggerConditionVM : RepPatternVMBase
    {
        internal PriceRepVM priceRep;

        public PriceTriggerConditionVM(CommonUtil.Subject<string> trgCondSub, CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(trgCondSub, limitSub, postVMsg) { priceRep = new PriceRepVM { limitSub = limitSub, nBox = new ModelCommonUtil.NumBoxVM(postVMsg) }; }

        public PriceRepVM PriceRepViewModel => priceRep;
        public PriceRepVM VM => priceRep;
        public CommonUtil.Subject<string> TrgCondSub => trgCondSub;
    }

    /// <summary>D0007: a price change of a derivative order with a trigger entry.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PriceTriggerEntryVM : RepPatternVMBase
    {
        internal PriceRepVM priceRep;

        public PriceTriggerEntryVM(CommonUtil.Subject<string> trgCondSub, CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(trgCondSub, limitSub, postVMsg) { priceRep = new PriceRepVM { limitSub = limitSub, nBox = new ModelCommonUtil.NumBoxVM(postVMsg) }; }

        public PriceRepVM PriceRepViewModel => priceRep;
        public PriceRepVM VM => priceRep;
        public CommonUtil.Subject<string> TrgCondSub => trgCondSub;
    }

    /// <summary>E0002: a general price change.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class GenPriceRepHostVM : RepPatternVMBase
    {
        internal GenPriceRepVM genPriceRep;

        public GenPriceRepHostVM(CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(null, limitSub, postVMsg) { genPriceRep = new GenPriceRepVM(limitSub, postVMsg); }

        public GenPriceRepVM GenPriceRepViewModel => genPriceRep;
        public GenPriceRepVM VM => genPriceRep;
    }

    /// <summary>E0004: a stop order: trigger element, sign and price, and the order price.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ElementSignConditionVM : RepPatternVMBase
    {
        internal GenPriceRepVM genPriceRep;
        internal CommonUtil.Subject<string> _trgElemSub;
        internal CommonUtil.Subject<string> _trgSignSub;
        internal ModelCommonUtil.NumBoxVM _trgNumBox;

        public ElementSignConditionVM(CommonUtil.Subject<string> trgCondSub, CommonUtil.Subject<string> limitSub, FSharpFunc<ViewMessage, Unit> postVMsg)
            : base(trgCondSub, limitSub, postVMsg)
        {
            genPriceRep = new GenPriceRepVM(limitSub, postVMsg);
            _trgElemSub = new CommonUtil.Subject<string>("");
            _trgSignSub = new CommonUtil.Subject<string>("");
            _trgNumBox = new ModelCommonUtil.NumBoxVM(postVMsg);
        }

        public GenPriceRepVM GenPriceRepViewModel => genPriceRep;
        public GenPriceRepVM VM => genPriceRep;
        public CommonUtil.Subject<string> TrgCondSub => trgCondSub;
        public CommonUtil.Subject<string> TrgElemSub => _trgElemSub;
        public CommonUtil.Subject<string> TrgSignSub => _trgSignSub;
        public ModelCommonUtil.NumBoxVM TrgNumBoxVM => _trgNumBox;
    }
}
