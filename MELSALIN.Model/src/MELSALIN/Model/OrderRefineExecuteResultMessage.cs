/*
 * Holds the choices made for an order-list filter: commodity flags, symbol, order, execution and
 * expiry flags, execution date type, sort key, sort direction and account type. Every value is set
 * in the constructor and exposed read-only through the sel* properties. Equality, ordering and
 * hashing compare a few leading flags here and pass the rest to OrderRefineUtil helpers, which
 * receive both records and a null third argument. ToString prints the whole record in %+A form.
 */
namespace MELSALIN.Model
{
  using Microsoft.FSharp.Core;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Trading.Orders;
  /// <summary>
  /// Record type: the Field indices 0 to 11 on the properties give each value's position, and that
  /// position follows the constructor's argument order.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  [Serializable]
  public sealed class OrderRefineExecuteResultMessage : IEquatable<OrderRefineExecuteResultMessage>, IStructuralEquatable, IComparable<OrderRefineExecuteResultMessage>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Backing fields, hidden from the debugger; nothing in this type writes them after the
    /// constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool stockSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool marginSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool futureSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool optionSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string symbolSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool orderSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool executionSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool expireSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string executionDateTypeSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal OrderListParameter_SortKey sortItemSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal OrderListParameter_SortOrder sortOrderSelected;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BaseDef.AccountType accTypeSelected;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public bool selStock
    {
      get
      {
        return stockSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public bool selMaergin
    {
      get
      {
        return marginSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public bool selFuture
    {
      get
      {
        return futureSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public bool selOption
    {
      get
      {
        return optionSelected;
      }
    }
    /// <summary>
    /// May be null; the constructor stores whatever value it is given.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public string selSymbol
    {
      get
      {
        return symbolSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public bool selOrder
    {
      get
      {
        return orderSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public bool selExecution
    {
      get
      {
        return executionSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public bool selExpire
    {
      get
      {
        return expireSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 8)]
    public string selExecutionDateType
    {
      get
      {
        return executionDateTypeSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 9)]
    public OrderListParameter_SortKey selSortItem
    {
      get
      {
        return sortItemSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 10)]
    public OrderListParameter_SortOrder selSortOrder
    {
      get
      {
        return sortOrderSelected;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 11)]
    public BaseDef.AccountType selAccType
    {
      get
      {
        return accTypeSelected;
      }
    }
    /// <summary>
    /// Takes its values in the order of the Field indices; swapping two bool arguments still
    /// compiles but changes the meaning of the record.
    /// </summary>
    public OrderRefineExecuteResultMessage(bool selStock, bool selMaergin, bool selFuture, bool selOption, string selSymbol, bool selOrder, bool selExecution, bool selExpire, string selExecutionDateType, OrderListParameter_SortKey selSortItem, OrderListParameter_SortOrder selSortOrder, BaseDef.AccountType selAccType)
    {
      this.stockSelected = selStock;
      this.marginSelected = selMaergin;
      this.futureSelected = selFuture;
      this.optionSelected = selOption;
      this.symbolSelected = selSymbol;
      this.orderSelected = selOrder;
      this.executionSelected = selExecution;
      this.expireSelected = selExpire;
      this.executionDateTypeSelected = selExecutionDateType;
      this.sortItemSelected = selSortItem;
      this.sortOrderSelected = selSortOrder;
      this.accTypeSelected = selAccType;
    }
    public override string ToString()
    {
      // %+A prints the record together with its field names; the formatter is built again on every
      // call.
      FSharpFunc<OrderRefineExecuteResultMessage, string> print = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderRefineExecuteResultMessage, string>>(new PrintfFormat<FSharpFunc<OrderRefineExecuteResultMessage, string>, Unit, string, string, OrderRefineExecuteResultMessage>("%+A"));
      return print.Invoke(this);
    }
    /// <summary>
    /// Orders by stockSelected first, with false before true: a record holding false compared with
    /// one holding true gives -1.
    /// </summary>
    public int CompareTo(OrderRefineExecuteResultMessage obj)
    {
      if (!(obj == null)) {
        int stockCompare;
        if ((stockSelected ? 1 : 0) < (obj.stockSelected ? 1 : 0)) {
          stockCompare = -1;
        } else {
          stockCompare = (stockSelected ? 1 : 0) > (obj.stockSelected ? 1 : 0) ? 1 : 0;
        }
        if (stockCompare != 0) {
          return stockCompare;
        }
        // Equal stock flags leave the rest of the ordering to CompareRefineHeaderThenFlags.
        return OrderRefineUtil.CompareRefineHeaderThenFlags(this, obj, null);
      } else {
        return 1;
      }
    }
    /// <summary>
    /// Casts without a type check: null reaches the typed overload and gives 1, while any other
    /// type throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
      return CompareTo((OrderRefineExecuteResultMessage)obj);
    }
    /// <summary>
    /// Uses the same stock-first rule as the typed overload, but the remaining fields go to
    /// CompareRefineHeaderThenFlagsAndJid, which receives null as its third argument.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      var other = (OrderRefineExecuteResultMessage)obj;
      if (!(other == null)) {
        int stockCompare;
        if ((stockSelected ? 1 : 0) < (other.stockSelected ? 1 : 0)) {
          stockCompare = -1;
        } else {
          stockCompare = (stockSelected ? 1 : 0) > (other.stockSelected ? 1 : 0) ? 1 : 0;
        }
        if (stockCompare != 0) {
          return stockCompare;
        }
        return OrderRefineUtil.CompareRefineHeaderThenFlagsAndJid(this, other, null);
      } else {
        return 1;
      }
    }
    /// <summary>
    /// The hash comes from GetRefineResultHashCode with a null comparer, so the value of comp does
    /// not change the result.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      return OrderRefineUtil.GetRefineResultHashCode(this, null);
    }
    /// <summary>
    /// Routes through the comparer overload, which returns the same value for any comparer.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Compares the stock, margin and future flags in that order and stops at the first mismatch;
    /// only when all three match does IsSameRefineResultFields compare the rest. A null obj, or one
    /// of another type, gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      OrderRefineExecuteResultMessage other = obj as OrderRefineExecuteResultMessage;
      if (other != null) {
        if (stockSelected == other.stockSelected) {
          if (marginSelected == other.marginSelected) {
            if (futureSelected == other.futureSelected) {
              return OrderRefineUtil.IsSameRefineResultFields(this, other, null);
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return false;
      }
    }
    /// <summary>
    /// Compares the stock and margin flags here and leaves the remaining fields to
    /// IsSameRefineResultFieldsOrdered; a null obj gives false.
    /// </summary>
    public bool Equals(OrderRefineExecuteResultMessage obj)
    {
      if (!(obj == null)) {
        if (stockSelected == obj.stockSelected) {
          if (marginSelected == obj.marginSelected) {
            return OrderRefineUtil.IsSameRefineResultFieldsOrdered(this, obj, null);
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        return false;
      }
    }
    public sealed override bool Equals(object obj)
    {
      // Any object that is not this record type, including null, is unequal; otherwise the typed
      // overload decides.
      OrderRefineExecuteResultMessage other = obj as OrderRefineExecuteResultMessage;
      if (other != null) {
        return Equals(other);
      } else {
        return false;
      }
    }
  }
}
