/*
 * Drives the stock-price analysis pane for one ticket. Activation subscribes to the symbol info
 * and sends one request for the analysis data. convF then fills the analyst and valuation rating
 * tables and the buy percentage, and hands each comparison symbol to a request handler. conpFSub
 * places a comparison result into one of four owners by its slot number. Most work reaches the
 * instance through the @this reference, which must point at it before any request goes out.
 */
using System;
using System.Threading;
using static MELSALIN.Model.ModelCommonUtil;
using Newtonsoft.Json.Linq;
using static MELSALIN.Model.CommonServices;
using static MELSALIN.Common.CommonUtil;

using System.Windows.Input;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Trading.Orders;


namespace MELSALIN.Model
{
  [Serializable]
  public class StockPriceAnalysisVM : KVVM, ISymbolInfoAcceptable
  {
    internal FSharpRef<Ticket> ticket;
    internal SymbolInfoExVM symbolInfoVM;
    /// <summary>
    /// Lets handlers and requests reach this instance; its contents stay null until the last
    /// constructor line, so nothing should read it earlier.
    /// </summary>
    internal FSharpRef<StockPriceAnalysisVM> @this;
    internal Subject<MELSALIN.Model.SpaType> _spType;
    internal FSharpList<OPTBtnVM> _bvms;
    internal KVOwner _compare1;
    internal KVOwner _compare2;
    internal KVOwner _compare3;
    internal KVOwner _compare4;
    internal KVOwner _priceSalesOwner;
    internal KVOwner _priceEarningsOwner;
    internal KVOwner _priceBookOwner;
    internal KVOwner _fourthValuationOwner;
    internal KVOwner _analystRatingTable;
    internal Subject<decimal> _buyPer;
    internal Subject<bool> _nothingVis;
    internal bool _hikakuSwitch;
    internal Subject<KVOwner> _hikakuL;
    internal Subject<KVOwner> _hikakuR;
    internal bool _ratingTableSwitch;
    internal Subject<KVOwner> _ratingTableL;
    internal Subject<KVOwner> _ratingTableR;
    internal FSharpFunc<ViewMessage, Unit> postVMsg;

    /// <summary>
    /// The analysis tab of a symbol's detail; the analysis and comparison buttons switch SPATypeSub,
    /// and the comparison and rating panes start on their first pair.
    /// </summary>
    public StockPriceAnalysisVM(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, Subject<bool> enable2WaySub)
    {
      this.@this = new FSharpRef<StockPriceAnalysisVM>(null);
      this.ticket = ticket;
      this.symbolInfoVM = symbolInfoVM;
      // Builds a two-choice selector starting on Analise; Item1 is the selected-type subject and
      // Item2 the buttons, which StockAnalysisBVM and CompBVM read at index 0 and 1, so they rely
      // on the buttons keeping this order.
      Tuple<Subject<MELSALIN.Model.SpaType>, FSharpList<OPTBtnVM>> choice = OPanelUtil.toChoiceBtnVM2<MELSALIN.Model.SpaType>(OPanelUtil.asNVE<ChoiceSType, MELSALIN.Model.SpaType>(ListModule.OfArray(new[] {
        new Tuple<ChoiceSType, MELSALIN.Model.SpaType>(ChoiceSType.NewS("株価分析"), MELSALIN.Model.SpaType.Analise),
        new Tuple<ChoiceSType, MELSALIN.Model.SpaType>(ChoiceSType.NewS("銘柄比較"), MELSALIN.Model.SpaType.Compare) })), MELSALIN.Model.SpaType.Analise);
      this._spType = choice.Item1;
      this._bvms = choice.Item2;
      this._compare1 = new KVOwner();
      this._compare2 = new KVOwner();
      this._compare3 = new KVOwner();
      this._compare4 = new KVOwner();
      this._priceSalesOwner = new KVOwner();
      this._priceEarningsOwner = new KVOwner();
      this._priceBookOwner = new KVOwner();
      this._fourthValuationOwner = new KVOwner();
      this._analystRatingTable = new KVOwner();
      // Stays 0 until a response carries a buy percentage that parses as a decimal.
      this._buyPer = new Subject<decimal>(0m);
      // Starts false; convF sets it to true when ResultList has no values.
      this._nothingVis = new Subject<bool>(false);
      this._hikakuSwitch = true;
      this._hikakuL = new Subject<KVOwner>(this._compare1);
      this._hikakuR = new Subject<KVOwner>(this._compare2);
      this._ratingTableSwitch = true;
      this._ratingTableL = new Subject<KVOwner>(this._priceSalesOwner);
      this._ratingTableR = new Subject<KVOwner>(this._priceEarningsOwner);
      this.postVMsg = new StockPriceAnalysisParsers.PostViewMessageHandler(this);
      this.@this.contents = this;
    }
    
    public override void OnActivate()
    {
      // Each activation subscribes again with the shared ticket and postVMsg handler, then
      // re-requests the analysis data.
      base.OnActivate();
      this.symbolInfoVM.Subscribe(new StockPriceAnalysisParsers.RequestHandler(this), this.ticket, this.postVMsg);
      this.Request4();
    }

    public Subject<MELSALIN.Model.SpaType> SPATypeSub
    {
      get
      {
        return this._spType;
      }
    }

    public OPTBtnVM StockAnalysisBVM
    {
      get
      {
        return this._bvms[0];
      }
    }

    public OPTBtnVM CompBVM
    {
      get
      {
        return this._bvms[1];
      }
    }

    public KVOwner AnalystRatingTable
    {
      get
      {
        return this._analystRatingTable;
      }
    }

    public Subject<decimal> BuyPercentageSub
    {
      get
      {
        return this._buyPer;
      }
    }

    public Subject<KVOwner> HikakuLSub
    {
      get
      {
        return this._hikakuL;
      }
    }

    public Subject<KVOwner> HikakuRSub
    {
      get
      {
        return this._hikakuR;
      }
    }

    public ICommand SwitchHikakuCmd
    {
      get
      {
        StockPriceAnalysisVM stockPriceAnalysisVM = this;
        return stockPriceAnalysisVM.switchHikakuCmd();
      }
    }

    public Subject<KVOwner> RatingTableLSub
    {
      get
      {
        return this._ratingTableL;
      }
    }

    public Subject<KVOwner> RatingTableRSub
    {
      get
      {
        return this._ratingTableR;
      }
    }

    public ICommand SwitchRatingTableCmd
    {
      get
      {
        StockPriceAnalysisVM stockPriceAnalysisVM = this;
        return stockPriceAnalysisVM.switchRaringCmd();
      }
    }

    public Subject<bool> NothingVisSub
    {
      get
      {
        return this._nothingVis;
      }
    }

    public SymbolInfoExVM SymbolInfoVM
    {
      get
      {
        return this.symbolInfoVM;
      }
    }

    public bool IsJp
    {
      get
      {
        // True only for Kabushiki tickets; any other security type gives false.
        return this.ticket.contents.securityType == SecT.Kabushiki;
      }
    }

    SymbolInfoLayout ISymbolInfoAcceptable.LayoutType
    {
      get
      {
        return SymbolInfoLayout.SILB;
      }
    }

    internal void conpFSub<T>(Tuple<KVOwner, FSharpList<string>, string, int> _arg1, T stars)
    {
      // Item4 is the slot number from 1 to 4, and subtracting 1 maps it onto the cases: Item4 = 3
      // goes to case 2 and fills _compare3 with Item1's entries headed by the Item3 string, while
      // 0, 5 or any other value changes nothing.
      int num = (int) _arg1.Item4;
      string valueStr = _arg1.Item3;
      KVOwner kvOwner = _arg1.Item1;
      switch (num - 1)
      {
        case 0:
          this._compare1.SetKV(StockPriceAnalysisParsers.PrependNameEntries(kvOwner, valueStr));
          break;
        case 1:
          this._compare2.SetKV(StockPriceAnalysisParsers.PrependNameEntries(kvOwner, valueStr));
          break;
        case 2:
          this._compare3.SetKV(StockPriceAnalysisParsers.PrependNameEntries(kvOwner, valueStr));
          break;
        case 3:
          this._compare4.SetKV(StockPriceAnalysisParsers.PrependNameEntries(kvOwner, valueStr));
          break;
      }
    }

    internal void reqSub(string sym, int no)
    {
      // Delay wraps the symbol request so it runs only when started; StartImmediate begins it on
      // the calling thread with no cancellation token, so the caller resumes at the first
      // asynchronous wait.
      FSharpAsync<Unit> reqCo = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new StockPriceAnalysisParsers.SymbolRequestAsync(this, sym, no));
      FSharpAsync.StartImmediate(reqCo, (FSharpOption<CancellationToken>) null);
    }

    internal void convF(JToken jt)
    {
      // The token must be a JSON object holding a ResultList property; otherwise the cast or the
      // HasValues read throws before anything is stored.
      JObject jobject = (JObject) jt;
      bool hasValues = jobject["ResultList"].HasValues;
      if (hasValues)
      {
        // Stores the whole response on this instance first; the buy-percentage check below looks
        // in ResultObj.KeyValues for a key made of path names joined by underscores.
        this.@this.contents.SetKV(jobject, SeqModule.Empty<Tuple<string, string>>());
        JToken jtok1 = (JToken) jobject;
        KVOwner kvOwner1 = JsonParseUtil.parse<KVOwner>(SPAnalysisUtil.analystRatingTableParser, jtok1);
        this._analystRatingTable.SetKV(MapModule.ToSeq<string, string>(kvOwner1.KeyValues.map));
        FSharpList<string> valueStrs = JsonParseUtil.parse<FSharpList<string>>(SPAnalysisUtil.comStocksParser, (JToken) jobject);
        ListModule.IterateIndexed<string>(new StockPriceAnalysisParsers.RequestSubWithIndex(this), valueStrs);
        if (this.@this.contents.ResultObj.KeyValues.map.ContainsKey("ResultList_Contents_RetailConsensus_BuyPercentage"))
        {
          string str = this.@this.contents.ResultObj.KeyValues["ResultList_Contents_RetailConsensus_BuyPercentage"].ToString();
          decimal buyPercentage;
          // A value that fails to parse leaves the earlier buy percentage in place; parsing
          // follows the current culture, so "62.5" reads as 62.5 where the decimal point is a dot.
          if (Decimal.TryParse(str, out buyPercentage))
            this._buyPer.Value = buyPercentage;
        }
        JToken jtok2 = (JToken) jobject;
        // The parser yields four tables, copied in tuple order into the price-sales,
        // price-earnings, price-book and fourth valuation owners.
        Tuple<KVOwner, KVOwner, KVOwner, KVOwner> tuple = JsonParseUtil.parse<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>(SPAnalysisUtil.valuationRatingTableParser, jtok2);
        KVOwner kvOwner2 = tuple.Item1;
        KVOwner kvOwner3 = tuple.Item2;
        KVOwner kvOwner4 = tuple.Item3;
        KVOwner kvOwner5 = tuple.Item4;
        this._priceSalesOwner.SetKV(MapModule.ToSeq<string, string>(kvOwner2.KeyValues.map));
        this._priceEarningsOwner.SetKV(MapModule.ToSeq<string, string>(kvOwner3.KeyValues.map));
        this._priceBookOwner.SetKV(MapModule.ToSeq<string, string>(kvOwner4.KeyValues.map));
        this._fourthValuationOwner.SetKV(MapModule.ToSeq<string, string>(kvOwner5.KeyValues.map));
      }
      // When ResultList is empty every table keeps its previous contents and only this flag
      // changes.
      this._nothingVis.Value = !hasValues;
    }
    
    internal void Request4()
    {
      // For a ticket code of 1234 the query is Symbol=1234.
      string q = "Symbol=" + this.ticket.contents.ticketCode;
      // The URL is always built for Kabushiki, whatever the ticket's own security type.
      string url = ModelCommonUtil.modReqBySecT.Invoke(SecT.Kabushiki, "GetStockPriceAnalysis");
      // Sent once with NoPolling; the reply goes to a converter handler built on this instance.
      this.@this.contents.RequestWithUrl(RestUtil.QueryParam.NewQ(q), new StockPriceAnalysisParsers.ConvertJTokenHandler(this), PollingMode.NoPolling, url, FSharpOption<bool>.Some(true));
    }

    /// <summary>
    /// Each call, and so each read of SwitchHikakuCmd, wraps a new handler in a new command.
    /// </summary>
    internal ICommand switchHikakuCmd()
    {
      return VmUtil.toEverCmd(new StockPriceAnalysisParsers.HikakuPairToggle(this));
    }

    /// <summary>
    /// Same pattern for the rating-table pair: a fresh command for each read of
    /// SwitchRatingTableCmd.
    /// </summary>
    internal ICommand switchRaringCmd()
    {
      return VmUtil.toEverCmd(new StockPriceAnalysisParsers.RatingTablePairToggle(this));
    }
  }
}
