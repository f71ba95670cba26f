/*
 * Supplies the comparison, hashing and row-building logic behind position lists, plus the small F#
 * function objects that the position view models hand to events, pickers, menus and JSON parsers.
 * JSON parsing works as chains of JsonParseUtil Bind steps: each binder class reads one field,
 * copies every value read so far into the next binder's fields, and the last one Returns a tuple,
 * so the nesting order of the classes is the order the fields are read. Row builders turn parsed
 * values into key/value string pairs. Event helpers add and remove FSharpHandler delegates on
 * CommonUtil.Subject instances. Most closures keep their view model in a public @this field that
 * has to be assigned before Invoke runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using CommonType = MELSALIN.Model.CommonType;
using Items = MELSALIN.Model.Items;
using CommonUtil = MELSALIN.Common.CommonUtil;
using StringPair = System.Tuple<string, string>;
using SymbolParseResult = System.Tuple<MELSALIN.Model.BaseDef.Commodity, string, string, string, string, Microsoft.FSharp.Core.FSharpOption<int>, string>;
using QuoteParseResult = System.Tuple<MELSALIN.Model.BaseDef.Side, Microsoft.FSharp.Core.FSharpOption<decimal>, Microsoft.FSharp.Core.FSharpOption<decimal>, Microsoft.FSharp.Core.FSharpOption<decimal>>;

namespace Trading.Orders {

	internal static partial class PositionListHelpers {

		/// <summary>
		/// Collapses a pair of comparison outcomes into -1, 0 or 1, with less checked first. Every
		/// caller passes two conditions that cannot both hold, so the order of the checks never
		/// decides a result. Example: Sign(false, true) gives 1 and Sign(false, false) gives 0.
		/// </summary>
		static int Sign (bool less, bool greater) => less ? -1 : (greater ? 1 : 0);

		/// <summary>
		/// Folds one value into a running hash. The hash is shifted left by 6 and right by 2 (an
		/// arithmetic shift, so the sign bit is kept), both are added to the value and to a fixed
		/// constant, and unchecked lets the sum wrap instead of throwing on overflow. Example:
		/// Mix(0, 5) = -1640531527 + 5 + 0 + 0 = -1640531522.
		/// </summary>
		static int Mix (int hash, int value) => unchecked (-1640531527 + (value + ((hash << 6) + (hash >> 2))));

		/// <summary>
		/// A null token gives an empty string. Tokens that implement IFormattable, such as
		/// Newtonsoft JValue numbers and dates, are formatted with the invariant culture, so 1.5
		/// stays "1.5" under a locale that writes decimals with a comma. Any other token falls back
		/// to JToken.ToString.
		/// </summary>
		static string TokenToString (JToken value) {
			if (value is null)
				return "";
			if (value is IFormattable formattable)
				return formattable.ToString (null, CultureInfo.InvariantCulture);
			return value.ToString ();
		}

		/// <summary>
		/// Pairs a parser with a fallback value through JsonParseUtil's &lt;|&gt; operator. Callers
		/// in this class pass the value they want in place of the parsed one: null (an F# None), an
		/// empty string, "-", an empty array or an already-read symbol.
		/// </summary>
		static JsonParseUtil.JsonParser<T> OrDefault<T> (JsonParseUtil.JsonParser<T> parser, T fallback) =>
			FSharpFunc<JsonParseUtil.JsonParser<T>, T>.InvokeFast (JsonParseUtil.op_LessBarGreater<T> (), parser, fallback);

		/// <summary>
		/// Orders by sortItem, then sortOrder, then accountType, then side, and returns at the
		/// first field that differs. Each step goes through Sign, so the result is always -1, 0 or
		/// 1 rather than a raw difference that could overflow. The unit parameter is not read, and
		/// callers pass null.
		/// </summary>
		internal static int CompareSortKeys (RefineExecuteResultMessage self, RefineExecuteResultMessage obj, Unit unitVar) {
			var result = Sign (self.sortItem < obj.sortItem, self.sortItem > obj.sortItem);
			if (result != 0) return result;
			result = Sign (self.sortOrder < obj.sortOrder, self.sortOrder > obj.sortOrder);
			if (result != 0) return result;
			result = Sign (self.accountType < obj.accountType, self.accountType > obj.accountType);
			if (result != 0) return result;
			return Sign (self.side < obj.side, self.side > obj.side);
		}

		/// <summary>
		/// For each of marginSelected, futureSelected and optionSelected in turn, false sorts
		/// before true. After those it compares selectedSymbol ordinally, which is
		/// culture-independent, so "B" sorts before "a". Only when all of these tie does it fall
		/// through to CompareSortKeys. Example: self.marginSelected false and obj.marginSelected
		/// true gives Sign(true, false) = -1.
		/// </summary>
		internal static int CompareFlagsThenName (RefineExecuteResultMessage self, RefineExecuteResultMessage obj, Unit unitVar) {
			var result = Sign (!self.marginSelected && obj.marginSelected, self.marginSelected && !obj.marginSelected);
			if (result != 0) return result;
			result = Sign (!self.futureSelected && obj.futureSelected, self.futureSelected && !obj.futureSelected);
			if (result != 0) return result;
			result = Sign (!self.optionSelected && obj.optionSelected, self.optionSelected && !obj.optionSelected);
			if (result != 0) return result;
			result = string.CompareOrdinal (self.selectedSymbol, obj.selectedSymbol);
			if (result != 0) return result;
			return CompareSortKeys (self, obj, null);
		}

		/// <summary>
		/// Applies the same four-key ordering as CompareSortKeys and serves as the entry point that
		/// CompareFlagsThenNameCopy falls through to. A change to the sort keys has to be made in
		/// both methods, or the two comparison paths will order the same messages differently.
		/// </summary>
		internal static int CompareSortKeysCopy (RefineExecuteResultMessage self, RefineExecuteResultMessage objTemp, Unit unitVar) {
			var result = Sign (self.sortItem < objTemp.sortItem, self.sortItem > objTemp.sortItem);
			if (result != 0) return result;
			result = Sign (self.sortOrder < objTemp.sortOrder, self.sortOrder > objTemp.sortOrder);
			if (result != 0) return result;
			result = Sign (self.accountType < objTemp.accountType, self.accountType > objTemp.accountType);
			if (result != 0) return result;
			return Sign (self.side < objTemp.side, self.side > objTemp.side);
		}

		/// <summary>
		/// Mirrors CompareFlagsThenName step for step, but finishes with CompareSortKeysCopy. Keep
		/// the flag order (margin, future, option) and the ordinal symbol comparison identical in
		/// both pairs.
		/// </summary>
		internal static int CompareFlagsThenNameCopy (RefineExecuteResultMessage self, RefineExecuteResultMessage objTemp, Unit unitVar) {
			var result = Sign (!self.marginSelected && objTemp.marginSelected, self.marginSelected && !objTemp.marginSelected);
			if (result != 0) return result;
			result = Sign (!self.futureSelected && objTemp.futureSelected, self.futureSelected && !objTemp.futureSelected);
			if (result != 0) return result;
			result = Sign (!self.optionSelected && objTemp.optionSelected, self.optionSelected && !objTemp.optionSelected);
			if (result != 0) return result;
			result = string.CompareOrdinal (self.selectedSymbol, objTemp.selectedSymbol);
			if (result != 0) return result;
			return CompareSortKeysCopy (self, objTemp, null);
		}

		/// <summary>
		/// Starts from 0 and mixes nine fields in a fixed order. A null selectedSymbol contributes
		/// 0, and each boolean contributes 0 or 1. EqualsRefineResult compares exactly these nine
		/// fields, so any two values it calls equal always hash alike. Adding a field to one method
		/// without the other breaks that contract for dictionaries and sets.
		/// </summary>
		internal static int HashRefineResult (RefineExecuteResultMessage self, Unit unitVar) {
			int hash = 0;
			// Enum fields are cast to int before mixing, so their hash depends only on the
			// underlying numeric values. Changing the order of these calls changes every hash
			// produced.
			hash = Mix (hash, self.side);
			hash = Mix (hash, (int) self.accountType);
			hash = Mix (hash, (int) self.sortOrder);
			hash = Mix (hash, (int) self.sortItem);
			hash = Mix (hash, self.selectedSymbol != null ? self.selectedSymbol.GetHashCode () : 0);
			hash = Mix (hash, self.optionSelected ? 1 : 0);
			hash = Mix (hash, self.futureSelected ? 1 : 0);
			hash = Mix (hash, self.marginSelected ? 1 : 0);
			hash = Mix (hash, self.stockSelected ? 1 : 0);
			return hash;
		}

		/// <summary>
		/// Compares the booleans first, then the symbol, sort keys, account type and side, and
		/// returns false at the first mismatch. string.Equals treats two null symbols as equal. The
		/// method reads fields of that without a null check, so callers that may hold null go
		/// through EqualsRefineResultNullable.
		/// </summary>
		internal static bool EqualsRefineResult (RefineExecuteResultMessage self, RefineExecuteResultMessage that, Unit unitVar) =>
			self.stockSelected == that.stockSelected
			&& self.marginSelected == that.marginSelected
			&& self.futureSelected == that.futureSelected
			&& self.optionSelected == that.optionSelected
			&& string.Equals (self.selectedSymbol, that.selectedSymbol)
			&& self.sortItem == that.sortItem
			&& self.sortOrder == that.sortOrder
			&& self.accountType == that.accountType
			&& self.side == that.side;

		/// <summary>
		/// A null obj yields false without reading any field; otherwise it defers to the
		/// field-by-field comparison.
		/// </summary>
		internal static bool EqualsRefineResultNullable (RefineExecuteResultMessage self, RefineExecuteResultMessage obj, Unit unitVar) =>
			obj != null && EqualsRefineResult (self, obj, null);

		/// <summary>
		/// Chooses which pair of totals strings to show for one foreign-setting item, based on its
		/// SecT. A SecT of 1 takes the jp pair, 30 takes the us pair, and any other value logs a
		/// debug message with the SecT and falls back to "0" and "0". The chosen pair goes to
		/// toForeignTotalKVO together with the item's SecT and Name. Example: SecT 30 with
		/// usTotalPol "1200" and usTotalPolPercent "3.5" yields toForeignTotalKVO(30, Name, "1200",
		/// "3.5").
		/// </summary>
		internal static KVOwner BuildForeignKvo (PositionListViewModel owner, string jpTotalPol, string jpTotalPolPercent, string usTotalPol, string usTotalPolPercent, ForeignSetting.ForeignSettingItem item) {
			StringPair totals;
			switch (item.SecT) {
			case 1:
				totals = new StringPair (jpTotalPol, jpTotalPolPercent);
				break;
			case 30:
				totals = new StringPair (usTotalPol, usTotalPolPercent);
				break;
			default:
				// An unhandled SecT does not throw. It is logged at debug level and still produces
				// a KVOwner, with zero totals, so the result array keeps one entry per item.
				MELSALIN.Common.Log.logF.Invoke (MELSALIN.Common.Log.LogType.LTDEBUG, "未実装の外国株があります。" + item.SecT.ToString ());
				totals = new StringPair ("0", "0");
				break;
			}
			return owner.toForeignTotalKVO (item.SecT, item.Name, totals.Item1, totals.Item2);
		}

		/// <summary>
		/// Builds a one-line summary such as "X:1,500 株" from a fund type name and a quantity. The
		/// N0 format drops fractional digits and uses the current culture's group separator, so the
		/// separator can differ between devices with different locales.
		/// </summary>
		internal static string FormatPosStockSummary (CommonType.PosStock ps) =>
			string.Format ("{0}:{1} 株", ps.fundTypeName, ps.leavesQty.ToString ("N0"));

		/// <summary>
		/// Makes the same toForeignTotalKVOInit call that BuildForeignTotalKvo makes when its
		/// totals map has no entry for the item.
		/// </summary>
		internal static KVOwner BuildForeignKvoInit (PositionListViewModel owner, ForeignSetting.ForeignSettingItem item) =>
			owner.toForeignTotalKVOInit (item.SecT, item.Name);

		/// <summary>
		/// Turns one position JSON token into six display key/value pairs. It runs
		/// owner.forSymbolParser over the token and takes the commodity, symbol code, exchange
		/// name, account type and fund-type text from the resulting tuple; the raw symbol and
		/// exchange slots are not used here. It then reads TradingUnit, LeavesQty and PositionPrice
		/// directly from the same token. The first tuple element, of type T, is ignored.
		/// </summary>
		internal static IEnumerable<StringPair> BuildPositionRows<T> (PositionListViewModel owner, Tuple<T, JToken> tupledArg) {
			var jt = tupledArg.Item2;
			var parsed = JsonParseUtil.parse (owner.forSymbolParser, jt);
			var commodity = parsed.Item1;
			var symbolCode = parsed.Item3;
			var exchangeName = parsed.Item5;
			var accountType = parsed.Item6;
			var dispFundType = parsed.Item7;

			// Only Genbutsu and Sinyou commodities get an account type label. It is looked up in
			// CodeMapMgr under AccountType_PositionGenbutsuSinyou, with the numeric account type
			// as the key, and every other commodity shows "-". These two branches read
			// accountType.Value, so the parsed option must hold a value for those commodities.
			var accountTypeForDisp =
				commodity == BaseDef.Commodity.Genbutsu || commodity == BaseDef.Commodity.Sinyou
					? CodeMapMgr.getWord ("AccountType_PositionGenbutsuSinyou", accountType.Value.ToString ()).ToString ()
					: "-";
			// When ModelCommonUtil.isDerivFXCFD is true for the commodity, the SymbolForDisp and
			// ExchangeName pairs are still emitted, but with empty values.
			var isDeriv = ModelCommonUtil.isDerivFXCFD (commodity);

			// Each of the three numeric fields is read on its own, with null (F#'s None) as the
			// OrDefault fallback. A field that cannot be read therefore blanks only the derived
			// value that needs it, not the whole row.
			var tradingUnit = JsonParseUtil.parse (
				OrDefault (JsonParseUtil.atAs<FSharpOption<int>> ("TradingUnit", new NullableIntParserB (new JTokenToIntC ())), null), jt);
			var leavesQty = JsonParseUtil.parse (
				OrDefault (JsonParseUtil.atAs<FSharpOption<int>> ("LeavesQty", new NullableIntParserC (new JTokenToIntD ())), null), jt);
			// Gives the number of trading units held: LeavesQty divided by TradingUnit in decimal
			// arithmetic. For example, 300 / 100 gives "3" and 150 / 100 gives "1.5". The result
			// is an empty string when either value is missing or the unit is 0; checking the unit
			// for 0 also prevents a DivideByZeroException.
			var unitQty =
				tradingUnit != null && leavesQty != null && tradingUnit.Value != 0
					? (Convert.ToDecimal (leavesQty.Value) / Convert.ToDecimal (tradingUnit.Value)).ToString ()
					: "";

			var positionPrice = JsonParseUtil.parse (
				OrDefault (JsonParseUtil.atAs<FSharpOption<int>> ("PositionPrice", new NullableIntParserD (new JTokenToIntE ())), null), jt);
			// Gives the price of one trading unit: PositionPrice times TradingUnit, in int
			// arithmetic because both are parsed as int. For example, 1200 * 100 gives "120000".
			// The result is empty when either value is missing.
			var valuePerUnitQty =
				positionPrice != null && tradingUnit != null
					? (positionPrice.Value * tradingUnit.Value).ToString ()
					: "";

			// The pairs come back in this fixed order. DispFundType carries the text that
			// psListToDisp built at the end of the symbol parse chain.
			return new[] {
				new StringPair ("SymbolForDisp", isDeriv ? "" : symbolCode),
				new StringPair ("ExchangeName", isDeriv ? "" : exchangeName),
				new StringPair ("AccountTypeForDisp", accountTypeForDisp),
				new StringPair ("UnitQty", unitQty),
				new StringPair ("PositionValuePerUnitQty", valuePerUnitQty),
				new StringPair ("DispFundType", dispFundType),
			};
		}

		/// <summary>
		/// Looks the item up by its SecT rendered as a string. Each map value holds a total and a
		/// base amount, and the percent is total * 100 / base in decimal arithmetic. Example: (250,
		/// 1000) gives the strings "250" and "25". An item with no entry gets the placeholder row
		/// from toForeignTotalKVOInit instead.
		/// </summary>
		internal static KVOwner BuildForeignTotalKvo (PositionListViewModel owner, FSharpMap<string, Tuple<decimal, decimal>> secTtoTotalMap, ForeignSetting.ForeignSettingItem item) {
			var totalOpt = secTtoTotalMap.TryFind (item.SecT.ToString ());
			// TryFind returns null, F#'s representation of None, when the SecT key is absent,
			// which is why a null check decides the branch.
			if (totalOpt != null) {
				var totalVal = totalOpt.Value.Item1;
				var total100 = totalOpt.Value.Item2;
				return owner.toForeignTotalKVO (item.SecT, item.Name, totalVal.ToString (), (totalVal * 100M / total100).ToString ());
			}
			return owner.toForeignTotalKVOInit (item.SecT, item.Name);
		}

		/// <summary>
		/// Derives rows that depend on a calculated price. getCalcPrice works from the owner's
		/// existing key/value map and the pairs passed in Item3. When Environment.isPolCalc is set,
		/// calcPLForKV turns that price into three optional values, using the current commodity and
		/// the _ttbSub value, and three pairs are returned; otherwise only the price itself is
		/// returned, under CalculatedPrice. The first tuple element is ignored.
		/// </summary>
		internal static IEnumerable<StringPair> BuildCalcPolRows<T> (PositionListViewModel owner, Tuple<T, IKVOwner, IEnumerable<StringPair>> tupledArg) {
			var kvOwner = tupledArg.Item2;
			var kvForCreate = tupledArg.Item3;
			var calcPrice = owner.getCalcPrice (kvOwner.KeyValues.map, kvForCreate);

			if (MELSALIN.Model.Environment.isPolCalc) {
				// The result tuple holds the profit or loss, its percent and the market value, in
				// that order, matching the three keys built below. Any of the three that is None
				// becomes an empty string rather than being left out, so the row always gets all
				// three keys.
				var pols = owner.calcPLForKV (calcPrice, kvOwner.KeyValues.map, owner._commodity.Value, null, owner._ttbSub.Value);
				var profitOrLoss = pols.Item1;
				var profitOrLossPercent = pols.Item2;
				var marketValue = pols.Item3;
				return new[] {
					new StringPair ("ProfitOrLoss", profitOrLoss != null ? profitOrLoss.Value.ToString () : ""),
					new StringPair ("ProfifOrLossPercent", profitOrLossPercent != null ? profitOrLossPercent.Value.ToString () : ""),
					new StringPair ("MarketValue", marketValue != null ? marketValue.Value.ToString () : ""),
				};
			}
			return new[] { new StringPair ("CalculatedPrice", calcPrice) };
		}

		/// <summary>
		/// True when both owners hold the same string under key, compared ordinally. Two null
		/// values count as equal. Both indexer lookups run before the comparison.
		/// </summary>
		internal static bool KvFieldEquals (IKVOwner kvOwner, IKVOwner kv, string key) =>
			string.Equals (kv.KeyValues[key], kvOwner.KeyValues[key]);

		/// <summary>
		/// Returns a predicate that matches rows sharing the given owner's Symbol, SecurityType and
		/// Exchange and carrying exactly the given Side string.
		/// </summary>
		internal static FSharpFunc<IKVOwner, bool> SideMatcher (IKVOwner kvOwner, string side) =>
			new SideKvPredicate (kvOwner, side);

		/// <summary>
		/// The StockTradableMoney row is rebuilt from the wallet entry that getWalletValue returns
		/// for Stock/StockTradableMoney instead of from the JSON. Its id, value and unit come from
		/// the wallet. The source row's name is kept unless it is null or empty, in which case the
		/// wallet's name is used. Every other row id goes through toRowVM with the source row's id,
		/// name and unit.
		/// </summary>
		internal static ValUnitRowVM BuildValUnitRow (HomePositionListViewModel owner, JToken jt, ValUnitRowVM sourceVm) {
			if (string.Equals (sourceVm.id, "StockTradableMoney")) {
				var wallet = owner.getWalletValue ("Stock", "StockTradableMoney");
				var name = string.IsNullOrEmpty (sourceVm.name) ? wallet.name : sourceVm.name;
				return new ValUnitRowVM (wallet.id, name, wallet.value, wallet.unit);
			}
			return owner.toRowVM (jt, sourceVm.id, sourceVm.name, sourceVm.unit);
		}

		/// <summary>
		/// Posts a view message on behalf of the captured menu view model through
		/// GlobalDef.postVMsg. It returns null, which is how F# represents Unit in C#.
		/// </summary>
		internal sealed class PositionMenuPostVMsg : FSharpFunc<ViewMessage, Unit> {
			public PositionMenuViewModel sender;
			internal PositionMenuPostVMsg (PositionMenuViewModel sender) {
				this.sender = sender;
			}
			public override Unit Invoke (ViewMessage vMsg) {
				GlobalDef.postVMsg<PositionMenuViewModel, ViewMessage> (sender, vMsg);
				return null;
			}
		}

		/// <summary>
		/// Opens the order panel preset to buy with CashMrgn.Genbutsu and no account or term
		/// preset; the final null is None for that option.
		/// </summary>
		internal sealed class BuyCashOrderPanel : FSharpFunc<object, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (object _) {
				@this._toOrderPanel (FSharpOption<BaseDef.Side>.Some (BaseDef.Side.Buy), BaseDef.CashMrgn.Genbutsu, null);
				return null;
			}
		}

		/// <summary>
		/// Sells from a cash holding: the captured account type is paired with MarginTerm.None and
		/// passed as Some. accT must therefore be assigned before Invoke, or the default enum value
		/// is sent.
		/// </summary>
		internal sealed class SellCashOrderPanel : FSharpFunc<object, Unit> {
			public PositionMenuViewModel @this;
			public BaseDef.AccountType accT;
			public override Unit Invoke (object _) {
				var accTT = FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>.Some (
					new Tuple<BaseDef.AccountType, BaseDef.MarginTerm> (accT, BaseDef.MarginTerm.None));
				@this._toOrderPanel (FSharpOption<BaseDef.Side>.Some (BaseDef.Side.Sell), BaseDef.CashMrgn.Genbutsu, accTT);
				return null;
			}
		}

		/// <summary>
		/// Opens the margin buy panel with CashMrgn.Sinki and no account or term preset, in the
		/// same form as the cash buy action.
		/// </summary>
		internal sealed class BuyMarginOrderPanel : FSharpFunc<object, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (object _) {
				@this._toOrderPanel (FSharpOption<BaseDef.Side>.Some (BaseDef.Side.Buy), BaseDef.CashMrgn.Sinki, null);
				return null;
			}
		}

		/// <summary>
		/// Opens the margin sell panel with CashMrgn.Sinki and no account or term preset.
		/// </summary>
		internal sealed class SellMarginOrderPanel : FSharpFunc<object, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (object _) {
				@this._toOrderPanel (FSharpOption<BaseDef.Side>.Some (BaseDef.Side.Sell), BaseDef.CashMrgn.Sinki, null);
				return null;
			}
		}

		/// <summary>
		/// Closes a margin position. The order side is the opposite of the position side sd: a Buy
		/// position opens a Sell panel, and any other side opens Buy. The position's account type
		/// and margin term are passed through unchanged, with CashMrgn.Hensai. sd, accT and mrgnTT
		/// must all be set before Invoke.
		/// </summary>
		internal sealed class RepayMarginOrderPanel : FSharpFunc<object, Unit> {
			public PositionMenuViewModel @this;
			public BaseDef.Side sd;
			public BaseDef.AccountType accT;
			public BaseDef.MarginTerm mrgnTT;
			public override Unit Invoke (object _) {
				var side = sd == BaseDef.Side.Buy ? BaseDef.Side.Sell : BaseDef.Side.Buy;
				var accTT = FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>.Some (
					new Tuple<BaseDef.AccountType, BaseDef.MarginTerm> (accT, mrgnTT));
				@this._toOrderPanel (FSharpOption<BaseDef.Side>.Some (side), BaseDef.CashMrgn.Hensai, accTT);
				return null;
			}
		}

		/// <summary>
		/// This closure and the ones that follow it, up to OpenPositionDetailList, each forward to
		/// one navigation method on the captured menu view model and return Unit. They keep no
		/// other state.
		/// </summary>
		internal sealed class OpenOrderBoard : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit unitVar0) {
				@this._toOrderBoard ();
				return null;
			}
		}

		internal sealed class OpenOrder2Way : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit unitVar0) {
				@this._toOrder2WAY ();
				return null;
			}
		}

		internal sealed class OpenChartOrder : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit unitVar0) {
				@this._toChartOrder ();
				return null;
			}
		}

		/// <summary>
		/// Turns off the button it is applied to. It holds no state, so one instance can serve any
		/// number of buttons.
		/// </summary>
		internal sealed class DisableOptButton : FSharpFunc<ModelCommonUtil.OPTBtnVM, Unit> {
			internal DisableOptButton () {
			}
			public override Unit Invoke (ModelCommonUtil.OPTBtnVM x) {
				x.Enable = false;
				return null;
			}
		}

		internal sealed class OpenPosOrg : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit _) {
				@this._toPosOrg ();
				return null;
			}
		}

		internal sealed class OpenBulletCancel : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit _) {
				@this._toBulletCancel ();
				return null;
			}
		}

		internal sealed class OpenBulletClose : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit _) {
				@this._toBulletClose ();
				return null;
			}
		}

		/// <summary>
		/// Behaves exactly like ShowShinaShinaSecond: both hand the menu's own postVMsg to
		/// WebViewMgr.showShinaShina.
		/// </summary>
		internal sealed class ShowShinaShinaFirst : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit _) {
				WebViewMgr.showShinaShina (@this.postVMsg);
				return null;
			}
		}

		internal sealed class ShowShinaShinaSecond : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit _) {
				WebViewMgr.showShinaShina (@this.postVMsg);
				return null;
			}
		}

		internal sealed class OpenPositionDetailList : FSharpFunc<Unit, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (Unit _) {
				@this._toPositionDetailList ();
				return null;
			}
		}

		/// <summary>
		/// Builds the symbol detail view model from the menu's secT, symbol, exchange and its
		/// SymbolName key value. It then sends a single message in which the push of that view
		/// model is wrapped inside the close-overlay message. The KVOwner must have a SymbolName
		/// key, because the indexer is read before anything is posted.
		/// </summary>
		internal sealed class NavigateToSymbolDetail : FSharpFunc<object, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (object _) {
				var detailVM = navUtil.getSymbolDetailVM (@this.secT, @this.symbol, @this.exchange, @this.kvOwner.KeyValues["SymbolName"], null);
				return @this.postVMsg.Invoke (ViewMessage.NewVMCloseOverwrapFromContentThen (ViewMessage.NewVMShowAsNavPush (detailVM)));
			}
		}

		/// <summary>
		/// Closes the overlay the menu is shown in. It returns whatever postVMsg returns, rather
		/// than a separate null.
		/// </summary>
		internal sealed class CloseOverwrapContent : FSharpFunc<object, Unit> {
			public PositionMenuViewModel @this;
			public override Unit Invoke (object _) =>
				@this.postVMsg.Invoke (ViewMessage.VMCloseOverwrapFromContent);
		}

		/// <summary>
		/// Receives a quantity v chosen by the picker and converts it to decimal for
		/// PositionOrganizeVM. Example: 300 becomes 300M. The menu's secT, symbol, exchange, name
		/// and QtyUnitName value are also passed, and closeAndShowAsPopup then presents the new
		/// view model.
		/// </summary>
		internal sealed class ShowOrganizePopup : FSharpFunc<int, Unit> {
			public PositionMenuViewModel @this;

			internal ShowOrganizePopup(PositionMenuViewModel @this)
			{
			    this.@this = @this;
			}
			public override Unit Invoke (int v) {
				var vm = new PositionOrganizeVM (@this.secT, @this.symbol, @this.exchange, @this.name, @this.GetKvValue ("QtyUnitName"), Convert.ToDecimal (v));
				@this.closeAndShowAsPopup (vm);
				return null;
			}
		}

		/// <summary>
		/// Posts view messages on behalf of the refine-search view model, the same way
		/// PositionMenuPostVMsg does for the menu.
		/// </summary>
		internal sealed class RefineSearchPostVMsg : FSharpFunc<ViewMessage, Unit> {
			public PositionRefineSearchViewModel sender;
			internal RefineSearchPostVMsg (PositionRefineSearchViewModel sender) {
				this.sender = sender;
			}
			public override Unit Invoke (ViewMessage vMsg) {
				GlobalDef.postVMsg<PositionRefineSearchViewModel, ViewMessage> (sender, vMsg);
				return null;
			}
		}

		/// <summary>
		/// Reads _symbolPickItems each time it is invoked rather than capturing the list once, so a
		/// later reassignment of the field is picked up.
		/// </summary>
		internal sealed class SymbolPickItemsGetter : FSharpFunc<Unit, FSharpList<StringPair>> {
			public PositionRefineSearchViewModel @this;
			public override FSharpList<StringPair> Invoke (Unit _) => @this._symbolPickItems;
		}

		/// <summary>
		/// Always returns 0, for a picker slot that takes a function from Unit to int.
		/// ZeroCountGetter2 does the same.
		/// </summary>
		internal sealed class ZeroCountGetter : FSharpFunc<Unit, int> {
			internal ZeroCountGetter () {
			}
			public override int Invoke (Unit _) => 0;
		}

		/// <summary>
		/// Wraps the selected PickSet in ViewMessage.VMSelect and sends it through the captured
		/// postVMsg. PickSetSelectForwarder2 to 5 behave identically for the other pickers.
		/// </summary>
		internal sealed class PickSetSelectForwarder : FSharpFunc<PickSet, Unit> {
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			internal PickSetSelectForwarder (FSharpFunc<ViewMessage, Unit> postVMsg) {
				this.postVMsg = postVMsg;
			}
			public override Unit Invoke (PickSet x) => postVMsg.Invoke (ViewMessage.NewVMSelect (x));
		}

		/// <summary>
		/// Passes only Item2 of the picked pair to _setSymbol. Pairs built by
		/// IndividualSymbolToPair hold the name first and the code second, so for those pairs the
		/// setter receives the code.
		/// </summary>
		internal sealed class SymbolPickSetter : FSharpFunc<StringPair, Unit> {
			public FSharpFunc<string, Unit> _setSymbol;
			internal SymbolPickSetter (FSharpFunc<string, Unit> _setSymbol) {
				this._setSymbol = _setSymbol;
			}
			public override Unit Invoke (StringPair x) => _setSymbol.Invoke (x.Item2);
		}

		/// <summary>
		/// Adds the handler to the subject's Changed event. The matching unsubscriber removes it,
		/// and removal succeeds only with the very same FSharpHandler instance, because delegate
		/// removal matches by target object and method.
		/// </summary>
		internal sealed class SubscribeSymbolPickChanged : FSharpFunc<FSharpHandler<StringPair>, Unit> {
			public CommonUtil.Subject<StringPair> eventTarget;
			internal SubscribeSymbolPickChanged (CommonUtil.Subject<StringPair> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<StringPair> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		internal sealed class UnsubscribeSymbolPickChanged : FSharpFunc<FSharpHandler<StringPair>, Unit> {
			public CommonUtil.Subject<StringPair> eventTarget;
			internal UnsubscribeSymbolPickChanged (CommonUtil.Subject<StringPair> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<StringPair> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried F# callback, which takes the sender and then the value, to the
		/// two-argument shape that an FSharpHandler delegate calls. InvokeFast applies both
		/// arguments in one call.
		/// </summary>
		internal sealed class SymbolPickDelegateInvoker {
			public FSharpFunc<object, FSharpFunc<StringPair, Unit>> callback;
			public SymbolPickDelegateInvoker (FSharpFunc<object, FSharpFunc<StringPair, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke (object sender, StringPair args) {
				FSharpFunc<object, StringPair>.InvokeFast (callback, sender, args);
			}
		}

		/// <summary>
		/// Each call wraps the callback in a new invoker object, so two calls with the same
		/// callback produce delegates that are not equal. To detach a handler, keep the one that
		/// was subscribed.
		/// </summary>
		internal sealed class SymbolPickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<StringPair, Unit>>, FSharpHandler<StringPair>> {
			internal SymbolPickHandlerFactory () {
			}
			public override FSharpHandler<StringPair> Invoke (FSharpFunc<object, FSharpFunc<StringPair, Unit>> callback) =>
				new FSharpHandler<StringPair> (new SymbolPickDelegateInvoker (callback).Invoke);
		}

		/// <summary>
		/// Reads _sortItems afresh on each call, so a reassigned list is picked up.
		/// </summary>
		internal sealed class SortItemsGetter : FSharpFunc<Unit, FSharpList<Tuple<string, SortItem>>> {
			public PositionRefineSearchViewModel @this;
			public override FSharpList<Tuple<string, SortItem>> Invoke (Unit _) => @this._sortItems;
		}

		internal sealed class ZeroCountGetter2 : FSharpFunc<Unit, int> {
			internal ZeroCountGetter2 () {
			}
			public override int Invoke (Unit _) => 0;
		}

		internal sealed class PickSetSelectForwarder2 : FSharpFunc<PickSet, Unit> {
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			internal PickSetSelectForwarder2 (FSharpFunc<ViewMessage, Unit> postVMsg) {
				this.postVMsg = postVMsg;
			}
			public override Unit Invoke (PickSet x) => postVMsg.Invoke (ViewMessage.NewVMSelect (x));
		}

		/// <summary>
		/// Returns its argument unchanged. IdentityString2 and IdentityString3 are the same
		/// function.
		/// </summary>
		internal sealed class IdentityString : FSharpFunc<string, string> {
			internal IdentityString () {
			}
			public override string Invoke (string x) => x;
		}

		internal sealed class PickSetSelectForwarder3 : FSharpFunc<PickSet, Unit> {
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			internal PickSetSelectForwarder3 (FSharpFunc<ViewMessage, Unit> postVMsg) {
				this.postVMsg = postVMsg;
			}
			public override Unit Invoke (PickSet x) => postVMsg.Invoke (ViewMessage.NewVMSelect (x));
		}

		/// <summary>
		/// Stores the picked sort item, then keeps item and order consistent. Choosing None resets
		/// the order picker to the not-specified label with SortOrder.None, if the order was set.
		/// Choosing a real item while the order is None sets the order picker to the ascending
		/// label with SortOrder.Asc. Example: picking Symbol while the order is None leaves the
		/// pair as Symbol/Asc.
		/// </summary>
		internal sealed class SortItemSelectionHandler : FSharpFunc<Tuple<string, SortItem>, Unit> {
			public PositionRefineSearchViewModel @this;
			public FSharpFunc<SortItem, Unit> _setSortItem;
			public override Unit Invoke (Tuple<string, SortItem> v) {
				_setSortItem.Invoke (v.Item2);
				if (v.Item2 == SortItem.None) {
					// The order subject is written only when the order disagrees with the new
					// item, so an item change that needs no adjustment sends nothing to the order
					// picker.
					if (@this._sortOrder.contents != SortOrder.None)
						@this._sortOrderPickSub.Value = new Tuple<string, SortOrder> ("指定なし", SortOrder.None);
					return null;
				}
				if (@this._sortOrder.contents == SortOrder.None)
					@this._sortOrderPickSub.Value = new Tuple<string, SortOrder> ("昇順", SortOrder.Asc);
				return null;
			}
		}

		internal sealed class SubscribeSortItemChanged : FSharpFunc<FSharpHandler<Tuple<string, SortItem>>, Unit> {
			public CommonUtil.Subject<Tuple<string, SortItem>> eventTarget;
			internal SubscribeSortItemChanged (CommonUtil.Subject<Tuple<string, SortItem>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<Tuple<string, SortItem>> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		internal sealed class UnsubscribeSortItemChanged : FSharpFunc<FSharpHandler<Tuple<string, SortItem>>, Unit> {
			public CommonUtil.Subject<Tuple<string, SortItem>> eventTarget;
			internal UnsubscribeSortItemChanged (CommonUtil.Subject<Tuple<string, SortItem>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<Tuple<string, SortItem>> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		internal sealed class SortItemDelegateInvoker {
			public FSharpFunc<object, FSharpFunc<Tuple<string, SortItem>, Unit>> callback;
			public SortItemDelegateInvoker (FSharpFunc<object, FSharpFunc<Tuple<string, SortItem>, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke (object sender, Tuple<string, SortItem> args) {
				FSharpFunc<object, Tuple<string, SortItem>>.InvokeFast (callback, sender, args);
			}
		}

		internal sealed class SortItemHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, SortItem>, Unit>>, FSharpHandler<Tuple<string, SortItem>>> {
			internal SortItemHandlerFactory () {
			}
			public override FSharpHandler<Tuple<string, SortItem>> Invoke (FSharpFunc<object, FSharpFunc<Tuple<string, SortItem>, Unit>> callback) =>
				new FSharpHandler<Tuple<string, SortItem>> (new SortItemDelegateInvoker (callback).Invoke);
		}

		/// <summary>
		/// Stores the picked sort order and keeps the item consistent with it. Choosing None resets
		/// the item picker to not-specified with SortItem.None. Choosing any other order while no
		/// item is set selects the symbol-code label with SortItem.Symbol. Together with
		/// SortItemSelectionHandler, this keeps item and order either both None or both set.
		/// </summary>
		internal sealed class SortOrderSelectionHandler : FSharpFunc<Tuple<string, SortOrder>, Unit> {
			public PositionRefineSearchViewModel @this;
			public FSharpFunc<SortOrder, Unit> _setSortOrder;
			public override Unit Invoke (Tuple<string, SortOrder> v) {
				_setSortOrder.Invoke (v.Item2);
				if (v.Item2 == SortOrder.None) {
					// Like the item handler, this writes the item subject only when its current
					// value conflicts with the new order.
					if (@this._sortItem.contents != SortItem.None)
						@this._sortItemPickBtnSub.Value = new Tuple<string, SortItem> ("指定なし", SortItem.None);
					return null;
				}
				if (@this._sortItem.contents == SortItem.None)
					@this._sortItemPickBtnSub.Value = new Tuple<string, SortItem> ("銘柄コード", SortItem.Symbol);
				return null;
			}
		}

		internal sealed class SubscribeSortOrderChanged : FSharpFunc<FSharpHandler<Tuple<string, SortOrder>>, Unit> {
			public CommonUtil.Subject<Tuple<string, SortOrder>> eventTarget;
			internal SubscribeSortOrderChanged (CommonUtil.Subject<Tuple<string, SortOrder>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<Tuple<string, SortOrder>> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		internal sealed class UnsubscribeSortOrderChanged : FSharpFunc<FSharpHandler<Tuple<string, SortOrder>>, Unit> {
			public CommonUtil.Subject<Tuple<string, SortOrder>> eventTarget;
			internal UnsubscribeSortOrderChanged (CommonUtil.Subject<Tuple<string, SortOrder>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<Tuple<string, SortOrder>> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		internal sealed class SortOrderDelegateInvoker {
			public FSharpFunc<object, FSharpFunc<Tuple<string, SortOrder>, Unit>> callback;
			public SortOrderDelegateInvoker (FSharpFunc<object, FSharpFunc<Tuple<string, SortOrder>, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke (object sender, Tuple<string, SortOrder> args) {
				FSharpFunc<object, Tuple<string, SortOrder>>.InvokeFast (callback, sender, args);
			}
		}

		internal sealed class SortOrderHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, SortOrder>, Unit>>, FSharpHandler<Tuple<string, SortOrder>>> {
			internal SortOrderHandlerFactory () {
			}
			public override FSharpHandler<Tuple<string, SortOrder>> Invoke (FSharpFunc<object, FSharpFunc<Tuple<string, SortOrder>, Unit>> callback) =>
				new FSharpHandler<Tuple<string, SortOrder>> (new SortOrderDelegateInvoker (callback).Invoke);
		}

		internal sealed class IdentityString2 : FSharpFunc<string, string> {
			internal IdentityString2 () {
			}
			public override string Invoke (string x) => x;
		}

		internal sealed class PickSetSelectForwarder4 : FSharpFunc<PickSet, Unit> {
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			internal PickSetSelectForwarder4 (FSharpFunc<ViewMessage, Unit> postVMsg) {
				this.postVMsg = postVMsg;
			}
			public override Unit Invoke (PickSet x) => postVMsg.Invoke (ViewMessage.NewVMSelect (x));
		}

		/// <summary>
		/// Passes only the AccountType half of the picked (label, value) pair to _setAccType; the
		/// label is dropped.
		/// </summary>
		internal sealed class AccTypeSetter : FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit> {
			public FSharpFunc<BaseDef.AccountType, Unit> _setAccType;
			internal AccTypeSetter (FSharpFunc<BaseDef.AccountType, Unit> _setAccType) {
				this._setAccType = _setAccType;
			}
			public override Unit Invoke (Tuple<string, BaseDef.AccountType> x) => _setAccType.Invoke (x.Item2);
		}

		internal sealed class SubscribeAccTypeChanged : FSharpFunc<FSharpHandler<Tuple<string, BaseDef.AccountType>>, Unit> {
			public CommonUtil.Subject<Tuple<string, BaseDef.AccountType>> eventTarget;
			internal SubscribeAccTypeChanged (CommonUtil.Subject<Tuple<string, BaseDef.AccountType>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<Tuple<string, BaseDef.AccountType>> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		internal sealed class UnsubscribeAccTypeChanged : FSharpFunc<FSharpHandler<Tuple<string, BaseDef.AccountType>>, Unit> {
			public CommonUtil.Subject<Tuple<string, BaseDef.AccountType>> eventTarget;
			internal UnsubscribeAccTypeChanged (CommonUtil.Subject<Tuple<string, BaseDef.AccountType>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<Tuple<string, BaseDef.AccountType>> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		internal sealed class AccTypeDelegateInvoker {
			public FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>> callback;
			public AccTypeDelegateInvoker (FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke (object sender, Tuple<string, BaseDef.AccountType> args) {
				FSharpFunc<object, Tuple<string, BaseDef.AccountType>>.InvokeFast (callback, sender, args);
			}
		}

		internal sealed class AccTypeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>>, FSharpHandler<Tuple<string, BaseDef.AccountType>>> {
			internal AccTypeHandlerFactory () {
			}
			public override FSharpHandler<Tuple<string, BaseDef.AccountType>> Invoke (FSharpFunc<object, FSharpFunc<Tuple<string, BaseDef.AccountType>, Unit>> callback) =>
				new FSharpHandler<Tuple<string, BaseDef.AccountType>> (new AccTypeDelegateInvoker (callback).Invoke);
		}

		internal sealed class IdentityString3 : FSharpFunc<string, string> {
			internal IdentityString3 () {
			}
			public override string Invoke (string x) => x;
		}

		internal sealed class PickSetSelectForwarder5 : FSharpFunc<PickSet, Unit> {
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			internal PickSetSelectForwarder5 (FSharpFunc<ViewMessage, Unit> postVMsg) {
				this.postVMsg = postVMsg;
			}
			public override Unit Invoke (PickSet x) => postVMsg.Invoke (ViewMessage.NewVMSelect (x));
		}

		/// <summary>
		/// The apply action closes the overlay, raises OnRefineExecuteResultEvt on the view model
		/// held in selfRef, and then saves the current picks with storeState. CheckThis throws if
		/// selfRef has not been filled yet, for example when this runs before the view model's
		/// construction completes.
		/// </summary>
		internal sealed class ResetRefineSearchAndStore : FSharpFunc<object, Unit> {
			public PositionRefineSearchViewModel @this;
			public FSharpRef<PositionRefineSearchViewModel> selfRef;
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			public override Unit Invoke (object _) {
				postVMsg.Invoke (ViewMessage.VMCloseOverwrapFromContent);
				LanguagePrimitives.IntrinsicFunctions.CheckThis (selfRef.contents).OnRefineExecuteResultEvt ();
				@this.storeState ();
				return null;
			}
		}

		/// <summary>
		/// The cancel action closes the overlay and calls restoreState, the counterpart of the
		/// storeState call in the apply action, so the picks go back to their saved state.
		/// </summary>
		internal sealed class RestoreRefineSearchState : FSharpFunc<object, Unit> {
			public PositionRefineSearchViewModel @this;
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			public override Unit Invoke (object _) {
				postVMsg.Invoke (ViewMessage.VMCloseOverwrapFromContent);
				@this.restoreState ();
				return null;
			}
		}

		/// <summary>
		/// Sets all five pick subjects written here to the not-specified label, using an empty
		/// symbol code, SortOrder.None, SortItem.None, AccountType.None and side 0. Sort item and
		/// order both end up None, which agrees with the rule that the two selection handlers keep.
		/// </summary>
		internal sealed class ResetAllPickButtons : FSharpFunc<object, Unit> {
			public PositionRefineSearchViewModel @this;
			public override Unit Invoke (object _) {
				@this._symbolPickBtnSub.Value = new StringPair ("指定なし", string.Empty);
				@this._sortOrderPickSub.Value = new Tuple<string, SortOrder> ("指定なし", SortOrder.None);
				@this._sortItemPickBtnSub.Value = new Tuple<string, SortItem> ("指定なし", SortItem.None);
				@this._accTypePickSub.Value = new Tuple<string, BaseDef.AccountType> ("指定なし", BaseDef.AccountType.None);
				@this._sidePickSub.Value = new Tuple<string, int> ("指定なし", 0);
				return null;
			}
		}

		/// <summary>
		/// Makes a (label, value) pair with the symbol name first and the code second, the order
		/// SymbolPickSetter relies on when it reads Item2.
		/// </summary>
		internal sealed class IndividualSymbolToPair : FSharpFunc<IndividualSymbol, StringPair> {
			internal IndividualSymbolToPair () {
			}
			public override StringPair Invoke (IndividualSymbol v) => new StringPair (v.symbolName, v.symbol);
		}

		internal sealed class IndividualSymbolToSymbol : FSharpFunc<IndividualSymbol, string> {
			internal IndividualSymbolToSymbol () {
			}
			public override string Invoke (IndividualSymbol v) => v.symbol;
		}

		/// <summary>
		/// Posts view messages on behalf of the position list view model.
		/// </summary>
		internal sealed class PositionListPostVMsg : FSharpFunc<ViewMessage, Unit> {
			public PositionListViewModel sender;
			internal PositionListPostVMsg (PositionListViewModel sender) {
				this.sender = sender;
			}
			public override Unit Invoke (ViewMessage vMsg) {
				GlobalDef.postVMsg<PositionListViewModel, ViewMessage> (sender, vMsg);
				return null;
			}
		}

		/// <summary>
		/// The converters JTokenToStringA through JTokenToStringJ all delegate to TokenToString, so
		/// they share its empty-string result for null and its invariant-culture formatting.
		/// </summary>
		internal sealed class JTokenToStringA : FSharpFunc<JToken, string> {
			internal JTokenToStringA () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToStringB : FSharpFunc<JToken, string> {
			internal JTokenToStringB () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		/// <summary>
		/// The second step of ParseIndividualSymbol. It holds the symbol already read and, given
		/// the SymbolName, returns a parser that yields IndividualSymbol(symbol, symbolName)
		/// without reading any further JSON.
		/// </summary>
		internal sealed class BuildIndividualSymbol : FSharpFunc<string, JsonParseUtil.JsonParser<IndividualSymbol>> {
			public string symbol;
			internal BuildIndividualSymbol (string symbol) {
				this.symbol = symbol;
			}
			public override JsonParseUtil.JsonParser<IndividualSymbol> Invoke (string symbolName) =>
				JsonParseUtil.jparser.Return (new IndividualSymbol (symbol, symbolName));
		}

		/// <summary>
		/// Given a symbol obtained earlier, reads SymbolName from the current token and binds it to
		/// BuildIndividualSymbol. Note that the constructor takes the symbol first and the name
		/// second.
		/// </summary>
		internal sealed class ParseIndividualSymbol : FSharpFunc<string, JsonParseUtil.JsonParser<IndividualSymbol>> {
			internal ParseIndividualSymbol () {
			}
			public override JsonParseUtil.JsonParser<IndividualSymbol> Invoke (string symbol) =>
				JsonParseUtil.jparser.Bind (JsonParseUtil.atAs<string> ("SymbolName", new JTokenToStringB ()), new BuildIndividualSymbol (symbol));
		}

		/// <summary>
		/// Wraps the parsed symbols in a RefineSearchParameter whose first constructor argument is
		/// 0.
		/// </summary>
		internal sealed class ParseRefineSearchParameter : FSharpFunc<IndividualSymbol[], JsonParseUtil.JsonParser<RefineSearchParameter>> {
			internal ParseRefineSearchParameter () {
			}
			public override JsonParseUtil.JsonParser<RefineSearchParameter> Invoke (IndividualSymbol[] symbols) =>
				JsonParseUtil.jparser.Return (new RefineSearchParameter (0, symbols));
		}

		/// <summary>
		/// Uses Newtonsoft's explicit int conversion, which throws when the token cannot be
		/// converted. The JTokenToIntB to E converters work the same way.
		/// </summary>
		internal sealed class JTokenToInt : FSharpFunc<JToken, int> {
			internal JTokenToInt () {
			}
			public override int Invoke (JToken value) => (int) value;
		}

		internal sealed class JTokenToStringC : FSharpFunc<JToken, string> {
			internal JTokenToStringC () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToStringD : FSharpFunc<JToken, string> {
			internal JTokenToStringD () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToStringE : FSharpFunc<JToken, string> {
			internal JTokenToStringE () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToStringF : FSharpFunc<JToken, string> {
			internal JTokenToStringF () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToIntB : FSharpFunc<JToken, int> {
			internal JTokenToIntB () {
			}
			public override int Invoke (JToken value) => (int) value;
		}

		/// <summary>
		/// Turns a plain int converter into one that yields an optional int, by way of
		/// JsonParseUtil.nullOr. NullableIntParserB, C and D have the same shape.
		/// </summary>
		internal sealed class NullableIntParser : FSharpFunc<JToken, FSharpOption<int>> {
			public FSharpFunc<JToken, int> converter;
			internal NullableIntParser (FSharpFunc<JToken, int> converter) {
				this.converter = converter;
			}
			public override FSharpOption<int> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		/// <summary>
		/// Uses Newtonsoft's explicit decimal conversion; the other JTokenToDecimal variants in
		/// this class do the same.
		/// </summary>
		internal sealed class JTokenToDecimal : FSharpFunc<JToken, decimal> {
			internal JTokenToDecimal () {
			}
			public override decimal Invoke (JToken value) => (decimal) value;
		}

		internal sealed class NullableDecimalParser : FSharpFunc<JToken, FSharpOption<decimal>> {
			public FSharpFunc<JToken, decimal> converter;
			internal NullableDecimalParser (FSharpFunc<JToken, decimal> converter) {
				this.converter = converter;
			}
			public override FSharpOption<decimal> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		internal sealed partial class PosStockParseBinder : FSharpFunc<CommonType.PosStock[], JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public int commodityCode;
			public string symbol;
			public string symbolCode;
			public string exchange;
			public string exchangeName;
			public FSharpOption<int> accountType;

			internal PosStockParseBinder(PositionListViewModel @this, int commodityCode, string symbol, string symbolCode, string exchange, string exchangeName, FSharpOption<int> accountType)
			{
			    this.@this = @this;
			    this.commodityCode = commodityCode;
			    this.symbol = symbol;
			    this.symbolCode = symbolCode;
			    this.exchange = exchange;
			    this.exchangeName = exchangeName;
			    this.accountType = accountType;
			}
			/// <summary>
			/// The last step of the symbol parse chain. It formats the position stock list with
			/// psListToDisp and returns the seven-element tuple: commodity, symbol, symbolCode,
			/// exchange, exchangeName, accountType, dispFundType. BuildPositionRows reads Item1,
			/// Item3, Item5, Item6 and Item7 by position, so changing the order breaks it.
			/// </summary>
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (CommonType.PosStock[] posStocks) {
				var dispFundType = @this.psListToDisp (posStocks);
				// The commodity code arrives as an int and is cast to BaseDef.Commodity without a
				// range check.
				return JsonParseUtil.jparser.Return (new SymbolParseResult (
					(BaseDef.Commodity) commodityCode, symbol, symbolCode, exchange, exchangeName, accountType, dispFundType));
			}
		}

		internal sealed partial class LeavesQtyBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public int commodityCode;
			public string symbol;
			public string symbolCode;
			public string exchange;
			public string exchangeName;
			public FSharpOption<int> accountType;

			internal LeavesQtyBinder(PositionListViewModel @this, int commodityCode, string symbol, string symbolCode, string exchange, string exchangeName, FSharpOption<int> accountType)
			{
			    this.@this = @this;
			    this.commodityCode = commodityCode;
			    this.symbol = symbol;
			    this.symbolCode = symbolCode;
			    this.exchange = exchange;
			    this.exchangeName = exchangeName;
			    this.accountType = accountType;
			}
			/// <summary>
			/// Reads PositionStockList as an array of PosStock, with an empty array as the
			/// fallback, so a missing list reaches psListToDisp as an empty array rather than null.
			/// The LeavesQty value passed in is not carried into the tuple.
			/// </summary>
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (FSharpOption<decimal> leavesQty) {
				var posStockList = JsonParseUtil.parseAt ("PositionStockList", JsonParseUtil.arrayAs (ModelCommonUtil.posStockListParser));
				return JsonParseUtil.jparser.Bind (
					OrDefault (posStockList, new CommonType.PosStock[0]),
					new PosStockParseBinder (@this, commodityCode, symbol, symbolCode, exchange, exchangeName, accountType));
			}
		}

		internal sealed partial class AccountTypeBinder : FSharpFunc<FSharpOption<int>, JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public int commodityCode;
			public string symbol;
			public string symbolCode;
			public string exchange;
			public string exchangeName;

			internal AccountTypeBinder(PositionListViewModel @this, int commodityCode, string symbol, string symbolCode, string exchange, string exchangeName)
			{
			    this.@this = @this;
			    this.commodityCode = commodityCode;
			    this.symbol = symbol;
			    this.symbolCode = symbolCode;
			    this.exchange = exchange;
			    this.exchangeName = exchangeName;
			}
			/// <summary>
			/// Having the AccountType, reads LeavesQty as an optional decimal, then continues with
			/// the same captured values plus the account type.
			/// </summary>
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (FSharpOption<int> accountType) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<FSharpOption<decimal>> ("LeavesQty", new NullableDecimalParser (new JTokenToDecimal ())),
					new LeavesQtyBinder (@this, commodityCode, symbol, symbolCode, exchange, exchangeName, accountType));
		}

		internal sealed partial class ExchangeNameBinder : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public int commodityCode;
			public string symbol;
			public string symbolCode;
			public string exchange;

			internal ExchangeNameBinder(PositionListViewModel @this, int commodityCode, string symbol, string symbolCode, string exchange)
			{
			    this.@this = @this;
			    this.commodityCode = commodityCode;
			    this.symbol = symbol;
			    this.symbolCode = symbolCode;
			    this.exchange = exchange;
			}
			/// <summary>
			/// Having the ExchangeName, reads AccountType as an optional int. This option later
			/// drives the account label for Genbutsu and Sinyou rows.
			/// </summary>
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (string exchangeName) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<FSharpOption<int>> ("AccountType", new NullableIntParser (new JTokenToIntB ())),
					new AccountTypeBinder (@this, commodityCode, symbol, symbolCode, exchange, exchangeName));
		}

		internal sealed partial class ExchangeBinder : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public int commodityCode;
			public string symbol;
			public string symbolCode;

			internal ExchangeBinder(PositionListViewModel @this, int commodityCode, string symbol, string symbolCode)
			{
			    this.@this = @this;
			    this.commodityCode = commodityCode;
			    this.symbol = symbol;
			    this.symbolCode = symbolCode;
			}
			/// <summary>
			/// Having the Exchange, reads ExchangeName as a string, with no fallback.
			/// </summary>
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (string exchange) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<string> ("ExchangeName", new JTokenToStringF ()),
					new ExchangeNameBinder (@this, commodityCode, symbol, symbolCode, exchange));
		}

		internal sealed partial class SymbolCodeBinder : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public int commodityCode;
			public string symbol;

			internal SymbolCodeBinder(PositionListViewModel @this, int commodityCode, string symbol)
			{
			    this.@this = @this;
			    this.commodityCode = commodityCode;
			    this.symbol = symbol;
			}
			/// <summary>
			/// Having the SymbolCode, reads Exchange as a string, with no fallback.
			/// </summary>
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (string symbolCode) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<string> ("Exchange", new JTokenToStringE ()),
					new ExchangeBinder (@this, commodityCode, symbol, symbolCode));
		}

		internal sealed partial class SymbolBinder : FSharpFunc<string, JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public int commodityCode;

			internal SymbolBinder(PositionListViewModel @this, int commodityCode)
			{
			    this.@this = @this;
			    this.commodityCode = commodityCode;
			}
			/// <summary>
			/// Reads SymbolCode, with the already-read Symbol as the fallback, so a position
			/// without a separate code shows its Symbol. Example: Symbol "1234" and no SymbolCode
			/// gives symbolCode "1234".
			/// </summary>
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (string symbol) =>
				JsonParseUtil.jparser.Bind (
					OrDefault (JsonParseUtil.atAs<string> ("SymbolCode", new JTokenToStringD ()), symbol),
					new SymbolCodeBinder (@this, commodityCode, symbol));
		}

		/// <summary>
		/// The entry point of the position symbol parser. Given a commodity code, it reads Symbol,
		/// SymbolCode, Exchange, ExchangeName, AccountType, LeavesQty and PositionStockList in that
		/// order, and each binder copies the values read so far into the next. Only SymbolCode and
		/// PositionStockList are wrapped with fallbacks; the other fields are read directly.
		/// </summary>
		internal sealed class SymbolParser : FSharpFunc<int, JsonParseUtil.JsonParser<SymbolParseResult>> {
			public PositionListViewModel @this;
			public override JsonParseUtil.JsonParser<SymbolParseResult> Invoke (int commodityCode) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<string> ("Symbol", new JTokenToStringC ()),
					new SymbolBinder (@this, commodityCode));
		}

		/// <summary>
		/// Converts by way of int, so Side must appear in the JSON as a number. No range check is
		/// made, so a number outside BaseDef.Side's values becomes an unnamed enum value instead of
		/// failing.
		/// </summary>
		internal sealed class JTokenToSide : FSharpFunc<JToken, BaseDef.Side> {
			internal JTokenToSide () {
			}
			public override BaseDef.Side Invoke (JToken x) => (BaseDef.Side) (int) x;
		}

		internal sealed class JTokenToDecimalAsk : FSharpFunc<JToken, decimal> {
			internal JTokenToDecimalAsk () {
			}
			public override decimal Invoke (JToken value) => (decimal) value;
		}

		/// <summary>
		/// Produces an optional decimal for Ask through JsonParseUtil.nullOr. NullableDecimalBid
		/// and NullableDecimalTdy do the same for Bid and Drv_TdySett.
		/// </summary>
		internal sealed class NullableDecimalAsk : FSharpFunc<JToken, FSharpOption<decimal>> {
			public FSharpFunc<JToken, decimal> converter;
			internal NullableDecimalAsk (FSharpFunc<JToken, decimal> converter) {
				this.converter = converter;
			}
			public override FSharpOption<decimal> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		internal sealed class JTokenToDecimalBid : FSharpFunc<JToken, decimal> {
			internal JTokenToDecimalBid () {
			}
			public override decimal Invoke (JToken value) => (decimal) value;
		}

		internal sealed class NullableDecimalBid : FSharpFunc<JToken, FSharpOption<decimal>> {
			public FSharpFunc<JToken, decimal> converter;
			internal NullableDecimalBid (FSharpFunc<JToken, decimal> converter) {
				this.converter = converter;
			}
			public override FSharpOption<decimal> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		internal sealed class JTokenToDecimalTdy : FSharpFunc<JToken, decimal> {
			internal JTokenToDecimalTdy () {
			}
			public override decimal Invoke (JToken value) => (decimal) value;
		}

		internal sealed class NullableDecimalTdy : FSharpFunc<JToken, FSharpOption<decimal>> {
			public FSharpFunc<JToken, decimal> converter;
			internal NullableDecimalTdy (FSharpFunc<JToken, decimal> converter) {
				this.converter = converter;
			}
			public override FSharpOption<decimal> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		/// <summary>
		/// The final step of the quote chain. It returns the side, ask, bid and today-settlement
		/// options in that order, matching QuoteParseResult's item positions.
		/// </summary>
		internal sealed class SideQuoteBuilder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<QuoteParseResult>> {
			public BaseDef.Side side;
			public FSharpOption<decimal> ask;
			public FSharpOption<decimal> bid;
			internal SideQuoteBuilder (BaseDef.Side side, FSharpOption<decimal> ask, FSharpOption<decimal> bid) {
				this.side = side;
				this.ask = ask;
				this.bid = bid;
			}
			public override JsonParseUtil.JsonParser<QuoteParseResult> Invoke (FSharpOption<decimal> todaySettlement) =>
				JsonParseUtil.jparser.Return (new QuoteParseResult (side, ask, bid, todaySettlement));
		}

		/// <summary>
		/// Having Bid, reads Drv_TdySett as an optional decimal and hands all four values to
		/// SideQuoteBuilder.
		/// </summary>
		internal sealed class SideQuoteBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<QuoteParseResult>> {
			public BaseDef.Side side;
			public FSharpOption<decimal> ask;
			internal SideQuoteBinder (BaseDef.Side side, FSharpOption<decimal> ask) {
				this.side = side;
				this.ask = ask;
			}
			public override JsonParseUtil.JsonParser<QuoteParseResult> Invoke (FSharpOption<decimal> bid) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<FSharpOption<decimal>> ("Drv_TdySett", new NullableDecimalTdy (new JTokenToDecimalTdy ())),
					new SideQuoteBuilder (side, ask, bid));
		}

		/// <summary>
		/// Having Ask, reads Bid as an optional decimal.
		/// </summary>
		internal sealed class BidQuoteBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<QuoteParseResult>> {
			public BaseDef.Side side;
			internal BidQuoteBinder (BaseDef.Side side) {
				this.side = side;
			}
			public override JsonParseUtil.JsonParser<QuoteParseResult> Invoke (FSharpOption<decimal> ask) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<FSharpOption<decimal>> ("Bid", new NullableDecimalBid (new JTokenToDecimalBid ())),
					new SideQuoteBinder (side, ask));
		}

		/// <summary>
		/// The entry point of the quote chain. Given a side that has already been parsed, it reads
		/// Ask, then Bid, then Drv_TdySett, each as an optional decimal, and returns them with the
		/// side as one tuple.
		/// </summary>
		internal sealed class AskQuoteBinder : FSharpFunc<BaseDef.Side, JsonParseUtil.JsonParser<QuoteParseResult>> {
			internal AskQuoteBinder () {
			}
			public override JsonParseUtil.JsonParser<QuoteParseResult> Invoke (BaseDef.Side side) =>
				JsonParseUtil.jparser.Bind (
					JsonParseUtil.atAs<FSharpOption<decimal>> ("Ask", new NullableDecimalAsk (new JTokenToDecimalAsk ())),
					new BidQuoteBinder (side));
		}

		internal sealed class JTokenToStringG : FSharpFunc<JToken, string> {
			internal JTokenToStringG () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToStringH : FSharpFunc<JToken, string> {
			internal JTokenToStringH () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToStringI : FSharpFunc<JToken, string> {
			internal JTokenToStringI () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed class JTokenToStringJ : FSharpFunc<JToken, string> {
			internal JTokenToStringJ () {
			}
			public override string Invoke (JToken value) => TokenToString (value);
		}

		internal sealed partial class ForeignTotalsParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner[]>> {
			public PositionListViewModel @this;
			public string jpTotalPol;
			public string jpTotalPolPercent;
			public string usTotalPol;

			internal ForeignTotalsParser(PositionListViewModel @this, string jpTotalPol, string jpTotalPolPercent, string usTotalPol)
			{
			    this.@this = @this;
			    this.jpTotalPol = jpTotalPol;
			    this.jpTotalPolPercent = jpTotalPolPercent;
			    this.usTotalPol = usTotalPol;
			}
			/// <summary>
			/// The final step of the foreign totals chain. It maps the items of foreignMgr.Items to
			/// KVOwners with BuildForeignKvo, keeping their order, using the four totals strings
			/// read by the earlier steps. An empty item array gives an empty result.
			/// </summary>
			public override JsonParseUtil.JsonParser<KVOwner[]> Invoke (string usTotalPolPercent) {
				var rows = Array.ConvertAll (
					@this.foreignMgr.Items,
					item => BuildForeignKvo (@this, jpTotalPol, jpTotalPolPercent, usTotalPol, usTotalPolPercent, item));
				return JsonParseUtil.jparser.Return (rows);
			}
		}

		internal sealed partial class USStockParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner[]>> {
			public PositionListViewModel @this;
			public string jpTotalPol;
			public string jpTotalPolPercent;

			internal USStockParser(PositionListViewModel @this, string jpTotalPol, string jpTotalPolPercent)
			{
			    this.@this = @this;
			    this.jpTotalPol = jpTotalPol;
			    this.jpTotalPolPercent = jpTotalPolPercent;
			}
			/// <summary>
			/// Having the US total, reads USStockTotalPolPercent, with an empty string as the
			/// fallback.
			/// </summary>
			public override JsonParseUtil.JsonParser<KVOwner[]> Invoke (string usTotalPol) =>
				JsonParseUtil.jparser.Bind (
					OrDefault (JsonParseUtil.atAs<string> ("USStockTotalPolPercent", new JTokenToStringJ ()), ""),
					new ForeignTotalsParser (@this, jpTotalPol, jpTotalPolPercent, usTotalPol));
		}

		internal sealed partial class JPStockParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner[]>> {
			public PositionListViewModel @this;
			public string jpTotalPol;

			internal JPStockParser(PositionListViewModel @this, string jpTotalPol)
			{
			    this.@this = @this;
			    this.jpTotalPol = jpTotalPol;
			}
			/// <summary>
			/// The incoming value is the JP percent that was just read. This step then reads
			/// USStockTotalPol, with "-" as the fallback.
			/// </summary>
			public override JsonParseUtil.JsonParser<KVOwner[]> Invoke (string jpTotalPolPercent) =>
				JsonParseUtil.jparser.Bind (
					OrDefault (JsonParseUtil.atAs<string> ("USStockTotalPol", new JTokenToStringI ()), "-"),
					new USStockParser (@this, jpTotalPol, jpTotalPolPercent));
		}

		/// <summary>
		/// Starts from a jpTotalPol value read earlier. It then reads JPStockTotalPolPercent
		/// (fallback "-"), USStockTotalPol (fallback "-") and USStockTotalPolPercent (fallback "")
		/// in turn. The US percent is the only one of the three whose fallback is an empty string
		/// rather than "-".
		/// </summary>
		internal sealed class ForeignTotalsStarter : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner[]>> {
			public PositionListViewModel @this;
			public override JsonParseUtil.JsonParser<KVOwner[]> Invoke (string jpTotalPol) =>
				JsonParseUtil.jparser.Bind (
					OrDefault (JsonParseUtil.atAs<string> ("JPStockTotalPolPercent", new JTokenToStringH ()), "-"),
					new JPStockParser (@this, jpTotalPol));
		}

		/// <summary>
		/// Shows the row's DispFundType text in an immediate alert with an OK button, and does
		/// nothing when the text is null or empty. The argument must be a KVOwner, or the cast
		/// throws InvalidCastException.
		/// </summary>
		internal sealed class DispFundTypeAlert : FSharpFunc<object, Unit> {
			internal DispFundTypeAlert () {
			}
			public override Unit Invoke (object kv) {
				var dispFundType = ((KVOwner) kv).KeyValues["DispFundType"];
				if (!string.IsNullOrEmpty (dispFundType))
					ViewInteraction.showAlertImmediate (dispFundType, "OK");
				return null;
			}
		}

		/// <summary>
		/// Reacts to a commodity change. It updates the two total visibility flags, rebuilds the
		/// request around the new commodity code, empties the result list, hides the nothing-found
		/// and message views, sends a new request, and only then records the new commodity.
		/// </summary>
		internal sealed class CommodityChangeHandler : FSharpFunc<BaseDef.Commodity, Unit> {
			public PositionListViewModel @this;
			public FSharpFunc<bool, Unit> _setTotalMarketValVisible;
			public override Unit Invoke (BaseDef.Commodity c) {
				// Selecting the commodity that is already current does nothing, so no duplicate
				// request is sent.
				if (@this._curCmdy == c)
					return null;
				// Market value totals show only for Genbutsu and margin totals only for Sinyou.
				// Example: switching to Sinyou hides the first and shows the second, and any other
				// commodity hides both.
				_setTotalMarketValVisible.Invoke (c == BaseDef.Commodity.Genbutsu);
				@this._totalMarginValVisSub.Value = c == BaseDef.Commodity.Sinyou;
				// _reqCommodity is set between clearRequestString and updateRequestString, so the
				// rebuilt request string can include the new code. Invariant formatting keeps the
				// code free of culture-specific characters; for example, an enum value of 12
				// always becomes "12".
				@this.clearRequestString ();
				@this._reqCommodity = ((int) c).ToString (CultureInfo.InvariantCulture);
				// CheckThis throws if the view model's self reference has not been filled yet.
				LanguagePrimitives.IntrinsicFunctions.CheckThis (@this.@this.contents).ResultList.Clear ();
				@this.setNothingVisible.Invoke (false);
				@this.setMessageVisible.Invoke (false);
				@this.setOpenAcVis ();
				@this.updateRequestString ();
				@this._request ();
				// _curCmdy is updated last. If any earlier step throws, it keeps the old
				// commodity, so selecting the new one again is not skipped.
				@this._curCmdy = c;
				return null;
			}
		}

		/// <summary>
		/// Attaches a handler to commodity changes; the unsubscriber below removes it, and both
		/// must be given the same handler instance.
		/// </summary>
		internal sealed class CommodityChangedSubscriber : FSharpFunc<FSharpHandler<BaseDef.Commodity>, Unit> {
			public CommonUtil.Subject<BaseDef.Commodity> eventTarget;
			internal CommodityChangedSubscriber (CommonUtil.Subject<BaseDef.Commodity> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<BaseDef.Commodity> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		internal sealed class CommodityChangedUnsubscriber : FSharpFunc<FSharpHandler<BaseDef.Commodity>, Unit> {
			public CommonUtil.Subject<BaseDef.Commodity> eventTarget;
			internal CommodityChangedUnsubscriber (CommonUtil.Subject<BaseDef.Commodity> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<BaseDef.Commodity> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts the curried commodity callback to the delegate's (sender, value) shape.
		/// </summary>
		internal sealed class CommodityDelegateInvoker {
			public FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback;
			public CommodityDelegateInvoker (FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke (object sender, BaseDef.Commodity args) {
				FSharpFunc<object, BaseDef.Commodity>.InvokeFast (callback, sender, args);
			}
		}

		internal sealed class CommodityHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>>, FSharpHandler<BaseDef.Commodity>> {
			internal CommodityHandlerFactory () {
			}
			public override FSharpHandler<BaseDef.Commodity> Invoke (FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback) =>
				new FSharpHandler<BaseDef.Commodity> (new CommodityDelegateInvoker (callback).Invoke);
		}

		/// <summary>
		/// Forwards a refine-search result to the list view model's _evtRefineExecuteResult.
		/// </summary>
		internal sealed class RefineExecuteResultForwarder : FSharpFunc<RefineExecuteResultMessage, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (RefineExecuteResultMessage msg) {
				@this._evtRefineExecuteResult (msg);
				return null;
			}
		}

		/// <summary>
		/// Enables use for any user except OpenUser, compared with F# generic equality. It clears
		/// all list data unless the user is an AccUser. An OpenUser is therefore both disabled and
		/// cleared.
		/// </summary>
		internal sealed class UserChangeHandler : FSharpFunc<User, Unit> {
			public PositionListViewModel @this;
			public FSharpFunc<bool, Unit> setCanUse;
			public override Unit Invoke (User user) {
				setCanUse.Invoke (!user.Equals (User.OpenUser, LanguagePrimitives.GenericEqualityComparer));
				if (!(user is User.AccUser))
					@this.allClear ();
				return null;
			}
		}

		/// <summary>
		/// Passes f to GlobalDef.beginInvokeOnMainThread and returns Unit without using any result
		/// from f.
		/// </summary>
		internal sealed class BeginInvokeMainThread : FSharpFunc<FSharpFunc<Unit, Unit>, Unit> {
			internal BeginInvokeMainThread () {
			}
			public override Unit Invoke (FSharpFunc<Unit, Unit> f) {
				GlobalDef.beginInvokeOnMainThread (f);
				return null;
			}
		}

		/// <summary>
		/// Resets the request string and then rebuilds it before allClear drops the current data.
		/// The order matters, because updateRequestString works on the string that
		/// clearRequestString has just reset.
		/// </summary>
		internal sealed class ClearAndUpdateRequest : FSharpFunc<Unit, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (Unit unitVar0) {
				@this.clearRequestString ();
				@this.updateRequestString ();
				@this.allClear ();
				return null;
			}
		}

		internal sealed class RefineViewShower : FSharpFunc<object, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (object _) {
				@this._refineViewShow ();
				return null;
			}
		}

		/// <summary>
		/// A command action that does nothing and returns Unit.
		/// </summary>
		internal sealed class NoOpUnitHandler : FSharpFunc<object, Unit> {
			internal NoOpUnitHandler () {
			}
			public override Unit Invoke (object _) => null;
		}

		/// <summary>
		/// Opens an overlay built from a new ModelCommonUtil.ExRateVM inside a new BottomOverwrapVM
		/// on each call, so no state carries over from the previous time it was shown.
		/// </summary>
		internal sealed class ExRateOverwrapShower : FSharpFunc<object, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (object _) =>
				@this.postVMsg.Invoke (ViewMessage.NewVMOverwrap (new ModelCommonUtil.ExRateVM (), new BottomOverwrapVM ()));
		}

		/// <summary>
		/// A fold step that builds a Ticket string from the row's SecT, Symbol and Exchange and
		/// puts it in front of the accumulated sequence. Each new ticket therefore lands first.
		/// Example: folding rows A then B gives [B, A].
		/// </summary>
		internal sealed class AccumulateTicketStrings : OptimizedClosures.FSharpFunc<IEnumerable<string>, IKVOwner, IEnumerable<string>> {
			internal AccumulateTicketStrings () {
			}
			public override IEnumerable<string> Invoke (IEnumerable<string> acc, IKVOwner x) {
				var ticket = new BaseDef.Ticket (ModelCommonUtil.kvSecT (x), x.KeyValues["Symbol"], ModelCommonUtil.sToEx (x.KeyValues["Exchange"])).ToString ();
				return SeqModule.Append (FSharpList<string>.Cons (ticket, FSharpList<string>.Empty), acc);
			}
		}

		/// <summary>
		/// True for any owner that is not equal to the captured one under F# generic equality. As a
		/// filter, it drops that owner and keeps the rest.
		/// </summary>
		internal sealed class NotEqualsKvOwner : FSharpFunc<IKVOwner, bool> {
			public IKVOwner kvOwner;
			internal NotEqualsKvOwner (IKVOwner kvOwner) {
				this.kvOwner = kvOwner;
			}
			public override bool Invoke (IKVOwner x) =>
				!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic (x, kvOwner);
		}

		/// <summary>
		/// StringComposer and its factory apply a curried two-string function. The factory applies
		/// firstFunc to the first string and wraps the partial result, which then takes the second
		/// string. Example: with firstFunc = a =&gt; b =&gt; a + b, factory.Invoke("x").Invoke("y")
		/// gives "xy". Variants B to D behave the same.
		/// </summary>
		internal sealed class StringComposer : FSharpFunc<string, string> {
			public FSharpFunc<string, string> secondFunc;
			internal StringComposer (FSharpFunc<string, string> secondFunc) {
				this.secondFunc = secondFunc;
			}
			public override string Invoke (string arg) => secondFunc.Invoke (arg);
		}

		internal sealed class StringComposerFactory : FSharpFunc<string, FSharpFunc<string, string>> {
			public FSharpFunc<string, FSharpFunc<string, string>> firstFunc;
			internal StringComposerFactory (FSharpFunc<string, FSharpFunc<string, string>> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override FSharpFunc<string, string> Invoke (string arg) => new StringComposer (firstFunc.Invoke (arg));
		}

		/// <summary>
		/// Flattens the whole token into key/value pairs through RestUtil.FlattenJson, with false
		/// and an empty prefix. The cast throws InvalidCastException unless the token is a JObject.
		/// </summary>
		internal sealed class LdfRowsGetter : FSharpFunc<JToken, IEnumerable<StringPair>> {
			internal LdfRowsGetter () {
			}
			public override IEnumerable<StringPair> Invoke (JToken x) => RestUtil.FlattenJson (false, "", (JObject) x);
		}

		/// <summary>
		/// An FSharpTypeFunc that produces a SpecializedRowsParser&lt;T&gt; for whatever T it is
		/// specialised at. The parser ignores the T slot and builds its rows for the factory's view
		/// model.
		/// </summary>
		internal sealed class SpecializeFactory : FSharpTypeFunc {
			public PositionListViewModel @this;
			public override object Specialize<T> () => new SpecializedRowsParser<T> (@this, this);
		}

		internal sealed partial class SpecializedRowsParser<T> : FSharpFunc<Tuple<T, JToken>, IEnumerable<StringPair>> {
			public PositionListViewModel @this;
			public SpecializeFactory factory;

			internal SpecializedRowsParser(PositionListViewModel @this, SpecializeFactory factory)
			{
			    this.@this = @this;
			    this.factory = factory;
			}
			public override IEnumerable<StringPair> Invoke (Tuple<T, JToken> tupledArg) =>
				BuildPositionRows (factory.@this, tupledArg);
		}

		/// <summary>
		/// Upcasts the JObject to JToken so that an object-keyed row can use the same
		/// BuildPositionRows path as the generic parser.
		/// </summary>
		internal sealed class ParseRowsFromObject : FSharpFunc<Tuple<string, JObject>, IEnumerable<StringPair>> {
			public PositionListViewModel @this;
			public override IEnumerable<StringPair> Invoke (Tuple<string, JObject> tupledArg) =>
				BuildPositionRows (@this, new Tuple<string, JToken> (tupledArg.Item1, tupledArg.Item2));
		}

		/// <summary>
		/// Builds the same Ticket string as AccumulateTicketStrings, for a single row. The row must
		/// have Symbol and Exchange keys.
		/// </summary>
		internal sealed class TicketStringFromKv : FSharpFunc<KVOwner, string> {
			internal TicketStringFromKv () {
			}
			public override string Invoke (KVOwner x) =>
				new BaseDef.Ticket (ModelCommonUtil.kvSecT (x), x.KeyValues["Symbol"], ModelCommonUtil.sToEx (x.KeyValues["Exchange"])).ToString ();
		}

		/// <summary>
		/// Runs the view model's convSAF on each token it receives.
		/// </summary>
		internal sealed class ConvSafHandler : FSharpFunc<JToken, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (JToken jt) {
				@this.convSAF (jt);
				return null;
			}
		}

		/// <summary>
		/// Does nothing; NoOpUnit2 is the same.
		/// </summary>
		internal sealed class ReturnUnitNoOp : FSharpFunc<Unit, Unit> {
			internal ReturnUnitNoOp () {
			}
			public override Unit Invoke (Unit _) => null;
		}

		internal sealed class JTokenToIntC : FSharpFunc<JToken, int> {
			internal JTokenToIntC () {
			}
			public override int Invoke (JToken value) => (int) value;
		}

		internal sealed class NullableIntParserB : FSharpFunc<JToken, FSharpOption<int>> {
			public FSharpFunc<JToken, int> converter;
			internal NullableIntParserB (FSharpFunc<JToken, int> converter) {
				this.converter = converter;
			}
			public override FSharpOption<int> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		internal sealed class JTokenToIntD : FSharpFunc<JToken, int> {
			internal JTokenToIntD () {
			}
			public override int Invoke (JToken value) => (int) value;
		}

		internal sealed class NullableIntParserC : FSharpFunc<JToken, FSharpOption<int>> {
			public FSharpFunc<JToken, int> converter;
			internal NullableIntParserC (FSharpFunc<JToken, int> converter) {
				this.converter = converter;
			}
			public override FSharpOption<int> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		internal sealed class JTokenToIntE : FSharpFunc<JToken, int> {
			internal JTokenToIntE () {
			}
			public override int Invoke (JToken value) => (int) value;
		}

		internal sealed class NullableIntParserD : FSharpFunc<JToken, FSharpOption<int>> {
			public FSharpFunc<JToken, int> converter;
			internal NullableIntParserD (FSharpFunc<JToken, int> converter) {
				this.converter = converter;
			}
			public override FSharpOption<int> Invoke (JToken jt) => JsonParseUtil.nullOr (converter, jt);
		}

		/// <summary>
		/// Matches a pair whose key equals the captured key, compared ordinally and
		/// case-sensitively. Example: key "Symbol" matches ("Symbol", x) but not ("symbol", x).
		/// </summary>
		internal sealed class KeyMatcher : FSharpFunc<StringPair, bool> {
			public string key;
			internal KeyMatcher (string key) {
				this.key = key;
			}
			public override bool Invoke (StringPair x) => string.Equals (x.Item1, key);
		}

		/// <summary>
		/// The counterpart of SpecializeFactory for BuildCalcPolRows: it produces a
		/// SpecializedForeignParser&lt;T&gt; tied to this factory's view model.
		/// </summary>
		internal sealed class SpecializeFactoryB : FSharpTypeFunc {
			public PositionListViewModel @this;
			public override object Specialize<T> () => new SpecializedForeignParser<T> (@this, this);
		}

		internal sealed partial class SpecializedForeignParser<T> : FSharpFunc<Tuple<T, IKVOwner, IEnumerable<StringPair>>, IEnumerable<StringPair>> {
			public PositionListViewModel @this;
			public SpecializeFactoryB factory;

			internal SpecializedForeignParser(PositionListViewModel @this, SpecializeFactoryB factory)
			{
			    this.@this = @this;
			    this.factory = factory;
			}
			public override IEnumerable<StringPair> Invoke (Tuple<T, IKVOwner, IEnumerable<StringPair>> tupledArg) =>
				BuildCalcPolRows (factory.@this, tupledArg);
		}

		/// <summary>
		/// Flattens only the nested Symbol value. When that key is absent, x["Symbol"] is null and
		/// the cast passes null on to FlattenJson, while a value that is not an object throws
		/// InvalidCastException.
		/// </summary>
		internal sealed class SymbolRowsGetter : FSharpFunc<JToken, IEnumerable<StringPair>> {
			internal SymbolRowsGetter () {
			}
			public override IEnumerable<StringPair> Invoke (JToken x) => RestUtil.FlattenJson (false, "", (JObject) x["Symbol"]);
		}

		/// <summary>
		/// Upcasts the KVOwner to IKVOwner so that concrete rows can use the same BuildCalcPolRows
		/// path.
		/// </summary>
		internal sealed class TupleRowsParser : FSharpFunc<Tuple<string, KVOwner, IEnumerable<StringPair>>, IEnumerable<StringPair>> {
			public PositionListViewModel @this;
			public override IEnumerable<StringPair> Invoke (Tuple<string, KVOwner, IEnumerable<StringPair>> tupledArg) =>
				BuildCalcPolRows (@this, new Tuple<string, IKVOwner, IEnumerable<StringPair>> (tupledArg.Item1, tupledArg.Item2, tupledArg.Item3));
		}

		/// <summary>
		/// Pulls ProfitOrLoss from the row map. TryFind gives None when the key is missing, and
		/// toDecimal decides what that becomes. ProfitOrLossGetter2 is identical.
		/// </summary>
		internal sealed class ProfitOrLossGetter : FSharpFunc<KVOwner, decimal> {
			public PositionListViewModel @this;
			public override decimal Invoke (KVOwner kv) => @this.toDecimal (MapModule.TryFind ("ProfitOrLoss", kv.KeyValues.map));
		}

		/// <summary>
		/// Reads PositionValue in the same way; PositionValueGetter2 is identical.
		/// </summary>
		internal sealed class PositionValueGetter : FSharpFunc<KVOwner, decimal> {
			public PositionListViewModel @this;
			public override decimal Invoke (KVOwner kv) => @this.toDecimal (MapModule.TryFind ("PositionValue", kv.KeyValues.map));
		}

		/// <summary>
		/// Reads MarketValue in the same way, for summing or sorting by market value.
		/// </summary>
		internal sealed class MarketValueGetter : FSharpFunc<KVOwner, decimal> {
			public PositionListViewModel @this;
			public override decimal Invoke (KVOwner kv) => @this.toDecimal (MapModule.TryFind ("MarketValue", kv.KeyValues.map));
		}

		internal sealed class ProfitOrLossGetter2 : FSharpFunc<KVOwner, decimal> {
			public PositionListViewModel @this;
			public override decimal Invoke (KVOwner kv) => @this.toDecimal (MapModule.TryFind ("ProfitOrLoss", kv.KeyValues.map));
		}

		internal sealed class PositionValueGetter2 : FSharpFunc<KVOwner, decimal> {
			public PositionListViewModel @this;
			public override decimal Invoke (KVOwner kv) => @this.toDecimal (MapModule.TryFind ("PositionValue", kv.KeyValues.map));
		}

		/// <summary>
		/// Reads the raw SecurityType string of a row; the indexer is used without a presence
		/// check.
		/// </summary>
		internal sealed class SecurityTypeGetter : FSharpFunc<KVOwner, string> {
			internal SecurityTypeGetter () {
			}
			public override string Invoke (KVOwner x) => x.KeyValues["SecurityType"];
		}

		internal sealed class JTokenToDecimalC : FSharpFunc<JToken, decimal> {
			internal JTokenToDecimalC () {
			}
			public override decimal Invoke (JToken value) => (decimal) value;
		}

		/// <summary>
		/// Lifts an already-known decimal into a parser that yields it without reading JSON.
		/// </summary>
		internal sealed class DecimalReturnParser : FSharpFunc<decimal, JsonParseUtil.JsonParser<decimal>> {
			internal DecimalReturnParser () {
			}
			public override JsonParseUtil.JsonParser<decimal> Invoke (decimal value) => JsonParseUtil.jparser.Return (value);
		}

		/// <summary>
		/// Publishes a new value into _ttbSub. BuildCalcPolRows reads that subject when it calls
		/// calcPLForKV, so rows computed after this call use the new value.
		/// </summary>
		internal sealed class TtbSetter : FSharpFunc<decimal, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (decimal ttb) {
				@this._ttbSub.Value = ttb;
				return null;
			}
		}

		internal sealed class NoOpUnit2 : FSharpFunc<Unit, Unit> {
			internal NoOpUnit2 () {
			}
			public override Unit Invoke (Unit _) => null;
		}

		internal sealed class StringComposerB : FSharpFunc<string, string> {
			public FSharpFunc<string, string> secondFunc;
			internal StringComposerB (FSharpFunc<string, string> secondFunc) {
				this.secondFunc = secondFunc;
			}
			public override string Invoke (string arg) => secondFunc.Invoke (arg);
		}

		internal sealed class StringComposerFactoryB : FSharpFunc<string, FSharpFunc<string, string>> {
			public FSharpFunc<string, FSharpFunc<string, string>> firstFunc;
			internal StringComposerFactoryB (FSharpFunc<string, FSharpFunc<string, string>> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override FSharpFunc<string, string> Invoke (string arg) => new StringComposerB (firstFunc.Invoke (arg));
		}

		internal sealed class ConvFHandler : FSharpFunc<JToken, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (JToken jt) {
				@this.convF (jt);
				return null;
			}
		}

		/// <summary>
		/// Builds the query fragment from _qutQP with duplicates removed, keeping the order of
		/// first occurrence. Example: ["a", "b", "a"] gives "Ticket=a,b". An empty list gives just
		/// "Ticket=".
		/// </summary>
		internal sealed class TicketStringGetter : FSharpFunc<Unit, string> {
			public PositionListViewModel @this;
			public override string Invoke (Unit unitVar0) =>
				"Ticket=" + string.Join (",", SeqModule.Distinct (@this._qutQP));
		}

		/// <summary>
		/// Runs convSAF on the token, in the same way as ConvSafHandler.
		/// </summary>
		internal sealed class ConvpFHandler : FSharpFunc<JToken, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (JToken jt) {
				@this.convSAF (jt);
				return null;
			}
		}

		/// <summary>
		/// Runs the view model's convF on the token, like ConvFHandler.
		/// </summary>
		internal sealed class ConvFHandler2 : FSharpFunc<JToken, Unit> {
			public PositionListViewModel @this;
			public override Unit Invoke (JToken jt) {
				@this.convF (jt);
				return null;
			}
		}

		internal sealed class StringComposerC : FSharpFunc<string, string> {
			public FSharpFunc<string, string> secondFunc;
			internal StringComposerC (FSharpFunc<string, string> secondFunc) {
				this.secondFunc = secondFunc;
			}
			public override string Invoke (string arg) => secondFunc.Invoke (arg);
		}

		internal sealed class StringComposerFactoryC : FSharpFunc<string, FSharpFunc<string, string>> {
			public FSharpFunc<string, FSharpFunc<string, string>> firstFunc;
			internal StringComposerFactoryC (FSharpFunc<string, FSharpFunc<string, string>> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override FSharpFunc<string, string> Invoke (string arg) => new StringComposerC (firstFunc.Invoke (arg));
		}

		internal sealed class StringComposerD : FSharpFunc<string, string> {
			public FSharpFunc<string, string> secondFunc;
			internal StringComposerD (FSharpFunc<string, string> secondFunc) {
				this.secondFunc = secondFunc;
			}
			public override string Invoke (string arg) => secondFunc.Invoke (arg);
		}

		internal sealed class StringComposerFactoryD : FSharpFunc<string, FSharpFunc<string, string>> {
			public FSharpFunc<string, FSharpFunc<string, string>> firstFunc;
			internal StringComposerFactoryD (FSharpFunc<string, FSharpFunc<string, string>> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override FSharpFunc<string, string> Invoke (string arg) => new StringComposerD (firstFunc.Invoke (arg));
		}

		/// <summary>
		/// These four classes apply a curried function of three strings and an int, one argument at
		/// a time. StringStringIntFactory takes the first string, StringIntFactory the second,
		/// IntStringFactory the third and IntStringConverter the int, and each applies the wrapped
		/// function to its argument.
		/// </summary>
		internal sealed class IntStringConverter : FSharpFunc<int, string> {
			public FSharpFunc<int, string> fourthFunc;
			internal IntStringConverter (FSharpFunc<int, string> fourthFunc) {
				this.fourthFunc = fourthFunc;
			}
			public override string Invoke (int arg) => fourthFunc.Invoke (arg);
		}

		internal sealed class IntStringFactory : FSharpFunc<string, FSharpFunc<int, string>> {
			public FSharpFunc<string, FSharpFunc<int, string>> thirdFunc;
			internal IntStringFactory (FSharpFunc<string, FSharpFunc<int, string>> thirdFunc) {
				this.thirdFunc = thirdFunc;
			}
			public override FSharpFunc<int, string> Invoke (string arg) => new IntStringConverter (thirdFunc.Invoke (arg));
		}

		internal sealed class StringIntFactory : FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, string>>> {
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, string>>> secondFunc;
			internal StringIntFactory (FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, string>>> secondFunc) {
				this.secondFunc = secondFunc;
			}
			public override FSharpFunc<string, FSharpFunc<int, string>> Invoke (string arg) => new IntStringFactory (secondFunc.Invoke (arg));
		}

		internal sealed class StringStringIntFactory : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, string>>>> {
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, string>>>> firstFunc;
			internal StringStringIntFactory (FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, string>>>> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, string>>> Invoke (string arg) => new StringIntFactory (firstFunc.Invoke (arg));
		}

		/// <summary>
		/// Together with StringComposerFactoryE and StringStringFactory, this applies a curried
		/// three-string function one argument at a time, as StringComposer does for two.
		/// </summary>
		internal sealed class StringComposerE : FSharpFunc<string, string> {
			public FSharpFunc<string, string> thirdFunc;
			internal StringComposerE (FSharpFunc<string, string> thirdFunc) {
				this.thirdFunc = thirdFunc;
			}
			public override string Invoke (string arg) => thirdFunc.Invoke (arg);
		}

		internal sealed class StringComposerFactoryE : FSharpFunc<string, FSharpFunc<string, string>> {
			public FSharpFunc<string, FSharpFunc<string, string>> secondFunc;
			internal StringComposerFactoryE (FSharpFunc<string, FSharpFunc<string, string>> secondFunc) {
				this.secondFunc = secondFunc;
			}
			public override FSharpFunc<string, string> Invoke (string arg) => new StringComposerE (secondFunc.Invoke (arg));
		}

		internal sealed class StringStringFactory : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> {
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> firstFunc;
			internal StringStringFactory (FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override FSharpFunc<string, FSharpFunc<string, string>> Invoke (string arg) => new StringComposerFactoryE (firstFunc.Invoke (arg));
		}

		/// <summary>
		/// Adapts a predicate over IKVOwner so it can be applied to KVOwner rows; KvOwnerPredicate2
		/// is identical.
		/// </summary>
		internal sealed class KvOwnerPredicate : FSharpFunc<KVOwner, bool> {
			public FSharpFunc<IKVOwner, bool> firstFunc;
			internal KvOwnerPredicate (FSharpFunc<IKVOwner, bool> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override bool Invoke (KVOwner arg) => firstFunc.Invoke (arg);
		}

		internal sealed class KvOwnerPredicate2 : FSharpFunc<KVOwner, bool> {
			public FSharpFunc<IKVOwner, bool> firstFunc;
			internal KvOwnerPredicate2 (FSharpFunc<IKVOwner, bool> firstFunc) {
				this.firstFunc = firstFunc;
			}
			public override bool Invoke (KVOwner arg) => firstFunc.Invoke (arg);
		}

		/// <summary>
		/// Matches rows with the same Symbol, SecurityType and Exchange as the captured owner and
		/// exactly the given Side text. The checks stop at the first mismatch, and Side is compared
		/// as a plain string, so "1" does not match "01".
		/// </summary>
		internal sealed class SideKvPredicate : FSharpFunc<IKVOwner, bool> {
			public IKVOwner kvOwner;
			public string side;
			internal SideKvPredicate (IKVOwner kvOwner, string side) {
				this.kvOwner = kvOwner;
				this.side = side;
			}
			public override bool Invoke (IKVOwner kv) =>
				KvFieldEquals (kvOwner, kv, "Symbol")
				&& KvFieldEquals (kvOwner, kv, "SecurityType")
				&& KvFieldEquals (kvOwner, kv, "Exchange")
				&& string.Equals (side, kv.KeyValues["Side"]);
		}

		/// <summary>
		/// Ignores the event argument and selects the list for the view model's current _commodity
		/// value.
		/// </summary>
		internal sealed class CommodityHomeSelector : FSharpFunc<BaseDef.Commodity, Unit> {
			public HomePositionListViewModel @this;
			public override Unit Invoke (BaseDef.Commodity _) {
				@this.selectPosList (@this._commodity.Value);
				return null;
			}
		}

		/// <summary>
		/// Attaches and, through the unsubscriber below, detaches home-list commodity handlers; the
		/// same handler instance has to be used for both.
		/// </summary>
		internal sealed class HomeCommoditySubscriber : FSharpFunc<FSharpHandler<BaseDef.Commodity>, Unit> {
			public CommonUtil.Subject<BaseDef.Commodity> eventTarget;
			internal HomeCommoditySubscriber (CommonUtil.Subject<BaseDef.Commodity> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<BaseDef.Commodity> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		internal sealed class HomeCommodityUnsubscriber : FSharpFunc<FSharpHandler<BaseDef.Commodity>, Unit> {
			public CommonUtil.Subject<BaseDef.Commodity> eventTarget;
			internal HomeCommodityUnsubscriber (CommonUtil.Subject<BaseDef.Commodity> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke (FSharpHandler<BaseDef.Commodity> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts the curried home commodity callback to the delegate's (sender, value) shape.
		/// </summary>
		internal sealed class HomeCommodityDelegateInvoker {
			public FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback;
			public HomeCommodityDelegateInvoker (FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke (object sender, BaseDef.Commodity args) {
				FSharpFunc<object, BaseDef.Commodity>.InvokeFast (callback, sender, args);
			}
		}

		internal sealed class HomeCommodityHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>>, FSharpHandler<BaseDef.Commodity>> {
			internal HomeCommodityHandlerFactory () {
			}
			public override FSharpHandler<BaseDef.Commodity> Invoke (FSharpFunc<object, FSharpFunc<BaseDef.Commodity, Unit>> callback) =>
				new FSharpHandler<BaseDef.Commodity> (new HomeCommodityDelegateInvoker (callback).Invoke);
		}

		internal sealed partial class ResetHomeList : FSharpFunc<Unit, Unit> {
			public HomePositionListViewModel @this;

			internal ResetHomeList(HomePositionListViewModel @this)
			{
			    this.@this = @this;
			}
			/// <summary>
			/// Resets the home list. It hides the list and nothing-found views, empties the
			/// per-commodity result map, the total rows, the selected positions and the result
			/// list, and reinitialises the loading view model. Only after all of that does it send
			/// a new request, and only if shouldReq allows one.
			/// </summary>
			public override Unit Invoke (Unit unitVar0) {
				@this.setListVisible.Invoke (false);
				@this.setNothingVisible.Invoke (false);
				@this._resultMap = MapModule.Empty<BaseDef.Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>> ();
				Items.ObservableItems<ValUnitRowVM> totalValList = @this._totalValList;
				// _items is replaced directly, so _itemsChgdEvt is triggered by hand to tell
				// listeners that the total rows are now empty.
				totalValList._items = new ValUnitRowVM[0];
				totalValList._itemsChgdEvt.Trigger (null);
				@this._selectedPosListSub.Value = new KVOwner[0];
				// CheckThis throws if the view model's self reference is not set yet.
				LanguagePrimitives.IntrinsicFunctions.CheckThis (@this.@this.contents).ResultList.Clear ();
				LanguagePrimitives.IntrinsicFunctions.CheckThis (@this.@this.contents).LoadingVM.Init ();
				if (@this.shouldReq ())
					@this.request ();
				return null;
			}
		}

		/// <summary>
		/// Schedules a new ResetHomeList on the main thread for every user change, whatever the new
		/// user is.
		/// </summary>
		internal sealed class HomeUserHandler : FSharpFunc<User, Unit> {
			public HomePositionListViewModel @this;
			public override Unit Invoke (User user) {
				GlobalDef.beginInvokeOnMainThread (new ResetHomeList (@this));
				return null;
			}
		}

		/// <summary>
		/// True only for AccUser cases of User.
		/// </summary>
		internal sealed class AccUserPredicate : FSharpFunc<User, bool> {
			internal AccUserPredicate () {
			}
			public override bool Invoke (User user) => user is User.AccUser;
		}

		/// <summary>
		/// Matches the row whose Id value equals the captured id, compared ordinally; a row without
		/// an Id key makes the indexer lookup decide what happens.
		/// </summary>
		internal sealed class IdPredicate : FSharpFunc<KVOwner, bool> {
			public string id;
			internal IdPredicate (string id) {
				this.id = id;
			}
			public override bool Invoke (KVOwner x) => string.Equals (x.KeyValues["Id"], id);
		}

		/// <summary>
		/// Pairs a commodity with its position collection and its total rows taken from jt. The
		/// shape matches the value type of _resultMap, keyed by commodity.
		/// </summary>
		internal sealed class HomeCommodityTotals : FSharpFunc<BaseDef.Commodity, Tuple<BaseDef.Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>>> {
			public HomePositionListViewModel @this;
			public JToken jt;
			public override Tuple<BaseDef.Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>> Invoke (BaseDef.Commodity com) =>
				new Tuple<BaseDef.Commodity, Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]>> (
					com,
					new Tuple<ObservableCollection<KVOwner>, ValUnitRowVM[]> (@this.toPosList (com), @this.toTotalValList (jt, com)));
		}

		/// <summary>
		/// Runs the home view model's convF on each token it receives.
		/// </summary>
		internal sealed class HomeConvF : FSharpFunc<JToken, Unit> {
			public HomePositionListViewModel @this;
			public override Unit Invoke (JToken jt) {
				@this.convF (jt);
				return null;
			}
		}
	}
}
