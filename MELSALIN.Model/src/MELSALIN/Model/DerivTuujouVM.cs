/*
 * Holds the derivatives regular-order tab as reactive subjects: the price type (指値, 成行 or 最良), the
 * execution condition (FAS, FAK or FOK), ザラ場/引け, and a quantity/price box. The constructor builds
 * each button group from a list of captions and cases plus an initial case. It then subscribes one
 * handler to condition changes and another to the combined price type and ザラ場/引け pair.
 * ApplyRowPrice writes a board row into the price type and the box. setV and the SetV function
 * preset values, and clear restores the starting selections together with _ptToPT2Map.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using Trading.Orders;
using static MELSALIN.Model.ModelCommonUtil;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace MELSALIN.Model
{
	/// <summary>
	/// 通常タブの内容。
	/// </summary>
	[Serializable]
	public class DerivTuujouVM : ISettableVM
	{
		/// <summary>
		/// Plain accessor over ownerObject; nothing else in this class reads the stored owner.
		/// </summary>
		public object Owner { get { return ownerObject; } set { ownerObject = value; } }

		//ローカル変数
		/// <summary>
		/// 指値ボタンのサブジェクト。
		/// </summary>
		internal Subject<string> limitSub;

		/// <summary>
		/// PTから内部状態PTへの写像。
		/// </summary>
		internal FSharpMap<FSharpChoice<Sasi, Nari, Sairyo>, FSharpChoice<FasCase, FakCase, FokCase>> iniMap;

		/// <summary>
		/// 大引け指定の場合の内部状態PT。
		/// </summary>
		internal FSharpMap<FSharpChoice<Sasi, Nari, Sairyo>, FSharpChoice<FasCase, FakCase, FokCase>> _ptToPT2Map;

		//ボタン群
		/// <summary>
		/// 指値引け成行ボタン群のサブジェクト。
		/// </summary>
		internal Subject<FSharpChoice<Sasi, Nari, Sairyo>> _ptSub;

		/// <summary>
		/// 指値引け成行ボタン群。
		/// </summary>
		internal FSharpList<OPTBtnVM> _ptBVMs;

		/// <summary>
		/// 指値成行預りボタン群のサブジェクト。
		/// </summary>
		internal Subject<FSharpChoice<FasCase, FakCase, FokCase>> _pt2Sub;

		/// <summary>
		/// 指値成行預りボタン群。
		/// </summary>
		internal FSharpList<OPTBtnVM> _pt2BVMs;

		/// <summary>
		/// 注文数量入力欄。
		/// </summary>
		internal NumBoxVM _nBox;

		/// <summary>
		/// 信用新規引け返しボタン群のサブジェクト。
		/// </summary>
		internal Subject<FSharpChoice<OrderType, OrderType>> _ordTSub;

		/// <summary>
		/// 信用新規引け返しボタン群。
		/// </summary>
		internal FSharpList<OPTBtnVM> _ordTBVMs;

		/// <summary>
		/// 板画面注文時に受注タブへ遷移するかどうかを指定するボタン。
		/// </summary>
		internal OPTBtnVM _bInpBtnVM;

		internal object ownerObject;

		/// <summary>
		/// 通常タブ: 指値/成行/最良 with the quantity-price box, the execution condition (FAS, FAK,
		/// FOK), ザラ場/引け, and a board-input button that fills the box from a tapped row. Each
		/// price type remembers its own condition (FAS for 指値 and 最良, FAK for 成行 at first);
		/// which conditions are allowed follows the price type and ザラ場/引け.
		/// </summary>
		public DerivTuujouVM(Subject<string> limitSub, FSharpFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>> toBoardInpCmdF, FSharpFunc<ViewMessage, Unit> postVMsg)
		{
			// The subject is stored by reference, so the caller and LimitSub share the same
			// instance.
			this.limitSub = limitSub;
			// Each case is created once here and reused as a map key, a button value and an
			// initial selection.
			FSharpChoice<Sasi, Nari, Sairyo> sasi = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice1Of3(Sasi.Instance);
			FSharpChoice<Sasi, Nari, Sairyo> nari = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice2Of3(Nari.Instance);
			FSharpChoice<Sasi, Nari, Sairyo> sairyo = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice3Of3(Sairyo.Instance);
			FSharpChoice<FasCase, FakCase, FokCase> fas = FSharpChoice<FasCase, FakCase, FokCase>.NewChoice1Of3(FasCase.Instance);
			FSharpChoice<FasCase, FakCase, FokCase> fak = FSharpChoice<FasCase, FakCase, FokCase>.NewChoice2Of3(FakCase.Instance);
			FSharpChoice<FasCase, FakCase, FokCase> fok = FSharpChoice<FasCase, FakCase, FokCase>.NewChoice3Of3(FokCase.Instance);
			// Default condition per price type: 指値 maps to FAS, 成行 to FAK and 最良 to FAS.
			iniMap = MapModule.OfArray(new[] { Tuple.Create(sasi, fas), Tuple.Create(nari, fak), Tuple.Create(sairyo, fas) });
			// F# maps are immutable, so sharing iniMap is harmless: an update builds a new map and
			// replaces _ptToPT2Map, which leaves iniMap intact for clear to restore.
			_ptToPT2Map = iniMap;
			// toChoiceBtnVM2 returns a subject holding the selected case and one button per entry,
			// in list order; 指値 starts selected.
			Tuple<Subject<FSharpChoice<Sasi, Nari, Sairyo>>, FSharpList<OPTBtnVM>> pt = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] { Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouSasiS), sasi), Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouNariS), nari), Tuple.Create(ChoiceSType.NewS("最良"), sairyo) })), sasi);
			_ptSub = pt.Item1;
			_ptBVMs = pt.Item2;
			// The condition group starts at FAS, which matches iniMap's entry for the initial 指値.
			Tuple<Subject<FSharpChoice<FasCase, FakCase, FokCase>>, FSharpList<OPTBtnVM>> pt2 = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] { Tuple.Create(ChoiceSType.NewS("FAS"), fas), Tuple.Create(ChoiceSType.NewS("FAK"), fak), Tuple.Create(ChoiceSType.NewS("FOK"), fok) })), fas);
			_pt2Sub = pt2.Item1;
			_pt2BVMs = pt2.Item2;
			_nBox = new NumBoxVM(postVMsg);
			OrderUtil.funcPriceVPresetHandler(_ptSub, _nBox, nari);
			// Both buttons carry an OrderType, and the Choice1Of2/Choice2Of2 wrapper also tells
			// them apart; ザラ場 starts selected.
			FSharpChoice<OrderType, OrderType> zaraba = FSharpChoice<OrderType, OrderType>.NewChoice1Of2(OrderType.Zaraba);
			Tuple<Subject<FSharpChoice<OrderType, OrderType>>, FSharpList<OPTBtnVM>> ordT = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] { Tuple.Create(ChoiceSType.NewS("ザラ場"), zaraba), Tuple.Create(ChoiceSType.NewS("引け"), FSharpChoice<OrderType, OrderType>.NewChoice2Of2(OrderType.Hike)) })), zaraba);
			_ordTSub = ordT.Item1;
			_ordTBVMs = ordT.Item2;
			// The button's caption subject starts empty. Its command comes from toBoardInpCmdF,
			// which is given a row-price handler bound to this instance.
			_bInpBtnVM = new OPTBtnVM(new Subject<string>(""), toBoardInpCmdF.Invoke(new OrderPanelHelper.DerivRowPriceHandler { @this = this }));
			// The chosen condition is remembered for the current price type before any later
			// change of price type or ザラ場/引け restores and restricts it.
			Microsoft.FSharp.Control.CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<FSharpChoice<FasCase, FakCase, FokCase>>, FSharpChoice<FasCase, FakCase, FokCase>>(
					new OrderPanelHelper.Pt2SubjectSubscriber(_pt2Sub), new OrderPanelHelper.Pt2SubjectUnsubscriber(_pt2Sub), new OrderPanelHelper.Pt2HandlerFactory()),
				new OrderPanelHelper.DerivPtToPt2MapUpdater { @this = this });
			// combineLatest pairs the latest price type with the latest ザラ場/引け value, so the
			// handler sees both values whichever one changed.
			Microsoft.FSharp.Control.CommonExtensions.AddToObservable(MELSALIN.Common.Observable.combineLatest(_ptSub.AsObservable(), _ordTSub.AsObservable()), new OrderPanelHelper.DerivStateUpdateHandler { @this = this });
		}

		/// <summary>
		/// 指値引け成行ボタン群。
		/// </summary>
		public FSharpList<OPTBtnVM> PTBtnVMs { get { return _ptBVMs; } }

		/// <summary>
		/// 指値引け成行預りボタン群。
		/// </summary>
		public FSharpList<OPTBtnVM> PT2BtnVMs { get { return _pt2BVMs; } }

		/// <summary>
		/// 指値引け成行ボタン群の現在状態。
		/// </summary>
		public FSharpChoice<Sasi, Nari, Sairyo> PTChoice { get { return _ptSub.Value; } }

		/// <summary>
		/// 指値引け成行預りボタン群の現在状態。
		/// </summary>
		public FSharpChoice<FasCase, FakCase, FokCase> PT2Choice { get { return _pt2Sub.Value; } }

		/// <summary>
		/// 信用新規引け返しボタン群。
		/// </summary>
		public FSharpList<OPTBtnVM> OrdTBtnVMs { get { return _ordTBVMs; } }

		/// <summary>
		/// 信用新規引け返しボタン群の現在状態。
		/// </summary>
		public FSharpChoice<OrderType, OrderType> OrdTChoice { get { return _ordTSub.Value; } }

		/// <summary>
		/// 注文数量入力欄。
		/// </summary>
		public NumBoxVM NumBoxVM { get { return _nBox; } }

		/// <summary>
		/// 指値ボタンのサブジェクト。
		/// </summary>
		public Subject<string> LimitSub { get { return limitSub; } }

		/// <summary>
		/// 板画面注文時に受注タブへ遷移するかどうかを指定するボタン。
		/// </summary>
		public OPTBtnVM BInpBtnVM { get { return _bInpBtnVM; } }

		/// <summary>
		/// 最初の板から本VMへ各種設定を送るメソッド。
		/// </summary>
		public FSharpFunc<int, FSharpFunc<int, FSharpFunc<FSharpOption<decimal>, Unit>>> SetV
		{
			get
			{
				// Each read allocates a new handler bound to this instance; its curried shape
				// (int, int, decimal option) matches setV's parameters.
				return new OrderPanelHelper.DerivSetValueHandler(this);
			}
		}

		/// <summary>
		/// 板タブのアイテムの値段をセットする。
		/// </summary>
		internal void ApplyRowPrice(RowPrice rowPrice)
		{
			decimal strPrice;

			// Tag is the F# union case index: case 0 is cast to RPSasi below, and case 1 carries
			// no price that is read here.
			switch (rowPrice.Tag)
			{
				case 0:
					{
						// For a limit row, the price type switches to 指値 and the row's price goes
						// into the box.
						strPrice = ((RowPrice.RPSasi)rowPrice).item;
						this._ptSub.Value = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice1Of3(Sasi.Instance);
						this._nBox.NumOpt = FSharpOption<decimal>.Some(strPrice);
						this._nBox.NumOpt = FSharpOption<decimal>.Some(strPrice);
						break;
					}
				case 1:
					{
						// For a market row, only the price type changes, and the box keeps
						// whatever it held.
						this._ptSub.Value = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice2Of3(Nari.Instance);
						break;
					}
				default:
					// Any other case throws, with rowPrice formatted by %A in the message, before
					// any state has changed.
					PrintFormatToStringThenFail<FSharpFunc<RowPrice, Unit>, Unit>(new PrintfFormat<FSharpFunc<RowPrice, Unit>, Unit, string, Unit, RowPrice>("DerivTuujouVM.rpF:unknown v=%A")).Invoke(rowPrice);
					break;
			}
		}

		/// <summary>
		/// 内部状態の初期化。
		/// </summary>
		internal void clear()
		{
			// Returns to the constructor's initial selections, 指値 and FAS.
			_ptSub.Value = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice1Of3(Sasi.Instance);
			_pt2Sub.Value = FSharpChoice<FasCase, FakCase, FokCase>.NewChoice1Of3(FasCase.Instance);
			// null is the F# None value, so the box becomes empty.
			_nBox.NumOpt = null;
			// The map is reset last, so it ends as iniMap even if the assignment to _pt2Sub above
			// triggers the subscribed map updater.
			this._ptToPT2Map = iniMap;
		}

		/// <summary>
		/// The ISettableVM entry points forward to the internal clear and setVM.
		/// </summary>
		void ISettableVM.Clear()
		{
			clear();
		}

		/// <summary>
		/// 板タブのアイテムの値段をセットする。
		/// </summary>
		internal void setV(int pt, int pt2, FSharpOption<decimal> numOpt)
		{
			// OrderUtil.iToChoice3 turns the integers into cases, with the three cases passed in
			// the same order as the buttons.
			_ptSub.Value = OrderUtil.iToChoice3(Sasi.Instance, Nari.Instance, Sairyo.Instance, pt);
			_pt2Sub.Value = OrderUtil.iToChoice3(FasCase.Instance, FakCase.Instance, FokCase.Instance, pt2);
			// None (null) empties the box; Some fills it with the given value.
			_nBox.NumOpt = numOpt;
		}

		void ISettableVM.SetVM(SetVMPrm prm)
		{
			setVM(prm);
		}

		/// <summary>
		/// この画面を板ダブル押下で呼ばれた時に2停値段の為に使われているかどうか。
		/// </summary>
		public void SetAsHidoosi(bool b)
		{
			// Public wrapper around setAsHidoosi.
			setAsHidoosi(b);
		}

		/// <summary>
		/// この画面を板ダブル押下で呼ばれた時に2停値段の為に使われているかどうか。
		/// </summary>
		internal void setAsHidoosi(bool asHidoosi)
		{
			// Visits each condition button together with its index; the
			// VisibleUnlessHidoosiHandler holding the flag handles each button.
			ListModule.IterateIndexed(new OrderPanelHelper.VisibleUnlessHidoosiHandler(asHidoosi), this._pt2BVMs);
		}

		internal void setVM(SetVMPrm prm)
		{
			// Only the quantity box is passed to prm.setOrdNBox; no button selection goes through
			// this path.
			prm.setOrdNBox.Invoke(_nBox);
		}
	}
}
