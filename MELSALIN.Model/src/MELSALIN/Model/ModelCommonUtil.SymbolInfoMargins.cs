/*
 * Builds a SymbolInfo from a JSON object as a chain of JsonParser binds that reads one optional
 * field per step. Each binder class holds the values read so far in its fields. Its Invoke
 * receives the value read by the previous step, reads the next field with atAs paired with a
 * fallback through the <|> operator, and binds the result to a new instance of the next binder.
 * The chain runs ShortSellingFlagBinder, TemporaryPostBinder, ExdvTextBinder, SymbolCodeBinder,
 * LoansMarginsTextBinder, SymbolInfoMarginBinder and then SymbolInfoWithMargins, which wraps the
 * finished SymbolInfo with jparser.Return. The small converter classes turn one JToken into a
 * string, int or bool.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using static MELSALIN.Model.JsonParseUtil;
namespace MELSALIN.Model
{
  public static partial class ModelCommonUtil
  {
    /// <summary>
    /// Converts a token to text, returning an empty string for a null token rather than throwing.
    /// </summary>
    [Serializable]
    internal sealed class JTokenInvariantText : FSharpFunc<JToken, string>
    {
      internal JTokenInvariantText() { }

      /// <summary>
      /// JValue implements IFormattable, so scalar values are formatted with the invariant culture.
      /// For example, 1.5 renders as "1.5" even under a culture that writes "1,5". Objects and
      /// arrays are not IFormattable and fall through to ToString, which yields their JSON text.
      /// </summary>
      public override string Invoke(JToken value)
      {
        if (value == null) return "";
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Has the same body as JTokenInvariantText: empty text for null, invariant-culture formatting
    /// for IFormattable tokens, ToString otherwise.
    /// </summary>
    [Serializable]
    internal sealed class JTokenDisplayText : FSharpFunc<JToken, string>
    {
      internal JTokenDisplayText() { }

      public override string Invoke(JToken value)
      {
        if (value == null) return "";
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Reads a token as an int through Newtonsoft's explicit conversion, so a token that cannot
    /// convert raises an exception instead of yielding a default value.
    /// </summary>
    [Serializable]
    internal sealed class JTokenAsInt : FSharpFunc<JToken, int>
    {
      internal JTokenAsInt() { }

      public override int Invoke(JToken value) => (int)value;
    }

    /// <summary>
    /// Has the same body as JTokenAsInt, an explicit int conversion with no null or default
    /// handling.
    /// </summary>
    [Serializable]
    internal sealed class JTokenAsIntCopy : FSharpFunc<JToken, int>
    {
      internal JTokenAsIntCopy() { }

      public override int Invoke(JToken value) => (int)value;
    }

    /// <summary>
    /// Reads a token as a bool through Newtonsoft's explicit conversion, with no fallback for
    /// tokens that cannot convert.
    /// </summary>
    [Serializable]
    internal sealed class JTokenAsBool : FSharpFunc<JToken, bool>
    {
      internal JTokenAsBool() { }

      public override bool Invoke(JToken jt) => (bool)jt;
    }

    /// <summary>
    /// Serves as the text converter for the ShortSellingFlag field in ShortSellingFlagBinder, so
    /// the flag is kept as a string rather than parsed as a bool.
    /// </summary>
    [Serializable]
    internal sealed class JTokenFlagText : FSharpFunc<JToken, string>
    {
      internal JTokenFlagText() { }

      public override string Invoke(JToken value)
      {
        if (value == null) return "";
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Serves as the int converter for the TemporaryPost field in TemporaryPostBinder. Its fallback
    /// of 0 there is supplied to &lt;|&gt;, not by this conversion.
    /// </summary>
    [Serializable]
    internal sealed class JTokenAsIntForPost : FSharpFunc<JToken, int>
    {
      internal JTokenAsIntForPost() { }

      public override int Invoke(JToken value) => (int)value;
    }

    /// <summary>
    /// Serves as the text converter for the EXDVText field, which ExdvTextBinder reads.
    /// </summary>
    [Serializable]
    internal sealed class JTokenExdvText : FSharpFunc<JToken, string>
    {
      internal JTokenExdvText() { }

      public override string Invoke(JToken value)
      {
        if (value == null) return "";
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Serves as the text converter for the SymbolCode field, which SymbolCodeBinder reads.
    /// </summary>
    [Serializable]
    internal sealed class JTokenSymbolCodeText : FSharpFunc<JToken, string>
    {
      internal JTokenSymbolCodeText() { }

      public override string Invoke(JToken value)
      {
        if (value == null) return "";
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Serves as the text converter for the LoansMarginsText field, which LoansMarginsTextBinder
    /// reads.
    /// </summary>
    [Serializable]
    internal sealed class JTokenLoansMarginsText : FSharpFunc<JToken, string>
    {
      internal JTokenLoansMarginsText() { }

      public override string Invoke(JToken value)
      {
        if (value == null) return "";
        IFormattable formattable = value as IFormattable;
        return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
      }
    }

    /// <summary>
    /// Forms the last link of the chain: it holds every scalar field already read and receives the
    /// pair of MarginTerm arrays.
    /// </summary>
    [Serializable]
    internal sealed class SymbolInfoWithMargins : FSharpFunc<Tuple<MarginTerm[], MarginTerm[]>, JsonParser<SymbolInfo>>
    {
      /// <summary>
      /// These public fields are set once by the constructor and passed unchanged to the SymbolInfo
      /// constructor.
      /// </summary>
      public SecT secT;
      public string symbolName;
      public string symbol;
      public int numberOfDecimals;
      public int numberOfDecimalsForOrder;
      public string exName;
      public ExchangeCode ex;
      public bool complianceFlag;
      public string shortSellingFlag;
      public int temporaryPost;
      public string exdvText;
      public string symbolCode;
      public string loansMarginsText;

      internal SymbolInfoWithMargins(SecT secT, string symbolName, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder, string exName, ExchangeCode ex, bool complianceFlag, string shortSellingFlag, int temporaryPost, string exdvText, string symbolCode, string loansMarginsText)
      {
        this.secT = secT;
        this.symbolName = symbolName;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
        this.exName = exName;
        this.ex = ex;
        this.complianceFlag = complianceFlag;
        this.shortSellingFlag = shortSellingFlag;
        this.temporaryPost = temporaryPost;
        this.exdvText = exdvText;
        this.symbolCode = symbolCode;
        this.loansMarginsText = loansMarginsText;
      }

      /// <summary>
      /// The SymbolInfo constructor takes symbol before symbolName, which is the reverse of this
      /// class's constructor order, so both orders matter when adding a field. jparser.Return
      /// injects the value without reading anything further.
      /// </summary>
      public override JsonParser<SymbolInfo> Invoke(Tuple<MarginTerm[], MarginTerm[]> marginTradeTypes)
      {
        return jparser.Return<SymbolInfo>(new SymbolInfo(secT, symbol, symbolName, ex, exName, numberOfDecimals, numberOfDecimalsForOrder, complianceFlag, shortSellingFlag, temporaryPost, exdvText, symbolCode, loansMarginsText, marginTradeTypes));
      }
    }

    /// <summary>
    /// Receives the LoansMarginsText value and then runs the margin-terms parser as the final read.
    /// </summary>
    [Serializable]
    internal sealed class SymbolInfoMarginBinder : FSharpFunc<string, JsonParser<SymbolInfo>>
    {
      public SecT secT;
      public string symbolName;
      public string symbol;
      public int numberOfDecimals;
      public int numberOfDecimalsForOrder;
      public string exName;
      public ExchangeCode ex;
      public bool complianceFlag;
      public string shortSellingFlag;
      public int temporaryPost;
      public string exdvText;
      public string symbolCode;

      internal SymbolInfoMarginBinder(SecT secT, string symbolName, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder, string exName, ExchangeCode ex, bool complianceFlag, string shortSellingFlag, int temporaryPost, string exdvText, string symbolCode)
      {
        this.secT = secT;
        this.symbolName = symbolName;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
        this.exName = exName;
        this.ex = ex;
        this.complianceFlag = complianceFlag;
        this.shortSellingFlag = shortSellingFlag;
        this.temporaryPost = temporaryPost;
        this.exdvText = exdvText;
        this.symbolCode = symbolCode;
      }

      /// <summary>
      /// mrgnTTsParser has no fallback here, so whatever that parser produces for a missing or
      /// invalid value decides the result of the whole chain.
      /// </summary>
      public override JsonParser<SymbolInfo> Invoke(string loansMarginsText)
      {
        return jparser.Bind<Tuple<MarginTerm[], MarginTerm[]>, SymbolInfo>(mrgnTTsParser, new SymbolInfoWithMargins(secT, symbolName, symbol, numberOfDecimals, numberOfDecimalsForOrder, exName, ex, complianceFlag, shortSellingFlag, temporaryPost, exdvText, symbolCode, loansMarginsText));
      }
    }

    /// <summary>
    /// Receives the symbol code and reads LoansMarginsText next.
    /// </summary>
    [Serializable]
    internal sealed class LoansMarginsTextBinder : FSharpFunc<string, JsonParser<SymbolInfo>>
    {
      public SecT secT;
      public string symbolName;
      public string symbol;
      public int numberOfDecimals;
      public int numberOfDecimalsForOrder;
      public string exName;
      public ExchangeCode ex;
      public bool complianceFlag;
      public string shortSellingFlag;
      public int temporaryPost;
      public string exdvText;

      internal LoansMarginsTextBinder(SecT secT, string symbolName, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder, string exName, ExchangeCode ex, bool complianceFlag, string shortSellingFlag, int temporaryPost, string exdvText)
      {
        this.secT = secT;
        this.symbolName = symbolName;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
        this.exName = exName;
        this.ex = ex;
        this.complianceFlag = complianceFlag;
        this.shortSellingFlag = shortSellingFlag;
        this.temporaryPost = temporaryPost;
        this.exdvText = exdvText;
      }

      public override JsonParser<SymbolInfo> Invoke(string symbolCode)
      {
        // The fallback for LoansMarginsText is an empty string.
        JsonParser<string> parser = atAs<string>("LoansMarginsText", new JTokenLoansMarginsText());
        JsonParser<string> orDefault = FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(), parser, "");
        return jparser.Bind<string, SymbolInfo>(orDefault, new SymbolInfoMarginBinder(secT, symbolName, symbol, numberOfDecimals, numberOfDecimalsForOrder, exName, ex, complianceFlag, shortSellingFlag, temporaryPost, exdvText, symbolCode));
      }
    }

    /// <summary>
    /// Receives the EXDVText value and reads SymbolCode next.
    /// </summary>
    [Serializable]
    internal sealed class SymbolCodeBinder : FSharpFunc<string, JsonParser<SymbolInfo>>
    {
      public SecT secT;
      public string symbolName;
      public string symbol;
      public int numberOfDecimals;
      public int numberOfDecimalsForOrder;
      public string exName;
      public ExchangeCode ex;
      public bool complianceFlag;
      public string shortSellingFlag;
      public int temporaryPost;

      internal SymbolCodeBinder(SecT secT, string symbolName, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder, string exName, ExchangeCode ex, bool complianceFlag, string shortSellingFlag, int temporaryPost)
      {
        this.secT = secT;
        this.symbolName = symbolName;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
        this.exName = exName;
        this.ex = ex;
        this.complianceFlag = complianceFlag;
        this.shortSellingFlag = shortSellingFlag;
        this.temporaryPost = temporaryPost;
      }

      public override JsonParser<SymbolInfo> Invoke(string exdvText)
      {
        JsonParser<string> parser = atAs<string>("SymbolCode", new JTokenSymbolCodeText());
        // The fallback is the already captured symbol rather than an empty string. For example, if
        // SymbolCode is absent and symbol is "ABC", symbolCode becomes "ABC".
        JsonParser<string> orDefault = FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(), parser, symbol);
        return jparser.Bind<string, SymbolInfo>(orDefault, new LoansMarginsTextBinder(secT, symbolName, symbol, numberOfDecimals, numberOfDecimalsForOrder, exName, ex, complianceFlag, shortSellingFlag, temporaryPost, exdvText));
      }
    }

    /// <summary>
    /// Receives the TemporaryPost value and reads EXDVText next.
    /// </summary>
    [Serializable]
    internal sealed class ExdvTextBinder : FSharpFunc<int, JsonParser<SymbolInfo>>
    {
      public SecT secT;
      public string symbolName;
      public string symbol;
      public int numberOfDecimals;
      public int numberOfDecimalsForOrder;
      public string exName;
      public ExchangeCode ex;
      public bool complianceFlag;
      public string shortSellingFlag;

      internal ExdvTextBinder(SecT secT, string symbolName, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder, string exName, ExchangeCode ex, bool complianceFlag, string shortSellingFlag)
      {
        this.secT = secT;
        this.symbolName = symbolName;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
        this.exName = exName;
        this.ex = ex;
        this.complianceFlag = complianceFlag;
        this.shortSellingFlag = shortSellingFlag;
      }

      public override JsonParser<SymbolInfo> Invoke(int temporaryPost)
      {
        JsonParser<string> parser = atAs<string>("EXDVText", new JTokenExdvText());
        // EXDVText falls back to an empty string, and the text is handed to SymbolCodeBinder,
        // which receives it as exdvText.
        JsonParser<string> orDefault = FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(), parser, "");
        return jparser.Bind<string, SymbolInfo>(orDefault, new SymbolCodeBinder(secT, symbolName, symbol, numberOfDecimals, numberOfDecimalsForOrder, exName, ex, complianceFlag, shortSellingFlag, temporaryPost));
      }
    }

    /// <summary>
    /// Receives the short-selling flag text and reads TemporaryPost next.
    /// </summary>
    [Serializable]
    internal sealed class TemporaryPostBinder : FSharpFunc<string, JsonParser<SymbolInfo>>
    {
      public SecT secT;
      public string symbolName;
      public string symbol;
      public int numberOfDecimals;
      public int numberOfDecimalsForOrder;
      public string exName;
      public ExchangeCode ex;
      public bool complianceFlag;

      internal TemporaryPostBinder(SecT secT, string symbolName, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder, string exName, ExchangeCode ex, bool complianceFlag)
      {
        this.secT = secT;
        this.symbolName = symbolName;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
        this.exName = exName;
        this.ex = ex;
        this.complianceFlag = complianceFlag;
      }

      public override JsonParser<SymbolInfo> Invoke(string shortSellingFlag)
      {
        JsonParser<int> parser = atAs<int>("TemporaryPost", new JTokenAsIntForPost());
        // TemporaryPost falls back to 0, so the int converter above is the only place that can
        // reject a present but non-numeric value.
        JsonParser<int> orDefault = FSharpFunc<JsonParser<int>, int>.InvokeFast<JsonParser<int>>(op_LessBarGreater<int>(), parser, 0);
        return jparser.Bind<int, SymbolInfo>(orDefault, new ExdvTextBinder(secT, symbolName, symbol, numberOfDecimals, numberOfDecimalsForOrder, exName, ex, complianceFlag, shortSellingFlag));
      }
    }

    /// <summary>
    /// Forms the entry point of this chain: it is built with the seven values read earlier and
    /// invoked with the compliance flag.
    /// </summary>
    [Serializable]
    internal sealed class ShortSellingFlagBinder : FSharpFunc<bool, JsonParser<SymbolInfo>>
    {
      public SecT secT;
      public string symbolName;
      public string symbol;
      public int numberOfDecimals;
      public int numberOfDecimalsForOrder;
      public string exName;
      public ExchangeCode ex;

      internal ShortSellingFlagBinder(SecT secT, string symbolName, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder, string exName, ExchangeCode ex)
      {
        this.secT = secT;
        this.symbolName = symbolName;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
        this.exName = exName;
        this.ex = ex;
      }

      public override JsonParser<SymbolInfo> Invoke(bool complianceFlag)
      {
        // ShortSellingFlag is read as text with an empty-string fallback. Each binder creates a
        // fresh successor carrying all prior values, so no state is shared between parses.
        JsonParser<string> parser = atAs<string>("ShortSellingFlag", new JTokenFlagText());
        JsonParser<string> orDefault = FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(), parser, "");
        return jparser.Bind<string, SymbolInfo>(orDefault, new TemporaryPostBinder(secT, symbolName, symbol, numberOfDecimals, numberOfDecimalsForOrder, exName, ex, complianceFlag));
      }
    }
  }
}
