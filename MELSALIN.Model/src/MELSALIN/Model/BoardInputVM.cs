/*
 * Shows a vertical price ladder for one ticket, built from the tick-size steps between two limits,
 * and keeps it fed with order-book data over REST. The constructor fills the rows, routes
 * pull-refresh to a restart, builds the close command around a cancellation source and then starts
 * the normal async loop at once. Activation calls restartReq, which replaces any running request
 * with a new GET on OrderBook whose JSON goes to PriceJsonHandler. Deactivation disposes that
 * request and clears _reqDOpt, and InitState gates every public getter until construction sets it
 * to 1.
 */
namespace MELSALIN.Model {
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using Newtonsoft.Json.Linq;
  using System;
  using System.Net.Http;
  using System.Windows.Input;
  using MELSALIN.Common;
  using MELSALIN.Model.BaseDef;
  using MELSALIN.Model.Core;
  using Trading.Orders;

  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class BoardInputVM : ViewModelBase {
    public string Name {
      get {
        if (InitState < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return this.name;
      }
    }
    
    public string Code {
      get {
        if (InitState < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return this.code;
      }
    }
    
    internal FSharpFunc<FSharpOption<RowPrice>, Unit> rowPriceOptF;
    
    internal string name;
    
    internal string code;
    
    internal FSharpRef<BoardInputVM> @this;
    
    internal Ticket _ticket;
    
    /// <summary>
    /// Handle of the running order-book request; null stands for None, meaning no request is open.
    /// </summary>
    internal FSharpOption<IDisposable> _reqDOpt;
    
    internal BoardRowsVM _rowsVM;
    
    internal IEvent<FSharpHandler<CellEvent>, CellEvent> _cellE;
    
    internal ICommand _closeCmd;
    
    internal bool _asPolling;
    
    /// <summary>
    /// Zero until the constructor finishes its setup; while it is below 1, every public getter and
    /// both activation hooks raise an F# initialization failure.
    /// </summary>
    internal int InitState;

    /// <summary>
    /// Price picker over the order board of ticket: name and code head it, and the ladder runs
    /// over the tick sizes of tickSizeGroup between the limits of priceLimit, with decNum
    /// decimals. A tapped price (or None on close) goes to rowPriceOptF.
    /// </summary>
    public BoardInputVM(string name, string code, int decNum, Tuple<decimal, decimal> priceLimit, string tickSizeGroup, FSharpFunc<FSharpOption<RowPrice>, Unit> rowPriceOptF, Ticket ticket) {
      this.@this = new FSharpRef<BoardInputVM>(null);
      this.name = name;
      this.code = code;
      this.rowPriceOptF = rowPriceOptF;
      this.@this.contents = this;
      this._ticket = ticket;
      this._reqDOpt = null;
      this._asPolling = false;
      this._rowsVM = new BoardRowsVM(true, false, BoardMode.Full);
      // Rows run from the upper limit at the top down to the lower limit.
      decimal[] pricesDesc = Microsoft.FSharp.Collections.ArrayModule.Reverse(Microsoft.FSharp.Collections.ArrayModule.OfSeq(ModelCommonUtil.pricesByRange(ModelCommonUtil.tsInfosByGrp(tickSizeGroup), priceLimit.Item1, priceLimit.Item2)));
      this._rowsVM.DecScale = decNum;
      this._rowsVM.SetULPrices(pricesDesc);
      this._cellE = this._rowsVM.CellEvt;
      CommonExtensions.AddToObservable<Unit>(this._rowsVM.PullRefreshEvt, new BoardInputAsyncOps.RestartRequest { @this = this });
      // The tap loop runs until the panel is closed; closing hands back None and stops it.
      System.Threading.CancellationTokenSource cancelSource = new System.Threading.CancellationTokenSource();
      this._closeCmd = VmUtil.toEverCmd(new BoardInputAsyncOps.ClearPriceAndCancel { @this = this, cancelSource = cancelSource });
      // Set before the async below starts, because StartImmediate runs the first steps of the loop
      // synchronously, and any read through the guarded getters during those steps must not fail.
      this.InitState = 1;
      FSharpAsync.StartImmediate(this.normal<Unit>(), FSharpOption<System.Threading.CancellationToken>.Some(cancelSource.Token));
    }
    
    public ICommand CloseCmd {
      get {
        if (InitState < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return this._closeCmd;
      }
    }
    
    public BoardRowsVM RowsVM {
      get {
        if (InitState < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return this._rowsVM;
      }
    }
    
    /// <summary>
    /// Activation opens the order-book request and OnDeactivate closes it, so data arrives only
    /// while the view model is active.
    /// </summary>
    public override void OnActivate() {
      BoardInputVM this1 = this;
      if (InitState < 1) {
        LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      this1.activate();
    }
    
    public override void OnDeactivate() {
      BoardInputVM this1 = this;
      if (InitState < 1) {
        LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      this1.deactivate();
    }
    
    internal FSharpAsync<T> normal<T>() {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<T>(new BoardInputAsyncOps.PollThenNormal<T>(this));
    }
    
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal FSharpAsync<Unit> jObjF(bool asPoll, JToken jObj) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BoardInputAsyncOps.ProcessPriceUpdate(this, asPoll, jObj));
    }
    
    internal bool asPolling() {
      return this._asPolling;
    }

    internal void restartReq() {
      // Dispose the previous request first, so only one order-book request stays open per view
      // model.
      CommonUtil.disposeOpt(this._reqDOpt);
      string s = OrderUtil.ticketSSep(this._ticket);
      FSharpOption<int> pollingIntervalOpt = ModelCommonUtil.pollingInterval();
      HttpMethod method = HttpMethod.Get;
      string path = "OrderBook";
      RestUtil.QueryParam query = RestUtil.QueryParam.NewQ(s);
      Ticket ticket = this._ticket;
      // The GET carries both the ticket-derived query and a second parameter string; for a ticket
      // that prints as T1, the second one reads Ticket=T1&DepthFlag=true. The returned handle is
      // kept so that deactivate or the next restart can dispose it.
      this._reqDOpt = FSharpOption<IDisposable>.Some(RestUtil.startReq(
        method,
        path,
        query,
        null,
        FSharpOption<RestUtil.QueryParam>.Some(RestUtil.QueryParam.NewQ(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Ticket=%s")).Invoke(ticket.ToString()) + "&DepthFlag=true")),
        new BoardInputAsyncOps.IsPollingFunc(this),
        pollingIntervalOpt,
        new BoardInputAsyncOps.PriceJsonHandler(this),
        false,
        new RestUtil.ModeFlags(false, true)));
    }

    internal void activate() {
        BoardInputVM this1;

      this1 = this;
      this1.restartReq();
    }
    
    internal void deactivate() {
      // Clearing the field after disposal stops the next restartReq from disposing the same handle
      // again.
      CommonUtil.disposeOpt(this._reqDOpt);
      this._reqDOpt = null;
    }
  }
}
