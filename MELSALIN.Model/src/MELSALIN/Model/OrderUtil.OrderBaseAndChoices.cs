/*
 * Builds order records from form inputs and picks their validation by commodity and cash/margin
 * kind, running a position check through posChk when cash holdings are sold or margin and other
 * positions are closed. Check results reach the view through ifChkOK, which shows an alert on
 * failure or hands the value to a continuation. The navToSetIfNeedBe helpers and doWithOverWrap
 * wrap their work in async.Delay, so nothing runs until the returned async is started. Index
 * helpers convert between small integers and F# Choice values, and OrderSymbolInfo2 is an
 * immutable record with field-by-field equality and ordering.
 */
namespace MELSALIN.Model {
  using System;
  using System.Collections;
  using System.Linq;
  using System.Collections.Generic;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Collections;
  using MELSALIN.Common;
  using static MELSALIN.Common.CommonUtil;
  using P = MELSALIN.Model.BaseDef;
  using M = MELSALIN.Model.CommonType;
  using V = MELSALIN.Model.Core.ViewModelBase;

  public static partial class OrderUtil {
    /// <summary>
    /// Returns a Check that yields the finished order, and raises for unsupported commodity and
    /// cash/margin combinations. posBySideF supplies the held position summary for a side and is
    /// consulted only on the sell and close paths.
    /// </summary>
    public static Check<Order> orderBase(P.Commodity com, P.CashMrgn cashM, 
      string symbol, P.ExchangeCode ex, decimal qty, P.Side side, 
      P.SecT secT, int eDay, P.AccountType accT, P.ClosePosT closePosT, 
      FSharpFunc<P.Side, FSharpOption<M.PosSum>> posBySideF, // 念のためのポジション存在チェック用関数
      P.MarginTerm mrgnTT, FSharpOption<Tuple<string, int>[]> hensaiPosIdsOpt, 
      P.OrdRoute oRoute) {
      // Every field not taken from the parameters starts from Order.Empty, so defaults such as
      // order type, price and triggers come from there.
      var zero = Order.Empty;
      // The margin term starts at its default and the account type at the empty order's, and each
      // branch below rebuilds the order to set whichever of these it needs. The close-position
      // kind is kept only for Hensai; otherwise the option is None.
      var r = new Order(zero.execM, zero.ordId4, zero.chkInsider, symbol, ex, secT, side,
        cashM, default(P.MarginTerm), zero.orderType, zero.priceType, zero.price2, qty, 
        cashM == P.CashMrgn.Hensai ? FSharpOption<P.ClosePosT>.Some(closePosT) : null, 
        zero.triggerOpt, zero.timeTriggerOpt, zero.uTurnOpt, zero.timeInForce, eDay, hensaiPosIdsOpt, zero.accountType, oRoute);
      // True only for Genbutsu, so posChk gets false on the Sinyou and other-group paths.
      var seidoIppanF = com == P.Commodity.Genbutsu;
      if (com == P.Commodity.Genbutsu) {
        // Selling a cash holding is checked against the opposite side's position summary for qty
        // before PosSumBindForOrder finishes the order.
        if(side == P.Side.Sell)
          return check.Bind<M.PosSum, Order>(posChk<P.Side>(seidoIppanF, posBySideF, ModelCommonUtil.oppositeSide(side), qty),
            new PosSumBindForOrder(r));
        // Buys need no position check; only the account type is filled in from accT.
        if(side == P.Side.Buy)
          return check.Return(new Order(r.execM, r.ordId4, r.chkInsider, r.symbol2, r.exchange, r.securityType, r.side2, r.cashMargin, r.marginTradeType,
        r.orderType, r.priceType, r.price2, r.quantity, r.closePositionOpt, r.triggerOpt, r.timeTriggerOpt, r.uTurnOpt, r.timeInForce, r.expireDay, r.closePositionIdsOpt, accT, r.orderRoute));
      } else if (com == P.Commodity.Sinyou) {
        // New margin orders take both the margin term and the account type from the parameters.
        if(cashM == P.CashMrgn.Sinki)
          return check.Return(new Order(r.execM, r.ordId4, r.chkInsider, r.symbol2, r.exchange, r.securityType, r.side2, r.cashMargin, mrgnTT,
          r.orderType, r.priceType, r.price2, r.quantity, r.closePositionOpt, r.triggerOpt, r.timeTriggerOpt, r.uTurnOpt, r.timeInForce, r.expireDay, r.closePositionIdsOpt, accT, r.orderRoute));
        // Closing a margin position checks the summary for the side opposite the order's side, and
        // PosSumBindForMrgnOrder finishes the order.
        if(cashM == P.CashMrgn.Hensai)
          return check.Bind<M.PosSum, Order>(posChk<P.Side>(seidoIppanF, posBySideF, ModelCommonUtil.oppositeSide(side), qty),
            new PosSumBindForMrgnOrder(r));
      }
      // Reached for any commodity not handled above, and also for a Genbutsu side other than Buy
      // or Sell, or a Sinyou kind other than Sinki or Hensai. It applies only when
      // CheckAnyCommodityGroup returns non-null.
      if (CheckAnyCommodityGroup(com) != null) {
        // Opening orders in this group always use the SougouKazei account type, ignoring accT, and
        // keep the default margin term.
        if(cashM == P.CashMrgn.Sinki)
          return check.Return(new Order(r.execM, r.ordId4, r.chkInsider, r.symbol2, r.exchange, r.securityType, r.side2, r.cashMargin, r.marginTradeType,
          r.orderType, r.priceType, r.price2, r.quantity, r.closePositionOpt, r.triggerOpt, r.timeTriggerOpt, r.uTurnOpt, r.timeInForce, r.expireDay, r.closePositionIdsOpt, P.AccountType.SougouKazei, r.orderRoute));
        // Closes here run the same opposite-side check, finished by PosSumCheckedOrder.
        if(cashM == P.CashMrgn.Hensai)
          return check.Bind<M.PosSum, Order>(posChk<P.Side>(seidoIppanF, posBySideF, ModelCommonUtil.oppositeSide(side), qty),
            new PosSumCheckedOrder(r));
      }
      // Any other combination ends here: the failwith-style formatter builds a function that
      // raises an exception whose message shows com and cashM via %A.
      var fail = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<P.Commodity, FSharpFunc<P.CashMrgn, Unit>>, Unit>(
        new PrintfFormat<FSharpFunc<P.Commodity, FSharpFunc<P.CashMrgn, Unit>>, Unit, string, Unit, Tuple<P.Commodity, P.CashMrgn>>(
        "orderBase.unexpected prm com=%A cashM=%A"));
      // InvokeFast applies both curried arguments at once, which raises the exception.
      FSharpFunc<P.Commodity, P.CashMrgn>.InvokeFast(fail, com, cashM);
      return check.Return(r);
    }
    
    /// <summary>
    /// Returns the logged-in user's account attributes, or None (null) when the current user is not
    /// an AccUser.
    /// </summary>
    public static FSharpOption<P.AccAttr> accAttrOpt() {
      // The login manager is looked up from the service registry on every call rather than held.
      var ilm = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));  
      var userSig = ilm.CurrentUser;
      switch(userSig) {
        case User.AccUser u: return FSharpOption<P.AccAttr>.Some(u._accAttr);
        // Any other user value is logged at error level with its %A rendering before None is
        // returned.
        default: {
          var logS = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<User, string>>(
            new PrintfFormat<FSharpFunc<User, string>, Unit, string, string, User>(
            "accAttr:invalid user&attr=%A")).Invoke(ilm.CurrentUser);
          Log.logF.Invoke(Log.LogType.LTERR, logS);
          return null;
        }
      }
    }
      
    /// <summary>
    /// The check is wrapped in async.Delay, so checkF does not run until the async starts;
    /// DelayedNavCheck produces one of the three Choice cases.
    /// </summary>
    public static FSharpAsync<FSharpChoice<T, bool, Unit>>
      navToSetIfNeedBeInner<T>(FSharpFunc<P.AccAttr, Check<T>> checkF) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpChoice<T, bool, Unit>>(
        new DelayedNavCheck<T>(checkF));
    }
    
    /// <summary>
    /// As with the inner variant, nothing runs until the async starts; NavSetIfNeedBeAsync receives
    /// the check, the view-message sender and the success continuation.
    /// </summary>
    public static FSharpAsync<Unit> 
      navToSetIfNeedBe<T>(FSharpFunc<P.AccAttr, Check<T>> checkF, FSharpFunc<ViewMessage, Unit> vMsgF,
        FSharpFunc<T, FSharpAsync<Unit>> sucF) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
        new NavSetIfNeedBeAsync<T>(checkF, vMsgF, sucF));
    }
    
    /// <summary>
    /// Runs the check synchronously by invoking it with unit (null), then either alerts or
    /// continues.
    /// </summary>
    public static FSharpAsync<Unit> ifChkOK<T>(FSharpFunc<T, FSharpAsync<Unit>> okF, Check<T> chk) {
      var res = chk.item.Invoke(null);
      switch (res) {
        case CheckResult<T>.ChkErr err: {
          // The error list is reversed before formatting, so the alert shows the entries in the
          // opposite order to the list; the alert has a single OK button.
          var show = CommonUtil.toChkErrS(ListModule.Reverse(err.item2));
          return ViewInteraction.showAlert(show, "OK");
        }
        // A fatal result is shown the same way as an ordinary error; neither of them calls okF.
        case CheckResult<T>.ChkFatal fatal: {
          var show = CommonUtil.toChkErrS(ListModule.Reverse(fatal.item));
          return ViewInteraction.showAlert(show, "OK");
        }
        // The cast assumes only success remains; any other case would throw InvalidCastException.
        default:
          return okF.Invoke(((CheckResult<T>.ChkSuc)res).item);
      }
    }

    /// <summary>
    /// Deferred like the helpers above: DoWithOverwrap gets the Subject and the async, and neither
    /// is touched until the result is started.
    /// </summary>
    public static FSharpAsync<Unit> doWithOverWrap(Subject<bool> overWrapSub, FSharpAsync<Unit> f) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DoWithOverwrap(overWrapSub, f));
    }


    // 汎用関数
    public static int choice4ToI<A, B, C, D>(FSharpChoice<A,B,C,D> _arg1) {
      // Maps a Choice's tag to its zero-based position, from Choice1Of4 as 0 to Choice4Of4 as 3,
      // which is the index that iToChoice4 takes.
      switch (_arg1.Tag) {
          case 3: return 3;
          case 2: return 2;
          case 1: return 1;
          default: return 0;
      }
    }

    /// <summary>
    /// Picks which argument to wrap by index: 0 gives Choice1Of2(c1) and 1 gives Choice2Of2(c2).
    /// Both values are passed but only one is kept.
    /// </summary>
    public static FSharpChoice<A, B> iToChoice2<A,B>(A c1, B c2, int _arg1) {
      switch (_arg1) {
        case 0:
          return FSharpChoice<A,B>.NewChoice1Of2(c1);
        case 1:
          return FSharpChoice<A,B>.NewChoice2Of2(c2);
        // Any other index, for example -1 or 2, raises an exception with the index in its message.
        default:
          return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<int, FSharpChoice<A,B>>, FSharpChoice<A,B>>(
            new PrintfFormat<FSharpFunc<int, FSharpChoice<A,B>>, Unit, string, FSharpChoice<A, B>, int>(
              "invlaid i=%d")).Invoke(_arg1);
      }
    }
    /// <summary>
    /// Same index scheme with three cases: iToChoice3(a, b, c, 2) returns Choice3Of3(c), and 3
    /// raises.
    /// </summary>
    public static FSharpChoice<A, B, C> iToChoice3<A,B,C>(A c1, B c2, C c3, int _arg1) {
      switch (_arg1) {
        case 0:
          return FSharpChoice<A,B,C>.NewChoice1Of3(c1);
        case 1:
          return FSharpChoice<A,B,C>.NewChoice2Of3(c2);
        case 2:
          return FSharpChoice<A,B,C>.NewChoice3Of3(c3);
        default:
          return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<int, FSharpChoice<A,B,C>>, FSharpChoice<A,B,C>>(
            new PrintfFormat<FSharpFunc<int, FSharpChoice<A,B,C>>, Unit, string, FSharpChoice<A, B, C>, int>(
              "invlaid i=%d")).Invoke(_arg1);
      }
    }
    /// <summary>
    /// Four-case form: for i in 0..3, choice4ToI(iToChoice4(a, b, c, d, i)) gives back i.
    /// </summary>
    public static FSharpChoice<A, B, C, D> iToChoice4<A,B,C,D>(A c1, B c2, C c3, D c4, int _arg1) {
      switch (_arg1) {
        case 0:
          return FSharpChoice<A,B,C,D>.NewChoice1Of4(c1);
        case 1:
          return FSharpChoice<A,B,C,D>.NewChoice2Of4(c2);
        case 2:
          return FSharpChoice<A,B,C,D>.NewChoice3Of4(c3);
        case 3:
          return FSharpChoice<A,B,C,D>.NewChoice4Of4(c4);
        default:
          return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<int, FSharpChoice<A,B,C,D>>, FSharpChoice<A,B,C,D>>(
            new PrintfFormat<FSharpFunc<int, FSharpChoice<A,B,C,D>>, Unit, string, FSharpChoice<A, B, C, D>, int>(
              "invlaid i=%d")).Invoke(_arg1);
      }
    }

    /// <summary>
    /// Sets the Subject to Seido for index 0 or Ippan for index 1, but only when that choice's
    /// enable flag is true; every other case raises.
    /// </summary>
    public static void setSeidoIppanFromI(int i
      , bool seidoIppanEnable_0, bool seidoIppanEnable_1, Subject<P.SeidoIppan> seidoIppanSub) {
      var seidoIppan = new Tuple<bool, bool>(seidoIppanEnable_0, seidoIppanEnable_1);
      // A disabled choice breaks out of the switch and falls through to the failure, leaving the
      // Subject unchanged. For example, i = 1 with flags (true, false) raises even though 1 is a
      // valid index.
      switch(i) {
        case 0: if(seidoIppanEnable_0) { seidoIppanSub.Value = P.SeidoIppan.Seido; return; } break;
        case 1: if(seidoIppanEnable_1) { seidoIppanSub.Value = P.SeidoIppan.Ippan; return; }  break;
      }
      PrintfFormat<FSharpFunc<int, FSharpFunc<Tuple<bool, bool>, Unit>>, Unit
        , string, Unit, Tuple<int, Tuple<bool, bool>>>
        pf = new PrintfFormat<FSharpFunc<int, FSharpFunc<Tuple<bool, bool>, Unit>>, Unit
        , string, Unit, Tuple<int, Tuple<bool, bool>>>(
        "setSeidoIppanFromI:invalid values.i=%d seidoIppanEnable=%A");
      // The message includes i and both flags as a tuple; InvokeFast applies both arguments and
      // raises.
      var fail = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<int, FSharpFunc<Tuple<bool, bool>, Unit>>, Unit>(pf);
      FSharpFunc<int, Tuple<bool, bool>>.InvokeFast(fail, i, seidoIppan);
    }

    /// <summary>
    /// A two-argument closure taking a ticket and a two-way flag; as shown, it returns null for
    /// every input.
    /// </summary>
    [Serializable]
    internal sealed class TicketViewFactory : OptimizedClosures.FSharpFunc<P.Ticket, bool, V> {
      internal TicketViewFactory() {
      }
      public override V Invoke(P.Ticket ticket, bool enable2Way) {
        return null;
      }
    }

    /// <summary>
    /// Forwards each string to the wrapped function unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ChainedStringFunc : FSharpFunc<string, string> {
      public FSharpFunc<string, string> InnerFunc;
      internal ChainedStringFunc(FSharpFunc<string, string> innerFunc) {
        this.InnerFunc = innerFunc;
      }
      public override string Invoke(string value) {
        return InnerFunc.Invoke(value);
      }
    }

    /// <summary>
    /// A curried two-string function: applying the first string calls OuterFunc and wraps the
    /// resulting one-string function in a ChainedStringFunc, which then forwards the second string.
    /// </summary>
    [Serializable]
    internal sealed class FormatAlertClosure : FSharpFunc<string, FSharpFunc<string, string>> {
      public FSharpFunc<string, FSharpFunc<string, string>> OuterFunc;
      internal FormatAlertClosure(FSharpFunc<string, FSharpFunc<string, string>> outerFunc) {
        this.OuterFunc = outerFunc;
      }
      public override FSharpFunc<string, string> Invoke(string value) {
        var inner = OuterFunc.Invoke(value);
        return new ChainedStringFunc(inner);
      }
    }

    /// <summary>
    /// An immutable record of a symbol's order units, with equality, hashing and ordering built on
    /// its six fields, all of which are set once in the constructor.
    /// </summary>
    [Serializable]
    public sealed class OrderSymbolInfo2 : 
    IEquatable<OrderSymbolInfo2>, IStructuralEquatable, IComparable<OrderSymbolInfo2>, IComparable, IStructuralComparable {
      internal readonly M.SymbolInfo symbolInfo;
      internal readonly decimal tradingUnit;
      internal readonly string tickSizeGroup;
      internal readonly string priceUnitName;
      internal readonly string qtyUnitName;
      internal readonly decimal controlUnit;
      public M.SymbolInfo SymbolInfo {
        get {
          return symbolInfo;
        }
      }
      public decimal TradingUnit {
        get {
          return tradingUnit;
        }
      }
      public string TickSizeGroup {
        get {
          return tickSizeGroup;
        }
      }
      public string PriceUnitName {
        get {
          return priceUnitName;
        }
      }
      public string QtyUnitName {
        get {
          return qtyUnitName;
        }
      }
      public decimal ControlUnit {
        get {
          return controlUnit;
        }
      }
      public OrderSymbolInfo2(M.SymbolInfo symbolInfo, decimal tradingUnit, string tickSizeGroup, 
      string priceUnitName, string qtyUnitName, decimal controlUnit) {
        this.symbolInfo = symbolInfo;
        this.tradingUnit = tradingUnit;
        this.tickSizeGroup = tickSizeGroup;
        this.priceUnitName = priceUnitName;
        this.qtyUnitName = qtyUnitName;
        this.controlUnit = controlUnit;
      }
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderSymbolInfo2, string>>(
          new PrintfFormat<FSharpFunc<OrderSymbolInfo2, string>, Unit, string, string, OrderSymbolInfo2>
          ("%+A")).Invoke(this);
      }
      /// <summary>
      /// Orders first by symbolInfo using the generic comparer, and only on a tie does
      /// CompareSymbolInfo decide. A null argument sorts before this instance, so the result is 1.
      /// </summary>
      public int CompareTo(OrderSymbolInfo2 obj) {
        if (this == null) {
          return !(obj == null) ? -1 : 0;
        }
        else {
          if (obj == null) {
            return 1;
          }
          else {
            var num = symbolInfo.CompareTo(obj.symbolInfo, LanguagePrimitives.GenericComparer);
            if (num < 0) {
              return num;
            }
            else {
              if (num > 0) {
                return num;
              }
              else {
                return CompareSymbolInfo(this, obj, null);
              }
            }
          }
        }
      } 
      /// <summary>
      /// Casts the argument, so a value of another type throws InvalidCastException.
      /// </summary>
      public int CompareTo(object obj) {
          return this.CompareTo((OrderSymbolInfo2) obj);
      }
      /// <summary>
      /// Same ordering, but symbolInfo is compared with the supplied comparer and ties go to
      /// CompareSymbolInfoOrdinal.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        var obj1 = (OrderSymbolInfo2) obj;
        if (this == null) {
          return (OrderSymbolInfo2) obj != null ? -1 : 0;
        }
        else {
          if ((OrderSymbolInfo2) obj == null) {
            return 1;
          }
          else {
            var num = symbolInfo.CompareTo(obj1.symbolInfo, comp);
            if (num < 0) {
              return num;
            }
            else {
              if (num > 0) {
                return num;
              }
              else {
                return CompareSymbolInfoOrdinal(this, obj1, null);
              }
            }
          }
        }
      }
      /// <summary>
      /// Hashing is delegated to HashSymbolInfo with the given comparer; the parameterless override
      /// passes F#'s generic equality comparer.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          return HashSymbolInfo(comp, this, null);
        }
        return 0;
      } 
      public sealed override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Compares all six fields: symbolInfo with the supplied comparer, decimals by value (1.0m
      /// equals 1.00m), and the three strings ordinally, with two nulls counting as equal. An
      /// argument of another type gives false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) { 
        if (this == null) {
          return obj == null;
        }
        else {
          var orderSymbolInfo2 = obj as OrderSymbolInfo2;
          if (orderSymbolInfo2 == null)
            return false;
          else
            return (((((                      
              this.symbolInfo.Equals(orderSymbolInfo2.symbolInfo, comp)) && 
              this.tradingUnit == orderSymbolInfo2.tradingUnit) && (global::System.String.Equals(this.tickSizeGroup, orderSymbolInfo2.tickSizeGroup))) && 
              global::System.String.Equals(this.priceUnitName, orderSymbolInfo2.priceUnitName)) && 
              global::System.String.Equals(this.qtyUnitName, orderSymbolInfo2.qtyUnitName)) && 
              this.controlUnit == orderSymbolInfo2.controlUnit;
        }
      }
      /// <summary>
      /// Same fields as the comparer form, but symbolInfo uses its own default Equals.
      /// </summary>
      public bool Equals(OrderSymbolInfo2 obj) {
        if (this == null)
          return obj == null;
        if (obj == null)
          return false;
        return (((((this.symbolInfo.Equals(obj.symbolInfo) && this.tradingUnit == obj.tradingUnit) && 
          (global::System.String.Equals(this.tickSizeGroup, obj.tickSizeGroup))) && 
          global::System.String.Equals(this.priceUnitName, obj.priceUnitName)) && 
          global::System.String.Equals(this.qtyUnitName, obj.qtyUnitName)) && 
          this.controlUnit == obj.controlUnit);
      }
      /// <summary>
      /// Null or another type gives false; otherwise the call goes to the typed Equals.
      /// </summary>
      public sealed override bool Equals(object obj) {
        var orderSymbolInfo2 = obj as OrderSymbolInfo2;
        return orderSymbolInfo2 == null ? false : this.Equals(orderSymbolInfo2);
      }
    }

    /// <summary>
    /// Forwards each integer to Mapper and returns its string.
    /// </summary>
    [Serializable]
    internal sealed class IntToStringFunc : FSharpFunc<int, string> {
      public FSharpFunc<int, string> Mapper;
      internal IntToStringFunc(FSharpFunc<int, string> mapper) {
        this.Mapper = mapper;
      }
      public override string Invoke(int value) {
        return Mapper.Invoke(value);
      }
    }
  }
}
