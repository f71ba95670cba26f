/*
 * Serializable function objects nested in OrderUtil that act as closures. One starts an
 * asynchronous order and routes its result to a result handler. Most wrap a two-step curried
 * function, in pairs: the outer type's Invoke applies the stored function to the first argument
 * and wraps the resulting one-argument function in its paired inner type, whose Invoke passes the
 * second argument through unchanged. The remaining two post a callback to the main thread or close
 * a popup for a user who is not an AccUser. No type shares state with another; each instance holds
 * only what its constructor was given.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Linq;
using MELSALIN.Common;

namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    /// <summary>
    /// A Unit-to-async-bool function that captures a commodity, an order source, a view-message
    /// callback and an order, so ordering can be deferred and passed around as a value; each Invoke
    /// builds a new workflow from these same four fields.
    /// </summary>
    [Serializable]
    internal sealed class DirectOrderAsync : FSharpFunc<Unit, FSharpAsync<bool>>
    {

      /// <summary>
      /// Passed both to doOrder and to OrderResultHandler, so the order request and the result
      /// handling see the same commodity.
      /// </summary>
      public BaseDef.Commodity Product;

      /// <summary>
      /// Used only by OrderResultHandler; doOrder never receives it.
      /// </summary>
      public OrderSrc oSrc;

      /// <summary>
      /// Handed on to OrderResultHandler; Invoke here never calls it directly.
      /// </summary>
      public FSharpFunc<ViewMessage, Unit> ViewMessageHandler;

      /// <summary>
      /// Like Product, this goes to both doOrder and OrderResultHandler.
      /// </summary>
      public Order order;

      [System.Diagnostics.DebuggerNonUserCode]
      internal DirectOrderAsync(BaseDef.Commodity com, OrderSrc oSrc, FSharpFunc<ViewMessage, Unit> vMsgF, Order order)
      {
        this.Product = com;
        this.oSrc = oSrc;
        this.ViewMessageHandler = vMsgF;
        this.order = order;
      }

      /// <summary>
      /// Builds the order workflow from doOrder, builds the OrderResultHandler continuation over
      /// the same captured fields, then combines the two through OrderResultBindAsync and MakeAsync
      /// into one async bool.
      /// </summary>
      public override FSharpAsync<bool> Invoke(Unit unitVar)
      {
        // This log line is written when Invoke itself is called, before the returned async is
        // started, so it appears even if the workflow is never run.
        Log.logF.Invoke(Log.LogType.LTINFO, "ordering----");
        // The third argument to doOrder is the literal true; what it selects is decided inside
        // doOrder.
        FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> arg10 = doOrder(Product, order, true);
        // The handler maps the order's ExecResult, success or error, to an async bool, which
        // becomes the overall result of this function.
        FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<bool>> clo4 = new OrderUtil.OrderResultHandler(Product, oSrc,
          ViewMessageHandler, order);
        // MakeAsync turns the bind object into an FSharpAsync<bool>, so the combined
        // order-then-handle work runs only when the caller runs or starts the returned async.
        return AsyncPrimitives.MakeAsync<bool>(new OrderUtil.OrderResultBindAsync(arg10, clo4));
      }
    }

    /// <summary>
    /// Second stage of CommodityLabelFactory: it holds the function already applied to a Commodity
    /// and maps a CashMrgn to a string.
    /// </summary>
    [Serializable]
    internal sealed class CashMrgnLabelFunc : FSharpFunc<BaseDef.CashMrgn, string>
    {
      /// <summary>
      /// Hidden from debugger variable views; it is the only state the wrapper carries.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<BaseDef.CashMrgn, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CashMrgnLabelFunc(FSharpFunc<BaseDef.CashMrgn, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      /// <summary>
      /// Pure delegation with no checks, so a null argument or an exception from InnerFunc reaches
      /// the caller unchanged.
      /// </summary>
      public override string Invoke(BaseDef.CashMrgn arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried Commodity-to-CashMrgn-to-string function. For a commodity c and a value m, Invoke(c)
    /// returns a CashMrgnLabelFunc around InnerFunc.Invoke(c), and calling that with m yields
    /// InnerFunc.Invoke(c).Invoke(m).
    /// </summary>
    [Serializable]
    internal sealed class CommodityLabelFactory : FSharpFunc<BaseDef.Commodity, FSharpFunc<BaseDef.CashMrgn, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<BaseDef.Commodity, FSharpFunc<BaseDef.CashMrgn, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CommodityLabelFactory(FSharpFunc<BaseDef.Commodity, FSharpFunc<BaseDef.CashMrgn, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// The stored function is applied to the commodity right away, so any work or side effect of
      /// its first step happens once here, not each time the returned function is called.
      /// </summary>
      public override FSharpFunc<BaseDef.CashMrgn, string> Invoke(BaseDef.Commodity arg10)
      {
        FSharpFunc<BaseDef.CashMrgn, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.CashMrgnLabelFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage paired with ClosePanelFormat; it forwards one string to the already partially
    /// applied function.
    /// </summary>
    [Serializable]
    internal sealed class StringBoundFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringBoundFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried string-to-string-to-string wrapper whose first application returns a
    /// StringBoundFunc.
    /// </summary>
    [Serializable]
    internal sealed class ClosePanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ClosePanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Applying only the first string gives back a reusable function, so one first argument can
      /// be paired with many second strings without reapplying it.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringBoundFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage created by NewPanelFormat; same forwarding behaviour as the other string
    /// wrappers.
    /// </summary>
    [Serializable]
    internal sealed class StringChainFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringChainFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper whose partial application is wrapped in StringChainFunc.
    /// </summary>
    [Serializable]
    internal sealed class NewPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal NewPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// InnerFunc is applied to the first string immediately, as in the other outer wrappers.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringChainFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by SpotNewPanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringPairFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringPairFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringPairFunc.
    /// </summary>
    [Serializable]
    internal sealed class SpotNewPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SpotNewPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// The returned StringPairFunc holds a function already bound to the first string.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringPairFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by SpotClosePanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringTailFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringTailFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringTailFunc.
    /// </summary>
    [Serializable]
    internal sealed class SpotClosePanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SpotClosePanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringTailFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringTailFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by FuturesNewPanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringMapFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringMapFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringMapFunc.
    /// </summary>
    [Serializable]
    internal sealed class FuturesNewPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal FuturesNewPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringMapFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringMapFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by FuturesClosePanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringFoldFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringFoldFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringFoldFunc.
    /// </summary>
    [Serializable]
    internal sealed class FuturesClosePanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal FuturesClosePanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringFoldFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringFoldFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by FuturesCloseRPanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringReduceFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringReduceFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringReduceFunc.
    /// </summary>
    [Serializable]
    internal sealed class FuturesCloseRPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal FuturesCloseRPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringReduceFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringReduceFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by OptionNewPanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringSelectFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringSelectFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringSelectFunc.
    /// </summary>
    [Serializable]
    internal sealed class OptionNewPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal OptionNewPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringSelectFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringSelectFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by OptionClosePanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringFilterFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringFilterFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringFilterFunc.
    /// </summary>
    [Serializable]
    internal sealed class OptionClosePanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal OptionClosePanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringFilterFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringFilterFunc(clo2);
      }
    }

    /// <summary>
    /// Second stage of CommodityCashMrgnLabeler; same shape as CashMrgnLabelFunc but a separate
    /// type, so an instance of one is never an instance of the other.
    /// </summary>
    [Serializable]
    internal sealed class CashMrgnLabelWrapper : FSharpFunc<BaseDef.CashMrgn, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<BaseDef.CashMrgn, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CashMrgnLabelWrapper(FSharpFunc<BaseDef.CashMrgn, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      /// <summary>
      /// Forwards the CashMrgn unchanged and returns the inner function's string.
      /// </summary>
      public override string Invoke(BaseDef.CashMrgn arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried Commodity-to-CashMrgn-to-string wrapper built like CommodityLabelFactory, but its
    /// first application returns a CashMrgnLabelWrapper.
    /// </summary>
    [Serializable]
    internal sealed class CommodityCashMrgnLabeler : FSharpFunc<BaseDef.Commodity, FSharpFunc<BaseDef.CashMrgn, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<BaseDef.Commodity, FSharpFunc<BaseDef.CashMrgn, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CommodityCashMrgnLabeler(FSharpFunc<BaseDef.Commodity, FSharpFunc<BaseDef.CashMrgn, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// The commodity is bound here, so the returned wrapper only needs the CashMrgn.
      /// </summary>
      public override FSharpFunc<BaseDef.CashMrgn, string> Invoke(BaseDef.Commodity arg10)
      {
        FSharpFunc<BaseDef.CashMrgn, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.CashMrgnLabelWrapper(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by CloseRPanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringJoinFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringJoinFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringJoinFunc.
    /// </summary>
    [Serializable]
    internal sealed class CloseRPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CloseRPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringJoinFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringJoinFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by NewRPanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringSplitFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringSplitFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringSplitFunc.
    /// </summary>
    [Serializable]
    internal sealed class NewRPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal NewRPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringSplitFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringSplitFunc(clo2);
      }
    }

    /// <summary>
    /// Inner stage built by SpotRPanelFormat.
    /// </summary>
    [Serializable]
    internal sealed class StringTrimFunc : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringTrimFunc(FSharpFunc<string, string> clo2)
      {
        this.InnerFunc = clo2;
      }

      public override string Invoke(string arg20)
      {
        return InnerFunc.Invoke(arg20);
      }
    }

    /// <summary>
    /// Curried two-string wrapper pairing with StringTrimFunc.
    /// </summary>
    [Serializable]
    internal sealed class SpotRPanelFormat : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SpotRPanelFormat(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      {
        this.InnerFunc = clo1;
      }

      /// <summary>
      /// Returns a StringTrimFunc around the first application of InnerFunc.
      /// </summary>
      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> clo2 = InnerFunc.Invoke(arg10);
        return new OrderUtil.StringTrimFunc(clo2);
      }
    }

    /// <summary>
    /// Stateless function that hands a Unit-to-Unit callback to GlobalDef.beginInvokeOnMainThread;
    /// one instance can serve any number of callbacks.
    /// </summary>
    [Serializable]
    internal sealed class MainThreadDispatcher : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal MainThreadDispatcher()
      {
      }

      public override Unit Invoke(FSharpFunc<Unit, Unit> f)
      {
        // The callback is passed on, not run here; when it runs is decided by
        // beginInvokeOnMainThread.
        GlobalDef.beginInvokeOnMainThread(f);
        // Null is how F# unit is represented in C#, so returning null is the normal unit result.
        return null;
      }
    }

    /// <summary>
    /// A function on User that closes the current popup for any user that is not the AccUser case,
    /// logging the panels text first.
    /// </summary>
    [Serializable]
    internal sealed class UnauthUserPopupCloser : FSharpFunc<User, Unit>
    {

      /// <summary>
      /// Used only to prefix the log message; it does not affect which branch runs.
      /// </summary>
      public string panels;

      /// <summary>
      /// Receives VMClosePopup in the non-AccUser branch; it is not called otherwise.
      /// </summary>
      public FSharpFunc<ViewMessage, Unit> ViewMessageHandler;

      [System.Diagnostics.DebuggerNonUserCode]
      internal UnauthUserPopupCloser(string panels, FSharpFunc<ViewMessage, Unit> vMsgF)
      {
        this.panels = panels;
        this.ViewMessageHandler = vMsgF;
      }

      public override Unit Invoke(User user)
      {
        // The type test matches only the AccUser union case; every other case, and also a null
        // user, since "is" is false for null, takes the closing branch.
        if (!(user is User.AccUser))
        {
          // For panels equal to "P", the logged text is "P:unauth,so close".
          string str = new StringBuilder().Append(this.panels).Append(":unauth,so close").ToString();
          Log.logF.Invoke(Log.LogType.LTINFO, str);
          // The handler's unit result is returned directly, so closing is the last step of this
          // call.
          return this.ViewMessageHandler.Invoke(ViewMessage.VMClosePopup);
        }
        else
        {
          // An AccUser leads to no log entry and no view message; null is the unit value.
          return null;
        }
      }
    }
  }
}
