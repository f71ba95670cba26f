/*
 * Sets up NumBoxVM number boxes for order quantity, price and price-difference entry, and turns
 * margin-term flags and MrgnTTSetV values into lists, maps, picker buttons and observable
 * subjects. The box setters build curried step, adjust and keypad settings and hand them to each
 * box's SetF. Flag conversion runs mFlagToSBMrgnTTs, then sbMTTsToMap, which keys each term by
 * side and Seido/Ippan. The MrgnTTSetV helpers branch on the MultiGen or UniGen case and read that
 * case's _mrgnTTSet. Shared static state is the mutable useMultiGenMrgnTT flag and the label and
 * order maps loaded from OrderParserCache.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using CommonType = MELSALIN.Model.CommonType;
using PickSet = MELSALIN.Model.PickSet;
using CommonUtil =MELSALIN.Common.CommonUtil;
using LogF = MELSALIN.Common.Log;
using LogType = MELSALIN.Common.Log.LogType;
using BaseDef = MELSALIN.Model.BaseDef;
using Side = MELSALIN.Model.BaseDef.Side;
using MarginTerm = MELSALIN.Model.BaseDef.MarginTerm;
using ModelCommonUtil = MELSALIN.Model.ModelCommonUtil;
using NumBoxVM = MELSALIN.Model.ModelCommonUtil.NumBoxVM;
using ViewMessage = MELSALIN.Model.ViewMessage;
using OPTBtnVM = MELSALIN.Model.ModelCommonUtil.OPTBtnVM;
using IDisposable = System.IDisposable;

namespace MELSALIN.Model
{
public static partial class OrderUtil    
{
    /// <summary> 注文の数量入力クラスの内部情報を操作する </summary>

	public static void setNBoxF(FSharpFunc<Microsoft.FSharp.Core.Unit, decimal> initF, decimal minN, 
		decimal maxN, decimal u, string nPadInfo_0, int nPadInfo_1, int nPadInfo_2, string unitS, int dec, NumBoxVM nBox)
	{
		// The keypad settings arrive as three separate arguments and are packed here into the
		// single tuple that SetF takes fifth.
		var nPadInfo = new Tuple<string, int, int>(nPadInfo_0, nPadInfo_1, nPadInfo_2);
		FSharpFunc<decimal, decimal> upF = new AddUnitStep(u);
		FSharpFunc<decimal, decimal> downF = new SubtractUnitStep(u);
		FSharpFunc<decimal, decimal> adjustF = new ClampPrice(minN, maxN);

		// SetF is curried, taking init, up, down, adjust, keypad info and then decimals. Up, down
		// and adjust have the same type, so swapping them would still compile, which makes this
		// order something to keep by hand.
		nBox.SetF.Invoke(initF).Invoke(upF).Invoke(downF).Invoke(adjustF).Invoke(nPadInfo).Invoke(dec); // ここで初期化しても意味がない
		nBox.UnitSSub.Value = unitS;
	}
	
	/// <summary> 注文の価格入力クラスの内部情報を操作する </summary>
	public static void setPriceNBoxF(FSharpFunc<Microsoft.FSharp.Core.Unit, decimal> initF, string tsGrp, string nPadInfo_0, int nPadInfo_1, int nPadInfo_2, string unitS, int dec, NumBoxVM nBox)
	{

		var nPadInfo = new Tuple<string, int, int>(nPadInfo_0, nPadInfo_1, nPadInfo_2);
		var tickSizeInfos = ModelCommonUtil.tsInfosByGrp(tsGrp);
		// priceF is curried on a tick count, so both step functions share the tick table of tsGrp
		// and differ only in the sign passed to it.
		FSharpFunc<int, FSharpFunc<decimal, decimal>> priceF = new PriceByTickFunc(tickSizeInfos);
		FSharpFunc<decimal, decimal> upF = priceF.Invoke(1);
		FSharpFunc<decimal, decimal> downF = priceF.Invoke(-1);
		FSharpFunc<decimal, decimal> zeroF = new ConstZero(0M);
		// Unlike setNBoxF, this box gets no minimum or maximum, and its adjust function is built
		// only from zeroF.
		FSharpFunc<decimal, decimal> adjustF = new PassThrough(zeroF);

		nBox.SetF.Invoke(initF).Invoke(upF).Invoke(downF).Invoke(adjustF).Invoke(nPadInfo).Invoke(dec); // ここで初期化しても意味がない
		nBox.UnitSSub.Value = unitS;
	}

	/// <summary> 注文の指値入力クラスの内部情報を操作する </summary>
	public static void setPriceDiffNBox(decimal orgP, string tsGrp, decimal vMin, decimal vMax, decimal ratio, string nPadName, decimal num, int dec, string priceUnitS, NumBoxVM nBox)
	{
		// Only a direction sign is accepted; any ratio other than exactly 1 or -1 throws before
		// the box is touched.
		if (ratio != 1M && ratio != -1M) { throw new Exception("setPriceDiffNBox:ratio must be 1m or -1m"); }

		var tickSizeInfos = ModelCommonUtil.tsInfosByGrp(tsGrp);
		FSharpFunc<int, FSharpFunc<decimal, decimal>> priceF = new PriceByTick(tickSizeInfos);
		FSharpFunc<Microsoft.FSharp.Core.Unit, decimal> initF = new ZeroInit();
		// Both step functions get the base price, the direction sign, the multiplier and the tick
		// function. The sign is the only input telling them which side of orgP the difference lies
		// on.
		FSharpFunc<decimal, decimal> upF = new PriceDiffIncrement(orgP, ratio, num, priceF);
		FSharpFunc<decimal, decimal> downF = new PriceDiffDecrement(orgP, ratio, num, priceF);
		FSharpFunc<decimal, decimal> adjustF = new ClampValue(vMin, vMax);
		// The keypad tuple is built here with a fixed 10 as its second item, where the other
		// setters take that value from the caller.
		var nPadInfo = new Tuple<string, int, int>(nPadName, 10, dec);
		nBox.SetF.Invoke(initF).Invoke(upF).Invoke(downF).Invoke(adjustF).Invoke(nPadInfo).Invoke(dec); // ここで初期化しても意味がない
		// The value is set after the SetF call, so the configured box holds 0 once this method
		// returns.
		nBox.NumOpt = FSharpOption<decimal>.Some(0M);
		nBox.UnitSSub.Value = priceUnitS;
	}

	/// <summary>
	/// A difference box for a price above orgP (take-profit): from 0 up to the common largest
	/// number, stepping by ticks of tsGrp times num.
	/// </summary>
	public static void setHigherPriceDiffNBox(decimal orgP, string tsGrp, string nPadName, decimal num, int dec, string priceUnitS, NumBoxVM nBox)
	{
		setPriceDiffNBox(orgP, tsGrp, 0M, ModelCommonUtil.normalMaxNum, 1M, nPadName, num, dec, priceUnitS, nBox);
	}

	/// <summary>
	/// A difference box for a price below orgP (stop-loss): from 0 down to a price of 0,
	/// stepping by ticks of tsGrp times num.
	/// </summary>
	public static void setLowerPriceDiffNBox(decimal orgP, string tsGrp, string nPadName, decimal num, int dec, string priceUnitS, NumBoxVM nBox)
	{
		// The upper limit is the base price times num, floored at 0. For example, orgP 1500 and
		// num 1 give a limit of 1500, while a negative orgP gives 0.
		setPriceDiffNBox(orgP, tsGrp, 0M, Math.Max(0M, orgP * num), -1M, nPadName, num, dec, priceUnitS, nBox);
	}

	// MrgnTT 系の話.まずは基礎(フラグ変換完了から
	public static FSharpList<Tuple<Side, MarginTerm>> mFlagToSBMrgnTTs(bool smBuy, bool smSell, bool gmBuy, bool gmSell)
	{
		// Choose with the identity function keeps only the Some entries from optIfFlag, in the
		// fixed order standard buy, standard sell, general buy, general sell.
		return ListModule.Choose(FSharpFunc<FSharpOption<Tuple<Side, MarginTerm>>, FSharpOption<Tuple<Side, MarginTerm>>>.FromConverter(x => x), FSharpList<FSharpOption<Tuple<Side, MarginTerm>>>.Cons(optIfFlag(smBuy, Side.Buy, BaseDef.MarginTerm.SeidoShinyou), FSharpList<FSharpOption<Tuple<Side, MarginTerm>>>.Cons(optIfFlag(smSell, Side.Sell, BaseDef.MarginTerm.SeidoShinyou), FSharpList<FSharpOption<Tuple<Side, MarginTerm>>>.Cons(optIfFlag(gmBuy, Side.Buy, BaseDef.MarginTerm.IppanShinyou), FSharpList<FSharpOption<Tuple<Side, MarginTerm>>>.Cons(optIfFlag(gmSell, Side.Sell, BaseDef.MarginTerm.IppanShinyou), FSharpList<FSharpOption<Tuple<Side, MarginTerm>>>.Empty)))));
	}

	public static bool isNoMrgnTTM(bool smBuy, bool smSell, bool gmBuy, bool gmSell)
	{ // こんなことを書かなきゃいけなくなるなんて・・・
		// This is true only when all four flags are false; setMrgnTTFromInfo uses it to route to
		// setNoMrgnTT.
		return !(smBuy || smSell || gmBuy || gmSell);
	}
	internal static FSharpFunc<bool, bool> MakeBoolEquals(bool b)
	{
		return new BoolEquals(b);
	}

	#region MrgnTT の細かい話
	/// <summary>
	/// Only SeidoShinyou and IppanShinyou are mapped. Any other term raises an exception through
	/// the F# failwith formatting, with the value printed by %A.
	/// </summary>
	public static BaseDef.SeidoIppan prileNorToSeidoIppan(BaseDef.MarginTerm mrgnTT)
	{
		switch (mrgnTT)
		{
			case BaseDef.MarginTerm.SeidoShinyou:
				return BaseDef.SeidoIppan.Seido;
			case BaseDef.MarginTerm.IppanShinyou:
				return BaseDef.SeidoIppan.Ippan;
			default:
				return Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThenFail<Microsoft.FSharp.Core.FSharpFunc<MarginTerm, BaseDef.SeidoIppan>, BaseDef.SeidoIppan>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<MarginTerm, BaseDef.SeidoIppan>, Microsoft.FSharp.Core.Unit, string, BaseDef.SeidoIppan, MarginTerm>("unexpexted mrgnTT=%A")).Invoke(mrgnTT);
		}
	}
	/// <summary>
	/// Each entry becomes a key of its first item and the term's Seido/Ippan class, with the
	/// original term as the value. Map.ofSeq keeps the later entry on duplicate keys, and terms
	/// outside the two classes throw through prileNorToSeidoIppan.
	/// </summary>
	public static FSharpMap<Tuple<a, BaseDef.SeidoIppan>, BaseDef.MarginTerm> sbMTTsToMap<a>(Microsoft.FSharp.Collections.FSharpList<Tuple<a, MarginTerm>> sbMTTs) {
		return MapModule.OfSeq(ListModule.Map(FSharpFunc<Tuple<a, MarginTerm>, Tuple<Tuple<a, BaseDef.SeidoIppan>, MarginTerm>>.FromConverter(sm_prileNor => {
			var sm = sm_prileNor.Item1;
			var prileNor = sm_prileNor.Item2;
			var seido = prileNorToSeidoIppan(prileNor);
			return new Tuple<Tuple<a, BaseDef.SeidoIppan>, MarginTerm>(new Tuple<a, BaseDef.SeidoIppan>(sm, seido), prileNor);
		}), sbMTTs));
	}

	/// <summary>
	/// The flag tuple feeds mFlagToSBMrgnTTs and then sbMTTsToMap. Each flag maps to a distinct
	/// side and class pair, so no key collides.
	/// </summary>
	public static FSharpFunc<Tuple<bool, bool, bool, bool>, FSharpMap<Tuple<Side, BaseDef.SeidoIppan>, MarginTerm>> mFlagToPRILENORMap { get; } = // DIが使えないけど static 要素は関数にできない
	    FuncConvert.FromFunc<Tuple<bool, bool, bool, bool>, FSharpMap<Tuple<Side, BaseDef.SeidoIppan>, MarginTerm>>(
            x => sbMTTsToMap(mFlagToSBMrgnTTs(x.Item1, x.Item2, x.Item3, x.Item4))
        );
	#endregion

	#region 必要な部分のみ実装されているが、使いまわせるように実装する。よって実装の構成法は適当といえる。他の関数も適当な構成法に変える必要がある.
	/// <summary> Picker表示のプルダウンの文字列を取る </summary>
	public static void pickEx<a>(FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<Tuple<a, Tuple<a, string>[]>>> ex_exsF, FSharpFunc<Tuple<string, a>, Microsoft.FSharp.Core.Unit> exPickedF, Microsoft.FSharp.Core.FSharpFunc<PickSet, Microsoft.FSharp.Core.Unit> pickMsgF)
	{
		// Delay wraps the workflow so it runs only when started. StartImmediate then runs it on
		// the calling thread until its first asynchronous wait, and null here means no
		// cancellation token is given.
		var pickAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new PickAsyncWorkflow<a>(ex_exsF, exPickedF, pickMsgF));
		FSharpAsync.StartImmediate(pickAsync, null);
	}
	#endregion

	#region order chart util
	#region  setting for MrgnTT dealing

	/// <summary>
	/// This is mutable static state shared by every caller in the process, and it starts as false.
	/// </summary>
	public static bool useMultiGenMrgnTT { get; set; } = false; // 腐ることは無い

	/// <summary>
	/// This map is replaceable at run time. mrgnTTToS reads Item1 and mrgnTTToLongS reads Item2,
	/// and a term missing from the map throws KeyNotFoundException.
	/// </summary>
	public static FSharpMap<MarginTerm, Tuple<string, string>> mrgnTTToSMap {get; set;  } = Trading.Orders.OrderParserCache.MarginTypeNames; 

	/// <summary>Short label of a margin term, from mrgnTTToSMap.</summary>
	public static string mrgnTTToS(MarginTerm v) => mrgnTTToSMap[v].Item1;

	/// <summary>Long label of a margin term (pick lists), from mrgnTTToSMap.</summary>
	public static string mrgnTTToLongS(MarginTerm v) => mrgnTTToSMap[v].Item2;

	public static FSharpMap<MarginTerm, int> mrgnTTOrdMap { get; set; } = Trading.Orders.OrderParserCache.MarginTypeCounts;

	public static IEnumerable<MarginTerm> sortMrgnTTs(IEnumerable<MarginTerm> vs)
	{
		// The rank lookup is deferred, so a term missing from mrgnTTOrdMap throws only when the
		// result is enumerated. OrderBy is stable, so terms with equal rank keep their input
		// order.
		return vs.Select(v => new Tuple<MarginTerm, int>(v, mrgnTTOrdMap[v])) // ここで、失敗がでたら、MrgnTT commonData 側をみる。
		   .OrderBy(v_i => v_i.Item2).Select(v_i => v_i.Item1);

	}
	/// <summary>
	/// The callback runs only for the UniGen case; any other case is logged as an error and f is
	/// not called.
	/// </summary>
	public static void ifUniGenPRILENORSet(MrgnTTSetV mrgnTTSetV, FSharpFunc<MrgnTTSet, Microsoft.FSharp.Core.Unit> f)
	{
		if (mrgnTTSetV is MrgnTTSetV.UniGenMrgnTTSetV t) { f.Invoke(t._mrgnTTSet); }
		else
		{
			LogF.logF.Invoke(LogType.LTERR, "ifUniGenPRILENORSet_mrgnTTSetV isn't UniGen");
		}
	}


	/// <summary>
	/// The four flags are read only in the UniGen branch, and the sell and buy arrays only in the
	/// MultiGen branch. A non-null hensaiPrmOpt takes precedence over both and sets each side to
	/// its term.
	/// </summary>
	public static void setMrgnTTFromInfo<a>(MrgnTTSetV mrgnTTSetV, bool m_0, bool m_1, bool m_2, bool m_3, MarginTerm[] sellMrgnTTs, MarginTerm[] buyMrgnTTs, FSharpOption<Tuple<a, MarginTerm>> hensaiPrmOpt, FSharpOption<IDisposable> reqDOpt, FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg)
	{// MrgnTT は MrgnTTSetV型である必然性はないが、

		if (mrgnTTSetV is MrgnTTSetV.MultiGenMrgnTTSetV t1)
		{
			var multiGenPRILENORSet = t1._mrgnTTSet;
			if (hensaiPrmOpt != null)
			{
				var hensaiV = (hensaiPrmOpt).Value.Item2;
				multiGenPRILENORSet.setMrgnTTs(new[] { hensaiV }, new[] { hensaiV });
			}
			else
			{
				// setNoMrgnTT runs only when both arrays are empty; if one side is empty,
				// setMrgnTTs is still called.
				if (sellMrgnTTs.Length == 0 && buyMrgnTTs.Length == 0) { setNoMrgnTT(reqDOpt, postVMsg, null); }
				else
				{
					multiGenPRILENORSet.setMrgnTTs(sellMrgnTTs, buyMrgnTTs);
				}

			}
		}
		else
		{
			// Any value that is not the MultiGen case is cast to UniGen here.
			var uniGenPRILENORSet = ((MrgnTTSetV.UniGenMrgnTTSetV)mrgnTTSetV)._mrgnTTSet;
			if (hensaiPrmOpt != null)
			{
				var hensaiV = (hensaiPrmOpt).Value.Item2;
				// The repayment term is set for buy first, then sell, as a two-item list.
				uniGenPRILENORSet.SetMrgnFlag(FSharpList<Tuple<Side, MarginTerm>>.Cons(new Tuple<Side, MarginTerm>(Side.Buy, hensaiV)
																											 , FSharpList<Tuple<Side, MarginTerm>>.Cons(new Tuple<Side, MarginTerm>(Side.Sell, hensaiV)
																																					, FSharpList<Tuple<Side, MarginTerm>>.Empty)), new Tuple<bool, bool>(true, true));
			}
			else
			{
				if (isNoMrgnTTM(m_0, m_1, m_2, m_3)) { setNoMrgnTT(reqDOpt, postVMsg, null); }
				else { uniGenPRILENORSet.SetMrgnFlag(OrderUtil.mFlagToSBMrgnTTs(m_0, m_1, m_2, m_3), new Tuple<bool, bool>(true, true)); }
			}
		}
	}

	/// <summary>
	/// The picker name subject and pick command are taken from whichever case mrgnTTSetV holds. The
	/// command is wrapped in CommandExecutor for the button.
	/// </summary>
	public static OPTBtnVM toMrgnTTPickBtn(MrgnTTSetV mrgnTTSetV)
	{
		Tuple<CommonUtil.Subject<string>, ICommand> f()
		{
			if (mrgnTTSetV is MrgnTTSetV.MultiGenMrgnTTSetV t1)
			{
				var multiGenPRILENORSet = t1._mrgnTTSet;
				return new Tuple<CommonUtil.Subject<string>, ICommand>(multiGenPRILENORSet._pickerNameSub, multiGenPRILENORSet._pickCmd);
			}
			else
			{
				var uniGenPRILENORSet = ((MrgnTTSetV.UniGenMrgnTTSetV)mrgnTTSetV)._mrgnTTSet;
				return new Tuple<CommonUtil.Subject<string>, ICommand>(uniGenPRILENORSet._pickerNameSub, uniGenPRILENORSet._pickCmd);
			}
		}
		var _f = f();
		var nm = _f.Item1;
		var cmd = _f.Item2;
		return new OPTBtnVM(nm, new CommandExecutor(cmd));
	}
	/// <summary>
	/// The MultiGen case maps the selected-term stream through MultiGenSidePairFactory, and the
	/// UniGen case maps the Seido/Ippan stream through PairWithMrgnTTs. Both return the subject
	/// together with the IDisposable from SubscribeSubject.
	/// </summary>
	public static Tuple<CommonUtil.Subject<Tuple<MarginTerm, MarginTerm>>, IDisposable> toMrgnTTsSub(MrgnTTSetV mrgnTTSetV)
	{
		if (mrgnTTSetV is MrgnTTSetV.MultiGenMrgnTTSetV t1)
		{
			var multiGenPRILENORSet = t1._mrgnTTSet;
			return CommonUtil.SubscribeSubject<Tuple<MarginTerm, MarginTerm>>("---", ObservableModule.Map<MarginTerm, Tuple<MarginTerm, MarginTerm>>(new MultiGenSidePairFactory(multiGenPRILENORSet), multiGenPRILENORSet._selectedPRILENORSub.AsObservable()));
		}
		var uniGenPRILENORSet = ((MrgnTTSetV.UniGenMrgnTTSetV)mrgnTTSetV)._mrgnTTSet;
		return CommonUtil.SubscribeSubject<Tuple<MarginTerm, MarginTerm>>("---", ObservableModule.Map<BaseDef.SeidoIppan, Tuple<MarginTerm, MarginTerm>>(new PairWithMrgnTTs(uniGenPRILENORSet), uniGenPRILENORSet._seidoIppanSub.AsObservable()));
	}
	#region orderFilter
	/// <summary>
	/// Only the MultiGen case is supported, and it pairs each selected term with itself, for
	/// example IppanShinyou giving (IppanShinyou, IppanShinyou). A UniGen value throws
	/// NotImplementedException when the method is called.
	/// </summary>
	public static Tuple<CommonUtil.Subject<Tuple<MarginTerm, MarginTerm>>, IDisposable> toOrdFilterMrgnTTSub(MrgnTTSetV mrgnTTSetV)
	{
		return mrgnTTSetV.IsMultiGenMrgnTTSetV
			 ? CommonUtil.SubscribeSubject<Tuple<MarginTerm, MarginTerm>>("---"
			, ObservableModule.Map(FuncConvert.FromFunc<MarginTerm, Tuple<MarginTerm, MarginTerm>>(prileNor => new Tuple<MarginTerm, MarginTerm>(prileNor, prileNor))
														 , ((MrgnTTSetV.MultiGenMrgnTTSetV)mrgnTTSetV)._mrgnTTSet._selectedPRILENORSub.AsObservable()))
			  : throw new NotImplementedException("has to implement SelectedMrgnTTSub or similar for MrgnTTSet");
	}
	#endregion
	#endregion setting for MrgnTT dealing
	#endregion
}
}
