using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using ValidateArgs = System.Tuple<bool, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>;
using BaseDef = MELSALIN.Model.BaseDef;
using CommonType = MELSALIN.Model.CommonType;

namespace Trading.Orders
{
	/// <summary>
	/// 銘柄検索VM用の共通処理
	/// </summary>
	internal static partial class SymbolSearchUtil {

		#region オプション銘柄の比較
		/// <summary>
		/// Orders two option items by SymbolText, then SymbolNameText, then StrikePriceValue, then
		/// PutCallText and finally AtmFlag, stopping at the first field that differs; the Unit
		/// argument is ignored. Strings are compared ordinally, by character code, so the order
		/// does not depend on the current culture. Example: two items with equal symbol and name
		/// and strikes of 100 and 105 get a negative result from the decimal comparison, and
		/// PutCallText and AtmFlag are never read.
		/// </summary>
		internal static int CompareOptionItemsWithUnit(OptionSymbolSearchItem self, OptionSymbolSearchItem other, Unit unitVar) {
			int result = string.CompareOrdinal(self.SymbolText, other.SymbolText);
			if (result != 0)
				return result;
			result = string.CompareOrdinal(self.SymbolNameText, other.SymbolNameText);
			if (result != 0)
				return result;
			result = decimal.Compare(self.StrikePriceValue, other.StrikePriceValue);
			if (result != 0)
				return result;
			result = string.CompareOrdinal(self.PutCallText, other.PutCallText);
			if (result != 0)
				return result;
			// AtmFlag is a bool, so when every earlier field is equal an item with false sorts
			// before one with true.
			return self.AtmFlag.CompareTo(other.AtmFlag);
		}

		/// <summary>
		/// Applies the same five-field ordinal ordering as CompareOptionItemsWithUnit, field for
		/// field, so both return the same sign for any pair of items; an ordering change has to be
		/// made in both to keep them in step.
		/// </summary>
		internal static int CompareOptionItems(OptionSymbolSearchItem self, OptionSymbolSearchItem other, Unit unitVar) {
			int result = string.CompareOrdinal(self.SymbolText, other.SymbolText);
			if (result != 0)
				return result;
			result = string.CompareOrdinal(self.SymbolNameText, other.SymbolNameText);
			if (result != 0)
				return result;
			result = decimal.Compare(self.StrikePriceValue, other.StrikePriceValue);
			if (result != 0)
				return result;
			result = string.CompareOrdinal(self.PutCallText, other.PutCallText);
			if (result != 0)
				return result;
			return self.AtmFlag.CompareTo(other.AtmFlag);
		}
		#endregion

		#region 検索結果の反映
		/// <summary>
		/// Appends each item of lst to vm._resultList in enumeration order without clearing the
		/// list first. It then routes the validation of every cell now in _resultList to
		/// vm._onValidate, and only after that calls setVis with true. The adding must come first
		/// because the second pass walks _resultList itself, not lst. An empty lst adds nothing but
		/// still shows the list.
		/// </summary>
		internal static void ReplaceIndexResults<T>(IndexSymbolSearchVM vm, IEnumerable<T> lst) where T : IndexSymbolSearchCellVM {
			SeqModule.Iterate(new IndexCollectionAdder<T>(vm._resultList), lst);
			SeqModule.Iterate<IndexSymbolSearchCellVM>(new IndexValidateSubscriber(vm), vm._resultList);
			vm.setVis.Invoke(true);
		}

		/// <summary>
		/// Runs the same three steps as ReplaceIndexResults for future cells: append lst to
		/// _resultList, subscribe validation on every cell in _resultList, then show the list.
		/// </summary>
		internal static void ReplaceFutureResults<T>(FutureSymbolSearchVM vm, IEnumerable<T> lst) where T : FutureSymbolSearchCellVM {
			SeqModule.Iterate(new FutureCollectionAdder<T>(vm._resultList), lst);
			SeqModule.Iterate<FutureSymbolSearchCellVM>(new FutureValidateSubscriber(vm), vm._resultList);
			vm.setVis.Invoke(true);
		}

		/// <summary>
		/// Runs the same three steps as ReplaceIndexResults for FX cells: append, subscribe every
		/// cell in _resultList, then setVis(true).
		/// </summary>
		internal static void ReplaceFXResults<T>(FXSymbolSearchVM vm, IEnumerable<T> lst) where T : FXSymbolSearchCellVM {
			SeqModule.Iterate(new FXCollectionAdder<T>(vm._resultList), lst);
			SeqModule.Iterate<FXSymbolSearchCellVM>(new FXValidateSubscriber(vm), vm._resultList);
			vm.setVis.Invoke(true);
		}

		/// <summary>
		/// Runs the same three steps as ReplaceIndexResults for CFD cells: append, subscribe every
		/// cell in _resultList, then setVis(true).
		/// </summary>
		internal static void ReplaceCFDResults<T>(CFDSymbolSearchVM vm, IEnumerable<T> lst) where T : CFDSymbolSearchCellVM {
			SeqModule.Iterate(new CFDCollectionAdder<T>(vm._resultList), lst);
			SeqModule.Iterate<CFDSymbolSearchCellVM>(new CFDValidateSubscriber(vm), vm._resultList);
			vm.setVis.Invoke(true);
		}

		/// <summary>
		/// Rebuilds the option grid from one parsed response. Delivery strings that parse as yyyyMM
		/// become (display text, raw string) pairs in _delivList, and the others are dropped. The
		/// items are then split by PutCallText and the grid is cleared. The two lists are walked
		/// together, so the n-th "1" item and the n-th "2" item form one row with the exchange read
		/// once from _exchangeType. Each new row is subscribed for validation and the grid is
		/// shown.
		/// </summary>
		internal static void LoadOptionResults(OptionSymbolSearchVM vm, BaseDef.SecT secT, bool init, IEnumerable<string> deliveries, IEnumerable<OptionSymbolSearchItem> items) {
			vm._delivList = SeqModule.ToList(SeqModule.Map(new ExpiryMonthFormatter(), SeqModule.Filter(new ExpiryMonthParser(), deliveries)));
			if (init && !vm._delivList.IsEmpty) {
				// On the first load the first valid expiry month becomes the selected one.
				// When no delivery string passes the `yyyyMM` filter, the selection is left as is.
				vm._deliverySub.Value = vm._delivList[0];
				vm._delivVM.NameSub.Value = vm._delivList[0].Item1;
			}
			// Both filters run over the whole items sequence. An item whose PutCallText is neither
			// "1" nor "2" ends up in neither list and gives no row.
			FSharpList<OptionSymbolSearchItem> calls = SeqModule.ToList(SeqModule.Filter(new OptionFilterFlagOne(), items));
			FSharpList<OptionSymbolSearchItem> puts = SeqModule.ToList(SeqModule.Filter(new OptionFilterFlagTwo(), items));
			// Unlike the Replace*Results helpers, the option grid is cleared before rows are
			// added, so each load replaces the previous rows instead of adding to them.
			vm._resultList.Clear();
			Tuple<BaseDef.ExchangeCode, string> exchange = vm._exchangeType.Value;
			// ListModule.Iterate2 requires both lists to have the same length and throws when they
			// differ, and then the validation subscriptions and setIsVisible below are not
			// reached. Example: three "1" items and three "2" items give three rows; three and two
			// make the call throw.
			ListModule.Iterate2<OptionSymbolSearchItem, OptionSymbolSearchItem>(new OptionCellAdder(secT, vm, exchange), calls, puts);
			SeqModule.Iterate<OptionSymbolSearchCellVM>(new OptionValidateSubscriber(vm), vm._resultList);
			vm.setIsVisible.Invoke(true);
		}

		/// <summary>
		/// Formats an int with the default format and the invariant culture, giving plain digits
		/// with a leading "-" for negatives whatever the user's regional settings; 12 becomes "12".
		/// </summary>
		internal static string FormatInt(int value) {
			return value.ToString(null, CultureInfo.InvariantCulture);
		}
		#endregion

		#region セル共通
		/// <summary>
		/// Command body that makes a search cell select itself. The object argument is ignored, so
		/// a command parameter has no effect; returning null is how a Unit result is given.
		/// </summary>
		internal sealed class SelectCellHandler : FSharpFunc<object, Unit> {
			public SymbolSearchCellVMBase owner;
			[DebuggerNonUserCode]
			internal SelectCellHandler(SymbolSearchCellVMBase owner)
			{
				this.owner = owner;
			}
			public override Unit Invoke(object _) {
				owner.select();
				return null;
			}
		}

		/// <summary>
		/// Flips a cell's selection: reads the current value from the _selected ref cell at invoke
		/// time, passes its negation to setSelected and returns whatever setSelected returns.
		/// </summary>
		internal sealed class ToggleSelectedHandler : FSharpFunc<Unit, Unit> {
			public SymbolSearchCellVMBase owner;
			[DebuggerNonUserCode]
			internal ToggleSelectedHandler(SymbolSearchCellVMBase owner)
			{
				this.owner = owner;
			}
			public override Unit Invoke(Unit _) {
				return owner.setSelected.Invoke(!owner._selected.contents);
			}
		}

		/// <summary>
		/// Passes validation arguments unchanged to validateEvent, so its subscribers see the same
		/// flag and continuation the caller supplied.
		/// </summary>
		internal sealed class ValidateEventRelay : FSharpFunc<ValidateArgs, Unit> {
			public FSharpEvent<ValidateArgs> validateEvent;
			internal ValidateEventRelay(FSharpEvent<ValidateArgs> validateEvent) {
				this.validateEvent = validateEvent;
			}
			public override Unit Invoke(ValidateArgs args) {
				validateEvent.Trigger(args);
				return null;
			}
		}

		/// <summary>
		/// Behaves exactly as ValidateEventRelay: the (bool, continuation) tuple goes to Trigger as
		/// it is.
		/// </summary>
		internal sealed class ValidateEventForwarder : FSharpFunc<ValidateArgs, Unit> {
			public FSharpEvent<ValidateArgs> validateEvent;
			internal ValidateEventForwarder(FSharpEvent<ValidateArgs> validateEvent) {
				this.validateEvent = validateEvent;
			}
			public override Unit Invoke(ValidateArgs args) {
				validateEvent.Trigger(args);
				return null;
			}
		}
		#endregion

		#region オプションセル
		/// <summary>
		/// Maps an option row's subject, whose value pairs an item with a flag, to a RegisterItem.
		/// Only the item half is read; the security type and the exchange code and name come from
		/// the owning row, not from the item.
		/// </summary>
		internal sealed class OptionToRegisterItem : FSharpFunc<CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>, CommonType.RegisterItem> {
			public OptionSymbolSearchCellVM owner;
			[DebuggerNonUserCode]
			internal OptionToRegisterItem(OptionSymbolSearchCellVM owner)
			{
				this.owner = owner;
			}
			public override CommonType.RegisterItem Invoke(CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>> x) {
				OptionSymbolSearchItem item = x.Value.Item1;
				// SymbolText is passed for both of the first two string arguments, so the symbol
				// text and code text of the registered item are the same value.
				return new CommonType.RegisterItem(owner._secT, item.SymbolText, item.SymbolText, item.SymbolNameText, owner.exchange, owner.exchangeName);
			}
		}

		/// <summary>
		/// Returns the bool half of the subject's (item, flag) pair, so it can serve as a filter
		/// that keeps only flagged entries.
		/// </summary>
		internal sealed class OptionItemFlagSelector : FSharpFunc<CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>, bool> {
			public override bool Invoke(CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>> x) {
				return x.Value.Item2;
			}
		}

		/// <summary>
		/// Takes the value out of an F# option. None is represented as null, so this throws on None
		/// and should only receive values that RegisterItemHasValue has accepted.
		/// </summary>
		internal sealed class RegisterItemUnwrapper : FSharpFunc<FSharpOption<CommonType.RegisterItem>, CommonType.RegisterItem> {
			public override CommonType.RegisterItem Invoke(FSharpOption<CommonType.RegisterItem> x) {
				return x.Value;
			}
		}

		/// <summary>
		/// Tests for Some by comparing with null, which is how FSharpOption represents None.
		/// </summary>
		internal sealed class RegisterItemHasValue : FSharpFunc<FSharpOption<CommonType.RegisterItem>, bool> {
			public override bool Invoke(FSharpOption<CommonType.RegisterItem> x) {
				return x != null;
			}
		}

		/// <summary>
		/// Flips the put-side selection: reads _putSelected at invoke time and passes its negation
		/// to _setPutSelected, returning that call's result.
		/// </summary>
		internal sealed class TogglePutSelected : FSharpFunc<Unit, Unit> {
			public OptionSymbolSearchCellVM owner;
			[DebuggerNonUserCode]
			internal TogglePutSelected(OptionSymbolSearchCellVM owner)
			{
				this.owner = owner;
			}
			public override Unit Invoke(Unit _) {
				return owner._setPutSelected.Invoke(!owner._putSelected.contents);
			}
		}

		/// <summary>
		/// Call-side counterpart of TogglePutSelected. It reads _callSelected and writes through
		/// _setCallSelected, a separate ref cell and setter from the put side.
		/// </summary>
		internal sealed class ToggleCallSelected : FSharpFunc<Unit, Unit> {
			public OptionSymbolSearchCellVM owner;
			[DebuggerNonUserCode]
			internal ToggleCallSelected(OptionSymbolSearchCellVM owner)
			{
				this.owner = owner;
			}
			public override Unit Invoke(Unit _) {
				return owner._setCallSelected.Invoke(!owner._callSelected.contents);
			}
		}

		/// <summary>
		/// Command body that selects one side of an option row. The side is fixed when the object
		/// is built, through isPut, and the command argument is ignored.
		/// </summary>
		internal sealed class SelectOptionSide : FSharpFunc<object, Unit> {
			public OptionSymbolSearchCellVM owner;
			public bool isPut;
			[DebuggerNonUserCode]
			internal SelectOptionSide(OptionSymbolSearchCellVM owner, bool isPut)
			{
				this.owner = owner; this.isPut = isPut;
			}
			public override Unit Invoke(object _) {
				owner.select(isPut);
				return null;
			}
		}
		#endregion

		#region 株価指標Index
		/// <summary>
		/// Converts a JSON token to text. A null token becomes "", and a token that implements
		/// IFormattable, such as a Newtonsoft JValue, is formatted with the invariant culture, so
		/// the number 1.5 stays "1.5" under any locale. Any other token falls back to ToString.
		/// </summary>
		internal sealed class JTokenStringConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Handles the same three cases as JTokenStringConverter; the index chain uses it for the
		/// SymbolName field.
		/// </summary>
		internal sealed class JTokenNameConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Reads the token with Newtonsoft's explicit int conversion and casts the number straight
		/// to ExchangeCode. No range check is made, so a number without a named member still
		/// becomes an ExchangeCode value; a token that cannot become an int throws.
		/// </summary>
		internal sealed class JTokenToExchange : FSharpFunc<JToken, BaseDef.ExchangeCode> {
			public override BaseDef.ExchangeCode Invoke(JToken x) {
				return (BaseDef.ExchangeCode)(int)x;
			}
		}

		/// <summary>
		/// Last link of the index parser chain: once symbol, name and exchange are known, it
		/// returns a parser that yields a new cell without reading more JSON.
		/// </summary>
		internal sealed class IndexCellParserFromExchange : FSharpFunc<BaseDef.ExchangeCode, JsonParseUtil.JsonParser<IndexSymbolSearchCellVM>> {
			public string symbol;
			public string symbolName;
			internal IndexCellParserFromExchange(string symbol, string symbolName) {
				this.symbol = symbol;
				this.symbolName = symbolName;
			}
			public override JsonParseUtil.JsonParser<IndexSymbolSearchCellVM> Invoke(BaseDef.ExchangeCode exchange) {
				return JsonParseUtil.jparser.Return(new IndexSymbolSearchCellVM(symbol, symbolName, exchange));
			}
		}

		/// <summary>
		/// Middle link: carries the symbol and the name just read, reads Exchange, and hands all
		/// three values to IndexCellParserFromExchange.
		/// </summary>
		internal sealed class IndexCellParserFromName : FSharpFunc<string, JsonParseUtil.JsonParser<IndexSymbolSearchCellVM>> {
			public string symbol;
			internal IndexCellParserFromName(string symbol) {
				this.symbol = symbol;
			}
			public override JsonParseUtil.JsonParser<IndexSymbolSearchCellVM> Invoke(string symbolName) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Exchange", new JTokenToExchange()), new IndexCellParserFromExchange(symbol, symbolName));
			}
		}

		/// <summary>
		/// First link, given a symbol the caller has already read: reads SymbolName and then
		/// Exchange through the chain. Each value is captured in the next closure until the cell is
		/// built.
		/// </summary>
		internal sealed class IndexCellParser : FSharpFunc<string, JsonParseUtil.JsonParser<IndexSymbolSearchCellVM>> {
			public override JsonParseUtil.JsonParser<IndexSymbolSearchCellVM> Invoke(string symbol) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SymbolName", new JTokenNameConverter()), new IndexCellParserFromName(symbol));
			}
		}

		/// <summary>
		/// Wraps an array that is already built in a parser that returns it unchanged, so the array
		/// can be bound into the same parser pipeline.
		/// </summary>
		internal sealed class IndexCellArrayParser : FSharpFunc<IndexSymbolSearchCellVM[], JsonParseUtil.JsonParser<IndexSymbolSearchCellVM[]>> {
			public override JsonParseUtil.JsonParser<IndexSymbolSearchCellVM[]> Invoke(IndexSymbolSearchCellVM[] cells) {
				return JsonParseUtil.jparser.Return(cells);
			}
		}

		/// <summary>
		/// Asks an index cell for its selection through SymbolSearchCellVMBase; the result is an F#
		/// option of RegisterItem.
		/// </summary>
		internal sealed class IndexCellSelectedItem : FSharpFunc<IndexSymbolSearchCellVM, FSharpOption<CommonType.RegisterItem>> {
			public override FSharpOption<CommonType.RegisterItem> Invoke(IndexSymbolSearchCellVM x) {
				return ((SymbolSearchCellVMBase)x).GetSelected();
			}
		}

		internal sealed partial class IndexResultsAppender<T> : FSharpFunc<IEnumerable<T>, Unit> where T : IndexSymbolSearchCellVM {
			/// <summary>
			/// Index search view model whose _resultList each call extends.
			/// </summary>
			public IndexSymbolSearchVM owner;

			internal IndexResultsAppender(IndexSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Passes a sequence of index cells, of whatever subtype T, to ReplaceIndexResults for
			/// the owner.
			/// </summary>
			public override Unit Invoke(IEnumerable<T> lst) {
				ReplaceIndexResults(owner, lst);
				return null;
			}
		}

		/// <summary>
		/// Lets one object hand out result appenders for any T derived from
		/// IndexSymbolSearchCellVM. An FSharpFunc instance has fixed type arguments, so the generic
		/// method supplies T at each call.
		/// </summary>
		internal abstract class IndexResultsAppenderBase {
			internal abstract FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() where T : IndexSymbolSearchCellVM;
		}

		/// <summary>
		/// Factory bound to one index view model; each DirectInvoke call builds a new
		/// IndexResultsAppender for the requested T with that owner.
		/// </summary>
		internal sealed class IndexResultsAppenderFactory : IndexResultsAppenderBase {
			public IndexSymbolSearchVM owner;
			[DebuggerNonUserCode]
			internal IndexResultsAppenderFactory(IndexSymbolSearchVM owner)
			{
				this.owner = owner;
			}
			internal override FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() {
				return new IndexResultsAppender<T>(owner);
			}
		}

		internal sealed partial class IndexResultsArrayHandler : FSharpFunc<IndexSymbolSearchCellVM[], Unit> {
			/// <summary>
			/// Index search view model whose results are extended when the list request succeeds.
			/// </summary>
			public IndexSymbolSearchVM owner;

			internal IndexResultsArrayHandler(IndexSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Success handler for the index list request. The parsed array goes to
			/// ReplaceIndexResults, which accepts it because an array is an IEnumerable.
			/// </summary>
			public override Unit Invoke(IndexSymbolSearchCellVM[] cells) {
				ReplaceIndexResults(owner, cells);
				return null;
			}
		}

		/// <summary>
		/// Does nothing and returns unit; it fills the unit-to-unit callback slot of reqOnceBase.
		/// </summary>
		internal sealed class NoOpUnit : FSharpFunc<Unit, Unit> {
			public override Unit Invoke(Unit _) {
				return null;
			}
		}

		/// <summary>
		/// Async step body that finishes at once by reporting success with a unit result (null) to
		/// its continuation.
		/// </summary>
		internal sealed class AsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return ctxt.OnSuccess(null);
			}
		}

		/// <summary>
		/// Builds a new async that completes immediately with unit; the argument is ignored.
		/// </summary>
		internal sealed class AsyncUnitStart : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public override FSharpAsync<Unit> Invoke(Unit _) {
				return AsyncPrimitives.MakeAsync(new AsyncSuccessReturn());
			}
		}

		/// <summary>
		/// Async step that runs computation under the given activation and then continues with the
		/// async that binder returns.
		/// </summary>
		internal sealed class AsyncUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public FSharpAsync<Unit> computation;
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
			internal AsyncUnitBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
				this.computation = computation;
				this.binder = binder;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return AsyncPrimitives.Bind(ctxt, computation, binder);
			}
		}

		/// <summary>
		/// Builds the async that fetches the index list once, parses it with owner.indexParser and
		/// hands the cells to IndexResultsArrayHandler. Nothing is sent until the returned async is
		/// started.
		/// </summary>
		internal sealed class IndexSymbolRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public IndexSymbolSearchVM owner;
			public object compF;
			[DebuggerNonUserCode]
			internal IndexSymbolRequestAsync(IndexSymbolSearchVM owner, object compF)
			{
				this.owner = owner; this.compF = compF;
			}
			public override FSharpAsync<Unit> Invoke(Unit _) {
				// The _select query names exactly the three fields the index cells are built from:
				// Symbol, SymbolName and Exchange.
				FSharpAsync<Unit> request = RestUtil.reqOnceBase("IndexSymbolList", "&_select=Symbol,SymbolName,Exchange", owner.indexParser, new IndexResultsArrayHandler(owner), new NoOpUnit(), false);
				// Binding the request to AsyncUnitStart gives an async that runs the request and
				// then ends with unit.
				return AsyncPrimitives.MakeAsync(new AsyncUnitBind(request, new AsyncUnitStart()));
			}
		}

		/// <summary>
		/// Adds one cell per call; with SeqModule.Iterate the cells go in one at a time in sequence
		/// order, and each Add raises the collection's change notification.
		/// </summary>
		internal sealed class IndexCollectionAdder<T> : FSharpFunc<T, Unit> where T : IndexSymbolSearchCellVM {
			public ObservableCollection<IndexSymbolSearchCellVM> collection;
			internal IndexCollectionAdder(ObservableCollection<IndexSymbolSearchCellVM> collection) {
				this.collection = collection;
			}
			public override Unit Invoke(T item) {
				collection.Add(item);
				return null;
			}
		}

		internal sealed partial class IndexValidateTrigger : FSharpFunc<ValidateArgs, Unit> {
			public IndexSymbolSearchVM owner;

			internal IndexValidateTrigger(IndexSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Re-raises one cell's validation on the owner's _onValidate with a new tuple holding
			/// the same flag and continuation, so owner subscribers see every cell's validation
			/// through one event.
			/// </summary>
			public override Unit Invoke(ValidateArgs args) {
				owner._onValidate.Trigger(new ValidateArgs(args.Item1, args.Item2));
				return null;
			}
		}

		internal sealed partial class IndexValidateSubscriber : FSharpFunc<IndexSymbolSearchCellVM, Unit> {
			public IndexSymbolSearchVM owner;

			internal IndexValidateSubscriber(IndexSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Subscribes a trigger for the owner to one cell's OnValidate; the cast selects the
			/// OnValidate of SymbolSearchCellVMBase.
			/// </summary>
			public override Unit Invoke(IndexSymbolSearchCellVM vm) {
				CommonExtensions.SubscribeToObservable<ValidateArgs>(((SymbolSearchCellVMBase)vm).OnValidate, new IndexValidateTrigger(owner));
				return null;
			}
		}

		/// <summary>
		/// Uses the same null, IFormattable and ToString cases as the other token-to-text
		/// converters here.
		/// </summary>
		internal sealed class IndexStringConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}
		#endregion

		#region 先物Future
		/// <summary>
		/// Converts the SymbolNameS token of a future record to text with the same null,
		/// invariant-culture and ToString cases as the other converters.
		/// </summary>
		internal sealed class FutureSymbolNameConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Reads SecurityType with the explicit int conversion and casts it to SecT without a range
		/// check; a token that cannot become an int throws.
		/// </summary>
		internal sealed class FutureSecTypeConverter : FSharpFunc<JToken, BaseDef.SecT> {
			public override BaseDef.SecT Invoke(JToken x) {
				return (BaseDef.SecT)(int)x;
			}
		}

		/// <summary>
		/// Last link of the future chain: builds the cell from symbol, name and security type
		/// without reading more JSON. Future cells take a security type and no exchange.
		/// </summary>
		internal sealed class FutureCellFromSecType : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<FutureSymbolSearchCellVM>> {
			public string symbol;
			public string symbolName;
			internal FutureCellFromSecType(string symbol, string symbolName) {
				this.symbol = symbol;
				this.symbolName = symbolName;
			}
			public override JsonParseUtil.JsonParser<FutureSymbolSearchCellVM> Invoke(BaseDef.SecT secType) {
				return JsonParseUtil.jparser.Return(new FutureSymbolSearchCellVM(symbol, symbolName, secType));
			}
		}

		/// <summary>
		/// Carries the symbol and name forward and reads SecurityType next.
		/// </summary>
		internal sealed class FutureCellFromName : FSharpFunc<string, JsonParseUtil.JsonParser<FutureSymbolSearchCellVM>> {
			public string symbol;
			internal FutureCellFromName(string symbol) {
				this.symbol = symbol;
			}
			public override JsonParseUtil.JsonParser<FutureSymbolSearchCellVM> Invoke(string symbolName) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SecurityType", new FutureSecTypeConverter()), new FutureCellFromSecType(symbol, symbolName));
			}
		}

		/// <summary>
		/// First link of the future chain, given the symbol: reads SymbolNameS, not SymbolName as
		/// the index chain does, and then SecurityType.
		/// </summary>
		internal sealed class FutureCellParser : FSharpFunc<string, JsonParseUtil.JsonParser<FutureSymbolSearchCellVM>> {
			public override JsonParseUtil.JsonParser<FutureSymbolSearchCellVM> Invoke(string symbol) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SymbolNameS", new FutureSymbolNameConverter()), new FutureCellFromName(symbol));
			}
		}

		/// <summary>
		/// Wraps an array that is already parsed in a parser that returns it unchanged.
		/// </summary>
		internal sealed class FutureCellArrayParser : FSharpFunc<FutureSymbolSearchCellVM[], JsonParseUtil.JsonParser<FutureSymbolSearchCellVM[]>> {
			public override JsonParseUtil.JsonParser<FutureSymbolSearchCellVM[]> Invoke(FutureSymbolSearchCellVM[] cells) {
				return JsonParseUtil.jparser.Return(cells);
			}
		}

		/// <summary>
		/// Fetches a future cell's selection as an F# option through the base class.
		/// </summary>
		internal sealed class FutureCellSelectedItem : FSharpFunc<FutureSymbolSearchCellVM, FSharpOption<CommonType.RegisterItem>> {
			public override FSharpOption<CommonType.RegisterItem> Invoke(FutureSymbolSearchCellVM x) {
				return ((SymbolSearchCellVMBase)x).GetSelected();
			}
		}

		internal sealed partial class FutureResultsAppender<T> : FSharpFunc<IEnumerable<T>, Unit> where T : FutureSymbolSearchCellVM {
			/// <summary>
			/// Future search view model whose result list each call extends.
			/// </summary>
			public FutureSymbolSearchVM owner;

			internal FutureResultsAppender(FutureSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Hands a sequence of future cells of any subtype T to ReplaceFutureResults.
			/// </summary>
			public override Unit Invoke(IEnumerable<T> lst) {
				ReplaceFutureResults(owner, lst);
				return null;
			}
		}

		/// <summary>
		/// Lets one object produce future appenders for any T derived from
		/// FutureSymbolSearchCellVM, with T supplied per call.
		/// </summary>
		internal abstract class FutureResultsAppenderBase {
			internal abstract FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() where T : FutureSymbolSearchCellVM;
		}

		/// <summary>
		/// Factory tied to one future view model; each call creates a new FutureResultsAppender for
		/// T.
		/// </summary>
		internal sealed class FutureResultsAppenderFactory : FutureResultsAppenderBase {
			public FutureSymbolSearchVM owner;
			[DebuggerNonUserCode]
			internal FutureResultsAppenderFactory(FutureSymbolSearchVM owner)
			{
				this.owner = owner;
			}
			internal override FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() {
				return new FutureResultsAppender<T>(owner);
			}
		}

		internal sealed partial class FutureResultsArrayHandler : FSharpFunc<FutureSymbolSearchCellVM[], Unit> {
			/// <summary>
			/// Future search view model that receives the request's cells.
			/// </summary>
			public FutureSymbolSearchVM owner;

			internal FutureResultsArrayHandler(FutureSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Success handler for the FutureSymbolList request; the array is passed on as a
			/// sequence.
			/// </summary>
			public override Unit Invoke(FutureSymbolSearchCellVM[] cells) {
				ReplaceFutureResults(owner, cells);
				return null;
			}
		}

		/// <summary>
		/// Does nothing and returns unit; it fills reqOnceBase's unit callback for futures.
		/// </summary>
		internal sealed class FutureNoOpUnit : FSharpFunc<Unit, Unit> {
			public override Unit Invoke(Unit _) {
				return null;
			}
		}

		/// <summary>
		/// Reports success with a unit result to the continuation at once.
		/// </summary>
		internal sealed class FutureAsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return ctxt.OnSuccess(null);
			}
		}

		/// <summary>
		/// Builds an async that completes immediately with unit.
		/// </summary>
		internal sealed class FutureAsyncUnitStart : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public override FSharpAsync<Unit> Invoke(Unit _) {
				return AsyncPrimitives.MakeAsync(new FutureAsyncSuccessReturn());
			}
		}

		/// <summary>
		/// Runs computation, then continues with the async from binder.
		/// </summary>
		internal sealed class FutureAsyncUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public FSharpAsync<Unit> computation;
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
			internal FutureAsyncUnitBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
				this.computation = computation;
				this.binder = binder;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return AsyncPrimitives.Bind(ctxt, computation, binder);
			}
		}

		/// <summary>
		/// Builds the one-shot async for FutureSymbolList, parsed with owner.futureParser. The
		/// query string is empty, so unlike the index request no field selection is sent.
		/// </summary>
		internal sealed class FutureSymbolRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public FutureSymbolSearchVM owner;
			public object compF;
			[DebuggerNonUserCode]
			internal FutureSymbolRequestAsync(FutureSymbolSearchVM owner, object compF)
			{
				this.owner = owner; this.compF = compF;
			}
			public override FSharpAsync<Unit> Invoke(Unit _) {
				FSharpAsync<Unit> request = RestUtil.reqOnceBase("FutureSymbolList", "", owner.futureParser, new FutureResultsArrayHandler(owner), new FutureNoOpUnit(), false);
				return AsyncPrimitives.MakeAsync(new FutureAsyncUnitBind(request, new FutureAsyncUnitStart()));
			}
		}

		/// <summary>
		/// Adds one future cell per call to the given collection, raising its change notification.
		/// </summary>
		internal sealed class FutureCollectionAdder<T> : FSharpFunc<T, Unit> where T : FutureSymbolSearchCellVM {
			public ObservableCollection<FutureSymbolSearchCellVM> collection;
			internal FutureCollectionAdder(ObservableCollection<FutureSymbolSearchCellVM> collection) {
				this.collection = collection;
			}
			public override Unit Invoke(T item) {
				collection.Add(item);
				return null;
			}
		}

		internal sealed partial class FutureValidateTrigger : FSharpFunc<ValidateArgs, Unit> {
			public FutureSymbolSearchVM owner;

			internal FutureValidateTrigger(FutureSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Forwards a future cell's validation to the owner's _onValidate with the same flag
			/// and continuation.
			/// </summary>
			public override Unit Invoke(ValidateArgs args) {
				owner._onValidate.Trigger(new ValidateArgs(args.Item1, args.Item2));
				return null;
			}
		}

		internal sealed partial class FutureValidateSubscriber : FSharpFunc<FutureSymbolSearchCellVM, Unit> {
			public FutureSymbolSearchVM owner;

			internal FutureValidateSubscriber(FutureSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Subscribes the owner's future trigger to one cell's OnValidate through the base
			/// class.
			/// </summary>
			public override Unit Invoke(FutureSymbolSearchCellVM vm) {
				CommonExtensions.SubscribeToObservable<ValidateArgs>(((SymbolSearchCellVMBase)vm).OnValidate, new FutureValidateTrigger(owner));
				return null;
			}
		}
		#endregion

		#region FX
		/// <summary>
		/// Converts a token to text: null becomes "", IFormattable values use the invariant
		/// culture, and anything else uses ToString.
		/// </summary>
		internal sealed class GenericJTokenStringConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Text conversion for the SymbolName field of FX records, with the same three cases.
		/// </summary>
		internal sealed class FXSymbolNameConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Converts the Exchange token to ExchangeCode through an unchecked cast from int;
		/// conversion failures throw.
		/// </summary>
		internal sealed class FXExchangeConverter : FSharpFunc<JToken, BaseDef.ExchangeCode> {
			public override BaseDef.ExchangeCode Invoke(JToken x) {
				return (BaseDef.ExchangeCode)(int)x;
			}
		}

		/// <summary>
		/// Converts the SecurityType token to SecT through an unchecked cast from int.
		/// </summary>
		internal sealed class FXSecTypeConverter : FSharpFunc<JToken, BaseDef.SecT> {
			public override BaseDef.SecT Invoke(JToken x) {
				return (BaseDef.SecT)(int)x;
			}
		}

		/// <summary>
		/// Last link of the FX chain; FX cells take both an exchange and a security type.
		/// </summary>
		internal sealed class FXCellFromSecType : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<FXSymbolSearchCellVM>> {
			public string symbol;
			public string symbolName;
			public BaseDef.ExchangeCode exchange;
			internal FXCellFromSecType(string symbol, string symbolName, BaseDef.ExchangeCode exchange) {
				this.symbol = symbol;
				this.symbolName = symbolName;
				this.exchange = exchange;
			}
			public override JsonParseUtil.JsonParser<FXSymbolSearchCellVM> Invoke(BaseDef.SecT secType) {
				return JsonParseUtil.jparser.Return(new FXSymbolSearchCellVM(symbol, symbolName, exchange, secType));
			}
		}

		/// <summary>
		/// Carries symbol, name and exchange forward and reads SecurityType last.
		/// </summary>
		internal sealed class FXCellFromExchange : FSharpFunc<BaseDef.ExchangeCode, JsonParseUtil.JsonParser<FXSymbolSearchCellVM>> {
			public string symbol;
			public string symbolName;
			internal FXCellFromExchange(string symbol, string symbolName) {
				this.symbol = symbol;
				this.symbolName = symbolName;
			}
			public override JsonParseUtil.JsonParser<FXSymbolSearchCellVM> Invoke(BaseDef.ExchangeCode exchange) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SecurityType", new FXSecTypeConverter()), new FXCellFromSecType(symbol, symbolName, exchange));
			}
		}

		/// <summary>
		/// Carries the symbol and name forward and reads Exchange.
		/// </summary>
		internal sealed class FXCellFromName : FSharpFunc<string, JsonParseUtil.JsonParser<FXSymbolSearchCellVM>> {
			public string symbol;
			internal FXCellFromName(string symbol) {
				this.symbol = symbol;
			}
			public override JsonParseUtil.JsonParser<FXSymbolSearchCellVM> Invoke(string symbolName) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Exchange", new FXExchangeConverter()), new FXCellFromExchange(symbol, symbolName));
			}
		}

		/// <summary>
		/// First link of the FX chain, given the symbol: reads SymbolName, then Exchange, then
		/// SecurityType. Each value is held in the next closure until FXCellFromSecType builds the
		/// cell.
		/// </summary>
		internal sealed class FXCellParser : FSharpFunc<string, JsonParseUtil.JsonParser<FXSymbolSearchCellVM>> {
			public override JsonParseUtil.JsonParser<FXSymbolSearchCellVM> Invoke(string symbol) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SymbolName", new FXSymbolNameConverter()), new FXCellFromName(symbol));
			}
		}

		/// <summary>
		/// Wraps a parsed FX array in a parser that returns it unchanged.
		/// </summary>
		internal sealed class FXCellArrayParser : FSharpFunc<FXSymbolSearchCellVM[], JsonParseUtil.JsonParser<FXSymbolSearchCellVM[]>> {
			public override JsonParseUtil.JsonParser<FXSymbolSearchCellVM[]> Invoke(FXSymbolSearchCellVM[] cells) {
				return JsonParseUtil.jparser.Return(cells);
			}
		}

		/// <summary>
		/// Fetches an FX cell's selection as an F# option through the base class.
		/// </summary>
		internal sealed class FXCellSelectedItem : FSharpFunc<FXSymbolSearchCellVM, FSharpOption<CommonType.RegisterItem>> {
			public override FSharpOption<CommonType.RegisterItem> Invoke(FXSymbolSearchCellVM x) {
				return ((SymbolSearchCellVMBase)x).GetSelected();
			}
		}

		internal sealed partial class FXResultsAppender<T> : FSharpFunc<IEnumerable<T>, Unit> where T : FXSymbolSearchCellVM {
			/// <summary>
			/// FX search view model whose result list each call extends.
			/// </summary>
			public FXSymbolSearchVM owner;

			internal FXResultsAppender(FXSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Hands a sequence of FX cells of any subtype T to ReplaceFXResults.
			/// </summary>
			public override Unit Invoke(IEnumerable<T> lst) {
				ReplaceFXResults(owner, lst);
				return null;
			}
		}

		/// <summary>
		/// Lets one object produce FX appenders for any T derived from FXSymbolSearchCellVM.
		/// </summary>
		internal abstract class FXResultsAppenderBase {
			internal abstract FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() where T : FXSymbolSearchCellVM;
		}

		/// <summary>
		/// Factory tied to one FX view model; each call creates a new FXResultsAppender for T.
		/// </summary>
		internal sealed class FXResultsAppenderFactory : FXResultsAppenderBase {
			public FXSymbolSearchVM owner;
			[DebuggerNonUserCode]
			internal FXResultsAppenderFactory(FXSymbolSearchVM owner)
			{
				this.owner = owner;
			}
			internal override FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() {
				return new FXResultsAppender<T>(owner);
			}
		}

		internal sealed partial class FXResultsArrayHandler : FSharpFunc<FXSymbolSearchCellVM[], Unit> {
			/// <summary>
			/// FX search view model that receives the request's cells.
			/// </summary>
			public FXSymbolSearchVM owner;

			internal FXResultsArrayHandler(FXSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Success handler for the ForexSymbolList request.
			/// </summary>
			public override Unit Invoke(FXSymbolSearchCellVM[] cells) {
				ReplaceFXResults(owner, cells);
				return null;
			}
		}

		/// <summary>
		/// Does nothing and returns unit; it fills reqOnceBase's unit callback for FX.
		/// </summary>
		internal sealed class FXNoOpUnit : FSharpFunc<Unit, Unit> {
			public override Unit Invoke(Unit _) {
				return null;
			}
		}

		/// <summary>
		/// Reports success with unit to the continuation at once.
		/// </summary>
		internal sealed class FXAsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return ctxt.OnSuccess(null);
			}
		}

		/// <summary>
		/// Builds an async that completes immediately with unit.
		/// </summary>
		internal sealed class FXAsyncUnitStart : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public override FSharpAsync<Unit> Invoke(Unit _) {
				return AsyncPrimitives.MakeAsync(new FXAsyncSuccessReturn());
			}
		}

		/// <summary>
		/// Runs computation, then continues with binder's async.
		/// </summary>
		internal sealed class FXAsyncUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public FSharpAsync<Unit> computation;
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
			internal FXAsyncUnitBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
				this.computation = computation;
				this.binder = binder;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return AsyncPrimitives.Bind(ctxt, computation, binder);
			}
		}

		/// <summary>
		/// Builds the one-shot async for ForexSymbolList with an empty query, parsing with
		/// owner.parser and handing the cells to FXResultsArrayHandler.
		/// </summary>
		internal sealed class FXSymbolRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public FXSymbolSearchVM owner;
			public object compF;
			[DebuggerNonUserCode]
			internal FXSymbolRequestAsync(FXSymbolSearchVM owner, object compF)
			{
				this.owner = owner; this.compF = compF;
			}
			public override FSharpAsync<Unit> Invoke(Unit _) {
				FSharpAsync<Unit> request = RestUtil.reqOnceBase("ForexSymbolList", "", owner.parser, new FXResultsArrayHandler(owner), new FXNoOpUnit(), false);
				return AsyncPrimitives.MakeAsync(new FXAsyncUnitBind(request, new FXAsyncUnitStart()));
			}
		}

		/// <summary>
		/// Adds one FX cell per call to the given collection.
		/// </summary>
		internal sealed class FXCollectionAdder<T> : FSharpFunc<T, Unit> where T : FXSymbolSearchCellVM {
			public ObservableCollection<FXSymbolSearchCellVM> collection;
			internal FXCollectionAdder(ObservableCollection<FXSymbolSearchCellVM> collection) {
				this.collection = collection;
			}
			public override Unit Invoke(T item) {
				collection.Add(item);
				return null;
			}
		}

		internal sealed partial class FXValidateTrigger : FSharpFunc<ValidateArgs, Unit> {
			public FXSymbolSearchVM owner;

			internal FXValidateTrigger(FXSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Forwards an FX cell's validation to the owner's _onValidate unchanged in content.
			/// </summary>
			public override Unit Invoke(ValidateArgs args) {
				owner._onValidate.Trigger(new ValidateArgs(args.Item1, args.Item2));
				return null;
			}
		}

		internal sealed partial class FXValidateSubscriber : FSharpFunc<FXSymbolSearchCellVM, Unit> {
			public FXSymbolSearchVM owner;

			internal FXValidateSubscriber(FXSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Subscribes the owner's FX trigger to one cell's OnValidate.
			/// </summary>
			public override Unit Invoke(FXSymbolSearchCellVM vm) {
				CommonExtensions.SubscribeToObservable<ValidateArgs>(((SymbolSearchCellVMBase)vm).OnValidate, new FXValidateTrigger(owner));
				return null;
			}
		}
		#endregion

		#region CFD
		/// <summary>
		/// Converts a token to text with the null, invariant-culture and ToString cases used across
		/// this file.
		/// </summary>
		internal sealed class CFDGenericStringConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Text conversion for the SymbolNameS field of CFD records.
		/// </summary>
		internal sealed class CFDSymbolNameConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Converts the Exchange token to ExchangeCode through an unchecked int cast.
		/// </summary>
		internal sealed class CFDExchangeConverter : FSharpFunc<JToken, BaseDef.ExchangeCode> {
			public override BaseDef.ExchangeCode Invoke(JToken x) {
				return (BaseDef.ExchangeCode)(int)x;
			}
		}

		/// <summary>
		/// Converts the SecurityType token to SecT through an unchecked int cast.
		/// </summary>
		internal sealed class CFDSecTypeConverter : FSharpFunc<JToken, BaseDef.SecT> {
			public override BaseDef.SecT Invoke(JToken x) {
				return (BaseDef.SecT)(int)x;
			}
		}

		/// <summary>
		/// Last link of the CFD chain: builds the cell from symbol, name, exchange and security
		/// type.
		/// </summary>
		internal sealed class CFDCellFromSecType : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<CFDSymbolSearchCellVM>> {
			public string symbol;
			public string symbolName;
			public BaseDef.ExchangeCode exchange;
			internal CFDCellFromSecType(string symbol, string symbolName, BaseDef.ExchangeCode exchange) {
				this.symbol = symbol;
				this.symbolName = symbolName;
				this.exchange = exchange;
			}
			public override JsonParseUtil.JsonParser<CFDSymbolSearchCellVM> Invoke(BaseDef.SecT secType) {
				return JsonParseUtil.jparser.Return(new CFDSymbolSearchCellVM(symbol, symbolName, exchange, secType));
			}
		}

		/// <summary>
		/// Carries symbol, name and exchange forward and reads SecurityType.
		/// </summary>
		internal sealed class CFDCellFromExchange : FSharpFunc<BaseDef.ExchangeCode, JsonParseUtil.JsonParser<CFDSymbolSearchCellVM>> {
			public string symbol;
			public string symbolName;
			internal CFDCellFromExchange(string symbol, string symbolName) {
				this.symbol = symbol;
				this.symbolName = symbolName;
			}
			public override JsonParseUtil.JsonParser<CFDSymbolSearchCellVM> Invoke(BaseDef.ExchangeCode exchange) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SecurityType", new CFDSecTypeConverter()), new CFDCellFromSecType(symbol, symbolName, exchange));
			}
		}

		/// <summary>
		/// Carries symbol and name forward and reads Exchange.
		/// </summary>
		internal sealed class CFDCellFromName : FSharpFunc<string, JsonParseUtil.JsonParser<CFDSymbolSearchCellVM>> {
			public string symbol;
			internal CFDCellFromName(string symbol) {
				this.symbol = symbol;
			}
			public override JsonParseUtil.JsonParser<CFDSymbolSearchCellVM> Invoke(string symbolName) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("Exchange", new CFDExchangeConverter()), new CFDCellFromExchange(symbol, symbolName));
			}
		}

		/// <summary>
		/// First link of the CFD chain, given the symbol: reads SymbolNameS, then Exchange, then
		/// SecurityType. It follows the FX order but reads the name from SymbolNameS instead of
		/// SymbolName.
		/// </summary>
		internal sealed class CFDCellParser : FSharpFunc<string, JsonParseUtil.JsonParser<CFDSymbolSearchCellVM>> {
			public override JsonParseUtil.JsonParser<CFDSymbolSearchCellVM> Invoke(string symbol) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SymbolNameS", new CFDSymbolNameConverter()), new CFDCellFromName(symbol));
			}
		}

		/// <summary>
		/// Wraps a parsed CFD array in a parser that returns it unchanged.
		/// </summary>
		internal sealed class CFDCellArrayParser : FSharpFunc<CFDSymbolSearchCellVM[], JsonParseUtil.JsonParser<CFDSymbolSearchCellVM[]>> {
			public override JsonParseUtil.JsonParser<CFDSymbolSearchCellVM[]> Invoke(CFDSymbolSearchCellVM[] cells) {
				return JsonParseUtil.jparser.Return(cells);
			}
		}

		/// <summary>
		/// Fetches a CFD cell's selection as an F# option through the base class.
		/// </summary>
		internal sealed class CFDCellSelectedItem : FSharpFunc<CFDSymbolSearchCellVM, FSharpOption<CommonType.RegisterItem>> {
			public override FSharpOption<CommonType.RegisterItem> Invoke(CFDSymbolSearchCellVM x) {
				return ((SymbolSearchCellVMBase)x).GetSelected();
			}
		}

		internal sealed partial class CFDResultsAppender<T> : FSharpFunc<IEnumerable<T>, Unit> where T : CFDSymbolSearchCellVM {
			/// <summary>
			/// CFD search view model whose result list each call extends.
			/// </summary>
			public CFDSymbolSearchVM owner;

			internal CFDResultsAppender(CFDSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Hands a sequence of CFD cells of any subtype T to ReplaceCFDResults.
			/// </summary>
			public override Unit Invoke(IEnumerable<T> lst) {
				ReplaceCFDResults(owner, lst);
				return null;
			}
		}

		/// <summary>
		/// Lets one object produce CFD appenders for any T derived from CFDSymbolSearchCellVM.
		/// </summary>
		internal abstract class CFDResultsAppenderBase {
			internal abstract FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() where T : CFDSymbolSearchCellVM;
		}

		/// <summary>
		/// Factory tied to one CFD view model; each call creates a new CFDResultsAppender for T.
		/// </summary>
		internal sealed class CFDResultsAppenderFactory : CFDResultsAppenderBase {
			public CFDSymbolSearchVM owner;
			[DebuggerNonUserCode]
			internal CFDResultsAppenderFactory(CFDSymbolSearchVM owner)
			{
				this.owner = owner;
			}
			internal override FSharpFunc<IEnumerable<T>, Unit> DirectInvoke<T>() {
				return new CFDResultsAppender<T>(owner);
			}
		}

		internal sealed partial class CFDResultsArrayHandler : FSharpFunc<CFDSymbolSearchCellVM[], Unit> {
			/// <summary>
			/// CFD search view model that receives the request's cells.
			/// </summary>
			public CFDSymbolSearchVM owner;

			internal CFDResultsArrayHandler(CFDSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Success handler for the CFDSymbolList request.
			/// </summary>
			public override Unit Invoke(CFDSymbolSearchCellVM[] cells) {
				ReplaceCFDResults(owner, cells);
				return null;
			}
		}

		/// <summary>
		/// Does nothing and returns unit; it fills reqOnceBase's unit callback for CFD.
		/// </summary>
		internal sealed class CFDNoOpUnit : FSharpFunc<Unit, Unit> {
			public override Unit Invoke(Unit _) {
				return null;
			}
		}

		/// <summary>
		/// Reports success with unit to the continuation at once.
		/// </summary>
		internal sealed class CFDAsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return ctxt.OnSuccess(null);
			}
		}

		/// <summary>
		/// Builds an async that completes immediately with unit.
		/// </summary>
		internal sealed class CFDAsyncUnitStart : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public override FSharpAsync<Unit> Invoke(Unit _) {
				return AsyncPrimitives.MakeAsync(new CFDAsyncSuccessReturn());
			}
		}

		/// <summary>
		/// Runs computation, then continues with binder's async.
		/// </summary>
		internal sealed class CFDAsyncUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public FSharpAsync<Unit> computation;
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
			internal CFDAsyncUnitBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
				this.computation = computation;
				this.binder = binder;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return AsyncPrimitives.Bind(ctxt, computation, binder);
			}
		}

		/// <summary>
		/// Builds the one-shot async for CFDSymbolList with an empty query, parsing with
		/// owner.parser and handing the cells to CFDResultsArrayHandler.
		/// </summary>
		internal sealed class CFDSymbolRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public CFDSymbolSearchVM owner;
			public object compF;
			[DebuggerNonUserCode]
			internal CFDSymbolRequestAsync(CFDSymbolSearchVM owner, object compF)
			{
				this.owner = owner; this.compF = compF;
			}
			public override FSharpAsync<Unit> Invoke(Unit _) {
				FSharpAsync<Unit> request = RestUtil.reqOnceBase("CFDSymbolList", "", owner.parser, new CFDResultsArrayHandler(owner), new CFDNoOpUnit(), false);
				return AsyncPrimitives.MakeAsync(new CFDAsyncUnitBind(request, new CFDAsyncUnitStart()));
			}
		}

		/// <summary>
		/// Adds one CFD cell per call to the given collection.
		/// </summary>
		internal sealed class CFDCollectionAdder<T> : FSharpFunc<T, Unit> where T : CFDSymbolSearchCellVM {
			public ObservableCollection<CFDSymbolSearchCellVM> collection;
			internal CFDCollectionAdder(ObservableCollection<CFDSymbolSearchCellVM> collection) {
				this.collection = collection;
			}
			public override Unit Invoke(T item) {
				collection.Add(item);
				return null;
			}
		}

		internal sealed partial class CFDValidateTrigger : FSharpFunc<ValidateArgs, Unit> {
			public CFDSymbolSearchVM owner;

			internal CFDValidateTrigger(CFDSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Forwards a CFD cell's validation to the owner's _onValidate.
			/// </summary>
			public override Unit Invoke(ValidateArgs args) {
				owner._onValidate.Trigger(new ValidateArgs(args.Item1, args.Item2));
				return null;
			}
		}

		internal sealed partial class CFDValidateSubscriber : FSharpFunc<CFDSymbolSearchCellVM, Unit> {
			public CFDSymbolSearchVM owner;

			internal CFDValidateSubscriber(CFDSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Subscribes the owner's CFD trigger to one cell's OnValidate.
			/// </summary>
			public override Unit Invoke(CFDSymbolSearchCellVM vm) {
				CommonExtensions.SubscribeToObservable<ValidateArgs>(((SymbolSearchCellVMBase)vm).OnValidate, new CFDValidateTrigger(owner));
				return null;
			}
		}
		#endregion

		#region オプションOption
		/// <summary>
		/// Posts a view message with the option search view model as the sender.
		/// </summary>
		internal sealed class OptionPostViewMessage : FSharpFunc<ViewMessage, Unit> {
			public OptionSymbolSearchVM sender;
			internal OptionPostViewMessage(OptionSymbolSearchVM sender) {
				this.sender = sender;
			}
			public override Unit Invoke(ViewMessage vMsg) {
				GlobalDef.postVMsg(sender, vMsg);
				return null;
			}
		}

		/// <summary>
		/// Returns owner._delivList as it stands when called, so it sees whatever LoadOptionResults
		/// stored last. There is no constructor, so owner must be assigned before the first call.
		/// </summary>
		internal sealed class OptionDeliveryListGetter : FSharpFunc<Unit, FSharpList<Tuple<string, string>>> {
			public OptionSymbolSearchVM owner;
			public override FSharpList<Tuple<string, string>> Invoke(Unit _) {
				return owner._delivList;
			}
		}

		/// <summary>
		/// Returns 0 on every call, whatever the argument.
		/// </summary>
		internal sealed class ZeroIntProvider : FSharpFunc<Unit, int> {
			public override int Invoke(Unit _) {
				return 0;
			}
		}

		/// <summary>
		/// Wraps a PickSet in a VMSelect message, posts it through postVMsg and returns that call's
		/// result.
		/// </summary>
		internal sealed class OptionPickSetPoster : FSharpFunc<PickSet, Unit> {
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			internal OptionPickSetPoster(FSharpFunc<ViewMessage, Unit> postVMsg) {
				this.postVMsg = postVMsg;
			}
			public override Unit Invoke(PickSet x) {
				return postVMsg.Invoke(ViewMessage.NewVMSelect(x));
			}
		}

		/// <summary>
		/// Converts a token to text with the null, invariant-culture and ToString cases.
		/// </summary>
		internal sealed class OptionGenericStringConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Text conversion for the SymbolNameS field of option records.
		/// </summary>
		internal sealed class OptionSymbolNameConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Uses Newtonsoft's explicit decimal conversion with no null check, unlike the text
		/// converters; a token that cannot convert throws. Keeping the strike as a decimal lets the
		/// comparers order it exactly.
		/// </summary>
		internal sealed class OptionStrikePriceConverter : FSharpFunc<JToken, decimal> {
			public override decimal Invoke(JToken value) {
				return (decimal)value;
			}
		}

		/// <summary>
		/// Converts PutOrCall to text. Since the rows are later split by comparing with "1" and
		/// "2", a numeric token 1 and a string token "1" both become "1" here.
		/// </summary>
		internal sealed class OptionPutOrCallConverter : FSharpFunc<JToken, string> {
			public override string Invoke(JToken value) {
				if (value == null)
					return "";
				var formattable = value as IFormattable;
				if (formattable != null)
					return formattable.ToString(null, CultureInfo.InvariantCulture);
				return value.ToString();
			}
		}

		/// <summary>
		/// Reads ATMFlag with Newtonsoft's explicit bool conversion.
		/// </summary>
		internal sealed class OptionAtmFlagConverter : FSharpFunc<JToken, bool> {
			public override bool Invoke(JToken jt) {
				return (bool)jt;
			}
		}

		/// <summary>
		/// Last link of the option item chain: builds the item from the five values read so far
		/// without reading more JSON.
		/// </summary>
		internal sealed class OptionItemFromAtmFlag : FSharpFunc<bool, JsonParseUtil.JsonParser<OptionSymbolSearchItem>> {
			public string symbol;
			public string symbolName;
			public decimal strikePrice;
			public string putOrCall;
			internal OptionItemFromAtmFlag(string symbol, string symbolName, decimal strikePrice, string putOrCall) {
				this.symbol = symbol;
				this.symbolName = symbolName;
				this.strikePrice = strikePrice;
				this.putOrCall = putOrCall;
			}
			public override JsonParseUtil.JsonParser<OptionSymbolSearchItem> Invoke(bool atmFlag) {
				return JsonParseUtil.jparser.Return(new OptionSymbolSearchItem(symbol, symbolName, strikePrice, putOrCall, atmFlag));
			}
		}

		internal sealed class OptionItemFromPutCall : FSharpFunc<string, JsonParseUtil.JsonParser<OptionSymbolSearchItem>> {
			public string symbol;
			public string symbolName;
			public decimal strikePrice;
			internal OptionItemFromPutCall(string symbol, string symbolName, decimal strikePrice) {
				this.symbol = symbol;
				this.symbolName = symbolName;
				this.strikePrice = strikePrice;
			}
			/// <summary>
			/// Carries symbol, name and strike forward; PutOrCall has just been read, and ATMFlag
			/// is the only field in the option chain that is given a fallback value.
			/// </summary>
			public override JsonParseUtil.JsonParser<OptionSymbolSearchItem> Invoke(string putOrCall) {
				JsonParseUtil.JsonParser<bool> atmParser = JsonParseUtil.atAs("ATMFlag", new OptionAtmFlagConverter());
				// ATMFlagが無い場合はfalse
				JsonParseUtil.JsonParser<bool> atmOrDefault = FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast(JsonParseUtil.op_LessBarGreater<bool>(), atmParser, false);
				return JsonParseUtil.jparser.Bind(atmOrDefault, new OptionItemFromAtmFlag(symbol, symbolName, strikePrice, putOrCall));
			}
		}

		/// <summary>
		/// Carries the symbol, name and strike forward and reads PutOrCall.
		/// </summary>
		internal sealed class OptionItemFromStrike : FSharpFunc<decimal, JsonParseUtil.JsonParser<OptionSymbolSearchItem>> {
			public string symbol;
			public string symbolName;
			internal OptionItemFromStrike(string symbol, string symbolName) {
				this.symbol = symbol;
				this.symbolName = symbolName;
			}
			public override JsonParseUtil.JsonParser<OptionSymbolSearchItem> Invoke(decimal strikePrice) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("PutOrCall", new OptionPutOrCallConverter()), new OptionItemFromPutCall(symbol, symbolName, strikePrice));
			}
		}

		/// <summary>
		/// Carries the symbol and name forward and reads StrikePrice as a decimal.
		/// </summary>
		internal sealed class OptionItemFromSymbolName : FSharpFunc<string, JsonParseUtil.JsonParser<OptionSymbolSearchItem>> {
			public string symbol;
			internal OptionItemFromSymbolName(string symbol) {
				this.symbol = symbol;
			}
			public override JsonParseUtil.JsonParser<OptionSymbolSearchItem> Invoke(string symbolName) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("StrikePrice", new OptionStrikePriceConverter()), new OptionItemFromStrike(symbol, symbolName));
			}
		}

		/// <summary>
		/// First link of the option item chain, given the symbol: reads SymbolNameS, StrikePrice,
		/// PutOrCall and ATMFlag in that order.
		/// </summary>
		internal sealed class OptionItemParser : FSharpFunc<string, JsonParseUtil.JsonParser<OptionSymbolSearchItem>> {
			public override JsonParseUtil.JsonParser<OptionSymbolSearchItem> Invoke(string symbol) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs("SymbolNameS", new OptionSymbolNameConverter()), new OptionItemFromSymbolName(symbol));
			}
		}

		/// <summary>
		/// A JToken is itself a sequence of its child tokens, so this yields the children, such as
		/// the elements of a JSON array.
		/// </summary>
		internal sealed class OptionJTokenSequencer : FSharpFunc<JToken, IEnumerable<JToken>> {
			public override IEnumerable<JToken> Invoke(JToken sequence) {
				return Operators.CreateSequence<JToken>(sequence);
			}
		}

		/// <summary>
		/// Turns one token into a string through Newtonsoft's ToObject conversion.
		/// </summary>
		internal sealed class OptionJTokenStringReader : FSharpFunc<JToken, string> {
			public override string Invoke(JToken x) {
				return x.ToObject<string>();
			}
		}

		/// <summary>
		/// Final step of the option response parser: pairs the delivery strings with the parsed
		/// items. The mapping over deliveryTokens is lazy, so each token becomes a string only when
		/// the sequence is enumerated, which happens when LoadOptionResults filters it.
		/// </summary>
		internal sealed class OptionResultBuilder : FSharpFunc<OptionSymbolSearchItem[], JsonParseUtil.JsonParser<Tuple<IEnumerable<string>, OptionSymbolSearchItem[]>>> {
			public IEnumerable<JToken> deliveryTokens;
			internal OptionResultBuilder(IEnumerable<JToken> deliveryTokens) {
				this.deliveryTokens = deliveryTokens;
			}
			public override JsonParseUtil.JsonParser<Tuple<IEnumerable<string>, OptionSymbolSearchItem[]>> Invoke(OptionSymbolSearchItem[] items) {
				IEnumerable<string> deliveries = SeqModule.Map(new OptionJTokenStringReader(), deliveryTokens);
				return JsonParseUtil.jparser.Return(new Tuple<IEnumerable<string>, OptionSymbolSearchItem[]>(deliveries, items));
			}
		}

		/// <summary>
		/// Given delivery tokens already read, parses ResultList as an array of option items with
		/// optionItemParser and passes both on to OptionResultBuilder. This yields the same
		/// (deliveries, items) tuple type that OptionLoadCallback receives.
		/// </summary>
		internal sealed class OptionResultParser : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<IEnumerable<string>, OptionSymbolSearchItem[]>>> {
			public JsonParseUtil.JsonParser<OptionSymbolSearchItem> optionItemParser;
			internal OptionResultParser(JsonParseUtil.JsonParser<OptionSymbolSearchItem> optionItemParser) {
				this.optionItemParser = optionItemParser;
			}
			public override JsonParseUtil.JsonParser<Tuple<IEnumerable<string>, OptionSymbolSearchItem[]>> Invoke(IEnumerable<JToken> deliveryTokens) {
				return JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(optionItemParser)), new OptionResultBuilder(deliveryTokens));
			}
		}

		/// <summary>
		/// Reacts to a delivery change by requesting again with init false and the current _secTBtn
		/// value; the changed pair itself is not used. Both public fields must be set before the
		/// first call.
		/// </summary>
		internal sealed class OptionRequestBySecType : FSharpFunc<Tuple<string, string>, Unit> {
			public OptionSymbolSearchVM owner;
			public CommonUtil.Subject<BaseDef.SecT> _secTBtn;
			public override Unit Invoke(Tuple<string, string> x) {
				owner.RequestResults(false, _secTBtn.Value);
				return null;
			}
		}

		/// <summary>
		/// Add half of the subject-to-event bridge: attaches a handler to the subject's Changed
		/// event. The unsubscriber, wrapper and factory below supply the remove half and the
		/// handler creation.
		/// </summary>
		internal sealed class OptionDeliverySubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit> {
			public CommonUtil.Subject<Tuple<string, string>> eventTarget;
			internal OptionDeliverySubscriber(CommonUtil.Subject<Tuple<string, string>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Remove half of the bridge: detaches the same handler delegate from Changed.
		/// </summary>
		internal sealed class OptionDeliveryUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit> {
			public CommonUtil.Subject<Tuple<string, string>> eventTarget;
			internal OptionDeliveryUnsubscriber(CommonUtil.Subject<Tuple<string, string>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried (sender, value) callback to the two-argument delegate shape that
		/// FSharpHandler needs.
		/// </summary>
		internal sealed class OptionDeliveryHandlerWrapper {
			public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;
			public OptionDeliveryHandlerWrapper(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke(object sender, Tuple<string, string> args) {
				// InvokeFast applies the curried callback to sender and args in one call.
				FSharpFunc<object, Tuple<string, string>>.InvokeFast(callback, sender, args);
			}
		}

		/// <summary>
		/// Builds an FSharpHandler whose target is a new wrapper around callback, so each handler
		/// carries its own callback.
		/// </summary>
		internal sealed class OptionDeliveryHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>> {
			public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback) {
				return new FSharpHandler<Tuple<string, string>>(new OptionDeliveryHandlerWrapper(callback).Invoke);
			}
		}

		/// <summary>
		/// Reacts to an exchange change in the same way as a delivery change: requests with init
		/// false and the current security type; the new exchange pair is not used here.
		/// </summary>
		internal sealed class OptionExchangeRequest : FSharpFunc<Tuple<BaseDef.ExchangeCode, string>, Unit> {
			public OptionSymbolSearchVM owner;
			public CommonUtil.Subject<BaseDef.SecT> _secTBtn;
			public override Unit Invoke(Tuple<BaseDef.ExchangeCode, string> x) {
				owner.RequestResults(false, _secTBtn.Value);
				return null;
			}
		}

		/// <summary>
		/// Attaches a handler to the exchange subject's Changed event.
		/// </summary>
		internal sealed class OptionExchangeSubscriber : FSharpFunc<FSharpHandler<Tuple<BaseDef.ExchangeCode, string>>, Unit> {
			public CommonUtil.Subject<Tuple<BaseDef.ExchangeCode, string>> eventTarget;
			internal OptionExchangeSubscriber(CommonUtil.Subject<Tuple<BaseDef.ExchangeCode, string>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke(FSharpHandler<Tuple<BaseDef.ExchangeCode, string>> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Detaches a handler from the exchange subject's Changed event.
		/// </summary>
		internal sealed class OptionExchangeUnsubscriber : FSharpFunc<FSharpHandler<Tuple<BaseDef.ExchangeCode, string>>, Unit> {
			public CommonUtil.Subject<Tuple<BaseDef.ExchangeCode, string>> eventTarget;
			internal OptionExchangeUnsubscriber(CommonUtil.Subject<Tuple<BaseDef.ExchangeCode, string>> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke(FSharpHandler<Tuple<BaseDef.ExchangeCode, string>> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried exchange callback to the two-argument handler delegate.
		/// </summary>
		internal sealed class OptionExchangeHandlerWrapper {
			public FSharpFunc<object, FSharpFunc<Tuple<BaseDef.ExchangeCode, string>, Unit>> callback;
			public OptionExchangeHandlerWrapper(FSharpFunc<object, FSharpFunc<Tuple<BaseDef.ExchangeCode, string>, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke(object sender, Tuple<BaseDef.ExchangeCode, string> args) {
				FSharpFunc<object, Tuple<BaseDef.ExchangeCode, string>>.InvokeFast(callback, sender, args);
			}
		}

		/// <summary>
		/// Builds an exchange FSharpHandler around a new wrapper for callback.
		/// </summary>
		internal sealed class OptionExchangeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<BaseDef.ExchangeCode, string>, Unit>>, FSharpHandler<Tuple<BaseDef.ExchangeCode, string>>> {
			public override FSharpHandler<Tuple<BaseDef.ExchangeCode, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<BaseDef.ExchangeCode, string>, Unit>> callback) {
				return new FSharpHandler<Tuple<BaseDef.ExchangeCode, string>>(new OptionExchangeHandlerWrapper(callback).Invoke);
			}
		}

		/// <summary>
		/// A security-type change requests with init true and the new value x, so LoadOptionResults
		/// selects the first valid expiry month again; exchange and delivery changes use init false
		/// and keep the current selection.
		/// </summary>
		internal sealed class OptionSecTypeChangedRequest : FSharpFunc<BaseDef.SecT, Unit> {
			public OptionSymbolSearchVM owner;
			public override Unit Invoke(BaseDef.SecT x) {
				owner.RequestResults(true, x);
				return null;
			}
		}

		/// <summary>
		/// Attaches a handler to _secTBtn's Changed event.
		/// </summary>
		internal sealed class OptionSecTypeSubscriber : FSharpFunc<FSharpHandler<BaseDef.SecT>, Unit> {
			public CommonUtil.Subject<BaseDef.SecT> _secTBtn;
			internal OptionSecTypeSubscriber(CommonUtil.Subject<BaseDef.SecT> _secTBtn) {
				this._secTBtn = _secTBtn;
			}
			public override Unit Invoke(FSharpHandler<BaseDef.SecT> eventDelegate) {
				_secTBtn.Changed += eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Detaches a handler from _secTBtn's Changed event.
		/// </summary>
		internal sealed class OptionSecTypeUnsubscriber : FSharpFunc<FSharpHandler<BaseDef.SecT>, Unit> {
			public CommonUtil.Subject<BaseDef.SecT> _secTBtn;
			internal OptionSecTypeUnsubscriber(CommonUtil.Subject<BaseDef.SecT> _secTBtn) {
				this._secTBtn = _secTBtn;
			}
			public override Unit Invoke(FSharpHandler<BaseDef.SecT> eventDelegate) {
				_secTBtn.Changed -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried security-type callback to the two-argument handler delegate.
		/// </summary>
		internal sealed class OptionSecTypeHandlerWrapper {
			public FSharpFunc<object, FSharpFunc<BaseDef.SecT, Unit>> callback;
			public OptionSecTypeHandlerWrapper(FSharpFunc<object, FSharpFunc<BaseDef.SecT, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke(object sender, BaseDef.SecT args) {
				FSharpFunc<object, BaseDef.SecT>.InvokeFast(callback, sender, args);
			}
		}

		/// <summary>
		/// Builds a security-type FSharpHandler around a new wrapper for callback.
		/// </summary>
		internal sealed class OptionSecTypeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<BaseDef.SecT, Unit>>, FSharpHandler<BaseDef.SecT>> {
			public override FSharpHandler<BaseDef.SecT> Invoke(FSharpFunc<object, FSharpFunc<BaseDef.SecT, Unit>> callback) {
				return new FSharpHandler<BaseDef.SecT>(new OptionSecTypeHandlerWrapper(callback).Invoke);
			}
		}

		/// <summary>
		/// An option row yields a sequence of RegisterItems, unlike the other cells, which yield
		/// one F# option.
		/// </summary>
		internal sealed class OptionCellSelectedItems : FSharpFunc<OptionSymbolSearchCellVM, IEnumerable<CommonType.RegisterItem>> {
			public override IEnumerable<CommonType.RegisterItem> Invoke(OptionSymbolSearchCellVM x) {
				return x.GetSelected();
			}
		}

		/// <summary>
		/// Passes its argument to the wrapped one-argument function and returns its result.
		/// </summary>
		internal sealed class CurriedStringInner : FSharpFunc<string, string> {
			public FSharpFunc<string, string> inner;
			internal CurriedStringInner(FSharpFunc<string, string> inner) {
				this.inner = inner;
			}
			public override string Invoke(string arg) {
				return inner.Invoke(arg);
			}
		}

		/// <summary>
		/// Applies the first argument to outer and wraps the function it returns, so calling with a
		/// and then b gives the same string as outer.Invoke(a).Invoke(b).
		/// </summary>
		internal sealed class CurriedStringOuter : FSharpFunc<string, FSharpFunc<string, string>> {
			public FSharpFunc<string, FSharpFunc<string, string>> outer;
			internal CurriedStringOuter(FSharpFunc<string, FSharpFunc<string, string>> outer) {
				this.outer = outer;
			}
			public override FSharpFunc<string, string> Invoke(string arg) {
				return new CurriedStringInner(outer.Invoke(arg));
			}
		}

		internal sealed partial class OptionLoadCallback : FSharpFunc<Tuple<IEnumerable<string>, OptionSymbolSearchItem[]>, Unit> {
			public OptionSymbolSearchVM owner;
			public bool init;
			public BaseDef.SecT secT;

			internal OptionLoadCallback(OptionSymbolSearchVM owner, bool init, BaseDef.SecT secT)
			{
			    this.owner = owner;
			    this.init = init;
			    this.secT = secT;
			}
			/// <summary>
			/// init and secT are captured when the request is built, so the response is loaded with
			/// the settings of that request even if the view model's selection has changed since
			/// then.
			/// </summary>
			public override Unit Invoke(Tuple<IEnumerable<string>, OptionSymbolSearchItem[]> result) {
				LoadOptionResults(owner, secT, init, result.Item1, result.Item2);
				return null;
			}
		}

		/// <summary>
		/// Does nothing and returns unit; it fills reqOnceBase's unit callback for options.
		/// </summary>
		internal sealed class OptionNoOpUnit : FSharpFunc<Unit, Unit> {
			public override Unit Invoke(Unit _) {
				return null;
			}
		}

		/// <summary>
		/// Reports success with unit to the continuation at once.
		/// </summary>
		internal sealed class OptionAsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return ctxt.OnSuccess(null);
			}
		}

		/// <summary>
		/// Builds an async that completes immediately with unit.
		/// </summary>
		internal sealed class OptionAsyncUnitStart : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public override FSharpAsync<Unit> Invoke(Unit _) {
				return AsyncPrimitives.MakeAsync(new OptionAsyncSuccessReturn());
			}
		}

		/// <summary>
		/// Runs computation, then continues with binder's async.
		/// </summary>
		internal sealed class OptionAsyncUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			public FSharpAsync<Unit> computation;
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
			internal OptionAsyncUnitBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
				this.computation = computation;
				this.binder = binder;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return AsyncPrimitives.Bind(ctxt, computation, binder);
			}
		}

		internal sealed class OptionSymbolRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public OptionSymbolSearchVM owner;
			public bool init;
			public BaseDef.SecT secT;
			public string qp;
			[DebuggerNonUserCode]
			internal OptionSymbolRequestAsync(OptionSymbolSearchVM owner, bool init, BaseDef.SecT secT, string qp)
			{
				this.owner = owner; this.init = init; this.secT = secT; this.qp = qp;
			}
			public override FSharpAsync<Unit> Invoke(Unit _) {
				// Requests OptionSymbolList with the query qp supplied by the caller, parses with
				// owner.optionParser and loads the result through OptionLoadCallback with this
				// request's init and secT.
				FSharpAsync<Unit> request = RestUtil.reqOnceBase("OptionSymbolList", qp, owner.optionParser, new OptionLoadCallback(owner, init, secT), new OptionNoOpUnit(), false);
				return AsyncPrimitives.MakeAsync(new OptionAsyncUnitBind(request, new OptionAsyncUnitStart()));
			}
		}

		/// <summary>
		/// Pairs display text with the raw string: the first item is x converted by DateTimeFormat
		/// from the yyyyMM pattern to the yyyy年MM月 pattern, and the second is x unchanged.
		/// LoadOptionResults shows the first item through NameSub and keeps the whole pair as the
		/// selection.
		/// </summary>
		internal sealed class ExpiryMonthFormatter : FSharpFunc<string, Tuple<string, string>> {
			public override Tuple<string, string> Invoke(string x) {
				return new Tuple<string, string>(new DateTimeFormat("yyyyMM", "yyyy年MM月").conv("", x), x);
			}
		}

		internal sealed class ExpiryMonthParser : FSharpFunc<string, bool> {
			public override bool Invoke(string x) {
				DateTime parsed;
				// A null provider means the current culture, and DateTimeStyles.None allows no
				// surrounding whitespace. A string with separators or extra characters fails, and
				// the parsed value itself is discarded.
				return DateTime.TryParseExact(x, "yyyyMM", null, DateTimeStyles.None, out parsed);
			}
		}

		internal sealed class OptionFilterFlagOne : FSharpFunc<OptionSymbolSearchItem, bool> {
			public override bool Invoke(OptionSymbolSearchItem x) {
				// string.Equals is an ordinal, exact match, so " 1" or a null PutCallText is not
				// accepted.
				return string.Equals(x.PutCallText, "1");
			}
		}

		internal sealed class OptionFilterFlagTwo : FSharpFunc<OptionSymbolSearchItem, bool> {
			public override bool Invoke(OptionSymbolSearchItem x) {
				// Same exact ordinal test against "2".
				return string.Equals(x.PutCallText, "2");
			}
		}

		internal sealed partial class OptionCellAdder : OptimizedClosures.FSharpFunc<OptionSymbolSearchItem, OptionSymbolSearchItem, Unit> {
			public BaseDef.SecT secT;
			public OptionSymbolSearchVM owner;
			/// <summary>
			/// Exchange code and name read once before pairing, so every row of one load shares the
			/// same exchange.
			/// </summary>
			public Tuple<BaseDef.ExchangeCode, string> exTN;

			internal OptionCellAdder(BaseDef.SecT secT, OptionSymbolSearchVM owner, Tuple<BaseDef.ExchangeCode, string> exTN)
			{
			    this.secT = secT;
			    this.owner = owner;
			    this.exTN = exTN;
			}
			/// <summary>
			/// Two-argument Invoke that ListModule.Iterate2 calls directly: c comes from the "1"
			/// list, p from the "2" list at the same position, and one row holding both is appended
			/// to _resultList.
			/// </summary>
			public override Unit Invoke(OptionSymbolSearchItem c, OptionSymbolSearchItem p) {
				owner._resultList.Add(new OptionSymbolSearchCellVM(exTN.Item1, exTN.Item2, c, p, secT));
				return null;
			}
		}

		internal sealed partial class OptionValidateTrigger : FSharpFunc<ValidateArgs, Unit> {
			public OptionSymbolSearchVM owner;

			internal OptionValidateTrigger(OptionSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			/// <summary>
			/// Forwards an option row's validation to the owner's _onValidate with the same flag
			/// and continuation.
			/// </summary>
			public override Unit Invoke(ValidateArgs args) {
				owner._onValidate.Trigger(new ValidateArgs(args.Item1, args.Item2));
				return null;
			}
		}

		internal sealed partial class OptionValidateSubscriber : FSharpFunc<OptionSymbolSearchCellVM, Unit> {
			public OptionSymbolSearchVM owner;

			internal OptionValidateSubscriber(OptionSymbolSearchVM owner)
			{
			    this.owner = owner;
			}
			public override Unit Invoke(OptionSymbolSearchCellVM vm) {
				// Unlike the other subscribers, this one reads OnValidate from the option cell
				// type itself, without a cast to the base class.
				CommonExtensions.SubscribeToObservable<ValidateArgs>(vm.OnValidate, new OptionValidateTrigger(owner));
				return null;
			}
		}
		#endregion

		#region 統合検索
		/// <summary>
		/// Posts a view message with the add-to-list view model as the sender.
		/// </summary>
		internal sealed class SymbolAddPostViewMessage : FSharpFunc<ViewMessage, Unit> {
			public SymbolListItemAddVM sender;
			internal SymbolAddPostViewMessage(SymbolListItemAddVM sender) {
				this.sender = sender;
			}
			public override Unit Invoke(ViewMessage vMsg) {
				GlobalDef.postVMsg(sender, vMsg);
				return null;
			}
		}

		/// <summary>
		/// Unpacks the six-item tuple and passes its items in order to navToDetail.
		/// </summary>
		internal sealed class NavigateToDetailHandler : FSharpFunc<Tuple<ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> {
			public override Unit Invoke(Tuple<ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> args) {
				ModelCommonUtil.navToDetail<ViewModelBase>(args.Item1, args.Item2, args.Item3, args.Item4, args.Item5, args.Item6);
				return null;
			}
		}

		/// <summary>
		/// Performs the same unpacking and navToDetail call as NavigateToDetailHandler.
		/// </summary>
		internal sealed class NavigateToDetailRelay : FSharpFunc<Tuple<ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> {
			public override Unit Invoke(Tuple<ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> args) {
				ModelCommonUtil.navToDetail<ViewModelBase>(args.Item1, args.Item2, args.Item3, args.Item4, args.Item5, args.Item6);
				return null;
			}
		}

		/// <summary>
		/// Posts VMClosePopup, ignoring the command argument, and returns postVMsg's result.
		/// </summary>
		internal sealed class ClosePopupPoster : FSharpFunc<object, Unit> {
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			internal ClosePopupPoster(FSharpFunc<ViewMessage, Unit> postVMsg) {
				this.postVMsg = postVMsg;
			}
			public override Unit Invoke(object _) {
				return postVMsg.Invoke(ViewMessage.VMClosePopup);
			}
		}

		/// <summary>
		/// Reports _canRegExecute as it is at call time; RegisterLimitCheck sets it and
		/// SymbolRegisterExecutor clears it.
		/// </summary>
		internal sealed class CanRegisterGetter : FSharpFunc<object, bool> {
			public SymbolListItemAddVM owner;
			public override bool Invoke(object _) {
				return owner._canRegExecute;
			}
		}

		/// <summary>
		/// Turns a RegisterItem into a row of the sheet identified by sheetCode. The exchange code
		/// is stored as invariant-culture text through FormatInt, so an ExchangeValue whose int is
		/// 3 becomes "3".
		/// </summary>
		internal sealed class RegisterItemToSymbolListItem : FSharpFunc<CommonType.RegisterItem, SymbolList.SymbolListItem> {
			public int sheetCode;
			internal RegisterItemToSymbolListItem(int sheetCode) {
				this.sheetCode = sheetCode;
			}
			public override SymbolList.SymbolListItem Invoke(CommonType.RegisterItem x) {
				return new SymbolList.SymbolListItem(
					sheetCode,
					x.SecurityTypeValue,
					x.SymbolText,
					x.SymbolCodeText,
					x.SymbolNameText,
					FormatInt((int)x.ExchangeValue),
					x.ExchangeNameText
				);
			}
		}

		#region 登録ボタン
		/// <summary>
		/// Registration command: clears the flag, gathers the six selected lists in the fixed order
		/// stock, index, future, option, FX, CFD, converts them to SymbolListItem rows for
		/// sheetCode, passes them to registerF and then closes the popup. Registration always comes
		/// before the close message.
		/// </summary>
		internal sealed class SymbolRegisterExecutor : FSharpFunc<object, Unit> {
			public SymbolListItemAddVM owner;
			public int sheetCode;
			public FSharpFunc<IEnumerable<SymbolList.SymbolListItem>, Unit> registerF;
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			public SymbolSearchVMBase _stockVM;
			public IndexSymbolSearchVM _indexVM;
			public FutureSymbolSearchVM _futureVM;
			public OptionSymbolSearchVM _optionVM;
			public FXSymbolSearchVM _fxVM;
			public CFDSymbolSearchVM _cfdVM;
			public override Unit Invoke(object _) {
				// From here on CanRegisterGetter reports false until a later validation sets the
				// flag again.
				owner._canRegExecute = false;

				var selectedLists = new IEnumerable<CommonType.RegisterItem>[] {
					_stockVM.SelectedList,		//株式
					_indexVM.SelectedList,		//株価指標
					_futureVM.SelectedList,		//先物
					_optionVM.SelectedList,		//オプション
					_fxVM.SelectedList,			//FX
					_cfdVM.SelectedList			//CFD
				};
				// Seq map and concat are lazy, so the selected lists are read and the rows built
				// only when registerF enumerates list, and again on each further enumeration.
				IEnumerable<SymbolList.SymbolListItem> list =
					SeqModule.Map(new RegisterItemToSymbolListItem(sheetCode), SeqModule.Concat<IEnumerable<CommonType.RegisterItem>, CommonType.RegisterItem>(selectedLists));

				registerF.Invoke(list);
				return postVMsg.Invoke(ViewMessage.VMClosePopup);
			}
		}

		/// <summary>
		/// Does nothing and returns unit; it is the callback for the alert's OK button.
		/// </summary>
		internal sealed class RegisterNoOpUnit : FSharpFunc<Unit, Unit> {
			public override Unit Invoke(Unit _) {
				return null;
			}
		}

		internal sealed partial class RegisterLimitCheck : FSharpFunc<ValidateArgs, Unit> {
			public SymbolListItemAddVM owner;
			/// <summary>
			/// Number added to the selection total before it is compared with the sheet's maxCount.
			/// </summary>
			public int symbolCount;
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			public SymbolSearchVMBase _stockVM;
			public IndexSymbolSearchVM _indexVM;
			public FutureSymbolSearchVM _futureVM;
			public OptionSymbolSearchVM _optionVM;
			public FXSymbolSearchVM _fxVM;
			public CFDSymbolSearchVM _cfdVM;
			public FSharpFunc<Unit, Unit> canRegE;

			internal RegisterLimitCheck(SymbolListItemAddVM owner, int symbolCount, FSharpFunc<ViewMessage, Unit> postVMsg, SymbolSearchVMBase _stockVM, IndexSymbolSearchVM _indexVM, FutureSymbolSearchVM _futureVM, OptionSymbolSearchVM _optionVM, FXSymbolSearchVM _fxVM, CFDSymbolSearchVM _cfdVM, FSharpFunc<Unit, Unit> canRegE)
			{
			    this.owner = owner;
			    this.symbolCount = symbolCount;
			    this.postVMsg = postVMsg;
			    this._stockVM = _stockVM;
			    this._indexVM = _indexVM;
			    this._futureVM = _futureVM;
			    this._optionVM = _optionVM;
			    this._fxVM = _fxVM;
			    this._cfdVM = _cfdVM;
			    this.canRegE = canRegE;
			}
			/// <summary>
			/// Handles one validation request. It counts the items selected across all six view
			/// models, works out the total after the requested change, updates the register flag
			/// and notifies canRegE, then either posts an over-limit alert or calls the
			/// continuation next.
			/// </summary>
			public override Unit Invoke(ValidateArgs args) {
				bool isAdd = args.Item1;
				FSharpFunc<Unit, Unit> next = args.Item2;

				//登録枠
				var selectedLists = new IEnumerable<CommonType.RegisterItem>[] {
					_stockVM.SelectedList,		//株式
					_indexVM.SelectedList,		//株価指標
					_futureVM.SelectedList,		//先物
					_optionVM.SelectedList,		//オプション
					_fxVM.SelectedList,			//FX
					_cfdVM.SelectedList			//CFD
				};
				int selectedCount = SeqModule.Length(SeqModule.Concat<IEnumerable<CommonType.RegisterItem>, CommonType.RegisterItem>(selectedLists));

				// Worked example: 3 selected, symbolCount 10 and an add give cnt 3 + 10 + 1 = 14;
				// a maxCount of 14 lets the change through, and a maxCount of 13 shows the alert.
				int delta = isAdd ? 1 : -1;
				int cnt = selectedCount + symbolCount + delta;
				// The flag depends only on the selection after the change, and symbolCount takes
				// no part; removing the last selected item gives 1 + -1 = 0 and disables
				// registration. The flag is set before the limit test, so it reflects the
				// attempted change even when the alert follows.
				owner._canRegExecute = selectedCount + delta > 0;
				canRegE.Invoke(null);

				// The test is strict, so a total equal to maxCount is accepted. Over the limit the
				// alert is posted and next is never invoked, so the continuation that came with
				// the validation does not run.
				if (owner._sheet.maxCount < cnt) {
					return postVMsg.Invoke(ViewMessage.NewVMAlert("登録できる上限を超えています。", "OK", new RegisterNoOpUnit()));
				}
				return next.Invoke(null);
			}
		}

		/// <summary>
		/// Subscribes a new RegisterLimitCheck, built from the current values of these public
		/// fields, to the given validation event; the fields must all be set before the first call.
		/// </summary>
		internal sealed class RegisterLimitSubscriber : FSharpFunc<IEvent<FSharpHandler<ValidateArgs>, ValidateArgs>, Unit> {
			public SymbolListItemAddVM owner;
			public int symbolCount;
			public FSharpFunc<ViewMessage, Unit> postVMsg;
			public SymbolSearchVMBase _stockVM;
			public IndexSymbolSearchVM _indexVM;
			public FutureSymbolSearchVM _futureVM;
			public OptionSymbolSearchVM _optionVM;
			public FXSymbolSearchVM _fxVM;
			public CFDSymbolSearchVM _cfdVM;
			public FSharpFunc<Unit, Unit> canRegE;
			public override Unit Invoke(IEvent<FSharpHandler<ValidateArgs>, ValidateArgs> onV) {
				CommonExtensions.SubscribeToObservable<ValidateArgs>(onV, new RegisterLimitCheck(owner, symbolCount, postVMsg, _stockVM, _indexVM, _futureVM, _optionVM, _fxVM, _cfdVM, canRegE));
				return null;
			}
		}
		#endregion

		/// <summary>
		/// Ignores the new search type and calls owner.searchTypeChanged.
		/// </summary>
		internal sealed class SearchTypeChangedHandler : FSharpFunc<SearchSymbolType, Unit> {
			public SymbolListItemAddVM owner;
			public override Unit Invoke(SearchSymbolType x) {
				owner.searchTypeChanged();
				return null;
			}
		}

		/// <summary>
		/// Attaches a handler to the search-type subject's Changed event.
		/// </summary>
		internal sealed class SearchTypeSubscriber : FSharpFunc<FSharpHandler<SearchSymbolType>, Unit> {
			public CommonUtil.Subject<SearchSymbolType> eventTarget;
			internal SearchTypeSubscriber(CommonUtil.Subject<SearchSymbolType> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke(FSharpHandler<SearchSymbolType> eventDelegate) {
				eventTarget.Changed += eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Detaches a handler from the search-type subject's Changed event.
		/// </summary>
		internal sealed class SearchTypeUnsubscriber : FSharpFunc<FSharpHandler<SearchSymbolType>, Unit> {
			public CommonUtil.Subject<SearchSymbolType> eventTarget;
			internal SearchTypeUnsubscriber(CommonUtil.Subject<SearchSymbolType> eventTarget) {
				this.eventTarget = eventTarget;
			}
			public override Unit Invoke(FSharpHandler<SearchSymbolType> eventDelegate) {
				eventTarget.Changed -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried search-type callback to the two-argument handler delegate.
		/// </summary>
		internal sealed class SearchTypeHandlerWrapper {
			public FSharpFunc<object, FSharpFunc<SearchSymbolType, Unit>> callback;
			public SearchTypeHandlerWrapper(FSharpFunc<object, FSharpFunc<SearchSymbolType, Unit>> callback) {
				this.callback = callback;
			}
			internal void Invoke(object sender, SearchSymbolType args) {
				FSharpFunc<object, SearchSymbolType>.InvokeFast(callback, sender, args);
			}
		}

		/// <summary>
		/// Builds a search-type FSharpHandler around a new wrapper for callback.
		/// </summary>
		internal sealed class SearchTypeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SearchSymbolType, Unit>>, FSharpHandler<SearchSymbolType>> {
			public override FSharpHandler<SearchSymbolType> Invoke(FSharpFunc<object, FSharpFunc<SearchSymbolType, Unit>> callback) {
				return new FSharpHandler<SearchSymbolType>(new SearchTypeHandlerWrapper(callback).Invoke);
			}
		}

		/// <summary>
		/// True for the pair whose search type equals owner.currentType, read on each call so the
		/// test follows later changes of the current type.
		/// </summary>
		internal sealed class SearchTypeMatcher : FSharpFunc<Tuple<SearchSymbolType, ViewModelBase>, bool> {
			public SymbolListItemAddVM owner;
			[DebuggerNonUserCode]
			internal SearchTypeMatcher(SymbolListItemAddVM owner)
			{
				this.owner = owner;
			}
			public override bool Invoke(Tuple<SearchSymbolType, ViewModelBase> x) {
				return x.Item1 == owner.currentType;
			}
		}

		/// <summary>
		/// Performs the same test as SearchTypeMatcher, comparing the pair's first item with
		/// owner.currentType at call time.
		/// </summary>
		internal sealed class CurrentSearchTypeMatcher : FSharpFunc<Tuple<SearchSymbolType, ViewModelBase>, bool> {
			public SymbolListItemAddVM owner;
			[DebuggerNonUserCode]
			internal CurrentSearchTypeMatcher(SymbolListItemAddVM owner)
			{
				this.owner = owner;
			}
			public override bool Invoke(Tuple<SearchSymbolType, ViewModelBase> x) {
				return x.Item1 == owner.currentType;
			}
		}
		#endregion
	}
}
