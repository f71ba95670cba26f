/*
 * Hosts three search screens and shows one at a time. The constructor builds a keyword result
 * screen, plus theme and condition screens that each wrap their own result screen. It then makes
 * three choice buttons whose selected index is the Subject _type. A subscription on changes of
 * _type receives vmList, the index-to-screen table. ChangeType feeds text into _type, and
 * activation and deactivation go to whichever screen _currentVM holds.
 */
using System;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

using MELSALIN.Common;

namespace MELSALIN.Model {
	[Serializable]
	public class KantanSearchVM : MELSALIN.Model.Core.ViewModelBase {
		internal KantanSearchResultVM _keywordVM;
		internal KantanThemeSearchVM _themeVM;
		internal KantanConditionSearchVMSearch _conditionVM;
		internal MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.Core.ViewModelBase> _currentVM;
		internal int _curIdx;
		internal MELSALIN.Common.CommonUtil.Subject<int> _type;
		internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;

		/// <summary>
		/// The simple search screen: the keyword, theme and condition tabs, each with its own
		/// result screen; it opens on the keyword tab, and a tab button activates its tab in place
		/// of the shown one.
		/// </summary>
		public KantanSearchVM () {
			this._keywordVM = new KantanSearchResultVM(KantanResultType.Keyword, this);
			this._themeVM = new KantanThemeSearchVM(new KantanSearchResultVM(KantanResultType.Theme, this));
			this._conditionVM = new KantanConditionSearchVMSearch(new KantanSearchResultVM(KantanResultType.Condition, this));
			this._currentVM = new MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.Core.ViewModelBase>(this._keywordVM);
			this._curIdx = 0;
			// The indices 0, 1 and 2 must match the keys in vmList and the positions read by
			// KeywordBVM, ThemeBVM and ConditionBVM. The trailing 0 is the initially chosen index,
			// matching _currentVM starting on the keyword screen.
			var choice = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
				new Tuple<ChoiceSType, int>(ChoiceSType.NewS("キーワード"), 0),
				new Tuple<ChoiceSType, int>(ChoiceSType.NewS("テーマ"), 1),
				new Tuple<ChoiceSType, int>(ChoiceSType.NewS("条件"), 2) })), 0);
			this._type = choice.Item1;
			this._bvms = choice.Item2;
			var vmList = new[] {
				new Tuple<int, MELSALIN.Model.Core.ViewModelBase>(0, this._keywordVM),
				new Tuple<int, MELSALIN.Model.Core.ViewModelBase>(1, this._themeVM),
				new Tuple<int, MELSALIN.Model.Core.ViewModelBase>(2, this._conditionVM) };
			// The event is built over _type's own subscribe and unsubscribe, so each change of the
			// index reaches the action together with vmList and this view model.
			CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<int>, int>(new Trading.Orders.SymbolSearchParsers.SubscribeChanged(this._type), new Trading.Orders.SymbolSearchParsers.UnsubscribeChanged(this._type), new Trading.Orders.SymbolSearchParsers.ChangedHandlerFactory()),
				new Trading.Orders.SymbolSearchParsers.ActivateViewAction { @this = this, _vmList = vmList });
		}
		
		public override void OnActivate () {
			// Only the shown screen is forwarded to; the two hidden screens get no activation call
			// from here.
			_currentVM.Value.OnActivate();
		}
		
		public override void OnDeactivate () {
			_currentVM.Value.OnDeactivate();
		}

		public MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.Core.ViewModelBase> CurrentVMSub {
			get { return this._currentVM; }
		}

		public MELSALIN.Common.CommonUtil.Subject<int> TypeSub {
			get { return this._type; }
		}

		public ModelCommonUtil.OPTBtnVM KeywordBVM {
			// Indexing an F# list throws when the index is out of range, so _bvms must keep its
			// three buttons in choice order.
			get { return this._bvms[0]; }
		}

		public ModelCommonUtil.OPTBtnVM ThemeBVM {
			get { return this._bvms[1]; }
		}

		public ModelCommonUtil.OPTBtnVM ConditionBVM {
			get { return this._bvms[2]; }
		}

		public KantanSearchResultVM KeywordVM {
			get { return this._keywordVM; }
		}

		public KantanThemeSearchVM ThemeVM {
			get { return this._themeVM; }
		}

		public KantanConditionSearchVMSearch ConditionVM {
			get { return this._conditionVM; }
		}

		public void ChangeType(string indexS) {
			this.changeType(indexS);
		}

		internal void initSwitch(MELSALIN.Model.Core.ViewModelBase vm) {
			// Resets the switch on a theme or condition screen to false. A keyword screen, or any
			// other type, is left unchanged.
			var themeVM = vm as KantanThemeSearchVM;
			if (themeVM != null) {
				themeVM.SwitchSub.Value = false;
				return;
			}
			var conditionVM = vm as KantanConditionSearchVMSearch;
			if (conditionVM != null) {
				conditionVM.SwitchSub.Value = false;
				return;
			}
		}

		internal void changeType(string indexS) {
			var i = 0;
			// Text that is not an integer is ignored and the current tab stays. For example, "2"
			// sets _type to 2, while "x" does nothing. Only the parse is checked, so the integer
			// is written as is.
			if (int.TryParse(indexS, out i)) {
				_type.Value = i;
				return;
			}
		}
	}
}
