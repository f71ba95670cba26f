/*
 * Supports an order panel with helpers that do four jobs. They read margin terms from either
 * `MrgnTTSetV` case, push user-setting changes into subjects, and filter positions and orders by
 * side, account type and margin term. They also set input placeholders and build deferred order
 * checks. `filterPrm` turns a commodity into the optional criteria that `posSumFilter` and
 * `ordFilter` take. Each check builder puts its `chk*` call inside a `Unit` function, so the
 * arguments are captured at build time and checked only when that function is invoked.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using MELSALIN.Model.CommonType;
using MELSALIN.Model.BaseDef;
using SetU = MELSALIN.Model.Setting.UserSetting;
using SetM = MELSALIN.Model.Setting.ISettingMgr;
using Log = MELSALIN.Common.Log;
using CUtil = MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model {

public static partial class OrderUtil {

  /// <summary>
  /// Any value that is not `MultiGenMrgnTTSetV` is cast to `UniGenMrgnTTSetV`, so a value of any
  /// other case throws `InvalidCastException` here.
  /// </summary>
  public static MarginTerm mrgnTTBySide(MrgnTTSetV mrgnTTSetV, Side side) {
    if (mrgnTTSetV is MrgnTTSetV.MultiGenMrgnTTSetV mrgnTTSetV0) {
      return mrgnTTSetV0._mrgnTTSet.mrgnTTBySide(side);
    }
    var mrgnTTSetV1 = (MrgnTTSetV.UniGenMrgnTTSetV)mrgnTTSetV;
    return mrgnTTSetV1._mrgnTTSet.mrgnTTBySide(side);
  }
  /// <summary>
  /// Uses the same two-case dispatch as `mrgnTTBySide` and returns the set's `_sellBuyEnableSub`
  /// field.
  /// </summary>
  public static CUtil.Subject<Tuple<bool, bool>> toSellBuyEnableSub(MrgnTTSetV mrgnTTSetV) {
    if (mrgnTTSetV is MrgnTTSetV.MultiGenMrgnTTSetV v0) {
      return v0._mrgnTTSet._sellBuyEnableSub;
    }
    var v1 = (MrgnTTSetV.UniGenMrgnTTSetV)mrgnTTSetV;
    return v1._mrgnTTSet._sellBuyEnableSub;
  }
  /// <summary>
  /// Feeds each user-setting option into an `OmitConfUpdater` that writes to `omitConfSub`, tagged
  /// with a fixed name; the returned `IDisposable` is the subscription handle.
  /// </summary>
  public static IDisposable bindOmitConfSetting(
    CUtil.Subject<bool> omitConfSub, SetM setMgr) {
    return CUtil.SubscribeWhileAlive<FSharpOption<SetU>>("oPanel:omitConfSetting"
      , new OmitConfUpdater(omitConfSub), setMgr.UserSettingOptOb);
  }

  /// <summary>
  /// Applies each user-setting option to the given margin-term set through `MrgnTTSetApplier`,
  /// using the same subscription helper as `bindOmitConfSetting`.
  /// </summary>
  public static IDisposable bindMrgnTTSetting(MrgnTTSetV mrgnTTSetV, SetM setMgr) {
    return CUtil.SubscribeWhileAlive<FSharpOption<SetU>>("oPanel:mrgnTTSetting"
      , new MrgnTTSetApplier(mrgnTTSetV), setMgr.UserSettingOptOb);
  }

  /// <summary>
  /// Side must always match, while a `None` account type or margin term drops that test. For
  /// example, Genbutsu criteria from `filterPrm` carry no margin term, so a position with any
  /// margin type passes.
  /// </summary>
  public static bool posSumFilter(Side side, FSharpOption<AccountType> accTOpt, FSharpOption<MarginTerm> mrgnTTOpt, PosSum ps) {
      return 
        (side == ps.side)
        && (OptionModule.IsNone(accTOpt)
          || ps.accountType == accTOpt.Value)
          && (OptionModule.IsNone(mrgnTTOpt)
            || ps.marginType == mrgnTTOpt.Value);
    }

  /// <summary>
  /// Applies the same rule as `posSumFilter` to an order: side must match, and each `None` option
  /// matches any value.
  /// </summary>
  public static bool ordFilter(Side side, FSharpOption<AccountType> accTOpt, FSharpOption<MarginTerm> mrgnTTOpt, Ordering o) {
      return
            (side == o.side)
            && (OptionModule.IsNone(accTOpt)
              || o.accountType == accTOpt.Value)
              && (OptionModule.IsNone(mrgnTTOpt)
                || o.marginType == mrgnTTOpt.Value);
    }

  /// <summary>
  /// Genbutsu gives `Some(genAccT)` and no margin terms, and Sinyou gives all three as `Some`. Any
  /// other commodity gives three `None`s, so the filters then match on side alone.
  /// </summary>
  public static Tuple<FSharpOption<a>, FSharpOption<b>, FSharpOption<c>> filterPrm
    <a, b, c>(Commodity com, a genAccT, a sinyouAccT, b sellMrgnTT, c buyMrgnTT) {
    switch (com) {
      case Commodity.Genbutsu:
        return Tuple.Create(
          FSharpOption<a>.Some(genAccT)
          , FSharpOption<b>.None
          , FSharpOption<c>.None);
      case Commodity.Sinyou:
        return Tuple.Create(
          FSharpOption<a>.Some(sinyouAccT)
          , FSharpOption<b>.Some(sellMrgnTT)
          , FSharpOption<c>.Some(buyMrgnTT));
      default:
        return Tuple.Create(
          FSharpOption<a>.None
          , FSharpOption<b>.None
          , FSharpOption<c>.None);
    }
  }

  /// <summary>
  /// Maps every user-setting option through `AccTPairProvider` into a pair of account types held in
  /// a subject; the second tuple item is the handle that ends the subscription.
  /// </summary>
  public static Tuple<CUtil.Subject<Tuple<AccountType, AccountType>>, IDisposable> setMgrToAccTsSub(SetM setMgr) {
    return CUtil.SubscribeSubject<Tuple<AccountType, AccountType>>("---"
      , ObservableModule.Map(new AccTPairProvider(), setMgr.UserSettingOptOb));
  }

  /// <summary>
  /// Same mapping as `setMgrToAccTsSub`, but `HensaiPrmAccTSource` uses `hensaiPrmOpt` to tag each
  /// pair with an `AccTSrc`.
  /// </summary>
  public static Tuple<CUtil.Subject<Tuple<AccTSrc, Tuple<AccountType, AccountType>>>, IDisposable>
    uSetOptObToAccTsSub<a>(
    IObservable<FSharpOption<SetU>> uSetOptOb
    , FSharpOption<Tuple<AccountType, a>> hensaiPrmOpt) {
    return CUtil.SubscribeSubject<Tuple<AccTSrc, Tuple<AccountType, AccountType>>>("", ObservableModule.Map(new HensaiPrmAccTSource<a>(hensaiPrmOpt), uSetOptOb));
  }

  /// <summary>
  /// Removes the `AccTSrc` tag through `AccTSrcNormalizer`, leaving a plain account-type pair for
  /// position lookups.
  /// </summary>
  public static Tuple<CUtil.Subject<Tuple<AccountType, AccountType>>, IDisposable> accTsSubToPosAccTsSub
    (CUtil.Subject<Tuple<AccTSrc, Tuple<AccountType, AccountType>>> accTsSub) {
    return CUtil.strongObToSub(
      ObservableModule.Map(new AccTSrcNormalizer(), accTsSub.AsObservable()));
  }

  /// <summary>
  /// An empty F# list has a null `TailOrNull`, so `[]` gives `null` (`None`), and a list whose tail
  /// is empty gives `Some` of its head. With two or more entries, as in `[a; b]`, each entry is
  /// prefixed with a fixed Japanese notice and joined by newlines. The result is logged as an
  /// error, `_errEvt` fires, and `None` is returned.
  /// </summary>
  internal static FSharpOption<PosSum> SingleOrLogPosSum(PosSumSet @this, FSharpList<PosSum> ps) {
    var @this1 = @this;
    if (ps.TailOrNull != null) {
        var qqs = ps;
      if (qqs.TailOrNull.TailOrNull == null) {
        var c = qqs.HeadOrDefault;
        return FSharpOption<PosSum>.Some(c);
      } else {
        var ue4 = ps;

        var ps2strs = ListModule.Reduce(
            FSharpFunc<string, FSharpFunc<string, string>>.FromConverter(
              xs => FSharpFunc<string, string>.FromConverter(
                ys => xs + "\n" + ys))
            , ListModule.Map(FSharpFunc<PosSum, string>.FromConverter(
              pss => "重複建枠があります。" + "\n" + pss.ToString()), ue4));
        Log.logF.Invoke(Log.LogType.LTERR, ps2strs);
        @this1._errEvt.Trigger(null);
        return null;
      }
    } else {
      return null;
    }
  }

  /// <summary>
  /// Logs side, margin term, account type, price and quantity on one info line.
  /// </summary>
  internal static void LogOrdering(Ordering o) {
    var ps2strs = $@"Side={o.side} MrgnTT={o.marginType} AccT={o.accountType} Price={o.orderPrice} Qty={o.orderQty}";
    Log.logF.Invoke(Log.LogType.LTINFO, ps2strs);
  }

  /// <summary>
  /// Each triple becomes a KV item whose key is a fixed prefix plus `Item1`, with `true`, `Item2`
  /// and `Item3` passed through. A null array throws before any mapping, and an empty array gives
  /// an empty result.
  /// </summary>
  public static KVOwner[] avCapsToKVItems(Tuple<string, string, string>[] avCaps) {
    var map1 = FSharpFunc<Tuple<string, string, string>, KVOwner>.FromConverter(
      roTriple => {
        return SqliteUtil.newKVItemF($@"埋め込みCAP/{roTriple.Item1}", true, roTriple.Item2, roTriple.Item3);
      });
    if (avCaps != null) { 
    } else {
      throw new ArgumentNullException("array");
    }
    KVOwner[] buf = new KVOwner[avCaps.Length];
    for (int i = 0; i < buf.Length; i++) {
      buf[i] = map1.Invoke(avCaps[i]);
    }
    return buf;
  }
  #region [OrderingControlV]
    /// <summary>
    /// Sets the placeholder from `xSub` at once. A later `xSub` change uses the new string, and a
    /// `ptSub` change re-applies `xSub`'s current value.
    /// </summary>
    public static void xOrNariPHolder<a>(CUtil.Subject<string> xSub, a nariV, CUtil.Subject<a> ptSub, ModelCommonUtil.NumBoxVM nBox) {
      nBox.SetNormalPlaceHolder(xSub.Value);

      xSub.Changed += (sndr, ob) => {
        nBox.SetNormalPlaceHolder(ob);
      };

      ptSub.Changed += (sndr, ob) => {
        nBox.SetNormalPlaceHolder(xSub.Value);
      };
    }

    /// <summary>
    /// Placeholder behaviour matches `xOrNariPHolder`: it follows `xSub` and refreshes on every
    /// `ptSub` change.
    /// </summary>
    public static void xOrPHolder<a>(
      CUtil.Subject<string> xSub
      , FSharpList<Tuple<a, string, bool>> vps
      , CUtil.Subject<a> ptSub
      , ModelCommonUtil.NumBoxVM nBox) {
      nBox.SetNormalPlaceHolder(xSub.Value);

      xSub.Changed += (sndr, ob) => {
        nBox.SetNormalPlaceHolder(ob);
      };

      ptSub.Changed += (sndr, ob) => {
        nBox.SetNormalPlaceHolder(xSub.Value);
      };
    }

    /// <summary>
    /// The placeholder is `priceStr(0, tUni)` followed by `unitS` and a fixed unit suffix.
    /// </summary>
    public static void numPHolder(decimal tUni, string unitS, ModelCommonUtil.NumBoxVM nBox) {
      var val = tUni;
      ModelCommonUtil.NumBoxVM b = nBox;
      b.SetNormalPlaceHolder($"{ModelCommonUtil.priceStr(0, val)}{unitS}単位");
    }
    #endregion

    #region [ivachkF]
    /// <summary>
    /// Expression-bodied property, so each read returns `OrderParserCache.PriceCheck` as it stands
    /// then.
    /// </summary>
    public static CUtil.Check<decimal> check0m => Trading.Orders.OrderParserCache.PriceCheck;

    /// <summary>
    /// `dummyErrV`, `vOpt` and `errS` are captured now and handed to `chkBySomeV` when the check
    /// runs.
    /// </summary>
    public static CUtil.Check<a> optChk<a>
      (FSharpOption<a> vOpt, a dummyErrV, string errS) {
      return CUtil.Check<a>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<a>>.FromConverter(_ => chkBySomeV(dummyErrV, vOpt, errS)));
    }
    public static CUtil.Check<decimal> priceChk(FSharpOption<decimal> nOpt, string errS) {
      return CUtil.Check<decimal>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<decimal>>.FromConverter(_ => chkPriceBySomeV(nOpt, errS)));
    }
    public static CUtil.Check<decimal> trailChk(FSharpOption<decimal> nOpt) {
      return CUtil.Check<decimal>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<decimal>>.FromConverter(_ => chkTrailWithSomeV(nOpt)));
    }
    /// <summary>
    /// Passes the option and its value name to `chkByOptNone_Retry`.
    /// </summary>
    public static CUtil.Check<a> optChkFatal<a>(FSharpOption<a> vOpt, string errVName) {
      return CUtil.Check<a>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<a>>.FromConverter(_ => chkByOptNone_Retry(vOpt, errVName)));
    }

    /// <summary>
    /// `posBySideF` is not called here; `chkGSellDone` receives it with the side, quantity and
    /// Genbutsu flag when the check runs.
    /// </summary>
    public static CUtil.Check<PosSum> posChk<a>(bool isGenbutsu
      , FSharpFunc<a, FSharpOption<PosSum>> posBySideF
      , a side
      , decimal qty) {
      return CUtil.Check<PosSum>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<PosSum>>.FromConverter(_ => chkGSellDone(isGenbutsu, posBySideF, side, qty)));
    }
    #endregion

  /// <summary>
  /// Captures all inputs for `chkOrdAccountType`, which yields the order's account type.
  /// </summary>
  public static CUtil.Check<AccountType> accTChk(Commodity com, CashMrgn cashM, Side side
    , bool useSetAccTOnGenSellOrSinHensai
    , SetU u, bool ordAsNISA) {
    return CUtil.Check<AccountType>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<AccountType>>.FromConverter(_ => chkOrdAccountType(com, cashM, side, useSetAccTOnGenSellOrSinHensai, u, ordAsNISA)));
  }
  /// <summary>
  /// Defers `chkClosePosT` on the cash/margin kind and close-position type.
  /// </summary>
  public static CUtil.Check<Unit> closePosTChk(CashMrgn cashM, ClosePosT cPosT) {
    return CUtil.Check<Unit>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<Unit>>.FromConverter(_ => chkClosePosT(cashM, cPosT)));
  }
  public static CUtil.Check<Unit> omitConfirmPassChk(bool omitConfirm) 
    => CUtil.Check<Unit>.NewCheck(FSharpFunc<Unit, CUtil.CheckResult<Unit>>.FromConverter(_ => chkOmitConfirm(omitConfirm)));
  /// <summary>
  /// `OrderCaptures` holds the commodity, cash/margin kind, confirmation flag and user setting for
  /// the step that `Bind` runs after `accTChk`.
  /// </summary>
  public static CUtil.Check<AccountType> settingValChk<a>(Commodity com
    , CashMrgn cashM
    , Side side
    , a accAttr
    , bool omitConfirm
    , bool useSetAccTOnGenSellOrSinHensai
    , SetU u
    , bool ordAsNISA) {
    // Runs accTChk first; the confirmation check runs on its account type after it.
    return CUtil.check.Bind(accTChk(com, cashM, side, useSetAccTOnGenSellOrSinHensai, u, ordAsNISA)
      , new OrderCaptures(com, cashM, omitConfirm, u));
  }
}
}
