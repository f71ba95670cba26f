using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    /// <summary>
    /// Order-type screen state that wraps a GenPriceRepVM for the price part and adds the
    /// order-type choice and its buttons.
    /// </summary>
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    public class OrderTypeVM
    {
        internal GenPriceRepVM vm;

        /// <summary>
        /// Four-case choice whose cases all carry BaseDef.OrderType, so which case is set, not the
        /// payload type, tells the selection apart.
        /// </summary>
        internal CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> ptOrdTSub;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> ptOrdTBVMs;

        public GenPriceRepVM VM => vm;

        public CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> OrdTSub => ptOrdTSub;

        public FSharpList<ModelCommonUtil.OPTBtnVM> OrdTBtnVMs => ptOrdTBVMs;
    }
}
