/*
 * Function objects that let F# code call back into view models: each subclass of FSharpFunc
 * forwards its Invoke to one method of the OrderTypeSelectViewModel, SymbolInfoExVM or
 * ChartOrderVM it holds, and returns what F# treats as unit. Only PostViewMessageHandler and
 * SetSymbolExDirect take their target in a constructor. The others expose a public viewModel field
 * that must be assigned before Invoke, or the call throws NullReferenceException. Order handlers
 * either pass the fixed BaseDef.Commodity.Genbutsu or read viewModel._marginCmdy at the moment of
 * the call, so a handler built earlier still sees a later change to _marginCmdy.
 */
using System;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    internal static class OrderTypeSelectHandlers
    {
        /// <summary>
        /// Binds the sender once, so code that wants a plain ViewMessage -&gt; unit function can
        /// post messages through GlobalDef.postVMsg without knowing which view model sent them.
        /// </summary>
        [Serializable]
        internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Unit>
        {
            public OrderTypeSelectViewModel sender;

            internal PostViewMessageHandler(OrderTypeSelectViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<OrderTypeSelectViewModel, ViewMessage>(sender, vMsg);
                // Returning null is how a unit result is represented at runtime, and every handler
                // in this file follows that convention.
                return null;
            }
        }

        /// <summary>
        /// _toOrderPanel takes the side as an option, so Buy is wrapped in Some; OpenSellOrderPanel
        /// differs only by passing Sell, and both use CashMrgn.Genbutsu.
        /// </summary>
        [Serializable]
        internal sealed class OpenBuyOrderPanel : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                FSharpOption<BaseDef.Side> side = FSharpOption<BaseDef.Side>.Some(BaseDef.Side.Buy);
                viewModel._toOrderPanel(BaseDef.Commodity.Genbutsu, side, BaseDef.CashMrgn.Genbutsu);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenSellOrderPanel : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                FSharpOption<BaseDef.Side> side = FSharpOption<BaseDef.Side>.Some(BaseDef.Side.Sell);
                viewModel._toOrderPanel(BaseDef.Commodity.Genbutsu, side, BaseDef.CashMrgn.Genbutsu);
                return null;
            }
        }

        /// <summary>
        /// The board, chart, two-way and list handlers pass only a commodity; each Genbutsu version
        /// has a margin twin below that passes _marginCmdy instead.
        /// </summary>
        [Serializable]
        internal sealed class OpenOrderBoard : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toOrderBoard(BaseDef.Commodity.Genbutsu);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenChartOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toChartOrder(BaseDef.Commodity.Genbutsu);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenTwoWayOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toOrder2WAY(BaseDef.Commodity.Genbutsu);
                return null;
            }
        }

        /// <summary>
        /// The button's current Enable is combined with btnEnable using AND, so this handler can
        /// only turn a button off, never on. For example, Enable false with btnEnable true stays
        /// false.
        /// </summary>
        [Serializable]
        internal sealed class SetOptBtnEnableFlagOn : FSharpFunc<ModelCommonUtil.OPTBtnVM, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(ModelCommonUtil.OPTBtnVM x)
            {
                // btnEnable is on the left of &&, so it is always called, even when x.Enable is
                // already false; the third argument true is the only difference from
                // SetOptBtnEnableFlagOff.
                x.Enable = viewModel.btnEnable(BaseDef.Commodity.Genbutsu, viewModel.ticket.SecT, true) && x.Enable;
                return null;
            }
        }

        /// <summary>
        /// Same clearing rule as SetOptBtnEnableFlagOn, but btnEnable receives false as its third
        /// argument.
        /// </summary>
        [Serializable]
        internal sealed class SetOptBtnEnableFlagOff : FSharpFunc<ModelCommonUtil.OPTBtnVM, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(ModelCommonUtil.OPTBtnVM x)
            {
                x.Enable = viewModel.btnEnable(BaseDef.Commodity.Genbutsu, viewModel.ticket.SecT, false) && x.Enable;
                return null;
            }
        }

        /// <summary>
        /// _marginCmdy is read on each Invoke and not stored in the handler, so the panel opens for
        /// whatever commodity the view model holds when the handler runs.
        /// </summary>
        [Serializable]
        internal sealed class OpenNewMarginBuyOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                BaseDef.Commodity commodity = viewModel._marginCmdy;
                FSharpOption<BaseDef.Side> side = FSharpOption<BaseDef.Side>.Some(BaseDef.Side.Buy);
                // CashMrgn.Sinki picks the new-position form of the panel, while the repayment
                // handlers below pass CashMrgn.Hensai with otherwise identical arguments.
                viewModel._toOrderPanel(commodity, side, BaseDef.CashMrgn.Sinki);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenNewMarginSellOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                BaseDef.Commodity commodity = viewModel._marginCmdy;
                FSharpOption<BaseDef.Side> side = FSharpOption<BaseDef.Side>.Some(BaseDef.Side.Sell);
                viewModel._toOrderPanel(commodity, side, BaseDef.CashMrgn.Sinki);
                return null;
            }
        }

        /// <summary>
        /// Same call shape as OpenNewMarginBuyOrder; only the CashMrgn value changes, so these four
        /// margin handlers cover both sides for both Sinki and Hensai.
        /// </summary>
        [Serializable]
        internal sealed class OpenRepaymentBuyOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                BaseDef.Commodity commodity = viewModel._marginCmdy;
                FSharpOption<BaseDef.Side> side = FSharpOption<BaseDef.Side>.Some(BaseDef.Side.Buy);
                viewModel._toOrderPanel(commodity, side, BaseDef.CashMrgn.Hensai);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenRepaymentSellOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                BaseDef.Commodity commodity = viewModel._marginCmdy;
                FSharpOption<BaseDef.Side> side = FSharpOption<BaseDef.Side>.Some(BaseDef.Side.Sell);
                viewModel._toOrderPanel(commodity, side, BaseDef.CashMrgn.Hensai);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenMarginOrderBoard : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toOrderBoard(viewModel._marginCmdy);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenMarginChartOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toChartOrder(viewModel._marginCmdy);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenMarginTwoWayOrder : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toOrder2WAY(viewModel._marginCmdy);
                return null;
            }
        }

        /// <summary>
        /// Margin counterpart of SetOptBtnEnableFlagOff: it checks btnEnable against _marginCmdy
        /// with false as its third argument and keeps the same AND rule, so it can only disable a
        /// button.
        /// </summary>
        [Serializable]
        internal sealed class UpdateMarginOptBtnEnabled : FSharpFunc<ModelCommonUtil.OPTBtnVM, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(ModelCommonUtil.OPTBtnVM x)
            {
                x.Enable = viewModel.btnEnable(viewModel._marginCmdy, viewModel.ticket.SecT, false) && x.Enable;
                return null;
            }
        }

        /// <summary>
        /// Lists Genbutsu orders; OpenMarginOrderList below does the same for the commodity in
        /// _marginCmdy at call time.
        /// </summary>
        [Serializable]
        internal sealed class OpenOrderList : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toOrderList(BaseDef.Commodity.Genbutsu);
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenMarginOrderList : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toOrderList(viewModel._marginCmdy);
                return null;
            }
        }

        /// <summary>
        /// Unlike the other navigation handlers, this one passes no commodity or side.
        /// </summary>
        [Serializable]
        internal sealed class OpenSymbolListRegister : FSharpFunc<Unit, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(Unit unitVar0)
            {
                viewModel._toSymbolListRegister();
                return null;
            }
        }

        /// <summary>
        /// The argument is ignored; the handler exists to turn an object -&gt; unit callback into a
        /// VMCloseOverwrapFromContent message.
        /// </summary>
        [Serializable]
        internal sealed class CloseOverwrapFromContent : FSharpFunc<object, Unit>
        {
            public OrderTypeSelectViewModel viewModel;

            public override Unit Invoke(object arg)
            {
                // The value from postVMsg.Invoke is returned as is instead of null, so the result
                // comes from the view model's own postVMsg function.
                return viewModel.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// Ignores its argument and does nothing. It can fill any object -&gt; unit callback slot
        /// where no action is wanted.
        /// </summary>
        [Serializable]
        internal sealed class NoOpContinuation : FSharpFunc<object, Unit>
        {
            internal NoOpContinuation()
            {
            }

            public override Unit Invoke(object arg)
            {
                return null;
            }
        }
    }

    internal static class MiscViewHandlers
    {
        /// <summary>
        /// Takes the target in its constructor and forwards the symbol and exchange code as one
        /// tuple to SetExDirect without checking them.
        /// </summary>
        [Serializable]
        internal sealed class SetSymbolExDirect : FSharpFunc<Tuple<string, BaseDef.ExchangeCode>, Unit>
        {
            public SymbolInfoExVM _chSInfoVM;

            internal SetSymbolExDirect(SymbolInfoExVM _chSInfoVM)
            {
                this._chSInfoVM = _chSInfoVM;
            }

            public override Unit Invoke(Tuple<string, BaseDef.ExchangeCode> symbolEx)
            {
                _chSInfoVM.SetExDirect(symbolEx);
                return null;
            }
        }

        /// <summary>
        /// Ignores the callback argument and only asks the held ChartOrderVM to restart through
        /// restartReq; viewModel must be assigned before Invoke.
        /// </summary>
        [Serializable]
        internal sealed class RestartChartOrder : FSharpFunc<object, Unit>
        {
            public ChartOrderVM viewModel;

            public override Unit Invoke(object arg)
            {
                viewModel.restartReq();
                return null;
            }
        }
    }
}
