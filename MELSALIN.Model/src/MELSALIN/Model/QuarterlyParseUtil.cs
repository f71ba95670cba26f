/*
 * Builds JSON parsers for the quarterly report blocks by chaining J.jparser.Bind continuations,
 * and offers small string helpers used along the way. Most properties forward to parsers held by
 * QuarterlyParsers. blockGParser composes its own chain, choosing one of two shapes by the isUs
 * flag. The nested FSharpFunc classes act as continuations: each reads one JSON field and passes
 * the value into the next class's constructor, so values read earlier reach the final Return. When
 * a helper cannot parse its input it returns the raw text, and formatDate also logs a warning
 * through LogUnexpectedFormat.
 */
using System;
using System.Globalization;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{

  using Newtonsoft.Json.Linq;
  using J = JsonParseUtil;

  public static partial class QuarterlyParseUtil
  {
      /// <summary>
      /// Builds the message with an F# printf format that takes two strings curried, key first and
      /// then input, and sends it to Log.logF at warning level. The key names the field being
      /// formatted, so the warning shows which field held the unexpected text.
      /// </summary>
      public static void LogUnexpectedFormat(string key, string input) =>
        Log.logF.Invoke(Log.LogType.LTWARN,
          PrintfModule.PrintFormatToStringThen(
            new Microsoft.FSharp.Core.PrintfFormat<
                Microsoft.FSharp.Core.FSharpFunc<string,
                  Microsoft.FSharp.Core.FSharpFunc<string, string>>,
                  Microsoft.FSharp.Core.Unit, string, string,
                      Tuple<string, string>>("四季報.%s：予期しないフォーマット[%s]"))
            .Invoke(key).Invoke(input));

      /// <summary>
      /// Parses input exactly against inputFormat and, on success, renders it with outputFormat.
      /// For example, "202403" with "yyyyMM" and "&lt;yy・MM&gt;" gives "&lt;24・03&gt;", because
      /// '&lt;', '・' and '&gt;' are copied as literals. On failure it logs a warning under key and
      /// returns input unchanged, so callers always get a string. A null provider means the current
      /// culture is used for parsing.
      /// </summary>
      public static string formatDate(string input, string inputFormat, string outputFormat, string key)
      {
        if (DateTime.TryParseExact(input,
            inputFormat,
            null,
            DateTimeStyles.None,
            out var resDate))
        {
          return resDate.ToString(outputFormat);
        }
        LogUnexpectedFormat(key, input);
        return input;
      }

      /// <summary>
      /// Parses input as a decimal in the current culture and places it into the composite format,
      /// so "1234.5" with "{0:N1}" gives "1,234.5" under a culture with those separators. Text that
      /// does not parse, including null or empty input, is returned as is and no warning is logged.
      /// </summary>
      public static string formatDec(string input, string format) =>
        decimal.TryParse(input, out var resVal)
                ? string.Format(format, resVal)
                : input;

    /// <summary>
    /// Assigns the array to the backing field first and only then triggers the change event with a
    /// null argument, so handlers that run on the event already read the new contents.
    /// </summary>
    public static Items.ObservableItems<KVOwner> toKVItems(KVOwner[] items) {
      var x = new Items.ObservableItems<KVOwner>();
      x._items = items;
      x._itemsChgdEvt.Trigger(null);
      return x;
    }

    /// <summary>
    /// Each of these properties returns whatever the named QuarterlyParsers member returns. The
    /// block-level parsers are public and the field-level parsers are internal.
    /// </summary>
    public static J.JsonParser<BlockA> blockAParser => QuarterlyParsers.SegmentRecordsParser;

    internal static J.JsonParser<string> SegmentItemParser => QuarterlyParsers.OrderParser;

    internal static J.JsonParser<string> NoteTextParser => QuarterlyParsers.TypeParser;

    internal static J.JsonParser<string> TitleTextParser => QuarterlyParsers.SegmentDataParser;

    public static J.JsonParser<BlockB> blockBParser => QuarterlyParsers.ArticlesParser;

    internal static J.JsonParser<Tuple<string, string, string, string>> HeaderFieldsParser => QuarterlyParsers.ArticleParser;

    internal static J.JsonParser<Tuple<string, string>> PairFieldsParser => QuarterlyParsers.ArticleTitleParser;

    public static J.JsonParser<BlockC> blockCParser => QuarterlyParsers.CompanyAddressParser;

    internal static J.JsonParser<string> DateTextParser => QuarterlyParsers.ZipParser;

    internal static J.JsonParser<string> MarketTextParser => QuarterlyParsers.EmployeeDateParser;

    internal static J.JsonParser<string> CompanyTextParser => QuarterlyParsers.BankParser;

    internal static J.JsonParser<string> SectorTextParser => QuarterlyParsers.BankNameParser;

    internal static J.JsonParser<string> RegionTextParser => QuarterlyParsers.SupplierParser;

    internal static J.JsonParser<string> CurrencyTextParser => QuarterlyParsers.SupplierNameParser;

    internal static J.JsonParser<string> UnitTextParser => QuarterlyParsers.CustomerParser;

    internal static J.JsonParser<string> FootnoteTextParser => QuarterlyParsers.CustomerNameParser;

    public static J.JsonParser<BlockD> blockDParser => QuarterlyParsers.HoldersParser;

    internal static J.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> PairItemListParser => QuarterlyParsers.HolderDetailsParser;

    internal static J.JsonParser<KVOwner> SingleItemParser => QuarterlyParsers.HolderNameParser;

    internal static J.JsonParser<KVOwner[]> ItemArrayParser => QuarterlyParsers.HolderParser;

    internal static J.JsonParser<Items.ObservableItems<KVOwner>> ItemListParser => QuarterlyParsers.ExectiveDataParser;

    internal static J.JsonParser<KVOwner> OwnerItemParser => QuarterlyParsers.ExectivePositionParser;

    internal static J.JsonParser<KVOwner[]> OwnerArrayParser => QuarterlyParsers.ExectiveParser;

    internal static J.JsonParser<KVOwner[]> ItemArrayParserB => QuarterlyParsers.ExectiveTypeParser;

    public static J.JsonParser<BlockE> blockEParser => QuarterlyParsers.CorporateActionsParser;

    internal static J.JsonParser<Items.ObservableItems<KVOwner>> ItemListParserB => QuarterlyParsers.CorporateActionParser;

    internal static J.JsonParser<KVOwner> OwnerItemParserB => QuarterlyParsers.CorporateActionDateParser;

    internal static J.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> PairItemListParserB => QuarterlyParsers.StockPriceYearPairParser;

    internal static J.JsonParser<Items.ObservableItems<KVOwner>> ItemListParserC => QuarterlyParsers.StockPriceYearParser;

    internal static J.JsonParser<KVOwner> OwnerItemParserC => QuarterlyParsers.PeriodStartParser;

    internal static J.JsonParser<Items.ObservableItems<KVOwner>> ItemListParserD => QuarterlyParsers.StockPriceMonthParser;

    internal static J.JsonParser<KVOwner> OwnerItemParserD => QuarterlyParsers.NotEndPeriodParser;

    internal static J.JsonParser<string> TextParserG => QuarterlyParsers.RivalCompParser;

    internal static J.JsonParser<string> TextParserH => QuarterlyParsers.RivalSecurityCodeParser;

    /// <summary>
    /// Shortens a period key according to its length. A four-character input keeps its last two
    /// characters, so "2024" becomes "24". A six-character input is read as yyyyMM and rendered
    /// with "%M", the month without a leading zero, so "202403" becomes "3". Any other length comes
    /// back unchanged.
    /// </summary>
    internal static string FormatPeriodKey(string input, string key)
    {
        string text = input;
        if (text.Length == 4)
        {
            return input.Substring(2, 2);
        }
        if (text.Length == 6)
        {
            // The '%' is needed because "M" on its own is the standard month/day pattern, not the
            // custom month specifier.
            return formatDate(input, "yyyyMM", "%M", key);
        }
        return input;
    }

    public static J.JsonParser<BlockF> blockFParser => QuarterlyParsers.BusinessResultsBlockParser;

    internal static J.JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> ItemTextTupleParser => QuarterlyParsers.AccountUnitParser;

    internal static J.JsonParser<KVOwner> OwnerItemParserE => QuarterlyParsers.ConsNonConsCharacterParser;

    /// <summary>
    /// Places unit in parentheses after v, so "100" and "USD" give "100(USD)". It uses the same
    /// curried printf form as LogUnexpectedFormat, with v applied first.
    /// </summary>
    internal static string FormatFunctionCall(string v, string unit) =>
      PrintfModule.PrintFormatToStringThen(
        new Microsoft.FSharp.Core.PrintfFormat<
              Microsoft.FSharp.Core.FSharpFunc<string,
                Microsoft.FSharp.Core.FSharpFunc<string, string>>,
                Microsoft.FSharp.Core.Unit, string, string,
                    Tuple<string, string>>("%s(%s)"))
            .Invoke(v).Invoke(unit);

    public static J.JsonParser<BlockF> usBlockFParser => QuarterlyParsers.BusinessResultsListParser;

    internal static J.JsonParser<Items.ObservableItems<KVOwner>> ItemListParserE => QuarterlyParsers.BusinessResultParser;

    internal static J.JsonParser<KVOwner> OwnerItemParserF => QuarterlyParsers.AccountingPeriodParser;

    /// <summary>
    /// sharesParser reads OutstandingSharesDate as invariant text and hands it to SharesStep.
    /// additionalItemParser reads FinancialAdditionalTitle and hands it to AdditionalValueBinder,
    /// which yields one KVOwner. financialsParser applies that to each element of the
    /// FinancialAdditionalItem array and turns the array into an item list. With isUs set, the
    /// block is built only from the value under Financials. Otherwise Stocks is parsed first, and
    /// financialsParser goes into FinancialsBlockBinder by constructor for the step that follows.
    /// Each call builds a new parser.
    /// </summary>
    public static J.JsonParser<BlockG> blockGParser(bool isUs)
    {
      var sharesParser = J.jparser.Bind<string, string>(
        J.atAs<string>("OutstandingSharesDate", new TokenInvariantText()), new SharesStep());
      var additionalItemParser = J.jparser.Bind<string, KVOwner>(
        J.atAs<string>("FinancialAdditionalTitle", new TokenOutputText()), new AdditionalValueBinder());
      var financialsParser = J.jparser.Bind<KVOwner[], Items.ObservableItems<KVOwner>>(
        J.parseAt<KVOwner[]>("FinancialAdditionalItem", J.arrayAs<KVOwner>(additionalItemParser)), new KVArrayToItemList());
      return isUs
        ? J.jparser.Bind<Items.ObservableItems<KVOwner>, BlockG>(J.parseAt<Items.ObservableItems<KVOwner>>("Financials", financialsParser), new UntitledBlockBuilder())
        : J.jparser.Bind<string, BlockG>(J.parseAt<string>("Stocks", sharesParser), new FinancialsBlockBinder(financialsParser));
    }

    public static J.JsonParser<BlockH> blockHParser => QuarterlyParsers.DividendsBlockParser;

    internal static J.JsonParser<KVOwner[]> OwnerArrayParserB => QuarterlyParsers.DividendParser;

    internal static J.JsonParser<KVOwner> OwnerItemParserG => QuarterlyParsers.DividendPeriodParser;

    /// <summary>
    /// This is the alternative dividends parser used beside usShikihoParser. The plain blockHParser
    /// serves the other report shape.
    /// </summary>
    public static J.JsonParser<BlockH> usBlockHParser => QuarterlyParsers.DividendsBlockAltParser;

    internal static J.JsonParser<KVOwner[]> OwnerArrayParserC => QuarterlyParsers.DividendAltParser;

    internal static J.JsonParser<KVOwner> OwnerItemParserH => QuarterlyParsers.DividendPeriodAltParser;

    /// <summary>
    /// The eighth block is wrapped in Tuple&lt;BlockH&gt; because System.Tuple holds at most seven
    /// items directly and uses its eighth slot as a nested rest tuple.
    /// </summary>
    public static J.JsonParser<Tuple<BlockA,
        BlockB,
        BlockC,
        BlockD,
        BlockE,
        BlockF,
        BlockG,
        Tuple<BlockH>>> shikihoParser => QuarterlyParsers.ResultListParser;

    internal static J.JsonParser<Tuple<BlockA,
        BlockB,
        BlockC,
        BlockD,
        BlockE,
        BlockF,
        BlockG,
        Tuple<BlockH>>> ShikihoTupleParserB => QuarterlyParsers.ResultListAltParser;

    /// <summary>
    /// The US form carries only blocks F, G and H, so it needs no nested rest tuple.
    /// </summary>
    public static J.JsonParser<Tuple<BlockF,
        BlockG,
        BlockH>> usShikihoParser => QuarterlyParsers.ResultListGhParser;

    internal static J.JsonParser<Tuple<BlockF,
        BlockG,
        BlockH>> UsShikihoTupleParserB => QuarterlyParsers.BlockFParser;

    /// <summary>
    /// A token that implements IFormattable is rendered in the invariant culture, so numbers and
    /// dates do not take on the current culture's separators. Any other token falls back to
    /// ToString, and a null token becomes "".
    /// </summary>
    private static string InvariantText(JToken value) =>
      value is IFormattable formattable
        ? formattable.ToString(null, CultureInfo.InvariantCulture)
        : value?.ToString() ?? "";

    /// <summary>
    /// ValueFormatter, SegmentNameFormatter, SalesRateFormatter, ProfitMarginFormatter,
    /// ValueFormatterM and ValueFormatterQ all delegate to InvariantText. They differ only by type
    /// and are passed to J.atAs as the conversion for a field's value.
    /// </summary>
    [Serializable]
    internal sealed class ValueFormatter : FSharpFunc<JToken, string>
    {
      internal ValueFormatter() { }
      public override string Invoke(JToken value) => InvariantText(value);
    }

    [Serializable]
    internal sealed class SegmentNameFormatter : FSharpFunc<JToken, string>
    {
      internal SegmentNameFormatter() { }
      public override string Invoke(JToken value) => InvariantText(value);
    }

    [Serializable]
    internal sealed class SalesRateFormatter : FSharpFunc<JToken, string>
    {
      internal SalesRateFormatter() { }
      public override string Invoke(JToken value) => InvariantText(value);
    }

    [Serializable]
    internal sealed class ProfitMarginFormatter : FSharpFunc<JToken, string>
    {
      internal ProfitMarginFormatter() { }
      public override string Invoke(JToken value) => InvariantText(value);
    }

    /// <summary>
    /// This is the last step of the segment chain. Each Invoke sees only its own argument, so the
    /// fields carry the values that earlier steps read.
    /// </summary>
    [Serializable]
    internal sealed class ParenthesizedJoiner : FSharpFunc<string, J.JsonParser<string>>
    {
      public string flag;
      public string segmentName;
      public string salesRate;

      internal ParenthesizedJoiner(string flag, string segmentName, string salesRate)
      {
        this.flag = flag;
        this.segmentName = segmentName;
        this.salesRate = salesRate;
      }

      /// <summary>
      /// A flag of exactly "0" leaves the margin bare, while any other flag, null included, wraps
      /// it in parentheses. The three parts are then joined with no separator, so "A", "30" and
      /// margin "5" with flag "1" give "A30(5)".
      /// </summary>
      public override J.JsonParser<string> Invoke(string margin)
      {
        var s = string.Equals(flag, "0")
          ? margin
          : "(" + margin + ")";
        return J.jparser.Return<string>(segmentName + salesRate + s);
      }
    }

    /// <summary>
    /// This is the third step. It receives the sales rate, reads OperatingProfitMargin and passes
    /// all four values on to ParenthesizedJoiner.
    /// </summary>
    [Serializable]
    internal sealed class OperatingProfitMarginParser : FSharpFunc<string, J.JsonParser<string>>
    {
      public string flag;
      public string segmentName;

      internal OperatingProfitMarginParser(string flag, string segmentName)
      {
        this.flag = flag;
        this.segmentName = segmentName;
      }

      public override J.JsonParser<string> Invoke(string salesRate) =>
        J.jparser.Bind<string, string>(J.atAs<string>("OperatingProfitMargin", new ProfitMarginFormatter()),
          new ParenthesizedJoiner(flag, segmentName, salesRate));
    }

    /// <summary>
    /// This is the second step. It receives the segment name and reads SalesCompositionRate, so
    /// fields are read in the order SegmentName, SalesCompositionRate and then
    /// OperatingProfitMargin.
    /// </summary>
    [Serializable]
    internal sealed class SalesCompositionParser : FSharpFunc<string, J.JsonParser<string>>
    {
      public string flag;

      internal SalesCompositionParser(string flag)
      {
        this.flag = flag;
      }

      public override J.JsonParser<string> Invoke(string segmentName) =>
        J.jparser.Bind<string, string>(J.atAs<string>("SalesCompositionRate", new SalesRateFormatter()),
          new OperatingProfitMarginParser(flag, segmentName));
    }

    /// <summary>
    /// This step starts the chain once the flag is known and reads SegmentName next.
    /// </summary>
    [Serializable]
    internal sealed class SegmentNameParser : FSharpFunc<string, J.JsonParser<string>>
    {
      internal SegmentNameParser() { }

      public override J.JsonParser<string> Invoke(string flag) =>
        J.jparser.Bind<string, string>(J.atAs<string>("SegmentName", new SegmentNameFormatter()),
          new SalesCompositionParser(flag));
    }

    [Serializable]
    internal sealed class ValueFormatterM : FSharpFunc<JToken, string>
    {
      internal ValueFormatterM() { }
      public override string Invoke(JToken value) => InvariantText(value);
    }

    [Serializable]
    internal sealed class SegmentJoiner : FSharpFunc<string[], J.JsonParser<string>>
    {
      internal SegmentJoiner() { }

      public override J.JsonParser<string> Invoke(string[] segments)
      {
        // segments[0] is placed directly before the rest with no separator, and only the remaining
        // items are joined with "、". For ["A","B","C"] the result is "AB、C". An empty array yields
        // an empty string.
        if (segments.Length == 0)
        {
          return J.jparser.Return<string>("");
        }
        // Skip is reached only when there is at least one item, which Seq.skip needs because it
        // throws when the sequence is shorter than the count.
        var rest = string.Join("、", SeqModule.Skip(1, segments));
        return J.jparser.Return<string>(segments[0] + rest);
      }
    }

    [Serializable]
    internal sealed class SegmentListParser : FSharpFunc<string, J.JsonParser<string>>
    {
      internal SegmentListParser() { }

      /// <summary>
      /// The incoming value is ignored, so whatever parser this is bound after only sets the order
      /// of reads. Each element of the Segment array goes through SegmentItemParser, and the
      /// resulting array is combined by SegmentJoiner.
      /// </summary>
      public override J.JsonParser<string> Invoke(string _) =>
        J.jparser.Bind<string[], string>(J.parseAt<string[]>("Segment", J.arrayAs<string>(SegmentItemParser)),
          new SegmentJoiner());
    }

    [Serializable]
    internal sealed class ValueFormatterQ : FSharpFunc<JToken, string>
    {
      internal ValueFormatterQ() { }
      public override string Invoke(JToken value) => InvariantText(value);
    }

    [Serializable]
    internal sealed class SegmentPeriodFormatter : FSharpFunc<string, J.JsonParser<string>>
    {
      public string[] segments;

      internal SegmentPeriodFormatter(string[] segments)
      {
        this.segments = segments;
      }

      /// <summary>
      /// The segments are joined with spaces and the period is appended with no separator, so
      /// ["A","B"] and "202403" give "A B&lt;24・03&gt;". A period that is not yyyyMM is appended
      /// raw, and a warning is logged under "segumentAccountingPeriod".
      /// </summary>
      public override J.JsonParser<string> Invoke(string accountingPeriod)
      {
        var period = formatDate(accountingPeriod, "yyyyMM", "<yy・MM>", "segumentAccountingPeriod");
        return J.jparser.Return<string>(string.Join(" ", segments) + period);
      }
    }
  }
}
