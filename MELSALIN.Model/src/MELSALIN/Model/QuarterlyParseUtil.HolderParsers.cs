/*
 * Builds JSON parsers as chains of continuation objects, where each object reads one key and hands
 * its result to the next object in the chain. The chain that starts at EmployeeNameParser reads
 * "Employees", "Banks", "Suppliers" and "Customers" in that order. It carries the strings already
 * read in constructor fields until BlockCFactory receives all four, plus the value given to the
 * first step. A second chain starts at ForeignOwnHolderParser with an array of holder entries,
 * reads four ratio keys, and returns that array and a four-entry ratio list as ObservableItems.
 * Smaller chains turn a holder's shares and ratio, or an executive's title and name, into one
 * KVOwner. All the JToken-to-string formatters share one rule: null gives "", IFormattable tokens
 * use the invariant culture, and any other token uses ToString.
 */
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;

namespace MELSALIN.Model
{
  public static partial class QuarterlyParseUtil
  {
    internal sealed partial class BlockCCaptureParams : FSharpFunc<string, JsonParseUtil.JsonParser<BlockC>>
    {
      /// <summary>
      /// Last link before BlockCFactory: it holds the three strings read by earlier steps, so the
      /// factory can get all four values at once.
      /// </summary>
      internal BlockCCaptureParams(string prior, string employees, string banks)
      {
        this._arg19 = prior;
        this._arg20 = employees;
        this._arg21 = banks;
      }

      /// <summary>
      /// Receives the string parsed under "Suppliers" by SupplierNameParser, then reads "Customers"
      /// and passes all four values to BlockCFactory.
      /// </summary>
      public override JsonParseUtil.JsonParser<BlockC> Invoke(string suppliers)
      {
        JsonParseUtil.JsonParserBuilder b = JsonParseUtil.jparser;
        // Reads the "Customers" key with UnitTextParser; this parser is not used bare but is first
        // combined with "-" below.
        JsonParseUtil.JsonParser<string> fa1 = JsonParseUtil.parseAt<string>("Customers", QuarterlyParseUtil.UnitTextParser);
        // InvokeFast applies op_LessBarGreater to fa1 and "-" in one call, and the combined parser
        // is what Bind runs before the factory.
        return b.Bind<string, BlockC>(
            FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), fa1, "-"),
            new QuarterlyParseUtil.BlockCFactory(_arg19, _arg20, _arg21, suppliers));
      }
    }

    /// <summary>
    /// Third step of the chain; it keeps the first value and the "Employees" result while the next
    /// key is read.
    /// </summary>
    internal sealed class SupplierNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<BlockC>>
    {
      public string prior;
      public string employees;

      internal SupplierNameParser(string prior, string employees)
      {
        this.prior = prior;
        this.employees = employees;
      }

      /// <summary>
      /// The argument is the string parsed under "Banks" by BankNameParser. It is stored as "banks"
      /// and passed on to BlockCCaptureParams, whose Invoke then gets the "Suppliers" result.
      /// </summary>
      public override JsonParseUtil.JsonParser<BlockC> Invoke(string banks)
      {
        JsonParseUtil.JsonParserBuilder b = JsonParseUtil.jparser;
        // Same pattern as the "Customers" step: RegionTextParser reads "Suppliers", and the parser
        // is combined with "-" before Bind runs it.
        JsonParseUtil.JsonParser<string> fa1 = JsonParseUtil.parseAt<string>("Suppliers", QuarterlyParseUtil.RegionTextParser);
        return b.Bind<string, BlockC>(
            FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), fa1, "-"),
            new QuarterlyParseUtil.BlockCCaptureParams(prior, employees, banks));
      }
    }

    /// <summary>
    /// Second step of the chain; it keeps only the value the chain was started with.
    /// </summary>
    internal sealed class BankNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<BlockC>>
    {
      public string prior;

      internal BankNameParser(string prior)
      {
        this.prior = prior;
      }

      /// <summary>
      /// Receives the "Employees" result, reads "Banks" with CompanyTextParser and continues in
      /// SupplierNameParser with both strings captured.
      /// </summary>
      public override JsonParseUtil.JsonParser<BlockC> Invoke(string employees)
      {
        return JsonParseUtil.jparser.Bind<string, BlockC>(
            JsonParseUtil.parseAt<string>("Banks", QuarterlyParseUtil.CompanyTextParser),
            new QuarterlyParseUtil.SupplierNameParser(prior, employees));
      }
    }

    /// <summary>
    /// Entry point of the chain that ends in BlockCFactory; it holds no state, so one instance can
    /// start any number of parses.
    /// </summary>
    internal sealed class EmployeeNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<BlockC>>
    {
      internal EmployeeNameParser()
      {
      }

      /// <summary>
      /// The argument is not read from JSON here. It travels unchanged through every later step as
      /// "prior" and reaches BlockCFactory as its first value.
      /// </summary>
      public override JsonParseUtil.JsonParser<BlockC> Invoke(string prior)
      {
        return JsonParseUtil.jparser.Bind<string, BlockC>(
            JsonParseUtil.parseAt<string>("Employees", QuarterlyParseUtil.MarketTextParser),
            new QuarterlyParseUtil.BankNameParser(prior));
      }
    }

    /// <summary>
    /// Formats a JToken as text. A null token gives "". A token that implements IFormattable
    /// (JValue does) is formatted with a null format and the invariant culture, so numbers do not
    /// depend on the machine's locale.
    /// </summary>
    internal sealed class SharesHeldTextFormatterA : FSharpFunc<JToken, string>
    {
      internal SharesHeldTextFormatterA()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same null, IFormattable and ToString rule as SharesHeldTextFormatterA;
    /// HolderSharesHeldParser uses this one to read "HolderSharesHeld".
    /// </summary>
    internal sealed class SharesHeldTextFormatterB : FSharpFunc<JToken, string>
    {
      internal SharesHeldTextFormatterB()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same formatting rule; it turns the "HolderSharesHeldRatio" token into the text placed in
    /// parentheses by SharesHeldRatioOwnerBuilder.
    /// </summary>
    internal sealed class SharesHeldRatioTextFormatter : FSharpFunc<JToken, string>
    {
      internal SharesHeldRatioTextFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Final step of the shares chain: it holds the holder name and shares text and is given the
    /// ratio text.
    /// </summary>
    internal sealed class SharesHeldRatioOwnerBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
    {
      public string name;
      public string sharesHeld;

      internal SharesHeldRatioOwnerBuilder(string name, string sharesHeld)
      {
        this.name = name;
        this.sharesHeld = sharesHeld;
      }

      /// <summary>
      /// Builds one KVOwner whose Title is the name and whose Value joins shares and ratio. For
      /// example, shares "1200" and ratio "5.3" give Value "1200(5.3)".
      /// </summary>
      public override JsonParseUtil.JsonParser<KVOwner> Invoke(string ratio)
      {
        JsonParseUtil.JsonParserBuilder c = JsonParseUtil.jparser;
        var pairs = Operators.CreateSequence<Tuple<string, string>>(new Tuple<string, string>[]
        {
          Tuple.Create<string, string>("Title", name),
          Tuple.Create<string, string>("Value", sharesHeld + "(" + ratio + ")")
        });
        KVOwner v = new KVOwner();
        v.SetKV(pairs);
        // Return wraps the finished entry as a parser result without reading any further key.
        return c.Return<KVOwner>(v);
      }
    }

    /// <summary>
    /// Middle step of the shares chain; it carries the holder name from HolderSharesHeldParser.
    /// </summary>
    internal sealed class HolderSharesHeldRatioParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
    {
      public string name;

      internal HolderSharesHeldRatioParser(string name)
      {
        this.name = name;
      }

      /// <summary>
      /// Receives the "HolderSharesHeld" text, then reads "HolderSharesHeldRatio" and hands both
      /// texts, with the name, to SharesHeldRatioOwnerBuilder.
      /// </summary>
      public override JsonParseUtil.JsonParser<KVOwner> Invoke(string sharesHeld)
      {
        return JsonParseUtil.jparser.Bind<string, KVOwner>(
            JsonParseUtil.atAs<string>("HolderSharesHeldRatio", new QuarterlyParseUtil.SharesHeldRatioTextFormatter()),
            new QuarterlyParseUtil.SharesHeldRatioOwnerBuilder(name, sharesHeld));
      }
    }

    /// <summary>
    /// Starts the shares chain; the name it is given becomes the Title of the resulting KVOwner.
    /// </summary>
    internal sealed class HolderSharesHeldParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
    {
      internal HolderSharesHeldParser()
      {
      }

      /// <summary>
      /// Reads "HolderSharesHeld" through SharesHeldTextFormatterB and passes the text on together
      /// with the name.
      /// </summary>
      public override JsonParseUtil.JsonParser<KVOwner> Invoke(string name)
      {
        return JsonParseUtil.jparser.Bind<string, KVOwner>(
            JsonParseUtil.atAs<string>("HolderSharesHeld", new QuarterlyParseUtil.SharesHeldTextFormatterB()),
            new QuarterlyParseUtil.HolderSharesHeldRatioParser(name));
      }
    }

    /// <summary>
    /// Lifts an already parsed KVOwner array into a parser result unchanged, for use as the last
    /// continuation of a Bind.
    /// </summary>
    internal sealed class KVOwnerArrayIdentity : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>>
    {
      internal KVOwnerArrayIdentity()
      {
      }

      public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] owners)
      {
        return JsonParseUtil.jparser.Return<KVOwner[]>(owners);
      }
    }

    /// <summary>
    /// Same formatting rule; ForeignOwnHolderParser uses it for "HolderForeignOwnRatio".
    /// </summary>
    internal sealed class ForeignOwnRatioTextFormatter : FSharpFunc<JToken, string>
    {
      internal ForeignOwnRatioTextFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same formatting rule; FloatStockHolderParser uses it for "HolderFloatStockRatio".
    /// </summary>
    internal sealed class FloatStockRatioTextFormatter : FSharpFunc<JToken, string>
    {
      internal FloatStockRatioTextFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same formatting rule; InvestTrustHolderParser uses it for "HolderInvestTrustRatio".
    /// </summary>
    internal sealed class InvestTrustRatioTextFormatter : FSharpFunc<JToken, string>
    {
      internal InvestTrustRatioTextFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same formatting rule; SpecialStockHolderParser uses it for "HolderSpecialStockRatio".
    /// </summary>
    internal sealed class SpecialStockRatioTextFormatter : FSharpFunc<JToken, string>
    {
      internal SpecialStockRatioTextFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Last step of the ratio chain; it holds the holder array and three of the four ratio texts
    /// read so far.
    /// </summary>
    internal sealed class HolderRatioBreakdownBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>>
    {
      public KVOwner[] holders;
      public string foreignOwnRatio;
      public string floatStockRatio;
      public string investTrustRatio;

      internal HolderRatioBreakdownBuilder(KVOwner[] holders, string foreignOwnRatio, string floatStockRatio, string investTrustRatio)
      {
        this.holders = holders;
        this.foreignOwnRatio = foreignOwnRatio;
        this.floatStockRatio = floatStockRatio;
        this.investTrustRatio = investTrustRatio;
      }

      /// <summary>
      /// Builds four KVOwner entries with fixed titles, appending "%" to each ratio. For example,
      /// "12.4" becomes "12.4%", and a token formatted as "" yields just "%".
      /// </summary>
      public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> Invoke(string specialStockRatio)
      {
        var foreignOwnPairs = Operators.CreateSequence<Tuple<string, string>>(new Tuple<string, string>[]
        {
          Tuple.Create<string, string>("Title", "外国人持株比率"),
          Tuple.Create<string, string>("Value", foreignOwnRatio + "%")
        });
        KVOwner foreignOwn = new KVOwner();
        foreignOwn.SetKV(foreignOwnPairs);

        var floatStockPairs = Operators.CreateSequence<Tuple<string, string>>(new Tuple<string, string>[]
        {
          Tuple.Create<string, string>("Title", "浮動株比率"),
          Tuple.Create<string, string>("Value", floatStockRatio + "%")
        });
        KVOwner floatStock = new KVOwner();
        floatStock.SetKV(floatStockPairs);

        var investTrustPairs = Operators.CreateSequence<Tuple<string, string>>(new Tuple<string, string>[]
        {
          Tuple.Create<string, string>("Title", "投資信託持株比率"),
          Tuple.Create<string, string>("Value", investTrustRatio + "%")
        });
        KVOwner investTrust = new KVOwner();
        investTrust.SetKV(investTrustPairs);

        var specialStockPairs = Operators.CreateSequence<Tuple<string, string>>(new Tuple<string, string>[]
        {
          Tuple.Create<string, string>("Title", "特定株比率"),
          Tuple.Create<string, string>("Value", specialStockRatio + "%")
        });
        KVOwner specialStock = new KVOwner();
        specialStock.SetKV(specialStockPairs);

        // The first tuple item is the holder array unchanged. The second is the four ratio
        // entries, always in foreign, float, invest-trust, special order. Both pass through
        // toKVItems.
        return JsonParseUtil.jparser.Return<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>(
            Tuple.Create<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>(
                QuarterlyParseUtil.toKVItems(holders),
                QuarterlyParseUtil.toKVItems(new KVOwner[]
                {
                  foreignOwn,
                  floatStock,
                  investTrust,
                  specialStock
                })));
      }
    }

    /// <summary>
    /// Fourth step of the ratio chain; it captures the holders plus the foreign and float ratio
    /// texts.
    /// </summary>
    internal sealed class SpecialStockHolderParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>>
    {
      public KVOwner[] holders;
      public string foreignOwnRatio;
      public string floatStockRatio;

      internal SpecialStockHolderParser(KVOwner[] holders, string foreignOwnRatio, string floatStockRatio)
      {
        this.holders = holders;
        this.foreignOwnRatio = foreignOwnRatio;
        this.floatStockRatio = floatStockRatio;
      }

      /// <summary>
      /// Receives the invest-trust ratio, reads "HolderSpecialStockRatio" and hands all values to
      /// HolderRatioBreakdownBuilder.
      /// </summary>
      public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> Invoke(string investTrustRatio)
      {
        return JsonParseUtil.jparser.Bind<string, Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>(
            JsonParseUtil.atAs<string>("HolderSpecialStockRatio", new QuarterlyParseUtil.SpecialStockRatioTextFormatter()),
            new QuarterlyParseUtil.HolderRatioBreakdownBuilder(holders, foreignOwnRatio, floatStockRatio, investTrustRatio));
      }
    }

    /// <summary>
    /// Third step of the ratio chain; it captures the holders and the foreign ownership ratio text.
    /// </summary>
    internal sealed class InvestTrustHolderParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>>
    {
      public KVOwner[] holders;
      public string foreignOwnRatio;

      internal InvestTrustHolderParser(KVOwner[] holders, string foreignOwnRatio)
      {
        this.holders = holders;
        this.foreignOwnRatio = foreignOwnRatio;
      }

      /// <summary>
      /// Receives the float ratio, reads "HolderInvestTrustRatio" and continues in
      /// SpecialStockHolderParser.
      /// </summary>
      public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> Invoke(string floatStockRatio)
      {
        return JsonParseUtil.jparser.Bind<string, Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>(
            JsonParseUtil.atAs<string>("HolderInvestTrustRatio", new QuarterlyParseUtil.InvestTrustRatioTextFormatter()),
            new QuarterlyParseUtil.SpecialStockHolderParser(holders, foreignOwnRatio, floatStockRatio));
      }
    }

    /// <summary>
    /// Second step of the ratio chain; only the holder array is carried so far.
    /// </summary>
    internal sealed class FloatStockHolderParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>>
    {
      public KVOwner[] holders;

      internal FloatStockHolderParser(KVOwner[] holders)
      {
        this.holders = holders;
      }

      /// <summary>
      /// Receives the foreign ownership ratio, reads "HolderFloatStockRatio" and continues in
      /// InvestTrustHolderParser.
      /// </summary>
      public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> Invoke(string foreignOwnRatio)
      {
        return JsonParseUtil.jparser.Bind<string, Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>(
            JsonParseUtil.atAs<string>("HolderFloatStockRatio", new QuarterlyParseUtil.FloatStockRatioTextFormatter()),
            new QuarterlyParseUtil.InvestTrustHolderParser(holders, foreignOwnRatio));
      }
    }

    /// <summary>
    /// Entry point of the ratio chain. Because its input is a KVOwner array, it can follow a parser
    /// that has already produced the holder list.
    /// </summary>
    internal sealed class ForeignOwnHolderParser : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>>
    {
      internal ForeignOwnHolderParser()
      {
      }

      /// <summary>
      /// The four ratio keys are read in a fixed order: foreign, float, invest-trust, special. Each
      /// result is captured in the next continuation's fields.
      /// </summary>
      public override JsonParseUtil.JsonParser<Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>> Invoke(KVOwner[] holders)
      {
        return JsonParseUtil.jparser.Bind<string, Tuple<Items.ObservableItems<KVOwner>, Items.ObservableItems<KVOwner>>>(
            JsonParseUtil.atAs<string>("HolderForeignOwnRatio", new QuarterlyParseUtil.ForeignOwnRatioTextFormatter()),
            new QuarterlyParseUtil.FloatStockHolderParser(holders));
      }
    }

    /// <summary>
    /// Same null, IFormattable and ToString rule as the other formatters in this file.
    /// </summary>
    internal sealed class ExecutiveTextFormatterA : FSharpFunc<JToken, string>
    {
      internal ExecutiveTextFormatterA()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same formatting rule; ExecutiveNameParser uses it for the "ExectiveName" token.
    /// </summary>
    internal sealed class ExecutiveNameTextFormatter : FSharpFunc<JToken, string>
    {
      internal ExecutiveNameTextFormatter()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Final step of the executive chain; it holds the title given to ExecutiveNameParser.
    /// </summary>
    internal sealed class ExecutiveKVBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
    {
      public string title;

      internal ExecutiveKVBuilder(string title)
      {
        this.title = title;
      }

      /// <summary>
      /// Builds a KVOwner with the captured title as Title and the parsed name as Value, then
      /// returns it as a parser result.
      /// </summary>
      public override JsonParseUtil.JsonParser<KVOwner> Invoke(string name)
      {
        JsonParseUtil.JsonParserBuilder c = JsonParseUtil.jparser;
        var pairs = Operators.CreateSequence<Tuple<string, string>>(new Tuple<string, string>[]
        {
          Tuple.Create<string, string>("Title", title),
          Tuple.Create<string, string>("Value", name)
        });
        KVOwner v = new KVOwner();
        v.SetKV(pairs);
        return c.Return<KVOwner>(v);
      }
    }

    /// <summary>
    /// Starts the executive chain from a title string and reads the name under the key spelled
    /// "ExectiveName".
    /// </summary>
    internal sealed class ExecutiveNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
    {
      internal ExecutiveNameParser()
      {
      }

      /// <summary>
      /// The title comes from the caller, not from JSON, and is passed unchanged to
      /// ExecutiveKVBuilder.
      /// </summary>
      public override JsonParseUtil.JsonParser<KVOwner> Invoke(string title)
      {
        return JsonParseUtil.jparser.Bind<string, KVOwner>(
            JsonParseUtil.atAs<string>("ExectiveName", new QuarterlyParseUtil.ExecutiveNameTextFormatter()),
            new QuarterlyParseUtil.ExecutiveKVBuilder(title));
      }
    }

    /// <summary>
    /// Same unchanged lift as KVOwnerArrayIdentity, applied to an array of executive entries.
    /// </summary>
    internal sealed class ExecutiveArrayIdentity : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>>
    {
      internal ExecutiveArrayIdentity()
      {
      }

      public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] executives)
      {
        return JsonParseUtil.jparser.Return<KVOwner[]>(executives);
      }
    }

    /// <summary>
    /// Same formatting rule as the other formatters: null gives "", IFormattable uses the invariant
    /// culture, anything else uses ToString.
    /// </summary>
    internal sealed class HolderTextFormatterA : FSharpFunc<JToken, string>
    {
      internal HolderTextFormatterA()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same formatting rule as HolderTextFormatterA.
    /// </summary>
    internal sealed class HolderTextFormatterB : FSharpFunc<JToken, string>
    {
      internal HolderTextFormatterB()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Same formatting rule as HolderTextFormatterA.
    /// </summary>
    internal sealed class HolderTextFormatterC : FSharpFunc<JToken, string>
    {
      internal HolderTextFormatterC()
      {
      }

      public override string Invoke(JToken value)
      {
        return value != null ? ((object)value is IFormattable ? ((IFormattable)((object)value)).ToString(null, CultureInfo.InvariantCulture) : ((object)value).ToString()) : "";
      }
    }

    /// <summary>
    /// Returns the parsed array as is; ExecutiveListParser uses it as the continuation after
    /// reading "Exectives".
    /// </summary>
    internal sealed class HolderArrayIdentity : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwner[]>>
    {
      internal HolderArrayIdentity()
      {
      }

      public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(KVOwner[] items)
      {
        return JsonParseUtil.jparser.Return<KVOwner[]>(items);
      }
    }

    internal sealed class ExecutiveListParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner[]>>
    {
      internal ExecutiveListParser()
      {
      }

      /// <summary>
      /// The result is the array that OwnerArrayParser reads under the key spelled "Exectives",
      /// passed through HolderArrayIdentity unchanged.
      /// </summary>
      public override JsonParseUtil.JsonParser<KVOwner[]> Invoke(string title)
      {
        return JsonParseUtil.jparser.Bind<KVOwner[], KVOwner[]>(
            JsonParseUtil.parseAt<KVOwner[]>("Exectives", QuarterlyParseUtil.OwnerArrayParser),
            new QuarterlyParseUtil.HolderArrayIdentity());
      }
    }
  }
}
