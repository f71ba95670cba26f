/*
 * Keeps, for one symbol, the sell and buy position pair that matches the current account types and
 * margin terms, and holds the F# closures that feed and format it. A PosSumSet receives
 * account-type and margin-term pairs from outside subjects. A change to either runs setPosFilter,
 * which writes _posSumFilterPrmSub. That write, or a new list from SetPosSum, runs filterPosSum,
 * which publishes the (sell, buy) pair on _posSumOptSub. The remaining closures turn an optional
 * UserSetting into confirmation flags, margin-term lists or account-type pairs for the caller.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using static MELSALIN.Model.Setting;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;

namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    internal sealed partial class DuplicateMrgnTT : FSharpFunc<MarginTerm, Tuple<MarginTerm, MarginTerm>>
    {
      /// <summary>
      /// Uses the same margin term for both sides, so sell and buy get an identical pair.
      /// </summary>
      public override Tuple<MarginTerm, MarginTerm> Invoke(MarginTerm v)
      {
        return new Tuple<MarginTerm, MarginTerm>(v, v);
      }
    }
    
    [Serializable]
    internal sealed class OmitConfUpdater : FSharpFunc<FSharpOption<UserSetting>, Unit>
    {
      public CommonUtil.Subject<bool> omitConfSub;
      
      [DebuggerNonUserCode]
      internal OmitConfUpdater(CommonUtil.Subject<bool> omitConfSub)
      {    
        this.omitConfSub = omitConfSub;
      }
      
      public override Unit Invoke(FSharpOption<UserSetting> userSettingOpt)
      {
        // An F# None option is null at runtime, so a missing setting falls through and changes
        // nothing.
        if (userSettingOpt != null)
        {
          FSharpOption<UserSetting> settingOpt = userSettingOpt;
          UserSetting userSetting = settingOpt.Value;
          // _showAlertMsg is false only while omitConfirm is pushed into the subject, then set
          // back to true, so code that checks the flag during that assignment sees false.
          OrderUtil._showAlertMsg = false;
          omitConfSub.Value = userSetting.omitConfirm;
          OrderUtil._showAlertMsg = true;
          return null;
        }
        else
        {        
          return null;
        }
      }
    }

    [Serializable]
    internal sealed class MrgnTTSetApplier : FSharpFunc<FSharpOption<UserSetting>, Unit>
    {
      /// <summary>
      /// Read only when a setting is present; the setting's contents are never used, only whether
      /// it is Some or None.
      /// </summary>
      public MrgnTTSetV mrgnTTSetV;
      
      [DebuggerNonUserCode]
      internal MrgnTTSetApplier(MrgnTTSetV mrgnTTSetV)
      {
        this.mrgnTTSetV = mrgnTTSetV;
      }
      
      public override Unit Invoke(FSharpOption<UserSetting> userSettingOpt)
      {
        if (userSettingOpt != null)
        {
          MrgnTTSetV.MultiGenMrgnTTSetV multiGen;
          MultiGenMrgnTTSet mrgnTTSet;
          // The multi-generation case re-applies its own stored sell and buy lists through
          // setMrgnTTs. Any other case is cast to UniGenMrgnTTSetV and reset with setDefault; a
          // case of another type would make that cast throw.
          if (mrgnTTSetV is MrgnTTSetV.MultiGenMrgnTTSetV)
          {
            multiGen = (MrgnTTSetV.MultiGenMrgnTTSetV)mrgnTTSetV;
            mrgnTTSet = multiGen._mrgnTTSet;
            mrgnTTSet.setMrgnTTs(mrgnTTSet._sellMTTs, mrgnTTSet._buyMTTs);
            return null;
          }
          else
          {
            MrgnTTSetV.UniGenMrgnTTSetV uniGen = (MrgnTTSetV.UniGenMrgnTTSetV)mrgnTTSetV;
            uniGen._mrgnTTSet.setDefault();
            return null;
          }
        }
        else
        {        
          return null;
        }
      }
    }

    [Serializable]
    internal sealed partial class AccTPairProvider : FSharpFunc<FSharpOption<UserSetting>, Tuple<AccountType, AccountType>>
    {
      
      [DebuggerNonUserCode]
      internal AccTPairProvider()
      {
      
      }

      public override Tuple<AccountType, AccountType> Invoke(FSharpOption<UserSetting> uOpt)
      {
        // Passes the optional setting straight to uToGenSinyouAccT, so None handling is whatever
        // that helper does.
        return OrderUtil.uToGenSinyouAccT(uOpt);
      }
    }

    /// <summary>
    /// Where the pair of account types came from: the user setting (tag 0) or the repayment
    /// parameter (tag 1).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class AccTSrc
    {
      public static readonly AccTSrc AccTSrcSet = new AccTSrc(0);
      public static readonly AccTSrc AccTSrcHenPrm = new AccTSrc(1);

      internal AccTSrc(int tag)
      {
        this.Tag = tag;
      }

      public int Tag { get; }
    }

    [Serializable]
    internal sealed class HensaiPrmAccTSource<T> : FSharpFunc<FSharpOption<UserSetting>, Tuple<AccTSrc, Tuple<AccountType, AccountType>>>
    {
      /// <summary>
      /// Only Item1, the account type, is read; the T part of the tuple is never used here.
      /// </summary>
      public FSharpOption<Tuple<AccountType, T>> hensaiPrmOpt;

      [DebuggerNonUserCode]
      internal HensaiPrmAccTSource(FSharpOption<Tuple<AccountType, T>> hensaiPrmOpt)
      {
        this.hensaiPrmOpt = hensaiPrmOpt;
      }

      public override Tuple<AccTSrc, Tuple<AccountType, AccountType>> Invoke(FSharpOption<UserSetting> uOpt)
      {
        // A present hensaiPrmOpt takes priority over the user setting, and its single account type
        // fills both slots, tagged AccTSrcHenPrm. With no parameter the pair comes from
        // uToGenSinyouAccT and is tagged AccTSrcSet, so AccTSrcNormalizer can tell the two apart.
        if (hensaiPrmOpt != null)
        {
          FSharpOption<Tuple<AccountType, T>> hensaiPrm = hensaiPrmOpt;
          AccountType accountType = hensaiPrm.Value.Item1;
          return new Tuple<AccTSrc, Tuple<AccountType, AccountType>>(AccTSrc.AccTSrcHenPrm, new Tuple<AccountType, AccountType>(accountType, accountType));
        }
        return new Tuple<AccTSrc, Tuple<AccountType, AccountType>>(AccTSrc.AccTSrcSet, OrderUtil.uToGenSinyouAccT(uOpt));
      }
    }

    [Serializable]
    internal sealed class AccTSrcNormalizer : FSharpFunc<Tuple<AccTSrc, Tuple<AccountType, AccountType>>, Tuple<AccountType, AccountType>>
    {
      [DebuggerNonUserCode]
      internal AccTSrcNormalizer()
      {

      }

      public override Tuple<AccountType, AccountType> Invoke(Tuple<AccTSrc, Tuple<AccountType, AccountType>> tupledArg)
      {
        AccTSrc source = tupledArg.Item1;
        Tuple<AccountType, AccountType> accTs = tupledArg.Item2;
        AccountType secondAccT = accTs.Item2;
        AccountType firstAccT = accTs.Item1;
        // Tag 1 (AccTSrcHenPrm) passes both account types through unchanged.
        if (source.Tag == 1)
        {
          return new Tuple<AccountType, AccountType>(firstAccT, secondAccT);
        }
        // For a pair from the user setting, each SougouKazei is replaced with Ippan on its own;
        // for example (SougouKazei, Ippan) becomes (Ippan, Ippan), while values other than
        // SougouKazei are kept as they are.
        AccountType first = firstAccT == AccountType.SougouKazei ? AccountType.Ippan : firstAccT;
        AccountType second = secondAccT == AccountType.SougouKazei ? AccountType.Ippan : secondAccT;
        return new Tuple<AccountType, AccountType>(first, second);
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class PosSumSet
    {
      /// <summary>
      /// Passed in by the caller and shared with it; only read here, on every filter rebuild.
      /// </summary>
      internal CommonUtil.Subject<Tuple<MarginTerm, MarginTerm>> mrgnTTsSub;
      
      internal Commodity commodity;
      
      internal CommonUtil.Subject<Tuple<AccountType, AccountType>> accTsSub;
      
      /// <summary>
      /// Exposed through ErrEvt and never raised in this file.
      /// </summary>
      internal FSharpEvent<Unit> _errEvt;
      
      /// <summary>
      /// Starts empty, so until SetPosSum is called every filter pass finds nothing on either side.
      /// </summary>
      internal CommonUtil.Subject<FSharpList<PosSum>> _posSumsSub;
      
      /// <summary>
      /// Starts as (None, None, None) and is replaced by setPosFilter whenever an account-type or
      /// margin-term pair changes.
      /// </summary>
      internal CommonUtil.Subject<Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>> _posSumFilterPrmSub;
      
      /// <summary>
      /// Starts as (None, None), read by psOptBySide and replaced at the end of every filterPosSum.
      /// </summary>
      internal CommonUtil.Subject<Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>> _posSumOptSub;

      /// <summary>
      /// The positions of one symbol, narrowed to the account types of accTsSub and the margin
      /// terms of mrgnTTsSub (by commodity, see filterPrm): the filter follows both subjects, and
      /// the sell and buy position pair is published again whenever the list or the filter
      /// changes.
      /// </summary>
      public PosSumSet(Commodity commodity, CommonUtil.Subject<Tuple<AccountType, AccountType>> accTsSub, CommonUtil.Subject<Tuple<MarginTerm, MarginTerm>> mrgnTTsSub)
      {
        this.commodity = commodity;
        this.accTsSub = accTsSub;
        this.mrgnTTsSub = mrgnTTsSub;
        _errEvt = new FSharpEvent<Unit>();
        _posSumsSub = new CommonUtil.Subject<FSharpList<PosSum>>(FSharpList<PosSum>.Empty);
        _posSumFilterPrmSub = new CommonUtil.Subject<Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>>(Tuple.Create<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>(null, null, null));
        _posSumOptSub = new CommonUtil.Subject<Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>>(Tuple.Create<FSharpOption<PosSum>, FSharpOption<PosSum>>(null, null));
        FSharpFunc<IObservable<Unit>, FSharpFunc<IObservable<Unit>, IObservable<Unit>>> merge = new UnitObservableMerger();
        // Either outside subject changing rebuilds the filter parameter; the merged stream carries
        // only Unit, so setPosFilter reads both current values itself.
        CommonExtensions.AddToObservable<Unit>(FSharpFunc<IObservable<Unit>, IObservable<Unit>>.InvokeFast<IObservable<Unit>>(merge, CommonUtil.toUnitOb(accTsSub.AsObservable()), CommonUtil.toUnitOb(mrgnTTsSub.AsObservable())), new SetPosFilterHandler { @this = this });
        FSharpFunc<IObservable<Unit>, FSharpFunc<IObservable<Unit>, IObservable<Unit>>> mergeAlt = new UnitObservableMergerAlt();
        // Because setPosFilter writes _posSumFilterPrmSub, a change to an outside subject runs
        // through this second subscription and refilters at once. A new list from SetPosSum
        // refilters too.
        CommonExtensions.AddToObservable<Unit>(FSharpFunc<IObservable<Unit>, IObservable<Unit>>.InvokeFast<IObservable<Unit>>(mergeAlt, CommonUtil.toUnitOb(_posSumsSub.AsObservable()), CommonUtil.toUnitOb(_posSumFilterPrmSub.AsObservable())), new FilterPosSumHandler { @this = this });
      }

      public CommonUtil.Subject<Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>> SellBuyPosSumOptSub
      {
        get
        {
          return _posSumOptSub;
        }
      }
      
      /// <summary>
      /// Returns the last published value; it does not refilter.
      /// </summary>
      public FSharpOption<PosSum> PosSumOptBySide(Side side)
      {
        return psOptBySide(side);
      }

      public void SetPosSum(FSharpList<PosSum> ps)
      {
        // Setting the subject is what starts filterPosSum through the merged subscription in the
        // constructor.
        _posSumsSub.Value = ps;
      }
      
      public IEvent<FSharpHandler<Unit>, Unit> ErrEvt
      {
        get
        {
          return _errEvt.Publish;
        }
      }
      
      internal void filterPosSum()
      {
        // All three inputs are read at call time, so each pass uses the latest list and filter
        // together.
        FSharpList<PosSum> posSums = _posSumsSub.Value;
        Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>> filterPrm = _posSumFilterPrmSub.Value;
        FSharpOption<MarginTerm> sellMTTO = filterPrm.Item2;
        FSharpOption<MarginTerm> buyMTTO = filterPrm.Item3;
        FSharpOption<AccountType> accTOpt = filterPrm.Item1;
        // The account type is shared by both sides, while each side gets its own margin term.
        FSharpFunc<PosSum, bool> sellFilter = new SellPosSumFilter(sellMTTO, accTOpt);
        FSharpFunc<PosSum, bool> buyFilter = new BuyPosSumFilter(buyMTTO, accTOpt);
        // Each side's filtered list is reduced to one optional entry by SingleOrLogPosSum, which
        // is given this instance as well.
        FSharpOption<PosSum> sellPosSumOpt = OrderUtil.SingleOrLogPosSum(this, ListModule.Filter(sellFilter, posSums));
        FSharpOption<PosSum> buyPosSumOpt = OrderUtil.SingleOrLogPosSum(this, ListModule.Filter(buyFilter, posSums));
        Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>> result = new Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>(sellPosSumOpt, buyPosSumOpt);
        // The dump runs only when the DumpPos property read from props.json is exactly the string
        // "true" (ordinal, case-sensitive compare).
        if (string.Equals("true", Environment.toPropVal2.Invoke(new Tuple<string, string>("props.json", "DumpPos"))))
        {
          Log.logF.Invoke(Log.LogType.LTINFO, "-posSums-----------");
          ListModule.Iterate(new PosSumLogger(), posSums);
          string text;
          // %A prints each option, so None shows as <null> in the log.
          FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>> formatter = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>>, Unit, string, string, Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>>("--filter accT=%A sellMTTO=%A buyMTTO=%A"));
          text = FSharpFunc<FSharpOption<AccountType>, FSharpOption<MarginTerm>>.InvokeFast(new AccTFilterClosure(formatter), accTOpt, sellMTTO, buyMTTO);
          Log.logF.Invoke(Log.LogType.LTINFO, text);
          text = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>, string>, Unit, string, string, Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>>("==result=%A")).Invoke(new Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>(sellPosSumOpt, buyPosSumOpt));
          Log.logF.Invoke(Log.LogType.LTINFO, text);
        }

        // Published after any logging, so subscribers see the result only once the dump is
        // written.
        _posSumOptSub.Value = result;
      }
      
      internal void setPosFilter()
      {
        CommonUtil.Subject<Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>> filterPrmSub = _posSumFilterPrmSub;
        Commodity currentCommodity = commodity;
        // Both pairs are read from the outside subjects at call time; the commodity is fixed by
        // the constructor.
        Tuple<AccountType, AccountType> accTs = accTsSub.Value;
        AccountType firstAccT = accTs.Item1;
        AccountType secondAccT = accTs.Item2;
        Tuple<MarginTerm, MarginTerm> mrgnTTs = mrgnTTsSub.Value;
        // filterPrm turns the commodity and the four values into the three-part parameter (account
        // type, sell margin term, buy margin term) that filterPosSum reads.
        filterPrmSub.Value = OrderUtil.filterPrm<AccountType, MarginTerm, MarginTerm>(currentCommodity, firstAccT, secondAccT, mrgnTTs.Item1, mrgnTTs.Item2);
      }
      
      internal FSharpOption<PosSum> psOptBySide(Side side)
      {
        switch (side)
        {
          case Side.Sell:
          {
            // Item1 of the published pair is the sell side and Item2 the buy side, as set in
            // filterPosSum.
            return _posSumOptSub.Value.Item1;
          }
          case Side.Buy:
          {
            return _posSumOptSub.Value.Item2;
          }
          default:
          {
            // Any other Side value raises an exception with a message naming the value, instead of
            // returning None.
            return PrintfModule.PrintFormatToStringThenFail(new PrintfFormat<FSharpFunc<Side, FSharpOption<PosSum>>, Unit, string, FSharpOption<PosSum>, Side>("PosSumSet.psOptBySide:unknown v=%A")).Invoke(side);
          }
        }
      }
    }
    
    [Serializable]
    internal sealed class SetPosFilterHandler : FSharpFunc<Unit, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PosSumSet @this;
      
      public override Unit Invoke(Unit unitArg)
      {
        // Ignores the Unit argument; it only signals that an account-type or margin-term pair
        // changed.
        @this.setPosFilter();
        return null;
      }
    }
    
    [Serializable]
    internal sealed class UnitObservableMerger : OptimizedClosures.FSharpFunc<IObservable<Unit>, IObservable<Unit>, IObservable<Unit>>
    {
      [DebuggerNonUserCode]
      internal UnitObservableMerger()
      {
      
      }
      
      public override IObservable<Unit> Invoke(IObservable<Unit> source1, IObservable<Unit> source2)
      {
        // Events from either source pass through as they arrive; the only subscriber is the first
        // one in the PosSumSet constructor.
        return ObservableModule.Merge(source1, source2);
      }
    }
    
    [Serializable]
    internal sealed class FilterPosSumHandler : FSharpFunc<Unit, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PosSumSet @this;
      
      public override Unit Invoke(Unit unitArg)
      {
        // Runs on every event from the second merged stream, so one change to an outside subject
        // can refilter once through the filter update.
        @this.filterPosSum();
        return null;
      }
    }
    
    [Serializable]
    internal sealed class UnitObservableMergerAlt : OptimizedClosures.FSharpFunc<IObservable<Unit>, IObservable<Unit>, IObservable<Unit>>
    {
      [DebuggerNonUserCode]
      internal UnitObservableMergerAlt()
      {
      
      }
      
      public override IObservable<Unit> Invoke(IObservable<Unit> source1, IObservable<Unit> source2)
      {
        // Same merge as UnitObservableMerger, used for the list and filter-parameter stream.
        return ObservableModule.Merge(source1, source2);
      }
    }
    
    [Serializable]
    internal sealed class SellPosSumFilter : FSharpFunc<PosSum, bool>
    {
      public FSharpOption<MarginTerm> sellMTTO;
      
      public FSharpOption<AccountType> accTOpt;
      
      [DebuggerNonUserCode]
      internal SellPosSumFilter(FSharpOption<MarginTerm> sellMTTO, FSharpOption<AccountType> accTOpt)
      {
        this.sellMTTO = sellMTTO;
        this.accTOpt = accTOpt;
      }
      
      public override bool Invoke(PosSum pss)
      {
        // Applies posSumFilter with Side.Sell, this closure's sell margin term and the shared
        // account type to one PosSum.
        return OrderUtil.posSumFilter(Side.Sell, accTOpt, sellMTTO, pss);
      }
    }
    
    [Serializable]
    internal sealed class BuyPosSumFilter : FSharpFunc<PosSum, bool>
    {
      public FSharpOption<MarginTerm> buyMTTO;
      
      public FSharpOption<AccountType> accTOpt;
      
      [DebuggerNonUserCode]
      internal BuyPosSumFilter(FSharpOption<MarginTerm> buyMTTO, FSharpOption<AccountType> accTOpt)
      {
        this.buyMTTO = buyMTTO;
        this.accTOpt = accTOpt;
      }
      
      public override bool Invoke(PosSum pss)
      {
        // Mirrors SellPosSumFilter with Side.Buy and the buy margin term.
        return OrderUtil.posSumFilter(Side.Buy, accTOpt, buyMTTO, pss);
      }
    }
    
    [Serializable]
    internal sealed class PosSumLogger : FSharpFunc<PosSum, Unit>
    {
      [DebuggerNonUserCode]
      internal PosSumLogger()
      {
      
      }
      
      public override Unit Invoke(PosSum p)
      {
        // Writes one info line per position with side, margin type, account type, leavesQty and
        // holdQty, used only by the DumpPos dump.
        string line = string.Format("Side={0} MrgnTT={1} AccT={2} LQty={3} HQty={4}", new object[]
        {
          p.side, 
          p.marginType, 
          p.accountType, 
          p.leavesQty, 
          p.holdQty
        });
        Log.logF.Invoke(Log.LogType.LTINFO, line);
        return null;
      }
    }
    
    [Serializable]
    internal sealed class MrgnTTFormatter : FSharpFunc<FSharpOption<MarginTerm>, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpOption<MarginTerm>, string> innerFormatter;
      
      [DebuggerNonUserCode]
      internal MrgnTTFormatter(FSharpFunc<FSharpOption<MarginTerm>, string> innerFormatter)
      {
        this.innerFormatter = innerFormatter;
      }
      
      public override string Invoke(FSharpOption<MarginTerm> buyMTTO)
      {
        return innerFormatter.Invoke(buyMTTO);
      }
    }
    
    [Serializable]
    internal sealed class CurriedMrgnTTFormatter : FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> innerFormatterFactory;
      
      [DebuggerNonUserCode]
      internal CurriedMrgnTTFormatter(FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> innerFormatterFactory)
      {
        this.innerFormatterFactory = innerFormatterFactory;
      }
      
      public override FSharpFunc<FSharpOption<MarginTerm>, string> Invoke(FSharpOption<MarginTerm> sellMTTO)
      {
        // Applies the sell margin term and wraps the result, so the buy margin term can be
        // supplied next.
        FSharpFunc<FSharpOption<MarginTerm>, string> formatter = innerFormatterFactory.Invoke(sellMTTO);
        return new MrgnTTFormatter(formatter);
      }
    }
    
    [Serializable]
    internal sealed partial class AccTFilterClosure : FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>>
    {
      /// <summary>
      /// Holds the three-argument formatter built from the "--filter" format; filterPosSum applies
      /// account type, sell and buy margin term in that order.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>> accTFormatterFactory;
    }
  }
}
