/*
 * Builds JSON parsers that turn compliance responses into arrays of KVOwner rows, and publishes
 * the warning and error arrays to a view model. Each row parser is a chain of continuation
 * objects. One step reads a field with JsonParseUtil.atAs and binds the value into the next
 * object, whose fields hold every value read so far. A builder class then packs them into a
 * KVOwner and returns it through jparser.Return. The chains produce error rows, apply-date
 * regulation rows, margin regulation rows and published-daily rows. ParseErrorListStep pairs
 * warnings with errors, and ApplyComplianceLists stores that pair.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using static MELSALIN.Model.Items;

namespace Trading.Orders {
internal static partial class ComplianceParsers {

  /// <summary>
  /// Continuation that closes the warnings/errors parse: it holds the warnings and receives the
  /// errors.
  /// </summary>
  [Serializable]
  internal sealed class PairErrorLists : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Tuple<KVOwner[], KVOwner[]>>> {
    /// <summary>
    /// Set once by the constructor from the warning rows parsed in the step before; read only when
    /// the pair is built.
    /// </summary>
    public KVOwner[] warnings;

    internal PairErrorLists(KVOwner[] warnings) {
      this.warnings = warnings;
    }

    /// <summary>
    /// Item1 is the captured warnings and Item2 the errors passed in. Swapping them here would swap
    /// the two lists that ApplyComplianceLists publishes. Return reads no JSON; it only lifts the
    /// finished pair into a parser.
    /// </summary>
    public override JsonParseUtil.JsonParser<Tuple<KVOwner[], KVOwner[]>> Invoke(KVOwner[] errors) {
      return JsonParseUtil.jparser.Return<Tuple<KVOwner[], KVOwner[]>>(Tuple.Create(warnings, errors));
    }
  }

  /// <summary>
  /// Middle step of the compliance parse: bound after the warnings are read, it reads the error
  /// list and hands both arrays to PairErrorLists.
  /// </summary>
  [Serializable]
  internal sealed class ParseErrorListStep : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Tuple<KVOwner[], KVOwner[]>>> {
    /// <summary>
    /// No constructor sets this field, so whoever creates the step must assign it before Invoke,
    /// which dereferences it to reach complParser.
    /// </summary>
    public ComplianceVM @this;

    public override JsonParseUtil.JsonParser<Tuple<KVOwner[], KVOwner[]>> Invoke(KVOwner[] warnings) {
      // The value at "ErrorList" is read as an array with each element parsed by
      // complParser<bool>(true). Example: 2 warning rows arriving here and 3 error elements give a
      // pair of arrays of lengths 2 and 3.
      return JsonParseUtil.jparser.Bind<KVOwner[], Tuple<KVOwner[], KVOwner[]>>(
        JsonParseUtil.parseAt<KVOwner[]>("ErrorList", JsonParseUtil.arrayAs<KVOwner>(@this.complParser<bool>(true))),
        new PairErrorLists(warnings));
    }
  }

  [Serializable]
  internal sealed class JTokenText : FSharpFunc<JToken, string> {
    /// <summary>
    /// A null token maps to "". A JValue implements IFormattable, so it is formatted with the
    /// invariant culture: the number 1.5 becomes "1.5" even under a culture that writes "1,5", and
    /// a string value comes out without quotes. Objects and arrays fall through to ToString and
    /// come out as JSON text. Every other JToken-to-string class in this file repeats exactly this
    /// rule.
    /// </summary>
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "Side" key, used by SideRowParser.
  /// </summary>
  [Serializable]
  internal sealed class SideText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "TradeType" key, used by TradeTypeRowParser.
  /// </summary>
  [Serializable]
  internal sealed class TradeTypeText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "StartTime" key, used by StartTimeRangeRowParser.
  /// </summary>
  [Serializable]
  internal sealed class StartTimeText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "EndTime" key, used by EndTimeRangeRowParser.
  /// </summary>
  [Serializable]
  internal sealed class EndTimeText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "Message" key, used by ErrorMessageRowParser.
  /// </summary>
  [Serializable]
  internal sealed class MessageText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Last link of the error-row chain: it holds the five values read earlier plus the flag, and
  /// receives the message.
  /// </summary>
  [Serializable]
  internal sealed class BuildErrorRow<TError> : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    /// <summary>
    /// Generic, so any flag type can be carried; it reaches the row only through ToString. For
    /// example, a bool true becomes "True".
    /// </summary>
    public TError isError;
    public string exchangeName;
    public string side;
    public string tradeType;
    public string startTime;
    public string endTime;

    internal BuildErrorRow(TError isError, string exchangeName, string side, string tradeType, string startTime, string endTime) {
      this.isError = isError;
      this.exchangeName = exchangeName;
      this.side = side;
      this.tradeType = tradeType;
      this.startTime = startTime;
      this.endTime = endTime;
    }

    /// <summary>
    /// The row keys differ from the JSON keys in places: "TradeType" is stored as "TradeT" and the
    /// exchange name as "ExName". Code that reads these rows must use the row names, not the JSON
    /// names.
    /// </summary>
    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string message) {
      IEnumerable<Tuple<string, string>> fields = new[] {
        Tuple.Create("ExName", exchangeName),
        Tuple.Create("Side", side),
        Tuple.Create("TradeT", tradeType),
        Tuple.Create("StartTime", startTime),
        Tuple.Create("EndTime", endTime),
        Tuple.Create("Message", message),
        Tuple.Create("IsError", isError.ToString())
      };
      KVOwner row = new KVOwner();
      // SetKV receives all seven pairs in one call, in the fixed order listed above.
      row.SetKV(fields);
      return JsonParseUtil.jparser.Return<KVOwner>(row);
    }
  }

  /// <summary>
  /// Fifth link of the error-row chain: it receives EndTime and reads Message.
  /// </summary>
  [Serializable]
  internal sealed class ErrorMessageRowParser<TError> : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public TError isError;
    public string exchangeName;
    public string side;
    public string tradeType;
    public string startTime;

    internal ErrorMessageRowParser(TError isError, string exchangeName, string side, string tradeType, string startTime) {
      this.isError = isError;
      this.exchangeName = exchangeName;
      this.side = side;
      this.tradeType = tradeType;
      this.startTime = startTime;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string endTime) {
      // Message is read with atAs alone, without the "-" alternative that Side, TradeType,
      // StartTime and EndTime get.
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("Message", new MessageText()),
        new BuildErrorRow<TError>(isError, exchangeName, side, tradeType, startTime, endTime));
    }
  }

  /// <summary>
  /// Fourth link of the error-row chain: it receives StartTime and reads EndTime.
  /// </summary>
  [Serializable]
  internal sealed class EndTimeRangeRowParser<TError> : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public TError isError;
    public string exchangeName;
    public string side;
    public string tradeType;

    internal EndTimeRangeRowParser(TError isError, string exchangeName, string side, string tradeType) {
      this.isError = isError;
      this.exchangeName = exchangeName;
      this.side = side;
      this.tradeType = tradeType;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string startTime) {
      JsonParseUtil.JsonParser<string> endTime = JsonParseUtil.atAs<string>("EndTime", new EndTimeText());
      // JsonParseUtil's <|> operator is applied to the EndTime parser and the plain string "-".
      // Its second operand is a value, not a parser, so "-" acts as the alternative result for
      // this field.
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), endTime, "-"),
        new ErrorMessageRowParser<TError>(isError, exchangeName, side, tradeType, startTime));
    }
  }

  /// <summary>
  /// Third link of the error-row chain: it receives TradeType and reads StartTime.
  /// </summary>
  [Serializable]
  internal sealed class StartTimeRangeRowParser<TError> : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public TError isError;
    public string exchangeName;
    public string side;

    internal StartTimeRangeRowParser(TError isError, string exchangeName, string side) {
      this.isError = isError;
      this.exchangeName = exchangeName;
      this.side = side;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string tradeType) {
      JsonParseUtil.JsonParser<string> startTime = JsonParseUtil.atAs<string>("StartTime", new StartTimeText());
      // Same "-" alternative as the EndTime step, here for StartTime.
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), startTime, "-"),
        new EndTimeRangeRowParser<TError>(isError, exchangeName, side, tradeType));
    }
  }

  /// <summary>
  /// Second link of the error-row chain: it receives Side and reads TradeType.
  /// </summary>
  [Serializable]
  internal sealed class TradeTypeRowParser<TError> : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public TError isError;
    public string exchangeName;

    internal TradeTypeRowParser(TError isError, string exchangeName) {
      this.isError = isError;
      this.exchangeName = exchangeName;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string side) {
      JsonParseUtil.JsonParser<string> tradeType = JsonParseUtil.atAs<string>("TradeType", new TradeTypeText());
      // TradeType also gets "-" as its alternative value through <|>.
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), tradeType, "-"),
        new StartTimeRangeRowParser<TError>(isError, exchangeName, side));
    }
  }

  /// <summary>
  /// Entry of the error-row chain. Its argument is the exchange name, and the reads run in order:
  /// Side, TradeType, StartTime, EndTime, then Message. Each later class captures one more field
  /// than the one before it.
  /// </summary>
  [Serializable]
  internal sealed class SideRowParser<TError> : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public TError isError;

    internal SideRowParser(TError isError) {
      this.isError = isError;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string exchangeName) {
      JsonParseUtil.JsonParser<string> side = JsonParseUtil.atAs<string>("Side", new SideText());
      // Side is the first field read after the exchange name, with "-" as its alternative.
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), side, "-"),
        new TradeTypeRowParser<TError>(isError, exchangeName));
    }
  }

  [Serializable]
  internal sealed class IntToStringAdapter : FSharpFunc<int, string> {
    public FSharpFunc<int, string> inner;

    internal IntToStringAdapter(FSharpFunc<int, string> inner) {
      this.inner = inner;
    }

    /// <summary>
    /// Adds no behaviour over inner; the int goes through unchanged.
    /// </summary>
    public override string Invoke(int value) {
      return inner.Invoke(value);
    }
  }

  [Serializable]
  internal sealed class CurriedIntFormatter : FSharpFunc<string, FSharpFunc<int, string>> {
    public FSharpFunc<string, FSharpFunc<int, string>> inner;

    internal CurriedIntFormatter(FSharpFunc<string, FSharpFunc<int, string>> inner) {
      this.inner = inner;
    }

    /// <summary>
    /// Applies the string argument at once and wraps the resulting int function, giving a curried
    /// two-step call.
    /// </summary>
    public override FSharpFunc<int, string> Invoke(string text) {
      return new IntToStringAdapter(inner.Invoke(text));
    }
  }

  /// <summary>
  /// Final consumer of the warnings/errors pair: it writes both arrays into the view model's
  /// observable lists.
  /// </summary>
  [Serializable]
  internal sealed class ApplyComplianceLists : FSharpFunc<Tuple<KVOwner[], KVOwner[]>, Unit> {
      internal ApplyComplianceLists(ComplianceVM @this)
      {
          this.@this = @this;
      }
    public ComplianceVM @this;

    public override Unit Invoke(Tuple<KVOwner[], KVOwner[]> lists) {
      KVOwner[] warnings = lists.Item1;
      KVOwner[] errors = lists.Item2;
      // Each backing array is replaced directly and its change event fires right after its own
      // assignment. A handler on the warnings event therefore runs while _errors still holds the
      // previous errors.
      ObservableItems<KVOwner> items = @this._warnings;
      items._items = warnings;
      // The event passes null as its argument, so subscribers have to read _items to get the new
      // rows.
      items._itemsChgdEvt.Trigger(null);
      items = @this._errors;
      items._items = errors;
      items._itemsChgdEvt.Trigger(null);
      return null;
    }
  }

  [Serializable]
  internal sealed class UnitIdentity : FSharpFunc<Unit, Unit> {
    /// <summary>
    /// Ignores its argument and returns null, the Unit value, so it can stand wherever a
    /// Unit-to-Unit function is required.
    /// </summary>
    public override Unit Invoke(Unit value) {
      return null;
    }
  }

  [Serializable]
  internal sealed class ApplyDateFromText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "ApplyDateTo" key, used by ApplyDateToRangeParser.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateToText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "Exchange" key, used by ApplyDateExchangeParser.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "ExchangeName" key, used by ApplyDateExchangeNameParser.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeNameText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "Regulation" key, used by ApplyDateRegulationParser.
  /// </summary>
  [Serializable]
  internal sealed class RegulationText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "DisplayMessage" key, used by ApplyDateDisplayParser.
  /// </summary>
  [Serializable]
  internal sealed class DisplayMessageText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Last link of the apply-date chain: it holds the five earlier values and receives
  /// DisplayMessage.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateRowBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;
    public string exchange;
    public string exchangeName;
    public string regulation;

    internal ApplyDateRowBuilder(string applyDateFrom, string applyDateTo, string exchange, string exchangeName, string regulation) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
      this.regulation = regulation;
    }

    /// <summary>
    /// Unlike the margin chain, this row keeps the raw Regulation text under "Regulation" and
    /// derives no title. The row keys here match the JSON keys one for one.
    /// </summary>
    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string displayMessage) {
      IEnumerable<Tuple<string, string>> fields = new[] {
        Tuple.Create("ApplyDateFrom", applyDateFrom),
        Tuple.Create("ApplyDateTo", applyDateTo),
        Tuple.Create("Exchange", exchange),
        Tuple.Create("ExchangeName", exchangeName),
        Tuple.Create("Regulation", regulation),
        Tuple.Create("DisplayMessage", displayMessage)
      };
      KVOwner row = new KVOwner();
      row.SetKV(fields);
      return JsonParseUtil.jparser.Return<KVOwner>(row);
    }
  }

  /// <summary>
  /// Fifth link of the apply-date chain: it receives Regulation and reads DisplayMessage.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateDisplayParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;
    public string exchange;
    public string exchangeName;

    internal ApplyDateDisplayParser(string applyDateFrom, string applyDateTo, string exchange, string exchangeName) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string regulation) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("DisplayMessage", new DisplayMessageText()),
        new ApplyDateRowBuilder(applyDateFrom, applyDateTo, exchange, exchangeName, regulation));
    }
  }

  /// <summary>
  /// Fourth link of the apply-date chain: it receives ExchangeName and reads Regulation. In this
  /// chain Regulation is read before DisplayMessage.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateRegulationParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;
    public string exchange;

    internal ApplyDateRegulationParser(string applyDateFrom, string applyDateTo, string exchange) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
      this.exchange = exchange;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string exchangeName) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("Regulation", new RegulationText()),
        new ApplyDateDisplayParser(applyDateFrom, applyDateTo, exchange, exchangeName));
    }
  }

  /// <summary>
  /// Third link of the apply-date chain: it receives Exchange and reads ExchangeName.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateExchangeNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;

    internal ApplyDateExchangeNameParser(string applyDateFrom, string applyDateTo) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string exchange) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("ExchangeName", new ExchangeNameText()),
        new ApplyDateRegulationParser(applyDateFrom, applyDateTo, exchange));
    }
  }

  /// <summary>
  /// Second link of the apply-date chain: it receives ApplyDateTo and reads Exchange.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateExchangeParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;

    internal ApplyDateExchangeParser(string applyDateFrom) {
      this.applyDateFrom = applyDateFrom;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string applyDateTo) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("Exchange", new ExchangeText()),
        new ApplyDateExchangeNameParser(applyDateFrom, applyDateTo));
    }
  }

  /// <summary>
  /// Entry of the apply-date chain. Its argument is ApplyDateFrom, and the reads run in order:
  /// ApplyDateTo, Exchange, ExchangeName, Regulation, DisplayMessage. None of these steps has a "-"
  /// alternative.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateToRangeParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string applyDateFrom) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("ApplyDateTo", new ApplyDateToText()),
        new ApplyDateExchangeParser(applyDateFrom));
    }
  }

  [Serializable]
  internal sealed class ReturnErrorArray : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>> {
    /// <summary>
    /// Lifts an already parsed row array into a parser unchanged, so an array result can end a
    /// Bind.
    /// </summary>
    public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] rows) {
      return JsonParseUtil.jparser.Return<KVOwner[]>(rows);
    }
  }

  [Serializable]
  internal sealed class ApplyDayFromText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "ApplyDayTo" key, used by ApplyDayToRowParser.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDayToText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "Exchange" key of the margin chain, used by ExchangeRowParser.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeCodeText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "ExchangeName" key, used by ExchangeNameRowParser.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeNameFieldText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "IsMarginRate" key. The value stays text: a boolean token yields "True" or
  /// "False".
  /// </summary>
  [Serializable]
  internal sealed class IsMarginRateText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "MarginRate" key. The rate is kept as text and not parsed as a number, so
  /// 0.3 is stored as "0.3".
  /// </summary>
  [Serializable]
  internal sealed class MarginRateText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "MarginRateCash" key, text only like MarginRate.
  /// </summary>
  [Serializable]
  internal sealed class MarginRateCashText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "DisplayMessage" key of the margin chain, used by DisplayRowParser.
  /// </summary>
  [Serializable]
  internal sealed class DisplayMessageFieldText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "Regulation" key of the margin chain, used by RegulationRowParser.
  /// </summary>
  [Serializable]
  internal sealed class RegulationFieldText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Last link of the margin chain: it holds seven earlier values and receives Regulation, which it
  /// uses only to pick a title.
  /// </summary>
  [Serializable]
  internal sealed class RegulationTitleRowBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;
    public string applyDayTo;
    public string exchange;
    public string exchangeName;
    public string isMarginRate;
    public string marginRate;
    public string marginRateCash;
    public string displayMessage;

    internal RegulationTitleRowBuilder(string applyDayFrom, string applyDayTo, string exchange, string exchangeName, string isMarginRate, string marginRate, string marginRateCash, string displayMessage) {
      this.applyDayFrom = applyDayFrom;
      this.applyDayTo = applyDayTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
      this.isMarginRate = isMarginRate;
      this.marginRate = marginRate;
      this.marginRateCash = marginRateCash;
      this.displayMessage = displayMessage;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string regulation) {
      // Only the exact string "1" selects the first title; every other value, including "" or "2",
      // selects the second. The raw Regulation value is not stored in the row, so RegulationTitle
      // is the only trace of it.
      string regulationTitle = string.Equals(regulation, "1") ? "個別委託保証金" : "増担保";
      // Nine pairs: the seven captured values, DisplayMessage, and the derived RegulationTitle
      // last.
      IEnumerable<Tuple<string, string>> fields = new[] {
        Tuple.Create("ApplyDayFrom", applyDayFrom),
        Tuple.Create("ApplyDayTo", applyDayTo),
        Tuple.Create("Exchange", exchange),
        Tuple.Create("ExchangeName", exchangeName),
        Tuple.Create("IsMarginRate", isMarginRate),
        Tuple.Create("MarginRate", marginRate),
        Tuple.Create("MarginRateCash", marginRateCash),
        Tuple.Create("DisplayMessage", displayMessage),
        Tuple.Create("RegulationTitle", regulationTitle)
      };
      KVOwner row = new KVOwner();
      row.SetKV(fields);
      return JsonParseUtil.jparser.Return<KVOwner>(row);
    }
  }

  /// <summary>
  /// Eighth link of the margin chain: it receives DisplayMessage and then reads Regulation, the
  /// reverse of the apply-date chain's order.
  /// </summary>
  [Serializable]
  internal sealed class RegulationRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;
    public string applyDayTo;
    public string exchange;
    public string exchangeName;
    public string isMarginRate;
    public string marginRate;
    public string marginRateCash;

    internal RegulationRowParser(string applyDayFrom, string applyDayTo, string exchange, string exchangeName, string isMarginRate, string marginRate, string marginRateCash) {
      this.applyDayFrom = applyDayFrom;
      this.applyDayTo = applyDayTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
      this.isMarginRate = isMarginRate;
      this.marginRate = marginRate;
      this.marginRateCash = marginRateCash;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string displayMessage) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("Regulation", new RegulationFieldText()),
        new RegulationTitleRowBuilder(applyDayFrom, applyDayTo, exchange, exchangeName, isMarginRate, marginRate, marginRateCash, displayMessage));
    }
  }

  /// <summary>
  /// Seventh link of the margin chain: it receives MarginRateCash and reads DisplayMessage.
  /// </summary>
  [Serializable]
  internal sealed class DisplayRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;
    public string applyDayTo;
    public string exchange;
    public string exchangeName;
    public string isMarginRate;
    public string marginRate;

    internal DisplayRowParser(string applyDayFrom, string applyDayTo, string exchange, string exchangeName, string isMarginRate, string marginRate) {
      this.applyDayFrom = applyDayFrom;
      this.applyDayTo = applyDayTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
      this.isMarginRate = isMarginRate;
      this.marginRate = marginRate;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string marginRateCash) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("DisplayMessage", new DisplayMessageFieldText()),
        new RegulationRowParser(applyDayFrom, applyDayTo, exchange, exchangeName, isMarginRate, marginRate, marginRateCash));
    }
  }

  /// <summary>
  /// Sixth link of the margin chain: it receives MarginRate and reads MarginRateCash.
  /// </summary>
  [Serializable]
  internal sealed class MarginRateCashRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;
    public string applyDayTo;
    public string exchange;
    public string exchangeName;
    public string isMarginRate;

    internal MarginRateCashRowParser(string applyDayFrom, string applyDayTo, string exchange, string exchangeName, string isMarginRate) {
      this.applyDayFrom = applyDayFrom;
      this.applyDayTo = applyDayTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
      this.isMarginRate = isMarginRate;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string marginRate) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("MarginRateCash", new MarginRateCashText()),
        new DisplayRowParser(applyDayFrom, applyDayTo, exchange, exchangeName, isMarginRate, marginRate));
    }
  }

  /// <summary>
  /// Fifth link of the margin chain: it receives IsMarginRate and reads MarginRate.
  /// </summary>
  [Serializable]
  internal sealed class MarginRateRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;
    public string applyDayTo;
    public string exchange;
    public string exchangeName;

    internal MarginRateRowParser(string applyDayFrom, string applyDayTo, string exchange, string exchangeName) {
      this.applyDayFrom = applyDayFrom;
      this.applyDayTo = applyDayTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string isMarginRate) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("MarginRate", new MarginRateText()),
        new MarginRateCashRowParser(applyDayFrom, applyDayTo, exchange, exchangeName, isMarginRate));
    }
  }

  /// <summary>
  /// Fourth link of the margin chain: it receives ExchangeName and reads IsMarginRate.
  /// </summary>
  [Serializable]
  internal sealed class IsMarginRateRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;
    public string applyDayTo;
    public string exchange;

    internal IsMarginRateRowParser(string applyDayFrom, string applyDayTo, string exchange) {
      this.applyDayFrom = applyDayFrom;
      this.applyDayTo = applyDayTo;
      this.exchange = exchange;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string exchangeName) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("IsMarginRate", new IsMarginRateText()),
        new MarginRateRowParser(applyDayFrom, applyDayTo, exchange, exchangeName));
    }
  }

  /// <summary>
  /// Third link of the margin chain: it receives Exchange and reads ExchangeName.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeNameRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;
    public string applyDayTo;

    internal ExchangeNameRowParser(string applyDayFrom, string applyDayTo) {
      this.applyDayFrom = applyDayFrom;
      this.applyDayTo = applyDayTo;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string exchange) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("ExchangeName", new ExchangeNameFieldText()),
        new IsMarginRateRowParser(applyDayFrom, applyDayTo, exchange));
    }
  }

  /// <summary>
  /// Second link of the margin chain: it receives ApplyDayTo and reads Exchange.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDayFrom;

    internal ExchangeRowParser(string applyDayFrom) {
      this.applyDayFrom = applyDayFrom;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string applyDayTo) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("Exchange", new ExchangeCodeText()),
        new ExchangeNameRowParser(applyDayFrom, applyDayTo));
    }
  }

  /// <summary>
  /// Entry of the margin chain. Its argument is ApplyDayFrom, and the reads run in order:
  /// ApplyDayTo, Exchange, ExchangeName, IsMarginRate, MarginRate, MarginRateCash, DisplayMessage,
  /// Regulation. This chain uses ApplyDay keys, not the ApplyDate keys of the other two chains.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDayToRowParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string applyDayFrom) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("ApplyDayTo", new ApplyDayToText()),
        new ExchangeRowParser(applyDayFrom));
    }
  }

  /// <summary>
  /// Lifts the parsed margin rows into a parser unchanged.
  /// </summary>
  [Serializable]
  internal sealed class ReturnPublishedArray : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>> {
    public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] rows) {
      return JsonParseUtil.jparser.Return<KVOwner[]>(rows);
    }
  }

  [Serializable]
  internal sealed class ApplyDayFromFieldText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "ApplyDateTo" key of the published-daily chain, used by ApplyDateToParser.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateToCodeText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "Exchange" key, used by ExchangeParser.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeFieldText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "ExchangeName" key, used by ExchangeNameParser.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeNameValueText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "IsPublishedDaily" key. The flag stays text: a boolean token yields "True"
  /// or "False".
  /// </summary>
  [Serializable]
  internal sealed class IsPublishedDailyText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Converter for the "DisplayMessage" key, used by PublishedDailyDisplayParser.
  /// </summary>
  [Serializable]
  internal sealed class DisplayMessageValueText : FSharpFunc<JToken, string> {
    public override string Invoke(JToken value) {
      if (value == null) {
        return "";
      }
      IFormattable formattable = value as IFormattable;
      if (formattable != null) {
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      }
      return value.ToString();
    }
  }

  /// <summary>
  /// Last link of the published-daily chain: it holds five earlier values and receives
  /// DisplayMessage.
  /// </summary>
  [Serializable]
  internal sealed class PublishedDailyRowBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;
    public string exchange;
    public string exchangeName;
    public string isPublishedDaily;

    internal PublishedDailyRowBuilder(string applyDateFrom, string applyDateTo, string exchange, string exchangeName, string isPublishedDaily) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
      this.isPublishedDaily = isPublishedDaily;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string displayMessage) {
      // Six pairs whose keys match the JSON keys. IsPublishedDaily is kept as the converted text,
      // not as a bool.
      IEnumerable<Tuple<string, string>> fields = new[] {
        Tuple.Create("ApplyDateFrom", applyDateFrom),
        Tuple.Create("ApplyDateTo", applyDateTo),
        Tuple.Create("Exchange", exchange),
        Tuple.Create("ExchangeName", exchangeName),
        Tuple.Create("IsPublishedDaily", isPublishedDaily),
        Tuple.Create("DisplayMessage", displayMessage)
      };
      KVOwner row = new KVOwner();
      row.SetKV(fields);
      return JsonParseUtil.jparser.Return<KVOwner>(row);
    }
  }

  /// <summary>
  /// Fifth link of the published-daily chain: it receives IsPublishedDaily and reads
  /// DisplayMessage.
  /// </summary>
  [Serializable]
  internal sealed class PublishedDailyDisplayParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;
    public string exchange;
    public string exchangeName;

    internal PublishedDailyDisplayParser(string applyDateFrom, string applyDateTo, string exchange, string exchangeName) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
      this.exchange = exchange;
      this.exchangeName = exchangeName;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string isPublishedDaily) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("DisplayMessage", new DisplayMessageValueText()),
        new PublishedDailyRowBuilder(applyDateFrom, applyDateTo, exchange, exchangeName, isPublishedDaily));
    }
  }

  /// <summary>
  /// Fourth link of the published-daily chain: it receives ExchangeName and reads IsPublishedDaily.
  /// </summary>
  [Serializable]
  internal sealed class PublishedDailyParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;
    public string exchange;

    internal PublishedDailyParser(string applyDateFrom, string applyDateTo, string exchange) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
      this.exchange = exchange;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string exchangeName) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("IsPublishedDaily", new IsPublishedDailyText()),
        new PublishedDailyDisplayParser(applyDateFrom, applyDateTo, exchange, exchangeName));
    }
  }

  /// <summary>
  /// Third link of the published-daily chain: it receives Exchange and reads ExchangeName.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;
    public string applyDateTo;

    internal ExchangeNameParser(string applyDateFrom, string applyDateTo) {
      this.applyDateFrom = applyDateFrom;
      this.applyDateTo = applyDateTo;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string exchange) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("ExchangeName", new ExchangeNameValueText()),
        new PublishedDailyParser(applyDateFrom, applyDateTo, exchange));
    }
  }

  /// <summary>
  /// Second link of the published-daily chain: it receives ApplyDateTo and reads Exchange.
  /// </summary>
  [Serializable]
  internal sealed class ExchangeParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public string applyDateFrom;

    internal ExchangeParser(string applyDateFrom) {
      this.applyDateFrom = applyDateFrom;
    }

    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string applyDateTo) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("Exchange", new ExchangeFieldText()),
        new ExchangeNameParser(applyDateFrom, applyDateTo));
    }
  }

  /// <summary>
  /// Entry of the published-daily chain. Its argument is ApplyDateFrom, and the reads run in order:
  /// ApplyDateTo, Exchange, ExchangeName, IsPublishedDaily, DisplayMessage. It shares its first
  /// three keys with the apply-date chain but builds a different row.
  /// </summary>
  [Serializable]
  internal sealed class ApplyDateToParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>> {
    public override JsonParseUtil.JsonParser<KVOwner> Invoke(string applyDateFrom) {
      return JsonParseUtil.jparser.Bind<string, KVOwner>(
        JsonParseUtil.atAs<string>("ApplyDateTo", new ApplyDateToCodeText()),
        new ExchangeParser(applyDateFrom));
    }
  }

  [Serializable]
  internal sealed class ReturnPublishedDailyArray : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>> {
    /// <summary>
    /// Lifts the parsed published-daily rows into a parser unchanged.
    /// </summary>
    public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] rows) {
      return JsonParseUtil.jparser.Return<KVOwner[]>(rows);
    }
  }
}
} // end of namespace
