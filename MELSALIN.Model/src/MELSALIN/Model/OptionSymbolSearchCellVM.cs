/*
 * Models one strike row with a call side and a put side, and each side can be marked in two
 * separate ways. First, each side has a check button backed by a Subject pairing the item with a
 * flag; GetSelectedList reads these flags. Second, each side has a Selected flag that select asks
 * to flip by raising OnValidate; GetSelected reads these flags. Both readers list the call before
 * the put and yield zero, one or two register items. The displayed strike price and ATM mark come
 * from the put item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model {
	[Serializable]
	public class OptionSymbolSearchCellVM : MELSALIN.Model.Core.ViewModelBase {
		internal OptionSymbolSearchItem put;
		internal string exchangeName;
		internal MELSALIN.Model.BaseDef.ExchangeCode exchange;
		internal OptionSymbolSearchItem call;
		internal Microsoft.FSharp.Control.FSharpEvent<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>> _onValidate;
		internal ModelCommonUtil.OPTBtnVM _callChkVM;
		internal MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>> _callChk;
		internal ModelCommonUtil.OPTBtnVM _putChkVM;
		internal MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>> _putChk;
		internal MELSALIN.Model.BaseDef.SecT _secT;
		/// <summary>
		/// toProp pairs this setter with _callSelected under the name CallSelected. The put pair
		/// works the same way under PutSelected.
		/// </summary>
		internal Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> _setCallSelected;
		internal Microsoft.FSharp.Core.FSharpRef<bool> _callSelected;
		internal Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> _setPutSelected;
		internal Microsoft.FSharp.Core.FSharpRef<bool> _putSelected;

		/// <summary>
		/// The row of call and put on exchange (code, name) for secT. Both sides start unticked;
		/// each check button flips its own side and shows as on while ticked.
		/// </summary>
		public OptionSymbolSearchCellVM(MELSALIN.Model.BaseDef.ExchangeCode exchange, string exchangeName, OptionSymbolSearchItem call, OptionSymbolSearchItem put, MELSALIN.Model.BaseDef.SecT secT) {
			this.exchange = exchange;
			this.exchangeName = exchangeName;
			this.call = call;
			this.put = put;
			this._secT = secT;
			this._onValidate = new Microsoft.FSharp.Control.FSharpEvent<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>>();
			var callSel = toProp<bool>(false, "CallSelected");
			this._callSelected = callSel.Item1;
			this._setCallSelected = callSel.Item2;
			var putSel = toProp<bool>(false, "PutSelected");
			this._putSelected = putSel.Item1;
			this._setPutSelected = putSel.Item2;
			this._callChk = new MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>(Tuple.Create(call, false));
			this._putChk = new MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>(Tuple.Create(put, false));
			this._callChkVM = checkBtnVM(this._callChk);
			this._putChkVM = checkBtnVM(this._putChk);
		}

		/// <summary>A check button that flips the flag held with the item and is on while it is set.</summary>
		static ModelCommonUtil.OPTBtnVM checkBtnVM(MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>> chk) {
			// The button's action keeps the item and flips only the flag, so (call, false) becomes
			// (call, true). The label Subject starts empty.
			var bVM = new ModelCommonUtil.OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>(""), FuncConvert.FromAction<Unit>(_ => chk.Value = Tuple.Create(chk.Value.Item1, !chk.Value.Item2)));
			// OnSub follows the flag on each change after this point; it is not set here for the
			// starting false value.
			chk.Changed += (sender, v) => bVM.OnSub.Value = v.Item2;
			return bVM;
		}

		public ModelCommonUtil.OPTBtnVM CallChkVM {
			get { return this._callChkVM; }
		}

		public string StrikePrice {
			// Reads the put item and formats it with the current culture's group separator and no
			// decimals; 27500 gives "27,500".
			get { return string.Format("{0:#,0}", put.StrikePriceValue); }
		}

		public bool ATM {
			get { return put.AtmFlag; }
		}

		public ModelCommonUtil.OPTBtnVM PutChkVM {
			get { return this._putChkVM; }
		}

		public bool CallSelected {
			get { return this._callSelected.contents; }
		}

		public bool PutSelected {
			get { return this._putSelected.contents; }
		}

		public System.Windows.Input.ICommand CallChkInversion {
			get {
				// A new command object is made on every read; false selects the call side in
				// doCmd.
				return this.doCmd(false);
			}
		}

		public System.Windows.Input.ICommand PutChkInversion {
			get {
				return this.doCmd(true);
			}
		}

		public IEnumerable<MELSALIN.Model.CommonType.RegisterItem> GetSelectedList() {
			var toRegisterItem = new Trading.Orders.SymbolSearchUtil.OptionToRegisterItem(this);
			// Call first, then put, so the result keeps that order.
			var checks = FSharpList<MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>>.Cons(this._callChk, FSharpList<MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>>.Cons(this._putChk, FSharpList<MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>>.Empty));
			var selectedChecks = Microsoft.FSharp.Collections.SeqModule.Filter<MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>>(new Trading.Orders.SymbolSearchUtil.OptionItemFlagSelector(), checks);
			// Filter keeps the sides whose flag is ticked, and Map turns each into a register
			// item. Both are lazy, so the flags are read when the result is enumerated.
			return Microsoft.FSharp.Collections.SeqModule.Map<MELSALIN.Common.CommonUtil.Subject<Tuple<OptionSymbolSearchItem, bool>>, MELSALIN.Model.CommonType.RegisterItem>(toRegisterItem, selectedChecks);
		}

		public IEnumerable<MELSALIN.Model.CommonType.RegisterItem> GetSelected() {
			FSharpOption<MELSALIN.Model.CommonType.RegisterItem> callBool;
			if (this._callSelected.contents) {
				// The symbol text fills both the second and third fields of the register item.
				callBool = FSharpOption<MELSALIN.Model.CommonType.RegisterItem>.Some(new MELSALIN.Model.CommonType.RegisterItem(this._secT, call.SymbolText, call.SymbolText, call.SymbolNameText, this.exchange, this.exchangeName));
			}
			else {
				// null is F# None here and is dropped by the filter below.
				callBool = null;
			}
			FSharpOption<MELSALIN.Model.CommonType.RegisterItem> putBool;
			if (this._putSelected.contents) {
				putBool = FSharpOption<MELSALIN.Model.CommonType.RegisterItem>.Some(new MELSALIN.Model.CommonType.RegisterItem(this._secT, put.SymbolText, put.SymbolText, put.SymbolNameText, this.exchange, this.exchangeName));
			}
			else {
				putBool = null;
			}
			var unwrap = new Trading.Orders.SymbolSearchUtil.RegisterItemUnwrapper();
			var options = FSharpList<FSharpOption<MELSALIN.Model.CommonType.RegisterItem>>.Cons(callBool, FSharpList<FSharpOption<MELSALIN.Model.CommonType.RegisterItem>>.Cons(putBool, FSharpList<FSharpOption<MELSALIN.Model.CommonType.RegisterItem>>.Empty));
			var present = Microsoft.FSharp.Collections.SeqModule.Filter<FSharpOption<MELSALIN.Model.CommonType.RegisterItem>>(new Trading.Orders.SymbolSearchUtil.RegisterItemHasValue(), options);
			// With only the put selected, the list (None, Some put) is filtered to (Some put) and
			// unwrapped to one item.
			return Microsoft.FSharp.Collections.SeqModule.Map<FSharpOption<MELSALIN.Model.CommonType.RegisterItem>, MELSALIN.Model.CommonType.RegisterItem>(unwrap, present);
		}

		public Microsoft.FSharp.Control.IEvent<Microsoft.FSharp.Control.FSharpHandler<System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>>,System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>> OnValidate {
			get { return this._onValidate.Publish; }
		}

		internal void select(bool isPut) {
			if (isPut) {
				// The bool sent is the negation of the current flag, the state the side would
				// take. The flag itself is not changed here; only the function passed along with
				// the bool can change it.
				_onValidate.Trigger(new System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>(!this._putSelected.contents, new Trading.Orders.SymbolSearchUtil.TogglePutSelected(this)));
			}
			else {
				_onValidate.Trigger(new System.Tuple<bool,Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>>(!this._callSelected.contents, new Trading.Orders.SymbolSearchUtil.ToggleCallSelected(this)));
			}
		}

		internal System.Windows.Input.ICommand doCmd(bool isPut) {
			// Wraps, as a command, a SelectOptionSide built from this row and the side flag.
			return MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.SymbolSearchUtil.SelectOptionSide(this, isPut));
		}
	}
}
