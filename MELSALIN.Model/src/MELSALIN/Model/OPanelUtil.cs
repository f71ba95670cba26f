/*
 * Parses the order panel's JSON reply and builds view-model helpers for the panel's buttons and
 * labels. ParseResultStep starts a chain of step closures. A non-zero result code yields an error
 * carrying Message. A zero code reads the Symbol object field by field, with each step capturing
 * everything read so far and binding the next parser, then reads ExpireList and
 * OrderTimeTriggerInitHHmm and ends in a success holding OPanelInfo. toChoiceBtnVM2 ties a row of
 * buttons to one shared selection subject, and sideOptToGL derives a direction and its label from
 * a side subject. Several static properties forward to shared values held by OrderPanelHelper, and
 * some of them are settable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NS = Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Quotations;
using MELSALIN.Common;

namespace MELSALIN.Model {
  using OrderSymbolTuple = System.Tuple<OrderUtil.OrderSymbolInfo2, System.Tuple<string, BaseDef.ExchangeCode>[], BaseDef.SecT, bool, decimal, System.Tuple<decimal, decimal>, System.Tuple<bool, bool, bool, bool>, System.Tuple<System.Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>, System.Tuple<decimal, decimal>, decimal, decimal>>;

  // 発注パネル用のクラス
  [AutoOpen]
  public static class OPanelUtil {
    /// <summary>
    /// Gives the reply parser held by OrderPanelHelper. Its result is a ResultCommon whose success
    /// case is OPanelInfo and whose error case is a message string, the same shape ParseResultStep
    /// produces.
    /// </summary>
    public static JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>> initParser {
      get { return global::Trading.Orders.OrderPanelHelper.OPanelInfoResultParser; }
    }

    /// <summary>
    /// Parses the Symbol object as a chain of steps, each binding one field and passing everything
    /// read so far to the next, in this order: symbol info and exchanges, SecurityType, CashSymbol,
    /// StandardPrice, price limits, margin flags, margin terms, rate spread, MarketOrderMarginPer,
    /// HoldPriceMarginPer.
    /// </summary>
    internal static JsonParseUtil.JsonParser<OrderSymbolTuple> OrderSymbolParser {
      // This is read from OrderPanelHelper on each access, so code using this property sees
      // whatever parser that helper holds at the time. ParseResultStep reads it through this
      // property when it parses the Symbol object.
      get { return global::Trading.Orders.OrderPanelHelper.OrderSymbolInfoParser; }
    }

    /// <summary>
    /// The parser's result pairs the symbol's SA info and price info with an optional Price. This
    /// is the same triple that ParseSymbolPriceStep, ParsePriceStep and BuildSymbolPriceTuple
    /// assemble, in that order.
    /// </summary>
    public static JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>> initParserSA {
      get { return global::Trading.Orders.OrderPanelHelper.SymbolInfoParser; }
    }

    /// <summary>
    /// Holds four functions: one taking unit and three mapping a decimal to a decimal. ZeroDecimal,
    /// AddLuwOffset, AddLuxOffset and DecimalIdentity below have exactly these shapes.
    /// </summary>
    public static Tuple<FSharpFunc<Unit, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>> defBoxPrm {
      get { return global::Trading.Orders.OrderPanelHelper.PriceTickFunctions; }
    }

    /// <summary>
    /// AddLuwOffset adds this value to its input. The value is read from OrderPanelHelper on each
    /// call, so a change there shows up in the next addition.
    /// </summary>
    internal static decimal LowerUnitWidth {
      get { return global::Trading.Orders.OrderPanelHelper.One; }
    }

    /// <summary>
    /// Reads MinusOne, while LowerUnitWidth reads One. AddLuxOffset adds this value, so changing
    /// either source shifts the matching offset function.
    /// </summary>
    internal static decimal UpperUnitWidth {
      get { return global::Trading.Orders.OrderPanelHelper.MinusOne; }
    }

    /// <summary>
    /// The unit argument is ignored; it only lets the method be called like an F# function taking
    /// unit.
    /// </summary>
    internal static void SyncButtonStates<a>(CommonUtil.Subject<a> seleSub, FSharpList<Tuple<ModelCommonUtil.OPTBtnVM, a>> vmVs, Unit unitVar0) {
      // UpdateBtnOn reads seleSub.Value for every pair, so the on states reflect the subject's
      // value at the moment this runs. An empty list does nothing.
      ListModule.Iterate<Tuple<ModelCommonUtil.OPTBtnVM, a>>(new UpdateBtnOn<a>(seleSub), vmVs);
    }

    /// <summary>
    /// Builds one button per choice, all sharing one selection subject that starts at initV.
    /// Clicking a button stores its value in the subject, and every change re-marks which button is
    /// on.
    /// </summary>
    public static Tuple<CommonUtil.Subject<a>, FSharpList<ModelCommonUtil.OPTBtnVM>> toChoiceBtnVM2<a>(FSharpList<Tuple<ChoiceSType, a, CommonUtil.Subject<bool>>> nameVEs, a initV) {
      // The subject is created already holding initV, so the selection can be read before any
      // button is clicked.
      CommonUtil.Subject<a> seleSub = new CommonUtil.Subject<a>(initV);
      // Creating each button also subscribes its enabled state to that item's enable subject and
      // wires its click to store the item's value in seleSub. The resulting list keeps the input
      // order.
      FSharpList<Tuple<ModelCommonUtil.OPTBtnVM, a>> vmVs = ListModule.Map<Tuple<ChoiceSType, a, CommonUtil.Subject<bool>>, Tuple<ModelCommonUtil.OPTBtnVM, a>>(new ChoiceToBtnVM<a>(seleSub), nameVEs);
      // The refresh ignores the value it is handed. It re-reads the selection through
      // SyncButtonStates and compares every button again.
      FSharpFunc<a, Unit> refresh = new RefreshSelection<a>(seleSub, vmVs);
      // Wraps the subject's Changed event as an observable, so the refresh runs on every later
      // selection change.
      IObservable<a> changed = RuntimeHelpers.CreateEvent<FSharpHandler<a>, a>(new SubscribeChanged<a>(seleSub), new UnsubscribeChanged<a>(seleSub), new HandlerFactory<a>());
      // The add and remove closures attach the handler to seleSub.Changed, so from here on every
      // raise of Changed runs the refresh.
      CommonExtensions.AddToObservable<a>(changed, refresh);
      // Sets the on state once now, because the initial value was set before the refresh was wired
      // and raised no change.
      SyncButtonStates<a>(seleSub, vmVs, null);
      // Returns the shared subject, so callers can read or set the selection, together with the
      // buttons alone, stripped of their values and in input order.
      return Tuple.Create<CommonUtil.Subject<a>, FSharpList<ModelCommonUtil.OPTBtnVM>>(seleSub, ListModule.Map<Tuple<ModelCommonUtil.OPTBtnVM, a>, ModelCommonUtil.OPTBtnVM>(new BtnVMFromPair<a>(), vmVs));
    }

    /// <summary>
    /// Turns (name, value) pairs into the triple toChoiceBtnVM2 expects by adding a fresh enable
    /// subject per item.
    /// </summary>
    public static FSharpList<Tuple<a, b, CommonUtil.Subject<bool>>> asNVE<a, b>(FSharpList<Tuple<a, b>> list) {
      // Order is kept, and an empty list gives an empty list. Each element gets its own subject,
      // so disabling one item never affects another.
      return ListModule.Map<Tuple<a, b>, Tuple<a, b, CommonUtil.Subject<bool>>>(new PairToTripleWithSubject<a, b>(), list);
    }

    /// <summary>
    /// Returns a handler that opens the price-entry popup. infoF and ticketF are called again each
    /// time it fires, so the popup shows the values current at that moment.
    /// </summary>
    public static FSharpFunc<b, a> toBoardInpF<a, b>(FSharpFunc<Unit, Tuple<string, string, int, Tuple<decimal, decimal>, string>> infoF, FSharpFunc<Unit, BaseDef.Ticket> ticketF, FSharpFunc<ViewMessage, a> vMsgF, FSharpFunc<RowPrice, Unit> rowPriceF) {
      // Row price callbacks arrive as options; None is ignored and only Some reaches rowPriceF.
      FSharpFunc<FSharpOption<RowPrice>, Unit> rowPriceOptF = new IterateOptionalRowPrice(rowPriceF);
      // None of the four functions is called here. The popup closure only captures them until the
      // handler fires.
      return new BoardInputPopup<a, b>(infoF, ticketF, vMsgF, rowPriceOptF);
    }

    /// <summary>
    /// Each entry pairs a caption with a value, the (name, value) shape that asNVE accepts. The
    /// list comes from OrderPanelHelper on each access.
    /// </summary>
    public static FSharpList<Tuple<string, TrgPriceT>> trgPriceTs {
      get { return global::Trading.Orders.OrderPanelHelper.TriggerPriceOptions; }
    }

    /// <summary>
    /// Pairs captions with optional session kinds, so an entry can carry no session kind at all.
    /// </summary>
    public static FSharpList<Tuple<string, FSharpOption<SessionKind>>> baOpts {
      get { return global::Trading.Orders.OrderPanelHelper.SessionOptions; }
    }

    /// <summary>
    /// Returns two subjects derived from sideOptSub: the direction computed by SideToGteLte with
    /// asInvert, and its display text computed by GteLteToString.
    /// </summary>
    public static Tuple<CommonUtil.Subject<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>>, CommonUtil.Subject<string>> sideOptToGL(bool asInvert, CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub) {
      // The direction subject follows the side subject; the label subject below follows the
      // direction subject, so a side change updates both in that order.
      Tuple<CommonUtil.Subject<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>>, IDisposable> kindRes = CommonUtil.strongObToSub<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>>(ObservableModule.Map<FSharpOption<BaseDef.Side>, FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>>(new SideToGteLte(asInvert), sideOptSub.AsObservable()));
      // The label below is built from subKind rather than from sideOptSub. The side-to-direction
      // rule therefore exists only in SideToGteLte, and the label depends only on the direction.
      CommonUtil.Subject<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>> subKind = kindRes.Item1;
      // The disposables returned with each subject are dropped here, so neither mapping is ever
      // unsubscribed by this method.
      Tuple<CommonUtil.Subject<string>, IDisposable> labelRes = CommonUtil.strongObToSub<string>(ObservableModule.Map<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>, string>(new GteLteToString(), subKind.AsObservable()));
      return Tuple.Create(subKind, labelRes.Item1);
    }

    /// <summary>
    /// The setter replaces a shared factory used for all commodities, so a new value affects every
    /// later caller.
    /// </summary>
    public static Func<BaseDef.Commodity, OrderPanelVMPrm> comToOPanelVMPrm {
      // Reads the shared factory from OrderPanelHelper. Callers get a function to apply per
      // commodity, not a fixed parameter set.
      get { return global::Trading.Orders.OrderPanelHelper.OrderPanelParamFactory; }
      // Writes straight into OrderPanelHelper with no check, so whatever value is given, including
      // null, is stored as is.
      set { global::Trading.Orders.OrderPanelHelper.OrderPanelParamFactory = value; }
    }

    /// <summary>
    /// Given three or fewer buttons, returns exactly three: the given ones first, then hidden
    /// padding buttons.
    /// </summary>
    public static FSharpList<ModelCommonUtil.OPTBtnVM> to3BtnVMs(FSharpList<ModelCommonUtil.OPTBtnVM> vms) {
      // More than three buttons is a hard failure rather than a truncation, so callers must never
      // pass four or more.
      if (vms.Length > 3) {
        // PrintFormatToStringThenFail throws with this message, so this branch never returns a
        // list. The format string has no placeholders, so the message is fixed text.
        return PrintfModule.PrintFormatToStringThenFail<FSharpList<ModelCommonUtil.OPTBtnVM>, FSharpList<ModelCommonUtil.OPTBtnVM>>(new PrintfFormat<FSharpList<ModelCommonUtil.OPTBtnVM>, Unit, string, FSharpList<ModelCommonUtil.OPTBtnVM>>("to3BtnVMs:vms.len must be LE 3."));
      }
      else {
        // Pads the list to exactly three buttons. RangeInt32(0, 1, 2 - len) yields 3 - len
        // indices, so len 1 adds two hidden buttons, len 3 adds none (range 0..-1 is empty), and
        // len 0 adds three.
        FSharpList<ModelCommonUtil.OPTBtnVM> hiddenVMs = ListModule.Map<int, ModelCommonUtil.OPTBtnVM>(new CreateHiddenBtnVM(), SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, 2 - vms.Length))));
        // The given buttons keep their positions at the front and the padding goes at the end, so
        // a list of two becomes [b1; b2; hidden].
        return ListModule.Append<ModelCommonUtil.OPTBtnVM>(vms, hiddenVMs);
      }
    }

    /// <summary>
    /// Shared label text; setting it changes the label for every later reader.
    /// </summary>
    public static string _derivTuujouSasiS {
      // Reads OrderPanelHelper.LimitOrderLabel on each access, so a change made through the setter
      // is seen at once.
      get { return global::Trading.Orders.OrderPanelHelper.LimitOrderLabel; }
      // Writes through to OrderPanelHelper.LimitOrderLabel, so this property and that member
      // always agree.
      set { global::Trading.Orders.OrderPanelHelper.LimitOrderLabel = value; }
    }

    /// <summary>
    /// Reads and writes OrderPanelHelper.MarketOrderLabel in the same way, so setting it changes
    /// the label for every later reader.
    /// </summary>
    public static string _derivTuujouNariS {
      get { return global::Trading.Orders.OrderPanelHelper.MarketOrderLabel; }
      set { global::Trading.Orders.OrderPanelHelper.MarketOrderLabel = value; }
    }

    /// <summary>
    /// Converter for the SecurityType field, used by ParseSecurityTypeStep.
    /// </summary>
    internal sealed class SecTypeFromJson : FSharpFunc<JToken, BaseDef.SecT> {
      internal SecTypeFromJson() {
      }
      /// <summary>
      /// A token that the explicit int conversion of Newtonsoft cannot handle, such as an object or
      /// an array, makes the conversion throw.
      /// </summary>
      public override BaseDef.SecT Invoke(JToken x) {
        // The JSON number is read as an int and cast straight to SecT, so an unknown code produces
        // an enum value with no named member rather than an error.
        return (BaseDef.SecT)(int)x;
      }
    }

    /// <summary>
    /// Converts the CashSymbol token with Newtonsoft's explicit bool conversion. A token it cannot
    /// convert throws instead of giving false.
    /// </summary>
    internal sealed class BoolFromJson : FSharpFunc<JToken, bool> {
      internal BoolFromJson() {
      }
      public override bool Invoke(JToken jt) {
        return (bool)jt;
      }
    }

    /// <summary>
    /// Converter for StandardPrice, used by ParseStandardPriceStep. Unlike the market-order and
    /// hold-price converters, its field has no fallback value.
    /// </summary>
    internal sealed class StandardPriceFromJson : FSharpFunc<JToken, decimal> {
      internal StandardPriceFromJson() {
      }
      public override decimal Invoke(JToken value) {
        return (decimal)value;
      }
    }

    /// <summary>
    /// Converter for MarketOrderMarginPer, used inside the parser that ParseMarketOrderStep gives a
    /// 0 fallback.
    /// </summary>
    internal sealed class MarketOrderMarginFromJson : FSharpFunc<JToken, decimal> {
      internal MarketOrderMarginFromJson() {
      }
      public override decimal Invoke(JToken value) {
        return (decimal)value;
      }
    }

    /// <summary>
    /// Converter for HoldPriceMarginPer, used inside the parser that ParseHoldPriceStep gives a 0
    /// fallback.
    /// </summary>
    internal sealed class HoldPriceMarginFromJson : FSharpFunc<JToken, decimal> {
      internal HoldPriceMarginFromJson() {
      }
      public override decimal Invoke(JToken value) {
        return (decimal)value;
      }
    }

    /// <summary>
    /// Last link of the symbol chain. It receives HoldPriceMarginPer, reads nothing more and
    /// succeeds with all ten collected values as one tuple.
    /// </summary>
    internal sealed class FinishOrderInfo : FSharpFunc<decimal, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      /// <summary>
      /// These fields hold the values that earlier steps already parsed, carried along unchanged
      /// from step to step.
      /// </summary>
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      public bool cashSymbol;
      public decimal standardPrice;
      public Tuple<decimal, decimal> luBounds;
      public Tuple<bool, bool, bool, bool> marginFlags;
      public Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs;
      public Tuple<decimal, decimal> ttSpreadBounds;
      public decimal marketOrderMarginPer;
      /// <summary>
      /// Arguments are positional and several share a type: two decimal pairs, and standardPrice
      /// with marketOrderMarginPer. Swapping two of them still compiles but mixes the values.
      /// </summary>
      internal FinishOrderInfo(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType, bool cashSymbol, decimal standardPrice, Tuple<decimal, decimal> luBounds, Tuple<bool, bool, bool, bool> marginFlags, Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs, Tuple<decimal, decimal> ttSpreadBounds, decimal marketOrderMarginPer) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
        this.cashSymbol = cashSymbol;
        this.standardPrice = standardPrice;
        this.luBounds = luBounds;
        this.marginFlags = marginFlags;
        this.marginTTs = marginTTs;
        this.ttSpreadBounds = ttSpreadBounds;
        this.marketOrderMarginPer = marketOrderMarginPer;
      }
      /// <summary>
      /// Return makes a parser that succeeds with the tuple. Items one to seven come straight from
      /// the fields, and the eighth is the nested Rest tuple.
      /// </summary>
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(decimal holdPriceMarginPer) {
        // Packs the last four values into the nested Rest tuple as (margin terms, spread bounds,
        // market-order margin, hold-price margin); ParseExpireListStep reads them back from Rest
        // by these positions.
        return JsonParseUtil.jparser.Return<OrderSymbolTuple>(new OrderSymbolTuple(info, exInfos, secType, cashSymbol, standardPrice, luBounds, marginFlags, Tuple.Create(marginTTs, ttSpreadBounds, marketOrderMarginPer, holdPriceMarginPer)));
      }
    }

    /// <summary>
    /// Receives MarketOrderMarginPer from the step before and reads HoldPriceMarginPer next. Like
    /// the other steps, it is named for the value it asks for, not for the one it receives.
    /// </summary>
    internal sealed class ParseHoldPriceStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      public bool cashSymbol;
      public decimal standardPrice;
      public Tuple<decimal, decimal> luBounds;
      public Tuple<bool, bool, bool, bool> marginFlags;
      public Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs;
      public Tuple<decimal, decimal> ttSpreadBounds;
      internal ParseHoldPriceStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType, bool cashSymbol, decimal standardPrice, Tuple<decimal, decimal> luBounds, Tuple<bool, bool, bool, bool> marginFlags, Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs, Tuple<decimal, decimal> ttSpreadBounds) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
        this.cashSymbol = cashSymbol;
        this.standardPrice = standardPrice;
        this.luBounds = luBounds;
        this.marginFlags = marginFlags;
        this.marginTTs = marginTTs;
        this.ttSpreadBounds = ttSpreadBounds;
      }
      /// <summary>
      /// The argument is the market-order margin. It is not used here, only handed on to
      /// FinishOrderInfo.
      /// </summary>
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(decimal marketOrderMarginPer) {
        // atAs reads the named field with the given converter. The fallback is attached on the
        // following line.
        JsonParseUtil.JsonParser<decimal> holdPriceParser = JsonParseUtil.atAs<decimal>("HoldPriceMarginPer", new HoldPriceMarginFromJson());
        // HoldPriceMarginPer is optional and defaults to 0 when missing or unreadable.
        JsonParseUtil.JsonParser<decimal> withDefault = FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), holdPriceParser, 0m);
        // Bind runs the hold-price parser and passes its value, or the 0 default, to
        // FinishOrderInfo.
        return JsonParseUtil.jparser.Bind<decimal, OrderSymbolTuple>(withDefault, new FinishOrderInfo(info, exInfos, secType, cashSymbol, standardPrice, luBounds, marginFlags, marginTTs, ttSpreadBounds, marketOrderMarginPer));
      }
    }

    /// <summary>
    /// Receives the rate spread bounds and reads MarketOrderMarginPer next.
    /// </summary>
    internal sealed class ParseMarketOrderStep : FSharpFunc<Tuple<decimal, decimal>, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      public bool cashSymbol;
      public decimal standardPrice;
      public Tuple<decimal, decimal> luBounds;
      public Tuple<bool, bool, bool, bool> marginFlags;
      public Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs;
      internal ParseMarketOrderStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType, bool cashSymbol, decimal standardPrice, Tuple<decimal, decimal> luBounds, Tuple<bool, bool, bool, bool> marginFlags, Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
        this.cashSymbol = cashSymbol;
        this.standardPrice = standardPrice;
        this.luBounds = luBounds;
        this.marginFlags = marginFlags;
        this.marginTTs = marginTTs;
      }
      /// <summary>
      /// ttSpreadBounds is the decimal pair that ttRateParser produced in ParseTtRateStep.
      /// </summary>
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(Tuple<decimal, decimal> ttSpreadBounds) {
        // Reads MarketOrderMarginPer from the same Symbol object as the earlier fields.
        JsonParseUtil.JsonParser<decimal> marketOrderParser = JsonParseUtil.atAs<decimal>("MarketOrderMarginPer", new MarketOrderMarginFromJson());
        // MarketOrderMarginPer is optional and defaults to 0 when missing or unreadable.
        JsonParseUtil.JsonParser<decimal> withDefault = FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), marketOrderParser, 0m);
        // The market-order value, or its 0 default, becomes the Invoke argument of
        // ParseHoldPriceStep.
        return JsonParseUtil.jparser.Bind<decimal, OrderSymbolTuple>(withDefault, new ParseHoldPriceStep(info, exInfos, secType, cashSymbol, standardPrice, luBounds, marginFlags, marginTTs, ttSpreadBounds));
      }
    }

    /// <summary>
    /// Receives the margin-term pair and runs OrderUtil.ttRateParser. The decimal pair that parser
    /// produces becomes the spread bounds.
    /// </summary>
    internal sealed class ParseTtRateStep : FSharpFunc<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      public bool cashSymbol;
      public decimal standardPrice;
      public Tuple<decimal, decimal> luBounds;
      public Tuple<bool, bool, bool, bool> marginFlags;
      internal ParseTtRateStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType, bool cashSymbol, decimal standardPrice, Tuple<decimal, decimal> luBounds, Tuple<bool, bool, bool, bool> marginFlags) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
        this.cashSymbol = cashSymbol;
        this.standardPrice = standardPrice;
        this.luBounds = luBounds;
        this.marginFlags = marginFlags;
      }
      /// <summary>
      /// The margin terms are only stored at this step. The rate parser is the only thing that runs
      /// here.
      /// </summary>
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs) {
        return JsonParseUtil.jparser.Bind<Tuple<decimal, decimal>, OrderSymbolTuple>(OrderUtil.ttRateParser, new ParseMarketOrderStep(info, exInfos, secType, cashSymbol, standardPrice, luBounds, marginFlags, marginTTs));
      }
    }

    /// <summary>
    /// Receives the four margin flags and runs ModelCommonUtil.mrgnTTsParser to get the pair of
    /// margin-term arrays.
    /// </summary>
    internal sealed class ParseMrgnTTsStep : FSharpFunc<Tuple<bool, bool, bool, bool>, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      public bool cashSymbol;
      public decimal standardPrice;
      public Tuple<decimal, decimal> luBounds;
      internal ParseMrgnTTsStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType, bool cashSymbol, decimal standardPrice, Tuple<decimal, decimal> luBounds) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
        this.cashSymbol = cashSymbol;
        this.standardPrice = standardPrice;
        this.luBounds = luBounds;
      }
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(Tuple<bool, bool, bool, bool> marginFlags) {
        // If mrgnTTsParser fails, Bind stops here and no later field of the symbol is read.
        return JsonParseUtil.jparser.Bind<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>, OrderSymbolTuple>(ModelCommonUtil.mrgnTTsParser, new ParseTtRateStep(info, exInfos, secType, cashSymbol, standardPrice, luBounds, marginFlags));
      }
    }

    /// <summary>
    /// Receives the price-limit pair as luBounds and runs OrderUtil.marginParser to get the four
    /// margin flags.
    /// </summary>
    internal sealed class ParseMarginPairStep : FSharpFunc<Tuple<decimal, decimal>, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      public bool cashSymbol;
      public decimal standardPrice;
      internal ParseMarginPairStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType, bool cashSymbol, decimal standardPrice) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
        this.cashSymbol = cashSymbol;
        this.standardPrice = standardPrice;
      }
      /// <summary>
      /// luBounds is the pair produced by pLimitParser, which ParsePLimitStep ran.
      /// </summary>
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(Tuple<decimal, decimal> luBounds) {
        return JsonParseUtil.jparser.Bind<Tuple<bool, bool, bool, bool>, OrderSymbolTuple>(OrderUtil.marginParser, new ParseMrgnTTsStep(info, exInfos, secType, cashSymbol, standardPrice, luBounds));
      }
    }

    /// <summary>
    /// Receives StandardPrice and runs OrderUtil.pLimitParser to get the price-limit pair.
    /// </summary>
    internal sealed class ParsePLimitStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      public bool cashSymbol;
      internal ParsePLimitStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType, bool cashSymbol) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
        this.cashSymbol = cashSymbol;
      }
      /// <summary>
      /// standardPrice is the value that StandardPriceFromJson produced in the step before.
      /// </summary>
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(decimal standardPrice) {
        return JsonParseUtil.jparser.Bind<Tuple<decimal, decimal>, OrderSymbolTuple>(OrderUtil.pLimitParser, new ParseMarginPairStep(info, exInfos, secType, cashSymbol, standardPrice));
      }
    }

    /// <summary>
    /// Receives CashSymbol and reads StandardPrice next.
    /// </summary>
    internal sealed class ParseStandardPriceStep : FSharpFunc<bool, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public BaseDef.SecT secType;
      internal ParseStandardPriceStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, BaseDef.SecT secType) {
        this.info = info;
        this.exInfos = exInfos;
        this.secType = secType;
      }
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(bool cashSymbol) {
        // StandardPrice has no fallback, so a missing value fails the symbol parse.
        return JsonParseUtil.jparser.Bind<decimal, OrderSymbolTuple>(JsonParseUtil.atAs<decimal>("StandardPrice", new StandardPriceFromJson()), new ParsePLimitStep(info, exInfos, secType, cashSymbol));
      }
    }

    /// <summary>
    /// Receives the security type and reads CashSymbol next.
    /// </summary>
    internal sealed class ParseCashSymbolStep : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      public OrderUtil.OrderSymbolInfo2 info;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      internal ParseCashSymbolStep(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos) {
        this.info = info;
        this.exInfos = exInfos;
      }
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(BaseDef.SecT secType) {
        // CashSymbol has no fallback, so a missing value fails the symbol parse.
        return JsonParseUtil.jparser.Bind<bool, OrderSymbolTuple>(JsonParseUtil.atAs<bool>("CashSymbol", new BoolFromJson()), new ParseStandardPriceStep(info, exInfos, secType));
      }
    }

    /// <summary>
    /// Takes the pair of symbol info and exchange list, splits it and reads SecurityType. Every
    /// later step in the chain hangs off this one.
    /// </summary>
    internal sealed class ParseSecurityTypeStep : FSharpFunc<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>, JsonParseUtil.JsonParser<OrderSymbolTuple>> {
      internal ParseSecurityTypeStep() {
      }
      public override JsonParseUtil.JsonParser<OrderSymbolTuple> Invoke(Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]> symbolInfo) {
        // Item1 is the symbol info and Item2 is the exchange list. Both are passed down unchanged
        // through every later step.
        OrderUtil.OrderSymbolInfo2 info = symbolInfo.Item1;
        Tuple<string, BaseDef.ExchangeCode>[] exInfos = symbolInfo.Item2;
        // SecurityType has no fallback, so a missing value fails the symbol parse.
        return JsonParseUtil.jparser.Bind<BaseDef.SecT, OrderSymbolTuple>(JsonParseUtil.atAs<BaseDef.SecT>("SecurityType", new SecTypeFromJson()), new ParseCashSymbolStep(info, exInfos));
      }
    }

    /// <summary>
    /// Plain int conversion of a token, the same conversion that JTokenToHhmmInt performs.
    /// </summary>
    internal sealed class JTokenToInt : FSharpFunc<JToken, int> {
      internal JTokenToInt() {
      }
      public override int Invoke(JToken value) {
        return (int)value;
      }
    }

    /// <summary>
    /// Turns the Message token into text for the error result of ParseResultStep.
    /// </summary>
    internal sealed class JTokenToString : FSharpFunc<JToken, string> {
      internal JTokenToString() {
      }
      public override string Invoke(JToken value) {
        // A null token gives an empty string; otherwise the text is formatted with the invariant
        // culture when the value supports it.
        object boxed = value;
        if (boxed != null) {
          IFormattable formattable = boxed as IFormattable;
          if (formattable != null) {
            // A null format asks for the value's default format. The invariant culture keeps
            // numbers free of local separators, so 1.5 stays 1.5 rather than becoming 1,5.
            return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
          }
          // Tokens that are not IFormattable fall back to their own ToString.
          return boxed.ToString();
        }
        // Gives empty text rather than null for a null token.
        return "";
      }
    }

    /// <summary>
    /// Turns the message into an Error value. The parser itself still succeeds, so callers see the
    /// failure only inside the ResultCommon.
    /// </summary>
    internal sealed class ParseErrorMessage : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>>> {
      internal ParseErrorMessage() {
      }
      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>> Invoke(string message) {
        return JsonParseUtil.jparser.Return<CommonUtil.ResultCommon<OPanelInfo, string>>(CommonUtil.ResultCommon<OPanelInfo, string>.NewError(message));
      }
    }

    /// <summary>
    /// Reads OrderTimeTriggerInitHHmm as a plain int with no range check, so a token of 930 gives
    /// 930.
    /// </summary>
    internal sealed class JTokenToHhmmInt : FSharpFunc<JToken, int> {
      internal JTokenToHhmmInt() {
      }
      public override int Invoke(JToken value) {
        return (int)value;
      }
    }

    /// <summary>
    /// Final step of the reply parse. It receives the trigger time and returns a success holding
    /// the panel information.
    /// </summary>
    internal sealed class BuildOPanelInfo : FSharpFunc<int, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>>> {
      public Tuple<decimal, decimal> ttSpreadBounds;
      public decimal standardPrice;
      public BaseDef.SecT secT;
      public Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs;
      public decimal marketOrderMarginPer;
      public Tuple<bool, bool, bool, bool> marginFlags;
      public Tuple<decimal, decimal> luBounds;
      public OrderUtil.OrderSymbolInfo2 info;
      public decimal holdPriceMarginPer;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public bool cashSym;
      public Tuple<string, int, bool>[] expireList;
      /// <summary>
      /// The argument order differs from FinishOrderInfo's and starts with the spread bounds.
      /// Callers pass by position, so this order must match the call in ParseTriggerTimeStep.
      /// </summary>
      internal BuildOPanelInfo(Tuple<decimal, decimal> ttSpreadBounds, decimal standardPrice, BaseDef.SecT secT, Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs, decimal marketOrderMarginPer, Tuple<bool, bool, bool, bool> marginFlags, Tuple<decimal, decimal> luBounds, OrderUtil.OrderSymbolInfo2 info, decimal holdPriceMarginPer, Tuple<string, BaseDef.ExchangeCode>[] exInfos, bool cashSym, Tuple<string, int, bool>[] expireList) {
        this.ttSpreadBounds = ttSpreadBounds;
        this.standardPrice = standardPrice;
        this.secT = secT;
        this.marginTTs = marginTTs;
        this.marketOrderMarginPer = marketOrderMarginPer;
        this.marginFlags = marginFlags;
        this.luBounds = luBounds;
        this.info = info;
        this.holdPriceMarginPer = holdPriceMarginPer;
        this.exInfos = exInfos;
        this.cashSym = cashSym;
        this.expireList = expireList;
      }
      /// <summary>
      /// triggerInitHhmm is the parsed OrderTimeTriggerInitHHmm, or 0 when the fallback applied.
      /// </summary>
      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>> Invoke(int triggerInitHhmm) {
        // The margin-term pair is split here: Item1 and Item2 go into separate constructor
        // arguments of the panel information.
        OPanelInfo panelInfo = new OPanelInfo(info, exInfos, expireList, secT, cashSym, standardPrice, luBounds, marginFlags, marginTTs.Item1, marginTTs.Item2, triggerInitHhmm, ttSpreadBounds, marketOrderMarginPer, holdPriceMarginPer);
        // Always a success here. Within this chain, error results come only from ParseErrorMessage
        // on the non-zero branch of ParseResultStep.
        return JsonParseUtil.jparser.Return<CommonUtil.ResultCommon<OPanelInfo, string>>(CommonUtil.ResultCommon<OPanelInfo, string>.NewSuccess(panelInfo));
      }
    }

    /// <summary>
    /// Receives the parsed expiry list and reads the trigger time from the reply.
    /// </summary>
    internal sealed class ParseTriggerTimeStep : FSharpFunc<Tuple<string, int, bool>[], JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>>> {
      public Tuple<decimal, decimal> ttSpreadBounds;
      public decimal standardPrice;
      public BaseDef.SecT secT;
      public Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs;
      public decimal marketOrderMarginPer;
      public Tuple<bool, bool, bool, bool> marginFlags;
      public Tuple<decimal, decimal> luBounds;
      public OrderUtil.OrderSymbolInfo2 info;
      public decimal holdPriceMarginPer;
      public Tuple<string, BaseDef.ExchangeCode>[] exInfos;
      public bool cashSym;
      internal ParseTriggerTimeStep(Tuple<decimal, decimal> ttSpreadBounds, decimal standardPrice, BaseDef.SecT secT, Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs, decimal marketOrderMarginPer, Tuple<bool, bool, bool, bool> marginFlags, Tuple<decimal, decimal> luBounds, OrderUtil.OrderSymbolInfo2 info, decimal holdPriceMarginPer, Tuple<string, BaseDef.ExchangeCode>[] exInfos, bool cashSym) {
        this.ttSpreadBounds = ttSpreadBounds;
        this.standardPrice = standardPrice;
        this.secT = secT;
        this.marginTTs = marginTTs;
        this.marketOrderMarginPer = marketOrderMarginPer;
        this.marginFlags = marginFlags;
        this.luBounds = luBounds;
        this.info = info;
        this.holdPriceMarginPer = holdPriceMarginPer;
        this.exInfos = exInfos;
        this.cashSym = cashSym;
      }
      /// <summary>
      /// expireList is the array built by arrayAs with OrderUtil.expDayParser, holding one (string,
      /// int, bool) triple per element.
      /// </summary>
      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>> Invoke(Tuple<string, int, bool>[] expireList) {
        JsonParseUtil.JsonParser<int> triggerTimeParser = JsonParseUtil.atAs<int>("OrderTimeTriggerInitHHmm", new JTokenToHhmmInt());
        // A missing or unreadable OrderTimeTriggerInitHHmm falls back to 0 instead of failing the
        // parse.
        JsonParseUtil.JsonParser<int> withDefault = FSharpFunc<JsonParseUtil.JsonParser<int>, int>.InvokeFast<JsonParseUtil.JsonParser<int>>(JsonParseUtil.op_LessBarGreater<int>(), triggerTimeParser, 0);
        // Bind hands the time, or its 0 default, to BuildOPanelInfo together with everything
        // gathered so far.
        return JsonParseUtil.jparser.Bind<int, CommonUtil.ResultCommon<OPanelInfo, string>>(withDefault, new BuildOPanelInfo(ttSpreadBounds, standardPrice, secT, marginTTs, marketOrderMarginPer, marginFlags, luBounds, info, holdPriceMarginPer, exInfos, cashSym, expireList));
      }
    }

    /// <summary>
    /// Joins the symbol chain to the reply-level fields. It unpacks the symbol tuple into separate
    /// values and then reads ExpireList.
    /// </summary>
    internal sealed class ParseExpireListStep : FSharpFunc<OrderSymbolTuple, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>>> {
      internal ParseExpireListStep() {
      }
      /// <summary>
      /// symbolInfo is the tuple that FinishOrderInfo built, so Item1 to Item7 follow its
      /// constructor order.
      /// </summary>
      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>> Invoke(OrderSymbolTuple symbolInfo) {
        // Rest.Item1 to Rest.Item4 are, in order, the margin terms, the spread bounds, the
        // market-order margin and the hold-price margin, matching the order FinishOrderInfo packs
        // them.
        Tuple<decimal, decimal> ttSpreadBounds = symbolInfo.Rest.Item2;
        // Item3 is the security type, Item4 the cash flag, Item5 the standard price, Item6 the
        // price limits and Item7 the margin flags.
        decimal standardPrice = symbolInfo.Item5;
        BaseDef.SecT secT = symbolInfo.Item3;
        Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]> marginTTs = symbolInfo.Rest.Item1;
        decimal marketOrderMarginPer = symbolInfo.Rest.Item3;
        Tuple<bool, bool, bool, bool> marginFlags = symbolInfo.Item7;
        Tuple<decimal, decimal> luBounds = symbolInfo.Item6;
        OrderUtil.OrderSymbolInfo2 info = symbolInfo.Item1;
        decimal holdPriceMarginPer = symbolInfo.Rest.Item4;
        Tuple<string, BaseDef.ExchangeCode>[] exInfos = symbolInfo.Item2;
        bool cashSym = symbolInfo.Item4;
        // ExpireList is read with parseAt and no fallback, so a missing list fails the whole parse
        // instead of defaulting to empty.
        JsonParseUtil.JsonParser<Tuple<string, int, bool>[]> expireParser = JsonParseUtil.parseAt<Tuple<string, int, bool>[]>("ExpireList", JsonParseUtil.arrayAs<Tuple<string, int, bool>>(OrderUtil.expDayParser));
        // If reading ExpireList fails, Bind stops here and no OPanelInfo is built.
        return JsonParseUtil.jparser.Bind<Tuple<string, int, bool>[], CommonUtil.ResultCommon<OPanelInfo, string>>(expireParser, new ParseTriggerTimeStep(ttSpreadBounds, standardPrice, secT, marginTTs, marketOrderMarginPer, marginFlags, luBounds, info, holdPriceMarginPer, exInfos, cashSym));
      }
    }

    /// <summary>
    /// Starts the reply parse from the numeric result code and chooses between the error branch and
    /// the full panel parse.
    /// </summary>
    internal sealed class ParseResultStep : FSharpFunc<int, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>>> {
      internal ParseResultStep() {
      }
      /// <summary>
      /// Only 0 counts as success here. Any other value, negative values included, takes the error
      /// branch.
      /// </summary>
      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>> Invoke(int resultCode) {
        // Any non-zero result code short-circuits into an error result carrying the reply's
        // Message field; the symbol and expiry fields are not read at all then.
        if (resultCode != 0) {
          // Message goes through JTokenToString, so a null token gives empty text and numbers are
          // written with the invariant culture.
          return JsonParseUtil.jparser.Bind<string, CommonUtil.ResultCommon<OPanelInfo, string>>(JsonParseUtil.atAs<string>("Message", new JTokenToString()), new ParseErrorMessage());
        }
        // On success, the Symbol object is parsed first and then ExpireList from the outer reply,
        // and both must be present for a success result.
        return JsonParseUtil.jparser.Bind<OrderSymbolTuple, CommonUtil.ResultCommon<OPanelInfo, string>>(JsonParseUtil.parseAt<OrderSymbolTuple>("Symbol", OPanelUtil.OrderSymbolParser), new ParseExpireListStep());
      }
    }

    /// <summary>
    /// Plain decimal conversion, which JTokenToOptionalDecimal wraps for the Price field.
    /// </summary>
    internal sealed class JTokenToDecimal : FSharpFunc<JToken, decimal> {
      internal JTokenToDecimal() {
      }
      public override decimal Invoke(JToken value) {
        return (decimal)value;
      }
    }

    /// <summary>
    /// Lifts a decimal converter into one that also accepts a JSON null.
    /// </summary>
    internal sealed class JTokenToOptionalDecimal : FSharpFunc<JToken, FSharpOption<decimal>> {
      /// <summary>
      /// The converter is applied only to tokens that are not a JSON null.
      /// </summary>
      public FSharpFunc<JToken, decimal> converter;
      internal JTokenToOptionalDecimal(FSharpFunc<JToken, decimal> converter) {
        this.converter = converter;
      }
      public override FSharpOption<decimal> Invoke(JToken jt) {
        // A JSON null gives None; any other value goes through the converter.
        return JsonParseUtil.nullOr<decimal>(converter, jt);
      }
    }

    /// <summary>
    /// Final step of the SA symbol parse. It packs the two parsed records and the optional price
    /// into one triple.
    /// </summary>
    internal sealed class BuildSymbolPriceTuple : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>>> {
      public CommonType.SymbolInfoSA saInfo;
      public CommonType.SymbolInfoPrice priceInfo;
      internal BuildSymbolPriceTuple(CommonType.SymbolInfoSA saInfo, CommonType.SymbolInfoPrice priceInfo) {
        this.saInfo = saInfo;
        this.priceInfo = priceInfo;
      }
      /// <summary>
      /// price is None when Price is missing or null, and Some otherwise.
      /// </summary>
      public override JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>> Invoke(FSharpOption<decimal> price) {
        return JsonParseUtil.jparser.Return<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>>(Tuple.Create(saInfo, priceInfo, price));
      }
    }

    /// <summary>
    /// Receives the price info and reads Price next.
    /// </summary>
    internal sealed class ParsePriceStep : FSharpFunc<CommonType.SymbolInfoPrice, JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>>> {
      public CommonType.SymbolInfoSA saInfo;
      internal ParsePriceStep(CommonType.SymbolInfoSA saInfo) {
        this.saInfo = saInfo;
      }
      public override JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>> Invoke(CommonType.SymbolInfoPrice priceInfo) {
        FSharpFunc<JToken, decimal> toDecimal = new JTokenToDecimal();
        // atAs applies the option-aware converter to the Price field, so a JSON null is already
        // None at this layer.
        JsonParseUtil.JsonParser<FSharpOption<decimal>> priceParser = JsonParseUtil.atAs<FSharpOption<decimal>>("Price", new JTokenToOptionalDecimal(toDecimal));
        // Price is optional twice over: a missing field and a JSON null both give None instead of
        // failing.
        JsonParseUtil.JsonParser<FSharpOption<decimal>> withDefault = FSharpFunc<JsonParseUtil.JsonParser<FSharpOption<decimal>>, FSharpOption<decimal>>.InvokeFast<JsonParseUtil.JsonParser<FSharpOption<decimal>>>(JsonParseUtil.op_LessBarGreater<FSharpOption<decimal>>(), priceParser, (FSharpOption<decimal>)null);
        // The null passed as the fallback above is None in F#'s option encoding.
        return JsonParseUtil.jparser.Bind<FSharpOption<decimal>, Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>>(withDefault, new BuildSymbolPriceTuple(saInfo, priceInfo));
      }
    }

    /// <summary>
    /// First step of the SA symbol parse. It receives the SA info and runs
    /// ModelCommonUtil.sInfoPriceParser to get the price info.
    /// </summary>
    internal sealed class ParseSymbolPriceStep : FSharpFunc<CommonType.SymbolInfoSA, JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>>> {
      internal ParseSymbolPriceStep() {
      }
      public override JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>> Invoke(CommonType.SymbolInfoSA saInfo) {
        // If the price-info parser fails, Bind stops and Price is never read.
        return JsonParseUtil.jparser.Bind<CommonType.SymbolInfoPrice, Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>>(ModelCommonUtil.sInfoPriceParser, new ParsePriceStep(saInfo));
      }
    }

    internal sealed partial class DecimalSupplier : FSharpFunc<Unit, decimal> {
      internal DecimalSupplier() {
      }
      /// <summary>
      /// Ignores its unit argument and returns 0, the same result as ZeroDecimal.
      /// </summary>
      public override decimal Invoke(Unit unitVar0) {
        return 0m;
      }
    }

    internal sealed partial class DecimalAdditionStart : FSharpFunc<decimal, decimal> {
      /// <summary>
      /// x is the first addend, fixed when the closure is built.
      /// </summary>
      public decimal x;
      internal DecimalAdditionStart(decimal x) {
        this.x = x;
      }
      public override decimal Invoke(decimal y) {
        // For example, with x = 2, Invoke(3) returns 5. Decimal addition throws OverflowException
        // when the sum goes past decimal's range.
        return x + y;
      }
    }

    /// <summary>
    /// Performs the same addition as DecimalAdditionStart: x + y, with x fixed at construction.
    /// </summary>
    internal sealed class DecimalAddition : FSharpFunc<decimal, decimal> {
      public decimal x;
      internal DecimalAddition(decimal x) {
        this.x = x;
      }
      public override decimal Invoke(decimal y) {
        return x + y;
      }
    }

    internal sealed partial class IdentityFunc<a> : FSharpFunc<a, a> {
      internal IdentityFunc() {
      }
      /// <summary>
      /// Returns its argument unchanged, for any type a.
      /// </summary>
      public override a Invoke(a x) {
        return x;
      }
    }

    internal sealed class ZeroDecimal : FSharpFunc<Unit, decimal> {
      internal ZeroDecimal() {
      }
      public override decimal Invoke(Unit unitVar0) {
        // Ignores the unit argument and always returns 0m.
        return 0m;
      }
    }

    /// <summary>
    /// Adds LowerUnitWidth to a decimal, reading the width on each call.
    /// </summary>
    internal sealed class AddLuwOffset : FSharpFunc<decimal, decimal> {
      internal AddLuwOffset() {
      }
      public override decimal Invoke(decimal y) {
        // Adds LowerUnitWidth to the input; with the value from One, 5 becomes 6.
        return OPanelUtil.LowerUnitWidth + y;
      }
    }

    /// <summary>
    /// Adds UpperUnitWidth to a decimal, reading the width on each call.
    /// </summary>
    internal sealed class AddLuxOffset : FSharpFunc<decimal, decimal> {
      internal AddLuxOffset() {
      }
      public override decimal Invoke(decimal y) {
        // Adds UpperUnitWidth to the input; with the value from MinusOne, 5 becomes 4.
        return OPanelUtil.UpperUnitWidth + y;
      }
    }

    /// <summary>
    /// Returns the decimal unchanged.
    /// </summary>
    internal sealed class DecimalIdentity : FSharpFunc<decimal, decimal> {
      internal DecimalIdentity() {
      }
      public override decimal Invoke(decimal d) {
        return d;
      }
    }

    /// <summary>
    /// Click action for one choice button. It captures the shared selection subject and that
    /// button's value.
    /// </summary>
    internal sealed class SetSubjectValue<a> : FSharpFunc<Unit, Unit> {
      public CommonUtil.Subject<a> seleSub;
      public a v;
      internal SetSubjectValue(CommonUtil.Subject<a> seleSub, a v) {
        this.seleSub = seleSub;
        this.v = v;
      }
      public override Unit Invoke(Unit unitVar0) {
        // Each click writes the same fixed value, so clicking an already selected button writes
        // that value again.
        seleSub.Value = v;
        // null is the unit value, because F# represents unit as null.
        return null;
      }
    }

    /// <summary>
    /// Keeps one button's Enable in step with that button's enable subject.
    /// </summary>
    internal sealed class SetBtnEnable : FSharpFunc<bool, Unit> {
      public ModelCommonUtil.OPTBtnVM bVM;
      internal SetBtnEnable(ModelCommonUtil.OPTBtnVM bVM) {
        this.bVM = bVM;
      }
      public override Unit Invoke(bool b) {
        bVM.Enable = b;
        return null;
      }
    }

    /// <summary>
    /// Builds one button for toChoiceBtnVM2 and returns it paired with its value, which UpdateBtnOn
    /// later compares.
    /// </summary>
    internal sealed class ChoiceToBtnVM<a> : FSharpFunc<Tuple<ChoiceSType, a, CommonUtil.Subject<bool>>, Tuple<ModelCommonUtil.OPTBtnVM, a>> {
      public CommonUtil.Subject<a> seleSub;
      internal ChoiceToBtnVM(CommonUtil.Subject<a> seleSub) {
        this.seleSub = seleSub;
      }
      public override Tuple<ModelCommonUtil.OPTBtnVM, a> Invoke(Tuple<ChoiceSType, a, CommonUtil.Subject<bool>> tupledArg) {
        // Item1 is the caption source, Item2 the value the button selects and Item3 the enable
        // subject.
        ChoiceSType name = tupledArg.Item1;
        a value = tupledArg.Item2;
        CommonUtil.Subject<bool> enableSub = tupledArg.Item3;
        CommonUtil.Subject<string> nameSub;
        // A Sub name is used as is, so the caption follows that subject; a plain string becomes a
        // fixed subject.
        if (name is ChoiceSType.Sub) {
          nameSub = ((ChoiceSType.Sub)name).item;
        }
        else {
          // Any name that is not Sub is cast to StringCase, so a name of any other case would make
          // this cast throw.
          ChoiceSType.StringCase nameText = (ChoiceSType.StringCase)name;
          nameSub = new CommonUtil.Subject<string>(nameText.item);
        }
        // The button gets the caption subject and a click action that stores value into the shared
        // selection subject.
        ModelCommonUtil.OPTBtnVM bVM = new ModelCommonUtil.OPTBtnVM(nameSub, new SetSubjectValue<a>(seleSub, value));
        // Each button's enabled state follows its own enable subject; the subscription is never
        // disposed here.
        IDisposable enableSubscription = CommonExtensions.SubscribeToObservable<bool>(enableSub.AsObservable(), new SetBtnEnable(bVM));
        // value is kept next to the button so the on state can be recomputed without asking the
        // button.
        return Tuple.Create(bVM, value);
      }
    }

    /// <summary>
    /// Refresh handler that toChoiceBtnVM2 attaches to the Changed event of the selection subject.
    /// </summary>
    internal sealed class RefreshSelection<a> : FSharpFunc<a, Unit> {
      public CommonUtil.Subject<a> seleSub;
      public FSharpList<Tuple<ModelCommonUtil.OPTBtnVM, a>> vmVs;
      internal RefreshSelection(CommonUtil.Subject<a> seleSub, FSharpList<Tuple<ModelCommonUtil.OPTBtnVM, a>> vmVs) {
        this.seleSub = seleSub;
        this.vmVs = vmVs;
      }
      /// <summary>
      /// selected is not used, because SyncButtonStates reads seleSub.Value itself.
      /// </summary>
      public override Unit Invoke(a selected) {
        OPanelUtil.SyncButtonStates<a>(seleSub, vmVs, null);
        return null;
      }
    }

    /// <summary>
    /// Add half of the event wrapper: it attaches the delegate built by HandlerFactory to
    /// seleSub.Changed.
    /// </summary>
    internal sealed class SubscribeChanged<a> : FSharpFunc<FSharpHandler<a>, Unit> {
      public CommonUtil.Subject<a> seleSub;
      internal SubscribeChanged(CommonUtil.Subject<a> seleSub) {
        this.seleSub = seleSub;
      }
      public override Unit Invoke(FSharpHandler<a> eventDelegate) {
        seleSub.Changed += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Remove half of the event wrapper: it detaches a delegate from seleSub.Changed.
    /// </summary>
    internal sealed class UnsubscribeChanged<a> : FSharpFunc<FSharpHandler<a>, Unit> {
      public CommonUtil.Subject<a> seleSub;
      internal UnsubscribeChanged(CommonUtil.Subject<a> seleSub) {
        this.seleSub = seleSub;
      }
      public override Unit Invoke(FSharpHandler<a> eventDelegate) {
        seleSub.Changed -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried F# callback, taking the sender and then the argument, into a method that a
    /// delegate can point at.
    /// </summary>
    internal sealed class HandlerWrapper<a> {
      public FSharpFunc<object, FSharpFunc<a, Unit>> callback;
      public HandlerWrapper(FSharpFunc<object, FSharpFunc<a, Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, a args) {
        // InvokeFast applies both arguments in one call, sender first and then args.
        FSharpFunc<object, a>.InvokeFast<Unit>(callback, sender, args);
      }
    }

    /// <summary>
    /// Builds the delegate type that the event wrapper needs from a curried callback.
    /// </summary>
    internal sealed class HandlerFactory<a> : FSharpFunc<FSharpFunc<object, FSharpFunc<a, Unit>>, FSharpHandler<a>> {
      internal HandlerFactory() {
      }
      public override FSharpHandler<a> Invoke(FSharpFunc<object, FSharpFunc<a, Unit>> callback) {
        // Each call makes a new wrapper and a new delegate, so two calls with the same callback
        // give two different delegates.
        return new FSharpHandler<a>(new HandlerWrapper<a>(callback).Invoke);
      }
    }

    /// <summary>
    /// Drops the value from a (button, value) pair and keeps only the button.
    /// </summary>
    internal sealed class BtnVMFromPair<a> : FSharpFunc<Tuple<ModelCommonUtil.OPTBtnVM, a>, ModelCommonUtil.OPTBtnVM> {
      internal BtnVMFromPair() {
      }
      public override ModelCommonUtil.OPTBtnVM Invoke(Tuple<ModelCommonUtil.OPTBtnVM, a> tupledArg) {
        return tupledArg.Item1;
      }
    }

    /// <summary>
    /// Sets one button's On according to whether its value equals the current selection.
    /// </summary>
    internal sealed class UpdateBtnOn<a> : FSharpFunc<Tuple<ModelCommonUtil.OPTBtnVM, a>, Unit> {
      public CommonUtil.Subject<a> seleSub;
      internal UpdateBtnOn(CommonUtil.Subject<a> seleSub) {
        this.seleSub = seleSub;
      }
      public override Unit Invoke(Tuple<ModelCommonUtil.OPTBtnVM, a> tupledArg) {
        ModelCommonUtil.OPTBtnVM bVM = tupledArg.Item1;
        a value = tupledArg.Item2;
        // The selection is read again for each button, so every comparison uses whatever seleSub
        // holds at that moment.
        a selected = seleSub.Value;
        // Uses F# structural equality, so several buttons with equal values are all on at once,
        // and none is on when the selection matches no value.
        bVM.On = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(selected, value);
        return null;
      }
    }

    /// <summary>
    /// Adds a fresh enable subject to a (name, value) pair, for asNVE.
    /// </summary>
    internal sealed class PairToTripleWithSubject<a, b> : FSharpFunc<Tuple<a, b>, Tuple<a, b, CommonUtil.Subject<bool>>> {
      internal PairToTripleWithSubject() {
      }
      public override Tuple<a, b, CommonUtil.Subject<bool>> Invoke(Tuple<a, b> tupledArg) {
        a first = tupledArg.Item1;
        b second = tupledArg.Item2;
        // Every button made this way starts enabled, with its own enable subject set to true.
        return Tuple.Create(first, second, new CommonUtil.Subject<bool>(true));
      }
    }

    /// <summary>
    /// Calls rowPriceF only when a row price is present.
    /// </summary>
    internal sealed class IterateOptionalRowPrice : FSharpFunc<FSharpOption<RowPrice>, Unit> {
      public FSharpFunc<RowPrice, Unit> rowPriceF;
      internal IterateOptionalRowPrice(FSharpFunc<RowPrice, Unit> rowPriceF) {
        this.rowPriceF = rowPriceF;
      }
      public override Unit Invoke(FSharpOption<RowPrice> option) {
        // OptionModule.Iterate does nothing for None, so rowPriceF never receives an empty value.
        OptionModule.Iterate<RowPrice>(rowPriceF, option);
        return null;
      }
    }

    /// <summary>
    /// Handler that builds a BoardInputVM from fresh values and asks for it to be shown as a popup.
    /// </summary>
    internal sealed class BoardInputPopup<a, b> : FSharpFunc<b, a> {
      /// <summary>
      /// infoF returns five values, and Invoke reads them out by position.
      /// </summary>
      public FSharpFunc<Unit, Tuple<string, string, int, Tuple<decimal, decimal>, string>> infoF;
      public FSharpFunc<Unit, BaseDef.Ticket> ticketF;
      public FSharpFunc<ViewMessage, a> vMsgF;
      /// <summary>
      /// rowPriceHandler is the option-aware wrapper built in toBoardInpF, and it is passed to the
      /// popup view model as is.
      /// </summary>
      public FSharpFunc<FSharpOption<RowPrice>, Unit> rowPriceHandler;
      internal BoardInputPopup(FSharpFunc<Unit, Tuple<string, string, int, Tuple<decimal, decimal>, string>> infoF, FSharpFunc<Unit, BaseDef.Ticket> ticketF, FSharpFunc<ViewMessage, a> vMsgF, FSharpFunc<FSharpOption<RowPrice>, Unit> rowPriceHandler) {
        this.infoF = infoF;
        this.ticketF = ticketF;
        this.vMsgF = vMsgF;
        this.rowPriceHandler = rowPriceHandler;
      }
      /// <summary>
      /// The result of type a is whatever vMsgF returns for the popup message.
      /// </summary>
      public override a Invoke(b trigger) {
        // The argument passed in when the handler fires is ignored; the popup contents come only
        // from infoF and ticketF.
        Tuple<string, string, int, Tuple<decimal, decimal>, string> info = infoF.Invoke(null);
        string sym = info.Item5;
        string syu = info.Item1;
        Tuple<decimal, decimal> lu = info.Item4;
        int zero = info.Item3;
        string syt = info.Item2;
        // Tuple items go to the constructor in the order Item1, Item2, Item3, Item4, Item5, not in
        // the order they were read out above.
        BoardInputVM inpVM = new BoardInputVM(syu, syt, zero, lu, sym, rowPriceHandler, ticketF.Invoke(null));
        // The popup message wraps the new view model, and vMsgF decides what happens with it.
        return vMsgF.Invoke(ViewMessage.NewVMShowAsPopup(inpVM));
      }
    }

    /// <summary>
    /// Maps an optional side to either at-or-above or at-or-below, for sideOptToGL.
    /// </summary>
    internal sealed class SideToGteLte : FSharpFunc<FSharpOption<BaseDef.Side>, FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>> {
      public bool asInvert;
      internal SideToGteLte(bool asInvert) {
        this.asInvert = asInvert;
      }
      /// <summary>
      /// For example, with asInvert false and Some Buy, lessOrEqual is false, so the result is
      /// Choice1Of2 holding GteCase.
      /// </summary>
      public override FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual> Invoke(FSharpOption<BaseDef.Side> sideOpt) {
        // No side selected falls through to the "at or above" case, the same as a buy without
        // inversion.
        if (sideOpt != null) {
          // A true lessOrEqual selects Choice2Of2, and false selects Choice1Of2.
          bool lessOrEqual;
          // Sell maps to "at or below" and buy to "at or above"; asInvert swaps both. With
          // asInvert true, a sell gives "at or above" and a buy "at or below".
          switch (sideOpt.Value) {
            case BaseDef.Side.Sell:
              lessOrEqual = !asInvert;
              break;
            case BaseDef.Side.Buy:
              lessOrEqual = asInvert;
              break;
            default:
              // Any Side value other than Sell or Buy throws, so adding a new side requires a new
              // case here.
              throw new MatchFailureException("/Users/runner/work/1/s/Source/Common/Source/MELSALIN.Model/orderPanelUtil.fs", 165, 27);
          }
          if (lessOrEqual) {
            return FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>.NewChoice2Of2(ModelCommonUtil.LessThanOrEqual.Instance);
          }
          return FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>.NewChoice1Of2(ModelCommonUtil.GteCase.Instance);
        }
        // None lands here regardless of asInvert.
        return FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>.NewChoice1Of2(ModelCommonUtil.GteCase.Instance);
      }
    }

    /// <summary>
    /// Turns the direction into the label text carried by the second subject that sideOptToGL
    /// returns.
    /// </summary>
    internal sealed class GteLteToString : FSharpFunc<FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>, string> {
      internal GteLteToString() {
      }
      public override string Invoke(FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual> kind) {
        // Choice2Of2 is the LessThanOrEqual case and gets the "at or below" label; every other
        // value gets "at or above".
        if (kind is FSharpChoice<ModelCommonUtil.GteCase, ModelCommonUtil.LessThanOrEqual>.Choice2Of2) {
          return "以下";
        }
        // GteCase, the only other case, lands here.
        return "以上";
      }
    }

    /// <summary>
    /// A two-case union without data: EDPNormal has tag 0 and EDPOrTimeTrg has tag 1. Each case is
    /// one shared instance, so the tag alone decides equality, order and hash.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public sealed class EDayPattern : IEquatable<EDayPattern>, IStructuralEquatable, IComparable<EDayPattern>, System.IComparable
      , IStructuralComparable {
      /// <summary>
      /// The tag is the only state, and every comparison and the hash use it alone.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// The constructor is internal, so code outside the assembly reaches the cases only through
      /// the static properties.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal EDayPattern (int _tag) {
        this._tag = _tag;
      }

      /// <summary>
      /// Single instance for tag 0, created once when the type initialises.
      /// </summary>
      private static readonly OPanelUtil.EDayPattern _unique_EDPNormal = new OPanelUtil.EDayPattern(0);

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public static OPanelUtil.EDayPattern EDPNormal { [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)] get { return OPanelUtil.EDayPattern._unique_EDPNormal; } }
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsEDPNormal { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return this._tag == 0; } }
      /// <summary>
      /// Single instance for tag 1, created once when the type initialises.
      /// </summary>
      private static readonly OPanelUtil.EDayPattern _unique_EDPOrTimeTrg = new OPanelUtil.EDayPattern(1);

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public static OPanelUtil.EDayPattern EDPOrTimeTrg { [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)] get { return OPanelUtil.EDayPattern._unique_EDPOrTimeTrg; } }
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsEDPOrTimeTrg { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return this._tag == 1; } }

      /// <summary>
      /// Tag is 0 for EDPNormal and 1 for EDPOrTimeTrg.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return this._tag; } }

      /// <summary>
      /// Text shown in the debugger. It uses the same structured %A format as ToString, plus width
      /// and precision flags.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Runtime.CompilerServices.SpecialName]
      internal object __DebugDisplay () {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelUtil.EDayPattern, string>>(new PrintfFormat<FSharpFunc<OPanelUtil.EDayPattern, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// %+A prints the case name, so EDPNormal prints as EDPNormal.
      /// </summary>
      public override string ToString () {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelUtil.EDayPattern, string>>(new PrintfFormat<FSharpFunc<OPanelUtil.EDayPattern, string>, Unit, string, string>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by tag, so EDPNormal sorts before EDPOrTimeTrg.
      /// </summary>
      public int CompareTo (OPanelUtil.EDayPattern obj) {
        // A null instance sorts before any non-null one, and two nulls compare equal.
        if (this != null) {
          if (obj != null) {
            int tag = this._tag;
            int otherTag = obj._tag;
            if (tag == otherTag) {
              return 0;
            }
            else {
              // Tags are 0 and 1, so the difference is always -1, 0 or 1 and cannot overflow.
              return (tag - otherTag);
            }
          }
          else {
            // An instance sorts after a null argument.
            return 1;
          }
        }
        else {
          if (obj != null) {
            return -1;
          }
          else {
            return 0;
          }
        }
      }

      public int CompareTo (object obj) {
        // A value of another type makes the cast throw instead of returning a result.
        var other = (OPanelUtil.EDayPattern)obj;
        return this.CompareTo(other);
      }

      /// <summary>
      /// Gives the same ordering as the typed CompareTo. The comparer is never consulted, because
      /// the tag holds no nested values.
      /// </summary>
      public int CompareTo (object obj, System.Collections.IComparer comp) {
        OPanelUtil.EDayPattern other = (OPanelUtil.EDayPattern)obj;
        if (this != null) {
          if ((OPanelUtil.EDayPattern)obj != null) {
            int tag = this._tag;
            int otherTag = other._tag;
            if (tag == otherTag) {
              return 0;
            }
            else {
              return (tag - otherTag);
            }
          }
          else {
            return 1;
          }
        }
        else {
          if ((OPanelUtil.EDayPattern)obj != null) {
            return -1;
          }
          else {
            return 0;
          }
        }
      }

      /// <summary>
      /// The hash is the tag itself, 0 or 1. The comparer is never consulted, because there are no
      /// fields to hash.
      /// </summary>
      public int GetHashCode (System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int tag = this._tag;
          return tag;
        }
        else {
          return 0;
        }
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed override int GetHashCode () {
        // Uses F#'s generic equality comparer, so the plain hash matches the overload that takes a
        // comparer.
        var hash = this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        return hash;
      }

      /// <summary>
      /// A value of another type gives false here, whereas CompareTo with such a value throws.
      /// </summary>
      public bool Equals (object obj, System.Collections.IEqualityComparer comp) {
        if (this != null) {
          OPanelUtil.EDayPattern other = obj as OPanelUtil.EDayPattern;
          if (other is null) {
            return false;
          }
          else {
            return this._tag == other._tag;
          }
        }
        else {
          return obj is null;
        }
      }


      /// <summary>
      /// Compares tags only, and a null argument gives false.
      /// </summary>
      public bool Equals (OPanelUtil.EDayPattern obj) {
        if (this != null) {
          if (obj != null) {
            bool same = this._tag == obj._tag;
            return same;
          }
          else {
            return false;
          }
        }
        else {
          return obj is null;
        }
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed override bool Equals (object obj) {
        // A value of another type, or null, gives false before the typed Equals runs.
        OPanelUtil.EDayPattern other = obj as OPanelUtil.EDayPattern;
        if (other is null) {
          return false;
        }
        else
          return this.Equals(other);
      }
    }

    /// <summary>
    /// Record of settings for one order panel: rows of (string, OrderKind) pairs, a day pattern and
    /// a flag. Equality, ordering and hashing all look at the three fields structurally.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class OrderPanelVMPrm : IEquatable<OPanelUtil.OrderPanelVMPrm>, IStructuralEquatable 
      , System.IComparable<OPanelUtil.OrderPanelVMPrm>, System.IComparable, IStructuralComparable {
      /// <summary>
      /// The outer array holds the rows and each inner array holds one row's pairs. The constructor
      /// stores the caller's array without copying it, so later writes to that array change SJs,
      /// equality and hash.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Tuple<string, OrderKind>[][] sjRows;

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal OPanelUtil.EDayPattern dayPattern;

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool useUTurnFlag;

      /// <summary>
      /// Returns the stored array itself, so a caller can change its elements.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public Tuple<string, OrderKind>[][] SJs { get { return this.sjRows; } }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public OPanelUtil.EDayPattern EDayPattern { get { return this.dayPattern; } }

      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public bool UseUTurn { get { return this.useUTurnFlag; } }

      /// <summary>
      /// Fields are set in the order sJs, eDayPattern, useUTurn, matching Field indices 0 to 2.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public OrderPanelVMPrm (Tuple<string, OrderKind>[][] sJs, OPanelUtil.EDayPattern eDayPattern, bool useUTurn) {
        this.sjRows = sJs;
        this.dayPattern = eDayPattern;
        this.useUTurnFlag = useUTurn;
      }

      /// <summary>
      /// %+A prints the record with its field names and values.
      /// </summary>
      public override string ToString () {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelUtil.OrderPanelVMPrm, string>>(new PrintfFormat<FSharpFunc<OPanelUtil.OrderPanelVMPrm, string>, Unit, string, string>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by the rows first, using F#'s generic structural comparison on the nested arrays.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CompareTo (OPanelUtil.OrderPanelVMPrm obj) {
        if (this != null) {
          if (obj != null) {
            // This overload uses the global GenericComparer, while the overload that takes a
            // comparer passes its own into the row comparison.
            int cmp = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.sjRows, obj.sjRows);
            if (cmp < 0) {
              return cmp;
            }
            else {
              if (cmp > 0) {
                return cmp;
              }
              else {
                // Ordering checks the button rows first, then the day pattern, then the U-turn
                // flag, with false before true.
                int dayCmp = this.dayPattern.CompareTo((object)obj.dayPattern, LanguagePrimitives.GenericComparer);
                if (dayCmp < 0) {
                  return dayCmp;
                }
                else {
                  if (dayCmp > 0) {
                    return dayCmp;
                  }
                  else {
                    bool flag = this.useUTurnFlag, otherFlag = obj.useUTurnFlag;
                    // The bools become 0 and 1, so false sorts before true. The result is -1 when
                    // only the other flag is set and 1 when only this one is set.
                    if ((flag ? 1 : 0) < (otherFlag ? 1 : 0)) {
                      return -1;
                    }
                    else {
                      return (flag ? 1 : 0) > (otherFlag ? 1 : 0) ? 1 : 0;
                    }
                  }
                }
              }
            }
          }
          else {
            // A null argument sorts first, so a record compares as greater than it.
            return 1;
          }
        }
        else {
          if (obj != null) {
            return -1;
          }
          else {
            return 0;
          }
        }
      }

      /// <summary>
      /// A value of another type makes the cast throw. A null goes to the typed overload, which
      /// returns 1.
      /// </summary>
      public int CompareTo (object obj) {
        var other = (OPanelUtil.OrderPanelVMPrm)obj;
        return this.CompareTo(other);
      }

      /// <summary>
      /// Gives the same ordering as the typed CompareTo, but passes the given comparer to both the
      /// row comparison and the day-pattern comparison.
      /// </summary>
      public int CompareTo (object obj, System.Collections.IComparer comp) {
        OPanelUtil.OrderPanelVMPrm other = (OPanelUtil.OrderPanelVMPrm)obj;
        if (this != null) {
          if ((OPanelUtil.OrderPanelVMPrm)obj != null) {
            int cmp = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, this.sjRows, other.sjRows);
            if (cmp < 0) {
              return cmp;
            }
            else {
              if (cmp > 0) {
                return cmp;
              }
              else {
                int dayCmp = this.dayPattern.CompareTo((object)other.dayPattern, comp);
                if (dayCmp < 0) {
                  return dayCmp;
                }
                else {
                  if (dayCmp > 0) {
                    return dayCmp;
                  }
                  else {
                    bool flag = this.useUTurnFlag, otherFlag = other.useUTurnFlag;
                    if ((flag ? 1 : 0) < (otherFlag ? 1 : 0)) {
                      return -1;
                    }
                    else {
                      return (flag ? 1 : 0) > (otherFlag ? 1 : 0) ? 1 : 0;
                    }
                  }
                }
              }
            }
          }
          else {
            return 1;
          }
        }
        else {
          if ((OPanelUtil.OrderPanelVMPrm)obj != null) {
            return -1;
          }
          else {
            return 0;
          }
        }
      }

      public int GetHashCode (System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          // Combines the fields in reverse order: flag, then day pattern, then rows, each step
          // mixing in shifted copies of the running hash. Equal values always give equal hashes
          // because Equals compares the same three fields.
          hash = -1640531527 + ((this.useUTurnFlag ? 1 : 0) + ((hash << 6) + (hash >> 2)));
          // The day pattern contributes its tag, 0 or 1, through its own hash.
          hash = -1640531527 + (this.dayPattern.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          // The rows are hashed element by element with the given comparer, matching the
          // structural equality that Equals uses.
          hash = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.sjRows) + ((hash << 6) + (hash >> 2)));
          return hash;
        }
        else {
          return 0;
        }
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed override int GetHashCode () {
        // Passes F#'s generic equality comparer, so the plain hash agrees with the overload that
        // takes a comparer.
        var hash = this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        return hash;
      }

      /// <summary>
      /// A value of another type gives false, and a null obj also gives false because the as-cast
      /// yields null.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals (object obj, System.Collections.IEqualityComparer comp) {
        if (this != null) {
          OPanelUtil.OrderPanelVMPrm other = obj as OPanelUtil.OrderPanelVMPrm;
          if (other is null) {
            return false;
          }
          else {
            // Rows are compared structurally by element, so two separately built arrays with the
            // same contents are equal.
            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.sjRows, other.sjRows)) {
              // Fields are checked in the order rows, day pattern, flag, and the first mismatch
              // returns false.
              if (this.dayPattern.Equals((object)other.dayPattern, comp)) {
                return this.useUTurnFlag == other.useUTurnFlag;
              }
              else {
                return false;
              }
            }
            else {
              return false;
            }
          }
        }
        else {
          return obj is null;
        }
      }

      /// <summary>
      /// The rows use the ER form of F# generic equality, which counts NaN as equal to NaN, and
      /// their elements are compared one by one.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals (OPanelUtil.OrderPanelVMPrm obj) {
        if (this != null) {
          if (obj != null) {
            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.sjRows, obj.sjRows)) {
              if (this.dayPattern.Equals(obj.dayPattern)) {
                return this.useUTurnFlag == obj.useUTurnFlag;
              }
              else {
                return false;
              }
            }
            else {
              return false;
            }
          }
          else {
            return false;
          }
        }
        else {
          return obj is null;
        }
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      public sealed override bool Equals (object obj) {
        // A value of another type, or null, gives false before the typed Equals runs.
        OPanelUtil.OrderPanelVMPrm other = obj as OPanelUtil.OrderPanelVMPrm;
        if (other is null) {
          return false;
        }
        else
          return this.Equals(other);
      }
    }

    /// <summary>
    /// Click action for padding buttons: it ignores its argument and does nothing.
    /// </summary>
    internal sealed class NoOpUnit : FSharpFunc<Unit, Unit> {
      internal NoOpUnit() {
      }
      public override Unit Invoke(Unit unitVar0) {
        return null;
      }
    }

    /// <summary>
    /// Makes one padding button for to3BtnVMs.
    /// </summary>
    internal sealed class CreateHiddenBtnVM : FSharpFunc<int, ModelCommonUtil.OPTBtnVM> {
      internal CreateHiddenBtnVM() {
      }
      /// <summary>
      /// index only counts the padding buttons, and each one is built the same way.
      /// </summary>
      public override ModelCommonUtil.OPTBtnVM Invoke(int index) {
        // Padding buttons are invisible, have an empty caption and a click action that does
        // nothing, so they only hold layout slots.
        ModelCommonUtil.OPTBtnVM hiddenVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), new NoOpUnit()) { Visible = false };
        return hiddenVM;
      }
    }
  }
}
