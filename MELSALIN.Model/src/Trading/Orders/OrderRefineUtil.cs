using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Common;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    /// <summary>
    /// The class holds no static state. Every nested function object keeps only what its
    /// constructor or public fields are given, and the static methods read only their arguments, so
    /// every result depends only on the view model and message instances passed in.
    /// </summary>
    internal static class OrderRefineUtil
    {
        /// <summary>
        /// Orders two refine results by the trailing filter fields only: execution date type
        /// (ordinal, so culture never affects the order), then sort item, sort order and account
        /// type. Returns the first non-zero difference, or zero when all four match.
        /// </summary>
        internal static int CompareRefineSortFields(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            // Ordinal comparison puts a null date type before any non-null one and treats two
            // nulls as equal, so this step never throws on null.
            int num = System.String.CompareOrdinal(@this.executionDateTypeSelected, obj.executionDateTypeSelected);
            // Callers should rely only on the sign of num. CompareOrdinal can return magnitudes
            // other than one, such as the difference of the first unequal characters, so a caller
            // that tests for exactly -1 or 1 will misread many results.
            if (num != 0)
            {
                // Example: date types "A" and "B" give a negative num here, and sortItemSelected
                // is never read for that pair.
                return num;
            }

            // sortItemSelected is compared by its numeric value, the same value the hash folds in
            // through an int cast. The sort therefore follows the numeric order of the keys, not
            // the order of their display labels.
            num = @this.sortItemSelected.CompareTo(obj.sortItemSelected);
            if (num != 0)
            {
                return num;
            }

            // sortOrderSelected is compared the same way. It is reached only when both the date
            // type and the sort item match.
            num = @this.sortOrderSelected.CompareTo(obj.sortOrderSelected);
            if (num != 0)
            {
                return num;
            }

            // accTypeSelected is the last key, so its CompareTo result is returned as is,
            // including zero. Zero here means all four tail fields matched.
            return @this.accTypeSelected.CompareTo(obj.accTypeSelected);
        }

        /// <summary>
        /// Middle tier of the ordering: the order, execution and expire check boxes, then falls
        /// through to the sort fields. For a bool, false sorts before true.
        /// </summary>
        internal static int CompareRefineFlagsThenSortFields(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            // Example: orderSelected false on @this and true on obj gives a negative value, and
            // executionSelected, expireSelected and the sort fields are never read for that pair.
            int num = @this.orderSelected.CompareTo(obj.orderSelected);
            if (num != 0)
            {
                return num;
            }

            num = @this.executionSelected.CompareTo(obj.executionSelected);
            if (num != 0)
            {
                return num;
            }

            // expireSelected is the last flag. If it also matches, the result comes entirely from
            // the four sort fields.
            num = @this.expireSelected.CompareTo(obj.expireSelected);
            if (num != 0)
            {
                return num;
            }

            // Reached only when all three flags match, so the sort fields act as the final
            // tie-breakers.
            return OrderRefineUtil.CompareRefineSortFields(@this, obj, null);
        }

        /// <summary>
        /// Full ordering of two refine results: margin, future and option flags, then the symbol
        /// code, then the flags and sort fields. stockSelected takes no part in this chain, so two
        /// results that differ only in it compare as equal.
        /// </summary>
        internal static int CompareRefineHeaderThenFlags(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            // The product flags are the outermost keys, so a difference in any of them outranks
            // every symbol, flag and sort difference. Example: marginSelected true against false
            // returns a positive value even when every later field favours obj.
            int num = @this.marginSelected.CompareTo(obj.marginSelected);
            if (num != 0)
            {
                return num;
            }

            // futureSelected is read only when the margin flags match. Like every other step, it
            // returns its comparison result unchanged.
            num = @this.futureSelected.CompareTo(obj.futureSelected);
            if (num != 0)
            {
                return num;
            }

            num = @this.optionSelected.CompareTo(obj.optionSelected);
            if (num != 0)
            {
                // optionSelected closes the product flags. After it, only the symbol separates
                // this tier from the flag tier.
                return num;
            }

            // Ordinal, so a symbol that is null sorts before any symbol code and two null symbols
            // are equal.
            num = System.String.CompareOrdinal(@this.symbolSelected, obj.symbolSelected);
            // A non-zero symbol result is returned here unchanged.
            // CompareRefineHeaderThenFlagsAndJid gives the same value by splitting it by sign
            // across two methods.
            if (num != 0)
            {
                return num;
            }

            // This method and CompareRefineFlagsThenSortFields share one tail, so changing the
            // order inside that tail also changes this full ordering.
            return OrderRefineUtil.CompareRefineFlagsThenSortFields(@this, obj, null);
        }

        /// <summary>
        /// Same four-field tail as CompareRefineSortFields, kept as a separate entry point for the
        /// chain that passes the symbol result forward.
        /// </summary>
        internal static int CompareRefineJidThenSortFields(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage objTemp, Microsoft.FSharp.Core.Unit unitVar)
        {
            // Reads the same four fields in the same order as CompareRefineSortFields. If the two
            // ever diverge, the two entry chains will sort the same pair of results differently.
            int num = System.String.CompareOrdinal(@this.executionDateTypeSelected, objTemp.executionDateTypeSelected);
            if (num != 0)
            {
                return num;
            }

            num = @this.sortItemSelected.CompareTo(objTemp.sortItemSelected);
            if (num != 0)
            {
                return num;
            }

            num = @this.sortOrderSelected.CompareTo(objTemp.sortOrderSelected);
            if (num != 0)
            {
                return num;
            }

            // Zero here ends the whole JID chain with equality, because every earlier key has
            // already matched.
            return @this.accTypeSelected.CompareTo(objTemp.accTypeSelected);
        }

        /// <summary>
        /// Takes the symbol comparison already computed by the caller as n. A positive n is
        /// returned at once. Only zero reaches the flag checks, because the caller has already
        /// returned every negative value.
        /// </summary>
        internal static int CompareRefineFlagsThenJidSort(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage objTemp, int n, Microsoft.FSharp.Core.Unit unitVar)
        {
            // With the caller's early return for negatives, this makes the whole chain return any
            // non-zero symbol difference unchanged. Example: a symbol result of 3 comes back as 3,
            // and a result of 0 moves on to the order flag.
            if (0 < n)
            {
                return n;
            }

            // From here on the symbols are known to be equal, so the result depends only on the
            // three flags and the sort tail.
            int num = @this.orderSelected.CompareTo(objTemp.orderSelected);
            if (num != 0)
            {
                // Example: with equal symbols, orderSelected true on @this and false on objTemp
                // gives a positive value here, and the later flags are not read.
                return num;
            }

            num = @this.executionSelected.CompareTo(objTemp.executionSelected);
            if (num != 0)
            {
                return num;
            }

            num = @this.expireSelected.CompareTo(objTemp.expireSelected);
            if (num != 0)
            {
                return num;
            }

            // Finishes in CompareRefineJidThenSortFields rather than CompareRefineSortFields. Both
            // read identical fields in identical order, so the result matches the other chain.
            return OrderRefineUtil.CompareRefineJidThenSortFields(@this, objTemp, null);
        }

        /// <summary>
        /// Same ordering as CompareRefineHeaderThenFlags. It splits the symbol result by sign,
        /// returning negatives here and passing zero or positives down to
        /// CompareRefineFlagsThenJidSort.
        /// </summary>
        internal static int CompareRefineHeaderThenFlagsAndJid(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage objTemp, Microsoft.FSharp.Core.Unit unitVar)
        {
            // Uses the same header keys in the same order as CompareRefineHeaderThenFlags, so both
            // methods return the same value for any pair.
            int num = @this.marginSelected.CompareTo(objTemp.marginSelected);
            if (num != 0)
            {
                return num;
            }

            num = @this.futureSelected.CompareTo(objTemp.futureSelected);
            if (num != 0)
            {
                return num;
            }

            num = @this.optionSelected.CompareTo(objTemp.optionSelected);
            if (num != 0)
            {
                return num;
            }

            // Kept in a local because both branches below need it. A negative value ends the
            // comparison here, and any other value is handed down as n.
            int symbolCompare = System.String.CompareOrdinal(@this.symbolSelected, objTemp.symbolSelected);
            if (symbolCompare < 0)
            {
                return symbolCompare;
            }

            // Example: symbols "A" and "B" give a negative value, which returns at the check above
            // without reaching any flag. "B" against "A" gives a positive value, which goes to the
            // next method only to be returned there unchanged.
            return OrderRefineUtil.CompareRefineFlagsThenJidSort(@this, objTemp, symbolCompare, null);
        }

        /// <summary>
        /// Hash over every filter field, including stockSelected, which the comparisons and
        /// equality checks never read. Each step folds one field in with the usual hash-combine
        /// shape, so changing the field order changes every hash value.
        /// </summary>
        internal static int GetRefineResultHashCode(MELSALIN.Model.OrderRefineExecuteResultMessage @this, Microsoft.FSharp.Core.Unit unitVar)
        {
            // Starting from zero makes the first step fold in accTypeSelected alone, plus the
            // constant.
            int hash = 0;
            // The shifts and additions run in unchecked int arithmetic, so overflow wraps and
            // never throws. Enums enter as their underlying int value.
            hash = -1640531527 + ((int)@this.accTypeSelected + ((hash << 6) + (hash >> 2)));
            // Each step shifts the running value left by 6 and right by 2 before adding, so bits
            // from earlier fields spread into the positions that later fields touch. The right
            // shift is arithmetic, so a negative running value keeps its sign bit through the mix.
            hash = -1640531527 + ((int)@this.sortOrderSelected + ((hash << 6) + (hash >> 2)));
            // sortItemSelected enters third. The field order in this method runs opposite to the
            // comparison chain, from accTypeSelected up to the product flags, with stockSelected
            // added at the end.
            hash = -1640531527 + ((int)@this.sortItemSelected + ((hash << 6) + (hash >> 2)));
            // A null string adds 0, so a null date type and a string whose hash happens to be 0
            // add the same amount. string.GetHashCode can differ between processes, so this hash
            // must not be stored or sent anywhere.
            int dateTypeHash = @this.executionDateTypeSelected != null ? @this.executionDateTypeSelected.GetHashCode() : 0;
            hash = -1640531527 + (dateTypeHash + ((hash << 6) + (hash >> 2)));
            // Each bool contributes 1 or 0.
            hash = -1640531527 + ((@this.expireSelected ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            // Flipping executionSelected alone changes the amount added at this step by one. The
            // remaining steps then carry that change into every bit the later shifts reach.
            hash = -1640531527 + ((@this.executionSelected ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            // The order flag enters after the expire and execution flags, the reverse of their
            // comparison order.
            hash = -1640531527 + ((@this.orderSelected ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            // A null symbol contributes 0, in the same way as the date type above.
            int symbolHash = @this.symbolSelected != null ? @this.symbolSelected.GetHashCode() : 0;
            hash = -1640531527 + (symbolHash + ((hash << 6) + (hash >> 2)));
            // optionSelected, futureSelected and marginSelected follow the symbol, again in
            // reverse comparison order.
            hash = -1640531527 + ((@this.optionSelected ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((@this.futureSelected ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((@this.marginSelected ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((@this.stockSelected ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            // No final mixing step follows. The value after the stockSelected step is returned as
            // the hash.
            return hash;
        }

        /// <summary>
        /// Field-by-field equality that leaves out futureSelected, marginSelected and
        /// stockSelected. Two results that differ only in those flags count as equal here.
        /// </summary>
        internal static bool IsSameRefineResultFields(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage that, Microsoft.FSharp.Core.Unit unitVar)
        {
            // string.Equals is ordinal and null-safe: two nulls are equal, and null never equals a
            // non-null string.
            return @this.optionSelected == that.optionSelected
                && string.Equals(@this.symbolSelected, that.symbolSelected)
                && @this.orderSelected == that.orderSelected
                && @this.executionSelected == that.executionSelected
                && @this.expireSelected == that.expireSelected
                && string.Equals(@this.executionDateTypeSelected, that.executionDateTypeSelected)
                && @this.sortItemSelected == that.sortItemSelected
                && @this.sortOrderSelected == that.sortOrderSelected
                && @this.accTypeSelected == that.accTypeSelected;
        }

        /// <summary>
        /// Same as IsSameRefineResultFields, plus futureSelected checked first. marginSelected and
        /// stockSelected are still left out.
        /// </summary>
        internal static bool IsSameRefineResultFieldsOrdered(MELSALIN.Model.OrderRefineExecuteResultMessage @this, MELSALIN.Model.OrderRefineExecuteResultMessage obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            // The && chain stops at the first mismatch, so each string check runs only when every
            // field before it matched. Example: different futureSelected values return false
            // without reading the symbol or the date type.
            return @this.futureSelected == obj.futureSelected
                && @this.optionSelected == obj.optionSelected
                && string.Equals(@this.symbolSelected, obj.symbolSelected)
                && @this.orderSelected == obj.orderSelected
                && @this.executionSelected == obj.executionSelected
                && @this.expireSelected == obj.expireSelected
                && string.Equals(@this.executionDateTypeSelected, obj.executionDateTypeSelected)
                && @this.sortItemSelected == obj.sortItemSelected
                && @this.sortOrderSelected == obj.sortOrderSelected
                && @this.accTypeSelected == obj.accTypeSelected;
        }

        /// <summary>
        /// Turns one order record into the display key/value pairs for a list row. TEntity is only
        /// carried along in the tuple, and only the JToken is read.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<System.Tuple<System.String, System.String>> ParseRefineSearchFields<TEntity>(MELSALIN.Model.OrderListViewModel @this, System.Tuple<TEntity, Newtonsoft.Json.Linq.JToken> tupledArg)
        {
            // owner is only an alias of @this. Through it this method reads forSymbolParser and
            // the quick-menu user setting, and nothing else on the model.
            MELSALIN.Model.OrderListViewModel owner = @this;
            Newtonsoft.Json.Linq.JToken token = tupledArg.Item2;
            // forSymbolParser is read from the owner on every call, so each row is parsed with the
            // parser that is in place at that moment.
            MELSALIN.Model.JsonParseUtil.JsonParser<System.Tuple<MELSALIN.Model.BaseDef.Commodity, System.String, System.String, System.String, System.String, System.String, System.String>> symbolParser = owner.forSymbolParser;
            // Runs the owner's symbol parser chain, which yields the tuple (commodity, symbol,
            // symbol code, exchange, note, account type, cash margin). The Item numbers below
            // depend on that order, which CommodityTupleParserBuilder builds.
            System.Tuple<MELSALIN.Model.BaseDef.Commodity, System.String, System.String, System.String, System.String, System.String, System.String> fields = MELSALIN.Model.JsonParseUtil.parse<System.Tuple<MELSALIN.Model.BaseDef.Commodity, System.String, System.String, System.String, System.String, System.String, System.String>>(symbolParser, token);
            // Item2, the plain symbol, and Item4, the exchange, are not read. Only the commodity,
            // the symbol code and Item5 to Item7 feed the display pairs.
            MELSALIN.Model.BaseDef.Commodity commodity = fields.Item1;
            System.String symbolCode = fields.Item3;
            System.String note = fields.Item5;
            System.String accountType = fields.Item6;
            System.String cashMargin = fields.Item7;
            // Computed before the switch so the same commodity also decides whether the symbol
            // code is shown.
            bool isDerivFxCfd = MELSALIN.Model.ModelCommonUtil.isDerivFXCFD(commodity);

            // Both switch branches assign code, so it is always set before the visibility check
            // below.
            System.String code;
            // Stock rows show the account type, looked up in the stock-margin account-type map.
            // Every other commodity shows the cash-margin word instead, so only one of the two
            // fields ever reaches the display.
            switch (commodity)
            {
                // Only Sinyou takes this branch. Every other value goes to default, including an
                // integer with no enum member that CommodityTupleParserBuilder cast without a
                // check.
                case BaseDef.Commodity.Sinyou:
                    {
                        // ToString on the looked-up word means a null result from getWord would
                        // throw here rather than produce an empty label.
                        code = MELSALIN.Model.CodeMapMgr.getWord("AccountType_ForStockMargin", accountType).ToString();

                        break;
                    }

                // default also covers the derivative, FX and CFD commodities. isDerivFxCfd changes
                // only the symbol shown, never which word is looked up.
                default:
                    {
                        // The key passed to getWord comes from the record's CashMargin field, not
                        // from the commodity. So two non-Sinyou rows with the same cash-margin
                        // value always show the same word.
                        code = MELSALIN.Model.CodeMapMgr.getWord("CashMargin", cashMargin).ToString();

                        break;
                    }
            }

            // The label is shown only when the lookup produced text. IsNullOrEmpty treats a string
            // of spaces as visible.
            bool codeVisible = !System.String.IsNullOrEmpty(code);
            // The note uses IsNullOrWhiteSpace, unlike the label above, so a note of only spaces
            // or newlines stays hidden.
            bool noteVisible = !System.String.IsNullOrWhiteSpace(note);

            // TradingUnit is optional. A JSON null gives None through nullOr, and the <|> fallback
            // to null (None) also covers a missing key.
            MELSALIN.Model.JsonParseUtil.JsonParser<FSharpOption<int>> tradingUnitParser =
                MELSALIN.Model.JsonParseUtil.atAs<FSharpOption<int>>("TradingUnit", new OrderRefineUtil.NullableIntParserA(new OrderRefineUtil.IntValueReaderA()));
            // The value is an F# option, so None is a null reference. The null checks below rely
            // on that.
            FSharpOption<int> tradingUnit = MELSALIN.Model.JsonParseUtil.parse<FSharpOption<int>>(
                                    FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<FSharpOption<int>>, FSharpOption<int>>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<FSharpOption<int>>>(
                                        MELSALIN.Model.JsonParseUtil.op_LessBarGreater<FSharpOption<int>>(),
                                        tradingUnitParser,
                                        (FSharpOption<int>)(null)),
                                    token);

            // OrderQty is read the same way as TradingUnit, so it is also None when missing or
            // null.
            MELSALIN.Model.JsonParseUtil.JsonParser<FSharpOption<int>> orderQtyParser =
                MELSALIN.Model.JsonParseUtil.atAs<FSharpOption<int>>("OrderQty", new OrderRefineUtil.NullableIntParserB(new OrderRefineUtil.IntValueReaderB()));
            FSharpOption<int> orderQty = MELSALIN.Model.JsonParseUtil.parse<FSharpOption<int>>(
                                    FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<FSharpOption<int>>, FSharpOption<int>>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<FSharpOption<int>>>(
                                        MELSALIN.Model.JsonParseUtil.op_LessBarGreater<FSharpOption<int>>(),
                                        orderQtyParser,
                                        (FSharpOption<int>)(null)),
                                    token);

            // Kept as a string because every display value travels in the result as a string pair.
            System.String orderUnitQty;
            // Both values must be present to compute a unit count. If either is missing the cell
            // shows an empty string rather than zero.
            if ((!(tradingUnit == null)) && (!(orderQty == null)))
            {
                // Integer division truncates. Example: 1500 / 100 gives 15, and 150 / 100 gives 1.
                // A TradingUnit of 0 throws DivideByZeroException, because nothing here checks for
                // it.
                int unitQty = orderQty.Value / tradingUnit.Value;
                // int.ToString without a format gives plain digits, and only a negative sign can
                // depend on the current culture. The string reaches the cell as computed, with no
                // grouping separators.
                orderUnitQty = unitQty.ToString();
            }
            else
            {
                orderUnitQty = "";
            }

            // Derivative, FX and CFD rows show no symbol code, only an empty string.
            System.String symbolForDisp = isDerivFxCfd ? "" : symbolCode;

            // Key names must match the bindings of the list cell. The pairs are produced in this
            // order: SymbolForDisp, IsValidFlickSetting, NoteVisible, AccountTypeOrCashMargin, its
            // visibility, then OrderUnitQty.
            return Microsoft.FSharp.Core.Operators.CreateSequence<System.Tuple<System.String, System.String>>(
                FSharpList<System.Tuple<System.String, System.String>>.Cons(new System.Tuple<System.String, System.String>("SymbolForDisp", symbolForDisp),
                FSharpList<System.Tuple<System.String, System.String>>.Cons(new System.Tuple<System.String, System.String>("IsValidFlickSetting", owner._settingMgr.UserSetting.QuickMenu.ToString()),
                FSharpList<System.Tuple<System.String, System.String>>.Cons(new System.Tuple<System.String, System.String>("NoteVisible", noteVisible.ToString()),
                FSharpList<System.Tuple<System.String, System.String>>.Cons(new System.Tuple<System.String, System.String>("AccountTypeOrCashMargin", code),
                FSharpList<System.Tuple<System.String, System.String>>.Cons(new System.Tuple<System.String, System.String>("AccountTypeOrCashMarginVisible", codeVisible.ToString()),
                FSharpList<System.Tuple<System.String, System.String>>.Cons(new System.Tuple<System.String, System.String>("OrderUnitQty", orderUnitQty),
                FSharpList<System.Tuple<System.String, System.String>>.Empty)))))));
        }

        /// <summary>
        /// Posts view messages on behalf of the refine search view model, so that model is the
        /// sender that GlobalDef.postVMsg sees.
        /// </summary>
        [Serializable]
        internal sealed class PostSearchViewMsgForwarder : FSharpFunc<ViewMessage, Unit>
        {
            /// <summary>
            /// sender is the view model passed to postVMsg with every message. The constructor sets
            /// it once, and nothing in this class changes it afterwards.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineSearchViewModel sender;

            [DebuggerNonUserCode]
            internal PostSearchViewMsgForwarder(OrderRefineSearchViewModel sender)
            {
                this.sender = sender;
            }

            /// <summary>
            /// vMsg is posted with the captured model as sender. The forwarder adds nothing to the
            /// message and does not inspect it.
            /// </summary>
            public override Unit Invoke(ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.OrderRefineSearchViewModel, MELSALIN.Model.ViewMessage>(sender, vMsg);
                // F# represents the unit value as a null reference. Returning null here and in the
                // other Unit-returning classes below is the normal unit result, not an error
                // signal.
                return null;
            }
        }

        /// <summary>
        /// Reads _symbolPickItems every time it is called, so the picker always sees the current
        /// list rather than a copy taken when this object was built.
        /// </summary>
        [Serializable]
        internal sealed class SymbolPickItemsGetter : FSharpFunc<Unit, FSharpList<Tuple<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineSearchViewModel @this;
            public override FSharpList<Tuple<string, string>> Invoke(Unit unitVar)
            {
                // Returns the list held in _symbolPickItems at this moment. An F# list cannot be
                // changed after creation, so a later replacement of the field is seen on the next
                // call, while a list already returned stays as it was.
                return this.@this._symbolPickItems;
            }
        }

        /// <summary>
        /// Constant function that always returns 0.
        /// </summary>
        [Serializable]
        internal sealed class ZeroIntProvider : FSharpFunc<Unit, int>
        {
            [DebuggerNonUserCode]
            internal ZeroIntProvider()
            {
            }
            public override int Invoke(Unit unitVar)
            {
                return 0;
            }
        }

        /// <summary>
        /// Wraps a picked set in a VMSelect message and hands it to postVMsg.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectForwarder : FSharpFunc<PickSet, Unit>
        {
            /// <summary>
            /// Any function from ViewMessage to Unit can be stored here. This class adds only the
            /// VMSelect wrapping and leaves the posting itself to that function.
            /// </summary>
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            [DebuggerNonUserCode]
            internal PickSetSelectForwarder(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }
            public override Unit Invoke(PickSet x)
            {
                // The Unit returned by the posting function is passed back unchanged.
                return postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// The picker item is a (label, symbol code) pair. Only the code, Item2, is passed to the
        /// setter, and the label is dropped.
        /// </summary>
        [Serializable]
        internal sealed class SymbolTupleSetter : FSharpFunc<Tuple<string, string>, Unit>
        {
            /// <summary>
            /// _setSymbol receives only the code string. The constructor sets it once.
            /// </summary>
            public FSharpFunc<string, Unit> _setSymbol;
            [DebuggerNonUserCode]
            internal SymbolTupleSetter(FSharpFunc<string, Unit> _setSymbol)
            {
                this._setSymbol = _setSymbol;
            }
            public override Unit Invoke(Tuple<string, string> x)
            {
                // x must not be null, because reading Item2 of a null tuple throws. An empty code
                // is passed on like any other code.
                return _setSymbol.Invoke(x.Item2);
            }
        }

        /// <summary>
        /// The subscriber and unsubscriber below work on the same Subject. Removing a handler only
        /// works when the same delegate instance that was added is passed in.
        /// </summary>
        [Serializable]
        internal sealed class SymbolChangedSubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> eventTarget;
            [DebuggerNonUserCode]
            internal SymbolChangedSubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, string>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, string>> eventDelegate)
            {
                // Adding and removing affect only the Subject stored in eventTarget. A handler
                // added through one Subject cannot be removed by an unsubscriber built on another
                // Subject.
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removing a delegate that was never added leaves the event unchanged.
        /// </summary>
        [Serializable]
        internal sealed class SymbolChangedUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> eventTarget;
            [DebuggerNonUserCode]
            internal SymbolChangedUnsubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, string>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, string>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback (sender, then args) to the two-argument delegate shape that
        /// FSharpHandler expects.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SymbolChangedHandlerInvoker
        {
            /// <summary>
            /// callback is curried: it takes the sender first and returns a function that takes the
            /// event args.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;
            public SymbolChangedHandlerInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback)
            {
                this.callback = callback;
            }
            /// <summary>
            /// The (object, args) signature matches the FSharpHandler delegate. That is why the
            /// factory wraps this method and not callback.
            /// </summary>
            internal void Invoke(object sender, Tuple<string, string> args)
            {
                // InvokeFast applies both arguments in one call when the callback supports it,
                // avoiding an intermediate closure.
                FSharpFunc<object, Tuple<string, string>>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Builds a new handler each time it is called. Keep the returned instance if the handler
        /// must be removed later.
        /// </summary>
        [Serializable]
        internal sealed class SymbolChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal SymbolChangedHandlerFactory()
            {
            }
            public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback)
            {
                // The delegate targets a new invoker on every call. Two calls with the same
                // callback therefore give delegates that are not equal, and removing one does not
                // remove the other.
                return new FSharpHandler<Tuple<string, string>>(new OrderRefineUtil.SymbolChangedHandlerInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Identity function: returns its argument unchanged, including null.
        /// </summary>
        [Serializable]
        internal sealed class StringPassThroughOne : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal StringPassThroughOne()
            {
            }
            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Applies the same VMSelect wrapping as PickSetSelectForwarder, held by a separate class
        /// with its own postVMsg field.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectRelay : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            [DebuggerNonUserCode]
            internal PickSetSelectRelay(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }
            public override Unit Invoke(PickSet x)
            {
                return postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Passes only the sort key from the (label, key) pair to the setter.
        /// </summary>
        [Serializable]
        internal sealed class SortKeyTupleSetter : FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>
        {
            /// <summary>
            /// _setSortItem receives only the sort key. The constructor sets it once.
            /// </summary>
            public FSharpFunc<OrderListParameter_SortKey, Unit> _setSortItem;
            [DebuggerNonUserCode]
            internal SortKeyTupleSetter(FSharpFunc<OrderListParameter_SortKey, Unit> _setSortItem)
            {
                this._setSortItem = _setSortItem;
            }
            public override Unit Invoke(Tuple<string, OrderListParameter_SortKey> x)
            {
                return _setSortItem.Invoke(x.Item2);
            }
        }

        /// <summary>
        /// Adds handlers to the sort-key Subject in eventTarget. SortKeyUnsubscriber removes them,
        /// and it needs the same delegate instance to do so.
        /// </summary>
        [Serializable]
        internal sealed class SortKeySubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortKey>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortKey>> eventTarget;
            [DebuggerNonUserCode]
            internal SortKeySubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a sort-key handler from the Subject in eventTarget. As with the symbol picker, a
        /// delegate that was never added leaves the event as it was.
        /// </summary>
        [Serializable]
        internal sealed class SortKeyUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortKey>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortKey>> eventTarget;
            [DebuggerNonUserCode]
            internal SortKeyUnsubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same adapter as SymbolChangedHandlerInvoker, for sort-key picker events.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SortKeyHandlerInvoker
        {
            /// <summary>
            /// The curried sort-key callback, which Invoke applies to sender and args together.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>> callback;
            public SortKeyHandlerInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, Tuple<string, OrderListParameter_SortKey> args)
            {
                FSharpFunc<object, Tuple<string, OrderListParameter_SortKey>>
                   .InvokeFast<Unit>(callback,
                    sender,
                    args);
            }
        }

        /// <summary>
        /// Builds a new FSharpHandler over a new SortKeyHandlerInvoker on every call. Keep the
        /// returned delegate if it must be unsubscribed later.
        /// </summary>
        [Serializable]
        internal sealed class SortKeyHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>>, FSharpHandler<Tuple<string, OrderListParameter_SortKey>>>
        {
            [DebuggerNonUserCode]
            internal SortKeyHandlerFactory()
            {
            }
            public override FSharpHandler<Tuple<string, OrderListParameter_SortKey>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, OrderListParameter_SortKey>>(new OrderRefineUtil.SortKeyHandlerInvoker(callback)
                                                                                   .Invoke);
            }
        }

        /// <summary>
        /// Identity on strings, like StringPassThroughOne: it returns its argument unchanged,
        /// including null.
        /// </summary>
        [Serializable]
        internal sealed class StringPassThroughTwo : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal StringPassThroughTwo()
            {
            }
            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Another VMSelect wrapper, with the same behaviour as PickSetSelectForwarder and
        /// PickSetSelectRelay.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectNotifier : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            [DebuggerNonUserCode]
            internal PickSetSelectNotifier(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }
            public override Unit Invoke(PickSet x)
            {
                return postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Passes only the sort order from the (label, order) pair to the setter.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderTupleSetter : FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>
        {
            /// <summary>
            /// _setSortOrder receives only the sort order. The label in Item1 never reaches it.
            /// </summary>
            public FSharpFunc<OrderListParameter_SortOrder, Unit> _setSortOrder;
            [DebuggerNonUserCode]
            internal SortOrderTupleSetter(FSharpFunc<OrderListParameter_SortOrder, Unit> _setSortOrder)
            {
                this._setSortOrder = _setSortOrder;
            }
            public override Unit Invoke(Tuple<string, OrderListParameter_SortOrder> x)
            {
                return _setSortOrder.Invoke(x.Item2);
            }
        }

        /// <summary>
        /// Adds handlers to the sort-order Subject. Pair each call with SortOrderUnsubscriber,
        /// passing the same delegate.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderSubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortOrder>> eventTarget;
            [DebuggerNonUserCode]
            internal SortOrderSubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a sort-order handler from eventTarget. Only the delegate instance that was added
        /// is removed.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortOrder>> eventTarget;
            [DebuggerNonUserCode]
            internal SortOrderUnsubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The same curried-callback adapter as SortKeyHandlerInvoker, for sort-order picker
        /// events.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SortOrderHandlerInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>> callback;
            public SortOrderHandlerInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, Tuple<string, OrderListParameter_SortOrder> args)
            {
                FSharpFunc<object, Tuple<string, OrderListParameter_SortOrder>>
                   .InvokeFast<Unit>(callback,
                    sender,
                    args);
            }
        }

        /// <summary>
        /// Builds a new sort-order handler on each call. Two handlers built from the same callback
        /// are distinct delegates.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>>, FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>>
        {
            [DebuggerNonUserCode]
            internal SortOrderHandlerFactory()
            {
            }
            public override FSharpHandler<Tuple<string, OrderListParameter_SortOrder>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>(new OrderRefineUtil.SortOrderHandlerInvoker(callback)
                                                                                     .Invoke);
            }
        }

        /// <summary>
        /// Keeps the sort key and sort order consistent: either both are "none" or both are set.
        /// The key is stored first, then the order picker is adjusted if it does not match.
        /// </summary>
        [Serializable]
        internal sealed class SortKeySelectionHandler : FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineSearchViewModel @this;
            public FSharpFunc<OrderListParameter_SortKey, Unit> _setSortItem;
            public override Unit Invoke(Tuple<string, OrderListParameter_SortKey> v)
            {
                // The key is stored before _sortOrder is read and before the order picker is
                // touched. So the sort-order handler, which runs inside that picker assignment,
                // reads the new key rather than the old one.
                _setSortItem.Invoke(v.Item2);
                // Worked case: the stored pair is (Symbol, Asc) and the user picks key None. The
                // key is stored as None and the None branch runs. The order is Asc, so the order
                // picker is set to its none pair. The order handler then finds the key already
                // None and returns.
                switch (v.Item2)
                {
                    // Clearing the key also clears the order, unless the order is already none.
                    // The label shown is the "no selection" string.
                    case OrderListParameter_SortKey.None:
                        {
                            // _sortOrder is an F# ref cell read through contents. Its value
                            // decides whether the order picker needs to change.
                            switch (this.@this._sortOrder.contents)
                            {
                                case OrderListParameter_SortOrder.None:
                                    {
                                        // Both key and order are already none, so the pair is
                                        // consistent and nothing is changed or posted.
                                        return null;
                                    }

                                default:
                                    {
                                        // Setting the picker Value raises its change event, so the
                                        // sort-order handler also runs. That handler sees a key
                                        // that is already none and makes no further change, so the
                                        // two handlers do not loop.
                                        this.@this._sortOrderPickSub.Value = new Tuple<string, OrderListParameter_SortOrder>("指定なし",
                                           OrderListParameter_SortOrder.None);

                                        return null;
                                    }
                            }
                        }

                    // Every key other than None takes this branch, Symbol included.
                    default:
                        {
                            // Choosing a key while the order is none defaults the order to
                            // ascending, leaving an order the user already chose untouched.
                            switch (this.@this._sortOrder.contents)
                            {
                                // Worked case: the pair is (None, None) and the user picks key
                                // Symbol. The key is stored and the default branch runs. The order
                                // is None, so the order picker is set to its ascending pair. The
                                // order handler stores Asc, finds key Symbol and returns.
                                case OrderListParameter_SortOrder.None:
                                    {
                                        // This raises the sort-order handler in turn. It finds a
                                        // key already set and stops there.
                                        this.@this._sortOrderPickSub.Value = new Tuple<string, OrderListParameter_SortOrder>("昇順",
                                           OrderListParameter_SortOrder.Asc);

                                        return null;
                                    }

                                default:
                                    {
                                        return null;
                                    }
                            }
                        }
                }
            }
        }

        /// <summary>
        /// A second subscriber class for the sort-key Subject. It adds delegates in the same way as
        /// SortKeySubscriber.
        /// </summary>
        [Serializable]
        internal sealed class SortKeyChangedSubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortKey>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortKey>> eventTarget;
            [DebuggerNonUserCode]
            internal SortKeyChangedSubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes handlers from the sort-key Subject, mirroring SortKeyChangedSubscriber. Pass the
        /// delegate that was added.
        /// </summary>
        [Serializable]
        internal sealed class SortKeyChangedUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortKey>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortKey>> eventTarget;
            [DebuggerNonUserCode]
            internal SortKeyChangedUnsubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortKey>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The same curried-callback adapter as SortKeyHandlerInvoker.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SortKeyChangedInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>> callback;
            public SortKeyChangedInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, Tuple<string, OrderListParameter_SortKey> args)
            {
                FSharpFunc<object, Tuple<string, OrderListParameter_SortKey>>
                   .InvokeFast<Unit>(callback,
                    sender,
                    args);
            }
        }

        /// <summary>
        /// Returns a new sort-key handler over SortKeyChangedInvoker on each call.
        /// </summary>
        [Serializable]
        internal sealed class SortKeyChangedFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>>, FSharpHandler<Tuple<string, OrderListParameter_SortKey>>>
        {
            [DebuggerNonUserCode]
            internal SortKeyChangedFactory()
            {
            }
            public override FSharpHandler<Tuple<string, OrderListParameter_SortKey>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortKey>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, OrderListParameter_SortKey>>(new OrderRefineUtil.SortKeyChangedInvoker(callback)
                                                                                   .Invoke);
            }
        }

        /// <summary>
        /// Mirror of SortKeySelectionHandler: the order is stored first, then the key picker is
        /// adjusted so both are none or both are set.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderSelectionHandler : FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineSearchViewModel @this;
            public FSharpFunc<OrderListParameter_SortOrder, Unit> _setSortOrder;
            public override Unit Invoke(Tuple<string, OrderListParameter_SortOrder> v)
            {
                // The order is stored first, so the key handler that the picker assignment below
                // triggers reads the new order.
                _setSortOrder.Invoke(v.Item2);
                // Worked case: the pair is (None, None) and the user picks Asc. The order is
                // stored and the default branch runs. The key is None, so the key picker is set to
                // the symbol-code pair. SortKeySelectionHandler then stores Symbol, finds the
                // order Asc and returns.
                switch (v.Item2)
                {
                    case OrderListParameter_SortOrder.None:
                        {
                            // Clearing the order also clears the key, unless the key is already
                            // none.
                            switch (this.@this._sortItem.contents)
                            {
                                case OrderListParameter_SortKey.None:
                                    {
                                        return null;
                                    }

                                default:
                                    {
                                        // This assignment runs SortKeySelectionHandler, which
                                        // stores None, sees the order already None and returns.
                                        // The two handlers stop after one round.
                                        this.@this._sortItemPickBtnSub.Value = new Tuple<string, OrderListParameter_SortKey>("指定なし",
                                           OrderListParameter_SortKey.None);
                                        return null;
                                    }
                            }
                        }

                    default:
                        {
                            // Choosing an order while no key is set defaults the key to the
                            // symbol-code item. The label string and the Symbol value must stay
                            // paired.
                            switch (this.@this._sortItem.contents)
                            {
                                case OrderListParameter_SortKey.None:
                                    {
                                        // The key handler that this assignment triggers finds the
                                        // order already set and leaves it alone.
                                        this.@this._sortItemPickBtnSub.Value = new Tuple<string, OrderListParameter_SortKey>("銘柄コード",
                                           OrderListParameter_SortKey.Symbol);
                                        return null;
                                    }

                                default:
                                    {
                                        // A set key with a set order is already a valid pair, so
                                        // the key the user chose is kept.
                                        return null;
                                    }
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Adds handlers to the sort-order Subject, like SortOrderSubscriber.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderChangedSubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortOrder>> eventTarget;
            [DebuggerNonUserCode]
            internal SortOrderChangedSubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from the sort-order Subject. Pass the delegate instance that was
        /// added.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderChangedUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, OrderListParameter_SortOrder>> eventTarget;
            [DebuggerNonUserCode]
            internal SortOrderChangedUnsubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.OrderListParameter_SortOrder>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// A curried-callback adapter for sort-order events, with the same shape as
        /// SortOrderHandlerInvoker.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SortOrderChangedInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>> callback;
            public SortOrderChangedInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, Tuple<string, OrderListParameter_SortOrder> args)
            {
                FSharpFunc<object, Tuple<string, OrderListParameter_SortOrder>>
                   .InvokeFast<Unit>(callback,
                    sender,
                    args);
            }
        }

        /// <summary>
        /// Builds a new sort-order handler over SortOrderChangedInvoker on each call.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderChangedFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>>, FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>>
        {
            [DebuggerNonUserCode]
            internal SortOrderChangedFactory()
            {
            }
            public override FSharpHandler<Tuple<string, OrderListParameter_SortOrder>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, OrderListParameter_SortOrder>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, OrderListParameter_SortOrder>>(new OrderRefineUtil.SortOrderChangedInvoker(callback)
                                                                                     .Invoke);
            }
        }

        /// <summary>
        /// A third identity function on strings. It returns its argument unchanged, including null.
        /// </summary>
        [Serializable]
        internal sealed class StringPassThroughThree : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal StringPassThroughThree()
            {
            }
            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Another VMSelect wrapper, with the same behaviour as the other PickSet classes above.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectPublisher : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            [DebuggerNonUserCode]
            internal PickSetSelectPublisher(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }
            public override Unit Invoke(PickSet x)
            {
                return postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Passes only the account type from the (label, type) pair to the setter.
        /// </summary>
        [Serializable]
        internal sealed class AccTypeTupleSetter : FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>
        {
            /// <summary>
            /// _setAccType receives only the account type from the picked pair. The label is
            /// dropped.
            /// </summary>
            public FSharpFunc<BaseDef.AccountType, Unit> _setAccType;
            [DebuggerNonUserCode]
            internal AccTypeTupleSetter(FSharpFunc<BaseDef.AccountType, Unit> _setAccType)
            {
                this._setAccType = _setAccType;
            }
            public override Unit Invoke(Tuple<string, BaseDef.AccountType> x)
            {
                return _setAccType.Invoke(x.Item2);
            }
        }

        /// <summary>
        /// Adds handlers to the account-type Subject held in eventTarget.
        /// </summary>
        [Serializable]
        internal sealed class AccTypeSubscriber : FSharpFunc<FSharpHandler<Tuple<string, BaseDef.AccountType>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, BaseDef.AccountType>> eventTarget;
            [DebuggerNonUserCode]
            internal AccTypeSubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.BaseDef.AccountType>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.BaseDef.AccountType>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes an account-type handler. Only the delegate instance that was added is removed.
        /// </summary>
        [Serializable]
        internal sealed class AccTypeUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, BaseDef.AccountType>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, BaseDef.AccountType>> eventTarget;
            [DebuggerNonUserCode]
            internal AccTypeUnsubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, MELSALIN.Model.BaseDef.AccountType>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<System.Tuple<string, MELSALIN.Model.BaseDef.AccountType>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The curried-callback adapter for account-type picker events. It applies sender and args
        /// in one call.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class AccTypeHandlerInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>> callback;
            public AccTypeHandlerInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, Tuple<string, BaseDef.AccountType> args)
            {
                FSharpFunc<object, Tuple<string, BaseDef.AccountType>>
                   .InvokeFast<Unit>(callback,
                    sender,
                    args);
            }
        }

        /// <summary>
        /// Builds a new account-type handler on each call. Keep the returned delegate if it must be
        /// removed later.
        /// </summary>
        [Serializable]
        internal sealed class AccTypeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>>, FSharpHandler<Tuple<string, BaseDef.AccountType>>>
        {
            [DebuggerNonUserCode]
            internal AccTypeHandlerFactory()
            {
            }
            public override FSharpHandler<Tuple<string, BaseDef.AccountType>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, BaseDef.AccountType>>(new OrderRefineUtil.AccTypeHandlerInvoker(callback)
                                                                   .Invoke);
            }
        }

        /// <summary>
        /// Runs when the user confirms the refine screen. It closes the overlay, raises the result
        /// event so the list refreshes, then stores the picker state. The stored state is what
        /// RefineSearchStateRestorer brings back on cancel.
        /// </summary>
        [Serializable]
        internal sealed class RefineSearchOverwrapCloser : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineSearchViewModel @this;
            /// <summary>
            /// selfRef is read when Invoke runs, not when this object is built. The cell may
            /// therefore be filled in after construction, as long as that happens before the first
            /// confirm.
            /// </summary>
            public FSharpRef<OrderRefineSearchViewModel> selfRef;
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            /// <summary>
            /// The command parameter is ignored. The same steps run for any argument.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                // The close is posted first. The result event and storeState then run later in
                // this same call.
                postVMsg.Invoke(MELSALIN.Model.ViewMessage.VMCloseOverwrapFromContent);
                // CheckThis throws if selfRef still holds null, meaning the view model has not
                // finished construction.
                LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.OrderRefineSearchViewModel>(selfRef.contents)
                   .OnOrderRefineExecuteResultEvt();
                // storeState runs after the event. If raising the event throws, the new picks are
                // not stored, and a later cancel brings back the previous state.
                this.@this.storeState();
                return null;
            }
        }

        /// <summary>
        /// Runs when the user cancels. It closes the overlay and restores the last stored state, so
        /// any picks made since the last confirm are dropped.
        /// </summary>
        [Serializable]
        internal sealed class RefineSearchStateRestorer : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineSearchViewModel @this;
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            public override Unit Invoke(object parameter)
            {
                postVMsg.Invoke(MELSALIN.Model.ViewMessage.VMCloseOverwrapFromContent);
                // Unlike the confirm action, this path does not raise the result event itself.
                this.@this.restoreState();
                return null;
            }
        }

        /// <summary>
        /// Resets every picker to its "no selection" label and value, and clears the three check
        /// boxes. It does not store the state or raise the result event; that only happens on
        /// confirm.
        /// </summary>
        [Serializable]
        internal sealed class RefineSearchResetAction : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineSearchViewModel @this;
            public override Unit Invoke(object parameter)
            {
                // An empty symbol code stands for "no symbol filter". It matches the label pair
                // that the symbol picker uses.
                this.@this._symbolPickBtnSub.Value = new Tuple<string, string>("指定なし",
                   string.Empty);

                // Order is reset before key, and both end as none. Each setter raises the pairing
                // handlers above, which find the pair already consistent.
                this.@this._sortOrderPickSub.Value = new Tuple<string, OrderListParameter_SortOrder>("指定なし",
                   OrderListParameter_SortOrder.None);

                // Example: starting from (Symbol, Asc), the order assignment above makes the order
                // handler clear the key picker as well. This line then sets a key that is already
                // none, and its handler returns at once without applying a default ascending
                // order.
                this.@this._sortItemPickBtnSub.Value = new Tuple<string, OrderListParameter_SortKey>("指定なし",
                   OrderListParameter_SortKey.None);

                // The account-type picker is reset with the same label string that the other
                // pickers use.
                this.@this._accTypePickSub.Value = new Tuple<string, BaseDef.AccountType>("指定なし",
                   BaseDef.AccountType.None);

                // The three check boxes are set after the pickers. None of the picker handlers
                // above reads them.
                this.@this._orderChk.Value = false;
                this.@this._executionChk.Value = false;
                this.@this._expireChk.Value = false;
                return null;
            }
        }

        /// <summary>
        /// Converts an OrderSymbol into a picker item. Invoke describes the item layout.
        /// </summary>
        [Serializable]
        internal sealed class OrderSymbolToTuple : FSharpFunc<OrderSymbol, Tuple<string, string>>
        {
            [DebuggerNonUserCode]
            internal OrderSymbolToTuple()
            {
            }
            /// <summary>
            /// Picker items are (display name, code), with the name first, matching what
            /// SymbolTupleSetter expects.
            /// </summary>
            public override Tuple<string, string> Invoke(OrderSymbol v)
            {
                return new Tuple<string, string>(v.symbolName,
                   v.symbol);
            }
        }

        /// <summary>
        /// Projects an OrderSymbol to its code, the same value that OrderSymbolToTuple puts in
        /// Item2.
        /// </summary>
        [Serializable]
        internal sealed class OrderSymbolToCode : FSharpFunc<OrderSymbol, string>
        {
            [DebuggerNonUserCode]
            internal OrderSymbolToCode()
            {
            }
            public override string Invoke(OrderSymbol v)
            {
                return v.symbol;
            }
        }

        /// <summary>
        /// The same forwarding as PostSearchViewMsgForwarder, with the order select menu model as
        /// the sender.
        /// </summary>
        [Serializable]
        internal sealed class OrderSelectMenuVMsgForwarder : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel sender;
            [DebuggerNonUserCode]
            internal OrderSelectMenuVMsgForwarder(OrderSelectMenuViewModel sender)
            {
                this.sender = sender;
            }
            public override Unit Invoke(ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.OrderSelectMenuViewModel, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Opens the order detail screen for the selected row. It reads the key values of the row,
        /// picks the FX/CFD detail view for those commodities, then closes the overlay and pushes
        /// the detail screen.
        /// </summary>
        [Serializable]
        internal sealed class OrderSelectMenuOpenDetail : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;
            /// <summary>
            /// The parameter is ignored. Every value comes from the selected row or from fields of
            /// the menu model.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                // int.Parse uses the current culture and throws on a missing or non-numeric
                // Commodity value.
                int commodity = int.Parse(this.@this.kvOwner.KeyValues["Commodity"]);
                System.String symbol = this.@this.kvOwner.KeyValues["Symbol"];
                System.String exchange = this.@this.kvOwner.KeyValues["Exchange"];
                // Symbol, Exchange and ID are passed on as read, with no check for empty strings.
                System.String id = this.@this.kvOwner.KeyValues["ID"];

                // detailVM has the base type, so either detail model can be pushed through the
                // same message.
                OrderDetailViewModelBase detailVM;
                // The switch reads the commodity field of the menu model, while the detail view
                // receives the parsed Commodity key value. Both come from the same selection.
                switch (this.@this.commodity)
                {
                    // Tfx and CFD share one case, so both use the FX/CFD detail model. Example: a
                    // menu model whose commodity is CFD builds FXCFDOrderDetailVM, while Sinyou or
                    // any other value builds OrderDetailViewModel.
                    case BaseDef.Commodity.Tfx:
                    case BaseDef.Commodity.CFD:
                        {
                            // secT and cashMargin are cast to int. Both constructors take the same
                            // six arguments in the same order, so switching models needs no
                            // argument changes.
                            detailVM = new FXCFDOrderDetailVM(commodity, symbol, exchange, id, (int)this.@this.secT, (int)this.@this.cashMargin);
                            break;
                        }

                    default:
                        {
                            detailVM = new OrderDetailViewModel(commodity, symbol, exchange, id, (int)this.@this.secT, (int)this.@this.cashMargin);
                            break;
                        }
                }
                // The detail screen is pushed only after the overlay closes, so it does not open
                // underneath the menu.
                return this.@this.postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsNavPush(detailVM)));
            }
        }

        /// <summary>
        /// Opens the symbol detail screen for the row, with no extra option (None), after closing
        /// the overlay.
        /// </summary>
        [Serializable]
        internal sealed class OrderSelectMenuOpenSymbolDetail : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;
            /// <summary>
            /// ex is the exchange for the symbol detail. It comes from this object's field, not
            /// from the row's Exchange key, whereas Symbol and SymbolName are read from the row.
            /// </summary>
            public BaseDef.ExchangeCode ex;
            public override Unit Invoke(object parameter)
            {
                // getSymbolDetailVM is called when the command runs, so the detail model is built
                // from the row values at that moment.
                return this.@this.postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(
                                         ViewMessage.NewVMShowAsNavPush(
                                            navUtil.getSymbolDetailVM.Invoke(this.@this.secT,
                                               this.@this.kvOwner.KeyValues["Symbol"],
                                               this.ex,
                                               this.@this.kvOwner.KeyValues["SymbolName"],
                                               FSharpOption<string>.None))));
            }
        }

        [Serializable]
        internal sealed class OrderSelectMenuCloseOverwrap : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;
            /// <summary>
            /// The parameter is ignored. Only the overlay close is posted, and no screen is opened.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                return this.@this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// The three wrappers below adapt parameterless command methods of the menu model to F#
        /// functions.
        /// </summary>
        [Serializable]
        internal sealed class CorrectCommandInvoker : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;
            public override Unit Invoke(Unit unitVar)
            {
                // An exception from the command method passes straight to the caller. null is
                // returned only after the method completes.
                this.@this._correctCommandExecute();
                return null;
            }
        }

        [Serializable]
        internal sealed class CancelCommandInvoker : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;
            public override Unit Invoke(Unit unitVar)
            {
                // The same wrapper shape, for the cancel command method.
                this.@this._cancelCommandExecute();
                return null;
            }
        }

        [Serializable]
        internal sealed class ToBulletCancelInvoker : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;
            public override Unit Invoke(Unit unitVar)
            {
                // The same wrapper shape, for _toBulletCancel.
                this.@this._toBulletCancel();
                return null;
            }
        }

        /// <summary>
        /// Posts the view message produced by the cancel panel, wrapped so the overlay closes
        /// first, and finishes with an empty async.
        /// </summary>
        [Serializable]
        internal sealed class OverwrapThenViewMsgBinder : FSharpFunc<ViewMessage, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;

            internal OverwrapThenViewMsgBinder(OrderSelectMenuViewModel @this)
            {
                this.@this = @this;
            }
            public override FSharpAsync<Unit> Invoke(ViewMessage vMsg)
            {
                // The wrapping makes the overlay close first, with vMsg following, the same order
                // the other menu actions use.
                this.@this.postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(vMsg));
                // The posting above has already happened by the time the returned async exists.
                // Zero only completes that async with unit.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Async bind step: runs computation, then passes its ViewMessage to binder, all within the
        /// given activation context.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// computation produces the ViewMessage. binder receives that message and returns the
            /// async that posts it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<ViewMessage> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal AsyncBindActivation(FSharpAsync<MELSALIN.Model.ViewMessage> computation, FSharpFunc<MELSALIN.Model.ViewMessage, FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn
               Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind runs computation in ctxt and then calls binder with its ViewMessage. If
                // computation fails or is cancelled, binder is not called and nothing is posted.
                return AsyncPrimitives.Bind<Unit, ViewMessage>(ctxt,
                   computation,
                   binder);
            }
        }

        /// <summary>
        /// Builds, without starting it, an async that fetches the cancel panel message for the
        /// current order, then posts it after closing the overlay. The order ID is read from the
        /// row key values when this runs, not when the async later executes.
        /// </summary>
        [Serializable]
        internal sealed class CancelPanelAsyncBuilder : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderSelectMenuViewModel @this;

            internal CancelPanelAsyncBuilder(OrderSelectMenuViewModel @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// The unit argument is ignored. Every call builds a new async with a new binder.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The commodity, code, name, secT, cash margin and row ID are read now and
                // captured in computation.
                FSharpAsync<MELSALIN.Model.ViewMessage> computation = MELSALIN.Model.OrderUtil.cancelPanelVMVMsg(
                                                                     this.@this.commodity,
                                                                     this.@this.sCode,
                                                                     this.@this.sName,
                                                                     this.@this.secT,
                                                                     this.@this.cashMargin,
                                                                     this.@this.kvOwner.KeyValues["ID"]);

                // A new binder is made on each call, holding the same menu model that this builder
                // holds.
                FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder = new OrderRefineUtil.OverwrapThenViewMsgBinder(this.@this);

                // computation and binder run again on each start of the returned async. So each
                // start that succeeds posts its message once.
                return AsyncPrimitives.MakeAsync<Unit>(new OrderRefineUtil.AsyncBindActivation(computation,
                                                           binder));
            }
        }

        /// <summary>
        /// The same forwarding as the other ViewMessage forwarders, with the order list model as
        /// sender.
        /// </summary>
        [Serializable]
        internal sealed class OrderListVMsgForwarder : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel sender;
            [DebuggerNonUserCode]
            internal OrderListVMsgForwarder(OrderListViewModel sender)
            {
                this.sender = sender;
            }
            public override Unit Invoke(ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.OrderListViewModel, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Formats a JSON value as a string. A JValue implements IFormattable and is written with
        /// the invariant culture, so numbers never pick up local separators. Other tokens use
        /// ToString, and null becomes an empty string.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterA : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterA()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                // Boxed as object so the IFormattable test applies to whatever JToken subtype
                // arrives.
                object boxed = value;
                if (boxed != null)
                {
                    // JValue implements IFormattable. JObject and JArray do not, so they fall
                    // through to ToString.
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        // Example: a JSON number 1.5 is written "1.5", even where the current
                        // culture uses a comma as the decimal separator.
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    // For a container token, ToString writes its JSON text, which Json.NET indents
                    // by default.
                    return boxed.ToString();
                }
                // A null token gives an empty string, so this formatter never returns null.
                return "";
            }
        }

        /// <summary>
        /// The same formatting as JTokenStringFormatterA. OrderSymbolParser uses it for SymbolName.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterB : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterB()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Final step of the OrderSymbol parser: combines the symbol captured earlier with the
        /// parsed name.
        /// </summary>
        [Serializable]
        internal sealed class OrderSymbolParserBuilder : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<OrderSymbol>>
        {
            /// <summary>
            /// symbol was read by the step before. It is kept here until SymbolName has been
            /// parsed.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerNonUserCode]
            internal OrderSymbolParserBuilder(string symbol)
            {
                this.symbol = symbol;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<OrderSymbol>
               Invoke(string symbolName)
            {
                // Return wraps the finished OrderSymbol as the parser result, pairing the captured
                // symbol with the name just read.
                return MELSALIN.Model.JsonParseUtil.jparser.Return<OrderSymbol>(new OrderSymbol(symbol,
                   symbolName));
            }
        }

        /// <summary>
        /// Reads SymbolName after Symbol. There is no fallback here, so a missing SymbolName makes
        /// the whole OrderSymbol parse fail.
        /// </summary>
        [Serializable]
        internal sealed class OrderSymbolParser : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<OrderSymbol>>
        {
            [DebuggerNonUserCode]
            internal OrderSymbolParser()
            {
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<OrderSymbol>
               Invoke(string symbol)
            {
                // Bind runs the SymbolName parser and hands its string to a new
                // OrderSymbolParserBuilder that holds symbol, so each record gets its own builder.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, OrderSymbol>(JsonParseUtil
                                                                                   .atAs<string>("SymbolName",
                                                                                      new OrderRefineUtil.JTokenStringFormatterB()),
                   new OrderRefineUtil.OrderSymbolParserBuilder(symbol));
            }
        }

        /// <summary>
        /// Wraps the parsed symbols in a search parameter whose first argument is 0.
        /// </summary>
        [Serializable]
        internal sealed class OrderRefineSearchParameterParser : FSharpFunc<OrderSymbol[], MELSALIN.Model.JsonParseUtil.JsonParser<OrderRefineSearchParameter>>
        {
            [DebuggerNonUserCode]
            internal OrderRefineSearchParameterParser()
            {
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<OrderRefineSearchParameter>
               Invoke(OrderSymbol[] symbols)
            {
                // The symbol array is passed as given. An empty array gives a parameter with no
                // symbols.
                return MELSALIN.Model.JsonParseUtil.jparser.Return<OrderRefineSearchParameter>(new OrderRefineSearchParameter(0,
                   symbols));
            }
        }

        /// <summary>
        /// The explicit JToken-to-int cast throws for non-numeric tokens and for a null value. JSON
        /// nulls must be filtered out before this is called, as nullOr does.
        /// </summary>
        [Serializable]
        internal sealed class JTokenIntConverterA : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
        {
            [DebuggerNonUserCode]
            internal JTokenIntConverterA()
            {
            }
            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// The same formatting. SymbolParser uses it for Symbol.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterC : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterC()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The same formatting. SymbolCodeParser uses it for SymbolCode.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterD : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterD()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The same formatting. ExchangeParser uses it for Exchange.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterE : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterE()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The same formatting. AccountTypeParser uses it for AccountType.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterF : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterF()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The same formatting. NoteParser uses it for Note.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterG : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterG()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The same formatting. CashMarginParser uses it for CashMargin.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringFormatterH : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringFormatterH()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Last link of the record parser chain. It assembles the seven-field tuple in the order
        /// commodity, symbol, symbol code, exchange, note, account type, cash margin.
        /// ParseRefineSearchFields reads Item5 to Item7 by that order, so the two must change
        /// together.
        /// </summary>
        [Serializable]
        internal sealed class CommodityTupleParserBuilder : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string, string, string, string>>>
        {
            /// <summary>
            /// Each field holds one value parsed earlier in the chain. None of them is changed
            /// before it goes into the tuple.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int commodity;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string exchange;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string accountType;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string note;
            [DebuggerNonUserCode]
            internal CommodityTupleParserBuilder(int commodity, string symbol, string symbolCode, string exchange, string accountType, string note)
            {
                this.commodity = commodity;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
                this.exchange = exchange;
                this.accountType = accountType;
                // note is the last constructor argument but becomes Item5, ahead of accountType.
                // The constructor follows parse order, while the tuple follows the order that
                // ParseRefineSearchFields reads.
                this.note = note;
            }
            /// <summary>
            /// Called by the Bind in CashMarginParser with the CashMargin string. This is the only
            /// step of the chain that reads no key.
            /// </summary>
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                                                     , string, string,
                                                                     string>> Invoke(string cashMargin)
            {
                // The cast to BaseDef.Commodity does no range check. An integer with no matching
                // member still produces a tuple, which ParseRefineSearchFields then treats as a
                // non-Sinyou row.
                return MELSALIN.Model.JsonParseUtil.jparser.Return<Tuple<BaseDef.Commodity, string, string, string
                   , string, string,
                   string>>(new Tuple<BaseDef.Commodity, string, string, string
                   , string, string, string>((BaseDef.Commodity)commodity,
                       symbol,
                       symbolCode,
                       exchange,
                       note,
                       accountType,
                       cashMargin));
            }
        }

        /// <summary>
        /// Reads CashMargin. It has no fallback, so a record without it fails to parse.
        /// </summary>
        [Serializable]
        internal sealed class CashMarginParser : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                          , string, string, string>>>
        {
            /// <summary>
            /// These fields carry the five values parsed before Note, waiting for the note and the
            /// cash margin to complete the tuple.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int commodity;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string exchange;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string accountType;
            [DebuggerNonUserCode]
            internal CashMarginParser(int commodity, string symbol, string symbolCode, string exchange, string accountType)
            {
                this.commodity = commodity;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
                this.exchange = exchange;
                this.accountType = accountType;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                                                     , string, string,
                                                                     string>> Invoke(string note)
            {
                // CashMargin is the last key read. Its string becomes the argument of
                // CommodityTupleParserBuilder.Invoke, together with the note captured here.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<BaseDef.Commodity, string, string, string
                   , string, string,
                   string>>(JsonParseUtil.atAs<string>("CashMargin",
                      new OrderRefineUtil.JTokenStringFormatterH()),
                         new OrderRefineUtil.CommodityTupleParserBuilder(commodity,
                            symbol,
                            symbolCode,
                            exchange,
                            accountType,
                            note));
            }
        }

        /// <summary>
        /// Reads Note with a fallback to an empty string, so a missing note does not fail the
        /// record.
        /// </summary>
        [Serializable]
        internal sealed class NoteParser : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                          , string, string, string>>>
        {
            /// <summary>
            /// Each stage of this chain stores exactly the values parsed so far, and every later
            /// stage has one more field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int commodity;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string exchange;
            [DebuggerNonUserCode]
            internal NoteParser(int commodity, string symbol, string symbolCode, string exchange)
            {
                this.commodity = commodity;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
                this.exchange = exchange;
            }
            /// <summary>
            /// accountType arrives from the Bind in AccountTypeParser. This step then reads Note.
            /// </summary>
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                                                     , string, string,
                                                                     string>> Invoke(string accountType)
            {
                // builder is the shared jparser instance, taken into a local only to build the
                // Bind call below.
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                // The Note parser is built here and then combined with the empty-string fallback
                // through the <|> operator.
                MELSALIN.Model.JsonParseUtil.JsonParser<string> noteParser = JsonParseUtil.atAs<string>("Note",
                      new OrderRefineUtil.JTokenStringFormatterG());
                // Example: a record without Note gives "", which IsNullOrWhiteSpace rejects, so
                // NoteVisible is False for that row.
                return builder.Bind<string, Tuple<BaseDef.Commodity, string, string, string
                   , string, string,
                   string>>(FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<string>, string>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<string>>(
                                MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), noteParser, ""),
                         new OrderRefineUtil.CashMarginParser(commodity,
                            symbol,
                            symbolCode,
                            exchange,
                            accountType));
            }
        }

        /// <summary>
        /// Reads AccountType. It has no fallback, so a record without it fails to parse.
        /// </summary>
        [Serializable]
        internal sealed class AccountTypeParser : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string, string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int commodity;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerNonUserCode]
            internal AccountTypeParser(int commodity, string symbol, string symbolCode)
            {
                this.commodity = commodity;
                this.symbol = symbol;
                this.symbolCode = symbolCode;
            }
            /// <summary>
            /// exchange arrives from the Bind in ExchangeParser. This step then reads AccountType.
            /// </summary>
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                                                     , string, string,
                                                                     string>> Invoke(string exchange)
            {
                // AccountType is read after Exchange. If it fails, the chain stops before Note and
                // CashMargin are read.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<BaseDef.Commodity, string, string, string
                   , string, string,
                   string>>(JsonParseUtil.atAs<string>("AccountType",
                      new OrderRefineUtil.JTokenStringFormatterF()),
                         new OrderRefineUtil.NoteParser(commodity,
                            symbol,
                            symbolCode,
                            exchange));
            }
        }

        /// <summary>
        /// Reads Exchange. It has no fallback, so a record without it fails to parse.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeParser : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                          , string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int commodity;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbol;
            [DebuggerNonUserCode]
            internal ExchangeParser(int commodity, string symbol)
            {
                this.commodity = commodity;
                this.symbol = symbol;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                                                     , string, string,
                                                                     string>> Invoke(string symbolCode)
            {
                // Exchange is read after SymbolCode and kept as a string. ParseRefineSearchFields
                // later skips it.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<BaseDef.Commodity, string, string, string
                   , string, string,
                   string>>(JsonParseUtil.atAs<string>("Exchange",
                      new OrderRefineUtil.JTokenStringFormatterE()),
                         new OrderRefineUtil.AccountTypeParser(commodity,
                            symbol,
                            symbolCode));
            }
        }

        /// <summary>
        /// Reads SymbolCode, falling back to the Symbol value already parsed when the key is
        /// absent. Example: a record with only Symbol gives the same string in both fields.
        /// </summary>
        [Serializable]
        internal sealed class SymbolCodeParser : FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                          , string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int commodity;
            [DebuggerNonUserCode]
            internal SymbolCodeParser(int commodity)
            {
                this.commodity = commodity;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                                                     , string, string,
                                                                     string>> Invoke(string symbol)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                MELSALIN.Model.JsonParseUtil.JsonParser<string> symbolCodeParser = JsonParseUtil.atAs<string>("SymbolCode",
                      new OrderRefineUtil.JTokenStringFormatterD());
                // The fallback is the symbol string itself, passed as the second argument of <|>.
                // It is used only when the SymbolCode parser does not succeed.
                return builder.Bind<string, Tuple<BaseDef.Commodity, string, string, string
                   , string, string,
                   string>>(FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<string>, string>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<string>>(
                                MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), symbolCodeParser, symbol),
                         new OrderRefineUtil.ExchangeParser(commodity,
                            symbol));
            }
        }

        /// <summary>
        /// First link after the commodity: reads Symbol, then continues with SymbolCode, Exchange,
        /// AccountType, Note and CashMargin in that order.
        /// </summary>
        [Serializable]
        internal sealed class SymbolParser : FSharpFunc<int, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                          , string, string, string>>>
        {
            [DebuggerNonUserCode]
            internal SymbolParser()
            {
            }
            /// <summary>
            /// Takes the commodity integer and reads Symbol first.
            /// </summary>
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string
                                                                     , string, string,
                                                                     string>> Invoke(int commodity)
            {
                // commodity stays an int through every stage. It is cast to the enum only in
                // CommodityTupleParserBuilder.
                return MELSALIN.Model.JsonParseUtil.jparser.Bind<string, Tuple<BaseDef.Commodity, string, string, string
                   , string, string,
                   string>>(JsonParseUtil.atAs<string>("Symbol",
                      new OrderRefineUtil.JTokenStringFormatterC()),
                         new OrderRefineUtil.SymbolCodeParser(commodity));
            }
        }

        /// <summary>
        /// Reacts to a commodity switch. Work runs only when the value really changes, so
        /// re-selecting the same commodity does not send another request.
        /// </summary>
        [Serializable]
        internal sealed class CommodityChangeHandler : FSharpFunc<BaseDef.Commodity, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;
            public override Unit Invoke(BaseDef.Commodity c)
            {
                // _curCmdy holds the commodity this handler saw last. Comparing it with c, not
                // with _commodity.Value, is what skips repeated selections.
                if (this.@this._curCmdy != c)
                {
                    // The old request string is cleared before the new commodity is written, so no
                    // stale filter is carried into the next request.
                    this.@this.clearRequestString();
                    // owner is only an alias, used to write _reqCommodity below.
                    OrderListViewModel owner = this.@this;
                    // The request uses the numeric value of the commodity, formatted with the
                    // invariant culture. Example: an enum value of 3 becomes "3".
                    int commodityValue = (int)this.@this._commodity.Value;
                    object boxed = commodityValue;
                    string reqCommodity;
                    if (boxed != null)
                    {
                        IFormattable formattable = boxed as IFormattable;
                        if (formattable != null)
                        {
                            reqCommodity = formattable.ToString(null, CultureInfo
                                                                    .InvariantCulture);
                        }
                        else
                        {
                            reqCommodity = boxed.ToString();
                        }
                    }
                    else
                    {
                        reqCommodity = "";
                    }
                    // _reqCommodity is written before updateRequestString runs, so the rebuilt
                    // request can include it.
                    owner._reqCommodity = reqCommodity;
                    // The old rows are cleared before the request, so results for the previous
                    // commodity never show with the new one.
                    this.@this.@this.contents.ResultList.Clear();
                    // Both setters receive false, which hides the nothing and message views for
                    // the new commodity.
                    this.@this.setNothingVisible.Invoke(false);
                    this.@this.setMessageVisible.Invoke(false);
                    this.@this
                       .setOpenAcVis();
                    // updateRequestString runs after clearRequestString and after the new
                    // _reqCommodity is set, so it rebuilds from an emptied request.
                    this.@this
                       .updateRequestString();
                    // The request is sent last, after the request string has been rebuilt for the
                    // new commodity.
                    this.@this
                       ._request();
                }
                // Recorded even when unchanged, so the next comparison always uses the latest
                // value.
                this.@this._curCmdy = c;
                return null;
            }
        }

        /// <summary>
        /// Adds handlers to the commodity Subject held in eventTarget.
        /// </summary>
        [Serializable]
        internal sealed class CommoditySubscriber : FSharpFunc<FSharpHandler<BaseDef.Commodity>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<BaseDef.Commodity> eventTarget;
            [DebuggerNonUserCode]
            internal CommoditySubscriber(MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.Commodity> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<MELSALIN.Model.BaseDef.Commodity> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a commodity handler. Only the delegate instance that was added is removed.
        /// </summary>
        [Serializable]
        internal sealed class CommodityUnsubscriber : FSharpFunc<FSharpHandler<BaseDef.Commodity>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<BaseDef.Commodity> eventTarget;
            [DebuggerNonUserCode]
            internal CommodityUnsubscriber(MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.Commodity> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<MELSALIN.Model.BaseDef.Commodity> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// The curried-callback adapter for commodity events. It applies sender and commodity in
        /// one call.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CommodityHandlerInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback;
            public CommodityHandlerInvoker(FSharpFunc<object, FSharpFunc<MELSALIN.Model.BaseDef.Commodity, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, BaseDef.Commodity args)
            {
                FSharpFunc<object, BaseDef.Commodity>.InvokeFast<Unit>(callback,
                    sender,
                    args);
            }
        }

        /// <summary>
        /// Builds a new commodity handler on each call. Keep the returned delegate if it must be
        /// removed later.
        /// </summary>
        [Serializable]
        internal sealed class CommodityHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>>, FSharpHandler<BaseDef.Commodity>>
        {
            [DebuggerNonUserCode]
            internal CommodityHandlerFactory()
            {
            }
            public override FSharpHandler<BaseDef.Commodity> Invoke(FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback)
            {
                return new FSharpHandler<BaseDef.Commodity>(new OrderRefineUtil.CommodityHandlerInvoker(callback)
                                                                          .Invoke);
            }
        }

        [Serializable]
        internal sealed class RefineExecuteResultForwarder : FSharpFunc<OrderRefineExecuteResultMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;
            public override Unit Invoke(OrderRefineExecuteResultMessage msg)
            {
                // The message is passed on unchanged. RefineExecuteResultRelay does the same, but
                // takes the model through a constructor.
                this.@this._evtRefineExecuteResult(msg);
                return null;
            }
        }

        /// <summary>
        /// Reacts to a login change. Commands can be used by any user except the open (not logged
        /// in) user. A user who is not an account user gets the loading state, visibility and rows
        /// reset.
        /// </summary>
        [Serializable]
        internal sealed class UserChangeHandler : FSharpFunc<User, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;
            public FSharpFunc<bool, Unit> setCanUse;
            public override Unit Invoke(User user)
            {
                FSharpFunc<bool, Unit> canUseSetter = setCanUse;
                User openUser = User.OpenUser;
                // object.Equals calls the User's own Equals after its null checks. So a user equal
                // to OpenUser disables commands even when it is not the same instance.
                canUseSetter.Invoke(!object.Equals((object)user,
                   openUser));
                // Example: switching to OpenUser sets canUse to false, then resets the loading
                // model, hides the views and clears the rows. Switching to an AccUser sets canUse
                // to true and keeps the rows as they are.
                if (!(user is User.AccUser))
                {
                    // The loading model is reset before the views are hidden and the rows cleared.
                    this.@this.@this.contents.LoadingVM.Init();
                    this.@this
                       .visibleClear();
                    this.@this.@this.contents.ResultList.Clear();
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Schedules f on the main thread and returns at once, without waiting for f to run.
        /// </summary>
        [Serializable]
        internal sealed class MainThreadInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal MainThreadInvoker()
            {
            }
            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                // The function is handed over as is. This class adds no wrapping and no error
                // handling.
                MELSALIN.Model.GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        /// <summary>
        /// Clears the request string and rebuilds it, so the rebuilt string holds no filters. Then
        /// it hides the status views and empties the list.
        /// </summary>
        [Serializable]
        internal sealed class OrderListClearAction : FSharpFunc<Unit, Unit>
        {
            public OrderListViewModel @this;

            internal OrderListClearAction(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                // clearRequestString runs first, so updateRequestString rebuilds from an empty
                // request. CommodityChangeHandler uses the same order.
                this.@this.clearRequestString();
                this.@this.updateRequestString();
                this.@this.visibleClear();
                // ResultList is read directly on the model here, while CommodityChangeHandler
                // reaches it through @this.contents.
                this.@this.ResultList.Clear();
                return null;
            }
        }

        /// <summary>
        /// Runs _refineViewShow on the list model. The command parameter is ignored.
        /// </summary>
        [Serializable]
        internal sealed class RefineViewShowAction : FSharpFunc<object, Unit>
        {
            public OrderListViewModel @this;

            internal RefineViewShowAction(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(object parameter)
            {
                this.@this._refineViewShow();
                return null;
            }
        }

        /// <summary>
        /// The same forwarding as RefineExecuteResultForwarder, with the model passed to the
        /// constructor.
        /// </summary>
        [Serializable]
        internal sealed class RefineExecuteResultRelay : FSharpFunc<OrderRefineExecuteResultMessage, Unit>
        {
            public OrderListViewModel @this;

            internal RefineExecuteResultRelay(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(OrderRefineExecuteResultMessage msg)
            {
                this.@this._evtRefineExecuteResult(msg);
                return null;
            }
        }

        [Serializable]
        internal sealed class ExRateOverwrapOpener : FSharpFunc<object, Unit>
        {
            public OrderListViewModel @this;

            internal ExRateOverwrapOpener(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(object parameter)
            {
                // A new ExRateVM and a new BottomOverwrapVM are created on every call, so each
                // opening gets fresh instances.
                return this.@this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(
                                         new ModelCommonUtil.ExRateVM(),
                                            new BottomOverwrapVM()));
            }
        }

        /// <summary>
        /// Fold step that builds a ticket string (security type, symbol, exchange) for one row and
        /// puts it in front of the values already collected.
        /// </summary>
        [Serializable]
        internal sealed class SymbolTicketAccumulator : OptimizedClosures.FSharpFunc<IEnumerable<string>, IKVOwner, IEnumerable<string>>
        {
            [DebuggerNonUserCode]
            internal SymbolTicketAccumulator()
            {
            }
            public override IEnumerable<string> Invoke(IEnumerable<string> acc
               , IKVOwner x)
            {
                // kvSecT reads the security type from the row, and sToEx turns the Exchange string
                // into an exchange code. The Ticket's ToString gives the string that is collected.
                FSharpList<string> ticket = FSharpList<string>.Cons(new BaseDef.Ticket(MELSALIN.Model.ModelCommonUtil.kvSecT(x),
                    x.KeyValues["Symbol"], MELSALIN.Model.ModelCommonUtil.sToEx(x.KeyValues["Exchange"])).ToString(), FSharpList<System.String>.Empty);
                // Append puts the new ticket ahead of acc. Example: after folding rows r1, r2 and
                // r3, the sequence reads t3, t2, t1.
                return SeqModule.Append<string>(ticket, acc);
            }
        }

        /// <summary>
        /// Keeps rows that are not structurally equal to the given owner; used to drop one row from
        /// a list.
        /// </summary>
        [Serializable]
        internal sealed class KVOwnerNotEqualFilter : FSharpFunc<IKVOwner, bool>
        {
            /// <summary>
            /// kvOwner is the row to drop. The constructor sets it once.
            /// </summary>
            public IKVOwner kvOwner;
            [DebuggerNonUserCode]
            internal KVOwnerNotEqualFilter(IKVOwner kvOwner)
            {
                this.kvOwner = kvOwner;
            }
            public override bool Invoke(IKVOwner x)
            {
                // GenericEqualityIntrinsic compares the owners with their Equals, so every row
                // equal to kvOwner is dropped, not only the first.
                return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<IKVOwner>(x, kvOwner);
            }
        }

        /// <summary>
        /// Flattens a whole record into key/value pairs with an empty prefix. The cast throws if
        /// the token is not a JSON object.
        /// </summary>
        [Serializable]
        internal sealed class JTokenLdfMapper : FSharpFunc<Newtonsoft.Json.Linq.JToken, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal JTokenLdfMapper()
            {
            }
            public override IEnumerable<Tuple<string, string>> Invoke(Newtonsoft.Json.Linq.JToken x)
            {
                return MELSALIN.Model.RestUtil.FlattenJson(false,
                   "",
                   (Newtonsoft.Json.Linq.JObject)x);
            }
        }

        /// <summary>
        /// Generic type function. Each specialization creates an invoker bound to the same list
        /// view model.
        /// </summary>
        [Serializable]
        internal sealed class OrderListViewModelSpecializer : FSharpTypeFunc
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;
            [DebuggerNonUserCode]
            public override object Specialize<T>()
            {
                // The specializer passes itself, and each invoker later reads the model through it
                // rather than through its own @this field.
                return new OrderRefineUtil.TupleParseInvoker<T>(this.@this,
                               this);
            }
        }

        [Serializable]
        internal sealed class TupleParseInvoker<TEntity>
           : FSharpFunc<Tuple<TEntity, Newtonsoft.Json.Linq.JToken>, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderRefineUtil.OrderListViewModelSpecializer specializer;

            internal TupleParseInvoker(OrderListViewModel @this, OrderListViewModelSpecializer specializer)
            {
                this.@this = @this;
                this.specializer = specializer;
            }
            public override IEnumerable<Tuple<string, string>>
               Invoke(Tuple<TEntity, Newtonsoft.Json.Linq.JToken> tupledArg)
            {
                OrderRefineUtil.OrderListViewModelSpecializer owner = specializer;

                // owner.@this and this.@this are set from the same model in Specialize, so either
                // gives the same result.
                return OrderRefineUtil.ParseRefineSearchFields<TEntity>(owner.@this, tupledArg);
            }
        }

        /// <summary>
        /// Drops the string key and parses the object as a record row.
        /// </summary>
        [Serializable]
        internal sealed class SymbolObjectTupleMapper
           : FSharpFunc<Tuple<string, Newtonsoft.Json.Linq.JObject>, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;

            internal SymbolObjectTupleMapper(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override IEnumerable<Tuple<string, string>>
               Invoke(Tuple<string, Newtonsoft.Json.Linq.JObject> tupledArg)
            {
                // secCode becomes the TEntity element of the tuple, which ParseRefineSearchFields
                // does not read.
                string secCode = tupledArg.Item1;

                Newtonsoft.Json.Linq.JObject y = tupledArg.Item2;

                // The JObject is passed as a JToken, its base type, so this mapper and
                // TupleParseInvoker share one parse path.
                return OrderRefineUtil.ParseRefineSearchFields<string>(this.@this, new Tuple<string, Newtonsoft.Json.Linq.JToken>(secCode, y));
            }
        }

        /// <summary>
        /// Same ticket format as SymbolTicketAccumulator, for a single row.
        /// </summary>
        [Serializable]
        internal sealed class KVOwnerTicketFormatter : FSharpFunc<KVOwner, string>
        {
            [DebuggerNonUserCode]
            internal KVOwnerTicketFormatter()
            {
            }
            public override string Invoke(KVOwner x)
            {
                return new BaseDef.Ticket(MELSALIN.Model.ModelCommonUtil.kvSecT(x),
                   x.KeyValues["Symbol"],
                   MELSALIN.Model.ModelCommonUtil.sToEx(x.KeyValues["Exchange"])).ToString();
            }
        }

        [Serializable]
        internal sealed class SafConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;

            internal SafConverter(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                // Hands the token to convSAF on the list model, discards any result and returns
                // unit.
                this.@this.convSAF(jt);
                return null;
            }
        }

        /// <summary>
        /// A function that ignores its unit argument and returns unit.
        /// </summary>
        [Serializable]
        internal sealed class UnitNoopFunc : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal UnitNoopFunc()
            {
            }
            public override Unit Invoke(Unit unitVar)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class IntValueReaderA : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
        {
            [DebuggerNonUserCode]
            internal IntValueReaderA()
            {
            }
            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                // The same explicit int cast as JTokenIntConverterA. NullableIntParserA keeps a
                // JSON null from reaching it.
                return (int)value;
            }
        }

        /// <summary>
        /// Wraps an int reader so that a JSON null gives None instead of reaching the reader.
        /// </summary>
        [Serializable]
        internal sealed class NullableIntParserA : FSharpFunc<Newtonsoft.Json.Linq.JToken, FSharpOption<int>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Newtonsoft.Json.Linq.JToken, int> reader;
            [DebuggerNonUserCode]
            internal NullableIntParserA(Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, int> reader)
            {
                this.reader = reader;
            }
            public override FSharpOption<int>
               Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                // Example: TradingUnit 100 gives Some 100, while a JSON null gives None without
                // calling reader.
                return JsonParseUtil.nullOr<int>(reader, jt);
            }
        }

        [Serializable]
        internal sealed class IntValueReaderB : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
        {
            [DebuggerNonUserCode]
            internal IntValueReaderB()
            {
            }
            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Pairs with IntValueReaderB for OrderQty in ParseRefineSearchFields, just as the A pair
        /// serves TradingUnit.
        /// </summary>
        [Serializable]
        internal sealed class NullableIntParserB : FSharpFunc<Newtonsoft.Json.Linq.JToken, FSharpOption<int>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Newtonsoft.Json.Linq.JToken, int> reader;
            [DebuggerNonUserCode]
            internal NullableIntParserB(Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, int> reader)
            {
                this.reader = reader;
            }
            public override FSharpOption<int>
               Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                return JsonParseUtil.nullOr<int>(reader, jt);
            }
        }

        /// <summary>
        /// Flattens the Symbol sub-object of a record rather than the record itself, unlike
        /// JTokenLdfMapper.
        /// </summary>
        [Serializable]
        internal sealed class SymbolLdfMapper
           : FSharpFunc<Newtonsoft.Json.Linq.JToken, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal SymbolLdfMapper()
            {
            }
            public override IEnumerable<Tuple<string, string>>
               Invoke(Newtonsoft.Json.Linq.JToken x)
            {
                // Flattens only the nested Symbol object. The cast throws if Symbol is present but
                // is not an object.
                return MELSALIN.Model.RestUtil.FlattenJson(false,
                   "",
                   (Newtonsoft.Json.Linq.JObject)x["Symbol"]);
            }
        }

        /// <summary>
        /// The steps below pass each curried string argument on to the next stage unchanged, one
        /// argument per step.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepA : FSharpFunc<string, string>
        {
            /// <summary>
            /// nextStage is the function left after the first argument. It takes the second
            /// argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepA(Microsoft.FSharp.Core.FSharpFunc<string, string> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override string Invoke(string arg)
            {
                // Applies the remaining stage to the last argument and returns its result
                // unchanged.
                return nextStage.Invoke(arg);
            }
        }

        /// <summary>
        /// Applies firstStage to the first string and wraps the function it returns in
        /// CurriedStringStepA. Together, B and A behave like firstStage taking two arguments.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepB : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepB(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = firstStage.Invoke(arg);
                // Example: calling this with "a", then calling the returned function with "b",
                // gives firstStage("a")("b").
                return new OrderRefineUtil.CurriedStringStepA(next);
            }
        }

        /// <summary>
        /// Hands each token to convF on the list model and returns unit.
        /// </summary>
        [Serializable]
        internal sealed class OrderListConvFMapper : FSharpFunc<Newtonsoft.Json.Linq.JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;

            internal OrderListConvFMapper(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Builds the quote request parameter from the collected tickets with duplicates removed,
        /// in first-seen order. Example: tickets a, b, a give "Ticket=a,b"; no tickets give
        /// "Ticket=".
        /// </summary>
        [Serializable]
        internal sealed class TicketListStringBuilder : FSharpFunc<Unit, string>
        {
            /// <summary>
            /// _qutQP is read each time Invoke runs, so tickets added since the last call are
            /// included.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;

            internal TicketListStringBuilder(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override string Invoke(Unit unitVar0)
            {
                // Distinct uses ordinary string equality, which is ordinal and case-sensitive, so
                // "a" and "A" both stay in the result.
                return "Ticket=" +
                          string.Join(",",
                             SeqModule.Distinct<string>(this.@this._qutQP));
            }
        }

        /// <summary>
        /// Hands each token to convpF on the list model and returns unit.
        /// </summary>
        [Serializable]
        internal sealed class OrderListConvPFMapper : FSharpFunc<Newtonsoft.Json.Linq.JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderListViewModel @this;

            internal OrderListConvPFMapper(OrderListViewModel @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convpF(jt);
                return null;
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepC : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepC(Microsoft.FSharp.Core.FSharpFunc<string, string> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override string Invoke(string arg)
            {
                return nextStage.Invoke(arg);
            }
        }

        /// <summary>
        /// D and C form the same two-argument wrapper as B and A.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepD : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepD(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = firstStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepC(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepE : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepE(Microsoft.FSharp.Core.FSharpFunc<string, string> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override string Invoke(string arg)
            {
                return nextStage.Invoke(arg);
            }
        }

        /// <summary>
        /// F and E form the same two-argument wrapper again.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepF : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepF(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = firstStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepE(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepG : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> fourthStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepG(Microsoft.FSharp.Core.FSharpFunc<string, string> fourthStage)
            {
                this.fourthStage = fourthStage;
            }
            public override string Invoke(string arg)
            {
                return fourthStage.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepH : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> thirdStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepH(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> thirdStage)
            {
                this.thirdStage = thirdStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = thirdStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepG(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepI : FSharpFunc<string, FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepI(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next
                   = nextStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepH(next);
            }
        }

        /// <summary>
        /// A four-argument chain: J takes the first string, then I, H and G each take one more.
        /// Example: J(a)(b)(c)(d) returns firstStage(a)(b)(c)(d).
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepJ : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepJ(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> next
                   = firstStage.Invoke(arg);
                // Each step keeps only the function left after its argument is applied. The
                // arguments themselves are not stored.
                return new OrderRefineUtil.CurriedStringStepI(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepK : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> fourthStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepK(Microsoft.FSharp.Core.FSharpFunc<string, string> fourthStage)
            {
                this.fourthStage = fourthStage;
            }
            public override string Invoke(string arg)
            {
                return fourthStage.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepL : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> thirdStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepL(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> thirdStage)
            {
                this.thirdStage = thirdStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = thirdStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepK(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepM : FSharpFunc<string, FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepM(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next
                   = nextStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepL(next);
            }
        }

        /// <summary>
        /// N, M, L and K repeat the four-argument chain of J through G.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepN : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepN(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> next
                   = firstStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepM(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepO : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> fourthStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepO(Microsoft.FSharp.Core.FSharpFunc<string, string> fourthStage)
            {
                this.fourthStage = fourthStage;
            }
            public override string Invoke(string arg)
            {
                return fourthStage.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepP : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> thirdStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepP(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> thirdStage)
            {
                this.thirdStage = thirdStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = thirdStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepO(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepQ : FSharpFunc<string, FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepQ(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next
                   = nextStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepP(next);
            }
        }

        /// <summary>
        /// R, Q, P and O form a third four-argument chain of the same shape.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepR : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepR(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> next
                   = firstStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepQ(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepS : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> thirdStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepS(Microsoft.FSharp.Core.FSharpFunc<string, string> thirdStage)
            {
                this.thirdStage = thirdStage;
            }
            public override string Invoke(string arg)
            {
                return thirdStage.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepT : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepT(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = nextStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepS(next);
            }
        }

        /// <summary>
        /// A three-argument chain: U takes the first string, then T and S take the next two.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepU : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepU(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next
                   = firstStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepT(next);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepV : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> thirdStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepV(Microsoft.FSharp.Core.FSharpFunc<string, string> thirdStage)
            {
                this.thirdStage = thirdStage;
            }
            public override string Invoke(string arg)
            {
                return thirdStage.Invoke(arg);
            }
        }

        [Serializable]
        internal sealed class CurriedStringStepW : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> nextStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepW(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> nextStage)
            {
                this.nextStage = nextStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, string>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, string> next
                   = nextStage.Invoke(arg);
                return new OrderRefineUtil.CurriedStringStepV(next);
            }
        }

        /// <summary>
        /// X, W and V form a second three-argument chain like U, T and S.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepX : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> firstStage;
            [DebuggerNonUserCode]
            internal CurriedStringStepX(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> firstStage)
            {
                this.firstStage = firstStage;
            }
            public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
               Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next
                   = firstStage.Invoke(arg);
                // A new wrapper is made for each first argument. Each wrapper holds only the
                // function it was given.
                return new OrderRefineUtil.CurriedStringStepW(next);
            }
        }
    }
}
