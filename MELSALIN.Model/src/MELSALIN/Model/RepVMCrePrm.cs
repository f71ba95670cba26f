using System;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    /// <summary>
    /// What the replace panel (ReplacePanelVM) hands to RepUtil.sjToVM to build the view model of
    /// a replace pattern: the panel's shared subjects and its message poster.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class RepVMCrePrm
    {
        internal readonly CommonUtil.Subject<string> limitSubject;
        internal readonly CommonUtil.Subject<FSharpOption<decimal>> ttRateOptSubject;
        internal readonly CommonUtil.Subject<FSharpOption<decimal>> lastPriceOptSubject;
        internal readonly CommonUtil.Subject<FSharpOption<decimal>> numOptSubject;
        internal readonly CommonUtil.Subject<string> trgCondSubject;
        internal readonly FSharpFunc<ViewMessage, Unit> postVMessage;

        public RepVMCrePrm(CommonUtil.Subject<string> limitSub, CommonUtil.Subject<FSharpOption<decimal>> ttRateOptSub, CommonUtil.Subject<FSharpOption<decimal>> lastPriceOptSub, CommonUtil.Subject<FSharpOption<decimal>> numOptSub, CommonUtil.Subject<string> trgCondSub, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            limitSubject = limitSub;
            ttRateOptSubject = ttRateOptSub;
            lastPriceOptSubject = lastPriceOptSub;
            numOptSubject = numOptSub;
            trgCondSubject = trgCondSub;
            postVMessage = postVMsg;
        }
    }
}
