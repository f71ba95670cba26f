using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using ElnoRex.FS;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Common.CommonUtil;

namespace App.OrderFlow
{
    /// <summary>
    /// The simple order popup's pieces its flow calls: the order
    /// panel reply parsers, the ratio and message wiring of the sell mode boxes and the error
    /// paths of the order and start flows.
    /// </summary>
    internal static partial class OrderAsyncHelpers
    {
        /// <summary>
        /// The order panel reply, read with the order panels' own parser: the symbol's order
        /// info, its exchanges and standard price, then the expiry list. A reply whose result code
        /// is not 0 fails with the reply's message.
        /// </summary>
        internal static JsonParseUtil.JsonParser<Tuple<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, ExchangeCode>[], decimal>, Tuple<string, int, bool>[]>> simpleOrderPanelParser
        {
            get
            {
                return JsonParseUtil.JsonParser<Tuple<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, ExchangeCode>[], decimal>, Tuple<string, int, bool>[]>>.NewJsonParser(
                    FuncConvert.FromFunc<JToken, JsonParseUtil.JsonParseResult<Tuple<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, ExchangeCode>[], decimal>, Tuple<string, int, bool>[]>>>(jt =>
                    {
                        var r = JsonParseUtil.runParser(OPanelUtil.initParser, jt);
                        if (r is JsonParseUtil.JsonParseResult<ResultCommon<OPanelInfo, string>>.JParseError err)
                            return JsonParseUtil.JsonParseResult<Tuple<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, ExchangeCode>[], decimal>, Tuple<string, int, bool>[]>>.NewJParseError(err.Item1, jt);
                        var res = JsonParseUtil.getParsingResult(r);
                        if (res is ResultCommon<OPanelInfo, string>.Error rErr)
                            return JsonParseUtil.JsonParseResult<Tuple<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, ExchangeCode>[], decimal>, Tuple<string, int, bool>[]>>.NewJParseError(rErr.Item, jt);
                        OPanelInfo info = ((ResultCommon<OPanelInfo, string>.Success)res).Item;
                        return JsonParseUtil.JsonParseResult<Tuple<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, ExchangeCode>[], decimal>, Tuple<string, int, bool>[]>>.NewJParseSuccess(
                            Tuple.Create(Tuple.Create(info.Info, info.ExInfos, info.StdPrice), info.ExpDays), jt);
                    }));
            }
        }

        /// <summary>
        /// One row of the symbol detail list: its calculated (current) price. A missing field or a
        /// JSON null gives None, and the caller falls back to the standard price.
        /// </summary>
        internal static JsonParseUtil.JsonParser<FSharpOption<decimal>> simpleOrderPanelPriceParser
        {
            get
            {
                return JsonParseUtil.parseOrDefault<FSharpOption<decimal>>(
                    JsonParseUtil.atAs<FSharpOption<decimal>>("CalculatedPrice", FuncConvert.FromFunc<JToken, FSharpOption<decimal>>(jt =>
                        JsonParseUtil.nullOr<decimal>(FuncConvert.FromFunc<JToken, decimal>(v => (decimal)v), jt))),
                    null);
            }
        }

        /// <summary>
        /// Keeps the ratio text of a take-profit or stop-loss box in step with the box: every
        /// entered difference is shown as a percentage of the base price.
        /// </summary>
        internal static void SubscribeNumBoxChanges(decimal orgP, decimal unitQty, Subject<string> ratioSub, ModelCommonUtil.NumBoxVM nBox)
        {
            CommonExtensions.SubscribeToObservable<FSharpOption<decimal>>(nBox.NumOptSub.AsObservable(),
                new OptionIterator(new ProfitRatioUpdater(orgP, unitQty, ratioSub)));
        }

        /// <summary>The quantity box starts at 1.</summary>
        internal sealed class OneDecimalFunc : FSharpFunc<Unit, decimal>
        {
            public override decimal Invoke(Unit unitVar) { return 1m; }
        }

        /// <summary>The take-profit box can be typed in only while take-profit is on.</summary>
        internal sealed class ProfitEnableSetter : FSharpFunc<bool, Unit>
        {
            public SimpleOrderVM @this;
            internal ProfitEnableSetter(SimpleOrderVM @this) { this.@this = @this; }
            public override Unit Invoke(bool use) { this.@this._profitNBox.EnableSub.Value = use; return null; }
        }

        /// <summary>The stop-loss box can be typed in only while stop-loss is on.</summary>
        internal sealed class LossEnableSetter : FSharpFunc<bool, Unit>
        {
            public SimpleOrderVM @this;
            internal LossEnableSetter(SimpleOrderVM @this) { this.@this = @this; }
            public override Unit Invoke(bool use) { this.@this._lossNBox.EnableSub.Value = use; return null; }
        }

        /// <summary>
        /// The price a box's entered difference gives for the held position: the average price
        /// plus (or, for a stop, minus) the difference per share. None when the box is empty or
        /// the popup is not selling a position.
        /// </summary>
        internal static FSharpOption<decimal> SellPriceOfBox(SimpleOrderVM vm, FSharpOption<decimal> diffOpt, decimal sign)
        {
            SimpleOrdMode.SOMSell sell = vm.mode as SimpleOrdMode.SOMSell;
            if (sell == null || diffOpt == null) return null;
            decimal unitQty = vm.pToUnitQty(sell._pos);
            if (unitQty == 0m) return null;
            return FSharpOption<decimal>.Some(vm.posPrice(sell._pos) + sign * diffOpt.Value / unitQty);
        }

        /// <summary>The take-profit line of the confirmation text, empty while take-profit is off.</summary>
        internal sealed class ProfitSellMessageUpdater : FSharpFunc<Tuple<bool, FSharpOption<decimal>>, Unit>
        {
            public SimpleOrderVM @this;
            internal ProfitSellMessageUpdater(SimpleOrderVM @this) { this.@this = @this; }
            public override Unit Invoke(Tuple<bool, FSharpOption<decimal>> useAndDiff)
            {
                FSharpOption<decimal> pOpt = useAndDiff.Item1 ? SellPriceOfBox(this.@this, useAndDiff.Item2, 1m) : null;
                this.@this._complProfitSSub.Value = pOpt == null ? "" : "儲け:指値" + ModelCommonUtil.priceStr(this.@this._ordDecsNum, pOpt.Value) + this.@this._priceUnitNameSub.Value;
                return null;
            }
        }

        /// <summary>The stop-loss line of the confirmation text, empty while stop-loss is off.</summary>
        internal sealed class LossSellMessageUpdater : FSharpFunc<Tuple<bool, FSharpOption<decimal>>, Unit>
        {
            public SimpleOrderVM @this;
            internal LossSellMessageUpdater(SimpleOrderVM @this) { this.@this = @this; }
            public override Unit Invoke(Tuple<bool, FSharpOption<decimal>> useAndDiff)
            {
                FSharpOption<decimal> pOpt = useAndDiff.Item1 ? SellPriceOfBox(this.@this, useAndDiff.Item2, -1m) : null;
                this.@this._complLossSSub.Value = pOpt == null ? "" : "損:逆指値" + ModelCommonUtil.priceStr(this.@this._ordDecsNum, pOpt.Value) + this.@this._priceUnitNameSub.Value + "以下";
                return null;
            }
        }

        /// <summary>"又は" stands between the two lines only while both are on.</summary>
        internal sealed class OrConnectorUpdater : FSharpFunc<Tuple<bool, bool>, Unit>
        {
            public SimpleOrderVM @this;
            internal OrConnectorUpdater(SimpleOrderVM @this) { this.@this = @this; }
            public override Unit Invoke(Tuple<bool, bool> useProfitAndLoss)
            {
                this.@this._complOrSSub.Value = useProfitAndLoss.Item1 && useProfitAndLoss.Item2 ? "又は" : "";
                return null;
            }
        }

        /// <summary>
        /// A failure while handling an order event is logged and told to the user; the popup then
        /// waits for the next order event.
        /// </summary>
        internal static FSharpAsync<Unit> WaitOrderOnError(SimpleOrderVM vm, Exception edi)
        {
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, edi.ToString());
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(ViewInteraction.showErrRetryOrOther,
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => vm.waitOrder()));
        }

        /// <summary>
        /// A failure while loading the popup (order panel request, its parsing, the price) is
        /// logged and told to the user; the load is then tried again from the start.
        /// </summary>
        internal static FSharpAsync<Unit> HandleOrderErrorRetry(SimpleOrderVM vm, Exception edi)
        {
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, edi.ToString());
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<Unit, Unit>(ViewInteraction.showErrRetryOrOther,
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => vm.start()));
        }
    }
}
