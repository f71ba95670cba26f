/*
 * Holds the FX regular-order screen as a 指値/成行 choice subject, its two buttons, a quantity/price
 * box and a board-input button. ApplyRowPrice writes a board row's price type and price into that
 * state, clear resets it, and setVM hands the box to the caller through SetVMPrm. PTChoiceSub
 * exposes the subject itself, so outside code can read or subscribe to the selection directly
 * rather than only reading PTChoice.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.ModelCommonUtil;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace MELSALIN.Model
{
	/// <summary>
	/// 通常画面を担当するクラス。
	/// </summary>
	[Serializable]
	public class FxRegularViewModel : ISettableVM
	{
		public object Owner { get { return ownerObject; } set { ownerObject = value; } }

		//ローカル変数
		//ボタン群
		/// <summary>
		/// 指値引け成行ボタン群のサブジェクト。
		/// </summary>
		internal Subject<FSharpChoice<Sasi, Nari>> _ptSub;

		/// <summary>
		/// 指値引け成行ボタン群。
		/// </summary>
		internal FSharpList<OPTBtnVM> _ptBVMs;

		/// <summary>
		/// 注文数量入力欄。
		/// </summary>
		internal NumBoxVM _nBox;

		/// <summary>
		/// 板画面注文時に受注タブへ遷移するかどうかを指定するボタン。
		/// </summary>
		internal OPTBtnVM _bInpBtnVM;

		internal object ownerObject;

		/// <summary>
		/// Limit/market buttons starting at limit, an empty quantity box, and the board input button
		/// whose picked row goes to ApplyRowPrice.
		/// </summary>
		public FxRegularViewModel(FSharpFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>> toBoardInpCmdF, FSharpFunc<ViewMessage, Unit> postVMsg)
		{
			// A single 指値 case serves as both a list entry and the initial selection.
			FSharpChoice<Sasi, Nari> sasi = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
			// The list is built with Cons as 指値, then 成行, then Empty, which gives two buttons in
			// that order; toChoiceBtnVM2 returns the selection subject and the buttons.
			Tuple<Subject<FSharpChoice<Sasi, Nari>>, FSharpList<OPTBtnVM>> pt = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(FSharpList<Tuple<ChoiceSType, FSharpChoice<Sasi, Nari>>>.Cons(Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouSasiS), sasi), FSharpList<Tuple<ChoiceSType, FSharpChoice<Sasi, Nari>>>.Cons(Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouNariS), FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance)), FSharpList<Tuple<ChoiceSType, FSharpChoice<Sasi, Nari>>>.Empty))), sasi);
			_ptSub = pt.Item1;
			_ptBVMs = pt.Item2;
			_nBox = new NumBoxVM(postVMsg);
			// The caption subject starts empty. The command comes from toBoardInpCmdF, which is
			// given an FxRowPriceHandler bound to this instance.
			_bInpBtnVM = new OPTBtnVM(new Subject<string>(""), toBoardInpCmdF.Invoke(new global::Trading.Orders.OrderPanelHelper.FxRowPriceHandler { @this = this }));
		}

		/// <summary>
		/// 指値引け成行ボタン群。
		/// </summary>
		public FSharpList<OPTBtnVM> PTBtnVMs { get { return _ptBVMs; } }

		/// <summary>
		/// 指値引け成行ボタン群の現在状態。
		/// </summary>
		public FSharpChoice<Sasi, Nari> PTChoice { get { return _ptSub.Value; } }

		/// <summary>
		/// 指値引け成行ボタン群のサブジェクト。
		/// </summary>
		public Subject<FSharpChoice<Sasi, Nari>> PTChoiceSub => _ptSub;

		/// <summary>
		/// 注文数量入力欄。
		/// </summary>
		public NumBoxVM NumBoxVM { get { return _nBox; } }

		/// <summary>
		/// 板画面注文時に受注タブへ遷移するかどうかを指定するボタン。
		/// </summary>
		public OPTBtnVM BInpBtnVM { get { return _bInpBtnVM; } }

		/// <summary>
		/// 板タブのアイテムの値段をセットする。
		/// </summary>
		internal void ApplyRowPrice(RowPrice rowPrice)
		{
			decimal strPrice;

			// Tag 0 is a limit row that carries a price; tag 1 is a market row.
			switch (rowPrice.Tag)
			{
				case 0:
					{
						strPrice = ((RowPrice.RPSasi)rowPrice).item;
						// For a limit row, the price type switches to 指値 and the row's price goes
						// into the box.
						this._ptSub.Value = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
						this._nBox.NumOpt = FSharpOption<decimal>.Some(strPrice);
						this._nBox.NumOpt = FSharpOption<decimal>.Some(strPrice);
						break;
					}
				case 1:
					{
						// For a market row, only the price type changes, and the box keeps its
						// value.
						this._ptSub.Value = FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance);
						break;
					}
				default:
					// Any other case throws, with rowPrice formatted by %A in the message, before
					// any state changes.
					PrintFormatToStringThenFail<FSharpFunc<RowPrice, Unit>, Unit>(new PrintfFormat<FSharpFunc<RowPrice, Unit>, Unit, string, Unit, RowPrice>("FXTuujouVM.rpF:unknown v=%A")).Invoke(rowPrice);
					break;
			}
		}

		/// <summary>
		/// 内部状態の初期化。
		/// </summary>
		internal void clear()
		{
			// Restores the constructor state: 指値 selected and an empty box, where null is the F#
			// None value.
			_ptSub.Value = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
			_nBox.NumOpt = null;
		}

		void ISettableVM.Clear()
		{
			clear();
		}

		internal void setVM(SetVMPrm prm)
		{
			// Only the quantity box is passed to prm.setOrdNBox.
			prm.setOrdNBox.Invoke(_nBox);
		}

		void ISettableVM.SetVM(SetVMPrm prm)
		{
			setVM(prm);
		}
	}
}
