/*
 * Declares immutable record types for the quarterly blocks. Each constructor stores its arguments
 * in get-only properties, in the same order as its parameters, so a block cannot be reassigned
 * after it is built. Text parts are plain strings and lists are Items.ObservableItems of KVOwner.
 * For the lists, the get-only property only fixes which list object is held.
 */
using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    // The blocks of a quarterly (四季報) reply, as QuarterlyParseUtil builds them and QuarterlyVM
    // publishes them. Each holds the values in the order its parser reads them.

    /// <summary>Segments (セグメント).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockA
    {
        /// <summary>
        /// One string holds all segments; the block does not split or parse it.
        /// </summary>
        public BlockA(string segments) { Segments = segments; }
        public string Segments { get; }
    }

    /// <summary>The two articles, each title followed by its text.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockB
    {
        /// <summary>
        /// All four arguments are strings, so a caller must keep the title, article, title, article
        /// order; swapped arguments still compile.
        /// </summary>
        public BlockB(string title1, string article1, string title2, string article2)
        {
            Title1 = title1; Article1 = article1; Title2 = title2; Article2 = article2;
        }
        public string Title1 { get; }
        public string Article1 { get; }
        public string Title2 { get; }
        public string Article2 { get; }
    }

    /// <summary>Company profile texts, in read order.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockC
    {
        /// <summary>
        /// Five strings in one fixed order, from Address to Customers; a change to this order must
        /// be matched in every caller, since all five share one type.
        /// </summary>
        public BlockC(string address, string employees, string banks, string suppliers, string customers)
        {
            Address = address; Employees = employees; Banks = banks; Suppliers = suppliers; Customers = customers;
        }
        public string Address { get; }
        public string Employees { get; }
        public string Banks { get; }
        public string Suppliers { get; }
        public string Customers { get; }
    }

    /// <summary>Holders, other holders and executives.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockD
    {
        /// <summary>
        /// Holders, OtherHolders and Exectives are three lists of the same type, so passing them in
        /// the wrong order still compiles.
        /// </summary>
        public BlockD(Items.ObservableItems<KVOwner> holders, Items.ObservableItems<KVOwner> otherHolders, Items.ObservableItems<KVOwner> exectives)
        {
            Holders = holders; OtherHolders = otherHolders; Exectives = exectives;
        }
        public Items.ObservableItems<KVOwner> Holders { get; }
        public Items.ObservableItems<KVOwner> OtherHolders { get; }
        public Items.ObservableItems<KVOwner> Exectives { get; }
    }

    /// <summary>Corporate actions and the yearly and monthly stock prices.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockE
    {
        /// <summary>
        /// Corporate actions come first, then the yearly and monthly prices, each a separate
        /// KVOwner list.
        /// </summary>
        public BlockE(Items.ObservableItems<KVOwner> corpActs, Items.ObservableItems<KVOwner> stockPriceYear, Items.ObservableItems<KVOwner> stockPriceMonth)
        {
            CorpActs = corpActs; StockPriceYear = stockPriceYear; StockPriceMonth = stockPriceMonth;
        }
        public Items.ObservableItems<KVOwner> CorpActs { get; }
        public Items.ObservableItems<KVOwner> StockPriceYear { get; }
        public Items.ObservableItems<KVOwner> StockPriceMonth { get; }
    }

    /// <summary>Business results and their column titles: Sales, OperatingProfit, OrdinaryProfit,
    /// NetProfit, Eps, Dps.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockF
    {
        /// <summary>
        /// The results list comes first and the six column titles follow in the order given in the
        /// summary, ending with EpsTitle and DpsTitle.
        /// </summary>
        public BlockF(Items.ObservableItems<KVOwner> results, string salesTitle, string opeProfitTitle, string ordProfitTitle, string netProfitTitle, string epsTitle, string dpsTitle)
        {
            Results = results; SalesTitle = salesTitle; OpeProfitTitle = opeProfitTitle; OrdProfitTitle = ordProfitTitle;
            NetProfitTitle = netProfitTitle; EpsTitle = epsTitle; DpsTitle = dpsTitle;
        }
        public Items.ObservableItems<KVOwner> Results { get; }
        public string SalesTitle { get; }
        public string OpeProfitTitle { get; }
        public string OrdProfitTitle { get; }
        public string NetProfitTitle { get; }
        public string EpsTitle { get; }
        public string DpsTitle { get; }
    }

    /// <summary>Financials: the shares line (empty for US stocks) and the additional items.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockG
    {
        /// <summary>
        /// Shares is a single text line, while Financials is the list of further items.
        /// </summary>
        public BlockG(string shares, Items.ObservableItems<KVOwner> financials)
        {
            Shares = shares; Financials = financials;
        }
        public string Shares { get; }
        public Items.ObservableItems<KVOwner> Financials { get; }
    }

    /// <summary>Dividends.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BlockH
    {
        /// <summary>
        /// Holds only the dividends list, stored as given.
        /// </summary>
        public BlockH(Items.ObservableItems<KVOwner> dividends) { Dividends = dividends; }
        public Items.ObservableItems<KVOwner> Dividends { get; }
    }
}
