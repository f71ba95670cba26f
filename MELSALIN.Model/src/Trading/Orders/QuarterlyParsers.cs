/*
 * Builds, once per application domain, a set of combined JSON parsers for a quarterly report, and
 * holds small F# function objects that a QuarterlyVM uses to post view messages, request data,
 * open web addresses and convert tokens. The static constructor builds every parser field the same
 * way. It binds a first step, a key lookup made with atAs or parseAt, to a continuation object
 * from QuarterlyParseUtil that receives that step's result. Leaf parsers read single keys, while
 * container parsers yield section blocks from BlockA to BlockH or tuples that group them.
 * ResultListParser and ResultListAltParser deliver eight blocks, and ResultListGhParser and
 * BlockFParser deliver three. The function objects touch none of the parser fields.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using MELSALIN.Model;

namespace Trading.Orders
{
    /// <summary>
    /// All fields are static readonly and are assigned exactly once in the static constructor,
    /// which the runtime runs before the first access to any member; afterwards they are only read,
    /// so one parser instance per field is shared by every caller.
    /// </summary>
    internal static class QuarterlyParsers
    {
        /// <summary>
        /// Marked DebuggerBrowsable Never, as are all the parser fields, so debugger variable
        /// windows hide it. It yields a BlockA built from the value under the SegmentRecords key.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockA> SegmentRecordsParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> OrderParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> TypeParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> SegmentDataParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockB> ArticlesParser;

        /// <summary>
        /// Yields four strings at once: the Article value is read with an arrayAs-wrapped
        /// PairFieldsParser, and the PairsToQuad continuation receives that result and supplies
        /// this four-item tuple.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string, string, string, string>> ArticleParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string, string>> ArticleTitleParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockC> CompanyAddressParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> ZipParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> EmployeeDateParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> BankParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> BankNameParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> SupplierParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> SupplierNameParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> CustomerParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> CustomerNameParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockD> HoldersParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>, MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>>> HolderDetailsParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> HolderNameParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner[]> HolderParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>> ExectiveDataParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> ExectivePositionParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner[]> ExectiveParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner[]> ExectiveTypeParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockE> CorporateActionsParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>> CorporateActionParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> CorporateActionDateParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>, MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>>> StockPriceYearPairParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>> StockPriceYearParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> PeriodStartParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>> StockPriceMonthParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> NotEndPeriodParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> RivalCompParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<string> RivalSecurityCodeParser;

        /// <summary>
        /// BusinessResultsBlockParser and BusinessResultsListParser both read the BusinessResults
        /// key and both yield a BlockF; they differ only in the inner parser (ItemTextTupleParser
        /// versus ItemListParserE) and in the continuation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockF> BusinessResultsBlockParser;

        /// <summary>
        /// The result pairs one item collection with six strings, seven items in all; AccountUnit
        /// is read through JTokenInvariantText before SalesTitleStep continues.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>, string, string, string, string, string, string>> AccountUnitParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> ConsNonConsCharacterParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockF> BusinessResultsListParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>> BusinessResultParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> AccountingPeriodParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockH> DividendsBlockParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner[]> DividendParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> DividendPeriodParser;

        /// <summary>
        /// Second route to a BlockH from the Dividends key, next to DividendsBlockParser; it starts
        /// from OwnerArrayParserC combined with an empty array through the &lt;|&gt; combinator, as
        /// built in the constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.BlockH> DividendsBlockAltParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner[]> DividendAltParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.KVOwner> DividendPeriodAltParser;

        /// <summary>
        /// The eight-block result uses the standard .NET nesting for tuples longer than seven
        /// items: the seven-slot Tuple carries BlockA to BlockG, and its Rest slot is a one-item
        /// Tuple holding BlockH, so BlockH is reached as Rest.Item1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<MELSALIN.Model.BlockA, MELSALIN.Model.BlockB, MELSALIN.Model.BlockC, MELSALIN.Model.BlockD, MELSALIN.Model.BlockE, MELSALIN.Model.BlockF, MELSALIN.Model.BlockG, Tuple<MELSALIN.Model.BlockH>>> ResultListParser;

        /// <summary>
        /// Same eight-block shape as ResultListParser, but built from the BlockA key with
        /// blockAParser and the BlockAStart continuation rather than from the ResultList key.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<MELSALIN.Model.BlockA, MELSALIN.Model.BlockB, MELSALIN.Model.BlockC, MELSALIN.Model.BlockD, MELSALIN.Model.BlockE, MELSALIN.Model.BlockF, MELSALIN.Model.BlockG, Tuple<MELSALIN.Model.BlockH>>> ResultListAltParser;

        /// <summary>
        /// Holds only blocks F, G and H; BlockFParser below has the identical type but starts from
        /// the BlockF key rather than ResultList.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<MELSALIN.Model.BlockF, MELSALIN.Model.BlockG, MELSALIN.Model.BlockH>> ResultListGhParser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<MELSALIN.Model.BlockF, MELSALIN.Model.BlockG, MELSALIN.Model.BlockH>> BlockFParser;

        /// <summary>
        /// Each field stays null until its own line runs, so any code added here that reads a field
        /// must come after that field's assignment. An exception thrown by any step here makes the
        /// type initializer fail, and every later use of QuarterlyParsers then throws
        /// TypeInitializationException.
        /// </summary>
        static QuarterlyParsers()
        {
            // Every assignment follows this pattern: the first argument to Bind is the step that
            // runs first, here a lookup of the Order key whose token passes through
            // ValueFormatter. The second argument is the continuation, which receives that step's
            // result and supplies the parser whose output becomes the field's value.
            OrderParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("Order", new QuarterlyParseUtil.ValueFormatter()),
                new QuarterlyParseUtil.SegmentNameParser());
            TypeParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("Type", new QuarterlyParseUtil.ValueFormatterM()),
                new QuarterlyParseUtil.SegmentListParser());
            // parseAt takes a parser where atAs takes a converter object; the parser given here is
            // NoteTextParser wrapped by arrayAs.
            SegmentDataParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("SegmentData", JsonParseUtil.arrayAs(QuarterlyParseUtil.NoteTextParser)),
                new QuarterlyParseUtil.SegmentPeriodParser());
            // Section container for BlockA: the SegmentRecords value goes to TitleTextParser, and
            // BlockAReturner receives that result to produce the block.
            SegmentRecordsParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("SegmentRecords", QuarterlyParseUtil.TitleTextParser),
                new QuarterlyParseUtil.BlockAReturner());

            ArticleTitleParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("ArticleTitle", new QuarterlyParseUtil.JTokenInvariantString()),
                new QuarterlyParseUtil.ArticleDataPairParser());
            ArticleParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Article", JsonParseUtil.arrayAs(QuarterlyParseUtil.PairFieldsParser)),
                new QuarterlyParseUtil.PairsToQuad());
            ArticlesParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Articles", QuarterlyParseUtil.HeaderFieldsParser),
                new QuarterlyParseUtil.QuadToBlockB());

            ZipParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("Zip", new QuarterlyParseUtil.JTokenInvariantStringC()),
                new QuarterlyParseUtil.CompAdrsParser());
            EmployeeDateParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("EmpDate", new QuarterlyParseUtil.JTokenInvariantStringI()),
                new QuarterlyParseUtil.ConsolidatedTitleParser());
            BankNameParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("BankName", new QuarterlyParseUtil.JTokenToString()),
                new QuarterlyParseUtil.StringValueParser());
            // The Bank key feeds an arrayAs-wrapped SectorTextParser, and StringArrayJoinParser
            // receives that result to produce the single string BankParser yields; Supplier and
            // Customer below follow the same array-then-string shape with their own element
            // parsers and continuations.
            BankParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Bank", JsonParseUtil.arrayAs(QuarterlyParseUtil.SectorTextParser)),
                new QuarterlyParseUtil.StringArrayJoinParser());
            SupplierNameParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("SupplierName", new QuarterlyParseUtil.JTokenToDisplayString()),
                new QuarterlyParseUtil.StringIdentityParser());
            SupplierParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Supplier", JsonParseUtil.arrayAs(QuarterlyParseUtil.CurrencyTextParser)),
                new QuarterlyParseUtil.StringArrayCsvParser());
            CustomerNameParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("CustomerName", new QuarterlyParseUtil.JTokenToInvariantString()),
                new QuarterlyParseUtil.StringLiteralParser());
            CustomerParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Customer", JsonParseUtil.arrayAs(QuarterlyParseUtil.FootnoteTextParser)),
                new QuarterlyParseUtil.StringArrayListParser());
            // CompanyAddressParser reads the key spelled CompAdrss; lookups use the key strings
            // exactly as written, so a field name need not match the JSON key it reads.
            CompanyAddressParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("CompAdrss", QuarterlyParseUtil.DateTextParser),
                new QuarterlyParseUtil.EmployeeNameParser());

            HolderNameParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("HolderName", new QuarterlyParseUtil.SharesHeldTextFormatterA()),
                new QuarterlyParseUtil.HolderSharesHeldParser());
            HolderParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Holder", JsonParseUtil.arrayAs(QuarterlyParseUtil.SingleItemParser)),
                new QuarterlyParseUtil.KVOwnerArrayIdentity());
            HolderDetailsParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("HolderDetails", QuarterlyParseUtil.ItemArrayParser),
                new QuarterlyParseUtil.ForeignOwnHolderParser());
            ExectivePositionParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("ExectivePosition", new QuarterlyParseUtil.ExecutiveTextFormatterA()),
                new QuarterlyParseUtil.ExecutiveNameParser());
            ExectiveParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Exective", JsonParseUtil.arrayAs(QuarterlyParseUtil.OwnerItemParser)),
                new QuarterlyParseUtil.ExecutiveArrayIdentity());
            // Reads the Type key, the same key string TypeParser uses for a string result; the two
            // differ in converter, continuation and result type (KVOwner array here), so changing
            // one leaves the other untouched.
            ExectiveTypeParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("Type", new QuarterlyParseUtil.HolderTextFormatterA()),
                new QuarterlyParseUtil.TitleParser());
            ExectiveDataParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("ExectiveData", JsonParseUtil.arrayAs(QuarterlyParseUtil.ItemArrayParserB)),
                new QuarterlyParseUtil.KVItemsConcatenator());
            HoldersParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Holders", QuarterlyParseUtil.PairItemListParser),
                new QuarterlyParseUtil.RecordsBlockParser());

            CorporateActionDateParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("CorporateActionDate", new QuarterlyParseUtil.InvariantTokenText()),
                new QuarterlyParseUtil.KindBinder());
            CorporateActionParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("CorporateAction", JsonParseUtil.arrayAs(QuarterlyParseUtil.OwnerItemParserB)),
                new QuarterlyParseUtil.KVItemsReturner());
            PeriodStartParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("PeriodStart", new QuarterlyParseUtil.NumberTokenText()),
                new QuarterlyParseUtil.PeriodEndStep());
            StockPriceYearParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("StockPriceYear", JsonParseUtil.arrayAs(QuarterlyParseUtil.OwnerItemParserC)),
                new QuarterlyParseUtil.KVItemsToParser());
            NotEndPeriodParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("NotEndPeriod", new QuarterlyParseUtil.JTokenToInvariantString2()),
                new QuarterlyParseUtil.ExrightsMarkStep());
            StockPriceMonthParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("StockPriceMonth", JsonParseUtil.arrayAs(QuarterlyParseUtil.OwnerItemParserD)),
                new QuarterlyParseUtil.ToKVItemsStep());
            StockPriceYearPairParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("StockPriceYearRecords", QuarterlyParseUtil.ItemListParserC),
                new QuarterlyParseUtil.MonthRecordsStep());
            // The key reivalSecutiryCode is matched exactly as spelled here; changing the spelling
            // changes which property is read.
            RivalSecurityCodeParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("reivalSecutiryCode", new QuarterlyParseUtil.JTokenTextConverter1()),
                new QuarterlyParseUtil.SecurityCodeStep());
            RivalCompParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("RivalComp", JsonParseUtil.arrayAs(QuarterlyParseUtil.TextParserH)),
                new QuarterlyParseUtil.JoinStringsStep());
            // Section container for BlockE: the CorporateActions value goes through
            // ItemListParserB, and StockPricesStep continues from that result.
            CorporateActionsParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("CorporateActions", QuarterlyParseUtil.ItemListParserB),
                new QuarterlyParseUtil.StockPricesStep());

            ConsNonConsCharacterParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("ConsNonConsCharacter", new QuarterlyParseUtil.JTokenTextConverter2()),
                new QuarterlyParseUtil.AccountingPeriodStep());
            AccountUnitParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("AccountUnit", new QuarterlyParseUtil.JTokenInvariantText()),
                new QuarterlyParseUtil.SalesTitleStep());
            BusinessResultsBlockParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("BusinessResults", QuarterlyParseUtil.ItemTextTupleParser),
                new QuarterlyParseUtil.TupleToBlock());
            AccountingPeriodParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("AccountingPeriod", new QuarterlyParseUtil.TokenPlainText()),
                new QuarterlyParseUtil.SalesKVStep());

            // The BusinessResult lookup is kept in a local so that it can be passed as one operand
            // of the <|> combinator in the next statement.
            JsonParseUtil.JsonParser<KVOwner[]> businessResultAt =
                JsonParseUtil.parseAt("BusinessResult", JsonParseUtil.arrayAs(QuarterlyParseUtil.OwnerItemParserF));
            // InvokeFast calls the curried F# operator <|> with both operands at once:
            // businessResultAt and a new empty KVOwner array. The combined parser, not
            // businessResultAt alone, is what Bind runs before KVItemsFromArray, so the
            // continuation receives the KVOwner array produced by that combination.
            BusinessResultParser = JsonParseUtil.jparser.Bind(
                FSharpFunc<JsonParseUtil.JsonParser<KVOwner[]>, KVOwner[]>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVOwner[]>(), businessResultAt, new KVOwner[0]),
                new QuarterlyParseUtil.KVItemsFromArray());
            BusinessResultsListParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("BusinessResults", QuarterlyParseUtil.ItemListParserE),
                new QuarterlyParseUtil.ItemToBlock());

            // Two parsers read DividendPeriod: this one with JTokenInvariantTextConverter and
            // EstMarkBinder, and DividendPeriodAltParser with JTokenValueText and
            // DividendRevenueSmallParser. Likewise, Dividend and Dividends each appear in a plain
            // chain and an Alt chain, and both chains end in a BlockH.
            DividendPeriodParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("DividendPeriod", new QuarterlyParseUtil.JTokenInvariantTextConverter()),
                new QuarterlyParseUtil.EstMarkBinder());
            DividendParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Dividend", JsonParseUtil.arrayAs(QuarterlyParseUtil.OwnerItemParserG)),
                new QuarterlyParseUtil.KVArrayPassthrough());
            DividendsBlockParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Dividends", QuarterlyParseUtil.OwnerArrayParserB),
                new QuarterlyParseUtil.EstDividendYieldParser());
            DividendPeriodAltParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.atAs("DividendPeriod", new QuarterlyParseUtil.JTokenValueText()),
                new QuarterlyParseUtil.DividendRevenueSmallParser());
            DividendAltParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("Dividend", JsonParseUtil.arrayAs(QuarterlyParseUtil.OwnerItemParserH)),
                new QuarterlyParseUtil.KVArrayPassThrough());

            JsonParseUtil.JsonParser<KVOwner[]> dividendsAt =
                JsonParseUtil.parseAt("Dividends", QuarterlyParseUtil.OwnerArrayParserC);
            // Same <|> construction as BusinessResultParser, applied to the Dividends lookup with
            // OwnerArrayParserC and an empty array, then continued by Bps1Parser to produce the
            // alternative BlockH.
            DividendsBlockAltParser = JsonParseUtil.jparser.Bind(
                FSharpFunc<JsonParseUtil.JsonParser<KVOwner[]>, KVOwner[]>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVOwner[]>(), dividendsAt, new KVOwner[0]),
                new QuarterlyParseUtil.Bps1Parser());

            // Starts at the BlockA key, unlike ResultListParser, which starts at ResultList;
            // BlockAStart receives blockAParser's result and leads on to the full eight-block
            // tuple.
            ResultListAltParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("BlockA", QuarterlyParseUtil.blockAParser),
                new QuarterlyParseUtil.BlockAStart());
            ResultListParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("ResultList", QuarterlyParseUtil.ShikihoTupleParserB),
                new QuarterlyParseUtil.TupleIdentityEight());
            BlockFParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("BlockF", QuarterlyParseUtil.usBlockFParser),
                new QuarterlyParseUtil.BlockGStepAfterFStart());
            // ResultListParser and ResultListGhParser both read ResultList but with different
            // inner parsers, giving eight blocks and three blocks respectively.
            ResultListGhParser = JsonParseUtil.jparser.Bind(
                JsonParseUtil.parseAt("ResultList", QuarterlyParseUtil.UsShikihoTupleParserB),
                new QuarterlyParseUtil.TupleIdentityThree());
        }

        /// <summary>
        /// Function object that captures a QuarterlyVM and, when invoked with a ViewMessage, passes
        /// both to GlobalDef.postVMsg; as an FSharpFunc it can go wherever F# code expects a
        /// ViewMessage -&gt; unit function.
        /// </summary>
        [Serializable]
        internal sealed class ViewMessagePoster : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.QuarterlyVM sender;

            [DebuggerNonUserCode]
            internal ViewMessagePoster(MELSALIN.Model.QuarterlyVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg(sender, vMsg);
                // F# unit has null as its .NET representation, so returning null is the ordinary
                // unit result; the other Invoke methods here do the same.
                return null;
            }
        }

        [Serializable]
        internal sealed class RequestInvoker : FSharpFunc<Unit, Unit>
        {
            public MELSALIN.Model.QuarterlyVM @this;

            public override Unit Invoke(Unit a)
            {
                @this.RequestShikiho();
                return null;
            }
        }

        /// <summary>
        /// Takes an object rather than a string so that it fits an FSharpFunc&lt;object, Unit&gt;
        /// slot; only strings that begin with http are opened, through navUtil.openURLByBrowser.
        /// </summary>
        [Serializable]
        internal sealed class UrlOpener : FSharpFunc<object, Unit>
        {
            [DebuggerNonUserCode]
            internal UrlOpener()
            {
            }

            public override Unit Invoke(object p)
            {
                // The cast throws InvalidCastException for a non-string argument, and a null
                // argument passes the cast but makes StartsWith throw NullReferenceException.
                string x = (string)p;
                // StartsWith with a single string argument compares case-sensitively under the
                // current culture, so https values pass, while HTTP in capitals or a plain file
                // path fall through to the final return without any action.
                if (x.StartsWith("http"))
                {
                    MELSALIN.Model.navUtil.openURLByBrowser.Invoke(x);
                    return null;
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class TokenConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.QuarterlyVM @this;

            public override Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                @this.convF(jt);
                return null;
            }
        }
    }
}
