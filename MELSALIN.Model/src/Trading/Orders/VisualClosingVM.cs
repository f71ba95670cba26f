/*
 * Provides small F# function objects that let view-model code hand work on to other parts of the
 * model. Message forwarders post a view message with their owning view model as sender. Command
 * closures ignore their parameter and call one navigation method on OrderSymbolSelectVM.
 * Order-type handlers unpack a six-item tuple and pass it to overwrapOrdTypeSele for one view
 * model type. SymbolHistoryHelpers filters symbol-history entries by the integer text of their
 * security type and turns each entry into a KVOwner of six key-value pairs. Classes that capture a
 * value hold it in a public field set by the constructor, and no Invoke writes to any field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
  /// <summary>
  /// Process-wide theme state; ThemeSelector is the backing store for VisualClosingUtil.getThemeF
  /// and starts as null until it is assigned.
  /// </summary>
  internal static class ThemeState
  {
    /// <summary>
    /// Static, so one selector is shared by every caller in the process; the attribute only hides
    /// the field from debugger variable windows and has no effect at run time.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static Func<MELSALIN.Model.Setting.GlobalSetting, string> ThemeSelector;

    /// <summary>
    /// Static int shared across the process, starting at 0; nothing in this file reads or writes
    /// it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int ThemeRevision;

    /// <summary>
    /// Nested in ThemeState but uses neither of its static fields; it only closes over the view
    /// model given to its constructor.
    /// </summary>
    [Serializable]
    internal sealed class VisualClosingMessageHandler : FSharpFunc<ViewMessage, Unit>
    {
      /// <summary>
      /// The view model posted as sender with every message; only the constructor assigns it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public VisualClosingVM sender;

      /// <summary>
      /// DebuggerNonUserCode lets the debugger step over this constructor when only user code is
      /// being debugged.
      /// </summary>
      [DebuggerNonUserCode]
      internal VisualClosingMessageHandler(VisualClosingVM sender)
      {
        this.sender = sender;
      }

      /// <summary>
      /// Forwards the message through GlobalDef.postVMsg with the view model that owns this handler
      /// as the sender; the Unit result is null, as F# represents unit.
      /// </summary>
      public override Unit Invoke(ViewMessage vMsg)
      {
        GlobalDef.postVMsg<VisualClosingVM, ViewMessage>(sender, vMsg);
        return null;
      }
    }

    /// <summary>
    /// Adapts setSource to the FSharpFunc&lt;Unit, Unit&gt; shape, so it can be passed wherever a
    /// callback with no real argument or result is taken.
    /// </summary>
    [Serializable]
    internal sealed class VisualClosingSourceRefresher : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// Unlike the sender field of the message handler, this field stays visible in debugger
      /// windows.
      /// </summary>
      public VisualClosingVM @this;

      internal VisualClosingSourceRefresher(VisualClosingVM @this)
      {
        this.@this = @this;
      }

      /// <summary>
      /// Rebuilds the chart source on the captured view model; the argument is ignored, and the
      /// field must be set before the first call.
      /// </summary>
      public override Unit Invoke(Unit unit)
      {
        this.@this.setSource();
        return null;
      }
    }
  }

  /// <summary>
  /// Holds a message forwarder and six command closures bound to an OrderSymbolSelectVM, plus six
  /// stateless order-type handlers, one of which takes an extra category argument.
  /// </summary>
  internal static class OrderSymbolSelectHandlers
  {
    /// <summary>
    /// Forwards messages the same way as VisualClosingMessageHandler, but types the sender as
    /// OrderSymbolSelectVM in the call to postVMsg.
    /// </summary>
    [Serializable]
    internal sealed class OrderSymbolSelectMessageHandler : FSharpFunc<ViewMessage, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public OrderSymbolSelectVM sender;

      [DebuggerNonUserCode]
      internal OrderSymbolSelectMessageHandler(OrderSymbolSelectVM sender)
      {
        this.sender = sender;
      }

      public override Unit Invoke(ViewMessage vMsg)
      {
        GlobalDef.postVMsg<OrderSymbolSelectVM, ViewMessage>(sender, vMsg);
        return null;
      }
    }

    /// <summary>
    /// Command callback from object to unit. The parameter is never read, so any value, null
    /// included, leads to the same call to toSearchHistory.
    /// </summary>
    [Serializable]
    internal sealed class SearchHistoryHandler : FSharpFunc<object, Unit>
    {
      public OrderSymbolSelectVM @this;

      internal SearchHistoryHandler(OrderSymbolSelectVM @this)
      {
        this.@this = @this;
      }

      public override Unit Invoke(object parameter)
      {
        this.@this.toSearchHistory();
        return null;
      }
    }

    /// <summary>
    /// Same shape as SearchHistoryHandler: the parameter is ignored and only toThemeSearch runs on
    /// the captured view model.
    /// </summary>
    [Serializable]
    internal sealed class ThemeSearchHandler : FSharpFunc<object, Unit>
    {
      public OrderSymbolSelectVM @this;

      internal ThemeSearchHandler(OrderSymbolSelectVM @this)
      {
        this.@this = @this;
      }

      public override Unit Invoke(object parameter)
      {
        this.@this.toThemeSearch();
        return null;
      }
    }

    /// <summary>
    /// SymbolListHandler, EquitySymbolSearchHandler, KeywordSearchHandler and RankingHandler repeat
    /// this pattern and differ only in which method they call.
    /// </summary>
    [Serializable]
    internal sealed class SymbolListHandler : FSharpFunc<object, Unit>
    {
      public OrderSymbolSelectVM @this;

      internal SymbolListHandler(OrderSymbolSelectVM @this)
      {
        this.@this = @this;
      }

      public override Unit Invoke(object parameter)
      {
        this.@this.toSymbolList();
        return null;
      }
    }

    [Serializable]
    internal sealed class EquitySymbolSearchHandler : FSharpFunc<object, Unit>
    {
      public OrderSymbolSelectVM @this;

      internal EquitySymbolSearchHandler(OrderSymbolSelectVM @this)
      {
        this.@this = @this;
      }

      public override Unit Invoke(object parameter)
      {
        this.@this.toEquitySymbolSearch();
        return null;
      }
    }

    [Serializable]
    internal sealed class KeywordSearchHandler : FSharpFunc<object, Unit>
    {
      public OrderSymbolSelectVM @this;

      internal KeywordSearchHandler(OrderSymbolSelectVM @this)
      {
        this.@this = @this;
      }

      public override Unit Invoke(object parameter)
      {
        this.@this.toKeywordSearch();
        return null;
      }
    }

    [Serializable]
    internal sealed class RankingHandler : FSharpFunc<object, Unit>
    {
      public OrderSymbolSelectVM @this;

      internal RankingHandler(OrderSymbolSelectVM @this)
      {
        this.@this = @this;
      }

      public override Unit Invoke(object parameter)
      {
        this.@this.toRanking();
        return null;
      }
    }

    /// <summary>
    /// Captures nothing, so one instance can serve every call. The view model comes in as the
    /// tuple's first item rather than from a field.
    /// </summary>
    [Serializable]
    internal sealed class SymbolHistoryOrdTypeHandler : FSharpFunc<Tuple<SymbolHistoryVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>
    {
      [DebuggerNonUserCode]
      internal SymbolHistoryOrdTypeHandler()
      {
      }

      /// <summary>
      /// Unpacks the tuple in its fixed order: view model, security type, direction, logic,
      /// exchange, currency; the same order is passed to overwrapOrdTypeSele.
      /// </summary>
      public override Unit Invoke(Tuple<SymbolHistoryVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> tupledArg)
      {
        SymbolHistoryVM chartUI = tupledArg.Item1;
        BaseDef.SecT secT = tupledArg.Item2;
        string dir = tupledArg.Item3;
        string logic = tupledArg.Item4;
        BaseDef.ExchangeCode ex = tupledArg.Item5;
        string ccy = tupledArg.Item6;
        // The explicit type argument matches the static type of Item1; the other tuple handlers
        // differ from this one only in that argument.
        OrderTypeSeleUtil.overwrapOrdTypeSele<SymbolHistoryVM>(chartUI, secT, dir, logic, ex, ccy);
        return null;
      }
    }

    /// <summary>
    /// Unpacks the tuple exactly as SymbolHistoryOrdTypeHandler does, with
    /// SymbolSearchThemeResultVM as the view model type.
    /// </summary>
    [Serializable]
    internal sealed class ThemeResultOrdTypeHandler : FSharpFunc<Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>
    {
      [DebuggerNonUserCode]
      internal ThemeResultOrdTypeHandler()
      {
      }

      public override Unit Invoke(Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> tupledArg)
      {
        SymbolSearchThemeResultVM chartUI = tupledArg.Item1;
        BaseDef.SecT secT = tupledArg.Item2;
        string dir = tupledArg.Item3;
        string logic = tupledArg.Item4;
        BaseDef.ExchangeCode ex = tupledArg.Item5;
        string ccy = tupledArg.Item6;
        OrderTypeSeleUtil.overwrapOrdTypeSele<SymbolSearchThemeResultVM>(chartUI, secT, dir, logic, ex, ccy);
        return null;
      }
    }

    /// <summary>
    /// Same unpacking again, this time for SymbolListSheetVM.
    /// </summary>
    [Serializable]
    internal sealed class SymbolListOrdTypeHandler : FSharpFunc<Tuple<SymbolListSheetVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>
    {
      [DebuggerNonUserCode]
      internal SymbolListOrdTypeHandler()
      {
      }

      public override Unit Invoke(Tuple<SymbolListSheetVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> tupledArg)
      {
        SymbolListSheetVM chartUI = tupledArg.Item1;
        BaseDef.SecT secT = tupledArg.Item2;
        string dir = tupledArg.Item3;
        string logic = tupledArg.Item4;
        BaseDef.ExchangeCode ex = tupledArg.Item5;
        string ccy = tupledArg.Item6;
        OrderTypeSeleUtil.overwrapOrdTypeSele<SymbolListSheetVM>(chartUI, secT, dir, logic, ex, ccy);
        return null;
      }
    }

    /// <summary>
    /// Accepts any ViewModelBase, so a subtype reaches overwrapOrdTypeSele typed as the base class
    /// rather than as its own type.
    /// </summary>
    [Serializable]
    internal sealed class ViewModelOrdTypeHandler : FSharpFunc<Tuple<MELSALIN.Model.Core.ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>
    {
      [DebuggerNonUserCode]
      internal ViewModelOrdTypeHandler()
      {
      }

      /// <summary>
      /// This handler and ViewModelOrdTypeHandlerAlt have the same body; both pass the tuple on as
      /// ViewModelBase.
      /// </summary>
      public override Unit Invoke(Tuple<MELSALIN.Model.Core.ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> tupledArg)
      {
        MELSALIN.Model.Core.ViewModelBase chartUI = tupledArg.Item1;
        BaseDef.SecT secT = tupledArg.Item2;
        string dir = tupledArg.Item3;
        string logic = tupledArg.Item4;
        BaseDef.ExchangeCode ex = tupledArg.Item5;
        string ccy = tupledArg.Item6;
        OrderTypeSeleUtil.overwrapOrdTypeSele<MELSALIN.Model.Core.ViewModelBase>(chartUI, secT, dir, logic, ex, ccy);
        return null;
      }
    }

    [Serializable]
    internal sealed class ViewModelOrdTypeHandlerAlt : FSharpFunc<Tuple<MELSALIN.Model.Core.ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>
    {
      [DebuggerNonUserCode]
      internal ViewModelOrdTypeHandlerAlt()
      {
      }

      public override Unit Invoke(Tuple<MELSALIN.Model.Core.ViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> tupledArg)
      {
        MELSALIN.Model.Core.ViewModelBase chartUI = tupledArg.Item1;
        BaseDef.SecT secT = tupledArg.Item2;
        string dir = tupledArg.Item3;
        string logic = tupledArg.Item4;
        BaseDef.ExchangeCode ex = tupledArg.Item5;
        string ccy = tupledArg.Item6;
        OrderTypeSeleUtil.overwrapOrdTypeSele<MELSALIN.Model.Core.ViewModelBase>(chartUI, secT, dir, logic, ex, ccy);
        return null;
      }
    }

    /// <summary>
    /// Deriving from OptimizedClosures.FSharpFunc lets FSharpFunc.InvokeFast call the two-argument
    /// Invoke directly. A curried call that passes only the category gets a partial-application
    /// closure from the base class, and that closure reaches this same method once the tuple
    /// arrives.
    /// </summary>
    [Serializable]
    internal sealed class RankingOrdTypeHandler : OptimizedClosures.FSharpFunc<string, Tuple<RankingViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit>
    {
      [DebuggerNonUserCode]
      internal RankingOrdTypeHandler()
      {
      }

      /// <summary>
      /// Two-argument closure: the category comes first and is passed ahead of the tuple items to
      /// RankingUtil instead of OrderTypeSeleUtil.
      /// </summary>
      public override Unit Invoke(string cate, Tuple<RankingViewModelBase, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> tupledArg)
      {
        RankingViewModelBase chartUI = tupledArg.Item1;
        BaseDef.SecT secT = tupledArg.Item2;
        string dir = tupledArg.Item3;
        string logic = tupledArg.Item4;
        BaseDef.ExchangeCode ex = tupledArg.Item5;
        string ccy = tupledArg.Item6;
        RankingUtil.overwrapOrdTypeSele<RankingViewModelBase>(cate, chartUI, secT, dir, logic, ex, ccy);
        return null;
      }
    }
  }

  internal static class SymbolHistoryHelpers
  {
    [Serializable]
    internal sealed class SecurityTypeMatcher : FSharpFunc<string, bool>
    {
      /// <summary>
      /// The entry that every candidate string is tested against; SecurityTypeFilter builds one
      /// matcher per entry.
      /// </summary>
      public ModelCommonUtil.SymbolHistory history;

      [DebuggerNonUserCode]
      internal SecurityTypeMatcher(ModelCommonUtil.SymbolHistory history)
      {
        this.history = history;
      }

      public override bool Invoke(string s)
      {
        // Compares the numeric value of the enum as decimal text, so the match strings have to be
        // numbers such as "1", not enum names.
        int secType = (int)history.secTKind;
        // string.Equals is ordinal, so " 1" or "01" does not match a type whose value is 1, and a
        // null s never matches.
        return string.Equals(secType.ToString(), s);
      }
    }

    [Serializable]
    internal sealed class SecurityTypeFilter : FSharpFunc<ModelCommonUtil.SymbolHistory, bool>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string[] matchValue;

      [DebuggerNonUserCode]
      internal SecurityTypeFilter(string[] matchValue)
      {
        this.matchValue = matchValue;
      }

      public override bool Invoke(ModelCommonUtil.SymbolHistory sh)
      {
        // A history entry passes the filter if any of the strings matches its type; an empty array
        // rejects every entry.
        return SeqModule.Exists<string>(new SecurityTypeMatcher(sh), matchValue);
      }
    }

    /// <summary>
    /// Passes the name to the function the format returned after it took the code, and adds no
    /// logic of its own.
    /// </summary>
    [Serializable]
    internal sealed class NameArgClosure : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      [DebuggerNonUserCode]
      internal NameArgClosure(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }

      public override string Invoke(string name)
      {
        return Inner.Invoke(name);
      }
    }

    [Serializable]
    internal sealed class NameCurriedClosure : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;

      [DebuggerNonUserCode]
      internal NameCurriedClosure(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }

      /// <summary>
      /// Takes the symbol code first, then returns a closure waiting for the name, which together
      /// feed the "%s %s" format.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string code)
      {
        // Applying the format to the code gives a function that still waits for the name; wrapping
        // it keeps that second step in a NameArgClosure.
        var nameFunc = Inner.Invoke(code);
        return new NameArgClosure(nameFunc);
      }
    }

    /// <summary>
    /// Captures nothing and reads only the entry passed in, so one instance can map every entry of
    /// a history sequence.
    /// </summary>
    [Serializable]
    internal sealed class SymbolHistoryToKV : FSharpFunc<ModelCommonUtil.SymbolHistory, KVOwner>
    {
      [DebuggerNonUserCode]
      internal SymbolHistoryToKV()
      {
      }

      /// <summary>
      /// Builds one record of six key-value pairs; SecurityType and Exchange hold the enums'
      /// integer values as text.
      /// </summary>
      public override KVOwner Invoke(ModelCommonUtil.SymbolHistory sh)
      {
        // The three text fields are stored in their pairs exactly as they are, so a null text
        // stays null in the record.
        var symbol = new Tuple<string, string>("Symbol", sh.symbolText);
        var symbolCode = new Tuple<string, string>("SymbolCode", sh.symbolCodeText);
        var name = new Tuple<string, string>("Name", sh.nameText);
        // Casting gives the enum's underlying number. A secTKind with value 2 becomes "2", the
        // same text that SecurityTypeMatcher compares against.
        var securityType = new Tuple<string, string>("SecurityType", ((int)sh.secTKind).ToString());
        var exchange = new Tuple<string, string>("Exchange", ((int)sh.exKind).ToString());

        // With "%s %s" this acts like sprintf and yields a curried function of two strings that
        // returns the formatted text. A null %s argument prints as empty text.
        var dispNameFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
          new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s %s"));
        // DispName is code and name joined by one space, e.g. "7203" and "Toyota" give "7203
        // Toyota"; an empty name still leaves the trailing space.
        var dispName = new Tuple<string, string>("DispName",
          FSharpFunc<string, string>.InvokeFast<string>(new NameCurriedClosure(dispNameFormat), sh.symbolCodeText, sh.nameText));

        // The Cons chain keeps the order Symbol, SymbolCode, Name, SecurityType, Exchange,
        // DispName, which is the order SetKV receives.
        IEnumerable<Tuple<string, string>> pairs = Microsoft.FSharp.Core.Operators.CreateSequence<Tuple<string, string>>(
          FSharpList<Tuple<string, string>>.Cons(symbol,
          FSharpList<Tuple<string, string>>.Cons(symbolCode,
          FSharpList<Tuple<string, string>>.Cons(name,
          FSharpList<Tuple<string, string>>.Cons(securityType,
          FSharpList<Tuple<string, string>>.Cons(exchange,
          FSharpList<Tuple<string, string>>.Cons(dispName,
          FSharpList<Tuple<string, string>>.Empty)))))));

        // A new KVOwner is made for each entry, so records built from different entries share no
        // instance.
        var d = new KVOwner();
        // Called once, after all six pairs exist, so DispName is already computed when the record
        // is filled.
        d.SetKV(pairs);
        return d;
      }
    }
  }
}
