/*
 * Bridges .NET delegates into F# function values so C# code can hand year and quarter tick keys
 * and labels to F# charting helpers. TickSetBuilder calls enumByKey twice over the same fromTo
 * range, keyed once by toYearInt and once by to3MonthInt. It then passes both sequences and three
 * label functions, in curried order, to CreateParamFactory.
 */
using System;
using System.Collections.Generic;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using AxisTickSet = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;

namespace Trading.Chart
{
  public static partial class XAxisUtil
  {
    /// <summary>
    /// Lets any Func be used where an FSharpFunc is expected; Invoke just forwards its argument to
    /// the wrapped delegate.
    /// </summary>
    sealed class DelegateFunc<T, TResult> : FSharpFunc<T, TResult>
    {
      readonly Func<T, TResult> body;
      internal DelegateFunc(Func<T, TResult> body)
      {
        this.body = body;
      }
      public override TResult Invoke(T arg)
      {
        return body(arg);
      }
    }

    /// <summary>
    /// 按年显示的X轴：年份序列与季度序列，标签为年/月和月份
    /// </summary>
    internal static FSharpFunc<Unit, AxisTickSet> TickSetBuilder<TUI, TInter, TSeq>(TUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter,
      FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TSeq>>> enumByKey,
      BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, Tuple<TInter, TInter> fromTo)
      where TSeq : IEnumerable<DateTime>
    {
      // enumByKey is curried: key function, then range, then time conversion, each Invoke
      // returning the next function.
      TSeq years = enumByKey.Invoke(new DelegateFunc<DateTime, int>(toYearInt)).Invoke(fromTo).Invoke(timeToInter);
      // The year sequence is wrapped as a one-element list.
      FSharpList<IEnumerable<DateTime>> subItems = FSharpList<IEnumerable<DateTime>>.Cons(years, FSharpList<IEnumerable<DateTime>>.Empty);
      FSharpFunc<DateTime, int> yearKey = new DelegateFunc<DateTime, int>(toYearInt);
      FSharpFunc<DateTime, string> mainLabel = new DelegateFunc<DateTime, string>(ToYearMonthText);
      // Main and sub labels share the same year/month formatting.
      FSharpFunc<DateTime, string> subLabel = new DelegateFunc<DateTime, string>(ToYearMonthText);
      TSeq quarters = enumByKey.Invoke(new DelegateFunc<DateTime, int>(to3MonthInt)).Invoke(fromTo).Invoke(timeToInter);
      FSharpFunc<DateTime, string> itemLabel = new DelegateFunc<DateTime, string>(ToMonthText);
      // The three label functions share one type, so swapping their Invoke order would still
      // compile.
      return CreateParamFactory(timeToUI, uiIntera, style, subItems)
        .Invoke(yearKey)
        .Invoke(mainLabel)
        .Invoke(subLabel)
        .Invoke(quarters)
        .Invoke(itemLabel);
    }
  }
}
