using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.Core;
using static MELSALIN.Model.ModelCommonUtil;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace MELSALIN.Model
{
	/// <summary>
	/// OCO, IFD, IFO, MIT, LIT, ASO 発注画面を担当するクラス。
	/// </summary>
	[Serializable]
	public class OCOVM : ViewModelBase, ISettableVM
	{
		/// <summary>
		/// Owner is stored without checks or side effects; this view model never reads it.
		/// </summary>
		public object Owner { get { return ownerObject; } set { ownerObject = value; } }

		//ローカル変数
		internal FSharpOption<Subject<string>> limitSubOpt;

		internal string triggerText;

		internal string orderPtText;

		internal bool repVis;

		internal FSharpChoice<DouneTeisei, Nari> repPT;

		internal string repCondS;

		internal NumBoxVM ordNumBoxVM;

		internal NumBoxVM trgNumBoxVM;

		/// <summary>
		/// 大ネリの状態。画面構築後に変化します。
		/// </summary>
		internal Subject<FSharpChoice<GteCase, LessThanOrEqual>> glSub;

		/// <summary>
		/// 現在の大ネリの文字列表現。画面構築後に変化します。
		/// </summary>
		internal Subject<string> glSSub;

		/// <summary>
		/// 指値以外の執行条件。
		/// </summary>
		internal Subject<FSharpChoice<DouneTeisei, Nari>> repPTSub;

		/// <summary>
		/// 指値以外の執行条件を指定出来るボタン群。
		/// </summary>
		internal FSharpList<OPTBtnVM> repPTBVMs;

		internal object ownerObject;

		/// <summary>
		/// A two-price (limit and stop) order: the limit price box, the trigger box whose
		/// direction follows the side, and the stop leg's execution condition (同値 or 成行,
		/// 同値 first); limitSubOpt, when given, offers the price-limit caption.
		/// </summary>
		public OCOVM(Subject<FSharpOption<BaseDef.Side>> sideOptSub, FSharpOption<Subject<string>> limitSubOpt, FSharpFunc<ViewMessage, Unit> postVMsg)
		{
			this.limitSubOpt = limitSubOpt;
			triggerText = "";
			orderPtText = OPanelUtil._derivTuujouSasiS;
			repVis = true;
			repPT = FSharpChoice<DouneTeisei, Nari>.NewChoice1Of2(DouneTeisei.Instance);
			repCondS = "";
			ordNumBoxVM = new NumBoxVM(postVMsg);
			trgNumBoxVM = new NumBoxVM(postVMsg);
			Tuple<Subject<FSharpChoice<GteCase, LessThanOrEqual>>, Subject<string>> gl = OPanelUtil.sideOptToGL(false, sideOptSub);
			glSub = gl.Item1;
			glSSub = gl.Item2;
			Tuple<Subject<FSharpChoice<DouneTeisei, Nari>>, FSharpList<OPTBtnVM>> rep = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] { Tuple.Create(ChoiceSType.NewS("同値"), repPT), Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouNariS), FSharpChoice<DouneTeisei, Nari>.NewChoice2Of2(Nari.Instance)) })), repPT);
			repPTSub = rep.Item1;
			repPTBVMs = rep.Item2;
		}

		/// <summary>
		/// 発注価格種別の文字列表現。
		/// </summary>
		public string OrderPtText { get { return orderPtText; } }

		/// <summary>
		/// トリガー方向の文字列表現。
		/// </summary>
		public string TrigTS { get { return triggerText; } }

		/// <summary>
		/// 大ネリの現在状態。
		/// </summary>
		public FSharpChoice<GteCase, LessThanOrEqual> GLChoice { get { return glSub.Value; } }

		/// <summary>
		/// 大ネリのサブジェクト。
		/// </summary>
		public Subject<string> GLSSub { get { return glSSub; } }

		/// <summary>
		/// 発注価格入力ボックス。
		/// </summary>
		public NumBoxVM OrdNumBoxVM { get { return ordNumBoxVM; } }

		/// <summary>
		/// 指値ボタンのサブジェクト。
		/// </summary>
		public Subject<string> LimitSub { get { return limitSubOpt == null ? new Subject<string>("") : limitSubOpt.Value; } }

		/// <summary>
		/// 指値ボタンの有効性。
		/// </summary>
		public bool LimitSubVisible { get { return limitSubOpt != null; } }

		/// <summary>
		/// トリガー価格入力ボックス。
		/// </summary>
		public NumBoxVM TrgNumBoxVM { get { return trgNumBoxVM; } }

		/// <summary>
		/// トリガーの方向の説明的文章。
		/// </summary>
		public string RepCondS { get { return repCondS; } }

		/// <summary>
		/// 指値以外の執行条件のサブジェクト。
		/// </summary>
		public Subject<FSharpChoice<DouneTeisei, Nari>> RepPTSub { get { return repPTSub; } }

		/// <summary>
		/// 指値以外の執行条件を指定出来るボタン群。
		/// </summary>
		public FSharpList<OPTBtnVM> RepPTBtnVMs { get { return repPTBVMs; } }

		/// <summary>
		/// 指値以外の執行条件を指定出来るボタン群の表示有無。
		/// </summary>
		public bool RepPTBtnVisible { get { return repVis; } }

		void ISettableVM.Clear()
		{
			clear();
		}

		void ISettableVM.SetVM(SetVMPrm prm)
		{
			setVM(prm);
		}

		internal void clear()
		{
			// Both price boxes are emptied, but the execution condition goes back to the stored
			// repPT choice rather than to a fixed case, so whatever repPT holds at this point is
			// the panel's reset state.
			ordNumBoxVM.NumOpt = null;
			trgNumBoxVM.NumOpt = null;
			repPTSub.Value = repPT;
		}

		/// <summary>
		/// 逆指値を準備する場合と指値ＩＦＤパネルを準備する場合。
		/// </summary>
		internal void setV(FSharpOption<decimal> ordNumOpt, FSharpOption<decimal> trgNumOpt, int repPt)
		{
			// Either price may be None, which leaves that box empty, in the same way clear does.
			ordNumBoxVM.NumOpt = ordNumOpt;
			trgNumBoxVM.NumOpt = trgNumOpt;
			// repPt is a small integer code mapped to DouneTeisei or Nari by OrderUtil.iToChoice2,
			// so callers must pass a code that helper accepts.
			repPTSub.Value = OrderUtil.iToChoice2(DouneTeisei.Instance, Nari.Instance, repPt);
		}

		internal void setVM(SetVMPrm prm)
		{
			// The order price box is handed to setOrdNBox before the trigger box goes to
			// setTrgNBox, so each delegate only ever sees its own box.
			prm.setOrdNBox.Invoke(ordNumBoxVM);
			prm.setTrgNBox.Invoke(trgNumBoxVM);
		}
	}
}
