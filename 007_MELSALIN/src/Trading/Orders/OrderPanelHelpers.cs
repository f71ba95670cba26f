using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    /// <summary>
    /// Closures of the order panel (MELSALIN.Model.OrderPanelVM): its request body and polling, its
    /// quote reply, and the hand-over of price settings to the order-kind view models.
    /// </summary>
    internal static partial class OrderPanelHelpers
    {
        /// <summary>The side sent in the panel request, as its number in text like the other items.</summary>
        [Serializable]
        internal sealed class SideToStringRender : FSharpFunc<BaseDef.Side, JsonRenderUtil.JRVal>
        {
            public override JsonRenderUtil.JRVal Invoke(BaseDef.Side side) => JsonRenderUtil.JRVal.NewJRStr(((int)side).ToString());
        }

        /// <summary>The request body, rendered once when the request starts.</summary>
        [Serializable]
        internal sealed class JsonProvider : FSharpFunc<Unit, string>
        {
            public string js;

            internal JsonProvider(string js)
            {
                this.js = js;
            }

            public override string Invoke(Unit unitVar) => js;
        }

        /// <summary>Polling follows the panel's asPolling (order info loaded).</summary>
        [Serializable]
        internal sealed class IsPollingChecker : FSharpFunc<Unit, bool>
        {
            public OrderPanelVM @this;

            internal IsPollingChecker(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override bool Invoke(Unit unitVar) => @this.asPolling();
        }

        /// <summary>Each reply of the panel request goes to the panel's jObjF.</summary>
        [Serializable]
        internal sealed class JObjHandler : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
        {
            public OrderPanelVM @this;

            internal JObjHandler(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(bool asPolling, JToken jObj) => @this.jObjF(asPolling, jObj);
        }

        /// <summary>The quote reply goes to the panel's convSAF.</summary>
        [Serializable]
        internal sealed class SAFConverter : FSharpFunc<JToken, Unit>
        {
            public OrderPanelVM @this;

            internal SAFConverter(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(JToken jt)
            {
                @this.convSAF(jt);
                return null;
            }
        }

        /// <summary>A failed quote request is ignored.</summary>
        [Serializable]
        internal sealed class NoOpAction : FSharpFunc<Unit, Unit>
        {
            public override Unit Invoke(Unit unitVar) => null;
        }

        /// <summary>Pairs each order kind's caption with the kind and the given second value.</summary>
        [Serializable]
        internal sealed class TupleChoiceMapper<TSJ, TSnd> : FSharpFunc<Tuple<string, TSJ>, Tuple<ChoiceSType, FSharpOption<Tuple<TSJ, TSnd>>>>
        {
            public TSnd asSnd;

            internal TupleChoiceMapper(TSnd asSnd)
            {
                this.asSnd = asSnd;
            }

            public override Tuple<ChoiceSType, FSharpOption<Tuple<TSJ, TSnd>>> Invoke(Tuple<string, TSJ> sj) =>
                Tuple.Create(ChoiceSType.NewS(sj.Item1), FSharpOption<Tuple<TSJ, TSnd>>.Some(Tuple.Create(sj.Item2, asSnd)));
        }

        /// <summary>Hands the price settings to one order-kind view model.</summary>
        [Serializable]
        internal sealed class SetVMPrmApplier : FSharpFunc<ISettableVM, Unit>
        {
            public SetVMPrm vmPrm;

            internal SetVMPrmApplier(SetVMPrm vmPrm)
            {
                this.vmPrm = vmPrm;
            }

            public override Unit Invoke(ISettableVM vm)
            {
                vm.SetVM(vmPrm);
                return null;
            }
        }

        /// <summary>The panel's setSJVMPrm, applied to a settings value and a list of view models.</summary>
        [Serializable]
        internal sealed class SetSJVMPrmFactory : OptimizedClosures.FSharpFunc<SetVMPrm, FSharpList<ISettableVM>, Unit>
        {
            public OrderPanelVM @this;

            internal SetSJVMPrmFactory(OrderPanelVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(SetVMPrm vmPrm, FSharpList<ISettableVM> vms)
            {
                @this.setSJVMPrm(vmPrm, vms);
                return null;
            }
        }

        /// <summary>Clears one cached order-kind view model.</summary>
        [Serializable]
        internal sealed class ClearSJVMAction : FSharpFunc<KeyValuePair<OrderKind, ISettableVM>, Unit>
        {
            public override Unit Invoke(KeyValuePair<OrderKind, ISettableVM> kv)
            {
                kv.Value.Clear();
                return null;
            }
        }

        /// <summary>The view model of a cached order kind.</summary>
        [Serializable]
        internal sealed class KeyValueSJVMSelector : FSharpFunc<KeyValuePair<OrderKind, ISettableVM>, ISettableVM>
        {
            public override ISettableVM Invoke(KeyValuePair<OrderKind, ISettableVM> kv) => kv.Value;
        }

        /// <summary>The polling query: the panel's ticket, as the two-way panel sends it.</summary>
        [Serializable]
        internal sealed class TicketRender : FSharpFunc<Unit, string>
        {
            public BaseDef.Ticket t;

            internal TicketRender(BaseDef.Ticket t)
            {
                this.t = t;
            }

            public override string Invoke(Unit unitVar) => "Ticket=" + t.ToString();
        }

        /// <summary>
        /// Sets up an order price box: initial price from the provider, steps by the tick size
        /// group, the price pad with the order digits, and the price unit.
        /// </summary>
        [Serializable]
        internal sealed class PriceNBoxInitializer<TBox> : FSharpFunc<TBox, Unit> where TBox : ModelCommonUtil.NumBoxVM
        {
            public string tsGrp;
            public FSharpFunc<Unit, decimal> initF;
            public int padDigits;
            public string unitS;
            public int dec;

            internal PriceNBoxInitializer(string tsGrp, FSharpFunc<Unit, decimal> initF, int padDigits, string unitS, int dec)
            {
                this.tsGrp = tsGrp;
                this.initF = initF;
                this.padDigits = padDigits;
                this.unitS = unitS;
                this.dec = dec;
            }

            public override Unit Invoke(TBox nBox)
            {
                OrderUtil.setPriceNBoxF(initF, tsGrp, "価格入力", 0xA, padDigits, unitS, dec, nBox);
                return null;
            }
        }

        /// <summary>The same set-up for the trigger price box, whose pad and value share one digit count.</summary>
        [Serializable]
        internal sealed class UnitPriceNBoxInitializer<TBox> : FSharpFunc<TBox, Unit> where TBox : ModelCommonUtil.NumBoxVM
        {
            public string tsGrp;
            public FSharpFunc<Unit, decimal> initF;
            public string unitS;
            public int dec;

            internal UnitPriceNBoxInitializer(string tsGrp, FSharpFunc<Unit, decimal> initF, string unitS, int dec)
            {
                this.tsGrp = tsGrp;
                this.initF = initF;
                this.unitS = unitS;
                this.dec = dec;
            }

            public override Unit Invoke(TBox nBox)
            {
                OrderUtil.setPriceNBoxF(initF, tsGrp, "価格入力", 0xA, dec, unitS, dec, nBox);
                return null;
            }
        }
    }
}
