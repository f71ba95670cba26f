using System;

namespace MELSALIN.Model
{
    // The derivative and FX forms of the stop and two-price condition panels, beside their
    // genuine-stock and FX siblings (GenGyakusasiVM, GenWSasiVM, FXGyakusasiVM): the order
    // builder (OPanelOrderBuilder) and OrderPanelUtil2 tell the markets apart by these types and
    // hand them on as their GyakusasiVM / OCOVM bases.
    [Serializable]
    public class DerivGyakusasiVM : GyakusasiVM
    {
        public DerivGyakusasiVM(MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<BaseDef.Side>> sideOptSub, MELSALIN.Common.CommonUtil.Subject<string> limitSub, Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg)
            : base(sideOptSub, Microsoft.FSharp.Core.FSharpOption<MELSALIN.Common.CommonUtil.Subject<string>>.Some(limitSub), postVMsg)
        {
        }
    }

    [Serializable]
    public class DerivWSasiVM : OCOVM
    {
        public DerivWSasiVM(MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<BaseDef.Side>> sideOptSub, MELSALIN.Common.CommonUtil.Subject<string> limitSub, Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg)
            : base(sideOptSub, Microsoft.FSharp.Core.FSharpOption<MELSALIN.Common.CommonUtil.Subject<string>>.Some(limitSub), postVMsg)
        {
        }
    }

    [Serializable]
    public class FXWSasiVM : OCOVM
    {
        /// <summary>FX has no price limits, so the limit caption is not offered.</summary>
        public FXWSasiVM(MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<BaseDef.Side>> sideOptSub, Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg)
            : base(sideOptSub, null, postVMsg)
        {
        }
    }
}
