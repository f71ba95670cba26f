/*
 * Parses board JSON into depth rows, quote flag marks and BoardPrices values, and groups orders by
 * row price with summed quantities. Parsing is built from small FSharpFunc classes: each binder
 * keeps the values read so far in public fields, reads one more field with JsonParseUtil and
 * passes everything to the next binder through jparser.Bind, and a builder finally wraps the
 * finished tuple with jparser.Return. Two chains end in BoardPrices: one combines a DepthBook with
 * a price triple read from a nested "Symbol" object, and one reads a single flat object. Depth
 * rows carry the index they were read at, and both BoardPrices builders call sortByIdx so each
 * side comes out in feed order. Flag codes become marks through flagToS once on each path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Trading.Orders;

namespace MELSALIN.Model
{
    using BookEntry = System.Tuple<int, RowPrice, decimal>;
    using PriceTriple = System.Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>>;
    using DepthBook = System.Tuple<System.Tuple<int, RowPrice, decimal>[], System.Tuple<int, RowPrice, decimal>[],
        FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<FSharpOption<decimal>>,
        FSharpOption<FSharpOption<decimal>>, string, System.Tuple<string>>;
    using Ordering = MELSALIN.Model.CommonType.Ordering;
    using SymbolInfo = MELSALIN.Model.CommonType.SymbolInfo;
    using ExchangeCode = MELSALIN.Model.BaseDef.ExchangeCode;
    using Side = MELSALIN.Model.BaseDef.Side;

    public static partial class BoardUtil
    {
        // Array.sortBy などでは、同じ値を持つ要素の位置が入れ替わったため
        // 入力に更にソートに使われていない Index の値を入れて、ソートして戻している。
        public static FSharpList<Tuple<TIndex, TPrice, TValue>> sortByPrice<TIndex, TPrice, TValue>(
            Tuple<TIndex, TPrice, TValue>[] priceVs)
        {
            // Sorting by price alone reorders rows that share a price, so callers that need feed
            // order use sortByIdx instead.
            return ListModule.OfArray(ArrayModule.SortBy(new PriceKeySelector<TIndex, TPrice, TValue>(), priceVs));
        }

        /// <summary>
        /// Sorts on the index each row was given when read, which restores the feed's own row order
        /// whatever the prices are.
        /// </summary>
        public static FSharpList<Tuple<TIndex, TPrice, TValue>> sortByIdx<TIndex, TPrice, TValue>(
            Tuple<TIndex, TPrice, TValue>[] priceVs)
        {
            // ArrayModule.SortBy returns a new sorted array and leaves priceVs unchanged. When
            // every row has a distinct index, the order SortBy gives to equal keys never matters.
            // Example: rows (2, RPSasi 99, 3), (0, RPSasi 100, 5) and (1, RPNone, 0) come back
            // with indices 0, 1, 2, whatever their prices.
            return ListModule.OfArray(ArrayModule.SortBy(new IndexKeySelector<TIndex, TPrice, TValue>(), priceVs));
        }

        /// <summary>
        /// Returns the ids in the same order as the orders stored in the group.
        /// </summary>
        public static FSharpList<string> ordIds(GroupedOrds os)
        {
            // ListModule.Map walks ordsValue from front to back, so the n-th id belongs to the
            // n-th stored order. A group with an empty order list gives an empty list.
            return ListModule.Map(FSharpFunc<Ordering, string>.FromConverter(o => o.orderId), os.ordsValue);
        }

        /// <summary>
        /// Its result type, a symbol paired with an array of (string, ExchangeCode) entries, is the
        /// type that SymbolInfoBoardBinder and BoardInfoWithDivisionsBuilder produce further down.
        /// </summary>
        public static JsonParseUtil.JsonParser<Tuple<SymbolInfo, Tuple<string, ExchangeCode>[]>> boardInfoParser
        {
            // The getter only hands out BoardFunctions.SymbolInfoParser, so every read returns
            // whatever that member holds.
            get => BoardFunctions.SymbolInfoParser;
        }

        /// <summary>
        /// Parser for one depth row as (index, RowPrice, quantity). Both DepthOfAsk binders wrap it
        /// in arrayAs, so every element of a depth array is read with it. PriceTupleBinder,
        /// QtyTupleBinder and RowPriceTupleBuilder build values of the same shape, one step each.
        /// </summary>
        public static JsonParseUtil.JsonParser<BookEntry> bookParser
        {
            get => BoardFunctions.IndexedRowPriceParser;
        }

        /// <summary>
        /// Maps a quote flag code to a one-character display mark. Several codes share a mark, and
        /// any code not listed, including the empty string used when the flag is absent, becomes
        /// "". Apply it once only: a mark passed back in is not a listed code and would turn into
        /// "".
        /// </summary>
        public static string flagToS(string flag)
        {
            // The switch compares whole strings exactly, and a null flag goes to the default
            // branch, so null and "" both give "". A code must keep its leading zeros: the text
            // "107" is not listed and gives "". Example: "0117" and "0116" both give the same mark
            // as "0107".
            switch (flag)
            {
                case "0107":
                case "0117":
                case "0116":
                    return "前";
                case "0101":
                    return "・";
                case "0102":
                case "0108":
                    return "特";
                case "0118":
                case "0119":
                    return "連";
                case "0103":
                    return "注";
                case "0109":
                    return "引";
                case "0120":
                    return "W";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reads the full board: depth and quantities come from the top level, and the price triple
        /// is read from the nested "Symbol" object.
        /// </summary>
        public static JsonParseUtil.JsonParser<BoardPrices> pricesParser
        {
            // Forwards BoardFunctions.BoardPricesParser as it is. BoardPricesSymbolBinder and
            // BoardPricesBuilder below produce the same BoardPrices type from a DepthBook and the
            // triple under "Symbol".
            get => BoardFunctions.BoardPricesParser;
        }

        /// <summary>
        /// Yields bids, asks, market bid qty, market ask qty, over qty, under qty, bid flag mark
        /// and, in Rest, ask flag mark. The flags are already passed through flagToS here.
        /// </summary>
        internal static JsonParseUtil.JsonParser<DepthBook> FullBoardParser
        {
            // A System.Tuple holds seven items directly, so the eighth value, the ask mark, sits
            // in Rest. Code that unpacks a DepthBook, such as BoardPricesSymbolBinder, reads it as
            // book.Rest.Item1.
            get => BoardFunctions.DepthBookParser;
        }

        /// <summary>
        /// Yields (first price, high, low) as options. HighPriceTupleBinder, LowPriceTupleBinder
        /// and LowHighTupleBuilder below build a triple of the same shape, and
        /// BoardPricesSymbolBinder applies this parser to the "Symbol" object.
        /// </summary>
        internal static JsonParseUtil.JsonParser<PriceTriple> SymbolPriceLimitsParser
        {
            get => BoardFunctions.PriceTripleParser;
        }

        /// <summary>
        /// Collapses a nested option: Some(Some x) gives Some x, while None or Some(None) both give
        /// None (null).
        /// </summary>
        internal static FSharpOption<T> FlattenOptionOfOptionA<T>(FSharpOption<FSharpOption<T>> nested)
        {
            // FSharpOption uses a .NET null for None, so this test is the outer None case. The
            // inner value is only read once it has passed.
            if (nested != null)
            {
                var inner = nested.Value;
                // inner is null when the value was Some(None). Example: Some(Some 1500m) passes
                // both checks and gives Some 1500m, while Some(None) falls through to the null
                // return.
                if (inner != null)
                    return FSharpOption<T>.Some(inner.Value);
            }

            // Returning null yields None, because None is represented as null.
            return null;
        }

        /// <summary>
        /// Reads the board from a single flat object, where the high, low, depth and quantity
        /// fields all sit at the same level.
        /// </summary>
        public static JsonParseUtil.JsonParser<BoardPrices> pricesParserFsa
        {
            // The binder chain from HighPriceBoardBinder to BoardPricesFromFlagsBuilder reads this
            // same flat set of fields and produces the same BoardPrices type.
            get => BoardFunctions.SinglePriceBoardParser;
        }

        /// <summary>
        /// Gives the same result as FlattenOptionOfOptionA for every input: Some(Some x) becomes
        /// Some x and anything else becomes None. BoardPricesFromFlagsBuilder calls this one for
        /// OverQty and UnderQty on the flat path.
        /// </summary>
        internal static FSharpOption<T> FlattenOptionOfOptionB<T>(FSharpOption<FSharpOption<T>> nested)
        {
            if (nested != null)
            {
                var inner = nested.Value;
                if (inner != null)
                    return FSharpOption<T>.Some(inner.Value);
            }

            return null;
        }

        /// <summary>
        /// Groups orders by the row price from orderingPrice and totals their orderQty. Equal
        /// RowPrice values share one group. An empty input gives an empty array.
        /// </summary>
        public static GroupedOrds[] groupOrds(IEnumerable<Ordering> ords)
        {
            // The three stages are lazy sequences and only run when ArrayModule.OfSeq enumerates
            // them. OrderingPriceTagger pairs each order with its row price, RowPriceSelector
            // gives that price as the group key, and GroupedOrdsBuilder turns each (price, pairs)
            // group into a GroupedOrds. Example: two orders of 100 and 200 with the same row price
            // and one of 50 with another price give two groups, with totals 300 and 50.
            return ArrayModule.OfSeq(SeqModule.Map(new GroupedOrdsBuilder(),
                SeqModule.GroupBy(new RowPriceSelector(),
                    SeqModule.Map(new OrderingPriceTagger(), ords))));
        }

        /// <summary>
        /// Pairs the parser with a fallback through the parser library's &lt;|&gt; operator, so a
        /// field the parser cannot read yields the fallback and does not stop the whole chain.
        /// </summary>
        private static JsonParseUtil.JsonParser<T> OrDefault<T>(JsonParseUtil.JsonParser<T> parser, T fallback)
        {
            // op_LessBarGreater<T>() returns the operator as a curried function value. InvokeFast
            // applies it to parser and fallback in one call, which is the same as writing parser
            // <|> fallback.
            return FSharpFunc<JsonParseUtil.JsonParser<T>, T>.InvokeFast(
                JsonParseUtil.op_LessBarGreater<T>(), parser, fallback);
        }

        /// <summary>
        /// Returns "" for a missing token. Formattable values are written with the invariant
        /// culture, so a number such as 1.5 keeps its "." whatever the machine's locale is.
        /// </summary>
        private static string TokenToText(JToken value)
        {
            // Storing the token as object makes the null test below a plain reference check.
            object token = value;
            if (token == null)
                return "";
            // JValue implements IFormattable, so scalars take this branch. A string token comes
            // back as its value without quotes, e.g. "0102", and the number 107 comes back as
            // "107".
            if (token is IFormattable formattable)
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            // Tokens that are not IFormattable, such as a JObject or a JArray, come back as their
            // JSON text.
            return token.ToString();
        }

        /// <summary>
        /// Key selector that picks the price (Item2) for ArrayModule.SortBy.
        /// </summary>
        internal sealed class PriceKeySelector<TIndex, TPrice, TValue>
            : FSharpFunc<Tuple<TIndex, TPrice, TValue>, TPrice>
        {
            /// <summary>
            /// SortBy calls this once per row to get the key. TPrice has to support F# generic
            /// comparison, or the sort fails when it compares two keys.
            /// </summary>
            public override TPrice Invoke(Tuple<TIndex, TPrice, TValue> tupledArg) => tupledArg.Item2;
        }

        /// <summary>
        /// Key selector that picks the read index (Item1), used to put rows back in feed order.
        /// </summary>
        internal sealed class IndexKeySelector<TIndex, TPrice, TValue>
            : FSharpFunc<Tuple<TIndex, TPrice, TValue>, TIndex>
        {
            /// <summary>
            /// sortByIdx uses this. With int indices the keys compare as numbers, so index 10 sorts
            /// after index 9, not before it as text would.
            /// </summary>
            public override TIndex Invoke(Tuple<TIndex, TPrice, TValue> tupledArg) => tupledArg.Item1;
        }

        /// <summary>
        /// Last step of the symbol info parser. It pairs the symbol already read with its exchange
        /// divisions.
        /// </summary>
        internal sealed class BoardInfoWithDivisionsBuilder
            : FSharpFunc<Tuple<string, ExchangeCode>[], JsonParseUtil.JsonParser<Tuple<SymbolInfo, Tuple<string, ExchangeCode>[]>>>
        {
            /// <summary>
            /// The symbol read before ExchangeDivisions. It is kept so the final pair can be built
            /// once the divisions are known.
            /// </summary>
            public SymbolInfo Symbol;

            internal BoardInfoWithDivisionsBuilder(SymbolInfo symbol)
            {
                Symbol = symbol;
            }

            public override JsonParseUtil.JsonParser<Tuple<SymbolInfo, Tuple<string, ExchangeCode>[]>> Invoke(
                Tuple<string, ExchangeCode>[] divisions)
            {
                // Return reads nothing more from the JSON. It only wraps the pair so Bind can hand
                // it back as the chain's result, and the divisions array is stored as passed.
                return JsonParseUtil.jparser.Return(
                    new Tuple<SymbolInfo, Tuple<string, ExchangeCode>[]>(Symbol, divisions));
            }
        }

        /// <summary>
        /// After the symbol is read, it reads "ExchangeDivisions" as an array of exchange entries
        /// and passes the symbol on.
        /// </summary>
        internal sealed class SymbolInfoBoardBinder
            : FSharpFunc<SymbolInfo, JsonParseUtil.JsonParser<Tuple<SymbolInfo, Tuple<string, ExchangeCode>[]>>>
        {
            public override JsonParseUtil.JsonParser<Tuple<SymbolInfo, Tuple<string, ExchangeCode>[]>> Invoke(
                SymbolInfo symbol)
            {
                // ExchangeDivisions is read with parseAt and no OrDefault, so unlike the depth
                // arrays there is no empty-array fallback. Each element goes through
                // ModelCommonUtil.exParser, and BoardInfoWithDivisionsBuilder then pairs the
                // result with the captured symbol.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.parseAt("ExchangeDivisions", JsonParseUtil.arrayAs(ModelCommonUtil.exParser)),
                    new BoardInfoWithDivisionsBuilder(symbol));
            }
        }

        /// <summary>
        /// An explicit JToken cast throws when the token cannot convert to int, so a bad value
        /// fails the parse.
        /// </summary>
        internal sealed class JTokenToIntConverter : FSharpFunc<JToken, int>
        {
            /// <summary>
            /// Example: a token holding 3 gives 3. A JSON null is not caught here and makes the
            /// cast throw, so wrap this converter in nullOr wherever a null must be allowed.
            /// </summary>
            public override int Invoke(JToken value) => (int)value;
        }

        /// <summary>
        /// The decimal cast throws on a token that is not numeric. Wrap it in a nullOr converter so
        /// a JSON null becomes None and not an error.
        /// </summary>
        internal sealed class JTokenToPriceDecimal : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wraps a decimal converter so a null token maps to None before the cast runs.
        /// </summary>
        internal sealed class NullablePriceDecimalConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            /// <summary>
            /// The cast to run on a token that is not null. The constructor sets it once and
            /// nothing replaces it.
            /// </summary>
            public FSharpFunc<JToken, decimal> Converter;

            internal NullablePriceDecimalConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            /// <summary>
            /// nullOr gets both the converter and the token. For the token 1500 it gives Some
            /// 1500m, and for a JSON null it gives None without running the cast.
            /// </summary>
            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for a depth row's "Qty". It behaves exactly like JTokenToPriceDecimal and throws on
        /// a token that is not numeric.
        /// </summary>
        internal sealed class JTokenToQtyDecimal : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wraps the Qty cast the same way as the price wrapper, so a null Qty reaches
        /// RowPriceTupleBuilder as None and is stored as 0.
        /// </summary>
        internal sealed class NullableQtyDecimalConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableQtyDecimalConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Last step for one depth row. A missing price becomes RPNone and a missing quantity
        /// becomes 0. For example, {Price: null, Qty: null} at index 3 gives (3, RPNone, 0).
        /// </summary>
        internal sealed class RowPriceTupleBuilder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<BookEntry>>
        {
            /// <summary>
            /// Position of the row within its depth array. It goes unchanged into Item1 and is the
            /// key sortByIdx sorts on later.
            /// </summary>
            public int Index;
            /// <summary>
            /// The option already read from "Price". None marks an empty row.
            /// </summary>
            public FSharpOption<decimal> Price;

            internal RowPriceTupleBuilder(int index, FSharpOption<decimal> price)
            {
                Index = index;
                Price = price;
            }

            public override JsonParseUtil.JsonParser<BookEntry> Invoke(FSharpOption<decimal> qty)
            {
                // RPNone keeps the empty row in the book so the row count and indices match the
                // feed.
                RowPrice rowPrice = Price != null ? RowPrice.NewRPSasi(Price.Value) : RowPrice.RPNone;
                // A quantity of 0 in the JSON and a null quantity both end as 0m, so the two
                // cannot be told apart after this point.
                decimal quantity = qty != null ? qty.Value : 0m;
                // Example: index 2, price Some 1500m and qty Some 300m give (2, RPSasi 1500, 300).
                // A price of Some 0m still gives RPSasi 0 and not RPNone.
                return JsonParseUtil.jparser.Return(new BookEntry(Index, rowPrice, quantity));
            }
        }

        /// <summary>
        /// Second step for one depth row: it reads "Qty" after "Price" and carries the price
        /// forward.
        /// </summary>
        internal sealed class QtyTupleBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<BookEntry>>
        {
            /// <summary>
            /// The row index handed in by PriceTupleBinder. It is passed on to RowPriceTupleBuilder
            /// unchanged.
            /// </summary>
            public int Index;

            internal QtyTupleBinder(int index)
            {
                Index = index;
            }

            public override JsonParseUtil.JsonParser<BookEntry> Invoke(FSharpOption<decimal> price)
            {
                // Qty is read after Price with atAs and no OrDefault. The price option arrives as
                // the Invoke argument, so only the index needs a field.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("Qty", new NullableQtyDecimalConverter(new JTokenToQtyDecimal())),
                    new RowPriceTupleBuilder(Index, price));
            }
        }

        /// <summary>
        /// First step for one depth row: it reads "Price". The index comes from the caller so rows
        /// can be put back in order later.
        /// </summary>
        internal sealed class PriceTupleBinder : FSharpFunc<int, JsonParseUtil.JsonParser<BookEntry>>
        {
            /// <summary>
            /// The class has no fields. The index comes in as the argument, so one instance can
            /// serve every row.
            /// </summary>
            public override JsonParseUtil.JsonParser<BookEntry> Invoke(int index)
            {
                // A JSON null price goes through nullOr to None and later becomes RPNone. A price
                // token that is not numeric makes the decimal cast throw and fails the row.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("Price", new NullablePriceDecimalConverter(new JTokenToPriceDecimal())),
                    new QtyTupleBinder(index));
            }
        }

        /// <summary>
        /// Cast for "MarketBidQty" on the DepthBook path. Like the other decimal casts, it throws
        /// on a token that is not numeric.
        /// </summary>
        internal sealed class JTokenToMarketBidQtyDecimal : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// MarketBidQtyBinder uses this wrapper, so a JSON null market bid quantity becomes None in
        /// DepthBook Item3 and later in nariBuyOpt.
        /// </summary>
        internal sealed class NullableMarketBidQtyConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableMarketBidQtyConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "MarketAskQty" on the DepthBook path.
        /// </summary>
        internal sealed class JTokenToMarketAskQtyDecimal : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// MarketAskQtyBinder uses this wrapper. A JSON null becomes None in DepthBook Item4 and
        /// later in nariSellOpt.
        /// </summary>
        internal sealed class NullableMarketAskQtyConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableMarketAskQtyConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "OverQty" on the DepthBook path.
        /// </summary>
        internal sealed class JTokenToOverQtyDecimal : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Its None or Some becomes the inner layer of the nested OverQty option that atAsOpt
        /// builds. FlattenOptionOfOptionA later merges the two layers.
        /// </summary>
        internal sealed class NullableOverQtyConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableOverQtyConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "UnderQty" on the DepthBook path.
        /// </summary>
        internal sealed class JTokenToUnderQtyDecimal : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// The inner layer of the nested UnderQty option, handled like OverQty.
        /// </summary>
        internal sealed class NullableUnderQtyConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableUnderQtyConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Flags go through TokenToText, so a numeric flag token becomes its invariant text before
        /// flagToS looks it up.
        /// </summary>
        internal sealed class JTokenToBidQuoteText : FSharpFunc<JToken, string>
        {
            /// <summary>
            /// A string token gives its value as it is, e.g. "0102", which flagToS then finds among
            /// its listed codes.
            /// </summary>
            public override string Invoke(JToken value) => TokenToText(value);
        }

        /// <summary>
        /// Same conversion for "AskQuoteFlag" on the DepthBook path.
        /// </summary>
        internal sealed class JTokenToAskQuoteText : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value) => TokenToText(value);
        }

        /// <summary>
        /// End of the DepthBook chain. Each binder before it captures the fields read so far and
        /// reads one more. The order is bids, asks, MarketBidQty, MarketAskQty, OverQty, UnderQty,
        /// BidQuoteFlag, then AskQuoteFlag.
        /// </summary>
        internal sealed class BoardSidesBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<DepthBook>>
        {
            /// <summary>
            /// Values read by the earlier binders, copied in by the constructor. Invoke only reads
            /// them.
            /// </summary>
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;
            public FSharpOption<FSharpOption<decimal>> OverQty;
            public FSharpOption<FSharpOption<decimal>> UnderQty;
            /// <summary>
            /// Still the raw flag code here. Invoke maps it together with the ask flag.
            /// </summary>
            public string BidQuoteFlag;

            internal BoardSidesBuilder(BookEntry[] bids, BookEntry[] asks, FSharpOption<decimal> marketBidQty,
                FSharpOption<decimal> marketAskQty, FSharpOption<FSharpOption<decimal>> overQty,
                FSharpOption<FSharpOption<decimal>> underQty, string bidQuoteFlag)
            {
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
                OverQty = overQty;
                UnderQty = underQty;
                BidQuoteFlag = bidQuoteFlag;
            }

            /// <summary>
            /// The argument is the raw AskQuoteFlag text, or "" when the field could not be read.
            /// Example: BidQuoteFlag "0120" and a missing ask flag give Item7 "W" and Rest.Item1
            /// "".
            /// </summary>
            public override JsonParseUtil.JsonParser<DepthBook> Invoke(string askQuoteFlag)
            {
                // Both flags become display marks here. Readers of a DepthBook must not convert
                // them again.
                return JsonParseUtil.jparser.Return(new DepthBook(Bids, Asks, MarketBidQty, MarketAskQty, OverQty,
                    UnderQty, flagToS(BidQuoteFlag), new Tuple<string>(flagToS(askQuoteFlag))));
            }
        }

        /// <summary>
        /// Holds six values, receives the bid flag code as the seventh, reads AskQuoteFlag as the
        /// eighth and passes all of them to BoardSidesBuilder.
        /// </summary>
        internal sealed class AskQuoteFlagBinder : FSharpFunc<string, JsonParseUtil.JsonParser<DepthBook>>
        {
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;
            public FSharpOption<FSharpOption<decimal>> OverQty;
            public FSharpOption<FSharpOption<decimal>> UnderQty;

            internal AskQuoteFlagBinder(BookEntry[] bids, BookEntry[] asks, FSharpOption<decimal> marketBidQty,
                FSharpOption<decimal> marketAskQty, FSharpOption<FSharpOption<decimal>> overQty,
                FSharpOption<FSharpOption<decimal>> underQty)
            {
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
                OverQty = overQty;
                UnderQty = underQty;
            }

            public override JsonParseUtil.JsonParser<DepthBook> Invoke(string bidQuoteFlag)
            {
                // A missing AskQuoteFlag becomes "", which flagToS turns into "".
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("AskQuoteFlag", new JTokenToAskQuoteText()), ""),
                    new BoardSidesBuilder(Bids, Asks, MarketBidQty, MarketAskQty, OverQty, UnderQty, bidQuoteFlag));
            }
        }

        /// <summary>
        /// Receives UnderQty and reads BidQuoteFlag. The classes in this chain are named after the
        /// field they read, while the Invoke argument is the field read one step before.
        /// </summary>
        internal sealed class BidQuoteFlagBinder
            : FSharpFunc<FSharpOption<FSharpOption<decimal>>, JsonParseUtil.JsonParser<DepthBook>>
        {
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;
            public FSharpOption<FSharpOption<decimal>> OverQty;

            internal BidQuoteFlagBinder(BookEntry[] bids, BookEntry[] asks, FSharpOption<decimal> marketBidQty,
                FSharpOption<decimal> marketAskQty, FSharpOption<FSharpOption<decimal>> overQty)
            {
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
                OverQty = overQty;
            }

            /// <summary>
            /// The under quantity received here is passed on as it is, still in its nested form.
            /// </summary>
            public override JsonParseUtil.JsonParser<DepthBook> Invoke(FSharpOption<FSharpOption<decimal>> underQty)
            {
                // A missing BidQuoteFlag becomes "" and maps to no mark.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("BidQuoteFlag", new JTokenToBidQuoteText()), ""),
                    new AskQuoteFlagBinder(Bids, Asks, MarketBidQty, MarketAskQty, OverQty, underQty));
            }
        }

        /// <summary>
        /// Receives OverQty and reads UnderQty, carrying bids, asks and both market quantities
        /// along.
        /// </summary>
        internal sealed class UnderQtyBinder
            : FSharpFunc<FSharpOption<FSharpOption<decimal>>, JsonParseUtil.JsonParser<DepthBook>>
        {
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;

            internal UnderQtyBinder(BookEntry[] bids, BookEntry[] asks, FSharpOption<decimal> marketBidQty,
                FSharpOption<decimal> marketAskQty)
            {
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
            }

            public override JsonParseUtil.JsonParser<DepthBook> Invoke(FSharpOption<FSharpOption<decimal>> overQty)
            {
                // UnderQty uses atAsOpt, so its result is an option around the nullable value.
                // BoardPricesBuilder later collapses it with FlattenOptionOfOptionA.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAsOpt("UnderQty", new NullableUnderQtyConverter(new JTokenToUnderQtyDecimal())),
                    new BidQuoteFlagBinder(Bids, Asks, MarketBidQty, MarketAskQty, overQty));
            }
        }

        /// <summary>
        /// Receives MarketAskQty and reads OverQty.
        /// </summary>
        internal sealed class OverQtyBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<DepthBook>>
        {
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;

            internal OverQtyBinder(BookEntry[] bids, BookEntry[] asks, FSharpOption<decimal> marketBidQty)
            {
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
            }

            public override JsonParseUtil.JsonParser<DepthBook> Invoke(FSharpOption<decimal> marketAskQty)
            {
                // OverQty is read like UnderQty and gives a nested option.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAsOpt("OverQty", new NullableOverQtyConverter(new JTokenToOverQtyDecimal())),
                    new UnderQtyBinder(Bids, Asks, MarketBidQty, marketAskQty));
            }
        }

        /// <summary>
        /// Receives MarketBidQty and reads MarketAskQty. Only the two depth arrays are held as
        /// fields at this point.
        /// </summary>
        internal sealed class MarketAskQtyBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<DepthBook>>
        {
            public BookEntry[] Bids;
            public BookEntry[] Asks;

            internal MarketAskQtyBinder(BookEntry[] bids, BookEntry[] asks)
            {
                Bids = bids;
                Asks = asks;
            }

            public override JsonParseUtil.JsonParser<DepthBook> Invoke(FSharpOption<decimal> marketBidQty)
            {
                // MarketAskQty uses atAs without a fallback, so the board only parses if this
                // field can be read. A JSON null still gives None.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("MarketAskQty",
                        new NullableMarketAskQtyConverter(new JTokenToMarketAskQtyDecimal())),
                    new OverQtyBinder(Bids, Asks, marketBidQty));
            }
        }

        /// <summary>
        /// Receives the ask rows and reads MarketBidQty. The bid rows were captured one step
        /// earlier.
        /// </summary>
        internal sealed class MarketBidQtyBinder : FSharpFunc<BookEntry[], JsonParseUtil.JsonParser<DepthBook>>
        {
            public BookEntry[] Bids;

            internal MarketBidQtyBinder(BookEntry[] bids)
            {
                Bids = bids;
            }

            public override JsonParseUtil.JsonParser<DepthBook> Invoke(BookEntry[] asks)
            {
                // MarketBidQty has no fallback either, so it must be readable.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("MarketBidQty",
                        new NullableMarketBidQtyConverter(new JTokenToMarketBidQtyDecimal())),
                    new MarketAskQtyBinder(Bids, asks));
            }
        }

        /// <summary>
        /// Receives the bid rows read by an earlier step and reads DepthOfAskPrice. It has no
        /// fields, because the bids arrive as its argument.
        /// </summary>
        internal sealed class DepthOfAskBinder : FSharpFunc<BookEntry[], JsonParseUtil.JsonParser<DepthBook>>
        {
            public override JsonParseUtil.JsonParser<DepthBook> Invoke(BookEntry[] bids)
            {
                // A missing or unreadable ask depth array becomes an empty array, so a board with
                // no ask rows still parses.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.parseAt("DepthOfAskPrice", JsonParseUtil.arrayAs(bookParser)),
                        new BookEntry[0]),
                    new MarketBidQtyBinder(bids));
            }
        }

        /// <summary>
        /// Plain decimal cast. Like the others, it throws on a token that is not numeric.
        /// </summary>
        internal sealed class JTokenToDecimalValue : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Null-aware wrapper of the same form as the others: a JSON null gives None and any other
        /// token goes through the wrapped cast.
        /// </summary>
        internal sealed class NullableDecimalValueConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableDecimalValueConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "HighPrice" inside the Symbol object, used by HighPriceTupleBinder.
        /// </summary>
        internal sealed class JTokenToHighPriceValue : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wrapper for the HighPrice cast. A JSON null high price gives None in triple Item2.
        /// </summary>
        internal sealed class NullableHighPriceConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableHighPriceConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "LowPrice" inside the Symbol object, used by LowPriceTupleBinder.
        /// </summary>
        internal sealed class JTokenToLowPriceValue : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wrapper for the LowPrice cast. A JSON null low price gives None in triple Item3.
        /// </summary>
        internal sealed class NullableLowPriceConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableLowPriceConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Builds the triple as (first price, high, low). BoardPrices reads the items in that
        /// order.
        /// </summary>
        internal sealed class LowHighTupleBuilder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<PriceTriple>>
        {
            /// <summary>
            /// The first price read before HighPrice. It goes into Item1 unchanged.
            /// </summary>
            public FSharpOption<decimal> FirstPrice;
            /// <summary>
            /// The high price from LowPriceTupleBinder. It goes into Item2.
            /// </summary>
            public FSharpOption<decimal> HighPrice;

            internal LowHighTupleBuilder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
            }

            public override JsonParseUtil.JsonParser<PriceTriple> Invoke(FSharpOption<decimal> lowPrice)
            {
                // lowPrice is the last value read, so it fills Item3. Example: first Some 1500m,
                // high Some 1550m and low None give (Some 1500, Some 1550, None).
                return JsonParseUtil.jparser.Return(new PriceTriple(FirstPrice, HighPrice, lowPrice));
            }
        }

        /// <summary>
        /// Receives the high price and reads LowPrice, keeping the first price in its field.
        /// </summary>
        internal sealed class LowPriceTupleBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<PriceTriple>>
        {
            public FSharpOption<decimal> FirstPrice;

            internal LowPriceTupleBinder(FSharpOption<decimal> firstPrice)
            {
                FirstPrice = firstPrice;
            }

            /// <summary>
            /// A JSON null also gives None through the nullable wrapper, so a null LowPrice and a
            /// missing one look the same in the triple.
            /// </summary>
            public override JsonParseUtil.JsonParser<PriceTriple> Invoke(FSharpOption<decimal> highPrice)
            {
                // A missing LowPrice falls back to null, which is None.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("LowPrice", new NullableLowPriceConverter(new JTokenToLowPriceValue())),
                        null),
                    new LowHighTupleBuilder(FirstPrice, highPrice));
            }
        }

        /// <summary>
        /// Receives the first price from an earlier step and reads HighPrice. It has no fields,
        /// since the only value so far is its argument.
        /// </summary>
        internal sealed class HighPriceTupleBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<PriceTriple>>
        {
            public override JsonParseUtil.JsonParser<PriceTriple> Invoke(FSharpOption<decimal> firstPrice)
            {
                // A missing HighPrice falls back to None, just like LowPrice.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("HighPrice",
                        new NullableHighPriceConverter(new JTokenToHighPriceValue())), null),
                    new LowPriceTupleBinder(firstPrice));
            }
        }

        /// <summary>
        /// Combines a DepthBook with the price triple. Its fields use buy/sell names: buys are
        /// bids, sells are asks, nariBuyOpt is the market bid qty and nariSellOpt is the market ask
        /// qty.
        /// </summary>
        internal sealed class BoardPricesBuilder : FSharpFunc<PriceTriple, JsonParseUtil.JsonParser<BoardPrices>>
        {
            /// <summary>
            /// underOpOpt and overOpOpt keep the nested option from atAsOpt until Invoke merges the
            /// two layers.
            /// </summary>
            public FSharpOption<FSharpOption<decimal>> underOpOpt;
            public BookEntry[] sells;
            /// <summary>
            /// sellQFlag and buyQFlag already hold marks made by BoardSidesBuilder.
            /// </summary>
            public string sellQFlag;
            public FSharpOption<FSharpOption<decimal>> overOpOpt;
            public FSharpOption<decimal> nariSellOpt;
            public FSharpOption<decimal> nariBuyOpt;
            public BookEntry[] buys;
            public string buyQFlag;

            internal BoardPricesBuilder(FSharpOption<FSharpOption<decimal>> underOpOpt, BookEntry[] sells,
                string sellQFlag, FSharpOption<FSharpOption<decimal>> overOpOpt, FSharpOption<decimal> nariSellOpt,
                FSharpOption<decimal> nariBuyOpt, BookEntry[] buys, string buyQFlag)
            {
                this.underOpOpt = underOpOpt;
                this.sells = sells;
                this.sellQFlag = sellQFlag;
                this.overOpOpt = overOpOpt;
                this.nariSellOpt = nariSellOpt;
                this.nariBuyOpt = nariBuyOpt;
                this.buys = buys;
                this.buyQFlag = buyQFlag;
            }

            /// <summary>
            /// BoardPrices receives its arguments in the same order as in
            /// BoardPricesFromFlagsBuilder: bids, asks, first, high, low, market bid, market ask,
            /// over, under, bid mark, ask mark. A change to BoardPrices has to be made in both
            /// places. Example: overOpOpt Some(Some 200m) gives over Some 200m, and underOpOpt
            /// Some(None) gives under None.
            /// </summary>
            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(PriceTriple prices)
            {
                // Both sides are put back in feed order by index. The flags are used as they are,
                // because the DepthBook holds marks and not codes.
                return JsonParseUtil.jparser.Return(new BoardPrices(sortByIdx(buys), sortByIdx(sells),
                    prices.Item1, prices.Item2, prices.Item3, nariBuyOpt, nariSellOpt,
                    FlattenOptionOfOptionA(overOpOpt), FlattenOptionOfOptionA(underOpOpt), buyQFlag, sellQFlag));
            }
        }

        /// <summary>
        /// Reads the price triple from the nested "Symbol" object.
        /// </summary>
        internal sealed class BoardPricesSymbolBinder : FSharpFunc<DepthBook, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(DepthBook book)
            {
                // The constructor takes the book's items out of tuple order: Item6 under, Item2
                // asks, Rest.Item1 ask mark, Item5 over, Item4 market ask, Item3 market bid, Item1
                // bids, Item7 bid mark. This matches BoardPricesBuilder's parameter list. "Symbol"
                // is read with parseAt and no fallback, so the triple must be readable.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.parseAt("Symbol", SymbolPriceLimitsParser),
                    new BoardPricesBuilder(book.Item6, book.Item2, book.Rest.Item1, book.Item5, book.Item4,
                        book.Item3, book.Item1, book.Item7));
            }
        }

        /// <summary>
        /// Plain decimal cast on the flat path. It throws on a token that is not numeric.
        /// </summary>
        internal sealed class JTokenToDecimalPlain : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Null-aware wrapper: a JSON null gives None and any other token goes through the wrapped
        /// cast.
        /// </summary>
        internal sealed class NullableDecimalPlainConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableDecimalPlainConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "HighPrice" on the flat path, used by HighPriceBoardBinder.
        /// </summary>
        internal sealed class JTokenToHighPriceAmount : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wrapper for the flat HighPrice cast. A JSON null gives None.
        /// </summary>
        internal sealed class NullableHighPriceAmountConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableHighPriceAmountConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "LowPrice" on the flat path, used by LowPriceBoardBinder.
        /// </summary>
        internal sealed class JTokenToLowPriceAmount : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wrapper for the flat LowPrice cast. A JSON null gives None.
        /// </summary>
        internal sealed class NullableLowPriceAmountConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableLowPriceAmountConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "MarketBidQty" on the flat path, used by MarketBidBoardBinder.
        /// </summary>
        internal sealed class JTokenToMarketBidAmount : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wrapper for the flat MarketBidQty cast. A JSON null gives None in the BoardPrices market
        /// bid slot.
        /// </summary>
        internal sealed class NullableMarketBidAmountConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableMarketBidAmountConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "MarketAskQty" on the flat path, used by MarketAskBoardBinder.
        /// </summary>
        internal sealed class JTokenToMarketAskAmount : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Wrapper for the flat MarketAskQty cast. A JSON null gives None in the BoardPrices market
        /// ask slot.
        /// </summary>
        internal sealed class NullableMarketAskAmountConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableMarketAskAmountConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "OverQty" on the flat path.
        /// </summary>
        internal sealed class JTokenToOverQtyAmount : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Read through atAsOpt in OverQtyBoardBinder. Its result is the inner layer that
        /// FlattenOptionOfOptionB merges.
        /// </summary>
        internal sealed class NullableOverQtyAmountConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableOverQtyAmountConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Cast for "UnderQty" on the flat path.
        /// </summary>
        internal sealed class JTokenToUnderQtyAmount : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }

        /// <summary>
        /// Read through atAsOpt in UnderQtyBoardBinder. It is merged like OverQty.
        /// </summary>
        internal sealed class NullableUnderQtyAmountConverter : FSharpFunc<JToken, FSharpOption<decimal>>
        {
            public FSharpFunc<JToken, decimal> Converter;

            internal NullableUnderQtyAmountConverter(FSharpFunc<JToken, decimal> converter)
            {
                Converter = converter;
            }

            public override FSharpOption<decimal> Invoke(JToken jt) => JsonParseUtil.nullOr(Converter, jt);
        }

        /// <summary>
        /// Flag text for "BidQuoteFlag" on the flat path. The raw code is kept until
        /// BoardPricesFromFlagsBuilder maps it.
        /// </summary>
        internal sealed class JTokenToBidQuoteTextValue : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value) => TokenToText(value);
        }

        /// <summary>
        /// Flag text for "AskQuoteFlag" on the flat path.
        /// </summary>
        internal sealed class JTokenToAskQuoteTextValue : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value) => TokenToText(value);
        }

        /// <summary>
        /// End of the flat board chain. Its read order is HighPrice, LowPrice, DepthOfBidPrice,
        /// DepthOfAskPrice, MarketBidQty, MarketAskQty, OverQty, UnderQty, BidQuoteFlag,
        /// AskQuoteFlag. FirstPrice comes from an earlier step.
        /// </summary>
        internal sealed class BoardPricesFromFlagsBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<BoardPrices>>
        {
            /// <summary>
            /// Ten values read by the earlier steps. Together with the ask flag argument they fill
            /// all eleven BoardPrices arguments.
            /// </summary>
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;
            public FSharpOption<FSharpOption<decimal>> OverQty;
            public FSharpOption<FSharpOption<decimal>> UnderQty;
            /// <summary>
            /// Still the raw code. It is mapped in Invoke.
            /// </summary>
            public string BidQuoteFlag;

            internal BoardPricesFromFlagsBuilder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice, BookEntry[] bids, BookEntry[] asks,
                FSharpOption<decimal> marketBidQty, FSharpOption<decimal> marketAskQty,
                FSharpOption<FSharpOption<decimal>> overQty, FSharpOption<FSharpOption<decimal>> underQty,
                string bidQuoteFlag)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
                OverQty = overQty;
                UnderQty = underQty;
                BidQuoteFlag = bidQuoteFlag;
            }

            /// <summary>
            /// Example: over Some(Some 10m), under None, bid flag "0120" and ask flag "" give over
            /// Some 10m, under None, bid mark "W" and ask mark "".
            /// </summary>
            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(string askQuoteFlag)
            {
                // Unlike the DepthBook path, the flags here are still raw codes, so flagToS is
                // applied exactly once, at this point.
                return JsonParseUtil.jparser.Return(new BoardPrices(sortByIdx(Bids), sortByIdx(Asks),
                    FirstPrice, HighPrice, LowPrice, MarketBidQty, MarketAskQty,
                    FlattenOptionOfOptionB(OverQty), FlattenOptionOfOptionB(UnderQty),
                    flagToS(BidQuoteFlag), flagToS(askQuoteFlag)));
            }
        }

        /// <summary>
        /// Holds nine values, receives the bid flag code and reads AskQuoteFlag.
        /// </summary>
        internal sealed class AskQuoteFlagBoardBinder : FSharpFunc<string, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;
            public FSharpOption<FSharpOption<decimal>> OverQty;
            public FSharpOption<FSharpOption<decimal>> UnderQty;

            internal AskQuoteFlagBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice, BookEntry[] bids, BookEntry[] asks,
                FSharpOption<decimal> marketBidQty, FSharpOption<decimal> marketAskQty,
                FSharpOption<FSharpOption<decimal>> overQty, FSharpOption<FSharpOption<decimal>> underQty)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
                OverQty = overQty;
                UnderQty = underQty;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(string bidQuoteFlag)
            {
                // A missing AskQuoteFlag falls back to "", which flagToS keeps as "".
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("AskQuoteFlag", new JTokenToAskQuoteTextValue()), ""),
                    new BoardPricesFromFlagsBuilder(FirstPrice, HighPrice, LowPrice, Bids, Asks, MarketBidQty,
                        MarketAskQty, OverQty, UnderQty, bidQuoteFlag));
            }
        }

        /// <summary>
        /// Receives UnderQty and reads BidQuoteFlag with a "" fallback.
        /// </summary>
        internal sealed class BidQuoteFlagBoardBinder
            : FSharpFunc<FSharpOption<FSharpOption<decimal>>, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;
            public FSharpOption<FSharpOption<decimal>> OverQty;

            internal BidQuoteFlagBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice, BookEntry[] bids, BookEntry[] asks,
                FSharpOption<decimal> marketBidQty, FSharpOption<decimal> marketAskQty,
                FSharpOption<FSharpOption<decimal>> overQty)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
                OverQty = overQty;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(FSharpOption<FSharpOption<decimal>> underQty)
            {
                // A missing BidQuoteFlag falls back to "", so the chain goes on to the ask flag.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("BidQuoteFlag", new JTokenToBidQuoteTextValue()), ""),
                    new AskQuoteFlagBoardBinder(FirstPrice, HighPrice, LowPrice, Bids, Asks, MarketBidQty,
                        MarketAskQty, OverQty, underQty));
            }
        }

        /// <summary>
        /// Receives OverQty and reads UnderQty.
        /// </summary>
        internal sealed class UnderQtyBoardBinder
            : FSharpFunc<FSharpOption<FSharpOption<decimal>>, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;
            public FSharpOption<decimal> MarketAskQty;

            internal UnderQtyBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice, BookEntry[] bids, BookEntry[] asks,
                FSharpOption<decimal> marketBidQty, FSharpOption<decimal> marketAskQty)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
                MarketAskQty = marketAskQty;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(FSharpOption<FSharpOption<decimal>> overQty)
            {
                // atAsOpt gives the nested option that FlattenOptionOfOptionB later merges.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAsOpt("UnderQty",
                        new NullableUnderQtyAmountConverter(new JTokenToUnderQtyAmount())),
                    new BidQuoteFlagBoardBinder(FirstPrice, HighPrice, LowPrice, Bids, Asks, MarketBidQty,
                        MarketAskQty, overQty));
            }
        }

        /// <summary>
        /// Receives MarketAskQty and reads OverQty through atAsOpt.
        /// </summary>
        internal sealed class OverQtyBoardBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;
            public BookEntry[] Bids;
            public BookEntry[] Asks;
            public FSharpOption<decimal> MarketBidQty;

            internal OverQtyBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice, BookEntry[] bids, BookEntry[] asks,
                FSharpOption<decimal> marketBidQty)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
                Bids = bids;
                Asks = asks;
                MarketBidQty = marketBidQty;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(FSharpOption<decimal> marketAskQty)
            {
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAsOpt("OverQty", new NullableOverQtyAmountConverter(new JTokenToOverQtyAmount())),
                    new UnderQtyBoardBinder(FirstPrice, HighPrice, LowPrice, Bids, Asks, MarketBidQty, marketAskQty));
            }
        }

        /// <summary>
        /// Receives MarketBidQty and reads MarketAskQty, holding the three prices and both depth
        /// arrays.
        /// </summary>
        internal sealed class MarketAskBoardBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;
            public BookEntry[] Bids;
            public BookEntry[] Asks;

            internal MarketAskBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice, BookEntry[] bids, BookEntry[] asks)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
                Bids = bids;
                Asks = asks;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(FSharpOption<decimal> marketBidQty)
            {
                // MarketAskQty has no fallback in this chain, so the field must be readable.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("MarketAskQty",
                        new NullableMarketAskAmountConverter(new JTokenToMarketAskAmount())),
                    new OverQtyBoardBinder(FirstPrice, HighPrice, LowPrice, Bids, Asks, marketBidQty));
            }
        }

        /// <summary>
        /// Receives the ask rows and reads MarketBidQty.
        /// </summary>
        internal sealed class MarketBidBoardBinder : FSharpFunc<BookEntry[], JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;
            public BookEntry[] Bids;

            internal MarketBidBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice, BookEntry[] bids)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
                Bids = bids;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(BookEntry[] asks)
            {
                // MarketBidQty is read with atAs and no OrDefault, so, as on the DepthBook path,
                // the field must be readable, while a JSON null still gives None.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("MarketBidQty",
                        new NullableMarketBidAmountConverter(new JTokenToMarketBidAmount())),
                    new MarketAskBoardBinder(FirstPrice, HighPrice, LowPrice, Bids, asks));
            }
        }

        /// <summary>
        /// Receives the bid rows and reads DepthOfAskPrice.
        /// </summary>
        internal sealed class DepthOfAskBoardBinder : FSharpFunc<BookEntry[], JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;
            public FSharpOption<decimal> LowPrice;

            internal DepthOfAskBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice,
                FSharpOption<decimal> lowPrice)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
                LowPrice = lowPrice;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(BookEntry[] bids)
            {
                // A missing ask depth array becomes an empty array.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.parseAt("DepthOfAskPrice", JsonParseUtil.arrayAs(bookParser)),
                        new BookEntry[0]),
                    new MarketBidBoardBinder(FirstPrice, HighPrice, LowPrice, bids));
            }
        }

        /// <summary>
        /// Receives LowPrice and reads DepthOfBidPrice.
        /// </summary>
        internal sealed class DepthOfBidBoardBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;
            public FSharpOption<decimal> HighPrice;

            internal DepthOfBidBoardBinder(FSharpOption<decimal> firstPrice, FSharpOption<decimal> highPrice)
            {
                FirstPrice = firstPrice;
                HighPrice = highPrice;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(FSharpOption<decimal> lowPrice)
            {
                // A missing bid depth array becomes an empty array, so the ask depth and the later
                // fields are still read.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.parseAt("DepthOfBidPrice", JsonParseUtil.arrayAs(bookParser)),
                        new BookEntry[0]),
                    new DepthOfAskBoardBinder(FirstPrice, HighPrice, lowPrice));
            }
        }

        /// <summary>
        /// Receives HighPrice and reads LowPrice, keeping the first price in its field.
        /// </summary>
        internal sealed class LowPriceBoardBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public FSharpOption<decimal> FirstPrice;

            internal LowPriceBoardBinder(FSharpOption<decimal> firstPrice)
            {
                FirstPrice = firstPrice;
            }

            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(FSharpOption<decimal> highPrice)
            {
                // A missing LowPrice falls back to None.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("LowPrice",
                        new NullableLowPriceAmountConverter(new JTokenToLowPriceAmount())), null),
                    new DepthOfBidBoardBinder(FirstPrice, highPrice));
            }
        }

        /// <summary>
        /// Receives the first price from an earlier step and reads HighPrice. From here on each
        /// binder holds one more field than the one before, up to nine in AskQuoteFlagBoardBinder.
        /// </summary>
        internal sealed class HighPriceBoardBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<BoardPrices>>
        {
            public override JsonParseUtil.JsonParser<BoardPrices> Invoke(FSharpOption<decimal> firstPrice)
            {
                // A missing HighPrice falls back to None.
                return JsonParseUtil.jparser.Bind(
                    OrDefault(JsonParseUtil.atAs("HighPrice",
                        new NullableHighPriceAmountConverter(new JTokenToHighPriceAmount())), null),
                    new LowPriceBoardBinder(firstPrice));
            }
        }

        /// <summary>
        /// Pairs a depth row's price with the Sell side.
        /// </summary>
        internal sealed class SellSideTagger : FSharpFunc<BookEntry, Tuple<RowPrice, FSharpOption<Side>>>
        {
            /// <summary>
            /// Only the price is kept: the row's index and quantity are dropped. Example: (3,
            /// RPSasi 1510, 400) gives (RPSasi 1510, Some Sell).
            /// </summary>
            public override Tuple<RowPrice, FSharpOption<Side>> Invoke(BookEntry v)
            {
                return new Tuple<RowPrice, FSharpOption<Side>>(v.Item2, FSharpOption<Side>.Some(Side.Sell));
            }
        }

        internal sealed class OrderingQtySelector : FSharpFunc<Tuple<RowPrice, Ordering>, Ordering>
        {
            /// <summary>
            /// Returns the whole Ordering from the pair, not a quantity. GroupedOrdsBuilder uses it
            /// to drop the price key from each pair.
            /// </summary>
            public override Ordering Invoke(Tuple<RowPrice, Ordering> tupledArg) => tupledArg.Item2;
        }

        internal sealed class GroupedOrdsBuilder
            : FSharpFunc<Tuple<RowPrice, IEnumerable<Tuple<RowPrice, Ordering>>>, GroupedOrds>
        {
            /// <summary>
            /// Builds one group. The total is the sum of orderQty over the group's orders. For
            /// example, orders of 100 and 200 at the same price give a total of 300.
            /// </summary>
            public override GroupedOrds Invoke(Tuple<RowPrice, IEnumerable<Tuple<RowPrice, Ordering>>> tupledArg)
            {
                RowPrice price = tupledArg.Item1;
                // ToList turns the group into a concrete list once, so it can be summed here and
                // stored in GroupedOrds without enumerating the grouped sequence twice.
                FSharpList<Ordering> orders = SeqModule.ToList(SeqModule.Map(new OrderingQtySelector(), tupledArg.Item2));
                // The sum is kept in decimal. Going past decimal.MaxValue throws OverflowException
                // and does not wrap.
                decimal total = 0m;
                foreach (Ordering order in orders)
                    total += order.orderQty;
                // The price is the group key, so every order stored in this group has this same
                // RowPrice.
                return new GroupedOrds(price, total, orders);
            }
        }

        internal sealed class RowPriceSelector : FSharpFunc<Tuple<RowPrice, Ordering>, RowPrice>
        {
            /// <summary>
            /// The group key for SeqModule.GroupBy, which hashes and compares these RowPrice
            /// values.
            /// </summary>
            public override RowPrice Invoke(Tuple<RowPrice, Ordering> tupledArg) => tupledArg.Item1;
        }

        /// <summary>
        /// Keys each order by the row price from orderingPrice, so grouping matches the board's
        /// RowPrice values.
        /// </summary>
        internal sealed class OrderingPriceTagger : FSharpFunc<Ordering, Tuple<RowPrice, Ordering>>
        {
            public override Tuple<RowPrice, Ordering> Invoke(Ordering o)
            {
                // orderingPrice runs once per order. Its RowPrice serves both as the group key and
                // as the GroupedOrds price.
                return new Tuple<RowPrice, Ordering>(orderingPrice(o), o);
            }
        }
    }
}
