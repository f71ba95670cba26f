using System;
using MELSALIN;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    internal sealed partial class AccTFilterClosure : FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>>
    {
      /// <summary>
      /// Keeps the curried three-argument formatter; Invoke supplies only the first argument and
      /// leaves the other two to the wrapper it returns.
      /// </summary>
      internal AccTFilterClosure(FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>> accTFormatterFactory)
      {
        this.accTFormatterFactory = accTFormatterFactory;
      }

      /// <summary>
      /// Applies the account-type option to the stored curried function, then wraps the remaining
      /// two-argument function in a CurriedMrgnTTFormatter, so each later argument is also applied
      /// through a wrapper.
      /// </summary>
      public override FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> Invoke(FSharpOption<AccountType> accTOpt)
      {
        FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> inner = accTFormatterFactory.Invoke(accTOpt);
        return new CurriedMrgnTTFormatter(inner);
      }
    }

    [Serializable]
    internal sealed class ConcatStringsFunc : OptimizedClosures.FSharpFunc<string, string, string>
    {
      internal ConcatStringsFunc()
      {
      }

      /// <summary>
      /// Takes both strings in one call instead of one at a time; with C# string concatenation a
      /// null operand acts as an empty string, so ("a", null) gives "a".
      /// </summary>
      public override string Invoke(string x, string y)
      {
        return x + y;
      }
    }

    [Serializable]
    internal sealed class AccTToStringClosure : FSharpFunc<AccountType, string>
    {
      /// <summary>
      /// The formatter with the margin term already applied, still waiting for the account type.
      /// </summary>
      public FSharpFunc<AccountType, string> innerToStringFunc;

      internal AccTToStringClosure(FSharpFunc<AccountType, string> innerToStringFunc)
      {
        this.innerToStringFunc = innerToStringFunc;
      }

      /// <summary>
      /// Pure forwarding: the result is whatever the wrapped function returns for this account
      /// type.
      /// </summary>
      public override string Invoke(AccountType accT)
      {
        return innerToStringFunc.Invoke(accT);
      }
    }

    [Serializable]
    internal sealed class MrgnTTToAccTStringFunc : FSharpFunc<MarginTerm, FSharpFunc<AccountType, string>>
    {
      /// <summary>
      /// Two-step formatter taking the margin term first and then the account type.
      /// </summary>
      public FSharpFunc<MarginTerm, FSharpFunc<AccountType, string>> innerMrgnFunc;

      internal MrgnTTToAccTStringFunc(FSharpFunc<MarginTerm, FSharpFunc<AccountType, string>> innerMrgnFunc)
      {
        this.innerMrgnFunc = innerMrgnFunc;
      }

      /// <summary>
      /// Applies the margin term and wraps the function that still expects the account type, so the
      /// account type is applied in a second, separate call.
      /// </summary>
      public override FSharpFunc<AccountType, string> Invoke(MarginTerm mrgnTT)
      {
        FSharpFunc<AccountType, string> inner = innerMrgnFunc.Invoke(mrgnTT);
        return new AccTToStringClosure(inner);
      }
    }

    [Serializable]
    internal sealed class PosSumFormatter : FSharpFunc<PosSum, string>
    {
      internal PosSumFormatter()
      {
      }

      public override string Invoke(PosSum p)
      {
        // The format string fixes the argument order: margin term first, then account type. Each
        // %A renders its value in structured form, and the trailing newline becomes part of the
        // returned string.
        FSharpFunc<MarginTerm, FSharpFunc<AccountType, string>> format = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<MarginTerm, FSharpFunc<AccountType, string>>, Unit, string, string>("p.MrgnTT=%A AccT=%A\n"));
        // InvokeFast passes both arguments at once; a PosSum with marginType M and accountType A
        // gives "p.MrgnTT=M AccT=A" followed by a newline.
        return FSharpFunc<MarginTerm, AccountType>.InvokeFast<string>(new MrgnTTToAccTStringFunc(format), p.marginType, p.accountType);
      }
    }

    /// <summary>Ord Filtering</summary>
    [Serializable]
    public class OrderingSet
    {
      /// <summary>
      /// Latest unfiltered orders; SetOrds writes here, and the constructor subscribes to this
      /// subject so that a change refilters.
      /// </summary>
      internal Subject<Ordering[]> _ordsSub;
      /// <summary>
      /// Output of filterOrds, starting as an empty array until the first filtering run.
      /// </summary>
      internal Subject<Ordering[]> _filteredOrdsSub;
      /// <summary>
      /// Handle of the subscription that recomputes the filter parameters; Dispose releases it.
      /// </summary>
      internal IDisposable accMrgnSubDisp;
      /// <summary>
      /// Current filter as (account type, sell-side margin term, buy-side margin term), each
      /// optional; null stands for None in F# options.
      /// </summary>
      internal Subject<Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>> 
      _filterPrmSub;

      /// <summary>
      /// The orders of one symbol, narrowed like PosSumSet to the account types of accTsSub and
      /// the margin terms of mrgnTTsSub; FilteredOrdsSub is published again whenever the orders or
      /// the filter change. Dispose ends the filter's subscription to the two subjects.
      /// </summary>
      public OrderingSet(Commodity commodity, Subject<Tuple<AccountType, AccountType>> accTsSub, Subject<Tuple<MarginTerm, MarginTerm>> mrgnTTsSub)
      {
        // Empty arrays instead of null, so filterOrds can run Array.filter before any SetOrds
        // call.
        _ordsSub = new Subject<Ordering[]>(new Ordering[0]);
        _filteredOrdsSub = new Subject<Ordering[]>(new Ordering[0]);
        // Reads both subjects' current values each time it is invoked, rather than capturing them
        // once here.
        FSharpFunc<Unit, Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>> filterPrmF = new FilterParamsProvider(commodity, accTsSub, mrgnTTsSub);
        // All three options start as None and stay so until the account types or margin terms
        // first change.
        _filterPrmSub = new Subject<Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>>(Tuple.Create<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>(null, null, null));
        // One merge function serves both subscriptions below.
        FSharpFunc<IObservable<Unit>, FSharpFunc<IObservable<Unit>, IObservable<Unit>>> merge = new ObservableMergeFunc();
        // A change in either the account types or the margin terms recomputes the parameters from
        // both subjects' current values. toUnitOb reduces each stream to a bare signal, because
        // the handler rereads the values instead of using the emitted ones.
        accMrgnSubDisp = CommonExtensions.SubscribeToObservable<Unit>(FSharpFunc<IObservable<Unit>, IObservable<Unit>>.InvokeFast<IObservable<Unit>>(merge, toUnitOb(accTsSub.AsObservable()), toUnitOb(mrgnTTsSub.AsObservable())), FuncConvert.FromAction<Unit>(_ => _filterPrmSub.Value = filterPrmF.Invoke(null)));
        // A change in the orders or in the filter runs filterOrds. Because _filterPrmSub is one of
        // these sources, an account-type change reaches the orders in two steps: new parameters
        // first, then refiltering.
        CommonExtensions.AddToObservable<Unit>(FSharpFunc<IObservable<Unit>, IObservable<Unit>>.InvokeFast<IObservable<Unit>>(merge, toUnitOb(_ordsSub.AsObservable()), toUnitOb(_filterPrmSub.AsObservable())), new FilterOrdsInvoker { owner = this });
      }
      /// <summary>
      /// Only the account-type and margin-term subscription held in accMrgnSubDisp is ended here.
      /// </summary>
      public void Dispose()
      {
        accMrgnSubDisp.Dispose();
      }
      /// <summary>
      /// The filtered result follows through the subscription made in the constructor.
      /// </summary>
      public void SetOrds(Ordering[] ords)
      {
        _ordsSub.Value = ords;
      }
      public Subject<Ordering[]> FilteredOrdsSub
      {
        get
        {
          return _filteredOrdsSub;
        }
      }


      /// <summary>
      /// Reads both current values instead of the emitted ones, so each run uses the latest orders
      /// together with the latest filter.
      /// </summary>
      internal void filterOrds()
      {
        // Item order is account type, sell term, buy term, matching the tuple that
        // FilterParamsProvider builds.
        Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>> filterPrm = _filterPrmSub.Value;
        FSharpOption<MarginTerm> sellMTTO = filterPrm.Item2;
        FSharpOption<MarginTerm> buyMTTO = filterPrm.Item3;
        FSharpOption<AccountType> accTOpt = filterPrm.Item1;
        // An order is kept if it passes the sell-side check with the sell term or the buy-side
        // check with the buy term; Array.filter keeps the input order.
        Ordering[] ords = ArrayModule.Filter<Ordering>(new OrderFilterPredicate(sellMTTO, buyMTTO, accTOpt), _ordsSub.Value);
        // The debug dump runs only when the DumpOrd setting in props.json is exactly "true", and
        // the setting is looked up again on every run.
        if (string.Equals("true", Environment.toPropVal2.Invoke(new Tuple<string, string>("props.json",
        "DumpOrd"))))
        {
          Log.logF.Invoke(Log.LogType.LTINFO, "-ords-----------");
          // Logs the full unfiltered input first, then the filter values, then the result, so each
          // kept order can be traced back to its input.
          ArrayModule.Iterate<Ordering>(FuncConvert.FromAction<Ordering>(o => OrderUtil.LogOrdering(o)), _ordsSub.Value);
          FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>> filterFormat = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>>, Unit, string, string>("--filter accT=%A sellMTTO=%A buyMTTO=%A"));
          // Applies the three filter values through the chain of curried wrappers to produce one
          // log line.
          string s = FSharpFunc<FSharpOption<AccountType>, FSharpOption<MarginTerm>>.InvokeFast<FSharpOption<MarginTerm>, string>(new AccTOptionCurriedClosure(filterFormat), accTOpt, sellMTTO, buyMTTO);
          Log.logF.Invoke(Log.LogType.LTINFO, s);
          s = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<Ordering[], string>, Unit, string, string>("==result=%A")).Invoke(ords);
          Log.logF.Invoke(Log.LogType.LTINFO, s);
        }
        // Publishes after any logging, once per run, even when the result equals the previous one.
        _filteredOrdsSub.Value = ords;
      }
    }

    [Serializable]
    internal sealed class FilterParamsProvider : FSharpFunc<Unit, Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>>
    {
      /// <summary>
      /// Captured at construction; Invoke reads the two subjects live on each call.
      /// </summary>
      public Commodity commodity;
      public Subject<Tuple<AccountType, AccountType>> accTsSub;
      public Subject<Tuple<MarginTerm, MarginTerm>> mrgnTTsSub;

      internal FilterParamsProvider(Commodity commodity, Subject<Tuple<AccountType, AccountType>> accTsSub, Subject<Tuple<MarginTerm, MarginTerm>> mrgnTTsSub)
      {
        this.commodity = commodity;
        this.accTsSub = accTsSub;
        this.mrgnTTsSub = mrgnTTsSub;
      }

      /// <summary>
      /// The pair of account types and the pair of margin terms go to filterPrm as four separate
      /// arguments, and it reduces them to one optional account type plus optional sell and buy
      /// terms.
      /// </summary>
      public override Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>> Invoke(Unit unit)
      {
        Commodity com = commodity;
        Tuple<AccountType, AccountType> accTs = accTsSub.Value;
        Tuple<MarginTerm, MarginTerm> mrgnTTs = mrgnTTsSub.Value;
        Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>> prm = OrderUtil.filterPrm<AccountType, MarginTerm, MarginTerm>(com, accTs.Item1, accTs.Item2, mrgnTTs.Item1, mrgnTTs.Item2);
        // Rebuilds the tuple item by item without changing its contents.
        return new Tuple<FSharpOption<AccountType>, FSharpOption<MarginTerm>, FSharpOption<MarginTerm>>(prm.Item1, prm.Item2, prm.Item3);
      }
    }

    [Serializable]
    internal sealed class FilterOrdsInvoker : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// Assigned through an object initializer when the instance is created; Invoke calls back
      /// into this instance.
      /// </summary>
      public OrderingSet owner;

      /// <summary>
      /// Returns null, which is how the F# unit value is represented.
      /// </summary>
      public override Unit Invoke(Unit unit)
      {
        this.owner.filterOrds();
        return null;
      }
    }

    [Serializable]
    internal sealed class ObservableMergeFunc : OptimizedClosures.FSharpFunc<IObservable<Unit>, IObservable<Unit>, IObservable<Unit>>
    {
      internal ObservableMergeFunc()
      {
      }

      /// <summary>
      /// The merged stream fires whenever either source fires; it carries no information about
      /// which source fired.
      /// </summary>
      public override IObservable<Unit> Invoke(IObservable<Unit> source1, IObservable<Unit> source2)
      {
        return ObservableModule.Merge<Unit>(source1, source2);
      }
    }

    [Serializable]
    internal sealed class OrderFilterPredicate : FSharpFunc<Ordering, bool>
    {
      public FSharpOption<MarginTerm> sellMTTO;
      public FSharpOption<MarginTerm> buyMTTO;
      public FSharpOption<AccountType> accTOpt;

      internal OrderFilterPredicate(FSharpOption<MarginTerm> sellMTTO, FSharpOption<MarginTerm> buyMTTO, FSharpOption<AccountType> accTOpt)
      {
        this.sellMTTO = sellMTTO;
        this.buyMTTO = buyMTTO;
        this.accTOpt = accTOpt;
      }

      /// <summary>
      /// The sell check runs first, and the buy check runs only when the sell check fails.
      /// </summary>
      public override bool Invoke(Ordering o)
      {
        if (OrderUtil.ordFilter(Side.Sell, accTOpt, sellMTTO, o))
        {
          return true;
        }
        return OrderUtil.ordFilter(Side.Buy, accTOpt, buyMTTO, o);
      }
    }

    [Serializable]
    internal sealed class MrgnTTOptionToStringClosure : FSharpFunc<FSharpOption<MarginTerm>, string>
    {
      public FSharpFunc<FSharpOption<MarginTerm>, string> innerMrgnToStringFunc;

      internal MrgnTTOptionToStringClosure(FSharpFunc<FSharpOption<MarginTerm>, string> innerMrgnToStringFunc)
      {
        this.innerMrgnToStringFunc = innerMrgnToStringFunc;
      }

      /// <summary>
      /// Pure forwarding to the wrapped function.
      /// </summary>
      public override string Invoke(FSharpOption<MarginTerm> mrgnTTOpt)
      {
        return innerMrgnToStringFunc.Invoke(mrgnTTOpt);
      }
    }

    [Serializable]
    internal sealed class MrgnTTOptionCurriedClosure : FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>
    {
      public FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> innerMrgnCurriedFunc;

      internal MrgnTTOptionCurriedClosure(FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> innerMrgnCurriedFunc)
      {
        this.innerMrgnCurriedFunc = innerMrgnCurriedFunc;
      }

      /// <summary>
      /// Applies the first margin-term option and wraps the function that still expects the second
      /// one.
      /// </summary>
      public override FSharpFunc<FSharpOption<MarginTerm>, string> Invoke(FSharpOption<MarginTerm> mrgnTTOpt)
      {
        FSharpFunc<FSharpOption<MarginTerm>, string> inner = innerMrgnCurriedFunc.Invoke(mrgnTTOpt);
        return new MrgnTTOptionToStringClosure(inner);
      }
    }

    [Serializable]
    internal sealed class AccTOptionCurriedClosure : FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>>
    {
      public FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>> innerAccTCurriedFunc;

      internal AccTOptionCurriedClosure(FSharpFunc<FSharpOption<AccountType>, FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>>> innerAccTCurriedFunc)
      {
        this.innerAccTCurriedFunc = innerAccTCurriedFunc;
      }

      /// <summary>
      /// Applies the account-type option and wraps the remaining curried function, so each later
      /// argument goes through its own wrapper.
      /// </summary>
      public override FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> Invoke(FSharpOption<AccountType> accTOpt)
      {
        FSharpFunc<FSharpOption<MarginTerm>, FSharpFunc<FSharpOption<MarginTerm>, string>> inner = innerAccTCurriedFunc.Invoke(accTOpt);
        return new MrgnTTOptionCurriedClosure(inner);
      }
    }

    /// <summary>
    /// One available-capacity row: its title, value and unit.
    /// </summary>
    public static FSharpList<Tuple<string, string>> avCapToKV(string title, string value, string unit)
    {
      // Fixed keys in fixed order; ("Margin", "1,000", "JPY") gives [("Title","Margin");
      // ("Value","1,000"); ("Unit","JPY")].
      return ListModule.OfArray(new[] { Tuple.Create("Title", title), Tuple.Create("Value", value), Tuple.Create("Unit", unit) });
    }

    public static KVOwner ToKVOwner(FSharpList<Tuple<string, string>> kvs)
    {
      // A new KVOwner each call, filled with the given pairs before it is returned.
      var kv = new KVOwner();
      kv.SetKV(kvs);
      return kv;
    }

    [Serializable]
    internal sealed class CapTupleToKVOwnerFunc : FSharpFunc<Tuple<string, string, string>, KVOwner>
    {
      internal CapTupleToKVOwnerFunc()
      {
      }

      /// <summary>
      /// Turns a (title, value, unit) triple into one row through avCapToKV, so a list of triples
      /// can be mapped straight to rows.
      /// </summary>
      public override KVOwner Invoke(Tuple<string, string, string> x)
      {
        return OrderUtil.ToKVOwner(OrderUtil.avCapToKV(x.Item1, x.Item2, x.Item3));
      }
    }

    [Serializable]
    internal sealed class NumBoxPlaceholderUpdater : FSharpFunc<string, Unit>
    {
      public Subject<string> xSub;
      public ModelCommonUtil.NumBoxVM nBox;

      internal NumBoxPlaceholderUpdater(Subject<string> xSub, ModelCommonUtil.NumBoxVM nBox)
      {
        this.xSub = xSub;
        this.nBox = nBox;
      }

      /// <summary>
      /// Ignores the pushed value v and rereads xSub.Value for the placeholder.
      /// </summary>
      public override Unit Invoke(string v)
      {
        nBox.SetNormalPlaceHolder(xSub.Value);
        return null;
      }
    }

    [Serializable]
    internal sealed class StringEventSubscriber : FSharpFunc<FSharpHandler<string>, Unit>
    {
      public Subject<string> xSub;

      internal StringEventSubscriber(Subject<string> xSub)
      {
        this.xSub = xSub;
      }

      public override Unit Invoke(FSharpHandler<string> eventDelegate)
      {
        // Attaches the handler to the subject's Changed event; StringEventUnsubscriber detaches
        // it.
        xSub.Changed += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class StringEventUnsubscriber : FSharpFunc<FSharpHandler<string>, Unit>
    {
      public Subject<string> xSub;

      internal StringEventUnsubscriber(Subject<string> xSub)
      {
        this.xSub = xSub;
      }

      public override Unit Invoke(FSharpHandler<string> eventDelegate)
      {
        // Removing has an effect only with the same delegate instance that was added.
        xSub.Changed -= eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class HandlerCallbackAdapter
    {
      public FSharpFunc<object, FSharpFunc<string, Unit>> callback;

      public HandlerCallbackAdapter(FSharpFunc<object, FSharpFunc<string, Unit>> callback)
      {
        this.callback = callback;
      }

      /// <summary>
      /// Splits the event's sender and value into the two curried arguments of the callback.
      /// </summary>
      internal void Invoke(object sender, string value)
      {
        FSharpFunc<object, string>.InvokeFast<Unit>(callback, sender, value);
      }
    }

    [Serializable]
    internal sealed class HandlerFactory2 : FSharpFunc<FSharpFunc<object, FSharpFunc<string, Unit>>, FSharpHandler<string>>
    {
      internal HandlerFactory2()
      {
      }

      public override FSharpHandler<string> Invoke(FSharpFunc<object, FSharpFunc<string, Unit>> callback)
      {
        // Each call creates a new adapter and therefore a delegate that does not compare equal to
        // earlier ones, so unsubscribing needs the exact handler returned here.
        return new FSharpHandler<string>(new HandlerCallbackAdapter(callback).Invoke);
      }
    }

    [Serializable]
    internal sealed partial class DisableOnMatch<T> : FSharpFunc<T, Unit>
    {
      /// <summary>
      /// The value that switches the box to its disabled state.
      /// </summary>
      public T nariV;
      public ModelCommonUtil.NumBoxVM nBox;

      /// <summary>
      /// Greys out the price box with the market-order label while the value equals nariV.
      /// </summary>
      public override Unit Invoke(T v)
      {
        // object.Equals treats two nulls as equal and compares boxed values by value, so this
        // works for reference types and value types alike.
        if (object.Equals(v, nariV))
        {
          nBox.SetDisableAs("成行");
        }
        else
        {
          nBox.CancelDisableAs();
        }
        return null;
      }
    }
  }
}
