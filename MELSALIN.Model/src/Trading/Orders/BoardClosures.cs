/*
 * Wraps board view-model behaviour in F# function objects so the board can hand callbacks to F#
 * code: posting view messages, restarting requests, reacting to cell taps, jumping to the current
 * row, and handling JSON from the server. All but NoOpUnitFunc hold a BoardVM reference and
 * forward to its members when invoked. Those that return unit return null, which is how F#
 * represents unit. CellEventHandler turns a tapped row's price into an order price and passes it
 * to OrderPriceSelectHandler, which opens the order-type selection overlay. RefreshAsync does its
 * work while Invoke runs and returns an empty async, so its effects happen before the returned
 * workflow is ever run.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;

namespace Trading.Orders {

internal static class BoardClosures {

    /// <summary>
    /// Forwards each view message to GlobalDef.postVMsg, using the BoardVM given at construction as
    /// the sender.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class BoardViewMessageHandler : FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM sender;
      internal BoardViewMessageHandler(MELSALIN.Model.BoardVM sender) {
        this.sender = sender;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
        MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.BoardVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
        return null;
      }
    }
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class RestartRequestHandler : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit _arg2) {
        this.@this.restartReq();
        return null;
      }
    }
    /// <summary>
    /// Opens the order-type selection by posting a VMOverwrap message that pairs a new
    /// OrderTypeSelectViewModel with a new BottomOverwrapVM.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class OrderPriceSelectHandler : FSharpFunc<MELSALIN.Model.OrderUtil.OrdPrice, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;

      internal OrderPriceSelectHandler(BoardVM @this)
      {
          this.@this = @this;
      }
      /// <summary>
      /// The ticket contents and the two-way flag are read from the board when Invoke runs, not
      /// when this object is built, so a price picked later sees the board's current values.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.OrderUtil.OrdPrice ordP) => this.@this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMOverwrap(new MELSALIN.Model.OrderTypeSelectViewModel(this.@this.ticket.contents, this.@this.enable2WaySub.Value, ordP), new MELSALIN.Model.BottomOverwrapVM()));
    }
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class CellEventHandler : FSharpFunc<MELSALIN.Model.CellEvent, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.CellEvent _arg1) {
        MELSALIN.Model.BoardRowVM a;
        // Only the three tap tags carry a row view model; any other tag returns at once without
        // touching the board.
        switch (_arg1.Tag) {
          case MELSALIN.Model.CellEvent.Tags.SideTap:
            a = ((MELSALIN.Model.CellEvent.SideTap)_arg1)._vm;
            break;
          case MELSALIN.Model.CellEvent.Tags.SideOrderTap:
            a = ((MELSALIN.Model.CellEvent.SideOrderTap)_arg1)._vm;
            break;
          case MELSALIN.Model.CellEvent.Tags.PriceTap:
            a = ((MELSALIN.Model.CellEvent.PriceTap)_arg1)._vm;
            break;
          default:
            return null;
        }
        OrderPriceSelectHandler e;
        e = new OrderPriceSelectHandler(this.@this);
        MELSALIN.Model.RowPrice b;
        b = a.Price;
        FSharpOption<MELSALIN.Model.OrderUtil.OrdPrice> f;
        // Maps the row price to an optional order price: RPSasi keeps its decimal as OPSasi,
        // RPNari becomes OPNari, and any other row price yields None. For example, a PriceTap on a
        // row holding RPSasi 1500.5 produces Some(OPSasi 1500.5).
        switch (b.Tag) {
          case MELSALIN.Model.RowPrice.Tags.RPSasi: {
            MELSALIN.Model.RowPrice.RPSasi c;
            c = (MELSALIN.Model.RowPrice.RPSasi)b;
            decimal d;
            d = c.item;
            f = Microsoft.FSharp.Core.FSharpOption<MELSALIN.Model.OrderUtil.OrdPrice>.Some(MELSALIN.Model.OrderUtil.OrdPrice.NewOPSasi(d));
            break;
          }
          case MELSALIN.Model.RowPrice.Tags.RPNari: {
            f = Microsoft.FSharp.Core.FSharpOption<MELSALIN.Model.OrderUtil.OrdPrice>.Some(MELSALIN.Model.OrderUtil.OrdPrice.OPNari);
            break;
          }
          default: {
            f = null;
            break;
          }
        }
        // Option.iter calls the handler only for Some, so a row whose price is neither RPSasi nor
        // RPNari opens no overlay.
        Microsoft.FSharp.Core.OptionModule.Iterate<MELSALIN.Model.OrderUtil.OrdPrice>(e, f);
        return null;
      }
    }
    /// <summary>
    /// Calls JumpToCurrent on the board's rows, always passing false.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class JumpToCurrentHandler : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      [DebuggerNonUserCode]
      internal JumpToCurrentHandler(BoardVM @this)
      {
          this.@this = @this;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
        this.@this._rowsVM.JumpToCurrent(false);
        return null;
      }
    }
    /// <summary>
    /// Passes each JSON token to the board's convSAF together with the asPoll flag fixed at
    /// construction.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ConvertSafHandler : FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      public bool asPoll;
      [DebuggerNonUserCode]
      internal ConvertSafHandler(BoardVM @this, bool asPoll)
      {
          this.@this = @this; this.asPoll = asPoll;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt) {
        this.@this.convSAF(jt, this.asPoll);
        return null;
      }
    }
    /// <summary>
    /// Does nothing and returns unit, for places that need a unit-to-unit callback but want no
    /// action.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class NoOpUnitFunc : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      internal NoOpUnitFunc() {
      }
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit _arg1) {
        return null;
      }
    }
    /// <summary>
    /// Applies one server response to the board. The asPoll flag decides both where the payload
    /// sits in jObj and which of two paths runs.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class RefreshAsync : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      public bool asPoll;
      public Newtonsoft.Json.Linq.JToken jObj;
      [DebuggerNonUserCode]
      internal RefreshAsync(BoardVM @this, bool asPoll, JToken jObj)
      {
          this.@this = @this; this.asPoll = asPoll; this.jObj = jObj;
      }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        // The rows' pull-refreshing flag is cleared first on both paths, before the payload is
        // inspected.
        this.@this._rowsVM.PullRefreshingSub.Value = false;
        Newtonsoft.Json.Linq.JToken a;
        // A polling response wraps its payload in a ResultList array, and only the first element
        // is used; the cast throws if ResultList is not a JSON array. Otherwise jObj itself is the
        // payload.
        if (this.asPoll) {
          Newtonsoft.Json.Linq.JToken b;
          b = this.jObj["ResultList"];
          a = ((Newtonsoft.Json.Linq.JArray)b).First;
        } else {
          a = this.jObj;
        }
        // The non-polling path parses symbol information and exchange pairs from the Symbol
        // property, updates the symbol view model, the row decimals and the two-way flag, then
        // calls reqSA. It never reaches ProcPrice. Because this branch runs only when asPoll is
        // false, reqSA always receives false here.
        if (!this.asPoll) {
          JsonParseUtil.JsonParser<System.Tuple<MELSALIN.Model.CommonType.SymbolInfo, System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[]>> c;
          c = JsonParseUtil.parseAt<System.Tuple<MELSALIN.Model.CommonType.SymbolInfo, System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[]>>("Symbol", MELSALIN.Model.BoardUtil.boardInfoParser);
          System.Tuple<MELSALIN.Model.CommonType.SymbolInfo, System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[]> d;
          d = JsonParseUtil.parse<System.Tuple<MELSALIN.Model.CommonType.SymbolInfo, System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[]>>(c, a);
          MELSALIN.Model.CommonType.SymbolInfo e;
          e = d.Item1;
          System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[] f;
          f = d.Item2;
          MELSALIN.Model.CommonType.SymbolInfo j;
          // When symbol info is already present, the parsed record is rebuilt with every field
          // from the new data except isCompliant, which is kept from the existing info. With no
          // existing info, the parsed record is used as is.
          if (this.@this.symbolInfoVM.SInfoOpt != null) {
            j = new MELSALIN.Model.CommonType.SymbolInfo(e.securityKind, e.symbolText, e.displayName, e.exchangeKind, e.exchangeLabel, e.decimals, e.orderDecimals, this.@this.symbolInfoVM.SInfoOpt.Value.isCompliant, e.shortSellFlag, e.temporaryPostValue, e.exdvText, e.symbolCodeText, e.loansMarker, e.marginTermPair);
          } else {
            j = e;
          }
          MELSALIN.Model.CommonType.SymbolInfo g;
          g = j;
          this.@this.symbolInfoVM.UpdSInfoExs(true, false, g, (System.Collections.Generic.IEnumerable<System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>>)f);
          this.@this._rowsVM.DecScale = e.decimals;
          JsonParseUtil.JsonParser<bool> h;
          h = JsonParseUtil.parseAt<bool>("Symbol", ModelCommonUtil.enable2WayParser);
          this.@this.enable2WaySub.Value = JsonParseUtil.parse<bool>(h, a);
          this.@this.reqSA(this.asPoll);
          // Both paths finish their work synchronously and return an empty async, so awaiting the
          // result adds nothing.
          return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // Only polling responses reach this point, and the first ResultList element goes to
        // ProcPrice.
        this.@this._rowsVM.ProcPrice(a);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    /// <summary>
    /// Exposes the board's asPolling result as an F# unit-to-bool function.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class AsPollingQuery : FSharpFunc<Microsoft.FSharp.Core.Unit, bool> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      [DebuggerNonUserCode]
      internal AsPollingQuery(BoardVM @this)
      {
          this.@this = @this;
      }
      public override bool Invoke(Microsoft.FSharp.Core.Unit a) {
        return this.@this.asPolling();
      }
    }
    /// <summary>
    /// Exposes jObjF as a two-argument F# function, so callers that supply asPoll and the token
    /// together reach jObjF in one step without an intermediate closure.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class JObjectHandlerInvoker : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      [DebuggerNonUserCode]
      internal JObjectHandlerInvoker(BoardVM @this)
      {
          this.@this = @this;
      }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool asPoll, Newtonsoft.Json.Linq.JToken jObj) => this.@this.jObjF(asPoll, jObj);
    }
    /// <summary>
    /// Has the same effect as RestartRequestHandler, calling restartReq on each invoke, but it has
    /// a constructor that sets the board reference.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class RestartRequestInvoker : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BoardVM @this;
      [DebuggerNonUserCode]
      internal RestartRequestInvoker(BoardVM @this)
      {
          this.@this = @this;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit a) {
        this.@this.restartReq();
        return null;
      }
    }
  }
}
